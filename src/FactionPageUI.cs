using UnityEngine;

/// <summary>
/// The guild tab of the social page: the player's guild, and the ways to its guild battle
/// (buttons[0]) and its totems (buttons[1]). mFaction_fight_g is the guild war view shown inside
/// this tab.
/// </summary>
public class FactionPageUI : BaseUI
{
    public Faction_fight_g mFaction_fight_g;

    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(buttons[0]).onClick += OnFactionFightAction;
        UIEventListener.Get(buttons[1]).onClick += OnTotemAction;
    }

    public override void Initialize()
    {
        base.Initialize();
        UserFaction uf = GlobalData.myUserFaction;
        bool hasFaction = uf != null && GlobalData.userInfo.faction_id != 0;
        buttons[0].SetActive(hasFaction);
        buttons[1].SetActive(hasFaction);
        if (hasFaction)
        {
            labels[0].text = uf.faction_name;
            labels[1].text = "Lv." + uf.faction_level;
            labels[2].text = uf.faction_member_num + "/" + uf.faction_max_num;
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                labels[i].text = string.Empty;
            }
        }
    }

    // Both pages open over the social page and go back to it.
    private void OnFactionFightAction(GameObject sender)
    {
        BaseUI page = OpenPage(Tags.faction_fight_h, true);
        page.Initialize();
    }

    private void OnTotemAction(GameObject sender)
    {
        FactionTotemPageUI page = (FactionTotemPageUI)OpenPage(Tags.factionTotemPage, true);
        page.Initialize(GlobalData.myUserFaction, null);
    }
}
