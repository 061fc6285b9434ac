/*
 * Lays out a 3-row by 6-column grid of card slots and replays a BattleCache one round at a time.
 * Init copies each side's starting cards into the grid. StartBattle or PlayBack then calls
 * InitRound, which reads the round at S_Round, finds the acting card and its targets in List_Crad,
 * and sets the card's state in SetObj. AddJLock counts finished targets and advances S_Round, then
 * either sets roundlock for Update or calls SetPostion directly, which starts the next round or
 * ends playback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class BattleMain : MonoBehaviour {
	public const int Maxline = 3;
	public const int Maxcolumn = 6;
	static BattleMain instance;
	public Kill_Skill mKill_Skill;

	public enum Type{
		ShuiHu,FengShen,SanGuo}
	public Type Hero_Type;
	public Transform mCard;
	public CardAction[] Hero_List = new CardAction[12];
	public List<CardAction> List_Crad = new List<CardAction>();
	public static float PlaySpeed = 1;
	public int S_Round, B_Round;
	public UIButton mPlayBack;
	public UIButton mSkip;
	public bool IsTest;
	public UILabel mRound;
	public static BattleMain Instance{get{return instance;}}
	public static int[] X = new int[]{-92, -220, -275, 276, 222, 112};
	public static int[] Y = new int[]{363, 265, 236, 236, 265, 363};
	/// <summary>
	/// Fills the slot grid, indexed row*6+column, so row 1, column 4 is slot 10. Filled entries are
	/// replaced with the child named after the column, and empty ones get a new Card prefab at
	/// X[column], Y[column]. Columns 0 and 3 start with the battle view shown, the others with the
	/// standby view.
	/// </summary>
	void Awake(){
        AtlasData.Init();
		instance = this;
		mCard = transform.Find("Card");
		for(int i = 0;i < Maxline;i++){
			Transform line = mCard.Find(i+"");
			for(int j = 0;j < Maxcolumn;j++){
				int jiage = i * 6 + j;
				Debug.Log("index"+jiage);
				if(Hero_List[jiage] != null){
					Hero_List[jiage] = line.Find(j+"").GetComponent<CardAction>();
				}else{
					GameObject cardObj = Instantiate(Resources.Load("BattleTwo/Prefabs/Card/Card")) as GameObject;
					if(cardObj == null){
						Debug.Log("nullnullnull");
					}else{
						Hero_List[jiage] = cardObj.GetComponent<CardAction>();
						Hero_List[jiage].name = j+"";
						Hero_List[jiage].transform.parent = line;
						Hero_List[jiage].transform.localScale = Vector3.one;
						Hero_List[jiage].transform.localPosition = new Vector3(X[j], Y[j],0);
					}
				}
				if(j == 0 || j == 3){
					Hero_List[jiage].mBattleHero.gameObject.SetActive(true);
					Hero_List[jiage].mStandbyHero.gameObject.SetActive(false);
				}else{
					Hero_List[jiage].mBattleHero.gameObject.SetActive(false);
					Hero_List[jiage].mStandbyHero.gameObject.SetActive(true);
				}
			}
		}
	}
	void Start () {
        Init();
	}
	BattleTestData mBattleTestData;
	BattleCache mBattleCache;
	/// <summary>
	/// Prepares playback from round 0. In test mode BattleProcess runs until Result is nonzero, so
	/// every round exists before play. On replay only Is_Kill is cleared, so kill skills play
	/// again. The starting lists are copied because playback writes Hp into the copies.
	/// </summary>
	void Init(bool IsPlayBack = false){
		mSkip.gameObject.SetActive(false);
		mPlayBack.gameObject.SetActive(false);
        roundlock = false;
		List_Crad.Clear();
		if(!IsPlayBack && IsTest){
			mBattleTestData = new BattleTestData();
			mBattleTestData.Init();
			mBattleCache = mBattleTestData.mBattleCache;
			// The whole test battle is worked out first; its rounds then play from the cache.
			while(mBattleCache.Result == 0){
				mBattleTestData.BattleProcess();
			}
		}else{
			for (int i = 0; i < mBattleCache.BattleList.Count; i++) {
				mBattleCache.BattleList[i].Is_Kill = false;	
			}
		}
		S_Round = 0;
		InitHide();
		Debug.Log("IntAttackList:"+mBattleCache.IntAttackList.Count);
		mAttackList = BattleCache.GetCardDataList(mBattleCache.IntAttackList);
		Debug.Log("IntDefendList:"+mBattleCache.IntDefendList.Count);
		mDefendList = BattleCache.GetCardDataList(mBattleCache.IntDefendList);
		
		Debug.Log(mBattleCache.IntAttackList);
		Debug.Log(mBattleCache.IntAttackList.Count);
		Debug.Log("mAttackList:"+mAttackList.Count);
		InitHero(mAttackList,true);
		Debug.Log("mDefendList:"+mDefendList.Count);
		InitHero(mDefendList,false);
		Debug.Log("List_Crad.Count:"+List_Crad.Count);
	}
	/// <summary>
	/// Hides all 18 slots and restores full panel alpha before InitHero shows the occupied ones.
	/// </summary>
	void InitHide(){
		for(int i = 0;i < 3;i++){
			for(int j = 0;j < 6;j++){
				Hero_List[i*6+j].gameObject.SetActive(false);
				Hero_List[i*6+j].mPanel.alpha = 1;
			}
		}
	}
	public List<CardData> mAttackList;
	public List<CardData> mDefendList;
	/// <summary>
	/// Splits cards by group into rows 0, 1 and 2, with any group other than 0 or 1 going to row 2,
	/// and keeps at most three per row. Attackers go in columns 3 to 5 and defenders in 0 to 2, so
	/// an attacker second in group 2 lands in slot 2*6+1+3 = 16. Placed cards join List_Crad, which
	/// the lookups below search.
	/// </summary>
	void InitHero(List<CardData> list_data,bool isAtk){
        Debug.Log("list_data:"+list_data.Count);
        List<List<CardData>> lineList = new List<List<CardData>>();
        List<CardData> line0 = new List<CardData>();
        List<CardData> line1 = new List<CardData>();
        List<CardData> line2 = new List<CardData>();
        for (int j = 0; j < list_data.Count; j++)
        {
            if (list_data[j].group == 0)
            {
                line0.Add(list_data[j]);
            }
            else if (list_data[j].group == 1)
            {
                line1.Add(list_data[j]);
            }
            else
            {
                line2.Add(list_data[j]);
            }
        }
        lineList.Add(line0);
        lineList.Add(line1);
        lineList.Add(line2);
		for(int i = 0;i < 3;i++){
            Transform line = mCard.Find(i + "");
            List<CardData> tempList = lineList[i];
            int count = tempList.Count > 3 ? 3 : tempList.Count;
            for (int j = 0; j < count; j++)
            {
                if (j < tempList.Count) 
                {
                    int atkindex = 0;
                    if (isAtk)
                    {
                        atkindex = 3;
                    }
                    int index = i * 6 + j + atkindex;
                    Hero_List[index].gameObject.SetActive(true);
                    Hero_List[index].Data = tempList[j];
                    Hero_List[index].Hp.gameObject.SetActive(true);
                    Hero_List[index].Hp.text = Hero_List[index].Data.Hp + "";
                    Hero_List[index].Is_Def = tempList[j].is_Def;
                    List_Crad.Add(Hero_List[index]);
                }
            }
		}
        Debug.Log(List_Crad.Count);
	}
	int mAttackIndex;
	int mDefendIndex;
	/// <summary>
	/// Once S_Round reaches the round count, shows the replay button and stops instead of starting
	/// a round.
	/// </summary>
	public void SetPostion(GameObject obj){
		Debug.LogWarning("【【【【S_Round:"+S_Round+"Max_Round:"+mBattleCache.BattleList.Count+"】】】】");
		if(S_Round >= mBattleCache.BattleList.Count){
			mPlayBack.gameObject.SetActive(true);
			mSkip.gameObject.SetActive(false);
			UIToast.Create("End");
			return ;
		}
		roundlock = false;
		InitRound();
		return ;
	}
	/// <summary>
	/// Takes the first placed card with the round's attacker id and writes the round's remaining hp
	/// into it.
	/// </summary>
	CardAction GetAtkObj(int id,int hp){
		CardAction mObj = null;
		for(int i = 0;i < List_Crad.Count;i++){
			if(List_Crad[i].Data.id == id){
				mObj = List_Crad[i];
				mObj.Data.Hp = hp;
				break;
			}
		}
		Debug.Log("AtkObj:"+mObj.Data.id);
		return mObj;
	}
	
	/// <summary>
	/// Returns cards in targetList order and copies each target's hp and dps into the matching
	/// card. Ids with no card are skipped, and a repeated id yields the card twice.
	/// </summary>
	public List<CardAction> GetTargetObj(List<TargetDrop> targetList){
		List<CardAction> mlist = new List<CardAction>();
		Debug.Log("GetTargetObjStart");
		for(int i = 0;i < targetList.Count;i++){
			for(int j = 0;j < List_Crad.Count;j++){
				if(targetList[i].id == List_Crad[j].Data.id){
					List_Crad[j].Data.Hp = targetList[i].hp;
					List_Crad[j].Data.dps = targetList[i].dps;
					mlist.Add(List_Crad[j]);
					break;
				}
			}
		}
		Debug.Log("GetTargetObjEnd:"+mlist.Count);
		return mlist;
	}
	/// <summary>
	/// The kill target list is used only while a kill skill is set, not yet played and has targets;
	/// otherwise the normal list is used.
	/// </summary>
	public void InitRound(bool isbool = true){
		BattleRond round = GetRoundData();
		if(B_Round != round.Round)
		{
            B_Round = round.Round;
            mRound.text = B_Round + "/30";
		}
		if(round.kill_skill_id != 0 && !round.Is_Kill && round.kill_targetList.Count != 0){
			SetObj(round,GetAtkObj(round.id,round.hp),GetTargetObj(round.kill_targetList));
		}else{
			SetObj(round,GetAtkObj(round.id,round.hp),GetTargetObj(round.targetList));
		}
	}
	public BattleRond GetRoundData(){
		return mBattleCache.BattleList[S_Round];
	}
	public CardAction currentObj;
	public List<CardAction> targetObj;
	/// <summary>
	/// Resets the target counter and picks a state: a pending kill skill wins, then Type 0 means
	/// Attack and any other Type means Skill. With no targets the round is skipped at once, so
	/// empty rounds chain through SetPostion.
	/// </summary>
	void SetObj(BattleRond d,CardAction current,List<CardAction> target){
		currentObj = current;
		targetObj = target;
		currentObj.mCardAIControl.targetObj = target;
		Jlock = 0;
		Debug.LogWarning("d.id"+d.id+",kill_skill_id"+d.kill_skill_id+"【,kill_targetList.Count】:"+d.kill_targetList.Count+"【,d.targetList.Count】"+d.targetList.Count);
		if(d.kill_skill_id != 0 && !d.Is_Kill){
			currentObj.mState = StateData.KillSkill;
		}else if(currentObj.mCardAIControl.targetObj.Count != 0){
			if(d.Type == 0){
				currentObj.mState = StateData.Attack;
			}else{
				currentObj.mState = StateData.Skill;
			}
		}else{
			S_Round++;
			roundlock = false;
			currentObj.IsAction = false;
			SetPostion(null);
			Debug.LogWarning("roundlock:"+roundlock+"currentObj.IsAction"+currentObj.IsAction);
			return ;
		}
		currentObj.IsAction = true;
	}
	
	 public void StartBattle(GameObject obj){
		Debug.Log("StartBattle");
		obj.gameObject.SetActive(false);
		mSkip.gameObject.SetActive(true);
		InitRound();
	}
	/// <summary>
	/// Init(true) must run before InitRound so the cursor is back at round 0 and the cards show
	/// their starting state.
	/// </summary>
	public void PlayBack(){
		Debug.Log("StartBattle");
		mPlayBack.gameObject.SetActive(false);
		Init(true);
		mSkip.gameObject.SetActive(true);
		InitRound();
	}
	
	/// <summary>
	/// Only moves the cursor to the last round; advancing past it ends playback in SetPostion.
	/// </summary>
	public void Skip(){
		S_Round = mBattleCache.BattleList.Count-1;
		mSkip.gameObject.SetActive(false);
	}
    /// <summary>
    /// Set by AddJLock after a round ends; Update then waits until the current card stops acting
    /// before advancing.
    /// </summary>
    public bool roundlock;
	void Update () {
		if(roundlock && !currentObj.IsAction ){
			roundlock = false;
			SetPostion(null);
		}
	}
	
	public void ShowHP(CardAction obj,int dps,float time = 0){
        // The label shows the HP after the hit (the caller has already applied dps) at once,
        // before the floating number appears.
        obj.Hp.text = obj.Data.Hp + "";
		instance.StartCoroutine(showHP( obj.gameObject,dps, time));
	}
	/// <summary>
	/// A time of 0.02 s or less yields nothing here, and longer times wait through WaitForSeconds.
	/// Negative dps shows a damage label, positive a heal label, and zero shows nothing.
	/// </summary>
	public IEnumerator showHP(GameObject obj,int dps,float time = 0){
		if(time <= 0.02f){
			CommAnimation.WaitForFixedUpdate();
		}else{
			yield return BattleMain.WaitForSeconds(time);
		}
		if (dps != 0) {
			ControlFight.Log("dps"+dps);
			if(dps < 0){
				yield return StartCoroutine(HpShow(obj,dps,-10,true));
			}else{
				yield return StartCoroutine(AddHpShow(obj,dps,-10,true));
			}
		}
	}
	/// <summary>
	/// With Isbool the label pops through ZoomEffect before rising; without it, the label rises at
	/// once and this waits 0.02 s.
	/// </summary>
	public IEnumerator AddHpShow(GameObject obj,int dps,float z,bool Isbool = true){
		
		UILabel _hp = (Instantiate(Resources.Load("Battle/Prefabs/Hp/addhp")) as GameObject).GetComponent<UILabel>();
		_hp.depth = 35;
		_hp.transform.parent = Instance.mCard.transform;
		_hp.transform.localScale = Vector3.one;
		_hp.text = "+"+ dps;
		_hp.transform.localPosition = new Vector3(obj.transform.localPosition.x,obj.transform.localPosition.y,z);
		if(Isbool){
			yield return StartCoroutine(ZoomEffect(_hp.gameObject));
			StartCoroutine(LivesRisk(_hp));
		}else{
			StartCoroutine(LivesRisk(_hp));
			yield return BattleMain.WaitForSeconds(0.02f);
		}
	}
	public IEnumerator HpShow(GameObject obj,int dps,float z,bool Isbool = true){
		UILabel _hp = (Instantiate(Resources.Load("Battle/Prefabs/Hp/jshp")) as GameObject).GetComponent<UILabel>();
		_hp.depth = 99;
		_hp.transform.parent = Instance.mCard.transform;
		_hp.transform.localScale = Vector3.one;
		_hp.text = dps+"";
		_hp.transform.localPosition = new Vector3(obj.transform.localPosition.x,obj.transform.localPosition.y,z);
		if(Isbool){
			yield return StartCoroutine(ZoomEffect(_hp.gameObject));
			StartCoroutine(LivesRisk(_hp));
		}else{
			StartCoroutine(LivesRisk(_hp));
			yield return BattleMain.WaitForSeconds(0.02f);
		}
	}
	/// <summary>
	/// Moves the label 100 units up and destroys it on arrival, with each step scaled by PlaySpeed
	/// and frame time. Vector2.MoveTowards drops z, so the label's z becomes 0 after the first
	/// step.
	/// </summary>
	public IEnumerator LivesRisk(UILabel _hp){
		Vector3 v3 = new Vector3(_hp.transform.localPosition.x,_hp.transform.localPosition.y+100,0);
		while(true){
			
			if(Mathf.Approximately((_hp.transform.localPosition - v3).magnitude,0)){
				DestroyObject(_hp.gameObject);
				break;
			}else{
				_hp.transform.localPosition = Vector2.MoveTowards(_hp.transform.localPosition, v3,PlaySpeed*2 * (Time.deltaTime/CardConfig.framerate));
				yield return new WaitForSeconds(0);
			}
		}
	}
	
	/// <summary>
	/// Runs three 0.05 s steps: it grows by 30% twice, then shrinks by 30% of the new size, so a
	/// scale of 1 goes 1.3, 1.69, 1.183.
	/// </summary>
	public IEnumerator ZoomEffect(GameObject obj){
		Vector3 v3 = obj.transform.localScale * 0.3f;
		Vector3 Scale = Vector3.one;
		for(int i = 0; i < 3; i++){
			if(i < 2){
				Scale = obj.transform.localScale * 0.3f;
			}else{
				Scale = -(obj.transform.localScale * 0.3f);
			}
			obj.transform.localScale = new Vector3(
				obj.transform.localScale.x + Scale.x,
				obj.transform.localScale.y + Scale.y,
				1);
			yield return BattleMain.WaitForSeconds(0.05f);
		}
	}
	public GameObject PlayParticle(string path){
		return instance.PlayParticle(path,Vector3.zero);
	}
	public GameObject PlayParticle(string path,Vector3 v3){
		GameObject obj = (Instantiate(Resources.Load(path)) as GameObject);
		obj.transform.parent = mCard;
		obj.transform.localPosition = v3;
		obj.gameObject.SetActive(true);
		return obj;
	}
	public void DeleteObj(GameObject obj){
		Destroy(obj);
	}
	/// <summary>
	/// Scales only when frames are slower than 0.02 s. In that branch the inner choice picks 0.02,
	/// so the factor is 1: with deltaTime 0.04, a 0.5 s wait stays 0.5 s.
	/// </summary>
	public static WaitForSeconds WaitForSeconds(float seconds){
		float times = seconds;
		if(Time.deltaTime > 0.02f){
			times = seconds * (0.02f / (Time.deltaTime > 0.02 ? 0.02f:Time.deltaTime));
		}
		return new WaitForSeconds(times);
	}
	/// <summary>
	/// Counts finished targets of the current action; SetObj resets it.
	/// </summary>
	int Jlock = 0;
	/// <summary>
	/// Acts once the count reaches the target count and the card has stopped acting. A round with
	/// no pending kill advances and is left for Update. After a kill skill, Is_Kill is set, and the
	/// same round replays with its normal targets if it has any; otherwise it advances at once.
	/// </summary>
	public void AddJLock(){
		Jlock++;
		if(Jlock >= targetObj.Count && !currentObj.IsAction){
			BattleRond round = Instance.GetRoundData();
			Debug.LogWarning("【id】"+round.id+"【d.targetList】"+round.targetList.Count+"【kill_skill_id】"+round.kill_skill_id);
			Debug.LogWarning("【kill_skill_id】"+round.kill_skill_id);
			if(round.kill_skill_id == 0 || round.Is_Kill){
				S_Round++;
				roundlock = true;
				currentObj.IsAction = false;
			}else{
				round.Is_Kill = true;
				if(round.targetList.Count != 0){
					Instance.InitRound(false);
				}else{
					S_Round++;
					roundlock = false;
					currentObj.IsAction = false;
					SetPostion(null);
				}
			}
		}
	}
}
public class BattleProcess : MonoBehaviour{
}
