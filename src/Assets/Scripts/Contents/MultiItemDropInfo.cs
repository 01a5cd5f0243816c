/*
 * Picks one multiplayer item at random using per-item percentage weights that can be tuned in the
 * inspector. The instance is exposed through a static shared field, kept across scene loads, and
 * cleared when destroyed.
 */
using UnityEngine;
using System;


public class MultiItemDropInfo : MonoBehaviour
{
	// N Percent 확률로 해당 아이템 드롭
	public float	ATTACK_WAVE			= 9.0f;
	public float	ATTACK_DOWNGRADE	= 9.0f;
	public float	ATTACK_FLASH		= 9.0f;
	public float	ATTACK_CONFUSE		= 9.0f;
	public float	ATTACK_LIGHTING		= 9.0f;
	public float	ATTACK_EXHASUTION	= 9.0f;
	
	public float	HELP_GROUNDBAIT		= 9.0f;
	public float	HELP_BIGFISH		= 9.0f;
    public float HELP_FISHES = 9.0f;		
	
	public float	ATTACK_SYTATIA			= 9.0f;
	public float	HELP_GUARD			= 9.0f;
	
	//---------- SharedData -------

	public static MultiItemDropInfo	shared	= null;

	/// <summary>
	/// Rolls a value in 0 to 100 and walks the weights in declaration order, subtracting each
	/// weight until the roll fits within one. For example, a roll of 12 is greater than
	/// ATTACK_WAVE's 9, so 3 remains, which is at most 9 and gives ATTACK_DOWNGRADE.
	/// </summary>
	public enMULTI_ITEM	GetRandom()
	{
		float	fRandom	= UnityEngine.Random.Range( 0.0f, 100.0f );

		if( fRandom <= ATTACK_WAVE ) {
			return enMULTI_ITEM.ATTACK_WAVE;
		}

		fRandom	-= ATTACK_WAVE;

		if( fRandom <= ATTACK_DOWNGRADE ) {
			return enMULTI_ITEM.ATTACK_DOWNGRADE;
		}

		fRandom	-= ATTACK_DOWNGRADE;

		if( fRandom <= ATTACK_FLASH ) {
			return enMULTI_ITEM.ATTACK_FLASH;
		}

		fRandom	-= ATTACK_FLASH;

		if( fRandom <= ATTACK_CONFUSE ) {
			return enMULTI_ITEM.ATTACK_CONFUSE;
		}

		fRandom	-= ATTACK_CONFUSE;

		if( fRandom <= ATTACK_LIGHTING ) {
			return enMULTI_ITEM.ATTACK_LIGHTING;
		}

		fRandom	-= ATTACK_LIGHTING;

		if( fRandom <= ATTACK_EXHASUTION ) {
			return enMULTI_ITEM.ATTACK_EXHASUTION;
		}

		fRandom	-= ATTACK_EXHASUTION;

		if( fRandom <= HELP_GROUNDBAIT ) {
			return enMULTI_ITEM.HELP_GROUNDBAIT;
		}

		fRandom	-= HELP_GROUNDBAIT;

		if( fRandom <= HELP_BIGFISH ) {
			return enMULTI_ITEM.HELP_BIGFISH;
		}

		fRandom	-= HELP_BIGFISH;
        if (fRandom <= HELP_FISHES)
        {
            return enMULTI_ITEM.HELP_FISHES;
        }

        fRandom -= HELP_FISHES;
		if( fRandom <= ATTACK_SYTATIA ) {
			return enMULTI_ITEM.ATTACK_SYTATIA;
		}

		fRandom	-= ATTACK_SYTATIA;

		if( fRandom <= HELP_GUARD ) {
			return enMULTI_ITEM.HELP_GUARD;
		}

		fRandom	-= HELP_GUARD;

		// Any roll left over after all weights falls through to HELP_BIGFISH. With the defaults
		// (eleven weights of 9, totalling 99), a roll above 99 also lands here.
		return enMULTI_ITEM.HELP_BIGFISH;
	}
	
	//----------

	void	Awake()
	{
		shared = this;

		float	fSum	= ATTACK_WAVE
						+ ATTACK_DOWNGRADE
						+ ATTACK_FLASH
						+ ATTACK_CONFUSE
						+ ATTACK_LIGHTING
						+ ATTACK_EXHASUTION
						+ HELP_GROUNDBAIT
						+ HELP_BIGFISH
						+ HELP_FISHES
						+ ATTACK_SYTATIA
						+ HELP_GUARD;

        // The check only logs an error and changes no weights. A total below 100 passes silently,
        // and the gap goes to the HELP_BIGFISH fallback.
        if (fSum > 100.0f)
        {
            Debug.LogError("MultiItem drop probaility over then 100. must be sum of value less then 100");
        }

		DontDestroyOnLoad( this );
	}

	void	OnDestroy()
	{
		shared	= null;
	}
}
