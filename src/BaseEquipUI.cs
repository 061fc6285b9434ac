/*
 * Shows the details of one owned piece of equipment and the heroes it lists. Initialize stores the
 * hero, the equipment and its type, fills the icon, frame, attack, defence, level and description,
 * then lays out a portrait for each hero id the equipment names. The subclasses read cur_uh,
 * cur_ue and equip_type, so Initialize must run before their buttons are used. OnEnable wires the
 * return button and each portrait. Return closes this page and refreshes the page reopened beneath
 * it, and a portrait click opens a level-1 detail page for that hero, drawn above this one.
 */
using UnityEngine;

public class BaseEquipUI : BaseUI
{
    /// <summary>
    /// Four portrait slots, matched by index to hero_1..hero_4 of the equipment; each slot needs
    /// portrait, five_element, Label_name and frame children.
    /// </summary>
    public Transform[] heros = new Transform[4];

    protected UserHero cur_uh;
    protected int equip_type;
    protected UserEquipment cur_ue;

    protected override void OnEnable()
    {
        base.OnEnable();

        // buttons[0] is the return button; the subclasses bind buttons[1] and buttons[2].
        UIEventListener.Get(buttons[0]).onClick += OnReturnAction;
        foreach (var t in heros)
        {
            UIEventListener.Get(t.gameObject).onClick += OnHeroInfoAction;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void UnRegisterEvent()
    {
        base.UnRegisterEvent();
        foreach (var t in heros)
        {
            // Assigning null drops every click handler on each portrait, not only the one added in
            // OnEnable.
            UIEventListener.Get(t.gameObject).onClick = null;
        }
    }

    public void Initialize(UserHero uh, UserEquipment ue)
    {
        cur_uh = uh;
        cur_ue = ue;
        var equip = cur_ue.equipment;
        // EquipUI uses equip_type to choose which of the hero's two equipment slots to clear.
        equip_type = equip.type;

        sprites[0].spriteName = equip.icon;
        labels[0].text = equip.name;
        var starSprite = sprites[0].transform.parent.Find("skill_frame").GetComponent<UISprite>();
        // The frame sprite name is built from star_level, e.g. star_level 3 gives "card_frame_3".
        starSprite.spriteName = "card_frame_" + equip.star_level;
        var ap = 0;
        var dp = 0;

        // Stats grow linearly with level and the cast truncates: base_ap 100, upgrade_plus_ap 12.5
        // and level 4 give 100 + 3 × 12.5 = 137.5, shown as 137.
        ap = (int)(equip.base_ap + (cur_ue.level - 1) * equip.upgrade_plus_ap);

        dp =(int)( equip.base_dp + (cur_ue.level - 1) * equip.upgrade_plus_dp);

        // A stat of zero shows "--" instead of 0, e.g. for equipment that only adds defence.
        if (ap == 0)
        {
            labels[1].text = "--";
        }
        else
        {
            labels[1].text = ap.ToString();
        }

        if (dp == 0)
        {
            labels[2].text = "--";
        }
        else
        {
            labels[2].text = dp.ToString();
        }

        labels[3].text = "Lv " + cur_ue.level;
        labels[4].text = equip.desc;

        UpdateSetSkillHeros(equip);
    }

    private void UpdateSetSkillHeros(Equipment equip)
    {
        foreach (var t in heros)
        {
            t.gameObject.SetActive(false);
        }
        // An id of 0 or less means that slot names no hero, and its portrait stays hidden.
        var idArray = new int[4];
        idArray[0] = equip.hero_1;
        idArray[1] = equip.hero_2;
        idArray[2] = equip.hero_3;
        idArray[3] = equip.hero_4;

        // Shown portraits are packed left to right 122 units apart, whatever their slot; ids
        // {5,0,7,0} put slot 0 at x 0 and slot 2 at x 122.
        var postion = Vector3.zero;
        for (int i = 0; i < idArray.Length; i++)
        {
            int id = idArray[i];
            if (id > 0)
            {
                CsvData csv = (CsvData)GlobalData.csvTable[id.ToString()];
                Transform trans = heros[i];
                trans.localPosition = postion;
                postion += Vector3.right * 122;
                UpdateHero(trans, csv);
            }
        }
    }

    private void UpdateHero(Transform heroTrans, CsvData csv)
    {
        heroTrans.gameObject.SetActive(true);
        // The portrait object is renamed to the hero id, and OnHeroInfoAction parses that name to
        // look the hero up again.
        heroTrans.name = csv.id.ToString();
        UISprite portrai = heroTrans.Find("portrait").GetComponent<UISprite>();
        portrai.spriteName = csv.portrait;
        UISprite fiveElement = heroTrans.Find("five_element").GetComponent<UISprite>();

        SetHeroFiveElementIcon(csv, fiveElement, 1);

        UILabel nameLabel = heroTrans.Find("Label_name").GetComponent<UILabel>();
        nameLabel.text = csv.name;
        UISprite frame = heroTrans.Find("frame").GetComponent<UISprite>();

        frame.spriteName = "card_frame_" + csv.grade;
    }

    private void OnReturnAction(GameObject sender)
    {
        // The current page closes first so that OpenPreviousPage reopens the one beneath it; the
        // tag checks then pick the refresh that page needs.
        CloseCurrentPage(true, Config.IsDestroy);
        var previousPage = OpenPreviousPage();
        if (GetLastPageTag() == Tags.heroLineUpUI)
        {
            var heroLineUI = (HeroLineUpUI)previousPage;
            heroLineUI.gameObject.SetActive(true);
            heroLineUI.Initialize();
        }

        if (GetLastPageTag() == Tags.heroBagPage)
        {
            var heroBagPage = (HeroBagUI)previousPage;
            heroBagPage.UpdateTopDisplay();
        }
    }

    private void OnHeroInfoAction(GameObject sender)
    {
        // A new UserHero at level 1 is built from the table row, so the detail page shows base
        // data, not a hero the player owns.
        var detail = (BaseHeroDetail)OpenPage(Tags.heroDetailPage3);
        var heroInfo = new UserHero();
        heroInfo.hero = (CsvData)GlobalData.csvTable[int.Parse(sender.name).ToString()];
        heroInfo.level = 1;
        detail.selectedUserHero = heroInfo;
        detail.Initialize();
        // Every panel under the detail page, inactive ones included, is raised by 2 sorting orders
        // so it draws above this page.
        SetCoverUIDepth(this, detail);
        var panels = detail.GetComponentsInChildren<UIPanel>(true);
        foreach (var p in panels)
        {
            p.sortingOrder += 2;
        }
    }
}
