// Part of a small replacement for AnBSoft's EZ GUI (not the original), written from the project's callers: UIScrollList, which holds items in a row or column, places them in its viewable area and scrolls them; UIListItemContainer, an item made of several controls.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour
{
	public enum ORIENTATION
	{
		HORIZONTAL,
		VERTICAL
	}

	// Where the items stand across the list: top/left, centre, or bottom/right of the viewable area.
	public enum ALIGNMENT
	{
		LEFT_TOP,
		CENTER,
		RIGHT_BOTTOM
	}

	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvokeOnSelect = "";
	public ORIENTATION orientation = ORIENTATION.HORIZONTAL;
	public ALIGNMENT alignment = ALIGNMENT.CENTER;
	public float itemSpacing;
	public bool spacingAtEnds = true;
	// The viewable area is centred on the list's object; its items scroll inside it and can be touched only there.
	public Vector2 viewableArea;
	public float dragThreshold = 8f;
	// Kept as set; the project sets it off, so a drag stops where it is let go.
	public bool snap;
	public bool activateWhenAdding = true;
	public Camera renderCamera;

	readonly List<IUIListObject> m_Items = new List<IUIListObject>();
	float m_ScrollPos;
	float m_ContentLength;
	IUIListObject m_Selected;
	IUIObject m_LastClicked;
	int m_DragAction = -1;
	bool m_Dragging;

	public int Count
	{
		get { return m_Items.Count; }
	}

	// 0 shows the start of the items, 1 their end.
	public float ScrollPosition
	{
		get { return m_ScrollPos; }
	}

	public IUIListObject SelectedItem
	{
		get { return m_Selected; }
	}

	public IUIObject LastClickedControl
	{
		get { return m_LastClicked; }
	}

	bool Horizontal
	{
		get { return orientation == ORIENTATION.HORIZONTAL; }
	}

	float ViewLength
	{
		get { return Horizontal ? viewableArea.x : viewableArea.y; }
	}

	public IUIListObject GetItem(int index)
	{
		return index >= 0 && index < m_Items.Count ? m_Items[index] : null;
	}

	public void AddItem(GameObject item)
	{
		IUIListObject listObject = (IUIListObject)item.GetComponent(typeof(IUIListObject));
		if (listObject == null)
		{
			Debug.LogError("UIScrollList.AddItem: " + item.name + " has no UIListItem or UIListItemContainer.");
			return;
		}
		InsertItem(listObject, m_Items.Count);
	}

	// The item becomes a child of the list, keeping its own depth (local z), and goes into the list's layer with its
	// controls: it is drawn and touched with the list, through the camera that draws the list.
	public void InsertItem(IUIListObject item, int index)
	{
		float z = item.transform.localPosition.z;
		item.transform.parent = transform;
		SetLayer(item.transform, gameObject.layer);
		Vector3 pos = item.transform.localPosition;
		item.transform.localPosition = new Vector3(pos.x, pos.y, z);
		if (activateWhenAdding)
		{
			item.gameObject.SetActive(true);
		}
		m_Items.Insert(System.Math.Max(0, System.Math.Min(index, m_Items.Count)), item);
		PositionItems();
	}

	static void SetLayer(Transform t, int layer)
	{
		t.gameObject.layer = layer;
		foreach (Transform child in t)
		{
			SetLayer(child, layer);
		}
	}

	public void RemoveItem(int index, bool destroy)
	{
		IUIListObject item = GetItem(index);
		if (item == null)
		{
			return;
		}
		m_Items.RemoveAt(index);
		if (m_Selected == item)
		{
			m_Selected = null;
		}
		if (destroy)
		{
			Destroy(item.gameObject);
		}
		else
		{
			item.transform.parent = null;
		}
		PositionItems();
	}

	public void ClearList(bool destroy)
	{
		while (m_Items.Count > 0)
		{
			RemoveItem(m_Items.Count - 1, destroy);
		}
		m_ScrollPos = 0f;
	}

	public void ScrollListTo(float pos)
	{
		m_ScrollPos = Mathf.Clamp01(pos);
		PositionItems();
	}

	// A step from where the list is (the arrow buttons, a new item at the end).
	public void ScrollListTo_Auto(float delta)
	{
		ScrollListTo(m_ScrollPos + delta);
	}

	// Items one after the other from the start of the viewable area (left, or top), itemSpacing apart, shifted back by
	// the scroll position times how much longer they are than the area; each gets its index.
	void PositionItems()
	{
		float spacingEnds = spacingAtEnds ? itemSpacing : 0f;
		float length = spacingEnds;
		for (int i = 0; i < m_Items.Count; i++)
		{
			length += (Horizontal ? Extent(m_Items[i]).width : Extent(m_Items[i]).height) + (i < m_Items.Count - 1 ? itemSpacing : 0f);
		}
		m_ContentLength = length + spacingEnds;
		float along = spacingEnds - m_ScrollPos * Mathf.Max(0f, m_ContentLength - ViewLength);
		float halfX = viewableArea.x * 0.5f, halfY = viewableArea.y * 0.5f;
		for (int i = 0; i < m_Items.Count; i++)
		{
			IUIListObject item = m_Items[i];
			Rect r = Extent(item);
			item.Index = i;
			float x, y;
			if (Horizontal)
			{
				x = -halfX + along - r.xMin;
				y = alignment == ALIGNMENT.CENTER ? -r.center.y : alignment == ALIGNMENT.LEFT_TOP ? halfY - r.yMax : -halfY - r.yMin;
				along += r.width + itemSpacing;
			}
			else
			{
				y = halfY - along - r.yMax;
				x = alignment == ALIGNMENT.CENTER ? -r.center.x : alignment == ALIGNMENT.LEFT_TOP ? -halfX - r.xMin : halfX - r.xMax;
				along += r.height + itemSpacing;
			}
			item.transform.localPosition = new Vector3(x, y, item.transform.localPosition.z);
		}
	}

	// An item's box around its own origin: a list item's size, or what a container's controls cover.
	static Rect Extent(IUIListObject item)
	{
		EZControl control = item as EZControl;
		if (control != null)
		{
			return control.LocalRect;
		}
		UIListItemContainer container = item as UIListItemContainer;
		return container != null ? container.Extent() : new Rect(0f, 0f, 0f, 0f);
	}

	// A pointer dragged along the list past its dragThreshold moves the items with it (by the world distance its ray moved).
	internal void Drag(ref POINTER_INFO ptr)
	{
		if (ptr.actionID != m_DragAction)
		{
			m_DragAction = ptr.actionID;
			m_Dragging = false;
		}
		Vector3 moved = ptr.devicePos - ptr.origPos;
		m_Dragging |= Mathf.Abs(Horizontal ? moved.x : moved.y) > dragThreshold;
		float scrollable = m_ContentLength - ViewLength;
		if (!m_Dragging || scrollable <= 0f)
		{
			return;
		}
		Vector3 delta = ptr.ray.origin - ptr.prevRay.origin;
		ScrollListTo(m_ScrollPos + (Horizontal ? -delta.x : delta.y) / scrollable);
	}

	// A tapped control inside an item: it is the last clicked, its item the selected one; then methodToInvokeOnSelect.
	internal void DidClick(EZControl control)
	{
		Transform t = control.transform;
		while (t.parent != null && t.parent != transform)
		{
			t = t.parent;
		}
		m_LastClicked = control;
		IUIListObject item = (IUIListObject)t.GetComponent(typeof(IUIListObject));
		if (item != null)
		{
			m_Selected = item;
		}
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvokeOnSelect))
		{
			scriptWithMethodToInvoke.Invoke(methodToInvokeOnSelect, 0f);
		}
	}

	// Whether a world point lies in the viewable area (an area not set shows everything).
	internal bool Shows(Vector3 point)
	{
		if (viewableArea.x <= 0f || viewableArea.y <= 0f)
		{
			return true;
		}
		Vector3 scale = new Vector3(1f, 1f, 1f);
		for (Transform t = transform; t != null; t = t.parent)
		{
			scale = new Vector3(scale.x * t.localScale.x, scale.y * t.localScale.y, scale.z * t.localScale.z);
		}
		Vector3 centre = transform.position;
		return Mathf.Abs(point.x - centre.x) <= viewableArea.x * Mathf.Abs(scale.x) * 0.5f + 1e-3f && Mathf.Abs(point.y - centre.y) <= viewableArea.y * Mathf.Abs(scale.y) * 0.5f + 1e-3f;
	}
}

public class UIListItemContainer : MonoBehaviour, IUIListObject
{
	public int Index { get; set; }
	public object Data { get; set; }

	// What its controls cover, around its origin.
	internal Rect Extent()
	{
		List<EZControl> controls = new List<EZControl>();
		Collect(transform, controls);
		float xMin = 0f, yMin = 0f, xMax = 0f, yMax = 0f;
		for (int i = 0; i < controls.Count; i++)
		{
			EZControl control = controls[i];
			Vector3 at = control.transform.localPosition;
			for (Transform t = control.transform.parent; t != transform; t = t.parent)
			{
				at += t.localPosition;
			}
			Rect r = control.LocalRect;
			xMin = i == 0 ? at.x + r.xMin : Mathf.Min(xMin, at.x + r.xMin);
			xMax = i == 0 ? at.x + r.xMax : Mathf.Max(xMax, at.x + r.xMax);
			yMin = i == 0 ? at.y + r.yMin : Mathf.Min(yMin, at.y + r.yMin);
			yMax = i == 0 ? at.y + r.yMax : Mathf.Max(yMax, at.y + r.yMax);
		}
		return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
	}

	static void Collect(Transform parent, List<EZControl> found)
	{
		foreach (Transform child in parent)
		{
			found.AddRange(child.GetComponents<EZControl>());
			Collect(child, found);
		}
	}
}
