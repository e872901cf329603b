/*
 * Holds the scene's object pools for unit cards, effects, projectiles and world objects, and
 * spawns pooled objects from them: citizens on a timer, event and recon NPCs, butterflies, and
 * team units chosen by card index and placed beside a wall. Awake registers this instance with
 * GameMgr and starts a background loop that keeps adding citizens while population room remains.
 * Spawned team units and citizens are kept in lists that later methods sweep to order moves,
 * flight, HP-bar visibility and game-over stops. Side is judged only by the sign of world x:
 * positive means right, negative means left, and exactly zero belongs to neither.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

/// <summary>
/// Scene component reached through GameMgr.Instance._PoolMgr; each public MemoryPool is assigned in
/// the Inspector, and callers take objects from a pool with GetNextObj, optionally passing a spawn
/// position.
/// </summary>
public class PoolMgr : MonoBehaviour
{
    #region CardPool
    /// <summary>
    /// Pools for player unit types; MakeUnit picks one of these by the card's m_Info.Index.
    /// </summary>
    [SerializeField] public MemoryPool Pool_SwordMouse;
    [SerializeField] public MemoryPool Pool_WatchMouse;
    [SerializeField] public MemoryPool Pool_ArmorMouse;
    [SerializeField] public MemoryPool Pool_FlagMouse;
    [SerializeField] public MemoryPool Pool_GunMouse;
    [SerializeField] public MemoryPool Pool_AxeMouse;
    [SerializeField] public MemoryPool Pool_MedicMouse;


    /// <summary>
    /// Further unit pools, also selected by card index in MakeUnit (Militia 108, Pikerat 126,
    /// Knight 136 to 138, BowM 142, ShieldM 143, CrossBowM 161, StoneM 162, PugreeM 163).
    /// </summary>
    [SerializeField] public MemoryPool Pool_Militia;
    [SerializeField] public MemoryPool Pool_Pikerat;
    [SerializeField] public MemoryPool Pool_Knight;
    [SerializeField] public MemoryPool Pool_BowM;
    [SerializeField] public MemoryPool Pool_ShieldM;
    [SerializeField] public MemoryPool Pool_CrossBowM;
    [SerializeField] public MemoryPool Pool_PugreeM;
    [SerializeField] public MemoryPool Pool_StoneM;

    /// <summary>
    /// Pool_Duck supplies the unit for card index 144.
    /// </summary>
    [SerializeField] public MemoryPool Pool_Duck;
    [SerializeField] public MemoryPool Pool_Bomb;
    [SerializeField] public MemoryPool Pool_Ignition;
    [SerializeField] public MemoryPool Pool_Electric;
    [SerializeField] public MemoryPool Pool_DropStone;
    [SerializeField] public MemoryPool Pool_ThrowCardEffect;
    [SerializeField] public MemoryPool Pool_CL_Effect;

    [SerializeField] public MemoryPool Pool_Spear;
    [SerializeField] public MemoryPool Pool_WeaselSpear;
    [SerializeField] public MemoryPool Pool_LizardArrow;
    [SerializeField] public MemoryPool Pool_BowArrow;
    [SerializeField] public MemoryPool Pool_Balt;
    [SerializeField] public MemoryPool Pool_SpitterBall;
    [SerializeField] public MemoryPool Pool_Stone;
    #endregion
    /// <summary>
    /// Source pool for MakeCitizen, which places each citizen on the ground line at y -1.44.
    /// </summary>
    [SerializeField] public MemoryPool Pool_Citizen;

    /// <summary>
    /// Every unit spawned by MakeUnit is appended here with m_UnitIndex set to Team; the side
    /// sweeps below read each entry's x position from this list.
    /// </summary>
    [HideInInspector] public List<GameUnit> List_OurUnit = new List<GameUnit>();

    #region WorldPool

    [SerializeField] public MemoryPool Pool_NPC;
    [SerializeField] public MemoryPool Pool_Mineral;
    [SerializeField] public MemoryPool Pool_Pill;
    [SerializeField] public MemoryPool Pool_Butterfly;
    [SerializeField] public MemoryPool Pool_Docchi;


    [SerializeField] public MemoryPool Pool_Vine;
    [SerializeField] public MemoryPool Pool_Egg;
    [SerializeField] public MemoryPool Pool_Coffin;
    [SerializeField] public MemoryPool Pool_Coffin2;
    [SerializeField] public MemoryPool Pool_Grenade;
    [SerializeField] public MemoryPool Pool_SpiderEgg;

    [SerializeField] public MemoryPool Pool_ToolTip;
    [SerializeField] public MemoryPool Pool_TreasureShip;
    #endregion


    /// <summary>
    /// Filled by MakeCitizen; its count caps the spawn loop at 40 and, added to the current
    /// population, must stay below the maximum population.
    /// </summary>
    [HideInInspector] public List<Citizen> List_Citizen = new List<Citizen>();

    [HideInInspector] public List<EventNPC> List_NPC = new List<EventNPC>();
    [HideInInspector] public List<Butterfly> List_Butterfly = new List<Butterfly>();
    [HideInInspector] public List<Docchi> List_Docchi = new List<Docchi>();
    /// <summary>
    /// While true, the citizen spawn loop creates nothing; RunCitizen and AllRunCitizen set it.
    /// </summary>
    [HideInInspector] public bool m_CitizenRun;

    /// <summary>
    /// Set by CheatUnitFightState when every team unit is sent into back-move at once.
    /// </summary>
    [HideInInspector] public bool m_CheatFightState;
    bool m_TutorialEvent;

    /// <summary>
    /// Kept so GameOverSet can stop the citizen spawn loop started in Awake.
    /// </summary>
    CoroutineHandle _corMakeCitizen;
    private void Awake()
    {
        // Other code reaches this manager through GameMgr.Instance._PoolMgr, so the reference is
        // stored before the spawn loop starts.
        GameMgr.Instance._PoolMgr = this;

        _corMakeCitizen = Timing.RunCoroutine(MakeCitizenC());
    }
    /// <summary>
    /// Runs on MEC's Timing scheduler: waits 8 seconds, then checks once per pass whether to add a
    /// citizen. A pass that spawns waits a random 0.5 to 1 second plus the fixed 1 second, so
    /// spawns come 1.5 to 2 seconds apart; a pass that does not spawn waits 1 second.
    /// </summary>
    IEnumerator<float> MakeCitizenC()
    {
        yield return Timing.WaitForSeconds(8f);
        while (true)
        {
            // Game over ends the loop for good; nothing in this class restarts it.
            if (GameMgr.Instance._EventMgr.m_GameOver)
                yield break;

            // Example: 4 citizens, current population 10, maximum 15 gives 14 < 15, so one more
            // spawns; at 5 citizens the sum reaches 15 and spawning pauses. The 40 cap applies
            // even when population room is larger.
            if (List_Citizen.Count + GameMgr.Instance._PopUI.m_CurPopNum < GameMgr.Instance._PopUI.m_MaxPopNum && !m_CitizenRun && List_Citizen.Count < 40)
            {
                MakeCitizen();
                yield return Timing.WaitForSeconds(UnityEngine.Random.Range(0.5f, 1f));
            }
            yield return Timing.WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Spawns one citizen at a random x inside the wall limits, starts its event 0 and records it
    /// in List_Citizen.
    /// </summary>
    public void MakeCitizen()
    {
        // The x range is inset 5 units from each limit; with limits -30 and 30 a citizen appears
        // somewhere between -25 and 25. z -0.2 sets its draw depth.
        Vector3 MakePos = new Vector3(Random.Range(GameMgr.Instance._WallMgr.m_LeftLimit + 5f, GameMgr.Instance._WallMgr.m_RightLimit - 5f), -1.44f, -0.2f);
        GameObject obj = Pool_Citizen.GetNextObj(MakePos);

        Citizen citizen_temp = obj.GetComponent<Citizen>();
        citizen_temp.ShowEvent(0);
        List_Citizen.Add(citizen_temp);
    }

    /// <summary>
    /// The Butterfly component sits on the pooled object's first child, not on the root; no
    /// position is passed, so the pool's own placement is used.
    /// </summary>
    public void MakeButterfly()
    {
        Butterfly butterfly_temp = Pool_Butterfly.GetNextObj().transform.GetChild(0).GetComponent<Butterfly>();
        butterfly_temp.ButterflySet();
        List_Butterfly.Add(butterfly_temp);
    }

    /// <summary>
    /// Places the NPC at x 0 on the ground line and starts the given event; it is not added to
    /// List_NPC here.
    /// </summary>
    public void MakeNPC(int eventIndex)
    {
        GameObject obj = Pool_NPC.GetNextObj(new Vector3(0, -1.44f, 0));
        EventNPC eventNpc_Temp = obj.GetComponent<EventNPC>();


        eventNpc_Temp.ShowEvent(eventIndex);
    }
    /// <summary>
    /// Spawns a recon NPC just outside the outermost wall on a randomly chosen side, faces it by
    /// side and starts the recon event with the given index.
    /// </summary>
    public void MakeReconNPC(int eventIndex)
    {
        // Even chance of right or left.
        bool right = Random.Range(0, 2) == 0 ? true : false;
        Vector3 temp_V = new Vector3();
        // Keeps the wall with the largest x when going right, the smallest when going left; the
        // first wall seeds the search, and with no walls temp_V stays at the origin.
        for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; i++)
        {
            if (i == 0)
            {
                temp_V = GameMgr.Instance._BuildingMgr.List_Wall[i].transform.position;
            }
            else if (right ? temp_V.x < GameMgr.Instance._BuildingMgr.List_Wall[i].transform.position.x : temp_V.x > GameMgr.Instance._BuildingMgr.List_Wall[i].transform.position.x)
            {
                temp_V = GameMgr.Instance._BuildingMgr.List_Wall[i].transform.position;
            }
        }
        if (right)
        {
            // An outermost wall at x <= 0 means no wall stands on the right, so a fixed base of
            // 8.8 is used; the left branch mirrors this with -8.8.
            if (temp_V.x <= 0)
            {
                temp_V.x = 8.8f;
            }
            // The limit is added on top of the wall's x: a wall at 10 with m_RightLimit 20 gives
            // 10 + 20 + 3.5 = 33.5.
            temp_V.x += GameMgr.Instance._WallMgr.m_RightLimit + 3.5f;
        }
        else
        {
            if (temp_V.x >= 0)
            {
                temp_V.x = -8.8f;
            }
            temp_V.x += GameMgr.Instance._WallMgr.m_LeftLimit - 3.5f;
        }
        GameObject obj = Pool_NPC.GetNextObj(new Vector3(temp_V.x, -1.44f, 0));
        EventNPC eventNpc_Temp = obj.GetComponent<EventNPC>();
        // The sprite is mirrored only when spawning on the right.
        eventNpc_Temp.m_SpineAni.skeleton.FlipX = right ? true : false;
        eventNpc_Temp.ShowRecon(eventIndex);

    }


    /// <summary>
    /// Makes citizens flee. minx and maxx both 0 means everyone runs; otherwise, when walls stand
    /// on both sides, only citizens outside the x range [minx, maxx] run.
    /// </summary>
    public void RunCitizen(float minx, float maxx)
    {
        bool right = false;
        bool left = false;

        // Records whether any wall lies right of x 0 and any left of it; a wall at exactly 0
        // counts for neither.
        for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; i++)
        {
            if (GameMgr.Instance._BuildingMgr.List_Wall[i].m_Tf.position.x > 0)
            {
                right = true;
            }
            if (GameMgr.Instance._BuildingMgr.List_Wall[i].m_Tf.position.x < 0)
            {
                left = true;
            }
        }
        // The 0,0 case runs every citizen and also raises m_CitizenRun, pausing the spawn loop.
        if (minx == 0 && maxx == 0)
        {
            for (int i = 0; i < List_Citizen.Count; i++)
            {
                List_Citizen[i].CitizenRun();
            }
            GameMgr.Instance._PoolMgr.m_CitizenRun = true;
            return;
        }
        // Without walls on both sides every citizen runs, and m_CitizenRun is left as it was.
        if (!right||!left)
        {
            for (int i = 0; i < List_Citizen.Count; i++)
            {
                List_Citizen[i].CitizenRun();
            }
            return;
        }

        // A citizen runs if either its current x or its saved x (Pos_Save) falls outside the
        // range, so one standing inside but with a saved spot outside still runs; any such run
        // sets m_CitizenRun.
        for (int i = 0; i < List_Citizen.Count; i++)
        {
            if (List_Citizen[i].m_Tf.position.x < minx || List_Citizen[i].m_Tf.position.x > maxx)
            {
                List_Citizen[i].CitizenRun();
                GameMgr.Instance._PoolMgr.m_CitizenRun = true;
            }
            else if(List_Citizen[i].Pos_Save.x<minx|| List_Citizen[i].Pos_Save.x > maxx)
            {
                List_Citizen[i].CitizenRun();
                GameMgr.Instance._PoolMgr.m_CitizenRun = true;
            }
        }
    }

    /// <summary>
    /// Sends every citizen running with its 2D box collider switched off, pauses spawning, and
    /// plays the city hall door animation.
    /// </summary>
    public void AllRunCitizen()
    {
        GameMgr.Instance._PoolMgr.m_CitizenRun = true;
        if (List_Citizen.Count != 0)
        {
            for (int i = 0; i < List_Citizen.Count; i++)
            {
                List_Citizen[i].m_Box2d.enabled = false;
                List_Citizen[i].CitizenRun();
            }
            // The door animation plays only when at least one citizen existed to run.
            GameMgr.Instance._BuildingMgr.m_CityHall.m_Animator.Play("CityHallDoorOpen");
        }
    }
    //카드별로 유닛 생성
    public void MakeUnit(Card _card, Wall _wall)
    {
        // Spawns the team unit that matches the card's index beside the given wall. Each branch
        // sets a base point from the wall's x and the y of its RightTile or LeftTile, then spawns
        // from that unit's pool with random x jitter and a per-unit y offset, registers the unit
        // as Team, applies the card and hands it to the wall's UI.
        GameObject temp_obj;
        GameUnit temp_GameUnit;
        Vector3 temp_V;
        // Spreads units that spawn at the same wall by up to 0.2 units either way in x.
        float rndX = UnityEngine.Random.Range(-0.2f, 0.2f);
        // An index that matches no branch spawns nothing, but the wall's card is still cleared and
        // a citizen is still used after the chain.
        int num = _card.m_Info.Index;
        #region 땅벌 유닛 생산
        if (num.Equals(2))
        {
            // For this unit a RightWall places it at wall x - 1 and a LeftWall at x + 1, the
            // opposite sign from most branches; BowM (142) and StoneM (162) follow this same
            // pattern.
            if (_wall.m_WallType.Equals(WallType.RightWall))
            {
                temp_V = new Vector3(_wall.m_Tf.position.x - 1f, _wall.RightTile.m_Tf.position.y, -0.301f);
            }
            else
            {
                temp_V = new Vector3(_wall.m_Tf.position.x + 1f, _wall.LeftTile.m_Tf.position.y, -0.301f);
            }
            // Example: tile y 0 gives a unit y of 0 - 0.55 + 1.67 = 1.12; z -0.301 sets draw
            // depth.
            temp_obj = Pool_WatchMouse.GetNextObj(new Vector3(temp_V.x + rndX, temp_V.y - 0.55f + 1.67f, temp_V.z));//유닛.y는 생성위치.y-0.55f+1.67f
            temp_GameUnit = temp_obj.GetComponent<GameUnit>();
            // Units with a base x > 0 keep FlipX false and those at x <= 0 are mirrored.
            temp_GameUnit.m_SpineAni.skeleton.FlipX = temp_V.x > 0 ? false : true;
            // Order within every branch: track in List_OurUnit, mark as Team, apply card data,
            // start event 0, then hand to the wall UI via AddUpdate.
            List_OurUnit.Add(temp_GameUnit);
            temp_GameUnit.m_UnitIndex = UnitIndex.Team;
            temp_GameUnit.CardInfoSet(_card);
            temp_GameUnit.ShowEvent(0);
            _wall.m_WallUI.AddUpdate(temp_GameUnit);
        }
        #endregion
        #region 붉은쥐 검사 유닛 생산
        else if (num.Equals(12))
        {
            if (_wall.m_WallType.Equals(WallType.RightWall))
            {
                temp_V = new Vector3(_wall.m_Tf.position.x + 1.4f, _wall.RightTile.m_Tf.position.y, -0.302f);
            }
            else
            {
                temp_V = new Vector3(_wall.m_Tf.position.x - 1.4f, _wall.LeftTile.m_Tf.position.y, -0.302f);
            }
            temp_obj = Pool_SwordMouse.GetNextObj(new Vector3(temp_V.x + rndX, temp_V.y - 0.55f + 1.67f, temp_V.z));//유닛.y는 생성위치.y-0.55f+1.67f
            temp_GameUnit = temp_obj.GetComponent<GameUnit>();
            temp_GameUnit.m_SpineAni.skeleton.FlipX = temp_V.x > 0 ? false : true;
            List_OurUnit.Add(temp_GameUnit);
            temp_GameUnit.m_UnitIndex = UnitIndex.Team;
            temp_GameUnit.CardInfoSet(_card);
            temp_GameUnit.ShowEvent(0);
            _wall.m_WallUI.AddUpdate(temp_GameUnit);
        }
        #endregion
        #region 붉은쥐 창병 유닛 생산
        else if (num.Equals(15))
        {
            if (_wall.m_WallType.Equals(WallType.RightWall))
            {
                temp_V = new Vector3(_wall.m_Tf.position.x + 1.45f, _wall.RightTile.m_Tf.position.y, -0.301f);
            }
            else
            {
                temp_V = new Vector3(_wall.m_Tf.position.x - 1.45f, _wall.LeftTile.m_Tf.position.y, -0.301f);
            }
            // Armor unit uses a -0.8 y step, 0.25 lower than the common -0.55.
            temp_obj = Pool_ArmorMouse.GetNextObj(new Vector3(temp_V.x + rndX, temp_V.y - 0.8f + 1.67f, temp_V.z));
            temp_GameUnit = temp_obj.GetComponent<GameUnit>();
            // Here the FlipX mapping is reversed: x > 0 gives true. The medic branch below does
            // the same.
            temp_GameUnit.m_SpineAni.skeleton.FlipX = temp_V.x > 0 ? true : false;
            List_OurUnit.Add(temp_GameUnit);
            temp_GameUnit.m_UnitIndex = UnitIndex.Team;
            temp_GameUnit.CardInfoSet(_card);
            temp_GameUnit.ShowEvent(0);
            _wall.m_WallUI.AddUpdate(temp_GameUnit);
        }
        #endregion
        #region 붉은쥐 치료사 유닛 생성
        else if (num.Equals(16))
        {
            if (_wall.m_WallType.Equals(WallType.RightWall))
            {
                temp_V = new Vector3(_wall.m_Tf.position.x + 1f, _wall.RightTile.m_Tf.position.y, -0.301f);
            }
            else
            {
                temp_V = new Vector3(_wall.m_Tf.position.x - 1f, _wall.LeftTile.m_Tf.position.y, -0.301f);
            }
            // Medic uses -0.8 + 1.69, so its net lift is 0.89 rather than 0.87.
            temp_obj = Pool_MedicMouse.GetNextObj(new Vector3(temp_V.x + rndX, temp_V.y - 0.8f + 1.69f, temp_V.z));
            temp_GameUnit = temp_obj.GetComponent<GameUnit>();
            temp_GameUnit.m_SpineAni.skeleton.FlipX = temp_V.x > 0 ? true : false;
            List_OurUnit.Add(temp_GameUnit);
            temp_GameUnit.m_UnitIndex = UnitIndex.Team;
            temp_GameUnit.CardInfoSet(_card);
            temp_GameUnit.ShowEvent(0);
            _wall.m_WallUI.AddUpdate(temp_GameUnit);
        }
        #endregion
        #region 붉은쥐 기수 병사 유닛 생성
        else if (num.Equals(26))
        {
            if (_wall.m_WallType.Equals(WallType.RightWall))
            {
                temp_V = new Vector3(_wall.m_Tf.position.x + 1f, _wall.RightTile.m_Tf.position.y, -0.301f);
            }
            else
            {
                temp_V = new Vector3(_wall.m_Tf.position.x - 1f, _wall.LeftTile.m_Tf.position.y, -0.301f);
            }
            temp_obj = Pool_FlagMouse.GetNextObj(new Vector3(temp_V.x + rndX, temp_V.y - 0.8f + 1.67f, temp_V.z));
            temp_GameUnit = temp_obj.GetComponent<GameUnit>();
            temp_GameUnit.m_SpineAni.skeleton.FlipX = temp_V.x > 0 ? false : true;
            List_OurUnit.Add(temp_GameUnit);
            temp_GameUnit.m_UnitIndex = UnitIndex.Team;
            temp_GameUnit.CardInfoSet(_card);
            temp_GameUnit.ShowEvent(0);
            _wall.m_WallUI.AddUpdate(temp_GameUnit);
        }
        #endregion
        #region 붉은쥐 전격총병 유닛 생성
        else if (num.Equals(71))
        {
            if (_wall.m_WallType.Equals(WallType.RightWall))
            {
                temp_V = new Vector3(_wall.m_Tf.position.x + 1f, _wall.RightTile.m_Tf.position.y, -0.301f);
            }
            else
            {
                temp_V = new Vector3(_wall.m_Tf.position.x - 1f, _wall.LeftTile.m_Tf.position.y, -0.301f);
            }
            // Gun unit sits 0.01 higher than the common offset (-0.54 against -0.55).
            temp_obj = Pool_GunMouse.GetNextObj(new Vector3(temp_V.x + rndX, temp_V.y - 0.54f + 1.67f, temp_V.z));
            temp_GameUnit = temp_obj.GetComponent<GameUnit>();
            temp_GameUnit.m_SpineAni.skeleton.FlipX = temp_V.x > 0 ? false : true;
            List_OurUnit.Add(temp_GameUnit);
            temp_GameUnit.m_UnitIndex = UnitIndex.Team;
            temp_GameUnit.CardInfoSet(_card);
            temp_GameUnit.ShowEvent(0);
            _wall.m_WallUI.AddUpdate(temp_GameUnit);
        }
        #endregion
        #region 붉은쥐 도끼전사 유닛 생성
        else if (num.Equals(13))
        {
            if (_wall.m_WallType.Equals(WallType.RightWall))
            {
                temp_V = new Vector3(_wall.m_Tf.position.x + 1.4f, _wall.RightTile.m_Tf.position.y, -0.302f);
            }
            else
            {
                temp_V = new Vector3(_wall.m_Tf.position.x - 1.4f, _wall.LeftTile.m_Tf.position.y, -0.302f);
            }
            // Axe unit uses -0.48, a net lift of 1.19.
            temp_obj = Pool_AxeMouse.GetNextObj(new Vector3(temp_V.x + rndX, temp_V.y - 0.48f + 1.67f, temp_V.z));
            temp_GameUnit = temp_obj.GetComponent<GameUnit>();
            temp_GameUnit.m_SpineAni.skeleton.FlipX = temp_V.x > 0 ? false : true;
            List_OurUnit.Add(temp_GameUnit);
            temp_GameUnit.m_UnitIndex = UnitIndex.Team;
            temp_GameUnit.CardInfoSet(_card);
            temp_GameUnit.ShowEvent(0);
            _wall.m_WallUI.AddUpdate(temp_GameUnit);
        }

        #endregion
        #region 민병대 유닛 생성
        else if (num.Equals(108))
        {
            if (_wall.m_WallType.Equals(WallType.RightWall))
            {
                temp_V = new Vector3(_wall.m_Tf.position.x + 1.3f, _wall.RightTile.m_Tf.position.y, -0.302f);
            }
            else
            {
                temp_V = new Vector3(_wall.m_Tf.position.x - 1.3f, _wall.LeftTile.m_Tf.position.y, -0.302f);
            }
            temp_obj = Pool_Militia.GetNextObj(new Vector3(temp_V.x + rndX, temp_V.y - 0.55f + 1.67f, temp_V.z));//유닛.y는 생성위치.y-0.55f+1.67f
            temp_GameUnit = temp_obj.GetComponent<GameUnit>();
            temp_GameUnit.m_SpineAni.skeleton.FlipX = temp_V.x > 0 ? false : true;
            List_OurUnit.Add(temp_GameUnit);
            temp_GameUnit.m_UnitIndex = UnitIndex.Team;
            temp_GameUnit.CardInfoSet(_card);
            temp_GameUnit.ShowEvent(0);
            _wall.m_WallUI.AddUpdate(temp_GameUnit);
        }
        #endregion
        #region 피카래트 생성
        else if (num.Equals(126))
        {
            if (_wall.m_WallType.Equals(WallType.RightWall))
            {
                temp_V = new Vector3(_wall.m_Tf.position.x + 1.85f, _wall.RightTile.m_Tf.position.y, -0.302f);
            }
            else
            {
                temp_V = new Vector3(_wall.m_Tf.position.x - 1.85f, _wall.LeftTile.m_Tf.position.y, -0.302f);
            }
            temp_obj = Pool_Pikerat.GetNextObj(new Vector3(temp_V.x + rndX, temp_V.y - 0.55f + 1.67f, temp_V.z));//유닛.y는 생성위치.y-0.55f+1.67f
            temp_GameUnit = temp_obj.GetComponent<GameUnit>();
            temp_GameUnit.m_SpineAni.skeleton.FlipX = temp_V.x > 0 ? false : true;
            List_OurUnit.Add(temp_GameUnit);
            temp_GameUnit.m_UnitIndex = UnitIndex.Team;
            temp_GameUnit.CardInfoSet(_card);
            temp_GameUnit.ShowEvent(0);
            _wall.m_WallUI.AddUpdate(temp_GameUnit);
        }

        #endregion
        #region 기사단 생성
        else if (num.Equals(136))
        {
            if (_wall.m_WallType.Equals(WallType.RightWall))
            {
                temp_V = new Vector3(_wall.m_Tf.position.x + 1.4f, _wall.RightTile.m_Tf.position.y, -0.302f);
            }
            else
            {
                temp_V = new Vector3(_wall.m_Tf.position.x - 1.4f, _wall.LeftTile.m_Tf.position.y, -0.302f);
            }
            // All three knight cards (136, 137, 138) draw from the same Pool_Knight with a net y
            // lift of 1.17 and differ in m_Level and in whether a slot callback is attached.
            temp_obj = Pool_Knight.GetNextObj(new Vector3(temp_V.x + rndX, temp_V.y - 0.5f + 1.67f, temp_V.z));

            temp_GameUnit = temp_obj.GetComponent<GameUnit>();
            temp_GameUnit.m_SpineAni.skeleton.FlipX = temp_V.x > 0 ? false : true;
            List_OurUnit.Add(temp_GameUnit);
            temp_GameUnit.m_UnitIndex = UnitIndex.Team;
            temp_GameUnit.CardInfoSet(_card);
            // Level 0 for the base knight card; m_Level is set after CardInfoSet and before
            // ShowEvent.
            temp_GameUnit.m_Level = 0;
            temp_GameUnit.ShowEvent(0);
            _wall.m_WallUI.AddUpdate(temp_GameUnit);

            KnightM _knight = temp_GameUnit.GetComponent<KnightM>();
            // Takes a unique number from the static counter so the callback below can tell if this
            // pooled object was later reused for another knight.
            int _knightCount = m_KnightNum++;
            _knight.m_ID = _knightCount;
            // Slot callback that returns the knight and adds upgrade card 137 to the deck, but
            // only while this same knight is alive, active and not back in the pool.
            EffectActive action = (Card card) =>
            {
                if (_knight.m_State != UnitState.Death)
                {
                    if (_knight.gameObject.activeSelf)
                    {
                        // A reused pooled object gets a new m_ID, so a stale slot's callback fails
                        // here and does nothing.
                        if (_knight.m_ID == _knightCount)
                        {
                            // If the knight's object is listed in Pool_Knight.ObjList, no card is
                            // returned.
                            if (!GameMgr.Instance._PoolMgr.Pool_Knight.ObjList.Contains(_knight.gameObject))
                            {
                                _knight.ReturnCard();
                                List<int> tempList = new List<int>();
                                // The loop runs exactly once, so one card is sent.
                                for (int i = 0; i < 1; i++)
                                {
                                    tempList.Add(137);
                                }
                                GameMgr.Instance._CurDeck.SendAddCard(tempList);
                            }
                        }
                    }
                }
            };
            // The slot returned by SlotSet is stored on the unit along with the callback.
            temp_GameUnit.m_Slot = GameMgr.Instance._SlotMgr.SlotSet(_card, action);
        }
        #endregion
        #region 기사단(스킬업) 생성
        else if (num.Equals(137))
        {
            if (_wall.m_WallType.Equals(WallType.RightWall))
            {
                temp_V = new Vector3(_wall.m_Tf.position.x + 1.4f, _wall.RightTile.m_Tf.position.y, -0.302f);
            }
            else
            {
                temp_V = new Vector3(_wall.m_Tf.position.x - 1.4f, _wall.LeftTile.m_Tf.position.y, -0.302f);
            }
            temp_obj = Pool_Knight.GetNextObj(new Vector3(temp_V.x + rndX, temp_V.y - 0.5f + 1.67f, temp_V.z));
            temp_GameUnit = temp_obj.GetComponent<GameUnit>();
            temp_GameUnit.m_SpineAni.skeleton.FlipX = temp_V.x > 0 ? false : true;
            List_OurUnit.Add(temp_GameUnit);
            temp_GameUnit.m_UnitIndex = UnitIndex.Team;
            temp_GameUnit.CardInfoSet(_card);
            // Level 1 knight; its callback returns the card and sends card 138.
            temp_GameUnit.m_Level = 1;
            temp_GameUnit.ShowEvent(0);
            _wall.m_WallUI.AddUpdate(temp_GameUnit);



            KnightM _knight = temp_GameUnit.GetComponent<KnightM>();
            int _knightCount = m_KnightNum++;
            _knight.m_ID = _knightCount;
            EffectActive action = (Card card) =>
            {
                if (_knight.m_State != UnitState.Death)
                {
                    if (_knight.gameObject.activeSelf)
                    {
                        if (_knight.m_ID == _knightCount)
                        {
                            if (!GameMgr.Instance._PoolMgr.Pool_Knight.ObjList.Contains(_knight.gameObject))
                            {
                                _knight.ReturnCard();
                                List<int> tempList = new List<int>();
                                for (int i = 0; i < 1; i++)
                                {
                                    tempList.Add(138);
                                }
                                GameMgr.Instance._CurDeck.SendAddCard(tempList);
                            }

                        }
                    }
                }
            };
            temp_GameUnit.m_Slot = GameMgr.Instance._SlotMgr.SlotSet(_card, action);
        }
        #endregion

        #region 기사단(스킬업, 사령관기능) 생성
        else if (num.Equals(138))
        {
            if (_wall.m_WallType.Equals(WallType.RightWall))
            {
                temp_V = new Vector3(_wall.m_Tf.position.x + 1.4f, _wall.RightTile.m_Tf.position.y, -0.302f);
            }
            else
            {
                temp_V = new Vector3(_wall.m_Tf.position.x - 1.4f, _wall.LeftTile.m_Tf.position.y, -0.302f);
            }
            temp_obj = Pool_Knight.GetNextObj(new Vector3(temp_V.x + rndX, temp_V.y - 0.5f + 1.67f, temp_V.z));
            temp_GameUnit = temp_obj.GetComponent<GameUnit>();
            temp_GameUnit.m_SpineAni.skeleton.FlipX = temp_V.x > 0 ? false : true;
            List_OurUnit.Add(temp_GameUnit);
            temp_GameUnit.m_UnitIndex = UnitIndex.Team;
            temp_GameUnit.CardInfoSet(_card);
            // Level 2 knight gets no ID, callback or slot, so it has no further upgrade path
            // through a slot.
            temp_GameUnit.m_Level = 2;
            temp_GameUnit.ShowEvent(0);
            _wall.m_WallUI.AddUpdate(temp_GameUnit);

        }
        #endregion

        #region 장궁병 유닛 생산
        else if (num.Equals(142))
        {
            if (_wall.m_WallType.Equals(WallType.RightWall))
            {
                // Uses the inward sign: RightWall gives x - 1.
                temp_V = new Vector3(_wall.m_Tf.position.x - 1f, _wall.RightTile.m_Tf.position.y, -0.302f);
            }
            else
            {
                temp_V = new Vector3(_wall.m_Tf.position.x + 1f, _wall.LeftTile.m_Tf.position.y, -0.302f);
            }
            temp_obj = Pool_BowM.GetNextObj(new Vector3(temp_V.x + rndX, temp_V.y - 0.55f + 1.67f, temp_V.z));//유닛.y는 생성위치.y-0.55f+1.67f
            temp_GameUnit = temp_obj.GetComponent<GameUnit>();
            temp_GameUnit.m_SpineAni.skeleton.FlipX = temp_V.x > 0 ? false : true;
            List_OurUnit.Add(temp_GameUnit);
            temp_GameUnit.m_UnitIndex = UnitIndex.Team;
            temp_GameUnit.CardInfoSet(_card);
            temp_GameUnit.ShowEvent(0);
            _wall.m_WallUI.AddUpdate(temp_GameUnit);
        }
        #endregion
        #region 방패병 유닛 생성
        else if (num.Equals(143))
        {
            if (_wall.m_WallType.Equals(WallType.RightWall))
            {
                temp_V = new Vector3(_wall.m_Tf.position.x + 1.5f, _wall.RightTile.m_Tf.position.y, -0.302f);
            }
            else
            {
                temp_V = new Vector3(_wall.m_Tf.position.x - 1.5f, _wall.LeftTile.m_Tf.position.y, -0.302f);
            }
            // Shield unit uses -0.49, a net lift of 1.18.
            temp_obj = Pool_ShieldM.GetNextObj(new Vector3(temp_V.x + rndX, temp_V.y - 0.49f + 1.67f, temp_V.z));
            temp_GameUnit = temp_obj.GetComponent<GameUnit>();
            temp_GameUnit.m_SpineAni.skeleton.FlipX = temp_V.x > 0 ? false : true;
            List_OurUnit.Add(temp_GameUnit);
            temp_GameUnit.m_UnitIndex = UnitIndex.Team;
            temp_GameUnit.CardInfoSet(_card);
            temp_GameUnit.ShowEvent(0);
            _wall.m_WallUI.AddUpdate(temp_GameUnit);
        }
        #endregion
        #region 오리 유닛 생성
        else if (num.Equals(144))
        {
            if (_wall.m_WallType.Equals(WallType.RightWall))
            {
                temp_V = new Vector3(_wall.m_Tf.position.x + 1.4f, _wall.RightTile.m_Tf.position.y, -0.302f);
            }
            else
            {
                temp_V = new Vector3(_wall.m_Tf.position.x - 1.4f, _wall.LeftTile.m_Tf.position.y, -0.302f);
            }
            // Duck, crossbow (161) and pugree (163) units add 0.9 directly to the tile y instead
            // of the -0.55 + 1.67 form.
            temp_obj = Pool_Duck.GetNextObj(new Vector3(temp_V.x + rndX, temp_V.y + 0.9f, temp_V.z));
            temp_GameUnit = temp_obj.GetComponent<GameUnit>();
            temp_GameUnit.m_SpineAni.skeleton.FlipX = temp_V.x > 0 ? false : true;
            List_OurUnit.Add(temp_GameUnit);
            temp_GameUnit.m_UnitIndex = UnitIndex.Team;
            temp_GameUnit.CardInfoSet(_card);
            temp_GameUnit.ShowEvent(0);
            _wall.m_WallUI.AddUpdate(temp_GameUnit);
        }
        #endregion
        #region 클로스보우 유닛 생성
        else if (num.Equals(161))
        {
            if (_wall.m_WallType.Equals(WallType.RightWall))
            {
                temp_V = new Vector3(_wall.m_Tf.position.x + 1f, _wall.RightTile.m_Tf.position.y, -0.302f);
            }
            else
            {
                temp_V = new Vector3(_wall.m_Tf.position.x - 1f, _wall.LeftTile.m_Tf.position.y, -0.302f);
            }
            temp_obj = Pool_CrossBowM.GetNextObj(new Vector3(temp_V.x + rndX, temp_V.y + 0.9f, temp_V.z));
            temp_GameUnit = temp_obj.GetComponent<GameUnit>();
            temp_GameUnit.m_SpineAni.skeleton.FlipX = temp_V.x > 0 ? false : true;
            List_OurUnit.Add(temp_GameUnit);
            temp_GameUnit.m_UnitIndex = UnitIndex.Team;
            temp_GameUnit.CardInfoSet(_card);
            temp_GameUnit.ShowEvent(0);
            _wall.m_WallUI.AddUpdate(temp_GameUnit);
        }
        #endregion
        #region 투석병 유닛 생성
        else if (num.Equals(162))
        {
            if (_wall.m_WallType.Equals(WallType.RightWall))
            {
                // Uses the inward sign: RightWall gives x - 1.
                temp_V = new Vector3(_wall.m_Tf.position.x - 1f, _wall.RightTile.m_Tf.position.y, -0.302f);
            }
            else
            {
                temp_V = new Vector3(_wall.m_Tf.position.x + 1f, _wall.LeftTile.m_Tf.position.y, -0.302f);
            }
            temp_obj = Pool_StoneM.GetNextObj(new Vector3(temp_V.x + rndX, temp_V.y - 0.55f + 1.67f, temp_V.z));//유닛.y는 생성위치.y-0.55f+1.67f
            temp_GameUnit = temp_obj.GetComponent<GameUnit>();
            temp_GameUnit.m_SpineAni.skeleton.FlipX = temp_V.x > 0 ? false : true;
            List_OurUnit.Add(temp_GameUnit);
            temp_GameUnit.m_UnitIndex = UnitIndex.Team;
            temp_GameUnit.CardInfoSet(_card);
            temp_GameUnit.ShowEvent(0);
            _wall.m_WallUI.AddUpdate(temp_GameUnit);
        }
        #endregion
        #region 포수병 유닛 생성
        else if (num.Equals(163))
        {
            if (_wall.m_WallType.Equals(WallType.RightWall))
            {
                temp_V = new Vector3(_wall.m_Tf.position.x + 1.4f, _wall.RightTile.m_Tf.position.y, -0.302f);
            }
            else
            {
                temp_V = new Vector3(_wall.m_Tf.position.x - 1.4f, _wall.LeftTile.m_Tf.position.y, -0.302f);
            }
            temp_obj = Pool_PugreeM.GetNextObj(new Vector3(temp_V.x + rndX, temp_V.y + 0.9f, temp_V.z));
            temp_GameUnit = temp_obj.GetComponent<GameUnit>();
            temp_GameUnit.m_SpineAni.skeleton.FlipX = temp_V.x > 0 ? false : true;
            List_OurUnit.Add(temp_GameUnit);
            temp_GameUnit.m_UnitIndex = UnitIndex.Team;
            temp_GameUnit.CardInfoSet(_card);
            temp_GameUnit.ShowEvent(0);
            _wall.m_WallUI.AddUpdate(temp_GameUnit);
        }
        #endregion
        // Clears the wall's pending card after any spawn attempt, whether or not a branch matched.
        _wall.m_card = null;

        // Each card placement consumes the first citizen in the list, if there is one.
        if(GameMgr.Instance._PoolMgr.List_Citizen.Count!=0)
            GameMgr.Instance._PoolMgr.List_Citizen[0].CitizenUse();
    }

    /// <summary>
    /// Returns the x of the outermost wall on one side, but never closer to the centre than 2 on
    /// the right or -2 on the left.
    /// </summary>
    public float GetSavePos(bool right)
    {
        float rndX = UnityEngine.Random.Range(-0.2f, 0.2f);
        if (right)
        {


            // Example with walls at -6, 4 and 9: right returns 9; with no wall beyond x 2 it
            // returns 2.
            float x = 2;
            for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; i++)
            {
                if (x < GameMgr.Instance._BuildingMgr.List_Wall[i].m_Tf.position.x)
                {
                    x = GameMgr.Instance._BuildingMgr.List_Wall[i].m_Tf.position.x;
                }
            }
            return x;
        }
        else
        {
            // Same example going left gives -6 before jitter; with no wall below -2 it starts from
            // -2.
            float x = -2;
            for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; i++)
            {
                if (x > GameMgr.Instance._BuildingMgr.List_Wall[i].m_Tf.position.x)
                {
                    x = GameMgr.Instance._BuildingMgr.List_Wall[i].m_Tf.position.x;
                }
            }
            // Only the left result gets the random jitter of up to 0.2 either way; the right
            // result is returned exactly.
            return x + rndX;
        }
    }


    [HideInInspector] public bool m_NoDeathCheck;
    [HideInInspector] public bool m_SandStormCheck;

    
    /// <summary>
    /// Drops the oldest entry from the wave direction list, then releases team units to free
    /// movement on each side whose alarm check reports false.
    /// </summary>
    public void TeamUnitFreeCheck()
    {
        if (GameMgr.Instance._WaveMgr.List_WaveDir.Count!=0)
        {
            // Guarded so an empty list is not indexed.
            GameMgr.Instance._WaveMgr.List_WaveDir.RemoveAt(0);
        }

        if(!GameMgr.Instance._WaveMgr.RightAlarmCheck())
        {
            for (int i = 0; i < List_OurUnit.Count; i++)
            {
                // Only units with x > 0 count as right side; a unit at exactly 0 is not released
                // by either loop.
                if (List_OurUnit[i].m_Tf.position.x > 0)
                {
                    List_OurUnit[i].FreeMove();
                }
            }
        }
        if(!GameMgr.Instance._WaveMgr.LeftAlarmCheck())
        {
            for (int i = 0; i < List_OurUnit.Count; i++)
            {
                if (List_OurUnit[i].m_Tf.position.x < 0)
                {
                    List_OurUnit[i].FreeMove();
                }
            }
        }
    }


    /// <summary>
    /// Puts every team unit on the requested side (x &gt; 0 for right, x &lt; 0 for left) into
    /// back-move; units at x 0 are skipped.
    /// </summary>
    public void TeamUnitFightCheck(bool right)
    {

        if (right)
        {
            for (int i = 0; i < List_OurUnit.Count; i++)
            {
                if (List_OurUnit[i].m_Tf.position.x > 0)
                {
                    List_OurUnit[i].BackMoveSet();
                }
            }
        }
        else
        {
            for (int i = 0; i < List_OurUnit.Count; i++)
            {
                if (List_OurUnit[i].m_Tf.position.x < 0)
                {
                    List_OurUnit[i].BackMoveSet();
                }
            }

        }
    }

    /// <summary>
    /// Sets the cheat flag and sends every team unit into back-move at once, ignoring which side it
    /// is on.
    /// </summary>
    public void CheatUnitFightState()
    {
        m_CheatFightState = true;
        for (int i = 0; i < List_OurUnit.Count; i++)
        {
            List_OurUnit[i].BackMoveSet();
        }
    }

    /// <summary>
    /// Shows or hides each team unit's HP bar to match the saved HPLook setting; call it again
    /// after that setting changes.
    /// </summary>
    public void HPLookUpdate()
    {
        for (int i = 0; i < List_OurUnit.Count; i++)
        {
            List_OurUnit[i].m_UnitHP.gameObject.SetActive(SaveData.Instance.m_SaveData.HPLook);
        }
    }

    /// <summary>
    /// Static, so the knight ID sequence continues across instances and only increases; only cards
    /// 136 and 137 draw from it.
    /// </summary>
    static int m_KnightNum = 0;
    /// <summary>
    /// 게임오버시 작동
    /// </summary>
    public void GameOverSet()
    {
        // Stops the citizen spawn loop so no citizens appear after game over.
        Timing.KillCoroutines(_corMakeCitizen);
        for (int i = 0; i < List_OurUnit.Count; i++)
        {
            // Only entries whose m_UnitIndex is Citizen are stopped; units added by MakeUnit are
            // marked Team and are left as they are here.
            if (List_OurUnit[i].m_UnitIndex.Equals(UnitIndex.Citizen))
            {
                List_OurUnit[i].UnitStop();
            }
        }
        for (int i = 0; i < List_Docchi.Count; i++)
        {
            // Each Docchi in List_Docchi runs its own game-over handling.
            List_Docchi[i].GameOverSet();
        }
    }
}
