/*
 * Adds Conut TestManager components to this GameObject, one per simulated client, and passes each
 * button command to all of them. After a command, FixedUpdate waits until every client reports End
 * or the StartTime window has passed, then counts the clients that are logged in and done and
 * writes the count to _Log. With IsLoop on and a last command other than register, the last
 * command repeats at the interval read from _uiInput. EventIndex and Is_Start are static, so all
 * clients share them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sfs2X.Logging;
using System.Xml.Serialization;

public class TestNet : MonoBehaviour
{
    public int RunConut;
    /// <summary>
    /// Number of clients that had both OnLoGin and End set when the last round ended.
    /// </summary>
    private int MaxConut;
    float mTimeLoop;
    public GameObject mObj;
    public bool IsRand;

    bool IsLog;
    /// <summary>
    /// Number of clients Init creates; OnChange keeps it at least 1.
    /// </summary>
    public int Conut = 50;
    public bool IsLoop = true;

    /// <summary>
    /// Seconds FixedUpdate waits for all clients: 15 after register, 6 after other commands.
    /// </summary>
    private int StartTime = 5;

    public UIInput _uiInput;
    public UIInput _NumInput;

    public UILabel _Log;


    List<TestAciton> TestLinkTable = new List<TestAciton>();

    private static TestNet instance;

    float mTime;

    public static long currentTimeMillis()
    {
        // Milliseconds since the Unix epoch, in UTC.
        return (long)(System.DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
    }

    public static TestNet Instance
    {
        get
        {
            return instance;
        }
    }

    public static int EventIndex = 0;

    public static bool Is_Start = false;

    public void OnChange()
    {
        string ConutNum = _NumInput.value;

        int num;
        if (int.TryParse(ConutNum, out num))
        {

            // Example: "0" or "-3" gives 1; text that isn't a number leaves Conut unchanged.
            if (num < 1)
            {
                Conut = 1;
            }
            else
            {
                Conut = num;
            }

        }
    }

    void Awake()
    {
       
        // The first instance to wake becomes Instance.
        if (!instance)
            instance = this as TestNet;
        TestConfig.LoadSysCfg();
    }


    void FixedUpdate()
    {
        if (IsLog)
        {

            // Within the window, any client without End returns and waits for the next tick. After
            // the window, for example more than 6 seconds, the loop breaks and the report is
            // written anyway.
            for (int i = 0; i < TestLinkTable.Count; i++)
            {
                if (Time.time - mTime > StartTime)
                {
                    break;
                }

                if (!TestLinkTable[i].Net.End)
                {
                    return;
                }
            }

            // An empty list leaves IsLog set, so the check runs again next tick.
            if (null == TestLinkTable || TestLinkTable.Count == 0)
            {
                return;
            }
            IsLog = false;
            DeletePlayer();
            LogEnd("执行结束人数:" + MaxConut + "," + TestLinkTable[0].Name);


        }

        if (IsLoop==true&&mObj != null && mObj.name != Comands.register)
        {
            int _StartTime = 5;
            int num;
            // A non-numeric interval falls back to 5 seconds, and values below 1 become 1.
            // OnClickSend resets mTimeLoop, so there is one repeat per interval.
            if (int.TryParse(_uiInput.label.text, out num))
            {

                if (num < 1)
                {
                    _StartTime = 1;
                }
                else
                {
                    _StartTime = num;
                }
                
            }
            if (Time.time - mTimeLoop > _StartTime)
            {
                OnClickSend(null);
            }
        }

    }

    void DeletePlayer()
    {
        MaxConut = 0;
        for (int i = 0; i < TestLinkTable.Count; i++)
        {

            if (TestLinkTable[i].Net.OnLoGin && TestLinkTable[i].Net.End)
            {
                MaxConut++;
            }
        }
        SmallUI.Instance.IsShowActivity(false);
    }

    public static void LogEnd(object message)
    {
        
		// Once the text is longer than 350 characters, it is reset before the new message is
		// added.
		if(instance._Log.text.Length>350){
			instance._Log.text="Log:";
		}
        instance._Log.text = instance._Log.text + message;
    }



    private static System.DateTime Jan1st1970 = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
    // Use this for initialization
    void Start()
    {
        Application.runInBackground = true;
    }

    void Init()
    {

        // Appends to the list, so every register click adds Conut more components and clients.
        for (int i = 0; i < Conut; i++)
        {

            TestAciton action = new TestAciton();
            action.Name = "Register";
            action.Net = gameObject.AddComponent<TestManager>();
            action.Net.Init();
            TestLinkTable.Add(action);
        }
    }

    public void OnClickSend(GameObject obj)
    {

        mTimeLoop = Time.time;
        // A null argument comes from the loop and reuses mObj; the command is the GameObject's
        // name.
        if (obj != null)
        {
            mObj = obj;
        }
        string cmd = mObj.name;
        Debug.Log("cmd:" + cmd);

        if (cmd == Comands.register)
        {
            StartTime = 15;
            this.Init();

            Register();
            cmd = string.Empty;
            SmallUI.Instance.IsShowActivity(true);

        }
        else
        {
            StartTime = 6;
            int Type = 0;
            // With IsRand on, cmd is cleared, so after CommomAction runs on each action none of
            // the named branches match.
            if (IsRand == true)
            {
                cmd = string.Empty;
                CommomAction();
            }
            Debug.Log("cmd:" + cmd);
            if (cmd == Comands.onlogin || Type == 1)
            {


                OnLogin();

            }
            else if (cmd == Comands.hire || Type == 2)
            {

                HireSend();
            }
             else if (cmd == Comands.load || Type == 3)
            {

                Load();
            }

            else if (cmd == "pvplist" || Type == 4)
            {

                PVPSendList();
            }

            else if (cmd == Comands.buyitem || Type == 5)
            {

                OnBuyItem();
            }
             else if (cmd == "pve" || Type == 6)
            {

                PveSend();
            }
            else if (cmd == "pvp" || Type == 7)
            {

                PVPSend();
            }
            else
            {
                Debug.LogError("错误的Action");
            }
        }
        // mTime starts the completion window, and IsLog arms the check in FixedUpdate.
        mTime = Time.time;
        IsLog = true;
    }

    public void CommomAction()
    {
        for (int i = 0; i < TestLinkTable.Count; i++)
        {
            TestLinkTable[i].CommomAction();
        }

    }


    void OnBuyItem()
    {
        for (int i = 0; i < TestLinkTable.Count; i++)
        {
            TestLinkTable[i].OnBuyItem();
        }
    }

    void OnLogin()
    {
        for (int i = 0; i < TestLinkTable.Count; i++)
        {

            TestLinkTable[i].Net.AgainLogin();
        }
    }
    void Load()
    {
        for (int i = 0; i < TestLinkTable.Count; i++)
        {

            TestLinkTable[i].Name = Comands.load;
            // There is no callback here, so TestManager doesn't store this request for timeout
            // tracking.
            TestLinkTable[i].Net.SendRequest(null, Comands.load, true, null);
        }
    }
    void Register()
    {
        for (int i = 0; i < TestLinkTable.Count; i++)
        {

            TestLinkTable[i].Register();
        }
    }

    void HireSend()
    {
        for (int i = 0; i < TestLinkTable.Count; i++)
        {
            TestLinkTable[i].HireSend();
        }
    }

    void PVPSendList()
    {
        for (int i = 0; i < TestLinkTable.Count; i++)
        {
            TestLinkTable[i].PVPSendList();
        }
    }

    void PVPSend()
    {
        for (int i = 0; i < TestLinkTable.Count; i++)
        {
            TestLinkTable[i].PVPSend();
        }
    }

    void TurnSend()
    {
        for (int i = 0; i < TestLinkTable.Count; i++)
        {
            TestLinkTable[i].TurnSend();
        }
    }

    void PveSend()
    {
        for (int i = 0; i < TestLinkTable.Count; i++)
        {
            TestLinkTable[i].PveSend();
        }
    }

    public void OnClickBtn(GameObject obj)
    {
        // The button name is parsed as an int: "0" toggles IsLoop and "1" toggles IsRand. The new
        // value is the opposite of the "click" child's active state and is then copied onto it.
        int num = int.Parse(obj.name);
        if (num == 0)
        {
            Transform mTransform = obj.transform.Find("click");
            if (mTransform.gameObject.activeInHierarchy)
            {
                IsLoop = false;
            }
            else
            {
                IsLoop = true;
            }
            mTransform.gameObject.SetActive(IsLoop);
        }
        else if (num == 1)
        {
            Transform mTransform = obj.transform.Find("click");
            if (mTransform.gameObject.activeInHierarchy)
            {
                IsRand = false;
            }
            else
            {
                IsRand = true;
            }
            mTransform.gameObject.SetActive(IsRand);
        }
    }

    public class TestLink
    {
        public string name;
        public TestManager Net;
    }

}
