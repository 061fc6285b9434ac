/*
 * Shows nine timed gifts in a grid; each unlocks at the server's open_time plus the gift's own
 * item_time and shows a countdown, a claim button or a gray claimed button. Initialize loads the
 * gift table, then UpdateList applies the server's received flags and builds each slot through
 * UpdateItem. Only after that does IsInit let Update run RefreshUI about once a second. Claiming
 * sends the slot's id, and CallReceive marks the gift received, redraws the slot and merges the
 * returned item into the shared bag list.
 */
using UnityEngine;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

public class KeepTimeGiftPage : MonoBehaviour {

	public GameObject uigrid;
	public ISFSObject mDt = null;
	public System.Collections.Generic.List<EnTimingGift> mEnTimingGiftList = null;
	public Transform closebutton;

	private EnTimingGift mdata;

	public class GiftData
	{
		public EnTimingGift data;
		public UILabel time;
		public bool IsTime;
	}
	/// <summary>
	/// One entry per grid slot, filled by UpdateItem at index i; RefreshUI reads all nine, so every
	/// slot must be set before IsInit turns true.
	/// </summary>
	public GiftData[] GiftDataList = new GiftData[9];
	protected float timer = 0.0f;
	protected float updatePeriod = 1.0f;
	bool IsInit = false;

	public void Initialize(ISFSObject dt) {
		// Kept false while UpdateList runs so Update cannot reach RefreshUI while GiftDataList is
		// still being filled.
		IsInit = false;
		gameObject.SetActive(true);
		// The gift table is loaded only on the first call; later calls just overwrite each gift's
		// isReceive from the new server data.
		if (null == mEnTimingGiftList) {
			mEnTimingGiftList = Helper.GetTimingGift ();
		}
		mDt = dt;
		UpdateList (dt);
		IsInit = true;
		closebutton = transform.Find ("button_back");
		UIEventListener.Get(closebutton.gameObject).onClick = OnClose;
	}

	void Update () {
		if (IsInit) {
			// timer collects frame time until it reaches updatePeriod (1 second), then resets to 0
			// and that frame refreshes instead of adding time.
			if (timer >= updatePeriod) {
				timer = 0;
				RefreshUI ();
			} else {
				timer += Time.deltaTime;
			}
		}
	}

	private void RefreshUI() {
		for (int i = 0; i < GiftDataList.Length; i++) {
			GiftData d = GiftDataList [i];
			// Remaining seconds = open_time + item_time - now, e.g. 1000 + 300 - 1250 = 50; once
			// this goes negative IsTime clears, and the next tick takes the else branch and shows
			// the claim or claimed button.
			if(d.IsTime )
			{
				int currenttime = Helper.GetCurrentTime();
				d.time.text= Helper.GetFormatTime(open_time+ d.data.item_time-currenttime);
				if(open_time+ d.data.item_time-currenttime< 0 )
				{
					d.IsTime = false;
				}
			}
			else
			{
				// Grid children are named 1 to 9, so slot i is child i+1.
				Transform t = uigrid.transform.Find (i+1+"/buttons");
				Transform button_gray = t.Find("button_gray");
				Transform buttontime = t.Find("time");
				UIButton button_nor = t.Find("button_nor").GetComponent<UIButton>();
				if (1 == d.data.isReceive) {
					buttontime.gameObject.SetActive(false);
					button_nor.gameObject.SetActive(false);
					button_gray.gameObject.SetActive(true);
				} else {
					buttontime.gameObject.SetActive(false);
					button_nor.gameObject.SetActive(true);
					button_gray.gameObject.SetActive(false);
				}
			}
		}
	}

	int open_time= 0 ;
	int mTime= 0;
	void UpdateList(ISFSObject dt) {
		ISFSObject giftobj = dt.GetSFSObject ("giftobj");
		open_time = giftobj.GetInt ("open_time");
		// Holds one received flag per gift, indexed like mEnTimingGiftList; the loop reads exactly
		// nine entries from both.
		int[] list = Helper.isgettiminggift(giftobj);
		Debug.Log ("mEnTimingGiftList[i]" + mEnTimingGiftList.Count);
		for (int i = 0; i < 9; i++) {
			Debug.Log ("list[i]" + list[i]);
			mEnTimingGiftList [i].isReceive = list [i];
			UpdateItem (mEnTimingGiftList [i], i);
		}
	}

	void UpdateItem(EnTimingGift data, int i) {
		Transform child = uigrid.transform.Find(i + 1 + "");
		// Ties the gift to its slot; OnClickReceive builds the request id from it and CallReceive
		// redraws that slot with it.
		data.index = i;
		Transform icon = child.transform.Find ("icon");
		Transform Nor = icon.transform.Find ("Nor");
		UILabel numb = Nor.transform.Find ("Item/numb").GetComponent<UILabel> ();
		numb.text = data.item_num + "";
		if (1 == data.item_num) {
			numb.gameObject.SetActive (false);
		} else {
			numb.gameObject.SetActive (true);
		}
		VictoryNew.UpdateItemInfo(Nor, data.item, data.item_type);

		Debug.Log (i + ",,,,item_3");
		Transform Gray = icon.transform.Find ("Gray");
		Debug.Log (i+",,,,item_3" + Gray.name);
		VictoryNew.UpdateItemInfo( Gray, data.item, data.item_type);

		Transform buttons = child.transform.Find ("buttons");
		Transform button_gray = buttons.transform.Find ("button_gray");
		Transform buttontime = buttons.transform.Find ("time");
		UILabel timee = buttontime.transform.Find ("time").GetComponent<UILabel> ();
		UIButton button_nor = buttons.transform.Find ("button_nor").GetComponent<UIButton>();
		// The gift rides on the button so the shared click handler knows which one was pressed.
		button_nor.Data = data;
		UIEventListener.Get (button_nor.gameObject).onClick = OnClickReceive;

		GiftDataList[i] = new GiftData();
		GiftDataList[i].data = data;
		GiftDataList[i].time = timee;
		int currenttime = Helper.GetCurrentTime();
		Debug.Log ("data.isReceive " + data.isReceive);
		// Received shows gray; an unlock time already passed shows the claim button; otherwise the
		// countdown is shown with IsTime set, and RefreshUI writes its text on its next tick.
		if (1 == data.isReceive) {
			GiftDataList[i].IsTime = false;
			buttontime.gameObject.SetActive (false);
			button_nor.gameObject.SetActive (false);
			button_gray.gameObject.SetActive (true);
		} else if (open_time + data.item_time < currenttime) {
			GiftDataList[i].IsTime = false;
			buttontime.gameObject.SetActive (false);
			button_nor.gameObject.SetActive (true);
			button_gray.gameObject.SetActive (false);
		}  else {
			string s =Helper.GetFormatTime(open_time+ data.item_time-currenttime);
			GiftDataList[i].IsTime = true;
			buttontime.gameObject.SetActive (true);
			button_nor.gameObject.SetActive (false);
			button_gray.gameObject.SetActive (false);
		}

	}

	void OnClickReceive(GameObject obj) {
		UIButton info = obj.GetComponent<UIButton> ();
		EnTimingGift data;
		data = (EnTimingGift)info.Data;
		// Only the latest clicked gift is remembered for CallReceive.
		mdata = data;
		ISFSObject dt = SFSObject.NewInstance ();
		// Server ids are 1-based: slot 0 is sent as 1.
		dt.PutInt ("id", data.index + 1);
		NetworkManager.Instance.SendRequest (dt, Comands.gettiminggift, true, CallReceive);
	}

	void CallReceive(ISFSObject dt) {
		int error = dt.GetInt ("sync_error");
		// Any nonzero sync_error leaves the page and the bag unchanged.
		if (error == 0) {
			mdata.isReceive = 1;
			GiftDataList [mdata.index].IsTime = false;
			// UpdateItem builds a new GiftData for the slot, and because isReceive is now 1 it
			// shows the gray button.
			UpdateItem (mdata, mdata.index);
			ISFSObject itemobj = dt.GetSFSObject ("itemobj");
			UserBag n = new UserBag (itemobj);
			
			// 更新本地
			int deltaV = 0;
			UserBag m = null;
			// If the bag already holds this id, its entry takes the new state and the gain is the
			// difference (5 held, 8 returned gives 3); otherwise the item is added and the gain is
			// its whole count.
			foreach (UserBag d in GlobalData.userBagList) {
				if (d.id == n.id) {
					deltaV = n.num - d.num;
					m = d;
					d.CopyFrom (n);
					break;
				}
			}
			if (m == null) {
				GlobalData.userBagList.Add(n);
				deltaV = n.num;
			}
			
			// 判断是否是最后一个
			if(dt.ContainsKey("end")){
				MainPageUI mPage = (MainPageUI)BaseUI.GetUIByTag(Tags.mainPage);
				mPage.UpdateJslb();
			}

			UIToast.Create(Helper.GetLocalizationValue("message_attack_6"));
		}
	}

	public void OnClose(GameObject obj) {
		MainPageUI mPage = (MainPageUI)BaseUI.GetUIByTag(Tags.mainPage);
		mPage.UpdateJslb();
		gameObject.SetActive (false);
	}
}
