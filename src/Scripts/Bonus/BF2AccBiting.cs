/*
 * Holds biting state: a success flag and an acceleration power, which Init resets to false and
 * zero, plus public minimum and maximum values of 1.5 and 3.5.
 */
using UnityEngine;

public class BF2AccBiting
{
	public static BF2AccBiting shared;
	
	public float ACC_BITING_MIN_VALUE = 1.5f;
	public float ACC_BITING_MAX_VALUE = 3.5f;
	
	private bool bitingSuccess;
	public	bool BitingSuccess{
		get { return bitingSuccess; }
		set { bitingSuccess = value;}
	}
	
	private float accPower;
	public float AccPower{
		get { return accPower; }
		set { }
	}
	
	private Vector3 stayAcc;
	
	public void Init()
	{
		accPower = 0;
		bitingSuccess = false;	
	}
	
	public void AddAccelerometer(Vector3 vAcc)
	{
	}
}
