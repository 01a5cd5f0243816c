/*
 * Attaches stage effect components in Awake according to StageManager's minigame settings: the
 * timing effect always, water splash except for SHARK, and a casting target in both branches, then
 * shark or tube effects for minigames and fish-group effects otherwise.
 */
using UnityEngine;

public class EffectStage : MonoBehaviour
{
	void Awake()
	{
		gameObject.AddComponent<EffectTimingEffect>();
		
		if(StageManager.shared.minigameType != enMINIGAME_TYPE.SHARK)
			gameObject.AddComponent<EffectWaterSplash>();

		if(StageManager.shared.bMinigame)
		{
			if(StageManager.shared.minigameType == enMINIGAME_TYPE.SHARK)
				gameObject.AddComponent<EffectMinigameShark>();
			if(StageManager.shared.minigameType == enMINIGAME_TYPE.CASTING)
				gameObject.AddComponent<EffectTube>();

			gameObject.AddComponent<EffectCastingTarget>();
		}
		else
		{
			gameObject.AddComponent<EffectCastingTarget>();
			gameObject.AddComponent<EffectFishGroup>();	
			gameObject.AddComponent<EffectBonusFishGroup>();
		}
	}
	void Update()
	{		
	}
}
