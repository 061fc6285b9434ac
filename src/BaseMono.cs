/*
 * MonoBehaviour base that fetches assets through AssetBundleManager coroutines. Each loader looks
 * the bundle up by url and version, downloads it when the lookup fails, and looks it up again. It
 * then either puts a texture into a UITexture or parses a CSV TextAsset into a Hashtable through
 * Helper.LoadCsv. It also loads scenes asynchronously, keeping the AsyncOperation in async, and
 * downloads every bag in ResUpdate.AssetResList one after another. The IEnumerator methods only
 * work when run through StartCoroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseMono : MonoBehaviour
{
	/// <summary>
	/// Set by LoadAsync so subclasses can poll the scene load's progress or isDone.
	/// </summary>
	protected AsyncOperation async;
    /// <summary>
    /// Holds the bag whose download is in progress, and afterwards the last bag in the list.
    /// </summary>
    protected Bag mBag = null;
    #region 纹理
    protected IEnumerator LoadTextureFromAssetBundle(UITexture tex, Vector3 scale, string url, int version, string assetName)
    {
        AssetBundle bundle = AssetBundleManager.getAssetBundle(url, version);
        if (!bundle)
        {
			// Waits for the whole download to finish, because the second lookup needs the bundle
			// to be cached.
			yield return StartCoroutine(AssetBundleManager.downloadAssetBundle(url, version));

            bundle = AssetBundleManager.getAssetBundle(url, version);

            // Started without yield, so this coroutine finishes before the texture is assigned.
            StartCoroutine(LoadTexAsync(bundle, assetName, typeof(Texture), tex,scale));
        }
        else
        {
			StartCoroutine(LoadTexAsync(bundle, assetName, typeof(Texture), tex, scale));
        }
    }

	private IEnumerator LoadTexAsync(AssetBundle bundle, string assetName, System.Type type,UITexture tex, Vector3 scale)
	{
		// Loads the asset synchronously even though the method is a coroutine; the yield at the
		// end only defers completion by one frame.
		tex.mainTexture  = bundle.Load(assetName) as Texture;
		//由于UITexutre.MakePixelPerfect 中Vector3.one写成Vector3.zero,所以需要重新设置
		tex.transform.localScale = Vector3.one; 
		// A zero scale means the texture keeps its own pixel size; otherwise scale.x and scale.y
		// give width and height, for example (128, 64, 0) gives 128 by 64.
		if (scale == Vector3.zero)
		{
			tex.MakePixelPerfect();
		}
		else
		{
			tex.width = (int)scale.x;
			tex.height = (int)scale.y;
		}
		yield return null;
	}
    #endregion
    #region csv
    protected IEnumerator LoadTextAssetFromAssetBundle<T>(Hashtable hashTable, string url, int version, string assetName,int keyType) where T : BaseEntity, new()
    {
        AssetBundle bundle = AssetBundleManager.getAssetBundle(url, version);
         
        if (!bundle)
        {
			yield return StartCoroutine(AssetBundleManager.downloadAssetBundle(url, version));

            bundle = AssetBundleManager.getAssetBundle(url, version);

			// Unlike the texture path, this yields, so the caller resumes only after the Hashtable
			// is filled.
			yield return StartCoroutine(LoadTextAssetAsync<T>(bundle, assetName, typeof(TextAsset), hashTable, keyType));
        }
        else
        {
			yield return StartCoroutine(LoadTextAssetAsync<T>(bundle, assetName, typeof(TextAsset), hashTable, keyType));
        }
    }
	private IEnumerator LoadTextAssetAsync<T>(AssetBundle bundle, string assetName, System.Type type, Hashtable hashTable, int keyType = 1) where T : BaseEntity, new()
	{
		AssetBundleRequest request = bundle.LoadAsync(assetName, type);
		yield return request;
		// The asset is cast to TextAsset, and keyType is passed on to Helper.LoadCsv.
		Helper.LoadCsv<T>(request.asset as TextAsset, hashTable, keyType); 
		
	}
    #endregion

    #region bundles

    //加载一个关卡异步   场景cocos
	protected void LoadSceneAsync(string sceneName)
	{
		StartCoroutine(LoadAsync(sceneName));
	}

    protected IEnumerator LoadAsync(string sceneName)
    {
        Debug.Log("LoadSceneAsync" + sceneName);
        async = Application.LoadLevelAsync(sceneName);
        yield return async;
    }

    protected IEnumerator DownLoad(string url, int version)
    {
        yield return StartCoroutine(AssetBundleManager.downloadAssetBundle(url, version));
    }
    /// <summary>
    /// 下载全部Bags语言包
    /// </summary>
    /// <param name="url"></param>
    protected IEnumerator DownLoadBags(string url)
    {
        string down_url = string.Empty;
        Debug.Log("ResUpdate.AssetResList" + ResUpdate.AssetResList.Count);
        foreach (DictionaryEntry di in ResUpdate.AssetResList)
        {
            string bagName = (string)di.Key;
            Bag b = (Bag)di.Value;

            mBag = b;
            string secondDir = Helper.GetAssetBundleSecondDir();

            // Builds each address as url, then the second directory from Helper, then the bag name
            // and ".unity3d".
            down_url = url + secondDir + bagName + ".unity3d";

            // Publishes the current bag name to Loading before its download starts.
            Loading.mbagName = bagName;
            yield return StartCoroutine(DownLoad(down_url, b.version));
        }

    }
    #endregion
}
