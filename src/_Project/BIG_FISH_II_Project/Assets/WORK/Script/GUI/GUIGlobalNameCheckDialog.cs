/*
 * Pops up a yes/no dialog showing a proposed name. Create stores the input type before Setup so
 * Setup can pick the explanation text. Setup builds the panel, grows it from scale 0 to 1 and
 * registers a touch handler. A button press calls that button's delegate, removes both possible
 * input registrations and shrinks the panel; the shrink's end callback destroys the panel and this
 * object. OnDestroy removes the registrations again.
 */
using UnityEngine;

// 다짜고짜 Input 쓰지 마시오.
public class GUIGlobalNameCheckDialog : MonoBehaviour
{
	

	
	PlayObjectPanel   panel;
	
	SpritePlay sprBG;
	SETextMesh_Play  textName;
	SETextMesh_Play   textExplain;
	
	SpritePlay      sprBtnConfirm;
	SpritePlay      sprBtnCancel;
	
	
	private DelegateMethod_Dialog_Btn delegateConfirm;
	private DelegateMethod_Dialog_Btn delegateCancel;
	private enNICKNAME_INPUT_TYPE   inputType;
	
	
	
	public static GUIGlobalNameCheckDialog Create(string name,  DelegateMethod_Dialog_Btn deleConfirm, DelegateMethod_Dialog_Btn deleCancel, enNICKNAME_INPUT_TYPE  inputType)
	{
		GameObject obj = new GameObject("GUIGlobalNameCheckDialog");
		GUIGlobalNameCheckDialog  dialog = obj.AddComponent<GUIGlobalNameCheckDialog>();
		dialog.inputType = inputType;
		
		dialog.Setup(name, deleConfirm, deleCancel);
		return dialog;
	}
	
	private void Setup(string name,  DelegateMethod_Dialog_Btn deleConfirm, DelegateMethod_Dialog_Btn deleCancel)
	{
		delegateConfirm = deleConfirm;
		delegateCancel = deleCancel;
		
		// Under the root GUI the panel goes to the world origin, elsewhere to screen center; the
		// same parent test later picks how touches are registered.
		panel   = PlayObjectPanel.CreatePanel( BF2Global.shared.GetCurrentGUICustum());
		if(panel.parentPlayObject == PlayObjectRootGUI.shared)
		{
			panel.SetWorldPosition(Vector2.zero);
		}
		else
		{
			panel.SetWorldPosition(BF2Screen.center);
		}
		
		
		sprBG = SpritePlay.CreateSpritePlay(panel, BF2FilePath.UI + "MESSENGER/MESSENGER.ISP", 0);
		
		// Gift input uses its own explanation entry; fish-name editing and every other type share
		// one.
		if(inputType == enNICKNAME_INPUT_TYPE.GIFT)
		{
			textExplain = SETextMesh_Play.CreateTextMeshPlay(panel, 401070065u);
		}
		else if(inputType == enNICKNAME_INPUT_TYPE.EDIT_FISH_NAME)
		{
			textExplain = SETextMesh_Play.CreateTextMeshPlay(panel, 401070060u);
		}
		else
		{
			textExplain = SETextMesh_Play.CreateTextMeshPlay(panel, 401070060u);
		}
		textExplain.SetLeftCenterAlignment();
		textExplain.SetPosition(-235, -65);
		
		textName = SETextMesh_Play.CreateTextMeshPlay(panel, 401050020u);
		textName.SetCenterAlignment();
		textName.SetPosition(0, - 6);
		
		textName.textMesh.SetText(name);
		
		
		
		sprBtnConfirm = GUIHelperClass.CreateButton(panel, enGUI_GLOBAL_DIALOG_BTN.YES, 401010010u);
		sprBtnConfirm.SetPosition(-120, 64);
		
		sprBtnCancel = GUIHelperClass.CreateButton(panel,  enGUI_GLOBAL_DIALOG_BTN.NO, 401010020u);
		sprBtnCancel.SetPosition(120, 64);
		
		  
		  
		   
		   
		panel.SetScale(0);
	 	PlayObjectTransitionScale.CreateTransition(panel, Vector2.one, 0.5f);
		 
		panel.UpdateAnimationRecursively();
		
		// The key is -120 on the GUI override path and -120000 on the normal path. The removals
		// below clear both keys, since either one may be in use.
		if(panel.parentPlayObject == PlayObjectRootGUI.shared)
		{
			InputControl.shared.ADD_DelegateMethod_Override_GUI(new DelegateMethod_TouchBegin(TouchBegin), null, null, -120, false);
		}
		else
		{
			InputControl.shared.ADD_DelegateMethod(new DelegateMethod_TouchBegin(TouchBegin), null, null, -120000);
		}
	}
	
	public void PlayObjectTransitionEndDelegate_Hide(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{	
		panel.Destroy();
		Destroy(gameObject);
	}
	
	
	/// <summary>
	/// Returns true on every path, including touches outside both buttons. The delegate runs before
	/// input is removed, so a delegate that opens new input does so while this handler is still
	/// registered.
	/// </summary>
	private bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
	 	
		if(sprBtnConfirm.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
		{
			if(delegateConfirm != null)
			{
				delegateConfirm();
			}
			
			BF2Sound.PlayButtonPush();
			
			InputControl.shared.DEL_DelegateMethod_Override_GUI(-120);
			InputControl.shared.DEL_DelegateMethod(-120000);
			PlayObjectTransitionScale.CreateTransition(panel, Vector2.zero,  0.5f, 0, PlayObjectTransitionEndDelegate_Hide);
			return true;
		}
		else if(sprBtnCancel.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
		{
			if(delegateCancel != null)
			{
				delegateCancel();
			}
			BF2Sound.PlayButtonPush();
			InputControl.shared.DEL_DelegateMethod_Override_GUI(-120);
			InputControl.shared.DEL_DelegateMethod(-120000);
			PlayObjectTransitionScale.CreateTransition(panel, Vector2.zero,  0.5f, 0, PlayObjectTransitionEndDelegate_Hide);
			return true;
		}
		
		return true;
	}
	
	void Awake()
	{
		
	}
	
	/// <summary>
	/// Repeats both removals so the handler is released even if the object is destroyed without a
	/// button press.
	/// </summary>
	void OnDestroy ()
	{
		
		InputControl.shared.DEL_DelegateMethod_Override_GUI(-120);
		InputControl.shared.DEL_DelegateMethod(-120000);
	}
	
	 
}
