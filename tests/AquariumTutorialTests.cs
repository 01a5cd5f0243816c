using System;
using System.Collections.Generic;
using BF2;
using BF2.Servers;
using UnityEngine;
using Xunit;
using static Player;

// The aquarium's tutorial (AquariumTutorial and its GUIAquariumTutorialState_*), from the program's start against the
// stand-in servers: a new player's first visit to the aquarium (the title's Aquarium button) starts it. The data is
// data.txt's "AQUARIUM TUTORIAL jobs".
[Collection("Game")]
public class AquariumTutorialTests
{
	static readonly List<string> log = new List<string>();

	// Sytatia walks a new player through the aquarium's states in order as the player does what each asks: read (a tap
	// a line), OK to the tour, the editor button (the only one let work), the lesson's ornament dragged and Set, read; then
	// the done achievement's reward, and the tutorial is gone. Saved, the achievement skips it on the next visit.
	[Fact]
	public void FirstVisitWalksTheTutorialToItsRewardAndTheNextSkipsIt()
	{
		RunGame("aquarium-tutorial", servers =>
		{
			ToFirstVisit(servers);
			Assert.True(AquariumPlay.bTutorialMode);
			Read("Welcome to your aquarium!");
			Assert.Equal(TUTORIAL_STATE_TYPE.GREETING, GUIAquariumTutorialState_Base.enStateType);
			Read("The fish you keep live here.");
			AquariumTests.TapGui("OK", "Shall I show you around the aquarium?");
			Read("These buttons look after your aquarium.");
			Expect(() => Shows("Tap the editor button to decorate it."));
			Assert.Equal(TUTORIAL_STATE_TYPE.EXPLAIN_BUTTON, GUIAquariumTutorialState_Base.enStateType);
			AquariumTests.Tap(AquariumTests.Control("ExitButton"));
			Assert.Equal(SCENE_LEVEL_NAME.AQUARIUM, BF2SceneLevel.shared.NextScene);	// the other buttons wait
			AquariumTests.Tap(AquariumTests.Control("AquaEditorButton"));

			// the ornament for the lesson stands in the tank, the inventory tab open: it is dragged, then Set
			Expect(() => GUIAquariumTutorialState_Base.enStateType == TUTORIAL_STATE_TYPE.ITEMOBJECT_EDIT && Shows("Drag the ornament where you like, then tap Set."));
			AnimationPlay ornament = Assert.Single(AquariumPlay.shared.dicAniPlay.Values);
			Assert.Equal(140190090u, ornament.GetComponent<AquariumItemObject>().ItemInfo.id);
			SERect at, moved;
			Assert.True(ornament.GetBoundaryRect(out at));
			Game.Drag(at.center.x, at.center.y, at.center.x - 100f, at.center.y + 20f, 10);
			Assert.True(ornament.GetBoundaryRect(out moved));
			Assert.Equal(at.center.x - 100f, moved.center.x, 1);
			AquariumTests.Tap(AquariumTests.Control("SetButton"));
			Expect(() => AquariumEditorUI.shared == null && GUIAquariumTutorialState_Base.enStateType == TUTORIAL_STATE_TYPE.ITEMOBJECT_EDIT_COMPLETE);
			Read("Well done! Your aquarium looks lovely.");
			Read("Feed your fish and they make coins.");
			Expect(() => GUIAquariumTutorialState_Base.enStateType == TUTORIAL_STATE_TYPE.COMPLETE && Shows("That's all. Enjoy your aquarium!"));

			Expect(() => GUIAchievementReward.shared.IsShow() && Shows("Aquarium keeper") && Shows("+100 coins +10 points"));
			Expect(() => AquariumTutorial.shared == null);
			Assert.False(AquariumPlay.bTutorialMode);
			Assert.Equal(enACHIEVEMENT_STATE.COMPLETE, UserAchievement.shared.GetAchievementState(701010130));
			Assert.Empty(AquariumPlay.shared.dicAniPlay);	// the lesson's ornament is not kept
			Expect(() => GameObject.Find("AquariumTutorial") == null);	// its panel fades out
			Assert.True(Exceptions(log).Count == 0, string.Join("\n", Exceptions(log)));

			// the program started again: the saved achievement skips the tutorial, though the visits are counted anew
			AquariumTests.ToAquarium(servers, () => UserAquariumInfo.Shared().GetAquariumData().aquaJoinCount = 0);
			Game.Frames(90);
			Assert.Null(AquariumTutorial.shared);
			Assert.False(AquariumPlay.bTutorialMode);
			Assert.True(AquariumPlay.shared.AquariumUIShared.IsActiveUIs());
		}, log);
	}

	// Cancel to the tour ends the tutorial there: no achievement, the aquarium's buttons come back and work (Exit to the
	// title).
	[Fact]
	public void DecliningTheTourEndsTheTutorialAndFreesTheAquarium()
	{
		RunGame("aquarium-tutorial", servers =>
		{
			ToFirstVisit(servers);
			Read("Welcome to your aquarium!");
			Read("The fish you keep live here.");
			AquariumTests.TapGui("Cancel", "Shall I show you around the aquarium?");
			Expect(() => AquariumTutorial.shared == null && GameObject.Find("AquariumTutorial") == null);
			Assert.False(AquariumPlay.bTutorialMode);
			Assert.NotEqual(enACHIEVEMENT_STATE.COMPLETE, UserAchievement.shared.GetAchievementState(701010130));
			AquariumTests.Tap(AquariumTests.Control("ExitButton"));
			Expect(() => Game.Scene == SCENE_LEVEL_NAME.MAIN_TITLE && PlayObjectRoot.prevShared == null);
			Assert.True(Exceptions(log).Count == 0, string.Join("\n", Exceptions(log)));
		}, log);
	}

	// A new player's first run, then the program started again and the first visit to the aquarium (the visits counted
	// none); the log is kept from there on.
	static void ToFirstVisit(StandInServers servers)
	{
		FirstRun("Angler1");
		Expect(() => Game.Scene == SCENE_LEVEL_NAME.WORLD_MAP && PlayObjectRoot.prevShared == null);
		AquariumTests.ToAquarium(servers, () => UserAquariumInfo.Shared().GetAquariumData().aquaJoinCount = 0);
		lock (log)
		{
			log.Clear();
		}
		Expect(() => AquariumTutorial.shared != null);
	}

	// Sytatia's line, once it shows with its "Touch the screen", read: a tap anywhere takes it away.
	static void Read(string line)
	{
		Expect(() => Shows(line) && AquariumTutorial.shared.txtTouchPlz.gameObject.activeSelf);
		Game.Tap(480, 320);
		Expect(() => !Shows(line));
	}
}
