/*
 * Controller for the totem page, which shows the four totems and up to three hero slots chosen for
 * a blessing. Initialize requests the totem list; the reply fills GlobalData and redraws each
 * totem. It also fills the hero slots and reward labels, either cleared or from the given
 * selection. The bless button sends the selected hero ids, and HandleFuLing applies the reply to
 * local data, stores the result text and the blessed totem, and starts FactionTotemPageAnimation.
 * That animation later calls SelfInitialize and shows the toast. The hero slot buttons leave for
 * the hero bag page, passing the current faction and selection along.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Sfs2X.Entities.Data;

public class FactionTotemPageUI : BaseUI
{
    // 要显示的对象引用
    public Transform[] totemTransArr = new Transform[4];
    /// <summary>
    /// Slot i of heroTransArr shows selected hero i. Totems are matched by transform name in
    /// UpdateTotems and by totem_type - 1 in FuLingTotemIndex, e.g. totem_type 3 maps to
    /// totemTransArr[2].
    /// </summary>
    public Transform[] heroTransArr = new Transform[3];

    // 当前显示的帮会实体
    private UserFaction cur_uf;
    // 被抚灵的图腾实体
    private UserFactionTotem fuLingTotem;
    /// <summary>
    /// 抚灵仪式结束的toast提示信息
    /// </summary>
    public string fuLingResultStr = string.Empty;

    // 被选中需要抚灵的英雄列表
    private List<UserHero> beFuLingHeroList = new List<UserHero>(3);

    // 动画控制器
    private FactionTotemPageAnimation ftpAnim;

    /// <summary>
    /// 准备参与抚灵的人物数量
    /// </summary>
    public int BeFuLingHeroCount { get { return beFuLingHeroList.Count; } }
    /// <summary>
    /// 被抚灵图腾的索引
    /// </summary>
    public int FuLingTotemIndex
    {
        get
        {
            // Falls back to 0 until a blessing reply has set fuLingTotem, so the animation then
            // targets the first totem.
            if (fuLingTotem != null)
            {
                return fuLingTotem.totem_type - 1;
            }
            return 0;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        ftpAnim = thisTrans.GetComponent<FactionTotemPageAnimation>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Handlers are added each time the page is enabled; buttons 0, 1 and 2 are explain, return
        // and bless.
        UIEventListener.Get(buttons[0]).onClick += OnOpenExplainPageAction;
        UIEventListener.Get(buttons[1]).onClick += OnReturnAction;
        UIEventListener.Get(buttons[2]).onClick += OnFuLingAction;

        // Every hero slot gets both handlers; which of the two buttons is visible decides which
        // one the player can press.
        foreach (Transform heroTrans in heroTransArr)
        {
            Transform replace = heroTrans.Find("info_button");
            Transform add = heroTrans.Find("plus_button");
            UIEventListener.Get(replace.gameObject).onClick += OnReplaceHeroAction;
            UIEventListener.Get(add.gameObject).onClick += OnAddHeroAction;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Slot handlers are set to null outright, dropping every delegate added to them in
        // OnEnable.
        foreach (Transform heroTrans in heroTransArr)
        {
            Transform replace = heroTrans.Find("info_button");
            Transform add = heroTrans.Find("plus_button");
            UIEventListener.Get(replace.gameObject).onClick = null;
            UIEventListener.Get(add.gameObject).onClick = null;
        }

        isRefresh = false;
    }

    /// <summary>
    /// 初始化帮会图腾界面
    /// </summary>
    /// <param name="uf">需要显示的帮会实体</param>
    /// <param name="heroList">被选中需要抚灵的英雄列表</param>
    public void Initialize(UserFaction uf, List<UserHero> heroList, bool isReset = true)
    {
        base.Initialize();

        // The social page is shown again here because the hero-slot handlers hide it before
        // opening the hero bag.
        UIManager.Instance.socialPage.gameObject.SetActive(true);

        cur_uf = uf;

        // The totem request is sent first, but its reply arrives later through HandleGetTotemList,
        // while the hero slots below are filled at once.
        ISFSObject fd = SFSObject.NewInstance();
        NetworkManager.Instance.SendRequest(fd, Comands.totemList, true, HandleGetTotemList);

        // 文字更新
        foreach (Transform heroTrans in heroTransArr)
        {
            // All slots start as plus buttons; the non-reset branch then switches the used slots
            // to the hero info button.
            Transform info = heroTrans.Find("info_button");
            Transform plus = heroTrans.Find("plus_button");
            info.gameObject.SetActive(false);
            plus.gameObject.SetActive(true);
        }

        // isReset true clears the selection and zeroes the reward labels; false keeps the
        // selection or replaces it with heroList.
        if (isReset)
        {
            // 如果是重置界面的状态
            labels[0].text = string.Empty;
            labels[1].text = GlobalData.userInfo.faction_contribution + "";
            labels[2].text = "+0";

            beFuLingHeroList.Clear();
        }
        else
        {
            // A null or empty heroList keeps the current selection; otherwise the list object
            // itself is adopted, so the caller and this page share it.
            if (heroList != null && heroList.Count > 0)
            {
                beFuLingHeroList = heroList;
            }

            int min = 0;
            int max = 0;
            int get_faction_contribution = 0;
            int count = beFuLingHeroList.Count;
            // Selected hero i fills slot i, so the selection must not be longer than heroTransArr.
            for (int i = 0; i < count; i++)
            {
                UserHero uh = beFuLingHeroList[i];
                Transform info = heroTransArr[i].Find("info_button");
                Transform plus = heroTransArr[i].Find("plus_button");
                plus.gameObject.SetActive(false);
                UpdateHeroItems(info, uh, false);

                // Reward ranges come from a star-level table keyed by hero grade and level, e.g.
                // grade 3 at level 5 looks up "3_5".
                StarLevel sl = (StarLevel)GlobalData.starLevelList[uh.hero.grade + "_" + uh.level];

                min += sl.intensify_totem_min;
                max += sl.intensify_totem_max;

                get_faction_contribution += sl.get_faction_contribution;
            }

            if (count > 0)
            {
                // Per-hero values are summed: two heroes with ranges 10~20 and 5~8 give "+15~+28",
                // and contributions 4 and 6 give "+10".
                labels[0].text = string.Format(Helper.GetLocalizationValue("totem_lingxi_plus"), "+" + min + "~+" + max);
                labels[1].text = GlobalData.userInfo.faction_contribution.ToString();
                labels[2].text = "+" + get_faction_contribution;
            }
        }

        isRefresh = true;
    }

    /// <summary>
    /// 重新初始化页面
    /// </summary>
    public void SelfInitialize()
    {
        if (cur_uf != null)
        {
            // Passes isReset true, so beFuLingHeroList is cleared and the slots return to plus
            // buttons after a blessing.
            Initialize(cur_uf, beFuLingHeroList, true);
        }
    }

    /// <summary>
    /// 获取图腾列表的回调
    /// </summary>
    /// <param name="dt"></param>
    private void HandleGetTotemList(ISFSObject dt)
    {
        // A reply without "totems" is treated as failure, and the page goes back to the previous
        // one.
        if (dt.ContainsKey("totems"))
        {
            // 更新图腾信息
            ISFSArray totems = dt.GetSFSArray("totems");
            int length = totems.Size();
            // The global list is cleared only when at least one totem arrives; an empty array
            // leaves the old entries in place.
            if (length > 0)
            {
                GlobalData.userFactionTotemList.Clear();
            }
            for (int i = 0; i < length; i++)
            {
                ISFSObject t_d = totems.GetSFSObject(i);
                UserFactionTotem uft = new UserFactionTotem(t_d);
                GlobalData.userFactionTotemList.Add(uft);
            }

            // 更新帮会信息
            if (dt.ContainsKey("faction"))
            {
                ISFSObject faction = dt.GetSFSObject("faction");
                // The faction in GlobalData is replaced, while cur_uf keeps the instance passed to
                // Initialize.
                GlobalData.myUserFaction = new UserFaction(faction);
            }

            UpdateTotems();
        }
        else
        {
            // 退回上一页
            CloseCurrentPage(true, true);
            BaseUI bui = OpenPreviousPage(true);
            bui.Initialize();
        }
    }

    /// <summary>
    /// 更新所有图腾的信息
    /// </summary>
    private void UpdateTotems()
    {
        // Each totem is drawn on the transform whose name equals its totem_type, e.g. type 2 on
        // the child named "2"; totems with no match are skipped.
        for (int i = 0; i < GlobalData.userFactionTotemList.Count; i++)
        {
            UserFactionTotem uft = GlobalData.userFactionTotemList[i];
            Transform totemTrans = null;
            foreach (Transform totem in totemTransArr)
            {
                if (totem.name == uft.totem_type.ToString())
                {
                    totemTrans = totem;
                    break;
                }
            }

            if (totemTrans != null)
            {
                UpdateTotem(uft, totemTrans);
            }
        }
    }

    /// <summary>
    /// 更新图腾界面UI
    /// </summary>
    protected override void RefreshUI()
    {
        // Redrawing all totems here updates the countdown labels whenever the base class refreshes
        // the page.
        base.RefreshUI();

        UpdateTotems();
    }

    /// <summary>
    /// 更新单个图腾的信息
    /// </summary>
    /// <param name="ufTotem">需要更新的图腾数据实体</param>
    /// <param name="totemTrans">该图腾在页面中的引用</param>
    private void UpdateTotem(UserFactionTotem ufTotem, Transform totemTrans)
    {
        Transform buildTrans = totemTrans.Find("build");
        Transform disableTrans = totemTrans.Find("disable");

        // 判断图腾的可用性，设置建造按钮至激活状态
        Transform finalTrans = null;
        // Level 0 counts as not built: the disable view is shown instead, and the icon, level and
        // progress are drawn on it.
        if (ufTotem.totem_level > 0)
        {
            // 显示建造按钮
            buildTrans.gameObject.SetActive(true);
            disableTrans.gameObject.SetActive(false);
            finalTrans = buildTrans;

            // 显示图腾持续时间
            UILabel timeLabel = finalTrans.Find("time/time").GetComponent<UILabel>();
            // 图腾持续到的时间
            int endTime = GlobalData.factionConfig.faction_totem_f_time - (Helper.GetCurrentTime() - ufTotem.f_start_time);
            // Remaining seconds are the configured duration minus the time elapsed since
            // f_start_time; e.g. 7200 - (10000 - 6461) = 3661 gives "01:01:01". Hours include
            // whole days, so 90000 seconds shows "25:00:00".
            if (endTime > 0)
            {
                // 剩余时间（秒）
                TimeSpan times = new TimeSpan(0, 0, endTime);
                // 时
                string hourStr = (times.Days * 24 + times.Hours).ToString().Length < 2 ? ("0" + (times.Days * 24 + times.Hours).ToString()) : (times.Days * 24 + times.Hours).ToString();
                // 分
                string minStr = times.Minutes.ToString().Length < 2 ? ("0" + times.Minutes) : times.Minutes.ToString();
                // 秒
                string secStr = times.Seconds.ToString().Length < 2 ? ("0" + times.Seconds) : times.Seconds.ToString();
                // 时：分：秒
                timeLabel.text = hourStr + ":" + minStr + ":" + secStr;
            }
            else
            {
                // Once the time runs out the list is requested again, and its reply redraws every
                // totem.
                timeLabel.text = "00:00:00";
                // 需要重新获取图腾数据
                ISFSObject sfs = SFSObject.NewInstance();
                NetworkManager.Instance.SendRequest(sfs, Comands.totemList, true, HandleGetTotemList);
            }
        }
        else
        {
            // 显示禁用按钮
            buildTrans.gameObject.SetActive(false);
            disableTrans.gameObject.SetActive(true);
            finalTrans = disableTrans;
        }

        Transform functionTrans = totemTrans.Find("function");

        // 图标
        UISprite iconSpt = finalTrans.Find("bg").GetComponent<UISprite>();
        iconSpt.spriteName = ufTotem.totem.totem_icon;

        // 等级
        UISlider slider = finalTrans.Find("exp").GetComponent<UISlider>();
        UILabel lvLabel = slider.transform.Find("Label").GetComponent<UILabel>();
        lvLabel.text = ufTotem.totem_level.ToString();

        // 经验百分比
        if (ufTotem.totem_level >= ufTotem.totem.max_level)
        {
            // At or above max level the bar is full, and no next-level entry is looked up.
            slider.value = 1;
        }
        else
        {
            // 当前等级未满级时，获取下一等级的经验要求
            Totem nextTotem = (Totem)GlobalData.totemList[ufTotem.totem_type + "_" + (ufTotem.totem_level + 1)];
            // Progress is current exp over the next level's requirement, keyed by type and level +
            // 1, e.g. "2_4" for a level 3 totem of type 2; 50 exp of 200 gives 0.25.
            slider.value = (ufTotem.totem_exp * 1f / nextTotem.require_exp) * 1f;
        }

        // 功能
        UILabel funcLabel = functionTrans.Find("label").GetComponent<UILabel>();
        // The first function parameter is shown as a whole percent, e.g. 0.25 becomes "25%".
        funcLabel.text = Mathf.RoundToInt(ufTotem.totem.function_parm_1 * 100) + "%";
    }

    private void OnOpenExplainPageAction(GameObject sender)
    { }

    /// <summary>
    /// Return closes this page and initializes whichever page was open before it.
    /// </summary>
    private void OnReturnAction(GameObject sender)
    {
        CloseCurrentPage(true, true);
        BaseUI bui = OpenPreviousPage(true);
        bui.Initialize();
    }

    private void OnFuLingAction(GameObject sender)
    {
        // 需要通知服务器抚灵事件发生，且动画显示正确的时候再执行UI的刷新，故两次请求协议统一放在HandleFuLing中
        if (beFuLingHeroList.Count > 0)
        {
            // isMax starts true and ANDs in each totem's max state, stopping at the first totem
            // below max; an empty totem list therefore counts as all max and only shows a toast.
            bool isMax = true;
            foreach (UserFactionTotem totem in GlobalData.userFactionTotemList)
            {
                isMax &= totem.totem_level >= totem.totem.max_level;

                if (!isMax)
                {
                    break;
                }
            }

            if (!isMax)
            {
                // The request carries only the selected hero ids, in selection order.
                ISFSObject dt = SFSObject.NewInstance();
                int hero_count = beFuLingHeroList.Count;
                int[] ids = new int[hero_count];
                for (int i = 0; i < hero_count; i++)
                {
                    ids[i] = beFuLingHeroList[i].id;
                }
                dt.PutIntArray("ids", ids);

                NetworkManager.Instance.SendRequest(dt, Comands.fuling, true, HandleFuLing);
            }
            else
            {
                UIToast.Create(Helper.GetLocalizationValue("all_totem_is_max_lv"));
            }
        }
        else
        {
            // With no heroes selected, a toast is shown and no request is sent.
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_35"));
        }
    }

    /// <summary>
    /// 进行图腾抚灵
    /// </summary>
    /// <param name="dt"></param>
    private void HandleFuLing(ISFSObject dt)
    {
        // Error codes 2, 3 and 4 each show a toast and return before any local data changes; any
        // other value is treated as success.
        int syncError = dt.GetInt("sync_error");
        if (syncError == 2)
        {
            // 没有灵息Toast提示
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_35"));
            return;
        }
        else if (syncError == 3)
        {
            // 没有帮派Toast提示
            UIToast.Create(Helper.GetLocalizationValue("has_not_faction"));
            return;
        }
        else if (syncError == 4)
        {
            // 4: 图腾处于满级状态
            UIToast.Create(Helper.GetLocalizationValue("all_totem_is_max_lv"));
            return;
        }

        // 0: 成功
        int t_id = dt.GetInt("t_id");
        int totem_id = dt.GetInt("totem_id");
        int totemLv = dt.GetInt("lv");
        int totem_exp = dt.GetInt("exp");
        float factor = dt.GetFloat("t_factor");
        int pluscontri = dt.GetInt("pluscontri");
        int[] deleteIds = dt.GetIntArray("ids");
        int plusexp = dt.GetInt("plusexp");
        int f_time = dt.GetInt("ft");

        // 找到对应图腾数据并跟新
        UserFactionTotem uft = null;
        // The totem to update is found by matching t_id against each entry's id in the global
        // list.
        foreach (UserFactionTotem ouft in GlobalData.userFactionTotemList)
        {
            if (ouft.id == t_id)
            {
                uft = ouft;
                break;
            }
        }
        uft.totem_id = totem_id;
        uft.totem_level = totemLv;
        uft.totem_exp = totem_exp;
        uft.f_start_time = f_time;

        // Stored so FuLingTotemIndex points the trail and totem animation at this totem.
        fuLingTotem = uft;

        // 更新帮会信息
        if (uft.totem_type == 1)
        {
            // The factor and start time go to the faction fields numbered by totem_type; types
            // outside 1 to 4 change nothing here.
            cur_uf.totem_1_factor = factor;
            cur_uf.totem_1_start_time = f_time;
        }
        else if (uft.totem_type == 2)
        {
            cur_uf.totem_2_factor = factor;
            cur_uf.totem_2_start_time = f_time;
        }
        else if (uft.totem_type == 3)
        {
            cur_uf.totem_3_factor = factor;
            cur_uf.totem_3_start_time = f_time;
        }
        else if (uft.totem_type == 4)
        {
            cur_uf.totem_4_factor = factor;
            cur_uf.totem_4_start_time = f_time;
        }

        // 更新本地数据中的该玩家的帮会贡献值
        GlobalData.userInfo.faction_contribution += pluscontri;

        // 删除被消耗的英雄
        foreach (int deleteId in deleteIds)
        {
            // Heroes consumed by the blessing, listed by the server in "ids", are removed from the
            // local hero list.
            Helper.DeleteUserHeroById(deleteId, GlobalData.UserHeroList);
        }

        // The toast text is stored, not shown; RefreshUI shows it after the animation chain ends.
        fuLingResultStr = string.Format(Helper.GetLocalizationValue("totem_plus_lingxi"), Helper.GetLocalizationValue(uft.totem_name_key), plusexp) + string.Format(Helper.GetLocalizationValue("totem_plus_contribution"), pluscontri);

        // 显示抚灵动画
        ftpAnim.Play(0);
    }

    private void OnReplaceHeroAction(GameObject sender)
    {
        // The social page is hidden while the hero bag is open; Initialize turns it back on.
        UIManager.Instance.socialPage.gameObject.SetActive(false);

        CloseCurrentPage(false, false);

        HeroBagUI hbUI = (HeroBagUI)OpenPage(Tags.heroBagPage, true);
        // The info button's Data is read as a hero id and resolved to the hero that will be
        // replaced.
        int replaceId = (int)sender.GetComponent<UIButton>().Data;
        UserHero replaceUh = Helper.GetUserHeroById(replaceId, GlobalData.UserHeroList);
        // Differs from OnAddHeroAction only in passing the hero to replace and 2 instead of 1; the
        // current faction and selection go to the bag in both cases.
        hbUI.Initialize(HeroBagUI.PageType.AddFuLingHero, replaceUh, null, null, null, 0, 2, null, 0, false, cur_uf, beFuLingHeroList, null, null, null);
    }

    private void OnAddHeroAction(GameObject sender)
    {
        UIManager.Instance.socialPage.gameObject.SetActive(false);

        CloseCurrentPage(false, false);

        HeroBagUI hbUI = (HeroBagUI)OpenPage(Tags.heroBagPage, true);
        hbUI.Initialize(HeroBagUI.PageType.AddFuLingHero, null, null, null, null, 0, 1, null, 0, false, cur_uf, beFuLingHeroList, null, null, null);
    }

    /// <summary>
    /// 切换显示和隐藏某对象
    /// </summary>
    /// <param name="obj">需要切换显示的对象</param>
    public void LookInfo(GameObject obj)
    {
        // Toggles based on activeInHierarchy, so an object under an inactive parent is set active.
        obj.gameObject.SetActive(!obj.activeInHierarchy);
    }
}
