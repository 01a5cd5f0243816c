/*
 * Runs the loading screen between scenes. Awake clears the previous scene's state, starts
 * unloading unused assets, mutes audio, blocks input, and shows either an intro tip or a loading
 * animation. For logged-in accounts it also starts a server sync. FixedUpdate waits for the sync
 * and the unload, loads the next scene additively, counts down a short delay, and then fades out
 * the tip and the previous root. The fade's end callback restores audio and input, destroys this
 * object and unloads assets again.
 */
using UnityEngine;
using ElmeMex.Game.BigFish2;

public class LoadingManager : BFPacketHandler 
{
	public static LoadingManager shared = null;
	
	AsyncOperation asyncOp = null;
	
	/// <summary>
	/// While true, FixedUpdate_Others does not start the next scene; SyncToServerResult clears it.
	/// </summary>
	bool bNeedCheckSyncToServerProcessDone = false;
	bool bNeedCheckUnloadUnUsedAssetDone = true;
	bool bIntroTipFadeIn = false;
	
	SETextMesh_Play tip;
	
	/// <summary>
	/// Counted down only after the next scene load has begun. Inside FixedUpdate, Time.deltaTime
	/// equals the fixed step, so with a 0.02 s step this takes five steps.
	/// </summary>
	float fDelayTime = 0.1f;
	bool bNextSceneLoading = false;
	
	protected override void Awake ()
	{
		base.Awake ();
		
		shared = this;
		

		BF2Screen.AutoRotateOn();
		PlayObjectTransitionManager.shared.ClearAll();
		SESoundManager.shared.AllStop(); 

		// 언어 셋팅
		if(!BF2TableElementString.CurrentLanguage.Equals(SettingInfo.shared.nLanguage) )
		{
			// 폰트삭제
			SETextMesh.RemoveFonts();
		
			// Fonts are removed before the string table is reloaded in the new language and are
			// rebuilt after it.
			BF2TableElementString.CurrentLanguage = SettingInfo.shared.nLanguage;
			BF2Table.shared.Load();
			
			// 폰트로드
			SETextMesh.InitFonts();
		}
	
		if(BF2SceneLevel.shared.bUserPlayData)
		{
			GameObject goUserPlayData = GameObject.Find("UserPlayData");
			DestroyImmediate(goUserPlayData);
		
			// The existing UserPlayData object is replaced with a fresh prefab instance. The flag
			// is then cleared so this happens only once per request.
			goUserPlayData = Instantiate(BF2Global.shared.prefab_UserPlayData) as GameObject;
			goUserPlayData.name = "UserPlayData";
			BF2SceneLevel.shared.bUserPlayData = false;	
		}
		
		asyncOp = BF2SceneLevel.shared.UnLoadUnUsedAssets("LoadingManager - Awake");
		
		// Sound and input stay off until PlayObjectTransitionEndDelegate restores them.
		AudioListener.volume = 0;
		
		InputControl.shared.InputDisable();
		
		if(!BF2SceneLevel.shared.NextScene.Equals(SCENE_LEVEL_NAME.AQUARIUM) )
		{
			UserAquariumInfo.SetbVisitMode(false);
		}
		
		if(BF2SceneLevel.shared.PrevScene.Equals(SCENE_LEVEL_NAME.INTRO))
		{
			Camera.main.backgroundColor = new Color(0f, 0f, 0f, 1f);
			SetupFirstLoadingScene();
		}
		else
		{
			Camera.main.backgroundColor = new Color(0.1f, 0.1f, 0.1f, 1f);
		
			SetupLoadingScene();
			
			if(AccountInfo.shared.AccountType != enACCOUNT_TYPE.NONE 
				&& !BF2SceneLevel.shared.NextScene.Equals(SCENE_LEVEL_NAME.CHARACTER_SELECT) )
			{
				bNeedCheckSyncToServerProcessDone = true;
				if(BF2SceneLevel.shared.NextScene.Equals(SCENE_LEVEL_NAME.AQUARIUM) 
					&& !UserAquariumInfo.GetbVisitMode() ) 
				{
                	// A non-visit aquarium load first requests the caught-fish gift box; the
                	// login-check sync follows its reply or a disconnect.
                	RequestIfLogin(requestSend_GetCaughtFishGiftBox);
				}
				else
				{
					GUIGlobalLoginCheck.LoginCheck(SyncToServerResult,true);
				}
			} 
		}
		
		MultiplayData.shared.SetBlockingRequestMatching(false);
	}
	
	
	
	bool requestSend_GetCaughtFishGiftBox(bool bConnect)
	{
		// Without a connection the gift box is skipped and the login-check sync starts directly.
		if(bConnect)
		{
			BFProxyServer.shared.Server.GetCFGiftBox();	
			return true;
		}
		else
		{
			GUIGlobalLoginCheck.LoginCheck(SyncToServerResult,true);
			return false;
		}
	}

	
	protected override void ServerEventHandler (NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		base.ServerEventHandler (code, retCode, param1, param2);
		
		
		switch(code)
		{
		case NOTIFY_EVENT_CODE.GET_CFGIFT_BOX:
			// A reply is acted on only while bWaitingResponse is set. Clearing it keeps a repeated
			// reply from starting a second login check.
			if(!bWaitingResponse) return;
			bWaitingResponse = false;
			GUIGlobalLoginCheck.LoginCheck(SyncToServerResult,true);
			break;
		
		
		case NOTIFY_EVENT_CODE.DISCONNECT_FROM_SERVER:
			if(bWaitingResponse) 
			{
				// A disconnect during the wait still moves on to the login check, so loading does
				// not stall on the sync flag.
				GUIGlobalLoginCheck.LoginCheck(SyncToServerResult,true);
			}			
			bWaitingResponse = false;
			break;
		}
	}
	
	public void PlayObjectTransitionEndDelegate_IntroTipFadeIn(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		bIntroTipFadeIn = true;
	}		
	
	void SetupFirstLoadingScene()
	{
		tip = SETextMesh_Play.CreateTextMeshPlay(PlayObjectRoot.shared, 402020010, BF2TableElementString.GetTable(402020010).GetRandomIndex() );		
		
		PlayObjectTransitionColor.CreateTransitionFadeIn(tip, 0.25f, PlayObjectTransitionEndDelegate_IntroTipFadeIn );
		
		tip.SetPosition(480.0f, 320.0f );
		tip.textMesh.SetAnchor(TextAnchor.MiddleCenter);
        tip.textMesh.SetAlignment(TextAlignment.Center);
		
    	PlayObjectRoot.shared.enabled = true;
    	PlayObjectRoot.shared.UpdateAnimationRecursively();
	}
	
	void SetupLoadingScene()
	{
		AnimationPlay aniTmp = null;
		if(BF2SceneLevel.shared.NextScene == SCENE_LEVEL_NAME.AQUARIUM)
		{
			aniTmp = AnimationPlay.CreateAnimationPlay(PlayObjectRoot.shared, BF2FilePath.UI + "UI_LOADING.ANI", 1);
		}
		else
		{
			// Random.Range with ints excludes the upper bound, giving 0 to 3. These map to clips
			// 0, 2, 3 and 4; clip 1 is used only for the aquarium.
			int nRand = Random.Range(0, 4);
			if(nRand == 0)
			{
				aniTmp = AnimationPlay.CreateAnimationPlay(PlayObjectRoot.shared, BF2FilePath.UI + "UI_LOADING.ANI", 0);
			}
			else if(nRand == 1)
			{
				aniTmp = AnimationPlay.CreateAnimationPlay(PlayObjectRoot.shared, BF2FilePath.UI + "UI_LOADING.ANI", 2);
			}
			else if(nRand == 2)
			{
				aniTmp = AnimationPlay.CreateAnimationPlay(PlayObjectRoot.shared, BF2FilePath.UI + "UI_LOADING.ANI", 3);
			}
			else
			{
				aniTmp = AnimationPlay.CreateAnimationPlay(PlayObjectRoot.shared, BF2FilePath.UI + "UI_LOADING.ANI", 4);
			}

		}

		aniTmp.SetPosition(480.0f, 320.0f );
		
		tip = SETextMesh_Play.CreateTextMeshPlay(PlayObjectRoot.shared, 401020020, BF2TableElementString.GetTable(401020020).GetRandomIndex() );

		tip.SetPosition(480.0f, 440.0f );
		tip.textMesh.SetAnchor(TextAnchor.UpperCenter);
	    tip.textMesh.SetAlignment(TextAlignment.Center);
		tip.textMesh.SetLineSpacing(1.3f);
		
    	PlayObjectRoot.shared.enabled = true;
    	PlayObjectRoot.shared.UpdateAnimationRecursively();
	}
	
	void NextSceneLoading()
	{
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		Application.LoadLevelAdditiveAsync(BF2SceneLevel.shared.NextScene);			
		BF2SceneLevel.shared.CurrentScene = BF2SceneLevel.shared.NextScene;

		bNextSceneLoading = true;
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{	
		if(SEUIManager.shared != null)
		{
			SEUIManager.shared.uiCameras[0].camera.enabled = true;
		}
		
		AudioListener.volume = 1f;	
		SESoundManager.shared.SetFadeIn(0.5f);
		
		// Destroys everything owned by the previous scene's root, which FixedUpdate faded out, and
		// drops the reference.
		PlayObjectRoot.prevShared.GetPlayObjectManager().DestroyAllObject(true);		
		PlayObjectRoot.prevShared = null;

		PlayObjectRoot.shared.enabled = true;
		if(PlayObjectRootGUI.shared != null) PlayObjectRootGUI.shared.enabled = true;
		
		if(BGMScript.shared != null)
		{
			BGMScript.shared.audio.volume = 0;
			BGMScript.shared.audio.Play();
			BGMScript.shared.SetFadeIn(0.5f);
		}

		SEEntireFade.Shared().FadeIn(0.5f, null, new Color(0.1f, 0.1f, 0.1f, 0f)); 
		InputControl.shared.InputEnable();
		
		Destroy(gameObject);
		
		BF2SceneLevel.shared.UnLoadUnUsedAssets("LoadingManager - End");
	}

	
	void FixedUpdate_PrevIntro()
	{
		// Intro path: wait for the asset unload, then for the tip fade-in to finish, then start
		// loading, then run down the delay.
		if(bNeedCheckUnloadUnUsedAssetDone)
		{
			if(asyncOp.isDone)
			{
				bNeedCheckUnloadUnUsedAssetDone = false;
			}
		}
		else
		{
			if(bIntroTipFadeIn && !bNextSceneLoading)
			{
				NextSceneLoading();
			}
			else if(bNextSceneLoading)
			{
				fDelayTime -= Time.deltaTime;
			}				
		}
	}
	
	void FixedUpdate_Others()
	{
		// Nothing moves forward while the server sync is pending; the asset unload is checked only
		// after that.
		if(bNeedCheckSyncToServerProcessDone)
		{
		}		
		else if(bNeedCheckUnloadUnUsedAssetDone)
		{
			if(asyncOp != null && asyncOp.isDone)
			{
				NextSceneLoading();
				
				bNeedCheckUnloadUnUsedAssetDone = false;
			}
		}
		else
		{
			fDelayTime -= Time.deltaTime;
		}
	}

	void FixedUpdate ()
	{
		if(BF2SceneLevel.shared.PrevScene.Equals(SCENE_LEVEL_NAME.INTRO))
		{
			FixedUpdate_PrevIntro();
		}
		else
		{
			FixedUpdate_Others();
		}
	
		// Fires once loading has finished and the delay has run out. Checking that prevShared is
		// not already in a transition stops a new fade being created on every fixed step.
		if(!Application.isLoadingLevel 
			&& fDelayTime <= 0
			&& !PlayObjectTransitionManager.shared.IsContain(PlayObjectRoot.prevShared) 
			)
		{
			PlayObjectTransitionColor.CreateTransition(tip, new Color(0f, 0f, 0f, 0f) , 1f, 0, null);
			PlayObjectTransitionColor.CreateTransition(PlayObjectRoot.prevShared, new Color(0f, 0f, 0f, 1f) , 1f, 0, PlayObjectTransitionEndDelegate );
		}	
	}	
	
	void SyncToServerResult (bool bResult)
	{
		bNeedCheckSyncToServerProcessDone = false;
	}	
	
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		shared = null;
	}
}
