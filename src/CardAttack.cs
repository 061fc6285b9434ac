/*
 * Runs one attack for a card. Enter plays one of three attack animations picked at random.
 * CheckTransitions keeps the card in Attack. AnimationEnd hands the turn on: it switches every
 * target in the card's AI control to Def, then returns the attacker to Standby with IsAction
 * cleared.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CardAttack : CardState
{
    private bool isAttacking;
    public CardAttack(Control parent) :  base(1)
    {
        m_type = (int)State.Attack;
        m_parent = parent;
    }

    public override void Enter()
    {
        //攻击动作类型
        GetCard().SetAnimatorState(GetGongJiAni());
    }

    string GetGongJiAni()
    {
        // Range with int arguments excludes the upper bound, so rond is 1, 2 or 3, and each value
        // maps to one animation name.
        int rond = UnityEngine.Random.Range(1, 4);
        if(rond == 1)
        {
            return "YuanChengGongJi";
        }else if(rond == 2)
        {
            return "FanZhuanGongJi";
        }
        return "GongJi";
    }

    public override void Exit()
    {
        Debug.Log(GetCard().name + ":ExitAttack");
    }

    public override void UpdateMain(float dt)
    {
        
    }

    public override int CheckTransitions()
    {
        return (int)State.Attack;
    }

    public override void AnimationEnd()
    {
        List<CardAction> list = GetCard().mCardAIControl.targetObj;
        for (int i = 0; i < list.Count; i++)
        {
            Debug.Log(GetCard().name + ":EnterCardDef,def_id:" + (GetCard().Data.id));
            list[i].mState = (int)State.Def;
        }

        Debug.Log("AtkEnd:" + GetCard().Data.id + ",,," + ((State)GetCard().mState));
        GetCard().mState = (int)State.Standby;
        GetCard().IsAction = false;
    }
}
