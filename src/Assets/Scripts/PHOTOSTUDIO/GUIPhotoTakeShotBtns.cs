/*
 * Shows the photo-taking screen's exit, shutter and camera-switch buttons and handles touches on
 * them. The shutter renders the main camera into a Texture2D, hides the live preview and hands the
 * picture to GUIPhotoTakeShotPrint.Print. Exit returns to the photo studio scene, and the switch
 * button flips the webcam and rescales the preview.
 */
using UnityEngine;

public class GUIPhotoTakeShotBtns : MonoBehaviour
{
	public static GUIPhotoTakeShotBtns shared				= null;

	protected internal PlayObjectPanel	panel;

	SpritePlay							sprExit;
	SpritePlay							sprTakeShot;
	SpritePlay							sprToggle;

	void	Awake()
	{
		shared							= this;

		panel							= PlayObjectPanel.CreatePanel(GUIPhotoTakeShotCustum.shared, "GUIPhotoTakeShotBtns");

		sprExit							= GUIHelperClass.CreateButton(panel, enGUI_GLOBAL_DIALOG_BTN.NO, 401010160U);
		sprExit.SetPosition(160, 590);
		sprTakeShot						= GUIHelperClass.CreateButton(panel, enGUI_GLOBAL_DIALOG_BTN.YES, 409010010U);
		sprTakeShot.SetPosition(800, 590);

		sprToggle						= GUIPhotoStudioMain.CreatePhotoSprite(panel, enPHOTOSTUDIO_SPR.TOGGLE);
		// A negative X scale mirrors the toggle sprite horizontally.
		sprToggle.SetScale(-1, 1f);
		sprToggle.SetPosition(100, 80);

		// The handler is registered under key 1002, which is the key OnDestroy removes, so the two
		// must match.
		InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, 1002);
	}

	public void		MakePicture()
	{
		// Hides the buttons before rendering so they do not appear in the captured picture.
		panel.gameObject.SetActive(false);

		RenderTexture			rt			= RenderTexture.GetTemporary(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
		RenderTexture.active				= rt;
		Camera.main.targetTexture			= rt;
		Camera.main.camera.DoClear();
		Camera.main.camera.Render();

		Texture2D				tex			= new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		// ReadPixels copies from RenderTexture.active, so rt must still be active here; Apply then
		// uploads the pixels.
		tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		tex.Apply();

		// The camera target and the active texture are cleared before rt is destroyed, so the
		// camera renders to the screen again.
		Camera.main.targetTexture			= null;
		RenderTexture.active				= null;
		Object.DestroyImmediate(rt);

		GUIPhotoTakeShotPreview.shared.panel.gameObject.SetActive(false);

		// Print takes ownership of tex and destroys it when it is replaced or when Print's
		// component is destroyed.
		GUIPhotoTakeShotPrint.shared.Print(tex);
	}

	public bool		TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		// Returning false while hidden leaves the touch to other handlers, such as the print
		// panel.
		if (panel.gameObject.activeSelf == false)										return false;

		if (sprExit.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
		{
			BF2Sound.PlayButtonPush();
			BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.PHOTO_STUDIO);
			return true;
		}
		if (sprTakeShot.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
		{
			BF2Sound.PlayButtonPush();
			MakePicture();
			return true;
		}
		if (sprToggle.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
		{
			BF2Sound.PlayButtonPush();
			WebCamStreamTexture.shared.Toggle();
			// Front and rear cameras use different preview multipliers, so the size is recomputed
			// after a switch.
			GUIPhotoTakeShotPreview.shared.SetCamSize();
			return true;
		}

		return false;
	}

	void OnDestroy()
	{
		shared				= null;
		InputControl.shared.DEL_DelegateMethod(1002);
	}
}
