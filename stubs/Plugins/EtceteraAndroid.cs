// Stand-in for the Etcetera Android plug-in's web view (a device view, not rebuilt): it records the
// URL it was asked to show; no page opens and no payment follows from it.
using System.Collections.Generic;
using UnityEngine;

public static class EtceteraAndroid
{
	public static readonly List<string> shownUrls = new List<string>();

	public static void showWebView(string url)
	{
		shownUrls.Add(url);
		Debug.Log("EtceteraAndroid.showWebView: " + url);
	}
}
