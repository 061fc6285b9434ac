using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the skills of the battle view (TileAnimation.mSkillAni): the skill paths of NewSkillPath
/// plus the effects they call, which also show the skill's HP changes.
/// </summary>
public class SkillAnimation : NewSkillPath
{
    // Seconds an effect stays before it is removed.
    public float mEffectTime = 1f;

    void Awake()
    {
        // Test mode cycles through TestSkill.
        Init();
    }

    /// <summary>
    /// Plays the effect at path count times on obj (or on d when obj is null), with d the casting
    /// side's card. With IsDps, after dpsTime seconds the skill's HP changes for d's side are shown
    /// and dead heroes leave; IsShake shakes the screen at that moment. With IsWait it returns only
    /// when the effect has gone.
    /// </summary>
    public IEnumerator CommonAttack(BoundUI d, BoundUI obj, string path, Vector3 v3, TileAnimation.Dpstype type, Vector3 Rotation, float Scale, int depth, int count, float dpsTime = 0, bool IsDps = false, bool IsWait = false, bool IsShake = false)
    {
        BoundUI target = obj != null ? obj : d;
        for (int i = 0; i < count; i++)
        {
            StartCoroutine(Play(target.gameObject, null, d.IsAttack, v3, path, Rotation, Scale, depth, false));
        }
        if (IsDps)
        {
            yield return new WaitForSeconds(dpsTime);
            if (IsShake)
            {
                ScreenShake.isshakeCamera = true;
            }
            yield return StartCoroutine(ControlFight.mTileAni.DpsHp(type, d.IsAttack));
        }
        if (IsWait)
        {
            yield return new WaitForSeconds(mEffectTime);
        }
    }

    /// <summary>
    /// Puts the effect at path under parent (or obj when parent is null) at v3 with the given
    /// rotation, mirrored for the defending side, scale and panel depth, and removes it after
    /// mEffectTime seconds unless IsKeep.
    /// </summary>
    public IEnumerator Play(GameObject obj, GameObject parent, bool isAttack, Vector3 v3, string path, Vector3 Rotation, float Scale, int depth, bool IsKeep)
    {
        GameObject effect = Instantiate(Resources.Load(path)) as GameObject;
        effect.transform.parent = (parent != null ? parent : obj).transform;
        effect.transform.localPosition = v3;
        effect.transform.localRotation = Quaternion.Euler(isAttack ? Rotation : Rotation + new Vector3(0, 180, 0));
        effect.transform.localScale = new Vector3(Scale, Scale, Scale);
        UIPanel panel = effect.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.depth = depth;
        }
        effect.SetActive(true);
        yield return new WaitForSeconds(mEffectTime);
        if (!IsKeep && effect != null)
        {
            Destroy(effect);
        }
    }

    /// <summary>
    /// The rebirth effect on a revived hero's roster slot.
    /// </summary>
    public IEnumerator RebirthSkill(GameObject obj, bool isAttack)
    {
        yield return StartCoroutine(Play(obj, null, isAttack, Vector3.zero, "Battle/Skill/Prefabs/Skill_rebirth", Vector3.zero, 1f, 25, false));
    }
}
