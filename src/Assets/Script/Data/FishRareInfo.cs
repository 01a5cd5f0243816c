/*
 * Holds five grade weights, read as percentages out of 100, and picks a random fish grade from
 * them.
 */
using System;
using UnityEngine;

//=========================================================================
[Serializable]
public class FishProByGrade
{
	public float small;
	public float medium;
	public float big;
	public float giant;
	public float monster;
	
	//-------------------------------------------------------------
	public float this[ enFISH_GRADE grade ]
	{
		get
		{
			if( grade == enFISH_GRADE.SMALL )
			{
				return small;
			}
			else if( grade == enFISH_GRADE.MEDIUM )
			{
				return medium;
			}
			else if( grade == enFISH_GRADE.BIG )
			{
				return big;
			}
			else if( grade == enFISH_GRADE.GIANT )
			{
				return giant;
			}
			else if( grade == enFISH_GRADE.MONSTER )
			{
				return monster;
			}
			// A grade matching none of the five cases weighs 0.
			return 0;
		}
	}

	//-------------------------------------------------------------
	public enFISH_GRADE GetRandomGrade()
	{
		// Draws 0..100 and walks grades 0..4, subtracting each weight until the draw falls under
		// one. With small 60, medium 30 and big 10, a draw of 75 becomes 15 after small and lands
		// in MEDIUM. If the weights total less than the draw, SMALL is returned.
		float rand = UnityEngine.Random.Range( 0.0f, 100.0f );
		
		for( int i = 0 ; i < 5 ; ++i )
		{
			if( 0 <= rand && rand < this[ (enFISH_GRADE)i ] )
			{
				return (enFISH_GRADE)i;
			}
			else
			{
				rand -= this[ (enFISH_GRADE)i ];
			}
		}
		return enFISH_GRADE.SMALL;
	}
};
