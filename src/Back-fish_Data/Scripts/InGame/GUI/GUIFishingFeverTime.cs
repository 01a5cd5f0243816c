/*
 * Shows the remaining fever time as a minutes-and-seconds label on an effect animation. Awake
 * builds the animation and its text hidden and disables the component. Show enables it, so
 * FixedUpdate refreshes the label from ProAngler's fever time every fixed step until Hide fades it
 * out. setTime holds the last shown whole seconds, which lets FixedUpdate spot the 30-second and
 * zero crossings. Outside multiplay, MoveToLeft and MoveToRight slide the animation between vRight
 * and vLeft in two steps; in multiplay it stays at one spot and its text is hidden.
 */
using UnityEngine;

public class GUIFishingFeverTime : MonoBehaviour
{
	public static GUIFishingFeverTime shared = null;

	AnimationPlay aniFeverTime;
	SETextMesh_Play textFeverTime;

	int setTime;

	private Vector2 vRight = new Vector2(860, 220);
	private Vector2 vLeft = new Vector2(97, 140);

	void Awake()
	{
		shared = this;

		aniFeverTime = AnimationPlay.CreateAnimationPlay(GUIStageCustum.shared.panelController, BF2FilePath.EFFECT+"FISH_JUMP_FONT.ANI", 6);
        if (MultiplayData.shared.MultiplayActive)
            aniFeverTime.SetPosition(480, 600);
        else
    		aniFeverTime.SetPosition(860, 220);
        
		aniFeverTime.gameObject.SetActive(false);
		
		textFeverTime = SETextMesh_Play.CreateTextMeshPlay(aniFeverTime, 402040150);
		textFeverTime.linkTrackIndex = -1;
		textFeverTime.SetCenterAlignment();
		textFeverTime.SetPosition(0, 40);
        if (MultiplayData.shared.MultiplayActive)
            textFeverTime.gameObject.SetActive(false);
		
        
        if(StageManager.shared.bRightHand == false)
        {
            aniFeverTime.bXFlip = true;
        }
        
        
		// Disabled so FixedUpdate does not run until Show enables it.
		this.enabled = false;
	}

	void OnDestroy()
	{
		shared = null;
	}

	public void PlayObjectTransitionEndDelegate_ToLeft_Step1(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		aniFeverTime.SetPosition(vLeft - new Vector2(210, 0));
		PlayObjectTransitionPosition.CreateTransition(aniFeverTime, vLeft, 0.5f);
	}

	public void MoveToLeft()
	{
        if (MultiplayData.shared.MultiplayActive == false)
    		PlayObjectTransitionPosition.CreateTransition(aniFeverTime, vRight + new Vector2(210, 0), 0.5f, 0, PlayObjectTransitionEndDelegate_ToLeft_Step1);
	}

	public void PlayObjectTransitionEndDelegate_ToRight_Step1(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		aniFeverTime.SetPosition(vRight + new Vector2(210, 0));
		PlayObjectTransitionPosition.CreateTransition(aniFeverTime, vRight, 0.5f);
	}

	public void MoveToRight()
	{
        if (MultiplayData.shared.MultiplayActive == false)
    		PlayObjectTransitionPosition.CreateTransition(aniFeverTime, vLeft - new Vector2(210, 0), 0.5f, 0, PlayObjectTransitionEndDelegate_ToRight_Step1);
	}

	public void Show()
	{
		this.enabled = true;

		aniFeverTime.gameObject.SetActive(true);
		aniFeverTime.SetAnimation(6);

        if (MultiplayData.shared.MultiplayActive == false)
        {
            aniFeverTime.SetPosition(vRight);
    		PlayObjectTransitionColor.CreateTransitionFadeIn(aniFeverTime, 0.5f, null);
        }
        TimeTextUpdate();
    }

    public void TimeTextUpdate()
    {
        // Truncates to whole seconds, so 95.7 gives 1 minute 35 seconds.
        setTime = (int)ProAngler.shared.fFeverTime;
        
        int minute = setTime / 60;
        int second = setTime % 60;
        
        textFeverTime.textMesh.SetAppendFormatInTable(0, minute, second);
    }

	public void PlayObjectTransitionEndDelegate_Hide(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		aniFeverTime.gameObject.SetActive(false);
	}

	public void Hide()
	{
		// The guard keeps a second call from starting another fade-out.
		if(this.enabled == false)
			return;
		
		this.enabled = false;
		
		PlayObjectTransitionColor.CreateTransitionFadeOut(aniFeverTime, 0.5f, PlayObjectTransitionEndDelegate_Hide);
	}

	public void FixedUpdate()
	{
        // Keeping the old value makes each threshold fire only on the step it is crossed; for
        // example, going from 31 to 30 switches to animation 7 once.
        int oldTime = setTime;
        TimeTextUpdate();
        
        // 마지막 30초부터 깜빡임으로 표시
        if (oldTime > 30 && setTime <= 30)
            aniFeverTime.SetAnimation(7);
        
        // 피버타임 끝났을 때 사라지기
        if (oldTime > 0 && setTime <= 0)
        {
            Hide();
        }

        // Mutes the animation's sound while the angler is in the MISSING or SUCCESS state, or
        // while the multiplay result is showing.
        aniFeverTime.bSoundDisable = ProAngler.shared.state == enANGLER_ACTION_STATE.MISSING ||
            ProAngler.shared.state == enANGLER_ACTION_STATE.SUCCESS ||
            (GUIStageMultiResult.shared != null && GUIStageMultiResult.shared.IsShow() == true);
	}

}
