/*
 * Shows the credits over the main menu. Awake builds a background with a title, a back button and
 * a long credit text, and registers back-key and touch handlers under key 104. It scales and fades
 * the panel in while the credit text fades in over a much longer duration. Update scrolls the text
 * by -30 units per second unless a finger is dragging, and a drag moves it directly through
 * Scrolling, which clamps it between two bounds. BackEvent closes with a scale-out and fade-out
 * and restores the stage. The transition's end destroys the component, and OnDestroy removes the
 * panel.
 */
using UnityEngine;

public class GUICredit : MonoBehaviour
{
    PlayObjectPanel panel;
    AnimationPlay aniBG;

    SETextMesh_Play textTitle;
    SETextMesh_Play textCredit;

    // BackButton //
    SpritePlay sprBack;

    // Scroll //
    int fingerID;
    bool bDrag;
    Vector2 vDragPrev;
    float fDragSpeed;
    float fScrollDir;

    public static GUICredit shared = null;

    void Awake()
    {
        shared = this;

        panel = PlayObjectPanel.CreatePanel( GUIMainMenuCustum.shared );
        // Same centring as the achievement list: the panel's origin sits at the screen centre for
        // the scale transition, and aniBG is shifted back to screen coordinates.
        panel.SetPosition( -GUIMainMenuCustum.shared.GetWorldPosition() + BF2Screen.center );
        panel.name = "GUICredit";

        aniBG = AnimationPlay.CreateAnimationPlay( panel, BF2FilePath.UI + "UI_CREDIT_TUTORIAL.ANI" );
        aniBG.SetPosition( -BF2Screen.center );

        textTitle = SETextMesh_Play.CreateTextMeshPlay( aniBG, 408040070 );
        textTitle.linkTrackIndex = -1;

        textTitle.SetCenterAlignment();
        textTitle.SetPosition( 480, 80 );

        textCredit = SETextMesh_Play.CreateTextMeshPlay( 408040080 );
        // The credit text is inserted one layer above aniBG's track 1, not parented to it, so it
        // draws above that track.
        aniBG.GetPlayObjectManager().Insert( aniBG.GetAniTrackPlayObjectBase( 1 ).nLayerInManager + 1, textCredit );
        textCredit.linkTrackIndex = -1;

        // Anchored at its upper centre, so its y is the text's top edge; Scrolling's bounds depend
        // on this.
        textCredit.textMesh.SetAnchor( TextAnchor.UpperCenter );
        textCredit.textMesh.SetAlignment( TextAlignment.Center );
        textCredit.SetPosition( 480, 500 );
        // Starts fully transparent. The fade-in with duration 15 brings it up far more slowly than
        // the panel's duration of 1.
        textCredit.SetColor( new Color( 1, 1, 1, 0 ) );

        sprBack = SpritePlay.CreateSpritePlay( aniBG, BF2FilePath.BUTTON + "UI_BACK_BUTTON.ISP" );
        sprBack.linkTrackIndex = -1;
        sprBack.SetPosition( 905f, 45f );

        InputControl.shared.ADD_DelegateMethod_BackPressed( BackPressed, 104 );
        InputControl.shared.ADD_DelegateMethod( TouchBegin, TouchMove, TouchEnd, 104 );

        panel.SetScale( 0, 0 );
        panel.UpdateAnimationRecursively();

        PlayObjectTransitionScale.CreateTransition( panel, new Vector2( 1, 1 ), 1 );
        PlayObjectTransitionColor.CreateTransitionFadeIn( panel, 1, PlayObjectTransitionEndDelegate_Show );
        PlayObjectTransitionColor.CreateTransitionFadeIn( textCredit, 15, null );
    }

    void PlayObjectTransitionEndDelegate_Show( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
    {
        BF2Stage.shared.GetCurrentMap().stageTransform.gameObject.SetActive( false );
    }

    void PlayObjectTransitionEndDelegate_Hide( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
    {
        Destroy( this );
    }

    bool BackPressed()
    {
        // BackEvent repeats this check, and the key is reported as handled either way.
        if( PlayObjectTransitionManager.shared.IsContain( panel ) == false ) {
            BackEvent();
        }
        return true;
    }

    void BackEvent()
    {
        // Does nothing while panel is mid-transition, so a second press cannot restart the close.
        if( PlayObjectTransitionManager.shared.IsContain( panel ) == false ) {
            SESoundInfo soundInfo = SESoundTable.shared.GetPublicSound( enSoundPublicType.UI_BTN_CLICK );
            SESoundManager.shared.PlayClip( soundInfo );

            PlayObjectTransitionScale.CreateTransition( panel, new Vector2( 0, 0 ), 1 );
            PlayObjectTransitionColor.CreateTransitionFadeOut( panel, 1, PlayObjectTransitionEndDelegate_Hide );
            // The text gets a short 0.1 fade so it is gone well before the panel's fade of 1 ends.
            PlayObjectTransitionColor.CreateTransitionFadeOut( textCredit, 0.1f, null );
            BF2Stage.shared.GetCurrentMap().stageTransform.gameObject.SetActive( true );

            InputControl.shared.DEL_DelegateMethod( 104 );
            InputControl.shared.DEL_DelegateMethod_BackPressed( 104 );
        }
    }

    public bool TouchBegin( Vector2 vLTPos, BF2Touch touch )
    {
        // Same single-finger rule as the achievement list: other fingers are swallowed while a
        // drag is held.
        if( bDrag && fingerID != touch.fingerId ) return true;

        fingerID = touch.fingerId;

        if( sprBack.checkCollisionWithPoint( touch.GetLTScreenPositionRate() ) != -1 ) {
            BackEvent();
            return true;
        }

        vDragPrev = touch.GetLTScreenPositionRate();
        fDragSpeed = 0f;
        bDrag = true;
        return true;
    }

    public void TouchMove( Vector2 vLTPos, BF2Touch touch )
    {
        if( fingerID != touch.fingerId ) return ;

        if( bDrag ) {
            // Moves the text by the vertical step since the last event.
            Scrolling( ( touch.GetLTScreenPositionRate() - vDragPrev ).y );
            fDragSpeed = ( touch.GetLTScreenPositionRate() - vDragPrev ).y;
            vDragPrev = touch.GetLTScreenPositionRate();

            if( fDragSpeed != 0f )
                fScrollDir = fDragSpeed / Mathf.Abs( fDragSpeed );
        }
    }

    public void TouchEnd( Vector2 vLTPos, BF2Touch touch )
    {
        if( fingerID != touch.fingerId ) return;

        if( bDrag ) {
            // Keeps the larger-magnitude value in the final step's direction, then caps it at ±10,
            // as the achievement list does.
            float fDragSpeed = ( touch.GetLTScreenPositionRate() - vDragPrev ).y;

            if( fDragSpeed < 0f )
                this.fDragSpeed = Mathf.Min( this.fDragSpeed, fDragSpeed );
            else
                this.fDragSpeed = Mathf.Max( this.fDragSpeed, fDragSpeed );

            if( Mathf.Abs( this.fDragSpeed ) > 10f ) {
                this.fDragSpeed = this.fDragSpeed / Mathf.Abs( this.fDragSpeed ) * 10f;
            }

            if( this.fDragSpeed != 0f )
                fScrollDir = this.fDragSpeed / Mathf.Abs( this.fDragSpeed );

            bDrag = false;
        }
    }

    bool Scrolling( float fPos )
    {
        // Clamps y between 640 minus the text height and 500. For a text 1000 tall, y stays
        // between -360 and 500, so at the lower bound y plus the height equals 640. Returns true
        // on every call.
        Vector2 pos = textCredit.GetPosition();
        float fY = pos.y + fPos;

        if( fY > 500f ) {
            fY = 500;
        }
        else if( fY < -textCredit.textMesh.GetSize().y + 640f ) {
            fY = -textCredit.textMesh.GetSize().y + 640f;
        }

        textCredit.SetPosition( pos.x, fY );
        textCredit.UpdateAnimationRecursively();

        return true;
    }

    void Update()
    {
        if( bDrag == true ) {
            return;
        }
        
        // Auto-scrolls 30 units per second in the negative direction, paused while a drag is held.
        // At the lower bound the text stays clamped.
        Scrolling( -Time.deltaTime * 30 );
    }

    void OnDestroy()
    {
        // Clears the singleton so GUIMainMenuOption can add a new credit view later, then removes
        // the handlers and the panel tree.
        shared = null;

        InputControl.shared.DEL_DelegateMethod( 104 );
        InputControl.shared.DEL_DelegateMethod_BackPressed( 104 );
        panel.Destroy();
    }
}
