/*
 * Top node of the play-object tree that drives the tree each frame. FixedUpdate first fires and
 * drains the queued end-of-play callbacks, then copies the root's local matrix and color into its
 * animation state and runs FixedPlay down the tree. OnRenderObject computes a shared
 * view-projection matrix before rendering the tree. The most recently awakened root becomes
 * shared, and the previous one is kept in prevShared.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayObjectRoot : PlayObjectBase, IPlayObjectManager
{
	public static PlayObjectRoot prevShared; // for restore rendering context.
	public static PlayObjectRoot shared;
	public static Matrix4x4 matVP;

	Camera		aquariumEditorCamera = null;
	
	/// <summary>
	/// Keyed by play object, so each object has at most one pending callback; FixedUpdate drains
	/// and clears it.
	/// </summary>
	public static Dictionary<PlayObjectBase, PlayEndDelegate> dicPlayEndDelegate = new Dictionary<PlayObjectBase, PlayEndDelegate>();

	/// <summary>
	/// Inserts into whichever root most recently ran Awake.
	/// </summary>
	public static void PlayObjectInsert(int layer, IPlayObjectManager playObject) {
		shared.playObjectManager.Insert(layer, playObject);
	}
	
	protected override void Awake() {
		base.Awake();
		prevShared = shared;
		shared = this;

		// 테스트 씬, 플레이할때만 락 푼다.
		if(!Application.loadedLevelName.Contains("Test"))
			enabled = false;
	}

	void Start() {
	}

	public void FixedPlay() { }

	/// <summary>
	/// Runs the callbacks from array copies because a callback may change the dictionary. After
	/// each call the expected count is compared with the real one; on a mismatch the copies are
	/// rebuilt and the loop restarts at index 0 (i = -1, then ++i). For example, with 3 entries
	/// where the first callback queues a new one, the count after removal is 3 rather than 2, so
	/// the remaining 3 are reloaded.
	/// </summary>
	public void FixedUpdate() {
		int nRemains = dicPlayEndDelegate.Count;
		if(nRemains > 0) {
			PlayEndDelegate[] arrDelegates = new PlayEndDelegate[nRemains];
			PlayObjectBase[] arrPlayObjects = new PlayObjectBase[nRemains];

			// 복사해서 연산..
			dicPlayEndDelegate.Keys.CopyTo(arrPlayObjects, 0);
			dicPlayEndDelegate.Values.CopyTo(arrDelegates, 0);

			for(int i=0; i<arrDelegates.Length; ++i) {
				arrDelegates[i](arrPlayObjects[i]);
				dicPlayEndDelegate.Remove(arrPlayObjects[i]);
				--nRemains;
				if(nRemains != dicPlayEndDelegate.Count) {
					i = -1;
					nRemains = dicPlayEndDelegate.Count;
					arrDelegates = new PlayEndDelegate[nRemains];
					arrPlayObjects = new PlayObjectBase[nRemains];
					
					// 다시 복사..
					dicPlayEndDelegate.Keys.CopyTo(arrPlayObjects, 0);
					dicPlayEndDelegate.Values.CopyTo(arrDelegates, 0);
				}
			}
			dicPlayEndDelegate.Clear();
		}
		
		// The root has no parent, so its animation state is just its local state.
		aniMatrix = localMatrix;
		aniColor = localColor;
		
		playObjectManager.FixedPlay();

		if(SESoundManager.shared != null)
			SESoundManager.shared.FixedPlay();
	}
	
	void OnRenderObject() {
		// 렌더 이벤트 중복으로 호출하지 않도록 우리가 설정한 카메라에만 렌더링이 실행되도록 한다.
		if(Camera.current == Camera.main || Camera.current == aquariumEditorCamera)
		{
			// A camera that renders no layers draws nothing from the tree.
			if(Camera.current.cullingMask != 0)
			{
				// The second argument tells GetGPUProjectionMatrix whether rendering goes into a
				// render texture; matVP is static so drawing code in the tree can read it during
				// this pass.
				Matrix4x4 matProj = GL.GetGPUProjectionMatrix(Camera.current.projectionMatrix,
					Camera.current.targetTexture != null);
				Matrix4x4 matView = Camera.current.worldToCameraMatrix;
				matVP = matProj * matView;
				playObjectManager.OnRenderObject();
			}
		}		
	}
	
	public GameObject GetGameObject() { return gameObject; }
	public PlayObjectManager GetPlayObjectManager() { return playObjectManager; }

	public void SetLayerInManager(int nLayer) { nLayerInManager = nLayer; }
	public int GetLayerInManager() { return nLayerInManager; }
	public override enPlayObjectType GetPlayObjectType(){ return enPlayObjectType.ROOT; }
	
	/// <summary>
	/// Destroys the whole subtree and then this root's own GameObject.
	/// </summary>
	public void Destroy() { GetPlayObjectManager().DestroyAllObject(true); }
}
