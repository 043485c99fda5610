/*
 * Checks start-up and the first level through the simulated player. The first launch opens LyGame
 * on level one, a swipe that hits no colour or misses the board changes nothing, and winning a
 * level makes the next launch open LyMain. The last test checks that a layer switch waits for the
 * closing layer's out clip.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : Fresh
{
    /// <summary>
    /// Returns an empty string when no line starts with "board:", so a missing board fails the
    /// equality check instead of throwing.
    /// </summary>
    static string Board => Player.Print().Split('\n').FirstOrDefault(l => l.StartsWith("board:")) ?? "";

    [Fact]
    public void AFirstLaunchReachesAPlayableLevelOne()
    {
        Launch();
        Assert.Null(Active<LyMain>());
        Assert.NotNull(Active<LyGame>());
        Assert.Equal(1, DataMgr.Instance.GetCurrentLevelIndex());
        Assert.True(Game.Instance.GAME_PLAYING && Game.Instance.IsOpenTouch);
        string[] screen = Player.Print().Split('\n');
        Assert.Contains("board: block_blue@220,640", screen);
        // section 1 shows no prop buttons
        Assert.Contains("LyGame: 关卡 1 | 100", screen);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void ASwipeWithNoColourOrOffTheBoardChangesNothingAndReopensInput()
    {
        Launch();
        // Neither swipe may move the block, open a failure layer or unlock a level, and touch must
        // be open again afterwards.
        Player.Swipe(500, 640, "right");
        Player.Wait(1);
        Player.Swipe(220, 640, "left");
        Player.Wait(2);
        Assert.Equal("board: block_blue@220,640", Board.Trim());
        Assert.True(Game.Instance.IsOpenTouch);
        Assert.Equal(0, DataMgr.Instance.GetUnLockLevelsIndex());
        Assert.Null(Active<LyFailed>());
    }

    [Fact]
    public void ARelaunchAfterALevelIsWonOpensTheMainMenu()
    {
        Launch();
        // Swiping the only block right wins level one, so after the three-second wait the relaunch
        // opens the main menu and not the game.
        Player.Swipe(220, 640, "right");
        Player.Wait(3);
        Launch();
        Assert.NotNull(Active<LyMain>());
        Assert.Null(Active<LyGame>());
    }

    [Fact]
    public void AClosedLayerOpensTheNextOnlyWhenItsOutClipEnds()
    {
        Launch();
        LyGame game = Active<LyGame>();
        LySetting setting = Object.FindObjectsOfType<UIManager>()[0].GetComponentsInChildren<LySetting>(true)[0];
        // Closing LyGame in favour of LySetting leaves the game up and the setting hidden on the
        // next step; only 1.5 seconds later is the setting shown and the game hidden.
        game.EventCloseLayer(setting);
        Player.Step();
        Assert.False(setting.gameObject.activeSelf);
        Assert.True(game.gameObject.activeSelf);
        Player.Wait(1.5f);
        Assert.True(setting.gameObject.activeSelf);
        Assert.False(game.gameObject.activeSelf);
    }
}
