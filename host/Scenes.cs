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
				case SCENE_LEVEL_NAME.AQUARIUM_PREVIEW: Aquarium(true); return true;
				case SCENE_LEVEL_NAME.SHOP_MAIN: ShopMain(); return true;
				case SCENE_LEVEL_NAME.TUTORIAL: Tutorial(); return true;
				case SCENE_LEVEL_NAME.SETTING: Setting(); return true;
				case SCENE_LEVEL_NAME.USERINFO: UserInfo(); return true;
				case SCENE_LEVEL_NAME.WALL_OF_FISH: WallOfFish(); return true;
				case SCENE_LEVEL_NAME.PHOTO_STUDIO: PhotoStudio(); return true;
				case SCENE_LEVEL_NAME.PHOTO_TAKE_SHOT: PhotoTakeShot(); return true;
				case SCENE_LEVEL_NAME.PHOTO_PREVIEW: PhotoPreview(); return true;
				// the EZ GUI scenes SEUIManager.GetUI loads additively, by SEUIType name
				case nameof(SEUIType.AquariumMainUI): AquariumMainUI(); return true;
				case nameof(SEUIType.AquariumEditorUI): AquariumEditorUI(); return true;
				case nameof(SEUIType.FishInfoDialog): FishInfoDialog(); return true;
				case nameof(SEUIType.FishCoinShop): ShopCategory(); return true;
				case nameof(SEUIType.ShopCategory_Test): ShopCategory(); return true;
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
			// the shipped (Android) player's value: true is the editor's, with SEFacebookEditor's test ID and no Guest
			// button (SEFacebook.Start, GUIGlobalCreateAccount); false signs in with the Android plugin and offers Guest
			global.bFacebookID_BuiltIn = false;
			Add<BF2SceneLevel>("BF2SceneLevel");
			Add<CreateSharedMesh>("CreateSharedMesh");
			Add<CreateSharedMesh_Mask>("CreateSharedMesh_Mask");
			Add<PlayObjectTransitionManager>("PlayObjectTransitionManager");
			Add<SESoundTable>("SESoundTable");
			Add<SESoundManager>("SESoundManager").prefabAudioSource = Prefab("Prefabs/AudioSource");
			// awake before InitData, whose InitFonts sets the language and so gives it the locale code of the push registration
			Add<SENotificationManager>("SENotificationManager");
			// the table on InitData's object, which InitData keeps (BF2Table does not keep itself); the table first:
			// InitFonts reserves its characters
			GameObject data = new GameObject("InitData");
			Add<BF2Table>(data);
			Add<InitData>(data);
			Add<InputControl>("InputControl");
			Add<BFProxyServer>("BFProxyServer");
			// Facebook on one object, which FacebookManager keeps: the Facebook plugin (its stand-in, stubs/Facebook)
			// sends FacebookManager its answers (UnitySendMessage to the object by name); BF2FacebookHandler listens to
			// FacebookManager
			GameObject facebook = new GameObject("FacebookManager");
			Add<FacebookManager>(facebook);
			Add<BF2FacebookHandler>(facebook);
			Add<SEFacebook>(facebook).facebookTestID = "100000000000001";
			Add<SEInAppPurchase>("SEInAppPurchase");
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

		// Fishing: the Inspector-only tuning (FishDifficultInfo; PlaySinglePointInfo as serialized, its own defaults;
		// FishGaugeInfo is on the player's data, which saves through it), the GUI camera, then StageManager
		// (it reads the statics WORLD_MAP set), the HUD that asks it (GUIStageCustum) and the effects.
		static void Stage()
		{
			Scene();
			FishDifficult(Add<FishDifficultInfo>("FishDifficultInfo"));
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
		// with the GUI root and its camera, the layers and fish, then AquariumPlay. The photo studio's preview is the same scene
		// (AquariumPlay asks SEUIManager for its UI there too; the snapshot hides the GUI root).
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
				Ez.Manager(Add<SEUIManager>("SEUIManagerObject"), StageCamera.shared.camera, Ez.UICamera(new GameObject("UICameraObject")));
				Add<FloatZoomCamera>(new GameObject("FloatZoomCamera", typeof(Camera)));
				Add<PlayObjectRootGUI>("PlayObjectRootGUI");
			}
			Add<AquariumMainCamera>("AquariumMainCamera");
			Add<AquariumLayer>("AquariumLayer");
			Add<AquariumFishObjectManager>("AquariumFishObjectManager");
			Add<AquariumPlay>("AquariumPlay");
		}

		// Kuma's shop: the EZ GUI camera (ShopMainManager finds it) and the GUI root (the scene's GUI: popups and the
		// catalogue's texts go there); the catalogue, MainShopCategoryUI, is made by code when opened.
		static void ShopMain()
		{
			Scene();
			Ez.UICamera(new GameObject("UICameraObject"));
			Add<PlayObjectRootGUI>("PlayObjectRootGUI");
			Add<ShopMainManager>("ShopMainManager");
		}

		// The EZ GUI scenes, loaded additively into the aquarium (SEUIManager.GetUI): a root whose script registers with
		// SEUIManager (SEUIBase) and finds its controls by name. The code sets the controls' looks, handlers and most places;
		// the scene gives the tree, the sizes (the colliders) and the places the code leaves, on the UI camera's GUI layer.

		// AquariumUI (AquariumPlay asks for it on entry): the main buttons down the right side, the aquarium chooser and the
		// fish food window (AquariumUI places them), on a panel that AquariumUI brings in and takes out.
		static void AquariumMainUI()
		{
			GameObject ui = Ez.Node(null, "AquariumMainUI", 0f, 0f, 0f);
			Add<UIPanel>(ui);
			foreach (string button in new string[] { "ExitButton", "FishFoodButton", "AquaEditorButton", "WeekTopButton", "PictureButton", "AquaChange", "AddFriend" })
			{
				Ez.Button(ui, button, 0f, 0f, 0f, 80f, 80f);
			}
			// left of the AquaChange button: the window and aquariums 1-3
			GameObject change = Ez.Node(ui, "AquaChangeBase", 0f, 0f, 0f);
			Ez.Button(change, "AquaChangeWindow", -50f, 0f, 0f, 300f, 100f);
			Ez.Button(change, "AquaChange1", -140f, 0f, -1f, 80f, 80f);
			Ez.Button(change, "AquaChange2", -50f, 0f, -1f, 80f, 80f);
			Ez.Button(change, "AquaChange3", 40f, 0f, -1f, 80f, 80f);
			// left of the FishFoodButton: the window (AquariumUI adds the five foods and sizes it), its pointer and the add button
			GameObject food = Ez.Node(ui, "AquaFishFoodBase", 0f, 0f, 0f);
			Ez.Button(food, "AquaFFWindow", 0f, 0f, 0f, 440f, 100f);
			Ez.Button(food, "AquaFFWindowTri", 125f, 0f, 0f, 30f, 30f);
			Ez.Button(food, "AquaFFAdd", 0f, 0f, -1f, 50f, 50f);
			Add<AquariumUI>(ui);
		}

		// AquariumFishInfo (a fish tapped): the window over the top half of the screen (DialogBase/ImageBase, which it sizes
		// to SEUIDialogOption.Size), the fish's state, coins, coin gauge and texts (the texts at AquariumFishObject's places),
		// the move and sell buttons, the aquarium chooser that the move button opens, and the button over the fish's name that
		// renames it (the Inspector's handler, AquariumFishInfo.SetFishNameEditOK).
		static void FishInfoDialog()
		{
			GameObject info = Ez.Node(null, "FishInfoDialog", 0f, 160f, 0f);
			Add<UIPanel>(info);
			GameObject window = Ez.Node(Ez.Node(info, "DialogBase", 0f, 0f, 0f), "ImageBase", 0f, 0f, 0f);
			foreach (string part in new string[] { "Top", "TopLeft", "TopRight", "Bottom", "BottomLeft", "BottomRight", "Left", "Right", "Center", "BG" })
			{
				Ez.Button(window, part, 0f, 0f, 0f, 0f, 0f);
			}
			GameObject aquariums = Ez.Button(info, "AquariumBase", 276f, -160f, -6f, 300f, 100f).gameObject;
			Ez.Button(aquariums, "Aquarium1", -90f, 0f, -1f, 80f, 80f);
			Ez.Button(aquariums, "Aquarium2", 0f, 0f, -1f, 80f, 80f);
			Ez.Button(aquariums, "Aquarium3", 90f, 0f, -1f, 80f, 80f);
			Ez.Button(info, "FishInfoState", 260f, -74f, -5f, 64f, 64f);
			Ez.Button(info, "FishInfoCoinNumber", 40f, -56f, -5f, 48f, 48f);
			Ez.Button(info, "FishInfoAquariumMove", 360f, 70f, -5f, 80f, 80f);
			Ez.Button(info, "FishInfoSell", 360f, -20f, -5f, 80f, 80f);
			Ez.Control<UISlider>(info, "FishInfoCoinGauge", 66f, -110f, -5f, 200f, 24f);
			Ez.Text(info, "FishInfoNotice", 0f, 50f, -5f);
			Ez.Text(info, "FishInfoWeightLength", -124f, -138f, -5f);
			Ez.Text(info, "FishCreateCoinLaterHour", 66f, -110f, -6f);
			UIButton name = Ez.Button(info, "FishInfoName", -126f, -54f, -5f, 200f, 48f);
			name.scriptWithMethodToInvoke = Add<AquariumFishInfo>(info);
			name.methodToInvoke = "SetFishNameEditOK";
		}

		// AquariumEditorUI (the editor button): the bar of items along the top (the code adds its lists there), the cart
		// and inventory column on the right (the code moves its lists in and out), the two tabs over that column (the
		// code puts both at one point: the cart's lies left of it, the inventory's right; the cart is on at first) and the
		// two layer buttons (the first on); its sounds are found by name. Each radio pair is a group of its own.
		static void AquariumEditorUI()
		{
			GameObject editor = Ez.Node(null, "AquariumEditorUI", 0f, 0f, 0f);
			GameObject sounds = Ez.Node(editor, "Sounds", 0f, 0f, 0f);
			foreach (string sound in new string[] { "UIButtonItemSelection", "UIButtonEdit", "UIButtonItemDelete", "UIButtonInCart" })
			{
				Child(sounds, sound).AddComponent<AudioSource>();
			}
			GameObject tabs = Ez.Node(editor, "EditorTabRadio", 0f, 0f, 0f);
			UIRadioBtn cartTab = Ez.Radio(tabs, "CartRadio", 382.92f, 290.74f, -1f, 96f, 60f, 1);
			cartTab.anchor = SpriteRoot.ANCHOR_METHOD.MIDDLE_RIGHT;
			cartTab.Value = true;
			Ez.Radio(tabs, "InvenRadio", 382.92f, 290.74f, 0f, 96f, 60f, 1).anchor = SpriteRoot.ANCHOR_METHOD.MIDDLE_LEFT;
			GameObject cart = Ez.Node(editor, "CartBase", 0f, 0f, 0f);
			Ez.Button(cart, "TopMenuBase", 0f, 272f, 1f, 960f, 96f);
			Ez.Button(cart, "CartMenuBase", 382f, -32f, 1f, 196f, 576f);
			Ez.Button(cart, "CartBottomLayer", 382f, -250f, 0f, 196f, 140f);
			GameObject layers = Ez.Node(cart, "LayerSettingRadio", 0f, 0f, 0f);
			Ez.Radio(layers, "Layer1_Radio", -420f, -270f, -2f, 80f, 60f, 2).Value = true;
			Ez.Radio(layers, "Layer2_Radio", -330f, -270f, -2f, 80f, 60f, 2);
			Ez.Button(cart, "LeftScrollButton", -312f, 272f, -2f, 32f, 64f);
			Ez.Button(cart, "RightScrollButton", 248f, 272f, -2f, 32f, 64f);
			Ez.Button(cart, "ItemExplainButton", 382f, 200f, -1f, 180f, 80f);
			Ez.Button(cart, "ItemInCartButton", 382f, 140f, -2f, 160f, 40f);
			Ez.Text(cart, "ItemNotice", 382f, 220f, -3f);
			Ez.Text(cart, "ItemPrice", 382f, 180f, -3f);
			Ez.Button(cart, "BuyAllButton", 382f, -220f, -2f, 160f, 50f);
			Ez.Button(cart, "CancelButton", 382f, -280f, -2f, 160f, 50f);
			Ez.List(cart, "CartItemList", 382f, 104f, -1f, UIScrollList.ORIENTATION.VERTICAL, 180f, 200f);
			GameObject items = Ez.Node(cart, "ItemScrollPanel", 0f, 0f, 0f);
			Add<UIPanel>(items);
			UIScrollList itemList = Ez.List(items, "ItemScrollList", -32f, 272f, -1f, UIScrollList.ORIENTATION.HORIZONTAL, 520f, 80f);
			itemList.itemSpacing = 36f;
			itemList.spacingAtEnds = false;
			GameObject inventory = Ez.Node(editor, "InventoryBase", 0f, 0f, 0f);
			Ez.Button(inventory, "InvenBottomLayer", 382f, -250f, 0f, 196f, 140f);
			Ez.List(inventory, "InvenItemList", 382f, 48f, -1f, UIScrollList.ORIENTATION.VERTICAL, 180f, 320f);
			Ez.Button(inventory, "SetButton", 382f, -250f, -2f, 160f, 50f);
			Ez.Button(inventory, "ElectraImage", -380f, -220f, -1f, 160f, 160f);
			Ez.Text(inventory, "NoticeMessage", -100f, -280f, -3f);
			Add<AquariumEditorUI>(editor);
		}

		// FishCoinShop and ShopCategory_Test, which SEUIType names but no code of the project loads (the shop's catalogue
		// is made by code, MainShopCategoryUI.CreateCategoryUI*): the catalogue's object, which builds its frame, tabs and
		// exit button in Awake and shows no list until a factory fills it.
		static void ShopCategory()
		{
			Add<MainShopCategoryUI>("MainShopCategoryUI");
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
			info.joe = Angler("CHARACTER_JOE", 100, 500);
			info.branden = Angler("CHARACTER_BRANDEN", 110, 450);
			info.ariel = Angler("CHARACTER_ARIEL", 90, 550);
		}

		static AnglerInfoData Angler(string resource, int stamina, int maxDistance)
		{
			AnglerInfoData a = Serialized(new AnglerInfoData());
			a.ResourceFile = resource;
			a.CutSceneFile = resource + ".ISP";
			a.Position = new Vector2(480f, 520f);
			a.stamina = stamina;
			a.maxDistance = maxDistance;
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

		// FishDifficultInfo: the fight, alike at every difficulty. Held, the reel (5 ft/s) tires the fish (1 stamina a foot)
		// and tightens the line (reeling tension 400%: about a seventh of the full tension a foot, full in under a second);
		// let go, the fish takes line (3 ft/s) and the tension falls (50% a second). It turns every 2-4 s and jumps (head
		// shake) every 3-5 s, 1 s to answer: unanswered, +10% tension. No judged swim turns (reaction time 0); knocked out 3 s.
		static void FishDifficult(FishDifficultInfo info)
		{
			Each(info.swimSpeed, 10f);
			Each(info.reelingTension, 400f);
			Each(info.arcade_reelingTension, 400f);
			Each(info.reelingMissingReleaseLength, 3f);
			Each(info.reelingMissingTension, -50f);
			Each(info.shakeReactionTime, 1f);
			Each(info.arcade_shakeReactionTime, 1f);
			Each(info.shakeReactionFailed, 10f);
			Each(info.knockOutTime, 3f);
			foreach (FishRangeByDifficult range in new FishRangeByDifficult[] { info.actionPeriod, info.arcade_actionPeriod })
			{
				Each(range, 4f, 2f);
			}
			foreach (FishRangeByDifficult range in new FishRangeByDifficult[] { info.shake, info.arcade_shake })
			{
				Each(range, 5f, 3f);
			}
		}

		public static void Each(FishValueByDifficult values, float value)
		{
			foreach (System.Reflection.FieldInfo f in typeof(FishValueByDifficult).GetFields())
			{
				f.SetValue(values, value);
			}
		}

		static void Each(FishRangeByDifficult ranges, float max, float min)
		{
			foreach (System.Reflection.FieldInfo f in typeof(FishRangeByDifficult).GetFields())
			{
				f.SetValue(ranges, new FishRangeValue(max, min));
			}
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
