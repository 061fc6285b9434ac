/*
 * Adds an unequip button to the equipment page. It finds the equipment id that the hero holds, for
 * this item's type, in the current line-up. It then sends an update request carrying that id. On
 * reply it copies the returned hero and equipment data into the local objects, closes this page
 * and re-initialises the line-up page with the hero selected.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class EquipUI : EquipUITwo
{
    protected override void OnEnable()
    {
        base.OnEnable();
        UIEventListener.Get(buttons[2]).onClick += OnUnwieldAction;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    //卸载装备
    private void OnUnwieldAction(GameObject sender)
    {
        if (cur_uh != null)
        {
            int curLineUp = GlobalData.userInfo.cur_line_up;
            // Line-up 0 counts as 1; line-up 1 reads equitment_1/2, line-up 2 reads equitment_3/4,
            // and any other value leaves both ids at 0.
            if (curLineUp == 0)
            {
                curLineUp = 1;
            }
            int equipId_1 = 0;
            int equipId_2 = 0;

            if (curLineUp == 1)
            {
                equipId_1 = cur_uh.equitment_1;
                equipId_2 = cur_uh.equitment_2;
            }
            else if (curLineUp == 2)
            {
                equipId_1 = cur_uh.equitment_3;
                equipId_2 = cur_uh.equitment_4;
            }

            UserEquipment ue = null;
            // Type 0 takes the first slot and type 1 the second; any other type leaves ue null, so
            // no request is sent.
            if (equip_type == 0)
            {
                ue = Helper.GetUserEquipmentById(equipId_1);
            }
            else if (equip_type == 1)
            {
                ue = Helper.GetUserEquipmentById(equipId_2);
            }

            if (ue == null)
            {
                return;
            }

            ISFSObject sfs = SFSObject.NewInstance();
            sfs.PutInt("uh_id", cur_uh.id);
            // The raw cur_line_up is sent, not the value adjusted from 0 to 1 above.
            sfs.PutInt("curlu", GlobalData.userInfo.cur_line_up);
            sfs.PutInt("equip_type", equip_type);
            sfs.PutInt("id_1", 0);
            // ue is non-null here; when no slot matches, nothing is sent.
            sfs.PutInt("id_2", ue.id);
            NetworkManager.Instance.SendRequest(sfs, Comands.updateEquip, true, HandleUnWieldEquip);
        }
    }

    private void HandleUnWieldEquip(ISFSObject dt)
    {
        if (dt.ContainsKey("hero"))
        {
            ISFSObject heroObj = dt.GetSFSObject("hero");
            UserHero tempHero = new UserHero(heroObj);
            if (cur_uh != null && tempHero != null)
            {
                // CopyFrom updates the existing object in place, so other holders of cur_uh see
                // the new data.
                cur_uh.CopyFrom(tempHero);
            }
        }

        if (dt.ContainsKey("equips"))
        {
            var tempArray = dt.GetSFSArray("equips");
            for (int i = 0; i < tempArray.Size(); i++)
            {
                var tempObj = tempArray.GetSFSObject(i);
                var tempEquip = new UserEquipment(tempObj);
                if (tempEquip != null)
                {
                    // Only equipment already present locally is updated; ids that are not found
                    // are ignored.
                    var localEq = Helper.GetUserEquipmentById(tempEquip.id);
                    if (localEq != null)
                    {
                        localEq.CopyFrom(tempEquip);
                    }
                }
            }
        }

        // Runs whether or not the reply held hero or equipment data.
        BaseUI.CloseCurrentPage(true, Config.IsDestroy);
        var heroLineUp = (HeroLineUpUI)BaseUI.tagToUITable[Tags.heroLineUpUI];
        heroLineUp.selectedHero = cur_uh;
        heroLineUp.Initialize();

    }
}
