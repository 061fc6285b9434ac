// Stand-in for the UniWebView demo script (a web view, not rebuilt): it records each alert call.
using System.Collections.Generic;
using UnityEngine;

public class UniWebDemo : MonoBehaviour
{
	public readonly List<KeyValuePair<float, bool>> alerts = new List<KeyValuePair<float, bool>>();

	public void ShowAlertInWebview(float time, bool first)
	{
		alerts.Add(new KeyValuePair<float, bool>(time, first));
		Debug.Log("UniWebDemo.ShowAlertInWebview: " + time + ", " + first);
	}
}
