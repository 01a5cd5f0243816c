/*
 * Lets the player set the starting water depth for a cast by dragging a bait along a vertical
 * line. Show and Hide drive a small state machine (NONE, SHOW, READY, HIDE) through aniBG's intro
 * and outro animations. A request that arrives mid-animation is reserved and carried out when
 * PlayEndDelegate sees that animation end. While the panel is shown, touches are routed to
 * TouchBegin, TouchMove and TouchEnd under id 220. Dragging stretches the line toward the finger.
 * Releasing snaps it to one of three depth levels through SetWaterLevel, and FixedUpdate eases the
 * line toward its target length and keeps the bait at its end.
 */
using UnityEngine;


public class GUIWaterDepth : MonoBehaviour
{
	public static GUIWaterDepth shared = null;

	public int currentWaterDepth;

	protected internal AnimationPlay aniBG;
	SpritePlay sprLine;
	AnimationPlay aniBait;
	bool bBaitMove;
	/// <summary>
	/// Target line-end rectangles for levels 0 to 2, read from collision boxes 101 to 103 and
	/// shifted down by 13, 13 and 16.
	/// </summary>
	SERect [] rcDepth = new SERect[3];
	int maxWaterLevel;

	enGUI_WATER_DEPTH_STATE state;

	SERect rcLineStart;
	Vector2 vLineScalePixelFrom;
	Vector2 vLineScalePixelTo;

	/// <summary>
	/// A show asked for during HIDE, or a hide asked for during SHOW, is held here until the
	/// running animation ends.
	/// </summary>
	bool bReserveShow;
	bool bReserveHide;

	SESoundInfo soundInfo_MoveDepth;

	void Awake()
	{
		shared = this;


		aniBG = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared.panelController, BF2FilePath.HUD+"UI_INGAME_SIMUL_WATERDEPTH.ANI");
		aniBG.gameObject.SetActive(false);
		aniBG.bEndAnimation = true;
		aniBG.bAlwaysChildPlay = true;
		aniBG.playEndDelegate = PlayEndDelegate;

		rcLineStart = aniBG.getCollisionBoxWithID(100).GetBoundaryRect();

		rcDepth[0] = aniBG.getCollisionBoxWithID(101).GetBoundaryRect();
		rcDepth[0].Translate(0, 13);
		rcDepth[1] = aniBG.getCollisionBoxWithID(102).GetBoundaryRect();
		rcDepth[1].Translate(0, 13);
		rcDepth[2] = aniBG.getCollisionBoxWithID(103).GetBoundaryRect();
		rcDepth[2].Translate(0, 16);


		sprLine = SpritePlay.CreateSpritePlay(aniBG, BF2FilePath.HUD+"CASTING_DEPTH_LINE.ISP");
		sprLine.SetPosition(rcLineStart.center);
		// The line starts one pixel tall; its y scale is its length in pixels, measured down from
		// rcLineStart.
		sprLine.SetScalePixel(new Vector2(rcLineStart.width, 1));


		aniBait = AnimationPlay.CreateAnimationPlay(aniBG, BF2FilePath.BAIT+"BAIT_BASIC.ANI");

		soundInfo_MoveDepth = SESoundTable.shared.GetSoundInfo(enSoundType.GUI, 23);
	}

	public void SetMaxWaterLevel(int maxWaterLevel_)
	{
		this.maxWaterLevel = maxWaterLevel_;
	}

	/// <summary>
	/// Checks boxes 201, 202 and 203 in order, and the first hit picks the level. A point at or
	/// below the bottom edge of box 300 counts as the deepest level; anything else falls back to
	/// level 0. It returns true on every path.
	/// </summary>
	bool CheckWaterChange(Vector2 vLTPosRate)
	{
		if (aniBG.getCollisionBoxWithID(201).PtInRect(vLTPosRate) == true)
		{
			SetWaterLevel(0, false);
			return true;
		}

		if (aniBG.getCollisionBoxWithID(202).PtInRect(vLTPosRate) == true)
		{
			SetWaterLevel(1, false);
			return true;
		}

		if (aniBG.getCollisionBoxWithID(203).PtInRect(vLTPosRate) == true)
		{
			SetWaterLevel(2, false);
			return true;
		}

		//200_ 시작 UI 위치 부터 잡히도록 확장
		if (aniBG.getCollisionBoxWithID(300).GetBoundaryRect().yMax <= vLTPosRate.y)
		{
			SetWaterLevel(2, false);
			return true;
		}

		SetWaterLevel(0, false);
		return true;
	}

	bool DragBait(Vector2 vLTPosRate)
	{
		// Box 300 is the drag area; a touch outside it leaves the line target unchanged.
		if (aniBG.getCollisionBoxWithID(300).PtInRect(vLTPosRate) == true)
		{
			bBaitMove = true;

			// The touch is mapped into the sprite's own space so its y can be compared with
			// rcLineStart.
			Vector2 vBaitPosRate = aniBG.GetAniTrackSpritePlay(0).aniMatrix.inverse().MultiplyVector2(vLTPosRate);

			vLineScalePixelTo.x = rcLineStart.width;
			vLineScalePixelTo.y = vBaitPosRate.y - rcLineStart.yMin;
			return true;
		}

		return false;
	}

	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		// Drags can only start after the intro animation has finished and while no cast is in
		// progress.
		if (state != enGUI_WATER_DEPTH_STATE.READY)
			return false;

		if (GUICastingGauge.shared.isCastingProgress() == true)
			return false;

		return DragBait(touch.GetLTScreenPositionRate());
	}

	public void TouchMove(Vector2 vLTPos, BF2Touch touch)
	{
		Vector2 vLTPosRate = touch.GetLTScreenPositionRate();
		// The x is pinned to the center of box 300, so only vertical movement matters and the
		// point stays inside the box horizontally.
		vLTPosRate.x = aniBG.getCollisionBoxWithID(300).GetBoundaryRect().center.x;

		DragBait(vLTPosRate);
	}

	public void TouchEnd(Vector2 vLTPos, BF2Touch touch)
	{
		bBaitMove = false;

		// 수심 확인
		Vector2 vLTPosRate = touch.GetLTScreenPositionRate();
		vLTPosRate.x = aniBG.getCollisionBoxWithID(300).GetBoundaryRect().center.x;
		// The line snaps from wherever the finger was released to the nearest defined level.
		CheckWaterChange(vLTPosRate);

		SESoundManager.shared.PlayClip(soundInfo_MoveDepth);
	}

	public void PlayEndDelegate(PlayObjectBase obj)
	{
		if (obj == aniBG)
		{
			if (state == enGUI_WATER_DEPTH_STATE.SHOW)
			{
				// The intro has finished, so input is now accepted; a hide asked for during the
				// intro starts right here.
				state = enGUI_WATER_DEPTH_STATE.READY;

				if (bReserveHide == true)
				{
					bReserveHide = false;

					Hide();
				}
			}

			else if (state == enGUI_WATER_DEPTH_STATE.HIDE)
			{
				// The outro has finished, so the panel goes inactive; a show asked for during the
				// outro starts right here.
				state = enGUI_WATER_DEPTH_STATE.NONE;
				aniBG.gameObject.SetActive(false);
				this.enabled = false;

				if (bReserveShow == true)
				{
					bReserveShow = false;

					Show();
				}
			}
		}
	}

	public void Show()
	{
		if (bReserveShow == true || state == enGUI_WATER_DEPTH_STATE.SHOW || state == enGUI_WATER_DEPTH_STATE.READY)
			return;

		// 감추기 예약해 놓은 거 해제하기
		if (bReserveHide == true)
		{
			bReserveHide = false;
		}

		// A show during the outro is reserved rather than cutting the outro off.
		if (state == enGUI_WATER_DEPTH_STATE.HIDE)
		{
			bReserveShow = true;
			return;
		}

		if (state == enGUI_WATER_DEPTH_STATE.SHOW)
			return;


		state = enGUI_WATER_DEPTH_STATE.SHOW;
		this.enabled = true;
		aniBG.gameObject.SetActive(true);

		aniBG.SetAnimation(0);
		aniBG.bEndAnimation = false;
		aniBG.SetMaxLoopCnt(1);

		// Places the line and bait at the current depth at once, since FixedUpdate only animates
		// them in READY.
		SetWaterLevel(currentWaterDepth, true);
		bBaitMove = false;

		// Touch handlers are registered under id 220, the same id Hide and OnDestroy use to remove
		// them.
		InputControl.shared.ADD_DelegateMethod(TouchBegin, TouchMove, TouchEnd, 220);
	}

	public void Hide()
	{
		// 보여주기 예약해 놓은 거 해제하기
		if (bReserveShow == true)
		{
			bReserveShow = false;
		}

		// A hide during the intro is reserved so the intro can finish first.
		if (state == enGUI_WATER_DEPTH_STATE.SHOW)
		{
			bReserveHide = true;
			return;
		}

		if (state == enGUI_WATER_DEPTH_STATE.NONE || state == enGUI_WATER_DEPTH_STATE.HIDE)
			return;

		state = enGUI_WATER_DEPTH_STATE.HIDE;

		aniBG.SetAnimation(1);
		aniBG.bEndAnimation = false;
		aniBG.SetMaxLoopCnt(1);

		InputControl.shared.DEL_DelegateMethod(220);
	}


	public void SetWaterLevel(int level, bool bImmediate)
	{
		if (level <= 0)
		{
			level = 0;
		}
		if (level >= 2)
		{
			level = 2;
		}

		// 시작 수심은 미끼 레백에 따라 한계치를 갖고 있다.
		if (this.maxWaterLevel < level)
		{
			// The depth is clamped to 0 to 2 and then to maxWaterLevel: for example, level 2 with
			// maxWaterLevel 1 becomes 1.
			level = maxWaterLevel;
		}

		currentWaterDepth = level;

		vLineScalePixelTo.x = rcLineStart.width;
		// The target length is the distance from the top of the line to the top of the chosen
		// depth rectangle.
		vLineScalePixelTo.y = rcDepth[level].yMin - rcLineStart.yMin;

		// Without bImmediate, only the target changes, and FixedUpdate eases toward it.
		if (bImmediate == true)
		{
			Vector2 vBaitPos = sprLine.GetPosition();
			vBaitPos.y += vLineScalePixelTo.y;
			aniBait.SetPosition(vBaitPos);
			sprLine.SetScalePixel(vLineScalePixelTo);
		}
	}


	void FixedUpdate()
	{
		if (state == enGUI_WATER_DEPTH_STATE.READY)
		{
			if (bBaitMove == true)
			{
				// While dragging, a factor of 1 makes the line jump straight to the finger.
				sprLine.SetScalePixel(Vector2.Lerp(sprLine.GetScalePixel(), vLineScalePixelTo, 1));
			}
			else
			{
				// After release, the remaining gap halves every fixed step, so a 40-pixel gap
				// becomes 20, then 10.
				sprLine.SetScalePixel(Vector2.Lerp(sprLine.GetScalePixel(), vLineScalePixelTo, 0.5f));
			}

			Vector2 vBaitPos = sprLine.GetPosition();
			// The bait sits at the lower end of the line: its position plus its current length.
			vBaitPos.y += sprLine.GetScalePixel().y;
			aniBait.SetPosition(vBaitPos);
		}
	}

	void OnDestroy()
	{
		shared = null;

		// Removes the touch handlers in case the panel is destroyed while they are still
		// registered.
		InputControl.shared.DEL_DelegateMethod(220);
	}

}
