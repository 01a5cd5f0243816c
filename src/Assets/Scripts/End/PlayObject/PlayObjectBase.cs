/*
 * Base component for a tree of play objects: each creates its own PlayObjectManager of children in
 * Awake, and keeps a local matrix and color that UpdateAniMatrix composes with its parent's (or
 * with one track of a parent animation) into aniMatrix and aniColor. Children read the parent's
 * aniMatrix, so a parent must be updated before its children, which the recursive methods here do.
 * It also handles animation events, delayed activation through Invoke, and unregistering from
 * shared managers when destroyed. Boundary and collision queries return empty results here and are
 * meant to be overridden.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayObjectBase : MonoBehaviour
{
	public bool bXFlip = false;

	// status
	public bool bMotionChangeOccur = false;
	public bool bEndAnimation = false;
	public bool bActiveReserved = false;
	public bool bSoundDisable = false;

	public PlayObjectBase parentPlayObject;

	public Matrix2D aniMatrix = Matrix2D.Identity; 
	public Matrix2D localMatrix = Matrix2D.Identity;

	public UnityEngine.Color localColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	public UnityEngine.Color aniColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

	/// <summary>
	/// -1 means not linked to any track; otherwise it indexes the parent AnimationPlay's per-track
	/// matrices and colors.
	/// </summary>
	public int linkTrackIndex = -1;
	
	public object custumData = null;

	/// <summary>
	/// Frame indices of non-looping events that have already fired; nothing in this class clears
	/// it.
	/// </summary>
	public List<int> listEventOccurIdx = new List<int>();

	public PlayEndDelegate playEndDelegate;
	public EventOccurDelegate eventOccurDelegate;

	public int nLayerInManager = 0;

	public PlayObjectManager playObjectManager = null;
	
    public virtual enPlayObjectType GetPlayObjectType(){ return enPlayObjectType.NONE; }
	public virtual void PlayRenderObject() {}
	
	protected virtual void Awake() {
		// Every other method that walks children goes through this manager, so they all depend on
		// Awake having run.
		playObjectManager = new PlayObjectManager(this);
	}
	
	// collision
	public virtual bool checkCollisionWithObject(PlayObjectBase pob) { 
		SERect rc0, rc1;
		GetBoundaryRect(out rc0);
		pob.GetBoundaryRect(out rc1);
		return rc0.IntersectionRect(rc1);
	}

	public virtual bool checkBoundaryRectWithPoint(Vector2 vPos) {
		SERect rc;
		GetBoundaryRect(out rc);
		return rc.PtInRect(vPos);
	}
	
	public virtual int checkCollisionWithPoint(Vector2 vPos){ return -1; }
	
	public virtual OrientedRect getCollisionBoxWithID(int id){ return getCollisionBoxWithID(id, true); }
	public virtual OrientedRect getCollisionBoxWithID(int id, bool bApplyAniMatrix){ return null; }

	// position & local transform
	public void SetWorldPosition(float fX, float fY) {
		SetWorldPosition(new Vector2(fX, fY));
	}

	public void SetWorldPosition(Vector2 vWorldPos) {
		// Maps the world point into the parent's space with the inverse of the parent's aniMatrix,
		// then stores it as the local translation; parentPlayObject must not be null here.
		Vector2 vpos = (parentPlayObject.aniMatrix.inverse()).MultiplyVector2(vWorldPos);
		SetPosition(vpos);
	}

	public void SetTransformFromObject(PlayObjectBase pob) {
		this.localMatrix = pob.localMatrix;
	}

	/// <summary>
	/// Replaces the whole local matrix, dropping any earlier scale, rotation or position; the
	/// product S * R * T follows the same left-to-right child-then-parent order used in
	/// UpdateAniMatrix.
	/// </summary>
	public void SetTRS(Vector2 vTranslate, float fRotate, Vector2 vScale) {
		Matrix2D T = new Matrix2D(1, 0, 0, 1, vTranslate.x, vTranslate.y);
		
		Matrix2D R = Matrix2D.Identity;
		R.SetRotate(fRotate);

		Matrix2D S = new Matrix2D(vScale.x, 0, 0, vScale.y, 0, 0);

		localMatrix = S * R * T;
	}
	public void SetRotate(float fRotate) { localMatrix.SetRotate(fRotate); }
	public void SetPosition(float fx, float fy) {
		// _31 and _32 hold the translation, the same slots the T matrix in SetTRS fills.
		localMatrix._31 = fx;
		localMatrix._32 = fy;
	}
	
	public void SetPosition_ApplyStageMatrix(float fx, float fy) {
		localMatrix._31 = fx;
		localMatrix._32 = fy;
		// Sets the translation first, then composes the result with the current map's stage
		// transform.
		localMatrix = localMatrix * BF2Stage.shared.GetCurrentMap().stageTransform.localMatrix;		
	}
	
	public void SetPosition(Vector2 vPos) {
		localMatrix._31 = vPos.x;
		localMatrix._32 = vPos.y;
	}
	
	public Vector2 GetSize() {
		SERect rc; GetBoundaryRect(out rc);
		return new Vector2(rc.width, rc.height);
	}
	
	public Vector3 GetUIPositionWithZ(float fZ) {
		// Shifts by 480 and 320 and flips y, so local (480, 320) maps to (0, 0) and local (0, 0)
		// to (-480, 320).
		return new Vector3(localMatrix._31 - 480.0f, -localMatrix._32 + 320.0f, fZ);
	}
	
	public Vector2 GetUIPosition() {
		return new Vector2(localMatrix._31 - 480.0f, -localMatrix._32 + 320.0f);
	}	
	
	public Vector2 GetWorldPosition() {
		// Transforming the origin yields the translation of aniMatrix, which is only as current as
		// the last UpdateAniMatrix call.
		return aniMatrix.MultiplyVector2(Vector2.zero);
	}
		
	public Vector2 GetPosition() {
		return new Vector2(localMatrix._31, localMatrix._32);
	}
	
	public void SetScale(float fx, float fy) {
		// Only the diagonal entries are written; _12 and _21 keep whatever values they had.
		localMatrix._11 = fx;
		localMatrix._22 = fy;
	}
	
	public void SetScale(float fScale) {
		localMatrix._11 = fScale;
		localMatrix._22 = fScale;
	}
	
	public void SetScale(Vector2 vScale) {
		localMatrix._11 = vScale.x;
		localMatrix._22 = vScale.y;
	}
	
	public Vector2 GetScale() {
		return new Vector2(localMatrix._11, localMatrix._22);
	}

	public virtual void SetColor(Color color) {
		localColor = color;
	}

	public virtual Color GetColor() {
		return localColor;
	}

	// aniMatrix
	public void UpdateAniMatrix() {
		// A root object uses its own transform and color unchanged.
		if(parentPlayObject == null) {
			aniMatrix = localMatrix;
			aniColor = localColor;
		}

		else if(parentPlayObject.GetPlayObjectType() == enPlayObjectType.ANI && linkTrackIndex > -1) {
			// When linked to a track of an animation parent, the child follows that track's matrix
			// and color instead of the parent's overall ones.
			aniMatrix = localMatrix * (parentPlayObject as AnimationPlay).aniMatrix_Tracks[linkTrackIndex];
			aniColor = localColor * (parentPlayObject as AnimationPlay).aniColor_Tracks[linkTrackIndex];
		}
		else {
			aniMatrix = localMatrix * parentPlayObject.aniMatrix;
			aniColor = localColor * parentPlayObject.aniColor;
		}
		
		// The flip is multiplied on the local side of the result, and children compose onto this
		// aniMatrix, so they are mirrored too.
		if(bXFlip)
			aniMatrix = Matrix2D.XFlip * aniMatrix;
	}

	public void Active(){
		// Refreshes the matrix before showing so the object does not appear with a transform from
		// before it was hidden.
		if(this.gameObject.activeSelf) return;
		UpdateAniMatrix();
		this.gameObject.SetActive(true); 
	}
	
	public void InActive(){ this.gameObject.SetActive(false); }
	public bool IsActive(){ return gameObject.activeSelf; }
	public bool SwitchActive(){ 
		// Only refreshes when turning on; the return value is the new active state.
		if(!this.gameObject.activeSelf) UpdateAniMatrix();
		this.gameObject.SetActive(!this.gameObject.activeSelf); 
		return this.gameObject.activeSelf;
	}
	
	// event
	public void SetSoundDisableRecursively(bool bDisable_) {
		bSoundDisable = bDisable_;
		foreach(IPlayObjectManager i in playObjectManager.listPlayObjectManager) {
			PlayObjectBase po = i as PlayObjectBase;
			if(po != null) po.SetSoundDisableRecursively(bDisable_);
		}
	}
	
	public virtual void UpdateAnimationRecursively() {
		UpdateAniMatrix();		
		foreach(IPlayObjectManager i in playObjectManager.listPlayObjectManager) {
			PlayObjectBase po = i as PlayObjectBase;
			if(po != null) po.UpdateAnimationRecursively();
		}
	}
    
	public void EventOccur(AnimationEventBase eventBase)
	{
		// Non-looping events fire once per frame index: a second non-looping event on frame 12 is
		// dropped even if it is a different event.
		if(!eventBase.bLoop)
		{
			if(listEventOccurIdx.Contains(eventBase.frameIdx)) return;
			listEventOccurIdx.Add(eventBase.frameIdx);
		}
			
		switch(eventBase.GetEventType())
		{
			case enANI_EVENT_TYPE.SOUND : 
				if(bSoundDisable == false && SESoundManager.shared != null)
					SESoundManager.shared.PlayClip(((AnimationEventSound)eventBase).soundInfo, this);
				break;
			
			case enANI_EVENT_TYPE.VOLUME_CHANGE : 
				AnimationEventVolumeChange voleEvent = eventBase as AnimationEventVolumeChange;
				if(SESoundManager.shared != null)
					SESoundManager.shared.SetVolume(voleEvent.soundInfo, voleEvent.fVolume);
				break;
		}
		// The delegate runs after the built-in handling, for looping and non-looping events and
		// for every event type.
		if(eventOccurDelegate != null) 
			eventOccurDelegate(this, eventBase);
	}

	/// <summary>
	/// Unhooks the object from its parent, the root's end-delegate table, the sound and transition
	/// managers, and any pending delayed activation.
	/// </summary>
	protected virtual void OnDestroy() {
		Detach();
		PlayObjectRoot.dicPlayEndDelegate.Remove(this);
		if(SESoundManager.shared != null)
			SESoundManager.shared.OnPlayObjectDestroyed(this);
		
		if(PlayObjectTransitionManager.shared != null) 
			PlayObjectTransitionManager.shared.Remove(this);	
				
		if(bActiveReserved) CancelInvoke("Activate");
	}

	public void Detach() {
		if(parentPlayObject != null) {
			// The parentPlayObject field itself is left as is; only the transform parent and the
			// parent's manager entry are removed.
			this.transform.parent = null;

			IPlayObjectManager i = parentPlayObject as IPlayObjectManager;
			if(i != null)
				i.GetPlayObjectManager().Remove(this as IPlayObjectManager);
		}
	}

	public bool GetBoundaryRectThisOnly(out SERect rc)
	{ return GetBoundaryRectThisOnly(out rc, true); }
	public virtual bool GetBoundaryRectThisOnly(out SERect rc, bool bApplyAniMatrix) { 
		rc = new SERect(0, 0, 0, 0);
		return false; 
	}
	
	public bool GetBoundaryRect(out SERect rc)
	{ return GetBoundaryRect(out rc, true); } 

	/// <summary>
	/// Default reports no rectangle: a zero rect and false; subclasses supply real bounds.
	/// </summary>
	public virtual bool GetBoundaryRect(out SERect rc, bool bApplyAniMatrix) { 
		rc = new SERect(0, 0, 0, 0);
		return false; 
	}

	public SETextMesh_Play CreateText(uint tableID) {
		SETextMesh_Play textMesh_Play = SETextMesh_Play.CreateTextMeshPlay(this, tableID);
		textMesh_Play.textMesh.SetAnchor(TextAnchor.MiddleCenter);
		textMesh_Play.textMesh.SetAlignment(TextAlignment.Center);
		return textMesh_Play;
	}

	// private func..
	void Activate() {
		this.gameObject.SetActive(true);
		bActiveReserved = false;
	}

	// public funcs..
	public void SetActiavteWithDelay(float fDelay) {
		// Cancelling first keeps at most one pending Invoke, so a second call restarts the delay
		// rather than adding another activation.
		if(bActiveReserved) this.CancelInvoke("Activate");
		// Invoke finds the method by the string "Activate", so renaming that method would stop
		// this without a compile error.
		this.Invoke("Activate", fDelay);
		bActiveReserved = true;
	}

	public void CancelActivateWithDelay() {
		if(bActiveReserved) this.CancelInvoke("Activate");
		bActiveReserved = false;
	}

	public void SetActiveRecursively(bool bActive) {
		// Unlike Active, this does not refresh aniMatrix before showing.
		gameObject.SetActive(bActive);
		foreach(IPlayObjectManager i in playObjectManager.listPlayObjectManager) {
			PlayObjectBase po = i as PlayObjectBase;
			if(po != null) po.SetActiveRecursively(bActive);
		}
	}

	public SETextMesh_Play GetTextMesh_Play() {
		// The foreach casts every child to PlayObjectBase, so a child of another type throws; the
		// first TEXT child found is returned.
		foreach(PlayObjectBase po in playObjectManager.listPlayObjectManager) {
			if(po.GetPlayObjectType() == enPlayObjectType.TEXT)
				return po as SETextMesh_Play;
		}
		return null;
	}
	
	/////////////////////////////////////////////////////////////
	void PlayEndDelegate_InActivate(PlayObjectBase obj) { obj.gameObject.SetActive(false); }
	/// <summary>
	/// Replaces any delegate set before, so the object just deactivates itself when play ends.
	/// </summary>
	public void SetPlayEnd_InActivate() { playEndDelegate = PlayEndDelegate_InActivate; }
}
