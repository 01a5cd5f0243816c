/*
 * Runs a challenge window for a list of named users. The player picks a league, then OK drives a
 * server chain: join lobby, make room, request matching. Each step is sent only after the previous
 * reply arrives with return code 0. Show builds the UI, resets state and registers a touch
 * handler, and TouchBegin acts according to CHALLENGE_STATE. ServerEventHandler advances the
 * chain, reacts to room and lobby notices, and starts the stage on game start. The close paths end
 * in a shrink transition whose end callback destroys the object and runs the close callback.
 */
using System;
using System.Collections.Generic;
using ElmeMex.Game.BigFish2;
using UnityEngine;

public class GUIGlobalMultiChallengeRequest : BFPacketHandler
{
	/// <summary>
	/// START lasts from opening until REQUEST_MATCHING succeeds and allows league choice, OK and
	/// NO. WAIT follows and allows only cancel.
	/// </summary>
	public enum CHALLENGE_STATE
	{
		START = 0,
		WAIT = 1,
	}

	
	
	
	private PlayObjectPanel							playObjectRootPanel;
	
	/// <summary>
	/// One icon per league, indexed by the enMULTI_LEAGUE value cast to int; motion i*2 is the
	/// plain icon and i*2+1 the highlighted one.
	/// </summary>
	private SpritePlay [] sprLeagueImage = new SpritePlay[3];
	private SpritePlay								sprGrayMask;
	private AnimationPlay							aniMultiChallengeWindow;
	
	private CHALLENGE_STATE							currentChallengeState;
	
	private SETextMesh_Play							txtLeagueNotice;
	private SpritePlay							sprChallengeOK;
	private SpritePlay							sprChallengeNO;
	
	private enMULTI_LEAGUE							selectedMultiLeagueType;

	private CloseDialog_End deleClose_End;
	
	List<string>									listUserNames = new List<string>();
	
	List<uint>										listUserSN;
	
	/// <summary>
	/// Set when the game starts, so OnDestroy leaves MultiplayActive on for the stage.
	/// </summary>
	private bool											bStarted;
	/// <summary>
	/// Keeps the no-opponent cancel popup to a single showing, even when both NOTIFY_ROOM_FROZEN
	/// and NOTIFY_OPPO_ENTERED_ROOM reach that branch.
	/// </summary>
	private bool											bCancelPopupOpend;
	
	
	
	
	
	/// <summary>
	/// Returns null without building anything when an object named multiChallengeRequestGO already
	/// exists, so a second window is never opened on top of the first. The touch handler is
	/// registered under key -89993, which OnDestroy removes.
	/// </summary>
	public static GUIGlobalMultiChallengeRequest Show(CloseDialog_End deleClose, List<string> objs, List<uint> userSN)
	{
		GUIGlobalMultiChallengeRequest obj = null;
		
		GameObject obj_MultiChallenge_GameObject = GameObject.Find("multiChallengeRequestGO");
		if(obj_MultiChallenge_GameObject != null)
			return null;
		
		obj_MultiChallenge_GameObject = new GameObject("multiChallengeRequestGO");
		obj = obj_MultiChallenge_GameObject.AddComponent<GUIGlobalMultiChallengeRequest>();
		
		obj.Init_UIs();
		obj.Init_Values();
		
		obj.deleClose_End = deleClose;
		obj.SetUserNames(objs);
		obj.listUserSN = userSN;
		
		InputControl.shared.ADD_DelegateMethod(new DelegateMethod_TouchBegin(obj.TouchBegin), null, null, -89993);
		
		return obj;
	}

	protected override void Awake ()
	{
		base.Awake ();
		// Raised as soon as the component exists; OnDestroy lowers it again unless the game
		// started.
		MultiplayData.shared.MultiplayActive = true;
	}

	void SetUserNames(List<string> names)
	{
		listUserNames = names;
	}
	
	void SetTextChallengeLeagueNotice()
	{	
		// Joins names with ", ". Starting from null works because string concatenation treats null
		// as empty, so ["A", "B"] gives "A, B". An empty list leaves name null.
		string name = null;
		
		for( int i = 0; i < listUserNames.Count; ++i ){
			name += listUserNames[i];
			if( i + 1 < listUserNames.Count ){
				name += ", ";
			}
		}
		
		txtLeagueNotice.textMesh.SetText(BF2Table.shared.GetElement_STRING(403060190u).AppendFormat(0, name));
	}
	
	void SetTextChallengeDefaultNotice()
	{		
		txtLeagueNotice.textMesh.SetText(BF2Table.shared.GetElement_STRING(403060180u).GetString());
	}
	
	void Init_UIs()
	{
		// The root panel is offset by screen center minus the world position of GUIMainMenuCustum,
		// and the inner panel by minus screen center. Together they put the inner panel's origin
		// at the negated menu position, relative to the current GUI parent.
		playObjectRootPanel = PlayObjectPanel.CreatePanel(BF2Global.shared.GetCurrentGUICustum());
		playObjectRootPanel.SetPosition(-GUIMainMenuCustum.shared.GetWorldPosition() + BF2Screen.center);
		
		PlayObjectPanel playObjectPanel = PlayObjectPanel.CreatePanel(playObjectRootPanel);
		playObjectPanel.SetPosition(-BF2Screen.center);
		
		sprGrayMask = SpritePlay.CreateEntireImage(playObjectPanel);
		sprGrayMask.SetColor(new Color(0.0f, 0.0f, 0.0f, 0.5f));
		sprGrayMask.SetPosition(480.0f, 320.0f);
		
		aniMultiChallengeWindow = AnimationPlay.CreateAnimationPlay(playObjectPanel, BF2FilePath.MULTI + "MULTI_CHALLENGE_WINDOW.ANI", 0);
		aniMultiChallengeWindow.SetPosition(BF2Screen.center);
		
		// When the opening animation finishes, SetMultiChallengeDefaultWindow switches the window
		// to animation 1.
		aniMultiChallengeWindow.playEndDelegate = new PlayEndDelegate(SetMultiChallengeDefaultWindow);
		
		{
			PlayObjectPanel panel = PlayObjectPanel.CreatePanel(playObjectPanel);
			panel.SetPosition(BF2Screen.center);
			
			sprChallengeOK = GUIHelperClass.CreateButton(panel, enGUI_GLOBAL_DIALOG_BTN.YES, 401010010u);
			sprChallengeOK.SetPosition(-116.0f, 116.0f );
			sprChallengeOK.SetScale(0.8f);
			
			sprChallengeNO = GUIHelperClass.CreateButton(panel, enGUI_GLOBAL_DIALOG_BTN.NO, 401010020u);
			sprChallengeNO.SetPosition(116.0f, 116.0f );
			sprChallengeNO.SetScale(0.8f);
			{
				for(int i = 0; i < 3; ++i)
				{
					sprLeagueImage[i] = SpritePlay.CreateSpritePlay(panel, BF2FilePath.MULTI + "MULTI_LEAGUE_ICON.ISP", i*2);
					// Icons sit at x = -100, 0 and 100 for i = 0, 1, 2.
					sprLeagueImage[i].SetPosition( (i-1)*100, 20);
				}
				
				// Init_Values has not run yet here, so this highlights the icon for the field's
				// default enum value.
				sprLeagueImage[(int)selectedMultiLeagueType].SetMotion((int)selectedMultiLeagueType*2+1);
			}
			txtLeagueNotice = SETextMesh_Play.CreateTextMeshPlay(panel, 403060180u);
			txtLeagueNotice.SetCenterAlignment();
			txtLeagueNotice.SetPosition(0.0f, 66 );
			
			PlayObjectTransitionColor.CreateTransitionFadeIn(panel, 0.25f);
			
		}
		
		
		playObjectRootPanel.UpdateAnimationRecursively();
	}
	
	void Init_Values()
	{
		currentChallengeState = CHALLENGE_STATE.START;
		selectedMultiLeagueType = enMULTI_LEAGUE.AMA;
	}
	
	private bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{	
		if(currentChallengeState == CHALLENGE_STATE.START)
		{
			if(sprChallengeOK.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
			{
				ProcessChallengeOK();
				return true;
			}
			else if(sprChallengeNO.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
			{	
				// NO before any request shrinks and closes the window directly, with no server
				// call.
				PlayObjectTransitionScale.CreateTransition(playObjectRootPanel, new Vector2(0f, 0f), 1f, 1000, deleTransitionEnd);
				return true;				
			}
			else
			{
				for(int i = 0; i < 3; ++i)
				{
					if(sprLeagueImage[i].checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
					{	
						SelectMultiLeague((enMULTI_LEAGUE)i);
						return true;
					}
				}
			}
		}
		else if(currentChallengeState == CHALLENGE_STATE.WAIT)
		{
			// In WAIT the OK button acts as the cancel button. The frozen-room branch of
			// ServerEventHandler sets its alpha to 0.99 and fades it, and this exact comparison
			// with 1.0 is what separates those states.
			if(sprChallengeOK.aniColor.a == 1.0f)
			{
				if(sprChallengeOK.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
				{
					ProcessChallengeCancel();
					return true;
				}	
			}
		}
		
		// Touches that hit nothing are still answered with true.
		return true;
	}
	
	private void SelectMultiLeague(enMULTI_LEAGUE multiLeagueType)
	{	
		// PRO needs stage 301010040 cleared at least once and STAR needs 301010070; otherwise a
		// notice is shown and the selection stays as it was.
		if(multiLeagueType == enMULTI_LEAGUE.PRO)
		{
			UserStagePlayInfo stageInfo = UserStageInfo.shared.GetStageInfo(301010040u);
			if(stageInfo.clearCount == 0)
			{
				GUIGlobalDialog.Create_Confirm().Show(403020320u);
				return;
			}
		}
		else if(multiLeagueType == enMULTI_LEAGUE.STAR)
		{
			UserStagePlayInfo stageInfo = UserStageInfo.shared.GetStageInfo(301010070u);
			if(stageInfo.clearCount == 0)
			{
				GUIGlobalDialog.Create_Confirm().Show(403020330u);
				return;
			}
		}
		
		selectedMultiLeagueType = multiLeagueType;
		
		// Every icon is reset to its plain motion before the chosen one is highlighted, so exactly
		// one icon is highlighted.
		for(int i = 0; i < 3; ++i)
		{
			sprLeagueImage[i].SetMotion(i*2);
		}
		
		sprLeagueImage[(int)selectedMultiLeagueType].SetMotion((int)selectedMultiLeagueType*2+1);
		
	}

	private void SetMultiChallengeDefaultWindow(PlayObjectBase obj)
	{
		aniMultiChallengeWindow.SetAnimation(1);
		aniMultiChallengeWindow.bEndAnimation = false;
		aniMultiChallengeWindow.SetMaxLoopCnt(0);
	}
	
	private void ProcessChallengeOK()
	{	
		// After OK, the same button is centered and relabeled with the NO button's string entry,
		// and it serves as the cancel button in WAIT.
		sprChallengeNO.InActive();
		sprChallengeOK.SetPosition(0, 116.0f);
		sprChallengeOK.GetTextMesh_Play().textMesh.SetText(BF2Table.shared.GetElement_STRING(401010020u).GetString());
		
		Request(requestSend_JoinLobby);
	}
	
	private bool requestSend_JoinLobby(bool bConnect)
	{
		if(bConnect)
		{
			GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.JOIN_LOBBY);
			BFProxyServer.shared.Server.JoinLobby();	
			return true;
		}
		
		// Without a connection, an error notice leads to ProcessChallengeCancel.
		GUIGlobalDialog.Create_Confirm(ProcessChallengeCancel).Show(401060410u);
		return false;
	}
	
	private bool ProcessChallengeCancel()
	{
		RequestIfLogin(requestSend_LeaveLobby);
		return true;
	}
	
	private bool requestSend_LeaveLobby(bool bConnect)
	{
		if(bConnect)
		{
			GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.LEAVE_LOBBY);
			BFProxyServer.shared.Server.LeaveLobby();	
			return true;
		}
		
		// With no connection there is no lobby to leave, so the window closes straight away.
		PlayObjectTransitionScale.CreateTransition(playObjectRootPanel, new Vector2(0f, 0f), 1f, 1000, deleTransitionEnd);
		return false;
	}
	
	void deleTransitionEnd(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		// Unity's Destroy takes effect later in the frame, so the close callback still runs after
		// it.
		Destroy (this.gameObject);
		
		if(deleClose_End != null)
			deleClose_End();
	}
	
	/// <summary>
	/// End callback of the notice fade-out: swaps in the frozen-room text, moves it to y 36 and
	/// fades it back in.
	/// </summary>
	private void PlayObjectTransitionEndDelegate_TextToggle_ToFrozen(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		txtLeagueNotice.textMesh.SetTable(403060210u);
		txtLeagueNotice.SetPosition(0.0f, 36.0f);
		PlayObjectTransitionColor.CreateTransitionFadeIn(txtLeagueNotice, 0.2f);
	}
	
	protected override void ServerEventHandler(NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		base.ServerEventHandler(code, retCode, param1, param2);
		
		switch(code)
		{
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.NOTIFY_ROOM_FROZEN:
			
			// With no opponents in the frozen room, a single cancel popup is shown. With
			// opponents, the notice, OK button and league icons fade out instead.
			if(BFProxyServer.shared.CachedMultiRoom.Oppos.Count == 0)
			{
				if(!bCancelPopupOpend)
				{
					GUIGlobalDialog.Create_Confirm(ProcessChallengeCancel).Show(403060220u);
				}
				bCancelPopupOpend = true;
			}
			else
			{	
				PlayObjectTransitionColor.CreateTransitionFadeOut(txtLeagueNotice, 0.2f, PlayObjectTransitionEndDelegate_TextToggle_ToFrozen);
					
				SESoundManager.shared.PlayClip(enSoundType.ETC, 7);
				PlayObjectTransitionColor.CreateTransitionFadeOut(sprChallengeOK, 0.2f);
				sprChallengeOK.SetColor(new Color(1, 1, 1, 0.99f));
				{
					foreach(SpritePlay sprLeague in sprLeagueImage)
					{
						PlayObjectTransitionColor.CreateTransitionFadeOut(sprLeague, 0.2f);
					}
				}
			}
			
		break;
		
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.NOTIFY_GAME_STARTED:
			// Stage settings come from the cached room's map code and the profile's last angler
			// and mode, set before the scene change.
			StageManager.stageID = BFProxyServer.shared.CachedMultiRoom.MapCode;
			StageManager.s_angler = UserProfileInfo.shared.lastPlayedAngler;
			StageManager.s_playMode = UserProfileInfo.shared.lastPlayedMode;
			BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.STAGE, true);
			bStarted = true;
		break;
		
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.REQUEST_MATCHING:
			// Replies are ignored unless a request from this window is pending. bWaitingResponse
			// is cleared before acting, so a duplicate reply is not processed twice.
			if(!bWaitingResponse)
				break;
			
			bWaitingResponse = false;
			
			if(retCode == 0)
			{
				SetTextChallengeLeagueNotice();
				currentChallengeState = CHALLENGE_STATE.WAIT;
			}
			else
			{
				GUIGlobalDialog.Create_Confirm(ProcessChallengeCancel).Show(401060410u);
			}
			
			break;
		
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.JOIN_LOBBY:
			if(!bWaitingResponse)
				break;
			
			bWaitingResponse = false;
			
			if(retCode == 0)
			{
				bWaitingResponse = true;
				GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.MAKE_ROOM);
				// The third argument is the invitee count plus one: two serials in listUserSN give
				// 3.
				BFProxyServer.shared.Server.MakeRoom((byte)selectedMultiLeagueType, 0, (byte)(listUserSN.Count + 1));
			}
			else
			{
				GUIGlobalDialog.Create_Confirm(ProcessChallengeCancel).Show(401060410u);
			}
		break;
		
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.MAKE_ROOM:
			if(!bWaitingResponse)
				break;
			
			bWaitingResponse = false;
			
			if(retCode == 0)
			{
				bWaitingResponse = true;
				GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.REQUEST_MATCHING);
				// Matching is requested for the same serial list that was given to Show.
				BFProxyServer.shared.Server.RequestMatching(listUserSN);
			}
			else
			{
				GUIGlobalDialog.Create_Confirm(ProcessChallengeCancel).Show(401060410u);
			}
		break;
		
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.LEAVE_LOBBY:
			
			// Reached after a successful leave; the shrink's end callback destroys the window.
			PlayObjectTransitionScale.CreateTransition(playObjectRootPanel, new Vector2(0f, 0f), 1f, 1000, deleTransitionEnd);
			
		break;

		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.NOTIFY_OPPO_ENTERED_ROOM:
			if(BFProxyServer.shared.CachedMultiRoom.IsFrozen && BFProxyServer.shared.CachedMultiRoom.Oppos.Count == 0)
			{
				if(!bCancelPopupOpend)
				{
					GUIGlobalDialog.Create_Confirm(ProcessChallengeCancel).Show(403060220u);
				}
				bCancelPopupOpend = true;
			}
			break;
			
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.NOTIFY_USER_LEFT_LOBBY:
			// Shown on every such notice, without the bCancelPopupOpend guard.
			GUIGlobalDialog.Create_Confirm(ProcessChallengeCancel).Show(403060220u);
			break;
		case ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
			if(bWaitingResponse)
			{
				// Delegate equality compares target and method, so this checks whether the pending
				// request was the leave-lobby one. A lost leave closes the window, and any other
				// lost request shows the error notice.
				if(delegateSendPacket_Called == new BFPacketHandler.DoSendPacketDelegate(requestSend_LeaveLobby))
				{
					PlayObjectTransitionScale.CreateTransition(playObjectRootPanel, new Vector2(0f, 0f), 1f, 1000, deleTransitionEnd);
				}
				else
				{
					GUIGlobalDialog.Create_Confirm(ProcessChallengeCancel).Show(401060410u);
				}
			}
			bWaitingResponse = false;
		break;
		}
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		
		if(playObjectRootPanel != null)
			playObjectRootPanel.Destroy();
		
		// The two ifs nest: MultiplayActive is lowered only when the game never started and
		// MultiplayData still exists.
		if(!bStarted)
		if(MultiplayData.shared != null)
		{
			MultiplayData.shared.MultiplayActive = false;
		}
		
		deleClose_End = null;
		
		// 입력 해제
		InputControl.shared.DEL_DelegateMethod(-89993);
	}
}
