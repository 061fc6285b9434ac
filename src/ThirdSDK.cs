using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using System;

/// <summary>
/// Singleton bridge to the native Android SDK class. Each public *Callback method forwards its
/// string to Delegate and then logs it.
/// </summary>
public class ThirdSDK : MonoBehaviour
{
    public const string GAME_OBJECT_NAME = "THIRDSDK_GAME_OBJECT";
    
    private static ThirdSDK s_instance = null;
#if UNITY_ANDROID && !UNITY_EDITOR
    private static AndroidJavaClass s_jc = new AndroidJavaClass("com.alnonia.meishuihu.main.SDKManager"); 
#else
    private static AndroidJavaClass s_jc = null;
#endif
    public ThirdSDKDelegate Delegate { get; set; }
    private bool m_bInit = false;

    /// <summary>
    /// Reuses a ThirdSDK already in the scene. If there is none, it creates one on a new object
    /// kept across scene loads, so the instance and its Delegate outlive scene changes.
    /// </summary>
    public static ThirdSDK Instance
    {
        get
        {
            Debug.Log("fff");
            if (s_instance == null)
            {
                s_instance = FindObjectOfType(typeof(ThirdSDK)) as ThirdSDK;
            }
            if (s_instance == null)
            {
                GameObject go = new GameObject(GAME_OBJECT_NAME);
                s_instance = go.AddComponent<ThirdSDK>();
                DontDestroyOnLoad(go);
            }
            return s_instance;
        }
    }

    public ThirdSDKDelegate GetDelegate()
    {
        if (ChannelIDPool.Instance.IsThirsdSDKLogin())
        {
            return new ThirdSDKLoginDel();
        }
        else
        {
            return new ThirdSDKLoginDel();
        }
    }


    /// <summary>
    /// Delegate is replaced on every call, which resets IsLoginWhenInitEnd to false. Native init
    /// runs at most once. m_bInit is set even on non-Android platforms, so later calls there pass
    /// the guard and do nothing.
    /// </summary>
    public void InitSDK()
    {
        Delegate = GetDelegate();
        Debug.Log("InitSDK_SDKType");

        if (!m_bInit)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                string userData = String.Empty;
                string sdkName = SdkConfig.SDKName;
                Debug.Log("InitSDK" + sdkName + " userData:" + userData);
                // initSDK with the configured SDK name is called before init.
                s_jc.CallStatic("initSDK", new object[] { sdkName});
                if (userData == null)
                 {
                    userData = String.Empty;
                }
                s_jc.CallStatic("init", new object[] { userData });
                Debug.Log("init finidsh");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
            }
        }
        m_bInit = true;
    }

    /// <summary>
    /// Until InitSDK has run, this only logs and returns. Only Android forwards the string.
    /// </summary>
    public void SubmitExtendData(string UserData)
    {
        if (!m_bInit)
        {
            Debug.Log("please call InitSDK method first");
            return;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            s_jc.CallStatic("submitExtendData", new object[] { UserData});
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {

        }
    }

    public void Login()
    {
        // Unlike the other calls, this goes ahead when either InitSDK has run or ResUpdate.IsInit
        // is set.
        if (!m_bInit && !ResUpdate.IsInit)
        {
            Debug.Log("please call InitSDK method first");
            return;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            s_jc.CallStatic("login");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {

        }
    }

    public void EnterUserCenter()
    {
        if (!m_bInit)
        {
            Debug.Log("please call InitSDK method first");
            return;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            s_jc.CallStatic("enterUserCenter");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {

        }
    }


    public void Logout()
    {
        if (!m_bInit)
        {
            Debug.Log("please call InitSDK method first");
            return;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            s_jc.CallStatic("logout");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {

        }
    }

    public void Exit()
    {
        if (!m_bInit)
        {
            Debug.Log("please call InitSDK method first");
            return;
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            s_jc.CallStatic("exit");
        }
    }

    public void StartPayment(int money, string strUserData, string extInfo = "")
    {
        if (!m_bInit)
        {
            Debug.Log("please call InitSDK method first");
            return;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            // The arguments go to native startPay in this order. extInfo is empty unless the
            // caller passes one.
            s_jc.CallStatic("startPay", new object[] { money, strUserData, extInfo });
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
    }

    public void LoginCallback(string strData)
    {
        if (Delegate != null)
        {
            // This flag is set before forwarding, so a later successful InitCallback on the same
            // delegate calls Login again.
            Delegate.IsLoginWhenInitEnd = true;
            Delegate.LoginCallback(strData);
        }
        Debug.Log("LoginCallback" + strData);
    }

    public void LogoutCallback(string strData)
    {
        if (Delegate != null)
        {
            Delegate.LogoutCallback(strData);
        }
        Debug.Log("LogoutCallback" + strData);
    }

    public void EnterUserCenterCallback(string strData)
    {
        if (Delegate != null)
        {
            Delegate.EnterUserCenterCallback(strData);
        }
        Debug.Log("EnterUserCenterCallback" + strData);
    }

    public void InitCallback(string strData)
    {
        if (Delegate != null)
        {
            Delegate.InitCallback(strData);
        }
        Debug.Log("InitCallback" + strData);
    }

    public void PaymentCallback(string strData)
    {
        if (Delegate != null)
        {
            Delegate.PaymentCallback(strData);
        }
        Debug.Log("PaymentCallback" + strData);
    }

    public void ExtendDataCallback(string strData)
    {
        if (Delegate != null)
        {
            Delegate.ExtendDataCallback(strData);
        }
        Debug.Log("ExtendDataCallback" + strData);
    }

    public void QuitGameCallback(string strData)
    {
        if (Delegate != null)
        {
            Delegate.QuitGameCallback(strData);
        }
        Debug.Log("QuitGameCallback" + strData);
    }
}


/// <summary>
/// Base with no-op handlers. Subclasses override only the callbacks they handle.
/// </summary>
public class ThirdSDKDelegate
{
    private bool m_bLoginWhenInitEnd = false;  //登录是否是在初始化之后
    public bool IsLoginWhenInitEnd
    {
        get { return m_bLoginWhenInitEnd; }
        set { m_bLoginWhenInitEnd = value; }
    }


    public virtual void LoginCallback(string strData) { }
    public virtual void LogoutCallback(string strData) { }
    public virtual void EnterUserCenterCallback(string strData) { }
    public virtual void InitCallback(string strData) { }
    public virtual void PaymentCallback(string strData) { }
    public virtual void ExtendDataCallback(string strData) { }
    public virtual void QuitGameCallback(string strData) { }
}



public class ThirdSDKLoginDel : ThirdSDKDelegate
{

    /// <summary>
    /// Resets nCode to -1 and strMsg to empty, then fills them from "errorcode" and "errormsg". A
    /// missing errorcode leaves -1, which callers treat as failure. A non-numeric one makes
    /// Int32.Parse throw FormatException.
    /// </summary>
    public void initErrorCodeMsg(ref int nCode, ref string strMsg, JSONObject obj)
    {
        nCode = -1;
        strMsg = string.Empty;
        if (obj.GetField("errorcode") != null) {
            nCode = Int32.Parse(obj.GetField("errorcode").str);            
        } else {
             Debug.Log("obj.GetField(\"errorcode\") != null");
        }
        if (obj.GetField("errormsg") != null) {
             strMsg = obj.GetField("errormsg").str;
        } else {
            Debug.Log("obj.GetField(\"errormsg\") != null");
        }
    }
    

    public override void LoginCallback(string strData)
    {
        Debug.Log("strData" + strData);
        JSONObject objects = new JSONObject(strData);
        objects.print();

        int nCode = -1;
        string strMsg = string.Empty;
        initErrorCodeMsg(ref nCode, ref strMsg, objects);
        // Only errorcode 0 continues. Any other code, including a missing one, shows the localized
        // LoginError toast and stops.
        if (nCode != 0) {
            Debug.Log("LoginCallback errorCode " + nCode + " errorMsg " + strMsg);
            UIToast.Create(Helper.GetLocalizationValue("LoginError"));
            return;
        }

        // Every other field is copied as a UTF string, so the server gets the SDK login fields
        // without errorcode and errormsg. For example, {"errorcode":"0","uid":"42"} sends only
        // uid=42.
        Dictionary<string, string> dic = objects.ToDictionary();
        ISFSObject objs = new SFSObject();
        foreach(KeyValuePair<string, string> pair in dic) {
            if (pair.Key.Equals("errorcode") || pair.Key.Equals("errormsg")) {
                continue;
            }
            objs.PutUtfString(pair.Key, pair.Value);
            Debug.Log("【Dictionary】:" + pair.Key + ":" + pair.Value + "\n");
        }

        OnLoginSdk(objs);

    }

    /// <summary>
    /// On success, clears the stored SDK name, password and saved user info, then reloads the game.
    /// On failure, it shows a toast and keeps the session.
    /// </summary>
    public override void LogoutCallback(string strData)
    {
        Debug.Log("strData" + strData);
        JSONObject objects = new JSONObject(strData);
        objects.print();
        int nCode = -1;
        string strMsg = string.Empty;
        initErrorCodeMsg(ref nCode, ref strMsg, objects);
        if (nCode != 0) {
            UIToast.Create(Helper.GetLocalizationValue("Toast_box_logout_failure"));
            Debug.Log("LoginCallback errorCode " + nCode + " errorMsg " + strMsg);
            return;
        }

        LoginRegisterController.Instance.sdkname = string.Empty;
        LoginRegisterController.Instance.sdkpwd = string.Empty;
        LoginRegisterController.Instance.SaveUserInfo(string.Empty, string.Empty, 0, string.Empty);
        NetworkManager.Instance.ReloadGame(null);
    }

    public override void EnterUserCenterCallback(string strData)
    {

    }

    public override void ExtendDataCallback(string strData)
    {

    }

    public override void InitCallback(string strData)
    {
        Debug.Log("strData" + strData);
        JSONObject objects = new JSONObject(strData);
        int nCode = -1;
        string strMsg = string.Empty; 
        initErrorCodeMsg(ref nCode, ref strMsg, objects);
        // Login is called again only when init succeeded and a login callback has already reached
        // this delegate. Every other case just logs.
        if (nCode == 0 && IsLoginWhenInitEnd) {
            ThirdSDK.Instance.Login();
        }
        else {
            Debug.Log("InitCallback error" + strMsg);
        }
        
    }

    public override void QuitGameCallback(string strData)
    {
        // Exits without parsing strData.
        Helper.Exit();
    }

    public override void PaymentCallback(string strData)
    {
        Debug.Log("strData" + strData);
        JSONObject objects = new JSONObject(strData);
        int nCode = -1;
        string strMsg = string.Empty;
        initErrorCodeMsg(ref nCode, ref strMsg, objects);
        // Failures are only logged. Only errorcode 0 shows the pay_scene_1 toast.
        if (nCode != 0) {
            Debug.Log("PaymentCallback errorCode " + nCode + " errorMsg " + strMsg);
            return;
        }
        UIToast.Create(Helper.GetLocalizationValue("pay_scene_1"));
    }
    
    //登录服server
    public void OnLoginSdk(ISFSObject data)
    {
        // The statistics call gets the same object before it is sent to the server in Config.zone.
        SystemConfig.StatisticalInfo(data);
        LoginRegisterController.Instance.Send(Config.fanwesdkName, Config.presetPwd, Config.zone, data, 0);
        Debug.Log("OnLoginSdkIng");
    }
}
