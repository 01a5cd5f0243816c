/*
 * Keeps the newest 350 Unity log entries in a list and, while showLog is on, pushes their joined
 * text to ScreenLog.shared. The threaded log callback is registered in OnEnable and removed in
 * OnDisable.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System;

public class ScreenLog :MonoBehaviour
{
	public static ScreenLog shared;

	public	bool showLog;
	private GUIStyle guiStyle;
	private Vector2 scrollPosition;
	private string logString = string.Empty;
	
	void Awake()
	{
		shared = this;
	}
	
	public void ClearLog()
	{
		logString = logString.Remove(0, logString.Length);
	}
	
	public void SetLog(string log)
	{
		logString = log;
	}
}

public class UnityLog :MonoBehaviour
{
	public static UnityLog shared;

	public	bool showLog;
	public	bool ShowLog
	{
		get{ return showLog;}
		set
		{
			// Locks the same list as HandleLog, whose callback can run off the main thread.
			lock(logList)
			{
			showLog = value;
			
			if(showLog )
			{
				UpdateStringBuilder();
				ScreenLog.shared.SetLog( sb.ToString() );
			}
			}
		}
	}
	private	List<string>	logList		= new List<string>();
	private	List<string>	logErrorList		= new List<string>();
	
	StringBuilder	sb = new StringBuilder();
	
	uint			line = 0;
	
	void Awake()
	{
		shared = this;
	}
	
	void OnEnable()
	{
		Application.RegisterLogCallbackThreaded(HandleLog);
	}
	void OnDisable()
	{
		Application.RegisterLogCallbackThreaded(null);
	}
	
	void UpdateStringBuilder()
	{
		sb.Remove(0, sb.Length);
		
		foreach(string s in logList)
		{
			sb.AppendLine( s );
		}
	}
	
	void HandleLog(string log, string stackTrace, LogType type)
	{
		lock(logList)
		{
		// The counter rises once per message, so a message and its stack trace entry share one
		// number, e.g. "7 : text".
		string lines = line.ToString() + " : " + log;
		logList.Add( lines );
		
		if( type == LogType.Assert
			|| type == LogType.Exception )
		{
			logList.Add(stackTrace);
		}
		else if( type == LogType.Error || type == LogType.Warning )
		{
			logList.Add(stackTrace);
		}
		
		++line;
		// Drops the oldest entries first; stack traces count as entries, so fewer than 350
		// messages may remain.
		while( logList.Count > 350 )
		{
			logList.RemoveAt(0);
		}
		
		if(showLog )
		{
			UpdateStringBuilder();
			ScreenLog.shared.SetLog( sb.ToString() );
		}
		}
	}
}

public class BezierControlPoint{
	public Vector2[]	vec = new Vector2[3];
}
