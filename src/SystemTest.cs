/*
 * Test panel that sends content and a faction id to the "systemtest" command and logs the reply.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class SystemTest : BaseUI
{
	public UIInput mContent;
	
	public UIInput mFaction_id;
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	protected override void OnEnable(){
		base.OnEnable();
		Initialize();
	}

	public void OnClick(){
		ISFSObject dataObject = new SFSObject();
		dataObject.PutUtfString("content", mContent.value);
		// int.Parse throws FormatException when the field is empty or not a number, and then no
		// request is sent.
		dataObject.PutInt("faction_id", int.Parse(mFaction_id.value));
		NetworkManager.Instance.SendRequest(dataObject, "systemtest", false, CallTest);
	}

	private void CallTest(ISFSObject dt)
	{
		// The reply is only dumped to the log; a sync_error of 0 triggers no further step.
		Debug.Log(dt.GetDump());
		int error = dt.GetInt("sync_error");
		if (error == 0)
		{
		}
	}
}
