/*
 * Turns enemy deaths into wave rewards. RewardCheck finds a wave whose enemy list has emptied and
 * calls SetReward, which runs wave-keyed side effects (win check, advisor heal, random and fixed
 * events, merchants) and then spawns a pooled reward box with an alarm. Tapping a box runs
 * TreasureBoxBtn, whose coroutine waits for the deck to be idle, opens the reward list and sets
 * the time scale to 0. Each reward button closes the list, restores the saved time scale, unlocks
 * the screen and grants its reward. Shared state: m_RewardPos, m_TreasureGold from GoldInfoInit,
 * and entry 82 in the deck's List_CorCheck, added on open and removed by the buttons.
 */
using MEC;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
public class RewardUI : MonoBehaviour
{
    [SerializeField]
    public RewardListUI m_RewardList;
    [SerializeField]
    public MemoryPool Pool_RewardBox;
    [SerializeField]
    public RewardCardUI m_RewardCardUI;
    [SerializeField]
    public Merchant m_Merchant;
    [SerializeField]
    public Merchant m_MerchantBoat;
    [SerializeField]
    public ExtendUI m_ExtendUI;

    public TreasureAlarm m_TreasureAlarm_Left;
    public TreasureAlarm m_TreasureAlarm_Right;

    [HideInInspector]
    public List<RewardBoxUI> List_RewardBoxUI = new List<RewardBoxUI>();

    /// <summary>
    /// Multiplier applied in GoldInfoInit. Awake sets it to 1.
    /// </summary>
    [HideInInspector]
    public float m_TreasureGoldMul;

    /// <summary>
    /// Handle of the latest TreasureBoxBtnC so that GameOverSet can kill it. A new tap overwrites
    /// it.
    /// </summary>
    CoroutineHandle _corhandle;
    /// <summary>
    /// Counts wave rewards. A merchant appears when this is a multiple of m_Merchant.Cycle, so the
    /// first wave reward (index 0) brings one.
    /// </summary>
    int m_RewardIndex;

    /// <summary>
    /// X source for the spawned box and for where GetGoldBtn's gold appears. It is set just before
    /// each SetReward.
    /// </summary>
    Vector3 m_RewardPos;

    [HideInInspector] public float m_discount;

    /// <summary>
    /// Base gold that GetGoldBtn grants. GoldInfoInit overwrites it for every box, so the value of
    /// 20 set in Awake holds only until then.
    /// </summary>
    int m_TreasureGold;

    void Awake()
    {
        // Registers this instance so that GameMgr.Instance._RewardUI reaches it. TreasureBoxBtnC
        // relies on this.
        GameMgr.Instance._RewardUI = this;

        m_TreasureGoldMul = 1f;

        if (m_TreasureGold == 0) m_TreasureGold = 20;
    }

    void Start()
    {
        // Leader 0 gets a factor of 0.75 and every other leader gets 1.
        if(SaveData.LeaderIndex == 0)
        {
            m_discount = 0.75f;
        }
        else
        {
            m_discount = 1f;
        }
    }

    //적 죽음 체크
    public void EnemyDeathCheck()
    {
        // Each death bumps the kill count and shortens building production and hero cooldowns. No
        // reward logic runs here.
        GameMgr.Instance._AdminMgr.KillNumUp();
        GameMgr.Instance._BuildingMgr.DecreaseProductTime();
        GameMgr.Instance._HeroAbility.DecreaseCoolTime();
    }

    //보상 및 연출 체크
    public void RewardCheck(GameUnit unit)
    {
        // Nothing is rewarded once the game is over.
        if (GameMgr.Instance._EventMgr.m_GameOver) return;

        // Takes the first wave list that has become empty. Removing it before returning means the
        // next death will not find it again, so each wave yields one reward.
        for(int i = 0; i<GameMgr.Instance._WaveMgr.List_WaveList.Count; i++)
        {
            if (GameMgr.Instance._WaveMgr.List_WaveList[i].Count == 0)
            {
                GameMgr.Instance._WaveMgr.List_WaveList.RemoveAt(i);
                // Must be recorded before SetReward, which places the box at this x.
                m_RewardPos = unit.m_Tf.position;
                // Elite waves give a level 2 box and others give level 1.
                if (GameMgr.Instance._WaveMgr.EliteCheck(unit.m_SheetNum, unit.m_WaveNum))
                {
                    SetReward(true, 2, unit.m_WaveNum);
                }
                else
                {
                    SetReward(true, 1, unit.m_WaveNum);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Spawns a box of any level at x 0. It skips every wave side effect and does not advance
    /// m_RewardIndex.
    /// </summary>
    public void CheatRewardBox(int num)
    {
        m_RewardPos = new Vector3(0,0,0);
        SetReward(false, num, 0);
    }

    /// <summary>
    /// wave_check is true for real wave clears and false for CheatRewardBox. Both paths end by
    /// spawning and registering a box.
    /// </summary>
    void SetReward(bool wave_check, int level, int wave_num)
    {
        if (wave_check)
        {
            // On wave 29 RewardCheck has already removed the emptied list. If every remaining list
            // is also empty, the win event fires and no box is spawned.
            if (wave_num == 29)
            {
                bool end_check = false;

                for (int i = 0; i < GameMgr.Instance._WaveMgr.List_WaveList.Count; i++)
                {
                    if (GameMgr.Instance._WaveMgr.List_WaveList[i].Count != 0)
                    {
                        end_check = true;
                    }
                }

                if(!end_check)
                {
                    GameMgr.Instance._EventMgr.m_WinEvent.SetWinEvent();
                    return;
                }
            }

            // With the IronClad advisor, every own unit gets SetHP with the advisor's value A and
            // plays its heal effect.
            if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.IronClad))
            {
                for (int j = 0; j < GameMgr.Instance._PoolMgr.List_OurUnit.Count; j++)
                {
                    GameMgr.Instance._PoolMgr.List_OurUnit[j].SetHP(GameMgr.Instance._AdvisorUI.GetValueA(Advisor.IronClad));
                    GameMgr.Instance._PoolMgr.List_OurUnit[j].m_HealEffect.EffectActive();
                }
            }

            // Calls a random event from wave 2 onward when none is ready.
            if (!GameMgr.Instance._RandEvent.m_Ready && wave_num >= 2)
            {
                GameMgr.Instance._RandEvent.EventCall();
            }

            // Fixed events are keyed on the next wave, wave_num + 1. This check stands apart from
            // the chain below. Example: clearing wave 2 gives 3, which calls FeverTime when
            // ClearWaveNum is 11 or more and the tutorial is not running, and Beggar otherwise.
            if (wave_num + 1 == 3 && !GameMgr.Instance._TutorialMgr.m_TutoRunCheck)
            {
                if (SaveData.Instance.m_SaveData.ClearWaveNum >= 11)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.FeverTime);
                }
                else
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.Beggar);
                }
            }

            if (wave_num + 1 == 4)
            {
                GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.latteralpass);
            }
            else if (wave_num + 1 == 9)
            {
                // At waves 9, 14, 20, 23 and 27 the event depends on m_ChoiceNum left by an
                // earlier fixed event. A value not listed calls no event.
                if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 81)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.Bomb);
                }
                else if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 82)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.EnemyReset);
                }
                else if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 83)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.OldHero);
                }
            }
            else if (wave_num + 1 == 14)
            {
                if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 91)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.Gift);
                }
                else if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 93
                      || GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 101)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.Regiment);
                }
                else if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 103)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.slave);
                }
                else if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 102 || GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 113)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.FrostDebuf);
                }
                else if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 112)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.FrostKill);
                }
                else if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 92 || GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 111)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.StoveUpgrade);
                }
            }
            else if (wave_num + 1 == 20)
            {
                // Set for next wave 20 whatever the choice number is.
                GameMgr.Instance._WaveMgr.m_MiddleBossCheck = true;

                if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 122 ||
                    GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 131)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.HesidorHouse);
                }
                else if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 132 ||
                    GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 141)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.HesidorReady);
                }
                else if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 142 ||
                    GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 152)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.HesidorStun);
                }
                else if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 151 ||
                    GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 161)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.HesidorVenom);
                }
                else if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 162 ||
                    GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 171)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.HesidorAttack);
                }
                else if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 172 ||
                    GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 121)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.HesidorPower);
                }
            }
            else if (wave_num + 1 == 23)
            {
                if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 181 ||
                    GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 231)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.SpecialOrder);
                }
                else if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 182 ||
                    GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 192)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.Catapult);
                }
                else if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 191 ||
                    GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 201)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.HesidorRule);
                }
                else if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 202 ||
                    GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 212)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.Spy);
                }
                else if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 211 ||
                    GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 221)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.SpeicalCost);
                }
                else if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 222 || 
                    GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 232)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.Merger);
                }
            }
            else if (wave_num + 1 == 27)
            {
                if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 241 ||
                    GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 291)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.Destroyer);
                }
                else if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 242 ||
                    GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 252)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.Scaffold);
                }
                else if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 251 ||
                    GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 262)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.Finance);
                }
                else if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 261 ||
                    GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 271)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.Slumps);
                }
                else if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 272 ||
                    GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 281)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.Pass);
                }
                else if (GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 282 ||
                    GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum == 292)
                {
                    GameMgr.Instance._EventMgr.m_FixEvent.EventCall(FixEventNum.Invite);
                }
            }

            if(GameMgr.Instance._WallMgr.WallSafe())
            {
                // Citizens stop running whenever WallSafe reports true at a wave clear.
                GameMgr.Instance._PoolMgr.m_CitizenRun = false;
            }


            // Wave numbers up to 12 use the land merchant and later ones the boat. Both follow
            // m_Merchant.Cycle: with a Cycle of 3, rewards 0, 3, 6 and so on trigger one.
            if (wave_num - 1 < 12)
            {
                if (m_RewardIndex % m_Merchant.Cycle == 0)
                {
                    m_Merchant.MerchantActive();
                }
            }
            else
            {
                if (m_RewardIndex % m_Merchant.Cycle == 0)
                {
                    m_MerchantBoat.MerchantBoatActive();
                }
            }
            // Only wave rewards advance the index.
            m_RewardIndex += 1;
        }

        GameObject obj = Pool_RewardBox.GetNextObj();

        RewardBoxUI script = obj.GetComponent<RewardBoxUI>();

        // Wave boxes use InitRewardBox and cheat boxes ShowUpRewardBox. Both sit at the reward x,
        // y -1.35, z -5.
        if (wave_check) script.InitRewardBox(new Vector3(m_RewardPos.x, -1.35f, -5), level);
        else script.ShowUpRewardBox(new Vector3(m_RewardPos.x, -1.35f, -5), level);

        List_RewardBoxUI.Add(script);
        // Refreshes the gold text and m_TreasureGold for the current wave.
        GoldInfoInit();

        // The alarm uses the pooled box's own x after it has been placed.
        GameMgr.Instance._AlarmMgr.MakeTreasureAlarm(obj.transform.position.x, level);

        if (wave_check)
        {
            // The tutorial check and SetAlarmFree run only for real wave clears.
            GameMgr.Instance._TutorialMgr.STutoActiveCheck(0, obj);
            GameMgr.Instance._WaveMgr.SetAlarmFree();
        }
    }

    public void GoldInfoInit()
    {
        // Gold is ceil(20 × wave index × multiplier). Wave 3 with a multiplier of 1.5 gives 90.
        m_TreasureGold = Mathf.CeilToInt(20 * GameMgr.Instance._WaveMgr.m_WaveIndex * m_TreasureGoldMul);
        int gold_value = m_TreasureGold;
        // The Treasurer bonus only changes the shown text. For example, 90 with a 0.25 bonus shows
        // ceil(112.5) = 113, while m_TreasureGold keeps 90 for GetGoldBtn.
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Treasurer))
        {
            gold_value = Mathf.CeilToInt(gold_value * (1f + GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Treasurer)));
            m_RewardList.m_ButtonInfo[0].Txt_Descript.text = DescriptSetting(m_RewardList.Txt_GoldTrans.text, gold_value);
        }
        else
        {
            m_RewardList.m_ButtonInfo[0].Txt_Descript.text = DescriptSetting(m_RewardList.Txt_GoldTrans.text, gold_value);
        }
            
    }

    /// <summary>
    /// Swaps each '[' and the two characters after it for value. For example, "Get [0] gold" with
    /// 45 becomes "Get 45 gold". A '[' near the end just skips past the end.
    /// </summary>
    public string DescriptSetting(string m_descript, int value)
    {
        StringBuilder m_Buff = new StringBuilder();
        for (int i = 0; i < m_descript.Length; i++)
        {
            if (m_descript[i].ToString().Equals("["))
            {
                m_Buff.Append(value);
                i += 2;
            }
            else
            {
                m_Buff.Append(m_descript[i]);
            }
        }
        return m_Buff.ToString();
    }
    
    //보상 선택
    public void GetGoldBtn()
    {
        // Every reward button shares this guard: it is ignored while the fixed event panel is open
        // or UI interaction is off.
        if (GameMgr.Instance._FixEvent.gameObject.activeSelf
         || !GameMgr.Instance.UI_Interaction) return;
        // Removes the 82 entry that TreasureBoxBtnC added when it opened the list.
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(82);
        GameMgr.Instance.UI_ExitException = false;
        // Undoes the time scale of 0 set when the list opened.
        Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
        GameMgr.Instance._SfxMgr.PlaySfx(11);
        this.m_RewardList.gameObject.SetActive(false);
        GameMgr.Instance._ScreenScroll.ScreenUnlock(300);

        // Grants the base m_TreasureGold, appearing at the reward x and y -1.42.
        GameMgr.Instance._GoldUI.SetGoldValue(m_TreasureGold, new Vector3(m_RewardPos.x, -1.42f, 0), GoldType.Box);
        this.m_RewardList.Img_Fade.enabled = false;

        this.m_RewardList.InfoOff();
    }

    public void GetCardBtn()
    {
        if (GameMgr.Instance._FixEvent.gameObject.activeSelf
         || !GameMgr.Instance.UI_Interaction) return;
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(82);
        // Releases the 300 lock taken when the list opened, then takes a 20 lock before the card
        // view. Unlike GetGoldBtn, UI_ExitException stays true here.
        GameMgr.Instance._ScreenScroll.ScreenUnlock(300);
        Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
        GameMgr.Instance._SfxMgr.PlaySfx(11);
        GameMgr.Instance._ScreenScroll.ScreenScrollLock(20);
        this.m_RewardList.gameObject.SetActive(false);
        // Passes 5, plus 5 for each point of the Nobless value A. A of 2 gives 15.
        int value = 5;
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Nobless))
        {
            value += GameMgr.Instance._AdvisorUI.GetValueA(Advisor.Nobless) * 5;
        }
        m_RewardCardUI.SetCard(value);
        this.m_RewardList.Img_Fade.enabled = false;

        this.m_RewardList.InfoOff();
    }

    /// <summary>
    /// Grants a specific card directly. It has no guard and does not touch the reward list.
    /// </summary>
    public void GetCardReward(CardType type, bool upgrade, int rarity, int card_num)
    {
        GameMgr.Instance._ScreenScroll.ScreenScrollLock(20);
        m_RewardCardUI.SetCard(type, upgrade, rarity, card_num);
    }

    public void GetLegendCardBtn()
    {
        if (GameMgr.Instance._FixEvent.gameObject.activeSelf
         || !GameMgr.Instance.UI_Interaction) return;
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(82);
        GameMgr.Instance._ScreenScroll.ScreenUnlock(300);
        Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
        GameMgr.Instance._SfxMgr.PlaySfx(11);
        GameMgr.Instance._ScreenScroll.ScreenScrollLock(20);
        this.m_RewardList.gameObject.SetActive(false);
        // Fixed value passed to SetCard, unlike the computed count in GetCardBtn.
        m_RewardCardUI.SetCard(104);
        this.m_RewardList.Img_Fade.enabled = false;

        this.m_RewardList.InfoOff();
    }

    public void GetHouseBtn()
    {
        if (GameMgr.Instance._FixEvent.gameObject.activeSelf
         || !GameMgr.Instance.UI_Interaction) return;
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(82);
        GameMgr.Instance._ScreenScroll.ScreenUnlock(300);
        GameMgr.Instance.UI_ExitException = false;
        Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
        GameMgr.Instance._SfxMgr.PlaySfx(11);
        this.m_RewardList.InfoOff();
        this.m_RewardList.gameObject.SetActive(false);
        this.m_RewardList.Img_Fade.enabled = false;
        // The list is closed and the time scale restored before the extend card is sent.
        m_ExtendUI.SendExtendCard();
    }

    public void CardDeleteBtn()
    {
        if (GameMgr.Instance._FixEvent.gameObject.activeSelf
         || !GameMgr.Instance.UI_Interaction) return;
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(82);
        GameMgr.Instance._ScreenScroll.ScreenUnlock(300);
        Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
        GameMgr.Instance._SfxMgr.PlaySfx(11);
        this.m_RewardList.InfoOff();
        this.m_RewardList.gameObject.SetActive(false);
        this.m_RewardList.Img_Fade.enabled = false;
        // CardDelete removes 82 itself, so it also works when called without this button.
        CardDelete();
    }

    public void CardDelete()
    {
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(82);
        Timing.RunCoroutine(DeleteCardC());
    }

    IEnumerator<float> DeleteCardC() //카드 리스트가 없는지 확인후 전달
    {
        // Polls every frame until the deck's CorCheck passes and no swap or draw is running, then
        // opens the delete view.
        while (!(GameMgr.Instance._CurDeck.CorCheck()) || 
                 GameMgr.Instance._CurDeck.SwapDrawCheck()) yield return 0f;
        GameMgr.Instance._DeckViewMgr.SetDeleteView(true);
    }

    public void AdvisorBtn()
    {
        if (GameMgr.Instance._FixEvent.gameObject.activeSelf
         || !GameMgr.Instance.UI_Interaction) return;
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(82);
        GameMgr.Instance._ScreenScroll.ScreenUnlock(300);
        Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
        GameMgr.Instance._SfxMgr.PlaySfx(11);
        this.m_RewardList.InfoOff();
        this.m_RewardList.gameObject.SetActive(false);
        this.m_RewardList.Img_Fade.enabled = false;

        // Only closes the list and clears UI_ExitException. No reward is granted here.
        GameMgr.Instance.UI_ExitException = false;
    }

    public void CardUpgradeBtn()
    {
        if (GameMgr.Instance._FixEvent.gameObject.activeSelf
         || !GameMgr.Instance.UI_Interaction) return;
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(82);
        GameMgr.Instance._ScreenScroll.ScreenUnlock(300);
        Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
        GameMgr.Instance._SfxMgr.PlaySfx(11);
        this.m_RewardList.InfoOff();
        this.m_RewardList.gameObject.SetActive(false);
        this.m_RewardList.Img_Fade.enabled = false;
        Timing.RunCoroutine(CardUpgradeC());
    }

    IEnumerator<float> CardUpgradeC() //카드 리스트가 없는지 확인후 전달
    {
        while (!(GameMgr.Instance._CurDeck.CorCheck()) ||
                 GameMgr.Instance._CurDeck.SwapDrawCheck()) yield return 0f;
        // The reinforce flag is set before the view switches to upgrade mode.
        GameMgr.Instance._DeckViewMgr.m_ReinforceCheck = true;//강화왼료 확인용
        GameMgr.Instance._DeckViewMgr.SetDeleteView(false); //강화 뷰로 변경
    }

    public void LeaderPowerUpBtn()
    {
        if (GameMgr.Instance._FixEvent.gameObject.activeSelf
         || !GameMgr.Instance.UI_Interaction) return;
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(82);
        GameMgr.Instance._ScreenScroll.ScreenUnlock(300);
        GameMgr.Instance.UI_ExitException = false;
        Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
        GameMgr.Instance._SfxMgr.PlaySfx(11);
        this.m_RewardList.InfoOff();
        this.m_RewardList.gameObject.SetActive(false);
        this.m_RewardList.Img_Fade.enabled = false;
        // Closes the list, then levels up the hero ability.
        GameMgr.Instance._HeroAbility.HeroAbilityLevelUp();
    }

    public void OnlyHouseBtn()
    {
        if (GameMgr.Instance._FixEvent.gameObject.activeSelf
         || !GameMgr.Instance.UI_Interaction) return;
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(82);
        GameMgr.Instance._ScreenScroll.ScreenUnlock(300);
        GameMgr.Instance.UI_ExitException = false;
        Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
        GameMgr.Instance._SfxMgr.PlaySfx(11);
        this.m_RewardList.InfoOff();
        this.m_RewardList.gameObject.SetActive(false);
        this.m_RewardList.Img_Fade.enabled = false;

        // Closes the list, then sends card 3 to the deck.
        GameMgr.Instance._CurDeck.SendAddCard(3);
    }

    public void TreasureBoxBtn(int level)
    {
        // Ignored during game over or while the fixed or random event panel is open. There is no
        // UI_Interaction check here.
        if (GameMgr.Instance._EventMgr.m_GameOver || 
            GameMgr.Instance._FixEvent.gameObject.activeSelf ||
            GameMgr.Instance._RandEvent.Obj_Main.activeSelf) return;
        _corhandle = Timing.RunCoroutine(TreasureBoxBtnC(level));
    }
    IEnumerator<float> TreasureBoxBtnC(int level) //카드 리스트가 없는지 확인후 전달
    {
        // Waits until the deck is idle, no card is being shown, and no reward list is open. A
        // second box tap therefore waits until the first list closes.
        while (!(GameMgr.Instance._CurDeck.CorCheck()) || GameMgr.Instance._CurDeck.SwapDrawCheck() ||
                GameMgr.Instance.SelectOfShowCardID != 0 || GameMgr.Instance._RewardUI.m_RewardList.gameObject.activeSelf) yield return 0f;
        GoldInfoInit();
        // The gold text is refreshed before the list is filled for this box level.
        GameMgr.Instance._RewardUI.m_RewardList.RewardListSet(level);

        // Marks the deck busy with 82 until one of the reward buttons removes it.
        GameMgr.Instance._CurDeck.List_CorCheck.Add(82);

        GameMgr.Instance.SelectOfShowCardID = 0;

        // Every shown card is reset so that none stays selected under the list.
        for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
            GameMgr.Instance._CurDeck.ShowCardList[i].StateReset();

        GameMgr.Instance._ScreenScroll.ScreenScrollLock(300);

        GameMgr.Instance.UI_ExitException = true;
        GameMgr.Instance._SfxMgr.PlaySfx(61);
        // SetAsLastSibling draws the list above its siblings.
        GameMgr.Instance._RewardUI.m_RewardList.transform.SetAsLastSibling();
        GameMgr.Instance._RewardUI.m_RewardList.gameObject.SetActive(true);
        GameMgr.Instance._RewardUI.m_RewardList.Img_Fade.enabled = true;
        // Pauses the game. Each reward button restores SaveTimeScale.
        Func.Instance.SetTimeScale(0f);
    }
    public void GameOverSet()
    {
        // Kills a pending list opening, then lets each spawned box handle game over.
        Timing.KillCoroutines(_corhandle);
        for(int i = 0; i< List_RewardBoxUI.Count; i++)
        {
            List_RewardBoxUI[i].GameOverSet();
        }
    }
}
