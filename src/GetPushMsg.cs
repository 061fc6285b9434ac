/*
 * Copies a string passed to SendPushMsg into Config.pushMsg and logs it.
 */
using UnityEngine;

public class GetPushMsg : MonoBehaviour {

	void  SendPushMsg ( string str  ){
        Config.pushMsg = str;
        Debug.Log("Config.pushMsg:" + Config.pushMsg);
	}

}
