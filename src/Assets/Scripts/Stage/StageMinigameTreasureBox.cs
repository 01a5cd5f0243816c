/*
 * Runs the treasure-box minigame. Each of three box kinds has its own countdown, and when a
 * countdown runs out a box of that kind spawns at screen centre with a random clip that plays
 * once. CheckCollision turns a tapped box into a caught copy; FixedUpdate then moves that copy
 * with the lure and grows it as it gets closer. Once the copy is within catch range it is credited
 * to the GUI counters and the angler returns to standing. PlayEndDelegate removes finished boxes
 * from their lists, and Awake must run first so the lists and timers exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageMinigameTreasureBox : MonoBehaviour
{
	public static StageMinigameTreasureBox shared = null;

	/// <summary>
	/// Table row whose datas hold one range per box kind, indexed the same way as listAniTreasures
	/// and fRemainTime.
	/// </summary>
	BF2TableElementData dataPeriod;

	void Awake()
	{
		shared = this;

		dataPeriod = BF2Table.shared.GetElement_DATA(601000070);
		for(int i = 0; i < listAniTreasures.Length; i++)
		{
			listAniTreasures[i] = new List<AnimationPlay>();
			TableElementDataRangeInt data = dataPeriod.datas[i] as TableElementDataRangeInt;
			// The first spawn of each kind falls randomly between 0.1 s and the range maximum.
			// Later spawns in FixedUpdate use the full minimum-to-maximum range.
			fRemainTime[i] = Random.Range(0.1f,data.iMax);
		}
	}
	
	/// <summary>
	/// Seconds until the next spawn of each box kind.
	/// </summary>
	float[] fRemainTime = new float[3];
	
	protected internal AnimationPlay aniCatchTreasure = null;
	protected internal List<AnimationPlay>[] listAniTreasures = new List<AnimationPlay>[3];
	
	public void PlayEndDelegate(PlayObjectBase obj)
	{
		for(int i = 0; i < listAniTreasures.Length; i++)
		{
			// A box lives in only one list, but removing it from all three means the callback does
			// not need to know its kind.
			listAniTreasures[i].Remove(obj as AnimationPlay);
		}
		
		(obj as AnimationPlay).Destroy();
	}

	float fCatchScale;
	float fCatchDistance;
	enTREASURE_BOX_TYPE catchBoxType;
	
	public enTREASURE_BOX_TYPE CheckCollision(Vector2 vPos)
	{
        // Taps on cells where casting is not enabled never catch a box.
        BF2Stage_Cell cell = (BF2Stage.shared.GetCurrentMap().GetGameData() as BF2Stage_GameData).GetCell();
        BF2Stage_Cell_Info cellInfo = cell.GetCellInfoFromScreenPos(BF2Screen.FlipY(vPos));
        if (cellInfo == null)
        {
            return enTREASURE_BOX_TYPE.NONE;
        }
        if (!cellInfo.bCastingEnable)
        {
            return enTREASURE_BOX_TYPE.NONE;
        }
		
		for(int i = 0; i < listAniTreasures.Length; i++)
		{
			// Iterates over a copy because the hit box is removed from its list inside the loop.
			AnimationPlay[] list = listAniTreasures[i].ToArray();
			foreach(AnimationPlay box in list)
			{
				if (box.checkCollisionWithPoint(vPos) != -1)
				{
					AnimationData aniData = box.GetAniTrackAnimationPlay(0).GetAnimationData();
					int ani = box.GetAniTrackAnimationPlay(0).CurrAniIdx;
					int frame = box.GetAniTrackAnimationPlay(0).CurrentFrame;

                    // The caught copy starts the hit box's clip from the beginning. The loop below
                    // then steps it forward frame by frame, so it resumes from the same frame the
                    // box had reached.
                    aniCatchTreasure = AnimationPlay.CreateAnimationPlay(aniData, ani);
					aniCatchTreasure.SetPosition(vPos);
					aniCatchTreasure.SetScale(box.GetAniTrackAnimationPlay(0).aniMatrix._11);
					fCatchScale = aniCatchTreasure.GetScale().x;
					// The starting scale and feet distance are kept so FixedUpdate can interpolate
					// the scale toward 1 as the box approaches.
					fCatchDistance = CELL_SIZE.GetFeetLengthFromLB(aniCatchTreasure.GetPosition());
					BF2Stage.shared.GetCurrentMap().InsertCustumObjectToLast(BF2STAGE_LAYER.B2, aniCatchTreasure);
					for(int z = 0; z < frame; z++)
					{
						aniCatchTreasure.FixedPlay();
					}
					listAniTreasures[i].Remove(box);
					box.Destroy();

					// The list index doubles as the box type, so the list order must match the
					// enum order.
					catchBoxType = (enTREASURE_BOX_TYPE)i;

					SESoundManager.shared.PlayClip(enSoundType.OBJECT,2);
					return catchBoxType;
				}
			}
		}
		
		return enTREASURE_BOX_TYPE.NONE;
	}
	
	void FixedUpdate()
	{
        if (BF2Stage.shared.GetCurrentMap().stageTransform.GetPauseCount() > 0)
        {
            return;
        }
		
		if (GUIStageMinigameTreasure.shared.fRemainTime <= 0)
			return;
		
		if (!GUIPopupFishingPlayInfo_Minigame.shared.IsPlayInfoShowEnd())
			return;
		
		if (aniCatchTreasure != null)
		{
			aniCatchTreasure.SetPosition(WellMadeFishingGut.shared.vLure);
			float fDis = CELL_SIZE.GetFeetLengthFromLB(aniCatchTreasure.GetPosition());
			// Example: a box caught 40 feet away at scale 0.5 is 10 feet away later, so the factor
			// is 1-10/40 = 0.75 and the scale is 0.5+0.75*0.5 = 0.875.
			float scale = Mathf.Lerp(fCatchScale,1,1-(fDis/fCatchDistance));
			aniCatchTreasure.SetScale(scale);
			
			if (fDis <= CELL_SIZE.CATCH_AREA_FEET)
			{
				GUIStageMinigameTreasure_GetCount.shared.AddBox(catchBoxType);
				GUIStageMinigameTreasure.shared.AddPoint(catchBoxType);
				GUIFishingReel.shared.Hide();
				WellMadeFishingGut.shared.SetState(enFISHING_GUT_STATE.NONE);
				ProAngler.shared.SetState(enANGLER_ACTION_STATE.STAND);
				aniCatchTreasure.Destroy();
				aniCatchTreasure = null;
				SESoundManager.shared.PlayClip(enSoundType.CHARACTER,9);
			}
		}
		
		// Spawning continues even while a caught box is in flight.
		for(int i = 0; i < fRemainTime.Length; i++)
		{
			fRemainTime[i] -= Time.deltaTime;
			if (fRemainTime[i] <= 0)
			{
				AnimationPlay ani = null;
				if (i == 0)
				{
					// Kind 0 loads file 03 and kind 2 loads file 01, so the file numbering runs
					// opposite to the index.
					ani = AnimationPlay.CreateAnimationPlay(BF2FilePath.MINIGAME + "MINIGAME_TREASUREBOX_03.ANI",0);
				}
				else if (i == 1)
				{
					ani = AnimationPlay.CreateAnimationPlay(BF2FilePath.MINIGAME + "MINIGAME_TREASUREBOX_02.ANI",0);
				}
				else
				{
					ani = AnimationPlay.CreateAnimationPlay(BF2FilePath.MINIGAME + "MINIGAME_TREASUREBOX_01.ANI",0);
				}
				listAniTreasures[i].Add(ani);
				ani.playEndDelegate = new PlayEndDelegate(PlayEndDelegate);
				ani.SetPosition(BF2Screen.center);
                // The box is kept inactive while it is inserted and configured, and is activated
                // only after its random clip and single loop are set.
                ani.gameObject.SetActive(false);
				BF2Stage.shared.GetCurrentMap().InsertCustumObjectToLast(BF2STAGE_LAYER.B2, ani);

				TableElementDataRangeInt data = dataPeriod.datas[i] as TableElementDataRangeInt;
				fRemainTime[i] = Random.Range((float)data.iMin,(float)data.iMax);
				ani.SetAnimation(ani.GetAnimationData().GetRandomAniIndex());
				ani.bEndAnimation = false;
				ani.SetMaxLoopCnt(1);
				ani.gameObject.SetActive(true);
			}
		}
	}

	void OnDestroy()
	{
		shared = null;
	}	
}
