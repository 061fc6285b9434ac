using UnityEngine;

/// <summary>
/// Skill detail pop-up over the current page: a five-element skill's icon, name, level and text,
/// and the hero it belongs to when opened for one. buttons[0] closes it.
/// </summary>
public class SkillUI : BaseUI
{
    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(buttons[0]).onClick += OnCloseAction;
    }

    public void Initialize(UserHero selectedHero, int skill_id)
    {
        WxSkill skill = (WxSkill)GlobalData.WxSkilList[skill_id.ToString()];
        sprites[0].spriteName = skill.icon;
        labels[0].text = skill.name;
        labels[1].text = skill.level.ToString();
        labels[2].text = skill.desc;
        labels[3].gameObject.SetActive(selectedHero != null);
        if (selectedHero != null)
        {
            labels[3].text = selectedHero.hero.name;
        }
    }

    private void OnCloseAction(GameObject sender)
    {
        // The page under it stays open, so closing only pops this one.
        CloseCurrentPage(true, Config.IsDestroy);
    }
}
