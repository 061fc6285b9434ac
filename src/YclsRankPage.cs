/*
 * Shows a ranking list for one of three divisions. Initialize sends a request for the division,
 * and the reply arrives in CallRank. CallRank highlights the division tab, pads the user list to
 * seven rows, shows the player's own rank or a no-rank marker, and fills a grid of row items that
 * UpdateItem writes. OnBack hides the page and returns the parent YclsPage to its first tab.
 */
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;

public class YclsRankPage : MonoBehaviour {
	public Transform uigrid;
	public UILabel mRank;
	public UIButton[] YclsRankBtn;
	public Transform[] Btn1;
	public Transform[] Btn2;
	public Transform[] Btn3;
	public Transform mNoRank;
	public Transform mMyRank;
	public YclsPage mYclsPage;
	public List<YclsRank> UserList=new List<YclsRank>();
	public int mDivision;
	public UIButton mBtnBack;
	/// <summary>
	/// Only the first call finds the parent YclsPage and binds the back button; later calls just
	/// resend the request. CallRank uses mDivision to pick the tab.
	/// </summary>
	public void Initialize (int division)
	{
		if (mYclsPage==null) {
			mYclsPage=transform.parent.GetComponent<YclsPage>();
			UIEventListener.Get(transform.Find("0").gameObject).onClick = OnBack;
		}
		Debug.Log("division"+division);
		mDivision=division;
		ISFSObject dt=new SFSObject();
		dt.PutInt("division",mDivision);
		NetworkManager.Instance.SendRequest(dt,Comands.YclsRank,true,CallRank,Helper.GetCacheTime(Comands.YclsRank,30),true);
	}
	public void OnBack(GameObject obj)
	{
		this.gameObject.SetActive(false);
		mYclsPage.ShowTab(0);
	}
	/// <summary>
	/// Levels 1 to 29 give 0 and 30 to 44 give 1. Every other value, including 45 and above and
	/// levels of zero or below, gives 2, so level 0 returns 2.
	/// </summary>
	public static int GetLevelType(int level)
	{
		int idx=0;
		if(level>=1&&level<30){
			idx=0;
		}else if(level>=30&&level<45)
		{
			idx=1;
		}else
		{
			idx=2;
		}
		return idx;
	}
	/// <summary>
	/// Each Btn array holds a selected view at index 0 and an unselected one at index 1. The chosen
	/// tab shows its selected view and the other two show their unselected views; an index outside
	/// 0 to 2 changes nothing.
	/// </summary>
	void ShowTab(int index)
	{
		if (index == 0) {
			Btn1[0].gameObject.SetActive(true);
			Btn1[1].gameObject.SetActive(false);
			Btn2[0].gameObject.SetActive(false);
			Btn2[1].gameObject.SetActive(true);
			Btn3[0].gameObject.SetActive(false);
			Btn3[1].gameObject.SetActive(true);
		} else if(index==1){
			Btn1[0].gameObject.SetActive(false);
			Btn1[1].gameObject.SetActive(true);
			Btn2[0].gameObject.SetActive(true);
			Btn2[1].gameObject.SetActive(false);
			Btn3[0].gameObject.SetActive(false);
			Btn3[1].gameObject.SetActive(true);
		} else if(index==2){
			Btn1[0].gameObject.SetActive(false);
			Btn1[1].gameObject.SetActive(true);
			Btn2[0].gameObject.SetActive(false);
			Btn2[1].gameObject.SetActive(true);
			Btn3[0].gameObject.SetActive(true);
			Btn3[1].gameObject.SetActive(false);
		}
	}
	public void CallRank(ISFSObject dt)
	{
		int sync_error=dt.GetInt("sync_error");
		Debug.Log("sync_error:"+sync_error);
		if(sync_error==0)
		{
			ShowTab(mDivision);
			// This config value sets how many grid rows the loop walks, not how many users there
			// are; rows past the user list are hidden.
			int reward=((GameConfig)GlobalData.gameConfigList["Ycls_Rank_Reward"]).Value;
			Debug.Log((reward));
			UserList.Clear();
			Helper.UpdateList<YclsRank>(dt, "UserList", UserList);
			int division=dt.GetInt("division");
			// Pads the list to seven rows with placeholder entries: 4 users from the server gives
			// add = 3.
			int add=Mathf.Clamp(7-UserList.Count,0,int.MaxValue);
			if(add>0){
				for(int i=0;i<add;i++){
					YclsRank yr=new YclsRank();
					yr.user_name="??????";
					UserList.Add(yr);
				}
			}
			YclsRank mec=UserList.Find(p=>p.user_name==GlobalData.userInfo.user_name);
			if(mec==null){
				mNoRank.gameObject.SetActive(true);
				mMyRank.gameObject.SetActive(false);
			}else{
				mMyRank.gameObject.SetActive(true);
				mRank.text=mec.ycls_rank+"";
				mNoRank.gameObject.SetActive(false);
			}
			for(int i=0;i<reward;i++){
				// Rows are found by their index name, so rows made for an earlier reply are
				// reused; a new row at index 3 sits at y = -180.
				Transform t=uigrid.Find(i+"");
				if(t==null){
					GameObject go=Instantiate(Resources.Load("Prefabs/UI/item/Ycls/Item")) as GameObject;
					go.name=i+"";
					go.transform.parent=uigrid.transform;
					go.transform.localPosition=new Vector3(0,-60*i,0);
					go.transform.localScale=Vector3.one;
					t=go.transform;
				}
				if(i<UserList.Count){
					UpdateItem(t,UserList[i],i,division);
				}else{
					t.gameObject.SetActive(false);
				}
			}
		}
	}
	void UpdateItem(Transform t,YclsRank item,int index,int division)
	{
		// The first three rows turn on the kuang4 frame; nothing here turns it off again.
		if(index<=2){
			Transform kuang=t.Find("kuang4");
			kuang.gameObject.SetActive(true);
		}
		
		UILabel rank=t.Find("rank").GetComponent<UILabel>();
		rank.text=(index+1)+"";
		UILabel name=t.Find("name").GetComponent<UILabel>();
		name.text=item.user_name+"";
		UILabel s=t.Find("star").GetComponent<UILabel>();
		s.text=item.GetStr_ycls_sum_star()+"";
		UILabel num=t.Find("item_num").GetComponent<UILabel>();
		if(item.IsUnknown())
			num.text="??????";
		else
			num.text=Getdivision(item,division)+"";
		t.gameObject.SetActive(true);
	}
	/// <summary>
	/// Divisions 0 and 1 pick their own rank field; any other value falls through to
	/// ycls_rank_id_2.
	/// </summary>
	public static int Getdivision(YclsRank Item,int division)
	{
		if(division==0)
			return Item.ycls_rank_id_0;
		else if(division==1)
			return Item.ycls_rank_id_1;
		else
			return Item.ycls_rank_id_2;
	}
	
}
