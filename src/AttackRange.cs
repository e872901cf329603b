/*
 * Keeps track of which opposing units, walls and buildings are inside one unit's trigger box, and
 * pushes that unit (m_Master) toward moving or attacking. AttackRangeSet binds the master and
 * sizes the box. After that, RangeCheck runs on trigger entry, OnTriggerStay2D runs on each
 * overlap step, and RangeOutCheck(Collider2D) runs on exit. The parameterless RangeOutCheck sweeps
 * out dead or out-of-reach entries. A team master fills both lists and tests reach with
 * InBoxCheck, while an enemy master fills only List_AttackUnit and claims the master's m_Wall and
 * m_Building slots. Every callback reads m_Master, so AttackRangeSet has to run before any trigger
 * fires.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Range zone for one unit. It keeps two lists. List_AttackUnit holds foes close enough to hit, and
/// List_RangeUnit holds foes seen but not yet in reach, which team units collect. It
/// reports to m_Master through RangeAlarm, MoveSet and AttackSet.
/// </summary>
public class AttackRange : MonoBehaviour
{
    [SerializeField] public BoxCollider2D m_BoxCollider;
    /// <summary>
    /// Full box width in world units. AtkRange is derived from it as half of this value, possibly
    /// scaled by the Sniper advisor.
    /// </summary>
    [SerializeField] public float m_AttackRange = 0.0f;
    /// <summary>
    /// When set, the box is sized from m_MoveRange instead of m_AttackRange, and a team master
    /// starts moving toward foes that are seen but not yet in reach.
    /// </summary>
    [SerializeField] public bool m_MoveCheck = false;
    [SerializeField] public float m_MoveRange = 0.0f;


    [HideInInspector] public GameUnit m_Unit;
    [HideInInspector] public GameUnit m_Master;
    /// <summary>
    /// Set to true by AttackRangeSet(GameUnit).
    /// </summary>
    [HideInInspector] public bool m_RangCheck = false;
    /// <summary>
    /// Half of the effective attack range. InBoxCheck multiplies it by the master's localScale.x to
    /// get the reach from the master's position. For example, a range of 4.0 gives 2.0.
    /// </summary>
    [HideInInspector] public float AtkRange = 0.0f;
    [HideInInspector] public List<GameUnit> List_RangeUnit = new List<GameUnit>();
    [HideInInspector] public List<GameUnit> List_AttackUnit = new List<GameUnit>();
    [HideInInspector] public bool m_RangeOut = false;

    /// <summary>
    /// Recorded on exit when an enemy master's team target carries the Setback buff.
    /// RangeOutCheck() later uses it to retarget that unit while the master is still attacking.
    /// </summary>
    [HideInInspector] public GameUnit m_RunUnit = null;

    Transform Tf;

    void Awake()
    {
        Tf = transform;
    }

    /// <summary>
    /// Resets both lists and the master's wall and building claims, so a reused range object
    /// carries nothing over from its previous master, then re-enables and resizes the box.
    /// </summary>
    public void AttackRangeSet(GameUnit master)
    {
        List_RangeUnit.Clear();
        List_AttackUnit.Clear();

        m_Master = master;
        m_RangCheck = true;
        m_Master.m_Wall = null;
        m_Master.m_Building = null;
        // The box is enabled before it is sized. Trigger callbacks only fire while the collider is
        // enabled.
        m_BoxCollider.enabled = true;

        AttackBoxSet();
    }

    public void AttackBoxSet()
    {
        // _range starts as the unscaled range and changes only for a Gun master with Sniper, so
        // AtkRange follows the Sniper scale but not the random jitter or m_MoveRange.
        float _range = m_AttackRange;

        // 저격 증강 추가
        if (m_Master.m_Index == UnitKind.Gun)
        {
            if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Sniper))
            {
                // The scale is applied to a copy of m_AttackRange, so each call starts from the
                // stored value. With a value of 0.2, a range of 4.0 becomes 4.8.
                _range = m_AttackRange * (1.0f + GameMgr.Instance._AdvisorUI.GetPerValueB(Advisor.Sniper));
                m_BoxCollider.size = new Vector2(_range, m_BoxCollider.size.y);
            }
            else
            {
                // A Gun master without Sniper gets no random jitter, unlike every other unit kind.
                if (!m_MoveCheck) m_BoxCollider.size = new Vector2(m_AttackRange, m_BoxCollider.size.y);
                else m_BoxCollider.size = new Vector2(m_MoveRange, m_BoxCollider.size.y);
            }
        }
        else
        {
            // A jitter of 0 to 0.1 widens non-Gun boxes slightly. With an attack range of 3.0, the
            // width lands between 3.0 and 3.1. AtkRange ignores it.
            float Ran = UnityEngine.Random.Range(0.0f, 0.1f);

            if (!m_MoveCheck) m_BoxCollider.size = new Vector2(m_AttackRange + Ran, m_BoxCollider.size.y);
            else m_BoxCollider.size = new Vector2(m_MoveRange, m_BoxCollider.size.y);
        }

        AtkRange = _range * 0.5f;
    }

    /// <summary>
    /// Same sizing as AttackBoxSet, but the box width is multiplied by mul. For example, mul 1.5 on
    /// range 2.0 gives width 3.0. Non-Gun jitter here runs from -0.1 to 0.1.
    /// </summary>
    public void AttackRangeSet(float mul)
    {      
        float _range = m_AttackRange;
        if (m_Master.m_Index == UnitKind.Gun)
        {
            if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Sniper))
            {
                // As in AttackBoxSet, the scale is applied to a copy of m_AttackRange.
                _range = m_AttackRange * (1.0f + GameMgr.Instance._AdvisorUI.GetPerValueB(Advisor.Sniper));
            }

            if (!m_MoveCheck) m_BoxCollider.size = new Vector2(_range * mul, m_BoxCollider.size.y);
            else m_BoxCollider.size = new Vector2(m_MoveRange * mul, m_BoxCollider.size.y);
        }
        else
        {
            float Ran = UnityEngine.Random.Range(-0.1f, 0.1f);

            if (!m_MoveCheck) m_BoxCollider.size = new Vector2(m_AttackRange * mul + Ran, m_BoxCollider.size.y);
            else m_BoxCollider.size = new Vector2(m_MoveRange * mul, m_BoxCollider.size.y);
        }
        // mul only changes the collider. AtkRange stays at half the unmultiplied range, so
        // InBoxCheck reach does not change with mul.
        AtkRange = _range * 0.5f;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        RangeCheck(collision);
    }

    /// <summary>
    /// Reach test on the x axis only. The target counts as inside when the horizontal distance is
    /// at most half its box width plus AtkRange times the master's x scale. For example, a target
    /// width of 1.0, AtkRange 2.0 and scale 1 give a limit of 2.5.
    /// </summary>
    public bool InBoxCheck(GameUnit _unit)
    {
        // D_Pharaoh and WeaselKing use fixed half-widths of 2.25 and 2.0 in place of their box
        // size.
        if (_unit.m_Index == UnitKind.D_Pharaoh)
        {
            if (Func.Instance.DistanceX(_unit.m_Tf.position, m_Master.m_Tf.position) <=
                  2.25f + AtkRange * m_Master.m_Tf.localScale.x)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (_unit.m_Index == UnitKind.WeaselKing)
        {
            if (Func.Instance.DistanceX(_unit.m_Tf.position, m_Master.m_Tf.position) <=
                  2.0f + AtkRange * m_Master.m_Tf.localScale.x)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            if (Func.Instance.DistanceX(_unit.m_Tf.position, m_Master.m_Tf.position) <=
                  _unit.m_Box2d.size.x * 0.5f + AtkRange * m_Master.m_Tf.localScale.x)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Same test as InBoxCheck, except that generic targets count 0.8 of their box width instead of
    /// 0.5, which gives a larger reach.
    /// </summary>
    public bool KnightBoxCheck(GameUnit _unit)
    {
        if (_unit.m_Index == UnitKind.D_Pharaoh)
        {
            if (Func.Instance.DistanceX(_unit.m_Tf.position, m_Master.m_Tf.position) <=
                  2.25f + AtkRange * m_Master.m_Tf.localScale.x)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (_unit.m_Index == UnitKind.WeaselKing)
        {
            if (Func.Instance.DistanceX(_unit.m_Tf.position, m_Master.m_Tf.position) <=
                  2.0f + AtkRange * m_Master.m_Tf.localScale.x)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            if (Func.Instance.DistanceX(_unit.m_Tf.position, m_Master.m_Tf.position) <=
                  _unit.m_Box2d.size.x * 0.8f + AtkRange * m_Master.m_Tf.localScale.x)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Looser reach test. Here AtkRange is not scaled by the master, but the target's width is
    /// scaled by its own x scale when that scale exceeds 1.
    /// </summary>
    public bool EnemyOutCheck(GameUnit _unit)
    {
        // When the full range (twice AtkRange) is over 2.5, the allowance is three target widths.
        // For example, AtkRange 1.5 and width 1.0 give 3.0 + 1.5 = 4.5. Otherwise the allowance is
        // 0.8 widths.
        if (AtkRange * 2 > 2.5f)
        {
            if (_unit.m_Tf.localScale.x > 1.0f)
            {
                if (Func.Instance.DistanceX(_unit.m_Tf.position, m_Master.m_Tf.position) <=
                      _unit.m_Box2d.size.x * 3 * _unit.m_Tf.localScale.x + AtkRange)
                {
                    return true;
                }
            }
            else
            {
                if (Func.Instance.DistanceX(_unit.m_Tf.position, m_Master.m_Tf.position) <=
                      _unit.m_Box2d.size.x * 3 + AtkRange)
                {
                    return true;
                }
            }
        }
        else
        {
            if (_unit.m_Tf.localScale.x > 1.0f)
            {
                if (Func.Instance.DistanceX(_unit.m_Tf.position, m_Master.m_Tf.position) <=
                      _unit.m_Box2d.size.x * 0.8f * _unit.m_Tf.localScale.x + AtkRange)
                {
                    return true;
                }
            }
            else
            {
                if (Func.Instance.DistanceX(_unit.m_Tf.position, m_Master.m_Tf.position) <=
                      _unit.m_Box2d.size.x * 0.8f + AtkRange)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Handles one collider entering the box. A team master sorts enemy units into reach or sight.
    /// An enemy master reacts to team units first, then walls, then buildings.
    /// </summary>
    public void RangeCheck(Collider2D collision)
    {
        if (m_Master.m_UnitIndex.Equals(UnitIndex.Team))
        {
            GameUnit _Ts = collision.gameObject.GetComponent<GameUnit>();
            // The entering collider may belong to something without a GameUnit, such as a wall,
            // and a team master ignores those.
            if (object.ReferenceEquals(_Ts, null)) return;

            // 밀려나는 중일 땐 감지x
            if (m_Master.m_State.Equals(UnitState.Push)) return;
            if (_Ts.m_State.Equals(UnitState.Death) || _Ts.m_HP <= 0) return; // 사망시 추가 X
            if (m_Master.m_State.Equals(UnitState.Death)) return;
            else if (!_Ts.gameObject.activeSelf) return;

            if (_Ts.m_UnitIndex.Equals(UnitIndex.Enemy))
            {
                // Foes within reach go to List_AttackUnit. RangeAlarm is raised only while the
                // master is not already attacking, so an ongoing attack is not interrupted.
                if (InBoxCheck(_Ts))
                {
                    // 에너미 상자 콜라이더안에 있을때 추가
                    if (!List_AttackUnit.Contains(_Ts))
                    {
                        List_AttackUnit.Add(_Ts);
                    }

                    if (!m_Master.m_State.Equals(UnitState.Attack))
                    {
                        m_Master.RangeAlarm(_Ts);
                    }
                }
                else
                {
                    // Foes that are seen but beyond reach wait in List_RangeUnit. OnTriggerStay2D
                    // moves them into List_AttackUnit once InBoxCheck passes.
                    if (!List_RangeUnit.Contains(_Ts))
                    {
                        List_RangeUnit.Add(_Ts);
                    }

                    if (m_MoveCheck)
                    {
                            
                        // MoveSet is called only from Idle or FreeMove, so a master that is
                        // attacking, pushed or in another state keeps its current action.
                        if (m_Master.m_State.Equals(UnitState.Idle) ||
                            m_Master.m_State.Equals(UnitState.FreeMove))
                        {
                            m_Master.MoveSet(_Ts);
                        }
                    }
                }
            }
        }
        else if (m_Master.m_UnitIndex.Equals(UnitIndex.Enemy))
        {
            // 현재 적군 사정거리안에 다른 적군 체크
            GameUnit _Ts = collision.gameObject.GetComponent<GameUnit>();
            Wall _Wall = collision.gameObject.GetComponent<Wall>();
            Building _Building = collision.gameObject.GetComponent<Building>();
            // Colliders that are not a unit, a wall or a building are ignored. When several of
            // these components are present, the unit component takes priority.
            if (object.ReferenceEquals(_Ts, null) && object.ReferenceEquals(_Wall, null) && object.ReferenceEquals(_Building, null)) return;
            else if (m_Master.m_State.Equals(UnitState.Death)) return; //내가 사망시 추가x

            if (!object.ReferenceEquals(_Ts, null))
            {
                if (_Ts.m_UnitIndex.Equals(UnitIndex.Team) && !_Ts.m_State.Equals(UnitState.Death)) // 사망시 추가 X
                {
                    // Spitter and DeathSpitter only register Watch and BowM team units. They
                    // ignore every other team unit on entry.
                    if (m_Master.m_Index == UnitKind.Spitter ||
                        m_Master.m_Index == UnitKind.DeathSpitter)
                    {
                        if (_Ts.m_Index == UnitKind.Watch || _Ts.m_Index == UnitKind.BowM)
                        {
                            if (!List_AttackUnit.Contains(_Ts))
                            {
                                List_AttackUnit.Add(_Ts);
                            }

                            if (!m_Master.m_State.Equals(UnitState.Attack))
                            {
                                m_Master.RangeAlarm(_Ts);
                            }
                        }
                    }
                    else
                    {
                        if (!List_AttackUnit.Contains(_Ts))
                        {
                            List_AttackUnit.Add(_Ts);
                        }

                        if (!m_Master.m_State.Equals(UnitState.Attack))
                        {
                            m_Master.RangeAlarm(_Ts);
                        }
                    }
                }
            }
            else if (!object.ReferenceEquals(_Wall, null))
            {
                // A wall under repair is not claimed.
                if (_Wall.m_Repair) return;
                // 에네미 오른쪽 보고있을경우 왼쪽 체크
                if (m_Master.CurRight)
                {
                    // The facing test keeps only walls on the correct side. With CurRight set, a
                    // wall to the right of the master is skipped.
                    if (m_Master.m_Tf.position.x < _Wall.m_Tf.position.x) return;
                }
                // 에네미 왼쪽
                if (!m_Master.CurRight)
                {
                    if (m_Master.m_Tf.position.x > _Wall.m_Tf.position.x) return;
                }

                // Only the first wall is claimed. Further walls are ignored until m_Wall is
                // cleared on exit or by RangeOutCheck().
                if (m_Master.m_Wall == null)
                {
                    m_Master.m_Wall = _Wall;
                    if (!m_Master.m_State.Equals(UnitState.Attack))
                    {
                        // Enemy3 and Noctune answer a wall with WallJump, and every other kind
                        // starts an attack.
                        if (m_Master.m_Index.Equals(UnitKind.Enemy3))
                        {
                            m_Master.gameObject.GetComponent<Enemy3>().WallJump();
                        }
                        else if (m_Master.m_Index == UnitKind.Noctune)
                        {
                            m_Master.gameObject.GetComponent<Enemy_Noctune>().WallJump();
                        }
                        else m_Master.AttackSet();
                    }
                }
            }
            else if (!object.ReferenceEquals(_Building, null))
            {
                if (_Building.m_Destroy) return;

                // The first building stays claimed. AttackSet still runs for any later building
                // whenever the master is not attacking.
                if (m_Master.m_Building == null)
                {
                    m_Master.m_Building = _Building;
                }
                if (!m_Master.m_State.Equals(UnitState.Attack))
                {
                    m_Master.AttackSet();
                }
            }
        }
    }
    /// <summary>
    /// Runs for each overlapping collider on each physics step. It does not look at which collider
    /// triggered it, and works from the stored lists instead.
    /// </summary>
    void OnTriggerStay2D(Collider2D collision)
    {
        if (m_Master.m_State.Equals(UnitState.Death))
            return;

        if (m_Master.m_UnitIndex.Equals(UnitIndex.Team))
        {
            if (m_Master.m_State.Equals(UnitState.Push)) return;

            for (int i = 0; i < List_RangeUnit.Count; i++)
            {// 에너미 사정거리 벗어낫는지 확인 지속 확인
                if (List_RangeUnit[i].m_HP <= 0 ||
                    List_RangeUnit[i].m_State.Equals(UnitState.Death))
                {
                    // Stepping i back after RemoveAt makes the next iteration revisit the same
                    // index, which now holds the following element.
                    List_RangeUnit.RemoveAt(i--);
                    continue;
                }

                // A unit promoted into List_AttackUnit is left in List_RangeUnit. Only the exit
                // handler and the death sweep remove it from there.
                if (InBoxCheck(List_RangeUnit[i]))
                {
                    if (!List_AttackUnit.Contains(List_RangeUnit[i]))
                    {
                        List_AttackUnit.Add(List_RangeUnit[i]);
                    }
                    if (!m_Master.m_State.Equals(UnitState.Attack))
                    {
                        m_Master.RangeAlarm(List_RangeUnit[i]);
                    }
                }
            }
            
        }
        else if (m_Master.m_UnitIndex.Equals(UnitIndex.Enemy) && List_AttackUnit.Count != 0)
        {
            for(int i = 0; i < List_AttackUnit.Count; i++)
            {
                if (List_AttackUnit[i].m_HP <= 0 || List_AttackUnit[i].m_State.Equals(UnitState.Death))
                {
                    List_AttackUnit.RemoveAt(i--);
                    continue;
                }

                // Pushed team units stay listed but raise no alarm until the push ends.
                if(List_AttackUnit[i].m_State.Equals(UnitState.Push))
                {
                    continue;
                }

                // Same Spitter and DeathSpitter filter as on entry, applied again to every listed
                // unit.
                if (m_Master.m_Index == UnitKind.Spitter ||
                    m_Master.m_Index == UnitKind.DeathSpitter)
                {
                    if (List_AttackUnit[i].m_Index == UnitKind.Watch ||
                        List_AttackUnit[i].m_Index == UnitKind.BowM)
                    {
                        if (!m_Master.m_State.Equals(UnitState.Attack))
                        {
                            m_Master.RangeAlarm(List_AttackUnit[i]);
                        }
                    }
                }
                else
                {
                    if (!m_Master.m_State.Equals(UnitState.Attack))
                    {
                        m_Master.RangeAlarm(List_AttackUnit[i]);
                    }
                }
            }
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        RangeOutCheck(collision);
    }

    /// <summary>
    /// Handles one collider leaving the box. A team master only releases sight and target links. An
    /// enemy master also drops wall claims and team units from its attack list.
    /// </summary>
    public void RangeOutCheck(Collider2D collision)
    {
        GameUnit _Ts = collision.GetComponent<GameUnit>();
        if (m_Master.m_UnitIndex.Equals(UnitIndex.Team))
        {

            if (object.ReferenceEquals(_Ts, null)) return;

            if (_Ts.m_UnitIndex.Equals(UnitIndex.Enemy))
            {// 에너미가 사정거리 벗어나면 몬스터에서 삭제
                if (List_RangeUnit.Contains(_Ts))
                {
                    List_RangeUnit.Remove(_Ts);
                }
                // For a team master, leaving the trigger does not remove a unit from
                // List_AttackUnit. The target link is cleared only if InBoxCheck also fails, and
                // the parameterless RangeOutCheck removes the entry.
                if (List_AttackUnit.Contains(_Ts))
                {
                    if (!InBoxCheck(_Ts))
                    {
                        if (m_Master.m_Enemy == _Ts)
                        {
                            m_Master.m_Enemy = null;
                        }
                    }
                }
            }
        }
        if (m_Master.m_UnitIndex.Equals(UnitIndex.Enemy))
        {
            if (object.ReferenceEquals(_Ts, null))
            {
                Wall _Wall = collision.GetComponent<Wall>();
                if (object.ReferenceEquals(_Wall, null)) return;


                // The claimed wall is released only when that same wall leaves. Enemy3 and Noctune
                // keep theirs, since their wall handling is WallJump.
                if (m_Master.m_Wall != null)
                {
                    if (m_Master.m_Wall.Equals(_Wall))
                    {
                        if (!m_Master.m_Index.Equals(UnitKind.Enemy3) &&
                            !m_Master.m_Index.Equals(UnitKind.Noctune))
                        {
                            m_Master.m_Wall = null;
                        }
                    }
                }
            }

            else if (_Ts.m_UnitIndex.Equals(UnitIndex.Team))
            {
                // The master's target is released only when it equals the leaving unit, and the
                // leaving unit is dropped from the list either way. When the master has no target,
                // it is simply removed.
                if (List_AttackUnit.Contains(_Ts))
                {
                    if (m_Master.m_Enemy != null)
                    {
                        // 스피터, E임펠러, D임펠러, 갑옷병, 철갑궁병 예외
                        if (m_Master.m_Index != UnitKind.Hunter &&
                            m_Master.m_Index != UnitKind.LizardBow &&
                            m_Master.m_Index != UnitKind.Spitter &&
                            m_Master.m_Index != UnitKind.DeathSpitter &&
                            m_Master.m_Index != UnitKind.D_LizardFireMan &&
                            m_Master.m_Index !=UnitKind.D_LizardArcher)
                        {
                            // For the kinds outside the exception list, a leaving non-Egg unit
                            // with Setback is remembered in m_RunUnit so it can be chased in
                            // RangeOutCheck().
                            if (_Ts.m_Index != UnitKind.Egg &&
                                _Ts.m_Buff.BufCheck(BuffIdx.Setback))
                            {
                                m_RunUnit = _Ts;
                            }

                            if (m_Master.m_Enemy.Equals(_Ts))
                            {
                                m_Master.m_Enemy = null;
                            }

                            List_AttackUnit.Remove(_Ts);
                        }
                        else
                        {
                            if (m_Master.m_Enemy.Equals(_Ts))
                            {
                                m_Master.m_Enemy = null;
                            }

                            List_AttackUnit.Remove(_Ts);
                        }
                    }
                    else
                    {
                        List_AttackUnit.Remove(_Ts);
                    }
                }
                else if (m_Master.m_Enemy != null)
                {
                    // Handles a target that leaves without ever having been listed.
                    if (m_Master.m_Enemy == _Ts)
                    {
                        m_Master.m_Enemy = null;
                    }
                }
            }
        }
    }

    // out2D 함수에서 사망했거나 피가 없을 경우 자기 공격
    public void RangeOutCheck() // 벗어날시 몬스터 취소
    {
        if (m_Master.m_UnitIndex.Equals(UnitIndex.Team))
        {
            // First pass over List_AttackUnit. Dead units are removed from both lists and released
            // as target. Live units that fail InBoxCheck are removed and released as target.
            for (int i = 0; i < List_AttackUnit.Count; i++)
            {
                if (List_AttackUnit[i].m_HP <= 0 ||
                    List_AttackUnit[i].m_State.Equals(UnitState.Death))
                {
                    if (List_RangeUnit.Contains(List_AttackUnit[i]))
                    {
                        List_RangeUnit.Remove(List_AttackUnit[i]);
                    }

                    if (m_Master.m_Enemy != null)
                    {
                        if (m_Master.m_Enemy == List_AttackUnit[i])
                        {
                            m_Master.m_Enemy = null;
                        }
                    }

                    // Remove plus i-- keeps the loop index on the element that shifted into the
                    // removed slot.
                    List_AttackUnit.Remove(List_AttackUnit[i--]);
                    continue;
                }

                // 벗어난 유닛 없앰
                if (InBoxCheck(List_AttackUnit[i])) continue;
                else
                {
                    if (m_Master.m_Enemy != null)
                    {
                        if (m_Master.m_Enemy == List_AttackUnit[i])
                        {
                            m_Master.m_Enemy = null;
                        }
                    }

                    List_AttackUnit.Remove(List_AttackUnit[i--]);
                }
            }
            // 공격 범위 벗어난 몹들 없앰
            for (int i = 0; i < List_RangeUnit.Count; i++)
            {
                // Second pass drops only dead units from List_RangeUnit. Live units that are out
                // of reach stay listed until they exit the trigger.
                if (List_RangeUnit[i].m_HP <= 0 ||
                    List_RangeUnit[i].m_State.Equals(UnitState.Death))
                {
                    List_RangeUnit.Remove(List_RangeUnit[i--]);
                    continue;
                }
            }

            // 벗어난 유닛 없앰
            if (m_Master.m_Enemy != null)
            {
                // Final target check. The target is released when it is out of reach, or when both
                // lists are empty.
                if (!InBoxCheck(m_Master.m_Enemy))
                {
                    m_Master.m_Enemy = null;
                }
                else if (List_AttackUnit.Count.Equals(0))
                {
                    if (List_RangeUnit.Count.Equals(0))
                    {
                        m_Master.m_Enemy = null;
                    }
                }
            }
        }
        // 다음 적군 공격
        else if (m_Master.m_UnitIndex.Equals(UnitIndex.Enemy))
        {
            // With no target while still in Attack, the master retargets m_RunUnit as long as that
            // unit still has Setback.
            if(m_Master.m_Enemy == null)
            {
                if (m_Master.m_State == UnitState.Attack &&
                    !object.ReferenceEquals(m_RunUnit, null))
                {
                    if(m_RunUnit.m_Buff.BufCheck(BuffIdx.Setback))
                    {
                        m_Master.m_Enemy = m_RunUnit; 
                    }
                    else
                    {
                        if (m_Master.m_Enemy == m_RunUnit) m_Master.m_Enemy = null;
                    }
                }
            }
            else
            {
                // A dead or zero-HP target is released before the list sweep below.
                if (m_Master.m_Enemy.m_State == UnitState.Death ||
                    m_Master.m_Enemy.m_HP <= 0)
                {
                    m_Master.m_Enemy = null;
                }
            }

            // 2D 처리 미비로 체크 추가
            for (int i = 0; i < List_AttackUnit.Count; i++)
            {
                // Dead team units are removed from List_AttackUnit, and released as the master's
                // target if they held that role.
                if(List_AttackUnit[i].m_HP <= 0 ||
                    List_AttackUnit[i].m_State.Equals(UnitState.Death))
                {
                    if (m_Master.m_Enemy != null)
                    {
                        if (m_Master.m_Enemy.Equals(List_AttackUnit[i]))
                        {
                            m_Master.m_Enemy = null;
                        }
                    }

                    List_AttackUnit.Remove(List_AttackUnit[i--]);
                }
            }

            // 건물 체크
            if(m_Master.m_Building != null)
            {
                // A destroyed building and a wall under repair both stop being claimed, so
                // RangeCheck can claim a new one on the next entry.
                if (m_Master.m_Building.m_Destroy)
                {
                    m_Master.m_Building = null;
                }
            }

            // 성 체크
            if(m_Master.m_Wall != null)
            {
                if (m_Master.m_Wall.m_Repair)
                {
                    m_Master.m_Wall = null;
                }
            }
        }
    }

    /// <summary>
    /// The comparer orders units by their horizontal distance from var_x, nearest first.
    /// </summary>
    public void ListSort(float var_x)
    {
        // Example: with var_x = 0 and units at x = -3, 1 and 2, the order becomes 1, 2, -3.
        // List.Sort is not stable, so units at equal distance may come out in any order.
        List_AttackUnit.Sort((GameUnit x, GameUnit y) => Mathf.Abs(x.m_Tf.position.x - var_x).CompareTo(Mathf.Abs(y.m_Tf.position.x - var_x)));
    }

    /// <summary>
    /// Empties both lists without touching the master's m_Enemy, m_Wall or m_Building.
    /// </summary>
    public void ListClear()
    {
        List_AttackUnit.Clear();
        List_RangeUnit.Clear();
    }
}
