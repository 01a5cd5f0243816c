/*
 * Owns the assistant character on a stage. Awake sets the static shared instance, loads the
 * animation, speech bubble and exclamation effect, fills the state table, enters the first state
 * and registers for touch input. Each fixed step forwards to the current state object, clips the
 * speech bubble and counts down the speech timer, and animation callbacks reach the current state
 * the same way. The static Speech, HideSpeech and IsSpeechON calls do nothing when no instance
 * exists.
 */
using UnityEngine;


public class ProAssistant : MonoBehaviour
{
	public static ProAssistant shared = null;	
	
	// 어시스턴트 캐릭터
	protected internal enASSISTANT					assistant;
	
	// 어시스턴트 에니메이션 재생 클래스
	protected internal AnimationPlay				animationPlay;
	
	// 액션 스테이트 클래스를 모아두는 배열
	internal AssistantActionBase[] actions = new AssistantActionBase[(int)enASSISTANT_ACTION_STATE.MAX];
	
	// 현재 상태
	public	enASSISTANT_ACTION_STATE				state;
	
	// 스피치 관련, 스피치 출력될 수 있는 텍스트 백업
	public GUIGlobalSpeech speech = new GUIGlobalSpeech();
	
	// 스피치 살아있는 시간
	float fSpeechShowTime = 0;
	
	// 집중시
	protected internal AnimationPlay aniExclamation;
	
	// 액션스테이트 초기화
	void Initialize_Action()
	{
		actions[(int)enASSISTANT_ACTION_STATE.NONE] = new AssistantActionBase(this);
		actions[(int)enASSISTANT_ACTION_STATE.STAND] = new AssistantActionStand(this);
		actions[(int)enASSISTANT_ACTION_STATE.MOVE_IN] = new AssistantActionMoveIn(this);
		actions[(int)enASSISTANT_ACTION_STATE.MOVE_OUT] = new AssistantActionMoveOut(this);
		
		if(StageManager.shared.tableStage.UIID == 301010091)
		{
			SetState(enASSISTANT_ACTION_STATE.MOVE_IN);
		} else
		{
			SetState(enASSISTANT_ACTION_STATE.STAND);
		}
		
		animationPlay.playEndDelegate = PlayEndDelegate;
		animationPlay.eventOccurDelegate = EventOccurDelegate;
		animationPlay.bAlwaysChildPlay = true;
	}
	
	// 에니메이션 로드 & 스피치 로드 & 에니메이션 액션 로드
	void LoadResources()
	{
		string sPatch = string.Empty;
		
		speech.Set(enGUI_GLOBAL_SPEECH_TYPE.NORMAL, enGUI_GLOBAL_SPEECH_POINT.BOTTOM_LEFT, 0.3f);
		
		if(assistant == enASSISTANT.ELECTRA)
		{
			speech.SetPosition(new Vector2(345, 640-115));
			sPatch = BF2FilePath.CHARACTER + "ELECTRA_MOTION.ANI";
		}
		else if( assistant == enASSISTANT.AL)
		{
			sPatch = BF2FilePath.CHARACTER + "AL_MOTION.ANI";
			speech.SetPosition(new Vector2(360, 500));
		}
		
		animationPlay = AnimationPlay.CreateAnimationPlay(sPatch, 0);
		animationPlay.SetPosition(new Vector2(330, 640));
		animationPlay.gameObject.name = "ProAssistant";

		aniExclamation = AnimationPlay.CreateAnimationPlay(BF2FilePath.EFFECT + "EFFECT_EMOTION.ANI", 0 );
		aniExclamation.gameObject.SetActive(false);
		aniExclamation.SetPlayEnd_InActivate();

		if(assistant == enASSISTANT.AL)
		{
			aniExclamation.SetPosition(animationPlay.GetPosition() + new Vector2(0, -(250-105)));
		}
		else if(assistant == enASSISTANT.ELECTRA)
		{
			aniExclamation.SetPosition(animationPlay.GetPosition() + new Vector2(0, -(230-110)));
		}
		
		
		BF2Stage_Map_Layer stage_map_layer = BF2Stage.shared.GetCurrentMap().GetStageMapLayer(BF2STAGE_LAYER.C);
		stage_map_layer.stageTransform.playObjectManager.InsertToLast(aniExclamation);
		
		// On stage 301010091 the assistant and its speech panel go to PlayObjectRoot's object
		// manager instead of map layer C, and the speech text keeps its default anchor.
		if(StageManager.shared.tableStage.UIID == 301010091)
		{
			PlayObjectRoot.shared.playObjectManager.InsertToLastBefore(animationPlay);
			PlayObjectRoot.shared.playObjectManager.InsertToLastBefore(speech.GetPanel());
		}
		else
		{
			stage_map_layer.stageTransform.playObjectManager.InsertToLast( animationPlay );

			speech.TextMeshPlay.SetAnchor(TextAnchor.MiddleCenter);
			stage_map_layer.stageTransform.playObjectManager.InsertToLast( speech.GetPanel() );
		}

		if(!StageManager.shared.bRightHand)
			speech.textMeshPlay.bXFlip = true;
	}
	
	#region MonoMethod
	void Awake()
	{
		shared = this;
		
		assistant = StageManager.shared.assistant;
		
		// LoadResources must run first, because Initialize_Action's SetState calls StateOn, which
		// drives animationPlay, and then attaches delegates to animationPlay.
		LoadResources();
		Initialize_Action();

		// 219 is the key for this registration, and OnDestroy removes it with the same key.
		InputControl.shared.ADD_DelegateMethod(TouchBegin, TouchMove, TouchEnd, 219);
	}
	
	// 터치디스패치
	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		return actions[(int)state].TouchBegin(vLTPos,touch);
	}
	
	public void TouchMove(Vector2 vLTPos, BF2Touch touch)
	{	
	}
	
	public void TouchEnd(Vector2 vLTPos, BF2Touch touch)
	{
	}
	
	// 액션 스테이트 업데이트
	void FixedUpdate()
	{
		// While the stage is paused, both the state updates and the speech countdown stop.
		if( BF2Stage.shared.GetCurrentMap().stageTransform.GetPauseCount() > 0 )
			return;
		
		actions[(int)state].FixedUpdate();
		
		// 스피치 처리 중간부분 업데이트
		if( speech != null && speech.GetPanel().gameObject.activeSelf )
		{
			if(StageManager.shared.bRightHand)
			{
				SERect _rectClip = new SERect(300, 0, 760, 640);
				
				_rectClip.MultplyMatrix(BF2Stage.shared.GetCurrentMap().stageTransform.matAniMatrix_Inverse);
				
				speech.ClipScale(_rectClip);
			}
			else
			{
				// The left-handed layout uses a different screen strip and swaps the clip's left
				// and right edges after the inverse transform. LoadResources also mirrors the
				// speech text for this layout.
				SERect _rectClip = new SERect(200, 0, 660, 640);

				_rectClip.MultplyMatrix(BF2Stage.shared.GetCurrentMap().stageTransform.matAniMatrix_Inverse);

				BF2Math.Swap(ref _rectClip.right, ref _rectClip.left);
				speech.ClipScale(_rectClip);
			}
			
			// Counts down in seconds. Inside FixedUpdate, Time.deltaTime is the fixed step, so
			// with a 0.02 s step the default 4 s lasts 200 ticks. A value of 0 means no timed
			// hide.
			if(fSpeechShowTime > 0)
			{
				fSpeechShowTime -= Time.deltaTime;
				if(fSpeechShowTime <= 0)
				{
					HideSpeech();
				}
			}
		}
	}
	
	// 액션 상태 설정
	public void SetState(enASSISTANT_ACTION_STATE newState)
	{
		// The old state sees the new one in StateOff and the new state gets the old one in
		// StateOn. The field changes last, so during StateOn it still holds the previous state.
		actions[(int)state].StateOff(newState);
		actions[(int)newState].StateOn(state);
		state = newState;
	}
	
	public bool IsSpeechOn()
	{
		if(speech == null)
			return false;
			
		if( speech.GetPanel().gameObject.activeSelf )
			return true;
	
		return false;
	}
	
	public static void HideSpeech()
	{
		if( null == shared)
			return;
		
		shared.PrivateHideSpeech();
	}
	
	// 스피치 출력상황
	void PrivateHideSpeech()
	{
		if(speech == null)
			return;
		
		if(!speech.GetPanel().gameObject.activeSelf)
			return;
		
		// Zeroing the timer keeps FixedUpdate from hiding the speech again.
		fSpeechShowTime = 0;
		
		speech.Hide_ScaleDOWN(0.5f);
	}
	
	public static bool IsSpeechON()
	{
		if( null == shared)
			return false;
		
		return shared.speech.bIsON();
	}
	
	public static void Speech(uint tableID)
	{
		if( null == shared)
			return;
		
		shared.PrivateSpeech(tableID);
	}
	public static void Speech(uint tableID, float fShowTime)
	{
		if(null == shared)
			return;
		
		shared.PrivateSpeech(tableID, fShowTime);
	}
	
	void PrivateSpeech(uint tableID)
	{
		// Goes through the static two-argument Speech, which gives a default show time of 4
		// seconds.
		Speech(tableID, 4);
	}
	
	void PrivateSpeech(uint tableID, float fShowTime)
	{
		if(null == speech)
			return;
		
		// The timer is set before the duplicate check, so repeating the line already on screen
		// extends its time without replaying the scale-up.
		fSpeechShowTime = fShowTime;
		
		if(speech.TextMeshPlay.GetTable() != null &&
		   speech.TextMeshPlay.GetTable().UIID == tableID &&
		   speech.GetPanel().gameObject.activeSelf)
		   return;

		speech.TextMeshPlay.SetTable(tableID);
		
		speech.UpdateTRS();
		speech.GetPanel().gameObject.SetActive(true);
		speech.Show_ScaleUP(0.5f);
	}
	
	void CheckFishingGutIntersection()
	{
		SERect rectBoundBase;
		animationPlay.GetBoundaryRect(out rectBoundBase);
		rectBoundBase.MultplyMatrix(BF2Stage.shared.GetCurrentMap().stageTransform.matAniMatrix_Inverse);
		
		bool bHaveToLitlle = false;
		
		// Walks the fishing line's curve in parameter steps of 0.3 from 0 up to the last control
		// point index, testing each segment against the assistant's bounds in stage coordinates.
		// Example: 4 control points give a max of 3, so it samples 0, 0.3 up to 2.7, then 3
		// (clamped), and since 3 is not below 2.95 the loop stops.
		float index = 0;
		float max_index = WellMadeFishingGut.shared.bezierRender.GetControlPointCount()-1;
		
		Vector2 vCP_0 = Vector2.zero;
		WellMadeFishingGut.shared.bezierRender.GetCurvePoint(index, ref vCP_0);
		
		do
		{
			index += 0.3f;
			if(index>max_index)
				index = max_index;
			
			Vector2 vCP_1 = Vector2.zero;
			WellMadeFishingGut.shared.bezierRender.GetCurvePoint(index, ref vCP_1);			// Next
			
			if(rectBoundBase.IntersectionLine(vCP_0, vCP_1))
			{
				bHaveToLitlle = true;
				
				break;
			}
			
			vCP_0 = vCP_1;
			
		}while(index<max_index-0.05f);
		
		// Alpha moves 0.5 per second: down to 0.1 while any segment crosses the assistant and back
		// up to 1 otherwise, so a full fade from 1 to 0.1 takes 1.8 s.
		float fOpacity = animationPlay.GetColor().a;
		if(bHaveToLitlle)
		{
			fOpacity -= Time.deltaTime/2;
			if(fOpacity<=0.1f)
				fOpacity = 0.1f;
		}
		else
		{
			fOpacity += Time.deltaTime/2;
			if(fOpacity>=1.0f)
				fOpacity=1.0f;
		}

		animationPlay.SetColor(new Color(1,1,1,fOpacity));
	}
	
	void LateUpdate()
	{
	}
	
	void PlayEndDelegate(PlayObjectBase obj)
	{
		actions[(int)state].PlayEnd();
	}
	
	void EventOccurDelegate(PlayObjectBase obj, AnimationEventBase eventBase)
	{
		actions[(int)state].EventOccur(eventBase);
	}
	
	#endregion	
	#region MonoMethod
	void OnDestroy()
	{
		shared = null;
		
		InputControl.shared.DEL_DelegateMethod(219);
	}
	#endregion
}
