// The start: from the player's title to a running battle, as the README's first run types it.
using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void TitleToBattleDealsTheHandAndTheFirstWaveFightsWithoutAnException()
    {
        Play.StartRun(wait: 90); // the same waves every time (the first one walks up to the walls)
        Assert.Equal("GameScene", SceneManager.ActiveScene);
        var g = GameMgr.Instance;
        Assert.Equal(5, g._CurDeck.ShowCardList.Count);
        Assert.True(g._WaveMgr.m_WaveIndex >= 1); // the first wave came
        Assert.Contains(g._BuildingMgr.List_Wall, w => w.m_WallUI.m_HP < w.m_WallUI.m_MaxHP); // and hit a wall
        Assert.Empty(Play.Errors());
    }
}
