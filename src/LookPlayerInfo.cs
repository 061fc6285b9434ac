/*
 * Shows another player's profile and offers faction-join and friend requests. Initialize stores
 * the id and requests the profile. CallPlayerInfo fills the labels, keeps the faction id and its
 * join requirements, and picks which of the two buttons to show. OnFaction and OnFriend send
 * requests whose replies turn error codes into toasts, quoting the stored requirements where
 * relevant.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class LookPlayerInfo : BaseUI
{
	public UILabel name;
	public UILabel vip;
	public UILabel lv;
	public UILabel rank;
	public UILabel atk;
	public UILabel def;

	public UILabel factionName;
	public UILabel factionDuty;
	public int m_id;
	
	private int m_faction;
	private int m_join_faction_require_silver;
	private int m_join_faction_require_level;
	
	/// <summary>
	/// Toggled as a pair by CallPlayerInfo, so after a successful reply exactly one of the two is
	/// active.
	/// </summary>
	public GameObject[] mBtn = new GameObject[2];
	
	public void Initialize(int obj_id)
	{
		ISFSObject dt = new SFSObject();
		
		m_id = obj_id;
		
		dt.PutInt("obj_id", obj_id);
		NetworkManager.Instance.SendRequest(dt, Comands.lookplayerinfo, true, CallPlayerInfo,Helper.GetCacheTime(Comands.lookplayerinfo, 30),true);
	}
	private void CallPlayerInfo(ISFSObject dt)
	{
		// A non-zero error leaves every label and stored value as it was.
		int error = dt.GetInt("sync_error");
		if(error == 0)
		{
			ISFSObject obj = dt.GetSFSObject("player_userinfo");
			UserInfo info = new UserInfo(obj);
			
			name.text = info.user_name;
			vip.text = "VIP" +info.vip_lv;
			lv.text = "Lv"+info.level;
			rank.text = info.attack_top + string.Empty;
			atk.text = info.ap +string.Empty;
			def.text = info.dp +string.Empty;
			
			m_faction = info.faction_id;
			// Without factionObj, the required level and silver keep their previous values, and
			// the join toasts quote those values.
			if(dt.ContainsKey("factionObj"))
			{
				ISFSObject faction_obj = dt.GetSFSObject("factionObj");
				m_join_faction_require_level = faction_obj.GetInt("join_faction_require_level");
				m_join_faction_require_silver = faction_obj.GetInt("join_faction_require_silver");
				factionName.text = faction_obj.GetUtfString("faction_name");
			}
			else
				factionName.text = Helper.GetLocalizationValue("wu");
			Debug.Log("userInfo.faction_position"+info.faction_position);
			// mBtn[0] shows only when the viewed player holds a faction position and the local
			// user has no faction. Example: position 2 and local faction 0 show it with duty key
			// Faction_position_2.
			if(info.faction_position!=0 && GlobalData.userInfo.faction_id ==0)
			{
				mBtn[0].gameObject.SetActive(true);
				mBtn[1].gameObject.SetActive(false);
				factionDuty.text = Helper.GetLocalizationValue("Faction_position_"+info.faction_position);
			}
			else
			{
				mBtn[0].gameObject.SetActive(false);
				mBtn[1].gameObject.SetActive(true);
				factionDuty.text = Helper.GetLocalizationValue("wu");
			}
				
			
		}
	}
	public void OnClose(GameObject sender)
	{
		this.gameObject.SetActive(false);
	}
	
	public void OnFaction(GameObject obj)
	{
		OnApplyJoinAction(null);
	}
	
	/// <summary>
	/// Sends the target uid and the local attack value from Helper.getfinalAp; only errors 0 and 3
	/// produce a toast.
	/// </summary>
	public void OnFriend(GameObject obj)
	{
		ISFSObject dt=new SFSObject();
		dt.PutInt("uid",m_id);
		dt.PutInt("opp_user_attack",Helper.getfinalAp());
		
		NetworkManager.Instance.SendRequest(dt,Comands.addfriend,true,AddFriendback);
		
	}
	public void AddFriendback(ISFSObject dt)
	{
		int error = dt.GetInt("sync_error");
		Debug.Log("sync_error!!!!!!"+error);
		if(error==0)
		{
			UIToast.Create(Helper.GetLocalizationValue("friend_msg_2"));
		}
		else if(error==3)
		{
			 UIToast.Create(Helper.GetLocalizationValue("friend_ermsg_3"));
		}
	}
	
	/// <summary>
	/// Applies to the faction stored by CallPlayerInfo, so that reply must arrive first.
	/// </summary>
	private void OnApplyJoinAction(GameObject sender)
	{
		ISFSObject dt = SFSObject.NewInstance();
		dt.PutInt("fid", m_faction);
		dt.PutInt("msgtype", 1);
		
		NetworkManager.Instance.SendRequest(dt, Comands.factionMsg, true, HandFactionMsg);
	}
	
	private void HandFactionMsg(ISFSObject dt)
	{
		int error = dt.GetInt("sync_error");
		
		if(error == 2)
		{
			UIToast.Create(Helper.GetLocalizationValue("hero_bag_2"));
		}
		else if(error == 3)
		{
			UIToast.Create(Helper.GetLocalizationValue("join_faction_require") + string.Format(Helper.GetLocalizationValue("player_lv_greater_than"), m_join_faction_require_level));
		}
		else if(error == 4)
		{
			UIToast.Create(Helper.GetLocalizationValue("is_in_faction"));
		}
		else if(error == 5)
		{
			UIToast.Create(Helper.GetLocalizationValue("leave_faction_3_day_limit"));
		}
		else if(error == 6)
		{
			UIToast.Create(Helper.GetLocalizationValue("has_in_apply"));
		}
		else if(error == 7)
		{
			UIToast.Create(Helper.GetLocalizationValue("join_faction_require") + Helper.GetLocalizationValue("Silver") + m_join_faction_require_silver);
		}
		else if(error == 8)
		{
			UIToast.Create(Helper.GetLocalizationValue("faction_member_full"));
		}
		else
		{
			UIToast.Create(Helper.GetLocalizationValue("uf_msg_apply_join_success") + m_join_faction_require_silver);
			int silver = dt.GetInt("silver");
			GlobalData.userInfo.silver_count = silver;
		}
	}
	
	public override void Initialize()
	{
	}
}
