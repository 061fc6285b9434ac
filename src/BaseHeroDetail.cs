using UnityEngine;

/// <summary>
/// Hero detail page: the selected hero's card, level and experience, and its four set skills.
/// buttons[0] goes back.
/// </summary>
public class BaseHeroDetail : BaseUI
{
    public UserHero selectedUserHero;

    public UITexture card;
    public UITexture card_frame;
    public Transform stars;
    public UISlider lv_bar;
    // Children "1" to "4", each with "name" and "desc" labels.
    public Transform setSkills;

    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(buttons[0]).onClick += OnReturnAction;
    }

    public override void Initialize()
    {
        base.Initialize();
        UpdateHeroCardInfo(selectedUserHero, card, card_frame, new Vector3(275f, 275f, 0f), stars, lv_bar, labels, sprites, Vector3.zero);

        CsvData hero = selectedUserHero.hero;
        int[] ids = new int[4] { hero.set_skill_id_1, hero.set_skill_id_2, hero.set_skill_id_3, hero.set_skill_id_4 };
        for (int i = 0; i < ids.Length; i++)
        {
            Transform skillTrans = setSkills.Find((i + 1).ToString());
            SetSkil skill = (SetSkil)GlobalData.SetSkilList[ids[i].ToString()];
            skillTrans.gameObject.SetActive(skill != null);
            if (skill != null)
            {
                skillTrans.Find("name").GetComponent<UILabel>().text = skill.name;
                skillTrans.Find("desc").GetComponent<UILabel>().text = skill.desc;
            }
        }
    }

    /// <summary>
    /// A pushed page pops itself; one opened over another page only hides. Either way the page
    /// under it is opened again.
    /// </summary>
    private void OnReturnAction(GameObject sender)
    {
        if (GetUIByTag(GetLastPageTag()) == this)
        {
            CloseCurrentPage(true, Config.IsDestroy);
        }
        else
        {
            gameObject.SetActive(false);
        }
        OpenPreviousPage(true);
    }
}
