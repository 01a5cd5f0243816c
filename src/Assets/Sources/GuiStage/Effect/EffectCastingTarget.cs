/*
 * Shows the casting target: an ellipse animation and a separate arrow animation on map layer B2,
 * toggled together. CastingTargetOn positions both and scales the ellipse by the casting power at
 * that spot; CastingTargetOff either hides the ellipse at once or plays its closing animation,
 * which PlayEndDelegate hides when done. The ellipse's collision boxes 100 to 102, with 111 and
 * 112 as inner exclusions, define the accuracy rings used by GetAccLevelByPosition and
 * GetRandomPositionFromTarget.
 */
using UnityEngine;

public class EffectCastingTarget : MonoBehaviour {
	public static EffectCastingTarget shared = null;
	
	//--------------------------------------------------------------------
	AnimationPlay aniCastingTarget;
	AnimationPlay aniCastingTargetArrow;
	
	//--------------------------------------------------------------------
	void Awake () 
	{
		shared = this;
		
		// Animation 1 of the file is the target ellipse and animation 0 its arrow; only the
		// ellipse gets an end callback.
		aniCastingTarget = AnimationPlay.CreateAnimationPlay(BF2FilePath.EFFECT + "UI_CASTING_TARGET.ANI", 1);
		aniCastingTarget.gameObject.SetActive(false);
		aniCastingTarget.playEndDelegate = new PlayEndDelegate(PlayEndDelegate);
		
		aniCastingTargetArrow = AnimationPlay.CreateAnimationPlay(BF2FilePath.EFFECT + "UI_CASTING_TARGET.ANI", 0);
		aniCastingTargetArrow.gameObject.SetActive(false);
		
		// 채비3 보다 뒤에
		BF2Stage.shared.GetCurrentMap().InsertCustumObjectToLast(BF2STAGE_LAYER.B2, aniCastingTarget);
		BF2Stage.shared.GetCurrentMap().InsertCustumObjectToLast(BF2STAGE_LAYER.B2, aniCastingTargetArrow);
	}
	//--------------------------------------------------------------------
	void PlayEndDelegate (PlayObjectBase obj)
	{
		// 캐스팅 타겟 애니메이션 처리 함수.
		// 캐스팅 타겟 시작 애니메이션
		// 캐스팅 중인 애니메이션
		// 캐스팅 타겟 종료 애니메이션 이 실행되고 종료 애니메이션이 끝나면 오브젝트를 사라지게 한다.
		
		if (aniCastingTarget == obj as AnimationPlay)
		{
			// Index 2 is the closing animation set by CastingTargetOff(false), so the ellipse is
			// hidden only after it has played.
			if (aniCastingTarget.CurrAniIdx == 2)
			{
				aniCastingTarget.gameObject.SetActive(false);
			}
		}
	}
	//--------------------------------------------------------------------
	void SetScaleTarget(AnimationPlay ani, Vector2 vPosition)
	{
		Vector2 fXYCastingPower = CELL_CASTING_POWER.GetCastingPower(vPosition);
		
		// Squashes the ellipse more vertically than horizontally as the casting power's y grows; y
		// 0.2 gives a scale of 0.9 by 0.7.
		ani.SetScale(1f - fXYCastingPower.y * 0.5f, 1f - fXYCastingPower.y * 1.5f);
	}
	//--------------------------------------------------------------------
	// 0~2 Acc Level 반환
	public int GetAccLevelByPosition(Vector2 vPos)
	{
		// Box 100 is tested before 101, so a point inside both is level 0 and a point outside both
		// is level 2.
		if (aniCastingTarget.getCollisionBoxWithID(100).PtInRect(vPos))
		{
			return 0;
		}
		else if (aniCastingTarget.getCollisionBoxWithID(101).PtInRect(vPos))
		{
			return 1;
		}
		else
		{
			return 2;
		}
	}
	//--------------------------------------------------------------------
	// 0~2 가속
	public Vector2 GetRandomPositionFromTarget(int Acc)
	{
		// Acc outside 0 to 2 is clamped to the nearest end.
		if (Acc <= 0)
		{
			Acc = 0;
		}
		else if (Acc >= 2)
		{
			Acc = 2;
		}
		
		// 타겟 정상적인 엘립스
		SERect rectElipse = aniCastingTarget.getCollisionBoxWithID(100 + Acc, false).GetBoundaryRect();
		Vector2 vSmaller1 = Vector2.zero;
		Vector2 vSmaller2 = new Vector2(rectElipse.width, rectElipse.height);
		
		// 가속 0이 아닌 경우 가속 0의 캐스팅 타겟에서 제외시킨다.
		if (Acc > 0)
		{
			// 제외시킬 엘립스도 중간보다 높은 경우 생성을 못하게 한다.
			SERect rectElipseSmaller = aniCastingTarget.getCollisionBoxWithID(110+Acc).GetBoundaryRect();
			vSmaller1 = new Vector2(rectElipseSmaller.width, rectElipseSmaller.height);
		}
		
		// 0~1 범위가 나와야한다... 가장 부드러운 원이 나오도록한다.
		float h = Random.Range(vSmaller1.y, vSmaller2.y) / 2f;
		float w = Random.Range(vSmaller1.x, vSmaller2.x) / 2f;
		
		// 2013/6/30 부드럽게 나타나도록 수정.
		float rY = Random.Range(0f, h);
		
		// Solves the ellipse equation so the point lies on the ellipse with half-axes w and h;
		// with w 4, h 2 and rY 1, rX is the square root of 12, about 3.46.
		float rX = Mathf.Sqrt((1f - (rY * rY) / (h * h)) * (w * w));
		
		// Random signs spread the point over all four quadrants.
		if (Random.Range(0, 100) < 50)
		{
			rY = -rY;
		}
		if (Random.Range(0, 100) < 50)
		{
			rX = -rX;
		}
		
		Vector2 vScale = aniCastingTarget.GetScale();
		
		// Returns an offset from the target center, scaled by the ellipse's current scale so it
		// matches the squashed target on screen.
		return new Vector2(rX * vScale.x, rY * vScale.y);
	}
	//--------------------------------------------------------------------
	public void CastingTargetOn (Vector2 vPosition, bool bDrag)
	{
		aniCastingTarget.gameObject.SetActive(true);
		aniCastingTarget.SetPosition(vPosition);
		aniCastingTarget.SetAnimation(1);
		SetScaleTarget(aniCastingTarget, vPosition);
		
		aniCastingTargetArrow.gameObject.SetActive(true);
		aniCastingTargetArrow.SetPosition(vPosition);
		
		aniCastingTarget.UpdateAnimationRecursively();
		aniCastingTargetArrow.UpdateAnimationRecursively();
		
		// The sound plays only for a fresh placement, not while dragging.
		if (bDrag == false)
		{
			SESoundManager.shared.PlayClip(enSoundType.GUI, 13);
		}
	}
	//--------------------------------------------------------------------
	public void CastingTargetArrowOff ()
	{
		aniCastingTargetArrow.gameObject.SetActive(false);
	}
	//--------------------------------------------------------------------
	public void CastingTargetOff ()
	{
		CastingTargetOff(false);
	}
	//--------------------------------------------------------------------
	public void CastingTargetOff (bool bImmediate)
	{
		if (bImmediate)
		{
			aniCastingTarget.gameObject.SetActive(false);
		}
		else
		{
			aniCastingTarget.SetAnimation(2);
		}
		
		aniCastingTargetArrow.gameObject.SetActive(false);
	}
	//--------------------------------------------------------------------
	void OnDestroy()
	{
		shared = null;
		
		// Also removes the delegate registered for the CASTING_TARGET input layer.
		InputControl.shared.DEL_DelegateMethod((int)enINPUT_LAYER.CASTING_TARGET);
	}
}
