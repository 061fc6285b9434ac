/*
 * Runs a turn-based battle screen, from the server request through playback to the result panels.
 * OnFight builds a request from the battle type and its argument object, and CallbackFight either
 * loads the reply into mBattleData and starts the Init coroutine, or turns a nonzero sync_error
 * into a tip box, toast or page. Playback goes Init, then HeroListMove, then NextRound, which
 * passes BattleList[mIndex] and the front hero of each side to TileAnimation.FightAnimation. At
 * the end NextRound branches to victory (ExpendRes), failure (Failure) or, for a first Pve loss, a
 * rebirth offer whose reply appends rounds to BattleList. The static mControlFight, mTileAni and
 * mBattleData are shared state, and Start must run before any reply arrives because mTileAni is
 * assigned there; closing goes through OnEnd, SetLevel and BattleClose, which hands the result to
 * the caller's delegate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using System;

/// <summary>
/// 战斗控制
/// </summary>
public class ControlFight : BaseUI
{
    /// <summary>
    /// The integer value of each member is sent to the server as attack_type and is used as the
    /// string key into GlobalData.PvpList, so the order matters: Pve is 0, LdPvp is 3 and BossPve
    /// is 10. Reordering or inserting members changes what is sent and looked up.
    /// </summary>
    public enum BattleType
    {
        Pve,
        Pvp,
        JfPvp,
        LdPvp,
        Ycls,
        WgPve,
        WgPvp,
        BzPvp,
        DldPvp,
        YjlsPve,
        BossPve,
    }
    /// <summary>
    /// InitSkill(true) hides this when a battle reply is loaded, and InitSkill(false) shows it
    /// again in Start and BattleClose.
    /// </summary>
    public GameObject hideBg;   //默认去除的点击背景

    /// <summary>
    /// Set from each successful reply: false when the reply contains an "Is_Skip" key, true
    /// otherwise. SetBtn uses it to hide the skip button on a first, non-replay playback.
    /// </summary>
    private bool IsSkip = true;

    /// <summary>
    /// When set, Start plays a local battle built from TestData, and OnFight skips both the
    /// Helper.isfull check and the network request.
    /// </summary>
    public bool IsTest;
    /// <summary>
    /// 战报布局
    /// </summary>
    public static TileAnimation mTileAni;
    /// <summary>
    /// Assigned in Start; if several instances start, the last one to start is the one referenced.
    /// </summary>
    public static ControlFight mControlFight;
    /// <summary>
    /// 攻守队列
    /// </summary>
    public List<HeroData> mAttackList;
    /// <summary>
    /// Rebuilt by Init and by CallRebirth; after a rebirth it is rotated so that defeated defenders
    /// sit at the back.
    /// </summary>
    public List<HeroData> mDefendList;

    /// <summary>
    /// 战斗信息
    /// </summary>
    private int mExp = 0;
    public static BattleData mBattleData;
    /// <summary>
    /// 显示第几回合
    /// </summary>
    public int mIndex = 0;
    /// <summary>
    /// Round indices at which a rebirth happened; during a replay, NextRound resets the attacker
    /// list when mIndex reaches one of them.
    /// </summary>
    public List<int> ListRebirth = new List<int>();

    public GameObject attackInfo;
    public GameObject defendInfo;

    public MissionFailNew mMissionFailNew;
    public VictoryNew mVictoryNew;
    public WakeOfDeath mWakeOfDeath;
    public ArrayCompare mArrayCompare;

    /// <summary>
    /// Last successful server reply, read later by ExpendRes, Failure, EndRes and OnEnd;
    /// BattleClose clears it, and SetBtn treats null as "no server battle".
    /// </summary>
    public ISFSObject mData;
    public object mObject;

    public GameObject AHeroXinxi;
    public GameObject FHeroXinxi;

    bool IsRebirth = false;

    public UILabel mSkipLable;
    public UISprite mSkipBackground;

    /// <summary>
    /// False for a fresh battle and after a rebirth; NextRound sets it to true when a run ends, so
    /// a later OnReplay takes the replay paths (victory replay, no rebirth offer, skip button
    /// shown).
    /// </summary>
    bool IsReplay = false;//是否重播
    public VoidDelegate mDel;
    public UIButton mbtn;
    public UISprite mtg;

    /// <summary>
    /// Pve数据类
    /// </summary>
    public Pve mPve;
    /// <summary>
    /// Opponent of the Pvp-style modes, taken from the OnFight argument; EndRes increments its
    /// attack_count.
    /// </summary>
    private PveInfo mPvp;

    /// <summary>
    /// 显示战斗Log
    /// </summary>
    public bool IsShowLog = false;

    /// <summary>
    /// 战斗玩家血条显示等级
    /// </summary>
    public bool is_show_Level = true;
    /// <summary>
    /// 战斗玩家血条显示Hp
    /// </summary>
    public bool is_show_hp = true;
    /// <summary>
    /// Resting y of the attacker and defender info panels, captured in Awake; HeroListMove slides
    /// the panels back to these values.
    /// </summary>
    private float[] InitY = new float[2];

    /// <summary>
    /// Copied from IsShowLog in Start and checked by the static Log method.
    /// </summary>
    private static bool IsDebug = false;
    private int m_NewUserLv = 0;
    public string item_name;
    public string item_level;

    /// <summary>
    /// 预加载技能资源
    /// </summary>
    public GameObject mInitSkill;
    public GameObject mInitAtlas;
    public UIFont FWDJZT_40;

    public UILabel[] mAtkLabel;
    public UISprite[] mAtkSprite;
    public UITexture[] mAtkTexture;
    public UILabel[] mDefLabel;
    public UISprite[] mDefSprite;
    public UITexture[] mDefTexture;

    public UILabel[] m_label;
    public UIAtlas[] mUIAtlas;
    public UIAtlas[] mUIAtlasGray;
    public UIFont[] mUIFont;

    public static float PlaySpeed = 1.2f;

    void Awake()
    {
        // Reads the positions the anchors produced and offsets them by 86 toward the centre of the
        // screen; for example, an attacker panel anchored at y=-300 rests at -214 and a defender
        // panel at 300 rests at 214.
        InitY[0] = AHeroXinxi.transform.localPosition.y + 86;
        InitY[1] = FHeroXinxi.transform.localPosition.y - 86;

        mTime = Time.time;
        Debug.Log(InitY[0]);
        Debug.Log(InitY[1]);
        // The anchors are switched off so they don't move the panels back after Init and
        // HeroListMove position them by hand.
        AHeroXinxi.GetComponent<UIAnchor>().enabled = false;
        FHeroXinxi.GetComponent<UIAnchor>().enabled = false;
        AHeroXinxi.transform.localPosition = new Vector3(AHeroXinxi.transform.localPosition.x, InitY[0], AHeroXinxi.transform.localPosition.z);
        FHeroXinxi.transform.localPosition = new Vector3(FHeroXinxi.transform.localPosition.x, InitY[1], FHeroXinxi.transform.localPosition.z);
    }

    // Use this for initialization
    void Start()
    {

        // mControlFight is assigned before anything else in Start, since the result panels
        // registered below and later callbacks reach this instance through it.
        IsDebug = IsShowLog;
        mControlFight = this;
        // A click on the skip button goes to OnSkipn.
        UIEventListener.Get(mbtn.gameObject).onClick = OnSkipn;
        mVictoryNew.RegisterDel();
        mMissionFailNew.RegisterDel();
        mWakeOfDeath.RegisterDel();
        mArrayCompare.RegisterDel();

        // mTileAni is static and must be set before CallbackFight runs, because that method
        // colours mTileAni's HP bars.
        mTileAni = gameObject.GetComponent<TileAnimation>();
        InitSkill(false);

        if (IsTest)
        {
            // Backdates mTime by two seconds so that Time.time - mTime is already past the
            // one-second window checked in OnFight.
            mTime = Time.time - 2;
            OnFight(BattleType.Pvp, null, null);
        }
    }

    /// <summary>
    /// Writes to the Unity console only when IsShowLog was set on the instance that last ran Start.
    /// </summary>
    public static void Log(object obj)
    {
        if (IsDebug)
        {
            Debug.Log(obj);
        }
    }

    /// <summary>
    /// 战斗开始
    /// </summary>
    float mTime;
    string m_Tag;
    public bool Is_BattleIng = false;

    /// <summary>
    /// Sends the battle request for the given mode; obj must have the type that mode's branch casts
    /// it to, and del is stored for BattleClose to call with the result.
    /// </summary>
    public void OnFight(BattleType type, object obj, VoidDelegate del)
    {
        Debug.Log("Time.time:" + Time.time + ",hhhh:" + mTime);
        // Drops a repeated call that comes within one second of the last accepted one while a
        // battle is running; for example, calls at 10.0 and 10.4 seconds with Is_BattleIng true
        // leave the second one ignored.
        if (Time.time - mTime < 1 && Is_BattleIng)
            return;

        mTime = Time.time;
        // When Helper.isfull() returns true the call stops here, after only mTime has been
        // updated.
        if ((!IsTest) && Helper.isfull())
            return;

        mDel = del;
        mObject = obj;

        // Default server command; the DldPvp, BossPve, YjlsPve, Ycls, WgPve, WgPvp and BzPvp
        // branches replace it.
        string mCommand = Comands.Battle;

        // Set before the reply arrives so the one-second throttle is active; a failed reply sets
        // it back to false.
        Is_BattleIng = true;

        // Both display flags are reset on every call, and only the branches below turn them off.
        is_show_Level = true;
        is_show_hp = true;
        if (!IsTest)
        {
            mType = type;

            // The enum's integer value is what the server receives; for example, LdPvp is sent as
            // 3.
            int attack_type = (int)mType;
            ISFSObject data = new SFSObject();

            // This logs the tag from the previous battle, because m_Tag is only recomputed on the
            // next line.
            Debug.Log("【TagS】:" + m_Tag);
            // Remembers the page that was open before the battle; CallbackFight hides BackObj, and
            // BattleClose reopens m_Tag for Ycls.
            m_Tag = GetLastPageTag();
            BackObj = (BaseUI)tagToUITable[m_Tag];

            // Pve requires obj to be a Pve; the stage is identified by the key
            // PveMainPage.GetPveKey builds from it.
            if (mType == BattleType.Pve)
            {
                is_show_Level = false;
                mPve = (Pve)obj;
                data.PutInt("attack_type", attack_type);
                data.PutUtfString("pve_uid", PveMainPage.GetPveKey(mPve));

                item_name = mPve.pve_item_name;
                item_level = "";
            }
            else if (mType == BattleType.Pvp || mType == BattleType.JfPvp)
            {
                mPvp = (PveInfo)obj;
                data.PutInt("attack_type", attack_type);
                data.PutInt("enemy_uid", mPvp.id);

                item_name = mPvp.user_name;
                item_level = mPvp.level + "";
            }
            else if (mType == BattleType.LdPvp)
            {
                // LdPvp requires obj to be an ArrayList holding a boxed int frag_id at [0], a
                // boxed int cottage_type at [1] and a PveInfo at [2]; any other element type
                // throws an InvalidCastException.
                ArrayList list = (ArrayList)obj;
                mPvp = (PveInfo)list[2];


                Debug.Log("is_dummy" + mPvp.is_dummy);
                data.PutInt("attack_type", attack_type);
                data.PutInt("frag_id", (int)list[0]);
                data.PutInt("cottage_type", (int)list[1]);
                data.PutInt("enemy_uid", mPvp.id);
                data.PutInt("is_dummy", mPvp.is_dummy);

                item_name = mPvp.user_name;
                item_level = mPvp.level + "";
            }
            else if (mType == BattleType.DldPvp)
            {
                data.PutInt("attack_type", attack_type);
                // DldPvp requires obj to be a boxed int, which is sent as "type".
                data.PutInt("type", (int)obj);

                item_name = "????";
                item_level = "";

                mCommand = Comands.MeleeBattle;
            }
            else if (mType == BattleType.BossPve)
            {
                // BossPve sends only attack_type and hides both the HP and level displays.
                is_show_hp = false;
                is_show_Level = false;
                data.PutInt("attack_type", attack_type);

                item_name = "";
                item_level = "";

                mCommand = Comands.BattleBoss;
            }
            else if (mType == BattleType.YjlsPve)
            {
                is_show_Level = false;
                // YjlsPve requires obj to be a YjlsHero; its hero_id selects the opponent.
                YjlsHero hero = (YjlsHero)obj;
                data.PutInt("attack_type", attack_type);
                data.PutInt("hero_id", hero.hero_id);

                item_name = hero.hero.name;
                item_level = "";

                mCommand = Comands.battlesworn;
            }
            else if (mType == BattleType.Ycls)
            {
                // Ycls sends no attack_type; the type comes from GlobalData.ycls and the
                // difficulty from the Pve passed in.
                is_show_Level = false;
                mPve = (Pve)obj;
                data.PutInt("type", GlobalData.ycls.ycls_type);
                data.PutInt("difficulty", mPve.difficulty);

                item_name = mPve.pve_item_name;
                item_level = "";

                mCommand = Comands.YclsBattle;
            }
            else if (mType == BattleType.WgPve)
            {
                // WgPve ignores obj, and the defender name is a localized string.
                is_show_Level = false;
                mCommand = Comands.worshipbattle;

                item_name = Helper.GetLocalizationValue("worshipbattle_pve");
                data.PutInt("attack_type", attack_type);
            }
            else if (mType == BattleType.WgPvp)
            {
                // WgPvp and BzPvp set item_name but leave item_level unchanged from the previous
                // call.
                mPvp = (PveInfo)obj;
                mCommand = Comands.worshipbattle;

                item_name = mPvp.user_name;

                data.PutInt("attack_type", attack_type);
                data.PutInt("enemy_uid", mPvp.id);
            }
            else if (mType == BattleType.BzPvp)
            {
                mPvp = (PveInfo)obj;
                mCommand = Comands.battlefaction;

                item_name = mPvp.user_name;
                data.PutInt("attack_type", attack_type);
                data.PutInt("enemy_uid", mPvp.id);
            }
            Debug.Log(mType);
            // The reply is handled by CallbackFight.
            NetworkManager.Instance.SendRequest(data, mCommand, true, CallbackFight);
        }
        else
        {

            // The test path fills mBattleData from TestData and starts Init directly, so
            // CallbackFight never runs: mData stays null and the sides are not restyled.
            TestData mTestData = new TestData();
            mTestData.Init();
            mBattleData = new BattleData();
            mBattleData.Init();
            mBattleData.Result = mTestData.mBattleData.Result;
            mBattleData.BattleList = mTestData.mBattleData.BattleList;
            mBattleData.IntAttackList = mTestData.mAttackList;
            mBattleData.IntDefendList = mTestData.mDefendList;

            Debug.Log("kkkkkkkkkk");
            StartCoroutine(Init());
        }

    }

    /// <summary>
    /// A true argument hides hideBg and a false argument shows it; every call also unloads unused
    /// assets through Resources.UnloadUnusedAssets.
    /// </summary>
    void InitSkill(bool isbool)
    {
        if (hideBg != null)
        {
            hideBg.gameObject.SetActive(!isbool);
        }
        Resources.UnloadUnusedAssets();
    }

    //是否为防守方
    public bool is_def = false;
    public BattleType mType;
    public BaseUI BackObj;

    /// <summary>
    /// A sync_error of 0 loads and starts the battle; any other value shows the matching message or
    /// page and leaves the battle screen closed.
    /// </summary>
    public void CallbackFight(ISFSObject dt)
    {
        int mSyncron_error = dt.GetInt("sync_error");

        Debug.Log(dt.GetDump());

        // Clicks are blocked while the reply is processed and unblocked at the end of the method
        // on both the success and the error paths.
        SmallUI.Instance.cannotClick.gameObject.SetActive(true);

        if (mSyncron_error == 0)
        {
            if (dt.ContainsKey("item_name"))
            {
                item_name = dt.GetUtfString("item_name");
                Debug.Log("【item_name:】" + item_name);
            }

            // Only the presence of the key matters: its value is ignored, so a BossPve reply
            // carrying "is_show_hp" turns the HP display back on.
            if (dt.ContainsKey("is_show_hp"))
            {
                is_show_hp = true;
            }

            Is_BattleIng = true;

            mData = dt;

            // Stops the animators left over from any earlier battle before the new data is
            // applied.
            InitRound();

            is_def = false;
            // is_def defaults to false for each reply and is overwritten only when the key is
            // present; the log inside the block runs before the read, so it prints false.
            if (dt.ContainsKey("is_def"))
            {
                Debug.Log("【is_def】:" + is_def);
                is_def = dt.GetBool("is_def");
            }


            Debug.Log("is_def:" + is_def);
            if (dt.ContainsKey("Is_Skip"))
            {
                IsSkip = false;
            }
            else
            {
                IsSkip = true;
            }

            // In the normal layout, attacker labels get cl1 and defender labels cl2, and the
            // attacker HP bar gets cl3 and the defender bar cl4; when is_def is true, every one of
            // these pairs is swapped.
            Color cl1 = new Color(66 / 255f, 185 / 255f, 219 / 255f, 1f);
            Color cl2 = new Color(254 / 255f, 239 / 255f, 173 / 255f, 1f);
            Color cl3 = new Color(180 / 255f, 73 / 255f, 74 / 255f, 1f);
            Color cl4 = new Color(66 / 255f, 181 / 255f, 123 / 255f, 1f);
            if (is_def)
            {
                // The loop indexes mDefLabel with mAtkLabel's length, so both arrays must be at
                // least that long.
                for (int i = 0; i < mAtkLabel.Length; i++)
                {
                    mAtkLabel[i].color = cl2;
                    mDefLabel[i].color = cl1;
                }
                mAtkSprite[0].spriteName = "DefenseIcon";
                mAtkSprite[0].width = 62;
                mAtkSprite[0].height = 54;
                mDefSprite[0].spriteName = "AttackIcon";
                mDefSprite[0].width = 50;
                mDefSprite[0].height = 46;

                mAtkTexture[0].gameObject.SetActive(false);
                mAtkTexture[1].gameObject.SetActive(true);
                mDefTexture[0].gameObject.SetActive(false);
                mDefTexture[1].gameObject.SetActive(true);

                mTileAni.mAttackUI.Hp.color = cl4;
                mTileAni.mDefendUI.Hp.color = cl3;
            }
            else
            {

                for (int i = 0; i < mAtkLabel.Length; i++)
                {
                    mAtkLabel[i].color = cl1;
                    mDefLabel[i].color = cl2;
                }
                mAtkSprite[0].spriteName = "AttackIcon";
                mAtkSprite[0].width = 50;
                mAtkSprite[0].height = 46;
                mDefSprite[0].spriteName = "DefenseIcon";
                mDefSprite[0].width = 62;
                mDefSprite[0].height = 54;

                mAtkTexture[0].gameObject.SetActive(true);
                mAtkTexture[1].gameObject.SetActive(false);
                mDefTexture[0].gameObject.SetActive(true);
                mDefTexture[1].gameObject.SetActive(false);

                mTileAni.mAttackUI.Hp.color = cl3;
                mTileAni.mDefendUI.Hp.color = cl4;
            }
            // After each successful Ycls reply the stage id is advanced by one.
            if ((mType == BattleType.Ycls))
            {
                mPve.id = mPve.id + 1;
            }



            InitSkill(true);
            IsReplay = false;

            StstemAudio.SetMusic(StstemAudio.Music.battle);
            // A fresh BattleData replaces the previous one, so nothing carries over from the last
            // battle except what the reply supplies.
            mBattleData = new BattleData();
            mBattleData.Init();
            mBattleData.Result = dt.GetInt("Result");

            // Cottage lists come only for non-Pve modes; the tutorial checks remove the guide
            // objects when the player is at the matching step (5 for LdPvp, 0 for Pve).
            if (mType != BattleType.Pve)
            {
                Helper.UpdateList<UserCottage>(dt, "usercottage", mBattleData.mUserCottageList);
                Helper.UpdateList<UserCottage>(dt, "enemycottage", mBattleData.mEnemyCottageList);

                if (NewGuideMain.Instance.Complete_tutorial == 5 && mType == BattleType.LdPvp)
                {
                    NewGuideMain.Instance.GetComponent<BuildingGuide>().DeleteObj();
                }

            }
            else
            {
                if (NewGuideMain.Instance.Complete_tutorial == 0)
                {
                    NewGuideMain.Instance.GetComponent<PveGuide>().DeleteObj();
                }
				
				// The Pve stage page is hidden if it is registered under its tag.
				PveItemUI p = (PveItemUI)tagToUITable[Tags.pveItemUI];
				if(p!=null)
				{
					p.gameObject.SetActive(false);
				}

            }

            Initialize();

            // Result panels from an earlier battle are hidden before playback begins.
            mVictoryNew.mVictory_Fanpai.gameObject.SetActive(false);
            mVictoryNew.gameObject.SetActive(false);
            mMissionFailNew.gameObject.SetActive(false);
            mWakeOfDeath.gameObject.SetActive(false);
            mArrayCompare.gameObject.SetActive(false);
            if (dt.ContainsKey("newUserLv"))
            {
                m_NewUserLv = dt.GetInt("newUserLv");
            }

            // The page the battle was started from is hidden and the battle camera is turned on.
            BackObj.gameObject.SetActive(false);
            mTileAni.mCamera.gameObject.SetActive(true);

            Debug.Log("FightFightFightFight:" + mSyncron_error);
            Debug.Log("BattleList");
            Helper.UpdateList<BattleDps>(dt, "BattleList", mBattleData.BattleList);

            Debug.Log("Attack_List");
            Helper.UpdateList<HeroData>(dt, "Attack_List", mBattleData.IntAttackList);
            Debug.Log("Defend_List");
            Helper.UpdateList<HeroData>(dt, "Defend_List", mBattleData.IntDefendList);

            // Each hero's fc is taken from the potency array by position, so a_potency needs at
            // least as many entries as the attack list; with three attackers, the array must have
            // length three or more.
            int[] a_potency = dt.GetIntArray("a_potency");
            for (int i = 0; i < mBattleData.IntAttackList.Count; i++)
            {
                Debug.Log("a_potency" + a_potency[i]);
                mBattleData.IntAttackList[i].fc = a_potency[i];
            }
            // Same positional rule for the defenders and d_potency.
            int[] d_potency = dt.GetIntArray("d_potency");
            for (int i = 0; i < mBattleData.IntDefendList.Count; i++)
            {
                Debug.Log("d_potency" + d_potency[i]);
                mBattleData.IntDefendList[i].fc = d_potency[i];
            }

            // When the reply carries "ycls", GlobalData.ycls is replaced by a new UserYcls built
            // from it.
            if (mData.ContainsKey("ycls"))
            {
                ISFSObject ycls = mData.GetSFSObject("ycls");
                GlobalData.ycls = new UserYcls(ycls);
            }

            // Init runs synchronously up to its first yield, so the hero lists are built before
            // SetName runs; the intro animation follows on later frames.
            StartCoroutine(Init());
            SetName();
            IsRebirth = false;

        }
        else
        {
            // Clearing the flag lets the next OnFight call through the one-second throttle.
            Is_BattleIng = false;

            if (mSyncron_error == 4)
            {
                //Pve

                ISFSObject data = new SFSObject();
                data.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_7"));
                data.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_message_60"));
                SmallUI.Instance.PopUpTipBox(data, null, null, null, 1);
            }
            else if (mSyncron_error == 5)
            {
                //Pve
                ISFSObject data = new SFSObject();

                data.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_message_32"));
                data.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_message_14"));

                data.PutUtfString("icon", Helper.GetLocalizationValue("money_hire_gold"));
                // Code 5 reads mPve, so it relies on mPve having been set by a Pve or Ycls call.
                data.PutUtfString("num", mPve.free_count_cost_gold.ToString());

                PveItemUI pi = (PveItemUI)tagToUITable[Tags.pveItemUI];
                SmallUI.Instance.PopUpTipBox(data, mPve, pi.BuyNum, null, 2);
            }
            else if (mSyncron_error == 6)
            {
                // Code 6 first refreshes the wheat count from the reply when present, then opens
                // the lack-of-food page in mode 1; code 8 opens it in mode 4.
                if (dt.ContainsKey("wheat_count"))
                {
                    GlobalData.userInfo.wheat_count = dt.GetInt("wheat_count");
                    UIManager.Instance.userinfoUI.UpdateWheat();
                }
                LackOfFoodUI la = (LackOfFoodUI)OpenPage(Tags.lackOfFoodUI);
                la.Initialize(1, false);

            }
            else if (mSyncron_error == 8)
            {
                LackOfFoodUI la = (LackOfFoodUI)OpenPage(Tags.lackOfFoodUI);
                la.Initialize(4, false);
            }
            else if (mSyncron_error == 10)
            {
                ISFSObject data = new SFSObject();
                data.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_2"));
                data.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_message_28"));
                SmallUI.Instance.PopUpTipBox(data, null, null, null, 1);
            }
            else if (mSyncron_error == 11)
            {
                ISFSObject data = new SFSObject();
                data.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_2"));
                data.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_message_pvp_a3"));
                SmallUI.Instance.PopUpTipBox(data, null, null, null, 1);
            }
            else if (mSyncron_error == 15)
            {
                ISFSObject data = new SFSObject();
                data.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_2"));
                data.PutUtfString("message", Helper.GetLocalizationValue("ycls_cs_bz"));
                SmallUI.Instance.PopUpTipBox(data, null, null, null, 1);
            }
            //世界冯雷盟全局祝福值
            else if (mSyncron_error == 16)
            {
                // Codes 16 and 17 show a toast and then pass the whole reply to the event page's
                // player top page.
                UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_wglc_1"));

                EventPage ep = (EventPage)cachedtagUITable[Tags.eventPage];
                ep.OnOpenPlayerTopPage(dt);
            }
            else if (mSyncron_error == 17)
            {
                UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_wglc_2"));

                EventPage ep = (EventPage)cachedtagUITable[Tags.eventPage];
                ep.OnOpenPlayerTopPage(dt);
            }
            else if (mSyncron_error == 18)
            {
                ISFSObject data = new SFSObject();
                data.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_2"));
                data.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_message_wglc_3"));
                SmallUI.Instance.PopUpTipBox(data, null, null, null, 1);
            }
            else if (mSyncron_error == 19)
            {
                ISFSObject data = new SFSObject();
                data.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_2"));
                data.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_message_wglc_4"));
                SmallUI.Instance.PopUpTipBox(data, null, null, null, 1);
            }
            else if (mSyncron_error == 30)
            {
                ISFSObject data = new SFSObject();
                data.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_2"));
                data.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_title_9"));
                SmallUI.Instance.PopUpTipBox(data, null, null, null, 1);
            }


            /////////////////////////////////////////////////////////////
            //战盟//
            else if (mSyncron_error == 20 || mSyncron_error == 21)
            {
                // Codes 20 and 21 close the current page, hide the faction fight panel and reopen
                // the social page.
                UIToast.Create(Helper.GetLocalizationValue("event_auction_1"));
                CloseCurrentPage();

                SocialPage socialpage = (SocialPage)cachedtagUITable[Tags.SocialPage];
                socialpage.factionPage.GetComponent<FactionPageUI>().mFaction_fight_g.gameObject.SetActive(false);

                BaseUI ui = OpenFunctionPage(Tags.SocialPage);
                ui.Initialize();
            }
            else if (mSyncron_error == 22)
            {
                // Codes 22 and 23 re-initialize the faction fight panel from the reply after the
                // toast.
                UIToast.Create(Helper.GetLocalizationValue("Tip_box_title_10"));

                SocialPage socialpage = (SocialPage)cachedtagUITable[Tags.SocialPage];
                socialpage.factionPage.GetComponent<FactionPageUI>().mFaction_fight_g.Initialize(dt);
            }
            else if (mSyncron_error == 23)
            {
                UIToast.Create(Helper.GetLocalizationValue("Tip_box_title_11"));

                SocialPage socialpage = (SocialPage)cachedtagUITable[Tags.SocialPage];
                socialpage.factionPage.GetComponent<FactionPageUI>().mFaction_fight_g.Initialize(dt);
            }
            //单据斗兽
            else if (mSyncron_error == 24)
            {
                UIToast.Create(Helper.GetLocalizationValue("dld_activity_no_ing"));
            }
            else if (mSyncron_error == 25)
            {
                UIToast.Create(Helper.GetLocalizationValue("dld_num_ceiling"));
            }
            else if (mSyncron_error == 28)
            {
                EventPage ep = (EventPage)cachedtagUITable[Tags.eventPage];
                ep.YjlsPage.BuyAtkNum();
            }
            else if (mSyncron_error == 35)
            {
                WorldBossPage wbp = (WorldBossPage)cachedtagUITable[Tags.WorldBossPage];
                wbp.BuyWorldBosstimes(null);
            }
            else if (mSyncron_error == 36)
            {
                ISFSObject data = new SFSObject();
                data.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_2"));
                data.PutUtfString("message", Helper.GetLocalizationValue("Tip_box_message_boss_sw"));
                SmallUI.Instance.PopUpTipBox(data, null, null, null, 1);
            }
            else if (mSyncron_error == 26)
            {
                // Code 26 prefers the server's own error_string and falls back to a localized
                // message.
                if (dt.ContainsKey("error_string"))
                {
                    UIToast.Create(dt.GetUtfString("error_string"));
                }
                else
                {
                    UIToast.Create(Helper.GetLocalizationValue("dld_silver_insufficient"));
                }
            }
            else if (mSyncron_error == 27)
            {
                UIToast.Create(Helper.GetLocalizationValue("dld_no_matching_rivals"));
            }
            else if (mType == BattleType.YjlsPve)
            {
                YjlsPage.UpdateErrorTime(dt);
            }

            else
            {
                // Any other unrecognized code shows the generic server error.
                NetworkManager.ServerError("Tip_box_title_6", "Tip_box_message_47");
            }
        }

        SmallUI.Instance.cannotClick.gameObject.SetActive(false);

    }

    /// <summary>
    /// 显示
    /// </summary>
    public void SetName()
    {
        // The attacker side always shows the local user's name; the defender side shows item_name
        // as set by OnFight or overridden by the reply.
        mTileAni.mAttackUI.PlayerName.text = GlobalData.userInfo.user_name;
        mTileAni.mDefendUI.PlayerName.text = item_name;
    }

    /// <summary>
    /// 复活操作
    /// </summary>
    public void OnRebirth(GameObject sender)
    {

        ISFSObject data = new SFSObject();

        data.PutInt("attack_type", (int)mType);
        data.PutUtfString("pve_uid", PveMainPage.GetPveKey(mPve));

        data.PutInt("resurrection_type", 1);
        NetworkManager.Instance.SendRequest(data, Comands.Battle, true, CallRebirth);
    }

    /// <summary>
    /// On success, this refreshes the user's resources, rotates the defenders past those already
    /// beaten, appends the new rounds and resumes playback through InitRebirth; on failure, it
    /// falls through to Failure.
    /// </summary>
    public void CallRebirth(ISFSObject dt)
    {
        int mSyncron_error = dt.GetInt("sync_error");
        Debug.Log("sync_error:" + mSyncron_error);
        mWakeOfDeath.gameObject.SetActive(false);
        if (mSyncron_error == 0)
        {
            IsReplay = false;
            InitRound();

            UserInfo info = null;
            // mData still holds the original battle reply here, so the user info is taken from
            // that reply; mData is replaced by the rebirth reply only further down.
            if (mData.ContainsKey("userinfo"))
            {
                ISFSObject userinfo = mData.GetSFSObject("userinfo");
                info = null;
                if (userinfo != null)
                {
                    info = new UserInfo(userinfo);
                    GlobalData.userInfo.wheat_count = info.wheat_count;
                    GlobalData.userInfo.shiqi_count = info.shiqi_count;
                    GlobalData.userInfo.gold_count = info.gold_count;
                    GlobalData.userInfo.silver_count = info.silver_count;

                    GlobalData.userInfo.ycls_attack_count = info.ycls_attack_count;

                    GlobalData.userInfo.expendamount = info.expendamount;
                }
            }


            // The VIP-dependent counters are copied only when the VIP level changed; the basic
            // resources above are always copied.
            if ((info != null) && (GlobalData.userInfo.vip_lv != info.vip_lv)
            )
            {
                GlobalData.userInfo.vip_lv = info.vip_lv;
                GlobalData.userInfo.experience_vip_lv = info.experience_vip_lv;
                GlobalData.userInfo.experience_vip_time = info.experience_vip_time;
                GlobalData.userInfo.special_item_1_count = info.special_item_1_count;
                GlobalData.userInfo.special_item_2_count = info.special_item_2_count;
                GlobalData.userInfo.special_item_3_count = info.special_item_3_count;
                GlobalData.userInfo.special_item_4_count = info.special_item_4_count;
                GlobalData.userInfo.special_item_5_count = info.special_item_5_count;
                GlobalData.userInfo.special_item_6_count = info.special_item_6_count;
                GlobalData.userInfo.special_item_7_count = info.special_item_7_count;
                GlobalData.userInfo.special_item_8_count = info.special_item_8_count;
                GlobalData.userInfo.special_item_9_count = info.special_item_9_count;
                GlobalData.userInfo.special_item_10_count = info.special_item_10_count;

                GlobalData.userInfo.free_fragment_is_get = info.free_fragment_is_get;
                GlobalData.userInfo.free_slotmachine_count = info.free_slotmachine_count;
                GlobalData.userInfo.free_recruit_is_get = info.free_recruit_is_get;
                GlobalData.userInfo.free_special_bag_is_get = info.free_special_bag_is_get;
                GlobalData.userInfo.free_revive_count = info.free_revive_count;
            }
            // The revive counter is incremented after the copy above, so it counts this rebirth
            // even when the copy overwrote the field.
            GlobalData.userInfo.free_revive_count += 1;
            Debug.Log("mTileAni.mDefendIndex" + mTileAni.mDefendIndex);
            // Drops are recounted from the rounds played so far, before the new rounds are
            // appended.
            UpdateShowInfo();

            mData = dt;
            mTileAni.mCamera.gameObject.SetActive(true);

            Debug.Log("FightFightFightFight:" + mSyncron_error);
            mBattleData.Result = dt.GetInt("Result");
            // DefendIndex is the number of defenders already beaten, and it drives the rotation
            // below.
            mTileAni.mDefendIndex = dt.GetInt("DefendIndex");
            List<BattleDps> BattleList = new List<BattleDps>();
            Helper.UpdateList<BattleDps>(dt, "BattleList", BattleList);
            Helper.UpdateList<HeroData>(dt, "Defend_List", mDefendList);

            // New rounds go after the existing ones, so mIndex carries on from where the lost
            // battle stopped.
            foreach (BattleDps battle in BattleList)
            {
                mBattleData.BattleList.Add(battle);
            }
            mDefendList = BattleData.GetHeroDataList(mBattleData.IntDefendList);
            int all = mDefendList.Count;
            Debug.Log("BattleList:" + BattleList.Count);
            for (int i = 0; i < mDefendList.Count; i++)
            {
                Debug.Log("InItHero:" + mDefendList[i].id);
            }
            // Moves each beaten defender to the back with fc 0; with defenders [A,B,C,D] and
            // DefendIndex 2, the list becomes [C,D,A,B] and C fights next.
            for (int i = 0; i < mTileAni.mDefendIndex; i++)
            {

                HeroData mtemp = mDefendList[0];
                mtemp.fc = 0;
                mDefendList.Remove(mtemp);
                mDefendList.Add(mtemp);
                Debug.Log(i + ":" + mtemp.id);
            }
            for (int i = 0; i < mDefendList.Count; i++)
            {
                Debug.Log("Hero:" + mDefendList[i].id);
            }
            // The defender now at the front gets the HP the server reports for it.
            mDefendList[0].fc = dt.GetInt("defend_potency_end");
            mTileAni.mDefendUI.SetHp(mDefendList[0].fc);
            Debug.Log(mDefendList[0].fc);
            StartCoroutine(InitRebirth());
            IsRebirth = false;
        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_28"));
            Failure();

        }
    }

    /// <summary>
    /// 跳过按钮
    /// </summary>
    /// <param name="obj"></param>
    void OnSkipn(GameObject obj)
    {
        if (mbtn.isEnabled)
        {
            StopAllCoroutines();
            InitRound();
            AttackAnimation.Init();
            mIndex = mBattleData.BattleList.Count;
            NextRound();
        }
        SetBtn(false);
    }
    /// <summary>
    /// False hides the damage container, the restrain UI and every child of the damage container;
    /// true shows the container and destroys all of its children one by one, looping on childCount
    /// because DestroyImmediate removes each child at once.
    /// </summary>
    void SetSkill(bool Isbool)
    {
        mTileAni.mDps.gameObject.SetActive(Isbool);
        if (!Isbool)
        {
            mTileAni.mRestrainUI.gameObject.SetActive(false);
            for (int i = 0; i < mTileAni.mDps.transform.childCount; i++)
            {
                mTileAni.mDps.transform.GetChild(i).gameObject.SetActive(false);
            }

        }
        else
        {
            while (mTileAni.mDps.transform.childCount > 0)
            {
                DestroyImmediate(mTileAni.mDps.transform.GetChild(0).gameObject);
            }
        }
    }

    /// <summary>
    /// Records the current round index for replays, gives the attacker back a full hero list,
    /// resets the attacker pointers and keeps the defender index set by CallRebirth, then resumes
    /// at once with NextRound without the intro slide.
    /// </summary>
    public IEnumerator InitRebirth()
    {
        SetBtn(true);
        ListRebirth.Add(mIndex);
        mAttackList = BattleData.GetHeroDataList(mBattleData.IntAttackList);
        mTileAni.mRDefendIndex = -1;
        mTileAni.mRAttackIndex = -1;
        mTileAni.mAttackIndex = 0;
        mTileAni.InitFightInfo(null, null, null);

        mTileAni.mAttackUI.mList = mAttackList;
        mTileAni.mDefendUI.mList = mDefendList;
        mTileAni.mAttackUI.UpdateSpriteList(true);
        mTileAni.mDefendUI.UpdateSpriteList(false);
        mControlFight.SetRound(mTileAni.mAttackUI);
        mControlFight.SetRound(mTileAni.mDefendUI);
        NextRound();
        mWakeOfDeath.gameObject.SetActive(false);
        yield return CommAnimation.WaitForFixedUpdate();
    }

    //初始化
    public IEnumerator Init()
    {

        Debug.Log("ssssssssssss");
        // The panels are placed off-screen so HeroListMove can slide them in.
        AHeroXinxi.transform.localPosition = new Vector3(0, -700, 0);
        FHeroXinxi.transform.localPosition = new Vector3(0, 700, 0);

        defendInfo.transform.localPosition = new Vector3(260, 0, 0);
        attackInfo.transform.localPosition = new Vector3(-260, 0, 0);
        SetBtn(true);

        mAttackList = BattleData.GetHeroDataList(mBattleData.IntAttackList);
        mDefendList = BattleData.GetHeroDataList(mBattleData.IntDefendList);

        // Boxes and silver are zeroed before the labels are drawn; label 1 shows the card count,
        // label 2 the box count and label 0 the silver.
        mBattleData.ListBox.Clear();
        mBattleData.mSilver = 0;

        m_label[1].text = mBattleData.ListCard.Count + "";
        m_label[2].text = mBattleData.ListBox.Count + "";
        m_label[0].text = mBattleData.mSilver + "";

        mTileAni.InitFightInfo(null, null, null);

        mTileAni.mAttackUI.mList = mAttackList;
        mTileAni.mDefendUI.mList = mDefendList;
        mTileAni.mAttackUI.UpdateSpriteList(true);
        mTileAni.mDefendUI.UpdateSpriteList(false);

        // Both "R" indices start at -1, the hero pointers at 0 and the animation round counter at
        // 1.
        mTileAni.mRAttackIndex = -1;
        mTileAni.mRDefendIndex = -1;
        mTileAni.mAttackIndex = 0;
        mTileAni.mDefendIndex = 0;

        mTileAni.mIndex = 1;

        //显示战斗回合
        mIndex = 0;
        mControlFight.SetRound(mTileAni.mAttackUI);
        mControlFight.SetRound(mTileAni.mDefendUI);

        // Waits one fixed update and then one second, and plays the panel slide-in before the
        // first round starts.
        yield return CommAnimation.WaitForFixedUpdate();

        yield return WaitForSeconds(1.0f);
        yield return StartCoroutine(HeroListMove());

        NextRound();
    }


    /// <summary>
    /// Shows the remaining and total hero counts for the given side; with 5 attackers and
    /// mAttackIndex 2, it shows "3" and "5". Nothing is updated when that side's list is null.
    /// </summary>
    public void SetRound(BoundUI d)
    {
        if (d.IsAttack)
        {
            if (mControlFight.mAttackList != null)
            {
                mTileAni.mAttackUI.HeroNum[0].text = (mControlFight.mAttackList.Count - mTileAni.mAttackIndex) + "";
                mTileAni.mAttackUI.HeroNum[1].text = mControlFight.mAttackList.Count + "";

            }
        }
        else
        {
            if (mControlFight.mDefendList != null)
            {
                mTileAni.mDefendUI.HeroNum[0].text = (mControlFight.mDefendList.Count - mTileAni.mDefendIndex) + "";
                mTileAni.mDefendUI.HeroNum[1].text = mControlFight.mDefendList.Count + "";
            }
        }
    }


    /// <summary>
    /// 展示主英雄属性
    /// </summary>
    /// <returns></returns>
    public IEnumerator HeroListMove()
    {
        StartCoroutine(VictoryNew.PlayPosition(FHeroXinxi.transform, new Vector2(FHeroXinxi.transform.localPosition.x, FHeroXinxi.transform.localPosition.y), new Vector2(0, InitY[1]), 0.2f));

        yield return StartCoroutine(VictoryNew.PlayPosition(AHeroXinxi.transform, new Vector2(AHeroXinxi.transform.localPosition.x, AHeroXinxi.transform.localPosition.y), new Vector2(0, InitY[0]), 0.2f));


        StartCoroutine(VictoryNew.PlayPosition(defendInfo.transform, new Vector2(defendInfo.transform.localPosition.x, defendInfo.transform.localPosition.y), new Vector2(0f, 0f), 0.2f));
        yield return StartCoroutine(VictoryNew.PlayPosition(attackInfo.transform, new Vector2(attackInfo.transform.localPosition.x, attackInfo.transform.localPosition.y), new Vector2(0, 0f), 0.2f));


        // Snaps the panels to their exact final positions after the tweens end.
        SetPosition();

    }

    /// <summary>
    /// 主角confronting
    /// </summary>
    public void SetPosition()
    {
        FHeroXinxi.transform.localPosition = new Vector3(0, InitY[1], FHeroXinxi.transform.localPosition.z);
        AHeroXinxi.transform.localPosition = new Vector3(0, InitY[0], AHeroXinxi.transform.localPosition.z);

        defendInfo.transform.localPosition = new Vector3(0, 0, defendInfo.transform.localPosition.z);
        attackInfo.transform.localPosition = new Vector3(0, 0, attackInfo.transform.localPosition.z);

    }

    /// <summary>
    /// Plays round mIndex or, when every round has been played, shows the outcome. This method does
    /// not advance mIndex.
    /// </summary>
    public void NextRound()
    {
        Debug.Log("mIndex" + mIndex + ",Count" + mBattleData.BattleList.Count);
        if (IsReplay)
        {
            // During a replay, reaching a round at which a rebirth happened restores the full
            // attacker list, as the original run did.
            int findindex = ListRebirth.FindIndex(p => p == mIndex);
            if (findindex != -1)
            {
                mAttackList = BattleData.GetHeroDataList(mBattleData.IntAttackList);
                for (int i = 0; i < mAttackList.Count; i++)
                {
                    Log("id:" + mAttackList[i].id);
                }
                mTileAni.mRAttackIndex = -1;
                mTileAni.mAttackIndex = 0;
                mTileAni.mAttackUI.mList = mAttackList;
                mTileAni.mAttackUI.UpdateSpriteList(true);
                mControlFight.SetRound(mTileAni.mAttackUI);
            }
        }

        if (mIndex >= mBattleData.BattleList.Count)
        {
            Is_BattleIng = false;
            SetPosition();
            SetBtn(false);
            // Clamps mIndex to the round count, since a skip may have set it to the count already.
            mIndex = mBattleData.BattleList.Count;
            Debug.Log("huihe" + mIndex + "mBattleData.BattleList.Count" + mBattleData.BattleList.Count);

            // A Result of 1 is a win; anything else is handled as a loss.
            if (mBattleData.Result == 1)
            {
                ExpendRes();
            }
            else
            {

                // A loss in a replay or in any non-Pve mode goes straight to the failure panel;
                // only a first-run Pve loss offers rebirth.
                if (IsReplay || mType != BattleType.Pve)
                {
                    Failure();
                }
                else
                {

                    Settlement();
                    mWakeOfDeath.gameObject.SetActive(true);

                    mWakeOfDeath.UpdateInfo(mPve, mBattleData.mSilver, mBattleData.ListItem.Count, mBattleData.ListItem);
                }
            }
            // Any run that reaches the end marks later runs as replays.
            IsReplay = true;
        }

        else
        {
            // Each round is played between the front hero of each list.
            StartCoroutine(mTileAni.FightAnimation(mBattleData.BattleList[mIndex], mAttackList[0], mDefendList[0]));
        }
    }

    /// <summary>
    /// Recounts drops from the rounds so far and refreshes the card, box and silver labels.
    /// </summary>
    private void UpdateShowInfo()
    {
        Settlement();

        m_label[1].text = mBattleData.ListCard.Count + "";
        m_label[2].text = mBattleData.ListBox.Count + "";
        m_label[0].text = mBattleData.mSilver + "";
    }

    /// <summary>
    /// Clears the lists first, so repeated calls never add duplicates; each round with a nonzero
    /// item_id adds a card when item_type is 0 and a box otherwise, and silver is summed. For
    /// example, rounds with silver 50, 0 and 30 give 80.
    /// </summary>
    public void Settlement()
    {
        mBattleData.ListBox.Clear();
        mBattleData.ListCard.Clear();

        mBattleData.mSilver = 0;
        //战斗结束掉落提示框
        foreach (BattleDps comm in mBattleData.BattleList)
        {
            if (comm.item_id != 0)
            {
                EnBattleReward mtemp = new EnBattleReward();
                if (comm.item_type == 0) //掉落道具
                {
                    mtemp.object_id = comm.item_id;
                    mtemp.object_type = comm.item_type;
                    mtemp.InitData();
                    mBattleData.ListCard.Add(mtemp);
                }
                else  //掉落道具
                {
                    mtemp.object_id = comm.item_id;
                    mtemp.object_type = comm.item_type;
                    mtemp.InitData();
                    mBattleData.ListBox.Add(mtemp);
                }
            }

            if (comm.silver_count != 0)
            {
                mBattleData.mSilver += comm.silver_count;
            }

        }
    }

    /// <summary>
    /// The clicked button's name is parsed as a number: 0 gives up and shows failure, 1 requests a
    /// rebirth, and any other number just closes the offer. A name that is not a number throws a
    /// FormatException.
    /// </summary>
    public void OnRebirthEnd(GameObject obj)
    {
        int num = int.Parse(obj.name);
        Log(num);
        if (num == 0)
        {
            mWakeOfDeath.gameObject.SetActive(false);
            Failure();
        }
        else if (num == 1)
        {
            OnRebirth(obj);
        }
        else
        {
            mWakeOfDeath.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// 战斗失败
    /// </summary>
    public void Failure()
    {
        mMissionFailNew.gameObject.SetActive(true);

        if (!IsRebirth)
        {
            Settlement();
            // Only Pve and Ycls pass their stage data to the end-of-battle summary; the other
            // modes pass a null PveInfo.
            if ((mType == BattleType.Pve) || (mType == BattleType.Ycls))
            {
                BattleEndData mEndData = new BattleEndData((int)mType, mData, mPve);
                mMissionFailNew.UpdateInfo(mEndData);
            }
            else
            {
                BattleEndData mEndData = new BattleEndData((int)mType, mData, (PveInfo)null);
                mMissionFailNew.UpdateInfo(mEndData);
            }

            EndRes();
        }
    }
    
    /// <summary>
    /// Shows the victory panel. A replay only replays the victory display, so settlement and
    /// EndRes, which update counters, run only on the first finish.
    /// </summary>
    private void ExpendRes()
    {
        BattleEndData mEndData = null;
        SetVictoryNew(true);
        if (IsReplay)
        {
            StartCoroutine(mVictoryNew.InitReplay(IsReplay));
        }
        else
        {
            Settlement();
            if (mType == BattleType.Pve)
            {
                mEndData = new BattleEndData((int)mType, mData, mPve);
            }
            else if (mType == BattleType.Ycls)
            {
                mEndData = new BattleEndData((int)mType, mData, mPve);
            }
            else
            if (mType == BattleType.WgPve || mType == BattleType.WgPvp)
            {
                mEndData = new BattleEndData((int)mType, mData, (PveInfo)null);
            }
            else if (mType == BattleType.Pvp)
            {
                Pvp mPvp = (Pvp)GlobalData.PvpList[((int)mType).ToString()];
                // this.mPvp is needed because the local mPvp declared just above hides the field.
                mEndData = new BattleEndData((int)mType, mData, this.mPvp);
            }
            else if (mType == BattleType.JfPvp)
            {
                Pvp mPvp = (Pvp)GlobalData.PvpList[((int)mType).ToString()];
                mEndData = new BattleEndData((int)mType, mData, (PveInfo)null);
            }

            else if (mType == BattleType.LdPvp)
            {
                Pvp mPvp = (Pvp)GlobalData.PvpList[((int)mType).ToString()];
                mEndData = new BattleEndData((int)mType, mData, (PveInfo)null);
            }

            else if (mType == BattleType.BzPvp)
            {
                mEndData = new BattleEndData((int)mType, mData, (PveInfo)null);
            }
            else
            {
                mEndData = new BattleEndData((int)mType, mData, (PveInfo)null);
            }

            EndRes();
            // EndRes runs before the victory panel coroutine starts, so the stage state and
            // counters are already updated when the panel fills in.
            StartCoroutine(mVictoryNew.UpdateInfo(mEndData, mBattleData.ListItem.Count, mBattleData.ListItem));
        }
    }

    /// <summary>
    /// For Pve, a win sets the stage state to 2 and the remaining attack count comes from the
    /// reply. For other modes, the Pvp entry is looked up by the enum's integer as a string (LdPvp
    /// uses "3"); when one exists, its shiqi cost is subtracted from the user and mPvp's
    /// attack_count goes up by one.
    /// </summary>
    private void EndRes()
    {
        if (mType == BattleType.Pve)
        {
            if (mBattleData.Result == 1)
            {
                mPve.user_pve.state = 2;
            }

            if (mData.ContainsKey("remain_attack_count"))
            {
                mPve.user_pve.remain_attack_count = mData.GetInt("remain_attack_count");
            }

        }
        else
        {
            Pvp mPvpTemp = (Pvp)GlobalData.PvpList[((int)mType).ToString()];
            if (mPvpTemp != null)
            {
                GlobalData.userInfo.shiqi_count -= mPvpTemp.shiqi_count;


                mPvp.attack_count = mPvp.attack_count + 1;
            }


        }
    }

    //初始化
    public void InitRound()
    {
        mTileAni.mAttackUI.mAnimator.SetTrigger("Stop");
        mTileAni.mDefendUI.mAnimator.SetTrigger("Stop");
        mTileAni.mAttackAnimation.mAnimator.Play("Normal");
        mTileAni.mAttackAnimation.mAnimator.enabled = false;
    }

    /// <summary>
    /// The clicked button's name picks the action: 0 replays, 1 opens the victory panel UI, 2 opens
    /// the lineup comparison, and 3 closes the battle.
    /// </summary>
    public void OnEnd(GameObject obj)
    {
        Log(obj.name);
        int num = int.Parse(obj.name);
        if (num == 0)
        {
            OnReplay(obj);
        }
        else if (num == 2)
        {
            mArrayCompare.gameObject.SetActive(true);
            mArrayCompare.Init();
        }
        else if (num == 1)
        {
            mVictoryNew.OpenUi();
        }
        else if (num == 3)
        {
            // Closing reads the user info from the last reply stored in mData.
            ISFSObject userinfo = mData.GetSFSObject("userinfo");
            UserInfo info = null;

            Is_BattleIng = false;
            InitRound();
            if (userinfo != null)
            {
                info = new UserInfo(userinfo);
                GlobalData.userInfo.wheat_count = info.wheat_count;
                GlobalData.userInfo.shiqi_count = info.shiqi_count;
                GlobalData.userInfo.gold_count = info.gold_count;
                GlobalData.userInfo.silver_count = info.silver_count;
                GlobalData.userInfo.ycls_attack_count = info.ycls_attack_count;

                GlobalData.userInfo.expendamount = info.expendamount;

                GlobalData.userInfo.sworn_attack_count = info.sworn_attack_count;

                // The VIP-dependent counters are copied only when the VIP level changed.
                if (GlobalData.userInfo.vip_lv != info.vip_lv)
                {
                    GlobalData.userInfo.vip_lv = info.vip_lv;
                    GlobalData.userInfo.experience_vip_lv = info.experience_vip_lv;
                    GlobalData.userInfo.experience_vip_time = info.experience_vip_time;
                    GlobalData.userInfo.special_item_1_count = info.special_item_1_count;
                    GlobalData.userInfo.special_item_2_count = info.special_item_2_count;
                    GlobalData.userInfo.special_item_3_count = info.special_item_3_count;
                    GlobalData.userInfo.special_item_4_count = info.special_item_4_count;
                    GlobalData.userInfo.special_item_5_count = info.special_item_5_count;
                    GlobalData.userInfo.special_item_6_count = info.special_item_6_count;
                    GlobalData.userInfo.special_item_7_count = info.special_item_7_count;
                    GlobalData.userInfo.special_item_8_count = info.special_item_8_count;
                    GlobalData.userInfo.special_item_9_count = info.special_item_9_count;
                    GlobalData.userInfo.special_item_10_count = info.special_item_10_count;

                    GlobalData.userInfo.free_fragment_is_get = info.free_fragment_is_get;
                    GlobalData.userInfo.free_slotmachine_count = info.free_slotmachine_count;
                    GlobalData.userInfo.free_recruit_is_get = info.free_recruit_is_get;
                    GlobalData.userInfo.free_special_bag_is_get = info.free_special_bag_is_get;
                    GlobalData.userInfo.free_revive_count = info.free_revive_count;
                }
            }

            // mExp is -1 when the reply has no user info, so that BattleClose leaves the stored
            // exp alone.
            if (info != null)
            {
                mExp = info.exp;
            }
            else
            {
                mExp = -1;
            }

            // Every mode closes through SetLevel with BattleClose as the callback; Pve also
            // advances tutorial 0, and the Pvp modes also show the Pvp functions UI.
            if (mType == BattleType.Pve)
            {
                SetLevel(m_NewUserLv, BattleClose);
                UIManager.Instance.userinfoUI.gameObject.SetActive(true);
                if (NewGuideMain.Instance.Complete_tutorial == 0)
                {
                    NewGuideMain.Instance.Complete_Step++;
                    NewGuideMain.Instance.GetComponent<PveGuide>().MainEvent();
                }
                Log("PvenewUserLv" + m_NewUserLv);
            }

            else if (mType == BattleType.JfPvp || mType == BattleType.LdPvp || mType == BattleType.Pvp)
            {
                SetLevel(m_NewUserLv, BattleClose);

                if (mType == BattleType.LdPvp && NewGuideMain.Instance.Complete_tutorial == 6)
                {
                    NewGuideMain.Instance.GetComponent<PlunderGuide>().NewStep(null);
                }

                UIManager.Instance.PvpFunctionsUI.gameObject.SetActive(true);
            }
            else
            {
                SetLevel(m_NewUserLv, BattleClose);
            }

        }
    }
    /// <summary>
    /// 回放
    /// </summary>
    /// <param name="obj"></param>
    public void OnReplay(GameObject obj)
    {
        mMissionFailNew.gameObject.SetActive(false);
        //跳转回放的时候
        SetVictoryNew(false);
        InitRound();
        StartCoroutine(Init());
    }


    /// <summary>
    /// Shows the victory panel when Isbool is true and hides it otherwise.
    /// </summary>
    public void SetVictoryNew(bool Isbool, bool Initbool = false)
    {
        if (Isbool)
        {
            mVictoryNew.gameObject.SetActive(true);

        }
        else
        {
            mVictoryNew.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 按钮是否可以被按下
    /// </summary>
    /// <param name="isbool"></param>
    public void SetBtn(bool isbool)
    {
        if (!IsReplay && mData != null && !IsSkip)
        {
            mbtn.isEnabled = false;
            mbtn.gameObject.SetActive(false);
        }
        else
        {
            mbtn.isEnabled = isbool;
            mbtn.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Delegates to CommAnimation.WaitForSeconds so coroutines here use its wait objects.
    /// </summary>
    public WaitForSeconds WaitForSeconds(float seconds)
    {
        return CommAnimation.WaitForSeconds(seconds);
    }

    /// <summary>
    /// 加载战胜界面头像
    /// </summary>
    public static void UpdateHead(Transform uigrid, int i, int id)
    {
        GameObject itemPrefab = Instantiate(Resources.Load("Battle/Prefabs/UI/WakeOfDeath/card_item")) as GameObject;
        itemPrefab.name = i + "";
        itemPrefab.transform.parent = uigrid;
        itemPrefab.transform.localPosition = new Vector3(142 * i, 0, 0);
        itemPrefab.transform.localScale = Vector3.one;
        itemPrefab.SetActive(true);

        CsvData mCsvData = (CsvData)(GlobalData.csvTable[id.ToString()]);
        UILabel mUILabel2 = itemPrefab.transform.Find("Label").GetComponent<UILabel>();
        mUILabel2.text = mCsvData.name;

        Helper.UpdateHero(itemPrefab.transform, mCsvData, 0, true);
    }

    /// <summary>
    /// Same as UpdateHead but fills an existing item and leaves its position alone; IsUpdateStar is
    /// passed on to Helper.UpdateHero.
    /// </summary>
    public static void UpdateHerd(Transform uigrid, GameObject item, int i, int id, bool IsUpdateStar = true)
    {
        item.name = i + "";
        item.transform.parent = uigrid;
        item.transform.localScale = Vector3.one;
        item.SetActive(true);

        CsvData mCsvData = (CsvData)(GlobalData.csvTable[id.ToString()]);
        UILabel mUILabel2 = item.transform.Find("Label").GetComponent<UILabel>();
        Debug.Log(mUILabel2);
        mUILabel2.text = mCsvData.name;

        Helper.UpdateHero(item.transform, mCsvData, 0, IsUpdateStar);
    }

    /// <summary>
    /// Fills an item from pveplot[i] and stores the whole list as the button's data; stars 1 to 5
    /// are shown when their number is at most the grade, so grade 3 shows star_1 to star_3.
    /// </summary>
    public void UpdateHerd(Transform uigrid, GameObject item, int i, List<PvePlot> pveplot)
    {
        item.name = i + "";
        item.transform.parent = uigrid;
        item.transform.localScale = Vector3.one;
        item.SetActive(true);

        UIButton mUIButton = item.gameObject.GetComponent<UIButton>();
        mUIButton.Data = pveplot;
        CsvData mCsvData = (CsvData)(GlobalData.csvTable[pveplot[i].pve_section_show_id.ToString()]);

        UILabel mUILabel2 = item.transform.Find("Label").GetComponent<UILabel>();
        mUILabel2.text = mCsvData.name;

        UISprite mUISprite = item.transform.Find("portrait").GetComponent<UISprite>();
        mUISprite.spriteName = mCsvData.portrait;

        UISprite mUISprite2 = item.transform.Find("five_element").GetComponent<UISprite>();
        mUISprite2.spriteName = "five_element_" + RestrainUI.RestrainType(mCsvData.five_element);
        for (int k = 1; k < 6; k++)
        {
            UISprite mStarSprite = item.transform.Find("stars/star_" + k).GetComponent<UISprite>();
            if (k <= mCsvData.grade)
            {
                mStarSprite.gameObject.SetActive(true);
            }
            else
            {
                mStarSprite.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows only the child matching pve_section_show_type (0 hero, 1 item, 2 equipment) and fills
    /// it from the matching table; a type outside 0 to 2 hides all three and fills none. Passing a
    /// null uigrid skips the renaming and reparenting.
    /// </summary>
    public void UpdateIcon(Transform uigrid, GameObject item, int i, List<PvePlot> pveplot)
    {
        if (uigrid != null)
        {
            item.name = i + "";
            item.transform.parent = uigrid;
            item.transform.localScale = Vector3.one;
            item.SetActive(true);
        }

        UIButton mUIButton = item.gameObject.GetComponent<UIButton>();
        mUIButton.Data = pveplot;
        int type = pveplot[i].pve_section_show_type;
        Transform[] mTransform = new Transform[3];
        mTransform[0] = item.transform.Find("Hero");
        mTransform[1] = item.transform.Find("Item");
        mTransform[2] = item.transform.Find("Equip");

        for (int j = 0; j < 3; j++)
        {
            if (j == type)
            {
                mTransform[j].gameObject.SetActive(true);
            }
            else
            {
                mTransform[j].gameObject.SetActive(false);
            }
        }
        if (type == 0)
        {
            CsvData mCsvData = (CsvData)(GlobalData.csvTable[pveplot[i].pve_section_show_id.ToString()]);
            Helper.UpdateHero(mTransform[0], mCsvData, 0, true);
        }
        else if (type == 1)
        {
            Item mItem = (Item)(GlobalData.ItemList[pveplot[i].pve_section_show_id.ToString()]);
            Helper.UpdateItem(mTransform[1], mItem, 0);
        }
        else if (type == 2)
        {
            Equipment mItem = (Equipment)(GlobalData.equipmentList[pveplot[i].pve_section_show_id.ToString()]);
            Helper.UpdateEquip(mTransform[2], mItem, true, 0);
        }

    }


    /// <summary>
    /// 设置按钮可用状态与颜色
    /// </summary>
    /// <param name="item">物体</param>
    /// <param name="Isbool">是否点击</param>
    public void SetColor(GameObject item, bool Isbool)
    {
        Component[] components = item.GetComponentsInChildren(typeof(UIWidget), true);
        foreach (UIWidget mUIWidget in components)
        {
            if (NGUITools.GetActive(mUIWidget.gameObject))
            {
                if (Isbool)
                {
                    UIButton mUIButton = item.gameObject.GetComponent<UIButton>();
                    mUIButton.isEnabled = true;

                    if (mUIWidget.gameObject.name != "name")
                    {
                        mUIWidget.color = new Color(1f, 1f, 1f, 1);
                    }
                    else
                    {
                        mUIWidget.color = new Color(0.88f, 0.85f, 0.57f, 1);
                    }

                }
                else
                {
                    UIButton mUIButton = item.gameObject.GetComponent<UIButton>();
                    mUIButton.isEnabled = false;
                    if (mUIWidget.gameObject.name != "name")
                    {
                        mUIWidget.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                    }
                    else
                    {
                        mUIWidget.color = new Color(1f, 1f, 1f, 0.5f);
                    }
                }

            }

        }
    }
    /// <summary>
    /// 提升等级
    /// </summary>
    /// <param name="_level"></param>
    public void SetLevel(int _level, LevelUpPage.VoidDeleage del = null)
    {
        UserInfo mUserInfo = GlobalData.userInfo;
        if (mUserInfo.level >= _level)
        {
            if (del != null)
            {
                BattleClose();
            }
            return;
        }
        Level CLevel = (Level)GlobalData.LevelList[mUserInfo.level.ToString()];
        // Caps the target level; for example, at level 10 with _level 12 and max_level 11, the
        // result is 11.
        int level = (_level) > (CLevel.max_level) ? (CLevel.max_level) : (_level);

        Level NLevel = (Level)GlobalData.LevelList[level.ToString()];

        // Subtracts the require_exp of each level from the target down to one above the current
        // level; going from 10 to 12 subtracts the values of levels 12 and 11.
        for (int i = level; i > mUserInfo.level; i--)
        {
            Level mlevel = (Level)GlobalData.LevelList[i.ToString()];
            Log("exp" + mUserInfo.exp + "Data.require_exp" + mlevel.require_exp);
            mUserInfo.exp = mUserInfo.exp - mlevel.require_exp;
        }

        // UpLevel runs before level is written to the user, so the level-up page receives the old
        // level as its starting point.
        if (level > GlobalData.userInfo.level)
        {
            UpLevel(level, del);
        }
        else
        {
            // This branch is reached when the cap keeps the level at or below the current one, for
            // example when max_level equals the current level.
            if (del != null)
            {
                BattleClose();
            }
        }

        Log(level);
        // Wheat and shiqi are raised to the new level's maximum but never lowered.
        if (mUserInfo.wheat_count < NLevel.max_wheat_count)
        {
            mUserInfo.wheat_count = NLevel.max_wheat_count;
        }
        if (mUserInfo.shiqi_count < NLevel.max_shiqi_count)
        {
            mUserInfo.shiqi_count = NLevel.max_shiqi_count;
        }
        mUserInfo.level = level;

    }

    /// <summary>
    /// Opens the level-up page with the current and new level; the page is given del, which
    /// BattleClose passes as the close callback.
    /// </summary>
    public void UpLevel(int newlevel, LevelUpPage.VoidDeleage del = null)
    {
        UIManager.Instance.levelUpPage.gameObject.SetActive(true);
        UIManager.Instance.levelUpPage.Initialize(GlobalData.userInfo.level, newlevel, del);
    }

    /// <summary>
    /// 关闭战斗界面
    /// </summary>
    private void BattleClose()
    {
        if (mExp != -1)
        {
            GlobalData.userInfo.exp = mExp;
        }
        StstemAudio.SetMusic(StstemAudio.Music.main);
        mVictoryNew.mVictory_Fanpai.gameObject.SetActive(false);
        mTileAni.mCamera.gameObject.SetActive(false);
        mMissionFailNew.gameObject.SetActive(false);
        mVictoryNew.gameObject.SetActive(false);
        UIManager.Instance.functionsUI.gameObject.SetActive(true);
        Debug.Log("【TagS】:" + m_Tag);
        Debug.Log("【Tag】:" + GetLastPageTag());
        if (mType == BattleType.Ycls)
        {
            OpenPage(m_Tag, false);
        }
        else
        {
            OpenPreviousPage(true);
        }
        AttackAnimation.Init();
        InitSkill(false);
        Debug.Log("【OnBattleCloseEnd[1]】");
        // The caller's callback gets the battle Result, and it is cleared so it fires only once
        // per battle.
        if (mDel != null)
        {
            mDel(mBattleData.Result);
            mDel = null;
        }
        // Clearing mData makes SetBtn treat the next state as "no server battle" until a new reply
        // arrives.
        mData = null;
        Debug.Log("【OnBattleCloseEnd[2]】");
    }

    public delegate void VoidDelegate(object go);

    /// <summary>
    /// Returns null and plays nothing when sound effects are switched off. Otherwise the first call
    /// with a null source adds an AudioSource to parent with the clip loaded from path. Later calls
    /// that pass that source back just replay it and ignore path, so callers must keep the returned
    /// source.
    /// </summary>
    public static AudioSource PlaySound(AudioSource Audio, Transform parent, string path)
    {
        if (StstemAudio.GetSoundEffectSwitch() == 0)
        {
            return null;
        }
        if (Audio == null)
        {
            Audio = parent.gameObject.AddComponent<AudioSource>();
            Audio.clip = (AudioClip)Resources.Load(path);
            Audio.playOnAwake = false;
            Audio.dopplerLevel = 0;
            Audio.panLevel = 0;
            Audio.rolloffMode = AudioRolloffMode.Linear;
        }
        Audio.Play();

        return Audio;
    }
}
