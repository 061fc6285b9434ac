using UnityEngine;

/// <summary>
/// Holds no state or behaviour, so attaching it has no effect.
/// </summary>
public class PlayBack : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
}
