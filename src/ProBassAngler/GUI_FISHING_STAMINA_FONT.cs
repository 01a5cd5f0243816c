/*
 * Shows a floating stamina up/down indicator: an animation with a text mesh attached that shows
 * the size of the change. The public ShowFont(float) picks STAMINA_UP for positive values and
 * STAMINA_DOWN otherwise. The private overload stores the request in fontData before anything
 * else. When the gauge is hidden, the request stays pending and FixedUpdate replays it once
 * IsGaugeShow returns true. A fontAni of MAX means nothing is pending. PlayEndDelegate hides both
 * objects when the animation finishes.
 */
using UnityEngine;

public class GUIFishingStaminaFont : MonoBehaviour
{
	/// <summary>
	/// Singleton reference, set in Awake and cleared in OnDestroy.
	/// </summary>
	public static GUIFishingStaminaFont shared = null;
	
	
	//=========================================================================
	// [변수 - 멤버]
	//=========================================================================
	// 폰트 - 데미지, 컴보, 스태미너, 스트레스, + - < > 1 2 3 4 5 6 7 8 9
	AnimationPlay aniFont = null;
	// 폰트
	SETextMesh_Play textPlay = null;
	// 폰트 데이터
	stGUI_FISHING_FONT_DATA fontData;
	
	//=========================================================================
    // [함수 - Unity]
    //=========================================================================

	// Awake는 최초 프로레임에서 Update가 호출되기 전에 호출된다
	void Awake()
	{
		shared = this;
		
		// 폰트
		aniFont = AnimationPlay.CreateAnimationPlay(
		GUIStageCustum.shared,
			BF2FilePath.EFFECT + "FISH_JUMP_FONT.ANI", (int)enGUI_FISHING_LAYER_INDEX.LAYER_EFFECT);
        // Hidden until ShowFont activates it.
        aniFont.gameObject.SetActive(false);
		aniFont.SetPosition(BF2Screen.center);
		aniFont.playEndDelegate = PlayEndDelegate;

		
		textPlay = SETextMesh_Play.CreateTextMeshPlay(aniFont, 0);
		textPlay.gameObject.SetActive(false);
		// Left alignment with a middle-left anchor makes the text grow rightward from the x
		// position ShowFont sets.
		textPlay.textMesh.SetAlignment(TextAlignment.Left);
		textPlay.textMesh.SetAnchor(TextAnchor.MiddleLeft);

        // MAX marks that no request is pending.
        fontData.fontAni = enGUI_FISHING_FONT_ANI.MAX;
	}

    //=========================================================================
    // [함수 - 멤버]
    //=========================================================================

    // 플레이가 끝난 직후 호출되는 delegate
    public void PlayEndDelegate(PlayObjectBase obj)
    {
        // Hides the animation that ended, together with its text.
        obj.gameObject.SetActive(false);
        textPlay.gameObject.SetActive(false);
    }

	//=========================================================================
    // [함수 - Unity]
    //=========================================================================
    
	// FixedUpdate는 매 프레임마다 호출된다
	void FixedUpdate()
	{
		// A pending request is replayed only while the gauge is shown.
		if (GUIFishingGaugeBase.IsGaugeShow() == true)
		{
			// 스태미너 증가 또는 감소
			if (fontData.fontAni != enGUI_FISHING_FONT_ANI.MAX)
			{
				ShowFont(fontData);
			}
		}
	}
    
    //=========================================================================
    // [함수 - 멤버]
    //=========================================================================
    
    // 스태미너의 상승하강 표시
    public void ShowFont(float fValue)
    {
        // Zero counts as a decrease.
        enGUI_FISHING_FONT_ANI aniFont = enGUI_FISHING_FONT_ANI.STAMINA_DOWN;

        if (fValue > 0.0f)
        {
            aniFont = enGUI_FISHING_FONT_ANI.STAMINA_UP;
        }

        if ((int)aniFont < 0 ||
            (int)aniFont >= 1000000)
        {
            return;
        }

        ShowFont(new stGUI_FISHING_FONT_DATA(aniFont, 0u, fValue, false));
    }

    // 스태미너 상승하강 폰트
    void ShowFont(stGUI_FISHING_FONT_DATA fontData_)
	{
		// Stored before the gauge check, so that a request made while the gauge is hidden survives
		// for FixedUpdate.
		fontData = fontData_;

		// 데이터는 무시
		if (GUIFishingGaugeBase.IsGaugeShow() == false)
		{
			return;
		}
		
		aniFont.gameObject.SetActive(true);
		// The enum value doubles as the animation index.
		aniFont.SetAnimation((int)fontData.fontAni);
		aniFont.bEndAnimation = false;
        aniFont.SetMaxLoopCnt(1);
		aniFont.SetPosition(170.0f, 85.0f);
        aniFont.SetScalePixelByWidth(100.0f);
        aniFont.UpdateAnimationRecursively();

        // A value of 0 plays the animation with no text.
        if (fontData.fValue != 0.0f)
		{
			if (fontData.fValue > 0)
			{
				if (fontData.fontAni == enGUI_FISHING_FONT_ANI.STAMINA_UP)
				{
				    textPlay.textMesh.SetTable(402040180u);
				}

				textPlay.textMesh.SetAppendFormatInTable(0, fontData.fValue);
			}
			else if (fontData.fValue < 0)
			{
                if (fontData.fontAni == enGUI_FISHING_FONT_ANI.STAMINA_DOWN)
				{
				    textPlay.textMesh.SetTable(402040190u);
				}

				// The magnitude is shown, so -12.5 appears as 12.5 under the decrease table.
				textPlay.textMesh.SetAppendFormatInTable(0, Mathf.Abs(fontData.fValue));
			}

			textPlay.gameObject.SetActive(true);
			// The text is detached and reinserted as the last child of track 0's object, so it
			// follows the animation.
			textPlay.Detach();
			aniFont.GetAniTrackPlayObjectBase(0).playObjectManager.InsertToLast(textPlay);
            	
			// 트래킹 때문에 박스는 여기서 잡아줌
			SERect rect;
			aniFont.GetBoundaryRect(out rect, true);

			// The text sits right of the animation's bounds; for example, a rect width of 200 puts
			// it at x = 180.
			textPlay.SetPosition(rect.width / 2.0f + 80.0f, 0.0f);
		}

        // Clearing the request stops FixedUpdate from replaying it. A hidden gauge returns before
        // this line, so the request stays pending.
        fontData.fontAni = enGUI_FISHING_FONT_ANI.MAX;
    }

    //=========================================================================
    // [함수 - Unity]
    //=========================================================================
    
    // 소멸되면서 호출
    void OnDestroy()
	{
	    shared = null;
	}
}
