/*
 * Angler state that charges a long cast by shaking the device. StateOn starts a countdown, resets
 * the accumulators and sets fTime to 3.99. FixedUpdate counts fTime down and plays the cancel
 * animation once it falls below -1. PlayEnd loops the stay animation after the prepare animation
 * and returns to STAND after the cancel animation. Shake readings count only during animation 41
 * and decide the cast power.
 */
using UnityEngine;

public class AnglerActionCastingPrepare_LongCast : AnglerActionBase
{
	int		StateOn_ZeroAxis_xyz;		// stateOn 이 되는 순간의 액셀의 각 축 크기
	float	fTime;
	public	Vector2		vCastingPoint;		// 캐스팅 최종 지점.
	public	float		fMaxAccel;			// 최대 액셀 강도
	public	float		fBonusAccel;		// 롱캐스팅의 프로세스를 가시화 하는 변수.  파워바 역할을 한다.
	public	float		fFinalAccel;
	public	float		fAccMotion;
	public	float		fPrevAccel;
	public	float		fLowAccelTime;
	
	public AnglerActionCastingPrepare_LongCast(ProAngler proAngler_) : base(proAngler_)
	{
	}
	
	public override enANGLER_ACTION_STATE GetState()
	{
		return enANGLER_ACTION_STATE.CASTING_PREPARE_LONGCAST;
	}
	
	public override void FixedUpdate()
	{
		fTime -= Time.deltaTime;
		if(fTime < -1.0f && proAngler.GetAnimationPlay().CurrAniIdx != 44)
		{
			proAngler.SetAnimation( enANGLER_ANI.LONGCAST_CANCEL );
			proAngler.GetAnimationPlay().bEndAnimation = false;
			proAngler.GetAnimationPlay().SetMaxLoopCnt( 1 );
		}
	}
	
	public override void StateOn(enANGLER_ACTION_STATE prevState)
	{
		GUIStageMinigameLongCast_CountDown.shared.DoCountDown();
		fLowAccelTime = 0;
		fPrevAccel = 0;
		fMaxAccel = 0;
		fBonusAccel = 0;
		fTime = 3.99f;
		proAngler.SetAnimation(enANGLER_ANI.LONGCAST_PREPARE);
		proAngler.GetAnimationPlay().bEndAnimation = false;
		proAngler.GetAnimationPlay().SetMaxLoopCnt(1);		
		BF2Stage.shared.GetMap(0).stageTransform.FocusRect(new SERect(0,320,480,640), -1000, 1.0f);
	}
	
	public override void StateOff(enANGLER_ACTION_STATE nState)
	{
		GUIStageMinigameLongCast_CountDown.shared.HideAll();
	}
	
	public override void PlayEnd()
	{
		if(proAngler.GetAnimationPlay().CurrAniIdx == 40)
		{
			proAngler.SetAnimation( enANGLER_ANI.LONGCAST_STAY );
			proAngler.GetAnimationPlay().bEndAnimation = false;
			proAngler.GetAnimationPlay().SetMaxLoopCnt( 0 );
		}
		else if(proAngler.GetAnimationPlay().CurrAniIdx == 44)
		{
			proAngler.SetState(enANGLER_ACTION_STATE.STAND);
			GUICastingButton.shared.SetState(enCASTING_BUTTON_STATE.CAST_IN);
		}
	}	
	
	public override void AddAccelerometer(Vector3 vAcc, float fDelta)
	{
		if(proAngler.GetAnimationPlay().CurrAniIdx != 41) return;
		// While fTime is 1 or more, the current acceleration axis with the smallest magnitude is
		// recorded as the reference axis, and nothing is charged.
		if(fTime >= 1.0f)
		{
			if(Mathf.Abs(proAngler.vCurrentAcc.x) < Mathf.Abs(proAngler.vCurrentAcc.y) && Mathf.Abs(proAngler.vCurrentAcc.x) < Mathf.Abs(proAngler.vCurrentAcc.z))
			{
				StateOn_ZeroAxis_xyz = 0;
			}
			else if(Mathf.Abs(proAngler.vCurrentAcc.y) < Mathf.Abs(proAngler.vCurrentAcc.x) && Mathf.Abs(proAngler.vCurrentAcc.y) < Mathf.Abs(proAngler.vCurrentAcc.z))
			{
				StateOn_ZeroAxis_xyz = 1;
			}
			else
			{
				StateOn_ZeroAxis_xyz = 2;
			}
			return;
		}
		
		float accel = vAcc.magnitude;
		if(accel >= 2.0f)
		{
			fLowAccelTime = 0;
			// Shakes of magnitude 2 or more reset the low-accel timer. They charge at full rate
			// when the reference axis is not the largest component, and at half rate when it is.
			if(StateOn_ZeroAxis_xyz == 0)
			{
				if(Mathf.Abs(vAcc.x) < Mathf.Abs(vAcc.y) || Mathf.Abs(vAcc.x) < Mathf.Abs(vAcc.z))
				{
					fBonusAccel += Time.deltaTime * 1.0f;
				}
				else
				{
					fBonusAccel += Time.deltaTime * 0.5f;
				}
			}
			else if(StateOn_ZeroAxis_xyz == 1)
			{
				if(Mathf.Abs(vAcc.y) < Mathf.Abs(vAcc.x) || Mathf.Abs(vAcc.y) < Mathf.Abs(vAcc.z))
				{
					fBonusAccel += Time.deltaTime * 1.0f;
				}
				else
				{
					fBonusAccel += Time.deltaTime * 0.5f;
				}
			}
			else
			{
				if(Mathf.Abs(vAcc.z) < Mathf.Abs(vAcc.y) || Mathf.Abs(vAcc.z) < Mathf.Abs(vAcc.x))
				{
					fBonusAccel += Time.deltaTime * 1.0f;
				}
				else
				{
					fBonusAccel += Time.deltaTime * 0.5f;
				}
			}
		}
		
		// The release happens after 0.1 accumulated seconds of low readings. Charge is capped at
		// 0.2 and mapped to 0..1, and timing adds credit up to 1 as fTime nears 0. Example: charge
		// 0.15 and fTime 0.2 give 0.6 × 0.75 + 0.4 × 0.8 = 0.77.
		if(fLowAccelTime > 0.1f)
		{
			if(fBonusAccel >= 0.2f)
			{
				fBonusAccel = 0.2f;
			}
			fFinalAccel = fBonusAccel / 0.2f;
			fAccMotion = 1.0f - Mathf.Abs(fTime) / 1.0f;			
			if(fAccMotion < 0) fAccMotion = 0;
			float fTotalAccel = fAccMotion * 0.4f + fFinalAccel * 0.6f;
			if(fTotalAccel < 0.3f) fTotalAccel = 0.3f;
			// Power is kept at 0.3 or more. Anything above 0.9 is replaced by 0.9 plus a random 0
			// to 0.1.
			if(fTotalAccel > 0.9f) 
			{
				fTotalAccel = 0.9f + (Random.Range (0, 1001) / 10000.0f);
			}			
			Vector2 vTemp = new Vector2(fTotalAccel*0.5f, fTotalAccel*0.5f);
			vCastingPoint = CELL_CASTING_POWER.GetCastingPowerToCastingPoint( vTemp );
			proAngler.SetState(enANGLER_ACTION_STATE.CASTING_LONGCAST);
		}
		// Low readings count only once some charge exists. The threshold and rate grow with
		// charge: at charge 0.1, readings under 1.05 count three times faster.
		if(fBonusAccel > 0.03f && accel < 1.0f + fBonusAccel * 0.5f)
		{
			fLowAccelTime += Time.deltaTime * (1.0f + fBonusAccel * 20.0f);	//낚시꾼이 앉아있는 상황이므로 팔 운동이 의미가 없을거 같아서 tuning
		}
		fPrevAccel = accel;
	}
}
