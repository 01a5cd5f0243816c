// The scene table: for each scene name (SCENE_LEVEL_NAME), the objects and scripts its Unity scene held, with the values
// the Inspector set, in their plainest working form. A scene's objects are all built before the first Awake; the
// scripts then wake in the order they are added here (Unity's script execution order): a script below may use the
// singletons of those above it.
using UnityEngine;
using static BF2.Inspector;

namespace BF2
{
	public static class Scenes
	{
		public static bool Build(string name)
		{
			switch (name)
			{
				case SCENE_LEVEL_NAME.INTRO: Intro(); return true;
				case SCENE_LEVEL_NAME.LOADING: Loading(); return true;
				case SCENE_LEVEL_NAME.MAIN_TITLE: MainTitle(); return true;
				case SCENE_LEVEL_NAME.CHARACTER_SELECT: CharacterSelect(); return true;
				case SCENE_LEVEL_NAME.WORLD_MAP: WorldMap(); return true;
				case SCENE_LEVEL_NAME.STAGE: Stage(); return true;
				case SCENE_LEVEL_NAME.STAGE_PREVIEW: StagePreview(); return true;
				case SCENE_LEVEL_NAME.AQUARIUM: Aquarium(true); return true;
				case SCENE_LEVEL_NAME.AQUARIUM_PREVIEW: Aquarium(false); return true;
				case SCENE_LEVEL_NAME.SHOP_MAIN: ShopMain(); return true;
				case SCENE_LEVEL_NAME.TUTORIAL: Tutorial(); return true;
				case SCENE_LEVEL_NAME.SETTING: Setting(); return true;
				case SCENE_LEVEL_NAME.USERINFO: UserInfo(); return true;
				case SCENE_LEVEL_NAME.WALL_OF_FISH: WallOfFish(); return true;
				case SCENE_LEVEL_NAME.PHOTO_STUDIO: PhotoStudio(); return true;
				case SCENE_LEVEL_NAME.PHOTO_TAKE_SHOT: PhotoTakeShot(); return true;
				case SCENE_LEVEL_NAME.PHOTO_PREVIEW: PhotoPreview(); return true;
			}
			return false;
		}

		// The first scene: the boot objects, which no code creates and which keep themselves (DontDestroyOnLoad),
		// then IntroManager, whose Awake plays the logo and starts the login check.
		static void Intro()
		{
			Add<StageCamera>(new GameObject("Main Camera", typeof(Camera)));
			Add<ExceptionHandler>("ExceptionHandler");
			BF2Global global = Add<BF2Global>("BF2Global");
			global.shader_ElmeMex_Sprite2DNone = Shader.Find("ElmeMex/Sprite2D-None");
			global.shader_ElmeMex_Sprite2DAlphaBlend = Shader.Find("ElmeMex/Sprite2D-AlphaBlend");
			global.shader_ElmeMex_Sprite2DAdditive = Shader.Find("ElmeMex/Sprite2D-Additive");
			global.shader_ElmeMex_Sprite2DAlphaBlend_ZTest = Shader.Find("ElmeMex/Sprite2D-AlphaBlend-ZTest");
			global.shader_ElmeMex_Sprite2DAdditive_ZTest = Shader.Find("ElmeMex/Sprite2D-Additive-ZTest");
			global.shader_ElmeMex_Sprite2DMask = Shader.Find("ElmeMex/Sprite2D-Mask");
			global.shader_ElmeMex_Sprite2D_WaterEffect_AlphaBlend = Shader.Find("ElmeMex/Sprite2D-WaterEffect-AlphaBlend");
			global.shader_ElmeMex_Sprite2D_WaterEffect_Additive = Shader.Find("ElmeMex/Sprite2D-WaterEffect-Additive");
			global.shader_ElmeMex_Line = Shader.Find("ElmeMex/Line");
			global.prefab_UserPlayData = Prefab("Prefabs/UserPlayData");
			Add<BF2SceneLevel>("BF2SceneLevel");
			Add<CreateSharedMesh>("CreateSharedMesh");
			Add<CreateSharedMesh_Mask>("CreateSharedMesh_Mask");
			Add<PlayObjectTransitionManager>("PlayObjectTransitionManager");
			Add<SESoundTable>("SESoundTable");
			Add<SESoundManager>("SESoundManager").prefabAudioSource = Prefab("Prefabs/AudioSource");
			// the table on InitData's object, which InitData keeps (BF2Table does not keep itself); the table first:
			// InitFonts reserves its characters
			GameObject data = new GameObject("InitData");
			Add<BF2Table>(data);
			Add<InitData>(data);
			Add<InputControl>("InputControl");
			Add<BFProxyServer>("BFProxyServer");
			// Facebook on one object, which FacebookManager keeps: SEFacebookEditor sends FacebookManager its answers
			// (SendMessage to SEFacebook's object) and the test account's ID; BF2FacebookHandler listens to FacebookManager
			GameObject facebook = new GameObject("FacebookManager");
			Add<FacebookManager>(facebook);
			Add<BF2FacebookHandler>(facebook);
			Add<SEFacebook>(facebook).facebookTestID = "100000000000001";
			Add<SEInAppPurchase>("SEInAppPurchase");
			Add<SENotificationManager>("SENotificationManager");
			Add<SENotification>("SENotification");
			Anglers(Add<AnglerInfo>("AnglerInfo"));
			FishProbability(Add<FishProbabiltyInfo>("FishProbabiltyInfo"));
			Add<MultiItemDropInfo>("MultiItemDropInfo");
			// the player's data (the prefab's instance in the scene), then what reads it
			Object.Instantiate(global.prefab_UserPlayData).name = "UserPlayData";
			Add<UserGiftBoxInfo>("UserGiftBoxInfo");
			Add<UserInAppPurchaseInfo>("UserInAppPurchaseInfo");
			Bgm();
			Add<PlayObjectRootCreate>("PlayObjectRoot");
			Add<IntroManager>("IntroManager");
		}

		// Between two scenes (BF2SceneLevel.GotoNextScene): LoadingManager shows a tip, then loads the next scene additively.
		static void Loading()
		{
			Add<PlayObjectRootCreate>("PlayObjectRoot");
			Add<LoadingManager>("LoadingManager");
		}

		// The title: MainMenuManager loads the map, StageCustumMainMenu adds the title, GUIMainMenuCustum the menus.
		static void MainTitle()
		{
			Scene();
			Add<MainMenuManager>("MainMenuManager");
			Add<StageCustumMainMenu>("StageCustumMainMenu");
			Add<GUIMainMenuCustum>("GUIMainMenuCustum");
		}

		// Every other scene of the 2D engine begins as the title does: its root (PlayObjectRootCreate), then its music.
		static void Scene()
		{
			Add<PlayObjectRootCreate>("PlayObjectRoot");
			Bgm();
		}

		static void CharacterSelect()
		{
			Scene();
			Add<CharacterSelectManager>("CharacterSelectManager");
			Add<GUICharacterSelectCustum>("GUICharacterSelectCustum");
		}

		// WorldMapManager loads the map; GUIWorldMapCustum's buttons use it.
		static void WorldMap()
		{
			Scene();
			Add<WorldMapManager>("WorldMapManager");
			Add<GUIWorldMapCustum>("GUIWorldMapCustum");
		}

		// Fishing: the Inspector-only tuning (as serialized: each class's own defaults), the GUI camera, then StageManager
		// (it reads the statics WORLD_MAP set), the HUD that asks it (GUIStageCustum) and the effects.
		static void Stage()
		{
			Scene();
			Add<FishDifficultInfo>("FishDifficultInfo");
			Add<FishGaugeInfo>("FishGaugeInfo");
			Add<PlaySinglePointInfo>("PlaySinglePointInfo");
			Add<FloatZoomCamera>(new GameObject("FloatZoomCamera", typeof(Camera)));
			Add<StageManager>("StageManager");
			Add<GUIStageCustum>("GUIStageCustum");
			Add<EffectStage>("EffectStage");
		}

		// The photo studio's views of a stage and of a photo frame (PhotoStudioMakeSnapshot loads them).
		static void StagePreview()
		{
			Scene();
			Add<StagePreviewManager>("StagePreviewManager");
		}

		static void PhotoPreview()
		{
			Scene();
			Add<PhotoPreviewManager>("PhotoPreviewManager");
		}

		// The aquarium: its sounds (found by name), the EZ GUI camera and manager (the UI scenes it loads register there)
		// with the GUI root and its camera, the layers and fish, then AquariumPlay. The preview has no UI.
		static void Aquarium(bool ui)
		{
			Scene();
			GameObject sounds = new GameObject("Sounds");
			foreach (string sound in new string[] { "FishTouch", "UIButtonEditorBuyAll", "UIButtonEditorBuyCancel", "UIButtonTombStone",
				"UIButtonCleanTombStone", "UIButtonRevivalTombStone", "UIButtonInvenSet", "UIButtonMainMenuPop" })
			{
				Child(sounds, sound).AddComponent<AudioSource>();
			}
			new GameObject("FishFoods");
			if (ui)
			{
				Camera uiCamera = new GameObject("UICameraObject").AddComponent<Camera>();
				Add<SEUIManager>("SEUIManagerObject").uiCameras = new EZCameraSettings[] { new EZCameraSettings { camera = uiCamera } };
				Add<FloatZoomCamera>(new GameObject("FloatZoomCamera", typeof(Camera)));
				Add<PlayObjectRootGUI>("PlayObjectRootGUI");
			}
			Add<AquariumMainCamera>("AquariumMainCamera");
			Add<AquariumLayer>("AquariumLayer");
			Add<AquariumFishObjectManager>("AquariumFishObjectManager");
			Add<AquariumPlay>("AquariumPlay");
		}

		// Kuma's shop: the catalogue (MainShopCategoryUI) is made by code when opened.
		static void ShopMain()
		{
			Scene();
			Add<ShopMainManager>("ShopMainManager");
		}

		static void Tutorial()
		{
			Scene();
			Add<GUITutorialCustum>("GUITutorialCustum");
		}

		static void Setting()
		{
			Scene();
			Add<SettingManager>("SettingManager");
			Add<GUISettingCustum>("GUISettingCustum");
		}

		static void UserInfo()
		{
			Scene();
			Add<GUIUserInfoCustum>("GUIUserInfoCustum");
		}

		static void WallOfFish()
		{
			Scene();
			Add<GUIWallOfFishCustum>("GUIWallOfFishCustum");
		}

		static void PhotoStudio()
		{
			Scene();
			Add<PhotoStudioManager>("PhotoStudioManager");
			Add<GUIPhotoStudioCustum>("GUIPhotoStudioCustum");
		}

		static void PhotoTakeShot()
		{
			Scene();
			Add<PhotoTakeShotManager>("PhotoTakeShotManager");
			Add<GUIPhotoTakeShotCustum>("GUIPhotoTakeShotCustum");
		}

		// The scene's music: BF2Stage sets its clip from the map, LoadingManager fades it in.
		static void Bgm()
		{
			GameObject go = new GameObject("BGM");
			go.AddComponent<AudioSource>().loop = true;
			Add<BGMScript>(go);
		}

		// AnglerInfo: each angler's animation (Data/03_CHARACTERS/<ResourceFile>.ANI), place on the stage and abilities.
		static void Anglers(AnglerInfo info)
		{
			info.joe = Angler("CHARACTER_JOE", 100, 500f);
			info.branden = Angler("CHARACTER_BRANDEN", 110, 450f);
			info.ariel = Angler("CHARACTER_ARIEL", 90, 550f);
		}

		static AnglerInfoData Angler(string resource, int stamina, float maxDistance)
		{
			AnglerInfoData a = Serialized(new AnglerInfoData());
			a.ResourceFile = resource;
			a.CutSceneFile = resource + ".ISP";
			a.Position = new Vector2(480f, 520f);
			a.stamina = stamina;
			a.maxDistance = (int)maxDistance;
			a.accuracy_Step1 = 80;
			a.accuracy_Step2 = 60;
			a.accuracy_NoStamina_Step1 = 50;
			a.accuracy_NoStamina_Step2 = 30;
			a.highTensionBar = 20;
			a.headShakeEvent = 10;
			a.groggy = 10;
			a.crazy = 10;
			a.GageProgressTime = 1.5f;
			return a;
		}

		// FishProbabiltyInfo: the grade of a nibbling fish for each mastery (percent, 100 in all); no missed hook, no step change.
		static void FishProbability(FishProbabiltyInfo info)
		{
			foreach (FishProByGrade[] nibble in new FishProByGrade[][] { info.simulationNibble, info.arcadeNibble })
			{
				foreach (FishProByGrade p in nibble)
				{
					p.small = 50f;
					p.medium = 30f;
					p.big = 15f;
					p.giant = 4f;
					p.monster = 1f;
				}
			}
			foreach (FishProByGrade p in new FishProByGrade[] { info.simulation3StepTime, info.arcade3StepTime })
			{
				p.small = p.medium = p.big = p.giant = p.monster = 3f;
			}
		}
	}
}
