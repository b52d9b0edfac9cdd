/*
 * Drives GameController through the example's Scene with frames and commands, and reads what it
 * shows: the tiles' sprite names, the score and best texts, and whether Game Over is enabled. Each
 * test runs in a fresh temporary working folder, so the PlayerPrefs file the stub writes there
 * starts empty and is deleted afterwards. Helpers reach the controller's private GameCore by
 * reflection to set a board before a move.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ConsoleApplication1;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The jobs, through GameController as the example's scene joins it; PlayerPrefs in a folder of their own.
public class JobTests : IDisposable
{
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;
    private readonly string before = Environment.CurrentDirectory;

    public JobTests()
    {
        Environment.CurrentDirectory = folder;
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = before;
        Directory.Delete(folder, true);
    }

    private static GameCore Core(Scene scene)
    {
        return (GameCore)typeof(GameController).GetField("game", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scene.game);
    }

    // Sets the board the controller holds, row 0 first.
    private static void Set(Scene scene, params int[] cells)
    {
        for (var k = 0; k < 16; k++)
            Core(scene).getBoard()[k / 4, k % 4] = k < cells.Length ? cells[k] : 0;
    }

    private static string[] Tiles(Scene scene)
    {
        return Enumerable.Range(0, 16).Select(k => scene.Tile(k / 4, k % 4)).ToArray();
    }

    private static readonly int[] full = Enumerable.Range(1, 16).Select(k => 1 << k).ToArray();

    [Fact]
    public void StartShowsOneTileScoreZeroAndTheSavedBest()
    {
        // The best is saved before the scene is built, since the scene is expected to show it from
        // the start.
        PlayerPrefs.SetInt("intKey", 7);
        var scene = new Scene();
        Assert.Equal("0", scene.score.text);
        Assert.Equal("7", scene.best.text);
        Assert.Equal(15, Tiles(scene).Count(t => t == "0"));
        Assert.Contains(Tiles(scene).Single(t => t != "0"), new[] { "2", "4" });
        Assert.False(scene.over.enabled);
    }

    [Fact]
    public void ArrowKeySlidesMergesScoresAndPopsOneNewTile()
    {
        var scene = new Scene();
        Set(scene, 2, 2, 4, 0);
        // Up changes nothing on this board, so only the three set tiles show and no new one comes.
        MonoBehaviour.Frame(scene.root, 0.3f, KeyCode.UpArrow);
        Assert.Equal(new[] { "2", "2", "4" }, Tiles(scene).Where(t => t != "0"));

        // Right turns row 0, 2 2 4 0, into 0 0 4 4; every other cell was empty, so any other tile
        // is the new one.
        MonoBehaviour.Frame(scene.root, 0.3f, KeyCode.RightArrow);
        var tiles = Tiles(scene);
        Assert.Equal(new[] { "4", "4" }, tiles.Skip(2).Take(2));
        Assert.Equal("2", scene.score.text);
        var added = Enumerable.Range(0, 16).Where(k => k != 2 && k != 3 && tiles[k] != "0").ToArray();
        Assert.Single(added);
        Assert.Contains(tiles[added[0]], new[] { "2", "4" });
        // Frame collects its behaviours before any Update, so the iTween added in this frame first
        // runs in the next one; until then the new tile keeps scale 0.
        Assert.Equal(0, scene.board.transform.GetChild(added[0]).localScale.x);
        MonoBehaviour.Frame(scene.root, 0.3f);
        Assert.Equal(1, scene.board.transform.GetChild(added[0]).localScale.x);
    }

    [Fact]
    public void LongDragMovesOnceAPressShortDragNever()
    {
        var scene = new Scene();
        Set(scene, 2);
        var board = Core(scene).getBoard();
        // A drag of length 7 from the press moves nothing and adds no tile.
        Assert.True(scene.Run("drag 0 -7"));
        Assert.Equal(2, board[0, 0]);
        Assert.Equal(15, board.Cast<int>().Count(n => n == 0));

        // (3, -8) has a length of about 8.5 and moves the tile down to row 3, plus one new tile.
        scene.Run("drag 3 -8");
        Assert.Equal("2", scene.Tile(3, 0));
        Assert.Equal(14, Tiles(scene).Count(t => t == "0"));

        Set(scene, 2);
        // These are called directly, without Run, so no frame follows; a drag of length exactly 8
        // already moves.
        scene.game.OnPointerDown(new PointerEventData { position = new Vector2(0, 0) });
        scene.game.OnDrag(new PointerEventData { position = new Vector2(0, -8) });
        Assert.Equal(2, board[3, 0]);
        Set(scene, 2);
        // Without a new press, a second drag moves nothing.
        scene.game.OnDrag(new PointerEventData { position = new Vector2(8, 0) });
        Assert.Equal(2, board[0, 0]);
    }

    [Fact]
    public void BestRisesWithTheScore()
    {
        PlayerPrefs.SetInt("intKey", 3);
        var scene = new Scene();
        // 4 4 merges into 8; the expected score of 4 passes the saved best of 3, so best shows 4
        // as well.
        Set(scene, 4, 4);
        scene.Run("left");
        Assert.Equal("4", scene.score.text);
        Assert.Equal("4", scene.best.text);
    }

    // A game with score 40 ended by a move on a full board with no merge.
    private static Scene Ended()
    {
        var scene = new Scene();
        Set(scene, full);
        Core(scene).score = 40;
        // Sixteen different numbers with no gap: left changes nothing, and the game ends.
        scene.Run("left");
        return scene;
    }

    [Fact]
    public void FullBoardWithNoMergeEndsTheGameAndSavesTheBest()
    {
        var scene = Ended();
        Assert.True(scene.over.enabled);
        Assert.EndsWith("Game Over\n", scene.Screen());
        Assert.Equal(40, PlayerPrefs.GetInt("intKey"));
        // The file in the test folder carries the best across scenes.
        Assert.Equal("40", new Scene().best.text);
    }

    [Fact]
    public void NewGameResetsScoreAndBoardAndKeepsTheBest()
    {
        var scene = Ended();
        scene.Run("new");
        Assert.Equal("0", scene.score.text);
        Assert.Equal("40", scene.best.text);
        Assert.False(scene.over.enabled);
        Assert.Equal(15, Tiles(scene).Count(t => t == "0"));
    }

    [Fact]
    public void EachTileShowsTheSpriteNamedAfterItsNumber()
    {
        var scene = new Scene();
        // 8 up to 65536, then 131072 and an empty cell. Row 3 reads 32768, 65536, 131072, 0, so
        // left is a no-op, and each shown sprite name must be the number, 0 for empty.
        var numbers = full.Skip(2).Concat(new[] { 131072, 0 }).ToArray();
        Set(scene, numbers);
        scene.Run("left");
        Assert.Equal(numbers.Select(n => n.ToString()), Tiles(scene));
    }
}
