/*
 * Tracks the timed effects of multiplayer items for each player. A server notification is decoded
 * in ServerEventHandler and routed to Apply once per target. Apply plays the local effect and
 * passes a duration to SetItemTime, which stores it under the player's nickname and shows the item
 * icon. FixedUpdate counts each duration down and removes the icon when it runs out. A guard
 * stored by HELP_GUARD absorbs the next item from the recorded source. The shared instance is set
 * in Awake and cleared in OnDestroy.
 */
#define LOG_OFF_
using UnityEngine;
using System.Collections.Generic;
using ElmeMex.Game.BigFish2;
public class MultiItemTime
{
	public enMULTI_ITEM item = enMULTI_ITEM.NONE;
	public float fTime = 0;
}
public class StageMultiItem : BFPacketHandler
{
	public static StageMultiItem shared = null;

	protected override void Awake()
	{
		base.Awake();
		shared = this;
	}

	/// <summary>
	/// Remaining seconds per item, keyed by nickname rather than SN, because the GUI looks players
	/// up by nickname. Entries are never removed; an expired entry just keeps a non-positive time.
	/// </summary>
	Dictionary<string, List<MultiItemTime> > dicListItemTime = new Dictionary<string, List<MultiItemTime> >();

	/// <summary>
	/// Unknown SNs are ignored. Reapplying an item refreshes its timer instead of stacking: confuse
	/// with 4 s left, hit again, becomes 15 s. AddItem is called on every application, including
	/// refreshes.
	/// </summary>
	void SetItemTime(uint sn, enMULTI_ITEM item, float fTime)
	{
		if (!MultiplayData.shared.dicUsers.ContainsKey(sn))
            return;
		
		string nick = MultiplayData.shared.dicUsers[sn].serverUserInfo.Nickname;
		if (!dicListItemTime.ContainsKey(nick))
		{
			dicListItemTime.Add(nick, new List<MultiItemTime>());
		}
		
		List<MultiItemTime> listTime = dicListItemTime[nick];
		
		bool bOverride = false;
		for(int i = 0; i < listTime.Count; i++)
		{
			if (listTime[i].item == item)
			{
				listTime[i].fTime = fTime;
				bOverride = true;
				break;
			}
		}
		if (!bOverride)
		{
            MultiItemTime data = new MultiItemTime();
			listTime.Add(data);
			data.item = item;
			data.fTime = fTime;
		}
		
		GUIStageMultiUser guiUser = GUIStageMultiUserInfo.shared.GetGUIMultiUser(nick);
		if (guiUser != null)
		{
			guiUser.AddItem(item);
		}
	}
	
	/// <summary>
	/// Only the local player's entries are checked, and only a positive remaining time counts. This
	/// means expired entries that stay in the list are correctly treated as absent.
	/// </summary>
	public bool isHasItemTime(enMULTI_ITEM item)
	{
		string nick = MultiplayData.shared.GetMyUser().serverUserInfo.Nickname;
		if (!dicListItemTime.ContainsKey(nick))
		{
			return false;
		}
		
		List<MultiItemTime> listTime = dicListItemTime[nick];
		for(int i = 0; i < listTime.Count; i++)
		{
			if (listTime[i].item == item && listTime[i].fTime > 0)
			{
				return true;
			}
		}
		return false;
	}
		
	/// <summary>
	/// In FixedUpdate, Time.deltaTime is the fixed step, so a 7 s flash at 0.02 s per step expires
	/// after about 350 steps. Players with no GUI entry are skipped, so their timers do not run
	/// down.
	/// </summary>
	void FixedUpdate()
	{
		foreach(KeyValuePair<string, List<MultiItemTime> > item in dicListItemTime)
		{
			GUIStageMultiUser user = GUIStageMultiUserInfo.shared.GetGUIMultiUser(item.Key);
			if (user == null)
				continue;
			
			List<MultiItemTime> listTime = item.Value;
			for(int i = 0; i < listTime.Count; i++)
			{
				if (listTime[i].fTime > 0)
				{
					listTime[i].fTime -= Time.deltaTime;
					if (listTime[i].fTime < 0)
					{
						user.RemoveItem(listTime[i].item);
						// Only the local player has sound or fish-group effects to undo when an
						// item expires.
						if (item.Key.Equals(MultiplayData.shared.GetMyUser().serverUserInfo.Nickname))
						{
							switch(listTime[i].item)
							{
							case enMULTI_ITEM.ATTACK_WAVE:
								SESoundManager.shared.StopClip(enSoundType.NPC,29);
								break;
							case enMULTI_ITEM.HELP_FISHES:
								if (EffectFishGroup.shared != null)
								{
									EffectFishGroup.shared.HideFishGroup();
								}
								break;
							}
						}
					}
				}
			}
		}
	}
		
	/// <summary>
	/// Applies an item to player sn, sent by player fromSN. An active guard recorded against the
	/// same sender swallows this item and is consumed, whatever the item is.
	/// </summary>
	public void Apply(uint sn, uint fromSN, enMULTI_ITEM item)
	{
		float fTime = 0;
		if (MultiplayData.shared.dicUsers.ContainsKey(sn) && MultiplayData.shared.dicUsers[sn].bDefenceON && MultiplayData.shared.dicUsers[sn].defenceFromSN == fromSN)
		{
			MultiplayData.shared.dicUsers[sn].bDefenceON = false;
			MultiplayData.shared.dicUsers[sn].defenceFromSN = 0;
			return;
		}
		
		switch(item)
		{
		// Guard arms the defence with no timer, so fTime stays 0 and no icon is stored. The local
		// player's guard button is removed.
		case enMULTI_ITEM.HELP_GUARD:
			if (!MultiplayData.shared.dicUsers.ContainsKey(sn))
                break;
			MultiplayData.shared.dicUsers[sn].bDefenceON = true;
			MultiplayData.shared.dicUsers[sn].defenceFromSN = fromSN;
			if (sn == MultiplayData.shared.GetMyUser().serverUserInfo.UserSN)
			{
				GUIStageMultiItem.shared.RemoveGuardItem();
				GUIFishingFont.shared.ShowFont(enGUI_FISHING_FONT_ANI.CUSTUM_MESSAGE_GOOD, 403020400, false);
			}
			break;

		case enMULTI_ITEM.ATTACK_WAVE:
			if (sn == MultiplayData.shared.GetMyUser().serverUserInfo.UserSN)
			{
				SESoundManager.shared.StopClip(enSoundType.NPC,29);
				SESoundManager.shared.PlayClip(enSoundType.NPC,29);
				StageManager.shared.SetWaveEffect(10);
			}
			// Durations here match the local effect lengths, such as 10 s for the wave, so the
			// icon expires with the effect.
			fTime = 10;
			break;
		// Downgrade is instant: it plays an effect on the target's panel but has no duration.
		case enMULTI_ITEM.ATTACK_DOWNGRADE:
			if (MultiplayData.shared.dicUsers.ContainsKey(sn))
			{
				SESoundManager.shared.PlayClip(enSoundType.GUI,37);
				GUIStageMultiUser guiUser = GUIStageMultiUserInfo.shared.GetGUIMultiUser(MultiplayData.shared.dicUsers[sn].serverUserInfo.Nickname);
				if (guiUser != null)
				{
					guiUser.ShowEffect(3);
				}
			}
			break;
		case enMULTI_ITEM.ATTACK_FLASH:
			if (sn == MultiplayData.shared.GetMyUser().serverUserInfo.UserSN)
			{
				SESoundManager.shared.PlayClip(enSoundType.GUI,36);
				StageLeftMode.shared.SetFlashEffect(7);
			}
			fTime = 7;
			break;
		case enMULTI_ITEM.ATTACK_CONFUSE:
			if (sn == MultiplayData.shared.GetMyUser().serverUserInfo.UserSN)
			{	
				SESoundManager.shared.PlayClip(enSoundType.GUI,38);
				ProAngler.shared.SetConfuse(15);
			}
			fTime = 15;
			break;
		case enMULTI_ITEM.ATTACK_LIGHTING:
			if (sn == MultiplayData.shared.GetMyUser().serverUserInfo.UserSN)
			{
				ProAngler.shared.SetLighting(5);
			}
			fTime = 5;
			break;
		case enMULTI_ITEM.ATTACK_EXHASUTION:
			if (sn == MultiplayData.shared.GetMyUser().serverUserInfo.UserSN)
			{
				ProAngler.shared.SetLowStaminaTime(30);
			}
			fTime = 30;
			break;
		case enMULTI_ITEM.ATTACK_SYTATIA:
			if (sn == MultiplayData.shared.GetMyUser().serverUserInfo.UserSN)
			{
				// The steal sequence starts only while fishing and only if one is not already
				// running. The 30 s timer is recorded in either case.
				if (ProAngler.shared.state == enANGLER_ACTION_STATE.FISHING && StageSytatiaSteal.shared == null)
					StageSytatiaSteal.Create();
			}
			fTime = 30;
			break;
		case enMULTI_ITEM.HELP_FISHES:
			if (sn == MultiplayData.shared.GetMyUser().serverUserInfo.UserSN)
			{
				SESoundManager.shared.PlayClip(enSoundType.GUI,39);
				if (ProAngler.shared.state == enANGLER_ACTION_STATE.STAND && EffectFishGroup.shared != null)
				{
					EffectFishGroup.shared.ShowFishGroup();
				}
			}
			fTime = 60;
			break;
		case enMULTI_ITEM.HELP_GROUNDBAIT:
			if (sn == MultiplayData.shared.GetMyUser().serverUserInfo.UserSN)
			{
				SESoundManager.shared.PlayClip(enSoundType.GUI,39);
			}
			fTime = 60;
			break;
		case enMULTI_ITEM.HELP_BIGFISH:
			if (sn == MultiplayData.shared.GetMyUser().serverUserInfo.UserSN)
			{
				SESoundManager.shared.PlayClip(enSoundType.GUI,39);
			}
			fTime = 90;
			break;
		}
		// Items whose case leaves fTime at 0 are never stored. These include guard, downgrade and
		// any item type without a case.
		if (fTime > 0)
		{
			SetItemTime(sn,item,fTime);
		}
	
	}

	
	/// <summary>
	/// The notification carries two item slots. The first is applied only for a help-fishes item
	/// with a zero score delta, with the arguments passed in the shown order.
	/// </summary>
	protected override void ServerEventHandler(NOTIFY_EVENT_CODE code, uint retCode, object param1, object param2)
	{
		base.ServerEventHandler(code, retCode, param1, param2);

		switch(code)
		{
		case NOTIFY_EVENT_CODE.NOTIFY_OPPO_PLAYED_ITEM:
			AppliedItemInfo itemInfo = (AppliedItemInfo)param1;

			if (itemInfo.FirstItemType == (int)enMULTI_ITEM.HELP_FISHES && itemInfo.FirstTargetScoreDelta == 0)
			{
				Apply(itemInfo.FirstItemUserSN,itemInfo.FirstTargetSN,(enMULTI_ITEM)itemInfo.FirstItemType);
			}

			// These second-slot items are applied to their own user as both target and source.
			// They are skipped for the local player.
			if (itemInfo.SecondItemType == (int)enMULTI_ITEM.ATTACK_WAVE ||
			    itemInfo.SecondItemType == (int)enMULTI_ITEM.HELP_SUPEREFFECT||
			    itemInfo.SecondItemType == (int)enMULTI_ITEM.PVPMODE)
			{
				if (itemInfo.SecondItemUserSN != MultiplayData.shared.GetMyUser().serverUserInfo.UserSN)
				{
					Apply(itemInfo.SecondItemUserSN,itemInfo.SecondItemUserSN,(enMULTI_ITEM)itemInfo.SecondItemType);
				}
			}
			else
			{
				// A target SN of 0 broadcasts the item to every player except its user.
				if (itemInfo.SecondTargetSN == 0)
				{
					foreach(uint sn in MultiplayData.shared.dicUsers.Keys)
					{
						if (sn == itemInfo.SecondItemUserSN)
							continue;
						Apply(sn,itemInfo.SecondItemUserSN,(enMULTI_ITEM)itemInfo.SecondItemType);
					}
				}
				else
				{
					Apply(itemInfo.SecondTargetSN,itemInfo.SecondItemUserSN,(enMULTI_ITEM)itemInfo.SecondItemType);
				}
			}
			
			// Gauges are refreshed once after all targets are applied.
			if (GUIStageMultiUserInfo.shared != null)
			{
				GUIStageMultiUserInfo.shared.UpdateGauge();
			}
			break;
			
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		shared = null;
	}

}
