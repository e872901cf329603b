// Advisor, event, reward, merchant and treasure-ship jobs of the battle scene, each played from the title
// with typed commands: the advisor offer, fixed and random events (the visitor, the dialog, the sandstorm
// slot), the box a cleared wave drops and its reward list, the merchant and the treasure ship.
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class EventTests
{
    static GameMgr G => GameMgr.Instance;

    // The developer box (EventMgr's cheat box): a number typed into one of its fields, then OK.
    static void Cheat(string field, int value) =>
        Play.Do("set CheatBoxUI." + field + " " + value, "click CheatBoxUI.CheatBoxOKBtn", "wait 1");

    // Kills the wave's enemies with the cheat box as they come until the next cleared-wave reward is counted.
    static void ClearWave()
    {
        int rewards = (int)SceneKit.Get(G._RewardUI, "m_RewardIndex");
        for (int i = 0; i < 150 && (int)SceneKit.Get(G._RewardUI, "m_RewardIndex") == rewards; i++)
        {
            if (Time.timeScale == 0f && G._MonsterInfoBox != null && G._MonsterInfoBox.gameObject.activeSelf) Play.Do("click MonsterInfoBox.OK_Btn");
            Play.Do("click CheatBoxUI.AllEnemyKillBtn", "wait 1");
        }
        Assert.Equal(rewards + 1, (int)SceneKit.Get(G._RewardUI, "m_RewardIndex"));
    }

    // A cleared wave's box opened as a user does: if it is off screen, the edge marker that shows it is clicked
    // (the camera glides to the box), then the box.
    static void OpenBox(RewardBoxUI box)
    {
        var marker = new[] { G._RewardUI.m_TreasureAlarm_Left, G._RewardUI.m_TreasureAlarm_Right }.SingleOrDefault(m => m.gameObject.activeInHierarchy);
        if (marker != null)
        {
            Click(marker.transform.position);
            Play.Do("wait 0.5");
            Assert.Equal(box.transform.position.x, Camera.main.transform.position.x, 1);
        }
        Click(box.transform.position);
        Play.Do("wait 0.5");
    }

    static int DeckSize => G._CurDeck.CurCardList.Count + G._CurDeck.ShowCardList.Count + G._DropDeck.DropCardList.Count;

    [Fact]
    public void AdvisorOfferShowsThreeFreeAdvisorsAndTheClickedOneJoins()
    {
        StartRun();
        var ui = G._AdvisorUI;
        Play.Do("click AdvisorChoice.AdChoiceInit");
        Assert.True(G._AdChoice.Obj_Main.activeSelf);
        var offers = EngineHost.Live<AdvisorBtn>().Select(b => (int)SceneKit.Get(b, "m_AdIndex")).ToList();
        Assert.Equal(3, offers.Distinct().Count());
        Assert.All(offers, i => Assert.InRange(i, 0, 22));
        Assert.Equal(1, SaveData.Instance.m_SaveData.LanguageIndex); // English on a first start: the offer reads its sheet
        Assert.Equal(ui.m_AdvisorDB.sheets[1].list[offers[1]].Name, EngineHost.Live<AdvisorBtn>().ElementAt(1).Txt_InfoName.text);
        // the second one is taken: owned, counted, its icon shown, the offer closed
        Play.Do("click AdvisorBtn#1.PointerClick");
        Assert.True(ui.Arr_Advisor[offers[1]]);
        Assert.Equal(1, ui.Arr_Advisor.Count(a => a));
        Assert.Equal("1", ((UnityEngine.UI.Text)SceneKit.Get(ui, "Txt_AdNum")).text);
        Assert.Single(ui.List_AdIcon);
        Assert.False(G._AdChoice.Obj_Main.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // an owned advisor is never offered again
        for (int i = 0; i < 5; i++)
        {
            Play.Do("click AdvisorChoice.AdChoiceInit");
            Assert.DoesNotContain(offers[1], EngineHost.Live<AdvisorBtn>().Select(b => (int)SceneKit.Get(b, "m_AdIndex")));
            Play.Do("click AdvisorChoice.AdChoiceExit");
        }
        // taken one by one until two are left: the next offer shows those two and must not freeze the game; a click closes it
        System.Func<System.Collections.Generic.List<int>> free = () => Enumerable.Range(0, 23).Where(i => !ui.Arr_Advisor[i]).ToList();
        while (free().Count > 2) Play.Do("click AdvisorChoice.AdChoiceInit", "click AdvisorBtn#0.PointerClick");
        var left = free();
        var offer = new System.Threading.Thread(() => Play.Do("click AdvisorChoice.AdChoiceInit")) { IsBackground = true };
        offer.Start();
        Assert.True(offer.Join(System.TimeSpan.FromSeconds(10)), "the offer froze the game");
        Assert.True(G._AdChoice.Obj_Main.activeSelf);
        Assert.Equal(left, EngineHost.Live<AdvisorBtn>().Take(2).Select(b => (int)SceneKit.Get(b, "m_AdIndex")).OrderBy(i => i));
        Play.Do("click AdvisorBtn#0.PointerClick");
        Assert.False(G._AdChoice.Obj_Main.activeSelf);
        Assert.Single(free());
        // the advisor panel button hides and shows the icons
        bool shown = ui.Img_Dir.enabled;
        Play.Do("click AdvisorUI.BtnClick");
        Assert.Equal(!shown, ui.List_AdIcon[0].gameObject.activeSelf);
        Play.Do("click AdvisorUI.BtnClick");
        Assert.Equal(shown, ui.List_AdIcon[0].gameObject.activeSelf);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void AdvisorEffectsAreAppliedRandomGrantsJoinAndDeleteAllUndoesThem()
    {
        StartRun();
        var ui = G._AdvisorUI;
        float taxTime = G._GoldUI.m_TaxTime;
        int cut = ui.GetValueA(Advisor.TaxCollector);
        Assert.True(cut > 0);
        // the Tax Collector taken through the cheat box shortens the tax period
        Cheat("IpField_AdNum", (int)Advisor.TaxCollector);
        Assert.True(ui.AdvisorCheck(Advisor.TaxCollector));
        Assert.Equal(taxTime - cut, G._GoldUI.m_TaxTime);
        // a swordsman at a wall, then the Revolutionist (free cards), the Worker (shorter build timers, once) and the
        // Dancer (faster units)
        var cards = InHand(12, 12, 17);
        var wall = G._BuildingMgr.List_Wall[0];
        Drag(cards[0], wall.transform.position + Vector3.up * 1.5f);
        var sword = G._PoolMgr.List_OurUnit.Single();
        float speed = sword.m_MoveSpeed;
        var timed = cards[2];
        var db = G._DeckMgr.List_CardDB[17];
        foreach (var a in new[] { Advisor.Revolutionist, Advisor.Worker, Advisor.Dancer }) Cheat("IpField_AdNum", (int)a);
        Assert.Equal("0", timed.m_CardUI.Txt_CardCost.text);
        Assert.Equal(Mathf.CeilToInt(db.Effect_ValueC * (1 - ui.GetPerValueA(Advisor.Worker))), timed.m_Info.Effect_ValueC);
        Assert.Equal(speed * (1 + ui.GetPerValueA(Advisor.Dancer)), sword.m_MoveSpeed, 3);
        // story event 2, first choice: a random advisor joins
        Cheat("IpField_EventNum", 2);
        Assert.Equal(0, G._FixEvent.GetComponentsInChildren<EventBtn>()[0].m_BtnIndex);
        Play.Do("click EventBtn#0.BtnClick");
        Assert.Equal(5, ui.Arr_Advisor.Count(a => a));
        Assert.Equal(5, ui.List_AdIcon.Count);
        // story event 20, second choice: gold, and every advisor's bonus is given back
        Cheat("IpField_EventNum", 20);
        var pick = G._FixEvent.GetComponentsInChildren<EventBtn>()[1];
        Assert.Equal(1, pick.m_BtnIndex);
        int eventGold = G._GoldUI.ATT_EventPlus;
        Play.Do("click EventBtn#1.BtnClick", "wait 1");
        Assert.Equal(taxTime, G._GoldUI.m_TaxTime);
        Assert.Equal(eventGold + pick.m_EffectValue, G._GoldUI.ATT_EventPlus);
        Assert.Equal(db.MouseCost.ToString(), timed.m_CardUI.Txt_CardCost.text);
        Assert.Equal(db.Effect_ValueC, timed.m_Info.Effect_ValueC);
        Assert.Equal(speed, sword.m_MoveSpeed, 3);
        Drag(cards[1], wall.transform.position + Vector3.up * 1.5f);
        Assert.Equal(speed, G._PoolMgr.List_OurUnit.Last().m_MoveSpeed, 3);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void FixedEventPausesShowsItsChoicesAppliesTheChosenOneAndOpensOnce()
    {
        StartRun();
        var frame = G._FixEvent;
        Assert.False(frame.gameObject.activeSelf);
        int deck = DeckSize, houses = AllCards().Count(i => i == 3);
        Cheat("IpField_EventNum", 2);
        Assert.True(frame.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        var row = frame.m_FixEventDB.sheets[SaveData.Instance.m_SaveData.LanguageIndex].list[2];
        Assert.Equal(row.Name, ((UnityEngine.UI.Text)SceneKit.Get(frame, "Txt_Title")).text);
        var btns = frame.GetComponentsInChildren<EventBtn>(true);
        Assert.Equal(new[] { true, true, false }, btns.Take(3).Select(b => b.gameObject.activeSelf));
        Assert.Equal(frame.DescriptSetting(1, btns[1].m_EffectValue), btns[1].Txt_Descript.text);
        // second choice: that many houses join the deck, the frame closes and time runs again
        Play.Do("click EventBtn#1.BtnClick", "wait 2");
        Assert.False(frame.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(btns[1].m_EffectValue > 0);
        Assert.Equal(deck + btns[1].m_EffectValue, DeckSize);
        Assert.Equal(houses + btns[1].m_EffectValue, AllCards().Count(i => i == 3));
        // a story event comes once a run
        Cheat("IpField_EventNum", 2);
        Assert.False(frame.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Play.Errors());
    }

    static System.Collections.Generic.IEnumerable<int> AllCards() =>
        G._CurDeck.CurCardList.Concat(G._CurDeck.ShowCardList).Concat(G._DropDeck.DropCardList).Select(c => c.m_Info.Index);

    [Fact]
    public void RandomEventDialogChoiceStartsTheSandstormWhichEndsWithItsSlot()
    {
        StartRun();
        var rand = G._RandEvent;
        Assert.False(rand.Obj_Main.activeSelf);
        Cheat("IpField_RandEventNum", 29);
        Assert.True(rand.Obj_Main.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(rand.GetTitle(29), ((UnityEngine.UI.Text)SceneKit.Get(rand, "Txt_Title")).text);
        var btns = rand.GetComponentsInChildren<RandBtn>(true);
        Assert.True(btns[0].gameObject.activeSelf);
        int time = btns[0].m_EffectValue;
        Assert.True(time > 0);
        // first choice: the sandstorm and its timed slot; the dialog closes and time runs again
        Play.Do("click RandBtn#0.BtnClick");
        Assert.False(rand.Obj_Main.activeSelf);
        Assert.False(rand.m_Ready);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(G._PoolMgr.m_SandStormCheck);
        var slot = Assert.Single(G._SlotMgr.List_BSlot);
        Assert.Equal(rand.GetTitle(29), slot.Txt_Title.text);
        Play.Do("wait " + (time - 2));
        Assert.True(G._PoolMgr.m_SandStormCheck);
        // the slot runs out: it leaves and the sandstorm ends
        Play.Do("wait 3");
        Assert.Empty(G._SlotMgr.List_BSlot);
        Assert.False(slot.gameObject.activeSelf);
        Assert.False(G._PoolMgr.m_SandStormCheck);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void CopyEventWithDrawPileAndHandEmptyCopiesACardAndCloses()
    {
        StartRun();
        // the hand played out while the draw pile is empty: only the discard pile holds cards
        var sky = Camera.main.ScreenToWorldPoint(new Vector3(960f, 800f, 0f));
        foreach (var card in InHand(5, 5, 5, 5, 5)) Drag(card, sky);
        Assert.Empty(G._CurDeck.CurCardList);
        Assert.Empty(G._CurDeck.ShowCardList);
        int deck = DeckSize;
        // random event 12, second choice: a random card is copied into the deck and the dialog closes
        Cheat("IpField_RandEventNum", 12);
        Assert.True(G._RandEvent.Obj_Main.activeSelf);
        Assert.Equal(1, G._RandEvent.GetComponentsInChildren<RandBtn>(true)[1].m_BtnIndex);
        Play.Do("click RandBtn#1.BtnClick", "wait 3");
        Assert.Empty(Play.Errors());
        Assert.False(G._RandEvent.Obj_Main.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(deck + 1, DeckSize);
    }

    [Fact]
    public void VisitorFromARandomEventBringsItsDialogWhenItsIconIsClicked()
    {
        StartRun();
        var rand = G._RandEvent;
        // the draw a cleared wave makes (1 in 4, then a row that fits the stage), until the visitor comes;
        // a dialog that comes instead is closed
        EventNPC npc = null;
        for (int i = 0; i < 300 && npc == null; i++)
        {
            Play.Do("click RandEvent.EventCall");
            if (rand.Obj_Main.activeSelf) Play.Do("click RandEvent.RandFrameExit false");
            npc = EngineHost.Live<EventNPC>().FirstOrDefault(n => n.gameObject.activeInHierarchy);
        }
        Assert.NotNull(npc);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(rand.Obj_Main.activeSelf);
        int index = npc.m_EventIndex;
        Assert.Equal(1, rand.m_Rand_DB.sheets[0].list[index].Type);
        // it walks out of the city hall; its icon shows
        Play.Do("wait 6");
        Assert.True(npc.m_NPCIcon.gameObject.activeSelf);
        // the icon clicked: the visitor's event opens and the visitor leaves
        int deck = DeckSize;
        Play.Do("click NPCIcon.BtnClick", "wait 1");
        Assert.False(npc.m_NPCIcon.gameObject.activeSelf);
        Assert.True(rand.Obj_Main.activeSelf);
        Assert.Equal(rand.GetTitle(index), ((UnityEngine.UI.Text)SceneKit.Get(rand, "Txt_Title")).text);
        // its first choice adds its cards; the visitor has faded back into its pool
        var btn = rand.GetComponentsInChildren<RandBtn>(true)[0];
        Play.Do("click RandBtn#0.BtnClick", "wait 2");
        Assert.False(rand.Obj_Main.activeSelf);
        Assert.Equal(deck + btn.m_EffectValue, DeckSize);
        Assert.False(npc.gameObject.activeInHierarchy);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void ClearedWaveDropsABoxWhoseRewardListPaysGoldAndAnUnopenedBoxExpires()
    {
        StartRun();
        ClearWave();
        var reward = G._RewardUI;
        var box = Assert.Single(reward.List_RewardBoxUI);
        Assert.True(box.gameObject.activeSelf);
        Assert.Equal(1, box.m_Level);
        // the box clicked: the list shows three of the level-1 rewards and the game pauses
        OpenBox(box);
        var list = reward.m_RewardList;
        Assert.True(list.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(box.gameObject.activeSelf);
        Assert.Empty(reward.List_RewardBoxUI);
        var shown = Enumerable.Range(0, list.m_ButtonInfo.Length).Where(i => list.m_ButtonInfo[i].gameObject.activeSelf).ToList();
        Assert.Equal(3, shown.Count);
        Assert.All(shown, i => Assert.Contains(i, new[] { 0, 1, 2, 3, 8 }));
        // gold: 20 a wave
        int pay = Mathf.CeilToInt(20 * G._WaveMgr.m_WaveIndex * reward.m_TreasureGoldMul);
        Assert.True(pay > 0);
        Assert.Equal(reward.DescriptSetting(list.Txt_GoldTrans.text, pay), list.m_ButtonInfo[0].Txt_Descript.text);
        Assert.Contains(pay.ToString(), list.m_ButtonInfo[0].Txt_Descript.text);
        Play.Do("click RewardUI.GetGoldBtn", "wait 1");
        Assert.False(list.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(pay, G._GoldUI.ATT_BoxPlus);
        // the next wave's box left alone goes away after its time
        ClearWave();
        box = Assert.Single(reward.List_RewardBoxUI);
        Play.Do("wait " + (box.m_RemainTime + 1));
        Assert.Empty(reward.List_RewardBoxUI);
        Assert.False(box.gameObject.activeSelf);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void RewardCardChoiceAddsThePickedCardAndSkipAddsNone()
    {
        StartRun();
        ClearWave();
        var reward = G._RewardUI;
        var cards = reward.m_RewardCardUI;
        // the card reward (the list's card button): three distinct offers, the game paused
        OpenBox(Assert.Single(reward.List_RewardBoxUI));
        Play.Do("click RewardUI.GetCardBtn", "wait 0.5");
        Assert.False(reward.m_RewardList.gameObject.activeSelf);
        Assert.True(cards.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        var offers = cards.m_Card.Where(c => c.gameObject.activeSelf).Select(c => c.m_Info.Index).ToList();
        Assert.Equal(3, offers.Distinct().Count());
        int deck = DeckSize, copies = AllCards().Count(i => i == offers[1]);
        Play.Do("click RewardCardUI.CardBtn 1", "wait 3");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(deck + 1, DeckSize);
        Assert.Equal(copies + 1, AllCards().Count(i => i == offers[1]));
        Assert.False(cards.gameObject.activeSelf);
        // the next box's card reward skipped: nothing joins
        ClearWave();
        OpenBox(Assert.Single(reward.List_RewardBoxUI));
        Play.Do("click RewardUI.GetCardBtn", "wait 0.5");
        Assert.True(cards.gameObject.activeSelf);
        deck = DeckSize;
        Play.Do("click RewardCardUI.SkipBtn", "wait 3");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(cards.gameObject.activeSelf);
        Assert.Equal(deck, DeckSize);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void MerchantComesWithTheFirstRewardSellsAtItsPriceAndLeavesAfterItsTime()
    {
        StartRun();
        ClearWave();
        var merchant = G._RewardUI.m_Merchant;
        var shop = merchant.m_MerchantUI;
        Assert.True(merchant.gameObject.activeSelf);
        for (int i = 0; i < 60 && !merchant.m_MerchantIcon.activeSelf; i++) Play.Do("wait 1");
        Assert.True(merchant.m_MerchantIcon.activeSelf);
        // the icon clicked: the shop opens over a paused game
        Click(merchant.m_MerchantIcon.transform.position);
        Play.Do("wait 1");
        Assert.True(shop.Obj_MerchantBox.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        var card = shop.m_Card[2];
        int price = (int)(card.m_Info.Price * G._RewardUI.m_discount);
        Assert.Equal(price.ToString(), shop.Txt_CardPrice[2].text);
        int gold = G._GoldUI.m_GoldValue, deck = DeckSize, index = card.m_Info.Index, copies = AllCards().Count(i => i == index);
        Play.Do("click MerchantListUI.CardBtn 2");
        Assert.Equal(gold - price, G._GoldUI.m_GoldValue);
        Assert.Equal(deck + 1, DeckSize);
        Assert.Equal(copies + 1, AllCards().Count(i => i == index));
        Assert.False(shop.Txt_CardPrice[2].gameObject.activeSelf);
        // a sold card is not sold twice
        Play.Do("click MerchantListUI.CardBtn 2");
        Assert.Equal(gold - price, G._GoldUI.m_GoldValue);
        Assert.Equal(deck + 1, DeckSize);
        // Esc closes the shop and time runs again
        Play.Do("key Escape");
        Assert.False(shop.Obj_MerchantBox.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // after its sale time the merchant packs up and walks off
        Play.Do("wait 25");
        Assert.False(merchant.m_MerchantIcon.activeSelf);
        Assert.False(merchant.gameObject.activeSelf);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void TreasureShipFromItsAdminCardDropsAnEliteBoxAndSailsBackToItsPool()
    {
        StartRun();
        // the card dragged up onto the field: its slot starts
        var card = InHand(104)[0];
        Drag(card, new Vector3(0f, 2.5f, 0f));
        var slot = Assert.Single(G._SlotMgr.List_BSlot);
        Assert.Equal(card.m_Info.Name, slot.Txt_Title.text);
        // the slot runs out: the ship sails in and unloads an elite box
        Play.Do("wait " + (card.m_Info.Effect_ValueC + 1));
        Assert.Empty(G._SlotMgr.List_BSlot);
        var ship = EngineHost.Live<TreasureShip>().Single(s => s.gameObject.activeInHierarchy);
        Assert.Empty(G._RewardUI.List_RewardBoxUI);
        Play.Do("wait 8");
        var box = Assert.Single(G._RewardUI.List_RewardBoxUI);
        Assert.Equal(2, box.m_Level);
        // it sails out and goes back to its pool
        Play.Do("wait 5");
        Assert.False(ship.gameObject.activeSelf);
        Assert.Contains(ship.gameObject, G._PoolMgr.Pool_TreasureShip.ObjList);
        Assert.Empty(Play.Errors());
    }

    static string Playing(Spine.Unity.SkeletonAnimation s) => s.AnimationState.Tracks.Items[0].Animation.name;

    [Fact]
    public void WharfBoatDocksUnloadsAndSinksInALoop()
    {
        StartRun();
        Drag(InHand(100)[0], G._GroundTileMgr.List_RTile[3].transform.position + Vector3.up * 0.5f);
        Play.Do("wait 4");
        var wharf = Assert.Single(G._BuildingMgr.List_Wharf);
        var boat = wharf.GetComponentInChildren<WharfBoat>();
        // arrives laden, unloads, sinks away empty, and comes again
        var seen = new System.Collections.Generic.List<string> { Playing(boat.m_SpineAni) };
        for (int i = 0; i < 60; i++) { Play.Do("wait 0.25"); if (Playing(boat.m_SpineAni) != seen.Last()) seen.Add(Playing(boat.m_SpineAni)); }
        Assert.Equal(new[] { "seafaring(cago_on)", "cago_out", "seafaring(cago_off)", "seafaring(cago_on)" }, seen.Take(4));
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void ButterflyEventPaysForAClickedButterflyAndShowsItsEffectOnIt()
    {
        StartRun();
        Cheat("IpField_RandEventNum", 26);
        Play.Do("click RandBtn#0.BtnClick", "wait 1");
        Assert.True(G._RandEvent.m_ButterFly);
        Play.Do("click PoolMgr.MakeButterfly", "wait 1"); // as one wave in five brings one
        var fly = Assert.Single(G._PoolMgr.List_Butterfly);
        Play.Do(fly.m_Tf.position.x > 0 ? "key E" : "key Q", "wait 2"); // to its side, where it has faded in
        int gold = G._GoldUI.m_GoldValue;
        var at = fly.m_Tf.position;
        Click(at);
        Assert.Equal(gold + G._RandEvent.m_ButterFlyPrice, G._GoldUI.m_GoldValue);
        Assert.DoesNotContain(fly, G._PoolMgr.List_Butterfly);
        var sparks = EngineHost.Live<MiningEffect>().Where(e => e.gameObject.activeInHierarchy);
        Assert.Contains(sparks, e => ((Vector2)(e.transform.position - at)).magnitude < 0.1f);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void RouletteEventPaysItsStakeSpinsAndStopsOnAReward()
    {
        StartRun();
        var rand = G._RandEvent;
        var wheel = rand.m_roulette;
        Cheat("IpField_RandEventNum", 31);
        Assert.True(rand.Obj_Main.activeSelf);
        var btn = rand.GetComponentsInChildren<RandBtn>(true)[0];
        int stake = btn.m_EffectValue, gold = G._GoldUI.m_GoldValue;
        // first choice: the stake is paid and the wheel takes over the dialog
        Play.Do("click RandBtn#0.BtnClick", "wait 2");
        Assert.Equal(gold - stake, G._GoldUI.m_GoldValue);
        Assert.True(wheel.gameObject.activeSelf);
        Assert.False(rand.Obj_Main.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // stopped: after 2.5 s the quarter it stopped in gives nothing, a card, 500 gold or a house
        int deck = DeckSize, houses = AllCards().Count(i => i == 3), eventGold = G._GoldUI.ATT_EventPlus;
        Play.Do("click RouletteUI.StopBtn");
        float z = ((Transform)SceneKit.Get(wheel, "Tf_Roulette")).localEulerAngles.z;
        Play.Do("wait 4");
        Assert.False(wheel.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(rand.m_Ready);
        Assert.Equal(z > 90f && z <= 180f || z > 270f ? deck + 1 : deck, DeckSize);
        Assert.Equal(z > 270f ? houses + 1 : houses, AllCards().Count(i => i == 3));
        Assert.Equal(z > 180f && z <= 270f ? eventGold + 500 : eventGold, G._GoldUI.ATT_EventPlus);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void ThirdClearedWaveOpensItsStoryEventWhoseChoiceGrantsAnAdvisor()
    {
        StartRun();
        ClearWave();
        ClearWave();
        Assert.False(G._FixEvent.gameObject.activeSelf);
        ClearWave();
        // the third wave's reward: the beggar's story (a first run has cleared fewer than 11 waves)
        for (int i = 0; i < 10 && !G._FixEvent.gameObject.activeSelf; i++)
        {
            // a random event the same reward may roll is closed first
            if (G._RandEvent.Obj_Main.activeSelf) Play.Do("click RandEvent.RandFrameExit false");
            Play.Do("wait 1");
        }
        Assert.True(G._FixEvent.gameObject.activeSelf);
        Assert.Equal(FixEventNum.Beggar, G._FixEvent.m_CurIndex);
        Assert.Equal(0f, Time.timeScale);
        Play.Do("wait 1", "click EventBtn#0.BtnClick", "wait 1");
        Assert.False(G._FixEvent.gameObject.activeSelf);
        Assert.Single(G._AdvisorUI.List_AdIcon);
        Assert.Equal(1, G._AdvisorUI.Arr_Advisor.Count(a => a));
        Assert.Empty(Play.Errors());
    }
}
