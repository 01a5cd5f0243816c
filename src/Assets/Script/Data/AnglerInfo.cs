/*
 * Holds tuning data for each angler (stamina, accuracy steps, resource and cut-scene files,
 * position) in three inspector-filled records, one per angler. A static shared instance exposes
 * them and survives scene loads. GetAnglerInfo maps an enANGLER value to its record, and
 * GetAnglerMaxStamina reads that record's stamina as a float.
 */
using System;
using UnityEngine;

[Serializable]
public class AnglerInfoData
{
	public int nameTableID;
	public int accuracy_Step1;
	public int accuracy_Step2;
	public int accuracy_NoStamina_Step1;
	public int accuracy_NoStamina_Step2;
	public int highTensionBar;
	public int headShakeEvent;
	public int stamina;
	public int upgradeGrade;
	public int groggy;
	public int crazy;
	public int maxDistance;
	public string ResourceFile;
	public string CutSceneFile;
	public Vector2 Position;
	public float GageProgressTime;
};

public class AnglerInfo : MonoBehaviour 
{
    // 싱글톤.
    public static AnglerInfo shared;
    public AnglerInfoData joe;
	public AnglerInfoData branden;
	public AnglerInfoData ariel;

	//=============================================================
	void Awake()
	{
        shared = this;
		DontDestroyOnLoad( this );
	}

	void OnDestroy()
	{
        shared = null;
	}

	//===================================================================
	public float GetAnglerMaxStamina( enANGLER angler )
	{
		return GetAnglerInfo(angler).stamina;
	}

	public AnglerInfoData GetAnglerInfo( enANGLER angler )
	{
		switch( angler )
		{
			case enANGLER.ARIEL: return ariel;
			case enANGLER.JOE: return joe;
			case enANGLER.BRANDEN: return branden;
		}
		// Any other enANGLER value logs an error and yields null, so callers must handle a missing
		// record.
		Debug.LogError("Unknown Angler");
		return null;
	}
}
