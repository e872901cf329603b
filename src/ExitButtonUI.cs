/*
 * Opens and closes the in-game option panel and pauses the game around it. OptionFrameOn runs only
 * when the game is not over, the tutorial is off, UI interaction is allowed and the tutorial fade
 * is hidden. Unless the key-map pause is already active, it resets shown cards, clears unit
 * outlines, freezes time, hides buildable tiles and pauses music. OptionFrameOff undoes this, and
 * only this class's own saved time scale is restored, so On must precede Off. The give-up and exit
 * buttons hand off to OptionUI.
 */
using UnityEngine;
public class ExitButtonUI : MonoBehaviour
{
    [SerializeField]
    public OptionUI m_OptionUI;

    private MEC.CoroutineHandle _corhandle;
    bool m_TimeCheck;
    float m_TimeScale;
    bool m_ActiveCheck;

    private void Awake()
    {
        // Registers on the GameMgr singleton so other code can reach this panel, and re-enables UI
        // interaction on load.
        GameMgr.Instance._ExitUI = this;
        GameMgr.Instance.UI_Interaction = true;
    }
    public void OptionFrameOn()
    {
        if (GameMgr.Instance._EventMgr.m_GameOver)
        {
            return;
        }
        if (GameMgr.Instance._TutorialMgr.m_TutorialOff && GameMgr.Instance.UI_Interaction && !GameMgr.Instance._TutorialMgr.Img_Fade.gameObject.activeSelf)
        {
            // The panel-active guard keeps a second call from adding 81 twice or pausing twice.
            if (!m_OptionUI.gameObject.activeSelf)
            {               
                // Matched by the Remove(81) at the end of OptionFrameOff.
                GameMgr.Instance._CurDeck.List_CorCheck.Add(81);

                GameMgr.Instance._SfxMgr.PlaySfx(10);

                // When the key-map pause already holds, only the scroll lock and panel activation
                // below run.
                if (!GameMgr.Instance._KeyMap.m_Pause)
                {
                    for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
                    {
                        GameMgr.Instance._CurDeck.ShowCardList[i].StateReset();
                    }

                    for (int i = 0; i < GameMgr.Instance._PoolMgr.List_OurUnit.Count; i++)
                    {
                        GameMgr.Instance._PoolMgr.List_OurUnit[i].OutLineSet(false);
                    }

                    // The scale is saved only if time is running; at 2x, m_TimeScale becomes 2 and
                    // Off restores 2, while at 0 nothing is saved and Off leaves time alone.
                    if (Time.timeScale != 0)
                    {
                        m_TimeCheck = true;
                        m_TimeScale = Time.timeScale;
                        Func.Instance.SetTimeScale(0f);
                    }

                    GameMgr.Instance._GroundTileMgr.ActiveBuildableTile(false, 0);

                    GameMgr.Instance._BgmMgr.PauseCurBgm();

                    if (GameMgr.Instance._EnvMgr.m_Rain.m_RainCheck)
                    {
                        GameMgr.Instance._BgmMgr.PauseSound(2);
                    }
                }

                GameMgr.Instance._ScreenScroll.ScreenScrollLock(200);
                m_OptionUI.gameObject.SetActive(true);
            }
        }
        else
        {
            Log_Controller.Log("m_TutorialOff : " + GameMgr.Instance._TutorialMgr.m_TutorialOff + " / UI_Interaction : " + GameMgr.Instance.UI_Interaction + " / FadeImg : " + GameMgr.Instance._TutorialMgr.Img_Fade.gameObject.activeSelf);
        }
    }
    public void OptionFrameOff()
    {
        // An open setup sub-panel means this call closes only that layer (key map first) and
        // returns with the pause intact; a later call closes the option panel.
        if (m_OptionUI.m_SetUpUI.gameObject.activeSelf)
        {
            if (m_OptionUI.m_SetUpUI.m_OthersUI.Obj_KeyMap.activeSelf)
            {
                m_OptionUI.m_SetUpUI.m_OthersUI.KeyMapCloseBtn();
            }
            else
            {
                m_OptionUI.m_SetUpUI.ExitBtn();
            }           
            return;
        }

        if (!GameMgr.Instance._KeyMap.m_Pause)
        {           
            if (m_TimeCheck)
            {
                // Cleared so a later Off cannot reapply a stale scale.
                m_TimeCheck = false;
                Func.Instance.SetTimeScale(m_TimeScale);
            }
         
            GameMgr.Instance._CurDeck.SetCardPosNow(true);           

            GameMgr.Instance._BgmMgr.ResumeCurBgm();

            if (GameMgr.Instance._EnvMgr.m_Rain.m_RainCheck)
            {
                GameMgr.Instance._BgmMgr.PlaySoundLoop(2);
            }
        }

        GameMgr.Instance._ScreenScroll.ScreenUnlock(200);

        m_OptionUI.OptionOff_Btn();

        GameMgr.Instance._CurDeck.List_CorCheck.Remove(81);
    }
    public void GameOverBtn()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(10);
        // The result is marked as give-up before OptionUI handles the button.
        SaveData.Instance.m_GameResult = GameResult.GiveUp;
        m_OptionUI.GiveUpBtn();
    }
    public void GameExitBtn()
    {
        m_OptionUI.GameExitBtn();
    }
}
