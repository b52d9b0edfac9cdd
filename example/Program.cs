// Does the engine's part: builds what the scene holds, runs frames from typed commands, prints the screen as text.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The constructor already runs one frame, so the first Screen shows a started game.
var scene = new Scene();
Console.Write(scene.Screen());
string line;
// Ends on end of input as well as on quit, so piped commands finish without one.
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
    Console.Write(scene.Run(line) ? scene.Screen() : "commands: up, down, left, right, drag DX DY, new, quit\n");

// The scene: a board with GameController, the Game Over, score and best texts wired to it.
public class Scene
{
    private static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>
    {
        ["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow, ["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow
    };

    public readonly GameObject root = new GameObject("Canvas");
    public readonly GameObject board;
    public readonly GameController game;
    public readonly Text over, score, best;

    public Scene()
    {
        board = Add("Board");
        game = board.AddComponent<GameController>();
        game.over = Add("Over");
        game.currentScore = Add("Score");
        game.highScore = Add("Best");
        over = game.over.AddComponent<Text>();
        over.text = "Game Over";
        // Hidden until the game ends; Screen adds the line only while it shows.
        over.enabled = false;
        score = game.currentScore.AddComponent<Text>();
        best = game.highScore.AddComponent<Text>();
        // This first frame runs every Start, so the first tile and the texts are in place before
        // anything reads them.
        MonoBehaviour.Frame(root, 0.3f);
    }

    private GameObject Add(string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(root.transform, false);
        return child;
    }

    // One command, then a frame for the new tile's effect to finish. False when it is none.
    public bool Run(string command)
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 1 && keys.TryGetValue(words[0], out var key))
            MonoBehaviour.Frame(root, 0.3f, key);
        else if (words.Length == 1 && words[0] == "new")
            game.NewGame(); // the New Game button's click
        else if (words.Length == 3 && words[0] == "drag" && int.TryParse(words[1], out var dx) && int.TryParse(words[2], out var dy))
        {
            // The press is always at the origin, so DX DY is the drag's whole offset, and each
            // command is a fresh press.
            board.GetComponent<IPointerDownHandler>().OnPointerDown(new PointerEventData { position = new Vector2(0, 0) });
            board.GetComponent<IDragHandler>().OnDrag(new PointerEventData { position = new Vector2(dx, dy) });
        }
        else
            return false;
        MonoBehaviour.Frame(root, 0.3f);
        return true;
    }

    // The tile in row i, column j, as it shows: the name of its sprite.
    public string Tile(int i, int j)
    {
        // Tiles are the board's children row by row: row 2, column 1 is child 9.
        return board.transform.GetChild(i * 4 + j).GetComponent<Image>().sprite.name;
    }

    public string Screen()
    {
        var screen = $"Score: {score.text}  Best: {best.text}\n";
        for (var i = 0; i < 4; i++)
            screen += $"{Tile(i, 0),6} {Tile(i, 1),6} {Tile(i, 2),6} {Tile(i, 3),6}\n";
        return over.enabled ? screen + "Game Over\n" : screen;
    }
}
