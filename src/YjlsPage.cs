/*
 * Drives a hero page where the player fights to raise a per-hero value, hgd, and spends it to
 * exchange for that hero. Initialize binds the buttons and requests page data. YjlsCall reads the
 * reply, starts the attempt countdown and passes the hero array to UpdateHero, which lays out the
 * cards for CGWrapContent; its move callback keeps mCurrentHero and the info panel in step. Action
 * replies patch mCurrentHero and its stored mData in place, and UpdateTime refills the attempt
 * count in GlobalData.userInfo on each RefreshUI.
 */
using System;
using UnityEngine;
using Sfs2X.Entities.Data;

public class YjlsPage : BaseUI
{

    public CGWrapContent mCGWrapContent;
    public UIScrollView mScrollView;
    public SwornConfig mSwornConfig;
    public UISlider mUISlider;
    public UISprite mAttribute;
    public UILabel mUser_name;
    public UILabel mExpLable;
    public UIButton mBattle;
    public UIButton mBattle_dis;
    public UIButton mExchange;
    public UIButton mTurnAttribute;
    public UILabel mDemandPriceLabel;
    public UIButton mActivityInfo;
    public UILabel mBattle_num;
    public UILabel mBattle_num_dis;
    public UILabel mTime;
    public UILabel mReward_num;
    /// <summary>
    /// The card at the centre of the scroll view; every action button works on it.
    /// </summary>
    YjlsHero mCurrentHero = null;
    public Transform mTimeObj;
    /// <summary>
    /// time is the countdown length in seconds and passtime the Time.time it started from;
    /// UpdateTime measures from both.
    /// </summary>
    public int time;
    public float passtime = 0;
    /// <summary>
    /// The last page reply, which YjlsCall reuses when it is given null.
    /// </summary>
    public ISFSObject mDt;
    int mAtk_total_num;
    void OnEnable()
    {
    }
    void OnDisable()
    {

    }
    /// <summary>
    /// Registers OnMoveDel before any cards exist and puts the clipped panel back at its origin.
    /// </summary>
    void Start()
    {
        mSwornConfig = GlobalData.swornConfig;
        mCGWrapContent.mOnMoveDel = new CGWrapContent.OnMoveDel(OnMoveDel);
        if (mCGWrapContent.mPanel != null)
        {
            mCGWrapContent.mPanel.transform.localPosition = Vector3.zero;
            mCGWrapContent.mPanel.clipOffset = Vector2.zero;
        }
    }
    /// <summary>
    /// A card with the same hero id as the current one is ignored, so moving within one card does
    /// not redraw the panel.
    /// </summary>
    void OnMoveDel(GameObject obj)
    {
        YjlsHero curr = obj.GetComponent<YjlsHero>();
        if (mCurrentHero == null)
        {
            mCurrentHero = curr;
        }
        else
        {
            if (mCurrentHero.hero_id == curr.hero_id)
            {
                return;
            }
            mCurrentHero = curr;
        }
        UpdateUiInfo(mCurrentHero);
    }
    /// <summary>
    /// limit_value is the hgd needed for the next exchange, taken from exchange_times through the
    /// config, and the slider shows hgd over it, so 50 of 100 gives 0.5. Exactly one of the three
    /// buttons ends up shown. A spent exchange limit shows the disabled battle button; otherwise
    /// enough hgd shows exchange, and anything else shows battle.
    /// </summary>
    void UpdateUiInfo(YjlsHero d)
    {
        if (mSwornConfig == null || d==null)
            return;
        int limit_value = mSwornConfig.GetExchange_num(d.exchange_times);
        mExpLable.text = d.hgd + "/" + limit_value;
        if (mUISlider == null)
        {
            mUISlider = transform.Find("Centre/hero/lv_bar").GetComponent<UISlider>();
        }
        mUISlider.value = d.hgd * 1.0f / limit_value * 1.0f;
        mAttribute.spriteName = "yjls_word_" + RestrainUI.RestrainType(d.hero.five_element);
        // Once max_exchange_times exchanges are used, fighting is disabled.
        if(d.exchange_times >= mSwornConfig.max_exchange_times)
        {
            mBattle_dis.gameObject.SetActive(true);
            mExchange.gameObject.SetActive(false);
            mBattle.gameObject.SetActive(false);
        }else if(d.hgd >= limit_value)
        {
            mExchange.gameObject.SetActive(true);
            mBattle.gameObject.SetActive(false);
            mBattle_dis.gameObject.SetActive(false);
        }else
        {
            mBattle.gameObject.SetActive(true);
            mExchange.gameObject.SetActive(false);
            mBattle_dis.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Handlers are rebound and mDt is cleared on each call, so the reply lays the cards out again
    /// from the start.
    /// </summary>
    public override void Initialize()
    {
        Debug.Log("InitYjls");
        UIEventListener.Get(mBattle.gameObject).onClick = OnBatle;
        UIEventListener.Get(mBattle_dis.gameObject).onClick = OnBatleDis;
        UIEventListener.Get(mExchange.gameObject).onClick = OnExchange;
        UIEventListener.Get(mActivityInfo.gameObject).onClick = OnActivityInfo;
        UIEventListener.Get(mTurnAttribute.gameObject).onClick = OnChangeAttribute;
        mDt = null;
        ISFSObject dt = new SFSObject();
        NetworkManager.Instance.SendRequest(dt, Comands.YjlsPage, true, YjlsCall);
        base.Initialize();
    }
    /// <summary>
    /// A null dt reuses mDt and keeps the card positions. Error 99 is handled like success but
    /// forces a fresh layout.
    /// </summary>
    void YjlsCall(ISFSObject dt)
    {
            bool is_nodt = false;
            if (dt == null)
            {
                is_nodt = true;
                dt = mDt;
            }
            int sync_error = dt.GetInt("sync_error");
            mDt = dt;
            if (sync_error == 0 || sync_error==99)
            {
                if (sync_error == 99)
                {
                    is_nodt = false;
                }
                // Replies carrying is_cache_del keep the running countdown instead of restarting
                // it.
                if(!dt.ContainsKey("is_cache_del"))
                {
                    SetTime(dt);
                    passtime = Time.time;
                }
                // The countdown is hidden while attempts are at get_times.
                if (GlobalData.userInfo.sworn_attack_count == mSwornConfig.get_times)
                {
                    mTimeObj.gameObject.SetActive(false);
                }
                else
                {
                    mTimeObj.gameObject.SetActive(true);
                }
                if (!is_nodt && mCGWrapContent.mPanel != null)
                {
                    mCGWrapContent.mPanel.transform.localPosition = Vector3.zero;
                    mCGWrapContent.mPanel.clipOffset = Vector2.zero;
                }
                UpdateBattleNum();
                mDemandPriceLabel.text = mSwornConfig.change_gold + "";
                mReward_num.text = mSwornConfig.add_times + "";
                UpdateHero(dt, is_nodt);
            }
            else
            {
                NetworkManager.ServerError("Tip_box_title_6", "Tip_box_message_47");
            }
    }
    /// <summary>
    /// Error 99 shows a toast and hands the reply to the cached event page; any other code shows
    /// the generic server error. The reply handlers below fall back to this.
    /// </summary>
    public static void UpdateErrorTime(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        if(sync_error==99)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_yjls_2"));
            EventPage mEventPage = (EventPage)BaseUI.cachedtagUITable[Tags.eventPage];
            mEventPage.OnYjlsAction(dt);
        }else
        {
            NetworkManager.ServerError("Tip_box_title_6", "Tip_box_message_47");
        }
    }
    protected override void RefreshUI()
    {
        UpdateTime();
    }

    /// <summary>
    /// Runs only while the timer is visible. The remaining time is time minus the whole seconds
    /// since passtime: time 600 with 100 s elapsed shows 500. At zero the countdown restarts with
    /// wait_time and add_times attempts are added, capped at get_times: 3 + 2 with a cap of 4 gives
    /// 4 and hides the timer.
    /// </summary>
    public void UpdateTime()
    {
        if (mTimeObj.gameObject.activeInHierarchy)
        {
            int p_time=(int)(Time.time - passtime);
            int m_time = time - p_time;
            if (m_time>0)
            {
                mTime.text = Helper.TimeToString(time - p_time);
            }
            else
            {
                time = mSwornConfig.wait_time;
                passtime = Time.time;
                mTimeObj.gameObject.SetActive(true);
                int value = GlobalData.userInfo.sworn_attack_count + mSwornConfig.add_times;
                GlobalData.userInfo.sworn_attack_count = value> mSwornConfig.get_times ? mSwornConfig.get_times : value;
                if(GlobalData.userInfo.sworn_attack_count == mSwornConfig.get_times)
                {
                    mTimeObj.gameObject.SetActive(false);
                }
                UpdateBattleNum();
            }
        }
    }
    void UpdateBattleNum()
    {
        // The label shows the attempts left, sworn_attack_count, over get_times.
        mBattle_num.text = GlobalData.userInfo.sworn_attack_count + "/" + mSwornConfig.get_times;
        mBattle_num_dis.text = GlobalData.userInfo.sworn_attack_count + "/" + mSwornConfig.get_times;
    }
    void OnChangeAttribute(GameObject obj)
    {
        ISFSObject dt = new SFSObject();
        dt.PutInt("hero_id", mCurrentHero.hero_id);
        NetworkManager.Instance.SendRequest(dt, Comands.changesworn,true, ChangeAttributeCall);
    }
    /// <summary>
    /// The card switches to the new hero in place, mData included, so a cached redraw keeps it.
    /// UserInfo is rebuilt from the reply, but the local wheat and shiqi counts are carried over.
    /// </summary>
    void ChangeAttributeCall(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        if (sync_error == 0)
        {
            SetTime(dt);
            int new_hero_id = dt.GetInt("hero_id");
            mCurrentHero.mData.PutInt("hero_id", new_hero_id);
            mCurrentHero.hero_id = new_hero_id;
            mCurrentHero.hero = (CsvData)GlobalData.csvTable[new_hero_id.ToString()];
            mCurrentHero.UpdateHero();
            UpdateUiInfo(mCurrentHero);
            int wheat_count = GlobalData.userInfo.wheat_count;
            int shiqi_count = GlobalData.userInfo.shiqi_count;
            ISFSObject userobj = dt.GetSFSObject("userinfo");
            GlobalData.userInfo = new UserInfo(userobj);
            GlobalData.userInfo.wheat_count = wheat_count;
            GlobalData.userInfo.shiqi_count = shiqi_count;
            UIManager.Instance.userinfoUI.Initialize();
        }else if(sync_error == 2)
        {
            Helper.NoGold();
        }
        else
        {
            UpdateErrorTime(dt);
        }
    }
    void OnExchange(GameObject obj)
    {
        ISFSObject dt = new SFSObject();
        dt.PutInt("hero_id", mCurrentHero.hero_id);
        NetworkManager.Instance.SendRequest(dt, Comands.exchangesworn,true, ExchangeCall);
    }
    /// <summary>
    /// costact must be read before exchange_times is raised, because the cost depends on the old
    /// count: hgd 120 with a cost of 100 leaves 20. The new hero from heroobj is appended to the
    /// global hero list.
    /// </summary>
    void ExchangeCall(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        if (sync_error == 0)
        {
            SetTime(dt);
            ISFSObject heroobj = dt.GetSFSObject("heroobj");//new get hero
            int costact = mSwornConfig.GetExchange_num(mCurrentHero.exchange_times);
            mCurrentHero.exchange_times += 1;
            mCurrentHero.hgd = mCurrentHero.hgd - costact;
            mCurrentHero.mData.PutInt("exchange_times", mCurrentHero.exchange_times);
            mCurrentHero.mData.PutInt("value", mCurrentHero.hgd);
            mCurrentHero.UpdateHero();
            UpdateUiInfo(mCurrentHero);
            UserHero user_hero = new UserHero(heroobj);
            GlobalData.UserHeroList.Add(user_hero);
            UIToast.Create(Helper.GetLocalizationValue("ycls_privilege_succee"));
        }
        else if(sync_error == 2)
        {
            ISFSObject da = new SFSObject();
            da.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_7"));
            da.PutUtfString("message", Helper.GetLocalizationValue("yjls_exchange_hgd_ceiling"));
            SmallUI.Instance.PopUpTipBox(da, null, null, null, 1);
        }
        else if(sync_error == 3)
        {
            ISFSObject da = new SFSObject();
            da.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_7"));
            da.PutUtfString("message", Helper.GetLocalizationValue("yjls_hgd_insufficient"));
            SmallUI.Instance.PopUpTipBox(da, null, null, null, 1);
        }
        else
        {
            UpdateErrorTime(dt);
        }
    }
    void OnBatleDis(GameObject obj)
    {
        ISFSObject da = new SFSObject();
        da.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_7"));
        da.PutUtfString("message", Helper.GetLocalizationValue("yjls_battle_ceiling"));
        SmallUI.Instance.PopUpTipBox(da,null,null,null,1);
    }

    /// <summary>
    /// Sets the local attempt count to 0 before showing the purchase box; BuyNum runs only if the
    /// box is confirmed.
    /// </summary>
    public void BuyAtkNum()
    {
        GlobalData.userInfo.sworn_attack_count = 0;
        UpdateBattleNum();
        ISFSObject da = new SFSObject();
        da.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_message_32"));
        da.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_message_yjls_1"));
        da.PutUtfString("icon", Helper.GetLocalizationValue("money_hire_gold"));
        da.PutUtfString("num", mSwornConfig.cost_gold + "");
        SmallUI.Instance.PopUpTipBox(da, null, BuyNum, null, 2);
    }

    /// <summary>
    /// With no attempts left, a battle tap opens the purchase prompt instead.
    /// </summary>
    void OnBatle(GameObject obj)
    {
        Debug.Log("sworn_attack_count:" + GlobalData.userInfo.sworn_attack_count);
        Debug.Log("mSwornConfig.get_times:" + mSwornConfig.get_times);
        if (GlobalData.userInfo.sworn_attack_count<=0)
        {
            BuyAtkNum();
        }
        else
        {
            ControlFight.mControlFight.OnFight(ControlFight.BattleType.YjlsPve, mCurrentHero, CallBattle);
        }
    }
    /// <summary>
    /// obj is the fight result as an int, and 1 means a win, which adds the config value to hgd. A
    /// times value in the fight data becomes the new attempt count and is copied into mDt, so a
    /// cached redraw shows it.
    /// </summary>
    public void CallBattle(System.Object obj)
    {
        int winrecord =(int) obj;
        if (winrecord==1)
        {
            mCurrentHero.hgd += mSwornConfig.value;
            mCurrentHero.mData.PutInt("value", mCurrentHero.hgd);
            mCurrentHero.UpdateHero();
            UpdateUiInfo(mCurrentHero);
        }
        if (ControlFight.mControlFight.mData.ContainsKey("times")) {     
			int add = ControlFight.mControlFight.mData.GetInt ("times");
			if (mDt != null) {
				mDt.PutInt ("times",add);
			}          
			GlobalData.userInfo.sworn_attack_count = add;  
		}
        Debug.Log("time:" + time);
        Debug.Log("sworn_attack_count:" + GlobalData.userInfo.sworn_attack_count);
        UpdateBattleNum();
        base.Initialize();
    }
    public void BuyNum(System.Object obj)
    {
        ISFSObject dt = new SFSObject();
        NetworkManager.Instance.SendRequest(dt, "buysworntimes",true, HandleBuyPveNum);
    }
    /// <summary>
    /// On success the user info is replaced as in ChangeAttributeCall, keeping the local wheat and
    /// shiqi counts.
    /// </summary>
    void HandleBuyPveNum(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        if (sync_error == 0)
        {
            SetTime(dt);
            int wheat_count = GlobalData.userInfo.wheat_count;
            int shiqi_count = GlobalData.userInfo.shiqi_count;
            ISFSObject userobj = dt.GetSFSObject("userinfo");
            GlobalData.userInfo = new UserInfo(userobj);
            GlobalData.userInfo.wheat_count = wheat_count;
            GlobalData.userInfo.shiqi_count = shiqi_count;
            base.Initialize();
            UpdateBattleNum();
        }
        else if (sync_error == 2)
        {
            Helper.NoGold();
        }
        else if (sync_error == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_sx"));
        }
        else
        {
            UpdateErrorTime(dt);
        }
    }
    /// <summary>
    /// Each field is overwritten only when the reply carries it; a missing key keeps the previous
    /// countdown or attempt count.
    /// </summary>
    void SetTime(ISFSObject dt)
    {
        if (dt.ContainsKey("time"))
        {
            time = dt.GetInt("time");
        }

        if (dt.ContainsKey("times"))
        {
            GlobalData.userInfo.sworn_attack_count = dt.GetInt("times");
        }

    }

    void OnActivityInfo(GameObject obj)
    {

    }
    /// <summary>
    /// Reuses every YjlsHero under the wrap content, inactive ones included, and creates more from
    /// a prefab until max_hero slots exist. Slots past the server array are hidden. Slot 0 becomes
    /// mCurrentHero, and the panel is drawn for it after the wrap content is reset.
    /// </summary>
    void UpdateHero(ISFSObject dt,bool is_nodt)
    {
        Debug.Log("dt:"+dt.GetDump());
        Debug.Log("is_nodt:" + is_nodt);
        Component[] LoadList = mCGWrapContent.GetComponentsInChildren(typeof(YjlsHero), true);
        ISFSArray Array = dt.GetSFSArray("user_sworn");
        mUser_name.text = dt.GetUtfString("1st");
        int count = 0; 
        for (int i = 0; i < mSwornConfig.max_hero; i++)
        {
            YjlsHero hero = null;
            if (i >= LoadList.Length)
            {
                GameObject go = Instantiate(Resources.Load("Prefabs/UI/item/Yjls_Item")) as GameObject;
                go.name = i + "";
                go.transform.parent = mCGWrapContent.transform;
                hero = go.GetComponent<YjlsHero>();
                hero.GetComponent<UIDragScrollView>().scrollView = mScrollView;
            }
            else
            {
                hero = LoadList[i].GetComponent<YjlsHero>();
            }
            float value = 0;
            Debug.Log("mCGWrapContent.itemSize:"+mCGWrapContent.itemSize);
            // Cards fan out from the centre with odd slots to the left: with item size s, slots 0
            // to 4 land at 0, -s, s, -2s, 2s.
            value= (i- count)* mCGWrapContent.itemSize;
            if(i%2==0)
            {

            }else
            {
                count+=1;
                value=-value;
            }
            Debug.Log(i+":"+value);
            // On a cached redraw the positions are left where the scroll put them.
            if(!is_nodt)
            {
                hero.transform.localPosition = new Vector3(value,0,0);
                hero.transform.localScale = Vector3.one;
            }
            if (i < Array.Size())
            {
                ISFSObject Item = Array.GetSFSObject(i);
                hero.UpdateCard(i, Item);
                hero.gameObject.SetActive(true);
            }
            else
            {
                hero.gameObject.SetActive(false);
            }
            if (i == 0)
            {
                mCurrentHero = hero;
            }

            hero.name = "" + i;
        }
        mCGWrapContent.init();
        mCGWrapContent.OnMove(mCGWrapContent.mPanel);
        UpdateUiInfo(mCurrentHero);
    }
}
