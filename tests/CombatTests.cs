// Base, wave and combat jobs of the battle scene: production and collecting, building and wall damage
// and repair, waves, enemies and their shots, units, citizens, gold and population, the leader ability
// and losing a run; each from the title with typed commands (mouse drags for cards).
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class CombatTests
{
    static int Gold => Play.One<GoldUI>().m_GoldValue;
    static int Tax => (int)SceneKit.Get(Play.One<GoldUI>(), "m_ShowTaxValue"); // the +N tax the gold panel shows
    static WaveMgr Waves => Play.One<WaveMgr>();
    static PoolMgr Pools => Play.One<PoolMgr>();
    static Wall WallAt(bool right) => Play.One<BuildingMgr>().List_Wall.OrderBy(w => w.transform.position.x).ElementAt(right ? Play.One<BuildingMgr>().List_Wall.Count - 1 : 0);

    // Waits (in steps) until the condition holds, at most `seconds` of game time.
    static void WaitFor(Func<bool> done, float seconds, float step = 0.25f)
    {
        for (float t = 0; t < seconds && !done(); t += step) Play.Do("wait " + step.ToString(System.Globalization.CultureInfo.InvariantCulture));
        Assert.True(done());
    }

    // The side of the first wave, known once its enemies are pre-spawned (3 s after the start).
    static bool WaveRight() => Waves.List_ReadyEnemy[0].transform.position.x > 0;

    [Fact]
    public void AWaveIsReadFromTheTablePreSpawnedCountedDownAndReleased()
    {
        StartRun();
        var wm = Waves;
        Assert.Equal(0, wm.m_WaveIndex);
        Play.Do("wait 30"); // 3 s + 40 s countdown: the warnings show in the last 15 s
        var row = wm.m_WaveDB.sheets[wm.m_SheetNum].list[0];
        Assert.InRange(wm.m_SheetNum, (int)Play.One<GroundTileMgr>().m_MapThema * 3, (int)Play.One<GroundTileMgr>().m_MapThema * 3 + 2);
        Assert.Equal(row.SpawnA_Num, wm.List_ReadyEnemy.Count);
        var stats = wm.m_EnemyDB.sheets[0].list[row.SpawnA_Enemy - 1];
        bool right = WaveRight();
        foreach (var e in wm.List_ReadyEnemy)
        {
            Assert.False(e.gameObject.activeSelf);
            Assert.Equal((stats.HitPoint, stats.AttackDamage, stats.Reward), (e.m_HP, e.m_Attack, e.m_Cost));
            Assert.Equal(right, e.transform.position.x > 0);
        }
        var alarm = right ? wm.m_WaveAlarm_right : wm.m_WaveAlarm_left;
        var other = right ? wm.m_WaveAlarm_left : wm.m_WaveAlarm_right;
        Assert.True(alarm.gameObject.activeSelf);
        Assert.InRange(alarm.Img_Gauge.fillAmount, 0.2f, 0.8f);
        Assert.False(other.gameObject.activeSelf && other.Img_Gauge.fillAmount > 0);
        var wave = wm.List_ReadyEnemy.ToList();

        WaitFor(() => wm.List_ReadyEnemy.Count == 0, 12); // released
        Assert.Equal(1, wm.m_WaveIndex);
        Assert.Equal("WAVE 1/30", wm.Txt_WaveTxt.text);
        Assert.False(alarm.gameObject.activeSelf);
        Play.Do("wait 4"); // each shows up within 3 s and walks in; the next cycle pre-spawns wave 2 from row 1
        Assert.All(wave, e => Assert.True(e.gameObject.activeSelf && e.m_State == UnitState.Walk && Math.Abs(e.transform.position.x) < 22.5f));
        Assert.Equal(wm.m_WaveDB.sheets[wm.m_SheetNum].list[1].SpawnA_Num, wm.List_ReadyEnemy.Count);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void EnemiesWalkToTheWallHitItOnEachSwingAndPayGoldOnDeath()
    {
        StartRun();
        var swords = InHand(12, 12);
        Play.Do("wait 21");
        bool right = WaveRight();
        var wall = WallAt(right);
        var far = WallAt(!right);
        var wave = Waves.List_ReadyEnemy.ToList();
        int atk = wave[0].m_Attack;
        WaitFor(() => wall.m_WallUI.m_HP < wall.m_WallUI.m_MaxHP, 40);
        WaitFor(() => wave.All(e => e.m_State == UnitState.Attack), 5); // the later ones arrive up to 3 s after
        Assert.All(wave, e => Assert.Same(wall, e.m_Wall));
        Play.Do("wait 3");
        float lost = wall.m_WallUI.m_MaxHP - wall.m_WallUI.m_HP;
        Assert.True(lost >= 2 * atk && lost % atk == 0);
        Assert.Equal(far.m_WallUI.m_MaxHP, far.m_WallUI.m_HP);

        // Two swordsmen at that wall kill them: each death pays hunt bonus + reward, counts and pools the body.
        int kills = Play.One<EventMgr>().m_EnemyKillNum;
        Drag(swords[0], wall.transform.position + Vector3.up * 1.5f);
        Drag(swords[1], wall.transform.position + Vector3.up * 1.5f);
        WaitFor(() => Waves.List_Enemy.Count == 0, 30);
        int pay = Play.One<ProductMgr>().m_HuntBonusValue + wave[0].m_Cost;
        Assert.Equal(wave.Count * pay, Play.One<GoldUI>().ATT_EnemyPlus); // the result screen's hunting gold
        Play.Do("wait 2.5");
        Assert.All(wave, e => Assert.False(e.gameObject.activeSelf)); // back in the pool
        Assert.Equal(kills + wave.Count, Play.One<EventMgr>().m_EnemyKillNum);
        Assert.Empty(Play.Errors());
    }

    // Each ranged enemy's shot lands on the player's side (a unit at the wall, or the wall), never on its own side.
    [Theory]
    [InlineData(18)] // LizardBow: LizardArrow
    [InlineData(10)] // Spitter: SpitterBall
    [InlineData(12)] // Hunter: WeaselSpear
    [InlineData(31)] // D_LizardFireMan: Grenade
    public void EnemyShotsHitThePlayersSide(int code)
    {
        StartRun();
        bool right = Play.One<EventMgr>().m_CheatBox.m_WaveRight;
        var wall = WallAt(right);
        Drag(InHand(12)[0], wall.transform.position + Vector3.up * 1.5f);
        var sword = Pools.List_OurUnit.Single();
        Waves.MakeEnemyBtn(code - 1); // a late-wave enemy, from the game's own spawn button
        var shooter = Waves.List_Enemy.Last();
        int hp = shooter.m_HP;
        WaitFor(() => sword.m_HP < sword.m_MaxHP || wall.m_WallUI.m_HP < wall.m_WallUI.m_MaxHP, 40);
        WaitFor(() => sword.m_HP < sword.m_MaxHP, 15);
        Assert.True(shooter.m_HP == hp || Pools.List_OurUnit.Contains(sword) && sword.m_State == UnitState.Attack,
                    "the shooter lost HP to its own shot");
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void UnitsWanderAtTheirWallFallBackWhenAWaveComesAndFight()
    {
        StartRun();
        var pop = Play.One<PopulationUI>();
        int popNow = pop.m_CurPopNum;
        var card = InHand(12)[0];
        Play.Do("wait 19");
        bool right = WaveRight();
        var wall = WallAt(right);
        int gold = Gold;
        Drag(card, wall.transform.position + Vector3.up * 1.5f);
        var sword = (SwordM)Pools.List_OurUnit.Single();
        Assert.Equal(UnitIndex.Team, sword.m_UnitIndex);
        Assert.True(Math.Abs(sword.transform.position.x) > Math.Abs(wall.transform.position.x) + 1f); // the outer side
        Assert.Equal(popNow + 2, pop.m_CurPopNum);
        Assert.InRange(gold - Gold, 25 - 5, 25); // the card's cost (a tax may land meanwhile)
        Play.Do("wait 2");
        Assert.Equal(UnitState.FreeMove, sword.m_State);

        var enemy = Waves.List_ReadyEnemy[0];
        WaitFor(() => enemy.gameObject.activeSelf, 15);
        Play.Do("wait 0.1");
        Assert.NotEqual(UnitState.FreeMove, sword.m_State); // called back to its wall
        WaitFor(() => enemy.m_HP < enemy.m_MaxHP, 30, 1 / 60f);
        Assert.Equal(enemy.m_MaxHP - sword.m_Attack, enemy.m_HP);
        WaitFor(() => Waves.List_Enemy.Count == 0, 30);
        Assert.Contains(sword, Pools.List_OurUnit);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void AWanderingUnitKnockedBackLandsWhereTheBlowThrowsItAndWandersOn()
    {
        StartRun();
        var card = InHand(12)[0];
        var rat = LateEnemy(11); // a big rat, coming on the far side
        Drag(card, WallAt(rat.transform.position.x < 0).transform.position + Vector3.up * 1.5f);
        var sword = (SwordM)Pools.List_OurUnit.Single();
        Play.Do("wait 2");
        Assert.Equal(UnitState.FreeMove, sword.m_State);
        // the rat's blow (what its hit calls): thrown 2 x (0.5 +- 0.1) away from the rat, nothing else moves it meanwhile
        float x = sword.transform.position.x;
        sword.StunSet(0.3f, rat);
        Play.Do("wait 0.2");
        Assert.Equal(UnitState.Push, sword.m_State);
        Play.Do("wait 0.2");
        float landed = sword.transform.position.x;
        Assert.InRange((landed - x) * Math.Sign(x - rat.transform.position.x), 0.8f, 1.2f);
        // then it wanders again
        WaitFor(() => Math.Abs(sword.transform.position.x - landed) > 0.05f, 8);
        Assert.Equal(UnitState.FreeMove, sword.m_State);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void CitizensSpawnUnderTheCapAndRunHomeWhenAWallFalls()
    {
        StartRun();
        var pop = Play.One<PopulationUI>();
        Play.Do("wait 12");
        Assert.NotEmpty(Pools.List_Citizen);
        Play.Do("wait 30");
        Assert.Equal(pop.m_MaxPopNum, Pools.List_Citizen.Count + pop.m_CurPopNum);
        float left = Play.One<WallMgr>().m_LeftLimit, right = Play.One<WallMgr>().m_RightLimit;
        Assert.All(Pools.List_Citizen, c => Assert.InRange(c.transform.position.x, left, right));

        // a wall falls: everyone runs into the city hall (x 0) and leaves the field
        bool side = Play.One<EventMgr>().m_CheatBox.m_WaveRight;
        var wall = WallAt(side);
        LateEnemy(15);
        WaitFor(() => wall.m_WallUI.m_HP <= 0, 40);
        var fled = Pools.List_Citizen.ToList();
        Assert.NotEmpty(fled);
        Play.Do("wait 0.5");
        Assert.All(fled, c => Assert.True(Math.Abs(c.transform.position.x) < 9f));
        Play.Do("wait 5");
        Assert.All(fled, c => Assert.DoesNotContain(c, Pools.List_Citizen));
        Assert.All(fled, c => Assert.False(c.gameObject.activeSelf));
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void TaxPaysEveryFiveSecondsAndAHouseRaisesTaxAndMaxPopulation()
    {
        StartRun();
        var goldUI = Play.One<GoldUI>();
        var pop = Play.One<PopulationUI>();
        int tax = Tax, gold = Gold;
        Assert.Equal(5, tax);
        Play.Do("wait 10");
        Assert.Equal(gold + 2 * tax, Gold);
        int max = pop.m_MaxPopNum;
        var tile = UnityEngine.EngineHost.Live<GroundTile>().Where(t => t.gameObject.activeInHierarchy && t.m_BuildEnable && !t.m_BuildingCheck)
                                          .OrderBy(t => Math.Abs(t.transform.position.x - 4f)).First();
        Drag(InHand(3)[0], tile.transform.position + Vector3.up * 0.5f);
        Play.Do("wait 4.5");
        var info = Play.One<DeckMgr>().List_CardDB[3];
        Assert.Equal(max + info.Effect_ValueB, pop.m_MaxPopNum);
        Assert.Equal(tax + info.Effect_ValueA, Tax);
        Assert.Contains((max + info.Effect_ValueB).ToString(), pop.Txt_PopNum.text);
        gold = Gold;
        Play.Do("wait 5");
        Assert.Equal(gold + tax + info.Effect_ValueA, Gold);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void TheMerchantLeaderAbilityPaysGoldThenCoolsDown()
    {
        StartRun();
        var hero = Play.One<HeroAbility>();
        Assert.Equal(LeaderKind.Merchant, SaveData.LeaderIndex);
        Assert.Equal(0f, hero.Img_FadeBox.fillAmount);
        int hand = Play.One<CurDeck>().ShowCardList.Count, gold = Gold;
        Play.Do("key R", "wait 1");
        int expect = (int)(1f * gold * hand * 3 * 0.01f);
        Assert.True(Gold - gold >= expect && Gold - gold <= expect + Tax);
        Assert.True(hero.Img_FadeBox.fillAmount > 0.9f);
        Play.Do("wait 30");
        Assert.InRange(hero.Img_FadeBox.fillAmount, 0.4f, 0.6f);
        gold = Gold;
        Play.Do("click HeroAbility.HeroAbilityBtn"); // refused while cooling down
        Assert.InRange(Gold - gold, 0, 5);
        Play.Do("wait 31");
        Assert.Equal(0f, hero.Img_FadeBox.fillAmount);
        Assert.Empty(Play.Errors());
    }

    // A free ground tile near x, inside the walls.
    static GroundTile FreeTile(float x) =>
        UnityEngine.EngineHost.Live<GroundTile>().Where(t => t.gameObject.activeInHierarchy && t.m_BuildEnable && !t.m_BuildingCheck)
                  .OrderBy(t => Math.Abs(t.transform.position.x - x)).First();

    static Building Built(int index) => UnityEngine.EngineHost.Live<Building>().Single(b => b.m_BuildIndex == index && b.gameObject.activeInHierarchy);

    // A late-wave enemy, from the game's own spawn button (a user meets one only after many waves); it comes on the cheat box's side.
    static GameUnit LateEnemy(int code)
    {
        Waves.MakeEnemyBtn(code - 1);
        return Waves.List_Enemy.Last();
    }

    [Fact]
    public void AFallingStoneFromItsCardHitsTheEnemyUnderIt()
    {
        StartRun();
        var stone = InHand(114)[0];
        bool right = WaveRight();
        WaitFor(() => Waves.List_Enemy.Any(e => e.m_State == UnitState.Attack), 60); // at the wall
        var enemy = Waves.List_Enemy.First(e => e.m_State == UnitState.Attack);
        int hp = enemy.m_HP, gold = Gold;
        Play.Do(right ? "key E" : "key Q", "wait 0.5");
        Drag(stone, new Vector3(enemy.transform.position.x, -1.45f, 0f)); // onto the enemy's tile
        Assert.True(Gold < gold); // paid
        Play.Do("wait 1");
        Assert.Equal(Math.Max(0, hp - (int)Play.One<DeckMgr>().List_CardDB[114].Effect_ValueA), enemy.m_HP);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void AFarmFillsItsTimerRaisesItsIconAndPaysWhenCollected()
    {
        StartRun();
        var cards = InHand(17, 22); // a farm and a fishery (with its Spine part) added to the deck
        Drag(cards[1], FreeTile(4f).transform.position + Vector3.up * 0.5f);
        Drag(cards[0], FreeTile(-4f).transform.position + Vector3.up * 0.5f);
        Play.Do("wait 4");
        var farm = Built(17);
        var fishery = Built(22);
        var ui = farm.m_BuildUI;
        var info = Play.One<DeckMgr>().List_CardDB[17];
        Play.Do("wait " + (info.Effect_ValueC - 2));
        Assert.False(ui.m_GoldObj.activeSelf);
        Play.Do("wait 2.5");
        Assert.True(ui.m_GoldObj.activeSelf); // full: the icon shows
        int gold = Play.One<GoldUI>().ATT_BuildPlus;
        ClickOn(ui, "GoldRewardBtn");
        Assert.Equal(gold + info.Effect_ValueA, Play.One<GoldUI>().ATT_BuildPlus);
        Assert.Equal(info.Effect_ValueA, farm.ATT_Gold);
        Assert.False(ui.m_GoldObj.activeSelf);
        Play.Do("wait 2");
        Assert.False(ui.m_GoldObj.activeSelf); // the timer runs again from zero

        // a click on the building opens its info panel
        var panel = (BuildInfoUI)SceneKit.Get(farm, "m_BuildInfo");
        Assert.False(panel.gameObject.activeSelf);
        var at = farm.transform.position + Vector3.up * 1f;
        Play.Do("mouse " + At(at) + " move", "mouse " + At(at) + " down", "mouse " + At(at) + " up");
        Assert.True(panel.gameObject.activeSelf);

        // the fishery fills its icon the same way
        Play.Do("wait " + Play.One<DeckMgr>().List_CardDB[22].Effect_ValueC);
        Assert.True(fishery.m_BuildUI.m_GoldObj.activeSelf);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void AQuarryFillsAndItsCollectThrowsAStoneOutward()
    {
        StartRun();
        Drag(InHand(14)[0], FreeTile(4f).transform.position + Vector3.up * 0.5f); // a quarry card added to the deck
        Play.Do("wait 4");
        var quarry = Built(14);
        var stone = quarry.m_Stone;
        Assert.NotNull(stone);
        Play.Do("wait " + Play.One<DeckMgr>().List_CardDB[14].Effect_ValueC);
        float from = stone.transform.position.x;
        ClickOn(quarry.m_BuildUI, "GoldRewardBtn");
        Play.Do("wait 1.5");
        Assert.True(stone.transform.position.x > from + 3f); // thrown out to the right, toward the enemies
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void AnArrowTowerFillsFiresWhenCollectedAndReloads()
    {
        StartRun();
        Drag(InHand(118)[0], FreeTile(4f).transform.position + Vector3.up * 0.5f);
        Play.Do("wait 4");
        var tower = Built(118);
        var ui = tower.m_BuildUI;
        float fill = Play.One<DeckMgr>().List_CardDB[118].Effect_ValueC;
        Play.Do("wait " + N(fill + 0.5f));
        Assert.True(ui.m_GoldObj.activeSelf);
        // collected: it fires, its icon goes, and after the shot it fills again
        float from = tower.m_Stone.transform.position.x;
        ClickOn(ui, "GoldRewardBtn");
        Assert.False(ui.m_GoldObj.activeSelf);
        Play.Do("wait 1.2");
        Assert.True(tower.m_Stone.transform.position.x > from + 3f); // the arrow shot out to the right
        Play.Do("wait 4");
        Assert.False(ui.m_GoldObj.activeSelf);
        Play.Do("wait " + N(fill));
        Assert.True(ui.m_GoldObj.activeSelf);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void ABuildingIsWreckedAfterThreeHitsAndWithdrawsItsEffect()
    {
        StartRun();
        bool right = Play.One<EventMgr>().m_CheatBox.m_WaveRight;
        var pop = Play.One<PopulationUI>();
        int max = pop.m_MaxPopNum, tax = Tax;
        Drag(InHand(3)[0], FreeTile(right ? 6f : -6f).transform.position + Vector3.up * 0.5f);
        Play.Do("wait 4");
        var house = Built(3);
        var info = Play.One<DeckMgr>().List_CardDB[3];
        Assert.Equal(max + info.Effect_ValueB, pop.m_MaxPopNum);
        LateEnemy(15); // through the wall, then at the house
        WaitFor(() => house.gameObject.layer == 10, 60);
        Assert.Equal(max, pop.m_MaxPopNum);
        Assert.Equal(tax, Tax);
        Assert.False(house.m_RepairUI.gameObject.activeSelf); // no repair while no wall stands beyond it
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void AWallBreaksLeavesTheLineAndRepairIsRefusedWhileEnemiesAreInsideAndUnitsMoveToTheNextWall()
    {
        StartRun();
        var bm = Play.One<BuildingMgr>();
        var left = WallAt(false);
        var right = WallAt(true);
        Drag(InHand(12)[0], left.transform.position + Vector3.up * 1.5f);
        var sword = Pools.List_OurUnit.Single();
        ClickOn(left.m_WallUI, "RightBtn"); // its units go to the next wall
        WaitFor(() => sword.transform.position.x > 0, 20);
        Assert.Same(right, sword.m_Wall);

        bool side = Play.One<EventMgr>().m_CheatBox.m_WaveRight;
        var wall = side ? right : left;
        var enemy = LateEnemy(15);
        WaitFor(() => wall.m_WallUI.m_HP <= 0, 40);
        Assert.Equal(10, wall.gameObject.layer);
        Assert.DoesNotContain(wall, bm.List_Wall);
        Assert.Contains(wall, bm.List_BrokenWall);
        Assert.True(wall.m_WallUI.m_RepairUI.gameObject.activeSelf);
        WaitFor(() => Math.Abs(enemy.transform.position.x) < Math.Abs(wall.transform.position.x) - 1f, 15);
        ClickOn(wall.m_WallUI.m_RepairUI, "PointerDown"); // refused while the enemy is inside
        Play.Do("wait 4");
        Assert.Contains(wall, bm.List_BrokenWall);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void AWallThatBreaksUnderTwoThornsKeepsNoReflectDamage()
    {
        StartRun();
        bool side = Play.One<EventMgr>().m_CheatBox.m_WaveRight;
        var wall = WallAt(side);
        var thorns = InHand(40, 40);
        Play.Do(side ? "key E" : "key Q", "wait 0.5");
        var enemy = LateEnemy(15);
        LateEnemy(15);
        LateEnemy(15);
        // one volley of the three from breaking, the wall gets thorns twice; they still break it (a blow takes 1 under thorns)
        WaitFor(() => wall.m_WallUI.m_HP <= 3 * enemy.m_Attack, 40, 0.1f);
        foreach (var card in thorns) Drag(card, wall.transform.position + Vector3.up);
        Assert.Equal(2 * thorns[0].m_Info.Effect_ValueA, wall.m_ReflectDmg);
        WaitFor(() => wall.m_WallUI.m_HP <= 0, 8, 0.1f);
        Assert.Equal(0, wall.m_ReflectDmg);
        // the thorns' timers run out later and take nothing off
        Play.Do("wait " + (thorns[0].m_Info.Effect_ValueC + 1));
        Assert.Equal(0, wall.m_ReflectDmg);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void TheCityHallsThirdHitLosesTheRun()
    {
        StartRun();
        var hall = Built(999);
        LateEnemy(15);
        var em = Play.One<EventMgr>();
        WaitFor(() => em.m_GameOver, 80, 0.5f);
        Assert.Equal(GameResult.Lose, SaveData.Instance.m_GameResult);
        Assert.Equal(0, (int)SceneKit.Get(hall, "m_CityHallCount"));
        Play.Do("wait 6");
        Assert.True(Play.One<GameOverUI>().gameObject.activeInHierarchy);
        Assert.Empty(Play.Errors());
    }
}
