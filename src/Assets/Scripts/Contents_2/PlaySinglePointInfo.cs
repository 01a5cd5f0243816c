/*
 * Holds inspector-tunable score values for single play: positive bonuses, deductions and
 * bonus-fish values, some int and some float. Awake publishes the component through a static
 * shared field, but unlike the settings components above it is not kept across loads and does not
 * clear shared on destroy.
 */
using UnityEngine;

public class PlaySinglePointInfo : MonoBehaviour
{
    // Bonus
    public int swimControl_Bonus = 1;
    public int shakingControl_Bonus = 3;
    public int shakingReelingControl_Bonus = 5;
    public int jumpingControl_Bonus = 50;   // 또비

    public int perfectControl_Bonus = 100;

    public int comboStep1_Bonus = 50;
    public int comboStep2_Bonus = 100;
    public int comboStep3_Bonus = 200;

    public int sytatiaOut_Bonus = 100;
    public int groggyCatch_Bonus = 100;
    public float groggyReeling_Bonus = 4.0f;

    // Deduct
    public int longTimeIdle_Deduct = -10;
    public float noReeling_Deduct = -10.0f;
    public float noTouch_Deduct = -15.0f;
    public float longNoTouch_Deduct = -50.0f;

    public float recoverFish_Deduct = -1.0f;
    public float lineBreakPoint_Deduct = -100.0f;
    public float fishingFail_Deduct = -300.0f;

    public float greenBonusFish = 10.0f;
    public float redBonusFish = 20.0f;

    //--------------------------------------------------------

    public static PlaySinglePointInfo shared = null;

    void Awake()
    {
        shared = this;
    }
}
