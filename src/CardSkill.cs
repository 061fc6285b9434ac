/*
 * Fires one particle per target from the casting card and flies each one to its target. Enter
 * spawns the particles and plays the attack animation; flight starts only after AnimationEnd sets
 * isInit. Each UpdateMain moves the particles. MoveEnd, called on arrival, deletes the particle
 * and puts its target into Def. Once mJlock counts as many arrivals as there are targets, it
 * returns the card to Standby.
 */
using System;
using UnityEngine;
using Game.Battle;

public class CardSkill : CardState
{
    private bool isInit;

    private GameObject[] Particle;
    private int mJlock;
    private int Speed;

    public CardSkill(Control parent) :  base(1)
    {
        m_type = (int)State.Skill;
        m_parent = parent;
    }

    public override void Enter()
    {
        isInit = false;
        Debug.LogWarning("EnterCardSkill,GetCard().Data.is_Def" + GetCard().Data.is_Def);
        mJlock = 0;
        Particle = new GameObject[GetCard().mCardAIControl.targetObj.Count];
        Speed = 45;

        // Range(12, 19) picks 12 to 18, and every particle in one cast uses this same prefab name.
        int rond = UnityEngine.Random.Range(12, 19);
        string particleName = "mask ball " + rond;
        Debug.LogWarning(particleName);

        for (int i = 0; i < GetCard().mCardAIControl.targetObj.Count; i++)
        {
            Particle[i] = BattleMain.Instance.PlayParticle("BattleTwo/Particle/" + particleName, GetCard().transform.localPosition);
        }
        GetCard().SetAnimatorState("GongJi");
    }

    public override void AnimationEnd()
    {
        Debug.Log("AnimationEnd:" + isInit);
        isInit = true;
    }

    private void Flight()
    {
        Debug.Log("isInit:" + isInit);
        if (isInit)
        {
            for (int i = 0; i < Particle.Length; i++)
            {
                if(Particle[i] != null)
                {
                    // Particle[i] is paired with targetObj[i] by index, so the target list has to
                    // keep its order and length during the flight.
                    if (Mathf.Approximately((Particle[i].transform.localPosition - GetCard().mCardAIControl.targetObj[i].transform.localPosition).magnitude, 0))
                    {
                        MoveEnd(Particle[i], GetCard().mCardAIControl.targetObj[i]);
                    }else
                    {
                        // Step size scales with PlaySpeed and with frame time divided by
                        // framerate. With Speed 45, PlaySpeed 1 and a frame as long as framerate,
                        // a particle moves 45 units per update.
                        Particle[i].transform.localPosition = Vector2.MoveTowards(Particle[i].transform.localPosition, GetCard().mCardAIControl.targetObj[i].transform.localPosition, (BattleMain.PlaySpeed * Speed) * (Time.deltaTime /CardConfig.framerate));
                    }
                }
            }
        }
    }

    public override void Exit()
    {
        Debug.Log(GetCard().name + ":ExitCardSkill");
    }

    public override void UpdateMain(float dt)
    {
        Flight();
    }

    public override int CheckTransitions()
    {
        return (int)State.Skill;
    }

    public void MoveEnd(GameObject Particle, CardAction targetObj)
    {
        Debug.LogWarning("★★★★★★★★★★★★★★★★★★★★★★mJlock" + mJlock);
        mJlock++;

        BattleMain.Instance.DeleteObj(Particle);
        Particle = null;
        targetObj.mState = (int)State.Def;

        if (mJlock >= GetCard().mCardAIControl.targetObj.Count)
        {
            GetCard().mState = (int)State.Standby;
            GetCard().IsAction = false;
        }
    }
}
