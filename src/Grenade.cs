/*
 * Pooled grenade thrown by Enemy_D_LizardFireMan. SpearSet binds the thrower and resets the
 * sprite, then ThrowSpear tilts the grenade, picks a random landing point and starts ThorwSpearC,
 * which runs a rotation tween and a Bezier flight and waits for the flight to end. Landing leads
 * to SpearGroundDestroy, and a trigger hit on a unit, building or wall leads to SpearDestroy. Both
 * paths attack team units near the blast through EnemyCheck, show the blast effect and return the
 * object to Pool_Grenade, the landing path only after a 1.5 s fade.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class Grenade : MonoBehaviour
{
    [SerializeField] private GameObject Trail;
    [SerializeField] private SpriteRenderer Spr_Spear;
    [SerializeField] private BoxCollider2D m_Box2D;
    [SerializeField] private GameObject Obj_Wick;

    private CoroutineHandle _CorMove;
    private CoroutineHandle _CorBody;
    private CoroutineHandle _CorRotate;
    private CoroutineHandle _CorTrail;

    private Vector3 m_StartPos;
    private Vector3 m_EndPos;

    private GameObject obj;

    [HideInInspector]
    public Transform Tf;
    private bool m_right;

    private Enemy_D_LizardFireMan m_Master;

    private RotInfo m_RotInfo;

    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        // obj doubles as the already-cached flag, so the calls from Awake and SpearSet do the
        // caching only once.
        if (obj == null)
        {
            obj = gameObject;
            Tf = transform;
        }
    }

    // 스피어 초기설정
    public void SpearSet(Enemy_D_LizardFireMan _master)
    {
        Init();
        m_Master = _master;
        Spr_Spear.sortingOrder = 9;
        Spr_Spear.color = Collector.Color_Basic;
    }

    // 스피어 활성화
    public void ThrowSpear(bool right, Vector3 s_pos, Vector3 e_pos)
    {
        obj.SetActive(true);
        Obj_Wick.SetActive(true);
        m_Box2D.enabled = true;

        m_right = right;

        Tf.localRotation = Quaternion.Euler(Tf.localRotation.x, Tf.localRotation.y, right ? 35 : -35);
        m_StartPos = new Vector3(s_pos.x, s_pos.y, s_pos.z);
        // Random offset added to e_pos.x, normally between -0.3 and 1.8; when the thrower stands
        // at positive x the sign flips, so 1.2 becomes -1.2.
        float range = Random.Range(-0.3f, 1.8f);
        if (m_Master.m_Tf.position.x > 0)
        {
            range *= -1;
        }

        if (!GameMgr.Instance._EnvMgr.m_Rain.m_RainCheck)
            m_EndPos = new Vector3(e_pos.x + range, s_pos.y - 0.5f, s_pos.z);
        else
            m_EndPos = new Vector3(e_pos.x + range, s_pos.y - 0.5f, s_pos.z);
        _CorBody = Timing.RunCoroutine(ThorwSpearC());
    }

    private IEnumerator<float> ThorwSpearC()
    {
        _CorTrail = Timing.RunCoroutine(TrailOnC().Delay(0.2f));
        // Flight time scales with distance. A DistanceX of 5 gives time 1.5, so the rotation runs
        // 0.6 s toward z 137 (right) or -137, and the Bezier move runs 0.75 s.
        float time = Func.Instance.DistanceX(m_StartPos, m_EndPos) * 0.3f;
        Vector3 skypos = new Vector3((m_StartPos.x + m_EndPos.x) * 0.5f, (m_StartPos.y) + time * 2, m_StartPos.z);
        m_RotInfo = Func.Instance.cocos2d.T_RotationTo(time * 0.4f, new Vector3(0, 0, m_right ? 140 - (time * 2) : -140 + (time * 2)), ref obj);
        // The control point sits at twice skypos.y, which sets the arc height. For example, start
        // y 0 and time 1.5 give skypos.y 3 and a control y of 6.
        _CorMove = Func.Instance.cocos2d.BezierMove(time * 0.5f, m_StartPos,
            new Vector3((m_StartPos.x + m_EndPos.x) * 0.5f, skypos.y * 2, skypos.z), m_EndPos, ref obj);
        // Polls every frame so that landing starts only after the move coroutine ends.
        // SpearDestroy kills this coroutine first, so a grenade that hits something in mid-air
        // never reaches SpearGroundDestroy.
        while (Timing.IsRunning(_CorMove))
        {         
            yield return Timing.WaitForOneFrame;
        }
        SpearGroundDestroy();
    }

    private IEnumerator<float> TrailOnC()
    {
        if(obj.activeSelf)
        {
            Trail.SetActive(true);
        }
        yield return Timing.WaitForOneFrame;
    }

    //유닛 화살 바닥으로 떨어진후 파괴
    public void SpearGroundDestroy()
    {
        Timing.RunCoroutine(SpearGroundDestroyC());
    }
    private IEnumerator<float> SpearGroundDestroyC()
    {
        Obj_Wick.SetActive(false);
        // The blast damage is applied at impact, before the fade starts.
        EnemyCheck();
        GameMgr.Instance._BEffectMgr.ActiveGrenadeEffect(Tf.position);
        if (m_RotInfo != null)
        {
            m_RotInfo.end = true;
        }
        // Stops the move in case landing was triggered while it still runs. The collider is turned
        // off so the fading body cannot trigger again.
        Timing.KillCoroutines(_CorMove);
        m_Box2D.enabled = false;
        Func.Instance.cocos2d.T_FadeOut(1.5f, 0, ref Spr_Spear);
        yield return Timing.WaitForSeconds(1.5f);
        Trail.SetActive(false);
        obj.gameObject.SetActive(false);
        GameMgr.Instance._PoolMgr.Pool_Grenade.AddObj(obj);
    }

    //주변적 danger
    private void EnemyCheck()
    {
        // Every team unit in List_OurUnit within 1 horizontal unit of the grenade is attacked.
        // After BeAttacked returns true, the index steps back so whatever now occupies that slot
        // is tested next.
        for(int i = 0; i < GameMgr.Instance._PoolMgr.List_OurUnit.Count; i++)
        {
            if(Func.Instance.DistanceX(GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Tf.position.x,Tf.position.x) < 1 &&
                GameMgr.Instance._PoolMgr.List_OurUnit[i].BeAttacked(m_Master))
            {
                i--;
            }
        }
    }

    //유닛 화살 파괴
    public void SpearDestroy()
    {
        // The activeSelf check makes a second call do nothing, so the object is not handed to the
        // pool twice.
        if (obj.activeSelf)
        {
            Obj_Wick.SetActive(false);
            EnemyCheck();
            GameMgr.Instance._BEffectMgr.ActiveGrenadeEffect(Tf.position);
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
            GameMgr.Instance._PoolMgr.Pool_Grenade.AddObj(obj);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        ColideCheck(collision);
    }

    public void ColideCheck(Collider2D collision)
    {
        // Ignores contacts while the grenade is inactive in the pool or before SpearSet has given
        // it a thrower.
        if (!obj.activeSelf || m_Master == null)
            return;

        GameUnit unit = collision.gameObject.GetComponent<GameUnit>();
        if (unit != null)
        {
            if (unit.m_UnitIndex == UnitIndex.Team && unit.m_HP > 0)
            {
                // Touching a team unit detonates it; the AoE in SpearDestroy is what deals
                // the damage.
                SpearDestroy();
            }
            else if (unit.m_UnitIndex == UnitIndex.Citizen && unit.m_HP > 0)
            {
                // A citizen takes a direct hit before the blast from SpearDestroy.
                unit.BeAttacked(m_Master);
                SpearDestroy();
            }
            return;
        }

        Building build = collision.gameObject.GetComponent<Building>();
        if (build != null)
        {
            // Buildings and walls are hit directly and then detonate the grenade.
            build.BeAttacked(m_Master);
            SpearDestroy();
            return;
        }
        Wall wall = collision.gameObject.GetComponent<Wall>();
        if (wall != null)
        {
            wall.BeAttacked(m_Master);
            SpearDestroy();
            return;
        }
    }

    //오브젝스 파괴될 경우 코루틴 종료
    private void OnDestroy()
    {
        // Stops all four coroutines so none of them runs against a destroyed object.
        Timing.KillCoroutines(_CorMove);
        Timing.KillCoroutines(_CorBody);
        Timing.KillCoroutines(_CorRotate);
        Timing.KillCoroutines(_CorTrail);
    }
}
