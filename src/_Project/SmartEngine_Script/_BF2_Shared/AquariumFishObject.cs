/*
 * Drives one aquarium fish sprite on every fixed frame. It wanders across the tank with a
 * randomized speed and heading, is steered back between the top and bottom bounds, chases and eats
 * nearby food, pulses its tint while its state is angry or dead, and periodically shows a mood
 * icon. SetFishObject must run first to bind the AnimationPlay and fish info and to compute the
 * scale. SetFishObjectLayer then places the fish in the front (F2) or back (B1) layer, which sets
 * depthScale; that value feeds sprite size, movement per frame and the lower bound. FixedUpdate
 * runs the mood, food, escape, motion, movement and hunger steps in a fixed order, and a fish
 * leaving past a side edge is handed to the manager's StandbyFishActive.
 */
using System;
using UnityEngine;

public class AquariumFishObject : MonoBehaviour
{
	//외부 셋팅
	private sbyte speedDir;
	private float speed;
	private float accel;
	/// <summary>
	/// While true, deceleration in UpdateFishObject is 0.01 per frame instead of 0.05; EscapeCheck
	/// clears it when the escape animation ends.
	/// </summary>
	private bool bEscape;
	
	/// <summary>
	/// -1 swims left, 1 swims right; it is multiplied into moveDir.x and also mirrors the food view
	/// rect and the mood icon.
	/// </summary>
	sbyte dir = -1;
	float defaultScale = 1.0f;
	/// <summary>
	/// 1.0 in the front layer and 0.6 in the back layer; it multiplies both the sprite scale and
	/// each frame's movement, and the back layer also uses 0.7 of the tank bottom as its lower
	/// bound.
	/// </summary>
	float depthScale = 1.0f;
	
	/// <summary>
	/// Boundary width scaled by the table size percentage, filled in by SetFishViewRect.
	/// </summary>
	float image_Width = 0.0f;
	/// <summary>
	/// Heading rotated a random amount off horizontal; the escape and revival paths double it, so
	/// the fish moves twice as far per unit of speed.
	/// </summary>
	Vector2 moveDir;

	/// <summary>
	/// A 150 x 150 area in front of the fish's head that FishFoodCheck rebuilds each time it runs;
	/// food inside it becomes the target.
	/// </summary>
	SERect ViewRect = new SERect(0.0f, 0.0f, 150.0f, 150.0f);
	AnimationPlay targetFishFoodObject = null;
	bool bTargetFishFood = false;
	/// <summary>
	/// Set after eating so that CheckLastMotion waits for the eating animation's final loop before
	/// returning to animation 1.
	/// </summary>
	bool bReleaseLastMotion = false;
	/// <summary>
	/// Step counter for the tint pulse: it counts down toward 0 while fading and back up to 30
	/// while restoring.
	/// </summary>
	public int hungryTargetColorCount = 30;

    /// <summary>
    /// Frames of forced drift left after a bounds correction; while it is positive, the speed state
    /// machine and further corrections are skipped.
    /// </summary>
    private int moveAdjustCount = 0;

	/// <summary>
	/// Frames until the next mood icon; CheckFishState decrements it once per fixed frame.
	/// </summary>
	public int stateDelayTime = 0;
	/// <summary>
	/// 0 means waiting for the delay to expire and 1 means the mood icon is showing.
	/// </summary>
	public byte stateType = 0;

	public CatchedFishInfo catchedFishInfo;

	AnimationPlay objAniPlay = null;
	AnimationPlay aniFishState = null;
	bool bKeyFish = false;
	FISH_HUNGRY_FLAG hungryFlag = FISH_HUNGRY_FLAG.NOT;

    //물고기의 크기에 따른 효과값
    public static float[] FISH_SIZE_RATIO = new float[5] { 0.8f, 0.85f, 0.9f, 0.95f, 1.0f };
    /// <summary>
    /// Indexed by the aquarium sizeLevel, so larger levels shrink the fish; with table SizeRatio
    /// 120, grade 2 and sizeLevel 1 the scale is 1.2 * 0.9 * 0.9 = 0.972.
    /// </summary>
    public static float[] FISH_AQUA_SIZE_RATIO = new float[5] { 1.0f, 0.9f, 0.8f, 0.7f, 0.6f };

	/// <summary>
	/// Per-frame change to red and blue; 30 steps of 0.04 add up to 1.2, which covers the full 0 to
	/// 1 range once clamped.
	/// </summary>
	public static float hungryTargetColorValue = 0.04f;

	/// <summary>
	/// aniFishState is created in Awake, so this relies on Awake having run.
	/// </summary>
	public bool IsActiveAniFishState () {
		return aniFishState.gameObject.activeSelf;
	}

	#region properties

	public sbyte Dir 
	{
		get { return dir; }
		set { dir = value; }
	}

	public AnimationPlay _ObjAniPlay_
	{
		get{ return objAniPlay; }
		set{ objAniPlay = value; }
	}

	public CatchedFishInfo _CatchedFishInfo_
	{
		get { return catchedFishInfo; }
		set { catchedFishInfo = value; }
	}

	#endregion

	#region state setter

	/// <summary>
	/// Only NOT restores the tint to white; SET and UNSET leave the current color for
	/// ProcessFishHungry to change.
	/// </summary>
	public void SetHungryFlag(FISH_HUNGRY_FLAG flag)
	{
		hungryFlag = flag;
		if(hungryFlag == FISH_HUNGRY_FLAG.NOT) {
			objAniPlay.SetColor(Color.white);
		}
	}

	public void SetFishStateViewData(FishStateViewData data)
	{
		stateType = data.stateType;
		stateDelayTime = data.delayTime;
	}

	#endregion

	/// <summary>
	/// Acts only for ANGRY or DEAD fish. The first such frame switches NOT to SET; from a count of
	/// 30, SET lowers red and blue for 30 frames until the count reaches 0, then UNSET raises them
	/// until the count is back at 30, so the fish pulses toward green.
	/// </summary>
	void ProcessFishHungry()
	{
		if (null == objAniPlay) {
			return;
		}
        if (catchedFishInfo.GetFishState() != FISH_STATE.ANGRY && catchedFishInfo.GetFishState() != FISH_STATE.DEAD) {
            return;
        }

        if (catchedFishInfo.GetFishState() == FISH_STATE.ANGRY || catchedFishInfo.GetFishState() == FISH_STATE.DEAD)
        {
            if (hungryFlag == FISH_HUNGRY_FLAG.NOT)
            {
                SetHungryFlag(FISH_HUNGRY_FLAG.SET);
            }
        }

		// The flag can flip in the branch below, but the step it chose still applies on that same
		// frame.
		Color color = objAniPlay.GetColor();
		if(hungryFlag == FISH_HUNGRY_FLAG.SET) {
			--hungryTargetColorCount;
			if (0 >= hungryTargetColorCount) {
				hungryFlag = FISH_HUNGRY_FLAG.UNSET;
			}

			color = new Color(color.r - hungryTargetColorValue, color.g, color.b - hungryTargetColorValue, color.a);
			if (0.0f > color.r) {
				color.r = 0.0f;
			}
			if(0.0f > color.b) {
				color.b = 0.0f;
			}
		}
		else {
			++hungryTargetColorCount;
			if (30 <= hungryTargetColorCount) {
				hungryFlag = FISH_HUNGRY_FLAG.SET;
			}

			color = new Color(color.r + hungryTargetColorValue, color.g, color.b + hungryTargetColorValue, color.a);
			if (1.0f < color.r) {
				color.r = 1.0f;
			}
			if (1.0f < color.b) {
				color.b = 1.0f;
			}
		}
		objAniPlay.SetColor(color);
	}

    public float GetAquariumLevel_RightPos()
    {
        return AquariumPlay.shared.GetCurrentAquariumEditorRect().right;
    }

    public float GetAquariumLevel_TopPos()
    {
        return AquariumPlay.shared.GetCurrentAquariumEditorRect().top;
    }

    public float GetAquariumLevel_BottomPos(float rate)
    {
        // Callers pass 0.7 for the back layer and 1.0 for the front layer; a tank bottom of 600
        // gives 420 for back-layer fish.
        return AquariumPlay.shared.GetCurrentAquariumEditorRect().bottom * rate;
    }

    public bool IsTargetFishFood()
    {
        return bTargetFishFood;
    }

    /// <summary>
    /// Runs on every frame but does nothing while an earlier correction is still counting down.
    /// </summary>
    public void Check_AdjustOutFishMove()
    {
        if(0 < moveAdjustCount) {
            return;
        }

        // The allowed band is kept 40 units inside the top and bottom, so corrections start before
        // the fish reaches the real edge.
        float topYPos = GetAquariumLevel_TopPos() + 40.0f;
        float bottomYPos = depthScale == 1.0f ? GetAquariumLevel_BottomPos(1.0f) - 40.0f : GetAquariumLevel_BottomPos(0.7f) - 40.0f;
        if (topYPos > objAniPlay.GetPosition().y || bottomYPos < objAniPlay.GetPosition().y)
        {
            accel = 0.05f + 1.0f * (((float)UnityEngine.Random.Range(0, 100)) / 100.0f) + AquariumPlay.shared.fAdjustFishSpeed;
            moveDir.Set(1.0f, 0.0f);
            BF2Math.v2Rotate(ref moveDir, UnityEngine.Random.Range(0, 30));
            // The y sign is flipped here only when the position is below topYPos, and flipped
            // again by the next line in every case, so the two bounds push the drift in opposite
            // directions.
            moveDir.y = objAniPlay.GetPosition().y < topYPos ? moveDir.y * -1.0f : moveDir.y * 1.0f;
            // x becomes dir itself rather than the rotated x, so this heading is not unit length.
            moveDir.Set(dir, -moveDir.y);
            // Locks the heading for three seconds' worth of frames, during which UpdateFishObject
            // moves the fish straight at its current speed.
            moveAdjustCount = BF2Global.GAME_FRAME * 3;
        }
    }

	#region Fish State Initialize
	//물고기 상태를 위한 초기화 값
	public void InitAquariumFishInfo()
	{
		// Mood icon used by SetFishState: animation 0 is happy and animation 1 is angry; it starts
		// hidden.
		aniFishState = AnimationPlay.CreateAnimationPlay("data/05_AQUARIUM/AQUARIUM_UI_FISHMOOD.ANI", 0);
		aniFishState.InActive();
	}

	public void SetFishViewRect()
	{
		if (null != objAniPlay) {
			BF2TableElementFish element_fish = BF2Table.shared.GetElement_FISH(catchedFishInfo.userFishInfo.fishID);
			SERect boundaryRect;
			objAniPlay.GetBoundaryRect(out boundaryRect);
			// SizeRatio is a percentage, so a boundary width of 200 with a ratio of 80 gives 160.
			image_Width = boundaryRect.width * element_fish.SizeRatio * 0.01f;
		}
	}
	#endregion


	#region Fish Food Check
	/// <summary>
	/// Called once per second from FixedUpdate; it is skipped while a target is already being
	/// chased.
	/// </summary>
	public void FishFoodCheck()
    {
        if (bTargetFishFood == true)
            return;

        SERect fishRect = objAniPlay.GetAnimation(0).boundaryRect;
        

        float scale = defaultScale * depthScale;
        // Head position is half the sprite width from the center, on the facing side, scaled by
        // the combined size.
        Vector2 fishPos = objAniPlay.GetPosition() + new Vector2(fishRect.width * 0.5f * dir * scale, 0.0f);

        // Facing left, the rect extends 150 to the left of the head; a head at x 300 covers x 150
        // to 300 and y from -75 to +75 around the head.
        if (dir == -1)
        {
            ViewRect.Set(fishPos.x + (dir * 150.0f), fishPos.y - 75.0f, 150.0f, 150.0f);
        }
        else
        {
            ViewRect.Set(fishPos.x, fishPos.y - 75.0f, 150.0f, 150.0f);
        }
        
        if (null != AquariumPlay.shared)
        {
            // The first food inside the rect wins; the loop breaks after switching to animation 2.
            foreach( AnimationPlay ani in AquariumPlay.shared.GetListFishFoodObject() ) {
                Vector2 food_pos = ani.GetPosition();
                if(true == ViewRect.PtInRect(food_pos)) {
                    targetFishFoodObject = ani;
                    bTargetFishFood = true;

					BF2TableElementFish element_fish = BF2Table.shared.GetElement_FISH(catchedFishInfo.userFishInfo.fishID);
					if(null != element_fish) {
						objAniPlay.SetAnimation(2);
					}
					break;
                }
            }
        }
    }

    /// <summary>
    /// Lets the current animation finish one more loop so that CheckLastMotion can switch back to
    /// swimming.
    /// </summary>
    private void ReleaseTargetFishAnimation()
    {
        bTargetFishFood = false;
        bReleaseLastMotion = true;
        objAniPlay.SetMaxLoopCnt(1);
    }

    /// <summary>
    /// Runs in place of normal movement while a food target is set; a null target ends the chase at
    /// once.
    /// </summary>
    public void MoveTargetFishFood()
    {
        if (targetFishFoodObject == null)
        {
            ReleaseTargetFishAnimation();
            return;
        }

		OrientedRect fishCbox = objAniPlay.getCollisionBoxWithID( 100 );
		// The fish collision box 100 and the food bounds are both mapped through the inverse stage
		// matrix so they are compared in the same space.
		fishCbox.MultiplyMatrix(BF2Stage.shared.GetCurrentMap().stageTransform.localMatrix.inverse());

        SERect boundaryRect;
        targetFishFoodObject.GetBoundaryRect(out boundaryRect);

        // 수족관 먹이 획득 시 도전과제의 충족값을 구한다

        boundaryRect.MultplyMatrix(BF2Stage.shared.GetCurrentMap().stageTransform.localMatrix.inverse());
        if(fishCbox.IntersectionRect(boundaryRect))
        {
            // The achievement applies only in your own aquarium and only while it is not yet
            // complete; every newly completed slot gets a reward panel at the center.
            if( AquariumPlay.bOtherPlayerEnterAquarium == false &&
                UserAchievement.shared.GetAchievementState(701010120u) != enACHIEVEMENT_STATE.COMPLETE &&
                UserAchievement.shared.SetComplete(701010120u))
            {
                uint[] slotIDs = UserAchievement.shared.PopRecently_AchievementCompleteList();
                foreach(uint slotID in slotIDs)
                {
                    GUIAchievementReward.shared.SetupReward(slotID);
                    GUIAchievementReward.shared.GetPanel().SetPosition(Vector2.zero);
                }
            }

            FishFood fishFood = targetFishFoodObject.gameObject.GetComponent<FishFood>();

            // In visit mode the lifetime call gets 0 instead of the food level.
            if( UserAquariumInfo.GetbVisitMode() == true )
                catchedFishInfo.AddFishLifeTime(0);
            else
                catchedFishInfo.AddFishLifeTime( fishFood.FishFoodLevelIndex );

			SetHungryFlag(FISH_HUNGRY_FLAG.NOT);
			// Resetting the hunger flag tints the fish white, so back-layer fish (depthScale 0.6)
			// get the manager's fishColor again.
			if(0.6f == depthScale) {
				objAniPlay.SetColor(AquariumFishObjectManager.shared.fishColor);
			}

            //캐치된 물고기는 수족관 먹이를 사용할 수 있기 때문에 이렇게 구분되어 있으면 될듯하다.
            AquariumPlay.shared.DeleteFishFoodObject(targetFishFoodObject);
            ReleaseTargetFishAnimation();

			UserAquariumInfo.Shared().CalculateFishWarningLocalAlarmData();

			// Reports to the server only when the proxy is initialized and logged in and a visited
			// aquarium is set. It decrements the local used count for that food level and sends
			// item id 504020010 plus ten times the level, so level 2 sends 504020030.
			if( BFProxyServer.shared.Server.IsInitialized &&
				BFProxyServer.shared.Server.IsLogin &&
				UserAquariumInfo.visitUserAqaurium != null)
			{
				//서버에 수족관 아이템 사용
				UserAquariumInfo.MyShared().GetAquariumData().GetFishFoodInfoByIndex(fishFood.FishFoodLevelIndex).usedCount--;
				BFProxyServer.shared.Server.UseAquariumItemToOther(UserAquariumInfo.visitUserAqaurium.UserSN,
					catchedFishInfo.sn,
					504020010 + ((uint)fishFood.FishFoodLevelIndex * 10),
					1);
			}
        }
        else
        {
            // Moves a fixed 5 units per frame toward the food, not scaled by depthScale.
            Vector2 dir = targetFishFoodObject.GetPosition() - fishCbox.GetCenter();
            dir.Normalize();

            objAniPlay.SetPosition(objAniPlay.GetPosition().x + dir.x * 5.0f, objAniPlay.GetPosition().y + dir.y * 5.0f);
        }
    }

#endregion

    /// <summary>
    /// Completes the post-eating sequence started by ReleaseTargetFishAnimation.
    /// </summary>
    public void CheckLastMotion()
    {
        if (bReleaseLastMotion == true)
        {
            if (objAniPlay.IsLastAnimation() == true)
            {
                objAniPlay.SetMaxLoopCnt(0);
                objAniPlay.SetAnimation(1);
                bReleaseLastMotion = false;
            }
        }
    }

    /// <summary>
    /// Multiplies the icon's current x scale by fishDir, so a direction of -1 mirrors it each time
    /// this runs. States other than HAPPY and ANGRY hide the icon and restart the waiting timer.
    /// </summary>
    public void SetFishState(sbyte fishDir)
    {
        if (aniFishState != null)
        {
            //사용된 이미지를 확인해보면 왼쪽 방향을 스케일 값 1 기준으로 보고있기 때문에 좌우 반전을 위해서 -1을 곱해주는것이다
            aniFishState.SetScale(aniFishState.GetScale().x * fishDir, aniFishState.GetScale().y);

			if (catchedFishInfo.GetFishState() == FISH_STATE.HAPPY)
            {
                aniFishState.SetAnimation(0);
                aniFishState.Active();
            }
            else if(catchedFishInfo.GetFishState() == FISH_STATE.ANGRY)
            {
                aniFishState.SetAnimation(1);
                aniFishState.Active();
            }
            else
            {
				stateDelayTime = AquariumFishObjectManager.shared.FISH_STATE_TIME;
                aniFishState.InActive();
                stateType = 0;
            }
        }
    }

    /// <summary>
    /// Must run before any per-frame method, because it binds objAniPlay and catchedFishInfo.
    /// </summary>
    public void SetFishObject(CatchedFishInfo fishInfo, sbyte fishDir, bool keyFish)
    {
		stateDelayTime = AquariumFishObjectManager.shared.FISH_STATE_TIME;
        objAniPlay = this.gameObject.GetComponent<AnimationPlay>();
        catchedFishInfo = fishInfo;

        BF2TableElementFish element_fish = BF2Table.shared.GetElement_FISH(fishInfo.userFishInfo.fishID);

        // Grades above 4 use the last size entry.
        int n = (int)catchedFishInfo.userFishInfo.grade;
        if (n > 4)
        {
            n = 4;
        }
        //물고기 기본 사이즈 설정
        defaultScale = element_fish.SizeRatio / 100.0f;

        //물고기 등급에 따른 크기 설정
        defaultScale *= FISH_SIZE_RATIO[n];

        //수족관 레벨에 따른 크기 설정
        defaultScale *= FISH_AQUA_SIZE_RATIO[(int)AquariumPlay.shared.GetAquariumInfo().sizeLevel];

        dir = fishDir;
        bKeyFish = keyFish;
        SetFishViewRect();

        // Chooses the initial heading and acceleration.
        UpdateSpeedState();
    }

    public void SetTextureColor(Color32 texColor)
    {
        objAniPlay.localColor = texColor;
    }


    /// <summary>
    /// Keeps the fish's current index in its layer manager.
    /// </summary>
    public void SetFishObjectLayer(float startPosY, bool bLayer1Pos)
    {
        SetFishObjectLayer(objAniPlay.GetLayerInManager(), startPosY, bLayer1Pos);
    }

    /// <summary>
    /// Detaches the fish and inserts it into the F2 or B1 manager at layer, with the mood icon at
    /// the next index; the back layer also gets the manager's fishColor tint.
    /// </summary>
    public void SetFishObjectLayer(int layer, float startPosY, bool bLayer1Pos)
    {
        if (bLayer1Pos == true)
        {
            depthScale = 1.0f;
            objAniPlay.Detach();
            AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.F2).Insert(layer, objAniPlay);
            if (aniFishState != null)
            {
                aniFishState.Detach();
                AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.F2).Insert(layer + 1, aniFishState);
                aniFishState.SetScale(defaultScale * depthScale);
            }
        }
        else
        {
            depthScale = 0.6f;
            objAniPlay.Detach();
            AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.B1).Insert(layer, objAniPlay);
            objAniPlay.SetColor(AquariumFishObjectManager.shared.fishColor);
            if (aniFishState != null)
            {
                aniFishState.Detach();
                AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.B1).Insert(layer + 1, aniFishState);
                aniFishState.SetScale(defaultScale * depthScale);
            }
        }

        float rightPos = GetAquariumLevel_RightPos();
        float bottomPos = GetAquariumLevel_BottomPos(0.7f);
        if (depthScale == 1.0f) {
            bottomPos = GetAquariumLevel_BottomPos(1.0f);
        }

        Vector2 fishDefScale = new Vector2(defaultScale * depthScale, defaultScale * depthScale);
        objAniPlay.SetScale(fishDefScale.x, fishDefScale.y);

		// A fish heading left starts just past the right edge at positive x scale, because the art
		// faces left at scale 1. A fish heading right starts just off the left edge, mirrored by a
		// negative x scale. UpdateAnimationRecursively runs first so that aniMatrix reflects the
		// new scale before the bounds are read.
		if (0.0f > moveDir.x) {
			objAniPlay.UpdateAnimationRecursively();
			SERect aniRect = objAniPlay.GetAnimation().boundaryRect;
			aniRect.MultplyMatrix(objAniPlay.aniMatrix);
			objAniPlay.SetPosition(new Vector2(rightPos + (aniRect.width * defaultScale), startPosY));
			objAniPlay.SetScale(Mathf.Abs(fishDefScale.x), fishDefScale.y);
		}
		else {
			objAniPlay.UpdateAnimationRecursively();
			SERect aniRect = objAniPlay.GetAnimation().boundaryRect;
			aniRect.MultplyMatrix(objAniPlay.aniMatrix);
			objAniPlay.SetPosition(new Vector2(-aniRect.width * defaultScale, startPosY));
			objAniPlay.SetScale(-Mathf.Abs(fishDefScale.x), fishDefScale.y);
		}
		objAniPlay.UpdateAnimationRecursively();
    }

    public void UpdateSpeedState()
    {
        speedDir = 1;
        // Random.Range(0, 100) gives 0 to 99, so accel runs from 0.05 to 1.04 before
        // fAdjustFishSpeed is added.
        accel = 0.05f + 1.0f * (((float)UnityEngine.Random.Range(0, 100)) / 100.0f) + AquariumPlay.shared.fAdjustFishSpeed;

        if(bKeyFish == true)
        {
            // Key fish accelerate 20% faster.
            accel += accel * 0.2f;
        }

        moveDir.Set(1.0f, 0.0f);
        BF2Math.v2Rotate(ref moveDir, UnityEngine.Random.Range(0, 15));
        int num = UnityEngine.Random.Range(0, 2);
        // Picks the sign of the tilt at random, then forces it back toward the tank when the fish
        // is already beyond the bottom bound or above the top.
        moveDir.y *= (num == 1) ? 1 : -1;

        float bottomPos = GetAquariumLevel_BottomPos(0.7f);
        if (depthScale == 1.0f) {
            bottomPos = GetAquariumLevel_BottomPos(1.0f);
        }

        moveDir.x *= dir;
        if (objAniPlay.GetPosition().y > (int)bottomPos)
        {
            moveDir.y = -Mathf.Abs(moveDir.y);
        }
        else if (objAniPlay.GetPosition().y < GetAquariumLevel_TopPos())
        {
            moveDir.y = Mathf.Abs(moveDir.y);
        }

        Vector2 fishScale = objAniPlay.GetScale();
        // Turns the sprite to face the new x heading, using the same sign rule as
        // SetFishObjectLayer.
        if (0.0f > moveDir.x) {
            objAniPlay.SetScale(Mathf.Abs(fishScale.x), fishScale.y);
        }
        else {
            objAniPlay.SetScale(-Mathf.Abs(fishScale.x), fishScale.y);
        }
    }

    /// <summary>
    /// Does one frame of movement; chasing food replaces normal swimming for that frame.
    /// </summary>
    public void UpdateFishObject()
    {
        Check_AdjustOutFishMove();

        if (IsTargetFishFood() == true)
        {
            MoveTargetFishFood();
            return;
        }

        float rightPos = GetAquariumLevel_RightPos();
        float bottomPos = GetAquariumLevel_BottomPos(0.7f);
        if (depthScale == 1.0f) {
            bottomPos = GetAquariumLevel_BottomPos(1.0f);
        }

        Vector2 curPos = objAniPlay.GetPosition();
        if (curPos.y > bottomPos && moveDir.y < 0.0f)
        {
            speedDir = 1;
        }
        else if (curPos.y < GetAquariumLevel_TopPos() && moveDir.y > 0.0f)
        {
            speedDir = -1;
        }

        SERect fishRect = objAniPlay.GetAnimation().boundaryRect;
        fishRect.MultplyMatrix(objAniPlay.aniMatrix);

        // Once the fish is fully past an edge and still heading outward, dir is flipped to point
        // back in and the manager takes over the fish.
        if (curPos.x <= -fishRect.width * defaultScale && 0.0f >= moveDir.x) {
            dir = 1;
            AquariumFishObjectManager.shared.StandbyFishActive(this);
        }
        else if (curPos.x >= rightPos + fishRect.width * defaultScale && 0.0f <= moveDir.x) {
            dir = -1;
            AquariumFishObjectManager.shared.StandbyFishActive(this);
        }
        else {
            // While a correction is active, the fish drifts at constant speed and skips the speed
            // changes.
            if (0 < moveAdjustCount) {
                --moveAdjustCount;
                objAniPlay.SetPosition(objAniPlay.GetPosition().x + moveDir.x * speed * depthScale, objAniPlay.GetPosition().y + moveDir.y * speed * depthScale);
                return;
            }

            // Accelerates by accel up to a cap of 0.8 + accel, then has a 1 in 80 chance per frame
            // to start slowing. With accel 0.3 from rest, speed goes 0.3, 0.6, 0.9 and is capped
            // at 1.1 on the fourth frame.
            if (0 < speedDir) {
                speed += accel;
                if (speed > 0.8f + accel) {
                    speed = 0.8f + accel;
                    if (UnityEngine.Random.Range(0, 80) == 0) {
                        speedDir = -1;
                    }
                }
            }
            else if (0 > speedDir) {
                // Slows to a floor of 0.7, then has a 1 in 60 chance per frame to pick a new
                // heading through UpdateSpeedState.
                if (bEscape == true) { speed -= 0.01f; }
                else { speed -= 0.05f; }

                if (0.7f > speed) {
                    speed = 0.7f;
                    if (UnityEngine.Random.Range(0, 60) == 0) {
                        speedDir = 0;
                        UpdateSpeedState();
                    }
                }
            }

            // Back-layer fish cover 0.6 of the distance that front-layer fish cover.
            objAniPlay.SetPosition(objAniPlay.GetPosition().x + moveDir.x * speed * depthScale, objAniPlay.GetPosition().y + moveDir.y * speed * depthScale);
        }
    }

    /// <summary>
    /// Starts fast at speed 5 and decelerating, with a doubled heading, so the fish darts off and
    /// then slows to 0.7.
    /// </summary>
    public void RevivalFishSpeed()
    {
        speed = 5.0f;
        accel = 1.0f;
        speedDir = -1;
        moveDir.Set(1.0f, 0.0f);
        BF2Math.v2Rotate(ref moveDir, UnityEngine.Random.Range(0, 30));
        int motionType = UnityEngine.Random.Range(0, 2);
        moveDir.y *= (motionType == 1) ? 1 : -1;
        moveDir.x *= dir;
		moveDir.x *= 2.0f;
		moveDir.y *= 2.0f;
    }

	/// <summary>
	/// Returns false when the animation has no boundary rect.
	/// </summary>
	public bool IsTouchFish( Vector2 touchPos )
    {
        SERect boundaryRect;
        if(!objAniPlay.GetBoundaryRect(out boundaryRect))
        {
            return false;
        }
        return boundaryRect.PtInRect(touchPos);
    }

    public bool IsTouchFishArea(Vector2 touchPos) {
        SERect boundaryRect;
        if(!objAniPlay.GetBoundaryRect(out boundaryRect))
            return false;

        // Overlap test between the fish bounds and a rect built from the touch point offset by 100
        // in each direction.
        SERect screenRect = new SERect( touchPos.x - 100, touchPos.y - 100, touchPos.x + 100, touchPos.y + 100 );
		return boundaryRect.IntersectionRect(screenRect);
    }
	
	public void ACT_EscapeFish () {
		EscapeFish();
	}

    /// <summary>
    /// Switches to animation 2 and starts at speed 4, slowing 0.01 per frame while bEscape holds;
    /// EscapeCheck ends the escape when that animation finishes.
    /// </summary>
    private void EscapeFish()
    {
		objAniPlay.SetAnimation(2);
		speed = 4.0f;
		accel = 1.0f;
		speedDir = -1;
		moveDir.Set(1.0f, 0.0f);
		BF2Math.v2Rotate(ref moveDir, UnityEngine.Random.Range(0, 30));
		int num = UnityEngine.Random.Range(0, 2);
		moveDir.y *= (num == 1) ? 1 : -1;
		moveDir.x *= dir;
		moveDir.x *= 2.0f;
		moveDir.y *= 2.0f;

		bEscape = true;
    }

	//UI에 물고기 정보 보여주기
	public void ACT_ShowFishInfo () {
		// Does nothing while the current fish-food button is showing.
		if (null != AquariumPlay.shared.AquariumUIShared
			&& null != AquariumPlay.shared.AquariumUIShared.BtnCurrentFishFood
			&& !AquariumPlay.shared.AquariumUIShared.BtnCurrentFishFood.IsHidden())
		{
			return;
		}

		BF2TableElementFish element_fish = BF2Table.shared.GetElement_FISH(catchedFishInfo.userFishInfo.fishID);
		if (null == element_fish) {
			return;
		}

		stUserFishInfo ufi = catchedFishInfo.userFishInfo;

		// The fish darts away as the dialog opens.
		EscapeFish();

		SEUIDialogOption.Clear();
		SEUIDialogOption.Size = new Vector2(864.0f, 320.0f);

		//text information
		TextOption textOption;

		//물고기 설명
		textOption = new TextOption();
		textOption.pos = new Vector2(0.0f, 50.0f);
		textOption.eleStringForProperty = element_fish.GetElementStrExplain();
		SEUIDialogOption.AddTextInfo(textOption);

		textOption.eleStringForProperty = BF2Table.shared.GetElement_STRING(405050020u);
		textOption.Message = ((int)catchedFishInfo.userFishInfo.grade).ToString();
		textOption.pos = new Vector2(-224.0f, -44.0f);
		SEUIDialogOption.AddTextInfo(textOption);

		//고대어
		textOption.pos = new Vector2(-126.0f, -54.0f);
		if(true == element_fish.IsGoldenFish()) {
			textOption.eleStringForProperty = BF2Table.shared.GetElement_STRING(404050040u);
		}
		else {
			textOption.eleStringForProperty = BF2Table.shared.GetElement_STRING(404050030u);
		}

		// A non-empty nickname takes priority over the table name.
		if (null != catchedFishInfo.strFishNickName && catchedFishInfo.strFishNickName != string.Empty) {
			textOption.Message = catchedFishInfo.strFishNickName;
		}
		else {
			textOption.Message = element_fish.GetElementStrName().GetString();
		}
		SEUIDialogOption.AddTextInfo(textOption);

		ulong uGitPoint = catchedFishInfo.userFishInfo.GetTable().GetFishPoint(
			catchedFishInfo.userFishInfo.grade,
			catchedFishInfo.userFishInfo.fWeight);

		textOption.eleStringForProperty = BF2Table.shared.GetElement_STRING(404040040u);
		textOption.Message = textOption.eleStringForProperty.AppendFormat(0, uGitPoint);
		textOption.pos = new Vector2(-334.0f, -138.0f);
		SEUIDialogOption.AddTextInfo(textOption);

		textOption.eleStringForProperty = BF2Table.shared.GetElement_STRING(404040050u);

		textOption.Message = textOption.eleStringForProperty.AppendFormat(0, ufi.GetLocalizeWeight(), ufi.GetLocalizeLength());
		textOption.pos = new Vector2(-124.0f, -138.0f);
		SEUIDialogOption.AddTextInfo(textOption);


		//excess information, use in SEUIDialog
		BF2TableElementData element_data = BF2Table.shared.GetElement_DATA(603000060u);
		if (null != element_data) {
			// Remaining seconds are the table value for the grade minus happyTime, shown as days
			// and hours; 100000 seconds shows 1 day and 3 hours.
			int iSecond = (element_data.datas[(int)catchedFishInfo.userFishInfo.grade] as TableElementDataInt).iValue - catchedFishInfo.happyTime;

			textOption.eleStringForProperty = BF2Table.shared.GetElement_STRING(404040090u);
			textOption.Message = textOption.eleStringForProperty.AppendFormat(0, iSecond / 86400, (iSecond % 86400) / 3600);
			textOption.pos = new Vector2(66.0f, -110.0f);
		}
		SEUIDialogOption.AddTextInfo(textOption);

		// The fish state is passed to the dialog as a value.
		SEUIDialogOption.AddValue((int)catchedFishInfo.GetFishState());

		SEUIDialogOption.catchedFishInfo = catchedFishInfo;
		SEUIDialogOption.animationPlay = objAniPlay;

        SEUIDialogOption.GOs.Add(this.gameObject);

		SEUIManager.shared.GetUI(SEUIType.FishInfoDialog);
		AquariumPlay.shared.HideAquariumMainUIs(false);
	}

    /// <summary>
    /// Called every frame; it returns to animation 1 once the escape animation reaches its last
    /// frame.
    /// </summary>
    private void EscapeCheck()
    {
        if (bEscape == true && objAniPlay.IsLastAnimation() == true)
        {
            objAniPlay.SetAnimation(1);
            bEscape = false;
        }
    }

    private bool IsArea_Fish()
    {
        SERect rect = new SERect(0.0f, 0.0f, 960.0f, 640.0f);
        return rect.PtInRect(objAniPlay.GetPosition());
    }

    private void AddFishStateCheck()
    {

    }

    /// <summary>
    /// Counts the delay down every frame. When it drops below 0, the icon is shown through
    /// SetFishState. While the icon is showing, it follows collision box 101, and when its
    /// animation ends it is hidden and the delay restarts.
    /// </summary>
    private void CheckFishState()
    {
        if (aniFishState == null)
            return;

        stateDelayTime--;
        if (stateType == 0)
        {
            if (stateDelayTime < 0)
            {
                stateType = 1;
                SetFishState(dir);
            }
        }
        else if (stateType == 1)
        {
            if (aniFishState.IsLastAnimation() == true)
            {
                aniFishState.InActive();
                stateType = 0;
				stateDelayTime = AquariumFishObjectManager.shared.FISH_STATE_TIME;
            }
            else
            {
				OrientedRect fishStateCbox = objAniPlay.getCollisionBoxWithID( 101 );
                if (null != fishStateCbox)
                {
					fishStateCbox.MultiplyMatrix(BF2Stage.shared.GetCurrentMap().stageTransform.localMatrix.inverse());
					if(null != fishStateCbox) {
						aniFishState.SetPosition(fishStateCbox.GetCenter());
					}
                }
            }
        }
    }

	void Awake()
	{
		InitAquariumFishInfo();
	}

	/// <summary>
	/// Order matters: the food check runs once per second, and the hunger tint runs last so that it
	/// sees the flag reset by eating on the same frame.
	/// </summary>
	void FixedUpdate () 
    {
        CheckFishState();
        if (BF2Global.CheckGameFrameSec(1) == true)
            FishFoodCheck();
        EscapeCheck();
        CheckLastMotion();
        UpdateFishObject();
		ProcessFishHungry();
	}

    void Update()
    {

    }

    /// <summary>
    /// Destroys the mood icon this object created and asks the scene to unload unused assets.
    /// </summary>
    void OnDestroy()
    {
        aniFishState.Destroy();
        aniFishState = null;

        if (BF2SceneLevel.shared != null)
        {
            BF2SceneLevel.shared.UnLoadUnUsedAssets();
        }
        
	}
}

/// <summary>
/// Carries a stateType and delay that SetFishStateViewData copies into the fish.
/// </summary>
public struct FishStateViewData
{
	public int delayTime;
	public byte stateType;

	public FishStateViewData( byte type, int time ) {
		stateType = type;
		delayTime = time;
	}
}
