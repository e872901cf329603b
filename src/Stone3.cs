/*
 * Pooled stone a GameUnit throws at enemies. SpearSet binds the thrower and sizes the stone, and
 * ThrowSpear picks a weather-dependent landing point and starts ThorwSpearC. When the Bezier move
 * stops, the stone fades on the ground. There are three endings, all finishing by handing the
 * object to Pool_Stone: SpearDestroy after a hit, SpearShieldDestroy for a deflection arc, and
 * SpearGroundDestroy after landing. Each one disables m_Cir2D so the stone cannot hit twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class Stone3 : MonoBehaviour
{
    [SerializeField] private GameObject Trail;
    [SerializeField] private SpriteRenderer Spr_Spear;
    [SerializeField] private CircleCollider2D m_Cir2D;

    private CoroutineHandle _CorMove, _CorBody, _CorTrail;

    private Vector3 m_StartPos, m_EndPos;

    private GameObject obj;
    [HideInInspector]
    public Transform Tf;

    bool m_right;

    GameUnit m_Master;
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
        
        m_Master = _master;

        // Upgraded masters scale the stone with themselves: a master at localScale (1.5, 1.5)
        // gives 0.45 per axis and keeps the stone's z. Otherwise the stone resets to a fixed 0.3.
        if (_master.m_Upgrade)
        {
            Tf.localScale = new Vector3(0.3f * _master.m_Tf.localScale.x, 0.3f * _master.m_Tf.localScale.y, Tf.localScale.z);
        }
        else
        {
            Tf.localScale = new Vector3(0.3f, 0.3f, 1f);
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
        m_Cir2D.enabled = true;
        m_right = right;
        // Starts 0.15 ahead of the thrower on the throw side, and the transform is snapped there
        // before the move begins.
        m_StartPos = new Vector3(s_pos.x + (right ? 0.15f : -0.15f), s_pos.y, s_pos.z);
        Tf.position = m_StartPos;

        float _dd_x = 0f;
        // The scatter range widens with conditions: sandstorm gives [-0.3, 2], otherwise rain
        // gives [-0.3, 1.8], otherwise [-0.3, 1.3]. The sandstorm flag wins if both are set. The
        // result is mirrored for a master left of x = 0, so 1.0 becomes -1.0.
        if (GameMgr.Instance._PoolMgr.m_SandStormCheck)
        {
            _dd_x = Random.Range(-0.3f, 2f);
        }
        else if (GameMgr.Instance._EnvMgr.m_Rain.m_RainCheck)
        {
            _dd_x = Random.Range(-0.3f, 1.8f);
        }
        else
        {
            _dd_x = Random.Range(-0.3f, 1.3f);
        }

        if (m_Master.m_Tf.position.x < 0f)
        {
            _dd_x *= -1f;
        }
        // Landing y is a fixed -1.7 regardless of e_pos.y.
        m_EndPos = new Vector3(e_pos.x + _dd_x, -1.7f, s_pos.z);

        _CorBody = Timing.RunCoroutine(ThorwSpearC());
    }

    IEnumerator<float> ThorwSpearC()
    {
        _CorTrail = Timing.RunCoroutine(TrailOnC());
        // Flight time is 0.2 per unit of DistanceX, so a DistanceX of 4 takes 0.8 seconds.
        float _time = Func.Instance.DistanceX((Vector2)m_StartPos, (Vector2)m_EndPos) * 0.2f;

        
        Vector3 _skypos = new Vector3((m_StartPos.x + m_EndPos.x) * 0.5f, m_StartPos.y + _time * 2.2f, m_StartPos.z);
        
        // The control point's y is absolute, not relative to the start: half the horizontal span
        // plus 0.3. For example, start x 0 and end x 4 give a control point at y 2.3.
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
        
        if (m_Master != null)
        {
            // Only living Enemy units react. When BeAttacked returns true, the master drops the
            // target from its range list and enemy slot. The target is then stunned for 0.5
            // seconds unless it is in the Death state.
            if (_GameUnit.m_UnitIndex == UnitIndex.Enemy && _GameUnit.m_HP > 0)
            {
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
                if(_GameUnit != null && _GameUnit.m_State != UnitState.Death)
                _GameUnit.StunSet(0.5f, m_Master);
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
        // Skipped once obj is inactive, so overlapping hits pool the stone only once.
        if (obj.activeSelf)
        {
            m_Cir2D.enabled = false;
            Timing.KillCoroutines(_CorBody);
            Timing.KillCoroutines(_CorMove);
            Timing.KillCoroutines(_CorTrail);
            obj.gameObject.SetActive(false);
            Trail.SetActive(false);
            yield return Timing.WaitForSeconds(0.5f);
            GameMgr.Instance._PoolMgr.Pool_Stone.AddObj(obj);
        }
    }

    public void SpearShieldDestroy()
    {
        Timing.RunCoroutine(SpearShieldDestroyC());
    }

    IEnumerator<float> SpearShieldDestroyC()
    {
        Timing.KillCoroutines(_CorBody);
        Timing.KillCoroutines(_CorMove);
        Timing.KillCoroutines(_CorTrail);
        m_Cir2D.enabled = false;
        Trail.SetActive(false);
        // One of four arcs is picked by the side of x = 0 and a coin flip from the integer
        // Random.Range(0, 2). The control point shifts sideways by -0.5 or +0.75 on the positive
        // side and by -0.75 or +0.65 on the negative side. The end rises 0.3 to 0.7 above it while
        // the sprite fades over 0.7 seconds.
        if (Tf.position.x > 0f)
        {
            if (Random.Range(0, 2) == 0)
            {
                _CorBody = Func.Instance.cocos2d.FadeOut(0.7f, 0f, ref Spr_Spear);
                _CorMove = Func.Instance.cocos2d.BezierMove(0.7f, Tf.position, new Vector3(Tf.position.x - 0.5f, Tf.position.y, Tf.position.z), new Vector3(Tf.position.x - 0.5f, Tf.position.y + Random.Range(0.3f, 0.6f), Tf.position.z), ref obj);
            }
            else
            {
				_CorBody = Func.Instance.cocos2d.FadeOut(0.7f, 0f, ref Spr_Spear);
				_CorMove = Func.Instance.cocos2d.BezierMove(0.7f, Tf.position, new Vector3(Tf.position.x + 0.75f, Tf.position.y, Tf.position.z), new Vector3(Tf.position.x + 0.75f, Tf.position.y + Random.Range(0.5f, 0.7f), Tf.position.z), ref obj);
			}
        }
        else
        {
            if (Random.Range(0, 2) == 0)
            {
				_CorBody = Func.Instance.cocos2d.FadeOut(0.7f, 0f, ref Spr_Spear);
				_CorMove = Func.Instance.cocos2d.BezierMove(0.7f, Tf.position, new Vector3(Tf.position.x - 0.75f, Tf.position.y, Tf.position.z), new Vector3(Tf.position.x - 0.75f, Tf.position.y + Random.Range(0.5f, 0.7f), Tf.position.z), ref obj);
            }
            else
            {
				_CorBody = Func.Instance.cocos2d.FadeOut(0.7f, 0f, ref Spr_Spear);
				_CorMove = Func.Instance.cocos2d.BezierMove(0.7f, Tf.position, new Vector3(Tf.position.x + 0.65f, Tf.position.y, Tf.position.z), new Vector3(Tf.position.x + 0.65f, Tf.position.y + Random.Range(0.3f, 0.6f), Tf.position.z), ref obj);
			}
        }
        while (Timing.IsRunning(_CorMove))
        {
            yield return 0f;
        }

        Timing.KillCoroutines(_CorMove);
        Timing.KillCoroutines(_CorBody);

        obj.gameObject.SetActive(false);
        yield return 0f;
        GameMgr.Instance._PoolMgr.Pool_Stone.AddObj(obj);
    }

    public void SpearGroundDestroy()
    {
        // The collider goes off before the coroutine starts, so a stone lying on the ground cannot
        // hit units during its two-second fade.
        m_Cir2D.enabled = false;
        Timing.RunCoroutine(SpearGroundDestroyC());
    }

    IEnumerator<float> SpearGroundDestroyC()
    {
        Timing.KillCoroutines(_CorTrail);
		m_SpInfo = Func.Instance.cocos2d.T_FadeOut(2f, 0f, ref Spr_Spear);
        yield return Timing.WaitForSeconds(2f);
        // After the wait, the SpInfo returned by T_FadeOut is flagged as ended when it exists.
        if(m_SpInfo != null)
        {
            m_SpInfo.end = true;
        }
        Trail.SetActive(false);
        obj.gameObject.SetActive(false);
        yield return 0f;
        GameMgr.Instance._PoolMgr.Pool_Stone.AddObj(obj);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        ColideCheck(collision);
    }

    private void OnDestroy()
    {
        Timing.KillCoroutines(_CorMove);
        Timing.KillCoroutines(_CorBody);
        Timing.KillCoroutines(_CorTrail);
    }
}
