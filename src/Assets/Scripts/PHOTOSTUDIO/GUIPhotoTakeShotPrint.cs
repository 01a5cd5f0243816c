/*
 * Shows the captured picture as a print, with a flash and a shutter sound, then lets the user
 * share it, save it to the photo album, take another shot or go back to the studio. Print is the
 * entry point called by GUIPhotoTakeShotBtns: it takes ownership of the texture, stops the webcam
 * and shows the panel. TouchBegin and BackPressed act only when CheckInputEnable passes. The
 * retake button returns to the live preview and button panels once the shutter effect is reported
 * finished.
 */
using UnityEngine;

public class GUIPhotoTakeShotPrint : MonoBehaviour
{
	public static GUIPhotoTakeShotPrint shared				= null;

	PlayObjectPanel						panel;

	SETextMesh_Play						textNotice;
	SpritePlay							sprBG;

	SpritePlay							sprWindowLayout;
	AnimationPlay						aniPrint;

	SpritePlay							sprFacebook;
	SpritePlay							sprSaveToAlbum;
	SETextMesh_Play						textRetryPhoto;

	AnimationPlay						aniCamera;
	SpritePlay							sprBack;

	AnimationPlay						aniFlash;

	/// <summary>
	/// The captured picture is owned here and destroyed when it is replaced or on destroy.
	/// </summary>
	Texture2D							texPrint;

	/// <summary>
	/// Set to false when the shutter sound is requested and to true by ShutterEffectEndFromPlugin;
	/// it gates the retake button.
	/// </summary>
	bool								bShutterEffectEnd;


	public void		Print(Texture2D texPrint_)
	{
		// Frees the previous picture so repeated shots do not keep old textures.
		if (texPrint != null)		Object.DestroyImmediate(texPrint);

		texPrint						= texPrint_;

		// A temporary mask sprite lends its sprite data to print track 0 and is destroyed after
		// SetSpriteData and SetMotion.
		SpritePlay			sprPlay		= SpritePlay.CreateMask();
		aniPrint.GetAniTrackSpritePlay(0).SetSpriteData(sprPlay.GetSpriteData());
		aniPrint.GetAniTrackSpritePlay(0).SetMotion(0);
		texPrint.filterMode				= FilterMode.Bilinear;
		aniPrint.GetAniTrackSpritePlay(0).renderer.material.mainTexture	= texPrint;
		aniPrint.GetAniTrackSpritePlay(0).SetPosition(-480, -320);
		aniPrint.GetAniTrackSpritePlay(0).SetScalePixel(960, 640);

		sprPlay.Destroy();

		panel.gameObject.SetActive(true);

		// Both animations restart from frame zero for one loop; the flash's end delegate clears
		// aniPrint.bEndAnimation and hides the flash.
		aniPrint.SetFrameZero();
		aniPrint.bEndAnimation			= true;
		aniPrint.SetMaxLoopCnt(1);
		aniPrint.playEndDelegate		= PlayEndDelegate_Print;

		aniFlash.SetFrameZero();
		aniFlash.bEndAnimation			= false;
		aniFlash.SetMaxLoopCnt(1);
		aniFlash.playEndDelegate		= PlayEndDelegate_Flash;
		aniFlash.gameObject.SetActive(true);

		// The camera stream stays stopped while the print is shown, and the retake button restarts
		// it.
		if (WebCamStreamTexture.shared != null)		WebCamStreamTexture.shared.Stop();


		// Plays the shutter sound through an Android plugin; retake stays locked until the plugin
		// reports the end.
		using (AndroidJavaClass  jc   = new AndroidJavaClass("com.elmemex.support.UnitySupportPlugin"))
		{
			if (jc == null)
			{
				Debug.Log("com.elmemex.support.UnitySupportPlugin is null");

	            bShutterEffectEnd		= true;
			}
			else
			{
	            bShutterEffectEnd		= false;
				jc.CallStatic<AndroidJavaObject>("instance").Call("shootSound");
			}
		}
	}

    /// <summary>
    /// Receives the plugin's end signal; the string argument is ignored.
    /// </summary>
    void ShutterEffectEndFromPlugin(string temp)
	{
        bShutterEffectEnd				= true;
    }

	void PlayEndDelegate_Flash(PlayObjectBase obj)
	{
		aniPrint.bEndAnimation			= false;
		aniFlash.gameObject.SetActive(false);
	}

	void PlayEndDelegate_Print(PlayObjectBase obj)
	{
	}

	/// <summary>
	/// Completes the photo achievement only if it is not already complete and sets up its reward,
	/// then returns true to the confirm dialog.
	/// </summary>
	bool ResultSuccessConfirm()
	{
		if (UserAchievement.shared.GetAchievementState(701010100) != enACHIEVEMENT_STATE.COMPLETE)
		{
			//	도전!
			UserAchievement.shared.SetComplete(701010100);
			GUIAchievementReward.shared.SetupReward(701010100);
		}

		return true;
	}

	/// <summary>
	/// Upload callback: hides the waiting indicator, then shows either the success dialog, whose
	/// confirm grants the achievement, or the failure dialog.
	/// </summary>
	void PublishPictureResult(bool bResult)
	{
		GUIGlobalWaiting.Hide();
		if (bResult)
			GUIGlobalDialog.Create_Confirm(ResultSuccessConfirm).Show(409060060);
		else
			GUIGlobalDialog.Create_Confirm(null).Show(409060070);

	}

	bool		BackPressed()
	{
		//	종료
		if (CheckInputEnable() == false)			return false;
		BF2Sound.PlayButtonPush();
		BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.PHOTO_STUDIO);
		return true;
	}

	/// <summary>
	/// Touches and back presses count only while the print panel is shown and
	/// aniPrint.bEndAnimation is true.
	/// </summary>
	bool CheckInputEnable()
	{
		if (panel.gameObject.activeSelf == false)			return false;
		if (aniPrint.bEndAnimation == false)				return false;
		return true;
	}

	public bool		TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		if (CheckInputEnable() == false)			return false;

		if (sprFacebook.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
		{
			BF2Sound.PlayButtonPush();
			// The waiting indicator stays up until PublishPictureResult hides it.
			GUIGlobalWaiting.Create(409020080, null);

			BF2TableElementString		pText	= BF2Table.shared.GetElement_STRING(409020070);
			// Uploads a PNG of the picture with a caption taken from the string table.
			BF2FacebookHandler.shared.publishPicture(PublishPictureResult, pText.GetString(), texPrint.EncodeToPNG());

			return true;
		}
		if (sprSaveToAlbum.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
		{
			BF2Sound.PlayButtonPush();
			BF2FilePath.SaveToPhotoAlbum("BigFish2_Studio", texPrint);
			// The confirm dialog opens directly after SaveToPhotoAlbum returns.
			GUIGlobalDialog.Create_Confirm(null).Show(409060080);

			return true;
		}
		if (aniCamera.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
		{
			BF2Sound.PlayButtonPush();
			// The touch is consumed even while the shutter effect runs; the panel switches back to
			// the live preview only after it ends.
			if (bShutterEffectEnd)
			{
				panel.gameObject.SetActive(false);

				if (WebCamStreamTexture.shared != null)			WebCamStreamTexture.shared.Play();

				GUIPhotoTakeShotPreview.shared.panel.gameObject.SetActive(true);
				GUIPhotoTakeShotBtns.shared.panel.gameObject.SetActive(true);
			}
			return true;
		}
		if (sprBack.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
		{
			// BackPressed's result is ignored; the touch counts as handled either way.
			BackPressed();
			return true;
		}

		return false;
	}

	void	Awake()
	{
		shared							= this;

		// The background is parented to the stage rather than the panel and scaled far beyond the
		// screen, so it stays visible when the panel is hidden.
		sprBG							= GUIPhotoStudioMain.CreatePhotoSprite(GUIPhotoTakeShotCustum.shared, enPHOTOSTUDIO_SPR.BG);
		sprBG.SetPosition(480, 320);
		sprBG.SetScale(10000, 10000);

		panel							= PlayObjectPanel.CreatePanel(GUIPhotoTakeShotCustum.shared, "GUIPhotoTakeShotPrint");

		textNotice						= SETextMesh_Play.CreateTextMeshPlay(panel, 409040340);
		textNotice.SetLeftCenterAlignment();
		textNotice.SetPosition(48, 54);

		sprWindowLayout					= GUIPhotoStudioMain.CreatePhotoSprite(panel, enPHOTOSTUDIO_SPR.WINDOW_LAYOUT);
		sprWindowLayout.SetPosition(480, 302);

		sprFacebook						= GUIPhotoStudioMain.CreatePhotoSprite(panel, enPHOTOSTUDIO_SPR.FACEBOOK);
		sprFacebook.SetPosition(676, 250);
		sprFacebook.CreateText(409040350);
		sprFacebook.GetTextMesh_Play().SetLeftCenterAlignment();
		sprFacebook.GetTextMesh_Play().SetPosition(63, 0);

		sprSaveToAlbum					= SpritePlay.CreateSpritePlay(panel, BF2FilePath.MINIGAME + "PHOTOSTUDIO/MINI_PHOTOSTUDIO_SAVE.ISP", 0);
		sprSaveToAlbum.SetPosition(676, 366);
		sprSaveToAlbum.CreateText(409040355);
		sprSaveToAlbum.GetTextMesh_Play().SetLeftCenterAlignment();
		sprSaveToAlbum.GetTextMesh_Play().SetPosition(63, 0);

		textRetryPhoto					= SETextMesh_Play.CreateTextMeshPlay(panel, 409040360);
		textRetryPhoto.SetLeftCenterAlignment();
		textRetryPhoto.SetPosition(60, 570);

		aniCamera						= GUIPhotoStudioMain.CreatePhotoAnimation(panel, enPHOTOSTUDIO_ANI.CAMERA);
		aniCamera.SetPosition(823, 575);

		sprBack							= SpritePlay.CreateSpritePlay(panel, BF2FilePath.BUTTON + "UI_BACK_BUTTON.ISP", 0);
		sprBack.SetPosition(885, 50);

		aniPrint						= GUIPhotoStudioMain.CreatePhotoAnimation(panel, enPHOTOSTUDIO_ANI.PRINTING);
		aniPrint.bEndAnimation			= false;
		aniPrint.SetMaxLoopCnt(1);
		aniPrint.SetPosition(480, 320);

		aniFlash						= GUIPhotoStudioMain.CreatePhotoAnimation(panel, enPHOTOSTUDIO_ANI.FLASH);
		aniFlash.bEndAnimation			= false;
		aniFlash.SetMaxLoopCnt(1);
		aniFlash.SetPosition(480, 320);


		// Updates all of the panel's animations once; the panel then stays hidden until Print
		// shows it.
		panel.UpdateAnimationRecursively();

		panel.gameObject.SetActive(false);
		// Touch and back-press handlers share key 1003, and OnDestroy removes both.
		InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, 1003);
		InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed, 1003);
	}

	void OnDestroy()
	{
		if (texPrint != null)		Object.DestroyImmediate(texPrint);
		shared							= null;
		InputControl.shared.DEL_DelegateMethod(1003);
		InputControl.shared.DEL_DelegateMethod_BackPressed(1003);
	}
}
