using UnityEngine;

/// <summary>
/// The login server address found at run time (url.ini in the configuration folder), kept with
/// the Version it was found under; SystemConfig takes it while the Version is the same.
/// </summary>
public class UrlConfig
{
	public const string FILE_NAME = "url.ini";
	public static string URL { get; set; }
	public static int Version { get; set; }

	public static void SaveSysCfg()
	{
		IniFile ini = IniFile.Load(FILE_NAME);
		ini.Set("URL", URL);
		ini.Set("Version", Version);
		ini.Save();
	}
}
