/*
 * Pooled vine trap that slows units standing in it. ActiveVine places it and starts ActiveVineC,
 * which plays the start animation and enables the trigger after 1.5 s. The trigger stays on for
 * the given time, then the end animation plays and the vine returns to Pool_Vine. On enter,
 * CollisionCheck adds a speed-down buff and keeps its handle in List_CorVine. On exit or death,
 * KillVine cancels that handle and calls VineOff. UpdateC runs every 0.1 s, purging dead units and
 * switching between attack and idle animations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class Vine : MonoBehaviour
{
    public Animator[] m_Animator;
    public BoxCollider2D m_Box;

    CoroutineHandle _corhandle, _corFade, _corUpdate;

    List<GameUnit> List_Enemy = new List<GameUnit>();
    /// <summary>
    /// Buff coroutine handles from BuffSet, kept so they can be cancelled on exit, at the end or at
    /// game over.
    /// </summary>
    List<CoroutineHandle> List_CorVine = new List<CoroutineHandle>();

    /// <summary>
    /// Kept across pool reuse so the game-over handler is subscribed only once per instance.
    /// </summary>
    bool m_GameOverRegist;
    private Transform Tf;
    private float m_Slow;

    public void ActiveVine(float time, float per, Vector3 pos)
    {
        if (!m_GameOverRegist)
        {
            Tf = transform;
            m_GameOverRegist = true;
            GameMgr.Instance._EventMgr.m_GameOverEvent += () => { GameOverSet(); };
        }
        GameMgr.Instance._SfxMgr.PlayEffectClip(76);

        // The percentage becomes a fraction: per 30 gives m_Slow 0.3.
        m_Slow = per * 0.01f;
        Tf.position = new Vector3(pos.x, pos.y, 0);
        List_Enemy.Clear();
        List_CorVine.Clear();
        // The collider stays off until the 1.5 s start animation finishes.
        m_Box.enabled = false;
        _corhandle = Timing.RunCoroutine(ActiveVineC(time));
    }

    IEnumerator<float> ActiveVineC(float time)
    {
        m_Animator[0].gameObject.SetActive(true);
        m_Animator[1].gameObject.SetActive(true);
        m_Animator[0].Play("VineStart");
        m_Animator[1].Play("VineStart");
        yield return Timing.WaitForSeconds(1.5f);
        _corUpdate = Timing.RunCoroutine(UpdateC());
        m_Box.enabled = true;
        yield return Timing.WaitForSeconds(time);
        // Updates stop before the box is disabled and the end animation plays.
        Timing.KillCoroutines(_corUpdate);
        m_Box.enabled = false;
        m_Animator[0].Play("VineEnd");
        m_Animator[1].Play("VineEnd");
        yield return Timing.WaitForSeconds(1.6f);
        m_Animator[0].gameObject.SetActive(false);
        m_Animator[1].gameObject.SetActive(false);

        // Cancels any slow buffs still running before the object returns to the pool.
        for (int i = 0; i < List_CorVine.Count; i++)
        {
            Timing.KillCoroutines(List_CorVine[i]);
        }
        GameMgr.Instance._PoolMgr.Pool_Vine.AddObj(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        GameUnit _Unit = collision.GetComponent<GameUnit>();
        if (_Unit != null)
        {
            CollisionCheck(_Unit);
        }
    }

    IEnumerator<float> UpdateC()
    {
        while (true)
        {
            if (List_Enemy.Count != 0)
            {
                for (int i = 0; i < List_Enemy.Count; i++)
                {
                    if (List_Enemy[i].m_State == UnitState.Death || List_Enemy[i].m_HP <= 0)
                    {
                        KillVine(List_Enemy[i]);
                        // KillVine removes the unit from List_Enemy, so the index is stepped back
                        // to avoid skipping the next one.
                        i--;
                    }
                    else
                    {
                        // MoveReCall is called on each held unit every 0.1 s.
                        List_Enemy[i].MoveReCall();
                    }
                }
                m_Animator[0].Play("VineAttack");
                m_Animator[1].Play("VineAttack");
            }
            else if (List_Enemy.Count == 0)
            {
                m_Animator[0].Play("VineIdle");
                m_Animator[1].Play("VineIdle");
            }
            yield return Timing.WaitForSeconds(0.1f);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        GameUnit _Unit = collision.GetComponent<GameUnit>();
        if (_Unit != null)
        {
            KillVine(_Unit);
        }
    }

    private void KillVine(GameUnit _unit)
    {
        if (List_Enemy.Contains(_unit))
        {
            for (int i = 0; i < List_CorVine.Count; i++)
            {
                // Only the handles that belong to this unit's buff list are cancelled and removed.
                if (_unit.m_Buff.List_Corhandle.Contains(List_CorVine[i]))
                {
                    _unit.m_Buff.List_Corhandle.Remove(List_CorVine[i]);
                    Timing.KillCoroutines(List_CorVine[i]);
                    List_CorVine.RemoveAt(i);
                }
            }
            // The slow is undone with the same m_Slow fraction that was applied, then movement is
            // recalculated.
            _unit.m_Buff.VineOff(m_Slow);
            List_Enemy.Remove(_unit);
            _unit.MoveReCall();
        }
    }

    private void CollisionCheck(GameUnit _unit)
    {
        if (_unit != null)
        {
            if (_unit.m_UnitIndex == UnitIndex.Enemy || _unit.m_UnitIndex == UnitIndex.GigantBoss || _unit.m_UnitIndex == UnitIndex.Citizen)
            {
                // Elite units, dead units, units at 0 HP or below, and units already held are not
                // caught.
                if (!_unit.m_Elite && _unit.m_State != UnitState.Death && _unit.m_HP > 0 && !List_Enemy.Contains(_unit))
                {
                    List_Enemy.Add(_unit);
                    // The slow is passed negated; the handle BuffSet returns is stored for
                    // cancellation.
                    List_CorVine.Add(_unit.m_Buff.BuffSet(BuffIdx.SpdDown, -m_Slow, 200));
                    _unit.MoveReCall();
                }
            }
        }
    }

    /// <summary>
    /// Also runs from OnDestroy, so all coroutines tied to this vine stop when it is destroyed.
    /// </summary>
    public void GameOverSet()
    {
        for (int i = 0; i < List_CorVine.Count; i++)
            Timing.KillCoroutines(List_CorVine[i]);
        Timing.KillCoroutines(_corhandle);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corUpdate);
    }

    void OnDestroy()
    {
        GameOverSet();
    }
}
