/*
 * Redeems a code typed by the player. The confirm action sends the field text to the server, and
 * CallCdkey reacts to the reply's sync_error. On 0 it replaces the global user info with the
 * returned one while keeping the local wheat and shiqi counts, adds returned heroes, bag items and
 * equipment, clears the field and shows a success toast. Statuses 2, 3, 4 and 5 each show their
 * own toast, and any other value goes to the generic server error.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
public class Cdkey : BaseUI {

    public UIInput mUIInput;
    public GameObject mScene;    

    public void Initialize()
    {
        mUIInput.value=string.Empty;
    }

    public void OnTipBoxSureAction(GameObject sender)
    {
        SFSObject dt = new SFSObject();
        // The field is sent as typed, with no local check, so an empty code is still submitted.
        dt.PutUtfString("cdkey", mUIInput.value);
        NetworkManager.Instance.SendRequest(dt, Comands.cdkey, true, CallCdkey);
    }    

    void CallCdkey(ISFSObject dt)
    {
        int status = dt.GetInt("sync_error"); 
        if (status == 0)
        {       
            // Saved before the user info is rebuilt, so the local wheat and shiqi values survive
            // the server's snapshot.
            int gold_count = GlobalData.userInfo.wheat_count;
            int hp_count = GlobalData.userInfo.shiqi_count;          
            ISFSObject userdt = dt.GetSFSObject("userinfo");
            GlobalData.userInfo = new UserInfo(userdt);
            GlobalData.userInfo.wheat_count = gold_count;
            GlobalData.userInfo.shiqi_count = hp_count;            

            if (dt.ContainsKey("addheros"))
            {
                // Returned heroes and equipment are appended without checking for an existing id.
                ISFSArray UserHerosList = dt.GetSFSArray("addheros");
                for (int i = 0; i < UserHerosList.Size(); i++)
                {
                    ISFSObject data = UserHerosList.GetSFSObject(i);
                    UserHero a = new UserHero(data);
                    GlobalData.UserHeroList.Add(a);
                }
            }
            if (dt.ContainsKey("additems"))
            {
                ISFSArray UserEquipsList = dt.GetSFSArray("additems");               
                for (int i = 0; i < UserEquipsList.Size(); i++)
                {
                    ISFSObject data = UserEquipsList.GetSFSObject(i);
                    UserBag a = new UserBag(data);
                    UserBag userBag = null;
                    // A bag entry with the same id is updated in place through CopyFrom. Only
                    // unmatched ids are appended, so a repeated reward does not create a second
                    // entry.
                    foreach (UserBag UB in GlobalData.userBagList)
                    {
                        if (UB.id == a.id)
                        {
                            userBag = UB;
                            UB.CopyFrom(a);
                            break;
                        }
                    }
                    if (userBag == null)
                    {
                        GlobalData.userBagList.Add(a);
                    }                    
                }
            }
            if (dt.ContainsKey("addequips"))
            {
                ISFSArray Equips = dt.GetSFSArray("addequips");
                for (int i = 0; i < Equips.Size(); i++)
                {
                    ISFSObject data = Equips.GetSFSObject(i);
                    UserEquipment a = new UserEquipment(data);
                    GlobalData.userEquipmentList.Add(a);
                }
            }
            // Clearing the field on success only, so a failed code stays editable.
            mUIInput.value = string.Empty;
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_duih"));
            
        }
        else if (status == 4)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_dhbcz"));
        }
        else if (status == 5)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_yjlq"));
        }
        else if (status == 2)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_pzcw"));
        }
        else if (status == 3)
        {
            UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_use"));
        }
        else
        {
            NetworkManager.ServerError("Tip_box_title_6", "Tip_box_message_47");
        }

    }
}
