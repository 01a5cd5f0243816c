/*
 * Builds the row body for a gift message. It creates a centred sender name, a hidden title text
 * filled with that name, a visible one-line copy, a hidden full-content copy and a new-present
 * icon at x 820. Pressing the icon claims the gift by its serial number.
 */
#define DEBUG

using UnityEngine;

using ElmeMex.Game.BigFish2;

public class MessageTypePresent : MessageTypeBase
{
	
	public	MessageTypePresent(PlayObjectBase parentObject, UserMessengerData messengerData_)
	{
		messageType = MESSENGER_MESSAGETYPE.PRESENT;
		
		SETextMesh_Play messageUserName_ = SETextMesh_Play.CreateTextMeshPlay(parentObject, 411060010);
		messageUserName_.SetCenterAlignment();
		messageUserName_.textMesh.SetText(messengerData_.name);
		messageUserName			= messageUserName_;
		
		
		InitMessageImageOnly(parentObject);
				
		// The title takes the sender name as parameter 0 of its table string. The one-line and
		// full-content texts are then derived from the title.
		txtMessage = SETextMesh_Play.CreateTextMeshPlay(parentObject, 411020040);
		
		/// 선물보내기 : $$NAME$$님이 선물을 보냈습니다.
		txtMessage.textMesh.SetAppendFormatInTable(0, messageUserName_.textMesh.strText);
		
		txtMessage.SetLeftUpAlignment();
		txtMessage.SetPosition(282, 40);
		txtMessage.InActive();
		
		txtMessageOneLine = SETextMesh_Play.CreateTextMeshPlay(parentObject, 411020040);
		txtMessageOneLine.SetLeftUpAlignment();
		txtMessageOneLine.SetPosition(282, 40);
		
		txtMessageFullContent = SETextMesh_Play.CreateTextMeshPlay(parentObject, 411020040);
		txtMessageFullContent.textMesh.SetText(txtMessage.textMesh.GetText());
		txtMessageFullContent.SetPosition(282, 40);
		txtMessageFullContent.InActive();
		
		// Word-based one-line trimming at 450 px is chosen only for Hangul here; every other
		// language uses the NonWord variant.
		if(BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.HANGUL || BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.HANGUL)
		{
			txtMessageOneLine.SetTextOneLine_ApplyWord(txtMessage.textMesh.GetText(), 450f);
		}
		else{
			txtMessageOneLine.SetTextOneLine_NonWord(txtMessage.textMesh.GetText(), 450f);
		}

		AdjustMessageBalloon(28f);
		
		messageUserName.SetPosition(156, 52);
		
		MessageReadCheck(messengerData_.bRead);
		
		messageTimeTick = messengerData_.dateTimeTick;
		
		
		aniMessageItemIcon = AnimationPlay.CreateAnimationPlay(parentObject, BF2FilePath.BUTTON + "UI_MESSAGE_BUTTON.ANI", (int)MESSENGER_ANI.NEW_PRESENT);
		
		aniMessageItemIcon.SetPosition(820, 52);
		
		parentObject.UpdateAnimationRecursively();
		
	}
	
	public override void PushMessageIcon()
	{
		// sn is assigned by CreateMessageType after this object's constructor returns.
		UserGiftBoxInfo.shared.ReceiveGift(sn);
	}
}
