/*
 * Exposes the channel's SDK feature switches as yes/no queries, read once from SdkConfig into a
 * lazily created singleton. The Instance getter builds the object and calls InitData on first
 * access, and every query then goes through GetCurInfo, which returns that single cached CIDInfo.
 * When SdkConfig.SDKName is empty no info is built, and each query falls back to its own default.
 */
using System;
using UnityEngine;
using Sfs2X;
using Sfs2X.Entities;


class ChannelIDPool
{
    /// <summary>
    /// Holds the SDK name and five feature flags. Its setters are public, so a caller that changes
    /// the object returned by GetCurInfo changes the answers of every later query.
    /// </summary>
    public class CIDInfo
    {
        public CIDInfo(string _sdkName, bool _bNeedLogin, bool _bUseSDKChooseMoneyUI, bool _bUseSDKPayUI, bool _bUseSDKChangeAccount, bool _bUseSDKPersonalCenter)
        {
            sdkName = _sdkName;
            bNeedLogin = _bNeedLogin;
            bUseSDKChooseMoneyUI = _bUseSDKChooseMoneyUI;
            bUseSDKPayUI = _bUseSDKPayUI;
            bUseSDKChangeAccount = _bUseSDKChangeAccount;
            bUseSDKPersonalCenter = _bUseSDKPersonalCenter;
        }
        //-------------成员------------------------
        public string sdkName{get;set;}//游戏SDK名字
        public bool bNeedLogin { get; set; }//是否需要SDK登录
        public bool bUseSDKChooseMoneyUI { get; set; }//是否使用SDK自带的选钱界面
        public bool bUseSDKPayUI { get; set; }//是否使用SDK支付界面
        public bool bUseSDKChangeAccount { get; set; }//是否可以使用SDK账号切换接口
        public bool bUseSDKPersonalCenter { get; set; }//是否可以使用SDK个人中心接口
    }

    private CIDInfo m_Info;

    //--------------单态---------------
    private static ChannelIDPool s_instance = null;
    public static ChannelIDPool Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new ChannelIDPool();
                s_instance.InitData();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Runs only from the Instance getter, so SdkConfig is read once per process and later changes
    /// to it are not picked up.
    /// </summary>
    private void InitData()
    {
        if (!SdkConfig.SDKName.Equals(string.Empty) && m_Info == null)
        {
            Debug.Log("SDKName:" + SdkConfig.SDKName);
            m_Info = new CIDInfo(SdkConfig.SDKName, SdkConfig.IsNeedLogin, SdkConfig.IsUseSDKChooseMoneyUI, SdkConfig.IsUseSDKPayUI, SdkConfig.IsUseSDKChangeAccount, SdkConfig.IsUseSDKPersonalCenter);
        }
        else 
        {
            Debug.Log("SDKName:String.Empty");
        }
    }


    /// <summary>
    /// Returns the cached info whatever CID is passed; it is null when SDKName was empty at first
    /// access.
    /// </summary>
    public CIDInfo GetInfo(string CID)
    {       
        return m_Info;
    }

    /// <summary>
    /// 获得当前渠道号对应的信息
    /// </summary>
    /// <returns></returns>
    public CIDInfo GetCurInfo()
    {
    	CIDInfo info = GetInfo(SdkConfig.SDKName);
        return info;
    }

    /// <summary>
    /// 是否需要SDK帐号登录
    /// </summary>
    /// <returns></returns>
    public bool IsThirsdSDKLogin()
    {
        CIDInfo info = GetCurInfo();
        bool bRet = (info != null && info.bNeedLogin == true);
        return bRet;
    }

    /// <summary>
    /// SDK账号可以切换（显示切换账号的UI）
    /// </summary>
    public bool IsUseChangeAccount()
    {
        CIDInfo info = GetCurInfo();
        // Unlike the other queries, a missing info counts as true here, so without a configured
        // SDK the change-account UI is shown.
        bool bRet = (info == null || info.bUseSDKChangeAccount == true);
        return bRet;
    }
    
    /// <summary>
    /// 是否使用SDK个人中心
    /// </summary>
    /// <returns></returns>
    public bool IsUseThirsdPersonalCenter()
    {
        CIDInfo info = GetCurInfo();
        bool bRet = (info !=null && info.bUseSDKPersonalCenter == true);
        return bRet;
    }

    /// <summary>
    /// 是否使用SDK界面选钱
    /// </summary>
    /// <returns></returns>
    public bool IsUseThirsdChooseMoneyUI()
    {
        CIDInfo info = GetCurInfo();
        bool bRet = (info!=null && info.bUseSDKChooseMoneyUI == true);
        return bRet;
    }

    /// <summary>
    /// 是否使用sdk支付界面
    /// </summary>
    /// <returns></returns>
    public bool IsUseThirdPayUI()
    {
        CIDInfo info = GetCurInfo();
        if (info!=null&& info.bUseSDKPayUI == true)
        {
            return true;
        }

        return false;
    }
}
