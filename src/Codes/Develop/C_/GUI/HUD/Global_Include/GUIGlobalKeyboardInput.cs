/*
 * Wraps Unity's on-screen keyboard as a single shared component. Open shows the keyboard and
 * enables the component. Update then polls it every frame until it closes, reports DONE or CANCEL
 * with the typed text through delegate_stateChange, and clears the keyboard and disables itself
 * again.
 */
using UnityEngine;
using System;

public class GUIGlobalKeyboardInput : MonoBehaviour
{
	TouchScreenKeyboard keyboard;
    public DelegateMethod_GlobalInput delegate_stateChange;
    String nickname = string.Empty;

	public static GUIGlobalKeyboardInput shared = null;

    /// <summary>
    /// Returns the existing instance or creates a new GameObject; AddComponent runs Awake, which
    /// sets shared.
    /// </summary>
    static public GUIGlobalKeyboardInput GetKeyboardInput()
    {
		if (shared != null)
		{
			return shared;
		}
        
        GameObject kObj = new GameObject("GUIGlobalKeyboardInput");
        return kObj.AddComponent<GUIGlobalKeyboardInput>();
    }
    


    void Awake()
    {
        shared = this;
        // Starts disabled so Update does no polling until Open is called.
        enabled = false;
    }
	

	
	public void Open(TouchScreenKeyboardType type)
    {
        Open(type, string.Empty);
    }
    public void Open(TouchScreenKeyboardType type, string text)
    {
        Open(type, text, string.Empty);
    }
    public void Open(TouchScreenKeyboardType type, string text, string alert)
    {
        nickname = text;
        keyboard = TouchScreenKeyboard.Open(text, type, false, false, false, false, alert);
        enabled = true;
    }

	void Update () {
        if (keyboard == null)
            return;

        // A keyboard that is no longer active but not done is reported as CANCEL before the done
        // check runs.
        if(keyboard.active == false && !keyboard.done)
        {
            if (delegate_stateChange != null)
                delegate_stateChange(enGLOBAL_INPUT_STATE.CANCEL,keyboard.text);

            keyboard = null;
            enabled = false;
            return;
        }

        if (keyboard.done)
        {
            if (delegate_stateChange != null)
                delegate_stateChange(enGLOBAL_INPUT_STATE.DONE, keyboard.text);

            keyboard = null;
            enabled = false;
            return;
        }

        if (keyboard.wasCanceled)
        {
            if (delegate_stateChange != null)
                delegate_stateChange(enGLOBAL_INPUT_STATE.CANCEL, keyboard.text);

            keyboard = null;
            enabled = false;
            return;
        }
	}

    void OnDestroy()
    {
		// Clearing shared lets the next GetKeyboardInput call create a fresh instance.
		keyboard = null;
        shared = null;
    }
	
}
