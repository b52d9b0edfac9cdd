/*
 * Checks GameCore alone, with no scene. Each test fills the 4x4 array that getBoard returns, makes
 * one Move, and reads the cells back in row order, along with score, the number GenerateNewNum
 * reports and gameOver.
 */
using System.Linq;
using ConsoleApplication1;
using Xunit;

// The rules the jobs rest on.
public class GameCoreTests
{
    // A board from its cells, row 0 first.
    private static GameCore Core(params int[] cells)
    {
        var core = new GameCore();
        for (var k = 0; k < cells.Length; k++)
            core.getBoard()[k / 4, k % 4] = cells[k];
        return core;
    }

    private static int[] Cells(GameCore core)
    {
        // Cast on a two-dimensional array yields the cells row by row, so position k is [k / 4, k
        // % 4], the same order Core fills.
        return core.getBoard().Cast<int>().ToArray();
    }

    /// <summary>
    /// Row 0 and column 0 both read 2, 2, 2, 4, so left gives 4, 2, 4, 0 and up gives the same down
    /// the column: the first two 2s merge and the third only slides.
    /// </summary>
    private static readonly int[] board = { 2, 2, 2, 4, 2, 0, 0, 0, 2, 0, 0, 0, 4, 0, 0, 0 };

    [Theory]
    [InlineData(Direction.left, new[] { 4, 2, 4, 0, 2, 0, 0, 0, 2, 0, 0, 0, 4, 0, 0, 0 })]
    [InlineData(Direction.right, new[] { 0, 2, 4, 4, 0, 0, 0, 2, 0, 0, 0, 2, 0, 0, 0, 4 })]
    [InlineData(Direction.up, new[] { 4, 2, 2, 4, 2, 0, 0, 0, 4, 0, 0, 0, 0, 0, 0, 0 })]
    [InlineData(Direction.down, new[] { 0, 0, 0, 0, 2, 0, 0, 0, 4, 0, 0, 0, 4, 2, 2, 4 })]
    internal void EachDirectionSlidesAndMergesThatWay(Direction direction, int[] expected)
    {
        var core = Core(board);
        core.Move(direction);
        Assert.Equal(expected, Cells(core));
    }

    [Fact]
    public void ATileMergesOnceAMoveAndMergeAddsToTheScore()
    {
        // Row 0, 2 2 2 2, must become 4 4 and not 8; row 1, 4 4 8 0, must become 8 8 and not 16.
        var core = Core(2, 2, 2, 2, 4, 4, 8, 0);
        core.Move(Direction.left);
        Assert.Equal(new[] { 4, 4, 0, 0, 8, 8, 0, 0 }, Cells(core).Take(8));
        Assert.Equal(2 + 2 + 4, core.score);
    }

    [Fact]
    public void ANewNumberComesOnlyWhenTheMoveChangedTheBoard()
    {
        var core = Core(2, 4);
        core.Move(Direction.left);
        core.GenerateNewNum(out var loc, out var num);
        Assert.Equal(-1, num);
        Assert.Equal(new[] { 2, 4 }, Cells(core).Where(n => n != 0));

        core.Move(Direction.down);
        core.GenerateNewNum(out loc, out num);
        Assert.Contains(num, new[] { 2, 4 });
        Assert.Equal(num, core.getBoard()[loc.CIndex, loc.RIndex]);
        Assert.Equal(3, Cells(core).Count(n => n != 0));
        Assert.False(core.gameOver);
    }

    // A full board of distinct numbers; a pair across in the last row, or down in the last column, or one empty cell.
    [Theory]
    [InlineData(-1, -1, Direction.left, true)]
    [InlineData(14, 15, Direction.up, false)]
    [InlineData(11, 15, Direction.left, false)]
    [InlineData(15, -1, Direction.left, false)]
    internal void GameOverOnlyWhenFullWithNoEqualNeighbour(int cell, int same, Direction direction, bool over)
    {
        // 1 << k for k from 1 to 16 gives 2 up to 65536, all different. In each case the move
        // changes nothing, so no number comes, and only the board with no equal pair and no gap is
        // over.
        var cells = Enumerable.Range(1, 16).Select(k => 1 << k).ToArray();
        if (cell >= 0)
            cells[cell] = same >= 0 ? cells[same] : 0;
        var core = Core(cells);
        core.Move(direction);
        core.GenerateNewNum(out var loc, out var num);
        Assert.Equal(-1, num);
        Assert.Equal(over, core.gameOver);
    }
}
