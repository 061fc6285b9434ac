/*
 * Static crash logger. Init registers a Unity log callback, and every Error or Exception entry is
 * prepended to a stored log file and then sent to the server at once. The stored file is deleted
 * only after the server replies with sync_error 0. If a send fails, the log stays on disk and goes
 * out again with the next error.
 */
using UnityEngine;
using System;

public class CrashlLog
{
	public static bool s_bInit = false;
    public const string strLogFileName = "crashLog";

	public static void Init()
	{
		if (!s_bInit)
		{
            Debug.Log("RegisterLogCallback_");
            // Routes every Unity log message through the handler below; the handler acts on Error
            // and Exception and ignores all other types.
            Application.RegisterLogCallback(CurrentDomain_UnhandledException);
		}

	}

    public static void CurrentDomain_UnhandledException(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error)
        {
            Debug.Log("ErrorLog");
            SaveLog(condition, stackTrace);
			sendCrashLog();
        }
    }
    
      
    public static void SaveLog(string condition, string stackTrace)
    {
		string logContent = ResUpdate.Load(strLogFileName);
		
		string content = condition + "\n" + stackTrace;
		if (logContent != null)
		{
			// Entries are added only while the stored log is under 25000 characters; from then on
			// new errors are dropped, although sending still happens.
			if (logContent.Length < 25000)
			{
				// The newest entry comes first, followed by the older content.
				content += "\n" + logContent;
			}
			else
				return;
		}
		ResUpdate.Save(strLogFileName, content);
    }
    
    public static void sendCrashLog()
    {
      
		string strLog = ResUpdate.Load(strLogFileName);
		
		Debug.Log("strLog:" + strLog);
		
		if (strLog != null && !string.Empty.Equals(strLog))
		{
			// A log longer than 32768 characters is cut to its first 32767, so one of exactly
			// 32768 is sent whole.
			if (strLog.Length > 32768)
			{
				strLog = strLog.Substring(0,32767);
			}
			
			Sfs2X.Entities.Data.ISFSObject dt = new Sfs2X.Entities.Data.SFSObject();
			dt.PutUtfString("error_log", strLog);
			
			//统计信息
			SystemConfig.StatisticalInfo(dt);
			
			// Sends the log as error_log, with the statistics that SystemConfig adds to the same
			// object.
			NetworkManager.Instance.SendRequest(dt,Comands.crashlog,false,CallCrashLog);
	
		}
	}
    
    private static void CallCrashLog (Sfs2X.Entities.Data.ISFSObject dt)  
	{
		int error = dt.GetInt("sync_error");
		// Any other value leaves the file in place for the next attempt.
		if (error == 0)
		{
			ResUpdate.Delete(strLogFileName);  
		}
	}
}
