/*
 * Drives the cottage skill screen: it shows the five skill slots of one UserCottage, lets the
 * player lock or unlock opened slots with an item, and pays silver plus an item to have the server
 * switch one skill. Initialize(uc) stores the cottage in cur_uc and copies its skill ids and lock
 * flags into skill_ids and is_skill_locks, which CheckIsLast and the switch reply read later. Each
 * action sends a request through NetworkManager, and the two reply handlers write the server's
 * data back into the cottage and bag objects. They then either redraw with Initialize(cur_uc) or
 * show the switch result panel. The handlers read cur_uc, so Initialize must run first.
 */
using Assets.Scripts.Model;
using Assets.Scripts.UI;
using Sfs2X.Entities.Data;
using Spine.Unity;
using UnityEngine;
using Hero = Assets.Scripts.Model.Hero;

/// <summary>
/// 山寨技能界面
/// </summary>
public class SzSkillUI : BaseUI
{
    /// <summary>
    /// 更换技能提示
    /// </summary>
    public GameObject szSkillChange;

    /// <summary>
    /// UI中心点
    /// </summary>
    public GameObject Centre;

    /// <summary>
    /// 当前建筑的所有技能列表
    /// </summary>
    public Transform[] cottageSkills;

    /// <summary>
    /// 更换山寨技能的界面
    /// </summary>
    public Transform[] switchSzSkillResults;

    /// <summary>
    /// 新技能ICON
    /// </summary>
    public UISprite newIcon;

    /// <summary>
    /// 旧技能ICON
    /// </summary>
    public UISprite oldIcon;

    /// <summary>
    /// 新技能信息
    /// </summary>
    public Transform newSkillInfo;

    /// <summary>
    /// 动画
    /// </summary>
    private Animator mAnimator;

    /// <summary>
    /// 当前建筑对象
    /// </summary>
    private UserCottage cur_uc;

    /// <summary>
    /// 所有技能的ID
    /// </summary>
    private int[] skill_ids = new int[5];

    /// <summary>
    /// 技能锁的状态
    /// </summary>
    int[] is_skill_locks = new int[5];



    /********************************************** 生命周期**********************************************/
    protected override void OnEnable()
    {
        // The Animator is looked up once on the change-result object and kept for
        // HandleSwitchBuildingSkill.
        base.OnEnable();
        if (this.mAnimator == null)
        {
            this.mAnimator = this.szSkillChange.GetComponent<Animator>();
        }

        // buttons[0] returns, buttons[1] switches a skill and buttons[2] confirms the switch
        // result.
        UIEventListener.Get(buttons[0]).onClick += OnReturnAction;
        UIEventListener.Get(buttons[1]).onClick += OnChangeSkillAction;
        UIEventListener.Get(buttons[2]).onClick += OnSureResultAction;
    }
    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// 重置建筑技能锁状态
    /// </summary>
    private void ResetBuildingLockState()
    {
        // The request is sent only if the player holds the building's lock item; skill_index 0
        // with isreset true marks it as a reset, and the reply goes through
        // HandleLockUnLockSzSkill, which redraws.
        UserBag userBag = null;
        if (cur_uc != null)
        {
            userBag = Helper.GetUserBagByItemId(cur_uc.building.lock_sz_skill_item);
        }
        if (userBag != null)
        {
            ISFSObject dt = SFSObject.NewInstance();
            dt.PutInt("bag_id", userBag.id);
            dt.PutInt("cottage_id", this.cur_uc.id);
            dt.PutInt("skill_index", 0);
            dt.PutBool("isreset", true);
            NetworkManager.Instance.SendRequest(dt, Comands.lockUnlockSzSkill,true, HandleLockUnLockSzSkill);
        }
    }

    protected override void UnRegisterEvent()
    {
        base.UnRegisterEvent();
        // Slot click handlers are assigned in UpdateSkill, so they are cleared here together with
        // the base events.
        foreach (var t in cottageSkills)
            UIEventListener.Get(t.gameObject).onClick = null;
    }
    /********************************************** 生命周期**********************************************/
    public void Initialize(UserCottage uc, bool isResetState = false)
    {
        // cur_uc is set before anything below reads it.
        base.Initialize();
        Centre.gameObject.SetActive(true);
        cur_uc = uc;

        // The switch result panel is hidden on every redraw; HandleSwitchBuildingSkill shows it
        // again.
        szSkillChange.SetActive(false);
        if (isResetState)
        {
            // The reset request is asynchronous, so the slots drawn below still use the local
            // flags; the reply calls Initialize again with the server's values.
            ResetBuildingLockState();
        }
        UpdateCottageSkills(uc);
        UpdateChangeSkillRequireRes(uc);
    }

    /// <summary>
    /// 更新当前山寨技能列表
    /// </summary>
    /// <param name="uc"></param>
    private void UpdateCottageSkills(UserCottage uc)
    {
        // Caches the five slots in arrays indexed 0 to 4 for slots 1 to 5; CheckIsLast and
        // HandleSwitchBuildingSkill read these later.
        skill_ids[0] = uc.cottage_skill_1;
        skill_ids[1] = uc.cottage_skill_2;
        skill_ids[2] = uc.cottage_skill_3;
        skill_ids[3] = uc.cottage_skill_4;
        skill_ids[4] = uc.cottage_skill_5;
        is_skill_locks[0] = uc.is_skill_1_lock;
        is_skill_locks[1] = uc.is_skill_2_lock;
        is_skill_locks[2] = uc.is_skill_3_lock;
        is_skill_locks[3] = uc.is_skill_4_lock;
        is_skill_locks[4] = uc.is_skill_5_lock;
        // The loop runs over the slot transforms but indexes arrays of length five, so
        // cottageSkills must hold no more than five entries; slot numbers passed on are 1-based.
        for (int i = 0; i < cottageSkills.Length; i++)
        {
            Transform skillTrans = cottageSkills[i];
            int skill_id = skill_ids[i];
            int is_skill_lock = is_skill_locks[i];
            UpdateSkill(skillTrans, skill_id, is_skill_lock, i + 1);
        }
    }

    /// <summary>
    /// 更新技能格子状态
    /// </summary>
    /// <param name="skillTrans"></param>
    /// <param name="skill_id"></param>
    /// <param name="is_skill_lock"></param>
    /// <param name="index"></param>
    private void UpdateSkill(Transform skillTrans, int skill_id, int is_skill_lock, int index)
    {
        Debug.Log("进来初始化了!!!!!!!!!!");
        GameObject lock_small = skillTrans.Find("lock_small").gameObject;
        UISprite skill_icon = skillTrans.Find("skill_icon").GetComponent<UISprite>();
        GameObject lock_big = skillTrans.Find("lock_big").gameObject;
        UILabel skill_name = skillTrans.Find("skill_name/Label").GetComponent<UILabel>();
        UILabel skill_desc = skillTrans.Find("Label_1").GetComponent<UILabel>();
        UILabel label_2 = skillTrans.Find("Label_2").GetComponent<UILabel>();
        // A positive id means the slot is opened: its icon, name and localized description come
        // from CottageSkillList, keyed by the id as a string, and the slot gets a click handler
        // for locking.
        if (skill_id > 0)
        {
            label_2.gameObject.SetActive(false);
            skill_icon.gameObject.SetActive(true);
            skill_name.transform.parent.gameObject.SetActive(true);
            skill_desc.gameObject.SetActive(true);
            lock_big.SetActive(false);//技能解锁大图
            CottageSkill cottageSkill = (CottageSkill)GlobalData.CottageSkillList[skill_id.ToString()];
            skill_icon.spriteName = cottageSkill.icon;
            skill_name.text = cottageSkill.name;
            skill_desc.text = Helper.GetLocalizationValue(cottageSkill.desc);
            // Only a lock value of 1 shows the small lock icon.
            if (is_skill_lock == 1)
            {
                lock_small.gameObject.SetActive(true);
            }
            else
            {
                lock_small.gameObject.SetActive(false);
            }
            // The handler is assigned rather than added, so repeated redraws keep one handler per
            // slot.
            UIEventListener.Get(skillTrans.gameObject).onClick = OnClickSkillAction;
        }
        else
        {
            // An id of 0 or less marks an unopened slot: the big lock and the slot's 1-based
            // number are shown, and the click handler is removed so the slot cannot be locked.
            lock_small.gameObject.SetActive(false);//技能解锁小图
            skill_icon.gameObject.SetActive(false);
            skill_name.transform.parent.gameObject.SetActive(false);
            skill_desc.gameObject.SetActive(false);
            lock_big.SetActive(true);
            label_2.gameObject.SetActive(true);
            label_2.text = string.Format(Helper.GetLocalizationValue("shanzhai_skill_label_1"), index);
            UIEventListener.Get(skillTrans.gameObject).onClick = null;
        }
    }

    /// <summary>
    /// 更新更换技能的花费
    /// </summary>
    /// <param name="uc"></param>
    private void UpdateChangeSkillRequireRes(UserCottage uc)
    {
        Building building = uc.building;
        // The counts of bag items 24 and 25 are shown in labels[0] and labels[1], with 0 when the
        // player holds none.
        UserBag honeySpring = Helper.GetUserBagByItemId(25);
        int honeySpringNum = honeySpring == null ? 0 : honeySpring.num;
        labels[1].text = honeySpringNum.ToString();

        UserBag lamp = Helper.GetUserBagByItemId(24);
        int lampNum = lamp == null ? 0 : lamp.num;
        labels[0].text = lampNum.ToString();
    }

    /// <summary>
    /// 是不是最后一个技能
    /// </summary>
    /// <returns></returns>
    private bool CheckIsLast()
    {
        // Counts opened slots (id > 0) and lock flags equal to 1 across all five slots. It returns
        // true when the lock count plus one equals the opened count; for example, three opened
        // slots and two locked give 2 + 1 == 3, which is true.
        bool result = true;
        int openNum =0;
        for(int i=0; i<skill_ids.Length;i++)
        {
            if (skill_ids[i] > 0)
            {
                openNum++;
            }
        }
        int lockNum =0;
        for(int i=0; i<is_skill_locks.Length; i++)
        {
            if (is_skill_locks[i] == 1)
            {
                lockNum++;
            }
        }
        if (lockNum + 1 == openNum)
            result = true;
        else
            result = false;
    
        return result;
    }


    /// <summary>
    /// 返回按钮
    /// </summary>
    /// <param name="sender"></param>
    public void OnReturnAction(GameObject sender)
    {

        // Closes this page, hides the user info UI and reopens the previous page, then refreshes
        // its level page; the previous page must be a HireBuild or the cast throws.
        CloseCurrentPage(true, Config.IsDestroy);
        UIManager.Instance.userinfoUI.gameObject.SetActive(false);
        HireBuild mainBuild = (HireBuild)OpenPreviousPage(false);
        mainBuild.buildPage.InitUpdateLvPage();
    }


    /// <summary>
    /// 点击技能
    /// </summary>
    /// <param name="sender"></param>
    private void OnClickSkillAction(GameObject sender)
    {

        // The slot number is the last character of the clicked object's name, so a name ending in
        // 3 gives 3. A non-digit makes int.Parse throw, and a digit outside 1 to 5 leaves curLock
        // at 0.
        int index = int.Parse(sender.name.Substring(sender.name.Length - 1));
        UserBag userBag = null;
        if (cur_uc != null)
        {
            userBag = Helper.GetUserBagByItemId(cur_uc.building.lock_sz_skill_item);
            bool isClick = false;
            int curLock = 0;
            if (index == 1)
            {
                curLock = cur_uc.is_skill_1_lock;
            }
            else if (index == 2)
            {
                curLock = cur_uc.is_skill_2_lock;
            }
            else if (index == 3)
            {
                curLock = cur_uc.is_skill_3_lock;
            }
            else if (index == 4)
            {
                curLock = cur_uc.is_skill_4_lock;
            }
            else if (index == 5)
            {
                curLock = cur_uc.is_skill_5_lock;
            }
            // A locked slot can always be unlocked; an unlocked slot can be locked only if
            // CheckIsLast is false, so at least one opened slot stays unlocked.
            if (curLock == 1)
            {
                isClick = true;
            }
            else
            {
                isClick =!CheckIsLast();
            }
            if (isClick)
            {
                // Without the lock item, nothing is sent and no message is shown.
                if (userBag != null)
                {
                    ISFSObject dt = new SFSObject();
                    dt.PutInt("bag_id", userBag.id);
                    dt.PutInt("cottage_id", this.cur_uc.id);
                    dt.PutInt("skill_index", index);
                    dt.PutBool("isreset", false);
                    NetworkManager.Instance.SendRequest(dt, Comands.lockUnlockSzSkill, true, HandleLockUnLockSzSkill);
                }
            }
            else
            {
                // Shown when the click would lock the last unlocked opened slot.
                UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_22"));
            }
        }
    }

    /// <summary>
    /// 更换山寨技能的按钮
    /// </summary>
    /// <param name="sender"></param>
    private void OnChangeSkillAction(GameObject sender)
    {
        // cur_uc must be set. Silver is checked against switch_skill_cost_1_num, and the second
        // cost item is found by the localized name in switch_skill_cost_2 and must number at least
        // switch_skill_cost_2_num.
        Building mBuilding = cur_uc.building;
        Debug.Log(mBuilding.switch_skill_cost_1_num+" "+ GlobalData.userInfo.silver_count);
            if (mBuilding.switch_skill_cost_1_num <= GlobalData.userInfo.silver_count)
            {
                UserBag userBag = Helper.GetUserBagByName(Helper.GetLocalizationValue(mBuilding.switch_skill_cost_2));
                if (userBag != null && userBag.num >= mBuilding.switch_skill_cost_2_num)
                {
                    //消耗金钱
                    Helper.SetResourceCount("Silver", -mBuilding.switch_skill_cost_1_num);
                    // Silver is taken locally before the server replies, and all five lock flags
                    // are cleared on the local cottage; the item is not deducted here.
                    cur_uc.is_skill_1_lock = 0;
                    cur_uc.is_skill_2_lock = 0;
                    cur_uc.is_skill_3_lock = 0;
                    cur_uc.is_skill_4_lock = 0;
                    cur_uc.is_skill_5_lock = 0;
                    // This is the parameterless Initialize from BaseUI, not the cottage overload,
                    // so the slots are not redrawn here.
                    Initialize();
                    ISFSObject dt = SFSObject.NewInstance();
                    dt.PutInt("id", cur_uc.id);
                    // The request carries only the cottage id; the slot index and the new skill id
                    // come back in the reply.
                    NetworkManager.Instance.SendRequest(dt, Comands.switchBuildingSkill,true, HandleSwitchBuildingSkill);
                }
                else
                {
                    UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_55"));
                }
            }
            else
            {
                UIToast.Create(Helper.GetLocalizationValue("Tip_box_message_27"));
            }
    }

    /// <summary>
    /// 确定换技能
    /// </summary>
    /// <param name="sender"></param>
    public void OnSureResultAction(GameObject sender)
    {
        // Redraws with the cottage, which hides the result panel and shows the new skill in its
        // slot.
        Initialize(cur_uc);
    }

    /// <summary>
    /// 更换技能解锁状态
    /// </summary>
    /// <param name="dt"></param>
    private void HandleLockUnLockSzSkill(ISFSObject dt)
    {
        // sync_error 2 and 3 show a tip box and return without redrawing; any other value is
        // treated as success.
        int error = dt.GetInt("sync_error");
        if (error == 2)
        {
            //属性点不足
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_20", null, null, null, 1, null);
            return;
        }
        else if (error == 3)
        {
            //物品不足
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_21", null, null, null, 1, null);
            return;
        }

        // The bag and cottage parts are optional; each is applied only when it is present and the
        // matching local object is found by id.
        if (dt.ContainsKey("bag"))
        {
            ISFSObject bagData = dt.GetSFSObject("bag");
            int id = bagData.GetInt("id");
            int num = bagData.GetInt("num");
            int temp_num = bagData.GetInt("temp_num");

            UserBag ub = Helper.GetUserBagById(id);
            if (ub != null)
            {
                ub.num = num;
                ub.temp_num = temp_num;
            }
        }

        if (dt.ContainsKey("cottage"))
        {
            ISFSObject ucData = dt.GetSFSObject("cottage");
            int id = ucData.GetInt("id");
            int is_skill_1_lock = ucData.GetInt("is_skill_1_lock");
            int is_skill_2_lock = ucData.GetInt("is_skill_2_lock");
            int is_skill_3_lock = ucData.GetInt("is_skill_3_lock");
            int is_skill_4_lock = ucData.GetInt("is_skill_4_lock");
            int is_skill_5_lock = ucData.GetInt("is_skill_5_lock");

            UserCottage uc = Helper.GetUserCottageById(id);
            if (uc != null)
            {
                uc.is_skill_1_lock = is_skill_1_lock;
                uc.is_skill_2_lock = is_skill_2_lock;
                uc.is_skill_3_lock = is_skill_3_lock;
                uc.is_skill_4_lock = is_skill_4_lock;
                uc.is_skill_5_lock = is_skill_5_lock;
            }
        }

        // Redraws from cur_uc, so the new lock flags appear when the reply's cottage is the one on
        // screen.
        Initialize(cur_uc);
    }


    /// <summary>
    /// 切换建筑技能
    /// </summary>
    /// <param name="dt"></param>
    private void HandleSwitchBuildingSkill(ISFSObject dt)
    {
        // Errors 2 and 3 return before any local data changes.
        int error = dt.GetInt("sync_error");
        if (error == 2)
        {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_22", null, null, null, 1, null);
            return;
        }else if (error == 3)
        {
            SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_27", null, null, null, 1, null);
            return;
        }
        // index is the 1-based slot that changed; only the values 1 to 5 update a slot id below.
        int index = dt.GetInt("index");
        int skill_id = dt.GetInt("skill_id");

        // Applies the reply's userbag data to GlobalData.userBagList.
        Helper.UpdateList<UserBag>(dt, "userbag", GlobalData.userBagList);
        //更新建筑技能
        if (index == 1)
        {
            cur_uc.cottage_skill_1 = skill_id;
        }
        else if (index == 2)
        {
            cur_uc.cottage_skill_2 = skill_id;
        }
        else if (index == 3)
        {
            cur_uc.cottage_skill_3 = skill_id;
        }
        else if (index == 4)
        {
            cur_uc.cottage_skill_4 = skill_id;
        }
        else if (index == 5)
        {
            cur_uc.cottage_skill_5 = skill_id;
        }
        //显示结果
        CottageSkill newCottageSkill = (CottageSkill)GlobalData.CottageSkillList[skill_id.ToString()];
        newIcon.spriteName = newCottageSkill.icon;
        Debug.Log("新技能ICON： " + newCottageSkill.icon);
        UILabel newInfoName = newSkillInfo.Find("name").GetComponent<UILabel>();
        newInfoName.text = newCottageSkill.name;
        UILabel newInfoValue = newSkillInfo.Find("info").GetComponent<UILabel>();
        newInfoValue.text = Helper.GetLocalizationValue(newCottageSkill.desc);
        // The old skill comes from skill_ids, which still holds the id from the last redraw
        // because UpdateCottageSkills has not run since; index 2, for example, reads skill_ids[1].
        // Redrawing before this line would show the new skill as the old one.
        CottageSkill oldCottageSkill = (CottageSkill)GlobalData.CottageSkillList[this.skill_ids[index - 1].ToString()];
        oldIcon.spriteName = oldCottageSkill.icon;
        Debug.Log("旧技能ICON： " + oldCottageSkill.icon);
        // Shows the result panel and restarts the jngg state at once: CrossFade with zero duration
        // on layer 0, starting from normalized time 0.
        szSkillChange.SetActive(true);
        mAnimator.enabled = true;
        mAnimator.CrossFade("jngg", 0f, 0, 0);
    }
}
