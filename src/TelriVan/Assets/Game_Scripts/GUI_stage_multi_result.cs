/*
 * Builds the multiplayer result screen under one panel. It makes one row per game result whose
 * player is a known user, column captions lined up with the first row, the player's own rank, the
 * restart and exit buttons, and the challenge counter texts. Show creates everything, turns the
 * children inactive, registers TouchBegin on the MULTI_RESULT input layer and installs a first
 * action state. From then on, touches and FixedUpdate are forwarded to whichever state
 * SetActionState installed last. OnDestroy clears the static shared references and removes the
 * input handler.
 */
using UnityEngine;
using ElmeMex.Game.BigFish2;
 
/// <summary>
/// Lays out one player's row in its own child panel: nickname, perfect bonus, multi points and
/// reward coin at x 0, 200, 400 and 600, with the country flag at -150 and the regame check
/// animation at -104.
/// </summary>
public class GUIStageMultiResult_UserDetail {
	protected internal PlayObjectPanel panel;
	protected internal SETextMesh_Play textNickName, textPerfect, textMultiPoint, textRewardCoin;
	protected internal SpritePlay sprCountry;
	protected internal AnimationPlay aniRegameCheck;
	
	protected internal MultiplayUser multiUser;
	
	public GUIStageMultiResult_UserDetail(PlayObjectPanel parentPanel, MultiplayUser multiUser_, ElmeMex.Game.BigFish2.MultiGameResult gameResult, int rank)
	{
		multiUser = multiUser_;
		panel = PlayObjectPanel.CreatePanel(parentPanel, "UserDetail : " + multiUser.serverUserInfo.Nickname);
		
		textNickName = SETextMesh_Play.CreateTextMeshPlay(panel, 403050040);
		textNickName.SetCenterAlignment();
		textNickName.textMesh.SetText(NickName.MakeUserNameForFont(multiUser.serverUserInfo.Nickname));
		textNickName.SetPosition(0, 0);
		
		textPerfect = SETextMesh_Play.CreateTextMeshPlay(panel, 403040105);
		textPerfect.SetCenterAlignment();
		textPerfect.textMesh.SetAppendFormatInTable(0, gameResult.SumPerfectBonus);
		textPerfect.SetPosition(200, 0);
		
		textMultiPoint = SETextMesh_Play.CreateTextMeshPlay(panel, 403040085);
		textMultiPoint.SetCenterAlignment();
		textMultiPoint.textMesh.SetAppendFormatInTable(0, gameResult.RewardMultiPoint);
		textMultiPoint.SetPosition(400, 0);
		
		textRewardCoin = SETextMesh_Play.CreateTextMeshPlay(panel, 403040095);
		textRewardCoin.SetCenterAlignment();
		textRewardCoin.textMesh.SetAppendFormatInTable(0, gameResult.RewardCoin);
		textRewardCoin.SetPosition(600, 0);
		
		sprCountry = SpritePlay.CreateSpritePlay(panel, BF2FilePath.UI + "UI_NATIONAL_FLAG.ISP", (int)multiUser.serverUserInfo.CountryCode);
		sprCountry.SetPosition(-150, 0);
		sprCountry.SetScale(0.9f);
		
		aniRegameCheck = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.HUD + "UI_CHECKING.ANI");
		aniRegameCheck.SetPosition(-104, 0);
		// The check animation starts ended and at scale 0, so it stays invisible unless the
		// SetRegame call below, or a later one, turns it on.
		aniRegameCheck.bEndAnimation = true;
		aniRegameCheck.SetMaxLoopCnt(1);
		aniRegameCheck.SetScale(0);
		SetRegame(multiUser.bRegame);
	}
	
	/// <summary>
	/// A true value activates the check, clears its ended flag and restores scale 1. A false value
	/// only deactivates the object and leaves the flag and scale as they were, so a later true call
	/// still shows it.
	/// </summary>
	public void SetRegame(bool bRegame)
	{
		if (bRegame) {
			aniRegameCheck.gameObject.SetActive(true);
			aniRegameCheck.bEndAnimation = false;
			aniRegameCheck.SetScale(1);
		} else {
			aniRegameCheck.gameObject.SetActive(false);
		}
	}
}
 
public class GUIStageMultiResult : MonoBehaviour {
	/// <summary>
	/// The restart button label in Show is formatted with the literal 15, which equals this value.
	/// </summary>
	public const float	fRestartRemainingTime = 15;
	
	protected internal PlayObjectPanel panel;
	
	protected internal SETextMesh_Play textNoticeGameEnd, textResult, textCongraMsg;
	protected internal AnimationPlay aniRank;
	
	protected internal SETextMesh_Play textRank;
 
	protected internal PlayObjectPanel panel_Caption;
	protected internal SETextMesh_Play textNickName, textPerfect, textMultiPoint, textRewardCoin;
	
	protected internal GUIStageMultiResult_UserDetail[] userDetails;
	
	protected internal SpritePlay btnRestart;
	
	protected internal SETextMesh_Play textChallengeMsg, textChallengeMsg_No;
	protected internal SETextMesh_Play textChallengeNo, textChallengeNo_Glow;
	
	protected internal SpritePlay btnExit;
	
	ActionStepStateBase	actionState;
 
	/// <summary>
	/// Set in both Awake and Show, and cleared in OnDestroy.
	/// </summary>
	public static GUIStageMultiResult shared = null;
 
	void Awake()
	{
		shared = this;
		// Keeps FixedUpdate from running until Show sets enabled back to true.
		enabled = false;
	}
	
	/// <summary>
	/// Always reports the touch as handled, whether or not a state is installed to receive it.
	/// </summary>
	public bool	TouchBegin(
		Vector2		vLTPos,
		BF2Touch	touch
	)
	{
		//	reserve state
		if ( actionState != null )
			actionState.TouchBegin( vLTPos, touch );
		
		return true;
	}
	
	void FixedUpdate()
	{
		if ( actionState != null )
			actionState.FixedUpdate();
	}
 
	public bool IsShow()
	{
		// Becomes true once Show has created the panel; nothing in this class sets it back to
		// null.
		return panel != null;
	}
	
	public void Show()
	{
		shared = this;
		
		panel = PlayObjectPanel.CreatePanel(PlayObjectRoot.shared);
		panel.name = "GUIStageMultiResult";
		panel.SetPosition(0, 0);
		
		textNoticeGameEnd = SETextMesh_Play.CreateTextMeshPlay(panel, 403020250);
		textNoticeGameEnd.SetCenterAlignment();
		textNoticeGameEnd.SetPosition(480, 320);
		
		textResult = SETextMesh_Play.CreateTextMeshPlay(panel, 403020170);
		textResult.SetCenterAlignment();
		textResult.SetPosition(480, 50);
		
		textCongraMsg = SETextMesh_Play.CreateTextMeshPlay(panel, 403020180);
		textCongraMsg.SetCenterAlignment();
		textCongraMsg.SetPosition(480, 225);
		textCongraMsg.gameObject.SetActive(false);
		
		int totalRoomCount = MultiplayData.shared.listMultiGameResult.Count;
		int myRoomIndex = 0;
		userDetails = new GUIStageMultiResult_UserDetail[totalRoomCount];
		// Slots whose UserSN is missing from dicUsers stay null and are removed afterwards. Each
		// row's y still comes from its result index, so a skipped player leaves a gap. For
		// example, with three results and the second player unknown, rows sit at 360 and 460 and
		// the array shrinks to two entries.
		for (int i = 0; i < MultiplayData.shared.listMultiGameResult.Count; i++) {
			if (MultiplayData.shared.dicUsers.ContainsKey(MultiplayData.shared.listMultiGameResult[i].UserSN) == false) {
				continue;
			}
			// If the player's own result is not found, myRoomIndex stays 0. Otherwise it is the
			// position in the result list, which picks the rank animation frame and the rank text
			// id: index 2 gives 403020210.
			if (MultiplayData.shared.listMultiGameResult[i].UserSN == MultiplayData.shared.GetMyUser().serverUserInfo.UserSN) {
				myRoomIndex = i;
			}
			MultiplayUser multiUser = MultiplayData.shared.dicUsers[MultiplayData.shared.listMultiGameResult[i].UserSN];
			userDetails[i] = new GUIStageMultiResult_UserDetail(panel, multiUser, MultiplayData.shared.listMultiGameResult[i], i);
			userDetails[i].panel.SetPosition(200, 360 + 50 * i);
		}
		userDetails = System.Array.FindAll(userDetails, d => d != null);
		
		MultiplayUser myUser = MultiplayData.shared.GetMyUser();
		aniRank = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.MULTI + "MULTI_RESULT.ANI", myRoomIndex);
		aniRank.SetPosition(480, 135);
		textRank = SETextMesh_Play.CreateTextMeshPlay(panel, (uint)(403020190 + myRoomIndex * 10));
		textRank.SetCenterAlignment();
		textRank.SetPosition(480, 260);
		textRank.gameObject.SetActive(false);
		
		panel_Caption = PlayObjectPanel.CreatePanel(panel, "Caption");
		// Captions copy the first remaining row's x and column positions, so at least one result
		// must match a known user, or indexing userDetails[0] throws.
		panel_Caption.SetPosition(userDetails[0].panel.GetPosition().x, 320);
		textNickName = SETextMesh_Play.CreateTextMeshPlay(panel_Caption, 403040070);
		textNickName.SetCenterAlignment();
		textNickName.SetPosition(userDetails[0].textNickName.GetPosition());
		textPerfect = SETextMesh_Play.CreateTextMeshPlay(panel_Caption, 403040100);
		textPerfect.SetCenterAlignment();
		textPerfect.SetPosition(userDetails[0].textPerfect.GetPosition());
		textMultiPoint = SETextMesh_Play.CreateTextMeshPlay(panel_Caption, 403040080);
		textMultiPoint.SetCenterAlignment();
		textMultiPoint.SetPosition(userDetails[0].textMultiPoint.GetPosition());
		textRewardCoin = SETextMesh_Play.CreateTextMeshPlay(panel_Caption, 403040090);
		textRewardCoin.SetCenterAlignment();
		textRewardCoin.SetPosition(userDetails[0].textRewardCoin.GetPosition());
		
		btnRestart = GUIHelperClass.CreateButton(panel, enGUI_GLOBAL_DIALOG_BTN.YES, 403010170);
		btnRestart.GetTextMesh_Play().textMesh.SetAppendFormatInTable(0, 15);
		btnRestart.SetPosition(220, 590);
		
		textChallengeMsg = SETextMesh_Play.CreateTextMeshPlay(panel, 403020260);
		textChallengeMsg.SetPosition(355, 550);
		
		textChallengeMsg_No = SETextMesh_Play.CreateTextMeshPlay(textChallengeMsg, 403020260, 1);
		// The second message line sits below the first by the first line's height plus 5, and the
		// counter is placed just after the second line's width.
		textChallengeMsg_No.SetPosition(0, textChallengeMsg.GetSize().y + 5);
		
		textChallengeNo = SETextMesh_Play.CreateTextMeshPlay(textChallengeMsg_No, 403050050);
		textChallengeNo.SetPosition(textChallengeMsg_No.GetSize().x, 0);
		textChallengeNo.textMesh.SetText("0");
		
		// This update runs before the glow copy reads world positions and sizes. The copy is then
		// centred on textChallengeNo: its world position plus half its size on each axis.
		panel.UpdateAnimationRecursively();
		
		textChallengeNo_Glow = SETextMesh_Play.CreateTextMeshPlay(panel, 403050050); 
		textChallengeNo_Glow.SetCenterAlignment();
		textChallengeNo_Glow.SetWorldPosition(textChallengeNo.GetWorldPosition().x + textChallengeNo.GetSize().x / 2, textChallengeNo.GetWorldPosition().y + textChallengeNo.GetSize().y / 2);
		
		btnExit = GUIHelperClass.CreateButton(panel, enGUI_GLOBAL_DIALOG_BTN.NEUTRAL, 403010180);
		btnExit.SetPosition(740, 590);
		
		panel.UpdateAnimationRecursively();
		// Every child is made inactive while the panel object itself stays active; MoveToUp
		// reactivates an element when it is brought in.
		panel.SetActiveRecursively(false);
		panel.gameObject.SetActive(true);
		
		InputControl.shared.ADD_DelegateMethod(
			new DelegateMethod_TouchBegin( TouchBegin ),
			null,
			null,
			(int)enINPUT_LAYER.MULTI_RESULT
		);
		
		//	Reserve state
		SetActionState( new GUIMultiplayMultiResultAction_HideAllGUI() );
		
		BF2Stage.shared.GetCurrentMap().stageTransform.SetStaticImageMode( 0.5f );
		
		enabled = true;
		
		SESoundManager.shared.AllStop();
	}
	
	/// <summary>
	/// The previous state gets StateOff before the new one gets StateOn. Passing null throws at the
	/// StateOn call.
	/// </summary>
	public void SetActionState( ActionStepStateBase actionState_ )
	{
		if ( actionState != null ) {
			actionState.StateOff();
		}
		
		actionState = actionState_;
		actionState.StateOn();
	}
 
	/// <summary>
	/// Puts the object at y 700, activates and refreshes it, and passes its original position to
	/// the transition. The duration is the distance divided by 2000: an element originally at y 360
	/// moves 340, giving 0.17.
	/// </summary>
	public static PlayObjectTransitionPosition MoveToUp(PlayObjectBase pob, PlayObjectTransitionEndDelegate delegate_)
	{
		Vector2		srcPos = pob.GetPosition(), dstPos = srcPos;
		dstPos.y = 700;
		float		dist = Vector2.Distance( srcPos, dstPos );
		pob.SetPosition( dstPos );
		pob.SetActiveRecursively( true );
		pob.UpdateAnimationRecursively();
		
		return PlayObjectTransitionPosition.CreateTransition( pob, srcPos, dist / 2000.0f, 1000, delegate_ );
	}
	
	void OnDestroy()
	{
		// Clears both static references and the input layer, so nothing keeps routing to a
		// destroyed screen.
		shared = null;
		GUIMultiplayMultiResultAction_ShowButton.shared = null;
		InputControl.shared.DEL_DelegateMethod((int)enINPUT_LAYER.MULTI_RESULT);
	}
}
