/*
 * Hero detail panel adding two buttons to BaseHeroDetail: buttons[1] opens IntensifyByItemUI and
 * buttons[2] opens InheriteUI for selectedUserHero. Both buttons stay hidden until NewGuideMain
 * reports the guide ended.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class HeroDetailUITwo : BaseHeroDetail
{
    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(buttons[1]).onClick += OnIntensifyAction;
        UIEventListener.Get(buttons[2]).onClick += OnQianXiuAction;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public override void Initialize()
    {
        // Visibility is set before base.Initialize, on every Initialize call.
        if (NewGuideMain.Instance.IsGuideEnd) {
            buttons[1].gameObject.SetActive(true);
            buttons[2].gameObject.SetActive(true);
        }
        else
        {
            buttons[1].gameObject.SetActive(false);
            buttons[2].gameObject.SetActive(false);
        }
        base.Initialize();
    }

    /// <summary>
    /// 点击了潜修
    /// </summary>
    private void OnQianXiuAction(GameObject sender)
    {
        // The hero bag page and then this page close, each using Config.IsDestroy, before the
        // target page opens with the selected hero.
        BaseUI.ClosePage(Tags.heroBagPage, false, Config.IsDestroy);
        BaseUI.CloseCurrentPage(true, Config.IsDestroy);
        InheriteUI inheriteUI = (InheriteUI)BaseUI.OpenPage(Tags.inheritPage, true);
        inheriteUI.Initialize(null, selectedUserHero);
    }

    /// <summary>
    /// 点击强化按钮的响应
    /// </summary>
    private void OnIntensifyAction(GameObject sender)
    {
        BaseUI.ClosePage(Tags.heroBagPage, false, Config.IsDestroy);
        BaseUI.CloseCurrentPage(true, Config.IsDestroy);
        // Unlike the inherit page, this page is opened with false and then activated by hand
        // before Initialize.
        IntensifyByItemUI intensifyUI = (IntensifyByItemUI)BaseUI.OpenPage(Tags.intensifyByItemUI, false);
        intensifyUI.gameObject.SetActive(true);
        intensifyUI.Initialize(0, selectedUserHero, null);
    }
}
