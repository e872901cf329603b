/*
 * Trigger-based range zone used only by enemy masters. It registers team units, walls and
 * buildings that enter the box and raises RangeAlarm, AttackSet or WallJump on the master. Entry
 * runs through RangeCheck, each overlap step through OnTriggerStay2D, and exit through
 * RangeOutCheck(Collider2D), while the parameterless RangeOutCheck sweeps out dead units and
 * released claims. AttackRangeSet has to bind m_Master first, because every callback reads it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttackRange2 : MonoBehaviour
{
    [SerializeField] public BoxCollider2D m_BoxCollider;
    [SerializeField] public float m_AttackRange = 0.0f;
    [SerializeField] public bool m_MoveCheck = false;
    [SerializeField] public float m_MoveRange = 0.0f;

    [HideInInspector] public GameUnit m_Unit;
    [HideInInspector] public GameUnit m_Master;
    [HideInInspector] public bool m_RangCheck = false;

    Transform Tf;
    /// <summary>
    /// Half of m_AttackRange, set only in AttackRangeSet. There is no advisor scaling or random
    /// jitter here.
    /// </summary>
    float AtkRange = 0.0f;
    [HideInInspector] public List<GameUnit> List_RangeUnit = new List<GameUnit>();
    [HideInInspector] public List<GameUnit> List_AttackUnit = new List<GameUnit>();

    void Awake ()
    {
        Tf = transform;
    }
    /// <summary>
    /// Clears both lists and the master's wall and building claims, enables the box, and sizes its
    /// width from m_MoveRange when m_MoveCheck is set and from m_AttackRange otherwise.
    /// </summary>
    public void AttackRangeSet(GameUnit master)
    {
        List_RangeUnit.Clear();
        List_AttackUnit.Clear();

        m_Master = master;
        m_Master.m_Wall = null;
        m_Master.m_Building = null;
        m_RangCheck = true;

        m_BoxCollider.enabled = true;
        if (!m_MoveCheck) m_BoxCollider.size = new Vector2(m_AttackRange, m_BoxCollider.size.y);
        else m_BoxCollider.size = new Vector2(m_MoveRange, m_BoxCollider.size.y);
        AtkRange = m_AttackRange * 0.5f;
    }

    /// <summary>
    /// A team unit counts as in reach when the horizontal distance is at most half its box width
    /// plus AtkRange times the master's x scale. No unit kind gets special treatment here.
    /// </summary>
    public bool InBoxCheck(GameUnit _unit)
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
    void OnTriggerEnter2D(Collider2D collision)
    {
        RangeCheck(collision);
    }

    void RangeCheck(Collider2D collision)
    {
        if (m_Master.m_UnitIndex == UnitIndex.Enemy)
        {
            // 현재 적군 사정거리안에 다른 적군 체크
            GameUnit _Ts = collision.gameObject.GetComponent<GameUnit>();
            Wall _Wall = collision.gameObject.GetComponent<Wall>();
            Building _Building = collision.gameObject.GetComponent<Building>();

            if (object.ReferenceEquals(_Ts, null) && object.ReferenceEquals(_Wall, null) && object.ReferenceEquals(_Building, null)) return;
            else if (m_Master.m_State == UnitState.Death) //내가 사망시 추가x
                return;

            if (_Ts != null) 
            {
                // Dead and pushed team units are not registered on entry. A unit pushed while it
                // was already inside is only skipped in OnTriggerStay2D.
                if (_Ts.m_UnitIndex == UnitIndex.Team &&
                    _Ts.m_State != UnitState.Death &&
                    _Ts.m_State != UnitState.Push)
                {
                    if (!List_AttackUnit.Contains(_Ts))
                    {
                        List_AttackUnit.Add(_Ts);
                    }

                    if (m_Master.m_State != UnitState.Attack)
                    {
                        m_Master.RangeAlarm(_Ts);
                    }
                }
            }
            else if (_Wall != null)
            {
                if (_Wall.m_Repair) return;
                // 에네미 오른쪽 보고있을경우 왼쪽 체크
                if (m_Master.m_Index != UnitKind.LizardGeneral)
                {
                    if (m_Master.m_SpineAni.skeleton.flipX)
                    {
                        if (m_Master.m_Tf.position.x < _Wall.m_Tf.position.x) return;
                    }
                    // 에네미 왼쪽
                    if (!m_Master.m_SpineAni.skeleton.flipX)
                    {
                        if (m_Master.m_Tf.position.x > _Wall.m_Tf.position.x) return;
                    }
                }
                else
                {
                    if (m_Master.m_SpineAni.skeleton.flipX)
                    {
                        if (m_Master.m_Tf.position.x > _Wall.m_Tf.position.x) return;
                    }
                    // 에네미 왼쪽
                    if (!m_Master.m_SpineAni.skeleton.flipX)
                    {
                        if (m_Master.m_Tf.position.x < _Wall.m_Tf.position.x) return;
                    }
                }
                

                // Only the first wall is claimed. Noctune jumps it, and every other kind starts an
                // attack when it is not already attacking.
                if (m_Master.m_Wall == null)
                {
                    m_Master.m_Wall = _Wall;
                    if (!m_Master.m_State.Equals(UnitState.Attack))
                    {
                        if (m_Master.m_Index.Equals(UnitKind.Noctune))
                        {
                            m_Master.gameObject.GetComponent<Enemy_Noctune>().WallJump();
                        }

                        else m_Master.AttackSet();
                    }
                }
            }
            else if (_Building != null)
            {
                if (_Building.m_Destroy) return;

                // The first building stays claimed. AttackSet still runs whenever the master is
                // not attacking.
                if (m_Master.m_Building == null)
                {
                    m_Master.m_Building = _Building;
                }
                if (m_Master.m_State != UnitState.Attack)
                {
                    m_Master.AttackSet();
                }
            }            
        }
    }
    void OnTriggerStay2D(Collider2D collision)
    {
        if (m_Master.m_State.Equals(UnitState.Death))
            return;

        // Each overlap step prunes dead units and re-raises RangeAlarm for live, unpushed ones
        // while the master is not attacking.
        if (m_Master.m_UnitIndex.Equals(UnitIndex.Enemy) && List_AttackUnit.Count != 0)
        {
            for (int i = 0; i < List_AttackUnit.Count; i++)
            {
                if (List_AttackUnit[i].m_HP <= 0 ||
                    List_AttackUnit[i].m_State.Equals(UnitState.Death))
                {
                    List_AttackUnit.RemoveAt(i--);
                    continue;
                }

                if (List_AttackUnit[i].m_State.Equals(UnitState.Push))
                    continue;

                if (!m_Master.m_State.Equals(UnitState.Attack))
                {
                    m_Master.RangeAlarm(List_AttackUnit[i]);
                }
            }
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        RangeOutCheck(collision);
    }

    /// <summary>
    /// A leaving wall releases the master's claim unless the master is Noctune. A leaving team unit
    /// is only removed from List_AttackUnit, and m_Enemy is left untouched.
    /// </summary>
    public void RangeOutCheck(Collider2D collision)
    {
        GameUnit _Ts = collision.GetComponent<GameUnit>();
        if (m_Master.m_UnitIndex == UnitIndex.Enemy)
        {
            if (object.ReferenceEquals(_Ts, null))
            {
                Wall _Wall = collision.GetComponent<Wall>();
                if (object.ReferenceEquals(_Wall, null)) return;

                if (m_Master.m_Wall == _Wall)
                {
                    if (m_Master.m_Index != UnitKind.Noctune) m_Master.m_Wall = null;
                }
            }
            else if (_Ts.m_UnitIndex == UnitIndex.Team &&
                List_AttackUnit.Contains(_Ts))
            {
                List_AttackUnit.Remove(_Ts);
            }
        }
    }

    // out2D 함수에서 사망했거나 피가 없을 경우 자기 공격
    public void RangeOutCheck() // 벗어날시 몬스터 취소
    {
        if (m_Master.m_UnitIndex == UnitIndex.Enemy)
        {
            // 2D 처리 미비로 체크 추가
            for (int i = 0; i < List_AttackUnit.Count; i++)
            {
                // Stepping i back after Remove revisits the index that the following element
                // shifted into.
                if (List_AttackUnit[i].m_HP <= 0 || List_AttackUnit[i].m_State == UnitState.Death)
                    List_AttackUnit.Remove(List_AttackUnit[i--]);
            }

            // 건물 체크
            if (m_Master.m_Building != null)
            {
                // A destroyed building and a wall under repair are released so RangeCheck can
                // claim the next one.
                if (m_Master.m_Building.m_Destroy)
                {
                    m_Master.m_Building = null;
                }
            }

            // 성 체크
            if (m_Master.m_Wall != null)
            {
                if (m_Master.m_Wall.m_Repair)
                {
                    m_Master.m_Wall = null;
                }
            }
        }
    }
    /// <summary>
    /// Empties both lists without touching the master's target, wall or building.
    /// </summary>
    public void ListClear()
    {
        List_AttackUnit.Clear();
        List_RangeUnit.Clear();
    }
}
