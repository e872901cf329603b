/*
 * Acts as the game-state hub registered on GameMgr: it holds the start, fixed, win, record, loss
 * and cheat components, counts play time and triggers game over. Start runs the start event.
 * GameOver invokes m_GameOverEvent and then GO_Event's loss sequence, which sets m_GameOver.
 * Update adds unscaled frame time to m_Time until m_GameOver is set. While the cheat box is not
 * switched off, it also handles the debug keys and refreshes the play-time text.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MEC;
using UnityEngine.Events;

/// <summary>
/// 승패조건 관리
/// </summary>
public class EventMgr : MonoBehaviour
{
    [SerializeField] public GO_Event m_GOevent;
    [SerializeField] public CheatBoxUI m_CheatBox;
    [SerializeField] public StartEvent m_StartEvent;
    [SerializeField] public EventFrame m_FixEvent;
    [SerializeField] public WinEvent m_WinEvent;
    [SerializeField] public WinRecord m_WinRecord;
    
    [SerializeField] public bool m_Cheat;
    [HideInInspector] public bool m_GameOver;
    [HideInInspector] public int m_EnemyKillNum;
    [HideInInspector] public int m_AddCardNum;
    [HideInInspector] public int m_BuildNum;
    [HideInInspector] public float m_Time;
    [HideInInspector] public bool m_ClearCheck;
    public GameOverEvent m_GameOverEvent;
    //Time;
    int m_Hour;
    int m_Minute;
    int m_Second;
    private void Awake()
    {
        m_GameOver = false;    
        // Registration happens in Awake, which Unity runs before any Start, so GameMgr already
        // holds this manager and the fixed-event frame when Start methods run.
        GameMgr.Instance._EventMgr = this;
        GameMgr.Instance._FixEvent = m_FixEvent;
        Application.targetFrameRate = 60;
    }
    private void Start()
    {
        StartEventActive();
    }

    void StartEventActive()
    {
        m_StartEvent.StartEvent_Start();
    }

    IEnumerator<float> TestC()
    {
        yield return Timing.WaitForSeconds(15f);
        m_FixEvent.EventCall(e_FixEvent.FixedUnlock);
    }
    /// <summary>
    /// 게임오버
    /// </summary>
    public void GameOver()
    {
        m_GameOverEvent.Invoke();
        m_GOevent.GameOverSet1();
    }

    /// <summary>
    /// 앱 일시정지, 게임 업데이트가 있을 시 게임 종료
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        // Runs on both pausing and resuming because pause is not read. The option frame opens only
        // when m_UdpateCheck is set, and m_ClickCheck is cleared only when List_ScreenLock is
        // empty.
        if (GameMgr.Instance._KeyMap.m_UdpateCheck == true)
        {
            GameMgr.Instance._ExitUI.OptionFrameOn();
            if (GameMgr.Instance._ScreenScroll.List_ScreenLock.Count == 0)
            {
                GameMgr.Instance._ScreenScroll.m_ClickCheck = false;
            }
        }
    }
    private void Update()
    {
        if(m_GameOver == false)
        {
            // Unscaled time keeps counting while the time scale is 0 or changed, and the count
            // stops for good once m_GameOver is true.
            m_Time += Time.unscaledDeltaTime;
        }
        if(m_CheatBox.CheatOff == false)
        {
            //for test
            if (m_Cheat)
            {
                if (Input.GetKeyUp(KeyCode.Keypad1))
                {
                    GameMgr.Instance._GoldUI.SetGoldValue(100, GoldType.Except);
                }
                if (Input.GetKeyUp(KeyCode.Keypad2))
                {
                    m_CheatBox.CheatBoxUIActive();
                }
                if(Input.GetKeyUp(KeyCode.Keypad6))
                {
                    // Keypad6 logs the deck and screen-lock lists, clears them, and resets the
                    // shown card id to 0.
                    GameMgr.Instance._CurDeck.PrintAllCorList();
                    GameMgr.Instance._ScreenScroll.PrintAllListLock();

                    GameMgr.Instance._CurDeck.DeleteAllCorList();
                    GameMgr.Instance._ScreenScroll.DeleteAllList();

                    Log_Controller.Log("Delete CardID : " + GameMgr.Instance.SelectOfShowCardID);
                    GameMgr.Instance.SelectOfShowCardID = 0;
                }
            }
            SetPlayTime();
        }
    }

    //Time
    void SetPlayTime()
    {
        if (m_CheatBox.Obj_TimeBox.gameObject.activeSelf == true)
        {
            float t = m_Time;

            // With m_Time 3725.4: h = 1, t = 125.4, m = 2, t = 5.4, s = 5, giving the text 1:2:5
            // with no zero padding.
            int h = (int)(t / 3600);
            t -= h * 3600;

            int m = (int)(t / 60);
            t -= m * 60;

            int s = (int)t;

            // Comparing with the stored fields means the text is rewritten only when a value
            // changes, about once per second instead of every frame.
            if (h != m_Hour || m != m_Minute || s != m_Second)
            {
                m_Hour = h;
                m_Minute = m;
                m_Second = s;
                m_CheatBox.Txt_PlayTime.text = h + ":" + m + ":" + s;


            }
        }
    }

    //플레이어가 유닛 구매시 작동하는 함수
    public void Ach23_Check(UnitIndex _index)
    {
        if(_index == UnitIndex.Citizen)
        {
        }
    }
}
