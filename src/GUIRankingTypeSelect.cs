/*
 * Shows a menu for picking a ranking category. Awake builds a hidden panel under the shared
 * ranking main panel: a title, two columns of touchable category labels and a transparent
 * reset-ranking label. It also registers a touch handler under id 106, which OnDestroy removes.
 * Show fades the panel in and then deactivates the current stage map. Hide cancels pending
 * transitions and fades the panel out before deactivating it. Touching a label opens the world
 * record page or the detail page for that category and hides this menu.
 */
using UnityEngine;
using CyleDor.Ranking.Prilevik;
using ElmeMex.Game.BigFish2;

public class GUIRankingTypeSelect : MonoBehaviour
{
	
	protected internal PlayObjectPanel panel;
	SETextMesh_Play textTitle;
	SETextMesh_Play textFishes;
	SETextMesh_Play textSingle;
	SETextMesh_Play textMulti;
	SETextMesh_Play textAqua;

	SETextMesh_Play textMini_Casting;
	SETextMesh_Play textMini_LongCast;
	SETextMesh_Play textMini_Treasure;
	SETextMesh_Play textMini_SharkAttack;

	SETextMesh_Play textResetRanking;
	PlayObjectBlink blinkResetRanking;

	/// <summary>
	/// Set at the start of Show and Hide, before their fades finish, so it guards against repeated
	/// calls rather than reporting actual visibility.
	/// </summary>
	public bool bShow;

	void Awake()
	{
		// Awake reads GUIRankingMain.shared, so that object must already exist when this component
		// wakes.
		panel = PlayObjectPanel.CreatePanel(GUIRankingMain.shared.panel) ;
		panel.SetPosition(-BF2Screen.center);
		panel.gameObject.SetActive(false);

		textTitle = SETextMesh_Play.CreateTextMeshPlay(panel, 408040160);
		textTitle.SetPosition(480f, 80f);
		textTitle.SetCenterAlignment();

		// Each label sits yGap below the previous one, so the left column at x 260 lands at y 220,
		// 305, 390 and 475. Resetting i later gives the right column at x 700 the same rows.
		float yGap = 85;
		int i = 0;

		textFishes = SETextMesh_Play.CreateTextMeshPlay(panel, 408040170);
		textFishes.SetPosition(260f, 220f + yGap * i);
		i++;
		textFishes.SetCenterAlignment();

		textSingle = SETextMesh_Play.CreateTextMeshPlay(panel, 408040180);
		textSingle.SetPosition(260f, 220f + yGap * i);
		i++;
		textSingle.SetCenterAlignment();

		textMulti = SETextMesh_Play.CreateTextMeshPlay(panel, 408040190);
		textMulti.SetPosition(260f, 220f + yGap * i);
		i++;
		textMulti.SetCenterAlignment();

		textAqua = SETextMesh_Play.CreateTextMeshPlay(panel, 408040195);
		textAqua.SetPosition(260f, 220f + yGap * i);
		i++;
		textAqua.SetCenterAlignment();

		i = 0;

		textMini_Casting = SETextMesh_Play.CreateTextMeshPlay(panel, 408040200);
		textMini_Casting.SetPosition(700f, 220f + yGap * i);
		i++;
		textMini_Casting.SetCenterAlignment();

		textMini_LongCast = SETextMesh_Play.CreateTextMeshPlay(panel, 408040210);
		textMini_LongCast.SetPosition(700f, 220f + yGap * i);
		i++;
		textMini_LongCast.SetCenterAlignment();

		textMini_Treasure = SETextMesh_Play.CreateTextMeshPlay(panel, 408040220);
		textMini_Treasure.SetPosition(700f, 220f + yGap * i);
		i++;
		textMini_Treasure.SetCenterAlignment();
		
		textMini_SharkAttack = SETextMesh_Play.CreateTextMeshPlay(panel, 408040221);
		textMini_SharkAttack.SetPosition(700f, 220f + yGap * i);
		i++;
		textMini_SharkAttack.SetCenterAlignment();

		textResetRanking = SETextMesh_Play.CreateTextMeshPlay(panel, 408020400);//점수변경
		textResetRanking.SetPosition(480f, 615f);
		textResetRanking.SetCenterAlignment();
		// Starting at alpha 0 keeps the label invisible, and UpdateResetRank uses exactly this
		// zero alpha as its signal to fade the label in.
		textResetRanking.SetColor(new Color(1f, 1f, 1f, 0f));

		// The id 106 is the key OnDestroy uses to unregister this handler.
		InputControl.shared.ADD_DelegateMethod(
			new DelegateMethod_TouchBegin(TouchBegin), null, null, 106);

	}

	public void UpdateResetRank()
	{
		if(GUIRankingMain.shared.resetRank == null) return;
		if(textResetRanking == null) return;

		// The stored score is divided by 100 before localizing, e.g. m_score 12345 becomes 123.45.
		// m_scoreParam is used as the fish table key, and with no matching fish the label text is
		// left unchanged.
		float weight = stUserFishInfo.GetLocalizeWeight((float)GUIRankingMain.shared.resetRank.m_score / 100f);
		BF2TableElementFish tableFish = BF2Table.shared.GetElement_FISH(GUIRankingMain.shared.resetRank.m_scoreParam);
		if(tableFish == null) return;
		textResetRanking.textMesh.SetAppendFormatInTable(
			0, GUIRankingMain.shared.resetRank.m_nickname, weight, tableFish.GetElementStrName().GetString());

		// Only the first call, while alpha is still 0, starts the fade-in; later calls just
		// refresh the text.
		if(textResetRanking.GetColor().a == 0f){
			PlayObjectTransitionColor.CreateTransitionFadeIn(textResetRanking, 0.5f, ResetRankText_FadeInComplete);
		}
	}

	private void ResetRankText_FadeInComplete(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		// The blink is created once and then reused, so repeated fade-in completions do not stack
		// blinks.
		if(blinkResetRanking == null)
		{
			blinkResetRanking =  new PlayObjectBlink(playObjectBase, 0.7f, new Color(1f, 1f, 1f, 0.2f));
		}
	}

	void FixedUpdate()
	{
		// The blink only advances through this call, once per physics step.
		if(blinkResetRanking!=null) blinkResetRanking.FixedUpdate();
	}

	public void Show()
	{
		if(bShow)return;
		bShow = true;

		panel.gameObject.SetActive(true);

		// The fade-in waits 0.5 seconds, then runs for 0.5 seconds.
		PlayObjectTransitionColor.CreateTransitionFadeIn(panel, 0.5f, PlayObjectTransitionEndDelegate_Show).fDelay = 0.5f;
	}

	public void Hide()
	{
		if(!bShow) return;
		// Clears any transition still running on the panel, such as a delayed Show fade-in, before
		// the fade-out starts.
		PlayObjectTransitionManager.shared.Remove(panel);
		bShow = false;
		PlayObjectTransitionColor.CreateTransitionFadeOut(panel, 0.5f, PlayObjectTransitionEndDelegate_Hide);
	}

	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		// An inactive panel returns false so other handlers can take the touch.
		if(!panel.gameObject.activeSelf) return false;
		// While the panel is fading, touches are consumed without acting on any label.
		if(PlayObjectTransitionManager.shared.IsContain(panel)) return true;

		// Labels are tested in order and the first hit wins. Returning true consumes the touch.
		if(textFishes.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate())){
			BF2Sound.PlayButtonPush();
			GUIRankingMain.shared.guiWorldRecord.Show();
			Hide();
			return true;
		}
		else if(textSingle.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate())){
			BF2Sound.PlayButtonPush();
			GUIRankingMain.shared.guiDetailPage.Show(enRANKING_KIND.SINGLE);
			Hide();
			return true;
		}
		else if(textMulti.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate())){
			BF2Sound.PlayButtonPush();
			GUIRankingMain.shared.guiDetailPage.Show(enRANKING_KIND.MUTLI);
			Hide();
			return true;
		}
		else if(textAqua.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate())){
			BF2Sound.PlayButtonPush();
			GUIRankingMain.shared.guiDetailPage.Show(enRANKING_KIND.AQUARIUM);
			Hide();
			return true;
		}
		else if(textMini_Casting.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate())){
			BF2Sound.PlayButtonPush();
			GUIRankingMain.shared.guiDetailPage.Show(enRANKING_KIND.MINI_CASTING);
			Hide();
			return true;
		}
		else if(textMini_LongCast.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate())){
			BF2Sound.PlayButtonPush();
			GUIRankingMain.shared.guiDetailPage.Show(enRANKING_KIND.MINI_LONGCAST);
			Hide();
			return true;
		}
		else if(textMini_Treasure.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate())){
			BF2Sound.PlayButtonPush();
			GUIRankingMain.shared.guiDetailPage.Show(enRANKING_KIND.MINI_TREASURE);
			Hide();
			return true;
		}
		else if(textMini_SharkAttack.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate())){
			BF2Sound.PlayButtonPush();
			GUIRankingMain.shared.guiDetailPage.Show(enRANKING_KIND.MINI_SHARK);
			Hide();
			return true;
		}

		return false;
	}

	private void PlayObjectTransitionEndDelegate_Show(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		// Runs once the panel has fully faded in, hiding the stage map behind the menu.
		BF2Stage.shared.GetCurrentMap().stageTransform.gameObject.SetActive(false);
	}

	private void PlayObjectTransitionEndDelegate_Hide(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		// Deactivating only after the fade-out keeps the panel visible while it fades. It also
		// makes TouchBegin ignore further touches.
		panel.gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		// Removes the handler registered in Awake with the same id.
		InputControl.shared.DEL_DelegateMethod(106);
	}

}
