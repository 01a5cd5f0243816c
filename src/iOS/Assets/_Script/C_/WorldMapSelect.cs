/*
 * Builds the world-map stage picker. Awake nests the world map under a select animation and
 * creates one floating button animation per stage, keyed by stage element in dicStageFloat. A
 * touch, or a stage ID preset in WorldMapManager, hit-tests those buttons; minigame stages may
 * fetch the top ranking first, and the reply or a disconnect then calls Select. Select plays the
 * stage's even-numbered animation and sets selectIndex, which blocks touches until UnSelect plays
 * the next odd one. When the select animation ends, PlayEndDelegate opens the chosen stage's
 * detail or lock dialog.
 */
using System.Collections.Generic;
using ElmeMex.Game.BigFish2;
using CyleDor.Ranking.Prilevik;
using Comm2Prilevik = CyleDor.Ranking.Prilevik.Comm2Prilevik;
using UnityEngine;

public class WorldMapSelect : BFPacketHandler
{
	public static WorldMapSelect	shared = null;
	
	protected internal AnimationPlay aniWorldMapSelect;
	public AnimationPlay aniWorldMapBasic;

	private int selectIndex = -1;
	public BF2TableElementStage tableSelectedStage = null;
private BF2TableElementStage tableSelectStage = null;
	protected internal Dictionary<BF2TableElementStage, AnimationPlay> dicStageFloat = new Dictionary<BF2TableElementStage, AnimationPlay>();
	
	private bool bFirstUpdate = true;
	
	private bool bNeedCheckFirstEnterWorldMapNotice = true;
	
	protected override void Awake()
	{
		base.Awake();
		shared = this;
		
		AnimationData tempAni = SprMotManager.GetAniDataPtr(0, SprMotManager.GetAniDataIdx(0, BF2FilePath.WORLDMAP + "WORLDMAP_STAGE_SELECT.ANI"));
		tempAni.bDontRendering = true;
	
		// aniWorldMapSelect 초기화
		aniWorldMapSelect = AnimationPlay.CreateAnimationPlay(BF2FilePath.WORLDMAP + "WORLDMAP_STAGE_SELECT.ANI" , 0);
		aniWorldMapSelect.bAlwaysChildPlay = true;
		aniWorldMapSelect.bEndAnimation = true;
		aniWorldMapSelect.playEndDelegate = PlayEndDelegate;
		
		aniWorldMapBasic = BF2Stage.shared.GetCurrentMap().stageTransform.playObjectManager.FindAniPlayByContatins("WORLDMAP_BASIC.ANI.BYTES");		
		aniWorldMapSelect.SetPosition(aniWorldMapBasic.GetPosition());
		aniWorldMapBasic.SetPosition(Vector2.zero);
		
		// parentPlayObject is read before Detach, and WorldMapManager is then reinserted as the
		// last child of the select animation.
		WorldMapManager.shared.parentPlayObject.playObjectManager.InsertToLast(aniWorldMapSelect);
		WorldMapManager.shared.Detach();
		aniWorldMapSelect.playObjectManager.InsertToLast(WorldMapManager.shared);
		
		PlayObjectBase middlePlayObject = aniWorldMapBasic.GetPlayObjectBaseBackTrackForName("MapSelectLayer");
		
		// 유저 스테이지 애니메이션
		BF2TableFolder tableFolder = BF2Table.shared.GetFolder(TABLE_ELEMENT_TYPE.BF_STAGE, WorldMapManager.shared.theme * 100 + 01);
		foreach(BF2TableElementStage tableStage in tableFolder.GetElements())
		{
			UserStagePlayInfo userInfo = UserStageInfo.shared.GetStageInfo(tableStage.UIID);
			
			// 숨겨진 스테이지는 경로없이 바로 그려짐
			if(tableStage.UIID % 10 != 0)
				continue;
			
			// 사막의섬 추가 연출, 사막의섬을 깨지 못했으면서 사막의섬도 깨지 못했을을 때만 플로팅 재생
			AnimationPlay aniStageFloat = null;
			
			bool bBasicStagePlay = true;
			// When playable, stage 301010090 reuses the opening animation and is not inserted into
			// the basic map, but is still added to dicStageFloat for hit tests; when not playable
			// it gets no float.
			if(tableStage.UIID == 301010090)
			{
				if(tableStage.IsCanPlay())
				{
					aniStageFloat = WorldMap_Opening_AL.aniAL;
					bBasicStagePlay = false;
				}
			}
			else if(tableStage.UIID == 301010080)
			{
				// Stage 301010080 plays animation 1 if 301010090 is cleared and it was the last
				// played stage, or if it has never been cleared; otherwise animation 0. It is not
				// hidden and gets no end delegate.
				if(tableStage.IsCanPlay(false))
				{
					if(UserStageInfo.shared.GetStageInfo(301010090).clearCount != 0 &&
						UserProfileInfo.shared.lastPlayedStageID == 301010080)
					{
						aniStageFloat = AnimationPlay.CreateAnimationPlay(BF2FilePath.WORLDMAP + "WORLDMAP_BUTTONS/" + tableStage.GetResName() , 1);
					}
					else if(UserStageInfo.shared.GetStageInfo(301010080).clearCount == 0)
					{
						aniStageFloat = AnimationPlay.CreateAnimationPlay(BF2FilePath.WORLDMAP + "WORLDMAP_BUTTONS/" + tableStage.GetResName() , 1);
					}
					else
					{
						aniStageFloat = AnimationPlay.CreateAnimationPlay(BF2FilePath.WORLDMAP + "WORLDMAP_BUTTONS/" + tableStage.GetResName() , 0);
					}
				}
			}
			else
			{
				if(tableStage.IsCanPlay_PrevStageCheck() == true)
				{
					aniStageFloat = AnimationPlay.CreateAnimationPlay(BF2FilePath.WORLDMAP + "WORLDMAP_BUTTONS/" + tableStage.GetResName() , 1);
					// Starts hidden and plays animation 1 once; FixedUpdate activates it after a
					// random delay, and PlayEndDelegate_Float then picks its next animation.
					aniStageFloat.playEndDelegate = PlayEndDelegate_Float;
					aniStageFloat.gameObject.SetActive(false);
					aniStageFloat.SetMaxLoopCnt(1);
				}
				else
				{
					aniStageFloat = AnimationPlay.CreateAnimationPlay(BF2FilePath.WORLDMAP + "WORLDMAP_BUTTONS/" + tableStage.GetResName() , 2);
					aniStageFloat.bEndAnimation = true;
				}
			}
			
			if(aniStageFloat != null)
			{
				// Floats go 10 layers above MapSelectLayer; Add throws if a stage element appears
				// twice.
				if(bBasicStagePlay)
				aniWorldMapBasic.GetPlayObjectManager().Insert(middlePlayObject.nLayerInManager + 10 , aniStageFloat);
				dicStageFloat.Add(tableStage, aniStageFloat);
			}
		}
		
		// Multiplay 중엔 보여지면 안되는 플로팅들, stage999, stage901
		if(MultiplayData.shared.MultiplayActive == false)
		{
			// The second folder, e.g. 30102 for theme 301, has no UIID filter and is built only
			// outside multiplay.
			BF2TableFolder tableFolder2 = BF2Table.shared.GetFolder(TABLE_ELEMENT_TYPE.BF_STAGE, WorldMapManager.shared.theme * 100 + 02);
			foreach(BF2TableElementStage tableStage in tableFolder2.GetElements())
			{
				UserStagePlayInfo userInfo = UserStageInfo.shared.GetStageInfo(tableStage.UIID);
				
				AnimationPlay aniStageFloat = null;
				if(tableStage.IsCanPlay())
				{
					aniStageFloat = AnimationPlay.CreateAnimationPlay(BF2FilePath.WORLDMAP + "WORLDMAP_BUTTONS/" + tableStage.GetResName() , 1);
					if(aniStageFloat != null)
					{
						// A button with at most one animation entry shows entry 0 at once instead
						// of the hidden single-play intro.
						if(aniStageFloat.GetAnimationData().GetAniInfoCount() <= 1)
						{
							aniStageFloat.SetAnimation(0);
						}
						else
						{
							aniStageFloat.gameObject.SetActive(false);
							aniStageFloat.playEndDelegate = PlayEndDelegate_Float;
							aniStageFloat.SetMaxLoopCnt(1);
						}
					}
				}
				else
				{
					aniStageFloat = AnimationPlay.CreateAnimationPlay(BF2FilePath.WORLDMAP + "WORLDMAP_BUTTONS/" + tableStage.GetResName() , 2);
					if(aniStageFloat != null)
					{
						if(aniStageFloat.GetAnimationData().GetAniInfoCount() <= 1)
						{
							aniStageFloat.SetAnimation(2);
						}
						
						aniStageFloat.bEndAnimation = true;
					}
				}

				if(aniStageFloat != null)
				{
					aniWorldMapBasic.GetPlayObjectManager().Insert(middlePlayObject.nLayerInManager + 10 , aniStageFloat);
					dicStageFloat.Add(tableStage, aniStageFloat);
				}
			}
		}
		
		if(MultiplayData.shared.MultiplayActive == false)
		{
			// The touch handler is registered under key 301, which OnDestroy removes; in multiplay
			// none is added and the select animation is dimmed instead.
			InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, 301);
		}
		else
		{
			aniWorldMapSelect.SetColor(new Color(0.4f, 0.4f, 0.4f, 1));
		}
	}
	
	/// <summary>
	/// Acts only when intro animation 1 ends. The owning stage is found by reverse lookup; the
	/// highlighted stage gets animation 3, the rest 0. Once 301010090 is cleared the highlight is
	/// the last played non-minigame stage; before that it is the last non-minigame stage of folder
	/// 30101, in enumeration order, that passes IsCanPlay_PrevStageCheck.
	/// </summary>
	public void PlayEndDelegate_Float(PlayObjectBase obj)
	{
		AnimationPlay aniPlay = (obj as AnimationPlay);
		if(aniPlay.CurrAniIdx == 1)
		{
			BF2TableElementStage selectedTableElement = null;
			foreach(KeyValuePair<BF2TableElementStage, AnimationPlay> pair in dicStageFloat)
			{
				if(pair.Value == aniPlay)
				{
					selectedTableElement = pair.Key;
				}
			}
			
			// 모래섬 클리어 이전에는 시나리오 1플로팅이 먼저 떠야함
			if(UserStageInfo.shared.GetStageInfo(301010090).clearCount > 0)
			{
				if(selectedTableElement != null &&
					selectedTableElement.UIID == UserProfileInfo.shared.lastPlayedStageID &&
					selectedTableElement.isMinigameMap() == false)
				{
					aniPlay.SetAnimation(3);
				}
				else
				{
					aniPlay.SetAnimation(0);
				}
			}
			else
			{
				BF2TableElementStage lastMainStage = null;
				BF2TableFolder tableFolder = BF2Table.shared.GetFolder(TABLE_ELEMENT_TYPE.BF_STAGE, 30101);
				foreach(BF2TableElementStage tableStage in tableFolder.GetElements())
				{
					if(tableStage.isMinigameMap())	continue;
					
					if(tableStage.IsCanPlay_PrevStageCheck())
					{
						lastMainStage = tableStage;
					}
				}
				
				if(lastMainStage == selectedTableElement)
				{
					aniPlay.SetAnimation(3);
				}
				else
				{
					aniPlay.SetAnimation(0);
				}
			}
						
			aniPlay.bEndAnimation = false;
			aniPlay.SetMaxLoopCnt(0);
		}
	}
	
	/// <summary>
	/// UnSelect sets selectIndex to -1 before its animation plays, so only a finished select opens
	/// a dialog. Minigames other than photo studio choose detail or lock info from
	/// tableSelectStage.IsCanPlay(false); normal stages open detail for super users or playable
	/// stages, else lock info.
	/// </summary>
	public void PlayEndDelegate(PlayObjectBase obj)
	{
		if(obj == aniWorldMapSelect && selectIndex != -1)
		{
			if(tableSelectedStage.isMinigameMap())
			{
				if( tableSelectedStage.GetMinigameType() == enMINIGAME_TYPE.PHOTO_STUDIO )
				{
					GUIWorldMapSelectDetail_PhotoStudio.shared.Show();
				}
				else if( tableSelectStage.IsCanPlay(false) )
				{
					GUIWorldMapSelectDetail_Minigame.shared.Show();
				}
				else if(GUIWorldMapLockInfos_Minigame.shared != null)
				{
					GUIWorldMapLockInfos_Minigame.shared.Show();
				}
			}
			else if(BF2Global.shared.SuperUser || tableSelectedStage.IsCanPlay())
			{
				if(GUIWorldMapSelectDetail.shared != null)
					GUIWorldMapSelectDetail.shared.Show();
			}
			else if(GUIWorldMapLockInfos.shared != null)
			{
				GUIWorldMapLockInfos.shared.Show();
			}
		}
	}

	/// <summary>
	/// Shows at most one notice per call and passes itself as the confirm callback, so closing one
	/// dialog tries the next: map upgrade, then the one-time first-entry notice for stage
	/// 301010010, then new gifts. Each flag is cleared as its dialog shows, so the chain advances.
	/// Always returns true.
	/// </summary>
	public bool TryWorldMapNoticeDialog()
	{
		if(WorldMapManager.shared.bWorldMapUpgraded)
		{
			GUIGlobalDialog.Create_Confirm(TryWorldMapNoticeDialog).Show(402060020);
			WorldMapManager.shared.bWorldMapUpgraded = false;
		}		
		// 1-1 처음 입성했을 때의 alert
		else if(UserStageInfo.shared.GetStageInfo(301010010).clearCount == 0 &&
				UserStageInfo.shared.GetStageInfo(301010010).failedCount == 0 &&
				!UserStagePlayingData.shared.IsContinuesDataOn(301010010) &&
				MultiplayData.shared.MultiplayActive == false &&
				bNeedCheckFirstEnterWorldMapNotice)
		{
			GUIGlobalDialog.Create_Confirm(TryWorldMapNoticeDialog).Show(402060080);
			bNeedCheckFirstEnterWorldMapNotice = false;
		}
		else if(UserGiftBoxInfo.shared.CheckNewGiftAndNotice(TryWorldMapNoticeDialog))
		{
		}
		return true;
	}

	void FixedUpdate()
	{
		// Setup waits until PlayObjectRoot.prevShared is null; each float then activates after a
		// random delay between 0.1 and 1, and the notice chain starts.
		if(bFirstUpdate && PlayObjectRoot.prevShared == null)
		{
			foreach(AnimationPlay aniPlay in dicStageFloat.Values)
			{
				aniPlay.SetActiavteWithDelay(Random.Range(0.1f, 1f));
			}
			
			TryWorldMapNoticeDialog();
			
			bFirstUpdate = false;
		}
		
		// A preset stage ID is replayed as a touch at the centre of its float. The ID is cleared
		// only when TouchBegin accepts it, so it is retried each fixed step while something blocks
		// it, and stays set if no float matches.
		if(WorldMapManager.preSelectStageID != 0)
		{
			foreach(KeyValuePair<BF2TableElementStage, AnimationPlay> obj in dicStageFloat)
			{
				if(obj.Key.UIID == WorldMapManager.preSelectStageID)
				{
					SERect boundary;
					obj.Value.GetBoundaryRect(out boundary);
					
					BF2Touch touch = new BF2Touch();
					touch.position = BF2Touch.GetLTScreenToTouchPos(boundary.center);
					if(TouchBegin(Vector2.zero, touch))
					{
						WorldMapManager.preSelectStageID = 0;
					}
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Rejects touches while the select animation plays, during its transition, or while a stage is
	/// selected; otherwise the first float in dictionary order whose shape contains the point
	/// handles it.
	/// </summary>
	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		if(aniWorldMapSelect.bEndAnimation == false)
			return false;
		
		// 선택된 스테이지로 넘어갈때는 리턴
		if(PlayObjectTransitionManager.shared.IsContain(aniWorldMapSelect))
		{
			return false;
		}
		
		// 스테이지 선택된 상태에서 다른곳 선택 방지
		if(selectIndex != -1)
			return false;
		
		// 스테이지를 클릭했을 때
		foreach(KeyValuePair<BF2TableElementStage, AnimationPlay> obj in dicStageFloat)
		{
			if(obj.Value.checkCollisionWithPoint(touch.GetLTScreenPositionRate()) != -1)
			{
				BF2Sound.PlayButtonPush();
				
				if(obj.Key.UIID == 301010090)
				{
					UserStagePlayInfo userInfo = UserStageInfo.shared.GetStageInfo(obj.Key.UIID);
					// Remaining seconds become whole hours, at least 1, e.g. 5400 gives 1 and 1800
					// gives 0, shown as 1; the stage is then not selected.
					if(userInfo.GetMinigameRemainingTime() > 0)
					{
						int hourTime = userInfo.GetMinigameRemainingTime() / 60 / 60;
						if(hourTime == 0)
						{
							hourTime = 1;
						}
						GUIGlobalDialog dialog = GUIGlobalDialog.Create_Confirm(null);						
						dialog.Show(409060040).text.textMesh.SetAppendFormatInTable(0, hourTime );
						return true;
					}
				}
				
// Set before the request, because requestSend_GetRanking and ServerEventHandler read it to select
// later.
tableSelectStage = obj.Key;
if(obj.Key.isMinigameMap())
{
RequestIfLogin(requestSend_GetRanking);
}
else
{
	Select(obj.Key);
}

				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// With a connection and one of the four ranked minigame types, it asks for the top ranking and
	/// returns true, leaving Select to ServerEventHandler; otherwise it selects at once and returns
	/// false.
	/// </summary>
	private bool requestSend_GetRanking( bool bConnect )
	{
		if( bConnect )
		{
			if( tableSelectStage.GetMinigameType() == enMINIGAME_TYPE.TREASURE )
			{
				GUIGlobalWaitingServerResponse.Shared().PushResponse( NOTIFY_EVENT_CODE.GET_TOP_RANKING);
				BFProxyServer.shared.Server.GetTopRanking( RANK_MODE.TREASURE);
				return true;
			}
			else if( tableSelectStage.GetMinigameType() == enMINIGAME_TYPE.CASTING )
			{
				GUIGlobalWaitingServerResponse.Shared().PushResponse( NOTIFY_EVENT_CODE.GET_TOP_RANKING);
				BFProxyServer.shared.Server.GetTopRanking( RANK_MODE.CASTING);
				return true;
			}	
			else if( tableSelectStage.GetMinigameType() == enMINIGAME_TYPE.LONGCAST )
			{
				GUIGlobalWaitingServerResponse.Shared().PushResponse( NOTIFY_EVENT_CODE.GET_TOP_RANKING);
				BFProxyServer.shared.Server.GetTopRanking( RANK_MODE.SYTATIA);
				return true;
			}
			else if( tableSelectStage.GetMinigameType() == enMINIGAME_TYPE.SHARK )
			{
				GUIGlobalWaitingServerResponse.Shared().PushResponse( NOTIFY_EVENT_CODE.GET_TOP_RANKING);
				BFProxyServer.shared.Server.GetTopRanking( RANK_MODE.SHARK);
				return true;			
			}
		}
		Select( tableSelectStage );
		return false;
	}
	
	protected override void ServerEventHandler(NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		base.ServerEventHandler (code, retCode, param1, param2);
		
		switch( code )
		{
		case NOTIFY_EVENT_CODE.GET_TOP_RANKING:
			{
				// Handled only while bWaitingResponse is set, and it is cleared at once, so a
				// repeated reply is ignored; Select runs even when the request failed or returned
				// no rows.
				if(bWaitingResponse == false)
					break;
				bWaitingResponse = false;
				
				if(retCode == 0)
				{
					Comm2Prilevik.UserRankingInfo[] infos = (Comm2Prilevik.UserRankingInfo[])param1;
					if( infos.Length > 0 )
					{
						// Long cast scores arrive scaled by 100, e.g. 12345 becomes 123.45; other
						// types are stored unchanged.
						if( tableSelectStage.GetMinigameType() == enMINIGAME_TYPE.LONGCAST )
						{				
							UserStageInfo.shared.GetStageInfo( tableSelectStage.UIID ).minigame_world_bestScore = (float)(infos[0].m_score) / 100.0f;
						}
						else
						{
							UserStageInfo.shared.GetStageInfo( tableSelectStage.UIID ).minigame_world_bestScore = (float)(infos[0].m_score);
						}
						UserStageInfo.shared.GetStageInfo( tableSelectStage.UIID ).minigame_world_bestUser = infos[0].m_nickname;
					}
				}
				Select( tableSelectStage );
				break;
			}
		case NOTIFY_EVENT_CODE.DISCONNECT_FROM_PRILEVIK:
			{
				if(bWaitingResponse)
				{
					GUIGlobalWaitingServerResponse.Shared().PopResponse(NOTIFY_EVENT_CODE.GET_TOP_RANKING);
					Select( tableSelectStage );
				}
				
				bWaitingResponse = false;
				break;
			}
		}
	}
	
	public void Select(BF2TableElementStage tableStage)
	{
		// The index comes from the UIID's last four digits, e.g. 301010090 % 10000 = 90, 90 / 10 -
		// 1 = 8, giving animations 16 and 17. Each stage needs such a pair, so with 16 entries
		// index 8 is out of range and nothing is selected.
		int index = ((int)(tableStage.UIID % 10000) / 10) - 1;
		if(aniWorldMapSelect.GetAnimationData().GetAniInfoCount() / 2 <= index)
		{
			return;
		}
		
		tableSelectedStage = tableStage;
		
		aniWorldMapSelect.SetAnimation(index * 2);
		aniWorldMapSelect.bEndAnimation = false;
		aniWorldMapSelect.SetMaxLoopCnt(1);
		// Dims the select animation and fades every other float to transparent.
		PlayObjectTransitionColor.CreateTransition(aniWorldMapSelect, new Color(0.4f, 0.4f, 0.4f, 1), 1);
		
		selectIndex = index;
		
		foreach(KeyValuePair<BF2TableElementStage, AnimationPlay> pair in dicStageFloat)
		{
			if(tableSelectedStage != pair.Key)
			{
				PlayObjectTransitionColor.CreateTransition((PlayObjectBase)pair.Value, new Color(1, 1, 1, 0), 1);
			}
		}
		
		GUIWorldMapWholeViewBtns.shared.Hide();
	}
	
	/// <summary>
	/// No-op without a selection. Clearing selectIndex before the odd animation ends keeps
	/// PlayEndDelegate from opening a dialog, and touches resume once the animation and colour
	/// transition finish.
	/// </summary>
	public void UnSelect()
	{
		if(selectIndex == -1)
			return;

		aniWorldMapSelect.SetAnimation(selectIndex * 2 + 1);
		aniWorldMapSelect.bEndAnimation = false;
		aniWorldMapSelect.SetMaxLoopCnt(1);
		selectIndex = -1;
		
		foreach(KeyValuePair<BF2TableElementStage, AnimationPlay> pair in dicStageFloat)
		{
			PlayObjectTransitionColor.CreateTransition((PlayObjectBase)pair.Value, new Color(1, 1, 1, 1), 1);
		}
		
		//멀티일 때 보여지면 안됨
		if(MultiplayData.shared.MultiplayActive)
		{
			PlayObjectTransitionColor.CreateTransition((PlayObjectBase)aniWorldMapSelect, aniWorldMapSelect.GetColor(), 1, 0, PlayObjectTransitionEndDelegate_UnSelect);
		}
		else
		{
			PlayObjectTransitionColor.CreateTransition((PlayObjectBase)aniWorldMapSelect, new Color(1, 1, 1, 1), 1, 0, PlayObjectTransitionEndDelegate_UnSelect);
		}
	}
	
	public void PlayObjectTransitionEndDelegate_UnSelect(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		tableSelectedStage = null;
		GUIWorldMapWholeViewBtns.shared.Show();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		shared = null;
		InputControl.shared.DEL_DelegateMethod(301);
	}
}
