/*
 * Shows the reward wheel after a PVE battle. OpenTurnPlate reads the server result, adds the
 * matching exp and silver to the user's info and starts the spin. StartRota runs the spin fast for
 * half a second, after which RotaAni hands over to MoveRota to stop on the result's angle. RotaEnd
 * then shows the message, opens a follow-up page for results 0 and 3, and allows closing. OnClose
 * closes the page only when it is on top and the spin is over, then calls the stored delegate with
 * the Pve data.
 */
using UnityEngine;
using System.Collections;
using Sfs2X.Entities.Data;

public class TurnPlate : BaseUI
{
	public UIButton mbtn;
	public GameObject mTP;
	/// <summary>
	/// Stays false from OpenTurnPlate until RotaEnd. OnClose does nothing while it is false, and
	/// clears it when it closes the page.
	/// </summary>
	private bool Isbool;
	private Pve mPve;
	public Transform massage;
	private int mindex;
	private UIButton mOKbtn;
	public TweenScale mUITweener;
	protected override void Awake()
	{
		base.Awake();
		hasUserInfo = true;
		hasFunctions = true;
		UIEventListener.Get(mbtn.gameObject).onClick = OnClose;
	}
	
	public override void Initialize()
	{
		base.Initialize();

	}
	protected void OnClick(GameObject sender)
	{
		OnClose(null);
	}
	ISFSObject mdt;
	ControlFight.VoidDelegate mdel;
	public void OpenTurnPlate(ISFSObject dt, object data, ControlFight.VoidDelegate del)
	{
		// During the tutorial, the guide's objects are removed before the wheel shows.
		if (NewGuideMain.Instance.Complete_tutorial == 0)
		{
			NewGuideMain.Instance.GetComponent<PveGuide>().DeleteObj();
			NewGuideMain.Instance.GetComponent<PveGuide>().HideAll();
		}
		mdel = del;
		mdt = dt;
		// Cleared so that SetItem never shows the drop from an earlier battle.
		this.md = null;
		Isbool = false;
		mPve = (Pve)data;
		int exp = 0;
		int silver = 0;
		int result = dt.GetInt("result");
		// Result 1 doubles exp and result 2 doubles silver. Result 3 keeps the base amounts and
		// adds a bonus drop from "bonus_drop" if one is present.
		if (result == 0)
		{
			exp = mPve.reward_exp;
			silver = mPve.reward_silver;
		}
		else if (result == 1)
		{
			exp = mPve.reward_exp * 2;
			silver = mPve.reward_silver;
		}
		else if (result == 2)
		{
			exp = mPve.reward_exp;
			silver = mPve.reward_silver * 2;
		}
		else if (result == 3)
		{
			exp = mPve.reward_exp;
			silver = mPve.reward_silver;
			ISFSObject ddt = dt.GetSFSObject("bonus_drop");//获得物品
			if (ddt == null)
			{
				Debug.Log("null");
			}
			else
			{
				EnBattleReward md = new EnBattleReward();
				md.ISFSObjectToBean(ddt);
				md.InitData();
				VictoryNew.GiveReward(md);
				this.md = md;
			}
		}
		labels[0].text = exp + "";
		labels[1].text = silver + "";
		GlobalData.userInfo.exp += exp;
		GlobalData.userInfo.silver_count += silver;
		mindex = result;
		massage.gameObject.SetActive(false);
		StartCoroutine(StartRota(result));

	}
	/// <summary>
	/// Spin speed in degrees per fixed step: -30 during the first half second and -20 after.
	/// RotaAni watches for -20 to start stopping.
	/// </summary>
	private int mRota = -20;
	public IEnumerator StartRota(int index)
	{
		mTP.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		float nowTime = Time.time;
		mRota = -30;
		StartCoroutine(RotaAni(index));
		yield return CommAnimation.WaitForSeconds(0.5f);
		mRota = -20;
	}
	public int GetRota(int index)
	{
		// Wheel angle for each result: 0 stops at 90, 1 at 270, 2 at 0, and anything else at 180.
		if (index == 0)
		{
			return 90;
		}
		else if (index == 1)
		{
			return 270;
		}
		else if (index == 2)
		{
			return 0;
		}
		else
		{
			return 180;
		}
	}
	private IEnumerator RotaAni(int index)
	{
	
		int z = 0;
		int _z = GetRota(index);
		while (true)
		{
			if (mRota == -20)
			{
				yield return StartCoroutine(MoveRota(index));
				break;
			}
			z = z + mRota;
			mTP.transform.localRotation =Quaternion.Euler(new Vector3(0, 0, z));
			yield return CommAnimation.WaitForFixedUpdate();
		}
		 RotaEnd();

	}

	public IEnumerator MoveRota(int index)
	{

		int _z = GetRota( index);
		// Starts from the angle RotaAni left, so the spin carries on without a jump.
		int z = (int)Mathf.Floor(mTP.transform.localEulerAngles.z);
		while (true)
		{
			int zz = (int)Mathf.Floor(mTP.transform.localEulerAngles.z);
			
			// Stops once the floored angle is within 20 of the target, then snaps to it. For
			// example, a target of 90 stops anywhere from 70 to 110.
			if (_z +mRota* 1 <= zz && zz <= _z - mRota* 1)
			{
				mTP.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, _z));
				break;
			}
			z = z + mRota* 1; 
			mTP.transform.localRotation =Quaternion.Euler(new Vector3(0, 0, z));
			yield return CommAnimation.WaitForFixedUpdate();
		}

	}

	public void RotaEnd()
	{
		massage.gameObject.SetActive(true);
		Isbool = true;
		// Result 0 opens the meetOtherPlayers page on top of this one, with OnClose as its close
		// callback.
		if (mindex == 0)
		{
			MeetOtherPlayers page = (MeetOtherPlayers)OpenPage(Tags.meetOtherPlayers, true);
			SetCoverUIDepth(this, page);
			page.Initialize(OnClose, mdt);
		}
		else if (mindex == 3)
		{
			SetItem();
		}
		else
		{
			Debug.Log("End");
			Debug.Log("NewGuideMain.Instance.Complete_tutorial" + NewGuideMain.Instance.Complete_tutorial);
			Debug.Log("NewGuideMain.Instance.Complete_Step" + NewGuideMain.Instance.Complete_Step);
			//#2塞他马击败怪物后，会出现该星系中的残留物品，包用寻宝和玩家的请哥屈打成的，去掉所以有用的东西后会出现一个塞他马雕塑 后 ,引导文本消失
			if( NewGuideMain.Instance.Complete_tutorial == 0 && NewGuideMain.Instance.Complete_Step == 6)
			{
				NewGuideMain.Instance.GetComponent<PveGuide>().NewStep(null);
			}
		}
	}
	EnBattleReward md;
	private void SetItem()
	{
		// No page opens when result 3 carried no bonus_drop.
		if (md == null)
		{
			return;
		}
		ReceiveItem page = (ReceiveItem)OpenPage(Tags.receiveItemUI, false);
		page.gameObject.SetActive(true);
		page.Initialize(md.id, md.object_type, md.Item, OnClose);
	}
	public void OnClose(GameObject obj)
	{
		string last = GetLastPageTag();
		Debug.Log("Tag" + last + ",Isbool" + Isbool);
		if (GetLastPageTag() == Tags.TurnPlateUI && Isbool)
		{
			Isbool = false;
			CloseCurrentPage(true, Config.IsDestroy);

			if (mdel != null)
			{
				// mdel is cleared after use, so the callback runs at most once per opening.
				mdel(mPve);
				mdel = null;
				Debug.Log("NewGuideMain.Instance.Complete_tutorial " + NewGuideMain.Instance.Complete_tutorial);
				Debug.Log("NewGuideMain.Instance.Complete_Step " + NewGuideMain.Instance.Complete_Step);
			}
		}
	}



}
