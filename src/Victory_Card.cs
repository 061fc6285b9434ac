/*
 * Reward card that shows a hero, item or equipment entry in one of two visual variants. Each
 * widget exists twice, as a normal and a disabled copy, and the private properties pick the copy
 * by mIsDis, so UpdateCard sets that flag before anything reads them. SetItemInfo then shows the
 * section matching object_type and looks up the definition in the global tables. UpdateHero,
 * UpdateItem or UpdateEquip fill the icon, and UpdateCommon sets the frame, name, number label and
 * section visibility. GetItem instantiates the card prefab under a parent.
 */
using UnityEngine;

using Sfs2X.Entities.Data;
public class Victory_Card : MonoBehaviour {


    public UIButton Btn;   
    public Transform nor;
    public Transform dis;

    #region normal
    public UISprite Common_Kuang_nor;
    public UISprite Common_Five_element_nor;
    public UILabel Common_Name_nor;

    public Transform Common_Star_nor;
    public UILabel Common_Item_num_nor;
    public UILabel Common_Star_num_nor;
    public UISprite Common_Star_back_nor;
   	
    public Transform Hero_nor;
    public UISprite Hero_Icon_nor;

    public Transform Item_nor;	
    public UISprite Item_Icon_nor;
    public UISprite Item_Soulchip_nor;

    public Transform Equip_nor;
    public UISprite Equip_Icon_nor;

    public UISprite Reward_bg_nor;
    #endregion

    #region disable
    public UISprite Common_Kuang_dis;
    public UISprite Common_Five_element_dis;
    public UILabel Common_Name_dis;

    public Transform Common_Star_dis;
    public UILabel Common_Item_num_dis;
    public UILabel Common_Star_num_dis;
    public UISprite Common_Star_back_dis;
   	
    public Transform Hero_dis;
    public UISprite Hero_Icon_dis;

    public Transform Item_dis;	
    public UISprite Item_Icon_dis;
    public UISprite Item_Soulchip_dis;

    public Transform Equip_dis;
    public UISprite Equip_Icon_dis;

    public UISprite Reward_bg_dis;

    #endregion

    /// <summary>
    /// Starts true, so property reads before the first UpdateCard return the disabled copies.
    /// </summary>
    private bool mIsDis=true;

    private UISprite Common_Kuang
    {
        get
        {
            return mIsDis ? Common_Kuang_dis : Common_Kuang_nor;
        }
    }
    private UISprite Common_Five_element
    {
        get
        {
            return mIsDis ? Common_Five_element_dis : Common_Five_element_nor;
        }
    }

    private UILabel Common_Name
    {
        get
        {
            return mIsDis ? Common_Name_dis : Common_Name_nor;
        }            
    }

    private Transform Common_Star
    {
        get
        {
            return mIsDis ? Common_Star_dis : Common_Star_nor;
        }
    }
    private UILabel Common_Item_num
    {
        get
        {
            return mIsDis ? Common_Item_num_dis : Common_Item_num_nor;
        }
    }

    private UILabel Common_Star_num
    {
        get
        {
            return mIsDis ? Common_Star_num_dis : Common_Star_num_nor;
        }
    }

    private UISprite Common_Star_back
    {
        get
        {
            return mIsDis ? Common_Star_back_dis : Common_Star_back_nor;
        }
    }

    private Transform Hero
    {
        get
        {
            return mIsDis ? Hero_dis : Hero_nor;
        }
    }

    private UISprite Hero_Icon
    {
        get
        {
            return mIsDis ? Hero_Icon_dis : Hero_Icon_nor;
        }
    }

    private Transform Item
    {
        get
        {
            return mIsDis ? Item_dis : Item_nor;
        }
    }

    private UISprite Item_Icon
    {
        get
        {
            return mIsDis ? Item_Icon_dis : Item_Icon_nor;
        }
    }

    private UISprite Item_Soulchip
    {
        get
        {
            return mIsDis ? Item_Soulchip_dis : Item_Soulchip_nor ;
        }
        // Writes into the field of the current variant, so a sprite found lazily is cached only
        // for that variant.
        set
        {
            if (mIsDis)
            {
                Item_Soulchip_dis = value;
            }
            else
            {
                Item_Soulchip_nor = value;
            }
        }
    }

    private Transform Equip
    {
        get
        {
            return mIsDis ? Equip_dis : Equip_nor;
        }
    }

    private UISprite Equip_Icon
    {
        get
        {
            return mIsDis ? Equip_Icon_dis : Equip_Icon_nor;
        }
    }

    public UISprite Reward_bg
    {
        get
        {
            return mIsDis ? Reward_bg_dis : Reward_bg_nor;
        }
    }


    public void UpdateCard(int i, EnReward data,bool Isdis=false)
    {        
        Btn.Data =i;
        Debug.Log("dis" + dis + ",Isdis:" + Isdis);
        // The disabled variant is used only when the card has a dis root and Isdis is requested.
        // Otherwise the normal root is shown and dis, if present, is hidden.
        if (dis != null && Isdis)
        {
            mIsDis = true;
            nor.gameObject.SetActive(false);          
            dis.gameObject.SetActive(true);
        }
        else
        {
            mIsDis = false;
            nor.gameObject.SetActive(true);
            if (dis != null)
            {
                dis.gameObject.SetActive(false);
            }
        }
        // Converts the reward with GetEnBattleReward(false) and then fills the card the same way
        // as the EnBattleReward overload.
        SetItemInfo(data.GetEnBattleReward(false));
        // Resets the card's rotation to identity after filling it.
        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
    }

    public void UpdateCard(int i, EnBattleReward data, bool Isdis = false)
    {
        Btn.Data = i;
        if (dis != null && Isdis)
        {
            mIsDis = true;
            nor.gameObject.SetActive(false);
            dis.gameObject.SetActive(true);
        }
        else
        {
            mIsDis = false;
            nor.gameObject.SetActive(true);
            if (dis != null)
            {
                dis.gameObject.SetActive(false);
            }
        }
        SetItemInfo(data);
        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
    }

    public Transform SetItemInfo(EnBattleReward data)
    {
        Transform[] Trs = new Transform[3];
        Trs[0] = Hero;
        Trs[1] = Item;
        Trs[2] = Equip;

        // object_type indexes Trs (0 hero, 1 item, 2 equipment), and only the matching section
        // stays active. A type outside 0..2 hides all three, and the return lookup then throws.
        for (int i = 0; i < 3; i++)
        {
            if (i == data.object_type)
            {
                Trs[i].gameObject.SetActive(true);
            }
            else
            {
                Trs[i].gameObject.SetActive(false);
            }
        }

        if (data.object_type == 0)
        {
            //hero
            if (data.object_id==0)
            {
                // An object_id of 0 is looked up as hero 1.
                data.object_id = 1;
            }

            // Keys are ids as strings. If the as cast yields null, UpdateHero returns without
            // changes.
            CsvData csv = GlobalData.csvTable[data.object_id.ToString()] as CsvData;
            UpdateHero(csv, data.Hero.level);
        }
        else if (data.object_type == 1)
        {
            //物品
            Item item = GlobalData.ItemList[data.object_id.ToString()] as Item;
            // For items the reward count, not a level, goes into the number slot.
            UpdateItem(item, data.num);
        }
        else if (data.object_type == 2)
        {
            //装备

            Equipment csv = GlobalData.equipmentList[data.object_id.ToString()] as Equipment;
            UpdateEquip(csv, data.Equipment.level);
        }
        return Trs[data.object_type];
    }


    public void UpdateHero(CsvData csv, int lv,bool IsUpdateStar=true)
    {
        if (Hero == null || csv == null)
        {
            return;
        }
        
        Common_Five_element.spriteName = Helper.GetHeroFiveElement(csv.five_element);
        Hero_Icon.spriteName = csv.portrait;
        // The hero grade picks the frame, and type 0 makes UpdateCommon show the level label and
        // the hero section.
        UpdateCommon(csv.grade, lv, 0, csv.name,IsUpdateStar);
    }


    public static Victory_Card GetItem(Transform parent, string name, Vector3 Position)
    {
        // Loads the prefab from Resources on each call. Assigning parent keeps world scale, so
        // localScale is reset to one afterwards.
        GameObject Obj = (GameObject)Instantiate(Resources.Load("Battle/Prefabs/UI/Victory/Victory_Card"));
        Victory_Card card = Obj.GetComponent<Victory_Card>();
        card.name = name;
        card.transform.parent = parent.transform;
        card.transform.localPosition = Position;
        card.transform.localScale = Vector3.one;
        card.gameObject.SetActive(true);
        return card;
    }


    public void UpdateItem(Item csv, int lv=0)
    {
        if (Item == null || csv == null)
        {
            return;
        }
        Item_Icon.spriteName = csv.icon;
        // Star level 0 is passed, so items always get the card_frame_item frame.
        UpdateCommon(0, lv, 1, csv.name, false);

        // The soulchip sprite is found by child name under the icon's parent, then cached for the
        // current variant.
        if (Item_Soulchip == null)
        {
            Item_Soulchip = Item_Icon.transform.parent.FindChild("soulchip").GetComponent<UISprite>();
        }

        // Property types 17, 18 and 19 replace the item icon with other art: 17 shows the hero
        // whose id is in effect, and 18 and 19 show the equipment with that id, plus the soulchip
        // overlay.
        if(csv.property_type == 17 || csv.property_type ==18 || csv.property_type == 19)
        {
            Item_Icon.gameObject.SetActive(false);
            int effect = csv.effect;            
            string str = string.Empty;
            if (csv.property_type==17)
            {
                CsvData csv_hero = GlobalData.csvTable[effect.ToString()] as CsvData;
                str = csv_hero.grade + string.Empty;
                Hero_Icon.spriteName = csv_hero.portrait;
                // Activates the hero or equipment section alongside the item section that
                // UpdateCommon just left active.
                Hero.gameObject.SetActive(true);
            }
            else
            {
                Equipment equip = GlobalData.equipmentList[effect.ToString()] as Equipment;
                str = equip.star_level + string.Empty;
                Equip_Icon.spriteName = equip.icon;
                Equip.gameObject.SetActive(true);
            }
           
            Item_Soulchip.gameObject.SetActive(true);
        }
        else
        {
            Item_Icon.gameObject.SetActive(true);
            Item_Soulchip.gameObject.SetActive(false);
        }
    }

    public void UpdateEquip(Equipment csv, int lv=0,bool IsUpdateStar=true)
    {
        if (Equip == null || csv == null)
        {
            return;
        }
        
        Equip_Icon.spriteName = csv.icon;
        // The equipment star level picks the frame, and the number label is hidden for equipment.
        UpdateCommon(csv.star_level, lv, 2, csv.name,IsUpdateStar);
    }


    public void UpdateCommon(int Star_Level,int lv_or_num,int type,string name,bool IsUpdateStar=true)
    {
        string str="";
        // Star level 3 gives card_frame_3; 0 falls back to card_frame_item.
        if (Star_Level!=0)
        {
            str = "card_frame_" + Star_Level;
        }
        else
        {
            str = "card_frame_item";
        }

        Common_Kuang.spriteName = str;
        Common_Name.text = name;
        if (type==0)
        {
            // For heroes the number is a level: 0 hides the label, and 5 shows Lv.5.
            if (lv_or_num==0)
            {
                Common_Item_num.gameObject.SetActive(false);
            }
            else
            {
                Common_Item_num.gameObject.SetActive(true);
                Common_Item_num.text = "Lv." + lv_or_num + string.Empty;
            }          
            // Repeats SetItemInfo's section choice, so direct callers of the Update methods also
            // get the right section.
            Equip.gameObject.SetActive(false);
            Item.gameObject.SetActive(false);
            Hero.gameObject.SetActive(true);
        }
        else if (type == 1)
        {
            // For items the number is a count shown only above 1, so a single item has no number.
            if (lv_or_num > 1)
            {
                Common_Item_num.gameObject.SetActive(true);
                Common_Item_num.text = lv_or_num + string.Empty;
            }
            else
            {
                Common_Item_num.gameObject.SetActive(false);
            }
            Equip.gameObject.SetActive(false);
            Item.gameObject.SetActive(true);
            Hero.gameObject.SetActive(false);            
        }
        else if (type == 2)
        {
            Common_Item_num.gameObject.SetActive(false);
            Equip.gameObject.SetActive(true);
            Item.gameObject.SetActive(false);
            Hero.gameObject.SetActive(false);
        }

    }

}
