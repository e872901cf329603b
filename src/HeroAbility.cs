/*
 * Runs the player's leader ability: it fixes the leader kind on wake-up, sets that kind's
 * cooldown, icon and description, and on a button press starts one of four effects (Merchant,
 * General, Builder, Scientist). Each effect scales with the leader value N = m_LeaderLevel +
 * m_LeaderPlus + 1 + the building bonus from List_Square; after a use, m_LeaderPlus is reset to 0
 * and InfoTxtUpdate refreshes the text. Img_FadeBox.fillAmount doubles as the cooldown state,
 * because any nonzero fill blocks the button while the cooldown coroutines drain it from 1 to 0.
 * The coroutines run on MEC Timing, and their handles are kept so that level-up, lock, reset and
 * game over can stop them.
 */
using MEC;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroAbility : MonoBehaviour
{
    /// <summary>
    /// Used only when the save has no leader chosen; Awake then copies it into
    /// SaveData.LeaderIndex, which every other method reads.
    /// </summary>
    [SerializeField]
    private LeaderKind LeaderIndex;

    [SerializeField]
    public List<AdminInfo> List_AdminInfo = new List<AdminInfo>();

    /// <summary>
    /// Its fill is the cooldown indicator: 1 means just used, 0 means ready; HeroAbilityBtn refuses
    /// to fire while it is anything but 0.
    /// </summary>
    [SerializeField]
    public Image Img_FadeBox;

    [SerializeField]
    private Image Img_Icon;

    [SerializeField]
    private Image Img_Frame;

    [SerializeField]
    private Image Img_FrameBack;

    [SerializeField]
    private Text Txt_Time;

    [SerializeField]
    private Text Txt_Level;

    [SerializeField]
    private GameObject Obj_LeaderBonus;

    [SerializeField]
    private GameObject Obj_InfoBox;

    [SerializeField]
    private GameObject Obj_ActiveEffect;

    [SerializeField]
    private GameObject Obj_Timer;

    [SerializeField]
    private GameObject Obj_Lock;

    [SerializeField]
    private GameObject[] Obj_LeaderActivationEffect;

    [SerializeField]
    public ParticleSystemRenderer[] Part_LeaderEffect;

    [SerializeField]
    public Text Txt_InfoTitle;

    [SerializeField]
    public Text Txt_InfoDescript;

    [SerializeField]
    public Text Txt_LevelUpEffectValue;

    [HideInInspector]
    public int m_LeaderLevel;

    /// <summary>
    /// Extra levels added to N that are used up by one activation; each ability and GeneralEffect
    /// set it back to 0.
    /// </summary>
    [HideInInspector]
    public int m_LeaderPlus = 0;

    [HideInInspector]
    public List<int> List_PlusAtk = new List<int>();

    [HideInInspector]
    public int m_GeneralValue;

    [HideInInspector]
    public Transform Tf;

    [HideInInspector]
    public float m_CoolTime;

    /// <summary>
    /// Seconds elapsed in the running countdown; DecreaseCoolTime pushes it forward to shorten what
    /// remains.
    /// </summary>
    [HideInInspector]
    public float m_SaveTime = 0f;

    /// <summary>
    /// One-off extra seconds added to the next countdown; both countdown coroutines reset it to 0
    /// when they finish.
    /// </summary>
    [HideInInspector]
    public float m_OnceCoolTime = 0f;

    [HideInInspector]
    public bool m_Lock = false;

    [HideInInspector]
    public int ATT_AbilityUseNum = 0;

    /// <summary>
    /// Multiplier for the Merchant percentage, e.g. N = 7 gives 7 * 3 = 21%.
    /// </summary>
    [HideInInspector]
    public int m_MerchantMulValue;

    [HideInInspector]
    public float m_CardSale = 1f;

    /// <summary>
    /// Handle for whichever countdown is running, so it can be killed before a new one starts and
    /// two countdowns never write the fill at once.
    /// </summary>
    private CoroutineHandle Cor_Fade;

    private CoroutineHandle Cor_Ability;

    private CoroutineHandle Cor_Check;

    private int m_snum;

    /// <summary>
    /// Localised text placed before and after the computed numbers in the description.
    /// </summary>
    private string m_Info_Front;

    private string m_Info_Back;
    private void Awake()
    {
        // Registers this component on GameMgr so other systems and Start can reach it as
        // _HeroAbility.
        GameMgr.Instance._HeroAbility = this;
        Txt_Time.text = "0s";
        Tf = transform;
        Img_FadeBox.fillAmount = 0f;
        m_MerchantMulValue = 3;
        m_GeneralValue = 3;

        if (!SaveData.LeaderCheck)
        {
            SaveData.LeaderIndex = LeaderIndex;
        }

        // Cooldown per leader is 60 s, except 90 s for Builder; a kind outside these four leaves
        // m_CoolTime at 0.
        if (SaveData.LeaderIndex == LeaderKind.Merchant)
        {
            m_CoolTime = 60f;
        }
        else if (SaveData.LeaderIndex == LeaderKind.General)
        {
            m_CoolTime = 60f;
        }
        else if (SaveData.LeaderIndex == LeaderKind.Builder)
        {
            m_CoolTime = 90f;
        }
        else if (SaveData.LeaderIndex == LeaderKind.Scientist)
        {
            m_CoolTime = (60f);
        }
    }

    private void Start()
    {
        m_snum = SaveData.Instance.m_SaveData.LanguageIndex;

        // The leader kind's enum value indexes the translation arrays, so their order must match
        // LeaderKind.
        m_Info_Front = GameMgr.Instance._TransMgr.Txt_LeaderFront[(int)SaveData.LeaderIndex].text;
        m_Info_Back = GameMgr.Instance._TransMgr.Txt_LeaderBack[(int)SaveData.LeaderIndex].text;
        SetHeroAbility();
        // While the tutorial is running the ability starts locked.
        if (!GameMgr.Instance._TutorialMgr.m_TutorialOff)
        {
            GameMgr.Instance._HeroAbility.m_Lock = true;
        }
        // Stops the countdown and ability coroutines when the game ends.
        GameMgr.Instance._EventMgr.m_GameOverEvent += () => GameOverSet();
    }

    public void SetEffectLayer(bool up)
    {
        // Raises the effect particles to sorting order 110 or returns them to 100.
        for (int i = 0; i < Part_LeaderEffect.Length; ++i) Part_LeaderEffect[i].sortingOrder = up ? 110 : 100;
    }

    private void SetHeroAbility()
    {
        // Example: level 2, plus 1, building bonus 3 gives N = 7, shown as "Lv 7".
        int num = m_LeaderLevel + m_LeaderPlus + 1 + GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Square);
        Txt_InfoTitle.text = GameMgr.Instance._TransMgr.Txt_LeaderActive[(int)SaveData.LeaderIndex].text;
        Txt_Level.text = "Lv " + num;

        if (SaveData.LeaderIndex == LeaderKind.Merchant)
        {
            num *= m_MerchantMulValue;
            // Only the Merchant branch sets this; it stays 1 for the other leaders.
            m_CardSale = 0.75f;
            float value = m_LeaderLevel + m_LeaderPlus + 1 + GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Square);
            // Gold preview is N * gold * 3 / 100, e.g. 7 * 500 * 0.03 = 105, shown as "21% (105)".
            value *= GameMgr.Instance._GoldUI.m_GoldValue * m_MerchantMulValue * 0.01f;
            Txt_InfoDescript.text = m_Info_Front + num + "% (" + (int)value + ")" + m_Info_Back;
            Img_Icon.sprite = Func.Instance.LoadSprite("Deck/Icon/UI_Icon_Trade");
            Img_Icon.rectTransform.sizeDelta = new Vector2(80f, 80f);
        }
        else if (SaveData.LeaderIndex == LeaderKind.General)
        {
            // Shows the attack and health bonus per Army card, e.g. N = 4 gives "4/+12".
            Txt_InfoDescript.text = m_Info_Front + num + "/+" + num * 3 + m_Info_Back;
            Img_Icon.sprite = Func.Instance.LoadSprite("Deck/Icon/UI_Icon_General_Train");
            Img_Icon.rectTransform.sizeDelta = new Vector2(80f, 80f);
        }
        else if (SaveData.LeaderIndex == LeaderKind.Builder)
        {
            Txt_InfoDescript.text = m_Info_Front + num + m_Info_Back;
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/UI_Icon_Builder_Blueprint");
            Img_Icon.rectTransform.sizeDelta = new Vector2(80f, 80f);
        }
        else if (SaveData.LeaderIndex == LeaderKind.Scientist)
        {
            Txt_InfoDescript.text = m_Info_Front + num + m_Info_Back;
            Img_Icon.sprite = Func.Instance.LoadSprite("Deck/Icon/UI_Icon_Science");
            Img_Icon.rectTransform.sizeDelta = new Vector2(65f, 80f);
        }
        Obj_LeaderActivationEffect[(int)SaveData.LeaderIndex].SetActive(true);
    }

    public void HeroAbilityBtn()
    {
        // Pause, lock, game over or an active tutorial step silently ignore the press.
        if (GameMgr.Instance._KeyMap.m_Pause || m_Lock || GameMgr.Instance._EventMgr.m_GameOver
            || GameMgr.Instance._TutorialMgr.m_STutoActCheck)
        {
            return;
        }
        // A nonzero fill means a countdown is running or an ability is still waiting to resolve.
        if (Img_FadeBox.fillAmount != 0f)
        {
            GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.Hero_Ability);
            return;
        }

        if (SaveData.LeaderIndex == LeaderKind.Merchant)
        {
            ATT_AbilityUseNum++;
            // Merchant, Builder and Scientist defer their work to a coroutine that first waits for
            // the deck to be idle; General acts at once.
            Cor_Ability = Timing.RunCoroutine(MerchantActiveC());
            Obj_LeaderActivationEffect[(int)SaveData.LeaderIndex].SetActive(false);
            Obj_ActiveEffect.SetActive(true);
            Timing.RunCoroutine(EffectOffC(2f));
        }
        else if (SaveData.LeaderIndex == LeaderKind.General)
        {
            ATT_AbilityUseNum++;
            // General sets the fill and starts the countdown itself, because it has no waiting
            // coroutine to do so.
            Img_FadeBox.fillAmount = 1f;
            Cor_Fade = Timing.RunCoroutine(CoolTimeBoxC());
            GameMgr.Instance._SfxMgr.PlaySfx(24);
            GeneralEffect();
            Obj_LeaderActivationEffect[(int)SaveData.LeaderIndex].SetActive(false);
            Obj_ActiveEffect.SetActive(true);
            Timing.RunCoroutine(EffectOffC(2f));
        }
        else if (SaveData.LeaderIndex == LeaderKind.Builder)
        {
            ATT_AbilityUseNum++;
            Cor_Ability = Timing.RunCoroutine(BuilderActiveC());
            Obj_LeaderActivationEffect[(int)SaveData.LeaderIndex].SetActive(false);
            Obj_ActiveEffect.SetActive(true);
            Timing.RunCoroutine(EffectOffC(2f));
        }
        else if (SaveData.LeaderIndex == LeaderKind.Scientist)
        {
            ATT_AbilityUseNum++;
            Cor_Ability = Timing.RunCoroutine(ScientistActiveC());
            Obj_LeaderActivationEffect[(int)SaveData.LeaderIndex].SetActive(false);
            Obj_ActiveEffect.SetActive(true);
            Timing.RunCoroutine(EffectOffC(2f));
        }
        // Thirty uses unlock achievement 10, through the platform service when it is enabled and
        // through the local save flags otherwise.
        if (SteamManager.m_SteamEnable)
        {
            if (!SteamAchievements.Instance.IsAchComplete(10) && ATT_AbilityUseNum >= 30)
                SteamAchievements.Instance.UnLockAch(10);
        }
        else
        {
            if (SaveData.Instance.m_SaveData.AchievmentLock[10] && ATT_AbilityUseNum >= 30)
                SaveData.Instance.m_SaveData.AchievmentLock[10] = false;
        }
    }
    /// <summary>
    /// Runs a countdown of only m_OnceCoolTime seconds; with m_OnceCoolTime at 0 the loop is
    /// skipped and the ability is ready at once.
    /// </summary>
    public void CoolTimeActive_ForOnce()
    {
        if (!m_Lock)
        {
            Timing.KillCoroutines(Cor_Fade);
            Cor_Fade = Timing.RunCoroutine(CoolTimeBoxC_OnlyOnce());
        }
    }
    private IEnumerator<float> ScientistActiveC()
    {
        // Filling at once blocks repeat presses while the coroutine waits.
        Img_FadeBox.fillAmount = 1f;
        // Waits until the deck is idle and not swapping or drawing, but gives up after fewer than
        // Defines.CutNum frames and goes on regardless.
        for (int i = 0; ++i < Defines.CutNum && (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck());) yield return 0f;
        Timing.KillCoroutines(Cor_Fade);
        Cor_Fade = Timing.RunCoroutine(CoolTimeBoxC());
        GameMgr.Instance._SfxMgr.PlaySfx(66);
        int num = m_LeaderLevel + m_LeaderPlus + 1 + GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Square);

        // Caps the new cards so the hand holds at most 10, e.g. N = 7 with 6 cards in hand gives
        // 4, and a full hand gives 0.
        if (num > 10)
        {
            num = 10;
        }
        if (num + GameMgr.Instance._CurDeck.ShowCardList.Count > 10)
        {
            num = 10 - GameMgr.Instance._CurDeck.ShowCardList.Count;
        }
        if (num < 0)
        {
            num = 0;
        }

        List<Card> _list = new List<Card>();

        for (int j = 0; j < num; j++)
        {
            Card item = GameMgr.Instance._CurDeck.MakeOneUseCard(GameMgr.Instance._DeckMgr.GetKindIndex(CardType.Admin), new Vector3(-860f, -320f, 0f));
            // Setting the discount equal to the card's MouseCost makes each created card cost
            // nothing.
            item.m_Discount = item.m_Info.MouseCost;
            item.Refresh();
            _list.Add(item);
        }
        GameMgr.Instance._CurDeck.SendFishCard(_list, 1, true);
        m_LeaderPlus = 0;
        InfoTxtUpdate();
    }

    private IEnumerator<float> BuilderActiveC()
    {
        Img_FadeBox.fillAmount = 1f;
        // Unlike the other abilities it also waits until no shown card is selected, because it
        // removes cards from the hand.
        while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck() ||
            GameMgr.Instance.SelectOfShowCardID != 0) yield return 0f;
        // Marker 433 stays in List_CorCheck for the whole replacement, so CorCheck-based waits see
        // the deck as busy; it is removed at the end.
        GameMgr.Instance._CurDeck.List_CorCheck.Add(433);
        Timing.KillCoroutines(Cor_Fade);
        Cor_Fade = Timing.RunCoroutine(CoolTimeBoxC());
        GameMgr.Instance._SfxMgr.PlaySfx(66);
        int num = m_LeaderLevel + m_LeaderPlus + 1 + GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Square);

        if (num > 10)
        {
            num = 10;
        }
        // Can replace at most as many cards as the hand holds, capped at 10; an empty hand skips
        // the drop and creation.
        if (num > GameMgr.Instance._CurDeck.ShowCardList.Count)
        {
            num = GameMgr.Instance._CurDeck.ShowCardList.Count;
        }

        if (num != 0)
        {
            Cor_Check = GameMgr.Instance._CurDeck.DropCard(num);
            while (Timing.IsRunning(Cor_Check)) yield return 0f;
            List<Card> _list = new List<Card>();

            for (int i = 0; i < num; i++)
            {
                Card item = GameMgr.Instance._CurDeck.MakeOneUseCard(GameMgr.Instance._DeckMgr.GetRarityKindIndex(CardType.Build, 3), new Vector3(-860f, -320f, 0f));
                _list.Add(item);
            }
            GameMgr.Instance._CurDeck.SendFishCard(_list, 1, true);
        }

        m_LeaderPlus = 0;
        InfoTxtUpdate();
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(433);
    }

    private IEnumerator<float> MerchantActiveC()
    {
        Img_FadeBox.fillAmount = 1f;
        while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck()) yield return 0f;
        Timing.KillCoroutines(Cor_Fade);
        Cor_Fade = Timing.RunCoroutine(CoolTimeBoxC());
        GameMgr.Instance._SfxMgr.PlaySfx(66);
        float num = m_LeaderLevel + m_LeaderPlus + 1 + GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Square);
        // Payout is N * gold * hand size * 3 / 100, e.g. 7 * 500 * 4 * 0.03 = 420, truncated to
        // int.
        num *= GameMgr.Instance._GoldUI.m_GoldValue * GameMgr.Instance._CurDeck.ShowCardList.Count *
            m_MerchantMulValue * 0.01f;
        // The hand is discarded after the payout is computed, so the hand size used is the one
        // before the drop.
        GameMgr.Instance._CurDeck.MerchantCardDrop();
        GameMgr.Instance._GoldUI.SetGoldValue((int)num, new Vector3(Tf.position.x, Tf.position.y + 0.6f, 0f), GoldType.Leader);
        m_LeaderPlus = 0;
        InfoTxtUpdate();
    }

    /// <summary>
    /// Refreshes only the Merchant text, using the same formula as InfoTxtUpdate; other leaders are
    /// left unchanged.
    /// </summary>
    public void MerchantValueCheck()
    {
        if (SaveData.LeaderIndex == LeaderKind.Merchant)
        {
            int num = m_LeaderLevel + m_LeaderPlus + 1 + GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Square);
            num *= m_MerchantMulValue;
            float num2 = m_LeaderLevel + m_LeaderPlus + 1 + GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Square);
            num2 *= GameMgr.Instance._GoldUI.m_GoldValue * m_MerchantMulValue * 0.01f;
            Txt_InfoDescript.text = m_Info_Front + num + "% (" + (int)num2 + ")" + m_Info_Back;
        }
    }

    private IEnumerator<float> CoolTimeBoxC()
    {
        Img_FadeBox.fillAmount = 1f;
        m_SaveTime = 0f;
        // The total is read on every frame, so changes to m_OnceCoolTime or m_SaveTime take effect
        // mid-countdown; e.g. 60 + 10 s after 35 s gives fill 0.5.
        while (m_SaveTime < m_CoolTime + m_OnceCoolTime)
        {
            if (!Obj_Timer.activeSelf)
                Obj_Timer.SetActive(true);
            m_SaveTime += Time.deltaTime;
            Img_FadeBox.fillAmount = 1f - m_SaveTime / (m_CoolTime + m_OnceCoolTime);

            // Remaining seconds from 0 to 199 take their text from the Defines.Arr_Int table;
            // other values are formatted with ToString.
            if ((m_CoolTime + m_OnceCoolTime - m_SaveTime >= 0f) && (m_CoolTime + m_OnceCoolTime - m_SaveTime <= 199f))
            {
                Txt_Time.text = (Defines.Arr_Int[(int)(m_CoolTime + m_OnceCoolTime - m_SaveTime)]);
            }
            else
            {
                Txt_Time.text = ((int)(m_CoolTime + m_OnceCoolTime - m_SaveTime)).ToString();
            }
            yield return 0f;
        }
        Obj_Timer.SetActive(false);
        Img_FadeBox.fillAmount = 0f;
        m_OnceCoolTime = 0f;
        // Turns the ready effect back on that activation turned off.
        Obj_LeaderActivationEffect[(int)SaveData.LeaderIndex].SetActive(true);
    }

    private IEnumerator<float> CoolTimeBoxC_OnlyOnce()
    {
        Img_FadeBox.fillAmount = 1f;
        m_SaveTime = 0f;
        while (m_SaveTime < m_OnceCoolTime)
        {
            if (!Obj_Timer.activeSelf)
                Obj_Timer.SetActive(true);
            m_SaveTime += Time.deltaTime;
            Img_FadeBox.fillAmount = 1f - m_SaveTime / (m_OnceCoolTime);

            if ((m_OnceCoolTime - m_SaveTime >= 0f) && (m_OnceCoolTime - m_SaveTime <= 199f))
            {
                Txt_Time.text = (Defines.Arr_Int[(int)(m_OnceCoolTime - m_SaveTime)]);
            }
            else
            {
                Txt_Time.text = ((int)(m_OnceCoolTime - m_SaveTime)).ToString();
            }
            yield return 0f;
        }
        Obj_Timer.SetActive(false);
        Img_FadeBox.fillAmount = 0f;
        m_OnceCoolTime = 0f;
        Obj_LeaderActivationEffect[(int)SaveData.LeaderIndex].SetActive(true);
    }

    /// <summary>
    /// A level-up also ends the running cooldown, so the ability is usable immediately at the
    /// higher level.
    /// </summary>
    public void HeroAbilityLevelUp()
    {
        if (!m_Lock)
        {
            Obj_Timer.SetActive(false);
            Obj_LeaderBonus.SetActive(true);
            Timing.KillCoroutines(Cor_Fade);
            Timing.RunCoroutine(LeaderBonusC());
            Img_FadeBox.fillAmount = 0f;
            m_LeaderLevel++;
            InfoTxtUpdate();
            Obj_LeaderActivationEffect[(int)SaveData.LeaderIndex].SetActive(true);
        }
    }

    /// <summary>
    /// Only shows the bonus popup with the given value; it changes no level.
    /// </summary>
    public void LevelUpEffect(int value)
    {
        if (!m_Lock)
        {
            Txt_LevelUpEffectValue.text = "LV +" + value;
            Obj_LeaderBonus.SetActive(true);
            Timing.RunCoroutine(LeaderBonusC());
        }
    }

    private IEnumerator<float> LeaderBonusC()
    {
        // Hides the bonus popup after one second.
        yield return Timing.WaitForSeconds(1f);
        Obj_LeaderBonus.SetActive(false);
    }

    /// <summary>
    /// Recomputes N and rewrites the level and description text; call it after anything that
    /// changes N.
    /// </summary>
    public void InfoTxtUpdate()
    {
        int num = m_LeaderLevel + m_LeaderPlus + 1 + GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Square);
        Txt_Level.text = "Lv " + num;

        if (SaveData.LeaderIndex == LeaderKind.Merchant)
        {
            num *= m_MerchantMulValue;
            float value = m_LeaderLevel + m_LeaderPlus + 1 + GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Square);
            value *= GameMgr.Instance._GoldUI.m_GoldValue * m_MerchantMulValue * 0.01f;
            Txt_InfoDescript.text = m_Info_Front + num + "% (" + (int)value + ")" + m_Info_Back;
        }
        else if (SaveData.LeaderIndex == LeaderKind.General)
        {
            Txt_InfoDescript.text = m_Info_Front + num + "/+" + num * 3 + m_Info_Back;
        }
        else if (SaveData.LeaderIndex == LeaderKind.Builder)
        {
            Txt_InfoDescript.text = m_Info_Front + num + m_Info_Back;
        }
        else if (SaveData.LeaderIndex == LeaderKind.Scientist)
        {
            Txt_InfoDescript.text = m_Info_Front + num + m_Info_Back;
        }
    }

    /// <summary>
    /// Each Army card in hand gains N attack and 3N health, e.g. N = 4 gives +4/+12; other card
    /// types are skipped.
    /// </summary>
    private void GeneralEffect()
    {
        for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
        {
            if (GameMgr.Instance._CurDeck.ShowCardList[i].m_Info.Type.Equals(CardType.Army))
            {
                GameMgr.Instance._CurDeck.ShowCardList[i].m_PlusAtk += (m_LeaderLevel + m_LeaderPlus + 1 + GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Square));
                GameMgr.Instance._CurDeck.ShowCardList[i].m_PlusHP += (3 * (m_LeaderLevel + m_LeaderPlus + 1 + GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Square)));
                GameMgr.Instance._CurDeck.ShowCardList[i].Refresh();
                GameMgr.Instance._CurDeck.ShowCardList[i].m_CardUI.m_TypeEffect.TypeEffectSet(CardSkillType.Reinforce);
            }
        }
        m_LeaderPlus = 0;
        InfoTxtUpdate();
    }

    /// <summary>
    /// Adds every AdminInfo card's Effect_ValueA to the elapsed time, e.g. two cards with 5 cut 10
    /// s; a countdown started later resets m_SaveTime and discards the change.
    /// </summary>
    public void DecreaseCoolTime()
    {
        for (int i = 0; i < List_AdminInfo.Count; ++i) m_SaveTime += List_AdminInfo[i]._cardInfo.Effect_ValueA;
    }

    /// <summary>
    /// Cancels the countdown and makes the ability ready at once.
    /// </summary>
    public void CoolTimeInit()
    {
        Timing.KillCoroutines(Cor_Fade);
        Img_FadeBox.fillAmount = 0f;
        Obj_LeaderActivationEffect[(int)SaveData.LeaderIndex].SetActive(true);
    }
    private IEnumerator<float> EffectOffC(float time)
    {
        yield return Timing.WaitForSeconds(time);
        Obj_ActiveEffect.SetActive(false);
    }

    public void PointerEnter()
    {
        if (!Obj_InfoBox.activeSelf)
            Obj_InfoBox.SetActive(true);
    }

    public void PointerExit()
    {
        Obj_InfoBox.SetActive(false);
    }

    /// <summary>
    /// Permanently disables the ability: it turns the visuals gray, hides the level and stops any
    /// countdown; m_Lock then blocks the button and level-ups.
    /// </summary>
    public void SetLock()
    {
        m_Lock = true;
        Obj_Lock.SetActive(true);
        Img_Icon.material = Func.Instance._collector.Mat_GrayScale;
        Img_Frame.material = Func.Instance._collector.Mat_GrayScale;
        Img_FrameBack.material = Func.Instance._collector.Mat_GrayScale;
        Txt_Level.gameObject.SetActive(false);
        Obj_LeaderActivationEffect[(int)SaveData.LeaderIndex].SetActive(false);
        Timing.KillCoroutines(Cor_Fade);
        Img_FadeBox.fillAmount = 0f;
    }

    /// <summary>
    /// Same N used by every ability, exposed for other systems.
    /// </summary>
    public int ATT_LeaderValue()
    {
        return m_LeaderLevel + m_LeaderPlus + 1 + GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Square);
    }

    /// <summary>
    /// Kills both the countdown and any pending ability coroutine; an effect waiting on the deck
    /// never applies.
    /// </summary>
    public void GameOverSet()
    {
        Timing.KillCoroutines(Cor_Fade);
        Timing.KillCoroutines(Cor_Ability);
    }
}
