/*
 * Runs the bag page with its item, hero, equipment and skill tabs. Other pages call Initialize
 * with a PageType and the context for their task, such as a target hero, an inherit pair, a
 * five-slot hero list, equipment to strengthen or ids to break down. Initialize stores these in
 * fields and uses the page type to pick the starting tab. A tab click sets curBagStoreType and
 * calls UpdateUI. UpdateUI sets the tab button states, shows one of four regions and initialises
 * that region's component with the stored context for the current page type. pageType is static,
 * so it outlives any one instance and opening.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroBagUI : BaseUI
{
    /// <summary>
    /// None holds only until a tab has been chosen; Initialize treats it like Item.
    /// </summary>
    public enum BagStoreType : byte
    {
        None,
        Hero,
        Item,
        Equip,
        Skill
    }

    public enum PageType : byte
    {
        /// <summary>
        /// 默认状态
        /// </summary>
        DefaultBag,
        AddAttributeChangeItem,
        AddInheritHero,
        AddAttributeChangeHero,
        AddAllAttributeCompoundHero,
        AddLineUpHeroEquip,
        AddFuLingHero,
        AddLineUpHero,
        AddIntensifyEquip,
        AddIntensifyHero,
        /// <summary>
        /// 物品分解.
        /// </summary>
        AddResolveHeroEquip,
        // The names other pages open the bag with.
        LookUpAndUseItem = DefaultBag, AddHeroFromAttributeFragment = AddAttributeChangeHero, baiJiang = AddAllAttributeCompoundHero,
        /// <summary>
        /// Aliases share the numeric value of their targets, so a comparison cannot tell
        /// LookUpAndUseItem from DefaultBag, or Resolve from AddResolveHeroEquip.
        /// </summary>
        AddEquipment = AddLineUpHeroEquip, Resolve = AddResolveHeroEquip
    }

    /// <summary>
    /// The add type (aType) of a pick page: 1 adds to an empty slot, 2 replaces the hero there.
    /// </summary>
    public static class WindowType { public const int Normal = 1, AddHero = 2; }

    /// <summary>
    /// Static, so it is shared by all instances and keeps the last type set even after the page
    /// closes; UpdateTopDisplay and UpdateUI both read it.
    /// </summary>
    public static PageType pageType = PageType.DefaultBag;

    //物品
    public GameObject itemRegion;
    //英雄
    public GameObject heroRegion;
    //装备
    public GameObject equipRegion;

    public GameObject skillRegion;
    /// <summary>
    /// 当前背包类型
    /// </summary>
    private BagStoreType curBagStoreType;

    /// <summary>
    /// Read-only access to the target hero stored by the latest Initialize.
    /// </summary>
    public UserHero TargetHero
    {
        get { return targetHero; }
    }

    public Item TargetItem
    {
        get { return targetItem; }
    }

    /// <summary>
    /// The skill selection component on this same object, fetched once in Awake and used when the
    /// skill store type is chosen by name.
    /// </summary>
    private WxSkillHeroSelectionUI wxSkillHeroSelectionUI;

    protected override void Awake()
    {
        base.Awake();
        wxSkillHeroSelectionUI = this.GetComponent<WxSkillHeroSelectionUI>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        base.Initialize();
        // buttons[0..3] are the item, hero, equipment and skill tabs, in the same order as
        // BagStoreType after None.
        UIEventListener.Get(buttons[0]).onClick += OnClickItemTabAction;
        UIEventListener.Get(buttons[1]).onClick += OnClickHeroTabAction;
        UIEventListener.Get(buttons[2]).onClick += OnClickEquipTabAction;
        UIEventListener.Get(buttons[3]).onClick += OnClickSkillTabAction;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void UnRegisterEvent()
    {
        base.UnRegisterEvent();      
    }

    /// <summary>
    /// Replays the stored context; pageType is static, so this uses whatever type was last set on
    /// any instance.
    /// </summary>
    public void SelfInitialize()
    {
        Initialize(pageType, targetHero, targetItem, inheritHero, beInheritHero, inheritType,
                addType, baiJiangHeroList, baiJiangIndex, isHorse, cur_uf, beFuLingHeroList, beIntensifyEquip,
                arrUserHeroId, arrUserEquipmentId);
    }

    /// <summary>
    /// 注意调用
    /// </summary>
    public void UpdateTopDisplay()
    {
        // The user info bar is hidden in five pick modes (FuLing, intensify equip, intensify hero,
        // line-up hero, line-up equip) and shown in every other mode.
        base.Initialize();
        if (pageType == PageType.AddFuLingHero 
            || pageType== PageType.AddIntensifyEquip       
            || pageType == PageType.AddIntensifyHero
            || pageType == PageType.AddLineUpHero
            || pageType == PageType.AddLineUpHeroEquip)
        {
            UIManager.Instance.userinfoUI.gameObject.SetActive(false);
        }
        else
        {
            UIManager.Instance.userinfoUI.gameObject.SetActive(true);
        }
    }

    #region 页面相关

    /// <summary>
    /// 附灵被附的Hero
    /// </summary>
    private UserHero targetHero;
    /// <summary>
    /// 附灵道具
    /// </summary>
    private Item targetItem;
    /// <summary>
    /// 继承时对应的hero
    /// </summary>
    private UserHero inheritHero;
    /// <summary>
    /// 继承的目标hero
    /// </summary>
    private UserHero beInheritHero;
    /// <summary>
    /// 继承 or 共享
    /// </summary>
    private int inheritType;
    /// <summary>
    /// 继承或变化属性 1第一条线上 2第二条线上
    /// </summary>
    private int addType;

    /// <summary>
    /// Slot index into baiJiangHeroList, passed to the hero tab in the compound and FuLing modes.
    /// </summary>
    private int baiJiangIndex;
    /// <summary>
    /// 五种属性用来属性合成的hero列表 不足5个空
    /// </summary>
    private UserHero[] baiJiangHeroList;
    /// <summary>
    /// 是否骑乘
    /// </summary>
    private bool isHorse;

    /// <summary>
    /// 附灵 英雄列表
    /// </summary>
    private List<UserHero> beFuLingHeroList;

    /// <summary>
    /// 用户玩家
    /// </summary>
    private UserFaction cur_uf;

    /// <summary>
    /// 强化的装备
    /// </summary>
    private UserEquipment beIntensifyEquip;

    /// <summary>
    /// 可以进行分解的hero
    /// </summary>
    private int[] arrUserHeroId;

    /// <summary>
    /// 可进行分解的装备
    /// </summary>
    private int[] arrUserEquipmentId;
    #endregion

    /// <summary>
    /// Each call overwrites every stored field, so an argument left out resets its field to null, 0
    /// or false instead of keeping the earlier value.
    /// </summary>
    public void Initialize(PageType type = PageType.DefaultBag, UserHero tUh = null, Item tItem = null, UserHero uh_1 = null, UserHero uh_2 = null, int itype = 0, int aType = 0,
            UserHero[] heroList = null, int index = 0, bool isH = false, UserFaction uf = null,
            List<UserHero> flHeroList = null, UserEquipment ue = null,int[] arrUhId=null,int[] arrUeId=null)
    {
        base.Initialize();
        pageType = type;
        targetHero = tUh;
        targetItem = tItem;
        inheritHero = uh_1;
        beInheritHero = uh_2;
        inheritType = itype;
        addType = aType;
        isHorse = isH;
        cur_uf = uf;
        beFuLingHeroList = flHeroList;
        beIntensifyEquip = ue;
        baiJiangIndex = index;

        arrUserHeroId = arrUhId;
        arrUserEquipmentId = arrUeId;

        // Any list that is not exactly five long is replaced by five empty slots; a list of three
        // heroes is dropped entirely.
        if (heroList == null || heroList.Length == 0 || heroList.Length != 5)
        {
            heroList = new UserHero[5];
        }
        baiJiangHeroList = heroList;

        // All four tabs are reset to Normal before the starting tab is chosen below.
        for (int i = 0; i <= 3; i++)
        {
            SetButtonState(buttons[i], ButtonState.Normal);
        }

        // In the default bag the last tab used is opened again; on the first opening, when
        // curBagStoreType is None, the item tab is used.
        if (type == PageType.DefaultBag)
        {
            if (curBagStoreType == BagStoreType.None)
            {
                OnClickItemTabAction(buttons[0]);
            }
            else if (curBagStoreType == BagStoreType.Item)
            {
                OnClickItemTabAction(buttons[0]);
            }
            else if (curBagStoreType == BagStoreType.Hero)
            {
                OnClickHeroTabAction(buttons[1]);
            }
            else if (curBagStoreType == BagStoreType.Equip)
            {
                OnClickEquipTabAction(buttons[2]);
            }
            else if(curBagStoreType==BagStoreType.Skill)
            {
                OnClickSkillTabAction(buttons[3]);
            }
        }
        else if (type == PageType.AddAttributeChangeItem)
        {
            OnClickItemTabAction(buttons[0]);
        }
        else if (type == PageType.AddInheritHero)
        {
            // Inherit type 1 starts on the skill tab; every other inherit type starts on the hero
            // tab.
            if (inheritType == 1)
            {
                OnClickSkillTabAction(buttons[3]);
            }
            else
            {
                OnClickHeroTabAction(buttons[1]);
            }
        }
        else if (type == PageType.AddAttributeChangeHero)
        {
            OnClickHeroTabAction(buttons[1]);
        }
        else if (type == PageType.AddAllAttributeCompoundHero)
        {
            OnClickHeroTabAction(buttons[1]);
        }
        else if (type == PageType.AddLineUpHeroEquip)
        {
            OnClickEquipTabAction(buttons[2]);
        }
        else if (type == PageType.AddFuLingHero)
        {
            OnClickHeroTabAction(buttons[1]);
        }
        else if (type == PageType.AddLineUpHero)
        {
            Debug.Log("点击类型:  !!----");
            OnClickHeroTabAction(buttons[1]);
        }
        else if (type == PageType.AddIntensifyEquip)
        {
            OnClickEquipTabAction(buttons[2]);
        }
        else if (type == PageType.AddIntensifyHero)
        {
            OnClickHeroTabAction(buttons[1]);
        }
        else if (type == PageType.AddResolveHeroEquip)
        {
            // Breakdown starts on the hero tab; UpdateUI keeps the hero and equipment tabs usable
            // in this mode.
            OnClickHeroTabAction(buttons[1]);
        }
    }

    /// <summary>
    /// Reacts only to an object named "Button_skill"; every other sender is ignored.
    /// </summary>
    void OnSelectStoreTypeAction(GameObject sender)
    {
        string name = sender.name;
        if (name == "Button_skill")
        {
            curBagStoreType = BagStoreType.Skill;
            wxSkillHeroSelectionUI.UpdateSkillSelectionPage();
        }
    }

    void OnClickItemTabAction(GameObject sender)
    {
        // Acts only while the tab's "normal" child is active in the hierarchy; otherwise the click
        // changes nothing.
        if (sender.transform.Find("normal").gameObject.activeInHierarchy)
        {
            UpdateItemTabPage(sender);
        }    
    }

    void OnClickHeroTabAction(GameObject sender)
    {
        if (sender.transform.Find("normal").gameObject.activeInHierarchy)
        {
            UpdateHeroTabPage(sender);
        }    
    }

    void OnClickEquipTabAction(GameObject sender)
    {
        if (sender.transform.Find("normal").gameObject.activeInHierarchy)
        {
            UpdateEquipTabPage(sender);    
        }  
    }

    void OnClickSkillTabAction(GameObject sender)
    {
        if (sender.transform.Find("normal").gameObject.activeInHierarchy)
        {
            UpdateSkillTabPage(sender);
        }
    }

    void UpdateItemTabPage(GameObject clickTab)
    {
        curBagStoreType = BagStoreType.Item;
        UpdateUI(clickTab);
    }

    void UpdateHeroTabPage(GameObject clickTab)
    {
        curBagStoreType = BagStoreType.Hero;
        UpdateUI(clickTab);
    }

    void UpdateEquipTabPage(GameObject clickTab)
    {
        curBagStoreType = BagStoreType.Equip;
        UpdateUI(clickTab);
    }

    void UpdateSkillTabPage(GameObject clickTab)
    {
        curBagStoreType = BagStoreType.Skill;
        UpdateUI(clickTab);
    }


    /// <summary>
    /// Tab states depend on the mode. The default bag selects the clicked tab and sets the others
    /// to normal. Breakdown selects the clicked tab, keeps tabs 1 and 2 normal and disables tabs 0
    /// and 3 with their colliders off. Every other pick mode shows the clicked tab as normal with
    /// its collider off and disables the rest.
    /// </summary>
    void UpdateUI(GameObject clickTab)
    {
        if (clickTab != null)
        {
            for (int i = 0; i <= 3; i++)
            {
                //普通情况
                if (pageType == PageType.DefaultBag)
                {
                    if (buttons[i].name == clickTab.name)
                    {
                        SetButtonState(buttons[i], ButtonState.Select);
                    }
                    else
                    {
                        SetButtonState(buttons[i], ButtonState.Normal);
                    }
                }
                else if (pageType == PageType.AddResolveHeroEquip)
                {
                    if (buttons[i].name == clickTab.name)
                    {
                        SetButtonState(buttons[i], ButtonState.Select);
                    }
                    else if (i == 1 || i == 2)
                    {
                        SetButtonState(buttons[i], ButtonState.Normal);
                    }
                    else
                    {
                        SetButtonState(buttons[i], ButtonState.Disable);
                        buttons[i].GetComponent<BoxCollider>().enabled = false;
                    }
                }
                else
                {
                    if (buttons[i].name == clickTab.name)
                    {
                        SetButtonState(buttons[i], ButtonState.Normal);
                        buttons[i].GetComponent<BoxCollider>().enabled = false;
                    }
                    else
                    {
                        SetButtonState(buttons[i], ButtonState.Disable);
                    }
                }
            }


            // Exactly one of the four regions is active after each branch.
            if (curBagStoreType == BagStoreType.Item)
            {
                itemRegion.SetActive(true);
                heroRegion.SetActive(false);
                equipRegion.SetActive(false);
                skillRegion.SetActive(false);

                itemRegion.GetComponent<HeroBagItemTabPage>().Initialize();
            }
            else if (curBagStoreType == BagStoreType.Hero)
            {
                itemRegion.SetActive(false);
                heroRegion.SetActive(true);
                equipRegion.SetActive(false);
                skillRegion.SetActive(false);

                // Page types not matched here show the hero region without initialising it again.
                if (pageType == PageType.DefaultBag)
                {
                    heroRegion.GetComponent<HeroBagHeroTabPage>().Initialize();
                }
                else if (pageType == PageType.AddAttributeChangeHero)
                {
                    heroRegion.GetComponent<HeroBagHeroTabPage>().Initialize(true, HeroBagHeroTabPage.SubPage.AddAttributeChangeHero,
                        targetHero, addType, targetItem);
                }
                else if (pageType == PageType.AddAllAttributeCompoundHero)
                {
                    heroRegion.GetComponent<HeroBagHeroTabPage>().Initialize(true, HeroBagHeroTabPage.SubPage.AddAllAttributeCompoundHero,
                        targetHero, addType, targetItem, baiJiangHeroList, baiJiangIndex);
                }
                else if (pageType == PageType.AddFuLingHero)
                {
                    heroRegion.GetComponent<HeroBagHeroTabPage>().Initialize(true, HeroBagHeroTabPage.SubPage.AddFuLingHero,
                        targetHero, addType, targetItem, baiJiangHeroList, baiJiangIndex, cur_uf, beFuLingHeroList);
                }
                else if (pageType == PageType.AddLineUpHero)
                {
                    heroRegion.GetComponent<HeroBagHeroTabPage>().Initialize(true, HeroBagHeroTabPage.SubPage.AddLineUpHero,
                        targetHero, addType);
                }
                else if (pageType == PageType.AddIntensifyHero)
                {
                    heroRegion.GetComponent<HeroBagHeroTabPage>().Initialize(true, HeroBagHeroTabPage.SubPage.AddIntensifyHero,
                        targetHero, addType);
                }
                else if (pageType == PageType.AddResolveHeroEquip)
                {
                    heroRegion.GetComponent<HeroBagHeroTabPage>().Initialize(true,HeroBagHeroTabPage.SubPage.AddResolveHeroEquip,
                        targetHero,addType,targetItem,arrUhId:arrUserHeroId);
                }
                else if (pageType == PageType.AddInheritHero)
                {
                    // The inherit pair is passed in the hero-list position, with inheritType in
                    // place of addType.
                    UserHero[] tList = new UserHero[] { inheritHero, beInheritHero };
                    heroRegion.GetComponent<HeroBagHeroTabPage>().Initialize(true,HeroBagHeroTabPage.SubPage.AddInheritHero,null,inheritType,null,tList);
                }
            }
            else if (curBagStoreType == BagStoreType.Equip)
            {

                itemRegion.SetActive(false);
                heroRegion.SetActive(false);
                equipRegion.SetActive(true);
                skillRegion.SetActive(false);

                if (pageType == PageType.DefaultBag)
                {
                    // The default bag opens the equipment tab in its normal sub-page; the pick
                    // modes also pass the horse flag, target hero and add type.
                    equipRegion.GetComponent<HeroBagEquipTabPage>().Initialize(true, HeroBagEquipTabPage.SubPage.Normal);
                }
                else if (pageType == PageType.AddLineUpHeroEquip)
                {
                    equipRegion.GetComponent<HeroBagEquipTabPage>().Initialize(true, HeroBagEquipTabPage.SubPage.AddLineUpHeroEquip, isHorse, targetHero, addType);
                }
                else if (pageType == PageType.AddIntensifyEquip)
                {
                    //强化装备
                    equipRegion.GetComponent<HeroBagEquipTabPage>().Initialize(true, HeroBagEquipTabPage.SubPage.AddIntensifyEquip, isHorse, targetHero, addType, beIntensifyEquip);
                }
                else if (pageType == PageType.AddResolveHeroEquip)
                {
                    equipRegion.GetComponent<HeroBagEquipTabPage>().Initialize(true, HeroBagEquipTabPage.SubPage.AddResolveHeroEquip, isHorse, targetHero, addType, arrUeId: arrUserEquipmentId);
                }
            }
            else if (curBagStoreType == BagStoreType.Skill)
            {
                itemRegion.SetActive(false);
                heroRegion.SetActive(false);
                equipRegion.SetActive(false);
                skillRegion.SetActive(true);
                // The skill region is initialised only for the default bag and inherit modes.
                if (pageType == PageType.DefaultBag)
                {
                    skillRegion.GetComponent<WxSkillHeroSelectionUI>().Initialize();
                }
                else if (pageType == PageType.AddInheritHero)
                {
                    skillRegion.GetComponent<WxSkillHeroSelectionUI>().Initialize(WxSkillHeroSelectionUI.SubPage.AddInheritHero,
                        inheritHero, beInheritHero, inheritType);
                }
            }
        }
        else
        {
            // A null tab is logged, and no state or region changes.
            Debug.LogError("clicktab must not be null!");
        }
    }
}
/// <summary>
/// Orders entries by hero grade, lowest first, then by set-skill state with active entries first.
/// For example, grades 3 and 5 sort the grade-3 entry first, and two grade-4 entries put the active
/// one first.
/// </summary>
public class HeroSetSkillComparer : IComparer<HeroBagHeroTabPage.HeroSetSkill>
{
    public int Compare(HeroBagHeroTabPage.HeroSetSkill x,HeroBagHeroTabPage.HeroSetSkill y)
    {
        // An entry for which Equals(null) is true sorts before any other entry, and two such
        // entries compare as equal.
        if (x.Equals(null))
        {
            if (y.Equals(null))
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            if (y.Equals(null))
            {
                return 1;
            }
        }

        if (x.uh.hero.grade > y.uh.hero.grade)
        {
            return 1;
        }
        else if (x.uh.hero.grade < y.uh.hero.grade)
        {
            return -1;
        }
        else
        {
            if (!x.isSetSkillBeActive && y.isSetSkillBeActive)
            {
                return 1;
            }
            else if (x.isSetSkillBeActive && !y.isSetSkillBeActive)
            {
                return -1;
            }
            else
            {
                // Entries with equal grade and equal active state compare as equal, which keeps
                // the answers consistent when x and y are swapped, as sort methods expect.
                return 0;
            }
        }
    }
}
