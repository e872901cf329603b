// Test helper: a fresh player (engine, statics, save folder) started at the title, and typed commands.
using System;
using System.Collections.Generic;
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
        if (!hooked) { hooked = true; Application.logMessageReceived += (m, s, type) => { lock (Log) Log.Add(type + ": " + m); }; }
        lock (Log) Log.Clear();
        Host.Start(save ?? Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N")));
    }

    public static void Do(params string[] lines)
    {
        foreach (var l in lines) Host.Command(l);
    }

    public static T One<T>() where T : Component => (T)Host.Find(typeof(T).Name);

    // The exceptions the game logged since Boot.
    public static string[] Errors()
    {
        lock (Log) return Log.Where(l => l.StartsWith("Exception")).ToArray();
    }
}
