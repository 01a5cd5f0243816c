/*
 * Stores per-stage player records, a theme's two opening flags, and minigame result entries. Each
 * type has matching Save and Load methods over BinaryWriter and SEBinaryReader, so fields are read
 * in exactly the order they are written. UserStagePlayInfo also derives grades: stage grades from
 * star counts kept separately for arcade and other modes, and minigame grades from score
 * thresholds in the BF2Table data rows.
 */
using UnityEngine;
using System.IO;

public class UserStagePlayInfo
{
	//플레이
	public uint				stageID					= 0;
	
	public int				clearCount				= 0;
	public int				failedCount				= 0;
	public int				continuesMissingCount	= 0;

	public int				continuesMissingCount_Arcade = 0;

	public float			minigame_world_bestScore = 0.0f;
	public float			minigame_bestScore		= 0.0f;
	public string			minigame_world_bestUser	= "ElmeMex";

	private int				maxStarCount			= 0;
	private int				arcade_maxStarCount		= 0;

	public System.DateTime	timeLastPlay			= new System.DateTime(0);

    public FishRecord		fishRecord				= new FishRecord();
	
	
	/// <summary>
	/// Maps star counts to grades: below 3 gives NONE, 3 gives BRONZE, 4 gives SILVER, and 5 or
	/// more gives GOLD.
	/// </summary>
	public static enSTAGE_GRADE	GetStageGrade(int starCount)
	{
		if (starCount < 3)
			return enSTAGE_GRADE.NONE;
		else if (starCount == 3)
			return enSTAGE_GRADE.BRONZE;
		else if (starCount == 4)
			return enSTAGE_GRADE.SILVER;
		else if (starCount == 5)
			return enSTAGE_GRADE.GOLD;
		else
			return enSTAGE_GRADE.GOLD;
	}
	
	/// <summary>
	/// The table value is used as hours. For example, 24 gives 24*3600+60 = 86460 seconds. If 86400
	/// seconds have passed since timeLastPlay (UTC), 60 remain. The result goes negative once the
	/// period has passed.
	/// </summary>
	public int GetMinigameRemainingTime()
	{
		int iResettingPeriodHour = ( BF2Table.shared.GetElement_DATA(601000080).datas[0] as TableElementDataInt ).iValue;
		
		int iResettingPeriod = iResettingPeriodHour * 60 * 60 + 60;
		int iRemain = iResettingPeriod - (int)(System.DateTime.UtcNow - timeLastPlay).TotalSeconds;
		
		return iRemain;
	}
	
	public enSTAGE_GRADE	GetStageBestGrade(enSTAGE_PLAY_MODE playMode)
	{
		if( playMode == enSTAGE_PLAY_MODE.ARCADE )
			return	GetStageGrade(arcade_maxStarCount);
		else
			return	GetStageGrade(maxStarCount);
	}

	public enMINIGAME_GRADE GetMinigameGrade(float fMinigameScore)
	{
		BF2TableElementStage tableStage = BF2Table.shared.GetElement_STAGE(stageID);
		if (tableStage == null)
			return enMINIGAME_GRADE.NONE;

		if (tableStage.isMinigameMap() == false)
			return enMINIGAME_GRADE.NONE;

		BF2TableElementData	elementData = null;
		// A minigame type with no case here leaves elementData null, which returns NONE.
		switch (tableStage.GetMinigameType())
		{
		case enMINIGAME_TYPE.CASTING:
			elementData = BF2Table.shared.GetElement_DATA(601000010);
			break;
			
		case enMINIGAME_TYPE.LONGCAST:
			elementData = BF2Table.shared.GetElement_DATA(601000020);
			break;
			
		case enMINIGAME_TYPE.TREASURE:
			elementData = BF2Table.shared.GetElement_DATA(601000060);
			break;

        case enMINIGAME_TYPE.SHARK:
            elementData = BF2Table.shared.GetElement_DATA( 601000130 );
            break;
		}

		if (elementData == null)
			return enMINIGAME_GRADE.NONE;

		// Counts how many thresholds (iMin) the score reaches, in row order, and stops at the
		// first one it misses. Counts map as 0 → NONE, 1–2 → BRONZE, 3 → SILVER, 4–5 → GOLD, and
		// above 5 → NONE. For example, thresholds 100/200/300 with a score of 250 give 2, which is
		// BRONZE.
		int iGradeIndex = 0;
		foreach (TableElementDataRangeInt dataInt in elementData.datas)
		{
			int gradeScore = dataInt.iMin;
			if (fMinigameScore < gradeScore)
				break;

			iGradeIndex += 1;
		}

		if (iGradeIndex <= 0)
			return enMINIGAME_GRADE.NONE;
			
		if (iGradeIndex <= 2)
			return enMINIGAME_GRADE.BRONZE;
			
		if (iGradeIndex <= 3)
			return enMINIGAME_GRADE.SILVER;
			
		if (iGradeIndex <= 5)
			return enMINIGAME_GRADE.GOLD;
			
		return enMINIGAME_GRADE.NONE;
	}

	public enMINIGAME_GRADE GetMinigameBestGrade()
	{
		return GetMinigameGrade(minigame_bestScore);
	}
	
	/// <summary>
	/// Overwrites the stored count for that mode as given, without comparing it to the previous
	/// value.
	/// </summary>
	public void	SetStarRecord(enSTAGE_PLAY_MODE playMode, int starCount) 
	{
		if( playMode == enSTAGE_PLAY_MODE.ARCADE )
			arcade_maxStarCount	= starCount;
		else
			maxStarCount		= starCount;
	}
	
	public int	GetStarRecord(enSTAGE_PLAY_MODE playMode) 
	{
		if( playMode == enSTAGE_PLAY_MODE.ARCADE )
			return	arcade_maxStarCount;
		else
			return	maxStarCount;
	}
	
	/// <summary>
	/// Write order must match Load exactly. The world best user is written before the world best
	/// score, timeLastPlay is written as its tick count, and the fish record is appended last.
	/// </summary>
	public void Save( BinaryWriter binaryWrite )
	{
		binaryWrite.Write( stageID );
		
		binaryWrite.Write( clearCount );
		binaryWrite.Write( failedCount );
		
		binaryWrite.Write( continuesMissingCount );
		binaryWrite.Write( continuesMissingCount_Arcade );
		
		binaryWrite.Write( maxStarCount );
		binaryWrite.Write( arcade_maxStarCount );
		
		binaryWrite.Write( minigame_bestScore );
		binaryWrite.Write(minigame_world_bestUser);
		binaryWrite.Write(minigame_world_bestScore);
		binaryWrite.Write(timeLastPlay.Ticks);

        fishRecord.Save( binaryWrite );
	}
	
	public void Load( SEBinaryReader binaryReader )
	{
		stageID					= binaryReader.ReadUInt32();
		
		clearCount				= binaryReader.ReadInt32();
		failedCount				= binaryReader.ReadInt32();
		
		continuesMissingCount	= binaryReader.ReadInt32();
		continuesMissingCount_Arcade	= binaryReader.ReadInt32();

		maxStarCount			= binaryReader.ReadInt32();
		arcade_maxStarCount		= binaryReader.ReadInt32();

		minigame_bestScore		= binaryReader.ReadSingle();
		minigame_world_bestUser	= binaryReader.ReadString();
		minigame_world_bestScore	= binaryReader.ReadSingle();
		timeLastPlay			= binaryReader.ReadDateTime();

        fishRecord.Load( binaryReader );
	}
}

public class UserStageTheme_1_CustumInfo
{
	public bool		bBlueHoleOpening		= false;
	public bool		bAL_Opening				= false;
	
	public void Save( BinaryWriter binaryWrite )
	{
		binaryWrite.Write( bBlueHoleOpening );
		binaryWrite.Write( bAL_Opening );
	}
	
	public void Load( SEBinaryReader binaryReader )
	{
		bBlueHoleOpening	= binaryReader.ReadBoolean();
		bAL_Opening			= binaryReader.ReadBoolean();
	}
}

/// <summary>
/// One minigame result entry: ID, score, coin, up to three treasure box values, and a UTC tick
/// timestamp.
/// </summary>
public class MinigameResultHistroy
{
	public uint 	minigameID		= 0;
	public uint		score			= 0;
	public uint		coin			= 0;
	public int[]	treasureBox		= new int[3];
	public ulong	playedTimeTicksUTC	= 0;
	
	public void Save( BinaryWriter bw )
	{
		bw.Write(minigameID);
		bw.Write(score);
		bw.Write(coin);
		
		// The length prefix lets Load read entries even when the stored count differs from the
		// array size.
		bw.Write(treasureBox.Length);
		for (int i = 0; i < treasureBox.Length; ++i)
		{
			bw.Write(treasureBox[i]);
		}

		bw.Write(playedTimeTicksUTC);
	}
	
	public void Load( SEBinaryReader br )
	{
		minigameID	= br.ReadUInt32();
		score		= br.ReadUInt32();
        // The coin field is present only in data of version 14 or later. Older data leaves coin at
        // 0.
        if (14 <= br.CurrentVersion) {
            coin        = br.ReadUInt32();
        }
		
		int count	= br.ReadInt32();

		// Stored entries beyond the three slots are read and discarded to keep the stream aligned.
		// Fewer entries leave the remaining slots unchanged.
		for (int i = 0; i < count; ++i)
		{
			if (i < treasureBox.Length)
				treasureBox[i]	= br.ReadInt32();
			else
				br.ReadInt32();
		}
		
		playedTimeTicksUTC	= br.ReadUInt64();
	}
}
