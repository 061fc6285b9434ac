using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the battle views: the yield helpers the coroutines use, and the card animations of
/// TileAnimation (entrance, clash, death shake, fade-out, tint).
/// </summary>
public class CommAnimation : MonoBehaviour
{
	public static UnityEngine.WaitForSeconds WaitForSeconds(float seconds)
	{
		return new UnityEngine.WaitForSeconds(seconds);
	}

	public static UnityEngine.WaitForFixedUpdate WaitForFixedUpdate()
	{
		return new UnityEngine.WaitForFixedUpdate();
	}

	/// <summary>
	/// A card comes in: shown at full colour, it grows from half size and fades in over ten fixed
	/// steps.
	/// </summary>
	protected IEnumerator Appearance(BoundUI ui)
	{
		ui.gameObject.SetActive(true);
		SetHeroColor(ui, 1);
		for (int i = 1; i <= 10; i++)
		{
			ui.mPanel.alpha = i / 10f;
			ui.transform.localScale = Vector3.one * (0.5f + i / 20f);
			yield return WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// The clash of the round: the attacker plays its attack and the defender its hit, then the
	/// round's hit damage shows. Nothing happens when a side has no hero.
	/// </summary>
	protected IEnumerator HeroAttack(BoundUI attack, BoundUI defend, HeroData d, HeroData obj)
	{
		if (d == null || obj == null)
		{
			yield break;
		}
		StartCoroutine(defend.YieldSetAnimatorState(attack.mAniTime / 2, BoundUI.AniType.ShouJi));
		yield return StartCoroutine(attack.YieldSetAnimatorState(BoundUI.AniType.GongJi));
		yield return StartCoroutine(((TileAnimation)this).DpsHp(TileAnimation.Dpstype.dps, true));
	}

	/// <summary>
	/// A beaten card shakes sideways (towards its own side first) and comes back to its place.
	/// </summary>
	protected IEnumerator HeroJoggle(GameObject go, bool isAttack)
	{
		Vector3 start = go.transform.localPosition;
		float[] steps = { -10, 20, -16, 12, -6 };
		foreach (float x in steps)
		{
			go.transform.localPosition += new Vector3(isAttack ? x : -x, 0, 0);
			yield return WaitForFixedUpdate();
		}
		go.transform.localPosition = start;
	}

	/// <summary>
	/// A dead card darkens and fades out over time seconds; then the side's heroes-left count is
	/// brought up to date.
	/// </summary>
	protected IEnumerator HeroDisappear(BoundUI ui, float time)
	{
		for (float t = 0; t < time; t += Time.deltaTime)
		{
			float val = 1 - t / time;
			SetHeroColor(ui, val);
			ui.mPanel.alpha = val;
			yield return WaitForFixedUpdate();
		}
		SetHeroColor(ui, 0);
		ui.mPanel.alpha = 0;
		ControlFight.mControlFight.SetRound(ui);
	}

	/// <summary>
	/// Tints a card's picture and frame: 1 full colour, 0 black.
	/// </summary>
	protected void SetHeroColor(BoundUI ui, float val)
	{
		Color c = new Color(val, val, val, 1f);
		ui.Hero.color = c;
		ui.Bg.color = c;
	}
}
