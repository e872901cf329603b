/*
 * Tracks which wave enemies and zombies stand within a horizontal attack range of a building, and
 * picks the leftmost of them as the target. AttackRangeSet must run first: it empties the list and
 * records the building's x, which stays zero until then. Each frame, Update adds units that are
 * active, alive and in range, and drops listed units that have moved out of range. It then purges
 * any entry that is dead or has no HP left. SetTarget only reads the list, so it leaves m_Target
 * unchanged when the list is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildingRange : MonoBehaviour
{
    [SerializeField]
    public float m_AttackRange;
    [HideInInspector]
    public List<GameUnit> List_RangeUnit = new List<GameUnit>();
    [HideInInspector]
    public GameUnit m_Target;

    private float m_PosX;
    /// <summary>
    /// Shared loop counter, reused by each of the three loops in Update.
    /// </summary>
    private int i;

    public void AttackRangeSet(Building _building)
    {
        List_RangeUnit.Clear();
        // The x is sampled only here, so later range checks measure against the building's
        // position at the time of this call.
        m_PosX = _building.m_Tf.position.x;
    }

    public void SetTarget()
    {
        if (List_RangeUnit.Count != 0)
        {
            m_Target = List_RangeUnit[0];
            // Keeps the unit with the smallest x. The comparison is strict, so on a tie the
            // earlier unit wins: for xs 5, -2, -2 the unit at index 1 is chosen.
            for (int j = 1; j < List_RangeUnit.Count; j++)
            {
                if (m_Target.m_Tf.position.x > List_RangeUnit[j].m_Tf.position.x)
                {
                    m_Target = List_RangeUnit[j];
                }
            }
        }
    }

    private void Update()
    {
        for (i = 0; i < GameMgr.Instance._WaveMgr.List_Enemy.Count; i++)
        {
            if (GameMgr.Instance._WaveMgr.List_Enemy[i].gameObject.activeSelf && GameMgr.Instance._WaveMgr.List_Enemy[i].m_State != UnitState.Death &&
                List_RangeUnit.Contains(GameMgr.Instance._WaveMgr.List_Enemy[i]) == false)
            {
                // Entry needs distance below the range and exit needs distance above it. With
                // range 4 and the building at x 0, a unit at exactly x 4 is neither added nor
                // removed.
                if (Func.Instance.DistanceX(GameMgr.Instance._WaveMgr.List_Enemy[i].m_Tf.position.x, m_PosX) < m_AttackRange)
                {
                    if (GameMgr.Instance._WaveMgr.List_Enemy[i].m_Index == UnitKind.LizardMarine)
                    {
                        // A LizardMarine counts only while its box collider is enabled.
                        if (GameMgr.Instance._WaveMgr.List_Enemy[i].m_Box2d.enabled == true)
                        {
                            List_RangeUnit.Add(GameMgr.Instance._WaveMgr.List_Enemy[i]);
                        }
                    }
                    else
                    {
                        List_RangeUnit.Add(GameMgr.Instance._WaveMgr.List_Enemy[i]);
                    }
                }
            }
            else if (List_RangeUnit.Contains(GameMgr.Instance._WaveMgr.List_Enemy[i]))
            {
                if (Func.Instance.DistanceX(GameMgr.Instance._WaveMgr.List_Enemy[i].m_Tf.position.x, m_PosX) > m_AttackRange)
                {
                    List_RangeUnit.Remove(GameMgr.Instance._WaveMgr.List_Enemy[i]);
                }
            }
        }

        for (i = 0; i < GameMgr.Instance._WaveMgr.List_Zombie.Count; i++)
        {
            if (GameMgr.Instance._WaveMgr.List_Zombie[i].gameObject.activeSelf && GameMgr.Instance._WaveMgr.List_Zombie[i].m_State != UnitState.Death &&
                List_RangeUnit.Contains(GameMgr.Instance._WaveMgr.List_Zombie[i]) == false)
            {
                if (Func.Instance.DistanceX(GameMgr.Instance._WaveMgr.List_Zombie[i].m_Tf.position.x, m_PosX) < m_AttackRange)
                {
                    List_RangeUnit.Add(GameMgr.Instance._WaveMgr.List_Zombie[i]);
                }
            }
            else if (List_RangeUnit.Contains(GameMgr.Instance._WaveMgr.List_Zombie[i]))
            {
                if (Func.Instance.DistanceX(GameMgr.Instance._WaveMgr.List_Zombie[i].m_Tf.position.x, m_PosX) > m_AttackRange)
                {
                    List_RangeUnit.Remove(GameMgr.Instance._WaveMgr.List_Zombie[i]);
                }
            }
        }

        // Purges dead or zero-HP units even when they are still inside the range.
        for (i = 0; i < List_RangeUnit.Count; i++)
        {
            if (List_RangeUnit[i].m_State == UnitState.Death || List_RangeUnit[i].m_HP <= 0)
            {
                // Stepping i back re-checks the element that shifted into slot i after the
                // removal.
                List_RangeUnit.RemoveAt(i--);
            }
        }
    }
}
