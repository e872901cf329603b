/*
 * A wall building that takes damage from units, breaks, is repaired, and reacts to cards dragged
 * over it. InitWall caches components and must run before SetFlip, which reads the cached arrow
 * transform and creates the WallUI that SetInfo, SetLevel and the HP code use. The trigger
 * callbacks and their public twins glow the wall and register it on the overlapping card, which is
 * held in m_card. BeAttacked works out damage and passes it to SetHP, which on a break moves the
 * wall from List_Wall to List_BrokenWall and sets m_Repair; WallRepair undoes that, and m_Repair
 * gates damage, triggers and hover.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MEC;

public class Wall : MonoBehaviour
{
    [SerializeField] int HP;
    [SerializeField] public SpriteGlow.SpriteGlowEffect m_Outline;
    [SerializeField] SpriteRenderer Img_Wall;
    [SerializeField] SpriteRenderer Img_Thorn;

    [SerializeField] public GroundTile LeftTile;
    [SerializeField] public GroundTile RightTile;
    [SerializeField] public GameObject Obj_Arrow;
    [SerializeField] public GameObject Obj_SmokeEffect;

    [HideInInspector] public WallType m_WallType;
    [HideInInspector] public List<GroundTile> List_Tile = new List<GroundTile>();
    [HideInInspector] public Transform m_Tf;
    [HideInInspector] public WallUI m_WallUI;
    [HideInInspector] public BoxCollider2D m_BoxCollider;
    /// <summary>
    /// When set, BarrackCheck adds m_BarrackValue to a unit's attack; InitWall clears the flag.
    /// </summary>
    [HideInInspector] public bool m_BarrackCheck;
    [HideInInspector] public int m_BarrackValue;
    [HideInInspector] public int m_TileIndex;

    CoroutineHandle _corhandle;
    CoroutineHandle _corRepairUI;
    Transform Tf_Arrow;
    /// <summary>
    /// True while the wall is broken: SetHP sets it on a break and WallRepair clears it. While it
    /// is true, SetHP ignores changes, card triggers and hover do nothing, and attackers drop the
    /// wall.
    /// </summary>
    [HideInInspector] public bool m_Repair;
    [HideInInspector] public int m_level;
    [HideInInspector] public bool m_Reflect = false;
    /// <summary>
    /// Sum of the active reflect values: each ReflectSet adds its Effect_ValueA and its own timer
    /// subtracts the same amount, so casts stack. Example: casts of 3 and 5 give 8, which falls to
    /// 5 when the first timer ends.
    /// </summary>
    [HideInInspector] public int m_ReflectDmg = 0;
    /// <summary>
    /// When this wall breaks it hides this wall's repair UI, and when it is repaired it shows that
    /// UI again, but only if this wall is itself broken.
    /// </summary>
    [HideInInspector] public Wall m_FrontWall;
    WallState m_WallState;
    CoroutineHandle _corReflect;
    CoroutineHandle _corReflectV;
    CardInfo m_CardInfo;
    [HideInInspector] public Card m_card;
    int m_Damage;

    /// <summary>
    /// Caches the transform, the arrow transform and the outline renderer, hides the smoke, and
    /// marks both neighbouring tiles as buildable.
    /// </summary>
    public void InitWall()
    {
        if (m_Tf == null)
        {
            m_Tf = transform;
        }
        if (Tf_Arrow == null)
        {
            Tf_Arrow = Obj_Arrow.transform;
        }
        if (m_Outline.Renderer == null)
        {
            m_Outline.Renderer = m_Outline.GetComponent<SpriteRenderer>();
        }
        Obj_SmokeEffect.gameObject.SetActive(false);

        m_BoxCollider = GetComponent<BoxCollider2D>();
        m_BarrackCheck = false;
        LeftTile.m_BuildEnable = true;
        RightTile.m_BuildEnable = true;
    }

    public void SetInfo()
    {
        // Starting HP comes from Effect_ValueA of entry 18 in the card table.
        m_WallUI.HP_InitHP(GameMgr.Instance._DeckMgr.List_CardDB[18].Effect_ValueA);
    }

    public void SetLevel(int level)
    {
        m_level = level;
        // Resetting the state here means the thorn sprite below always takes the _0 variant for
        // the new level. Levels other than 1 or 2 keep the current wall sprite.
        m_WallState = WallState.Basic;
        if (level == 1)
        {
            Img_Wall.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build18_1_0");
            m_Outline.Renderer.sprite = Img_Wall.sprite;
        }
        else if (level == 2)
        {
            GameMgr.Instance._SfxMgr.PlaySfx(49);
            // Passes HP_MaxUpdate the gap between the upgraded and base values of entry 18. For
            // example, a base of 100 and an upgraded value of 150 give 50, on top of the base
            // value SetInfo used.
            m_WallUI.HP_MaxUpdate(GameMgr.Instance._DeckMgr.List_CardUpDB[18].Effect_ValueA - GameMgr.Instance._DeckMgr.List_CardDB[18].Effect_ValueA);
            Img_Wall.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build18_2_0");
            m_Outline.Renderer.sprite = Img_Wall.sprite;
            Timing.RunCoroutine(SmokeEffectC());
        }
        if (m_WallState == WallState.Basic)
        {
            Img_Thorn.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Thorn" + m_level + "_0");
        }
        else if (m_WallState == WallState.Damage)
        {
            Img_Thorn.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Thorn" + m_level + "_1");
        }
    }

    public void ReflectSet(Card _card)
    {
        m_Reflect = true;
        m_ReflectDmg += _card.m_Info.Effect_ValueA;

        // Restores the default material and colour before showing the thorns, since ReflectOffC
        // fades them out.
        Img_Thorn.material = Func.Instance._collector.Mat_SprDefault;
        Img_Thorn.color = Collector.Color_Basic;

        Img_Thorn.gameObject.SetActive(true);
        GameMgr.Instance._SfxMgr.PlaySfx(76);
        // Only the newest hide timer survives, so the thorns stay until the last cast's duration
        // ends. Each cast's value timer keeps running and is tagged with this instance's id, so
        // SetHP can stop all of them by tag on a break.
        Timing.KillCoroutines(_corReflect);
        _corReflect = Timing.RunCoroutine(ReflectOffC(_card.m_Info.Effect_ValueC));
        _corReflectV = Timing.RunCoroutine(ReflectValueOffC(_card.m_Info.Effect_ValueC, _card.m_Info.Effect_ValueA), "ReflectV" + GetInstanceID());
    }

    IEnumerator<float> ReflectValueOffC(float time, int value)
    {
        yield return Timing.WaitForSeconds(time);
        m_ReflectDmg -= value;
    }

    IEnumerator<float> ReflectOffC(float time)
    {
        yield return Timing.WaitForSeconds(time);
        // Turns reflection off but leaves m_ReflectDmg to the per-cast value timers.
        Img_Thorn.gameObject.SetActive(false);
        Func.Instance.cocos2d.FadeOut(1, 0, ref Img_Thorn);
        m_Reflect = false;
        GameMgr.Instance._SfxMgr.PlaySfx(77);
    }

    public void SetState(WallState state)
    {
        if (m_WallState != state)
        {
            // Smoke plays whenever the wall leaves the Damage state, whether it goes to Basic or
            // to Stop.
            if(m_WallState == WallState.Damage)
            {
                Timing.RunCoroutine(SmokeEffectC());
            }
            m_WallState = state;
            // The sprite path joins the level and the state's enum number. The Stop state changes
            // only the wall sprite and leaves the thorn sprite as it was.
            Img_Wall.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build18_" + m_level + "_" + (int)m_WallState);
            m_Outline.Renderer.sprite = Img_Wall.sprite;
            if (m_WallState == WallState.Basic)
            {
                Img_Thorn.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Thorn" + m_level + "_0");
            }
            else if (m_WallState == WallState.Damage)
            {
                Img_Thorn.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Thorn" + m_level + "_1");
            }
        }
    }

    public void WallRepair(float value)
    {
        // Undoes the break done in SetHP: it restores the layer, HP, list membership and tile
        // flags, then has the managers recompute wall lines, limits and UI.
        gameObject.layer = 13;

        _corhandle = Timing.RunCoroutine(SmokeEffectC());
        Img_Wall.color = Collector.m_Col_Basic;
        m_WallUI.SetHP(value);
        // Below half of max HP the wall keeps the Stop sprite it got on breaking. With a max of
        // 100, HP ending at 40 stays Stop and HP ending at 50 turns Basic.
        if (m_WallUI.m_HP >= m_WallUI.m_MaxHP * 0.5f)
        {
            SetState(WallState.Basic);
        }
        m_Repair = false;
        GameMgr.Instance._WallMgr.BuildWallLine(m_Tf.position.x);
        Obj_Arrow.gameObject.SetActive(false);
        GameMgr.Instance._BuildingMgr.List_BrokenWall.Remove(this);
        // Tiles without a building become unbuildable while the wall stands; SetHP may re-enable
        // them on a break.
        for (int i = 0; i < List_Tile.Count; i++)
        {
            if (!List_Tile[i].m_BuildingCheck)
            {
                List_Tile[i].m_BuildEnable = false;
            }
        }
        GameMgr.Instance._BuildingMgr.List_Wall.Add(this);
        // Re-sorting keeps List_Wall in left-to-right x order after appending.
        GameMgr.Instance._BuildingMgr.List_Wall.Sort((Wall x, Wall y) => x.m_Tf.position.x.CompareTo(y.m_Tf.position.x));
        // Passes which side of x = 0 the wall is on.
        GameMgr.Instance._WallMgr.WallLimitUpdate(m_Tf.position.x > 0 ? true : false);
        GameMgr.Instance._BuildingMgr.WallUI_DirCheck();
        GameMgr.Instance._BuildingMgr.RepairBuildingCheck();
        // Shows again the repair UI of a broken front wall, which SetHP hid when this wall broke.
        if (m_FrontWall != null)
        {
            if (m_FrontWall.m_Repair)
            {
                m_FrontWall.m_WallUI.m_RepairUI.gameObject.SetActive(true);
            }
        }
    }

    void OnMouseEnter()
    {
        // Hover shows HP only while the wall stands, the game is not paused (timeScale 0) and the
        // game is not over.
        if (!m_Repair && Time.timeScale != 0 && !GameMgr.Instance._EventMgr.m_GameOver)
        {
            m_WallUI.HP_OnCheck();
            m_WallUI.OnCheck();
        }
    }

    void OnMouseExit()
    {
        m_WallUI.HP_OffCheck();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        var _card = collision.gameObject.GetComponent<Card>();
        TriggerCheck(_card);
    }

    public void TriggerCheck(Card _card)
    {
        if (_card == null)
        {
            return;
        }
        else
        {
            // The card is kept as m_card even when the checks below reject it, so TriggerStay and
            // TriggerExit still track it.
            m_card = _card;
        }

        // Cards lower than the ground height are ignored.
        if (_card.m_Tf.localPosition.y < Defines.GroundHeight)
        {
            return;
        }

        if (m_Repair == false)
        {
            // Army cards and the listed indices claim the wall through the card's List_Wall. Index
            // 140 can claim only a level 1 wall.
            if (_card.m_Info.Type.Equals(CardType.Army) || _card.m_Info.Index == 40 || _card.m_Info.Index == 41 || _card.m_Info.Index == 42 || _card.m_Info.Index == 109 || _card.m_Info.Index == 112 || _card.m_Info.Index == 115 || _card.m_Info.Index == 140 || _card.m_Info.Index == 141)
            {
                if (_card.m_Info.Index == 140)
                {
                    if (m_level != 1)
                    {
                        return;
                    }
                }
                // Only the selected card, while it is clicked, can claim the wall, and only when
                // its List_Wall is empty, so a card holds one wall at a time.
                if (GameMgr.Instance.SelectOfShowCardID == _card.m_ID)
                {
                    if (_card.m_ClickCheck == true)
                    {
                        if (_card.List_Wall.Contains(this) == false)
                        {
                            if (_card.List_Wall.Count == 0)
                            {
                                GlowSet(true, ColorType.Green);
                                _card.List_Wall.Add(this);
                            }
                        }
                    }
                }
            }
            else if (SaveData.LeaderIndex == LeaderKind.Builder || GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Architect))
            {
                // With the Builder leader or the Architect advisor, card 18 targets a wall of
                // level 1 or lower through the card's m_Wall.
                if (_card.m_Info.Index == 18)
                {
                    if (m_level <= 1)
                    {
                        _card.m_Wall = this;
                        GlowSet(true, ColorType.Green);
                    }
                }
            }
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        TriggerStay();
    }

    void TriggerStay()
    {
        // Repeats TriggerCheck's rules for the stored card on each stay callback, but without the
        // selection and click test. A card can therefore claim this wall once its List_Wall
        // empties while it still overlaps.
        if (m_card == null) return;

        if (m_card.m_Tf.localPosition.y < Defines.GroundHeight)
        {
            return;
        }
        
        if (m_Repair == false)
        {
            if (m_card.m_Info.Type.Equals(CardType.Army) || m_card.m_Info.Index == 40 || m_card.m_Info.Index == 41 || m_card.m_Info.Index == 42 || m_card.m_Info.Index == 109 || m_card.m_Info.Index == 112 || m_card.m_Info.Index == 115 || m_card.m_Info.Index == 140 || m_card.m_Info.Index == 141)
            {
                if (m_card.m_Info.Index == 140)
                {
                    if (m_level != 1)
                    {
                        return;
                    }
                }
                if (m_card.List_Wall.Contains(this) == false)
                {
                    if (m_card.List_Wall.Count == 0)
                    {
                        GlowSet(true, ColorType.Green);
                        m_card.List_Wall.Add(this);
                    }
                }
            }
            else if (SaveData.LeaderIndex == LeaderKind.Builder || GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Architect))
            {
                if (m_card.m_Info.Index == 18)
                {
                    if (m_level <= 1)
                    {
                        m_card.m_Wall = this;
                        GlowSet(true, ColorType.Green);
                    }
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        var _card = collision.gameObject.GetComponent<Card>();
        TriggerExit(_card);
    }

    public void TriggerExit(Card _card)
    {
        if (_card == null)
        {
            return;
        }

        // Only the card stored by TriggerCheck is handled; exits of other cards are ignored.
        if (_card == m_card)
        {
            // The net effect is that a green glow stays on, turning white if the exiting card is
            // the selected one, while any other glow is hidden.
            if (m_Outline.GlowColor != Collector.m_Col_Green)
            {
                GlowSet(false, ColorType.White);
            }
            if (m_Outline.gameObject.activeSelf)
            {
                if (m_card != null)
                {
                    if (m_card.m_ID == GameMgr.Instance.SelectOfShowCardID)
                    {
                        GlowSet(true, ColorType.White);
                    }
                }
            }
            // Unregisters the wall from the card in the same way it was claimed, then forgets the
            // card.
            if (m_card.m_Info.Type.Equals(CardType.Army) || m_card.m_Info.Index == 40 || m_card.m_Info.Index == 41 || m_card.m_Info.Index == 42 || m_card.m_Info.Index == 109 || m_card.m_Info.Index == 112 || m_card.m_Info.Index == 115 || m_card.m_Info.Index == 140 || m_card.m_Info.Index == 141)
            {
                if (m_card.List_Wall.Contains(this))
                {
                    m_card.List_Wall.Remove(this);
                }
            }
            else if (m_card.m_Info.Index == 18)
            {
                m_card.m_Wall = null;
            }
            m_card = null;
        }
    }

    public void BeAttacked(GameUnit _unit)
    {
        if (m_Repair == false)
        {
            // Only these ranged units raise the wall UI's enemy alarm.
            if(_unit.m_Index == UnitKind.Spitter || _unit.m_Index == UnitKind.Hunter || _unit.m_Index == UnitKind.DeathSpitter ||
                _unit.m_Index == UnitKind.LizardBow || _unit.m_Index == UnitKind.D_LizardArcher || _unit.m_Index == UnitKind.D_LizardFireMan)
            {
                m_WallUI.EnemyAlarm(_unit);
            }
            GameMgr.Instance._AlarmMgr.MakeAttackAlarm(m_Tf.position.x);
            GameMgr.Instance._SfxMgr.PlaySfx(UnityEngine.Random.Range(252, 255));
            // Stops the smoke run started by WallRepair.
            Timing.KillCoroutines(_corhandle);

            // Damage is attack plus buff, with a floor of 1. For example, attack 3 with buff -5
            // gives -2, which is raised to 1.
            m_Damage = _unit.m_Attack + _unit.m_Buff.GetAtkValue();
            if (m_Damage < 1)
            {
                m_Damage = 1;
            }
            // False from SetHP means the wall broke, so the unit drops it as its target.
            if (SetHP(-m_Damage) == false)
            {
                _unit.m_Wall = null;
            }

            // This is checked after SetHP, which clears m_Reflect on a break, so the breaking blow
            // is not reflected. The first four ranged kinds listed above are never hurt by
            // reflection.
            if (m_Reflect)
            {
                if (_unit.m_Index != UnitKind.Spitter && _unit.m_Index != UnitKind.Hunter && _unit.m_Index != UnitKind.DeathSpitter &&
                    _unit.m_Index != UnitKind.LizardBow)
                {
                    _unit.SetHP(-m_ReflectDmg);
                }
            }
        }
        else
        {
            // A broken wall takes no damage and sheds its attacker.
            _unit.m_Wall = null;
        }
    }

    public bool SetHP(int value)
    {
        // While walls are strong or this one is broken, HP is left as it is and the call reports
        // the wall as standing.
        if (GameMgr.Instance._WallMgr.m_Strong || m_Repair)
        {
            return true;
        }
        // Reflection caps every damaging hit at 1, so -7 becomes -1; healing passes through
        // unchanged.
        if (m_Reflect && value < 0)
        {
            value = -1;
        }
        bool check = m_WallUI.SetHP(value);
        // Half of max HP splits the states: with a max of 100, HP 49 is Damage and HP 50 is Basic.
        if(m_WallUI.m_HP < m_WallUI.m_MaxHP * 0.5f)
        {

            SetState(WallState.Damage);
        }
        if (m_WallUI.m_HP >= m_WallUI.m_MaxHP * 0.5f)
        {
            SetState(WallState.Basic);
        }
        if (check == false)
        {
            if (m_Repair == false)
            {
                // On a break the wall switches layer, stops smoke and reflection, swaps to the
                // Stop sprite and the repair UI, and moves to the broken list. WallLineCheck gets
                // the wall's index before the wall leaves List_Wall.
                gameObject.layer = 10;
                Timing.KillCoroutines(_corhandle);
                Log_Controller.Log("Wall Break : " + m_Tf.position.x);
                Timing.RunCoroutine(SmokeEffectC());
                m_WallUI.UnitSetBack();
                m_Reflect = false;
                Timing.KillCoroutines("ReflectV" + GetInstanceID());
                m_ReflectDmg = 0;
                GameMgr.Instance._SfxMgr.PlaySfx(255);
                SetState(WallState.Stop);
                m_WallUI.m_RepairUI.gameObject.SetActive(true);
                m_WallUI.UI_Active(false);
                if (m_FrontWall != null)
                {
                    if (m_FrontWall.m_Repair)
                    {
                        m_FrontWall.m_WallUI.m_RepairUI.gameObject.SetActive(false);
                    }
                }
                GameMgr.Instance._WallMgr.WallLineCheck(GameMgr.Instance._BuildingMgr.GetIndexFromWallList(this));
                GameMgr.Instance._BuildingMgr.List_Wall.Remove(this);
                GameMgr.Instance._BuildingMgr.List_BrokenWall.Add(this);
                m_Outline.gameObject.SetActive(false);
                Obj_Arrow.SetActive(false);

                GameMgr.Instance._BuildingMgr.WallBreakAlarm(this);

                m_Repair = true;
                // Collects the standing walls further right than this one, but only when this wall
                // is at x > 0. For a wall at x ≤ 0 the list stays empty.
                List<Wall> List_tmp_Wall = new List<Wall>();
                bool tmp_check = m_Tf.position.x > 0 ? true : false;
                for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; i++)
                {
                    var tmp_x = GameMgr.Instance._BuildingMgr.List_Wall[i].m_Tf.position.x;
                    if (tmp_check == true && tmp_x > 0)
                    {
                        if (m_Tf.position.x < tmp_x)
                        {
                            List_tmp_Wall.Add(GameMgr.Instance._BuildingMgr.List_Wall[i]);
                        }
                    }
                }
                // The tiles become buildable only when every collected wall has m_Repair set or
                // when none was collected.
                bool check2 = true;
                for (int i = 0; i < List_tmp_Wall.Count; i++)
                {
                    if (List_tmp_Wall[i].m_Repair == false)
                    {
                        check2 = false;
                    }
                }
                if (check2)
                {
                    for (int i = 0; i < List_Tile.Count; i++)
                    {
                        List_Tile[i].m_BuildEnable = true;
                    }
                }

                GameMgr.Instance._TutorialMgr.STutoActiveCheck(3, gameObject);
                GameMgr.Instance._BuildingMgr.RepairBuildingCheck();
            }
            else
            {
                m_WallUI.HP_OnCheck();
            }
        }
        else
        {
            m_WallUI.HP_OnCheck();
        }
        return check;
    }

    IEnumerator<float> SmokeEffectC()
    {
        // Overlapping runs are not cancelled, so the first one to finish hides the smoke for all
        // of them.
        Obj_SmokeEffect.gameObject.SetActive(true);
        yield return Timing.WaitForSeconds(2);
        Obj_SmokeEffect.gameObject.SetActive(false);
    }

    public void BarrackCheck(GameUnit _unit)
    {
        if (m_BarrackCheck)
        {
            // Raises the unit's attack on each call, so repeated calls stack.
            _unit.m_Attack += m_BarrackValue;
        }
    }

    public void SetFlip(bool value)
    {
        Img_Wall.flipX = value;
        Img_Thorn.flipX = Img_Wall.flipX;
        // Flipped walls sit at 0.3 on local x and unflipped walls at 0.1.
        Img_Wall.transform.localPosition = new Vector3(value == true ? 0.3f : 0.1f, 0, 0);
        // The arrow shift is added to the arrow's current position, so each call moves it further.
        // Two flipped calls move it 0.4.
        Tf_Arrow.localPosition = new Vector3(Tf_Arrow.localPosition.x + (value == true ? 0.2f : 0.11f), Tf_Arrow.localPosition.y, Tf_Arrow.localPosition.z);
        m_Outline.Renderer.flipX = value;

        // The WallUI is created once under the build UI root and is re-placed on later calls.
        if(m_WallUI == null)
        {
            m_WallUI = Instantiate(GameMgr.Instance._BuildUIMgr.pf_WallUI, GameMgr.Instance._BuildUIMgr.Tf);
            m_WallUI.SetWallUI(m_Tf.position, this);
        }
        else
        {
            m_WallUI.SetWallUI(m_Tf.position, this);
        }
    }

    public void GlowSet(bool value, ColorType color)
    {
        // When turning on, the outline is shown and its colour is switched only if it differs;
        // colours other than green or white leave it as it is. When turning off, the outline is
        // hidden and reset to the basic colour.
        if (value)
        {
            if (m_Outline.gameObject.activeSelf == false)
            {
                m_Outline.gameObject.SetActive(true);
            }
            if (color == ColorType.Green)
            {
                if (m_Outline.GlowColor != Collector.m_Col_Green)
                {
                    m_Outline.GlowColor = Collector.m_Col_Green;
                }
            }
            else if (color == ColorType.White)
            {
                if (m_Outline.GlowColor != Collector.m_Col_Basic)
                {
                    m_Outline.GlowColor = Collector.m_Col_Basic;
                }
            }
        }
        else
        {
            m_Outline.gameObject.SetActive(false);
            m_Outline.GlowColor = Collector.m_Col_Basic;
        }
    }

    public void Highlight(bool value)
    {
        // Hiding the arrow also clears the glow; showing it leaves the glow as it is.
        Obj_Arrow.SetActive(value);
        if (value == false)
        {
            GlowSet(false, ColorType.White);
        }
    }

    void OnDestroy()
    {
        // Stops the tracked coroutines so none of them touch this wall after it is destroyed.
        Timing.KillCoroutines(_corhandle);
        Timing.KillCoroutines(_corRepairUI);
        Timing.KillCoroutines(_corReflect);
        Timing.KillCoroutines(_corReflectV);
    }
}
