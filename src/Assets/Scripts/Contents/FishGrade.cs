/*
 * Treats every fish grade at or above BIG as a big fish.
 */
using UnityEngine;

public class FishGrade
{
    public static bool isBigFish(enFISH_GRADE fishGrade)
    {
        return fishGrade >= enFISH_GRADE.BIG;
    }
}
