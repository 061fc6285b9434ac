/*
 * Faction chat channel, found lazily as a singleton. Initialize sets gang message type, layout and
 * the chat command, aligns index with the list count, then redraws.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class ChatFactionMain : ChatData
{
	private static ChatFactionMain s_instance = null;
	public static ChatFactionMain Instance
	{
		get
		{
			if(s_instance == null)
			{
				s_instance = GameObject.FindObjectOfType(typeof(ChatFactionMain)) as ChatFactionMain;
			}
			return s_instance;
		}
	}
	
	public void Initialize()
	{
		width = -250;
		height=-120;
		max = 50;
		line = 460;
		mType = MsgType.eGang;
		index = ListObj.Count;
		cmd = Comands.chatmsg;
		InitAllObj();
	}
	
}
