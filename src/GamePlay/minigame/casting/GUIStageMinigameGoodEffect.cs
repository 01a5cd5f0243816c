/*
 * Plays a centred "good" effect when a minigame score reaches a new tier in its reward table. Each
 * fixed tick it picks the table and current score for the running minigame type, and counts the
 * ranges whose minimum the score has reached. The effect plays when that count rises above the
 * highest count seen so far and is at least 2.
 */
using UnityEngine;

public class GUIStageMinigameGoodEffect : MonoBehaviour
{
	public static GUIStageMinigameGoodEffect shared;
	
	private AnimationPlay aniGoodEffect;
	
	/// <summary>
	/// The highest range count reached so far. It only increases, so each tier triggers the effect
	/// at most once.
	/// </summary>
	private int resultIndex;
	
	private float fShowTime;
	
	void Awake()
	{
		shared = this;
		
		aniGoodEffect = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared,  BF2FilePath.MINIGAME + "MINI_GOOD.ANI");
		aniGoodEffect.SetPosition(BF2Screen.center);
		aniGoodEffect.gameObject.SetActive(false);
		aniGoodEffect.playEndDelegate = PlayEndDelegate;
	}

	public void PlayEndDelegate(PlayObjectBase obj)
	{
		aniGoodEffect.gameObject.SetActive(false);
	}
	
	void FixedUpdate()
	{
		BF2TableElementData elementData = null;
		
		float fGetPoint = 0;
		
		// SHARK loads its table but leaves the score at 0.
		switch(StageManager.shared.minigameType)
		{
		case enMINIGAME_TYPE.LONGCAST:
			elementData = BF2Table.shared.GetElement_DATA(601000020);
			fGetPoint = GUIStageMinigameLongCast_CastingRecord.shared.GetBestRecord();
			break;
			
		case enMINIGAME_TYPE.TREASURE:
			elementData = BF2Table.shared.GetElement_DATA(601000060);
			fGetPoint = GUIStageMinigameTreasure.shared.GetPoint();
			break;
			
		case enMINIGAME_TYPE.CASTING:
			elementData = BF2Table.shared.GetElement_DATA(601000010);
			fGetPoint = GUIStageMinigameCasting.shared.GetPoint();
			break;

		case enMINIGAME_TYPE.SHARK:
			elementData = BF2Table.shared.GetElement_DATA(601000130);
			break;
		}
		
			int iResultCheck = 0;
			
			// Counts the leading ranges whose minimum the score has reached. For example, with
			// minimums 0, 100 and 300, a score of 150 counts 2 and shows the effect. A later 300
			// counts 3 and shows it again.
			foreach(TableElementDataRangeInt element in elementData.datas)
			{
				int min = element.iMin;
				if (fGetPoint < min)
				{
					break;
				}
				
				++iResultCheck;
			}
			
			// one of one time show effect
			if (resultIndex < iResultCheck)
			{
				resultIndex = iResultCheck;
				
				if (iResultCheck >= 2)
				{
					Show();
				}
			}
	}
	
	/// <summary>
	/// Restarts animation 0 for one play. PlayEndDelegate hides the effect again when it ends.
	/// </summary>
	public void Show()
	{
		aniGoodEffect.gameObject.SetActive(true);
		aniGoodEffect.bEndAnimation = false;
		aniGoodEffect.SetAnimation(0);
		aniGoodEffect.SetMaxLoopCnt(1);
	}
	
	void OnDestroy()
	{
		shared = null;
	}
}
