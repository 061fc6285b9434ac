/*
 * Runs a tabbed event screen whose sub-pages are prefabs created on first use under one centre
 * node: item reels, a hero auction with a vote, a twelve-box turnplate, a worship ranking with
 * fights, delegated pages and a drinking contest. Each tab handler shows its page, caches child
 * transforms and sends a NetworkManager request. The callback updates GlobalData and labels, and
 * for the reels and turnplate it raises flags that Update polls each frame. Reel state sits in
 * arrays indexed 0 to 2, and the turnplate phases share starttime. Awake must run first, and each
 * callback needs the transforms its tab handler cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;

public class EventPage : BaseUI
{
    /// <summary>
    /// Lowest local y a reel item may reach before it wraps to the top of the strip. Ten items
    /// spaced 105 apart make a 1050-unit loop, so the wrap subtracts 10 * -105, which adds 1050: an
    /// item at -106 moves to 944.
    /// </summary>
    private const float bottomYpos = -105f;
    /// <summary>
    /// Y at which a result item is parked when its reel stops. It is also the row spacing used to
    /// lay the strip out again afterwards, so row k sits at k * 105.
    /// </summary>
    private const float centerYpos = 105f;
    /// <summary>
    /// Marker height. Once the result item passes within one frame's step of y 900 during the fast
    /// spin, the reel starts counting distance toward its switch to the slow phase.
    /// </summary>
    private const float slowDownYpos = 900f;
    /// <summary>
    /// Parent of every lazily created sub-page. It is found in Awake, so no page property may be
    /// read before Awake has run.
    /// </summary>
    private Transform mCentre;
    public Transform mbox;
    /// <summary>
    /// Tab buttons. OnEnable binds indexes 0 to 4, so the array needs at least five entries.
    /// </summary>
    public UITabBtn[] mBtnList;
    /// <summary>
    /// Tab currently pressed. Tab handlers return at once when it already equals their own button,
    /// so clicking the open tab does not reload it.
    /// </summary>
    public UITabBtn mBtn;
    //! 拍卖UI
    private UILabel user_name;
    private UILabel maxgold;
    private UILabel mygold;
    private UILabel endtime;
    private UILabel hero_name;
    private UILabel hero_name_1;
    private UILabel BasePrice;
    private UILabel votehero_name;

    private Transform portrait;
    private Transform five_element_back;
    private Transform endtimetxt;
    private Transform gold_10;
    private Transform gold_100;
    private Transform gold_500;
    private Transform voteBtn;
    private Transform setVoteBtn;
    private Transform backVoteBtn;
    /// <summary>
    /// Hero picked on the vote page; its name_key is what OnSetVotePage sends.
    /// </summary>
    private CsvData voteheroDate = new CsvData();
    //! 投票UI
    private Transform votePage;
    private Transform votehero;
    private Transform voteherocard;
    //! 转盘UI
    private Transform Itemturntable;
    private UITabBtnControl mUITabBtnControl;
    /// <summary>
    /// Set when the server reports a running auction and cleared on sync_error 2. Bids are only
    /// sent while it is true, and Updatetime uses it to choose the text shown once the end time has
    /// passed.
    /// </summary>
    private bool isauction;
    /// <summary>
    /// Auction end time, compared against Helper.GetCurrentTime, so it is in the same units.
    /// </summary>
    private int end;
    /// <summary>
    /// Turnplate box indexes (0 to 11) already drawn, read from item_1 to item_times of the server
    /// object.
    /// </summary>
    private List<int> itemList = new List<int>();
    /// <summary>
    /// Per-box reward ids, types and amounts for the twelve turnplate boxes, copied in order from
    /// the Birth record.
    /// </summary>
    private List<int> itemidList = new List<int>();
    private List<int> typeList = new List<int>();
    private List<int> numList = new List<int>();
    /// <summary>
    /// Bid increment of the last auction request. Auctionback deducts this same value, so it must
    /// not change between request and reply.
    /// </summary>
    private int num;
    /// <summary>
    /// Shared counter for the turnplate animation. StartBirth and StartEndBirth move it by b_time
    /// per frame, EndBirth raises it by 1 and UpdateGetBirth lowers it by 1.
    /// </summary>
    private int starttime = 100;
    /// <summary>
    /// Step per frame for the blinking phase of the turnplate.
    /// </summary>
    private int b_time = 10;
    /// <summary>
    /// Completed on/off blinks; after the fourth, StartEndBirth hands over to EndBirth.
    /// </summary>
    private int b_cycle;
    /// <summary>
    /// Box index the turnplate must stop on. It is taken from the draw reply and remapped by
    /// Birthback when it is above 11.
    /// </summary>
    private int result;
    /// <summary>
    /// Draws already made, from the server's birth object. This count sets the reset price and
    /// decides whether the special item-26 box is shown.
    /// </summary>
    private int birthtimes;
    /// <summary>
    /// Free draws left. While it is above 0 the draw price label reads 0 and Birthback does not
    /// charge gold.
    /// </summary>
    private int freetimes;
    //------------------------转盘-----
    private List<int> itemList1 = new List<int>();
    private List<int> itemList2 = new List<int>();
    private List<int> itemList3 = new List<int>();
    /// <summary>
    /// Amounts per reel in the same order. ResultPage and HandleSlotmachine multiply them for
    /// doubled or tripled rewards.
    /// </summary>
    private List<int> numList1 = new List<int>();
    private List<int> numList2 = new List<int>();
    private List<int> numList3 = new List<int>();
    /// <summary>
    /// Reel containers, each with children named "1" to "10"; filled in OnAction3.
    /// </summary>
    private Transform[] uigrid = new Transform[3];
    /// <summary>
    /// SlotMachine records for reels 0, 1 and 2, read from keys "1", "2" and "3".
    /// </summary>
    private List<SlotMachine> smList = new List<SlotMachine>();
    /// <summary>
    /// Kind value passed to VictoryNew.SetItemInfo for reward cards.
    /// </summary>
    private int showType = 1;//道具 
    /// <summary>
    /// Reward text built in HandleSlotmachine and shown by ResultPage once the reels stop.
    /// </summary>
    private string labelstr = string.Empty;
    /// <summary>
    /// Zero-based index of the item each reel must stop on, as sent by the server.
    /// </summary>
    private int[] resultIndex = new int[3];
    /// <summary>
    /// Reward payload per reel, replaced by the server objects on each spin.
    /// </summary>
    private ISFSObject[] obj = new ISFSObject[] { SFSObject.NewInstance(), SFSObject.NewInstance(), SFSObject.NewInstance() };
    /// <summary>
    /// Per reel, true while the fast-spin phase runs.
    /// </summary>
    private bool[] startMove = new bool[3] { false, false, false };
    /// <summary>
    /// Per reel, true while the slow-down phase runs.
    /// </summary>
    private bool[] startSlowMove = new bool[3] { false, false, false };
    /// <summary>
    /// Per-reel one-shot guard. In the fast phase it stops distance counting from restarting; in
    /// the slow phase it marks the first frame, when targets are computed. Both phases set it back
    /// to true on exit.
    /// </summary>
    private bool[] isFirst = new bool[3] { true, true, true };
    /// <summary>
    /// Fast reel speed in local units per second; it is public, so it can be set on the component.
    /// </summary>
    public float speed = 10f;
    /// <summary>
    /// Speed the slow phase eases toward.
    /// </summary>
    public float slowSpeed = 5f;
    /// <summary>
    /// Lerp factor per second used when easing c_speed from speed to slowSpeed.
    /// </summary>
    public float slowDownSpeed = 50f;
    /// <summary>
    /// Slow-phase target positions for reel 0. They are kept across frames because they are set on
    /// the first slow frame.
    /// </summary>
    private Vector3[] targetPoses0 = new Vector3[10];
    private Vector3[] targetPoses1 = new Vector3[10];
    private Vector3[] targetPoses2 = new Vector3[10];
    /// <summary>
    /// Distance run by a reel since its result item passed the marker; it resets every 2100 units.
    /// </summary>
    private float[] moveDistance = new float[3] { 0f, 0f, 0f };
    private bool[] startCountDistance = new bool[3] { false, false, false };
    /// <summary>
    /// Loops counted after the marker; one is enough to end the fast phase.
    /// </summary>
    private int[] cycle = new int[3] { 0, 0, 0 };
    /// <summary>
    /// Current speed of each reel. It equals speed during the fast phase, then eases down.
    /// </summary>
    private float[] c_speed = new float[3] { 0f, 0f, 0f };
    /// <summary>
    /// True for a spin of all three reels (button Data 0) and false for a single reel.
    /// </summary>
    private bool iscrazy = false;
    /// <summary>
    /// Data of the pressed reel button: 0 for all reels, 1 to 3 for one reel. The reel index is
    /// smid - 1.
    /// </summary>
    private int smid;
    private Transform Button;
    private Transform Button1;
    private Transform Button2;
    private Transform Button3;
    private Transform InfoButton;
    private Transform showUI;
    private Transform GameInfo;
    private Transform showUI1;
    /// <summary>
    /// Item id shown on the single-spin result card; showNum is its amount.
    /// </summary>
    private int showId;
    private int showNum;
    /// <summary>
    /// Set from the server for an all-reel spin. isdouble multiplies the shown amounts, and isevent
    /// selects 3 instead of 2.
    /// </summary>
    private bool isdouble;
    private bool isevent;
    private Transform lab1;
    //------------------------转盘end-----

    //--------封妖菜单
    private Transform WorshipPage;
    private Transform Button_player;
    private Transform Button_envoy;
    private Transform Button_award;
    private Transform Button_refresh;


    private UILabel Label_tittle;
    private UILabel Label_activity;
    private UILabel Label_silver;
    private UILabel Label_time;
    private UILabel Label_retime;
    private UILabel Label_mysilver;
    private UILabel Label_end_title;


    //--------最高首页
    private Transform playtop;

    //--------排行榜

    private UILabel Label_mysilver2;
    private UILabel Label_mytop;
    private Transform playerlist;

    //--------排行领奖
    private UILabel Label_mytop2;
    private UILabel Label_next;
    private UILabel Lable_hum_num;
    private Transform playerendtop;
    /// <summary>
    /// Return times of the three top players on worship section "1", computed as begintime + 1800.
    /// </summary>
    private int[] worshipendtime = new int[3];
    /// <summary>
    /// Raw begintime of up to five players on section "2"; Updatetime adds the 1800 itself.
    /// </summary>
    private int[] playerlistendtime = new int[5];
    /// <summary>
    /// Envoy return time for the section "1" countdown; last_moment is the activity end time shown
    /// after it passes.
    /// </summary>
    private int envoytime;
    private int last_moment;
    /// <summary>
    /// Player's own return time; 0 means the player has not fought.
    /// </summary>
    private int mytime;
    /// <summary>
    /// Attacks already made, compared with the envoy's free attack count before a PvE fight.
    /// </summary>
    private int mAtktimes;
    /// <summary>
    /// Envoy record for the current type and level, looked up with the key "type_lv".
    /// </summary>
    private Envoy envoy = new Envoy();
    //变身动画
    private Transform Birthbox;
    //! 外传拍卖
    private Transform Sale;
    //! 英雄试炼
    private YclsPage ycls;
    //! 英烈传
    private YjlsPage yjls;
    //! 世界BOSS
    private WorldBossPage boss;
    /// <summary>
    /// Turnplate buttons and price labels, cached by OnAction2 and written by HandleBirth and
    /// updateBirth.
    /// </summary>
    private Transform BirthButton;
    private Transform ResetBirthButton;
    private Transform birthgold;
    private Transform resetbirthgold;
    private Transform birthnum;
    private Transform birthtext;
    private Transform resetbirthnum;
    private Transform resetbirthtext;
    /// <summary>
    /// Turnplate phases polled by Update: blink on, blink off, sweep to result, hold then reload.
    /// The phase methods switch between them so that one is active at a time.
    /// </summary>
    private bool starton;
    private bool startoff;
    private bool startend;
    private bool updatebirth;

    //! 斗酒大赛
    private Transform DouJiuPage;


    /// <summary>
    /// Loads the worship prefab on first access and parents it under mCentre; later reads return
    /// the same instance. Code that only needs to know whether the page exists checks WorshipPage
    /// instead, because reading this property creates it.
    /// </summary>
    public Transform worshipPage
    {
        get
        {
            if (WorshipPage == null)
            {
                GameObject go = Instantiate(Resources.Load("Prefabs/New Folder/worship")) as GameObject;
                WorshipPage = go.transform;
                SetTransform(WorshipPage);
            }
            return WorshipPage;
        }
    }

    /// <summary>
    /// Same lazy pattern for the drinking contest prefab. UpdateDoujiuUI tests DouJiuPage, so its
    /// per-frame call never creates the page.
    /// </summary>
    public Transform douJiuPage
    {
        get
        {
            if (DouJiuPage == null)
            {
                GameObject go = Instantiate(Resources.Load("Prefabs/New Folder/duel_wine")) as GameObject;
                DouJiuPage = go.transform;
                SetTransform(DouJiuPage);
            }
            return DouJiuPage;
        }
    }

    /// <summary>
    /// Same lazy pattern for the turnplate prefab used by OnAction2 and by the birth animation
    /// methods.
    /// </summary>
    public Transform birthbox
    {
        get
        {
            if (Birthbox == null)
            {
                GameObject go = Instantiate(Resources.Load("Prefabs/New Folder/birthbox")) as GameObject;
                Birthbox = go.transform;
                SetTransform(Birthbox);
            }
            return Birthbox;
        }
    }

    /// <summary>
    /// Same lazy pattern for the reel prefab. OnAction3 reads it first, so all reel fields are
    /// cached from this instance.
    /// </summary>
    public Transform itemturntable
    {
        get
        {
            if (Itemturntable == null)
            {
                GameObject go = Instantiate(Resources.Load("Prefabs/New Folder/itemturntable")) as GameObject;
                Itemturntable = go.transform;
                SetTransform(Itemturntable);
            }
            return Itemturntable;
        }
    }

    /// <summary>
    /// Same lazy pattern for the auction prefab. Updatetime reads this property, so a countdown
    /// refresh creates the auction page if it does not exist yet.
    /// </summary>
    public Transform sale
    {
        get
        {
            if (Sale == null)
            {
                GameObject go = Instantiate(Resources.Load("Prefabs/New Folder/sale")) as GameObject;
                Sale = go.transform;
                SetTransform(Sale);
            }
            return Sale;
        }
    }
    /// <summary>
    /// Same lazy pattern, but keeps the YclsPage component of the instance instead of its
    /// transform.
    /// </summary>
    public YclsPage yclsPage
    {
        get
        {
            if (ycls == null)
            {
                GameObject go = Instantiate(Resources.Load("Prefabs/New Folder/ycls")) as GameObject;
                ycls = go.GetComponent<YclsPage>();
                SetTransform(ycls.transform);
            }
            return ycls;
        }
    }

    /// <summary>
    /// Same lazy pattern, keeping the YjlsPage component.
    /// </summary>
    public YjlsPage YjlsPage
    {
        get
        {
            if (yjls == null)
            {
                GameObject go = Instantiate(Resources.Load("Prefabs/New Folder/YjlsPage")) as GameObject;
                yjls = go.GetComponent<YjlsPage>();
                SetTransform(yjls.transform);
            }
            return yjls;
        }
    }

    /// <summary>
    /// Same lazy pattern, keeping the WorldBossPage component.
    /// </summary>
    public WorldBossPage BossPage
    {
        get
        {
            if (boss == null)
            {
                GameObject go = Instantiate(Resources.Load("Prefabs/New Folder/WorldBossPage")) as GameObject;
                boss = go.GetComponent<WorldBossPage>();
                SetTransform(boss.transform);
            }
            return boss;
        }
    }

    /// <summary>
    /// Puts a new sub-page under mCentre with unit scale and zero local position, so it shows at
    /// the centre whatever transform the prefab was saved with.
    /// </summary>
    private void SetTransform(Transform t)
    {
        t.parent = mCentre;
        t.localScale = Vector3.one;
        t.localPosition = Vector3.zero;
        Debug.Log(t.name);
    }

    /// <summary>
    /// Finds "Centre", its "boxs" child and the tab control. The lazy page properties depend on the
    /// mCentre found here.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mCentre = this.transform.Find("Centre");
        mbox = mCentre.Find("boxs");
        mUITabBtnControl = this.transform.GetComponent<UITabBtnControl>();
    }

    /// <summary>
    /// Binds the five tab buttons on every enable. Assigning onClick replaces any earlier handler,
    /// so repeated enables do not stack calls.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        base.Initialize();




        // Index 0 opens the reels, 1 the auction, 2 and 3 the delegated pages, and 4 the drinking
        // contest.
        UIEventListener.Get(mBtnList[0].gameObject).onClick = OnAction3;
        UIEventListener.Get(mBtnList[1].gameObject).onClick = OnAction1;
        UIEventListener.Get(mBtnList[2].gameObject).onClick = OnYclsAction;
        UIEventListener.Get(mBtnList[3].gameObject).onClick = OnYjlsAction;
        //! 斗酒大赛
        UIEventListener.Get(mBtnList[4].gameObject).onClick = OnDoujiuAction;

    }

    /// <summary>
    /// Stops countdown refreshing while the page is hidden. Updatetime sets isRefresh again the
    /// next time it finds a running countdown.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        isRefresh = false;
    }

    /// <summary>
    /// Per-frame driver. Each reel is advanced by whichever of its two phases is on, then the
    /// turnplate phase flags are checked, then the drinking contest button state is refreshed.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (startMove[0])
        {
            StartQuickMove(0);
        }
        if (startSlowMove[0])
        {
            StartSlowDownSpeed(0);
        }
        if (startMove[1])
        {
            StartQuickMove(1);
        }
        if (startSlowMove[1])
        {
            StartSlowDownSpeed(1);
        }
        if (startMove[2])
        {
            StartQuickMove(2);
        }
        if (startSlowMove[2])
        {
            StartSlowDownSpeed(2);
        }
        // The checks run in phase order, so when one phase hands over to a later one, the later
        // phase also runs in the same frame.
        if (starton)
        {
            StartBirth();
        }
        if (startoff)
        {
            StartEndBirth();
        }
        if (startend)
        {
            EndBirth();
        }
        if (updatebirth)
        {
            UpdateGetBirth();
        }

        UpdateDoujiuUI();
    }

    /// <summary>
    /// Blink-on half: lowers starttime by b_time each frame. From 100 with a step of 10 it passes
    /// 90, ..., 0 and ends at -10 on the eleventh frame. At that point all twelve halos are lit and
    /// the off half starts.
    /// </summary>
    private void StartBirth()
    {
        starttime -= b_time;
        if (starttime < 0)
        {
            for (int i = 0; i < 12; i++)
            {
                Transform t = birthbox.transform.Find("turnplate/boxs/box_" + (i + 1));
                t.transform.Find("halo").gameObject.SetActive(true);
            }
            starton = false;
            startoff = true;
        }
    }

    /// <summary>
    /// Blink-off half: counts starttime back up. From -10 it needs twelve frames to exceed 100,
    /// ending at 110. Then the halos go out, one blink is counted and the on half resumes.
    /// </summary>
    private void StartEndBirth()
    {
        starttime += b_time;
        if (starttime > 100)
        {
            for (int i = 0; i < 12; i++)
            {
                Transform t = birthbox.transform.Find("turnplate/boxs/box_" + (i + 1));
                t.transform.Find("halo").gameObject.SetActive(false);
            }
            starton = true;
            startoff = false;
            b_cycle += 1;
        }
        // After the fourth blink the count is reset and the sweep begins from starttime 0. This
        // overrides the starton that was set just above in the same call.
        if (b_cycle > 3)
        {
            b_cycle = 0;
            starton = false;
            startoff = false;
            startend = true;
            starttime = 0;
        }
    }

    /// <summary>
    /// Sweeps the halo toward the result box, one box lit at a time. Up to starttime 120 the halo
    /// moves every 5 frames to box starttime/5 mod 12, which is two full laps. After that it moves
    /// every 10 frames, and the sweep stops once starttime/10 mod 12 equals result.
    /// </summary>
    private void EndBirth()
    {
        if (starttime > 120)
        {
            int s = starttime / 10;
            if (starttime % 10 == 0)
            {
                showhalo(s % 12);
            }
            Debug.Log("result=" + result);
            // Checked on every frame above 120, not just on multiples of 10, so result must be 0
            // to 11 or the sweep never ends. Example: result 3 gives 130 -> box 1, 140 -> box 2,
            // then 150 -> box 3 and a stop, leaving starttime at 151.
            if (s % 12 == result)
            {
                starton = false;
                startoff = false;
                startend = false;
                updatebirth = true;
            }
        }
        else
        {
            if (starttime % 5 == 0)
            {
                int s = starttime / 5;
                showhalo(s % 12);
            }
        }
        starttime += 1;
    }

    /// <summary>
    /// Holds the final halo while starttime falls back to 100, which takes 51 frames in the
    /// result-3 example. It then clears every phase flag and asks for fresh turnplate state;
    /// HandleBirth redraws the boxes and binds the draw buttons again.
    /// </summary>
    private void UpdateGetBirth()
    {
        starttime -= 1;
        if (starttime <= 100)
        {
            starton = false;
            startoff = false;
            startend = false;
            updatebirth = false;
            starttime = 0;
            ISFSObject dt = SFSObject.NewInstance();
            NetworkManager.Instance.SendRequest(dt, Comands.get_birth, true, HandleBirth);
        }
    }
    /// <summary>
    /// Lights box i+1 and turns off box i, the one lit on the previous step; for i 0 the previous
    /// box is box_12. Children are named box_1 to box_12, so index i maps to "box_" + (i+1).
    /// </summary>
    private void showhalo(int i)
    {
        if (i == 0)
        {
            birthbox.transform.Find("turnplate/boxs/box_1/halo").gameObject.SetActive(true);
            birthbox.transform.Find("turnplate/boxs/box_12/halo").gameObject.SetActive(false);
        }
        else
        {
            birthbox.transform.Find("turnplate/boxs/box_" + (i + 1) + "/halo").gameObject.SetActive(true);
            birthbox.transform.Find("turnplate/boxs/box_" + i + "/halo").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fast phase for reel n. All ten items move down by speed * deltaTime and wrap past
    /// bottomYpos, so the strip loops. When the result item first comes within one step of
    /// slowDownYpos, distance counting starts. After 2100 units, twice the 1050 loop, the reel
    /// hands over to the slow phase.
    /// </summary>
    private void StartQuickMove(int n)
    {
        c_speed[n] = speed;
        for (int i = 0; i < 10; i++)
        {
            Transform o = uigrid[n].transform.Find(i + 1 + "");
            o.localPosition = new Vector3(0, o.localPosition.y - speed * Time.deltaTime, 0);
            if (o.localPosition.y <= bottomYpos)
            {
                o.localPosition = new Vector3(0, o.localPosition.y - (bottomYpos * 10), 0);
            }
        }
        Debug.Log("resultIndex=" + resultIndex[n]);
        // The one-step tolerance catches the crossing even though positions jump by a whole
        // frame's step. isFirst keeps the count from restarting on later passes.
        if (Mathf.Abs(uigrid[n].transform.Find((resultIndex[n] + 1) + "").localPosition.y - slowDownYpos) < speed * Time.deltaTime && isFirst[n])
        {
            isFirst[n] = false;
            startCountDistance[n] = true;
        }
        if (startCountDistance[n])
        {
            moveDistance[n] += speed * Time.deltaTime;
            // -bottomYpos * 20 is 2100, two trips round the strip, so the slow phase always starts
            // the same distance after the marker.
            if (moveDistance[n] >= (-bottomYpos * 20))
            {
                moveDistance[n] = 0;
                cycle[n] += 1;
            }
        }
        // Resets the guard and counters, so the next spin of this reel starts clean.
        if (cycle[n] >= 1)
        {
            cycle[n] = 0;
            isFirst[n] = true;
            startCountDistance[n] = false;
            startMove[n] = false;
            startSlowMove[n] = true;
        }
    }

    /// <summary>
    /// Slow phase for reel n. The speed eases toward slowSpeed. The reel keeps scrolling with wrap
    /// until the result item is within one step of its target, then every item is lerped toward a
    /// recomputed target. The reel stops once the result item matches its target.
    /// </summary>
    private void StartSlowDownSpeed(int n)
    {
        c_speed[n] = Mathf.Lerp(c_speed[n], slowSpeed, slowDownSpeed * Time.deltaTime);
        Vector3[] targetPoses = new Vector3[10];
        // Picks the stored target array for this reel, so targets set on the first frame survive
        // later frames.
        if (n == 0)
        {
            targetPoses = targetPoses0;
        }
        else if (n == 1)
        {
            targetPoses = targetPoses1;
        }
        else if (n == 2)
        {
            targetPoses = targetPoses2;
        }
        // First slow frame: each item's target is its current position shifted by the offset that
        // brings the result item to y 105.
        if (isFirst[n])
        {
            isFirst[n] = false;
            Transform o = uigrid[n].transform.Find((resultIndex[n] + 1) + "");
            float tempYpos = o.localPosition.y;
            float dis = centerYpos - tempYpos;
            for (int i = 0; i < 10; i++)
            {
                Transform t = uigrid[n].transform.Find(i + 1 + "");
                targetPoses[i] = t.localPosition + new Vector3(0, dis, 0);
            }
        }
        // Approximate float equality. The reel finishes on the frame where the lerp has landed the
        // result item on its recomputed target, within float precision.
        if (Mathf.Approximately(uigrid[n].transform.Find((resultIndex[n] + 1) + "").localPosition.y, targetPoses[resultIndex[n]].y))
        {
            startSlowMove[n] = false;
            isFirst[n] = true;
            // Lays the strip out again as a clean column. Items are placed from y 945 down in
            // steps of 105, starting two after the result item and wrapping after index 9.
            // Example: resultIndex 3 gives topIndex 5 and the order 5,6,7,8,9,0,1,2,3,4, which
            // puts item "4" (index 3) in row 1 at y 105, the centre.
            int topIndex = -1;
            if (resultIndex[n] == 9)
            {
                topIndex = 1;
            }
            else if (resultIndex[n] == 8)
            {
                topIndex = 0;
            }
            else
            {
                topIndex = resultIndex[n] + 2;
            }
            Debug.Log("topIndex=" + topIndex);
            for (int i = 0; i < 10; i++)
            {
                Transform o = uigrid[n].transform.Find((topIndex + 1) + "");
                o.localPosition = new Vector3(0, (9 - i) * centerYpos, 0);
                if (topIndex == 9)
                {
                    topIndex = 0;
                }
                else
                {
                    topIndex += 1;
                }
            }
            // A single-reel spin only ever sets one flag, so the result page opens as soon as that
            // reel stops; an all-reel spin waits for the last reel.
            if (!startSlowMove[0] && !startSlowMove[1] && !startSlowMove[2])
            {
                ResultPage();
            }
        }
        else
        {
            // Within one step of the target, each item's target is recomputed from where the
            // result item is now and the item is lerped toward it, so the strip settles smoothly.
            if (Mathf.Abs(uigrid[n].transform.Find((resultIndex[n] + 1) + "").localPosition.y - targetPoses[resultIndex[n]].y) < c_speed[n] * Time.deltaTime)
            {
                for (int i = 0; i < 10; i++)
                {
                    Transform o = uigrid[n].transform.Find(i + 1 + "");
                    targetPoses[i] = o.localPosition + new Vector3(0, centerYpos - uigrid[n].transform.Find((resultIndex[n] + 1) + "").localPosition.y, 0);
                    o.localPosition = Vector3.Lerp(o.localPosition, targetPoses[i], c_speed[n] * Time.deltaTime);
                }
            }
            else
            {
                // Far from the target, the reel keeps scrolling with wrap at the slowing speed.
                for (int i = 0; i < 10; i++)
                {
                    Transform o = uigrid[n].transform.Find(i + 1 + "");
                    o.localPosition = new Vector3(0, o.localPosition.y - c_speed[n] * Time.deltaTime, 0);
                    if (o.localPosition.y <= bottomYpos)
                    {
                        o.localPosition = new Vector3(0, o.localPosition.y - (bottomYpos * 10), 0);
                    }
                }
            }
        }
    }


    /// <summary>
    /// With the default true it shows the box container and opens the auction tab as if its button
    /// had been pressed. With false it only runs the base initialisation.
    /// </summary>
    public void Initialize(bool isbool = true)
    {
        if (isbool)
        {
            mbox.gameObject.SetActive(true);
            OnAction1(null);
        }
        else
        {
            base.Initialize();
        }
    }

    /// <summary>
    /// Adds the countdown redraw to the base refresh.
    /// </summary>
    protected override void RefreshUI()
    {
        base.RefreshUI();
        Updatetime();
    }

    /// <summary>
    /// Auction tab. Caches the card labels and buttons from the sale prefab and binds the three bid
    /// buttons to one handler that tells them apart by object name. It then asks for auction state,
    /// which HandleAuction writes into the cached labels.
    /// </summary>
    private void OnAction1(GameObject sender)
    {
        if (mBtn == mBtnList[1])
            return;
        mBtnList[1].TabState(UITabBtn.State.Press);
        ShowTab(sale);
        mBtn = mBtnList[1];
        user_name = sale.transform.Find("hero/Card/Child/0/name").gameObject.GetComponent<UILabel>();
        maxgold = sale.transform.Find("hero/Card/Child/1/numb").gameObject.GetComponent<UILabel>();
        mygold = sale.transform.Find("hero/Card/Child/2/numb").gameObject.GetComponent<UILabel>();
        endtime = sale.transform.Find("hero/Card/Child/time/time").gameObject.GetComponent<UILabel>();
        BasePrice = sale.transform.Find("hero/Card/Child/BasePrice/numb").gameObject.GetComponent<UILabel>();
        endtimetxt = sale.transform.Find("hero/Card/Child/time/account");
        portrait = sale.transform.Find("hero/Card/portrait");
        five_element_back = sale.transform.Find("hero/Card/five_element_back");
        hero_name_1 = sale.transform.Find("hero/Card/card_top/name_1").gameObject.GetComponent<UILabel>();
        hero_name = sale.transform.Find("hero/Card/card_top/name_2").gameObject.GetComponent<UILabel>();
        gold_10 = sale.transform.Find("sale/gold_10");
        gold_100 = sale.transform.Find("sale/gold_100");
        gold_500 = sale.transform.Find("sale/gold_500");
        voteBtn = sale.transform.Find("hero/VoteButton/Button");
        votePage = sale.transform.Find("votePage");
        votehero = votePage.Find("centre/Vote/head/uigrid");
        voteherocard = votePage.Find("centre/Vote/hero/card");
        votehero_name = votePage.transform.Find("centre/Vote/name_2").gameObject.GetComponent<UILabel>();
        setVoteBtn = votePage.transform.Find("centre/Vote/buttons/VoteButton");
        backVoteBtn = votePage.transform.Find("centre/Vote/buttons/ReturnButton");
        // Placeholder shown until HandleAuction and Updatetime provide a countdown.
        endtime.text = "--:--:--";
        UIEventListener.Get(gold_10.gameObject).onClick = OnAuctionAction;
        UIEventListener.Get(gold_100.gameObject).onClick = OnAuctionAction;
        UIEventListener.Get(gold_500.gameObject).onClick = OnAuctionAction;
        UIEventListener.Get(voteBtn.gameObject).onClick = OnGetVotePage;
        UIEventListener.Get(backVoteBtn.gameObject).onClick = OnBackVotePage;
        Debug.Log("GlobalData.userInfo.last_setauction_time=" + GlobalData.userInfo.last_setauction_time);
        Debug.Log("Helper.GetNowadayZeroDate()=" + Helper.GetNowadayZeroDate(true));
        // The set-vote button is live only if the last vote was before today's zero time, which
        // allows one vote per day. Otherwise its disabled look is shown and no click handler is
        // bound.
        if (GlobalData.userInfo.last_setauction_time >= Helper.GetNowadayZeroDate(true))
        {
            setVoteBtn.Find("normal").gameObject.SetActive(false);
            setVoteBtn.Find("disable").gameObject.SetActive(true);
        }
        else
        {
            setVoteBtn.Find("normal").gameObject.SetActive(true);
            setVoteBtn.Find("disable").gameObject.SetActive(false);
            UIEventListener.Get(setVoteBtn.Find("normal").gameObject).onClick = OnSetVotePage;
        }
        isRefresh = true;
        NetworkManager.Instance.SendRequest(SFSObject.NewInstance(), Comands.getauction, true, HandleAuction);
    }

    /// <summary>
    /// Turnplate tab: caches its buttons and labels, then requests state. HandleBirth binds the
    /// buttons, so they do nothing until the reply arrives.
    /// </summary>
    private void OnAction2(GameObject sender)
    {
        ShowTab(birthbox);
        BirthButton = birthbox.transform.Find("buttons/1/button");
        ResetBirthButton = birthbox.transform.Find("buttons/2/2");
        birthgold = birthbox.transform.Find("buttons/1/gold");
        resetbirthgold = birthbox.transform.Find("buttons/2/gold");
        birthnum = birthbox.transform.Find("buttons/1/label_2");
        birthtext = birthbox.transform.Find("buttons/1/label_1");
        resetbirthnum = birthbox.transform.Find("buttons/2/label_2");
        resetbirthtext = birthbox.transform.Find("buttons/2/label_1");
        NetworkManager.Instance.SendRequest(SFSObject.NewInstance(), Comands.get_birth, true, HandleBirth);
    }

    /// <summary>
    /// Reel tab. Stops the reel animator, caches buttons and grids, tags the buttons with Data 0 to
    /// 3, loads the three SlotMachine records and fills each reel from their item fields.
    /// </summary>
    private void OnAction3(GameObject sender)
    {
        if (mBtn == mBtnList[0])
            return;
        mBtnList[0].TabState(UITabBtn.State.Press);
        ShowTab(itemturntable);
        mBtn = mBtnList[0];
        SetAniPlayState(false);
        Button = itemturntable.transform.Find("Button");
        Button1 = itemturntable.transform.Find("center/content_1/Button");
        Button2 = itemturntable.transform.Find("center/content_2/Button");
        Button3 = itemturntable.transform.Find("center/content_3/Button");
        InfoButton = itemturntable.transform.Find("InfoButton");
        GameInfo = itemturntable.transform.Find("GameInfo");
        showUI = itemturntable.transform.Find("Item");
        showUI1 = itemturntable.transform.Find("Item_1");
        showUI.gameObject.SetActive(false);
        showUI1.gameObject.SetActive(false);

        lab1 = itemturntable.transform.Find("information/labels/1");
        uigrid[0] = itemturntable.transform.Find("center/content_1/scrollview/uigrid");
        uigrid[1] = itemturntable.transform.Find("center/content_2/scrollview/uigrid");
        uigrid[2] = itemturntable.transform.Find("center/content_3/scrollview/uigrid");
        lab1.gameObject.SetActive(false);

        // Data 0 spins all three reels at once; 1 to 3 spin reel 0 to 2. OnslotmachineAction and
        // HandleSlotmachine rely on this mapping.
        Button.GetComponent<UIButton>().Data = 0;
        Button1.GetComponent<UIButton>().Data = 1;
        Button2.GetComponent<UIButton>().Data = 2;
        Button3.GetComponent<UIButton>().Data = 3;
        UIEventListener.Get(Button.gameObject).onClick = OnslotmachineAction;
        UIEventListener.Get(Button1.gameObject).onClick = OnslotmachineAction;
        UIEventListener.Get(Button2.gameObject).onClick = OnslotmachineAction;
        UIEventListener.Get(Button3.gameObject).onClick = OnslotmachineAction;
        UIEventListener.Get(InfoButton.gameObject).onClick = itemturntableInfo;
        UIEventListener.Get(GameInfo.gameObject).onClick = itemturntableInfo;

        SlotMachine sm1 = (SlotMachine)GlobalData.slotMachineList["1"];
        SlotMachine sm2 = (SlotMachine)GlobalData.slotMachineList["2"];
        SlotMachine sm3 = (SlotMachine)GlobalData.slotMachineList["3"];
        smList.Clear();
        smList.Add(sm1);
        smList.Add(sm2);
        smList.Add(sm3);
        // Each single-reel button shows its key count and hides its gold cost.
        Button1.Find("gold").gameObject.SetActive(false);
        Button1.Find("bronze_key").gameObject.SetActive(true);
        Button1.Find("bronze_key/Label_1").GetComponent<UILabel>().text = "" + getcountkey(smList[0]);
        Button2.Find("gold").gameObject.SetActive(false);
        Button2.Find("bronze_key").gameObject.SetActive(true);
        Button2.Find("bronze_key/Label_1").GetComponent<UILabel>().text = "" + getcountkey(smList[1]);
        Button3.Find("gold").gameObject.SetActive(false);
        Button3.Find("bronze_key").gameObject.SetActive(true);
        Button3.Find("bronze_key/Label_1").GetComponent<UILabel>().text = "" + getcountkey(smList[2]);
        itemList1 = new List<int>();
        itemList1.Add(sm1.item_1);
        itemList1.Add(sm1.item_2);
        itemList1.Add(sm1.item_3);
        itemList1.Add(sm1.item_4);
        itemList1.Add(sm1.item_5);
        itemList1.Add(sm1.item_6);
        itemList1.Add(sm1.item_7);
        itemList1.Add(sm1.item_8);
        itemList1.Add(sm1.item_9);
        itemList1.Add(sm1.item_10);
        itemList2 = new List<int>();
        itemList2.Add(sm2.item_1);
        itemList2.Add(sm2.item_2);
        itemList2.Add(sm2.item_3);
        itemList2.Add(sm2.item_4);
        itemList2.Add(sm2.item_5);
        itemList2.Add(sm2.item_6);
        itemList2.Add(sm2.item_7);
        itemList2.Add(sm2.item_8);
        itemList2.Add(sm2.item_9);
        itemList2.Add(sm2.item_10);
        itemList3 = new List<int>();
        itemList3.Add(sm3.item_1);
        itemList3.Add(sm3.item_2);
        itemList3.Add(sm3.item_3);
        itemList3.Add(sm3.item_4);
        itemList3.Add(sm3.item_5);
        itemList3.Add(sm3.item_6);
        itemList3.Add(sm3.item_7);
        itemList3.Add(sm3.item_8);
        itemList3.Add(sm3.item_9);
        itemList3.Add(sm3.item_10);
        numList1 = new List<int>();
        numList1.Add(sm1.item_1_num);
        numList1.Add(sm1.item_2_num);
        numList1.Add(sm1.item_3_num);
        numList1.Add(sm1.item_4_num);
        numList1.Add(sm1.item_5_num);
        numList1.Add(sm1.item_6_num);
        numList1.Add(sm1.item_7_num);
        numList1.Add(sm1.item_8_num);
        numList1.Add(sm1.item_9_num);
        numList1.Add(sm1.item_10_num);
        numList2 = new List<int>();
        numList2.Add(sm2.item_1_num);
        numList2.Add(sm2.item_2_num);
        numList2.Add(sm2.item_3_num);
        numList2.Add(sm2.item_4_num);
        numList2.Add(sm2.item_5_num);
        numList2.Add(sm2.item_6_num);
        numList2.Add(sm2.item_7_num);
        numList2.Add(sm2.item_8_num);
        numList2.Add(sm2.item_9_num);
        numList2.Add(sm2.item_10_num); numList3 = new List<int>();
        numList3.Add(sm3.item_1_num);
        numList3.Add(sm3.item_2_num);
        numList3.Add(sm3.item_3_num);
        numList3.Add(sm3.item_4_num);
        numList3.Add(sm3.item_5_num);
        numList3.Add(sm3.item_6_num);
        numList3.Add(sm3.item_7_num);
        numList3.Add(sm3.item_8_num);
        numList3.Add(sm3.item_9_num);
        numList3.Add(sm3.item_10_num);
        // Reel k's child "i+1" gets item i, so a server index i always names child "i+1".
        for (int i = 0; i < 10; i++)
        {
            UpdateItem(uigrid[0].transform.Find((i + 1) + ""), itemList1[i], i+1);
            UpdateItem(uigrid[1].transform.Find((i + 1) + ""), itemList2[i], i + 1);
            UpdateItem(uigrid[2].transform.Find((i + 1) + ""), itemList3[i], i + 1);
        }
    }
    

    /// <summary>
    /// Worship page. Shows section "1" and binds the return buttons; section "2" returns to this
    /// method, which reloads section "1". It caches every label and list root used by the worship
    /// callbacks, then requests worship state with a cache time from Helper.
    /// </summary>
    public void OnAction4(GameObject sender)
    {
        mbox.gameObject.SetActive(false);
        ShowTab(worshipPage);
        worshipPage.Find("1").gameObject.SetActive(true);

        worshipPage.Find("2").gameObject.SetActive(false);
        worshipPage.Find("rank_list").gameObject.SetActive(false);


        UIEventListener.Get(worshipPage.Find("1/worshiphead/SwitchButtons/Button_return").gameObject).onClick = OnReturnAction;
        UIEventListener.Get(worshipPage.Find("rank_list/rankhead/SwitchButtons/Button_return").gameObject).onClick = OnReturnAction;
        UIEventListener.Get(worshipPage.Find("2/rankhead/SwitchButtons/Button_return").gameObject).onClick = OnAction4;
        Button_player = worshipPage.Find("1/worship/Button_player");
        Button_envoy = worshipPage.Find("1/worship/Button_envoy");
        Button_award = worshipPage.Find("1/rank/Button_award");
        Button_refresh = worshipPage.Find("2/rank/Button_refresh");

        Label_tittle = worshipPage.Find("1/worship/label").GetComponent<UILabel>();
        Label_activity = worshipPage.Find("1/worship/richlabel/label1").GetComponent<UILabel>();
        Label_silver = worshipPage.Find("1/worship/envoy/envoy_sliver1/numb").GetComponent<UILabel>();
        Label_time = worshipPage.Find("1/worship/envoy/envoy_sliver2/numb").GetComponent<UILabel>();
        Label_retime = worshipPage.Find("1/rank/your_time/time").GetComponent<UILabel>();
        Label_mysilver = worshipPage.Find("1/rank/your_sliver/numb").GetComponent<UILabel>();
        Label_end_title = worshipPage.Find("1/worship/envoy/envoy_sliver2/Child").GetComponent<UILabel>();

        Label_mytop2 = worshipPage.Find("rank_list/rank/explain/your_rank/numb").GetComponent<UILabel>();
        Label_next = worshipPage.Find("rank_list/rank/explain/your_time/time").GetComponent<UILabel>();


        playtop = worshipPage.Find("1/rank/rank/player");
        playerlist = worshipPage.Find("2/rank/players/scrollview/uigrid");
        playerendtop = worshipPage.Find("rank_list/rank/rank/boxs/scrollview/uigrid");

        Label_mytop = worshipPage.Find("2/rank/your/rank/numb").GetComponent<UILabel>();
        Label_mysilver2 = worshipPage.Find("2/rank/your/sliver/numb").GetComponent<UILabel>();
        Lable_hum_num = worshipPage.Find("2/rank/troops").GetComponent<UILabel>();

        // HandleWorship writes into the fields cached above, so this request must come after them.
        NetworkManager.Instance.SendRequest(SFSObject.NewInstance(), Comands.getworship, true, HandleWorship,Helper.GetCacheTime(Comands.getworship),true);
    }
    /// <summary>
    /// Fills worship section "1" when end is 0, or moves to the final ranking when end is 1. Other
    /// sync_error values leave the page as it was.
    /// </summary>
    private void HandleWorship(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            //End为0是进入页面1，1是进入页面3
            int end = dt.GetInt("end");
            if (end == 0)
            {
                int envoy_type = dt.GetInt("envoy_type");
                int envoy_lv = dt.GetInt("envoy_lv");
                int silver_count = dt.GetInt("silver_count");//奖励文字内数值
                int surSilver = dt.GetInt("surSilver");
                int mSilver = dt.GetInt("mSilver");
                last_moment = dt.GetInt("last_moment");
                ISFSArray playertop = dt.GetSFSArray("playertop");
                envoytime = dt.GetInt("envoytime");
                if (dt.ContainsKey("mTime"))
                {
                    mytime = dt.GetInt("mTime");
                }
                if (dt.ContainsKey("mAtkTimes"))
                {
                    mAtktimes = dt.GetInt("mAtkTimes");
                }
                // The envoy is looked up by type and level joined with an underscore; for example,
                // type 2 level 1 gives the key "2_1".
                envoy = (Envoy)GlobalData.EnvoyList[envoy_type + "_" + envoy_lv];

                Label_tittle.text = silver_count + "";
                Label_activity.text = Helper.GetLocalizationValue(envoy.envoy_name) + "携";
                Label_silver.text = surSilver + "";
                Label_mysilver.text = mSilver + "";
                string humNum = string.Empty;
                // Level 0, level 1 and every higher level each map to one fixed text.
                if (envoy_lv == 0)
                {
                    humNum = "（2—7人阵）";
                }
                else if (envoy_lv == 1)
                {
                    humNum = "（8—9人阵）";
                }
                else
                {
                    humNum = "（10—11人阵）";
                }
                Lable_hum_num.text = humNum;
                // Every row is reset to placeholders first, so rows beyond the returned players do
                // not keep old data.
                foreach (Transform t in playtop)
                {
                    t.Find("Lv").GetComponent<UILabel>().text = 0 + "";
                    t.Find("sliver").GetComponent<UILabel>().text = 0 + "";
                    t.Find("name").GetComponent<UILabel>().text = "暂无玩家";
                    t.Find("time/time").GetComponent<UILabel>().text = "00:00:00";
                }
                if (playertop.Size() > 0)
                {
                    for (int i = 1; i <= playertop.Size(); i++)
                    {
                        playtop.Find(i + "_player/Lv").GetComponent<UILabel>().text = "" + playertop.GetSFSObject(i - 1).GetInt("level");
                        playtop.Find(i + "_player/sliver").GetComponent<UILabel>().text = playertop.GetSFSObject(i - 1).GetInt("silver_count") + "";
                        playtop.Find(i + "_player/name").GetComponent<UILabel>().text = playertop.GetSFSObject(i - 1).GetUtfString("user_name");
                        // A player counts as returned 1800 after their begintime, in the units of
                        // Helper.GetCurrentTime; Updatetime counts down to this.
                        worshipendtime[i - 1] = playertop.GetSFSObject(i - 1).GetInt("begintime") + 1800;
                    }
                }
                Updatetime();
                UIEventListener.Get(Button_player.gameObject).onClick = OnWgPve;
                UIEventListener.Get(Button_envoy.gameObject).onClick = OnOpenPlayerPage;
            }
            else if (end == 1)
            {
                OnOpenPlayerTopPage(dt);
            }
        }
        else if (sync_error == 2)
        {
        }
        // The award button is unbound on every reply, whatever the outcome.
        UIEventListener.Get(Button_award.gameObject).onClick = null;
    }

    /// <summary>
    /// Final ranking page. Shows the player's rank, or a localised no-rank text for 0. Each row is
    /// labelled with the gold of the WorshipReward whose ranking range contains the row number and
    /// whose envoy level matches the first listed player. Rows are filled and shown only for the
    /// returned players.
    /// </summary>
    public void OnOpenPlayerTopPage(ISFSObject dt)//进入崇拜完跳转
    {
        worshipPage.Find("1").gameObject.SetActive(false);
        worshipPage.Find("2").gameObject.SetActive(false);
        worshipPage.Find("rank_list").gameObject.SetActive(true);

        ISFSArray data = dt.GetSFSArray("playertop");
        int mTop = dt.GetInt("mTop");
        if (mTop == 0)
        {
            Label_mytop2.text = Helper.GetLocalizationValue("ycls_no_rank");
        }else{
            Label_mytop2.text = mTop+"";
        }
        Label_next.text = dt.GetUtfString("next");
        List<WorshipReward> wrList = GlobalData.WorshipRewardList;
        // With no players the level stays 0, so the rewards for level 0 are used.
        int envoylv = 0;
        int t1 = 1;
        if (data.Size() > 0)
        {
            envoylv = data.GetSFSObject(0).GetInt("envoy_lv");
        }
        // Rows are numbered from 1 in child order. Example: a reward with ranking_top 2 and
        // ranking_bottom 3 labels rows 2 and 3; the first matching reward wins.
        foreach (Transform t3 in playerendtop)
        {
            t3.gameObject.SetActive(false);
            for (int i = 0; i < wrList.Count; i++)
            {
                WorshipReward wr = wrList[i];

                if (t1 >= wr.ranking_top && t1 <= wr.ranking_bottom && wr.envoy_lv == envoylv)
                {
                    t3.Find("RankAward/numb").GetComponent<UILabel>().text = wr.gold + "";
                    break;
                }
            }
            t1++;
        }
        // All rows were hidden above, so only rows with data become visible.
        for (int i = 0; i < data.Size(); i++)
        {
            playerendtop.Find(i + 1 + "_player/Lv").GetComponent<UILabel>().text = "Lv" + data.GetSFSObject(i).GetInt("level");
            playerendtop.Find(i + 1 + "_player/name").GetComponent<UILabel>().text = data.GetSFSObject(i).GetUtfString("user_name");
            playerendtop.Find(i + 1 + "_player/sliver").GetComponent<UILabel>().text = data.GetSFSObject(i).GetInt("silver_count") + "";
            playerendtop.Find(i + 1 + "_player").gameObject.SetActive(true);

        }
    }

    /// <summary>
    /// Unbinds both buttons that call here until HandleWorshipTop binds them again, so a second
    /// click cannot send a second request.
    /// </summary>
    public void OnOpenPlayerPage(GameObject sender)
    {
        UIEventListener.Get(Button_envoy.gameObject).onClick = null;
        UIEventListener.Get(Button_refresh.gameObject).onClick = null;
        NetworkManager.Instance.SendRequest(SFSObject.NewInstance(), Comands.getworshiptop, true, HandleWorshipTop);

    }

    /// <summary>
    /// Fills worship section "2" with up to five challengeable players, or moves to the final
    /// ranking when end is 1. Each row shows level, name, rank, silver, the return countdown and up
    /// to four heroes. Its fight button carries the player's user_id.
    /// </summary>
    private void HandleWorshipTop(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            int end = dt.GetInt("end");
            if (end == 0)
            {
                worshipPage.Find("1").gameObject.SetActive(false);
                worshipPage.Find("2").gameObject.SetActive(true);
                worshipPage.Find("rank_list").gameObject.SetActive(false);
                int mSilver = dt.GetInt("mSilver");
                int mTop = dt.GetInt("mTop");
                if (dt.ContainsKey("mTime"))
                {
                    mytime = dt.GetInt("mTime");
                }
                ISFSArray playerList = dt.GetSFSArray("playerList");
                Label_mysilver2.text = mSilver + "";
                Label_mytop.text = (mTop == 0) ? Helper.GetLocalizationValue("ycls_no_rank") : "第" + mTop + "名";
                // All rows are hidden first, so the rows shown are exactly the returned players.
                foreach (Transform t in playerlist)
                {
                    t.gameObject.SetActive(false);
                }
                if (playerList.Size() == 0)
                {
                }
                else
                {
                    for (int i = 0; i < playerList.Size(); i++)
                    {
                        playerlist.Find(i + 1 + "").gameObject.SetActive(true);
                        playerlist.Find(i + 1 + "/Lv").GetComponent<UILabel>().text = "Lv" + playerList.GetSFSObject(i).GetInt("level");
                        playerlist.Find(i + 1 + "/name/name").GetComponent<UILabel>().text = playerList.GetSFSObject(i).GetUtfString("user_name");
                        playerlist.Find(i + 1 + "/rank/numb").GetComponent<UILabel>().text = playerList.GetSFSObject(i).GetInt("top") + "";
                        playerlist.Find(i + 1 + "/sliver/numb").GetComponent<UILabel>().text = playerList.GetSFSObject(i).GetInt("silver_count") + "";
                        // Stores begintime unchanged; Updatetime adds 1800 when it draws this
                        // row's countdown.
                        playerlistendtime[i] = playerList.GetSFSObject(i).GetInt("begintime");
                        foreach (Transform t in playerlist.Find(i + 1 + "/heros"))
                        {
                            t.gameObject.SetActive(false);
                        }
                        // Hero slots are the keys "0" to "3" on the player object. A missing key
                        // leaves that slot hidden, and each present id is looked up in csvTable.
                        for (int j = 0; j < 4; j++)
                        {
                            if (playerList.GetSFSObject(i).ContainsKey(j + ""))
                            {
                                CsvData c = (CsvData)GlobalData.csvTable[playerList.GetSFSObject(i).GetInt(j + "").ToString()];
                                Transform t = playerlist.Find(i + 1 + "/heros/" + j);
                                t.gameObject.SetActive(true);
                                UISprite icon = t.Find("icon").GetComponent<UISprite>();
                                icon.spriteName = c.portrait;
                                UISprite fiv = t.Find("five_element").GetComponent<UISprite>();
                                SetHeroFiveElementIcon(c, fiv);
                                Transform stars = t.Find("stars");
                                if (stars != null)
                                {
                                    SetHeroStarLevel(c.grade, stars);
                                }
                                UISprite kuang = t.Find("kuang").GetComponent<UISprite>();
                                kuang.spriteName = "card_frame_" + c.grade;
                                Transform star_back = t.Find("star_back");
                                if (star_back != null)
                                {
                                    star_back.GetComponent<UISprite>().spriteName = "battle_7_" + c.grade;
                                }
                            }
                        }
                        Transform bt = playerlist.Find(i + 1 + "/Button");
                        // OnWgPvP reads this user_id back from the button Data.
                        bt.GetComponent<UIButton>().Data = playerList.GetSFSObject(i).GetInt("user_id");
                        UIEventListener.Get(bt.gameObject).onClick = OnWgPvP;
                        ControlFight.mControlFight.SetColor(playerlist.Find(i + 1 + "/Button").GetComponent<Transform>().gameObject, true);//出战
                    }
                }
                Updatetime();
            }
            else if (end == 1)
            {
                OnOpenPlayerTopPage(dt);
            }
        }
        // Runs after any reply, so the buttons come back even on an error.
        UIEventListener.Get(Button_envoy.gameObject).onClick = OnOpenPlayerPage;
        UIEventListener.Get(Button_refresh.gameObject).onClick = OnOpenPlayerPage;
    }

    /// <summary>
    /// Renames the child to its 1-based index and sets its sprite from the item's icon, so the
    /// child names stay "1" to "10".
    /// </summary>
    private void UpdateItem(Transform itemTrans, int item_id,int index)
    {
        itemTrans.name = index+"";
        itemTrans.gameObject.SetActive(true);
        itemTrans.gameObject.GetComponent<UISprite>().spriteName = ((Item)GlobalData.ItemList[item_id + ""]).icon;
    }

    /// <summary>
    /// Shows the spin result once all spinning reels have stopped. A single spin shows one card
    /// with showId and showNum. An all-reel spin stops the reel animator and shows three cards with
    /// amounts scaled by the spin's multiplier. In both cases it binds the buttons again, refreshes
    /// the key counts and shows labelstr.
    /// </summary>
    private void ResultPage()
    {
        if (!iscrazy)
        {
            Transform t = showUI.Find("card_item").GetComponent<Transform>();
            UIEventListener.Get(showUI.gameObject).onClick = OnClose;
            foreach (Transform tt in t)
            {
                tt.gameObject.SetActive(false);
            }
            showUI.Find("Texture_guang").GetComponent<Transform>().Rotate(0, 0, -1);
            // Sets the card's scale tween back to its start, so the card animates in again each
            // time.
            showUI.Find("card_item").GetComponent<TweenScale>().tweenFactor = 0;
            VictoryNew.SetItemInfo(showUI.transform, showId, showType);
            Transform wt = showUI.Find("word").GetComponent<Transform>();
            wt.Find("label").GetComponent<UILabel>().text = "x" + showNum;
            showUI.gameObject.SetActive(true);
        }
        else
        {
            SetAniPlayState(false);
            for (int i = 0; i < 3; i++)
            {
                Transform t = showUI1.Find((i + 1) + "").GetComponent<Transform>();
                VictoryNew.SetItemInfo(t, obj[i].GetInt("item_id"), showType);
            }
            UIEventListener.Get(showUI1.gameObject).onClick = OnClose;
            showUI1.Find("1/card_item").GetComponent<TweenScale>().tweenFactor = 0;
            showUI1.Find("2/card_item").GetComponent<TweenScale>().tweenFactor = 0;
            showUI1.Find("3/card_item").GetComponent<TweenScale>().tweenFactor = 0;
            showUI1.Find("Texture_guang").GetComponent<Transform>().Rotate(0, 0, -1);
            showUI1.gameObject.SetActive(true);
            Transform wt = showUI1.Find("word").GetComponent<Transform>();
            Transform tagt = showUI1.Find("tag").GetComponent<Transform>();
            wt.gameObject.SetActive(true);
            // Multiplier: 3 for an event, 2 for a plain double, otherwise 1. Example: a reel
            // amount of 5 shows "x10" when doubled and "x15" when tripled.
            if (isdouble)
            {
                tagt.gameObject.SetActive(true);
                if (isevent)
                {
                    tagt.Find("numb").GetComponent<UISprite>().spriteName = "word_3b";
                    wt.Find("label0").GetComponent<UILabel>().text = "x" + numList1[resultIndex[0]] * 3;
                    wt.Find("label1").GetComponent<UILabel>().text = "x" + numList2[resultIndex[1]] * 3;
                    wt.Find("label2").GetComponent<UILabel>().text = "x" + numList3[resultIndex[2]] * 3;
                }
                else
                {
                    tagt.Find("numb").GetComponent<UISprite>().spriteName = "word_2b";
                    wt.Find("label0").GetComponent<UILabel>().text = "x" + numList1[resultIndex[0]] * 2;
                    wt.Find("label1").GetComponent<UILabel>().text = "x" + numList2[resultIndex[1]] * 2;
                    wt.Find("label2").GetComponent<UILabel>().text = "x" + numList3[resultIndex[2]] * 2;
                }
            }
            else
            {
                tagt.gameObject.SetActive(false);
                wt.Find("label0").GetComponent<UILabel>().text = "x" + numList1[resultIndex[0]];
                wt.Find("label1").GetComponent<UILabel>().text = "x" + numList2[resultIndex[1]];
                wt.Find("label2").GetComponent<UILabel>().text = "x" + numList3[resultIndex[2]];
            }

        }
        // Rebinds the handlers that OnslotmachineAction removed when the spin began.
        UIEventListener.Get(Button.gameObject).onClick = OnslotmachineAction;
        UIEventListener.Get(Button1.gameObject).onClick = OnslotmachineAction;
        UIEventListener.Get(Button2.gameObject).onClick = OnslotmachineAction;
        UIEventListener.Get(Button3.gameObject).onClick = OnslotmachineAction;
        UIEventListener.Get(InfoButton.gameObject).onClick = itemturntableInfo;
        Button1.Find("gold").gameObject.SetActive(false);
        Button1.Find("bronze_key").gameObject.SetActive(true);
        Button1.Find("bronze_key/Label_1").GetComponent<UILabel>().text = "" + getcountkey(smList[0]);
        Button2.Find("gold").gameObject.SetActive(false);
        Button2.Find("bronze_key").gameObject.SetActive(true);
        Button2.Find("bronze_key/Label_1").GetComponent<UILabel>().text = "" + getcountkey(smList[1]);
        Button3.Find("gold").gameObject.SetActive(false);
        Button3.Find("bronze_key").gameObject.SetActive(true);
        Button3.Find("bronze_key/Label_1").GetComponent<UILabel>().text = "" + getcountkey(smList[2]);
        lab1.gameObject.SetActive(true);
        lab1.GetComponent<UILabel>().text = labelstr;
    }

    /// <summary>
    /// Starts a spin unless Helper.isfull() reports true. All reel and info buttons are unbound
    /// first, so nothing can be clicked while the request and animation run. The all-reel button
    /// needs a key for every reel, and a single-reel button needs a key for its own reel. Without
    /// keys, the buttons are rebound and a tip box is shown.
    /// </summary>
    private void OnslotmachineAction(GameObject sender)
    {
        if (!Helper.isfull())
        {
            UIEventListener.Get(Button.gameObject).onClick = null;
            UIEventListener.Get(Button1.gameObject).onClick = null;
            UIEventListener.Get(Button2.gameObject).onClick = null;
            UIEventListener.Get(Button3.gameObject).onClick = null;
            UIEventListener.Get(InfoButton.gameObject).onClick = null;
            UIButton ub = sender.GetComponent<UIButton>();
            smid = (int)ub.Data;
            bool isbutton = false;

            if (smid == 0)
            {
                if (getcountkey(smList[0]) > 0 && getcountkey(smList[1]) > 0 && getcountkey(smList[2]) > 0)
                {
                    iscrazy = true;
                    isbutton = true;
                }
            }
            else if (smid == 1)
            {
                if (getcountkey(smList[0]) > 0)
                {
                    iscrazy = false;
                    isbutton = true;
                }
            }
            else if (smid == 2)
            {
                if (getcountkey(smList[1]) > 0)
                {
                    iscrazy = false;
                    isbutton = true;
                }
            }
            else if (smid == 3)
            {
                if (getcountkey(smList[2]) > 0)
                {
                    iscrazy = false;
                    isbutton = true;
                }
            }
            if (isbutton)
            {
                // The server gets the button Data and the all-reel flag. HandleSlotmachine reads
                // iscrazy and smid as they are when the reply arrives, so they must not change
                // before then.
                ISFSObject ifsData = new SFSObject();
                ifsData.PutInt("id", smid);
                ifsData.PutBool("iscrazy", iscrazy);
                NetworkManager.Instance.SendRequest(ifsData, Comands.slotmachine, true, HandleSlotmachine);
            }
            else
            {
                UIEventListener.Get(Button.gameObject).onClick = OnslotmachineAction;
                UIEventListener.Get(Button1.gameObject).onClick = OnslotmachineAction;
                UIEventListener.Get(Button2.gameObject).onClick = OnslotmachineAction;
                UIEventListener.Get(Button3.gameObject).onClick = OnslotmachineAction;
                UIEventListener.Get(InfoButton.gameObject).onClick = itemturntableInfo;
                string s = Helper.GetLocalizationValue("need_keys");
                SmallUI.Instance.PopUpTipBox("Tip_box_title_2", s, null, null);
            }
        }
    }

    /// <summary>
    /// Starts the fast phase for the reels of this spin: for 0, all three reels plus the reel
    /// animator; otherwise reel n-1.
    /// </summary>
    private void UpdateResult(int n)
    {
        if (n == 0)
        {
            startMove[0] = true;
            startMove[1] = true;
            startMove[2] = true;
            SetAniPlayState(true);
        }
        else if (n == 1)
        {
            startMove[0] = true;
        }
        else if (n == 2)
        {
            startMove[1] = true;
        }
        else if (n == 3)
        {
            startMove[2] = true;
        }
    }

    /// <summary>
    /// Applies a spin result. It stores the stop index and reward for each spun reel and charges
    /// the cost locally: one key if one is held, else the reel's gold. It replaces userInfo from
    /// the reply while keeping the local wheat and shiqi, merges each reward into the bag by id and
    /// builds the reward text, then starts the reels. On sync_error 2 it shows a toast and restores
    /// the buttons.
    /// </summary>
    private void HandleSlotmachine(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            // An all-reel reply carries index1 to index3 and item1 to item3 for reels 0 to 2. The
            // charge, userInfo replacement and bag merge below run once per reel.
            if (iscrazy)
            {
                resultIndex[0] = dt.GetInt("index1");
                resultIndex[1] = dt.GetInt("index2");
                resultIndex[2] = dt.GetInt("index3");
                obj[0] = dt.GetSFSObject("item1");
                obj[1] = dt.GetSFSObject("item2");
                obj[2] = dt.GetSFSObject("item3");
                isdouble = dt.GetBool("isdouble");
                for (int i = 0; i < 3; i++)
                {
                    // buttonlabel returns 0 when a key stack with a nonzero count exists, so 0
                    // means this reel was paid with a key. A stack of 1 is removed, and larger
                    // stacks lose one.
                    if (buttonlabel(smList[i]) == 0)
                    {
                        UserBag ub = Helper.GetUserBagByItemId(smList[i].open_key);
                        Debug.Log("ub.num=" + ub.num);
                        if (ub.num <= 1)
                        {
                            GlobalData.userBagList.Remove(ub);
                        }
                        else
                        {
                            ub.num--;
                        }
                    }
                    else
                    {
                        Helper.SetResourceCount("Gold", - smList[i].open_gold);
                    }
                    // The replacement is built from the reply, then the earlier wheat and shiqi
                    // counts are written back, so only those two fields survive from the old
                    // object.
                    int wheat = GlobalData.userInfo.wheat_count;
                    int shiqi = GlobalData.userInfo.shiqi_count;
                    ISFSObject data = dt.GetSFSObject("userinfo");
                    GlobalData.userInfo = new UserInfo(data);
                    GlobalData.userInfo.wheat_count = wheat;
                    GlobalData.userInfo.shiqi_count = shiqi;
                    UserBag ub1 = new UserBag();
                    ub1.ISFSObjectToBean(obj[i]);
                    ub1.item = (Item)GlobalData.ItemList[ub1.item_id + ""];
                    UserBag d = null;
                    // A reward whose id is already in the bag overwrites that entry; otherwise it
                    // is added as a new entry.
                    foreach (UserBag o in GlobalData.userBagList)
                    {
                        if (o.id == ub1.id)
                        {
                            d = o;
                            o.CopyFrom(ub1);
                            break;
                        }
                    }
                    if (d == null)
                    {
                        GlobalData.userBagList.Add(ub1);
                    }
                }
                // labelstr uses the same multiplier as ResultPage: an "isEvent" key means 3x,
                // otherwise 2x.
                if (isdouble)
                {
                    if (dt.ContainsKey("isEvent"))
                    {
                        isevent = true;
                        labelstr = "恭喜!获得三倍奖励:[92d8ff]" + obj[0].GetUtfString("name") + "*" + numList1[resultIndex[0]] * 3 + "," + obj[1].GetUtfString("name") + "*" + numList2[resultIndex[1]] * 3 + "," + obj[2].GetUtfString("name") + "*" + numList3[resultIndex[2]] * 3;
                    }
                    else
                    {
                        isevent = false;
                        labelstr = "恭喜!获得双倍奖励:[92d8ff]" + obj[0].GetUtfString("name") + "*" + numList1[resultIndex[0]] * 2 + "," + obj[1].GetUtfString("name") + "*" + numList2[resultIndex[1]] * 2 + "," + obj[2].GetUtfString("name") + "*" + numList3[resultIndex[2]] * 2;
                    }
                }
                else
                {
                    labelstr = "恭喜!获得奖励:[92d8ff]" + obj[0].GetUtfString("name") + "*" + numList1[resultIndex[0]] + "," + obj[1].GetUtfString("name") + "*" + numList2[resultIndex[1]] + "," + obj[2].GetUtfString("name") + "*" + numList3[resultIndex[2]];
                }
            }
            else
            {
                // A single-reel reply uses resultindex and newitem for reel smid - 1.
                resultIndex[smid - 1] = dt.GetInt("resultindex");
                obj[smid - 1] = dt.GetSFSObject("newitem");
                if (buttonlabel(smList[smid - 1]) == 0)
                {
                    UserBag ub = Helper.GetUserBagByItemId(smList[smid - 1].open_key);
                    Debug.Log("ub.num=" + ub.num);
                    if (ub.num <= 1)
                    {
                        GlobalData.userBagList.Remove(ub);
                    }
                    else
                    {
                        ub.num--;
                    }
                }
                else
                {
                    Helper.SetResourceCount("Gold", - smList[smid - 1].open_gold);
                }
                int wheat = GlobalData.userInfo.wheat_count;
                int shiqi = GlobalData.userInfo.shiqi_count;
                ISFSObject data = dt.GetSFSObject("userinfo");
                GlobalData.userInfo = new UserInfo(data);
                GlobalData.userInfo.wheat_count = wheat;
                GlobalData.userInfo.shiqi_count = shiqi;
                UserBag ub1 = new UserBag();
                ub1.ISFSObjectToBean(obj[smid - 1]);
                ub1.item = (Item)GlobalData.ItemList[ub1.item_id + ""];
                UserBag d = null;
                foreach (UserBag o in GlobalData.userBagList)
                {
                    if (o.id == ub1.id)
                    {
                        d = o;
                        o.CopyFrom(ub1);
                        break;
                    }
                }
                if (d == null)
                {
                    GlobalData.userBagList.Add(ub1);
                }
                // Picks the amount list of the spun reel, so showNum is that reel's amount at the
                // stop index.
                List<int> numList = new List<int>();
                if (smid == 1)
                {
                    numList = numList1;
                }
                else if (smid == 2)
                {
                    numList = numList2;
                }
                else if (smid == 3)
                {
                    numList = numList3;
                }
                showId = obj[smid - 1].GetInt("item_id");
                showNum = numList[resultIndex[smid - 1]];
                labelstr = "恭喜!获得奖励:[92d8ff]" + obj[smid - 1].GetUtfString("name") + "*" + numList[resultIndex[smid - 1]];
            }
            // The reels only start moving here, so the stop indexes are in place before
            // StartQuickMove reads them.
            UpdateResult(smid);
        }
        else if (sync_error == 2)
        {
            // A missing-key reply undoes the locked state set when the spin was requested and
            // hides the reward text.
            UIToast.Create(Helper.GetLocalizationValue("need_keys"));
            UIEventListener.Get(Button.gameObject).onClick = OnslotmachineAction;
            UIEventListener.Get(Button1.gameObject).onClick = OnslotmachineAction;
            UIEventListener.Get(Button2.gameObject).onClick = OnslotmachineAction;
            UIEventListener.Get(Button3.gameObject).onClick = OnslotmachineAction;
            UIEventListener.Get(InfoButton.gameObject).onClick = itemturntableInfo;
            Button1.Find("gold").gameObject.SetActive(false);
            Button1.Find("bronze_key").gameObject.SetActive(true);
            Button1.Find("bronze_key/Label_1").GetComponent<UILabel>().text = "" + getcountkey(smList[0]);
            Button2.Find("gold").gameObject.SetActive(false);
            Button2.Find("bronze_key").gameObject.SetActive(true);
            Button2.Find("bronze_key/Label_1").GetComponent<UILabel>().text = "" + getcountkey(smList[1]);
            Button3.Find("gold").gameObject.SetActive(false);
            Button3.Find("bronze_key").gameObject.SetActive(true);
            Button3.Find("bronze_key/Label_1").GetComponent<UILabel>().text = "" + getcountkey(smList[2]);
            lab1.gameObject.SetActive(false);
        }
    }

    #region 转盘动画
    /// <summary>
    /// Turns the reel animator and the two effect objects on or off. On first use it finds the four
    /// children of "bottom" and caches them in m_AniList, so that array must have at least four
    /// slots. On stop it also sets the left and right parts back to zero rotation.
    /// </summary>
    private void SetAniPlayState(bool Isbool)
    {
        Transform t = itemturntable.Find("bottom");
        m_Ani = t.GetComponent<Animator>();
        if (m_AniList[0] == null)
        {
            Transform tl = t.Find("Ef_left");
            m_AniList[0] = tl.gameObject;
        }
        if (m_AniList[1] == null)
        {
            Transform tr = t.Find("Ef_right");
            m_AniList[1] = tr.gameObject;
        }
        if (m_AniList[2] == null)
        {
            Transform l = t.Find("left");
            m_AniList[2] = l.gameObject;
        }
        if (m_AniList[3] == null)
        {
            Transform r = t.Find("right");
            m_AniList[3] = r.gameObject;
        }
        if (m_AniList[3] == null)
        {
            Transform r = t.Find("right");
            m_AniList[3] = r.gameObject;
        }
        // Only the first two entries, the effects, are toggled; the rotating parts stay visible.
        for (int i = 0; i < 2; i++)
        {
            m_AniList[i].gameObject.SetActive(Isbool);
        }
        if (!Isbool)
        {
            m_AniList[2].transform.localRotation = Quaternion.Euler(Vector3.zero);
            m_AniList[3].transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        Debug.Log("SetAniPlayState" + Isbool);
        m_Ani.enabled = Isbool;
    }

    /// <summary>
    /// Animator on the reel page's "bottom" node; reassigned on every call to SetAniPlayState.
    /// </summary>
    public Animator m_Ani;
    /// <summary>
    /// Effect and rotating objects under "bottom", filled by SetAniPlayState.
    /// </summary>
    public GameObject[] m_AniList;
    #endregion
    #region 变身
    /// <summary>
    /// Turnplate state reply. On success the boxes are redrawn; on sync_error 2 a toast is shown.
    /// Both buttons are bound in every case, using the transforms cached by OnAction2.
    /// </summary>
    private void HandleBirth(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            ISFSObject birthobj = dt.GetSFSObject("birthobj");
            updateBirth(birthobj);
        }
        else if (sync_error == 2)
        {
            isauction = false;
            UIToast.Create(Helper.GetLocalizationValue("event_auction_3"));
        }
        UIEventListener.Get(BirthButton.gameObject).onClick = OnAuctionbirth;
        UIEventListener.Get(ResetBirthButton.gameObject).onClick = OnAuctionresetbirth;
    }

    /// <summary>
    /// Redraws the twelve turnplate boxes from the server's birth object and the matching Birth
    /// record. Drawn boxes show a plain frame and the rest show their reward. At either of the
    /// record's two draw counts, the first drawn box instead shows item id 26 with that count. It
    /// then sets the draw price and reset price labels.
    /// </summary>
    private void updateBirth(ISFSObject birthobj)
    {
        Birth b = (Birth)GlobalData.BirthList[birthobj.GetInt("birth_id").ToString()];
        itemList = new List<int>();
        birthtimes = birthobj.GetInt("times");
        freetimes = birthobj.GetInt("free_times");
        // item_1 to item_times are the box indexes already drawn. Example: times 2 with item_1 4
        // and item_2 7 turns box_5 and box_8 into frames.
        for (int i = 1; i <= birthtimes; i++)
        {
            itemList.Add(birthobj.GetInt("item_" + i));
        }
        itemidList = new List<int>();
        itemidList.Add(b.item_id_1);
        itemidList.Add(b.item_id_2);
        itemidList.Add(b.item_id_3);
        itemidList.Add(b.item_id_4);
        itemidList.Add(b.item_id_5);
        itemidList.Add(b.item_id_6);
        itemidList.Add(b.item_id_7);
        itemidList.Add(b.item_id_8);
        itemidList.Add(b.item_id_9);
        itemidList.Add(b.item_id_10);
        itemidList.Add(b.item_id_11);
        itemidList.Add(b.item_id_12);

        typeList = new List<int>();
        typeList.Add(b.item_type_1);
        typeList.Add(b.item_type_2);
        typeList.Add(b.item_type_3);
        typeList.Add(b.item_type_4);
        typeList.Add(b.item_type_5);
        typeList.Add(b.item_type_6);
        typeList.Add(b.item_type_7);
        typeList.Add(b.item_type_8);
        typeList.Add(b.item_type_9);
        typeList.Add(b.item_type_10);
        typeList.Add(b.item_type_11);
        typeList.Add(b.item_type_12);
        numList = new List<int>();
        numList.Add(b.item_num_1);
        numList.Add(b.item_num_2);
        numList.Add(b.item_num_3);
        numList.Add(b.item_num_4);
        numList.Add(b.item_num_5);
        numList.Add(b.item_num_6);
        numList.Add(b.item_num_7);
        numList.Add(b.item_num_8);
        numList.Add(b.item_num_9);
        numList.Add(b.item_num_10);
        numList.Add(b.item_num_11);
        numList.Add(b.item_num_12);
        for (int i = 0; i < 12; i++)
        {
            Transform t = birthbox.transform.Find("turnplate/boxs/box_" + (i + 1));
            bool on = true;
            for (int j = 0; j < itemList.Count; j++)
            {
                if (i == itemList[j])
                {
                    on = false;
                }
            }
            UpdateBirthItem(t, itemidList[i], typeList[i], numList[i], on);
        }

        // The search takes the lowest-numbered box whose frame is showing, so it replaces a box
        // already drawn.
        if (birthtimes == b.birth_times_1)
        {
            for (int i = 0; i < 12; i++)
            {
                Transform t = birthbox.transform.Find("turnplate/boxs/box_" + (i + 1));
                if (t.transform.Find("frame").gameObject.activeSelf)
                {
                    UpdateBirthgold(t, 26, b.birth_count_1);
                    break;
                }
            }
        }
        else if (birthtimes == b.birth_times_2)
        {
            for (int i = 0; i < 12; i++)
            {
                Transform t = birthbox.transform.Find("turnplate/boxs/box_" + (i + 1));
                if (t.transform.Find("frame").gameObject.activeSelf)
                {
                    UpdateBirthgold(t, 26, b.birth_count_2);
                    break;
                }
            }
        }
        // With free draws left the draw price reads 0; otherwise it shows the record's gold.
        if(freetimes>0){
                birthnum.gameObject.GetComponent<UILabel>().text = 0 + "";
            }else{
                birthnum.gameObject.GetComponent<UILabel>().text = b.gold + "";
            }
        // The reset price falls by 100 per draw: 500 at 0 draws, 300 at 2 and 100 at 4. From 5
        // draws on it shows 0. ResetBirthback charges the same amount.
        if (birthtimes < 5)
        {
            resetbirthnum.gameObject.GetComponent<UILabel>().text = (500 - 100 * birthtimes) + "";
            resetbirthnum.gameObject.SetActive(true);
            resetbirthnum.transform.parent.Find("gold").gameObject.SetActive(true);
        }
        else
        {
            resetbirthnum.gameObject.GetComponent<UILabel>().text = 0 + "";
            resetbirthnum.gameObject.SetActive(true);
            resetbirthnum.transform.parent.Find("gold").gameObject.SetActive(true);
        }
        resetbirthtext.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides every child of the box, then shows its "birth" child with the item's icon and count.
    /// </summary>
    private void UpdateBirthgold(Transform itemTrans, int item_id,int num)
    {
        foreach (Transform o in itemTrans)
        {
            o.gameObject.SetActive(false);
        }
        Transform t = itemTrans.transform.Find("birth");
        t.gameObject.SetActive(true);
        t.transform.Find("portrait").GetComponent<UISprite>().spriteName = ((Item)GlobalData.ItemList[item_id + ""]).icon;
        t.transform.Find("number").GetComponent<UILabel>().text = num.ToString();

    }

    /// <summary>
    /// Hides every child of the box, then shows one view. A drawn box shows "frame"; otherwise
    /// item_type 0 shows a hero card, 1 an item with a count and 2 an equipment card. Other types
    /// leave the box empty.
    /// </summary>
    private void UpdateBirthItem(Transform itemTrans, int item_id,int item_type,int num,bool on)
    {
        foreach (Transform o in itemTrans)
        {
            o.gameObject.SetActive(false);
        }
        if (!on)
        {
            Transform tt = itemTrans.transform.Find("frame");
            tt.gameObject.SetActive(true);
        }
        else if (item_type == 0)
        {
            Transform t = itemTrans.transform.Find("hero");
            t.gameObject.SetActive(true);
            CsvData hero = (CsvData)GlobalData.csvTable[item_id.ToString()];
            t.transform.Find("portrait").GetComponent<UISprite>().spriteName = hero.portrait;
            SetHeroFiveElementIcon(hero, t.transform.Find("five_element").GetComponent<UISprite>());
            SetHeroStarLevel(hero.grade, t.transform.Find("stars"));
            t.Find("frame").GetComponent<UISprite>().spriteName = "card_frame_" + hero.grade;
            t.Find("star_back").GetComponent<UISprite>().spriteName = "battle_7_" + hero.grade;
        }
        else if (item_type == 1)
        {
            Transform t = itemTrans.transform.Find("item");
            t.gameObject.SetActive(true);
            t.transform.Find("portrait").GetComponent<UISprite>().spriteName = ((Item)GlobalData.ItemList[item_id + ""]).icon;
            t.transform.Find("number").GetComponent<UILabel>().text = "" + num;
            // An amount of 1 hides the count and its decoration.
            if (num == 1)
            {
                t.transform.Find("number").gameObject.SetActive(false);
                t.transform.Find("Child").gameObject.SetActive(false);
            }
            else
            {
                t.transform.Find("number").gameObject.SetActive(true);
                t.transform.Find("Child").gameObject.SetActive(true);
            }
        }
        else if (item_type == 2)
        {
            Transform t = itemTrans.transform.Find("equ");
            t.gameObject.SetActive(true);
            Equipment e = (Equipment)GlobalData.equipmentList[item_id.ToString()];
            t.transform.Find("skill").GetComponent<UISprite>().spriteName = e.icon;
            SetHeroStarLevel(e.star_level, t.transform.Find("stars"));
            t.Find("skill_back").GetComponent<UISprite>().spriteName = "card_frame_" + e.star_level;
            t.Find("star_back").GetComponent<UISprite>().spriteName = "battle_7_" + e.star_level;
        }
    }
    #endregion
    #region 拍卖返回
    /// <summary>
    /// Auction state reply. On success it fills the highest bid, own bid, bidder name, hero card
    /// and base price, stores the end time and marks the auction as running, then redraws the
    /// countdown. On sync_error 2 the auction is marked closed.
    /// </summary>
    private void HandleAuction(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            int top10 = dt.GetInt("top10");
            int hero_id = dt.GetInt("hero_id");
            maxgold.text = dt.GetInt("maxgold") + "";
            mygold.text = dt.GetInt("mygold") + "";
            user_name.text = dt.GetUtfString("user_name") + "";
            CsvData csvData = (CsvData)GlobalData.csvTable[hero_id.ToString()];
            hero_name.text = csvData.name;
            hero_name_1.text = Helper.GetLocalizationValue(csvData.nickname_key);
            BasePrice.text = csvData.auction_gold + "";
            // getfive_element maps elements 1 to 5 to a back sprite; other values give null.
            five_element_back.gameObject.GetComponent<UISprite>().spriteName = getfive_element(csvData.five_element);
            UpdateCard(csvData.card, portrait.gameObject.GetComponent<UITexture>(), new Vector3(300, 300, 1));
            end = dt.GetInt("endtime");
            isauction = true;
            Updatetime();
        }
        else if (sync_error == 2)
        {
            isauction = false;
            UIToast.Create(Helper.GetLocalizationValue("event_auction_3"));
        }
    }
    #endregion

    #region 变身回调
    /// <summary>
    /// Draw request, skipped when Helper.isfull() reports true. Both turnplate buttons stay unbound
    /// until the animation ends and get_birth rebinds them, or until Birthback rebinds them on
    /// sync_error 4.
    /// </summary>
    private void OnAuctionbirth(GameObject sender)
    {
        if (!Helper.isfull())
        {
            UIEventListener.Get(BirthButton.gameObject).onClick = null;
            UIEventListener.Get(ResetBirthButton.gameObject).onClick = null;
            NetworkManager.Instance.SendRequest(new SFSObject(), Comands.birth, true, Birthback);
        }
    }
    /// <summary>
    /// Reset request; ResetBirthback charges the price and redraws.
    /// </summary>
    private void OnAuctionresetbirth(GameObject sender)
    {
        NetworkManager.Instance.SendRequest(new SFSObject(), Comands.reset_birth, true, ResetBirthback);
    }

    /// <summary>
    /// Draw reply. On success it stores the stop box, charges 200 gold locally if no free draw was
    /// left, and replaces userInfo while keeping wheat and shiqi. It then adds the won hero,
    /// equipment or item and starts the blink phase. Other codes show toasts; sync_error 4 redraws
    /// the turnplate from the reply and rebinds its buttons.
    /// </summary>
    public void Birthback(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            result = dt.GetInt("item");
            int item_id = dt.GetInt("itemid");
            int type = dt.GetInt("type");
            ISFSObject itemobj = dt.GetSFSObject("itemobj");
            // freetimes still holds the value from the last redraw, which is the count before this
            // draw.
            if (freetimes == 0)
            {
                Helper.SetResourceCount("Gold", -200);
            }
            int wheat = GlobalData.userInfo.wheat_count;
            int shiqi = GlobalData.userInfo.shiqi_count;
            ISFSObject data = dt.GetSFSObject("userinfo");
            GlobalData.userInfo = new UserInfo(data);
            GlobalData.userInfo.wheat_count = wheat;
            GlobalData.userInfo.shiqi_count = shiqi;
            // Type 0 adds a hero and type 2 an equipment; anything else is merged into the bag by
            // id, like the reel rewards.
            if (null != itemobj)
            {
                if (type == 0)
                {
                    UserHero userHero = new UserHero(itemobj);
                    GlobalData.UserHeroList.Add(userHero);
                }else if (type == 2)
              {
                  UserEquipment ut = new UserEquipment(itemobj);
                  GlobalData.userEquipmentList.Add(ut);
              }
                else
                {
                    UserBag userbag = new UserBag(itemobj);
                    UserBag um = null;
                    foreach (UserBag o in GlobalData.userBagList)
                    {
                        if (o.id == userbag.id)
                        {
                            um = o;
                            o.CopyFrom(userbag);
                            break;
                        }
                    }
                    if (um == null)
                    {
                        GlobalData.userBagList.Add(userbag);
                    }
                }
            }
            // A result above 11 cannot name a box, so the box showing the "birth" view set by
            // updateBirth is used instead. EndBirth needs a value from 0 to 11 to stop.
            if (result > 11)
            {
                for (int i = 0; i < 12; i++)
                {
                    Transform t = birthbox.transform.Find("turnplate/boxs/box_" + (i + 1));
                    if (t.transform.Find("birth").gameObject.activeSelf)
                    {
                        result = i;
                        break;
                    }
                }
            }
            // Starts the Update-driven sequence: blink, sweep to the result, hold, then reload.
            starton = true;
        }
        else if (sync_error == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("event_auction_3"));
        }
        else if (sync_error == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_28"));

        }
        else if (sync_error == 4)
        {
            // The reply carries a fresh birth object, so the turnplate is redrawn from it and the
            // buttons are made live again.
            ISFSObject birthobj = dt.GetSFSObject("birthobj");
            updateBirth(birthobj);
            UIEventListener.Get(BirthButton.gameObject).onClick = OnAuctionbirth;
            UIEventListener.Get(ResetBirthButton.gameObject).onClick = OnAuctionresetbirth;
        }
    }
    /// <summary>
    /// Reset reply. On success it charges the reset price for the draw count shown before the
    /// reset. It then redraws from the reply and replaces userInfo while keeping wheat and shiqi.
    /// </summary>
    public void ResetBirthback(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            // Must run before updateBirth overwrites birthtimes. Example: 2 draws gives 100 * 2 -
            // 500 = -300, the 300 shown on the label.
            if (birthtimes < 5)
            {
                Helper.SetResourceCount("Gold", 100 * birthtimes - 500);
            }
            ISFSObject birthobj = dt.GetSFSObject("birthobj");
            updateBirth(birthobj);
            int wheat = GlobalData.userInfo.wheat_count;
            int shiqi = GlobalData.userInfo.shiqi_count;
            ISFSObject data = dt.GetSFSObject("userinfo");
            GlobalData.userInfo = new UserInfo(data);
            GlobalData.userInfo.wheat_count = wheat;
            GlobalData.userInfo.shiqi_count = shiqi;
        }
        else if (sync_error == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("event_auction_3"));

        }
        else if (sync_error == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_28"));
        }
    }
    #endregion
    #region 拍卖回调

    private void OnAuctionAction1(GameObject sender)
    {
        NetworkManager.Instance.SendRequest(new SFSObject(), "h", true, Auctionback);
    }

    /// <summary>
    /// Hides the vote page.
    /// </summary>
    private void OnBackVotePage(GameObject sender)
    {
        votePage.gameObject.SetActive(false);
    }


    /// <summary>
    /// Sends the picked hero's name_key as the hope vote; SetVoteback handles the reply.
    /// </summary>
    private void OnSetVotePage(GameObject sender)
    {
        ISFSObject dt = new SFSObject();
        dt.PutUtfString("hero_name", voteheroDate.name_key);
        NetworkManager.Instance.SendRequest(dt, Comands.sethopehero, true, SetVoteback);
    }
    /// <summary>
    /// Vote reply. On success it shows the vote list. Unless the reply carries "new", it stores the
    /// vote time and disables the vote button until the next day. sync_error 2 treats the player as
    /// having voted now and disables the button as well.
    /// </summary>
    public void SetVoteback(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            votePage.gameObject.SetActive(true);
            OpenVotePage(dt);
            if (dt.ContainsKey("new"))
            {
            }
            else
            {
                GlobalData.userInfo.last_setauction_time = dt.GetInt("last_setauction_time");
                setVoteBtn.Find("normal").gameObject.SetActive(false);
                setVoteBtn.Find("disable").gameObject.SetActive(true);
                UIEventListener.Get(setVoteBtn.Find("normal").gameObject).onClick = null;
            }
        }
        else if (sync_error == 2)
        {
            GlobalData.userInfo.last_setauction_time = Helper.GetCurrentTime();
            setVoteBtn.Find("normal").gameObject.SetActive(false);
            setVoteBtn.Find("disable").gameObject.SetActive(true);
            UIEventListener.Get(setVoteBtn.Find("normal").gameObject).onClick = null;
            UIToast.Create(Helper.GetLocalizationValue("已投票"));
        }
    }

    /// <summary>
    /// Asks for the vote list; Voteback opens the page with it.
    /// </summary>
    private void OnGetVotePage(GameObject sender)
    {
        NetworkManager.Instance.SendRequest(new SFSObject(), Comands.gethopehero, true, Voteback);
    }

    public void Voteback(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            votePage.gameObject.SetActive(true);
            OpenVotePage(dt);
        }
    }

    /// <summary>
    /// Fills the vote slots in reply order. Each hero_name is matched against name_key by scanning
    /// csvTable keys "1" to Count. The first slot is highlighted and its hero shown on the card,
    /// and each slot's Data keeps hero_name for OnChooseVotehero.
    /// </summary>
    public void OpenVotePage(ISFSObject dt)
    {
        ISFSArray array = dt.GetSFSArray("heros");
        for (int i = 0; i < array.Size(); i++)
        {
            string hero_name = array.GetSFSObject(i).GetUtfString("hero_name");
            int hope_value = array.GetSFSObject(i).GetInt("hope_value");
            CsvData csvData = new CsvData();
            for (int j = 1; j <= GlobalData.csvTable.Count; j++)
            {
                csvData = (CsvData)GlobalData.csvTable[j.ToString()];
                if (csvData.name_key.Equals(hero_name))
                    break;
            }
            votehero.Find(i + 1 + "/head/portrait").GetComponent<UISprite>().spriteName = csvData.portrait;
            votehero.Find(i + 1 + "/halo").gameObject.SetActive(false);
            votehero.Find(i + 1 + "/voteNumb/numb").GetComponent<UILabel>().text = hope_value + "";
            // Preselecting slot 1 also sets voteheroDate, so a vote sent without choosing goes to
            // the first hero.
            if (i == 0)
            {
                votehero.Find(i + 1 + "/halo").gameObject.SetActive(true);
                voteheroDate = csvData;
                UpdateCard(voteheroDate.card, voteherocard.Find("portrait").GetComponent<UITexture>(), new Vector3(300, 300, 1));
                votehero_name.text = voteheroDate.name;
            }
            votehero.Find((i + 1) + "").GetComponent<UIButton>().Data = hero_name;
            UIEventListener.Get(votehero.Find((i + 1) + "").gameObject).onClick = OnChooseVotehero;
        }
    }

    /// <summary>
    /// Moves the highlight to the clicked slot and shows its hero. voteheroDate changes only when a
    /// csvTable entry's name_key matches.
    /// </summary>
    private void OnChooseVotehero(GameObject sender)
    {
        foreach (Transform t in votehero)
        {
            t.Find("halo").gameObject.SetActive(false);
        }
        sender.transform.Find("halo").gameObject.SetActive(true);
        string hero_name = (string)sender.GetComponent<UIButton>().Data;
        CsvData csvData = new CsvData();
        for (int i = 1; i <= GlobalData.csvTable.Count; i++)
        {
            csvData = (CsvData)GlobalData.csvTable[i.ToString()];
            if (csvData.name_key.Equals(hero_name))
            {
                voteheroDate = csvData;
                break;
            }
        }
        UpdateCard(voteheroDate.card, voteherocard.Find("portrait").GetComponent<UITexture>(), new Vector3(300, 300, 1));
        votehero_name.text = voteheroDate.name;
    }

    /// <summary>
    /// Bid button. The increment is 10, 100 or 500, taken from the button's name, with 10 as the
    /// default. A bid is sent only if Helper.CheckResourceIsEnough accepts the amount and the
    /// auction is running.
    /// </summary>
    private void OnAuctionAction(GameObject sender)
    {
        num = 10;
        if (sender.transform.name.Equals("gold_10"))
        {
            num = 10;
        }
        else if (sender.transform.name.Equals("gold_100"))
        {
            num = 100;
        }
        else if (sender.transform.name.Equals("gold_500"))
        {
            num = 500;
        }

        if (!Helper.CheckResourceIsEnough(2, num))
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_28"));
            return;
        }
        if (isauction)
        {
            ISFSObject dt = new SFSObject();
            dt.PutInt("increment", num);
            NetworkManager.Instance.SendRequest(dt, Comands.auction, true, Auctionback);
            Debug.Log("OnAuctionAction!!!!!!");
        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("event_auction_3"));
        }
    }

    /// <summary>
    /// Bid reply. On success it redraws the bid labels and deducts num gold locally. On sync_error
    /// 2 it shows a toast and leaves the gold unchanged.
    /// </summary>
    public void Auctionback(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            int top10 = dt.GetInt("top10");
            maxgold.text = dt.GetInt("maxgold") + "";
            mygold.text = dt.GetInt("mygold") + "";
            user_name.text = dt.GetUtfString("user_name") + "";
            Helper.SetResourceCount("Gold", -num);
            isauction = true;
        }
        else if (sync_error == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("event_auction_2"));
        }
    }
    /// <summary>
    /// Maps a five-element value to a back sprite name: 1 to 5 give fixed sprites and anything else
    /// gives null.
    /// </summary>
    private string getfive_element(int five_element)
    {
        switch (five_element)
        {
            case 1:
                return "herosys_79";
            case 2:
                return "herosys_86";
            case 3:
                return "herosys_87";
            case 4:
                return "herosys_84";
            case 5:
                return "herosys_85";
            default:
                return null;
        }
    }

    #endregion
    #region 时间

    /// <summary>
    /// Redraws every visible countdown and keeps isRefresh on while one is still running. The
    /// auction page takes priority; otherwise the worship section on show is updated. Each
    /// countdown subtracts Helper.GetCurrentTime from a stored end time and formats the difference
    /// with Helper.GetFormatTime.
    /// </summary>
    private void Updatetime()
    {
        int now = Helper.GetCurrentTime();
        // Reading sale here creates the auction page if it does not exist yet.
        if (sale.gameObject.activeSelf)
        {
            if (end - now >= 0)
            {
                endtime.text = Helper.GetFormatTime(end - now);
                endtimetxt.gameObject.SetActive(false);
                isRefresh = true;
            }
            else
            {
                // Once the end time has passed, a closed auction shows dashes and a running one
                // shows a localised end text; refreshing then stops.
                if (!isauction)
                {
                    endtime.text = "--:--:--";

                }
                else
                {
                    endtime.text = Helper.GetLocalizationValue("EventPage_1");
                }
                endtimetxt.gameObject.SetActive(false);
                isRefresh = false;
            }
        }
        else if (WorshipPage != null && WorshipPage.gameObject.activeSelf)
        {
            if (worshipPage.Find("1").gameObject.activeSelf)
            {
                // Rows whose return time has passed swap the countdown for the returned mark.
                for (int i = 0; i < worshipendtime.Length; i++)
                {
                    if (worshipendtime[i] - now >= 0)
                    {
                        playtop.Find(i + 1 + "_player/time/time").gameObject.SetActive(true);
                        playtop.Find(i + 1 + "_player/time/return").gameObject.SetActive(false);
                        playtop.Find(i + 1 + "_player/time/time").GetComponent<UILabel>().text = Helper.GetFormatTime(worshipendtime[i] - now);
                        isRefresh = true;
                    }
                    else
                    {
                        playtop.Find(i + 1 + "_player/time/time").gameObject.SetActive(false);
                        playtop.Find(i + 1 + "_player/time/return").gameObject.SetActive(true);
                    }
                }
                // The envoy's return time is shown while it lasts, then the activity end time.
                // Once both have passed, the label keeps its last text.
                if (envoytime - now >= 0)
                {
                    Label_end_title.text = "使节归朝时间：";
                    Label_time.text = Helper.GetFormatTime(envoytime - now);
                    isRefresh = true;
                }
                else if (last_moment - now >= 0)
                {
                    Label_end_title.text = "活动剩余时间：";
                    Label_time.text = Helper.GetFormatTime(last_moment - now);
                    isRefresh = true;
                }
                // A value of 0 means the player has not fought. A time in the future counts down,
                // and a past one shows the returned text.
                if (mytime == 0)
                {
                    Label_retime.text = "未出战";
                }
                else if (mytime - now >= 0)
                {
                    Label_retime.text = Helper.GetFormatTime(mytime - now);
                    isRefresh = true;
                }
                else
                {
                    Label_retime.text = "已归营";
                }

            }
            else if (worshipPage.Find("2").gameObject.activeSelf)
            {
                for (int i = 0; i < playerlistendtime.Length; i++)
                {
                    // The 1800 is added here. Example: begintime 1000 and now 2000 give 1000 -
                    // 2000 + 1800 = 800 left. At now 2801 the row shows the returned text and
                    // SetColor is called with false on its fight button.
                    if (playerlistendtime[i] - now + 1800 >= 0)
                    {
                        playerlist.Find(i + 1 + "/return_time/time").GetComponent<UILabel>().text = Helper.GetFormatTime(playerlistendtime[i] - now + 1800);
                        isRefresh = true;
                    }
                    else
                    {
                        playerlist.Find(i + 1 + "/return_time/time").GetComponent<UILabel>().text = "已归营";
                        ControlFight.mControlFight.SetColor(playerlist.Find(i + 1 + "/Button").GetComponent<Transform>().gameObject, false);//出战
                    }
                }
            }
            else if (worshipPage.Find("rank_list").gameObject.activeSelf)
            {

            }
        }

    }
    #endregion

    #region 朝拜
    /// <summary>
    /// PvE fight against the envoy. The button is unbound until CallBattlePve binds it again. When
    /// the attacks used reach the envoy's free count, a tip box shows the gold cost with OnWgPve1
    /// as its callback; otherwise the fight starts directly.
    /// </summary>
    public void OnWgPve(GameObject obj)
    {
        UIEventListener.Get(Button_player.gameObject).onClick = null;
        if (mAtktimes >= envoy.free_attack_count)
        {
            string s = Helper.GetLocalizationValue("Worship_msg_1");
            // The message template's "{0}" is replaced by the envoy's count_cost_gold.
            s = s.Replace("{0}",envoy.count_cost_gold.ToString());
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", s, null, OnWgPve1, null, 1, null);
        }
        else
        {
            PveInfo info = new PveInfo();
            ControlFight.mControlFight.OnFight(ControlFight.BattleType.WgPve, info, CallBattlePve);
        }
    }

    /// <summary>
    /// Starts the PvE fight without the free-count check.
    /// </summary>
    public void OnWgPve1(ISFSObject dt)
    {
        PveInfo info = new PveInfo();
        ControlFight.mControlFight.OnFight(ControlFight.BattleType.WgPve, info, CallBattlePve);

    }

    /// <summary>
    /// PvP fight against the player whose user_id is in the button Data; CallBattlePvP handles the
    /// result.
    /// </summary>
    public void OnWgPvP(GameObject obj)
    {
        ControlFight.mControlFight.SetColor(obj,false);
        UIButton ub = obj.GetComponent<UIButton>();
        int user_id = (int)ub.Data;
        PveInfo info = new PveInfo();
        info.id = user_id;
        ControlFight.mControlFight.OnFight(ControlFight.BattleType.WgPvp, info, CallBattlePvP);
        ControlFight.mControlFight.SetColor(obj, true);
    }

    /// <summary>
    /// PvE result. It reads the reply ControlFight keeps in mData and, like HandleWorship, redraws
    /// section "1" or opens the final ranking. It also replaces userInfo when the reply has one,
    /// keeping wheat and shiqi, and rebinds the fight button.
    /// </summary>
    public void CallBattlePve(object obj)
    {
        int sync_error = (int)obj;
        ISFSObject dt = ControlFight.mControlFight.mData;
        int end = dt.GetInt("end");
        int mTop = dt.GetInt("mTop");
        if (end == 0)
        {
            int envoy_type = dt.GetInt("envoy_type");
            int envoy_lv = dt.GetInt("envoy_lv");
            int silver_count = dt.GetInt("silver_count");
            int surSilver = dt.GetInt("surSilver");
            int mSilver = dt.GetInt("mSilver");
            last_moment = dt.GetInt("last_moment");
            ISFSArray playertop = dt.GetSFSArray("playertop");
            envoytime = dt.GetInt("envoytime");
            if (dt.ContainsKey("mTime"))
            {
                mytime = dt.GetInt("mTime");
            }
            if (dt.ContainsKey("mAtkTimes"))
            {
                mAtktimes = dt.GetInt("mAtkTimes");
            }
            if (dt.ContainsKey("userinfo"))
            {
                int wheat = GlobalData.userInfo.wheat_count;
                int shiqi = GlobalData.userInfo.shiqi_count;
                ISFSObject data = dt.GetSFSObject("userinfo");
                GlobalData.userInfo = new UserInfo(data);
                GlobalData.userInfo.wheat_count = wheat;
                GlobalData.userInfo.shiqi_count = shiqi;
            }
            envoy = (Envoy)GlobalData.EnvoyList[envoy_type + "_" + envoy_lv];
            // This title joins the envoy name and silver_count in one line, while HandleWorship
            // shows silver_count on its own.
            Label_tittle.text = Helper.GetLocalizationValue(envoy.envoy_name)+"携"+silver_count+"银锭前来朝拜";
            Label_silver.text = surSilver + "";
            Label_mysilver.text = mSilver + "";
            foreach (Transform t in playtop)
            {
                t.Find("Lv").GetComponent<UILabel>().text = 0 + "";
                t.Find("sliver").GetComponent<UILabel>().text = 0 + "";
                t.Find("name").GetComponent<UILabel>().text = "暂无玩家";
                t.Find("time/time").GetComponent<UILabel>().text = "00:00:00";
            }
            if (playertop.Size() > 0)
            {
                for (int i = 1; i <= playertop.Size(); i++)
                {
                    playtop.Find(i + "_player/Lv").GetComponent<UILabel>().text = "" + playertop.GetSFSObject(i - 1).GetInt("level");
                    playtop.Find(i + "_player/sliver").GetComponent<UILabel>().text = playertop.GetSFSObject(i - 1).GetInt("silver_count") + "";
                    playtop.Find(i + "_player/name").GetComponent<UILabel>().text = playertop.GetSFSObject(i - 1).GetUtfString("user_name");
                    worshipendtime[i - 1] = playertop.GetSFSObject(i - 1).GetInt("begintime") + 1800;
                }
            }
            Updatetime();
        }
        else if (end == 1)
        {
            OnOpenPlayerTopPage(dt);
        }
        UIEventListener.Get(Button_player.gameObject).onClick = OnWgPve;
    }

    /// <summary>
    /// Battle result for a player fight. It redraws section "2" the same way as HandleWorshipTop,
    /// with hero slots "0" to "3". Any end value other than 0 opens the final ranking
    /// page.
    /// </summary>
    public void CallBattlePvP(object obj)
    {
        int sync_error = (int)obj;
        ISFSObject dt = ControlFight.mControlFight.mData;
            int end = dt.GetInt("end");
            if (end == 0)
            {
                worshipPage.Find("1").gameObject.SetActive(false);
                worshipPage.Find("2").gameObject.SetActive(true);
                worshipPage.Find("rank_list").gameObject.SetActive(false);
                int mSilver = dt.GetInt("mSilver");
                int mTop = dt.GetInt("mTop");
                
                if (dt.ContainsKey("mTime"))
                {
                    mytime = dt.GetInt("mTime");
                }
                ISFSArray playerList = dt.GetSFSArray("playerList");
                Label_mysilver2.text = mSilver + "";
                Label_mytop.text = (mTop == 0) ? Helper.GetLocalizationValue("ycls_no_rank") : "第" + mTop + "名";
                foreach (Transform t in playerlist)
                {
                    t.gameObject.SetActive(false);
                }
                if (playerList.Size() == 0)
                {
                }
                else
                {
                    for (int i = 0; i < playerList.Size(); i++)
                    {
                        playerlist.Find(i + 1 + "").gameObject.SetActive(true);
                        playerlist.Find(i + 1 + "/Lv").GetComponent<UILabel>().text = "Lv" + playerList.GetSFSObject(i).GetInt("level");
                        playerlist.Find(i + 1 + "/name/name").GetComponent<UILabel>().text = playerList.GetSFSObject(i).GetUtfString("user_name");
                        playerlist.Find(i + 1 + "/rank/numb").GetComponent<UILabel>().text = playerList.GetSFSObject(i).GetInt("top") + "";
                        playerlist.Find(i + 1 + "/sliver/numb").GetComponent<UILabel>().text = playerList.GetSFSObject(i).GetInt("silver_count") + "";
                        // As in HandleWorshipTop, begintime is stored raw and Updatetime adds the
                        // 1800.
                        playerlistendtime[i] = playerList.GetSFSObject(i).GetInt("begintime");
                        foreach (Transform t in playerlist.Find(i + 1 + "/heros"))
                        {
                            t.gameObject.SetActive(false);
                        }
                        for (int j = 0; j < 4; j++)
                        {
                            if (playerList.GetSFSObject(i).ContainsKey(j + ""))
                            {
                                CsvData c = (CsvData)GlobalData.csvTable[playerList.GetSFSObject(i).GetInt(j + "").ToString()];
                                Transform t = playerlist.Find(i + 1 + "/heros/" + j);
                                t.gameObject.SetActive(true);
                                UISprite icon = t.Find("icon").GetComponent<UISprite>();
                                icon.spriteName = c.portrait;
                                UISprite fiv = t.Find("five_element").GetComponent<UISprite>();
                                SetHeroFiveElementIcon(c,fiv);
                                Transform stars = t.Find("stars");
                                if (stars != null)
                                {
                                    SetHeroStarLevel(c.grade, stars);
                                }
                                UISprite kuang = t.Find("kuang").GetComponent<UISprite>();
                                kuang.spriteName = "card_frame_" + c.grade;
                                Transform star_back = t.Find("star_back");
                                if (star_back != null)
                                {
                                    star_back.GetComponent<UISprite>().spriteName = "battle_7_" + c.grade;
                                }
                            }
                        }
                        Transform bt = playerlist.Find(i + 1 + "/Button");
                        bt.GetComponent<UIButton>().Data = playerList.GetSFSObject(i).GetInt("user_id");
                        UIEventListener.Get(bt.gameObject).onClick = OnWgPvP;
                        ControlFight.mControlFight.SetColor(playerlist.Find(i + 1 + "/Button").GetComponent<Transform>().gameObject, true);//出战
                    }
                }
                Updatetime();
            }
            else
            {
                OnOpenPlayerTopPage(dt);
            }
    }
    #endregion
    #region 骰子
    /// <summary>
    /// Gold needed to open a reel. It is 0 when a stack of the reel's key with a nonzero count
    /// exists, which means paying with a key; otherwise it is the record's open_gold.
    /// </summary>
    private int buttonlabel(SlotMachine sm)
    {
        int i = 0;
        UserBag ub = Helper.GetUserBagByItemId(sm.open_key);
        if (ub == null || ub.num == 0)
        {
            i = sm.open_gold;
        }
        Debug.Log("result=" + i);
        return i;
    }

    /// <summary>
    /// Keys held for a reel: the sum of num over every bag entry of the key item with state 0.
    /// Example: two stacks of 3 and 2 give 5.
    /// </summary>
    private int getcountkey(SlotMachine sm)
    {
        int i = 0;
        foreach (UserBag ub in GlobalData.userBagList)
        {
            if (ub.item_id == sm.open_key && ub.state == 0)
            {
                i += ub.num;
            }
        }
        Debug.Log("result=" + i);
        return i;
    }
    #endregion
    #region 菜单事件
    /// <summary>
    /// Closes this page with the destroy setting from Config and returns to the previous page.
    /// </summary>
    private void OnReturnAction(GameObject sender)
    {
        CloseCurrentPage(true, Config.IsDestroy);
        OpenPreviousPage();
    }
    #endregion

    #region 英雄试炼
    /// <summary>
    /// Hides the clicked object; used to dismiss the reel result panels.
    /// </summary>
    public void OnClose(GameObject obj)
    {
        obj.gameObject.SetActive(false);
    }
    /// <summary>
    /// Opens the YclsPage tab and initialises it; both sender cases do the same.
    /// </summary>
    public void OnYclsAction(GameObject sender)
    {
        if (mBtn == mBtnList[2])
            return;
         mBtnList[2].TabState(UITabBtn.State.Press);
        ShowTab(yclsPage.transform);
        mBtn = mBtnList[2];

        if (sender == null)
        {
            yclsPage.GetComponent<YclsPage>().Initialize();
        }
        else
        {
            yclsPage.GetComponent<YclsPage>().Initialize();
        }
    }
    /// <summary>
    /// Shows the boss page and initialises it without changing the pressed tab.
    /// </summary>
    public void OnBossAction(GameObject sender)
    {
        ShowTab(BossPage.transform);
        BossPage.Initialize();
    }

    #endregion



    #region 英烈传
    /// <summary>
    /// Opens the YjlsPage tab and initialises it each time the tab is entered.
    /// </summary>
    public void OnYjlsAction(GameObject sender)
    {
        if (mBtn == mBtnList[3])
            return;

        mBtnList[3].TabState(UITabBtn.State.Press);
        ShowTab(YjlsPage.transform);
        mBtn = mBtnList[3];
        YjlsPage.Initialize();
    }

    //推送通知打开英烈传页面
    public void OnYjlsAction(ISFSObject dt)
    {
        ShowTab(YjlsPage.transform );
        YjlsPage.Initialize();
    }
    #endregion

    /// <summary>
    /// Resets the current tab button to normal, hides every created sub-page whose name differs
    /// from t, then shows t. Pages that do not exist yet are skipped, so this never loads a prefab.
    /// Callers set mBtn after calling it.
    /// </summary>
    public void ShowTab(Transform t)
    {
        if (mBtn != null)
        {
            mBtn.TabState(UITabBtn.State.Nor);
        }
        // Pages are matched by object name, so t stays visible only when it carries the same name
        // as its own field's instance.
        if (Sale != null)
        {
            if (t.name != Sale.name)
            {
                Sale.gameObject.SetActive(false);
            }
        }
        if (Birthbox != null)
        {
            if (t.name != Birthbox.name)
            {
                Birthbox.gameObject.SetActive(false);
            }
        }
        if (Itemturntable != null)
        {
            if (t.name != Itemturntable.name)
            {
                if (Itemturntable != null) { Itemturntable.gameObject.SetActive(false); }
            }
        }
        if (WorshipPage != null)
        {
            if (t.name != WorshipPage.name)
            {
                if (WorshipPage != null) { WorshipPage.gameObject.SetActive(false); }
                worshipPage.gameObject.SetActive(false);
            }
        }
        if (DouJiuPage != null)
        {
            if (t.name != DouJiuPage.name)
            {
                if (DouJiuPage != null) { DouJiuPage.gameObject.SetActive(false); }
                DouJiuPage.gameObject.SetActive(false);
            }
        }
        if (ycls != null)
        {
            if (t.name != ycls.name)
            {
                if (ycls != null) { ycls.gameObject.SetActive(false); }
                ycls.gameObject.SetActive(false);
            }
        }
        if (yjls != null)
        {
            if (t.name != yjls.name)
            {
                if (yjls != null) { yjls.gameObject.SetActive(false); }
                yjls.gameObject.SetActive(false);
            }
        }
        if (boss != null)
        {
            if (t.name != boss.name)
            {
                if (boss != null) { boss.gameObject.SetActive(false); }
                boss.gameObject.SetActive(false);
            }
        }
        t.gameObject.SetActive(true);
    }

    #region 斗酒大赛

    /// <summary>
    /// Drinking contest tab. Binds the start button and sets its state at once; Update then keeps
    /// refreshing it every frame.
    /// </summary>
    private void OnDoujiuAction(GameObject sender)
    {
        if (mBtn == mBtnList[4])
            return;
        mBtnList[4].TabState(UITabBtn.State.Press);
        ShowTab(douJiuPage);
        mBtn = mBtnList[4];
        UIEventListener.Get(douJiuPage.Find("start").gameObject).onClick = OnHaveWineAction;

        UpdateDoujiuUI();
    }

    /// <summary>
    /// Sends the drink request; HandleDouJiu applies the reply.
    /// </summary>
    private void OnHaveWineAction(GameObject sender)
    {
        ISFSObject dt = SFSObject.NewInstance();
        NetworkManager.Instance.SendRequest(dt, Comands.doujiu, true, HandleDouJiu);
    }

    /// <summary>
    /// Drink reply. Codes 2 and 3 show toasts and stop. Any other code is taken as success and sets
    /// wheat, shiqi and the last drink time from the reply; these are the values other handlers
    /// carry over when replacing userInfo.
    /// </summary>
    private void HandleDouJiu(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        if (sync_error == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("doujiu_is_not_open"));
            return;
        }
        if (sync_error == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("wheat_or_shiqi_is_full"));
            return;
        }
        int wheat = dt.GetInt("wheat");
        int shiqi = dt.GetInt("shiqi");
        int dtime = dt.GetInt("dtime");

        GlobalData.userInfo.wheat_count = wheat;
        GlobalData.userInfo.shiqi_count = shiqi;
        GlobalData.userInfo.last_doujiu_time = dtime;

        UIToast.Create(Helper.GetLocalizationValue("hero_bag_9") + Helper.GetLocalizationValue("hero_bag_10"));
    }

    /// <summary>
    /// Runs every frame from Update, but only while the page exists and is active in the hierarchy.
    /// It shows the "Start" child and enables the collider on "start" only inside an open window,
    /// so the button cannot be clicked outside one.
    /// </summary>
    private void UpdateDoujiuUI()
    {
        if (DouJiuPage != null && DouJiuPage.gameObject.activeInHierarchy)
        {
            UITexture t = douJiuPage.Find("start").GetComponent<UITexture>();
            GameObject go = douJiuPage.Find("Start").gameObject;
            if (IsOpenDouJiuActivity())
            {
                go.SetActive(true);
                t.GetComponent<BoxCollider>().enabled = true;
            }
            else
            {
                go.SetActive(false);
                t.GetComponent<BoxCollider>().enabled = false;
            }
        }
    }

    /// <summary>
    /// True inside either of today's local windows, 12:00 to 14:00 and 18:00 to 20:00, if the
    /// player may still drink in it. Window edges are turned into Unix seconds (ticks minus the
    /// ticks at 1970-01-01, divided by 10^7) and shifted by GlobalData.time_diff before being
    /// compared with Helper.GetCurrentTime.
    /// </summary>
    private bool IsOpenDouJiuActivity()
    {
        bool b;
        int currentT = Helper.GetCurrentTime();
        System.DateTime time = System.DateTime.Now;
        DateTime start = new DateTime(time.Year, time.Month, time.Day, 12, 0, 0);
        DateTime end1 = start.AddHours(2);
        DateTime start2 = start.AddHours(6);
        DateTime end2 = start.AddHours(8);
        int start2T1 = (int)((start.ToUniversalTime().Ticks - 621355968000000000) / 10000000) + GlobalData.time_diff;
        int end2T1 = (int)((end1.ToUniversalTime().Ticks - 621355968000000000) / 10000000) + GlobalData.time_diff;
        int start2T2 = (int)((start2.ToUniversalTime().Ticks - 621355968000000000) / 10000000) + GlobalData.time_diff;
        int end2T2 = (int)((end2.ToUniversalTime().Ticks - 621355968000000000) / 10000000) + GlobalData.time_diff;
        // The first window is open if the last drink was before today's zero time. The second is
        // open if the last drink lies outside that window, so a drink at 13:00 still allows one at
        // 19:00. Both bounds are inclusive.
        if ((currentT >= start2T1 && currentT <= end2T1 && Helper.GetNowadayZeroDate() > GlobalData.userInfo.last_doujiu_time) || (currentT >= start2T2 && currentT <= end2T2 && (GlobalData.userInfo.last_doujiu_time < start2T2 || GlobalData.userInfo.last_doujiu_time > end2T2)))
        {
            b = true;
        }
        else
        {
            b = false;
        }
        return b;
    }

    #endregion
    /// <summary>
    /// Toggles the given object's visibility.
    /// </summary>
    public void WgLookInfo(GameObject obj)
    {
        obj.gameObject.SetActive(!obj.activeInHierarchy);
    }

    /// <summary>
    /// Toggles the reel help panel. It is bound to both InfoButton and GameInfo, so clicking the
    /// panel itself hides it.
    /// </summary>
    public void itemturntableInfo(GameObject obj)
    {
        GameInfo.gameObject.SetActive(!GameInfo.gameObject.activeInHierarchy);
    }
}
