/*
 * While enabled, keeps a fresh instance of the Prefabs object as a child; disabling destroys it,
 * so each enable builds a new one.
 */
using UnityEngine;

public class HeroUpgradeResultUI : BaseUI {
	
	/// <summary>
	/// 本界面的预置体
	/// </summary>
	public GameObject Prefabs;
	
	/// <summary>
	/// 实例化后的预置体
	/// </summary>
	private GameObject Obj;
	
	void OnEnable(){
		
		Obj = Instantiate(Prefabs) as GameObject;
		Obj.transform.parent = transform;
		Obj.transform.localScale = Vector3.one;		
		Obj.gameObject.SetActive(true);
	}
	
	void OnDisable(){
		
		if(Obj != null)
		{
			DestroyObject(Obj.gameObject);
			Obj = null;
		}
	}
}
