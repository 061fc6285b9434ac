/*
 * Runs a card's kill skill through the shared kill-skill panel on BattleMain. Enter enables the
 * panel's animator, calls SetDepth on each target and plays the attack or defence variant, passing
 * in the card's current Hp and data. The state never leaves KillSkill by itself. AnimationEnd
 * moves every target into Def, returns the card to Standby and raises the camera shake flag.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CardKillSkill : CardState
{
    private bool isAttacking;

    public CardKillSkill(Control parent) : base(1)
    {
        m_type = (int)State.KillSkill;
        m_parent = parent;
    }

    public override void Enter()
    {
        Debug.Log("EnterCardKillSkill,GetCard().Data.is_Def" + GetCard().Data.is_Def);
        BattleMain.Instance.mKill_Skill.mAnimator.enabled = true;
        List<CardAction> list = GetCard().mCardAIControl.targetObj;
        for (int i = 0; i < list.Count; i++)
        {
            list[i].SetDepth();
        }

        // The card's own side decides which half of the panel (mAtk or mDef) is updated and which
        // animation state is played.
        if (!GetCard().Data.is_Def)
        {
            BattleMain.Instance.mKill_Skill.mAtk.UpdateInfo(GetCard().Data.Hp, GetCard().Data);
            BattleMain.Instance.mKill_Skill.SetAnimatorState("Kill_Skill_Atk");
        }
        else
        {
            BattleMain.Instance.mKill_Skill.mDef.UpdateInfo(GetCard().Data.Hp, GetCard().Data);
            BattleMain.Instance.mKill_Skill.SetAnimatorState("Kill_Skill_Def");
        }
    }

    public override void Exit()
    {
        Debug.Log(GetCard().name + ":ExitKillSkill");
    }

    public override void UpdateMain(float dt)
    {

    }

    public override int CheckTransitions()
    {
        return (int)State.KillSkill;
    }

    public override void AnimationEnd()
    {
        Debug.LogWarning("【【【【【KillSkillAniEnd】】】】】");
        // The round data read here is used only for logging.
        BattleRond battleRond = BattleMain.Instance.GetRoundData();
        Debug.Log("【S_Round】" + BattleMain.Instance.S_Round);

        Debug.Log("d.id" + battleRond.id + ",kill_skill_id:" + battleRond.kill_skill_id + ",d.kill_targetListd.kill_targetListd.kill_targetListd.kill_targetList" + battleRond.kill_targetList.Count);
        List<CardAction> list = GetCard().mCardAIControl.targetObj;
        for (int i = 0; i < list.Count; i++)
        {
            list[i].mState = (int)State.Def;
        }

        GetCard().mState = (int)State.Standby;
        ScreenShake.isshakeCamera = true;
    }
}
