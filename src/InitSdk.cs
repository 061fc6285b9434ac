/*
 * Lazily created singleton that starts the third-party SDK only when ChannelIDPool has channel
 * info, and forwards login requests to ThirdSDK.
 */
using UnityEngine;


/// <summary>
/// 初始化sdk
/// </summary>
public class InitSdk
{
    private static InitSdk mInitSdk;

	public InitSdk()
	{
	}

    /// <summary>
    /// 单例构造函数
    /// </summary>
    public static InitSdk Instance
    {
        get
        {
            if (mInitSdk == null)
            {
                mInitSdk = new InitSdk();
            }
            return mInitSdk;
        }
    }

    /// <summary>
    /// 初始化第三方SDK用到的数据
    /// </summary>
    public void InitData(GameObject XM_U3D_GAMEOBJECT_NAME)
    {
        //初始化中间层用到的数据
        InitThirdSDK(XM_U3D_GAMEOBJECT_NAME);
    }

    /// <summary>
    /// 具体第三方初始化
    /// </summary>
    private void InitThirdSDK(GameObject XM_U3D_GAMEOBJECT_NAME)
    {
        // Null info means SdkConfig.SDKName was empty, so the SDK is not initialised.
        ChannelIDPool.CIDInfo tempInfo = ChannelIDPool.Instance.GetCurInfo();
        if (tempInfo != null)
        {
            ThirdSDK.Instance.InitSDK();
        }
    }

    /// <summary>
    /// 使用第三方SDK登录
    /// </summary>
    public void DoThirsdSDKLogin()
    {
        // Calls login without checking channel info; ResUpdate.Init checks it before calling.
        ThirdSDK.Instance.Login();
    }
}
