/*
 * Shows a scrollable list of ranking entries for one ranking kind, fetched from the server when
 * Show is called. Show stores the kind and fish, then hands requestSend_GetRanking to Request.
 * That method maps the kind to a server ranking mode and sends the query. The answer arrives in
 * ServerEventHandler, which passes it to ShowPrivate. ShowPrivate builds one row per entry under
 * panelScroll, fills in the player's own row and fades the page in. While enabled, touch callbacks
 * and Update move panelScroll vertically with rubber-band limits, flick inertia and snapping to
 * row boundaries. Hide fades the page out, and the end delegate destroys the rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using ElmeMex.Game.BigFish2;

using CyleDor.Ranking.Prilevik.Comm2Prilevik;
using NOTIFY_EVENT_CODE = ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE;

/*
 * 랭킹 상세 보기
 */
public class GUIRankingDetailPage : BFPacketHandler
{
	// UI
	protected internal PlayObjectPanel panel;
	
	// Data
	protected internal enRANKING_KIND kind;
	/// <summary>
	/// Set at the start of Show and reset when a request cannot be sent, when the server answers
	/// with an error, or on disconnect. A second Show call is ignored until one of these clears it.
	/// </summary>
	protected internal bool bShow;
	
	/// <summary>
	/// Only read for the FISH kind, both to build the ranking mode name and to set the title text.
	/// </summary>
	BF2TableElementFish tableFish;
	
	SETextMesh_Play textTitle;
	GUIRankingDetail_User detailUserTitle;
	GUIRankingDetail_User detailUserMyRanking;
	SpritePlay sprMaskTop;
	SpritePlay sprMaskBottom;
	PlayObjectPanel panelScroll;
	SETextMesh_Play textMyRanking;
	SETextMesh_Play textResetRanking;
	PlayObjectBlink blinkResetRanking;
	
	/************************************************************************/
	/* 스크롤                                                                    */
	/************************************************************************/
	List<GUIRankingDetail_User> listRank = new List<GUIRankingDetail_User>();
	/// <summary>
	/// Lowest allowed y of panelScroll. It is 0 or negative, and 0 means the first row sits at the
	/// top of the view. ShowPrivate computes it.
	/// </summary>
	float fScrollMinY = 0.0f;
	
	/// <summary>
	/// bDrag is true while a finger is dragging the list. bDragEnd is set on release so Update can
	/// snap to a row boundary afterwards.
	/// </summary>
	bool bDrag = false;
	bool bDragEnd = false;
	Vector2 vDragPrev;
	float fDragSpeed = 0.0f; //플릭할 때 드래그 속도 구하는 값.
	float fScrollDir = 0.0f; //스토링 방향
	/// <summary>
	/// Finger that started the current drag. Moves and ends from other fingers are ignored.
	/// </summary>
	int fingerID = 0;
	
	/// <summary>
	/// fViewMinY and fViewMaxY are screen y limits of the visible list band, used both for
	/// hit-testing touches and for culling rows. fYGap is the row height in pixels.
	/// </summary>
	float fListX = 200.0f; //리스트 시작위치 x값.
	float fViewMinY = 176.0f; //리스트 보여질 y값 시작값.
	float fViewMaxY = 490.0f; //리스트 보여질 y값 마지막값.
	float fYGap = 39.0f;
	
	protected override void Awake()
	{
		base.Awake();
		
		Setup();
		
		// Kept disabled so Update and FixedUpdate do not run until the show transition ends.
		enabled = false;
	}

	#region 네트워크
	
	/// <summary>
	/// When bConnect is false, or when the kind maps to no ranking mode, it clears bShow and
	/// returns false so Show can be tried again. AQUARIUM uses its own query for 50 entries and
	/// ignores the mode it was assigned.
	/// </summary>
	bool requestSend_GetRanking(bool bConnect)
	{
		if (bConnect)
		{
			RANK_MODE eRANKING_MODE = RANK_MODE.CASTING;
			bool bGetRankingMode = false;
			switch (kind)
			{
			case enRANKING_KIND.MINI_CASTING:
				eRANKING_MODE = RANK_MODE.CASTING;
				bGetRankingMode = true;
				break;

			case enRANKING_KIND.MINI_LONGCAST:
				eRANKING_MODE = RANK_MODE.SYTATIA;
				bGetRankingMode = true;
				break;

			case enRANKING_KIND.MINI_TREASURE:
				eRANKING_MODE = RANK_MODE.TREASURE;
				bGetRankingMode = true;
				break;

			case enRANKING_KIND.MINI_SHARK:
				eRANKING_MODE = RANK_MODE.SHARK;
				bGetRankingMode = true;
				break;
				
			// The mode is found by name. For example, UIID 2015 gives 2015 % 1000 = 15, so the
			// name is "FISH_015". If RANK_MODE has no such member, Enum.Parse throws and the catch
			// leaves bGetRankingMode false.
			case enRANKING_KIND.FISH:
				{
					//컨버트..
					string imsi = "FISH_" + (tableFish.UIID % 1000).ToString("d3");
					try
					{
						eRANKING_MODE = (RANK_MODE)(int)Enum.Parse(typeof(RANK_MODE), imsi);
						bGetRankingMode = true;
					}
					catch {}
				}
				break;
					
			case enRANKING_KIND.SINGLE:
				eRANKING_MODE = RANK_MODE.SINGLE;
				bGetRankingMode = true;
				break;

			case enRANKING_KIND.MUTLI:
				eRANKING_MODE = RANK_MODE.MULTI;
				bGetRankingMode = true;
				break;
				
			case enRANKING_KIND.AQUARIUM:
				eRANKING_MODE = RANK_MODE.MULTI;
				bGetRankingMode = true;
				break;
			}
			
			// The waiting indicator is pushed for the same event code that ServerEventHandler
			// later expects.
			if (bGetRankingMode)
			{
				if (kind == enRANKING_KIND.AQUARIUM)
				{
					GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.GET_AQUA_RANKING);
					BFProxyServer.shared.Server.GetAquaRanking(50);
				}
				else
				{
					GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.GET_USER_RANKING);
					BFProxyServer.shared.Server.GetUserRanking(BFProxyServer.shared.Server.Me.UserSN, eRANKING_MODE, 1);	
				}
				return true;
			}
		}
		
		bShow = false;
		return false;
	}
	
	#endregion
	
	//UI셋팅
	void Setup()
	{
		// Created under the main ranking panel, so GUIRankingMain.shared must already be set when
		// this component wakes.
		panel = PlayObjectPanel.CreatePanel(GUIRankingMain.shared.panel, "GUIRankingDetailPage");
		panel.SetPosition(-BF2Screen.center);
		panel.gameObject.SetActive(false);
		
		//타이틀
		textTitle = SETextMesh_Play.CreateTextMeshPlay(panel, 0);
		textTitle.SetPosition(480.0f, 80.0f);
		textTitle.SetCenterAlignment();
		
		//리스트 타이틀
		detailUserTitle = new GUIRankingDetail_User(panel, string.Empty, string.Empty, string.Empty, null);
		detailUserTitle.panel.SetPosition(fListX, 125.0f);
		
		//리스트 영역 마스크
		sprMaskTop = SpritePlay.CreateMask(panel);
		// Two masks cover the screen above and below the list band, so rows scrolled out of the
		// band are hidden.
		sprMaskTop.SetPosition(0.0f, -100.0f);
		sprMaskTop.SetScalePixel(960.0f, 275.0f);
		
		sprMaskBottom = SpritePlay.CreateMask(panel);
		sprMaskBottom.SetPosition(0.0f, 960-470.0f);
		sprMaskBottom.SetScalePixel(960.0f, 400.0f);
		
		//스크롤
		PlayObjectPanel panelScrollPosition = PlayObjectPanel.CreatePanel(panel, "GUIRankingDetailPage_ScrollPosition");
		panelScrollPosition.SetPosition(fListX, fViewMinY);
		panelScroll = PlayObjectPanel.CreatePanel(panelScrollPosition, "GUIRankingDetailPage_Scroll");
		panelScroll.SetPosition(0.0f, 0.0f);
		
		textMyRanking = SETextMesh_Play.CreateTextMeshPlay(panel, 408040320);
		textMyRanking.SetLeftCenterAlignment();
		textMyRanking.SetPosition(205.0f, 520.0f);
		
		textResetRanking = SETextMesh_Play.CreateTextMeshPlay(panel, 408020400);
		textResetRanking.SetCenterAlignment();
		textResetRanking.SetPosition(480.0f, 615.0f);
		// Starts fully transparent. UpdateResetRank treats alpha 0 as "not yet shown" and fades
		// the text in only then.
		textResetRanking.SetColor(new Color(1.0f, 1.0f, 1.0f, 0.0f));
		
		//내 리스트
		detailUserMyRanking = new GUIRankingDetail_User(panel, string.Empty, UserProfileInfo.shared.GetUserName(), string.Empty, AccountInfo.shared.GetAccountID());
		detailUserMyRanking.panel.SetPosition(200.0f, 550.0f);
		
		//랭킹버튼 가릴떄 보이는 문구때문에 하드코딩..
		detailUserTitle.sprNickname.GetTextMesh_Play().textMesh.SetTable(408040300);
		detailUserTitle.sprRank.GetTextMesh_Play().textMesh.SetTable(408040290);
		
		//드래그 스크롤
		InputControl.shared.ADD_DelegateMethod(new DelegateMethod_TouchBegin(TouchBegin),
												new DelegateMethod_TouchMove(TouchMove),
												new DelegateMethod_TouchEnd(TouchEnd),
												(int)enINPUT_LAYER.RANKING_DETAIL);
	}
	
	//리셋 랭킹.
	public void UpdateResetRank()
	{
		// Does nothing until GUIRankingMain has received the reset ranking, or before Setup has
		// created the text.
		if (GUIRankingMain.shared.resetRank == null)
			return;
		
		if (textResetRanking == null)
			return;
		
		// The server score is in hundredths, so 1234 becomes 12.34 before the weight is localized.
		// m_scoreParam selects the fish whose name goes into the text.
		float fWeight = stUserFishInfo.GetLocalizeWeight((float)GUIRankingMain.shared.resetRank.m_score / 100.0f);
		//문자열..
		BF2TableElementFish tableElementFish;
		tableElementFish = BF2Table.shared.GetElement_FISH(GUIRankingMain.shared.resetRank.m_scoreParam);
		if (tableElementFish != null)
		{
			textResetRanking.textMesh.SetAppendFormatInTable(0, GUIRankingMain.shared.resetRank.m_nickname, fWeight, tableElementFish.GetElementStrName().GetString());
			
			// The fade-in starts only on the first update. Later updates just rewrite the text.
			if (textResetRanking.GetColor().a == 0.0f)
				PlayObjectTransitionColor.CreateTransitionFadeIn(textResetRanking, 0.5f, ResetRankText_FadeInComplete);
		}
	}
	
	//페이드인 끝났는지 확인해서 깜빡거리게.
	void ResetRankText_FadeInComplete(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{		
		// The blink is created once and then driven by FixedUpdate.
		if (blinkResetRanking == null)
		{
			blinkResetRanking = new PlayObjectBlink(playObjectBase, 0.7f, new Color(1.0f,1.0f,1.0f,0.2f));
		}
	}	
	
	void FixedUpdate()
	{
		if (blinkResetRanking != null)
			blinkResetRanking.FixedUpdate();
	}
	
	public void Show(enRANKING_KIND kind_)
	{		
		Show(kind_, null);
	}
	
	public void Show(enRANKING_KIND kind_, BF2TableElementFish tableFish_)
	{
		// Repeated calls are ignored while a page is shown or its request is pending.
		if (bShow == true)
			return;

		bShow = true;
		
		kind = kind_;
		tableFish = tableFish_;
		
		Request(requestSend_GetRanking);
	}
	
	#region 이벤트 처리
	protected override void ServerEventHandler (ElmeMex.Game.BigFish2.NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		base.ServerEventHandler (code, retCode, param1, param2);
		
		switch (code)
		{
		case NOTIFY_EVENT_CODE.GET_AQUA_RANKING :
			{
				// Responses arriving when this page did not ask for one are ignored.
				// bWaitingResponse comes from the base handler.
				if (bWaitingResponse == false)
					break;

				bWaitingResponse = false;
				
				if (retCode == 0 && param1 != null)
				{
					UserRankingInfo[] userRankingInfo = (UserRankingInfo[])param1;
					
					ShowPrivate(userRankingInfo);
				}
				else
				{
					bShow = false;
					GUIGlobalDialog.Create_Confirm().Show(401060290); //뭔가 서버에 잘못되었다는 메시지
				}				
			}
			break;
			
		case NOTIFY_EVENT_CODE.GET_USER_RANKING :
			{
				if (bWaitingResponse == false)
					break;

				bWaitingResponse = false;
				
				if (retCode == 0 && param1 != null)
				{
					UserRankingInfo[] userRankingInfo = (UserRankingInfo[])param1;
					
					ShowPrivate(userRankingInfo);
				}
				else
				{
					bShow = false;
					GUIGlobalDialog.Create_Confirm().Show(401060290); //뭔가 서버에 잘못되었다는 메시지
				}				
			}
			break;
			
		case NOTIFY_EVENT_CODE.DISCONNECT_FROM_PRILEVIK :
			{
				// On disconnect, it removes both waiting indicators, because only one of them was
				// pushed and the code does not track which.
				if (bWaitingResponse == true)
				{
					GUIGlobalWaitingServerResponse.Shared().PopResponse(NOTIFY_EVENT_CODE.GET_AQUA_RANKING);
					GUIGlobalWaitingServerResponse.Shared().PopResponse(NOTIFY_EVENT_CODE.GET_USER_RANKING);
					bShow = false;
				}

				bWaitingResponse = false;
			}
			break;
		}
	}
	
	/// <summary>
	/// Rows are added to listRank, and listRank[i] is used as the row just added. This relies on
	/// the list being empty on entry, which the hide end delegate ensures.
	/// </summary>
	void ShowPrivate(UserRankingInfo[] rankingInfos)
	{
		//리스트 만들기..
		panel.gameObject.SetActive(true);
		panelScroll.SetPosition(0.0f, 0.0f);
		
		//*나의 순위* 포인트 컬럼 체인지
		detailUserTitle.sprPoint.GetTextMesh_Play().textMesh.SetTable(408040310);
		
		if (kind == enRANKING_KIND.SINGLE)
			textTitle.textMesh.SetTable(408040180);
		else if (kind == enRANKING_KIND.MUTLI)
			textTitle.textMesh.SetTable(408040190);
		else if (kind == enRANKING_KIND.AQUARIUM)
			textTitle.textMesh.SetTable(408040195);
		else if (kind == enRANKING_KIND.MINI_CASTING)
			textTitle.textMesh.SetTable(408040200);
		else if (kind == enRANKING_KIND.MINI_LONGCAST)
			textTitle.textMesh.SetTable(408040210);
		else if (kind == enRANKING_KIND.MINI_TREASURE)
			textTitle.textMesh.SetTable(408040220);
		else if (kind == enRANKING_KIND.MINI_SHARK)
			textTitle.textMesh.SetTable(408040221);
		else if (kind == enRANKING_KIND.FISH)
		{
			//무게 컬럼 타이틀 바꿈
			detailUserTitle.sprPoint.GetTextMesh_Play().textMesh.SetTable(408040330);
			
			textTitle.textMesh.SetTable(408040220);
			textTitle.textMesh.SetText(tableFish.GetElementStrName().GetString()); //치환되어야하므로..
		}
		
		// The fade-in waits 0.5 s, which gives a hide fade-out of the same length time to finish
		// first.
		PlayObjectTransitionColor.CreateTransitionFadeIn(panel, 0.5f, PlayObjectTransitionEndDelegate_Show).fDelay = 0.5f;
		
		// The player's own row stays blank unless an entry's nickname equals the player's user
		// name.
		detailUserMyRanking.Set(string.Empty, string.Empty, string.Empty);
		if (kind == enRANKING_KIND.MINI_LONGCAST)
		{
			for (int i = 0 ; i < rankingInfos.Length ; i++)
			{
				string strNumber;
					
				// The score is in hundredths. For Hangul, the value is used as is. Other languages
				// multiply it by CELL_SIZE.FEET_TO_METER. For example, a score of 4500 gives 45.0
				// before the factor is applied.
				if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.HANGUL)
				{
					strNumber = BF2Table.shared.GetElement_STRING(401040020).AppendFormat(0, (float)rankingInfos[i].m_score / 100.0f);
				}
				else
				{
					strNumber = BF2Table.shared.GetElement_STRING(401040020).AppendFormat(0, (float)rankingInfos[i].m_score / 100.0f * CELL_SIZE.FEET_TO_METER);
				}

				if (rankingInfos[i].m_nickname.Equals(UserProfileInfo.shared.GetUserName()))
				{
					detailUserMyRanking.Set(rankingInfos[i].m_ranking.ToString(), UserProfileInfo.shared.GetUserName(), strNumber);
					listRank.Add(new GUIRankingDetail_User(panelScroll, rankingInfos[i].m_ranking.ToString(), UserProfileInfo.shared.GetUserName(), strNumber, rankingInfos[i].m_param1));
				}
				else
				{
					listRank.Add(new GUIRankingDetail_User(panelScroll, rankingInfos[i].m_ranking.ToString(), rankingInfos[i].m_nickname, strNumber, rankingInfos[i].m_param1));
				}
				listRank[i].SetZTest();
				listRank[i].panel.SetPosition(0.0f, i * fYGap);
			}
		}
		else if (kind == enRANKING_KIND.FISH)
		{
			for (int i = 0 ; i < rankingInfos.Length ; i++)
			{
				string strNumber = BF2Table.shared.GetElement_STRING(408040340).AppendFormat(0, stUserFishInfo.GetLocalizeWeight((float)rankingInfos[i].m_score / 100.0f));
					
				if (rankingInfos[i].m_nickname.Equals(UserProfileInfo.shared.GetUserName()))
				{
					detailUserMyRanking.Set(rankingInfos[i].m_ranking.ToString(), UserProfileInfo.shared.GetUserName(), strNumber);
					listRank.Add(new GUIRankingDetail_User(panelScroll, rankingInfos[i].m_ranking.ToString(), UserProfileInfo.shared.GetUserName(), strNumber, rankingInfos[i].m_param1));
				}
				else
				{
					listRank.Add(new GUIRankingDetail_User(panelScroll, rankingInfos[i].m_ranking.ToString(), rankingInfos[i].m_nickname, strNumber, rankingInfos[i].m_param1));
				}
				listRank[i].SetZTest();
				listRank[i].panel.SetPosition(0.0f, i * fYGap);
			}
		}
		else
		{
			// The remaining kinds show the raw score with thousands separators, so 12345 becomes
			// "12,345".
			for (int i = 0 ; i < rankingInfos.Length ; i++)
			{
				if (rankingInfos[i].m_nickname.Equals(UserProfileInfo.shared.GetUserName()))
				{
					detailUserMyRanking.Set(rankingInfos[i].m_ranking.ToString(), UserProfileInfo.shared.GetUserName(), rankingInfos[i].m_score.ToString("n0"));
					listRank.Add(new GUIRankingDetail_User(panelScroll, rankingInfos[i].m_ranking.ToString(), UserProfileInfo.shared.GetUserName(), rankingInfos[i].m_score.ToString("n0"), rankingInfos[i].m_param1));
				}
				else
				{
					listRank.Add(new GUIRankingDetail_User(panelScroll, rankingInfos[i].m_ranking.ToString(), rankingInfos[i].m_nickname, rankingInfos[i].m_score.ToString("n0"), rankingInfos[i].m_param1));
				}
				listRank[i].SetZTest();
				listRank[i].panel.SetPosition(0.0f, i * fYGap);
			}
		}
		
		// Eight rows fit the band. With 20 rows, the limit is -(20-8)*39 = -468. With 5 rows, the
		// formula gives +117, and Min clamps it to 0, so the list cannot scroll.
		fScrollMinY = Mathf.Min(0.0f, -(listRank.Count - 8) * fYGap);
	}
	#endregion
	
	#region UI 이벤트
	
	public void Hide()
	{
		// bShow is cleared now, so Show can run again before the fade-out finishes.
		if (bShow == true)
		{
			bShow = false;
			
			PlayObjectTransitionColor.CreateTransitionFadeOut(panel, 0.5f, PlayObjectTransitionEndDelegate_Hide);
		}
	}
	
	#endregion

	#region 랭킹 스크롤
	/// <summary>
	/// Returns false when the page is hidden or the touch is outside the list band. While the panel
	/// is fading, it returns true without starting a drag.
	/// </summary>
	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		if (panel.gameObject.activeSelf == false)
			return false;
		
		if (PlayObjectTransitionManager.shared.IsContain(panel) == true)
			return true;

		// During a drag, a touch from a different finger is ignored and does not replace fingerID.
		if (bDrag == true) //다중터치 막기
		{
			if (fingerID != touch.fingerId)
				return true;
		}
		fingerID = touch.fingerId;
		
		float fTouchY = touch.GetLTScreenPositionRate().y;
		if (fViewMinY <= fTouchY && fTouchY <= fViewMaxY)
		{
			vDragPrev = touch.GetLTScreenPositionRate();
			fDragSpeed = 0.0f;
			bDrag = true;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Each move scrolls by the y change since the last sample and keeps that change as the flick
	/// speed, so the speed is per touch event, not per second.
	/// </summary>
	public void TouchMove(Vector2 vLTPos, BF2Touch touch)
	{
		if (fingerID != touch.fingerId)
			return;
		
		if (bDrag == true)
		{
			Scrolling(touch.GetLTScreenPositionRate().y - vDragPrev.y);
			
			fDragSpeed = touch.GetLTScreenPositionRate().y - vDragPrev.y;
			
			vDragPrev = touch.GetLTScreenPositionRate();
			
			//스크롤 방향 구하기
			if (fDragSpeed != 0)
				fScrollDir = (fDragSpeed / Mathf.Abs(fDragSpeed));
		}
	}
	
	/// <summary>
	/// It keeps whichever of the last move delta and the release delta has the larger size in the
	/// release direction. The result is clamped to ±10 before Update uses it as inertia.
	/// </summary>
	public void TouchEnd(Vector2 vLTPos, BF2Touch touch)
	{
		if (fingerID != touch.fingerId)
			return;
		
		if (bDrag == true)
		{
			float fCurrentSpeed = touch.GetLTScreenPositionRate().y - vDragPrev.y;
			
			if (fCurrentSpeed < 0)
				fDragSpeed = Mathf.Min(fDragSpeed, fCurrentSpeed);
			else
				fDragSpeed = Mathf.Max(fDragSpeed, fCurrentSpeed);
			
			//스크롤 방향 구하기
			if (fDragSpeed != 0)
				fScrollDir = (fDragSpeed / Mathf.Abs(fDragSpeed));
			
			//혹시 몰라서 체크.
			if (Mathf.Abs(fDragSpeed) > 10.0f)
				fDragSpeed = (fDragSpeed / Mathf.Abs(fDragSpeed)) * 10.0f;
			
			// bDragEnd asks Update to snap to a row once inertia and overshoot have settled.
			bDrag = false;
			bDragEnd = true;
		}
	}
	
	/// <summary>
	/// Runs only when not dragging. The cases are checked in priority order: flick inertia, then
	/// pulling back from above 0, then pulling back from below fScrollMinY, then snapping to a row.
	/// </summary>
	void Update()
	{
		//드래그 하고있을 경우
		if (bDrag == true)
			return;
		
		// Inertia loses 10 units per second. If Scrolling reports passing the 150-pixel overshoot
		// limit, the flick stops at once.
		if (fDragSpeed > 3.0f)
		{
			//D3.0보다 작아지면 그만하게.. 서서히 느려짐.
			fDragSpeed = fDragSpeed - 10.0f * Time.deltaTime;
			if (Scrolling(fDragSpeed))
				fDragSpeed = 0.0f;
		}
		else if (fDragSpeed < -3.0f)
		{
			//3.0보다 작아지면 그만하게..
			fDragSpeed = fDragSpeed + 10.0f * Time.deltaTime;
			if (Scrolling(fDragSpeed))
				fDragSpeed = 0.0f;
		}
		else if (panelScroll.GetPosition().y > 0.0f) //결과 -
		{
			// Moves a fraction deltaTime*10 of the overshoot back each frame. At 60 fps, that is
			// about one sixth, so an overshoot of 60 shrinks by about 10 on the first frame.
			float fResult = Mathf.Lerp(0.0f, panelScroll.GetPosition().y, Time.deltaTime * 10.0f);
			Scrolling(-fResult);
			
			bDragEnd = false;
		}
		else if (panelScroll.GetPosition().y < fScrollMinY) //결과 +
		{
			float fLastValue = panelScroll.GetPosition().y - fScrollMinY;
			float fResult = Mathf.Lerp(0.0f, fLastValue, Time.deltaTime * 10.0f);
			Scrolling(-fResult);
			
			bDragEnd = false;
		}
		else if (bDragEnd) //드래그가 끝나고 도우미..
		{
			// This is the offset into the current row. For example, y = -100 gives 100 % 39 = 22.
			int fResult = Mathf.Abs((int)panelScroll.GetPosition().y) % (int)fYGap;
			
			if (fScrollDir == 1.0f)
			{
				float fIDK = Mathf.Lerp(0.0f, fResult, Time.deltaTime * 2.0f);
				if (fIDK > fResult)
					fIDK = fResult;
				Scrolling(fIDK);
			}
			else
			{
				float fIDK = Mathf.Lerp(0.0f, (fYGap - (float)fResult), Time.deltaTime * 2.0f);
				if (fIDK > fResult)
					fIDK = fResult;
				Scrolling(-fIDK);
			}
			
			// The snap ends once the offset is under one pixel, or on any frame where a pull-back
			// branch above ran.
			if (fResult < 1.0f)
			{
				bDragEnd = false;
			}
		}
		
		// A leftover speed under 1 is treated as zero.
		if (Mathf.Abs(fDragSpeed) < 1.0f)
			fDragSpeed = 0.0f;
	}
	
	/// <summary>
	/// Applies a scroll delta with resistance outside the range. Within fScrollMinY..0, the delta
	/// is applied fully. Past either end, only half is applied. Beyond 150 pixels past either end,
	/// a tenth is applied and the method returns true. For example, from y = 0 a delta of 20 moves
	/// only to 10.
	/// </summary>
	bool Scrolling(float fPos)
	{
		Vector2 vPos = panelScroll.GetPosition();
		float fValue = vPos.y + fPos;
		bool bReturn = false;
		
		if (fValue > 150.0f) //위로
		{
			fValue = vPos.y + fPos * 0.1f;
			bReturn = true;
		}
		else if (fValue > 0.0f)
		{
			fValue = vPos.y + fPos * 0.5f;
		}
		
		if (fValue < fScrollMinY - 150.0f) //아래로
		{
			fValue = vPos.y + fPos * 0.1f;
			bReturn = true;
		}
		else if (fValue < fScrollMinY)
		{
			fValue = vPos.y + fPos * 0.5f;
		}
		
		panelScroll.SetPosition(vPos.x, fValue);
		
		// The matrix is refreshed before UpdateList, because UpdateList reads aniMatrix to place
		// rows.
		panelScroll.UpdateAniMatrix();
		
		UpdateList();
		
		panelScroll.UpdateAnimationRecursively();
		
		return bReturn;
	}
	
	/// <summary>
	/// Shows or hides each row by its world y after scaling, so rows outside the band do not need
	/// to be drawn.
	/// </summary>
	void UpdateList()
	{
		// Band limits are scaled about the screen center by the panel's x scale, so they follow
		// the panel during scale transitions.
		float fViewMinWorldY = BF2Screen.center.y + (fViewMinY - BF2Screen.center.y) * panelScroll.aniMatrix._11;
		float fViewMaxWorldY = BF2Screen.center.y + (fViewMaxY - BF2Screen.center.y) * panelScroll.aniMatrix._11;
		
		Vector2 vOutPoint;
		
		foreach(GUIRankingDetail_User rank in listRank)
		{
			vOutPoint = ((rank.panel.localMatrix * panelScroll.aniMatrix).MultiplyVector2(Vector2.zero));
			
			// A row stays active until it is a full row height above the band top, so a partly
			// visible top row is still drawn under the mask.
			if (vOutPoint.y <= fViewMinWorldY - fYGap)
				rank.panel.gameObject.SetActive(false);
			else if (vOutPoint.y >= fViewMaxWorldY)
				rank.panel.gameObject.SetActive(false);
			else
				rank.panel.gameObject.SetActive(true);
		}	
	}
	#endregion
	
	#region PlayObjectTransition EndDelegate
	
	/// <summary>
	/// Hides the stage behind the page and enables the component, starting scrolling, blinking and
	/// culling.
	/// </summary>
	void PlayObjectTransitionEndDelegate_Show(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		BF2Stage.shared.GetCurrentMap().stageTransform.gameObject.SetActive(false);
		
		enabled = true;
	}
	
	void PlayObjectTransitionEndDelegate_Hide(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		enabled = false;
		panel.gameObject.SetActive(false);
		
		// Rows are cleared here, so the next ShowPrivate starts with an empty list and indices
		// that match.
		listRank.Clear();
		panelScroll.GetPlayObjectManager().DestroyAllObject();
	}
	#endregion
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// Removes the touch callbacks that Setup registered on this layer.
		InputControl.shared.DEL_DelegateMethod((int)enINPUT_LAYER.RANKING_DETAIL);
	}
}
