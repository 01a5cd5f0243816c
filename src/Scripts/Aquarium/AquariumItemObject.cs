/*
 * Moves pattern-object decorations back and forth across the aquarium editor rect every
 * FixedUpdate, and provides touch hit tests and UI positions for any item. Motion state is dir
 * (horizontal sign), moveDir (a heading from (1,0) rotated by a random amount), speed with accel,
 * and speedDir (accelerate, decelerate or hold). While moveAdjustCount is positive, a correction
 * move that pulls an item back inside the vertical bounds replaces normal motion. UpdateSpeedState
 * picks a new heading and flips the sprite to face it. ProcessPattern turns the item at the left
 * and right edges and otherwise applies speed to position. The AnimationPlay on the same game
 * object is fetched in Awake and used throughout.
 */
using System;
using UnityEngine;
public class AquariumItemObject : MonoBehaviour
{
	/// <summary>
	/// Horizontal sign, -1 or 1; UpdateSpeedState multiplies moveDir.x by it.
	/// </summary>
	private sbyte dir = -1;
	/// <summary>
	/// 1 accelerates, -1 decelerates, 0 leaves speed unchanged in ProcessPattern.
	/// </summary>
	private sbyte speedDir;
	private float speed;
	private float accel;
	/// <summary>
	/// Ticks left in a correction move; while positive, acceleration logic is skipped.
	/// </summary>
	private int moveAdjustCount;
	private Vector2 moveDir = Vector2.zero;
	private ItemSlotInfo itemInfo;
	private AnimationPlay objAniPlay;
	private bool cartItem;
	public sbyte Dir
	{
		get
		{
			return this.dir;
		}
		set
		{
			this.dir = value;
		}
	}
	public bool CartItem
	{
		get
		{
			return this.cartItem;
		}
		set
		{
			this.cartItem = value;
		}
	}
	public ItemSlotInfo ItemInfo
	{
		get
		{
			return this.itemInfo;
		}
		set
		{
			this.itemInfo = value;
		}
	}
	public AnimationPlay AniPlay
	{
		get
		{
			return this.objAniPlay;
		}
	}
	public bool bIsPatternObject()
	{
		return this.itemInfo != null && this.itemInfo.Type == AQUA_ITEM_TYPE.PATTERN_OBJECT;
	}
	private void Awake()
	{
		this.objAniPlay = base.GetComponent<AnimationPlay>();
	}
	/// <summary>
	/// Does nothing during a correction. If the item's centre is outside top+h/2 to bottom-h/2, a
	/// new heading is set for GAME_FRAME*3 ticks.
	/// </summary>
	public void Check_AdjustOutItemObjectMove()
	{
		if (this.moveAdjustCount > 0)
		{
			return;
		}
		SERect sERect;
		this.objAniPlay.GetBoundaryRect(out sERect);
		float num = AquariumPlay.shared.GetCurrentAquariumEditorRect().top + sERect.height / 2f;
		float num2 = AquariumPlay.shared.GetCurrentAquariumEditorRect().bottom - sERect.height / 2f;
		if (this.objAniPlay.GetPosition().y < num || this.objAniPlay.GetPosition().y > num2)
		{
			// Random.Range(0, 100) gives 0 to 99, so accel ranges from 0.05 to 1.04.
			this.accel = 0.05f + 1f * ((float)UnityEngine.Random.Range(0, 100) / 100f);
			this.moveDir.Set(1f, 0f);
			BF2Math.v2Rotate(ref this.moveDir, (float)UnityEngine.Random.Range(0, 50));
			// These two lines give opposite vertical signs for the top and bottom cases, so the
			// item is pushed back from whichever bound it crossed.
			this.moveDir.y = ((this.objAniPlay.GetPosition().y < num) ? (this.moveDir.y * -1f) : (this.moveDir.y * 1f));
			this.moveDir.Set((float)this.dir, -this.moveDir.y);
			this.moveAdjustCount = BF2Global.GAME_FRAME * 3;
			// With zero speed the correction would not move the item, so it starts at 1.
			if (this.speed == 0f)
			{
				this.speed = 1f;
			}
		}
	}
	/// <summary>
	/// flip 1 gives dir -1; any other value gives 1.
	/// </summary>
	public void InitSpeedState(sbyte flip)
	{
		if (flip == 1)
		{
			this.dir = -1;
		}
		else
		{
			this.dir = 1;
		}
		this.UpdateSpeedState();
		this.objAniPlay.UpdateAnimationRecursively();
	}
	public void UpdateSpeedState()
	{
		// Non-pattern items keep their state unchanged.
		if (!this.bIsPatternObject())
		{
			return;
		}
		this.speedDir = 1;
		this.accel = 0.05f + 1f * ((float)UnityEngine.Random.Range(0, 100) / 100f);
		this.moveDir.Set(1f, 0f);
		BF2Math.v2Rotate(ref this.moveDir, (float)UnityEngine.Random.Range(0, 50));
		int num = UnityEngine.Random.Range(0, 2);
		// Random 0 or 1 picks the sign of the vertical component.
		this.moveDir.y *= ((num == 1) ? 1 : -1);
		this.moveDir.x *= (float)this.dir;
		float bottom = AquariumPlay.shared.GetCurrentAquariumEditorRect().bottom;
		// Past the bottom, the heading is forced to negative y; above the top, to positive y, so
		// the item turns back toward the rect.
		if (this.objAniPlay.GetPosition().y > (float)((int)bottom))
		{
			this.moveDir.y = -Mathf.Abs(this.moveDir.y);
		}
		else
		{
			if (this.objAniPlay.GetPosition().y < AquariumPlay.shared.GetCurrentAquariumEditorRect().top)
			{
				this.moveDir.y = Mathf.Abs(this.moveDir.y);
			}
		}
		Vector2 scale = this.objAniPlay.GetScale();
		// The sprite's x scale sign is the opposite of moveDir.x: a leftward heading gets positive
		// scale, a rightward one negative.
		if (this.moveDir.x < 0f)
		{
			this.objAniPlay.SetScale(Mathf.Abs(scale.x), scale.y);
		}
		else
		{
			this.objAniPlay.SetScale(-Mathf.Abs(scale.x), scale.y);
		}
	}
	private void ProcessPattern()
	{
		if (this.objAniPlay == null)
		{
			return;
		}
		// The item stays still while it is the one selected in the editor with its buttons shown.
		if (AquariumEditorUI.shared != null && AquariumEditorUI.shared.bIsActiveButtonsObj() && AquariumEditorUI.shared.ActiveAniPlay == this.objAniPlay)
		{
			return;
		}
		this.Check_AdjustOutItemObjectMove();
		SERect currentAquariumEditorRect = AquariumPlay.shared.GetCurrentAquariumEditorRect();
		float right = currentAquariumEditorRect.right;
		float bottom = currentAquariumEditorRect.bottom;
		Vector2 position = this.objAniPlay.GetPosition();
		if (position.y > bottom && this.moveDir.y < 0f)
		{
			this.speedDir = 1;
		}
		else
		{
			if (position.y < currentAquariumEditorRect.top && this.moveDir.y > 0f)
			{
				this.speedDir = -1;
			}
		}
		SERect sERect;
		this.objAniPlay.GetBoundaryRect(out sERect);
		sERect.MultplyMatrix(this.objAniPlay.aniMatrix);
		// Edges use the boundary width after aniMatrix, so scale is included. The moveDir.x checks
		// stop an item that is already heading away from an edge from turning again.
		if (position.x <= sERect.width / 2f && this.moveDir.x <= 0f)
		{
			this.dir = 1;
			this.UpdateSpeedState();
		}
		else
		{
			if (position.x >= right - sERect.width / 2f && this.moveDir.x >= 0f)
			{
				this.dir = -1;
				this.UpdateSpeedState();
			}
			else
			{
				// A correction move runs at constant speed and returns before the speed changes.
				if (this.moveAdjustCount > 0)
				{
					this.moveAdjustCount--;
					this.objAniPlay.SetPosition(this.objAniPlay.GetPosition().x + this.moveDir.x * this.speed, this.objAniPlay.GetPosition().y + this.moveDir.y * this.speed);
					return;
				}
				if (this.speedDir > 0)
				{
					// Speed climbs to a cap of 0.8+accel (e.g. accel 0.3 gives 1.1). At the cap
					// there is a 1-in-80 chance per tick to start slowing.
					this.speed += this.accel;
					if (this.speed > 0.8f + this.accel)
					{
						this.speed = 0.8f + this.accel;
						if (UnityEngine.Random.Range(0, 80) == 0)
						{
							this.speedDir = -1;
						}
					}
				}
				else
				{
					if (this.speedDir < 0)
					{
						// Speed drops by 0.05 per tick to a floor of 0.7. At the floor, a 1-in-60
						// chance per tick picks a new heading. UpdateSpeedState sets speedDir back
						// to 1, so the 0 lasts only until that call and acceleration restarts.
						this.speed -= 0.05f;
						if (this.speed < 0.7f)
						{
							this.speed = 0.7f;
							if (UnityEngine.Random.Range(0, 60) == 0)
							{
								this.speedDir = 0;
								this.UpdateSpeedState();
							}
						}
					}
				}
				this.objAniPlay.SetPosition(this.objAniPlay.GetPosition().x + this.moveDir.x * this.speed, this.objAniPlay.GetPosition().y + this.moveDir.y * this.speed);
			}
		}
	}
	/// <summary>
	/// Hit-tests against the animation's boundary rect, transformed around its own centre and
	/// padded on every side by AddItemArea. On a hit the item's current position goes to startPos;
	/// on a miss startPos is left unchanged.
	/// </summary>
	public bool IsTouchItem(Vector2 touchPos, ref Vector2 startPos)
	{
		SERect boundaryRect = this.objAniPlay.GetAnimation().boundaryRect;
		boundaryRect.MultplyMatrix_AquariumItemCollisionAreaOnly(this.objAniPlay.aniMatrix, boundaryRect.center);
		int addItemArea = AquariumEditorUI.shared.AddItemArea;
		boundaryRect.top -= (float)addItemArea;
		boundaryRect.left -= (float)addItemArea;
		boundaryRect.right += (float)addItemArea;
		boundaryRect.bottom += (float)addItemArea;
		bool flag = boundaryRect.PtInRect(touchPos);
		if (flag)
		{
			startPos = this.objAniPlay.GetPosition();
			return true;
		}
		return false;
	}
	public Vector2 GetItemPositionUI()
	{
		// Unity's overloaded equality treats a destroyed component as null, in which case
		// Vector2.zero is returned.
		if (this != null)
		{
			Vector2 position = this.objAniPlay.GetPosition();
			// Shifts x by 480 and y by -320, flips y, then scales by the screen rate. A position
			// of (0, 320) becomes (480, 0) before scaling.
			Vector2 result = new Vector2(position.x + 480f, (position.y - 320f) * -1f);
			result.Set(result.x * BF2Screen.ScreenRateWidth, result.y * BF2Screen.ScreenRateHeight);
			return result;
		}
		return Vector2.zero;
	}
	/// <summary>
	/// Keeps the saved sort order and the animation's manager layer in step.
	/// </summary>
	public void SetSortOrder(int sortOrder)
	{
		this.ItemInfo.sortOrder = sortOrder;
		this.objAniPlay.SetLayerInManager(sortOrder);
	}
	private void FixedUpdate()
	{
		if (!this.bIsPatternObject())
		{
			return;
		}
		this.ProcessPattern();
	}
}
