/*
 * Brings the game's CSV data files up to date against a server list, then loads every table into
 * GlobalData while driving a Loading progress bar. Init parses the local and server version lists
 * into Hashtables of Bag keyed by bag_name, CompareVersion queues the names to fetch, and
 * DownLoadRes and LoadDown download them one at a time, encrypting each before saving it under the
 * cfg directory. LoadingRes then reads the tables in a fixed order, after which the server list is
 * saved as the new local version file if anything was downloaded. Progress is mValue, the
 * completed share, plus value, the share of one step, which Update interpolates with download
 * progress.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;

public class ResUpdate : BaseMono
{
    /// <summary>
    /// Static, so the version tables outlive this component and are rebuilt by each Init that
    /// passes the IsInit check.
    /// </summary>
    public static Hashtable LocalResVersion;
    public static Hashtable ServerResVersion;
    public static Hashtable AssetResList;
    List<string> NeedDownFiles;
    bool NeedUpdateLocalVersionFile = false;
    public Loading mLoading;
	public GameObject mSelectServer;
    public static string VERSION_FILE = "prisalio_bags";
    public static string assetBundleBaseUrl = string.Empty;
    /// <summary>
    /// Share of the bar one step adds; set in Init before downloading and again before loading
    /// tables.
    /// </summary>
    float value = 0;
    /// <summary>
    /// Bar share already completed; AddValue and each successful download add value to it.
    /// </summary>
    float mValue = 0;
    /// <summary>
    /// Set at the end of Init; once true, later Init calls do nothing.
    /// </summary>
    public static bool IsInit = false;
    bool Isbool = false;
    /// <summary>
    ///退出重登
    /// </summary>
    public static bool IsLogout = false;

 

    #region 加解密
    static byte[] Keys = new byte[8] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };//默认密钥
    static string key = "KEY_HERE";
	#endregion
    /// <summary>
    /// Must run as a coroutine with mLoading and mSelectServer assigned; baglist is the server's
    /// version CSV and url the download base, which needs a trailing slash.
    /// </summary>
    public IEnumerator Init(string assetslist, string baglist, string url)
    {
        if (IsInit == false)
        {
            value = 0;
            mValue = 0;
            mLoading.gameObject.SetActive(true);
            mLoading.Init();

            LocalResVersion = new Hashtable();
            ServerResVersion = new Hashtable();
            AssetResList = new Hashtable();
            NeedDownFiles = new List<string>();

            string local_version_file_contents;
            //读取 本地版本文件
            local_version_file_contents = Load(VERSION_FILE);

            // Load returns string.Empty when the file cannot be opened, so a first run starts with
            // an empty LocalResVersion and every server entry is queued.
            if (local_version_file_contents != string.Empty)
            {
                ParseVersionFile(local_version_file_contents, LocalResVersion);
            }
            //设置资源地址服务器的路径
            assetBundleBaseUrl = url;
            //解析contents字符串,将资源文件的名称和版本存储到ServerResVersion中        
            ParseVersionFile(baglist, ServerResVersion);
            //比较本地的ResVersion和服务器上的ResVersion然后确定哪些资源需要更新,存储到NeedDownFiles
            CompareVersion();
            //如果有需要更新的资源,则开始资源更新
			if(NeedDownFiles.Count ==0)
			{
				mValue = 0;
				// With nothing to download the whole bar is split across the local entries, e.g.
				// 40 entries give 0.025 per table loaded.
				value = 1f/ LocalResVersion.Count;
			}
			else
			{
				mValue = 0;
            	// Downloads fill 90% of the bar: 3 files give 0.3 each, reaching 0.9; the
            	// remaining 10% is then split by the server entry count for table loading.
            	value = 0.9f / NeedDownFiles.Count;
				Debug.Log(value);
            	yield return StartCoroutine(DownLoadRes());
				value = 0.1f / ServerResVersion.Count;
			}

			Debug.Log("value:"+value);
			
            yield return StartCoroutine(LoadingRes());
            //最后更新本地的ResVersion文件
            if (NeedUpdateLocalVersionFile == true)
            {
                // baglist is written unencrypted while Load decrypts; a CSV containing commas is
                // not valid Base64, so DecryptDES fails and its catch returns the text as is.
                Save(VERSION_FILE, baglist);
            }
            IsInit = true;
			mSelectServer.SetActive(true);
			mLoading.gameObject.gameObject.SetActive(false);
            mLoading.mLable.text = Localization.Get("Tip_box_down_2");

            ChannelIDPool.CIDInfo info = ChannelIDPool.Instance.GetCurInfo();
            // The SDK login runs here only when the personal-center flag is set and this is not a
            // return after logout.
            if (info != null && info.bUseSDKPersonalCenter && IsLogout == false)
            {
                InitSdk.Instance.DoThirsdSDKLogin();
            }
        }
    }
    void Update()
    {
        // mW is set only while LoadDown awaits a request, so the bar moves within a file: mValue
        // 0.3, value 0.3 and progress 0.5 show 0.45.
        if (mW != null)
        {
            mLoading.UpdateSprite(mValue + value * mW.progress);           
        }
    }
    void AddValue()
    {
        mValue += value;
        mLoading.UpdateSprite(mValue);
    }
    /// <summary>
    /// Each load is awaited before the next starts, and most are followed by AddValue, so the bar
    /// advances by value per table.
    /// </summary>
    protected IEnumerator LoadingRes()
    {

        #region 解析csv表

        yield return StartCoroutine(Helper.LoadCsvYield<WxSkill>("prisalio_wx_skill", GlobalData.WxSkilList, 1));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<SetSkil>("prisalio_set_skill", GlobalData.SetSkilList, 1));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Building>("prisalio_building", GlobalData.BuildingList, 2));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<CottageSkill>("prisalio_cottage_skill", GlobalData.CottageSkillList, 1));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Item>("prisalio_item", GlobalData.ItemList, 1));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Level>("prisalio_level", GlobalData.LevelList, 1));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Hire>("prisalio_hire", GlobalData.HireList, 1));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<CsvData>("prisalio_hero", GlobalData.csvTable, 1));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Pvp>("prisalio_pvp", GlobalData.PvpList, 1));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<StarLevel>("prisalio_starlevel", GlobalData.starLevelList, 4));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Equipment>("prisalio_equipment", GlobalData.equipmentList, 1));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<EquipStarLevel>("prisalio_equipstarlevel", GlobalData.equipStarLevelList, 5));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Notice>("prisalio_notice", GlobalData.noticeList, 1));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Mission>("prisalio_mission", GlobalData.missionList, 1));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<PvePlot>("prisalio_pve_principal", GlobalData.PvePlotTable));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Pve>("prisalio_pve", GlobalData.PveTable));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<PvpReward>("prisalio_pvp_reward", GlobalData.pvpRewardList));         
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<VipLevel>("prisalio_vip_level", GlobalData.viplevelList, 6));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Pay>("prisalio_pay", GlobalData.PaylList));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Gift>("prisalio_gift", GlobalData.giftList, 1));       
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<SlotMachine>("prisalio_slotmachine", GlobalData.slotMachineList, 1));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Birth>("prisalio_birth", GlobalData.BirthList, 1));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<FactionLevel>("prisalio_faction_level", GlobalData.factionLevelList, 1));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<FactionConfig>("prisalio_faction_config", GlobalData.factionConfigList, 1));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<TimingGift>("prisalio_gift_timing", GlobalData.timinggiftList, 1));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Totem>("prisalio_totem", GlobalData.totemList, 2));   
        yield return StartCoroutine(Helper.LoadCsvYield<Pve>("prisalio_ycls_pve", GlobalData.yclsList, 8));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<YclsPrivilege>("prisalio_ycls_privilege", GlobalData.privilegeList, 1));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Envoy>("prisalio_envoy", GlobalData.EnvoyList, 10));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<GameConfig>("prisalio_data_config", GlobalData.gameConfigList, 9));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<WorshipReward>("prisalio_event_worship_reward", GlobalData.WorshipRewardList));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<CacheData>("prisalio_cache_time", GlobalData.CacheData, 12));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<Shield_Key.Shield>("prisalio_shield_str", Shield_Key.hash, 11));
        // Runs after its table has filled Shield_Key.hash.
        Shield_Key.Init();
        Debug.Log("Shield_Key.Instance" + Shield_Key.hash.Count);
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<BaiJiangConfig>("BaiJiangConfig", GlobalData.baiJiangConfigList, 1));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<AttributeChangeConfig>("AttributeChangeConfig", GlobalData.attributeChangeConfigList, 1));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<SwornConfig>("prisalio_sworn_config", GlobalData.swornconfig, 1));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<WorldConfig>("prisalio_world_config", GlobalData.worldconfig, 1));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<ActivityInfo>("prisalio_active_info", GlobalData.activeinfo, 9));
        AddValue();
        yield return StartCoroutine(Helper.LoadCsvYield<BattleConfig>("prisalio_battle_ui_config", GlobalData.BattleConfigList));
        // Orders the battle UI entries by their sort field, ascending.
        GlobalData.BattleConfigList.Sort((BattleConfig x, BattleConfig y) => { return x.sort.CompareTo(y.sort); });
        AddValue();
        // mValue is set to 1 as the completed total, and the bar is held at 0.99 during the last,
        // unmetered localization load.
        mValue = 1;
        mLoading.UpdateSprite(0.99f);
        yield return StartCoroutine(Helper.LoadCsvYield("prisalio_localization", GlobalData.localizationDict));
        #endregion


    }
    /// <summary>
    /// 用来下载资源
    /// </summary>
    /// <returns></returns>
    IEnumerator DownLoadRes()
	{
        // Takes the head of the queue; LoadDown calls back here after each saved file, so the
        // queue drains one file at a time and this returns once it is empty.
        if ( NeedDownFiles.Count != 0)
        {
            string file = NeedDownFiles[0];
            NeedDownFiles.RemoveAt(0);
            yield return StartCoroutine(LoadDown(file));

        }
    }

    WWW mW;
    int retrycount = 0;
    bool IsDown = false;
    /// <summary>
    /// Downloads one file with retries: the first two failures retry at once, and from the third on
    /// a tip box is shown and the retry waits until OnOverTime clears IsDown. retrycount resets
    /// only after a success, so each further failure shows the box again.
    /// </summary>
    IEnumerator LoadDown(string file)
    {
        Debug.Log(file);
        // The tip text gets the file name with "prisalio_" removed.
        Loading.mbagName = string.Format(Localization.Get("Tip_box_down_1"), file.Replace("prisalio_", string.Empty));
        string url = GetServer_Res_Url(file);       
        Debug.Log(url);
        WWW w = new WWW(url);
        // Exposed to Update's progress interpolation only while the request is pending.
        mW = w;
        yield return w;
        mW = null;
        if (w.error != null)
        {
            if (retrycount >= 2)
            {
                IsDown = true;
                SmallUI.Instance.PopUpTipBox("Tip_box_title_7", "Tip_box_down_3", null, OnOverTime, OnOverTime, 1, OnOverTime);
            }
            else
            {
                IsDown = false;
                retrycount++;
                Debug.Log("retrycount:" + retrycount);
                Debug.Log("DownLoad");
            }
            while (IsDown)
            {
                yield return new WaitForSeconds(0.5f);
            }
            yield return StartCoroutine(LoadDown(file));
        }
        else
        {
            retrycount = 0;
            string content = w.text;
            // One trailing newline is removed before encryption, as LoadCsv also does for the text
            // it parses.
            if (content.Length > 0 && content[content.Length - 1] == '\n')
            {
                content = content.Substring(0, content.Length - 1);
                Debug.Log("You");
            }
            // The file is stored as Base64 DES ciphertext; LoadTest decrypts it with the same key
            // text.
            string Keys = EncryptDES(content, key);
            Save(file, Keys);
            mValue += value;
            mLoading.UpdateSprite(mValue);
            yield return StartCoroutine(DownLoadRes());

        }
        // Reached only after the nested retry or the rest of the queue has finished, since both
        // are awaited above.
        w.Dispose();
    }
    #region 加解密
    //加密
    public static string EncryptDES(string encryptString, string encryptKey)
    {
        try
        {
            // DES takes an 8-byte key, so only the first 8 characters of encryptKey are used, and
            // they must encode to 8 UTF-8 bytes; the IV is the static Keys array.
            byte[] rgbKey = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
            byte[] rgbIV = Keys;
            byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
            DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
            cStream.Write(inputByteArray, 0, inputByteArray.Length);
            cStream.FlushFinalBlock();
            return Convert.ToBase64String(mStream.ToArray());
        }
        catch
        {
            // Any failure, including a key shorter than 8 characters, returns the input unchanged,
            // so the file is then saved as plain text.
            return encryptString;
        }
    }

    //解密
    public static string DecryptDES(string decryptString, string decryptKey)
    {
        try
        {
            // Uses every byte of decryptKey, so key text that does not encode to exactly 8 bytes
            // makes this fail.
            byte[] rgbKey = Encoding.UTF8.GetBytes(decryptKey);
            byte[] rgbIV = Keys;
            byte[] inputByteArray = Convert.FromBase64String(decryptString);
            DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
            cStream.Write(inputByteArray, 0, inputByteArray.Length);
            cStream.FlushFinalBlock();
            return Encoding.UTF8.GetString(mStream.ToArray());
        }
        catch
        {
            // On any failure, such as text that is not Base64 or a wrong key, the input is
            // returned unchanged.
            return decryptString;
        }
    }

    /// <summary>
    /// Tip box callback; clearing IsDown ends LoadDown's wait loop and starts the next retry.
    /// </summary>
    private void OnOverTime(Sfs2X.Entities.Data.ISFSObject dt)
    {
        IsDown = false;
    }
    private void OnOverTimeEnd(Sfs2X.Entities.Data.ISFSObject dt)
    {
        Debug.Log("OnOverTimeEnd");
        Application.Quit();
    }
    #endregion
    /// <summary>
    /// 下载资源之前--将本地的ResVersion和服务器上的ResVersion进行比较,存储需要更新的资源到NeedDownFiles中
    /// </summary>
    void CompareVersion()
    {
        // A server entry is queued when the local list lacks it, its file is missing under the cfg
        // Config folder, or the versions differ, so an older server version also triggers a
        // download.
        foreach (DictionaryEntry dic in ServerResVersion)
        {
            string key = (string)dic.Key;
            Bag value = (Bag)dic.Value;
            bool isExist = File.Exists(GetLocal_Res_Url(key));
            if (!LocalResVersion.ContainsKey(key) || isExist == false)
            {
                NeedDownFiles.Add(key);
            }
            else
            {
                Bag value2 = (Bag)LocalResVersion[key];
                //如果版本号不相等则加入更新队列
                if (value2.version != value.version)
                {
                    NeedDownFiles.Add(key);
                }
            }
        }

        // Any download means the server list becomes the local version file at the end of Init.
        NeedUpdateLocalVersionFile = NeedDownFiles.Count > 0; ;
    }
    /// <summary>
    /// 解析 文件
    /// </summary>
    /// <param name="versions"></param>

    public static void ParseVersionFile(string content, Hashtable dict)
    {
        LoadCsv<Bag>(content, dict);
    }
    /// <summary>
    /// 加载csv表资源
    /// </summary>
    /// <param name="content"></param>
    /// <param name="myHashtable"></param>
    public static void LoadCsv<T>(string content, Hashtable myHashtable, int keyType = 1) where T : BaseEntity, new()
    {
        // Removes one trailing newline so the split does not yield an empty last row.
        if (content.Length > 0 && content[content.Length - 1] == '\n')
        {
            content = content.Substring(0, content.Length - 1);
            Debug.Log("You");
        }
        Debug.Log(content);
        if (content == string.Empty)
        {
            return;
        }

        //读取每一行的内容   
        string[] lineArray = content.Split("\n"[0]);

        // The first line names the columns; each later line maps column j to its j-th
        // comma-separated value.
        string[] key = lineArray[0].Trim().Split(","[0]);

        for (int i = 1; i < lineArray.Length; i++)
        {
            string[] valueArray = lineArray[i].Trim().Split(","[0]);

            if (valueArray.Length > 0)
            {
                Hashtable abHash = new Hashtable();
                for (int j = 0; j < valueArray.Length; j++)
                {
                    abHash[key[j]] = valueArray[j];
                }

                //key为bag_name的值
                string tkey = abHash["bag_name"].ToString();

                T bean = new T();
                bean.HashtableToBean(abHash);
                // tkey comes from the bag_name column, so every table parsed here needs one; a
                // later row with the same bag_name replaces the earlier bean.
                myHashtable[tkey] = bean;
            }
        }
    }

    /// <summary>
    /// 获取本地Res_Url
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static string GetLocal_Res_Url(string fileName)
    {
        // E.g. "prisalio_item" on Android resolves to persistentDataPath/Config/prisalio_item.txt.
        return IniFile.GetCfgDirPath() + "/Config/" + fileName + ".txt";
    }
    /// <summary>
    /// 获取Res_Url
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static string GetServer_Res_Url(string fileName)
    {
       // No separator is added, so the base must end in '/': a base of ".../res/" gives
       // ".../res/Config/prisalio_item.txt".
       return assetBundleBaseUrl + "Config/" + fileName + ".txt";
    }
    #region saveload
    public static string LoadTest(string fileName)
    {
        StreamReader sr = null;
        try
        {
            // A file that cannot be opened, including a missing one, yields string.Empty without
            // decrypting.
            sr = File.OpenText(GetLocal_Res_Url(fileName));
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
            return string.Empty;
        }


        string line;
        List<string> stringList = new List<string>();
        while ((line = sr.ReadLine()) != null)
        {
            stringList.Add(line);
        }
        sr.Close();
        sr.Dispose();

        string Info = string.Empty;

        // Rejoins the lines with '\n' and no trailing newline before decrypting the whole text.
        for (int i = 0; i < stringList.Count; i++)
        {
            if (i != stringList.Count - 1)
            {
                Info = Info + stringList[i] + "\n";
            }
            else
            {
                Info += stringList[i];
            }
        }
        return DecryptDES(Info, key);
    }

    public static string Load(string fileName)
    {
        return LoadTest(fileName);
    }
    /// <summary>
    /// 保存到本地
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="content"></param>
    public static void Save(string fileName, string content)
    {
        string FilePath = GetLocal_Res_Url(fileName);
        FileInfo file = new FileInfo(FilePath);
        if (!file.Directory.Exists)
        {
            file.Directory.Create();
        }
        // Overwrites any existing file with content exactly as given.
        StreamWriter sr = new StreamWriter(FilePath);
        sr.Write(content);
        sr.Close();
        sr.Dispose();
    }
    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="fileName"></param>
    public static void Delete(string fileName)
    {
        string FilePath = GetLocal_Res_Url(fileName);
        if (File.Exists(FilePath))
        {
            File.Delete(FilePath);
        }
    }
    #endregion
}
