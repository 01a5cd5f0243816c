/*
 * Keeps the fishing progress of one stage play and lets it be reset, copied into StageManager,
 * condensed for sending and stored as binary. Init clears the counters, SetStageManagerEnviroment
 * pushes the chosen stage, angler, assistant and mode into StageManager's static fields, and
 * GetBestFishes collapses listCaughtFish to one entry per fish ID. Save and Load walk the same
 * fields in the same order, and Load skips some of them on older stream versions, so the two
 * methods must be changed together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// ステージ中のデータをセーブする構造
/// </summary>

public class UserStagePlayingDataByMap {

	// ステージ状態
	public bool					bPlayEndData;			// ステージ終了状況のデータか
	public bool					bTreasure;				// 宝箱がでたかどうか

	public int					singlePoint;			// 一本釣りで釣った際の獲得ポイント

	// ステージ読み込み時の情報
	public uint					localStageID;			// ステージID

	public float				fGood;					// 初期の達成ポイント
	public float				fBad;					// 初期の失敗ポイント

	public int					combo;					// 初期のコンボ数
	public float				good;					// 釣り中の達成ポイント
	public float				bad;					// 釣り中の失敗ポイント
	/// <summary>
	/// Holds one counter per entry of FishGaugeInfo.shared.comboBonusForMax. The length is never
	/// written to the stream, so Load assumes that array is as long as it was when Save ran.
	/// </summary>
	public int[]				maxComboCount;			// コンボ成功回数（最大コンボ数はここで割り出す)	2012.01.01追加
	public int					continuesFishingSuccessCountBySytatia;		// トビー移動中の最高連続釣り上げれた回数
	public int					fishingSuccessCount;			// 釣り成功回数
	public int					continuesFishingSuccessCount;	// 連続で釣れた回数
	public int					fishingFailCount;				// 釣り失敗回数
	public int					continuesFishingFailCount;		// コンボ失敗回数
	public int					continuesFishingFailCountForFishGroup;	// 連続で釣り失敗した回数（魚の群れ除去用）
	public int					comboMaxCount;					// 最大コンボ数
	public enSTAGE_PLAY_MODE	playMode;				// 釣りモード
	public enANGLER				angler;					// 選んだアングラー
	public enASSISTANT			assistant;				// 選んだアシスタント

	public bool					bGuideBook;				// 図鑑起動の権利を得ているかどうか

	/// <summary>
	/// Starts at 100 and is not touched by Init; Load overwrites it only for stream version 15 or
	/// later.
	/// </summary>
	public float				stamina = 100;			// 釣りゲージ				2013.03.21	
	/// <summary>
	/// Five entries. Save writes Length values but Load always reads exactly five, so the size must
	/// stay five.
	/// </summary>
	public int[]				perfectMovements = new int[5];	//	パーフェクト獲得数	2013.03.21
	public List<CaughtFish> listCaughtFish = new List<CaughtFish>();

	// 初期化
	public void Init() {

		// Resets the counters and the caught list but leaves localStageID, playMode, angler,
		// assistant and stamina as they were; maxComboCount is reallocated only when
		// FishGaugeInfo.shared exists.
		bPlayEndData			= false;
		fGood					= 0.0f;
		fBad					= 0.0f;
		combo					= 0;
		singlePoint				= 0;
		bTreasure				= false;
		good					= 0.0f;
		bad						= 0.0f;
		perfectMovements		= new int[ 5 ];
		if( FishGaugeInfo.shared != null ) {
			maxComboCount		= new int[ FishGaugeInfo.shared.comboBonusForMax.Length ];
		}
		fishingSuccessCount		= 0;
		continuesFishingSuccessCount		= 0;
		continuesFishingSuccessCountBySytatia	= 0;
		fishingFailCount		= 0;
		continuesFishingFailCount			= 0;
		continuesFishingFailCountForFishGroup	= 0;
		comboMaxCount			= 0;
		bGuideBook				= false;
		listCaughtFish.Clear();
	}

	/// <summary>
	/// Writes the stored stage ID, angler, assistant and play mode into StageManager's static
	/// fields, replacing whatever they held.
	/// </summary>
	public void SetStageManagerEnviroment() {
		StageManager.stageID		= localStageID;
		StageManager.s_angler		= angler;
		StageManager.s_assistant	= assistant;
		StageManager.s_playMode		= playMode;
	}

	// 釣れたのを一種類にして、サーバーに送るデータにして返す
	public ICollection GetBestFishes() {
		// result keeps the best catch seen so far for each fish ID, and counts tallies the catches
		// per ID. For IDs 7, 7, 9 the result has two entries: ID 7 with count 2, holding whichever
		// catch isBetterFish prefers, and ID 9 with count 1.
		Dictionary<uint, CaughtFish> result = new Dictionary<uint, CaughtFish>();
		Dictionary<uint, int> counts = new Dictionary<uint, int>();
		foreach( CaughtFish caughtFish in listCaughtFish ) {
			if( result.ContainsKey( caughtFish.userFishInfo.fishID ) == false ) {
				result.Add( caughtFish.userFishInfo.fishID, caughtFish );
				counts.Add( caughtFish.userFishInfo.fishID, 1 );
			} else {
				// When isBetterFish returns false, ties included, the earlier catch stays.
				if( caughtFish.userFishInfo.isBetterFish( result[ caughtFish.userFishInfo.fishID ].userFishInfo ) ) {
					result[ caughtFish.userFishInfo.fishID ] = caughtFish;
				}
				counts[ caughtFish.userFishInfo.fishID ]++;
			}
		}
		foreach( KeyValuePair<uint, CaughtFish> pair in result ) {
			// count is set on CaughtFish objects that are also in listCaughtFish, so the stored
			// catches themselves change.
			pair.Value.count = counts[ pair.Key ];
		}

		// Returns the dictionary's value collection; an empty list gives an empty collection.
		return result.Values;
	}

	// インフォメーション保存
	public void Save( BinaryWriter binaryWriter ) {

		binaryWriter.Write( bPlayEndData );				// ステージ終了状況のデータか
		binaryWriter.Write( (int)playMode );
		binaryWriter.Write( (int)assistant );
		binaryWriter.Write( (int)angler );
		binaryWriter.Write( localStageID );
		binaryWriter.Write( fGood );
		binaryWriter.Write( fBad );
		binaryWriter.Write( combo );
		binaryWriter.Write( singlePoint );

		// Ver.15で追加します
		binaryWriter.Write( stamina );					// 釣りゲージ			2013.03.21
		binaryWriter.Write( good );
		binaryWriter.Write( bad );
		for( int i = 0; i < perfectMovements.Length; i++ ) {
			binaryWriter.Write( perfectMovements[ i ] );
		}
		// Allocates zeros here when Init ran without FishGaugeInfo.shared, so the stream still
		// holds one value per combo bonus entry.
		if( maxComboCount == null ) {
			maxComboCount = new int[ FishGaugeInfo.shared.comboBonusForMax.Length ];
		}
		for( int i = 0; i < maxComboCount.Length; i++ ) {
			binaryWriter.Write( maxComboCount[ i ] );
		}
		binaryWriter.Write( fishingSuccessCount );
		binaryWriter.Write( continuesFishingSuccessCount );
		binaryWriter.Write( continuesFishingSuccessCountBySytatia );
		binaryWriter.Write( fishingFailCount );
		binaryWriter.Write( continuesFishingFailCount );
		binaryWriter.Write( continuesFishingFailCountForFishGroup );	// 1.35で追加
		binaryWriter.Write( comboMaxCount );
		// The count goes before the catches so Load knows how many records follow; each record is
		// the fish info and then four fields in this order.
		binaryWriter.Write( listCaughtFish.Count );
		foreach( CaughtFish caughutFish in listCaughtFish ) {
			caughutFish.userFishInfo.Save( binaryWriter );
			binaryWriter.Write( caughutFish.bNewRecord );
			binaryWriter.Write( caughutFish.bIsForSelling );
			binaryWriter.Write( (int)caughutFish.treasureBoxType );
			binaryWriter.Write( caughutFish.bIsSyncComplete );
		}
		binaryWriter.Write( bTreasure );
		binaryWriter.Write( bGuideBook );
	}

	// データ情報読み込み
	public void Load( SEBinaryReader binaryReader ) {

		// Clears and reallocates first so the loaded values replace the current ones instead of
		// adding to them.
		listCaughtFish.Clear();
		perfectMovements	= new int[ 5 ];
		maxComboCount		= new int[ FishGaugeInfo.shared.comboBonusForMax.Length ];

		// Save always writes this flag, but it is read only from version 15 streams on; version 13
		// gates singlePoint the same way.
		if( 15 <= binaryReader.CurrentVersion ) {
			bPlayEndData			= binaryReader.ReadBoolean();
		}
		playMode				= (enSTAGE_PLAY_MODE)binaryReader.ReadInt32();
		assistant				= (enASSISTANT)binaryReader.ReadInt32();
		angler					= (enANGLER)binaryReader.ReadInt32();
		localStageID			= binaryReader.ReadUInt32();
		fGood					= binaryReader.ReadSingle();
		fBad					= binaryReader.ReadSingle();
		combo					= binaryReader.ReadInt32();

		if( 13 <= binaryReader.CurrentVersion ) {
			singlePoint			= binaryReader.ReadInt32();
		}

		// Ver.15で追加します
		if( 15 <= binaryReader.CurrentVersion ) {
			stamina					= binaryReader.ReadSingle();					// 釣りゲージ			2013.03.21
			good					= binaryReader.ReadSingle();
			bad						= binaryReader.ReadSingle();
			for( int i = 0; i < perfectMovements.Length; i++ ) {
				perfectMovements[ i ]	= binaryReader.ReadInt32();
			}
		}
		// Read for every version, with the length taken from the current FishGaugeInfo.
		for( int i = 0; i < maxComboCount.Length; i++ ) {
			maxComboCount[ i ]			= binaryReader.ReadInt32();
		}
		fishingSuccessCount				= binaryReader.ReadInt32();
		continuesFishingSuccessCount	= binaryReader.ReadInt32();
		continuesFishingSuccessCountBySytatia	= binaryReader.ReadInt32();
		fishingFailCount				= binaryReader.ReadInt32();
		continuesFishingFailCount		= binaryReader.ReadInt32();
		continuesFishingFailCountForFishGroup = binaryReader.ReadInt32();// 1.35で追加
		comboMaxCount					= binaryReader.ReadInt32();
		int fishListCount				= binaryReader.ReadInt32();
		for( int i = 0; i < fishListCount; i++ ) {
			CaughtFish fish			= new CaughtFish();
			// Each catch is rebuilt in the same field order that Save wrote it.
			fish.userFishInfo.Load( binaryReader );
			fish.bNewRecord			= binaryReader.ReadBoolean();
			fish.bIsForSelling		= binaryReader.ReadBoolean();
			fish.treasureBoxType	= (enTREASURE_BOX_TYPE)binaryReader.ReadInt32();
			fish.bIsSyncComplete	= binaryReader.ReadBoolean();
			listCaughtFish.Add( fish );
		}
		bTreasure					= binaryReader.ReadBoolean();
		bGuideBook					= binaryReader.ReadBoolean();
	}
}
