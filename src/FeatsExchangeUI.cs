/*
 * Specialises the exchange screen so that its cost and limit hooks read an item's or equipment's
 * feats fields. It also keeps the player's feats total in sync with each list response and
 * exchange response.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class FeatsExchangeUI : ExchangeUI {
	public UILabel MyFeats;
	public override void Initialize()
	{
		mType = (int)PageType.AcheiveItem;
		// Rows are stacked 155 units apart going downward.
		x = 0;y = -155;
		path = "Prefabs/UI/item/Feats_item";
		MyFeats.text = "" + GlobalData.userInfo.feats_num;
		base.Initialize();
	}
	
	public override void HandleExchangeItem(ISFSObject dt)
	{
		int sync_error = dt.GetInt("sync_error");
		Debug.Log("sync_error"); 
		if (sync_error == 0) {
			if(!dt.ContainsKey("is_cache_del"))
			{
				// The feats total is refreshed before base processing, so IsExchange compares rows
				// against the new value.
				GlobalData.userInfo.feats_num = dt.GetInt("feats_num");
				MyFeats.text = "" + GlobalData.userInfo.feats_num;
			}
		}
		base.HandleExchangeItem(dt);
	}
	
	public override void UpdateItem(GameObject item, int index, ExchangeItem data){
		
		UILabel Exchange_BuyConditionsTx2 = item.transform.Find("Condition_2").GetComponent<UILabel>();
		UILabel nameLab = item.transform.Find("Num").GetComponent<UILabel>();
		Exchange_BuyConditionsTx2.text = data.sort_num.ToString() + Helper.GetLocalizationValue("Feats");
		Debug.Log(nameLab.text);
		// Shows owned versus limit, for example "2/3".
		nameLab.text = data.num + "/" + GetMaxNum(data);
		base.UpdateItem(item, index, data);
	}
	
	public override bool IsExchange(ExchangeItem d)
	{
		// Both rules must hold; for example num 2, limit 3, feats 100 and cost 80 gives true,
		// while feats 70 gives false.
		if(d.num < GetMaxNum(d) && (GlobalData.userInfo.feats_num >= d.sort_num))
		{
			return true;
		}
		return false;
	}
	
	public override int GetMaxNum(ExchangeItem s){
		if(s.type == (int)global::ExchangeItem.Type.item)
		{
			return s.item.max_feats_num;
		}
		else
		{
			return s.Equip.max_feats_num;
		}
	}
	
	public override void ExchangeItem(ISFSObject dt)
	{
		int sync_error = dt.GetInt("sync_error");
		Debug.Log("sync_error"); 
		if (sync_error == 0) {
			GlobalData.userInfo.feats_num = dt.GetInt("feats_num");
			MyFeats.text = "" + GlobalData.userInfo.feats_num;
			UIToast.Create(Helper.GetLocalizationValue("ycls_privilege_succee"));
		}
		base.ExchangeItem(dt);
	}
	public override int GetItemNeedNum(Item s){ return s.feats_num;}
	public override int GetEquipNeedNum(Equipment s){ return s.feats_num;}
	
	/// <summary>
	/// Returns the feats cost, so Compare orders rows by cost, cheapest first.
	/// </summary>
	public override int Getsort_num(ExchangeItem s){
		if(s.type == (int)global::ExchangeItem.Type.item){
			return s.item.feats_num;
		}else{
			return s.Equip.feats_num;
		}
	}
}
