/*
 * Stores fish-fight tuning values, most of them as fifteen-step tables indexed by a zero-based
 * difficulty. FishValueByDifficult holds one float per step, and FishRangeByDifficult holds one
 * Min/Max pair per step, from which FishRangeValue draws a random value. The FishDifficultInfo
 * component holds these tables plus flat constants and publishes itself through the static shared
 * field in Awake. Its getters take the arcade_ table when the play mode is ARCADE, index it by
 * difficulty, and often divide by 100 to turn a percentage into a fraction. The failed-reaction
 * getters also add the equipped ControlBad_Tension bonus when StageInvenItem.shared exists.
 */
using System;
using UnityEngine;

//=========================================================================
[Serializable]
public class FishRangeValue
{
	public float Min;
	public float Max;
	
	public FishRangeValue(){}
	/// <summary>
	/// Arguments come max first and min second, the reverse of the field order.
	/// </summary>
	public FishRangeValue(float fMax, float fMin )
	{
		this.Max = fMax;
		this.Min = fMin;
	}

	public float GetfRandom()
	{
		// Uses Unity's float Range, so the result lies between Min and Max and is redrawn on every
		// call.
		return UnityEngine.Random.Range( Min, Max );
	}
};

//--------------------------------------------------------
[Serializable]
public class FishRangeByDifficult
{
	public FishRangeValue Difficult_1;
	public FishRangeValue Difficult_2;
	public FishRangeValue Difficult_3;
	public FishRangeValue Difficult_4;
	public FishRangeValue Difficult_5;
	public FishRangeValue Difficult_6;
	public FishRangeValue Difficult_7;
	public FishRangeValue Difficult_8;
	public FishRangeValue Difficult_9;
	public FishRangeValue Difficult_10;
	public FishRangeValue Difficult_11;
	public FishRangeValue Difficult_12;
	public FishRangeValue Difficult_13;
	public FishRangeValue Difficult_14;
	public FishRangeValue Difficult_15;

	//-----------------------------------------------------
	public FishRangeValue this[ int diff ]
	{
		get
		{
			// Maps zero-based difficulty 0..14 to Difficult_1..Difficult_15; for example, diff 4
			// returns Difficult_5.
			if( diff == 0 ) return Difficult_1;
			else if( diff == 1 ) return Difficult_2;
			else if( diff == 2 ) return Difficult_3;
			else if( diff == 3 ) return Difficult_4;
			else if( diff == 4 ) return Difficult_5;
			else if( diff == 5 ) return Difficult_6;
			else if( diff == 6 ) return Difficult_7;
			else if( diff == 7 ) return Difficult_8;
			else if( diff == 8 ) return Difficult_9;
			else if( diff == 9 ) return Difficult_10;
			else if( diff == 10 ) return Difficult_11;
			else if( diff == 11 ) return Difficult_12;
			else if( diff == 12 ) return Difficult_13;
			else if( diff == 13 ) return Difficult_14;
			else if( diff == 14 ) return Difficult_15;

			// Any other index, negative or above 14, falls back to the hardest entry instead of
			// throwing.
			return Difficult_15;
		}
	}
};

[Serializable]
public class FishValueByDifficult
{
	public float Difficult_1;
	public float Difficult_2;
	public float Difficult_3;
	public float Difficult_4;
	public float Difficult_5;
	public float Difficult_6;
	public float Difficult_7;
	public float Difficult_8;
	public float Difficult_9;
	public float Difficult_10;
	public float Difficult_11;
	public float Difficult_12;
	public float Difficult_13;
	public float Difficult_14;
	public float Difficult_15;
	//-----------------------------------------------------
	public float this[ int diff ]
	{
		get
		{
			// Same zero-based mapping as the range table: diff 0 reads Difficult_1 and diff 14
			// reads Difficult_15.
			if( diff == 0 ) return Difficult_1;
			else if( diff == 1 ) return Difficult_2;
			else if( diff == 2 ) return Difficult_3;
			else if( diff == 3 ) return Difficult_4;
			else if( diff == 4 ) return Difficult_5;
			else if( diff == 5 ) return Difficult_6;
			else if( diff == 6 ) return Difficult_7;
			else if( diff == 7 ) return Difficult_8;
			else if( diff == 8 ) return Difficult_9;
			else if( diff == 9 ) return Difficult_10;
			else if( diff == 10 ) return Difficult_11;
			else if( diff == 11 ) return Difficult_12;
			else if( diff == 12 ) return Difficult_13;
			else if( diff == 13 ) return Difficult_14;
			else if( diff == 14 ) return Difficult_15;
			// Out-of-range difficulty reads the hardest value, so a caller passing 20 gets
			// Difficult_15.
			return Difficult_15;
		}
	}
};

//=========================================================================
[Serializable]
public class FishDifficultInfo : MonoBehaviour
{
    // 싱글톤.
    
    public static FishDifficultInfo shared = null;
    
    /// <summary>
    /// Read unscaled, as a plain time value, by GetKnockOutTime.
    /// </summary>
    public FishValueByDifficult knockOutTime;
	public float arcadeReelSpeed = 5;

    public float groggyAdd_ContinuesGoodBySec = 1f;
    public float lowStamina_CursorSpeedUP = 50f;
    public float lowStamina_ReduceCastingPower = 30f;
    public float feverTime = 5f;
	
	public float failedCountForFishGroupHint = 2f;
	

	//============================================================
	public float implicitGorggyArea = 45f;
	public float implicitRampageArea = 90f;
	public float rampageReduce_StaminaBySec = 1f;
	
	public float shakeReduce_Stamina = 5f;

	//==============================================================
	public float perfectReduce_Stamina = 5;
	public float districtOutAdd_StaminaBySec = 5;

	public float groggyAdd_StaminaBySec = 3;
	public float swimToBack_District_Tension = 10;
	
	//--------------------------------------------------------------
	// 광폭 관련 정보
	public FishRangeValue rampageReleaseLength = new FishRangeValue();
	public float rampageTime = 10;

	//--------------------------------------------------------------
	// 기절
	public FishRangeValue groggyTime = new FishRangeValue();
	public int groggyCheckByBad = 3;

	//============================================================
	// 릴링
	public float reelingActiveTime = 3;
	
	public float reelingStopReleaseTime = 5;	// 멈출때 분리거리 생성시간
	public float reelingStopStayTime = 5;		// 멈추고 있는 시간

	/// <summary>
	/// The two release-length tables are returned unscaled by their getters, while
	/// reelingMissingTension is treated as a percentage and divided by 100.
	/// </summary>
	public FishValueByDifficult reelingStopReleaseLength = new FishValueByDifficult();
	public FishValueByDifficult reelingMissingReleaseLength = new FishValueByDifficult();
	public FishValueByDifficult reelingMissingTension = new FishValueByDifficult();

	//============================================================
	// 물고기 스윔
	public FishValueByDifficult swimReactionTime = new FishValueByDifficult();
	public FishValueByDifficult swimReactionSuccess = new FishValueByDifficult();
	public FishValueByDifficult swimReactionFailed = new FishValueByDifficult();
	
	public FishValueByDifficult swimReactionStable = new FishValueByDifficult();
	public FishValueByDifficult swimReactionUnstable = new FishValueByDifficult();
	
	//------------------------------------------------------------
	// 물고기 shake
	
	public float shakePerfectTime = 0.5f;
	public float arcade_shakePerfectTime = 0.5f;
	/// <summary>
	/// Only the shake reaction-time and perfect-time values have arcade variants; the shake
	/// success, failed and stability tables are shared by all play modes.
	/// </summary>
	public FishValueByDifficult shakeReactionTime = new FishValueByDifficult();
	public FishValueByDifficult arcade_shakeReactionTime = new FishValueByDifficult();
	
	public FishValueByDifficult shakeReactionSuccess = new FishValueByDifficult();
	public FishValueByDifficult shakeReactionFailed = new FishValueByDifficult();
	
	public FishValueByDifficult shakeReactionStable = new FishValueByDifficult();
	public FishValueByDifficult shakeReactionUnstable = new FishValueByDifficult();

	//============================================================
	// 물고기 속도
	public FishValueByDifficult swimSpeed = new FishValueByDifficult();

	/// <summary>
	/// These four tables are the normal-mode source for the mode-switching getters below; their
	/// arcade_ counterparts replace them when the mode is ARCADE.
	/// </summary>
	public FishRangeByDifficult actionPeriod = new FishRangeByDifficult();
	public FishValueByDifficult stop = new FishValueByDifficult();
	public FishRangeByDifficult shake = new FishRangeByDifficult();
	public FishValueByDifficult reelingTension = new FishValueByDifficult();

	//------------------------------------------------------------
	public FishRangeByDifficult arcade_actionPeriod = new FishRangeByDifficult();
	public FishValueByDifficult arcade_stop = new FishValueByDifficult();
	public FishRangeByDifficult arcade_shake = new FishRangeByDifficult();
	public FishValueByDifficult arcade_reelingTension = new FishValueByDifficult();
	
	//============================================================
	public float GetActionPeriod_Random( enSTAGE_PLAY_MODE playMode, int difficult )
	{
		// Any mode other than ARCADE uses the normal table; each call draws a fresh random period
		// within that difficulty's range.
		if( playMode == enSTAGE_PLAY_MODE.ARCADE )
			return arcade_actionPeriod[ difficult ].GetfRandom();
		else
			return actionPeriod[ difficult ].GetfRandom();
	}
	
	public float GetStop( enSTAGE_PLAY_MODE playMode, int difficult )
	{
		if( playMode == enSTAGE_PLAY_MODE.ARCADE )
			return arcade_stop[ difficult ];
		else
			return stop[ difficult ];
	}
	
	public float GetShakeMinimumTime( enSTAGE_PLAY_MODE playMode, int difficult )
	{
		// Returns only the lower bound of the shake range, with no randomness, unlike
		// GetShakeRandomTime.
		if( playMode == enSTAGE_PLAY_MODE.ARCADE )
			return arcade_shake[ difficult ].Min;
		else
			return shake[ difficult ].Min;
	}

	public float GetShakeRandomTime( enSTAGE_PLAY_MODE playMode, int difficult )
	{
		if( playMode == enSTAGE_PLAY_MODE.ARCADE )
			return arcade_shake[ difficult ].GetfRandom();
		else
			return shake[ difficult ].GetfRandom();
	}
	
	public float GetReelingTension( enSTAGE_PLAY_MODE playMode, int difficult )
	{
		// Table values are percentages: a stored 25 becomes 0.25.
		if( playMode == enSTAGE_PLAY_MODE.ARCADE )
			return arcade_reelingTension[ difficult ]/100.0f;
		else
			return reelingTension[ difficult ]/100.0f;
	}

	public float GetSwimReactionSuccess( int  difficult )
	{
		return swimReactionSuccess[ difficult ]/100.0f;
	}

	public float GetSwimReactionFailed( int  difficult )
	{
		// Without an inventory component only the table value counts; with one, equipment adds to
		// it before scaling: 30 plus a ControlBad_Tension of 10 gives 0.40.
		if( StageInvenItem.shared == null )
			return swimReactionFailed[ difficult ]/100.0f;
		else
			return (swimReactionFailed[ difficult ]+StageInvenItem.shared.GetTableEquipFeatureMerge().ControlBad_Tension)/100.0f;
	}

	public float GetSwimReactionStable( int  difficult )
	{
		return swimReactionStable[ difficult ]/100.0f;
	}

	public float GetSwimReactionUnstable( int  difficult )
	{
		return swimReactionUnstable[ difficult ]/100.0f;
	}

	public float GetSwimReactionTime( int difficult )
	{
		return swimReactionTime[ difficult ];
	}

	public float GetShakeReactionSuccess( int difficult )
	{
		return shakeReactionSuccess[ difficult ]/100.0f;
	}

	public float GetShakeReactionFailed( int  difficult )
	{
		// Same rule as GetSwimReactionFailed, applied to the shake table.
		if( StageInvenItem.shared == null )
			return shakeReactionFailed[ difficult ]/100.0f;
		else
			return (shakeReactionFailed[ difficult ]+StageInvenItem.shared.GetTableEquipFeatureMerge().ControlBad_Tension)/100.0f;
	}

	//==============================================================
	public float shakingSwim_UnstableAddTensionRatio = 2f;
	public FishRangeValue shakingSwim_Time = new FishRangeValue( 2f, 4f );
	public float shakingSwim_EventRatio = 50f;
	public FishValueByDifficult shakingSwim_ReelingStable = new FishValueByDifficult();
	
	/// <summary>
	/// Percentage to fraction: 40 becomes 0.4.
	/// </summary>
	public float GetShakingSwimReelingStable( int difficult )
	{
		return shakingSwim_ReelingStable[ difficult ]/100.0f;
	}
	

	public float GetShakeReactionStable( int  difficult )
	{
		return shakeReactionStable[ difficult ]/100.0f;
	}

	public float GetShakeReactionUnstable( int  difficult )
	{
		return shakeReactionUnstable[ difficult ]/100.0f;
	}

	/// <summary>
	/// Does not depend on difficulty; only the play mode picks between the two constants.
	/// </summary>
	public float GetShakePerfectTime( enSTAGE_PLAY_MODE playMode )
	{
		if( playMode == enSTAGE_PLAY_MODE.ARCADE )
			return arcade_shakePerfectTime;
		else
			return shakePerfectTime;
	}
	
	public float GetShakeReactionTime( enSTAGE_PLAY_MODE playMode, int difficult ) 
	{
		if( playMode == enSTAGE_PLAY_MODE.ARCADE )
			return arcade_shakeReactionTime[ difficult ];
		else
			return shakeReactionTime[ difficult ];
	}

	/// <summary>
	/// Returned as stored, without the /100 scaling used by the tension getters.
	/// </summary>
	public float GetReelingStopReleaseLength( int difficult ) 
	{
		return reelingStopReleaseLength[ difficult ];
	}

	public float GetReelingMissingReleaseLength( int difficult ) 
	{
		return reelingMissingReleaseLength[ difficult ];
	}

	public float GetReelingMissingTension( int difficult ) 
	{
		// Unlike the release-length getters, this value is a percentage: 15 becomes 0.15.
		return reelingMissingTension[ difficult ]/100.0f;
	}

	public float GetKnockOutTime( int difficult )
	{
		return knockOutTime[ difficult ];
	}

	//===================================================================
	void Awake()
	{
        // Unlike AnglerInfo, this component does not call DontDestroyOnLoad, so shared lasts only
        // as long as its scene object.
        shared = this;
	}

	void OnDestroy()
	{
        // Clears the static reference so later callers see null rather than a destroyed component.
        shared = null;
	}
};
