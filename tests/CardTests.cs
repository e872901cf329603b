// Card jobs of the battle scene, each played from the title with typed commands: start of a run, draw and
// redraw, hover and deck viewer, drag and drop, and playing Build, Army, Product, Admin and Disturb cards.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class CardTests
{
    static GameMgr G => GameMgr.Instance;
    static CurDeck Deck => GameMgr.Instance._CurDeck;

    static int CardsInDeck => Deck.CurCardList.Count + Deck.ShowCardList.Count + G._DropDeck.DropCardList.Count;

    // The newest line of the middle alarm (the set-up names each line after its Mid_Alarm).
    static string AlarmLine()
    {
        var list = Field<System.Collections.Generic.List<int>>(G._AlarmMgr, "List_TxtAlarm");
        return list.Count == 0 ? null : Field<Text[]>(G._AlarmMgr, "Txt_Alarm")[list[0]].text;
    }

    [Fact]
    public void StartOfRunLoadsCardsLaysGroundAndWallsDealsDeckAndGivesStartGold()
    {
        StartRun();
        // the Card DB in DeckMgr's lists and buckets
        int rows = SceneKit.Table<Card_DB8>("Card_DB8").sheets[0].list.Count;
        Assert.Equal(rows, G._DeckMgr.List_CardDB.Count);
        Assert.Equal(rows, G._DeckMgr.List_CardUpDB.Count);
        Assert.All(Enumerable.Range(0, rows), i => Assert.Equal(i, G._DeckMgr.List_CardDB[i].Index));
        for (int r = 0; r < 4; r++)
        {
            Assert.NotEmpty(G._DeckMgr.List_Rarity[r]);
            Assert.All(G._DeckMgr.List_Rarity[r], i => Assert.Equal(r + 1, G._DeckMgr.List_CardDB[i].Rarity));
        }
        // the theme resolved, TileNum tiles a side, the opening walls on tile 8 of each side
        var tiles = G._GroundTileMgr;
        Assert.NotEqual(MapThema.Random, tiles.m_MapThema);
        Assert.Equal(80, tiles.List_RTile.Count);
        Assert.Equal(80, tiles.List_LTile.Count);
        var walls = G._BuildingMgr.List_Wall;
        Assert.Equal(2, walls.Count);
        Assert.All(walls, w => Assert.Equal(8, w.m_TileIndex));
        Assert.Equal((WallType.LeftWall, tiles.List_LTile[8].transform.position.x + 0.5f), (walls[0].m_WallType, walls[0].transform.position.x));
        Assert.Equal((WallType.RightWall, tiles.List_RTile[8].transform.position.x - 0.5f), (walls[1].m_WallType, walls[1].transform.position.x));
        // the starting deck: every card of CardNums
        Assert.Equal(Deck.CardNums.OrderBy(i => i), Deck.CurCardList.Concat(Deck.ShowCardList).Select(c => c.m_Info.Index).OrderBy(i => i));
        // start gold 5000, plus the tax paid so far
        var gold = G._GoldUI;
        Assert.True(gold.ATT_TaxPlus > 0);
        Assert.Equal(5000 + gold.ATT_TaxPlus, gold.m_GoldValue);
        Assert.Equal(gold.m_GoldValue.ToString(), gold.Txt_Gold.text);
        // no end-of-run panel and no pause text at the start
        var ev = G._EventMgr;
        Assert.All(new[] { ev.m_WinEvent.gameObject, ev.m_WinRecord.gameObject, ev.m_GOevent.m_CreditUI.gameObject, ev.m_GOevent.m_SurveyUI.gameObject,
                           Field<GameObject>(ev.m_GOevent, "Obj_WinEffect"), Field<GameObject>(G._KeyMap, "Obj_PauseTxt") }, p => Assert.False(p.activeSelf));
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void FirstHandIsFreeRedrawChargesInCooldownSwapsDiscardsBackAndSeedsDrawMore()
    {
        StartRun();
        var gold = G._GoldUI;
        var fill = Deck.Img_FadeBack;
        // the first hand: m_DrawCardNum cards, free, the draw button ready
        Assert.Equal(5, Deck.ShowCardList.Count);
        Assert.Equal(5, Deck.CurCardList.Count);
        Assert.All(Deck.ShowCardList, c => Assert.Equal(CardState.Show, c.m_State));
        Assert.Equal(0f, fill.fillAmount);
        Assert.Equal("20", Deck.Txt_Redraw.text);
        // Space: the hand is discarded and the other five dealt, free; the cooldown starts
        var first = Deck.ShowCardList.ToList();
        Play.Do("key Space", "wait 3");
        Assert.Equal(first.OrderBy(c => c.m_ID), G._DropDeck.DropCardList.OrderBy(c => c.m_ID));
        Assert.Equal(5, Deck.ShowCardList.Count);
        Assert.Empty(Deck.CurCardList);
        Assert.Equal(0, gold.ATT_DrawMinus);
        Assert.InRange(fill.fillAmount, 0.01f, 0.99f);
        // Space in the cooldown costs the draw cost; the empty draw pile takes the discard pile back
        Play.Do("key Space", "wait 4");
        Assert.Equal(20, gold.ATT_DrawMinus);
        Assert.Empty(G._DropDeck.DropCardList);
        Assert.Equal(5, Deck.CurCardList.Count);
        Assert.Equal(5, Deck.ShowCardList.Count);
        Assert.Equal(CurDeckState.Stand, Deck.m_CurDeckState);
        // once the cooldown has run out the draw is free again
        Play.Do("wait 16");
        Assert.Equal(0f, fill.fillAmount);
        Play.Do("key Space", "wait 4");
        Assert.Equal(20, gold.ATT_DrawMinus);
        // a falling seed clicked draws one card more
        G._EnvMgr.m_LeafEffect.MakeSeed(30f, 1);
        SeedSrc seed = null;
        for (int i = 0; i < 40 && seed == null; i++)
        {
            Play.Do("wait 1");
            seed = EngineHost.Live<SeedSrc>().FirstOrDefault(s => s.gameObject.activeInHierarchy && s.transform.position.y < 4f);
        }
        Assert.NotNull(seed);
        string at = At(seed.transform.position);
        Play.Do("mouse " + at + " down", "mouse " + at + " up", "wait 2");
        Assert.Equal(6, Deck.ShowCardList.Count);
        Assert.False(seed.gameObject.activeSelf);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void CardsDealtToAFullHandGoToTheDiscardPileOnceEach()
    {
        StartRun();
        var sky = Camera.main.ScreenToWorldPoint(new Vector3(960f, 800f, 0f));
        // five card-5 slots make the next draw ten: the two cards then in the draw pile and eight from the discard pile
        foreach (var five in InHand(5, 5, 5, 5, 5)) Drag(five, sky);
        Play.Do("wait " + (G._DeckMgr.List_CardDB[5].Effect_ValueC + 1));
        Play.Do("click CurDeck.AddCard 146", "click CurDeck.AddCard 81", "key Space", "wait 6");
        Assert.Equal(10, Deck.ShowCardList.Count);
        for (int i = 0; i < 4; i++) Play.Do("click CurDeck.AddCard 5");
        var deck = Deck.CurCardList.Concat(Deck.ShowCardList).ToList();
        // 146 doubles 81: four Admin cards are pulled from the draw pile, two fill the hand, two meet a full hand and are discarded
        Drag(Deck.ShowCardList.First(c => c.m_Info.Index == 146), sky);
        Drag(Deck.ShowCardList.First(c => c.m_Info.Index == 81), sky);
        Play.Do("wait 5");
        Assert.Empty(Deck.ReadyCardList);
        Assert.Equal(10, Deck.ShowCardList.Count);
        Assert.Equal(4, G._DropDeck.DropCardList.Distinct().Count());
        Assert.Equal(G._DropDeck.DropCardList.Distinct(), G._DropDeck.DropCardList);
        Assert.Equal(deck.OrderBy(c => c.m_ID), Deck.CurCardList.Concat(Deck.ShowCardList).Concat(G._DropDeck.DropCardList).OrderBy(c => c.m_ID));
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void HoverLiftsACardWithItsTooltipAndTheDeckViewerListsPilesWithTimePaused()
    {
        StartRun();
        // the pointer on a resting hand card lifts it above the hand with its tooltip
        var card = Deck.ShowCardList[2];
        var rest = card.transform.localPosition;
        var tip = Field<CardToolTipMgr>(card, "m_ToolTipMgr");
        Play.Do("mouse " + At(card.transform.position) + " move", "wait 0.2");
        Assert.Equal(card.m_ID, G.SelectOfShowCardID);
        Assert.Same(Deck.Tf_Fly, card.transform.parent);
        Assert.Equal(0.8f, card.transform.localScale.x, 3);
        Assert.True(tip.gameObject.activeSelf);
        // and off it, the card goes back to its slot
        Play.Do("mouse 960 700 move", "wait 0.5");
        Assert.Equal(0, G.SelectOfShowCardID);
        Assert.Same(Deck.Tf_Hand, card.transform.parent);
        Assert.Equal(0.5f, card.transform.localScale.x, 3);
        Assert.True((rest - card.transform.localPosition).magnitude < 0.01f);
        Assert.False(tip.gameObject.activeSelf);
        // the pointer resting on the centre of each of the five, the end ones too, keeps it lifted; a press there picks it up
        foreach (var c in Deck.ShowCardList.ToList())
        {
            Play.Do("mouse " + At(c.transform.position) + " move");
            for (int f = 0; f < 10; f++) { Play.Do("wait 0.05"); Assert.Equal(0.8f, c.transform.localScale.x, 3); }
            Assert.Equal(c.m_ID, G.SelectOfShowCardID);
            Play.Do("mouse " + At(c.transform.position) + " down", "wait 0.1");
            Assert.Equal(0.2f, Time.timeScale);
            Play.Do("mouse " + At(c.transform.position) + " up", "mouse 960 700 move", "wait 0.5");
            Assert.Equal(0, G.SelectOfShowCardID);
        }

        // the draw pile in the viewer: time stands still, each card shown face up by category
        var view = G._DeckViewMgr;
        var pile = Deck.CurCardList.ToList();
        Play.Do("click DeckViewMgr.SetCurDeckView 0", "wait 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Field<GameObject>(view, "Obj_ScrollRect").activeSelf);
        Assert.Equal(pile.OrderBy(c => c.m_ID), pile.Where(c => c.gameObject.activeInHierarchy && c.m_State == CardState.View).OrderBy(c => c.m_ID));
        // a click on a listed card raises it, enlarged, to the middle with its tooltip; a click on the backdrop puts it back
        var listed = pile[0];
        Play.Do("mouse " + At(listed.transform.position) + " down", "mouse " + At(listed.transform.position) + " up", "wait 0.5");
        Assert.Same(listed, view.m_SelectCard);
        Assert.Equal(1f, listed.transform.localScale.x, 3);
        Assert.Equal("960 540", At(listed.transform.position));
        Assert.True(Field<CardToolTipMgr>(listed, "m_ToolTipMgr").gameObject.activeSelf);
        Play.Do("click DeckViewMgr.FadeImgBtn", "wait 0.5");
        Assert.Null(view.m_SelectCard);
        Play.Do("click DeckViewMgr.CategoryBtn 1", "wait 1");
        Assert.Equal(pile.Where(c => c.m_Info.Type == CardType.Product).Select(c => c.m_ID).OrderBy(i => i),
                     pile.Where(c => c.gameObject.activeInHierarchy).Select(c => c.m_ID).OrderBy(i => i));
        Assert.False(Deck.Obj_DrawBtn.activeInHierarchy);
        // closed, the game runs on, the draw button is back and the pile is face down again
        Play.Do("click DeckViewMgr.DeckViewOff", "wait 0.5");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Field<GameObject>(view, "Obj_ScrollRect").activeSelf);
        Assert.True(Deck.Obj_DrawBtn.activeInHierarchy);
        Assert.True(Deck.isActiveAndEnabled);
        Assert.Equal(pile.OrderBy(c => c.m_ID), Deck.CurCardList.OrderBy(c => c.m_ID));
        Assert.All(pile, c => Assert.False(c.gameObject.activeSelf));
        Assert.Equal(5, Deck.ShowCardList.Count);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void ADraggedCardSlowsTimeAndReturnsWhenItsTypeOrGoldRuleFails()
    {
        StartRun();
        var sky = Camera.main.ScreenToWorldPoint(new Vector3(960f, 800f, 0f));
        // picked up, time runs at 0.2 and the card follows the pointer
        var cards = InHand(12, 3);
        var army = cards[0];
        var rest = army.transform.localPosition;
        Play.Do("mouse " + At(army.transform.position) + " down", "mouse 960 800 move", "wait 0.1");
        Assert.Equal(0.2f, Time.timeScale);
        Assert.Equal(army.m_ID, G.SelectOfShowCardID);
        Assert.Equal(sky.x, army.transform.position.x, 2);
        Assert.Equal(sky.y, army.transform.position.y, 2);
        // let go in the sky, an Army card goes back to its slot and nothing is paid
        Play.Do("mouse 960 800 up", "wait 0.5");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, G.SelectOfShowCardID);
        Assert.Contains(army, Deck.ShowCardList);
        Assert.True((rest - army.transform.localPosition).magnitude < 0.01f);
        Assert.Equal(0, G._GoldUI.ATT_CardMinus);
        // a Build card let go off the ground comes back too, and the alarm says why
        var build = cards[1];
        Drag(build, sky);
        Assert.Contains(build, Deck.ShowCardList);
        Assert.Equal("Build_Ground", AlarmLine());
        Assert.Equal(0, G._GoldUI.ATT_CardMinus);
        // the number key of the Army card's slot picks it up; a click in the sky puts it back
        Play.Do("key Alpha" + (Deck.ShowCardList.IndexOf(army) + 1), "mouse 960 800 move");
        Assert.Equal(army.m_ID, G.SelectOfShowCardID);
        Assert.Equal(0.2f, Time.timeScale);
        Play.Do("mouse 960 800 down", "mouse 960 800 up", "wait 0.5");
        Assert.Equal(0, G.SelectOfShowCardID);
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains(army, Deck.ShowCardList);
        // with too little gold a card is not even picked up, and the alarm says Gold
        G._GoldUI.SetGoldValue(-(G._GoldUI.m_GoldValue - 5), GoldType.Except);
        Play.Do("wait 0.1");
        var dear = Deck.ShowCardList.First(c => c.m_CurCost > 5);
        Assert.NotEqual(CardLine.Green, dear.m_Line);
        Play.Do("mouse " + At(dear.transform.position) + " down", "mouse 960 800 up", "wait 0.2");
        Assert.Equal(0, G.SelectOfShowCardID);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Gold", AlarmLine());
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void BuildCardsRaiseABuildingOnTheTilesAndAWallOnItsSpotForTheirGold()
    {
        StartRun();
        var gold = G._GoldUI;
        // card 3 over two free tiles right of the hall: gold now, the building 3.5 s later, the card leaves the deck
        var cards = InHand(3, 18);
        var card = cards[0];
        int cost = card.m_CurCost, deck = CardsInDeck;
        var tiles = G._GroundTileMgr.List_RTile;
        var free = tiles.Where(t => !t.m_BuildEnable).ToList();
        Drag(card, tiles[3].transform.position + Vector3.up * 0.5f);
        Assert.Equal(cost, gold.ATT_CardMinus);
        Assert.Equal(deck - 1, CardsInDeck);
        Assert.DoesNotContain(card, Deck.ShowCardList);
        var taken = free.Where(t => t.m_BuildEnable).ToList();
        Assert.Equal(2, taken.Count);
        Assert.Empty(G._BuildingMgr.List_Building);
        Play.Do("wait 4");
        var b = Assert.Single(G._BuildingMgr.List_Building);
        Assert.Equal(3, b.m_BuildIndex);
        Assert.True(b.gameObject.activeInHierarchy);
        Assert.InRange(b.transform.position.x, taken.Min(t => t.transform.position.x), taken.Max(t => t.transform.position.x));
        // card 18 on the wall spot past the right wall (the camera taken there with E): a new wall, paid
        var wallCard = cards[1];
        cost += wallCard.m_CurCost;
        Play.Do("key E", "wait 0.5");
        var spot = G._WallMgr.List_WallReady.First(w => w.transform.position.x > 0);
        Drag(wallCard, spot.transform.position + Vector3.up * 0.5f);
        Assert.Equal(cost, gold.ATT_CardMinus);
        Assert.Equal(deck - 2, CardsInDeck);
        Play.Do("wait 5");
        Assert.Equal(3, G._BuildingMgr.List_Wall.Count);
        var wall = G._BuildingMgr.List_Wall.Last();
        Assert.Equal((WallType.RightWall, spot.m_TileIndex), (wall.m_WallType, wall.m_TileIndex));
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void ArmyCardsBringTheirUnitOutBesideTheWallTheyAreDroppedOn()
    {
        StartRun();
        // card 2 (watch) stands inside a wall, card 12 (sword) outside; both pay gold and take pop
        var kinds = new System.Collections.Generic.Dictionary<int, (Type unit, float outward)> { [2] = (typeof(WatchM), -1f), [12] = (typeof(SwordM), 1.4f) };
        int gold = 0, pop = 0;
        var cards = InHand(2, 12);
        int k = 0;
        foreach (var wall in G._BuildingMgr.List_Wall.OrderByDescending(w => w.transform.position.x).ToList())
        {
            var card = cards[k++];
            gold += card.m_CurCost;
            pop += card.m_Info.PopCost;
            int units = G._PoolMgr.List_OurUnit.Count;
            Drag(card, wall.transform.position + Vector3.up);
            Assert.Equal(units + 1, G._PoolMgr.List_OurUnit.Count);
            var unit = G._PoolMgr.List_OurUnit.Last();
            Assert.IsType(kinds[card.m_Info.Index].unit, unit);
            Assert.True(unit.gameObject.activeInHierarchy);
            Assert.Equal(UnitIndex.Team, unit.m_UnitIndex);
            float side = wall.m_WallType == WallType.RightWall ? 1f : -1f;
            // on its side of the wall (it may have stepped a little since)
            float dx = (unit.transform.position.x - wall.transform.position.x) * side * Math.Sign(kinds[card.m_Info.Index].outward);
            Assert.InRange(dx, 0.3f, 2f);
            Assert.Equal(gold, G._GoldUI.ATT_CardMinus);
            Assert.Equal(pop, G._PopUI.m_CurPopNum);
            Assert.Contains(card, G._DropDeck.DropCardList);
        }
        Play.Do("wait 2");
        Assert.All(G._PoolMgr.List_OurUnit, u => Assert.True(u.gameObject.activeInHierarchy));
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void AProductCardRunsABonusSlotThatPaysAndGivesThePopBackWhenItEnds()
    {
        StartRun();
        var card = InHand(1)[0];
        var info = card.m_Info;
        int cost = card.m_CurCost;
        Drag(card, Camera.main.ScreenToWorldPoint(new Vector3(960f, 600f, 0f)));
        Assert.Equal(cost, G._GoldUI.ATT_CardMinus);
        Assert.Equal(info.PopCost, G._PopUI.m_CurPopNum);
        var slot = Assert.Single(G._SlotMgr.List_BSlot);
        Assert.True(slot.gameObject.activeInHierarchy);
        Assert.Equal(info.Name, slot.Txt_Title.text);
        // the slot counts down Effect_ValueC seconds, then pays Effect_ValueA and frees the pop
        Play.Do("wait " + (info.Effect_ValueC - 2));
        Assert.Equal(0, G._GoldUI.ATT_CardPlus);
        Assert.InRange(Field<Image>(slot, "Img_Gauge").fillAmount, 0.01f, 0.5f);
        Play.Do("wait 3");
        Assert.Equal(info.Effect_ValueA, G._GoldUI.ATT_CardPlus);
        Assert.Equal(0, G._PopUI.m_CurPopNum);
        Assert.Empty(G._SlotMgr.List_BSlot);
        Assert.False(slot.gameObject.activeSelf);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void AdminCardsActOnTheWallTheyTargetOrThroughASlotAndAreRefusedOffTarget()
    {
        StartRun();
        var gold = G._GoldUI;
        var sky = Camera.main.ScreenToWorldPoint(new Vector3(960f, 800f, 0f));
        // card 40 needs a wall: let go in the sky it comes back, unpaid, and the alarm says so
        var cards = InHand(40, 5);
        var thorns = cards[0];
        Drag(thorns, sky);
        Assert.Contains(thorns, Deck.ShowCardList);
        Assert.Equal(0, gold.ATT_CardMinus);
        Assert.Equal("Unit_Wall", AlarmLine());
        // on the left wall it sets thorns of Effect_ValueA damage there, in a slot
        var wall = G._BuildingMgr.List_Wall[0];
        Drag(thorns, wall.transform.position + Vector3.up);
        Assert.Equal(thorns.m_CurCost, gold.ATT_CardMinus);
        Assert.True(wall.m_Reflect);
        Assert.Equal(thorns.m_Info.Effect_ValueA, wall.m_ReflectDmg);
        Assert.False(G._BuildingMgr.List_Wall[1].m_Reflect);
        Assert.Single(G._SlotMgr.List_BSlot);
        // card 5 anywhere on the field: when its slot ends, the next draw deals Effect_ValueA cards more
        var plus = cards[1];
        Drag(plus, sky);
        Assert.Equal(2, G._SlotMgr.List_BSlot.Count);
        Assert.Equal(0, Deck.m_PlusDraw);
        Play.Do("wait " + (plus.m_Info.Effect_ValueC + 1));
        Assert.Equal(plus.m_Info.Effect_ValueA, Deck.m_PlusDraw);
        Play.Do("key Space", "wait 5");
        Assert.Equal(Deck.m_DrawCardNum + plus.m_Info.Effect_ValueA, Deck.ShowCardList.Count);
        Assert.Equal(0, Deck.m_PlusDraw);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void APlagueCardLowersMaxPopAndLeavesTheDeckButCard125IsNeverPlayed()
    {
        StartRun();
        // a curse joins the deck the way an event hands it over (CurDeck.AddCard), then turns up in a draw
        var cards = InHand(84, 125);
        var plague = cards[0];
        Assert.Equal(CardType.Disturb, plague.m_Info.Type);
        int max = G._PopUI.m_MaxPopNum, a = plague.m_Info.Effect_ValueA, cost = plague.m_CurCost, deck = CardsInDeck;
        var field = Camera.main.ScreenToWorldPoint(new Vector3(960f, 600f, 0f));
        Drag(plague, field);
        Assert.Equal(max - a, G._PopUI.m_MaxPopNum);
        Assert.Equal((G._PopUI.m_MaxPopNum - G._PopUI.m_CurPopNum) + "/" + G._PopUI.m_MaxPopNum, G._PopUI.Txt_PopNum.text);
        Assert.Equal(cost, G._GoldUI.ATT_CardMinus);
        // a one-skill card: played, it leaves the deck
        Assert.Equal(deck - 1, CardsInDeck);
        Assert.False(plague.gameObject.activeInHierarchy);
        // card 125 is never playable: it is not lined green and a drop brings it back
        var never = cards[1];
        Assert.NotEqual(CardLine.Green, never.m_Line);
        Drag(never, field);
        Assert.Contains(never, Deck.ShowCardList);
        Assert.Equal(0, G.SelectOfShowCardID);
        Assert.Equal(1f, Time.timeScale);
        // one past the last card: nothing joins the deck and nothing throws
        deck = CardsInDeck; int added = G._EventMgr.m_AddCardNum;
        Play.Do("click CurDeck.AddCard " + G._DeckMgr.List_CardDB.Count);
        Assert.Equal(deck, CardsInDeck);
        Assert.Equal(added, G._EventMgr.m_AddCardNum);
        Assert.Empty(Play.Errors());
    }
}
