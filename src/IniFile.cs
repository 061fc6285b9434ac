/*
 * Keeps key=value settings in an ordered in-memory list that can be loaded from a file or a
 * packaged asset, read with typed defaults, edited and written back. The static loaders build the
 * path, split each line at its first '=', and return an instance that remembers the path for Save
 * and Clear; a missing file still yields an empty instance. IsFileExist is set only by a loader
 * that found and read the file, and Clear depends on it. Lookups scan the list in order, so the
 * first matching key wins.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;

public class IniFile
{
    private const string m_strSDCardPath = "/sdcard/";

    public bool IsFileExist;
    private class IniKV
    {
        public IniKV()
        {
        }

        public IniKV(string k, string v)
        {
            this.key = k;
            this.value = v;
        }

        public string key;
        public string value;
    }

    /// <summary>
    /// Keeps file order, and holds duplicate keys when a loaded file repeats one.
    /// </summary>
    private List<IniKV> m_kvList = new List<IniKV>();
    private string m_path;

    public IniFile()
    {
    }

    /// <summary>
    /// Linear scan returning the first match; null means the key is absent, since Set never stores
    /// null.
    /// </summary>
    public string Get(string key)
    {
        for (int i = 0; i < m_kvList.Count; ++i)
        {
            if (m_kvList[i].key == key)
            {
                return m_kvList[i].value;
            }
        }
        return null;
    }
    public string Get(string key, string def)
    {
        for (int i = 0; i < m_kvList.Count; ++i)
        {
            if (m_kvList[i].key == key)
            {
                return m_kvList[i].value;
            }
        }
        return def;
    }
    public int GetInt(string key)
    {
        return GetInt(key, 0);
    }
    /// <summary>
    /// Null or empty text yields def; any other text must parse as an int, so "12" gives 12 while
    /// "1.5" makes Convert.ToInt32 throw FormatException.
    /// </summary>
    public int GetInt(string key, int def)
    {
        if (Get(key) == null|| Get(key) == string.Empty)
        {
            return def;
        }

        return Convert.ToInt32(Get(key));
    }
    public bool GetBool(string key)
    {
        return GetBool(key, false);
    }
    /// <summary>
    /// Only a missing key yields def; any text other than "true" or "false" in some letter case, an
    /// empty value included, makes Convert.ToBoolean throw FormatException. Set(key, true) stores
    /// "True", which reads back as true.
    /// </summary>
    public bool GetBool(string key, bool def)
    {
        if (Get(key)==null)
        {
            return def;
        }
        return Convert.ToBoolean(Get(key));
    }

    /// <summary>
    /// 设置一个值 如果键已存在则代替已有的值 否则添加一个新的键值
    /// </summary>
    /// <param name="key"></param>键值
    /// <param name="value"></param>值
    public void Set(string key, string value)
    {
        // A null becomes an empty string, so the key stays visible to Get and saves as "key=".
        if (value == null) value = "";
        bool bexist = false;
        // The loop does not stop at the first hit, so every duplicate of the key gets the new
        // value.
        for (int i = 0; i < m_kvList.Count; ++i)
        {
            if (m_kvList[i].key == key)
            {
                m_kvList[i].value = value;
                bexist = true;
            }
        }

        if (!bexist)
        {
            IniKV kv = new IniKV(key, value);
            m_kvList.Add(kv);
        }
    }

    public void Set(string key, double value)
    {
        Set(key, Convert.ToString(value));
    }
    public void Set(string key, int value)
    {
        Set(key, Convert.ToString(value));
    }
    public void Set(string key, bool value)
    {
        Set(key, Convert.ToString(value));
    }
    /// <summary>
    /// Writes one key=value line per entry in list order, creating the directory if needed and
    /// replacing any existing file.
    /// </summary>
    public void Save()
    {
        FileInfo file = new FileInfo(m_path);
        if (!file.Directory.Exists)
        {
            file.Directory.Create();
        }

        StreamWriter sw = new StreamWriter(m_path);
        for (int i = 0; i < m_kvList.Count; ++i)
        {
            sw.WriteLine("{0}={1}", m_kvList[i].key, m_kvList[i].value);
        }
        sw.Close();
    }

    /// <summary>
    /// Same output as Save(), but m_path is left unchanged, so later Save and Clear still use the
    /// loaded location.
    /// </summary>
    public void Save(string path)
    {
        FileInfo file = new FileInfo(path);
        if (!file.Directory.Exists)
        {
            file.Directory.Create();
        }

        StreamWriter sw = new StreamWriter(path);
        for (int i = 0; i < m_kvList.Count; ++i)
        {
            sw.WriteLine("{0}={1}", m_kvList[i].key, m_kvList[i].value);
        }
        sw.Close();
    }
    /// <summary>
    /// 清楚指定路径下的数据
    /// </summary>
    public void Clear()
    {
        // Truncates the file and empties the list only when a loader found the file; otherwise the
        // entries stay in memory.
        if (IsFileExist)
        {
            FileStream fileStream = new FileStream(m_path, FileMode.Create, FileAccess.Write);
            fileStream.Close();
            m_kvList.Clear();
        }
        else
        {
            Debug.Log("Error,File doesn't exist!");
        }
    }
    /// <summary>
    /// 通过相对路径在cfg目录里读取
    /// </summary>
    /// <param name="relativePath"></param>
    /// <returns></returns>
    public static IniFile Load(string relativePath)
    {
        string path = string.Format("{0}/{1}", GetCfgDirPath(), relativePath);

        return LoadByFullPath(path);
    }
    /// <summary>
    /// 通过文件名称表示的名称在sdcard里读取
    /// </summary>
    /// <param name="fileName">文件完整名name.ini</param>
    /// <returns></returns>
    public static IniFile LoadSDCfg(string fileName)
    {
        // With Config.zone "z1" and "a.ini" the path becomes "/sdcard/z1//a.ini", since both the
        // directory and the format add a slash.
        string path = string.Format("{0}/{1}", GetSDCardDirPath(), fileName);

        return LoadByFullPath(path);
    }

    public static IniFile LoadSysCfg(string fileName)
    {
        string path = string.Empty;
        path = string.Format("{0}/{1}", GetAppDirPath(), fileName); ;
        IniFile inifile = new IniFile();
        inifile.m_path = path;

        // WWW is used because the jar: URL from GetAppDirPath is not a file-system path.
        WWW www = new WWW(path);
        while (!www.isDone)
        {

        }

        // On failure the empty instance comes back with IsFileExist false, so Clear on it only
        // logs.
        if (www.error != null)
        {
            Debug.Log("www.error " + www.error);
            return inifile;
        }

        inifile.IsFileExist = true;
        string content = www.text;

        // Splitting on '\n' leaves any '\r' at line ends, which Trim removes. Lines without '='
        // are skipped, and "a=b=c" gives key "a" and value "b=c".
        string[] lines = content.Split('\n');
        foreach (string line in lines)
        {
            int splitPos = line.IndexOf('=');
            if (splitPos != -1)
            {
                string key = line.Substring(0, splitPos);
                string value = line.Substring(splitPos + 1);

                try
                {
                    key = key.Trim();
                    value = value.Trim();

                    IniKV kv = new IniKV(key, value);
                    inifile.m_kvList.Add(kv);
                }
                catch (ArgumentException ex)
                {
                    Debug.LogWarning("inifile key : " + key + " ex : " + ex.ToString());
                }
            }
        }
        return inifile;
    }
    /// <summary>
    /// 从磁盘里面读取一个ini类型的文件
    /// </summary>
    /// <param name="fullPath">fullPath==完全路径路径+文件名name.ini</param>
    /// <returns></returns>
    public static IniFile LoadByFullPath(string fullPath)
    {
        IniFile inifile = new IniFile();
        inifile.m_path = fullPath;
        FileInfo file = null;
        try
        {
            file = new FileInfo(fullPath);
        }
        catch (Exception e)
        {
            Debug.Log("Load" + e.ToString());
        }
        // A missing directory or file returns an empty instance that still holds fullPath, so Set
        // followed by Save creates the file there.
        if (!file.Directory.Exists)
        {
            //文件路径(目录不存在）
            return inifile;
        }
        if (!file.Exists)
        {
            //文件不存在的情况下
            return inifile;
        }
        inifile.IsFileExist = true;
        StreamReader sr = new StreamReader(fullPath);
        while (!sr.EndOfStream)
        {
            string line = sr.ReadLine();
            int splitPos = line.IndexOf('=');
            if (splitPos != -1)
            {
                string key = line.Substring(0, splitPos);
                string value = line.Substring(splitPos + 1);

                try
                {
                    key = key.Trim();
                    value = value.Trim();

                    IniKV kv = new IniKV(key, value);
                    inifile.m_kvList.Add(kv);
                }
                catch (ArgumentException ex)
                {
                    Debug.LogWarning("inifile key : " + key + " ex : " + ex.ToString());
                }
            }
        }
        sr.Close();
        return inifile;
    }
    /// <summary>
    /// 获取母包下的cfg目录
    /// </summary>
    /// <returns></returns>
    public static string GetCfgDirPath()
    {
        // In the editor dataPath ends in /Assets, so removing it gives the project folder; iOS,
        // Android and WP8 instead use persistentDataPath, the writable per-app folder.
        string path = Application.dataPath;
        path = path.Replace("/Assets", string.Empty);
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Application.persistentDataPath;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            path = Application.persistentDataPath;
        }
        else if (Application.platform == RuntimePlatform.WP8Player)
        {
            path = Application.persistentDataPath;
        }

        return path;
    }
    /// <summary>
    /// 获取游戏主目录
    /// </summary>
    /// <returns></returns>
    public static string GetAppDirPath()
    {
        // Returns the jar:file URL of the assets folder inside an Android APK, the form WWW needs
        // to read packaged files; LoadSysCfg appends the file name to it.
        string path = Application.dataPath + "/StreamingAssets";
        path = "jar:file://" + Application.dataPath + "!/assets";
        return path;
    }
    /// <summary>
    /// 获取Sdcard下的zone目录
    /// </summary>
    /// <returns></returns>
    public static string GetSDCardDirPath()
    {
        return m_strSDCardPath + Config.zone + "/";
    }
}
