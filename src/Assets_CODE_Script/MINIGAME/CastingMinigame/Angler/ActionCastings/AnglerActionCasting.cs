/*
 * Angler state for the cast itself. StateOn chooses the animation from gauge power, charges
 * stamina and re-applies equipped items. A custom animation event picks the landing point, throws
 * the line and moves the camera. FixedUpdate waits until the animation has ended and the line
 * reports WAITING, then resolves the cast according to the minigame type.
 */
using System.Collections;
using UnityEngine;

public class AnglerActionCasting : AnglerActionBase
{
	public			SERect					rcFocusRect;
	public			enEFFECT_TUBE_SIZE		lastTouch_TubeSize		= enEFFECT_TUBE_SIZE.SMALL;
	
	public AnglerActionCasting(ProAngler proAngler_) : base(proAngler_)
	{
	}
	
	public override enANGLER_ACTION_STATE GetState()
	{
		return enANGLER_ACTION_STATE.CASTING;
	}
	
	public override void FixedUpdate()
	{
		// Checked on every tick, so the result branch runs on the first tick that meets both
		// conditions.
		if(proAngler.GetAnimationPlay().bEndAnimation == true && WellMadeFishingGut.shared.state == enFISHING_GUT_STATE.WAITING)
		{
			switch(StageManager.shared.minigameType)
			{
			case enMINIGAME_TYPE.TREASURE:
				enTREASURE_BOX_TYPE findPosition = StageMinigameTreasureBox.shared.CheckCollision(WellMadeFishingGut.shared.vLure);
				FishingFloatAni.shared.SetCastingDrop();
				EffectCastingTarget.shared.CastingTargetOff();
				// A lure that lands on no treasure box ends the attempt. A hit moves the lure onto
				// the box animation and starts the treasure pull.
				if(findPosition == enTREASURE_BOX_TYPE.NONE)
				{
					WellMadeFishingGut.shared.SetState(enFISHING_GUT_STATE.NONE);
					ProAngler.shared.SetState(enANGLER_ACTION_STATE.STAND);
				}
				else
				{
					WellMadeFishingGut.shared.vLure = StageMinigameTreasureBox.shared.aniCatchTreasure.GetPosition();
					ProAngler.shared.SetState(enANGLER_ACTION_STATE.FISHING_TREASURE);
					WellMadeFishingGut.shared.SetState(enFISHING_GUT_STATE.SWIM);
				}
				break;

			case enMINIGAME_TYPE.CASTING:
				EffectCastingTarget.shared.CastingTargetOff();
				// Scoring mode: the float's world position is tested against the target tubes, the
				// result is added as points, and the float fades out over one second.
				lastTouch_TubeSize = EffectTube.shared.CollisionCheck(FishingFloatAni.shared.GetWorldPosition());
				GUIStageMinigameCasting.shared.AddPoint(lastTouch_TubeSize);
				FishingFloatAni.shared.SetCastingDrop();
				PlayObjectTransitionColor.CreateTransitionFadeOut(FishingFloatAni.shared, 1.0f, null);
				WellMadeFishingGut.shared.SetState(enFISHING_GUT_STATE.NONE);
				ProAngler.shared.SetState(enANGLER_ACTION_STATE.STAND);
				// When the result equals zero, a begin and end touch at the stored casting point
				// are sent back to the cell touch handler, as if the player had tapped there.
				// Other results play a sound and a vibration.
				if(lastTouch_TubeSize == 0)
				{
					BF2Touch touch = new BF2Touch();
					if(null != StageCellTouch.shared)
					{
						touch.position = BF2Touch.GetLTScreenToTouchPos(StageCellTouch.shared.vCastingPoint);
					}					
					StageCellTouch.shared.TouchBegin(Vector2.zero, touch);
					StageCellTouch.shared.TouchEnd(Vector2.zero, touch);
				}
				else
				{
        			SESoundManager.shared.PlayClip(enSoundType.CHARACTER, 9);
					StageVibrate.shared.VibrateScratch(1.5f);	
				}
				break;
				
				default:
				proAngler.SetState(enANGLER_ACTION_STATE.WAITING_BITE);
				FishingFloatAni.shared.SetCastingDrop();
				break;
			}
		}
	}
	
	public override void StateOn(enANGLER_ACTION_STATE prevState)
	{
		if(null != GUIStageSinglePoint.shared)
		{
			GUIStageSinglePoint.shared.Show();
		}
		MultiplayData.shared.fishing_bonus = 0;
		MultiplayData.shared.fishing_controlPoint = 0;
		
		float fPower = GUICastingGauge.shared.GetfCastingPower();
		// Power below 0.5 plays the slow cast animation, and 0.5 or more plays the fast one.
		if(fPower < 0.5f)
		{
			proAngler.SetAnimation(enANGLER_ANI.CASTING_SLOW);
		}
		else
		{
			proAngler.SetAnimation(enANGLER_ANI.CASTING_FAST);
		}
		proAngler.GetAnimationPlay().bEndAnimation = false;
		proAngler.GetAnimationPlay().SetMaxLoopCnt(1);
		
		if(null != EffectFishGroup.shared)
		{
			EffectFishGroup.shared.HideFishGroup();
		}
		
		// 캐스팅 Perfect Power 이고, 누들류 사용시에는 스테미나 감소.
		if(GUICastingGauge.shared.IsExpectPower() && GUICastingGauge.shared.accSetLevel == 0)
		{
			proAngler.AddStamina(-FishGaugeInfo.shared.staminaReduce_Casting_Perfect);			
		}
		else
		{
			proAngler.AddStamina(-FishGaugeInfo.shared.staminaReduce_Casting);
		}
		
		Off_StageEnviroment_Block();
		
		// Each equipment slot is cleared and then filled again by auto-use, in pairs, so the
		// applied item ids reflect what is equipped at the moment of this cast.
		UserStagePlayingData.shared.applyItem_Lure = 0;
		StageInvenItem.shared.AutoUseEquipItemByType(enTABLE_EQUIP_SUB.EQUIP_LURE);
		UserStagePlayingData.shared.applyItem_FishingRod = 0;
		StageInvenItem.shared.AutoUseEquipItemByType(enTABLE_EQUIP_SUB.EQUIP_FISHING_POLE);
		UserStagePlayingData.shared.applyItem_FishingGut = 0;
		StageInvenItem.shared.AutoUseEquipItemByType(enTABLE_EQUIP_SUB.EQUIP_FISHING_LINE);
		UserStagePlayingData.shared.applyItem_Reel = 0;
		StageInvenItem.shared.AutoUseEquipItemByType(enTABLE_EQUIP_SUB.EQUIP_REEL);
		UserStagePlayingData.shared.applyItem_Float = 0;
		StageInvenItem.shared.AutoUseEquipItemByType(enTABLE_EQUIP_SUB.EQUIP_FLOAT);
		UserStagePlayingData.shared.applyItem_Charm = 0;
		StageInvenItem.shared.AutoUseEquipItemByType(enTABLE_EQUIP_SUB.CHARM_WOOD);
		
		if(null != GUIFishingTension.shared)
		{
			// The remaining break point count shown in the tension UI comes from the merged
			// equipment features after those items are applied.
			GUIFishingTension.shared.textMeshPlay_RemainingBreakPointCount.textMesh.SetAppendFormatInTable(0, StageInvenItem.shared.GetTableEquipFeatureMerge().BreakPointCount);
		}
	}
	
	void Off_StageEnviroment_Block()
	{
		// Only on one specific stage, every object in layer B3 except those with one specific
		// custom data value fades out over three seconds. The foreach casts each entry to
		// PlayObjectBase, so every entry must be one.
		if(StageManager.shared.tableStage.UIID == 301010070)
		{
			System.Collections.Generic.List<IPlayObjectManager> arList = BF2Stage.shared.GetCurrentMap().GetStageMapLayer(BF2STAGE_LAYER.B3).stageTransform.playObjectManager.listPlayObjectManager;
			
			foreach(PlayObjectBase obj in arList)
			{
				if((uint)obj.custumData != 110610010)
				{
					PlayObjectTransitionColor.CreateTransitionFadeOut(obj, 3.0f, null);
				}
			}
		}
	}
	
	public override void StateOff(enANGLER_ACTION_STATE newState)
	{
		// 캐스팅 미니게임용 튜토리얼 
		if(StageManager.shared.bTutorialMode == true)
		{
			GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_CastingSuccess());
		}
	}
	
	public override void EventOccur(AnimationEventBase eventBase)
	{
		if(eventBase.GetEventType() == enANI_EVENT_TYPE.CUSTUM)
		{
			AnimationEventCustum custum = eventBase as AnimationEventCustum;
			// Custom data 1 marks the release frame of the cast animation.
			if(custum.custumData1 == 1)
			{
				float fPower = GUICastingGauge.shared.GetfCastingPower();
				
				// The touched cell's power vector is rescaled so that its components sum to the
				// gauge power. For example, (0.4, 0.6) with power 0.5 becomes (0.2, 0.3).
				Vector2 vCellCastingPoint = CELL_CASTING_POWER.GetCastingPower(StageCellTouch.shared.vCastingPoint);
				float fRatio = fPower / (vCellCastingPoint.x + vCellCastingPoint.y);
				vCellCastingPoint *= fRatio;
				
				Vector2 vCastingPoint = CELL_CASTING_POWER.GetCastingPowerToCastingPoint(vCellCastingPoint);
				vCastingPoint = StageCellTouch.shared.GetNearCastingEnablePoint(BF2Screen.FlipY(vCastingPoint));
				float[] safeRange = new float[3] { CELL_SIZE.WIDTH / 2.0f, (CELL_SIZE.WIDTH / 2.0f) + (CELL_SIZE.WIDTH), (CELL_SIZE.WIDTH / 2.0f) + (CELL_SIZE.WIDTH * 2.0f) };
				
				// Up to 100 random offsets around the target are tried, depending on the accessory
				// level. The first one that is already a castable point is kept, and if none is,
				// the snapped point stays.
				for(int cntCastingStay = 0; cntCastingStay < 100; cntCastingStay++)
				{
					Vector2 wposCandidate = vCastingPoint + EffectCastingTarget.shared.GetRandomPositionFromTarget(GUICastingGauge.shared.accSetLevel);
					if(StageCellTouch.shared.GetNearCastingEnablePoint(BF2Screen.FlipY(wposCandidate)).Equals(wposCandidate))
					{
						vCastingPoint = wposCandidate;
						break;
					}
				}
				vCastingPoint = StageCellTouch.shared.GetNearCastingEnablePoint(BF2Screen.FlipY(vCastingPoint));
				
				WellMadeFishingGut.shared.DoCasting(vCastingPoint);
				GUICastingGauge.shared.Hide();
				
				Vector2 vFocusRect = BF2Screen.FlipY(vCastingPoint);
				// This stretches the point to a 3:2 ratio. For example, (300, 400) gives 100 <
				// 200, so x becomes 600.
				if((vFocusRect.x/3.0f) < (vFocusRect.y/2.0f))
				{
					vFocusRect.x = (vFocusRect.y / 2.0f) * 3;
				}
				else
				{
					vFocusRect.y = vFocusRect.x / 3.0f * 2;
				}
				vFocusRect = BF2Screen.FlipY(vFocusRect);
				float fFocusWidth  = 120;
				float fFocusHeight =  80;
				// The focus rect runs from the left edge to just past the landing point and down
				// to the bottom, and it is clamped to a 960 by 640 area.
				rcFocusRect = new SERect( 0, vFocusRect.y - fFocusHeight, vFocusRect.x + fFocusWidth, 640 );
				if(rcFocusRect.top < 0)
				{
					rcFocusRect.top = 0;
				}
				if(rcFocusRect.right > 960)
				{
					rcFocusRect.right = 960;
				}
				if(StageManager.shared.minigameType != enMINIGAME_TYPE.TREASURE)
				{
					BF2Stage.shared.GetCurrentMap().stageTransform.FocusRect(rcFocusRect, -1000, 1.5f);
				}
				
				FishingFloatAni.shared.SetThrow();
			}
		}
	}
	
	public override void PlayEnd()
	{
	}
	
	public override void FishingGutStateChange(enFISHING_GUT_STATE prevState, enFISHING_GUT_STATE newState)
	{
	}	
}
