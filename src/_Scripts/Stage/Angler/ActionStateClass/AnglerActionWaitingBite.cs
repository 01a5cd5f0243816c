/*
 * Runs the waiting-for-bite state. On entry it loops the STAND_FISHING clip, shows the gauge,
 * turns on finger zoom and may give casting feedback. FixedUpdate speaks a help line once per
 * entry, when nothing else is being spoken. StateOff turns zoom off and hides speech outside the
 * tutorial.
 */
using UnityEngine;

public class AnglerActionWaitingBite : AnglerActionBase
{
  /// <summary>
  /// Reset in StateOn, so the help line can play once on each entry.
  /// </summary>
  bool bWaitingHelpText_Show = false;

  public AnglerActionWaitingBite( ProAngler proAngler_ ) : base( proAngler_ )
  {
  }

  public override enANGLER_ACTION_STATE GetState()
  {
    return enANGLER_ACTION_STATE.WAITING_BITE;
  }

  public override void FixedUpdate()
  {
    if ( StageManager.shared.GetbEnable_SpecialSpeech( enPLAYER_LEVEL_STEP.STEP_1 ) &&
          false == ProAssistant.IsSpeechON() &&
          false == bWaitingHelpText_Show )
    {
      ProAssistant.Speech( 407310050u );
      bWaitingHelpText_Show = true;
    }
  }

  public override void PlayEnd()
  {

  }

  public override void StateOn( enANGLER_ACTION_STATE prevState )
  {
    proAngler.SetAnimation( enANGLER_ANI.STAND_FISHING );
    proAngler.GetAnimationPlay().bEndAnimation = false;
    proAngler.GetAnimationPlay().SetMaxLoopCnt( 0 );

    GUIFishingGaugeBase.Show();
    StageFingerZoomInOut.shared.On();


    bWaitingHelpText_Show = false;


    // 캐스팅 적합 인지 오버 인지 알리는 내용 ...
    if ( StageManager.shared.GetbEnable_SpecialSpeech( enPLAYER_LEVEL_STEP.STEP_1 ) &&
          prevState == enANGLER_ACTION_STATE.CASTING &&
          GUICastingGauge.shared.IsExpectPower() &&
          0 == GUICastingGauge.shared.accSetLevel )
    {
      ProAssistant.Speech( 407310040u );
    }
  }

  public override void StateOff( enANGLER_ACTION_STATE newState )
  {
    StageFingerZoomInOut.shared.Off();

    if ( false == StageManager.shared.bTutorialMode )
    {
      ProAssistant.HideSpeech();
    }
  }
}
