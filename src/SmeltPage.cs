/*
 * Drives the five-slot smelting screen. Slots are filled one at a time through the hero bag
 * picker, which calls back into InitOneItem, or all at once by the auto-fill buttons. The parallel
 * slot arrays are sent to the server. On success, ResponseResolve removes the consumed heroes and
 * equipment from the global lists and merges the returned bag items and silver. It then fills the
 * result panels, one per used slot.
 */
using UnityEngine;


using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
using System;


//随碎卡合成界面
public class SmeltPage : BaseUI
{

	public Transform itemObj;
	public ResolveItemObj[] resolveItemObjs;
	/// <summary>
	/// Parallel per-slot arrays of length 5: the state is 0 for empty, 1 for picked by hand and 2
	/// for auto-filled, and the type is 1 for hero, 2 for equipment and 0 for none.
	/// </summary>
	public int[] itemObjStates;
	public int[] isUsedItemId;
	public int[] isUsedItemType;
	public GameObject disBeginResolve;	//不可合成按钮
	public GameObject normalBeginResolve;  //普通合成按钮
	
	/// <summary>
	/// Slot chosen by the last slot click; InitOneItem writes into this slot when the picker
	/// returns.
	/// </summary>
	private int btnItemIndex;
	
	//结果展示部分Start
	public GameObject resultPage;
	public Transform[] fiveResultInfo;
	/// <summary>
	/// Holds two reward views per result panel: panel i uses indexes 2i and 2i+1.
	/// </summary>
	private SmeltResult[] resultItems;
	private UILabel[] resultSilver;
	private ResolveItemObj[] resultResolveItem;
	//结果展示部分End
	
	void Awake(){
		itemObjStates = new int[5];
		isUsedItemId = new int[5];
		isUsedItemType = new int[5];
		
		resultResolveItem = new ResolveItemObj[fiveResultInfo.Length];
		resultItems = new SmeltResult[fiveResultInfo.Length * 2];
		resultSilver = new UILabel[fiveResultInfo.Length];
		for(int i = 0; i < fiveResultInfo.Length ; i++){
			
			resultResolveItem[i] = fiveResultInfo[i].Find("goods").GetComponent<ResolveItemObj>();
			resultItems[i * 2] =  fiveResultInfo[i].Find("resolve/1").GetComponent<SmeltResult>();
			resultItems[(i * 2) + 1] =  fiveResultInfo[i].Find("resolve/2").GetComponent<SmeltResult>();
			resultSilver[i] = fiveResultInfo[i].Find("resolve/money/numb").GetComponent<UILabel>();
			
		}
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		// Handlers are added with +=, and the buttons array is indexed by fixed positions: 0–2
		// auto-fill, 3 start, 4 close, 5 close results.
		UIEventListener.Get(buttons[0]).onClick += OnAddAllHeroAction;		//英雄
		UIEventListener.Get(buttons[1]).onClick += OnAddAllWeaponAction;	//武器
		UIEventListener.Get(buttons[2]).onClick += OnAddAllHorseAction;		//战马
		UIEventListener.Get(buttons[3]).onClick += OnBeginResolveAction;	//开始合成
		UIEventListener.Get(buttons[4]).onClick += OnClosePageAction;
		UIEventListener.Get(buttons[5]).onClick += OnCloseResultPageAction;
		// Buttons 6 to 10 are the five slot buttons, all sharing one handler.
		for (int i = 6; i <= 10; i++) 
		{
			UIEventListener.Get(buttons[i]).onClick += OnAddItemAction;
		}
	}
	
	public void Initialize() {
		resultPage.SetActive(false);
		InitItem();
	}
	
	private void InitItem(){
		for(int i = 0; i < 5; i++){
			itemObjStates[i] = 0;
			isUsedItemId[i] = 0;
			isUsedItemType[i] = 0;
		}
		for (int i = 0; i < resolveItemObjs.Length; i++) 
		{
			resolveItemObjs[i].UpdateItemObj();
		}
		SetResolveBtnShow(false);
	}
	void OnClosePageAction(GameObject sender)
	{
		Debug.Log("关闭页面");
		BaseUI.ClosePage(Tags.SmeltHero, true, false);
		//重新打开上一个页面
		BaseUI dt = BaseUI.OpenPreviousPage(true);
		dt.Initialize();
	}
	
	private bool IsCanResolve(){
		for(int i = 0; i < 5; i++){
			if(itemObjStates[i] != 0){
				return true;
			}
		}
		return false;
	}
	
	private void ClearArrItem( int i ){
		isUsedItemId[i] = 0;
		isUsedItemType[i] = 0;
	}
	
	//点击事件，跳转到选择合成物品的页面
	void OnAddItemAction(GameObject sender)
	{
		// The slot button's name is its 1-based slot number, so the button named "3" maps to slot
		// index 2.
		btnItemIndex = (int.Parse(sender.name) - 1);
		int[] selfIds = new int[isUsedItemId.Length];
		int[] selfTypes = new int[isUsedItemId.Length];
		//按类型拆分已选物品的id：英雄一组，装备一组
		for(int i = 0; i < isUsedItemId.Length; i++){
			if(isUsedItemType[i] == 1){
				selfIds[i] = isUsedItemId[i];
				selfTypes[i] = 0;
			}else{
				selfIds[i] = 0;
				selfTypes[i] = isUsedItemId[i];
			}
		}
		
		//关掉合成界面，打开物品选择界面（合成）
		BaseUI.CloseCurrentPage(false, false);
		HeroBagUI dt = (HeroBagUI)BaseUI.OpenPage(Tags.heroBagPage, true);
		// The flag argument is 1 when the clicked slot is empty and 2 when it already holds
		// something.
		dt.Initialize(HeroBagUI.PageType.Resolve, null, null, null, null, 0, isUsedItemType[btnItemIndex] == 0 ? 1 : 2 ,null,0,false,null,null,null,selfIds,selfTypes);
	}
	public void InitOneItem(UserHero uh,Item it){
		// A null argument leaves the slot unchanged.
		base.Initialize();
		if(uh != null){
		//储存好物品信息
		isUsedItemId[btnItemIndex] = uh.id;
		//物品类型1表示英雄
		isUsedItemType[btnItemIndex] = 1;
		itemObjStates[btnItemIndex] = 1;
	
		resolveItemObjs[btnItemIndex].UpdateItemObj(uh);
		SetResolveBtnShow(true);
		}
	}
	public void InitOneItem(UserEquipment ue){
		base.Initialize();
		if(ue != null){
		//储存好物品信息	
		isUsedItemId[btnItemIndex] = ue.id;
		
		//物品类型2表示装备
		isUsedItemType[btnItemIndex] = 2;
		itemObjStates[btnItemIndex] = 1;
		resolveItemObjs[btnItemIndex].UpdateItemObj(ue);
		SetResolveBtnShow(true);
		}
	}
	
	
	
	
	//点击按钮，自动选择合成
	void OnAddAllHeroAction(GameObject sender)
	{
		List<UserHero> res = FilterUserHero();
		for (int i = 0; i < resolveItemObjs.Length; i++) 
		{
			if (i < res.Count)
			{
				resolveItemObjs[i].UpdateItemObj(res[i]);
				isUsedItemId[i] = res[i].id;
				itemObjStates[i] =2;
				isUsedItemType[i] = 1;
			}
			else
			{
				resolveItemObjs[i].UpdateItemObj();
				itemObjStates[i] = 0;
				ClearArrItem(i);
			}
		}
		// The start button is enabled only if at least one slot ended up filled.
		SetResolveBtnShow(IsCanResolve());
		
	}
	
	void OnAddAllWeaponAction(GameObject sender)
	{
		AddAllEquip(0);
	}
	
	void OnAddAllHorseAction(GameObject sender)
	{
		AddAllEquip(1);
	}
	
	/// <summary>
	/// The weapon button passes 0 and the horse button passes 1; both are matched against
	/// equipment.type.
	/// </summary>
	private void AddAllEquip(int type)
	{
		List<UserEquipment> res = FilterUseEquipment(type);
		for (int i = 0; i < resolveItemObjs.Length; i++) 
		{
			if (i < res.Count)
			{
				resolveItemObjs[i].UpdateItemObj(res[i]);
				itemObjStates[i] = 2;
				isUsedItemId[i] = res[i].id;
				isUsedItemType[i] = 2;
			}
			else
			{
				resolveItemObjs[i].UpdateItemObj();
				itemObjStates[i] = 0;
				ClearArrItem(i);
			}
		}
		SetResolveBtnShow(IsCanResolve());
	}
	
	//过滤出可以用来合成的英雄
	private List<UserHero> FilterUserHero()
	{
		List<UserHero> tLst = GlobalData.UserHeroList;
		List<UserHero> res = new List<UserHero>();
		for (int i = 0; i < tLst.Count; i++) 
		{
			UserHero temp = tLst[i];
			// Only heroes of type 0 with grade 4 or more qualify.
			if (temp.type == 0 )
			{
				if(temp.hero.grade >= 4 ){
					res.Add(temp);
				}
			}
		}
		//排序，颜色等级>武器等级>等级
		for (int i = 0; i < res.Count -1; i++) 
		{
			for (int j = i + 1; j < res.Count ; j++) 
			{
				if(res[i].hero.grade > res[j].hero.grade)
				{
					ChangeSite<UserHero>(res,i,j);
				}
				else if(res[i].hero.grade == res[j].hero.grade)             
				{
					int wx_skill_id_A = res[i].wx_skill_id;
					int wx_skill_id_B = res[j].wx_skill_id;                  
					if(wx_skill_id_A > 0  && wx_skill_id_B == 0)
					{
						ChangeSite<UserHero>(res,i,j);
					}
					else if((wx_skill_id_A == 0 && wx_skill_id_B == 0)  
					        || (wx_skill_id_A >= 0 && wx_skill_id_B >= 0))
					{
						if(res[i].level > res[j].level)
						{
							ChangeSite<UserHero>(res,i,j);
						}
					}
				}
			}
		}
		return res;
	}
	
	//过滤出可以用来合成的武器战马
	private List<UserEquipment> FilterUseEquipment(int type)
	{
		
		List<UserEquipment> UEList = GlobalData.userEquipmentList;
		List<UserEquipment> res = new List<UserEquipment>();
		for (int i = 0; i < UEList.Count; i++) 
		{
			UserEquipment temp = UEList[i];
			// Only equipment not assigned to a hero in either hero field, with star level 4 or
			// more and of the requested type, qualifies.
			if (temp.hero_id == 0 && temp.hero_id_1 == 0 && temp.equipment.star_level >= 4 && temp.equipment.type == type) 
			{
				res.Add(temp);
			}
		}
		//排序，颜色等级>等级
		for (int i = 0; i < res.Count - 1; i++) 
		{
			for (int j = i + 1; j < res.Count; j++) 
			{
				if(res[i].equipment.star_level > res[j].equipment.star_level)
				{
					ChangeSite<UserEquipment>(res,i,j);
				}
				else if(res[i].equipment.star_level == res[j].equipment.star_level)
				{
					if(res[i].level > res[j].level)
					{
						ChangeSite<UserEquipment>(res,i,j);
					}
				}
				
			}
		}
		return res;
	}
	private void ChangeSite<T>(List<T> list, int i, int j)
	{
		T temp = list[i];
		list[i] = list[j];
		list[j] = temp;
	}
	
	//点击开始合成按钮响应函数
	void OnBeginResolveAction(GameObject sender)
	{
		ISFSObject dt = SFSObject.NewInstance();
		// All five slots are sent, empty ones as id 0 and type 0.
		dt.PutIntArray("item_id",isUsedItemId);
		dt.PutIntArray("item_type",isUsedItemType);
		NetworkManager.Instance.SendRequest(dt,Comands.stars_resolve, true,ResponseResolve);
	}
	
	private void ResponseResolve(ISFSObject dt)
	{
		int sync_error = dt.GetInt("sync_error");
		if (sync_error == 0){
			//先隐藏结果展示界面
			for(int i = 0; i < fiveResultInfo.Length; i++){
				fiveResultInfo[i].gameObject.SetActive(false);
			}
			
			//处理结果展示数据
			int k = 0;
			// k compacts the used slots onto the result panels; for example, used slots 0 and 3
			// fill panels 0 and 1.
			for(int i = 0; i < 5 ; i++){
				if(isUsedItemType[i] == 1){		
					fiveResultInfo[k].gameObject.SetActive(true);
					UserHero cleaningUserHero = null;
					foreach(UserHero uh in GlobalData.UserHeroList){
						if(uh.id == isUsedItemId[i]){
							cleaningUserHero = uh;
							break;
						}
					}
					//先把残了的数据删掉
					GlobalData.UserHeroList.Remove(cleaningUserHero);
					//显示画面
					resultResolveItem[k].UpdateItemObj(cleaningUserHero);
					k++;
				}
				else if(isUsedItemType[i] == 2){
					fiveResultInfo[k].gameObject.SetActive(true);
					UserEquipment cleaningUserEquipment = null;
					foreach(UserEquipment ue in GlobalData.userEquipmentList){
						if(ue.id == isUsedItemId[i]){
							cleaningUserEquipment = ue;
							break;
						}
					}
					//先把残了的数据删掉
					GlobalData.userEquipmentList.Remove(cleaningUserEquipment);
					//显示画面
					resultResolveItem[k].UpdateItemObj(cleaningUserEquipment);
					k++;
				}
				//清理数据
				itemObjStates[i] = 0;
				isUsedItemId[i] = 0;
				isUsedItemType[i] = 0;
			}
			
			//清理完成后自动还原界面
			InitItem();
			
			//获得碎片或者残卷碎片
			int[] itemId = dt.GetIntArray("item_id");
			for(int i = 0; i < itemId.Length; i++)
			{
				Debug.Log("ItemId结果集: " + itemId[i]);
			}
			int[] itemNum = dt.GetIntArray("item_num");
			//获得银币
			int[] silver = dt.GetIntArray("silver");
			Debug.Log("各个长度: " + itemId.Length + " " + itemNum.Length);
			//物品更新
			ISFSArray updateItems = dt.GetSFSArray("update_item");
			ISFSArray insertItems = dt.GetSFSArray("insert_item");
			Debug.Log("添加物品数量： " + updateItems.Size());
			Debug.Log("新增物品数量： " + insertItems.Size());
			// Each update entry adds its item_num to every bag entry with the same item_id.
			for (int i = 0; i < updateItems.Size(); i++) 
			{
				ISFSObject item = updateItems.GetSFSObject(i);
				int itemid = item.GetInt("item_id");
				int num = item.GetInt("item_num");
				List<UserBag> lsUserBag = GlobalData.userBagList;
				for (int j1 = 0; j1 < lsUserBag.Count; j1++) 
				{
					if(lsUserBag[j1].item_id == itemid)
					{
						Debug.Log("userBagList数量: " + lsUserBag[j1].num);
						lsUserBag[j1].num += num;
					}
				}
			}
			for (int i = 0; i < insertItems.Size(); i++) 
			{
				ISFSObject item = insertItems.GetSFSObject(i);
				UserBag tempUserBag = new UserBag(item);
				GlobalData.userBagList.Add(tempUserBag);
			}
			
			resultPage.SetActive(true);
			//结果展示
			int totalResultSilveer = GlobalData.userInfo.silver_count;
			for (int i = 0; i < silver.Length ; i++) 
			{
				resultSilver[i].text = silver[i].ToString();
				totalResultSilveer += silver[i];
			}
			
			GlobalData.userInfo.silver_count = totalResultSilveer;
			
			// Reward views are indexed directly by the response's item_id positions; an id of 0
			// hides the view.
			for(int i = 0; i < itemId.Length; i++){
				//显示画面
				if(itemId[i] != 0){
					resultItems[i].UpdateItemObj(itemId[i],itemNum[i]);
				}
				else{
					resultItems[i].UpdateItemObj();
				}
			}
			
		}
	}
	void OnCloseResultPageAction(GameObject sender){
		resultPage.SetActive(false);
	}
	private void SetResolveBtnShow(bool isShow)
	{
		// The disabled and enabled start buttons are always shown opposite each other.
		disBeginResolve.SetActive(!isShow);
		normalBeginResolve.SetActive(isShow);
	}
}
