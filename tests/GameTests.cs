/*
 * Plays shipped levels by swiping on the board and pressing UI handlers, then checks the cells,
 * saved progress, coins and props. Each test opens a level with PlayLevel, swipes with Fold and
 * reads the board back with Cells, whose sorted "x,y:type" text does not depend on scene order.
 * Hud and Hints read through the running game, so they only work while a level is loaded. A second
 * PlayLevel in one test launches again with the same data folder, so progress, coins and props
 * saved by the first run carry over.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : Fresh
{
    static int Blue => (int)BlockType.BlockBlue;
    static LyGame Hud => Game.Instance.GameUI;
    static int Hints => GameObject.FindGameObjectsWithTag("hint").Length;

    [Fact]
    public void TheSelectedColourFoldsInEveryAreaAtOnceAndAFullBoardWins()
    {
        // PlayLevel writes 3 to the "levels" config; the unlock index read below is 4 only once
        // this single swipe has won level 4.
        PlayLevel(4);
        Fold(0, 0, "right");
        // Type 5 in all four cells after one swipe right from (0,0) is the full board that wins.
        Assert.Equal("0,0:5 1,0:5 2,0:5 3,0:5", Cells());
        Assert.Equal(4, DataMgr.Instance.GetUnLockLevelsIndex());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void AFoldOntoABlockFailsAndReopensInputAndAStuckBoardLoses()
    {
        PlayLevel(10);
        Fold(1, 0, "left");
        // A fold onto a block leaves three cells, opens touch input again and shows no fail
        // screen, so a failed fold alone does not lose.
        Assert.Equal("0,0:1 0,1:5 1,0:4", Cells());
        Assert.True(Game.Instance.IsOpenTouch);
        Assert.Null(Active<LyFailed>());

        // Launch inside PlayLevel clears the static singletons first, so Game.Instance below
        // refers to level 11's game.
        PlayLevel(11);
        Fold(0, 0, "up");
        Fold(0, 0, "right");
        // After these two swipes no move is left: LyFailed is active and GAME_PLAYING is false.
        Assert.NotNull(Active<LyFailed>());
        Assert.False(Game.Instance.GAME_PLAYING);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void AFoldThatNeitherWinsNorLosesShowsTheLevelGuide()
    {
        PlayLevel(2);
        Player.Wait(1);
        Fold(0, 1, "right");
        Player.Wait(1);
        // The guide is looked up by its clone name among the HUD's animators, so it has to be
        // instantiated under the HUD.
        Assert.Contains(Hud.GetComponentsInChildren<Animator>(), a => a.name == "HowToPlay(Clone)");
        Assert.True(Game.Instance.IsOpenTouch);
    }

    [Fact]
    public void AColourChangerTakesTheColourFoldedBesideIt()
    {
        PlayLevel(3);
        // Level 3 shows the LySpin layer, which is closed with its back button before the swipe.
        Player.Press("LySpin.OnClickBack");
        Player.Wait(1);
        Fold(0, 0, "right");
        // All three cells end as type 2: the changer takes the colour folded beside it.
        Assert.Equal("0,0:2 1,0:2 2,0:2", Cells());
    }

    [Fact]
    public void AHoleSwallowsTheBlockFoldedOntoItAndLeavesTheCellEmpty()
    {
        PlayLevel(5);
        Fold(0, 0, "right");
        // Only (0,0) remains: the folded block went into the hole and the hole cell is gone as
        // well.
        Assert.Equal("0,0:2", Cells());
        Fold(0, 0, "right");
        // The second swipe places a block at (1,0), so the cell the hole left takes a fold like
        // any empty cell.
        Assert.Equal("0,0:2 1,0:2", Cells());

        // a hole put back in the pool before its entry delay ends neither spins nor gets an effect
        BlockBufferPool pool = Game.Instance._blocksPool;
        Block hole = pool.PopBlockInGame(new BlockModel(0, 0, (int)MUBlockType.Hole, 0), Vector2.one);
        pool.Recycle(hole);
        Player.Wait(1);
        // Unity's == is used because it also reports a destroyed effect as null, which Assert.Null
        // would not.
        Assert.True(hole._holeEffect == null);
        // The model still has its 180-degree z angle, so no spin ran on it.
        Assert.Equal(new Vector3(0, 0, 180), hole._model.transform.localEulerAngles);
    }

    [Fact]
    public void IceLosesALevelPerFoldBesideItAndTheLastLevelClearsTheCell()
    {
        PlayLevel(7);
        Fold(0, 0, "right");
        // The ice at (1,1) is type 12 before any fold (see the undo test), 11 after the first fold
        // beside it, and gone from the board after the second.
        Assert.Contains("1,1:11", Cells());
        Fold(2, 0, "up");
        Assert.Equal("0,0:5 1,0:5 2,0:2 2,1:2", Cells());
    }

    [Fact]
    public void AGoldCoinIsPaidOnceWhenABlockLandsOnIt()
    {
        PlayLevel(8);
        // The count is read before the swipe so the ten coins can be checked as a difference.
        int coins = DataMgr.Instance.CoinCount;
        Fold(0, 0, "right");
        Player.Wait(2);
        // ten coins fly to the counter, each adding one
        Assert.Equal(coins + 10, DataMgr.Instance.CoinCount);
        Assert.Equal(1, DataMgr.Instance.GetLevelMapGold("8_1_0"));

        PlayLevel(8);
        // On replay the coin cell is no longer on the board, and the same swipe leaves the count
        // at coins + 10.
        Assert.Equal("0,0:3", Cells());
        Fold(0, 0, "right");
        Player.Wait(2);
        Assert.Equal(coins + 10, DataMgr.Instance.CoinCount);
    }

    [Fact]
    public void UndoTakesBackTheLastMoveWithItsSpecialBlocksAndSpendsAFreeUndoThenCoins()
    {
        PlayLevel(7);
        Fold(0, 0, "right");
        Assert.Equal("0,0:5 1,0:5 1,1:11 2,0:2", Cells());
        int coins = DataMgr.Instance.CoinCount;
        // The first undo uses the free Prop_Backward use: the glitch effect is on the main camera
        // right after the press, the free count drops to 0 and no coins are taken.
        Player.Press("LyGame.OnClickBackward");
        Assert.NotNull(Camera.main.GetComponent<CameraPlay_Glitch>());
        Player.Wait(1.5f);
        // The undo removes (1,0) and puts the ice back at level 12.
        Assert.Equal("0,0:5 1,1:12 2,0:2", Cells());
        Assert.Equal(0, DataMgr.Instance.GetPropsTimes("Prop_Backward"));
        Assert.Equal(coins, DataMgr.Instance.CoinCount);

        Fold(0, 0, "right");
        Player.Press("LyGame.OnClickBackward");
        Player.Wait(1.5f);
        Assert.Equal("0,0:5 1,1:12 2,0:2", Cells());
        // With no free undo left, the same undo costs UseCoin_p_backward coins, and the HUD coin
        // text shows the new count.
        Assert.Equal(coins - DataMgr.Instance.UseCoin_p_backward, DataMgr.Instance.CoinCount);
        Assert.Equal(DataMgr.Instance.CoinCount.ToString(), Hud.tx_coinCount.text);

        Fold(0, 0, "right");
        // With zero coins the undo is not carried out: the fold stays on the board, with the ice
        // at 11, and nothing is logged as an error.
        DataMgr.Instance.CoinCount = 0;
        Player.Press("LyGame.OnClickBackward");
        Player.Wait(1.5f);
        Assert.Equal("0,0:5 1,0:5 1,1:11 2,0:2", Cells());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void ReverseTakesBackEveryMoveForFree()
    {
        PlayLevel(9);
        Fold(0, 0, "right");
        Fold(2, 0, "up");
        int coins = DataMgr.Instance.CoinCount;
        // Two swipes are taken back by one press: the board returns to its launch state with coins
        // and the free undo count unchanged.
        Player.Press("LyGame.OnClickReverse");
        Player.Wait(2);
        Assert.Equal("0,0:2 2,0:3", Cells());
        Assert.Equal(coins, DataMgr.Instance.CoinCount);
        Assert.Equal(1, DataMgr.Instance.GetPropsTimes("Prop_Backward"));
        Assert.True(Game.Instance.IsOpenTouch);
    }

    [Fact]
    public void AHintTakesOffAWrongPlacementThenShowsOneMissingColourAndIsPaidByPropThenCoins()
    {
        PlayLevel(9);
        // The red point is shown while a free hint is left.
        Assert.True(Hud.HintTimesRedPoint.activeSelf);
        // Swiping left from (2,0) puts a type 3 block at (1,0), a placement the hint treats as
        // wrong.
        Fold(2, 0, "left");
        Assert.Equal("0,0:2 1,0:3 2,0:3", Cells());
        Player.Press("LyGame.OnClickHint");
        Player.Wait(2);
        // The first hint takes that block off and shows four hint objects; its price text then
        // reads 20.
        Assert.Equal("0,0:2 2,0:3", Cells());
        Assert.Equal(4, Hints);
        Assert.False(Hud.HintTimesRedPoint.activeSelf);
        Assert.Equal("20", Hud.tx_pHint.text);

        int coins = DataMgr.Instance.CoinCount;
        Player.Press("LyGame.OnClickHint");
        Assert.Equal(6, Hints);
        // The second hint has no free use left and costs 20 coins, raising the hint objects from 4
        // to 6.
        Assert.Equal(coins - 20, DataMgr.Instance.CoinCount);
        // With every missing colour shown, the hint button gets the grey material.
        Assert.Same(Hud._gray, Hud.im_hint.material);
    }

    [Fact]
    public void SolveShowsEveryMissingColourThenBothButtonsGreyOut()
    {
        PlayLevel(9);
        // A null material means the solve button is not greyed at the start.
        Assert.Null(Hud.im_solve.material);
        Player.Press("LyGame.OnClickSolve");
        Player.Wait(1.5f);
        // Solve shows all six hint objects at once, the same total two hints reached, using the
        // one free solve.
        Assert.Equal(6, Hints);
        Assert.Equal(0, DataMgr.Instance.GetPropsTimes("Prop_Solve"));
        Assert.Same(Hud._gray, Hud.im_solve.material);
        Assert.Same(Hud._gray, Hud.im_hint.material);

        int coins = DataMgr.Instance.CoinCount;
        Player.Press("LyGame.OnClickSolve");
        // Pressing the greyed solve again costs nothing and adds no hint objects.
        Assert.Equal(coins, DataMgr.Instance.CoinCount);
        Assert.Equal(6, Hints);
    }

    [Fact]
    public void TheFailScreenUndoesReversesSharesAndShowsTheHintHandOnlyOnce()
    {
        PlayLevel(11);
        Fold(0, 0, "up");
        Fold(0, 0, "right");
        LyFailed failed = Active<LyFailed>();
        // The first fail screen carries the HowToPlay clone under TipParent; the second fail in
        // this run does not.
        Assert.NotNull(failed.TipParent.Find("HowToPlay(Clone)"));
        Player.Press("LyFailed.OnClickShare");
        Assert.Contains(NativeHost.Calls, c => c.StartsWith("516 "));
        // The fail screen's undo closes it and takes back only the last swipe, leaving the board
        // shown below.
        Player.Press("LyFailed.OnClickBackward");
        Player.Wait(2);
        Assert.Null(Active<LyFailed>());
        Assert.Equal("0,0:5 0,1:5 2,0:9", Cells());

        Fold(0, 0, "right");
        Assert.Null(Active<LyFailed>().TipParent.Find("HowToPlay(Clone)"));
        Player.Press("LyFailed.OnClickReverse");
        Player.Wait(2);
        // Its reverse goes back to the launch board with the game playing again.
        Assert.Equal("0,0:5 2,0:9", Cells());
        Assert.True(Game.Instance.GAME_PLAYING);
    }

    [Fact]
    public void SkippingByVideoFillsTheBoardAndCountsAsAWin()
    {
        PlayLevel(11);
        Fold(0, 0, "up");
        Fold(0, 0, "right");
        Player.Press("LyFailed.OnClickSkipAndShowVideo");
        Player.Wait(3);
        // Skipping from the fail screen counts level 11 as won and fills the board, including
        // (2,1) with type 1.
        Assert.Equal(11, DataMgr.Instance.GetUnLockLevelsIndex());
        Assert.Contains("2,1:1", Cells());
    }

    [Fact]
    public void TheTestSkipButtonShowsOnlyInTestModeAndWinsTheLevel()
    {
        PlayLevel(6);
        Assert.False(Hud.TestSkipBtn.activeSelf);
        // PlayLevel(1) only launches; the progress is then written and start is pressed by hand so
        // IsOpenTestSkip can be set after Launch and before the level opens.
        PlayLevel(1);
        DataBase.WriteIntConfig("levels", 5);
        Launch();
        UIManager.Instance.IsOpenTestSkip = true;
        Player.Press("LyMain.OnClickStart");
        Player.Wait(2.5f);
        Assert.True(Hud.TestSkipBtn.activeSelf);
        Player.Press("LyGame.OnClickSkip");
        Player.Wait(1);
        // The skip button wins level 6, moving the unlock index from 5 to 6.
        Assert.Equal(6, DataMgr.Instance.GetUnLockLevelsIndex());
    }
}
