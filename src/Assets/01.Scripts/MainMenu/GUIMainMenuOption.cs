/*
 * Runs the main menu's option sheet. Awake builds an option animation just under the title's sea
 * layer, a back-button animation and six centred labels. Show plays the back button's intro and
 * registers TouchBegin under key 114, and PlayEndDelegate adds the back-key handler only once that
 * intro ends. TouchBegin turns a hit on an option's star track or its label into a scene change or
 * into opening the credit, achievement or ranking view, and a hit on the back animation calls
 * Hide. Hide fades the back animation out and drops both handlers, and the fade's end delegate
 * deactivates it and gives focus back to the title.
 */
using UnityEngine;

public class GUIMainMenuOption : MonoBehaviour
{
    public static GUIMainMenuOption shared;
    AnimationPlay aniOption;

    AnimationPlay aniBack;

    private SETextMesh_Play textOption;
    private SETextMesh_Play textCredit;
    private SETextMesh_Play textTutorial;
    private SETextMesh_Play textBulletin;
    private SETextMesh_Play textWallOfFish;
    private SETextMesh_Play textRank;

    void Awake()
    {
        shared = this;

        // Finds the title animation in the current map and its SEA track. The option animation is
        // inserted at one less than that track's layer index, so its draw order is fixed relative
        // to the sea.
        AnimationPlay titleAni = BF2Stage.shared.GetCurrentMap().stageTransform.playObjectManager.FindAniPlayByContatins( "TITLE.ANI" );
        PlayObjectBase sea = titleAni.GetAniTrackPlayObjectBaseForName( "SEA" );

        aniOption = AnimationPlay.CreateAnimationPlay( BF2FilePath.UI + "OPTION.ANI" );
        titleAni.playObjectManager.Insert( sea.nLayerInManager-1, aniOption );
        aniOption.linkTrackIndex = -1;
        aniOption.SetPosition( 0, -800 );

        // The back animation is created under aniOption and stays inactive until Show. Its
        // play-end callback drives the switch from the intro animation to the next one.
        aniBack = AnimationPlay.CreateAnimationPlay( aniOption, BF2FilePath.UI + "OPTION_OBJ.ANI" );
        aniBack.linkTrackIndex = -1;
        aniBack.gameObject.SetActive( false );
        aniBack.playEndDelegate = PlayEndDelegate;

        // Each label is attached to a named track of aniOption, so TouchBegin can test either the
        // track or the label's rectangle.
        textOption = SETextMesh_Play.CreateTextMeshPlay( aniOption.GetAniTrackPlayObjectBaseForName( "OPTION_TEXT" ), 408040010 );
        textOption.SetCenterAlignment();

        textCredit = SETextMesh_Play.CreateTextMeshPlay( aniOption.GetAniTrackPlayObjectBaseForName( "CREDIT_TEXT" ), 408040020 );
        textCredit.SetCenterAlignment();

        textTutorial = SETextMesh_Play.CreateTextMeshPlay( aniOption.GetAniTrackPlayObjectBaseForName( "TUTORIAL_TEXT" ), 408040030 );
        textTutorial.SetCenterAlignment();

        textBulletin = SETextMesh_Play.CreateTextMeshPlay( aniOption.GetAniTrackPlayObjectBaseForName( "BULLETIN_TEXT" ), 408040040 );
        textBulletin.SetCenterAlignment();

        textWallOfFish = SETextMesh_Play.CreateTextMeshPlay( aniOption.GetAniTrackPlayObjectBaseForName( "WALLOFFISH_TEXT" ), 408040050 );
        textWallOfFish.SetCenterAlignment();

        textRank = SETextMesh_Play.CreateTextMeshPlay( aniOption.GetAniTrackPlayObjectBaseForName( "RANK_TEXT" ), 408040060 );
        textRank.SetCenterAlignment();

    }

    bool BackPressed()
    {
        SytatiaBackEvent();
        return true;
    }

    /// <summary>
    /// Shared by the hardware back key and a touch on aniBack: it plays the click sound, then calls
    /// Hide.
    /// </summary>
    void SytatiaBackEvent()
    {
        BF2Sound.PlayButtonPush();
        Hide();
    }

    public bool TouchBegin( Vector2 vLTPos, BF2Touch touch )
    {
        // A branch fires when the touch hits the option's star track (collision result other than
        // -1) or the label's boundary rectangle. Branches are tested in order, so only the first
        // matching option acts.
        if( aniOption.GetAniTrackPlayObjectBaseForName( "OPTION_STAR" ).checkCollisionWithPoint( touch.GetLTScreenPositionRate() ) != -1 ||
            textOption.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) == true ) {
            BF2SceneLevel.shared.GotoNextScene( SCENE_LEVEL_NAME.SETTING );
            BF2Sound.PlayButtonPush();
        }
        else if( aniOption.GetAniTrackPlayObjectBaseForName( "CREDIT_STAR" ).checkCollisionWithPoint( touch.GetLTScreenPositionRate() ) != -1 ||
            textCredit.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) == true ) {
            // Adds GUICredit to the custom menu object only when no instance is live. Its shared
            // field is set in Awake and cleared in OnDestroy, so repeated taps do not stack views.
            if( GUICredit.shared == null ) {
                GUIMainMenuCustum.shared.gameObject.AddComponent<GUICredit>();
            }
            BF2Sound.PlayButtonPush();
        }
        else if( aniOption.GetAniTrackPlayObjectBaseForName( "TUTORIAL_STAR" ).checkCollisionWithPoint( touch.GetLTScreenPositionRate() ) != -1 ||
            textTutorial.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) == true ) {
            BF2SceneLevel.shared.GotoNextScene( SCENE_LEVEL_NAME.TUTORIAL );
            BF2Sound.PlayButtonPush();
        }
        else if( aniOption.GetAniTrackPlayObjectBaseForName( "BULLETIN_STAR" ).checkCollisionWithPoint( touch.GetLTScreenPositionRate() ) != -1 ||
            textBulletin.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) == true ) {
            // Same single-instance check for the achievement list.
            if( GUIAchievementList.shared == null ) {
                GUIMainMenuCustum.shared.gameObject.AddComponent<GUIAchievementList>();
            }
            BF2Sound.PlayButtonPush();
        }
        else if( aniOption.GetAniTrackPlayObjectBaseForName( "WALLOFFISH_STAR" ).checkCollisionWithPoint( touch.GetLTScreenPositionRate() ) != -1 ||
            textWallOfFish.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) == true ) {
            BF2SceneLevel.shared.GotoNextScene( SCENE_LEVEL_NAME.WALL_OF_FISH );
            BF2Sound.PlayButtonPush();
        }
        else if( aniOption.GetAniTrackPlayObjectBaseForName( "RANK_STAR" ).checkCollisionWithPoint( touch.GetLTScreenPositionRate() ) != -1 ||
            textRank.checkBoundaryRectWithPoint( touch.GetLTScreenPositionRate() ) == true ) {
            if( GUIRankingMain.shared == null ) {
                // The ranking view gets a new GameObject of its own rather than a component on the
                // menu object.
                new GameObject( "GUIRankingMain", typeof( GUIRankingMain ) );
            }
            BF2Sound.PlayButtonPush();
        }
        else if( aniBack.checkCollisionWithPoint( touch.GetLTScreenPositionRate() ) != -1 ) {
            SytatiaBackEvent();
        }

        // Returns false on every path, including taps that were handled.
        return false;
    }

    public void PlayEndDelegate( PlayObjectBase obj )
    {
        if( obj == aniBack ) {
            // Only the end of animation 1, the intro started by Show, switches to animation 2. The
            // back-key handler is registered here, so the back key does nothing until the intro
            // has played.
            if( aniBack.CurrAniIdx == 1 ) {
                aniBack.SetAnimation( 2 );
                aniBack.bEndAnimation = false;
                aniBack.SetMaxLoopCnt( 0 );

                InputControl.shared.ADD_DelegateMethod_BackPressed( BackPressed, 114 );
            }
        }
    }

    public void Show()
    {
        // Resets state on each Show. It reactivates the object (Hide's fade leaves it inactive),
        // restarts animation 1 for one loop, and restores white so an earlier fade to alpha 0 is
        // undone.
        aniBack.gameObject.SetActive( true );
        aniBack.SetAnimation( 1 );
        aniBack.bEndAnimation = false;
        aniBack.SetMaxLoopCnt( 1 );
        aniBack.SetColor( Color.white );

        // Only TouchBegin is registered under key 114, and Hide and OnDestroy remove it by the
        // same key.
        InputControl.shared.ADD_DelegateMethod( TouchBegin, null, null, 114 );
    }

    public void PlayObjectTransitionEndDelegate( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
    {
        // Alpha reaches 0 only when Hide's fade-out ends, and Hide is the only place that passes
        // this delegate.
        if( playObjectBase.GetColor().a == 0 ) {
            playObjectBase.gameObject.SetActive( false );
            MainMenuManager.shared.FocusToTitle();
        }
    }

    public void Hide()
    {
        // The handlers are removed at once while the 0.5 fade is still running, so taps during the
        // fade are not seen.
        PlayObjectTransitionColor.CreateTransitionFadeOut( aniBack, 0.5f,  PlayObjectTransitionEndDelegate );

        InputControl.shared.DEL_DelegateMethod( 114 );
        InputControl.shared.DEL_DelegateMethod_BackPressed( 114 );
    }

    void OnDestroy()
    {
        // Clears the singleton and removes both key-114 handlers, in case the object is destroyed
        // while the sheet is shown.
        shared = null;
        InputControl.shared.DEL_DelegateMethod( 114 );
        InputControl.shared.DEL_DelegateMethod_BackPressed( 114 );
    }
}
