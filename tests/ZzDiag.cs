using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ZzDiag
{
    readonly ITestOutputHelper o;
    public ZzDiag(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Diag()
    {
        Play.Boot();
        Play.Do("key Escape", "wait 1", "set MakeIdBox.m_InputField Tester", "click MakeIdBox.OK_Btn",
                "click TitleMgr.GameStartBtn", "click TitleMgr.StartBtn", "click TutorialBox.NoBtn");
        for (int i = 0; i < 40 && UnityEngine.SceneManagement.SceneManager.ActiveScene != "GameScene"; i++) Play.Do("wait 0.25");
        Play.Do("wait 5.5");
        Play.Do("wait 30");
        var wm = Play.One<WaveMgr>();
        var wave = wm.List_ReadyEnemy.ToList();
        o.WriteLine("sheet " + wm.m_SheetNum + " types " + string.Join(",", wave.Select(e => e.GetType().Name)));
        for (int k = 0; k < 60; k++)
        {
            Play.Do("wait 0.5");
            o.WriteLine(Time.time.ToString("F2") + " ts=" + Time.timeScale + " " + string.Join(" | ", wave.Select(e => e.transform.position.x.ToString("F2") + ":" + e.m_State + ":" + e.gameObject.activeSelf + " mv=" + e._corMove.IsRunning + " stun=" + e.StunCheck + " spd=" + e.m_MoveSpeed + "*" + e.m_Buff.GetSpdValue() + " wall=" + (e.m_Wall != null) + " en=" + (e.m_Enemy != null) + " b=" + (e.m_Building != null))));
        }
    }
}
