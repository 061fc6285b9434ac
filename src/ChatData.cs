/*
 * Keeps a bounded, scrolling list of chat entries and draws each one as a multi-line rich label,
 * stacked downward inside a grid. Outgoing messages start in OnSubmit or SendClickZr and must pass
 * a level check and a 3-second rate check. SetChatMsg then builds the label markup, InputText
 * draws it at once through UpdateItem and Add, and OnChatSend sends it. Incoming entries arrive
 * through ListToChat. The height field is shared layout state: each UpdateItem places its layer at
 * the current height and then lowers it by that layer's size. Subclasses set the layout, message
 * type and command in their Initialize before InitAllObj redraws the layers from ListObj.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using System.Collections;

public class ChatData : MonoBehaviour {
	public List<Chat> ListObj = new List<Chat>();//聊天消息
	public const int fontsise = 22;//字体大小
	/// <summary>
	/// Running vertical cursor for the next layer's local y. UpdateItem lowers it after every
	/// layer; ChatMain.Initialize and ChatFactionMain.Initialize set it back before a redraw.
	/// </summary>
	public float height = -132f;//高度  
	public float width = -280f;	//宽度
	public int  LineSpacing = 32;//行数间距
	public GameObject mUIGrid;

	public UIScrollView mScrollView; //滑动框
	public UIScrollBar mScrollBar;
	public GameObject mSelect;
	public UIInput mInput;
	public Font mFont;//标准字体
	/// <summary>
	/// Wrap width passed to MultiLabel.Create, which returns null when this is zero or less.
	/// </summary>
	public int line = 530; //一行的长度

	public string cmd = string.Empty; //发送时协议消息
	/// <summary>
	/// Count of entries added, used modulo max to name layers; subclasses set it to ListObj.Count
	/// in Initialize.
	/// </summary>
	protected int index;
	/// <summary>
	/// Time.time of the last accepted send; both send paths refuse a new send within 3 seconds of
	/// it.
	/// </summary>
	public float mTime; //发送消息时的时间
	/// <summary>
	/// Capacity of ListObj; once the count reaches it, Add drops the oldest entry.
	/// </summary>
	public int max = 50; //最大显示消息条数

	public MsgType mType;
	public GameObject mChatWindow;
	public int level; //聊天等级权限
	public int intervaltime; //间隔时间
	/// <summary>
	/// Sent as "index" with each request from this instance; the system, faction and player
	/// instances each send their own value alongside the others.
	/// </summary>
	public int ServerIndex = 0;

	/// <summary>
	/// Wires the callbacks only when mSelect is assigned, and mInput must also be set. The children
	/// are looked up by name, so a missing child leaves Find returning null and GetComponent then
	/// throws.
	/// </summary>
	void Awake()
	{
		if(mSelect != null)
		{
			UIButton btn = mSelect.transform.Find("f_button").GetComponent<UIButton>();
			UIButton btn2 = mSelect.transform.Find("g_button").GetComponent<UIButton>();
			UIButton btn3 = mSelect.transform.Find("bg").GetComponent<UIButton>();

			UIButton button = mInput.transform.parent.Find("button").GetComponent<UIButton>();
			UIButton buttonsend = mInput.transform.parent.Find("select_zr").GetComponent<UIButton>();
			
			// The send button goes to OnSubmit. select_zr and bg toggle the selection panel
			// through ClickZr, and f_button and g_button send a preset message through
			// SendClickZr.
			UIEventListener.Get (button.gameObject).onClick = OnSubmit;	
			UIEventListener.Get (buttonsend.gameObject).onClick = ClickZr;	
			UIEventListener.Get (btn.gameObject).onClick = SendClickZr;	
			UIEventListener.Get (btn2.gameObject).onClick = SendClickZr;	
			UIEventListener.Get (btn3.gameObject).onClick = ClickZr;	
		}
	}  

	/// <summary>
	/// Appends an entry and evicts the oldest when full. With max 50 and 50 entries, ListObj[0] is
	/// removed before the new entry is added, so the count stays at 50.
	/// </summary>
	protected void  Add(Chat data)
	{
		if(mChatWindow.gameObject.activeInHierarchy)
		{

			// While the window is active, data.layer must already exist, which is why callers run
			// UpdateItem first; index 73 with max 50 names the layer "23".
			data.layer.name = (index % max)+string.Empty;
		}
		if(ListObj.Count>=max)
		{
			Chat d = ListObj[0];
			if(mChatWindow.gameObject.activeInHierarchy)
			{
UILayer l = d.layer;
				DestroyObject((l).gameObject);
				l=null;
			}
			
			// The oldest entry is removed even while the window is hidden, when it has no layer to
			// destroy.
			ListObj.RemoveAt(0);
			d = null;
		}	
		index++;
		ListObj.Add(data);
	}

	/// <summary>
	/// Unlike Add, this does not check whether the window is active, so d.layer must exist.
	/// </summary>
	protected void Remove(Chat d)
	{
		UILayer l = d.layer;
		DestroyObject((l).gameObject);
		l=null;
		
		ListObj.Remove(d);
		d = null;
	}  

	/// <summary>
	/// Wraps data.msg in the items root and builds a layer with wrap width line and row spacing
	/// LineSpacing. It parents the layer under mUIGrid at (width, height) and then lowers height.
	/// Example: height -132 and a layer of size y 48 put the next layer at y -180.
	/// </summary>
	protected UILayer UpdateItem(Chat data)
	{
		if(data.LinkDel == null)
		{	
			data.LinkDel = LinkBtnCall;			
		}
		// Passing a null image delegate makes Create skip any image items.
		UILayer uiLayer = MultiLabel.Create (MultiLabel.ToXml(data.msg) , line,LineSpacing, null, data.LinkDel, UIWidget.Pivot.Left);//创建多行label
		uiLayer.transform.parent = mUIGrid.transform;
		uiLayer.transform.localScale = Vector3.one;
		uiLayer.transform.localPosition = new Vector3(width,height,0);
		height -=uiLayer.Size.y;
		data.layer = uiLayer;
		return uiLayer;
	}
	/// <summary>
	/// Sender label used for types 100 and above: the bracketed name as plain, unlinked text.
	/// </summary>
	protected string GetSysMsgLabelType(Chat data)
	{
		return MultiLabel.ToXmlText("【"+data.username+"】："
			,GetTypeColor(data),fontsise);
	}
	
	/// <summary>
	/// For gang and player types, the local user's own message shows their name as plain text.
	/// Other senders get a tag-0 link carrying userdata, which LinkBtnCall parses to open
	/// LookPlayerInfo.
	/// </summary>
	protected string GetMsgLabelType(Chat data,string userdata)
	{
		if(data.type == (int)MsgType.eGang )
		{
			if(data.uid == GlobalData.userInfo.id)
				return MultiLabel.ToXmlText("【"+GlobalData.userInfo.user_name+"】："
				                       ,GetTypeColor(data),fontsise);
			return MultiLabel.ToXmlLinkBtn(GetTypeColor(data),userdata,0,"【"+data.username+"】：",fontsise);

		}
		else if(data.type == (int)MsgType.ePlayer)
		{
			if(data.uid == GlobalData.userInfo.id)
				return MultiLabel.ToXmlText("【"+GlobalData.userInfo.user_name+"】："
				                       ,GetTypeColor(data),fontsise);
			return MultiLabel.ToXmlLinkBtn(GetTypeColor(data),userdata,0, "【"+data.username+"】："
			                              ,fontsise);

		}
		// This string carries no label markup, so DecodeXml meets it as a text node, logs it and
		// skips it.
		return "【未知】：";
	}
	
	/// <summary>
	/// Chooses the sender colour key: own gang or player message → chat_color_1, other players →
	/// chat_color_2, type 100 and above → chat_color_3, anything else → chat_color_4. Each value
	/// must be "r,g,b", because DecodeXml splits it into three bytes.
	/// </summary>
	protected string GetTypeColor(Chat data)
	{
		if(data.type == (int)MsgType.eGang  || data.type == (int)MsgType.ePlayer)
		{
			if(data.uid == GlobalData.userInfo.id)
				return Helper.GetLocalizationValue("chat_color_1");
			return Helper.GetLocalizationValue("chat_color_2");
		}
		else if(data.type >= 100)
			return Helper.GetLocalizationValue("chat_color_3");
		return Helper.GetLocalizationValue("chat_color_4");
	}
	/// <summary>
	/// Body colour: chat_color_system for types 100 and above, chat_color_content in every other
	/// branch.
	/// </summary>
	protected string GetMsgColor(Chat data)
	{
		if(data.type == (int)MsgType.eGang  || data.type == (int)MsgType.ePlayer)
		{
			if(data.uid == GlobalData.userInfo.id)
				return Helper.GetLocalizationValue("chat_color_content");
			return Helper.GetLocalizationValue("chat_color_content");
		}
		else if(data.type >= 100)
			return Helper.GetLocalizationValue("chat_color_system");
		return Helper.GetLocalizationValue("chat_color_content");
	}

	/// <summary>
	/// Hides the selection panel when the sender is named "bg" and shows it for any other sender.
	/// </summary>
	public void ClickZr (GameObject obj)
	{
		if(obj.name=="bg")
		{
			mSelect.gameObject.SetActive(false);		
		}
		else
		{
			mSelect.gameObject.SetActive(true);	
		}
	}

	/// <summary>
	/// Uses the same gates as OnSubmit. The user's level must exceed level: with level 15, a
	/// level-15 user is refused. At least 3 seconds must pass since mTime: with mTime 10.0 and
	/// Time.time 12.9, the send is refused.
	/// </summary>
	public void SendClickZr (GameObject obj)
	{
		if(GlobalData.userInfo == null)
			return;
		if(GlobalData.userInfo.level <=level)
		{
			UIToast.Create(Helper.GetLocalizationValue("Chat_Toast_1"));
			return;
		}
		if(Time.time - mTime <= 3)
		{
			UIToast.Create(Helper.GetLocalizationValue("Chat_Toast_2"));
			return;
		}
		// g_button sends userdata "id,1" with player_msg_type 1, and f_button sends "id,2" with 2.
		// The appended tag-1 link lets LinkBtnCall open zhenRongUI with that second field as
		// mapid.
		if(obj.name=="g_button")
		{
			mTime = Time.time;
			string userdata= GlobalData.userInfo.id + "," + 1;
			Chat data =SetChatMsg(mType,userdata);
			data.player_msg_type =1;
			string zrmsg = MultiLabel.ToXmlText(Helper.GetLocalizationValue("chat_zs_g"),GetMsgColor(data),fontsise)
				+ MultiLabel.ToXmlLinkBtn(GetTypeColor(data),data.userdata,1,Helper.GetLocalizationValue("shanzhai_dt_gj"),fontsise);
				data.msg +=zrmsg;
			// The button name, not the markup, is the text argument, so the request's msg field
			// carries "g_button" or "f_button".
			InputText(obj.name,data);
		}
		else if(obj.name=="f_button")
		{
			mTime = Time.time;
			string userdata= GlobalData.userInfo.id + "," + 2;
			Chat data =SetChatMsg(mType,userdata);
			data.player_msg_type =2;
			string zrmsg = MultiLabel.ToXmlText(Helper.GetLocalizationValue("chat_zs_f"),GetMsgColor(data),fontsise)
				+ MultiLabel.ToXmlLinkBtn(GetTypeColor(data),data.userdata,1,Helper.GetLocalizationValue("shanzhai_dt_fy"),fontsise);
				data.msg +=zrmsg;
			InputText(obj.name,data);
		}
		// Reached only when every gate passes; a refused click returns early and leaves the panel
		// open.
		mSelect.gameObject.SetActive(false);
	}
	/// <summary>
	/// Builds an outgoing entry from the local user with msg preset to the sender label; callers
	/// append the body markup. GlobalData.userInfo must not be null.
	/// </summary>
	protected Chat SetChatMsg(MsgType type ,string userdata)
	{
		Chat data = new Chat();
		data.uid =GlobalData.userInfo.id;
		data.type = (int)type;
		data.userdata = userdata;
		data.username = GlobalData.userInfo.user_name;
		data.msg = GetMsgLabelType(data,userdata);
		return data;
	}
	/// <summary>
	/// Empty text shows a toast and nothing is drawn or sent. Otherwise the entry is drawn locally
	/// before the request goes out.
	/// </summary>
	protected void InputText(string text,Chat data)
	{
		if(!string.IsNullOrEmpty(text))
		{
			data.LinkDel = LinkBtnCall;
			// UpdateItem must run before Add, because Add renames data.layer while the window is
			// active.
			UILayer layer = UpdateItem(data);
			mInput.value = string.Empty;
			mInput.isSelected = false;
			Debug.Log("height:"+height);
			mScrollView.LastPosition();	
			data.layer = layer;
			Add(data);
			Debug.Log(mScrollBar.value);
			OnChatSend(text ,data.userdata,data.type,data.player_msg_type);
		}
		else
			UIToast.Create("输入内容不能为空");
	}
	/// <summary>
	/// Every request carries msg, type, this instance's index and the ServerIndex of the three
	/// channel singletons, so none of those Instance properties may be null.
	/// </summary>
	public void OnChatSend(string text,string userdata,int type,int player_msg_type)
	{
		ISFSObject obj = new SFSObject();
		Debug.Log("type"+type+", msg "+text+",userdata"+userdata);
		obj.PutUtfString("msg", text);
		obj.PutInt("type", type);
		obj.PutInt("sy_index",SystemChatMain.Instance.ServerIndex);
		obj.PutInt("chat_index",ChatFactionMain.Instance.ServerIndex);
		obj.PutInt("system_index",SystemFactionMain.Instance.ServerIndex);
		// userdata is added only when it is non-empty.
		if(userdata != null && userdata!=string.Empty)
		{
			obj.PutUtfString("userdata", userdata);
		}
		// player_msg_type is sent for every gang message, but for player messages only when it is
		// non-zero. A plain player text with 0 omits the key.
		if(type == (int) MsgType.eGang  || (type == (int) MsgType.ePlayer && player_msg_type !=0))
		{
			Debug.Log("player_msg_type"+player_msg_type);
			obj.PutInt("player_msg_type",player_msg_type);
		}
		obj.PutInt("index",ServerIndex);
		NetworkManager.Instance.SendRequest(obj, cmd, false);
	}

	/// <summary>
	/// Reads the ItemInfo that MultiLabel.Create attached to the clicked button.
	/// </summary>
	public void LinkBtnCall()
	{
		Debug.Log("test");
		if(UIButton.current.Data != null)
		{
			MultiLabel.ItemInfo info = (MultiLabel.ItemInfo)(UIButton.current.Data);
			if(info.tag == 0)
			{
				// Tag 0: userData "1024," splits into ["1024", ""], and 1024 becomes the player
				// id. int.Parse throws if that field is not numeric.
				string[] userdata = info.userData.Split(',');
				
				int obj_id = int.Parse(userdata[0]);
				LookPlayerInfo page = (LookPlayerInfo)BaseUI.OpenPage(Tags.lookplayerinfo);
				page.Initialize(obj_id);
			}
			else if(info.tag == 1)
			{
				// Tag 1: "1024,2" gives uid 1024 and mapid 2, so both fields must be numeric.
				string[] userdata = info.userData.Split(',');
				int uid = int.Parse(userdata[0]);
				int mapid = int.Parse(userdata[1]);
				zhenRongUI page = (zhenRongUI)BaseUI.OpenPage(Tags.zhenRongPage);
				page.Initialize(uid, mapid);
			}
		}
	}
	
	/// <summary>
	/// 进入聊天窗口时以及系统消息到来时显示；
	/// </summary>
	/// <param name="data">Data.</param>
	public void ListToChat(Chat data)
	{
		Debug.Log("ListToChat:");
		string userLabel = string.Empty;
		string content = string.Empty;
		Debug.Log ("data.type:"+data.type);
		// Types 100 and above get a system label plus a body. Gang and player bodies are chosen by
		// player_msg_type: 0 is plain text, while 1 and 2 are fixed localized text plus a tag-1
		// link. Other types below 100 get an empty body.
		if(data.type >= 100)
		{
			userLabel = GetSysMsgLabelType(data);
			content = MultiLabel.ToXmlText(data.msg,GetMsgColor(data),fontsise);
		}
		else
		{
			userLabel = GetMsgLabelType(data,data.userdata);
			if(data.type == (int)MsgType.eGang || data.type == (int)MsgType.ePlayer)
			{
				if(data.player_msg_type == 0)
				{
					content = MultiLabel.ToXmlText(data.msg,GetMsgColor(data),fontsise);
				}else if(data.player_msg_type  == 1)
				{
					content = MultiLabel.ToXmlText(Helper.GetLocalizationValue("chat_zs_g"),GetMsgColor(data),fontsise)
					+ MultiLabel.ToXmlLinkBtn(GetTypeColor(data),data.userdata,1,Helper.GetLocalizationValue("shanzhai_dt_gj"),fontsise);
				}else if(data.player_msg_type  == 2)
				{
					content = MultiLabel.ToXmlText(Helper.GetLocalizationValue("chat_zs_f"),GetMsgColor(data),fontsise)
					+ MultiLabel.ToXmlLinkBtn(GetTypeColor(data),data.userdata,1,Helper.GetLocalizationValue("shanzhai_dt_fy"),fontsise);
				}
			}
				
		}
		// msg is replaced by the finished markup, so InitAllObj can redraw it directly later.
		data.msg = userLabel + content; //显示的内容；
		Debug.Log("data.msg:"+data.msg);
		// Entries are drawn only while the window is active but are always stored, so a hidden
		// window collects entries that InitAllObj draws when the window opens.
		if(mChatWindow.gameObject.activeInHierarchy)
		{
			UpdateItem(data);
		}
		Add(data);
		mScrollView.LastPosition();	
	}
	/// <summary>
	/// Clears the drawn layers but keeps ListObj, so the entries can be redrawn on the next open.
	/// </summary>
	public void RemoveAllObj()
	{
		ChatMain.SetChat(false);	
		StartCoroutine(DeleteAllObj());
	}
	IEnumerator DeleteAllObj()
	{
		// The children are destroyed on the next frame, so they remain for the rest of the current
		// one.
		yield return null;
		while(mUIGrid.transform.childCount>0)
		{
			// DestroyImmediate lowers childCount on each pass; a deferred Destroy would keep the
			// count unchanged and the loop would never end.
			GameObject.DestroyImmediate(mUIGrid.transform.GetChild(0).gameObject);
		}
		mScrollView.ResetPosition();
	}
	public void InitAllObj()
	{
		StartCoroutine(YieldInitAllObj());
	}
	/// <summary>
	/// After 0.2 seconds, redraws every stored entry in order and names each layer by its position.
	/// height must be reset beforehand, or the new layers continue below the old cursor.
	/// </summary>
	IEnumerator YieldInitAllObj()
	{
		yield return new WaitForSeconds(0.2f);
		for (int i = 0; i < ListObj.Count; i++)
		{
			UILayer layer = UpdateItem(ListObj[i]);
			layer.name = i+string.Empty;
		}
		mScrollView.LastPosition();	
	}
	
	public void OnSubmit(GameObject obj)
	{
		// Symbol codes are stripped first, and words are filtered through Shield_Key only after
		// the gates pass. The userdata "id," has an empty second field, since plain text needs no
		// map id.
		string content = NGUIText.StripSymbols(mInput.value);
		if(GlobalData.userInfo == null)
			return;
		if(GlobalData.userInfo.level <=level)
		{
			UIToast.Create(Helper.GetLocalizationValue("Chat_Toast_1"));
			return;
		}
		if(Time.time - mTime <= 3)
		{
			UIToast.Create(Helper.GetLocalizationValue("Chat_Toast_2"));
			return;
		}
		// Empty content shows a toast and leaves mTime unchanged.
		if(!string.IsNullOrEmpty(content))
		{
			mTime = Time.time;
			content = Shield_Key.ReplaceStr(content);
			
			string userdata= GlobalData.userInfo.id + ",";
			Chat data =SetChatMsg(mType,userdata);
			string msg = MultiLabel.ToXmlText(content,GetMsgColor(data),fontsise);
			data.msg += msg;
			InputText(content,data);
		}
		else
			UIToast.Create("输入内容不能为空");
	}
}
