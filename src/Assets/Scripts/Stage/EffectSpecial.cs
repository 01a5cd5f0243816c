/*
 * Owns the stage's overlay animations (converging lines, fire burning, show-time banners and the
 * hook-it text). Awake builds them on the GUIStageCustum layer, centers them on screen and hides
 * them until a Show method runs. Each Show method activates its animation, rewinds it and sets a
 * loop limit, and an end delegate hides it again. The show-time banners also pause the current
 * map's stageTransform, which only resumes from PlayEndDelegate_ShowTime, so each pause depends on
 * that animation reaching its end.
 */
using UnityEngine;

public class EffectSpecial : MonoBehaviour
{
	public static EffectSpecial shared;
	
	private AnimationPlay aniConverging;
	private AnimationPlay aniBurning;
	private AnimationPlay aniShowTime;
	private AnimationPlay aniHookIt;
	/// <summary>
	/// Created only when multiplayer is active; while it is null, ShowShowTime_Multi does nothing.
	/// </summary>
	private AnimationPlay aniShowTimeMulti = null;
	
	void Awake()
	{
		shared = this;
	
		aniConverging = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.EFFECT + "EFFECT_DEPICTING_LINE.ANI");
		aniConverging.SetPosition(BF2Screen.center);
		aniConverging.UpdateAnimationRecursively();
		aniConverging.gameObject.SetActive(false);
		
		aniBurning = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.EFFECT + "EFFECT_FIRE_BURNING.ANI");
		aniBurning.UpdateAnimationRecursively();
		aniBurning.gameObject.SetActive(false);
		aniBurning.SetPosition(BF2Screen.center);

		aniShowTime = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.EFFECT + "EFFECT_SHOWTIME.ANI", 0);
		aniShowTime.UpdateAnimationRecursively();
		aniShowTime.SetPosition(BF2Screen.center);
		aniShowTime.gameObject.SetActive(false);

		if (MultiplayData.shared.MultiplayActive)
		{
			aniShowTimeMulti = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.EFFECT + "EFFECT_SHOWTIME.ANI", 1);
			aniShowTimeMulti.UpdateAnimationRecursively();
			aniShowTimeMulti.SetPosition(BF2Screen.center);
			aniShowTimeMulti.gameObject.SetActive(false);
		}

		aniHookIt = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.EFFECT + "FISH_JUMP_FONT.ANI", 10);
		aniHookIt.SetPosition(BF2Screen.center);
		aniHookIt.UpdateAnimationRecursively();
		aniHookIt.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Runs each time a loop ends but hides the object only when loopCnt equals GetMaxLoopCnt() -
	/// 1, the last allowed loop; obj must be an AnimationPlay for the casts to work.
	/// </summary>
	void PlayEndDelegate_InActivate(PlayObjectBase obj)
	{
		if( (obj as AnimationPlay).loopCnt == (obj as AnimationPlay).GetMaxLoopCnt() -1 )
		{
			obj.gameObject.SetActive(false);
		}
	}
	
	public void ShowHookIt()
	{
		aniHookIt.gameObject.SetActive(true);
		aniHookIt.SetFrameZero();
		aniHookIt.SetMaxLoopCnt(1);
		aniHookIt.SetPlayEnd_InActivate();
	}
	
	/// <summary>
	/// Rewinds only if the previous run has ended; if it is still playing, fTime is lengthened by
	/// one full cycle instead of restarting it.
	/// </summary>
	public void ShowConverging(float fTime)
	{
		aniConverging.gameObject.SetActive(true);
		if(aniConverging.bEndAnimation)
		{
			aniConverging.SetFrameZero();
		}
		else
		{
			// One cycle in seconds, for example a 60-frame animation with a GAME_FRAME of 30 adds
			// 2 seconds.
			fTime += (float)aniConverging.TotalFrame/(float)BF2Global.GAME_FRAME;
		}
		
		aniConverging.bEndAnimation = false;		
		aniConverging.SetMaxLoopCntByTime(fTime);
		aniConverging.playEndDelegate = PlayEndDelegate_InActivate;
	}
	
	public void HideConverging()
	{
		aniConverging.gameObject.SetActive(false);
	}
	
	public void ShowBurning()
	{
		aniBurning.gameObject.SetActive(true);
		aniBurning.SetFrameZero();
		aniBurning.SetMaxLoopCnt(1);		
		aniBurning.SetPlayEnd_InActivate();
	}
	
	public void HideBurning()
	{
		aniBurning.gameObject.SetActive(false);
	}
	
	void PlayEndDelegate_ShowTime(PlayObjectBase obj)
	{
		BF2Stage.shared.GetCurrentMap().stageTransform.UnPause();
		obj.gameObject.SetActive(false);

		// Both banners share this delegate; only the multiplayer one also starts fever time on the
		// angler.
		if (obj == aniShowTimeMulti)
		{
			ProAngler.shared.SetFeverTime();
		}
	}
	
	public void ShowShowTime()
	{
		aniShowTime.gameObject.SetActive(true);
		aniShowTime.SetFrameZero();
		aniShowTime.bEndAnimation = false;
		aniShowTime.SetMaxLoopCnt(1);	
		aniShowTime.playEndDelegate = PlayEndDelegate_ShowTime;
		// PlayEndDelegate_ShowTime is the only place in this class that undoes this pause.
		BF2Stage.shared.GetCurrentMap().stageTransform.Pause();
	}

	public void ShowShowTime_Multi()
	{
		if (aniShowTimeMulti != null)
		{
			aniShowTimeMulti.gameObject.SetActive(true);
			aniShowTimeMulti.SetFrameZero();
			aniShowTimeMulti.bEndAnimation = false;
			aniShowTimeMulti.SetMaxLoopCnt(1);
			aniShowTimeMulti.playEndDelegate = PlayEndDelegate_ShowTime;
			BF2Stage.shared.GetCurrentMap().stageTransform.Pause();
		}
	}
	void OnDestroy()
	{
		shared = null;
	}
}
