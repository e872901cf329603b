/*
 * Runs one placed building through its life. BuildEffect sets it up from its card data and applies
 * the effects for its index. BuildingLevelUp swaps in the upgraded card and adjusts those effects.
 * BeAttacked counts hits until BuildingDestroy calls BuildingStop to undo the effects, and then
 * BuildRepair either puts them back or Demolish removes the building for good. Most behaviour is
 * chosen by m_BuildIndex in long if-else chains, and the stop and repair chains mirror many
 * branches of the setup chain. Production buildings run one gauge coroutine held in m_CorHandle,
 * and the trigger and mouse callbacks let a dragged card pick this building as its target and
 * highlight it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MEC;
using Spine;
using Spine.Unity;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using TMPro;

/// <summary>
/// Index 999 is treated as the city hall throughout: it registers itself with the building manager
/// in Start, uses its own three-hit counter, ignores card triggers and gets no highlight on click.
/// </summary>
public class Building : MonoBehaviour
{

    /// <summary>
    /// Selects every per-building branch below; BuildEffect overwrites it with the index it is
    /// given.
    /// </summary>
    [SerializeField] public int m_BuildIndex;
    [SerializeField] public SpriteRenderer Spr_Building;
    [SerializeField] public Animator m_Animator;
    [SerializeField] public BuildingGlow m_BuildingGlow;
    [SerializeField] Torch m_Torch;  //건물에 들어간 토치
    /// <summary>
    /// Damage particles, started by BuildingDestroy and when the city hall falls, and turned off by
    /// BuildRepair.
    /// </summary>
    [SerializeField] BuildingDmg m_BuildingDmg;
    [SerializeField] public BuildingRange m_BuildingRange;
    [SerializeField] public SkeletonAnimation m_SpineAni;
    [SerializeField] public BuildingParts m_BuildParts;
    /// <summary>
    /// Spine data and material that are swapped in only when index 118 levels up.
    /// </summary>
    [SerializeField] SkeletonDataAsset m_SpineLV2;
    [SerializeField] Material m_MatLV2;

    [HideInInspector] public BuildUI m_BuildUI;
    /// <summary>
    /// True while the production gauge is idle or full. The gauge coroutines add time only while it
    /// is false, and SaveTimeDecrease is ignored while it is true. It starts true, so nothing
    /// counts until a coroutine clears it.
    /// </summary>
    [HideInInspector] public bool m_CorCheck = true;
    /// <summary>
    /// Seconds of progress toward m_CheckTime - m_AdminTime; for the watch tower coroutine it is
    /// the reload timer.
    /// </summary>
    [HideInInspector] public float m_SaveTime;
    /// <summary>
    /// For index 36 this holds the tax this building currently adds, so BuildingStop can take back
    /// exactly that amount; BuildEffect17C also sets it to the card's Effect_ValueA when it starts.
    /// </summary>
    [HideInInspector] public int m_GoldValue;
    /// <summary>
    /// Amount taken off the required time; every completed cycle resets it to zero, so it shortens
    /// only the current cycle.
    /// </summary>
    [HideInInspector] public float m_AdminTime;
    /// <summary>
    /// Effective cycle time after nearby storage reductions. m_CheckTimeBackUp keeps the unreduced
    /// card value, so StorageCheck always scales from it and repeated calls do not compound.
    /// </summary>
    [HideInInspector] public float m_CheckTime;
    [HideInInspector] public float m_CheckTimeBackUp;
    /// <summary>
    /// Set by BuildingStop and cleared by BuildRepair; it stops BuildingDestroy from running twice
    /// and makes a ruined building ignore card triggers and gauge touches.
    /// </summary>
    [HideInInspector] public bool m_Destroy;

    [HideInInspector] public Transform m_Tf;

    [HideInInspector] public Stone m_Stone;
    [HideInInspector] public CardInfo m_CardInfo;

    [HideInInspector] public int ATT_Gold;
    [HideInInspector] public SkeletonAnimation m_SpineParts;
    private BuildInfoUI m_BuildInfo;
    private StoneUI m_StoneUI;
    [HideInInspector] public RepairUI m_RepairUI;

    /// <summary>
    /// Handle of the single long-running coroutine (gauge, watch tower loop or city hall recovery
    /// timer), so stop, game over and OnDestroy can kill it; starting a new one overwrites the
    /// handle.
    /// </summary>
    private CoroutineHandle m_CorHandle;
    /// <summary>
    /// Last card that entered the trigger, remembered so OnTriggerStay2D can keep re-checking it;
    /// OnTriggerExit2D clears it.
    /// </summary>
    private Card m_Card;

    /// <summary>
    /// Read for click width and resized on level-up; BuildEffect fetches it if it is not already
    /// set.
    /// </summary>
    BoxCollider2D m_Box2D;
    PolygonCollider2D m_Pol2D;

    /// <summary>
    /// Hits left before the city hall falls; three at start, restored to three by the recovery
    /// timer or the HighPriest rescue.
    /// </summary>
    int m_CityHallCount = 3;
    /// <summary>
    /// Hits left before any other building is destroyed; three at start and restored to three by
    /// BuildRepair.
    /// </summary>
    int m_BuildingCount = 3;

    //건설 속도
    float m_AccelTime = 1f;

    /// <summary>
    /// Wave indices taken from the wave manager at construction and at the most recent level-up.
    /// </summary>
    [HideInInspector] public int BuildWave, LevelUpWave;
    /// <summary>
    /// Multipliers currently applied to m_AccelTime, one entry per active BuildTimeAccel call, each
    /// removed when its timer ends.
    /// </summary>
    [HideInInspector] public List<float> List_AccelTime = new List<float>();
    /// <summary>
    /// Handles of the timers that undo accelerations, killed in OnDestroy.
    /// </summary>
    [HideInInspector] public List<CoroutineHandle> List_Corhandle = new List<CoroutineHandle>();
    /// <summary>
    /// Tiles this building occupies; BuildEffect marks them as built on and Demolish frees them.
    /// </summary>
    [HideInInspector] public List<GroundTile> List_GroundTile = new List<GroundTile>();
    [HideInInspector] public List<Card> List_Card = new List<Card>();
    /// <summary>
    /// Event manager clock at construction, truncated to whole seconds by the int cast.
    /// </summary>
    [HideInInspector] public int StartTime;

    [HideInInspector] public int ActiveNum;
    Wall m_Wall;

    void Awake()
    {
        // Caches the transform used for every position read below and starts at normal build
        // speed.
        m_AccelTime = 1f;
        ATT_Gold = 0;

        m_Tf = transform;
    }

    void Start()
    {
        // Registers the city hall instance with the building manager so other code can reach it.
        if (m_BuildIndex == 999)
        {
            GameMgr.Instance._BuildingMgr.m_CityHall = gameObject.GetComponent<Building>();
        }
    }

    //건물 파괴
    public void BuildingDestroy()
    {
        // The m_Destroy check makes this idempotent: once BuildingStop has run, further calls do
        // nothing until BuildRepair clears the flag.
        if (m_Destroy == false)
        {

            GameMgr.Instance._SfxMgr.PlaySfx(255);
            if (m_BuildingDmg != null)
            {
                // Starts the damage particles only when their object is not already active.
                if (m_BuildingDmg.gameObject.activeSelf == false)
                {

                    m_BuildingDmg.ActiveParticle();
                }
            }

            // BuildingStop runs first, so the tutorial and repair checks are handed a building
            // whose m_Destroy is already set.
            BuildingStop();
            GameMgr.Instance._TutorialMgr.STutoActiveCheck(3, gameObject);


            GameMgr.Instance._BuildingMgr.RepairBuildingCheck(this);
        }
    }

    //건물 공격 받음
    public void BeAttacked(GameUnit _unit)
    {
        // Ordinary buildings take three hits. Each hit raises an alarm at the building's x and
        // plays sound 252, 253 or 254, because the integer Random.Range excludes its upper bound.
        // Once the count reaches zero, further hits are ignored until BuildRepair restores it.
        if (m_BuildIndex != 999)
        {

            if (m_BuildingCount > 0)
            {

                GameMgr.Instance._AlarmMgr.MakeAttackAlarm(m_Tf.position.x);

                GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(252, 255));
                m_BuildingCount--;

                if (m_BuildingCount <= 0)
                {
                    // When the destroying unit is one of these kinds, the ruin spawns
                    // Effect_ValueD zombies at its position, unless the ColdHeart advisor is
                    // active, in which case maximum population drops by one instead. Example: an
                    // Effect_ValueD of 2 spawns two zombies.
                    if (_unit.m_Index == UnitKind.Enemy1 || _unit.m_Index == UnitKind.Enemy2 || _unit.m_Index == UnitKind.Enemy3
                        || _unit.m_Index == UnitKind.Spitter || _unit.m_Index == UnitKind.DeathSpitter || _unit.m_Index == UnitKind.BigRat
                        || _unit.m_Index == UnitKind.Noctune || _unit.m_Index == UnitKind.Zombie)
                    {
                        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.ColdHeart) == false)
                        {
                            for (int a = 0; a < m_CardInfo.Effect_ValueD; a++)
                            {
                                GameMgr.Instance._WaveMgr.MakeZombie(m_Tf.position);
                            }
                        }
                        else
                        {
                            GameMgr.Instance._PopUI.MaxPopUpdate(-1);
                        }

                    }
                    BuildingDestroy();
                    // The attacker's building reference is cleared after destruction, so it no
                    // longer points at the ruin.
                    _unit.m_Building = null;
                }
            }
        }
        else
        {
            // City hall hits count only while the counter is above zero and the game has not been
            // won. At zero, further hits are ignored, and this also blocks hits during the
            // HighPriest window until HighPriestBlockC restores the count.
            if (m_CityHallCount > 0 && GameMgr.Instance._EventMgr.m_WinEvent.m_GameWin == false)
            {

                GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(252, 255));
                m_CityHallCount--;
                if (m_CityHallCount == 0)
                {
                    // At zero, the HighPriest advisor, if present and its m_HighPriest flag is
                    // still set, saves the city instead of ending the game. The part sprite being
                    // active doubles as a guard, so the rescue coroutine starts only once.
                    if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.HighPriest) && GameMgr.Instance._AdvisorUI.m_HighPriest)
                    {
                        if (m_BuildParts.Spr_Parts[0].gameObject.activeSelf == false)
                        {
                            m_BuildParts.Spr_Parts[0].gameObject.SetActive(true);
                            Timing.RunCoroutine(HighPriestBlockC());
                        }
                    }
                    else
                    {

                        GameMgr.Instance._SfxMgr.PlaySfx(255);
                        m_BuildingDmg.ActiveParticle();

                        // The loss is written to the save data before the event manager ends the
                        // game.
                        SaveData.Instance.m_GameResult = GameResult.Lose;
                        GameMgr.Instance._EventMgr.GameOver();
                    }
                }
                else
                {
                    // Any earlier recovery timer is killed and a new one started with the current
                    // count. Example: hits at t=0 and t=3 leave the count at 1, and only the timer
                    // started at t=3 survives, restoring three hits at t=8.
                    Timing.KillCoroutines(m_CorHandle);
                    m_CorHandle = Timing.RunCoroutine(CityHallRepairC(m_CityHallCount));
                }
            }
        }
    }

    IEnumerator<float> HighPriestBlockC()
    {
        // After 0.9 s the rescue consumes the advisor (flag cleared, icon greyed). It then applies
        // the advisor's ValueA as a negative HP change to every enemy and zombie, restores three
        // city hall hits, and hides the effect sprite 0.6 s later.
        yield return Timing.WaitForSeconds(0.9f);
        GameMgr.Instance._AdvisorUI.m_HighPriest = false;
        AdvisorIcon _icon = GameMgr.Instance._AdvisorUI.SearchAdvisor(Advisor.HighPriest);
        _icon.Img_Icon.material = Func.Instance._collector.Mat_GrayScale;
        _icon.m_GrayScale = true;

        int dmg = GameMgr.Instance._AdvisorUI.GetValueA(Advisor.HighPriest);
        // Damage is applied over a copy of both manager lists, so the loop does not depend on
        // those lists staying unchanged while SetHP runs.
        List<GameUnit> _list = new List<GameUnit>();

        for (int i = 0; i < GameMgr.Instance._WaveMgr.List_Enemy.Count; i++)
        {
            _list.Add(GameMgr.Instance._WaveMgr.List_Enemy[i]);
        }
        for (int i = 0; i < GameMgr.Instance._WaveMgr.List_Zombie.Count; i++)
        {
            _list.Add(GameMgr.Instance._WaveMgr.List_Zombie[i]);
        }
        for (int i = 0; i < _list.Count; i++)
        {
            _list[i].SetHP(-dmg);
        }
        _list.Clear();
        m_CityHallCount = 3;


        yield return Timing.WaitForSeconds(0.6f);
        m_BuildParts.Spr_Parts[0].gameObject.SetActive(false);
    }

    //건물 우선순위에서 오류가 발생해서 시청을 우선순위에 넣지 않음
    //대신 시청은 건설 혹은 수리가 지속적으로 진행되도록 만들어줌
    IEnumerator<float> CityHallRepairC(int Count)
    {
        // Full hits come back only if no hit landed during the 5 s wait. A newer hit changes
        // m_CityHallCount away from Count, and that hit's own timer takes over.
        yield return Timing.WaitForSeconds(5f);
        if (m_CityHallCount == Count)
        {

            m_CityHallCount = 3;

        }
    }


    //건물의 레벨에 따라 이미지 변경
    public void BuildImgSet(int level)
    {
        // Sprite paths are built from the index and the level. Level 1 uses suffix _1, any level
        // from 2 up uses _2, and a level of 0 or below leaves the sprite unchanged. Example: index
        // 20 at level 3 loads Build20_2.
        if (m_BuildIndex == 3)
        {
            if (level == 1)
            {
                // Index 3 picks one of two variants at random, since Random.Range(0, 2) returns 0
                // or 1, so its art can change on each call.
                Spr_Building.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build3_1_" + Random.Range(0, 2).ToString());
            }
            else if (level >= 2)
            {
                Spr_Building.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build3_2_" + Random.Range(0, 2).ToString());
            }

        }
        else if (m_BuildIndex == 158)
        {
            // Index 158 keeps its level 1 art and changes only from level 2 up.
            if (level >= 2)
            {
                Spr_Building.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build158_2_1");
            }
        }
        else if (m_BuildIndex == 14 || m_BuildIndex == 18
          || m_BuildIndex == 118 || m_BuildIndex == 119)
        {
            // These indices keep their current sprite; the level-up chain changes Spine skins or
            // glow sprites for 14, 118 and 119 instead.
            return;
        }
        else 
        {
            if (level == 1)
            {
                Spr_Building.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build" + m_BuildIndex.ToString() + "_1");
            }
            else if (level >= 2)
            {
                Spr_Building.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build" + m_BuildIndex.ToString() + "_2");
            }
        }

    }

    //건물에 필요한 UI 생성
    public void MakeUI(Vector3 pos)
    {
        // Only the listed indices get a BuildUI; for all others m_BuildUI stays null, which is why
        // callers test it before use. Every index that later starts BuildEffect17C or
        // BuildEffect47C is in this list, and those coroutines read m_BuildUI on every step.
        if (m_BuildIndex == 14 || m_BuildIndex == 17 || m_BuildIndex == 20 || m_BuildIndex == 22 || m_BuildIndex == 27 || m_BuildIndex == 44 || m_BuildIndex == 47 || m_BuildIndex == 53 || m_BuildIndex == 67 || m_BuildIndex == 75 || m_BuildIndex == 82 || m_BuildIndex == 83 || m_BuildIndex == 101 || m_BuildIndex == 107 || m_BuildIndex == 118 || m_BuildIndex == 119 || m_BuildIndex == 122 || m_BuildIndex == 135 || m_BuildIndex == 139 || m_BuildIndex == 155 || m_BuildIndex == 158)
        {
            GameObject _go = Instantiate(GameMgr.Instance._BuildUIMgr.pf_BuildUI.gameObject, new Vector3(0, 0, 0), Quaternion.identity, GameMgr.Instance._BuildUIMgr.transform);
            Transform _tf = _go.transform;
            // The world position is set first, then the local z is zeroed so the UI sits at z = 0
            // under the UI manager.
            _tf.position = pos;
            _tf.localPosition = new Vector3(_tf.localPosition.x, _tf.localPosition.y, 0f);
            m_BuildUI = _go.GetComponent<BuildUI>();
            m_BuildUI.SetBtnBox(this);
        }
    }


    //건물 레벨업
    public void BuildingLevelUp()
    {
        // Level 3 is the ceiling. At any other level the card is replaced by its upgraded entry,
        // and the prefix increment raises the level before BuildImgSet reads it.
        if (m_BuildInfo.m_Level != 3)
        {

            LevelUpWave = GameMgr.Instance._WaveMgr.m_WaveIndex;
            // m_CardInfo now refers to the upgraded data; branches below compare it with
            // List_CardDB to remove the base amount and apply the upgraded one.
            m_CardInfo = GameMgr.Instance._DeckMgr.List_CardUpDB[m_CardInfo.Index];
            m_CardInfo.Upgrade = true;

            GameMgr.Instance._SfxMgr.PlaySfx(49);

            BuildImgSet(++m_BuildInfo.m_Level);
            GameMgr.Instance._BuildingMgr.SmokeEffect(m_Tf.position);

            Log_Controller.Log(m_CardInfo.Name + " 레벨업");

            // Cycle time restarts from the upgraded ValueC, dropping any storage reduction.
            // Branches that call StorageCheck(true) reapply the reduction; the others keep the
            // unreduced time.
            m_CheckTime = m_CardInfo.Effect_ValueC;
            m_CheckTimeBackUp = m_CheckTime;

            // Index 3 swaps its tax and population bonus, taking the base values out and putting
            // the upgraded ones in. Example: a base ValueA of 5 and an upgraded ValueA of 8 give a
            // net tax change of +3.
            if (m_BuildIndex == 3)
            {
                m_Box2D.size = new Vector2(m_Box2D.size.x, 1.1f);
                GameMgr.Instance._GoldUI.TaxValueUpdate(-GameMgr.Instance._DeckMgr.List_CardDB[m_CardInfo.Index].Effect_ValueA);
                GameMgr.Instance._PopUI.MaxPopUpdate(-GameMgr.Instance._DeckMgr.List_CardDB[m_CardInfo.Index].Effect_ValueB);

                GameMgr.Instance._GoldUI.TaxValueUpdate(m_CardInfo.Effect_ValueA);
                GameMgr.Instance._PopUI.MaxPopUpdate(m_CardInfo.Effect_ValueB);

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "B", TextColor.Green);
            }
            else if (m_BuildIndex == 14)
            {

                // Spine-based buildings change their skin and load a level 2 glow sprite here,
                // because BuildImgSet skips them.
                m_SpineAni.skeleton.SetSkin("level2");
                m_BuildingGlow.GlowSet(Func.Instance.LoadSprite("GameScene/Map/Building/Build14_2"));
                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "C", TextColor.None);
                StorageCheck(true);
            }
            else if (m_BuildIndex == 17)
            {
                // Level 2 raises the UI anchors and changes the collider's offset and height.
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 50f, 0f);
                m_BuildUI.transform.localPosition = new Vector3(m_BuildUI.transform.localPosition.x, 58f, 0f);

                m_Box2D.offset = new Vector2(0.2f, 0.8f);
                m_Box2D.size = new Vector2(m_Box2D.size.x, 1.5f);

                // Same granary multiplier as at construction, now applied to the upgraded ValueA.
                int _value = GameMgr.Instance._BuildingMgr.List_Granary.Count == 0 ? 1 : GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Granary);
                m_CardInfo.Effect_ValueA = GameMgr.Instance._DeckMgr.List_CardUpDB[m_CardInfo.Index].Effect_ValueA * _value;
                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "C", TextColor.None);
                StorageCheck(true);
            }
            else if (m_BuildIndex == 19)
            {
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 65f, 0f);

                m_Box2D.offset = new Vector2(0f, 1f);
                m_Box2D.size = new Vector2(m_Box2D.size.x, 1.9f);

                // The draw count loses the base ValueA and gains the upgraded one. Example: base 1
                // and upgraded 2 raise m_DrawCardNum by one.
                GameMgr.Instance._CurDeck.m_DrawCardNum -= GameMgr.Instance._DeckMgr.List_CardDB[m_CardInfo.Index].Effect_ValueA;
                GameMgr.Instance._CurDeck.m_DrawCardNum += m_CardInfo.Effect_ValueA;

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "C", TextColor.None);
            }
            else if (m_BuildIndex == 20)
            {
                m_BuildUI.transform.localPosition = new Vector3(m_BuildUI.transform.localPosition.x, 143f, 0f);
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 125f, 0f);

                m_Box2D.offset = new Vector2(0.0f, 1.3f);
                m_Box2D.size = new Vector2(1.6f, 2.4f);

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "B", TextColor.Green, "C", TextColor.None);
                StorageCheck(true);
            }
            else if (m_BuildIndex == 22)
            {
                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "C", TextColor.None);
                StorageCheck(true);
            }
            else if (m_BuildIndex == 27)
            {
                m_Box2D.size = new Vector2(1.4f, 1.1f);

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "C", TextColor.None);
                StorageCheck(true);
            }
            else if (m_BuildIndex == 36)
            {
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 16f, 0f);
                m_Box2D.size = new Vector2(m_Box2D.size.x, 1.7f);

                // BuildEffect36 recomputes the tax with the upgraded A and B values and replaces
                // the previous contribution.
                BuildEffect36();

                m_BuildParts.Spr_Parts[0].gameObject.SetActive(false);

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.None, "B", TextColor.Green);
            }
            else if (m_BuildIndex == 38)
            {
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 27f, 0f);

                m_BuildParts.Spr_Parts[0].gameObject.SetActive(true);
                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "C", TextColor.None);

                // Every farm refreshes its info, because this granary's values changed.
                for (int a = 0; a < GameMgr.Instance._BuildingMgr.List_Farm.Count; a++)
                {
                    GameMgr.Instance._BuildingMgr.List_Farm[a].m_BuildInfo.BuildInfoUpdate();
                }
            }
            else if (m_BuildIndex == 39)
            {
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 95f, 0f);
                m_Box2D.size = new Vector2(m_Box2D.size.x, 2.6f);

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "B", TextColor.Green, "F", TextColor.None);
                StorageCheck(true);
            }
            else if (m_BuildIndex == 44)
            {
                m_BuildUI.transform.localPosition = new Vector3(m_BuildUI.transform.localPosition.x, -3f, 0f);
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, -9f, 0f);
                m_Box2D.size = new Vector2(m_Box2D.size.x, 1.5f);
                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "C", TextColor.None);
                StorageCheck(true);
            }
            else if (m_BuildIndex == 46)
            {
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 60f, 0f);
                m_Box2D.offset = new Vector2(0f, 0.8f);
                m_Box2D.size = new Vector2(m_Box2D.size.x, 1.8f);

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "C", TextColor.None);
                // Every building re-runs StorageCheck, since index 46 sits in List_Storage and its
                // reduction percentage has just changed.
                for (int a = 0; a < GameMgr.Instance._BuildingMgr.List_Building.Count; a++)
                {
                    GameMgr.Instance._BuildingMgr.List_Building[a].StorageCheck(true);
                }
            }
            else if (m_BuildIndex == 47)
            {
                m_BuildUI.transform.localPosition = new Vector3(m_BuildUI.transform.localPosition.x, -12f, 0f);
                m_Box2D.size = new Vector2(m_Box2D.size.x, 1.3f);
                // Part 2 gets the level 2 art here, because the part sprites are not handled by
                // BuildImgSet.
                m_BuildParts.Spr_Parts[2].sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build47_2_2");
                    m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.None, "C", TextColor.Green);
                StorageCheck(true);
            }
            else if (m_BuildIndex == 51)
            {
                m_Box2D.size = new Vector2(m_Box2D.size.x, 1.5f);
                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "C", TextColor.None);
            }
            else if (m_BuildIndex == 52)
            {
                m_BuildParts.Obj_Effect[0].SetActive(false);
                m_BuildParts.Obj_Effect[1].SetActive(true);

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "C", TextColor.None);
            }
            else if (m_BuildIndex == 53)
            {
                m_BuildUI.transform.localPosition = new Vector3(m_BuildUI.transform.localPosition.x, 165f, 0f);
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 165f, 0f);

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.None, "C", TextColor.Green);
                StorageCheck(true);
            }
            else if (m_BuildIndex == 60)
            {
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 82f, 0f);
                m_BuildParts.Spr_Parts[0].transform.localPosition = new Vector3(m_BuildParts.Spr_Parts[0].transform.localPosition.x, 0.8f, m_BuildParts.Spr_Parts[0].transform.localPosition.z);

                m_BuildParts.Obj_Effect[0].SetActive(false);
                m_BuildParts.Obj_Effect[1].SetActive(true);

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "C", TextColor.None);
            }
            else if (m_BuildIndex == 61)
            {
                m_BuildParts.Spr_Parts[0].gameObject.SetActive(true);
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 35f, 0f);
                m_Box2D.size = new Vector2(m_Box2D.size.x, 1.8f);

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "C", TextColor.None);

                GameMgr.Instance._HeroAbility.InfoTxtUpdate();
                GameMgr.Instance._HeroAbility.LevelUpEffect(m_CardInfo.Effect_ValueA);
            }
            else if (m_BuildIndex == 66)
            {
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 57f, 0f);
                m_Box2D.size = new Vector2(m_Box2D.size.x, 1.7f);

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "C", TextColor.None);
                GameMgr.Instance._CurDeck.AllListRefresh();
            }
            else if (m_BuildIndex == 67)
            {
                m_BuildUI.transform.localPosition = new Vector3(m_BuildUI.transform.localPosition.x, 2f, 0f);
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, -2f, 0f);
                m_Box2D.size = new Vector2(m_Box2D.size.x, 1.4f);

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.None, "C", TextColor.Green);
                StorageCheck(true);
            }
            else if (m_BuildIndex == 70)
            {
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 100f, 0f);

                m_Box2D.offset = new Vector2(0f, 1f);
                m_Box2D.size = new Vector2(m_Box2D.size.x, 2.0f);

                m_BuildParts.Spr_Parts[1].gameObject.SetActive(true);

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "C", TextColor.None);
            }
            else if (m_BuildIndex == 75)
            {
                if (m_CardInfo.Upgrade)
                {
                    m_BuildParts.Obj_Effect[0].SetActive(false);
                    m_BuildParts.Obj_Effect[1].SetActive(false);
                }
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 12f, 0f);
                m_Box2D.size = new Vector2(m_Box2D.size.x, 1.4f);

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.None, "C", TextColor.Green);
                StorageCheck(true);
            }
            else if (m_BuildIndex == 82)
            {
                m_BuildUI.transform.localPosition = new Vector3(m_BuildUI.transform.localPosition.x, 26f, 0f);
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 22f, 0f);

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.None, "C", TextColor.Green);
                StorageCheck(true);
            }
            else if (m_BuildIndex == 83)
            {
                m_BuildUI.transform.position = new Vector3(m_BuildUI.transform.position.x, m_BuildUI.transform.position.y + 2f, 0f);
                m_RepairUI.transform.position = m_BuildUI.transform.position;

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.None, "C", TextColor.Green);
                StorageCheck(true);
            }
            else if (m_BuildIndex == 88)
            {
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 50f, 0f);
                // Effect_ValueA is set back to the base value before the loop, so the debuff
                // stripped from each enemy equals what was applied. This totem is then removed and
                // re-added with the upgraded value, and enemies get a fresh AtkDown built from the
                // new List_Totem total with a duration argument of 300.
                m_CardInfo.Effect_ValueA = GameMgr.Instance._DeckMgr.List_CardDB[m_CardInfo.Index].Effect_ValueA;
                int _value = 0;
                for (int a = 0; a < GameMgr.Instance._WaveMgr.List_Enemy.Count; a++)
                {
                    if (GameMgr.Instance._WaveMgr.List_Enemy[a].obj.activeSelf == true)
                    {
                        if (GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.m_TotemCheck)
                        {
                            GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.m_TotemCheck = false;
                            _value = GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Totem);
                            GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.TotemOff(-_value);
                        }
                    }
                }

                GameMgr.Instance._BuildingMgr.List_Totem.Remove(this);
                m_CardInfo.Effect_ValueA = GameMgr.Instance._DeckMgr.List_CardUpDB[m_CardInfo.Index].Effect_ValueA;
                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "C", TextColor.None);

                GameMgr.Instance._BuildingMgr.List_Totem.Add(this);
                if (GameMgr.Instance._BuildingMgr.List_Totem.Count != 0)
                {
                    for (int a = 0; a < GameMgr.Instance._WaveMgr.List_Enemy.Count; a++)
                    {
                        if (GameMgr.Instance._WaveMgr.List_Enemy[a].obj.activeSelf == true)
                        {
                            if (GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.m_TotemCheck == false)
                            {
                                GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.m_TotemCheck = true;
                                _value = GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Totem);
                                GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.BuffSet(BuffIdx.AtkDown, -_value, 300f);
                            }
                        }
                    }
                }

            }
            else if (m_BuildIndex == 100)
            {
                // Index 100 works the other way from 19: its ValueB lowers the draw count. The
                // base amount is given back, the upgraded one taken, and the result clamped at
                // zero. Example: draw 3, base 1, upgraded 2 gives 3 + 1 - 2 = 2.
                m_BuildParts.Obj_Effect[1].gameObject.SetActive(true);
                GameMgr.Instance._CurDeck.m_DrawCardNum += GameMgr.Instance._DeckMgr.List_CardDB[m_CardInfo.Index].Effect_ValueB;
                GameMgr.Instance._CurDeck.m_DrawCardNum -= m_CardInfo.Effect_ValueB;
                if (GameMgr.Instance._CurDeck.m_DrawCardNum < 0)
                {
                    GameMgr.Instance._CurDeck.m_DrawCardNum = 0;
                }
                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "B", TextColor.Green);
            }
            else if (m_BuildIndex == 101)
            {
                m_BuildUI.transform.localPosition = new Vector3(m_BuildUI.transform.localPosition.x, m_BuildUI.transform.localPosition.y + 40f, 0f);
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, m_RepairUI.transform.localPosition.y + 40f, 0f);

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.None, "C", TextColor.Green);
                StorageCheck(true);
            }
            else if (m_BuildIndex == 107)
            {
                m_BuildUI.transform.localPosition = new Vector3(m_BuildUI.transform.localPosition.x, m_BuildUI.transform.localPosition.y + 80f, 0f);
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, m_RepairUI.transform.localPosition.y + 40f, 0f);

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.None, "C", TextColor.Green);
                StorageCheck(true);
            }
            else if (m_BuildIndex == 118)
            {
                // Index 118 switches to the level 2 Spine data and material. Initialize(true)
                // rebuilds the skeleton, which is why flipX is set again straight after.
                m_SpineAni.GetComponent<MeshRenderer>().material = m_MatLV2;
                m_SpineAni.skeletonDataAsset = m_SpineLV2;
                m_SpineAni.Initialize(true);
                // Facing depends on the side of x = 0: x > 0 keeps the default, and x at or below
                // zero flips.
                m_SpineAni.skeleton.flipX = m_Tf.position.x > 0f ? false : true;
                m_BuildingGlow.GlowSet(Func.Instance.LoadSprite("GameScene/Map/Building/Build118_2"));
                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "C", TextColor.None);

                StorageCheck(true);
            }
            else if (m_BuildIndex == 119)
            {
                m_BuildUI.transform.localPosition = new Vector3(m_BuildUI.transform.localPosition.x, m_BuildUI.transform.localPosition.y + 50f, 0f);

                m_SpineAni.skeleton.SetSkin("level2");
                m_Animator.Play("DocchiLevel2");
                m_BuildingGlow.GlowSet(Func.Instance.LoadSprite("GameScene/Map/Building/Build119_2"));
                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "B", TextColor.Green, "C", TextColor.None);
                StorageCheck(true);
            }
            else if (m_BuildIndex == 122)
            {
                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "C", TextColor.None);

            }
            else if (m_BuildIndex == 129)
            {
                // Index 129 costs tax and adds population. Level-up refunds the base tax cost and
                // removes the base population, then charges the upgraded cost and adds the
                // upgraded population.
                GameMgr.Instance._GoldUI.TaxValueUpdate(GameMgr.Instance._DeckMgr.List_CardDB[m_CardInfo.Index].Effect_ValueB);
                GameMgr.Instance._PopUI.MaxPopUpdate(-GameMgr.Instance._DeckMgr.List_CardDB[m_CardInfo.Index].Effect_ValueA);

                GameMgr.Instance._GoldUI.TaxValueUpdate(-m_CardInfo.Effect_ValueB);
                GameMgr.Instance._PopUI.MaxPopUpdate(m_CardInfo.Effect_ValueA);

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "B", TextColor.Green);
            }
            else if (m_BuildIndex == 135)
            {
                m_BuildParts.transform.localPosition = new Vector3(0, 0.28f, 0);
                m_BuildUI.transform.localPosition = new Vector3(m_BuildUI.transform.localPosition.x, m_BuildUI.transform.localPosition.y + 50f, 0f);

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "B", TextColor.Green, "C", TextColor.None);
                StorageCheck(true);

            }
            else if (m_BuildIndex == 139)
            {
                m_BuildUI.transform.localPosition = new Vector3(m_BuildUI.transform.localPosition.x, m_BuildUI.transform.localPosition.y + 70f, 0f);

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "B", TextColor.None, "C", TextColor.None);
                StorageCheck(true);

            }
            else if (m_BuildIndex == 148)
            {
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 150f, 0f);
                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "B", TextColor.None);
            }
            else if (m_BuildIndex == 149)
            {
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 150f, 0f);
                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "B", TextColor.None);

                // The manager recomputes fortress totals after the upgrade.
                GameMgr.Instance._BuildingMgr.FortressUpdate();
            }
            else if (m_BuildIndex == 150)
            {
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 150f, 0f);
                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "B", TextColor.None);
            }
            else if (m_BuildIndex == 155)
            {
                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.Green, "C", TextColor.Green);
                StorageCheck(true);
            }
            else if (m_BuildIndex == 158)
            {
                m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, m_RepairUI.transform.localPosition.y + 20f, 0f);
                m_BuildUI.transform.localPosition = new Vector3(m_BuildUI.transform.localPosition.x, m_BuildUI.transform.localPosition.y + 20f, 0f);

                m_BuildParts.Obj_Effect[0].SetActive(false);
                m_BuildParts.Obj_Effect[2].SetActive(true);

                m_CardInfo.Description = m_CardInfo.ColorSave(m_CardInfo.Description, "A", TextColor.None, "C", TextColor.Green);
                StorageCheck(true);
            }

            // Buildings without a Spine animation refresh their glow from the new sprite; Spine
            // buildings set their glow inside their own branch.
            if (m_SpineAni == null)
            {
                m_BuildingGlow.GlowSet(Spr_Building.sprite);
            }
            m_BuildInfo.BuildInfoUpdate();

        }
    }

    //게임오버
    public void BuildingGameOver()
    {
        // Stops the gauge or timer and tells each UI that exists to switch to its game over state.
        Timing.KillCoroutines(m_CorHandle);

        if (m_BuildUI != null)
        {

            m_BuildUI.GameOverSet();
        }

        if (m_StoneUI != null)
        {

            m_StoneUI.GameOverSet();
        }

        if (m_RepairUI != null)
        {

            m_RepairUI.GameOverSet();
        }

    }


    //근처에 창고가 있는지 판단하여 건설시간 변동
    public void StorageCheck(bool check)
    {

        // With check false and no storage buildings, the time is left as it is; otherwise it is
        // rebuilt from m_CheckTimeBackUp. Each List_Storage entry within 3.8 units on x multiplies
        // it by (1 - ValueA / 100). Example: a backup of 10 with two nearby entries of 20 and 10
        // gives 10 * 0.8 * 0.9 = 7.2.
        if (GameMgr.Instance._BuildingMgr.List_Storage.Count != 0 || check)
        {

            float stepX = 1f;
            for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Storage.Count; i++)
            {
                if (Func.Instance.DistanceX((Vector2)m_Tf.position, (Vector2)GameMgr.Instance._BuildingMgr.List_Storage[i].m_Tf.position) < 3.8f)
                {

                    stepX *= (1f - GameMgr.Instance._BuildingMgr.List_Storage[i].m_CardInfo.Effect_ValueA * 0.01f);
                }
            }
            m_CheckTime = m_CheckTimeBackUp * stepX;
            // A factor turns negative when an entry's ValueA exceeds 100, so the result is clamped
            // at zero.
            if (m_CheckTime < 0f)
            {
                m_CheckTime = 0f;
            }
            // Refreshes the info UI, so m_BuildInfo must already exist when this is called.
            m_BuildInfo.BuildInfoUpdate();
        }
    }

    //건설, 공사중 이펙트 출력
    public void BuildEffect(int index, bool _upgrade, List<GroundTile> _list)
    {
        // Sets up a newly placed building. It records the wave and clock, claims the ground tiles,
        // loads the base card data and cycle time, creates the repair and info UIs, then applies
        // the setup for its index.
        BuildWave = GameMgr.Instance._WaveMgr.m_WaveIndex;
        StartTime = (int)GameMgr.Instance._EventMgr.m_Time;

        // The caller's list is kept by reference, and each tile in it is flagged as built on.
        List_GroundTile = _list;
        for (int a = 0; a < List_GroundTile.Count; a++)
        {
            List_GroundTile[a].m_BuildingCheck = true;
        }
        // Components are looked up only when not already assigned, so setup still works when the
        // serialized or cached references are missing.
        if (Spr_Building == null)
        {

            Spr_Building = GetComponent<SpriteRenderer>();
        }
        if (m_Tf == null)
        {

            m_Tf = transform;
        }
        if (m_Box2D == null)
        {

            m_Box2D = GetComponent<BoxCollider2D>();
        }

        m_BuildIndex = index;
        // Starts from the base card; BuildingLevelUp later replaces it with the upgraded entry.
        m_CardInfo = GameMgr.Instance._DeckMgr.List_CardDB[index];

        m_CheckTime = m_CardInfo.Effect_ValueC;
        m_CheckTimeBackUp = m_CheckTime;

        // Every building gets a RepairUI before the per-index branches, several of which move it
        // by local y.
        GameObject _goRepairUI = Instantiate(GameMgr.Instance._BuildUIMgr.pf_RepairUI.gameObject, GameMgr.Instance._BuildUIMgr.Tf);
        m_RepairUI = _goRepairUI.GetComponent<RepairUI>();
        _goRepairUI.transform.position = new Vector3(m_Tf.position.x, m_Tf.position.y + 1.5f, 0);
        m_RepairUI.Init(this);


        GameObject _goBuildInfo = Instantiate(GameMgr.Instance._BuildUIMgr.pf_BuildInfo.gameObject, new Vector3(0, 0, 0), Quaternion.identity, GameMgr.Instance._BuildUIMgr.Tf);
        BuildInfoUI _buildInfo = _goBuildInfo.GetComponent<BuildInfoUI>();

        // m_BuildInfo is assigned before StorageCheck(false), which refreshes it.
        _buildInfo.BuildInfoInit(this, m_Tf.position.x);
        m_BuildInfo = _buildInfo;
        StorageCheck(false);

        Log_Controller.Log(m_CardInfo.Name + " 건설");

        //시청
        if (m_BuildIndex == 3)
        {
            // Adds this building's tax and population and shows a population popup just above and
            // to the right of it.
            BuildImgSet(1);
            GameMgr.Instance._GoldUI.TaxValueUpdate(m_CardInfo.Effect_ValueA);
            GameMgr.Instance._PopUI.MaxPopUpdate(m_CardInfo.Effect_ValueB);
            GameMgr.Instance._BEffectMgr.ActivePopBonus(new Vector3(m_Tf.position.x + 0.2f, m_Tf.position.y + 1f, 0f), m_CardInfo.Effect_ValueB);
        }
        else if (index == 14)//채석장
        {

            m_SpineAni.skeleton.flipX = m_Tf.position.x > 0f ? false : true;
            m_SpineAni.skeleton.SetSkin("level1");

            Spr_Building.enabled = true;
            // The Stone on the sprite object gets the sprite and this building; index 118 finds
            // its Stone on the sprite's parent instead.
            m_Stone = Spr_Building.gameObject.GetComponent<Stone>();
            m_Stone.m_Spr = Spr_Building;
            m_Stone.StoneInit(this);

            // MakeUI comes before the coroutine, because the gauge coroutine updates m_BuildUI
            // from its first step.
            MakeUI(new Vector3(m_Tf.position.x, 0.1f, 0f));
            m_CorHandle = Timing.RunCoroutine(BuildEffect17C());


        }
        else if (index == 17)//곡식창고
        {
            // With no buildings in List_Granary the multiplier is 1; otherwise the manager's
            // GetListValue total is used. Example: a base ValueA of 3 with a total of 2 gives
            // ValueA 6.
            int _value = GameMgr.Instance._BuildingMgr.List_Granary.Count == 0 ? 1 : GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Granary);
            m_CardInfo.Effect_ValueA = GameMgr.Instance._DeckMgr.List_CardDB[m_CardInfo.Index].Effect_ValueA * _value;
            // Farms register in List_Farm so that granary changes can refresh their info.
            GameMgr.Instance._BuildingMgr.List_Farm.Add(this);

            MakeUI(new Vector3(m_Tf.position.x, -0.2f, 0f));
            m_CorHandle = Timing.RunCoroutine(BuildEffect17C());

        }
        else if (index == 19)//망루
        {
            m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 13f, 0f);
            GameMgr.Instance._CurDeck.m_DrawCardNum += m_CardInfo.Effect_ValueA;

        }
        else if (index == 20)//장인의집
        {
            m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 53f, 0f);
            MakeUI(new Vector3(m_Tf.position.x, 0.6f, 0f));
            m_CorHandle = Timing.RunCoroutine(BuildEffect17C());
        }
        else if (index == 22)//오벨리스크
        {
            m_BuildParts.Obj_Effect[0].SetActive(true);
            m_SpineParts = m_BuildParts.Obj_Effect[0].GetComponent<SkeletonAnimation>();
            m_SpineParts.AnimationState.SetAnimation(0, "idle", true);

            MakeUI(new Vector3(m_Tf.position.x, -0.6f, 0f));
            m_CorHandle = Timing.RunCoroutine(BuildEffect17C());
        }
        else if (index == 27)//포도밭
        {
            MakeUI(new Vector3(m_Tf.position.x, -0.4f, 0f));
            m_CorHandle = Timing.RunCoroutine(BuildEffect17C());
        }
        else if (index == 36)//주세소
        {
            // Tax offices join the manager's list and then compute their tax from the current
            // maximum population.
            GameMgr.Instance._BuildingMgr.List_TaxOffice.Add(this);
            BuildEffect36();
        }
        else if (index == 38)//창고
        {
            m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 27f, 0f);

            // A new granary makes each farm refresh its info.
            GameMgr.Instance._BuildingMgr.List_Granary.Add(this);
            for (int a = 0; a < GameMgr.Instance._BuildingMgr.List_Farm.Count; a++)
            {
                GameMgr.Instance._BuildingMgr.List_Farm[a].m_BuildInfo.BuildInfoUpdate();
            }
        }
        else if (index == 39)//감시탑
        {
            if (m_BuildIndex == 39)
            {
                // Effect_ValueF keeps the cycle time as it stood after the storage adjustment
                // above.
                m_CardInfo.Effect_ValueF = m_CheckTime;
            }
            m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 82f, 0f);


            // The range is configured before the tower coroutine starts, because the coroutine
            // reads its unit list every step.
            m_BuildingRange.AttackRangeSet(this);

            m_CorHandle = Timing.RunCoroutine(BuildEffect39C());
        }
        else if (index == 44)//벌집
        {
            m_BuildParts.Spr_Parts[0].gameObject.SetActive(true);
            m_BuildParts.Spr_Parts[0].gameObject.GetComponent<Animator>().Play("BeeIdle_Comb");
            MakeUI(new Vector3(m_Tf.position.x, -0.4f, 0f));
            m_CorHandle = Timing.RunCoroutine(BuildEffect17C());
        }
        else if (index == 46)//고문실, 뽀시래기 건물의 방어력 증가,쿨다운 감소
        {
            // Joining List_Storage makes every building in List_Building recompute its cycle time.
            GameMgr.Instance._BuildingMgr.List_Storage.Add(this);
            for (int a = 0; a < GameMgr.Instance._BuildingMgr.List_Building.Count; a++)
            {
                GameMgr.Instance._BuildingMgr.List_Building[a].StorageCheck(true);
            }

        }
        else if (index == 47)//장비공장
        {
            MakeUI(new Vector3(m_Tf.position.x, -0.4f, 0f));
            m_CorHandle = Timing.RunCoroutine(BuildEffect47C());
        }
        else if (index == 51)
        {
            //병원
            GameMgr.Instance._ProductMgr.m_HuntBonusValue += m_CardInfo.Effect_ValueA;
        }
        else if (index == 52)//공장
        {
            if (m_CardInfo.Upgrade == false)
            {

                m_BuildParts.Obj_Effect[0].SetActive(true);
            }
            else
            {

                m_BuildParts.Obj_Effect[1].SetActive(true);
            }
            m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 86f, 0f);
            GameMgr.Instance._BuildingMgr.List_Factory.Add(this);
        }
        else if (index == 53)//감옥
        {
            m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 100f, 0f);
            MakeUI(new Vector3(m_Tf.position.x, 1.1f, 0f));
            m_CorHandle = Timing.RunCoroutine(BuildEffect47C());
        }
        else if (index == 60)//목욕탕
        {
            m_BuildParts.Obj_Effect[0].SetActive(true);
            GameMgr.Instance._BuildingMgr.List_BathHouse.Add(this);
        }
        else if (index == 61)//운동장
        {
            GameMgr.Instance._BuildingMgr.List_Square.Add(this);
            GameMgr.Instance._HeroAbility.LevelUpEffect(m_CardInfo.Effect_ValueA);
            GameMgr.Instance._HeroAbility.InfoTxtUpdate();
        }
        else if (index == 66)//목수
        {
            GameMgr.Instance._BuildingMgr.List_Carpenter.Add(this);
            GameMgr.Instance._CurDeck.AllListRefresh();
        }
        else if (index == 67)//경비대
        {
            MakeUI(new Vector3(m_Tf.position.x, -0.05f, 0f));
            m_CorHandle = Timing.RunCoroutine(BuildEffect47C());
        }
        else if (index == 70)//마구간
        {
            m_BuildParts.Spr_Parts[0].gameObject.SetActive(true);

            m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 31f, 0f);
            GameMgr.Instance._BuildingMgr.List_Stable.Add(this);
        }
        else if (index == 75)//하수구
        {
            m_BuildParts.Obj_Effect[0].SetActive(true);
            MakeUI(new Vector3(m_Tf.position.x, 0.2f, 0f));
            m_CorHandle = Timing.RunCoroutine(BuildEffect47C());
        }
        else if (index == 82)//주술사
        {
            m_BuildParts.Spr_Parts[0].gameObject.SetActive(true);
            MakeUI(new Vector3(m_Tf.position.x, -0.2f, 0f));
            m_CorHandle = Timing.RunCoroutine(BuildEffect47C());
        }
        else if (index == 83)//평화조약
        {
            MakeUI(new Vector3(m_Tf.position.x, 3.5f, 0f));

            m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 320, 0);
            m_CorHandle = Timing.RunCoroutine(BuildEffect47C());
        }
        else if (index == 88)//수호 토템
        {
            // Totem recompute: the debuff is stripped from every active enemy using the old total.
            // This totem is then added, and AtkDown is reapplied with the new total to every
            // active enemy that lacks it.
            int _value = 0;
            for (int a = 0; a < GameMgr.Instance._WaveMgr.List_Enemy.Count; a++)
            {
                if (GameMgr.Instance._WaveMgr.List_Enemy[a].obj.activeSelf == true)
                {
                    if (GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.m_TotemCheck)
                    {
                        GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.m_TotemCheck = false;
                        _value = GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Totem);
                        GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.TotemOff(-_value);
                    }
                }
            }

            GameMgr.Instance._BuildingMgr.List_Totem.Add(this);
            if (GameMgr.Instance._BuildingMgr.List_Totem.Count != 0)
            {
                for (int a = 0; a < GameMgr.Instance._WaveMgr.List_Enemy.Count; a++)
                {
                    if (GameMgr.Instance._WaveMgr.List_Enemy[a].obj.activeSelf == true)
                    {
                        if (GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.m_TotemCheck == false)
                        {
                            GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.m_TotemCheck = true;
                            _value = GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Totem);
                            GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.BuffSet(BuffIdx.AtkDown, -_value, 300f);
                        }
                    }
                }
            }

        }
        else if (index == 100)//병력 대기소
        {
            // Effect 2 is shown and effect 1 hidden at construction; repair and level-up switch
            // these effects differently.
            m_BuildParts.Obj_Effect[2].gameObject.SetActive(true);
            m_BuildParts.Obj_Effect[1].gameObject.SetActive(false);
            GameMgr.Instance._BuildingMgr.List_Wharf.Add(this);

            // The draw count drops by ValueB and is clamped at zero.
            GameMgr.Instance._CurDeck.m_DrawCardNum -= m_CardInfo.Effect_ValueB;
            if (GameMgr.Instance._CurDeck.m_DrawCardNum < 0)
            {

                GameMgr.Instance._CurDeck.m_DrawCardNum = 0;
            }
        }
        else if (index == 101)//활터
        {
            MakeUI(new Vector3(m_Tf.position.x, -0.1f, 0f));
            m_CorHandle = Timing.RunCoroutine(BuildEffect47C());
        }
        else if (index == 107)//대장간
        {
            MakeUI(new Vector3(m_Tf.position.x, 0.3f, 0f));
            m_CorHandle = Timing.RunCoroutine(BuildEffect47C());
        }
        else if (index == 118)//약초 채집소
        {

            m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 130f, 0f);
            m_SpineAni.skeleton.flipX = m_Tf.position.x > 0f ? false : true;

            Spr_Building.enabled = true;
            m_Stone = Spr_Building.transform.parent.GetComponent<Stone>();
            m_Stone.m_Spr = Spr_Building;
            m_Stone.StoneInit(this);
            MakeUI(new Vector3(m_Tf.position.x, 1.9f, 0f));
            m_CorHandle = Timing.RunCoroutine(BuildEffect17C());
        }
        else if (index == 119)//구유
        {

            m_SpineAni.skeleton.SetSkin("level1");

            m_Animator.gameObject.SetActive(true);
            // On the left half the animator object is mirrored by a 180 degree turn around y.
            if (m_Tf.position.x < 0f)
            {
                m_Animator.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
            }
            m_Animator.Play("DocchiLevel1");


            m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 130f, 0f);
            m_SpineAni.skeleton.flipX = m_Tf.position.x > 0f ? false : true;

            MakeUI(new Vector3(m_Tf.position.x, 1.2f, 0f));
            m_CorHandle = Timing.RunCoroutine(BuildEffect17C());
        }
        else if (index == 122)//묘지
        {
            GameMgr.Instance._BuildingMgr.List_Graveyard.Add(this);

            m_BuildParts.Spr_Parts[0].gameObject.SetActive(true);
        }
        else if (index == 129)
        {

            GameMgr.Instance._GoldUI.TaxValueUpdate(-m_CardInfo.Effect_ValueB);
            GameMgr.Instance._PopUI.MaxPopUpdate(m_CardInfo.Effect_ValueA);
            // The popup is given the negated tax cost.
            GameMgr.Instance._BEffectMgr.ActivePopBonus(new Vector3(m_Tf.position.x + 0.2f, m_Tf.position.y + 1f, 0f), -m_CardInfo.Effect_ValueB);

        }
        else if (index == 135)
        {

            MakeUI(new Vector3(m_Tf.position.x, -0.1f, 0f));
            m_CorHandle = Timing.RunCoroutine(BuildEffect47C());
        }
        else if (index == 139)
        {

            MakeUI(new Vector3(m_Tf.position.x, 1f, 0f));
            m_CorHandle = Timing.RunCoroutine(BuildEffect17C());
        }
        else if (index == 148)
        {

            m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 130f, 0f);

            m_BuildParts.Obj_Effect[0].gameObject.SetActive(true);
            m_BuildParts.Obj_Effect[1].gameObject.SetActive(true);
            GameMgr.Instance._BuildingMgr.List_Bazzar.Add(this);
        }
        else if (index == 149)
        {
            m_BuildParts.Obj_Effect[0].gameObject.SetActive(true);
            m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 130f, 0f);
            GameMgr.Instance._BuildingMgr.List_Fortress.Add(this);
            GameMgr.Instance._BuildingMgr.FortressUpdate();
        }
        else if (index == 150)
        {

            m_RepairUI.transform.localPosition = new Vector3(m_RepairUI.transform.localPosition.x, 50f, 0f);
            GameMgr.Instance._BuildingMgr.List_University.Add(this);
        }
        else if (index == 155)
        {
            MakeUI(new Vector3(m_Tf.position.x, 0.7f, 0f));
            // Index 155 puts the repair UI at the build UI's local position, which MakeUI has just
            // set.
            m_RepairUI.transform.localPosition = m_BuildUI.transform.localPosition;
            m_CorHandle = Timing.RunCoroutine(BuildEffect17C());
        }
        else if (index == 158)
        {
            m_BuildParts.Obj_Effect[0].SetActive(true);
            m_BuildParts.Obj_Effect[1].SetActive(true);
            MakeUI(new Vector3(m_Tf.position.x, -1f, 0f));
            m_CorHandle = Timing.RunCoroutine(BuildEffect17C());
        }


        // Plain buildings take their glow from the sprite. Spine buildings are mirrored by side,
        // with 118, 14 and 119 using the opposite sense to the rest. Example: at x = 2 those three
        // get FlipX(false) and the others FlipX(true).
        if (m_SpineAni == null)
        {
            m_BuildingGlow.GlowSet(Spr_Building.sprite);
        }
        else
        {
            if (m_BuildIndex == 118 || m_BuildIndex == 14 || m_BuildIndex == 119)
            {
                m_BuildingGlow.FlipX(m_Tf.position.x > 0f ? false : true);
            }
            else
            {

                m_BuildingGlow.FlipX(m_Tf.position.x > 0f ? true : false);
            }
        }

        // The level-up runs last, so its branches find the base tax, draw count and list entries
        // already applied when they swap them.
        if (_upgrade)
        {

            BuildingLevelUp();
        }
    }

    //건물 작동 종료
    public void BuildingStop()
    {
        // Turns the building off without removing it, for both destruction and Demolish. It sets
        // m_Destroy, greys the sprite (index 14 is greyed through Spine below), moves the object
        // to layer 10 and stops the coroutine. It then reverses the per-index effects that
        // BuildEffect and BuildRepair applied.
        m_Destroy = true;
        if (m_BuildIndex != 14)
        {
            if (Spr_Building != null)
            {

                Spr_Building.material = Func.Instance._collector.Mat_SprDefault;
                Spr_Building.color = new Color32(95, 95, 95, 255);
            }
        }

        gameObject.layer = 10;  //적들과 충돌 방지

        m_BuildInfo.BuildDestroy();
        Log_Controller.Log(m_CardInfo.Name + " 파괴");

        if (m_BuildUI != null)
        {
            m_BuildUI.BuildingStop();
        }
        // Killing m_CorHandle stops the gauge; m_CorCheck and m_SaveTime keep their values until a
        // coroutine starts again.
        Timing.KillCoroutines(m_CorHandle);

        if (m_BuildIndex == 3)
        {
            // Removes the current, possibly upgraded, tax and population values, which are the
            // ones level-up left applied.
            GameMgr.Instance._GoldUI.TaxValueUpdate(-m_CardInfo.Effect_ValueA);
            GameMgr.Instance._PopUI.MaxPopUpdate(-m_CardInfo.Effect_ValueB);

        }
        else if (m_BuildIndex == 14)//채석장
        {
            m_SpineAni.skeleton.SetColor(new Color(0.5f, 0.5f, 0.5f, 1f));
        }
        else if (m_BuildIndex == 19)//망루
        {
            GameMgr.Instance._CurDeck.m_DrawCardNum--;
        }
        else if (m_BuildIndex == 22)//오벨리스크
        {
            m_BuildParts.Obj_Effect[0].SetActive(false);
        }
        else if (m_BuildIndex == 36) //세무소
        {
            if (!m_CardInfo.Upgrade)
            {

                m_BuildParts.Spr_Parts[0].gameObject.SetActive(false);
            }

            // Takes back exactly the m_GoldValue the tax office last added.
            GameMgr.Instance._GoldUI.TaxValueUpdate(-m_GoldValue);
            GameMgr.Instance._BuildingMgr.List_TaxOffice.Remove(this);
        }
        else if (m_BuildIndex == 38) //창고
        {
            GameMgr.Instance._BuildingMgr.List_Granary.Remove(this);
            for (int a = 0; a < GameMgr.Instance._BuildingMgr.List_Farm.Count; a++)
            {

                GameMgr.Instance._BuildingMgr.List_Farm[a].m_BuildInfo.BuildInfoUpdate();
            }
        }
        else if (m_BuildIndex == 44) //벌집
        {
            m_BuildParts.Spr_Parts[0].gameObject.SetActive(false);
        }
        else if (m_BuildIndex == 46)//고문실, 뽀시래기 건물의 방어력 증가,쿨다운 감소
        {
            // Leaving List_Storage makes every building recompute its cycle time without this
            // reduction.
            GameMgr.Instance._BuildingMgr.List_Storage.Remove(this);
            for (int a = 0; a < GameMgr.Instance._BuildingMgr.List_Building.Count; a++)
            {

                GameMgr.Instance._BuildingMgr.List_Building[a].StorageCheck(true);
            }
        }
        else if (m_BuildIndex == 47)//장비공장
        {
            int a = 0;
            // Index 47 hides every child of its sprite object; repair re-enables its Spr_Parts
            // entries.
            Transform _parentsTf = Spr_Building.gameObject.transform;
            for (a = 0; a < _parentsTf.childCount; a++)
            {
                _parentsTf.GetChild(a).gameObject.SetActive(false);
            }
        }
        else if (m_BuildIndex == 51)
        {
            GameMgr.Instance._ProductMgr.m_HuntBonusValue -= m_CardInfo.Effect_ValueA;

        }
        else if (m_BuildIndex == 52)//공장
        {
            if (m_CardInfo.Upgrade == false)
            {

                m_BuildParts.Obj_Effect[0].SetActive(false);
            }
            else
            {

                m_BuildParts.Obj_Effect[1].SetActive(false);

            }
            GameMgr.Instance._BuildingMgr.List_Factory.Remove(this);

        }
        else if (m_BuildIndex == 60) //목욕탕
        {
            m_BuildParts.Obj_Effect[0].SetActive(false);
            m_BuildParts.Obj_Effect[1].SetActive(false);
            GameMgr.Instance._BuildingMgr.List_BathHouse.Remove(this);
        }
        else if (m_BuildIndex == 61) //운동장
        {
            m_BuildParts.Spr_Parts[0].gameObject.SetActive(false);
            GameMgr.Instance._BuildingMgr.List_Square.Remove(this);
            GameMgr.Instance._HeroAbility.InfoTxtUpdate();
        }
        else if (m_BuildIndex == 66) //목수
        {
            GameMgr.Instance._BuildingMgr.List_Carpenter.Remove(this);
            GameMgr.Instance._CurDeck.AllListRefresh();
        }
        else if (m_BuildIndex == 70) //마구간
        {
            m_BuildParts.Spr_Parts[0].gameObject.SetActive(false);
            m_BuildParts.Spr_Parts[1].gameObject.SetActive(false);
            GameMgr.Instance._BuildingMgr.List_Stable.Remove(this);
        }
        else if (m_BuildIndex == 75)//하수구
        {
            m_BuildParts.Obj_Effect[0].SetActive(false);

            m_BuildParts.Obj_Effect[1].SetActive(false);
        }
        else if (m_BuildIndex == 82) //주술사
        {
            m_BuildParts.Spr_Parts[0].gameObject.SetActive(false);
        }
        else if (m_BuildIndex == 88) //수호 토템
        {

            // Strips the debuff using the total that still includes this totem, removes the totem,
            // then reapplies AtkDown with the reduced total if any totems remain.
            int _value = 0;
            for (int a = 0; a < GameMgr.Instance._WaveMgr.List_Enemy.Count; a++)
            {
                if (GameMgr.Instance._WaveMgr.List_Enemy[a].obj.activeSelf)
                {
                    if (GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.m_TotemCheck)
                    {
                        GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.m_TotemCheck = false;
                        _value = GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Totem);
                        GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.TotemOff(-_value);
                    }
                }
            }
            GameMgr.Instance._BuildingMgr.List_Totem.Remove(this);

            if (GameMgr.Instance._BuildingMgr.List_Totem.Count != 0)
            {
                for (int a = 0; a < GameMgr.Instance._WaveMgr.List_Enemy.Count; a++)
                {
                    if (GameMgr.Instance._WaveMgr.List_Enemy[a].obj.activeSelf == true)
                    {
                        if (GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.m_TotemCheck == false)
                        {
                            GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.m_TotemCheck = true;
                            _value = GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Totem);
                            GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.BuffSet(BuffIdx.AtkDown, -_value, 300f);
                        }
                    }
                }
            }
        }
        else if (m_BuildIndex == 100) //보급소
        {
            m_BuildParts.Obj_Effect[0].gameObject.SetActive(false);
            m_BuildParts.Obj_Effect[1].gameObject.SetActive(false);
            m_BuildParts.Obj_Effect[2].gameObject.SetActive(false);

            GameMgr.Instance._BuildingMgr.List_Wharf.Remove(this);
            // Gives back the ValueB that construction took from the draw count.
            GameMgr.Instance._CurDeck.m_DrawCardNum += m_CardInfo.Effect_ValueB;
        }
        else if (m_BuildIndex == 118)//약초 채집소
        {

            m_SpineAni.skeleton.SetColor(new Color(0.5f, 0.5f, 0.5f, 1f));
        }
        else if (m_BuildIndex == 119)//구유
        {

            m_Animator.gameObject.SetActive(false);
            m_SpineAni.skeleton.SetColor(new Color(0.5f, 0.5f, 0.5f, 1f));
        }
        else if (m_BuildIndex == 122)//영혼의 안식처(묘지)
        {
            GameMgr.Instance._BuildingMgr.List_Graveyard.Remove(this);

            m_BuildParts.Obj_Effect[0].SetActive(false);
            m_BuildParts.Spr_Parts[0].gameObject.SetActive(false);
        }
        else if (m_BuildIndex == 129)
        {
            GameMgr.Instance._GoldUI.TaxValueUpdate(m_CardInfo.Effect_ValueB);
            GameMgr.Instance._PopUI.MaxPopUpdate(-m_CardInfo.Effect_ValueA);
        }
        else if (m_BuildIndex == 135)
        {

            m_BuildParts.gameObject.SetActive(false);
        }
        else if (m_BuildIndex == 148)//상점
        {
            m_BuildParts.Obj_Effect[0].gameObject.SetActive(false);
            m_BuildParts.Obj_Effect[1].gameObject.SetActive(false);
            GameMgr.Instance._BuildingMgr.List_Bazzar.Remove(this);
        }
        else if (m_BuildIndex == 149)
        {
            m_BuildParts.Obj_Effect[0].gameObject.SetActive(false);
            GameMgr.Instance._BuildingMgr.List_Fortress.Remove(this);
            GameMgr.Instance._BuildingMgr.FortressUpdate();
        }
        else if (m_BuildIndex == 150) //대학
        {
            GameMgr.Instance._BuildingMgr.List_University.Remove(this);
        }
        else if (m_BuildIndex == 158) //영혼의 안식처2
        {

            m_BuildParts.Obj_Effect[0].gameObject.SetActive(false);
            m_BuildParts.Obj_Effect[1].gameObject.SetActive(false);
            m_BuildParts.Obj_Effect[2].gameObject.SetActive(false);
        }

    }

    //건물 수리
    public void BuildingRepair()
    {
        // Plays the build effect sized for this card, then calls BuildRepair after 4 s. The handle
        // is not stored in m_CorHandle, so killing m_CorHandle does not affect this delay.
        Timing.RunCoroutine(BuildingRepairC());
    }

    IEnumerator<float> BuildingRepairC()
    {
        GameMgr.Instance._BuildingMgr.MakeBuildEffect(m_Tf.position,
            GameMgr.Instance._BuildingMgr.ReturnBuildSize(m_CardInfo));
        yield return Timing.WaitForSeconds(4f);

        BuildRepair();

    }

    public void BuildRepair()
    {
        // Brings a stopped building back. It restores three hits, clears m_Destroy, resets the
        // colour and moves the object back to layer 13. It then re-applies each index's effects
        // and restarts its gauge or timer.
        m_BuildingDmg.ParticleOff();

        m_BuildingCount = 3;
        m_Destroy = false;

        if (Spr_Building != null)
        {

            Spr_Building.color = Collector.m_Col_Basic;
        }

        Log_Controller.Log(m_CardInfo.Name + " 수리");
        m_BuildInfo.BuildRepair();

        gameObject.layer = 13;

        if (m_BuildIndex == 3)
        {
            GameMgr.Instance._GoldUI.TaxValueUpdate(m_CardInfo.Effect_ValueA);
            GameMgr.Instance._PopUI.MaxPopUpdate(m_CardInfo.Effect_ValueB);
        }
        else if (m_BuildIndex == 14) //채석장
        {

            m_SpineAni.skeleton.SetColor(Collector.m_Col_Basic);
            // Index 14 puts its stone sprite back at local x -1.73 on the right half of the map or
            // 1.73 on the left, and 1.17 up.
            Spr_Building.transform.localPosition = new Vector3(m_Tf.position.x > 0f ? -1.73f : 1.73f, 1.17f, 0f);
            m_Stone.StoneInit(this);
            m_CorHandle = Timing.RunCoroutine(BuildEffect17C());
        }
        else if (m_BuildIndex == 17)//곡식창고
        {
            m_CorHandle = Timing.RunCoroutine(BuildEffect17C());

        }
        else if (m_BuildIndex == 19)//망루
        {
            GameMgr.Instance._CurDeck.m_DrawCardNum++;
        }
        else if (m_BuildIndex == 20)//장인의집
        {
            m_CorHandle = Timing.RunCoroutine(BuildEffect17C());
        }
        else if (m_BuildIndex == 22)//오벨리스크
        {
            m_BuildParts.Obj_Effect[0].SetActive(true);
            m_CorHandle = Timing.RunCoroutine(BuildEffect17C());
        }
        else if (m_BuildIndex == 27)//포도밭
        {
            MakeUI(new Vector3(m_Tf.position.x, -0.4f, 0f));
            m_CorHandle = Timing.RunCoroutine(BuildEffect17C());

        }
        else if (m_BuildIndex == 36) //세무소
        {
            if (!m_CardInfo.Upgrade)
            {

                m_BuildParts.Spr_Parts[0].gameObject.SetActive(true);
            }
            // m_GoldValue is zeroed because BuildingStop already took it back, so BuildEffect36
            // takes its first-time branch and adds the full tax once.
            m_GoldValue = 0;
            GameMgr.Instance._BuildingMgr.List_TaxOffice.Add(this);

            BuildEffect36();
        }
        else if (m_BuildIndex == 38) //창고
        {
            GameMgr.Instance._BuildingMgr.List_Granary.Add(this);
            for (int a = 0; a < GameMgr.Instance._BuildingMgr.List_Farm.Count; a++)
            {

                GameMgr.Instance._BuildingMgr.List_Farm[a].m_BuildInfo.BuildInfoUpdate();
            }

        }
        else if (m_BuildIndex == 39)//감시탑
        {
            m_CorHandle = Timing.RunCoroutine(BuildEffect39C());
        }
        else if (m_BuildIndex == 44) //벌집
        {
            m_BuildParts.Spr_Parts[0].gameObject.SetActive(true);
            m_BuildParts.Spr_Parts[0].gameObject.GetComponent<Animator>().Play("BeeIdle_Comb");
            m_CorHandle = Timing.RunCoroutine(BuildEffect17C());
        }
        else if (m_BuildIndex == 46)//고문실, 뽀시래기 건물의 방어력 증가,쿨다운 감소
        {
            GameMgr.Instance._BuildingMgr.List_Storage.Add(this);
            for (int a = 0; a < GameMgr.Instance._BuildingMgr.List_Building.Count; a++)
            {

                GameMgr.Instance._BuildingMgr.List_Building[a].StorageCheck(true);
            }
        }
        else if (m_BuildIndex == 47)//장비공장
        {
            int a = 0;
            Transform _parentsTf = Spr_Building.gameObject.transform;
            // Re-enables each part sprite before restarting the gauge.
            for (a = 0; a < m_BuildParts.Spr_Parts.Length; a++)
            {
                m_BuildParts.Spr_Parts[a].gameObject.SetActive(true);
            }
            m_CorHandle = Timing.RunCoroutine(BuildEffect47C());
        }
        else if (m_BuildIndex == 51)
        {
            GameMgr.Instance._ProductMgr.m_HuntBonusValue += m_CardInfo.Effect_ValueA;

        }
        else if (m_BuildIndex == 52)//공장
        {
            if (m_CardInfo.Upgrade == false)
            {
                m_BuildParts.Obj_Effect[0].SetActive(true);
            }
            else
            {

                m_BuildParts.Obj_Effect[1].SetActive(true);
            }
            GameMgr.Instance._BuildingMgr.List_Factory.Add(this);
        }
        else if (m_BuildIndex == 53)//감옥
        {
            m_CorHandle = Timing.RunCoroutine(BuildEffect47C());
        }
        else if (m_BuildIndex == 60) //목욕탕
        {
            GameMgr.Instance._BuildingMgr.List_BathHouse.Add(this);
            // Bathhouse shows effect 0 at level 1 and effect 1 at any higher level.
            if (m_BuildInfo.m_Level == 1)
            {
                m_BuildParts.Obj_Effect[0].SetActive(true);
            }
            else
            {
                m_BuildParts.Obj_Effect[1].SetActive(true);
            }
        }
        else if (m_BuildIndex == 61) //운동장
        {
            if (m_CardInfo.Upgrade)
            {

                m_BuildParts.Spr_Parts[0].gameObject.SetActive(true);
            }
            GameMgr.Instance._BuildingMgr.List_Square.Add(this);
            GameMgr.Instance._HeroAbility.LevelUpEffect(m_CardInfo.Effect_ValueA);
            GameMgr.Instance._HeroAbility.InfoTxtUpdate();
        }
        else if (m_BuildIndex == 66) //목수
        {
            GameMgr.Instance._BuildingMgr.List_Carpenter.Add(this);
            GameMgr.Instance._CurDeck.AllListRefresh();
        }
        else if (m_BuildIndex == 67) //경비대
        {
            m_CorHandle = Timing.RunCoroutine(BuildEffect47C());
        }
        else if (m_BuildIndex == 70) //마구간
        {
            m_BuildParts.Spr_Parts[0].gameObject.SetActive(true);
            if (m_CardInfo.Upgrade)
            {

                m_BuildParts.Spr_Parts[1].gameObject.SetActive(true);
            }
            GameMgr.Instance._BuildingMgr.List_Stable.Add(this);
        }
        else if (m_BuildIndex == 75)//하수구
        {
            m_CorHandle = Timing.RunCoroutine(BuildEffect47C());
            if (m_CardInfo.Upgrade)
            {
                m_BuildParts.Obj_Effect[1].SetActive(true);
            }
            else
            {
                m_BuildParts.Obj_Effect[0].SetActive(true);
            }
        }
        else if (m_BuildIndex == 82) //주술사
        {
            m_BuildParts.Spr_Parts[0].gameObject.SetActive(true);
            m_CorHandle = Timing.RunCoroutine(BuildEffect47C());
        }
        else if (m_BuildIndex == 83) //평화조약
        {
            m_CorHandle = Timing.RunCoroutine(BuildEffect47C());
        }
        else if (m_BuildIndex == 88)//수호 토템
        {

            // Same totem recompute as at construction: strip with the old total, add this totem,
            // reapply with the new total.
            int _value = 0;
            for (int a = 0; a < GameMgr.Instance._WaveMgr.List_Enemy.Count; a++)
            {
                if (GameMgr.Instance._WaveMgr.List_Enemy[a].obj.activeSelf == true)
                {
                    if (GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.m_TotemCheck)
                    {
                        GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.m_TotemCheck = false;
                        _value = GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Totem);
                        GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.TotemOff(-_value);
                    }
                }
            }

            GameMgr.Instance._BuildingMgr.List_Totem.Add(this);
            if (GameMgr.Instance._BuildingMgr.List_Totem.Count != 0)
            {
                for (int a = 0; a < GameMgr.Instance._WaveMgr.List_Enemy.Count; a++)
                {
                    if (GameMgr.Instance._WaveMgr.List_Enemy[a].obj.activeSelf == true)
                    {
                        if (GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.m_TotemCheck == false)
                        {
                            GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.m_TotemCheck = true;
                            _value = GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Totem);
                            GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.BuffSet(BuffIdx.AtkDown, -_value, 300f);
                        }
                    }
                }
            }
        }
        else if (m_BuildIndex == 100) //보급소
        {
            // Effect 2 is hidden and effect 0 shown, with effect 1 added only when upgraded;
            // ValueB is taken from the draw count again and clamped at zero.
            m_BuildParts.Obj_Effect[2].gameObject.SetActive(false);
            m_BuildParts.Obj_Effect[0].gameObject.SetActive(true);
            if (m_CardInfo.Upgrade)
            {
                m_BuildParts.Obj_Effect[1].gameObject.SetActive(true);
            }
            GameMgr.Instance._BuildingMgr.List_Wharf.Add(this);

            GameMgr.Instance._CurDeck.m_DrawCardNum -= m_CardInfo.Effect_ValueB;
            if (GameMgr.Instance._CurDeck.m_DrawCardNum < 0)
            {

                GameMgr.Instance._CurDeck.m_DrawCardNum = 0;
            }
        }
        else if (m_BuildIndex == 101)
        {
            m_CorHandle = Timing.RunCoroutine(BuildEffect47C());
        }
        else if (m_BuildIndex == 107)
        {

            m_CorHandle = Timing.RunCoroutine(BuildEffect47C());
        }
        else if (m_BuildIndex == 118)//약초 채집소
        {

            m_SpineAni.skeleton.SetColor(Collector.m_Col_Basic);
            m_Stone.StoneInit(this);
            m_CorHandle = Timing.RunCoroutine(BuildEffect17C());
        }
        else if (m_BuildIndex == 119)//구유
        {

            m_SpineAni.skeleton.SetColor(Collector.m_Col_Basic);
            m_CorHandle = Timing.RunCoroutine(BuildEffect17C());
            m_Animator.gameObject.SetActive(true);
            m_Animator.Play("DocchiLevel1");
        }
        else if (m_BuildIndex == 122)//영혼의 안식처(묘지)
        {
            GameMgr.Instance._BuildingMgr.List_Graveyard.Add(this);
            m_BuildParts.Obj_Effect[0].SetActive(true);
            m_BuildParts.Spr_Parts[0].gameObject.SetActive(true);
        }
        else if (m_BuildIndex == 129)
        {
            GameMgr.Instance._GoldUI.TaxValueUpdate(-m_CardInfo.Effect_ValueB);
            GameMgr.Instance._PopUI.MaxPopUpdate(m_CardInfo.Effect_ValueA);
        }
        else if (m_BuildIndex == 135)
        {

            m_BuildParts.gameObject.SetActive(true);
            m_CorHandle = Timing.RunCoroutine(BuildEffect47C());
        }
        else if (m_BuildIndex == 139)
        {

            m_CorHandle = Timing.RunCoroutine(BuildEffect17C());
        }
        else if (m_BuildIndex == 148)//상점
        {

            m_BuildParts.Obj_Effect[0].gameObject.SetActive(true);
            m_BuildParts.Obj_Effect[1].gameObject.SetActive(true);
            GameMgr.Instance._BuildingMgr.List_Bazzar.Add(this);
        }
        else if (m_BuildIndex == 149)
        {
            m_BuildParts.Obj_Effect[0].gameObject.SetActive(true);
            GameMgr.Instance._BuildingMgr.List_Fortress.Add(this);
            GameMgr.Instance._BuildingMgr.FortressUpdate();
        }
        else if (m_BuildIndex == 150) //대학
        {
            GameMgr.Instance._BuildingMgr.List_University.Add(this);
        }
        else if (m_BuildIndex == 155)
        {
            m_CorHandle = Timing.RunCoroutine(BuildEffect17C());
        }
        else if (m_BuildIndex == 158)
        {
            m_CorHandle = Timing.RunCoroutine(BuildEffect17C());

            if (m_CardInfo.Upgrade)
            {
                m_BuildParts.Obj_Effect[2].gameObject.SetActive(true);
            }
            else
            {
                m_BuildParts.Obj_Effect[0].gameObject.SetActive(true);
            }
            m_BuildParts.Obj_Effect[1].gameObject.SetActive(true);
        }

    }


    public void Demolish()
    {
        // Permanent removal. It stops the building and hides its UIs, frees each occupied tile
        // whose TileSelfCheck passes, and turns off the torch (logging when none is assigned). It
        // then drops the building from List_Building, refreshes the tax text and deactivates the
        // object.
        BuildingStop();


        GameMgr.Instance._BuildingMgr.SmokeEffect(m_Tf.position);

        if (m_BuildUI != null)
        {
            m_BuildUI.gameObject.SetActive(false);
        }

        if (m_StoneUI != null)
        {

            m_StoneUI.gameObject.SetActive(false);
        }

        if (m_RepairUI != null)
        {

            m_RepairUI.gameObject.SetActive(false);
        }

        for (int a = 0; a < List_GroundTile.Count; a++)
        {
            if (List_GroundTile[a].TileSelfCheck())
            {

                List_GroundTile[a].BuildEnable(true);
            }
        }
        if (m_Torch != null)
        {
            m_Torch.TorchOff();
        }
        else
        {

            Log_Controller.Log("Error : Building Torch is null - index : " + m_BuildIndex);
        }
        GameMgr.Instance._BuildingMgr.List_Building.Remove(this);
        GameMgr.Instance._GoldUI.TaxTextUpdate();
        gameObject.SetActive(false);
    }

    void OnMouseDown()
    {
        // Clicks are ignored after game over and while time is paused with timeScale 0.
        if (GameMgr.Instance._EventMgr.m_GameOver || Time.timeScale == 0f)
        {
            return;
        }

        // For buildings other than the city hall, a click opens the info UI and swaps in the
        // highlight material. It skips that when the material is already the highlight; without a
        // sprite it only opens the info.
        if (!m_BuildIndex.Equals(999))
        {
            if (Spr_Building == null)
            {
                m_BuildInfo.TouchOn();
            }
            else if (!((Material)Spr_Building.material).Equals(Func.Instance._collector.Mat_BuildLight))
            {
                //감시탑 건은 예외임. 현재 위치가 m_Tf로 잡혀있는 상태임, 
                if (m_BuildIndex == 39)
                {
                    // Index 39 accepts a click only when the cursor's world x is within half the
                    // collider width of the building. Example: a box 1.6 wide accepts clicks up to
                    // 0.8 either side.
                    float _pos = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
                    if (Func.Instance.DistanceX(_pos, m_Tf.position.x) < m_Box2D.size.x * 0.5f)
                    {
                        m_BuildInfo.TouchOn();
                        Spr_Building.material = Func.Instance._collector.Mat_BuildLight;
                    }
                }
                else
                {
                    m_BuildInfo.TouchOn();
                    // ReferenceEquals tests the raw reference and bypasses Unity's overloaded null
                    // check. Only buildings with no Spine animation assigned get the sprite
                    // highlight; 47 also lights every part, and 38 lights its first part.
                    if (object.ReferenceEquals(m_SpineAni, null))
                    {
                        Spr_Building.material = Func.Instance._collector.Mat_BuildLight;
                        if (m_BuildIndex == 47)
                        {
                            int a = 0;
                            for (a = 0; a < m_BuildParts.Spr_Parts.Length; a++)
                            {
                                m_BuildParts.Spr_Parts[a].material = Func.Instance._collector.Mat_BuildLight;
                            }
                        }
                        else if (m_BuildIndex == 38)
                        {
                            m_BuildParts.Spr_Parts[0].material = Func.Instance._collector.Mat_BuildLight;
                        }
                    }
                }
            }
        }

        // A ruined building ignores gauge touches.
        if (m_Destroy)
        {

            return;
        }
        if (!object.ReferenceEquals(m_BuildUI, null))
        {
            m_BuildUI.m_GaugeUI.TouchOn();
        }
    }
    void OnMouseExit()
    {
        // Undoes the highlight: whenever the material is not the default, the info UI is closed
        // and the default material restored, including the same parts for 47 and 38.
        if (!m_BuildIndex.Equals(999))
        {
            if (Spr_Building == null)
            {
                m_BuildInfo.TouchOff();
            }
            else if (!((Material)Spr_Building.material).Equals(Func.Instance._collector.Mat_SprDefault))
            {
                m_BuildInfo.TouchOff();
                Spr_Building.material = Func.Instance._collector.Mat_SprDefault;
                if (m_BuildIndex == 47)
                {
                    int a = 0;
                    for (a = 0; a < m_BuildParts.Spr_Parts.Length; a++)
                    {
                        m_BuildParts.Spr_Parts[a].material = Func.Instance._collector.Mat_SprDefault;
                    }
                }
                else if (m_BuildIndex == 38)
                {
                    m_BuildParts.Spr_Parts[0].material = Func.Instance._collector.Mat_SprDefault;
                }
            }
        }
    }




    void OnTriggerEnter2D(Collider2D collision)
    {
        // ColideCheck is public, so the targeting test can also run without a physics event.
        ColideCheck(collision);
    }
    public void ColideCheck(Collider2D collision)
    {
        //공성 무기는 건설되지 않음
        if (m_BuildIndex == 999)
        {

            return;
        }

        // Decides whether a dragged card should target this building, which is stored in the
        // card's m_Building. Whenever the target moves here, the previous target's glow goes off
        // and this one's comes on. Ruined buildings and cards below Defines.BuildHeight are
        // ignored.
        if (m_Destroy == false)
        {
            Card _card = collision.gameObject.GetComponent<Card>();
            if (!object.ReferenceEquals(_card, null))
            {

                // The card is remembered before the height test, so OnTriggerStay2D can keep
                // re-checking a card that enters too low.
                m_Card = _card;
                //놓을 수 없는 손패는 무시
                if (_card.m_Tf.localPosition.y < Defines.BuildHeight)
                {
                    return;
                }

                //1.카드의 위치를 파악, null만, 청사진은 예외였음
                if (_card.m_Info.Index == m_CardInfo.Index)
                {
                    // A card of the same index levels the building only for the Builder leader or
                    // with the Architect advisor. The card must be raised to Defines.UseHeight,
                    // the building at level 1 or below, and BluePrintCheck false; the card's
                    // ground-tile list is then cleared.
                    if (SaveData.LeaderIndex == LeaderKind.Builder || GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Architect))
                    {
                        if (_card.m_Tf.localPosition.y >= Defines.UseHeight) //1레벨일때
                        {
                            if (m_BuildInfo.m_Level <= 1)//건물 레벨이 1일때만
                            {
                                if (GameMgr.Instance._GroundTileMgr.BluePrintCheck() == false)
                                {

                                    if (_card.m_Building != null)
                                    {
                                        _card.m_Building.m_BuildingGlow.GlowOff();

                                    }
                                    _card.List_gTile.Clear();
                                    _card.m_Building = this;
                                    m_BuildingGlow.GlowOn();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Cards 117 and 140 can target any intact building, except that 140 skips
                    // upgraded ones.
                    if (_card.m_Info.Index == 117 || _card.m_Info.Index == 140) //스톤, 이면서 건설되지 않았으면
                    {
                        if (_card.m_Info.Index == 140)
                        {
                            if (m_CardInfo.Upgrade)
                            {
                                return;
                            }
                        }
                        if (_card.m_Building != null)
                        {
                            _card.m_Building.m_BuildingGlow.GlowOff();
                        }
                        _card.m_Building = this;
                        m_BuildingGlow.GlowOn();
                    }
                    else if (_card.m_Info.Index == 23 || _card.m_Info.Index == 131)//대포
                    {
                        // Cards 23 and 131 target only buildings that have a BuildUI, or index 39.
                        if (!object.ReferenceEquals(m_BuildUI, null))
                        {
                            if (_card.m_Building != null)
                            {
                                _card.m_Building.m_BuildingGlow.GlowOff();
                            }
                            _card.m_Building = this;
                            m_BuildingGlow.GlowOn();
                        }
                        else if (m_BuildIndex == 39)
                        {
                            if (_card.m_Building != null)
                            {
                                _card.m_Building.m_BuildingGlow.GlowOff();
                            }
                            _card.m_Building = this;
                            m_BuildingGlow.GlowOn();
                        }
                    }
                }
            }
        }
    }
    void OnTriggerStay2D(Collider2D collision)
    {

        // Repeats the same-index level-up test each frame for the remembered card, so a card that
        // entered below UseHeight is picked up once it is raised.
        if (!object.ReferenceEquals(m_Card, null))
        {

            if (m_Card.m_Tf.localPosition.y < Defines.BuildHeight)
            {
                return;
            }
            if (m_Card.m_Info.Index == m_CardInfo.Index)
            {
                if (SaveData.LeaderIndex == LeaderKind.Builder || GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Architect))
                {
                    if (m_Card.m_Tf.localPosition.y >= Defines.UseHeight)
                    {
                        if (m_BuildInfo.m_Level <= 1)
                        {
                            if (GameMgr.Instance._GroundTileMgr.BluePrintCheck() == false)
                            {
                                //손패카드가 기존 건물카드를 저장하고 있을 경우, 건물 글로우를 제거해줌
                                if (m_Card.m_Building != null)
                                {
                                    m_Card.m_Building.m_BuildingGlow.GlowOff();
                                }
                                m_Card.List_gTile.Clear();
                                m_Card.m_Building = this;
                                m_BuildingGlow.GlowOn();
                            }
                        }
                    }
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (m_BuildIndex == 999)
        {

            return;
        }
        Card _card = collision.gameObject.GetComponent<Card>();
        if (object.ReferenceEquals(_card, null))
        {
            return;
        }
        // A leaving card that targets this building loses the target and the glow turns off. If it
        // is the remembered same-index card and the building is not upgraded, the sub glow is
        // switched on for the Builder leader or with the Architect advisor.
        if (_card.m_Building == this)
        {
            _card.m_Building = null;
            m_BuildingGlow.GlowOff();

            
            //손패에 건물의 레벨업 카드를 가지고 있는 상태에서 벗어났을 경우
            if (!object.ReferenceEquals(m_Card, null))
            {

                if (m_Card == _card)
                {
                    if (m_Card.m_Info.Index == m_BuildIndex)
                    {

                        if (m_CardInfo.Upgrade == false)
                        {

                            if (SaveData.LeaderIndex == LeaderKind.Builder || GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Architect))
                            {
                                m_BuildingGlow.SubGlowSet(true);
                            }
                        }
                    }
                }
            }
        }
        // m_Card is cleared for any leaving card, not only the remembered one.
        m_Card = null;
    }
    public void SaveTimeDecrease(int _time)
    {
        // Adds _time seconds to the current cycle while the gauge is running and a BuildUI exists.
        // Example: 8 s needed with 5 done and _time 4 gives 9, shown as 9/8 with -1 s left; the
        // coroutine then completes the cycle on its next step.
        if (!m_CorCheck)
        {
            if (m_BuildUI != null)
            {
                if (m_CheckTime - m_AdminTime > m_SaveTime)
                {
                    m_SaveTime += _time;
                    m_BuildUI.m_GaugeUI.GaugeUpdate(m_SaveTime / (m_CheckTime - m_AdminTime), m_CheckTime - m_AdminTime - m_SaveTime);
                }
            }
        }
    }




    IEnumerator<float> BuildEffect17C()
    {
        // Production gauge. Each step adds Time.deltaTime times m_AccelTime to m_SaveTime until it
        // reaches m_CheckTime - m_AdminTime, updating the gauge with the fraction done and the
        // seconds left. Example: 10 s with 2 s admin time at speed 2 fills in 4 s.
        m_SaveTime = 0;
        // This variant also sets m_GoldValue to the card's ValueA each time it starts;
        // BuildEffect47C is otherwise the same.
        m_GoldValue = m_CardInfo.Effect_ValueA;
        m_CorCheck = false;

        while (true)
        {
            if (!m_CorCheck)
            {
                if (m_CheckTime - m_AdminTime > m_SaveTime)
                {
                    m_SaveTime += Time.deltaTime * m_AccelTime;
                    m_BuildUI.m_GaugeUI.GaugeUpdate(m_SaveTime / (m_CheckTime - m_AdminTime), m_CheckTime - m_AdminTime - m_SaveTime);
                }
                else
                {
                    // On completion both timers are zeroed, the gauge is filled and the icon
                    // shown. Setting m_CorCheck then leaves the loop idling until something clears
                    // the flag.
                    m_AdminTime = 0;
                    m_SaveTime = 0;
                    m_BuildUI.m_GaugeUI.GaugeUpdate(1f, 0f);
                    m_BuildUI.IconOn();
                    m_CorCheck = true;
                }
            }
            // Yielding 0 resumes on the next MEC update, so the loop runs once per frame until
            // killed.
            yield return 0f;
        }
    }
    //주세소
    public void BuildEffect36()
    {
        // Tax uses integer arithmetic: maximum population divided by ValueA, times ValueB, with
        // the division truncating. Example: 25 population, A 10, B 2 gives 25 / 10 = 2, times 2 =
        // 4.
        m_CityHallCount = GameMgr.Instance._PopUI.m_MaxPopNum / m_CardInfo.Effect_ValueA * m_CardInfo.Effect_ValueB;
        // An existing contribution is replaced only when the amount changed, by removing the old
        // value and adding the new one. A zero m_GoldValue means nothing has been added yet, so
        // the new value is added outright; a computed value of zero leaves it at zero.
        if (m_GoldValue != 0 && m_GoldValue != m_CityHallCount)
        {
            GameMgr.Instance._GoldUI.TaxValueUpdate(-m_GoldValue);
            m_GoldValue = m_CityHallCount;
            GameMgr.Instance._GoldUI.TaxValueUpdate(m_GoldValue);
        }
        else if (m_GoldValue == 0)
        {
            m_GoldValue = m_CityHallCount;
            GameMgr.Instance._GoldUI.TaxValueUpdate(m_GoldValue);
        }
    }


    IEnumerator<float> BuildEffect39C()
    {
        // Watch tower attack loop, with no gauge. m_SaveTime counts up to the cycle time and then
        // stays there until List_RangeUnit holds a unit, so the tower fires as soon as a target
        // enters range.
        m_SaveTime = 0;
        while (true)
        {
            if (m_CheckTime - m_AdminTime > m_SaveTime)
            {
                m_SaveTime += Time.deltaTime * m_AccelTime;
            }
            else
            {
                if (m_BuildingRange.List_RangeUnit.Count != 0)
                {
                    m_SaveTime = 0;
                    // Level 1 throws one spear from 1.8 above the building. Higher levels throw
                    // ValueB spears, alternating between 1.8 and 2.1 above it. Example: a ValueB
                    // of 3 throws at 1.8, 2.1 and 1.8.
                    if (m_BuildInfo.m_Level == 1)
                    {
                        WatchSpear _spear = GameMgr.Instance._PoolMgr.Pool_Spear.GetNextObj().GetComponent<WatchSpear>();
                        _spear.SpearSet(this);
                        _spear.Tf.position = new Vector3(m_Tf.position.x,
                        m_Tf.position.y + 1.8f, -0.1f);

                        m_BuildingRange.SetTarget();

                        _spear.ThrowSpear_Pg(_spear.Tf.position, m_BuildingRange.m_Target.m_Tf.position);
                    }
                    else
                    {
                        for (int i = 0; i < m_CardInfo.Effect_ValueB; i++)
                        {
                            WatchSpear _spear = GameMgr.Instance._PoolMgr.Pool_Spear.GetNextObj().GetComponent<WatchSpear>();
                            _spear.SpearSet(this);
                            if (i % 2 == 0)
                            {
                                _spear.Tf.position = new Vector3(m_Tf.position.x,
                              m_Tf.position.y + 1.8f, -0.1f);
                            }
                            else
                            {
                                _spear.Tf.position = new Vector3(m_Tf.position.x,
                              m_Tf.position.y + 2.1f, -0.1f);
                            }

                            // SetTarget runs before m_Target is read, so each spear aims at the
                            // target chosen for it.
                            m_BuildingRange.SetTarget();

                            _spear.ThrowSpear_Pg(_spear.Tf.position, m_BuildingRange.m_Target.m_Tf.position);
                        }
                    }
                }
            }
            yield return 0f;
        }
    }


    IEnumerator<float> BuildEffect47C()
    {
        m_SaveTime = 0;
        m_CorCheck = false;

        while (true)
        {
            if (!m_CorCheck)
            {
                if (m_CheckTime - m_AdminTime > m_SaveTime)
                {
                    m_SaveTime += Time.deltaTime * m_AccelTime;
                    m_BuildUI.m_GaugeUI.GaugeUpdate(m_SaveTime / (m_CheckTime - m_AdminTime), m_CheckTime - m_AdminTime - m_SaveTime);
                }
                else
                {
                    m_AdminTime = 0;
                    m_SaveTime = 0;
                    m_BuildUI.m_GaugeUI.GaugeUpdate(1f, 0f);
                    m_BuildUI.IconOn();
                    m_CorCheck = true;
                }
            }
            yield return 0f;
        }
    }

    public void BuildTimeAccel(float time, float value)
    {
        // Temporary speed-up: the rate is multiplied by value now and divided back by AccelOffC
        // after time seconds, so overlapping boosts stack multiplicatively. Example: boosts of 2
        // and 1.5 give 3, then 1.5 once the first expires. value must be non-zero for the division
        // to restore the rate.
        m_AccelTime *= value;
        List_AccelTime.Add(value);
        List_Corhandle.Add(Timing.RunCoroutine(AccelOffC(time, value)));
    }

    public bool CorIsRunning()
    {
        // Reports whether the gauge or timer coroutine in m_CorHandle is still running.
        return Timing.IsRunning(m_CorHandle);
    }

    IEnumerator<float> AccelOffC(float time, float value)
    {
        yield return Timing.WaitForSeconds(time);
        m_AccelTime /= value;
        // List.Remove drops one matching entry, so equal boosts are undone one at a time.
        List_AccelTime.Remove(value);
    }


    void OnDestroy()
    {
        // MEC coroutines are not tied to the GameObject, so the main handle and the acceleration
        // timers are killed here.
        Timing.KillCoroutines(m_CorHandle);
        for (int a = 0; a < List_Corhandle.Count; a++)
        {

            Timing.KillCoroutines(List_Corhandle[a]);
        }

    }
}
