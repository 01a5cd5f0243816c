using UnityEngine;
using System;

[Serializable]
public class FishProbabiltyInfo : MonoBehaviour
{
	public float	waterDepth_KeyFish_NibbleUp	= 10.0f;				// 적정수심 핵심어종 확율 증가 수심
	public float	nibblePeriod				= 7.0f;					// 입질 주기. 이 시간내에 입질이 오지 않으면 적정수심을 찾지 못한으로 판단
	public float	stepChangePeriod			= 5.0f;					// 스텝을 변경감시 하는 주기
	
	public FishProByGrade simulation2StepTo1Step	= new FishProByGrade();	// 의도 2스텝에서 입질당 1스텝으로 변경시킬 확율
	public FishProByGrade arcade2StepTo1Step		= new FishProByGrade();	// 한손모드 2스텝에서 입질당 1스텝으로 변경시킬 확율
	
	public FishProByGrade simulation2StepTo3Step	= new FishProByGrade();	// 의도 2스텝에서 입질당 3스텝으로 변경시킬 확율
	public FishProByGrade arcade2StepTo3Step		= new FishProByGrade();	// 한손모드 2스텝에서 입질당 3스텝으로 변경시킬 확율
	
	public FishProByGrade simulationHooking		= new FishProByGrade();	// 의도 입질시 못잡을 확율
	public FishProByGrade arcadeHooking			= new FishProByGrade();	// 한손모드 입질시 못잡을 확율
	
	public FishProByGrade simulation3StepTime		= new FishProByGrade();	// 의도 3스텝 케릭터 월드 도착후 물어뜯기는 시간 (초단위)
	public FishProByGrade arcade3StepTime			= new FishProByGrade();	// 한손모드 3스텝 케릭터 월드 도착후 물어뜯기는 시간 (초단위)
	
	[SerializeField]
	public FishProByGrade[]	simulationNibble	= new FishProByGrade[3];// 의도 입질 시 입질 3스텝이 나올 확율 
	
	[SerializeField]
	public FishProByGrade[]	arcadeNibble		= new FishProByGrade[3];// 한손모드 입질 시 입질 3스텝이 나올 확율
	
	//----------------------- 싱글톤 -------------------------
	
	public static FishProbabiltyInfo	shared	= null;

	public float GetStep3Time( enSTAGE_PLAY_MODE playMode, enFISH_GRADE fishGrade )
	{
		if( playMode == enSTAGE_PLAY_MODE.SIMULATION ) {
			return simulation3StepTime[ fishGrade ];
		}

		return arcade3StepTime[ fishGrade ];
	}
	
	public int GetRandomStepChange( enSTAGE_PLAY_MODE playMode, enFISH_GRADE fishGrade )
	{
        FishProByGrade  step1 = null;
        FishProByGrade  step3 = null;
		
        if( playMode == enSTAGE_PLAY_MODE.SIMULATION ) {
            step1 = simulation2StepTo1Step;
            step3 = simulation2StepTo3Step;
        } else {
            step1 = arcade2StepTo1Step;
            step3 = arcade2StepTo3Step;
        }
		
		float	rand	= UnityEngine.Random.Range( 0.0f, 100.0f );

		if( 0.0f <= rand && rand < step1[fishGrade] ) {
			return -1;
		}
		
		rand -= step1[fishGrade];
		if( 0.0f <= rand && rand < step3[fishGrade] ) {
			return 1;
		}
		
		rand -= step3[fishGrade];
		
		{
			return 0;
		}
	}
	
	public bool GetbRandom2StepHooking( enSTAGE_PLAY_MODE playMode, enFISH_GRADE fishGrade )
	{
		float	probability	= 0.0f;
		
		if( playMode == enSTAGE_PLAY_MODE.SIMULATION ) {
			probability = simulationHooking[fishGrade];
		} else {
			probability = arcadeHooking[fishGrade];
		}
		
		return UnityEngine.Random.Range( 0.0f, 100.0f ) < probability;
	}

    public FishProByGrade GetFishNibbleProbability(enSTAGE_PLAY_MODE playMode, enFISH_MASTERY fishMastery)
    {
        if (playMode == enSTAGE_PLAY_MODE.SIMULATION)
        {
            return simulationNibble[(int)fishMastery];
        }
        
        return arcadeNibble[(int)fishMastery];
           
    }

	//----------------------------------------

	void	Awake()
	{
		shared = this;
		DontDestroyOnLoad( gameObject );

        //////////////////////////////////////////////////////////////////////
        // Nibble 총합 확인
        for (int i = 0; i < simulationNibble.Length; ++i)
        {
            float checkSum = 0.0f;
            for (int j = 0; j < 5; ++j)
            {
                checkSum += simulationNibble[i][(enFISH_GRADE)j];
            }

            if (checkSum != 100.0f)
                Debug.LogError("Nibble Probability Not Equal 100%.");
        }

        for (int i = 0; i < arcadeNibble.Length; ++i)
        {
            float checkSum = 0.0f;
            for (int j = 0; j < 5; ++j)
            {
                checkSum += arcadeNibble[i][(enFISH_GRADE)j];
            }

            if (checkSum != 100.0f)
                Debug.LogError("Nibble Probability Not Equal 100%.");
        }
	}

	void	OnDestroy()
	{
		shared = null;
	}
}
