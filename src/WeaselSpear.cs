/*
 * Flies a pooled spear thrown by an Enemy_Hunter along a curved path and applies its hit. SpearSet
 * binds the thrower and resets the sprite. ThrowSpear then sets the start and end points and
 * starts ThorwSpearC, which rotates the spear, runs a Bezier move and turns on the trail after 0.2
 * s. If the move ends without a hit, the spear fades on the ground for 1.5 s before pooling. A hit
 * on a team unit, citizen, building or wall passes the hunter to that target's BeAttacked and
 * pools the spear at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class WeaselSpear : MonoBehaviour
{
    [SerializeField]
    GameObject Trail = null;
    [SerializeField]
    SpriteRenderer Spr_Spear = null;
    [SerializeField]
    BoxCollider2D m_Box2D = null;

    CoroutineHandle _CorMove;
    CoroutineHandle _CorBody;
    CoroutineHandle _CorRotate;
    CoroutineHandle _CorTrail;
    
    private Vector3 m_StartPos;
    private Vector3 m_EndPos;

    private GameObject obj;
    [HideInInspector]
    public Transform Tf;
    bool m_right;
    Enemy_Hunter m_Master;

    void Awake() { Init();  }
    public void Init()
    {
        // Awake and SpearSet both call Init, so the cached object and transform exist whichever of
        // them runs first.
        if (obj == null) { obj = gameObject; Tf = transform; }
    }
    public void SpearSet(Enemy_Hunter _master)
    {
        Init();
        m_Master = _master;
        Spr_Spear.sortingOrder = 9;
        Spr_Spear.color = Collector.Color_Basic;
    }
    public void ThrowSpear(bool right, Vector3 s_pos, Vector3 e_pos)
    {
        obj.SetActive(true);
        m_Box2D.enabled = true;

        m_right = right;
        // The spear starts tilted to 35 degrees for a right throw and to -35 for a left one.
        Tf.localRotation = Quaternion.Euler(Tf.localRotation.x, Tf.localRotation.y, right == true ? 35f : -35f);
        // Launches 0.3 units above the given start.
        m_StartPos = new Vector3(s_pos.x, s_pos.y + 0.3f, s_pos.z);

        // The landing point is scattered -0.3 to 1.8 units from the target, mirrored when the
        // hunter stands right of x = 0, and sits 0.1 below the start height.
        float hitend = Random.Range(-0.3f, 1.8f);
        if (m_Master.m_Tf.position.x > 0f)
        {
            hitend *= -1f;
        }
        if (!GameMgr.Instance._EnvMgr.m_Rain.m_RainCheck)
        {
            m_EndPos = new Vector3(e_pos.x + hitend, s_pos.y - 0.1f, s_pos.z);
        }
        else
        {
            m_EndPos = new Vector3(e_pos.x + hitend, s_pos.y - 0.1f, s_pos.z);
        }
        _CorBody = Timing.RunCoroutine(ThorwSpearC());
    }
    IEnumerator<float> ThorwSpearC()
    {
        _CorTrail = Timing.RunCoroutine(_TrailOnC().Delay(0.2f));
        // Flight time is 0.3 times the horizontal distance. For 10 units this gives 3, so the
        // rotation and Bezier move each take 1.5 s, skypos.y is start y + 4.8, and the control
        // point sits at three times that height.
        float time = Func.Instance.DistanceX(m_StartPos, m_EndPos) * 0.3f;
        var skypos = new Vector3((m_StartPos.x + m_EndPos.x) * 0.5f, m_StartPos.y + time * 1.6f, m_StartPos.z);

        // The rotation ends at 140 minus twice the time (134 degrees for time 3), so longer throws
        // end flatter.
        Func.Instance.cocos2d.T_RotationTo(time * 0.5f, new Vector3(0f, 0f, m_right == true ? 140f - (time * 2f) : -140f + (time * 2f)), ref obj);
        _CorMove = Func.Instance.cocos2d.BezierMove(time * 0.5f, m_StartPos,
            new Vector3((m_StartPos.x + m_EndPos.x) * 0.5f, skypos.y * 3f, skypos.z), m_EndPos, ref obj);
        // Polling the move handle holds the ground landing until the move ends. A hit kills
        // _CorBody first, so SpearGroundDestroy doesn't also run after SpearDestroy.
        while (Timing.IsRunning(_CorMove))
        {
            yield return Timing.WaitForOneFrame;
        }
        SpearGroundDestroy();
    }
    IEnumerator<float> _TrailOnC()
    {
        // The trail turns on only if the spear is still active when this runs 0.2 s after launch.
        if (obj.activeSelf)
        {
            Trail.SetActive(true);
        }
        yield return Timing.WaitForOneFrame;
    }

    public void SpearGroundDestroy()
    {
        Timing.RunCoroutine(_SpearGroundDestroyC());
    }
    IEnumerator<float> _SpearGroundDestroyC()
    {
        m_Box2D.enabled = false;
        Func.Instance.cocos2d.T_FadeOut(1.5f, 0f, ref Spr_Spear);
        yield return Timing.WaitForSeconds(1.5f);
        Trail.SetActive(false);
        obj.gameObject.SetActive(false);
        GameMgr.Instance._PoolMgr.Pool_WeaselSpear.AddObj(obj);
    }
    public void SpearDestroy()
    {
        // The activeSelf check keeps a second collision from pooling the spear twice once it has
        // been deactivated.
        if (obj.activeSelf)
        {
            Timing.KillCoroutines(_CorBody);
            Timing.KillCoroutines(_CorMove);
            Timing.KillCoroutines(_CorRotate);
            Timing.KillCoroutines(_CorTrail);
            obj.gameObject.SetActive(false);
            Trail.SetActive(false);
            GameMgr.Instance._PoolMgr.Pool_WeaselSpear.AddObj(obj);
        }
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        ColideCheck(collision);
    }
    public void ColideCheck(Collider2D collision)
    {
        // Ignores hits after the spear is deactivated, or before SpearSet has bound a thrower.
        if (obj.activeSelf == false || m_Master == null) { return; }
        GameUnit unit = collision.gameObject.GetComponent<GameUnit>();
        if (unit != null)
        {
            // A team unit that accepts the hit is dropped from the hunter's range list and current
            // target, so the hunter stops tracking it; the spear is consumed either way.
            if (unit.m_UnitIndex == UnitIndex.Team && unit.m_HP > 0)
            {
                if (unit.BeAttacked(m_Master) == true)
                {
                    if (m_Master.m_AttackRange.List_RangeUnit.Contains(unit) == true)
                    {
                        m_Master.m_AttackRange.List_RangeUnit.Remove(unit);
                    }
                    if (m_Master.m_Enemy == unit) { m_Master.m_Enemy = null; }
                }
                SpearDestroy();
            }
            else if (unit.m_UnitIndex == UnitIndex.Citizen && unit.m_HP > 0)
            {
                unit.BeAttacked(m_Master);
                SpearDestroy();
            }
        }
        else
        {
            // Non-unit colliders are checked as a Building, then as a Wall; anything else lets the
            // spear fly on.
            Building building = collision.gameObject.GetComponent<Building>();
            if (building != null)
            {
                building.BeAttacked(m_Master);
                SpearDestroy();
            }
            else
            {
                Wall wall = collision.gameObject.GetComponent<Wall>();
                if (wall != null)
                {
                    wall.BeAttacked(m_Master);
                    SpearDestroy();
                }
            }
        }
    }
    void OnDestroy()
    {
        Timing.KillCoroutines(_CorMove);
        Timing.KillCoroutines(_CorBody);
        Timing.KillCoroutines(_CorRotate);
        Timing.KillCoroutines(_CorTrail);
    }
}
