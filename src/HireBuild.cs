/*
 * Two-tab container that switches between the hire page and the build page. Awake caches each head
 * button's normal and select children and the tab bar's start position, and publishes the instance
 * statically. OnEnable wires the buttons and resets navIndex. SetHeadBtnState toggles the
 * highlights and reports whether the tab was already current, so the open methods skip redundant
 * re-initialization.
 */
using UnityEngine;

public class HireBuild : BaseUI {
    public GameObject[] headButtons;
    public HirePage hirePage;
    public BuildPage buildPage;

    public static HireBuild _instance;

    private GameObject[] normalState;
    private GameObject[] selectState;
    public GameObject tapHead;
    private int navIndex;
    private Vector3 headPosition;

    protected override void OnEnable() {
        base.OnEnable();
        UIEventListener.Get(headButtons[0]).onClick += OnOpenHirePage;
        UIEventListener.Get(headButtons[1]).onClick += OnOpenBuildPage;
        // -1 matches no tab, so the first open after enabling is never skipped.
        navIndex = -1;
    }

    void Awake() {
        headPosition = tapHead.transform.localPosition;
        normalState = new GameObject[headButtons.Length];
        selectState = new GameObject[headButtons.Length];
        for (int i = 0; i < headButtons.Length; i++) {
            // Each head button must have children named normal and select, or FindChild returns
            // null and this line throws.
            normalState[i] = headButtons[i].transform.FindChild("normal").gameObject;
            selectState[i] = headButtons[i].transform.FindChild("select").gameObject;
        }		
        _instance = this;
    }

    public void Initialize() {
        base.Initialize();
        TapHeadReset();
        OnOpenHirePage(null);
    }

    private void OnOpenHirePage(GameObject sender = null) {
        if (SetHeadBtnState(0)) return;
        hirePage.gameObject.SetActive(true);
        buildPage.gameObject.SetActive(false);
		hirePage.Initialize();
    }

    public void OnOpenBuildPage(GameObject sender = null) {
        if (SetHeadBtnState(1)) return;
        hirePage.gameObject.SetActive(false);
        buildPage.gameObject.SetActive(true);
        buildPage.Initialize(true);
    }

    private bool SetHeadBtnState(int index) {
        // Returns true when the requested tab is already selected; callers then return without
        // re-initializing the page.
        if (navIndex == index) return true;       
        for (int i = 0; i < normalState.Length; i++) {
            selectState[i].SetActive(i == index);
            normalState[i].SetActive(!(i == index));            
        }
        navIndex = index;
        return false;
    }

    public void TapHeadMoveUp() {
        // Moves 140 units up from the current position, so repeated calls add up. TapHeadReset
        // restores the position cached in Awake.
        TweenPosition.Begin(tapHead, 0.5f, tapHead.transform.localPosition + Vector3.up * 140f).style = UITweener.Style.Once;
    }

    public void TapHeadMoveDown() {
        TweenPosition.Begin(tapHead, 0.5f, tapHead.transform.localPosition + Vector3.down * 140f).style = UITweener.Style.Once;
    }

    public void TapHeadReset()
    {
        tapHead.transform.localPosition = headPosition;
    }
}
