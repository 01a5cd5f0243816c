/*
 * Keeps a column of at most three multiplayer item icons and turns a touch on one into an item
 * use. PushItem takes an icon from a pool, appends it, and evicts the oldest icon when the column
 * is full. TouchBegin finds the touched icon, sends the item to the room, and removes it. Removed
 * icons fade out and then go back to the pool through ItemDestroy_End. listAniItemIcons and
 * listItems are kept index-aligned by every add and remove.
 */
using UnityEngine;
using System.Collections.Generic;
using ElmeMex.Game.BigFish2;

public class GUIStageMultiItem : MonoBehaviour {
	const int maxItemCount = 3;
	
	public static GUIStageMultiItem shared;
	
	PlayObjectPanel panel;
	
	/// <summary>
	/// Parallel to listItems: the icon at index i shows the item at index i, so both lists must be
	/// changed together.
	/// </summary>
	List<AnimationPlay> listAniItemIcons = new List<AnimationPlay>();
	List<enMULTI_ITEM> listItems = new List<enMULTI_ITEM>();
	/// <summary>
	/// Holds inactive icons for reuse. An icon returns here only after its fade-out callback runs.
	/// </summary>
	List<AnimationPlay> listAniPool = new List<AnimationPlay>();
	
	void Awake()
	{
		shared = this;
		panel = PlayObjectPanel.CreatePanel(GUIStageCustum.shared, "GUIStageMultiItem");
		// Creates maxItemCount + 1 icons (four). When a full column pushes, the evicted icon is
		// still fading and has not returned to the pool when the new icon is taken.
		for (int i = 0; i < maxItemCount + 1; i++) {
			AnimationPlay aniPlay = AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.BUTTON + "UI_MULTI_BUTTON.ANI");
			aniPlay.gameObject.SetActive(false);
			listAniPool.Add(aniPlay);
		}
		
		InputControl.shared.ADD_DelegateMethod(
			new DelegateMethod_TouchBegin(TouchBegin), null, null, (int)enINPUT_LAYER.MULTI_ITEM
		);
	}
	
	/// <summary>
	/// Returns true only when an item was actually used. The guarded branches below show a message
	/// and return false instead.
	/// </summary>
	bool TouchBegin(Vector2 vLTPos, BF2Touch touch)
	{
		for (int i = 0; i < listAniItemIcons.Count; i++) {
			if (listAniItemIcons[i].checkBoundaryRectWithPoint(touch.GetLTScreenPositionRate())) {
				BF2Sound.PlayButtonPush();
				// This item is refused when the first entry in the multi-user list has the local
				// user's nickname.
				if (listItems[i] == enMULTI_ITEM.ATTACK_DOWNGRADE && GUIStageMultiUserInfo.shared.listMultiUser.Count > 0 && GUIStageMultiUserInfo.shared.listMultiUser[0].multiUser.serverUserInfo.Nickname.Equals(UserProfileInfo.shared.GetUserName())) {
					bool bPassIt = false;
					// Appends the current font entry for a moment, so that the loop also checks
					// the message now on screen. It is removed right after, which prevents the
					// same message from being queued twice.
					GUIFishingFont.shared.listFontData.Add(GUIFishingFont.shared.currentFontData);
					foreach (stGUI_FISHING_FONT_DATA fontData in GUIFishingFont.shared.listFontData) {
						if (fontData.fontAni == enGUI_FISHING_FONT_ANI.CUSTUM_MESSAGE_GOOD && fontData.tableID == 403020390) {
							bPassIt = true;
						}
					}
					GUIFishingFont.shared.listFontData.RemoveAt(GUIFishingFont.shared.listFontData.Count - 1);
					if (!bPassIt) {
						GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.CUSTUM_MESSAGE_GOOD, 403020390, false);
					}
					return false;
				}
				
				if (listItems[i] == enMULTI_ITEM.HELP_GUARD) {
					bool bPassIt = false;
					GUIFishingFont.shared.listFontData.Add(GUIFishingFont.shared.currentFontData);
					foreach (stGUI_FISHING_FONT_DATA fontData in GUIFishingFont.shared.listFontData) {
						if (fontData.fontAni == enGUI_FISHING_FONT_ANI.CUSTUM_MESSAGE_GOOD && fontData.tableID == 403020410) {
							bPassIt = true;
						}
					}
					GUIFishingFont.shared.listFontData.RemoveAt(GUIFishingFont.shared.listFontData.Count - 1);
					if (!bPassIt) {
						GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.CUSTUM_MESSAGE_GOOD, 403020410, false);
					}
					return false;
				}
				
				// The room is told about every usable item. The three help items listed next are
				// also applied locally, to the local user's serial number.
				BFProxyServer.shared.CachedMultiRoom.PlayMultiItem((byte)listItems[i]);
				
				if (listItems[i] == enMULTI_ITEM.HELP_BIGFISH ||
					listItems[i] == enMULTI_ITEM.HELP_FISHES ||
					listItems[i] == enMULTI_ITEM.HELP_GROUNDBAIT) {
					StageMultiItem.shared.Apply(MultiplayData.shared.GetMyUser().serverUserInfo.UserSN, 0, listItems[i]);
				}
				
				RemoveItem(i, false);
				UpdatePosition(false);
				return true;
			}
		}
		return false;
	}
	
	void RemoveItem(int index, bool bTrash)
	{
		// An out-of-range index is ignored.
		if (listAniItemIcons.Count <= index) {
			return;
		}
		
		PlayObjectTransitionManager.shared.Remove(listAniItemIcons[index]);
		PlayObjectTransitionColor.CreateTransitionFadeOut(listAniItemIcons[index], 0.25f, ItemDestroy_End);
		if(bTrash){
			// Subtracting (-100, 0) slides an evicted icon 100 units right. A used icon slides 100
			// units left.
			PlayObjectTransitionPosition.CreateTransition(listAniItemIcons[index], listAniItemIcons[index].GetPosition() - new Vector2(-100, 0), 0.25f);
		} else {
			PlayObjectTransitionPosition.CreateTransition(listAniItemIcons[index], listAniItemIcons[index].GetPosition() - new Vector2(100, 0), 0.25f);
		}
		
		enMULTI_ITEM item = listItems[index];
		
		listAniItemIcons.RemoveAt(index);
		listItems.RemoveAt(index);
		
		// Only an evicted guard is reported with false. This mirrors the true report that PushItem
		// sends when a guard is added.
		if (bTrash && item == enMULTI_ITEM.HELP_GUARD) {
			BFProxyServer.shared.CachedMultiRoom.AcquireMultiItem(2, false);
		}
	}
	
	public void RemoveGuardItem()
	{
		for (int i = 0; i < listItems.Count; i++) {
			if (listItems[i] == enMULTI_ITEM.HELP_GUARD) {
				RemoveItem(i, false);
				UpdatePosition(false);
				return;
			}
		}
	}
	
	public bool HasItem(enMULTI_ITEM item_)
	{
		foreach (enMULTI_ITEM item in listItems) {
			if (item == item_) {
				return true;
			}
		}
		return false;
	}

	public void PlayEndDelegate_GetEnd(PlayObjectBase obj)
	{
		AnimationPlay aniPlay = obj as AnimationPlay;
		// Runs once after the opening clip ends. It moves on to the next clip, then clears itself.
		aniPlay.SetAnimation(aniPlay.CurrAniIdx + 1);
		aniPlay.playEndDelegate = null;
	}
	
	public void PushItem(enMULTI_ITEM item)
	{
		if (listAniItemIcons.Count >= maxItemCount) {
			RemoveItem(0, true); // oldest one has to be deleted
		}
		if (listAniPool.Count == 0) {
			listAniPool.Add(AnimationPlay.CreateAnimationPlay(panel, BF2FilePath.BUTTON + "UI_MULTI_BUTTON.ANI"));
		}
		
		AnimationPlay aniPlay = listAniPool[0];
		listAniPool.RemoveAt(0);
		aniPlay.playEndDelegate = PlayEndDelegate_GetEnd;
		aniPlay.UpdateAniMatrix();
		// Each item uses a pair of clips: item 3 plays clip 6 first, then clip 7 through
		// PlayEndDelegate_GetEnd.
		aniPlay.SetAnimation((int)item * 2);
		aniPlay.SetColor(Color.white);
		// The icon stays hidden and appears after 0.25 s, while the evicted icon fades out.
		aniPlay.gameObject.SetActive(false);
		aniPlay.SetActiavteWithDelay(0.25f);
		
		listAniItemIcons.Add(aniPlay);
		listItems.Add(item);
		UpdatePosition(true);
		
		if (item == enMULTI_ITEM.HELP_GUARD) {
			BFProxyServer.shared.CachedMultiRoom.AcquireMultiItem(2, true);
		}
	}
	
	void UpdatePosition(bool bPushItem)
	{
		for (int i = 0; i < listAniItemIcons.Count; i++) {
			// Slot i sits at y = 240 + 90·i, so the third icon (i = 2) lands at y = 420. A newly
			// pushed last icon snaps into place, and the others glide there.
			Vector2 posDest = new Vector2(890, 240 + 90 * i);
			if (bPushItem && listAniItemIcons.Count - 1 == i) {
				listAniItemIcons[i].SetPosition(posDest);
			} else {
				PlayObjectTransitionPosition.CreateTransition(listAniItemIcons[i], posDest, 0.25f);
			}
		}
	}
	
	void ItemDestroy_End(enPLAYOBJECT_TRANSITION transitionType, PlayObjectBase playObjectBase)
	{
		playObjectBase.gameObject.SetActive(false);
		listAniPool.Add(playObjectBase as AnimationPlay);
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.F9))
		{
			enMULTI_ITEM item;
			do {
				// The range is 0 to 10. The roll repeats only for a guard that is already held, so
				// there is never a second guard.
				item = (enMULTI_ITEM)Random.Range(0, 11);
			} while(item == enMULTI_ITEM.HELP_GUARD && HasItem(item));
			
			PushItem(item);
		}
	}
	
	void OnDestroy()
	{
		shared = null;
		// Removes the touch handler that was registered for this layer in Awake.
		InputControl.shared.DEL_DelegateMethod((int)enINPUT_LAYER.MULTI_ITEM);
	}
}
