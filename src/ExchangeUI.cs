/*
 * Runs a base exchange shop screen that subclasses customise through virtual hooks. Initialize
 * builds ExchangeItemList once from the global item and equipment tables, hides the grid and
 * requests "exchange_item_list". HandleExchangeItem then copies the server's owned counts onto
 * each entry, sorts the list with Compare and fills the grid rows. Clicking an enabled row's
 * button sends an exchange request for that entry. ExchangeItem applies the granted item to the
 * global bag or equipment list, refreshes the counts and redraws the rows in place. ExchangeUI and
 * its subclass share ExchangeItemList, mType and the row layout fields.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;
using Sfs2X.Entities.Data;

public class ExchangeUI : BaseUI {
	public Transform uigrid;
	public UIScrollView mUIScrollView;
	public GameObject backBtn;
	public string path;
	public Color mRed;
	public Color mNormal;
	
	/// <summary>
	/// Only y is read here: each row sits at local height y * index, so with y = -155 row 2 lands
	/// at -310.
	/// </summary>
	public int x = 0, y = 0;
	/// <summary>
	/// Sent as the "type" field in both the list request and each exchange request.
	/// </summary>
	public int mType = 0;
	//前端显示的兑换列表
	public List<ExchangeItem> ExchangeItemList = new List<ExchangeItem>();
	//是否是子类开启
	public bool IsBaseUIInit = false;

	void Awake()
	{
		mRed = new Color(1.0f, 0.0f, 0.0f);
		mNormal = new Color(255.0f, 255.0f, 255.0f);
		if (backBtn != null)
			UIEventListener.Get(backBtn).onClick = OnClickBack;
	}
	//点击返回键
	public virtual void OnClickBack(GameObject sender)
	{
		BaseUI.CloseCurrentPage(true, Config.IsDestroy);
		BaseUI.OpenPreviousPage(true);
	}
	public virtual void Initialize()
	{
		// The base page initialisation runs only when this flag is set.
		if (IsBaseUIInit) {
			base.Initialize ();
		}
		// SetItemList returns early when the list already has entries, so reopening the page keeps
		// the same entries and only refreshes their counts.
		SetItemList();
		Debug.Log(ExchangeItemList.Count);
		// The grid stays hidden until HandleExchangeItem has applied the server counts.
		uigrid.gameObject.SetActive(false);
		ISFSObject dt = new SFSObject();
		dt.PutInt("type", mType);
		NetworkManager.Instance.SendRequest(dt, "exchange_item_list", true, HandleExchangeItem, Helper.GetCacheTime("exchange_item_list", 10), true);
		isRefresh = true;
	}
	
	public virtual void HandleExchangeItem(ISFSObject dt)
	{
		int sync_error = dt.GetInt("sync_error");
		Debug.Log("sync_error"); 
		if (sync_error == 0) {
			// A response carrying "is_cache_del" skips the count refresh and redraw, but the grid
			// is still shown below.
			if(!dt.ContainsKey("is_cache_del"))
			{
				ISFSArray item_list = dt.GetSFSArray("item_list");
				foreach(ExchangeItem s in ExchangeItemList){
					int t = s.item_id;
					int maxNum = GetMaxNum(s); 
					// The lookup removes each matched entry from item_list, so later entries in
					// this pass scan a shorter array.
					ISFSObject sfso = GetSFSObject(item_list, t, s.type);
					if(sfso != null)
					{
						s.num = sfso.GetInt("num");
						Debug.Log("id" + t + "s.num" + s.num);
					}
					else
					{
						// An entry missing from the response is treated as owning none.
						s.num = 0;
					}
				}
				// Sorting happens before drawing, so row indexes follow Compare order.
				ExchangeItemList.Sort((ExchangeItem x, ExchangeItem y)=>{return Compare(x,y);});
				showItemList();
			}
			uigrid.gameObject.SetActive(true);
		} else {
			SmallUI.Instance.PopUpTipBox("Tip_box_title_6","Tip_box_exchange_item_"+sync_error);
		}
	}
	/// <summary>
	/// Linear scan that needs both item_id and type to match, and then removes the match from the
	/// array before returning it; returns null when nothing matches.
	/// </summary>
	private ISFSObject GetSFSObject(ISFSArray item_list, int id, int type){
		for(int i = 0; i < item_list.Size(); i++){
			ISFSObject sfso = item_list.GetSFSObject(i);
			if(id == sfso.GetInt("item_id"))
			{
				if(type == sfso.GetInt("type"))
				{
					item_list.RemoveElementAt(i);
					return sfso;
				}
			}
		}
		return null;
	}
	public void showItemList(bool Isbool = true){
		//排列顺序：id,
		int i = 0;
		Debug.Log(ExchangeItemList.Count);
		foreach(ExchangeItem cs in ExchangeItemList){
			
			// Rows are grid children named by their index ("0", "1", …), so existing rows are
			// reused and a prefab is loaded from path only for missing indexes.
			Transform namePath = uigrid.transform.Find (i+string.Empty);
			GameObject item = null;
			if(namePath == null){
				GameObject tishi = Resources.Load(path) as GameObject;
				item = GameObject.Instantiate(tishi) as GameObject;
			}
			else{
				item = namePath.gameObject;
			}
			
			UpdateItem(item,i, cs);
			i++;
		}
		// ExchangeItem passes false, since the list size does not change after an exchange.
		if(Isbool){
			Helper.HideSurplusItem(uigrid.gameObject, ExchangeItemList.Count);
		}
	}
	public virtual void UpdateItem(GameObject item, int index, ExchangeItem data){
		item.name = index+string.Empty;
		item.transform.parent = uigrid;
		item.transform.localPosition = new Vector3(0, y * index, 0);
		item.transform.localScale = Vector3.one;
		item.gameObject.SetActive(true);
		
		UIButton btn = item.transform.Find("Button").GetComponent<UIButton>();
		// The entry is stored on the button and read back in OnExchangeItem.
		btn.Data = data;
		UIEventListener.Get(btn.gameObject).onClick = OnExchangeItem;
		UIDragScrollView dragScrollView = btn.GetComponent<UIDragScrollView>();
		// The scroll view is assigned only when the prefab has none set.
		if(dragScrollView.scrollView == null){
			dragScrollView.scrollView = mUIScrollView;
		}

		Transform equip = item.transform.Find("equip");
		Transform Item = item.transform.Find("item");

		UILabel nameLab = item.transform.Find("Num").GetComponent<UILabel>();


		Transform Nor = btn.transform.Find("Nor");
		Transform Gray = btn.transform.Find("Gray");


		// The entry type decides whether the item or the equip subtree is shown; in both branches
		// the Gray or Nor child is enabled from IsExchange.
		if (data.type == (int)global::ExchangeItem.Type.item)
		{
			equip.gameObject.SetActive(false);
			Item.gameObject.SetActive(true);
			
			Helper.UpdateItem(Item, data.item);
			// The active state of Nor set here is what OnExchangeItem checks before sending a
			// request.
			if(false == IsExchange(data))
			{
				Gray.gameObject.SetActive(true);
				Nor.gameObject.SetActive(false);
			}
			else
			{
				Gray.gameObject.SetActive(false);
				Nor.gameObject.SetActive(true);
			}
		}
		else
		{
			equip.gameObject.SetActive(true);
			Item.gameObject.SetActive(false);
			Helper.UpdateEquip(equip, data.Equip, true);
			if(false == IsExchange(data))
			{
				Gray.gameObject.SetActive(true);
				Nor.gameObject.SetActive(false);
			}
			else
			{
				Gray.gameObject.SetActive(false);
				Nor.gameObject.SetActive(true);
			}
		}
		SetNumColor(nameLab, data);
	}
	public virtual void SetNumColor(UILabel label, ExchangeItem d)
	{
		// The count turns red once it reaches the limit; with the base GetMaxNum of 0, even a
		// count of 0 shows red.
		if(d.num >= GetMaxNum(d)){
			SetLabelColor(label, true);
		}else{
			SetLabelColor(label, false);
		}
	}
	public void SetLabelColor(UILabel label, bool isRed){
		if(isRed){
			label.color = mRed;
		}else{
			label.color = mNormal;
		}
	}
	/// <summary>
	/// Hook for subclasses; the base lets every row be exchanged.
	/// </summary>
	public virtual bool IsExchange(ExchangeItem d)
	{
		return true;
	}
	public virtual int GetMaxNum(ExchangeItem s){ return 0;}
	protected void OnExchangeItem(GameObject sender)
	{
		UIButton btn = sender.GetComponent<UIButton>();
		Transform Nor = btn.transform.Find("Nor");
		// Only rows whose Nor child is active send a request; the others show a toast.
		if(Nor.gameObject.activeInHierarchy){
			ExchangeItem d = (ExchangeItem)btn.Data;
			Debug.Log(d.item_id+","+d.type+","+d.exchange_type);
			ISFSObject dt = new SFSObject();
			dt.PutInt("id",d.item_id);
			dt.PutInt("item_type",d.type);
			dt.PutInt("type", mType);
			// Uses the same command as the list request but adds the entry id and type, and
			// answers to ExchangeItem.
			NetworkManager.Instance.SendRequest(dt, "exchange_item_list",true, ExchangeItem);
		}else{
			UIToast.Create(Helper.GetLocalizationValue("Tip_box_exchange_item_11"));
		}
	}
	
	public virtual void ExchangeItem(ISFSObject dt)
	{
		int sync_error = dt.GetInt("sync_error");
		Debug.Log("sync_error"); 
		if (sync_error == 0) {
			ISFSArray item_list = dt.GetSFSArray("item_list");
			// The granted item is stored globally before the counts are refreshed.
			AddItem(dt);
			foreach(ExchangeItem s in ExchangeItemList){
				int t = s.item_id;
				int maxNum = GetMaxNum(s); 
				Debug.Log("ididid" + t);
				ISFSObject sfso = GetSFSObject(item_list, t, s.type);
				if(sfso != null)
				{
					s.num = sfso.GetInt("num");
					Debug.Log("id" + t + "s.num" + s.num);
				}
				else
				{
					s.num = 0;
				}
			}
			uigrid.gameObject.SetActive(true);
			// No re-sort here, so rows keep their current order even if counts changed.
			showItemList(false);
		} else {
			SmallUI.Instance.PopUpTipBox("Tip_box_title_6","Tip_box_exchange_item_"+sync_error);
		}
	}
	private void AddItem(ISFSObject dt){
		int type = dt.GetInt("type");
		if (dt.ContainsKey("item_data")) {
			ISFSObject item_data = dt.GetSFSObject("item_data");
			Debug.Log(dt.GetDump());
			// A type of 1 appends new equipment; any other type merges into the bag by id,
			// overwriting num on an existing entry or adding a new one.
			if(type == 1)
			{
				UserEquipment itemData = new UserEquipment(item_data);
				GlobalData.userEquipmentList.Add(itemData);
			}
			else
			{
				UserBag itemData = new UserBag(item_data);

				var user0 = GlobalData.userBagList.Find(p => p.id == itemData.id);
				if (user0 != null)
					user0.num = itemData.num;
				else
					GlobalData.userBagList.Add(itemData);
			}
		}
	}
	public virtual int Getsort_num(ExchangeItem s){ return 0;}
	public virtual int GetItemNeedNum(Item s){ return 0;}
	public virtual int GetEquipNeedNum(Equipment s){ return 0;}
	public virtual void SetItemList(){
		if (ExchangeItemList.Count > 0)
			return;
		foreach(DictionaryEntry de in GlobalData.ItemList){
			Item it = (Item)de.Value;
			// Entries whose need count is 0 are skipped; since the base hooks return 0, the list
			// stays empty unless a subclass overrides them.
			if(GetItemNeedNum(it) == 0){
				continue;
			}
			ExchangeItem e = new ExchangeItem();
			e.type = (int)global::ExchangeItem.Type.item;
			e.item = it;
			e.sort_num = Getsort_num(e);
			ExchangeItemList.Add(e);
		}
		foreach(DictionaryEntry de in GlobalData.equipmentList){
			Equipment it = (Equipment)de.Value;
			if(GetEquipNeedNum(it) == 0){
				continue;
			}
			ExchangeItem e = new ExchangeItem();
			e.Equip = it;
			e.type = (int)global::ExchangeItem.Type.equip;
			e.sort_num = Getsort_num(e);
			ExchangeItemList.Add(e);
		}
	}

	/// <summary>
	/// Nulls sort first, then lower sort_num first, then lower num first; for example (sort 80, num
	/// 2) comes before (sort 80, num 5), which comes before (sort 100, num 0).
	/// </summary>
	public virtual int Compare (ExchangeItem x, ExchangeItem y) {
		// Handle any null references
		if (x == null) {
			if (y == null) {
				return 0;
			} else {
				return -1;
			}
		} else {
			if (y == null) {
				return 1;
			} else {
				if (x.sort_num < y.sort_num) {
					return -1;
				}
				else if (x.sort_num == y.sort_num) {
					if(x.num < y.num){
						return -1;
					}else{
						return 1;
					}
				} else {
					return 1;
				}
			}
		}
	}
}
