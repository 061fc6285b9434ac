/*
 * Holds the SDK and channel settings as static properties read from sdk.ini. LoadSysCfg falls back
 * to an empty name, 0 or false for each key, and SaveSysCfg writes the same nine keys back and
 * saves. Both go through GetIniPath, and the login controller's Awake calls LoadSysCfg before
 * ChannelID is used.
 */
using UnityEngine;
using System;

// 这个类为游戏初始化的一些信息

public class SdkConfig
{
	private const string FILE_NAME_SYS = "sdk.ini";			
	// 分别：SDK类型、渠道id、是否splash屏幕、是否有黑屏延迟几秒去掉splash屏幕、是否有登录界面、是否有选择金钱界面、是否使用sdk的选择金额界面、是否使用sdk的充值界面、是否使用sdk的切换账号、是否使用sdk的个人中心
	public static string SDKName { get; set; }
	public static int ChannelID { get; set; }
	public static bool IsSplash { get; set; }
	public static bool IsBlack { get; set; }
	public static bool IsNeedLogin { get; set; }								 
	public static bool IsUseSDKChooseMoneyUI { get; set; }
	public static bool IsUseSDKPayUI { get; set; }
	public static bool IsUseSDKChangeAccount { get; set; }
	public static bool IsUseSDKPersonalCenter { get; set; }
	
	public static void LoadSysCfg()
	{
		// Properties not listed in the file keep their defaults: an empty name, channel 0 and
		// false flags.
		IniFile ini = GetIniPath();

		SDKName = ini.Get("SDKName", String.Empty);
		ChannelID = ini.GetInt("ChannelID", 0);
		IsSplash = ini.GetBool("IsSplash", false);
		IsBlack = ini.GetBool("IsBlack", false);
		IsNeedLogin = ini.GetBool("IsNeedLogin", false);
		IsUseSDKChooseMoneyUI = ini.GetBool("IsUseSDKChooseMoneyUI", false);
		IsUseSDKPayUI = ini.GetBool("IsUseSDKPayUI", false);
		IsUseSDKChangeAccount = ini.GetBool("IsUseSDKChangeAccount", false);
		IsUseSDKPersonalCenter = ini.GetBool("IsUseSDKPersonalCenter", false);
	}

	public static void SaveSysCfg()
	{
		IniFile ini = GetIniPath();

		ini.Set("SDKName", SDKName);
		ini.Set("ChannelID", ChannelID);
		ini.Set("IsSplash", IsSplash);
		ini.Set("IsBlack", IsBlack);
		ini.Set("IsNeedLogin", IsNeedLogin);
		ini.Set("IsUseSDKChooseMoneyUI", IsUseSDKChooseMoneyUI);
		ini.Set("IsUseSDKPayUI", IsUseSDKPayUI);
		ini.Set("IsUseSDKChangeAccount", IsUseSDKChangeAccount);
		ini.Set("IsUseSDKPersonalCenter", IsUseSDKPersonalCenter);

		ini.Save();
	}

	/// <summary>
	/// 自动确认配置文件所在路径
	/// </summary>
	private static IniFile GetIniPath()
	{
		IniFile ini = null;
		
		ini = IniFile.LoadSysCfg(FILE_NAME_SYS);
		// A missing file is only logged; the IniFile object is still returned and read.
		if (!ini.IsFileExist)
		{
			Debug.Log("Error, system.ini doesn't exsit!");
		}
		return ini;
	}

	// 手机的类型
	/// <summary>
	/// 获取手机平台的类型
	/// </summary>
	/// <returns>The type.</returns>
	public static MobileType GetType()
	{	
			// Only Application.platform decides the result.
			ChannelIDPool.CIDInfo info = ChannelIDPool.Instance.GetCurInfo();
			// iPhone or iPad
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
					return MobileType.Ios;
			} else if (Application.platform == RuntimePlatform.Android) {
					return MobileType.Android;
			} else {
					return MobileType.No;
			}
  }
  // 手机端类型
	public enum MobileType {
    /// <summary>
    /// Covers every platform other than the iOS and Android players, the editor included.
    /// </summary>
    No,
    Ios,
    Android
  }
}
