/*
 * Groups caught fish under one tombstone animation and shows how many there are in a text mesh on
 * layer F1_5, placed relative to the tombstone. SetTextCount creates the text only once a
 * tombstone animation is assigned. DelTombStoneFishBySN refreshes the count and clears everything
 * when the last fish goes.
 */
using System.Collections.Generic;
using UnityEngine;
public class TombStone
{
	private AnimationPlay tombStoneAniPlay;
	private SETextMesh_Play textFishCount;
	private List<CatchedFishInfo> listFishInfo = new List<CatchedFishInfo>();
	public bool ContainFishBySN(ulong sn)
	{
		using (List<CatchedFishInfo>.Enumerator enumerator = this.listFishInfo.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				CatchedFishInfo current = enumerator.Current;
				if (current.sn == sn)
				{
					return true;
				}
			}
		}
		return false;
	}
	public AnimationPlay TombStoneAniPlay
	{
		get
		{
			return this.tombStoneAniPlay;
		}
		set
		{
			this.tombStoneAniPlay = value;
		}
	}
	public List<CatchedFishInfo> ListFishInfo
	{
		get
		{
			return this.listFishInfo;
		}
		set
		{
			this.listFishInfo = value;
		}
	}
	public CatchedFishInfo GetLastFishInfo()
	{
		// With an empty list the index is -1 and the call throws.
		return this.listFishInfo[this.listFishInfo.Count - 1];
	}
	/// <summary>
	/// Destroys the text and animation and empties the fish list, so the tombstone can be reused.
	/// </summary>
	public void Clear()
	{
		if (this.textFishCount != null)
		{
			this.textFishCount.Destroy();
			this.textFishCount = null;
		}
		if (this.tombStoneAniPlay != null)
		{
			this.tombStoneAniPlay.Destroy();
			this.tombStoneAniPlay = null;
		}
		this.listFishInfo.Clear();
	}
	/// <summary>
	/// The break right after Remove stops the enumerator before it advances over the changed list.
	/// An unknown serial number leaves the list unchanged, but the count is still refreshed.
	/// </summary>
	public void DelTombStoneFishBySN(ulong sn)
	{
		using (List<CatchedFishInfo>.Enumerator enumerator = this.listFishInfo.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				CatchedFishInfo current = enumerator.Current;
				if (current.sn == sn)
				{
					this.listFishInfo.Remove(current);
					break;
				}
			}
		}
		this.SetTextCount();
		if (this.listFishInfo.Count == 0)
		{
			this.Clear();
		}
	}
	/// <summary>
	/// Does nothing without a tombstone animation. Otherwise it creates the text on first use and
	/// then shows the current fish count.
	/// </summary>
	public void SetTextCount()
	{
		if (this.tombStoneAniPlay == null)
		{
			return;
		}
		if (this.textFishCount == null)
		{
			this.textFishCount = SETextMesh_Play.CreateTextMeshPlay(AquariumLayer.shared.GetPlayObjectManagerByLayer(BF2STAGE_LAYER.F1_5).playObjectOwner, 404050010u);
		}
		this.textFishCount.textMesh.SetText(this.listFishInfo.Count.ToString());
		this.AdjustTextPosition();
	}
	/// <summary>
	/// Puts the text at the tombstone's x and at its y minus the boundary rect's height.
	/// </summary>
	public void AdjustTextPosition()
	{
		if (this.tombStoneAniPlay != null)
		{
			SERect sERect;
			Vector2 position = this.tombStoneAniPlay.GetPosition();
			this.tombStoneAniPlay.GetBoundaryRect(out sERect);
			this.textFishCount.SetPosition(new Vector2(position.x, position.y - sERect.height));
		}
	}
}
