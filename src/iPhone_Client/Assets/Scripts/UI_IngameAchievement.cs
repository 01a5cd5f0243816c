/*
 * Shows achievement rewards one at a time on a popup panel, queuing any that arrive while one is
 * on screen. SetupReward appends an entry to the queue, builds the panel and its sprites and texts
 * on first use, and starts FadeIn only when nothing is showing or transitioning. FadeIn takes the
 * entry at the head of the queue, fills the texts, sizes the frame, registers touch and back
 * handlers, and fades the panel in. When the fade-in ends, the timer starts. Hide fades the panel
 * out, and the fade-out end handler either shows the next queued entry or tears the panel down,
 * fires delegate_rewardEnd and unregisters input.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIAchievementReward : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it refers to the live instance or null.
	/// </summary>
	public	static GUIAchievementReward		shared = null;

	private PlayObjectPanel 	panel;		
	private AnimationPlay		aniBG;
	private SpritePlay			sprLeft, sprRight;
	private SETextMesh_Play		textTitle, textExplain, textCoinPoint, textItems;

	/// <summary>
	/// bShow is true only from the end of a fade-in until Hide. fShowTime counts the seconds since
	/// that fade-in ended.
	/// </summary>
	private bool				bShow = false;
	private float				fShowTime = 0;

	/// <summary>
	/// FIFO queue. Index 0 is the next entry to display, and FadeIn removes it once it is on
	/// screen, so the count only covers entries still waiting.
	/// </summary>
	private List<BF2TableElementAchievement>	listTableAchievement = new List<BF2TableElementAchievement>();
	
	/// <summary>
	/// Called at most once per drained queue, then cleared, so a later batch needs it set again.
	/// </summary>
	protected internal DelegateMethod_Reward_End			delegate_rewardEnd = null;
	
	public	PlayObjectPanel GetPanel()
	{
		return panel;
	}

	void Awake()
	{
		shared = this;
	
		// Starts disabled so FixedUpdate does not advance the timer until a fade-in has finished.
		this.enabled = false;
	}

	public	bool IsShow()
	{
		if( panel == null )
			return	false;

		return panel.gameObject.activeSelf;
	}

	bool	BackPressed()
	{
		// Touch and back are ignored for the first 2 seconds of display. The method returns true
		// whether or not it hides.
		if( fShowTime >= 2.0f )
			Hide();

		return	true;
	}

	public	bool	TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		if( fShowTime >= 2.0f )
			Hide();

		return	true;
	}

	
	
	/// ********************************* 
	//   
	//   @Param	: uint achievementID
	//   @Return : void
	//   
	/// ********************************* 
	public	void	SetupReward(uint achievementID)
	{
		// A failed lookup reaches the overload as null and is dropped there.
		SetupReward(BF2Table.shared.GetElement_ACHIEVEMENT(achievementID));
	}
	
	
	public	void	SetupReward(BF2TableElementAchievement tableAchievement_)
	{
		if( tableAchievement_==null )
			return;
		
		// Queued even while another entry is visible. Entries show in arrival order.
		listTableAchievement.Add(tableAchievement_);
		
		// The panel is built once and reused for every queued entry until the queue drains and the
		// hide handler destroys it.
		if( panel==null )
		{
			PlayObjectBase		parent = BF2Global.shared.GetCurrentGUICustum();
			
			panel = PlayObjectPanel.CreatePanel(parent);
			panel.SetPosition(BF2Screen.center);
			
			aniBG = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.UI+"UI_ACHIEVEMENT.ANI", 0);

			// Both side sprites take their frame from the class of the entry that created the
			// panel. FadeIn does not change these frames for later entries.
			sprLeft = SpritePlay.CreateSpritePlay(panel, BF2FilePath.UI+"UI_ACHIEVEMENT.ISP", (int)tableAchievement_.GetAchievementClass());
			sprRight = SpritePlay.CreateSpritePlay(panel, BF2FilePath.UI+"UI_ACHIEVEMENT.ISP", (int)tableAchievement_.GetAchievementClass());
			// A negative x scale mirrors the right sprite so it faces the left one.
			sprRight.SetScale(-1, 1);

			textTitle = SETextMesh_Play.CreateTextMeshPlay(panel, 410050080);
			textTitle.SetPosition(0, -120);
			textTitle.SetCenterAlignment();
			
			textExplain = SETextMesh_Play.CreateTextMeshPlay(panel, 410050090);
			textExplain.SetPosition(0, -40);
			textExplain.SetCenterAlignment();

			textCoinPoint = SETextMesh_Play.CreateTextMeshPlay(panel, 410040010);
			textCoinPoint.SetPosition(0, 50);
			textCoinPoint.SetCenterAlignment();
			
			textItems = SETextMesh_Play.CreateTextMeshPlay(panel, 410040040);
			textItems.SetPosition(0, 100);
			textItems.SetCenterAlignment();
		}
		
		// Fades in only when idle. If a reward is already shown or fading, the new entry just
		// waits, and PlayObjectTransitionEndDelegate_Hide picks it up after the current one fades
		// out.
		if( bShow==false && PlayObjectTransitionManager.shared.IsContain(panel)==false )
			FadeIn();
	}
	
	void	FixedUpdate()
	{
		if( bShow )
		{
			fShowTime += Time.deltaTime;

			// Auto-hides after 5 seconds. Hide clears bShow, so this runs once per display.
			if( fShowTime >= 5.0f )
				Hide();

			// Re-anchors every tick: world origin when the panel hangs off the root GUI, otherwise
			// screen centre.
			if( panel.parentPlayObject == PlayObjectRootGUI.shared )
				panel.SetWorldPosition(Vector2.zero);
			else
				panel.SetWorldPosition(BF2Screen.center);
		}
	}

	public	void	PlayObjectTransitionEndDelegate_Show(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		// Enabling here makes the 2 s and 5 s thresholds count from full visibility, not from the
		// start of the fade.
		bShow = true;
		this.enabled = true;
		fShowTime = 0;
	}
	
	public	void	PlayObjectTransitionEndDelegate_Hide(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		// True when more entries were queued while this one was showing.
		bool bNext = (listTableAchievement.Count>0);
		
		if( bNext )
		{
			FadeIn();
		}
		else
		{		
			if( panel != null )
			{
				panel.Destroy();
				// Nulling the panel makes the next SetupReward rebuild it from scratch.
				panel = null;
				sprLeft = null; sprRight = null;
				textTitle = null; textExplain=null;
				textCoinPoint = null; textItems = null;
		
				// Invoked before it is cleared, so it runs exactly once when the last queued
				// reward leaves the screen.
				if( delegate_rewardEnd != null )
					delegate_rewardEnd();
				delegate_rewardEnd	= null;
				
				BF2SceneLevel.shared.UnLoadUnUsedAssets();
			}
		}
		
		if( !bNext )
		{
			// Input is released only when nothing more is queued. When a next entry exists, FadeIn
			// registers the handlers again.
			InputControl.shared.DEL_DelegateMethod( (int)enINPUT_LAYER.ACHIEVEMENT_LIST );
			InputControl.shared.DEL_DelegateMethod_BackPressed( (int)enINPUT_LAYER.ACHIEVEMENT_LIST );
		}
	}
	
	void	FadeIn()
	{
		if( panel == null )
			return;
		
		if( listTableAchievement.Count == 0 )
			return;

		BF2TableElementAchievement		table = listTableAchievement[0];
		
		// Chooses the title and explanation string-table entries by achievement class. A class not
		// listed keeps whatever table the texts already had.
		switch(table.GetAchievementClass())
		{
		case	enACHIEVEMENT_CLASS.BASIC:	
			textTitle.textMesh.SetTable(410050080);		textExplain.textMesh.SetTable(410050090);	
			break;
			
		case	enACHIEVEMENT_CLASS.BRONZE:
			textTitle.textMesh.SetTable(410050100);		textExplain.textMesh.SetTable(410050110);	
			break;

		case	enACHIEVEMENT_CLASS.SILVER:	
			textTitle.textMesh.SetTable(410050120);		textExplain.textMesh.SetTable(410050130);	
			break;

		case	enACHIEVEMENT_CLASS.GOLD:	
			textTitle.textMesh.SetTable(410050140);		textExplain.textMesh.SetTable(410050150);	
			break;
		}
		textTitle.textMesh.SetText(table.EleStrName.GetString());
		textExplain.textMesh.SetText(table.EleStrExplain_Complete.GetString());
		// The "n0" format adds group separators and no decimals under the current culture, e.g.
		// 12345 becomes "12,345".
		textCoinPoint.textMesh.SetAppendFormatInTable(0, table.coin.ToString("n0"), table.point.ToString("n0"));
		
		string		strItems = table.GetRewardItemString(BF2Table.shared.GetElement_STRING(410040040), BF2Table.shared.GetElement_STRING(410040045));
		
		// An empty item string hides the item line, which also keeps it out of the width
		// measurement below.
		if( strItems.Length > 0 )
		{
			textItems.textMesh.SetText(strItems);
			textItems.gameObject.SetActive(true);
		}
		else
			textItems.gameObject.SetActive(false);
		
		// Builds the union of all visible text bounds to size the frame.
		SERect		rectTitle, rectTemp;
		textTitle.GetBoundaryRect(out rectTitle);
		textExplain.GetBoundaryRect(out rectTemp);		rectTitle.MergeRect(rectTemp);

		textCoinPoint.GetBoundaryRect(out rectTemp);	rectTitle.MergeRect(rectTemp);
		
		if( textItems.gameObject.activeSelf )
		{
			textItems.GetBoundaryRect(out rectTemp);		rectTitle.MergeRect(rectTemp);
		}
		
		// The side sprites sit 75 units outside the text on each side, and the background art is
		// 600 wide at scale 1. For example, 450 of text gives a width of 600, sprites at ±300 and
		// a background scale of 1.
		float		fWidth = rectTitle.width + 150.0f;
		
		sprRight.SetPosition(fWidth/2, 0);
		sprLeft.SetPosition(-fWidth/2, 0);
		aniBG.SetScale(fWidth/600, 1);
		
		InputControl.shared.ADD_DelegateMethod(TouchBegin, null, null, (int)enINPUT_LAYER.ACHIEVEMENT_LIST);
		InputControl.shared.ADD_DelegateMethod_BackPressed(BackPressed, (int)enINPUT_LAYER.ACHIEVEMENT_LIST);
		
		PlayObjectTransitionColor.CreateTransitionFadeIn(panel, 1.0f, PlayObjectTransitionEndDelegate_Show );
		
		table = null;
		// Dequeued only after the display is set up, so the hide handler sees only the entries
		// still waiting.
		listTableAchievement.RemoveAt(0);
		
		SESoundManager.shared.PlayClip(enSoundType.ETC, 7);
		
		panel.UpdateAnimationRecursively();
	}
	
	public	void	Hide()
	{
		if( panel == null )
			return;
		
		// Ignored while any transition runs on the panel, so a touch during a fade cannot stack a
		// second fade-out.
		if( PlayObjectTransitionManager.shared.IsContain(panel) )
			return;
		
		bShow = false;
		// Stops FixedUpdate so the timer and auto-hide halt during the fade-out.
		this.enabled = false;
		
		PlayObjectTransitionColor.CreateTransitionFadeOut(panel, 1.0f, PlayObjectTransitionEndDelegate_Hide );
	}
	
	void OnDestroy()
	{
		shared = null;
		
		// Releases the input layer in case the component is destroyed mid-display.
		InputControl.shared.DEL_DelegateMethod( (int)enINPUT_LAYER.ACHIEVEMENT_LIST );
		InputControl.shared.DEL_DelegateMethod_BackPressed( (int)enINPUT_LAYER.ACHIEVEMENT_LIST );
	}
}
