/*
 * A virtual joystick. Awake places a sprite at (100, 300) with scale 1.5 and registers touch
 * handlers on STICK_CONTROL. SetControl turns the touch's offset from the sprite into a fishing
 * direction (LEFT, RIGHT or CENTER) and a forward state (FORWARD, BACK or NONE), but only while
 * the angler state is FISHING. TouchEnd, Show and Hide pass a zero vector, which resets it to
 * CENTER and NONE.
 */
using UnityEngine;

public class GUIFishingStickControl : MonoBehaviour
{
	/// <summary>
	/// Singleton reference, set in Awake and cleared in OnDestroy.
	/// </summary>
	public static GUIFishingStickControl shared = null;

	//=========================================================================
	// [변수 - 멤버]
	//=========================================================================
	// 조이스틱 배경
	protected internal SpritePlay sprStick;

	//혹시 모르니 각도 보여주기
	protected internal SETextMesh_Play textDegree;


	//=========================================================================
	// [함수 - Unity]
	//=========================================================================

	// Awake는 최초 프로레임에서 Update가 호출되기 전에 호출된다
	void Awake()
	{
		shared = this;
		
		// 조이스틱 배경
		sprStick = SpritePlay.CreateSpritePlay(GUIStageCustum.shared.panelController,
			BF2FilePath.HUD + "UI_DIRECTION.ISP", 0);
		sprStick.SetPosition(100.0f, 300.0f);
		sprStick.SetScale(1.5f);


		textDegree = SETextMesh_Play.CreateTextMeshPlay(sprStick, 402030010u);

		// 조이스틱 조작
		InputControl.shared.ADD_DelegateMethod(
			new DelegateMethod_TouchBegin(TouchBegin),
			new DelegateMethod_TouchMove(TouchMove),
			new DelegateMethod_TouchEnd(TouchEnd),
			(int)enINPUT_LAYER.STICK_CONTROL);
	}
	
	void SetControl(Vector2 vector)
	{
		// 실행중이 아니면 옳지 않음
		if (ProAngler.shared.state != enANGLER_ACTION_STATE.FISHING)
		{
			return;
		}
		
		AnglerActionFishing fishing = ProAngler.shared.actions[
			(int)enANGLER_ACTION_STATE.FISHING] as AnglerActionFishing;

		// forward check
		fishing.SetFishingForward(enANGLER_FISHING_FORWARD.FORWARD);

		// center check
		if (vector.magnitude < 50.0f)
		{
			// Offsets shorter than 50 form the dead zone; for example, (30, 20) has length about
			// 36. It resets to NONE and CENTER and returns before the angle text is updated.
			fishing.SetFishingForward(enANGLER_FISHING_FORWARD.NONE);
			fishing.SetFishingDirection(enANGLER_FISHING_DIRECTION.CENTER);

			return;
		}

        // direction check
        float fAngle = BF2Math.GetAngle(vector);

        // Angles from 0 to 90 or from 270 to 360 select RIGHT; all others select LEFT.
        if ((0 <= fAngle && fAngle <= 90) ||
            (270 <= fAngle && fAngle <= 360)  )
        {
            fishing.SetFishingDirection(enANGLER_FISHING_DIRECTION.RIGHT);
        }
        else
        {
            fishing.SetFishingDirection(enANGLER_FISHING_DIRECTION.LEFT);
        }

		// backward check
		SmartFishActionSwim swim = SmartFish.shared.actions[
			(int)enSMART_FISH_ACTION_STATE.SWIM] as SmartFishActionSwim;

		// Forward or back is set only when the offset is longer than 100 and the fish is
		// head-shaking or swimming with shake-moving time left. For example, length 120 at angle
		// 90 during HEAD_SHAKE gives FORWARD, and angle 270 gives BACK.
		if (vector.magnitude > 100.0f &&
			(SmartFish.shared.state == enSMART_FISH_ACTION_STATE.HEAD_SHAKE ||
			(SmartFish.shared.state == enSMART_FISH_ACTION_STATE.SWIM &&
			swim.fShakingMovingRemainTime > 0.0f)))
		{
			if ((45.0f <= fAngle && fAngle <= 135.0f))
			{
				fishing.SetFishingForward(enANGLER_FISHING_FORWARD.FORWARD);
			}
			else if ((225.0f <= fAngle && fAngle <= 315.0f))
			{
				fishing.SetFishingForward(enANGLER_FISHING_FORWARD.BACK);
			}
			else
			{
				fishing.SetFishingForward(enANGLER_FISHING_FORWARD.NONE);
			}
		}
		else
		{
			fishing.SetFishingForward(enANGLER_FISHING_FORWARD.NONE);
		}
		// 전후진 중 하나만 true

		textDegree.textMesh.SetText(fAngle.ToString());
	}

	/// <summary>
	/// Claims only touches within 150 of the sprite position.
	/// </summary>
	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		Vector2 vVP = touch.GetLTScreenPositionRate();
		// 조이스틱 손잡이 범위 밖으로 옴
		if (Vector2.Distance(sprStick.GetPosition(), vVP) > 150.0f)
		{
			return false;
		}

		SetControl(vVP - sprStick.GetPosition());
		
		return true;
	}

	public void TouchMove(Vector2 vLTPos, BF2Touch touch)
	{
		// Moves are not limited to the 150 radius, so a drag that began inside keeps steering.
		SetControl(touch.GetLTScreenPositionRate() - sprStick.GetPosition());
	}

	public void TouchEnd(Vector2 vLTPos, BF2Touch touch)
	{
		// zero scale
		SetControl(Vector2.zero);
	}

	public void Show()
	{
		// Passing zero resets the angler to CENTER and NONE whenever the stick appears.
		sprStick.gameObject.SetActive(true);

        // 0, 0으로 set 해줘야함
        SetControl(Vector2.zero);
	}

	public void Hide()
	{
		sprStick.gameObject.SetActive(false);

		// 0, 0으로 set 해줘야함
		SetControl(Vector2.zero);
    }

	// 소멸되면서 호출
	void OnDestroy()
	{
		shared = null;
		
		// Removes the handlers registered in Awake.
		InputControl.shared.DEL_DelegateMethod(
			(int)enINPUT_LAYER.STICK_CONTROL);
	}
}
