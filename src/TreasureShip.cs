using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using MEC;
using I2.Loc;

/// <summary> 보물을 싣고 오는 화물선 </summary>
public class TreasureShip : MonoBehaviour
{
    [SerializeField]
    private SkeletonAnimation m_SpineAni;
    [SerializeField]
    private Animator m_Animator;
    /// <summary> 상자배, 특별히 플레이어 한명을 위해서 보물을 가져옴</summary>
    private bool m_elite;


    /// <summary> 보물을 싣고 가져옴 </summary>
    public void TreasureShipActive(bool elite)
    {
        // Stored for later, because the box is dropped in a separate animation event.
        m_elite = elite;
        
        if (elite)
        {
            m_SpineAni.skeleton.SetSkin("elite");
        }
        else
        {
            m_SpineAni.skeleton.SetSkin("defalt");
        }

        // Animation events on this clip call StartKey, MakeBoxKey and EndKey in turn.
        m_Animator.Play("GoCItyAni");
    }
    /// <summary> 에니메이터 키 ( 도착 ) </summary>
    public void StartKey()
    {
        m_SpineAni.AnimationState.SetAnimation(0 , "seafaring(cago_on)",true);
    }
    /// <summary> 에니메이터 키 ( 보물상자 소환 ) </summary>
    public void MakeBoxKey()
    {
        Timing.RunCoroutine(MakeBoxC());

    }
    private IEnumerator<float> MakeBoxC()
    {
        m_SpineAni.AnimationState.SetAnimation(0, "cago_out" , false);

        // Waits for the unload animation before dropping the box. An elite ship gives box type 2,
        // a normal ship gives type 1.
        yield return Timing.WaitForSeconds(2.9f);

        if (!GameMgr.Instance._EventMgr.m_GameOver)
        {
            GameMgr.Instance._RewardUI.CheatRewardBox(m_elite ? 2 : 1);
        }

        yield return Timing.WaitForSeconds(0.5f);

        // Checked again after the wait, because the game can end while the ship is waiting.
        if (!GameMgr.Instance._EventMgr.m_GameOver)
        {
            m_Animator.Play("GoSeaAni");
            m_SpineAni.AnimationState.SetAnimation(0, "seafaring(cago_off)",true);
        }
    }
    /// <summary> 에니메이터 키 ( 퇴장 ) </summary>
    public void EndKey()
    {
        // Puts the ship back in the pool instead of destroying it, so the next ship reuses it.
        GameMgr.Instance._PoolMgr.Pool_TreasureShip.AddObj(gameObject);
    }

}
