/*
 * Runs a message screen with four tabs (chat, battle log, friend and system) built on the shared
 * GlobalData.userMsgList. Enabling the screen selects the chat tab and requests the message list
 * from the server. The reply is merged into the shared list, and each non-chat tab builds a
 * filtered snapshot of it into a wrap-content list whose row callbacks fill in labels, reward
 * icons and action buttons. Claiming rewards, for one message or for all, sends a server request.
 * The reply handlers merge heroes, items, equipment and currency into GlobalData, mark messages as
 * put in the bag, and refresh either one row or the whole list. cur_um carries the message picked
 * by a row action through to the reply handler that later updates that row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

/// <summary>
/// Uses the inherited buttons array by fixed index, as mapped in the comment below the enum, and
/// the inherited page helpers OpenPage, CloseCurrentPage and OpenPreviousPage.
/// </summary>
public class UIMsgPage : BaseUI
{
    /// <summary>
    /// Holds the tab stored in curTab. None means no tab is selected, so the next selection of any
    /// tab passes the change check in OnSelectTabAction.
    /// </summary>
    public enum MsgTab : byte
    {
        None = 0,
        /// <summary>
        /// 家园，混沌之境
        /// </summary>
        Chat = 1,
        /// <summary>
        /// 战报
        /// </summary>
        BattleLog = 2,
        /// <summary>
        /// 交友
        /// </summary>
        Friend = 3,
        /// <summary>
        /// 系统
        /// </summary>
        System = 4,
    }

    //buttons 0->tab_battle_log        1->tab_friend        2->tab_system       3->return_button       4->put_into_bag_button    5->ok_button   
    //        6->all_battle_log        7->all_system        8->tab_chat

    public GameObject battleLogPage;
    public GameObject friendPage;
    public GameObject systemPage;
    public ChatWindow chatWindow;
    public GameObject spoilsPage;
    public GameObject battleLogItemPrefab;
    public Transform battleLogItemParent;
    public GameObject friendLogItemPrefab;
    public Transform friendLogItemParent;
    public GameObject systemLogItemPrefab;
    public Transform systemLogItemParent;
    public Transform[] spoilHeros;

    /// <summary>
    /// Lets OnSelectTabAction skip rebuilding a page when its tab is already selected. OnDisable
    /// resets it to None so that the chat selection made by the next OnEnable is not skipped.
    /// </summary>
    private MsgTab curTab = MsgTab.None;
    /// <summary>
    /// Each of these lists is a filtered snapshot of GlobalData.userMsgList, replaced whenever its
    /// page is rebuilt. The row callbacks index into the snapshot, so a row shows the data from the
    /// last rebuild, not live changes to the shared list.
    /// </summary>
    private List<UserMsg> battleLogDataList = new List<UserMsg>();
    private List<UserMsg> friendLogDataList = new List<UserMsg>();
    private List<UserMsg> systemLogDataList = new List<UserMsg>();

    /// <summary>
    /// Holds the message chosen by the last row action. OnOpenSpoilsPageAction,
    /// OnOpenSpoilPageAction and AddFriendback set it. OnPutIntoBagAction and the two *PageOnly
    /// refreshers read it, so it must be set before they run.
    /// </summary>
    private UserMsg cur_um;


    /// <summary>
    /// When a toggle is checked its list keeps only unclaimed messages (see the
    /// GetBattleLogDataSource and GetSystemLogDataSource filters). Clicking either toggle rebuilds
    /// its list.
    /// </summary>
    public UIToggle BattleLogCb;
    public UIToggle SystemCb;

    //新版切换标签图片控制
    private GameObject chatNormalState;
    /// <summary>
    /// Normal and selected images for each tab button. OnSelectTabAction looks them up from the
    /// button children once, using chatNormalState == null as the "not cached yet" test, and then
    /// switches exactly one tab to its selected image.
    /// </summary>
    private GameObject chatSelectState;
    private GameObject zhanbaoNormalState;
    private GameObject zhaobaoSelectState;
    private GameObject jiaoyouNormalState;
    private GameObject jiaoyouSelectState;
    private GameObject systemNormalState;
    private GameObject systemSelectState;
    /// <summary>
    /// New-message badges, taken from each tab button's child named "Sprite": newmsg1 on battle
    /// log, newmsg2 on friend, newmsg3 on system, newmsg4 on chat.
    /// </summary>
    private Transform newmsg1;
    private Transform newmsg2;
    private Transform newmsg3;
    private Transform newmsg4;

    /// <summary>
    /// Initialize runs before the click handlers are assigned. Handlers are set with =, not +=, so
    /// enabling the screen repeatedly never stacks duplicate handlers.
    /// </summary>
    protected override void OnEnable()
    {

        base.OnEnable();
        Initialize();

        UIEventListener.Get(buttons[0]).onClick = OnSelectTabAction;
        UIEventListener.Get(buttons[1]).onClick = OnSelectTabAction;
        UIEventListener.Get(buttons[2]).onClick = OnSelectTabAction;
        UIEventListener.Get(buttons[3]).onClick = OnReturnAction;
        UIEventListener.Get(buttons[4]).onClick = OnPutIntoBagAction;
        UIEventListener.Get(buttons[5]).onClick = OnReturnToMsgPageAction;
        UIEventListener.Get(buttons[6]).onClick = OnAllBattlePutIntoBagAction;
        UIEventListener.Get(buttons[7]).onClick = OnAllSystemPutIntoBagAction;
        UIEventListener.Get(buttons[8]).onClick = OnSelectTabAction;

        // Clicking a filter toggle rebuilds its list with the toggle's current value. Neither
        // handler checks which tab is showing.
        UIEventListener.Get(BattleLogCb.gameObject).onClick = OnBattleLogAction;
        UIEventListener.Get(SystemCb.gameObject).onClick = OnSystemAction;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Without this reset, curTab would still equal Chat on the next enable, and Initialize's
        // chat selection would skip reopening the chat window.
        curTab = MsgTab.None;
        // Only battle-log rows are hidden here; friend and system rows stay as they are until
        // their pages are rebuilt.
        foreach (Transform child in battleLogItemParent)
        {
            child.gameObject.SetActive(false);
        }
        if (chatWindow != null) chatWindow.gameObject.SetActive(false);
    }

    public override void Initialize()
    {
        base.Initialize();
        // Selects the chat tab before the message request returns, so the screen opens on chat
        // whatever tab was showing before.
        OnSelectTabAction(buttons[8]);
        // When any of the three new-message flags is set, the request goes out without the cache
        // arguments. Otherwise it also passes Helper.GetCacheTime for getusermsg and true, which
        // are the only difference between the two calls.
        if (GlobalData.userInfo.has_new_msg == 1 || GlobalData.userInfo.has_new_msg_2 == 1 || GlobalData.userInfo.has_new_msg_3 == 1)
        {
            NetworkManager.Instance.SendRequest(SFSObject.NewInstance() as ISFSObject, Comands.getusermsg, false, HandlegGetUserMsg);
        }
        else
        {

            NetworkManager.Instance.SendRequest(SFSObject.NewInstance() as ISFSObject, Comands.getusermsg, false, HandlegGetUserMsg, Helper.GetCacheTime(Comands.getusermsg, 1), true);
        }
    }

    /// <summary>
    /// Only a reply with sync_error 0 touches the shared list. Any other value is logged and
    /// otherwise ignored.
    /// </summary>
    private void HandlegGetUserMsg(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            // Merges the "usermsg" array into GlobalData.userMsgList through Helper.UpdateList.
            // This shared list is the source for every tab.
            Helper.UpdateList<UserMsg>(dt, "usermsg", GlobalData.userMsgList);
            // Because curTab is usually already Chat here, this call normally just refreshes the
            // badges from the flags. If the user switched tabs before the reply arrived, it
            // switches back to chat.
            OnSelectTabAction(buttons[8]);
        }
    }

    /// <summary>
    /// Updates only the battle row whose stored id matches cur_um after a single claim, instead of
    /// rebuilding the list. It hides the put-into-bag button, centres the OK button at x = 1 and
    /// relabels the row's button with the "mission_page_12" text.
    /// </summary>
    private void InitializeBattleLogPageOnly()
    {
        foreach (Transform item in battleLogItemParent)
        {
            // Each row's UIButton.Data holds the message id set by UpdateBattleLogItem. The cast
            // to int relies on that.
            int um_id = (int)item.GetComponent<UIButton>().Data;
            if (um_id == cur_um.id)
            {
                buttons[4].gameObject.SetActive(false);
                buttons[5].transform.localPosition = new Vector3(1, -80, 0);
                item.Find("succeed/Button/Label").GetComponent<UILabel>().text = Helper.GetLocalizationValue("mission_page_12");
                Debug.Log("mission_page_12=" + Helper.GetLocalizationValue("mission_page_12"));
            }
        }
    }

    private void InitializeBattleLogPage()
    {
        // Rebuilds the snapshot first, because UpdateBattleLogItem reads battleLogDataList by
        // index during regeneration.
        battleLogDataList = GetBattleLogDataSource();
        // Clears the old row callback before regenerating, so no row is filled by a stale callback
        // while the content is rebuilt.
        battleLogItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;
        UIResetWrapContent.ReGenerateContents<UserMsg>(battleLogItemParent, battleLogItemPrefab, battleLogDataList,
            4, battleLogDataList.Count, UpdateBattleLogItem);
    }

    /// <summary>
    /// Keeps messages of type 0. With BattleLogCb checked, it further keeps only those with
    /// battle_result 0 and is_put_bag 0, which are the unclaimed rows whose spoils button is
    /// active.
    /// </summary>
    private List<UserMsg> GetBattleLogDataSource()
    {
        List<UserMsg> listS = new List<UserMsg>();
        foreach (UserMsg um in GlobalData.userMsgList)
        {
            if (BattleLogCb.value)
            {
                if ((um.type == 0 && um.is_put_bag == 0 && um.battle_result == 0))
                {
                    listS.Add(um);
                }
            }
            else
            {
                if (um.type == 0)
                {
                    listS.Add(um);
                }
            }
        }
        return listS;
    }

    /// <summary>
    /// Friend messages are those of type 1. This list has no filter toggle.
    /// </summary>
    private List<UserMsg> GetFriendLogDataSource()
    {
        List<UserMsg> listS = new List<UserMsg>();
        foreach (UserMsg um in GlobalData.userMsgList)
        {
            if (um.type == 1)
            {
                listS.Add(um);
            }
        }
        return listS;
    }

    /// <summary>
    /// Unchecked, this keeps types 2 and 3. Checked, it ignores type and keeps messages whose key
    /// is one of the listed keys or whose is_do is 1, and only if is_put_bag is 0. So the checked
    /// view can include messages the unchecked view would not.
    /// </summary>
    private List<UserMsg> GetSystemLogDataSource()
    {
        List<UserMsg> listS = new List<UserMsg>();
        foreach (UserMsg um in GlobalData.userMsgList)
        {
            if (SystemCb.value)
            {
                if ((um.msg_key == "uimsg_16" || um.msg_key == "uimsg_17" || um.msg_key == "uimsg_18" || um.msg_key == "uimsg_19"
            || um.msg_key == "uimsg_27" || um.msg_key == "uimsg_28" || um.msg_key == "uimsg_30" || um.is_do == 1))
                {
                    if(um.is_put_bag == 0)
                    listS.Add(um);
                }
            }
            else
            {
            if (um.type == 3 || um.type == 2)
            {
                listS.Add(um);
            }
            }
        }
        return listS;
    }

    /// <summary>
    /// Fills one battle-log row from the snapshot: opponent title, message text, up to three reward
    /// icons and the spoils button.
    /// </summary>
    private void UpdateBattleLogItem(GameObject go, int wrapIndex, int realIndex)
    {
        UIPanel panel = battleLogItemParent.parent.GetComponent<UIPanel>();
        // Flips the panel alpha between 1 and 0.99 on every row update, so consecutive updates
        // always leave the panel with a different alpha value.
        panel.alpha = (panel.alpha >= 1f) ? 0.99f : 1f;
        Transform item = go.transform;
        int count = battleLogDataList.Count;
        if (count == 0)
        {
            return;
        }
        item.gameObject.SetActive(true);
        // Rows are read from the end of the snapshot. With 5 messages, realIndex 1 reads index 4
        // and realIndex 5 reads index 0, so the list shows in reverse order.
        UserMsg um = battleLogDataList[count - realIndex];
        // Stores the id, not the message, on the row. InitializeBattleLogPageOnly and
        // OnOpenSpoilsPageAction read it back.
        item.GetComponent<UIButton>().Data = um.id;

        Transform title = item.Find("title");
        UILabel nameLabel = title.Find("name").GetComponent<UILabel>();
        nameLabel.text = um.opp_user_name;
        UILabel lvLabel = title.Find("lv").GetComponent<UILabel>();
        lvLabel.text = "Lv." + um.opp_user_level;
        UILabel ranking2label = title.Find("ranking_2").GetComponent<UILabel>();
        ranking2label.text = um.opp_user_attack_top.ToString();
        UILabel ap_labl = item.Find("ap/number").GetComponent<UILabel>();
        ap_labl.text = um.opp_user_attack.ToString();

        // sign makes every reward number positive for battle_result 0 and negative for 1 or 2. Any
        // other result leaves sign at 0, so every number shows 0. For example, silver_num 500 with
        // result 1 shows "-500".
        int sign = 0;
        UISprite icon = item.Find("icon").GetComponent<UISprite>();
        if (um.battle_result == 0)
        {
            icon.spriteName = "messgae_1";
            sign = 1;
        }
        else if (um.battle_result == 1)
        {
            icon.spriteName = "message_2";
            sign = -1;
        }
        else if (um.battle_result == 2)
        {
            icon.spriteName = "message_3";
            sign = -1;
        }
        icon.MakePixelPerfect();

        UILabel label = item.Find("label").GetComponent<UILabel>();
        string str = Helper.GetLocalizationValue(um.msg_key);
        // When the key is uimsg_4 and parm_2 is greater than parm_3, the localized text is
        // replaced by a fixed sentence built around parm_1. int.Parse throws if either parameter
        // is not an integer. For all other messages, the {0}–{2} placeholders are filled from
        // parm_1–parm_3.
        if (um.msg_key.Equals("uimsg_4") && int.Parse(um.parm_2) > int.Parse(um.parm_3))
        {
            str = um.parm_1 + " 在攻城拔寨中成功挑战我们，我方损失大量战功。";
        }
        else
        {
            if (str.Contains("{0}")) str = str.Replace("{0}", um.parm_1);
            if (str.Contains("{1}")) str = str.Replace("{1}", um.parm_2);
            if (str.Contains("{2}")) str = str.Replace("{2}", um.parm_3);
        }

        label.text = str;
        //奖励
        int count1 = 0;
        Vector3 lastRewardPosition = Vector3.zero;
        Transform chip = item.Find("chips");
        Transform exploits = item.Find("exploits");
        Transform silver = item.Find("silver");
        Transform card = item.Find("card");
        Transform box = item.Find("box");
        // All five reward icons start hidden, so a reused row never keeps an icon from its
        // previous message.
        chip.gameObject.SetActive(false);
        exploits.gameObject.SetActive(false);
        silver.gameObject.SetActive(false);
        card.gameObject.SetActive(false);
        box.gameObject.SetActive(false);
        bool flag = false;
        //碎片
        if (count1 < 3 && um.is_captured >= 1)
        {
            flag = true;
            count1++;
            chip.gameObject.SetActive(true);
            chip.localPosition = new Vector3(-64.8f, 10, 0);
            lastRewardPosition = chip.localPosition;
            // The last three characters of frag_name are read as "a-b". For example, a name ending
            // in "2-3" gives index0 2 and index1 3, which selects "chip_baihu_1" and
            // "word_zhen_small_chinese". A name shorter than three characters makes Substring
            // throw.
            string str1 = um.frag_name.Substring(um.frag_name.Length - 3);
            string[] arr = str1.Split('-');
            int index0 = int.Parse(arr[0]);
            int index1 = int.Parse(arr[1]);
            UISprite s0 = chip.Find("word_chinese_1").GetComponent<UISprite>();
            UISprite s1 = chip.Find("word_chinese_2").GetComponent<UISprite>();
            UILabel lbl = chip.Find("number").GetComponent<UILabel>();

            // index0 values outside 1–5 and index1 values outside 1–4 leave the sprite names as
            // they were.
            if (index0 == 1)
            {
                s0.spriteName = "chip_qinglong_1";
            }
            else if (index0 == 2)
            {
                s0.spriteName = "chip_baihu_1";

            }
            else if (index0 == 3)
            {
                s0.spriteName = "chip_zhuque_1";
            }
            else if (index0 == 4)
            {
                s0.spriteName = "chip_xuanwu_1";
            }
            else if (index0 == 5)
            {
                s0.spriteName = "chip_juyi_1";
            }
            if (index1 == 1)
            {
                s1.spriteName = "word_kuen_small_chinese";
            }
            else if (index1 == 2)
            {
                s1.spriteName = "word_zhen_small_chinese";
            }
            else if (index1 == 3)
            {
                s1.spriteName = "word_gen_small_chinese";
            }
            else if (index1 == 4)
            {
                s1.spriteName = "word_xun_small_chinese";
            }

            lbl.text = (sign * um.is_captured).ToString();

        }
        if (count1 < 3 && um.exploits_num > 0)
        {
            flag = true;
            count1++;
            exploits.gameObject.SetActive(true);
            // Exploits always take (-133, 78), whatever count1 is at this point.
            exploits.localPosition = new Vector3(-133, 78, 0);
            lastRewardPosition = exploits.localPosition;
            UILabel lbl = exploits.Find("number").GetComponent<UILabel>();
            lbl.text = (sign * um.exploits_num).ToString();
        }
        if (count1 < 3 && um.silver_num > 0)
        {
            flag = true;
            count1++;
            silver.gameObject.SetActive(true);
            // Silver, hero and box share one placement rule. If no earlier icon was placed
            // (lastRewardPosition is still zero), the icon goes to the first slot at x = -133.
            // Otherwise it goes to x = 10 as the second reward or x = 151 as the third.
            if (lastRewardPosition != Vector3.zero)
            {
                if (count1 == 2)
                {
                    silver.localPosition = new Vector3(10, 78, 0);
                }
                else if (count1 == 3)
                {
                    silver.localPosition = new Vector3(151, 78, 0);
                }
            }
            else
            {
                silver.localPosition = new Vector3(-133, 78, 0);
            }
            lastRewardPosition = silver.localPosition;
            UILabel lbl = silver.Find("number").GetComponent<UILabel>();
            lbl.text = (sign * um.silver_num).ToString();
        }
        if (count1 < 3 && um.hero_num > 0)
        {
            flag = true;
            count1++;
            card.gameObject.SetActive(true);
            if (lastRewardPosition != Vector3.zero)
            {
                if (count1 == 2)
                {
                    card.localPosition = new Vector3(10, 78, 0);
                }
                else if (count1 == 3)
                {
                    card.localPosition = new Vector3(151, 78, 0);
                }
            }
            else
            {
                card.localPosition = new Vector3(-133, 78, 0);
            }
            lastRewardPosition = card.localPosition;
            UILabel lbl = card.Find("number").GetComponent<UILabel>();
            lbl.text = (sign * um.hero_num).ToString();
        }
        if (count1 < 3 && um.box_num > 0)
        {
            flag = true;
            count1++;
            box.gameObject.SetActive(true);
            if (lastRewardPosition != Vector3.zero)
            {
                if (count1 == 2)
                {
                    box.localPosition = new Vector3(10, 78, 0);
                }
                else if (count1 == 3)
                {
                    box.localPosition = new Vector3(151, 78, 0);
                }
            }
            else
            {
                box.localPosition = new Vector3(-133, 78, 0);
            }
            lastRewardPosition = box.localPosition;
            UILabel lbl = box.Find("number").GetComponent<UILabel>();
            lbl.text = (sign * um.box_num).ToString();
        }
        // When no reward qualifies, the row still shows card, silver and exploits with "0", laid
        // out across the three slots.
        if (!flag)
        {
            card.gameObject.SetActive(true);
            card.localPosition = new Vector3(-133, 78, 0);
            UILabel lbl0 = card.Find("number").GetComponent<UILabel>();
            lbl0.text = "0";

            silver.gameObject.SetActive(true);
            silver.localPosition = new Vector3(10.22298f, 78, 0);
            UILabel lbl1 = silver.Find("number").GetComponent<UILabel>();
            lbl1.text = "0";

            exploits.gameObject.SetActive(true);
            exploits.localPosition = new Vector3(151.5051f, 78, 0);
            UILabel lbl = exploits.Find("number").GetComponent<UILabel>();
            lbl.text = "0";
        }

        GameObject beepbt = item.Find("succeed/Button").gameObject;
        beepbt.SetActive(true);
        //战报进入战斗之后item 可以点击查看所有的内容
        if (um.battle_result == 0)
        {
            UpdateHeroFuncButtonState(beepbt, true);
            Transform btnNormal = item.Find("succeed/Button/normal");
            Transform btnDisable = item.Find("succeed/Button/disable");
            if (um.is_put_bag == 1)
            {
                btnNormal.gameObject.SetActive(false);
                btnDisable.gameObject.SetActive(true);
            }
            else
            {
                btnNormal.gameObject.SetActive(true);
                btnDisable.gameObject.SetActive(false);
            }
            // The handler finds the row through the button's parent.parent, because the button
            // sits at succeed/Button under the row.
            UIEventListener.Get(beepbt).onClick = OnOpenSpoilsPageAction;
        }
        else
        {
            // For other results the button stays visible but is set to the disabled state, and its
            // click handler is cleared so a reused row cannot open the spoils page.
            UpdateHeroFuncButtonState(beepbt, false);
            UIEventListener.Get(beepbt).onClick = null;

        }
    }

    /// <summary>
    /// Fills the spoils page for one battle message: silver, exploits and box counts, then up to
    /// four hero slots looked up in GlobalData.csvTable by hero id.
    /// </summary>
    private void InitializeSpoilsPage(UserMsg um)
    {
        Transform box = spoilsPage.transform.Find("box");
        UILabel silver_label = box.Find("silver/Label").GetComponent<UILabel>();
        silver_label.text = um.silver_num.ToString();
        UILabel zhangong_label = box.Find("zhangong/Label").GetComponent<UILabel>();
        zhangong_label.text = um.exploits_num.ToString();
        // The "box/Label" label shows box_num.
        UILabel prestige_label = box.Find("box/Label").GetComponent<UILabel>();
        prestige_label.text = um.box_num.ToString();

        // Each hero id is turned into a string key. A key with no entry gives a null CsvData, and
        // UpdateSpoilHero hides that slot.
        CsvData hero_1_cd = (CsvData)GlobalData.csvTable[um.hero_1.ToString()];
        CsvData hero_2_cd = (CsvData)GlobalData.csvTable[um.hero_2.ToString()];
        CsvData hero_3_cd = (CsvData)GlobalData.csvTable[um.hero_3.ToString()];
        CsvData hero_4_cd = (CsvData)GlobalData.csvTable[um.hero_4.ToString()];

        UpdateSpoilHero(spoilHeros[0], hero_1_cd);
        UpdateSpoilHero(spoilHeros[1], hero_2_cd);
        UpdateSpoilHero(spoilHeros[2], hero_3_cd);
        UpdateSpoilHero(spoilHeros[3], hero_4_cd);


        // Same button layout as InitializeBattleLogPageOnly. When the spoils were already claimed,
        // put-into-bag is hidden and OK is centred at x = 1. Otherwise both show, with OK at x =
        // 105.
        if (um.is_put_bag == 1)
        {
            buttons[4].gameObject.SetActive(false);
            buttons[5].transform.localPosition = new Vector3(1, -80, 0);
        }
        else
        {
            buttons[4].gameObject.SetActive(true);
            buttons[5].transform.localPosition = new Vector3(105, -80, 0);
        }
    }

    private void UpdateSpoilHero(Transform heroTrans, CsvData csv)
    {
        if (csv != null)
        {
            UpdateHeroItems(heroTrans, csv, false);
        }
        else
        {
            heroTrans.gameObject.SetActive(false);
        }
    }

    private void OnOpenSpoilsPageAction(GameObject sender)
    {
        // Reads the message id from the row (two levels above the button) and fetches the shared
        // message by that id. cur_um is what OnPutIntoBagAction later claims.
        cur_um = Helper.GetUserMsgById((int)sender.transform.parent.parent.GetComponent<UIButton>().Data);
        if (cur_um.battle_result == 0)
        {
            spoilsPage.SetActive(true);
            InitializeSpoilsPage(cur_um);
        }
    }

    /// <summary>
    /// Claims the spoils of cur_um, so the spoils page must have been opened first. When
    /// Helper.isfull reports a full bag, nothing is sent and the page stays open.
    /// </summary>
    private void OnPutIntoBagAction(GameObject sender)
    {
        UIEventListener.Get(sender).onClick = null;
        if (!Helper.isfull())
        {
            // Closes the spoils page and marks the message as put in the bag before the server
            // replies. HandlePutIntoBag then updates only the matching row.
            OnReturnToMsgPageAction(null);
            cur_um.is_put_bag = 1;
            SFSObject sfso = SFSObject.NewInstance();
            sfso.PutInt("um_id", cur_um.id);
            NetworkManager.Instance.SendRequest(sfso, Comands.putintobag, true, HandlePutIntoBag);
        }
        UIEventListener.Get(sender).onClick = OnPutIntoBagAction;
    }

    /// <summary>
    /// 一键收附
    /// </summary>
    /// <param name="sender"></param>
    private void OnAllBattlePutIntoBagAction(GameObject sender)
    {
        // Requests claiming all battle messages at once (type 0). The reply goes to
        // HandleAllPutIntoBag, which uses the type echoed back to decide which list to rebuild.
        UIEventListener.Get(buttons[6]).onClick = null;
        if (!Helper.isfull())
        {
            SFSObject sfso1 = SFSObject.NewInstance();
            sfso1.PutInt("type", 0);
            NetworkManager.Instance.SendRequest(sfso1, Comands.processing, true, HandleAllPutIntoBag);
        }
        UIEventListener.Get(buttons[6]).onClick = OnAllBattlePutIntoBagAction;
    }

    /// <summary>
    /// 一键放入背包
    /// </summary>
    /// <param name="sender"></param>
    private void OnAllSystemPutIntoBagAction(GameObject sender)
    {
        UIEventListener.Get(buttons[7]).onClick = null;
        if (!Helper.isfull())
        {
            SFSObject sfso2 = SFSObject.NewInstance();
            // Same as the battle version, but with type 2 for the system list. It uses the same
            // reply handler.
            sfso2.PutInt("type", 2);
            NetworkManager.Instance.SendRequest(sfso2, Comands.processing, true, HandleAllPutIntoBag);
        }
        UIEventListener.Get(buttons[7]).onClick = OnAllSystemPutIntoBagAction;
    }

    /// <summary>
    /// Handles a claim-all reply. It appends heroes and equipment, merges one "additems" bag entry
    /// by id (updating an existing entry or adding a new one), and overwrites gold, silver and
    /// exploits with the server's totals.
    /// </summary>
    private void HandleAllPutIntoBag(ISFSObject dt)
    {
        if (dt.ContainsKey("addheros"))
        {
            ISFSArray addHeros = dt.GetSFSArray("addheros");
            for (int i = 0; i < addHeros.Size(); i++)
            {
                ISFSObject heroInfo = addHeros.GetSFSObject(i);
                UserHero userhero = new UserHero(heroInfo);
                GlobalData.UserHeroList.Add(userhero);
            }
        }
        if (dt.ContainsKey("additems"))
        {
            ISFSObject addItems = dt.GetSFSObject("additems");
            UserBag newItemBag = new UserBag(addItems);
            UserBag ub = Helper.GetUserBagById(newItemBag.id);
            if (ub != null)
            {
                ub.CopyFrom(newItemBag);
            }
            else
            {
                GlobalData.userBagList.Add(newItemBag);
            }
        }
        if (dt.ContainsKey("addequips"))
        {
            ISFSArray addEquips = dt.GetSFSArray("addequips");
            for (int i = 0; i < addEquips.Size(); i++)
            {
                ISFSObject equipInfo = addEquips.GetSFSObject(i);
                UserEquipment euqip = new UserEquipment(equipInfo);
                GlobalData.userEquipmentList.Add(euqip);
            }
        }
        GlobalData.userInfo.gold_count = dt.GetInt("gold_count");
        GlobalData.userInfo.silver_count = dt.GetInt("silver_count");
        GlobalData.userInfo.exploits = dt.GetInt("exploits");

        // Marks each returned message id as put in the bag, searching the shared list in order.
        // Ids with no matching message are ignored.
        if (dt.ContainsKey("putintobags"))
        {
            ISFSArray putintobags = dt.GetSFSArray("putintobags");
            for (int i = 0; i < putintobags.Size(); i++)
            {
                int umId = putintobags.GetInt(i);
                foreach (UserMsg um in GlobalData.userMsgList)
                {
                    if (um.id == umId)
                    {
                        um.is_put_bag = 1;
                        break;
                    }
                }
            }
        }
        UIToast.Create(Helper.GetLocalizationValue("message_attack_6"));
        // The reply's "type" picks the list to rebuild: 0 for battle log, 2 for system. Any other
        // value rebuilds neither.
        int type = dt.GetInt("type");
        if (type == 0)
        {
            InitializeBattleLogPage();
        }
        else if (type == 2)
        {
            InitializeSystemPage();
        }
        // This calls BaseUI.Initialize, not this class's override, so no new getusermsg request is
        // sent.
        base.Initialize();
    }

    /// <summary>
    /// Handles a single spoils claim. Here "additems" is an array, and each entry updates the bag
    /// entry with the same id or is appended. Heroes come from "heros", and equipment is not read.
    /// </summary>
    private void HandlePutIntoBag(ISFSObject dt)
    {
        if (dt.ContainsKey("additems"))
        {
            ISFSArray newItemBag = dt.GetSFSArray("additems");
            for (int i = 0; i < newItemBag.Size(); i++)
            {
                ISFSObject obj = newItemBag.GetSFSObject(i);
                UserBag ub = new UserBag(obj);
                UserBag targetUB = null;
                foreach (UserBag item in GlobalData.userBagList)
                {
                    if (item.id == ub.id)
                    {
                        targetUB = item;
                        item.CopyFrom(ub);
                        break;
                    }
                }
                if (targetUB == null)
                {
                    GlobalData.userBagList.Add(ub);
                }
            }
        }
        if (dt.ContainsKey("heros"))
        {
            ISFSArray addHeros = dt.GetSFSArray("heros");
            for (int i = 0; i < addHeros.Size(); i++)
            {
                ISFSObject heroInfo = addHeros.GetSFSObject(i);
                UserHero userhero = new UserHero(heroInfo);
                GlobalData.UserHeroList.Add(userhero);
            }
        }

        GlobalData.userInfo.gold_count = dt.GetInt("gold_count");
        GlobalData.userInfo.silver_count = dt.GetInt("silver_count");
        GlobalData.userInfo.exploits = dt.GetInt("exploits");


        // Updates just the cur_um row, which is enough because that message was already marked as
        // put in the bag before the request.
        InitializeBattleLogPageOnly();
        base.Initialize();
    }

    private void OnReturnToMsgPageAction(GameObject sender)
    {
        spoilsPage.SetActive(false);
    }

    private void OnBattleLogAction(GameObject sender)
    {
        InitializeBattleLogPage();
    }

    private void OnSystemAction(GameObject sender)
    {
        InitializeSystemPage();
    }

    /// <summary>
    /// Handles a tab click. Badges are refreshed from the three new-message flags on every call,
    /// and the clicked tab's flag and badge are cleared even if it is already selected. Pages are
    /// switched and rebuilt only when the tab changes.
    /// </summary>
    private void OnSelectTabAction(GameObject sender)
    {

        // Child lookups happen on the first call, which comes from Initialize. The tab buttons
        // must therefore have "normal", "select" and "Sprite" children by then.
        if(chatNormalState==null)
        {
            chatNormalState = buttons[8].transform.Find("normal").gameObject;
            chatSelectState = buttons[8].transform.Find("select").gameObject;
            zhanbaoNormalState = buttons[0].transform.Find("normal").gameObject;
            zhaobaoSelectState = buttons[0].transform.Find("select").gameObject;
            jiaoyouNormalState = buttons[1].transform.Find("normal").gameObject;
            jiaoyouSelectState = buttons[1].transform.Find("select").gameObject;
            systemNormalState = buttons[2].transform.Find("normal").gameObject;
            systemSelectState = buttons[2].transform.Find("select").gameObject;
            newmsg1 = buttons[0].transform.Find("Sprite");
            newmsg2 = buttons[1].transform.Find("Sprite");
            newmsg3 = buttons[2].transform.Find("Sprite");
            newmsg4=buttons[8].transform.Find("Sprite");
        }

        // The chat badge is always hidden, because no flag backs it.
        newmsg4.gameObject.SetActive(false);
        if (GlobalData.userInfo.has_new_msg==1)
        {
            newmsg1.gameObject.SetActive(true);
        }
        else
        {
            newmsg1.gameObject.SetActive(false);
        }
        if (GlobalData.userInfo.has_new_msg_2 == 1)
        {
            newmsg2.gameObject.SetActive(true);
        }
        else
        {
            newmsg2.gameObject.SetActive(false);
        }
        if (GlobalData.userInfo.has_new_msg_3 == 1)
        {
            newmsg3.gameObject.SetActive(true);
        }
        else
        {
            newmsg3.gameObject.SetActive(false);
        }
        if (sender == buttons[0])
        {
            newmsg1.gameObject.SetActive(false);
            // Clears the flag in GlobalData.userInfo only; this method sends no request.
            GlobalData.userInfo.has_new_msg = 0;
            if (curTab != MsgTab.BattleLog)
            {
                curTab = MsgTab.BattleLog;
                chatNormalState.SetActive(true);
                chatSelectState.SetActive(false);
                zhaobaoSelectState.SetActive(true);
                zhanbaoNormalState.SetActive(false); 
                jiaoyouNormalState.SetActive(true);
                jiaoyouSelectState.SetActive(false);
                systemNormalState.SetActive(true);
                systemSelectState.SetActive(false);
                battleLogPage.SetActive(true);
                friendPage.SetActive(false);
                systemPage.SetActive(false);
                // Each non-chat tab hides the chat window and shows only its own page, then
                // rebuilds that page's list from the shared messages.
                if (chatWindow != null) chatWindow.gameObject.SetActive(false);
                InitializeBattleLogPage();
            }
        }
        else if (sender == buttons[1])
        {
            newmsg2.gameObject.SetActive(false);
            GlobalData.userInfo.has_new_msg_2 = 0;
            if (curTab != MsgTab.Friend)
            {
                curTab = MsgTab.Friend;
                chatNormalState.SetActive(true);
                chatSelectState.SetActive(false);
                zhaobaoSelectState.SetActive(false);
                zhanbaoNormalState.SetActive(true); 
                jiaoyouNormalState.SetActive(false);
                jiaoyouSelectState.SetActive(true);
                systemNormalState.SetActive(true);
                systemSelectState.SetActive(false);
                battleLogPage.SetActive(false);
                friendPage.SetActive(true);
                systemPage.SetActive(false);
                if (chatWindow != null) chatWindow.gameObject.SetActive(false);
                InitializeFriendPage();
            }
        }
        else if (sender == buttons[2])
        {
            newmsg3.gameObject.SetActive(false);
            GlobalData.userInfo.has_new_msg_3 = 0;
            if (curTab != MsgTab.System)
            {
                curTab = MsgTab.System;
                chatNormalState.SetActive(true);
                chatSelectState.SetActive(false);
                zhaobaoSelectState.SetActive(false);
                zhanbaoNormalState.SetActive(true); 
                jiaoyouNormalState.SetActive(true);
                jiaoyouSelectState.SetActive(false);
                systemNormalState.SetActive(false);
                systemSelectState.SetActive(true);
                battleLogPage.SetActive(false);
                friendPage.SetActive(false);
                systemPage.SetActive(true);
                if (chatWindow != null) chatWindow.gameObject.SetActive(false);
                InitializeSystemPage();
            }
        }
        else if (sender == buttons[8])
        {
            newmsg4.gameObject.SetActive(false);
            if (curTab != MsgTab.Chat)
            {
                curTab = MsgTab.Chat;
                chatNormalState.SetActive(false);
                chatSelectState.SetActive(true);
                zhaobaoSelectState.SetActive(false);
                zhanbaoNormalState.SetActive(true); 
                jiaoyouNormalState.SetActive(true);
                jiaoyouSelectState.SetActive(false);
                systemNormalState.SetActive(true);
                systemSelectState.SetActive(false);
                battleLogPage.SetActive(false);
                friendPage.SetActive(false);
                systemPage.SetActive(false);
                // The chat tab hides all three list pages and opens the chat window through
                // OpenPage, keeping the returned window so the other tabs and OnDisable can hide
                // it.
                chatWindow = OpenPage(Tags.chatwindow, false) as ChatWindow;
            }
        }
    }

    /// <summary>
    /// After a single system claim, turns the matching row's button into its claimed state: click
    /// removed, colour switched off, and the "mission_page_12" label.
    /// </summary>
    private void InitializeSystemPageOnly()
    {
        foreach (Transform item in systemLogItemParent)
        {
            int um_id = (int)item.GetComponent<UIButton>().Data;
            if (um_id == cur_um.id)
            {
                UIButton btn = item.Find("Button_jujue").GetComponent<UIButton>();
                btn.gameObject.SetActive(true);
                UIEventListener.Get(btn.gameObject).onClick = null;
                ControlFight.mControlFight.SetColor(btn.gameObject, false);
                btn.transform.Find("Label_tianjiahaoyou").GetComponent<UILabel>().text = Helper.GetLocalizationValue("mission_page_12");
            }
        }
    }

    private void InitializeSystemPage()
    {
        systemLogDataList = GetSystemLogDataSource();
        systemLogItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;
        Debug.Log("systemLogDataList:" + systemLogDataList.Count);
        // Rebuilt the same way as the battle list, but with 5 in place of 4 in the same argument
        // position, and with UpdateSystrmLogItem as the row callback.
        UIResetWrapContent.ReGenerateContents<UserMsg>(systemLogItemParent, systemLogItemPrefab, systemLogDataList,
            5, systemLogDataList.Count, UpdateSystrmLogItem);
    }

    /// <summary>
    /// Fills one system row. Like the battle list, it reads the snapshot from the end (count -
    /// realIndex). Rewards are added to the text rather than shown as icons.
    /// </summary>
    private void UpdateSystrmLogItem(GameObject go, int wrapIndex, int realIndex)
    {
        UIPanel panel = systemLogItemParent.parent.GetComponent<UIPanel>();
        panel.alpha = (panel.alpha >= 1f) ? 0.99f : 1f;
        Transform item = go.transform;
        int count = systemLogDataList.Count;
        if (count == 0)
        {
            return;
        }
        UserMsg um = systemLogDataList[count - realIndex];
        item.GetComponent<UIButton>().Data = um.id;
        item.gameObject.SetActive(true);
        UILabel label = item.Find("content/Label").GetComponent<UILabel>();
        string content = Helper.GetLocalizationValue(um.msg_key);
        // For uimsg_12 and uimsg_13, parm_1 is read as "itemId,count". For example, "1001,3" looks
        // up item 1001 in GlobalData.ItemList and puts "<item name> *3" into {0}.
        if (um.msg_key == "uimsg_12" || um.msg_key == "uimsg_13")
        {
            string[] arr = um.parm_1.Split(',');
            int itemId = int.Parse(arr[0]);
            int itemNum = int.Parse(arr[1]);

            //内容第一个信息是找出道具的名称再加上数量
            Item item1 = (Item)GlobalData.ItemList[itemId.ToString()];
            content = content.Replace("{0}", item1.name + " *" + arr[1]);

            content = content.Replace("{1}", um.parm_2);
            content = content.Replace("{2}", um.parm_3);
        }
        else if (um.msg_key == "uimsg_30" || um.msg_key == "uimsg_34" || um.msg_key == "uimsg_35")
        {
            if (!um.parm_1.Equals(String.Empty)) content = content.Replace("{0}", um.parm_1);
            if (!um.parm_2.Equals(String.Empty)) content = content.Replace("{1}", um.parm_2);
            if (!um.parm_3.Equals(String.Empty)) content = content.Replace("{2}", um.parm_3);
            // Builds the reward list: up to five item rewards with a non-zero id, formatted by
            // Helper.GetYclsMsgReward, then gold, silver and feats, each written as "<localized
            // name> <amount>,".
            string ycls = String.Empty;
            if (um.item_id_1 != 0)
            {
                ycls += Helper.GetYclsMsgReward(um.item_id_1, um.item_type_1, um.item_num_1);
            }
            if (um.item_id_2 != 0)
            {
                ycls += Helper.GetYclsMsgReward(um.item_id_2, um.item_type_2, um.item_num_2);
            }
            if (um.item_id_3 != 0)
            {
                ycls += Helper.GetYclsMsgReward(um.item_id_3, um.item_type_3, um.item_num_3);
            }
            if (um.item_id_4 != 0)
            {
                ycls += Helper.GetYclsMsgReward(um.item_id_4, um.item_type_4, um.item_num_4);
            }
            if (um.item_id_5 != 0)
            {
                ycls += Helper.GetYclsMsgReward(um.item_id_5, um.item_type_5, um.item_num_5);
            }
            if (um.gold_num != 0)
            {
                ycls = ycls + Helper.GetLocalizationValue("Gold") + " " + um.gold_num + ",";
            }
            if (um.silver_num != 0)
            {
                ycls = ycls + Helper.GetLocalizationValue("Silver") + " " + um.silver_num + ",";
            }
            if (um.feats_num != 0)
            {
                ycls = ycls + Helper.GetLocalizationValue("Feats") + " " + um.feats_num + ",";
            }
            string yclsstr = String.Empty;
            // A single trailing comma is trimmed and the list is prefixed with ";" and the
            // localized "ycls_huode" text. For example, gold 100 and feats 20 give "<Gold>
            // 100,<Feats> 20", added after the message. With no rewards, nothing is added.
            if (ycls.Length > 0)
            {
                if (ycls[ycls.Length - 1] == ',')
                {
                    ycls = ycls.Substring(0, ycls.Length - 1);
                }
                yclsstr = ";" + Helper.GetLocalizationValue("ycls_huode");
            }
            content = content + yclsstr + ycls;
        }
        else
        {
            if (content.Contains("{0}")) content = content.Replace("{0}", um.parm_1);
            if (content.Contains("{1}")) content = content.Replace("{1}", um.parm_2);
            if (content.Contains("{2}")) content = content.Replace("{2}", um.parm_3);
        }
        label.text = content;
        UIButton btn = item.Find("Button_jujue").GetComponent<UIButton>();
        // Unclaimed rows get an active button that carries the whole message in Data (the row
        // itself holds only the id). Claimed rows keep the button visible but without a click
        // handler.
        if (um.is_put_bag == 0)
        {
            btn.gameObject.SetActive(true);
            btn.Data = um;
            UIEventListener.Get(btn.gameObject).onClick = OnOpenSpoilPageAction;
            ControlFight.mControlFight.SetColor(btn.gameObject, true);
            btn.transform.Find("Label_tianjiahaoyou").GetComponent<UILabel>().text = Helper.GetLocalizationValue("message_attack_1");
        }
        else
        {
            btn.gameObject.SetActive(true);
            UIEventListener.Get(btn.gameObject).onClick = null;
            ControlFight.mControlFight.SetColor(btn.gameObject, false);
            btn.transform.Find("Label_tianjiahaoyou").GetComponent<UILabel>().text = Helper.GetLocalizationValue("mission_page_12");
        }
    }

    /// <summary>
    /// Claims one system message. When Helper.isfull(0) is true and the key is uimsg_18, the click
    /// does nothing. Otherwise the click handler is removed so a second click cannot resend, and
    /// the shared message is marked as put in the bag before the reply.
    /// </summary>
    private void OnOpenSpoilPageAction(GameObject sender)
    {
        UIButton btn = sender.GetComponent<UIButton>();
        UserMsg um = (UserMsg)btn.Data;
        if (Helper.isfull(0) && um.msg_key.Equals("uimsg_18"))
        {
        }
        else
        {
            UIEventListener.Get(sender).onClick = null;
            // cur_um is fetched from the shared list by id so that InitializeSystemPageOnly can
            // find the row in the reply handler.
            cur_um = Helper.GetUserMsgById(um.id);
            cur_um.is_put_bag = 1;
            SFSObject sfso = SFSObject.NewInstance();
            sfso.PutInt("um_id", um.id);
            NetworkManager.Instance.SendRequest(sfso, Comands.putintobag, true, HandlePutIntoBag2);
        }
    }

    /// <summary>
    /// Handles a single system claim. Heroes can arrive under "heros" or "addheros" and both are
    /// appended. Items are merged by id, equipment is appended, and currency totals are overwritten
    /// before the row is updated.
    /// </summary>
    private void HandlePutIntoBag2(ISFSObject dt)
    {
        if (dt.ContainsKey("heros"))
        {
            ISFSArray addHeros = dt.GetSFSArray("heros");
            for (int i = 0; i < addHeros.Size(); i++)
            {
                ISFSObject heroInfo = addHeros.GetSFSObject(i);
                UserHero userhero = new UserHero(heroInfo);
                GlobalData.UserHeroList.Add(userhero);
            }
        }
        if (dt.ContainsKey("addheros"))
        {
            ISFSArray addHeros = dt.GetSFSArray("addheros");
            for (int i = 0; i < addHeros.Size(); i++)
            {
                ISFSObject heroInfo = addHeros.GetSFSObject(i);
                UserHero userhero = new UserHero(heroInfo);
                GlobalData.UserHeroList.Add(userhero);
            }
        }
        if (dt.ContainsKey("additems"))
        {
            ISFSArray newItemBag = dt.GetSFSArray("additems");
            for (int i = 0; i < newItemBag.Size(); i++)
            {
                ISFSObject obj = newItemBag.GetSFSObject(i);
                UserBag ub = new UserBag(obj);
                UserBag targetUB = null;
                foreach (UserBag item in GlobalData.userBagList)
                {
                    if (item.id == ub.id)
                    {
                        targetUB = item;
                        item.CopyFrom(ub);
                        break;
                    }
                }
                if (targetUB == null)
                {
                    GlobalData.userBagList.Add(ub);
                }
            }
        }
        if (dt.ContainsKey("addequips"))
        {
            ISFSArray addEquips = dt.GetSFSArray("addequips");
            for (int i = 0; i < addEquips.Size(); i++)
            {
                ISFSObject equipInfo = addEquips.GetSFSObject(i);
                UserEquipment euqip = new UserEquipment(equipInfo);
                GlobalData.userEquipmentList.Add(euqip);
            }
        }
        GlobalData.userInfo.gold_count = dt.GetInt("gold_count");
        GlobalData.userInfo.silver_count = dt.GetInt("silver_count");
        GlobalData.userInfo.exploits = dt.GetInt("exploits");


        UIToast.Create(Helper.GetLocalizationValue("message_attack_6"));
        InitializeSystemPageOnly();
        base.Initialize();
    }

    /// <summary>
    /// Rebuilds the friend list from type-1 messages and uses UpdateFriendLogItem for each row.
    /// </summary>
    private void InitializeFriendPage()
    {
        friendLogDataList = GetFriendLogDataSource();
        friendLogItemParent.GetComponent<UIResetWrapContent>().onInitializeItem = null;
        UIResetWrapContent.ReGenerateContents<UserMsg>(friendLogItemParent, friendLogItemPrefab, friendLogDataList,
            5, friendLogDataList.Count, UpdateFriendLogItem);
    }

    /// <summary>
    /// Fills one friend row from the end of the snapshot. This callback has no empty-list check.
    /// </summary>
    private void UpdateFriendLogItem(GameObject go, int wrapIndex, int realIndex)
    {
        UIPanel panel = friendLogItemParent.parent.GetComponent<UIPanel>();
        panel.alpha = (panel.alpha >= 1f) ? 0.99f : 1f;
        Transform item = go.transform;
        int count = friendLogDataList.Count;
        UserMsg um = friendLogDataList[count - realIndex];
        item.GetComponent<UIButton>().Data = um.id;
        item.gameObject.SetActive(true);

        UILabel nameLabel = item.Find("name/Label_name1").GetComponent<UILabel>();
        nameLabel.text = um.opp_user_name;
        UILabel lvLabel = item.Find("name/Label_lv").GetComponent<UILabel>();
        string lvStr = Helper.GetLocalizationValue("lv");
        lvStr = lvStr.Replace("{0}", um.opp_user_level.ToString());
        lvLabel.text = lvStr;
        UILabel ranking2label = item.Find("name/Label_paiming").GetComponent<UILabel>();
        ranking2label.text = um.opp_user_attack_top.ToString();
        UILabel ap_labl = item.Find("name/ap/number").GetComponent<UILabel>();
        ap_labl.text = um.opp_user_attack.ToString();
        // A level of 0 hides the whole name block, so only the message text shows.
        if (um.opp_user_level == 0)
        {
            item.Find("name").gameObject.SetActive(false);
        }
        else
        {
            item.Find("name").gameObject.SetActive(true);
        }

        UILabel label = item.Find("content/Label").GetComponent<UILabel>();
        string content = Helper.GetLocalizationValue(um.msg_key);
        if (content.Contains("{0}")) content = content.Replace("{0}", um.parm_1);
        if (content.Contains("{1}")) content = content.Replace("{1}", um.parm_2);
        if (content.Contains("{2}")) content = content.Replace("{2}", um.parm_3);
        label.text = content;

        UIButton acceptBtn = item.Find("buttons/Button_jieshou").GetComponent<UIButton>();
        UIButton cancelBtn = item.Find("buttons/Button_jujue").GetComponent<UIButton>();
        UIButton goToBtn = item.Find("buttons/Button_kaiqhaoyoushanxian").GetComponent<UIButton>();
        UILabel tipsLabel = item.Find("buttons/label").GetComponent<UILabel>();
        // Only uimsg_8 rows get action buttons. While is_put_bag is 0 they show accept and refuse,
        // and the message is stored in both buttons' Data for the handlers. Once handled, the
        // buttons give way to the "friend_ermsg_13" tip.
        if ("uimsg_8".Equals(um.msg_key))//是否同意加好友
        {
            if (um.is_put_bag == 0)//按钮没选择
            {
                acceptBtn.Data = um;
                UIEventListener.Get(acceptBtn.gameObject).onClick = OnAddFriend;
                acceptBtn.gameObject.SetActive(true);
                cancelBtn.Data = um;
                UIEventListener.Get(cancelBtn.gameObject).onClick = OnNoAddFriend;
                cancelBtn.gameObject.SetActive(true);
                tipsLabel.gameObject.SetActive(false);
                // The friend limit comes from the VIP table row keyed "<vip level>_1". A count
                // at the limit replaces accept and refuse with a button that opens the
                // VIP page.
                int vipLv = GlobalData.userInfo.vip_lv;
                VipLevel vplv = (VipLevel)GlobalData.viplevelList[vipLv + "_1"];
                if (GlobalData.friendsCount >= vplv.max_friends_count)
                {
                    label.text = content + Helper.GetLocalizationValue("friend_msg_3");
                    acceptBtn.gameObject.SetActive(false);
                    cancelBtn.gameObject.SetActive(false);
                    goToBtn.gameObject.SetActive(true);
                    UIEventListener.Get(goToBtn.gameObject).onClick = OnGoToVipAction;
                }
            }
            else//按钮已经选择
            {
                acceptBtn.gameObject.SetActive(false);
                cancelBtn.gameObject.SetActive(false);
                tipsLabel.text = Helper.GetLocalizationValue("friend_ermsg_13");
                tipsLabel.gameObject.SetActive(true);
            }
        }
        else
        {
            // Other friend messages show no buttons and no tip.
            acceptBtn.gameObject.SetActive(false);
            cancelBtn.gameObject.SetActive(false);
            tipsLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Accepts a request. parm_2 is parsed as the requester's user id, and the player's own attack
    /// value from Helper.getfinalAp is sent along. The reply goes to AddFriendback.
    /// </summary>
    private void OnAddFriend(GameObject obj)
    {
        UIButton btn = obj.GetComponent<UIButton>();
        UserMsg um = (UserMsg)btn.Data;
        ISFSObject _params = new SFSObject();
        _params.PutInt("uid", int.Parse(um.parm_2));
        _params.PutInt("agree", 1);
        _params.PutInt("um_id", um.id);
        _params.PutInt("opp_user_attack", Helper.getfinalAp());
        NetworkManager.Instance.SendRequest(_params, Comands.feedbackfriend, true, AddFriendback);
    }

    /// <summary>
    /// Same request as OnAddFriend with agree set to 0. It shares the same reply handler, so
    /// refusals also mark the row handled on success.
    /// </summary>
    private void OnNoAddFriend(GameObject obj)
    {
        UIButton btn = obj.GetComponent<UIButton>();
        UserMsg um = (UserMsg)btn.Data;
        ISFSObject _params = new SFSObject();
        _params.PutInt("uid", int.Parse(um.parm_2));
        _params.PutInt("agree", 0);
        _params.PutInt("um_id", um.id);
        _params.PutInt("opp_user_attack", Helper.getfinalAp());
        NetworkManager.Instance.SendRequest(_params, Comands.feedbackfriend, true, AddFriendback);
    }

    /// <summary>
    /// On success, the message id echoed as "um_id" is marked handled and the friend list is
    /// rebuilt, so the row switches to the tip. Error 3 and error 4 each show their own toast.
    /// </summary>
    public void AddFriendback(ISFSObject dt)
    {
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            UIToast.Create(Helper.GetLocalizationValue("friend_msg_1"));
            cur_um = Helper.GetUserMsgById(dt.GetInt("um_id"));
            cur_um.is_put_bag = 1;
            InitializeFriendPage();
        }
        else
        {
            if (sync_error == 2)//好友数量已经达到上限
            {
            }
            else if (sync_error == 3)
            {
                UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_3"));
            }
            else if (sync_error == 4)//数据库错误
            {
                UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_4"));
            }
        }

    }

    /// <summary>
    /// Closes this page first and then reads the previous page's tag. If that page is the main
    /// page, it is reopened and its new-message badge refreshed from userInfo. Finally the previous
    /// page is opened and its Initialize is run.
    /// </summary>
    private void OnReturnAction(GameObject sender)
    {
        CloseCurrentPage(true, Config.IsDestroy);
        if (GetLastPageTag() == Tags.mainPage)
        {
            BaseUI bs = OpenPage(Tags.mainPage, true) as BaseUI;
            (bs as MainPageUI).SetHasNewMsg(GlobalData.userInfo);
        }
        BaseUI b = OpenPreviousPage(true);
        b.Initialize();
    }
    /// <summary>
    /// Reached from the friend row button shown when the friend count is at the VIP limit.
    /// </summary>
    private void OnGoToVipAction(GameObject sender)
    {
        OpenFunctionPage(Tags.vipPage);
    }
}
