/*
 * Pooled arrow fired by lizard archers. SpearSet binds the shooter and, based on UnitKind, picks
 * the sprite and whether the fire and light children show. ThrowSpear picks a release pose from
 * num, randomizes the landing point and starts ThorwSpearC, which drives a rotation tween and a
 * Bezier arc and waits for the arc to finish. Landing goes to SpearGroundDestroy, which leaves a
 * bow fire zone for a D_LizardArcher shooter and fades the arrow for 1.5 s. A trigger hit goes to
 * SpearDestroy, which pools the arrow at once. Both paths end in Pool_LizardArrow.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class LizardArrow : MonoBehaviour
{
    [SerializeField] private GameObject Trail;
    [SerializeField] private SpriteRenderer Spr_Spear;
    [SerializeField] private BoxCollider2D m_Box2D;
    [SerializeField] private GameObject Obj_Fire;
    [SerializeField] private GameObject Obj_Light;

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

    private GameUnit m_Master;

    private RotInfo m_RotInfo;

    /// <summary>
    /// Remembers the last kind that was set, so SpearSet calls LoadSprite only when the kind
    /// differs from the previous call.
    /// </summary>
    private UnitKind m_UnitKind;
    
    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        if (obj == null)
        {
            obj = gameObject;
            Tf = transform;
        }
    }

    // 스피어 초기설정
    public void SpearSet(GameUnit _master, UnitKind _kind)
    {
        Init();
        m_Master = _master;
        if (m_UnitKind != _kind)
        {
            m_UnitKind = _kind;
            if(_kind == UnitKind.LizardBow)
            {
                Spr_Spear.sprite = Func.Instance.LoadSprite("GameScene/Unit/Enemy/LizardBow/Lizard_Arrow");
            }
            else if (_kind == UnitKind.D_LizardArcher)
            {
                Spr_Spear.sprite = Func.Instance.LoadSprite("GameScene/Unit/Enemy/Desert_LizardArcher/arrow");
            }
        }
        // Only the D_LizardArcher arrow shows the fire and light children; a LizardBow arrow hides
        // them.
        if(m_UnitKind == UnitKind.LizardBow)
        {
            Obj_Fire.SetActive(false);
            Obj_Light.SetActive(false);
        }
        else if(m_UnitKind == UnitKind.D_LizardArcher)
        {
            Obj_Fire.SetActive(true);
            Obj_Light.SetActive(true);
        }
        Spr_Spear.sortingOrder = 9;
        Spr_Spear.color = Collector.Color_Basic;
    }

    // 스피어 활성화
    public void ThrowSpear(bool right,int num, Vector3 s_pos, Vector3 e_pos)
    {
        obj.SetActive(true);
        m_Box2D.enabled = true;

        m_right = right;

        // num picks one of three release poses, offset against the facing side. Pose 0 tilts 35
        // degrees and starts 0.3 back and 1.6 up; pose 1 tilts 45 degrees, 0.4 back, 1.45 up; pose
        // 2 tilts 25 degrees, 0.2 back, 1.75 up. Any other num keeps the previous start position
        // and tilt.
        if (num == 0)
        {
            Tf.localRotation = Quaternion.Euler(Tf.localRotation.x, Tf.localRotation.y, right ? 35 : -35);
            m_StartPos = new Vector3(s_pos.x + (right ? -0.3f : 0.3f), s_pos.y + 1.6f, s_pos.z);
        }
        else if (num == 1)
        {
            Tf.localRotation = Quaternion.Euler(Tf.localRotation.x, Tf.localRotation.y, right ? 45 : -45);
            m_StartPos = new Vector3(s_pos.x + (right ? -0.4f : 0.4f), s_pos.y + 1.45f, s_pos.z);
        }
        else if (num == 2)
        {
            Tf.localRotation = Quaternion.Euler(Tf.localRotation.x, Tf.localRotation.y, right ? 25 : -25);
            m_StartPos = new Vector3(s_pos.x + (right ? -0.2f : 0.2f), s_pos.y + 1.75f, s_pos.z);
        }
        // Same landing spread as the grenade: -0.3 to 1.8, with the sign flipped when the shooter
        // stands at positive x.
        float range = Random.Range(-0.3f, 1.8f);
        if (m_Master.m_Tf.position.x > 0)
        {
            range *= -1;
        }

        // The landing y is 0.1 below s_pos.y, so the arrow drops from 1.45-1.75 above its source
        // to just below it.
        if (!GameMgr.Instance._EnvMgr.m_Rain.m_RainCheck)
            m_EndPos = new Vector3(e_pos.x + range, s_pos.y -0.1f, s_pos.z);
        else            
            m_EndPos = new Vector3(e_pos.x + range, s_pos.y - 0.1f, s_pos.z);
        _CorBody = Timing.RunCoroutine(ThorwSpearC());
    }

    private IEnumerator<float> ThorwSpearC()
    {
        _CorTrail = Timing.RunCoroutine(TrailOnC().Delay(0.2f));
        // Same timing as the grenade: a DistanceX of 5 gives 1.5, so the rotation takes 0.6 s and
        // the move 0.75 s.
        float time = Func.Instance.DistanceX(m_StartPos, m_EndPos) * 0.3f;
        Vector3 skypos = new Vector3((m_StartPos.x + m_EndPos.x) * 0.5f, m_StartPos.y + time * 2, m_StartPos.z);
        m_RotInfo = Func.Instance.cocos2d.T_RotationTo(time * 0.4f, new Vector3(0, 0, m_right ? 140 - (time * 2) : -140 + (time * 2)), ref obj);
        // The control point is three times skypos.y, which makes a higher arc. For example, start
        // y 1.6 and time 1.5 give skypos.y 4.6 and a control y of 13.8.
        _CorMove = Func.Instance.cocos2d.BezierMove(time * 0.5f, m_StartPos, 
            new Vector3((m_StartPos.x + m_EndPos.x) * 0.5f, skypos.y * 3, skypos.z), m_EndPos, ref obj);
        while (Timing.IsRunning(_CorMove))
        {
            yield return Timing.WaitForOneFrame;
        }
        SpearGroundDestroy();
    }

    private IEnumerator<float> TrailOnC()
    {
        if (obj.activeSelf)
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
        Obj_Fire.SetActive(false);
        // The fire zone goes at the landing x with damage 2 for 4 s. BowIgnitionActive replaces
        // the given y with its own ground height.
        if(m_Master.m_Index == UnitKind.D_LizardArcher)
        {
            GameObject new_Obj = GameMgr.Instance._PoolMgr.Pool_Ignition.GetNextObj();
            Ignition ig = new_Obj.GetComponent<Ignition>();
            ig.BowIgnitionActive(2, new Vector3(Tf.position.x, -1.2f, -1f), 4f);
        }
        if (m_RotInfo != null)
        {
            m_RotInfo.end = true;
        }
        // Kills the move in case landing came while it still runs; the collider is turned off so
        // the fading arrow cannot hit again.
        Timing.KillCoroutines(_CorMove);
        m_Box2D.enabled = false;
        Func.Instance.cocos2d.T_FadeOut(1.5f, 0, ref Spr_Spear);
        yield return Timing.WaitForSeconds(1.5f);
        Trail.SetActive(false);
        obj.gameObject.SetActive(false);
        GameMgr.Instance._PoolMgr.Pool_LizardArrow.AddObj(obj);
    }

    //유닛 화살 파괴
    public void SpearDestroy()
    {
        // The activeSelf check makes repeat calls do nothing, so the arrow is not pooled twice.
        if (obj.activeSelf)
        {
            Obj_Fire.SetActive(false);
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
            GameMgr.Instance._PoolMgr.Pool_LizardArrow.AddObj(obj);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        ColideCheck(collision);
    }

    public void ColideCheck(Collider2D collision)
    {
        // Ignores contacts while the arrow is inactive in the pool or before SpearSet has set a
        // shooter.
        if (!obj.activeSelf || m_Master == null)
            return;

        GameUnit unit = collision.gameObject.GetComponent<GameUnit>();
        if (unit != null)
        {
            if (unit.m_UnitIndex == UnitIndex.Team && unit.m_HP > 0)
            {
                // Only a hit that BeAttacked accepts stops the arrow. Otherwise the arrow keeps
                // flying through the unit.
                if (unit.BeAttacked(m_Master))
                {
                    // After a hit, the unit is removed from the shooter's range list and cleared
                    // as its current target.
                    if (m_Master.m_AttackRange.List_RangeUnit.Contains(unit))
                    {
                        m_Master.m_AttackRange.List_RangeUnit.Remove(unit);
                    }
                    if (m_Master.m_Enemy == unit)
                    {
                        m_Master.m_Enemy = null;
                    }
                    SpearDestroy();
                }
            }
            else if (unit.m_UnitIndex == UnitIndex.Citizen && unit.m_HP > 0)
            {
                // A citizen is always hit and always ends the arrow, whatever BeAttacked returns.
                unit.BeAttacked(m_Master);
                SpearDestroy();
            }
            return;
        }

        Building build = collision.gameObject.GetComponent<Building>();
        if (build != null)
        {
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
