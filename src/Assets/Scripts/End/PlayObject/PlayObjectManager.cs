/*
 * Keeps an owner's child play objects in a list sorted by ascending layer value. It forwards
 * per-frame play, animation updates, rendering and searches to the children in that order,
 * recursing into each child's own manager so the calls walk the whole tree. Insert reparents a
 * child's GameObject under the owner, sets its layer and parent link, and finds its slot by layer;
 * Remove only drops the parent link and the list entry. A static list shared by every manager
 * records the siblings hidden by InActive_EqualLevelPlayObject until Active_EqualLevelPlayObject
 * shows them again, so those two calls must alternate.
 */
using UnityEngine;
using System.Collections.Generic;

// holds other PlayObjectBases

public class PlayObjectManager
{
	/// <summary>
	/// Shared by all instances; while it is non-empty, one group of siblings is inactive and
	/// waiting to be restored.
	/// </summary>
	public static List<PlayObjectBase> equalLevelPlayObjectList = new List<PlayObjectBase>();
	public static int MAX_LAYER_VALUE = int.MaxValue;

	public PlayObjectBase playObjectOwner;
	
	/// <summary>
	/// Insert keeps this sorted by ascending layer, so index order is update and draw order.
	/// </summary>
	public List<IPlayObjectManager> listPlayObjectManager
		= new List<IPlayObjectManager>();
	
	public PlayObjectManager(PlayObjectBase playObjectBase_) {
		playObjectOwner = playObjectBase_;
	}
	
	/// <summary>
	/// On finalization, detaches every child that is a PlayObjectBase.
	/// </summary>
	~PlayObjectManager() {
		foreach(IPlayObjectManager i in listPlayObjectManager) {
			PlayObjectBase po = i as PlayObjectBase;
			if(po != null) po.Detach();

		}
	}

	/// <summary>
	/// Swaps playObject with the entry move_index places away when that entry's layer lies within
	/// minLayer and maxLayer per BF2Math.InRange; a target outside the list leaves everything
	/// unchanged. Only positions are swapped, not layer values. Afterwards srcAni holds the entry
	/// now at the original index and destAni holds playObject at its new index.
	/// </summary>
	public void MovePlayObjectIndex(IPlayObjectManager playObject, int move_index, int minLayer, int maxLayer, ref AnimationPlay srcAni, ref AnimationPlay destAni)
	{
		int l = listPlayObjectManager.IndexOf(playObject) + move_index;
		if(l < 0 || listPlayObjectManager.Count <= l) return;
		if(BF2Math.InRange(listPlayObjectManager[l].GetLayerInManager(), minLayer, maxLayer))
		{
			IPlayObjectManager pom = listPlayObjectManager[l];
			listPlayObjectManager[l] = listPlayObjectManager[l - move_index];
			listPlayObjectManager[l - move_index] = pom;

			srcAni = (AnimationPlay)listPlayObjectManager[l - move_index];
			destAni = (AnimationPlay)listPlayObjectManager[l];
		}
	}
	
	/// <summary>
	/// Returns 0 for an empty list, so InsertToFront then uses layer -1.
	/// </summary>
	public int GetFirstLayerValue()
	{
		if(listPlayObjectManager.Count == 0)
			return 0;
		return listPlayObjectManager[0].GetLayerInManager();
	}

	/// <summary>
	/// Returns 0 for an empty list, so InsertToLast then uses layer 1.
	/// </summary>
	public int GetLastLayerValue()
	{
		if(listPlayObjectManager.Count == 0)
			return 0;
		return listPlayObjectManager[listPlayObjectManager.Count-1].GetLayerInManager();
	}

	public void InsertToFront(IPlayObjectManager playObject) {
		Insert(GetFirstLayerValue()-1, playObject);
	}

	/// <summary>
	/// Uses the last layer minus one; for example, layers 2, 5, 9 give 8, which lands between 5 and
	/// 9.
	/// </summary>
	public void InsertToLastBefore(IPlayObjectManager playObject) {
		Insert(GetLastLayerValue()-1, playObject);
	}

	public void InsertToLast(IPlayObjectManager playObject) {
		Insert(GetLastLayerValue()+1, playObject);
	}
	
	public void Insert(int nLayer, IPlayObjectManager playObject) {
		Insert(nLayer, playObject, true);
	}

	/// <summary>
	/// Re-inserting at the same layer does nothing; at a different layer the entry is removed and
	/// placed again. The renderer is switched off first, and the SpritePlay components of the whole
	/// subtree are then set to bStartAtEnable.
	/// </summary>
	public void Insert(int nLayer, IPlayObjectManager playObject, bool bStartAtEnable) {
		if(playObject == null) return;

		PlayObjectBase child = playObject as PlayObjectBase;

		if(listPlayObjectManager.Contains(playObject)) {
			if(playObject.GetLayerInManager() == nLayer) return;
			listPlayObjectManager.Remove(playObject);
		}
		
		GameObject objForCull = playObject.GetGameObject();
		if(objForCull.renderer != null)
			objForCull.renderer.enabled = false;

		playObject.SetLayerInManager(nLayer);
		GameObject go = playObject.GetGameObject();
		
		playObject.GetGameObject().transform.parent = playObjectOwner.transform;
		playObject.GetGameObject().transform.localPosition = Vector3.zero;

		// Starting below every int makes the lower bound pass on the first element, so a layer at
		// or below the first one lands at index 0.
		int nPrevLayer = int.MinValue;

		// Places playObject before the first entry whose layer is at least nLayer. For layers 2,
		// 5, 9 and nLayer 6, the 9 is duplicated to give 2, 5, 9, 9, and its first copy is
		// overwritten to give 2, 5, 6, 9. A tie goes before the existing equal layer. The break is
		// required because the list was changed inside the foreach.
		foreach(IPlayObjectManager i in listPlayObjectManager) {
			if(nPrevLayer <= nLayer && nLayer <= i.GetLayerInManager()) {
				listPlayObjectManager.Insert(listPlayObjectManager.IndexOf(i)+1, i);
				listPlayObjectManager[listPlayObjectManager.IndexOf(i)] = playObject;
				playObject = null;
				break;
			}
			nPrevLayer = i.GetLayerInManager();
		}

		// Reached when the list is empty or no entry has a layer at or above nLayer, so a layer
		// above all others is appended.
		if(playObject != null)
		{
			if(listPlayObjectManager.Count == 0)
			{
				listPlayObjectManager.Insert(0, playObject);
			}
			else if(nLayer < listPlayObjectManager[0].GetLayerInManager())
			{
				listPlayObjectManager.Insert(0, playObject);
			}
			else
			{
				listPlayObjectManager.Insert(listPlayObjectManager.Count, playObject);
			}
			playObject = null;
		}
		
		// Logs an error if the child already has a parent, then sets the owner as its parent
		// regardless.
		if(child != null) {
			if(child.parentPlayObject != null) {
				Debug.LogError("Errorrrrrrrrrr");
			}
			child.parentPlayObject = playObjectOwner;
		}

		EnabledObject(objForCull, bStartAtEnable);
	}
	
	/// <summary>
	/// Leaves the GameObject's transform parent and enabled state as they are.
	/// </summary>
	public void Remove(IPlayObjectManager playObject)
	{
		if(playObject == null) return;

		PlayObjectBase child = playObject as PlayObjectBase;
		if(child != null)
			child.parentPlayObject = null;

		listPlayObjectManager.Remove(playObject);
	}

	/// <summary>
	/// Depth-first: descendants' SpritePlay components are set before the node's own, and a leaf
	/// sets only its own.
	/// </summary>
	public void EnabledObject(GameObject go, bool enabled)
	{
		int nChildCnt = go.transform.GetChildCount();

		if(nChildCnt <= 0) {
			SpritePlay sp = go.GetComponent<SpritePlay>();
			if(sp != null) sp.enabled = enabled;
			return;
		}

		foreach(Transform child in go.transform)
			EnabledObject(child.gameObject, enabled);
		
		SpritePlay parent = go.GetComponent<SpritePlay>();

		if(parent != null) parent.enabled = enabled;
	}

	public void Active_EqualLevelPlayObject() {
		if(equalLevelPlayObjectList.Count <= 0) {
			Debug.LogWarning("equalLevelPlayObjectList is empty..");
			return;
		}

		foreach(PlayObjectBase pob in equalLevelPlayObjectList)
			pob.Active();
		
		equalLevelPlayObjectList.Clear();
	}

	/// <summary>
	/// Deactivates every sibling of the owner under the owner's parent, plus the owner itself when
	/// bSelf, and records them for Active_EqualLevelPlayObject. While an earlier group is still
	/// recorded, it only warns and returns. The owner must have a parentPlayObject.
	/// </summary>
	public void InActive_EqualLevelPlayObject(bool bSelf) {
		if(equalLevelPlayObjectList.Count > 0) {
			Debug.LogWarning("other playobjects is active state..");
			return;
		}

		PlayObjectBase pobParent = playObjectOwner.parentPlayObject;
		foreach(IPlayObjectManager i in pobParent.playObjectManager.listPlayObjectManager) {
			if(i.GetPlayObjectManager().playObjectOwner == playObjectOwner) {
				if(bSelf) {
					playObjectOwner.InActive();
					equalLevelPlayObjectList.Add(playObjectOwner);
				}
			}
			else {
				i.GetPlayObjectManager().playObjectOwner.InActive();
				equalLevelPlayObjectList.Add(i.GetPlayObjectManager().playObjectOwner);
			}
		}
	}

	/// <summary>
	/// Iterates a snapshot so changes to the list during destruction don't disturb the loop. Each
	/// child destroys its own descendants first and then its GameObject, so the tree goes
	/// bottom-up; this owner's GameObject goes last, and only when bSelf.
	/// </summary>
	public void DestroyAllObject(bool bSelf = false) {
		IPlayObjectManager[] pFor = listPlayObjectManager.ToArray();

		foreach(IPlayObjectManager i in pFor) {
			if(i.GetPlayObjectManager() != null) 
				i.GetPlayObjectManager().DestroyAllObject(true);
		}
		
		if(bSelf) GameObject.DestroyImmediate(playObjectOwner.gameObject);		
	}

	public void UpdateAnimationRecusively() {
		foreach(IPlayObjectManager i in listPlayObjectManager) {
			// 화면에서 안 보일 경우 skip..
			if(!i.GetGameObject().activeSelf) continue;
						
			PlayObjectBase po = i as PlayObjectBase;
			if(po != null)
				po.UpdateAnimationRecursively();
		}
	}
	
	public void FixedPlay() {
		foreach(IPlayObjectManager i in listPlayObjectManager)
		{
			// 화면에서 안 보일 경우 skip..
			if(!i.GetGameObject().activeSelf) continue;

			i.FixedPlay();
		}
	}
	
	/// <summary>
	/// Each element is treated as a PlayObjectBase and drawn before its own subtree, lower layers
	/// before higher ones.
	/// </summary>
	public void OnRenderObject() {
		foreach(PlayObjectBase i in listPlayObjectManager)
		{
			// 화면에서 안 보일 경우 skip..
			if(!i.gameObject.activeSelf) continue;
			
			i.PlayRenderObject();
			i.playObjectManager.OnRenderObject();
		}
	}
	
	/// <summary>
	/// Pre-order depth-first search that returns the first AnimationPlay whose GameObject name
	/// contains strContains, or null.
	/// </summary>
	public AnimationPlay FindAniPlayByContatins(string strContains) {
		foreach(PlayObjectBase po in listPlayObjectManager) {
			AnimationPlay ap = po as AnimationPlay;
			if(ap != null && ap.gameObject.name.Contains(strContains))
				return ap;
			
			ap = (po as IPlayObjectManager).GetPlayObjectManager().FindAniPlayByContatins(strContains);
			if(ap != null)
				return ap;
		}
		
		return null;
	}
	
	/// <summary>
	/// Resolves the path to AnimationData through SprMotManager, then searches by that instance.
	/// </summary>
	public AnimationPlay FindAniPlayByResource(string strFilePath) {
		AnimationData aniData = SprMotManager.GetAniDataPtr(0, SprMotManager.GetAniDataIdx(0, strFilePath));
		return FindAniPlayByResource(aniData);
	}

	/// <summary>
	/// Same pre-order walk as the name search, matching the AnimationData by reference.
	/// </summary>
	public AnimationPlay FindAniPlayByResource(AnimationData aniData) {
		foreach(PlayObjectBase po in listPlayObjectManager) {
			AnimationPlay ap = po as AnimationPlay;
			if(ap != null && ap.GetAnimationData() == aniData)
				return ap;
			
			ap = (po as IPlayObjectManager).GetPlayObjectManager().FindAniPlayByResource(aniData);
			if(ap != null)
				return ap;
		}
		
		return null;
	}
}
