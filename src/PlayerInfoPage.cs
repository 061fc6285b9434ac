/*
 * Fills this page's labels array from GlobalData.userInfo and the global level and cottage lists.
 * Initialize runs three sections in turn: basic info writes labels 0–13, battle info writes 14–19
 * and building info writes 20–26. The basic section reads the wheat and shiqi timers from the
 * object tagged as the game controller and passes them to UpdateWheatAndShiqi. That method is
 * public, so the countdown text can be rewritten with newer timer values. The VIP and return
 * handlers open another page through BaseUI helpers and call Initialize on it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerInfoPage : BaseUI
{
    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    //更新個人信息 
    public override void Initialize()
    {
        base.Initialize();
        UserInfo userinfo = GlobalData.userInfo;
        UpdateBasicInfo(userinfo);

        UpdateBattleInfo(userinfo);

        UpdateBuildingInfo();
    }

    private void UpdateBasicInfo(UserInfo userinfo)
    {
        //姓名，id，等級，經驗
        labels[0].text = userinfo.user_name;
        labels[1].text = userinfo.id.ToString();
        labels[2].text = (userinfo.level).ToString();

        // The level table is keyed by the level number written as a string, and the entry is cast
        // straight to Level.
        Level lvProp = (Level)GlobalData.LevelList[userinfo.level.ToString()];
        Level nextLvProp = null;
        // At the cap, the exp target comes from the max level's own record rather than level + 1.
        // For example, a player at level 50 with max_level 50 shows exp against record 50's
        // require_exp, and no record 51 is looked up.
        if (userinfo.level < lvProp.max_level)
        {
            nextLvProp = (Level)GlobalData.LevelList[(userinfo.level + 1).ToString()];
        }
        else
        {
            nextLvProp = (Level)GlobalData.LevelList[lvProp.max_level.ToString()];
        }
        labels[3].text = userinfo.exp + "/" + nextLvProp.require_exp;

        //银币，金币，糧食，奇啟
        string st1 = string.Empty;
        // Only an amount strictly above the level's cap shows the fixed placeholder text; an
        // amount equal to the cap still prints its number. Gold below follows the same rule.
        if (userinfo.silver_count > lvProp.max_silver_num)
        {
            st1 = "999999...";
        }
        else
        {
            st1 = userinfo.silver_count.ToString();
        }

        labels[4].text = st1;

        string st2 = string.Empty;
        if (userinfo.gold_count > lvProp.max_gold_num)
        {
            st2 = "999999...";
        }
        else
        {
            st2 = userinfo.gold_count.ToString();
        }
        labels[5].text = st2.ToString();


        //計算倒計時
        GameController gameController = GameObject.FindGameObjectWithTag(Tags.gameController).GetComponent<GameController>();
        UpdateWheatAndShiqi(userinfo, lvProp, gameController.plus_wheat_timer, gameController.plus_shiqi_timer);
    }

    public void UpdateWheatAndShiqi(UserInfo userinfo, Level lvData, float plus_wheat_timer, float plus_shiqi_timer)
    {
        labels[6].text = userinfo.wheat_count.ToString();
        labels[7].text = "/" + lvData.max_wheat_count;
        // A full store shows dashes in both countdown labels. Otherwise label 8 shows the time to
        // the next unit and label 9 the time until the store is full.
        if (userinfo.wheat_count >= lvData.max_wheat_count)
        {
            labels[8].text = "--：--";
            labels[9].text = "--：--：--";
        }
        else
        {
            int to_full_time = 0;

            // A timer that has run past the period clamps the time to the next unit to zero.
            if (plus_wheat_timer <= lvData.plus_wheat_time)
            {
                to_full_time = (int)(lvData.plus_wheat_time - plus_wheat_timer);
            }
            else
            {
                to_full_time = 0;
            }


            labels[8].text = Helper.GetFormatTime(to_full_time);

            // The minus one leaves out the unit already in progress, since to_full_time covers it.
            // For example, plus_wheat_time 300, timer 120, max 100 and count 95 give to_full_time
            // 180 and wt = 180 + (100 − 95 − 1) × 300 = 1380 seconds.
            int wt = to_full_time + (lvData.max_wheat_count - userinfo.wheat_count - 1) * lvData.plus_wheat_time;
            labels[9].text = Helper.GetFormatTime(wt);
        }

        //奇啟
        labels[10].text = userinfo.shiqi_count.ToString();
        labels[11].text = "/" + lvData.max_shiqi_count;
        // Same rules as the wheat block, using the shiqi fields and labels 10–13.
        if (userinfo.shiqi_count >= lvData.max_shiqi_count)
        {
            labels[12].text = "--：--";
            labels[13].text = "--：--：--";
        }
        else
        {
            int to_full_time = 0;

            if (plus_shiqi_timer <= lvData.plus_shiqi_time)
            {
                to_full_time = (int)(lvData.plus_shiqi_time - plus_shiqi_timer);
            }
            else
            {
                to_full_time = 0;
            }

            labels[12].text = Helper.GetFormatTime(to_full_time);
            int st = to_full_time + (lvData.max_shiqi_count - userinfo.shiqi_count - 1) * lvData.plus_shiqi_time;
            labels[13].text = Helper.GetFormatTime(st);
        }
    }

    private void UpdateBattleInfo(UserInfo userinfo)
    {
        //战力
        int line_up_id = userinfo.cur_line_up;

        // Attack and defense are summed only over the heroes of the user's current lineup.
        List<UserHero> userHeroes = Helper.GetUserHeroListByLineup(line_up_id);
        int a = 0;
        int d = 0;
        // Runs once for the lineup, before any hero's properties are read in the loop.
        Helper.UpdateSetSkillPlusFactor(line_up_id);
        foreach (UserHero userHero in userHeroes)
        {
            int attack = 0;
            int defense = 0;
            // Each hero's attack and defense come back through the ref parameters, which start at
            // zero for every hero.
            Helper.GetUserHeroProperties(ref attack, ref defense, userHero, 2, line_up_id);
            a += attack;
            d += defense;
        }

        labels[14].text = a.ToString();
        labels[15].text = d.ToString();

        //攻防战次数，胜率
        labels[16].text = userinfo.attack_count.ToString();
        labels[17].text = userinfo.defense_count.ToString();

        // With no attacks the rate shows 100%. Otherwise wins are divided by count as floats,
        // multiplied by 100 and truncated, so 7 wins in 9 attacks gives 77.77… and shows 77%.
        if (userinfo.attack_count == 0)
        {
            labels[18].text = "100%";
        }
        else
        {
            labels[18].text = ((int)(userinfo.attack_win_count * 1f / (userinfo.attack_count * 1f) * 100f)) + "%";
        }

        if (userinfo.defense_count == 0)
        {
            labels[19].text = "100%";
        }
        else
        {
            labels[19].text = ((int)(userinfo.defense_win_count * 1f / (userinfo.defense_count * 1f) * 100f)) + "%";
        }
    }

    public void UpdateBuildingInfo()
    {
        // Label 20 counts every user cottage, whatever it produces.
        labels[20].text = GlobalData.UserCottageList.Count.ToString();


        //费纳尔特銀褔収集情况
        int fenalde_total_silver = 0;
        // A cottage adds res_1_total_num, res_2_total_num or both, depending on which of its two
        // produce slots equal "Silver".
        foreach(UserCottage uc in GlobalData.UserCottageList)
        {
            if (uc.building.produce_resource_1  == "Silver")
            {
                fenalde_total_silver += uc.res_1_total_num;
            }

            if (uc.building.produce_resource_2 == "Silver")
            {
                fenalde_total_silver += uc.res_2_total_num;
            }
        }

        labels[21].text = fenalde_total_silver.ToString();


        // Each label shows the cottage found for one type number, with types 5, 1, 2, 3 and 4
        // going to labels 22 to 26 in that order.
        SetCollectNum(labels[22], 5);
        SetCollectNum(labels[23], 1);
        SetCollectNum(labels[24], 2);
        SetCollectNum(labels[25], 3);
        SetCollectNum(labels[26], 4);

    }

    /// <summary>
    /// Shows res_1_num only when the cottage's first produce slot is "Silver". A cottage whose
    /// silver is in its second slot shows "0", and a missing cottage of that type shows the
    /// localized "no_activate" text.
    /// </summary>
    private void SetCollectNum(UILabel lbl, int type)
    {
        UserCottage uc = Helper.GetUserCottageByType(type);
        if (uc != null)
        {
            bool isSilverExist = false;
            if (uc.building.produce_resource_1 == "Silver")
            {
                isSilverExist = true;
            }

            if (isSilverExist)
            {
                lbl.text = uc.res_1_num.ToString();
            }
            else
            {
                lbl.text = "0";
            }
        }
        else
        {
            lbl.text = Helper.GetLocalizationValue("no_activate");
        }
    }

    public void OnVIPDetailAction(GameObject sender)
    {
        //VIP详细;
        VipPage vipPage = (VipPage)BaseUI.OpenFunctionPage(Tags.vipPage);
        vipPage.Initialize();
    }


    
    //返回按鈕事件
    public void OnReturnAction(GameObject sender)
    {
        // Closes this page first, then reopens the previous page and reruns its Initialize.
        CloseCurrentPage(true, Config.IsDestroy);
        BaseUI homePage = OpenPreviousPage(true);

        homePage.Initialize();
    }
}
