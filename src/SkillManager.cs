/*
 * Applies an attacking card's element skill and plays its effect. Init reads param2 and param3 for
 * the attacker's skill_id from MBattleMain's wxSkillList. It computes HP changes and queues them
 * through AddHp or SubtractHP with delayPlay. If the skill fires, an effect prefab is spawned at
 * the defender. PlayEnd, set as its playEnd callback, destroys it and calls ClearLock; a skill
 * that does not fire calls ClearLock at once.
 */
using UnityEngine;
using Game.Battle;

public class SkillManager : MonoBehaviour
{
    /// <summary>
    /// Indexed by skill_id, so it needs an entry for every id that can fire.
    /// </summary>
    public GameObject[] skillPrefabs;
    private bool isTrigger;
    private GameObject skillGo;
    float delayPlay = 0.2f;    //指定时间播放技能效果

    public void Init(MCardAction attackCardAction, MCardAction defendCardAction,bool hasRepeat)
    {
        // isTrigger starts true on each call; only Black_Tiger1 and Black_Tiger8 can switch it
        // off.
        isTrigger = true;
        MBattleMain battleMain = MBattleMain._instance;
        int skillId = attackCardAction.Data.skill_id;
        float param2 = battleMain.wxSkillList[skillId].param2;
        float param3 = battleMain.wxSkillList[skillId].param3;
        // Both HP values are read once before any change, so skills that touch both cards use the
        // pre-skill numbers.
        int attSourceHp = attackCardAction.Data.Hp;
        int defSourceHp = defendCardAction.Data.Hp;
        
        switch(skillId)
        {
            case (int)CardConfig.Wx_Skill.Black_Tiger1:
                if (defSourceHp > attSourceHp)
                {
                    // Heals the attacker by a share of the HP gap. For example, defender 300,
                    // attacker 200 and param2 0.55 give (int)(100*0.55) = 55.
                    int targetHp = (int)((defSourceHp - attSourceHp) * param2);
                    battleMain.AddHp(attackCardAction, targetHp, delayPlay);
                }else
                {
                    isTrigger = false;
                }
                break;
            case (int)CardConfig.Wx_Skill.Black_Tiger2:
                {
                    int targetHp = (int)(defSourceHp * param2);
                    battleMain.SubtractHP(defendCardAction, targetHp, delayPlay);
                    break;
                }
            case (int)CardConfig.Wx_Skill.Black_Tiger3:
                {
                    int targetHp = (int)(attSourceHp * param2);
                    battleMain.AddHp(attackCardAction, targetHp, delayPlay);
                    break;
                }
            case (int)CardConfig.Wx_Skill.Black_Tiger4:
                {
                    // For example, defender 300, attacker 200, param2 0.15 and param3 0.15 give 45
                    // damage and 30 healing.
                    int subtractHp = (int)(defSourceHp * param2);
                    int addHp = (int)(attSourceHp * param3);
                    battleMain.SubtractHP(defendCardAction, subtractHp, delayPlay);
                    battleMain.AddHp(attackCardAction, addHp, delayPlay);
                    break;
                }
            case (int)CardConfig.Wx_Skill.Black_Tiger5:
                {
                    int targetHp = (int)(defSourceHp * param2);
                    battleMain.AddHp(attackCardAction, targetHp, delayPlay);
                }
                break;
            // Black_Tiger6, 7, 9 and 10 change no HP here but still spawn their effect, since
            // isTrigger stays true.
            case (int)CardConfig.Wx_Skill.Black_Tiger6:
                {
                }
                break;
            case (int)CardConfig.Wx_Skill.Black_Tiger7:
                {
                }
                break;
            case (int)CardConfig.Wx_Skill.Black_Tiger8:
                // Without hasRepeat the skill does not fire, and the lock is released at once.
                if(hasRepeat)
                {
                    int addHp = (int)(attSourceHp * param2);
                    battleMain.AddHp(attackCardAction, addHp, delayPlay);
                }
                else
                {
                    isTrigger = false;
                }
                break;
            case (int)CardConfig.Wx_Skill.Black_Tiger9:

                break;
            case (int)CardConfig.Wx_Skill.Black_Tiger10:

                break;
            case (int)CardConfig.Wx_Skill.Black_Tiger11:
                {
                    // Equipment HP is lowered first, and the same amount is passed on as HP loss.
                    // For example, equipment HP 120 with param2 0.4 removes 48 from both.
                    int subtractHp = (int)(defendCardAction.Data.EquipHp * param2);
                    defendCardAction.Data.EquipHp -= subtractHp;
                    battleMain.SubtractHP(defendCardAction, subtractHp, delayPlay);
                }
                break;
            case (int)CardConfig.Wx_Skill.Black_Tiger12:
                {
                    int subtractHp = (int)(defendCardAction.Data.EquipHp * param2);
                    defendCardAction.Data.EquipHp -= subtractHp;
                    battleMain.SubtractHP(defendCardAction, subtractHp, delayPlay);

                    // The attacker gains the same param2 share of its own equipment HP, not the
                    // amount taken from the defender.
                    int addHp = (int)(attackCardAction.Data.EquipHp * param2);
                    attackCardAction.Data.EquipHp += addHp;
                    battleMain.AddHp(attackCardAction, addHp, delayPlay);
                }
                break;
        }

        if(isTrigger)
        {
            skillGo = Instantiate(skillPrefabs[skillId]) as GameObject;
            skillGo.SetActive(true);
            skillGo.transform.parent = transform;
            skillGo.transform.localPosition = defendCardAction.transform.localPosition;
            UISkillAnimation skillAnimation = skillGo.GetComponent<UISkillAnimation>();
            skillAnimation.playEnd = new UISkillAnimation.VoidDelegate(PlayEnd);
        }else
        {
            ClearLock();
        }
    }
    
    void PlayEnd()
    {
        if(skillGo != null)
        {
            Destroy(skillGo);
            ClearLock();
        }
    }

    /// <summary>
    /// RestrainControl.ClearLock sets the same two MBattleMain flags.
    /// </summary>
    void ClearLock()
    {
        MBattleMain._instance.roundlock = true;
        MBattleMain._instance.injureIsSuccess = true;
    }
}
