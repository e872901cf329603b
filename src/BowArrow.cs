/*
 * Pooled arrow fired in an arc. SpearSet scales it from the BowM master, and ThrowSpear picks a
 * randomized landing point and starts ThorwSpearC. ThorwSpearC runs a Bezier move plus a timed
 * rotation and calls SpearGroundDestroy on landing. A trigger enter on a living enemy goes through
 * ColideCheck, which damages it and ends the arrow with SpearDestroy after that single hit.
 * SpearShieldDestroy is a third exit that knocks the arrow aside while fading it. Every exit sets
 * m_RotInfo's end flag, kills the shared handles and returns the object to Pool_BowArrow.
 */
using System.Collections;
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;

public class BowArrow : MonoBehaviour
{
    [SerializeField] private GameObject Trail;
    [SerializeField] private SpriteRenderer Spr_Spear;
    [SerializeField] private BoxCollider2D m_Box2D;
    CoroutineHandle _CorMove;
    CoroutineHandle _CorBody;
    CoroutineHandle _CorRotate;
    CoroutineHandle _CorTrail;

    private Vector3 m_StartPos;
    private Vector3 m_EndPos;

    private GameObject obj = null;
    [HideInInspector] public Transform Tf = null;

    private bool m_right;

    private BowM m_Master = null;
    /// <summary>
    /// Holds the info returned by T_RotationTo; setting its end flag is how each exit stops that
    /// rotation.
    /// </summary>
    private RotInfo m_RotInfo;
    private SpInfo m_SpInfo;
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

    public void SpearSet(BowM _master)
    {
        Init();

        m_Master = _master;
        if (_master.m_Upgrade)
        {
            // Upgraded arrows scale with the master, so master localScale 2 gives 0.15 × 2 = 0.3.
            Tf.localScale = new Vector3(0.15f * _master.m_Tf.localScale.x,
                0.15f * _master.m_Tf.localScale.y, Tf.localScale.z);
        }
        else
        {
            Tf.localScale = new Vector3(0.15f, 0.15f, 1f);
        }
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
        Tf.localRotation = Quaternion.Euler(Tf.localRotation.x, Tf.localRotation.y, right ? 45 : -45); 
        m_StartPos = new Vector3(s_pos.x, s_pos.y - 0.3f, s_pos.z);
        float dist = 0f;

        // The landing spread widens to 2 in a sandstorm or 1.8 in rain, against 1.3 otherwise; the
        // minimum of -0.3 stays the same.
        if (GameMgr.Instance._PoolMgr.m_SandStormCheck)
            dist = Random.Range(-0.3f, 2f);
        else if (GameMgr.Instance._EnvMgr.m_Rain.m_RainCheck)
            dist = Random.Range(-0.3f, 1.8f);
        else
            dist = Random.Range(-0.3f, 1.3f);

        // A master left of x = 0 mirrors the spread to the other direction.
        if (m_Master.m_Tf.position.x < 0)
        {
            dist *= -1f;
        }
        // Worked example: e_pos.x 4 and dist 1.0 with the master at x -2 gives -1.0, which the
        // Watch advisor halves to -0.5, so the arrow lands at x 3.5, y -1.7.
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Watch))
        {
            dist *= 0.5f;
        }
        m_EndPos = new Vector3(e_pos.x + dist, -1.7f, s_pos.z);
        _CorBody = Timing.RunCoroutine(ThorwSpearC());
    }

    IEnumerator<float> ThorwSpearC()
    {
        _CorTrail = Timing.RunCoroutine(TrailOnC());
        // Flight time grows with horizontal distance: 6 units gives 0.9 s, which also sets the
        // final angle, 120 - 1.8 = 118.2 degrees for a rightward shot.
        float time = Func.Instance.DistanceX(m_StartPos, m_EndPos) * 0.15f;
        // Only skypos.z is used below.
        Vector3 skypos = new Vector3((m_StartPos.x + m_EndPos.x) * 0.5f , m_StartPos.y + time * 2f, m_StartPos.z);
        m_RotInfo = Func.Instance.cocos2d. T_RotationTo(time, new Vector3(0, 0, m_right ? 120f - time * 2f : -120f + time * 2f), ref obj);
        // The Bezier control point sits midway in x, at a world height of half the horizontal
        // distance plus 0.3, so a 6-unit shot bends toward y 3.3.
        _CorMove = Func.Instance.cocos2d.BezierMove(time, m_StartPos, new Vector3((m_StartPos.x + m_EndPos.x) * 0.5f, Mathf.Abs(m_StartPos.x - m_EndPos.x) * 0.5f + 0.3f, skypos.z), m_EndPos,ref obj);
        while (Timing.IsRunning(_CorMove))
        {
            yield return 0f;
        }
        SpearGroundDestroy();
    }
    public void ColideCheck(Collider2D collision)
    {
        if (!obj.activeSelf)
            return;
        GameUnit unit;
        unit = collision.gameObject.GetComponent<GameUnit>();
        if (unit == null) return;
        if (m_Master != null)
        {
            if (unit.m_UnitIndex == UnitIndex.Enemy && unit.m_HP > 0)
            {
                // With the RobinHood advisor, each hit also applies a SpdDown buff with the values
                // -0.1 and 2.
                if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.RobinHood))
                {
                    unit.m_Buff.BuffSet(BuffIdx.SpdDown, -0.1f, 2f);
                }
                if (unit.BeAttacked(m_Master))
                {
                    if (m_Master.m_AttackRange.List_RangeUnit.Contains(unit))
                    {
                        m_Master.m_AttackRange.List_RangeUnit.Remove(unit);
                    }
                    if (m_Master.m_Enemy == unit)
                        m_Master.m_Enemy = null;
                }
                GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(265, 267));
                // Unlike the spear, the arrow ends after its first enemy hit, whatever BeAttacked
                // returns.
                SpearDestroy();
            }

        }

    }
    public void SpearDestroy()
    {

        // The activeSelf guard keeps repeated calls from adding the object to the pool twice.
        if (obj.activeSelf)
        {
            if (m_RotInfo != null)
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
            // Pooling happens at once here, without the fade that the ground and shield exits use.
            GameMgr.Instance._PoolMgr.Pool_BowArrow.AddObj(obj);
        }
    }
    public void SpearShieldDestroy()
    {
        Timing.RunCoroutine(SpearShieldDestroyC());
    }
    IEnumerator<float> SpearShieldDestroyC()
    {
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
            // The side of x = 0 and a coin flip (0 or 1) choose the knock-back. On the right it
            // moves 0.5 or 0.75 units, on the left 0.75 or 0.65, each with a random lift. The turn
            // is 70 to 99 degrees, positive when moving left and negative when moving right.
            if (Tf.position.x > 0f)
            {
                if (Random.Range(0, 2) == 0)
                {
                
                    _CorBody = Func.Instance.cocos2d.FadeOut(0.7f, 0f, ref Spr_Spear);
                    _CorMove = Func.Instance.cocos2d.BezierMove(0.7f, Tf.position, new Vector3(Tf.position.x - 0.5f, Tf.position.y, Tf.position.z),
                        new Vector3(Tf.position.x - 0.5f, Tf.position.y + Random.Range(0.3f,0.6f), Tf.position.z), ref obj);
                    _CorRotate = Func.Instance.cocos2d.RotationTo(0.7f, new Vector3(0, 0, Random.Range(70, 100)), ref obj);
                 
                }
                else
                {
                    _CorBody = Func.Instance.cocos2d.FadeOut(0.7f, 0f, ref Spr_Spear);
                    _CorMove = Func.Instance.cocos2d.BezierMove(0.7f, Tf.position, new Vector3(Tf.position.x + 0.75f, Tf.position.y, Tf.position.z),
                        new Vector3(Tf.position.x + 0.75f, Tf.position.y + Random.Range(0.5f, 0.7f), Tf.position.z), ref obj);
                    _CorRotate = Func.Instance.cocos2d.RotationTo(0.7f, new Vector3(0, 0, -Random.Range(70, 100)), ref obj);
                }
            }
            else
            {
                if (Random.Range(0, 2) == 0)
                {
                    _CorBody = Func.Instance.cocos2d.FadeOut(0.7f, 0f, ref Spr_Spear);
                    _CorMove = Func.Instance.cocos2d.BezierMove(0.7f, Tf.position, new Vector3(Tf.position.x - 0.75f, Tf.position.y, Tf.position.z),
                        new Vector3(Tf.position.x - 0.75f, Tf.position.y + Random.Range(0.5f, 0.7f), Tf.position.z), ref obj);
                    _CorRotate = Func.Instance.cocos2d.RotationTo(0.7f, new Vector3(0, 0, Random.Range(70, 100)), ref obj);

                }
                else
                {
                    _CorBody = Func.Instance.cocos2d.FadeOut(0.7f, 0f, ref Spr_Spear);
                    _CorMove = Func.Instance.cocos2d.BezierMove(0.7f, Tf.position, new Vector3(Tf.position.x + 0.65f, Tf.position.y, Tf.position.z),
                        new Vector3(Tf.position.x + 0.65f, Tf.position.y + Random.Range(0.3f, 0.6f), Tf.position.z), ref obj);
                    _CorRotate = Func.Instance.cocos2d.RotationTo(0.7f, new Vector3(0, 0, -Random.Range(70, 100)), ref obj);
                }
            }
            // Waits out the 0.7 s move, then kills the fade and rotation in case they outlast it,
            // and waits one frame after hiding before pooling.
            while (Timing.IsRunning(_CorMove))
            {
                yield return 0f;
            }
            Timing.KillCoroutines(_CorMove);
            Timing.KillCoroutines(_CorRotate);
            Timing.KillCoroutines(_CorBody);
            obj.gameObject.SetActive(false);
            yield return 0f;
            GameMgr.Instance._PoolMgr.Pool_BowArrow.AddObj(obj);
        }
    }
    public void SpearGroundDestroy()
    {
        // The collider goes off first, so an arrow lying on the ground hits nothing while it
        // fades.
        m_Box2D.enabled = false;
        Timing.RunCoroutine(SpearGroundDestroyC());
    }
    IEnumerator<float> SpearGroundDestroyC()
    {
        if (m_RotInfo != null)
        {
            m_RotInfo.end = true;
        }
        Timing.KillCoroutines(_CorTrail);
        // Fades over 2 s and waits the same time, then sets the fade info's end flag before hiding
        // the arrow and trail.
        m_SpInfo=Func.Instance.cocos2d.T_FadeOut(2f, 0f, ref Spr_Spear);
        yield return Timing.WaitForSeconds(2f);
        if (m_SpInfo != null)
        {
            m_SpInfo.end = true;
        }
        Trail.SetActive(false);
        obj.gameObject.SetActive(false);

        yield return 0f;
        GameMgr.Instance._PoolMgr.Pool_BowArrow.AddObj(obj);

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
