/*
 * Builds a speech bubble from one sprite sheet and lays it out around its text. The bubble has a
 * tail, four corners, a stretched middle, top and bottom strips and a text mesh, all under a
 * scale-clip panel inside an outer panel. Set must run first: it creates the sprites, measures the
 * tail and corner sizes, and stores the tail side and a 0..1 position rate. UpdateTRS then sizes
 * the body to the text and offsets it from the tail, which stays at the panel origin. ClipScale
 * derives the rate from the stored position, lays the bubble out again and shrinks the inner panel
 * to fit a clip width.
 */
using UnityEngine;

public class GUIGlobalSpeech
{
	private enGUI_GLOBAL_SPEECH_TYPE	speechType;

	// SPEECH BUBBLE
	private PlayObjectPanel		panel;
	private PlayObjectPanel		panelScaleClip;
	private SpritePlay			sprTail;
	private SpritePlay			sprMain;
	private SpritePlay[]	sprMainSub	= new SpritePlay[2];
	private SpritePlay[]	sprEdges	= new SpritePlay[4];
	protected internal SETextMesh_Play		textMeshPlay;

	protected internal enGUI_GLOBAL_SPEECH_POINT	tailPos	= enGUI_GLOBAL_SPEECH_POINT.BOTTOM_LEFT;

	Vector2 vPosition;
	/// <summary>
	/// Position of the tail along its side, from 0 to 1; it is clamped to that range in Set and
	/// ClipScale.
	/// </summary>
	float fTailPosRate;

	// SIZE
	Vector2	vEdgeSize;
	Vector2	vStickSize;
	/// <summary>
	/// Lower bound, in pixels, on the body size computed in UpdateTRS; the two-argument constructor
	/// replaces it.
	/// </summary>
	Vector2	vMainMinimumSize	= new Vector2(100.0f, 50.0f);
	/// <summary>
	/// Size of collision box 100 on the tail frame, used as the tail's footprint along the bubble
	/// side.
	/// </summary>
	Vector2	vStickerSize;


	public GUIGlobalSpeech()
	{
	}

	public GUIGlobalSpeech(float fMinWidth, float fMinHeight)
	{
		vMainMinimumSize.x	= fMinWidth;
		vMainMinimumSize.y	= fMinHeight;
	}
	public SETextMesh TextMeshPlay { get { return textMeshPlay.textMesh; } }

	public void SetPosition(Vector2 vPos)
	{
		vPosition			= vPos;
		panel.SetPosition(vPos);
	}

	public void Set(enGUI_GLOBAL_SPEECH_TYPE type,
		enGUI_GLOBAL_SPEECH_POINT tailPos_, float fTailPosRate_)
	{
		panel	= PlayObjectPanel.CreatePanel();
		panel.name	= "Speech";
		panelScaleClip	= PlayObjectPanel.CreatePanel(panel);
		panelScaleClip.name	= "ScaleClip";

		// Each type owns three consecutive frames: +0 corner, +1 body fill, +2 tail. For example,
		// type 1 uses frames 3, 4 and 5.
		sprTail	=	SpritePlay.CreateSpritePlay(panelScaleClip, BF2FilePath.EFFECT + "UI_BUBBLE_SPEECH.ISP", (int)type * 3 + 2);

		// SPEECH POINT
		if (tailPos_ == enGUI_GLOBAL_SPEECH_POINT.BOTTOM_RIGHT)
		{
			// BOTTOM_LEFT keeps the tail unflipped; every other point mirrors or rotates it from
			// that pose.
			sprTail.SetScale(-1.0f, 1.0f);
		}
		else if(tailPos_ == enGUI_GLOBAL_SPEECH_POINT.RIGHT_UP)
		{
			sprTail.SetTRS(Vector2.zero, 90.0f, new Vector2(1.0f, -1.0f));
		}
		else if(tailPos_ == enGUI_GLOBAL_SPEECH_POINT.RIGHT_DOWN)
		{
			sprTail.SetTRS(Vector2.zero, -90.0f, new Vector2(1.0f, 1.0f));
		}
		else if(tailPos_ == enGUI_GLOBAL_SPEECH_POINT.LEFT_UP)
		{
			sprTail.SetTRS(Vector2.zero, 90.0f, new Vector2(1.0f, 1.0f));
		}
		else if(tailPos_ == enGUI_GLOBAL_SPEECH_POINT.LEFT_DOWN)
		{
			sprTail.SetTRS(Vector2.zero, -90.0f, new Vector2(1.0f, -1.0f));
		}
		else if(tailPos_ == enGUI_GLOBAL_SPEECH_POINT.TOP_LEFT)
		{
			sprTail.SetScale(new Vector2(1.0f, -1.0f));
		}
		else if(tailPos_ == enGUI_GLOBAL_SPEECH_POINT.TOP_RIGHT)
		{
			sprTail.SetScale(new Vector2(-1.0f, -1.0f));
		}


		// TAIL SIZE
		sprTail.UpdateAniMatrix();
		SERect rcMain;
		// Measured after UpdateAniMatrix, so the rect reflects the flip or rotation applied above.
		// UpdateTRS uses the absolute sticker size.
		sprTail.GetBoundaryRect(out rcMain);
		SERect rcBoxPoint = sprTail.getCollisionBoxWithID(100, true).GetBoundaryRect();

		vStickerSize	= new Vector2(rcBoxPoint.width, rcBoxPoint.height);
		vStickSize	= new Vector2(rcMain.width, rcMain.height);

		// MAIN SIEZ
		for (int i = 0; i < 4; i++)
		{
			sprEdges[i]		= SpritePlay.CreateSpritePlay(panelScaleClip, BF2FilePath.EFFECT + "UI_BUBBLE_SPEECH.ISP", (int)type * 3 + 0);
		}

		// Corner 0 stays unflipped; the mirrors make 1, 2 and 3 fit the rightTop, rightBottom and
		// leftBottom slots used in UpdateTRS.
		sprEdges[1].SetScale( -1.0f,  1.0f);
		sprEdges[2].SetScale( -1.0f, -1.0f);
		sprEdges[3].SetScale(  1.0f, -1.0f);


		SERect rc;
		sprEdges[0].GetBoundaryRect(out rc);
		// One corner's size, taken from unflipped corner 0; it also sets the height of the top and
		// bottom bands.
		vEdgeSize		= new Vector2(rc.width, rc.height);

		sprMain			= SpritePlay.CreateSpritePlay(panelScaleClip, BF2FilePath.EFFECT + "UI_BUBBLE_SPEECH.ISP", (int)type * 3 + 1);
		// These two fills cover the top and bottom bands between the corners.
		sprMainSub[0]	= SpritePlay.CreateSpritePlay(panelScaleClip, BF2FilePath.EFFECT + "UI_BUBBLE_SPEECH.ISP", (int)type * 3 + 1);
		sprMainSub[1]	= SpritePlay.CreateSpritePlay(panelScaleClip, BF2FilePath.EFFECT + "UI_BUBBLE_SPEECH.ISP", (int)type * 3 + 1);

		// TEXT MESH
		textMeshPlay	= SETextMesh_Play.CreateTextMeshPlay(panelScaleClip, 0u);
		// UpdateTRS reads this anchor back to place the text.
		TextMeshPlay.SetAnchor(TextAnchor.LowerLeft);


		// etc
		this.tailPos	= tailPos_;
		this.fTailPosRate	= fTailPosRate_;

		if (fTailPosRate >= 1.0f) fTailPosRate = 1.0f;
		if (fTailPosRate < 0.0f) fTailPosRate = 0.0f;

		// The bubble stays hidden until a Show method or ClipScale activates it.
		panel.gameObject.SetActive(false);
	}

	public PlayObjectPanel GetPanel() { return panel; }
	public PlayObjectPanel GetPanelScaleClip() { return panelScaleClip; }

	public void UpdateTRS()
	{
		// The panel is active while laying out and is deactivated again at the end.
		panel.gameObject.SetActive(true);

		SERect rcText;
		textMeshPlay.GetBoundaryRect(out rcText, false);
		TextAnchor anchor	= textMeshPlay.textMesh.GetAnchor();

		///// MAIN
		Vector2	vRect = new Vector2(rcText.width + 25, rcText.height + 25);

		// Body size is the text size plus 25 px, floored at the minimum. For example, text of
		// 60x20 gives 85x45, which the default minimum raises to 100x50.
		if (vRect.x < vMainMinimumSize.x) vRect.x = vMainMinimumSize.x;
		if (vRect.y < vMainMinimumSize.y) vRect.y = vMainMinimumSize.y;

		Vector2 vMove = Vector2.zero;

		if (tailPos == enGUI_GLOBAL_SPEECH_POINT.BOTTOM_RIGHT
			|| tailPos == enGUI_GLOBAL_SPEECH_POINT.LEFT_DOWN
			|| tailPos == enGUI_GLOBAL_SPEECH_POINT.TOP_RIGHT
			|| tailPos == enGUI_GLOBAL_SPEECH_POINT.RIGHT_DOWN
			)
		{
			// For these mirrored points the rate is counted from the other end, so 0.2 becomes
			// 0.8.
			fTailPosRate		= 1.0f - fTailPosRate;
		}

		if (tailPos == enGUI_GLOBAL_SPEECH_POINT.BOTTOM_LEFT
			|| tailPos == enGUI_GLOBAL_SPEECH_POINT.BOTTOM_RIGHT
			|| tailPos == enGUI_GLOBAL_SPEECH_POINT.TOP_LEFT
			|| tailPos == enGUI_GLOBAL_SPEECH_POINT.TOP_RIGHT)
		{
			// vMove is the tail offset from the body centre. x runs from one corner plus the
			// sticker width at rate 0 to the far end at rate 1. For example, width 200, corner 10,
			// sticker 20 and rate 0.5 give 10+20+80-100 = 10.
			vMove.x		= vEdgeSize.x + Mathf.Abs(vStickerSize.x) + (vRect.x - Mathf.Abs(vStickerSize.x) - vEdgeSize.x * 2) * fTailPosRate - vRect.x / 2;
			vMove.y		= vRect.y / 2;
			if (tailPos == enGUI_GLOBAL_SPEECH_POINT.TOP_LEFT
				|| tailPos == enGUI_GLOBAL_SPEECH_POINT.TOP_RIGHT)
			{
				// Top tails sit above the centre, so y is negated.
				vMove.y = -vMove.y;
			}

			vMove.x		-= vStickSize.x;
			if (tailPos == enGUI_GLOBAL_SPEECH_POINT.BOTTOM_LEFT
				|| tailPos == enGUI_GLOBAL_SPEECH_POINT.BOTTOM_RIGHT)
			{
				vMove.y	+= vStickSize.y;
			}
			else
				vMove.y	-= vStickSize.y;

			if (tailPos == enGUI_GLOBAL_SPEECH_POINT.BOTTOM_RIGHT
				|| tailPos == enGUI_GLOBAL_SPEECH_POINT.TOP_RIGHT)
			{
				// Right-hand tails mirror the x offset about the centre.
				vMove.x = -vMove.x;
			}
		}
		else if(tailPos == enGUI_GLOBAL_SPEECH_POINT.RIGHT_UP
			|| tailPos == enGUI_GLOBAL_SPEECH_POINT.RIGHT_DOWN
			|| tailPos == enGUI_GLOBAL_SPEECH_POINT.LEFT_UP
			|| tailPos == enGUI_GLOBAL_SPEECH_POINT.LEFT_DOWN)
		{
			// Side tails use the same formula on the y axis; x is the half-width.
			vMove.x		= vRect.x / 2;
			vMove.y		= vEdgeSize.y + Mathf.Abs(vStickerSize.y) + (vRect.y - Mathf.Abs(vStickerSize.y) - vEdgeSize.y * 2) * fTailPosRate - vRect.y / 2;
			if (tailPos == enGUI_GLOBAL_SPEECH_POINT.LEFT_UP
				|| tailPos == enGUI_GLOBAL_SPEECH_POINT.LEFT_DOWN)
			{
				vMove.x = -vMove.x;
			}

			vMove.y		-= vStickSize.y;

			if (tailPos == enGUI_GLOBAL_SPEECH_POINT.RIGHT_UP
				|| tailPos == enGUI_GLOBAL_SPEECH_POINT.RIGHT_DOWN)
			{
				vMove.x	+= vStickSize.x;
			}
			else
				vMove.x	-= vStickSize.x;

			if (tailPos == enGUI_GLOBAL_SPEECH_POINT.RIGHT_DOWN
				|| tailPos == enGUI_GLOBAL_SPEECH_POINT.LEFT_DOWN)
			{
				vMove.y = -vMove.y;
			}
		}

		// Placing the body at the negated tail offset keeps the tail at the origin. y moves down
		// one corner height because the middle sprite covers only the band between the corners.
		Vector2 vMainMove	= -(vMove + vRect / 2);

		vMainMove.y			+= vEdgeSize.y;

		sprMain.SetPosition(vMainMove);
		Vector2 vMainScale	= vRect;
		// The middle sprite excludes the top and bottom bands, each one corner high.
		vMainScale.y		-= vEdgeSize.y * 2;
		sprMain.SetScalePixel(vMainScale);

		sprMain.UpdateAniMatrix();

		// EDGES
		SERect rcBoundaryRect;
		// This boundary gives the middle band's corners. The edge sprites are placed one corner
		// height beyond them.
		sprMain.GetBoundaryRect(out rcBoundaryRect, true);

		sprEdges[0].SetPosition(rcBoundaryRect.leftTop - new Vector2(0, vEdgeSize.y));
		sprEdges[1].SetPosition(rcBoundaryRect.rightTop - new Vector2(0, vEdgeSize.y));
		sprEdges[2].SetPosition(rcBoundaryRect.rightBottom + new Vector2(0, vEdgeSize.y));
		sprEdges[3].SetPosition(rcBoundaryRect.leftBottom + new Vector2(0, vEdgeSize.y));

		// MAIN
		sprMainSub[0].SetPosition(rcBoundaryRect.leftTop + new Vector2(vEdgeSize.x,-vEdgeSize.y));
		// Strip width is the body width minus two corners; its height is one corner.
		sprMainSub[0].SetScalePixel(new Vector2(vRect.x - vEdgeSize.x * 2, vEdgeSize.y));
		
		sprMainSub[1].SetPosition(rcBoundaryRect.leftBottom + new Vector2(vEdgeSize.x, 0));
		sprMainSub[1].SetScalePixel(new Vector2(vRect.x - vEdgeSize.x * 2, vEdgeSize.y));

		// TEXT
		float x = 0.5f, y = 0.5f;
		// Anchor factors shift the text by a fraction of its size. Anchors not listed keep 0.5,
		// 0.5.
		switch(anchor)
		{
		case TextAnchor.UpperLeft:		x = -0.5f;		y = -0.5f;	break;
		case TextAnchor.UpperCenter:	x = 0.0f;		y = -0.5f;	break;
		case TextAnchor.UpperRight:		x = 0.5f;		y = -0.5f;	break;
		case TextAnchor.MiddleLeft:		x = -0.5f;		y = 0.0f;	break;
		case TextAnchor.MiddleCenter:	x = 0.0f;		y = 0.0f;	break;
		case TextAnchor.MiddleRight:	x = 0.5f;		y = 0.0f;	break;
		case TextAnchor.LowerLeft:		x = -0.5f;		y = 0.5f;	break;
		case TextAnchor.LowerCenter:	x = 0.0f;		y = 0.5f;	break;
		case TextAnchor.LowerRight:		x = 0.5f;		y = 0.5f;	break;
		}

		// The text is centred on the body (-vMove), then offset for its anchor. With LowerLeft
		// from Set the factors are -0.5, 0.5.
		textMeshPlay.SetPosition(-vMove + new Vector2(rcText.width * x, rcText.height * y));

		panel.gameObject.SetActive(false);
	}

	/// <summary>
	/// End callback for Hide_ScaleDOWN; it deactivates the panel once the shrink finishes.
	/// </summary>
	public void PlayObjectTransitionEndDelegate_HIDE(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		panel.gameObject.SetActive(false);
	}

	public void Hide_ScaleDOWN(float fTime)
	{
		// Shrinks to zero; the callback then hides the panel.
		PlayObjectTransitionScale.CreateTransition
			(panel, new Vector2(0, 0), fTime, -1000, PlayObjectTransitionEndDelegate_HIDE);
	}

	public bool bIsON() { return panel.gameObject.activeSelf; }

	public void Show_ScaleUP(float fTime)
	{
		// Any transition still on the panel is removed before restarting from scale 0.
		PlayObjectTransitionManager.shared.Remove(panel);
		panel.gameObject.SetActive(true);
		panel.SetScale(0);
		panel.UpdateAnimationRecursively();
		PlayObjectTransitionScale.CreateTransition
			(panel, new Vector2(1, 1), fTime, -1000);
	}

	public void Show_FadeIn(float fTime)
	{
		PlayObjectTransitionManager.shared.Remove(panel);
		panel.gameObject.SetActive(true);
		PlayObjectTransitionColor.CreateTransitionFadeIn(panel, fTime, null);
		panel.UpdateAnimationRecursively();
	}

	public void ClipScale(SERect rcClip)
	{
		// The inner scale, outer scale and position are reset, and the stage transform is undone,
		// so the bubble is measured at its own size.
		panelScaleClip.SetScale(1.0f);

		Vector2 vScaleOrigin	= panel.GetScale();
		panel.SetScale(Vector2.one);

		panel.SetPosition(Vector2.zero);

		panel.localMatrix			= (BF2Stage.shared.GetCurrentMap().stageTransform.matAniMatrix_Inverse * panel.localMatrix);
		panel.UpdateAnimationRecursively();


		SERect rcMain;
		panel.GetBoundaryRect(out rcMain);
		Vector2 vPos	= panel.GetPosition();

		float fScale	= 1.0f;
		// The bubble only shrinks, never grows. For example, a clip 300 wide and a bubble 400 wide
		// give 0.75.
		if (rcClip.width < rcMain.width)
		{
			fScale	= rcClip.width / rcMain.width;
		}

		// The rate comes from the stored position within the clip. For example, left 0, width 400
		// and x 100 give 0.25.
		fTailPosRate	= (this.vPosition.x - rcClip.left) / rcClip.width;
		if (fTailPosRate >= 1.0f) fTailPosRate = 1.0f;
		if (fTailPosRate < 0.0f) fTailPosRate = 0.0f;

		UpdateTRS();

		// The outer scale and position are restored, and the shrink goes on the inner panel only.
		panel.SetScale(vScaleOrigin);
		panel.SetPosition(vPosition);
		panel.gameObject.SetActive(true);
		panelScaleClip.SetScale(fScale);
	}

	void Update()
	{
	}
}
