/*
 * Lists the player's bag items in rows of four inside a recycling wrap content and tracks one
 * selected item. Depending on HeroBagUI.pageType, the use button either sends a use-item request
 * or hands the item to the attribute-change page. Initialize sets the button label, rebuilds
 * bagList through GetDataSource and calls Display, which regenerates rows with OnInitializeItem
 * filling each one. The selection pair lastSelectedBag and lastSelectedItem is shared by
 * OnInitializeItem, Display, OnSelectAction and DisplaySelectedItemInfo. HandleUseItem writes the
 * server reply into GlobalData, opens receive popups, then refreshes hbu and this page while
 * keeping the selection.
 */
using System.Collections.Generic;
using UnityEngine;

using Sfs2X.Entities.Data;

public class HeroBagItemTabPage : BaseUI,IDisplayDataUI<UserBag> {
	
	/// <summary>
	/// Display checks slots 1 to maxInstanceCount+1 in each row, which is four slots and matches
	/// the four items per row used by RowCount.
	/// </summary>
	private const int maxInstanceCount = 3;

	public GameObject item_row_prefab;
	public Transform itemParent;
	/// <summary>
	/// Supplies TargetItem and TargetHero in attribute-change mode, and is re-initialized after a
	/// successful use.
	/// </summary>
	public HeroBagUI hbu;//源引用
	/// <summary>
	/// Made active only when Display reports that some content is showing.
	/// </summary>
	public GameObject bottomPage;//宝物信息
	

	/// <summary>
	/// Filled by GetDataSource inside Initialize and null before that, in which case RowCount is 0.
	/// </summary>
	private List<UserBag> bagList;

	/// <summary>
	/// Kept as a reference to the global UserBag object, so OnInitializeItem and Display can match
	/// it by reference equality.
	/// </summary>
	private UserBag lastSelectedBag;
	private Transform lastSelectedItem;

	public int RowCount{
		get{ 
			int rowCount = 0;
			if( bagList != null )
			{
				// Four items per row rounded up; for example, 9 items gives ceil(2.25) = 3 rows.
				rowCount = Mathf.CeilToInt(bagList.Count * 1.0f / 4);
			}  
			return rowCount;
		}
	}
	protected override void OnEnable(){
		base.OnEnable ();
		// buttons[0] opens the shop and buttons[1] uses or applies the selected item.
		UIEventListener.Get (buttons [0]).onClick += OnGoToShopAction;
		UIEventListener.Get (buttons [1]).onClick += OnUseItemAction;
	}

	protected override void OnDisable(){
		base.OnDisable ();
		// Hides every row, so a stale list does not show when the page is enabled again.
		ClearBag ();
	}
	protected override void UnRegisterEvent ()
	{
		base.UnRegisterEvent ();
		// Clears the click handler on every slot of every row, then detaches the wrap callback so
		// rows are no longer filled.
		foreach (Transform item1 in itemParent) {
			foreach (Transform item in item1) {
				{
					UIEventListener.Get (item.gameObject).onClick = null;
				}
			}
		}
		itemParent.GetComponent<UIResetWrapContent> ().onInitializeItem = null;
	}


	void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		// Maps a row to a slice of bagList, counted from the end of the row range. With 10 items,
		// RowCount is 3: realIndex 3 gives items 0 to 3, and realIndex 1 gives from 8 to 11, which
		// is clamped to 9.
		int fromIndex = (RowCount - realIndex) * 4;//真正的下标
		int toIndex = (RowCount - realIndex) * 4 + 3;	//最大下标
		int max = bagList.Count-1;//当前最大下标
		toIndex = toIndex > max ? max : toIndex;
		// All slots are hidden first, so a short last row or skipped items leave no stale content
		// behind.
		foreach (Transform transFormchild in go.transform) {
			transFormchild.gameObject.SetActive (false);
		} 
		int index = 0;
	
		// index runs 1 to 4 and picks the child slots named "1" to "4".
		for (int realIndexInList = fromIndex; realIndexInList <= toIndex; realIndexInList++) {
			index++;
			UserBag item = bagList [realIndexInList];
			Transform tf = go.transform.Find (index.ToString ());
			// Items with zero count and hero shards are skipped. Their slot stays hidden with no
			// handler, but index still advances, which leaves a gap in the row.
			if(item.num > 0 && item.item.property_type !=(int)BagItemCate.Heroshard){//如果为0个，不能显示
				// Reference comparison works because bagList holds the same objects as
				// GlobalData.userBagList.
				bool isSameBagItem = lastSelectedBag != null && lastSelectedBag == item;//锁定是否选中
				UpdateBagItem (tf, item, isSameBagItem);
				if (isSameBagItem ) {
					lastSelectedItem = tf;
				}
				// Resetting to null before += stops handlers from stacking when a recycled row is
				// filled again.
				UIEventListener.Get (tf.gameObject).onClick = null;
				UIEventListener.Get (tf.gameObject).onClick += OnSelectAction;
			}
		}
	}

	/// <summary>
	/// Passing false keeps the current selection; HandleUseItem does this so a partly used item
	/// stays highlighted.
	/// </summary>
	public void Initialize(bool isResetSelection = true){
		UISprite sLabel = buttons [1].transform.Find ("Label").GetComponent<UISprite> ();
		
		sLabel.spriteName = "bag_word_shiyong";

		// In attribute-change mode the label reads add when hbu has no TargetItem, and replace
		// otherwise.
		if (HeroBagUI.pageType == HeroBagUI.PageType.AddAttributeChangeItem)
		{
			if (hbu.TargetItem == null)//如果为空，显示为添加
				sLabel.spriteName = "bag_word_tianjia";
			else//否则，为替换
				sLabel.spriteName = "bag_word_tihuan";
		}
		if (isResetSelection) {
			lastSelectedBag = null;
			lastSelectedItem = null;
		}
		// Detached before Display so the old callback does not run while rows are regenerated.
		itemParent.GetComponent<UIResetWrapContent> ().onInitializeItem = null;
		bagList = GetDataSource ();
		Display (true);
	}

	#region 跳转到商店
	void OnGoToShopAction(GameObject sender)
	{
		ShopScene shopScene = (ShopScene)OpenFunctionPage (Tags.shop);
		shopScene.Initialize (true, 0);
	}

	/// <summary>
	/// Matches the confirm-callback signature of the tip box that GetDataSource shows when the list
	/// is empty.
	/// </summary>
	void GoToShop(ISFSObject dt)
	{
		OnGoToShopAction (null);
	}

	void OnUseItemAction(GameObject sender)
	{
		// In normal mode a request goes out only when Helper.isfull() is false and an item is
		// selected. With no selection, a toast is shown instead.
		if (HeroBagUI.pageType != HeroBagUI.PageType.AddAttributeChangeItem) {
			if(!Helper.isfull())
			{
				if (lastSelectedBag!=null) {
					Item item = lastSelectedBag.item;

					ISFSObject dt = Sfs2X.Entities.Data.SFSObject.NewInstance ();
					dt.PutInt ("item_id", item.id);
					// The reply is handled by HandleUseItem.
					NetworkManager.Instance.SendRequest (dt, Comands.useItem,true, HandleUseItem);
				} else {
					UIToast.Create (Helper.GetLocalizationValue ("hero_bag_11"));
				}
			}
		} else {//if属性调整台
			// In attribute-change mode no request is sent: this page closes and the previous
			// SmeltHeroPage receives the selected item and hbu.TargetHero.
			if (lastSelectedBag != null) {
				Item item = lastSelectedBag.item;
				BaseUI.CloseCurrentPage (true, true);
				SmeltHeroPage pageUI = (SmeltHeroPage)OpenPreviousPage ();
				pageUI.OnOpen3 (null);
				pageUI.attributeChagePage.Initialize (hbu.TargetHero, item, true);
			} else {
				UIToast.Create (Helper.GetLocalizationValue ("hero_bag_11"));
			}
		}
	}

	void HandleUseItem(ISFSObject dt)
	{
		// Each listed sync_error only shows a toast; any other value is treated as success. The
		// no-item case also sets the local count to zero, but does not refresh.
		int sync_error = dt.GetInt ("sync_error");
		if (sync_error == (int)HttpCode.HTTP_ERROR_CODE_HAVE_NO_ITEM) {
			lastSelectedBag.num = 0;
			UIToast.Create (Helper.GetLocalizationValue ("Tip_box_message_45"));
		} else if (sync_error == (int)HttpCode.HTTP_ERROR_CODE_NOT_ENOUGH_WOOD) {
			UIToast.Create (Helper.GetLocalizationValue ("Tip_box_message_42"));
		} else if (sync_error == (int)HttpCode.HTTP_ERROR_CODE_NOT_ENOUGH_ORE) {
			UIToast.Create (Helper.GetLocalizationValue ("Tip_box_message_41"));
		} else if(sync_error==(int)HttpCode.HTTP_ERROR_CODE_HERO_FULL){
			UIToast.Create (Helper.GetLocalizationValue ("mission_page_11"));
		}else if(sync_error == (int)HttpCode.HTTP_ERROR_THIS_ITEM_CANNOT_DIRECT_USED){
			UIToast.Create(Helper.GetLocalizationValue("item_cannot_direct_use"));
		}else{
			// The local count drops by one before the results are read; if it reaches zero, the
			// selection is cleared further down.
			lastSelectedBag.num--;

			int itemId = dt.GetInt ("item_id");
			Item item = (Item)GlobalData.ItemList [itemId.ToString ()];

			// Each resource key overwrites the total in GlobalData with the server value instead
			// of adding to it.
			if (dt.ContainsKey ("wheat_count")) {
				int wheatCount = dt.GetInt ("wheat_count");

				if (item.property_type == (int)BagItemCate.WoodAndstone)
					UIToast.Create (Helper.GetLocalizationValue ("hero_bag_9"));
				else
					UIToast.Create (string.Format (Helper.GetLocalizationValue ("hero_bag_3"), item.effect));
				GlobalData.userInfo.wheat_count = wheatCount;
			}
			if (dt.ContainsKey ("gold_count")) {
				int goldCount = dt.GetInt ("gold_count");
				UIToast.Create (string.Format (Helper.GetLocalizationValue ("hero_bag_4"), item.effect));
				GlobalData.userInfo.gold_count = goldCount;
			}
			if (dt.ContainsKey ("silver_count")) {
				int silverCount = dt.GetInt ("silver_count");
				UIToast.Create (string.Format (Helper.GetLocalizationValue ("hero_bag_1"), item.effect));
				GlobalData.userInfo.silver_count = silverCount;
			}
			if (dt.ContainsKey ("shiqi_count")) {
				int shiqi = dt.GetInt ("shiqi_count");
				if(item.property_type == (int)BagItemCate.Stonestuff)
					UIToast.Create (Helper.GetLocalizationValue ("hero_bag_10"));
				else
					UIToast.Create (string.Format (Helper.GetLocalizationValue ("hero_bag_5"), item.effect));
				GlobalData.userInfo.shiqi_count = shiqi;
			}
			//- 武将
			if (dt.ContainsKey ("newhero")) {
				ISFSObject hero = dt.GetSFSObject ("newhero");
				UserHero uh = new UserHero (hero);
				GlobalData.UserHeroList.Add (uh);
				if (dt.ContainsKey ("extraf")) {
					ISFSObject extraF = dt.GetSFSObject ("extraf");
					UserBag ub = new UserBag (extraF);

					int oldNum = 0;
					// Merge pattern used throughout: update the existing entry in place with
					// CopyFrom, or add the new one, and remember the old count for the delta.
					UserBag bb = Helper.GetUserBagById (ub.id);
					if (bb != null) {
						oldNum = bb.num;
						bb.CopyFrom (ub);
					} else {
						GlobalData.userBagList.Add (ub);
					}

					UserHero userHero = GetUserHeroFromUserBag(ub);
					ReceiveItem ri = (ReceiveItem)OpenPage (Tags.receiveItemUI, false);
					ri.gameObject.SetActive (true);

					UserBag newUb = new UserBag ();
					newUb.num = ub.num - oldNum;
					ri.Initialize (uh.id, (int)ReceiveType.ToOtherHero, null, -1, 0, 0, userHero,null,newUb);
				} else {
					ReceiveItem ri = (ReceiveItem)OpenPage (Tags.receiveItemUI, false);
					ri.gameObject.SetActive (true);
					ri.Initialize (uh.id, (int)ReceiveType.ToBagHero);
				}
			}
			// A hero-shard bag entry is merged the same way; its display hero is built from the
			// item's effect through GetUserHeroFromUserBag.
			if(dt.ContainsKey ("newhs")){//魂
				ISFSObject uhs = dt.GetSFSObject ("newhs");
				UserBag ub = new UserBag (uhs);
				UserBag bb = Helper.GetUserBagById (ub.id);
				int oldNum = 0;
				if (bb == null) {
					GlobalData.userBagList.Add (ub);
				} else {
					oldNum = bb.num;
					bb.CopyFrom (ub);
				}
				UserHero userHero = GetUserHeroFromUserBag(ub);
				//"newhero"or "newequip" or "newhs"也可能会加起来
				if (dt.ContainsKey ("extraf")) {
					ISFSObject extraF = dt.GetSFSObject ("extraf");
					UserBag ub1 = new UserBag (extraF);
					UserBag bb1 = Helper.GetUserBagById (ub1.id);
					int oldNum1 = 0;
					if (bb1 != null) {
						oldNum1 = bb1.num;
						bb1.CopyFrom (ub1);
					} else {
						GlobalData.userBagList.Add (ub1);
					}


					UserHero userHero11 = GetUserHeroFromUserBag(ub1);
					ReceiveItem ri = (ReceiveItem)OpenPage (Tags.receiveItemUI, false);
					ri.gameObject.SetActive (true);

					UserBag newUb = new UserBag ();
					newUb.num = ub1.num - oldNum1;
					ri.Initialize (0, (int)ReceiveType.ToOtherHeroShard, null, -1, 0, 0, userHero,userHero11,newUb);
				} else {
					ReceiveItem ri = (ReceiveItem)OpenPage (Tags.receiveItemUI, false);
					ri.gameObject.SetActive (true);

					UserBag newUb = new UserBag ();
					newUb.num = ub.num - oldNum;
					ri.Initialize (ub.id, (int)ReceiveType.ToBagHeroShard, null, -1, 0, 0, userHero,null,newUb);
				}
			}
			// Overwrites the stored use count with the server value.
			if (dt.ContainsKey ("usejncount")) {
				int usejncount = dt.GetInt ("usejncount");
				GlobalData.userInfo.use_herojinnag_count = usejncount;
			}
			///装备
			if (dt.ContainsKey ("newequip")) {
				ISFSObject he = dt.GetSFSObject ("newequip");
				UserEquipment ue = new UserEquipment (he);
				GlobalData.userEquipmentList.Add (ue);
				if (dt.ContainsKey ("extraf")) {
					ISFSObject extraF = dt.GetSFSObject ("extraf");
					UserBag ub1 = new UserBag (extraF);
					UserBag bb1 = Helper.GetUserBagById (ub1.id);
					int oldNum1 = 0;
					if (bb1 != null) {
						oldNum1 = bb1.num;
						bb1.CopyFrom (ub1);
					} else {
						GlobalData.userBagList.Add (ub1);
					}
				
					UserEquipment userEquipment = GetUserEquipmentFromUserBag(ub1);
					ReceiveItem ri2 = (ReceiveItem)OpenPage (Tags.receiveItemUI, false);
					ri2.gameObject.SetActive (true);

					UserBag newUb = new UserBag ();
					newUb.num = ub1.num - oldNum1;
					ri2.Initialize (ue.id, (int)ReceiveType.ToOtherEquip, null, -1, 0, 0, userEquipment,null, newUb);
				} else {
					ReceiveItem ri1 = (ReceiveItem)OpenPage (Tags.receiveItemUI, false);
					ri1.gameObject.SetActive (true);
					ri1.Initialize (ue.id, (int)ReceiveType.ToBagEquipment);
				}
			}
			// Equipment-shard entries follow the same merge-and-delta path as hero shards.
			if(dt.ContainsKey ("newes")){//装备碎片
				ISFSObject ES = dt.GetSFSObject ("newes");
				UserBag ub = new UserBag (ES);
				UserBag bb = Helper.GetUserBagById (ub.id);
				int oldNum = 0;
				if (bb == null) {
					GlobalData.userBagList.Add (ub);
				} else {
					oldNum = bb.num;
					bb.CopyFrom(ub);
				}

				UserEquipment userEquipment = GetUserEquipmentFromUserBag(ub);

				if (dt.ContainsKey ("extraf")) {
					ISFSObject extraF = dt.GetSFSObject ("extraf");
					UserBag ub1 = new UserBag (extraF);
					UserBag bb1 = Helper.GetUserBagById (ub1.id);
					int oldNum1 = 0;
					if (bb1 != null) {
						oldNum1 = bb1.num;
						bb1.CopyFrom (ub1);
					} else {
						GlobalData.userBagList.Add (ub1);
			
					}

					UserEquipment userEquipment1 = GetUserEquipmentFromUserBag(ub1);

					ReceiveItem ri3 = (ReceiveItem)OpenPage (Tags.receiveItemUI, false);
					ri3.gameObject.SetActive (true);
					UserBag newUb = new UserBag ();
					newUb.num = ub1.num - oldNum1;
					ri3.Initialize (0, (int)ReceiveType.ToOtherEquipShard, null, -1, 0, 0, userEquipment,userEquipment1,newUb);
				} else {
					ReceiveItem ri2 = (ReceiveItem)OpenPage (Tags.receiveItemUI, false);
					ri2.gameObject.SetActive (true);
					UserBag newUb = new UserBag ();
					newUb.num = ub.num - oldNum;
					ri2.Initialize (ub.id, (int)ReceiveType.ToBagEquipmentShard, null,-1,0,0,userEquipment,null,newUb);
				}
			}
			// ub doubles as the popup payload. If the entry is new, ub itself sits in the list and
			// ub.num - 0 leaves it unchanged. Otherwise the old entry copies ub first, and then
			// ub.num becomes the delta, for example old 4 and new 6 gives 2.
			if(dt.ContainsKey("newfrag")){
				ISFSObject fragmentIsfs = dt.GetSFSObject ("newfrag");
				UserBag ub = new UserBag (fragmentIsfs);

				UserBag oldBag = Helper.GetUserBagById(ub.id);
				int oldNum = 0;
				if (oldBag == null) {
					oldBag = ub;
					GlobalData.userBagList.Add(ub);
				} else {
					oldNum = oldBag.num;
					oldBag.CopyFrom (ub);
				}
				ReceiveItem receive = (ReceiveItem)OpenPage (Tags.receiveItemUI, false);
				receive.gameObject.SetActive (true);
				ub.num = oldBag.num - oldNum;
				receive.Initialize (0,(int)ReceiveType.ToBagFragment,null, -1, 0, 0,null,null,ub);
			}

			((BaseUI)hbu).Initialize ();
			///刷新
			if (lastSelectedBag != null && lastSelectedBag.num == 0) {
				lastSelectedItem = null;
				lastSelectedBag = null;
			}
			Initialize (false);
		}
	}
	#endregion

	/// <summary>
	/// In attribute-change mode hbu.TargetHero must be set. Each five-element type keeps the four
	/// configured item ids other than its own, for example gold keeps fire, soil, water and wood.
	/// Item count is not checked here; OnInitializeItem hides empty items. Page types other than
	/// the two handled return an empty list.
	/// </summary>
	public List<UserBag> GetDataSource ()
	{
		List<UserBag> list = new List<UserBag>();
		if (HeroBagUI.pageType == HeroBagUI.PageType.AddAttributeChangeItem) {
			AttributeChangeConfig config = GlobalData.attributeChangeConfig;
			int goldId = config.require_item_2_id_1;
			int waterId = config.require_item_2_id_2;
			int woodId = config.require_item_2_id_3;
			int fireId = config.require_item_2_id_4;
			int soilId = config.require_item_2_id_5;
			UserHero userHero = hbu.TargetHero;

			foreach (UserBag ub in GlobalData.userBagList) {
				if(userHero.hero.five_element == (int)FiveElement.GOLD)
				{//金突破是  火  土  水  木
					if (ub.item_id == fireId || ub.item_id == soilId || ub.item_id == waterId || ub.item_id == woodId) {
						list.Add (ub);
					}
				}else if(userHero.hero.five_element == (int)FiveElement.WATER)
				{//水突破 木 火 土 金
					if (ub.item_id == goldId || ub.item_id == woodId || ub.item_id == fireId || ub.item_id == soilId) {
						list.Add (ub);
					} 
				}else if(userHero.hero.five_element == (int)FiveElement.WOOD)
				{
					if (ub.item_id == goldId || ub.item_id == waterId || ub.item_id == fireId || ub.item_id == soilId) {
						list.Add (ub);
					}
				}else if(userHero.hero.five_element == (int)FiveElement.FIRE){
					if (ub.item_id == goldId || ub.item_id == woodId || ub.item_id == waterId || ub.item_id == soilId) {
						list.Add (ub);
					}
				}else if(userHero.hero.five_element == (int)FiveElement.SOIL)
				{
					if (ub.item_id == goldId || ub.item_id == woodId || ub.item_id == fireId || ub.item_id == waterId) {
						list.Add (ub);
					}
				}
			}
			// With no matching items, a tip box offers a way to the shop through GoToShop.
			if (list.Count == 0) {
				ISFSObject sfsConfirm = SFSObject.NewInstance();
				sfsConfirm.PutUtfString("sure_btn_lbl_key", "go_to_shop");
				SmallUI.Instance.PopUpTipBox(Helper.GetLocalizationValue("Tip_box_title_2"), Helper.GetLocalizationValue("attri_change_hint_4"), sfsConfirm,GoToShop,null,1);
			}
		} else if ((HeroBagUI.pageType) == HeroBagUI.PageType.LookUpAndUseItem) {
			// Works on a copy so the removals do not touch GlobalData.userBagList. Removal is done
			// in a second pass to avoid changing the list while enumerating it.
			list = new List<UserBag> (GlobalData.userBagList.ToArray ());
			List<UserBag> extraList = new List<UserBag> ();
			foreach (UserBag ub in list) {
				if (ub.num <=0||ub.item.property_type == (int)BagItemCate.Heroshard 
					||ub.item.property_type == (int)BagItemCate.Biography100
					||ub.item.property_type == (int)BagItemCate.HeroWineguess
					||ub.item.property_type == (int)BagItemCate.Equipstone) {
					//去掉英雄魂
					extraList.Add (ub);
				} 
			}
			foreach (UserBag ub in extraList) {
				list.Remove (ub);
			}
		}
		return list;
	}

	//其他地方会刷新,多数为TRUE
	public void Display(bool isRefresh)
	{
		bool bottomActive = false;
		if (isRefresh) {
			bottomActive = UIResetWrapContent.ReGenerateContents (itemParent, item_row_prefab, bagList, maxInstanceCount, 
				RowCount,OnInitializeItem);
		} else {//刷新数量和更新状态,,寎看好物品合成时
			// bottomActive becomes true when any visible slot is found, so the bottom panel hides
			// when the rows are empty.
			for (int i = 1, iMaxCount = itemParent.childCount; i <= iMaxCount; i++) {
				Transform rowTransform = itemParent.GetChild (i - 1);
				if (rowTransform.gameObject.activeInHierarchy)
				{//如果有活动的
					for (int j = 1; j <= maxInstanceCount+1; j++) {
						Transform itemTransform = rowTransform.Find (j.ToString ());
						if(itemTransform.gameObject.activeInHierarchy)
						{
							bottomActive = true;
							UIButton uiButton = itemTransform.GetComponent<UIButton> ();
							int itemID = (int)uiButton.Data;

							UserBag ub = Helper.GetUserBagById(itemID);
							bool isSameBagItem = lastSelectedBag != null && lastSelectedBag == ub;
							UpdateBagItem (itemTransform, ub, isSameBagItem);
							if (isSameBagItem ) {
								lastSelectedItem = itemTransform;
							}
						}
					}
				}
			}
		}
		bottomPage.SetActive (bottomActive);
		DisplaySelectedItemInfo ();
	}

	/// <summary>
	/// Acts only when a different bag id is clicked; clicking the selected item again does nothing.
	/// It moves the halo from the old slot to the new one and fetches the global entry by id.
	/// </summary>
	public void OnSelectAction(GameObject sender)
	{
		UIButton selectedItem = sender.GetComponent<UIButton> ();
		int itemID = (int)selectedItem.Data;
		if (lastSelectedBag == null || lastSelectedBag.id != itemID) {
			GameObject hl;
			if (lastSelectedItem != null) {
				hl = lastSelectedItem.Find ("halo").gameObject;
				hl.SetActive (false);
				lastSelectedBag = null;
			}
			hl = sender.transform.Find ("halo").gameObject;
			hl.SetActive (true);
			lastSelectedItem = sender.transform;
			lastSelectedBag = Helper.GetUserBagById (itemID);
			DisplaySelectedItemInfo ();
		}
	}

	/// <summary>
	/// Resets the scroll view only when its object is active in the hierarchy.
	/// </summary>
	public void ResetPos()
	{
		if (itemParent.parent.gameObject.activeInHierarchy) {
			itemParent.parent.GetComponent<UIScrollView> ().ResetPosition ();
		}
	}


	/// <summary>
	/// The use button is hidden when nothing is selected. In lookup mode it is also hidden for
	/// certain item categories and for one system item; in other modes it is shown.
	/// </summary>
	public void DisplaySelectedItemInfo ()
	{
		if (lastSelectedBag == null) {
			buttons [1].SetActive (false);//使用按钮
			labels [0].text = string.Empty;
		} else {
			labels [0].text = lastSelectedBag.item.desc;
			if (HeroBagUI.pageType == HeroBagUI.PageType.LookUpAndUseItem) {
				if (lastSelectedBag.item.property_type == (int)BagItemCate.Wineguess   || lastSelectedBag.item.property_type == (int)BagItemCate.Heroshard  || lastSelectedBag.item.property_type == (int)BagItemCate.Equipskill || lastSelectedBag.item.property_type == (int)BagItemCate.Equipidentify|| lastSelectedBag.item_id == (int)SystemItems.Fighting_Itemsystem) {
					buttons [1].SetActive (false);
				} else {
					buttons [1].SetActive (true);
				}
			
			} else {
				buttons [1].SetActive (true);
			}
		}
	}
	/// <summary>
	/// Only deactivates rows and does not destroy them, so Display can reuse them.
	/// </summary>
	void ClearBag()
	{
		foreach (Transform row in itemParent) {
			row.gameObject.SetActive (false);
		}
	}
	/// <summary>
	/// Uses the item's effect as the key into csvTable to build a display-only UserHero, which is
	/// not added to GlobalData.
	/// </summary>
	private UserHero GetUserHeroFromUserBag(UserBag ub){
		Item item = (Item)GlobalData.ItemList [ub.item_id.ToString ()];
		CsvData data = (CsvData)GlobalData.csvTable[item.effect.ToString()];
		UserHero userHero = new UserHero {
			hero = data
		};
		return userHero;
	}
	/// <summary>
	/// Same as above, but looks the effect up in equipmentList and builds a display-only
	/// UserEquipment.
	/// </summary>
	private UserEquipment GetUserEquipmentFromUserBag(UserBag ub){
		Item item = (Item)GlobalData.ItemList [ub.item_id.ToString ()];
		Equipment data = (Equipment)GlobalData.equipmentList[item.effect.ToString()];
		UserEquipment userEquipment = new UserEquipment {
			equipment = data
		};
		return userEquipment;
	}
}
