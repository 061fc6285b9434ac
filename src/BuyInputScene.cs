/*
 * Quantity picker for buying one item. Initialize stores the item, its unit price and a close
 * callback, then fills the labels. The arrow buttons and the input field change mNum, and
 * UpdateNum writes it back to the field, shows quantity times price, and recolours the price when
 * it exceeds the matching gold or silver balance. OK re-validates the typed text and sends a
 * buy_item request. The shared purchase handler then finishes through ButEnd, which closes this
 * page, reopens the previous one and passes the item to the callback.
 */
using UnityEngine;
using System;
using Sfs2X.Entities.Data;
public class BuyInputScene : BaseUI {

    private Item mItem;

    public UIButton[] mBtnChangeNum;       
    public UIButton mBtnOK;
    public UIButton mBtnCancel;
    public UIButton mBtnClose;
    public UILabel mNumText;
    public UILabel mItemName;
    public UISprite mItemIcon;   
    public UISprite mIcon;
    public UILabel mPrice;    
    public Color mColor;
	public UIInput mInput;
	

    private SmallUI.VoidDelegate mDel;


    private int mNum;
    private int Price;
    protected override void Awake()
    {
        base.Awake();
        // Keeps the price label's own colour so UpdateNum can restore it after showing the
        // unaffordable colour.
        mColor = mPrice.color;
        EventDelegate.Add(mInput.onSubmit, OnSubmit);

		UIEventListener.Get(mBtnCancel.gameObject).onClick = OnClickBack;       
		UIEventListener.Get(mBtnOK.gameObject).onClick = OnBuy; 
        UIEventListener.Get(mBtnChangeNum[0].gameObject).onClick = OnClickLeft;
        UIEventListener.Get(mBtnChangeNum[1].gameObject).onClick = OnClickRight;
    }

    public void Initialize(Item Item,SmallUI.VoidDelegate del)
    {           
        Price = Item.Price;
        mNum = 1;
        mDel = del;
		mItem = Item;       
		Init();
    }

    void Init()
    {     
        mItemName.text = mItem.name;
        mItemIcon.spriteName = mItem.icon;
        mIcon.spriteName = mItem.IsGoldSell ? "money_hire_gold" : "money_hire_sliver";
		
        UpdateNum();
	}

    void OnBuy(GameObject obj)
    {
        //购买物品
        if (Helper.isfull(1))
        {
            return;
        }
        if (!OnValidation())
        {
            return;
        }
        ISFSObject dt = new SFSObject();
        dt.PutInt("item_id", mItem.id);
        dt.PutInt("num", mNum);
        // type is 0 when the item's gold field is zero, otherwise 1.
        dt.PutInt("type", mItem.gold == 0 ? 0 : 1);
        NetworkManager.Instance.SendRequest(dt, "buy_item", true, HandleBuyItem);
    }

    void OnGoToRechargeAction(ISFSObject dt)
    {
        BaseUI.CloseCurrentPage(false, Config.IsDestroy);

        Helper.OnGoToRechargeAction(null);
    }

    void HandleBuyItem(ISFSObject dt)
    {       
        // ButEnd is passed as the completion callback, and it closes the page through OnClickBack.
        Helper.HandleBuyItem(dt, mItem, mNum, ButEnd);       
    }

    public void ButEnd()
    {
        OnClickBack(null);
    }

    bool OnValidation()
    {
        bool isOk = false;
        String strNum = mInput.value;
        Debug.Log(strNum);
        int a;
        // The typed text, not the stepped value, decides the final quantity, so the field is
        // parsed again here before sending.
        if (Int32.TryParse(strNum, out a))
        {
        Debug.Log("num:"+a);
            if (a<1)
            {
                mNum = 1;
            }
            else if (mItem.buy_max_num!=0 && mItem.Buy_Min_Num + a > mItem.Buy_Max_Num)
            {
                // With Buy_Min_Num 3 and Buy_Max_Num 10, a typed 9 exceeds the cap (3 + 9 > 10)
                // and becomes 7. A difference of 0 or less falls back to 1.
                int n = mItem.Buy_Max_Num - mItem.Buy_Min_Num;
                mNum = n <= 0 ? 1 : n;
            }
            else
            {
                mNum = int.Parse(strNum);
            }            
            isOk = true;
            UpdateNum();
        }
        else
        {
            // Non-numeric text, including an empty field, aborts the purchase and shows a tip box.
            isOk = false;
            SmallUI.Instance.PopUpTipBox("Tip_box_title_6", "Tip_box_message_53");
        }


        return isOk;
    }

    void OnClickLeft(GameObject obj)
    {
        if (mNum <= 1) return;
        mNum--;
        UpdateNum();
    }

    void OnClickRight(GameObject obj)
    {
        // Stops incrementing once Buy_Min_Num plus the count reaches Buy_Max_Num. A buy_max_num of
        // 0 means no cap here.
        if (mItem.buy_max_num != 0 && mItem.Buy_Min_Num + mNum >= mItem.Buy_Max_Num)
        {
            return;
        }
        mNum++;
        UpdateNum();
    }

    void UpdateNum()
    {
        // An emptied field (mNum set to 0 by OnSubmit) clears the input and shows a price of 0
        // without the affordability check.
        if (mNum == 0)
        {
            mInput.value = string.Empty;
            mPrice.text = mNum + string.Empty;
            return;
        }
        mInput.value = mNum.ToString();
        int num = mNum * Price;
        mPrice.text = num.ToString();
        // The total is compared with gold or silver, depending on IsGoldSell.
        int userCurrency = GlobalData.userInfo.gold_count;
        if (!mItem.IsGoldSell)
        {
            userCurrency = GlobalData.userInfo.silver_count;
        }

        if (num > userCurrency)
        {
            mPrice.color = new Color(255, 0, 0);
        }
        else
        {
            mPrice.color = mColor;
        }                
    }

    public void OnChange()
    {
        OnSubmit();
    }
    
    void OnSubmit()
    {
        // Typed values are clamped to 1..max_diejia_num. Unparsable text leaves mNum unchanged,
        // and empty text sets it to 0, so OnValidation must parse again before buying.
        String str = mInput.value;
        if (str.Equals(string.Empty))
        {
            mNum = 0;
        }
        else
        {
            int a;
            if (Int32.TryParse(str, out a))
            {
                if (a < 1)
                {
                    mNum = 1;
                }
                else if (a >= mItem.max_diejia_num)
                {
                    mNum = mItem.max_diejia_num;
                }
                else
                {
                    mNum = int.Parse(str);
                }               
            }
        }
        UpdateNum();
    }
	
	protected void OnClickBack(GameObject sender)
	{
		// Closes this page before reopening the previous one, then hands the item to the caller's
		// delegate if one was given.
		BaseUI.CloseCurrentPage(true,Config.IsDestroy);
	    BaseUI.OpenPreviousPage(true);
        if (mDel != null)
        {
            mDel(mItem);
        }
	}
}
