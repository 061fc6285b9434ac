/*
 * Switches a tab button's look between normal, pressed and disabled by turning on one of three
 * child transforms and turning off the other two. Any of the three may be unassigned and is then
 * skipped. Data holds an arbitrary tag object.
 */
using UnityEngine;

public class UITabBtn : MonoBehaviour {
	
	public enum State:int
	{
		Nor=0,
		Press=1,
		Dis=2
	}
	
	public UIButton mBtn;
	public Transform mNor;
	public Transform mPress;
	public Transform mDis;
	
	object data;
	
	public object Data {
		get {
			return data;
		}
		set {
			data = value;
		}
	}
	
	/// <summary>
	/// Any state other than Nor or Press, including an out-of-range cast int, falls into the
	/// disabled branch.
	/// </summary>
	public void TabState(State state)
	{
		if(state == State.Nor)
		{
			if (mNor != null)
			{
				mNor.gameObject.SetActive(true);
			}
			if (mPress != null)
			{
				mPress.gameObject.SetActive(false);
			}
			if (mDis != null)
			{
				mDis.gameObject.SetActive(false);
			}	
		}
		else if (state == State.Press)
		{
			if (mNor != null)
			{
				mNor.gameObject.SetActive(false);
			}
			if (mPress != null)
			{
				mPress.gameObject.SetActive(true);
			}
			if (mDis != null)
			{
				mDis.gameObject.SetActive(false);
			}
		}
		else
		{
			if (mNor != null)
			{
				mNor.gameObject.SetActive(false);
			}
			if (mPress != null)
			{
				mPress.gameObject.SetActive(false);
			}
			if (mDis != null)
			{
				mDis.gameObject.SetActive(true);
			}
		}
	}
}
