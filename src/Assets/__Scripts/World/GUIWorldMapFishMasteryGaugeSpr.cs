/*
 * Draws a mastery progress bar from two copies of the same sprite frame: frame 2 for ADEPT
 * mastery, otherwise frame 1. Set measures the fill area from collision box 100, then clips one
 * copy to show the filled part. It shifts the second copy left and clips it to show the cap right
 * after the fill.
 */
using UnityEngine;

public class GUIWorldMapFishMasteryGaugeSpr : SpritePlay
{
	protected SpritePlay		sprGauge		= null;
	protected SpritePlay		sprGaugeCap		= null;
	private SERect				rcMiddle;

	protected override void Awake()
	{
		base.Awake();
	}

	public void Set( UserFishCatchInfo catchInfo )
	{
		enFISH_MASTERY mastery = catchInfo.GetMastery();
		int fishMasteryNumber = 1;
		if( mastery == enFISH_MASTERY.ADEPT )
			fishMasteryNumber = 2;

		sprGauge = SpritePlay.CreateSpritePlay( this, BF2FilePath.HUD+"UI_INGAME_FISH_MASTERY.ISP", fishMasteryNumber );
		// Shifting by half the sprite size puts the box in the same pixel space that ClipRectPixel
		// uses.
		rcMiddle = sprGauge.getCollisionBoxWithID( 100, false ).GetBoundaryRect();
		rcMiddle.Translate( sprGauge.GetCurrSprWidth() / 2, sprGauge.GetCurrSprHeight() / 2 );
		sprGauge.ClipRectPixel( 0, 0, 0, 0 );

		sprGaugeCap = SpritePlay.CreateSpritePlay( this, BF2FilePath.HUD+"UI_INGAME_FISH_MASTERY.ISP", fishMasteryNumber );
		sprGaugeCap.ClipRectPixel( 0, 0, 0, 0 );

		// 경험치 비율...
		float fRatioExp = catchInfo.GetRatioExpForNextGrade();

		// 경험치 Bar
		float fMiddleWidth = rcMiddle.width * fRatioExp;
		float fCapWidth = rcMiddle.width * ( 1.0f - fRatioExp );
		
		// With width 100 and ratio 0.3, this shows pixels 0 to left+30.
		sprGauge.ClipRectPixel( 0, rcMiddle.left + fMiddleWidth, 0, sprGauge.GetCurrSprHeight() );
		
		Vector2 pos = sprGauge.GetPosition();
		// Shifting by the unfilled width (70 in the example) puts the part right of the bar at
		// left+30, so the cap touches the fill.
		pos.x -= fCapWidth;
		sprGaugeCap.SetPosition( pos );
		sprGaugeCap.ClipRectPixel( rcMiddle.right, sprGaugeCap.GetCurrSprWidth(), 0, sprGauge.GetCurrSprHeight() );
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
