using BF2;
using UnityEngine;
using Xunit;

// EZ GUI in the aquarium: the UI scenes SEUIManager loads, and taps from the host's input reaching their controls
// through InputControl (its bHitUI raycast) and SEUIManager's input loop.
[Collection("Game")]
public class EzGuiTests
{
	// The aquarium as a new player enters it from the title (the switch its aquarium button makes): the tutorial greets (a
	// touch moves it on), then asks whether to show the aquarium; Cancel (the right button) ends it and AquariumUI brings
	// its buttons in.
	static void ToAquarium()
	{
		Game.Start();
		Assert.True(Game.FramesUntil(() => Game.Scene == SCENE_LEVEL_NAME.MAIN_TITLE && PlayObjectRoot.prevShared == null, 600));
		BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.AQUARIUM);
		Assert.True(Game.FramesUntil(() => AquariumTutorial.shared != null, 600));
		for (int i = 0; i < 10 && !GUIGlobalDialog.bIsShowingDialog(); i++)
		{
			Game.Frames(75);
			Game.Tap(480, 500);
		}
		Game.Frames(30);
		Game.Tap(600, 366);
		Assert.True(Game.FramesUntil(() => Control<UIButton>("FishFoodButton") != null && !AquariumPlay.shared.AquariumUIShared.Panel.IsTransitioning, 300));
	}

	static T Control<T>(string name) where T : Component
	{
		GameObject go = GameObject.Find(name);
		return go != null ? go.GetComponent<T>() : null;
	}

	// A tap at a control's place on the screen (the UI camera: a pixel a unit, origin at the centre, y up), and the frame
	// in which SEUIManager's input loop hears the release from InputControl.
	static void Tap(Component control)
	{
		Vector3 p = control.transform.position;
		Game.Tap(480f + p.x, 320f - p.y);
		Game.Frames(1);
	}

	[Fact]
	public void TapRunsTheButtonsMethodAndOpensTheEditorScene()
	{
		ToAquarium();
		Assert.Contains(nameof(SEUIType.AquariumMainUI), Game.Loaded);
		AquariumUI ui = AquariumPlay.shared.AquariumUIShared;
		Assert.False(ui.IsSelectedFishFoodWindow());

		// SEUIManager only hears a touch that InputControl's raycast found on a control (bHitUI)
		Tap(Control<UIButton>("FishFoodButton"));
		Assert.True(ui.IsSelectedFishFoodWindow());

		// the editor button: AquariumUI asks SEUIManager for the editor's scene, whose script takes the aquarium over
		Tap(Control<UIButton>("AquaEditorButton"));
		Assert.True(Game.FramesUntil(() => AquariumEditorUI.shared != null && AquariumPlay.shared.EditorState, 30));
		Assert.Contains(nameof(SEUIType.AquariumEditorUI), Game.Loaded);
	}

	[Fact]
	public void RadioGroupKeepsOneOnAndTheItemListScrolls()
	{
		ToAquarium();
		Tap(Control<UIButton>("AquaEditorButton"));
		Assert.True(Game.FramesUntil(() => AquariumEditorUI.shared != null && AquariumPlay.shared.EditorState, 30));
		// the editor's layer buttons: their methods (OnSetLayer1/2) leave the buttons' states to their group
		UIRadioBtn layer1 = Control<UIRadioBtn>("Layer1_Radio"), layer2 = Control<UIRadioBtn>("Layer2_Radio");
		Assert.True(layer1.Value && !layer2.Value);

		Tap(layer2);
		Assert.True(layer2.Value && !layer1.Value);
		Tap(layer1);
		Assert.True(layer1.Value && !layer2.Value);

		// the bar of items, longer than its viewable area, dragged left from its second item
		UIScrollList items = Control<UIScrollList>("ItemScrollList");
		Vector3 second = items.GetItem(1).transform.position;
		Game.Drag(480f + second.x, 320f - second.y, 480f + second.x - 200f, 320f - second.y, 10);
		Game.Frames(1);
		Assert.True(items.ScrollPosition > 0.5f);
		Assert.True(items.GetItem(1).transform.position.x < second.x - 60f);
	}
}
