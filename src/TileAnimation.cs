/*
 * Plays one round of a card battle between the front attacker and the front defender.
 * FightAnimation refreshes both cards, shows entrances or HP changes, then runs the restrain
 * effect, the skills and the normal hit through mSkillAni and other components, and finally asks
 * ControlFight for the next round. HP is kept on the fc of the first hero in ControlFight's attack
 * and defend lists: GetDps adds the deltas from the stored BattleDps, and DpsHp redraws the HP
 * bars and handles deaths. Death flags set in DpsHp gate the normal hit and are cleared by
 * InitFightInfo, while mAttackIndex and mDefendIndex count fallen heroes and drive the next
 * round's entrances.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;

public class TileAnimation : CommAnimation
{
	public BoundUI mAttackUI;
	public BoundUI mDefendUI;
	public UISprite mBai;
	public UISprite mHei;
	public UITexture mDeath_bai_A;
	public UITexture mDeath_bai_D;
	/// <summary>
	/// Data for the round in play. FightAnimation stores it and GetDps reads every damage and heal
	/// value from it.
	/// </summary>
	public BattleDps mBattleDps;
	public RestrainUI mRestrainUI;
	public SkillAnimation mSkillAni;
	public UILabel[] mItemList = new UILabel[3];//跳字效果 HP 
	public GameObject mCamera;//the battle view's camera, shown while a fight plays
	public GameObject mDps;//parent of the HP numbers and hit effects, emptied by ControlFight.SetSkill
	public AttackAnimation mAttackAnimation;

	public Vector3 mInitAv3 = new Vector3(-160, -35, 0);
	public Vector3 mInitDv3 = new Vector3(160, 75, 0);
	/// <summary>
	/// Goes up by one for each attacker that falls in DpsHp and down by one for each revived
	/// attacker. GetIndex compares it with the size of the attack list.
	/// </summary>
	public int mAttackIndex;
	public int mDefendIndex;
	/// <summary>
	/// The attack index recorded at the end of the previous round. Because it starts at -1, it
	/// differs from mAttackIndex in the first round, so FightAnimation plays the entrance of both
	/// heroes.
	/// </summary>
	public int mRAttackIndex = -1;
	public int mRDefendIndex = -1;
	/// <summary>
	/// DpsHp sets these when that side falls and InitFightInfo clears them. While either one is
	/// set, FightAnimation skips the normal hit.
	/// </summary>
	private bool IsAttackDeath;
	private bool IsDefendDeath;
	/// <summary>
	/// Position in mSkillAni.TestSkill, used only in test mode. It wraps to 0 once it passes the
	/// end of that array.
	/// </summary>
	public int mIndex;
	private int m_type;
	private void Start()
	{
		mIndex = 0;
	}
	public void Init()
	{
	}

	/// <summary>
	/// Runs a whole round as a coroutine, with d as the attacking hero and obj as the defending
	/// one. The branches that show HP changes read their fc, so those heroes must be non-null
	/// there. The round ends by enabling the buttons, advancing ControlFight's round counter and
	/// calling NextRound.
	/// </summary>
	public IEnumerator FightAnimation(BattleDps Battledata, HeroData d, HeroData obj)
	{
		if (d != null)
		{
			BaseUI.UpdateCard(d.hero.card, mAttackUI.Hero, new Vector3(218, 218, 0));
		}
		
		if (obj != null)
		{
			BaseUI.UpdateCard(obj.hero.card, mDefendUI.Hero, new Vector3(218, 218, 0));
		}
		//需要显示的数值
		mBattleDps = Battledata;
		yield return WaitForSeconds(0.5f);
		Debug.Log("mRAttackIndex" + mRAttackIndex + ",mAttackIndex" + mAttackIndex);
		Debug.Log("mRDefendIndex" + mRDefendIndex + ",mDefendIndex" + mDefendIndex);
		// A changed index means a new hero has stepped in since the last round, and that hero gets
		// the entrance animation. A hero that stayed instead shows how far its fc differs from the
		// potency the server now sends.
		if (mRAttackIndex != mAttackIndex && mRDefendIndex != mDefendIndex)
		{
			StartCoroutine(Appearance(mAttackUI));
			yield return StartCoroutine(Appearance(mDefendUI));
		}
		else if (mRAttackIndex != mAttackIndex)
		{
			yield return StartCoroutine(Appearance(mAttackUI));
			// This is the server value minus the local one; for example, a potency of 480 against
			// an fc of 500 shows -20. A difference of exactly 1 either way counts as none, and
			// ShowHP shows nothing for 0.
			int Defend = Battledata.defend_potency - obj.fc;
			if (Mathf.Abs(Defend) == 1)
			{
				Defend = 0;
			}
			Debug.Log("Battledata.defend_potency" + Battledata.defend_potency + "obj.fc"+ obj.fc);
			StartCoroutine(ControlFight.mTileAni.ShowHP(ControlFight.mTileAni.mDefendUI, Defend, -10f, true));
		}
		else if (mRDefendIndex != mDefendIndex)
		{
			yield return StartCoroutine(Appearance(mDefendUI));
			int Attack = Battledata.attack_potency - d.fc;
			if (Mathf.Abs(Attack) == 1)
			{
				Attack = 0;
			}
			Debug.Log("Battledata.attack_potency" + Battledata.attack_potency + "d.fc" + d.fc);
			StartCoroutine(ControlFight.mTileAni.ShowHP(ControlFight.mTileAni.mAttackUI, Attack, -10f, true));
		}
		else
		{
			int Attack = Battledata.attack_potency - d.fc;
			if (Mathf.Abs(Attack) == 1)
			{
				Attack = 0;
			}
			Debug.Log("Battledata.attack_potency" + Battledata.attack_potency + "d.fc" + d.fc);
			StartCoroutine(ControlFight.mTileAni.ShowHP(ControlFight.mTileAni.mAttackUI, Attack, -10f, true));
			int Defend = Battledata.defend_potency - obj.fc;
			if (Mathf.Abs(Defend) == 1)
			{
				Defend = 0;
			}
			Debug.Log("Battledata.defend_potency" + Battledata.defend_potency + "obj.fc" + obj.fc);
			StartCoroutine(ControlFight.mTileAni.ShowHP(ControlFight.mTileAni.mDefendUI, Defend, -10f, true));
		}
			
		mAttackUI.mAnimator.enabled = true;
		mDefendUI.mAnimator.enabled = true;
		// InitFightInfo overwrites each fc with the server potency, so the differences above must
		// be taken before this call.
		InitFightInfo(Battledata, d, obj);
		yield return WaitForSeconds(1f);
		
		// These are recorded only now, so deaths and revivals during this round show up as a
		// change in the next round.
		mRAttackIndex = mAttackIndex;
		mRDefendIndex = mDefendIndex;
		if (ControlFight.mControlFight.IsTest)
		{
			// Test mode overwrites the round's data with fixed values. It then plays the skills
			// from mSkillAni.TestSkill in turn, one id per round, first for the defender and then
			// for the attacker.
			Battledata.attack_skill_defend_dps1 = -111;
			Battledata.attack_skill_attack_dps1 = 111;
			Battledata.defend_skill_attack_dps1 = -111;
			Battledata.defend_skill_defend_dps1 = 111;
			Battledata.attack_skill_defend_dps2 = -111;
			Battledata.defend_skill_attack_dps2 = -111;
			Battledata.attack_skillid2 = 11;
			Battledata.attack_skillid1 = 11;
			Battledata.defend_skillid1 = 11;
			Battledata.defend_skillid2 = 11;
			yield return StartCoroutine(FiveRestrain(Battledata.type));
			if (mIndex >= mSkillAni.TestSkill.Length)
			{
				mIndex = 0;
			}
			int id = mSkillAni.TestSkill[mIndex];
			Debug.Log(mIndex);
			NewSkillPath.Type type = mSkillAni.GetObjType(id);
			Debug.Log("mIndex" + mIndex + "id" + id);
			yield return StartCoroutine(mSkillAni.GetSkill(id, NewSkillPath.AttackHero.Defend, type, Dpstype.skill1, false));
			yield return StartCoroutine(mSkillAni.GetSkill(id, NewSkillPath.AttackHero.Attack, type, Dpstype.skill1, true));
			mIndex++;
		}
		else
		{
			ControlFight.Log("Huihe" + ControlFight.mControlFight.mIndex + "Battledata.type" + Battledata.type);
			yield return StartCoroutine(FiveRestrain(Battledata.type));
			// An id of 0 means that side casts no skill in that slot. Each step finishes before
			// the next one starts: first-slot skills, then the normal hit if both heroes still
			// stand, then second-slot skills.
			if (Battledata.attack_skillid1 != 0)
			{
				NewSkillPath.Type type = mSkillAni.GetObjType(Battledata.attack_skillid1);
				yield return StartCoroutine(mSkillAni.GetSkill(Battledata.attack_skillid1, NewSkillPath.AttackHero.Attack, type, Dpstype.skill1, false));
			}

			if (Battledata.defend_skillid1 != 0)
			{
				NewSkillPath.Type type = mSkillAni.GetObjType(Battledata.defend_skillid1);
				yield return StartCoroutine(mSkillAni.GetSkill(Battledata.defend_skillid1, NewSkillPath.AttackHero.Defend, type, Dpstype.skill1, false));
			}
			if (!IsAttackDeath && !IsDefendDeath)
			{
				yield return StartCoroutine(HeroAttack(mAttackUI, mDefendUI, d, obj));
				yield return WaitForSeconds(0.2f);
			}
			if (Battledata.attack_skillid2 != 0)
			{
				NewSkillPath.Type type = mSkillAni.GetObjType(Battledata.attack_skillid2);
				yield return StartCoroutine(mSkillAni.GetSkill(Battledata.attack_skillid2, NewSkillPath.AttackHero.Attack, type, Dpstype.skill2, false));
			}

			if (Battledata.defend_skillid2 != 0)
			{
				NewSkillPath.Type type = mSkillAni.GetObjType(Battledata.defend_skillid2);
				yield return StartCoroutine(mSkillAni.GetSkill(Battledata.defend_skillid2, NewSkillPath.AttackHero.Defend, type, Dpstype.skill2, false));
			}
		}
		
			
		
		ControlFight.mControlFight.SetBtn(true);
		yield return WaitForSeconds(0.2f);
		ControlFight.mControlFight.mIndex++;

		ControlFight.mControlFight.NextRound();
	}

	//返回动画
	public IEnumerator LeaveMoveHero(GameObject d, GameObject obj)
	{
		// Moves d right and obj left by 32 each fixed step. moveL reaches 32, 64, 96, 128 and 160
		// on the steps that move, then 192 on the sixth step, which passes 185. So each object
		// travels 160 before InitPosition(false) hides and resets both cards.
		float moveL = 0;
		int moveX = 32;
		while (true)
		{
			moveL += moveX;
			if (Mathf.Abs(moveL) > 185)
			{
				InitPosition(false);
				moveL = Mathf.Abs(moveL);
				break;
			}
			d.transform.localPosition = new Vector3(d.transform.localPosition.x + moveX, d.transform.localPosition.y, 0);
			obj.transform.localPosition = new Vector3(obj.transform.localPosition.x - moveX, obj.transform.localPosition.y, 0);
			yield return WaitForFixedUpdate();
		}
	}
	
	/// <summary>
	/// Types 1 and 2 play the restrain effect with true and false; any other type only waits one
	/// fixed step. The restrain UI is hidden afterwards in every case.
	/// </summary>
	private IEnumerator FiveRestrain(int type)
	{
		ControlFight.Log(type);
		
		
		
		if (type == 1)
		{
			yield return StartCoroutine(mRestrainUI.SetRestrain(true));
		}
		else if (type == 2)
		{
			yield return StartCoroutine(mRestrainUI.SetRestrain(false));
		}
		else
		{
			yield return WaitForFixedUpdate();
		}
		mRestrainUI.gameObject.SetActive(false);

	}

	/// <summary>
	/// Picks the attacker and defender deltas for the given step. dps is the normal hit; for the
	/// skill slots, ISbool true takes the attacking hero's skill values and false takes the
	/// defending hero's. The deltas are added to the fc of the first hero in each of ControlFight's
	/// lists and the result is clamped at 0, so an fc of 300 with a delta of -350 ends at 0. The
	/// returned { attack, defend } pair is not clamped.
	/// </summary>
	private int[] GetDps(Dpstype type,bool ISbool)
	{
		int attack = 0;
		int defend = 0;
		if (type == Dpstype.dps)
		{
			attack = mBattleDps.attack_hit_dps;
			defend = mBattleDps.defend_hit_dps;
		}
		else if (type == Dpstype.skill1)
		{
			if (ISbool)
			{
				attack = mBattleDps.attack_skill_attack_dps1;
				defend = mBattleDps.attack_skill_defend_dps1;
			}
			else
			{
				attack = mBattleDps.defend_skill_attack_dps1;
				defend = mBattleDps.defend_skill_defend_dps1;
			}
			ControlFight.Log("ISbool" + ISbool);
			ControlFight.Log("mBattleDps.attack_skill_attack_dps1" + mBattleDps.attack_skill_attack_dps1);
			ControlFight.Log("mBattleDps.attack_skill_defend_dps1" + mBattleDps.attack_skill_defend_dps1);
			ControlFight.Log("mBattleDps.defend_skill_attack_dps1" + mBattleDps.defend_skill_attack_dps1);
			ControlFight.Log("mBattleDps.defend_skill_defend_dps1" + mBattleDps.defend_skill_defend_dps1);
		}
		else if (type == Dpstype.skill2)
		{
			if (ISbool)
			{
				attack = mBattleDps.attack_skill_attack_dps2;
				defend = mBattleDps.attack_skill_defend_dps2;
			}
			else
			{
				attack = mBattleDps.defend_skill_attack_dps2;
				defend = mBattleDps.defend_skill_defend_dps2;
			}
		}
		ControlFight.Log("attack" + attack + "sss" + ControlFight.mControlFight.mAttackList[0].fc);
		ControlFight.Log("defend" + defend + "sss" + ControlFight.mControlFight.mDefendList[0].fc);
		ControlFight.mControlFight.mAttackList[0].fc = ControlFight.mControlFight.mAttackList[0].fc + attack;//掉血
		ControlFight.mControlFight.mDefendList[0].fc = ControlFight.mControlFight.mDefendList[0].fc + defend;//掉血
		if (ControlFight.mControlFight.mAttackList[0].fc < 0)
		{
			ControlFight.mControlFight.mAttackList[0].fc = 0;
		}
		if (ControlFight.mControlFight.mDefendList[0].fc < 0)
		{
			ControlFight.mControlFight.mDefendList[0].fc = 0;
		}
		int[] a = { attack, defend };
		return a;
	}
	/// <summary>
	/// Applies the step's deltas through GetDps, then starts a floating number for each card after
	/// its own delay. It does not wait for the numbers.
	/// </summary>
	public void ShowDps(Dpstype type, bool ISbool,float attacktime = 0, float defendtime = 0, bool IsAttackbool = true, bool IsDefendbool = true)
	{
		int[] a = GetDps(type, ISbool);
		int attack = a[0];
		int defend = a[1];
		StartCoroutine(ShowHP(mAttackUI, attack, attacktime, IsAttackbool));
		StartCoroutine(ShowHP(mDefendUI, defend, defendtime, IsDefendbool));
	}

	/// <summary>
	/// 跳字显 HP
	/// </summary>
	public IEnumerator DpsHp(Dpstype type, bool ISbool, bool IsCalculateDps = true, float attacktime = 0, float defendtime = 0, bool IsAttackbool = true, bool IsDefendbool = true,bool IsDeathAni = true )
	{
		// When IsCalculateDps is false, no new delta is applied, but the bars and death checks
		// still run on the current fc values. The bars update at once, while the numbers may still
		// be waiting on their delay.
		Debug.Log("Skill");
		if (IsCalculateDps)
		{
			ShowDps(type, ISbool, attacktime, defendtime, IsAttackbool, IsDefendbool);
		}
		mAttackUI.SetHp(ControlFight.mControlFight.mAttackList[0].fc);
		mDefendUI.SetHp(ControlFight.mControlFight.mDefendList[0].fc);

		// If both fronts have fallen, both indices advance and both cards take the death update.
		// With IsDeathAni, the two shakes and fades run side by side and the coroutine waits on
		// the attacker's; without it, ControlFight.SetRound is called on each card instead.
		if (ControlFight.mControlFight.mAttackList[0].fc <= 0 && ControlFight.mControlFight.mDefendList[0].fc <= 0)
		{
			mDefendIndex++;
			mAttackIndex++;
			mAttackUI.DeathUpdate(ControlFight.mControlFight.mAttackList[0], true);
			mDefendUI.DeathUpdate(ControlFight.mControlFight.mDefendList[0], false);
			IsAttackDeath = true;
			IsDefendDeath = true;
			if (IsDeathAni)
			{
				StartCoroutine(HeroJoggle(mDefendUI.gameObject, false));
				yield return StartCoroutine(HeroJoggle(mAttackUI.gameObject, true));
				StartCoroutine(HeroDisappear(mDefendUI, 1f));
				yield return StartCoroutine(HeroDisappear(mAttackUI, 1f));
			}
			else
			{
				ControlFight.mControlFight.SetRound(mAttackUI);
				ControlFight.mControlFight.SetRound(mDefendUI);
			}
		}
		else if (ControlFight.mControlFight.mAttackList[0].fc <= 0)
		{
			mAttackIndex++;
			IsAttackDeath = true;
			mAttackUI.DeathUpdate(ControlFight.mControlFight.mAttackList[0], true);
			if (IsDeathAni)
			{
				yield return StartCoroutine(HeroJoggle(mAttackUI.gameObject, true));
				yield return StartCoroutine(HeroDisappear(mAttackUI, 1f));
			}
			else
			{
				ControlFight.mControlFight.SetRound(mAttackUI);
			}
		}

		else if (ControlFight.mControlFight.mDefendList[0].fc <= 0)
		{
			mDefendIndex++;
			mDefendUI.DeathUpdate(ControlFight.mControlFight.mDefendList[0], false);
			IsDefendDeath = true;
			if (IsDeathAni)
			{
				yield return StartCoroutine(HeroJoggle(mDefendUI.gameObject, false));
				yield return StartCoroutine(HeroDisappear(mDefendUI, 1f));
			}
			else
			{
				ControlFight.mControlFight.SetRound(mDefendUI);
			}
		}
		// Waits one fixed step even when nobody fell, so a caller that yields on this resumes at
		// least one step later.
		yield return WaitForFixedUpdate();


	}

	/// <summary>
	/// 跳字显示
	///HP 加減
	/// </summary>
	public IEnumerator ShowHP(BoundUI obj, int dps, float time = 0, bool Isbool = true)
	{
		// Delays of 0.02 or less start without waiting. The sign chooses the number: a negative
		// value shows damage through HpShow, a positive one shows a heal through AddHpShow, and 0
		// shows nothing.
		if (time <= 0.02f)
		{
			WaitForFixedUpdate();
		}
		else
		{
			yield return WaitForSeconds(time);
		}
		if (dps != 0)
		{
			ControlFight.Log("dps" + dps);
			if (dps < 0)
			{
				yield return StartCoroutine(ControlFight.mTileAni.HpShow(obj, dps, -10f, Isbool));
			}
			else
			{
				yield return StartCoroutine(ControlFight.mTileAni.AddHpShow(obj, dps, -10f, Isbool));
			}
		}
	}

	/// <summary>
	/// HP numbers over a card, as BattleMain shows them: damage from jshp, heal from addhp.
	/// </summary>
	public IEnumerator HpShow(BoundUI obj, int dps, float z, bool Isbool = true)
	{
		// The value already carries its minus sign, so -120 appears as "-120", while AddHpShow
		// adds "+" so 45 appears as "+45". Damage numbers use depth 99 and heals use depth 35.
		yield return StartCoroutine(FloatHp("Battle/Prefabs/Hp/jshp", 99, dps + "", obj, z, Isbool));
	}

	public IEnumerator AddHpShow(BoundUI obj, int dps, float z, bool Isbool = true)
	{
		yield return StartCoroutine(FloatHp("Battle/Prefabs/Hp/addhp", 35, "+" + dps, obj, z, Isbool));
	}

	/// <summary>
	/// With Isbool the number first grows twice and shrinks once by 30%; then it floats 100 up and
	/// is destroyed.
	/// </summary>
	private IEnumerator FloatHp(string path, int depth, string text, BoundUI obj, float z, bool Isbool)
	{
		// The scale is set back to one after the label is reparented under mDps. The number starts
		// at the card's local position with the given z.
		UILabel _hp = (Instantiate(Resources.Load(path)) as GameObject).GetComponent<UILabel>();
		_hp.depth = depth;
		_hp.transform.parent = mDps.transform;
		_hp.transform.localScale = Vector3.one;
		_hp.text = text;
		_hp.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, z);
		// Starting from 1, the scale goes to 1.3, then 1.69, then 1.183, with 0.05 seconds between
		// steps.
		for (int i = 0; Isbool && i < 3; i++)
		{
			_hp.transform.localScale += _hp.transform.localScale * (i < 2 ? 0.3f : -0.3f);
			yield return WaitForSeconds(0.05f);
		}
		// The rise is started but not waited for, so callers resume while the number is still
		// climbing. Without the pop, this coroutine still takes 0.02 seconds.
		StartCoroutine(HpRise(_hp));
		if (!Isbool)
		{
			yield return WaitForSeconds(0.02f);
		}
	}

	private IEnumerator HpRise(UILabel _hp)
	{
		Vector3 v3 = _hp.transform.localPosition + new Vector3(0, 100, 0);
		// ControlFight.SetSkill may destroy the number on the way.
		while (_hp != null)
		{
			if (_hp.transform.localPosition == v3)
			{
				Destroy(_hp.gameObject);
				break;
			}
			// MoveTowards lands exactly on the target once the remaining distance fits in one
			// step, which lets the equality check above end the loop. The speed scales with
			// ControlFight.PlaySpeed and with the frame time divided by CardConfig.framerate.
			_hp.transform.localPosition = Vector3.MoveTowards(_hp.transform.localPosition, v3, ControlFight.PlaySpeed * 2 * (Time.deltaTime / CardConfig.framerate));
			yield return WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Shakes the battle camera for a few fixed steps. The steps add up to zero, so shakes that
	/// overlap still leave the camera where it was.
	/// </summary>
	public IEnumerator VibrationScreen()
	{
		// The vertical offset is half the horizontal one, so it also adds up to zero.
		float[] steps = { 6, -12, 10, -8, 4 };
		foreach (float x in steps)
		{
			mCamera.transform.localPosition += new Vector3(x, x * 0.5f, 0);
			yield return WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Returns the current index for that side, or -1 once the attackers are used up and -2 once
	/// the defenders are. For example, with three attackers and mAttackIndex at 3, it returns -1.
	/// </summary>
	public int GetIndex(bool ISbool)
	{
		if (ISbool)
		{
			if (mAttackIndex >= ControlFight.mControlFight.mAttackList.Count)
			{
				return -1;
			}
			else
			{
				return mAttackIndex;
			}
		}
		else
		{
			if (mDefendIndex >= ControlFight.mControlFight.mDefendList.Count)
			{
				return -2;
			}
			else
			{
				return mDefendIndex;
			}
		}
	}

	/// <summary>
	/// Sets both cards up for the round from the server data, and resets the death flags and card
	/// transforms. Each present hero's fc is overwritten with the potency from Battledata,
	/// discarding whatever GetDps applied before. A null hero blanks and hides that card.
	/// </summary>
	public void InitFightInfo(BattleDps Battledata, HeroData d, HeroData obj)
	{
		//初始化动画
		IsAttackDeath = false;
		IsDefendDeath = false;
		InitPosition(true);//属性设置
		/////////////////////第一个值
		if (d != null)
		{
			BaseUI.UpdateCard(d.hero.card, mAttackUI.Hero, new Vector3(218, 218, 0));

			mAttackUI.Bg.mainTexture = Resources.Load("Card/" + GetQuality(d.hero)) as Texture;
			d.fc = Battledata.attack_potency;
			Debug.Log(" Battledata.attack_potency:" + Battledata.attack_potency);
			mAttackUI.SetHp(d.fc);
			mAttackUI.Level.text = "LV" + d.level + "";
			mAttackUI.HeroName.text = GetNoColorHeroName(d.hero);
			Debug.Log("mAttackUI" + d.hero.five_element);
			mAttackUI.Sx.spriteName = "five_element_back_" + RestrainUI.RestrainType(d.hero.five_element);
			mAttackUI.Hero.gameObject.SetActive(true);
			mAttackUI.gameObject.SetActive(true);
			mAttackUI.Sx.gameObject.SetActive(true);
			mAttackUI.mPanel.alpha = 1f;
			// Lights the first grade stars out of five, so grade 3 shows stars 0 to 2. mStars
			// needs at least five entries.
			for (int i = 0; i < 5; i++)
			{
				if (i < d.hero.grade)
				{
					mAttackUI.mStars[i].gameObject.SetActive(true);
				}
				else
				{
					mAttackUI.mStars[i].gameObject.SetActive(false);
				}
			}

			mAttackUI.Bg.gameObject.SetActive(true);
		}
		else
		{
			mAttackUI.SetHp(0);
			mAttackUI.Level.text = string.Empty;
			mAttackUI.HeroName.text = string.Empty;
			mAttackUI.gameObject.SetActive(false);
			mAttackUI.Hero.gameObject.SetActive(false);
			mAttackUI.Bg.gameObject.SetActive(false);
			mAttackUI.Sx.gameObject.SetActive(false);

		}


		//////////// 第二个值
		if (obj != null)
		{
			BaseUI.UpdateCard(obj.hero.card, mDefendUI.Hero, new Vector3(218, 218, 0));
			mDefendUI.Bg.mainTexture = Resources.Load("Card/" + GetQuality(obj.hero)) as Texture;
			obj.fc = Battledata.defend_potency;
			Debug.Log("Battledata.defend_potency:" + Battledata.defend_potency);
			mDefendUI.SetHp(obj.fc);
			mDefendUI.Level.text = "LV" + obj.level + "";
			mDefendUI.HeroName.text = GetNoColorHeroName(obj.hero);
			Debug.Log("mDefendUI" + obj.hero.five_element);
			mDefendUI.Sx.spriteName = "five_element_back_" + RestrainUI.RestrainType(obj.hero.five_element);
			mDefendUI.Hero.gameObject.SetActive(true);
			mDefendUI.gameObject.SetActive(true);
			mDefendUI.Sx.gameObject.SetActive(true);
			mDefendUI.mPanel.alpha = 1f;
			for (int i = 0; i < 5; i++)
			{
				if (i < obj.hero.grade)
				{
					mDefendUI.mStars[i].gameObject.SetActive(true);
				}
				else
				{
					mDefendUI.mStars[i].gameObject.SetActive(false);
				}
			}
			mDefendUI.Bg.gameObject.SetActive(true);
		}
		else
		{
			mDefendUI.SetHp(0);
			mDefendUI.Level.text = string.Empty;
			mDefendUI.HeroName.text = string.Empty;
			mDefendUI.gameObject.SetActive(false);
			mDefendUI.Hero.gameObject.SetActive(false);
			mDefendUI.Bg.gameObject.SetActive(false);
			mDefendUI.Sx.gameObject.SetActive(false);

		}
		// Only the defender's level label follows is_show_Level; the attacker's label keeps its
		// state.
		mDefendUI.Level.gameObject.SetActive(ControlFight.mControlFight.is_show_Level);



	}

	/// <summary>
	/// Keeps the text between the first ']' and the last '['. For example, "[ff0000]Name[-]" gives
	/// start 7 and end 12, so Substring(8, 4) returns "Name". The name needs a ']' before its last
	/// '['; otherwise the length goes negative and Substring throws.
	/// </summary>
	private string GetNoColorHeroName(CsvData hero)
	{
		string Name = hero.name;
		int start = hero.name.IndexOf(']');
		int end = hero.name.LastIndexOf('[');
		Debug.Log("name:" + Name);
		Debug.Log("start:" + start);
		Debug.Log("end:" + end);
		
		Name = Name.Substring(start + 1, end - start - 1);
		return Name;
	}
	/// <summary>
	/// Returns the name of the card background loaded from Card/. five_element 6 always gives
	/// card_all; grades 1 to 5 give white, green, blue, purple and orange; any other grade gives
	/// card_all.
	/// </summary>
	public static string GetQuality(CsvData hero)
	{
		int grade = hero.grade;
		if (hero.five_element == 6)
		{
			return "card_all";
		}
		else if (grade == 1)
		{
			return "card_white";
		}
		else if (grade == 2)
		{
			return "card_green";
		}

		else if (grade == 3)
		{
			return "card_blue";
		}

		else if (grade == 4)
		{
			return "card_purple";
		}
		else if (grade == 5)
		{
			return "card_orange";
		}
		else
		{

			return "card_all";
		}
	}
	/// <summary>
	/// 初始化英雄UI
	/// </summary>
	public void InitPosition(bool Isbool = true)
	{
		// true shows both cards at full colour, and false hides them with colour 0. Position,
		// scale and rotation are reset in both cases, undoing what LeaveMoveHero and other
		// animations changed.
		float val = Isbool ? 1 : 0;
		SetHeroColor(mAttackUI, val);
		SetHeroColor(mDefendUI, val);
		mAttackUI.gameObject.SetActive(Isbool);
		mDefendUI.gameObject.SetActive(Isbool);
		mAttackUI.gameObject.transform.localPosition = new Vector3(-190.5577f, 9, 0);
		mAttackUI.gameObject.transform.localScale = new Vector3(1, 1, 1);
		mAttackUI.gameObject.transform.localRotation = 
		Quaternion.Euler(new Vector3(0, 0, 0));

		mDefendUI.gameObject.transform.localPosition = new Vector3(189.6812f, 119, 0);
		mDefendUI.gameObject.transform.localScale = new Vector3(1, 1, 1);
		mDefendUI.gameObject.transform.localRotation =
		Quaternion.Euler(new Vector3(0, 0, 0));
	}

	/// <summary>
	/// 复活过来的HP条升起来
	/// </summary>
	/// <param name="ISbool">If set to <c>true</c> is sbool.</param>
	/// <param name="ListIndex">List index.</param>
	public void ResurgenceHero(bool ISbool, List<int> ListIndex)
	{
		ControlFight.Log(ListIndex.Count);
		// Revived heroes are reordered inside this list taken from the card's mList.
		List<HeroData> List = ISbool ? ControlFight.mTileAni.mAttackUI.mList : ControlFight.mTileAni.mDefendUI.mList;//ListData
		// Last is -1 when nobody on that side is alive.
		int Last = List.FindLastIndex(p => p.fc > 0);//找倒数一个活着的人
		for (int i = 0; i < ListIndex.Count; i++)
		{
			for (int k = 0; k < List.Count; k++)
			{
				ControlFight.Log("List[i].id" + List[k].id + ",ListIndex[k]" + ListIndex[i]);
				// Each revived hero gets fc 100 and is moved just after the last living one, and
				// Last then moves on, so revived heroes line up in the order of ListIndex. For
				// example, [A 80, B 0, C 0] with C revived gives Last 0 and then [A, C, B].
				if (List[k].id == ListIndex[i])
				{
					HeroData hd = List[k];
					hd.fc = 100;
					List.Remove(hd);
					List.Insert(Last + 1, hd);//插入到在他前面活着的人的后面
					if (ISbool)
					{
						// The rebirth effect plays on slot Last + 1 for the attacker but on the
						// hero's old slot k for the defender. Slots past the end of HeroUIList get
						// no effect.
						if (Last + 1 < mAttackUI.HeroUIList.Length)
						{
							StartCoroutine(mSkillAni.RebirthSkill(mAttackUI.HeroUIList[Last + 1].gameObject, ISbool));
						}
						// The index and the recorded index both drop by one, so the difference
						// between them, which FightAnimation uses to choose entrances, stays the
						// same.
						mAttackIndex=mAttackIndex- 1;
						mRAttackIndex = mRAttackIndex - 1;
					}
					else
					{
						if (k < mDefendUI.HeroUIList.Length)
						{
							StartCoroutine(mSkillAni.RebirthSkill(mDefendUI.HeroUIList[k].gameObject, ISbool));
						}
						mDefendIndex=mDefendIndex- 1;
						mRDefendIndex = mRDefendIndex - 1;
					}
					Last += 1;
				}
			}
		}

		// Redraws that side's list and calls SetRound once, after all revivals.
		if (ISbool)
		{
			mAttackUI.UpdateSpriteList(true);
			ControlFight.mControlFight.SetRound(mAttackUI);
		}
		else
		{
			mDefendUI.UpdateSpriteList(false);
			ControlFight.mControlFight.SetRound(mDefendUI);
		}
	}
	/// <summary>
	/// dps is the normal hit; skill1 and skill2 are the skill slots FightAnimation plays before and
	/// after it.
	/// </summary>
	public enum Dpstype
	{
		skill1, dps, skill2
	}

}
