/*
 * Drives one simulated client connection through a SmartFox client. Init creates the client and
 * subscribes handlers. Register and AgainLogin go through Send, which reconnects when needed;
 * OnConnection then calls Register or AgainLogin again, depending on mType. Extension requests
 * with a callback are stored in delegateTable under their eventindex, so that OnExtensionResponse
 * can find the callback and ProcessTimeOut can resend expired ones. FixedUpdate pumps client
 * events each physics tick and, once logged in, sends periodic chatmsg requests. StartTime,
 * EndTime and End record each operation's outcome for TestNet to read.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System;
using Sfs2X;
using Sfs2X.Util;
using Sfs2X.Core;
using Sfs2X.Logging;
using Sfs2X.Entities;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class TestManager : MonoBehaviour{
	
	/// <summary>
	/// Seconds a callback request may wait; ProcessTimeOut compares this with the time elapsed
	/// since SendTime.
	/// </summary>
	const int TimeOut = 15;
	
	/// <summary>
	/// Copied from the static TestNet.EventIndex counter, which all instances share and advance, so
	/// each Init or InitData gives this client a different value.
	/// </summary>
	public int Index;
	
	public string username;
	
	public string pwd;
	
	/// <summary>
	/// 0 makes Connect use LoginUrl and OnConnection call Register; any other value uses ServerUrl
	/// and AgainLogin.
	/// </summary>
	public int mType;
	
	public SmartFox smartFox;
	
	public LoginRequest LoginData;
	
	public string Cmd = string.Empty;
	
	public delegate void OnLoadDataFinish(ISFSObject dt);

	/// <summary>
	/// True once the current operation has an answer; TestNet waits on it, and SendRequest refuses
	/// non-choose commands while it is false.
	/// </summary>
	public bool End;

    /// <summary>
    /// Set only by CreateCallback; it gates the chat timer and every command except choose.
    /// </summary>
    public bool OnLoGin;

    /// <summary>
    /// The latest outgoing request, kept so OnLogin and ProcessTimeOut can resend it; any extension
    /// response clears it.
    /// </summary>
    private SocketPackage mSocketPackage;

    private float timeLastSending;

    /// <summary>
    /// Keys are int eventindex values and values are SocketPackage entries; only requests with a
    /// callback are added.
    /// </summary>
    Hashtable delegateTable = new Hashtable();

    /// <summary>
    /// Each holds an operation label plus a local timestamp, written when a request starts and when
    /// its outcome arrives.
    /// </summary>
    public string StartTime = string.Empty;
    public string EndTime = string.Empty;

    /// <summary>
    /// Seconds between chat sends; 0 turns the timer off.
    /// </summary>
    public int intervaltime = 10;

    /// <summary>
    /// 实现一个循环验证代码块
	///		当new出对像请求并返回调用方法的同时继续更新Update函数--避免堵塞游戏线程
    /// </summary>
    void FixedUpdate()
    {
        if (this.smartFox != null)
        {
            // Expired entries are checked before queued events are dispatched; handlers run from
            // this call on Unity's main thread.
            ProcessTimeOut();
            this.smartFox.ProcessEvents();
        }

        if (OnLoGin&&intervaltime!=0)
        {
            // The counter resets before sending and is increased after the check, so with
            // intervaltime 10 the first send comes after ten accumulated seconds.
            if (timeLastSending >= intervaltime)
            {
                timeLastSending = 0;
                OnChatSend();
            }
            timeLastSending +=Time.deltaTime;
        }
    }

    void OnChatSend()
    {
        // SendRequest still drops this unless OnLoGin and End are both true.
        if (TestNet.Is_Start)
        {
            
            ISFSObject data = new SFSObject();
            data.PutInt("index", 0);
            data.PutInt("chat_index", 0);
            data.PutInt("system_index", 0);
            SendRequest(data, Comands.chatmsg, false, null);
        }
    }

    public void InitData()
    {
        // Called by SendRequest before each request, so every command starts with a new Index,
        // empty times and End false.
        Index = TestNet.EventIndex;
        TestNet.EventIndex++;
        StartTime=string.Empty;
        EndTime=string.Empty;
        LoginData = null;
        End=false;
    }

    public void Init()
    {
        // The table is emptied before a new client is created, so callbacks from an earlier
        // session can't fire.
        ClearDelegateTable();
        Index = TestNet.EventIndex;
        TestNet.EventIndex++;
        End = false;
        smartFox = new SmartFox(false);
        Debug.Log("Init");
        UnsubscribeDelegates();
        SubscribeDelegates();
    }

    /// <summary>
    /// Matches the call OnReConnect(type) in Send; the argument is ignored.
    /// </summary>
    private void OnReConnect(object obj)
    {
        OnReConnect();

    }

    private void OnReConnect()
    {
        Debug.Log("重新连接:");
        if (null != this.smartFox)
        {
            // The listeners are removed before Disconnect, so the old client's disconnect events
            // never reach this component.
            this.UnsubscribeDelegates();
            Debug.Log("reconnect disconnect!" + smartFox.IsConnected);
            if (smartFox.IsConnected)
            {
                this.smartFox.Disconnect();
            }
            UnsubscribeDelegates();
            smartFox = null;
        }
        this.smartFox = new SmartFox(false);

        // After connecting, OnConnection picks Register or AgainLogin from mType.
        this.SubscribeDelegates(true);
        this.Connect(smartFox);
    }

    /// <summary>
    /// 连接服务器
    /// </summary>
    void Connect(SmartFox smartFox)
    {
        Debug.Log("smartFox.IsConnected1" + !smartFox.IsConnected + ",mType:" + mType);
        Debug.Log(TestConfig.Instance.ServerUrl);
        // The host comes from mType; the port is Config.port.
        if (smartFox != null && !smartFox.IsConnected)
        {
            string host = string.Empty;
            if (mType == 0)
            {

                host = TestConfig.Instance.LoginUrl;
            }
            else
            {
                host = TestConfig.Instance.ServerUrl;
            }

            smartFox.Connect(host, Config.port);
        }
    }

    /// <summary>
    /// Subscribe to events.first the listener
    /// </summary>
    private void SubscribeDelegates(bool IsLogin = false)
    {

        // Exactly one handler set is added per client, and UnsubscribeDelegates removes them all
        // at once.
        smartFox.AddEventListener(SFSEvent.CONNECTION, OnConnection);
        smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
        smartFox.AddEventListener(SFSEvent.LOGIN, OnLogin);
        smartFox.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
        smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
    }
    private void OnDebugMessage(BaseEvent evt)
    {
        string msg = (string)evt.Params["message"];
        Debug.Log("[SFS DEBUG] " + msg);
    }

    private void OnLogin(BaseEvent evt)
    {
        Debug.Log("OnLogin");

        // sync_error 0 means the login worked; any pending package is resent.
        ISFSObject resObj = (SFSObject)evt.Params["data"];

        int sync_error = resObj.GetInt("sync_error");

        EndTime="OnLogin_sync_error:" + sync_error + "_" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
        if (sync_error == 0)
        {
            if (mSocketPackage != null)
            {
                // End is set first because SendRequest drops non-choose commands unless End and
                // OnLoGin are both true.
                End = true;
                Debug.Log("mSocketPackage" + mSocketPackage.cmd);
                SendRequest(mSocketPackage.data, mSocketPackage.cmd, true, mSocketPackage.onSuccess);
            }

        }
        else if (sync_error == 2)
        {
            // sync_error 2 sends choose with hero_id 1 and the username; choose passes the
            // SendRequest gate, and the reply goes to CreateCallback.
            ISFSObject objOut = new SFSObject();

            objOut.PutInt("hero_id", 1);
            objOut.PutUtfString("name",username);
            this.SendRequest(objOut, Comands.choose, true, CreateCallback);

            Debug.LogError("OnLogin登陆错误：" + sync_error);
        }
        else
        {
            Debug.LogError("登陆错误：" + sync_error);
        }
    }

    public void CreateCallback(ISFSObject dt)
    {
        // 2 and 3 return early and leave OnLoGin false; every other value, 0 included, marks the
        // client as logged in and done.
        int sync_error = dt.GetInt("sync_error");
        Debug.Log("sync_error!!!!!!" + sync_error);
        if (sync_error == 0)
        {
            Debug.LogError("创建角色成功");
        }

        if (sync_error == 2)
        {
            Debug.LogError("玩家名已存在");
            return;
        }
        if (sync_error == 3)
        {
            Debug.LogError("异常错误");
            return;
        }
        OnLoGin = true;
        End = true;
        EndTime="Create_sync_error:" + sync_error + "_" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
    }

    public void OnLoginError(BaseEvent evt)
    {
        Debug.Log("OnLoginError");
        string errorMessage = (string)evt.Params["errorMessage"];
        // Example: "-1^1^0" splits into ["-1","1","0"]. When the first field is -1, int.Parse
        // needs numeric second and third fields, or it throws.
        string[] arrMess = errorMessage.Split(';');
        string[] arr = arrMess[0].Split('^');
        Debug.Log("arr.Length"+ arr.Length + "arr[0]:"+arr[0]+",Type:"+mType);
        if (arr.Length > 0)
        {
            string err = arr[0];
            if ("-1".Equals(err))
            {
                //1：用户已经存在2：服务器内部异常3：输入不合法
                int err1 = int.Parse(arr[1]);
                //玩家没有角色1：无角色
                int err2 = int.Parse(arr[2]);
                Debug.Log(err2);
                // A third field above 0 passes the fourth and fifth fields to Send as its first
                // two arguments, with type 0.
                if (err2 > 0)
                {
                    string ip = arr[3];
                    string port = arr[4];
                    ISFSObject objOut = new SFSObject();
                    objOut.PutInt("version", Config.version);
                    objOut.PutInt("serverid", 1);
                    Send(ip, port, TestConfig.Instance.Zone, objOut);
                }
                else if (err1 == 3)
                {
                    Debug.Log("注册失败:" + err1);
                }
                else if (err1 == 2)
                {
                    Debug.Log("注册失败:"+err1);
                }
                else
                {
                    // Any err1 other than 2 or 3 counts as a successful registration, and the game
                    // login follows.
                    mType = 1;
                    Debug.Log("注册成功");
                    EndTime="Register_" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
                    mType = 1;
                    AgainLogin();

                }
            }
            else
            {
                // Any first field other than -1 is only recorded.
                EndTime="Error_Register_" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
            }
        }
    }



    /// <summary>
    /// 发送
    /// </summary>
    public void AgainLogin()
    {
        mType = 1;
        StartTime = "OnLogin_" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
        SFSObject data = new SFSObject();
        SystemConfig.StatisticalInfo(data);
        // The password is sent as an MD5 hash, with type 1, so a reconnect targets ServerUrl.
        Send(username, Helper.md5(pwd), TestConfig.Instance.GameZone, data, 1);
    }



    public void Register()
    {
        Debug.Log(username);
        // Logs in with preset credentials and carries the real username and password as
        // parameters; the registration result is parsed in OnLoginError.
        mType = 0;
        StartTime="Register_" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
        SFSObject objOut = new SFSObject();
        objOut.PutUtfString("user_name", username);
        objOut.PutUtfString("user_pwd", pwd);
        objOut.PutInt("channel_id", SdkConfig.ChannelID);
        objOut.PutInt("version", Config.version);
        objOut.PutUtfString("device_id", SystemInfo.deviceUniqueIdentifier);
        Send(Config.registerPresetName, Config.presetPwd, "Quaderio", objOut);
    }

    public void Send(string userName, string pwd, string Configs, ISFSObject data, int type = 0)
    {
        // LoginData is stored, and then the request is either sent or a reconnect starts.
        mType = type;
        LoginData = new LoginRequest(userName, pwd, Configs, data);

        if (smartFox != null && GlobalData.curServer != null)
        {
            Debug.Log(type + ":smartFox.CurrentIp" + smartFox.CurrentIp + "Configs:" + GlobalData.curServer.ip);
        }

        // There are three reconnect cases: no client or not connected; type 0 connected to an IP
        // other than LoginUrl; type 1 with curServer set and connected to an IP other than
        // ServerUrl. After a reconnect, OnConnection rebuilds the request through Register or
        // AgainLogin, so these arguments are not reused.
        if (null == smartFox || !smartFox.IsConnected)
        {
            Debug.Log("0");
            OnReConnect(type);
        }
        else if (0 == type && smartFox.CurrentIp != TestConfig.Instance.LoginUrl)
        {
            //登录服和游戏服不在同一ip
            Debug.Log("1");
            OnReConnect(type);
        }
        else if (1 == type && GlobalData.curServer != null && smartFox.CurrentIp != TestConfig.Instance.ServerUrl)
        {
            Debug.Log("2");
            OnReConnect(type);
        }
        else
        {
            Debug.Log("3");
            this.smartFox.Send(new LoginRequest(userName, pwd, Configs, data));
        }
    }


    public void OnConnection(BaseEvent evt)
    {
        bool sucess = (bool)evt.Params["success"];
        Debug.Log("success" + sucess + ",Type" + mType);
        // A failed connection calls OnReConnect at once, so each failed CONNECTION event starts
        // another attempt.
        if (sucess)
        {
            if (mType == 0)
            {
                Register();
            }
            else
            {
                AgainLogin();
            }
        }
        else
        {
            PopupConnectionLostTip();
        }
    }

    /// <summary>
    /// 网络连接失败时重新连接
    /// </summary>
    void PopupConnectionLostTip()
    {
        Debug.Log("lose");
        OnReConnect();
    }

    /// <summary>
    /// 取消所有监听
    /// </summary>
    void UnsubscribeDelegates()
    {

        smartFox.RemoveAllEventListeners();
    }

    public void SendLoguotRequest(bool isdel)
    {
        // The client leaves its room before logging out.
        this.smartFox.Send(new LeaveRoomRequest());
        this.smartFox.Send(new LogoutRequest());
    }

    public void SendRequest(ISFSObject data, string cmd, bool isShowActivity, OnLoadDataFinish onSuccess)
    {
        // Every request starts with End set false in InitData, and only a response sets it true
        // again. So outside choose, a client has at most one request in flight.
        if (cmd != Comands.choose)
        {
            if (!OnLoGin || !End)
            {
                return;
            }
        }
        mType = 1;
        InitData();

       
        if (data == null)
        {
            // A null payload becomes an empty object, so PutInt on eventindex always has a target.
            data = new SFSObject();
        }
        mSocketPackage = null;
        Debug.Log("cmd" + cmd);
        Cmd = cmd;
        StartTime=cmd + "_" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
        mSocketPackage = new SocketPackage();

        if (data == null)
        {
            data = new SFSObject();
        }
        mSocketPackage.data = data;
        mSocketPackage.cmd = cmd;
        mSocketPackage.onSuccess = onSuccess;

        // When disconnected, the package stays in mSocketPackage; after reconnecting, OnLogin with
        // sync_error 0 resends it.
        if (null == smartFox || !smartFox.IsConnected)
        {
            Debug.Log("ReConnect");
            OnReConnect();
            return;
        }
        SendRequest(mSocketPackage);
    }


    public void SendRequest(SocketPackage SocketPackage)
    {
        // The index is advanced before use, so keys are never 0 or -1. Example: a counter at 41
        // stores 42 both in the payload and as the table key.
        TestNet.EventIndex++;

        mSocketPackage.data.PutInt("eventindex", TestNet.EventIndex);

        // Only callback requests are timed, because SendTime is set only here.
        if (SocketPackage.onSuccess != null)
        {
            mSocketPackage.SendTime = DateTime.Now;
            this.delegateTable[TestNet.EventIndex] = mSocketPackage;
        }
        Debug.Log("SocketPackage.cmd" + SocketPackage.cmd);
        ExtensionRequest request = new ExtensionRequest(SocketPackage.cmd, SocketPackage.data);
        this.smartFox.Send(request);

    }

    public static void ServerError()
    {
        Debug.LogError("服务器异常");
    }

    /// <summary>
    /// 接收服务器数据
    /// </summary>
    private void OnExtensionResponse(BaseEvent evt)
    {
        string cmd = (string)evt.Params["cmd"];

        ISFSObject obj = (SFSObject)evt.Params["params"];

        // Every response marks End and clears the pending package, whether or not its eventindex
        // is in the table.
        mSocketPackage = null;
        int err = obj.GetInt("sync_error");
        Debug.Log("sync_error:" + err);
        EndTime=cmd + "_sync_error:" + err + " _" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
        Debug.Log("cmd:" + cmd + ",sync_error:" + err);
		End = true;
        if (obj.ContainsKey("eventindex"))
        {
            int eventindex = obj.GetInt("eventindex");

            if (delegateTable.ContainsKey(eventindex))
            {
                SocketPackage package = (SocketPackage)delegateTable[eventindex];
                OnLoadDataFinish onSuccess = package.onSuccess;
                // A sync_error of 1 skips the callback, but the entry is still removed.
                if (onSuccess != null&&err!=1)
                {
                    onSuccess(obj);
                }
                delegateTable.Remove(eventindex);
            }
        }

        Debug.Log("mSocketPackage:" + mSocketPackage);

    }
    /// <summary>
    /// 1004 : 客户端连接因丢失连接而断开（尝试去检测）
    /// </summary>
    /// <param name="evt"></param>
    void OnConnectionLost(BaseEvent evt)
    {
        if (mSocketPackage != null)
        {
            EndTime="Index:" + Index + "_" + mSocketPackage.cmd + "_" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
        }
        else
        {
            EndTime="Index:" + Index + " _" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
        }

        // Before login, End stays false, so TestNet keeps waiting until its time window runs out.
        if (OnLoGin)
        {
            End = true;
        }
    }

    public void ProcessTimeOut()
    {
        //发送请求队列中的超时请求
        int Timeout = -1;
        // Timeout -1 is the sentinel for no expired entry, which works because keys start at 1. At
        // most one entry is handled per call.
        SocketPackage GetSocketPackage=null;
        lock (delegateTable)
        {
            
            foreach (DictionaryEntry d in delegateTable)
            {
                SocketPackage dele = (SocketPackage)d.Value;
                DateTime now = System.DateTime.Now;
                TimeSpan ts = now.Subtract(dele.SendTime);
                if (ts.TotalSeconds > TimeOut)
                {
                    Debug.Log(d.Key);
                    GetSocketPackage = (SocketPackage)d.Value;
                    Timeout = (int)d.Key;
                    break;
                }
            }
        }
        // The removal happens outside the foreach, because changing a Hashtable while enumerating
        // it throws.
        if (Timeout != -1)
        {
            lock (delegateTable)
            {
                Debug.Log("Timeout:" + Timeout);
                delegateTable.Remove(Timeout);
                // The resend goes only when no response has cleared mSocketPackage; it gets a new
                // eventindex and a new table entry.
                if (mSocketPackage != null && GetSocketPackage != null && !CrashlLog.s_bInit)
                {
                    End = false;
                    SendRequest(mSocketPackage);
                }

            }

        }
    }
    /// <summary>
    /// 清空委托
    /// </summary>
    void ClearDelegateTable()
    {
        delegateTable.Clear();
    }

    /// <summary>
    /// One outgoing extension request; SendTime is filled only when onSuccess is present.
    /// </summary>
    public class SocketPackage
    {
        public ISFSObject data { get; set; }

        public string cmd { get; set; }

        public DateTime SendTime { get; set; }

        public OnLoadDataFinish onSuccess { get; set; }
    }
}
