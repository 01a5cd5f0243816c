/*
 * Builds one row of the messenger list and, on request, an expanded overlay that shows the
 * selected message in full. The constructor makes a panel with a check-box sprite pair and hands
 * the message body to MessageTypeBase.CreateMessageType. ActivateMessageContent copies the row's
 * title, date and body text into a shared static panel and measures them. It then sizes a balloon
 * to fit and returns whether the overlay grows down (FRONT), grows up (REVERSE) or moves to the
 * top (BEGIN). The overlay lives in static fields, so only one message can be expanded at a time,
 * and SetActivateContainer_Begin and CloseActivateMessageContent must run only after
 * ActivateMessageContent has built it.
 */
#define DEBUG

using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class GUIMessengerMainFrameScrollContainer
{
	public	PlayObjectPanel		parentObjectPanel;

	/// <summary>
	/// The static overlay objects are shared by all rows; each ActivateMessageContent call
	/// overwrites them, so they always describe the most recently expanded message.
	/// </summary>
	public	static PlayObjectPanel			playobjectActivatePanel;
	/// <summary>
	/// Balloon pieces in this order: top-left corner, upper cap, stretched middle, lower cap. Index
	/// 3 is the upper-cap sprite flipped vertically.
	/// </summary>
	public	static SpritePlay[]				sprActivateBalloon	= new SpritePlay[4];
	public	static SpritePlay				sprActivateCheckBtn;
	public	static SpritePlay				sprActivateCheckBtn_Mark;
	public	static SpritePlay				sprElmeMexName;
	public	static SETextMesh_Play			txtActivateMessageTitle;
	public	static SETextMesh_Play			txtActivateMessage;
	public	static SETextMesh_Play			txtActivateMessageDate;
	public	static AnimationPlay			aniActivateMessageTypeIcon;
	
	/// <summary>
	/// The unchecked box and its check mark share one position. The mark starts hidden, and
	/// ActivateMessageContent copies its visibility into the overlay.
	/// </summary>
	public SpritePlay						sprCheckBtn;
	public SpritePlay						sprCheckBtn_Mark;

	public MessageTypeBase					messageTypeBase;
	
	public GUIMessengerMainFrameScrollContainer(PlayObjectBase parentObject, UserMessengerData messengerData)
	{
		parentObjectPanel = PlayObjectPanel.CreatePanel(parentObject);

		sprCheckBtn = SpritePlay.CreateSpritePlay(parentObjectPanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (int)MESSENGER_SPR.CHECK_BUTTON_NONE);
		sprCheckBtn.SetPosition( 54, 56);
		
		sprCheckBtn_Mark = SpritePlay.CreateSpritePlay(parentObjectPanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (int)MESSENGER_SPR.CHECK_BUTTON_CHECK);
		sprCheckBtn_Mark.SetPosition( 54, 56);	
		sprCheckBtn_Mark.InActive();
		
		messageTypeBase = MessageTypeBase.CreateMessageType(parentObjectPanel, messengerData);
	}	
	
	/// <summary>
	/// Returns an all-zero rect when no message body exists. Otherwise it returns whatever
	/// MessageTypeBase computes over the body's active parts.
	/// </summary>
	public void GetBoundaryRectActivateOnly(out SERect rt)
	{
		rt = new SERect(0,0,0,0);
		if(messageTypeBase == null)
			return;
		messageTypeBase.GetBoundaryRectActiveOnly(out rt);
	}
	
	public SCROLL_SORT_TYPE ActivateMessageContent(PlayObjectBase parentPanel,MESSENGER_MESSAGETYPE	messageType, float scrollAreaMinY, float scrollAreaMaxY)
	{
		
		// The overlay starts at the row's own position, so pieces placed with row-local
		// coordinates copied from messageTypeBase line up over the row.
		playobjectActivatePanel = PlayObjectPanel.CreatePanel(parentPanel, "playobjectActivatePanel");
		playobjectActivatePanel.SetPosition(parentObjectPanel.GetPosition());
		
		sprActivateBalloon[0] = SpritePlay.CreateSpritePlay(playobjectActivatePanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (int)MESSENGER_SPR.BALLOON_TOP_LEFT);
		sprActivateBalloon[0].SetPosition(messageTypeBase.sprMessageBalloon[0].GetPosition());
		
		sprActivateBalloon[1] = SpritePlay.CreateSpritePlay(playobjectActivatePanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (int)MESSENGER_SPR.BALLOON_LEFT_UP);
				
		sprActivateBalloon[1].SetPosition(messageTypeBase.sprMessageBalloon[1].GetPosition());
		
		sprActivateBalloon[2] = SpritePlay.CreateSpritePlay(playobjectActivatePanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (int)MESSENGER_SPR.BALLOON_MIDDLE_NONE);

		sprActivateBalloon[3] = SpritePlay.CreateSpritePlay(playobjectActivatePanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (int)MESSENGER_SPR.BALLOON_LEFT_UP);
		sprActivateBalloon[3].SetPosition(messageTypeBase.sprMessageBalloon[3].GetPosition());
		// Flipping the upper-cap sprite vertically lets it serve as the lower cap.
		sprActivateBalloon[3].SetScale(1,-1);
		
		// The tick value is read as DateTime.ToBinary output and formatted without zero padding,
		// so single-digit parts such as the month or minute show one digit.
		DateTime dateTime = DateTime.FromBinary(messageTypeBase.messageTimeTick);

		StringBuilder messageTime = new StringBuilder();
		messageTime.AppendFormat("{0}-{1}-{2} {3}:{4}:{5}", dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);

		int			titleHeight = 0;
		int			contentHeight = 0;
		int			messageTimeHeight = 0;
		
		// The title copies both the string-table entry and the current text of the row's title.
		txtActivateMessageTitle = SETextMesh_Play.CreateTextMeshPlay(playobjectActivatePanel, messageTypeBase.txtMessage.textMesh.eleString);
		txtActivateMessageTitle.textMesh.SetText(messageTypeBase.txtMessage.textMesh.GetText());

		txtActivateMessageDate = SETextMesh_Play.CreateTextMeshPlay(playobjectActivatePanel, 411060010);
		txtActivateMessageDate.textMesh.SetText(messageTime.ToString());

		// Present messages rebuild the body from the gift's goods table. When the first goods
		// entry has item code 1000000, string 411020055 is used with the count grouped by the n0
		// format; otherwise string 411020050 is used with the item's name.
		if(MESSENGER_MESSAGETYPE.PRESENT == messageType)
		{
			txtActivateMessage = null;
			List<BF2GoodsInfo> goodsInfoList = BF2Table.shared.GetGoodsInfo(messageTypeBase.presentGoods);

			if(goodsInfoList != null)
			{
				BF2TableElementItemInfo ItemInfo = BF2Table.shared.GetItemInfo(goodsInfoList[0].ItemCode);
				if(ItemInfo != null)
				{	
					if(goodsInfoList[0].ItemCode == 1000000)
					{
						txtActivateMessage = SETextMesh_Play.CreateTextMeshPlay(playobjectActivatePanel, 411020055);
						txtActivateMessage.textMesh.SetAppendFormatInTable(0, messageTypeBase.GetUserName()
																		   		, goodsInfoList[0].Count.ToString("n0"));
					}
					else
					{
						txtActivateMessage = SETextMesh_Play.CreateTextMeshPlay(playobjectActivatePanel, 411020050);
						if(ItemInfo.ownTable != null)
						{
							txtActivateMessage.textMesh.SetAppendFormatInTable(0, messageTypeBase.GetUserName()
																			   , ItemInfo.EleStrName.GetString());
						}
					}
				}
			}

			// Any failed lookup leaves the body null, so this fallback line with the raw
			// presentGoods value makes sure a body exists for the measuring below.
			if(txtActivateMessage == null)
			{
				txtActivateMessage = SETextMesh_Play.CreateTextMeshPlay(playobjectActivatePanel, 411020050);
				txtActivateMessage.textMesh.SetAppendFormatInTable(0, messageTypeBase.GetUserName()
																   , "Error:"+messageTypeBase.presentGoods);
			}
		}
		else if(MESSENGER_MESSAGETYPE.SYSTEM == messageType)
		{
			// System messages show the full content text. Every other type keeps the same
			// string-table entry but gets an empty body.
			txtActivateMessage = SETextMesh_Play.CreateTextMeshPlay(playobjectActivatePanel, messageTypeBase.txtMessageFullContent.textMesh.eleString);
			txtActivateMessage.textMesh.SetText(messageTypeBase.txtMessageFullContent.textMesh.GetText());
		}
		else
		{
			txtActivateMessage = SETextMesh_Play.CreateTextMeshPlay(playobjectActivatePanel, messageTypeBase.txtMessageFullContent.textMesh.eleString);
			txtActivateMessage.textMesh.SetText(string.Empty);
		}

		// Each SetTextMultiLine call wraps its text at 450 px and returns a height that the code
		// below uses as a pixel offset. These three heights drive the whole layout that follows.
		if(bIsTextCheck_WordStyle())
		{
			titleHeight = txtActivateMessageTitle.SetTextMultiLine_ApplyWord(txtActivateMessageTitle.textMesh.GetText(), 450f);
			contentHeight = txtActivateMessage.SetTextMultiLine_ApplyWord(txtActivateMessage.textMesh.GetText(), 450f);
			
			messageTimeHeight =  txtActivateMessageDate.SetTextMultiLine_ApplyWord(txtActivateMessageDate.textMesh.GetText(), 450f);
		}
		else
		{
			titleHeight = txtActivateMessageTitle.SetTextMultiLine_NonWord(txtActivateMessageTitle.textMesh.GetText(), 450f);
			contentHeight = txtActivateMessage.SetTextMultiLine_NonWord(txtActivateMessage.textMesh.GetText(), 450f);
			
			messageTimeHeight =  txtActivateMessageDate.SetTextMultiLine_NonWord(txtActivateMessageDate.textMesh.GetText(), 450f);
		}
				
		txtActivateMessageTitle.SetLeftUpAlignment();
		txtActivateMessage.SetLeftUpAlignment();
		txtActivateMessageDate.SetLeftUpAlignment();
		
		// Default FRONT layout: the title sits at the row's title position, with the body under it
		// and the date under the body. Each is shifted down by the heights above it.
		Vector2 testStartPosition = messageTypeBase.txtMessage.GetPosition();
		txtActivateMessageTitle.SetPosition(testStartPosition);
		txtActivateMessage.SetPosition(testStartPosition.x, testStartPosition.y + titleHeight);
		txtActivateMessageDate.SetPosition(testStartPosition.x, testStartPosition.y + titleHeight + contentHeight);
		
		SCROLL_SORT_TYPE	scrollSortType	= SCROLL_SORT_TYPE.FRONT;
		// splitHeight is the total text height, and splitCount is the total line count at the same
		// 450 width.
		int					splitHeight		= titleHeight + contentHeight + messageTimeHeight;
		int					splitCount		= txtActivateMessageTitle.GetTextLineCount(450) 
											+ txtActivateMessage.GetTextLineCount(450) 
											+ txtActivateMessageDate.GetTextLineCount(450);

		// Integer division truncates before the value becomes a float. For 90 px over 4 lines:
		// 90/4 = 22, then 22/2 = 11, so the balloon centre becomes 52 + 11*3 = 85. The centre
		// moves down half an average line per extra line.
		float testOffsetY = splitHeight / splitCount / 2;
		float balloonPositionY = 52f + (testOffsetY*(splitCount-1));

		float minScrollPositionY = BF2Screen.center.y + (scrollAreaMinY - BF2Screen.center.y) * parentObjectPanel.parentPlayObject.aniMatrix._11;
		float maxScrollPositionY = BF2Screen.center.y + (scrollAreaMaxY - BF2Screen.center.y) * parentObjectPanel.parentPlayObject.aniMatrix._11;

		// World-space y of the row's origin, found by combining its local matrix with the parent's
		// animation matrix.
		float panelWorldPositionY = (parentObjectPanel.localMatrix * parentObjectPanel.parentPlayObject.aniMatrix).MultiplyVector2(Vector2.zero).y;
		
		SERect testRect;
		sprActivateBalloon[1].GetBoundaryRect(out testRect);

		// Height of the upper cap, used as the extra room a balloon needs beyond the text.
		float balloonMinusOffset = testRect.height;

		// Y grows downward here, since text is stacked at y + height. If the balloon's bottom edge
		// would pass scrollAreaMaxY, the overlay cannot grow down. It then flips upward, or falls
		// back to BEGIN when an upward balloon would pass y = 0.
		if(scrollAreaMaxY < (panelWorldPositionY + balloonPositionY + splitHeight*0.5f))
		{
			if(0 > (panelWorldPositionY - 52 - splitHeight - balloonMinusOffset))
			{

				// BEGIN: the text goes to the panel-relative origin, and a name sprite and
				// check-box copies are created in the overlay. SetActivateContainer_Begin then
				// moves everything to its final place.
				txtActivateMessageTitle.SetPosition(Vector2.zero);
				txtActivateMessage.SetPosition(0, titleHeight);
				txtActivateMessageDate.SetPosition(0, titleHeight + contentHeight);
												
				sprElmeMexName = SpritePlay.CreateSpritePlay(playobjectActivatePanel, (BF2FilePath.MESSENGER + "MESSENGER.ISP"), (int)MESSENGER_SPR.ELMEMEX );

				
				sprActivateCheckBtn = SpritePlay.CreateSpritePlay(playobjectActivatePanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (int)MESSENGER_SPR.CHECK_BUTTON_NONE);
				sprActivateCheckBtn.SetPosition(54, 56);

				// The check mark is created only when the row's mark is visible.
				if(sprCheckBtn_Mark.IsActive() == true)
				{
					sprActivateCheckBtn_Mark = SpritePlay.CreateSpritePlay(playobjectActivatePanel, BF2FilePath.MESSENGER + "MESSENGER.ISP", (int)MESSENGER_SPR.CHECK_BUTTON_CHECK);
					sprActivateCheckBtn_Mark.SetPosition(54, 56);	
				}
				
				scrollSortType = SCROLL_SORT_TYPE.BEGIN;
			}
			else{
				// REVERSE: the balloon centre moves up by the same offset it would otherwise have
				// moved down. The texts switch to lower-left alignment so they stack upward.
				balloonPositionY = 52 - (testOffsetY*(splitCount-1));
				
				txtActivateMessageTitle.SetLeftLowerAlignment();
				txtActivateMessage.SetLeftLowerAlignment();
				txtActivateMessageDate.SetLeftLowerAlignment();
				
				Vector2 achieveStartPosition = messageTypeBase.txtMessage.GetPosition();
				// achieveEndY lies one average line height (splitHeight/splitCount, integer
				// division) below the row's title position. The date's bottom sits there, the body
				// ends where the date begins, and the title ends where the body begins.
				float achieveEndY = achieveStartPosition.y + (splitHeight/splitCount);
				txtActivateMessageTitle.SetPosition(messageTypeBase.txtMessage.GetPosition().x, achieveEndY - messageTimeHeight - contentHeight);
				txtActivateMessage.SetPosition(messageTypeBase.txtMessage.GetPosition().x, achieveEndY - messageTimeHeight);
				txtActivateMessageDate.SetPosition(messageTypeBase.txtMessage.GetPosition().x, achieveEndY);
				scrollSortType = SCROLL_SORT_TYPE.REVERSE;
			}

		}
		
		// Balloon sizing runs for all three layouts. The middle is stretched to the text height
		// and centred on balloonPositionY, and each cap sits half a cap height beyond its end,
		// overlapping the middle by 2 px.
		sprActivateBalloon[2].SetScaleYPixel(splitHeight);
		sprActivateBalloon[2].SetPosition(563, balloonPositionY);
		
		sprActivateBalloon[0].SetPosition(252, 52);
		sprActivateBalloon[1].GetBoundaryRect(out testRect);
		sprActivateBalloon[1].SetPosition(562, balloonPositionY - splitHeight*0.5f - testRect.height/2 + 2);
		sprActivateBalloon[3].SetPosition(562, balloonPositionY + splitHeight*0.5f + testRect.height/2 - 2);


		// Only types with an item icon get one in the overlay. It uses the animation index after
		// the row icon's current one, centred on the balloon middle. The row icon stays hidden
		// until CloseActivateMessageContent shows it again.
		if(null != messageTypeBase.aniMessageItemIcon)
		{
			aniActivateMessageTypeIcon = AnimationPlay.CreateAnimationPlay(playobjectActivatePanel, BF2FilePath.BUTTON + "UI_MESSAGE_BUTTON.ANI", messageTypeBase.aniMessageItemIcon.CurrAniIdx + 1);
			aniActivateMessageTypeIcon.SetPosition(messageTypeBase.aniMessageItemIcon.GetPosition().x, sprActivateBalloon[2].GetPosition().y);

			messageTypeBase.aniMessageItemIcon.InActive();
		}
		
		playobjectActivatePanel.UpdateAnimationRecursively();
		return scrollSortType;
	}
	
	/// <summary>
	/// Only the BEGIN branch of ActivateMessageContent creates sprElmeMexName, which this method
	/// moves.
	/// </summary>
	public static void SetActivateContainer_Begin()
	{
		// Moves the overlay to the origin and restacks title, body and date at x 280 from y 32. It
		// uses their current sizes rather than the heights measured earlier.
		playobjectActivatePanel.SetPosition(Vector2.zero);
		sprElmeMexName.SetPosition(157, 53);
		
		float contentMessageTitleHeight = txtActivateMessageTitle.GetSize().y;
		float contentMessageContentHeight = txtActivateMessage.GetSize().y;
		
		txtActivateMessageTitle.SetPosition(280f, 32f);
		txtActivateMessage.SetPosition( 280f, 32f + contentMessageTitleHeight);
		txtActivateMessageDate.SetPosition( 280f, 32f + contentMessageTitleHeight + contentMessageContentHeight);
		
		playobjectActivatePanel.UpdateAnimationRecursively();
	}
	
	/// <summary>
	/// Stacks this row next to the previous one, downward unless bReverse. The centre distance is
	/// half of each height plus a 10 px gap. Example: previous centre 100, previous height 60 and
	/// own active height 40 give 100 + (30 + 20 + 10) = 160, or 40 when reversed.
	/// </summary>
	public void SetContainerPosition(float fPrevPositionY, float fPrevHeight, bool bReverse)
	{
		SERect testRect;
		GetBoundaryRectActivateOnly(out testRect);

		float positionFactor = (bReverse == true) ? (-1) : (1);
		parentObjectPanel.SetPosition(0, fPrevPositionY +  positionFactor *(fPrevHeight/2 + testRect.height/2 + 10));
		parentObjectPanel.UpdateAnimationRecursively();

	}
	
	/// <summary>
	/// Tears down the overlay and marks the row read. SetReadMessageContent also re-lays the row's
	/// balloon, and the item icon hidden by ActivateMessageContent is shown again.
	/// </summary>
	public void CloseActivateMessageContent()
	{
		playobjectActivatePanel.Destroy();
		messageTypeBase.SetReadMessageContent();

		messageTypeBase.ActivateMessageItemIcon();		

		parentObjectPanel.UpdateAnimationRecursively();
	}

	/// <summary>
	/// The result only chooses between the ApplyWord and NonWord text-wrapping calls in
	/// ActivateMessageContent.
	/// </summary>
	bool	bIsTextCheck_WordStyle()	// 알파벳, 한글 = true
	{
		if(BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.HANGUL
		|| BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.ENGLISH)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Applies SetZTest to the row's check-box pair and, through MessageTypeBase, to the message
	/// body. The static overlay is not included.
	/// </summary>
	public	void		SetZTest()
	{
		sprCheckBtn.SetZTest();
		sprCheckBtn_Mark.SetZTest();
		
		messageTypeBase.SetZTest();
	}
}
