/*
 * Shows the list of rival factions the player's faction can attack. Initialize caches faction
 * config "1" and requests the battle list; CallGetfactionInfo stores the player's faction, the
 * rival list and two server timestamps, then fills the labels and the list. RefreshUI recomputes
 * the two countdowns and the refresh price. Clicking a row fills and opens TipBox and remembers
 * that row's id in targetfaction_id; confirming sends the id. On success, CallGetfactionStart
 * closes this page and passes the response to mFaction_fight_g on the social page.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class Faction_fight_h : BaseUI
{
    /// <summary>
    /// Static, so it is loaded from the config table only once and then shared by every instance.
    /// </summary>
    public static FactionConfig mFactionConfig;
    /// <summary>
    /// Set only by CallGetfactionInfo; UpdateTipBox reads it, so a tip box can only be filled after
    /// a successful list response.
    /// </summary>
    private UserFaction mMyData;
    public UILabel num;
    public UILabel free_num;
    public UILabel atk;
    public UILabel silver;
    public UILabel rival_obj;
    public UILabel battle_time;
    public UILabel refresh_time;
    public UILabel price;
    public Transform uigrid;
    public Transform mfight;
    /// <summary>
    /// Timestamps read from the player's faction data; UpdateTime compares them with
    /// Helper.GetCurrentTime to drive the two countdowns.
    /// </summary>
    public int battletime;
    public int refreshtime;
    public float passtime;
    public GameObject TipBox;
    public UILabel myFactionName;
    public UILabel my_num;
    public UILabel enemyFactionName;
    public UILabel enemy_num;
    public UILabel free_num_2;

    /// <summary>
    /// Written by UpdateTipBox from the clicked row and sent by OnClickBattle.
    /// </summary>
    public int targetfaction_id;

	public List<UserFaction> ItemList = new List<UserFaction>();

    public override void Initialize()
	{
        // The config is looked up only while the static field is still null.
        if (mFactionConfig == null)
        {
            mFactionConfig = (FactionConfig)GlobalData.factionConfigList["1"];
        }
        Debug.Log(GlobalData.factionConfigList.Count);
		NetworkManager.Instance.SendRequest(null, Comands.getfactionbattlelist, true, CallGetfactionInfo);
    }

	public void OnClickBack(GameObject sender)
	{
		Debug.Log (sender.name);
		CloseCurrentPage (true, Config.IsDestroy);
		OpenPreviousPage (true);
	}

	public void OnRefresh()
	{
        // Uses the same callback as the initial request, so a refresh redraws the labels, the list
        // and the timers.
        NetworkManager.Instance.SendRequest(null, Comands.refreshfactionbattlelist, true, CallGetfactionInfo);
    }

    public void OnClickTab(GameObject obj)
    {
        // The row's UIButton.Data holds the UserFaction that UpdateListItem stored for that slot.
        var e = obj.GetComponent<UIButton>();
        UpdateTipBox((UserFaction)e.Data);
    }

    public void OnState(bool isbool)
    {
        // Acts on whichever button raised the current event (UIButton.current), not on a field of
        // this page.
        UIButton.current.transform.Find("portrait").gameObject.SetActive(isbool);

    }

	void CallGetfactionInfo(ISFSObject dt)
	{
        // A sync_error of 0 means success and 2 shows a toast; any other value is ignored.
        int sync_error = dt.GetInt("sync_error");
        if (sync_error == 0)
        {
			isRefresh = true;
            if (dt.ContainsKey("userinfo"))
            {
                // UserInfo is rebuilt from the response, but the local wheat_count and shiqi_count
                // are saved first and copied back, so those two counts keep their client values.
                int wheat_count = GlobalData.userInfo.wheat_count;
                int shiqi_count = GlobalData.userInfo.shiqi_count;
                ISFSObject user = dt.GetSFSObject("userinfo");
				GlobalData.userInfo = new UserInfo(user);
                GlobalData.userInfo.wheat_count = wheat_count;
                GlobalData.userInfo.shiqi_count = shiqi_count;
            }

			ISFSObject mfaction = dt.GetSFSObject("mFaction");
			mMyData = new UserFaction(mfaction);
			// Two separate UserFaction objects are built from the same data: one kept by this page
			// and one stored globally.
			GlobalData.myUserFaction = new UserFaction(mfaction);

			ISFSArray Sarr = dt.GetSFSArray("factionarray");
			ItemList = new List<UserFaction>();
			for (int i = 0; i < Sarr.Size(); i++)
			{
				ISFSObject mitem = Sarr.GetSFSObject(i);
				UserFaction userfaction = new UserFaction(mitem);
				ItemList.Add(userfaction);
			}
            battletime = mMyData.target_faction_attack_time;
            refreshtime = mMyData.target_faction_refresh_time;
			mfight.gameObject.SetActive(false);
            passtime = Time.time;
			num.text = mMyData.faction_member_num+"/"+mMyData.faction_max_num;
            // Free attacks left are the config's free count minus the attacks used, floored at
            // zero. For example, 3 free with 5 used shows "0".
            if (mFactionConfig.free_faction_battle_count - mMyData.target_faction_attack_times>0)
            {
                free_num.text = (mFactionConfig.free_faction_battle_count - mMyData.target_faction_attack_times)+"";

            }
            else
            {
                free_num.text = 0 + "";
            }
            // The win rate is a fraction shown as a percentage; 0.5 shows "50%".
            atk.text = mMyData.faction_battle_win_rate*100+"%";
			silver.text = mMyData.faction_store_silver+"";
            rival_obj.text = mMyData.target_faction_name + "";
			UpdateListItem();
            UpdateTime();
        } else if (sync_error == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_28"));
        }
	}

    protected override void RefreshUI()
    {
        UpdateTime();
    }

    public void UpdateTime()
    {
        // Each countdown runs only while its label is active in the hierarchy. The battle timer
        // ends 18000 after battletime and the refresh timer 1800 after refreshtime; with
        // refreshtime 1000 and a current time of 2000, 800 remains.
        int c_time = Helper.GetCurrentTime();
        if (battle_time.gameObject.activeInHierarchy)
        {
            if ((battletime + 18000 - c_time) > 0)
            {
                battle_time.text = Helper.TimeToString(battletime + 18000 - c_time);
            }
            else
            {
                
                battle_time.text = Helper.TimeToString(0);
            }
        }
        if (refresh_time.gameObject.activeInHierarchy)
        {
            if ((refreshtime + 1800 - c_time) > 0)
            {
                refresh_time.text = Helper.TimeToString(refreshtime + 1800 - c_time);
                // The price is the per-unit gold cost from GlobalData.factionConfig (not
                // mFactionConfig) times the remaining time, rounded up. A cost of 0.5 with 800
                // remaining gives 400; once the timer runs out, the price is 0.
                price.text = Mathf.CeilToInt(GlobalData.factionConfig.refresh_faction_list_cost_gold * (refreshtime + 1800 - c_time)) + "";
            }
            else
            {
                refresh_time.text = Helper.TimeToString(0);
                price.text = 0 + "";
            }
        }
    }

    public void OnClickBattle(GameObject obj)
    {
        // Only a button named CancelButton closes the tip box; any other sender sends the attack
        // request for targetfaction_id.
        if (obj.name == "CancelButton")
        {
            TipBox.gameObject.SetActive(false);
        }
        else
        {
            SFSObject obj1 = SFSObject.NewInstance();
            obj1.PutInt("targetfaction_id", targetfaction_id);
            NetworkManager.Instance.SendRequest(obj1, Comands.targetfaction, true, CallGetfactionStart);
        }

    }

    private void CallGetfactionStart(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        if (sync_error == 0)
        {   
            TipBox.gameObject.SetActive(false);
            CloseCurrentPage(true, Config.IsDestroy);
            // The social page comes from cachedtagUITable under Tags.SocialPage. Its faction page
            // and mFaction_fight_g are activated before Initialize receives the response.
            SocialPage socialpage = (SocialPage)cachedtagUITable[Tags.SocialPage];
            socialpage.factionPage.gameObject.SetActive(true);
            socialpage.factionPage.GetComponent<FactionPageUI>().mFaction_fight_g.gameObject.SetActive(true);
            socialpage.factionPage.GetComponent<FactionPageUI>().mFaction_fight_g.Initialize(dt);
            // The same save-and-restore of wheat_count and shiqi_count as in CallGetfactionInfo,
            // applied after the page switch.
            int wheat_count = GlobalData.userInfo.wheat_count;
            int shiqi_count = GlobalData.userInfo.shiqi_count;
            ISFSObject user = dt.GetSFSObject("userinfo");
            GlobalData.userInfo = new UserInfo(user);
            GlobalData.userInfo.wheat_count = wheat_count;
            GlobalData.userInfo.shiqi_count = shiqi_count;
        }
        else if (sync_error == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_exchange_item_16"));
        }
        else if (sync_error == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_exchange_item_17"));
        }
        else if (sync_error == 4)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_28"));
        }
        else if (sync_error == 5)
        {
            UIToast.Create(Helper.GetLocalizationValue("has_no_permission"));
        }
        else if (sync_error == 6)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_exchange_item_18"));
        }
        else if (sync_error == 7)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_exchange_item_17"));
        }
    }

    public void UpdateTipBox(UserFaction data)
    {
        myFactionName.text = mMyData.faction_name;
        my_num.text = mMyData.faction_battle_win_rate*100+"%";
        enemyFactionName.text = data.faction_name;
        enemy_num.text = data.faction_battle_win_rate*100+"%";
        // Copies the free-attack count from the list page, so it reflects the last list response.
        free_num_2.text = free_num.text;
        // The check is a string comparison with the text copied from free_num. Zero shows the
        // "content/label" child and hides common_time; any other text does the opposite.
        if( free_num_2.text=="0")
        {
            TipBox.transform.Find("content/common_time").gameObject.SetActive(false);
            TipBox.transform.Find("content/label").gameObject.SetActive(true);
        }else{
            TipBox.transform.Find("content/common_time").gameObject.SetActive(true);
            TipBox.transform.Find("content/label").gameObject.SetActive(false);
            
        }
        targetfaction_id = data.id;
        TipBox.gameObject.SetActive(true);
    }

	/// <summary>
	/// The grid has five fixed children named "1" to "5". Slot i shows ItemList[i] when that entry
	/// exists and is hidden otherwise, so list entries past the fifth never appear.
	/// </summary>
	private void UpdateListItem()
	{
		for(int i = 0 ; i < 5 ; i++)
		{
			UIButton item = uigrid.transform.Find((i+1)+"").gameObject.GetComponent<UIButton>();
			Transform contents = item.transform.Find("content");
			if(i < ItemList.Count)
			{
                item.Data = ItemList[i];
				UILabel title = contents.Find("name").GetComponent<UILabel>();
                title.text = ItemList[i].faction_name;
				UILabel lv = contents.Find("lv").GetComponent<UILabel>();
                lv.text = ItemList[i].faction_level + "";
				UILabel numb = contents.Find("numb").GetComponent<UILabel>();
                numb.text = ItemList[i].faction_member_num + "";
				UILabel defense = contents.Find("defense").GetComponent<UILabel>();
                defense.text = ItemList[i].faction_battle_win_rate*100+"%";
				UILabel sliver = contents.Find("sliver").GetComponent<UILabel>();
                sliver.text = ItemList[i].faction_store_silver + "";
				item.gameObject.SetActive(true);
			}else{
				item.gameObject.SetActive(false);
			}
		}
	}
}
