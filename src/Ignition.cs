/*
 * Pooled fire zone that burns ground units for a set time. IgnitionActive uses a 4-unit-wide box
 * and particle systems 0-3, while BowIgnitionActive uses a 1-unit box and systems 4 and 5. Both
 * then run IgntionActiveC, which grows, holds and shrinks the flames and finally returns the
 * object to Pool_Ignition, alongside UpdateC, which deals m_Dmg each second to every tracked unit.
 * Trigger enter and exit keep List_Enemy and List_CorFire in step. Citizens are not tracked; they
 * lose 100 HP on entry instead.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;
using static GameMgr;

public class Ignition : MonoBehaviour
{
    /// <summary>
    /// Needs at least six entries: 0-3 are the wide fire and 4-5 the bow fire.
    /// </summary>
    [SerializeField] private ParticleSystem[] m_Ps;
    public BoxCollider2D m_Box;
    private AudioSource Sfx_Fire;
    private CoroutineHandle _corhandle;
    private CoroutineHandle _corUpdate;

    private Transform Tf;
    private int m_Dmg;
    private bool m_Bow;
    private List<GameUnit> List_Enemy = new List<GameUnit>();
    private List<CoroutineHandle> List_CorFire = new List<CoroutineHandle>();

    public void IgnitionActive(int dmg, Vector3 pos, float time)
    {
        m_Bow = false;
        m_Box.size = new Vector2(4, m_Box.size.y);
        // Tf doubles as a first-use flag, so the game-over handler is subscribed once per object
        // even though the pool activates it many times.
        if (Tf == null)
        {
            Tf = transform;
            GameMgr.Instance._EventMgr.m_GameOverEvent += (() => { GameOverSet(); });
        }
        List_Enemy.Clear();
        List_CorFire.Clear();

        m_Dmg = dmg;
		m_Box.enabled = true;
        // Only x follows pos. The y is fixed at ground height -1.85, so the caller's y is ignored.
        Tf.position = new Vector3(pos.x, -1.85f,0);
        for (int i = 0; i < 4; i++)
        {
            m_Ps[i].gameObject.SetActive(true);
            m_Ps[i].startSize = 0;
        }

        m_Ps[4].gameObject.SetActive(false);
        m_Ps[5].gameObject.SetActive(false);

        _corhandle = Timing.RunCoroutine(IgntionActiveC(time));
        _corUpdate = Timing.RunCoroutine(UpdateC());
    }
    public void BowIgnitionActive(int dmg, Vector3 pos,float time)
    {
        m_Bow = true;
        m_Box.size = new Vector2(1, m_Box.size.y);
        if (Tf == null)
        {
            Tf = transform;
            GameMgr.Instance._EventMgr.m_GameOverEvent += (() => { GameOverSet(); });
        }
        List_Enemy.Clear();
        List_CorFire.Clear();

        m_Dmg = dmg;
        m_Box.enabled = true;
        Tf.position = new Vector3(pos.x, -1.85f, 0);
        for (int i = 0; i < 4; i++)
        {
            m_Ps[i].gameObject.SetActive(false);
        }

        m_Ps[4].gameObject.SetActive(true);
        m_Ps[5].gameObject.SetActive(true);
        m_Ps[4].startSize = 0;
        m_Ps[5].startSize = 0;

        _corhandle = Timing.RunCoroutine(IgntionActiveC(time));
        _corUpdate = Timing.RunCoroutine(UpdateC());
    }
    private IEnumerator<float> IgntionActiveC(float time)
    {
		Sfx_Fire = GameMgr.Instance._SfxMgr.PlaySfx(78);
        float sum_time = 0;
        // Flames grow for max_time, with startSize equal to the elapsed seconds, so they peak at
        // about 0.5 (wide) or 0.3 (bow).
        float max_time = m_Bow == false ? 0.5f : 0.3f;
        while (sum_time < max_time)
        {
            sum_time += Timing.DeltaTime;
            if (m_Bow == false)
            {
                for (int i = 0; i < 4; i++)
                {
                    m_Ps[i].startSize = sum_time;
                }
            }
            else
            {
                for(int i = 4; i < 6; i++)
                {
                    m_Ps[i].startSize = sum_time;
                }
            }
            yield return Timing.WaitForOneFrame;
        }
        // The hold, shrink and trailing wait make the total about time + max_time. For example,
        // the bow fire with time 4 lasts roughly 0.3 + 3.7 + 0.3 + 0.3 = 4.6 s.
        yield return Timing.WaitForSeconds(time - max_time);
        sum_time = max_time;
        while (sum_time > 0)
        {
            sum_time -= Timing.DeltaTime;
            if (m_Bow == false)
            {
                for (int i = 0; i < 4; i++)
                {
                    m_Ps[i].startSize = sum_time;
                }
            }
            else
            {
                for (int i = 4; i < 6; i++)
                {
                    m_Ps[i].startSize = sum_time;
                }
            }
            yield return Timing.WaitForOneFrame;
        }
        yield return Timing.WaitForSeconds(max_time);
        // The AudioSource is stopped only if it still holds clip 78, so a source already reused
        // for another sound keeps playing.
        if(Sfx_Fire.clip == GameMgr.Instance._SfxMgr.EffectSoundClip[78])
        {
            Sfx_Fire.Stop();
        }
        m_Box.enabled = false;
        // Ends every fire buff coroutine this zone started before the object goes back to the
        // pool.
        for (int i = 0; i < List_CorFire.Count; i++)
        {
            Timing.KillCoroutines(List_CorFire[i]);
        }
        Timing.KillCoroutines(_corUpdate);
        GameMgr.Instance._PoolMgr.Pool_Ignition.AddObj(gameObject);
    }
    private IEnumerator<float> UpdateC()
    {
        while(true)
        {
            if (List_Enemy.Count != 0)
            {
                for (int i = 0; i < List_Enemy.Count; i++)
                {
                    // KillFire removes a dead unit from List_Enemy, so i steps back to test the
                    // unit that shifted into slot i.
                    if (List_Enemy[i].m_State == UnitState.Death || List_Enemy[i].m_HP <= 0)
                    {
                        KillFire(List_Enemy[i]);
                        i--;
                    }
                    else
                    {
                        // Damage is dealt once per loop, that is, every second while the zone
                        // lives.
                        List_Enemy[i].SetHP(-m_Dmg);
                    }
                }
            }

            yield return Timing.WaitForSeconds(1);
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        GameUnit item = collision.GetComponent<GameUnit>();
        if (item != null && item.m_State != UnitState.Death && item.m_HP > 0)
        {
            if (item.m_UnitIndex == UnitIndex.Citizen)
            {
                GameMgr.Instance._EventMgr.Ach23_Check(item.m_UnitIndex);
                item.SetHP(-100);
            }
            else if (List_Enemy.Contains(item) == false)
            {
                List_Enemy.Add(item);

                // The handle is stored at the same index as its unit; KillFire depends on this
                // pairing through IndexOf.
                List_CorFire.Add(item.m_Buff.BuffSet(BuffIdx.Fire, m_Dmg, 200));
            }
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        GameUnit item = collision.GetComponent<GameUnit>();
        if (item != null)
        {
            KillFire(item);
        }
    }
    private void KillFire(GameUnit _unit)
    {
        // Citizens never enter List_Enemy, so there is nothing to undo for them.
        if(_unit.m_UnitIndex == UnitIndex.Citizen)
        {
            return;
        }
        if (List_Enemy.Contains(_unit) == true)
        {
            int notice = List_Enemy.IndexOf(_unit);
            // Stops that unit's buff coroutine, drops its handle, calls FireOff with the same
            // damage, then removes the unit.
            Timing.KillCoroutines(List_CorFire[notice]);
            List_CorFire.RemoveAt(notice);
            _unit.m_Buff.FireOff(m_Dmg);
            List_Enemy.Remove(_unit);
        }
    }

    /// <summary>
    /// Stops the zone's own coroutines without returning it to the pool.
    /// </summary>
    public void GameOverSet()
    {
        Timing.KillCoroutines(_corhandle);
        Timing.KillCoroutines(_corUpdate);
    }

    private void OnDestroy()
    {
        GameOverSet();
    }
}
