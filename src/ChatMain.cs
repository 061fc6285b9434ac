/*
 * Player chat channel singleton that also drives the chat button animation on the main page.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class ChatMain: ChatData
{
	/// <summary>
	/// On its first call, caches the Animator and child transform of main page button 17. Turning
	/// the animation off resets that child's scale to one. Initialize sets level 15, so only users
	/// above level 15 can send.
	/// </summary>
	public static void SetChat(bool isbool)
	{
		if(mChat == null )
		{
			MainPageUI page = (MainPageUI)BaseUI.cachedtagUITable[Tags.mainPage];
			mChat = page.buttons[17].transform.Find("Background/Child");
			mAnimator = page.buttons[17].GetComponent<Animator>();
		}
		mAnimator.enabled = isbool;
		if(!isbool)
		{
			mChat.transform.localScale = new Vector3(1,1,1);
		}
	}

	static Transform mChat = null;
	static private ChatMain s_instance;
	static Animator mAnimator =null;
	public static ChatMain Instance
	{
		get
		{
			if(s_instance == null)
			{
				s_instance = GameObject.FindObjectOfType(typeof(ChatMain)) as ChatMain;
			}
			return s_instance;
		}
	}
	
	public void Initialize()
	{	
		height = -132f;
		width = -242f;
		max = 50;
		level = 15;
		line = 460;
		mType = MsgType.ePlayer;
		index = ListObj.Count;
		cmd = Comands.chatmsg;
		InitAllObj();
		SetChat(false);
	}
}
