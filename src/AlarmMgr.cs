/*
 * Runs the game's on-screen alerts: a stack of clickable line alerts taken from a fixed pool of
 * LineAlarm objects, short floating text alerts taken from a ring of Text slots, and a single shop
 * message. Each Make*Alarm call takes the next pooled LineAlarm through AlarmAdd and puts it at
 * the front of List_LineAlarm. The LineAlarm then fills itself in, and AlarmPosUpdate restacks
 * every listed entry. A LineAlarm removes itself from List_LineAlarm when it closes and calls back
 * into AlarmPosUpdate, so the two classes share that list. Timed effects run as MEC coroutines
 * whose handles are kept so GameOverSet can stop them.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;

public class AlarmMgr : MonoBehaviour {

    #region Alarm_Variable

    /// <summary>
    /// Source texts indexed by (int)AlarmATT, so their order must follow that enum; LineAlarm reads
    /// it to fill in each alert's description.
    /// </summary>
    [SerializeField] public Text[] Ref_ATT;
    /// <summary>
    /// Indexed by (int)Mid_Alarm in TxtAlarmSet.
    /// </summary>
    [SerializeField] private Text[] Ref_MidAlarm;
    /// <summary>
    /// Entry 0 is used by ShopGoldAlarm and entry 1 by ShopBuyNumAlarm.
    /// </summary>
    [SerializeField] private Text[] Ref_ShopAlarm;

    /// <summary>
    /// Fixed pool reused in round-robin order by AlarmAdd; its length caps how many distinct line
    /// alert objects exist.
    /// </summary>
    [SerializeField] private LineAlarm[] m_LineAlarm;
    /// <summary>
    /// Ring of text slots reused by TxtAlarmSet; the cached arrays below are sized and indexed to
    /// match it.
    /// </summary>
    [SerializeField] private Text[] Txt_Alarm;
    [SerializeField] private Text Txt_ShopAlarm;
    /// <summary>
    /// When true, TxtAlarmSet returns without showing anything.
    /// </summary>
    public bool m_TxtAlarmOff = false;
    /// <summary>
    /// Listed line alerts, newest at index 0; LineAlarm.AlarmKill removes entries from here.
    /// </summary>
    [HideInInspector] public List<LineAlarm> List_LineAlarm = new List<LineAlarm>();

    public MonsterInfoBox m_MonInfoBox;
    [HideInInspector] public bool m_TimeZeroCheck = false;
    /// <summary>
    /// Next pool slot for a line alert; callers post-increment it, and AlarmAdd wraps it back to 0
    /// once it reaches the pool length.
    /// </summary>
    private int m_ObjIndex = 0;

    /// <summary>
    /// Set for 10 seconds by AtkCoolTimeC so attack alerts do not repeat during that time.
    /// </summary>
    private bool m_AttackCool = false;
    /// <summary>
    /// One move per listed line alert; AlarmPosUpdate trims the list to six entries before filling
    /// these.
    /// </summary>
    private CoroutineHandle[] m_MoveCor = new CoroutineHandle[6];
    /// <summary>
    /// Holds only the most recently started of the delayed enemy check and the attack cooldown;
    /// GameOverSet stops that one.
    /// </summary>
    private CoroutineHandle m_corhandle = new CoroutineHandle();
    #endregion Alarm_Variable

    /// <summary>
    /// Next text slot to use; wraps to 0 after the last slot.
    /// </summary>
    private int m_TxtIndex = 0;
    /// <summary>
    /// Slot indices of text alerts still shown, newest first.
    /// </summary>
    private List<int> List_TxtAlarm = new List<int>();
    private Transform[] Tf_TxtAlarm;
    private GameObject[] Obj_TxtAlarm;
    private CoroutineHandle[] Cor_TA_Fade;
    private CoroutineHandle[] Cor_TA_Exit;
    private CoroutineHandle[] Cor_TA_Move;
    private CoroutineHandle Cor_ShopExit;
    private CoroutineHandle Cor_ShopFade;

    /// <summary>
    /// Registers with GameMgr and caches each text slot's transform, GameObject and coroutine
    /// handles in arrays parallel to Txt_Alarm, so later code indexes every array with the same
    /// slot number.
    /// </summary>
    private void Awake () {
        GameMgr.Instance._AlarmMgr = this;
        Tf_TxtAlarm = new Transform[Txt_Alarm.Length];
        Obj_TxtAlarm = new GameObject[Txt_Alarm.Length];
        Cor_TA_Fade = new CoroutineHandle[Txt_Alarm.Length];
        Cor_TA_Exit = new CoroutineHandle[Txt_Alarm.Length];
        Cor_TA_Move = new CoroutineHandle[Txt_Alarm.Length];
        for (int i = 0; i < Tf_TxtAlarm.Length; i++) {
            Tf_TxtAlarm[i] = Txt_Alarm[i].transform;
            Obj_TxtAlarm[i] = Txt_Alarm[i].gameObject;
            Cor_TA_Fade[i] = new CoroutineHandle ();
            Cor_TA_Exit[i] = new CoroutineHandle ();
            Cor_TA_Move[i] = new CoroutineHandle ();
        }
    }

    #region Txt_Alarm

    /// <summary>
    /// Shows a red text alert in the current slot at 20% of the screen height and pushes older ones
    /// upward. If that slot is still showing an earlier alert, the slot is dropped from
    /// List_TxtAlarm and its coroutines are stopped first, so a slot is never listed twice.
    /// </summary>
    public void TxtAlarmSet (Mid_Alarm index) {
        if (m_TxtAlarmOff) {
            return;
        }
        int i = (int) index;
        if (List_TxtAlarm.Contains (m_TxtIndex)) {
            List_TxtAlarm.Remove (m_TxtIndex);
            Timing.KillCoroutines (Cor_TA_Exit[m_TxtIndex]);
            Timing.KillCoroutines (Cor_TA_Fade[m_TxtIndex]);
            Timing.KillCoroutines (Cor_TA_Move[m_TxtIndex]);
        }
        List_TxtAlarm.Insert (0, m_TxtIndex);
        Txt_Alarm[m_TxtIndex].color = Collector.Color_Red;
        Obj_TxtAlarm[m_TxtIndex].SetActive (true);
        Tf_TxtAlarm[m_TxtIndex].localPosition = new Vector3 (0, Screen.height * 0.2f, 0);
        // The exit coroutine starts before the index advances, so it captures the slot just
        // filled.
        Cor_TA_Exit[m_TxtIndex] = Timing.RunCoroutine (TxtAlarmFadeOutC (m_TxtIndex));
        // Post-increment: the text goes into the current slot, then the index moves on and wraps
        // below.
        Txt_Alarm[m_TxtIndex++].text = Ref_MidAlarm[i].text;
        if (m_TxtIndex >= Txt_Alarm.Length) {
            m_TxtIndex = 0;
        }
        // Index 0 is the new alert; each older entry at position ix moves to ix*(Screen.height/20)
        // + 0.2*Screen.height, with integer division in the first term. At a height of 1080, ix 1
        // gives 54 + 216 = 270 and ix 2 gives 324.
        for (int ix = 1; ix < List_TxtAlarm.Count; ix++) {
            Timing.KillCoroutines (Cor_TA_Move[List_TxtAlarm[ix]]);
            Cor_TA_Move[List_TxtAlarm[ix]] = Func.Instance.cocos2d.MoveByLocal (new Vector2 (0f, ix * (Screen.height / 20) + (Screen.height * 0.2f)),
                0.3f, ref Obj_TxtAlarm[List_TxtAlarm[ix]]);
        }
    }

    /// <summary>
    /// Keeps the alert fully visible for 1 second, fades it over 2 seconds, then unlists and hides
    /// the slot. The fade handle is stored so that a later reuse of the slot can stop it.
    /// </summary>
    IEnumerator<float> TxtAlarmFadeOutC (int index) {
        yield return Timing.WaitForSeconds (1f);
        Cor_TA_Fade[index] = Func.Instance.cocos2d.FadeOut (2f, 0f, ref Txt_Alarm[index]);
        yield return Timing.WaitForSeconds (2f);
        List_TxtAlarm.Remove (index);
        Obj_TxtAlarm[index].SetActive (false);
    }

    #endregion Txt_Alarm

    #region Shop_Alarm

    /// <summary>
    /// Stopping both shop coroutines first restarts the timing when the message is already showing.
    /// </summary>
    public void ShopGoldAlarm () {
        Txt_ShopAlarm.text = Ref_ShopAlarm[0].text;
        Txt_ShopAlarm.gameObject.SetActive (true);
        Timing.KillCoroutines (Cor_ShopFade);
        Timing.KillCoroutines (Cor_ShopExit);
        Txt_ShopAlarm.color = Collector.Color_Red;
        Cor_ShopExit = Timing.RunCoroutine (ShopAlarmExitC ());
    }

    /// <summary>
    /// Same as ShopGoldAlarm, but with the second shop message.
    /// </summary>
    public void ShopBuyNumAlarm () {
        Txt_ShopAlarm.text = Ref_ShopAlarm[1].text;
        Txt_ShopAlarm.gameObject.SetActive (true);
        Timing.KillCoroutines (Cor_ShopFade);
        Timing.KillCoroutines (Cor_ShopExit);
        Txt_ShopAlarm.color = Collector.Color_Red;
        Cor_ShopExit = Timing.RunCoroutine (ShopAlarmExitC ());
    }

    /// <summary>
    /// Counts unscaled time, so changes to Time.timeScale do not stretch it. The message shows for
    /// 0.5 seconds and then starts a 1 second fade. After 1.1 more seconds the fade is stopped and
    /// the text is hidden.
    /// </summary>
    IEnumerator<float> ShopAlarmExitC () {
        float _time = 0f;
        while (_time < 0.5f) {
            _time += Time.unscaledDeltaTime;
            yield return 0f;
        }
        Cor_ShopFade = Func.Instance.cocos2d.FadeOutR (1f, 0f, ref Txt_ShopAlarm);
        _time = 0f;
        while (_time < 1.1f) {
            _time += Time.unscaledDeltaTime;
            yield return 0f;
        }
        Timing.KillCoroutines (Cor_ShopFade);
        Txt_ShopAlarm.gameObject.SetActive (false);
    }

    #endregion Shop_Alarm

    #region Alarm_Function

    /// <summary>
    /// Ignored while time is stopped, while paused, after game over or while
    /// _TutorialMgr.m_STutoActCheck is set; otherwise it acts on the newest line alert only.
    /// </summary>
    public void AlarmClick () {
        if (Time.timeScale == 0f || GameMgr.Instance._KeyMap.m_Pause ||
            GameMgr.Instance._EventMgr.m_GameOver ||
            GameMgr.Instance._TutorialMgr.m_STutoActCheck) {
            return;
        }
        if (List_LineAlarm.Count == 0) {
            return;
        } else {
            List_LineAlarm[0].AlarmClick ();
            return;
        }
    }

    /// <summary>
    /// Restacks the line alerts. A seventh entry, the oldest, is faded and removed from the list
    /// first, which keeps the count within the six handles of m_MoveCor. Each entry at position
    /// index gets a move toward (-900, 380 - 60*index), so index 2 targets y 260.
    /// </summary>
    public void AlarmPosUpdate () {
        if (List_LineAlarm.Count == 7) {
            List_LineAlarm[6].AlarmFadeOut ();
            List_LineAlarm[6].AlarmKill ();
        }
        int i = 0;
        for (int index = 0; index < m_MoveCor.Length; index++) {
            Timing.KillCoroutines (m_MoveCor[index]);
        }
        for (int index = 0; index < List_LineAlarm.Count; index++) {
            m_MoveCor[i++] = Func.Instance.cocos2d.MoveByLocal (new Vector2 (-900f, 380 - index * 60),
                0.3f, ref List_LineAlarm[index].m_Obj);
        }
    }

    /// <summary>
    /// Picks the next pool object and puts it at the front of the list. If that object is still
    /// listed from an earlier use, AlarmKill removes it and stops its coroutines, so it appears
    /// only once.
    /// </summary>
    private void AlarmAdd () {
        if (m_ObjIndex == m_LineAlarm.Length) {
            m_ObjIndex = 0;
        }
        if (List_LineAlarm.Contains (m_LineAlarm[m_ObjIndex])) {
            m_LineAlarm[m_ObjIndex].AlarmKill ();
        }
        List_LineAlarm.Insert (0, m_LineAlarm[m_ObjIndex]);
    }

    /// <summary>
    /// Waits 3 seconds, then adds an enemy alert only if MonsterInfoBox.NewEnemyCheck reports this
    /// enemy as newly seen.
    /// </summary>
    public void MakeEnemyAlarm (int index) {
        m_corhandle = Timing.RunCoroutine (MakeEnemyAlarmC (index));
    }

    private IEnumerator<float> MakeEnemyAlarmC (int index) {
        yield return Timing.WaitForSeconds (3f);
        if (m_MonInfoBox.NewEnemyCheck (index)) {
            Log_Controller.Log("AlarmMgr : 적 등장 알람");
            AlarmAdd ();
            m_LineAlarm[m_ObjIndex++].SetEnemyAlarm (index);
            AlarmPosUpdate ();
        }

    }

    public void MakeWaveAlarm (int _WaveNum) {
        Log_Controller.Log ("AlarmMgr : 웨이브 발생 알람");
        AlarmAdd ();
        // AlarmAdd must run before this post-increment so that it wraps the index and frees the
        // object this line then fills.
        m_LineAlarm[m_ObjIndex++].SetWaveAlarm (_WaveNum);
        AlarmPosUpdate ();
    }

    /// <summary>
    /// Adds an attack alert only for a position outside the camera's left or right limit, and then
    /// blocks further attack alerts for 10 seconds.
    /// </summary>
    public void MakeAttackAlarm (float _posX) {
        if (!m_AttackCool) {
            if (_posX > GameMgr.Instance._ScreenScroll.GetCameraRightLimit () ||
                _posX < GameMgr.Instance._ScreenScroll.GetCameraLeftLimit ()) {
                Log_Controller.Log ("AlarmMgr : 건물 공격 당함 알람");
                AlarmAdd ();
                m_LineAlarm[m_ObjIndex++].SetAttackAlarm (_posX);
                AlarmPosUpdate ();
                m_corhandle = Timing.RunCoroutine (AtkCoolTimeC ());
            }
        }
    }

    IEnumerator<float> AtkCoolTimeC () {
        m_AttackCool = true;
        yield return Timing.WaitForSeconds (10f);
        m_AttackCool = false;
    }

    public void MakeTreasureAlarm (float _posX, int level) {
        Log_Controller.Log ("AlarmMgr : 보상 등장 알람");
        AlarmAdd ();
        m_LineAlarm[m_ObjIndex++].SetTreasureAlarm (_posX, level);
        AlarmPosUpdate ();
    }

    public void MakeMerchantAlarm (float _posX) {
        Log_Controller.Log ("AlarmMgr : 상인 등장 알람");
        AlarmAdd ();
        m_LineAlarm[m_ObjIndex++].SetMerchantAlarm (_posX);
        AlarmPosUpdate ();
    }
    public void MakeBuildingAlarm (Building _building) {
        Log_Controller.Log ("AlarmMgr : 건물 사용 가능 알람");
        AlarmAdd ();
        m_LineAlarm[m_ObjIndex++].SetBuildingAlarm (_building);
        AlarmPosUpdate ();
    }

    /// <summary>
    /// Returns the object just filled; after the post-increment, m_ObjIndex - 1 points at it.
    /// </summary>
    public LineAlarm MakeNPC_Alarm () {
        Log_Controller.Log ("AlarmMgr : NPC 등장 알람");
        AlarmAdd ();
        m_LineAlarm[m_ObjIndex++].SetNPC_Alarm ();
        AlarmPosUpdate ();
        return m_LineAlarm[m_ObjIndex - 1];
    }

    /// <summary>
    /// Closes every alert of the given kind. When AlarmClose removes an entry, the following
    /// entries shift down one place, so i-- makes the loop check the same index again.
    /// </summary>
    public void AlarmDelete (AlarmATT state) {
        for (int i = 0; i < List_LineAlarm.Count; i++) {
            if (List_LineAlarm[i].m_State == state) {
                List_LineAlarm[i--].AlarmClose ();
            }
        }
    }

    /// <summary>
    /// Closes the first alert tied to the given building and stops there.
    /// </summary>
    public void AlarmDelete (Building _vs) {
        for (int i = 0; i < List_LineAlarm.Count; i++) {
            if (List_LineAlarm[i].m_Building != null) {
                if (List_LineAlarm[i].m_Building.Equals (_vs)) {
                    List_LineAlarm[i].AlarmClose ();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Hides every listed line alert and stops all coroutines this manager tracks; the line alerts
    /// stay in List_LineAlarm.
    /// </summary>
    public void GameOverSet () {
        for (int i = 0; i < List_LineAlarm.Count; i++) {
            List_LineAlarm[i].GameOverSet ();
        }
        for (int index = 0; index < Txt_Alarm.Length; index++) {
            Timing.KillCoroutines (Cor_TA_Exit[index]);
            Timing.KillCoroutines (Cor_TA_Fade[index]);
            Timing.KillCoroutines (Cor_TA_Move[index]);
        }
        for (int index = 0; index < m_MoveCor.Length; index++) {
            Timing.KillCoroutines (m_MoveCor[index]);
        }
        Timing.KillCoroutines (Cor_ShopFade);
        Timing.KillCoroutines (Cor_ShopExit);
        Timing.KillCoroutines (m_corhandle);
    }

    #endregion Alarm_Function
}
