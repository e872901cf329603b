// Battle-scene jobs around the play itself: the tutorial, keys and camera, the options menu, the cheat
// keys, the environment and the end of a run; each played from the title with typed commands.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;

public class PlayTests
{
    static GameMgr G => GameMgr.Instance;

    // Two taps on the tutorial's fade: the first ends the typing, the second goes on to the next step.
    static void Tap(float wait = 1f) => Play.Do("click TutorialMgr.FadeImgBtn", "click TutorialMgr.FadeImgBtn", "wait " + N(wait));

    // The first sight of a monster opens its info box (time stops); the player closes it.
    static void CloseMonsterInfo()
    {
        if (Field<Animator>(Play.One<MonsterInfoBox>(), "m_Animator").gameObject.activeSelf) Play.Do("click MonsterInfoBox.OK_Btn");
    }

    // A wave's fixed event waits for a choice; the player takes the first one offered.
    static void AnswerEvent()
    {
        if (!G._FixEvent.gameObject.activeSelf) return;
        var first = Field<EventBtn[]>(G._FixEvent, "m_EventBtn").FirstOrDefault(b => b.gameObject.activeSelf);
        if (first != null) { Play.Do("wait 0.6"); ClickOn(first, "BtnClick"); }
    }

    static void WaitUntil(Func<bool> done, float most)
    {
        for (float t = 0; t < most && !done(); t += 2) { CloseMonsterInfo(); AnswerEvent(); Play.Do("wait 2"); }
        Assert.True(done());
    }

    // Game time passing, the monster info boxes closed as they come.
    static void Wait(float seconds)
    {
        for (float t = 0; t < seconds; t += 2) { CloseMonsterInfo(); AnswerEvent(); Play.Do("wait " + N(Math.Min(2f, seconds - t))); }
    }

    static string Script(int row) => Play.One<TutorialMgr>().m_TutoDB.sheets[SaveData.Instance.m_SaveData.LanguageIndex].list[row].Script;

    [Fact]
    public void TutorialRunsFromTheFirstDrawThroughTapsCardDropsAndSpaceThenHintsShowOnce()
    {
        StartRun(true, 7);
        var tm = Play.One<TutorialMgr>();
        var deck = G._CurDeck;
        var wave = G._WaveMgr;
        // step 0 after the first draw: the fade and box 0 with its text, the keys off
        Assert.False(tm.m_TutorialOff);
        Assert.Equal(0, tm.m_CurTutoNum);
        Assert.True(tm.Img_Fade.gameObject.activeSelf);
        Assert.True(tm.TutoBoxArr[0].gameObject.activeSelf);
        Assert.Equal(Script(0), tm.TutoBoxArr[0].Txt_Descript.text);
        Assert.False(G._KeyMap.m_UdpateCheck);
        // a tap during the typing shows the whole text and the arrow; the next tap moves on
        Play.Do("click TutorialMgr.FadeImgBtn", "click TutorialMgr.FadeImgBtn", "wait 0.55");
        var box = tm.TutoBoxArr[1];
        Assert.Equal(1, tm.m_CurTutoNum);
        Assert.False(tm.TutoBoxArr[0].gameObject.activeSelf);
        Assert.InRange(box.Txt_Descript.text.Length, 0, Script(1).Length - 1);
        Assert.False(box.Obj_Arrow.activeSelf);
        Play.Do("click TutorialMgr.FadeImgBtn");
        Assert.Equal(Script(1), box.Txt_Descript.text);
        Assert.True(box.Obj_Arrow.activeSelf);
        Play.Do("click TutorialMgr.FadeImgBtn", "wait 1");
        Assert.Equal(2, tm.m_CurTutoNum);
        // step 2 waits for its card: taps do nothing, the drop starts the waves
        var card = deck.ShowCardList[2];
        Assert.Equal(CardState.Tuto, card.m_State);
        Tap();
        Assert.Equal(2, tm.m_CurTutoNum);
        Assert.Empty(wave.List_WaveList);
        Drag(card, new Vector3(Camera.main.transform.position.x, 0f, 0f));
        Assert.DoesNotContain(card, deck.ShowCardList);
        CloseMonsterInfo();
        Play.Do("wait 4");
        Assert.Single(wave.List_WaveList);
        Assert.Equal(3, tm.m_CurTutoNum);
        for (int step = 4; step <= 7; step++) { Tap(); Assert.Equal(step, tm.m_CurTutoNum); }
        // step 7: an Army card onto the right wall brings out its unit
        card = deck.ShowCardList.Single(c => c.m_State == CardState.Tuto);
        Assert.Equal(CardType.Army, card.m_Info.Type);
        Drag(card, G._BuildingMgr.List_Wall[1].m_Tf.position + new Vector3(-0.3f, 1f, 0f));
        Play.Do("wait 2");
        Assert.Equal(8, tm.m_CurTutoNum);
        Assert.Single(G._PoolMgr.List_OurUnit);
        for (int step = 9; step <= 11; step++) { Tap(2); Assert.Equal(step, tm.m_CurTutoNum); }
        // step 11: a Build card onto a free tile raises its building
        card = deck.ShowCardList.Single(c => c.m_State == CardState.Tuto);
        Assert.Equal(CardType.Build, card.m_Info.Type);
        Drag(card, G._GroundTileMgr.List_RTile.First(t => !t.m_BuildEnable).m_Tf.position + new Vector3(0.1f, 1f, 0f));
        Play.Do("wait 4");
        Assert.Equal(12, tm.m_CurTutoNum);
        Assert.Single(G._BuildingMgr.List_Building);
        // step 13 takes Space (a draw) while the other keys are still off
        Tap();
        Assert.Equal(13, tm.m_CurTutoNum);
        int hand = deck.ShowCardList.Count;
        Play.Do("key BackQuote", "key Space", "wait 2");
        Assert.False(G._KeyMap.m_Pause);
        Assert.True(deck.ShowCardList.Count > hand);
        for (int step = 14; step <= 16; step++) { Tap(); Assert.Equal(step, tm.m_CurTutoNum); }
        Tap(2);
        Assert.True(tm.m_TutorialOff);
        Assert.True(G._KeyMap.m_UdpateCheck);
        Assert.False(tm.Img_Fade.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // the first treasure box after a wave brings its hint once: time stops until the box is opened
        WaitUntil(() => tm.TutoBoxArr2[0].gameObject.activeSelf, 150);
        Play.Do("wait 1");
        Assert.Equal(Script(18), tm.TutoBoxArr2[0].Txt_Descript.text);
        Assert.True(tm.m_STutoActCheck);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(tm.STutoActiveCheck(0, tm.gameObject));
        Click(Assert.Single(G._RewardUI.List_RewardBoxUI).transform.position); // the hint glides the camera to it
        Assert.False(tm.TutoBoxArr2[0].gameObject.activeSelf);
        Assert.False(tm.m_STutoActCheck);
        Assert.True(G._RewardUI.m_RewardList.gameObject.activeSelf);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void KeysPickDrawPauseAndOpenOptionsAndTheCameraScrollsZoomsAndJumpsToAlarms()
    {
        StartRun(wait: 4);
        var keys = G._KeyMap;
        var deck = G._CurDeck;
        var cam = Camera.main.transform;
        var walls = G._WallMgr;
        // keys come alive 5 s after the battle starts
        Play.Do("key BackQuote");
        Assert.False(keys.m_Pause);
        Play.Do("wait 4");
        Assert.True(keys.m_UdpateCheck);
        // Space redraws the hand, 1 picks the first card (slow motion) and a click elsewhere lets it go
        var before = deck.ShowCardList.ToList();
        Play.Do("key Space", "wait 3");
        Assert.NotEqual(before, deck.ShowCardList);
        // a wheel notch zooms in; the hand keeps its screen points and a card is picked there with the mouse
        var points = deck.ShowCardList.Select(c => At(c.transform.position)).ToList();
        Play.Do("wheel 1", "wait 0.5");
        Assert.True(Camera.main.orthographicSize < 5.4f);
        Assert.Equal(points, deck.ShowCardList.Select(c => At(c.transform.position)));
        Play.Do("mouse " + points[4] + " down", "wait 0.1");
        Assert.Equal(deck.ShowCardList[4].m_ID, G.SelectOfShowCardID);
        Assert.Equal(0.2f, Time.timeScale);
        Play.Do("mouse 960 540 up", "mouse 960 540 down", "mouse 960 540 up", "wheel -1", "wait 0.5");
        Assert.Equal(5.4f, Camera.main.orthographicSize, 2);
        Play.Do("key Alpha1");
        Assert.Equal(deck.ShowCardList[0].m_ID, G.SelectOfShowCardID);
        Assert.Equal(0.2f, Time.timeScale);
        Play.Do("mouse 960 540 down", "mouse 960 540 up", "wait 0.5");
        Assert.Equal(0, G.SelectOfShowCardID);
        Assert.Equal(1f, Time.timeScale);
        // ` pauses (Space does nothing meanwhile) and resumes
        var pauseTxt = (GameObject)SceneKit.Get(keys, "Obj_PauseTxt");
        Assert.False(pauseTxt.activeSelf);
        Play.Do("key BackQuote");
        Assert.True(keys.m_Pause);
        Assert.True(pauseTxt.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        before = deck.ShowCardList.ToList();
        Play.Do("key Space", "wait 1");
        Assert.Equal(before, deck.ShowCardList);
        Play.Do("key BackQuote");
        Assert.False(keys.m_Pause);
        Assert.False(pauseTxt.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // Esc opens and closes the options
        Play.Do("key Escape");
        Assert.True(G._ExitUI.m_OptionUI.gameObject.activeSelf);
        Play.Do("key Escape");
        Assert.False(G._ExitUI.m_OptionUI.gameObject.activeSelf);
        // R uses the leader's ability once; a second R meets the cooldown
        Play.Do("key R", "key R");
        Assert.Equal(1, G._HeroAbility.ATT_AbilityUseNum);

        // D and A scroll, Q/E/W glide to the walls and back to the middle
        Play.Do("key D");
        Assert.Equal(0.5f, cam.position.x, 2);
        Play.Do("key A");
        Assert.Equal(0f, cam.position.x, 2);
        Play.Do("key Q", "wait 0.5");
        Assert.Equal(walls.m_LeftLimit + 2, cam.position.x, 2);
        Play.Do("key E", "wait 0.5");
        Assert.Equal(walls.m_RightLimit - 2, cam.position.x, 2);
        Play.Do("key W", "wait 0.5");
        Assert.Equal(0f, cam.position.x, 2);
        // dragging the ground 3 units left moves the view 3 right; the pointer at the left edge scrolls left
        Play.Do("mouse 960 700 down", "mouse 800 700 move", "mouse 660 700 move", "mouse 660 700 up");
        Assert.Equal(3f, cam.position.x, 1);
        Play.Do("mouse 0 540 move", "wait 0.3", "mouse 960 540 move");
        Assert.True(cam.position.x < 0f);

        // the first wave's line alarm: Tab jumps to the wall it comes to and takes the alarm away
        var alarms = G._AlarmMgr;
        WaitUntil(() => alarms.List_LineAlarm.Any(a => a.m_State == AlarmATT.Wave), 80);
        var waveLine = alarms.List_LineAlarm[0];
        Assert.Equal(AlarmATT.Wave, waveLine.m_State);
        Play.Do("key Tab", "wait 0.5");
        Assert.Equal(G._WaveMgr.m_CurWaveDir == WaveDir.Right ? walls.m_LeftLimit : walls.m_RightLimit, cam.position.x, 1);
        Assert.DoesNotContain(waveLine, alarms.List_LineAlarm);
        // a monster's line alarm opens its info box
        WaitUntil(() => alarms.List_LineAlarm.Any(a => a.m_State == AlarmATT.Monster), 20);
        var monsterLine = alarms.List_LineAlarm.First(a => a.m_State == AlarmATT.Monster);
        ClickOn(monsterLine, "AlarmClick");
        Assert.Equal(0f, Time.timeScale);
        Play.Do("click MonsterInfoBox.OK_Btn");
        Assert.Equal(1f, Time.timeScale);
        // a click on the next wave's edge marker glides to that side's wall
        var right = G._WaveMgr.m_WaveAlarm_right;
        WaitUntil(() => right.gameObject.activeSelf || G._WaveMgr.m_WaveAlarm_left.gameObject.activeSelf, 60);
        var marker = right.gameObject.activeSelf ? right : G._WaveMgr.m_WaveAlarm_left;
        Play.Do("key W", "wait 0.5", "wheel -3", "wait 0.5");
        Assert.Equal(8f, Camera.main.orthographicSize, 2);
        Assert.Equal(marker == right ? "1850 960" : "70 960", At(marker.transform.position));
        Click(marker.transform.position);
        Play.Do("wait 0.5");
        Assert.Equal(marker == right ? walls.m_RightLimit - 2 : walls.m_LeftLimit + 2, cam.position.x, 2);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void OptionsPauseAndResumeAndGiveUpOrExitOnlyWhenConfirmed()
    {
        StartRun();
        var opt = G._ExitUI.m_OptionUI;
        var bgm = G._BgmMgr.GetComponents<AudioSource>().Where(a => a.isPlaying).ToList();
        Assert.NotEmpty(bgm);
        Play.Do("click ExitButtonUI.OptionFrameOn");
        Assert.True(opt.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.DoesNotContain(bgm, a => a.isPlaying);
        Play.Do("click ExitButtonUI.OptionFrameOff");
        Assert.False(opt.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.All(bgm, a => Assert.True(a.isPlaying));
        // Give up, then No: the run goes on
        Play.Do("click ExitButtonUI.OptionFrameOn", "click OptionUI.GiveUpBtn");
        Assert.True(opt.Obj_ReCheckUI.activeSelf);
        Play.Do("click OptionUI.NoBtn", "click OptionUI.YesBtn");
        Assert.False(opt.Obj_ReCheckUI.activeSelf);
        Assert.False(G._EventMgr.m_GameOver);
        // Give up, closed unanswered; reopened, Exit and Yes: the game saves and quits, the run is not given up
        Play.Do("click OptionUI.GiveUpBtn", "click ExitButtonUI.OptionFrameOff", "click ExitButtonUI.OptionFrameOn", "click OptionUI.GameExitBtn", "click OptionUI.YesBtn", "wait 1");
        Assert.False(G._EventMgr.m_GameOver);
        Assert.True(Application.QuitRequested);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void CheatKeysDoNothingWithoutTheCheatFlagWhichNothingInTheGameSets()
    {
        StartRun();
        var events = G._EventMgr;
        Assert.False(events.m_Cheat);
        int gold = G._GoldUI.m_GoldValue;
        Play.Do("click ExitButtonUI.OptionFrameOn");
        Play.Do("key Keypad1", "key Keypad2", "key Keypad6");
        Assert.Equal(gold, G._GoldUI.m_GoldValue);
        Assert.False(events.m_CheatBox.gameObject.activeSelf);
        Assert.Contains(81, G._CurDeck.List_CorCheck); // the open options' mark (ExitButtonUI.OptionFrameOn), which Keypad6 would clear
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void DayAndNightTurnTheTorchesFogFollowsTheWallsAndPopUpsAlarmsRainAndFogShow()
    {
        StartRun();
        var env = G._EnvMgr;
        var walls = G._WallMgr;
        // torches dim through the day and light up through the night (a day and a night are 60 s each)
        Assert.NotEmpty(env.List_Torch);
        var light = env.List_Torch[0].m_Light[0];
        var seen = new List<float>();
        bool waveAlarm = false;
        for (int i = 0; i < 30; i++) { Wait(2); seen.Add(light.color.a); waveAlarm |= G._AlarmMgr.List_LineAlarm.Any(a => a.m_State == AlarmATT.Wave); }
        int low = seen.IndexOf(seen.Min());
        Assert.InRange(low, 1, seen.Count - 2);
        Assert.True(seen[0] > seen[low] + 0.01f && seen[seen.Count - 1] > seen[low] + 0.01f);
        // meanwhile the wave put its line alarm up
        Assert.True(waveAlarm);
        // the plague event's second choice brings the poison fog, the sandstorm event its storm (events the
        // game raises itself at random; called here through RandEvent's own forced call)
        var fogs = env.m_FogSystem.m_FogControl;
        Assert.DoesNotContain(fogs, f => f.gameObject.activeSelf);
        var choice = Field<RandBtn[]>(G._RandEvent, "m_EventBtn");
        G._RandEvent.EventCall(15);
        WaitUntil(() => G._RandEvent.Obj_Main.activeSelf, 10);
        Assert.Equal(0f, Time.timeScale);
        Play.Do("wait 0.6");
        ClickOn(choice[1], "BtnClick");
        Play.Do("wait 0.5");
        Assert.True(G._RandEvent.m_PlagueCheck);
        Assert.True(fogs[0].gameObject.activeSelf);
        G._RandEvent.EventCall(29);
        WaitUntil(() => G._RandEvent.Obj_Main.activeSelf, 10);
        Play.Do("wait 0.6");
        ClickOn(choice[0], "BtnClick");
        Play.Do("wait 0.5");
        Assert.True(fogs[1].gameObject.activeSelf);
        Assert.True(G._PoolMgr.m_SandStormCheck);
        // tax income pops its gold up over the city hall
        Func<bool> popUp = () => EngineHost.Live<GoldBEffect>().Any(g => g.gameObject.activeInHierarchy && Field<Text>(g, "Txt_GoldValue").text.StartsWith("+"));
        for (int i = 0; i < 80 && !popUp(); i++) Play.Do("wait 0.25");
        Assert.True(popUp());
        // the dark edge sits at the wall limit, and moves out with a new outer wall
        var right = Field<Transform>(Play.One<DarkFowSys>(), "Tf_RightFow");
        Assert.Equal(walls.m_RightLimit, right.position.x, 2);
        float limit = walls.m_RightLimit;
        var wallCard = InHand(18)[0];
        Play.Do("key E", "wait 0.5");
        Drag(wallCard, walls.List_WallReady.First(w => w.transform.position.x > 0).transform.position + Vector3.up * 0.5f);
        Wait(6);
        Assert.True(walls.m_RightLimit > limit);
        Assert.Equal(walls.m_RightLimit, right.position.x, 2);
        // rain (WaveMgr brings it every fifth wave): its loop plays on channel 2, and pausing pauses it
        var rain = G._BgmMgr.GetComponents<AudioSource>()[2];
        Assert.False(Field<GameObject>(env.m_Rain, "Obj_Rain").activeSelf);
        env.RainActive();
        Play.Do("wait 1");
        Assert.True(env.m_Rain.m_RainCheck);
        Assert.True(Field<GameObject>(env.m_Rain, "Obj_Rain").activeSelf);
        Assert.True(rain.isPlaying);
        Play.Do("key BackQuote");
        Assert.False(rain.isPlaying);
        Play.Do("key BackQuote");
        Assert.True(rain.isPlaying);
        Assert.Empty(Play.Errors());
    }

    [Fact]
    public void AGivenUpRunShowsItsScoreSavesItsRecordUnlocksTheGeneralAndGoesBackToTheTitle()
    {
        StartRun(wait: 10);
        string save = Application.persistentDataPath;
        var data = SaveData.Instance.m_SaveData;
        Assert.True(data.Lock_Leader[1]);
        Assert.Empty(data.List_GameRecord);
        // a card added and built first: 4 + 3 points
        var card = InHand(3)[0];
        Drag(card, G._GroundTileMgr.List_RTile[3].m_Tf.position + Vector3.up * 0.5f);
        Play.Do("wait 5");
        Assert.Equal(1, G._EventMgr.m_BuildNum);
        var over = Play.One<GameOverUI>();
        Assert.False(over.gameObject.activeSelf);
        Play.Do("click ExitButtonUI.OptionFrameOn", "click ExitButtonUI.GameOverBtn", "click OptionUI.YesBtn");
        Assert.Equal(GameResult.GiveUp, SaveData.Instance.m_GameResult);
        Assert.True(G._EventMgr.m_GameOver);
        Play.Do("wait 12");
        Assert.True(over.gameObject.activeSelf);
        Assert.Equal("7 Points", Field<Text>(over, "Txt_Points").text);
        Assert.Equal("- Wave " + G._WaveMgr.m_WaveIndex + " -", Field<Text>(over, "Txt_WaveNum").text);
        Assert.Equal(7, over.m_Score);
        Assert.Equal(7, data.Score[(int)SaveData.LeaderIndex]);
        Assert.Equal(0, data.Level_Hero[(int)SaveData.LeaderIndex]);
        // OK: the General and his first cards unlocked, the record saved, the unlocked cards shown
        Play.Do("click GameOverUI.OKBtn", "wait 7");
        Assert.False(data.Lock_Leader[1]);
        Assert.False(data.Lock_LeaderCard[4]);
        Assert.Single(data.List_GameRecord);
        var unlock = Play.One<CardUnlock>();
        Assert.True(unlock.gameObject.activeSelf);
        var shown = Field<Card[]>(unlock, "m_Card").Where(c => c.gameObject.activeSelf).Select(c => c.m_Info.Index);
        Assert.Equal(Enumerable.Range(0, 4).Select(i => Defines.Lock_General[0, i]).Where(i => i != 0), shown); // the level's row, its 0 left out
        Play.Do("click CardUnlock.OK_Btn", "wait 2");
        Assert.Equal("TitleScene", SceneManager.ActiveScene);
        Assert.Empty(Play.Errors());
        // the next start loads the record and the General
        Play.Boot(save);
        Assert.Single(SaveData.Instance.m_SaveData.List_GameRecord);
        Assert.False(SaveData.Instance.m_SaveData.Lock_Leader[1]);
        Assert.Equal(7, SaveData.Instance.m_SaveData.Score[0]);
    }
}
