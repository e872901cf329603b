/*
 * Timed area bomb taken from Pool_Bomb. BombActive places it and starts BombActiveC, while the
 * trigger callbacks keep List_BombList as the set of units inside the collider. When the countdown
 * ends, each listed unit not in Death state loses m_Dmg HP. Then the explosion effect plays and
 * the object goes back to the pool. GameOverSet kills the countdown on game over or when the
 * object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using MEC;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Bomb : MonoBehaviour
{
    [SerializeField] private GameObject Obj_Spr;
    [SerializeField] private BoxCollider2D m_Box;
    [SerializeField] private TextMeshPro Txt_Timer;
    CoroutineHandle _corhandle;
    Transform Tf;
    int m_Dmg;
    private float m_size;
    bool m_Delegate;
    List<GameUnit> List_BombList = new List<GameUnit>();

    public void BombActive(CardInfo info, Vector3 pos)
    {
        if (Tf == null)
        {
            Tf = this.transform;
        }
        m_Box.enabled = true;
        List_BombList.Clear();
        // The cast truncates, so an Effect_ValueA of 12.7 deals 12.
        m_Dmg = (int)info.Effect_ValueA;
        Obj_Spr.SetActive(true);
        Tf.position = new Vector3(pos.x, pos.y, 0f);
        m_size = info.Effect_ValueD * 0.9f * 0.5f;
        _corhandle = Timing.RunCoroutine(BombActiveC(info.Effect_ValueB));
        // The flag stops a reused pooled bomb from subscribing GameOverSet again on every
        // activation.
        if (!m_Delegate)
        {
            m_Delegate = true;
            GameMgr.Instance._EventMgr.m_GameOverEvent += () => { GameOverSet(); };
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        GameUnit unit = collision.GetComponent<GameUnit>();
        if (unit != null)
        {
            if (!List_BombList.Contains(unit))
            {
                List_BombList.Add(unit);
            }
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        // Exits are ignored once the sprite has been hidden at detonation.
        if (Obj_Spr.gameObject.activeSelf)
        {
            GameUnit unit = collision.GetComponent<GameUnit>();
            if (unit != null)
            {
                if (List_BombList.Contains(unit))
                {
                    List_BombList.Remove(unit);
                }
            }
        }
    }
    IEnumerator<float> BombActiveC(float time)
    {
        Txt_Timer.gameObject.SetActive(true);
        float _time = time;
        GameMgr.Instance._SfxMgr.PlaySfxLoop(23);
        // Counts down in whole seconds from the float: time 3 shows 3, 2, 1, while time 2.5 runs
        // two ticks showing 2.5 and 1.5.
        for (int a = 0; a < (int)_time; a++)
        {
            Txt_Timer.text = (time - a).ToString();
            yield return Timing.WaitForSeconds(1f);
        }
        Txt_Timer.gameObject.SetActive(false);
        Obj_Spr.SetActive(false);
        GameMgr.Instance._SfxMgr.StopSfx(23);
        GameMgr.Instance._SfxMgr.PlaySfx(22);

        // Any GameUnit inside the area is hit, not only enemies.
        for (int a = 0; a < List_BombList.Count; a++)
        {
            if (List_BombList[a].m_State != UnitState.Death)
            {
                GameMgr.Instance._EventMgr.Ach23_Check(List_BombList[a].m_UnitIndex);
                List_BombList[a].SetHP(-m_Dmg);
                
            }
        }
        m_Box.enabled = false;
        GameMgr.Instance._BEffectMgr.ActiveBoomEffect(Tf.position);
        GameMgr.Instance._PoolMgr.Pool_Bomb.AddObj(this.gameObject);

    }
    public void GameOverSet()
    {
        Timing.KillCoroutines(_corhandle);
    }
    private void OnDestroy()
    {
        GameOverSet();
    }
}
