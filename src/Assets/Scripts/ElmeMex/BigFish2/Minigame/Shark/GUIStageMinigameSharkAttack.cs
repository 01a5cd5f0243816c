/*
 * Runs the shark-attack minigame HUD. Awake builds a hidden panel with point, coin and
 * elapsed-time texts, an item icon and an effect animation, and registers a touch handler under
 * key 222, which OnDestroy removes. Other code feeds the HUD through AddPoint, AddCoin and
 * GetItem. Show fades the panel in, and only when that fade ends does bFadeIn let FixedUpdate
 * count time; the same moment starts the star effect and the music. Touch and timer both stop
 * while the stage is paused, while the info popup is still showing, or after Hide. The static
 * shared field lets the result screen read point, coin and fTime.
 */
using UnityEngine;
using ElmeMex.Game.BigFish2;

public class GUIStageMinigameSharkAttack : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it points at the last instance to wake.
	/// </summary>
	public static GUIStageMinigameSharkAttack shared = null;

	/// <summary>
	/// Elapsed seconds, advanced only by FixedUpdate after the fade-in. fPrevTime keeps the
	/// previous step's value so that each time threshold is crossed exactly once.
	/// </summary>
	public float fTime = 0f;
	public float fPrevTime = 0f;

	/// <summary>
	/// Running score, changed only by AddPoint and read through GetPoint.
	/// </summary>
	private int point = 0;
	public int coin = 0;
	private PlayObjectPanel	panel = null;
	private SETextMesh_Play textPoint = null;
	private SETextMesh_Play textCoin = null;
	private SETextMesh_Play textTime = null;
	
	private AnimationPlay	aniItem = null;
	public AnimationPlay	aniALEffect = null;

	private int bgmStep = 0;

	/// <summary>
	/// bFadeOut is set by Hide and cleared by Show, and while it is set input and timer are
	/// ignored. bFadeIn is set when a fade-in ends and is never cleared here.
	/// </summary>
	bool bFadeOut = false;
	bool bFadeIn = false;

	#region MonoBehaviour Methods
	// Use this for initialization
	void Awake ()
	{
		shared = this;
	
		// UI
		panel = PlayObjectPanel.CreatePanel(GUIStageCustum.shared);
		// The panel stays inactive until Show turns it on.
		panel.gameObject.SetActive(false);	
		panel.name = "GUIStageMinigameSharkAttack";
		
		// Num
		textPoint = SETextMesh_Play.CreateTextMeshPlay(panel, 409040450);
		textPoint.SetCenterAlignment();
		textPoint.SetPosition( 215f, 65f);
		textPoint.textMesh.SetAppendFormatInTable(0,0);
		
		textCoin = SETextMesh_Play.CreateTextMeshPlay(panel, 409040460);
		textCoin.SetLeftCenterAlignment();
		textCoin.SetPosition( 680f, 50f);
		textCoin.textMesh.SetAppendFormatInTable(0,0);

		textTime = SETextMesh_Play.CreateTextMeshPlay(panel, 409040470);
		textTime.SetLeftCenterAlignment();
		textTime.SetPosition( 680f, 90f);
		textTime.textMesh.SetAppendFormatInTable(0,0);
		
		// Item
		aniItem = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.MINIGAME+"MINI_SHARK_AL_ICON.ANI", 0);
		aniItem.SetPosition(920f, 320f);
		// Hidden until GetItem reveals it.
		aniItem.gameObject.SetActive(false);
		
		// AL Effect
		aniALEffect = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.MINIGAME+"MINI_SHARK_AL.ANI", 0);
		aniALEffect.gameObject.SetActive(false);
		aniALEffect.SetPosition(480f, 320f);
		// When the effect finishes it hides itself, and its custom events drive the stage effects.
		aniALEffect.playEndDelegate = PlayEndDelegate_ALEffect ;
		aniALEffect.eventOccurDelegate = EventOccurDelegate_ALEffect;
	
		// Using the same key lets OnDestroy remove exactly this handler.
		InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, 222);
	}
	#endregion
	
	#region Callback
	/// <summary>
	/// Returns true only for a tap inside the visible item icon. Each guard before that returns
	/// false, so the icon can't be used while paused, while the popup shows, after Hide, or once
	/// SharkAngler stamina is at zero or below.
	/// </summary>
	public bool TouchBegin( Vector2 vLTPos, BF2Touch touch)
	{
		//하고있으면 리턴
		if( BF2Stage.shared.GetCurrentMap().stageTransform.GetPauseCount() > 0)
		{
			return false;
		}
		// 표시 창이 나오고 있으면 리턴 
		if( !GUIPopupFishingPlayInfo_Minigame.shared.IsPlayInfoShowEnd())
		{
			return false;
		}
		// 없어지고 있으면 리턴
		if( bFadeOut)
		{
			return false;
		}
				
		if( SharkAngler.shared.fStamina <= 0f)
		{
			return false;
		}
	
		if( aniItem.gameObject.activeSelf)
		{
			if( aniItem.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
			{
				// The icon is used up: it is hidden and the effect restarts at animation 0 for one
				// loop.
				aniItem.gameObject.SetActive(false);
				BF2Sound.PlayButtonPush();
				
				aniALEffect.gameObject.SetActive(true);
				aniALEffect.SetAnimation(0);
				aniALEffect.bEndAnimation = false;
				aniALEffect.SetMaxLoopCnt(1);
				
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Custom data 1 sets a wave effect and alert of 10 and vibrates the stage. Custom data 2 sets
	/// both back to 0 and calls DoAllStar. Other event types and values do nothing.
	/// </summary>
	void EventOccurDelegate_ALEffect( PlayObjectBase obj, AnimationEventBase eventBase)
	{
		if( eventBase.GetEventType() == enANI_EVENT_TYPE.CUSTUM)
		{
			if( (eventBase as AnimationEventCustum).custumData1 == 1)
			{
				StageManager.shared.SetWaveEffect( 10f);
				StageManager.shared.SetfAlertTime( 10f, true);
				StageVibrate.shared.Vibrate(1f);
			}
			else if( (eventBase as AnimationEventCustum).custumData1 == 2)
			{
				StageManager.shared.SetWaveEffect( 0f);
				StageManager.shared.SetfAlertTime( 0f, true);
				EffectMinigameShark.shared.DoAllStar();
			}
		}
	}
	
	void PlayEndDelegate_ALEffect( PlayObjectBase obj)
	{
		obj.gameObject.SetActive(false);
	}
	#endregion
	
	#region ItemGain
	/// <summary>
	/// Plays animation 2 once, and the end delegate then switches to animation 1. The icon stays
	/// active until a tap in TouchBegin uses it.
	/// </summary>
	public void GetItem()
	{
		aniItem.gameObject.SetActive(true);
		aniItem.SetAnimation(2);
		aniItem.bEndAnimation = false;
		aniItem.SetMaxLoopCnt(1);
		aniItem.playEndDelegate = PlayEndDelegate_GainAniEnd;
	}
	
	void PlayEndDelegate_GainAniEnd( PlayObjectBase obj)
	{
		// Only the end of animation 2 switches, so later end callbacks from animation 1 leave it
		// unchanged.
		if(aniItem.CurrAniIdx == 2)
		{
			aniItem.SetAnimation(1);
			aniItem.bEndAnimation = false;
			aniItem.SetMaxLoopCnt(0);
		}
	}
	#endregion
	
	#region Point
	public int GetPoint() {
		return point;
	}
	
	public void AddCoin( int coin_)
	{
		// Unlike AddPoint, coins are added even when stamina is zero.
		coin += coin_;
		textCoin.textMesh.SetAppendFormatInTable(0, coin);
	}
	
	/// <summary>
	/// Small adds 3, medium 5 and big 10; for example, small then big gives 13. Other types add
	/// nothing but still refresh the text, and nothing changes once stamina is zero or below.
	/// </summary>
	public void AddPoint(enSHARK_TYPE sharkType)
	{		
		if( SharkAngler.shared.fStamina <= 0f)
		{
			return;
		}
		// 소형 상어 3점
		// 중형 상어 5점
		// 대형 상어 10점
		if( sharkType == enSHARK_TYPE.SMALL)
		{
			point += 3;
		}
		else if( sharkType == enSHARK_TYPE.MEDIUM)
		{
			point += 5;
		}
		else if( sharkType == enSHARK_TYPE.BIG)
		{
			point += 10;
		}
		textPoint.textMesh.SetAppendFormatInTable(0, point);
	}
	#endregion
	
	#region SHARK ATTACK Show/Hide
	public void Show()
	{
		// Returning while the panel is visible stops a repeated call from starting a second fade,
		// which would restart the music again.
		if( panel.gameObject.activeSelf)
		{
			return;
		}

		bFadeOut = false;
		panel.gameObject.SetActive(true);
		PlayObjectTransitionColor.CreateTransitionFadeIn(panel, 0.5f, PlayObjectTransitionEndDelegate_FadeIn);
	}

	public void Hide()
	{
		bFadeOut = true;
		panel.gameObject.SetActive(false);
		PlayObjectTransitionColor.CreateTransitionFadeOut(panel, 0.5f, PlayObjectTransitionEndDelegate_FadeOut);
		
		// 별 연출 제거
		EffectMinigameShark.shared.SharkAttackEnd();
	}
	
	void PlayObjectTransitionEndDelegate_FadeIn( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		// Opens the FixedUpdate timer gate.
		bFadeIn = true;
		// 별 연출 추가
		EffectMinigameShark.shared.SharkAttackStart();
		
		// BGM 
		BGMScript.shared.audio.clip = Resources.Load("Sound/BGM/MINIGAME01") as AudioClip;
		// The music restarts from the start each time a fade-in finishes.
		BGMScript.shared.audio.Play();
	}
	
	void PlayObjectTransitionEndDelegate_FadeOut( enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		panel.gameObject.SetActive(false);
	}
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
	
		
		// Time only advances after the first fade-in has finished.
		if( bFadeIn)
		{
			fPrevTime = fTime;
			fTime += Time.deltaTime;

			// Plays the GUI cue as 20, 40, 60, 100 and 130 seconds are crossed. For example, 19.98
			// to 20.00 fires, and the next step, 20.00 to 20.02, does not.
			if(
				(fPrevTime < 20f && fTime >= 20f) ||
				(fPrevTime < 40f && fTime >= 40f) ||
				(fPrevTime < 60f && fTime >= 60f) ||
				(fPrevTime < 100f && fTime >= 100f) ||
				(fPrevTime < 130f && fTime >= 130f)
			)
			{
				SESoundManager.shared.PlayClip( enSoundType.GUI, 14);
			}
			
			// 130초된 시점 
			if( fPrevTime < 130f && fTime >= 130f)
			{
				// 기포도 같이 
				EffectSpecial.shared.ShowBurning();
				SESoundManager.shared.PlayClip( enSoundType.OBJECT, 6);
			}
	
			// Shown as truncated whole seconds, so 59.9 shows 59.
			textTime.textMesh.SetAppendFormatInTable( 0, (int)fTime);
		}
	}
	
	void OnDestroy()
	{
		shared = null;	
		InputControl.shared.DEL_DelegateMethod(222);
	}
	#endregion
}
