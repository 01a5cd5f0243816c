/*
 * Runs the angler's idle stand state. StateOn runs once on entry: after a catch it may start fever
 * time, depending on how far the good value has risen above a remembered baseline. It then handles
 * low stamina through the food item, picks the stand or casting-cancel clip and refreshes stage
 * effects. FixedUpdate waits until the play info popup reports its display has ended, then primes
 * the casting minigame and repeats an assistant speech every three seconds. PlayEnd chains
 * finished clips into their follow-up clips, and TouchBegin opens the inventory when the angler is
 * tapped.
 */
using UnityEngine;

public class AnglerActionStand : AnglerActionBase
{
  /// <summary>
  /// Seconds left before the idle assistant speech. It starts at zero, so the first eligible tick
  /// speaks at once, and it is reset to 3 after each speech.
  /// </summary>
  public float fAssistant_SpeechDelay;

  /// <summary>
  /// Good value recorded near the start of a success streak, used by StateOn as the baseline for
  /// the fever check. Zero means no baseline is set.
  /// </summary>
  public float fStateOn_ContinuesFishingSuccess1_Good = 0f;

  public AnglerActionStand( ProAngler proAngler_ ) : base( proAngler_ )
  {
  }

  public override enANGLER_ACTION_STATE GetState()
  {
    return enANGLER_ACTION_STATE.STAND;
  }

  public override void FixedUpdate()
  {
    // If neither popup applies, isShow stays false and this whole tick does nothing.
    bool isShow = false;
    if ( StageManager.shared.bMinigame )
    {
      isShow = GUIPopupFishingPlayInfo_Minigame.shared.IsPlayInfoShowEnd();
    } 
    else if ( GUIPopupFishingPlayInfo.shared != null )
    {
      isShow = GUIPopupFishingPlayInfo.shared.IsPlayInfoShowEnd();
    }

    if ( isShow )
    {
      if ( StageManager.shared.minigameType == enMINIGAME_TYPE.CASTING )
      {
        // The prepare clip starts only when neither prepare clip is already playing, so this block
        // runs once per stand instead of every tick. PlayEnd later swaps CASTING_PREPARE for the
        // stay clip.
        if ( (proAngler.GetAnimationPlay().CurrAniIdx != (int)enANGLER_ANI.CASTING_PREPARE) && 
             (proAngler.GetAnimationPlay().CurrAniIdx != (int)enANGLER_ANI.CASTING_PREPARE_STAY) )
        {
          proAngler.SetAnimation( enANGLER_ANI.CASTING_PREPARE );
          proAngler.GetAnimationPlay().bEndAnimation = false;
          proAngler.GetAnimationPlay().SetMaxLoopCnt( 1 );

          EffectTube.shared.SetupTube();
          AnglerActionCasting anglerActionCasting = proAngler.actions[(int)enANGLER_ACTION_STATE.CASTING] as AnglerActionCasting;
          // When the casting state remembered a tube size from the last touch, a synthetic touch
          // at the nearest tube is sent to re-aim at it.
          if ( anglerActionCasting.lastTouch_TubeSize != enEFFECT_TUBE_SIZE.NONE )
          {
            BF2Touch touch = new BF2Touch();
            touch.position = BF2Touch.GetLTScreenToTouchPos( EffectTube.shared.NearTubePosition() );
            StageCellTouch.shared.TouchBegin( Vector2.zero, touch );
            // If the first touch hit no tube, it is retried with the position shifted by -15 on y.
            if ( StageCellTouch.shared.aimTubeSize == enEFFECT_TUBE_SIZE.NONE )
            {
              touch.position += new Vector2( 0f, -15f );
              StageCellTouch.shared.TouchBegin( Vector2.zero, touch );
            }

            // TouchEnd is sent once, whether one or two TouchBegin calls were made.
            StageCellTouch.shared.TouchEnd( Vector2.zero, touch );
          }
        }
      }

        // The countdown only runs while every condition holds, so any popup, speech or tutorial
        // pauses the timer rather than resetting it.
        if ( ProAssistant.shared != null && 
             !StageManager.shared.bTutorialMode && 
             !ProAssistant.shared.IsSpeechOn() && 
             !GUIFishingFont.shared.IsShowFont() &&
             !GUIAchievementReward.shared.IsShow() &&
             StageManager.shared.tableStage.UIID != 301010090u )
        {
            fAssistant_SpeechDelay -= Time.deltaTime;
            if ( fAssistant_SpeechDelay <= 0f )
            {
                ProAssistant.Speech( 407210010u, 10f );
                fAssistant_SpeechDelay = 3f;
            }
        }
    }
  }

  public override void PlayEnd()
  {
    // The cancel clip returns to the default stand. STAND_FISHING, which the waiting-bite state
    // loops, is replaced by whichever stand clip fits the current stamina.
    if ( proAngler.GetAnimationPlay().CurrAniIdx == (int)enANGLER_ANI.CASTING_CANCEL )
    {
      proAngler.SetAnimation( enANGLER_ANI.STAND_DEFAULT );
    }
    else
    if ( proAngler.GetAnimationPlay().CurrAniIdx == (int)enANGLER_ANI.STAND_FISHING )
    {
      SetStandAnimation();
    }

    // This is a separate check, not part of the chain above, whose branches only set stand clips,
    // so it fires only when CASTING_PREPARE itself finished. The one-loop prepare clip becomes the
    // stay clip with loop count 0.
    if ( proAngler.GetAnimationPlay().CurrAniIdx == (int)enANGLER_ANI.CASTING_PREPARE )
    {
      proAngler.SetAnimation( enANGLER_ANI.CASTING_PREPARE_STAY );
      proAngler.GetAnimationPlay().bEndAnimation = false;
      proAngler.GetAnimationPlay().SetMaxLoopCnt( 0 );
    }
  }

  /// <summary>
  /// The longcast minigame always uses its own stand clip, whatever the stamina. Otherwise the
  /// tired clip is chosen when stamina is low.
  /// </summary>
  public void SetStandAnimation()
  {
    if ( StageManager.shared.minigameType == enMINIGAME_TYPE.LONGCAST )
    {
      proAngler.SetAnimation( enANGLER_ANI.LONGCAST_STAND );
      return;
    }

    if ( proAngler.isLowStamina() )
    {
      proAngler.SetAnimation( enANGLER_ANI.STAND_TIRED );
    }
    else
    {
      proAngler.SetAnimation( enANGLER_ANI.STAND_DEFAULT );
    }

  }

  /// <summary>
  /// Yes-callback for the food dialog in StateOn. It asks the inventory to equip an equivalent food
  /// item, then consumes one and applies it. It returns true even when no item could be used.
  /// </summary>
  bool DoEquiqStaminaItemAndUse()
  {
    UserInventoryInfo.shared.EqualTableEquipSubItem_Equip_MinimumID( enTABLE_EQUIP_SUB.FOOD_USER );

    BF2TableElementEquip activeEquipItem = UserInventoryInfo.shared.GetActiveEquipItemID(enTABLE_EQUIP_SUB.FOOD_USER);
    if ( UserInventoryInfo.shared.UseEquipItemCount( enTABLE_EQUIP_SUB.FOOD_USER ) )
    {
      StageInvenItem.shared.ApplyItem( activeEquipItem );
    }

    return true;
  }


  public override void StateOn( enANGLER_ACTION_STATE prevState )
  {
    // The fever check runs only right after a success, outside fever time, while the streak has no
    // failures.
    if ( enANGLER_ACTION_STATE.SUCCESS == prevState && 
         false == proAngler.IsFeverTime() && 
          ( 0 == UserStagePlayingData.shared.GetPlayingData().continuesFishingFailCount) )
    {
      // On the first success of a streak, or when no baseline exists, the current good value
      // becomes the baseline and no fever roll happens.
      if ( 1 == UserStagePlayingData.shared.GetPlayingData().continuesFishingSuccessCount  || 
        0f == fStateOn_ContinuesFishingSuccess1_Good )
      {
        fStateOn_ContinuesFishingSuccess1_Good = UserStagePlayingData.shared.GetPlayingData().good;
      }
      else
      {
        if(  1 < UserStagePlayingData.shared.GetPlayingData().continuesFishingSuccessCount )
        {
          // Example: with clear exp 100, a baseline of 30 gives a rate of 0.30, and current good
          // 50 gives 0.50. Since 0.30 + 0.2 <= 0.50, a 40% roll follows (Random.Range(0,100)
          // yields 0..99). A hit clears the baseline; a miss moves it up to the current good, so
          // another 20% rise is needed.
          float fContinuesGoodRate1 = fStateOn_ContinuesFishingSuccess1_Good / StageManager.shared.GetClearExp();
          float fContinuesGoodRate2 = UserStagePlayingData.shared.GetPlayingData().good / StageManager.shared.GetClearExp();

          if ( fContinuesGoodRate1 + 0.2f <= fContinuesGoodRate2 )
          {
            if ( Random.Range( 0, 100 ) < 40 )
            {
              fStateOn_ContinuesFishingSuccess1_Good = 0;

              // 멀티 플레이시 피버 사용 못하게 한다. 
              if ( MultiplayData.shared.MultiplayActive == false )
              {
                proAngler.SetFeverTime();
              }

              if ( ProAssistant.shared != null )
              {
                // 아시스턴트가 말한다.
                AssistantActionStand assisActionStand = ProAssistant.shared.actions[(int)enASSISTANT_ACTION_STATE.STAND] as AssistantActionStand;
                assisActionStand.PlaySpecial();
              }
            }
            else
            {
              fStateOn_ContinuesFishingSuccess1_Good = UserStagePlayingData.shared.GetPlayingData().good;
            }
          }
        }
      }
    }


    // Stamina handling is skipped when the previous state is NONE.
    if ( enANGLER_ACTION_STATE.NONE != prevState )
    {
      BF2TableElementEquip activeEquipItem = UserInventoryInfo.shared.GetActiveEquipItemID(enTABLE_EQUIP_SUB.FOOD_USER);        

      // 스테미너 10% 미만 허기 상태
      if ( UserStagePlayingData.shared.GetPlayingData().stamina < AnglerInfo.shared.GetAnglerMaxStamina( proAngler.angler ) * 0.1f )
      {

        // 배고픔 샌드위치를 가지고 있다면 바로 사용한다.
        if ( null != activeEquipItem )
        {
          if ( null != StageInvenItem.shared && null != UserInventoryInfo.shared && true == UserInventoryInfo.shared.UseEquipItemCount( enTABLE_EQUIP_SUB.FOOD_USER ) )
          {
            StageInvenItem.shared.ApplyItem( activeEquipItem );
          }
        } 
        // 샌드위치가 없다면. 
        else
        {
          // 같은 효과 다른 샌드위치를 가지고 있다면
          if ( UserInventoryInfo.shared.isContainEqualTableEquipSubItem( enTABLE_EQUIP_SUB.FOOD_USER ) )
          {
            // Choosing yes runs DoEquiqStaminaItemAndUse, which equips the equivalent food and
            // eats it.
            GUIGlobalDialog dlg = GUIGlobalDialog.Create_YesNo( DoEquiqStaminaItemAndUse, null );
            dlg.Show( 401070300u );
          }
          else
          {
            // With no usable food at all, a warning is shown only once stamina is fully used up.
            if ( UserStagePlayingData.shared.GetPlayingData().stamina <= 0f )
            {
              GUIGlobalDialog.Create_Confirm( null ).Show( 402060010u );
            }
          }
        }
      }
    }

    if ( enANGLER_ACTION_STATE.CASTING_PREPARE == prevState )
    {
      // PlayEnd turns the finished cancel clip into STAND_DEFAULT.
      proAngler.SetAnimation( enANGLER_ANI.CASTING_CANCEL );
    }
    else
    {
      SetStandAnimation();
    }

    proAngler.GetAnimationPlay().bEndAnimation = false;
    proAngler.GetAnimationPlay().SetMaxLoopCnt( 0 );
    proAngler.GetAnimationPlay().UpdateAnimationRecursively();


    BF2Stage.shared.GetCurrentMap().stageTransform.UnFocus( 1000, 1f );

    if ( ProAssistant.shared != null )
    {
      ProAssistant.shared.SetState( enASSISTANT_ACTION_STATE.STAND );
    }


    On_StageEnviroment_Block();

      // On these two stages, the boss fish event appears once the stage is not yet cleared, bad is
      // under 100 and there are at least three successes in a row.
      if ( StageManager.shared.tableStage.UIID == 301010090u ||
         StageManager.shared.tableStage.UIID == 301010091u )
    {
      if ( UserStagePlayingData.shared.GetPlayingData().good < StageManager.shared.GetClearExp() &&
        UserStagePlayingData.shared.GetPlayingData().bad < 100 &&
        3 <= UserStagePlayingData.shared.GetPlayingData().continuesFishingSuccessCount )
      {
        StageBossFishEvent.shared.Show();
      }
    }

    // The fish group is shown again only if it is currently hidden.
    if ( null != EffectFishGroup.shared && false == EffectFishGroup.shared.bShowFishGroup )
    {
      EffectFishGroup.shared.ShowFishGroup();
    }

    // The remembered applied rod is cleared when no rod is equipped or a different one is, so it
    // never names a rod that is not active.
    if ( 0 != UserStagePlayingData.shared.applyItem_FishingRod )
    {
      BF2TableElementEquip activeFishingRodItem = UserInventoryInfo.shared.GetActiveEquipItemID(enTABLE_EQUIP_SUB.EQUIP_FISHING_POLE);        

      if ( null == activeFishingRodItem || activeFishingRodItem.UIID != UserStagePlayingData.shared.applyItem_FishingRod )
      {
        UserStagePlayingData.shared.applyItem_FishingRod = 0;
      }
    }
  }

  /// <summary>
  /// On one stage, every play object on layer B3 fades in over 3 seconds, except objects carrying
  /// the one custum data ID that is skipped.
  /// </summary>
  void On_StageEnviroment_Block()
  {

    // 묻지마빽탕 스테이지
    if ( StageManager.shared.tableStage.UIID == 301010070u )
    {
      BF2Stage_Map_Layer mapLayer = BF2Stage.shared.GetCurrentMap().GetStageMapLayer( BF2STAGE_LAYER.B3 );
      
      foreach( PlayObjectBase obj in mapLayer.stageTransform.playObjectManager.listPlayObjectManager )
      {
        if ( 110610010 == (uint)obj.custumData ) continue; // Hallucination 은 제외 

        PlayObjectTransitionColor.CreateTransitionFadeIn( obj, 3f, null );
      }
    }
  }

  public override void StateOff( enANGLER_ACTION_STATE newState )
  {
  }

  public override bool TouchBegin( Vector2 vLTPos, BF2Touch touch )
  {
    if ( proAngler != null )
    {
      Vector2 vAniCenterPos = proAngler.GetAnimationPlay().GetPosition();

      // The hit box is 68 wide and 100 tall, ending at the animation position. Example: a position
      // of (200,300) covers x 166..234 and y 200..300.
      SERect rect = new SERect( vAniCenterPos.x - 34f, vAniCenterPos.y - 100f, vAniCenterPos.x + 34f, vAniCenterPos.y );

      if ( rect.PtInRect( touch.GetLTScreenPositionRate() ) )
      {
        GUIInventory.CreateInventory( proAngler.angler ).Show();
        // Returning true reports the touch as handled; a miss or a missing angler returns false.
        return true;
      }
    }

    return false;
  }
}
