/*
 * Steps a card each frame toward targetObjPosition at a raised depth, then picks what follows from
 * two flags on the card. With moveControl false and isTreadMove set, the front card of its side
 * (index 0 of this round's hero list) switches to ChangeBig. With moveControl true, a move without
 * isTreadMove hands off to the card's AnimationEnd. A tread move with moveControl true loads the
 * next queued card data into curAtkCardObj at the free slot and then puts the moved card into
 * Stop.
 */
using System;
using UnityEngine;

public class StateMove : StateBase
{
    public bool isFirst = true;
    public StateMove(CardControl control)
    {
        m_type = State.Move;
        m_control = control;
    }

    public override void Enter()
    {
        // Depth is raised for the move and restored by ResetDepth on arrival.
        GetCard().Depth = 4;
    }

    public override void Exit()
    {
    }

    public override void UpdateMain(float dt)
    {
        if (Move())
        {
            GetCard().ResetDepth();
            if (!GetCard().moveControl)  //?缓冲一下动画播放不然动画播放一半会被打断
            {
                if (GetCard().isTreadMove)
                {
                    if (GetCard().Data.is_Def)
                    {
                        // Only the card now at index 0 triggers ChangeBig, so after a close-up
                        // just the front card does it.
                        if (MBattleMain._instance.defendHeroList[MBattleMain._instance.curRound].Count > 0 && GetCard() == MBattleMain._instance.defendHeroList[MBattleMain._instance.curRound][0])
                        {
                            MBattleMain._instance.defendHeroList[MBattleMain._instance.curRound][0].mState = StateBase.State.ChangeBig;
                        }
                    }
                    else
                    {
                        if (MBattleMain._instance.attackHeroList[MBattleMain._instance.curRound].Count > 0 && GetCard() == MBattleMain._instance.attackHeroList[MBattleMain._instance.curRound][0])
                        {
                            MBattleMain._instance.attackHeroList[MBattleMain._instance.curRound][0].mState = StateBase.State.ChangeBig;
                        }
                    }

                }

            }
            else
            {
                if (!GetCard().isTreadMove)
                {
                    GetCard().AnimationEnd();
                }
                else
                {
                    if (GetCard().Data.is_Def)
                    {
                        int num = MBattleMain._instance.defendHeroList[MBattleMain._instance.curRound].Count;

                        Debug.Log("主动攻击结束3" + GetCard().gameObject.name + " 第几个: " + num);

                        // num is the field count and the next data index, and a card is added only
                        // while fewer than three are shown and unshown data remains. For example,
                        // num 2 with two data entries adds nothing.
                        if (num < 3 && num < MBattleMain._instance.defendCardData[MBattleMain._instance.curRound].Count)
                        {
                            MBattleMain._instance.curAtkCardObj.Data = MBattleMain._instance.defendCardData[MBattleMain._instance.curRound][num];
                            MBattleMain._instance.InitCardAction(MBattleMain._instance.curAtkCardObj,3);
                            MBattleMain._instance.curAtkCardObj.transform.localPosition = MBattleMain._instance.dfdPos[MBattleMain._instance.curRound][num];

                            Debug.Log("ATKNum " + num + " 坐标：" + MBattleMain._instance.dfdPos[MBattleMain._instance.curRound][num].x + "," + MBattleMain._instance.dfdPos[MBattleMain._instance.curRound][num].y);

                            MBattleMain._instance.defendHeroList[MBattleMain._instance.curRound].Add(MBattleMain._instance.curAtkCardObj);
                        }
                    }
                    else
                    {
                        int num = MBattleMain._instance.attackHeroList[MBattleMain._instance.curRound].Count;
                        if (num < 3 && num < MBattleMain._instance.attackCardData[MBattleMain._instance.curRound].Count)
                        {
                            MBattleMain._instance.curAtkCardObj.Data = MBattleMain._instance.attackCardData[MBattleMain._instance.curRound][num];
                            MBattleMain._instance.InitCardAction(MBattleMain._instance.curAtkCardObj,3);
                            MBattleMain._instance.curAtkCardObj.transform.localPosition = MBattleMain._instance.atkPos[MBattleMain._instance.curRound][num];
                            MBattleMain._instance.attackHeroList[MBattleMain._instance.curRound].Add(MBattleMain._instance.curAtkCardObj);
                        }

                    }

                    // Stop is entered whether or not a new card was added.
                    GetCard().mState = StateBase.State.Stop;  //移动结束后的停止状态
                }
            }
        }
    }


    public override void AnimationEnd()
    {

    }

    /// <summary>
    /// 移动当前
    /// </summary>
    /// <returns></returns>
    private bool Move()
    {
        // Arrival needs exact equality on x and y, which works because MoveTowards lands exactly
        // on the target once the remaining distance is within one step.
        if (GetCard().transform.localPosition.x == GetCard().targetObjPosition.x && GetCard().transform.localPosition.y == GetCard().targetObjPosition.y)
        {
            return true;
        }
        else
        {
            // Speed is 30 units per 0.02 s of frame time. At 60 fps (deltaTime about 0.0167), one
            // step is about 25 units.
            GetCard().transform.localPosition = Vector2.MoveTowards(GetCard().transform.localPosition, GetCard().targetObjPosition, 30 * (Time.deltaTime / 0.02f));

            return false;
        }
    }

}
