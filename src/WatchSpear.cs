/*
 * Pooled spear fired by either a GameUnit or a Building. One of two SpearSet overloads chooses the
 * owner and clears the other, so ColideCheck can branch on which one is set. ThrowSpear arcs the
 * spear with weather-dependent scatter and needs a GameUnit master, because it reads the master's
 * position. ThrowSpear_Pg lands at e_pos.x with no scatter and reads no owner, so building-owned
 * spears can use it. Both flights end in SpearGroundDestroy when the Bezier move stops, a hit goes
 * to SpearDestroy, and a deflection to SpearShieldDestroy. Every ending returns the object to
 * Pool_Spear and flags m_RotInfo ended when present.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class WatchSpear : MonoBehaviour
{
    [SerializeField] private GameObject Trail;
    [SerializeField] private SpriteRenderer Spr_Spear;
    [SerializeField] private BoxCollider2D m_Box2D;

    /// <summary>
    /// _CorRotate holds the RotationTo coroutines of the Pg flight and the deflection; the arcing
    /// throw's rotation is tracked through m_RotInfo instead.
    /// </summary>
    private CoroutineHandle _CorMove, _CorBody, _CorRotate, _CorTrail;

    private Vector3 m_StartPos, m_EndPos;

    private GameObject obj;
    [HideInInspector]
    public Transform Tf;

    bool m_right;

    GameUnit m_Master;
    Building m_Building;
    /// <summary>
    /// These are returned by T_RotationTo and T_FadeOut, and the destroy paths set their end flags
    /// when they are not null.
    /// </summary>
    RotInfo m_RotInfo;
    SpInfo m_SpInfo;

    private void Awake() { Init(); }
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
        
        m_Building = null;
        m_Master = _master;
        // Upgraded masters scale the spear with themselves, so a master scale of 2 gives 0.4.
        // Building-owned spears always use a fixed 0.2.
        if (_master.m_Upgrade)
        {
            Tf.localScale = new Vector3(0.2f * _master.m_Tf.localScale.x, 0.2f * _master.m_Tf.localScale.y, Tf.localScale.z);
        }
        else
        {
            Tf.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        Spr_Spear.color = Collector.Color_Basic;
    }

    public void SpearSet(Building _building)
    {
        Init();

        m_Master = null;
        m_Building = _building;
        Tf.localScale = new Vector3(0.2f, 0.2f, 1f);
        Spr_Spear.color = Collector.Color_Basic;
    }

    public void ThrowSpear_Pg(Vector3 s_pos, Vector3 e_pos)
    {
        obj.SetActive(true);
        m_Box2D.enabled = true;
        // Direction comes from the endpoints. Heading toward larger x turns the spear to -90
        // degrees and moves the start 0.15 right; otherwise it turns to +90 degrees and the start
        // moves 0.15 left.
        m_right = s_pos.x < e_pos.x ? true : false;
        Tf.localRotation = Quaternion.Euler(Tf.localRotation.x, Tf.localRotation.y, m_right ? -90 : 90);
        m_StartPos = new Vector3(s_pos.x + (m_right ? 0.15f : -0.15f), s_pos.y, s_pos.z);
        m_EndPos = new Vector3(e_pos.x, -1.7f, e_pos.z);

        _CorBody = Timing.RunCoroutine(ThrowSpear_PgC());
    }

    IEnumerator<float> ThrowSpear_PgC()
    {
        Trail.SetActive(true);
        float _time = Func.Instance.DistanceX((Vector2)m_StartPos, (Vector2)m_EndPos) * 0.12f;

        Vector3 _avr = (m_StartPos + m_EndPos) * 0.5f;
        // The control point sits past the midpoint toward the end: start (0, 2) and end (10, -1.7)
        // give midpoint (5, 0.15) and control point (9.5, 1.26). With a DistanceX of 10, the 0.12
        // factor gives a 1.2-second flight, and a rightward spear rotates toward -47.6 degrees.
        Vector3 _midpos = new Vector3(_avr.x + (_avr.x - m_StartPos.x) * 0.9f, _avr.y + (m_StartPos.y - _avr.y) * 0.6f, m_StartPos.z);
        _CorRotate = Func.Instance.cocos2d.RotationTo(_time, new Vector3(0f, 0f, m_right ? -50f + _time * 2f : 50f - _time * 2f), ref obj);
        _CorMove = Func.Instance.cocos2d.BezierMove(_time, m_StartPos, _midpos, m_EndPos, ref obj);
        while (Timing.IsRunning(_CorMove))
        {
            yield return 0f;
        }

        SpearGroundDestroy();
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
        Tf.localRotation = Quaternion.Euler(Tf.localRotation.x, Tf.localRotation.y, right ? 25 : -25);
        m_StartPos = new Vector3(s_pos.x, s_pos.y - 0.3f, s_pos.z);
        
        float d_x = 0f;
        // Scatter is [-0.3, 2] in a sandstorm, which takes precedence over rain's [-0.3, 1.8];
        // otherwise it is [-0.3, 1.3]. It is negated for a master at negative x, then halved when
        // the Watch advisor check passes, so 1.0 becomes -1.0 and then -0.5.
        if(GameMgr.Instance._PoolMgr.m_SandStormCheck)
        {
            d_x = Random.Range(-0.3f, 2f);
        }
        else if (GameMgr.Instance._EnvMgr.m_Rain.m_RainCheck)
        {
            d_x = Random.Range(-0.3f, 1.8f);
        }
        else
        {
            d_x = Random.Range(-0.3f, 1.3f);
        }

        if (m_Master.m_Tf.position.x < 0f)
        {
            d_x *= -1f;
        }
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Watch))
        {
            d_x *= 0.5f;
        }
        
        m_EndPos = new Vector3(e_pos.x + d_x, -1.7f, s_pos.z);

        _CorBody = Timing.RunCoroutine(ThorwSpearC());
    }

    IEnumerator<float> ThorwSpearC()
    {
        _CorTrail = Timing.RunCoroutine(TrailOnC());
        // Flight time is 0.3 per unit of DistanceX, and the rotation target backs off 2 degrees
        // per unit of _time. For example, a DistanceX of 5 gives 1.5 seconds and a target of 147
        // degrees for a rightward throw.
        float _time = Func.Instance.DistanceX((Vector2)m_StartPos, (Vector2)m_EndPos) * 0.3f;

        Vector3 _skypos = new Vector3((m_StartPos.x + m_EndPos.x) * 0.5f, m_StartPos.y + _time * 2f, m_StartPos.z);
        m_RotInfo = Func.Instance.cocos2d.T_RotationTo(_time, new Vector3(0f, 0f, m_right ? 150f - _time * 2f : -150f + _time * 2f), ref obj);

        // The control y is an absolute height, half the horizontal span plus 0.3, so a span of 5
        // gives 2.8.
        _CorMove = Func.Instance.cocos2d.BezierMove(_time, m_StartPos, new Vector3((m_StartPos.x + m_EndPos.x) * 0.5f, Mathf.Abs(m_StartPos.x - m_EndPos.x) * 0.5f + 0.3f, _skypos.z), m_EndPos, ref obj);
        while (Timing.IsRunning(_CorMove))
        {
            yield return 0f;
        }

        SpearGroundDestroy();
    }

    public void ColideCheck(Collider2D collision)
    {
        if (obj.activeSelf == false)
        {
            return;
        }

        GameUnit _GameUnit = collision.gameObject.GetComponent<GameUnit>();
        if (_GameUnit == null)
        {
            return;
        }

        // Master-owned spears hit living Enemy units through BeAttacked. When it returns true,
        // they clear the target from the master's range list and enemy slot.
        if (m_Master != null)
        {
            if (_GameUnit.m_UnitIndex == UnitIndex.Enemy && _GameUnit.m_HP > 0)
            {
                if (_GameUnit.BeAttacked(m_Master))
                {
                    if (m_Master.m_AttackRange.List_RangeUnit.Contains(_GameUnit))
                    {
                        m_Master.m_AttackRange.List_RangeUnit.Remove(_GameUnit);
                    }
                    if(m_Master.m_Enemy == _GameUnit)
                    {
                        m_Master.m_Enemy = null;
                    }
                }
                GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(265, 267));

                SpearDestroy();
            }
        }
        else if(m_Building != null)
        {
            // Building-owned spears skip BeAttacked and subtract the card's Effect_ValueA from HP
            // directly, with no range-list cleanup. A spear with neither owner ignores every hit.
            if( _GameUnit.m_UnitIndex == UnitIndex.Enemy && _GameUnit.m_HP > 0)
            {
                _GameUnit.SetHP(-m_Building.m_CardInfo.Effect_ValueA);
                GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(265, 267));
                SpearDestroy();
            }
        }
    }

    public void SpearDestroy()
    {
        _CorTrail = Timing.RunCoroutine(SpearDestroyC());
    }

    IEnumerator<float> SpearDestroyC()
    {
        // Only the first of several hits pools the spear; the rest find it inactive.
        if (obj.activeSelf)
        {
            if(m_RotInfo != null)
            {
                m_RotInfo.end = true;
            }
            m_Box2D.enabled = false;
            Timing.KillCoroutines(_CorBody);
            Timing.KillCoroutines(_CorMove);
            Timing.KillCoroutines(_CorRotate);
            Timing.KillCoroutines(_CorTrail);
            obj.gameObject.SetActive(false);
            Trail.SetActive(false);
            yield return Timing.WaitForSeconds(0.5f);
            GameMgr.Instance._PoolMgr.Pool_Spear.AddObj(obj);
        }
    }

    public void SpearShieldDestroy()
    {
        Timing.RunCoroutine(SpearShieldDestroyC());
    }

    IEnumerator<float> SpearShieldDestroyC()
    {
        if (m_RotInfo != null)
        {
            m_RotInfo.end = true;
        }
        Timing.KillCoroutines(_CorBody);
        Timing.KillCoroutines(_CorMove);
        Timing.KillCoroutines(_CorRotate);
        Timing.KillCoroutines(_CorTrail);
        m_Box2D.enabled = false;
        Trail.SetActive(false);
        // The side of x = 0 and a coin flip pick sideways offsets: -0.5 or +0.75 on the positive
        // side, -0.75 or +0.65 on the negative side. Each arc also spins to 70–99 degrees,
        // positive when it moves toward negative x and negative otherwise.
        if (Tf.position.x > 0f)
        {
            if (Random.Range(0, 2) == 0)
            {
				_CorBody = Func.Instance.cocos2d.FadeOut(0.7f, 0f, ref Spr_Spear);
				_CorMove = Func.Instance.cocos2d.BezierMove(0.7f, Tf.position, new Vector3(Tf.position.x - 0.5f, Tf.position.y, Tf.position.z), new Vector3(Tf.position.x - 0.5f, Tf.position.y + Random.Range(0.3f, 0.6f), Tf.position.z), ref obj);
                _CorRotate = Func.Instance.cocos2d.RotationTo(0.7f, new Vector3(0f, 0f, (float)Random.Range(70, 100)), ref obj);
            }
            else
            {
				_CorBody = Func.Instance.cocos2d.FadeOut(0.7f, 0f, ref Spr_Spear);
				_CorMove = Func.Instance.cocos2d.BezierMove(0.7f, Tf.position, new Vector3(Tf.position.x + 0.75f, Tf.position.y, Tf.position.z), new Vector3(Tf.position.x + 0.75f, Tf.position.y + Random.Range(0.5f, 0.7f), Tf.position.z), ref obj);
                _CorRotate = Func.Instance.cocos2d.RotationTo(0.7f, new Vector3(0f, 0f, (float)-Random.Range(70, 100)), ref obj);
            }
        }
        else
        {
            if (Random.Range(0, 2) == 0)
            {
				_CorBody = Func.Instance.cocos2d.FadeOut(0.7f, 0f, ref Spr_Spear);
				_CorMove = Func.Instance.cocos2d.BezierMove(0.7f, Tf.position, new Vector3(Tf.position.x - 0.75f, Tf.position.y, Tf.position.z), new Vector3(Tf.position.x - 0.75f, Tf.position.y + Random.Range(0.5f, 0.7f), Tf.position.z), ref obj);
                _CorRotate = Func.Instance.cocos2d.RotationTo(0.7f, new Vector3(0f, 0f, (float)Random.Range(70, 100)), ref obj);

            }
            else
            {
				_CorBody = Func.Instance.cocos2d.FadeOut(0.7f, 0f, ref Spr_Spear);
				_CorMove = Func.Instance.cocos2d.BezierMove(0.7f, Tf.position, new Vector3(Tf.position.x + 0.65f, Tf.position.y, Tf.position.z), new Vector3(Tf.position.x + 0.65f, Tf.position.y + Random.Range(0.3f, 0.6f), Tf.position.z), ref obj);
                _CorRotate = Func.Instance.cocos2d.RotationTo(0.7f, new Vector3(0f, 0f, (float)-Random.Range(70, 100)), ref obj);
			}
        }
        while (Timing.IsRunning(_CorMove))
        {
            yield return 0f;
        }

        Timing.KillCoroutines(_CorMove);
        Timing.KillCoroutines(_CorRotate);
        Timing.KillCoroutines(_CorBody);

        obj.gameObject.SetActive(false);
        yield return 0f;
        GameMgr.Instance._PoolMgr.Pool_Spear.AddObj(obj);
    }

    public void SpearGroundDestroy()
    {
        // The collider goes off before the fade, so a grounded spear deals no damage during its
        // two seconds.
        m_Box2D.enabled = false;
        Timing.RunCoroutine(SpearGroundDestroyC());
    }

    IEnumerator<float> SpearGroundDestroyC()
    {
        // Flags the T_RotationTo info from ThorwSpearC as ended before the fade starts.
        if(m_RotInfo != null)
        {
            m_RotInfo.end = true;
        }
        Timing.KillCoroutines(_CorTrail);
		m_SpInfo = Func.Instance.cocos2d.T_FadeOut(2f, 0f, ref Spr_Spear);
        yield return Timing.WaitForSeconds(2f);
        if(m_SpInfo != null)
        {
            m_SpInfo.end = true;
        }
        Trail.SetActive(false);
        obj.gameObject.SetActive(false);
        yield return 0f;
        GameMgr.Instance._PoolMgr.Pool_Spear.AddObj(obj);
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
