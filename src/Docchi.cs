/*
 * Runs one pooled projectile thrown by a building: DocchiStart places it by the building, and
 * DocchiThrowC then plays a fixed timeline that tweens it down, throws it and sends it along a
 * random arc that ends on the ground line y = -1.7. While its collider is on, each living enemy it
 * touches loses the building card's Effect_ValueA, and non-elite enemies are also slowed and
 * stunned. A hit in the air starts a short crash fall, and the fourth hit after landing makes it
 * roll off, fade and go back to Pool_Docchi. The coroutine handles live in fields so GameOverSet
 * can stop them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using MEC;

public class Docchi : MonoBehaviour
{
    public SkeletonAnimation m_SpineAni;
    public CircleCollider2D m_Collider;
    public GameObject Obj_Trail;

    Transform m_Tf;
    GameObject Obj;
    CoroutineHandle _corThrow;
    CoroutineHandle _corMove;
    CoroutineHandle _corRotate;
    CoroutineHandle _corFade;
    Building m_Building;
    /// <summary>
    /// True when the owning building is at x &gt; 0; the sideways offsets subtract from x when it
    /// is set and add otherwise.
    /// </summary>
    bool m_right;
    /// <summary>
    /// Counts enemy hits after landing; the postfix test compares the old value, so counts 0, 1, 2,
    /// 3 make the fourth grounded hit call DocchiRun.
    /// </summary>
    int m_RunCheck;
    /// <summary>
    /// False in flight and set at the end of the arc or of a crash fall; it decides whether a hit
    /// crashes the projectile or counts toward running off.
    /// </summary>
    bool m_Ground;

    void Init()
    {
        m_Tf = transform;
        Obj = gameObject;
    }

    /// <summary>
    /// Resets every per-throw field because the object comes back from the pool; num 0 fades in at
    /// once, num 1 leaves the fade to DocchiThrowC, and any other num keeps the old position.
    /// </summary>
    public void DocchiStart(Building _building, int num)
    {
        if (m_Tf == null) Init();

        GameMgr.Instance._PoolMgr.List_Docchi.Add(this);
        Obj_Trail.SetActive(false);
        m_RunCheck = 0;
        m_Collider.enabled = false;
        m_Ground = false;
        m_Building = _building;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 0f));
        m_SpineAni.skeleton.flipX = (_building.m_Tf.position.x > 0f) ? true : false;
        m_right = (_building.m_Tf.position.x > 0f) ? true : false;

        if (num == 0)
        {
            if(!_building.m_CardInfo.Upgrade)
            {
                // The offset toward x = 0 is 0.14, or 0.26 for an upgraded building: a building at
                // x = 3 puts it at 2.86 or 2.74.
                if(m_right) m_Tf.position = new Vector3(_building.m_Tf.position.x - 0.14f, -0.43f, 0f);
                else m_Tf.position = new Vector3(_building.m_Tf.position.x + 0.14f, -0.43f, 0f);
            }
            else
            {
                if (m_right) m_Tf.position = new Vector3(_building.m_Tf.position.x - 0.26f, -0.43f, 0f);
                else m_Tf.position = new Vector3(_building.m_Tf.position.x + 0.26f, -0.43f, 0f);
            }

            Func.Instance.cocos2d.FadeIn(1f, 1f, ref m_SpineAni);
        }
        else if(num == 1)
        {
            if (m_right) m_Tf.position = new Vector3(_building.m_Tf.position.x, -0.43f, 0f);
            else m_Tf.position = new Vector3(_building.m_Tf.position.x, -0.43f, 0f);
        }

        _corThrow = Timing.RunCoroutine(DocchiThrowC(num));
    }

    /// <summary>
    /// For num 0 the throw happens at 1.2 s (0.7 + 0.3 + 0.2), the arc starts at 1.58 s, landing is
    /// at 2.88 s and the trail goes off at 3.28 s; num 1 adds 0.7 s to each.
    /// </summary>
    IEnumerator<float> DocchiThrowC(int num)
    {
        if (num == 1)
        {
            yield return Timing.WaitForSeconds(0.7f);
            _corFade = Func.Instance.cocos2d.FadeIn(1f, 1f, ref m_SpineAni);
        }

        yield return Timing.WaitForSeconds(0.7f);
       
        GameMgr.Instance._SfxMgr.PlaySfx(221);
        //빌딩 진입 부분
        if (!m_Building.m_CardInfo.Upgrade)
            _corMove = Func.Instance.cocos2d.MoveBy(new Vector2(m_Tf.position.x, -1.4f), 0.5f, ref Obj);
        else
        {
            if (num == 0)
                _corMove = Func.Instance.cocos2d.MoveBy(new Vector2(m_Tf.position.x, -1.35f), 0.5f, ref Obj);
            else
                _corMove = Func.Instance.cocos2d.MoveBy(new Vector2(m_Tf.position.x, -1.4f), 0.5f, ref Obj);
        }

        m_SpineAni.AnimationState.SetAnimation(0, "roll3", false);
        yield return Timing.WaitForSeconds(0.3f);
        m_SpineAni.AnimationState.SetAnimation(0, "roll2", true);

        yield return Timing.WaitForSeconds(0.2f);

        m_Building.m_SpineAni.AnimationState.SetAnimation(0, "throw", false);
        m_Collider.enabled = true;
        if (m_right)
        {
            _corMove = Func.Instance.cocos2d.MoveBy(new Vector2(m_Tf.position.x - 0.08f, m_Tf.position.y - 0.05f), 0.3f, 1, ref Obj);
            // _corFade holds a scale tween here: a squash to 0.15 by 0.1 with a 20 degree tilt
            // whose sign follows m_right.
            _corFade = Func.Instance.cocos2d.ScaleTo(0.2f, new Vector2(0.15f, 0.1f), ref Obj);
            _corRotate = Func.Instance.cocos2d.RotationTo(0.2f, new Vector3(0f, 0f, -20f), ref Obj);
        }
        else
        {
            _corMove = Func.Instance.cocos2d.MoveBy(new Vector2(m_Tf.position.x + 0.08f, m_Tf.position.y - 0.05f), 0.3f, 1, ref Obj);
            _corFade = Func.Instance.cocos2d.ScaleTo(0.2f, new Vector2(0.15f, 0.1f), ref Obj);
            _corRotate = Func.Instance.cocos2d.RotationTo(0.2f, new Vector3(0f, 0f, 20f), ref Obj);
        }

        yield return Timing.WaitForSeconds(0.38f);
        Obj_Trail.SetActive(true);
        m_SpineAni.skeleton.flipX = !m_SpineAni.skeleton.flipX;

        _corFade = Func.Instance.cocos2d.ScaleTo(0.1f, new Vector2(0.15f, 0.15f), ref Obj);
        _corRotate = Func.Instance.cocos2d.RotationTo(1.3f, new Vector3(0f, 0f, -Random.Range(280, 340)), ref Obj);
        Timing.KillCoroutines(_corMove);
        // For x > 0 the arc goes toward larger x and otherwise toward smaller x: the control point
        // is 4 ± 1 out and 6 ± 1 up, and the end point is 8 ± 1 out at y -1.7, so from x 2.9 it
        // lands between 9.9 and 11.9.
        if (m_Tf.position.x > 0f)
            _corMove = Func.Instance.cocos2d.BezierMove(
            1.3f,
            m_Tf.position,
            new Vector3(m_Tf.position.x + 4f + Random.Range(-1f, 1f), m_Tf.position.y + 6f + Random.Range(-1f, 1f), 0f),
            new Vector3(m_Tf.position.x + 8f + Random.Range(-1f, 1f), -1.7f, 0f)
            , ref Obj);
        else
            _corMove = Func.Instance.cocos2d.BezierMove(
            1.3f,
            m_Tf.position,
            new Vector3(m_Tf.position.x - 4f + Random.Range(-1f, 1f), m_Tf.position.y + 6f + Random.Range(-1f, 1f), 0f),
            new Vector3(m_Tf.position.x - 8f + Random.Range(-1f, 1f), -1.7f, 0f)
            , ref Obj);

        yield return Timing.WaitForSeconds(1.3f);
        // DocchiCrashC does not stop this coroutine, so after a crash the landing sound and
        // BuildReload still come on this schedule.
        m_Ground = true;
        GameMgr.Instance._SfxMgr.PlaySfx(222);
        m_Building.m_BuildUI.BuildReload();
        yield return Timing.WaitForSeconds(0.4f);
        Obj_Trail.SetActive(false);
    }

    /// <summary>
    /// The alive and HP checks are repeated after SetHP, so an enemy that this hit kills gets no
    /// slow or stun.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        GameUnit _Unit = collision.GetComponent<GameUnit>();
        if (_Unit != null && _Unit.m_UnitIndex == UnitIndex.Enemy && _Unit.m_State != UnitState.Death && _Unit.m_HP > 0)
        {
            GameMgr.Instance._SfxMgr.PlaySfx(220);
            _Unit.SetHP(-m_Building.m_CardInfo.Effect_ValueA);
            if (!_Unit.m_Elite)
            {
                if (_Unit.m_State != UnitState.Death && _Unit.m_HP > 0)
                {
                    _Unit.m_Buff.BuffSet(BuffIdx.SpdDown, -0.3f, 5f);
                    _Unit.StunSet(-2.222f, null);
                }
                if(_Unit.m_State == UnitState.Walk)
                {
                    _Unit.MoveReCall();
                }
            }
            
            if (m_Ground)
            {

                if (m_RunCheck++ == 3)
                    DocchiRun();
            }
            else
            {
                DocchiCrash();
            }
        }
    }

    void DocchiCrash()
    {

        // Turning the collider off here makes each flight start at most one crash sequence.
        if (m_Collider.enabled)
        {
            m_Collider.enabled = false;
            Timing.RunCoroutine(DocchiCrashC());
        }
    }

    IEnumerator<float> DocchiCrashC()
    {
        Timing.KillCoroutines(_corMove);
        Timing.KillCoroutines(_corRotate);
        // The fall takes half a second per unit above y -1.7: from y 2.3 it lasts 2 s, the control
        // point sits at y (2.3 - 1.7) * 0.5 = 0.3 one unit sideways, and the end is 1.5 units
        // sideways on the ground line.
        float time = (m_Tf.position.y + 1.7f) * 0.5f;
        if (m_right)
        {
            _corMove = Func.Instance.cocos2d.BezierMove(
            time,
            m_Tf.position, new Vector3(m_Tf.position.x - 1f, (m_Tf.position.y - 1.7f) * 0.5f, 0f),
            new Vector3(m_Tf.position.x - 1.5f, -1.7f, 0f)
            , ref Obj);
        }
        else
        {
            _corMove = Func.Instance.cocos2d.BezierMove(
            time,
            m_Tf.position, new Vector3(m_Tf.position.x + 1f, (m_Tf.position.y - 1.7f) * 0.5f, 0f),
             new Vector3(m_Tf.position.x + 1.5f, -1.7f, 0f)
            , ref Obj);
        }

        while (Timing.IsRunning(_corMove))
            yield return 0f;

        m_Collider.enabled = true;
        m_Ground = true;

    }

    void DocchiRun()
    {
        m_Collider.enabled = false;
        _corThrow = Timing.RunCoroutine(DocchiRunC());
    }

    IEnumerator<float> DocchiRunC()
    {
        // During game over nothing happens, so the object stays in place and is not pooled.
        if (!GameMgr.Instance._EventMgr.m_GameOver)
        {
            m_SpineAni.AnimationState.SetAnimation(0, "roll", false);
            _corRotate = Func.Instance.cocos2d.RotationBy(0.1f, new Vector3(0f, 0f, 0f), ref Obj);
            yield return Timing.WaitForSeconds(0.3f);
            // It moves 2 units sideways while fading over one second, and only then leaves
            // List_Docchi, which undoes the Add in DocchiStart.
            if (m_right)
                _corMove =Func.Instance.cocos2d.MoveBy(new Vector2(m_Tf.position.x - 2f, m_Tf.position.y), 1f, ref Obj);
            else
                _corMove = Func.Instance.cocos2d.MoveBy(new Vector2(m_Tf.position.x + 2f, m_Tf.position.y), 1f, ref Obj);
            _corFade = Func.Instance.cocos2d.FadeOut(1f, 0f, ref m_SpineAni);
            yield return Timing.WaitForSeconds(1f);
            GameMgr.Instance._PoolMgr.List_Docchi.Remove(this);
            GameMgr.Instance._PoolMgr.Pool_Docchi.AddObj(Obj);
        }
    }

    public void GameOverSet()
    {
        Timing.KillCoroutines(_corRotate);
        Timing.KillCoroutines(_corMove);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corThrow);
    }
}
