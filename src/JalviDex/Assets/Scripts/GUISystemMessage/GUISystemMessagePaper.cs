/*
 * Shows the user's notices as a popup that scales open and closed. Show marks the notices read,
 * runs the message time check, and either reuses an existing "PaperGO" object or creates one.
 * Adding the component runs Awake, which builds the root panel, the window and a vertical
 * GUIScroll with one GUISystemMessagePaperScrollContainer per notice, then scales the panel from
 * zero to one. Exit or back scales it to zero, then calls the close delegate and destroys the
 * panel and the GameObject, whose OnDestroy unregisters input. Each container switches between a
 * collapsed one-line title and an expanded title, body and optional date laid out to fit the
 * scroll area.
 */
using UnityEngine;
using System;
using System.Text;

/// <en>
/// GUIを生成してからコールして下さい
/// </en>
public class GUISystemMessagePaper : MonoBehaviour
{
	/// <summary>
	/// Root of all UI here, parented to the current GUI custum and moved back to the screen centre
	/// on every FixedUpdate.
	/// </summary>
	protected PlayObjectPanel		playObjectRootPanel;
	protected AnimationPlay			aniPopupElectra;
	
	protected SpritePlay			exitMessagePaperButton;
	
	protected SETextMesh_Play		txtDialogName;
	
	/// <summary>
	/// Created in Init_ScrollSetting; Update, OpenStartMessage and OnDestroy all expect it to
	/// exist.
	/// </summary>
	protected GUIScroll<GUISystemMessagePaperScrollContainer>	listSystemMessageScroll;
	
	/// <summary>
	/// Invoked at close; Show replaces it, while AddCloseDelegateDialogEnd chains onto it.
	/// </summary>
	protected CloseDialog_End		deleCloseDialog_End;
	
	/// <summary>
	/// Becomes true only when the opening scale transition finishes; until then BackPressed closes
	/// nothing.
	/// </summary>
	private bool					bOpendMessagePaper;
	// Extension Start ================================================
	public AnimationPlay GetAniPopupElectra()
	{
		return aniPopupElectra;
	}
	// Extension End ==================================================
	/// <en>
	/// ダイアログが閉じられたら呼ばれる関数を追加で登録する
	/// </en>
	public void AddCloseDelegateDialogEnd(CloseDialog_End deleDialogEnd)
	{
		deleCloseDialog_End += deleDialogEnd;
	}
	/// <en>
	/// UIが生成されます
	/// </en>
	public static GUISystemMessagePaper Show(CloseDialog_End deleDialogEnd)
	{
		// Notices are marked read and time-checked on every call, even when an existing paper is
		// returned.
		UserNoticeDataInfo.shared.SetReadNoticeData();
		UserNoticeDataInfo.shared.MessageTimeCheck();
		GameObject goGUISystemMessagePaperAlready = GameObject.Find("PaperGO");
		GUISystemMessagePaper										guiSystemMessagePaper = null;
		// A second Show finds the paper by name, replaces its close delegate rather than adding to
		// it, and returns it without rebuilding any UI.
		if (goGUISystemMessagePaperAlready != null)
		{
			guiSystemMessagePaper = goGUISystemMessagePaperAlready.GetComponent<GUISystemMessagePaper>();
			guiSystemMessagePaper.deleCloseDialog_End = deleDialogEnd;
			return guiSystemMessagePaper;
		}
		
		goGUISystemMessagePaperAlready = new GameObject("PaperGO");
		
		// AddComponent runs Awake at once, so the UI is built before the delegate is assigned; the
		// delegate is only used at close.
		guiSystemMessagePaper = goGUISystemMessagePaperAlready.AddComponent<GUISystemMessagePaper>();
		guiSystemMessagePaper.deleCloseDialog_End = deleDialogEnd;
		
		return guiSystemMessagePaper;
	}
	/// <en>
	/// 終了
	/// </en>
	protected bool BackPressed()
	{
		// Before the open transition ends, the back press is swallowed; returning true in both
		// paths marks it handled.
		if (bOpendMessagePaper == false)
		{
			return true;
		}
		
		// Same closing path as PushExit, but without the sound.
		PlayObjectTransitionScale.CreateTransition(playObjectRootPanel, Vector2.zero, 1, -1000, deleCloseSystemMessagePaper);
		
		return true;
	}
	protected virtual void Awake()
	{
		playObjectRootPanel = PlayObjectPanel.CreatePanel(BF2Global.shared.GetCurrentGUICustum());
		playObjectRootPanel.SetWorldPosition(BF2Screen.center);
		
		// The scroll is created inside Init_UIs, so this order lets OpenStartMessage use it.
		Init_UIs();
		OpenStartMessage();
		
		// The scale is set to zero and pushed through the animation tree before the first frame,
		// then the transition grows it to one and deleOpenSystemMessagePaper sets the open flag.
		playObjectRootPanel.SetScale(Vector2.zero);
		playObjectRootPanel.UpdateAnimationRecursively();
		
		PlayObjectTransitionScale.CreateTransition(playObjectRootPanel, Vector2.one, 1, -1000, deleOpenSystemMessagePaper);
	}
	void Start()
	{
		// Handlers use key -39998, and OnDestroy removes the same key.
		InputControl.shared.ADD_DelegateMethod(touchBegin, null, null, -39998);
		InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed, -39998);
	}
	void FixedUpdate()
	{
		playObjectRootPanel.SetWorldPosition(BF2Screen.center);
	}
	void Update()
	{
		listSystemMessageScroll.UpdateScroll();
	}
	protected void Init_UIs()
	{
		PlayObjectPanel	bgPanel = PlayObjectPanel.CreatePanel(playObjectRootPanel);
		// Offsetting by minus the centre cancels the root's centring, so children of this panel
		// are placed in screen coordinates.
		bgPanel.SetPosition(-BF2Screen.center);
		
		aniPopupElectra = AnimationPlay.CreateAnimationPlay(bgPanel, BF2FilePath.UI + "UI_NEWS_SCROLL.ANI", 1);
		aniPopupElectra.SetPosition(480, 320);
		SESoundManager.shared.PlayClip(enSoundType.ETC, 6);
		txtDialogName = SETextMesh_Play.CreateTextMeshPlay(bgPanel, 411020070);				// 공지사항
		txtDialogName.SetLeftUpAlignment();
		txtDialogName.SetPosition(180, 152);
		
		exitMessagePaperButton = SpritePlay.CreateSpritePlay(bgPanel, BF2FilePath.UI + "UI_NEWS_SCROLL.ISP", 7);				// 메일 종료 버튼
		exitMessagePaperButton.SetPosition(818, 88);
		exitMessagePaperButton.SetScale(0.8f);
		
		Init_ScrollSetting(bgPanel);
	}
	protected void OpenStartMessage()
	{
		listSystemMessageScroll.OpenTheBeginMessage();
	}
	protected virtual void Init_ScrollSetting(PlayObjectBase parentBase)
	{
		// Overridable; any override must assign listSystemMessageScroll, because Update,
		// OpenStartMessage and OnDestroy use it.
		listSystemMessageScroll = GUIScroll<GUISystemMessagePaperScrollContainer>.Create(parentBase, SCROLL_TYPE.VERTICAL,
		                                                      182.0f, 632.0f, 200.0f, 484.0f, 30.0f, 8, 15.0f, 0,
		                                                      Vector2.zero, new Vector2(960.0f, 200.0f), new Vector2(0.0f, 484.0f), new Vector2(960.0f, 156.0f));
		// Touches are routed to deleProcessButtons and deleProcessScrollInButtons; the other three
		// slots are left null.
		listSystemMessageScroll.SetDelegateMethod(deleProcessButtons, deleProcessScrollInButtons, null, null, null);
		for (int i = 0; i < UserNoticeDataInfo.shared.ListUserNoticeData.Count; i++)
		{
			UserNoticeData		userNoticeData = UserNoticeDataInfo.shared.ListUserNoticeData[i];
			// Each notice becomes one container at list index i with a wrap width of 450, and is
			// flagged read right away.
			listSystemMessageScroll.AddItem(new GUISystemMessagePaperScrollContainer(listSystemMessageScroll.listRootObjectPanel, userNoticeData.contentID, userNoticeData.contentTitleID, 
			                                                                         userNoticeData.content, userNoticeData.contentTitle, userNoticeData.dateTimeTick, 
			                                                                         450), i);
			
			// 읽은 메일 처리
			UserNoticeDataInfo.shared.ListUserNoticeData[i].bRead = true;
		}
		// Scroll limits and layout are computed only after all items have been added.
		listSystemMessageScroll.CalculateScrollMinimumY();
		listSystemMessageScroll.RefreshScrollList();
		
		// Persists the read flags set in the loop above.
		UserNoticeDataInfo.shared.SaveToLocal();
	}
	/**
		\return
			true : 처리됨
			false : 처리되지 않음
	 */
	public bool deleProcessButtons(BF2Touch touch)
	{
		// When InActivateContainerMessageCheck is true, the touch is consumed here and closes the
		// paper only if it hits the exit button; otherwise it is reported as unhandled.
		if (listSystemMessageScroll.InActivateContainerMessageCheck())
		{
			if (exitMessagePaperButton.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
			{
				PushExit();
			}
			
			return true;
		}
		
		return false;
	}
	public virtual void deleProcessScrollInButtons(BF2Touch touch)
	{
		// iActiveIndex is -1 when nothing was activated. The loop only checks that the index is
		// below the notice count: with 3 notices, index 1 matches at i = 1 and sets the active
		// state, while index 5 matches nothing.
		int iActiveIndex = listSystemMessageScroll.ActivateContainerMessage(touch.GetLTScreenPositionRate());
		
		int iCountValue = -1;
		if (iActiveIndex > -1)
		{
			if (UserNoticeDataInfo.shared.ListUserNoticeData.Count > 0)
			{
				for (int i = 0 ; i < UserNoticeDataInfo.shared.ListUserNoticeData.Count ; ++i)
				{
					iCountValue++;
					if (iActiveIndex == iCountValue)
					{
						listSystemMessageScroll.SetbActivateContainerState(true);
						
						break;
					}
				}
			}
		}
		
	}
	/* ExtensionStart
	 * 
	 */
	public bool touchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		// Always returns true, so every touch reaching this handler counts as handled, even when
		// it misses the exit button.
		if (exitMessagePaperButton.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
		{
			PushExit();
		}
		
		return true;
	}
	void PushExit()
	{
		SESoundManager.shared.PlayClip(enSoundType.ETC, 6);
		// Closing scales the panel to zero, and deleCloseSystemMessagePaper runs when the
		// transition ends.
		PlayObjectTransitionScale.CreateTransition(playObjectRootPanel, Vector2.zero, 1, -1000, deleCloseSystemMessagePaper);
	}
	protected void deleOpenSystemMessagePaper(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		bOpendMessagePaper = true;
	}
	/**
		메일이 사라질 때 
		
		Call:
			OnDestory()
	 */
	private void deleCloseSystemMessagePaper(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		// The close delegate runs first, while the panel and the component still exist.
		if (deleCloseDialog_End != null)
		{
			deleCloseDialog_End();
		}
		
		playObjectRootPanel.Destroy();
		
		// DestroyImmediate runs OnDestroy at once, which destroys the scroll and removes the
		// -39998 input handlers.
		DestroyImmediate(gameObject);
	}
	/* ExtensionEnd
	 * 
	 */
	protected virtual void OnDestroy()
	{
		listSystemMessageScroll.Destroy();
		
		InputControl.shared.DEL_DelegateMethod(-39998);
		InputControl.shared.DEL_DelegateMethod_BackPressed(-39998);
	}
}



/// <summary>
/// One notice row in the scroll. It owns a panel holding a wrapped title, a one-line title, the
/// body and an optional date. OffMessage collapses it to the one-line title and OnMessage expands
/// it.
/// </summary>
public class GUISystemMessagePaperScrollContainer : ScrollData
{
	// Extension Part Start =======================================
	PlayObjectPanel				parentObjectPanel;
	
	/// <summary>
	/// Static, so all containers share one expanded copy built by OnMessage, and OffMessage on any
	/// container destroys that copy's panel.
	/// </summary>
	static SETextMesh_Play		txtActivateMessageTitle;
	
	static SETextMesh_Play		txtActivateMessage;
	
	static SETextMesh_Play		txtActivateDateTime;				/// 리스트가 선택된  내용 게시후 표시될 오브젝트
	
	SETextMesh_Play				txtMessageTitle;
	
	SETextMesh_Play				txtMessageTitleOneLine;
	
	SETextMesh_Play				txtMessage;
	
	SETextMesh_Play				txtDateTime;						/// 리스트가 선택되지 않을 때 표시될 오브젝트
	// Extension Part End =========================================
	#region extension PlayObjectRoot playObjectRoot
	public GUISystemMessagePaperScrollContainer(PlayObjectBase parentBase, string content_, 
									string contentTitle_, long dateTimeTick_, int maxWidth_)
	{
		// With both IDs passed as 0, the texts always come from the given strings in the fixed
		// title and body styles.
		InitSystemMessagePaperScrollContainer(parentBase, 0, 0, content_, contentTitle_, dateTimeTick_, maxWidth_);
	}
	
	public GUISystemMessagePaperScrollContainer(PlayObjectBase parentBase, uint contentID, uint contentTitleID, string content_, 
													string contentTitle_, long dateTimeTick_, int maxWidth_)
	{
		InitSystemMessagePaperScrollContainer(parentBase, contentID, contentTitleID, content_, contentTitle_, dateTimeTick_, maxWidth_);
	}
	#endregion

	/* Extension Start
	 * 
	 */
	// 게시물이 선택되면 리스트 상에 표시될 대체 오브젝트 정보
	static PlayObjectPanel playobjectActivatePanel = null;
	
	/**
		연결된  Panel 포인터 반환
	 */
	public override PlayObjectPanel		GetParentObjectPanel()
	{
		return parentObjectPanel;
	}
	
	/**
		Boundary 는 UI 가 활성화 되어 있을 때만 대상으로 한다.
	 */
	public override void		GetBoundaryRectActiveOnly(out SERect rt)
	{
		// Starts inverted, with left above right and top above bottom, and merges in each text
		// that exists and is active; if none is active, the inverted values are returned
		// unchanged.
		rt.left = 100000;
		rt.right = -100000;
		rt.top = 100000;
		rt.bottom = -100000;
		
		SERect	activeRect;
		if (txtMessageTitle != null && txtMessageTitle.IsActive())
		{
			txtMessageTitle.GetBoundaryRect(out activeRect);
			rt.MergeRect(activeRect);
		}
		if (txtMessageTitleOneLine != null && txtMessageTitleOneLine.IsActive())
		{
			txtMessageTitleOneLine.GetBoundaryRect(out activeRect);
			rt.MergeRect(activeRect);
		}
		
		if (txtMessage != null && txtMessage.IsActive())
		{
			txtMessage.GetBoundaryRect(out activeRect);
			rt.MergeRect(activeRect);
		}
		
		if (txtDateTime != null && txtDateTime.IsActive())
		{
			txtDateTime.GetBoundaryRect(out activeRect);
			rt.MergeRect(activeRect);
		}
	}
	
	/// <summary>
	/// The date text is the only optional part, so it is the only one null-checked.
	/// </summary>
	public override void		SetZTest()
	{
		txtMessageTitle.textMesh.SetZTest();
		txtMessageTitleOneLine.textMesh.SetZTest();
		txtMessage.textMesh.SetZTest();
		if (txtDateTime != null)
		{
			txtDateTime.textMesh.SetZTest();
		}
	}
	
	public override void		SetPositionUpdateRecursively(float fx, float fy)
	{
		// fx and fy are ignored; only the panel's animation tree is refreshed, because
		// SetContainerPosition does the placing.
		parentObjectPanel.UpdateAnimationRecursively();
	}

	public override SCROLL_SORT_TYPE		OnMessage(float scrollMinY, float scrollMaxY, int widthPixel)
	{
		// FRONT keeps the default top-down layout; BEGIN and REVERSE report the two cases where
		// the expanded entry would pass scrollMaxY.
		SCROLL_SORT_TYPE	retType = SCROLL_SORT_TYPE.FRONT;
		
		// 먼저 타이틀 명을 처리
		txtMessageTitle.Active();
		txtMessageTitleOneLine.InActive();
		
		SERect	txtMessageTitleRect;
		txtMessageTitle.GetBoundaryRect(out txtMessageTitleRect);
		
		// 본문 내용만큼 위치를 잡는다					
		float	fActivateHeight = txtMessageTitleRect.height;
		
		SERect	txtMessageRect;
		txtMessage.GetBoundaryRect(out txtMessageRect);
		// The expanded height is title plus body, plus the date when present; for example 30 + 90
		// + 20 = 140.
		fActivateHeight += txtMessageRect.height;
		

		if (txtDateTime != null)
		{
			SERect txtDateTimeRect;
			txtDateTime.GetBoundaryRect(out txtDateTimeRect);
			fActivateHeight += txtDateTimeRect.height;
		}
		
		// 현재 위치 잡는다
		float	currentPosY = (parentObjectPanel.localMatrix * parentObjectPanel.parentPlayObject.aniMatrix).MultiplyVector2(Vector2.zero).y;
		// Default layout: title at the origin, body below it, date below both.
		txtMessageTitle.SetPosition(Vector2.zero);
		txtMessage.SetPosition(0, txtMessageTitle.GetSize().y);
		if (txtDateTime != null)
		{
			txtDateTime.SetPosition(0, txtMessageTitle.GetSize().y + txtMessage.GetSize().y);
		}

		// If the expanded entry would pass scrollMaxY, it is laid out the other way; if that would
		// also pass scrollMinY, it fits in neither direction and a standalone copy is built
		// instead.
		if (scrollMaxY < currentPosY + fActivateHeight)
		{
			if (scrollMinY > currentPosY - fActivateHeight)
			{
				// 다 안나오면 새로 만들고 : 2장 짜리 게시물을 새롭게 최상단에 생성한다.
				playobjectActivatePanel = PlayObjectPanel.CreatePanel(parentObjectPanel.parentPlayObject.parentPlayObject);
				// The copy sits on the grandparent panel, reuses each text's string style and
				// text, and is stacked as title, body, date.
				txtActivateMessageTitle = SETextMesh_Play.CreateTextMeshPlay(playobjectActivatePanel, txtMessageTitle.textMesh.eleString);
				txtActivateMessageTitle.textMesh.SetText(txtMessageTitle.textMesh.GetText());
				
				txtActivateMessage = SETextMesh_Play.CreateTextMeshPlay(playobjectActivatePanel, txtMessage.textMesh.eleString);
				txtActivateMessage.textMesh.SetText(txtMessage.textMesh.GetText());
				txtActivateMessage.SetPosition(0, txtActivateMessageTitle.GetSize().y);
				
				if (txtDateTime != null)
				{
					txtActivateDateTime = SETextMesh_Play.CreateTextMeshPlay(playobjectActivatePanel, txtDateTime.textMesh.eleString);
					txtActivateDateTime.textMesh.SetText(txtDateTime.textMesh.GetText());
					txtActivateDateTime.SetPosition(0, txtActivateMessageTitle.GetSize().y + txtActivateMessage.GetSize().y);
				}
				else
				{
					txtActivateDateTime = null;
				}
				
				// 내부의 애니메이션 위치 조절
				playobjectActivatePanel.UpdateAnimationRecursively();
				
				retType = SCROLL_SORT_TYPE.BEGIN;
			}
			else
			{
				if (txtDateTime != null)
				{
					// Reversed with a date: the date sits at the origin, the body one body height
					// above it, and the title above the body.
					txtDateTime.SetPosition(Vector2.zero);
					txtMessage.SetPosition(0, txtMessage.GetSize().y * -1);
					txtMessageTitle.SetPosition(0, (txtMessage.GetSize().y + txtMessageTitle.GetSize().y) * -1);
				}
				else
				{
					// Reversed without a date: the body's last line sits at the origin; a body 90
					// high over 3 lines is placed at -90 + 30 = -60, with the title one title
					// height above that.
					float fMessagePosY = txtMessage.GetSize().y * -1 + txtMessage.GetSize().y / txtMessage.GetTextLineCount(widthPixel);
					txtMessage.SetPosition(0, fMessagePosY);
					txtMessageTitle.SetPosition(0, fMessagePosY + txtMessageTitle.GetSize().y * -1);
				}
				
				retType = SCROLL_SORT_TYPE.REVERSE;
			}
		}
		
		// The body and the date are activated in all three cases.
		txtMessage.Active();
		
		if (txtDateTime != null)
		{
			txtDateTime.Active();
		}
		
		// 내부의 애니메이션 위치 조절
		parentObjectPanel.UpdateAnimationRecursively();

		return retType;
	}
	
	public override void		OffMessage()
	{
		// Destroys the shared expanded copy, whichever container created it.
		if (playobjectActivatePanel != null)
		{
			playobjectActivatePanel.Destroy();
			playobjectActivatePanel = null;
		}

		// Resets every text to the origin and leaves only the one-line title visible.
		txtMessageTitle.SetPosition(Vector2.zero);
		txtMessageTitle.InActive();
		
		txtMessageTitleOneLine.Active();
		txtMessageTitleOneLine.SetPosition(Vector2.zero);
		
		txtMessage.InActive();
		txtMessage.SetPosition(Vector2.zero);

		if (txtDateTime != null)
		{
			txtDateTime.InActive();
			txtDateTime.SetPosition(Vector2.zero);
		}

		// 내부의 애니메이션 위치 조절
		parentObjectPanel.UpdateAnimationRecursively();
	}
	
	
	private void InitSystemMessagePaperScrollContainer(PlayObjectBase parentBase, uint contentID, uint contentTitleID, string content_, 
									string contentTitle_, long dateTimeTick_, int scrollMaxWidth)
	{
		parentObjectPanel = PlayObjectPanel.CreatePanel(parentBase);
		// Both IDs must be non-zero to use table strings; otherwise the fixed styles are filled
		// with the passed-in texts.
		if (contentID > 0 && contentTitleID > 0)
		{
			txtMessageTitle = SETextMesh_Play.CreateTextMeshPlay(parentObjectPanel, contentTitleID);
			txtMessageTitleOneLine = SETextMesh_Play.CreateTextMeshPlay(parentObjectPanel, contentTitleID);
			txtMessage = SETextMesh_Play.CreateTextMeshPlay(parentObjectPanel, contentID);
		}
		else
		{
			txtMessageTitle = SETextMesh_Play.CreateTextMeshPlay(parentObjectPanel, 411050020);					// 제목
			txtMessageTitle.textMesh.SetText(contentTitle_);
			txtMessageTitleOneLine = SETextMesh_Play.CreateTextMeshPlay(parentObjectPanel, 411050020);					// 제목
			txtMessageTitleOneLine.textMesh.SetText(contentTitle_);
			txtMessage = SETextMesh_Play.CreateTextMeshPlay(parentObjectPanel, 411050030);							// 메일 내용
			txtMessage.textMesh.SetText(content_);
		}
		
		txtMessage.SetLeftUpAlignment();
		txtMessageTitle.SetLeftUpAlignment();
		txtMessageTitleOneLine.SetLeftUpAlignment();
		// Hangul and English wrap at word boundaries, while other languages wrap without regard to
		// words; both titles are built from the wrapped title's text.
		if (BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.HANGUL || BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.ENGLISH)
		{
			txtMessageTitleOneLine.SetTextOneLine_ApplyWord(txtMessageTitle.textMesh.GetText(), scrollMaxWidth);
			txtMessageTitle.SetTextMultiLine_ApplyWord(txtMessageTitle.textMesh.GetText(), scrollMaxWidth);
			txtMessage.SetTextMultiLine_ApplyWord(txtMessage.textMesh.GetText(), scrollMaxWidth);
		}
		else
		{
			txtMessageTitleOneLine.SetTextOneLine_NonWord(txtMessageTitle.textMesh.GetText(), scrollMaxWidth);
			txtMessageTitle.SetTextMultiLine_NonWord(txtMessageTitle.textMesh.GetText(), scrollMaxWidth);
			txtMessage.SetTextMultiLine_NonWord(txtMessage.textMesh.GetText(), scrollMaxWidth);
		}

		// A tick of 0 means no date text; SetZTest, OnMessage and OffMessage then skip it.
		if (dateTimeTick_ == 0)
		{
			txtDateTime = null;
		}
		else
		{
			// The value is read with DateTime.FromBinary, and the format does not zero-pad, so a
			// minute of 5 prints as 5, not 05.
			System.DateTime tempDateTime = DateTime.FromBinary(dateTimeTick_);
			StringBuilder dateTimeString = new StringBuilder();
			dateTimeString.AppendFormat("{0}-{1}-{2} {3}:{4}:{5}", tempDateTime.Year, tempDateTime.Month, tempDateTime.Day, tempDateTime.Hour,
			                            tempDateTime.Minute, tempDateTime.Second);
			
			txtDateTime = SETextMesh_Play.CreateTextMeshPlay(parentObjectPanel, 411050030);							// 메일 내용
			txtDateTime.textMesh.SetText(dateTimeString.ToString());
			txtDateTime.SetLeftUpAlignment();
		}
		
		// Every container starts collapsed.
		OffMessage();
	}
	
	public override void 		SetContainerPosition(float fPrevPositionY, float fPrevHeight, int intervalHeightValue, bool bReverse)
	{
		// Each container is placed from the previous one: Y = prevY + (prevHeight + interval)
		// times 1, or times -1 when reversed; prevY 100, height 40 and interval 8 give 148, or 52
		// when reversed.
		float		fReverse = (bReverse ? -1.0f : 1.0f);
		
		parentObjectPanel.SetPosition(0.0f, fPrevPositionY + ((fPrevHeight + intervalHeightValue) * fReverse));
		parentObjectPanel.UpdateAnimationRecursively();
	}
	
}
