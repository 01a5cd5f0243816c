/*
 * Runs the timed casting minigame HUD, showing the score and the remaining time. AddPoint scores
 * each hit by tube size and may extend the clock. FixedUpdate waits for any pause and the
 * play-info popup, then steps the displayed score toward the real one, counts the clock down and
 * raises the BGM tempo in stages. When the clock reaches zero and the angler is standing, it ends
 * the minigame once. At that point it hides the casting controls, calls
 * GUIStageMinigameCastingResult.Show and moves the angler to MINIGAME_END.
 */
using UnityEngine;

public class GUIStageMinigameCasting : MonoBehaviour
{
	public static GUIStageMinigameCasting shared = null;
	
	private int point;
	/// <summary>
	/// The score as currently drawn. It moves toward point by 2 per fixed tick.
	/// </summary>
	private int aniPoint;
	
	/// <summary>
	/// The clock is shown as whole seconds, so 120.9 first reads as 2:00.
	/// </summary>
	private float fRemainTime = 120.9f;
	
	private bool bEnd;
	
	private PlayObjectPanel panel;
	
	private SETextMesh_Play textYourPoint;
	private SETextMesh_Play textPoint;
	private SETextMesh_Play textRemainingTime;
	private SETextMesh_Play textTime;
	
	/// <summary>
	/// 0 means the minigame BGM has not started yet. Steps 1, 2 and 3 mark the music start, 1.2
	/// pitch and 1.5 pitch, and each is applied only once.
	/// </summary>
	private int bgmStep = 0;
	
	private bool bFadeOut = false;
	
	protected internal enEFFECT_TUBE_SIZE lastAddPoint_TubeSize = enEFFECT_TUBE_SIZE.SMALL;
	
	void Awake()
	{
		shared = this;
		
		panel = PlayObjectPanel.CreatePanel(GUIStageCustum.shared);
		panel.name = "GUIStageMinigameCasting";
		
		textYourPoint = SETextMesh_Play.CreateTextMeshPlay(panel, 409040090);
		textYourPoint.SetCenterAlignment();
		textYourPoint.SetPosition(800, 150);
		
		textPoint = SETextMesh_Play.CreateTextMeshPlay(textYourPoint, 409040100);
		textPoint.SetCenterAlignment();
		textPoint.SetPosition(0,50);
		textPoint.textMesh.SetAppendFormatInTable(0, 0);
		
		textRemainingTime = SETextMesh_Play.CreateTextMeshPlay(panel, 409040070);
		textRemainingTime.SetCenterAlignment();
		textRemainingTime.SetPosition(800,250);
		
		textTime = SETextMesh_Play.CreateTextMeshPlay(textRemainingTime, 409040080);
		textTime.SetCenterAlignment();
		textTime.SetPosition(0,50);
		// The clock text is set up with two format arguments, minutes and seconds.
		textTime.textMesh.SetAppendFormatInTable(0, 5, 0);
		
		textYourPoint.gameObject.SetActive(false);
		textRemainingTime.gameObject.SetActive(false);
	}
	
	public int GetPoint()
	{
		return point;
	}
	
	/// <summary>
	/// A SMALL tube gives +60 and 7 extra seconds. BIG gives +20 and 4 seconds. Any other size
	/// gives -5 and no time. The bonus time is added only while time remains, so a finished clock
	/// stays at zero. The score never drops below 0: a score of 3 followed by a miss becomes 0.
	/// </summary>
	public void AddPoint(enEFFECT_TUBE_SIZE tubeSize)
	{
		lastAddPoint_TubeSize = tubeSize;
		
		if (tubeSize == enEFFECT_TUBE_SIZE.SMALL)
		{
			GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.MINIGAME_CASTING_GOOD, 60); //GOOD +60
			point += 60;
			
			if (fRemainTime > 0)
				fRemainTime += 7;
		}
		else if (tubeSize == enEFFECT_TUBE_SIZE.BIG)
		{
			GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.MINIGAME_CASTING_GOOD, 20); //GOOD +20
			point += 20;
			
			if (fRemainTime > 0)
				fRemainTime += 4;
		}
		else
		{
			GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.MINIGAME_CASTING_BAD, -5); // BAD -5
			point -= 5;
		}
		
		if (point < 0)
		{
			point = 0;
		}
	}
	
	/// <summary>
	/// FixedUpdate calls this every tick, so the activeSelf check makes the fade-in happen once.
	/// </summary>
	public void Show()
	{
		if (textYourPoint.gameObject.activeSelf == true)
			return;
		
		textYourPoint.gameObject.SetActive(true);
		textRemainingTime.gameObject.SetActive(true);
		
		PlayObjectTransitionColor.CreateTransitionFadeIn(textYourPoint,0.5f);
		PlayObjectTransitionColor.CreateTransitionFadeIn(textRemainingTime,0.5f);
	}
	
	public void Hide()
	{
		// Setting bFadeOut stops FixedUpdate from doing anything further: no score steps, no clock
		// and no end check.
		bFadeOut = true;
		PlayObjectTransitionColor.CreateTransitionFadeOut(textYourPoint,0.5f);
		PlayObjectTransitionColor.CreateTransitionFadeOut(textRemainingTime,0.5f);
	}
	
	void FixedUpdate()
	{
		// Nothing advances while the stage is paused or until the minigame play-info popup has
		// finished.
		if (BF2Stage.shared.GetCurrentMap().stageTransform.GetPauseCount() > 0)
			return;

		if (GUIPopupFishingPlayInfo_Minigame.shared.IsPlayInfoShowEnd() != true)
			return;
		
		if (bFadeOut == true)
			return;

		int aniPointOld = aniPoint;
		
		// Steps of 2 with clamping. For example, after a +60 hit the shown score climbs 2, 4, ...
		// 60 over 30 ticks. After a -5 from 60 it goes 58, 56, 55.
		if (aniPoint < point)
		{
			aniPoint += 2;
			if (aniPoint > point)
				aniPoint = point;
		}
		else if (aniPoint > point)
		{
			aniPoint -= 2;
			if (aniPoint < point)
				aniPoint = point;
		}
		
		if (aniPointOld != aniPoint)
		{
			textPoint.textMesh.SetAppendFormatInTable(0, aniPoint);
		}
		
		Show();
		
		fRemainTime -= Time.deltaTime;
		
		// Minutes and seconds are taken before clamping. For example, 65.4 shows as 1:05, and a
		// slightly negative value truncates to 0:00.
		int remainTime = (int)fRemainTime;
		int remainMinute = remainTime / 60;
		int remainSecond = remainTime % 60;
		
		// Clamping to exactly 0 lets the end check below use an equality test.
		if (fRemainTime <= 0)
			fRemainTime = 0;
		
		textTime.textMesh.SetAppendFormatInTable(0, remainMinute, remainSecond);

		// minigame end
		if (fRemainTime == 0 && bEnd == false && ProAngler.shared.state == enANGLER_ACTION_STATE.STAND)
		{
			bEnd = true;
			
			// disable casting target line
			StageCellTouch.shared.RemoveDelegate();

			// disable casting gauge
			GUICastingGauge.shared.Hide();
			GUICastingButton.shared.SetState(enCASTING_BUTTON_STATE.CAST_OUT);
			
			GUIStageMinigameCastingResult.shared.Show();
			
			EffectCastingTarget.shared.CastingTargetOff();
			
			PlayObjectTransitionColor.CreateTransitionFadeOut(panel,1f);
			
			ProAngler.shared.SetState(enANGLER_ACTION_STATE.MINIGAME_END);
		}
		
		// The BGM changes are checked from the widest window to the narrowest. Each one runs once,
		// guarded by bgmStep. The minigame track starts once the clock drops to 120 or below, the
		// pitch rises to 1.2 at 60 seconds and to 1.5 at 30 seconds.
		if (fRemainTime > 0)
		{
			if (fRemainTime <= 30)
			{
				if (bgmStep < 3)
				{
					BGMScript.shared.audio.pitch = 1.5f;
					bgmStep = 3;
				}
			}
			else if (fRemainTime <= 60)
			{
				if (bgmStep < 2)
				{
					BGMScript.shared.audio.pitch = 1.2f;
					bgmStep = 2;
				}
			}
			else if (fRemainTime <= 120)
			{
				if (bgmStep < 1)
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
