// Title-scene jobs: boot and save, opening and player ID, leader choice and start, the dictionaries,
// records, leaderboard, settings and quit; each played from the title with typed commands.
using System;
using System.IO;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>
/// Each fact starts from Play.Boot (directly, through ToTitle or through GiveUpARun), drives the
/// title with typed commands, and ends by checking that Play.Errors is empty, so any exception the
/// game logged fails it; tests that Boot twice on one folder read back what the first pass saved.
/// </summary>
public class TitleTests
{
    /// <summary>
    /// The "N" format gives the Guid as plain hex digits, so each call names a new folder that no
    /// earlier boot has written to; callers keep the path to boot on it again later.
    /// </summary>
    static string NewSave() => Path.Combine(Path.GetTempPath(), "title-" + Guid.NewGuid().ToString("N"));

    // A first start on `save`: the opening skipped with Esc and a player ID entered.
    static void ToTitle(string save = null)
    {
        // A null save lets Boot make its own throwaway folder.
        Play.Boot(save);
        // The 1.5 s wait covers the skip's delay: the opening test finds the opening still up 0.5
        // s after a skip and gone by 1.1 s. The ID is set before OK because OK on an empty field
        // leaves the box open.
        Play.Do("key Escape", "wait 1.5", "set MakeIdBox.m_InputField Tester", "click MakeIdBox.OK_Btn");
    }

    // A run with the first leader, left running `seconds`, then given up (as the give-up test does); back at the title.
    static void GiveUpARun(float seconds)
    {
        // The first 4 s match what the keys test waits before the battle is under way; `seconds`
        // is how long the run goes on before the give-up.
        StartRun(wait: 4 + seconds);
        // A time scale of zero at this point means the first monster's info box has stopped time,
        // and the options can't be reached until its OK closes it.
        if (Time.timeScale == 0f) Play.Do("click MonsterInfoBox.OK_Btn");
        // This is the give-up test's path: options, give up, Yes; the 10 s let the score screen
        // come up before its OK saves the record, and the 7 s cover what follows.
        Play.Do("click ExitButtonUI.OptionFrameOn", "click ExitButtonUI.GameOverBtn", "click OptionUI.YesBtn", "wait 10",
                "click GameOverUI.OKBtn", "wait 7");
        // When the run unlocked something, the unlock box is still showing in GameScene and its OK
        // goes on to the title; when the scene has already changed, nothing is clicked, so the
        // helper works either way.
        if (UnityEngine.SceneManagement.SceneManager.ActiveScene == "GameScene") Play.Do("click CardUnlock.OK_Btn", "wait 3");
    }

    /// <summary>
    /// The index picks one of BGMMgr's AudioSources; callers pass BGM_Infor.title or 0 for the
    /// title music.
    /// </summary>
    static bool BgmPlaying(int index) => Play.One<BGMMgr>().GetComponents<AudioSource>()[index].isPlaying;

    [Fact]
    public void FirstStartWritesTheDefaultSaveAndQuitEndsTheGame()
    {
        string a = NewSave();
        ToTitle(a);
        // The first start writes the default save under SaveFile in the folder Boot was given,
        // before any setting is touched.
        Assert.True(File.Exists(Path.Combine(a, "SaveFile", "DataFile2.dat")));
        var data = SaveData.Instance.m_SaveData;
        // Language index 1 is the one that comes up English; the settings test later shows index 0
        // coming up Korean.
        Assert.Equal(1, data.LoadLanguageIndex);
        Assert.Equal(1, data.LanguageIndex);
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.True(BgmPlaying(BGM_Infor.title));
        // Quit only raises the request flag that the next line reads.
        Play.Do("click TitleMgr.QuitBtn");
        Assert.True(Application.QuitRequested);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void OpeningSkipsToTitleAndAsksForAPlayerIdUntilOneIsGiven()
    {
        string save = NewSave();
        Play.Boot(save);
        var title = Play.One<TitleMgr>();
        Assert.True(title.Obj_Opening.activeSelf);
        Assert.False(title.m_MakeIDBox.gameObject.activeSelf);
        // The skip doesn't hide the opening at once: it is still up after 0.5 s and gone after
        // another 0.6 s.
        Play.Do("click OpeningShow.OpeningSkipBtn", "wait 0.5");
        Assert.True(title.Obj_Opening.activeSelf);
        Play.Do("wait 0.6");
        Assert.False(title.Obj_Opening.activeSelf);
        Assert.True(BgmPlaying(BGM_Infor.title));
        Assert.True(title.m_MakeIDBox.gameObject.activeSelf);
        // A second into the title intro its clip event fades the title in over 2 s.
        Play.Do("wait 2");
        // With the fade starting one second into the intro and lasting two, the alpha 2 s in is
        // about halfway, near 0.5; by 3.2 s the fade has ended at 3 s, so alpha is about 1.
        Assert.InRange(title.Mat_Title.GetColor("_Color").a, 0.2f, 0.8f);
        Play.Do("wait 1.2");
        Assert.True(title.Mat_Title.GetColor("_Color").a >= 0.99f);

        // OK with no ID typed keeps the box open and leaves GameID null.
        Play.Do("click MakeIdBox.OK_Btn");
        Assert.True(title.m_MakeIDBox.gameObject.activeSelf);
        Assert.Null(SaveData.Instance.m_SaveData.GameID);
        Play.Do("set MakeIdBox.m_InputField Tester", "click MakeIdBox.OK_Btn");
        Assert.False(title.m_MakeIDBox.gameObject.activeSelf);
        Assert.Equal("Tester", SaveData.Instance.m_SaveData.GameID);
        Assert.Empty(Play.Errors());

        // Left to run, the opening film ends by itself; the saved ID is not asked for again.
        Play.Boot(save);
        // The invariant culture keeps a dot as the decimal point in the command whatever the
        // machine's locale; the extra half second lets the film end by itself.
        Play.Do("wait " + (TitleScene.OpeningLength + 0.5f).ToString(System.Globalization.CultureInfo.InvariantCulture));
        Assert.False(Play.One<TitleMgr>().Obj_Opening.activeSelf);
        // The ID saved in the first pass is loaded on this boot, so the box stays shut.
        Assert.False(Play.One<TitleMgr>().m_MakeIDBox.gameObject.activeSelf);
        Assert.True(BgmPlaying(BGM_Infor.title));
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void LeaderChoiceKeepsLockedLeadersAndStartLoadsTheGameWithTheChosenLeader()
    {
        ToTitle();
        var title = Play.One<TitleMgr>();
        var choice = Play.One<ChoiceLeader>();
        var hero = title.m_HeroDescript;
        // Kept to show that GameStartBtn slides the start panel away.
        Vector3 startPos = title.Obj_Start.transform.position;
        Play.Do("click TitleMgr.GameStartBtn", "wait 0.6");
        Assert.True(title.Obj_Fade.activeSelf);
        Assert.NotEqual(startPos, title.Obj_Start.transform.position);
        Assert.Equal(0, hero.m_Index);
        Assert.Equal("Merchant", hero.Txt_LeaderTitle.text);
        Assert.Equal("[ 0 / 300 ]", hero.Txt_GaugeValue.text);
        Assert.True(choice.m_LeaderBox[0].Obj_Glow.activeSelf);

        // A fresh demo save: leaders 1-3 locked until played for, 4 and up always locked.
        Assert.True(SaveData.IsDemo);
        // The first box, the Merchant, is open; every other box shows its lock.
        Assert.All(choice.m_LeaderBox.Skip(1), b => Assert.True(b.Obj_Lock.activeSelf));
        // Clicks on locked leaders 1 and 4 leave the Merchant chosen.
        Play.Do("click HeroDescript.HeroSelectBtn 1", "click HeroDescript.HeroSelectBtn 4");
        Assert.Equal(0, hero.m_Index);
        Assert.Equal("Merchant", hero.Txt_LeaderTitle.text);

        Play.Do("click ChoiceLeader.RightDirBtn");
        // Six leader boxes, four to a view: the right arrow leaves only boxes 4 and 5 shown, the
        // left arrow brings back 0 to 3.
        Assert.Equal(new[] { false, false, false, false, true, true }, choice.m_LeaderBox.Select(b => b.gameObject.activeSelf));
        Play.Do("click ChoiceLeader.LeftDirBtn");
        Assert.Equal(new[] { true, true, true, true, false, false }, choice.m_LeaderBox.Select(b => b.gameObject.activeSelf));

        // The hover hint of a leader box.
        var hint = choice.m_LeaderBox[1].BtnInfoUI;
        // The test relies on ButtonInfoUI#1 being leader box 1's hint, since it checks that box's
        // Obj_ButtonInfo.
        Play.Do("click ButtonInfoUI#1.PointerEnter");
        Assert.True(hint.Obj_ButtonInfo.activeSelf);
        Play.Do("click ButtonInfoUI#1.PointerExit");
        Assert.False(hint.Obj_ButtonInfo.activeSelf);

        // Back and forth slides the panels away and in again.
        Play.Do("click TitleMgr.BackBtn", "wait 0.6");
        Assert.False(title.Obj_Fade.activeSelf);
        Play.Do("click TitleMgr.GameStartBtn", "wait 0.6");

        // Start asks about the tutorial; "don't ask again" plus Yes plays it this time and saves the choice.
        Play.Do("click TitleMgr.StartBtn");
        Assert.True(title.m_TutoBox.gameObject.activeSelf);
        // The toggle before Yes saves TutorialSkip, while Yes still plays the tutorial this time,
        // so TutorialOff stays false.
        Play.Do("click TutorialBox.ToggleBtn", "click TutorialBox.YesBtn", "wait 1");
        Assert.False(title.m_TutoBox.gameObject.activeSelf);
        Assert.False(Func.Instance.TutorialOff);
        Assert.True(SaveData.Instance.m_SaveData.TutorialSkip);
        Assert.Equal(LeaderKind.Merchant, SaveData.LeaderIndex);
        Assert.True(SaveData.LeaderCheck);
        Assert.Empty(Play.Errors());
        // Scene loading takes its time: 1 s after Yes plus these 2.5 s bring GameScene up.
        Play.Do("wait 2.5");
        Assert.Equal("GameScene", UnityEngine.SceneManagement.SceneManager.ActiveScene);
    }

    [Fact]
    public void TutorialAnswersDecideTheTutorialAndTheSavedSkip()
    {
        string save = NewSave();
        ToTitle(save);
        // No turns the tutorial off, and without the toggle no skip is saved.
        Play.Do("click TitleMgr.GameStartBtn", "click TitleMgr.StartBtn", "click TutorialBox.NoBtn");
        Assert.True(Func.Instance.TutorialOff);
        Assert.False(SaveData.Instance.m_SaveData.TutorialSkip);
        // A hidden box's buttons do nothing (no second start).
        Play.Do("click TutorialBox.YesBtn");
        Assert.True(Func.Instance.TutorialOff);

        // With the skip saved, Start goes straight to the game without the prompt, tutorial off.
        Play.Boot(save);
        // This boot needs no ID typed, since the one from the first pass was loaded; it answers
        // Start again with the toggle clicked and No, and the third boot then starts without any
        // prompt, so this pass saved the skip.
        Play.Do("key Escape", "wait 1.5", "click TitleMgr.GameStartBtn", "click TutorialBox.ToggleBtn");
        Play.Do("click TitleMgr.StartBtn", "click TutorialBox.NoBtn");
        Play.Boot(save);
        Play.Do("key Escape", "wait 1.5", "click TitleMgr.GameStartBtn", "click TitleMgr.StartBtn");
        Assert.False(Play.One<TitleMgr>().m_TutoBox.gameObject.activeSelf);
        // SceneLoad is already set right after Start, with no box shown.
        Assert.True(Func.Instance.SceneLoad);
        Assert.True(Func.Instance.TutorialOff);
        Assert.Empty(Play.Errors());
        // 3.2 s after Start the battle scene is active.
        Play.Do("wait 3.2");
        Assert.Equal("GameScene", UnityEngine.SceneManagement.SceneManager.ActiveScene);
    }

    [Fact]
    public void CardDictionaryPagesCategoriesDetailAndDemoLocks()
    {
        ToTitle();
        var dic = Play.One<TitleDic>();
        Play.Do("click TitleMgr.DictionaryBtn");
        Assert.True(Field<GameObject>(dic, "Obj_Dic").activeSelf);
        int all = dic.List_CardUnlock.Count + dic.List_CardLock.Count;
        // Nine cards to a page, rounded up: 40 cards give (40 + 8) / 9 = 5 page buttons.
        Assert.Equal((all + 8) / 9, dic.m_PageBtn.Count(p => p.gameObject.activeSelf));
        Assert.All(dic.m_Card, c => Assert.True(c.gameObject.activeSelf));
        // Unlocked cards are laid out first, each named from List_CardDB at its own index.
        Assert.Equal(dic.List_CardDB[dic.List_CardUnlock[0]].Name, dic.m_Card[0].m_CardUI.Txt_CardName.text);

        // Demo rules: the achievement cards and the other leaders' cards are locked on a fresh save.
        Assert.Contains(Defines.Lock_AchCard[5], dic.List_CardLock);
        Assert.Contains(Defines.Lock_Merchant[1, 0], dic.List_CardLock);
        Assert.Contains(Defines.Lock_General[0, 0], dic.List_CardLock);
        Assert.DoesNotContain(Defines.Lock_General[0, 0], dic.List_CardUnlock);

        // The first locked card shows last, as "???" with a chain, and cannot be picked.
        int first = dic.List_CardUnlock.Count;
        // With n unlocked cards the first locked one sits on page n / 9 + 1 (this dictionary
        // numbers its pages from 1) in slot n % 9; 22 unlocked cards put it on page 3, slot 4.
        Play.Do("click TitleDic.PageBtn " + (first / 9 + 1));
        var locked = dic.m_Card[first % 9];
        Assert.Equal(dic.List_CardLock[0], locked.m_Info.Index);
        Assert.Equal("???", locked.m_CardUI.Txt_CardDescript.text);
        Assert.True(locked.m_CardUI.Img_Chain.gameObject.activeSelf);
        // Card#i is taken here to be the dictionary's slot i; the click on a locked card opens no
        // detail.
        Play.Do("click Card#" + (first % 9) + ".Dic_PointerClick");
        Assert.False(dic.m_SelectCard.gameObject.activeSelf);

        // A category tab lists only its type; an unlocked card opens its detail, the toggle shows it upgraded.
        Play.Do("click TitleDic.CategorySet 3");
        // Category 3 lists Build cards only, as every shown slot's type is checked.
        Assert.All(dic.m_Card.Where(c => c.gameObject.activeSelf), c => Assert.Equal(CardType.Build, c.m_Info.Type));
        var card = dic.m_Card[0];
        Play.Do("click Card#0.Dic_PointerClick");
        Assert.True(dic.m_SelectCard.gameObject.activeSelf);
        Assert.Equal(card.m_Info.Index, dic.m_SelectCard.m_Info.Index);
        Assert.Equal(dic.List_CardDB[card.m_Info.Index].Name, dic.m_SelectCard.m_CardUI.Txt_CardName.text);
        Play.Do("click TitleDic.ReinforceBtn");
        // The reinforce toggle swaps the detail to the card's List_CardUpDB name, drawn in the
        // collector's green.
        Assert.Equal(dic.List_CardUpDB[card.m_Info.Index].Name, dic.m_SelectCard.m_CardUI.Txt_CardName.text);
        Assert.Equal(Collector.m_Col_Green, dic.m_SelectCard.m_CardUI.Txt_CardName.color);

        // Escape closes the whole dictionary.
        Play.Do("key Escape");
        Assert.False(Field<GameObject>(dic, "Obj_Dic").activeSelf);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void MonsterDictionaryKeepsUnmetMonstersLocked()
    {
        ToTitle();
        var mon = Play.One<MonsterDic>();
        Play.Do("click TitleMgr.DictionaryBtn", "click MonsterDic.MonsterDicBtn");
        Assert.True(mon.Obj_MonsterDic.activeSelf);
        Assert.False(mon.Obj_RightPage.activeSelf);
        Assert.All(mon.m_MonsterBox, b => Assert.True(b.Obj_Lock.activeSelf));
        // Twelve boxes to a page: page 1 shows boxes 0 to 11, and page 3 shows every box from 24
        // on.
        Assert.Equal(Enumerable.Range(0, mon.m_MonsterBox.Length).Select(i => i < 12), mon.m_MonsterBox.Select(b => b.gameObject.activeSelf));
        Play.Do("click MonsterDic.PageBtn 3");
        Assert.Equal(Enumerable.Range(0, mon.m_MonsterBox.Length).Select(i => i >= 24), mon.m_MonsterBox.Select(b => b.gameObject.activeSelf));

        // A locked box shows nothing.
        Play.Do("click MonsterBoxUI#25.PointerClick");
        Assert.False(mon.Obj_RightPage.activeSelf);
        Assert.False(mon.m_MonsterBox[25].Obj_Outline.activeSelf);
        Assert.Equal("", mon.Txt_Name.text);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void MonsterMetInARunShowsItsStats()
    {
        // Meeting the first wave's enemy in a run unlocks its box; a click shows its stats.
        GiveUpARun(75);
        // Errors logged during the run are counted here, so the last check only covers the
        // dictionary steps.
        int errors = Play.Errors().Length;
        var mon = Play.One<MonsterDic>();
        var open = mon.m_MonsterBox.Where(b => !b.Obj_Lock.activeSelf).ToArray();
        Assert.NotEmpty(open);
        // EnemyLock is indexed by unit kind minus one; the unlocked boxes are exactly those whose
        // kind the save marks as met.
        Assert.Equal(mon.m_MonsterBox.Where(b => !SaveData.Instance.m_SaveData.EnemyLock[b.m_UnitKind - 1]), open);
        int k = Array.IndexOf(mon.m_MonsterBox, open[0]);
        // Page k / 12 + 1, so box 14 is found on page 2.
        Play.Do("click TitleMgr.DictionaryBtn", "click MonsterDic.MonsterDicBtn", "click MonsterDic.PageBtn " + (k / 12 + 1),
                "click MonsterBoxUI#" + k + ".PointerClick");
        var row = mon.m_EnemyDB.sheets[SaveData.Instance.m_SaveData.LanguageIndex].list[open[0].m_UnitKind - 1];
        Assert.True(mon.Obj_RightPage.activeSelf);
        Assert.True(open[0].Obj_RightImg.activeSelf);
        // The tuples compare all four texts at once against the row's name and its numbers as
        // strings.
        Assert.Equal((row.Name, row.AttackDamage.ToString(), row.HitPoint.ToString(), row.Reward.ToString()),
                     (mon.Txt_Name.text, mon.Txt_Atk.text, mon.Txt_HP.text, mon.Txt_Gold.text));
        Assert.Empty(Play.Errors().Skip(errors));
    }

    [Fact]
    public void AdvisorDictionaryCategoriesPagesAndDetail()
    {
        ToTitle();
        var adv = Play.One<AdviserDic>();
        var rows = adv.m_AdvisorDB.sheets[SaveData.Instance.m_SaveData.LanguageIndex].list;
        Play.Do("click TitleMgr.DictionaryBtn", "click AdviserDic.TabBtn");
        Assert.True(adv.Obj_AdviserDic.activeSelf);
        // 56 advisors at twelve to a page give five page buttons.
        Assert.Equal(5, adv.m_PageBtn.Count(p => p.gameObject.activeSelf));
        Assert.Equal(12, adv.m_AdIcons.Count(i => i.gameObject.activeSelf));
        // This dictionary's page buttons count from 0: button 4 is the fifth page, starting at
        // index 48 with the last 8 advisors.
        Play.Do("click AdviserDic.PageBtn 4");
        Assert.Equal(56 - 48, adv.m_AdIcons.Count(i => i.gameObject.activeSelf));
        Assert.Equal(48, adv.m_AdIcons[0].m_Index);

        // Category 1 holds the advisors of type 1 on one page.
        var type1 = rows.Take(56).Where(r => r.Type == 1).Select(r => r.Index).ToArray();
        Play.Do("click AdviserDic.CategoryBtn 1");
        // Page count as the category computes it: 7 advisors of type 1 give 7 / 12 + 1 = 1 page.
        Assert.Equal(type1.Length / 12 + 1, adv.m_PageBtn.Count(p => p.gameObject.activeSelf));
        Assert.Equal(type1, adv.m_AdIcons.Where(i => i.gameObject.activeSelf).Select(i => i.m_Index));

        // Hover highlights, a click shows the name and the description with its values filled in.
        var icon = adv.m_AdIcons[0];
        Play.Do("click AdviserDicIcon#0.PointerEnter");
        // Hovering swaps the icon's image to the highlight material; leaving puts the default
        // material back, checked after the click.
        Assert.Same(Play.One<Collector>().Mat_Highlight, Field<Image>(icon, "Img_Adviser").material);
        Play.Do("click AdviserDicIcon#0.PointerExit", "click AdviserDicIcon#0.IconBtn");
        var row = rows[icon.m_Index];
        Assert.Equal(row.Name, adv.Txt_AdName.text);
        // The bracket placeholders are all filled in; an [A] becomes the blue colour tag followed
        // by EffectValueA.
        Assert.DoesNotContain("[", adv.Txt_AdDescript.text);
        if (row.Description.Contains("[A]"))
            Assert.Contains(Defines.TextColor_Blue + row.EffectValueA, adv.Txt_AdDescript.text);
        Assert.Same(Graphic.defaultGraphicMaterial, Field<Image>(icon, "Img_Adviser").material);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void StatisticsShowsTheRecordsAndTheAchievementGrid()
    {
        ToTitle();
        var stats = Play.One<Statistics>();
        var ach = Play.One<Statis_Ach>();
        Play.Do("click TitleMgr.StatisticsBtn");
        Assert.True(stats.Obj_Statistics.activeSelf);
        // A fresh save: no run recorded, every achievement locked (grey).
        Assert.Equal("0 / 0", stats.Txt_Page.text);
        Assert.Equal("-", stats.Txt_Record.text);
        Assert.All(stats.m_Card, c => Assert.False(c.gameObject.activeSelf));
        Assert.All(stats.m_AdvisorIcon, c => Assert.False(c.gameObject.activeSelf));
        var gray = Play.One<Collector>().Mat_GrayScale;
        for (int i = 0; i < ach.m_AchIcon.Length; i++)
        {
            Assert.True(ach.m_AchIcon[i].gameObject.activeSelf);
            Assert.Same(gray, Field<Image>(ach.m_AchIcon[i], "Img_Main").material);
            // Titles are read from sheet 1, the English one that a fresh save starts on.
            Assert.Equal(ach.m_AchDB.sheets[1].list[i].Name, Field<Text>(ach.m_AchIcon[i], "Txt_Title").text);
        }
        Play.Do("key Escape");
        Assert.False(stats.Obj_Statistics.activeSelf);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void GivenUpRunIsRecordedOpensTheSecondLeaderAndEarnsItsAchievements()
    {
        // A 5 s run is enough for a record and the unlocks.
        GiveUpARun(5);
        int errors = Play.Errors().Length;
        // Back at the title the music loops again, with no opening.
        Assert.True(BgmPlaying(0));
        Assert.False(Play.One<TitleMgr>().Obj_Opening.activeSelf);
        var stats = Play.One<Statistics>();
        var ach = Play.One<Statis_Ach>();
        var gray = Play.One<Collector>().Mat_GrayScale;
        var record = SaveData.Instance.m_SaveData.List_GameRecord.Single();
        Play.Do("click TitleMgr.StatisticsBtn");
        Assert.Equal("1 / 1", stats.Txt_Page.text);
        // The record text starts with the leader's name, then the wave and the score on their own
        // lines.
        Assert.StartsWith("Merchant\nWave " + record.WaveNum + "\nScore " + record.Score, stats.Txt_Record.text);
        Assert.Equal(record.List_Card.Count, stats.m_Card.Count(c => c.gameObject.activeSelf));
        Assert.NotEmpty(record.List_Card);
        var shown = stats.m_Card[0].m_CardUI.Txt_CardName.text;
        Assert.Equal(Play.One<TitleDic>().List_CardDB[record.List_Card[0].ATT_Index].Name, shown);
        // This run earned achievements 0 and 12, drawn with the default material; every other icon
        // stays grey.
        Assert.Equal(Enumerable.Range(0, ach.m_AchIcon.Length).Select(i => i == 0 || i == 12 ? Graphic.defaultGraphicMaterial : gray),
                     ach.m_AchIcon.Select(a => Field<Image>(a, "Img_Main").material));
        // The given-up run unlocked leader 1, who can now be chosen.
        Assert.False(Play.One<ChoiceLeader>().m_LeaderBox[1].Obj_Lock.activeSelf);
        Play.Do("click Statistics.CloseBtn", "click TitleMgr.GameStartBtn", "click HeroDescript.HeroSelectBtn 1");
        Assert.Equal(1, Play.One<HeroDescript>().m_Index);

        // The leaderboard takes the run's score only when it is above zero.
        Play.Do("click TitleMgr.BackBtn", "click RankBoard.RankOpenBtn", "click RankBoard.UploadScoreBtn 0");
        // The Upload flag ends true exactly when the record's score is above zero.
        Assert.Equal(record.Score > 0, record.Upload);
        Assert.Empty(Play.Errors().Skip(errors));
    }

    [Fact]
    public void LeaderboardHighlightsTheChosenLeader()
    {
        ToTitle();
        var rank = Play.One<RankBoard>();
        var gray = Play.One<Collector>().Mat_GrayScale;
        Play.Do("click RankBoard.RankOpenBtn");
        // The Merchant is highlighted at first; picking leader 2 moves the glow there and greys
        // the Merchant's picture.
        Assert.True(rank.m_LeaderBox[0].Obj_Glow.activeSelf);
        Assert.Same(Graphic.defaultGraphicMaterial, rank.m_LeaderBox[0].Img_Leader.material);
        Play.Do("click RankBoard.LeaderBtn 2");
        Assert.Equal(new[] { false, false, true, false }, rank.m_LeaderBox.Select(b => b.Obj_Glow.activeSelf));
        Assert.Same(gray, rank.m_LeaderBox[0].Img_Leader.material);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void SettingsReachSoundScreenAndSaveAndApplyAtTheNextStart()
    {
        string save = NewSave();
        ToTitle(save);
        var setUp = Play.One<SetUpUI>();
        Play.Do("click SetUpUI.ActiveBtn");
        Assert.True(setUp.gameObject.activeSelf);

        // Volumes: master x channel reach the sound managers at once and are saved a second later.
        Play.Do("set VolumeUI.Scb_AllSound 0.5", "click VolumeUI.AllSoundChange",
                "set VolumeUI.Scb_BgmSound 0.8", "click VolumeUI.BgmChange",
                "set VolumeUI.Scb_SfxSound 0.2", "click VolumeUI.SfxChange");
        // Master times channel: 0.5 × 0.8 = 0.4 for music and 0.5 × 0.2 = 0.1 for effects, and the
        // music's AudioSource takes 0.4 at once.
        Assert.Equal(0.4f, Play.One<BGMMgr>().m_Volume, 3);
        Assert.Equal(0.1f, Play.One<SfxMgr>().m_Volume, 3);
        Assert.Equal(0.4f, Play.One<BGMMgr>().GetComponents<AudioSource>()[0].volume, 3);
        Assert.Equal("80%", Field<TMPro.TextMeshProUGUI>(Play.One<VolumeUI>(), "Txt_BgmPer").text);

        // Graphics: resolution, windowed, VSync off.
        Play.Do("click GraphicUI.Resolution1600", "click GraphicUI.FullScreenTog", "click GraphicUI.VSyncTog");
        // Resolution1600 gives 1600 × 900; each toggle flips its default, so full screen goes off
        // and the VSync count drops to 0.
        Assert.Equal((1600, 900, false, 0), (Screen.width, Screen.height, Screen.fullScreen, QualitySettings.vSyncCount));
        Assert.Equal(" 1600 x 900", Field<Text>(Play.One<GraphicUI>(), "Txt_CurResolution").text);
        Assert.False(Field<GameObject>(Play.One<GraphicUI>(), "Obj_VsyncMark").activeSelf);

        // Others: HP numbers off, card numbers on, the key map, English kept for now.
        Play.Do("click OthersUI.HPLookTog", "click OthersUI.CardNumLookTog", "click OthersUI.KeyMapBtn");
        Assert.True(Play.One<OthersUI>().Obj_KeyMap.activeSelf);
        // The first Escape closes only the key map and leaves the settings open.
        Play.Do("key Escape");
        Assert.False(Play.One<OthersUI>().Obj_KeyMap.activeSelf);
        Assert.True(setUp.gameObject.activeSelf);
        // Korean is picked and applied, and the 1.1 s let the save go through, yet the index stays
        // 1 for this session; the change shows only at the next boot.
        Play.Do("click OthersUI.KoreanBtn", "click SetUpUI.ApplyBtn", "wait 1.1", "key Escape");
        Assert.False(setUp.gameObject.activeSelf);
        Assert.Equal(1, SaveData.Instance.m_SaveData.LanguageIndex);
        Assert.Empty(Play.Errors());

        // The next start (a new process: the engine's own screen and VSync defaults) brings all of it back.
        Play.Boot(save);
        var data = SaveData.Instance.m_SaveData;
        // Rounded to three places so that float noise in the stored volumes doesn't fail the
        // match.
        Assert.Equal(new[] { 0.5f, 0.8f, 0.2f }, new[] { data.AllSoundVolume, data.BgmVolume, data.SfxVolume }.Select(v => (float)Math.Round(v, 3)));
        Assert.Equal(0.4f, Play.One<BGMMgr>().m_Volume, 3);
        Assert.Equal((1600, 900, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.False(data.HPLook);
        Assert.True(data.CardNumLook);
        Assert.Equal(0, data.LanguageIndex);
        Assert.Equal("Korean", LocalizationManager.CurrentLanguage);
        Play.Do("click TitleMgr.DictionaryBtn");
        var dic = Play.One<TitleDic>();
        Assert.Equal("카드 " + dic.List_CardUnlock[0], dic.m_Card[0].m_CardUI.Txt_CardName.text); // the cards' names in Korean

        // Init puts the graphics back to their defaults.
        Play.Do("click SetUpUI.ActiveBtn");
        // The language line shows the Korean choice loaded from the save.
        Assert.Equal("  한글", Field<Text>(Play.One<OthersUI>(), "Txt_CurLanguage").text);
        Play.Do("click SetUpUI.InitBtn");
        // Init restores 1920 × 1080, full screen and VSync 1, and writes index 0, full screen and
        // VSync back into the save.
        Assert.Equal((1920, 1080, true, 1), (Screen.width, Screen.height, Screen.fullScreen, QualitySettings.vSyncCount));
        Assert.Equal((0, true, true), (data.ResolutionIndex, data.FullScreen, data.VSync));
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void CreditsFadeInAndScroll()
    {
        ToTitle();
        var credit = Play.One<CreditUI>();
        var roll = Field<GameObject>(credit, "Obj_Credit").transform;
        float y = roll.localPosition.y;
        Play.Do("click CreditUI.SetCreditUI");
        Assert.True(credit.gameObject.activeSelf);
        // The credits' button takes no clicks while they fade in; by 3.2 s it does, the roll has
        // moved up and the logo is fully opaque.
        Assert.False(Field<Image>(credit, "Img_Btn").raycastTarget);
        Play.Do("wait 3.2");
        Assert.True(Field<Image>(credit, "Img_Btn").raycastTarget);
        Assert.True(roll.localPosition.y > y);
        Assert.Equal(1f, Field<Image>(credit, "Img_Logo").color.a, 2);
        Assert.Empty(Play.Errors());
    }
}
