/*
 * Builds the row body for an aquarium-visit invitation and carries out the visit itself. The
 * constructor follows the present type, with its own string entry and a remote-visit icon.
 * Pressing the icon opens a yes/no dialog whose yes button calls Visit, which requests the
 * sender's aquarium by name. GetUserAquariumResult then loads that data into the local aquarium
 * state and switches to the aquarium scene.
 */
#define DEBUG

using UnityEngine;
using System.Collections.Generic;

using ElmeMex.Game.BigFish2;


public class MessageTypeVisitor : MessageTypeBase
{
	public	MessageTypeVisitor(PlayObjectBase parentObject, UserMessengerData messengerData_)
	{
		messageType = MESSENGER_MESSAGETYPE.VISITOR;
		SETextMesh_Play messageUserName_ = SETextMesh_Play.CreateTextMeshPlay(parentObject, 411060010);
		messageUserName_.SetCenterAlignment();
		messageUserName_.textMesh.SetText(messengerData_.name);
		messageUserName					= messageUserName_;
		
		InitMessageImageOnly(parentObject);
		
		// Parameter 0 of this string is the sender name from GetUserName, which reads the name
		// text set just above.
		txtMessage = SETextMesh_Play.CreateTextMeshPlay(parentObject, 411020060);
		
		/// 방문하기 : $$NAME$$님이 아쿠아리움을 방문을 초대하였습니다.
		txtMessage.textMesh.SetAppendFormatInTable(0, GetUserName());
		
		txtMessage.SetLeftUpAlignment();
		txtMessage.SetPosition(282, 40);
		txtMessage.InActive();
		
		txtMessageOneLine = SETextMesh_Play.CreateTextMeshPlay(parentObject, 411020060);
		txtMessageOneLine.SetLeftUpAlignment();
		txtMessageOneLine.SetPosition(282, 40);
		
		txtMessageFullContent = SETextMesh_Play.CreateTextMeshPlay(parentObject, 411020060);
		txtMessageFullContent.textMesh.SetText(txtMessage.textMesh.GetText());
		txtMessageFullContent.SetPosition(282, 40);
		txtMessageFullContent.InActive();
		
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

		
 		aniMessageItemIcon = AnimationPlay.CreateAnimationPlay(parentObject, BF2FilePath.BUTTON + "UI_MESSAGE_BUTTON.ANI", (int)MESSENGER_ANI.NEW_REMOTE);
		aniMessageItemIcon.SetPosition(820, 52);
		
		parentObject.UpdateAnimationRecursively();
	}
	
	/// <summary>
	/// Only sends the request; the result arrives through GetUserAquariumResult. The true return
	/// value goes back to the dialog's button delegate.
	/// </summary>
	bool Visit()
	{
		PacketHandler_GetUserAquarium.GetUserAquarium(GetUserName(), 0, GetUserAquariumResult);
		return true;
	}
	
	void GetUserAquariumResult(UserAquarium userAquarium, List<byte> aquas, uint retCode )
	{
		// Return code 99999999 ends the callback silently. Any other non-zero code shows dialog
		// 401060290 and leaves the current scene unchanged.
		if(retCode == 99999999)
			return;
			

		if(retCode != 0)
		{
			GUIGlobalDialog.Create_Confirm(null).Show(401060290);
			return;

		}

		// On success the visit flag is set, slot 0 is loaded from the received aquarium and each
		// index listed in aquas is enabled, so each index must fall within aquariumAll. The scene
		// switch comes last, after all the visit state is set.
		UserAquariumInfo.SetbVisitMode(true);
		
		UserAquariumInfo.Shared().GetAquariumData().aquariumAll[0].LoadFromServer(userAquarium.Aquarium, false);
		UserAquariumInfo.visitUserAqaurium = userAquarium;
		
		foreach(byte aquaID in aquas)
		{	
			UserAquariumInfo.Shared().GetAquariumData().aquariumAll[(int)aquaID].enabled = true;
		}

		AquariumPlay.bOtherPlayerEnterAquarium = true;
		AquariumPlay.enterAquariumOtherUserName = userAquarium.Nickname;
		
		BF2SceneLevel.shared.SetCurrentTargetScene();
		BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.AQUARIUM, true);
	}
	
	public override void PushMessageIcon()
	{
		//"$$NAME$$님의 아쿠아리움을 방문하시겠습니까?"
		GUIGlobalDialog dialog = GUIGlobalDialog.Create_YesNo(new DelegateMethod_Dialog_Btn(Visit), null);
			
		dialog.Show(411070030);
		// Fills parameter 0 of the dialog text with the sender name after Show has set that text.
		dialog.text.textMesh.SetAppendFormatInTable(0, GetUserName());
	}
}
