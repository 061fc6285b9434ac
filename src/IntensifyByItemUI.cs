using UnityEngine;

/// <summary>
/// Start of an intensify: for a hero (type 0) or a piece of equipment (type = equipment type + 1),
/// box/Button_2 opens the bag to pick what is fed to it. buttons[0] closes the page.
/// </summary>
public class IntensifyByItemUI : BaseUI
{
    private int mType;
    private UserHero mHero;
    private UserEquipment mEquip;

    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(buttons[0]).onClick += OnCloseAction;
        // The new player guide points at this button by its path.
        UIEventListener.Get(thisTrans.Find("box/Button_2").gameObject).onClick = OnIntensifyAction;
    }

    public void Initialize(int type, UserHero uh, UserEquipment ue)
    {
        mType = type;
        mHero = uh;
        mEquip = ue;
        if (type == 0)
        {
            labels[0].text = uh.hero.name;
            labels[1].text = "Lv." + uh.level;
        }
        else
        {
            labels[0].text = ue.equipment.name;
            labels[1].text = "Lv." + ue.level;
        }
    }

    private void OnCloseAction(GameObject sender)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The page under this one is hidden but kept on the stack, so the bag goes back to it when the
    /// intensify is done.
    /// </summary>
    private void OnIntensifyAction(GameObject sender)
    {
        gameObject.SetActive(false);
        CloseCurrentPage(false, Config.IsDestroy);
        HeroBagUI bag = (HeroBagUI)OpenPage(Tags.heroBagPage, true);
        if (mType == 0)
        {
            bag.Initialize(HeroBagUI.PageType.AddIntensifyHero, mHero);
        }
        else
        {
            // Equipment type 1 (intensify type 2) is the horse.
            bag.Initialize(HeroBagUI.PageType.AddIntensifyEquip, null, null, null, null, 0, 0, null, 0, mType == 2, null, null, mEquip);
        }
    }
}
