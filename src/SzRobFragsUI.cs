/*
 * Page listing opponents the player can raid for one fragment of a building. Initialize records
 * the building and fragment id, sets the title sprites from the building type and the fragment's
 * slot, and renders the server reply through HandleAttackItem. The refresh request sends the same
 * slot and type and routes its reply through the same handler. Clicking a row checks the player's
 * shiqi_count against PvP entry "3", then starts an LdPvp fight carrying the fragment, building
 * and opponent. CallFight then handles the result.
 */
using UnityEngine;

using System.Collections;

using System.Collections.Generic;

using Sfs2X.Entities.Data;

public class SzRobFragsUI : BaseUI
{

    public UISprite title_name;

    public UISprite title_Location;

	public UILabel ranking;

	public Transform  uigrid;

	public UIButton mbtnBack;

	public UIButton mRefresh;

	public UILabel mRefreshLabel;

    public UIScrollView mPanel;

	private UIButton  mbtn;


	public ControlFight.VoidDelegate mDel;

    /// <summary>
    /// Replaced in Awake by the PvP entry keyed "3", whose shiqi_count is the cost checked before a
    /// fight.
    /// </summary>
    Pvp mPvp = new Pvp();

	Building cur_uc;

	int rob_frag_id;

    public List<PveInfo> ItemList = new List<PveInfo>();

    public List<UserHero> HeroList = new List<UserHero>();

	/// <summary>
	/// Seconds until the refresh button unlocks. TimeDel counts it down and SetTime displays it.
	/// </summary>
	public int m_time=0;

	private Timer mTimer;

    public NewGuide.VoidDel mNewGuide;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(mbtnBack.gameObject).onClick = OnClickBack;

        mPvp = (Pvp)GlobalData.PvpList["3"];
    }

    public void OnClickRefresh(GameObject sender)
    {
        ISFSObject item = SFSObject.NewInstance();

		// The server receives the fragment's slot (1–4 from GetLocation), not the raw fragment id.
		item.PutInt("frag_id", GetLocation(cur_uc,rob_frag_id));
		
		item.PutInt ("type", cur_uc.type);

		GameConfig  gc=((GameConfig)GlobalData.gameConfigList["Pvp_Max_Num"]);

		item.PutInt ("index",gc.Value);

        // The reply goes to HandleAttackItem, the same handler Initialize uses.
        NetworkManager.Instance.SendRequest(item, Comands.loadRobFrag, true, new NetworkManager.OnLoadDataFinish(HandleAttackItem), Helper.GetCacheTime(Comands.loadRobFrag, 10), true);
    }



    public void OnClickBattle(GameObject sender)
    {

        CloseCurrentPage(false);

        BaseUI ui = OpenPage(Tags.uiMsgPage);
    }

    protected void OnClickBack(GameObject sender)
    {
        CloseCurrentPage(true);

        BaseUI ui;

        // Only a SmeltHero page is reopened with false. Every other previous page gets true.
        if (GetLastPageTag() == Tags.SmeltHero)
        {
            ui = OpenPreviousPage(false);
        }
        else
        {
            ui = OpenPreviousPage(true);
        }

        // Each branch casts to the page type that matches the tag it checked. The main page is
        // taken from the cached page table rather than from ui.
        if (GetLastPageTag() == Tags.mainPage)
        {
            MainPageUI mainPage = (MainPageUI)cachedtagUITable[Tags.mainPage];
            mainPage.Initialize();
        }
        else if (GetLastPageTag() == Tags.SmeltHero)
        {
            SmeltHeroPage uc = (SmeltHeroPage)ui;
            uc.attributeChagePage.SelfInitialize();
        }

        else if (GetLastPageTag() == Tags.HireBuild)
        {
            HireBuild uc = (HireBuild)ui;
            uc.buildPage.InitUpdateLvPage();			
			BuildPage._instance.UpdateFragments();
        }

        
    }

	

    /// <summary>
    /// Returns the first cost-item slot (1–3) whose item equals frag_id, or 4 when none match.
    /// Example: if frag_id equals plus_exp_cost_item_2 but not item_1, the result is 2.
    /// </summary>
    public static int GetLocation(Building uc,int frag_id)
    {
        if (uc.plus_exp_cost_item_1 == frag_id)
        {
            return 1;
        }
        else if (uc.plus_exp_cost_item_2 == frag_id)
        {
            return 2;
        }
        else if (uc.plus_exp_cost_item_3 == frag_id)
        {
            return 3;
        }
        else
        {
            return 4;
        }
    }

    public void Initialize(ISFSObject dt, int frag_id, Building uc, ControlFight.VoidDelegate Del = null)
    {
        // The guide callback is rebound on every call and runs after each successful load in
        // HandleAttackItem.
        mNewGuide = new NewGuide.VoidDel(NewGuideMain.Instance.gameObject.GetComponent<BuildingGuide>().BuildSz);
        if(mTimer!=null)
		{
			DestroyObject(mTimer);
			mTimer = null;
		}
		// The grid stays hidden until a reply with sync_error 0 has been rendered.
		uigrid.gameObject.SetActive(false);

        base.Initialize();

		mDel=Del;

        Debug.Log("frag_id" + frag_id + ",sz_sz_" + uc.type);

        title_name.spriteName = "sz_" + uc.type;

        cur_uc = uc;

        rob_frag_id = frag_id;

        SetName(title_Location, GetLocation(uc, frag_id));

        HandleAttackItem(dt);
    }

    /// <summary>
    /// An index outside 1–4 leaves the sprite unchanged.
    /// </summary>
    void SetName(UISprite fragName, int frag_index)
    {
        if (frag_index==1)
        {
            fragName.spriteName = "word_kuen_chinese";
        }
        else if (frag_index==2)
        {
            fragName.spriteName = "word_gen_chinese";
        }
        else if (frag_index==3)
        {
            fragName.spriteName ="word_xun_chinese";
        }
        else if (frag_index == 4)
        {
            fragName.spriteName ="word_zhen_chinese";
        }
    }

	void SetTime(int time)
	{
		// Does nothing while the label is inactive. Zero or less enables the refresh button with
		// localized text; a positive value disables it and shows the seconds.
		if(mRefreshLabel.gameObject.activeInHierarchy)
		{
			if(time<=0)
			{
				mRefresh.isEnabled=true;
				mRefreshLabel.text=Helper.GetLocalizationValue("refresh");
			}
			else
			{
				mRefresh.isEnabled=false;
				mRefreshLabel.text=time+"";
			}
		}
	}

    void HandleAttackItem(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");

        // The list is cleared before the error check, so a failed reply leaves ItemList empty.
        ItemList.Clear();

        if (sync_error == 0)
        {
			m_time=dt.GetInt("time");

			SetTime(0);

            ISFSArray dt_item_list = dt.GetSFSArray("item_list");

            // total_index is the smaller of the entry count and Pvp_Max_Num. Example: 12 entries
            // with a limit of 10 gives 10, and maxnum then caps that at 8. With 5 entries, both
            // values are 5.
            int total_index = dt_item_list.Size() > ((GameConfig)GlobalData.gameConfigList["Pvp_Max_Num"]).Value ? ((GameConfig)GlobalData.gameConfigList["Pvp_Max_Num"]).Value : dt_item_list.Size();

            List<PveInfo> NodeList = new List<PveInfo>();
            // Every entry is parsed, including those past total_index. Helper.rndUserHero receives
            // the whole list with maxnum, and its result becomes ItemList.
            for (int i = 0; i < dt_item_list.Size(); i++)
            {
                ISFSObject mObj = dt_item_list.GetSFSObject(i);
                PveInfo mPve = new PveInfo(mObj);
                NodeList.Add(mPve);
            }
            int maxnum = total_index > 8 ? 8 : total_index;
            ItemList = Helper.rndUserHero<PveInfo>(NodeList, maxnum);
            Debug.Log("【Count:】" + NodeList.Count);
            Debug.Log(dt.GetDump());
            // Heroes of all listed opponents. showItemList matches them to rows by user_id.
            Helper.UpdateList<UserHero>(dt, "hero_list", HeroList);
            Debug.Log("HeroList" + HeroList.Count);
            showItemList();
			uigrid.gameObject.SetActive(true);
            if (mNewGuide != null)
            {
                mNewGuide();
            }
        }
    }



    void showItemList()
    {
        // Requires eight children named "0" to "7" under uigrid. A missing one makes Find return
        // null, and the .gameObject access then throws.
        for (int i = 0; i < 8; i++)
        {
            GameObject item = uigrid.Find(i + "").gameObject;
            if (i < ItemList.Count)
            {
                PveInfo mMelee = ItemList[i];
                item.transform.parent = uigrid;
                // Rows sit 220 units apart, so row 2 is placed at y = -440.
                item.transform.localPosition = new Vector3(0, -220 * i);
                item.transform.localScale = Vector3.one;
                item.SetActive(true);
                UIButton uibutton = item.transform.Find("Button").GetComponent<UIButton>();
                // The opponent is stored on the button so OnPvpItem can read it back from the
                // clicked object.
                uibutton.Data = mMelee;
                UIEventListener.Get(uibutton.gameObject).onClick = OnPvpItem;
                UILabel valLb = item.transform.Find("rank").GetComponent<UILabel>();
                valLb.text = mMelee.attack_top+"";

                UILabel nickNameLb = item.transform.Find("title/name").GetComponent<UILabel>();
                nickNameLb.text = mMelee.user_name;

                UILabel lvLb = item.transform.Find("title/lv").GetComponent<UILabel>();
                lvLb.text = "Lv"+mMelee.level;

                int userid=mMelee.id;
                List<UserHero> dt=HeroList.FindAll(p => p.user_id == userid);

                // At most three heroes per opponent are drawn. Slots without a hero are hidden.
                for (int n = 0;n<3;n++ )
                {
                    Transform icon_heroicon = item.transform.Find("heros/"+n);
                    if(n< dt.Count)
                    {
                        UserHero mHero=dt[n];
                        Helper.UpdateHero(icon_heroicon, mHero.hero, 0,true);
                    }
                    else
                    {
                        icon_heroicon.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                item.gameObject.SetActive(false);
            }

        }
        mPanel.ResetPosition();
    }


    void TimeDel(float time)
    {
        // Elapsed time is rounded before subtracting. Example: m_time 5 with 1.6 s gives 3, while
        // 0.4 s rounds to 0 and changes nothing. Results below zero are clamped to 0.
        if (m_time > 0)
        {
            m_time -= (int)Mathf.Round(time);
        }
        if (m_time <= 0)
        {
            m_time = 0;
        }

        SetTime(m_time);
    }
    protected void OnPvpItem(GameObject sender)
    {
        // With too little shiqi_count, the shortage page opens for the PEIBA resource and no fight
        // starts.
        if (GlobalData.userInfo.shiqi_count < mPvp.shiqi_count)
        {
            LackOfFoodUI ResLack = (LackOfFoodUI)OpenPage(Tags.lackOfFoodUI);
            ResLack.Initialize((int)TreasureHouseUI.ResType.PEIBA);
        }
		else{

	       UIButton item_tap = sender.GetComponent<UIButton>();
	
	        // Remembered so CallFight can reach the opponent through the button's Data.
	        mbtn = item_tap;
	
	        PveInfo node = (PveInfo)item_tap.Data;

            // The order passed to OnFight is fragment id, building type, opponent, then slot
            // index.
            ArrayList data = new ArrayList();
            data.Add(rob_frag_id);
            data.Add(cur_uc.type);
            data.Add(node);
            data.Add(GetLocation(cur_uc, rob_frag_id));

            ControlFight.mControlFight.OnFight(ControlFight.BattleType.LdPvp, data, CallFight);
		}
    }

    public void CallFight(object obj)
    {
        Debug.Log(NewGuideMain.Instance.Complete_tutorial + "," + NewGuideMain.Instance.Complete_Step);
        // Outside the TupoGuide tutorial, a win resets the refresh countdown to 0. During that
        // tutorial, the guide's Plunder step runs instead.
        if (NewGuideMain.Instance.Complete_tutorial != (int)NewGuideMain.Tutorial.TupoGuide)
        {
            PveInfo node = (PveInfo)mbtn.Data;
            int Type = (int)obj;
            if (Type == (int)Config.Fight_Result.WIN)
            {
                m_time = 0;
            }
        }
        else if (NewGuideMain.Instance.Complete_tutorial == (int)NewGuideMain.Tutorial.TupoGuide)
        {  
            NewGuideMain.Instance.gameObject.GetComponent<BuildingGuide>().Plunder();
        }

		// This resolves to the parameterless Initialize inherited from BaseUI, not the
		// four-argument overload above.
		Initialize ();
    }





}
