using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps each downloaded asset bundle by url and version, so a bundle is fetched once per version.
/// </summary>
public static class AssetBundleManager
{
    private static Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

    private static string Key(string url, int version)
    {
        return url + "@" + version;
    }

    /// <summary>
    /// The bundle kept for url and version, or null when it has not been downloaded.
    /// </summary>
    public static AssetBundle getAssetBundle(string url, int version)
    {
        AssetBundle bundle = null;
        bundles.TryGetValue(Key(url, version), out bundle);
        return bundle;
    }

    /// <summary>
    /// Downloads the bundle unless it is kept already. A failed download keeps nothing and logs the
    /// error, so getAssetBundle still returns null afterwards.
    /// </summary>
    public static IEnumerator downloadAssetBundle(string url, int version)
    {
        // A bundle that was unloaded since compares equal to null and is fetched again.
        if (getAssetBundle(url, version) != null)
        {
            yield break;
        }
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("AssetBundle " + url + ": " + www.error);
        }
        else
        {
            bundles[Key(url, version)] = www.assetBundle;
        }
        www.Dispose();
    }
}
