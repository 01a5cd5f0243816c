/*
 * Turns a touch on the stage into a legal casting point and drives the casting preview while the
 * finger is down. Touch callbacks registered with the input controller mirror the x coordinate for
 * left-handed play and pass the point to CastingPointSearch. That search uses
 * GetNearCastingEnablePoint to clamp the point into the valid cell area, push it out of the
 * angler's circle, limit it to the rod's casting power and walk it to an enabled cell. It then
 * snaps the point to a fish-group or tube target when one is in range. The result is kept in
 * vCastingPoint and castingCell, which the handlers read to update the water-depth gauge, the
 * target marker and the casting UI.
 */
using UnityEngine;

public class StageCellTouch : MonoBehaviour {

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no instance is alive.
    /// </summary>
    public static StageCellTouch    shared;

    /// <summary>
    /// Last point chosen by CastingPointSearch, in the same y orientation as the touch input; the
    /// touch handlers pass it to the target marker.
    /// </summary>
    public Vector2                  vCastingPoint;
    /// <summary>
    /// Cell under vCastingPoint, looked up after the y axis is flipped; it may be null, and the
    /// handlers check for that before reading its depth.
    /// </summary>
    BF2Stage_Cell_Info              castingCell;
    /// <summary>
    /// Updated only when no fish-group effect exists and a tube effect does, so it can keep an
    /// older value between searches.
    /// </summary>
    protected internal enEFFECT_TUBE_SIZE   aimTubeSize;

    #region awake
    void Awake() {
        shared = this;

        // Begin, move and end handlers are registered under id 229, and the same id is used to
        // remove them.
        InputControl.shared.ADD_DelegateMethod( TouchBegin, TouchMove, TouchEnd, 229 );
    }
    #endregion

    /// <summary>
    /// Unregisters the touch handlers without destroying the component; OnDestroy does the same
    /// removal.
    /// </summary>
    public void RemoveDelegate() {
        InputControl.shared.DEL_DelegateMethod( 229 );
    }


    #region utility cell search
    /// <summary>
    /// Returns a screen point that can be cast to, or Vector2.zero when the walk toward the centre
    /// leaves the cell grid; callers treat zero as failure.
    /// </summary>
    public Vector2 GetNearCastingEnablePoint( Vector2 vPosition ) {

        // Only a point at or below both minimum edges is shifted by the rectangle's origin; a
        // point below just one edge is left for the clamps that follow.
        if ( vPosition.x <= CELL_SIZE.VALID_CELL_ENTIRE_RECT.xMin &&
            vPosition.y <= CELL_SIZE.VALID_CELL_ENTIRE_RECT.yMin ) {
            vPosition.x += CELL_SIZE.VALID_CELL_ENTIRE_RECT.xMin;
            vPosition.y += CELL_SIZE.VALID_CELL_ENTIRE_RECT.yMin;
        }

        // out of casting rectangle
        if ( vPosition.x < CELL_SIZE.VALID_CELL_ENTIRE_RECT.xMin ) {
            // Each clamp lands one unit inside the edge rather than on it, so the point stays
            // strictly inside the valid rectangle.
            vPosition.x = CELL_SIZE.VALID_CELL_ENTIRE_RECT.xMin + 1;
        }
        if ( vPosition.x > CELL_SIZE.VALID_CELL_ENTIRE_RECT.xMax ) {
            vPosition.x = CELL_SIZE.VALID_CELL_ENTIRE_RECT.xMax - 1;
        }
        if ( vPosition.y < CELL_SIZE.VALID_CELL_ENTIRE_RECT.yMin ) {
            vPosition.y = CELL_SIZE.VALID_CELL_ENTIRE_RECT.yMin + 1;
        }
        if ( vPosition.y > CELL_SIZE.VALID_CELL_ENTIRE_RECT.yMax ) {
            vPosition.y = CELL_SIZE.VALID_CELL_ENTIRE_RECT.yMax - 1;
        }

        // The rectangle's x and y are its minimum corner; this corner is the start of the ray used
        // to push the point out of the circle.
        Vector2 vPosOrigin = new Vector2( CELL_SIZE.VALID_CELL_ENTIRE_RECT.x, CELL_SIZE.VALID_CELL_ENTIRE_RECT.y );

        // out of proangler circle;
        Vector2 vPosProAngler = new Vector2( 190, -20 );
        // Points closer than this radius to the fixed centre fall inside a circle where casting is
        // not allowed.
        float fRadius = 305;
        if ( Vector2.Distance( vPosProAngler, vPosition ) < fRadius ) {
            // The ray from the rectangle corner through the point is extended 1000 units, so the
            // segment reaches past the far side of the circle.
            Vector2 vPosEnd = vPosOrigin + ( vPosition - vPosOrigin ).normalized * 1000;
            Vector2 ret1, ret2;
            BF2Math.FindLineCircleIntersections( vPosProAngler, fRadius, 
                                                    vPosOrigin, vPosEnd,
                                                    out ret1, out ret2 );
            // The second intersection is taken as the point on the circle's edge along that ray,
            // and it replaces the inside point.
            vPosition = ret2;
        }

        // outof casting power
        Vector2 vCastingPower = CELL_CASTING_POWER.GetCastingPower( BF2Screen.FlipY( vPosition ) );
        // The angler's maximum distance is divided by 100 to match the units of the casting-power
        // vector.
        float fMaxDistance = StageManager.shared.proAngler.GetfMaxDistance() / 100;
        // Only the sum of the two power parts is limited, and both are scaled by one rate so the
        // direction is kept: with power (3, 2) and a limit of 4 the rate is 0.8, giving (2.4,
        // 1.6).
        if ( vCastingPower.x + vCastingPower.y > fMaxDistance ) {
            float fCorretionRate = fMaxDistance / ( vCastingPower.x + vCastingPower.y );
            vCastingPower *= fCorretionRate;
        }
        // The limited power is turned back into a point and flipped back to the screen's y
        // orientation before the cell lookup.
        vPosition = CELL_CASTING_POWER.GetCastingPowerToCastingPoint( vCastingPower );
        vPosition = BF2Screen.FlipY( vPosition );


        // check cell density or block
        BF2Stage_Cell_Info info = BF2Stage.shared.GetCellInfo().GetCellInfoFromScreenPos( vPosition );

        // The direction is computed once, so every step below moves one unit along the same line
        // toward the rectangle's centre.
        Vector2 vDirCenter = ( CELL_SIZE.VALID_CELL_ENTIRE_RECT.center - vPosition ).normalized;
        // The loop walks inward until it finds a cell that allows casting; it returns zero as soon
        // as a step lands outside the grid.
        while ( info == null || !info.bCastingEnable ) {


            vPosition = vPosition + vDirCenter;

            info = BF2Stage.shared.GetCellInfo().GetCellInfoFromScreenPos( vPosition );
            if ( info == null ) {
                return Vector2.zero;            // Error
            }
        }

        // restore y
        vPosition.y = 640 - vPosition.y;

        // The y value is mirrored against 640 before returning, so the caller gets the point in
        // its own y orientation.
        return vPosition;
    }
    #endregion

    #region casting point search
    /// <summary>
    /// Fills vCastingPoint and castingCell for the touch handlers, and returns false only when no
    /// castable point was found.
    /// </summary>
    bool CastingPointSearch( Vector2 vPosition ) {

        vCastingPoint = GetNearCastingEnablePoint( vPosition );
        if ( vCastingPoint == Vector2.zero ) {
            return false;
        }

        // world boss search
        Vector2 vPosCastingTarget = Vector2.zero;
        // When a fish-group effect exists, the tube effect is not checked at all.
        if ( EffectFishGroup.shared != null ) {
            BF2Stage_Cell_Info cellInfo = EffectFishGroup.shared.GetFishGroupCellInfoAtPos( vCastingPoint );
            if ( cellInfo != null ) {
                // The target is stored flipped, so that a cell centre of zero still reads as "no
                // target" in the check below.
                vPosCastingTarget = BF2Screen.FlipY( cellInfo.CellCenterPosition() );
            }
        } else if ( EffectTube.shared != null ) {
            aimTubeSize = EffectTube.shared.GetTubeSizeAtPosition( vCastingPoint );
            if ( aimTubeSize != enEFFECT_TUBE_SIZE.NONE ) {
                // The tube branch looks up the centre cell of the fish-group area that contains
                // the point, and aims at that cell rather than the touched cell.
                BF2Stage_Cell cell = ( BF2Stage.shared.GetCurrentMap().GetGameData() as BF2Stage_GameData ).GetCell();
                BF2Stage_Cell_Info cellInfo = cell.GetCellInfoFromScreenPos( BF2Screen.FlipY( vCastingPoint ) ).GetFishGroupAreaCenterCell(false);
                vPosCastingTarget = BF2Screen.FlipY( cellInfo.CellCenterPosition() );
            }
        }
        // A snap target replaces the clamped point only if casting to it stays within the same
        // power limit used in GetNearCastingEnablePoint.
        if ( vPosCastingTarget != Vector2.zero ) {
            Vector2 vCastingPower = CELL_CASTING_POWER.GetCastingPower( BF2Screen.FlipY( vPosCastingTarget ) );
            float fMaxDistance = StageManager.shared.proAngler.GetfMaxDistance() / 100;
            if ( vCastingPower.x + vCastingPower.y <= fMaxDistance ) {
                vCastingPoint = BF2Screen.FlipY( vPosCastingTarget );
            }
        }

        // The cell is looked up after any snapping, so it matches the final vCastingPoint.
        castingCell = BF2Stage.shared.GetCellInfo().GetCellInfoFromScreenPos( BF2Screen.FlipY( vCastingPoint ) );

        return true;
    }
    #endregion
    #region touch
    /// <summary>
    /// Returns false to reject the touch; each guard below blocks the start of a cast while another
    /// action or message is on screen.
    /// </summary>
    public bool TouchBegin( Vector2 vLTPos, BF2Touch touch ) {
        // if is bottle showing
        // cancel
        if ( GUIPopupFishingResult.shared != null && GUIPopupFishingResult.shared.blinkInvenTut_Character != null ) {
            return false;
        }
        if ( GUICastingGauge.shared.isCastingProgress() ) {
            return false;
        }

        if ( ProAngler.shared.state != enANGLER_ACTION_STATE.STAND ) {
            return false;
        }

        if ( GUIFishingFont.shared.IsShowFont() ) {
            // Only these four level-up and mastery messages block touch; other floating texts do
            // not.
            if ( GUIFishingFont.shared.currentFontData.fontAni == enGUI_FISHING_FONT_ANI.EXP_ADEPT ||
                GUIFishingFont.shared.currentFontData.fontAni == enGUI_FISHING_FONT_ANI.EXP_NOVICE ||
                GUIFishingFont.shared.currentFontData.fontAni == enGUI_FISHING_FONT_ANI.MASTERY_ADEPT ||
                GUIFishingFont.shared.currentFontData.fontAni == enGUI_FISHING_FONT_ANI.MASTERY_EXPERT ) {
                return false;
            }
        }

        if ( ProAngler.shared.animationLightingPlay.gameObject.activeSelf ) {
            return false;
        }

        // search casting point near target
        Vector2 vPos = touch.GetScreenPositionRate();
        // In left-handed mode the x axis is mirrored across the 960-unit screen width before
        // searching.
        if ( !StageManager.shared.bRightHand ) {
            vPos.x = 960 - vPos.x;
        }

        bool bRet = CastingPointSearch( vPos );
        if ( bRet ) {

            // The depth gauge's maximum is set before its current level, and both use the depth of
            // the chosen cell.
            if ( castingCell != null && GUIWaterDepth.shared != null ) {
                GUIWaterDepth.shared.SetMaxWaterLevel( castingCell.deepLevel );
                GUIWaterDepth.shared.SetWaterLevel( castingCell.deepLevel, false );
            }
            // The final argument is false here and true in the move and end handlers, so the
            // marker is treated differently only when it first appears.
            EffectCastingTarget.shared.CastingTargetOn( vCastingPoint, false );
            // The casting gauge is opened here, when the touch starts; the move and end handlers
            // leave it as it is.
            GUICastingGauge.shared.Show();

            // step 1 guide
            if ( StageManager.shared.GetbEnable_SpecialSpeech( enPLAYER_LEVEL_STEP.STEP_1 ) ) {
                // The guide line depends on the play mode, and the value 99999 is passed to the
                // speech call with it.
                if ( StageManager.shared.playMode == enSTAGE_PLAY_MODE.SIMULATION ) {
                    ProAssistant.Speech( 407310030, 99999 );
                } else {
                    ProAssistant.Speech( 407310020, 99999 );
                }
            }
        } else {
            return false;
        }

        return true;
    }
    /// <summary>
    /// While dragging, the marker and depth gauge follow the finger; a failed search leaves the
    /// previous point and marker in place.
    /// </summary>
    public void TouchMove( Vector2 vLTPos, BF2Touch touch ) {

        Vector2 vPos = touch.GetScreenPositionRate();
        if ( !StageManager.shared.bRightHand ) {
            vPos.x = 960 - vPos.x;
        }

        // search casting point near target
        bool bRet = CastingPointSearch( vPos );
        if ( bRet ) {
            if ( castingCell != null && GUIWaterDepth.shared != null ) {
                GUIWaterDepth.shared.SetMaxWaterLevel( castingCell.deepLevel );
                GUIWaterDepth.shared.SetWaterLevel( castingCell.deepLevel, false );
            }
            EffectCastingTarget.shared.CastingTargetOn( vCastingPoint, true );
        }
    }
    public void TouchEnd( Vector2 vLTPos, BF2Touch touch ) {

        // The release runs the same mirror and search as the other handlers, so the last valid
        // point is the one that gets cast.
        Vector2 vPos = touch.GetScreenPositionRate();
        if ( !StageManager.shared.bRightHand ) {
            vPos.x = 960 - vPos.x;
        }


        bool bRet = CastingPointSearch( vPos );
        if ( bRet ) {
            if ( castingCell != null && GUIWaterDepth.shared != null ) {
                GUIWaterDepth.shared.SetMaxWaterLevel( castingCell.deepLevel );
                GUIWaterDepth.shared.SetWaterLevel( castingCell.deepLevel, false );
            }
            EffectCastingTarget.shared.CastingTargetOn( vCastingPoint, true );
            // The depth gauge is opened on release only in simulation mode.
            if ( StageManager.shared.playMode ==enSTAGE_PLAY_MODE.SIMULATION && 
                GUIWaterDepth.shared != null ) {
                GUIWaterDepth.shared.Show();
            }
            // When the search succeeds, the casting button is set to CAST_IN; when it fails, the
            // button is left as it was.
            GUICastingButton.shared.SetState( enCASTING_BUTTON_STATE.CAST_IN );
        }
    }
    #endregion
    
    #region update
    void Update () {
    }
    #endregion

    #region destroy
    /// <summary>
    /// The same delegate id as in Awake is removed before the shared reference is cleared.
    /// </summary>
    void OnDestroy() {
        InputControl.shared.DEL_DelegateMethod( 229 );
        shared = null;
    }
    #endregion
}
