/*
 * Drives the projectile a Stone or Arrow building fires. StoneInit binds it to its building and
 * picks a side from the world x position. StoneActive then sends a stone along a Bezier arc with
 * two bounces, a slide and a fade, while ArrowActive shoots a straight arrow after a short delay.
 * Each run clears the hit list. OnTriggerEnter2D damages each living enemy once per shot, and a
 * Harardness hit also stuns it. Every shot ends by calling the building's BuildReload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class Stone : MonoBehaviour
{
    [SerializeField] private GameObject Trail;
    [SerializeField] public CircleCollider2D m_CircleCol;
    [SerializeField] public SpriteRenderer m_Spr;
    [SerializeField] private GameObject Obj_Effect;

    [HideInInspector] public Building m_Building;
    [HideInInspector] public int m_Damage;
    /// <summary>
    /// _corMove holds the current cocos2d move so ThrowStoneC can wait on it with Timing.IsRunning.
    /// </summary>
    CoroutineHandle m_Corhandle, _corMove;

    private Vector3 m_StartPos, m_EndPos;
    private Transform m_Tf, Tf_Effect;
    GameObject obj;
    /// <summary>
    /// Enemies already hit during the current shot, so one enemy is damaged only once per shot.
    /// </summary>
    List<GameUnit> List_Enemy = new List<GameUnit>();
    /// <summary>
    /// True when the stone sits at positive world x. It mirrors every offset, rotation and travel
    /// direction.
    /// </summary>
    private bool m_right;

    private void Awake()
    {
        m_Tf = transform;
        obj = gameObject;
    }

    public void StoneInit(Building _Building)
    {
        m_Building = _Building;
        m_Damage = m_Building.m_CardInfo.Effect_ValueA;
        m_CircleCol.enabled = false;
        m_Spr.enabled = false;
        // Covers StoneInit running before Awake has cached the transform.
        if (m_Tf == null)
        {
            m_Tf = transform;
            obj = gameObject;
        }
        m_right = m_Tf.position.x > 0 ? true : false;

        if (_Building.m_BuildIndex == (int)EnumList.BuildName.Arrow)
        {
            // Arrow stones sit 0.46 units to the side that faces away from m_right, slightly
            // raised and in front.
            m_Tf.localPosition = new Vector3(m_right ? -0.46f : 0.46f, 0.3f, -0.1f);
            Tf_Effect = Obj_Effect.transform;
        }
        else if (_Building.m_BuildIndex == (int)EnumList.BuildName.Harardness)
        {
            // Harardness also caches Tf_Effect; ArrowActive rotates it for an Arrow building's
            // stone.
            Tf_Effect = Obj_Effect.transform;
        }
    }

    public void StoneActive()
    {
        // Damage is re-read on every shot so card changes since StoneInit are used.
        m_Damage = m_Building.m_CardInfo.Effect_ValueA;
        m_Building.m_SpineAni.AnimationState.SetAnimation(0, "attack", false);
        List_Enemy.Clear();
        m_Building.m_Stone.enabled = true;

        if (!m_Building.m_CardInfo.Upgrade)
            m_Tf.localScale = new Vector3(0.35f, 0.35f, 1f);
        else
            m_Tf.localScale = new Vector3(0.5f, 0.5f, 1f);

        m_Spr.enabled = true;
        m_Spr.color = Collector.m_Col_Basic;

        m_StartPos = m_Tf.position;
        // The landing point is 7.5 units along x in the m_right direction, at a fixed ground
        // height of -1.6.
        m_EndPos = new Vector3(m_right ? m_Tf.position.x + 7.5f : m_Tf.position.x - 7.5f, -1.6f, m_Tf.position.z);
        Timing.RunCoroutine(ThrowStoneC());
    }

    public void ArrowActive()
    {
        m_Damage = m_Building.m_CardInfo.Effect_ValueA;
        m_Building.m_SpineAni.AnimationState.SetAnimation(0, "2_Fire", false);
        if (m_right) m_Tf.localPosition = new Vector3(0.607f, 2.55f);
        else m_Tf.localPosition = new Vector3(-0.617f, 2.535f);
        // The effect and the arrow are rotated by opposite ±105 degrees.
        Tf_Effect.localRotation = Quaternion.Euler(new Vector3(0, 0, m_right ? 105f : -105f));
        m_Tf.localRotation = Quaternion.Euler(new Vector3(0, 0, m_right ? -105f : 105f));
        List_Enemy.Clear();
        m_Building.m_Stone.enabled = true;

        m_Spr.enabled = true;
        m_Spr.color = Collector.m_Col_Basic;

        m_StartPos = m_Tf.position;
        m_EndPos = new Vector3(m_right ? m_Tf.position.x + 7.5f : m_Tf.position.x - 7.5f, -1.6f, m_Tf.position.z);
        Timing.RunCoroutine(ThorwArrowC());
    }

    IEnumerator<float> ThorwArrowC()
    {
        // A 0.8 s wait before the arrow appears, after "2_Fire" starts.
        yield return Timing.WaitForSeconds(0.8f);
        GameMgr.Instance._SfxMgr.PlaySfx(215);
        gameObject.SetActive(true);
        // The arrow can hit only during its 0.3 s flight. The target x is ±9.5, chosen by the
        // arrow's current x sign.
        m_CircleCol.enabled = true;
        Func.Instance.cocos2d.MoveTo(new Vector2((m_Tf.position.x > 0) ? 9.5f : -9.5f, -2.6f), 0.3f, ref obj);
        yield return Timing.WaitForSeconds(0.3f);
        m_CircleCol.enabled = false;
        Obj_Effect.SetActive(true);
        yield return Timing.WaitForSeconds(0.5f);
        Func.Instance.cocos2d.FadeOut(1.5f, 0f, ref m_Spr);
        yield return Timing.WaitForSeconds(1.5f);
        Obj_Effect.SetActive(false);
        m_Building.m_SpineAni.AnimationState.SetAnimation(0, "3_Relaod", false);
        // The arrow is hidden before the final 1 s wait. BuildReload runs about 5.6 s after
        // ArrowActive.
        gameObject.SetActive(false);
        yield return Timing.WaitForSeconds(1f);
        m_Building.m_BuildUI.BuildReload();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        GameUnit _Unit = collision.GetComponent<GameUnit>();
        // Only living enemies with positive HP that this shot has not yet hit are accepted.
        if (_Unit != null && _Unit.m_UnitIndex == UnitIndex.Enemy && _Unit.m_State != UnitState.Death && _Unit.m_HP > 0 && !List_Enemy.Contains(_Unit))
        {
            List_Enemy.Add(_Unit);
            if (m_Building.m_BuildIndex == (int)EnumList.BuildName.Arrow)
                _Unit.SetHP(-m_Damage);
            else if (m_Building.m_BuildIndex == (int)EnumList.BuildName.Harardness)
            {
                _Unit.SetHP(-m_Damage);
                if (_Unit.m_State != UnitState.Death)
                {
                    // The stun is skipped when the damage has already killed the unit.
                    _Unit.StunSet(-1.111f, null);
                }
            }

            // Units the hit killed are dropped from the list right away.
            if (_Unit.m_State == UnitState.Death || _Unit.m_HP <= 0)
            {
                List_Enemy.Remove(_Unit);
            }
        }
    }

    IEnumerator<float> ThrowStoneC()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(51);
        Trail.SetActive(true);
        // Flight time is half the value DistanceX returns for start and end. If that value is 7.5,
        // time is 3.75, so the arc takes 2.25 s and the collider turns on after 0.75 s.
        float time = Func.Instance.DistanceX(m_StartPos, m_EndPos) * 0.5f;
        // Bezier control point: midway in x between start and end, 3.3 units above the start.
        Vector3 skypos = new Vector3((m_StartPos.x + m_EndPos.x) * 0.5f, (m_StartPos.y + 3.3f), m_StartPos.z);

        Func.Instance.cocos2d.RotationTo(time * 0.6f, new Vector3(0, 0, !m_right ? 270 : -270), ref obj);
        _corMove = Func.Instance.cocos2d.BezierMove(time * 0.6f, m_Tf.position, skypos, m_EndPos, ref obj);
        yield return Timing.WaitForSeconds(time * 0.2f);
        m_CircleCol.enabled = true;

        while (Timing.IsRunning(_corMove))
        {
            yield return 0f;
        }

        // First bounce: 1 unit onward over 0.5 s, peaking 0.4 units high. The collider stays on
        // during it.
        _corMove = Func.Instance.cocos2d.BezierMove(0.5f, m_Tf.position, new Vector3(m_Tf.position.x + (m_right ? 0.5f : -0.5f), m_Tf.position.y + 0.4f, 0), new Vector3(m_Tf.position.x + (m_right ? 1f : -1f), m_EndPos.y, m_Tf.position.z), ref obj);
        Func.Instance.cocos2d.RotationTo(0.5f, new Vector3(0, 0, m_right ? -350 : 350), ref obj);

        while (Timing.IsRunning(_corMove))
        {
            yield return 0f;
        }

        Trail.SetActive(false);
        // Damage ends after the first bounce; the second bounce and the slide cannot hit.
        m_CircleCol.enabled = false;

        _corMove = Func.Instance.cocos2d.BezierMove(0.4f, m_Tf.position, new Vector3(m_Tf.position.x + (m_right ? 0.3f : -0.3f), m_Tf.position.y + 0.3f, 0), new Vector3(m_Tf.position.x + (m_right ? 0.6f : -0.6f), m_EndPos.y, m_Tf.position.z), ref obj);
        Func.Instance.cocos2d.RotationTo(0.4f, new Vector3(0, 0, m_right ? -200 : 200), ref obj);

        while (Timing.IsRunning(_corMove))
        {
            yield return 0f;
        }

        _corMove = Func.Instance.cocos2d.MoveTo(new Vector2((m_right ? 0.25f : -0.25f), 0), 0.3f, ref obj);
        Func.Instance.cocos2d.RotationTo(0.3f, new Vector3(0, 0, m_right ? -90 : 90), ref obj);

        while (Timing.IsRunning(_corMove))
        {
            yield return 0f;
        }

        Func.Instance.cocos2d.FadeOut(1, 0, ref m_Spr);
        yield return Timing.WaitForSeconds(1.1f);

        m_Spr.enabled = false;
        // Returns the stone to its launch position and hides the building's stone renderer before
        // allowing a reload.
        m_Tf.position = m_StartPos;
        m_Building.m_Stone.enabled = false;
        m_Building.m_BuildUI.BuildReload();
    }
}
