/*
 * Pooled ball lobbed by a GameUnit. SpearSet binds the thrower, and ThrowSpear picks a scattered
 * landing point and starts ThorwSpearC. When that coroutine's Bezier move stops,
 * SpearGroundDestroy fades the ball and returns it to Pool_SpitterBall. A trigger hit goes through
 * ColideCheck to SpearDestroy instead, which kills the running handles and pools the object after
 * half a second. SpearSet must run before ThrowSpear, because the throw reads the master's
 * position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class SpitterBall : MonoBehaviour
{
    [SerializeField] private GameObject Trail;
    [SerializeField] private SpriteRenderer Spr_Spear;
    [SerializeField] private CircleCollider2D m_Box2D;

    /// <summary>
    /// SpearDestroyC and OnDestroy kill these handles so no move or trail coroutine keeps driving a
    /// pooled or destroyed object.
    /// </summary>
    private CoroutineHandle _CorMove, _CorBody, _CorRotate, _CorTrail;

    private Vector3 m_StartPos, m_EndPos;

    private GameObject obj;
    [HideInInspector]
    public Transform Tf;

    bool m_right;

    GameUnit m_Master;
    Building m_Building;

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
        
        m_Master = _master;
        Spr_Spear.color = Collector.Color_Basic;
    }



    public void ThrowSpear(bool right, Vector3 s_pos, Vector3 e_pos)
    {
        obj.SetActive(true);
        Trail.SetActive(false);
        m_Box2D.enabled = true;
        m_right = right;
        Tf.localRotation = Quaternion.Euler(Tf.localRotation.x, Tf.localRotation.y, right ? 35 : -35);
        m_StartPos = new Vector3(s_pos.x, s_pos.y + 0.3f, s_pos.z);
        
        // Scatter is rolled in [-0.3, 1.8] and negated for a master at x > 0. For example, a roll
        // of 1.2 with the master at x = 2 lands 1.2 to the left of e_pos.x.
        float d_x = Random.Range(-0.3f, 1.8f);

        if (m_Master.m_Tf.position.x > 0f)
        {
            d_x *= -1f;
        }

        // Landing height is s_pos.y - 0.1; only the x of e_pos is used.
        if (GameMgr.Instance._EnvMgr.m_Rain.m_RainCheck == false)
            m_EndPos = new Vector3(e_pos.x + d_x, (s_pos.y - 0.1f), s_pos.z);
        else
            m_EndPos = new Vector3(e_pos.x + d_x, (s_pos.y - 0.1f), s_pos.z);

        _CorBody = Timing.RunCoroutine(ThorwSpearC());
    }

    IEnumerator<float> ThorwSpearC()
    {
        _CorTrail = Timing.RunCoroutine(TrailOnC().Delay(0.2f));
        float _time = 0f;
        
        // Timing scales with horizontal distance. If DistanceX returns 5, _time is 2 and the
        // helper apex y is start.y + 3.4. The Bezier control point then sits at 2.3 times that y,
        // and the move lasts 1.2 seconds.
        _time = Func.Instance.DistanceX((Vector2)m_StartPos, (Vector2)m_EndPos) * 0.4f;

        Vector3 _skypos = new Vector3((m_StartPos.x + m_EndPos.x) * 0.5f, m_StartPos.y + _time * 1.7f, m_StartPos.z);

        _CorMove = Func.Instance.cocos2d.BezierMove(_time * 0.6f, m_StartPos, new Vector3((m_StartPos.x + m_EndPos.x) * 0.5f, _skypos.y * 2.3f, _skypos.z), m_EndPos, ref obj);
        // Polls the move handle each frame, so the ground ending starts only once BezierMove's
        // coroutine is no longer running.
        while (Timing.IsRunning(_CorMove))
        {
            yield return 0f;
        }

        SpearGroundDestroy();
    }

    IEnumerator<float> TrailOnC()
    {
        Trail.SetActive(true);
        yield return 0f;
    }

    public void SpearGroundDestroy()
    {
        Timing.RunCoroutine(SpearGroundDestroyC());
    }

    IEnumerator<float> SpearGroundDestroyC()
    {
        // Random.Range with integer bounds excludes the max, so sound index 269 or 270 plays.
        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(269, 271));
        GameMgr.Instance._BEffectMgr.ActiveBallEffect(Tf.position);
        m_Box2D.enabled = false;
        Func.Instance.cocos2d.T_FadeOut(1f, 0f, ref Spr_Spear);
        yield return Timing.WaitForSeconds(1f);
        Trail.SetActive(false);
        obj.gameObject.SetActive(false);
        GameMgr.Instance._PoolMgr.Pool_SpitterBall.AddObj(obj);
    }

    public void SpearDestroy()
    {
        _CorTrail = Timing.RunCoroutine(SpearDestroyC());
    }

    IEnumerator<float> SpearDestroyC()
    {
        // The first call deactivates obj, so a later or simultaneous hit finds it inactive and the
        // ball is pooled only once.
        if (obj.activeSelf)
        {
            m_Box2D.enabled = false;
            GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(269, 271));
            GameMgr.Instance._BEffectMgr.ActiveBallEffect(Tf.position);
            Timing.KillCoroutines(_CorMove);
            Timing.KillCoroutines(_CorBody);
            Timing.KillCoroutines(_CorRotate);
            Timing.KillCoroutines(_CorTrail);
            obj.gameObject.SetActive(false);
            Trail.SetActive(false);
            yield return Timing.WaitForSeconds(0.5f);
            GameMgr.Instance._PoolMgr.Pool_SpitterBall.AddObj(obj);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        ColideCheck(collision);
    }

    public void ColideCheck(Collider2D collision)
    {
        if (obj.activeSelf == false)
        {
            return;
        }
        if (m_Master == null)
        {
            return;
        }

        // A GameUnit on the collider decides the outcome alone. Living Team or Citizen units are
        // hit and end the ball; any other unit returns without effect, and Building or Wall
        // components on that object are never checked.
        GameUnit _GameUnit = collision.gameObject.GetComponent<GameUnit>();
        if (_GameUnit != null)
        {
            if (_GameUnit.m_UnitIndex == UnitIndex.Team && _GameUnit.m_HP > 0)
            {
                // When BeAttacked returns true, the target is dropped from the master's range list
                // and enemy slot so the master stops targeting it. Citizen hits skip this cleanup.
                if (_GameUnit.BeAttacked(m_Master))
                {
                    if (m_Master.m_AttackRange.List_RangeUnit.Contains(_GameUnit))
                    {
                        m_Master.m_AttackRange.List_RangeUnit.Remove(_GameUnit);
                    }
                    if (m_Master.m_Enemy == _GameUnit)
                    {
                        m_Master.m_Enemy = null;
                    }
                }

                SpearDestroy();
            }
            else if (_GameUnit.m_UnitIndex == UnitIndex.Citizen && _GameUnit.m_HP > 0)
            {
                _GameUnit.BeAttacked(m_Master);

                SpearDestroy();
            }
            return;
        }

        Building _Building = collision.gameObject.GetComponent<Building>();
        if (_Building != null)
        {
            _Building.BeAttacked(m_Master);
            SpearDestroy();
            return;
        }

        Wall _Wall = collision.gameObject.GetComponent<Wall>();
        if (_Wall != null)
        {
            _Wall.BeAttacked(m_Master);
            SpearDestroy();
            return;
        }
    }

    private void OnDestroy()
    {
        Timing.KillCoroutines(_CorMove);
        Timing.KillCoroutines(_CorBody);
        Timing.KillCoroutines(_CorRotate);
        Timing.KillCoroutines(_CorTrail);
    }
}
