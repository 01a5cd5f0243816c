/*
 * Shows the world-record ranking screen as a horizontally scrolling row of fish cards. Each card
 * pairs a bar for the player's own best weight with a bar for the top recorded weight. Show sends
 * a top-scores request, and ServerEventHandler passes the reply to PrivateShow. PrivateShow fills
 * and sorts the cards, then fades the panel in. Touch callbacks and Update share the drag state to
 * scroll the row with inertia, rubber-band edges and snapping. A short tap on a card opens the
 * detail page for that fish and hides this screen.
 */
using UnityEngine;
using System.Collections.Generic;
using CyleDor.Ranking.Prilevik;
using Comm2Prilevik = CyleDor.Ranking.Prilevik.Comm2Prilevik;
using ElmeMex.Game.BigFish2;

/// <summary>
/// One card in the scrolling row, built on its own child panel of the scroll panel that is passed
/// in.
/// </summary>
public class GUIRankingWorldRecord_Fish
{
	public PlayObjectPanel panel;

	public BF2TableElementFish tableFish;

	public SpritePlay sprMyGraph;
	public SpritePlay sprBestGraph;

	public SETextMesh_Play textMyWeight;
	public SETextMesh_Play textBestWeight;
	/// <summary>
	/// Last weight given to Set, kept so cards can be ordered by Sort.
	/// </summary>
	public float fBestWeight;

	public SETextMesh_Play textFishName;

	public SETextMesh_Play textUserName;

	public SETextMesh_Play textWeight;
	
	/// <summary>
	/// Builds the two bars and the weight and name labels, and sets the fish name once from the
	/// table element. Weights and the champion name stay empty until Set is called.
	/// </summary>
	public GUIRankingWorldRecord_Fish(PlayObjectBase parent, BF2TableElementFish tableFish_)
	{
		panel = PlayObjectPanel.CreatePanel(parent);
		tableFish = tableFish_;

		sprMyGraph = SpritePlay.CreateSpritePlay(
			panel, 
			BF2FilePath.UI + "RANKING/RANKING.ISP",
			14);
		sprMyGraph.SetPosition(20f, 0f);
		
		sprBestGraph = SpritePlay.CreateSpritePlay(
			panel, 
			BF2FilePath.UI + "RANKING/RANKING.ISP",
			15);
		sprBestGraph.SetPosition(77f, 0f);
		
		textMyWeight = SETextMesh_Play.CreateTextMeshPlay(panel, 408040286);
		textBestWeight = SETextMesh_Play.CreateTextMeshPlay(panel, 408040286);

		textFishName = SETextMesh_Play.CreateTextMeshPlay(panel, 408050020);
		textFishName.textMesh.SetText(tableFish.GetElementStrName().GetString());
		textFishName.SetPosition(47f, 48f);
		textFishName.SetCenterAlignment();
		
		textUserName = SETextMesh_Play.CreateTextMeshPlay(panel, 408050030);
		textUserName.SetPosition(47f, 81f);
		textUserName.SetCenterAlignment();
		
		textWeight = SETextMesh_Play.CreateTextMeshPlay(panel, 408040285);
		textWeight.SetPosition(47f, 115f);
		textWeight.SetCenterAlignment();

	}

	/// <summary>
	/// Comparison for List.Sort that orders cards by fBestWeight from heaviest to lightest, so 12.5
	/// comes before 3.0, and equal weights compare as 0.
	/// </summary>
	public static int Sort(GUIRankingWorldRecord_Fish fish1, GUIRankingWorldRecord_Fish fish2)
	{
		if(fish1.fBestWeight > fish2.fBestWeight)
		{
			return -1;
		}
		else if(fish1.fBestWeight < fish2.fBestWeight)
		{
			return 1;
		}
		else return 0;
	}

	/// <summary>
	/// Applies SetZTest to every sprite and text mesh on the card, both bars and all five labels.
	/// </summary>
	public void SetZTest()
	{
		sprMyGraph.SetZTest();
		sprBestGraph.SetZTest();
		textMyWeight.textMesh.SetZTest();
		textBestWeight.textMesh.SetZTest();
		textFishName.textMesh.SetZTest();
		textWeight.textMesh.SetZTest();
		textUserName.textMesh.SetZTest();
	}

	/// <summary>
	/// Scales each bar to its weight as a share of fMaxWeight and places its label just past the
	/// bar's end. For example, fMyWeight 5 and fMaxWeight 20 give my = 0.25, a bar 75 pixels long
	/// at y = -75, and its label at y = -92.
	/// </summary>
	public void Set(string chapionName, float fMyWeight, float fBestWeight_, float fMaxWeight)
	{
		fBestWeight = fBestWeight_;

		float maxHeight = 300f;
		float my = fMyWeight / fMaxWeight;
		float best = fBestWeight / fMaxWeight;
		// Ratios are capped at 1, so a weight above fMaxWeight still draws at most the full 300
		// pixels.
		if(my >= 1) my = 1f;
		if(best >= 1) best = 1;

		// The height is negative, so the bar grows upward from the card's base line, and the bar
		// is moved to the same offset.
		sprMyGraph.SetScalePixel(sprMyGraph.GetCurrSprWidth(), -maxHeight * my);
		sprMyGraph.SetPosition(sprMyGraph.GetPosition().x, -maxHeight * my);

		textMyWeight.textMesh.SetAppendFormatInTable(
			0, stUserFishInfo.GetLocalizeWeight(fMyWeight));
		textMyWeight.SetPosition(
			sprMyGraph.GetPosition().x, -maxHeight * my - 17f);
		textMyWeight.SetCenterAlignment();

		sprBestGraph.SetScalePixel(sprMyGraph.GetCurrSprWidth(), -maxHeight * best);
		sprBestGraph.SetPosition(sprBestGraph.GetPosition().x, -maxHeight * best);

		textBestWeight.textMesh.SetAppendFormatInTable(
			0, stUserFishInfo.GetLocalizeWeight(fBestWeight));
		textBestWeight.SetPosition(
			sprBestGraph.GetPosition().x, -maxHeight * best - 17f);
		textBestWeight.SetCenterAlignment();

		textUserName.textMesh.SetText(chapionName);

		textWeight.textMesh.SetAppendFormatInTable(0, stUserFishInfo.GetLocalizeWeight(fBestWeight));
	}

}

/// <summary>
/// Ranking screen controller that drives the request and reply cycle through BFPacketHandler and
/// owns the scrolling card row.
/// </summary>
public class GUIRankingWorldRecord : BFPacketHandler
{

	#region Variables

	protected internal PlayObjectPanel panel;

	bool bShow = false;

	SETextMesh_Play textTitle;
	SETextMesh_Play textTitleSub;

	SpritePlay sprBG;
	SpritePlay sprMyColor;
	SpritePlay sprBestColor;

	SpritePlay sprMaskLeft;
	SpritePlay sprMaskRight;

	PlayObjectPanel panelScroll;

	SETextMesh_Play textCaptionFish;
	SETextMesh_Play textCaptionChampion;
	SETextMesh_Play textCaptionWeight;

	/// <summary>
	/// Leftmost x allowed for panelScroll, set by PrivateShow from the card count; 0 is the
	/// rightmost.
	/// </summary>
	float fScrollMinX;

	bool bDrag;
	bool bDragEnd;
	Vector2 vDragPrev;
	/// <summary>
	/// Sum of the absolute horizontal movement during one drag, which TouchEnd uses to tell a tap
	/// from a drag.
	/// </summary>
	float fDragSize;
	float fDragSpeed;
	/// <summary>
	/// Sign of the last nonzero drag speed, +1 or -1, which picks the snapping direction in Update.
	/// </summary>
	float fScrollDir;

	/// <summary>
	/// Finger that owns the current drag. Move and end events from any other finger are ignored.
	/// </summary>
	int fingerID;

	List<GUIRankingWorldRecord_Fish> listRank = new List<GUIRankingWorldRecord_Fish>();

	/// <summary>
	/// Horizontal screen range where a drag may start. UpdateList also uses it to decide which
	/// cards stay active.
	/// </summary>
	float fViewMinX = 125;
	float fViewMaxX = 944f;

	/// <summary>
	/// Horizontal distance between neighbouring cards, which is also the snapping step.
	/// </summary>
	float fXGap = 146;

	#endregion Variables

	#region Methods

	//-------------------------------------------------------------------------
	// BFPacketHandler
	//-------------------------------------------------------------------------
	
	protected override void Awake()
	{
		base.Awake();

		// Panel is offset by the screen center, so child positions below are in screen-style
		// coordinates.
		panel = PlayObjectPanel.CreatePanel(GUIRankingMain.shared.panel, "GUIRankingWorldRecord");
		panel.SetPosition(-BF2Screen.center);

		textTitle = SETextMesh_Play.CreateTextMeshPlay(panel, 408040230);
		textTitle.SetPosition(40f, 75f);
		textTitle.SetLeftCenterAlignment();

		textTitleSub = SETextMesh_Play.CreateTextMeshPlay(panel, 408020390);
		textTitleSub.SetPosition(40f, 115f);
		textTitleSub.SetLeftCenterAlignment();


		sprBG = SpritePlay.CreateSpritePlay(panel, BF2FilePath.UI + "RANKING/RANKING.ISP", 11);
		sprBG.SetPosition(480f, 320f);

		sprMyColor = SpritePlay.CreateSpritePlay(panel, BF2FilePath.UI + "RANKING/RANKING.ISP", 12);
		sprMyColor.SetPosition(111f, 230f);
		sprMyColor.CreateText(408040240);
		sprMyColor.GetTextMesh_Play().SetPosition(0f, 24f);
		sprMyColor.GetTextMesh_Play().SetCenterUpAlignment();

		sprBestColor = SpritePlay.CreateSpritePlay(panel, BF2FilePath.UI + "RANKING/RANKING.ISP", 13);
		sprBestColor.SetPosition(111f, 370f);
		sprBestColor.CreateText(408040250);
		sprBestColor.GetTextMesh_Play().SetPosition(0f, 24f);
		sprBestColor.GetTextMesh_Play().SetCenterUpAlignment();

		textCaptionFish = SETextMesh_Play.CreateTextMeshPlay(panel, 408040260);
		textCaptionFish.SetCenterAlignment();
		textCaptionFish.SetPosition(111f, 535f);

		textCaptionChampion = SETextMesh_Play.CreateTextMeshPlay(panel, 408040270);
		textCaptionChampion.SetCenterAlignment();
		textCaptionChampion.SetPosition(111f, 570f);

		textCaptionWeight = SETextMesh_Play.CreateTextMeshPlay(panel, 408040280);
		textCaptionWeight.SetCenterAlignment();
		textCaptionWeight.SetPosition(111f, 605f);



		// Two mask sprites cover the left and right edges of the scroll area.
		sprMaskLeft = SpritePlay.CreateMask(panel);
		sprMaskLeft.SetPosition(0f, 0f);
		sprMaskLeft.SetScalePixel(200f, 640f);

		sprMaskRight = SpritePlay.CreateMask(panel);
		sprMaskRight.SetPosition(934f, 0f);
		sprMaskRight.SetScalePixel(100f, 640f);

		// A fixed parent panel positions the row, so panelScroll can move with x = 0 as its
		// resting start.
		PlayObjectPanel parentPanelScroll = PlayObjectPanel.CreatePanel(panel, "GUIRankingWorldRecord_ScrollPosition");
		parentPanelScroll.SetPosition(220f, 490f);

		panelScroll = PlayObjectPanel.CreatePanel(parentPanelScroll, "GUIRankingWorldRecord_Scroll");
		panelScroll.SetPosition(0f, 0f);

		// Creates one card for each fish element in the table folder, starting with zero-height
		// bars through Set with a max of 1.
		foreach(BF2TableElementFish tableFish in BF2Table.shared.GetFolder(TABLE_ELEMENT_TYPE.BF_FISH, 20101u).GetElements())
		{
			GUIRankingWorldRecord_Fish p = new GUIRankingWorldRecord_Fish(panelScroll, tableFish);

			p.Set("", 0, 0, 1);

			listRank.Add(p);

			p.SetZTest();
		}

		// Starts hidden; PrivateShow activates the panel once data arrives.
		panel.gameObject.SetActive(false);

		// Registers the three touch handlers under key 108; OnDestroy removes them with the same
		// key.
		InputControl.shared.ADD_DelegateMethod(
			new DelegateMethod_TouchBegin(TouchBegin),
			new DelegateMethod_TouchMove(TouchMove),
			new DelegateMethod_TouchEnd(TouchEnd),
			108);
	}

	#region Request

	/// <summary>
	/// Opens the screen indirectly, since drawing happens only after the server answers with
	/// rankings.
	/// </summary>
	public void Show() {
		Request(requestSend_GetTopRanking);
	}

	//-- [Send Packet to Server] ---------------------------
	bool requestSend_GetTopRanking(bool bConnect) {
		// Sends only when connected: it pushes a waiting indicator for GET_TOP_RANKING, then asks
		// the server for fish top scores.
		if (bConnect) {
			GUIGlobalWaitingServerResponse.Shared().PushResponse(NOTIFY_EVENT_CODE.GET_TOP_RANKING);
			BFProxyServer.shared.Server.GetFishTopScores();
			return true;
		}

		return false;
	}

	//-- [Process Server Response] -------------------------
	protected override void ServerEventHandler(NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2) {
		base.ServerEventHandler(code, retCode, param1, param2);

		switch(code) {
			case NOTIFY_EVENT_CODE.GET_TOP_RANKING:
				// Replies are handled only while a response is awaited. A nonzero retCode clears
				// the wait without showing anything.
				if(bWaitingResponse) {
					bWaitingResponse = false;

					if(retCode == 0u) {
						Comm2Prilevik.UserRankingInfo[] rankingInfos = (Comm2Prilevik.UserRankingInfo[])param1;

						PrivateShow(rankingInfos);
					}
				}
				break;

			case NOTIFY_EVENT_CODE.DISCONNECT_FROM_PRILEVIK:
				// On disconnect during a wait, pops the waiting indicator and clears bShow so a
				// later Show can try again.
				if(bWaitingResponse) {
					GUIGlobalWaitingServerResponse.Shared().PopResponse(NOTIFY_EVENT_CODE.GET_TOP_RANKING);
					bShow = false;
				}
				bWaitingResponse = false;
				break;
		}
	}

	#endregion Request

	/// <summary>
	/// Does nothing if already shown. It resets the scroll to the start and fades the panel in
	/// after a 0.5-second delay.
	/// </summary>
	private void PrivateShow(Comm2Prilevik.UserRankingInfo[] rankingInfos)
	{
		if(bShow) return;

		bShow = true;

		panel.gameObject.SetActive(true);

		panelScroll.SetPosition(0f, 0f);
		
		PlayObjectTransitionColor.CreateTransitionFadeIn(panel, 0.5f, PlayObjectTransitionEndDelegate_Show).fDelay = 0.5f;

		// Largest score across all entries; scores are divided by 100 into weights, and the floor
		// of 1 keeps the bar divisions from using a zero maximum.
		float fMaxWeight = 1f;

		for(int i = 0; i < rankingInfos.Length; i++)
		{
			if(fMaxWeight < (float)rankingInfos[i].m_score / 100f)
				fMaxWeight = (float)rankingInfos[i].m_score / 100f;
		}

		for(int i = 0; i < rankingInfos.Length; i++)
		{
			RANK_MODE rankMode = (RANK_MODE)rankingInfos[i].m_rankMode;
			uint fishID = 0;
			// Drops the first five characters of the rank mode's enum name and parses the rest as
			// a number. Entries that do not parse are skipped.
			if(uint.TryParse(rankMode.ToString().Remove(0,5), out fishID))
			{
				// Adding this offset gives the value that is compared to each card's UIID. Only
				// the first matching card gets the champion name, the player's stored max weight
				// and the record.
				fishID += 201010000u;

				foreach(GUIRankingWorldRecord_Fish w in listRank)
				{
					if(w.tableFish.UIID == fishID)
					{
						float myWeight = UserFishRecord.shared.FishRecord.GetFishCatchInfo(fishID).maxFishInfo.fWeight;
						
						w.Set(
							rankingInfos[i].m_nickname,
							myWeight,
							(float)rankingInfos[i].m_score / 100f,
							fMaxWeight);

						break;
					}
				}
			}
		}

		// Sorts heaviest record first, then lays the cards out fXGap apart in that order and
		// activates the first eight.
		listRank.Sort(GUIRankingWorldRecord_Fish.Sort);

		int card = 0;

		foreach(GUIRankingWorldRecord_Fish r in listRank)
		{
			if(card < 8)
				r.panel.gameObject.SetActive(true);
			r.panel.SetPosition(card * fXGap, 0f);
			card ++;
		}

		// With 12 cards, fScrollMinX = -(12 - 5) * 146 = -1022, so the last five cards can be
		// brought into view.
		fScrollMinX = -(listRank.Count  - 5) * fXGap;
	}

	/// <summary>
	/// Starts a 0.5-second fade out; the end callback disables the component and deactivates the
	/// panel.
	/// </summary>
	public void Hide()
	{
		if(!bShow) return;
		bShow = false;
		PlayObjectTransitionColor.CreateTransitionFadeOut(panel, 0.5f, PlayObjectTransitionEndDelegate_Hide);
	}

	/// <summary>
	/// Returns true to claim the touch. It claims touches during a fade and touches from a second
	/// finger mid-drag. It passes on touches above y 133 and outside the view range.
	/// </summary>
	public bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		if(!panel.gameObject.activeSelf) return false;
		if(PlayObjectTransitionManager.shared.IsContain(panel)) return true;

		if(bDrag && fingerID != touch.fingerId)
		{
			return true;
		}

		if(touch.GetLTScreenPositionRate().y < 1f * 133f)
		{
			return false;
		}

		float posX = touch.GetLTScreenPositionRate().x;

		// Starting a drag resets the accumulated size and the speed.
		if(fViewMinX <= posX && posX <= fViewMaxX)
		{
			fDragSize = 0f;
			fingerID = touch.fingerId;
			vDragPrev = touch.GetLTScreenPositionRate();
			fDragSpeed = 0;
			bDrag = true;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Moves the row by the horizontal delta since the last event and keeps that delta as the
	/// current speed for inertia.
	/// </summary>
	public void TouchMove(Vector2 vLTPos, BF2Touch touch)
	{
		if(fingerID != touch.fingerId) return;

		if(bDrag)
		{
			fDragSize += Mathf.Abs((touch.GetLTScreenPositionRate() - vDragPrev).x);

			Scrolling((touch.GetLTScreenPositionRate() - vDragPrev).x);
			fDragSpeed= (touch.GetLTScreenPositionRate() - vDragPrev).x;
			vDragPrev = touch.GetLTScreenPositionRate();

			if(fDragSpeed != 0f)
				fScrollDir = fDragSpeed / Mathf.Abs(fDragSpeed);
		}
	}

	/// <summary>
	/// Takes the larger of the last move delta and the final delta, in the direction of the final
	/// delta, and clamps it to ±10 as the release speed.
	/// </summary>
	public void TouchEnd(Vector2 vLTPos, BF2Touch touch)
	{
		if(fingerID != touch.fingerId) return;

		if(bDrag)
		{
			float moveSpeed = (touch.GetLTScreenPositionRate() - vDragPrev).x;

			if(moveSpeed < 0)
				fDragSpeed = Mathf.Min(fDragSpeed, moveSpeed);
			else
				fDragSpeed = Mathf.Max(fDragSpeed, moveSpeed);

			if(Mathf.Abs(fDragSpeed) > 10f)
			{
				fDragSpeed = fDragSpeed / Mathf.Abs(fDragSpeed) * 10f;
			}

			if(fDragSpeed != 0f)
				fScrollDir = fDragSpeed / Mathf.Abs(fDragSpeed);

			bDrag = false;
			bDragEnd = true;

			// Less than 4 pixels of total movement counts as a tap. The first card whose bounds
			// contain the point opens the detail page, and this screen hides.
			if(fDragSize < 4)
			{
				foreach(GUIRankingWorldRecord_Fish w in listRank)
				{
					if(w.panel.checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate()))
					{
						GUIRankingMain.shared.guiDetailPage.Show(enRANKING_KIND.FISH, w.tableFish);
						Hide();
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Skipped during a drag. Otherwise it takes the first of four states: inertia while |speed|
	/// &gt; 3, easing back from past either end, or snapping after a release.
	/// </summary>
	void Update()
	{
		if(bDrag)
		{
			return;
		}

		if(fDragSpeed > 3)
		{
			// Speed decays by 10 per second. It is zeroed once Scrolling reports the row has gone
			// more than 150 past an end.
			fDragSpeed = fDragSpeed - 10f * Time.deltaTime;

			if(Scrolling(fDragSpeed))
			{
				fDragSpeed = 0f;
			}
		}
		else if(fDragSpeed < -3)
		{
			fDragSpeed = fDragSpeed + 10f * Time.deltaTime;

			if(Scrolling(fDragSpeed))
			{
				fDragSpeed = 0f;
			}

		}
		else if(panelScroll.GetPosition().x > 0f)
		{
			// Moves back toward x = 0 by a share of the overshoot each frame, about deltaTime ×
			// 10, and cancels any pending snap.
			float fDelta = Mathf.Lerp(0f, panelScroll.GetPosition().x, Time.deltaTime * 10f);
			Scrolling(- fDelta);
			
			bDragEnd = false;
		}
		else if(panelScroll.GetPosition().x < fScrollMinX)
		{
			float fBound = panelScroll.GetPosition().x - fScrollMinX;
			float fDelta = Mathf.Lerp(0f, fBound, Time.deltaTime * 10f);
			Scrolling(- fDelta);

			bDragEnd = false;
			
		}
		else if(bDragEnd)
		{
			// Distance past the last card step; for example, x = -300 gives 300 % 146 = 8. The row
			// eases by that amount, or toward the next step, in the direction of fScrollDir.
			int overX = (int)Mathf.Abs((int)panelScroll.GetPosition().x) % (int)fXGap;
			float moveX = 0f;
			if(fScrollDir == 1f)
			{
				moveX = Mathf.Lerp(0f, overX, Time.deltaTime * 2f);
				if(moveX > overX) moveX = overX;
				Scrolling(moveX);
			}
			else
			{
				moveX = Mathf.Lerp(0f, fXGap - overX, Time.deltaTime * 2f);
				if(moveX > overX) moveX = overX;
				Scrolling(- moveX);
			}

			if(overX < 1f)
			{
				bDragEnd = false;
			}
		}

		// Speeds under 1 are zeroed so inertia does not creep.
		if(Mathf.Abs(fDragSpeed) < 1f)
			fDragSpeed = 0f;
	}

	/// <summary>
	/// Applies the offset with resistance. A target between 0 and 150 beyond an edge moves at half
	/// rate; more than 150 beyond moves at a tenth and returns true.
	/// </summary>
	bool Scrolling(float fPos)
	{
		Vector2 v = panelScroll.GetPosition();
		float posX = v.x + fPos;
		bool boundary = false;

		if(posX > 150f)
		{
			posX = v.x + fPos * 0.1f;
			boundary = true;
		}
		else if(posX > 0f)
		{
			posX = v.x + fPos * 0.5f;
		}
		
		if(posX < fScrollMinX - 150f)
		{
			posX = v.x + fPos * 0.1f;
			boundary = true;
		}
		else if(posX < fScrollMinX)
		{
			posX = v.x + fPos * 0.5f;
		}

		panelScroll.SetPosition(posX, v.y);

		// Refreshes the matrix before UpdateList, which reads aniMatrix to place each card.
		panelScroll.UpdateAniMatrix();

		UpdateList();
		
		panelScroll.UpdateAnimationRecursively();

		return boundary;
	}

	void UpdateList()
	{
		// Widens or narrows the view range about the screen center by the horizontal scale of
		// panelScroll.
		float fMaxX = BF2Screen.center.x + (fViewMaxX - BF2Screen.center.x) * panelScroll.aniMatrix._11;
		float fMinX = BF2Screen.center.x + (fViewMinX - BF2Screen.center.x) * panelScroll.aniMatrix._11;

		foreach(GUIRankingWorldRecord_Fish f in listRank)
		{
			// Each card's origin in screen space. For example, at scale 1, a card at x = -30 is
			// hidden, because -30 ≤ 125 - 146 = -21; a card at x ≥ 944 is also hidden.
			Vector2 v = (f.panel.localMatrix * panelScroll.aniMatrix).MultiplyVector2(Vector2.zero);

			if(v.x <= fMinX - fXGap)
			{
				f.panel.gameObject.SetActive(false);
			}
			else if(v.x >= fMaxX)
			{
				f.panel.gameObject.SetActive(false);
			}
			else
			{
				f.panel.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Turning enabled on once the fade-in ends lets Update start running the scroll physics.
	/// </summary>
	private void PlayObjectTransitionEndDelegate_Show(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		this.enabled = true;
	}
	
	private void PlayObjectTransitionEndDelegate_Hide(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		this.enabled = false;
		panel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Unregisters the touch handlers added in Awake under the same key.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		InputControl.shared.DEL_DelegateMethod(108);
	}

	#endregion Methods
}
