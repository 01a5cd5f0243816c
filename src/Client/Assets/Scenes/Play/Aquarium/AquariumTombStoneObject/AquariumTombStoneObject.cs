/*
 * Holds a tombstone's animation and level so touches can be hit-tested against it, and checks
 * whether the user's coins cover a cost. A touch counts only when the level is in 0–5 and the
 * animation reports a boundary rectangle.
 */
using UnityEngine;

public class AquariumTombStoneObject : MonoBehaviour
{
    private AnimationPlay objTombStoneAniPlay;
	/// <summary>
	/// Starts at -1, outside 0–5, so every touch misses until a level is assigned.
	/// </summary>
	private	int		levelTombStone                      = -1;    

    public AnimationPlay ObjTombStoneAniPlay { get { return objTombStoneAniPlay; } set { objTombStoneAniPlay = value; } }
    public int LevelTombStone { get { return levelTombStone; } set { levelTombStone = value; } }    

    public bool IsTouchTombStone( Vector2 touchPos )
    {
        if( BF2Math.InRange( LevelTombStone, 0, 5 ) == true )
        {
            SERect    cTempRect;

            if( objTombStoneAniPlay.GetBoundaryRect( out cTempRect ) == false )
                return false;

            return cTempRect.PtInRect( touchPos );
        }

        return false;
    }

    /// <summary>
    /// 마이너스가 되지 않는다
    /// true -> 플러스 여분 false -> 마이너스
    /// </summary>
    /// <param name="UseCoin"></param>
    /// <returns></returns>
    public bool CalculateMoney(int UseCoin)
    {
        // Example: a balance of 100 and UseCoin 30 leaves 70, so true; UseCoin 120 leaves -20, so
        // false.
        if (UserProfileInfo.shared.GetCoin() - UseCoin >= 0)
            return true;

        return false;
    }
}
