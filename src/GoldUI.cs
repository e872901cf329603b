/*
 * Keeps the player's gold and the timed tax income, shows both in UI texts, and tallies gains and
 * losses by GoldType into the ATT_ counters. Awake registers the component with GameMgr, resets
 * the counters, sets the starting tax values and adds the starting gold. Start then launches
 * TaxSystem, which every m_TaxTime seconds recomputes the tax and credits it through SetGoldValue.
 * SetGoldValue applies the Treasurer bonus, records the change with ATT_Save, caps and shows the
 * total in UpdateGoldTxt, then updates the deck and hero ability. Tax can be held by counted
 * pauses, by a timed pause, or stopped until TaxResume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MEC;

public class GoldUI : MonoBehaviour
{
    [HideInInspector]
    public int m_GoldValue;
    [HideInInspector]
    public int ATT_PlusGoldSum;

    [SerializeField]
    private GameObject Obj_InfoBox;
    [SerializeField]
    private Animator Ani_GoldIcon;
    
    [HideInInspector]
    public int m_TaxValue;
    [HideInInspector]
    public int m_TaxMulti;
    /// <summary>
    /// Tax actually credited each tick, recomputed by TaxTextUpdate and clamped to 0..999.
    /// </summary>
    private int m_ShowTaxValue;
    public Text Txt_Gold;
    public Text Txt_Tax;
    private CoroutineHandle m_corhandle;
    private CoroutineHandle m_corhandle2;
    [HideInInspector]
    public Vector3 Pos_CityHall;
    [HideInInspector]
    public Transform Tf;
    [HideInInspector]
    public float m_TaxTime;
    /// <summary>
    /// Number of active PauseTaxSystem() calls. The tax loop resumes only when this returns to
    /// zero.
    /// </summary>
    [HideInInspector]
    public int m_TaxLockNum;

    [SerializeField]
    private int Ins_StartGold;

    [HideInInspector]
    public bool m_TutorialEvent = true;
    [HideInInspector]
    public bool m_TaxSystem = true;
    #region [ ATT Tax ]
    [HideInInspector]
    public int ATT_SumPlus;
    [HideInInspector]
    public int ATT_SumMinus;
    [HideInInspector]
    public int ATT_BuildPlus;
    [HideInInspector]
    public int ATT_BoxPlus;
    [HideInInspector]
    public int ATT_TaxPlus;
    [HideInInspector]
    public int ATT_CardPlus;
    [HideInInspector]
    public int ATT_CardMinus;
    [HideInInspector]
    public int ATT_ExceptPlus;
    [HideInInspector]
    public int ATT_ExceptMinus;
    [HideInInspector]
    public int ATT_LeaderPlus;
    [HideInInspector]
    public int ATT_EventPlus;
    [HideInInspector]
    public int ATT_EventMinus;
    [HideInInspector]
    public int ATT_BuyMinus;
    [HideInInspector]
    public int ATT_EnemyPlus;
    [HideInInspector]
    public int ATT_DrawMinus;
    
    [HideInInspector]
    public Dictionary<GoldType, int> Dic_ATT_Build = new Dictionary<GoldType, int>();
    #endregion

    private void Awake()
    {
        // Registering in Awake lets other components reach this instance through
        // GameMgr.Instance._GoldUI.
        GameMgr.Instance._GoldUI = this;

        ATT_Init();

        Tf = transform;
        Pos_CityHall = new Vector3(0.2f, 2.5f, 0.0f);

        m_TaxMulti = 1;
        m_TaxValue = 5;
        m_TaxTime = 5.0f;

        m_ShowTaxValue = m_TaxValue;

        // With no starting gold set in the inspector, 5000 is added without going through
        // ATT_Save, so it does not appear in the ATT_ counters. A configured amount is recorded as
        // an Except gain.
        if (Ins_StartGold == 0)
        {
            m_GoldValue += 5000;
            Txt_Gold.text = m_GoldValue.ToString();
        }
        else
        {
            ATT_Save(Ins_StartGold, GoldType.Except);
            m_GoldValue += Ins_StartGold;

            Txt_Gold.text = m_GoldValue.ToString();
        }

        TaxTextUpdate();
    }

    private void Start()
    {
        // The handle is kept so the pause, resume and kill methods can target this loop.
        m_corhandle = Timing.RunCoroutine(TaxSystem());
    }

    /// <summary>
    /// Ignores a change that is zero, that would leave gold negative, or that comes after game
    /// over. The Treasurer bonus scales gains only and rounds up: 10 gold with a bonus of 0.15
    /// gives CeilToInt(11.5) = 12.
    /// </summary>
    public void SetGoldValue(int value, GoldType _type)
    {
        if (value != 0 && m_GoldValue + value >= 0 && !GameMgr.Instance._EventMgr.m_GameOver)
        {
            if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Treasurer) && value > 0)
            {
                value = Mathf.CeilToInt(value * (1.0f + GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Treasurer)));
            }

            // The counters get the bonus-adjusted amount before UpdateGoldTxt applies its 99999
            // cap, so they can exceed the gold actually kept.
            ATT_Save(value, _type);
            m_GoldValue += value;
            if (value > 0)
            {
                ATT_PlusGoldSum += value;
            }


            UpdateGoldTxt();

            #region [ Hero Hunter ]
            GameMgr.Instance._HeroAbility.MerchantValueCheck();
            #endregion
            GameMgr.Instance._CurDeck.DrawCostTxtColorSet();
            GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);
        }

    }

    /// <summary>
    /// Works like the overload above, but also plays sound 60 and shows a gold popup at pos with
    /// the adjusted value. Draw cost colours are refreshed here even when the change is rejected.
    /// </summary>
    public void SetGoldValue(int value, Vector3 pos, GoldType _type)
    {
        if (value != 0 && m_GoldValue + value >= 0 && !GameMgr.Instance._EventMgr.m_GameOver)
        {
            GameMgr.Instance._SfxMgr.PlaySfx(60);

            if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Treasurer) && value > 0)
            {
                value = Mathf.CeilToInt(value * (1.0f + GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Treasurer)));
            }
            ATT_Save(value, _type);
            m_GoldValue += value;
            if (value > 0)
            {
                ATT_PlusGoldSum += value;
            }


            UpdateGoldTxt();


            #region [ Hero Hunter ]
            GameMgr.Instance._HeroAbility.MerchantValueCheck();
            #endregion
            GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);
            GameMgr.Instance._BEffectMgr.ActiveGoldBonus(pos, value);
        }
        GameMgr.Instance._CurDeck.DrawCostTxtColorSet();
    }

    private void UpdateGoldTxt()
    {
        // Only totals above 99999 reach the achievement code, which unlocks achievement 6 either
        // through Steam or through the local save flag. The total is then clamped to 99999.
        if (m_GoldValue > 99999)
        {
            #region ACH_UNLOCK_ABILITY
            if (SteamManager.m_SteamEnable)
            {
                if (!SteamAchievements.Instance.IsAchComplete(6) && (m_GoldValue >= 99999))
                {
                    SteamAchievements.Instance.UnLockAch(6);
                }
            }
            else
            {
                if (SaveData.Instance.m_SaveData.AchievmentLock[6] && (m_GoldValue >= 99999))
                {
                    SaveData.Instance.m_SaveData.AchievmentLock[6] = false;
                }
            }
            #endregion
            m_GoldValue = 99999;
            Txt_Gold.text = "99999";

        }
        else
        {
            Txt_Gold.text = m_GoldValue.ToString();
        }
    }

    /// <summary>
    /// The check compares the shown value with m_TaxValue * m_TaxMulti, so the value is also
    /// recomputed whenever the LandOwner bonus or the 0/999 clamp made them differ. For example,
    /// base 5 with multiplier 2 gives 10, but 3 buildings at 2 each show 16, so the value is
    /// refreshed.
    /// </summary>
    public int GetCurTaxValue()
    {
        if (m_ShowTaxValue != m_TaxValue + (m_TaxValue * (m_TaxMulti - 1)))
        {
            TaxTextUpdate();
        }

        if (m_ShowTaxValue < 0)
        {
            return 0;
        }
        else
        {
            return m_ShowTaxValue;
        }
    }

    /// <summary>
    /// Returns true when gold covers the cost exactly or better; for example, 100 gold and a cost
    /// of 100 is allowed. A negative cost is logged and refused.
    /// </summary>
    public bool GoldEnableCheck(int cost)
    {
        if (cost >= 0)
        {
            if (m_GoldValue - cost < 0)
            {
                //구입하려는것의 값어치보다 골드가 적을경우
                return false;
            }
            else
            {
                //구입 가능할 경우
                return true;
            }
        }
        else
        {
            Log_Controller.ErLog("Error : ( cost = " + cost + " )");
            return false;
        }
    }

    /// <summary>
    /// Same as above, but also shows the alarm idx when gold is short.
    /// </summary>
    public bool GoldEnableCheck(int cost, Mid_Alarm idx)
    {
        if (cost >= 0)
        {
            if (m_GoldValue - cost < 0)
            {
                //구입하려는것의 값어치보다 골드가 적을경우
                GameMgr.Instance._AlarmMgr.TxtAlarmSet(idx);
                return false;
            }
            else
            {
                //구입 가능할 경우
                return true;
            }
        }
        else
        {
            Log_Controller.ErLog("Error : ( cost = " + cost + " )");
            return false;
        }
    }

    /// <summary>
    /// Tests only the base tax after adding cost; the multiplier and the LandOwner bonus are not
    /// considered.
    /// </summary>
    public bool TaxEnableCheck(int cost)
    {
        if (m_TaxValue + cost >= 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// No bounds are applied here, and the method returns true in every case.
    /// </summary>
    public bool TaxValueUpdate(int value)
    {
        m_TaxValue += value;

        TaxTextUpdate();

        return true;
    }

    public void TaxTextUpdate()
    {
        // Equals m_TaxValue * m_TaxMulti. For example, base 5 with multiplier 3 gives 5 + 5*2 =
        // 15, and LandOwner with 4 buildings at 1 each raises it to 19.
        m_ShowTaxValue = m_TaxValue + (m_TaxValue * (m_TaxMulti - 1));

        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.LandOwner))
        {
            m_ShowTaxValue += GameMgr.Instance._BuildingMgr.List_Building.Count * GameMgr.Instance._AdvisorUI.GetValueA(Advisor.LandOwner);
        }

        if (m_ShowTaxValue < 0)
        {
            m_ShowTaxValue = 0;
        }

        if (m_ShowTaxValue > 999)
        {
            m_ShowTaxValue = 999;
            Txt_Tax.text = "+999";
        }
        else if (m_ShowTaxValue > 0)
        {
            Txt_Tax.text = "+" + m_ShowTaxValue;
        }
        else if (m_ShowTaxValue <= 0)
        {
            Txt_Tax.text = "+0";
        }

    }

    /// <summary>
    /// Each loop waits before paying, so the first payout comes m_TaxTime after the start.
    /// m_TaxTime is read on every pass, and game over is checked only after a payout.
    /// </summary>
    IEnumerator<float> TaxSystem()
    {
        while (!GameMgr.Instance._EventMgr.m_GameOver)
        {
            yield return Timing.WaitForSeconds(m_TaxTime);

            // Recomputing before paying keeps the LandOwner building count current; a tax of zero
            // is ignored by SetGoldValue.
            TaxTextUpdate();

            SetGoldValue(m_ShowTaxValue, Pos_CityHall, GoldType.Tax);
        }

        yield break;
    }

    /// <summary>
    /// The timed pause does not raise m_TaxLockNum, and its resume only runs when no counted
    /// pause is active. When timed pauses overlap, the first one to expire resumes the tax while
    /// other timed pauses are still active.
    /// </summary>
    public void PauseTaxSystem(float time)
    {
        Timing.PauseCoroutines(m_corhandle);
        m_corhandle2 = Timing.RunCoroutine(PauseTaxSystemC(time));
    }

    /// <summary>
    /// A counted pause; each call is balanced by one ResumeTaxSystem.
    /// </summary>
    public void PauseTaxSystem()
    {
        m_TaxLockNum++;
        Timing.PauseCoroutines(m_corhandle);
    }

    public void ResumeTaxSystem()
    {
        m_TaxLockNum--;
        // Resumes only at exactly zero. A resume without a matching pause takes the count below
        // zero, and later matched pairs then leave it non-zero.
        if (m_TaxLockNum == 0)
        {
            Timing.ResumeCoroutines(m_corhandle);
        }
    }

    IEnumerator<float> PauseTaxSystemC(float time)
    {
        yield return Timing.WaitForSeconds(time);
        if (m_TaxLockNum == 0)
        {
            Timing.ResumeCoroutines(m_corhandle);
        }
        yield break;
    }

    /// <summary>
    /// The reward is hunt bonus plus unit cost, multiplied when m_HuntBonusCheck is set: a bonus of
    /// 2 plus a cost of 8, with a multiplier of 2, gives 20. The popup gets a small random vertical
    /// offset, and for Enemy6 it is also raised by 3.5.
    /// </summary>
    public void GetEnemyGold(GameUnit _unit)
    {
        int _value = 0;
        
        if (!GameMgr.Instance._ProductMgr.m_HuntBonusCheck)
        {
            _value = GameMgr.Instance._ProductMgr.m_HuntBonusValue + _unit.m_Cost;
        }
        else
        {
            _value = (GameMgr.Instance._ProductMgr.m_HuntBonusValue + _unit.m_Cost) * GameMgr.Instance._ProductMgr.m_HuntBonusMul;
        }

        if (_unit.m_Index == UnitKind.Enemy6)
        {
            GameMgr.Instance._GoldUI.SetGoldValue(_value,
                new Vector3(_unit.m_Tf.position.x, _unit.m_Tf.position.y + 3.5f + Random.Range(-0.1f, 0.1f), _unit.m_Tf.position.z),
                GoldType.Enemy);
        }
        else
        {
            GameMgr.Instance._GoldUI.SetGoldValue(_value,
                new Vector3(_unit.m_Tf.position.x, _unit.m_Tf.position.y + Random.Range(-0.1f, 0.1f), _unit.m_Tf.position.z),
                GoldType.Enemy);
        }
    }

    /// <summary>
    /// Kills the tax loop and the pending timed resume, so no pause or resume restarts the loop;
    /// only TaxResume starts a new one.
    /// </summary>
    public void TaxPauseAllTime()
    {
        Timing.KillCoroutines(m_corhandle);
        Timing.KillCoroutines(m_corhandle2);
        Txt_Tax.text = "+0";
        m_TaxSystem = false;
    }

    public void TaxResume()
    {
        m_TaxSystem = true;
        // A new loop with a new handle; the one ended by TaxPauseAllTime is not reused.
        m_corhandle = Timing.RunCoroutine(TaxSystem());
    }

    public void GameOverSet()
    {
        Timing.KillCoroutines(m_corhandle);
        Timing.KillCoroutines(m_corhandle2);
    }

    private void ATT_Init()
    {
        ATT_SumPlus = ATT_SumMinus = 0;
        ATT_BuildPlus = 0;
        ATT_BoxPlus = 0;
        ATT_TaxPlus = 0;
        ATT_CardPlus = ATT_CardMinus = 0;
        ATT_ExceptPlus = ATT_ExceptMinus = 0;
        ATT_LeaderPlus = 0;
        ATT_EventPlus = ATT_EventMinus = 0;
        ATT_BuyMinus = 0;
        ATT_EnemyPlus = 0;
        ATT_DrawMinus = 0;
    }

    /// <summary>
    /// The int is cast straight to GoldType.
    /// </summary>
    public void ATT_BuildCheck(int _type)
    {
        if (!Dic_ATT_Build.ContainsKey((GoldType)_type))
        {
            Dic_ATT_Build.Add((GoldType)_type, 0);
        }
    }

    /// <summary>
    /// Gains add to ATT_SumPlus and to one category; CardAndTax adds to both card and tax, so the
    /// categories can sum to more than ATT_SumPlus. Zero and negative values take the loss branch,
    /// and types with no loss counter, such as Tax, change only ATT_SumMinus.
    /// </summary>
    public void ATT_Save(int value, GoldType _type)
    {
        if (value > 0)
        {
            ATT_SumPlus += value;

            // Any GoldType numbered below 100 counts as building income.
            if ((int)_type < 100)
            {
                ATT_BuildPlus += value;
            }
            else if (_type == GoldType.Card)
            {
                ATT_CardPlus += value;
            }
            else if (_type == GoldType.Tax)
            {
                ATT_TaxPlus += value;
            }
            else if (_type == GoldType.CardAndTax)
            {
                ATT_CardPlus += value;
                ATT_TaxPlus += value;
            }
            else if (_type == GoldType.Except)
            {
                ATT_ExceptPlus += value;
            }
            else if (_type == GoldType.Enemy)
            {
                ATT_EnemyPlus += value;
            }
            else if (_type == GoldType.Box)
            {
                ATT_BoxPlus += value;
            }
            else if (_type == GoldType.Leader)
            {
                ATT_LeaderPlus += value;
            }
            else if (_type == GoldType.Event)
            {
                ATT_EventPlus += value;
            }
        }
        else
        {
            // Losses are stored as positive amounts: -30 of Buy adds 30 to ATT_SumMinus and 30 to
            // ATT_BuyMinus.
            value *= -1;

            ATT_SumMinus += value;

            if (_type == GoldType.Card)
            {
                ATT_CardMinus += value;
            }
            else if (_type == GoldType.Except)
            {
                ATT_ExceptMinus += value;
            }
            else if (_type == GoldType.Event)
            {
                ATT_EventMinus += value;
            }
            else if (_type == GoldType.Buy)
            {
                ATT_BuyMinus += value;
            }
            else if (_type == GoldType.Draw)
            {
                ATT_DrawMinus += value;
            }
        }
    }

    /// <summary>
    /// Shows the info box; PointerExit hides it again.
    /// </summary>
    public void PointerEnter()
    {
        Obj_InfoBox.SetActive(true);
    }

    public void PointerExit()
    {
        Obj_InfoBox.SetActive(false);
    }
}
