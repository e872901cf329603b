/*
 * Coffin prop that releases a mummy. DoorActive stores the mummy and pool index, places the coffin
 * at pos_x 0.3 below its current height, mirrors it by side and starts DoorOpenC. DoorOpenC raises
 * the coffin over 1.5 s, calls the mummy's ShowEvent and plays the open animation. It lowers the
 * coffin after another 1.5 s and returns it to Pool_Coffin for index 0, or Pool_Coffin2 otherwise,
 * 1.5 s later.
 */
using MEC;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Coffin : MonoBehaviour
{
    public SpriteRenderer m_Spr;
    public Animator m_Ani;
    public Transform Tf_Door;
    public Transform Tf_Spine;
    public SkeletonAnimation m_SpineAni;
    Transform Tf;
    GameUnit m_Mummy;
    GameObject m_Obj;
    int m_Idx;
    public void DoorActive(float pos_x, GameUnit _mummy, int d_num)
    {
        m_Mummy = _mummy;
        m_Idx = d_num;
        if (Tf == null)
        {
            m_Obj = this.gameObject;
            Tf = this.transform;
        }
        Tf.position = new Vector3(pos_x, Tf.position.y - 0.3f, 0f);
        m_Ani.Play("CoffinUp");
        m_SpineAni.AnimationState.SetAnimation(0, "idle", false);
        // The sprite flips on the right side of x = 0 and the Spine skeleton on the left, and the
        // ±2.61 Spine offset follows the sprite flip.
        m_Spr.flipX = pos_x > 0f ? true : false;
        m_SpineAni.skeleton.flipX = pos_x < 0f ? true : false;
        Tf_Spine.localPosition = new Vector3(m_Spr.flipX ? 2.61f :-2.61f, Tf_Spine.localPosition.y, Tf_Spine.localPosition.z);
        Timing.RunCoroutine(DoorOpenC());
    }
    IEnumerator<float>DoorOpenC() 
    {
        Func.Instance.cocos2d.MoveBy(new Vector2(Tf.position.x, Tf.position.y + 0.3f),1.5f, ref m_Obj);

        yield return Timing.WaitForSeconds(1.5f);
        m_Mummy.ShowEvent(0f);
        m_SpineAni.AnimationState.SetAnimation(0, "open", false);
        yield return Timing.WaitForSeconds(1.5f);
       
        m_Ani.Play("CoffinDown");
        yield return Timing.WaitForSeconds(1.5f);
        if (m_Idx == 0)
        {
            GameMgr.Instance._PoolMgr.Pool_Coffin.AddObj(this.gameObject);
        }
        else
        {
            GameMgr.Instance._PoolMgr.Pool_Coffin2.AddObj(this.gameObject);
        }

    }

}
