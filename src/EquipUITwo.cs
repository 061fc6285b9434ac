/*
 * Adds a strengthen button: it closes this page and opens the item-strengthen page for the current
 * equipment, passing the equipment type plus one as the first argument.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class EquipUITwo : BaseEquipUI
{
    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(buttons[1]).onClick += OnIntensifyAction;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    private void OnIntensifyAction(GameObject sender)
    {
        BaseUI.CloseCurrentPage(true, Config.IsDestroy);
        var intensifyByItemUI = (IntensifyByItemUI)BaseUI.OpenPage(Tags.intensifyByItemUI, false);
        intensifyByItemUI.gameObject.SetActive(true);
        intensifyByItemUI.Initialize(cur_ue.equipment.type + 1, null,cur_ue);
    }
}
