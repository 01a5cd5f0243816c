/*
 * Drives the fishing line from the cast to the end of the catch. DoCasting builds a three-point
 * Bezier flight path from the angler's start point to the casting point and resets all per-cast
 * state. After that, FixedPlay moves the lure and updates the line's draw state each step, and
 * PlayRenderObject redraws the line each frame; both do nothing until a cast has succeeded. The
 * line's look is driven by fDrawTension and fLineWaveSize, which are separate from the gameplay
 * tension fTension. Outside callers change fTension through AddTension/SetTension, which count
 * break points and may start line-break recovery or a miss. They move the lure in feet through
 * ReelingWithFeet/ReelingWithCycle, which check the stage cell grid.
 */
using UnityEngine;

public class WellMadeFishingGut : PlayObjectBase, IPlayObjectManager {

    /// <summary>
    /// Static instance set in Awake and cleared in OnDestroy; the most recent Awake wins.
    /// </summary>
    public static WellMadeFishingGut shared = null;

    /// <summary>
    /// Target of the cast and end of the flight Bezier; RenderWaiting also uses its direction from
    /// the start point to stiffen near-vertical casts.
    /// </summary>
    protected internal Vector2 vCastingPoint = new Vector2(0, 0);
    /// <summary>
    /// Number of times tension has hit 1.0 since the last DoCasting. Once it exceeds the equipped
    /// BreakPointCount, the line breaks.
    /// </summary>
    protected int breakPointedCount = 0;
    protected bool bCastingSuccess = false;
    /// <summary>
    /// Gameplay tension, clamped to 0..1 by SetTension. fDrawTension only shapes how the line is
    /// drawn.
    /// </summary>
    protected float fTension = 0.0f;
    protected float fWaterDeep = 0.0f;
    /// <summary>
    /// Current line phase. SetState refuses a move from LINE_BREAK_RECOVER to SWIM, but
    /// UpdateLineBreakRecover assigns SWIM directly after its timer runs out.
    /// </summary>
    protected internal enFISHING_GUT_STATE state = enFISHING_GUT_STATE.CASTING;
    /// <summary>
    /// Wobble offset of the drawn line, moved by iWaveDir each update; the direction flips once its
    /// magnitude reaches 2.
    /// </summary>
    protected float fLineWaveSize = 0.0f;
    protected bool bReeling = false;
    protected bool bReelMode = false;

    /// <summary>
    /// Heading of the lure's last movement, set in FixedPlay from the previous and current lure
    /// positions.
    /// </summary>
    protected internal float fAngle = 0.0f;
    protected internal float fReelPrevAngle = 0.0f;
    /// <summary>
    /// Angle from vReelEndPoint to the lure; fReelPrevAngle keeps the previous step's value so
    /// callers can compare the two.
    /// </summary>
    protected internal float fReelAngle = 0.0f;

    protected int iHeadShakingTime = 0;

    protected int iBiteTensionStayTimeInZone = 0;

    /// <summary>
    /// Fractional index into the constant-speed frames of the flight Bezier; it is truncated to int
    /// when sampling.
    /// </summary>
    protected float fCastingFlyingFrameIdx = 0.0f;

    /// <summary>
    /// Becomes true the first time fDrawTension drops below zero while waiting; after that the
    /// slack oscillates instead of decaying.
    /// </summary>
    protected bool bWaitingTensionWave = false;

    protected bool bTensionWarningSpeech = false;

    /// <summary>
    /// Rod tip in stage space, refreshed by UpdateStartPoint; it keeps its last value if the
    /// collision box is missing.
    /// </summary>
    private Vector2 vStartPoint = new Vector2(0.0f, 0.0f);
    private Vector2 vReelEndPoint = new Vector2(107.0f, 618.0f);
    LineRenderer lineRenderer = new LineRenderer();
    protected Material matFishingGut = null;
    /// <summary>
    /// Flight path built by DoCasting; bezierRender is cleared and rebuilt on every draw.
    /// </summary>
    protected Bezier bezier = new Bezier();
    protected SmoothSpeed smoothSpeed = new SmoothSpeed();

    /// <summary>
    /// Drawing slack: 1 draws the line taut, smaller values let the waiting curve sag, and
    /// UpdateMissing lets it go as low as -0.1.
    /// </summary>
    protected float fDrawTension = 1.0f;
    protected int iWaveDir = 1;
    /// <summary>
    /// Fixed hand point used by RenderWaiting's hand-to-lure line; colidStartPoint is the collision
    /// box ID read for the rod tip.
    /// </summary>
    private static Vector2 vUserPosition = new Vector2 (10, 10);
    private static int colidStartPoint = 0;
    private static float fCatchDistance = 100.0f;
    protected internal Vector2 vLure = new Vector2(0, 0);
    protected internal ProAngler proAngler = null;

    /// <summary>
    /// Lure position saved at the start of each FixedPlay, before the state update moves vLure.
    /// </summary>
    protected internal Vector2 vPrevLure = new Vector2(0, 0);

    protected float fWaitingTensionWaveDir = 1.0f;
    protected internal Bezier bezierRender = new Bezier();

    /// <summary>
    /// shared is set before base.Awake so that code running there can already reach this instance.
    /// </summary>
    protected override void Awake() {
        shared = this;
        base.Awake();

        matFishingGut = Resources.Load("Material/matFishingGut") as Material;

        // Kept so that UpdateCasting can stop the same clip once the flight lands.
        soundInfo_DragRelease = SESoundTable.shared.GetSoundInfo (enSoundType.GUI, 21);
    }

    /// <summary>
    /// Every accepted call resets the recovery timer, even when the state does not change. Blocking
    /// SWIM keeps a line-break recovery from being cut short.
    /// </summary>
    public void SetState(enFISHING_GUT_STATE newState) {
        if (state == enFISHING_GUT_STATE.LINE_BREAK_RECOVER) {
            if (newState == enFISHING_GUT_STATE.SWIM) {
                return;
            }
        }
        fLineBreakRecoverStateTime = 0.0f;
        state = newState;
    }
	/// <summary>
	/// Rebuilds the flight path and resets every per-cast field. The start point is refreshed
	/// first, so the curve begins at the current rod tip.
	/// </summary>
	public void DoCasting(Vector2 vCastingPoint_) {
        bTensionWarningSpeech = false;
        fTension = 0.0f;
        breakPointedCount = 0;
		vCastingPoint = vCastingPoint_;
        UpdateStartPoint();
        // 베지에곡선용 타입 챙겨두기...

        bezier.ClearConstantSpeedValue();
        bezier.AllClear();
        
        LineEquation leLine = new LineEquation();
        float fCatchPosRate = 0.5f;
        Vector2 vCenter = new Vector2 (vCastingPoint.x, vCastingPoint.y);
        // fCatchPosRate of 0.5 puts this at the straight-line midpoint before it is lifted.
        Vector2 vCenterGut = vStartPoint + (vCenter - vStartPoint) * fCatchPosRate;
		leLine.SetLineEquation (vStartPoint, vCenter);
        Vector2 v2Up = new Vector2(0, 1);
        Vector2 vChamPoint = leLine.GetPHVector(v2Up);
        // vChamPoint's sign is forced so its y is non-negative when the cast goes right of the
        // start and non-positive when it goes left; normalized, it is the direction the midpoint
        // is pushed.
        if (vStartPoint.x < vCenter.x) {
            if (vChamPoint.y < 0) {
                vChamPoint = -vChamPoint;
            }
        } else {
            if (vChamPoint.y > 0) {
                vChamPoint = -vChamPoint;
            }
        }
        float fMaxUpValue = 0.5f;
        float fAngleFromHorizontal = Vector2.Angle(Vector2.right, vCastingPoint - vStartPoint);
        vChamPoint.Normalize();
        // The lift is largest for flat casts and zero for straight up or down. At 45° the rate is
        // 0.5, so the lift is 0.5*80*0.5 = 20 units; the maximum is 40.
        float fUpValueRate = Mathf.Abs(90.0f - fAngleFromHorizontal) / 90.0f;
        vCenterGut += vChamPoint * (fUpValueRate * 80.0f * fMaxUpValue);
        BezierControlPoint controlPoint1 = new BezierControlPoint ();
        BezierControlPoint controlPoint2 = new BezierControlPoint ();
        BezierControlPoint controlPoint3 = new BezierControlPoint();

        // Chained assignment: vec[0] and vec[1] both become the start point; only vec[2] serves as
        // the outgoing handle.
        controlPoint1.vec[1] = 
        controlPoint1.vec[0] = vStartPoint;
        Vector2 vQuarter = vCenterGut - vStartPoint;
        
        // The outgoing handle points 30° off the start-to-midpoint direction and is 12.5 units
        // long.
        BF2Math.v2Rotate(ref vQuarter, 30.0f);
        vQuarter = vQuarter.normalized * 25.0f * fMaxUpValue;


		controlPoint1.vec [2] = vStartPoint + vQuarter;
		Vector2 vHalf = vCastingPoint - vStartPoint;
		// The midpoint handles lie along the straight cast direction, 15 units on each side, so
		// the curve crosses the apex smoothly.
		Vector2 vHalfNormalized = vHalf.normalized * 30.0f * fMaxUpValue;

		controlPoint2.vec [0] = vCenterGut - vHalfNormalized;
		controlPoint2.vec [1] = vCenterGut;
		controlPoint2.vec [2] = vCenterGut + vHalfNormalized;
        
		Vector2 vEnd = vCenterGut - vCastingPoint;
        // The incoming handle at the landing point is rotated -15° and is 12.5 units long; vec[2]
        // equals the endpoint because nothing follows it.
        BF2Math.v2Rotate (ref vEnd, -15.0f);
        vEnd = vEnd.normalized * 25.0f * fMaxUpValue;
        controlPoint3.vec[0] = vCastingPoint + vEnd;
        controlPoint3.vec[1] = vCastingPoint;
        controlPoint3.vec[2] = vCastingPoint;

		bezier.AddControlPoint (controlPoint1);
		bezier.AddControlPoint (controlPoint2);
		bezier.AddControlPoint (controlPoint3);
		
        Vector2 vDistance = CELL_CASTING_POWER.GetCastingPower (vCastingPoint);
		// The flight length in frames grows with the casting-power components. LONGCAST divides by
		// 0.7, so 100 becomes 142 and the cast takes longer.
		int totalCurveTempSize = (int)((BF2Global.GAME_FRAME) * 4 * (vDistance.x + vDistance.y));
        if (StageManager.shared.minigameType == enMINIGAME_TYPE.LONGCAST) {
            totalCurveTempSize = (int)((float)totalCurveTempSize / 0.7f);
        }
        // The constant-speed table gets twice the frame count; UpdateCasting then advances through
        // it four indices per unit of smooth speed.
        bezier.CalculateConstantSpeed (totalCurveTempSize * 2);

        smoothSpeed.Init ();
        smoothSpeed.SetSmooth (totalCurveTempSize / 2, totalCurveTempSize / 2.0f, -1000);


		bCastingSuccess = true;
        fDrawTension = 1.0f;
        fWaterDeep = 0.0f;
        // CASTING is accepted even during recovery, because SetState only blocks SWIM; the call
        // also resets the recovery timer.
        SetState(enFISHING_GUT_STATE.CASTING);
        fLineWaveSize = 0.0f;
        bReeling = false;
        bReelMode = false;
        // Both positions start at the rod tip, so isMoving reports false until the first flight
        // step.
        vLure = vPrevLure = vStartPoint;
        iHeadShakingTime = 0;
        iBiteTensionStayTimeInZone = 0;    
        fCastingFlyingFrameIdx = 0.0f;

        bWaitingTensionWave = false;
        fWaitingTensionWaveDir = 1.0f;
        SESoundManager.shared.PlayClip(soundInfo_DragRelease);
	}

    /// <summary>
    /// Slack drops by 2 per second down to -0.1, so from 1.0 the line goes fully limp after about
    /// 0.55 s.
    /// </summary>
    void UpdateMissing() {
        fDrawTension -= Time.deltaTime * 2.0f;
        if (fDrawTension <= (-1.0f * 0.1f)) {
            fDrawTension = -1.0f * 0.1f;
        }
    }

    private float fLineBreakRecoverStateTime = 0.0f;
    /// <summary>
    /// After 3 s the state is assigned directly, skipping SetState's SWIM block; AddTension already
    /// accepts tension again after the first second.
    /// </summary>
    void UpdateLineBreakRecover() {
        fLineBreakRecoverStateTime += Time.deltaTime;
        if (fLineBreakRecoverStateTime > 3.0f) {
            state = enFISHING_GUT_STATE.SWIM;
        }
    }

    /// <summary>
    /// While the fish's shake is DOWN, the line is drawn nearly slack (0.1); otherwise it is taut
    /// and keeps wobbling.
    /// </summary>
    void UpdateHeadShake() {

        // 가벼워 지기만..
        if (SmartFish.shared.fishShake == enSMART_FISH_SHAKE.DOWN) {
            fDrawTension = 0.1f;
        }
        else {
            fDrawTension = 1.0f;

            fLineWaveSize += iWaveDir * 0.05f;
            if (Mathf.Abs (fLineWaveSize) >= 2.0f)
                iWaveDir = -iWaveDir;
        }
    }

    void UpdateBite() {

        fDrawTension = 1.0f;

        fLineWaveSize += iWaveDir * 0.05f;
        if (Mathf.Abs(fLineWaveSize) >= 2.0f)
            iWaveDir = -iWaveDir;
    }

    /// <summary>
    /// Slack first decays by 1/GAME_FRAME per call, so from 1.0 it reaches 0 after GAME_FRAME
    /// calls. It then bounces between 0 and about 0.2 in steps of 0.005.
    /// </summary>
    void UpdateWaiting() {

        if (bWaitingTensionWave == false) {
            fDrawTension -= 1.0f / ((int)BF2Global.GAME_FRAME * 1);
        }
        else {
            fDrawTension += fWaitingTensionWaveDir * 0.005f;

            if (fDrawTension > 0.2f) {
                fWaitingTensionWaveDir = -1.0f;
            }

            if (fDrawTension < 0.0f) {
                fWaitingTensionWaveDir = 1.0f;
            }
        }
        // This clamps the value and switches to the wave phase; in the wave phase it also catches
        // the dip below zero before the direction flips.
        if (fDrawTension < 0.0f) {
            fDrawTension = 0.0f;
            bWaitingTensionWave = true;
        }
        fLineWaveSize += iWaveDir * 0.05f;
        if ( Mathf.Abs(fLineWaveSize) >= 2.0f)
            iWaveDir = -iWaveDir;
    }

    /// <summary>
    /// Samples the lure at the current frame, then advances by the smoothed speed. Past the halfway
    /// frame the play speed is halved once, which slows the landing.
    /// </summary>
    void UpdateCasting() {
        bezier.GetCurvePoint((int)fCastingFlyingFrameIdx, ref vLure);

        smoothSpeed.Play();
        float fPlaySpeed = smoothSpeed.GetfSmoothSpeed();
        if (fCastingFlyingFrameIdx < (bezier.GetConstantSpeedTotalFrame() - 1)) {
            if (fCastingFlyingFrameIdx >= (int)(bezier.GetConstantSpeedTotalFrame() / 2) && smoothSpeed.PlaySpeed == 1.0f) {
                smoothSpeed.PlaySpeed = 0.5f;
            }
            fCastingFlyingFrameIdx += fPlaySpeed * 4.0f;
            // The index is clamped to the last frame; the next call sets it to the total, which
            // triggers the switch to WAITING below. The lure therefore rests on the last frame for
            // one extra step.
            if (fCastingFlyingFrameIdx >= (bezier.GetConstantSpeedTotalFrame() - 1)) {
                fCastingFlyingFrameIdx = (bezier.GetConstantSpeedTotalFrame() - 1);
            }
        }
        else {
            fCastingFlyingFrameIdx = (int)(bezier.GetConstantSpeedTotalFrame());
        }

        // A step of 2 makes the wobble flip nearly every call; starting at 0 going up, it runs 2,
        // 0, -2, 0, 2.
        fLineWaveSize += iWaveDir * 2.0f;
        if (Mathf.Abs(fLineWaveSize) >= 2.0f)
            iWaveDir = -iWaveDir;

        if (fCastingFlyingFrameIdx >= (bezier.GetConstantSpeedTotalFrame())) {
            SESoundManager.shared.StopClip (soundInfo_DragRelease.audioClip);
            SetState(enFISHING_GUT_STATE.WAITING);
        }
    }

    private SESoundInfo soundInfo_DragRelease = null;
    public bool bCastingTest = false;

    /// <summary>
    /// Flipped on each RenderBreakPointRecover call, so the zigzag swaps sides every frame and the
    /// line appears to shiver.
    /// </summary>
    private int waveDir = -1;

    /// <summary>
    /// Draws a straight zigzag from the rod tip to the lure, offset 1 unit to alternating sides
    /// every 10 units starting at 5. For a 30-unit line the points are at 5, 15 and 25. The line is
    /// colored with the equipped line's outline color, or white when the table has no entry.
    /// </summary>
    void RenderBreakPointRecover() {
        BezierControlPoint cp1;
        bezierRender.AllClear();

		Vector2 vForward, vUp;
		float fDistance = 0.0f;

		vForward = vLure-vStartPoint;
		vForward = vForward.normalized;
		vUp = vForward;
		BF2Math.v2Rotate (ref vUp, 90.0f);
		fDistance = Vector2.Distance (vStartPoint, vLure);

		LineEquation leStone = new LineEquation ();
		leStone.SetLineEquation (vStartPoint, vLure);
		LineEquation leHand = new LineEquation();
		leHand.SetLineEquation (vUserPosition, vLure);
		LineEquation leZoneWorld = new LineEquation ();
		Vector2 vZoneWorldLeft = new Vector2 (vStartPoint.x, 0);
		LineEquation leZoneWorldTop = new LineEquation ();
		Vector2 vZoneWorldTop = new Vector2 (0,vStartPoint.y);
		leZoneWorldTop.SetLineEquation (vStartPoint, vZoneWorldTop);
		leZoneWorld.SetLineEquation (vStartPoint, vZoneWorldLeft);
		//position points to be drawn
		cp1 = new BezierControlPoint();
		cp1.vec[0] = vStartPoint;
		cp1.vec[1] = vStartPoint;
		cp1.vec[2] = vStartPoint;        
		bezierRender.AddControlPoint(cp1);

		waveDir *= -1;
		int dir = waveDir;
		for (float fPos = 5.0f; fPos < fDistance; fPos += 10.0f) {
			Vector2 vCurPos = vStartPoint + vForward * fPos;
			Vector2 vPerpPoint = vCurPos;

			vPerpPoint = vPerpPoint + (vUp * 1.0f * dir);

			cp1 = new BezierControlPoint();
			cp1.vec [0] = vPerpPoint;
			cp1.vec [1] = vPerpPoint;
			cp1.vec [2] = vPerpPoint;
			bezierRender.AddControlPoint (cp1);

			dir *= -1;
		}
		cp1 = new BezierControlPoint();
		cp1.vec[0] = vLure;
		cp1.vec[1] = vLure;
		cp1.vec[2] = vLure;        
		bezierRender.AddControlPoint(cp1);

		//set Line drawing options
		matFishingGut.SetPass(0);
        BF2TableElementEquip elementEquip = BF2Table.shared.GetElement_EQUIP (UserStagePlayingData.shared.applyItem_FishingGut);
        if (elementEquip == null) {
            matFishingGut.color = new Color(1, 1, 1, 1);
        }
        else {
            matFishingGut.color = elementEquip.ItemInfo.EleStrName.colorOutline;
        }
		bezierRender.DrawLine( BF2Stage.shared.GetCurrentMap().stageTransform.aniMatrix);

    }
    /// <summary>
    /// Draws the resting line as a three-point curve whose sag depends on fDrawTension. As a side
    /// effect, it raises fDrawTension when the lure is near the hand's crossing line or the cast
    /// was near-vertical, and the raised value carries into later updates.
    /// </summary>
    void RenderWaiting() {
        BezierControlPoint cp1;
        bezierRender.AllClear();

        Vector2 vForward, vUp;
        float fDistance = 0.0f;

        vForward = vLure-vStartPoint;
        fDistance = vForward.magnitude;
        vForward = vForward.normalized;
        vUp = vForward;
        BF2Math.v2Rotate (ref vUp, 90.0f);

        LineEquation leStone = new LineEquation ();
        leStone.SetLineEquation (vStartPoint, vLure);
        LineEquation leHand = new LineEquation();
        leHand.SetLineEquation (vUserPosition, vLure);
        LineEquation leZoneWorld = new LineEquation ();
        Vector2 vZoneWorldLeft = new Vector2 (vStartPoint.x, 0);
        LineEquation leZoneWorldTop = new LineEquation ();
        Vector2 vZoneWorldTop = new Vector2 (0,vStartPoint.y);
        leZoneWorldTop.SetLineEquation (vStartPoint, vZoneWorldTop);
        leZoneWorld.SetLineEquation (vStartPoint, vZoneWorldLeft);

        // 라인을 2부분으로 자르자
        Vector2 vCrossPoint = leHand.GetCrossPoint (leZoneWorldTop);
        if (leZoneWorldTop.IsInLine (vCrossPoint) == false) {
            vCrossPoint = leHand.GetCrossPoint (leZoneWorld);
        }
        Vector2 vHandCurve = vLure - vUserPosition;
        Vector2 vHandCurveNormalized = vHandCurve.normalized;
        float fHandCurveDist = vHandCurve.magnitude;
        float fCrossLenght = (vCrossPoint - vUserPosition).magnitude;
        

        // 손과 라인을 자르자..
        float fBezierCrossPoint = fCrossLenght + (fHandCurveDist - fCrossLenght) * 0.4f;
        if (fBezierCrossPoint > fHandCurveDist) {
            fBezierCrossPoint = fHandCurveDist;
        }
        fBezierCrossPoint += fLineWaveSize;

        float fPrevTemp = fDrawTension;
        // fTensionDistance is how far the lure lies beyond the crossing. Within 300 units the
        // slack is floored at 1.2*(1-d/300): d = 150 gives 0.6, and d = 0 gives 1.2. A negative d
        // sets it to 1.
        float fTensionDistance = fHandCurveDist - fCrossLenght;
        if (fTensionDistance < 0) {
            fDrawTension = 1.0f;
        }
        else if (fTensionDistance < 300.0f) {
            float fFixValue = 1.0f - fTensionDistance / 300.0f;
            fFixValue += (fFixValue * 0.2f);
            if (fDrawTension < fFixValue) {
                fDrawTension = fFixValue;
            }
        }
        

        // This is measured from Vector2.up despite the name. A cast within 50° of straight up
        // floors the slack at 1 - angle/50, so 25° gives 0.5.
        float fAngleFromHorizontal = Vector2.Angle(Vector2.up, vCastingPoint - vStartPoint);
        if (fAngleFromHorizontal < 50.0f) {
            float fFixValue =  1.0f -  fAngleFromHorizontal / 50.0f;
            if (fDrawTension < fFixValue) {
                fDrawTension = fFixValue;
            }
            
        }

		Vector2 vCenter;

        // The mid point starts half the line's length out from the rod tip, along the lure
        // direction rotated 30°.
        Vector2 vEleementQuarterVec = vLure - vStartPoint;
        BF2Math.v2Rotate (ref vEleementQuarterVec, 30.0f);
        vCenter = vStartPoint + vEleementQuarterVec.normalized * fDistance / 2.0f;

		Vector2 vChamPoint = leStone.GetPHVector (vCenter);
		// The mid point is moved by the PH vector from the tip-to-lure line, then pulled back
		// along it by (1-fDrawTension)*50: 0 units when taut, 50 at zero slack, and 55 at -0.1.
		vCenter = vCenter + vChamPoint - (vChamPoint.normalized * (1.0f - fDrawTension) * 50.0f);

		cp1 = new BezierControlPoint();
		cp1.vec[0] = vStartPoint;
		cp1.vec[1] = vStartPoint;
		cp1.vec[2] = vStartPoint + ((vCenter - vStartPoint).normalized);        
		bezierRender.AddControlPoint(cp1);

		float fCenterToLureDist = Vector2.Distance (vCenter, vLure);
		// The middle handle is 30% of the line's length, capped at the center-to-lure distance. A
		// 200-unit line gives 60, reduced to 40 if the center is only 40 from the lure.
		float fHalfPower = fDistance * 0.3f;
		if (fHalfPower > fCenterToLureDist) {
			fHalfPower = fCenterToLureDist;
		}

		cp1 = new BezierControlPoint();
		cp1.vec[0] = vCenter - vForward * fHalfPower;
		cp1.vec[1] = vCenter;
		cp1.vec[2] = vCenter + vForward * fHalfPower;
		bezierRender.AddControlPoint(cp1);

		cp1 = new BezierControlPoint();

        cp1.vec[0] = vLure + ((vCenter - vLure).normalized);
		cp1.vec[1] = vLure;
		cp1.vec[2] = vLure;        
		bezierRender.AddControlPoint(cp1);



        //set Line drawing options
        matFishingGut.SetPass(0);
        BF2TableElementEquip elementEquip = BF2Table.shared.GetElement_EQUIP (UserStagePlayingData.shared.applyItem_FishingGut);
        if (elementEquip == null) {
            matFishingGut.color = new Color(1, 1, 1, 1);
        }
        else {
            matFishingGut.color = elementEquip.ItemInfo.EleStrName.colorOutline;
        }
        int fdd = (int)bezierRender.GetfCurveTotalDistance(20);

        bezierRender.DrawLine(BF2Stage.shared.GetCurrentMap().stageTransform.aniMatrix);

    }
    /// <summary>
    /// Draws the line during flight as a near-straight path with control points every 30 units from
    /// 10. Each point is offset perpendicular by the wobble, alternating sides and shrinking by 0.8
    /// each time, so a wobble of 2 gives 2, 1.6 and 1.28.
    /// </summary>
    void RenderCasting() {
        
        BezierControlPoint cp1;
        bezierRender.AllClear();


		Vector2 vForward, vUp;
		float fDistance = 0.0f;

		vForward = vLure-vStartPoint;
		fDistance = vForward.magnitude;
		vForward = vForward.normalized;
		vUp = vForward;
		BF2Math.v2Rotate (ref vUp, 90.0f);
		//position points to be drawn
		cp1 = new BezierControlPoint();
		cp1.vec[0] = vStartPoint;
		cp1.vec[1] = vStartPoint;
		cp1.vec[2] = vStartPoint + vForward * 2.0f;        
		bezierRender.AddControlPoint(cp1);


		float fLineWaveTemp = fLineWaveSize;

		for (float fPos = 10.0f; fPos < fDistance; fPos += 30.0f) {
			Vector2 vCurPos = vStartPoint + vForward * fPos;
			Vector2 vPerpPoint = vCurPos;

			vPerpPoint = vPerpPoint + (vUp * fLineWaveTemp);

			cp1 = new BezierControlPoint();

            cp1.vec[0] = vPerpPoint - vForward * 2.0f;
            cp1.vec[1] = vPerpPoint;
            cp1.vec[2] = vPerpPoint + vForward * 2.0f;
            bezierRender.AddControlPoint(cp1);

            vUp = -vUp;
            fLineWaveTemp *= 0.8f;

		}
		cp1 = new BezierControlPoint();
        cp1.vec[0] = vLure - vForward * 2.0f;
		cp1.vec[1] = vLure;
		cp1.vec[2] = vLure;        
		bezierRender.AddControlPoint(cp1);


		//set Line drawing options
		matFishingGut.SetPass(0);
        BF2TableElementEquip elementEquip = BF2Table.shared.GetElement_EQUIP (UserStagePlayingData.shared.applyItem_FishingGut);
        if (elementEquip == null) {
            matFishingGut.color = new Color(1, 1, 1, 1);
        }
        else {
            matFishingGut.color = elementEquip.ItemInfo.EleStrName.colorOutline;
        }
		bezierRender.DrawLine( BF2Stage.shared.GetCurrentMap().stageTransform.aniMatrix);

    }

    /// <summary>
    /// Needs proAngler to be assigned. The rod-tip box from the angler's animation is moved into
    /// stage space with the inverse animation matrix, and its center becomes the start point.
    /// </summary>
    void UpdateStartPoint() {
        OrientedRect rt = proAngler.GetAnimationPlay().getCollisionBoxWithID (colidStartPoint);
        if (rt == null) {
            return;
        }
        rt.MultiplyMatrix (BF2Stage.shared.GetCurrentMap().stageTransform.matAniMatrix_Inverse);
        vStartPoint = rt.GetBoundaryRect().center;
    }

    /// <summary>
    /// Nothing is drawn before a successful cast. The rod tip is refreshed each frame, so the line
    /// follows the angler's animation.
    /// </summary>
    public override void PlayRenderObject() {
        if (bCastingSuccess == false) {
            return;
        }
        UpdateStartPoint();
        switch (state) {
        case enFISHING_GUT_STATE.CASTING:
            RenderCasting ();
            break;
        case enFISHING_GUT_STATE.WAITING:
            RenderWaiting ();
            break;
        case enFISHING_GUT_STATE.BITE:
		case enFISHING_GUT_STATE.SWIM:
		case enFISHING_GUT_STATE.MISSING:
            // At high tension with no spare break points left, the shivering zigzag warns that the
            // next hit to 1.0 will break the line.
            if(IsHighTension() && StageInvenItem.shared.GetTableEquipFeatureMerge().BreakPointCount <= breakPointedCount) {
                RenderBreakPointRecover();
            }
            else {
                RenderWaiting ();
            }
            break;
        case enFISHING_GUT_STATE.HEAD_SHAKE:
			// If the jumping-fish animation is missing, nothing is drawn for this frame.
			if(SmartFish.shared.aniJumpFish == null) {
				break;
			}
            // The line is drawn to the jumping fish's box 100 by swapping vLure temporarily and
            // then restoring it, so the gameplay lure position is not changed.
            Vector2 vTemp = vLure;
            vLure = BF2Stage.shared.GetCurrentMap().stageTransform.matAniMatrix_Inverse.MultiplyVector2(SmartFish.shared.aniJumpFish.getCollisionBoxWithID(100).GetCenter());

            RenderWaiting ();

            vLure = vTemp;
            break;
        case enFISHING_GUT_STATE.LINE_BREAK_RECOVER:
            RenderBreakPointRecover();
            break;
        }
    }

    /// <summary>
    /// FixedPlay copies vLure into vPrevLure before updating, so this is true when the last update,
    /// or a reel call since then, moved the lure.
    /// </summary>
    public bool isMoving() {
        return vLure.Equals(vPrevLure) ? false : true;
    }


    public void FixedPlay() {
        // Setting the public bCastingTest field casts once at (500, 500) and clears the flag.
        if (bCastingTest) {
            DoCasting(new Vector2(500, 500));
            bCastingTest = false;
        }

        if (bCastingSuccess == false) {
            return;
        }

        // Headings use the movement from the previous step, because vPrevLure is overwritten only
        // after this.
        fAngle = BF2Math.GetAngle(vLure - vPrevLure);
		fReelPrevAngle = fReelAngle;
		fReelAngle = BF2Math.GetAngle (vLure - vReelEndPoint);

        vPrevLure = vLure;
        switch (state) {
        case enFISHING_GUT_STATE.CASTING:
            UpdateCasting ();
            break;
        case enFISHING_GUT_STATE.WAITING:
            UpdateWaiting ();
            break;
        case enFISHING_GUT_STATE.BITE:
		case enFISHING_GUT_STATE.SWIM:
			UpdateBite ();
			break;
		case enFISHING_GUT_STATE.MISSING:
			UpdateMissing();
			break;
		case enFISHING_GUT_STATE.HEAD_SHAKE:
			UpdateHeadShake();
			break;
        case enFISHING_GUT_STATE.LINE_BREAK_RECOVER:
            UpdateLineBreakRecover();
            break;
        }
    }


    // Feet 길이로 변환하자...
    public bool SwimToBackWithFeet(float fFeet) {
        
        // A blocked or redirected move counts as a failed swim-back and adds
        // swimToBack_District_Tension percent per second of frame time.
        bool bState = ReelingWithFeet(fFeet, false);
        if (bState == false) {
            AddTension(Time.deltaTime * FishDifficultInfo.shared.swimToBack_District_Tension / 100.0f);
        }
        return bState;
    }

	public bool ReelingWithFeet(float fFeet) {
        return ReelingWithFeet(fFeet, false);
    }

    // vLure를 수정하므로 주의!
	public bool ReelingWithFeet(float fFeet, bool bBlockingDisableArea) {
		// Moves the lure by fFeet feet (negative reels in) by scaling its casting-power distance
		// by the ratio of new to current line length. At 50 ft, reeling -10 gives a rate of 0.8;
		// reeling past zero gives a rate of 0. The tiny floor prevents division by zero.
		float fLineDistFeet = CELL_SIZE.GetFeetLengthFromLB (vLure);
		if (fLineDistFeet <= 0.0f) {			
			fLineDistFeet = 0.00001f;
		}

		float fAfterDist = fLineDistFeet + fFeet;

		float fRate = 0.0f;
		if (fAfterDist < 0.0f) {
			fRate = 0.0f;
		}
		else {
			fRate = fAfterDist / fLineDistFeet;
		}
        
        Vector2 vDistance = CELL_CASTING_POWER.GetCastingPower (vLure);
        Vector2 vResultDist = vDistance * fRate;

        Vector2 vResultPower = CELL_CASTING_POWER.GetCastingPowerToCastingPoint (vResultDist);

        BF2Stage_Cell cell = ((BF2Stage_GameData)BF2Stage.shared.GetCurrentMap().GetGameData()).GetCell();
        // If the target cell is missing or not castable, the code tries a purely vertical move,
        // then a purely horizontal one. It returns true only when the first target was valid and
        // false when the move was redirected or refused.
        BF2Stage_Cell_Info info = cell.GetCellInfoFromScreenPos(BF2Screen.FlipY(vResultPower));
		  
        BF2Stage_Cell_Info infoPrev = cell.GetCellInfoFromScreenPos(BF2Screen.FlipY (vLure));


        float xChamPoint = 1;
        if (vResultPower.x < vLure.x) {
            xChamPoint = -1;
        }

        float yChamPoint = 1;
        if (vResultPower.y < vLure.y) {
            yChamPoint = -1;
        }

        // Treasure minigames force the vertical fallback direction to -1.
        if (StageManager.shared.minigameType == enMINIGAME_TYPE.TREASURE) {
            yChamPoint = -1;
        }
		
        bool bState = false;
        if (info == null || info.bCastingEnable == false) {

            // With bBlockingDisableArea set, no fallback is tried and vLure is left unchanged.
            if(bBlockingDisableArea) {
                return false;
            }

            // Letting line out toward an existing but disabled cell forces the vertical fallback
            // direction to -1.
            if(info != null && fFeet > 0) {
                yChamPoint = -1;
            }

            // The vertical step is found by taking the casting power of a point shifted from the
            // left-bottom corner by the feet converted to pixels. Only its y is added to the
            // original distance, and x stays as it was.
            Vector2 vCurVerticalDistance = CELL_CASTING_POWER.GetCastingPower(
                BF2Screen.FlipY (CELL_POSITION.LEFT_BOTTOM) + new Vector2 (0.0f, yChamPoint * -fFeet * CELL_SIZE.FEET_TO_PIXEL)
            );
            vResultDist.x = vDistance.x;
            vResultDist.y = vDistance.y + vCurVerticalDistance.y;
            
            vResultPower = CELL_CASTING_POWER.GetCastingPowerToCastingPoint(vResultDist);
            info = cell.GetCellInfoFromScreenPos(BF2Screen.FlipY(vResultPower));
            
            if (info == null || info.bCastingEnable == false) {

                if(bBlockingDisableArea) {
                    return false;
                }

                if(info != null) {
                    // The horizontal direction flips only when the cell blocks the current way and
                    // not the opposite one.
                    if(info.GetbDisableXDirection(xChamPoint) && 
                       !info.GetbDisableXDirection(-xChamPoint)) {
                        xChamPoint *= -1.0f;
                    }
                }
                else {
                    // Off the grid, the horizontal step is aimed back into the valid cell
                    // rectangle.
                    if(vResultPower.x <= CELL_SIZE.VALID_CELL_ENTIRE_RECT.xMin) {
                        xChamPoint = 1.0f;
                    }
                    else if(vResultPower.x >= CELL_SIZE.VALID_CELL_ENTIRE_RECT.xMax) {
                        xChamPoint = -1.0f;
                    }
                }
                // The horizontal step uses |fFeet|, so its direction comes only from xChamPoint,
                // and it is applied to the original distance rather than to the failed vertical
                // attempt.
                Vector2 vCurHorizontalDistance = CELL_CASTING_POWER.GetCastingPower(
                    BF2Screen.FlipY (CELL_POSITION.LEFT_BOTTOM) + new Vector2 (xChamPoint * Mathf.Abs (fFeet) * CELL_SIZE.FEET_TO_PIXEL, 0.0f));
                vResultDist.x = vDistance.x + vCurHorizontalDistance.x;
                vResultDist.y = vDistance.y;
                vResultPower = CELL_CASTING_POWER.GetCastingPowerToCastingPoint(vResultDist);
                info = cell.GetCellInfoFromScreenPos (BF2Screen.FlipY(vResultPower));
                
                // All three targets failed, so vLure is left unchanged.
                if(info == null || info.bCastingEnable == false) {
                    return false;
                }
            }
            bState = true;
        }

        vLure = vResultPower;

        // While fishing, a lure within CATCH_AREA_FEET of the left-bottom corner lands the fish;
        // any pending multi item is queued again first.
        if (ProAngler.shared.state == enANGLER_ACTION_STATE.FISHING) {
            if (CELL_SIZE.GetFeetLengthFromLB (vLure) <= CELL_SIZE.CATCH_AREA_FEET) {
                if (ProAngler.shared.state != enANGLER_ACTION_STATE.SUCCESS) {
                    // 다음 아이템 사용 가능하게 하자...
                    if(SmartFish.shared.multiItem != enMULTI_ITEM.NONE) {
                        GUIStageMultiItem.shared.PushItem (SmartFish.shared.multiItem);
                    }
                    ProAngler.shared.SetState (enANGLER_ACTION_STATE.SUCCESS);
                }
            }
        }

        // A redirected move still commits vLure but reports false, which lets SwimToBackWithFeet
        // add tension.
        if(bState) {
            return false;
        }
		return true;
	}

    /// <summary>
    /// Tension is ignored in tutorials and during the first second of recovery. Low stamina makes
    /// increases 30% larger, so 0.1 becomes 0.13.
    /// </summary>
    public void AddTension(float fAddTension_) {
        if (StageManager.shared.bTutorialMode) {
            return;
        }

        if (state == enFISHING_GUT_STATE.LINE_BREAK_RECOVER) {
            if (fLineBreakRecoverStateTime < 1.0f) {
                return;
            }
        }
        if (fAddTension_ > 0) {
            if (ProAngler.shared.isLowStamina ()) {
                fAddTension_ *= 1.30f;
            }
        }

        SetTension (fTension + fAddTension_);
    }
    /// <summary>
    /// Ignored while MISSING. Each hit to 1.0 uses one break point, unless the line-break tutorial
    /// is showing. With BreakPointCount 2, the first two hits recover and the third sets the angler
    /// to MISSING.
    /// </summary>
    public void SetTension(float fTension_) {
        if (state == enFISHING_GUT_STATE.MISSING) {
            return;
        }

        bool bPrevHighState = IsHighTension();

        float fPrevTension = fTension;
        
        fTension = fTension_;
        if (fTension < 0) {
            fTension = 0.0f;
        }
        if (fTension >= 1.0f) {
			fTension = 1.0f;
            if (GUITutorialActionState_ExplainLineBreak.shared == null) {

                breakPointedCount++;
                int iTempRemainBreakCount = StageInvenItem.shared.GetTableEquipFeatureMerge().BreakPointCount - breakPointedCount;
                if (iTempRemainBreakCount < 0) {
                    iTempRemainBreakCount = 0;
                }
                // The remaining count shown in the GUI is clamped at zero, even after the line has
                // broken.
                GUIFishingTension.shared.textMeshPlay_RemainingBreakPointCount.textMesh.SetAppendFormatInTable(0, iTempRemainBreakCount);
                if (StageInvenItem.shared.GetTableEquipFeatureMerge().BreakPointCount < breakPointedCount) {
                    // 라인 브레이크...
                    if (ProAngler.shared.state == enANGLER_ACTION_STATE.FISHING) {
                        ProAngler.shared.SetState(enANGLER_ACTION_STATE.MISSING);
                    }
                }
                else {
                    // 텐션이 100일 때 감소하는 테이블 적용했다.
                    if (GUIStageSinglePoint.shared != null) {
                        GUIStageSinglePoint.shared.CreateBigBonusEffect(PlaySinglePointInfo.shared.lineBreakPoint_Deduct, GUIFishingTension.shared.aniIndicator.GetWorldPosition());
                    }

                    // A recover value of 30 drops tension from 1.0 to 0.7 and starts the timed
                    // recovery state.
                    fTension -= (float)StageInvenItem.shared.GetTableEquipFeatureMerge().BreakPointRecover / 100.0f;
                    SetState(enFISHING_GUT_STATE.LINE_BREAK_RECOVER);
                    StageVibrate.shared.Vibrate(3.0f);
                }
            }
		}

        if (ProAngler.shared.state == enANGLER_ACTION_STATE.FISHING) {


            if (StageManager.shared.bTutorialMode == false) {
                // The alert branches are checked in order: crossing into high tension gives a 1 s
                // alert, 0.8 or more holds the alert, and falling out of high tension clears it.
                if (bPrevHighState == false && IsHighTension() == true) {
                    StageManager.shared.SetfAlertTime(1.0f, true);
                }
                else if (fTension >= 0.8f) {
                    StageManager.shared.SetfAlertTime(9999.0f, false);
                }
                else if (IsHighTension() == false) {
                    StageManager.shared.SetfAlertTime(0.0f, false);
                }
                else if (fPrevTension > 0.8 && fTension <= 0.8f) {
                    StageManager.shared.SetfAlertTime(0.0f, false);
                }
            }

            // Low-level players get an assistant speech and a reel-out tutorial when tension
            // crosses 0.8 upward.
            if ((int)UserProfileInfo.shared.level <= 2 && bTensionWarningSpeech == false && fPrevTension < 0.8f && fTension >= 0.8f && StageManager.shared.bTutorialMode == false) { 
                ProAssistant.Speech(407310010);

                    if(GUIStageLightTutorial.shared != null) {
                        GUIStageLightTutorial.shared.ShowTutorial_ReelingOut();
                    }
            }

            enSTAGE_VIBRATE_MODE prevVibMode = StageVibrate.shared.vibrateMode;
            // Vibration is skipped while fNoneVibTime is active. Below 0.7, only vibration that
            // tension itself started is cancelled.
            if (StageVibrate.shared.fNoneVibTime <= 0.0f) {
                if (fTension >= 0.9f) {
                    // 진동 준다...
                    StageVibrate.shared.Vibrate(enSTAGE_VIBRATE_MODE.TENSION_90);
                }
                else if (fTension >= 0.70f) {
                    // 진동 준다...
                    StageVibrate.shared.Vibrate(enSTAGE_VIBRATE_MODE.TENSION_70);
                }
                else {
                    // 텐션에 의해 시작한 진동이라면 취소시킨다.
                    if (prevVibMode == enSTAGE_VIBRATE_MODE.TENSION_90 ||
                        prevVibMode == enSTAGE_VIBRATE_MODE.TENSION_70) {
                        StageVibrate.shared.VibrateCancel();
                    }
                }
            }
        }
        
		// The gauge is updated last, so it shows the value after any break-point recovery
		// deduction.
		if( GUIFishingTension.shared != null) {
			GUIFishingTension.shared.SetTension(fTension, false);
		}
    }

    /// <summary>
    /// Converts reel cycles into feet and tension. The equipped ReelingSpeed is added to feet per
    /// cycle, with a floor of 1. Reeling in (negative cycles) outside minigames raises tension and
    /// drains fish stamina, and then the lure is moved by cycles times feet.
    /// </summary>
    public void ReelingWithCycle(float fCycle, float fCycleToFeet ) {

        // 테이블에 값 가져와서 ㄱㄱ
        fCycleToFeet += (StageInvenItem.shared.GetTableEquipFeatureMerge().ReelingSpeed);
        if (fCycleToFeet <= 1.0f) {
            fCycleToFeet = 1.0f;
        }

        // SetTension에 따라서 fTension의 영향이 이루어진다.
        if (fCycle < 0 && StageManager.shared.bMinigame == false) {

            float fBasicTension = FishDifficultInfo.shared.GetReelingTension(
                StageManager.shared.playMode,
                SmartFish.shared.GetDifficult()
                );


           // 릴링 텐션 추가...
            fBasicTension += (StageInvenItem.shared.GetTableEquipFeatureMerge().ReelingTension/100.0f);
            if (fBasicTension <= 0.01f) {
                // 최소 치...
                fBasicTension = 0.01f;
            }

            // The final tension per cycle is (base + 0.05) * feetPerCycle / WIDTH_FEET. For
            // example, a base of 0.1, 2 ft per cycle, WIDTH_FEET of 10 and fCycle -1 give 0.15/5 =
            // 0.03.
            fBasicTension += 0.05f;
            float fCellRate = CELL_SIZE.WIDTH_FEET / fCycleToFeet;
            float fResult = fBasicTension / fCellRate * (-fCycle);

            // A groggy fish lets the player reel without adding tension, but it still loses
            // stamina.
            if (SmartFish.shared.state != enSMART_FISH_ACTION_STATE.GROGGY) {
                AddTension(fResult);
            }

            float fFeetPerCycle = fCycle * fCycleToFeet;
            SmartFish.shared.AddStamina(-Mathf.Abs(fFeetPerCycle));
        }
        ReelingWithFeet(fCycle * fCycleToFeet);
    }

    public bool IsHighTension() {
        // The bar is a percentage: a bar of 30 makes any tension above 0.7 high. The comparison is
        // strict, so exactly 0.7 is not high.
        float fHigh = (100.0f - (float)ProAngler.shared.GetfHightensionBar()) / 100.0f;
        return (fTension > fHigh);
    }
    public bool IsStableTension() {
        return !IsHighTension();
    }


    public GameObject GetGameObject() { return gameObject; }
    /// <summary>
    /// No manager is returned for this object.
    /// </summary>
    public PlayObjectManager GetPlayObjectManager() { return null; }
    
    public void SetLayerInManager(int nLayer){ nLayerInManager = nLayer; }
    public int GetLayerInManager() { return nLayerInManager; }
    public override enPlayObjectType GetPlayObjectType() { return enPlayObjectType.FISHING_GUT; }
    
    
    /// <summary>
    /// The static reference is cleared so that later calls through shared see null instead of a
    /// destroyed object.
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();
        shared = null;
    }
    
    public void Destroy() { }
}
