using UnityEngine;

/// <summary>
/// Guild member page: the guild's name, size and the player's position, and a mark that someone
/// has asked to join. NetworkManager refreshes it on guild pushes.
/// </summary>
public class FactionMemberPageUI : BaseUI
{
    public GameObject newApply;

    private UserFaction cur_uf;

    public void Initialize(UserFaction uf, int position)
    {
        base.Initialize();
        cur_uf = uf;
        labels[0].text = uf.faction_name;
        labels[1].text = uf.faction_member_num + "/" + uf.faction_max_num;
        labels[2].text = Helper.GetLocalizationValue("Faction_position_" + position);
    }

    /// <summary>
    /// Shows the page again for the same guild with the player's current position.
    /// </summary>
    public void SelfInitialize()
    {
        if (cur_uf != null)
        {
            Initialize(cur_uf, GlobalData.userInfo.faction_position);
        }
    }

    public void SetHasNewApply(bool hasApply)
    {
        newApply.SetActive(hasApply);
    }
}
