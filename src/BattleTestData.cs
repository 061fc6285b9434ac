/*
 * Simulates a random test battle and records each action as a BattleRond in mBattleCache. Init
 * generates both sides, copies them into the cache and starts round 1; each later BattleProcess
 * call lets one attacker act and returns its record. The same CardData objects sit in Hero_List
 * and in the side lists, so a hit changes all of them, and a dead hero is removed from both. Only
 * Atk_List heroes act; defenders only take hits.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleTestData {

	public List<BattleRond> GetListBattleRond () {
		return mBattleCache.BattleList;
	}

	public BattleCache mBattleCache = new BattleCache();

    public List<CardData> mHeroDeathList;
	int mAttackIndex;
	int mDefendIndex;

	BattleIngConfig mBattleIngConfig = new BattleIngConfig();

	int S_Round;

	/// <summary>
	/// Round number, raised by InitHero whenever the attacking side is reset, so it is 1 after
	/// Init.
	/// </summary>
	int B_Round;

	public List<CardData> Hero_List = new List<CardData>();

	public List<CardData> Atk_List = new List<CardData>();

	public List<CardData> Def_List = new List<CardData>();

	/// <summary>
	/// HeroList must fill the lists before the cache copies are made; the last InitHero call clears
	/// the action flags and sets B_Round to 1.
	/// </summary>
	public void Init () {
		Hero_List.Clear();
		Atk_List.Clear();
		Def_List.Clear();

		HeroList();

		mBattleCache.IntHeroList = BattleCache.GetCardDataList( Hero_List );
		mBattleCache.IntAttackList = BattleCache.GetCardDataList( Atk_List );
		mBattleCache.IntDefendList = BattleCache.GetCardDataList( Def_List );

		B_Round = 0;
		S_Round = 0;

		mBattleCache.BattleList = new List<BattleRond>();
	
		mAttackIndex = 0;
		mDefendIndex = 0;

		InitHero( Atk_List );
	}

	/// <summary>
	/// Result codes: -1 when no hero is left or no attacker can act, 1 when the defenders are gone,
	/// 2 when the attackers are gone or B_Round passes Max_Round. On those paths the returned
	/// BattleRond is empty and is not added to BattleList.
	/// </summary>
	public BattleRond BattleProcess () {
		BattleRond mBRond = new BattleRond();
		int result = VictoryCamp();
		if ( result == 0 ) {
			Debug.LogWarning("B_round"+B_Round 
				+",S_Round"+S_Round 
				+",Hero_List"+Hero_List.Count 
				+",Def_List"+Def_List.Count
				+",Atk_List "+Atk_List.Count );
			CardData atk_data = GetActionHero( Atk_List );
			// Runs after GetActionHero, which may have just started a new round, so a round past
			// Max_Round ends the battle before anyone acts in it.
			if ( B_Round > mBattleIngConfig.Max_Round ) {
				mBattleCache.Result = 2;
				return mBRond;
			}
			if ( atk_data == null ) {
				result = -1;
				mBattleCache.Result = result;
				Debug.LogWarning("【】【Victory】【】"+result);
				return mBRond;
			}

			mBRond.Round = B_Round;
			mBRond.id = atk_data.id;
			mBRond.hp = atk_data.Hp;
			mBRond.skill_id = atk_data.skill_id;
			mBRond.vigour = atk_data.vigour;

			int atk_num = 0;

			// Integer Random.Range excludes its upper bound: Type is 0 (one target) or 1 (skill 2
			// on one or two targets).
			mBRond.Type = Random.Range( 0 , 2 );
			if ( mBRond.Type == 0 ) {
				atk_num = 1;
			} else {
				mBRond.skill_id = 2;
				atk_num = Random.Range( 1 , 3 );
			}
		
			List<CardData> ListTarget = GetAttackTargetHero( atk_data , atk_num );
			for ( int i = ListTarget.Count - 1 ; i >= 0 ; i -- ) {
				atk_data.vigour += mBattleIngConfig.attack_receive_vigour;
				CardData target_data = ListTarget[ i ];
				TargetDrop mTargetDrop = new TargetDrop();
				mTargetDrop.id = target_data.id;
				mTargetDrop.heroid = target_data.hero_id;
				mTargetDrop.hp = target_data.Hp;
				target_data.vigour += mBattleIngConfig.hit_receive_vigour;
				// dps is negative, so the next addition lowers hp: atk 70 against hp 300 leaves
				// 230. The recorded hp is the value before the hit.
				mTargetDrop.dps = GetDps( atk_data , target_data );	
				mBRond.targetList.Add( mTargetDrop );
				target_data.Hp = mTargetDrop.hp + mTargetDrop.dps;
				if ( target_data.Hp <= 0 ) {
					// A kill gives the attacker kill_receive_vigour and removes the target from
					// every list.
					atk_data.vigour += mBattleIngConfig.kill_receive_vigour;
					HeroDeath( target_data );
				}
			}	

			S_Round ++;

			mBattleCache.BattleList.Add( mBRond );
			
		} else {
			mBattleCache.Result = result;
			Debug.LogWarning("【】【【】【【】【Victory】【】】【】】【】"+result);
		}

		return mBRond;
	}

	int GetDps ( CardData atk , CardData target ) {
		return - atk.atk;
	}

	public static void DebugList<T>(List<T> dataList) where T : BaseEntity, new() {
        for( int i = 0 ; i < dataList.Count ; i ++){
            System.Reflection.FieldInfo[] fieldinfos =
                dataList[i].GetType().GetFields(System.Reflection.BindingFlags.Static |
                                       System.Reflection.BindingFlags.Instance |
                                       System.Reflection.BindingFlags.Public);
            foreach(System.Reflection.FieldInfo fieldinfo in fieldinfos){
                Debug.Log(fieldinfo.Name +":"+ fieldinfo.GetValue( dataList[i]));
            }
        }
    }

	/// <summary>
	/// Zeroes hp and vigour, then removes the hero from Hero_List and from the side list that
	/// is_Def selects.
	/// </summary>
	void HeroDeath(CardData data) {

        data.Hp = 0;
        data.vigour = 0;

		Hero_List.Remove( data );

		if ( data.is_Def )
			Def_List.Remove( data );
		else
			Atk_List.Remove( data );
	}

	/// <summary>
	/// Checked in this order: -1 when Hero_List is empty, 1 when the defenders are gone, 2 when the
	/// attackers are gone, otherwise 0.
	/// </summary>
	public int VictoryCamp () {
		if ( Hero_List.Count == 0 ) {
			return -1;
		}
		else if ( Def_List.Count == 0 ) {
			return 1;
		}
		else if ( Atk_List.Count == 0 ) {
			return 2;
		}
		return 0;
	}

	public void InitHero ( List<CardData> List ) {
		B_Round ++;
		for ( int i = 0 ; i < List.Count ; i ++) {
			List[ i ].is_action = false;
		}
	}

	/// <summary>
	/// Returns the opposing heroes in the attacker's group; if that group has no one left there,
	/// the list is empty and the action hits nothing.
	/// </summary>
	List<CardData> GetHeroList ( CardData atk_data ) {
		List<CardData> mList = null;
		if ( atk_data.is_Def ) {
			mList = Atk_List;
		} else {
			mList = Def_List;
		}

		List<CardData> mHero_List = mList.FindAll(
			delegate ( CardData p) {
				return p.group == atk_data.group;
			}
		);
		return mHero_List;
	}

	/// <summary>
	/// Marks and returns the lowest-id hero that has not acted yet. When all have acted, InitHero
	/// starts a new round and the search repeats, so null comes only from an empty list.
	/// </summary>
	CardData GetActionHero ( List<CardData> List ) {
		CardData d = GetListMax( List );
		Debug.Log("GetListMaxdStart,,,id" );
		if ( d == null ) {
			InitHero( List );
			Debug.Log("List.Count" + List.Count );
			if ( List.Count != 0 )
				return GetActionHero( List );
			else
				return null;
		}
		Debug.Log("GetListMaxd,,,id:"+ d.id + ",is_action" + d.is_action );
		d.is_action = true;

		return d;
	}

	/// <summary>
	/// An acted candidate is always replaced by the next element, and after that only unacted
	/// heroes with lower ids replace it. The result is null when the list is empty or when every
	/// hero has acted.
	/// </summary>
	CardData GetListMax ( List<CardData> List ) {
		if ( List.Count == 0 )
			return null;

		CardData d = List[0];
		for ( int i = 1 ; i < List.Count ; i ++ ) {
			Debug.Log( "【1】List[i],,,id:" + List[i].id +",is_Def"+ List[i].is_Def + ",is_action" + List[i].is_action +
				"【2】d,,,id:" + d.id + ",is_action" + d.is_action );
			if ( d.is_action ) {
				d = List[ i ];
			}
			else if ( !List[ i ].is_action ) {
				if ( List[ i ].id < d.id )
					d = List[ i ];
			}
		}
		if ( d.is_action) {
			Debug.Log( "GetListMax  == null" );
			return null;
		}
		Debug.Log( "d,,,id:" + d.id + ",is_action" + d.is_action );
		return d;
	}

	List<CardData> GetAttackTargetHero ( CardData atk_data , int atk_num ) {
		List<CardData> mList = GetHeroList ( atk_data );
		if ( mList.Count == 0 )
			return new List<CardData>();
		
		// Takes heroes in list order: with atk_num 2 and a single match, only that one is
		// returned.
		return mList.GetRange( 0 , Mathf.Min( atk_num , mList.Count ) );
	}

	/// <summary>
	/// Sorts a copy by ascending distance and returns up to atk_num of the nearest; the input list
	/// keeps its order.
	/// </summary>
	List<CardData> GetDistanceTarget ( CardData data , List<CardData> List , int atk_num ) {
		List<CardData> list = new List<CardData>();
		for ( int i = 0 ; i < List.Count ; i ++)
			list.Add(List[ i ]);

		list.Sort(
			delegate ( CardData x, CardData y) {
				return x.distance.CompareTo ( y.distance );
			}
		);
		return list.GetRange( 0 , Mathf.Min( atk_num , list.Count ) );
	}

	/// <summary>
	/// Integer Random.Range(5,6) always gives 5, so each side has five heroes in groups 0,1,2,0,1.
	/// Attacker ids run 20 to 24 and defender ids 25 to 29; Hero_List holds both sides sorted by
	/// id.
	/// </summary>
	void HeroList () {
		int Atk = Random.Range(5,6);
		InitListAll();
		Debug.Log("Atk_Count:"+Atk );
		int g = 0;
		for (int i = 0 ; i < Atk ; i ++ ) {
			CardData a = new CardData();
			a.id = i + 20;
			a.hero_id = Random.Range(1,3);
			a.atk = Random.Range(50,101);
			a.group = g;
			g ++;
			a.HpMax = Random.Range(200,555);
			a.Hp = a.HpMax;
			a.is_Def = false;
			a.is_action = false;
			a.level = Random.Range(1,50);
			a.skill_id = Random.Range(1,3);
			a.hero = new CsvData();
			a.hero.five_element = Random.Range(1,5);
			a.hero.portrait = "Head_1_72";
			a.hero.name_key = "攻击" + i;
			a.hero.card = GetCard();
			a.hero.grade = Random.Range(1,5);
			Atk_List.Add(a);
			if ( g >= 3 ) {
				g = 0;
			}
		}

		g = 0;
		Atk = Random.Range(5,6);
		Debug.Log("Def_Count:"+Atk);
		for (int i = 0 ; i < Atk ; i ++ ) {
			CardData a = new CardData();
			a.id = i + Atk + 20;
			a.hero_id = Random.Range(1,3);
			a.atk = Random.Range(50,101);
			a.group = g;
			g ++;
			a.HpMax = Random.Range(200,555);
			a.Hp = a.HpMax;
			a.is_Def = true;
			a.is_action = false;
			a.level = Random.Range(1,50);
			a.skill_id = Random.Range(1,3);
			a.hero = new CsvData();
			a.hero.five_element = Random.Range(1,5);
			a.hero.portrait = "Head_1_72";
			a.hero.name_key = "防御" + i;
			a.hero.card = GetCard();
			a.hero.grade = Random.Range(1,5);
			Def_List.Add(a);
			if ( g >= 3 ) {
				g = 0;
			}
		}

		Hero_List.AddRange( Atk_List );
		Hero_List.AddRange( Def_List );
		Hero_List.Sort(
			delegate ( CardData x, CardData y) {
				return x.id.CompareTo ( y.id );
			}
		);
	}

	string GetCard () {
		string card = string.Empty;
		card = "Card_1_" + Random.Range(11 , 14);
		return card;
	}

	List<CardData.Vector2> list_v2_atk;

	List<CardData.Vector2> list_v2_def;

	/// <summary>
	/// Attackers get the cells in columns 0 to 2 and defenders the cells in columns 3 to 5, with
	/// three rows each, so each side has nine cells.
	/// </summary>
	void InitListAll () {
		list_v2_atk = new List<CardData.Vector2>();
		list_v2_def = new List<CardData.Vector2>();
		int Atk = 3;
		Debug.Log("InitListAll:"+Atk);
		for (int i = 0 ; i < Atk ; i ++ ) {
			list_v2_atk.AddRange(InitList(i));
		}
		Debug.Log("list_v2_atk:"+list_v2_atk.Count);
		for (int i = Atk ; i < 6 ; i ++ ) {
			list_v2_def.AddRange(InitList(i));
		}
		Debug.Log("list_v2_def:"+list_v2_def.Count);
	}

	List<CardData.Vector2> InitList ( int x ) {
		List<CardData.Vector2> list = new List<CardData.Vector2>();
		for (int i = 0 ; i < 3 ; i ++ ) {
			CardData.Vector2 v2 = new CardData.Vector2();
			v2.x = x;
			v2.y = i;
			list.Add( v2 );
		}
		return list;
	}

	/// <summary>
	/// Removes the chosen cell from its side's pool, so no cell is handed out twice.
	/// </summary>
	public CardData.Vector2 GetVector2 ( bool is_def ) {
		List<CardData.Vector2> list = null;
		if ( is_def ) {
			list = list_v2_def;
		} else {
			list = list_v2_atk;
		}

		CardData.Vector2 v = null;
		if ( list.Count == 1 ) {
			v = list[0];
		} else {
			int rand = Random.Range( 0 , list.Count );
			try {
				v = list[rand];
			}catch {
				Debug.Log("index:"+rand);
			}
		}
		list.Remove( v );
		return v;
	}
}
