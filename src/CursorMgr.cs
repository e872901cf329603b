using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-game cursor. It follows the mouse; while the attack card (AdminMgr.AdminEffect30) has
/// its circle collider on, the enemies under it are gathered by trigger and a left click hits
/// them for AdminMgr.GetSumAtkList().
/// </summary>
public class CursorMgr : MonoBehaviour
{
    public CursorState m_CurState = CursorState.Point;
    public CircleCollider2D m_CircleCollider;
    [HideInInspector]
    public List<GameUnit> List_GameUnit = new List<GameUnit>();

    Transform Tf;

    private void Awake()
    {
        GameMgr.Instance._CursorMgr = this;
        Tf = transform;
        // The collider belongs on the cursor itself; it is off until an attack card turns it on.
        CircleCollider2D own = GetComponent<CircleCollider2D>();
        if (own != null)
        {
            m_CircleCollider = own;
        }
        if (m_CircleCollider != null)
        {
            m_CircleCollider.enabled = false;
        }
    }

    public void SetCursorState(CursorState state)
    {
        m_CurState = state;
    }

    /// <summary>
    /// True while the attack cursor is on and has an enemy under it; drags and building panels
    /// are then ignored.
    /// </summary>
    public bool AttackCheck()
    {
        if (m_CircleCollider == null || !m_CircleCollider.enabled) return false;
        List_GameUnit.RemoveAll(u => u == null || !u.gameObject.activeSelf || u.m_State == UnitState.Death);
        return List_GameUnit.Count > 0;
    }

    /// <summary>
    /// True while the cursor is over a mineral.
    /// </summary>
    public bool MingingCheck()
    {
        return m_CurState == CursorState.Mining;
    }

    /// <summary>
    /// The attack card ran out: back to the plain pointer.
    /// </summary>
    public void AttackExit_ByTime()
    {
        SetCursorState(CursorState.Point);
    }

    private void Update()
    {
        if (Camera.main != null)
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Tf.position = new Vector3(pos.x, pos.y, Tf.position.z);
        }

        if (m_CircleCollider != null && m_CircleCollider.enabled && Time.timeScale != 0 && Input.GetMouseButtonDown(0))
        {
            Attack();
        }
    }

    void Attack()
    {
        if (!AttackCheck() || GameMgr.Instance._AdminMgr == null) return;
        int dmg = GameMgr.Instance._AdminMgr.GetSumAtkList();
        List<GameUnit> targets = new List<GameUnit>(List_GameUnit);
        for (int i = 0; i < targets.Count; i++)
        {
            targets[i].SetHP(-dmg);
            targets[i].HitBlink(ColorType.Red, 1);
        }
        if (GameMgr.Instance._BEffectMgr != null)
        {
            GameMgr.Instance._BEffectMgr.ActiveAtkCardEffect(Tf.position);
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        GameUnit unit = collision.GetComponent<GameUnit>();
        if (unit != null && unit.m_UnitIndex == UnitIndex.Enemy && !List_GameUnit.Contains(unit))
        {
            List_GameUnit.Add(unit);
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        GameUnit unit = collision.GetComponent<GameUnit>();
        if (unit != null)
        {
            List_GameUnit.Remove(unit);
        }
    }
}
