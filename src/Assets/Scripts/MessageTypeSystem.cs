/*
 * Builds the row body for a system message, whose name is a fixed sprite and which has no item
 * icon. The title and full content come from string-table IDs when both IDs are positive, and
 * otherwise from raw text carried in the message data. The one-line text is a trimmed copy of the
 * title. The title and full-content texts stay hidden until the container's overlay copies them.
 */
#define DEBUG

using UnityEngine;


using ElmeMex.Game.BigFish2;

public class MessageTypeSystem : MessageTypeBase
{
	public	MessageTypeSystem(PlayObjectBase parentObject, UserMessengerData messengerData_)
	{
		messageType = MESSENGER_MESSAGETYPE.SYSTEM;
		messageUserName = SpritePlay.CreateSpritePlay(parentObject, BF2FilePath.MESSENGER + "MESSENGER.ISP", (int)MESSENGER_SPR.ELMEMEX );
		
		InitMessageImageOnly(parentObject);
			
		// Both IDs must be positive. If either is zero or below, the raw contentTitle and content
		// strings are shown through entry 411060010 instead.
		if(messengerData_.contentTitleID > 0 					&& 		messengerData_.contentID > 0)
		{
			txtMessage = SETextMesh_Play.CreateTextMeshPlay(parentObject, messengerData_.contentTitleID);
			txtMessageOneLine = SETextMesh_Play.CreateTextMeshPlay(parentObject, messengerData_.contentTitleID);
			txtMessageFullContent = SETextMesh_Play.CreateTextMeshPlay(parentObject, messengerData_.contentID);
		}
		else{

			txtMessage = SETextMesh_Play.CreateTextMeshPlay(parentObject, 411060010);
			txtMessage.textMesh.SetText(messengerData_.contentTitle);
				
			txtMessageOneLine = SETextMesh_Play.CreateTextMeshPlay(parentObject, 411060010);
			txtMessageOneLine.textMesh.SetText(messengerData_.contentTitle);
				
			txtMessageFullContent = SETextMesh_Play.CreateTextMeshPlay(parentObject, 411060010);
			txtMessageFullContent.textMesh.SetText(messengerData_.content);	
		}
		
		
		// Word-based trimming applies only to Hangul, as in the other types.
		if(BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.HANGUL || BF2TableElementString.CurrentLanguage == STRING_LANGUAGE.HANGUL)
		{
			
			txtMessageOneLine.SetTextOneLine_ApplyWord(txtMessage.textMesh.GetText(), 450f);
		}
		else{
			txtMessageOneLine.SetTextOneLine_NonWord(txtMessage.textMesh.GetText(), 450f);
		}

		txtMessage.SetLeftUpAlignment();
		txtMessage.SetPosition(282, 40);
		txtMessage.InActive();
		txtMessageOneLine.SetLeftUpAlignment();
		txtMessageOneLine.SetPosition(282, 40);
		
		txtMessageFullContent.SetLeftUpAlignment();
		txtMessageFullContent.SetPosition(282, 40);
		txtMessageFullContent.InActive();
	
		AdjustMessageBalloon(28f);
		
		txtMessage.UpdateAnimationRecursively();
		
		messageUserName.SetPosition(156, 52);
		
		MessageReadCheck(messengerData_.bRead);
		
		messageTimeTick = messengerData_.dateTimeTick;
		
		// With no icon, the container's overlay skips its icon step, and this type's
		// ActivateMessageItemIcon override does nothing.
		aniMessageItemIcon = null;
		
		parentObject.UpdateAnimationRecursively();
	}
	
	public override void ActivateMessageItemIcon()
	{
	}
}
