/*
 * Applies production card effects when a card is used. ProductEffect shows a use effect above the
 * card, then dispatches on the card's index. Some effects pay gold or change cards at once; others
 * register an EffectActive delegate with the slot manager that runs later, and most of those
 * subtract the card's population cost when they run. The hunt bonus, hunt multiplier and
 * experiment gold are shared totals that card effects raise on use and that their delegates lower
 * again. Two effects run as MEC coroutines that wait before acting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MEC;

public class ProductMgr : MonoBehaviour
{
    [SerializeField]
    GameObject pf_Mineral;

    [HideInInspector]
    public float m_HuntTime;
    /// <summary>
    /// Raised by each index 8 card on use and lowered by the same amount when its delegate runs.
    /// </summary>
    [HideInInspector]
    public int m_HuntBonusValue;
    /// <summary>
    /// Set true when an index 10 card is used and false when any index 10 delegate runs.
    /// </summary>
    [HideInInspector]
    public bool m_HuntBonusCheck;
    /// <summary>
    /// Starts at 1. Each index 10 card multiplies it on use and divides it back in its delegate:
    /// values 2 and 3 give 6, and the delegate for 2 leaves 3.
    /// </summary>
    [HideInInspector]
    public int m_HuntBonusMul;
    /// <summary>
    /// Total added by index 87 cards on use and removed again when each card's delegate runs.
    /// </summary>
    [HideInInspector]
    public int m_ExperiementGold;

    void Awake()
    {
        // The multiplier must start at 1, not 0, so index 10 cards can scale it by multiplication.
        m_ExperiementGold = 0;
        m_HuntBonusValue = 0;
        m_HuntBonusMul = 1;
        GameMgr.Instance._ProductMgr = this;
    }

    public void ProductEffect(Card _card)
    {
        // Every card gets this use effect, 0.8 units above it on the z = 0 plane, including
        // indices with no case below.
        GameMgr.Instance._BEffectMgr.ActiveUseEffect(new Vector3(_card.m_Tf.position.x, _card.m_Tf.position.y + 0.8f, 0f));

        // Indices 1 and 4 share ProductEffect1. Any index not listed gets only the use effect.
        if (_card.m_Info.Index == 1)
            ProductEffect1(_card);
        else if (_card.m_Info.Index == 4)
            ProductEffect1(_card);
        else if (_card.m_Info.Index == 6)
            Timing.RunCoroutine(ProductEffect6(_card));
        else if (_card.m_Info.Index == 7)
            Timing.RunCoroutine(ProductEffect7(_card));
        else if (_card.m_Info.Index == 8)
            ProductEffect8(_card);
        else if (_card.m_Info.Index == 10)
            ProductEffect10(_card);
        else if (_card.m_Info.Index == 11)
            ProductEffect11(_card);
        else if (_card.m_Info.Index == 28)
            ProductEffect28(_card);
        else if (_card.m_Info.Index == 29)
            ProductEffect29(_card);
        else if (_card.m_Info.Index == 31)
            ProductEffect31(_card);
        else if (_card.m_Info.Index == 32)
            ProductEffect32(_card);
        else if (_card.m_Info.Index == 33)
            ProductEffect33(_card);
        else if (_card.m_Info.Index == 34)
            ProductEffect34(_card);
        else if (_card.m_Info.Index == 35)
            ProductEffect35(_card);
        else if (_card.m_Info.Index == 37)
            ProductEffect37(_card);
        else if (_card.m_Info.Index == 45)
            ProductEffect45(_card);
        else if (_card.m_Info.Index == 62)
            ProductEffect62(_card);
        else if (_card.m_Info.Index == 68)
            ProductEffect68(_card);
        else if (_card.m_Info.Index == 72)
            ProductEffect72(_card);
        else if (_card.m_Info.Index == 76)
            ProductEffect76(_card);
        else if (_card.m_Info.Index == 87)
            ProductEffect87(_card);
        else if (_card.m_Info.Index == 95)
            ProductEffect95(_card);
        else if (_card.m_Info.Index == 130)
            ProductEffect130(_card);
    }

    /// <summary>
    /// Defers a payout to the slot. When the delegate runs it subtracts the population cost and
    /// pays Effect_ValueA, raised by the Farmer advisor's value when that advisor is present and
    /// rounded up.
    /// </summary>
    void ProductEffect1(Card _card)
    {
        System.DateTime x = System.DateTime.Now;

        // The values are copied into locals now, so the delegate pays what the card held at use.
        int value = _card.m_Info.Effect_ValueA;
        int pop = _card.m_Info.PopCost;
        EffectActive _effect = (Card card) =>
                {
                    float mul = 1f;
                    GameMgr.Instance._PopUI.SetPopNum(-pop);
                    if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Farmer))
                        mul += GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Farmer);
                    // Example: value 10 with a Farmer value of 0.25 gives mul 1.25 and pays
                    // CeilToInt(12.5) = 13.
                    GameMgr.Instance._GoldUI.SetGoldValue(Mathf.CeilToInt(value * mul), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Card);
                };
        GameMgr.Instance._SlotMgr.SlotSet(_card, _effect);
    }

    /// <summary>
    /// Locks the shown cards, pays stable gold, drops Effect_ValueA random shown cards, unlocks and
    /// lays out the hand, then registers the same Farmer-boosted payout as ProductEffect1 using
    /// Effect_ValueB.
    /// </summary>
    IEnumerator<float> ProductEffect6(Card _card)
    {
        int pop = _card.m_Info.PopCost;
        int value = _card.m_Info.Effect_ValueB;
        GameMgr.Instance._CurDeck.ShowCardLock(true);
        yield return Timing.WaitForSeconds(0.2f);
        // Every stable counts at the first stable's Effect_ValueA: 5 × 3 stables × this card's 2
        // pays 30. With no stables, nothing is paid and the list is not indexed.
        int stable_mul = GameMgr.Instance._BuildingMgr.List_Stable.Count;
        if (stable_mul != 0)
            GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._BuildingMgr.List_Stable[0].m_CardInfo.Effect_ValueA * stable_mul * _card.m_Info.Effect_ValueA, GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Stable); ;
        for (int i = 0; i < _card.m_Info.Effect_ValueA; i++)
        {
            // Each pass drops one shown card picked at random, and this card is not excluded from
            // the pick.
            GameMgr.Instance._CurDeck.CardShowToDrop(GameMgr.Instance._CurDeck.ShowCardList[Random.Range(0, GameMgr.Instance._CurDeck.ShowCardList.Count)], false);
        }
        yield return Timing.WaitForSeconds(0.5f);
        // The hand stays locked through the drops and the half-second wait before it is unlocked
        // and repositioned.
        GameMgr.Instance._CurDeck.ShowCardLock(false);
        GameMgr.Instance._CurDeck.SetCardPos(true);

        EffectActive _effect = (Card card) =>
                {
                    float mul = 1f;
                    GameMgr.Instance._PopUI.SetPopNum(-pop);
                    if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Farmer))
                        mul += GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Farmer);
                    System.DateTime x = System.DateTime.Now;
                    GameMgr.Instance._GoldUI.SetGoldValue(Mathf.CeilToInt(value * mul), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Card);
                };
        GameMgr.Instance._SlotMgr.SlotSet(_card, _effect);
    }

    /// <summary>
    /// Waits until CorCheck is true and no swap draw is pending, then pays Effect_ValueA percent of
    /// the summed current cost of the other shown cards and drops all cards, passing this card to
    /// AllCardDrop.
    /// </summary>
    IEnumerator<float> ProductEffect7(Card _card)
    {
        // Example: Effect_ValueA 30 gives 0.3, and other cards costing 10 and 20 pay (int)(30 ×
        // 0.3) = 9.
        float per = _card.m_Info.Effect_ValueA * 0.01f;
        // The wait polls once per frame, and the cost is summed only afterwards, so it reflects
        // the hand at that moment.
        while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck())
        {
            yield return 0f;
        }
        GameMgr.Instance._SfxMgr.PlaySfx(66);
        float gold = 0f;
        for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
        {
            if (GameMgr.Instance._CurDeck.ShowCardList[i] != _card)
                gold += GameMgr.Instance._CurDeck.ShowCardList[i].m_CurCost;
        }
        gold *= per;
        GameMgr.Instance._CurDeck.AllCardDrop(_card);
        // The cast truncates, so 8.7 gold pays 8.
        GameMgr.Instance._GoldUI.SetGoldValue((int)gold, new Vector3(_card.m_Tf.position.x, _card.m_Tf.position.y + 2.2f), GoldType.Card);
    }

    /// <summary>
    /// Adds Effect_ValueA to the hunt bonus now, and the delegate subtracts the same captured
    /// amount, restoring the earlier total.
    /// </summary>
    void ProductEffect8(Card _card)
    {
        int value = _card.m_Info.Effect_ValueA;
        EffectActive _effect = (Card card) =>
        {
            m_HuntBonusValue -= value;
        };
        GameMgr.Instance._SlotMgr.SlotSet(_card, _effect);
        m_HuntBonusValue += value;
    }

    /// <summary>
    /// Multiplies the hunt multiplier by Effect_ValueA and sets the check flag, and the delegate
    /// divides by the same value and clears the flag.
    /// </summary>
    void ProductEffect10(Card _card)
    {
        int value = _card.m_Info.Effect_ValueA;
        EffectActive _effect = (Card card) =>
        {
            m_HuntBonusMul /= value;
            m_HuntBonusCheck = false;
        };
        GameMgr.Instance._SlotMgr.SlotSet(_card, _effect);
        m_HuntBonusCheck = true;
        m_HuntBonusMul *= value;
    }

    /// <summary>
    /// Takes all current gold now and defers a payout of that captured amount times Effect_ValueA.
    /// For example, 50 gold with value 2 returns 100 when the delegate runs, after the population
    /// cost is subtracted.
    /// </summary>
    void ProductEffect11(Card _card)
    {
        int gold = GameMgr.Instance._GoldUI.m_GoldValue;
        int pop = _card.m_Info.PopCost;
        int value = _card.m_Info.Effect_ValueA;

        EffectActive _effect = (Card card) =>
        {
            GameMgr.Instance._PopUI.SetPopNum(-pop);
            GameMgr.Instance._GoldUI.SetGoldValue(gold * value, GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Card);
        };
        GameMgr.Instance._SlotMgr.SlotSet(_card, _effect);

        // The gold is deducted only after the slot is set, shown 2 units above the card.
        GameMgr.Instance._GoldUI.SetGoldValue(-gold, new Vector3(_card.m_Tf.position.x, _card.m_Tf.position.y + 2f), GoldType.Card);
    }

    void ProductEffect28(Card _card)
    {
        // Passes the card's position and info to NogadaEffect, and no gold is paid here.
        GameMgr.Instance._BEffectMgr.NogadaEffect(_card.m_Tf.position, _card.m_Info);
    }

    /// <summary>
    /// Pays Effect_ValueA now, then raises Effect_ValueA by Effect_ValueB on every index 29 card in
    /// the current deck, the shown cards and the drop pile, refreshing each.
    /// </summary>
    public void ProductEffect29(Card _card)
    {
        GameMgr.Instance._GoldUI.SetGoldValue(_card.m_Info.Effect_ValueA, new Vector3(_card.m_Tf.position.x, _card.m_Tf.position.y + 2f), GoldType.Card);
        // The payout uses the value before the increase. If this card is in one of the lists, it
        // grows too, so with Effect_ValueB 2 uses pay 3, then 5.
        for (int i = 0; i < GameMgr.Instance._CurDeck.CurCardList.Count; i++)
        {
            if (GameMgr.Instance._CurDeck.CurCardList[i].m_Info.Index == 29)
            {
                GameMgr.Instance._CurDeck.CurCardList[i].m_Info.Effect_ValueA += _card.m_Info.Effect_ValueB;
                GameMgr.Instance._CurDeck.CurCardList[i].CardUpdate();
            }
        }

        for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
        {
            if (GameMgr.Instance._CurDeck.ShowCardList[i].m_Info.Index == 29)
            {
                GameMgr.Instance._CurDeck.ShowCardList[i].m_Info.Effect_ValueA += _card.m_Info.Effect_ValueB;
                GameMgr.Instance._CurDeck.ShowCardList[i].CardUpdate();
            }
        }

        for (int i = 0; i < GameMgr.Instance._DropDeck.DropCardList.Count; i++)
        {
            if (GameMgr.Instance._DropDeck.DropCardList[i].m_Info.Index == 29)
            {
                GameMgr.Instance._DropDeck.DropCardList[i].m_Info.Effect_ValueA += _card.m_Info.Effect_ValueB;
                GameMgr.Instance._DropDeck.DropCardList[i].CardUpdate();
            }
        }
    }

    public void ProductEffect31(Card _card)
    {
        // Pays Effect_ValueA per shown card: 4 shown cards at 5 each pay 20.
        GameMgr.Instance._GoldUI.SetGoldValue(_card.m_Info.Effect_ValueA * GameMgr.Instance._CurDeck.ShowCardList.Count, new Vector3(_card.m_Tf.position.x, _card.m_Tf.position.y + 2f), GoldType.Card);
    }

    /// <summary>
    /// Counts shown cards with this card's index and pays Effect_ValueA for each. With none,
    /// SetGoldValue is still called with 0.
    /// </summary>
    public void ProductEffect32(Card _card)
    {
        int cnt = 0;
        for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
        {
            if (GameMgr.Instance._CurDeck.ShowCardList[i].m_Info.Index == _card.m_Info.Index)
                cnt++;
        }
        GameMgr.Instance._GoldUI.SetGoldValue(cnt * _card.m_Info.Effect_ValueA, new Vector3(_card.m_Tf.position.x, _card.m_Tf.position.y + 2f), GoldType.Card);
    }

    public void ProductEffect33(Card _card)
    {
        // Integer Random.Range(1, 101) returns 1 to 100, so Effect_ValueA is a percent chance: 25
        // succeeds on rolls 1 to 25 and then pays the current tax value times Effect_ValueB.
        if (Random.Range(1, 101) <= _card.m_Info.Effect_ValueA)
        {
            GameMgr.Instance._SfxMgr.PlaySfx(45);
            GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._GoldUI.GetCurTaxValue() * _card.m_Info.Effect_ValueB, new Vector3(_card.m_Tf.position.x, _card.m_Tf.position.y + 2f), GoldType.Card);
        }
    }

    public void ProductEffect34(Card _card)
    {
        int pop = _card.m_Info.PopCost;
        int elseCouple = _card.m_Info.Effect_ValueC;
        int multi = _card.m_Info.Effect_ValueA;
        // The snapshot must be taken before the pause below, because the delegate uses it to
        // decide whether to resume.
        bool paused = GameMgr.Instance._GoldUI.m_TaxSystem;
        EffectActive _effect = (Card card) =>
        {
            GameMgr.Instance._PopUI.SetPopNum(-pop);
            if (paused)
                GameMgr.Instance._GoldUI.ResumeTaxSystem();
        };
        GameMgr.Instance._SlotMgr.SlotSet(_card, _effect);
        // Tax is paused and paid out at once only when running; the slot effect resumes only a
        // pause made here.
        if (GameMgr.Instance._GoldUI.m_TaxSystem)
        {
            GameMgr.Instance._GoldUI.PauseTaxSystem();
            GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._GoldUI.GetCurTaxValue() * multi, new Vector3(_card.m_Tf.position.x, _card.m_Tf.position.y + 2f), GoldType.CardAndTax);
        }
    }

    /// <summary>
    /// While tax runs, multiplies the tax multiplier by Effect_ValueA and refreshes its text. The
    /// delegate divides it back only if tax was running at use, and refreshes the text either way.
    /// </summary>
    void ProductEffect35(Card _card)
    {
        int pop = _card.m_Info.PopCost;
        // It is captured before any change, so the delegate undoes only a multiplication made
        // here.
        bool applied = GameMgr.Instance._GoldUI.m_TaxSystem;
        int multi = _card.m_Info.Effect_ValueA;

        EffectActive _effect = (Card card) =>
        {
            GameMgr.Instance._PopUI.SetPopNum(-pop);
            if (applied)
                GameMgr.Instance._GoldUI.m_TaxMulti /= multi;
            GameMgr.Instance._GoldUI.TaxTextUpdate();
        };
        GameMgr.Instance._SlotMgr.SlotSet(_card, _effect);

        if (GameMgr.Instance._GoldUI.m_TaxSystem)
        {
            GameMgr.Instance._GoldUI.m_TaxMulti *= multi;
            GameMgr.Instance._GoldUI.TaxTextUpdate();
        }
    }

    /// <summary>
    /// Defers a Farmer-boosted payout like ProductEffect1, plus Effect_ValueB extra draws added to
    /// m_PlusDraw.
    /// </summary>
    public void ProductEffect37(Card _card)
    {
        int pop = _card.m_Info.PopCost;
        int value = _card.m_Info.Effect_ValueA;
        int addDraw = _card.m_Info.Effect_ValueB;
        EffectActive _effect = (Card card) =>
        {
            // A fresh id stays in List_CorCheck while the delegate runs and is removed at its end.
            int id = GameMgr.Instance.GetCorID();
            GameMgr.Instance._CurDeck.List_CorCheck.Add(id);
            float mul = 1f;
            if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Farmer))
                mul += GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Farmer);
            System.DateTime x = System.DateTime.Now;
            
            GameMgr.Instance._PopUI.SetPopNum(-pop);
            GameMgr.Instance._GoldUI.SetGoldValue(Mathf.CeilToInt(value * mul), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Card);
            GameMgr.Instance._CurDeck.m_PlusDraw += addDraw;
            GameMgr.Instance._CurDeck.List_CorCheck.Remove(id);
        };
        GameMgr.Instance._SlotMgr.SlotSet(_card, _effect);
    }

    void ProductEffect45(Card _card)
    {
        // Pays Effect_ValueA per building, and the call is skipped when the product is not
        // positive, such as with no buildings.
        int value = GameMgr.Instance._BuildingMgr.List_Building.Count * _card.m_Info.Effect_ValueA;
        if (value > 0)
            GameMgr.Instance._GoldUI.SetGoldValue(value, new Vector3(_card.m_Tf.position.x, _card.m_Tf.position.y + 2f), GoldType.Card);
    }

    void ProductEffect62(Card _card)
    {
        // Adds Effect_ValueA to the discount of every card in the current deck and refreshes it,
        // so repeated uses stack.
        for (int i = 0; i < GameMgr.Instance._CurDeck.CurCardList.Count; i++)
        {
            GameMgr.Instance._CurDeck.CurCardList[i].m_Discount += _card.m_Info.Effect_ValueA;
            GameMgr.Instance._CurDeck.CurCardList[i].Refresh();
        }
    }

    void ProductEffect68(Card _card)
    {
        // Flat payout of Effect_ValueA, 2 units above the card.
        GameMgr.Instance._GoldUI.SetGoldValue(_card.m_Info.Effect_ValueA, new Vector3(_card.m_Tf.position.x, _card.m_Tf.position.y + 2f), GoldType.Card);
    }

    void ProductEffect72(Card _card)
    {
        int upgradeCnt = 0;
        // Counts shown cards whose info is marked upgraded: 3 such cards at 4 each pay 12.
        for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
        {
            if (GameMgr.Instance._CurDeck.ShowCardList[i].m_Info.Upgrade)
                upgradeCnt++;
        }
        GameMgr.Instance._GoldUI.SetGoldValue(_card.m_Info.Effect_ValueA * upgradeCnt, new Vector3(_card.m_Tf.position.x, _card.m_Tf.position.y + 2f), GoldType.Card);
    }

    void ProductEffect76(Card _card)
    {
        // Pays Effect_ValueA per card in the current deck list: 20 cards at 2 pay 40.
        int cnt = GameMgr.Instance._CurDeck.CurCardList.Count;
        cnt *= _card.m_Info.Effect_ValueA;
        GameMgr.Instance._GoldUI.SetGoldValue(cnt, new Vector3(_card.m_Tf.position.x, _card.m_Tf.position.y + 2f), GoldType.Card);
    }

    /// <summary>
    /// Raises experiment gold by Effect_ValueA now. The delegate removes the same captured amount
    /// and subtracts the population cost.
    /// </summary>
    void ProductEffect87(Card _card)
    {
        int plusGold = _card.m_Info.Effect_ValueA;
        int pop = _card.m_Info.PopCost;
        m_ExperiementGold += plusGold;
        EffectActive _effect = (Card card) =>
        {
            m_ExperiementGold -= plusGold;
            GameMgr.Instance._PopUI.SetPopNum(-pop);
        };
        GameMgr.Instance._SlotMgr.SlotSet(_card, _effect);
    }

    /// <summary>
    /// Pays the current Effect_ValueA when it is positive, then lowers it by Effect_ValueB, floored
    /// at 0. A value of 10 with step 3 pays 10, 7, 4, 1 and then nothing.
    /// </summary>
    void ProductEffect95(Card _card)
    {
        int value = _card.m_Info.Effect_ValueA;
        if (value > 0)
            GameMgr.Instance._GoldUI.SetGoldValue(value, new Vector3(_card.m_Tf.position.x, _card.m_Tf.position.y + 2f), GoldType.Card);
        _card.m_Info.Effect_ValueA  -= _card.m_Info.Effect_ValueB;
        if (_card.m_Info.Effect_ValueA <= 0)
        {
            _card.m_Info.Effect_ValueA = 0;
        }
        // Refreshes the card so it reflects the reduced value.
        _card.CardUpdate();
    }

    void ProductEffect130(Card _card)
    {
        // Pays Effect_ValueA and subtracts Effect_ValueC from the wave manager's altar time, with
        // no lower bound applied here.
        GameMgr.Instance._GoldUI.SetGoldValue(_card.m_Info.Effect_ValueA, new Vector3(_card.m_Tf.position.x, _card.m_Tf.position.y + 2f), GoldType.Card);
        GameMgr.Instance._WaveMgr.m_AltarTime -= _card.m_Info.Effect_ValueC;
    }
}
