/*
 * Asks the player for a name on the shared on-screen keyboard and reports it through a callback.
 * TryInput makes a throwaway object that holds the callback, and Open shows the keyboard. A failed
 * check on the submitted text shows a notice whose button calls Open again. A passing name goes to
 * GUIGlobalNameCheckDialog, whose confirm runs Close (callback, then destroy) and whose cancel
 * reopens the keyboard.
 */
using UnityEngine;

public class GUIGlobalNickNameInput : MonoBehaviour {
	public static GUIGlobalNickNameInput    shared;
	
	private System.Action<string>		actionResult;	
	enNICKNAME_INPUT_TYPE   inputType;
	
	string  textInputName = string.Empty;
	public static void TryInput(System.Action<string> actionResult_,   string textInputName_, enNICKNAME_INPUT_TYPE inputType)
	{
		GameObject go = new GameObject("GUIGlobalNickNameInput");
		
		GUIGlobalNickNameInput globalName = go.AddComponent<GUIGlobalNickNameInput>();
		globalName.textInputName = textInputName_;
		globalName.actionResult = actionResult_;
		globalName.inputType = inputType;
		
		globalName.Open();
	}
	
	void Awake()
	{
		shared = this;
	}
	
	private bool Open()
	{	
		GUIGlobalKeyboardInput.GetKeyboardInput().Open(TouchScreenKeyboardType.EmailAddress, textInputName,BF2Table.shared.GetElement_STRING(401060040u).GetString());
		GUIGlobalKeyboardInput.GetKeyboardInput().delegate_stateChange = DelegateMethod_GlobalInput;
		return true;
	}
	
	private bool Close()
	{
		actionResult(textInputName);
		DestroyImmediate(gameObject);
		return true;
	}
	
	 
	public void DelegateMethod_GlobalInput(enGLOBAL_INPUT_STATE state, string text)
	{
		// Stored before validation, so a reopened keyboard starts from the rejected text.
		textInputName = text;
		
		if(textInputName.ToUpper().Equals("elmemex".ToUpper()))
		{
			GUIGlobalDialog.Create_Confirm(Open).Show(401060200u);
			return;
		}
		
		if(NickName.CheckLength (text) == false)
		{
			GUIGlobalDialog.Create_Confirm(Open).Show(401060070u);
			return;
		}
		
		if(NickName.CheckCharset (text) == false)
		{
			GUIGlobalDialog.Create_Confirm(Open).Show(401060060u);
			return;
		}
		
		GUIGlobalNameCheckDialog.Create(NickName.MakeUserNameForFont(textInputName), Close, Open, inputType);
	}
	
	
	void OnDestroy()
	{
		shared = null;
	}
}
