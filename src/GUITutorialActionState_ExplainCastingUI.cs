/*
 * Introduces the casting screen. On entry four help bubbles fade in around the gauge and water
 * depth UI. After 2.5 seconds the step walks through three assistant lines, blinking first the
 * gauge and then the water depth panel. On the last line it lights the casting guide button and
 * waits for a press on the casting button, which starts the casting gauge step. The static shared
 * reference is only set while the step is active.
 */
using UnityEngine;

public class GUITutorialActionState_ExplainCastingUI : ActionStepStateBase
{
    public static GUITutorialActionState_ExplainCastingUI shared;

	private float fShowTime;
	private PlayObjectBlink blink_Gauge;
    private PlayObjectBlink blink_WaterDepth;

	private uint[] tableUIExplain = new uint[3]
	{
		407120030,              //게이지 UI에 대한 설명.
		407120040,              //파티클에 대한 설명.
		407120050,              //캐스팅 버튼에 대한 설명
	};

	/// <summary>
	/// Starts at -1 and steps forward each time the speech ends, e.g. 0 at 2.5 s, 1 about five
	/// seconds later and 2 after another five; it is held at 2 from then on.
	/// </summary>
	private int tableIndex = -1;

	private GUIGlobalSpeech speech_acc = new GUIGlobalSpeech();
	private GUIGlobalSpeech speech_Cursor = new GUIGlobalSpeech();
    private GUIGlobalSpeech speech_expectPower = new GUIGlobalSpeech();

    private GUIGlobalSpeech speech_WaterDepth = new GUIGlobalSpeech();

	public GUITutorialActionState_ExplainCastingUI()
	{
		
	}

	public override void FixedUpdate()
	{
        fShowTime += Time.deltaTime;
        // Nothing advances, not even the blinks, until 2.5 seconds have passed since the step
        // began.
        if (fShowTime < 2.5f)
            return;

        if (blink_Gauge != null)
        {
            blink_Gauge.FixedUpdate();
        }

        // blink_WaterDepth is still null during the first line, hence the null checks.
        if (blink_WaterDepth != null)
        {
            blink_WaterDepth.FixedUpdate();
        }

		if (!ProAssistant.IsSpeechON())
		{
			tableIndex++;
			if (tableIndex >= tableUIExplain.Length)
			{
                // With the index clamped, if the last line's speech ever ends it is spoken again
                // instead of running off the table.
                tableIndex = tableUIExplain.Length - 1;
			}

			if (tableIndex < tableUIExplain.Length)
			{
                if (tableIndex == 2)
                {
                    GUICastingButton.shared.SetGuideBtnActive();
                    blink_WaterDepth.End();
					// The very long duration keeps the last line up until StateOff hides it.
					ProAssistant.Speech(tableUIExplain[tableIndex], 99999.0f);
                }
                else if (tableIndex == 0)
                {
                    blink_Gauge = new PlayObjectBlink(GUICastingGauge.shared.aniBG,
                        0.5f, new Color(0.5f, 0.5f, 0.5f, 1.0f));
                    ProAssistant.Speech(tableUIExplain[tableIndex], 5.0f);
                }
                else if (tableIndex == 1)
                {
                    blink_Gauge.End();
                    blink_WaterDepth = new PlayObjectBlink(GUIWaterDepth.shared.aniBG,
                        0.5f, new Color(0.4f, 0.4f, 0.4f, 1.0f));
                    ProAssistant.Speech(tableUIExplain[tableIndex], 5.0f);
                }
            }
		}
	}
	
	public void PlayObjectTransitionEndDelegate(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
	}

	public override void StateOn()
	{
        shared = this;

        speech_acc.Set(enGUI_GLOBAL_SPEECH_TYPE.HELP, enGUI_GLOBAL_SPEECH_POINT.TOP_LEFT, 0.5f);
        speech_Cursor.Set(enGUI_GLOBAL_SPEECH_TYPE.HELP, enGUI_GLOBAL_SPEECH_POINT.TOP_RIGHT, 0.8f);
        speech_expectPower.Set(enGUI_GLOBAL_SPEECH_TYPE.HELP, enGUI_GLOBAL_SPEECH_POINT.TOP_LEFT, 0.3f);

        speech_acc.GetPanel().bApplyParentColor = false;
        speech_Cursor.GetPanel().bApplyParentColor = false;
        speech_expectPower.GetPanel().bApplyParentColor = false;

        speech_acc.TextMeshPlay.SetTable(406030010);
        speech_Cursor.TextMeshPlay.SetTable(406030020);
        speech_expectPower.TextMeshPlay.SetTable(406030030);

        speech_acc.GetPanel().SetPosition(206.0f, 87.0f);
        speech_acc.UpdateTRS();
        speech_acc.Show_FadeIn(1.5f);

        speech_Cursor.GetPanel().SetPosition(475.0f, 87.0f);
        speech_Cursor.UpdateTRS();
        speech_Cursor.Show_FadeIn(1.5f);

        speech_expectPower.GetPanel().SetPosition(627.0f, 106.0f);
        speech_expectPower.UpdateTRS();
        speech_expectPower.Show_FadeIn(1.5f);

        GUIStageCustum.shared.playObjectManager.InsertToLast(speech_acc.GetPanel());
        GUIStageCustum.shared.playObjectManager.InsertToLast(speech_Cursor.GetPanel());
        GUIStageCustum.shared.playObjectManager.InsertToLast(speech_expectPower.GetPanel());




        speech_WaterDepth.Set(enGUI_GLOBAL_SPEECH_TYPE.HELP, enGUI_GLOBAL_SPEECH_POINT.LEFT_UP, 0.5f);
        speech_WaterDepth.TextMeshPlay.SetTable(406030040);
        speech_WaterDepth.GetPanel().bApplyParentColor = false;
        speech_WaterDepth.GetPanel().SetPosition(87.0f, 272.0f);
        speech_WaterDepth.UpdateTRS();
        speech_WaterDepth.Show_FadeIn(1.5f);

        GUIStageCustum.shared.playObjectManager.InsertToLast(speech_WaterDepth.GetPanel());
	}

	public override void StateOff()
	{
        speech_acc.GetPanel().Destroy();
        speech_Cursor.GetPanel().Destroy();
        speech_expectPower.GetPanel().Destroy();
        speech_WaterDepth.GetPanel().Destroy();

        speech_acc = null;
        speech_Cursor = null;
        speech_expectPower = null;
        speech_WaterDepth = null;
        blink_Gauge.End(true);
        blink_WaterDepth.End(true);

        // SetActionState runs this before the next step's StateOn, so the gauge is reset and the
        // speech hidden before the casting gauge step starts polling the gauge and speaking.
        GUICastingGauge.shared.InitGaugeData();
        ProAssistant.HideSpeech();
        shared = null;
	}
	
	public override bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		if (tableIndex == 2)
		{
			// A touch only counts on the last line; a miss lights the guide button again so it
			// stays visible.
			if (GUICastingButton.shared.TouchBegin(vLTPos, touch))
            {
                GUIStageTutorial.shared.SetActionState(new GUITutorialActionState_CastingGauge());
            }
            else
            {
                GUICastingButton.shared.SetGuideBtnActive();
            }
		}
		
		return true;
	}

    public override void OnDestroy()
    {
        base.OnDestroy();

        shared = null;
    }
}
