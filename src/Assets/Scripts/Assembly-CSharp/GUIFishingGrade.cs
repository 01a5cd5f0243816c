/*
 * Shows the end-of-stage grade animation and closes it on a touch or after a timeout. Show creates
 * the animation, picks the first clip by grade, registers TouchBegin with InputControl under id
 * 207 and enables the component so FixedUpdate counts time. When that clip ends, PlayEndDelegate
 * switches to a follow-up clip and clears itself, which TouchBegin uses as the sign that a tap may
 * close. Hide unregisters the touch handler and disables the component.
 */
using UnityEngine;

public class GUIFishingGrade : MonoBehaviour
{
	public static GUIFishingGrade shared;

	private AnimationPlay aniGrade;

	private enSTAGE_GRADE grade;

	private int rewardSingle;

	private float fShowTime;

	private float fShowAutoCloseTime = 8f;

	private void Awake()
	{
		shared = this;
		// Stays disabled until Show, so FixedUpdate counts no time; isShow reads this same flag.
		base.enabled = false;
	}

	public void PlayEndDelegate(PlayObjectBase obj)
	{
		switch (grade)
		{
		case enSTAGE_GRADE.NONE:
			aniGrade.SetAnimation(16);
			break;
		case enSTAGE_GRADE.BRONZE:
			aniGrade.SetAnimation(14);
			break;
		case enSTAGE_GRADE.SILVER:
			aniGrade.SetAnimation(13);
			break;
		case enSTAGE_GRADE.GOLD:
			aniGrade.SetAnimation(12);
			break;
		default:
			aniGrade.SetAnimation(14);
			break;
		}
		aniGrade.bEndAnimation = false;
		aniGrade.SetMaxLoopCnt(0);
		aniGrade.playEndDelegate = null;
	}

	private void Hide()
	{
		InputControl.shared.DEL_DelegateMethod(207);
		base.enabled = false;
	}

	private void GradeShowEnd()
	{
		Hide();
	}

	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		// With no grade, a tap closes the display only after at least one second has passed.
		// Otherwise a tap closes it only once the first clip has ended and PlayEndDelegate has
		// cleared the delegate.
		if (grade == enSTAGE_GRADE.NONE)
		{
			if (1f <= fShowTime)
			{
				GradeShowEnd();
			}
		}
		else if (aniGrade.playEndDelegate == null)
		{
			GradeShowEnd();
		}
		return true;
	}

	public void Show(enSTAGE_GRADE grade_, int rewardCoin, int rewardSingle_, float fShowAutoCloseTime_)
	{
		fShowAutoCloseTime = fShowAutoCloseTime_;
		rewardSingle = rewardSingle_;
		aniGrade = AnimationPlay.CreateAnimationPlay(BF2FilePath.MINIGAME + "MINI_GRADE_MOVE.ANI", 0);
		aniGrade.SetPosition(BF2Screen.center);
		aniGrade.gameObject.SetActive(false);
		grade = grade_;
		fShowTime = 0f;
		switch (grade)
		{
		case enSTAGE_GRADE.NONE:
			aniGrade.SetAnimation(15);
			break;
		case enSTAGE_GRADE.BRONZE:
			aniGrade.SetAnimation(11);
			break;
		case enSTAGE_GRADE.SILVER:
			aniGrade.SetAnimation(10);
			break;
		case enSTAGE_GRADE.GOLD:
			aniGrade.SetAnimation(9);
			break;
		}
		aniGrade.gameObject.SetActive(true);
		aniGrade.bEndAnimation = false;
		aniGrade.SetMaxLoopCnt(1);
		aniGrade.playEndDelegate = PlayEndDelegate;
		GUIStageCustum.shared.playObjectManager.InsertToLast(aniGrade);
		InputControl.shared.ADD_DelegateMethod(TouchBegin, (DelegateMethod_TouchMove)null, (DelegateMethod_TouchEnd)null, 207);
		base.enabled = true;
	}

	private void FixedUpdate()
	{
		fShowTime += Time.deltaTime;
		if (fShowTime >= fShowAutoCloseTime)
		{
			GradeShowEnd();
		}
	}

	public bool isShow()
	{
		return base.enabled;
	}

	private void OnDestroy()
	{
		shared = null;
		InputControl.shared.DEL_DelegateMethod(207);
	}
}
