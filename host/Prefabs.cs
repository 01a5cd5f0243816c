// The prefab table: the prefabs the game loads through Resources.Load, and those an Inspector field of the scene table
// references, each in the plainest form the code that uses it needs. They are assets: their scripts wake in the clones.
using UnityEngine;
using static BF2.Inspector;

namespace BF2
{
	public static class Prefabs
	{
		public static void Register()
		{
			Host.Prefabs["DynamicFonts/SETextMesh"] = () => Text<SETextMesh>("SETextMesh");
			Host.Prefabs["DynamicFonts/SETextMesh_EZ"] = () => Text<SETextMesh_EZ>("SETextMesh_EZ");
			Host.Prefabs["DynamicFonts/SETextMesh_Play"] = TextPlay;
			Host.Prefabs["Prefabs/SEEntireFade"] = EntireFade;
			Host.Prefabs["Prefabs/AudioSource"] = AudioSourceObject;
			Host.Prefabs["Prefabs/UserPlayData"] = UserPlayData;
			Host.Prefabs["Prefabs/UICameraObject"] = UICameraObject;
			Host.Prefabs["Prefabs/SEUIManagerObject"] = SEUIManagerObject;
			Host.Prefabs["Prefabs/MainShopAllItemObject"] = MainShopAllItemObject;
			Host.Prefabs["Prefabs/AquaActiveItemObject"] = AquaActiveItemObject;
			Host.Prefabs["Prefabs/AquaInvenItemObject"] = AquaInvenItemObject;
			Host.Prefabs["Prefabs/AquaCartItemObject"] = AquaCartItemObject;
		}

		// MainShopCategoryUI.CheckUIManager_UICamera_RootGUI, where a scene has none: the EZ GUI camera, and the manager,
		// whose two cameras the code then sets (the main camera, the UI camera; their masks are the prefab's).
		static GameObject UICameraObject()
		{
			GameObject go = new GameObject("UICameraObject");
			Ez.UICamera(go);
			return go;
		}

		static GameObject SEUIManagerObject()
		{
			GameObject go = new GameObject("SEUIManagerObject");
			Ez.Manager(Add<SEUIManager>(go), null, null);
			return go;
		}

		// An item of the shop's lists (MainShopCategoryUI.SetShop_AddItemList places and sizes its parts, and tells a
		// tap on BuyBtn, a child of the container, by its name).
		static GameObject MainShopAllItemObject()
		{
			GameObject go = Ez.Node(null, "MainShopAllItemObject", 0f, 0f, 0f);
			Add<UIListItemContainer>(go);
			Ez.Button(go, "ItemBG", 0f, 0f, 0f, 700f, 125f);
			Ez.Button(go, "ItemIcon", 0f, 0f, 0f, 0f, 0f);
			Ez.Button(go, "BuyBtn", 0f, 0f, 0f, 84f, 83f);
			Ez.Button(go, "ItemPriceImage", 0f, 0f, 0f, 0f, 0f);
			Ez.Button(go, "SoldOutImage", 0f, 0f, 0f, 149f, 122f);
			Ez.Text(go, "ItemName", 0f, 0f, -2f);
			Ez.Text(go, "ItemNotice", 0f, 0f, -2f);
			Ez.Text(go, "ItemPrice", 0f, 0f, -2f);
			return go;
		}

		// AquariumEditorUI: the buttons around the item being placed (it moves the group over the item)...
		static GameObject AquaActiveItemObject()
		{
			GameObject go = Ez.Node(null, "AquaActiveItemObject", 0f, 0f, 0f);
			Ez.Button(go, "Back", -90f, -70f, 0f, 56f, 56f);
			Ez.Button(go, "Front", -30f, -70f, 0f, 56f, 56f);
			Ez.Button(go, "Flip", 30f, -70f, 0f, 56f, 56f);
			Ez.Button(go, "ZoomIn", 90f, -70f, 0f, 56f, 56f);
			Ez.Button(go, "ZoomOut", 150f, -70f, 0f, 56f, 56f);
			return go;
		}

		// ...an item of the inventory list (its icon, the sell button, the cursor shown on the chosen one)...
		static GameObject AquaInvenItemObject()
		{
			GameObject go = Ez.Node(null, "AquaInvenItemObject", 0f, 0f, 0f);
			Add<UIListItemContainer>(go);
			Ez.Button(go, "ItemIcon", -40f, 0f, -1f, 0f, 0f);
			Ez.Button(go, "SellBtn", 50f, 0f, -1f, 64f, 40f);
			Ez.Radio(go, "ItemCursor", -40f, 0f, -2f, 48f, 42f, 10001);
			return go;
		}

		// ...and of the cart (its icon, the price, the button that takes it out, the cursor).
		static GameObject AquaCartItemObject()
		{
			GameObject go = Ez.Node(null, "AquaCartItemObject", 0f, 0f, 0f);
			Add<UIListItemContainer>(go);
			Ez.Button(go, "ItemIcon", -40f, 0f, -1f, 0f, 0f);
			Ez.Text(go, "Price", 20f, 0f, -2f);
			Ez.Button(go, "CloseBtn", 70f, 20f, -2f, 32f, 32f);
			Ez.Radio(go, "ItemCursor", -40f, 0f, -2f, 48f, 42f, 10001);
			return go;
		}

		// SETextMesh.InitFonts: a TextMesh drawn by its renderer, the script picks font, size and colour from the table.
		static GameObject Text<T>(string name) where T : SETextMesh
		{
			GameObject go = new GameObject(name, typeof(MeshRenderer), typeof(TextMesh));
			Add<T>(go);
			return go;
		}

		// SETextMesh_Play.CreateTextMeshPlay: the same text as a node of the 2D engine's tree (SETextMesh wakes first).
		static GameObject TextPlay()
		{
			GameObject go = Text<SETextMesh>("SETextMesh_Play");
			Add<SETextMesh_Play>(go);
			return go;
		}

		// SEEntireFade.Shared: the full-screen fade, a GUITexture whose colour the script sets.
		static GameObject EntireFade()
		{
			GameObject go = new GameObject("SEEntireFade", typeof(GUITexture));
			Add<SEEntireFade>(go);
			return go;
		}

		// SESoundManager.prefabAudioSource: one voice of its pool.
		static GameObject AudioSourceObject()
		{
			return new GameObject("AudioSource", typeof(AudioSource));
		}

		// BF2Global.prefab_UserPlayData: the player's data, kept across scenes (UserProfileInfo keeps the object) and
		// made anew on logout (LoadingManager). AccountInfo wakes first: the others read their save files by its account;
		// MultiplayData next (UserStagePlayingData asks it).
		static GameObject UserPlayData()
		{
			GameObject go = new GameObject("UserPlayData");
			Add<AccountInfo>(go);
			Add<MultiplayData>(go);
			Add<SettingInfo>(go);
			Add<BF2AndroidSupport>(go);
			Add<UserProfileInfo>(go);
			Add<UserStageInfo>(go);
			Add<UserStageRankingInfo>(go);
			Add<UserFishRecord>(go);
			Add<UserInventoryInfo>(go);
			Add<UserAquariumInfo>(go);
			Add<UserAchievement>(go);
			// the gauges' tuning, which the stage's playing data reads when it loads and saves (its combo counts): the angler
			// loses 1 stamina every 5 s of fight; a lost fish fills the Bad gauge by 50 (two end the stage), a missed hook by 10, a bad answer by
			// 5; a perfect answer fills the Good gauge by 5% (the other gains: the class's own defaults)
			FishGaugeInfo gauge = Add<FishGaugeInfo>(go);
			Scenes.Each(gauge.staminaReducePeriod, 5f);
			gauge.BadGugaeAdd_missing = 50f;
			gauge.BadGugaeAdd_hookingFailed = 10f;
			gauge.BadGaugeAdd_badControl = 5f;
			gauge.GoodGaugeAdd_perfect = 5f;
			Add<UserStagePlayingData>(go);
			Add<UserUseCoinDataInfo>(go);
			Add<UserMessengerCommunity>(go);
			Add<UserNoticeDataInfo>(go);
			return go;
		}
	}
}
