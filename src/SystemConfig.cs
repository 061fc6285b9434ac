using UnityEngine;
using System;
using System.Globalization;
using Sfs2X.Entities.Data;

/// <summary>
/// The client's settings in system.ini: the login server (URL), the data Version and the
/// bundleVersion shown on the login screen. A login server address saved by UrlConfig under the
/// same Version replaces URL.
/// </summary>
public class SystemConfig
{
	private const string FILE_NAME_SYS = "system.ini";
	public static string URL { get; set; }
	public static int Version { get; set; }
	public static float bundleVersion { get; set; }

	public static void LoadSysCfg()
	{
		IniFile ini = IniFile.LoadSysCfg(FILE_NAME_SYS);
		if (!ini.IsFileExist)
		{
			Debug.Log("Error, system.ini doesn't exsit!");
		}
		URL = ini.Get("URL", null);
		Version = ini.GetInt("Version", 0);
		bundleVersion = float.Parse(ini.Get("bundleVersion", "0"), CultureInfo.InvariantCulture);

		IniFile url = IniFile.Load(UrlConfig.FILE_NAME);
		if (url.IsFileExist && url.GetInt("Version", -1) == Version)
		{
			UrlConfig.URL = url.Get("URL", URL);
			UrlConfig.Version = Version;
			URL = UrlConfig.URL;
		}
	}

	/// <summary>
	/// Puts the client's statistics into a request: channel, version, platform and device.
	/// </summary>
	public static void StatisticalInfo(ISFSObject dt)
	{
		dt.PutInt("channel", SdkConfig.ChannelID);
		dt.PutInt("version", Version);
		dt.PutUtfString("bundle_version", bundleVersion.ToString("0.00", CultureInfo.InvariantCulture));
		dt.PutUtfString("platform", Application.platform.ToString());
		dt.PutUtfString("device", SystemInfo.deviceUniqueIdentifier);
	}
}
