// Test helper: a fresh player (engine, statics, save folder) started at the title, typed commands, and the few steps
// every battle test takes: a run started, wanted cards dealt, a card dragged.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using MEC;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static readonly List<string> Log = new List<string>();
    static bool hooked;

    // Starts the player on a new save folder, as a first start would.
    public static void Boot(string save = null)
    {
        EngineHost.Reset();
        Timing.KillCoroutines();
        foreach (var t in new[] { typeof(Mgr), typeof(SaveData), typeof(GameMgr), typeof(Func) })
            t.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        SaveData.m_LoadData = new RatData();
        // a new process also starts with Func's static sprite caches empty
        foreach (var f in new[] { "Dic_Resource", "Dic_Texture" })
            ((System.Collections.IDictionary)typeof(Func).GetField(f, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        // ... and with the Steam stand-in's stats, boards and callbacks empty, the engine's screen and VSync defaults
        foreach (var t in new[] { typeof(Steamworks.SteamUserStats), typeof(LapinerTools.Steam.UI.SteamLeaderboardsUI), typeof(Steamworks.Callback<Steamworks.UserStatsReceived_t>) })
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => f.FieldType != t))
                if (f.FieldType == typeof(bool)) f.SetValue(null, false); else f.FieldType.GetMethod("Clear").Invoke(f.GetValue(null), null);
        Screen.SetResolution(1920, 1080, true);
        QualitySettings.vSyncCount = 1;
        if (!hooked) { hooked = true; Application.logMessageReceived += (m, s, type) => { lock (Log) Log.Add(type + ": " + m); }; }
        lock (Log) Log.Clear();
        Host.Start(save ?? Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N")));
    }

    // A new run, as the README's first run types it: the opening skipped, a player ID, Start with the first leader, the
    // tutorial declined (or taken); left `wait` seconds, by when the first hand is dealt and the keys answer.
    public static void StartRun(bool tutorial = false, float wait = 9)
    {
        Boot();
        UnityEngine.Random.InitState(7); // theme, waves and jitter repeat; the deck shuffles use System.Random
        Do("key Escape", "wait 1", "set MakeIdBox.m_InputField Tester", "click MakeIdBox.OK_Btn", "click TitleMgr.GameStartBtn",
           "click TitleMgr.StartBtn", tutorial ? "click TutorialBox.YesBtn" : "click TutorialBox.NoBtn", "wait " + N(wait));
    }

    public static void Do(params string[] lines)
    {
        foreach (var l in lines) Host.Command(l);
    }

    public static T One<T>() where T : Component => (T)Host.Find(typeof(T).Name);

    public static T Field<T>(object o, string name) => (T)SceneKit.Get(o, name);

    public static string N(float v) => v.ToString("0.###", CultureInfo.InvariantCulture);

    // The screen point of a world position, as typed after `mouse`.
    public static string At(Vector3 world)
    {
        var p = Camera.main.WorldToScreenPoint(world);
        return N(p.x) + " " + N(p.y);
    }

    // These cards in the hand whatever the shuffle, once the first hand is dealt: Space deals the five it left in the draw
    // pile, the cards join the emptied pile the game's own way (CurDeck.AddCard), and the next Space deals them all.
    public static Card[] InHand(params int[] index)
    {
        Do("key Space", "wait 4");
        foreach (int i in index) Do("click CurDeck.AddCard " + i);
        var cards = GameMgr.Instance._CurDeck.CurCardList.ToArray();
        Do("key Space", "wait 5");
        Assert.All(cards, c => Assert.Contains(c, GameMgr.Instance._CurDeck.ShowCardList));
        return cards;
    }

    // `click Type#i.Method` on this very component.
    public static void ClickOn(Component c, string method)
    {
        var same = EngineHost.Live<Component>().Where(x => x != null && x.GetType() == c.GetType()).ToList();
        Do("click " + c.GetType().Name + "#" + same.IndexOf(c) + "." + method);
    }

    // A click (press and release) at a world point's screen point.
    public static void Click(Vector3 world) => Do("mouse " + At(world) + " move", "mouse " + At(world) + " down", "mouse " + At(world) + " up");

    // Drags a hand card from its centre onto a world point and lets go.
    public static void Drag(Card card, Vector3 world)
    {
        Do("mouse " + At(card.transform.position) + " down", "mouse " + At(world) + " move", "wait 0.1", "mouse " + At(world) + " up", "wait 1");
    }

    // The exceptions the game logged since Boot.
    public static string[] Errors()
    {
        lock (Log) return Log.Where(l => l.StartsWith("Exception")).ToArray();
    }
}
