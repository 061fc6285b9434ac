using UnityEngine;

/// <summary>
/// Shown when a fight needs more wheat or shiqi than the player has: says which one is short and
/// offers the shop.
/// </summary>
public class LackOfFoodUI : BaseUI
{
    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(buttons[0]).onClick += OnCloseAction;
        UIEventListener.Get(buttons[1]).onClick += OnGoToShopAction;
    }

    /// <summary>
    /// type is a TreasureHouseUI.ResType value: 1 for wheat, 4 for shiqi. Every caller passes
    /// false as the second argument.
    /// </summary>
    public void Initialize(int type, bool isBool = false)
    {
        if (type == (int)TreasureHouseUI.ResType.WHEAT)
        {
            labels[0].text = Helper.GetLocalizationValue("lack_of_wheat");
            labels[1].text = GlobalData.userInfo.wheat_count.ToString();
        }
        else
        {
            labels[0].text = Helper.GetLocalizationValue("lack_of_shiqi");
            labels[1].text = GlobalData.userInfo.shiqi_count.ToString();
        }
    }

    private void OnCloseAction(GameObject sender)
    {
        Close();
    }

    private void OnGoToShopAction(GameObject sender)
    {
        Close();
        BaseUI.CloseCurrentPage(false, Config.IsDestroy);
        ShopScene shopScene = (ShopScene)BaseUI.OpenPage(Tags.shop, true);
        shopScene.Initialize(true, 0);
    }

    /// <summary>
    /// Some callers push this page and some only open it, so it pops its tag only when it is on
    /// top of the stack.
    /// </summary>
    private void Close()
    {
        if (GetLastPageTag() == Tags.lackOfFoodUI)
        {
            CloseCurrentPage(true, Config.IsDestroy);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
