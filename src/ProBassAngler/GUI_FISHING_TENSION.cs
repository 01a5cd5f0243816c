using UnityEngine;

public class GUIFishingTension : MonoBehaviour
{
	public static GUIFishingTension shared = null;

	//=========================================================================
	// [변수 - 멤버]
	//=========================================================================
	// 텐션 게이지 인디케이터
	protected internal AnimationPlay aniIndicator = null;
	// 하이텐션 보정 인디케이터
	AnimationPlay aniHighIndicator = null;
	// 낚인 물고기의 상태 표시용 에니메이션(광분/그로기)
	AnimationPlay aniFishState = null;

	// 텐션 게이지 하단의 라인 방출 길이 텍스트
	SETextMesh_Play textMeshPlay_LineOut = null;
	// 텐션 게이지 하단의 미끼 길이 텍스트
	SETextMesh_Play textMeshPlay_Length = null;
	// 부러지는 카운트 표시용 폰트
	protected internal SETextMesh_Play textMeshPlay_RemainingBreakPointCount = null;


	// 화면상 표시중인 텐션값
	protected internal float fTension;
	// 최종적으로 조정되어야 하는 텐션값
	protected internal float fToTension;
	
	//=========================================================================
	// [함수 - Unity]
	//=========================================================================
	
	// Awake는 최초 프로레임에서 Update가 호출되기 전에 호출된다
	void Awake()
	{
		shared = this;

		// 하이텐션 경고 보정 인디케이터
		// 인게임 전체 동적체인 (주의, 생성후 레이어를 어태치 하십시요
		aniHighIndicator = AnimationPlay.CreateAnimationPlay(BF2FilePath.HUD + "UI_INGAME_HIGH_TENSION_INDICATOR.ANI", 0);
		aniHighIndicator.gameObject.SetActive(false);

		// 텐션 게이지 인디케이터
		aniIndicator = AnimationPlay.CreateAnimationPlay(BF2FilePath.EFFECT + "UI_TENSION_INDICATOR.ANI", 0);
		aniIndicator.gameObject.SetActive(false);
		aniIndicator.playEndDelegate = PlayEndDelegate;

		// 낚시줄 방출 길이
		textMeshPlay_LineOut = SETextMesh_Play.CreateTextMeshPlay(401040010u);
		textMeshPlay_LineOut.textMesh.SetAnchor(TextAnchor.UpperRight);
		// positionScale 조절
		textMeshPlay_LineOut.SetPosition(36.0f, -28.0f);
        textMeshPlay_LineOut.gameObject.SetActive(false);

		// 낚시줄 길이
		textMeshPlay_Length = SETextMesh_Play.CreateTextMeshPlay(401040020u);
		textMeshPlay_Length.textMesh.SetAnchor(TextAnchor.UpperRight);
		// positionScale 조절
		textMeshPlay_Length.SetPosition(36.0f, -4.0f);
		textMeshPlay_Length.gameObject.SetActive(false);

		// 미끼 끊기까지 잔여 카운트
		textMeshPlay_RemainingBreakPointCount = SETextMesh_Play.CreateTextMeshPlay(401040380u);
		textMeshPlay_RemainingBreakPointCount.SetCenterAlignment();
		// positionScale 조절
		textMeshPlay_RemainingBreakPointCount.SetPosition(83.0f, -79.0f);

		// 왼손잡이인 경우
		if (StageManager.shared.bRightHand == false)
		{
			textMeshPlay_LineOut.bXFlip = true;
			textMeshPlay_Length.bXFlip = true;
			textMeshPlay_LineOut.textMesh.SetAnchor(TextAnchor.UpperLeft);
			textMeshPlay_Length.textMesh.SetAnchor(TextAnchor.UpperLeft);
		}

		aniFishState = AnimationPlay.CreateAnimationPlay(BF2FilePath.EFFECT + "UI_FISH_RAMPAGE_GROGGY.ANI", 0);
		aniFishState.SetPosition(0.0f, 0.0f);
		aniFishState.gameObject.SetActive(false);

	}
	
	//=========================================================================
	// [함수 - 이벤트]
	//=========================================================================
	
	// 플레이가 끝난 직후 호출되는 delegate
	void PlayEndDelegate(PlayObjectBase obj)
	{
        // 고무줄 인디케이터의 경우 주기가 있는 에니메이션
        // 끊김이 없도록 다음 에니메이션을 플레이시켜준다.
		if (aniIndicator.CurrAniIdx == (int)enFISH_TENSION_ANI.START ||
			aniIndicator.CurrAniIdx == (int)enFISH_TENSION_ANI.CYCLE0 ||
			aniIndicator.CurrAniIdx == (int)enFISH_TENSION_ANI.CYCLE1)
		{
			aniIndicator.SetAnimation(Random.Range((int)enFISH_TENSION_ANI.CYCLE0,
				(int)enFISH_TENSION_ANI.HIGH));

			aniIndicator.bEndAnimation = false;
			aniIndicator.SetMaxLoopCnt(1);
		}
	}
	
	//=========================================================================
	// [함수 - Unity]
	//=========================================================================

	// 낚시줄 길이를 계산하여 텍스트에 반영한다.
	public void UpdateLengthText()
	{
		// 계산에 의한 줄의 실측값을 표시한다.
		float fCalculatedLength = CELL_SIZE.GetLocalizeLengthFromLB(WellMadeFishingGut.shared.vLure);
		// 미끼길이 표시
		textMeshPlay_Length.textMesh.SetAppendFormatInTable(0, fCalculatedLength);
	}

	public void ShowFishState_Rampage()
	{
        aniFishState.SetAnimation(0);
        aniFishState.gameObject.SetActive(true);

		// 폰트 비표시
		textMeshPlay_LineOut.gameObject.SetActive(false);
		textMeshPlay_Length.gameObject.SetActive(false);
	}

    public void ShowFishState_Drained()
    {
        aniFishState.SetAnimation(2);
        aniFishState.gameObject.SetActive(true);

		// 폰트 비표시
		textMeshPlay_LineOut.gameObject.SetActive(false);
		textMeshPlay_Length.gameObject.SetActive(false);
    }

    public void ShowFishState_Groggy()
    {
        aniFishState.SetAnimation(1);
        aniFishState.gameObject.SetActive(true);

		// 폰트 비표시
		textMeshPlay_LineOut.gameObject.SetActive(false);
		textMeshPlay_Length.gameObject.SetActive(false);
	}

	public void HideFishState()
	{
		aniFishState.gameObject.SetActive(false);

		// 폰트 표시
		textMeshPlay_LineOut.gameObject.SetActive(true);
		textMeshPlay_Length.gameObject.SetActive(true);
	}    
    
	// GUI LAYOUT에 의존성을 가지기 때문에 스테이지 시작시 AttachToLayout()함수를 호출해
	// 낚시 중간에 인터페이스 아틀라스 교체가 발생하지 않게 하고 GUI LAYOUT 에서 트래킹 시키게 한다
	// Attach / Detach를 하는 이유는 실시간으로 GUI가 변화하는 루틴 때문에 충돌이 발생하기 때문에
	public void AttachToLayout()
	{
		PlayObjectBase trackingObj = GUIFishingGaugeBase.aniLayout_Tension.GetAniTrackPlayObjectBaseForName("TENSION BAR");

		if (aniIndicator.parentPlayObject != trackingObj)
        {
            // 어태치
            trackingObj.playObjectManager.InsertToLast(aniHighIndicator);
			trackingObj.playObjectManager.InsertToLast(aniIndicator);
			trackingObj.playObjectManager.InsertToLast(textMeshPlay_LineOut);
			trackingObj.playObjectManager.InsertToLast(textMeshPlay_Length);
			trackingObj.playObjectManager.InsertToLast(textMeshPlay_RemainingBreakPointCount);
			trackingObj.playObjectManager.InsertToLast(aniFishState);
		}


		UpdateLengthText();

		aniFishState.gameObject.SetActive(false);
		aniIndicator.gameObject.SetActive(true);
		aniHighIndicator.gameObject.SetActive(true);
		textMeshPlay_LineOut.gameObject.SetActive(true);
		textMeshPlay_Length.gameObject.SetActive(true);
	}

	public void SetTension(float fTension_, bool bImmediate)
	{
		// 타겟 텐션 설정
		fToTension = fTension_;

		if (bImmediate == true)
		{
			fTension = fToTension;
			
			SetTensionPosition(fTension);
		}
	}

	void SetTensionPosition(float fTempTension)
	{
		// 파일이 tracking 중 이어야함
        if (aniIndicator.parentPlayObject == null)
        {
            return;
        }

		// 텐션이 1.0을 넘어갔을 때
		if (fTempTension >= 1.0f)
		{
			fTempTension = 1.0f;
		}

		//
		///////////////////////////////////////////////////////////
		// 각도 계산
		///////////////////////////////////////////////////////////
		//

		OrientedRect orect = aniIndicator.parentPlayObject.getCollisionBoxWithID(100);
		if (orect != null)		
		{
			Vector2 v2Center = orect.GetBoundaryRect().center;
			float fAngle_ = BF2Math.GetAngle(orect.p[2] - v2Center);
			float fAngle = Vector2.Angle(Vector2.right, orect.p[2] - v2Center)
				+ Vector2.Angle(Vector2.right, orect.p[0] - v2Center);

			aniIndicator.SetRotate(-fAngle_ - fAngle * fTempTension);

			//
			///////////////////////////////////////////////////////////
			// 하이텐션 알림기능 갱신
			///////////////////////////////////////////////////////////
			//

			// 하이텐션광고표시에서 쓸 오프셋을 계산
			float fAlarmOffset = (100.0f - ProAngler.shared.GetfHightensionBar()) / 100.0f;

			// 위치를 보정해줌
			aniHighIndicator.SetRotate(-fAngle_ - fAngle * fAlarmOffset);

			//
			///////////////////////////////////////////////////////////
			// 경고 에니메이션 갱신
			///////////////////////////////////////////////////////////
			//

			// 텐션이 HIGH CYCLE ZONE일 때
			if (fTempTension > 0.85f)
			{
				if (aniIndicator.CurrAniIdx != (int)enFISH_TENSION_ANI.HIGH)
				{
					aniIndicator.SetAnimation((int)enFISH_TENSION_ANI.HIGH);
					aniIndicator.bEndAnimation = false;
					aniIndicator.SetMaxLoopCnt(0);
				}
			}
			// 텐션이 CYCLE ZONE일 때
			// 스테이지 능력치에 따라서 경고의 시작 시점이 다를 수 있다.
			else if (fTempTension >= (100.0f - ProAngler.shared.GetfHightensionBar()) / 100.0f)
			{
				if (aniIndicator.CurrAniIdx != (int)enFISH_TENSION_ANI.CYCLE0 &&
					aniIndicator.CurrAniIdx != (int)enFISH_TENSION_ANI.CYCLE1 &&
					aniIndicator.CurrAniIdx != (int)enFISH_TENSION_ANI.START)
				{
					// 좀더 자연스럽도록 시작부분에 설정
					aniIndicator.SetAnimation((int)enFISH_TENSION_ANI.START);
					aniIndicator.bEndAnimation = false;

					// loop가 아니니까 다음 프레임에 딱 한번 루핑
					aniIndicator.SetMaxLoopCnt(1);
				}

			}
			// 텐션이 일반일 때
			else
			{
				if (aniIndicator.CurrAniIdx != (int)enFISH_TENSION_ANI.NORMAL)
				{
					aniIndicator.SetAnimation((int)enFISH_TENSION_ANI.NORMAL);
					aniIndicator.bEndAnimation = false;
					aniIndicator.SetMaxLoopCnt(0);
				}
			}
		}		
	}

	// 매 프레임마다 호출됨
	public void FixedUpdate()
	{
		///////////////////////////////////////////////////////////////////////
		// 컬러값 갱신
		///////////////////////////////////////////////////////////////////////

		// out 폰트 갱신
		textMeshPlay_Length.SetColor(StageManager.shared.aniColor);
		textMeshPlay_LineOut.SetColor(StageManager.shared.aniColor);

		///////////////////////////////////////////////////////////////////////
		// 값 갱신
		///////////////////////////////////////////////////////////////////////
		fTension = Mathf.Lerp(fTension, fToTension, 0.1f);
		if (fTension >= 1.0f)
		{
			fTension = 1.0f;
		}

		SetTensionPosition(fTension);

		//
		///////////////////////////////////////////////////////////
		// 라인 방출 및 로드 증가수치 갱신
		///////////////////////////////////////////////////////////
		//

		UpdateLengthText();

		aniIndicator.bSoundDisable = !(ProAngler.shared.state == enANGLER_ACTION_STATE.FISHING);
	}

	// 소멸되면서 호출
	void OnDestroy()
	{
	    shared = null;
	}
}
