/*
 * Drives the recharge screen: it fills a reward strip from the first gift of the SDK-recharge type
 * and builds one purchase row per entry in GlobalData.PaylList, then turns a row click into a
 * payment. Awake caches the child transforms, so it must run before Initialize, which picks the
 * first-recharge panel or the normal panel from userInfo.is_first_recharge. OnPay stores the
 * chosen Pay in mData and then either asks the server for an order or opens a web payment page.
 * PayCall turns the server's order reply into an SDK payment with a JSON payload built by
 * GetSdkPayInfo. The static canPay flag gates OnPay against repeated clicks.
 */
using UnityEngine;
using System.Collections;
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Util;
using LitJson;
using System;
using System.Text;

/// <summary>
/// 充值界面
/// </summary>
public class PayScene : BaseUI
{
    /// <summary>
    /// 充值奖励
    /// </summary>
    private Transform Pay;

    /// <summary>
    /// 网格
    /// </summary>
    private UIGrid mUigrid;

    /// <summary>
    /// 首冲网格
    /// </summary>
    private UIGrid mUigridSc;

    /// <summary>
    /// 单条充值记录
    /// </summary>
    private Pay mData;

    /// <summary>
    /// 充值界面
    /// </summary>
    private Transform mBox;

    /// <summary>
    /// 首冲界面
    /// </summary>
    private Transform mShouChongPay;

    /// <summary>
    /// 渠道充值用户ID
    /// </summary>
    public static string tq_userId = string.Empty;

    /// <summary>
    /// 是否可以重复点击
    /// </summary>
    public static bool canPay = true;

    protected override void Awake()
    {
        // Paths are relative to this object; if a child is missing, Find returns null and the
        // following member access throws.
        mBox = transform.Find("Centre/boxs");
        mShouChongPay = transform.Find("Centre/shouchongjiangli");
        mUigrid = mBox.transform.Find("content/uigrid").GetComponent<UIGrid>();
        mUigridSc = mShouChongPay.transform.Find("content/uigrid").GetComponent<UIGrid>();
        // The first-recharge panel's reward child holds the three slots named 0 to 2 that
        // UpdatePayRewardList fills.
        Pay = mShouChongPay.transform.Find("reward");

        base.Awake();
    }

    void Start()
    {
    }

    public override void Initialize()
    {
        // The reward strip is refreshed in both cases, but it sits under the first-recharge panel,
        // so it is only visible when that panel is active.
        UpdatePayRewardList();
        // A value of 1 shows the first-recharge panel and any other value shows the normal list;
        // each branch hides the other panel first so only one grid is on screen.
        if (GlobalData.userInfo.is_first_recharge == 1)
        {
            mBox.gameObject.SetActive(false);
            mShouChongPay.gameObject.SetActive(true);
            UpdatePayList(mUigridSc, true);
        }
        else
        {
            mShouChongPay.gameObject.SetActive(false);
            mBox.gameObject.SetActive(true);
            UpdatePayList(mUigrid, true);
        }
        base.Initialize();
    }

    /// <summary>
    /// 更新充值奖励列表
    /// </summary>
    private void UpdatePayRewardList()
    {
        Gift PayGift = null;
        // Takes the first Sdk_Recharge gift the Hashtable enumerates; Hashtable order is not
        // defined, so with several such gifts the choice is not fixed.
        foreach (DictionaryEntry item in GlobalData.giftList)
        {
            Gift g = (Gift)item.Value;
            if (g.type == (int)GLOBALENUM.GiftType.Sdk_Recharge)
            {
                PayGift = g;
                break;
            }
        }
        // Each of the three thing slots adds a reward only when its id is non-zero and its type
        // maps through ToType, and rewards are packed without gaps; bonus holds the item id. For
        // example, thing_1 type 1 id 5, thing_2 id 0 and thing_3 type 0 id 9 give [Things 5, Equip
        // 9].
        List<EnReward> rewards = new List<EnReward>();
        if (PayGift != null && PayGift.thing_1_id != 0)
        {
            EnReward reward = new EnReward();
            reward.bonus = PayGift.thing_1_id;
            reward.type = ToType(PayGift.thing_1_type);
            if (reward.type != -1)
                rewards.Add(reward);
        }
        if (PayGift != null && PayGift.thing_2_id != 0)
        {
            EnReward reward = new EnReward();
            reward.bonus = PayGift.thing_2_id;
            reward.type = ToType(PayGift.thing_2_type);
            if (reward.type != -1)
                rewards.Add(reward);
        }
        if (PayGift != null && PayGift.thing_3_id != 0)
        {
            EnReward reward = new EnReward();
            reward.bonus = PayGift.thing_3_id;
            reward.type = ToType(PayGift.thing_3_type);
            if (reward.type != -1)
                rewards.Add(reward);
        }
        // With the example above, slots 0 and 1 show the two rewards and slot 2 is hidden; with no
        // matching gift all three slots are hidden.
        for (int i = 0; i < 3; i++)
        {
            Transform item = Pay.Find(i + string.Empty);
            if (i < rewards.Count)
            {
                item.gameObject.SetActive(true);
                VictoryNew.SetItemInfo(item, rewards[i].bonus, rewards[i].type);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 内外型转换
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private int ToType(int type)
    {
        // Maps the gift's thing type 0, 1 or 2 to the bag type that SetItemInfo expects; any other
        // value returns -1, which UpdatePayRewardList treats as a reward to skip.
        if (type == 0) return (int)GLOBALENUM.BagType.Equip;
        if (type == 1) return (int)GLOBALENUM.BagType.Things;
        if (type == 2) return (int)GLOBALENUM.BagType.HeroCard;
        return -1;
    }

    /// <summary>
    /// 更新充值列表
    /// </summary>
    /// <param name="uigrid"></param>
    private void UpdatePayList(UIGrid uigrid, bool IsPayReward = true)
    {
        Debug.Log(GlobalData.PaylList.Count);
        // Rows are reused by name: the child named after the index is taken if present, otherwise
        // a new one is instantiated from the Resources prefab Pay/item, so calling this again
        // updates rows in place instead of duplicating them.
        for (int i = 0; i < GlobalData.PaylList.Count; i++)
        {
            Transform go = uigrid.transform.Find(i + string.Empty);
            GameObject mypay = null;
            if (go == null)
            {
                mypay = Instantiate(Resources.Load("Pay/item")) as GameObject;
            }
            else
            {
                mypay = go.gameObject;
            }
            mypay.name = i + string.Empty;
            mypay.transform.parent = uigrid.transform;
            // Rows are stacked 190 units apart downward; row 2, for example, sits at y = -380.
            mypay.transform.localPosition = new Vector3(0, -190 * i, 0);
            mypay.transform.localScale = Vector3.one;
          
            mypay.SetActive(true);
            Debug.Log("index" + i + "," + mypay.transform.localPosition);
            UILabel gold_g_text = mypay.transform.Find("0_Gold/Label").GetComponent<UILabel>();
            // Base gold is price times gold_num; a price of 6 with gold_num 10 displays 60.
            gold_g_text.text = GlobalData.PaylList[i].price * GlobalData.PaylList[i].gold_num + string.Empty;

            UILabel gold_f_text = mypay.transform.Find("1_Gold/Label").GetComponent<UILabel>();
            // The bonus label uses gold_f while the player still has the first-recharge flag and
            // gold_g afterwards, both multiplied by price.
            if (GlobalData.userInfo.is_first_recharge == 1)
                gold_f_text.text = GlobalData.PaylList[i].price * GlobalData.PaylList[i].gold_f + string.Empty;
            else
                gold_f_text.text = GlobalData.PaylList[i].price * GlobalData.PaylList[i].gold_g + string.Empty;

            UILabel price_text = mypay.transform.Find("price/Label").GetComponent<UILabel>();
            price_text.text = GlobalData.PaylList[i].price + string.Empty;

            UISprite icon = mypay.transform.Find("goldIcon/icon").GetComponent<UISprite>();
            icon.spriteName = GlobalData.PaylList[i].icon;

            UIButton button_topup = mypay.transform.Find("Button_top-up").GetComponent<UIButton>();
            // The Pay record rides on the button so OnPay can read it back; onClick is assigned
            // rather than added, so a refresh replaces the handler instead of stacking it.
            button_topup.Data = GlobalData.PaylList[i];
            UIEventListener.Get(button_topup.gameObject).onClick = OnPay;
        }
        Helper.HideSurplusItem(uigrid.gameObject, GlobalData.PaylList.Count);
    }

    /// <summary>
    /// 充值操作
    /// </summary>
    /// <param name="obj"></param>
    private void OnPay(GameObject obj)
    {
        // canPay is static, so the gate covers every PayScene instance; clearing it before any
        // work makes a repeated click return at once.
        if (!canPay) return;
        canPay = false;
        UIButton button = obj.GetComponent<UIButton>();
        Pay pay = (Pay)button.Data;
        // mData keeps the chosen product for PayCall, which runs later when the server answers.
        mData = pay;
        string ip = GlobalData.curServer.ip;
        string url = "http://" + GlobalData.curServer.payurl + "/lym/sdk/index.php" +
            "?user_id=" + GlobalData.userInfo.id +
            "&user_name=" + WWW.EscapeURL(GlobalData.userInfo.user_name) +
            "&code=" + pay.product_id +
            "&serverid=" + GlobalData.curServer.id +
            "&sqlurl=" + GlobalData.curServer.sqlurl +
            "&identityid=" + PayScene.tq_userId;
        Debug.Log(url);
        // When channel info is present, the server is asked to create an order for this Pay id and
        // server; canPay is set back right after sending, without waiting for PayCall.
        if (ChannelIDPool.Instance.GetCurInfo()!=null)
        {
            ISFSObject dt = new SFSObject();
            dt.PutInt("id", pay.id);
            dt.PutInt("server_id", GlobalData.curServer.id);
            NetworkManager.Instance.SendRequest(dt, Comands.payorder, true, PayCall);
            canPay = true;
        }
        else
        {
            // Without channel info, the web page opens in an Android web view only when
            // Config.is_wap_pay is set.
            if (Config.is_wap_pay)
            {
                EtceteraAndroid.showWebView(url);
                canPay = true;
            }
        }
    }

    /// <summary>
    /// 充值回调
    /// </summary>
    /// <param name="dt"></param>
    private void PayCall(ISFSObject dt)
    {
        // sync_error 0 means the order was created; any other value shows the toast_pay_order
        // message instead.
        int error = dt.GetInt("sync_error");
        if (error == 0)
        {
            string order_id = dt.GetUtfString("order_id");
            // The callback address is payurl followed by the SDK name and "pay". The amount passed
            // to the SDK is price times 100, so a price of 6 becomes 600.
            string url = "http://" + GlobalData.curServer.payurl + "/" + SdkConfig.SDKName + "pay";
            string sdkPayInfo = GetSdkPayInfo(mData, order_id, url);
            Debug.Log("Url:" + url);
            ThirdSDK.Instance.StartPayment(mData.price * 100, Helper.GetLocalizationValue("Gold"), sdkPayInfo);
        }
        else
        {
            UIToast.Create(Helper.GetLocalizationValue("toast_pay_order"));
        }
    }


    private string GetSdkPayInfo(Pay data, string order_id, string url)
    {
        // Serializes the order, player and server details into one JSON string for the SDK; the
        // url field is the callback address built in PayCall.
        JSONObject Gameinfo = new JSONObject();
        Gameinfo.AddField("order_id", order_id);
        Gameinfo.AddField("player_uid", GlobalData.userInfo.player_uid);
        Gameinfo.AddField("Server", GlobalData.curServer.id);
        Gameinfo.AddField("user_id", GlobalData.userInfo.id);
        Gameinfo.AddField("gold_count", GlobalData.userInfo.gold_count);
        Gameinfo.AddField("vip_lv", GlobalData.userInfo.vip_lv);          
        Gameinfo.AddField("level", GlobalData.userInfo.level);
        // Players without a faction get the localized "wu" text, so faction_name is always present
        // in the payload.
        if (GlobalData.myUserFaction!=null)
        Gameinfo.AddField("faction_name", GlobalData.myUserFaction.faction_name);
        else
            Gameinfo.AddField("faction_name", Helper.GetLocalizationValue("wu"));
        Gameinfo.AddField("ServerName", GlobalData.curServer.name);
        Gameinfo.AddField("user_name", GlobalData.userInfo.user_name);
        Gameinfo.AddField("ip", GlobalData.curServer.ip);
        Gameinfo.AddField("server_zone", GlobalData.curServer.server_zone);
        Gameinfo.AddField("url", url);
        return Gameinfo.ToString();
    }

    private string GetLjPayInfo(Pay data, string order_id, string url, string productName)
    {
        // Builds a key=value query string joined by "&" in a fixed order, carrying the order,
        // server, user, ip, url and zone fields but not the player uid, gold, level, vip or
        // faction fields.
        StringBuilder payStr = new StringBuilder();
        payStr.Append("order_id=");
        payStr.Append(order_id);
        payStr.Append("&Server=");
        payStr.Append(GlobalData.curServer.id);
        payStr.Append("&user_id=");
        payStr.Append(GlobalData.userInfo.id);
        payStr.Append("&user_name=");
        payStr.Append(GlobalData.userInfo.user_name);
        payStr.Append("&ip=");
        payStr.Append(GlobalData.curServer.ip);
        payStr.Append("&url=");
        payStr.Append(url);
        payStr.Append("&server_zone=");
        payStr.Append(GlobalData.curServer.server_zone);
        return payStr.ToString();
    }
}
