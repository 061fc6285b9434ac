using UnityEngine;

public class Init : MonoBehaviour {
	
    /// <summary>
    /// Text data assets referenced from the inspector.
    /// </summary>
    public TextAsset heros;//武魔
    public TextAsset pve;//精英副本
    public TextAsset PvePlot;//引导副本 剧情
	void Awake() 
    {
	}
	
}
