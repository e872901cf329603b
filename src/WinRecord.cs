/*
 * Plays the closing victory cutscene. After a 3 second delay it tells every pooled citizen it has
 * won and shows this object. Paired sword, axe, armor and gun units then run in from mirrored
 * offsets while the scout runs in more slowly. After that the city hall door opens, the NPC fades
 * in, some units play celebration animations, and finally the door closes. The timing is driven by
 * MEC waits that match the move durations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using MEC;

public class WinRecord : MonoBehaviour
{
    /// <summary>
    /// Each array must hold at least two skeletons, because the cutscene addresses elements 0 and 1
    /// directly.
    /// </summary>
    [SerializeField] SkeletonAnimation[] m_Sword;
    [SerializeField] SkeletonAnimation[] m_Axe;
    [SerializeField] SkeletonAnimation[] m_Armor;
    [SerializeField] SkeletonAnimation[] m_Gun;

    [SerializeField] SkeletonAnimation m_NPC;
    [SerializeField] SkeletonAnimation m_Scout;

    /// <summary>
    /// GameObject copies of the skeletons, needed because MoveBy and FadeIn take ref arguments, and
    /// a property such as .gameObject cannot be passed by ref.
    /// </summary>
    GameObject[] Obj_Sword;
    GameObject[] Obj_Axe;
    GameObject[] Obj_Armor;
    GameObject[] Obj_Gun;
    GameObject Obj_NPC;
    GameObject Obj_Scout;

    public void WinMovieStart()
    {
        Timing.RunCoroutine(WinMovieStartC());        
    }

    IEnumerator<float> WinMovieStartC()
    {
        yield return Timing.WaitForSeconds(3f);

        for (int i = 0; i < GameMgr.Instance._PoolMgr.List_Citizen.Count; i++)
        {
            GameMgr.Instance._PoolMgr.List_Citizen[i].CitizenWin();
        }

        gameObject.SetActive(true);

        Obj_Sword = new GameObject[m_Sword.Length];
        Obj_Axe = new GameObject[m_Axe.Length];
        Obj_Armor = new GameObject[m_Armor.Length];
        Obj_Gun = new GameObject[m_Gun.Length];
        Obj_NPC = m_NPC.gameObject;
        Obj_Scout = m_Scout.gameObject;

        // The NPC starts fully transparent so the FadeIn later can reveal it.
        m_NPC.skeleton.SetColor(Collector.Color_Transparent);

        for (int i = 0; i < m_Sword.Length; i++)
        {
            Obj_Sword[i] = m_Sword[i].gameObject;
        }
        for (int i = 0; i < m_Axe.Length; i++)
        {
            Obj_Axe[i] = m_Axe[i].gameObject;
        }
        for (int i = 0; i < m_Armor.Length; i++)
        {
            Obj_Armor[i] = m_Armor[i].gameObject;
        }
        for (int i = 0; i < m_Gun.Length; i++)
        {
            Obj_Gun[i] = m_Gun[i].gameObject;
        }

        m_Sword[0].AnimationState.SetAnimation(0, "run", true);
        m_Sword[1].AnimationState.SetAnimation(0, "run", true);
        m_Axe[0].AnimationState.SetAnimation(0, "run", true);
        m_Axe[1].AnimationState.SetAnimation(0, "run", true);
        m_Armor[0].AnimationState.SetAnimation(0, "run", true);
        m_Armor[1].AnimationState.SetAnimation(0, "run", true);
        m_Gun[0].AnimationState.SetAnimation(0, "run", true);
        m_Gun[1].AnimationState.SetAnimation(0, "run", true);
        m_Scout.AnimationState.SetAnimation(0, "run", true);

        // Each pair moves by mirrored X offsets (e.g. -2 and 2) with a shared Y, over 2.5 seconds.
        Func.Instance.cocos2d.MoveBy(new Vector2(-2, -1.45f), 2.5f, ref Obj_Sword[0]);
        Func.Instance.cocos2d.MoveBy(new Vector2(2, -1.45f), 2.5f, ref Obj_Sword[1]);
        Func.Instance.cocos2d.MoveBy(new Vector2(-2.5f, -1.41f), 2.5f, ref Obj_Axe[0]);
        Func.Instance.cocos2d.MoveBy(new Vector2(2.5f, -1.41f), 2.5f, ref Obj_Axe[1]);
        Func.Instance.cocos2d.MoveBy(new Vector2(-3, -1.7f), 2.5f, ref Obj_Armor[0]);
        Func.Instance.cocos2d.MoveBy(new Vector2(3, -1.7f), 2.5f, ref Obj_Armor[1]);
        Func.Instance.cocos2d.MoveBy(new Vector2(-3.5f, -1.48f), 2.5f, ref Obj_Gun[0]);
        Func.Instance.cocos2d.MoveBy(new Vector2(3.5f, -1.48f), 2.5f, ref Obj_Gun[1]);
        // The scout moves over 4 seconds, so it is still running after the 2.5 second wait and
        // stops at the later idle switch, 2.5 + 1.5 = 4 seconds in.
        Func.Instance.cocos2d.MoveBy(new Vector2(-0.75f, -1.48f), 4f, ref Obj_Scout);
        yield return Timing.WaitForSeconds(2.5f);

        m_Sword[0].AnimationState.SetAnimation(0, "idle", true);
        m_Sword[1].AnimationState.SetAnimation(0, "idle", true);
        m_Axe[0].AnimationState.SetAnimation(0, "idle", true);
        m_Axe[1].AnimationState.SetAnimation(0, "idle", true);
        m_Armor[0].AnimationState.SetAnimation(0, "idle", true);
        m_Armor[1].AnimationState.SetAnimation(0, "idle", true);
        m_Gun[0].AnimationState.SetAnimation(0, "idle", true);
        m_Gun[1].AnimationState.SetAnimation(0, "idle", true);

        GameMgr.Instance._BuildingMgr.m_CityHall.m_Animator.Play("CityHallDoorOpen");

        yield return Timing.WaitForSeconds(1.5f);

        m_Scout.AnimationState.SetAnimation(0, "idle", true);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref m_NPC);
        m_NPC.AnimationState.SetAnimation(0, "idle", true);

        // Only one unit of each pair changes animation; the other stays idle.
        m_Sword[0].AnimationState.SetAnimation(0, "attack", true);
        m_Axe[1].AnimationState.SetAnimation(0, "Shouting", true);
        m_Armor[0].AnimationState.SetAnimation(0, "attack", true);
        m_Gun[1].AnimationState.SetAnimation(0, "attack_reload", true);

        yield return Timing.WaitForSeconds(1.5f);

        // The door closes 1.5 seconds after the NPC fade-in starts, with nothing after it in the
        // sequence.
        GameMgr.Instance._BuildingMgr.m_CityHall.m_Animator.Play("CityHallDoorClose");
    }
}
