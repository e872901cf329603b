/*
 * Brings a merchant in either on foot beyond the outermost wall on a random side (MerchantActive,
 * m_Index 0) or by boat along a fixed route (MerchantBoatActive, m_Index 1). Both paths link the
 * merchant UI, call SellCardSetting and set the market buy limit to 8, then start BuyActive with
 * the arrival time so trading opens as the merchant arrives. BuyActive shows the icon and an alarm
 * for 20 seconds plus any HotelMaster bonus while it updates an off-screen indicator, and
 * LeaveMerchantC then plays the exit that matches m_Index and deactivates the object. MerchantRun
 * cuts the stay short, and GameOverSet stops the stored sequences.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;
using Spine.Unity;

public class Merchant : MonoBehaviour
{
    [SerializeField]
    public int Cycle;           // 외부
    [SerializeField]
    public GameObject m_MerchantIcon;
    [SerializeField]
    public MerchantListUI m_MerchantUI;     // 외부
    [SerializeField]
    public MerchantListUI m_MarketUI;
    [SerializeField]
    public GameObject Obj_TutoEffect;
    [SerializeField]
    public SkeletonAnimation m_SpineAni;
    [SerializeField]
    public Transform Tf_Light;

    /// <summary>
    /// _corhandle holds the current step (boat legs, BuyActive, then the leave sequence); _corMove
    /// holds the arrival coroutine and the last boat leg.
    /// </summary>
    CoroutineHandle _corhandle;
    CoroutineHandle _corMove;
    Transform Tf;
    GameObject obj;
    int m_Index;
    /// <summary>
    /// Keeps the game-over subscription to one per object, though MerchantActive runs on every
    /// visit.
    /// </summary>
    bool m_OverCheck;

    public void MerchantActive()
    {
        if (obj == null) obj = gameObject;
        if (Tf == null) Tf = transform;
        m_Index = 0;
        if (!m_OverCheck)
        {
            m_OverCheck = true;
            GameMgr.Instance._EventMgr.m_GameOverEvent += () =>
            { GameOverSet(); };
        }

        _corMove = Timing.RunCoroutine(MerchantActvieC());
    }

    public void MerchantBoatActive()
    {
        if (obj == null) obj = gameObject;
        if (Tf == null) Tf = transform;
        m_Index = 1;
        _corMove = Timing.RunCoroutine(MerchantBoatActvieC());
    }

    IEnumerator<float> MerchantActvieC()
    {
        Obj_TutoEffect.SetActive(false);
        m_MerchantUI.m_Merchant = this;
        m_MerchantUI.SellCardSetting();
        m_MarketUI.m_BuyLimit = 8;
        // The side is a coin flip; the loop then keeps the wall with the largest x for the right
        // side or the smallest x for the left.
        bool right = (Random.Range(0, 2) == 0) ? true : false;
        Vector3 pos = new Vector3();
        for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; i++)
        {
            if (i == 0)
                pos = GameMgr.Instance._BuildingMgr.List_Wall[i].transform.position;
            else
            {
                if (right ? pos.x < GameMgr.Instance._BuildingMgr.List_Wall[i].transform.position.x
                : pos.x > GameMgr.Instance._BuildingMgr.List_Wall[i].transform.position.x)
                    pos = GameMgr.Instance._BuildingMgr.List_Wall[i].transform.position;
            }
        }
        // If that wall is not on the chosen side of x = 0, or List_Wall is empty and pos stays
        // zero, the base x falls back to 8.8 or -8.8.
        if (right)
        {
            if (pos.x <= 0f)
                pos.x = 8.8f;
        }
        else
        {
            if(pos.x >= 0f)
                pos.x = -8.8f;
        }
        // The merchant starts 3.5 units past the wall limit added to the base x, so from base 8.8
        // on the right it is at 12.3 plus m_RightLimit, y -1.66, z -1.
        Tf.position = new Vector3(pos.x + (right ? GameMgr.Instance._WallMgr.m_RightLimit + 3.5f : GameMgr.Instance._WallMgr.m_LeftLimit - 3.5f), -1.66f, -1f);

        this.gameObject.SetActive(true);

        m_SpineAni.skeleton.FlipX = (right) ?  true :  false;
        m_SpineAni.AnimationState.SetAnimation(0, "run", true);
        // Walk time is half a second per unit from x = 0 toward target x 2 or -2, and BuyActive
        // waits out the same time in parallel.
        float time = Func.Instance.Abs(transform.position.x) * 0.5f;
        Func.Instance.cocos2d.MoveBy(new Vector2((right) ? 2f : -2f, Tf.position.y), time, ref obj);
        _corhandle = Timing.RunCoroutine(BuyActive(time));
        yield return Timing.WaitForSeconds(time);

        GameMgr.Instance._TutorialMgr.STutoActiveCheck(1, Obj_TutoEffect);
        m_SpineAni.AnimationState.SetAnimation(0, "idle", true);
    }

    IEnumerator<float> MerchantBoatActvieC()
    {
        Obj_TutoEffect.SetActive(false);
        m_MerchantUI.m_Merchant = this;
        m_MerchantUI.SellCardSetting();
        m_MarketUI.m_BuyLimit = 8;
        this.gameObject.SetActive(true);
        m_SpineAni.AnimationState.SetAnimation(0, "seafaring", true);
        // The boat starts at (-13, -7.5); the legs target (-11, -3.5) over 2.5 s, (-2, -3.5) over
        // 5 s and (-1.3, -3.0) over 1.5 s, and each is polled until done before the next starts.
        Tf.position = new Vector3(-13f, -0.4f - 7.1f, -2f);
        _corhandle = Func.Instance.cocos2d.MoveBy(new Vector3(-11f, -0.4f - 3.1f, -2f), 2.5f, 0, ref obj);
        while (Timing.IsRunning(_corhandle))
            yield return 0f;
        _corhandle = Func.Instance.cocos2d.MoveBy(new Vector3(-2f, -0.4f - 3.1f, -2f), 5f, 0, ref obj);
        while (Timing.IsRunning(_corhandle))
            yield return 0f;
        _corhandle = Func.Instance.cocos2d.MoveBy(new Vector3(-1.3f, -0.4f - 2.6f, -2f), 1.5f, 0, ref obj);
        while (Timing.IsRunning(_corhandle))
            yield return 0f;

        // If the boat ends at x -1.3 this is 0.65 s; sale_start then gets 6.7 s before the looping
        // sale clip.
        float time = Func.Instance.Abs(transform.position.x) * 0.5f;
        _corhandle = Timing.RunCoroutine(BuyActive(time));
        yield return Timing.WaitForSeconds(time);
        GameMgr.Instance._TutorialMgr.STutoActiveCheck(1, Obj_TutoEffect);
        m_SpineAni.AnimationState.SetAnimation(0, "sale_start", false);
        yield return Timing.WaitForSeconds(6.7f);
        m_SpineAni.AnimationState.SetAnimation(0, "sale", true);
     }

    IEnumerator<float> BuyActive(float time)
    {
        yield return Timing.WaitForSeconds(time);
        GameMgr.Instance._AlarmMgr.MakeMerchantAlarm(Tf.position.x);
      
   
        GameMgr.Instance._SfxMgr.PlaySfx(63);

        if (m_Index == 0)
            m_MerchantIcon.transform.position = new Vector3(transform.position.x, m_MerchantIcon.transform.position.y, -2f);
        else
            m_MerchantIcon.transform.position = new Vector3(-2.3f, -0.9f, -2f);

        m_MerchantIcon.SetActive(true);
        // A HotelMaster advisor adds its GetValueA to the 20 s stay, so a value of 10 makes it 30
        // s.
        float wait_time = 20f;

        if(GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.HotelMaster))
        {
            wait_time += GameMgr.Instance._AdvisorUI.GetValueA(Advisor.HotelMaster);
        }

        float var_time = 0f;

        while (var_time < wait_time)
        {
            yield return 0f;
            var_time += Timing.DeltaTime;
            if (GameMgr.Instance._ScreenScroll.InCameraCheck(Tf.position.x) == TreasureAultCase.Left)
            {
                GameMgr.Instance._RewardUI.m_TreasureAlarm_Left.AlarmUpdate(var_time / wait_time, 3, Tf.position.x);
            }

            else if (GameMgr.Instance._ScreenScroll.InCameraCheck(Tf.position.x) == TreasureAultCase.Right)
            {
                GameMgr.Instance._RewardUI.m_TreasureAlarm_Right.AlarmUpdate(var_time / wait_time, 3, Tf.position.x);
            }
            else
            {
                if (GameMgr.Instance._RewardUI.m_TreasureAlarm_Left.gameObject.activeSelf)
                {
                    GameMgr.Instance._RewardUI.m_TreasureAlarm_Left.gameObject.SetActive(false);
                }
                if (GameMgr.Instance._RewardUI.m_TreasureAlarm_Right.gameObject.activeSelf)
                {
                    GameMgr.Instance._RewardUI.m_TreasureAlarm_Right.gameObject.SetActive(false);
                }
            } // ui표시 check
        }
        LeaveMerchant();
    }

    public void LeaveMerchant()
    {
        _corhandle = Timing.RunCoroutine(LeaveMerchantC());
    }

    IEnumerator<float> LeaveMerchantC()
    {
        GameMgr.Instance._AlarmMgr.AlarmDelete(AlarmATT.Merchant);
       

        GameMgr.Instance._SfxMgr.PlaySfx(65);

        // On foot the target x is 8 when the merchant is at or left of x = 0 and -8 otherwise,
        // with a 3 s fade inside the 4 s move; icon, buttons and an open merchant box are closed
        // at once.
        if (m_Index == 0)
        {
            m_SpineAni.AnimationState.SetAnimation(0, "run", true);
            bool flip = (transform.position.x > 0f) ? false : true;

            Func.Instance.cocos2d.MoveBy(new Vector3((flip) ? 8f : -8f, transform.position.y, -2f), 4f, ref obj);
            Func.Instance.cocos2d.FadeOut(3f, 0f, ref m_SpineAni);

            m_MerchantIcon.SetActive(false);
            m_MerchantUI.BtnInteractSet(false);
            if (m_MerchantUI.Obj_MerchantBox.activeSelf)
                m_MerchantUI.BoxExitBtn();
            yield return Timing.WaitForSeconds(4f);
            // Restoring white after deactivating undoes the alpha 0 left by the fade, so the next
            // visit starts visible.
            this.gameObject.SetActive(false);
            m_SpineAni.skeleton.SetColor(Color.white);
        }
        else
        {
            m_MerchantIcon.SetActive(false);
            m_MerchantUI.BtnInteractSet(false);
            if (m_MerchantUI.Obj_MerchantBox.activeSelf)
                m_MerchantUI.BoxExitBtn();
            m_SpineAni.AnimationState.SetAnimation(0, "sale_end", false);
            yield return Timing.WaitForSeconds(6.7f);
            _corMove = Func.Instance.cocos2d.MoveBy(new Vector3(2f, -7f, -2f), 3.5f, 0, ref obj);
            while (Timing.IsRunning(_corMove))
                yield return 0f;
        
            this.gameObject.SetActive(false);
            m_SpineAni.skeleton.SetColor(Color.white);
        }
    }

    /// <summary>
    /// Only acts while active; killing _corhandle stops the countdown, a boat leg or an earlier
    /// exit before the leave sequence starts again.
    /// </summary>
    public void MerchantRun()
    {
        if (this.gameObject.activeSelf)
        {
            Timing.KillCoroutines(_corhandle);
            _corhandle = Timing.RunCoroutine(LeaveMerchantC());
        }
    }

    public void GameOverSet()
    {
        Timing.KillCoroutines(_corhandle);
        Timing.KillCoroutines(_corMove);
    }

    private void OnDestroy()
    {
        Timing.KillCoroutines(_corhandle);
    }
}
