/*
 * Keeps one SmartFox connection for the game, sends extension requests over it and routes replies
 * and server pushes to callbacks and UI handlers. SendRequest wraps each call in a SocketPackage
 * and stamps it with a rising eventindex. If a callback is given, the package is stored in
 * delegateTable so OnExtensionResponse can match the reply by that index, and it may cache the
 * reply in m_CacheList for a set interval. FixedUpdate drives the flow: it expires pending
 * requests in ProcessTimeOut, pumps SmartFox events and polls chat on a timer. A lost or failed
 * connection goes through OnReConnect, which builds a new SmartFox, connects to
 * GlobalData.curServer and logs in again with stored credentials; after a good login the last
 * unanswered package in mSocketPackage is sent again.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

/// <summary>
/// Only the first instance to run Awake becomes the static instance. Any later copy still runs its
/// own Start and FixedUpdate with its own fields.
/// </summary>
public class NetworkManager : MonoBehaviour
{     
    //请求超过15秒无响应视为超时，超时次数达到上限则自动重新连接
    private const int TimeOut = 15;
    /// <summary>
    /// num_over grows only on timeouts handled while SmallUI is showing, and drops to 0 on any
    /// extension reply or reconnect. From 0, the first two such timeouts raise it to 1 and 2; the
    /// third finds 2 &gt;= max_over and reconnects.
    /// </summary>
    private const int max_over = 2;

    static readonly float sendingPeriod = 30;

    bool running;

    static NetworkManager instance = null;

    private SmartFox smartFox;

    /// <summary>
    /// Maps an int eventindex to its SocketPackage, but only for requests sent with a callback.
    /// OnExtensionResponse and ProcessTimeOut remove entries; ClearDelegateTable empties it.
    /// </summary>
    private Hashtable delegateTable = new Hashtable();

    /// <summary>
    /// Incremented before every send, so the first request after a clear carries eventindex 1.
    /// Requests without callbacks also use up indices, so keys in delegateTable can have gaps.
    /// </summary>
    int EventIndex = 0;
    /// <summary>
    /// FixedUpdate adds Time.deltaTime here each step and sets it back to 0 when a chat poll is
    /// sent, so it holds the time since the last poll.
    /// </summary>
    float timeLastSending;//上一次加载聊天内容包的时间
    /// <summary>
    /// Holds the most recent package built by SendRequest until any extension reply clears it.
    /// OnLogin resends it, ProcessTimeOut reads its cache key, and OnApplicationPause reconnects
    /// when it is still set.
    /// </summary>
    private SocketPackage mSocketPackage;//old socket

    /// <summary>
    /// IsKey uses this window in seconds. With the default of 1, a second request with the same cmd
    /// 0.4 s after a pending one that has a callback is dropped without being sent.
    /// </summary>
    public float sendProtectTime = 1;//发送请求保护时间

    /// <summary>
    /// Keys are cmd alone, or an md5 of cmd plus the params' hex dump; values are CacheData entries
    /// filled when the reply arrives.
    /// </summary>
    public Hashtable m_CacheList = new Hashtable();//缓存列表

    //判断登陆了
    bool isLogining = false;

    /// <summary>
    /// Returns null until some instance has run Awake. On each read it fills a missing smartFox
    /// from the shared SmartFoxConnection.Connection.
    /// </summary>
    public static NetworkManager Instance { 
        get
        {
            if(instance!=null&&instance.smartFox==null)
            {                
                instance.smartFox = SmartFoxConnection.Connection;
            }
            return instance; }
    }

    int num_over = 0;

    /// <summary>
    /// Every Awake clears pending requests and resets EventIndex, even on an instance that does not
    /// become the singleton.
    /// </summary>
    void Awake()
    {
        Resources.UnloadUnusedAssets();
        if (!instance)
            instance = this;

        ClearDelegateTable();
    }
    /// <summary>
    /// Clears the static reference only when this object holds it, so destroying a duplicate keeps
    /// the live singleton.
    /// </summary>
    void OnDestroy()
    {
        if ((bool)instance && instance == this)
            instance = null;
    }

    /// <summary>
    /// Takes over the shared connection. Without one, it clears CrashlLog.s_bInit and loads the
    /// LoginRegister scene instead of subscribing.
    /// </summary>
    void Start()
    {        
		smartFox = SmartFoxConnection.Connection;		
		if (smartFox == null) 
		{
		    CrashlLog.s_bInit = false;
			//重启游戏，防止数据丢失
			Application.LoadLevel("LoginRegister");
			return;
        }
        // RemoveAllEventListeners drops every listener on this SmartFox object, including any
        // added elsewhere, so subscribing twice cannot double the handlers.
        UnsubscribeDelegates();
        // IsLogin is left false, so LOGIN and LOGIN_ERROR on this connection are only handled
        // after a reconnect.
        SubscribeDelegates();
       
        running = true;
    }
    /// <summary>
    /// Overload with one object argument so the reconnect can be passed where a callback with a
    /// parameter is expected.
    /// </summary>
    void OnReConnect(object obj)
    {
        OnReConnect();
    }

    /// <summary>
    /// Tears down the current connection and starts a fresh one. The result comes back through
    /// OnConnection, which logs in through AgainLogin; SmartFoxConnection.Connection is only
    /// replaced once that connection succeeds.
    /// </summary>
    void OnReConnect()
    {
        if (SmallUI.Instance && SmallUI.Instance.cannotClick&&SmallUI.Instance.cannotClick.activeInHierarchy)
        {
            SmallUI.Instance.cannotClick.SetActive(false);
        }  
        isLogining = false;
        Debug.Log("重新连接:"+num_over);
        num_over = 0;
        if (smartFox != null)
        {
            // Listeners are removed before Disconnect so events from the old object, such as a
            // lost-connection event, no longer reach OnConnectionLost and start this method again.
            UnsubscribeDelegates();
            Debug.Log("reconnect disconnect!" + smartFox.IsConnected);
            if (smartFox.IsConnected)
                smartFox.Disconnect();
            smartFox = null;
        }

        smartFox = new SmartFox(false);
        // Passing true adds the login listeners. OnLogin and OnLoginError each remove both after
        // the first result, so they act once per reconnect.
        SubscribeDelegates(true);
        Connect(smartFox);
    }

    /// <summary>
    /// Does nothing when the client is already connected. Without a selected server it only logs;
    /// otherwise it connects to that server's ip on Config.port.
    /// </summary>
    void Connect(SmartFox smartFox)
    {
        if (smartFox != null)
        {
            if (!smartFox.IsConnected)
            {
                if (GlobalData.curServer != null)
                {
                    Debug.Log("OnReConnect" + GlobalData.curServer.name + ":" + GlobalData.curServer.ip);
                    string ip = string.Empty;                    
                    ip = GlobalData.curServer.ip;
                    smartFox.Connect(ip, Config.port);
                }
                else {
                    Debug.Log("Error:ip = null");
                }

            }
        }
    }


    /// <summary>
    /// SmartFox events are dispatched here through ProcessEvents, so every listener in this class
    /// runs inside FixedUpdate. Timeouts are checked before the step's events are pumped.
    /// </summary>
    void FixedUpdate()
    {
        if (smartFox != null)
        {            
            ProcessTimeOut();
            smartFox.ProcessEvents();
        }

        // Chat polling runs only after CrashlLog.s_bInit is set, and an intervaltime of 0 turns it
        // off. With intervaltime 5 and a 0.02 s step, about 250 steps pass before a poll; the same
        // step then adds its deltaTime to the timer it just reset.
        if(CrashlLog.s_bInit)
        {
            //定时拉取聊天新内容
            if (ChatMain.Instance.intervaltime != 0)
            {
                if (timeLastSending >= ChatMain.Instance.intervaltime)
                {
                    timeLastSending = 0;
                    OnChatSend();                    
                }
                timeLastSending += Time.deltaTime;
            }

        }
        Helper.OnBack();
    }


    /// <summary>
    /// Quits the application; the unused argument lets it be passed as a one-parameter callback.
    /// </summary>
    void OnCloseGame(object dt)
    {
        Application.Quit();
    }

    /// <summary>
    /// Sets GlobalData.sync_time only when the payload has the "t" key, so a missing key leaves the
    /// old value.
    /// </summary>
    void HandleSyncTime(ISFSObject dt)
    {
        if (dt.ContainsKey("t"))
        {
            int t = dt.GetInt("t");
            GlobalData.sync_time = t;
        }
    }

    void SubscribeDelegates(bool IsLogin = false)
    {
        smartFox.AddEventListener(SFSEvent.CONNECTION, OnConnection);
        smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        if (IsLogin)
        {
            smartFox.AddEventListener(SFSEvent.LOGIN, OnLogin);
            smartFox.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
        }
        smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
    }

    /// <summary>
    /// Removes both login listeners first, so a later login on this connection is not handled here.
    /// A sync_error of 0 resends the request that triggered the reconnect. A value of 2 in the
    /// CreateCharacter scene does nothing. Any other value shows a tip whose confirm runs
    /// ReloadGame.
    /// </summary>
    void OnLogin(BaseEvent evt)
    {
        Debug.Log("OnLogin");
        SmallUI.Instance.IsShowActivity(false);

        smartFox.RemoveEventListener(SFSEvent.LOGIN, OnLogin);
        smartFox.RemoveEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);

        isLogining = false;        
        ISFSObject sfsObject = (SFSObject)evt.Params["data"];
        int sync_error = sfsObject.GetInt("sync_error");
        Debug.Log(sfsObject.GetDump());
        if (sync_error == 0)
        {
            if (mSocketPackage != null)
            {                
                Debug.Log("mSocketPackage" + mSocketPackage.cmd);
                SendRequest(mSocketPackage);
               
            }
        }
        else if(sync_error == 2&&Application.loadedLevelName=="CreateCharacter")
        {
            //3、已存在
        }
        else
        {   
            SmallUI.Instance.PopUpTipBox("Tip_box_title_4", "Tip_box_message_8", null, new SmallUI.OnSure(ReloadGame), null, 1);
        }        
    }

    /// <summary>
    /// The error text is split on ';' and its first part on '^'; the code is the first field. For
    /// "16^x;..." the code is "16", and Config.down becomes "x", which AgainLogin sends back as
    /// "down". Every branch offers only ReloadGame.
    /// </summary>
    public void OnLoginError(BaseEvent evt)
    {
        String errorMessage = (string)evt.Params["errorMessage"];
        string[] messages = errorMessage.Split(';');
        string[] mestype = messages[0].Split('^');

        Debug.Log("OnLoginError");
        string code = mestype[0];
        Debug.Log("code:" + code);
        smartFox.RemoveEventListener(SFSEvent.LOGIN, OnLogin);
        smartFox.RemoveEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);

        SmallUI.Instance.IsShowActivity(false);
        isLogining = false;
        if ("16".Equals(code))// 验证登录失败, 需要更新
        {
            Config.down = mestype[1];

            Debug.Log("Config.down" + Config.down);
            SmallUI.Instance.PopUpTipBox("Tip_box_title_4", "Tip_box_error_16", null, new SmallUI.OnSure(ReloadGame), new SmallUI.OnSure(ReloadGame));
        }
        else
        {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_4", "Tip_box_message_8", null, new SmallUI.OnSure(ReloadGame), new SmallUI.OnSure(ReloadGame));
        }
    }
    /// <summary>
    /// Builds the login params from the statistics info, the server id and Config.down, then logs
    /// in with the stored user name and password into the current server's zone. It shows the
    /// activity indicator until OnLogin or OnLoginError hides it.
    /// </summary>
    void AgainLogin()
    {
        Debug.Log("AgainLoginisLogining" + isLogining);
        if (!isLogining)
        {
            SmallUI.Instance.IsShowActivity(true);
            isLogining = true;            
            ISFSObject sfsObject = new SFSObject();
            SystemConfig.StatisticalInfo(sfsObject);
            sfsObject.PutInt("serverid", GlobalData.curServer.id);
            sfsObject.PutUtfString("down", Config.down);
            string[] User = LoginRegisterController.Instance.GetUser();
            string user_name = User[0];
            string user_pwd = User[1];
            Debug.Log("user_name:" + user_name);
            smartFox.Send(new LoginRequest(user_name, user_pwd, GlobalData.curServer.GetZone, sfsObject));
        }
    }
    /// <summary>
    /// On success this SmartFox becomes the shared connection and a login follows. On failure
    /// PopupConnectionLostTip reconnects at once, so failed connects retry with no delay between
    /// attempts.
    /// </summary>
    public void OnConnection(BaseEvent evt)
    {
        bool success = (bool)evt.Params["success"];        
        SmallUI.Instance.IsShowActivity(false);
        Debug.Log("success"+success);
        if (success)
        {
            SmartFoxConnection.Connection = (SmartFox)smartFox;           
            AgainLogin();
        }
        else
        {            
             PopupConnectionLostTip();
        }
    }


    /// <summary>
    /// Shows no tip; it logs and goes straight to OnReConnect.
    /// </summary>
    void PopupConnectionLostTip()
    {
        Debug.Log("lose");
        OnReConnect();
    }

    void UnsubscribeDelegates()
    {
        smartFox.RemoveAllEventListeners();
    }


    /// <summary>
    /// Convenience overloads: an interval of 0 means no cache lookup or storage, and is_del
    /// defaults to false.
    /// </summary>
    public void SendRequest(ISFSObject data, string cmd, bool isShowActivity = false, OnLoadDataFinish onSuccess = null)
    {
        SendRequest(data, cmd, isShowActivity, onSuccess, 0, false);
    }

    public void SendRequest(ISFSObject data, string cmd, bool isShowActivity, OnLoadDataFinish onSuccess, float interval)
    {
        SendRequest(data, cmd, isShowActivity, onSuccess, interval, false);
    }

    /// <summary>
    /// Hands cached data to the callback only when is_del is true, adding an is_cache_del flag once
    /// so the callback can tell a cached result. With is_del false nothing is called, so a fresh
    /// cache hit in SendRequest ends with neither a callback nor a request.
    /// </summary>
    void Isdel(CacheData d,bool is_del, OnLoadDataFinish onSuccess)
    {
        Debug.Log("GetCache:" + d.key + ",interval:" + d.interval);
        if (is_del)
        {
            if (onSuccess != null)
            {
                if (d.data!=null&&!d.data.ContainsKey("is_cache_del"))
                {
                    d.data.PutBool("is_cache_del", true);
                }
                onSuccess(d.data);
            }
        }

    }
    /// <summary>
    /// Works in order: cache lookup, duplicate guard, package build, then a send or a reconnect. A
    /// cache hit or an IsKey match returns before mSocketPackage changes.
    /// </summary>
    public void SendRequest(ISFSObject data, string cmd, bool isShowActivity, OnLoadDataFinish onSuccess,float interval,bool is_del)
    {
        string key = string.Empty;       
        //第一步，遍历缓存
        if (interval != 0)
        {
            if (data != null)
            {
               // The hex dump is part of the key, so the same cmd with different params gets
               // separate cache entries.
               key = Helper.md5(cmd+ data.GetHexDump());
                   
            }
            else {
              key = cmd;                  
            }
          
            if (m_CacheList.ContainsKey(key))
            {
                CacheData c = (CacheData)m_CacheList[key];
                // Time here is Unity's Time.time. An entry stored at 100 with interval 30 is
                // served at 125 (25 <= 30), but a call at 131 sends a new request.
                if (Time.time - c.Time <= interval)
                {
                    Isdel(c, is_del, onSuccess);
                    return;
                }
            }
        }

        if (IsKey(cmd))
        {
            return;
        }

        SmallUI.Instance.IsShowActivity(isShowActivity);        
        if (data==null)
        {
            data = new SFSObject();
        }
        // Replaces the previous package, so only the most recent request can be resent after a
        // reconnect or read by the timeout fallback.
        mSocketPackage = null;
        Debug.Log("cmd" + cmd+",interval:"+interval+",is_del:"+is_del);
        mSocketPackage = new SocketPackage();
        if (data == null)
        {
            data = new SFSObject();
        }
        mSocketPackage.data = data;
        mSocketPackage.cmd = cmd;
        mSocketPackage.onSuccess = onSuccess;
        // data and Time stay empty until OnExtensionResponse stores the reply under this key.
        if (interval != 0)
        {
            CacheData c = new CacheData();
            c.key = key;
            c.interval = interval;
            c.isdel = is_del;
            mSocketPackage.CacheData = c;
        }
        else {

            mSocketPackage.CacheData = null;
        }
        // While disconnected the request is not sent now. OnReConnect leads to OnConnection,
        // AgainLogin and OnLogin, which resends mSocketPackage when sync_error is 0.
        if (smartFox == null || (smartFox != null && !smartFox.IsConnected))
        {
            Debug.Log("ReConnect");
            OnReConnect();
        }
        else
        {
            SendRequest(mSocketPackage);
        }

    }

    /// <summary>
    /// The eventindex and table entry are written on the mSocketPackage field, while the request is
    /// built from the argument. Every caller here passes mSocketPackage, so both are the same
    /// object.
    /// </summary>
    public void SendRequest(SocketPackage SocketPackage)
    {
        EventIndex++;
        mSocketPackage.data.PutInt("eventindex", EventIndex);
        if (SocketPackage.onSuccess != null)
        {
            // SendTime is set only for tracked packages. IsKey and ProcessTimeOut read it only
            // from table entries.
            mSocketPackage.SendTime = System.DateTime.Now;
            delegateTable[EventIndex] = mSocketPackage;
        }
        ExtensionRequest request = new ExtensionRequest(SocketPackage.cmd, SocketPackage.data);
        smartFox.Send(request);

    }
    /// <summary>
    /// One outgoing request: params, command name, send time, optional cache settings and the reply
    /// callback.
    /// </summary>
    public class SocketPackage
    {
        public ISFSObject data { get; set; }

        public string cmd { get; set; }

        public System.DateTime SendTime { get; set; }

        public CacheData CacheData { get; set; }

        public OnLoadDataFinish onSuccess { get; set; }

    }
    /// <summary>
    /// key, interval and isdel are set when the request is sent; data and Time (Unity seconds) are
    /// set when the reply is cached.
    /// </summary>
    public class CacheData
    {
        public ISFSObject data { get; set; }
        public float Time { get; set; }
        public float interval { get; set; }

        public string key { get; set; }
        public bool isdel { get; set; }
    }
    public delegate void OnLoadDataFinish(ISFSObject dt);  //当返回数据   

    /// <summary>
    /// Turns chat off and clears the activity list one frame later through the coroutine.
    /// </summary>
    public void RemoveAllObj()
    {
        ChatMain.SetChat(false);
        StartCoroutine(DeleteAllObj());
    }
    /// <summary>
    /// Waits one frame first. DestroyImmediate is needed because the loop checks childCount, which
    /// a deferred Destroy would not lower within the loop.
    /// </summary>
    IEnumerator DeleteAllObj()
    {
        yield return null;
        if (ActivityPage.Instance != null)
        {
            while (ActivityPage.Instance.mUIGrid.transform.childCount > 0)
            {
                DestroyImmediate(ActivityPage.Instance.mUIGrid.transform.GetChild(0).gameObject);
            }
            ActivityPage.Instance.mScrollView.ResetPosition();
        }
        else
        {
            print("ActivityPage = null");
        }
    }

    /// <summary>
    /// Scans every pending tracked request. Requests sent without a callback are never in the
    /// table, so they never block a repeat.
    /// </summary>
    public bool IsKey(string key)
    {
        foreach (DictionaryEntry de in delegateTable)
        {
            SocketPackage p = (SocketPackage)de.Value;
            if (p.cmd == key)
            {
                var nowTime = System.DateTime.Now;
                var result = nowTime.Subtract(p.SendTime);
                if (result.TotalSeconds < sendProtectTime)
                {
                    return true;
                }
            }
        }
        return false;
    }


    /// <summary>
    /// Finds at most one entry older than TimeOut per call because of the break, so several expired
    /// requests are removed one per fixed step.
    /// </summary>
    public void ProcessTimeOut()
    {
        int keytem = -1;
        SocketPackage tem = null;
        lock (delegateTable)
        {
            foreach (DictionaryEntry de in delegateTable)
            {
                SocketPackage p = (SocketPackage)de.Value;

                var nowTime = System.DateTime.Now;
                var result = nowTime.Subtract(p.SendTime);
                if (result.TotalSeconds > TimeOut)
                {
                    Debug.Log(de.Key);
                    tem = (SocketPackage)de.Value;
                    keytem = (int)de.Key;
                    break;
                }
            }
        }
        if (keytem != -1)
        {
            lock (delegateTable)
            {
                Debug.Log("Timeout:" + keytem);
                delegateTable.Remove(keytem);
                // While CrashlLog.s_bInit is false, a timed-out load command causes mSocketPackage
                // to be sent again instead of being counted.
                if (mSocketPackage != null && tem != null && !CrashlLog.s_bInit && tem.cmd == Comands.load)
                {
                    SendRequest(mSocketPackage);
                }
                else
                {                    
                    // The timeout counter and the reconnect only act while SmallUI is showing. In
                    // all other cases the entry is just dropped and cannotClick is hidden.
                    if (SmallUI.Instance && SmallUI.Instance.isShow)
                    {
                        if (num_over >= max_over)
                        {
                            OnReConnect();
                            UIToast.Create(Helper.GetLocalizationValue("Tip_box_network_3"));
                        }
                        else
                        {
                            //从缓存中读
                            if (mSocketPackage !=null && mSocketPackage.CacheData!=null
                                && tem.cmd != Comands.choose
                              && m_CacheList.ContainsKey(mSocketPackage.CacheData.key))
                            {
                                Isdel((CacheData)m_CacheList[mSocketPackage.CacheData.key], mSocketPackage.CacheData.isdel, mSocketPackage.onSuccess);
                            }
                            num_over++;
                        }                       
                        SmallUI.Instance.IsShowActivity(false);
                    }
                    if (SmallUI.Instance.cannotClick != null)
                    {
                        SmallUI.Instance.cannotClick.SetActive(false);
                    }
                }
            }
            // Every timeout, whichever branch ran, clears the battle flag.
            if (ControlFight.mControlFight != null)
            {
                ControlFight.mControlFight.Is_BattleIng = false;
            }
        }
    }

    /// <summary>
    /// 服务器错误
    /// </summary>
    public static void ServerError(string titleKey = "Tip_box_title_6",string msgKey = "Tip_box_message_47")
    {
        SmallUI.Instance.PopUpTipBox(titleKey, msgKey, null, null, null);
    }

    /// <summary>
    /// Any reply is taken as a sign the link is alive, so mSocketPackage and num_over are cleared
    /// first. The rest runs in order: error tips, time sync, callback dispatch and caching,
    /// activity indicator, push handlers, then the VIP level check.
    /// </summary>
    void OnExtensionResponse(BaseEvent evt)
    {
        // 收到扩张的应答，那么，检查一下是否有
        string cmd = (string)evt.Params["cmd"];
        ISFSObject dt = (SFSObject)evt.Params["params"];
        mSocketPackage = null;//收到应答清空old socket
        num_over = 0;

        int sync_error = dt.GetInt("sync_error");

        int last_vip_lv = 0;
        if (GlobalData.userInfo != null)
        {
            last_vip_lv = GlobalData.userInfo.vip_lv;
        }
        Debug.Log("sync_error:" + sync_error);
        
        if(cmd!=Comands.chatmsg&&cmd!=Comands.resetValue)
        {
            if (sync_error == 1)
            {
                ServerError("Tip_box_title_6", "Tip_box_message_47");
            }
            else if (sync_error == 1264)//银币不足
            {
                ServerError("so_much_silver_title", "so_much_silver_msg");
            }
        }     

        //刷新数据
        if (dt.ContainsKey("nextdaybuy"))
        {
            GlobalData.BuyNumList.Clear();
        }
        //服务器时间
        if (dt.ContainsKey("server_t"))
        {
            GlobalData.sync_time = dt.GetInt("server_t");
            // UTC ticks minus a fixed offset, divided by 10000, give milliseconds, and dividing
            // again by 1000 gives seconds. time_diff is server seconds minus local seconds:
            // server_t 1000 against a local 990 gives 10.
            long ticks = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000;
            GlobalData.time_diff = GlobalData.sync_time - (int)(ticks / 1000);
        }
        
        if (dt.ContainsKey("eventindex"))
        {
            int index = dt.GetInt("eventindex");
            // A reply whose index is no longer pending, after a timeout or a clear, gets no
            // callback, but it still reaches HandleServerSendMsg below.
            if (delegateTable.ContainsKey(index))
            {
                SocketPackage Package = (SocketPackage)delegateTable[index];
                OnLoadDataFinish onSuccess = Package.onSuccess;

                // With sync_error 1 or 1264 the callback is skipped and nothing is cached, but the
                // entry is still removed after this block.
                if (onSuccess != null && sync_error != 1&&sync_error!= 1264)
                {
                    //缓存
                    if (Package.CacheData != null)
                    {
                        Package.CacheData.data = dt;
                        Package.CacheData.Time = Time.time;
                        string key = Package.CacheData.key;
                        // Any older cache entry for the same key is replaced, and its timer
                        // restarts at the current Time.time.
                        if (m_CacheList.ContainsKey(key))
                        {
                            m_CacheList.Remove(key);
                        }
                        Debug.Log("AddKey:" + key);
                        m_CacheList.Add(key, Package.CacheData);
                    }
                    onSuccess(dt);                   
                    // The guide callback follows each successful callback except for these four
                    // commands.
                    if (Package.cmd != Comands.chatmsg && Package.cmd != Comands.load&&Package.cmd!=Comands.crashlog&&Package.cmd!="hasnewmsg")
                    {
                        Debug.Log("【】【】【】【】【】【【:" + Package.cmd);
                        NewGuideActionCall();
                    }
                }
                delegateTable.Remove(index);
            }
        }

        if ((bool)SmallUI.Instance && SmallUI.Instance.isShow)
            SmallUI.Instance.IsShowActivity(false);

        Debug.Log("mSocketPackage:" + mSocketPackage);

        // Push handlers are chosen by cmd for every reply, including replies to this client's own
        // requests, such as chatmsg.
        HandleServerSendMsg(cmd, dt);


        // last_vip_lv was read before any handler ran. A previous level of 0 is treated as equal
        // to the new one, so going from 0 to 3 opens nothing, while going from 2 to 3 does. The
        // check runs only after the guide has ended.
        if (GlobalData.userInfo != null)
        {
            if (dt.ContainsKey("userinfo"))
            {
                ISFSObject userinfo = dt.GetSFSObject("userinfo");
                if (userinfo != null && userinfo.ContainsKey("vip_lv")&&NewGuideMain.Instance.IsGuideEnd)
                {
                    int new_vip_lv = userinfo.GetInt("vip_lv");
                    if (last_vip_lv == 0)
                    {
                        last_vip_lv = new_vip_lv;
                    }

                    if (new_vip_lv > last_vip_lv)
                    {
                        // For the hire command the level-up is handed to DhirePage to show; the
                        // load command never opens the level-up page.
                        if (cmd == Comands.dHire)
                        {
                            var page = GameObject.FindObjectOfType<DhirePage>();
                            page.isVipPlus = true;
                            page.last_vip_lv = last_vip_lv;
                            page.new_vip_lv = new_vip_lv;
                        }
                        else if (cmd != Comands.load)
                        {
                            var page = (VipLevelUpPage)BaseUI.OpenPage(Tags.viplevelupPage, false);
                            page.Initialize(last_vip_lv, new_vip_lv);
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// Hides the activity indicator if it is showing, then reconnects at once.
    /// </summary>
    void OnConnectionLost(BaseEvent evt)
    {
        if ((bool)SmallUI.Instance && SmallUI.Instance.isShow)
            SmallUI.Instance.IsShowActivity(false);
        OnReConnect();
    }

    void OnApplicationQuit()
    {
        UnsubscribeDelegates();
        ClearDelegateTable();
    }

    /// <summary>
    /// Set on every pause change; OnChatSend skips polling while it is true.
    /// </summary>
    public bool m_Ispause;

    /// <summary>
    /// On return to the foreground it reconnects only when a request is still unanswered, since
    /// mSocketPackage is cleared by any reply.
    /// </summary>
    void OnApplicationPause(bool ispause)
    {
        if(ispause)
        {
            Debug.Log("前台到后台");
        }
        else
        {
            Debug.Log("后台回到前台");            
            if (mSocketPackage != null)
            {
                OnReConnect();
            }
        }

        m_Ispause = ispause;
    }

    /// <summary>
    /// Resetting EventIndex here lets indices start again at 1 without colliding with old entries,
    /// since the table is emptied at the same time.
    /// </summary>
    void ClearDelegateTable()
    {
        delegateTable.Clear();
        EventIndex = 0;
    }

    /// <summary>
    /// Used as a tip callback. It drops all listeners and pending requests before Helper sends the
    /// logout, so later replies on this connection reach no handler.
    /// </summary>
    public void ReloadGame(ISFSObject dt)
    {
        UnsubscribeDelegates();
        ClearDelegateTable();
        Helper.SendLoguotRequest(smartFox);
    }

    /// <summary>
    /// Command names are compared as plain strings; a cmd that matches none is ignored.
    /// </summary>
    void HandleServerSendMsg(string cmd, ISFSObject dt)
    {
        if (cmd == "noticemsg")//通知消息
        {
            HandleNoticeMsg(dt);
        }
        else if (cmd == "d_hire")//宅邸雇佣
        {
            HandleDHire(dt);
        }
        else if (cmd == "resource")//充值升级
        {
            HandleAlipurchaseUpdate(dt);
        }
        else if (cmd == "stolen")//通知失窃
        {
            HandleStolenUpdate(dt);
        }
        else if(cmd==Comands.chatmsg)
        {
            Chatback(dt);
        }
        else if (cmd == "hasapply") 
        {
            HandleHasApply(dt);
        }
        else if (cmd == "hasnewmsg")
        {
            HandleHasNewMsg(dt);
        }
        else if (cmd == "joinf")
        {
            HandleJoinFaction(dt);
        }
        else if (cmd == "bekickoutf")
        {
            HandleBeKickOutFaction(dt);
        }
        else if (cmd == "refreshfm")
        {
            HandleRefreshFactionMember(dt);
        }
        else if (cmd == "changefpos")
        {
            HandleFactionChangePos(dt);
        }
        else if (cmd == "refreshfp")
        {
            HandleRefreshFactionPage(dt);
        }
        else if (cmd == "nddj")
        {
            HandleNewDdj(dt);
        }
        else if (cmd == "getinterest")
        {
            HandleGetInterest(dt);
        }
        else if (cmd == "refreshsilver")
        {
            HandleRefreshSilver(dt);
        }
        else if (cmd == "refreshfactionsilver")
        {
            HandleRefreshFactionSilver(dt);
        }

    }
    /// <summary>
    /// Overwrites the faction store silver from the payload; no page is refreshed.
    /// </summary>
    void HandleRefreshFactionSilver(ISFSObject dt)
    {
        GlobalData.userInfo.faction_store_silver = dt.GetInt("faction_store_silver");
    }

    /// <summary>
    /// Updates silver and then redraws the user info bar so the new count shows.
    /// </summary>
    void HandleRefreshSilver(ISFSObject dt)
    {
        GlobalData.userInfo.silver_count = dt.GetInt("silver_count");        
        UIManager.Instance.userinfoUI.Initialize();
    }

    /// <summary>
    /// Rebuilds UserInfo from the payload but restores the local wheat_count and shiqi_count, which
    /// the new object would otherwise replace. The member page is redrawn only while it is active.
    /// </summary>
    void HandleGetInterest(ISFSObject dt)
    {
        int wheat_count = GlobalData.userInfo.wheat_count;
        int shiqi_count = GlobalData.userInfo.shiqi_count;

        ISFSObject userinfoObj = dt.GetSFSObject("userinfo");
        GlobalData.userInfo = new UserInfo(userinfoObj);
        GlobalData.userInfo.wheat_count = wheat_count;
        GlobalData.userInfo.shiqi_count = shiqi_count;

        //刷新成员界面
        var page = GameObject.FindObjectOfType<FactionMemberPageUI>();        
        if (page != null&&page.gameObject.activeInHierarchy)
        {
            ISFSObject factionObj = dt.GetSFSObject("faction");
            UserFaction userFaction = new UserFaction(factionObj);
            page.Initialize(userFaction, GlobalData.userInfo.faction_position);
        }

    }

    /// <summary>
    /// Shows a toast with the new name put into the localized template.
    /// </summary>
    void HandleNewDdj(ISFSObject dt)
    {
        string new_ddj = dt.GetUtfString("newddj");
        UIToast.Create(string.Format(Helper.GetLocalizationValue("new_ddj"), new_ddj));
    }

    /// <summary>
    /// Toasts the new notice and redraws the faction page, but only while that page is active.
    /// </summary>
    void HandleRefreshFactionPage(ISFSObject dt)
    {
        var page = GameObject.FindObjectOfType<FactionPageUI>();

        if (page != null && page.gameObject.activeInHierarchy)
        {
            string faction_notice = dt.GetUtfString("en");
            UIToast.Create(string.Format(Helper.GetLocalizationValue("faction_notice_is_change"), faction_notice));
            page.Initialize();
        }
    }

    /// <summary>
    /// Template arguments are: own user name, the operator's position text, the old position, the
    /// new position.
    /// </summary>
    void HandleFactionChangePos(ISFSObject dt)
    {
        //您的职位已被 {0} 的 {1} 从 {2} 调整为 {3}

        string OpPos = dt.GetUtfString("oppos");
        int OldEPos = dt.GetInt("epos1");
        int NEWepos2 = dt.GetInt("epos2");
        UIToast.Create(string.Format(Helper.GetLocalizationValue("uf_msg_content_3_1"), GlobalData.userInfo.user_name, OpPos, OldEPos, NEWepos2));

        // Stored after the toast so the member page's SelfInitialize reads the new position.
        GlobalData.userInfo.faction_position = NEWepos2;

        var page = GameObject.FindObjectOfType<FactionMemberPageUI>();        
        if (page != null && page.gameObject.activeInHierarchy)
        {            
            page.SelfInitialize();
        }
    }

    /// <summary>
    /// Keeps the local wheat and shiqi counts across the rebuild, as in HandleGetInterest.
    /// </summary>
    void HandleBeKickOutFaction(ISFSObject dt)
    {
        int wheat_count = GlobalData.userInfo.wheat_count;
        int shiqi_count = GlobalData.userInfo.shiqi_count;

        ISFSObject userinfoObj = dt.GetSFSObject("userinfo");
        GlobalData.userInfo = new UserInfo(userinfoObj);
        GlobalData.userInfo.wheat_count = wheat_count;
        GlobalData.userInfo.shiqi_count = shiqi_count;
        // Sends the player to the main page only when the last page tag contains "Faction" or is
        // the FuLing bag page.
        string lastpage = BaseUI.GetLastPageTag();
        if (lastpage.Contains("Faction") || lastpage == Tags.heroBagFuLingPage)
        {           
            UIToast.Create(string.Format(Helper.GetLocalizationValue("be_kick_out_faction"), GlobalData.userInfo.user_name));
            var page = (MainPageUI)BaseUI.OpenFunctionPage(Tags.mainPage);
            page.Initialize();
        }        
    }

    /// <summary>
    /// Rebuilds the member list from the payload's faction object while the member page is active.
    /// </summary>
    void HandleRefreshFactionMember(ISFSObject dt)
    {
        var page = GameObject.FindObjectOfType<FactionMemberPageUI>();
        //刷新成员界面
        if (page != null && page.gameObject.activeInHierarchy)
        {
            ISFSObject factionObj = dt.GetSFSObject("faction");
            UserFaction userFaction = new UserFaction(factionObj);
            page.Initialize(userFaction, GlobalData.userInfo.faction_position);
        }
    }

    /// <summary>
    /// Same rebuild of UserInfo as HandleGetInterest; the toast and page refresh happen only while
    /// the faction page is active.
    /// </summary>
    void HandleJoinFaction(ISFSObject dt)
    {

        int wheat_count = GlobalData.userInfo.wheat_count;
        int shiqi_count = GlobalData.userInfo.shiqi_count;

        ISFSObject userinfoObj = dt.GetSFSObject("userinfo");
        GlobalData.userInfo = new UserInfo(userinfoObj);
        GlobalData.userInfo.wheat_count = wheat_count;
        GlobalData.userInfo.shiqi_count = shiqi_count;

        var page = GameObject.FindObjectOfType<FactionPageUI>();
        if (page != null && page.gameObject.activeInHierarchy)
        {
            string faction_name = dt.GetUtfString("f_name");
            UIToast.Create(string.Format(Helper.GetLocalizationValue("be_approve_join_faction"), faction_name));
            page.Initialize();
        }
    }

    /// <summary>
    /// Each flag changes only when its key is present, and the main page is refreshed from
    /// GlobalData.userInfo.
    /// </summary>
    void HandleHasNewMsg(ISFSObject dt)
    {
        if (GlobalData.userInfo != null)
        {
            if (dt.ContainsKey("has_new_msg"))
            {
                GlobalData.userInfo.has_new_msg = dt.GetInt("has_new_msg");
            }
            if (dt.ContainsKey("has_new_msg_2"))
            {
                GlobalData.userInfo.has_new_msg_2 = dt.GetInt("has_new_msg_2");
            }
            if (dt.ContainsKey("has_new_msg_3"))
            {
                GlobalData.userInfo.has_new_msg_3 = dt.GetInt("has_new_msg_3");
            }
        }

        var page = GameObject.FindObjectOfType<MainPageUI>();
        if (page != null && page.gameObject.activeInHierarchy)
        {
            page.SetHasNewMsg(GlobalData.userInfo);
        }
    }

    /// <summary>
    /// Passes the apply flag to the member page only while that page is active.
    /// </summary>
    void HandleHasApply(ISFSObject dt)
    {

        bool hasa = dt.GetBool("hasa");

        var page = GameObject.FindObjectOfType<FactionMemberPageUI>();
        if (page != null && page.gameObject.activeInHierarchy)
        {
            page.SetHasNewApply(hasa);
        }
    }

    /// <summary>
    /// Replaces the cottage list from the payload; the cached main page is redrawn only if it is
    /// active.
    /// </summary>
    void HandleStolenUpdate(ISFSObject dt)
    {
        Helper.UpdateList(dt, "usercottage", GlobalData.UserCottageList);
        var page = (MainPageUI)BaseUI.cachedtagUITable[Tags.mainPage];
        if (page.gameObject.activeInHierarchy)
        {
            page.Initialize();
        }
    }

    /// <summary>
    /// The type, as a string key, selects a Notice; Hashtable returns null for a missing key, so
    /// unknown types add nothing. Type 8 formats three params, type 6 uses p1 as is, and all other
    /// types format p1 and p2.
    /// </summary>
    void HandleNoticeMsg(ISFSObject dt)
    {
        int end = dt.GetInt("type");
        string p1 = dt.GetUtfString("p1");
        string p2 = dt.GetUtfString("p2");

        Notice notice = (Notice)GlobalData.noticeList[end.ToString()];
        if (notice != null)
        {
            string msg = string.Empty;
			if( end != 6 && end != 8)
                msg = string.Format(Helper.GetLocalizationValue(notice.msg_key), p1, p2);
            else if (end == 8)
            {
                string p3 = dt.GetUtfString("p3");
                msg = string.Format(Helper.GetLocalizationValue(notice.msg_key), p1, p2, p3);
            }
			else
                msg = p1;
			
            GlobalData.noticeMsgList.Add(msg);
        }
    }

    /// <summary>
    /// Adds the hero from "finalhero" when present; an existing copy in the list is not checked
    /// for.
    /// </summary>
    void HandleDHire(ISFSObject dt)
    {
        if (dt.ContainsKey("finalhero"))
        {
            ISFSObject heroObj = dt.GetSFSObject("finalhero");
            UserHero userHero = new UserHero(heroObj);
            GlobalData.UserHeroList.Add(userHero);
        }
    }

    /// <summary>
    /// Copies the four recharge counts. The first-recharge gift is updated in place when one with
    /// the same gift_id exists and added otherwise. Then is_get is set on the first type-3 gift
    /// before the UI refresh and the toast.
    /// </summary>
    void HandleAlipurchaseUpdate(ISFSObject dt)
    {
        //刷新元宝，第一次充值        
        int gold_count = dt.GetInt("goldcount");
        int is_first_recharge = dt.GetInt("isfirstrecharge");
        int recharge_num = dt.GetInt("rechargenum");
        int recharge_gold_num = dt.GetInt("rechargegoldnum");

        GlobalData.userInfo.gold_count = gold_count;
        GlobalData.userInfo.is_first_recharge = is_first_recharge;
        GlobalData.userInfo.recharge_num = recharge_num;
        GlobalData.userInfo.recharge_gold_num = recharge_gold_num;

        //更新首冲礼包 - 如果有，就替换
        if (dt.ContainsKey("firstug"))
        {
            ISFSObject firstObj = dt.GetSFSObject("firstug");
            UserGift userFirstGift = new UserGift(firstObj);
            UserGift oldUserFirstGift = Helper.GetUserGiftByGiftId(userFirstGift.gift_id);
            if (userFirstGift != null)
            {
                if (oldUserFirstGift != null)
                {
                    oldUserFirstGift.CopyFrom(userFirstGift);
                }
                else
                {
                    GlobalData.userGiftList.Add(userFirstGift);
                }
            }
        }
        List<UserGift> firstlist = Helper.GetUserGiftListByType(3);
        firstlist[0].is_get = dt.GetInt("is_get");

        UIManager.Instance.userinfoUI.Initialize();
        UIToast.Create(Localization.Get("pay_scene_1"));
    }

    /// <summary>
    /// Sends the four channel indices with no callback and interval 0. The poll is never tracked,
    /// cached, blocked by IsKey or timed out, and its reply reaches Chatback through
    /// HandleServerSendMsg.
    /// </summary>
    private void OnChatSend()
    {
        if (!m_Ispause)
        {
            ISFSObject data = new SFSObject();
            Debug.Log("【ServerIndex:" + ChatMain.Instance.ServerIndex);
            Debug.Log("chat_index:" + ChatFactionMain.Instance.ServerIndex);
            Debug.Log("system_index:" + SystemFactionMain.Instance.ServerIndex);
            Debug.Log("sy_index:" + SystemChatMain.Instance.ServerIndex + "】");
            data.PutInt("index", ChatMain.Instance.ServerIndex);
            data.PutInt("chat_index", ChatFactionMain.Instance.ServerIndex);
            data.PutInt("system_index", SystemFactionMain.Instance.ServerIndex);
            data.PutInt("sy_index", SystemChatMain.Instance.ServerIndex);
            Instance.SendRequest(data, Comands.chatmsg, false, null);
        }

    }

    /// <summary>
    /// 新手引导回调
    /// </summary>
    public void NewGuideActionCall()
    {
        // Forwards only after init, while a guide is running and not finished, and when a guide
        // step exists.
        if (CrashlLog.s_bInit && !NewGuideMain.Instance.IsGuideEnd && NewGuideMain.Instance.IsGuideIng && NewGuideMain.Instance.mNewGuide != null)
        {
            NewGuideMain.Instance.mNewGuide.NewGuideActionCall();
        }
    }

    /// <summary>
    /// Messages are filed before the indices advance. InputChatData compares ids against the old
    /// indices; updating the indices first would make it skip every new message.
    /// </summary>
    public void Chatback(ISFSObject dt)
    {
        Debug.Log(dt.GetDump());
        int ret = dt.GetInt("sync_error");
        if (ret == 0)
        {
            if (dt.ContainsKey("msglist"))
            {
                List<Chat> datalist = new List<Chat>();
                Helper.UpdateList(dt, "msglist", datalist);
                InputChatData(datalist);
            }
            if (dt.ContainsKey("index"))
            {
                ChatMain.Instance.ServerIndex = dt.GetInt("index");
            }
            //add new 添加帮派聊天，私聊索引
            if (dt.ContainsKey("chat_index"))
            {
                ChatFactionMain.Instance.ServerIndex = dt.GetInt("chat_index");
            }
            if (dt.ContainsKey("system_index"))
            {
                SystemFactionMain.Instance.ServerIndex = dt.GetInt("system_index");
            }
            if (dt.ContainsKey("sy_index"))
            {
                SystemChatMain.Instance.ServerIndex = dt.GetInt("sy_index");
            }
            if (dt.ContainsKey("gold_count"))
            {
                GlobalData.userInfo.gold_count = dt.GetInt("gold_count");
            }
        }
    }

    /// <summary>
    /// Routes each message to one of four channels by type and skips ids at or below that channel's
    /// index. With an index of 40, ids 39 and 41 yield only 41. Types 0 and 101 also turn chat on
    /// through SetChat(true), but types 1 and 102 do not.
    /// </summary>
    public static void InputChatData(List<Chat> datalist)
    {
        if (datalist.Count > 0)
        {
            Debug.Log("datalist" + datalist.Count);

            for (int i = 0; i < datalist.Count; i++)
            {
                Chat d = datalist[i];
                Debug.Log("d.type:" + d.type + ",d.player_msg_type:" + d.player_msg_type + ",d.id" +  d.id + ",ChatData.SystemIndex:" + ChatMain.Instance.ServerIndex);
                if (d.type == 0)
                {                    
                    if (ChatMain.Instance.ServerIndex >= d.id) continue;
                    ChatMain.SetChat(true);
                    ChatMain.Instance.ListToChat(d);
                }
                else if (d.type == 101)
                {
                    if (SystemChatMain.Instance.ServerIndex >= d.id) continue;
                    ChatMain.SetChat(true);
                    SystemChatMain.Instance.ListToChat(d);
                }
                else if (d.type == 1)
                {
                    
                     if (ChatFactionMain.Instance.ServerIndex >= d.id) continue;
                    ChatFactionMain.Instance.ListToChat(d);
                }
                else if (d.type == 102)
                {
                    if (SystemFactionMain.Instance.ServerIndex >= d.id) continue;
                    SystemFactionMain.Instance.ListToChat(d);
                }
            }
        }
    }
    
   

}
