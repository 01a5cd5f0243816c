/*
 * Runs the shop main screen. Awake gathers the camera and BGM objects, picks one ShopStateBase
 * singleton from the coin-use shop state, builds the speech bubble, and finds the menu animations.
 * It then registers touch and back handlers under id 502, which OnDestroy removes. A touch on a
 * menu collision box does one of four things: it opens a category UI, asks before going to the
 * aquarium scene, calls the state's quest, or leaves the shop. FixedUpdate drives the speech
 * timers and, once the screen fade is inactive, starts a login check followed by an in-app
 * purchase sync.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShopMainManager : MonoBehaviour
{
		/// <summary>
		/// Set in Awake and cleared in OnDestroy. The ShopState classes call back through it to
		/// show speech, so they need a live instance.
		/// </summary>
		public static ShopMainManager	shared = null;
		public MainShopCategoryUI		mainShopCategoryUI;
		public GUIGlobalSpeech			kumaSpeech = new GUIGlobalSpeech();
		/// <summary>
		/// A touch counts as a hit on a shop button only when checkCollisionWithPoint returns this
		/// id.
		/// </summary>
		private enum SHOP_COLBOX : int { ID = (int)10 }

		/// <summary>
		/// Null until SetShopState runs. The speech timer, touch handling and retry code all call
		/// into it.
		/// </summary>
		private ShopStateBase							mainShopKumaState;
		private Dictionary<SHOP_STATE, ShopStateBase>	DicMainShopKumaState = new Dictionary<SHOP_STATE, ShopStateBase>();
		private AnimationPlay							aniMainShopDev, aniMainShopMenu;
		private GameObject								MainCameraObj, UICameraObj, BGMObject;

		/// <summary>
		/// Seconds left before the visible bubble hides itself. A value of zero or less means the
		/// timer never hides it.
		/// </summary>
		private float									fSpeechShowTime;
		/// <summary>
		/// Counts down only while the bubble is hidden. When it reaches zero, the current state
		/// shows its speech and the count restarts at 10 seconds.
		/// </summary>
		private float									kumaSpeechDelayTime = 10.0f;
		/// <summary>
		/// Cleared the first time the fade is seen inactive, so the login check and purchase sync
		/// start at most once per manager instance.
		/// </summary>
		private bool									bNeedSyncToServer = true;

		public GameObject GetMainCameraObj(){ return MainCameraObj; }
		public GameObject GetUICameraObj(){ return UICameraObj; }

		private void	InitCamera()
		{
			MainCameraObj = Camera.main.gameObject;
			UICameraObj = GameObject.Find("UICameraObject");
		}

		/// <summary>
		/// Setting enabled to false also stops Unity calling FixedUpdate, which pauses both speech
		/// timers and the pending server sync.
		/// </summary>
		public void SetActiveMainShop(bool active)
		{
			if(active)
				PlayObjectRoot.shared.Active();
			else
				PlayObjectRoot.shared.InActive();
			enabled = active;
		}

		private void CheckShopUseCoin()
		{
			UserUseCoinDataInfo.shared.CheckShopUseCoinCycle_Day();
		}

		private void	SetShopAniButtons()
		{
			// TouchBegin_ShopButton uses both animations directly, so Awake calls this before
			// registering input.
			aniMainShopDev = PlayObjectRoot.shared.playObjectManager.FindAniPlayByContatins("SHOP_MAIN_DEV.ANI");
			aniMainShopMenu = aniMainShopDev.GetAniTrackPlayObjectBaseForName("SHOP") as AnimationPlay;
		}

		private void	InitKumaSpeech()
		{
			kumaSpeech.Set(enGUI_GLOBAL_SPEECH_TYPE.NORMAL, enGUI_GLOBAL_SPEECH_POINT.BOTTOM_RIGHT, 0.5f);
			kumaSpeech.SetPosition(new Vector2(414.0f, 254.0f));
			BF2Stage_Map_Layer mapLayer = BF2Stage.shared.GetCurrentMap().GetStageMapLayer(BF2STAGE_LAYER.C);
			kumaSpeech.TextMeshPlay.SetAnchor(TextAnchor.LowerLeft);
			// The bubble's panel is appended last to the C layer's play-object manager of the
			// current map.
			mapLayer.stageTransform.playObjectManager.InsertToLast(kumaSpeech.GetPanel());
		}

		private void InitShopSound()
		{
            BGMObject = GameObject.Find("BGM");
		}

		private void	InitShopState()
		{
			// Cleared first so a second call does not throw on duplicate keys.
			DicMainShopKumaState.Clear();
			DicMainShopKumaState.Add(SHOP_STATE.BAD,		ShopStateBad.Shared());
			DicMainShopKumaState.Add(SHOP_STATE.GOOD,		ShopStateGood.Shared());
			DicMainShopKumaState.Add(SHOP_STATE.NORMAL,		ShopStateNormal.Shared());
		}

		private void	DestroyShopState()
		{
			foreach (SHOP_STATE state in Enum.GetValues(typeof(SHOP_STATE)))
			{
				DicMainShopKumaState[state].DestroyShopState();
			}
		}




		public void	ShowKumaSpeech(uint tableID)
		{
			ShowKumaSpeech(tableID, 6.0f);
		}

		/// <summary>
		/// fSpeechShowTime is set before the early return. Asking again for the text already
		/// showing therefore only refreshes its timer, without replaying the 0.5-second scale-up.
		/// </summary>
		public void	ShowKumaSpeech(uint tableID, float fShowTime)
		{
			if(kumaSpeech == null)
				return;
			fSpeechShowTime = fShowTime;
			if(kumaSpeech.TextMeshPlay.GetTable() != null && kumaSpeech.TextMeshPlay.GetTable().UIID == tableID &&
				kumaSpeech.GetPanel().gameObject.activeSelf == true)	return;
			kumaSpeech.TextMeshPlay.SetTable(tableID, -1);
			kumaSpeech.UpdateTRS();
			kumaSpeech.GetPanel().gameObject.SetActive(true);
			kumaSpeech.Show_ScaleUP(0.5f);
		}

		private void	HideSpeech()
		{
			if(kumaSpeech == null)
				return;
			if(kumaSpeech.GetPanel().gameObject.activeSelf == false)
				return;
			// Zeroing the timer stops the countdown in UpdateKumaSpeech when the bubble is hidden
			// before its time runs out.
			fSpeechShowTime = 0.0f;
			kumaSpeech.Hide_ScaleDOWN(0.5f);
		}

		private void	UpdateKumaSpeech()
		{
			if(kumaSpeech != null)
			{
				if(kumaSpeech.GetPanel().gameObject.activeSelf == true)
				{
					// Clip Speech .. 
					SERect rect = new SERect(300.0f, 0.0f, 760.0f, 640.0f);
					// The fixed rectangle goes through the inverse of the current map's animation
					// matrix before it clips the bubble.
					rect.MultplyMatrix(BF2Stage.shared.GetCurrentMap().stageTransform.matAniMatrix_Inverse);
					kumaSpeech.ClipScale(rect);

					// Show Speech
					if(fSpeechShowTime > 0.0f)
					{
						// Example: the default 6 seconds at a 0.02 s fixed step hides the bubble
						// after about 300 steps.
						fSpeechShowTime -= Time.deltaTime;
						if(fSpeechShowTime <= 0.0f)
							HideSpeech();
					}
				}
				else
				{
					// This delay is not reset when other callers show a bubble, so it resumes
					// where it stopped once the panel is hidden again.
					kumaSpeechDelayTime -= Time.deltaTime;
					if(kumaSpeechDelayTime <= 0.0f)
					{
						mainShopKumaState.ShowKumaSpeech();
						kumaSpeechDelayTime = 10.0f;
					}
				}
			}
		}



        // ================================================================================================
        //	Function : FixedUpdate For Menu
        // ================================================================================================
        void FixedUpdate()
        {
			UpdateKumaSpeech();

			// The flag is cleared before the login check starts, so later steps never begin a
			// second check, even if this one fails.
			if(SEEntireFade.Shared() != null &&
				SEEntireFade.Shared().gameObject.activeSelf == false &&
				bNeedSyncToServer == true)
			{
				bNeedSyncToServer = false;
				GUIGlobalLoginCheck.LoginCheck(new System.Action<bool>(LoginCheckResult), false);
			}

        }

		// ================================================================================================
		// Callback Functions
		private void IAP_SyncToServer_Result(bool bResult)
		{
		}
		private void LoginCheckResult(bool bResult)
		{
			if(bResult == true)
			{
				UserInAppPurchaseInfo.shared.SyncToServer(new System.Action<bool>(IAP_SyncToServer_Result));
			}
		}

		public void OnMainShopCategory(SHOP_TAB_INDEX tabIndex)
		{
			// The aquarium tab leaves the shop, so it first asks yes or no, and only OnAquariumOK
			// changes the scene.
			if( tabIndex == SHOP_TAB_INDEX.AQUARIUM)
			{
				BF2Sound.PlayButtonPush();
				GUIGlobalDialog.Create_YesNo(new DelegateMethod_Dialog_Btn(OnAquariumOK), null).Show((uint)405070030);
			}
			else
			{
				// The stage transform stays hidden while the category UI is open. OnExitCategoryUI
				// removes these two delegates and shows the stage again.
				mainShopCategoryUI = MainShopCategoryUI.CreateCategoryUIAll();
				mainShopCategoryUI.SetCategoryOptionAll();
				mainShopCategoryUI.AddDelegateExitProcess(OnExitCategoryUI);
                mainShopCategoryUI.AddDelegateBuyCoinProcess(OnBuyItem_Coin);
                mainShopCategoryUI.CategoryIndex = tabIndex;
				BF2Stage.shared.GetCurrentMap().stageTransform.gameObject.SetActive(false);
			}
		}

		private bool	OnAquariumOK()
		{
			BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.AQUARIUM);
			return(true);
		}

        private void OnExitShop()
        {
			// When the shop came from the stage pause menu, the selection is reset. The player
			// then returns to the world map after a minigame, or to the same stage, whose
			// environment is first restored from StageManager.stageID.
			if(GUIStagePause.selectedMenu == enSTAGE_PAUSE_MENU.SHOP)
			{
				GUIStagePause.selectedMenu = enSTAGE_PAUSE_MENU.NONE;
				if(GUIStagePause.bExitFromMinigame == true)
					BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.WORLD_MAP);
				else
				{
					UserStagePlayingData.shared.SetStageManagerEnviroment(StageManager.stageID); 
					BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.STAGE);
				}
			}
			else
			{
				if(BF2SceneLevel.shared.TargetScene != null && BF2SceneLevel.shared.TargetScene != string.Empty)
					BF2SceneLevel.shared.GotoNextScene_Target();
				else
					BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.WORLD_MAP);
			}
        }

		private void SetShopState()
		{
			// The lookup needs InitShopState to have run first, and LoadShopStage needs BGMObject
			// from InitShopSound.
			SHOP_STATE state = UserUseCoinDataInfo.shared._ShopState_;
			mainShopKumaState = DicMainShopKumaState[state];
			mainShopKumaState.LoadShopStage(BGMObject);
            RetryInitKumaState();
		}

        private void RetryInitKumaState()
        {
            // Invoke finds the method by name, so renaming it breaks the retry. It repeats every
            // second until InitKumaOK returns true, which the base class does at once.
            if(!mainShopKumaState.InitKumaOK())
            {
                Invoke("RetryInitKumaState", 1.0f);
            }
        }

		private bool BackPressed()
		{
			// Returns true without leaving while prevShared is set, and false while a category UI
			// exists. Only when neither holds does back exit the shop.
			if(PlayObjectRoot.prevShared != null)
				return(true);

			if(MainShopCategoryUI.shared != null)
				return(false);

			OnExitShop();
			return(true);
		}

        public bool TouchBegin_ShopButton(Vector2 vLTPos, BF2Touch touch)
        {
			// Boxes are tested in a fixed order and the first hit wins. KUMA1 and EXIT are on the
			// device animation; the others are on its SHOP track. The method returns true whether
			// or not anything was hit.
			if(aniMainShopDev.GetAniTrackPlayObjectBaseForName("KUMA1").checkCollisionWithPoint(touch.GetLTScreenPositionRate()) == (int)SHOP_COLBOX.ID)
			{
				mainShopKumaState.OnKumaQuest();
			}
			else if(aniMainShopMenu.GetAniTrackPlayObjectBaseForName("AQUARIUM").checkCollisionWithPoint(touch.GetLTScreenPositionRate()) == (int)SHOP_COLBOX.ID)
			{
				OnMainShopCategory(SHOP_TAB_INDEX.AQUARIUM);
			}
			else if(aniMainShopMenu.GetAniTrackPlayObjectBaseForName("BANK").checkCollisionWithPoint(touch.GetLTScreenPositionRate()) == (int)SHOP_COLBOX.ID)
			{
				OnMainShopCategory(SHOP_TAB_INDEX.BANK);
			}
			else if(aniMainShopMenu.GetAniTrackPlayObjectBaseForName("ITEM").checkCollisionWithPoint(touch.GetLTScreenPositionRate()) == (int)SHOP_COLBOX.ID)
			{
				OnMainShopCategory(SHOP_TAB_INDEX.ITEM);
			}
			else if(aniMainShopMenu.GetAniTrackPlayObjectBaseForName("MAP").checkCollisionWithPoint(touch.GetLTScreenPositionRate()) == (int)SHOP_COLBOX.ID)
			{
				OnMainShopCategory(SHOP_TAB_INDEX.MAP);
			}
			else if(aniMainShopMenu.GetAniTrackPlayObjectBaseForName("MEMBERS").checkCollisionWithPoint(touch.GetLTScreenPositionRate()) == (int)SHOP_COLBOX.ID)
			{
				OnMainShopCategory(SHOP_TAB_INDEX.MEMBERS);
			}
			else if(aniMainShopDev.GetAniTrackPlayObjectBaseForName("EXIT").checkCollisionWithPoint(touch.GetLTScreenPositionRate()) == (int)SHOP_COLBOX.ID)
			{
				OnExitShop();
			}

			return(true);
        }

		public void OnExitCategoryUI(bool buyItem)
		{
			mainShopCategoryUI.DelDelegateExitProcess(OnExitCategoryUI);
			mainShopCategoryUI.DelDelegateBuyCoinProcess(OnBuyItem_Coin);
			BF2Stage.shared.GetCurrentMap().stageTransform.gameObject.SetActive(true);
		}


		//===========================================================
		private void OnBuyItem_Coin()
		{
		}
		//===========================================================


		public void TouchMove_ShopButton(Vector2 vLTPos, BF2Touch touch)
		{
		}
		
		public void TouchEnd_ShopButton(Vector2 vLTPos, BF2Touch touch)
		{
		}

        // ================================================================================================
        //	Function : Awake
        //	Comment  : Awake
        // ================================================================================================
        void Awake()
        {
			shared = this;
			gameObject.AddComponent<GUIAchievementReward>();

			InitCamera();
			InitShopSound();
			InitShopState();
			// Runs before SetShopState reads the shop state from the same UserUseCoinDataInfo.
			CheckShopUseCoin();
			SetShopState();
			InitKumaSpeech();
			SetShopAniButtons();

			InputControl.shared.ADD_DelegateMethod(TouchBegin_ShopButton, TouchMove_ShopButton, TouchEnd_ShopButton, 502);
			InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed, 502);

			// InitKumaSpeech must run before this call, because ShowKumaSpeech uses the bubble's
			// panel.
			mainShopKumaState.ShowKumaSpeech();
        }

        // ================================================================================================
        //	Function : OnDestroy
        //	Comment  : OnDestroy
        // ================================================================================================
        void OnDestroy()
        {
			DestroyShopState();
			shared = null;

			InputControl.shared.DEL_DelegateMethod(502);
			InputControl.shared.DEL_DelegateMethod_BackPressed(502);
		}
};
