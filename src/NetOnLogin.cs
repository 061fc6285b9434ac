/*
 * Manages a SmartFox login connection: it builds a client, connects to either the configured login
 * address or the chosen game server, sends a login request, and turns the server's login-error
 * replies into calls on virtual hooks that subclasses override. Send stores the request, then
 * either sends it on the live connection or rebuilds the client through OnReConnect and Connect,
 * after which OnConnection sends the stored request or a preset data request. Failed connections
 * retry through RequestData, which may first fetch a replacement address, and a tip box appears
 * after three failures in a row. FixedUpdate pumps SmartFox events, hides the activity indicator
 * after a timeout and retries the connection every 10 seconds until ResUpdate.IsInit is set.
 */
using UnityEngine;
using Sfs2X.Core;
using System.Collections;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X;
using System;

public class NetOnLogin : BaseMono
{
    /// <summary>
    /// Last request built by Send; StartGameRightNow resends it once a rebuilt connection succeeds.
    /// </summary>
    protected LoginRequest LoginData;
    protected SmartFox smartFox;
    /// <summary>
    /// Set by IsShowActivity(true) to one second past the current time; FixedUpdate hides the
    /// indicator once more than 10 seconds have passed since this value, so about 11 seconds after
    /// it was shown.
    /// </summary>
    private float SendTime = 0.0f;
    /// <summary>
    /// Time of the last connect attempt or retry check; FixedUpdate waits 10 seconds past it before
    /// retrying.
    /// </summary>
    private float mTimeout;
    /// <summary>
    /// 是否正在登录
    /// </summary>
    protected bool isLogining;

    bool debug=false;
    /// <summary>
    /// Which host Connect uses: 0 for SystemConfig.URL, 1 for GlobalData.curServer.ip; retries
    /// reuse it.
    /// </summary>
    protected int mType = 0;
    /// <summary>
    /// Starts false and is only ever set true, after a successful connection or address fetch;
    /// while false, RequestData(object) fetches an address before reconnecting.
    /// </summary>
    private bool get_new_ip = false;
    /// <summary>
    /// Count of consecutive failed connections, reset to 0 on success.
    /// </summary>
    int index = 0;

    void Start()
    {
        // With mTimeout at 0, the first retry in FixedUpdate can happen once Time.time passes 10
        // unless Connect sets it earlier.
        mTimeout=0;
    }

    void FixedUpdate()
    {
        if (smartFox != null)
        {
            // SmartFox queues its events until ProcessEvents runs, so the handlers registered in
            // RegisterSFSEvent only fire from here.
            smartFox.ProcessEvents();//走服务器时间
        }
        if (SendTime != 0 && Time.time - SendTime > 10)// 超时10秒的操作
        {
            SendTime = 0;
            // Hiding the indicator also clears isLogining, which lets RequestData() send again.
            IsShowActivity(false);
        }
        if (!ResUpdate.IsInit && Time.time - mTimeout > 10) //初始化全局变量需要时间
        {
            mTimeout = Time.time;
            if (smartFox == null || !smartFox.IsConnected)//连接失败
            {
                // A string argument binds to the RequestData(object) overload, so this retries the
                // connection rather than sending a data request.
                RequestData("");
            }
        }
    }

    public void Send(string userName, string pwd, string Configs, ISFSObject data, int type = 0)
    {
        // The flag blocks RequestData() from sending a second request while this one is pending.
        isLogining = true;
        IsShowActivity(true);
        mType = type;
        LoginData = new LoginRequest(userName, pwd, Configs, data);
        Debug.Log("userName"+userName);
        Debug.Log(type + ":userName" + userName);
        Debug.Log(type + ":smartFox.CurrentIp"+ (smartFox != null ? smartFox.CurrentIp : null));
        Debug.Log(type + ":SystemConfig.URL"+SystemConfig.URL);
        if (smartFox != null&& GlobalData.curServer!=null)
        {
            Debug.Log(type + ":smartFox.CurrentIp" + smartFox.CurrentIp + "Configs:"+ GlobalData.curServer.ip);
        }
        // Reconnects when there is no connection or it points at a different host than the type
        // requires (type 0 against SystemConfig.URL, type 1 against the current server's IP); the
        // stored LoginData is then sent by StartGameRightNow after connecting, or replaced by a
        // data request if no server is chosen.
        if (smartFox == null || !smartFox.IsConnected)//如果断开连接
        {
            Debug.Log("0");
            OnReConnect(type);
       
        }
        else if(type==0&&smartFox.CurrentIp!= SystemConfig.URL)
        {
            Debug.Log("1");
            OnReConnect(type);

        }
        else if(type == 1&& GlobalData.curServer != null&& smartFox.CurrentIp!= GlobalData.curServer.ip)
        {
            Debug.Log("2");
            OnReConnect(type);

        }
        else
        {
            Debug.Log("3");
            smartFox.Send(new LoginRequest(userName, pwd, Configs, data));
        }


    }

    /// <summary>
    /// 连接到服务器
    /// </summary>
    public void ConnectToServer()
    {
        Debug.Log("SmartFoxConnection.IsInitialized" + (SmartFoxConnection.IsInitialized));//连接成功的属性
        // A fresh client replaces any earlier reference without unregistering or disconnecting it,
        // unlike OnReConnect.
        smartFox = new SmartFox(debug);
        RegisterSFSEvent();
        Debug.Log("smartFox.IsConnected" + smartFox.IsConnected);
        Connect(smartFox, 0);
    }

    /// <summary>
    /// 连接
    /// </summary>
    protected void Connect(SmartFox smartFox, int type)
    {
        Debug.Log("smartFox.IsConnected" + smartFox.IsConnected+ "type" + type); 
        IsShowActivity(true);
        mType = type;
        // Only an unconnected client is connected; on a live one this only shows the indicator and
        // sets mType.
        if (smartFox != null && (!smartFox.IsConnected))
        {
            if (GlobalData.curServer != null)
            {
                Debug.Log("OnReConnect" + GlobalData.curServer.name + ":" + GlobalData.curServer.ip);
            }

            string host = string.Empty;
            if (type == 0)
            {
                host = SystemConfig.URL;
            }
            else if (type == 1)
            {
                if (GlobalData.curServer != null)
                {
                    host = GlobalData.curServer.ip;
                }
                else
                {
                    // Type 1 without a chosen server falls back to the login address, so mType
                    // becomes 0.
                    OnReConnect(0);
                    return;
                }
                
            }
            Debug.Log("smartFox.Connect_1:" + host + ";Config.port:" + Config.port);

            // Recording the attempt time keeps FixedUpdate from starting another retry within 10
            // seconds.
            mTimeout = Time.time;
            smartFox.Connect(host, Config.port);
            Debug.Log("smartFox.Connect_2:" + host + ";Config.port:" + Config.port);
        }
    }

    protected void OnReConnect(int type)
    {

        if (smartFox != null)
        {
            // Listeners are removed before disconnecting so the old client's events no longer
            // reach these handlers.
            UnregisterSFSSceneCallbacks();
            if (smartFox.IsConnected)
            {
                smartFox.Disconnect();
                Debug.Log("reconnect disconnect!");

            }
            smartFox = null;
        }
        smartFox = new SmartFox(debug);
        RegisterSFSEvent();
        Connect(smartFox, type);
    }
    void OnDisable()
    {
        // Stops any DetectNetwork or NetworkTip coroutine started by this behaviour.
        StopAllCoroutines();
    }

    void UnregisterSFSSceneCallbacks()
    { 
        smartFox.RemoveAllEventListeners();
    }

    private void RegisterSFSEvent()
    {
        smartFox.AddEventListener(SFSEvent.CONNECTION, OnConnection);

        smartFox.AddEventListener(SFSEvent.LOGIN, OnLogin);
        smartFox.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
    }

    public void OnConnection(BaseEvent evt)
    {
        Debug.Log("OnConnection");
        IsShowActivity(false);
        // The CONNECTION event carries a success flag and, on failure, an error message.
        bool success = (bool)evt.Params["success"];
        string error = (string)evt.Params["errorMessage"];
        Debug.Log("Is_Success" + success);
        if (success)
        {
            get_new_ip = true;
            index = 0;
            // Publishes the live client so other code can use SmartFoxConnection.Connection.
            SmartFoxConnection.Connection = smartFox;
            // With no server chosen yet, a preset data request is sent; otherwise the request
            // saved by Send is sent.
            if (GlobalData.curServer == null)
            {
                RequestData();
            }
            else
            {
                StartGameRightNow();
            }
        }
        else
        {
            index++;
            // Failures 1 and 2 retry through RequestData(null); the third shows the tip box, and
            // since index is not reset there, every further failure shows it again until a
            // connection succeeds.
            if (index > 2)
            {
                PopupConnectionLostTip(error);
            }
            else
            {
                RequestData(null);
            }
        }
    }

    void PopupConnectionLostTip(string errorMessage)
    {
        Debug.Log("errorMessage:" + errorMessage);
        CrashlLog.SaveLog("-[" + errorMessage + "]-", "");   //服务器网络断开，且重试3次
        IsShowActivity(false);
        // Lets a later RequestData() send again after giving up.
        isLogining = false;
        StartCoroutine(NetworkTip());
    }

    public void ReConnect(ISFSObject dt)
    {
        OnReConnect(mType);
    }

    IEnumerator NetworkTip()
    {
        WWW w = new WWW("http://login.example");
        yield return w;
        // A successful web fetch means the network works, so the tip reports the server as the
        // problem, using the current server's prompt when one is chosen; before ResUpdate.IsInit
        // is set, ReConnect is passed as both callbacks of the box.
        if (w.error == null)//网络是没问题的，请求登录服务器失败
        {
            if (ResUpdate.IsInit)
            {

                SmallUI.Instance.PopUpTipBox("Tip_box_title_4", GlobalData.curServer != null ? GlobalData.curServer.GetPrompt() : "Tip_box_message_4", null, null, null, 1);//服务器维护
            }
            else
            {
                SmallUI.Instance.PopUpTipBox("Tip_box_title_4", GlobalData.curServer != null ? GlobalData.curServer.GetPrompt() : "Tip_box_message_4", null, ReConnect, ReConnect, 1);//服务器维护
            }
        }
        else
        {
            if (ResUpdate.IsInit)
            {
                // Network-failure tip; before init RequestData is also passed as the second
                // callback.
                SmallUI.Instance.PopUpTipBox("Tip_box_title_7", Localization.Get("Tip_box_network_1"), null, RequestData, null, 1);//服务端连接中断
            }
            else
            {
                SmallUI.Instance.PopUpTipBox("Tip_box_title_7", Localization.Get("Tip_box_network_1"), null, RequestData, RequestData, 1);//服务端连接中断
            }
           
        }
    }

    void RequestData(object obj)
    {
        Debug.Log("RequestData_1_1");
        // An address fetch is done only while get_new_ip is false and SystemConfig.URL is set and
        // differs from the literal; otherwise the client is rebuilt directly.
        if (!get_new_ip && SystemConfig.URL!=null&&!SystemConfig.URL.Equals("203.0.113.10"))
        {
            StartCoroutine(DetectNetwork());   
        }
        else
        {
            OnReConnect(mType);
        }
        Debug.Log("RequestData_2");

    }

    IEnumerator DetectNetwork()
    {
        Debug.Log("DetectNetwork_1");
        WWW w = new WWW("https://login.example/mship.txt");
        yield return w;
        // On a failed fetch get_new_ip stays false, so the next RequestData fetches again.
        if (w.error == null)
        {
            get_new_ip = true;
            string url = w.text;
            // A changed address becomes SystemConfig.URL and is saved with UrlConfig.SaveSysCfg.
            if (!url.Equals(SystemConfig.URL))
            {
                UrlConfig.URL = w.text;
                SystemConfig.URL = UrlConfig.URL;
                UrlConfig.Version = SystemConfig.Version;
                Debug.Log("UrlConfig.URL" + UrlConfig.URL);
                UrlConfig.SaveSysCfg();
            }
           
        }
        Debug.Log("DetectNetwork_2");
        // Reconnects whether or not the fetch succeeded.
        OnReConnect(mType);
        Debug.Log("DetectNetwork_3");
    }

    void RequestData()
    {
        // Skipped while a login is pending; the request uses the preset Config name, password and
        // zone plus the statistics that SystemConfig.StatisticalInfo adds, and goes through Send
        // with type 0.
        if (!isLogining)
        {
            isLogining = true;
            ISFSObject dt = new SFSObject();
            SystemConfig.StatisticalInfo(dt);
            Send(Config.requestDataName, Config.presetPwd, Config.zone, dt);
            IsShowActivity(true);
        }
       
    }

    /// <summary>
    /// 连接上后立刻走流程
    /// </summary>
    void StartGameRightNow()
    {
        // Nothing is sent if Send has never been called.
        if (LoginData != null)
        {
            IsShowActivity(true);
            smartFox.Send(LoginData);
        }
    }
    /// <summary>
    /// 自身数据处理请求
    /// </summary>
    private void OnLogin(BaseEvent evt)
    {
        isLogining = false;
        IsShowActivity(false);
        ISFSObject dt = (SFSObject)evt.Params["data"];
        // After a successful login this component stops handling the connection's events; the
        // client stays in SmartFoxConnection.Connection.
        UnregisterSFSSceneCallbacks();//删除原来关于server监听的方法
        StartGameCallback(dt);
    }
    
    /// <summary>
    /// Empty hook, like the other virtual callbacks below; subclasses override them to act on the
    /// decoded replies from OnLoginError.
    /// </summary>
    public virtual void StartGameCallback(ISFSObject dt)
    {

    }
    public virtual void RegisterCallback(ISFSObject dt)
    {

    }
    public virtual void TryCallback(ISFSObject dt)
    {
    }
    public virtual void ServerListCallback(ISFSObject dt)
    {
    }
    public virtual void MaintainCallback(ISFSObject dt)
    {
    }
    public virtual void OnLoginCallback(ISFSObject dt)
    {
    }
    public virtual void UpgradeCallback(ISFSObject dt)
    {

    }
    public virtual void ChangePwdCallback(ISFSObject dt)
    {

    }


    public void OnLoginError(BaseEvent evt)
    {
        isLogining = false;
        IsShowActivity(false);
        string errorMessage = (string)evt.Params["errorMessage"];
        short errorCode = (short)evt.Params["errorCode"];
        Debug.Log("errorCode" + errorCode);
        Debug.Log(errorMessage);

        // The server returns its answers as the error message: fields split by ';', and the first
        // field split by '^' with arr[0] as the code. For example "3;a;b;c;d;e;7" gives arr ["3"],
        // assetslist "a", baglist "b", url "c", language "d", Config.down "e" and ServerVersion 7.
        string[] dataList = errorMessage.Split(';');//切成二次请求部分和真正的请求部分

        string[] arr = dataList[0].Split('^');

        Debug.Log("arr.Length"+ arr.Length + "arr[0]" + arr[0]);
        ISFSObject dt = SFSObject.NewInstance();
        dt.PutUtfString("errorMsg", errorMessage);
        if (arr.Length > 0)
        {
            string code = arr[0];
            Debug.Log("code" + code);
            if ("-1".Equals(code))//没有注册的情况
            {
                // Code -1 expects at least three '^' parts. For "-1^1^0^n^p", id 0 sends
                // RegisterCallback with type_reg 1 plus name "n" and password "p"; a positive id
                // instead sends TryCallback with id, name and password.
                int type_reg = int.Parse(arr[1]);
                int id = int.Parse(arr[2]);
                Debug.Log(id);
                if (id > 0)
                {
                    dt.PutInt("user_id", id);
                    dt.PutUtfString("user_name", arr[3]);
                    dt.PutUtfString("user_pwd", arr[4]);
                    TryCallback(dt);
                }
                else
                {
                    dt.PutInt("type_reg", type_reg);
                    // For type_reg 2 or 3, no name or password is read, so arr[3] and arr[4] are
                    // not needed.
                    if (type_reg != 3 && type_reg != 2)
                    {

                        dt.PutUtfString("user_name", arr[3]);
                        dt.PutUtfString("user_pwd", arr[4]);
                    }
                    RegisterCallback(dt);

                }
                
            }
            else if ("1".Equals(code))//封停
            {
                MaintainCallback(null);
            }
            else if ("2".Equals(code))//热更新
            {
                // The upgrade hook is called only when the code has exactly one extra part, the
                // download address.
                if (arr.Length == 2)
                {
                    dt.PutInt("Length", arr.Length);
                    dt.PutUtfString("UpgradeUrl", arr[1]);
                    UpgradeCallback(dt);
                }
            }
            else if ("3".Equals(code))//服务器列表。
            {
                // Code 3 needs at least five ';' fields; fields 5 to 8 are optional and read only
                // when present.
                string assetslist = dataList[1];
                string baglist = dataList[2];
                string url = dataList[3];
                string language = dataList[4];
                if (dataList.Length > 5)
                {
                    Config.down = dataList[5];
                }
                dt.PutUtfString("assetslist", assetslist);
                dt.PutUtfString("baglist", baglist);
                dt.PutUtfString("url", url);
                dt.PutUtfString("language", language);
                dt.PutClass("arr", arr);
               
                ServerListCallback(dt);

                if (dataList.Length > 6)
                {
                    Debug.Log("dataList:" + dataList.Length);
                    Config.ServerVersion = int.Parse(dataList[6]);
                    // The upgrade tip appears only when the server's version number is higher than
                    // Config.version; message and app address stay empty when fields 7 or 8 are
                    // missing.
                    if (Config.ServerVersion > Config.version)
                    {
                        string message = string.Empty;
                        string appUrl = string.Empty;
                        if (dataList.Length > 7)
                        {
                            message = dataList[7];
                        }
                        if (dataList.Length > 8)
                        {
                            appUrl = dataList[8];
                        }
                        ISFSObject paramse = new SFSObject();
                        paramse.PutUtfString("title", Helper.GetLocalizationValue("Tip_box_title_7"));
                        paramse.PutUtfString("message", message);
                        SmallUI.Instance.PopUpTipBox(paramse, appUrl, OnUpgrade, null, 3);
                    }
                }
              
            }
            else if ("4".Equals(code))//普通登录        
            {
                // sync_error is 0 for codes 4 and 15, 1 for codes 11 and 13, and 2 for code 12;
                // codes 4 and 15 also need name and password at arr[3] and arr[4].
                dt.PutInt("sync_error", 0);
                dt.PutUtfString("user_name", arr[3]);
                dt.PutUtfString("user_pwd", arr[4]);

                OnLoginCallback(dt);
            }
            else if ("11".Equals(code))//未注册
            {
                dt.PutInt("sync_error", 1);
                OnLoginCallback(dt);
            }
            else if ("12".Equals(code)) //密码错误
            {
                dt.PutInt("sync_error", 2);
                OnLoginCallback(dt);
            }
            else if ("13".Equals(code)) //验证码
            {
                dt.PutInt("sync_error", 1);
                ChangePwdCallback(dt);
            }
            else if ("15".Equals(code))//修改密码成功
            {
                dt.PutInt("sync_error", 0);
                dt.PutUtfString("user_name", arr[3]);
                dt.PutUtfString("user_pwd", arr[4]);
                ChangePwdCallback(dt);
            }
            else if ("99".Equals(code)) //tip操作
            {
                string title = string.Empty;
                string content = string.Empty;
                // Title and content come from the message only when there are at least four '^'
                // parts; "99^T^C" has three, so the localized defaults are shown.
                if (arr.Length > 3)
                {
                    title = arr[1];
                    content = arr[2];
                }
                else
                {
                    title = Helper.GetLocalizationValue("Tip_box_title_4");
                    content = Helper.GetLocalizationValue("Tip_box_message_4");
                }

                ISFSObject paramse = new SFSObject();
                paramse.PutUtfString("title", title);
                paramse.PutUtfString("message", content);
                SmallUI.Instance.PopUpTipBox(paramse, null, null, null, 1);
            }
            else if (errorCode == 6)
            {
                SmallUI.Instance.PopUpTipBox("Tip_box_title_1", "Tip_box_errorCode_6", null, null, null, 1);
            }
            else if (errorCode == 4)
            {
                SmallUI.Instance.PopUpTipBox("Tip_box_title_1", "Tip_box_errorCode_4", null, null, null, 1);
            }
            else
            {
                ErrorCallback(dt);
            }
        }
        else if (errorCode == 6)
        {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_1", "Tip_box_errorCode_6", null, null, null, 1);
        }
        else if (errorCode == 4)
        {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_1", "Tip_box_errorCode_4", null, null, null, 1);
        }
        else
        {
            ErrorCallback(dt);
        }

    }

    /// <summary>
    /// 热更新下载：使用外部浏览器进行下载
    /// </summary>
    /// <param name="obj"></param>
    void OnUpgrade(object obj)
    {
        string url = (string)obj;
        // An empty address, as when the version reply has no app address field, opens nothing.
        if (url != string.Empty)
        {
            Application.OpenURL(url);
        }
    }
    public virtual void ErrorCallback(ISFSObject dt)
    {

    }



    private void IsShowActivity(bool Isbool)
    {
        if (Isbool)
        {
            // The extra second delays the FixedUpdate timeout, so the indicator is hidden about 11
            // seconds after it appears.
            SendTime = Time.time + 1;
        }
        else
        {
            // Hiding the indicator doubles as ending the pending login, so every hide path also
            // clears isLogining.
            isLogining = false;
        }
        SmallUI.Instance.IsShowActivity(Isbool);
    }

    void OnLoginOut(ISFSObject dt)
    {
        // Sends the logout on the client this component currently holds.
        Helper.SendLoguotRequest(smartFox);
    }
}
