/*
 * Drives a main-menu page that wires its buttons to open other pages, sends server requests, and
 * applies their replies to GlobalData and the UI. A check-in request fills a four-slot turntable
 * from the reply through showTurnplay, then spins a pointer to the awarded slot. That spin is two
 * coroutines, StartRota and RotaAni, coordinated through the shared mRota field; MoveRota then
 * settles the pointer, and RotaEnd shows the prize. Initialize refreshes the lineup, the
 * timing-gift button and a count badge, then asks the server for message flags that decide whether
 * the message button's dot is shown. A free-bag request merges the returned items into the bag
 * list and shows per-item gains in TipBox.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;

public class MainPageUI : UinfoBattleFunctionsUI
{
    private GameObject callBackObj;
    public Transform TipBox;
    private GameObject buttonsObj;
    private GameObject contentsObj;
    public KeepTimeGiftPage mKeepTimeGiftPage;
    /// <summary>
    /// Passed to SzRobFragsUI.Initialize by HandleAttackItem together with m_cur_uc; no method here
    /// assigns either field.
    /// </summary>
    private int mfrag_id;
    private Building m_cur_uc;
    public GameObject mTP;
    /// <summary>
    /// Name of the item won by the latest check-in. HandleCheckIn sets it and RotaEnd writes it
    /// into the turntable label.
    /// </summary>
    string str;
    /// <summary>
    /// Number of earlier draws, read from the reply's "times" in showTurnplay. RotaEnd uses it to
    /// choose award slot mIndex + 1 for the new prize.
    /// </summary>
    int mIndex;
    /// <summary>
    /// Item id won by the latest check-in; RotaEnd uses it to look up the prize icon.
    /// </summary>
    int m_item_id;
    /// <summary>
    /// Per-step rotation in degrees, shared by the spin coroutines. StartRota sets it to -30 for
    /// the fast phase and back to -20 to tell RotaAni to start settling, so -20 also serves as the
    /// "stop spinning" value.
    /// </summary>
    int mRota = -20;
    public UIPlayAnimation mUIPlayAnimation;
    public Animator mAnimator;
    /// <summary>
    /// False until the first OnEnable has played the button animation from the start; later enables
    /// jump to the current clip instead.
    /// </summary>
    bool Is_Init = false;
    protected override void Awake()
    {
        base.Awake();
       
        // Cached here so UpdateMainPage can reactivate both containers without searching again.
        buttonsObj = thisTrans.Find("buttons").gameObject;
        contentsObj = thisTrans.Find("Contents").gameObject;
    }
    protected override void OnEnable()
    {
        
        base.OnEnable();
        base.Initialize();

        // Only buttons[8] is null-checked; every other index used below must be assigned or Get
        // throws.
        if (this.buttons[8] != null)
        {
            UIEventListener.Get(this.buttons[8]).onClick += this.OnClickWorldBoss;
        }

        UIEventListener.Get(this.buttons[11]).onClick += this.OnTuJianAction;
        UIEventListener.Get(this.buttons[12]).onClick += this.OnShopAction;
        UIEventListener.Get(this.buttons[13]).onClick += this.OnMsgAction;
        UIEventListener.Get(this.buttons[14]).onClick += this.OnGiftAction;
        UIEventListener.Get(this.buttons[15]).onClick += this.OnEventAction;
        UIEventListener.Get(this.buttons[16]).onClick += this.OnGetVipBagAction;
        UIEventListener.Get(this.buttons[17]).onClick += this.OnChatUi;
        UIEventListener.Get(this.buttons[18]).onClick += this.OnOpenTimingGift;
        UIEventListener.Get(this.buttons[20]).onClick += this.OnBaiJiangAction;
        UIEventListener.Get(this.buttons[21]).onClick += this.OnFriendsAction;
        UIEventListener.Get(this.buttons[22]).onClick += this.OnMissionAction;
        UIEventListener.Get(this.buttons[23]).onClick += this.OnMelee;
        UIEventListener.Get(this.buttons[24]).onClick += this.OnWgAction;
        UIEventListener.Get(this.buttons[25]).onClick += this.OnSmeltAction;
        UIEventListener.Get(this.buttons[26]).onClick += this.OnOpenHireBuildAction;
        // The animation component is added to buttons[9] only once. Its onFinished callback swaps
        // clipName, so consecutive plays alternate between the two clips.
        if (mUIPlayAnimation == null)
        {
            mUIPlayAnimation = buttons[9].AddComponent<UIPlayAnimation>();
            mUIPlayAnimation.clipName = "syls";
            mUIPlayAnimation.animator = mAnimator;
            EventDelegate.Add(mUIPlayAnimation.onFinished, PlayBtnAni);
        }
        Debug.Log("obj.clipName:" + mUIPlayAnimation.clipName);
        if (!Is_Init)
        {
            mUIPlayAnimation.clipName = "syls";
            mUIPlayAnimation.Play(true);
            Is_Init = true;
        }
        else
        {
            // Animator.CrossFade with zero transition and normalized time 1 jumps straight to the
            // end of the current clip instead of replaying it.
            mUIPlayAnimation.animator.CrossFade(mUIPlayAnimation.clipName, 0f, 0, 1f);
        }
        
    }

    /// <summary>
    /// Called when the button animation finishes; it switches clipName to the other of the two clip
    /// names so the next play uses the alternate clip.
    /// </summary>
    public void PlayBtnAni()
    {
        Debug.Log("obj.clipName:" + mUIPlayAnimation.clipName);
        if (mUIPlayAnimation.clipName == "syls")
        {
            mUIPlayAnimation.clipName = "syls2";
        }
        else
        {
            mUIPlayAnimation.clipName = "syls";
        }
    }
    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// The click version passes a cache time from Helper.GetCacheTime for the check command, which
    /// the public overload below does not pass.
    /// </summary>
    void OnCheckIn(GameObject sender)
    {
        ISFSObject dt = new SFSObject();
        NetworkManager.Instance.SendRequest(dt, Comands.check, true, this.HandleCheckIn, (float)Helper.GetCacheTime(Comands.check,10));
    }
    public void OnCheckIn()
    {
        ISFSObject dt = new SFSObject();
        NetworkManager.Instance.SendRequest(dt, Comands.check, true, this.HandleCheckIn);
    }

    void OnMelee(GameObject sender)
    {
        BaseUI.CloseCurrentPage(false, Config.IsDestroy);
        BaseUI bu = BaseUI.OpenPage(Tags.MeleePage, true);
        bu.Initialize();

    }

    /// <summary>
    /// Handles the check-in reply by its sync_error code. 0 records the prize, stores it, fills the
    /// turntable and spins the pointer. 2 fills the turntable without spinning and makes a click on
    /// it close it. 20 only installs the close handler. Other codes change nothing beyond the label
    /// activated above.
    /// </summary>
    void HandleCheckIn(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        this.transform.Find("TdTurntable/centre/label").gameObject.SetActive(true);
        if (sync_error == 0)
        {
            int index = dt.GetInt("item");
            int itemid = dt.GetInt("itemid");
            int type = dt.GetInt("type"); 
            ISFSObject obj = dt.GetSFSObject("itemobj");
            // The prize name and id are stored before the spin starts, because RotaEnd reads them
            // after the coroutines finish.
            str = ((Item)GlobalData.ItemList[itemid.ToString()]).name;
            m_item_id = itemid;
            GlobalData.userInfo.last_sign_in_time = dt.GetInt("lastsignintime");
            if (obj != null)
            {
                // The reply's type picks the collection: 0 adds a hero and 2 adds equipment. Any
                // other type is a bag item, merged into an existing entry with the same id via
                // CopyFrom, or appended when no entry matches.
                if (type == 0)
                {
                    UserHero newas = new UserHero(obj);
                    GlobalData.UserHeroList.Add(newas);
                }
                else if (type == 2)
                {
                    UserEquipment newas = new UserEquipment(obj);
                    GlobalData.userEquipmentList.Add(newas);
                }
                else
                {
                    UserBag newas = new UserBag(obj);
                    UserBag ub2 = null;
                    foreach (UserBag tmp in GlobalData.userBagList)
                    {
                        if (tmp.id == newas.id)
                        {
                            ub2 = tmp;
                            tmp.CopyFrom(newas);
                            break;
                        }
                    }
                    if (ub2 == null)
                    {
                        GlobalData.userBagList.Add(newas);
                    }
                }
            }
            // showTurnplay must run before StartRota, because it assigns mTP, the pointer object
            // the spin rotates.
            showTurnplay(dt);

            StartCoroutine(this.StartRota(index));
        }
        else if (sync_error == 2)
        {
            showTurnplay(dt);
            UIEventListener.Get(transform.Find("TdTurntable").gameObject).onClick = this.OnClickClose;
        }
        else if (sync_error == 20)
        {
            UIEventListener.Get(transform.Find("TdTurntable").gameObject).onClick = this.OnClickClose;
        }
    }

    /// <summary>
    /// Resets all four wheel slots and all four award boxes to their empty look, then marks the
    /// draws already taken. mIndex comes from "times", and item_1..item_4 hold zero-based wheel
    /// slot indices.
    /// </summary>
    private void showTurnplay(ISFSObject dt)
    {
        this.transform.Find("TdTurntable").gameObject.SetActive(true);
        int[] items = dt.GetIntArray("itemidList");
        Transform turnplay = this.transform.Find("TdTurntable/centre/Turntable/items/");
        mTP = this.transform.Find("TdTurntable/centre/Turntable/pointer").gameObject;
        this.transform.Find("TdTurntable/centre/label").gameObject.SetActive(true);

        turnplay.transform.Find("itemg_1/item").gameObject.SetActive(true);
        turnplay.transform.Find("itemg_2/item").gameObject.SetActive(true);
        turnplay.transform.Find("itemg_3/item").gameObject.SetActive(true);
        turnplay.transform.Find("itemg_4/item").gameObject.SetActive(true);

        turnplay.transform.Find("itemg_1/itemg").gameObject.SetActive(false);
        turnplay.transform.Find("itemg_2/itemg").gameObject.SetActive(false);
        turnplay.transform.Find("itemg_3/itemg").gameObject.SetActive(false);
        turnplay.transform.Find("itemg_4/itemg").gameObject.SetActive(false);

        Transform mResult = this.transform.Find("TdTurntable/centre/award/");

        mResult.transform.Find("award_1/award_1/item/disable").gameObject.SetActive(false);
        mResult.transform.Find("award_1/award_1/item/normal").gameObject.SetActive(false);
        mResult.transform.Find("award_1/award_1/item/nothing").gameObject.SetActive(true);

        mResult.transform.Find("award_2/award_1/item/disable").gameObject.SetActive(false);
        mResult.transform.Find("award_2/award_1/item/normal").gameObject.SetActive(false);
        mResult.transform.Find("award_2/award_1/item/nothing").gameObject.SetActive(true);

        mResult.transform.Find("award_3/award_1/item/disable").gameObject.SetActive(false);
        mResult.transform.Find("award_3/award_1/item/normal").gameObject.SetActive(false);
        mResult.transform.Find("award_3/award_1/item/nothing").gameObject.SetActive(true);

        mResult.transform.Find("award_4/award_1/item/disable").gameObject.SetActive(false);
        mResult.transform.Find("award_4/award_1/item/normal").gameObject.SetActive(false);
        mResult.transform.Find("award_4/award_1/item/nothing").gameObject.SetActive(true);

        mResult.transform.Find("award_1/award_1/name").gameObject.SetActive(false);
        mResult.transform.Find("award_2/award_1/name").gameObject.SetActive(false);
        mResult.transform.Find("award_3/award_1/name").gameObject.SetActive(false);
        mResult.transform.Find("award_4/award_1/name").gameObject.SetActive(false);

        ISFSObject obj = dt.GetSFSObject("obj");
        // Only the first mIndex entries of itemIndex are used by the loop below, so "times" is
        // expected to be at most 4.
        mIndex = obj.GetInt("times");
        int[] itemIndex = new int[] { obj.GetInt("item_1"), obj.GetInt("item_2"), obj.GetInt("item_3"), obj.GetInt("item_4") };


        // Example: times = 2, item_1 = 3, item_2 = 0. Wheel slots itemg_4 and itemg_1 switch to
        // their taken child. award_1 and award_2 show the disabled icons of items[3] and items[0].
        for (int i = 0; i < mIndex; i++)
        {
            turnplay.Find("itemg_" + (itemIndex[i] + 1) + "/itemg").GetComponent<Transform>().gameObject.SetActive(true);
            turnplay.Find("itemg_" + (itemIndex[i] + 1) + "/item").GetComponent<Transform>().gameObject.SetActive(false);

            mResult.Find("award_" + (i + 1) + "/award_1/item/disable").gameObject.SetActive(true);
            mResult.Find("award_" + (i + 1) + "/award_1/item/nothing").gameObject.SetActive(false);

            mResult.Find("award_" + (i + 1) + "/award_1/item/disable/item").GetComponent<UISprite>().spriteName = ((Item)GlobalData.ItemList[items[itemIndex[i]].ToString()]).icon;
        }
        // Sets each wheel slot's icon on whichever child is visible: the normal child for untaken
        // slots, the taken child otherwise. items[j] is the item id for slot j + 1.
        for (int j = 0; j < 4; j++)
        {
            if (turnplay.Find("itemg_" + (j + 1) + "/item").gameObject.activeInHierarchy)
            {
                turnplay.Find("itemg_" + (j + 1) + "/item").GetComponent<UISprite>().spriteName = ((Item)GlobalData.ItemList[items[j].ToString()]).icon;
            }
            else
            {
                turnplay.Find("itemg_" + (j + 1) + "/itemg").GetComponent<UISprite>().spriteName = ((Item)GlobalData.ItemList[items[j].ToString()]).icon;
            }

        }
        
    }

    void OnClickClose(GameObject sender)
    {
        sender.SetActive(false);
    }
    /// <summary>
    /// Maps a zero-based prize slot to the pointer's resting z angle: 0 gives 90, 1 gives 180, 2
    /// gives 270, and any other value gives 0.
    /// </summary>
    public int GetRota(int index)
    {
        if (index == 0)
        {
            return 90;
        }
        else if (index == 1)
        {
            return 180;
        }
        else if (index == 2)
        {
            return 270;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Resets the pointer to 0 degrees and starts RotaAni at -30 degrees per step. After 0.5
    /// seconds it sets mRota to -20, which RotaAni reads as the signal to hand over to MoveRota.
    /// </summary>
    public IEnumerator StartRota(int index)
    {
        mTP.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        float time = Time.time;
        mRota = -30;
        StartCoroutine(this.RotaAni(index));
        yield return CommAnimation.WaitForSeconds(0.5f);
        mRota = -20;
    }

    /// <summary>
    /// Rotates the pointer by mRota every fixed update while mRota is -30. Once it sees -20 it
    /// waits for MoveRota to finish, then calls RotaEnd, so the prize is shown only after the
    /// pointer has stopped.
    /// </summary>
    private IEnumerator RotaAni(int index)
    {
        int z = 0;
        int _z = GetRota(index);
        while (true)
        {
            // The check comes before the step, so the switch to -20 takes effect on the next
            // iteration and no step is made at the slower rate here.
            if (mRota == -20)
            {
                yield return StartCoroutine(this.MoveRota(index));
                break;
            }
            z += mRota;
            mTP.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, z));
            yield return CommAnimation.WaitForFixedUpdate();
        }

        RotaEnd();
    }

    /// <summary>
    /// Keeps stepping by mRota (-20) from the pointer's current angle until the angle lies within
    /// 20 degrees of the target, then snaps to the target exactly.
    /// </summary>
    public IEnumerator MoveRota(int index)
    {
        int _z = GetRota(index);
        int z = Mathf.FloorToInt(mTP.transform.localEulerAngles.z);
        while (true)
        {
            int zz = Mathf.FloorToInt(mTP.transform.localEulerAngles.z);
            // With mRota = -20 this tests _z - 20 <= zz <= _z + 20. Example: index 1 gives _z =
            // 180, so any floored angle from 160 to 200 snaps to 180. Because the window is as
            // wide as one step, a decreasing sweep cannot jump over it.
            if ((_z + mRota <= zz && zz <= _z - mRota))
            {
                mTP.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, _z));
                break;
            }
            z += mRota;
            mTP.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, z));
            yield return CommAnimation.WaitForFixedUpdate();
        }
    }
    /// <summary>
    /// Shows the prize name in brackets, switches award slot mIndex + 1 to its normal look with the
    /// prize icon, and lets a click on the turntable close it. Example: after two earlier draws
    /// (mIndex = 2) the prize appears in award_3.
    /// </summary>
    public void RotaEnd()
    {
        this.transform.Find("TdTurntable/centre/label").gameObject.SetActive(true);
        this.transform.Find("TdTurntable/centre/label/name").GetComponent<UILabel>().text = "【" + str + "】";

        Transform mResult = this.transform.Find("TdTurntable/centre/award/award_" + (mIndex + 1) + "/award_1/item/");

        mResult.transform.Find("disable").gameObject.SetActive(false);
        mResult.transform.Find("normal").gameObject.SetActive(true);
        mResult.transform.Find("nothing").gameObject.SetActive(false);

        mResult.transform.Find("normal").GetComponent<UISprite>().spriteName = ((Item)GlobalData.ItemList[m_item_id.ToString()]).icon;
        UIEventListener.Get(transform.Find("TdTurntable").gameObject).onClick = this.OnClickClose;
    }

    /// <summary>
    /// Hides the message dot first, so it stays hidden until HandleHasNewMsg decides from the
    /// server flags whether to show it.
    /// </summary>
    public void Initialize()
    {
        base.Initialize();
        UpdateMainPage();
        this.buttons[13].transform.Find("Sprite").gameObject.SetActive(false);
        ISFSObject dt = SFSObject.NewInstance();
        NetworkManager.Instance.SendRequest(dt, "hasnewmsg", false, HandleHasNewMsg);
        IniteffectAni();
    }

    /// <summary>
    /// Computes the number on the gift button's badge. It starts from Helper.IsLevelGif, adds 1
    /// when Helper.IsSignInGif returns false, and adds 1 when Helper.IsVipGif returns true.
    /// Example: 2 from the level check, sign-in not done, no VIP gift gives 3. A total of 0 hides
    /// the badge.
    /// </summary>
    void IniteffectAni()
    {
        int level = Helper.IsLevelGif();
        Debug.Log("IsLevelGif:" + level);
        bool isbool = Helper.IsSignInGif();
        Debug.Log("isbool:" + isbool);
        if (!isbool)
        {
            level++;
        }
        if (Helper.IsVipGif())
        {
            level++;
        }

        Transform obj = buttons[14].transform.Find("Sprite/Sprite");
        if (level > 0)
        {
            UILabel label = obj.Find("Label").GetComponent<UILabel>();
            obj.gameObject.SetActive(true);
            label.text = level + "";
        }
        else
        {
            obj.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stores three message flags and the silver and gold counts. It then updates the message dot
    /// and re-runs base.Initialize after the new counts are in GlobalData.
    /// </summary>
    void HandleHasNewMsg(ISFSObject dt)
    {
        GlobalData.userInfo.has_new_msg = dt.GetInt("has_new_msg");
        GlobalData.userInfo.has_new_msg_2 = dt.GetInt("has_new_msg_2");
        GlobalData.userInfo.has_new_msg_3 = dt.GetInt("has_new_msg_3");
        GlobalData.userInfo.silver_count = dt.GetInt("silvercount");
        GlobalData.userInfo.gold_count = dt.GetInt("goldcount");
        SetHasNewMsg(GlobalData.userInfo);
        base.Initialize();
    }

    /// <summary>
    /// The dot on buttons[13] is shown when any of the three flags equals exactly 1; every other
    /// value hides it.
    /// </summary>
    public void SetHasNewMsg(UserInfo userInfo)
    {

        if (userInfo.has_new_msg == 1 || userInfo.has_new_msg_2 == 1 || userInfo.has_new_msg_3 == 1)
        {
            this.buttons[13].transform.Find("Sprite").gameObject.SetActive(true);
        }
        else
        {
            this.buttons[13].transform.Find("Sprite").gameObject.SetActive(false);
        }
    }

    public void UpdateMainPage()
    {
        buttonsObj.SetActive(true);
        contentsObj.SetActive(true);
        UpdateBattleHeroSpace();
        UpdateJslb();
    }

    /// <summary>
    /// buttons[16] is always hidden here. buttons[18] is shown only while timinggift_is_get is 1,
    /// so HandleTimingGift setting it to 2 hides the button.
    /// </summary>
    public void UpdateJslb()
    {
        UserInfo userInfo = GlobalData.userInfo;
        buttons[16].gameObject.SetActive(false);
        if (userInfo.timinggift_is_get == 1)
        {
            buttons[18].gameObject.SetActive(true);
        }
        else
        {
            buttons[18].gameObject.SetActive(false);
        }
    }

    protected override void OnAddHeroAction(GameObject sender)
    {
        base.OnAddHeroAction(sender);
        BaseUI.CloseCurrentPage(false, false);
        HeroBagUI heroBagUI = (HeroBagUI)BaseUI.OpenPage(Tags.heroBagPage, true);
        heroBagUI.Initialize(HeroBagUI.PageType.AddLineUpHero);
    }

    /// <summary>
    /// The pressed button's Data holds the hero id, used to pick the hero from
    /// GlobalData.UserHeroList. This page is deactivated rather than closed before the lineup page
    /// opens.
    /// </summary>
    protected override void OnHeroInfoAction(GameObject sender)
    {
        base.OnHeroInfoAction(sender);
        UIButton button = sender.GetComponent<UIButton>();
        int i=(int)button.Data;
        this.gameObject.SetActive(false);
        HeroLineUpUI heroLineUpUI = (HeroLineUpUI)BaseUI.OpenPage(Tags.heroLineUpUI, true);
        heroLineUpUI.selectedHero = Helper.GetUserHeroById(i, GlobalData.UserHeroList);
        heroLineUpUI.Initialize();
    }

    void OnClickWorldBoss(GameObject sender)
    {
        BaseUI m_baseui = BaseUI.OpenFunctionPage(Tags.WorldBossMain);
        m_baseui.Initialize();
    }

    void OnTuJianAction(GameObject sender)
    {
        BaseUI.CloseCurrentPage(false, Config.IsDestroy);
        BaseUI friendsPage = BaseUI.OpenPage(Tags.tuJianPage, true);
        friendsPage.Initialize();
    }

    void OnShopAction(GameObject sender)
    {
        BaseUI.CloseCurrentPage(false, Config.IsDestroy);
        ShopScene shop = (ShopScene)BaseUI.OpenPage(Tags.shop, true);
        shop.Initialize(true, 0);
    }

    void OnMsgAction(GameObject sender)
    {
        BaseUI.CloseCurrentPage(false, Config.IsDestroy);
        BaseUI friendsPage = BaseUI.OpenPage(Tags.uiMsgPage, true);
        friendsPage.Initialize();
    }

    void OnGiftAction(GameObject sender)
    {
        BaseUI.CloseCurrentPage(false, Config.IsDestroy);
        GiftPage giftPage = (GiftPage)BaseUI.OpenPage(Tags.giftPage, true);
        giftPage.Initialize();
    }

    void OnEventAction(GameObject sender)
    {
        BaseUI.CloseCurrentPage(false, Config.IsDestroy);
        EventPage eventPage = (EventPage)BaseUI.OpenPage(Tags.eventPage, true);
        eventPage.Initialize(true);
    }

    void OnChatUi(GameObject sender)
    {
        ChatWindow cw = (ChatWindow)BaseUI.OpenPage(Tags.chatwindow);
    }
    /// <summary>
    /// The request is sent only when Helper.isfull() returns false; otherwise the click does
    /// nothing.
    /// </summary>
    void OnGetVipBagAction(GameObject sender)
    {
        if (!Helper.isfull())
        {
            ISFSObject dt = SFSObject.NewInstance();
            NetworkManager.Instance.SendRequest(dt, Comands.getfreeitem, true, this.HandleGetFreeSpecialBag);
        }
        
    }

    /// <summary>
    /// Closing the tip box re-runs Initialize, which refreshes the page and sends the new-message
    /// request again.
    /// </summary>
    void OnCloseTipBoxAction(GameObject sender)
    {
        TipBox.gameObject.SetActive(false);
        Initialize();
    }

    /// <summary>
    /// On sync_error 0 this marks the free bag as taken, opens TipBox, shows the trial-VIP line
    /// when it applies, and fills reward slots named "0", "1", ... from the returned items. Codes 2
    /// and 3 show localized toasts instead.
    /// </summary>
    void HandleGetFreeSpecialBag(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            GlobalData.userInfo.free_special_bag_is_get = 1;
            TipBox.gameObject.SetActive(true);
            UIEventListener.Get(TipBox.Find("lijilingqu").GetComponent<Transform>().gameObject).onClick = this.OnCloseTipBoxAction;
            Transform TipBoxReward = TipBox.Find("tequan/item").GetComponent<Transform>();
            
            UserInfo userInfo = GlobalData.userInfo;
            Transform viplabelphase = TipBox.Find("info").GetComponent<Transform>();
            // The trial line shows only when the trial VIP level is above the real level and the
            // trial end time is later than the current time.
            if (userInfo.experience_vip_lv > userInfo.vip_lv && userInfo.experience_vip_time > Helper.GetCurrentTime())
            {
                viplabelphase.Find("Child").GetComponent<UILabel>().text = "您当前处于VIP" + userInfo.experience_vip_lv + "试用状态";
                viplabelphase.gameObject.SetActive(true);
            }
            else
            {
                viplabelphase.gameObject.SetActive(false);
            }
            // Every reward slot is hidden first, so slots left over from an earlier, longer reward
            // list do not stay visible.
            foreach (Transform child in TipBoxReward)
            {
                child.gameObject.SetActive(false);
            }
            ISFSArray items = dt.GetSFSArray("items");

            for (int i = 0; i < items.Size(); i++)
            {
                ISFSObject item = items.GetSFSObject(i);
                UserBag newItem = new UserBag(item);
                int itemCount = 0;
                UserBag ub2 = null;
                foreach (UserBag tmp in GlobalData.userBagList)
                {
                    if (tmp.id == newItem.id)
                    {
                        // The displayed gain is the new total minus the old one. Example: 5 held
                        // and 8 returned shows 3, and the stored entry is overwritten with 8. An
                        // id not yet in the bag shows its full count and is appended.
                        itemCount = newItem.num - tmp.num;
                        ub2 = tmp;
                        tmp.CopyFrom(newItem);
                        break;
                    }
                }
                if (ub2 == null)
                {
                    GlobalData.userBagList.Add(newItem);
                    itemCount = newItem.num;
                }
                UpdateBagItem(TipBoxReward.Find(i + "").GetComponent<Transform>(), newItem.item, itemCount, false);

            }
        }
        else if (sync_error == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("vip_4"));
        }
        else if (sync_error == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("mission_page_11"));
        }
    }

    /// <summary>
    /// On success this closes the current page and opens the rob-fragments page, passing the reply
    /// along with the stored mfrag_id and m_cur_uc. Other codes do nothing.
    /// </summary>
    void HandleAttackItem(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        if (sync_error == 0)
        {
            BaseUI.CloseCurrentPage(false, false);
            SzRobFragsUI szRobFragsUI = (SzRobFragsUI)BaseUI.OpenPage(Tags.robFragsPage, true);
            szRobFragsUI.Initialize(dt, mfrag_id, m_cur_uc, null);
        }
    }


    void OnFriendsAction(GameObject sender)
    {
        // Skips opening when the friends page is already the last page, so repeated clicks do not
        // stack copies of it.
        if (BaseUI.GetLastPageTag() != Tags.friendsPage)
        {
            BaseUI friendsPage = BaseUI.OpenFunctionPage(Tags.friendsPage);
            friendsPage.Initialize();
        }
    }

    void OnOpenTimingGift(GameObject sender)
    {
        ISFSObject dt = SFSObject.NewInstance();
        NetworkManager.Instance.SendRequest(dt, Comands.opentiminggift, true, this.HandleTimingGift);
    }

    /// <summary>
    /// On sync_error 0 the reply goes to mKeepTimeGiftPage. On 2 the timing gift is marked with
    /// state 2 and UpdateJslb hides its button.
    /// </summary>
    void HandleTimingGift(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            mKeepTimeGiftPage.Initialize(dt);
        }
        else if (sync_error == 2)
        {
            GlobalData.userInfo.timinggift_is_get = 2;
            UpdateJslb();
        }

    }

    void OnBaiJiangAction(GameObject sender)
    {
        HeroBaiJiangPage hbaij = (HeroBaiJiangPage)BaseUI.OpenFunctionPage(Tags.compoundHeroPage);
        hbaij.Initialize(null, true);
    }

    /// <summary>
    /// Opens the event page without the flag passed as true in OnEventAction, then calls OnAction4
    /// with a null sender to switch it to that view straight away.
    /// </summary>
    void OnWgAction(GameObject sender)
    {
        EventPage eventPage = (EventPage)BaseUI.OpenFunctionPage(Tags.eventPage);
        eventPage.Initialize(false);
        eventPage.OnAction4(null);
    }

    void OnMissionAction(GameObject sender)
    {
        // Same guard as OnFriendsAction: the mission page is not reopened when it is already the
        // last page.
        if (BaseUI.GetLastPageTag() != Tags.missionPage)
        {
            BaseUI missionPage = BaseUI.OpenFunctionPage(Tags.missionPage);
            missionPage.Initialize();
        }
    }

    void OnSmeltAction(GameObject sender)
    {
        SmeltHeroPage hph = (SmeltHeroPage)BaseUI.OpenFunctionPage(Tags.SmeltHero);
        hph.Initialize();
    }

    void OnOpenHireBuildAction(GameObject sender)
    {
        HireBuild hbu = (HireBuild)BaseUI.OpenFunctionPage(Tags.HireBuild);
        hbu.Initialize();
    }
}
