/*
 * Calls the level editor's LevelModel operations on shipped levels and on hand-built models,
 * checking the block and answer lists directly with no swipes. Shipped resets DataMgr's current
 * level and returns its config, and Cell expects exactly one block per coordinate, so it fails on
 * a missing or doubled cell.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelEditTests : Fresh
{
    static LevelModel Shipped(int level)
    {
        DataMgr.Instance.ReSetCurrentLevel(level);
        return DataMgr.Instance.GetCurrentLevelConfig();
    }

    static BlockModel Cell(LevelModel level, int x, int y) => level.blocks.Single(b => b.x == x && b.y == y);

    [Fact]
    public void ResizingKeepsOnlyTheCellsInsideAndFillsTheNewOnesBlank()
    {
        LevelModel level = Shipped(9);
        // Level 9 cut to 2 by 3 keeps only cells with x < 2 and y < 3 and fills the rest up to 2 *
        // 3 = 6 blocks; a new cell such as (1,2) is Empty.
        level.ChangeSize(2, 3);
        Assert.Equal(6, level.blocks.Count);
        Assert.All(level.blocks, b => Assert.True(b.x < 2 && b.y < 3));
        Assert.Equal((int)BlockType.BlockBlue, Cell(level, 0, 0).type);
        Assert.Equal((int)BlockType.Empty, Cell(level, 1, 2).type);

        // Cleaning drops every blank cell, leaving the one blue block, and opening the editor
        // fills the 6 cells again.
        level.CleanBlankBlock();
        Assert.Single(level.blocks);
        level.ShowLevelEditor();
        Assert.Equal(6, level.blocks.Count);
    }

    [Fact]
    public void ACoinTogglesOnAnEmptyCellOnlyAndAllCoinsSwapTogether()
    {
        LevelModel level = Shipped(2);
        level.AddCoin(1, 0);
        Assert.Equal((int)BlockType.Coin, Cell(level, 1, 0).type);
        // A coin goes only on an empty cell, so the blue block at (0,0) keeps its type.
        level.AddCoin(0, 0);
        Assert.Equal((int)BlockType.BlockBlue, Cell(level, 0, 0).type);
        level.AddCoin(1, 1);
        // SetAllCoin turns both coins, at (1,0) and (1,1), into Empty.
        level.SetAllCoin(BlockType.Coin, BlockType.Empty);
        Assert.Equal(2, level.blocks.Count(b => b.type == (int)BlockType.Empty));
        level.AddCoin(1, 0);
        // A second AddCoin on the same cell takes the coin off again.
        level.AddCoin(1, 0);
        Assert.Equal((int)BlockType.Empty, Cell(level, 1, 0).type);
    }

    [Fact]
    public void AnAnswerIsSetOnEmptyCellsAndColouredCellsAnswerThemselves()
    {
        LevelModel level = new LevelModel(2, 1);
        level.blocks.Add(new BlockModel(0, 0, (int)BlockType.BlockRed));
        level.ShowLevelEditor();
        // A lone coloured cell with its empty neighbour unanswered is not an answer.
        Assert.False(level.HaveAnswer());

        level.SetHintType(1, 0, (int)BlockType.BlockRed);
        // Answering the empty cell adds it to result along with the red cell, which answers
        // itself: 2 entries.
        Assert.Equal(2, level.result.Count);
        Assert.True(level.HaveAnswer());

        level.SetHintType(0, 0, (int)BlockType.BlockGreen);
        // Setting a hint on a coloured cell leaves its answer as its own colour.
        Assert.Equal((int)BlockType.BlockRed, level.result.Single(b => b.x == 0).type);

        level.SetHintType(1, 0, (int)BlockType.Empty);
        // Setting an answer to Empty removes it, and the board is no longer answered.
        Assert.Single(level.result);
        Assert.False(level.HaveAnswer());
    }

    [Fact]
    public void ShowingTheAnswerDropsAnswersOnStonesHolesAndMissingCells()
    {
        LevelModel level = Shipped(10);
        // The answer at (7,7) lies outside the board; after SetAnswer it, and an answer for the
        // block at (0,0), are gone.
        level.result.Add(new BlockModel(7, 7, (int)BlockType.BlockRed));
        level.SetAnswer(true);
        Assert.Equal(5, level.result.Count);
        Assert.DoesNotContain(level.result, b => b.x == 0 && b.y == 0);
        Assert.True(level.HaveAnswer());

        LevelModel holes = Shipped(5);
        holes.SetAnswer(false);
        // In level 5 the cells at x = 1 get no answer, leaving 3.
        Assert.DoesNotContain(holes.result, b => b.x == 1);
        Assert.Equal(3, holes.result.Count);
    }

    [Fact]
    public void FilteringDropsTheBlankCellsOfEveryLevel()
    {
        LevelsModel levels = LevelsModel.Load();
        levels.FilterLevelBlock();
        Assert.All(levels.levels.SelectMany(l => l.blocks), b => Assert.NotEqual(0, b.type));
        // After filtering, no block of any level has type 0, and the first level keeps one block.
        Assert.Single(levels.levels[0].blocks);
    }

    [Fact]
    public void TheEditorHelperRemovesItselfOnlyWithoutABlock()
    {
        GameObject editor = new GameObject("cell");
        LevelEditorHelper helper = editor.AddComponent<LevelEditorHelper>();
        helper.m_blockModel = new BlockModel(0, 0, 0);
        helper.DestroyEditor();
        // Unity's == is used because it treats a destroyed GameObject as null.
        Assert.True(editor != null);

        helper.m_blockModel = null;
        helper.DestroyEditor();
        Assert.True(editor == null);
    }
}
