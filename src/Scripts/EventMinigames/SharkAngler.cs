/*
 * Controls the player's angler in the shark minigame. Awake loads the angler's animation, places
 * it on the background layer of the current map and sets up a hit blink. Each frame LateUpdate
 * turns device tilt into a signed horizontal speed. FixedUpdate moves the sprite within fixed x
 * bounds and advances its animation faster at higher speed. AddStamina applies hits, gives a short
 * immunity window, and on zero stamina plays a death animation that opens the result screen.
 */
using UnityEngine;

public class SharkAngler : MonoBehaviour
{
	public static SharkAngler shared;

	protected internal AnimationPlay animationPlay;

	protected internal AnglerInfoData anglerData;

	protected internal enANGLER angler;

	private Vector2 vPos;

	private float BITE_DIRECTION_CENTER_DEGREE = 180f;

	private float BITE_DIRECTION_NONE_DEGREE = 10f;

	private float fMaxSpeed = 30f;

	private float fSpeed;

	protected internal float fStamina = 1f;

	private float fAniValue;

	private PlayObjectBlink blink;

	public float fImmutalTime;

	private void Awake()
	{
		// Set here and cleared in OnDestroy, so other scripts reach the live angler through this
		// static.
		shared = this;
		angler = StageManager.shared.angler;
		anglerData = AnglerInfo.shared.GetAnglerInfo(StageManager.shared.angler);
		string szFile = BF2FilePath.CHARACTER + anglerData.ResourceFile + ".ANI";
		animationPlay = AnimationPlay.CreateAnimationPlay(szFile, 0);
		animationPlay.SetPosition(anglerData.Position);
		animationPlay.gameObject.name = "SharkAngler";
		BF2Stage_Map_Layer stageMapLayer = BF2Stage.shared.GetCurrentMap().GetStageMapLayer(BF2STAGE_LAYER.BG);
		stageMapLayer.stageTransform.playObjectManager.InsertToLast(animationPlay);
		// This overrides the position taken from anglerData just above.
		animationPlay.SetPosition(480f, 640f);
		blink = new PlayObjectBlink(animationPlay, 0.1f, new Color(0.2f, 0.2f, 0.2f));
		// Ended at once so the angler only blinks after a hit.
		blink.End();
	}

	private void SetfMovingSpeed(float fSpeed_)
	{
		fSpeed = fSpeed_;
		// The clip follows the sign of the speed: 33 when stopped, 35 for positive, 34 for
		// negative. It is only reset when the index changes, so an ongoing clip keeps playing.
		int num = 33;
		if (fSpeed > 0f)
		{
			num = 35;
		}
		else if (fSpeed < 0f)
		{
			num = 34;
		}
		if (animationPlay.CurrAniIdx != num)
		{
			animationPlay.SetAnimation(num);
			animationPlay.bEndAnimation = true;
		}
	}

	private void LateUpdate()
	{
		if (BF2Stage.shared.GetCurrentMap().stageTransform.GetPauseCount() > 0 || fStamina <= 0f || GUIStageMinigameSharkAttack.shared.aniALEffect.gameObject.activeSelf)
		{
			return;
		}
		Vector3 acceleration = Input.acceleration;
		Vector3 vector = acceleration;
		if (acceleration.x != 0f)
		{
			// Each axis is pulled 0.06 toward zero as a dead zone, and a value that would cross
			// zero becomes zero; x = 0.04 gives -0.02, which is clamped to 0.
			acceleration.x -= 0.06f * (Mathf.Abs(acceleration.x) / acceleration.x);
			if ((vector.x > 0f && acceleration.x < 0f) || (vector.x < 0f && (acceleration.x > 0f)))
			{
				acceleration.x = 0f;
			}
		}
		if (acceleration.y != 0f)
		{
			acceleration.y -= 0.06f * (Mathf.Abs(acceleration.y) / acceleration.y);
			if ((vector.y > 0f && acceleration.y < 0f) || (vector.y < 0f && (acceleration.y > 0f)))
			{
				acceleration.y = 0f;
			}
		}
		if (acceleration.z != 0f)
		{
			acceleration.z -= 0.06f * (Mathf.Abs(acceleration.z) / acceleration.z);
			if ((vector.z > 0f && acceleration.z < 0f) || (vector.z < 0f && (acceleration.z > 0f)))
			{
				acceleration.z = 0f;
			}
		}
		if (acceleration.z > 0f)
		{
			acceleration.z = 0f - acceleration.z;
		}
		float value = 0f;
		// Uses the y axis when it dominates the raw reading, otherwise z, and converts radians to
		// degrees in the range 0 to 360.
		if (Mathf.Abs(vector.y) > Mathf.Abs(vector.z) && Mathf.Abs(vector.y) > Mathf.Abs(vector.x))
		{
			value = Mathf.Atan2(acceleration.x, acceleration.y) * 57.29578f;
		}
		else
		{
			value = Mathf.Atan2(acceleration.x, acceleration.z) * 57.29578f;
		}
		if (value < 0f)
		{
			value += 360f;
		}
		// Within 10 degrees of 180 the angler stops. For 150 degrees, num is -30 and the speed is
		// +10. For 300 degrees the speed is -40, which is clamped to -30.
		float num = value - BITE_DIRECTION_CENTER_DEGREE;
		if (Mathf.Abs(num) < BITE_DIRECTION_NONE_DEGREE)
		{
			SetfMovingSpeed(0f);
			return;
		}
		float num2 = (0f - num) / 3f;
		if (Mathf.Abs(num2) >= fMaxSpeed)
		{
			num2 = num2 / Mathf.Abs(num2) * fMaxSpeed;
		}
		SetfMovingSpeed(num2);
	}

	public bool AddStamina(float fStamina_)
	{
		// Hits during the immunity window are ignored and report false.
		if (fImmutalTime > 0f)
		{
			return false;
		}
		SESoundManager.shared.PlayClip(enSoundType.MONSTER, 10);
		fStamina += fStamina_;
		StageVibrate.shared.Vibrate(1f);
		// Stamina at or below 0.01 snaps to 0. Any other hit starts 3 seconds of blinking
		// immunity.
		if (fStamina <= 0.01f)
		{
			fStamina = 0f;
		}
		else
		{
			blink.Start();
			fImmutalTime = 3f;
		}
		GUIStageMinigameSharkStamina.shared.SetGauge(fStamina, false, true, false);
		if (fStamina <= 0.01f)
		{
			EffectMinigameShark.shared.SharkAttackEnd();
			// The death clip plays once and its end callback shows the result screen. Movement
			// stops because both update methods return while stamina is 0.
			animationPlay.SetAnimation(36);
			animationPlay.SetMaxLoopCnt(1);
			animationPlay.playEndDelegate = PlayEndDelegate_DeathEnd;
			animationPlay.bEndAnimation = false;
		}
		return true;
	}

	private void PlayEndDelegate_DeathEnd(PlayObjectBase obj)
	{
		GUIStageMinigameSharkAttack.shared.Hide();
		GUIStageMinigameSharkStamina.shared.Hide();
		GUIStageMinigameSharkResult.shared.Show();
	}

	private void FixedUpdate()
	{
		blink.FixedUpdate();
		if (fImmutalTime > 0f)
		{
			fImmutalTime -= Time.deltaTime;
			if (fImmutalTime <= 0f)
			{
				fImmutalTime = 0f;
				blink.End();
			}
		}
		if (BF2Stage.shared.GetCurrentMap().stageTransform.GetPauseCount() > 0 || fStamina <= 0f || GUIStageMinigameSharkAttack.shared.aniALEffect.gameObject.activeSelf)
		{
			return;
		}
		// Animation steps per fixed tick are 1 when still, else |speed|/max×2. At speed 7.5 that
		// is 0.5, so the loop below plays one frame every two ticks.
		float num = 1f;
		if (fSpeed != 0f)
		{
			if (Mathf.Abs(fSpeed) > fMaxSpeed)
			{
				num = 2f;
			}
			else
			{
				num = Mathf.Abs(fSpeed) / fMaxSpeed * 2f;
			}
		}
		Vector2 vector = animationPlay.GetPosition();
		vector.x += fSpeed;
		// Keeps x within 50 to 860.
		if (vector.x < 50f)
		{
			vector.x = 50f;
		}
		else if (vector.x > 860f)
		{
			vector.x = 860f;
		}
		animationPlay.SetPosition(vector);
		for (fAniValue += num; fAniValue >= 1f; fAniValue -= 1f)
		{
			animationPlay.bEndAnimation = false;
			animationPlay.FixedPlay();
			animationPlay.bEndAnimation = true;
		}
	}

	private void OnDestroy()
	{
		shared = null;
	}
}
