/*
 * Grouping node with no visuals of its own: the static factories create a GameObject with a panel
 * component and usually append it to a parent's manager, FixedPlay updates this panel and then its
 * children, and the panel's bounds are the merge of its children's bounds.
 */
using UnityEngine;

public class PlayObjectPanel : PlayObjectBase, IPlayObjectManager
{
	public bool bApplyParentColor = true;
	
	public static PlayObjectPanel CreatePanel(string name) {
		GameObject go = new GameObject(name);
		PlayObjectPanel pobp = go.AddComponent<PlayObjectPanel>();
		return pobp;
	}

	public static PlayObjectPanel CreatePanel() {
		GameObject go = new GameObject(
			"PlayObjectPanel");
		PlayObjectPanel pobp = go.AddComponent<PlayObjectPanel>();
		return pobp;
	}
	
	public static PlayObjectPanel CreatePanel(PlayObjectBase parent) {
		return CreatePanel(parent, "PlayObjectPanel");
	}

	/// <summary>
	/// A null parent is allowed here and leaves the panel unattached; the non-generic overloads
	/// with a parent dereference it.
	/// </summary>
	public static T CreatePanel<T>(PlayObjectBase parent, string name) where T : PlayObjectPanel {
		GameObject go = new GameObject(name);
		T obj = go.AddComponent<T>();
		if(parent != null)
			parent.playObjectManager.InsertToLast(obj);
		return obj;
	}
	
	public static PlayObjectPanel CreatePanel(PlayObjectBase parent, string name) {
		GameObject go = new GameObject(name);
		PlayObjectPanel pobp = go.AddComponent<PlayObjectPanel>();
		parent.playObjectManager.InsertToLast(pobp);
		return pobp;
	}

	public static PlayObjectPanel CreatePanel_Template<T>(PlayObjectBase parent, string name) where T : PlayObjectPanel {
		GameObject go = new GameObject(name);
		PlayObjectPanel pobp = (PlayObjectPanel)go.AddComponent<T>();
		parent.playObjectManager.InsertToLast(pobp);
		return pobp;
	}

	public virtual void FixedPlay() {
		// Updating this matrix before the children is required because each child composes onto
		// it.
		UpdateAniMatrix();
		
		// Runs after UpdateAniMatrix and before the children, so they inherit the panel's own
		// color rather than the blended one.
		if(!bApplyParentColor)
			aniColor = localColor;
		
		playObjectManager.FixedPlay();
	}
	
	protected override void OnDestroy() {
		base.OnDestroy();
	}
	
	public override bool GetBoundaryRectThisOnly(out SERect rc, bool bApplyAniMatrix) {
		// Starts from an inverted sentinel rectangle, so the left edge is still 100000 and this
		// always returns false.
		rc.left = rc.top = 100000.0f;
		rc.right = rc.bottom = -100000.0f;
		return rc.left != 100000.0f;
	}
	
	public override bool GetBoundaryRect(out SERect rc, bool bApplyAniMatrix) {
		rc.left = rc.top = 100000.0f;
		rc.right = rc.bottom = -100000.0f;
		
		// Merges every child's rectangle that reports success; with no such child, left keeps its
		// sentinel and the method returns false.
		foreach(PlayObjectBase pob in playObjectManager.listPlayObjectManager) {
			SERect rcTTT;
			if(pob.GetBoundaryRect(out rcTTT, bApplyAniMatrix))
				rc.MergeRect(rcTTT);
		}
		
		return rc.left != 100000.0f;
	}
	
	public GameObject GetGameObject() { return gameObject; }
	public PlayObjectManager GetPlayObjectManager() { return playObjectManager; }

	public void SetLayerInManager(int nLayer) { nLayerInManager = nLayer; }
	public int GetLayerInManager() { return nLayerInManager; }
	public override enPlayObjectType GetPlayObjectType(){ return enPlayObjectType.GUI_CUSTUM; }
	
	public void Destroy() { GetPlayObjectManager().DestroyAllObject(true); }
}
