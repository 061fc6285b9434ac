/*
 * Plays the battle sequence for a five-elements skill as a coroutine. GetSkill resolves the skill
 * id to a name key, taken from the WxSkill config or from a built-in fallback table, and picks
 * which side's BoundUI acts and which is targeted. It waits for the caster's pre-animation and the
 * skill banner. It then runs a branch for that name, which starts sound, animator and effect
 * coroutines or revives heroes. All visual state lives on the shared ControlFight.mTileAni object,
 * and GetObjType decides whether a skill targets its caster or the opponent.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;





public class NewSkillPath : MonoBehaviour
{
    /// <summary>
    /// Whether a skill acts on the caster's own side (Myself) or on the opponent (Rival).
    /// </summary>
    public enum Type
    {
        Myself=1,
        Rival
    }
    /// <summary>
    /// Which side casts: Attack uses the attack panel and Defend uses the defend panel.
    /// </summary>
    public enum AttackHero
    {
        Attack = 1,
        Defend,
    }

    public int[] TestSkill;
    public SkillShow mSkillShow;

    public void Init()
    {
        // Every id in this list has its own case in TestSkillKey; 21 appears twice.
        TestSkill = new int[] { 21, 21,
        46, 6, 11, 16, 26, 36, 31, 41, 56, 51, 66, 61, 71 ,1};
    
    }
    public Type GetObjType(int id)
    {
        // Ids 11–15, 26–35, 41–45, 61–65 and 71–80 count as self-targeted; every other id, e.g. 16
        // or 0, is Rival.
        switch (id)
        {
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 26:
            case 27:
            case 28:
            case 29:
            case 30:
            case 31:
            case 32:
            case 33:
            case 34:
            case 35:
            case 41:
            case 42:
            case 43:
            case 44:
            case 45:
            case 61:
            case 62:
            case 63:
            case 64:
            case 65:
            case 71:
            case 72:
            case 73:
            case 74:
            case 75:
            case 76:
            case 77:
            case 78:
            case 79:
            case 80:
            return Type.Myself;
            default:
                return Type.Rival;
        }
    }

    string TestSkillKey(int id)
    {        
        // Built-in table from id to key, used when WxSkilList has no entry; unknown ids fall back
        // to five_elements_skill_1, so 2 maps to the same key as 1.
        switch (id)
        {
            case 21:
                return "five_elements_skill_5";
            case 46:
                return "five_elements_skill_10";
           
            case 6:
                return "five_elements_skill_2";
            case 11:
                return "five_elements_skill_3";
            case 16:
                return "five_elements_skill_4";
            case 26:
                return "five_elements_skill_6";
            
            case 36:
                return "five_elements_skill_8";

            case 31:
                return "five_elements_skill_7";
            case 41:
                return "five_elements_skill_9";
            case 56:
                return "five_elements_skill_12";
            case 51:
                return "five_elements_skill_11";
            case 66:
                return "five_elements_skill_14";
            case 1:
                return "five_elements_skill_1";
            case 61:
                return "five_elements_skill_13";
            case 71:
                return "five_elements_skill_15";

            default:
                return "five_elements_skill_1";
        }
    }
    
    public IEnumerator GetSkill(int id, AttackHero AttackHero, Type type, TileAnimation.Dpstype Dpstype,bool Isbool = false)
    {
        Debug.Log("AttackHero" + AttackHero + "type" + type);

        // Default effect offset; most branches replace it before use.
        Vector3 v3 = new Vector3(0, 0, -8f);    
        
        // When a config entry is present it takes precedence over the built-in table.
        WxSkill cs = (WxSkill)GlobalData.WxSkilList[id.ToString()];

        string SkillName = string.Empty;
        if (cs != null)
        {
            SkillName = cs.name_key;
        }
        else
        {
            SkillName = TestSkillKey(id);
        }
        BoundUI Atk, def;

        // def is the panel of the casting side. For a Myself skill, Atk is that same panel and def
        // plays Buff. For a Rival skill, Atk is the opposite panel and def plays GongJi. Both
        // pre-animations are awaited before the banner, which shows on the left for the attack
        // side and on the right for the defend side.
        if (AttackHero == AttackHero.Attack)
        {
            def = ControlFight.mTileAni.mAttackUI;

            if (type == Type.Myself)
            {
                Atk = def;
                yield return StartCoroutine(def.YieldSetAnimatorState(BoundUI.AniType.Buff));
            }
            else
            {
                Atk = ControlFight.mTileAni.mDefendUI;
                yield return StartCoroutine(def.YieldSetAnimatorState(BoundUI.AniType.GongJi));
            }

            yield return StartCoroutine(mSkillShow.YieldSkillAnimatorState(SkillName, SkillShow.SkillName.Letf));
        }
        else
        {
            def = ControlFight.mTileAni.mDefendUI;
            if (type == Type.Myself)
            {
                Atk = def;
                yield return StartCoroutine(def.YieldSetAnimatorState(BoundUI.AniType.Buff));
            }
            else
            {
                Atk = ControlFight.mTileAni.mAttackUI;
                yield return StartCoroutine(def.YieldSetAnimatorState(BoundUI.AniType.GongJi));
            }
            yield return StartCoroutine(mSkillShow.YieldSkillAnimatorState(SkillName, SkillShow.SkillName.Right));
        }
        // mHei is hidden before every branch, and only five_elements_skill_9 turns it back on; a
        // name without a case ends the coroutine here with no effect.
        ControlFight.mTileAni.mHei.gameObject.SetActive(false);
        switch (SkillName)
        {
            case "five_elements_skill_14":
                StartCoroutine(UIPlaySound());
                string[] strDatad;
                if (def.IsAttack)
                {
                    // The reviving side is the caster's own side, chosen by def.IsAttack.
                    strDatad = ControlFight.mTileAni.mBattleDps.attack_reviveId.Split(',');
                }
                else
                {
                    strDatad = ControlFight.mTileAni.mBattleDps.defend_reviveId.Split(',');
                }
                Debug.Log(strDatad.Length);
                List<int> listrs = new List<int>();
                // Every comma-separated piece except the last is parsed and zeros are dropped,
                // e.g. "3,0,5," splits into 3, 0, 5 and an empty piece and gives ids 3 and 5; a
                // non-numeric piece makes int.Parse throw FormatException.
                for (int i = 0; i < strDatad.Length - 1; i++)
                {
                    Debug.Log(strDatad[i]);
                    if (int.Parse(strDatad[i]) != 0)
                    {
                        listrs.Add(int.Parse(strDatad[i]));
                    }

                }
                ControlFight.mTileAni.ResurgenceHero(def.IsAttack, listrs);
                // Waits one second after requesting the revival before the coroutine completes.
                yield return CommAnimation.WaitForSeconds(1f);
                break;
             case "five_elements_skill_1":
                // Sounds and Atk animator states are started without yield, so they run alongside
                // the effect and their delays time them against it; only the effect coroutine is
                // awaited.
                StartCoroutine(UIPlaySound("Sound/effect/quchangbuduan", 0.5f));
                StartCoroutine(Atk.YieldSetAnimatorState(0.4f, BoundUI.AniType.MoFa));
                // Only this branch passes the caller's Isbool through.
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(def, Atk, "Battle/Skill/Prefabs/Skill_xueshou", new Vector3(0f, -140f, 0f), Dpstype, Vector3.zero, 2f, 15, 1, 0.5f, true,Isbool));
                break;
            case "five_elements_skill_2":
                StartCoroutine(UIPlaySound("Sound/effect/swcl", 0.55f));
                StartCoroutine(Atk.YieldSetAnimatorState(0.6f, BoundUI.AniType.MoFa));
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(def, Atk, "Battle/Skill/Prefabs/Skill_siwang", new Vector3(0f, 0f, 0f), Dpstype, Vector3.zero, 2f, 30, 1, 0.5f, true));
                break;
            case "five_elements_skill_3":
                StartCoroutine(UIPlaySound("Sound/effect/qiannengjifa", 0.55f));
                v3 = def.IsAttack ? new Vector3(0f, 0f, -8) : new Vector3(0f, 0f, -8f);
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(def, Atk, "Battle/Skill/Prefabs/Skill_dunbuff", v3, Dpstype, new Vector3(0f, 180f, 0f), 3f, 15, 1, 0f, true));
                break;
            case "five_elements_skill_4":
                StartCoroutine(UIPlaySound("Sound/effect/quchangbuduan", 0.55f));
                StartCoroutine(Atk.YieldSetAnimatorState(0.7f, BoundUI.AniType.MoFa));
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(def, Atk, "Battle/Skill/Prefabs/Skill_guishou", new Vector3(0f, -140f, 0f), Dpstype, new Vector3(0f, 180f, 0f), 3f, 20, 1, 0.5f, true));
                break;
            case "five_elements_skill_8":
                StartCoroutine(UIPlaySound("Sound/effect/juedifangji", 0.38f));
                StartCoroutine(Atk.YieldSetAnimatorState(0.5f, BoundUI.AniType.GongJi));
                // The offset depends on the side, e.g. (-10, 0) when def.IsAttack is true and (10,
                // 80) otherwise.
                v3 = def.IsAttack ? new Vector3(-10f, 0f, -8f) : new Vector3(10f, 80f, -8f);
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(def, Atk, "Battle/Skill/Prefabs/Skill_tianhuo", v3, Dpstype, Vector3.zero, 1.5f, 25, 1, 0.3f, true, false, true));

                break;
            case "five_elements_skill_9":
                StartCoroutine(UIPlaySound("Sound/effect/duyiwuer", 0.6f));
                v3 = def.IsAttack ? new Vector3(-60f, 0f, -8f) : new Vector3(60f, 0f, -8f);
                Vector3 v31 = def.IsAttack ? new Vector3(-20f, 100f, 0f) : new Vector3(20, 100f, 0f);
                ControlFight.mTileAni.mHei.gameObject.SetActive(true);
                // The blade effect plays first on the panel opposite def. The buff effect follows
                // on def itself, because def is passed as both panels.
                yield return StartCoroutine(Playjr(def, Atk, "Battle/Skill/Prefabs/Skill_jianren3", Dpstype, v31, 4, 0));
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(def, def, "Battle/Skill/Prefabs/Skill_addbuff", v3, Dpstype, new Vector3(0f, 180f, 0), 2f, 20, 1, 0.5f, true));
                break;
            case "five_elements_skill_10":
                StartCoroutine(UIPlaySound("Sound/effect/fudichouxing", 1.1f));
                // The ShouJi state starts 1.4 seconds in, after the sound that starts at 1.1
                // seconds.
                StartCoroutine(Atk.YieldSetAnimatorState(1.4f, BoundUI.AniType.ShouJi));
                v3 = def .IsAttack ? new Vector3(-220f, 0f, -8f): new Vector3(220f, 100f, -8f);
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(def, Atk, "Battle/Skill/Prefabs/Skill_chuizi", v3, Dpstype, Vector3.zero, 2.6f, 20, 1, 0f, true));
                break;
            case "five_elements_skill_5":
                StartCoroutine(UIPlaySound("Sound/effect/guwushiqi", 0.55f));
                v3 = def.IsAttack ? new Vector3(0f, -60f, -8) : new Vector3(0f, -60f, -8f);
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(def, Atk, "Battle/Skill/Prefabs/Skill_njdun", v3, Dpstype, new Vector3(0, -180, 0), 2f, 15, 1, 0.2f, true));
                break;
            case "five_elements_skill_11":
                // Replays the attacker's first skill as the defender, which recurses back into
                // GetSkill, unless that skill is this same counter skill.
                int replayId = ControlFight.mTileAni.mBattleDps.attack_skillid1;
                WxSkill replaySkill = (WxSkill)GlobalData.WxSkilList[replayId.ToString()];
                string replayName = replaySkill != null ? replaySkill.name_key : TestSkillKey(replayId);
                if (replayName != SkillName)
                {
                    // Replays as AttackHero.Defend with the same type and Dpstype but without
                    // Isbool; the counter branch itself spawns no effect.
                    yield return StartCoroutine(GetSkill(replayId, AttackHero.Defend, type, Dpstype));
                }
                break;
            case "five_elements_skill_6":
                StartCoroutine(UIPlaySound() );
                v3 = def.IsAttack ? new Vector3(0f, 20f, -8f) : new Vector3(0f, 20f, -8f);
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(def, Atk, "Battle/Skill/Prefabs/Skill_rebirth", v3, Dpstype, new Vector3(0f, -180f, 0), 2.6f, 15, 1, 0f, true));
                break;
            case "five_elements_skill_13":
                StartCoroutine(UIPlaySound() );
                v3 = def.IsAttack ? new Vector3(0f, 0f, -8f) : new Vector3(0f, 0f, -8f);
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(def, Atk, "Battle/Skill/Prefabs/Skill_huodun", new Vector3(0f, 50f, -8f), Dpstype, Vector3.zero, 2f, 20, 1, 0.3f, true, false, true));
                break;
            case "five_elements_skill_12":
                StartCoroutine(UIPlaySound("Sound/effect/yanlongliejia", 0.5f));
                StartCoroutine(Atk.YieldSetAnimatorState(0.5f, BoundUI.AniType.ShouJi));
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(def, Atk, "Battle/Skill/Prefabs/Skill_leifeng", new Vector3(0, 120, -8f), Dpstype, Vector3.zero, 3.25f,20, 1, 2f, true, true));
                break;
            case "five_elements_skill_7":
                StartCoroutine(UIPlaySound("Sound/effect/tianshenlinti", 0.9f));
                v3 = def.IsAttack ? new Vector3(0, 60, -8f) : new Vector3(0, 60, -8f);
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(def, Atk, "Battle/Skill/Prefabs/Skill_tianshidun", v3, Dpstype, new Vector3(0, 180, 0), 2.2f, 15, 1, 0.5f, true));
                break;
            case "five_elements_skill_15":
               
                StartCoroutine(UIPlaySound("Sound/effect/fengming", 0.75f));
                // Passes null for the second panel; the revival below starts only after this
                // effect coroutine finishes.
                yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.CommonAttack(def, null, "Battle/Skill/Prefabs/Skill_fenghuang", new Vector3(0f, 50f, 0f),Dpstype,Vector3.zero, 3f, 20, 1));
                string[] strData;
                if (def.IsAttack)
                {
                    strData = ControlFight.mTileAni.mBattleDps.attack_reviveId.Split(',');
                }
                else
                {
                    strData = ControlFight.mTileAni.mBattleDps.defend_reviveId.Split(',');
                }
                Debug.Log(strData.Length);
                List<int> listr = new List<int>();
                // Same parsing as the five_elements_skill_14 branch: the last piece is skipped and
                // zero ids are dropped.
                for (int i = 0; i < strData.Length -1; i++)
                {
                    Debug.Log(strData[i]);
                    if (int.Parse(strData[i]) != 0)
                    {
                        listr.Add(int.Parse(strData[i]));
                    }
                    
                }
                ControlFight.mTileAni.ResurgenceHero(def.IsAttack, listr);
                yield return CommAnimation.WaitForSeconds(1);
                break;
        }
    }
    public IEnumerator UIPlaySound()
    {
        // Default sound: jiaxie after half a second.
        yield return StartCoroutine(UIPlaySound("Sound/effect/jiaxie", 0.5f));
    }

    public IEnumerator UIPlaySound(string path, float seconds)
    {
        // The sound switch is read once at the start. When it is 0 the coroutine just waits one
        // frame. Otherwise it waits the delay and then plays the clip, even if the switch changes
        // during the wait.
        if (StstemAudio.GetSoundEffectSwitch() == 0)
        {
            yield return null;

        }
        else
        {
            yield return CommAnimation.WaitForSeconds(seconds);
            NGUITools.PlaySound((AudioClip)Resources.Load(path));
        }
    }

    public IEnumerator Playjr(BoundUI d, BoundUI obj, string path, TileAnimation.Dpstype Dpstype, Vector3 v3, float Scale,float z=0)
    {
        yield return CommAnimation.WaitForSeconds(0.4f);
        Vector3 Rotation = new Vector3(0f, 0f, z);

        // The obj argument is overwritten, so the effect always goes to the panel opposite d; z
        // becomes a rotation about the z axis.
        obj = d.IsAttack ? ControlFight.mTileAni.mDefendUI : ControlFight.mTileAni.mAttackUI;
        yield return StartCoroutine(ControlFight.mTileAni.mSkillAni.Play(obj.gameObject, null, d.IsAttack, v3, path, Rotation, Scale,25, false));
        
    }
}
