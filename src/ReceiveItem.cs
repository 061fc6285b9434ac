/*
 * Shows a reward card for a hero, a bag item, a piece of equipment or a pair of them, and plays a
 * reveal animation when the card is closed. The first Initialize overload turns bag items of
 * property type 17 into a hero (type 7) and of types 18 or 19 into equipment (type 8), then
 * forwards everything to the second overload. The second overload fills two copies of the same
 * content, the static "card_item" tree and the hidden animated "effect" tree, and records the type
 * in cur_type. OnClose later reads cur_type to choose which effect child to show and which
 * animator state to play, and it blocks input through SmallUI's cannotClick object.
 */
using UnityEngine;

public class ReceiveItem : BaseUI
{
	public GameObject mItem;
	public UIPanel mPanel;
	public BoxCollider mBoxCollider;
	/// <summary>
	/// Callback run by OnClose with the sender; it keeps the last non-null delegate passed to
	/// Initialize.
	/// </summary>
	UIEventListener.VoidDelegate mDel;

	/// <summary>
	/// Content type from the last Initialize, read by OnClose, so Initialize must run first. For a
	/// value outside 0 to 8, OnClose shows the effect tree but leaves its children as they were and
	/// plays no animation.
	/// </summary>
	int cur_type;

    /// <summary>
    /// Only type 1 reads ub.item, so ub must be non-null there. Example: an item with property_type
    /// 18 and effect 42 becomes GetUserEquipment(42, 42, ub.num) and is shown as type 8.
    /// </summary>
    public void Initialize(int id, int type, UserBag ub, UIEventListener.VoidDelegate Del)
	{
		if (type == 1) {
			Item item = ub.item;
			Debug.Log("【物品名字】" + item.name);
			int effect = item.effect;

			if (item.property_type == 17) {			
				UserHero uh = EnBattleReward.GetUserHero(effect, effect, ub.num);
				Initialize(id, 7, Del, -1, 0, 0, uh, null, ub);

			} else if (item.property_type == 18 || item.property_type == 19) {
				UserEquipment ue = EnBattleReward.GetUserEquipment(effect, effect, ub.num);
				Initialize(id, 8, Del, -1, 0, 0, ue, null, ub);
                
			} else {
				Initialize(id, type, Del, -1, 0, 0, null, null, ub);
			}
			
		} else {
			Initialize(id, type, Del, -1, 0, 0, null, null, ub);
		}
	}
	
	/// <summary>
	/// Depth -1 keeps the current panel depth and collider. be_1 and be_2 are cast to UserHero or
	/// UserEquipment without checks, so passing the wrong entity kind throws InvalidCastException.
	/// Types 3 to 8 read ub.num, so ub must be non-null for them.
	/// </summary>
	public void Initialize(int id, int type = 0, UIEventListener.VoidDelegate Del = null,
                           int Depth = -1, float x = 0, float y = 0, 
	                       BaseEntity be_1 = null, BaseEntity be_2 = null, UserBag ub = null)
	{
		if(Depth != -1)
		{
			mPanel.depth = Depth;
			mBoxCollider.center = new Vector3(mBoxCollider.center.x, mBoxCollider.center.y, Depth);
		}
		// A null Del keeps the earlier callback, so a reused view still invokes it.
		if (Del != null)
		{
			mDel = Del;
		}
		
		// Only x and y change; the item's own z stays.
		mItem.transform.localPosition = new Vector3(x, y, mItem.transform.localPosition.z);
		
		Transform CardItem = mItem.transform.Find("card_item");
		// Hides every child of card_item, clearing any layout left from an earlier call. The
		// combined "Hero+Chip" and "Equip+Chip" layouts are turned back on explicitly in their
		// branches below.
		foreach (Transform t in mItem.transform.Find("card_item")) {
			t.gameObject.SetActive(false);
		}
		CardItem.gameObject.SetActive(true);

        //不能播放卡牌动画时的背景
        mItem.transform.Find("bg").gameObject.SetActive(true);
		
		// The effect tree gets the same data as the card but stays hidden until OnClose shows it.
		Transform effect = mItem.transform.Find("effect");
		effect.gameObject.SetActive(false);
		
		cur_type = type;

		if(type == 0)
		{
			UpdateHeroItems(CardItem.Find("Hero"), Helper.GetUserHeroById(id, GlobalData.UserHeroList), false);
			UpdateHeroItems(effect.Find("Hero"), Helper.GetUserHeroById(id, GlobalData.UserHeroList), false);
		}
		else if( type == 1)
		{
			// Prefers the user's bag entry with this id and falls back to the passed ub when the
			// lookup returns null.
			UserBag uBag = Helper.GetUserBagById(id);
			if(uBag == null){
				uBag = ub;
			}
			UpdateBagItem(CardItem.Find("Item"), uBag, false);
			UpdateBagItem(effect.Find("Item"), uBag, false);
			
		}
		else if(type == 2)
		{
					
			UpdateEquipItems(CardItem.Find("Equip"), Helper.GetUserEquipmentById(id));
			UpdateEquipItems(effect.Find("Equip"), Helper.GetUserEquipmentById(id));
			
		}
		else if(type == 3)
		{
			// Types 3 and 4 show two heroes side by side. Type 3 pairs the owned hero looked up by
			// id (left) with be_1 (right); type 4 pairs be_1 with be_2. Each entity-based slot
			// also gets ub.num.
			CardItem.Find("Hero+Chip").gameObject.SetActive(true);
			effect.Find("Hero+Chip").gameObject.SetActive(true);
			
			UpdateHeroItems(CardItem.Find("Hero+Chip/left"), Helper.GetUserHeroById(id, GlobalData.UserHeroList), false);	
			UpdateHeroItems(CardItem.Find("Hero+Chip/right"), (UserHero)be_1, false, false, true, ub.num);	
			
			UpdateHeroItems(effect.Find("Hero+Chip/left"), Helper.GetUserHeroById(id, GlobalData.UserHeroList), false);	
			UpdateHeroItems(effect.Find("Hero+Chip/right"), (UserHero)be_1, false, false, true, ub.num);
		}
		else if(type == 4)
		{
			CardItem.Find("Hero+Chip").gameObject.SetActive(true);
			effect.Find("Hero+Chip").gameObject.SetActive(true);
			
			UpdateHeroItems(CardItem.Find("Hero+Chip/left"), (UserHero)be_1, false, false, true, ub.num);
			UpdateHeroItems(CardItem.Find("Hero+Chip/right"), (UserHero)be_2, false, false, true, ub.num);
			
			UpdateHeroItems(effect.Find("Hero+Chip/left"), (UserHero)be_1, false, false, true, ub.num);
			UpdateHeroItems(effect.Find("Hero+Chip/right"), (UserHero)be_2, false, false, true, ub.num);
			
		}
		else if(type == 5)
		{
			// Same pattern as types 3 and 4, but for equipment: the id lookup plus be_1 for type
			// 5, and be_1 plus be_2 for type 6.
			CardItem.Find("Equip+Chip").gameObject.SetActive(true);
			effect.Find("Equip+Chip").gameObject.SetActive(true);
			
			UpdateEquipItems(CardItem.Find("Equip+Chip/left"), Helper.GetUserEquipmentById(id));	
			UpdateEquipItems(CardItem.Find("Equip+Chip/right"), (UserEquipment)be_1, false, true, ub.num);	
			
			UpdateEquipItems(effect.Find("Equip+Chip/left"), Helper.GetUserEquipmentById(id));	
			UpdateEquipItems(effect.Find("Equip+Chip/right"), (UserEquipment)be_1, false, true, ub.num);
		}
		else if(type == 6)
		{
			CardItem.Find("Equip+Chip").gameObject.SetActive(true);
			effect.Find("Equip+Chip").gameObject.SetActive(true);
			
			UpdateEquipItems(CardItem.Find("Equip+Chip/left"), (UserEquipment)be_1, false, true, ub.num);	
			UpdateEquipItems(CardItem.Find("Equip+Chip/right"), (UserEquipment)be_2, false, true, ub.num);	
			
			UpdateEquipItems(effect.Find("Equip+Chip/left"), (UserEquipment)be_1, false, true, ub.num);	
			UpdateEquipItems(effect.Find("Equip+Chip/right"), (UserEquipment)be_2, false, true, ub.num);
		}
        else if (type == 7)
        {
            // Types 7 and 8 come from the first overload and also pass the bag item's name, or an
            // empty string when ub.item is null.
            string name = ub.item != null ? ub.item.name : string.Empty;
            UpdateHeroItems(CardItem.Find("Hero"), (UserHero)be_1, false, false, true, ub.num, name);
            UpdateHeroItems(effect.Find("Hero"), (UserHero)be_1, false, false, true, ub.num, name);
        }
        else if (type == 8)
        {
            string name = ub.item != null ? ub.item.name : string.Empty;
            UpdateEquipItems(CardItem.Find("Equip"), (UserEquipment)be_1, false, true, ub.num, name);
            UpdateEquipItems(effect.Find("Equip"), (UserEquipment)be_1, false, true, ub.num, name);
        }

		Debug.Log("【Id:】" + id);
		Debug.Log("【Type:】" + type);
		// The base initialization runs only after all content is filled in.
		base.Initialize();
	}
	
	/// <summary>
	/// Invokes mDel first, then swaps the static card for the effect tree. It turns on
	/// SmallUI.Instance.cannotClick so input stays blocked during the animation;
	/// ReceiveItemAnimCallBack turns it off when the animation finishes.
	/// </summary>
	public void OnClose(GameObject sender)
	{
		if (mDel != null)
		{
			mDel(sender);
		}
		
		mItem.transform.Find("card_item").gameObject.SetActive(false); // 点击播放动画之后，隐藏卡牌的默认动画
		mItem.transform.Find("bg").gameObject.SetActive(false);
		Transform effect = mItem.transform.Find("effect");
		effect.gameObject.SetActive(true); // 点击播放动画之后，显示播放卡牌的动画
		
		SmallUI.Instance.cannotClick.SetActive(true);
		
		Animator an = effect.GetComponent<Animator>();
		// Each branch shows exactly one of the five effect children, resets it to scale 1, and
		// cross-fades instantly (duration 0) to its state: gongxi2 for heroes (0, 7), gongxi3 for
		// items (1), gongxi for equipment (2, 8).
		if(cur_type == 0 || cur_type == 7)
		{
			effect.Find("Hero").gameObject.SetActive(true);
			effect.Find("Item").gameObject.SetActive(false);
			effect.Find("Equip").gameObject.SetActive(false);
			effect.Find("Equip+Chip").gameObject.SetActive(false);
			effect.Find("Hero+Chip").gameObject.SetActive(false);
			
			effect.Find("Hero").localPosition = Vector3.zero;
			effect.Find("Hero").localScale = Vector3.one;
			
			an.CrossFade("gongxi2", 0f);
		}
		else if(cur_type == 1)
		{
			effect.Find("Hero").gameObject.SetActive(false);
			effect.Find("Item").gameObject.SetActive(true);
			effect.Find("Equip").gameObject.SetActive(false);
			effect.Find("Equip+Chip").gameObject.SetActive(false);
			effect.Find("Hero+Chip").gameObject.SetActive(false);
			
			effect.Find("Item").localPosition = Vector3.zero;
			effect.Find("Item").localScale = Vector3.one;
			
			an.CrossFade("gongxi3", 0f);
		}
		else if(cur_type == 2 || cur_type == 8)
		{
			effect.Find("Hero").gameObject.SetActive(false);
			effect.Find("Item").gameObject.SetActive(false);
			effect.Find("Equip").gameObject.SetActive(true);
			effect.Find("Equip+Chip").gameObject.SetActive(false);
			effect.Find("Hero+Chip").gameObject.SetActive(false);
			
			effect.Find("Equip").localPosition = Vector3.zero;
			effect.Find("Equip").localScale = Vector3.one;
			
			an.CrossFade("gongxi", 0f);
		}
		else if(cur_type == 3 || cur_type == 4)
		{
			effect.Find("Hero").gameObject.SetActive(false);
			effect.Find("Item").gameObject.SetActive(false);
			effect.Find("Equip").gameObject.SetActive(false);
			effect.Find("Equip+Chip").gameObject.SetActive(false);
			effect.Find("Hero+Chip").gameObject.SetActive(true);
			
			// The paired layouts are placed at (105, 0, -4) instead of the origin; they play
			// gongxi5 for heroes and gongxi4 for equipment.
			effect.Find("Hero+Chip").localPosition = new Vector3(105, 0, -4);
			effect.Find("Hero+Chip").localScale = Vector3.one;
			
			an.CrossFade("gongxi5", 0f);
		}
		else if(cur_type == 5 || cur_type == 6)
		{
			effect.Find("Hero").gameObject.SetActive(false);
			effect.Find("Item").gameObject.SetActive(false);
			effect.Find("Equip").gameObject.SetActive(false);
			effect.Find("Equip+Chip").gameObject.SetActive(true);
			effect.Find("Hero+Chip").gameObject.SetActive(false);
			
			effect.Find("Equip+Chip").localPosition = new Vector3(105, 0, -4);
			effect.Find("Equip+Chip").localScale = Vector3.one;
			
			an.CrossFade("gongxi4", 0f);
		}
	}
}
