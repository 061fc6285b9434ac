/*
 * Formation viewer. Initialize hides the fifteen hero slots and requests the formation for a uid,
 * with a cache time taken from Helper. The reply fills hero_list, and each hero is drawn into the
 * next slot in order. Unused slots stay hidden, and the scroll view is reset afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public class zhenRongUI : BaseUI {

	/// <summary>
	/// Fifteen slots that must be assigned in the inspector, because Initialize touches every one
	/// of them.
	/// </summary>
	public UnityEngine.Transform[] Hero = new UnityEngine.Transform[15];
	
	public UILabel mName;
	//查看类型0查询自己，1查看别人
	public int mPlayer_msg_type = 0;
	
	public UIScrollView mUIScrollView;
	
	public List<HeroData> hero_list;
	
	public void Initialize (int uid,int player_msg_type)
	{
		mPlayer_msg_type = player_msg_type;
		for (int i = 0; i < 15;i++)
		{
			Hero[i].gameObject.SetActive(false);
		}
		
		ISFSObject msg = SFSObject.NewInstance();
		msg.PutInt("uid",uid);
		msg.PutInt("player_msg_type",player_msg_type);
		// The reply goes to ZhenRongUI, with the cache time for zrlook defaulting to 20.
		NetworkManager.Instance.SendRequest(msg, Comands.zrlook,true,ZhenRongUI, Helper.GetCacheTime(Comands.zrlook, 20), true);
		
	}
	
	void ZhenRongUI(ISFSObject dt)
	{
		int error = dt.GetInt("sync_error");
		
		if (error == 0)
		{
			//阵容装备
			hero_list = new List<HeroData>();
			Helper.UpdateList<HeroData>(dt, "hero_list",hero_list);
			// A value of 1 appends the "shanzhai_dt_gj" text and any other value appends
			// "shanzhai_dt_fy", each after a bracketed NGUI color tag.
			if (mPlayer_msg_type == 1)
				mName.text = dt.GetUtfString("name") + "[26231e]" + Helper.GetLocalizationValue("shanzhai_dt_gj");
			else
				mName.text = dt.GetUtfString("name") + "[26231e]" + Helper.GetLocalizationValue("shanzhai_dt_fy");
			
			Debug.Log("hero_list:" + hero_list.Count);
			// The reply may list at most 15 heroes; a longer list indexes past Hero and throws.
			for (int i = 0; i< hero_list.Count;i++)
			{
				Hero[i].gameObject.SetActive(true);
				UpdateItem(Hero[i],hero_list[i].hero,hero_list[i].level);
			}
			
			//下表复原置玩
			mUIScrollView.ResetPosition();
				
		}
	}
	
	
	/// <summary>
	/// Helper draws the hero, and then the name child, if there is one, gets the localized hero
	/// name.
	/// </summary>
	private void UpdateItem(Transform obj,CsvData csv,int level)
	{
		Helper.UpdateHero(obj,csv,level,false);
		
		//武香名称
		Transform name = obj.Find("name");
		if (name != null)
		{
			UILabel label = name.GetComponent<UILabel>();
			label.text = csv.name;
		}
	}
	
	/// <summary>
	/// Only hides the panel; hero_list keeps its data until the next reply replaces it.
	/// </summary>
	public void OnClose(GameObject obj)
	{
		this.gameObject.SetActive(false);
	}
	
	
}
