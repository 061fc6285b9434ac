/*
 * Level-up popup that shows the old and new level, a row for each stat that grew between the two
 * Level table entries, and up to two newly opened functions. Awake caches the labels and rows,
 * OnEnable resets scale and wires the background click, and Initialize fills the content and
 * scales the page in over 0.2 seconds. A background click runs OnBattleClose, then OnPageClose,
 * then hides the page.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class LevelUpPage : BaseUI {
	private UILabel pre_lv_lbl;					// 升级前的等级
	private UILabel cur_lv_lbl;					// 升级后的等级
	public Animator mAnimator;
	private Transform battleSpace;				// 可上阵战士数量
	private Transform wheatTopLimit;			// 小麦数量上限

	private Transform newFunction;
	public static AudioSource audioClip;

	public delegate void VoidDeleage();
	public VoidDeleage OnPageClose;				// 关闭页面
	public VoidDeleage OnBattleClose;				// 关闭页面
    public BoxCollider mBackground_black;

	protected override void Awake() {
		base.Awake();

		// 显示等级变化
		Transform lv = thisTrans.Find("box/lv");
		pre_lv_lbl = lv.Find("Label_0").GetComponent<UILabel>();
		cur_lv_lbl = lv.Find("Label_1").GetComponent<UILabel>();

		// 显示属性变化		
		Transform property = thisTrans.Find("box/property");
		battleSpace = property.Find("shanzhenlanwei");
		wheatTopLimit = property.Find("1");
		newFunction = property.Find("function/uigrid");
	}

	protected override void OnEnable () {
		base.OnEnable ();
		gameObject.transform.localScale = Vector3.zero;

		// Set on every enable, so the page held by UIManager always closes into NewGuideMain.UpLv.
		UIManager.Instance.levelUpPage.OnPageClose = NewGuideMain.UpLv;
		if (mBackground_black == null)
		{
			mBackground_black = thisTrans.Find("Background_black").gameObject.GetComponent<BoxCollider> ();
		}
		// The previous close disabled this collider; it has to be turned back on or the page
		// cannot be closed.
		mBackground_black.enabled = true;
		// Removing before adding keeps a single handler however many times the page is enabled.
		UIEventListener.Get(mBackground_black.gameObject).onClick -= OnClosePageAction;
		UIEventListener.Get(mBackground_black.gameObject).onClick += OnClosePageAction;
		mAnimator.enabled = true;
	}
	
	protected override void OnDisable() {
		base.OnDisable();
	}

	public void Initialize(int preLv, int curLv, VoidDeleage del = null) {

		// Replaces any earlier callback; passing nothing clears it.
		OnBattleClose = del;
		Debug.Log ("NewGuideMain.Instance.Isbool" + NewGuideMain.Instance.Isbool + "NewGuideMain.Instance.IsGuideIng" + NewGuideMain.Instance.IsGuideIng);
		if (NewGuideMain.Instance.IsGuideIng) {
			NewGuideMain.Instance.Isbool = false;
		}
		audioClip = ControlFight.PlaySound (audioClip,transform, "Sound/effect/renwushengji");
		thisTrans.localScale = Vector3.zero;
		TweenScale.Begin(gameObject, 0.2f, Vector3.one);
	
		// 显示等级变化
		pre_lv_lbl.text = "Lv" + preLv;
		cur_lv_lbl.text = "Lv" + curLv;

		// 显示等级提升属性
		Level preLvData = (Level)GlobalData.LevelList[preLv.ToString()];
		// LevelList is keyed by the level number as a string.
		Level curLvData = (Level)GlobalData.LevelList[curLv.ToString()];
		if (preLvData != null && curLvData != null) {
			// Counts rows already shown; each shown row sits 42 units lower, so if both stats grew
			// the battle row is at y 0 and wheat at -42, and if only wheat grew it is at 0.
			int offset = 0;

			int counta = curLvData.open_battle_space_num - preLvData.open_battle_space_num;
			if (counta > 0) {
				battleSpace.localPosition = new Vector3(-56, offset * -42, 0);
				battleSpace.gameObject.SetActive(true);
				UILabel timesPre = battleSpace.Find("Label_1").GetComponent<UILabel>();
				UILabel timesAfter = battleSpace.Find("Label_2").GetComponent<UILabel>();
				timesPre.text = preLvData.open_battle_space_num.ToString();
				timesAfter.text = curLvData.open_battle_space_num.ToString();
				offset ++;
			} else {
				battleSpace.gameObject.SetActive(false);
			}

			int countb = curLvData.max_wheat_count - preLvData.max_wheat_count;
			if (countb > 0) {
				wheatTopLimit.localPosition = new Vector3(-56, offset * -42, 0);
				wheatTopLimit.gameObject.SetActive(true);
				UILabel timesPre = wheatTopLimit.Find("Label_1").GetComponent<UILabel>();
				UILabel timesAfter = wheatTopLimit.Find("Label_2").GetComponent<UILabel>();
				timesPre.text = preLvData.max_wheat_count.ToString();
				timesAfter.text = curLvData.max_wheat_count.ToString();
				offset ++;
			} else {
				wheatTopLimit.gameObject.SetActive(false);
			}

			UpDateNewFunction (curLvData);
		}
	}

	void UpDateNewFunction(Level data)
	{
		// The two function keys fill children "0" and "1"; a null or empty key hides its child.
		string[] function = new string[]{data.new_function_1, data.new_function_2};
		for (int i=0;i<2;i++)
		{
			string key = function[i];
			Transform go = newFunction.Find(i+"");
			if(key!=null && ! key.Equals (string.Empty)) {
				go.GetComponent<UILabel>().text= Helper.GetLocalizationValue(key);
				go.gameObject.SetActive (true);
			} else {
				go.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// The collider goes off first so more clicks cannot fire while closing; the battle callback
	/// runs before the page callback.
	/// </summary>
	void OnClosePageAction(GameObject sender) {
		// 页面触发事件
        mBackground_black.enabled = false;


        if (this.OnBattleClose != null)
        {
            OnBattleClose();
        }
        Debug.Log("【OnBattleCloseEnd[3]】");
		if (OnPageClose != null) {
			OnPageClose();
		}
        Debug.Log("【OnBattleCloseEnd[4]】");
		gameObject.SetActive (false);
	}

    void OnGoToLvGiftAction(ISFSObject dt)
    {
        GiftPage api = (GiftPage)BaseUI.OpenFunctionPage(Tags.giftPage);
        // Opens the gift page and runs its level gift action with no server data.
        api.OnLevelGiftAction(null);
    }

	/// <summary>
	/// Moves the title panel's alpha off its current value, to 0.99 if full and to 1 otherwise,
	/// then stops the animator until OnEnable turns it back on.
	/// </summary>
	public void PlayEnd() {
		UIPanel mpanel = mAnimator.transform.Find ("title/title").GetComponent<UIPanel> ();
		if (mpanel.alpha >= 1) {
			mpanel.alpha = 0.99F;
		} else {
			mpanel.alpha = 1;
		}
		mAnimator.enabled  = false;
	}
}
