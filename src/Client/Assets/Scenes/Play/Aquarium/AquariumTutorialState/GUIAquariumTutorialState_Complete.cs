/*
 * Final tutorial step. It shows a closing speech and waits 5 s, then grants the completion
 * achievement and shows its reward popups. Tutorial mode ends when the popup reports that it has
 * closed.
 */
using UnityEngine;

public class GUIAquariumTutorialState_Complete : GUIAquariumTutorialState_Base 
{
	private float		fDelay					= 0.0f;
    private bool        bWaitingRewardPopupEnd  = false;

    public override void FixedUpdate() 
	{
        // TutorialEnd sets this flag, so it runs only once and the delay stops growing while the
        // popup is up.
        if( bWaitingRewardPopupEnd == true )
            return;
		
        fDelay += Time.deltaTime;
		
		if(fDelay >= 5.0f)
		{
			// 이곳에서 튜토리얼의 종료보상을 지급하고 툴팁을 삭제해줌.
			TutorialEnd();
		}
	}
	
	public override void StateOn() 
	{
		GUIAquariumTutorialState_Base.enStateType = TUTORIAL_STATE_TYPE.COMPLETE;		
		AquariumTutorial.shared.ShowSytatiaSpeech(404030110);		
	}
	
	public override void StateOff() 
	{}
	
	private void		TutorialEnd()
	{
        UserAchievement.shared.SetComplete( 701010130 );

        // Popup Reward GUI
        uint[] nCompleIDList = UserAchievement.shared.PopRecently_AchievementCompleteList();
        // Each recently completed achievement ID gets its own SetupReward call, and each panel is
        // placed at the origin.
        foreach( uint nID in nCompleIDList )
        {
            GUIAchievementReward.shared.SetupReward( nID );
            GUIAchievementReward.shared.GetPanel().SetPosition( Vector2.zero );
        }
        GUIAchievementReward.shared.delegate_rewardEnd = RewardPopup_End;
        bWaitingRewardPopupEnd = true;
	}

    private void RewardPopup_End()
    {
        // In re-tutorial mode the component stays and the ReTutorialEnd step takes over; otherwise
        // the tutorial is torn down and its component is destroyed immediately.
        AquariumPlay.bTutorialMode = false;

        // 재 튜토리얼 모드 중이면 ..? 
        if( AquariumPlay.bReTutorial )
        {
            AquariumTutorial.shared.SetActionState( new GUIAquariumTutorialState_ReTutorialEnd() );
            return;
        }

        // Delete Tool Tips...
        AquariumTutorial.shared.DestroyTutorial();

        // Destroy Script
        Object.DestroyImmediate( AquariumTutorial.shared );
    }

    public override bool TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
        // Touches return true during the 5 s wait and false once the reward popup is up.
        if( bWaitingRewardPopupEnd == true )
            return false;
		
		return true;
	}
}
