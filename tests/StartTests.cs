// The start: from the player's title to a running battle, as the README's first run types it.
using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void TitleToBattleDealsTheHandAndTheFirstWaveFightsWithoutAnException()
    {
        Play.Boot();
        UnityEngine.Random.InitState(7); // the same waves every time (the first one walks up to the walls)
        Play.Do("key Escape", "wait 1", "set MakeIdBox.m_InputField Tester", "click MakeIdBox.OK_Btn",
                "click TitleMgr.GameStartBtn", "click TitleMgr.StartBtn", "click TutorialBox.NoBtn", "wait 90");
        Assert.Equal("GameScene", SceneManager.ActiveScene);
        var g = GameMgr.Instance;
        Assert.Equal(5, g._CurDeck.ShowCardList.Count);
        Assert.True(g._WaveMgr.m_WaveIndex >= 1); // the first wave came
        Assert.Contains(g._BuildingMgr.List_Wall, w => w.m_WallUI.m_HP < w.m_WallUI.m_MaxHP); // and hit a wall
        Assert.Empty(Play.Errors());
    }
}
