/*
 * Pooled piercing spear. SpearSet configures it from the throwing unit and must run before each
 * throw, because it resets the hit list and the hit cap. ThrowSpear then activates it and starts
 * ThorwSpearC, which moves it sideways and calls SpearDestroy once the move ends. Each trigger
 * enter goes through ColideCheck, which damages living enemies until m_AttackNum of them are
 * recorded. SpearDestroyC kills the shared coroutine handles, hides the spear and trail, and hands
 * the object to Pool_Balt after 0.5 s.
 */
using System.Collections;
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;

public class Balt : MonoBehaviour
{
    [SerializeField] private GameObject Trail;
    [SerializeField] private SpriteRenderer Spr_Spear;
    [SerializeField] private BoxCollider2D m_Box2D;
    /// <summary>
    /// SpearDestroyC and OnDestroy kill all four handles, so a pooled spear carries no running
    /// tween into its next use.
    /// </summary>
    CoroutineHandle _CorMove;
    CoroutineHandle _CorBody;
    CoroutineHandle _CorRotate;
    CoroutineHandle _CorTrail;

    private Vector3 m_StartPos;
    private Vector3 m_EndPos;

    private GameObject obj = null;
    [HideInInspector] public Transform Tf = null;

    private bool m_right;

    private GameUnit m_Master = null;
    private Building m_Building = null;
    /// <summary>
    /// Enemies hit on this throw; once their count reaches m_AttackNum, the spear ends.
    /// </summary>
    List<GameUnit> List_Target = new List<GameUnit>();
    private SpInfo m_SpInfo;
    private int m_AttackNum;
    private void Awake()
    {
        Init();
    }
    public void Init()
    {
        if (obj == null)
        {
            obj = this.gameObject;
            Tf = this.transform;
        }
    }

    public void SpearSet(GameUnit _master)
    {
        Init();
        m_Master = _master;
        // An upgraded master lets the spear hit 4 enemies; otherwise it hits 2.
        if (m_Master.m_Upgrade)
        {
            m_AttackNum = 4;
        }
        else
        {
            m_AttackNum = 2;
        }
        // Upgraded spears scale with the master, so a master at localScale 1.5 gives 0.2 × 1.5 =
        // 0.3.
        if (_master.m_Upgrade)
        {
            Tf.localScale = new Vector3(0.2f * _master.m_Tf.localScale.x,
                0.2f * _master.m_Tf.localScale.y, Tf.localScale.z);
        }
        else
        {
            Tf.localScale = new Vector3(0.2f, 0.2f, 1f);
        }

        List_Target.Clear();
        Spr_Spear.color = Collector.Color_Basic;
    }
    IEnumerator<float> TrailOnC()
    {
        yield return Timing.WaitForSeconds(0.2f);
        Trail.SetActive(true);
    }
    public void ThrowSpear(bool right, Vector3 s_pos, Vector3 e_pos)
    {
        obj.SetActive(true);
        m_Box2D.enabled = true;
        m_right = right;
        m_StartPos = new Vector3(s_pos.x, s_pos.y + 0.3f, s_pos.z);
        Tf.position = m_StartPos;
        // The end point is 9 units left or right, at the raised start height: s_pos (1, 2) thrown
        // right gives start (1, 2.3) and end (10, 2.3).
        m_EndPos = new Vector3(s_pos.x + (right ? 9f : -9f), m_StartPos.y, s_pos.z);
        _CorBody = Timing.RunCoroutine(ThorwSpearC());
    }

    IEnumerator<float> ThorwSpearC()
    {
        _CorTrail = Timing.RunCoroutine(TrailOnC());
        float time = Func.Instance.DistanceX(m_StartPos, m_EndPos) * 0.3f;
        _CorMove = Func.Instance.cocos2d.MoveBy(m_EndPos, 0.5f, ref obj);
        // Polls the move handle every frame, so SpearDestroy runs when the flight finishes without
        // reaching the cap.
        while (Timing.IsRunning(_CorMove))
        {
            yield return 0f;
        }
        SpearDestroy();
    }
    public void ColideCheck(Collider2D collision)
    {
        if (!obj.activeSelf && List_Target.Count < m_AttackNum)
            return;
        GameUnit unit;
        unit = collision.gameObject.GetComponent<GameUnit>();
        if (unit == null) return;
        if (m_Master != null)
        {
            // The target is recorded before BeAttacked, so the cap counts every hit, lethal or
            // not.
            if (unit.m_UnitIndex == UnitIndex.Enemy && unit.m_HP > 0)
            {
                // 떙창에 데미지 적용
                List_Target.Add(unit);
                // A true result drops the unit from the master's range list and enemy slot, so the
                // master stops aiming at it.
                if (unit.BeAttacked(m_Master))
                {
                    if (m_Master.m_AttackRange.List_RangeUnit.Contains(unit))
                    {
                        m_Master.m_AttackRange.List_RangeUnit.Remove(unit);
                    }
                    if (m_Master.m_Enemy == unit)
                        m_Master.m_Enemy = null;
                }
                // Integer Random.Range excludes the upper bound, so this plays 265 or 266.
                GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(265, 267));
                if (List_Target.Count == m_AttackNum)
                    SpearDestroy();
            }
        }
        
    }
    public void SpearDestroy()
    {
        m_Box2D.enabled = false;
        _CorTrail = Timing.RunCoroutine(SpearDestroyC());
    }

    IEnumerator<float> SpearDestroyC()
    {
        // The activeSelf check keeps a second destroy call from adding the same object to the pool
        // twice.
        if (obj.activeSelf)
        {
            Timing.KillCoroutines(_CorBody);
            Timing.KillCoroutines(_CorMove);
            Timing.KillCoroutines(_CorRotate);
            Timing.KillCoroutines(_CorTrail);
            obj.gameObject.SetActive(false);
            Trail.SetActive(false);
            yield return Timing.WaitForSeconds(0.5f);
            GameMgr.Instance._PoolMgr.Pool_Balt.AddObj(obj);

        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        ColideCheck(collision);

    }
    private void OnDestroy()
    {
        Timing.KillCoroutines(_CorMove);
        Timing.KillCoroutines(_CorBody);
        Timing.KillCoroutines(_CorRotate);
        Timing.KillCoroutines(_CorTrail);
    }
}
