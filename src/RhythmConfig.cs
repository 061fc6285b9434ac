using System;
using System.Collections.Generic;
using UnityEngine;

public class RhythmConfig : MonoBehaviour
{
    ///-------战斗配置------------
    /// <summary>
    /// 克制延迟时间
    /// </summary>
    public const float RestrainConfig = 0.2f;
    /// <summary>
    /// 动画播放速度（值越大播放越快）
    /// </summary>
    public const float animationSpeed = 1.0f;
    public const float Speed = 30;

    ///-------编辑器配置------------
    /// <summary>
    /// 战斗节奏速度
    /// </summary>
    public float QinglongSkill = 0.3f;

    public int BaihuSkill = 60;

    public int ZhuqueSkill = -220;

    public float XuanwuSkill = 0.5f;

	public float ZhongyiSkill = 0.3f;

    public const float framerate = 0.02F;
    /// <summary>
    /// Indexed by round (0 to 2 after InitConfig); each list holds five attacking cards ordered by
    /// grade 1 to 5.
    /// </summary>
    public List<CardData>[] attackCardData;
    /// <summary>
    /// Same shape as attackCardData, but every card has is_Def set and higher HP and equipment HP
    /// ranges.
    /// </summary>
    public List<CardData>[] defendCardData;
    /// <summary>
    /// Five entries after InitConfig, all set to 10.
    /// </summary>
    public int[] VigourExpend;

    /// <summary>
    /// 五行技能列表
    /// </summary>
    public List<WxSkillConfig> wxSkillList;
    /// <summary>
    /// Both repeat flags are forced to true by InitConfig.
    /// </summary>
    public bool attackHasRepeatHero;
    public bool defendHasRepeatHero;

    /// <summary>
    /// Builds battle tuning values and test battle data. InitConfig sets five vigour costs and a
    /// list of element skill settings whose first entry keeps default values. It also creates three
    /// rounds of five random attacking and defending cards, drawing art name, element, equipment HP
    /// and HP from fixed ranges. Fields such as QinglongSkill are plain public values for the
    /// editor.
    /// </summary>
    public void InitConfig()
    {
        // The fields filled below are allocated only in this method, so it has to run before any
        // of them is read.
        attackHasRepeatHero = true;
        defendHasRepeatHero = true;
        VigourExpend = new int[5];
        VigourExpend[0] = 10;
        VigourExpend[1] = 10;
        VigourExpend[2] = 10;
        VigourExpend[3] = 10;
        VigourExpend[4] = 10;

        wxSkillList = new List<WxSkillConfig>();

        // This first entry keeps default values, so Black_Tiger1 sits at list index 1 and each
        // later skill one index further on.
        WxSkillConfig skillConfig = new WxSkillConfig();
        wxSkillList.Add(skillConfig);

        skillConfig = new WxSkillConfig();
        skillConfig.id = (int)CardConfig.Wx_Skill.Black_Tiger1;
        skillConfig.param1 = 0.8f;
        skillConfig.param2 = 0.55f;
        wxSkillList.Add(skillConfig);

        skillConfig = new WxSkillConfig();
        skillConfig.id = (int)CardConfig.Wx_Skill.Black_Tiger2;
        skillConfig.param1 = 0.7f;
        skillConfig.param2 = 0.25f;
        wxSkillList.Add(skillConfig);

        skillConfig = new WxSkillConfig();
        skillConfig.id = (int)CardConfig.Wx_Skill.Black_Tiger3;
        skillConfig.param1 = 0.25f;
        skillConfig.param2 = 0.15f;
        wxSkillList.Add(skillConfig);

        skillConfig = new WxSkillConfig();
        skillConfig.id = (int)CardConfig.Wx_Skill.Black_Tiger4;
        skillConfig.param1 = 0.25f;
        skillConfig.param2 = 0.15f;
        skillConfig.param3 = 0.15f;
        wxSkillList.Add(skillConfig);

        skillConfig = new WxSkillConfig();
        skillConfig.id = (int)CardConfig.Wx_Skill.Black_Tiger5;
        skillConfig.param1 = 0.21f;
        skillConfig.param2 = 0.22f;
        wxSkillList.Add(skillConfig);

        skillConfig = new WxSkillConfig();
        skillConfig.id = (int)CardConfig.Wx_Skill.Black_Tiger6;
        // Black_Tiger6, 7 and 10 reuse the RestrainConfig value (0.2) as param1.
        skillConfig.param1 = RestrainConfig;
        skillConfig.param2 = 0.3f;
        wxSkillList.Add(skillConfig);

        skillConfig = new WxSkillConfig();
        skillConfig.id = (int)CardConfig.Wx_Skill.Black_Tiger7;
        skillConfig.param1 = RestrainConfig;
        skillConfig.param2 = 0.85f;
        skillConfig.param3 = 0.45f;
        wxSkillList.Add(skillConfig);

        skillConfig = new WxSkillConfig();
        skillConfig.id = (int)CardConfig.Wx_Skill.Black_Tiger8;
        skillConfig.param1 = 1f;
        skillConfig.param2 = 0.08f;
        wxSkillList.Add(skillConfig);

        skillConfig = new WxSkillConfig();
        skillConfig.id = (int)CardConfig.Wx_Skill.Black_Tiger9;
        skillConfig.param1 = 0.15f;
        wxSkillList.Add(skillConfig);

        skillConfig = new WxSkillConfig();
        skillConfig.id = (int)CardConfig.Wx_Skill.Black_Tiger10;
        skillConfig.param1 = RestrainConfig;
        wxSkillList.Add(skillConfig);

        skillConfig = new WxSkillConfig();
        skillConfig.id = (int)CardConfig.Wx_Skill.Black_Tiger11;
        skillConfig.param1 = 0.3f;
        skillConfig.param2 = 0.4f;
        wxSkillList.Add(skillConfig);

        skillConfig = new WxSkillConfig();
        skillConfig.id = (int)CardConfig.Wx_Skill.Black_Tiger12;
        skillConfig.param1 = 0.4f;
        skillConfig.param2 = 0.3f;
        wxSkillList.Add(skillConfig);

        skillConfig = new WxSkillConfig();
        skillConfig.id = (int)CardConfig.Wx_Skill.Black_Tiger13;
        skillConfig.param1 = 0.05f;
        skillConfig.param2 = 0.02f;
        // param2 is assigned twice, so this entry ends with param2 equal to 1.
        skillConfig.param2 = 1f;
        wxSkillList.Add(skillConfig);

        string skillName = "Card_1_";
        // 26 art names in all; numbers such as 5, 8, 15 and 16 are not in the list.
        string[] HeroObjs =
        {
            skillName+1,skillName+2,skillName+3,skillName+4,
            skillName+6,skillName+7,skillName+9,skillName+10,
            skillName+11,skillName+12,skillName+13,skillName+14,
            skillName+17,skillName+19,skillName+20,skillName+21,
            skillName+22,skillName+23,skillName+25,skillName+27,
            skillName+29,skillName+31,skillName+32,skillName+33,
            skillName + 37,skillName + 39
        };

        // Three rounds of five cards per side.
        attackCardData = new List<CardData>[3];
        defendCardData = new List<CardData>[3];
        for (int i = 0; i < 3; i++)
        {
            attackCardData[i] = new List<CardData>();
            defendCardData[i] = new List<CardData>();
            for (int j = 0; j < 5; j++)
            {
                CardData cardData = new CardData();
                CsvData csvData = new CsvData();
                // Element is 1 to 6, matching the six rows of the restrain table in
                // RestrainControl.
                csvData.five_element = UnityEngine.Random.Range(1, 7);
                // Grade follows the slot, so each round's list runs from grade 1 to grade 5.
                csvData.grade = j + 1;
                // Range(0, 25) excludes 25, so only the first 25 names can be drawn and Card_1_39
                // is never picked.
                csvData.card = HeroObjs[UnityEngine.Random.Range(0, 25)];
                cardData.hero = csvData;
                System.Random random1 = new System.Random();
                // Upper bounds are excluded: attacking cards get equipment HP 40 to 79 and HP 150
                // to 249.
                cardData.equipHp = new CodeData(UnityEngine.Random.Range(40, 80));
                cardData.hp = new CodeData(UnityEngine.Random.Range(150, 250));
                cardData.hpmax = new CodeData(cardData.Hp);
                cardData.is_Def = false;
                cardData.skill_id = 1;
                attackCardData[i].Add(cardData);


                cardData = new CardData();
                CsvData csvData2 = new CsvData();
                csvData2.five_element = UnityEngine.Random.Range(1, 7);
                csvData2.grade = j + 1;
                csvData2.card = HeroObjs[UnityEngine.Random.Range(0, 25)];
                cardData.hero = csvData2;
                System.Random random2 = new System.Random();
                // Defending cards are stronger: equipment HP 100 to 149 and HP 300 to 379.
                cardData.equipHp = new CodeData(UnityEngine.Random.Range(100, 150));
                cardData.hp = new CodeData(UnityEngine.Random.Range(300,380));
                cardData.hpmax = new CodeData(cardData.Hp);
                cardData.is_Def = true;
                cardData.skill_id = 1;
                defendCardData[i].Add(cardData);
            }
        }
    }
}
