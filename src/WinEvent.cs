/*
 * Shows the victory popup. SetWinEvent first unlocks leader and play-style achievements through
 * Steam when it is enabled, or only in the local save flags otherwise. It then fills the popup
 * texts from row 7 of the fixed-event sheet for the current language and starts a coroutine. The
 * coroutine waits until the game is idle, locks scrolling, fades the popup in and then freezes
 * time. BtnClick1 undoes the freeze and the lock and continues to the win handling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MEC;

public class WinEvent : MonoBehaviour
{
    [SerializeField] Image Img_Fade;
    [SerializeField] Image Img_Frame;
    [SerializeField] Text Txt_Title;
    [SerializeField] Image Img_TitleFrame;
    [SerializeField] Text Txt_Descript;
    [SerializeField] Image Img_Btn1;
    [SerializeField] Image Img_Btn2;
    [SerializeField] Text Txt_Btn1;
    [SerializeField] Text Txt_Btn2;

    /// <summary>
    /// Set as soon as SetWinEvent runs, before the popup appears.
    /// </summary>
    public bool m_GameWin;

    public void SetWinEvent()
    {
        //업적 설정
        m_GameWin = true;

        if (SteamManager.m_SteamEnable)
        {
            // The leader branches form an else-if chain, so at most one leader achievement
            // (indices 1–4, one per LeaderKind) is granted per win.
            if (!SteamAchievements.Instance.IsAchComplete(1) && SaveData.LeaderIndex == LeaderKind.Merchant)
            {
                // The local lock flag is cleared along with the Steam unlock for leader
                // achievements; for 11 and 5 below, only Steam is updated.
                SaveData.Instance.m_SaveData.AchievmentLock[1] = false;
                SteamAchievements.Instance.UnLockAch(1);
            }
            else if (!SteamAchievements.Instance.IsAchComplete(2) && SaveData.LeaderIndex == LeaderKind.General)
            {
                SaveData.Instance.m_SaveData.AchievmentLock[2] = false;
                SteamAchievements.Instance.UnLockAch(2);
            }
            else if (!SteamAchievements.Instance.IsAchComplete(3) && SaveData.LeaderIndex == LeaderKind.Builder)
            {
                SaveData.Instance.m_SaveData.AchievmentLock[3] = false;
                SteamAchievements.Instance.UnLockAch(3);
            }
            else if (!SteamAchievements.Instance.IsAchComplete(4) && SaveData.LeaderIndex == LeaderKind.Scientist)
            {
                SaveData.Instance.m_SaveData.AchievmentLock[4] = false;
                SteamAchievements.Instance.UnLockAch(4);
            }

            // Achievement 11 is granted when ATT_AbilityUseNum is 0.
            if (!SteamAchievements.Instance.IsAchComplete(11) && GameMgr.Instance._HeroAbility.ATT_AbilityUseNum == 0)
            {
                SteamAchievements.Instance.UnLockAch(11);
            }

            // Achievement 5 is granted when _DeckMgr.m_UseGuardCheck is false.
            if (!SteamAchievements.Instance.IsAchComplete(5) && !GameMgr.Instance._DeckMgr.m_UseGuardCheck)
            {
                SteamAchievements.Instance.UnLockAch(5);
            }
        }
        else
        {
            // Without Steam, the same conditions apply, but a true AchievmentLock entry stands for
            // not yet earned, and earning clears it.
            if (SaveData.Instance.m_SaveData.AchievmentLock[1] && SaveData.LeaderIndex == LeaderKind.Merchant)
            {
                SaveData.Instance.m_SaveData.AchievmentLock[1] = false;
            }
            else if (SaveData.Instance.m_SaveData.AchievmentLock[2] && SaveData.LeaderIndex == LeaderKind.General)
            {
                SaveData.Instance.m_SaveData.AchievmentLock[2] = false;
            }
            else if (SaveData.Instance.m_SaveData.AchievmentLock[3] && SaveData.LeaderIndex == LeaderKind.Builder)
            {
                SaveData.Instance.m_SaveData.AchievmentLock[3] = false;
            }
            else if (SaveData.Instance.m_SaveData.AchievmentLock[4] && SaveData.LeaderIndex == LeaderKind.Scientist)
            {
                SaveData.Instance.m_SaveData.AchievmentLock[4] = false;
            }

            if (SaveData.Instance.m_SaveData.AchievmentLock[11] && GameMgr.Instance._HeroAbility.ATT_AbilityUseNum == 0)
            {
                SaveData.Instance.m_SaveData.AchievmentLock[11] = false;
            }

            if (SaveData.Instance.m_SaveData.AchievmentLock[5] && !GameMgr.Instance._DeckMgr.m_UseGuardCheck)
            {
                SaveData.Instance.m_SaveData.AchievmentLock[5] = false;
            }
        }

        // Selects the sheet for the current language; row 7 holds this popup's texts.
        int lang = SaveData.Instance.m_SaveData.LanguageIndex;

        //Text값 바꾸기
        Txt_Title.text = GameMgr.Instance._EventMgr.m_FixEvent.m_FixEventDB.sheets[lang].list[7].Name; //NewDB에서 사용하는 번역 함수
        // The sheet stores line breaks as the two characters backslash and n, which are turned
        // into real newlines here.
        Txt_Descript.text = GameMgr.Instance._EventMgr.m_FixEvent.m_FixEventDB.sheets[lang].list[7].Script.Replace("\\n", "\n"); //NewDB에서 사용하는 번역 함수
        Txt_Btn1.text = GameMgr.Instance._EventMgr.m_FixEvent.m_FixEventDB.sheets[lang].list[7].Button1_Text; //NewDB에서 사용하는 번역 함수
        Txt_Btn2.text = GameMgr.Instance._EventMgr.m_FixEvent.m_FixEventDB.sheets[lang].list[7].Button2_Text; //NewDB에서 사용하는 번역 함수
        Timing.RunCoroutine(SetWinEventC());
    }

    IEnumerator<float> SetWinEventC()
    {
        // Waits while time is frozen, while the current deck's CorCheck is false or SwapDrawCheck
        // is true, or while a card is being shown, so the popup does not interrupt those.
        while (Time.timeScale == 0 || !GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck() || GameMgr.Instance.SelectOfShowCardID != 0)
        {
            yield return 0f;
        }

        // Uses lock id -2; BtnClick1 unlocks the same id.
        GameMgr.Instance._ScreenScroll.ScreenScrollLock(-2);

        // Each element's alpha is zeroed while its RGB is kept, so the fade-ins start from
        // invisible.
        Img_TitleFrame.color = new Color(1f, 1f, 1f, 0);
        //초기화
        Img_Fade.color = new Color32(0, 0, 0, 0);
        Img_Frame.color = new Color(Img_Frame.color.r, Img_Frame.color.g, Img_Frame.color.b, 0f);
        Txt_Title.color = new Color(Txt_Title.color.r, Txt_Title.color.g, Txt_Title.color.b, 0f);
        Txt_Descript.color = new Color(Txt_Descript.color.r, Txt_Descript.color.g, Txt_Descript.color.b, 0f);
        Img_Btn1.color = new Color(Img_Btn1.color.r, Img_Btn1.color.g, Img_Btn1.color.b, 0f);
        Img_Btn2.color = new Color(Img_Btn2.color.r, Img_Btn2.color.g, Img_Btn2.color.b, 0f);
        Txt_Btn1.color = new Color(Txt_Btn1.color.r, Txt_Btn1.color.g, Txt_Btn1.color.b, 0f);
        Txt_Btn2.color = new Color(Txt_Btn2.color.r, Txt_Btn2.color.g, Txt_Btn2.color.b, 0f);
        //오브젝트 On
        gameObject.SetActive(true);
        // Interaction and both button raycasts are disabled during the fade so nothing can be
        // clicked half-visible.
        GameMgr.Instance.UI_Interaction = false;
        Img_Btn1.raycastTarget = false;
        Img_Btn2.raycastTarget = false;
        //페이드인
        Func.Instance.cocos2d.FadeIn(1f, 0.4f, ref Img_Fade);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Img_TitleFrame);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Img_Frame);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_Title);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_Descript);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Img_Btn1);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Img_Btn2);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_Btn1);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_Btn2);
        yield return Timing.WaitForSeconds(1f);
        // Time is frozen only after the one-second fade finishes; only the first button becomes
        // clickable.
        Func.Instance.SetTimeScale(0);
        Img_Btn1.raycastTarget = true;
    }

    public void BtnClick1()
    {
        // Restores time scale and the -2 scroll lock before calling GameWinSet.
        Func.Instance.SetTimeScale(1);
        GameMgr.Instance._ScreenScroll.ScreenUnlock(-2);
        GameMgr.Instance._EventMgr.m_GOevent.GameWinSet();

        //오브젝트 끄기
        gameObject.SetActive(false);
    }

    public void BtnClick2()
    {
        // Only hides the popup; time scale and the scroll lock stay as they were.
        gameObject.SetActive(false);
    }
}
