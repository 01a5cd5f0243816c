/*
 * Captures Unity exception logs and writes each one, with its stack trace, to its own timestamped
 * file in the persistent data folder; a static helper appends text to named files there and needs
 * Awake to have set that folder first.
 */
using UnityEngine;
using System.IO;


public class ExceptionHandler : MonoBehaviour 
{
	private string lastExceptionMsg = string.Empty;
	private int m_ExceptionCount = 0;
	public static string strPersistentPath;

	void Awake()
	{
		Application.RegisterLogCallback(new Application.LogCallback(HandleException));		
		strPersistentPath = Application.persistentDataPath;
		DontDestroyOnLoad (this);
	}
		
	void HandleException(string condition , string stackTrace, LogType type)
	{			
		if(type == LogType.Exception)
		{
			m_ExceptionCount++;	
			
			System.Text.StringBuilder logString = new System.Text.StringBuilder();
			logString.AppendFormat("{0}: {1}\r\n{2}\r\n", (object)type, (object)condition, (object)stackTrace);
			
			// Only an exact repeat of the last written message is skipped; alternating exceptions
			// each still get a file.
			if(!lastExceptionMsg.Equals(logString.ToString()))
			{
				BinaryWriter pFile = new BinaryWriter(File.Open(strPersistentPath + "/Error_" + System.DateTime.Now.Ticks + ".txt", FileMode.CreateNew));
				
				if(pFile != null)
				{
					pFile.Write(logString.ToString());
					pFile.Close();
					lastExceptionMsg = logString.ToString();
				}
			}
		}
	}	
	
	public static void LogToFile(string filename, string log) 
	{
		string path = strPersistentPath + "/" + filename + ".txt";
		
		using (StreamWriter file = File.AppendText(path))
		{
			file.WriteLine(log);		
		}
	} 
}
