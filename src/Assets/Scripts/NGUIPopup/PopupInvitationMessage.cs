/*
 * Shows a modal invitation-message dialog built from panel sprites. Show either reuses an existing
 * game object named GUIInvitationMessageDialog or creates one, builds its UI and registers
 * touchBegin on the invitation input layer. While the panel is active and no keyboard is open,
 * touches go to the button checks. The edit button opens the global keyboard, whose callback
 * writes the text back and re-enables touches. Send and cancel both end in Destroy, which runs the
 * close callback and tears down the panel and object.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIInvitationMessageDialog : MonoBehaviour
{
	public static GUIInvitationMessageDialog Show(List<string> friendNames, CloseDialog_End deleClose)
	{
		GameObject obj = GameObject.Find("GUIInvitationMessageDialog");
		
		GUIInvitationMessageDialog messepDialog = null;
		
		// On reuse, only the panel is reactivated and the close callback replaced; the friend-name
		// list and message text keep their earlier values.
		if (obj != null)
		{
			messepDialog = obj.GetComponent<GUIInvitationMessageDialog>();
			messepDialog.playObjectRootPanel.Active();
			messepDialog.deleCloseDialog_End = deleClose;
			return messepDialog;
		}
		else
		{
			obj = new GameObject("GUIInvitationMessageDialog");
			messepDialog = obj.AddComponent<GUIInvitationMessageDialog>();
			
			messepDialog.Init_UIs();
			messepDialog.listInvitationFriendNames = friendNames;
			
			// Registration happens only when the object is created, and OnDestroy removes it, so a
			// reused dialog keeps the registration it already has.
			InputControl.shared.ADD_DelegateMethod(messepDialog.touchBegin, null, null, (int)enINPUT_LAYER.MESSENGER_INVITATION_MESSAGE);
			
			messepDialog.deleCloseDialog_End = deleClose; 			
			return messepDialog;
		}
	}
	
    private void Init_UIs()
    {
		playObjectRootPanel = PlayObjectPanel.CreatePanel(BF2Global.shared.GetCurrentGUICustum());
        
        sprBackgroundAlphaBlend = SpritePlay.CreateEntireImage(playObjectRootPanel);	
        // A half-transparent black full-screen image dims everything behind the dialog.
        sprBackgroundAlphaBlend.SetColor(new Color(0f, 0f, 0f, 0.5f));
        sprBackgroundAlphaBlend.SetPosition(BF2Screen.center);
        sprBackgroundAlphaBlend.Active();

        sprBackgroundDialog = SpritePlay.CreateSpritePlay(playObjectRootPanel,BF2FilePath.MESSENGER + "MESSENGER.ISP",(int) enMESSENGER_SPRITE_ID.MESSENGER_MSG_WRITE_BG);
        sprBackgroundDialog.SetPosition(BF2Screen.center);
		
		// The text and the three buttons are parented to the dialog background, so their positions
		// are offsets from its centre.
		txtInvitationMessage = SETextMesh_Play.CreateTextMeshPlay(sprBackgroundDialog, 411020010u);
		txtInvitationMessage.SetCenterUpAlignment();
		txtInvitationMessage.SetPosition(0f, -88f);
		txtInvitationMessage.textMesh.SetText(string.Empty);
		
		sprSendMessageButton = GUIHelperClass.CreateButton(sprBackgroundDialog, enGUI_GLOBAL_DIALOG_BTN.NEUTRAL, 411010170u);
		sprSendMessageButton.SetScale(0.6f);
		sprSendMessageButton.SetPosition(176f, 82f);

		sprEditInvitationMessage = GUIHelperClass.CreateButton(sprBackgroundDialog, enGUI_GLOBAL_DIALOG_BTN.NEUTRAL, 411010160u);
		sprEditInvitationMessage.SetScale(0.6f);
		sprEditInvitationMessage.SetPosition(32f, 82f);

		sprCancelInvitationMessage = GUIHelperClass.CreateButton(sprBackgroundDialog, enGUI_GLOBAL_DIALOG_BTN.NO, 411010060u);
		sprCancelInvitationMessage.SetScale(0.6f);
		sprCancelInvitationMessage.SetPosition(-170f, 82f);
		
        playObjectRootPanel.UpdateAnimationRecursively();
    }

	void EditInvitationMessage(string Result)
	{
		txtInvitationMessage.textMesh.SetText(Result);
	}
	
	bool bOnKeyboardState = false;
	
	/// <summary>
	/// Returns true only when a button took the touch; touches are ignored while the panel is
	/// hidden or the keyboard is open.
	/// </summary>
	public bool touchBegin(Vector2 vLTPos, BF2Touch touch){
		if (!playObjectRootPanel.IsActive()) { return false; }
        if (bOnKeyboardState){ return false; }
		if (ProcessInvitationMessageButtons(touch.GetLTScreenPositionRate())) { return true; }
		return false;
	}
	
	/// <summary>
	/// The state argument is not checked, so any keyboard state change overwrites the message text
	/// and re-enables touches.
	/// </summary>
	public void DelegateMethod_InvitationInput( enGLOBAL_INPUT_STATE state, string text )
	{
        txtInvitationMessage.textMesh.SetText(text);
        bOnKeyboardState = false;
    }
	
	
	/************************************************************
	 *  Other Method
	 * **********************************************************/
	
	private List<string> listInvitationFriendNames = new List<string>();
	
	void OnDestroy()
	{
		InputControl.shared.DEL_DelegateMethod((int)enINPUT_LAYER.MESSENGER_INVITATION_MESSAGE);
	}

	/************************************************************
	 *  Button Processing method
	 * **********************************************************/
	bool ProcessInvitationMessageButtons(Vector2 vLTScreenPositionRate)
	{		
		// Buttons are tested in the order send, edit, cancel against the left-top screen position
		// rate, and the first hit wins.
		if (sprSendMessageButton.checkBoundaryRectWithPoint(vLTScreenPositionRate))
		{
			Destroy();
			return true;
		}
		if (sprEditInvitationMessage.checkBoundaryRectWithPoint(vLTScreenPositionRate))
		{
			GUIGlobalKeyboardInput.GetKeyboardInput().Open(TouchScreenKeyboardType.EmailAddress, string.Empty, BF2Table.shared.GetElement_STRING(401060040u).GetString());
			GUIGlobalKeyboardInput.GetKeyboardInput().delegate_stateChange = DelegateMethod_InvitationInput;
			// Blocks further touches until DelegateMethod_InvitationInput clears the flag.
			bOnKeyboardState = true;
			return true;
		}
		if (sprCancelInvitationMessage.checkBoundaryRectWithPoint(vLTScreenPositionRate))
		{
			Destroy();
			return true;
		}
		return false;
	}
	/// <summary>
	/// The close callback runs before teardown, and destroying the game object triggers OnDestroy,
	/// which unregisters the input layer.
	/// </summary>
	void Destroy()
	{
		if (deleCloseDialog_End != null) {
			deleCloseDialog_End();
		}
		playObjectRootPanel.Destroy();
		GameObject.Destroy(this.gameObject);
	}
	
	
	/************************************************************
	 *  declaration member
	 * **********************************************************/
	
    private PlayObjectPanel playObjectRootPanel;
    private SpritePlay sprBackgroundAlphaBlend;
	
	private SpritePlay sprBackgroundDialog;
	private SETextMesh_Play txtInvitationMessage;
	
	private SpritePlay sprSendMessageButton;
	private SpritePlay sprEditInvitationMessage;
	private SpritePlay sprCancelInvitationMessage;
	
	/// <summary>
	/// May be null; Destroy checks it before calling.
	/// </summary>
	private CloseDialog_End deleCloseDialog_End = null;
	
}
