/*
 * A debug cheat panel: buttons and input fields call into the managers reached through
 * GameMgr.Instance to stop waves, kill units, add score, level or reset the hero, and spawn cards,
 * advisors, events or building destruction. CheatBoxUIActive shows the panel and its four
 * sub-boxes, and each Exit method hides only its own box. Number fields are read only when
 * CheatBoxOKBtn runs, while CardIpFieldChanged and AdIpFieldChanged refresh a name preview on each
 * edit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class CheatBoxUI : MonoBehaviour {
    public bool CheatOff; //true = 꺼진상태.

    /// <summary>
    /// Each field takes a number as text, and CheatBoxOKBtn parses it with int.Parse, so text that
    /// is not a number throws there.
    /// </summary>
    public InputField IpField_CardNum;
    public InputField IpField_AdNum;
    public InputField IpField_BuildingNum;
    public Image Img_Toggle;
    public InputField IpField_EventNum;
    public InputField IpField_RandEventNum;
    public Text CardName;
    public Text AdName;
    
    /// <summary>
    /// Grows by 100 per ScoreGetBtn press and is never reset in this class.
    /// </summary>
    [HideInInspector]
    public int m_CheatScore;

    public GameObject Obj_WaveBox;
    public GameObject Obj_CheatBox;
    public GameObject Obj_SpBox;
    public GameObject Obj_TimeBox;

    [HideInInspector]
    public bool m_WaveRight = true; //현재 웨이브의 방향이 right인지 아닌지.

    public Text Txt_PlayTime;
    /// <summary>
    /// Shown through Log, where each call replaces the previous text rather than appending.
    /// </summary>
    [SerializeField]
    private Text Txt_Log;

    // -----------------------------------------------

    public void CheatBoxUIActive()
    {
        gameObject.SetActive(true);
        Obj_WaveBox.SetActive(true);
        Obj_CheatBox.SetActive(true);
        Obj_SpBox.SetActive(true);
        Obj_TimeBox.SetActive(true);
    }

    // -----------------------------------------------

    public void WaveBoxExit()
    {
        Obj_WaveBox.SetActive(false);
    }

    /// <summary>
    /// Logs the stop right after calling CheatWaveStop, whatever that call did.
    /// </summary>
    public void WaveStopBtn()
    {
        GameMgr.Instance._WaveMgr.CheatWaveStop();
        Log_Controller.Log("Cheat : 웨이브를 중단 시켰습니다.");
    }

    public void WaveDirChange()
    {
        m_WaveRight = !m_WaveRight;
    }

    /// <summary>
    /// Count is read once before the loop, and every pass targets whichever unit sits at index 0,
    /// so the number of SetHP calls equals the list size at the start.
    /// </summary>
    public void AllTeamKillBtn()
    {
        for (int i = 0, Count = GameMgr.Instance._PoolMgr.List_OurUnit.Count; i < Count; ++i)
        {
           GameMgr.Instance._PoolMgr.List_OurUnit[0].SetHP(-9999);
        }
        Log_Controller.Log("Cheat : 아군을 모두 죽였습니다.");
    }

    public void ScoreGetBtn()
    {
        m_CheatScore += 100;
        Log_Controller.Log("Cheat : 점수를 100점 획득했습니다.");
    }

    /// <summary>
    /// Adds 100 to m_SaveTime rather than setting it, so repeated presses add up.
    /// </summary>
    public void HeroReset()
    {
        GameMgr.Instance._HeroAbility.m_SaveTime += 100f;
        Log_Controller.Log("Cheat : 영능 리셋 획득했습니다.");
    }

    public void HeroLevelUp()
    {
        GameMgr.Instance._HeroAbility.HeroAbilityLevelUp();
        Log_Controller.Log("Cheat : 히어로 레벨 업 획득했습니다.");
    }

    /// <summary>
    /// Both lists are copied into a temporary list first, so the kill loops walk a snapshot even if
    /// SetHP changes the live list; units whose GameObject is inactive are skipped.
    /// </summary>
    public void AllEnemyKillBtn()
    {
        int BerseLen = GameMgr.Instance._WaveMgr.List_Enemy.Count;
        List<GameUnit> TempGUno = new List<GameUnit>();

        for (int i = 0; i < GameMgr.Instance._WaveMgr.List_Enemy.Count; i++)
        {
            TempGUno.Add(GameMgr.Instance._WaveMgr.List_Enemy[i]);
        }

        for (int i = 0; i < TempGUno.Count; i++)
        {
            if (TempGUno[i].gameObject.activeSelf)
            {
                TempGUno[i].SetHP(-9999);
            }
        }

        TempGUno = new List<GameUnit>();
        for (int i = 0; i < GameMgr.Instance._WaveMgr.List_Zombie.Count; i++)
        {
            TempGUno.Add(GameMgr.Instance._WaveMgr.List_Zombie[i]);
        }
        for (int i = 0; i < TempGUno.Count; i++)
        {
            if (TempGUno[i].gameObject.activeSelf)
            {
                TempGUno[i].SetHP(-9999);
            }
        }

        Log_Controller.Log("Cheat : 적군을 모두 죽였습니다.");
    }

    public void CheatBoxExit()
    {
        Obj_CheatBox.SetActive(false);
    }


    /// <summary>
    /// Fields are handled in a fixed order (advisor, card, building, event, random event); each one
    /// that is not empty is parsed, acted on and then cleared, so one press can fire several
    /// cheats.
    /// </summary>
    public void CheatBoxOKBtn()
    {
        if (IpField_AdNum.text != string.Empty) {//조언자
            GameMgr.Instance._AdvisorUI.GetAdvisor((Advisor)int.Parse(IpField_AdNum.text));
            IpField_AdNum.text = string.Empty;
        }
        if (IpField_CardNum.text != string.Empty) { //카드
            GameMgr.Instance._CurDeck.AddCard(int.Parse(IpField_CardNum.text));
            IpField_CardNum.text = string.Empty;
        }
        if (IpField_BuildingNum.text != string.Empty) {//벽
            // An index of 18 does not search buildings; it lowers the HP of the last entry in
            // List_Wall instead.
            int TempIdx = int.Parse(IpField_BuildingNum.text.ToString());
            if (TempIdx != 18) {
                for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Building.Count; i++)
                {
                    // Every building with a matching m_BuildIndex is destroyed, not just the first
                    // one.
                    if (GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildIndex == TempIdx)
                    {
                        GameMgr.Instance._BuildingMgr.List_Building[i].BuildingDestroy();

                        // This checks the toggle image's enabled flag, while ZombieToggle switches
                        // its GameObject's active state. When the flag is set, MakeZombie runs
                        // Effect_ValueD times at the building's position.
                        if (Img_Toggle.enabled)
                        {
                            for (int j = 0; j < GameMgr.Instance._BuildingMgr.List_Building[i].m_CardInfo.Effect_ValueD; j++)
                            {
                                GameMgr.Instance._WaveMgr.MakeZombie(GameMgr.Instance._BuildingMgr.List_Building[i].m_Tf.position);
                            }
                        }

                    }
                }
            }
            else { //특수조건
                GameMgr.Instance._BuildingMgr.List_Wall[GameMgr.Instance._BuildingMgr.List_Wall.Count - 1].SetHP(-1999);
            }
            IpField_BuildingNum.text = string.Empty;
        }
        if (IpField_EventNum.text != string.Empty)
        {//이벤트 발생.
            int TempIdx = int.Parse(IpField_EventNum.text.ToString());
            GameMgr.Instance._FixEvent.EventCall(TempIdx);
            IpField_EventNum.text = string.Empty;
        }
        if (IpField_RandEventNum.text != string.Empty) {//랜덤이벤트 발생.
            int TempIdx = int.Parse(IpField_RandEventNum.text.ToString());
            GameMgr.Instance._RandEvent.EventCall(TempIdx);
            IpField_RandEventNum.text = string.Empty;
        }
      
    }

    public void ZombieToggle()
    {
        Img_Toggle.gameObject.SetActive(!Img_Toggle.gameObject.activeSelf);
    }

    public void CardIpFieldChanged()
    {
        int Temp = 0;
        if (!int.TryParse(IpField_CardNum.text, out Temp))
        {
            CardName.text = "-";
            return;
        }

        // Only indices from 1 to Count - 1 show a name. With 10 cards in List_CardDB, 1 to 9 show
        // names, while 0 and 10 show "-".
        if (int.Parse(IpField_CardNum.text) > 0 && int.Parse(IpField_CardNum.text) <= GameMgr.Instance._DeckMgr.List_CardDB.Count - 1)
        {
            CardName.text = GameMgr.Instance._DeckMgr.List_CardDB[int.Parse(IpField_CardNum.text)].Name.ToString();
        }
        else {
            CardName.text = "-";
        }
    }

    public void AdIpFieldChanged()
    {
        int Temp = 0;
        if (!int.TryParse(IpField_AdNum.text, out Temp))
        {
            AdName.text = "-";
            return;
        }

        // Accepts 0 up to and including Arr_Advisor.Length. For example, with a length of 5,
        // values 0 to 5 are looked up in the first sheet of m_AdvisorDB.
        if (int.Parse(IpField_AdNum.text) >= 0 && int.Parse(IpField_AdNum.text) <= GameMgr.Instance._AdvisorUI.Arr_Advisor.Length)
        {
            AdName.text = GameMgr.Instance._AdvisorUI.m_AdvisorDB.sheets[0].list[int.Parse(IpField_AdNum.text)].Name.ToString();
        }
        else
        {
            AdName.text = "-";
        }
    }

    public void Log(string str)
    {
        Txt_Log.text = str;
    }
}
