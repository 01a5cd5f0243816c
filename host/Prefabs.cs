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
			Add<UserStagePlayingData>(go);
			Add<UserUseCoinDataInfo>(go);
			Add<UserMessengerCommunity>(go);
			Add<UserNoticeDataInfo>(go);
			return go;
		}
	}
}
