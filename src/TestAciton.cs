/*
 * Exercises a game server by picking one of many client requests at random and sending it through
 * the TestManager held in Net. CommomAction is the entry point: each call draws a number and
 * dispatches to a helper method or an inline branch. Each branch stores a label in Name and then
 * calls Net.SendRequest. Requests that pass CallDel as their callback set TestNet.Is_Start and
 * Net.End to true when it runs, while requests that pass null never hand CallDel over. The
 * turntable request chains into a PvE battle through UpdateCompleteCount.
 */
using UnityEngine;
using System;
using Sfs2X.Entities.Data;

public class TestAciton {

    /// <summary>
    /// Must be assigned before any action runs, because every request goes through it, registration
    /// sets its credentials, and CallDel writes its End flag.
    /// </summary>
    public TestManager Net;
    /// <summary>
    /// Each action overwrites this with a label for the request it is about to send, usually the
    /// command name, so it only reflects the most recent action.
    /// </summary>
    public string Name;

    public TestAciton()
    {

    }

    /// <summary>
    /// This is the Unix epoch in UTC. currentTimeMillis subtracts it from DateTime.UtcNow, so the
    /// result is milliseconds since the epoch regardless of the local time zone, and the cast to
    /// long drops any fractional part.
    /// </summary>
    private  static DateTime Jan1st1970 = new DateTime
         (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public static long currentTimeMillis()
    {
        return (long)(DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
    }

    public void CommomAction()
    {
        // Unity's integer Random.Range excludes its upper bound, so ram is 1 to 28. Every value
        // has exactly one branch below, and each branch is equally likely.
        int ram = UnityEngine.Random.Range(1, 29);
        if (ram == 1) //购买物品
        {
           OnBuyItem();
        }
        else if (ram == 2) //登录
        {
            Load();
        }
        else if (ram == 3) //招募
        {
            HireSend();
        }
        else if (ram == 4)
        {
            PVPSendList();
        }
        else if (ram == 5)//pvp
        {
            PVPSend();
        }
        else if (ram == 6)//夺宝
        {
           TurnSend();
        }
        else if (ram == 7)//pve 挑战
        {
            PveSend();
        }
        else if (ram == 8)//役法
        {
            processing();
        }
        else if (ram == 9)//武将祈福
        {
            getworship();
        }
        else if (ram == 10)//加载用户邮件
        {
            getusermsg();
        }
        else if (ram == 11)//摇钱树
        {
            slotmachine();
        }
        else if (ram == 12)//获取拍卖行
        {
            getauction();
        }
        else if (ram == 13)//获取好友列表
        {
            getfriend();
        }
        else if (ram == 14)//生辰匹配
        {
            matchingfriend();
        }
        else if (ram == 15)//定时礼包信息
        {
            gettiminggift();
        }
        else if (ram == 16)//定时礼包开启
        {
            opentiminggift();
        }
        else if (ram == 17)
        {
            Check();
        }
        else if (ram == 18)
        {
            // The inline branches from here to the end build their payload in place instead of
            // calling a helper, and all of them pass CallDel.
            Name = Comands.totemList;
            ISFSObject dt = SFSObject.NewInstance();
            Net.SendRequest(dt, Comands.totemList, true, CallDel);
        }
        else if (ram == 19)//限时特惠
        {
            Name = "preferential_item";//限时专享
            ISFSObject up = new SFSObject();
            Net.SendRequest(up, "preferential_item", true, CallDel);
        }
        else if (ram == 20)//部落兑换列表
        {
            Name = "exchange_item_list";
            // r is 1, 2 or 3 because the upper bound is exclusive. Branch 22 uses the same range
            // for division.
            int r = UnityEngine.Random.Range(1, 4);
            ISFSObject dt = new SFSObject();
            dt.PutInt("type", r);
            Net.SendRequest(dt, "exchange_item_list", true, CallDel);
        }
        else if (ram == 21)
        {
            Name = "Ycls";
            // Sends a null payload, as Load does, rather than an empty SFSObject.
            Net.SendRequest(null, Comands.Ycls, true, CallDel);
        }
        else if (ram == 22)
        {
            Name = "YclsRank";
            int r = UnityEngine.Random.Range(1, 4);
            ISFSObject up = new SFSObject();
            up.PutInt("division", r);
            Net.SendRequest(up, Comands.YclsRank, true, CallDel);
        }
        else if (ram == 23)
        {
            // Unlike the plunder-list branch of PVPSendList, this branch always asks for frag_id 3
            // and type 1.
            Name = "loadRobFrag";
            ISFSObject up = SFSObject.NewInstance();
            up.PutInt("frag_id", 3);
            up.PutInt("type", 1);
            Net.SendRequest(up, Comands.loadRobFrag, true, CallDel);
        }
        else if (ram == 24)
        {
            Name = "getfriend";
            Net.SendRequest(SFSObject.NewInstance(), Comands.getfriend, true, CallDel);
        }
        else if (ram == 25)
        {
            Name = "getauction";
            Net.SendRequest(SFSObject.NewInstance(), Comands.getauction, true, CallDel);
        }
        else if (ram == 26)
        {
            Name = "get_birth";
            Net.SendRequest(SFSObject.NewInstance(), Comands.get_birth, true, CallDel);
        }
        else if (ram ==27)
        {
            // Values 27 and 28 send the same getusermsg request with CallDel. Together with branch
            // 10, which sends that command without a callback, getusermsg is chosen 3 times in 28.
            Name = "getusermsg";
            Net.SendRequest(SFSObject.NewInstance(), Comands.getusermsg, true, CallDel);
        }
        else if (ram ==28)
        {
            Name = "getusermsg";
            Net.SendRequest(SFSObject.NewInstance(), Comands.getusermsg, true, CallDel);
        }


    }

    public void OnBuyItem()
    {
        Name = Comands.buyitem;
        ISFSObject dt = new SFSObject();
        // item_id is 21, 22 or 23 and num is 1 to 98, because both upper bounds are exclusive.
        dt.PutInt("item_id", UnityEngine.Random.Range(21, 24));
        dt.PutInt("num", UnityEngine.Random.Range(1, 99));
        Net.SendRequest(dt, Comands.buyitem, true, CallDel);
    }
    /// <summary>
    /// This is not one of CommomAction's choices. It hands off to Net.AgainLogin and sends no
    /// request of its own, so CallDel is not involved.
    /// </summary>
    public void OnLogin()
    {
        Name = "OnLogin";
        Net.AgainLogin();
    }
    public void Load()
    {
        Name = Comands.load;
        Net.SendRequest(null, Comands.load, true, CallDel);
    }
    public void Register()
    {
        Name = "Register";
        DateTime startTime1 = new DateTime(1970, 1, 1);
        TimeSpan ts = DateTime.Now.Subtract(startTime1);
        double timesec = ts.TotalSeconds;
        // Keeps only the last nine digits of the millisecond clock, so generated names repeat
        // every 1,000,000 seconds (about 11.6 days). For example, 5000000123 ms gives "a123",
        // because leading zeros are not kept.
        string t1 = (currentTimeMillis()%1000000000) + "";
        string nam = "a" + t1;
        // The username and password are the same generated string, and both are set on Net before
        // Net.Register is called.
        Net.username = nam;
        Net.pwd = nam;
        Net.Register();
    }
    public void HireSend()
    {
        // ranInt is 1 or 2, giving an even split between hire and dHire. Both pass false as the
        // third SendRequest argument, unlike every other action here.
        int ranInt = UnityEngine.Random.Range(1, 3);
        if(ranInt == 1)
        {
            Name = Comands.hire;
            ISFSObject dt = SFSObject.NewInstance();
            dt.PutInt("grade", 1);
            Net.SendRequest(dt, Comands.hire, false , CallDel);
        }
        else
        {
            Name = Comands.dHire;
            ISFSObject dt = SFSObject.NewInstance();
            dt.PutBool("isfinal",false);
            Net.SendRequest(dt, Comands.dHire, false, CallDel);
        }
    }

    public void PVPSendList()
    {
        // Values 1 and 2 fetch load_attack_top with type 1 or 2 and refresh 1. Value 3 loads a
        // fragment plunder list with frag_id 1 to 4 and type 1 to 5.
        int ranInt = UnityEngine.Random.Range(1, 4);
        if (ranInt == 1)
        {
            Name = "攻城拔寨列表";
            ISFSObject dt = new SFSObject();
            dt.PutInt("type", 1);
            dt.PutInt("refresh", 1);
            Net.SendRequest(dt, "load_attack_top", true, CallDel);
        }
        else if (ranInt == 2)
        {
            Name = "劫富济贫列表";
            ISFSObject dt = new SFSObject();
            dt.PutInt("type", 2);
            dt.PutInt("refresh", 1);
            Net.SendRequest(dt, "load_attack_top", true, CallDel);
        }
        else
        {
            Name = "碎片掠夺列表";
            int type = UnityEngine.Random.Range(1, 6);
            int fragId = UnityEngine.Random.Range(1, 5);
            ISFSObject dt = new SFSObject();
            dt.PutInt("frag_id", fragId);
            dt.PutInt("type", type);
            Net.SendRequest(dt, Comands.loadRobFrag, true, CallDel);
        }

    }
    public void PVPSend()
    {
        // Picks attack_type 1, 2 or 3. All three go to Comands.Battle with enemy_uid 1.
        int ranInt = UnityEngine.Random.Range(1, 4);
        if (ranInt == 1)
        {
            Name = "攻城拔寨";
            ISFSObject dt = new SFSObject();
            dt.PutInt("attack_type", 1);
            dt.PutInt("enemy_uid",1);
            Net.SendRequest(dt, Comands.Battle, true, CallDel);
        }
        else if (ranInt == 2)
        {
            Name = "劫富济贫";
            ISFSObject dt = new SFSObject();
            dt.PutInt("attack_type", 2);
            dt.PutInt("enemy_uid", 1);
            Net.SendRequest(dt, Comands.Battle, true, CallDel);
        }
        else
        {
            //碎片
            int fragType = UnityEngine.Random.Range(1, 6);
            // frag_id 1 to 4 and cottage_type 1 to 5 use the same ranges as the plunder list in
            // PVPSendList. is_dummy is sent only in this branch.
            int fragId = UnityEngine.Random.Range(1, 5);
            Name = "碎片掠夺";
            ISFSObject dt = new SFSObject();
            dt.PutInt("frag_id", fragId);
            dt.PutInt("cottage_type", fragType);
            dt.PutInt("attack_type", 3);
            dt.PutInt("is_dummy", 1);
            dt.PutInt("enemy_uid", 1);
 
            Net.SendRequest(dt, Comands.Battle, true, CallDel);
        }

    }
    public void TurnSend()
    {

        Name = Comands.Turnplate;
        ISFSObject dt = new SFSObject();
        dt.PutUtfString("pve_uid", "1_1_1");
        // Uses UpdateCompleteCount instead of CallDel, so the completion flags are only set later,
        // through the PveSend it triggers on success.
        Net.SendRequest(dt, Comands.Turnplate, true, UpdateCompleteCount);
    }

    public void PveSend()
    {
        Name = Comands.Battle;
        ISFSObject dt = new SFSObject();
        // The PvP branches of PVPSend use attack_type 1 to 3 on this same command, and this PvE
        // request uses 0.
        dt.PutInt("attack_type",0);
        dt.PutUtfString("pve_uid", "1_1_2");
        Net.SendRequest(dt, Comands.Battle, true, CallDel);
    }
    
    /// <summary>
    /// Reads sync_error from the turntable reply. On 0 it sends PveSend, whose CallDel then sets
    /// the flags. Codes 4, 5 and 6 only log an error, and any other code is only logged by the
    /// Debug.Log below, so CallDel is not reached for any non-zero result.
    /// </summary>
    public void UpdateCompleteCount(ISFSObject dt)
    {
        int reason = dt.GetInt("sync_error");

        Debug.Log(reason);
        if (reason == 0)//成功
        {
            Debug.LogError("转盘结束,Pve开始");
            PveSend();
        }
        else if (reason == 4)//关卡未解锁
        {
            Debug.LogError("关卡未解锁");
        }
        else if (reason == 5)//已完成
        {
            Debug.LogError("已完成");
        }
        else if (reason == 6)//粮草不足
        {
            Debug.LogError("粮草不足");
        }
    }
    private void processing()
    {
        // ranInt 1 or 2 selects type 0 or type 2. No callback is passed, so CallDel does not run
        // for this action.
        int ranInt = UnityEngine.Random.Range(1, 3);
        Name = Comands.processing;
        if (ranInt == 1)
        {
            SFSObject up = SFSObject.NewInstance();
            up.PutInt("type", 0);
            Net.SendRequest(up, Comands.processing, true, null);
        }
        else 
        {
            SFSObject up = SFSObject.NewInstance();
            up.PutInt("type", 2);
            Net.SendRequest(up, Comands.processing, true, null);
        }
    }
    /// <summary>
    ///武将祈福信息
    /// </summary>
    private void getworship()
    {
        // Like the other private helpers from processing through matchingfriend, this one passes
        // null as its callback.
        Name = Comands.getworship;
        Net.SendRequest(SFSObject.NewInstance(), Comands.getworship, true, null);
    }
    /// <summary>
    /// 加载用户邮件
    /// </summary>
    private void getusermsg()
    {
        Name = Comands.getusermsg;
        Net.SendRequest(SFSObject.NewInstance(), Comands.getusermsg, true, null);
    }

    /// <summary>
    /// 摇钱树开启
    /// </summary>
    private void slotmachine()
    {
        Name = Comands.slotmachine;
        ISFSObject dt = new SFSObject();
        // Always requests id 1 with iscrazy set to false.
        dt.PutInt("id", 1);
        dt.PutBool("iscrazy",false);
        Net.SendRequest(dt, Comands.slotmachine, true, null);
    }
    private void getauction()
    {
        Name = Comands.getauction;
        Net.SendRequest(SFSObject.NewInstance(), Comands.getauction, true, null);
    }

    /// <summary>
    /// 获取好友信息
    /// </summary>
    private void getfriend()
    {
        Name = Comands.getfriend;
        Net.SendRequest(SFSObject.NewInstance(), Comands.getfriend, true, null);
    }
    /// <summary>
    /// 生辰匹配信息
    /// </summary>
    private void matchingfriend()
    {
        Name = Comands.matchingfriend;
        Net.SendRequest(SFSObject.NewInstance(), Comands.matchingfriend, true, null);
    }


    /// <summary>
    /// 定时礼包信息
    /// </summary>
    private void gettiminggift()
    {
        Name = Comands.gettiminggift;
        ISFSObject dt = SFSObject.NewInstance();
        // Always queries id 1. Unlike the private helpers above it, this one passes CallDel.
        dt.PutInt("id", 1);
        Net.SendRequest(dt, Comands.gettiminggift, true, CallDel);
    }

    /// <summary>
    /// Completion hook for most requests. It ignores the reply data and sets the static
    /// TestNet.Is_Start and Net.End to true.
    /// </summary>
    private void CallDel(ISFSObject data)
    {
        TestNet.Is_Start = true;
        Net.End = true;
        Debug.Log("回调完成");
    }
    /// <summary>
    /// 开启定时礼包
    /// </summary>
    private void opentiminggift()
    {
        Name = Comands.opentiminggift;
        Net.SendRequest(SFSObject.NewInstance(), Comands.opentiminggift, true, CallDel);
    }

    /// <summary>
    /// 检查兑换码有无
    /// </summary>
    private void Check()
    {
        Name = Comands.check;
        Net.SendRequest(new SFSObject(), Comands.check, true, CallDel);
    }


}
