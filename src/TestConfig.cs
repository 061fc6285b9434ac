/*
 * Loads and saves the test server connection settings (hosts, zone names and port) held in the
 * static TestServer instance. LoadSysCfg must run before Instance or SaveSysCfg is used, because
 * instance stays null until then. Loading and saving both go through GetIniPath, which prefers
 * test.ini under the config directory and otherwise copies the bundled file there on first use.
 */
using UnityEngine;

public class TestConfig {

	private const string FILE_NAME_SYS = "test.ini";

 
    public class TestServer
    {
        public string LoginUrl{get;set;}
        public string ServerUrl { get; set; }
        public string Zone { get; set; }
        public string GameZone { get; set; }
        public int Port { get; set; }
    }

    /// <summary>
    /// Null until LoadSysCfg runs, and SaveSysCfg reads its properties without a null check.
    /// </summary>
    public static TestServer instance;

    public static TestServer Instance
    {
        get
        {
            return instance;
        }
    }

    public static void LoadSysCfg()
    {
        IniFile iniFile = GetIniPath();
        // Reuses an existing instance, so code already holding a reference sees the reloaded
        // values.
        if (instance == null)
        {
            instance = new TestServer();
        }

       // Each Get call passes a fallback value along with its key, and Port is read through GetInt
       // as an integer.
       instance.LoginUrl = iniFile.Get("LoginUrl", "203.0.113.10");
        instance.ServerUrl = iniFile.Get("ServerUrl", "203.0.113.10");
     instance.Zone = iniFile.Get("Zone", "Meishuihu");
     instance.GameZone = iniFile.Get("GameZone", "Meishuihu1");
        instance.Port = iniFile.GetInt("Port", 9933);


        // Set on every load, whatever the file contains.
        Config.version = 99;

     
        Debug.Log("LoginUrl" + instance.LoginUrl);
        Debug.Log("ServerUrl" + instance.ServerUrl);
        Debug.Log("Zone" + instance.Zone);
        Debug.Log("GameZone" + instance.GameZone);
        Debug.Log("Port" + instance.Port);
    }
    //保存配置信息到本地文件
    public static void SaveSysCfg()
    {
        //先加载原始配置信息
        IniFile iniFile = GetIniPath();
        //设置值到文件
        iniFile.Set("LoginUrl", instance.LoginUrl);
        iniFile.Set("ServerUrl", instance.ServerUrl);
        iniFile.Set("Zone", instance.Zone);
        iniFile.Set("GameZone", instance.GameZone);
        iniFile.Set("Port", instance.Port);
        
        //保存到指定路径
        iniFile.Save(GetLocal_Res_Url());
    }
    /// <summary>
    /// Overwrites the whole local test.ini with content and creates its directory first if needed.
    /// Unlike SaveSysCfg, it does not go through IniFile.
    /// </summary>
    public static void Save(string content)
    {
        string fullPath = GetLocal_Res_Url();
        System.IO.FileInfo file = new System.IO.FileInfo(fullPath);
        if (!file.Directory.Exists)
            file.Directory.Create();
        System.IO.StreamWriter writer = new System.IO.StreamWriter(fullPath);
        writer.Write(content);
        writer.Close();
        writer.Dispose();

    }
    //获取文件路径
    public static string GetLocal_Res_Url()
    {
        // Same file name as FILE_NAME_SYS, but placed in a Config folder under the directory
        // returned by IniFile.GetCfgDirPath.
        return IniFile.GetCfgDirPath() + "/Config/test.ini";
    }

    //获取ini文件信息
    private static IniFile GetIniPath()
    {
        IniFile iniFile = null;

        //先读取本地配置文件
        iniFile = IniFile.LoadByFullPath(GetLocal_Res_Url());

        //不存在，读取原始配置文件
        if (!iniFile.IsFileExist)
        {
            // Falls back to the file named by FILE_NAME_SYS. When that file is found, it is saved
            // to the local path so later calls read the local copy.
            iniFile = IniFile.LoadSysCfg(FILE_NAME_SYS);

            if (!iniFile.IsFileExist)
            {
                // If neither file exists, the not-found IniFile is still returned and callers use
                // it as it is.
                Debug.Log("Error, system.ini doesn't exsit!");
            }
            else
            {
                //保存到本地存储目录
                iniFile.Save(GetLocal_Res_Url());
            }
        }

        return iniFile;
    }
}
