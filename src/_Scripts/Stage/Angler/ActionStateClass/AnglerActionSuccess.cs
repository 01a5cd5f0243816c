/*
 * Handles the angler's catch-success state. StateOn updates the streak counters, hides the fishing
 * UI, awards good from the fish weight (unless a multi item was caught) and releases the fish. It
 * also subscribes to the stage focus-end event. FixedUpdate waits for focus end, an expired timer
 * and a finished gauge scale effect, then enters result mode once. In single play, result mode
 * moves the angler and assistant animations to the root object manager. StateOff puts them back
 * into layer C, restores BGM and unloads the fish resources.
 */
using UnityEngine;

public class AnglerActionSuccess : AnglerActionBase
{
  /// <summary>
  /// Index of the angler animation in its layer, saved before it is detached so StateOff can
  /// reinsert it there. The assistant goes at this index + 10.
  /// </summary>
  int layerInManager;
  /// <summary>
  /// Set to 999999 in StateOn, which blocks result mode until PlayEnd sets it to 1.
  /// </summary>
  float fWaitingTime = 0f;

  bool bFocusEnd = false;
  /// <summary>
  /// Keeps the result-mode block to a single run per entry into this state.
  /// </summary>
  bool bSetResultMode = false;

  bool bGainMultiItem = false; // 물고기 상자를 획득했는지 체크 ... 

  public AnglerActionSuccess( ProAngler proAngler_ ) : base( proAngler_ )
  {
  }

  public override enANGLER_ACTION_STATE GetState()
  {
    return enANGLER_ACTION_STATE.SUCCESS;
  }

  public override void FixedUpdate()
  {
    fWaitingTime -= Time.deltaTime;

    bool bScaleEffect = false;
    if ( null != GUIFishingGaugeGood.shared )
    {
      bScaleEffect = GUIFishingGaugeGood.shared.bScaleEffectOn;
    }
    // Result mode needs four things: the focus has ended, the timer has run out, the gauge scale
    // effect is over and it has not yet run.
    if ( false == bSetResultMode && 
          fWaitingTime <= 0f && 
          bFocusEnd && 
          false == bScaleEffect )
    {
      bSetResultMode = true;

      // 텐션 가리기
      GUIFishingGaugeBase.Hide_Tension();

      if ( GUIFishingFeverTime.shared != null )
      {
        GUIFishingFeverTime.shared.MoveToRight();
      }

      GUIFishingGaugeBase.Hide();

      if ( null != GUIStageSinglePoint.shared )
      {
        GUIStageSinglePoint.shared.Hide();
      }

      // 멀티 플레이일 경우 바로 스탠드 상태로 간다 ... 
      if ( true == MultiplayData.shared.MultiplayActive )
      {
        // In multiplay the state moves straight to STAND, and no animation is moved to the root.
        proAngler.SetState( enANGLER_ACTION_STATE.STAND );
      }
      else
      {
        proAngler.GetAnimationPlay().gameObject.SetActive( false );

        // 어시스턴트 애니메이션 플레이 가리기 ... 
        if ( ProAssistant.shared != null )
        {
          ProAssistant.shared.animationPlay.gameObject.SetActive( false );
        }

        BF2Stage.shared.GetCurrentMap().stageTransform.SetStaticImageMode( 1f, proAngler );

        proAngler.GetAnimationPlay().gameObject.SetActive( true );

        if ( ProAssistant.shared != null )
        {
          ProAssistant.shared.animationPlay.gameObject.SetActive( true );
        }

        // The index must be read before Detach, because StateOff needs it to reinsert the
        // animation.
        layerInManager = proAngler.GetAnimationPlay().GetLayerInManager();
        proAngler.GetAnimationPlay().Detach();

        PlayObjectRoot.shared.playObjectManager.InsertToLastBefore( proAngler.GetAnimationPlay() );

        if ( ProAssistant.shared != null )
        {
          ProAssistant.shared.animationPlay.Detach();
          PlayObjectRoot.shared.playObjectManager.InsertToLastBefore( ProAssistant.shared.animationPlay );
        }
      }
    }
  }

  /// <summary>
  /// Runs when the success clip ends, or is called directly from StateOn for a multi item. It
  /// unfocuses and starts the 1 second wait that FixedUpdate counts down.
  /// </summary>
  public override void PlayEnd()
  {
    BF2Stage.shared.GetCurrentMap().stageTransform.UnFocus( -1000, 1f );
    fWaitingTime = 1f;
    proAngler.SetAnimation( enANGLER_ANI.STAND_DEFAULT );
    proAngler.GetAnimationPlay().bEndAnimation = false;
    proAngler.GetAnimationPlay().SetMaxLoopCnt( 0 );
  }

  public override void StateOn( enANGLER_ACTION_STATE prevState )
  {
    MultiplayData.shared.SetBlockingRequestMatching( true );

    // The groggy bonus effect appears only while the fish is groggy and has been knocked out fewer
    // than 2 times.
    if ( SmartFish.shared.state == enSMART_FISH_ACTION_STATE.GROGGY && SmartFish.shared.knockOutCount < 2 )
    {
      if ( null != GUIStageSinglePoint.shared )
      {
        GUIStageSinglePoint.shared.CreateBigBonusEffect( PlaySinglePointInfo.shared.groggyCatch_Bonus, 
                        new Vector2( 440, 350 ) );
      }
    }

    StageVibrate.shared.VibrateScratch( 1f );

    fWaitingTime = 999999f;


    bFocusEnd = false;
    bSetResultMode = false;

    // 성공 카운트 +1
    UserStagePlayingData.shared.GetPlayingData().continuesFishingSuccessCount++;
    UserStagePlayingData.shared.GetPlayingData().continuesFishingSuccessCountBySytatia++;
    UserStagePlayingData.shared.GetPlayingData().fishingSuccessCount++;


    // 이 플레이어의 fail 하면 fail 체크 카운트는 사라진다. 
    UserStagePlayingData.shared.GetPlayingData().continuesFishingFailCount = 0;
    UserStagePlayingData.shared.GetPlayingData().continuesFishingFailCountForFishGroup = 0;

    // 멀티 아이템을 먹었는지 체크 
    if ( enMULTI_ITEM.NONE != SmartFish.shared.multiItem )
    {
      // A multi item skips the success clip and calls PlayEnd directly, so the 1 second wait
      // starts at once.
      PlayEnd();
    }
    else
    {
      PlayObjectRoot.dicPlayEndDelegate.Remove( proAngler.GetAnimationPlay() );

      // The clip is picked as an offset from FISHING_SUCCESS_NORMAL: silhouetteKind 1 gives NORMAL
      // and kind 2 the next enum value. This depends on the enum's order.
      proAngler.SetAnimation( enANGLER_ANI.FISHING_SUCCESS_NORMAL + (SmartFish.shared.userFishInfo.GetTable().silhouetteKind - 1) );
      proAngler.GetAnimationPlay().bEndAnimation = false;
      proAngler.GetAnimationPlay().SetMaxLoopCnt( 1 );

      if ( StageSytatiaSteal.shared != null )
      {
        // A steal in progress or already failed becomes a failure; any other steal state becomes
        // OUT.
        if ( StageSytatiaSteal.shared.state == enSYTATIA_STEAL_STATE.STEALING ||
          StageSytatiaSteal.shared.state == enSYTATIA_STEAL_STATE.STEALING_FAIL )
        {
          StageSytatiaSteal.shared.SetState( enSYTATIA_STEAL_STATE.STEALING_FAIL );
        }
        else
        {
          StageSytatiaSteal.shared.SetState( enSYTATIA_STEAL_STATE.OUT );
        }
      }
    }

    WellMadeFishingGut.shared.SetState( enFISHING_GUT_STATE.NONE );
    if ( GUIFishingRodControl.shared != null )
    {
      GUIFishingRodControl.shared.Hide();
    }


    if ( GUIFishingStickControl.shared != null )
    {
      GUIFishingStickControl.shared.Hide();
    }


    GUIFishingReel.shared.Hide();

    if ( GUIFishingComboBase.shared != null )
    {
      GUIFishingComboBase.shared.Hide();
    }
    FishingSilhouetteAni.shared.Hide();

    {
      bGainMultiItem = !( enMULTI_ITEM.NONE == SmartFish.shared.multiItem );

      // 멀티 아이템을 먹지 않았다면 
      if ( false == bGainMultiItem )
      {
        // The award is the fish weight, capped at the 30% value. Example: if that value is 6 and
        // the weight is 9, then 6 is added.
        float fGood = SmartFish.shared.fWeight;

        // 최대 1 Exp 까지 (30퍼) 정원사 이벤트 때문에 ...
        if ( fGood >= StageManager.shared.GetfExpValueBy100Per( 30f ) )
        {
          fGood = StageManager.shared.GetfExpValueBy100Per( 30f );
        }

        proAngler.AddGood( fGood, false, true ); // 환경보너스 적용은 기획안되었다고 함 20120305

        if ( null != GUIStageSinglePoint.shared )
        {
          float fFishPoint = (float)BF2TableElementFish.GetFishPoint( SmartFish.shared.userFishInfo.fishID, SmartFish.shared.grade, SmartFish.shared.fWeight );
          GUIStageSinglePoint.shared.CreateBigBonusEffect( fFishPoint, new Vector2( 440, 440 ) ); 
        }
      }

      // GoodBye runs after the fish's weight, ID and grade have been read above.
      SmartFish.shared.GoodBye();
    }



    BGMScript.shared.SetFadeOut( 2f );

    // The matching removal in StateOff keeps this handler from piling up over repeated successes.
    BF2Stage.shared.GetCurrentMap().stageTransform.focusEndDelegate += proAngler.FocusEndDelegate;


    SESoundManager.shared.PlayClip( enSoundType.ETC, 4 );

    // Once good reaches the clear exp, the fever UI is hidden.
    if ( UserStagePlayingData.shared.GetPlayingData().good >= StageManager.shared.GetClearExp() )
    {
      if ( null != GUIFishingFeverTime.shared )
      {
        GUIFishingFeverTime.shared.Hide();
      }
    }

    if ( GUIStageLightTutorial.shared != null )
    { 
      GUIStageLightTutorial.shared.OffTutorial_ReelingFinger();
    }
  }

  public override void FocusEnd()
  {
    bFocusEnd = true;
  }

  public override void StateOff( enANGLER_ACTION_STATE newState )
  {
    BF2Stage.shared.GetCurrentMap().stageTransform.focusEndDelegate -= proAngler.FocusEndDelegate;

    if ( true == MultiplayData.shared.MultiplayActive )
    {
      GUIStageMultiUser user = GUIStageMultiUserInfo.shared.GetGUIMultiUser( MultiplayData.shared.GetMyUser().serverUserInfo.Nickname );
      if ( null != user )
      {
        user.SetIndicator( enMULTI_USER_INDICATOR.NONE );
      }
    }
    else
    {
      proAngler.GetAnimationPlay().Detach();
      // The animation returns to layer C at the index saved in FixedUpdate, and the assistant goes
      // 10 slots later.
      BF2Stage.shared.GetCurrentMap().GetStageMapLayer( BF2STAGE_LAYER.C ).stageTransform.playObjectManager.Insert( layerInManager, proAngler.GetAnimationPlay() );

      if ( ProAssistant.shared != null )
      {
        ProAssistant.shared.animationPlay.Detach();
        BF2Stage.shared.GetCurrentMap().GetStageMapLayer( BF2STAGE_LAYER.C ).stageTransform.playObjectManager.Insert( layerInManager + 10, ProAssistant.shared.animationPlay );
      }
    }

    // Map 에서 원래 B 레이어 BGM Set ...
    BF2Stage.shared.SetBGM();
    BGMScript.shared.SetDelayFadeIn( 5f, 2f );

    // The fish resources are unloaded last, after the animations and BGM have been restored.
    SmartFish.shared.FishResourceUnLoad();
  }
}
