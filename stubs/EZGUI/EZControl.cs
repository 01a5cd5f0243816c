// Part of a small replacement for AnBSoft's EZ GUI (not the original), written from the project's callers: the interfaces the project names, and EZControl, the base of the controls (a sprite with a state per look, a size its collider follows, input).
using System.Collections.Generic;
using UnityEngine;

public interface IUIObject
{
	string name { get; set; }
	Transform transform { get; }
	GameObject gameObject { get; }
}

public interface IUIListObject : IUIObject
{
	int Index { get; set; }
}

public interface IKeyFocusable
{
}

public interface IEZDragDrop
{
}

public struct EZDragDropParams
{
}

// A control's look per state is a texture and the part of it shown (offset and size in UV units); SetUVs picks a part
// of that again. Nothing is drawn: the renderer's material holds the texture, the part and the colour.
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(BoxCollider))]
public abstract class EZControl : MonoBehaviour, IUIObject
{
	internal static readonly List<EZControl> live = new List<EZControl>();

	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public AudioSource soundOnClick;
	// Where the object's origin sits on the control (an Inspector value; the project's code places its own controls by
	// their centre, and the aquarium editor's two tabs at one point, one on each side of it).
	public SpriteRoot.ANCHOR_METHOD anchor = SpriteRoot.ANCHOR_METHOD.MIDDLE_CENTER;
	[SerializeField] float m_Width;
	[SerializeField] float m_Height;
	[SerializeField] bool m_Hidden;
	[SerializeField] bool m_ControlIsEnabled = true;
	[SerializeField] Camera m_RenderCamera;
	[SerializeField] Texture[] m_StateTextures = new Texture[3];
	[SerializeField] Rect[] m_StateParts = { new Rect(0f, 0f, 1f, 1f), new Rect(0f, 0f, 1f, 1f), new Rect(0f, 0f, 1f, 1f) };
	[SerializeField] Rect m_UVs = new Rect(0f, 0f, 1f, 1f);
	[SerializeField] int m_State;

	public float width
	{
		get { return m_Width; }
		set { SetSize(value, m_Height); }
	}

	public float height
	{
		get { return m_Height; }
		set { SetSize(m_Width, value); }
	}

	public Camera RenderCamera
	{
		get { return m_RenderCamera; }
		set { m_RenderCamera = value; }
	}

	// A disabled control shows its disabled look and ignores input, but still stands in front of what is behind it.
	public bool controlIsEnabled
	{
		get { return m_ControlIsEnabled; }
		set
		{
			m_ControlIsEnabled = value;
			SetState(RestState);
		}
	}

	// The look when not pressed, and while pressed.
	protected abstract int RestState { get; }

	protected virtual int PressedState
	{
		get { return RestState; }
	}

	// The scroll list this control sits in, if any.
	internal UIScrollList List
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				UIScrollList list = t.GetComponent<UIScrollList>();
				if (list != null)
				{
					return list;
				}
			}
			return null;
		}
	}

	protected virtual void Awake()
	{
		if (m_Width > 0f || m_Height > 0f)
		{
			UpdateCollider();
		}
		SetState(RestState);
	}

	void OnEnable()
	{
		live.Add(this);
	}

	void OnDisable()
	{
		live.Remove(this);
	}

	public void SetSize(float width, float height)
	{
		m_Width = width;
		m_Height = height;
		UpdateCollider();
	}

	public void UpdateCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null)
		{
			box = gameObject.AddComponent<BoxCollider>();
		}
		Rect r = LocalRect;
		box.center = new Vector3(r.center.x, r.center.y, 0f);
		box.size = new Vector3(m_Width, m_Height, 0f);
	}

	// The control's box around the object's origin, by its anchor.
	internal Rect LocalRect
	{
		get
		{
			int a = (int)anchor;
			float x = a % 3 == 0 ? 0f : a % 3 == 1 ? -m_Width * 0.5f : -m_Width;
			float y = a / 3 == 0 ? -m_Height : a / 3 == 1 ? -m_Height * 0.5f : 0f;
			return new Rect(x, y, m_Width, m_Height);
		}
	}

	public void SetUVs(Rect uvs)
	{
		m_UVs = uvs;
		ShowLook();
	}

	public void SetColor(Color color)
	{
		Renderer r = renderer;
		if (r != null)
		{
			r.material.color = color;
		}
	}

	// A hidden control is not drawn and takes no touch (its collider is off, so no raycast finds it either).
	public virtual void Hide(bool tf)
	{
		m_Hidden = tf;
		Renderer r = renderer;
		if (r != null)
		{
			r.enabled = !tf;
		}
		Collider box = collider;
		if (box != null)
		{
			box.enabled = !tf;
		}
	}

	public bool IsHidden()
	{
		return m_Hidden;
	}

	public void SetState(int index)
	{
		m_State = System.Math.Max(0, System.Math.Min(index, m_StateTextures.Length - 1));
		ShowLook();
	}

	// keepSize: the control keeps the size it has; else one without a size yet takes the pixel size of the part shown.
	protected void SetStateTexture(int state, Texture texture, Vector2 offset, Vector2 size, bool keepSize)
	{
		m_StateTextures[state] = texture;
		m_StateParts[state] = new Rect(offset.x, offset.y, size.x, size.y);
		if (!keepSize && texture != null && m_Width == 0f && m_Height == 0f)
		{
			SetSize(texture.width * size.x, texture.height * size.y);
		}
		if (state == m_State)
		{
			ShowLook();
		}
	}

	protected Texture GetStateTexture(int state)
	{
		return m_StateTextures[state];
	}

	// A state without a texture of its own shows the first state's.
	void ShowLook()
	{
		Renderer r = renderer;
		if (r == null)
		{
			return;
		}
		int state = m_StateTextures[m_State] != null ? m_State : 0;
		Rect part = m_StateParts[state];
		Material m = r.material;
		m.mainTexture = m_StateTextures[state];
		m.mainTextureOffset = new Vector2(part.x + m_UVs.x * part.width, part.y + m_UVs.y * part.height);
		m.mainTextureScale = new Vector2(m_UVs.width * part.width, m_UVs.height * part.height);
	}

	// From UIManager.DispatchInput: the pressed look while down; a drag inside a scroll list scrolls it; a tap clicks.
	internal virtual void OnInput(ref POINTER_INFO ptr)
	{
		if (!m_ControlIsEnabled)
		{
			return;
		}
		UIScrollList list = List;
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.PRESS:
				SetState(PressedState);
				break;
			case POINTER_INFO.INPUT_EVENT.DRAG:
				if (list != null)
				{
					list.Drag(ref ptr);
				}
				break;
			case POINTER_INFO.INPUT_EVENT.RELEASE:
				SetState(RestState);
				break;
			case POINTER_INFO.INPUT_EVENT.TAP:
				Tapped();
				SetState(RestState);
				if (soundOnClick != null)
				{
					soundOnClick.Play();
				}
				if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
				{
					scriptWithMethodToInvoke.Invoke(methodToInvoke, 0f);
				}
				if (list != null)
				{
					list.DidClick(this);
				}
				break;
		}
	}

	protected virtual void Tapped()
	{
	}
}
