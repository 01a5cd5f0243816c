/*
 * Two one-shot world map opening sequences, each run as a component. On Awake it starts an
 * animation, sets the wave effect to a large value and disables input except dialogs. When the
 * animation-end callback fires, it restores the wave effect and destroys itself. OnDestroy then
 * re-enables input and sets and saves a per-opening flag in the theme's custom info.
 */
using UnityEngine;

public class WorldMap_Opening_AL : MonoBehaviour
{
	/// <summary>
	/// Must be assigned before this component wakes, since Awake uses it directly.
	/// </summary>
	public static AnimationPlay aniAL;
  
	void Awake()
	{
		aniAL.SetAnimation(1);
		aniAL.bEndAnimation = false;
		aniAL.playEndDelegate = PlayEndDelegate;
		aniAL.SetMaxLoopCnt(1);
		
		WorldMapManager.shared.SetWaveEffect(99999);
		
		InputControl.shared.InputDisableExceptDialog();
	}
	
  void PlayEndDelegate(PlayObjectBase obj)
  {
		if(aniAL == obj)
		{
			// Only the end of this component's own animation switches it and ends the sequence.
			aniAL.SetAnimation(3);
			aniAL.bEndAnimation = true;
			
			WorldMapManager.shared.SetWaveEffect(0);	// defualt
			
			Destroy(this);
		}
  }
  
	void OnDestroy()
	{
		InputControl.shared.InputEnableExceptDialog();
		
		UserStageInfo.shared.theme1_CustumInfo.bAL_Opening = true;
		UserStageInfo.shared.SaveToLocal();
	}
}


public class WorldMap_Opening_BlueHole : MonoBehaviour
{
	AnimationPlay	aniOpening;
  
	void Awake()
	{
		aniOpening = AnimationPlay.CreateAnimationPlay(BF2Stage.shared.GetCurrentMap().stageTransform, BF2FilePath.WORLDMAP+"WORLDMAP_BLUEHOLE_OPEN.ANI", 0);
		aniOpening.playEndDelegate = PlayEndDelegate;
		
		WorldMapManager.shared.SetWaveEffect(99999);
		
		InputControl.shared.InputDisableExceptDialog();
	}
	
	void PlayEndDelegate(PlayObjectBase obj)
	{
		WorldMapManager.shared.SetWaveEffect(0);	// defualt
		
		aniOpening.Destroy();
		
		Destroy(this);
	}
	
	void OnDestroy()
	{
		InputControl.shared.InputEnableExceptDialog();
		
		UserStageInfo.shared.theme1_CustumInfo.bBlueHoleOpening = true;
		UserStageInfo.shared.SaveToLocal();
		
		// This animation is created after cleanup and is left in place.
		AnimationPlay.CreateAnimationPlay(BF2Stage.shared.GetCurrentMap().stageTransform, BF2FilePath.WORLDMAP+"WORLDMAP_301010080_0.ANI", 0);
	}
}
