/*
 * Moves a fish-food animation in a zigzag on each FixedUpdate and destroys it once its y reaches
 * 690. A state enum selects the move method through a dictionary that Awake fills. Each method
 * steps zigZagCount and switches state at set counts. Destroying the food also removes its
 * animation from AquariumPlay's food list.
 */
using System.Collections.Generic;
using UnityEngine;

public class FishFood :  MonoBehaviour
{
	public enum STATE : int
	{
		LEFT,
		LEFT_STAY,
		RIGHT,		
		RIGHT_STAY,	
	}

	// UI 애니 를 붙인다
    private AnimationPlay           aniFishFoodPlay = null;
	
	// 움직이는 값들
	private float                   fMoveGravity    = -1.0f;
	private float                   fZigZag         = 0.5f;
	private int                     zigZagCount     = 0;
	private int                     fishFoodLevelIndex  = -1;
	/// <summary>
	/// Defaults to LEFT, the first enum value, so the food starts by drifting left.
	/// </summary>
	private STATE                   foodState;

    public int FishFoodLevelIndex { get { return fishFoodLevelIndex; } set { fishFoodLevelIndex = value; } }
    public AnimationPlay AniFishFoodPlay { get { return aniFishFoodPlay; } set { aniFishFoodPlay = value; } }

	// 푸드 움직이기
	void MoveFishFood()
	{
		DicFoodState[foodState]();
		CheckFishFoodDestroy();
	}

	// 왼쪽으로 가는 상태
	void MOVE_LEFT()
	{
		zigZagCount++;
		// Trace from a count of 0: LEFT covers counts 1–16 and moves x by -0.5 each step (-8 in
		// total), LEFT_STAY covers 17–20, RIGHT covers 19 down to 4 (+8), and RIGHT_STAY covers 3
		// down to 0. One 40-step cycle returns to the starting x. Subtracting fMoveGravity (-1)
		// adds 1 to y on every step.
		if(zigZagCount>=16)
		{ 
			foodState=STATE.LEFT_STAY;
		}
		
		aniFishFoodPlay.SetPosition(aniFishFoodPlay.GetPosition().x-fZigZag, aniFishFoodPlay.GetPosition().y- fMoveGravity);
	}

	// 왼쪽으로 갔다가 멈추는 상태
	void MOVE_LEFTSTAY()
	{
		zigZagCount++;
		// 카운트가 20이 될 때까지 스테이 한다음 오른쪽으로 가게 한다
		if(zigZagCount>=20)
		{ 
			foodState=STATE.RIGHT;
		}
		
		aniFishFoodPlay.SetPosition(aniFishFoodPlay.GetPosition().x, aniFishFoodPlay.GetPosition().y - fMoveGravity);
	}

	// 오른쪽으로 가는 상태
	void MOVE_RIGHT()
	{
		zigZagCount--;
		if(zigZagCount<=4)
		{ 
			foodState=STATE.RIGHT_STAY;
		}

		aniFishFoodPlay.SetPosition(aniFishFoodPlay.GetPosition().x+fZigZag, aniFishFoodPlay.GetPosition().y - fMoveGravity);
	}

	// 오른쪽으로 갔다가 멈추는 상태
	void MOVE_RIGHTSTAY()
	{
		zigZagCount--;
		if(zigZagCount<= 0)
		{ 
			foodState=STATE.LEFT;
		}
		
		aniFishFoodPlay.SetPosition(aniFishFoodPlay.GetPosition().x, aniFishFoodPlay.GetPosition().y - fMoveGravity);
	}
	
	private delegate void Del_Function();
	// Delegate 대리자 딕셔너리로 Delegate  넣기
	private Dictionary<STATE, Del_Function> DicFoodState = new Dictionary<STATE, Del_Function>();

	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so this must run only once, as it does from Awake.
	/// </summary>
	void Init_Delegate()
	{
		DicFoodState.Add(STATE.LEFT,           MOVE_LEFT);
		DicFoodState.Add(STATE.LEFT_STAY,      MOVE_LEFTSTAY);
		DicFoodState.Add(STATE.RIGHT,          MOVE_RIGHT);
		DicFoodState.Add(STATE.RIGHT_STAY,     MOVE_RIGHTSTAY);
	}

    // 파괴 조건.
	void CheckFishFoodDestroy()
	{
        // Checked after every move; because y rises by 1 per step, food that starts at y 0 lasts
        // 690 steps.
        if( aniFishFoodPlay.GetPosition().y >= 690.0f )
		{
			DestroyFishFood();
		}
	}
	// 파괴 함수
	public void DestroyFishFood()
	{
		AquariumPlay.shared.GetListFishFoodObject().Remove(aniFishFoodPlay);            
		
		aniFishFoodPlay.Destroy();
		aniFishFoodPlay = null;
	}

    void Awake()
    {
		// 델리게이트 추가
		Init_Delegate();
	}

    void FixedUpdate()
    {
        MoveFishFood();
    }	
    
    void OnDestroy()
	{
        DicFoodState.Clear();
    }
}
