/*
 * Drives a three-tab shop screen and a small card widget. ShopScene.Initialize requests the
 * discounted list from the server, and ShopItem stores the reply as tab 0's list and renders the
 * current tab. Tabs 1 and 2 are built locally by InitData from GlobalData.ItemList. InitTab
 * regenerates a wrap-content grid whose per-row callback binds each Item to its button and fills
 * the row's visuals through BuySucceedUpdate. Clicking a row opens a purchase dialog, and its
 * callback refreshes that row, the other rows of the current grid and the currency labels.
 * ResolveItemObj separately shows a hero or equipment card, or hides itself.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Sfs2X.Entities.Data;

public class ShopScene : BaseUI
{
    public PayScene mPayScene;
    public UITabBtnControl mTabBtnControl;
    //黄金
    public UILabel gold;
    //秘宝
    public UILabel silver;
    /// <summary>
    /// Indexed by tab number 0 to 2, parallel to mUIScrollView, TabGame and List; Awake touches the
    /// first three entries, so at least three are required.
    /// </summary>
    public Transform[] uigrid;
    public UIScrollView[] mUIScrollView;
    /// <summary>
    /// One discount tier for UpdateTehui: num is the threshold shown under the bar, and discount is
    /// the tier digit used in the badge sprite name.
    /// </summary>
    public class ItemInfo
    {
        public int num;
        public int discount;
    }

    private Transform mbtnBack;
    private UIItemAnimation[] mAnimation;

    /// <summary>
    /// Currently shown tab. The wrap callback, the buy callback and UpdateVip all read it, so they
    /// act on the same grid and list.
    /// </summary>
    private int m_index;
    /// <summary>
    /// Per-tab item lists. Slot 0 is replaced by every successful server reply. Slots 1 and 2 are
    /// built lazily and stay cached until Initialize(true) nulls them.
    /// </summary>
    private List<Item>[] List = new List<Item>[3];
    /// <summary>
    /// Row transform of the last clicked buy button, kept so HandleBuyItem can refresh that row
    /// after the dialog returns.
    /// </summary>
    private Transform m_item;

    public GameObject[] TabGame;

    protected override void Awake()
    {
        base.Awake();

        mbtnBack = transform.Find("Button_back");
        UIEventListener.Get(mbtnBack.gameObject).onClick = OnClickBack;
        mAnimation = new UIItemAnimation[3];
        for (int i = 0; i < 3; i++)
        {
            mAnimation[i] = uigrid[i].gameObject.AddComponent<UIItemAnimation>();
            mAnimation[i].interval = 0.1f;
            mAnimation[i].duration = 0.2f;
        }
    }

    public void Initialize(bool Isbool = true, int index = 0)
    {
        base.Initialize();
        // The index argument is overwritten here, so the grid hidden below is always tab 0's,
        // whatever the caller passes.
        index = 0;
        UpdateGoldSilver();
        // Passing false, as HandleBuyItem does, only refreshes the currency labels; it does not
        // re-request data or reset the tabs.
        if (Isbool)
        {

          
            Debug.Log("m_index" + m_index);
            // Starts at 1: slot 0 is left in place because the server reply will replace it. The
            // locally built lists are dropped so InitData rebuilds them from the current item
            // table.
            for (int i = 1; i < List.Length; i++)
            {
                if (List[i] != null)
                {
                    List[i].Clear();
                    List[i] = null;
                }
            }
            mTabBtnControl.Init(3);

            mPayScene.Initialize();

            isRefresh = false;
            // Tab 0's grid stays hidden until ShopItem receives data and reactivates the current
            // tab's grid.
            uigrid[index].transform.gameObject.SetActive(false);
            ISFSObject tmpObject = new SFSObject();
             tmpObject.PutInt("last_buytime", GlobalData.userInfo.last_buytime);
            // ShopItem handles the reply and fills List[0]; nothing is rendered until it arrives.
            NetworkManager.Instance.SendRequest(tmpObject, "preferential_item", true, ShopItem, Helper.GetCacheTime("preferential_item", 30), true);
        }
    }

    protected void OnClickBack(GameObject sender)
    {
        CloseCurrentPage(true, Config.IsDestroy);
        OpenPreviousPage(true);
    }

    /// <summary>
    /// Builds the tab 1 or tab 2 list from GlobalData.ItemList. It keeps only items with nonzero
    /// is_sell whose property_type is in that tab's set, sorted by ascending ui_order. A non-null
    /// list is reused as is, and index 0 is ignored because that list comes from the server.
    /// </summary>
    private void InitData(int index)
    {
        if (index == 1)
        {
            if (List[index] == null)
            {
                //技能
                List[index] = new List<Item>();
                foreach (DictionaryEntry item in GlobalData.ItemList)
                {
                    Item tmpItem = (Item)item.Value;
                    if (tmpItem.is_sell != 0)
                    {
                        // Tab 1 takes only the three horn item types.
                        if (tmpItem.property_type == (int)Helper.ItemType.HORN
                            || tmpItem.property_type == (int)Helper.ItemType.NOVICE_HORN
                            || tmpItem.property_type == (int)Helper.ItemType.PRESENT_HORN)
                        {
                            List[index].Add(tmpItem);
                        }
                    }
                }
                List[index].Sort((x, y) => { return x.ui_order.CompareTo(y.ui_order); });
            }
            Debug.Log("List[1]:" + List[1].Count);
        }
        else if (index == 2)
        {
            if (List[index] == null)
            {
                //礼包
                List[index] = new List<Item>();
                foreach (DictionaryEntry item in GlobalData.ItemList)
                {
                    Item tmpItem = (Item)item.Value;
                    if (tmpItem.is_sell != 0)
                    {

                        // Tab 2 takes the equipment, hero, retinue, skill, fragment and novice
                        // gift package types.
                        if (tmpItem.property_type == (int)Helper.ItemType.EQUIPMENT
                            || tmpItem.property_type == (int)Helper.ItemType.HERO_FATE
                            || tmpItem.property_type == (int)Helper.ItemType.HERO_MATERIAL
                            || tmpItem.property_type == (int)Helper.ItemType.RETINUE
                            || tmpItem.property_type == (int)Helper.ItemType.RETINUE_FRAGMENT
                            || tmpItem.property_type == (int)Helper.ItemType.SKILL
                            || tmpItem.property_type == (int)Helper.ItemType.SKILL_FRA
                            || tmpItem.property_type == (int)Helper.ItemType.HERO_FRA
                            || tmpItem.property_type == (int)Helper.ItemType.NOVICE_GIFT_PACKAGE
                            )
                        {
                            List[index].Add(tmpItem);
                        }
                    }
                }
                List[index].Sort((x, y) => { return x.ui_order.CompareTo(y.ui_order); });
            }
            Debug.Log("List[2]:" + List[2].Count);
        }

    }
    /// <summary>
    /// 页签点击事件
    /// </summary>
    /// <param name="obj">传入参数</param>
    private void OnTab(GameObject obj)
    {
        // The clicked tab object's name must be its numeric index; a non-numeric name makes
        // int.Parse throw.
        int index = int.Parse(obj.name);
        Debug.Log("OnTab:" + index);
        // Clicking the open tab again does nothing, so its grid is not regenerated.
        if (m_index == index)
        {
            return;
        }
        m_index = index;
        InitData(index);
        InitTab(index);
    }
    /// <summary>
    /// 请求数据
    /// </summary>
    /// <param name="dt"></param>
    private void ShopItem(ISFSObject dt)
    {
        // Any nonzero sync_error leaves balances, lists and grids unchanged.
        int sync_error = dt.GetInt("sync_error");
        if (sync_error == 0)
        {
            Debug.Log(dt.GetDump());
            GlobalData.userInfo.gold_count = dt.GetInt("gold_count");
            GlobalData.userInfo.silver_count = dt.GetInt("silver_count");
            BuyNum.new_time = dt.GetInt("new_time");
            UpdateGoldSilver();
            //特输
            List[0] = Helper.InitShopList(dt);
            List[0].Sort((x, y) => { return x.ui_order.CompareTo(y.ui_order); });

            Debug.Log("m_index:" + m_index);
            // Shows whichever tab is current, which may differ from the tab 0 grid hidden in
            // Initialize.
            if (m_index < uigrid.Length)
            {
                uigrid[m_index].transform.gameObject.SetActive(true);
            }
            // If the current tab's list is still null, InitTab returns without drawing.
            InitTab(m_index);
        }

    }


    //UI需要更新页面
    private void UpdateReGenerateContents(GameObject item, int wrapIndex, int realIndex)
    {

        // Wrap-content callback. realIndex counts from the end: with Count 5, realIndex 1 shows
        // List[4] and realIndex 5 shows List[0], so values outside 1..Count index out of range.
        int Count = List[m_index].Count;
        int index = Count - realIndex;

        Item data = List[m_index][index];
        UIButton nowBtn = item.transform.Find("Button").GetComponent<UIButton>();
        // The Item is stored on the button so OnBuy and UpdateVip can read it back from the row.
        nowBtn.Data = data;
        UIDragScrollView uids = nowBtn.GetComponent<UIDragScrollView>();
        // Lets drags that start on the button scroll the current tab's view.
        uids.scrollView = mUIScrollView[m_index];
        UIEventListener.Get(nowBtn.gameObject).onClick = OnBuy;
        BuySucceedUpdate(m_index, item.transform, data);
    }

    /// <summary>
    /// 设置不同页签显示的内容
    /// </summary>
    /// <param name="index"></param>
    private void InitTab(int index)
    {
        // Skips lists that are not built yet, such as tab 1 before InitData or tab 0 before the
        // server replies.
        if (index >= List.Length || List[index] == null)
        {
            return;
        }
        if (List[index].Count == 0)
        {
            // An empty list only turns on the hint; existing grid children are then hidden by the
            // loop below.
            TabGame[index].transform.Find("hint").gameObject.SetActive(true);

        }
        else
        {
            TabGame[index].transform.Find("hint").gameObject.SetActive(false);
            if (index == 0)
            {
                // Clears onInitializeItem before regenerating. Tab 0 uses the discount prefab with
                // 3 as the count argument, and the other tabs use Shop_Item with 4.
                uigrid[index].GetComponent<UIResetWrapContent>().onInitializeItem = null;

                UIResetWrapContent.ReGenerateContents<Item>(uigrid[index].transform, Resources.Load("Prefabs/UI/item/item_tehui_1") as GameObject, List[0], 3, List[0].Count, UpdateReGenerateContents);

            }
            else
            {
                uigrid[index].GetComponent<UIResetWrapContent>().onInitializeItem = null;
                UIResetWrapContent.ReGenerateContents<Item>(uigrid[index].transform, Resources.Load("Prefabs/UI/item/Shop_Item") as GameObject, List[index], 4, List[index].Count, UpdateReGenerateContents);
            }
        }

        // Hides surplus children found by their index name. For example, 6 children and 4 items
        // hides those named 5 and 4; a child without such a name is skipped.
        if (uigrid[index].transform.childCount > List[index].Count)
        {
            Debug.Log("Exceed");
            for (int i = uigrid[index].transform.childCount - 1; i >= List[index].Count; i--)
            {
                Transform trans = uigrid[index].transform.Find("" + i + "");
                Debug.Log("i" + i + trans);
                if (trans != null)
                {
                    trans.gameObject.SetActive(false);
                }
            }

        }

    }
    /// <summary>
    /// 更新秘宝和黄金
    /// </summary>
    private void UpdateGoldSilver()
    {
        gold.text = GlobalData.userInfo.gold_count.ToString();
        silver.text = GlobalData.userInfo.silver_count.ToString();
    }

    /// <summary>
    /// Fills one row from an Item: description, icon and name, the original Price in price2, and in
    /// price either the gold or silver amount (tab 0) or Price again (other tabs). Called for each
    /// row by the wrap callback and for the bought row by HandleBuyItem.
    /// </summary>
    private void BuySucceedUpdate(int index, Transform item, Item data)
    {

        UILabel info = item.transform.Find("Info").GetComponent<UILabel>();
        info.text = data.desc;
        Transform item_1 = item.transform.Find("item_1");
        UISprite icon = item_1.transform.Find("icon").GetComponent<UISprite>();
        icon.spriteName = data.icon;
        UILabel name = item_1.transform.Find("name").GetComponent<UILabel>();
        name.text = data.name;

        Transform price = item.transform.Find("price");
        UISprite icon_0 = price.transform.Find("icon").GetComponent<UISprite>();
        icon_0.spriteName = data.icon;
        int oldgold = data.Price;
        //折扣价
        UILabel gold_num_0 = price.transform.Find("Label_2").GetComponent<UILabel>();

        //原价
        Transform price2 = item.transform.Find("price2");
        UISprite icon_2 = price2.transform.Find("icon").GetComponent<UISprite>();
        icon_2.spriteName = data.icon;
        UILabel gold_num_2 = price2.transform.Find("Label_2").GetComponent<UILabel>();
        gold_num_2.text = oldgold.ToString();

        int isVipDiscount = Helper.GetVipDiscount();
        Transform discount_0 = price.transform.Find("discount");

        // A zero gold value marks a silver-priced item. Both price icons then switch to the silver
        // sprite, otherwise to the gold one, overriding the item icon set above.
        if (data.gold == 0)
        {

            gold_num_0.text = data.silver_num.ToString();
            icon_0.spriteName ="money_hire_sliver";
            icon_2.spriteName ="money_hire_sliver";
        }
        else
        {
            gold_num_0.text = data.gold.ToString();
            icon_0.spriteName = "money_hire_gold";
            icon_2.spriteName = "money_hire_gold";
        }
        //有特惠
        if (index == 0)
        {
            //特惠
            if (data.gold == 0)
            {
                gold_num_0.text = data.silver_num.ToString();
            }
            else
            {
                gold_num_0.text = data.gold.ToString();
            }
            // Tab 0 rows also draw the discount tier bar.
            UpdateTehui(item.gameObject, data);
        }
        else
        {
            // Other tabs show the undiscounted Price in both labels.
            gold_num_0.text = oldgold.ToString();

            UILabel buy_time = item.transform.Find("buy_time").GetComponent<UILabel>();
            // A zero buy_max_num hides the daily purchase counter; otherwise it shows
            // Buy_Min_Num/Buy_Max_Num after the localized prefix.
            if (data.buy_max_num != 0)
            {
                buy_time.gameObject.SetActive(true);
                buy_time.text = Helper.GetLocalizationValue("today_buy_num") + data.Buy_Min_Num + "/" + data.Buy_Max_Num;
            }
            else
            {
                buy_time.gameObject.SetActive(false);
            }

        }

    }

    /// <summary>
    /// Draws tab 0's discount bar: three tier badges with their thresholds, plus a fill value
    /// showing how far preferitem.num has progressed through the tiers.
    /// </summary>
    private void UpdateTehui(GameObject item, Item data)
    {
        //折扣价
        //折扣区间
        List<ItemInfo> discount = new List<ItemInfo>();
        int[] arr = new int[5];

        arr = new int[] { data.preferitem.discount_9, data.preferitem.discount_8, data.preferitem.discount_7, data.preferitem.discount_6, data.preferitem.discount_5 };

        // Keeps only nonzero tiers, in order 9 down to 5, tagging each with 9 - i; for example,
        // discount_8 at i = 1 becomes tier 8. At least three nonzero tiers are expected, since
        // discount[0], [1] and [2] are read without a count check.
        for (int i = 0; i < arr.Length; i++)
        {
            if (arr[i] != 0)
            {
                ItemInfo item1 = new ItemInfo();
                item1.num = arr[i];
                item1.discount = 9 - i;// 转换成标准格式

                discount.Add(item1);
            }
        }
        int index = -1;
        //划分区间
        UISprite[] isp = new UISprite[3];
        UILabel end_time = item.transform.Find("time").GetComponent<UILabel>();
        // Slashes in end_time are shown as dashes.
        end_time.text = data.preferitem.end_time.Replace("/", "-");//时间同步
        //1划分区间
        Transform price = item.transform.Find("discount");
        UISlider yuan = price.transform.Find("ProgressBar").GetComponent<UISlider>();

        Debug.Log(discount.Count);
        Transform F1 = yuan.transform.Find("1");
        for (int i = 0; i < isp.Length; i++)
        {
            isp[i] = price.transform.Find("discount_" + (i + 1)).GetComponent<UISprite>();
            isp[i].spriteName = "discount_" + discount[i].discount;
            UILabel D1 = F1.transform.Find(i + "/Label").GetComponent<UILabel>();
            D1.text = discount[i].num + "";

            // index records which of the three shown tiers matches the item's current discount; it
            // stays -1 if none does.
            if (data.discount == discount[i].discount)
            {

                index = i;
            }

        }

        // Bar positions of the three tier marks; the fill is interpolated between them.
        float[] a = new float[3] { 0.17f, 0.45f, 0.72f };
        float pro = 0;
        if (index == -1)
        {
            int Temn = data.preferitem.num;

            // Below the first tier the fill scales from 0 to 0.17. For example, num 5 against
            // threshold 10 gives 0.085; the multiplication by 1f makes the division floating
            // point.
            pro = 0 + Temn / ((discount[0].num) * 1f) * (a[0]);
        }
        else if (index == 0)
        {
            int Temn = data.preferitem.num - discount[0].num;
            // Between tiers 1 and 2: with thresholds 10 and 20 and num 15, the fill is 0.17 + 0.5
            // × 0.28 = 0.31.
            float pn = Temn / ((discount[1].num - discount[0].num) * 1f) * (a[1] - a[0]);
            pro = a[0] + pn;
        }
        else if (index == 1)
        {
            int Temn = data.preferitem.num - discount[1].num;
            float pn = Temn / ((discount[2].num - discount[1].num) * 1f) * (a[2] - a[1]);
            pro = a[1] + pn;
        }
        else
        {
            // Reaching the third tier fills the bar.
            pro = 1;
        }

        yuan.value = pro;
    }
    /// <summary>
    /// Opens the purchase dialog for the row's Item and layers it above this page. It remembers the
    /// row so HandleBuyItem can refresh it.
    /// </summary>
    private void OnBuy(GameObject obj)
    {

        UIButton nowBtn = obj.GetComponent<UIButton>();
        Item data = (Item)nowBtn.Data;

        BuyInputScene scene = (BuyInputScene)OpenPage(Tags.buyInput,true);
        SetCoverUIDepth(this, scene);
        // The button's parent is the row root that BuySucceedUpdate expects.
        m_item = nowBtn.transform.parent;
        scene.Initialize(data, HandleBuyItem);
    }
    /// <summary>
    /// 用于更新已购物品
    /// </summary>
    /// <param name="obj">传入参数</param>
    private void HandleBuyItem(object obj)
    {
        // Dialog callback with the updated Item. It refreshes the bought row, then the other rows
        // in the current grid, then calls Initialize(false), which only updates the currency
        // labels.
        Item data = (Item)obj;
        BuySucceedUpdate(m_index, m_item, data);

        UpdateVip();

        Initialize(false, 0);

    }

    /// <summary>
    /// Re-reads each row's Item from its button and refreshes the discount bar (tab 0) or the
    /// purchase counter (other tabs).
    /// </summary>
    private void UpdateVip()
    {
        // Returns the grid itself and its active descendants; only those with a direct child named
        // Button are treated as rows.
        Transform[] am = uigrid[m_index].transform.GetComponentsInChildren<Transform>();
        foreach (Transform a in am)
        {
            Transform pBtn = a.transform.Find("Button");
            if (pBtn == null)
            {
                continue;
            }
            UIButton nowBtn = pBtn.GetComponent<UIButton>();
            Item data = (Item)nowBtn.Data;
            if (m_index == 0)
            {
                //折扣价

                UpdateTehui(a.gameObject, data);

            }
            else
            {
                UILabel buy_time = a.transform.Find("buy_time").GetComponent<UILabel>();
                if (data.buy_max_num != 0)
                {
                    buy_time.gameObject.SetActive(true);
                    buy_time.text = Helper.GetLocalizationValue("today_buy_num") + data.Buy_Min_Num + "/" + data.Buy_Max_Num;
                }
                else
                {
                    buy_time.gameObject.SetActive(false);
                }
            }

        }

    }

}

/// <summary>
/// Card widget that shows either a hero or an equipment entry, or hides itself when called with no
/// argument.
/// </summary>
public class ResolveItemObj : MonoBehaviour
{
    public UILabel lv, name;
    public UISprite frame;
    public Transform stars;
    public UISprite starBg, equipIcon, heroIcon;
    public Transform element;
    public UISprite elementTag;

    private GameObject[] arrStars;
    private string[] sAttrElement;
    private bool isInit;
    /// <summary>
    /// Prefixes joined with a grade or element suffix to form sprite names.
    /// </summary>
    private string constElement = "card_nature_", constFrame = "card_frame_", constElementBg = "card_element_";

    void Awake()
    {

    }

    /// <summary>
    ///用于初始化资源信息
    /// </summary>
    private void Init()
    {
        // Builds the element sprite names only once; both data overloads call Init first.
        if (isInit)
        {
            return;
        }
        // Six names, indexed by element number minus one.
        sAttrElement = new string[6];
        sAttrElement[0] = constElement + "gold";
        sAttrElement[1] = constElement + "wood";
        sAttrElement[2] = constElement + "water";
        sAttrElement[3] = constElement + "fire";
        sAttrElement[4] = constElement + "earth";
        sAttrElement[5] = constElement + "all";

        isInit = true;
    }



    /// <summary>
    /// Shows a hero: level, name, a frame chosen by hero grade (grade 4 gives card_frame_4) and the
    /// element tag. five_element must be 1 to 6, since it indexes sAttrElement at element1 - 1.
    /// </summary>
    public void UpdateItemObj(UserHero uh)
    {
        Init();
        gameObject.SetActive(true);
        equipIcon.gameObject.SetActive(false);
        heroIcon.gameObject.SetActive(true);
        element.gameObject.SetActive(true);


        lv.text = "Lv." + uh.level;
        name.text = uh.hero.name;

        int  star = uh.hero.grade;
        int element1 = uh.hero.five_element;
        string f = constFrame + star;
     
        string rrr = constElementBg + star;
      

        frame.spriteName = f;
        heroIcon.spriteName = uh.hero.portrait;
        elementTag.spriteName = sAttrElement[element1 - 1];
    }



    /// <summary>
    /// Shows equipment instead: it hides the hero icon and element, and picks the frame from
    /// star_level.
    /// </summary>
    public void UpdateItemObj(UserEquipment ue)
    {
        Init();
        gameObject.SetActive(true);
        equipIcon.gameObject.SetActive(true);
        heroIcon.gameObject.SetActive(false);
        element.gameObject.SetActive(false);

        lv.text = "Lv." + ue.level;
        name.text = ue.equipment.name;

        int star = ue.equipment.star_level;
        frame.spriteName = constFrame + star;
        equipIcon.spriteName = ue.equipment.icon;

    }

    /// <summary>
    /// Hides the card when there is nothing to show.
    /// </summary>
    public void UpdateItemObj()
    {
        gameObject.SetActive(false);
    }

}
