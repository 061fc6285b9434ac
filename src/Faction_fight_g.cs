/*
 * Faction war screen. Initialize takes a server reply and fills one grid with own players and one
 * with enemy players. It counts own players with attacks left (m) and enemy players that are
 * beaten or out of attacks (e). Pressing an enemy's attack button starts a battle through
 * ControlFight. The battle result either ends the war view with a toast and returns to the social
 * page, or re-runs Initialize with the new data. RefreshUI only updates the countdown label.
 */
using UnityEngine;
using System.Collections;
using Sfs2X.Entities.Data;

public class Faction_fight_g : BaseUI
{
    public UIGrid mUIGrid1;
    public UIGrid mUIGrid2;

    public UILabel battle_time;

    public int battletime;

    public Transform backbutton;

    /// <summary>
    /// Reset in Initialize and incremented by UpdateMyFactionInfo and UpdateRivalFactionInfo, so m
    /// and e are only valid after both loops have run.
    /// </summary>
    private int m = 0;

    private int e = 0;

    public void Initialize(ISFSObject dt)
    {
        Debug.Log("succeed");
        // References are looked up again on every call, replacing any values assigned in the
        // inspector.
        battle_time = base.transform.Find("content/time/time/numb").GetComponent<UILabel>();
        backbutton = base.transform.Find("button_return");

        // own_faction
        UILabel my_faction_name = base.transform.Find("content/own_faction/info/name").GetComponent<UILabel>();
        // This label sits under enemy_faction and shows the target faction's name.
        UILabel my_faction_numb = base.transform.Find("content/enemy_faction/info/name").GetComponent<UILabel>();

        UILabel my_fighters_numb = base.transform.Find("content/own_faction/info/fighters/numb").GetComponent<UILabel>();
        UILabel rival_fighters_numb = base.transform.Find("content/enemy_faction/info/fighters/numb").GetComponent<UILabel>();


        // Names come from GlobalData.myUserFaction as it was before this call; the mFaction data
        // further down replaces it afterwards.
        my_faction_name.text = GlobalData.myUserFaction.faction_name;
        my_faction_numb.text = GlobalData.myUserFaction.target_faction_name;


        ISFSArray enemy = dt.GetSFSArray("player");
        ISFSArray me = dt.GetSFSArray("mplayer");

        m = 0;
        e = 0;

        mUIGrid1.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
        mUIGrid2.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();

        // All grid children are hidden first, so entries left over from a longer earlier list do
        // not stay visible.
        foreach (Transform tr in mUIGrid1.transform)
        {
            tr.gameObject.SetActive(false);
        }

        foreach (Transform tr in mUIGrid2.transform)
        {
            tr.gameObject.SetActive(false);
        }

        for (int i = 0; i < me.Size(); i++)
        {
            ISFSObject data = me.GetSFSObject(i);

            WarsPlayer temp = new WarsPlayer(data);

            // Player i goes into the grid child named i + 1, e.g. the first player into "1", so
            // the grid needs a child for each player.
            UpdateMyFactionInfo(mUIGrid1.transform.Find((i + 1).ToString() + ""), temp);
        }



        for (int i = 0; i < enemy.Size(); i++)
        {
            ISFSObject data = enemy.GetSFSObject(i);

            WarsPlayer temp = new WarsPlayer(data);

            UpdateRivalFactionInfo(mUIGrid2.transform.Find((i + 1).ToString() + ""), temp);
        }

        if (dt.ContainsKey("mFaction"))
        {
            ISFSObject myFaction = dt.GetSFSObject("mFaction");
            GlobalData.myUserFaction = new UserFaction(myFaction);
        }

        // Shown as counter over total, e.g. 3 of 5 own players with attacks left gives "3/5".
        my_fighters_numb.text = m + "/" + me.Size();
        rival_fighters_numb.text = e + "/" + enemy.Size();

        // Read after the possible mFaction update, so the countdown uses the new faction data.
        battletime = GlobalData.myUserFaction.target_faction_attack_time;

        // Assigned with = so that repeated Initialize calls leave a single handler.
        UIEventListener.Get(backbutton.gameObject).onClick = OnClickBack;

        isRefresh = true;

        // Called once directly so the countdown shows without waiting for the next page update.
        RefreshUI();
    }

    public void OnClickBack(GameObject sender)
    {

        Debug.Log(sender.name);

        gameObject.SetActive(false);

        BaseUI bui = OpenFunctionPage(Tags.SocialPage);

        bui.Initialize();

    }

    private void UpdateMyFactionInfo(Transform t, WarsPlayer data)
    {
        t.gameObject.SetActive(true);
        UISprite bg = t.transform.Find("bg").GetComponent<UISprite>();
        UISprite complete = t.transform.Find("complete").GetComponent<UISprite>();
        UILabel post = t.transform.Find("post").GetComponent<UILabel>();
        post.text = data.faction_position;
        UILabel name = t.transform.Find("name").GetComponent<UILabel>();
        name.text = data.user_name;
        UILabel wipeout = t.transform.Find("wipeout").GetComponent<UILabel>();
        wipeout.gameObject.SetActive(false);
        UILabel num = t.transform.Find("num").GetComponent<UILabel>();

        // A player whose used attacks reach the allowed count is marked complete; only players
        // with attacks left add to m.
        if (data.atk_times >= data.atk_count)
        {
            bg.gameObject.SetActive(false);
            complete.gameObject.SetActive(true);

            num.text = Helper.GetLocalizationValue("complete");
        }
        else
        {
            bg.gameObject.SetActive(true);
            complete.gameObject.SetActive(false);

            // Shows the attacks left, e.g. an allowed count of 3 with 1 used shows 2.
            num.text = "进攻" + (data.atk_count - data.atk_times) + "次";

            m++;
        }
    }

    private void UpdateRivalFactionInfo(Transform t, WarsPlayer data)
    {
        t.gameObject.SetActive(true);
        UILabel title = t.transform.Find("evolve").GetComponent<UILabel>();
        UILabel name = t.transform.Find("name").GetComponent<UILabel>();
        UILabel post = t.transform.Find("post").GetComponent<UILabel>();
        UILabel numb = t.transform.Find("numb").GetComponent<UILabel>();

        UISprite tag = t.transform.Find("tag").GetComponent<UISprite>();


        Transform attackbutton = t.transform.Find("attackButton");
        Transform defense = t.transform.Find("defense");

        name.text = data.user_name;

        title.text = data.msg;

        // An enemy counts toward e when it has lost its defence (def_lose 1) or has no attacks
        // left; both cases show the tag and hide the attack button.
        if (data.def_lose == 1)
        {
            tag.gameObject.gameObject.SetActive(true);
            attackbutton.gameObject.SetActive(false);
            e++;
        }
        else if (data.atk_times >= data.atk_count)
        {
            tag.gameObject.gameObject.SetActive(true);
            attackbutton.gameObject.SetActive(false);
            e++;
        }
        else
        {
            tag.gameObject.gameObject.SetActive(false);
            attackbutton.gameObject.SetActive(true);
        }




        numb.gameObject.SetActive(false);
        defense.gameObject.SetActive(false);




        post.text = data.faction_position;

        // The attack handler is wired only when the tag is hidden; the button's Data carries
        // user_id and then user_name for OnBZPvP.
        if (!tag.gameObject.activeInHierarchy)
        {
            ArrayList data2 = new ArrayList();
            data2.Add(data.user_id);
            data2.Add(data.user_name);

            attackbutton.GetComponent<UIButton>().Data = data2;

            UIEventListener.Get(attackbutton.gameObject).onClick = OnBZPvP;
        }
    }

    public void OnBZPvP(GameObject obj)
    {
        UIButton ui = obj.GetComponent<UIButton>();

        ArrayList data = (ArrayList)ui.Data;

        PveInfo mInfo = new PveInfo();

        mInfo.id = (int)data[0];
        mInfo.user_name = (string)data[1];

        // Handler and Data are cleared before the fight starts, so the same button cannot start a
        // second battle; Initialize wires it again if the enemy can still be attacked.
        UIEventListener.Get(obj).onClick = null;
        obj.GetComponent<UIButton>().Data = null;

        ControlFight.mControlFight.OnFight(ControlFight.BattleType.BzPvp, mInfo, CallBattlePvP);

    }

    public void CallBattlePvP(object obj)
    {
        int ret = (int)obj;
        ISFSObject mData = ControlFight.mControlFight.mData;

        // An "end" key closes the war view: end 0 and any other value pick different toasts, then
        // the page closes and the social page opens. Without that key, the reply is fed back into
        // Initialize to redraw both sides.
        if (mData.ContainsKey("end"))
        {
            int end = mData.GetInt("end");

            if (end == 0)
            {
                UIToast.Create(Helper.GetLocalizationValue("Faction_fight_1"));
            }
            else
            {
                UIToast.Create(Helper.GetLocalizationValue("Faction_fight_2"));
            }


            BaseUI.CloseCurrentPage(true, Config.IsDestroy);

            gameObject.SetActive(false);
            BaseUI bui = BaseUI.OpenFunctionPage(Tags.SocialPage);
            bui.Initialize();
        }
        else
        {
            Initialize(mData);
        }




    }

    /**
    * 跟新数据
    * Called every page updates.
    */
    protected override void RefreshUI()
    {
        UpdateTime();
    }

    public void UpdateTime()
    {
        int now = Helper.GetCurrentTime();

        if (battle_time.gameObject.activeInHierarchy)
        {
            // Remaining time is battletime + 18000 - now, clamped at 0; e.g. battletime 1000 and
            // now 10000 leave 9000.
            if (battletime + 18000 - now > 0)
                battle_time.text = Helper.TimeToString(battletime + 18000 - now);
            else battle_time.text = Helper.TimeToString(0);

        }
    }
}
