/*
 * Spawns battle hit, win and draw effect prefabs, plays attack sounds and makes a few battle UI
 * tweaks, mostly from parameterless instance methods on this MonoBehaviour. Every effect goes
 * through one static table of nine slots. Each slot holds at most one live effect, and a new spawn
 * into a slot first destroys whatever is already there. The shared ControlFight.mTileAni object
 * supplies the effect parent, the attack and defend panels and the screen shake. Init destroys and
 * clears every slot.
 */
using UnityEngine;


public class AttackAnimation : MonoBehaviour
{
           
    public delegate void Hp();
    /// <summary>
    /// Slot table shared by every instance; an index outside 0 to 8 makes any PlayParticle variant
    /// throw IndexOutOfRangeException.
    /// </summary>
    public static GameObject[] _hpdps = new GameObject[9];
    public Animator mAnimator;

	public static void Init()
	{
		for ( int i = 0; i < _hpdps.Length; i++ )
		{
			if ( _hpdps[i] != null )
			{
				GameObject.DestroyObject( _hpdps[i] );
				_hpdps[i] = null;
			}
		}
	}
    /// <summary>
    /// Each field keeps the source that ControlFight.PlaySound returned, so the next call for the
    /// same sound hands that source back in.
    /// </summary>
    public static AudioSource audioClipAtk;
    public static AudioSource audioClipAtk2;
    public static AudioSource audioClipAtkEnd;

    public  void Attack1End()
    {
        PlayParticle("Effect1/Per/HIT_1", 0);
    }
    public  void Attack2End()
    {
        PlayParticle("Effect1/Per/HIt_2", 1);
    }
    public void AttackSound1()
    {
        audioClipAtk = ControlFight.PlaySound(audioClipAtk, this.transform, "Sound/effect/kapaipugong");
    }
    public void AttackSound2()
    {
        audioClipAtk2 = ControlFight.PlaySound(audioClipAtk2, this.transform, "Sound/effect/kapaipugong");
    }
    public void AttackSound33()
    {
        audioClipAtkEnd = ControlFight.PlaySound(audioClipAtkEnd, this.transform, "Sound/effect/kapaijugong");
    }
    public Hp mHp;
    public void AttackHpEnd()
    {
        if (mHp != null)
        {
            mHp();
        }
    }
    public void Red_hideHero()
    {
        ControlFight.mTileAni.mAttackUI.mPanel.alpha = 0; 
    }
    public void Bule_hideHero()
    {
        ControlFight.mTileAni.mDefendUI.mPanel.alpha = 0;
    }
    /// <summary>
    /// Red and blue win both use slot 3, so a later win effect replaces an earlier one; the draw
    /// uses slots 3 and 4 so that both of its effects stay alive together.
    /// </summary>
    public void Attack3Red_WinEnd()
    {
        PlayParticle("Effect1/Per/red_win", 3);
        StartCoroutine(ControlFight.mTileAni.VibrationScreen());
    }
    public void Attack3Bule_WinEnd()
    {
        PlayParticle("Effect1/Per/blue_win", 3);
        StartCoroutine(ControlFight.mTileAni.VibrationScreen());
    }
    public void Attack3Ping_End()
    {
        PlayParticle("Effect1/Per/blue_ping", 3);
        PlayParticle("Effect1/Per/Red_ping", 4);
        StartCoroutine(ControlFight.mTileAni.VibrationScreen());
    }
     public void Attack4End()
    {
        
        mAnimator.CrossFade("Normal", 0f, 0, 0f);     
        mAnimator.enabled = false;
    }
    public static void PlayParticle(string path,int i,Vector3 v3)
    {
        if (_hpdps[i] != null)
        {
            GameObject.DestroyObject(_hpdps[i]);
            _hpdps[i] = null;
        }
        _hpdps[i] = Instantiate(Resources.Load(path)) as GameObject;
        _hpdps[i].transform.parent = ControlFight.mTileAni. mDps.transform;
        _hpdps[i].transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        // Scale is fixed at 0.1 and z at -30 under the mDps parent, and only x and y of v3 are
        // used, e.g. (5, 7, 2) places the effect at (5, 7, -30).
        _hpdps[i].transform.localPosition = new Vector3(v3.x, v3.y, -30f);
    }
    public static void PlayParticle(string path, int i)
    {
        if (_hpdps[i] != null)
        {
            GameObject.DestroyObject(_hpdps[i]);
            _hpdps[i] = null;
        }
        Debug.Log( path );
        _hpdps[i] = Instantiate(Resources.Load(path)) as GameObject;
        // The effect keeps the prefab's own transform with no parent; activating it covers prefabs
        // that were saved inactive.
        _hpdps[i].gameObject.SetActive(true);
     
    }
    public static  void PlayParticleTwo(string path, int i, Vector3 v3)
    {
        if (_hpdps[i] != null)
        {
            GameObject.DestroyObject(_hpdps[i]);
            _hpdps[i] = null;
        }
        Debug.Log(path);
        _hpdps[i] = Instantiate(Resources.Load(path)) as GameObject;
        // No parent is assigned, so this local position is also the world position.
        _hpdps[i].transform.localPosition =  v3;
        _hpdps[i].gameObject.SetActive(true);
    }


    public static void PlayParticleThree(string path, int i,Transform parent, Vector3 v3)
    {
        if (_hpdps[i] != null)
        {
            GameObject.DestroyObject(_hpdps[i]);
            _hpdps[i] = null;
        }
        Debug.Log(path);
        _hpdps[i] = Instantiate(Resources.Load(path)) as GameObject;
        // Assigning a parent keeps the world transform and so rewrites localScale; saving the
        // scale first and restoring it after keeps the prefab's authored scale under any parent.
        Vector3 vd = _hpdps[i].transform.localScale;
        _hpdps[i].transform.parent = parent.transform;
        _hpdps[i].transform.localPosition = v3;
        _hpdps[i].transform.localScale = vd;
        _hpdps[i].gameObject.SetActive(true);
    }
}
