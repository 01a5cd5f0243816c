/*
 * Runs the game-over ending. FadeOut hides the fever UI, fades out sound and fades the screen to
 * black. At black, DelegateMethod_FadeOutEnd clears stage objects, unloads assets and calls
 * SetupEnding, then fades the screen back in. SetupEnding builds the ending background plus
 * character and assistant clips chosen by angler and assistant. It disables gameplay components,
 * resets and saves stage data, and enables the timer. After 4 seconds, a touch goes to the world
 * map.
 */
using UnityEngine;



public class GUIPopupFishingEnding : MonoBehaviour
{
	public static GUIPopupFishingEnding		shared = null;
	/// <summary>
	/// Static flag, reset in Awake and set as soon as SetupEnding starts, so other code can tell
	/// the ending has begun without an instance.
	/// </summary>
	public static bool bGameEndCalled;
	
	private	AnimationPlay		aniBG;
	private	AnimationPlay		aniCharacter;
	private	AnimationPlay		aniAssistant;
	
	private	float				fShowTime = 0;
	
	void Awake()
	{
		shared = this;
	
		this.enabled = false;
		
		bGameEndCalled	= false;
	}

	public void DelegateMethod_FadeInEnd()
	{
		// The background is created with bEndAnimation true. Once the screen has faded in, this
		// clears the flag and limits it to one loop.
		aniBG.bEndAnimation = false;
		aniBG.SetMaxLoopCnt(1);
	}
	
	public void DelegateMethod_FadeOutEnd()
	{
		if( ProAssistant.shared  != null )
			ProAssistant.shared.speech = null;
		
		// Stage objects are destroyed and assets unloaded while the screen is fully black, before
		// the ending objects are created.
		BF2Stage.shared.GetCurrentMap().stageTransform.playObjectManager.DestroyAllObject(false);
		BF2SceneLevel.shared.UnLoadUnUsedAssets();
		
		SetupEnding();
		SEEntireFade.Shared().FadeIn(0.5f, this.DelegateMethod_FadeInEnd);
	}
	
	public void FadeOut()
	{
		if( GUIFishingFeverTime.shared != null )
			GUIFishingFeverTime.shared.Hide();
		
		SESoundManager.shared.SetCurrentPlayingSound_FadeOutStop(1.0f);
		
		
		SEEntireFade.Shared().FadeOut(Color.black, 1.0f, this.DelegateMethod_FadeOutEnd );
	}
	
	public	void	SetupEnding()
	{
		bGameEndCalled = true;
		
		GUIStageSystemBtn.shared.Hide();
		
		fShowTime = 0;
		this.enabled = true;
		
		aniBG = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared, BF2FilePath.UI+"ENDING/GAME_OVER.ANI", 0);
		aniBG.SetPosition(BF2Screen.center);
		aniBG.bEndAnimation = true;

		// The character is inserted one layer above the background's "LIGHT" track in
		// GUIStageCustum's manager.
		PlayObjectBase	playObjBG = aniBG.GetAniTrackPlayObjectBaseForName("LIGHT");
		
		// Clip 2 for ARIEL, 3 for JOE, and 1 for any other angler.
		if( StageManager.shared.angler == enANGLER.ARIEL )
			aniCharacter = AnimationPlay.CreateAnimationPlay(BF2FilePath.UI+"ENDING/GAME_OVER.ANI", 2);
		else if(StageManager.shared.angler == enANGLER.JOE)
			aniCharacter = AnimationPlay.CreateAnimationPlay(BF2FilePath.UI+"ENDING/GAME_OVER.ANI", 3);
		else
			aniCharacter = AnimationPlay.CreateAnimationPlay(BF2FilePath.UI+"ENDING/GAME_OVER.ANI", 1);
		
		GUIStageCustum.shared.playObjectManager.Insert(playObjBG.nLayerInManager+1, aniCharacter);
		aniCharacter.linkTrackIndex = -1;
		aniCharacter.SetPosition(960/2,640/2);
		
		PlayObjectBase	playObjCharacter = aniBG.GetAniTrackPlayObjectBaseForName("BG");

		// Clip 4 with no assistant and 5 for ELECTRA. With any other assistant the field is left
		// as it was, which is null on a first call, so no assistant is inserted.
		if( StageManager.shared.assistant == enASSISTANT.NONE )
			aniAssistant = AnimationPlay.CreateAnimationPlay(BF2FilePath.UI+"ENDING/GAME_OVER.ANI", 4);
		else if( StageManager.shared.assistant == enASSISTANT.ELECTRA )
			aniAssistant = AnimationPlay.CreateAnimationPlay(BF2FilePath.UI+"ENDING/GAME_OVER.ANI", 5);
		
		if( aniAssistant != null )
		{
			// Placed inside the background's own manager, one layer above its "BG" track.
			aniBG.playObjectManager.Insert(playObjCharacter.nLayerInManager+1, aniAssistant);
			aniAssistant.linkTrackIndex = -1;
		}
		
		InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, (int)enINPUT_LAYER.INGAME_START+13 );
		
		if( ProAssistant.shared  != null )
			ProAssistant.shared.enabled = false;
		// Gameplay components are disabled so they stop reacting during the ending.
		ProAngler.shared.enabled = false;
		GUIFishingTension.shared.enabled = false;	
		
		// Resets stage playing data (keeping the tournament flag), drops zero-count equipped items
		// and saves locally before the player can leave.
		UserStagePlayingData.shared.Init(StageManager.shared.tableStage.UIID, StageManager.bTournamentMode, false, true);
		UserInventoryInfo.shared.RemoveEquipItemZeroCountAll();
		UserStagePlayingData.shared.SaveToLocal();
	}
	
	public	bool	TouchBegin( Vector2 vLTPos, BF2Touch touch )
	{
		// Touches are ignored until the timer reaches 4 seconds.
		if( fShowTime >= 4.0f )
			BF2SceneLevel.shared.GotoNextScene(SCENE_LEVEL_NAME.WORLD_MAP);
		
		return	true;
	}
	
	void	FixedUpdate()
	{
		// Runs only after SetupEnding enables the component, so the count starts at the ending
		// setup.
		fShowTime += Time.deltaTime;
	}
	
	void	OnDestroy()
	{
		shared = null;
		InputControl.shared.DEL_DelegateMethod( (int)enINPUT_LAYER.INGAME_START+13 );
	}
}
