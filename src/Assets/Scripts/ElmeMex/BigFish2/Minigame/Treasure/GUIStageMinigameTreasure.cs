/*
 * Runs the treasure minigame HUD. Awake builds point and remaining-time texts that stay hidden
 * until the first FixedUpdate that gets past the pause, info-popup and fade-out checks calls Show.
 * Each such step moves the displayed points toward the real total by 6 and counts fRemainTime
 * down, shown as minutes and seconds. It also steps the music up as time falls to 180, 120 and 60
 * seconds. At zero it ends the round once: it removes cell touches, hides the casting and reel UI,
 * shows the treasure result, fades the panel, and puts ProAngler into its end state.
 */
using UnityEngine;

public class GUIStageMinigameTreasure : MonoBehaviour
{
	public static GUIStageMinigameTreasure shared = null;

	/// <summary>
	/// point is the real total; aniPoint is the value on screen, which catches up 6 per step.
	/// </summary>
	private int point = 0;
	private int aniPoint = 0;
	// 시간이 넘었는지.
	private bool bEnd = false;
	
	/// <summary>
	/// The extra 0.9 makes the clock start at 3:00, because 180.9 truncates to 180, which is 3
	/// minutes 0 seconds.
	/// </summary>
	internal float fRemainTime = 180.9f;
	
	private PlayObjectPanel	panel = null;
	private SETextMesh_Play textYourPoint = null;
	private SETextMesh_Play textPoint = null;
	private SETextMesh_Play textRemainingTime = null;
	private SETextMesh_Play textTime = null;
	
	/// <summary>
	/// 0 before the music starts, 1 once the clip plays, 2 at pitch 1.2 and 3 at pitch 1.5. It only
	/// rises.
	/// </summary>
	int bgmStep = 0;
	
	/// <summary>
	/// Set by Hide and never cleared, so once hidden the countdown stops.
	/// </summary>
	bool	bFadeOut = false;
	
	#region MonoBehaviour Methods
	// Use this for initialization
	void Awake ()
	{
		shared = this;
	
		// UI
		panel = PlayObjectPanel.CreatePanel(GUIStageCustum.shared);
		panel.name = "GUIStageMinigameTreasure";
		
		textYourPoint = SETextMesh_Play.CreateTextMeshPlay(panel, 409040090);
		textYourPoint.SetCenterAlignment();
		textYourPoint.SetPosition( 810f, 150f);
		
		// Created under textYourPoint, so showing or fading the parent covers this text too.
		textPoint = SETextMesh_Play.CreateTextMeshPlay(textYourPoint, 409040100);
		textPoint.SetCenterAlignment();
		textPoint.SetPosition( 0f, 50f);
		textPoint.textMesh.SetAppendFormatInTable(0, 0);
		
		textRemainingTime = SETextMesh_Play.CreateTextMeshPlay(panel, 409040070);
		textRemainingTime.SetCenterAlignment();
		textRemainingTime.SetPosition( 810f, 250f);
		
		textTime = SETextMesh_Play.CreateTextMeshPlay(textRemainingTime, 409040080);
		textTime.SetCenterAlignment();
		textTime.SetPosition( 0f, 50f);
		textTime.textMesh.SetAppendFormatInTable(0, 5, 0);
		
		// 안보이게.
		textYourPoint.gameObject.SetActive(false);
		textRemainingTime.gameObject.SetActive(false);
	}
	#endregion
	
	#region Point
	public int GetPoint() {
		return point;
	}
	
	public void AddPoint( enTREASURE_BOX_TYPE boxType)
	{		
		BF2TableElementData 		elementData = BF2Table.shared.GetElement_DATA(601000050);
		// The box type's integer value is the index into the element's data list, and that entry
		// must be a TableElementDataInt.
		TableElementDataInt			dataInt = elementData.datas[(int)boxType] as TableElementDataInt;
		point += dataInt.iValue;
	}
	#endregion
	
	#region show/hide
	public void Show() {
		// This guard makes the every-step call from FixedUpdate fade in only once.
		if( textYourPoint.gameObject.activeSelf)
		{
			return;
		}
		
		textYourPoint.gameObject.SetActive(true);
		textRemainingTime.gameObject.SetActive(true);
		
		PlayObjectTransitionColor.CreateTransitionFadeIn(textYourPoint, 0.5f, null);
		PlayObjectTransitionColor.CreateTransitionFadeIn(textRemainingTime, 0.5f, null);
	}

	public void Hide() {
	
		bFadeOut = true;
		
		PlayObjectTransitionColor.CreateTransitionFadeOut(textYourPoint, 0.5f, null);
		PlayObjectTransitionColor.CreateTransitionFadeOut(textRemainingTime, 0.5f, null);
	}
	#endregion
	
	void FixedUpdate ()
	{
		//하고있으면 리턴
		if( BF2Stage.shared.GetCurrentMap().stageTransform.GetPauseCount() > 0)
		{
			return;
		}
		// 표시 창이 나오고 있으면 리턴 
		if( !GUIPopupFishingPlayInfo_Minigame.shared.IsPlayInfoShowEnd())
		{
			return;
		}
		
		// 없어지고 있으면 리턴
		if( bFadeOut)
		{
			return;
		}
		
		// POINT
		int prev = aniPoint;
		if( aniPoint < point)
		{
			// For example, point 20 from 0 shows 6, 12, 18 and then clamps to 20.
			aniPoint += 6;
			if( aniPoint > point)
			{
				aniPoint = point;
			}
		}
		else if( aniPoint > point)
		{
			aniPoint -= 6;
			if( aniPoint < point)
			{
				aniPoint = point;
			}
		}
		if( prev != aniPoint)
		{
			textPoint.textMesh.SetAppendFormatInTable(0, aniPoint);
		}
			
		Show();
		
		fRemainTime -= Time.deltaTime;
		
		// Minutes and seconds come from truncated whole seconds; for example, 75.4 gives 75, which
		// is 1 minute 15 seconds.
		int	iMinute = (int)fRemainTime;
		int iSecond = iMinute % 60;
		iMinute /= 60;

		if( fRemainTime <= 0f)
		{
			// Clamping makes the exact zero test below hit, and bEnd stops it from repeating.
			fRemainTime = 0f;
		}
				
		textTime.textMesh.SetAppendFormatInTable( 0, iMinute, iSecond);
		
		if( fRemainTime == 0f && !bEnd)
		{
			bEnd = true;
			
			// 시간이 끝났기때문에
			StageCellTouch.shared.RemoveDelegate();
			
			GUICastingGauge.shared.Hide();
			GUICastingButton.shared.SetState(enCASTING_BUTTON_STATE.CAST_OUT);
			GUIFishingReel.shared.Hide();
			GUIStageMinigameTreasureResult.shared.Show();
			GUIStageMinigameTreasure_GetCount.shared.Hide();
			EffectCastingTarget.shared.CastingTargetOff();
			PlayObjectTransitionColor.CreateTransitionFadeOut(panel, 1f, null);
			
			// 캐릭터 마무리 입장
			ProAngler.shared.SetState( enANGLER_ACTION_STATE.MINIGAME_END);
		}
		
		// Checked from the lowest range up, and bgmStep only rises, so each music change happens
		// once; the clip starts when time drops to 180.
		if( fRemainTime > 0f)
		{
			if( fRemainTime <= 60f)
			{
				if( bgmStep < 3)
				{
					BGMScript.shared.audio.pitch = 1.5f;	
					bgmStep = 3;
				}
			}
			else if( fRemainTime <= 120f)
			{
				if( bgmStep < 2)
				{
					BGMScript.shared.audio.pitch = 1.2f;	
					bgmStep = 2;
				}
			}
			else if( fRemainTime <= 180f)
			{
				if( bgmStep < 1)
				{
					BGMScript.shared.audio.clip = Resources.Load("Sound/BGM/MINIGAME01") as AudioClip;	
					BGMScript.shared.audio.Play();
					
					bgmStep = 1;
				}
			}
		}
	}
	
	void OnDestroy()
	{
		shared = null;	
	}
}
