/*
 * Runs the floating panel above one wall. The panel shows an HP gauge with text, a count label for
 * each unit kind among friendly units standing near the wall, and left/right arrows for sending
 * those units to a neighbouring wall. UpdateList is the hub: it rebuilds List_WallUnit from the
 * pool's friendly units near the wall and bumps per-kind counters. UpdateUnitNum zeroes those
 * counters first, turns them into positioned labels, and then DirCheck decides which arrows show.
 * HP calls clamp the value and redraw the gauge, and HP_OffCheck hides parts after 1.5 s through
 * MEC coroutines. The other methods pass enemy targets to the gathered units, move them between
 * walls, track overlapping soul-time windows and split incoming damage among them.
 */
using MEC;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WallUI : MonoBehaviour {
    public GameObject Obj_UI, Obj_RightDir, Obj_LeftDir;

    /// <summary>
    /// Hidden in Awake and bound to the wall in SetWallUI.
    /// </summary>
    public RepairUI m_RepairUI;

    [SerializeField] private Image Img_Gauge, Img_GaugeFrame;
    [SerializeField] private Text Txt_Gauge;

    /// <summary>
    /// Needs at least sixteen entries, in the kind order UpdateList uses, because the counters are
    /// sized from this array and indexed 0 to 15.
    /// </summary>
    [SerializeField] private Text[] Txt_UnitNum;
    /// <summary>
    /// Same index as Txt_UnitNum; layout and hiding of count labels go through these transforms.
    /// </summary>
    private Transform[] Tf_UnitText;

    [HideInInspector] private Transform Tf;

    [HideInInspector] public Wall m_Wall;

    /// <summary>
    /// Floats, so m_HP / m_MaxHP in the fill formula divides without integer truncation: 75 / 100
    /// gives 0.75.
    /// </summary>
    [HideInInspector] public float m_HP, m_MaxHP;

    /// <summary>
    /// Holds one entry per running soul-time window; m_SoulActive stays true while any remain.
    /// </summary>
    [HideInInspector] public List<bool> List_SoulTime = new List<bool>();
    [HideInInspector] public bool m_SoulActive;

    /// <summary>
    /// Rebuilt from scratch by each UpdateList and never holds units in Death state.
    /// CloseEnemyAlarm and SoulSetHP read it as last built, without refreshing it.
    /// </summary>
    [HideInInspector] public List<GameUnit> List_WallUnit = new List<GameUnit>();

    private Transform Tf_GaugeBar;
    /// <summary>
    /// _corHP drives the delayed hide of the gauge frame and _corhandle drives the delayed hide of
    /// Obj_UI.
    /// </summary>
    private CoroutineHandle _corhandle, _corHP;
    /// <summary>
    /// Scale applied to every fill amount; HP_InitHP sets it to 1, so full HP fills the image
    /// completely.
    /// </summary>
    private float m_MaxGauge;

    /// <summary>
    /// Transforms of labels whose count is nonzero, in kind order. Its size selects the layout in
    /// UpdateUnitNum, and when it is empty DirCheck hides both arrows.
    /// </summary>
    private List<Transform> list_Unit = new List<Transform>();

    /// <summary>
    /// Per-kind counters incremented by UpdateList. Only UpdateUnitNum zeroes them, so other
    /// UpdateList callers make them add up until the next UpdateUnitNum.
    /// </summary>
    private int[] m_UnitNum;

    /***********************************************************************
    *                               Init
    ***********************************************************************/
    private void Awake() {
        // Label transforms are cached once, and the counter array is sized to match the label
        // array.
        Tf_UnitText = new Transform[Txt_UnitNum.Length];

        for(int i = 0; i < Tf_UnitText.Length; ++i) {
            Tf_UnitText[i] = Txt_UnitNum[i].transform;
        }

        m_UnitNum = new int[Txt_UnitNum.Length];

        Tf = transform;
        Tf_GaugeBar = Img_Gauge.transform;
        m_RepairUI.gameObject.SetActive(false);
    }

    public void SetWallUI(Vector3 pos, Wall _wall) {
        m_RepairUI.Init(_wall);

        Obj_UI.gameObject.SetActive(false);

        // Tf is still null if this runs before Awake has cached it, so the transform is fetched
        // here to let the position be set.
        if(Tf == null) {
            Tf = transform;
        }

        m_Wall = _wall;

        // y is always raised by 2.17, and x moves left by 0.35 for walls at positive x and by 0.4
        // otherwise. A wall at (5, 0) puts the panel at (4.65, 2.17, 0).
        if(pos.x > 0) {
            Tf.position = new Vector3(pos.x - 0.35f, pos.y + 2.17f, 0);
        } else {
            Tf.position = new Vector3(pos.x - 0.4f, pos.y + 2.17f, 0);
        }

        // Asks the building manager to rerun its wall-arrow check now that this wall has a
        // position.
        GameMgr.Instance._BuildingMgr.WallUI_DirCheck();
    }

    public void DirCheck() {
        // Arrows can appear only while list_Unit holds a label, that is, while the last
        // UpdateUnitNum found units near this wall.
        if(list_Unit.Count != 0) {
            bool L_check, R_check;

            L_check = R_check = false;
            // L_check turns true if any wall lies at a greater x and R_check if any lies at a
            // smaller x; each stops being tested once set.
            for(int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; ++i) {
                if(L_check == false) {
                    if(m_Wall.m_Tf.position.x < GameMgr.Instance._BuildingMgr.List_Wall[i].m_Tf.position.x) {
                        L_check = true;
                    }
                }
                if(R_check == false) {
                    if(m_Wall.m_Tf.position.x > GameMgr.Instance._BuildingMgr.List_Wall[i].m_Tf.position.x) {
                        R_check = true;
                    }
                }
            }
            // The left arrow follows R_check and the right arrow follows L_check. With walls at x
            // -5, 0 and 5, the middle wall shows both arrows and the wall at 5 shows only the left
            // one.
            Obj_LeftDir.SetActive(R_check);
            Obj_RightDir.SetActive(L_check);
        } else {
            Obj_LeftDir.SetActive(false);
            Obj_RightDir.SetActive(false);
        }
    }

    /***********************************************************************
    *                               HP Set
    ***********************************************************************/
    public void HP_InitHP(int value) {
        // Sets both values and the text but not fillAmount, so the gauge keeps its old fill until
        // the next HP or gauge call.
        m_HP = m_MaxHP = value;
        Txt_Gauge.text = m_MaxHP + " / " + m_MaxHP;
        m_MaxGauge = 1;
    }

    public void HP_MaxUpdate(int plus) {
        // Raises max and current HP by the same amount, so damage already taken is kept. With
        // m_MaxGauge 1, 80/100 plus 20 becomes 100/120 and a fill of 0.833.
        m_MaxHP += plus;
        m_HP += plus;
        Txt_Gauge.text = m_HP + " / " + m_MaxHP;
        Img_Gauge.fillAmount = m_MaxGauge * (m_HP / m_MaxHP);
    }

    public bool SetHP(int value) {
        // Adds the signed change and clamps the result to [0, m_MaxHP]. 30 with -50 becomes 0, and
        // 90 with +20 on a max of 100 becomes 100.
        m_HP += value;
        if(m_HP > m_MaxHP) {
            m_HP = m_MaxHP;
        } else if(m_HP < 0) {
            m_HP = 0;
        }
        Txt_Gauge.text = m_HP + " / " + m_MaxHP;
        Img_Gauge.fillAmount = m_MaxGauge * (m_HP / m_MaxHP);

        // Reports whether the wall still has HP after the change.
        if(m_HP > 0) {
            return true;
        }
        return false;
    }

    public bool SetHP(float value) {
        m_HP += value;
        if(m_HP > m_MaxHP) {
            m_HP = m_MaxHP;
        } else if(m_HP < 0) {
            m_HP = 0;
        }
        // Current HP is truncated to int for the text only (29.7 shows as 29); the fill uses the
        // exact float.
        Txt_Gauge.text = (int)m_HP + " / " + m_MaxHP;
        Img_Gauge.fillAmount = m_MaxGauge * (m_HP / m_MaxHP);

        if(m_HP > 0) {
            return true;
        }
        return false;
    }

    public void HP_InitGauge() {
        Img_Gauge.fillAmount = 0;
        Transform FrameTF = Img_GaugeFrame.transform;
        // Resets only the z of local position to 0 and the z of local scale to 1, keeping x and y.
        FrameTF.localPosition = new Vector3(FrameTF.localPosition.x, FrameTF.localPosition.y, 0);
       FrameTF.localScale = new Vector3(FrameTF.localScale.x, FrameTF.localScale.y, 1);
    }

    public void HP_GaugeUpdate(float per, float time) {
        // The fill is set straight to per, so the caller supplies a fraction from 0 to 1.
        Img_Gauge.fillAmount = per;
    }

    public void HP_OnCheck() {
        if(Img_GaugeFrame.gameObject.activeSelf != true) {
            Img_GaugeFrame.gameObject.SetActive(true);
        }
    }

    public void HP_OffCheck() {
        // During play, the frame and the panel are each hidden 1.5 s later. Any earlier timer is
        // killed first, so repeated calls push the hide back. After game over, both timers are
        // cancelled and the parts are hidden at once, so no pending hide fires later.
        if(GameMgr.Instance._EventMgr.m_GameOver == false) {
            Timing.KillCoroutines(_corHP);
            _corHP = Timing.RunCoroutine(HP_ActiveCheckC());
            Timing.KillCoroutines(_corhandle);
            _corhandle = Timing.RunCoroutine(ObjUI_OffC());
        } else {
            Timing.KillCoroutines(_corHP);
            Timing.KillCoroutines(_corhandle);
            Img_GaugeFrame.gameObject.SetActive(false);
            Obj_UI.gameObject.SetActive(false);
        }
    }

    private IEnumerator<float> HP_ActiveCheckC() {
        yield return Timing.WaitForSeconds(1.5f);

        Img_GaugeFrame.gameObject.SetActive(false);
    }

    /***********************************************************************
    *                               Unit Btn
    ***********************************************************************/
    public void OnCheck() {
        // Counts and layout are rebuilt before the panel is shown.
        UpdateUnitNum();
        Obj_UI.gameObject.SetActive(true);       
    }

    private IEnumerator<float> ObjUI_OffC() {
        yield return Timing.WaitForSeconds(1.5f);
        
        Obj_UI.gameObject.SetActive(false);
    }

    public void RightBtn() {
        // Each unit without the Order buff is sent to the wall after this one in List_Wall; units
        // carrying Order stay put.
        int idx = GameMgr.Instance._BuildingMgr.GetIndexFromWallList(m_Wall);
        UpdateList();
        for(int i = 0; i < List_WallUnit.Count; i++) {
            if(List_WallUnit[i].m_Buff.BufCheck(BuffIdx.Order) == false) {
                List_WallUnit[i].FightMove(GameMgr.Instance._BuildingMgr.List_Wall[idx + 1], false);
            }
        }
    }

    public void LeftBtn() {
        int idx = GameMgr.Instance._BuildingMgr.GetIndexFromWallList(m_Wall);
        UpdateList();
        // The 0 < idx guard makes the loop do nothing when this wall is first in List_Wall.
        for(int i = 0; i < List_WallUnit.Count && 0 < idx; i++) {
            if(List_WallUnit[i].m_Buff.BufCheck(BuffIdx.Order) == false) {
                List_WallUnit[i].FightMove(GameMgr.Instance._BuildingMgr.List_Wall[idx - 1], false);
            }
        }
    }

    public void UnitSetBack() {
        Img_GaugeFrame.gameObject.SetActive(false);
        // DirCheck reads list_Unit as the last UpdateUnitNum left it, and the arrow states it sets
        // gate the moves below.
        DirCheck();

        
        // Only walls beyond 10 on either side pull units in: toward index idx-1 for positive x and
        // idx+1 for negative x. Walls from -10 to 10 send nobody. A wall at x 12 at index 3 with
        // the left arrow on sends its units to List_Wall[2].
        if(m_Wall.m_Tf.position.x > 0) {
            if(m_Wall.m_Tf.position.x > 10 && GameMgr.Instance._WallMgr.LastWallCheck(true) == false && Obj_LeftDir.activeSelf == true) {
                int idx = GameMgr.Instance._BuildingMgr.GetIndexFromWallList(m_Wall);
                UpdateList();
                for(int i = 0; i < List_WallUnit.Count && 0 < idx; i++) {
                    // No Order-buff check here, unlike RightBtn and LeftBtn: every unit in
                    // List_WallUnit moves, with true as the second argument.
                    List_WallUnit[i].FightMove(GameMgr.Instance._BuildingMgr.List_Wall[idx - 1], true);
                }
            }
        } else if(m_Wall.m_Tf.position.x < -10) {
            if(GameMgr.Instance._WallMgr.LastWallCheck(false) == false && Obj_RightDir.activeSelf == true) {
                int idx = GameMgr.Instance._BuildingMgr.GetIndexFromWallList(m_Wall);
                UpdateList();
                for(int i = 0; i < List_WallUnit.Count; ++i) {
                    List_WallUnit[i].FightMove(GameMgr.Instance._BuildingMgr.List_Wall[idx + 1], true);
                }
            }
        }
        // Both arrows end hidden whether or not units were moved.
        Obj_LeftDir.SetActive(false);
        Obj_RightDir.SetActive(false);
    }

    public void UpdateUnitNum() {
        // Counters must be zeroed before UpdateList, because it only increments them.
        for(int i = 0; i < m_UnitNum.Length; ++i) {
            m_UnitNum[i] = 0;
        }

        UpdateList();
        
        list_Unit.Clear();
        // Labels with a nonzero count are collected in kind order and shown with their number;
        // labels with a zero count are hidden.
        for(int i = 0; i < Tf_UnitText.Length; ++i) {
            if(!m_UnitNum[i].Equals(0)) {
                list_Unit.Add(Tf_UnitText[i]);

                Txt_UnitNum[i].text = m_UnitNum[i].ToString();
                if(Txt_UnitNum[i].gameObject.activeSelf.Equals(false)) {
                    Txt_UnitNum[i].gameObject.SetActive(true);
                }
            } else {
                Tf_UnitText[i].gameObject.SetActive(false);
            }
        }

        // Runs after list_Unit is rebuilt, so the arrows match the new counts.
        DirCheck();

        // Labels sit in rows of three at x 25, 75 and 125, with rows rising from y -18 in steps of
        // 30. A row of one is centred at 75 and a row of two sits at 47 and 113. Five labels give
        // three on y -18 and two at 47 and 113 on y 12. More than 15 labels leaves positions
        // unchanged, and none does nothing.
        if(list_Unit.Count.Equals(1)) {
            list_Unit[0].localPosition = new Vector3(75, -18, 0);
        } else if(list_Unit.Count.Equals(2)) {
            list_Unit[0].localPosition = new Vector3(47, -18, 0);
            list_Unit[1].localPosition = new Vector3(113, -18, 0);
        } else if(list_Unit.Count.Equals(3)) {
            list_Unit[0].localPosition = new Vector3(25, -18, 0);
            list_Unit[1].localPosition = new Vector3(75, -18, 0);
            list_Unit[2].localPosition = new Vector3(125, -18, 0);
        } else if(list_Unit.Count.Equals(4)) {
            list_Unit[0].localPosition = new Vector3(25, -18, 0);
            list_Unit[1].localPosition = new Vector3(75, -18, 0);
            list_Unit[2].localPosition = new Vector3(125, -18, 0);
            list_Unit[3].localPosition = new Vector3(75, 12, 0);
        } else if(list_Unit.Count.Equals(5)) {
            list_Unit[0].localPosition = new Vector3(25, -18, 0);
            list_Unit[1].localPosition = new Vector3(75, -18, 0);
            list_Unit[2].localPosition = new Vector3(125, -18, 0);
            list_Unit[3].localPosition = new Vector3(47, 12, 0);
            list_Unit[4].localPosition = new Vector3(113, 12, 0);
        } else if(list_Unit.Count.Equals(6)) {
            list_Unit[0].localPosition = new Vector3(25, -18, 0);
            list_Unit[1].localPosition = new Vector3(75, -18, 0);
            list_Unit[2].localPosition = new Vector3(125, -18, 0);
            list_Unit[3].localPosition = new Vector3(25, 12, 0);
            list_Unit[4].localPosition = new Vector3(75, 12, 0);
            list_Unit[5].localPosition = new Vector3(125, 12, 0);
        } else if(list_Unit.Count.Equals(7)) {
            list_Unit[0].localPosition = new Vector3(25, -18, 0);
            list_Unit[1].localPosition = new Vector3(75, -18, 0);
            list_Unit[2].localPosition = new Vector3(125, -18, 0);
            list_Unit[3].localPosition = new Vector3(25, 12, 0);
            list_Unit[4].localPosition = new Vector3(75, 12, 0);
            list_Unit[5].localPosition = new Vector3(125, 12, 0);
            list_Unit[6].localPosition = new Vector3(25, 42, 0);
        } else if(list_Unit.Count.Equals(8)) {
            list_Unit[0].localPosition = new Vector3(25, -18, 0);
            list_Unit[1].localPosition = new Vector3(75, -18, 0);
            list_Unit[2].localPosition = new Vector3(125, -18, 0);
            list_Unit[3].localPosition = new Vector3(25, 12, 0);
            list_Unit[4].localPosition = new Vector3(75, 12, 0);
            list_Unit[5].localPosition = new Vector3(125, 12, 0);
            list_Unit[6].localPosition = new Vector3(25, 42, 0);
            list_Unit[7].localPosition = new Vector3(75, 42, 0);
        } else if(list_Unit.Count.Equals(9)) {
            list_Unit[0].localPosition = new Vector3(25, -18, 0);
            list_Unit[1].localPosition = new Vector3(75, -18, 0);
            list_Unit[2].localPosition = new Vector3(125, -18, 0);
            list_Unit[3].localPosition = new Vector3(25, 12, 0);
            list_Unit[4].localPosition = new Vector3(75, 12, 0);
            list_Unit[5].localPosition = new Vector3(125, 12, 0);
            list_Unit[6].localPosition = new Vector3(25, 42, 0);
            list_Unit[7].localPosition = new Vector3(75, 42, 0);
            list_Unit[8].localPosition = new Vector3(125, 42, 0);
        } else if(list_Unit.Count.Equals(10)) {
            list_Unit[0].localPosition = new Vector3(25, -18, 0);
            list_Unit[1].localPosition = new Vector3(75, -18, 0);
            list_Unit[2].localPosition = new Vector3(125, -18, 0);
            list_Unit[3].localPosition = new Vector3(25, 12, 0);
            list_Unit[4].localPosition = new Vector3(75, 12, 0);
            list_Unit[5].localPosition = new Vector3(125, 12, 0);
            list_Unit[6].localPosition = new Vector3(25, 42, 0);
            list_Unit[7].localPosition = new Vector3(75, 42, 0);
            list_Unit[8].localPosition = new Vector3(125, 42, 0);
            list_Unit[9].localPosition = new Vector3(75, 72, 0);
        } else if(list_Unit.Count.Equals(11)) {
            list_Unit[0].localPosition = new Vector3(25, -18, 0);
            list_Unit[1].localPosition = new Vector3(75, -18, 0);
            list_Unit[2].localPosition = new Vector3(125, -18, 0);
            list_Unit[3].localPosition = new Vector3(25, 12, 0);
            list_Unit[4].localPosition = new Vector3(75, 12, 0);
            list_Unit[5].localPosition = new Vector3(125, 12, 0);
            list_Unit[6].localPosition = new Vector3(25, 42, 0);
            list_Unit[7].localPosition = new Vector3(75, 42, 0);
            list_Unit[8].localPosition = new Vector3(125, 42, 0);
            list_Unit[9].localPosition = new Vector3(47, 72, 0);
            list_Unit[10].localPosition = new Vector3(113, 72, 0);
        } else if(list_Unit.Count.Equals(12)) {
            list_Unit[0].localPosition = new Vector3(25, -18, 0);
            list_Unit[1].localPosition = new Vector3(75, -18, 0);
            list_Unit[2].localPosition = new Vector3(125, -18, 0);
            list_Unit[3].localPosition = new Vector3(25, 12, 0);
            list_Unit[4].localPosition = new Vector3(75, 12, 0);
            list_Unit[5].localPosition = new Vector3(125, 12, 0);
            list_Unit[6].localPosition = new Vector3(25, 42, 0);
            list_Unit[7].localPosition = new Vector3(75, 42, 0);
            list_Unit[8].localPosition = new Vector3(125, 42, 0);
            list_Unit[9].localPosition = new Vector3(25, 72, 0);
            list_Unit[10].localPosition = new Vector3(75, 72, 0);
            list_Unit[11].localPosition = new Vector3(125, 72, 0);
        }else if(list_Unit.Count.Equals(13)) {
            list_Unit[0].localPosition = new Vector3(25, -18, 0);
            list_Unit[1].localPosition = new Vector3(75, -18, 0);
            list_Unit[2].localPosition = new Vector3(125, -18, 0);
            list_Unit[3].localPosition = new Vector3(25, 12, 0);
            list_Unit[4].localPosition = new Vector3(75, 12, 0);
            list_Unit[5].localPosition = new Vector3(125, 12, 0);
            list_Unit[6].localPosition = new Vector3(25, 42, 0);
            list_Unit[7].localPosition = new Vector3(75, 42, 0);
            list_Unit[8].localPosition = new Vector3(125, 42, 0);
            list_Unit[9].localPosition = new Vector3(25, 72, 0);
            list_Unit[10].localPosition = new Vector3(75, 72, 0);
            list_Unit[11].localPosition = new Vector3(125, 72, 0);
            list_Unit[12].localPosition = new Vector3(75, 72, 0);
        } else if(list_Unit.Count.Equals(14)) {
            list_Unit[0].localPosition = new Vector3(25, -18, 0);
            list_Unit[1].localPosition = new Vector3(75, -18, 0);
            list_Unit[2].localPosition = new Vector3(125, -18, 0);
            list_Unit[3].localPosition = new Vector3(25, 12, 0);
            list_Unit[4].localPosition = new Vector3(75, 12, 0);
            list_Unit[5].localPosition = new Vector3(125, 12, 0);
            list_Unit[6].localPosition = new Vector3(25, 42, 0);
            list_Unit[7].localPosition = new Vector3(75, 42, 0);
            list_Unit[8].localPosition = new Vector3(125, 42, 0);
            list_Unit[9].localPosition = new Vector3(25, 72, 0);
            list_Unit[10].localPosition = new Vector3(75, 72, 0);
            list_Unit[11].localPosition = new Vector3(125, 72, 0);
            list_Unit[12].localPosition = new Vector3(47, 72, 0);
            list_Unit[13].localPosition = new Vector3(113, 72, 0);
        } else if(list_Unit.Count.Equals(15)) {
            list_Unit[0].localPosition = new Vector3(25, -18, 0);
            list_Unit[1].localPosition = new Vector3(75, -18, 0);
            list_Unit[2].localPosition = new Vector3(125, -18, 0);
            list_Unit[3].localPosition = new Vector3(25, 12, 0);
            list_Unit[4].localPosition = new Vector3(75, 12, 0);
            list_Unit[5].localPosition = new Vector3(125, 12, 0);
            list_Unit[6].localPosition = new Vector3(25, 42, 0);
            list_Unit[7].localPosition = new Vector3(75, 42, 0);
            list_Unit[8].localPosition = new Vector3(125, 42, 0);
            list_Unit[9].localPosition = new Vector3(25, 72, 0);
            list_Unit[10].localPosition = new Vector3(75, 72, 0);
            list_Unit[11].localPosition = new Vector3(125, 72, 0);
            list_Unit[12].localPosition = new Vector3(25, 72, 0);
            list_Unit[13].localPosition = new Vector3(75, 72, 0);
            list_Unit[14].localPosition = new Vector3(125, 72, 0);
        }
    }

    /***********************************************************************
    *                               Card Use
    ***********************************************************************/
    public void CardCheck(bool value) {
        // true opens the panel and frame with fresh counts but with both arrows hidden; false
        // hides the frame, the panel and every count label.
        if(value == true) {
            UpdateUnitNum();
            Obj_LeftDir.SetActive(false);
            Obj_RightDir.SetActive(false);
            Obj_UI.SetActive(true);

            Img_GaugeFrame.gameObject.SetActive(true);

            
        } else {

            Img_GaugeFrame.gameObject.SetActive(false);
            Obj_UI.SetActive(false);
            
            // The bound comes from Tf_UnitText, which has the same length as Txt_UnitNum.
            for(int i = 0; i < Tf_UnitText.Length; ++i) {
                Txt_UnitNum[i].gameObject.SetActive(false);
            }
        }
    }

    public void UI_Active(bool act) {
        // Hides the frame, the panel and every count label.
        Img_GaugeFrame.gameObject.SetActive(false);
        Obj_UI.SetActive(false);
        
        for(int i = 0; i < Tf_UnitText.Length; ++i) {
            Txt_UnitNum[i].gameObject.SetActive(false);
        }
    }

    public void AddUpdate(GameUnit _unit) {
        // Points the unit at this wall; the refresh that follows picks units up by distance, not
        // by m_Wall.
        _unit.m_Wall = m_Wall;
        UpdateList();
    }

    public void UpdateList() {
        // Membership is rebuilt from the pool each call and depends only on distance and kind.
        List_WallUnit.Clear();
        for(int i = 0; i < GameMgr.Instance._PoolMgr.List_OurUnit.Count; i++) {
            // Gathers units whose DistanceX to this wall is under 3.5. Each listed kind maps to a
            // fixed counter index from 0 to 15, and kinds not listed are neither counted nor
            // added.
            if(Func.Instance.DistanceX(GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Tf.position, m_Wall.m_Tf.position) < 3.5f) {
                if(GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Index.Equals(UnitKind.Watch)) {
                    // Counting happens before the Death filter below, so units in Death state near
                    // the wall still add to these counters.
                    m_UnitNum[0]++;
                    List_WallUnit.Add(GameMgr.Instance._PoolMgr.List_OurUnit[i]);
                } else if(GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Index.Equals(UnitKind.Sword)) {
                    m_UnitNum[1]++;
                    List_WallUnit.Add(GameMgr.Instance._PoolMgr.List_OurUnit[i]);
                } else if(GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Index.Equals(UnitKind.Armor)) {
                    m_UnitNum[2]++;
                    List_WallUnit.Add(GameMgr.Instance._PoolMgr.List_OurUnit[i]);
                } else if(GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Index.Equals(UnitKind.Flag)) {
                    m_UnitNum[3]++;
                    List_WallUnit.Add(GameMgr.Instance._PoolMgr.List_OurUnit[i]);
                } else if(GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Index.Equals(UnitKind.Gun)) {
                    m_UnitNum[4]++;
                    List_WallUnit.Add(GameMgr.Instance._PoolMgr.List_OurUnit[i]);
                } else if(GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Index.Equals(UnitKind.Axe)) {
                    m_UnitNum[5]++;
                    List_WallUnit.Add(GameMgr.Instance._PoolMgr.List_OurUnit[i]);
                } else if(GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Index.Equals(UnitKind.Medic)) {
                    m_UnitNum[6]++;
                    List_WallUnit.Add(GameMgr.Instance._PoolMgr.List_OurUnit[i]);
                } else if(GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Index.Equals(UnitKind.Militia)) {
                    m_UnitNum[7]++;
                    List_WallUnit.Add(GameMgr.Instance._PoolMgr.List_OurUnit[i]);
                } else if(GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Index.Equals(UnitKind.Pikerat)) {
                    m_UnitNum[8]++;
                    List_WallUnit.Add(GameMgr.Instance._PoolMgr.List_OurUnit[i]);
                } else if(GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Index.Equals(UnitKind.Knight)) {
                    m_UnitNum[9]++;
                    List_WallUnit.Add(GameMgr.Instance._PoolMgr.List_OurUnit[i]);
                } else if(GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Index.Equals(UnitKind.BowM)) {
                    m_UnitNum[10]++;
                    List_WallUnit.Add(GameMgr.Instance._PoolMgr.List_OurUnit[i]);
                } else if(GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Index.Equals(UnitKind.Shield)) {
                    m_UnitNum[11]++;
                    List_WallUnit.Add(GameMgr.Instance._PoolMgr.List_OurUnit[i]);
                } else if(GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Index.Equals(UnitKind.Duck)) {
                    m_UnitNum[12]++;
                    List_WallUnit.Add(GameMgr.Instance._PoolMgr.List_OurUnit[i]);
                } else if(GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Index.Equals(UnitKind.CrossBowM)) {
                    m_UnitNum[13]++;
                    List_WallUnit.Add(GameMgr.Instance._PoolMgr.List_OurUnit[i]);
                } else if(GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Index.Equals(UnitKind.PugreeM)) {
                    m_UnitNum[14]++;
                    List_WallUnit.Add(GameMgr.Instance._PoolMgr.List_OurUnit[i]);
                } else if(GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Index.Equals(UnitKind.StoneM)) {
                    m_UnitNum[15]++;
                    List_WallUnit.Add(GameMgr.Instance._PoolMgr.List_OurUnit[i]);
                }
            }
        }

        // RemoveAt(i--) steps back one slot, so the element shifted into slot i is tested next.
        for(int i = 0; i < List_WallUnit.Count; i++) {
            if(List_WallUnit[i].m_State.Equals(UnitState.Death)) {
                List_WallUnit.RemoveAt(i--);
            }
        }
    }

    public void EnemyAlarm(GameUnit _unit) {
        UpdateList();
        for(int i = 0; i < List_WallUnit.Count; i++) {
            // Medics are skipped. Every other unit gets the enemy added to its range list once,
            // and only units that are Idle or FreeMove are redirected with MoveSet.
            if(List_WallUnit[i].m_Index != UnitKind.Medic) {
                if(List_WallUnit[i].m_AttackRange.List_RangeUnit.Contains(_unit) == false) {
                    List_WallUnit[i].m_AttackRange.List_RangeUnit.Add(_unit);
                }

                if(List_WallUnit[i].m_State.Equals(UnitState.Idle) || List_WallUnit[i].m_State.Equals(UnitState.FreeMove)) {
                    List_WallUnit[i].MoveSet(_unit);
                }
            }
        }
    }

    public void CloseEnemyAlarm(GameUnit _unit, GameUnit _me) {
        // Uses List_WallUnit as the last UpdateList left it.
        for(int i = 0; i < List_WallUnit.Count; i++) {
            if(List_WallUnit[i] != _me) {
                // Eleven kinds respond; Watch, Flag, Gun, Medic and BowM are left out, as is the
                // unit passed as _me.
                if(List_WallUnit[i].m_Index == UnitKind.Sword || List_WallUnit[i].m_Index == UnitKind.Axe ||
                    List_WallUnit[i].m_Index == UnitKind.Armor || List_WallUnit[i].m_Index == UnitKind.Militia ||
                    List_WallUnit[i].m_Index == UnitKind.Pikerat || List_WallUnit[i].m_Index == UnitKind.Knight ||
                    List_WallUnit[i].m_Index == UnitKind.Shield || List_WallUnit[i].m_Index == UnitKind.Duck ||
                    List_WallUnit[i].m_Index == UnitKind.CrossBowM || List_WallUnit[i].m_Index == UnitKind.PugreeM ||
                    List_WallUnit[i].m_Index == UnitKind.StoneM) {
                    // Only Idle units react, and m_Enemy is set only when it is empty, so an
                    // existing target is kept.
                    if(List_WallUnit[i].m_State == UnitState.Idle) {
                        if(List_WallUnit[i].m_AttackRange.List_RangeUnit.Contains(_unit) == false) {
                            List_WallUnit[i].m_AttackRange.List_RangeUnit.Add(_unit);
                        }
                        List_WallUnit[i].MoveSet(_unit);
                        if(List_WallUnit[i].m_Enemy == null) {
                            List_WallUnit[i].m_Enemy = _unit;
                        }
                    }
                }
            }
        }
    }

    public void SoulTimeActive(float time) {
        // Refreshes List_WallUnit so the effect reaches the units now near the wall.
        UpdateUnitNum();
        for(int i = 0; i < List_WallUnit.Count; i++) {
            List_WallUnit[i].m_HealEffect.SoulChainEffectActive(time);
        }

        m_SoulActive = true;
        // Each activation adds one entry, and its coroutine removes one when its time is up.
        List_SoulTime.Add(true);
        Timing.RunCoroutine(SoulTimeActiveC(time));
    }

    private IEnumerator<float> SoulTimeActiveC(float time) {
        float t = 0;
        // Adds up frame time until it reaches time, yielding once per frame.
        while(time > t) {
            t += Timing.DeltaTime;
            yield return 0;
        }
        // Removes one entry whichever activation started it, and m_SoulActive clears only when
        // none remain. With 5 s windows started at t=0 and t=2, soul time is still on at t=5 and
        // turns off at t=7.
        List_SoulTime.RemoveAt(0);
        if(List_SoulTime.Count == 0) {
            m_SoulActive = false;
        }
    }

    public void SoulSetHP(int dmg, GameUnit _target) {
        // Splits dmg evenly over List_WallUnit and sends whatever they cannot absorb to _target.
        // List_WallUnit must be non-empty, because dmg is divided by its count first.
        int t = dmg;
        int _num = 0;

        // Each unit's share is at least 1, so dmg 2 over 3 units gives 1 each.
        int _dmg = dmg / List_WallUnit.Count;
        if(_dmg == 0) {
            _dmg = 1;
        }
        // The remainder is set aside for _target and is zero when the share is 1, which makes t
        // equal dmg. For dmg 10 over 3 units: share 3, remainder 1, t 9.
        int _remainDmg = _dmg == 1 ? 0 : dmg % List_WallUnit.Count;
        int _count = 0;

        t -= _remainDmg;
        int _n = 0;
        // _n counts the damage handed out, and _count < 4 caps the loop at four passes over the
        // list.
        for(_n = 0; _n < t && List_WallUnit.Count != 0 && _count < 4;) {
            // A unit that would drop to 0 or below is skipped without damage. The -_dmg here
            // cancels the +_dmg below, so _n does not advance.
            if(List_WallUnit[_num].m_HP - _dmg > 0) {
                List_WallUnit[_num++].SetHP(-_dmg);
            } else {
                _num++;
                _n -= _dmg;
            }

            if(List_WallUnit.Count <= _num) {
                _num = 0;
                _count++;
            }
            _n += _dmg;
        }
        // Leftover is the undistributed part plus the remainder. dmg 10 over three units with 20
        // HP: each takes 3, _n reaches 9 and the target takes 1. Over two units with 4 HP: both
        // are skipped on all four passes, so the target takes all 10.
        if(t - _n + _remainDmg != 0) {
            _target.SetHP(-(t - _n + _remainDmg));
        }
    }
}
