/*
 * Drives a one-off creature that tries to steal the lure. Create spawns a GameObject whose Awake
 * builds a hidden animation on layer C, choosing its start clip by whether the lure is above or
 * below screen centre. After three seconds it is shown (COME), and when its start clip ends it
 * switches to SWIM and homes in on the lure. Touching the lure while the fish is not head-shaking
 * moves it to STEALING. OUT, STEALING_FAIL and STEALING_SUCCESS are not set within this class; the
 * clips they start end in Hide, which destroys the animation and the object.
 */
using UnityEngine;

public class StageSytatiaSteal : MonoBehaviour 
{
	public static StageSytatiaSteal shared = null;

	/// <summary>
	/// A single animation is reused for every state by switching its clip index.
	/// </summary>
	AnimationPlay sytatia = null;
	public enSYTATIA_STEAL_STATE state = enSYTATIA_STEAL_STATE.IDLE;
	
	public static void Create()
	{
		GameObject go = new GameObject("StageSytatiaSteal");
		go.AddComponent<StageSytatiaSteal>();
	}

	void Hide()
	{
		sytatia.Destroy();
		// Destroying the object triggers OnDestroy, which sets shared back to null.
		DestroyImmediate(shared.gameObject);
	}

	void Awake()
	{
		shared = this;
		
        BF2Stage_Map_Layer backLayer = BF2Stage.shared.GetCurrentMap().GetStageMapLayer(BF2STAGE_LAYER.C);
        // When the lure is below centre this uses clip 37 and later swim clip 39; otherwise it
        // uses 34 and 36.
        if (WellMadeFishingGut.shared.vLure.y < BF2Screen.center.y)
        {
            sytatia = AnimationPlay.CreateAnimationPlay(backLayer.stageTransform, BF2FilePath.MINIGAME + "MINI_SYTATIA.ANI", 37); 
        }
        else
        {
            sytatia = AnimationPlay.CreateAnimationPlay(backLayer.stageTransform, BF2FilePath.MINIGAME + "MINI_SYTATIA.ANI", 34);
        }
        sytatia.bEndAnimation = false;
        sytatia.SetMaxLoopCnt(1);
        sytatia.SetPosition(BF2Screen.center);
        sytatia.gameObject.SetActive(false);        
        // Clip-end callbacks drive two transitions: from the start clip to SWIM, and from the exit
        // clips to Hide.
        sytatia.playEndDelegate = new PlayEndDelegate(this.PlayEndDelegate);
        
        // state already starts at IDLE, so this call returns immediately and changes nothing.
        SetState(enSYTATIA_STEAL_STATE.IDLE);
	}

	public void PlayEndDelegate(PlayObjectBase obj)
	{
		if (sytatia.CurrAniIdx == 34 || sytatia.CurrAniIdx == 37)
		{
			SetState(enSYTATIA_STEAL_STATE.SWIM);
		}
		// Clips 35, 38, 40 and 33 are the ones set by OUT, STEALING_FAIL and STEALING_SUCCESS, and
		// their end removes the creature.
		if (sytatia.CurrAniIdx == 35 || sytatia.CurrAniIdx == 38 || sytatia.CurrAniIdx == 40 || sytatia.CurrAniIdx == 33)
		{
			Hide();
        }
	}
	
	float fStayIdleTime = 3;

	void FixedUpdate()
	{
		Vector2 vCastingPower = CELL_CASTING_POWER.GetCastingPower(sytatia.GetPosition());
		// Scale follows the casting-power y value: y 0 gives 1.0, y 0.25 gives 0.75 and y 0.5
		// gives 0.5.
		float f = 1 - vCastingPower.y * 2;
		float scale = 0.5f + f * 0.5f;
		sytatia.SetScale(scale);
		
		// The idle timer fires only once; after it passes zero this block is skipped.
		if (fStayIdleTime > 0)
		{
			fStayIdleTime -= Time.deltaTime;
			if (fStayIdleTime <= 0)
			{
				SetState(enSYTATIA_STEAL_STATE.COME);
			}
		}
		
		if (state == enSYTATIA_STEAL_STATE.SWIM)
		{
			// Moves a fixed 0.6 units per fixed step toward the lure, whatever the distance.
			sytatia.SetPosition(sytatia.GetPosition() + (WellMadeFishingGut.shared.vLure - sytatia.GetPosition()).normalized*0.6f);
			
			int dir = 0;
			if (WellMadeFishingGut.shared.vLure.y < BF2Screen.center.y)
			{
				dir = 39;
			}
			else
			{
				dir = 36;
			}
			// The clip is switched only when it differs, so the swim clip is not restarted on
			// every step. Unlike the single-play clips, it gets a loop count of 0.
			if (sytatia.CurrAniIdx != dir)
			{
				sytatia.SetAnimation(dir);
				sytatia.bEndAnimation = false;
				sytatia.SetMaxLoopCnt(0);
			}

			if (SmartFish.shared.state != enSMART_FISH_ACTION_STATE.HEAD_SHAKE)
			{
                BF2Stage_Map_Layer backLayer = BF2Stage.shared.GetCurrentMap().GetStageMapLayer(BF2STAGE_LAYER.C);
                // The lure position is transformed into layer C's space before the bounds test,
                // because the animation is placed on that layer.
                Vector2 vLurePos = backLayer.stageTransform.aniMatrix.MultiplyVector2(WellMadeFishingGut.shared.vLure);
                   
                if (sytatia.checkBoundaryRectWithPoint(vLurePos))
                {
                    SetState(enSYTATIA_STEAL_STATE.STEALING);
                    sytatia.gameObject.SetActive(false);
                }
			}
		}
	}

	public void SetState(enSYTATIA_STEAL_STATE state_)
	{
        // Calls that repeat the current state do nothing, so each state's setup runs once per
        // change.
        if (state == state_)
            return;
		state = state_;

		switch(state)
		{
		case enSYTATIA_STEAL_STATE.SWIM:
			ProAngler.shared.aniExclamation.gameObject.SetActive(true);
			ProAngler.shared.aniExclamation.bEndAnimation = false;
			// Setting the current clip again restarts the exclamation from its start.
			ProAngler.shared.aniExclamation.SetAnimation(ProAngler.shared.aniExclamation.CurrAniIdx);
			ProAngler.shared.aniExclamation.SetMaxLoopCnt(1);
			if (ProAssistant.shared != null)
			{
				ProAssistant.shared.aniExclamation.gameObject.SetActive(true);
				ProAssistant.shared.aniExclamation.bEndAnimation = false;
				ProAssistant.shared.aniExclamation.SetAnimation(ProAssistant.shared.aniExclamation.CurrAniIdx);
				ProAssistant.shared.aniExclamation.SetMaxLoopCnt(1);
				ProAssistant.HideSpeech();
				// The speech line depends on which assistant is active.
				if (StageManager.shared.assistant == enASSISTANT.AL)
				{
					ProAssistant.Speech(407500040);
				}
				else
				{
					ProAssistant.Speech(407500041);
				}
			}
			break;
		case enSYTATIA_STEAL_STATE.STEALING:
			WellMadeFishingGut.shared.AddTension(0.3f);
			sytatia.gameObject.SetActive(false);
			SESoundManager.shared.PlayClip(enSoundType.NPC,30);
			break;
		case enSYTATIA_STEAL_STATE.COME:

			sytatia.gameObject.SetActive(true);
			break;
		case enSYTATIA_STEAL_STATE.OUT:
			sytatia.gameObject.SetActive(true);

			// The exit clip matches the side: 35 after clip 36 or 34, otherwise 38.
			if (sytatia.CurrAniIdx == 36 || sytatia.CurrAniIdx == 34)
			{
				sytatia.SetAnimation(35);
			}
			else
			{
				sytatia.SetAnimation(38);
			}
			sytatia.bEndAnimation = false;
			sytatia.SetMaxLoopCnt(1);
			
			if (GUIStageSinglePoint.shared != null)
			{
				GUIStageSinglePoint.shared.CreateBigBonusEffect(PlaySinglePointInfo.shared.sytatiaOut_Bonus,sytatia.GetWorldPosition());
			}
			break;

		case enSYTATIA_STEAL_STATE.STEALING_FAIL:
            // Disabling the component stops FixedUpdate, so its scaling and movement no longer
            // override the position and clip set here.
            this.enabled = false;
            sytatia.SetActiavteWithDelay(0.03f);
            sytatia.SetPosition(WellMadeFishingGut.shared.vLure);
			Vector2 scale = sytatia.GetScale();
            // Taking absolute values clears any negative scale before clip 40 plays.
            sytatia.SetScale(Mathf.Abs(scale.x),Mathf.Abs(scale.y));
            sytatia.SetAnimation(40);
            sytatia.UpdateAnimationRecursively();
			sytatia.bEndAnimation = false;
			sytatia.SetMaxLoopCnt(1);
			if (GUIStageSinglePoint.shared != null)
			{
				GUIStageSinglePoint.shared.CreateBigBonusEffect(PlaySinglePointInfo.shared.sytatiaOut_Bonus,sytatia.GetWorldPosition());
			}
			break;
		case enSYTATIA_STEAL_STATE.STEALING_SUCCESS:
			sytatia.gameObject.SetActive(true);
			sytatia.SetPosition(WellMadeFishingGut.shared.vLure);
			sytatia.SetAnimation(33);
			sytatia.bEndAnimation = false;
			sytatia.SetMaxLoopCnt(1);
			break;
		}
	}
	void OnDestroy()
	{
		shared = null;
	}
}
