/*
 * Holds static values and one enum that are shared across the program. The pushMsg and down
 * strings start null, and IsDestroy is a getter fixed at false.
 */
using UnityEngine;
using System.Collections;

public class Config 
{
    public enum Fight_Result { WIN = 1 } // BattleData.Result: 1 is a win
    public static string ip = "203.0.113.10";

    public static int serverId = 1;

    public static int port = 9933;

    public static string zone = "Meishuihu";

    public static bool IsShowPay=true;

    /// <summary>
    /// Starts empty, and nothing in this class fills it.
    /// </summary>
    public static Hashtable serverList = new Hashtable();

    public static string fanwesdkName = "prisalio_sdk";
    public static string trialPresetName = "players_reg";

    public static string requestDataName = "request_msg";
	
	public static string registerPresetName = "user_reg";
	
	public static string changePwdName = "changePwd_reg";
	
	public static string presetPwd = "PRESET_PASSWORD";

    public static int version = 1;
    
    public static int ServerVersion = 1;

    public static string language="SimpleChinese";

	public static bool is_wap_pay=true;

    /// <summary>
    /// Filled by GetPushMsg.SendPushMsg and null until that runs.
    /// </summary>
    public static string pushMsg;
    
    public static string down;

    public static bool IsDestroy
    {
        get { return false; }
    }
}
