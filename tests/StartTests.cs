using BF2;
using UnityEngine;
using Xunit;

// The program's start as the host starts it, and a scene switch through the loading scene.
[Collection("Game")]
public class StartTests
{
	static void ToTitle()
	{
		Game.Start();
		Assert.True(Game.FramesUntil(() => Game.Scene == SCENE_LEVEL_NAME.MAIN_TITLE && PlayObjectRoot.prevShared == null, 600));
	}

	[Fact]
	public void ProgramReachesTheTitleThroughTheLoadingScene()
	{
		ToTitle();
		Assert.Equal(new[] { SCENE_LEVEL_NAME.INTRO, SCENE_LEVEL_NAME.LOADING, SCENE_LEVEL_NAME.MAIN_TITLE }, Game.Loaded);
		Assert.Equal(SCENE_LEVEL_NAME.LOADING, BF2SceneLevel.shared.PrevScene);
		Assert.Equal(SCENE_LEVEL_NAME.INTRO, BF2SceneLevel.shared.PrevPrevScene);
		Assert.True(PlayObjectRoot.shared.enabled);
		Assert.Contains("TITLE.ANI [AnimationPlay]", Game.Dump());
	}

	// The title's music, its map's BGM, is loaded and playing; a button's tap (the account dialog's Guest) starts the
	// button's effect.
	[Fact]
	public void TitlePlaysItsMusicAndAButtonItsEffect()
	{
		ToTitle();
		Assert.Equal("BGM_TITLE", BGMScript.shared.audio.clip.name);
		Assert.True(BGMScript.shared.audio.isPlaying);
		SESoundInfo button = SESoundTable.shared.GetSoundInfo(enSoundType.GUI, (int)GUI_SOUND_TYPE.BUTTON);
		Assert.False(SESoundManager.shared.isPlaying(button));
		Player.TapText("Guest");
		Assert.True(SESoundManager.shared.isPlaying(button));
	}

	[Fact]
	public void SceneSwitchRunsThroughLoadingAndTheBackKeyReturns()
	{
		ToTitle();
		BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.SETTING);
		Assert.True(Game.FramesUntil(() => Game.Scene == SCENE_LEVEL_NAME.SETTING && PlayObjectRoot.prevShared == null, 600));
		Assert.Equal(new[] { SCENE_LEVEL_NAME.LOADING, SCENE_LEVEL_NAME.SETTING }, Game.Loaded.GetRange(3, 2));
		Assert.Equal(SCENE_LEVEL_NAME.MAIN_TITLE, BF2SceneLevel.shared.PrevPrevScene);
		Assert.DoesNotContain("TITLE.ANI", Game.Dump());

		Game.Key(KeyCode.Escape);
		Assert.True(Game.FramesUntil(() => Game.Scene == SCENE_LEVEL_NAME.MAIN_TITLE, 600));
		Assert.Equal(SCENE_LEVEL_NAME.SETTING, BF2SceneLevel.shared.PrevPrevScene);
	}
}
