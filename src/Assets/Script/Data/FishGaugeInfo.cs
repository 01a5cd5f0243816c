using System;

using UnityEngine;
//=========================================================================
[Serializable]
public class FishGaugeInfo : MonoBehaviour
{
    // 싱글톤.
    
    public static FishGaugeInfo shared = null;
	
	public FishValueByDifficult staminaReducePeriod;	// 체력이 줄어드는 기간;

	public float GoodGaugeAdd_perfect;			// perfect
	public float BadGugaeAdd_missing;			// 놓쳤을때 배드 게이지 상승량
	
	public float BadGugaeAdd_hookingFailed;
	
	public float BadGaugeAdd_badControl;

	public float BadGaugeReduce_Great;
	public float BadGaugeReduce_Perfect;
	public float BadGaugeReduce_Excellent;
	public float BadGaugeReduce_Fantastic;
	public float BadGaugeReduce_GodLike;


	protected internal float[] comboBonusForMax = new float[] { 1.5f, 2.0f, 3.0f };
	protected internal int[] comboBonusCount = new int[] { 5, 10,  15, 20 };
	protected internal float[] comboBonus = new float[] { 0.2f, 0.5f, 1.0f, 0.0f };


	// 예비.
	public float hooking1StepFailedReduce_Stamina = 1f;	// 훅킹 실패시 감소치
	public float hookingAdd_good = 0.2f;				// 성공시 상승치
	
	public float castingAdd_Level1_For_Arcade = 0.3f;
	public float castingAdd_Level1 = 0.5f; 				// 1차 캐스팅 배수 상승치
	public float castingAdd_Level2 = 0.1f;				// 2차 캐스팅 배수 상승치
	public float controlAdd_good = 0.1f;				// 조작 성공시 캐스팅 배수 상승치
	
	public float staminaAdd_perfect = 5;				// perfect 시 체력 상승
	
	public float staminaReduce_Casting = 5;					// miss 캐스팅 performer 요구 체력
	public float staminaReduce_Casting_Perfect = 2;					// Perfect 캐스팅 performer 요구 체력

	//---------------------------------------------------------
	void Awake()
	{
        	shared = this;
	}

	public bool isComboBounsCount( int comboCount )
	{
		for( int i = 0 ; i < comboBonusCount.Length ; ++i )
			if( comboBonusCount[ i ] == comboCount )
				return true;
		return false;
	}
	public float GetComboBonus( int comboCount )
	{
		for( int i = 0 ; i < comboBonusCount.Length ; ++i )
			if( comboBonusCount[ i ] == comboCount )
				return comboBonus[ i ];
		return 0;
	}
	public int GetComboBonusIndex( int comboCount )
	{
		for( int i = 0 ; i < comboBonusCount.Length ; ++i )
			if( comboBonusCount[ i ] == comboCount )
				return i;
		return -1;
	}
};
