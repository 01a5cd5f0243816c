/*
 * Runs the messenger screen: it builds a scrollable list of message containers from the shared
 * message data, lays them out vertically and lets the user scroll, check, delete and open
 * messages. Show creates the single instance and its panels, registers touch and back handlers,
 * and plays an opening scale transition. Touch handlers set drag state (bDrag, fDragSpeed,
 * fScrollDir, bDragEnd), and Update turns that state into inertia, rubber-band return and snapping
 * through Scrolling. The Refresh methods re-stack the containers around the opened one and
 * recompute fScrollMinY, the lowest allowed list offset. Closing reverses the transition, then
 * destroys the panels and the object, whose OnDestroy removes the input handlers.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIMessengerMainFrame : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is non-null only while the messenger object
	/// exists.
	/// </summary>
	public static GUIMessengerMainFrame shared = null;

	private SpritePlay sprScrollMaskTop;
	private SpritePlay sprScrollMaskBottom;
	/// <summary>
	/// Panel that holds every container; its y position is the scroll offset, with 0 at the top and
	/// fScrollMinY at the bottom.
	/// </summary>
	private PlayObjectPanel listRootObjectPanel;

	List<GUIMessengerMainFrameScrollContainer> listMessengerContainers = new List<GUIMessengerMainFrameScrollContainer>();

	private float fScrollListContainerViewCount = 6f;
	private float fListX = 32f;
	/// <summary>
	/// The visible list band runs from fViewMinY to fViewMaxY in screen pixels; the masks cover the
	/// screen outside it and touches outside it do not start a drag.
	/// </summary>
	private float fViewMinY = 126;
	private float fViewMaxY = 550;
	/// <summary>
	/// Snap step for the scroll offset after a drag, and the margin above the band before a
	/// container is hidden.
	/// </summary>
	private float fYGap = 68;

	private AnimationPlay aniBackgroundImage;
	private SpritePlay sprMessageDialogWindow;

	private SETextMesh_Play txtDialogName;
	private SETextMesh_Play txtMessageNotice;

	private SpritePlay sprDeleteMessageButton;
	private SpritePlay sprExitMessenger;

	/// <summary>
	/// Index into listMessengerContainers of the opened message, or -1 when none is open; every
	/// insert or removal must shift it so it still points at the same container.
	/// </summary>
	private int selectedMessageContentIndex = -1;

	/// <summary>
	/// Set when a tap opens a message so that the next snap in Update is skipped once.
	/// </summary>
	private bool bActivateMessageContent = false;

	private MESSENGER_TYPE currentMessengerType;

	private CloseDialog_End deleCloseDialog_Before = null;
	private CloseDialog_End deleCloseDialog_End = null;

	/// <summary>
	/// Static, so a later Show call can find and reactivate the panel of an existing instance.
	/// </summary>
	public static PlayObjectPanel playObjectRootPanel = null;

	public static GUIMessengerMainFrame Show(
		MESSENGER_TYPE showTab,
		CloseDialog_End deleCloseBefore,
		CloseDialog_End deleClose)
	{
		// When the object already exists, only the root panel is reactivated and the close
		// callbacks replaced; the list is not rebuilt.
		UserMessengerCommunity.shared.MessageTimeCheck();

		GameObject gui_managerObject = GameObject.Find("GUIMessengerMainFrame");
		GUIMessengerMainFrame gui_messengerMainFrame_ptr = null;

		if (gui_managerObject != null)
		{
			gui_messengerMainFrame_ptr = gui_managerObject.GetComponent<GUIMessengerMainFrame>();
			playObjectRootPanel.Active();

			gui_messengerMainFrame_ptr.deleCloseDialog_Before = deleCloseBefore;
			gui_messengerMainFrame_ptr.deleCloseDialog_End = deleClose;

			return gui_messengerMainFrame_ptr;
		}

		gui_managerObject = new GameObject("GUIMessengerMainFrame");
		gui_messengerMainFrame_ptr = gui_managerObject.AddComponent<GUIMessengerMainFrame>();

		// First-time path: the root panel is offset so that the inner panel, placed at minus the
		// screen centre, draws in screen coordinates while the root can scale around the centre.
		playObjectRootPanel = PlayObjectPanel.CreatePanel(BF2Global.shared.GetCurrentGUICustum());
		playObjectRootPanel.SetPosition(-GUIMainMenuCustum.shared.GetWorldPosition() + BF2Screen.center);

		PlayObjectPanel panel = PlayObjectPanel.CreatePanel(playObjectRootPanel);
		panel.SetPosition(-BF2Screen.center);

		// UI 만들기.
		gui_messengerMainFrame_ptr.Init_UIs(panel);

		gui_messengerMainFrame_ptr.currentMessengerType = showTab;

		// scroll용 패널.
		// 같이 scale 된.
		PlayObjectPanel scrollListPanel = PlayObjectPanel.CreatePanel(panel, "playObjectScrollPanel");
		// The scroll panel sits 10 pixels above the top of the visible band.
		scrollListPanel.SetPosition(gui_messengerMainFrame_ptr.fListX, gui_messengerMainFrame_ptr.fViewMinY - 10f);
		scrollListPanel.UpdateAnimationRecursively();

		gui_messengerMainFrame_ptr.listRootObjectPanel = PlayObjectPanel.CreatePanel(scrollListPanel, "listRootObjectPanel");
		gui_messengerMainFrame_ptr.listRootObjectPanel.SetPosition(Vector2.zero);
		gui_messengerMainFrame_ptr.listRootObjectPanel.UpdateAnimationRecursively();

		// Must run after listRootObjectPanel exists, because it creates the containers under it.
		gui_messengerMainFrame_ptr.SetMessengerTab();

		// 터치 등록.
		InputControl.shared.ADD_DelegateMethod(gui_messengerMainFrame_ptr.touchBegin,
			gui_messengerMainFrame_ptr.touchMove, gui_messengerMainFrame_ptr.touchEnd, -59995);
		// Touch and back handlers share priority -59995, which OnDestroy uses to remove them; the
		// always-true touch handler uses -59994.
		InputControl.shared.ADD_DelegateMethod_BackPressed(gui_messengerMainFrame_ptr.BackPressed, -59995);
		InputControl.shared.ADD_DelegateMethod(gui_messengerMainFrame_ptr.touchMessengerInputMax, null, null, -59994);
		
		gui_messengerMainFrame_ptr.deleCloseDialog_Before = deleCloseBefore;
		gui_messengerMainFrame_ptr.deleCloseDialog_End = deleClose;

		// transition 실행
		playObjectRootPanel.SetScale(0);
		playObjectRootPanel.UpdateAnimationRecursively();
		PlayObjectTransitionScale.CreateTransition( playObjectRootPanel, Vector2.one, 1f, -1000,
			gui_messengerMainFrame_ptr.TransitionEndDelegate_Open );

		return gui_messengerMainFrame_ptr;
	}

	void Awake()
	{
		shared = this;
	}

	/// <summary>
	/// Returns false while the messenger is hidden so the back press is not consumed, and swallows
	/// it during a transition so the exit cannot start twice.
	/// </summary>
	bool BackPressed()
	{
		if (playObjectRootPanel.IsActive() == false)
			return false;

		// 트랜지션 중이면.
		if (PlayObjectTransitionManager.shared.IsContain(playObjectRootPanel) == true)
			return true;

		this.ProcessPush_ExitButton();

		return true;
	}
	
	/// <summary>
	/// Hides the stage map only once the messenger fully covers the screen; ProcessPush_ExitButton
	/// shows it again before closing.
	/// </summary>
	void TransitionEndDelegate_Open( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		BF2Stage.shared.GetCurrentMap().stageTransform.gameObject.SetActive(false);
	}

	void Init_UIs(PlayObjectBase parentBase)
	{
		// 배경
		aniBackgroundImage = AnimationPlay.CreateAnimationPlay(parentBase, BF2FilePath.UI + "RANKING/RANKING.ANI", 0);
		aniBackgroundImage.SetPosition(BF2Screen.center);

		// 창
		sprMessageDialogWindow = SpritePlay.CreateSpritePlay(parentBase, BF2FilePath.MESSENGER + "MESSENGER.ISP", 28);
		sprMessageDialogWindow.SetPosition(480, 340f);

		txtDialogName = SETextMesh_Play.CreateTextMeshPlay(parentBase, 411040010);
		txtDialogName.SetLeftCenterAlignment();
		txtDialogName.SetPosition(84, 60);

		sprDeleteMessageButton = GUIHelperClass.CreateButton(sprMessageDialogWindow, enGUI_GLOBAL_DIALOG_BTN.NO, 411010010);
		sprDeleteMessageButton.SetPosition(-354f, 262f);
		sprDeleteMessageButton.SetScale(0.8f);

		sprExitMessenger = SpritePlay.CreateSpritePlay( sprMessageDialogWindow,
			BF2FilePath.BUTTON + "UI_BACK_BUTTON.ISP", 0);
		sprExitMessenger.SetPosition( 382f, -282f);

		// 룰링이 보일 마스크.
		sprScrollMaskTop = SpritePlay.CreateMask(parentBase);
		sprScrollMaskTop.SetWorldPosition(0f, 0f);
		sprScrollMaskTop.SetScalePixel(960f, fViewMinY);

		sprScrollMaskBottom = SpritePlay.CreateMask(parentBase);
		sprScrollMaskBottom.SetWorldPosition(0f, fViewMaxY);
		sprScrollMaskBottom.SetScalePixel(960f, 146f);
	}

	public void SetMessengerTab()
	{
		// Rebuilds the list from scratch, so any previous containers and their objects are
		// destroyed first.
		listRootObjectPanel.GetPlayObjectManager().DestroyAllObject(false);
		listMessengerContainers.Clear();

		GUIMessengerMainFrameScrollContainer scrollContainer = null;

		float fTestY = 0f;

		SERect boundaryRect;

		int realSetListCount = 0;
		for (int i = 0; i < UserMessengerCommunity.shared.listMessageData.Count; i++)
		{
			scrollContainer = new GUIMessengerMainFrameScrollContainer(listRootObjectPanel,
				UserMessengerCommunity.shared.listMessageData[i]);
			listMessengerContainers.Add(scrollContainer);

			listMessengerContainers[realSetListCount].SetZTest();

			listMessengerContainers[realSetListCount].parentObjectPanel.UpdateAnimationRecursively();

			UpdateSetActiveList(listMessengerContainers[realSetListCount]);

			// The total height gathered here sets the scroll range; positions are then assigned by
			// RefreshMessengerList.
			listMessengerContainers[realSetListCount].GetBoundaryRectActivateOnly(out boundaryRect);
			fTestY += boundaryRect.height;
			fTestY += 10f;

			realSetListCount++;
		}

		if (listMessengerContainers.Count > 0)
		{
			fTestY -= 10f;
			// fScrollMinY is minus (heights plus 10-pixel gaps between items, less the 424-pixel
			// band, plus half the first item). For example, ten 58-pixel items give 580 + 90 - 424
			// + 29 = 275, so the list may scroll up to -275.
			fTestY -= (fViewMaxY - fViewMinY);
			listMessengerContainers[0].GetBoundaryRectActivateOnly(out boundaryRect);
			fTestY += boundaryRect.height / 2;
			fScrollMinY = -fTestY;
		}

		RefreshMessengerList();
	}

	/// <summary>
	/// New messages go to the top; the selected index is shifted by one so it keeps pointing at the
	/// opened container.
	/// </summary>
	public void AddMessengerContainer(UserMessengerData userData)
	{
		listMessengerContainers.Insert(0, new GUIMessengerMainFrameScrollContainer(listRootObjectPanel, userData));
		if (selectedMessageContentIndex >= 0)
			selectedMessageContentIndex++;
		RefreshMessengerList();

	}

	/// <summary>
	/// Layout direction returned by ActivateMessageContent when a message opens; reused on later
	/// relayouts until another message opens.
	/// </summary>
	SCROLL_SORT_TYPE checkedMessengerListSort = SCROLL_SORT_TYPE.FRONT;

	// 하단의 컨텐츠가 확장되면서 자리 다시 맞추는 계산이라.
	void RefreshMessengerListCheck(SCROLL_SORT_TYPE type)
	{
		if (type == SCROLL_SORT_TYPE.REVERSE)
			RefreshMessengerList_Reverse();
		else if (type == SCROLL_SORT_TYPE.FRONT)
			RefreshMessengerList();
		else
			RefreshMessengerList_Begin();
	}

	/// <summary>
	/// Stacks containers downward from container 0 at the origin, each placed from the position of
	/// the one before it.
	/// </summary>
	void RefreshMessengerList()
	{
		float fTestY = 0f;

		SERect boundaryRect;

		for (int i = 0; i < listMessengerContainers.Count; i++)
		{
			// 상단이 아니면.
			if (i != 0)
			{
				// The container right after the opened one is pushed down by the height of the
				// expanded balloon sprite plus half its own height, making room for the opened
				// content.
				if (i - 1 == selectedMessageContentIndex)
				{
					float fBalloonHeight = GUIMessengerMainFrameScrollContainer.sprActivateBalloon[2].GetScalePixel().y;
					float fTop = listMessengerContainers[i - 1].parentObjectPanel.GetPosition().y;
					SERect rectBound;
					listMessengerContainers[i].GetBoundaryRectActivateOnly(out rectBound);

					listMessengerContainers[i].parentObjectPanel.SetPosition(0, fTop + fBalloonHeight + rectBound.height / 2);
					listMessengerContainers[i].parentObjectPanel.UpdateAnimationRecursively();
				}
				else
				{
					float fTop = listMessengerContainers[i - 1].parentObjectPanel.GetPosition().y;

					SERect rectBound;
					listMessengerContainers[i - 1].GetBoundaryRectActivateOnly(out rectBound);
					// Otherwise placement is handed to SetContainerPosition using the previous
					// container's position and height; false selects the downward direction.
					listMessengerContainers[i].SetContainerPosition(fTop, rectBound.height, false);
				}

			}
			else
			{
				if (i == 0)
				{
					listMessengerContainers[0].parentObjectPanel.SetPosition(Vector2.zero);
					listMessengerContainers[0].parentObjectPanel.UpdateAnimationRecursively();
				}
			}

			listMessengerContainers[i].GetBoundaryRectActivateOnly(out boundaryRect);
			fTestY += boundaryRect.height;
			fTestY += 10f;

			UpdateSetActiveList(listMessengerContainers[i]);
		}

		if (listMessengerContainers.Count > 0)
		{
			fTestY -= 10f;
			fTestY -= (fViewMaxY - fViewMinY);
			listMessengerContainers[0].GetBoundaryRectActivateOnly(out boundaryRect);
			fTestY += boundaryRect.height / 2;
			fScrollMinY = -fTestY;
		}
	}

	/// <summary>
	/// Mirror of RefreshMessengerList: the last container keeps its position and each earlier one
	/// is placed above the next, so growth of the opened content pushes the items above it upward.
	/// </summary>
	void RefreshMessengerList_Reverse()
	{
		float fTestY = 0f;

		SERect boundaryRect;

		for (int i = listMessengerContainers.Count - 1; i >= 0; i--)
		{
			// 상단이 아니면.
			if (i != listMessengerContainers.Count - 1)
			{
				if (i + 1 == selectedMessageContentIndex)
				{
					float fBalloonHeight = GUIMessengerMainFrameScrollContainer.sprActivateBalloon[2].GetScalePixel().y;
					float fTop = listMessengerContainers[i + 1].parentObjectPanel.GetPosition().y;
					SERect rectBound;
					listMessengerContainers[i].GetBoundaryRectActivateOnly(out rectBound);

					// Same offset as the downward case, negated so the container moves up.
					listMessengerContainers[i].parentObjectPanel.SetPosition(0, fTop + (fBalloonHeight + rectBound.height / 2) * -1f);
					listMessengerContainers[i].parentObjectPanel.UpdateAnimationRecursively();
				}
				else
				{
					float fTop = listMessengerContainers[i + 1].parentObjectPanel.GetPosition().y;

					SERect rectBound;
					listMessengerContainers[i + 1].GetBoundaryRectActivateOnly(out rectBound);
					listMessengerContainers[i].SetContainerPosition(fTop, rectBound.height, true);
				}
			}

			listMessengerContainers[i].GetBoundaryRectActivateOnly(out boundaryRect);
			fTestY += boundaryRect.height;
			fTestY += 10f;

			UpdateSetActiveList(listMessengerContainers[i]);
		}

		if (listMessengerContainers.Count > 0)
		{
			fTestY -= 10f;
			fTestY -= (fViewMaxY - fViewMinY);
			listMessengerContainers[0].GetBoundaryRectActivateOnly(out boundaryRect);
			fTestY += boundaryRect.height / 2;
			// The scroll range is computed the same way as in the downward layout.
			fScrollMinY = -fTestY;
		}
	}

	/// <summary>
	/// With nothing opened, the list is simply shown again; otherwise the shared activation panel
	/// is moved to the end of the list's parent manager and the list itself is hidden while the
	/// opened content is displayed.
	/// </summary>
	void RefreshMessengerList_Begin()
	{
		if (selectedMessageContentIndex < 0)
		{
			listRootObjectPanel.Active();
		}
		else
		{
			GUIMessengerMainFrameScrollContainer.playobjectActivatePanel.Detach();
			listRootObjectPanel.parentPlayObject.playObjectManager.InsertToLast(GUIMessengerMainFrameScrollContainer.playobjectActivatePanel);

			GUIMessengerMainFrameScrollContainer.playobjectActivatePanel.UpdateAnimationRecursively();

			listRootObjectPanel.InActive();

			GUIMessengerMainFrameScrollContainer.SetActivateContainer_Begin();
		}
	}

	/// <summary>
	/// Deletes the first container whose message has this local serial number; if none matches,
	/// nothing happens.
	/// </summary>
	public void DeleteMessageContainer(ulong local_sn)
	{
		for (int i = 0; i < listMessengerContainers.Count; i++)
		{
			if (listMessengerContainers[i].messageTypeBase.local_sn == local_sn)
			{
				DeleteMessageContainer(i);

				return;
			}
		}
	}

	/// <summary>
	/// Any opened message is closed before the removal, so selectedMessageContentIndex is reset
	/// rather than shifted. The data entry is removed and saved locally as well as the container
	/// destroyed.
	/// </summary>
	public void DeleteMessageContainer(int index)
	{
		UserMessengerCommunity.shared.RemoveWithLocalSN(listMessengerContainers[index].messageTypeBase.local_sn);

		if (selectedMessageContentIndex >= 0)
		{
			listMessengerContainers[selectedMessageContentIndex].CloseActivateMessageContent();
			selectedMessageContentIndex = -1;

			RefreshMessengerListCheck(checkedMessengerListSort);

			listRootObjectPanel.UpdateAnimationRecursively();
		}

		listMessengerContainers[index].parentObjectPanel.Destroy();
		listMessengerContainers.RemoveAt(index);

		RefreshMessengerList();

		UserMessengerCommunity.shared.SaveToLocal();
	}

	// 터치 방식.
	bool MessengerCheckButtons(BF2Touch touch)
	{
		// The delete button is tested before the exit button; a touch on neither returns false so
		// other handling can continue.
		if (sprDeleteMessageButton.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
		{
			return ProcessPush_DeleteMessageButton();
		}

		if (sprExitMessenger.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
		{
			return ProcessPush_ExitButton();
		}

		return false;
	}

	/// <summary>
	/// Returns true even when nothing is checked, so the tap is consumed without opening the
	/// confirmation dialog.
	/// </summary>
	bool ProcessPush_DeleteMessageButton()
	{
		BF2Sound.PlayButtonPush();

		// 하나도 체크한 거 없으면 일단 리턴.
		bool bChecked = false;
		for (int i = listMessengerContainers.Count - 1; i >= 0; i--)
		{
			if (listMessengerContainers[i].sprCheckBtn_Mark.IsActive() == true)
			{
				bChecked = true;
				break;
			}
		}

		if (bChecked == false)
			return true;

		GUIGlobalDialog.Create_YesNo(ProcessPush_DeleteMessageButtonOK, null).Show(411070010);

		return true;
	}

	bool ProcessPush_DeleteMessageButtonOK()
	{
		// Walks backward so RemoveAt does not shift the indices still to be visited.
		for (int i = listMessengerContainers.Count - 1; i >= 0; i--)
		{
			if (listMessengerContainers[i].sprCheckBtn_Mark.IsActive() == true)
			{
				if (i == selectedMessageContentIndex)
				{
					listMessengerContainers[i].CloseActivateMessageContent();

					selectedMessageContentIndex = -1;

					RefreshMessengerListCheck(checkedMessengerListSort);

					listRootObjectPanel.UpdateAnimationRecursively();
				}
				else if (i < selectedMessageContentIndex)
				{
					selectedMessageContentIndex--;
				}

				UserMessengerCommunity.shared.RemoveWithLocalSN(listMessengerContainers[i].messageTypeBase.local_sn);

				listMessengerContainers[i].parentObjectPanel.Destroy();
				listMessengerContainers.RemoveAt(i);
			}
		}

		RefreshMessengerList();

		return true;
	}

	/// <summary>
	/// The close callback before the transition runs at once; the end callback runs only after the
	/// 0.5-second shrink to scale 0 finishes.
	/// </summary>
	bool ProcessPush_ExitButton()
	{
		BF2Sound.PlayButtonPush();

		BF2Stage.shared.GetCurrentMap().stageTransform.gameObject.SetActive(true);

		playObjectRootPanel.SetScale(1f);
		playObjectRootPanel.UpdateAnimationRecursively();
		PlayObjectTransitionScale.CreateTransition( playObjectRootPanel, Vector2.zero, 0.5f, -1000,
			this.TransitionEndDelegate_ExitButton );

		if (deleCloseDialog_Before != null)
			deleCloseDialog_Before();

		return true;
	}

	void TransitionEndDelegate_ExitButton( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
	{
		// Destroying the object triggers OnDestroy, which removes the input handlers; the static
		// panel is nulled so a later Show takes the creation path.
		playObjectRootPanel.Destroy();
		playObjectRootPanel = null;

		Destroy(this.gameObject);

		// 닫을 때 end func
		if (deleCloseDialog_End != null)
			deleCloseDialog_End();
	}

	// 메신저가 켜져있는지 체크 용도.
	public bool touchMessengerInputMax(Vector2 vLTPos, BF2Touch touch)
	{
		return true;
	}

	/// <summary>
	/// Order of checks: hidden (not consumed), mid-transition (consumed), buttons, then an opened
	/// message, then the start of a drag.
	/// </summary>
	public bool touchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		// 보이지 않으면 인풋 false 리턴.
		if (playObjectRootPanel.IsActive() == false)
			return false;

		// 트랜지션 중이면.
		if (PlayObjectTransitionManager.shared.IsContain(playObjectRootPanel) == true)
			return true;

		if (MessengerCheckButtons(touch) == true)
			return true;

		// 선택됨.
		// 닫기버튼.
		if (BF2Math.InRange(selectedMessageContentIndex, 0, listMessengerContainers.Count - 1))
		{
			if (GUIMessengerMainFrameScrollContainer.aniActivateMessageTypeIcon != null &&
				GUIMessengerMainFrameScrollContainer.aniActivateMessageTypeIcon.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
			{
				listMessengerContainers[selectedMessageContentIndex].messageTypeBase.PushMessageIcon();
				BF2Sound.PlayButtonPush();
			}
			else
			{
				listMessengerContainers[selectedMessageContentIndex].CloseActivateMessageContent();
				UserMessengerData userData = UserMessengerCommunity.shared.GetMessengerDataWithLocalSN(
					listMessengerContainers[selectedMessageContentIndex].messageTypeBase.local_sn);

				if (userData != null)
				{
					userData.bRead = true;
					UserMessengerCommunity.shared.SaveToLocal();
				}

				selectedMessageContentIndex = -1;

				RefreshMessengerListCheck(checkedMessengerListSort);

				BF2Sound.PlayButtonPush();
			}

			return true;
		}

		// 기존에 진행중인 스크롤이 아직 남아있으면 예외 처리.
		if (bDrag == true && fingerID != touch.fingerId)
			return true;

		fingerID = touch.fingerId;

		float fRateY = touch.GetLTScreenPositionRate().y;
		// A drag starts only inside the visible band, 126 to 550 pixels from the top.
		if (fViewMinY <= fRateY && fRateY <= fViewMaxY)
		{
			vStartPos = touch.GetLTScreenPositionRate();
			vDragPrev = vStartPos;
			fDragSpeed = 0f;
			bDrag = true;

			return true;
		}

		return false;
	}

	/// <summary>
	/// Scrolls by the finger's vertical movement since the last event; that movement also becomes
	/// the current speed and its sign becomes fScrollDir.
	/// </summary>
	public void touchMove(Vector2 vLTPos, BF2Touch touch)
	{
		if (fingerID != touch.fingerId)
			return;

		if (bDrag == true)
		{
			Scrolling((touch.GetLTScreenPositionRate() - vDragPrev).y);
			fDragSpeed = (touch.GetLTScreenPositionRate() - vDragPrev).y;
			vDragPrev = touch.GetLTScreenPositionRate();

			if (fDragSpeed != 0) fScrollDir = fDragSpeed / Mathf.Abs(fDragSpeed);
		}
	}

	public void touchEnd(Vector2 vLTPos, BF2Touch touch)
	{
		if (fingerID != touch.fingerId)
			return;

		if (bDrag == true)
		{
			// Total movement within 15 pixels counts as a tap on a container rather than a drag.
			float fGap = (vStartPos - vDragPrev).y;
			if (BF2Math.InRange(fGap, -Mathf.Abs(15f), Mathf.Abs(15f)) == true)
			{
				// 터치.
				for (int i = 0; i < listMessengerContainers.Count; i++)
				{
					if (listMessengerContainers[i].sprCheckBtn.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()) ||
					    listMessengerContainers[i].messageTypeBase.messageUserName.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
					{
						// 프리젠트는 일딴 삭제 안되게.
						if (listMessengerContainers[i].messageTypeBase.messageType == MESSENGER_MESSAGETYPE.PRESENT)
						{
							break;
						}

						listMessengerContainers[i].sprCheckBtn_Mark.SwitchActive();
						BF2Sound.PlayButtonPush();

						break;
					}

					if (listMessengerContainers[i].messageTypeBase.sprMessageBalloon[2].checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
					{
						// scroll block index check.
						SERect rectScrollMask;
						sprScrollMaskTop.GetBoundaryRect(out rectScrollMask);

						SERect rectScroll;
						listMessengerContainers[i].messageTypeBase.sprMessageBalloon[1].GetBoundaryRect(out rectScroll);

						// A balloon partly under the top mask is scrolled one step into view
						// instead of opened; the same check runs for the bottom mask in the other
						// direction.
						if (rectScrollMask.IntersectionRect(rectScroll) == true)
						{
							MoveContainerScroll(1);
							break;
						}

						sprScrollMaskBottom.GetBoundaryRect(out rectScrollMask);

						listMessengerContainers[i].messageTypeBase.sprMessageBalloon[3].GetBoundaryRect(out rectScroll);

						if (rectScrollMask.IntersectionRect(rectScroll) == true)
						{
							MoveContainerScroll(-1);
							break;
						}

						// activate message content.
						checkedMessengerListSort =
							listMessengerContainers[i].ActivateMessageContent(listRootObjectPanel,
								listMessengerContainers[i].messageTypeBase.messageType, fViewMinY, fViewMaxY);
						selectedMessageContentIndex = i;
						bActivateMessageContent = true;

						RefreshMessengerListCheck(checkedMessengerListSort);

						BF2Sound.PlayButtonPush();

						break;
					}
				}
			}
			else
			{
				// 드래그 
				float fLastGap = (touch.GetLTScreenPositionRate() - vDragPrev).y;
				// For a drag, the fling speed is the larger of the last movement and the tracked
				// speed in the same direction, then capped at 10. For example, a speed of 4 and a
				// last movement of 14 give 14, which is capped to 10.
				if (fLastGap < 0)
				{
					fDragSpeed = Mathf.Min(fDragSpeed, fLastGap);
				}
				else
				{
					fDragSpeed = Mathf.Max(fDragSpeed, fLastGap);
				}

				if (Mathf.Abs(fDragSpeed) > 10)
				{
					fDragSpeed = fDragSpeed / Mathf.Abs(fDragSpeed) * 10;
				}

				if (fDragSpeed != 0) fScrollDir = fDragSpeed / Mathf.Abs(fDragSpeed);
			}

			bDrag = false;
			bDragEnd = true;
		}
	}

	/// <summary>
	/// Starts an inertia scroll of 5 pixels per frame in the given direction, with +1 moving the
	/// list down; the 1-pixel nudge is applied at once.
	/// </summary>
	void MoveContainerScroll(int scrollContainerBlockCount)
	{
		bDragEnd = true;

		fScrollDir = scrollContainerBlockCount;
		fDragSpeed = 5f * scrollContainerBlockCount;

		listRootObjectPanel.SetPosition(listRootObjectPanel.GetPosition().x,
			listRootObjectPanel.GetPosition().y + 1f * scrollContainerBlockCount);
	}

	bool bDrag = false;
	bool bDragEnd = false;

	Vector2 vStartPos = Vector2.zero;
	Vector2 vDragPrev = Vector2.zero;

	float fDragSpeed = 0f;

	float fScrollDir = 0f;

	int fingerID;

	/// <summary>
	/// Does nothing while dragging. Speeds above 3 in either direction scroll and decay by 10 per
	/// second, and stop when Scrolling reports the list is past the 150-pixel overshoot.
	/// </summary>
	void Update()
	{
		if (bDrag == true)
			return;

		if (fDragSpeed > 3)
		{
			fDragSpeed = fDragSpeed - 10 * Time.deltaTime;

			if (Scrolling(fDragSpeed) == true)
			{
				fDragSpeed = 0f;
			}
		}
		else if (fDragSpeed < -3)
		{
			fDragSpeed = fDragSpeed + 10 * Time.deltaTime;

			if (Scrolling(fDragSpeed) == true)
			{
				fDragSpeed = 0f;
			}
		}
		else if (listRootObjectPanel.GetPosition().y > 0)
		{
			// Pulls the list back toward 0 by a frame-rate-scaled fraction of the overshoot. For
			// example, y = 40 at dt = 0.016 gives 6.4, which Scrolling halves inside the overshoot
			// zone, so y becomes 36.8.
			float fYGap = Mathf.Lerp(0f, listRootObjectPanel.GetPosition().y, Time.deltaTime * 10f);
			Scrolling(-fYGap);

			bDragEnd = false;
		}
		else if (listRootObjectPanel.GetPosition().y < fScrollMinY)
		{
			// Same pull-back toward fScrollMinY when the list is past its lower limit.
			float fYGap = listRootObjectPanel.GetPosition().y - fScrollMinY;

			fYGap = Mathf.Lerp(0f, fYGap, Time.deltaTime * 10f);
			Scrolling(-fYGap);

			bDragEnd = false;
		}
		else if (bDragEnd)
		{
			if (bActivateMessageContent == true)
			{
				bDragEnd = false;
				bActivateMessageContent = false;
			}
			else
			{
				// Snaps the offset to a multiple of the 68-pixel field fYGap. For example, y =
				// -150 gives a remainder of 14; with fScrollDir 1, up to 14 pixels per frame are
				// added toward -136.
				int nMod = (int)Mathf.Abs(listRootObjectPanel.GetPosition().y) % (int)fYGap;
				float fMoveGap = 0;
				if (fScrollDir == 1)
				{
					fMoveGap = Mathf.Lerp(0f, nMod, Time.deltaTime * 2f);

					if (fMoveGap > nMod)
					{
						fMoveGap = nMod;
					}

					Scrolling(fMoveGap);
				}
				else
				{
					fMoveGap = Mathf.Lerp(0f, this.fYGap - nMod, Time.deltaTime * 2f);

					if (fMoveGap > nMod)
					{
						fMoveGap = nMod;
					}

					Scrolling(-fMoveGap);
				}

				// Snapping ends once less than one pixel is left.
				if (nMod < 1)
				{
					bDragEnd = false;
				}
			}
		}

		if (Mathf.Abs(fDragSpeed) < 1)
		{
			fDragSpeed = 0;
		}
	}

	float fScrollMinY = 0;

	/// <summary>
	/// Returns true only when the move would pass 150 pixels beyond either limit; there only 10% of
	/// the move is applied, and between a limit and 150 beyond it only half.
	/// </summary>
	bool Scrolling(float fPos)
	{
		Vector2 vPos = listRootObjectPanel.GetPosition();

		float fResultPosY = vPos.y + fPos;

		bool bWindowOver = false;

		if (fResultPosY > 150f)
		{
			fResultPosY = vPos.y + fPos * 0.1f;
			bWindowOver = true;
		}
		else if (fResultPosY > 0f)
		{
			fResultPosY = vPos.y + fPos * 0.5f;
		}

		if (fResultPosY < fScrollMinY - 150f)
		{
			fResultPosY = vPos.y + fPos * 0.1f;
			bWindowOver = true;
		}
		else if (fResultPosY < fScrollMinY)
		{
			fResultPosY = vPos.y + fPos * 0.5f;
		}

		listRootObjectPanel.SetPosition(vPos.x, fResultPosY);

		// The matrix is refreshed before UpdateList, which reads it to place each container.
		listRootObjectPanel.UpdateAniMatrix();

		UpdateList();

		listRootObjectPanel.UpdateAnimationRecursively();

		return bWindowOver;
	}

	void UpdateList()
	{
		// The visible band is scaled around the screen centre by the list's current matrix scale,
		// so culling stays correct while the opening or closing transition scales the panel.
		float fTop = BF2Screen.center.y + (fViewMinY - BF2Screen.center.y) * listRootObjectPanel.aniMatrix._11;
		float fBottom = BF2Screen.center.y + (fViewMaxY - BF2Screen.center.y) * listRootObjectPanel.aniMatrix._11;

		Vector2 vPos;
		foreach (GUIMessengerMainFrameScrollContainer scrollContainer in listMessengerContainers)
		{
			vPos = (scrollContainer.parentObjectPanel.localMatrix * listRootObjectPanel.aniMatrix).MultiplyVector2(Vector2.zero);

			// Containers are hidden when their origin is 68 pixels or more above the band or at or
			// below its bottom, and shown otherwise.
			if (vPos.y <= fTop - fYGap)
			{
				scrollContainer.parentObjectPanel.gameObject.SetActive(false);
			}
			else if (vPos.y >= fBottom)
			{
				scrollContainer.parentObjectPanel.gameObject.SetActive(false);
			}
			else
			{
				scrollContainer.parentObjectPanel.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Same culling for one container against the unscaled band; used while the list is first built
	/// and re-stacked.
	/// </summary>
	void UpdateSetActiveList(GUIMessengerMainFrameScrollContainer container)
	{
		Vector2 vPos;
		vPos = (container.parentObjectPanel.localMatrix * listRootObjectPanel.aniMatrix).MultiplyVector2(Vector2.zero);

		if (vPos.y <= fViewMinY - fYGap)
		{
			container.parentObjectPanel.gameObject.SetActive(false);
		}
		else if (vPos.y >= fViewMaxY)
		{
			container.parentObjectPanel.gameObject.SetActive(false);
		}
		else
		{
			container.parentObjectPanel.gameObject.SetActive(true);
		}
	}

	void OnDestroy()
	{
		shared = null;

		// Removes the handlers by the priorities used in Show.
		InputControl.shared.DEL_DelegateMethod(-59995);
		InputControl.shared.DEL_DelegateMethod_BackPressed(-59995);
		InputControl.shared.DEL_DelegateMethod(-59994);
	}
}
