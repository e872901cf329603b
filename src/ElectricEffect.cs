/*
 * Pooled storm cloud that damages units over time. ElectricActive resets it and starts
 * IgntionActiveC, which fades the clouds in over 0.5 s, turns on the storm and collider, and
 * starts UpdateC. UpdateC hits every unit in List_Enemy once a second, while the trigger callbacks
 * add living units and drop those that leave. After the given time, the clouds fade out over 0.5
 * s, the storm stops, and the object returns to Pool_Electric.
 */
using System.Collections;
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class ElectricEffect : MonoBehaviour
{
    [SerializeField] BoxCollider2D m_Box;
    [SerializeField] ParticleSystem Obj_Storm;
    [SerializeField] SpriteRenderer[] Spr_Clouds;
    CoroutineHandle _corhandle;
    CoroutineHandle _corUpdate;
    Transform Tf;
    int m_Dmg;

    List<GameUnit> List_Enemy = new List<GameUnit>();
    List<CoroutineHandle> List_CorFire = new List<CoroutineHandle>();
    public void ElectricActive(int dmg, Vector3 pos, float time)
    {
        // The game-over hook is added only on the first activation, while Tf is unset, so pooled
        // reuse does not stack handlers.
        if (Tf == null)
        {
            Tf = this.transform;
            GameMgr.Instance._EventMgr.m_GameOverEvent += () => { GameOverSet(); };
        }
        for (int a = 0; a < Spr_Clouds.Length; a++)
        {
            // Each cloud color passes through GetNoAlphaColor on every activation, so the FadeIn
            // in IgntionActiveC starts from that color.
            Spr_Clouds[a].color = Func.Instance._collector.GetNoAlphaColor(Spr_Clouds[a].color);
        }
        m_Box.enabled = false;
        Obj_Storm.gameObject.SetActive(false);
        List_Enemy.Clear();
        m_Dmg = dmg;
        Tf.position = new Vector3(pos.x, 0f, 0f);
        _corhandle = Timing.RunCoroutine(IgntionActiveC(time));
    }
  
    IEnumerator<float>IgntionActiveC(float time)
    {
        GameMgr.Instance._SfxMgr.PlaySfxLoop(78);
        for (int a = 0; a < Spr_Clouds.Length; a++)
        {
            Func.Instance.cocos2d.FadeIn(0.5f, 1f, ref Spr_Clouds[a]);
        }

        yield return Timing.WaitForSeconds(0.5f);
        Obj_Storm.gameObject.SetActive(true);
        m_Box.enabled = true;
        _corUpdate = Timing.RunCoroutine(UpdateC());
        yield return Timing.WaitForSeconds(time);
        for (int a = 0; a < Spr_Clouds.Length; a++)
        {
            Func.Instance.cocos2d.FadeOut(0.5f, 1f, ref Spr_Clouds[a]);
        }
        yield return Timing.WaitForSeconds(0.5f);
        Obj_Storm.gameObject.SetActive(false);
        m_Box.enabled = false;

        Timing.KillCoroutines(_corUpdate);
        GameMgr.Instance._SfxMgr.StopSfx(78);
        GameMgr.Instance._PoolMgr.Pool_Electric.AddObj(this.gameObject);
    }
    IEnumerator<float>UpdateC() 
    {
        while (true)
        {
            if (List_Enemy.Count != 0)
            {
                for (int a = 0; a < List_Enemy.Count; a++)
                {
                    // Dead units are removed, and a steps back so the unit shifted into that index
                    // is not skipped.
                    if (List_Enemy[a].m_State == UnitState.Death || List_Enemy[a].m_HP <= 0)
                    {
                        KillElectric(List_Enemy[a]);
                        a--;
                    }
                    else
                    {
                        // Each tick deals m_Dmg, so a 3-damage storm ticking 4 times deals 12 to a
                        // unit that stays inside.
                        List_Enemy[a].SetHP(-m_Dmg);
                    }
                }
            }
            yield return Timing.WaitForSeconds(1f);
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        GameUnit unit = collision.GetComponent<GameUnit>();
        // Only living units not already listed are added, so a unit is hit at most once per tick.
        if (unit != null 
            && unit.m_State != UnitState.Death 
            && unit.m_HP > 0
            && !List_Enemy.Contains(unit))
        {
            List_Enemy.Add(unit);
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        GameUnit unit = collision.GetComponent<GameUnit>();
        if (unit != null)
        {
            KillElectric(unit);
        }
    }

  
    private void KillElectric(GameUnit _unit)
    {
        if (List_Enemy.Contains(_unit))
        {
            int idx = List_Enemy.IndexOf(_unit);
            List_Enemy.Remove(_unit);
        }
    }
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
