/*
 * Runs a pooled, clickable butterfly that crosses the screen between the wall manager's limits.
 * ButterflySet re-enables its collider and starts _ButterflySetC, which places the butterfly just
 * outside one limit, moves it to the opposite limit while fading it in and out, then returns it to
 * the pool. A mouse release during the crossing pays the event gold reward and pools it early. A
 * game-over event stops its coroutines and hides it. OutLineSet and LateUpdate swap its material
 * and z depth for highlighting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;
using Spine.Unity;

public class Butterfly : MonoBehaviour
{
    public GameObject Obj;
    public Transform m_Tf;
    [SerializeField]
    public SkeletonAnimation m_SpineAni;
    [SerializeField]
    public MeshRenderer m_MeshRender;

    [HideInInspector]
    public bool m_Outline;
    [HideInInspector]
    public bool m_Update;
    float m_zpos;
    bool m_GameOver;
    CoroutineHandle _corhandle;
    CoroutineHandle _corMove;
    CoroutineHandle _corFade;
    CircleCollider2D m_Collider;

    public void ButterflySet()
    {
        if (m_Collider == null)
        {
            m_Collider = GetComponent<CircleCollider2D>();
            m_Collider.enabled = false;
        }
        m_Collider.enabled = true;
        m_Update = false;

        _corhandle = Timing.RunCoroutine(_ButterflySetC());

        if (m_GameOver == false)
        {
            // m_GameOver only guards the subscription, so the game-over handler is added once per
            // object even though pooled butterflies call ButterflySet again.
            m_GameOver = true;

            GameMgr.Instance._EventMgr.m_GameOverEvent += delegate
            {
                GameOverSet();
            };
        }
    }

    private void OnMouseUp()
    {
        // Clicks count only while the random butterfly event is on and the crossing coroutine has
        // m_Update set.
        if (GameMgr.Instance._RandEvent.m_ButterFly && m_Update == true)
        {
            GameMgr.Instance._BEffectMgr.ActiveMiningEffect(Camera.main.WorldToScreenPoint(transform.position));
            GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._RandEvent.m_ButterFlyPrice, transform.position, GoldType.Event);
            Timing.KillCoroutines(_corhandle);
            Timing.KillCoroutines(_corMove);
            Timing.KillCoroutines(_corFade);
            m_Update = false;
            GameMgr.Instance._PoolMgr.List_Butterfly.Remove(this);
            GameMgr.Instance._PoolMgr.Pool_Butterfly.AddObj(Obj);
        }
    }

    public void GameOverSet()
    {
        Timing.KillCoroutines(_corhandle);
        Timing.KillCoroutines(_corMove);
        Timing.KillCoroutines(_corFade);
        gameObject.SetActive(false);
    }

    IEnumerator<float> _ButterflySetC()
    {
        m_Update = true;
        m_SpineAni.AnimationState.SetAnimation(0, "move", true);
        bool right = Random.Range(0, 2) == 0 ? true : false;
        // Spawns 3 units outside the right or left limit, at an integer height of 0, 1 or 2, since
        // Random.Range with int bounds excludes 3.
        float xpos = right == true ? GameMgr.Instance._WallMgr.m_RightLimit + 3f : GameMgr.Instance._WallMgr.m_LeftLimit - 3f;
        m_Tf.position = new Vector3(xpos, Random.Range(0, 3));
        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 0f));

        float time = 1.1f;
        if (right == false)
        {
            m_SpineAni.skeleton.flipX = true;
            // Move time is 1.1 s plus the distance to the far limit. With limits at -8 and 8 and a
            // start at -11, this gives 1.1 + 19 = 20.1 s.
            time += Func.Instance.Abs(m_Tf.position.x - GameMgr.Instance._WallMgr.m_RightLimit);
            _corMove = Func.Instance.cocos2d.MoveBy(new Vector2(GameMgr.Instance._WallMgr.m_RightLimit, m_Tf.position.y), time, ref Obj);
        }
        else
        {
            m_SpineAni.skeleton.flipX = false;
            time += Func.Instance.Abs(m_Tf.position.x - GameMgr.Instance._WallMgr.m_LeftLimit);
            _corMove = Func.Instance.cocos2d.MoveBy(new Vector2(GameMgr.Instance._WallMgr.m_LeftLimit, m_Tf.position.y), time, ref Obj);
        }
        // Scaled to 90% so the 1 s lead-in, the hold and the 1 s fade-out end near the end of the
        // move. With 20.1 s the hold is 18.09 s, about 20.09 s in total.
        time *= 0.9f;
        yield return Timing.WaitForSeconds(1f);
        _corFade = Func.Instance.cocos2d.FadeIn(1f, 1f, ref m_SpineAni);
        yield return Timing.WaitForSeconds(time);
        _corFade = Func.Instance.cocos2d.FadeOut(1f, 1f, ref m_SpineAni);
        yield return Timing.WaitForSeconds(1f);
        // Clearing m_Update before pooling stops late clicks and the LateUpdate material swap on a
        // returned butterfly.
        m_Update = false;
        GameMgr.Instance._PoolMgr.List_Butterfly.Remove(this);
        GameMgr.Instance._PoolMgr.Pool_Butterfly.AddObj(Obj);
    }

    private void LateUpdate()
    {
        if (m_Update && m_Outline)
        {
            // While the butterfly is highlighted and crossing, the outline material is assigned
            // again every frame after the animation update.
            m_MeshRender.material = Func.Instance._collector.Mat_OutlineSpecial[0];
        }
    }
    public void OutLineSet(bool value)
    {
        if (value == true)
        {
            // Stores the current depth and pulls the butterfly to z = -1. Turning the outline off
            // restores z and the material only if an outline was on, so repeated false calls
            // change nothing.
            m_zpos = m_Tf.position.z;
            m_Outline = true;
            m_Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y, -1f);
        }
        else
        {
            if (m_Outline == true)
            {
                m_Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y, m_zpos);
                m_Outline = false;
                m_MeshRender.material = Func.Instance._collector.Mat_OriginSpecial[0];
            }
        }
    }
}
