/*
 * Asks the server for world boss info when initialised and shows its description. It keeps the
 * response so that the button can open the world boss page with it.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class WorldBossMain : BaseUI {
	ISFSObject mdt = null;
	public UIButton mBtn;
	public UILabel mInfo;
	void Awake()
	{
		UIEventListener.Get(mBtn.gameObject).onClick = OnTagOpen;
	}
	public override void Initialize()
	{
		base.Initialize();
		SendGetWorldBoss();
	}
	private void SendGetWorldBoss()
	{
		NetworkManager.Instance.SendRequest(null, Comands.getworldboss, true, GetWorldBossCall);
	}
	private void GetWorldBossCall(ISFSObject dt)
	{
		int sync_error = dt.GetInt("sync_error");
		// The response is stored whatever sync_error holds.
		mdt = dt;
		if(dt.ContainsKey("describe"))
			mInfo.text = dt.GetUtfString("describe");
	}
	
	void OnTagOpen(GameObject obj)
	{
		// If clicked before the response arrives, mdt is still null and the click is ignored.
		if (mdt == null)
			return;
		BaseUI.CloseCurrentPage(false, true);
		WorldBossPage dt = (WorldBossPage)BaseUI.OpenPage(Tags.WorldBossPage, true);
		// The stored response is passed to the opened page, so the page needs no request of its
		// own.
		dt.Initialize(mdt);
	}
}
