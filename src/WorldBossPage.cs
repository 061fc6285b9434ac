/*
 * Shows the world boss screen: the boss's remaining health, the hero shown with it, the player's
 * remaining attacks, and the buttons to fight or buy more attempts. A server response goes through
 * GetWorldBossCall, which rebuilds GlobalData.userInfo, fills the hero and rank views, and then
 * calls SetTime. SetTime syncs the shared attack count and button states. Buying goes from the tip
 * box to BuyNum and then to BuyWorldBossCall. A finished fight comes back through CallBattle,
 * which runs the same response path on the fight's data.
 */
using UnityEngine;
using Sfs2X.Entities.Data;


public class WorldBossPage : BaseUI
{

    public UISlider mUISlider; //boss血量
    public UILabel mUILabel;   //boss血量百分比
    public WorldConfig mWorldConfig;
    public WorldBossRankPage mWorldBossRankPage;
    public FeatsExchangeUI mFeatsExchangeUI;
    public UITabBtnControl mTabBtnControl;
    public UILabel mNickName;        //出现的英雄昵称
    public WorldHero mWorldHero;     //出现的英雄

    private int m_index;

    public UIButton mBattle;        //挑战
    public UIButton mBattle_dis;    //挑战 disable
    public UIButton mBuyNum;        //购买次数
    public UILabel mBattle_num;     //挑战次数
    /// <summary>
    /// Refreshed from each buy response, so the tip box always quotes the latest price returned by
    /// the server.
    /// </summary>
    private int mCostGold;          //购买次数所需要的花费


    /// <summary>
    /// The response is applied before the parameterless Initialize runs, so that call sees the
    /// updated GlobalData.userInfo.
    /// </summary>
    public void Initialize(ISFSObject dt)
    {
        if (mWorldConfig == null)
        {
            mWorldConfig = GlobalData.worldConfig;
        }

        mCostGold = dt.GetInt("costgold");

        UIEventListener.Get(mBattle.gameObject).onClick = OnBattleBoss;
        // The disabled fight button opens the buy dialog instead of doing nothing, the same as the
        // buy button.
        UIEventListener.Get(mBattle_dis.gameObject).onClick = BuyWorldBosstimes;
        UIEventListener.Get(mBuyNum.gameObject).onClick = BuyWorldBosstimes;

        mTabBtnControl.Init(0);

        GetWorldBossCall(dt);

        Initialize();
    }

   

    void SendGetWorldBoss()
    {
        NetworkManager.Instance.SendRequest(null, Comands.getworldboss, true, GetWorldBossCall);
    }

  

    void UpdateBattleNum()
    {
        // Remaining attempts are the maximum minus the used count; because SetTime clamps the
        // count at the maximum, this shows 0 instead of a negative number.
        mBattle_num.text = (mWorldConfig.Get_max_times()-GlobalData.userInfo.world_attack_count) +"";
    }

    void OnTab(GameObject obj)
    {
        Debug.Log(obj.name);
        // The tab object's name must be an integer string; otherwise int.Parse throws a
        // FormatException.
        int index = int.Parse(obj.name);
        if (m_index == index)
        {
            return;
        }

        InitTab(index);
    }
    void InitTab(int index)
    {
        // Tab 0 redraws the boss page; any other index hands over to the feats exchange panel.
        if (index == 0)
        {
            Initialize();
        }
        else
        {
            mFeatsExchangeUI.Initialize();
        }
    }

    //设置显示boss 血量
    void SetTime(ISFSObject dt)
    {
        if (dt.ContainsKey("times"))
        {

            int times = dt.GetInt("times");

            Debug.Log("mWorldConfig.get_times :" + mWorldConfig.Get_max_times());
            Debug.Log("attack_count:" + times);

            // Below the maximum only the fight button shows; at or above it, the stored count is
            // clamped to the maximum and the disabled and buy buttons show instead.
            if (times < mWorldConfig.Get_max_times())
            {
                GlobalData.userInfo.world_attack_count = times;

                mBattle.gameObject.SetActive(true);
                mBattle_dis.gameObject.SetActive(false);
                mBuyNum.gameObject.SetActive(false);

            }
            else
            {
                mBattle.gameObject.SetActive(false);
                mBattle_dis.gameObject.SetActive(true);
                
                GlobalData.userInfo.world_attack_count = mWorldConfig.Get_max_times();
                mBuyNum.gameObject.SetActive(true);

            }

        }

        if (dt.ContainsKey("hpvalue"))
        {
            float s = dt.GetFloat("hpvalue");
            Debug.Log("hpvalue:" + s);
            // hpvalue is a fraction of full health that is truncated to a percent, e.g. 0.456
            // gives 45%; a value of -0.2 gives -20, which is lifted to 1%, and the slider gets
            // 0.01.
            int hpper = (int) (s * 100);
            if (hpper < 0)
            {
                hpper = 1;
            }
            if (s < 0)
            {
                s = 0.01f;
            }


            mUISlider.value = s;
            mUILabel.text = hpper + "%";
        }

        UpdateBattleNum();
    }

    void GetWorldBossCall(ISFSObject dt)
    {
        // 0 means success, 2 means not enough gold and 3 shows a toast; any other code is reported
        // as a server error.
        int sync_error= dt.GetInt("sync_error");

        if (sync_error == 0)
        {
            ISFSArray HeroList = dt.GetSFSArray("herolist");

            // Only the first entry of herolist is displayed.
            ISFSObject hero = HeroList.GetSFSObject(0);

            ISFSObject UserObj = dt.GetSFSObject("userinfo");

            // userInfo has to be rebuilt before SetTime, because SetTime writes world_attack_count
            // into it; the other order would let the fresh UserInfo overwrite the clamped count.
            GlobalData.userInfo = new UserInfo(UserObj);

            mNickName.text = Helper.GetLocalizationValue(hero.GetUtfString("hero_name"));
            int heroId = hero.GetInt("hero_id");

            CsvData heroCfg = (CsvData)GlobalData.csvTable[heroId.ToString()];

            mWorldHero.UpdateHero(heroCfg);

            SetTime(dt);

            // The rank page reads its rank fields from this same response object.
            mWorldBossRankPage.Initialize(dt);
        }
        else if (sync_error == 2)
        {
            Helper.NoGold();
        }
        else if (sync_error == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_sx"));
        }
        else
        {
            NetworkManager.ServerError("Tip_box_title_6", "Tip_box_message_47");
        }

    }

    //购买boss次数
    public void BuyWorldBosstimes(GameObject obj)
    {

        ISFSObject dt = new SFSObject();
        dt.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_message_32"));
        dt.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_message_boss_1"));
        dt.PutUtfString("icon", Helper.GetLocalizationValue("money_hire_gold"));
        dt.PutUtfString("num", mCostGold + "");

        // On confirm the tip box calls BuyNum, which sends the purchase request.
        SmallUI.Instance.PopUpTipBox(dt, null, BuyNum, null,2);
        

    }


    public void BuyNum( object obj)
    {
        NetworkManager.Instance.SendRequest(null, Comands.buyworldbosstimes, true, BuyWorldBossCall);
        
    }

    void BuyWorldBossCall(ISFSObject dt)
    {
        int syncerror = dt.GetInt("sync_error");
        if (syncerror == 0)
        {
            ISFSObject userinfo = dt.GetSFSObject("userinfo");
            GlobalData.userInfo = new UserInfo(userinfo);

            mCostGold = dt.GetInt("costgold");

            // SetTime skips times and hpvalue if they are missing from the buy response, but it
            // still refreshes the remaining-attempts label.
            SetTime(dt);
        }
        else if (syncerror == 2)
        {
            Helper.NoGold();
        }
        else if (syncerror == 3 ||syncerror == 4)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_sx"));
        }
        else
        {
            NetworkManager.ServerError("Tip_box_title_6", "Tip_box_message_47");
        }
    }

    void OnBattleBoss(GameObject obj)
    {

        // This guards against a stale button state by sending the player to the buy flow instead
        // of starting a fight.
        if (GlobalData.userInfo.world_attack_count >= mWorldConfig.Get_max_times())
        {
            //出现购买次数界面
            BuyWorldBosstimes(null);
        }
        else
        {

            ControlFight.mControlFight.OnFight(ControlFight.BattleType.BossPve, 0, CallBattle);

        }
    }

    public void CallBattle( object obj)
    {
        int win = (int)obj;
   
        // The fight controller's response data is applied as a normal boss response, which updates
        // health, attempts and ranks after the battle.
        GetWorldBossCall(ControlFight.mControlFight.mData);

        Initialize();
    }

}
