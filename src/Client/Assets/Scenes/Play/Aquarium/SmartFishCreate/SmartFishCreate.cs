/*
 * Singleton that turns a pending fish request into an aquarium fish. Other code fills fishID,
 * fishLifeTime and fishLevel. The next FixedUpdate builds the fish with the maximum weight and
 * length for that grade, adds it to the current aquarium, starts its standby activation and clears
 * the request.
 */
using UnityEngine;

// 상태에서 스마트 에디트로 갈 때 만들어서 넣어줌.
// 어항상태에서는 상황에 맞추어서 체크하고 있다가 물고기들을 넣어준다.
public class SmartFishCreate : MonoBehaviour {

	public	static SmartFishCreate shared=null;

    public int fishID = 0;
    public int fishLifeTime = 0;
    /// <summary>
    /// MAX lies outside the accepted range, so no fish is built until a grade is set.
    /// </summary>
    public enFISH_GRADE fishLevel = enFISH_GRADE.MAX;

	void Awake()
	{
		shared=this;
	}

	void OnDestroy()
	{
		shared=null;
	}

    // 물고기 생성도구 클리어
    void Clear_FishOption()
    { 
        fishLevel = enFISH_GRADE.MAX;
        fishID = 0;
        fishLifeTime = 0;
    }

	void FixedUpdate()
	{
        // 등급 맥스이면 , 어종아이디 0이면 생성안함.
        if( ( fishLevel >= 0 && fishLevel <= enFISH_GRADE.MONSTER ) && fishID != 0 )
        {
            BF2TableElementFish cFishTable = BF2Table.shared.GetElement_FISH( (uint)fishID );
            if( cFishTable != null )
            {
                CatchedFishInfo tempFish = new CatchedFishInfo();
                tempFish.userFishInfo.fishID    = (uint)fishID;
                tempFish.userFishInfo.grade     = fishLevel;
                tempFish.userFishInfo.fWeight   = cFishTable.GetWeight( ( int )fishLevel ).max;
                tempFish.userFishInfo.fLength   = cFishTable.GetLength( ( int )fishLevel ).max;
                tempFish.lifeTime               = fishLifeTime;

                // A null result skips activation, but the request is still cleared afterward, so
                // each request is attempted once.
                CatchedFishInfo catchFishInfo = UserAquariumInfo.Shared().GetAquariumData().SmartAddCatchedFishAquarium( AquariumPlay.shared.CurrAquariumIndex, tempFish );
                if( catchFishInfo != null )
                {
                    AquariumFishObjectManager.shared.StandbyFishActiveStart( catchFishInfo );
                }

                Clear_FishOption();
            }
        }
    }
}
