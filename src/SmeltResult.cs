/*
 * Shows one smelting reward, looking its item up in the global table by its id as a string and
 * picking the sprite atlas from its property type. An id of 0 hides the view instead.
 */
using UnityEngine;

public class SmeltResult : MonoBehaviour {
	public UILabel labelName;
	public UILabel labelItemNum;
	public UISprite itemIcon;
	public GameObject chip;
	public UIAtlas heroChipAtlas;
	public UIAtlas equipChipAtlas;
	public UIAtlas itemAtlas;
	
	public void UpdateItemObj(int itemId, int itemNum)
	{
		if (itemId == 0)
		{
			UpdateItemObj();
			return;
		}
		gameObject.SetActive(true);
		
		Debug.Log("物品ID为 " +itemId);
		Item item = GlobalData.ItemList[""+itemId] as Item;
		// The chip marker shows only for recruit and weapon scrolls.
		chip.SetActive(item.property_type == (int)Item.PropertyType.RecruitScroll
		               || item.property_type == (int)Item.PropertyType.WeaponScroll);
		Debug.Log("物品ID为 " +item == null);
		labelItemNum.text = itemNum.ToString();
		Debug.Log("碎片： "+ item.property_type);
		// Recruit scrolls use the hero chip atlas, weapon scrolls and horses the equipment chip
		// atlas, and everything else the item atlas.
		if (item.property_type == (int)Item.PropertyType.RecruitScroll)
		{
			itemIcon.atlas = heroChipAtlas;
		}
		else if(item.property_type == (int)Item.PropertyType.WeaponScroll ||
			item.property_type == (int)Item.PropertyType.Horse)	
		{
			itemIcon.atlas = equipChipAtlas;
		}else{
			itemIcon.atlas = itemAtlas;	
		}
		
		itemIcon.spriteName = item.icon;
		itemIcon.width = 104;
		itemIcon.height = 104;
		labelName.text = item.name;
	}
	
	public void UpdateItemObj()
	{
		gameObject.SetActive(false);
	}
}
