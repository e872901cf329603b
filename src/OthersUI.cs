/*
 * Runs the other settings panel: language, HP numbers, card key numbers and the key map window.
 * Start reads the labels and flags from SaveData. Each display toggle flips its flag and mark,
 * then OthersApply stores both flags, refreshes the deck's key numbers and the pool's HP display,
 * and saves. The language buttons store an index, flash SetUpUI's alarm text and, when a title
 * manager exists, refresh the hero description.
 */
using UnityEngine;
using UnityEngine.UI;
using MEC;
using TMPro;

public class OthersUI : MonoBehaviour
{
    [SerializeField]
    SetUpUI m_SetUpUI;

    [SerializeField]
    Text Txt_CurLanguage;
    [SerializeField]
    GameObject Obj_Scroll;
    [SerializeField]
    public GameObject Obj_KeyMap;
    [SerializeField]
    GameObject Obj_HPLook;
    [SerializeField]
    GameObject Obj_CardNumLook;

    [HideInInspector]
    public bool m_CardNumLook;
    /// <summary>
    /// Start replaces this default with the saved value.
    /// </summary>
    [HideInInspector]
    public bool m_HPLook = true;

    void Start()
    {
        // A language index other than 0 or 1 leaves the label as it is in the scene.
        if(SaveData.Instance.m_SaveData.LanguageIndex == 0)
        {
            Txt_CurLanguage.text = "  한글";
        }
        else if (SaveData.Instance.m_SaveData.LanguageIndex == 1)
        {
            Txt_CurLanguage.text = "  English";
        }


        Obj_HPLook.SetActive(SaveData.Instance.m_SaveData.HPLook);
        m_HPLook = SaveData.Instance.m_SaveData.HPLook;
        Obj_CardNumLook.SetActive(SaveData.Instance.m_SaveData.CardNumLook);
        m_CardNumLook = SaveData.Instance.m_SaveData.CardNumLook;
    }

    public void OthersApply()
    {
        SaveData.Instance.m_SaveData.HPLook = m_HPLook;
        SaveData.Instance.m_SaveData.CardNumLook = m_CardNumLook;

        //덱 숫자 끄기
        if (GameMgr.Instance._CurDeck != null)
        {
            for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
            {
                // Every shown card's key number is switched off here, before ShowCardNumRefresh
                // runs at the end.
                GameMgr.Instance._CurDeck.ShowCardList[i].m_CardUI.Txt_CardKeyNum.gameObject.SetActive(false);
            }
        }

        //HP 숫자 끄기
        if (GameMgr.Instance._PoolMgr != null)
        {
            GameMgr.Instance._PoolMgr.HPLookUpdate();
        }

        //유닛 숫자 끄기
        if (GameMgr.Instance._CurDeck != null)
        {
            GameMgr.Instance._CurDeck.ShowCardNumRefresh();
        }

        SaveData.Instance.Save();
    }

    public void HPLookTog()
    {
        if (Mgr.Instance._SfxMgr != null)
        {
            Mgr.Instance._SfxMgr.PlayEffectClip(5);
        }
        else
        {
            GameMgr.Instance._SfxMgr.PlayEffectClip(1);
        }

        // The mark is set from the negated old value before the flip, so it matches the new flag;
        // OthersApply then saves at once.
        Obj_HPLook.SetActive(!m_HPLook);
        m_HPLook = !m_HPLook;
        OthersApply();
    }
    public void CardNumLookTog()
    {
        if (Mgr.Instance._SfxMgr != null)
        {
            Mgr.Instance._SfxMgr.PlayEffectClip(5);
        }
        else
        {
            GameMgr.Instance._SfxMgr.PlayEffectClip(1);
        }

        Obj_CardNumLook.SetActive(!m_CardNumLook);
        m_CardNumLook = !m_CardNumLook;
        OthersApply();
    }

    public void KeyMapBtn()
    {
        if (Mgr.Instance._SfxMgr != null)
        {
            Mgr.Instance._SfxMgr.PlayEffectClip(0);
        }
        else
        {
            GameMgr.Instance._SfxMgr.PlaySfx(11);
        }

        // This only opens the window; KeyMapCloseBtn, called directly or through Escape in
        // SetUpUI.Update, closes it.
        Obj_KeyMap.SetActive(true);

        SaveData.Instance.Save();
    }

    public void ScrollBtn()
    {
        if (Mgr.Instance._SfxMgr != null)
        {
            Mgr.Instance._SfxMgr.PlayEffectClip(5);
        }
        else
        {
            GameMgr.Instance._SfxMgr.PlayEffectClip(1);
        }

        Obj_Scroll.SetActive(!Obj_Scroll.activeSelf);
    }

    public void TitleApply() // 타이틀씬에서 언어변경시 효과추가
    {
        // Nothing is refreshed here unless Mgr holds a title manager.
        if (Mgr.Instance._TitleMgr != null)
        {
            Mgr.Instance._TitleMgr.m_HeroDescript.LanguageUpdate();
        }
    }

    #region 언어설정
    public void KoreanBtn()
    {
        // SetAlarm sets the alarm text to full opacity and starts it fading.
        m_SetUpUI.SetAlarm();
        Log_Controller.Log("언어 변경 : 한글");

        Txt_CurLanguage.text = "  한글";
        // The choice is saved at once as LoadLanguageIndex; 0 is Korean and 1 is English.
        SaveData.Instance.m_SaveData.LoadLanguageIndex = 0;

        SaveData.Instance.Save();

        TitleApply();
        //  몇몇씬은 바로 언어 넘어가지만 씬넘겨서 언어 적용됨
    }

    public void EnglishBtn()
    {
        m_SetUpUI.SetAlarm();
        Log_Controller.Log("언어 변경 : English");

        Txt_CurLanguage.text = "  English";
        SaveData.Instance.m_SaveData.LoadLanguageIndex = 1;

        SaveData.Instance.Save();

        TitleApply();
    }

    public void ChineseBtn()
    {
        
    }
    #endregion

    public void KeyMapCloseBtn()
    {
        Obj_KeyMap.SetActive(false);
        if (Mgr.Instance._SfxMgr != null)
        {
            Mgr.Instance._SfxMgr.PlayEffectClip(0);
        }
        else
        {
            GameMgr.Instance._SfxMgr.PlaySfx(12);
        }
    }
}
