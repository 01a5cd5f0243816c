/*
 * Holds one caught fish's data and flags, and converts it into the CaughtFishInMap form sent to
 * the server.
 */
using UnityEngine;
using ElmeMex.Game.BigFish2;

public class CaughtFish {
	public stUserFishInfo userFishInfo;
	public bool				bNewRecord;			// 新記録か？
	public bool				bIsForSelling;
	public enTREASURE_BOX_TYPE	treasureBoxType;

	/// <summary>
	/// Starts at 1 for every instance, and neither constructor changes it.
	/// </summary>
	public int				count = 1;

	public bool				bIsSyncComplete;	// 同期完了フラグ

	public CaughtFish() {

	}

	public CaughtFish( stUserFishInfo userFishInfo_, bool bNewRecord_, bool bIsForSelling_, enTREASURE_BOX_TYPE treasureBoxType_ ) {
		userFishInfo		= userFishInfo_;
		bNewRecord			= bNewRecord_;
		bIsForSelling		= bIsForSelling_;
		treasureBoxType		= treasureBoxType_;
	}

	/// <summary>
	/// Weight and length are multiplied by 100 and cut to whole numbers by the uint cast, so 1.234
	/// becomes 123.
	/// </summary>
	public CaughtFishInMap GetServerData() {
		return new CaughtFishInMap(){
			IsForSelling	= bIsForSelling,
			FishCode		= userFishInfo.fishID,
			FishGrade		= (byte)((int)userFishInfo.grade + 1),	// PAPER_LLなら1、PAPER_LなLならば2という風に、PAPERレアリティを反映した値が保存される
			Weight			= (uint)(userFishInfo.fWeight * 100.0f),
			Length			= (uint)(userFishInfo.fLength * 100.0f),
		};
	}
};
