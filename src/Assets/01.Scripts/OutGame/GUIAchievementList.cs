/*
 * Shows the achievement list as a scrolling two-column grid over the main menu. Awake loads
 * achievements from one table folder, sorts them and lays them out in rows inside a scroll panel.
 * It also registers touch and back-key handlers under key 105, then scales and fades the whole
 * panel in, hiding the stage once shown. The touch handlers and Update share the drag fields. A
 * drag moves the scroll panel through Scrolling, and release hands a capped speed to Update for
 * inertia. Update then pulls the list back inside its bounds and settles it onto a row boundary.
 * UpdateList fades rows near the edges of the visible band and deactivates rows beyond them.
 * BackEvent scales the panel out, and the transition's end destroys the component.
 */
using UnityEngine;

public class GUIAchievementList : MonoBehaviour
{
    /// <summary>
    /// Screen y of the first and third grid rows, captured in Awake. UpdateList treats the span
    /// between them as the fully visible band.
    /// </summary>
    private float fViewMinY;
    private float fViewMaxY;
    /// <summary>
    /// Lowest (most negative) y the scroll panel may rest at, while 0 is the top bound. Set in
    /// Awake from the last row's offset.
    /// </summary>
    private float fScrollMinY;
    /// <summary>
    /// Vertical distance between rows, and also the step Update snaps to.
    /// </summary>
    private float fYGap = 125;

    PlayObjectPanel panel;
    AnimationPlay aniBG;
    PlayObjectPanel panelAchievements;
    PlayObjectPanel panelScroll;
    SETextMesh_Play textTitle;

    GUIAchievement[] guiAchievements;

    // BackButton //
    SpritePlay sprBack;

    // Scroll //
    int fingerID;
    bool bDrag;
    /// <summary>
    /// Set when a drag is released so Update settles the list on a row boundary. Cleared once it
    /// has settled or when a bound correction runs.
    /// </summary>
    bool bDragEnd;
    Vector2 vDragPrev;
    float fDragSpeed;
    /// <summary>
    /// Sign of the last nonzero drag step (+1 or -1), which picks the snap direction.
    /// </summary>
    float fScrollDir;

    protected internal  BF2TableElementString[] tableStyle_Title = new BF2TableElementString[2];
    protected internal  BF2TableElementString[] tableStyle_Explain = new BF2TableElementString[2];

    protected internal  BF2TableElementString[] tableStyle_CoinPoint = new BF2TableElementString[2];
    protected internal  BF2TableElementString[] tableStyle_RewardItem_Count = new BF2TableElementString[2];
    protected internal  BF2TableElementString[] tableStyle_RewardItem = new BF2TableElementString[2];

    /// <summary>
    /// Set in Awake and cleared in OnDestroy. GUIMainMenuOption adds a new list only while this is
    /// null.
    /// </summary>
    public static GUIAchievementList shared = null;

    void Awake()
    {
        shared = this;

        panel = PlayObjectPanel.CreatePanel( GUIMainMenuCustum.shared );
        // Offsetting by the parent's world position puts this panel's origin at the screen centre,
        // so the scale transition grows from there. aniBG is shifted back by the centre so its
        // content keeps screen coordinates.
        panel.SetPosition( -GUIMainMenuCustum.shared.GetWorldPosition()+ BF2Screen.center );
        panel.name = "GUIAchievementList";

        aniBG = AnimationPlay.CreateAnimationPlay( panel, BF2FilePath.UI + "UI_CREDIT_TUTORIAL.ANI" );
        aniBG.SetPosition( -BF2Screen.center );

        textTitle = SETextMesh_Play.CreateTextMeshPlay( aniBG, 410040070 );
        textTitle.linkTrackIndex = -1;

        textTitle.SetCenterAlignment();
        textTitle.SetPosition( 480, 80 );

        panelAchievements = PlayObjectPanel.CreatePanel();
        // The list panel is placed one layer above aniBG's track 1 so it draws above that track.
        aniBG.GetPlayObjectManager().Insert( aniBG.GetAniTrackPlayObjectBase( 1 ).nLayerInManager+1, panelAchievements );
        panelAchievements.linkTrackIndex = -1;
        panelAchievements.SetPosition( 105, 302 );

        panelScroll = PlayObjectPanel.CreatePanel( panelAchievements );
        panelScroll.SetPosition( 0, 0 );

        tableStyle_Title[0] = BF2Table.shared.GetElement_STRING( 410050020 );
        tableStyle_Title[1] = BF2Table.shared.GetElement_STRING( 410050030 );
        tableStyle_Explain[0] = BF2Table.shared.GetElement_STRING( 410050040 );
        tableStyle_Explain[1] = BF2Table.shared.GetElement_STRING( 410050050 );
        tableStyle_CoinPoint[0] = BF2Table.shared.GetElement_STRING( 410040020 );
        tableStyle_CoinPoint[1] = BF2Table.shared.GetElement_STRING( 410040030 );
        tableStyle_RewardItem_Count[0] = BF2Table.shared.GetElement_STRING( 410040050 );
        tableStyle_RewardItem_Count[1] = BF2Table.shared.GetElement_STRING( 410040060 );
        tableStyle_RewardItem[0] = BF2Table.shared.GetElement_STRING( 410040055 );
        tableStyle_RewardItem[1] = BF2Table.shared.GetElement_STRING( 410040065 );

        BF2TableFolder folder = BF2Table.shared.GetFolder( TABLE_ELEMENT_TYPE.ACHIEVEMENT, 701 );
        System.Collections.Generic.List<BF2TableElementAchievement> array = new System.Collections.Generic.List<BF2TableElementAchievement>();
        folder.GetElementsIncludeSubFolder( array );

        // Sorts by point ascending, with ties broken by ascending UIID.
        array.Sort((p1,p2)=>
        {
            if( p1.point == p2.point ) {
                if( p1.UIID < p2.UIID ) return -1;
                return 1;
            }
            if( p1.point < p2.point ) return -1;
            return 1;
        });
        guiAchievements = new GUIAchievement[ array.Count ];

        int i = 0;
        // Starts one gap above 0 so that the first even index lands at y 0.
        float fY = -fYGap;

        foreach( var e in array ) {
            guiAchievements[i] = new GUIAchievement();
            guiAchievements[i].Set( panelScroll, e );

            // Even indices start a new row at x 0, and odd indices share that row at x 430. With 7
            // entries the rows sit at y 0, 125, 250 and 375.
            if( i % 2 == 0 ) {
                fY += fYGap;
                guiAchievements[i].panel.SetPosition( 0, fY );
            }
            else {
                guiAchievements[i].panel.SetPosition( 430f, fY );
            }
            ++i;
        }

        // Lets the panel scroll until the last row is two gaps from the top. With 7 entries fY
        // ends at 375, so fScrollMinY = -375 + 250 = -125.
        fScrollMinY = -fY + fYGap * 2f;

        sprBack = SpritePlay.CreateSpritePlay( aniBG, BF2FilePath.BUTTON + "UI_BACK_BUTTON.ISP" );
        sprBack.linkTrackIndex = -1;
        sprBack.SetPosition( 905f, 45f );

        InputControl.shared.ADD_DelegateMethod( TouchBegin, TouchMove, TouchEnd, 105 );
        InputControl.shared.ADD_DelegateMethod_BackPressed( BackPressed, 105 );

        // Matrices are refreshed before world positions are read, so the band comes from the
        // laid-out grid. Index 4 is the left cell of the third row.
        panel.UpdateAnimationRecursively();

        fViewMinY = guiAchievements[0].panel.GetWorldPosition().y;
        fViewMaxY = guiAchievements[4].panel.GetWorldPosition().y;
        UpdateList();

        // Scales to 0 after the band is captured, then refreshes so the first frame draws
        // collapsed before the scale and fade transitions run.
        panel.SetScale( 0, 0 );
        panel.UpdateAnimationRecursively();

        PlayObjectTransitionScale.CreateTransition( panel, new Vector2( 1, 1 ), 1 );

        PlayObjectTransitionColor.CreateTransitionFadeIn( panel, 1, PlayObjectTransitionEndDelegate_Show );
    }

    void PlayObjectTransitionEndDelegate_Show( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
    {
        BF2Stage.shared.GetCurrentMap().stageTransform.gameObject.SetActive( false );
    }

    void UpdateList()
    {
        // Maps the stored band edges through the scroll panel's current scale (aniMatrix _11)
        // about the screen centre, so the band shrinks with the panel during scale transitions.
        // fRange is the 120-unit fade zone, scaled the same way.
        float fViewMinY = BF2Screen.center.y + ( this.fViewMinY - BF2Screen.center.y ) * panelScroll.aniMatrix._11;
        float fViewMaxY = BF2Screen.center.y + ( this.fViewMaxY - BF2Screen.center.y ) * panelScroll.aniMatrix._11;
        float fRange = 120f * panelScroll.aniMatrix._11;
        Color color = Color.white;

        foreach( var element in guiAchievements ) {
            // Gets the row's origin in the scroll panel's space by transforming the zero vector.
            Vector2 position = ( element.panel.localMatrix * panelScroll.aniMatrix ).MultiplyVector2( Vector2.zero );
            if( position.y < fViewMinY ) {
                if( fViewMinY - fRange > position.y ) {
                    element.panel.gameObject.SetActive( false );
                }
                else {
                    // Alpha falls linearly across the fade zone. At scale 1, a row 60 units past
                    // the edge gets 1 - 60/120 = 0.5, and a row more than 120 past is deactivated.
                    color.a = 1f - ( fViewMinY - position.y ) / fRange;
                    element.panel.SetColor( color );
                    element.panel.gameObject.SetActive( true );
                }
            }
            else if( position.y > fViewMaxY ) {
                if( fViewMaxY + fRange < position.y ) {
                    element.panel.gameObject.SetActive( false );
                }
                else {
                    color.a = 1f - ( position.y - fViewMaxY ) / fRange;
                    element.panel.SetColor( color );
                    element.panel.gameObject.SetActive( true );
                }
            }
            else {
                // Rows inside the band are reset to opaque white, because a row that faded earlier
                // keeps its colour.
                element.panel.SetColor( Color.white );
                element.panel.gameObject.SetActive( true );
            }
        }
    }

    void PlayObjectTransitionEndDelegate_Hide( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase )
    {
        Destroy( this );
    }

    bool BackPressed()
    {
        BackEvent();
        return true;
    }

    void BackEvent()
    {
        // Does nothing while any transition on panel is running, so repeated presses during
        // opening or closing start nothing.
        if( PlayObjectTransitionManager.shared.IsContain( panel ) == false ) {
            SESoundInfo soundInfo = SESoundTable.shared.GetPublicSound( enSoundPublicType.UI_BTN_CLICK );
            SESoundManager.shared.PlayClip( soundInfo );

            PlayObjectTransitionScale.CreateTransition( panel, new Vector2( 0, 0 ), 1 );
            PlayObjectTransitionColor.CreateTransitionFadeOut( panel, 1, PlayObjectTransitionEndDelegate_Hide );
            // The stage is reactivated before the fade-out so it shows behind the closing panel.
            BF2Stage.shared.GetCurrentMap().stageTransform.gameObject.SetActive( true );

            InputControl.shared.DEL_DelegateMethod( 105 );
            InputControl.shared.DEL_DelegateMethod_BackPressed( 105 );
        }
    }

    public bool TouchBegin( Vector2 vLTPos, BF2Touch touch )
    {
        // While one finger drags, touches from any other finger are swallowed. A new finger id is
        // taken only when no drag is active.
        if( bDrag && fingerID != touch.fingerId ) return true;

        fingerID = touch.fingerId;

        if( sprBack.checkCollisionWithPoint( touch.GetLTScreenPositionRate() ) != -1 ) {
            BackEvent();
            return true;
        }

        // Any touch that misses the back button starts a drag and resets the inertia speed.
        vDragPrev = touch.GetLTScreenPositionRate();
        fDragSpeed = 0f;
        bDrag = true;
        return true;
    }

    public void TouchMove( Vector2 vLTPos, BF2Touch touch )
    {
        if( fingerID != touch.fingerId )  return ;

        if( bDrag ) {
            // Scrolls by the vertical step since the last event, and that step becomes the speed
            // Update uses after release.
            Scrolling( ( touch.GetLTScreenPositionRate() - vDragPrev ).y );
            fDragSpeed = ( touch.GetLTScreenPositionRate() - vDragPrev ).y;
            vDragPrev = touch.GetLTScreenPositionRate();

            if( fDragSpeed != 0f )
                fScrollDir = fDragSpeed / Mathf.Abs( fDragSpeed );
        }
    }

    public void TouchEnd( Vector2 vLTPos, BF2Touch touch )
    {
        if( fingerID != touch.fingerId )  return ;

        if( bDrag ) {
            // Keeps the larger-magnitude value in the direction of the final step. A previous -4
            // with a final -7 gives -7, and a previous -4 with a final +2 gives 2. The result is
            // then capped at ±10, so 25 becomes 10.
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
            bDragEnd = true;
        }
    }

    bool Scrolling( float fPos )
    {
        // Applies rubber-band resistance. Past the top bound 0, or past fScrollMinY, a step moves
        // only half as far. More than 150 past either bound it moves a tenth as far and reports
        // bOverMax. For example, y 100 with a step of +60 gives 160 > 150, so y becomes 100 + 6 =
        // 106 and the method returns true.
        Vector2 pos = panelScroll.GetPosition();
        float fY = pos.y + fPos;
        bool bOverMax = false;

        if( fY > 150 ) {
            fY = pos.y + fPos * 0.1f;
            bOverMax = true;
        }
        else if( fY > 0 ) {
            fY = pos.y + fPos * 0.5f;
        }

        if( fY < fScrollMinY - 150 ) {
            fY = pos.y + fPos * 0.1f;
            bOverMax = true;
        }
        else if( fY < fScrollMinY ) {
            fY = pos.y + fPos * 0.5f;
        }

        panelScroll.SetPosition( pos.x, fY );
        // The matrix is refreshed before UpdateList, which reads aniMatrix, so the fading uses the
        // new position.
        panelScroll.UpdateAniMatrix();
        UpdateList();

        panelScroll.UpdateAnimationRecursively();

        return bOverMax;
    }

    void Update()
    {
        if( bDrag == true ) {
            return;
        }
        else {
            // Inertia: speeds beyond ±3 decay by 10 per second and move the list each frame.
            // Reaching the hard overshoot zone sets the speed to zero.
            if( fDragSpeed > 3f ) {
                fDragSpeed = fDragSpeed - 10f * Time.deltaTime;

                if( Scrolling( fDragSpeed ) ) {
                    fDragSpeed = 0;
                }
            }
            else if( fDragSpeed < -3f ) {
                fDragSpeed = fDragSpeed + 10f * Time.deltaTime;

                if( Scrolling( fDragSpeed ) ) {
                    fDragSpeed = 0;
                }
            }
            else if( panelScroll.GetPosition().y > 0f ) {
                float fLerp = Mathf.Lerp( 0f, panelScroll.GetPosition().y, Time.deltaTime * 10f );
                Scrolling( -fLerp );

                bDragEnd = false;
            }
            else if( panelScroll.GetPosition().y < fScrollMinY ) {
                float fMax = ( panelScroll.GetPosition().y - fScrollMinY );
                float fLerp = Mathf.Lerp( 0f, fMax, Time.deltaTime * 10f );
                Scrolling( -fLerp );

                bDragEnd = false;
            }
            else if( bDragEnd == true ) {
                // Snaps to the row grid. With y -300 the remainder is 300 % 125 = 50, so direction
                // +1 moves toward -250 and direction -1 moves 75 toward -375. Each frame covers a
                // deltaTime*2 fraction, and the snap stops once the remainder is below 1.
                int iYMod = Mathf.Abs( (int)panelScroll.GetPosition().y ) % (int)fYGap;
                float fMax = 0f;
                float fLerp = 0f;

                if( fScrollDir == 1f ) {
                    fMax = iYMod;
                    fLerp = Mathf.Lerp( 0f, fMax, Time.deltaTime * 2f );

                    Scrolling( fLerp );
                }
                else {
                    fMax = fYGap - iYMod;
                    fLerp = Mathf.Lerp( 0f, fMax, Time.deltaTime * 2f );

                    Scrolling( -fLerp );
                }

                if( iYMod < 1 ) {
                    bDragEnd = false;
                }
            }
        }

        // Clears any leftover speed under 1.
        if( Mathf.Abs( fDragSpeed ) < 1 ) {
            fDragSpeed = 0;
        }
    }

    void OnDestroy()
    {
        // Runs after Destroy(this) from the hide transition, or on any other destruction. It
        // clears the singleton, removes the handlers and destroys the whole panel tree.
        shared = null;

        InputControl.shared.DEL_DelegateMethod_BackPressed( 105 );
        InputControl.shared.DEL_DelegateMethod( 105 );
        panel.Destroy();
    }
}
