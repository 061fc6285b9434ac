/*
 * Runs the main game scene after login. On start it asks the server for the player's data. The
 * load handler then fills the global lists and UI caches, opens the main page, removes the login
 * object and turns on the per-frame updates. After that, each frame advances timers that add wheat
 * and shiqi up to the level's cap. Every 50 frames it compares stored times with
 * GetNowadayZeroDate and may ask the server for a reset, whose reply clears counters and refreshes
 * any open pages. State is shared through GlobalData and the BaseUI tag tables.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X;
using Sfs2X.Util;
using Sfs2X.Core;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

public class GameController : BaseMono {

	/**
     * 判断玩家资源产量是否可以加满的时间间隔  单位:帧
    */
	private const int frameCount = 50;

    /***
     * 增加小麦的计时器
    */
    public float plus_wheat_timer = 0;

    /***
     * 增加士气的计时器
    */
    public float plus_shiqi_timer = 0;

	/// <summary>
	/// Stays false until HandleLoad ends, so Update never reads GlobalData.userInfo or the level
	/// table before the server load has filled them.
	/// </summary>
	private bool startUpdate = false;

	public Texture mTexture;

	public GameObject mOnLoGin;

	int index;
	
	/// <summary>
	/// Waits 0.2 seconds of scaled time, then runs the same Init that Start calls.
	/// </summary>
	public IEnumerator WP8Start ()
	{
		yield return new WaitForSeconds(0.2f);
		 Init ();
	}     


	/// <summary>
	/// Sends the load command with a null payload, and HandleLoad runs on the reply. Clearing
	/// startUpdate here keeps the timers off until that reply arrives.
	/// </summary>
	void Init()
	{
		CrashlLog.Init();
		StstemAudio.SetMusic(StstemAudio.Music.main);		
		
		//--加载玩家数据
		NetworkManager.Instance.SendRequest(null, Comands.load, true, new NetworkManager.OnLoadDataFinish(this.HandleLoad));
		this.startUpdate = false;
	}

	// Use this for initialization
	void Start () {
		
		// Frees unused assets and forces a collection before the load request, then sends the push
		// registration id only when Config.pushMsg is set.
		Resources.UnloadUnusedAssets();
		Debug.Log("HandleLoad:" + index);
		System.GC.Collect();
		Init ();
		if (!string.IsNullOrEmpty(Config.pushMsg))
		{
			SendPushMsg(Config.pushMsg);
		}

	}

	// Update is called once per frame
	void Update () 
	{
		if(startUpdate)
		{
			PlusWheatAndShiqiFixedTime();
			
			//每50帧重置操作
			if (Time.frameCount % frameCount == 0)
			{
				// Time.frameCount % 50 == 0 fires on frames 50, 100, 150 and so on, so the time
				// check and any reset request happen about once a second at 50 fps, not on every
				// frame.
				ResetSomeVaule ();
			}
			
			
		}
	}

    /***
     * 定时增加小麦和士气
    */
    private void PlusWheatAndShiqiFixedTime()
    {
        UserInfo data = GlobalData.userInfo;
        // The level table is keyed by the level number as a string, so level 7 looks up "7".
        Level level = (Level)GlobalData.LevelList[data.level.ToString()];

        bool flag = false;

        // The timer gains Time.deltaTime until it reaches plus_wheat_time seconds. On that frame
        // one unit is added and the timer returns to 0 without adding that frame's delta, so each
        // unit takes the interval plus one frame. At the cap, or with an interval of 0 or less,
        // the timer is held at 0, so regeneration starts a full interval after the count drops
        // below the cap.
        if (level.plus_wheat_time > 0 && data.wheat_count < level.max_wheat_count) {
            if (this.plus_wheat_timer >= level.plus_wheat_time) {
                this.plus_wheat_timer = 0;
                data.wheat_count += 1;
                flag = true;
            }
            else {
                this.plus_wheat_timer += Time.deltaTime;
            }
        }
        else {
            this.plus_wheat_timer = 0;
        }

        // Shiqi follows the same scheme, with its own timer, interval and cap.
        if (level.plus_shiqi_time > 0 && data.shiqi_count < level.max_shiqi_count)
        {
            if (this.plus_shiqi_timer >= level.plus_shiqi_time)
            {
                this.plus_shiqi_timer = 0;
                data.shiqi_count += 1;
                flag = true;
            }
            else {
                this.plus_shiqi_timer += Time.deltaTime;
            }
        }
        else
        {
            this.plus_shiqi_timer = 0;
        }

        // The pages are refreshed only on frames where a unit was added. The player info page also
        // receives both timers.
        if (flag)
        {
            if (UIManager.Instance.userinfoUI.gameObject.activeInHierarchy)
            {
                //刷新人物的小麦和士气
                UIManager.Instance.userinfoUI.UpdateWheatAndShiqi(data,level);
            }

            // A Hashtable gives null for a missing key, so a page that was never registered is
            // skipped.
            PlayerInfoPage playerInfoPage = (PlayerInfoPage)BaseUI.tagToUITable[Tags.playerInfoPage];
            if(playerInfoPage != null && playerInfoPage.gameObject.activeInHierarchy)
            {
                playerInfoPage.UpdateWheatAndShiqi(data,level,this.plus_wheat_timer,this.plus_shiqi_timer);
            }
        }
    }

	private void ResetSomeVaule()
	{
		//需要重置的标识
		UserInfo data = GlobalData.userInfo;
		bool isSetValue = false;
		// If a stored time is older than nowTime, it is stamped with curTime locally. While
		// curTime is not earlier than nowTime, this stops the same check from firing again on the
		// next 50-frame tick.
		int nowTime = Helper.GetNowadayZeroDate();
        int curTime = Helper.GetCurrentTime();

		//判断是否需要重置相关数值
		if(nowTime > data.last_plus_time)
		{
			data.last_plus_time = curTime;
			isSetValue = true;
		}

		foreach(UserCottage userCottage in GlobalData.UserCottageList)
		{
			if(nowTime > userCottage.last_clear_time)
			{
				userCottage.last_clear_time = curTime;
				isSetValue = true;
			}
		}
		
		// One request covers both the user case and the cottage case. The isu and isb flags in the
		// reply decide what HandleResetValue clears.
		if(isSetValue)
		{
			ISFSObject param = SFSObject.NewInstance();
            param.PutInt("curtime", curTime);
			NetworkManager.Instance.SendRequest(param,Comands.resetValue,true, new NetworkManager.OnLoadDataFinish(this.HandleResetValue));
		}
	}

	private void HandleResetValue(ISFSObject dt)
	{
		// Any nonzero sync_error leaves all local data as it was.
		int isSyc = dt.GetInt("sync_error");
		
		if(isSyc == 0)
		{
			int isUserReset = dt.GetInt("isu");
			int isBuildingReset = dt.GetInt("isb");
			
			//需要重置用户信息
			UserInfo data = GlobalData.userInfo;
            int curTime = Helper.GetCurrentTime();
            PlayerInfoPage playerInfoUI = (PlayerInfoPage)BaseUI.tagToUITable[Tags.playerInfoPage];
			
			//重置普通数值
			if(isUserReset == 1)
			{
				data.last_plus_time = curTime;
				
				Level l = (Level)GlobalData.LevelList[data.level.ToString()];
				
				// Wheat and shiqi are filled to the level's maximum rather than increased.
				data.wheat_count = l.max_wheat_count;
				data.shiqi_count = l.max_shiqi_count;
				
				if(UIManager.Instance.userinfoUI.gameObject.activeInHierarchy)
				{
					//刷新人物的小麦和士气
					UIManager.Instance.userinfoUI.UpdateWheatAndShiqi(data,l);
				}

                if (playerInfoUI && playerInfoUI.gameObject.activeInHierarchy)
                {
                    playerInfoUI.UpdateWheatAndShiqi(data,l,this.plus_wheat_timer,this.plus_shiqi_timer);
                }

				//重置用户能够挑战的次数
				data.siegecraft_lite_count = 0;
				data.collect_sz_res_count = 0;
				data.steal_friend_res_count = 0;
				
				//重置佣兵征集次数
				data.d_hire_count = 0;
				
				//玩家体力值
				data.liveness_count = 0;

				//更新任务界面信息
				BaseUI ui = (BaseUI)BaseUI.cachedtagUITable[Tags.missionPage];

				// The mission page comes from cachedtagUITable, which HandleLoad rebuilds, and it
				// is reinitialised only while visible.
				if (ui != null && ui.gameObject.activeInHierarchy)
				{
					ui.Initialize();
				}
				
				//重置道具次数
				data.special_item_1_count = 0;
				data.special_item_2_count = 0;
				data.special_item_3_count = 0;
				data.special_item_4_count = 0;
				data.special_item_5_count = 0;
				data.special_item_6_count = 0;
				data.special_item_7_count = 0;
				data.special_item_8_count = 0;
				data.special_item_9_count = 0;
				data.special_item_10_count = 0;

		        //重置免费领取碎片的标识
				data.free_fragment_is_get = 0;
				data.free_slotmachine_count = 0;
		        data.free_recruit_is_get = 0;
		        data.free_special_bag_is_get = 0;
                data.free_revive_count = 0;
				//结义战神挑战次数
				data.sworn_attack_count = GlobalData.swornConfig.get_times;
				
				//--重置战役关卡的体力值
				List<UserPve> userPveList = Helper.GetUserPveListByState ((int)UserPve.PVE_STATE.PVE_STATE_OPEN);
				foreach (UserPve userPve in userPveList)
				{
                    // Each open PVE stage gains one attack, clamped to 0..3, so 1 becomes 2 and 3
                    // stays 3.
                    userPve.remain_attack_count = Mathf.Clamp(userPve.remain_attack_count + 1, 0, 3);			
				}
				// The PVE item page is refreshed with the same list only if it is registered.
				PveItemUI pveItemUI = (PveItemUI)BaseUI.tagToUITable[Tags.pveItemUI];
				if (pveItemUI != null)
					pveItemUI.UpdatePveData(userPveList);
				

			}//if

			//用户建筑信息
			if(isBuildingReset == 1)
			{
				//重置该用户建筑 可以产出的次数
				foreach(UserCottage userCottage in GlobalData.UserCottageList)
				{
					// Stamping last_clear_time keeps ResetSomeVaule from flagging this cottage
					// again. The page refresh below runs once per cottage.
					userCottage.last_clear_time = curTime;
					userCottage.res_1_total_num = 0;
					userCottage.res_2_total_num = 0;

                    if (playerInfoUI && playerInfoUI.gameObject.activeInHierarchy)
                    {
                        playerInfoUI.UpdateBuildingInfo();
                    }
				}
			}
		}//if
	}

	//--加载玩家数据
	private void HandleLoad(ISFSObject dt)
	{
		//---清除一次
		BaseUI.cachedtagUITable.Clear();
		// Collects every BaseUI under the main camera, inactive ones included. The first object
		// found for a tag wins, and Untagged objects are skipped.
		BaseUI[] allbase = Camera.main.transform.GetComponentsInChildren<BaseUI>(true);
		foreach(BaseUI b in allbase)
		{
			if(b.tag != "Untagged" && BaseUI.cachedtagUITable.Contains(b.tag) == false)
			{
				BaseUI.cachedtagUITable.Add(b.tag, b);
			}
		}
		CrashlLog.sendCrashLog();
		
		// GlobalData.userInfo is replaced first because later steps read it, for example the id in
		// the extend-data string.
		this.UpdateUserInfo(dt);
		
		this.UpdateFriendsCount(dt);

		//--用户英雄列表
		Helper.UpdateList<UserHero>(dt,"userhero",GlobalData.UserHeroList);
		
		//--主城建筑物列表
		Helper.UpdateList<UserCottage>(dt,"usercottage",GlobalData.UserCottageList);
		
		//--背包信息
		Helper.UpdateList<UserBag>(dt,"userbag",GlobalData.userBagList);
		
		//--佣兵信息
		Helper.UpdateList<UserHire>(dt,"userhire",GlobalData.userHireList);
		//--征战信息
		Helper.UpdateList<UserPve>(dt,"userpve",GlobalData.userPveList);
		//--谋战信息
		Helper.UpdateList<UserPvp>(dt,"userpvp",GlobalData.userPvpList);
		//--装备信息
		Helper.UpdateList<UserEquipment>(dt,"userequipment",GlobalData.userEquipmentList);
		//--图鉴信息
		Helper.UpdateList<UserTujian>(dt,"usertujian",GlobalData.userTujianList);
		//--礼包信息
		Helper.UpdateList<UserGift>(dt,"usergift",GlobalData.userGiftList);
		
		//--任务信息
		Helper.UpdateList<UserMission>(dt,"usermission",GlobalData.userMissionList);
		//--系统公告
		Helper.UpdateList<Announcement>(dt,"announcement",GlobalData.AnnouncementList);
		//--购买限制次数
		Helper.UpdateList<BuyNum>(dt,"userbuynum",GlobalData.BuyNumList);
		
		//--信息列表获取
		if (dt.ContainsKey("faction"))
        {
            // The totem list is replaced only when tlist is non-empty. An empty tlist keeps the
            // previous totems.
            ISFSObject faction = dt.GetSFSObject("faction");
            GlobalData.myUserFaction = new UserFaction(faction);
			
			ISFSArray list = dt.GetSFSArray("tlist");
			int size = list.Size();
			if (size>0)
			{
				GlobalData.userFactionTotemList.Clear();
			}
			
			for (int i=0; i<size; i++)
			{
				ISFSObject ob=list.GetSFSObject(i);
				UserFactionTotem uft = new UserFactionTotem(ob);
				GlobalData.userFactionTotemList.Add(uft);
			}

        }
		else
		{
			// Without a faction key only myUserFaction is cleared, and the totem list is left
			// unchanged.
			GlobalData.myUserFaction = null;
		}

        if (dt.ContainsKey("intervaltime"))
        {
            ChatMain.Instance.intervaltime = dt.GetInt("intervaltime");
        }
		if (dt.ContainsKey("sendProtectTime"))
		{
			NetworkManager.Instance.sendProtectTime = dt.GetFloat("sendProtectTime");
		}
		//需要存储当前的index
		List< Chat > tempList = new List<Chat> ();
        // Messages are parsed into a temporary list and handed to NetworkManager.InputChatData.
        Helper.UpdateList<Chat>(dt, "msglist", tempList);
        Debug.Log("msglist:" + tempList);
        NetworkManager.InputChatData(tempList);

        // "index" is read unconditionally. The other channel indices change only when their key is
        // present and otherwise keep their previous values.
        ChatMain.Instance.ServerIndex = dt.GetInt("index");
        if (dt.ContainsKey("chat_index"))
        {
            ChatFactionMain.Instance.ServerIndex = dt.GetInt("chat_index");
        }
        if (dt.ContainsKey("system_index"))
        {
            SystemFactionMain.Instance.ServerIndex = dt.GetInt("system_index");
        }
		if (dt.ContainsKey("sy_index"))
		{
			SystemChatMain.Instance.ServerIndex = dt.GetInt("sy_index");
		}
        Debug.Log("ServerIndex:" + ChatMain.Instance.ServerIndex);
        Debug.Log("chat_index:" + ChatFactionMain.Instance.ServerIndex);
        Debug.Log("system_index:" + SystemFactionMain.Instance.ServerIndex);
		Debug.Log("sy_index:" + SystemChatMain.Instance.ServerIndex);


		Helper.InitShopList(dt);
		
		//--进入主城界面
		MainPageUI mainPageUI = (MainPageUI)BaseUI.OpenFunctionPage(Tags.mainPage);
		
		//--主城界面初始化
		mainPageUI.Initialize();
		
		//--判断新手引导是否结束
		NewGuideMain.Instance.ControlEvents();

        // The announcement page opens only after ControlEvents runs, and only once the guide has
        // ended.
        if (NewGuideMain.Instance.IsGuideEnd)
        {
            GameAnnouncement gameAnnouncement = (GameAnnouncement)BaseUI.OpenPage(Tags.Announcement, true);
            gameAnnouncement.Initialize();
        }

		// The login object and its texture are released only after the main page is open.
		DestroyObject(mOnLoGin.gameObject);
		mOnLoGin = null;
		
		Resources.UnloadAsset(mTexture);
		
		// Enabled last, so the timers run only on fully loaded data.
		startUpdate = true;
		ResUpdate.IsLogout = true;
		CrashlLog.s_bInit = true;
		
		if(ChannelIDPool.Instance.GetCurInfo() != null)
		{
			// Builds a JSON object by concatenation, with every field written as a string, for
			// example {"id":"5","user_name":"a","level":"3",...}.
			string str = "{\"id\":\""+ GlobalData.userInfo.id+"\","
				  +"\"user_name\":\"" + GlobalData.userInfo.user_name + "\","
				  +"\"level\":\"" + GlobalData.userInfo.level + "\","
				  +"\"serverId\":\""+ GlobalData.curServer.id +"\","
				  +"\"serverName\":\""+ GlobalData.curServer.name +"\"}";
			ThirdSDK.Instance.SubmitExtendData(str);
		}
	}
	
	#region 更新用户数据
	private void UpdateUserInfo(ISFSObject dt)
	{
		// Builds a new UserInfo object instead of updating the old one, so any reference to the
		// previous object keeps the old values.
		ISFSObject userinfo = dt.GetSFSObject("userinfo");
		GlobalData.userInfo = new UserInfo(userinfo);
	}
	#endregion
	
	#region 好友数量
	private void UpdateFriendsCount(ISFSObject dt)
	{
		int count = dt.GetInt("friendsCount");
		GlobalData.friendsCount = count;
	}
	#endregion
	//更新字典
   	private void UpdateHashTable<T>(ISFSObject dt, string key, System.Collections.Hashtable hashTable, int keyType) where T : BaseEntity, new()
	{ 
		// Clears the table, then keys each entity by keyType: 1 uses id, 2 type_level, 3
		// pve_section_id_pve_item_id, 4 grade_level and 5 star_level_level, so type 3 at level 2
		// gives "3_2". Any other keyType leaves the key empty, and Hashtable.Add throws when a key
		// repeats.
		ISFSObject type = dt.GetSFSObject(key);
		//--解析sfsobject
		ISFSArray list = GlobalData.SFSObjToArr(type);
		
		hashTable.Clear();
		for (int i=0; i<list.Size(); i++)
		{
			ISFSObject ob = list.GetSFSObject(i);
			T res = new T();
			((BaseEntity)res).ISFSObjectToBean(ob);
			string keyStr = string.Empty;
			if(keyType == 1)
			{
				keyStr = ob.GetInt("id").ToString();
			}
			else if(keyType == 2)
			{
				keyStr = ob.GetInt("type") + "_" + ob.GetInt("level");
			}
			else if(keyType == 3)
			{
				keyStr = ob.GetInt("pve_section_id") + "_" + ob.GetInt("pve_item_id");
			}
			else if(keyType == 4)
			{
				keyStr = ob.GetInt("grade") + "_" + ob.GetInt("level");
			}
			else if(keyType == 5)
			{
				keyStr = ob.GetInt("star_level") + "_" + ob.GetInt("level");
			}
			//--放置
			hashTable.Add(keyStr,res);	
		}
	}

	private void SendPushMsg(string str)
	{
		if (!string.IsNullOrEmpty(str))
		{
			ISFSObject isob = SFSObject.NewInstance();
			// Sends the id under RegistrationID with the apns command and registers no reply
			// handler.
			isob.PutUtfString("RegistrationID", str);
			NetworkManager.Instance.SendRequest(isob, Comands.apns);
		}
	}

}
