/*
 * Runs the enemy wave cycle for a two-sided defence map. Each cycle reads one row of the wave
 * table for the current theme, splits its six spawn groups between the left and right side, takes
 * enemies from pools in advance and holds them in a ready list. It then counts down with the side
 * alarms, releases the held enemies, raises the wave index and starts the next cycle until the
 * index reaches 30. The same class also spawns summoned units (zombies, mummies in coffins, spider
 * babies), scripted event enemies, cheat and demo spawns, and stops everything on game over. Start
 * must build the enemy stat list before Init, because every spawn copies its stats from that list
 * by enemy id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MEC;
using DarkTonic.MasterAudio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class WaveMgr : MonoBehaviour {
	/// <summary>
	/// When true and the tutorial is off, Init starts the wave loop at once. When false, Init only
	/// adds an empty wave list so that spawns still have a list to join.
	/// </summary>
	[SerializeField]
	bool WaveActive;
	/// <summary>
	/// First value of m_WaveIndex. It is a zero-based row index into the wave sheets, and
	/// ShowWaveEffect shows it as index + 1.
	/// </summary>
	[SerializeField]
	int StartWaveNum;

	[SerializeField]
	public MonsterInfoBox m_MonsterInfoBox;
	/// <summary>
	/// The two side alarms. WaveStartC feeds them a countdown through AlarmUpdate and switches them
	/// off with AlarmOff; WaveLeft and WaveRight send their roster through AlarmSet; GameOverSet
	/// forwards the game-over call to both.
	/// </summary>
	[SerializeField]
	public WaveAlarm m_WaveAlarm_left;
	[SerializeField]
	public WaveAlarm m_WaveAlarm_right;
	/// <summary>
	/// Wave table with three sheets per map theme. Rows are indexed by wave index, and each row
	/// carries Num, Direction, Enemy and Time for spawn groups A to F plus an Elite flag.
	/// </summary>
	[SerializeField]
	public Wave_DB4 m_WaveDB;
	/// <summary>
	/// Stat table. MakeEnemyInfoList copies the first 36 rows of its first sheet into
	/// List_EnemyInfo.
	/// </summary>
	[SerializeField]
	public Enemy_DB3 m_EnemyDB;

	/// <summary>
	/// One object pool per enemy kind. MakeEnemy picks the pool from the table's enemy id: ids 1 to
	/// 9 map to Pool_Enemy1 to Pool_Enemy9.
	/// </summary>
	[Header ("--------Enemy_Pool-------")]
	[SerializeField]
	public MemoryPool Pool_Enemy1;
	[SerializeField]
	public MemoryPool Pool_Enemy2;
	[SerializeField]
	public MemoryPool Pool_Enemy3;
	[SerializeField]
	public MemoryPool Pool_Enemy4;
	[SerializeField]
	public MemoryPool Pool_Enemy5;
	[SerializeField]
	public MemoryPool Pool_Enemy6;
	[SerializeField]
	public MemoryPool Pool_Enemy7;
	[SerializeField]
	public MemoryPool Pool_Enemy8;
	[SerializeField]
	public MemoryPool Pool_Enemy9;

	/// <summary>
	/// Ids for the pools below: 12 Hunter, 11 BigRat, 10 Spitter, 13 Zombie, 14 Noctune, 15
	/// DeathSpitter, 16 WeaselKing, 17 LizardAxe, 18 LizardBow, 19 WeaselShield, 20 WeaselPriest,
	/// 21 LizardMarine. The order of ids does not follow the order of the fields.
	/// </summary>
	[SerializeField]
	public MemoryPool Pool_Hunter;
	[SerializeField]
	public MemoryPool Pool_BigRat;
	[SerializeField]
	public MemoryPool Pool_Spitter;
	[SerializeField]
	public MemoryPool Pool_Zombie;
	[SerializeField]
	public MemoryPool Pool_Noctune;
	[SerializeField]
	public MemoryPool Pool_DeathSpitter;
	[SerializeField]
	public MemoryPool Pool_WeaselKing;
	[SerializeField]
	public MemoryPool Pool_LizardAxe;
	[SerializeField]
	public MemoryPool Pool_LizardBow;
	[SerializeField]
	public MemoryPool Pool_LizardMarine;
	[SerializeField]
	public MemoryPool Pool_WeaselShield;
	[SerializeField]
	public MemoryPool Pool_WeaselPriest;

	/// <summary>
	/// Spawned by MakeEnemy for id 22.
	/// </summary>
	[SerializeField]
	public MemoryPool Pool_LizardGeneral;

	/// <summary>
	/// Ids: 23 WeaselWarrior, 24 WeaselWorker, 25 WeaselSummoner, 26 WeaselThief, 27 Pharaoh, 28
	/// Mummy1, 30 LizardWarrior, 31 LizardFireMan, 32 LizardBow, 33 TwinA, 34 TwinB, 35 Spider.
	/// MakeEnemy has no branch for Mummy2 or SpiderBaby; MakeMummy and MakeSpiderBaby spawn those.
	/// </summary>
	[SerializeField]
	public MemoryPool Pool_D_WeaselWarrior;
	[SerializeField]
	public MemoryPool Pool_D_WeaselWorker;
	[SerializeField]
	public MemoryPool Pool_D_WeaselSummoner;
	[SerializeField]
	public MemoryPool Pool_D_Mummy1;
	[SerializeField]
	public MemoryPool Pool_D_Mummy2;
	[SerializeField]
	public MemoryPool Pool_D_WeaselThief;
	[SerializeField]
	public MemoryPool Pool_D_Pharaoh;
	[SerializeField]
	public MemoryPool Pool_D_LizardWarrior;
	[SerializeField]
	public MemoryPool Pool_D_LizardFireMan;
	[SerializeField]
	public MemoryPool Pool_D_LizardBow;
	[SerializeField]
	public MemoryPool Pool_D_LizardTwinA;
	[SerializeField]
	public MemoryPool Pool_D_LizardTwinB;
	[SerializeField]
	public MemoryPool Pool_D_Spider;
	[SerializeField]
	public MemoryPool Pool_D_SpiderBaby;

	/// <summary>
	/// Set by ShowWaveEffect to "WAVE n/30", where n is the wave about to start.
	/// </summary>
	[SerializeField]
	public Text Txt_WaveTxt;
	/// <summary>
	/// ShowWaveEffect switches this off and then on again, so its animation restarts on every wave.
	/// </summary>
	[SerializeField]
	public GameObject Obj_WaveEffect;
	[SerializeField]
	public Text Txt_WaveEffectText;

	/// <summary>
	/// Not assigned in this class. The MakeMummy overload that takes an x position reads its
	/// m_WaveNum for the mummy kinds, so it must be set before that overload spawns a mummy.
	/// </summary>
	[HideInInspector]
	public Enemy_D_Pharaoh m_Pharaoh;
	[HideInInspector]
	public Enemy_D_LizardTwinA m_DL_TwinA;
	[HideInInspector]
	public Enemy_D_LizardTwinB m_DL_TwinB;

	/// <summary>
	/// Enemies that are live outside the ready queue. The mummy and spider-baby spawners add to it,
	/// ListUnitDelete removes from it, DefectorCheckC picks random targets from it and EnemyAllStop
	/// stops each entry. Zombies are kept in List_Zombie instead.
	/// </summary>
	[HideInInspector]
	public List<GameUnit> List_Enemy = new List<GameUnit>();
	[HideInInspector]
	public List<GameUnit> List_Zombie = new List<GameUnit>();
	/// <summary>
	/// Zero-based index of the wave being prepared. ShowWaveEffect increments it at the end of each
	/// countdown, so checks made before and after that call refer to different waves.
	/// </summary>
	[HideInInspector]
	public int m_WaveIndex;

	/// <summary>
	/// Enemy ids per spawn group (A to F) and per side. WaveStartC clears and refills them every
	/// cycle, one id per unit to spawn.
	/// </summary>
	List<int> ListA_LeftWave = new List<int>();
	List<int> ListA_RightWave = new List<int>();
	List<int> ListB_LeftWave = new List<int>();
	List<int> ListB_RightWave = new List<int>();
	List<int> ListC_LeftWave = new List<int>();
	List<int> ListC_RightWave = new List<int>();
	List<int> ListD_LeftWave = new List<int>();
	List<int> ListD_RightWave = new List<int>();
	List<int> ListE_LeftWave = new List<int>();
	List<int> ListE_RightWave = new List<int>();
	List<int> ListF_LeftWave = new List<int>();
	List<int> ListF_RightWave = new List<int>();
	/// <summary>
	/// Extra ids added outside the table. Only the plague event fills them, always with the zombie
	/// id 13.
	/// </summary>
	List<int> List_LeftEventWave = new List<int>();
	List<int> List_RightEventWave = new List<int>();

	/// <summary>
	/// Units of the wave now being built. Each WaveStartC run puts in a fresh list and also appends
	/// it to List_WaveList, so earlier lists stay reachable through List_WaveList after this field
	/// is replaced.
	/// </summary>
	[HideInInspector]
	public List<GameUnit> List_WaveUnit = new List<GameUnit>();
	[HideInInspector]
	public List<List<GameUnit>> List_WaveList = new List<List<GameUnit>>();

	/// <summary>
	/// Stats indexed by enemy id minus one, so id 1 reads entry 0 and id 35 reads entry 34. The
	/// list holds 36 entries.
	/// </summary>
	List<EnemyInfo> List_EnemyInfo = new List<EnemyInfo>();

	/// <summary>
	/// Units taken from pools during the countdown but not yet shown. At the end of the countdown
	/// WaveStartC calls ShowEvent(0) on each one and empties the list; EnemyAllStop drops them
	/// without showing them.
	/// </summary>
	[HideInInspector]
	public List<GameUnit> List_ReadyEnemy = new List<GameUnit>();
	/// <summary>
	/// Every unit made by MakeEvntEnemy, including the fallback unit for an unknown id.
	/// </summary>
	[HideInInspector]
	public List<GameUnit> List_Event = new List<GameUnit>();
	/// <summary>
	/// Elite flags per wave sheet, read through EliteCheck. Init creates six lists and fills only
	/// the three sheets of the current theme, so sheet numbers 0 to 5 (themes 0 and 1) fit this
	/// array.
	/// </summary>
	[HideInInspector]
	public List<bool>[] List_Elite = new List<bool>[6];

	/// <summary>
	/// Only its y (0) is read, as the base height for spawn positions.
	/// </summary>
	Vector3 m_SpawnPoint;
	/// <summary>
	/// Countdown length in seconds between waves. Init sets it to 40, each released wave adds 0.5,
	/// and preparing wave index 20 adds 5 once.
	/// </summary>
	[HideInInspector]
	public float m_BasicWaitTime;
	/// <summary>
	/// MEC coroutine handles, kept so that stop, game-over and destroy paths can kill the loops.
	/// </summary>
	CoroutineHandle Cor_Wave;
	CoroutineHandle Cor_Demo;
	CoroutineHandle Cor_Defector;
	CoroutineHandle CorAlarmLeft;
	CoroutineHandle CorAlarmRight;

	/// <summary>
	/// Ids of the table groups for each side, passed to the alarms as their roster. Plague zombies
	/// are not included.
	/// </summary>
	[HideInInspector]
	public List<int> List_WaveLeft = new List<int>();
	[HideInInspector]
	public List<int> List_WaveRight = new List<int>();
	[HideInInspector]
	public WaveDir m_CurWaveDir;
	/// <summary>
	/// Set by DemoWaveC and never cleared here. While it is set, EnemyInfoSet gives every spawn 99
	/// attack and 999 HP instead of table stats.
	/// </summary>
	bool m_DemoSet;
	/// <summary>
	/// One flag per wave index (60 slots). If the flag for the current index is set, WaveStartC
	/// skips spawning but still runs the countdown and releases whatever is in the ready list.
	/// </summary>
	bool[] m_WaveCheck = new bool[60];
	/// <summary>
	/// While true, WaveLeft and WaveRight skip AlarmSet, so the side alarms get no roster.
	/// </summary>
	[HideInInspector]
	public bool m_AlarmOff;
	[HideInInspector]
	public bool m_AlarmInfo;
	/// <summary>
	/// After the release of the wave shown as 20, WaveStartC waits until this is true, or for at
	/// most 50 seconds, before preparing the next wave.
	/// </summary>
	[HideInInspector]
	public bool m_MiddleBossCheck;

	/// <summary>
	/// Wave sheet chosen for the current wave, from thema * 3 to thema * 3 + 2. Every spawned unit
	/// records it.
	/// </summary>
	[HideInInspector]
	public int m_SheetNum;

	/// <summary>
	/// Entries 0 to 5 hold the spawn times of groups A to F. Entry 6 is the mean of A, B and C and
	/// is passed as the time for right-side plague zombies.
	/// </summary>
	[HideInInspector]
	public float[] m_WaveTime = new float[7];

	/// <summary>
	/// Extra seconds added to the current countdown; WaveStartC resets it to 0 after each release.
	/// </summary>
	[HideInInspector]
	public float m_AltarTime;

	/// <summary>
	/// Grows by 0.001 for each mummy spawned, giving later mummies and spider babies a higher z.
	/// </summary>
	float m_MummyZpos;

	/// <summary>
	/// Every side a wave has come from, in order. It is never cleared here, so the side checks
	/// below stay true once a side has had any wave.
	/// </summary>
	[HideInInspector]
	public List<WaveDir> List_WaveDir = new List<WaveDir>();

	/// <summary>
	/// The countdown in WaveStartC uses its own literal 15-second threshold, not this field.
	/// </summary>
	[HideInInspector]
	public float m_AlarmTime = 15f;

	/// <summary>
	/// Map theme as an integer. It selects the block of three wave sheets used by Init and
	/// WaveStartC.
	/// </summary>
	int m_ThemaNum;

	// Use this for initialization
	void Start () {
        // Must run before Init: Init can start spawning, and every spawn reads List_EnemyInfo.
        MakeEnemyInfoList();
        Init();
	}
    /// <summary>
    /// Appends one entry per stat row 0 to 35 of the first sheet. That sheet needs at least 36
    /// rows, and a second call would append another 36 after the first.
    /// </summary>
    public void MakeEnemyInfoList()
    {
        for (int i=0;i<36;i++)
        {
            EnemyInfo _info = new EnemyInfo();
            _info.Atk = m_EnemyDB.sheets[0].list[i].AttackDamage;
            _info.HP = m_EnemyDB.sheets[0].list[i].HitPoint;
            _info.Gold = m_EnemyDB.sheets[0].list[i].Reward;
            _info.MoveSpeed = m_EnemyDB.sheets[0].list[i].MovementSpeed;
            List_EnemyInfo.Add(_info);
        }
    }
    /// <summary>
    /// Returns the elite flag of a wave row, or false when the index is outside the sheet's list,
    /// for example a sheet that Init never filled. The sheet number itself must be 0 to 5.
    /// </summary>
    public bool EliteCheck(int sheet, int index){
		if (index >= 0 && index < List_Elite [sheet].Count) {
			return List_Elite [sheet] [index];
		} else {
			return false;
		}
	}
	public void Init(){
		// Clears the group times so nothing from an earlier run is left over before the first wave
		// reads them.
		m_WaveTime = new float[7];
		for (int i = 0; i < m_WaveTime.Length; i++) {
			m_WaveTime [i] = 0f;
		}
		// The wave banner stays hidden until ShowWaveEffect turns it on.
		Obj_WaveEffect.SetActive(false);
		m_BasicWaitTime= 40f;
		m_SpawnPoint = new Vector3 (13f, 0f, 0f);

        // Registers this instance with the game manager before any wave starts.
        GameMgr.Instance._WaveMgr = this;
        m_WaveIndex = StartWaveNum;

		for (int i = 0; i < 6; i++) {
			List_Elite [i] = new List<bool> ();
		}
        // The enum value of the map theme picks the sheet block; for example theme 1 uses sheets
        // 3, 4 and 5.
        m_ThemaNum = (int)GameMgr.Instance._GroundTileMgr.m_MapThema;

        // Copies the Elite flag of every row in the theme's three sheets into List_Elite, one bool
        // per wave index.
        for (int i = m_ThemaNum * 3; i < 3 + (m_ThemaNum * 3); i++){
			for (int r = 0; r < m_WaveDB.sheets[i].list.Count; r++) {
				List_Elite [i].Add (m_WaveDB.sheets [i].list [r].Elite);
			}
		}

        // With WaveActive on but the tutorial still running, nothing starts here; WaveStart has to
        // be called later.
        if (WaveActive && GameMgr.Instance._TutorialMgr.m_TutorialOff) {
			Cor_Wave = Timing.RunCoroutine (WaveStartC ());
		} else if(!WaveActive){
			// A placeholder wave list for scenes without the wave loop, so MakeEnemy and spiders
			// have a list to add to.
			List_WaveUnit = new List<GameUnit> ();
			List_WaveList.Add (List_WaveUnit);
		}
	}
	/// <summary>
	/// Starts a new wave chain and stores its handle. A chain that is already running is not
	/// stopped first.
	/// </summary>
	public void WaveStart(){
		Cor_Wave = Timing.RunCoroutine (WaveStartC ());
	}
	public void ListUnitDelete(GameUnit _unit){
		List_Enemy.Remove (_unit);
	}
	/// <summary>
	/// Kills the alarm handles and the wave loop, then drops inactive units from List_Enemy and
	/// kills their coroutines; active units stay in the list.
	/// </summary>
	public void CheatWaveStop(){
		Timing.KillCoroutines (CorAlarmLeft);
		Timing.KillCoroutines (CorAlarmRight);
		Timing.KillCoroutines (Cor_Wave);
        for (int a=0; a<List_Enemy.Count;a++){
            if (!List_Enemy[a].gameObject.activeSelf){
                Timing.KillCoroutines(List_Enemy[a]._corHandle);
                List_Enemy[a].gameObject.SetActive(false);
                // The post-decrement removes the current item and steps the index back, so the
                // item shifted into this slot is checked next.
                List_Enemy.Remove(List_Enemy[a--]);
            }
        }
    }
    /// <summary>
    /// One wave cycle: build the side lists, spawn into the ready queue, count down, release, then
    /// start the next cycle. The 3-second wait comes first on every cycle, including the chained
    /// ones.
    /// </summary>
    IEnumerator<float> WaveStartC(){
		yield return Timing.WaitForSeconds (3f);
		// These lists persist between cycles, so without clearing them each wave would also spawn
		// every earlier wave's enemies.
		ListA_LeftWave.Clear ();
		ListA_RightWave.Clear ();
		ListB_LeftWave.Clear ();
		ListB_RightWave.Clear ();
		ListC_LeftWave.Clear ();
		ListC_RightWave.Clear ();
		ListD_LeftWave.Clear ();
		ListD_RightWave.Clear ();
		ListE_LeftWave.Clear ();
		ListE_RightWave.Clear ();
		ListF_LeftWave.Clear ();
		ListF_RightWave.Clear ();
		List_LeftEventWave.Clear ();
		List_RightEventWave.Clear ();

		// The same list becomes the current wave list and is appended to the history, so units
		// added later show up in both.
		List<GameUnit> list_sample = new List<GameUnit> ();
		List_WaveUnit = list_sample;
		List_WaveList.Add (list_sample);

		// Side swap for the whole wave: 0 keeps the table directions (direction 0 means left), 1
		// mirrors every group to the other side.
		int randNum = Random.Range (0, 2);

		// On the first wave of a running tutorial the wave is always mirrored.
		if (m_WaveIndex == 0 && GameMgr.Instance._TutorialMgr.m_TutoRunCheck)
			randNum = 1;

		// Random.Range with ints excludes the upper bound, so this picks one of the theme's three
		// sheets; with theme 1 the result is 3, 4 or 5.
		m_SheetNum = Random.Range (0, 3) + m_ThemaNum * 3;
		// Adds SpawnA_Num copies of the group's enemy id to one side. Example: Num 4, Direction 0
		// and randNum 1 put four ids into ListA_RightWave.
		for (int i = 0; i < m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnA_Num; i++) {
			if (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnA_Direction == 0) {
				if (randNum == 0)
					ListA_LeftWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnA_Enemy);
				else
					ListA_RightWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnA_Enemy);
			} else {
				if (randNum == 0)
					ListA_RightWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnA_Enemy);
				else
					ListA_LeftWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnA_Enemy);
			}
		}
		// Groups B to F follow the same side rule as group A, each with its own count, direction
		// and enemy id.
		for (int i = 0; i < m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnB_Num; i++) {
			if (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnB_Direction == 0) {
				if (randNum == 0)
					ListB_LeftWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnB_Enemy);
				else
					ListB_RightWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnB_Enemy);
			} else {
				if (randNum == 0)
					ListB_RightWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnB_Enemy);
				else
					ListB_LeftWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnB_Enemy);
			}
		}
		for (int i = 0; i < m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnC_Num; i++) {
			if (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnC_Direction == 0) {
				if (randNum == 0)
					ListC_LeftWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnC_Enemy);
				else
					ListC_RightWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnC_Enemy);
			} else {
				if (randNum == 0)
					ListC_RightWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnC_Enemy);
				else
					ListC_LeftWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnC_Enemy);
			}
		}
		for (int i = 0; i < m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnD_Num; i++) {
			if (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnD_Direction == 0) {
				if (randNum == 0)
					ListD_LeftWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnD_Enemy);
				else
					ListD_RightWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnD_Enemy);
			} else {
				if (randNum == 0)
					ListD_RightWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnD_Enemy);
				else
					ListD_LeftWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnD_Enemy);
			}
		}
		for (int i = 0; i < m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnE_Num; i++) {
			if (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnE_Direction == 0) {
				if (randNum == 0)
					ListE_LeftWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnE_Enemy);
				else
					ListE_RightWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnE_Enemy);
			} else {
				if (randNum == 0)
					ListE_RightWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnE_Enemy);
				else
					ListE_LeftWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnE_Enemy);
			}
		}
		for (int i = 0; i < m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnF_Num; i++) {
			if (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnF_Direction == 0) {
				if (randNum == 0)
					ListF_LeftWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnF_Enemy);
				else
					ListF_RightWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnF_Enemy);
			} else {
				if (randNum == 0)
					ListF_RightWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnF_Enemy);
				else
					ListF_LeftWave.Add (m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnF_Enemy);
			}
		}
		// Each group's time goes with every unit of that group into MakeEnemy.
		m_WaveTime [0] = m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnA_Time;
		m_WaveTime [1] = m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnB_Time;
		m_WaveTime [2] = m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnC_Time;
		m_WaveTime [3] = m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnD_Time;
		m_WaveTime [4] = m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnE_Time;
		m_WaveTime [5] = m_WaveDB.sheets [m_SheetNum].list [m_WaveIndex].SpawnF_Time;
		// Example: group times 2, 4 and 6 give entry 6 = 4; right-side plague zombies use this
		// value.
		m_WaveTime [6] = (m_WaveTime [0] + m_WaveTime [1] + m_WaveTime [2])/3f;

		// Unit counts per side from the table groups. They decide which sides spawn, raise alarms
		// and are recorded as wave directions.
		int leftNum = ListA_LeftWave.Count + ListB_LeftWave.Count + ListC_LeftWave.Count + ListD_LeftWave.Count + ListE_LeftWave.Count + ListF_LeftWave.Count;
		int rightNum = ListA_RightWave.Count + ListB_RightWave.Count + ListC_RightWave.Count + ListD_RightWave.Count + ListE_RightWave.Count + ListF_RightWave.Count;

		// On the desert map, wave index 29 counts as present on both sides even when the table
		// fills only one. This gives both alarms, the AllDir record and both team fight checks.
		if (m_WaveIndex == 29 && GameMgr.Instance._GroundTileMgr.m_MapThema == MapThema.Desert) {
			leftNum++;
			rightNum++;
		}

		// The plague adds zombies per wave: stage 0 gives 6, stage 1 gives 12, stage 2 gives 24
		// and stage 3 gives 36. Stage 4 adds none, clears the plague flag and lifts the poison fog
		// over m_BasicWaitTime. The stage then advances whichever branch ran.
		if (GameMgr.Instance._RandEvent.m_PlagueCheck) {
			int plagueNum = 0;
			if (GameMgr.Instance._RandEvent.m_PlagueNum == 0) {
				plagueNum = 6;
			} else if (GameMgr.Instance._RandEvent.m_PlagueNum == 1) {
				plagueNum = 12;
			} else if (GameMgr.Instance._RandEvent.m_PlagueNum == 2) {
				plagueNum = 24;
			} else if (GameMgr.Instance._RandEvent.m_PlagueNum == 3) {
				plagueNum = 36;
			} else if (GameMgr.Instance._RandEvent.m_PlagueNum == 4) {
				GameMgr.Instance._RandEvent.m_PlagueCheck = false;
				GameMgr.Instance._EnvMgr.m_FogSystem.PoisonFogOff (m_BasicWaitTime);
			}

			// All plague zombies go to one side: left whenever the left count is non-zero
			// (including the desert bonus), otherwise right.
			for (int i = 0; i < plagueNum; i++) {
				if (leftNum != 0) {
					List_LeftEventWave.Add (13);
				} else {
					List_RightEventWave.Add (13);
				}
			}
			GameMgr.Instance._RandEvent.m_PlagueNum++;
		}
		// Both sides, or just the side with units, are spawned now into the ready queue. A wave
		// with no units on either side spawns nothing but still counts down and advances.
		if (!m_WaveCheck [m_WaveIndex]) {
			if (leftNum > 0 && rightNum > 0) {
				WaveLeft (m_BasicWaitTime, true);
				WaveRight (m_BasicWaitTime, true);
			} else if (leftNum > 0) {
				WaveLeft (m_BasicWaitTime, false);
			} else if (rightNum > 0) {
				WaveRight (m_BasicWaitTime, false);
			}
		}
		// A 1-in-5 chance each cycle to spawn a butterfly through the pool manager.
		if (Random.Range (0, 5) == 0) {
            GameMgr.Instance._PoolMgr.MakeButterfly ();
		}
		// Here the index is still the wave being prepared, so this lengthens the countdown before
		// the wave shown as 21 and every later one, because the field keeps the extra 5 seconds.
		if (m_WaveIndex == 20) {
			m_BasicWaitTime += 5f;
		}
		// Waits for m_BasicWaitTime + m_AltarTime seconds, or ends early on game over. The alarm
		// turns on once less than 15 seconds remain and then stays on.
		float _time = 0;
		bool _alarm = false;
		while (_time < m_BasicWaitTime+m_AltarTime && !GameMgr.Instance._EventMgr.m_GameOver) {
			_time += Timing.DeltaTime;
			if ((m_BasicWaitTime+m_AltarTime) - _time <  15f || _alarm) {
				if (!_alarm) {
					_alarm = true;
				}
				if (leftNum > 0) {
					// Passes whole seconds remaining and a 0-to-1 progress value. Example: a total
					// of 40 with 30 elapsed gives 10 and (15 − 10) / 15 ≈ 0.33.
					m_WaveAlarm_left.AlarmUpdate ((int)((m_BasicWaitTime+m_AltarTime) - _time), (15f - ((m_BasicWaitTime+m_AltarTime) - _time))/ 15f);
				}
				if (rightNum > 0) {
					m_WaveAlarm_right.AlarmUpdate ((int)((m_BasicWaitTime+m_AltarTime) - _time), (15f - ((m_BasicWaitTime+m_AltarTime) - _time)) / 15f);
				}
			}
			// Yielding 0 in MEC resumes on the next frame.
			yield return 0;
		}
		m_WaveAlarm_left.AlarmOff();
		m_WaveAlarm_right.AlarmOff();

		// On game over the cycle ends here: the ready list is not released and no further wave is
		// started.
		if (!GameMgr.Instance._EventMgr.m_GameOver) {
			if (leftNum > 0 && rightNum > 0) {
				AlarmDirUpdate (WaveDir.AllDir);
			} else if (leftNum > 0) {
				AlarmDirUpdate (WaveDir.Left);
			} else if (rightNum > 0) {
				AlarmDirUpdate (WaveDir.Right);
			}

			// false is passed for the left side and true for the right, the same right flag that
			// MakeEnemy uses.
			if (leftNum > 0)
				GameMgr.Instance._PoolMgr.TeamUnitFightCheck (false);
			if (rightNum > 0)
				GameMgr.Instance._PoolMgr.TeamUnitFightCheck (true);

			// Shows each held unit at once, always taking the first item, until the list is empty.
			for (int i = 0; List_ReadyEnemy.Count != 0; i++) {
				List_ReadyEnemy [0].ShowEvent (0);
				List_ReadyEnemy.Remove (List_ReadyEnemy [0]);
			}
			List_ReadyEnemy.Clear ();

			// The countdown grows by half a second per wave: 40, 40.5, 41 and so on, plus the
			// one-time 5 seconds at index 20. Altar time lasts for one countdown only.
			m_BasicWaitTime += 0.5f;
			m_AltarTime = 0;

			// ShowWaveEffect raises m_WaveIndex, so every check below sees the next index. The
			// wait length comes from the bath house values of the building manager.
			ShowWaveEffect ();
			yield return Timing.WaitForSeconds (GameMgr.Instance._BuildingMgr.GetListValue (GameMgr.Instance._BuildingMgr.List_BathHouse));
			// The chain stops after the release at index 29, when the index becomes 30. After the
			// wave shown as 20, the next cycle waits for the middle boss for up to 50 seconds.
			if (m_WaveIndex < 30) {
				if (m_WaveIndex == 20) {
					float _t1 = 0;
					while (!m_MiddleBossCheck && _t1 < 50) {
						_t1 += Time.deltaTime;
						yield return 0;
					}
				}

				// The next cycle runs as a new coroutine and this handle is replaced, so the kill
				// calls elsewhere reach the newest cycle.
				Cor_Wave = Timing.RunCoroutine (WaveStartC ());
			}
			// After every fifth wave (index 5, 10, … 25) it rains. From index 10 on, a 1-in-8
			// chance starts the flood event (event 16) once per run, guarded by its flag.
			if (m_WaveIndex % 5 == 0 && m_WaveIndex >= 1 && m_WaveIndex != 30) {
				if (m_WaveIndex >= 10 && !GameMgr.Instance._RandEvent.m_FloodCheck && Random.Range (0, 8) == 0) {
					GameMgr.Instance._RandEvent.m_FloodCheck = true;
					GameMgr.Instance._RandEvent.EventCall (16);
				}
				GameMgr.Instance._EnvMgr.RainActive();
			}
		}
	}
	/// <summary>
	/// Shows the wave that is starting, raises the index and sets the card draw cost. Example:
	/// index 4 shows "WAVE 5/30", becomes 5 and sets the cost to m_DrawMulValue * 5.
	/// </summary>
	public void ShowWaveEffect(){
        GameMgr.Instance._AlarmMgr.MakeWaveAlarm(m_WaveIndex + 1);
        // Off and then on restarts the banner even if it is still active from the last wave.
        Obj_WaveEffect.SetActive(false);
        Obj_WaveEffect.SetActive(true);
		Txt_WaveTxt.text = "WAVE " + (m_WaveIndex+1) + "/30";
		GameMgr.Instance._SfxMgr.PlaySfx (36);
		Txt_WaveEffectText.text = "WAVE "+(m_WaveIndex+1);
		m_WaveIndex ++;
		Log_Controller.Log (m_WaveIndex+"웨이브 시작");
		// Uses the index after the increment, so the cost scales with the number of waves started.
		GameMgr.Instance._CurDeck.SetDrawCost (GameMgr.Instance._CurDeck.m_DrawMulValue * m_WaveIndex);
	}
	/// <summary>
	/// Starts the periodic chain-lightning loop; DefectorOff kills it by handle.
	/// </summary>
	public void DefectorOn(){
		Cor_Defector = Timing.RunCoroutine (DefectorCheckC ());
	}
	public void DefectorOff(){
		Timing.KillCoroutines (Cor_Defector);
	}
	/// <summary>
	/// Checks the advisor before each wait, so one more strike can land after the advisor is
	/// removed during a wait. Each strike hits one random listed enemy with strength GetValueA.
	/// </summary>
	IEnumerator<float> DefectorCheckC(){
		while (GameMgr.Instance._AdvisorUI.AdvisorCheck (Advisor.Defector)) {
			yield return Timing.WaitForSeconds (GameMgr.Instance._AdvisorUI.GetValueB(Advisor.Defector));
			if (List_Enemy.Count != 0) {
				GameUnit _unit = List_Enemy [Random.Range (0, List_Enemy.Count)];
				// Null, dead and inactive picks are skipped and that period passes without a
				// strike.
				if (_unit != null && _unit.m_State != UnitState.Death && _unit.gameObject.activeSelf) {
					GameObject _obj = GameMgr.Instance._PoolMgr.Pool_CL_Effect.GetNextObj ();
					ChainLightning _CL = _obj.GetComponent<ChainLightning> ();
                    _CL.ActiveChainLightning(_unit, GameMgr.Instance._AdvisorUI.GetValueA(Advisor.Defector), true);
				}
			}
		}
	}
    //wavelist에서 찾아서 지워주는 역할
    public void ListIncludeCheck(GameUnit unit)
    {
        // Removes the unit from the first wave list that holds it and stops there; nothing changes
        // if no list holds it.
        for (int i=0;i<List_WaveList.Count;i++)
        {
            if (List_WaveList[i].Contains(unit))
            {
                List_WaveList[i].Remove(unit);
                break;
            }
        }
    }

	/// <summary>
	/// Spawns all left-side groups with their group times and plague zombies with the countdown
	/// length, then builds the left roster. Call it only after WaveStartC has filled the lists and
	/// m_WaveTime for this wave.
	/// </summary>
	void WaveLeft(float time,bool duplex){
		for (int i = 0; i < ListA_LeftWave.Count; i++) {
			MakeEnemy (ListA_LeftWave [i], false,m_WaveTime[0]);
		}
		for (int i = 0; i < ListB_LeftWave.Count; i++) {
			MakeEnemy (ListB_LeftWave [i], false,m_WaveTime[1]);
		}
		for (int i = 0; i < ListC_LeftWave.Count; i++) {
			MakeEnemy (ListC_LeftWave [i], false,m_WaveTime[2]);
		}
		for (int i = 0; i < ListD_LeftWave.Count; i++) {
			MakeEnemy (ListD_LeftWave [i], false,m_WaveTime[3]);
		}
		for (int i = 0; i < ListE_LeftWave.Count; i++) {
			MakeEnemy (ListE_LeftWave [i], false,m_WaveTime[4]);
		}
		for (int i = 0; i < ListF_LeftWave.Count; i++) {
			MakeEnemy (ListF_LeftWave [i], false,m_WaveTime[5]);
		}	
		for (int i = 0; i < List_LeftEventWave.Count; i++) {
			MakeEnemy (List_LeftEventWave [i], false, time);
		}
		// The roster holds only table ids, in group order A to F, without plague zombies.
		List_WaveLeft.Clear ();
        List_WaveLeft.AddRange(ListA_LeftWave);
        List_WaveLeft.AddRange (ListB_LeftWave);
        List_WaveLeft.AddRange (ListC_LeftWave);
        List_WaveLeft.AddRange (ListD_LeftWave);
        List_WaveLeft.AddRange (ListE_LeftWave);
        List_WaveLeft.AddRange (ListF_LeftWave);

		// WaveStartC always passes m_BasicWaitTime, so here only m_AlarmOff can suppress the
		// roster. The number shown is the wave index + 1 for the coming wave.
		if (time >= m_BasicWaitTime && !m_AlarmOff) {
			m_WaveAlarm_left.AlarmSet (m_WaveIndex + 1, EliteCheck(m_SheetNum,m_WaveIndex),List_WaveLeft);
		}
	}
	/// <summary>
	/// Mirrors WaveLeft for the right side, except that plague zombies use the A/B/C mean time
	/// instead of the countdown length.
	/// </summary>
	void WaveRight(float time,bool duplex){
		for (int i = 0; i < ListA_RightWave.Count; i++) {
			MakeEnemy (ListA_RightWave [i], true,m_WaveTime[0]);
		}
		for (int i = 0; i < ListB_RightWave.Count; i++) {
			MakeEnemy (ListB_RightWave [i], true,m_WaveTime[1]);
		}
		for (int i = 0; i < ListC_RightWave.Count; i++) {
			MakeEnemy (ListC_RightWave [i], true,m_WaveTime[2]);
		}
		for (int i = 0; i < ListD_RightWave.Count; i++) {
			MakeEnemy (ListD_RightWave [i], true,m_WaveTime[3]);
		}
		for (int i = 0; i < ListE_RightWave.Count; i++) {
			MakeEnemy (ListE_RightWave [i], true, m_WaveTime [4]);
		}
		for (int i = 0; i < ListF_RightWave.Count; i++) {
			MakeEnemy (ListF_RightWave [i], true, m_WaveTime [5]);
		}
		for (int i = 0; i < List_RightEventWave.Count; i++) {
			MakeEnemy (List_RightEventWave [i], true, m_WaveTime [6]);
		}

		List_WaveRight.Clear ();
		List_WaveRight.AddRange(ListA_RightWave);
        List_WaveRight.AddRange (ListB_RightWave);
        List_WaveRight.AddRange (ListC_RightWave);
        List_WaveRight.AddRange (ListD_RightWave);
        List_WaveRight.AddRange (ListE_RightWave);
        List_WaveRight.AddRange (ListF_RightWave);
		if (time >= m_BasicWaitTime && !m_AlarmOff) {
			m_WaveAlarm_right.AlarmSet (m_WaveIndex + 1, EliteCheck(m_SheetNum,m_WaveIndex),List_WaveRight);
		}
	}
	/// <summary>
	/// Keeps every direction in List_WaveDir and the latest one in m_CurWaveDir.
	/// </summary>
	void AlarmDirUpdate(WaveDir _dir){
		List_WaveDir.Add (_dir);
		m_CurWaveDir = _dir;
	}

	public void SetAlarmFree(){
        GameMgr.Instance._PoolMgr.TeamUnitFreeCheck();
	}
	/// <summary>
	/// True in cheat fight state, or when any recorded wave came from the right or from both sides.
	/// Returns false with no waves recorded.
	/// </summary>
	public bool RightAlarmCheck(){
        if (GameMgr.Instance._PoolMgr.m_CheatFightState)
            return true;
		for (int i = 0; i < List_WaveDir.Count; i++) {
			if (List_WaveDir [i] == WaveDir.Right || List_WaveDir [i] == WaveDir.AllDir) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// The left-side counterpart of RightAlarmCheck, with the same cheat override and the same full
	/// history scan.
	/// </summary>
	public bool LeftAlarmCheck(){
        if (GameMgr.Instance._PoolMgr.m_CheatFightState)
            return true;
        for (int i = 0; i < List_WaveDir.Count; i++) {
			if (List_WaveDir [i] == WaveDir.Left || List_WaveDir [i] == WaveDir.AllDir) {
				return true;
			}
		}
		return false;
	}
	public void EnemyAllStop()
    {
		// Emptying the ready list first means held units are never shown by a cycle still waiting
		// to release them.
		List_ReadyEnemy.Clear ();
		for (int i = 0; i < List_Enemy.Count; i++){
                List_Enemy[i].UnitStop();
        }
        for (int i = 0; i < List_Zombie.Count; i++)
        {
            List_Zombie[i].UnitStop();
        }
    }

	/// <summary>
	/// Spawn position per kind: x lies 9 units beyond the wall limit on the spawn side, y is a
	/// per-kind offset and z is a per-kind base minus 1 plus a tiny random amount, so overlapping
	/// sprites get distinct depths.
	/// </summary>
	public Vector3 GetReadyPos(UnitKind kind, bool right){
		float _randZ = -1f;

		// Example: with a right limit of 10, a right-side Enemy1 gets x 19, y −1.45 and z between
		// −1.10499 and −1.10401.
		if (kind == UnitKind.Enemy1) {
			float _randY = -1.45f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.105f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.105f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		}else if (kind == UnitKind.Enemy2) {
			float _randY = -1.7f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.101f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.101f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		}else if (kind == UnitKind.Enemy3) {
			float _randY = -1.65f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.102f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.102f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		}else if (kind == UnitKind.Enemy4) {
			float _randY = -1.64f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.102f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.102f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		}else if (kind == UnitKind.Enemy5) {
			float _randY = -1.64f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		}else if (kind == UnitKind.Enemy6) {
			float _randY = -3.15f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		}else if (kind == UnitKind.Enemy7) {
			float _randY = -1.65f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		}else if (kind == UnitKind.Enemy8) {
			float _randY = -1.69f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		}else if (kind == UnitKind.Enemy9) {
			float _randY = -2.25f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		}else if (kind == UnitKind.Hunter) {
			float _randY = -1.6f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.102f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.102f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		}else if (kind == UnitKind.BigRat) {
			float _randY = -1.7f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.101f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.101f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		}else if (kind == UnitKind.Spitter) {
			float _randY = -1.67f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.105f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.105f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		}else if (kind == UnitKind.Zombie) {
			float _randY = -1.55f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.105f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.105f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		}else if (kind == UnitKind.Noctune) {
			float _randY = -1.6f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.105f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.105f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		}else if (kind == UnitKind.DeathSpitter) {
			float _randY = -1.69f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.102f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.102f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		}else if (kind == UnitKind.WeaselKing) {
			float _randY = -1.78f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.101f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.101f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		}else if (kind == UnitKind.LizardAxe) {
			float _randY = -1.6f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		}else if (kind == UnitKind.LizardBow) {
			float _randY = -1.65f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		}else if (kind == UnitKind.WeaselShield) {
			float _randY = -1.69f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.101f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.101f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		}else if (kind == UnitKind.WeaselPriest) {
			float _randY = -1.65f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.101f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.101f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		}else if (kind == UnitKind.LizardMarine) {
			// Marines are the exception: they appear 2.5 units inside the wall with ±0.5 jitter
			// and 2.5 units lower than the others.
			float _randY = -1.55f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit -2.5f + Random.Range(-0.5f,0.5f), m_SpawnPoint.y + _randY - 2.5f, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit + 2.5f + Random.Range(-0.5f, 0.5f), m_SpawnPoint.y + _randY - 2.5f, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		} else if (kind == UnitKind.LizardGeneral) {
			float _randY = -1.25f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		} else if (kind == UnitKind.D_WeaselWarrior) {
			float _randY = -1.65f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.101f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.101f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		} else if (kind == UnitKind.D_WeaselWorker) {
			float _randY = -1.65f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.101f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.101f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		} else if (kind == UnitKind.D_WeaselSummoner) {
			float _randY = -1.65f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.101f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.101f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		}else if (kind == UnitKind.D_WeaselThief) {
			float _randY = -1.65f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.101f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.101f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		} else if (kind == UnitKind.D_WeaselMummy1) {
			float _randY = -1.65f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.101f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.101f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		} else if (kind == UnitKind.D_Pharaoh) {
			float _randY = -1.55f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.101f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.101f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		} else if (kind == UnitKind.D_LizardWarrior) {
			float _randY = -1.6f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		} else if (kind == UnitKind.D_LizardFireMan) {
			float _randY = -1.6f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		} else if (kind == UnitKind.D_LizardArcher) {
			float _randY = -1.65f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		} else if (kind == UnitKind.D_LizardTwinA) {
			float _randY = -1.35f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		} else if (kind == UnitKind.D_LizardTwinB) {
			float _randY = -1.3f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		} else if (kind == UnitKind.D_Spider) {
			float _randY = -1.23f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		} else if (kind == UnitKind.D_SpiderBaby) {
			float _randY = -1.6f;
			if (right) {
                return new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			} else {
                return new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit - 9f, m_SpawnPoint.y + _randY, -0.111f + Random.Range(0.00001f, 0.00099f) + _randZ);
			}
		}else{
			Log_Controller.Log ("GetReadyPos...No Kind");
			return Vector3.one;
		}
	}
	/// <summary>
	/// Copies attack, HP (also as max HP), gold and speed from the stat list. The index is
	/// zero-based and must be below 36; demo mode overrides only attack and HP.
	/// </summary>
	public void EnemyInfoSet(GameUnit _unit, int index){
		if(!m_DemoSet){
			_unit.m_Attack = List_EnemyInfo [index].Atk;
			_unit.m_HP =  List_EnemyInfo [index].HP;
			_unit.m_MaxHP =  List_EnemyInfo [index].HP;
			_unit.m_Cost =  List_EnemyInfo [index].Gold;
			_unit.m_MoveSpeed = List_EnemyInfo [index].MoveSpeed;
		}else{
			_unit.m_Attack = 99;
			_unit.m_MaxHP =  _unit.m_HP = 999;
			_unit.m_Cost =  List_EnemyInfo [index].Gold;
			_unit.m_MoveSpeed = List_EnemyInfo [index].MoveSpeed;
		}
	}

	/// <summary>
	/// Takes one unit of a table enemy id from its pool at the side's ready position and faces it
	/// toward the centre. It sets the unit's identity, wave and sheet, adds it to the current wave
	/// list and applies stats from row id − 1. The unit is then queued for release or, for a time
	/// of −99, shown at once. Ids with no branch (0, 29, 36 and above) do nothing and return null.
	/// </summary>
	public GameUnit MakeEnemy(int index,bool right,float time){
		GameObject _obj = null;
		GameUnit _unit;
		// −99 marks a cheat or demo spawn: the unit is shown straight away with time 0 instead of
		// waiting for the countdown.
		bool _check = time == -99 ? true : false;
		if (_check) {
			Log_Controller.Log ("Error : r_now : index - " + (UnitKind)index);
			time = 0;
		}
		if (index == 1) {
			_obj = Pool_Enemy1.GetNextObj (GetReadyPos (UnitKind.Enemy1, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Enemy1;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);
			// Enemy1 is the only kind here that stores the passed time on the unit.
			_unit.m_WaveTime = time;
			if (_check)
				_unit.ShowEvent (time);
			else
				List_ReadyEnemy.Add (_unit);
		}else if (index == 2) {
			_obj = Pool_Enemy2.GetNextObj (GetReadyPos (UnitKind.Enemy2, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Enemy2;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		}else if (index == 3) {
			_obj = Pool_Enemy3.GetNextObj (GetReadyPos (UnitKind.Enemy3, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Enemy3;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		}else if (index == 4) {
			_obj = Pool_Enemy4.GetNextObj (GetReadyPos (UnitKind.Enemy4, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Enemy4;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		}else if (index == 5) {
			_obj = Pool_Enemy5.GetNextObj (GetReadyPos (UnitKind.Enemy5, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Enemy5;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		}else if (index == 6) {
			_obj = Pool_Enemy6.GetNextObj (GetReadyPos (UnitKind.Enemy6, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Enemy6;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            // Only some kinds set m_Elite here; kinds without an assignment keep whatever value
            // the pooled unit already has.
            _unit.m_Elite = true;
			List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check)
				_unit.ShowEvent (time);
			else {
				List_ReadyEnemy.Add (_unit);
			}
		}else if (index == 7) {
			_obj = Pool_Enemy7.GetNextObj (GetReadyPos (UnitKind.Enemy7, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Enemy7;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            _unit.m_Elite = true;
			List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		}else if (index == 8) {
			_obj = Pool_Enemy8.GetNextObj (GetReadyPos (UnitKind.Enemy8, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Enemy8;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		}else if (index == 9) {
			_obj = Pool_Enemy9.GetNextObj (GetReadyPos (UnitKind.Enemy9, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Enemy9;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            _unit.m_Elite = true;
			List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		}else if (index == 12) {
			_obj = Pool_Hunter.GetNextObj (GetReadyPos (UnitKind.Hunter, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Hunter;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		}else if (index == 11) {
			_obj = Pool_BigRat.GetNextObj (GetReadyPos (UnitKind.BigRat, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.BigRat;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            _unit.m_Elite = true;
			List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		}else if (index == 10) {
			_obj = Pool_Spitter.GetNextObj (GetReadyPos (UnitKind.Spitter, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Spitter;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		}else if (index == 13) {
			// Zombies skip the ready queue and the wave list: they go to List_Zombie and are shown
			// at once with time − 0.1. Example: a left plague zombie with a 40-second countdown
			// gets ShowEvent(39.9); a cheat spawn gets −0.1.
			_obj = Pool_Zombie.GetNextObj (GetReadyPos (UnitKind.Zombie, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Zombie;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            List_Zombie.Add (_unit);
			EnemyInfoSet (_unit, index - 1);
			_unit.ShowEvent (time - 0.1f);
		}else if (index == 14) {
			_obj = Pool_Noctune.GetNextObj (GetReadyPos (UnitKind.Noctune, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Noctune;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            _unit.m_Elite = true;
			List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		} else if (index == 15) {
			_obj = Pool_DeathSpitter.GetNextObj (GetReadyPos (UnitKind.DeathSpitter, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.DeathSpitter;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            _unit.m_Elite = true;
			List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check)
				_unit.ShowEvent (time);
			else {
				List_ReadyEnemy.Add (_unit);
			}
		} else if (index == 16) {
			_obj = Pool_WeaselKing.GetNextObj (GetReadyPos (UnitKind.WeaselKing, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.WeaselKing;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            _unit.m_Elite = true;
			List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		} else if (index == 17) {
			_obj = Pool_LizardAxe.GetNextObj (GetReadyPos (UnitKind.LizardAxe, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.LizardAxe;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
			// LizardAxe, LizardBow and LizardMarine return here with the unit, so the deactivation
			// below does not run for them.
			return _unit;
		} else if (index == 18) {
			_obj = Pool_LizardBow.GetNextObj (GetReadyPos (UnitKind.LizardBow, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.LizardBow;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
			return _unit;
		} else if (index == 19) {
			_obj = Pool_WeaselShield.GetNextObj (GetReadyPos (UnitKind.WeaselShield, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.WeaselShield;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		} else if (index == 20) {
			_obj = Pool_WeaselPriest.GetNextObj (GetReadyPos (UnitKind.WeaselPriest, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.WeaselPriest;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            _unit.m_Elite = true;
			List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		} else if (index == 21) {
			_obj = Pool_LizardMarine.GetNextObj (GetReadyPos (UnitKind.LizardMarine, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.LizardMarine;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            _unit.m_Elite = false;
			List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
			return _unit;
		} else if (index == 22) {
			_obj = Pool_LizardGeneral.GetNextObj (GetReadyPos (UnitKind.LizardGeneral, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.LizardGeneral;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            _unit.m_Elite = true;
			List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		} else if (index == 23) {
			_obj = Pool_D_WeaselWarrior.GetNextObj (GetReadyPos (UnitKind.D_WeaselWarrior, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.D_WeaselWarrior;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            _unit.m_Elite = false;
			List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, 22);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		} else if (index == 24) {
			_obj = Pool_D_WeaselWorker.GetNextObj (GetReadyPos (UnitKind.D_WeaselWorker, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.D_WeaselWorker;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            _unit.m_Elite = false;
			List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, 23);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		}else if (index == 25) {
			_obj = Pool_D_WeaselSummoner.GetNextObj (GetReadyPos (UnitKind.D_WeaselSummoner, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.D_WeaselSummoner;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            _unit.m_Elite = false;
			List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, 24);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		}else if (index == 26) {
			_obj = Pool_D_WeaselThief.GetNextObj (GetReadyPos (UnitKind.D_WeaselThief, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.D_WeaselThief;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            _unit.m_Elite = true;
			List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, 25);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		}else if (index == 28) {
			// Mummy1 is always queued, even for a −99 cheat spawn.
			_obj = Pool_D_Mummy1.GetNextObj (GetReadyPos (UnitKind.D_WeaselMummy1, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.D_WeaselMummy1;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            _unit.m_Elite = false;
			List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, 27);
			List_ReadyEnemy.Add (_unit);
		}else if (index == 27) {
			_obj = Pool_D_Pharaoh.GetNextObj (GetReadyPos (UnitKind.D_Pharaoh, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.D_Pharaoh;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            _unit.m_Elite = true;
			List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, 26);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		}else if (index == 30) {
			_obj = Pool_D_LizardWarrior.GetNextObj (GetReadyPos (UnitKind.D_LizardWarrior, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.D_LizardWarrior;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		}else if (index == 31) {
			_obj = Pool_D_LizardFireMan.GetNextObj (GetReadyPos (UnitKind.D_LizardFireMan, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.D_LizardFireMan;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		}else if (index == 32) {
			_obj = Pool_D_LizardBow.GetNextObj (GetReadyPos (UnitKind.D_LizardArcher, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.D_LizardArcher;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		}else if (index == 33) {
			_obj = Pool_D_LizardTwinA.GetNextObj (GetReadyPos (UnitKind.D_LizardTwinA, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.D_LizardTwinA;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            _unit.m_Elite = true;
			List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		}else if (index == 34) {
			_obj = Pool_D_LizardTwinB.GetNextObj (GetReadyPos (UnitKind.D_LizardTwinB, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.D_LizardTwinB;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            _unit.m_Elite = true;
			List_WaveUnit.Add (_unit);
			EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		}else if (index == 35) {
			_obj = Pool_D_Spider.GetNextObj (GetReadyPos (UnitKind.D_Spider, right), false);
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.D_Spider;
            _unit.m_WaveNum = m_WaveIndex;
            _unit.m_SheetNum = m_SheetNum;
            _unit.m_Elite = true;
			List_WaveUnit.Add (_unit);
			// The spider gets a reference to the current wave list itself, not a copy, so units
			// added to this wave later are visible to it.
			Enemy_D_Spider _s = _unit.GetComponent<Enemy_D_Spider> ();
			_s.List_SpiderWave = List_WaveUnit;
            EnemyInfoSet (_unit, index - 1);

			if (_check) {
				_unit.ShowEvent (time);
			} else {
				List_ReadyEnemy.Add (_unit);
			}
		}
		// For every other branch the pooled object is switched off after setup; zombies are left
		// active.
		if (_obj != null && index != 13) {
				_obj.SetActive (false);
		}
		return null;
    }
    /// <summary>
    /// The side comes from the sign of x, and x gets 0 to 0.5 of jitter. y and z come from the
    /// zombie ready position, so z gets a fresh random part. The zombie is given row 12 stats and
    /// shown at once; its sheet number is not set.
    /// </summary>
    public void MakeZombie(Vector3 pos)
    {
        bool right = pos.x > 0 ? true : false;
        pos = new Vector3(pos.x + Random.Range(0f,0.5f),GetReadyPos(UnitKind.Zombie, right).y, GetReadyPos(UnitKind.Zombie, right).z);
        var _obj = Pool_Zombie.GetNextObj(pos);
        var _unit = _obj.GetComponent<GameUnit>();
        _unit.m_SpineAni.skeleton.FlipX = right ? true : false;
        _unit.m_UnitIndex = UnitIndex.Enemy;
        _unit.m_Index = UnitKind.Zombie;
        _unit.m_WaveNum = m_WaveIndex;
        List_Zombie.Add(_unit);
        EnemyInfoSet(_unit, 12);
        _unit.ShowEvent(0);
    }
    /// <summary>
    /// Puts a mummy 2 to 3 units outward from its maker, or 4 to 6 for a Pharaoh maker. Example: a
    /// maker at x 5 (right side) gives 7 to 8, or 9 to 11 for a Pharaoh. Only the two mummy kinds
    /// are handled.
    /// </summary>
    public void MakeMummy(UnitKind _index, GameUnit _maker)
    {
        m_MummyZpos += 0.001f;
        bool _right = (_maker.m_Tf.position.x > 0);
        float _between = 2;
        float _randX = _maker.m_Tf.position.x + ((_right) ? Random.Range(_between, _between+1f) : -Random.Range(_between, _between+1f));
        if (_maker.m_Index == UnitKind.D_Pharaoh)
            _randX += ((_right) ? Random.Range(_between, _between + 1f) : -Random.Range(_between, _between + 1f));
        if (_index == UnitKind.D_WeaselMummy1)
        {
            Coffin cofinController = GameMgr.Instance._PoolMgr.Pool_Coffin.GetNextObj().GetComponent<Coffin>();
            // The body sits 0.35 back toward the centre from the coffin x. Its y comes from the
            // summoner's ready height, and its z rises with every mummy.
            var _obj = Pool_D_Mummy1.GetNextObj(new Vector3(_randX + ((_right) ? -0.35f : 0.35f), GetReadyPos(UnitKind.D_WeaselSummoner, true).y, 0.1f + m_MummyZpos));
            var _unit = _obj.GetComponent<GameUnit>();
            _unit.m_SpineAni.skeleton.FlipX = _maker.m_Tf.position.x > 0f ? true : false;
            _unit.m_UnitIndex = UnitIndex.Enemy;
            _unit.m_Index = UnitKind.D_WeaselMummy1;
            _unit.m_WaveNum = _maker.m_WaveNum;
            _unit.m_SheetNum = m_SheetNum;
            _unit.m_Elite = false;
            // The mummy stays inactive in List_Enemy; the coffin gets its x, the unit and its
            // coffin type (0 here).
            _obj.SetActive(false);
            List_Enemy.Add(_unit);
            EnemyInfoSet(_unit, 27);
            cofinController.DoorActive(_randX, _unit, 0);
        }
        else if (_index == UnitKind.D_WeaselMummy2)
        {
            // Same as Mummy1, but with the second coffin pool, stat row 28 and coffin type 1.
            Coffin cofinController = GameMgr.Instance._PoolMgr.Pool_Coffin2.GetNextObj().GetComponent<Coffin>();
            var _obj = Pool_D_Mummy2.GetNextObj(new Vector3(_randX + ((_right) ? -0.35f : 0.35f), GetReadyPos(UnitKind.D_WeaselSummoner, true).y, 0.1f + m_MummyZpos));
            var _unit = _obj.GetComponent<GameUnit>();
            _unit.m_SpineAni.skeleton.FlipX = _maker.m_Tf.position.x > 0f ? true : false;
            _unit.m_UnitIndex = UnitIndex.Enemy;
            _unit.m_Index = UnitKind.D_WeaselMummy2;
            _unit.m_WaveNum = _maker.m_WaveNum;
            _unit.m_SheetNum = m_SheetNum;
            _unit.m_Elite = false;
            _obj.SetActive(false);
            List_Enemy.Add(_unit);
            EnemyInfoSet(_unit, 28);
            cofinController.DoorActive(_randX, _unit, 1);
        }
    }

    /// <summary>
    /// Spawns at a given x. Mummies take their wave number from m_Pharaoh, and spider babies take
    /// it from w_num. Only the spider baby is returned; mummy kinds and any other kind return null.
    /// </summary>
    public GameUnit MakeMummy(UnitKind _index, float pos_x, int w_num)
    {
        m_MummyZpos += 0.001f;
        bool _right = (pos_x > 0);
        if (_index == UnitKind.D_WeaselMummy1)
        {
            Coffin cofinController = GameMgr.Instance._PoolMgr.Pool_Coffin.GetNextObj().GetComponent<Coffin>();
            var _obj = Pool_D_Mummy1.GetNextObj(new Vector3(pos_x + ((_right) ? -0.35f : 0.35f), GetReadyPos(UnitKind.D_WeaselSummoner, true).y, 0.1f + m_MummyZpos));
            var _unit = _obj.GetComponent<GameUnit>();
            _unit.m_SpineAni.skeleton.FlipX = !_right ? false : true;
            _unit.m_UnitIndex = UnitIndex.Enemy;
            _unit.m_Index = UnitKind.D_WeaselMummy1;
            _unit.m_WaveNum = m_Pharaoh.m_WaveNum;
            _unit.m_SheetNum = m_SheetNum;
            _obj.SetActive(false);
            List_Enemy.Add(_unit);
            EnemyInfoSet(_unit, 27);
            cofinController.DoorActive(pos_x, _unit, 0);
        }
        else if (_index == UnitKind.D_WeaselMummy2)
        {
            Coffin cofinController = GameMgr.Instance._PoolMgr.Pool_Coffin2.GetNextObj().GetComponent<Coffin>();
            var _obj = Pool_D_Mummy2.GetNextObj(new Vector3(pos_x + ((_right) ? -0.35f : 0.35f), GetReadyPos(UnitKind.D_WeaselSummoner, true).y, 0.1f + m_MummyZpos));
            var _unit = _obj.GetComponent<GameUnit>();
            _unit.m_SpineAni.skeleton.FlipX = _right ? true : false;
            _unit.m_UnitIndex = UnitIndex.Enemy;
            _unit.m_Index = UnitKind.D_WeaselMummy2;
            _unit.m_WaveNum = m_Pharaoh.m_WaveNum;
            _unit.m_SheetNum = m_SheetNum;
            _obj.SetActive(false);
            List_Enemy.Add(_unit);
            EnemyInfoSet(_unit, 28);
            cofinController.DoorActive(pos_x, _unit, 1);
        }
         else if (_index == UnitKind.D_SpiderBaby)
        {
            // The spider baby is switched off, listed and then shown with ShowEvent(0), with no
            // coffin.
            var _obj = Pool_D_SpiderBaby.GetNextObj(new Vector3(pos_x + ((_right) ? -0.35f : 0.35f), GetReadyPos(UnitKind.D_SpiderBaby, true).y, 0.1f + m_MummyZpos));
            var _unit = _obj.GetComponent<GameUnit>();
            _unit.m_SpineAni.skeleton.FlipX = _right ? true : false;
            _unit.m_UnitIndex = UnitIndex.Enemy;
            _unit.m_Index = UnitKind.D_SpiderBaby;
            _unit.m_WaveNum = w_num;
            _unit.m_SheetNum = m_SheetNum;
            _obj.SetActive(false);
            List_Enemy.Add(_unit);
            EnemyInfoSet (_unit, 35);
            _unit.ShowEvent(0);
            return _unit;
        }
        return null;
    }
    /// <summary>
    /// Spawns a spider baby at a fixed height of 13 using the current mummy z without raising it,
    /// and shows it with ShowEvent(1).
    /// </summary>
    public GameUnit MakeSpiderBaby(float pos_x, bool right, int w_num)
    {
        var _obj = Pool_D_SpiderBaby.GetNextObj(new Vector3(pos_x , 13f, 0.1f + m_MummyZpos));
        var _unit = _obj.GetComponent<GameUnit>();
        _unit.m_SpineAni.skeleton.FlipX = right ? true : false;
        _unit.m_UnitIndex = UnitIndex.Enemy;
        _unit.m_Index = UnitKind.D_SpiderBaby;
        _unit.m_WaveNum = w_num;
        _unit.m_SheetNum = m_SheetNum;
        _obj.SetActive(false);
        List_Enemy.Add(_unit);
        EnemyInfoSet(_unit, 35);
        _unit.ShowEvent(1);
        return _unit;
    }
    public void MakeEnemyBtn(int index){
		// Button numbers are zero-based, so button 0 spawns id 1. The side comes from the cheat
		// box and −99 shows the unit at once.
		MakeEnemy (index + 1, GameMgr.Instance._EventMgr.m_CheatBox.m_WaveRight,-99);
	}
	/// <summary>
	/// Places a unit for a scripted scene, mostly at x ±8 with a fixed z. Every kind except Enemy8
	/// is marked Death, and each result is added to List_Event. Kinds 4, 5, 17, 18, 23, 24, 30, 31
	/// and 32 get the opposite facing from the others.
	/// </summary>
	public GameUnit MakeEvntEnemy(int index,bool right){
		GameObject _obj;
		GameUnit _unit;
		float _rightPos = 8;
		float _leftPos = -8;
		if (index == 1) {
			// Only y is taken from the ready position; its random z is not used.
			float _randY = GetReadyPos(UnitKind.Enemy1, true).y;
			if (right) {
				_obj = Pool_Enemy1.GetNextObj (new Vector3(_rightPos,m_SpawnPoint.y + _randY,-0.105f));
			} else {
				_obj = Pool_Enemy1.GetNextObj (new Vector3(_leftPos,m_SpawnPoint.y + _randY,-0.105f));
			}
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Enemy1;
			_unit.m_State = UnitState.Death;
		}else if (index == 2) {
			float _randY = GetReadyPos(UnitKind.Enemy2, true).y;
			if (right) {
				_obj = Pool_Enemy2.GetNextObj (new Vector3(_rightPos,m_SpawnPoint.y + _randY,-0.101f));
			} else {
				_obj = Pool_Enemy2.GetNextObj (new Vector3(_leftPos,m_SpawnPoint.y + _randY,-0.101f));
			}
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Enemy2;
			_unit.m_State = UnitState.Death;
		} else if (index == 3) {
			float _randY = GetReadyPos(UnitKind.Enemy3, true).y;
			if (right) {
				_obj = Pool_Enemy3.GetNextObj (new Vector3(_rightPos,m_SpawnPoint.y + _randY,-0.102f));
			} else {
				_obj = Pool_Enemy3.GetNextObj (new Vector3(_leftPos,m_SpawnPoint.y + _randY,-0.102f));
			}
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Enemy3;
			_unit.m_State = UnitState.Death;
		} else if (index == 4) {
			float _randY = GetReadyPos(UnitKind.Enemy4, true).y;
			if (right) {
				_obj = Pool_Enemy4.GetNextObj (new Vector3(_rightPos,m_SpawnPoint.y + _randY,-0.101f));
			} else {
				_obj = Pool_Enemy4.GetNextObj (new Vector3(_leftPos,m_SpawnPoint.y + _randY,-0.101f));
			}
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? false : true;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Enemy4;
			_unit.m_State = UnitState.Death;
		} else if (index == 5) {
			float _randY = GetReadyPos(UnitKind.Enemy5, true).y;
			if (right) {
				_obj = Pool_Enemy5.GetNextObj (new Vector3(_rightPos,m_SpawnPoint.y + _randY,-0.101f));
			} else {
				_obj = Pool_Enemy5.GetNextObj (new Vector3(_leftPos,m_SpawnPoint.y + _randY,-0.101f));
			}
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? false : true;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Enemy5;
			_unit.m_State = UnitState.Death;
		} else if (index == 6) {
			float _randY = GetReadyPos(UnitKind.Enemy6, true).y;
			if (right) {
                // Kinds 6, 7 and 9 start 9 units beyond the wall limit, like wave spawns, instead
                // of at ±8.
                _obj = Pool_Enemy6.GetNextObj(new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.121f));
            } else {
                _obj = Pool_Enemy6.GetNextObj (new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit-9f,m_SpawnPoint.y + _randY,-0.121f));
			}
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Enemy6;
			_unit.m_State = UnitState.Death;
		} else if (index == 7) {
			float _randY = GetReadyPos(UnitKind.Enemy7, true).y;
			if (right) {
                _obj = Pool_Enemy7.GetNextObj(new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.101f));
            } else {
                _obj = Pool_Enemy7.GetNextObj (new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit-9f,m_SpawnPoint.y + _randY,-0.101f));
			}
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Enemy7;
			_unit.m_State = UnitState.Death;
		} else if (index == 8) {
			// Enemy8 uses the full ready position, is not marked Death and records the current
			// wave index.
			_obj = Pool_Enemy8.GetNextObj (GetReadyPos (UnitKind.Enemy8, right));
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Enemy8;
			_unit.m_WaveNum = m_WaveIndex;
		} else if (index == 9) {
			float _randY = GetReadyPos(UnitKind.Enemy9, true).y;
			if (right) {
                _obj = Pool_Enemy9.GetNextObj(new Vector3(GameMgr.Instance._WallMgr.m_RightLimit + 9f, m_SpawnPoint.y + _randY, -0.101f));
            } else {
                _obj = Pool_Enemy9.GetNextObj (new Vector3(GameMgr.Instance._WallMgr.m_LeftLimit-9f,m_SpawnPoint.y + _randY,-0.101f));
			}
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Enemy9;
			_unit.m_State = UnitState.Death;
		} else if (index == 12) {
			float _randY = GetReadyPos(UnitKind.Hunter, true).y;
			if (right) {
				_obj = Pool_Hunter.GetNextObj (new Vector3(_rightPos,m_SpawnPoint.y + _randY,-0.101f));
			} else {
				_obj = Pool_Hunter.GetNextObj (new Vector3(_leftPos,m_SpawnPoint.y + _randY,-0.101f));
			}
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Hunter;
			_unit.m_State = UnitState.Death;
		} else if (index == 11) {
			// BigRat uses the full ready position, including its random z.
			_obj = Pool_BigRat.GetNextObj (GetReadyPos (UnitKind.BigRat, right));
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.BigRat;
			_unit.m_State = UnitState.Death;
		} else if (index == 10) {
			float _randY = GetReadyPos(UnitKind.Spitter, true).y;
			if (right) {
				_obj = Pool_Spitter.GetNextObj (new Vector3(_rightPos,m_SpawnPoint.y + _randY,-0.105f));
			} else {
				_obj = Pool_Spitter.GetNextObj (new Vector3(_leftPos,m_SpawnPoint.y + _randY,-0.105f));
			}
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Spitter;
			_unit.m_State = UnitState.Death;
		} else if (index == 13) {
			float _randY = GetReadyPos(UnitKind.Zombie, true).y;
			if (right) {
				_obj = Pool_Zombie.GetNextObj (new Vector3(_rightPos,m_SpawnPoint.y + _randY,-0.105f));
			} else {
				_obj = Pool_Zombie.GetNextObj (new Vector3(_leftPos,m_SpawnPoint.y + _randY,-0.105f));
			}
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? true : false;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.Zombie;
			_unit.m_State = UnitState.Death;
		} else if (index == 17) {
			float _randY = GetReadyPos(UnitKind.LizardAxe, true).y;
			if (right) {
				_obj = Pool_LizardAxe.GetNextObj (new Vector3(_rightPos,m_SpawnPoint.y + _randY,-0.105f));
			} else {
				_obj = Pool_LizardAxe.GetNextObj (new Vector3(_leftPos,m_SpawnPoint.y + _randY,-0.105f));
			}
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? false : true;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.LizardAxe;
			_unit.m_State = UnitState.Death;
		} else if (index == 18) {
			float _randY = GetReadyPos(UnitKind.LizardBow, true).y;
			if (right) {
				_obj = Pool_LizardBow.GetNextObj (new Vector3(_rightPos,m_SpawnPoint.y + _randY,-0.105f));
			} else {
				_obj = Pool_LizardBow.GetNextObj (new Vector3(_leftPos,m_SpawnPoint.y + _randY,-0.105f));
			}
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? false : true;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.LizardBow;
			_unit.m_State = UnitState.Death;
		} else if (index == 23) {
			float _randY = GetReadyPos(UnitKind.D_WeaselWarrior, true).y;
			if (right) {
				_obj = Pool_D_WeaselWarrior.GetNextObj (new Vector3(_rightPos,m_SpawnPoint.y + _randY,-0.101f));
			} else {
				_obj = Pool_D_WeaselWarrior.GetNextObj (new Vector3(_leftPos,m_SpawnPoint.y + _randY,-0.101f));
			}
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? false : true;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.D_WeaselWarrior;
			_unit.m_State = UnitState.Death;
		} else if (index == 24) {
			float _randY = GetReadyPos(UnitKind.D_WeaselWorker, true).y;
			if (right) {
				_obj = Pool_D_WeaselWorker.GetNextObj (new Vector3(_rightPos,m_SpawnPoint.y + _randY,-0.101f));
			} else {
				_obj = Pool_D_WeaselWorker.GetNextObj (new Vector3(_leftPos,m_SpawnPoint.y + _randY,-0.101f));
			}
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? false : true;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.D_WeaselWorker;
			_unit.m_State = UnitState.Death;
		}  else if (index == 30) {
			float _randY = GetReadyPos(UnitKind.D_LizardWarrior, true).y;
			if (right) {
				_obj = Pool_D_LizardWarrior.GetNextObj (new Vector3(_rightPos,m_SpawnPoint.y + _randY,-0.101f));
			} else {
				_obj = Pool_D_LizardWarrior.GetNextObj (new Vector3(_leftPos,m_SpawnPoint.y + _randY,-0.101f));
			}
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? false : true;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.D_LizardWarrior;
			_unit.m_State = UnitState.Death;
		} else if (index == 31) {
			float _randY = GetReadyPos(UnitKind.D_LizardFireMan, true).y;
			if (right) {
				_obj = Pool_D_LizardFireMan.GetNextObj (new Vector3(_rightPos,m_SpawnPoint.y + _randY,-0.101f));
			} else {
				_obj = Pool_D_LizardFireMan.GetNextObj (new Vector3(_leftPos,m_SpawnPoint.y + _randY,-0.101f));
			}
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? false : true;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.D_LizardFireMan;
			_unit.m_State = UnitState.Death;
		} else if (index == 32) {
			float _randY = GetReadyPos(UnitKind.D_LizardArcher, true).y;
			if (right) {
				_obj = Pool_D_LizardBow.GetNextObj (new Vector3(_rightPos,m_SpawnPoint.y + _randY,-0.101f));
			} else {
				_obj = Pool_D_LizardBow.GetNextObj (new Vector3(_leftPos,m_SpawnPoint.y + _randY,-0.101f));
			}
			_unit = _obj.GetComponent<GameUnit> ();
			_unit.m_SpineAni.skeleton.FlipX = right ? false : true;
			_unit.m_UnitIndex = UnitIndex.Enemy;
			_unit.m_Index = UnitKind.D_LizardArcher;
			_unit.m_State = UnitState.Death;
		} else {
			// An unknown id is logged and a bare GameUnit instance is created and still added to
			// List_Event.
			Log_Controller.Log ("MakeEvntEnemy - 해당 index 유닛이 없습니다 - index:" + index);
			_unit = new GameUnit ();
		}
		List_Event.Add (_unit);
		return _unit;
	}
	public void GameOverSet(){
		// Saves the index reached; this is the count of waves started, since ShowWaveEffect raises
		// it at each release.
		SaveData.Instance.m_SaveData.ClearWaveNum = m_WaveIndex;
		if (Timing.IsRunning (Cor_Defector)) {
			Timing.KillCoroutines (Cor_Defector);
		}
		Timing.KillCoroutines (Cor_Demo);
		Timing.KillCoroutines (Cor_Wave);
		Timing.KillCoroutines (CorAlarmLeft);
		Timing.KillCoroutines (CorAlarmRight);
		// Stops all listed enemies and zombies and drops any units still in the ready queue.
		EnemyAllStop ();
		m_WaveAlarm_left.GameOverSet ();
		m_WaveAlarm_right.GameOverSet ();
	}
	public void DemoWave(){
		Cor_Demo = Timing.RunCoroutine (DemoWaveC ());
	}
	/// <summary>
	/// Ten rounds, 10 seconds apart. Each round shows at once 4 pairs of id 19, 2 pairs of id 4 and
	/// 2 pairs of id 5, one unit of each pair per side: 16 units per round, 160 in all, with demo
	/// stats.
	/// </summary>
	IEnumerator<float> DemoWaveC(){
        GameMgr.Instance._PoolMgr.CheatUnitFightState();
		m_DemoSet = true;
		for (int i = 0; i < 10; i++) {
			for (int j = 0; j < 4; j++) {
				MakeEnemy (19, true,-99);
				MakeEnemy (19, false,-99);
			}
			for (int j = 0; j < 2; j++) {
				MakeEnemy (4, true,-99);
				MakeEnemy (4, false,-99);
			}
			for (int j = 0; j < 2; j++) {
				MakeEnemy (5, true,-99);
				MakeEnemy (5, false,-99);
			}
			yield return Timing.WaitForSeconds (10f);
		}
	}
	/// <summary>
	/// Kills the demo, wave and alarm handles so that MEC coroutines stop with this object.
	/// </summary>
	void OnDestroy(){
		Timing.KillCoroutines (Cor_Demo);
		Timing.KillCoroutines (Cor_Wave);
		Timing.KillCoroutines (CorAlarmLeft);
		Timing.KillCoroutines (CorAlarmRight);
	}
}
