/*
 * Draws a red FPS counter and the screen resolution. Update counts frames and, once a second has
 * passed, shows the count and restarts it.
 */
using UnityEngine;

public class BF2Debug : MonoBehaviour 
{
	private int	fps_count;
	private float timeTemp;
	private string strString;

	private void Awake()
	{
		fps_count = 0;

		timeTemp = Time.time;

		strString = "FPS : 0";
	}

	private void OnGUI()
	{
		GUI.color = new Color(1.0f, 0.0f, 0.0f, 1.0f);
		GUI.Label(new Rect(10,10,150,Screen.height - 30), strString);
		GUI.Label(new Rect(10,30,150,Screen.height - 30), "Resoultion : " + Screen.width + "x" + Screen.height);
	}

	private void Update()
	{
		if(Time.time - timeTemp >= 1.0f)
		{
			timeTemp = Time.time;

			strString = string.Format("FPS : {0}",fps_count);
			fps_count = 0;
		}

		// This runs after the reset, so the triggering frame starts the new tally at one.
		++fps_count;
	}
}
