/*
 * Places a depth marker animation on the tension gauge. Awake creates it hidden, and
 * AttachToLayout moves it under the "DEPTH GAGE" track, returning early if it is already attached.
 */
using UnityEngine;

public class GUIFishingDepth : MonoBehaviour
{
	public static GUIFishingDepth shared = null;

	AnimationPlay aniDepth;


	void Awake()
	{
		shared = this;

		aniDepth = AnimationPlay.CreateAnimationPlay(BF2FilePath.HUD+"UI_INGAME_FISH.ANI", 3);
		aniDepth.gameObject.SetActive(false);
	}
	
	public void AttachToLayout()
	{
		PlayObjectBase aniTrackParent = GUIFishingGaugeBase.aniLayout_Tension.GetAniTrackPlayObjectBaseForName("DEPTH GAGE");
		
		if(aniDepth.parentPlayObject == aniTrackParent)
			return;

		aniTrackParent.playObjectManager.InsertToLast(aniDepth);


		// The box ID is 100 plus the current water depth, so a depth of 3 picks box 103.
		Vector2 v = aniTrackParent.getCollisionBoxWithID(100 + GUIWaterDepth.shared.currentWaterDepth).GetBoundaryRect().center;
		aniDepth.SetPosition(v);
		aniDepth.SetAnimation(3);
		aniDepth.bEndAnimation = false;
		aniDepth.SetMaxLoopCnt(0);
		aniDepth.gameObject.SetActive(true);
	}

	void OnDestroy()
	{
		shared = null;
	}
}
