using UnityEngine;
using Sfs2X.Entities.Data;

/// <summary>
/// Result of a mansion hire (d_hire): the hero hired, "finalhero" in dt. When the hire raised the
/// VIP level, NetworkManager sets isVipPlus and the levels, and the VIP level-up page follows on
/// close. buttons[0] closes the page.
/// </summary>
public class DhirePage : BaseUI
{
    public ISFSObject dt;
    public bool isVipPlus;
    public int last_vip_lv;
    public int new_vip_lv;

    public UITexture card;
    public Transform stars;

    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(buttons[0]).onClick += OnReturnAction;
    }

    public override void Initialize()
    {
        base.Initialize();
        if (dt != null && dt.ContainsKey("finalhero"))
        {
            UserHero uh = new UserHero(dt.GetSFSObject("finalhero"));
            UpdateCard(uh.hero.card, card, new Vector3(275, 275, 1));
            labels[0].text = uh.hero.name;
            SetHeroFiveElementIcon(uh, sprites[0], 2);
            SetHeroStarLevel(uh.hero.grade, stars);
        }
    }

    private void OnReturnAction(GameObject sender)
    {
        CloseCurrentPage(true, Config.IsDestroy);
        OpenPreviousPage(true);
        if (isVipPlus)
        {
            isVipPlus = false;
            VipLevelUpPage page = (VipLevelUpPage)OpenPage(Tags.viplevelupPage, false);
            page.Initialize(last_vip_lv, new_vip_lv);
        }
    }
}
