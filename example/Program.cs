// Does Unity's part for level 0 and no more: builds the level, drives the frames at a fixed step and feeds the
// mouse from typed commands, one a line: `tile X Y`, `click X Y`, `drag DX DY`, `wait S`.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every command runs through Host.Step at FrameTime, which drives all game scripts, and then the
/// board, the pieces, the camera target and any GUI text are printed.
/// </summary>
public static class Program
{
    /// <summary>
    /// One frame is about 33 ms, so `wait 1` runs about 30 steps (float sums can add or drop one).
    /// </summary>
    public const float FrameTime = 1f / 30f;

    /// <summary>
    /// Set only by the LoadLevel callback, so Print needs a level to have been loaded first.
    /// </summary>
    private static Level _level;

    public static void Main()
    {
        UnityEngine.Random.seed = 7;
        // The level index is ignored: every load request, from here or from the game, builds level
        // 0.
        Host.LoadLevel = index => _level = Level.Build0();
        // Called outside a Step, so the scene is cleared and the level is built at once instead of
        // after the frame.
        Application.LoadLevel(0);
        RunUntilAnswer();

        for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
        {
            // A line that is not exactly three words with two numbers is skipped without an echo;
            // for example `wait 2` is ignored.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length != 3 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float a)
                || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float b))
            {
                continue;
            }
            Console.WriteLine("> " + line);

            switch (words[0])
            {
                // The casts truncate, so `tile 2.7 3` picks tile 2,3.
                case "tile": ClickTile((int)a, (int)b); break;
                // Typed y counts down from the top like GUI rects and is flipped into mouse space,
                // where y goes up; `click 10 0` puts the mouse at the top edge.
                case "click": Click(new Vector3(a, Camera.ScreenHeight - b, 0f)); break;
                case "drag": Drag(a, b); break;
                case "wait": Run(a); break;
            }
            RunUntilAnswer();
        }
    }

    // Points the mouse at the tile through the camera, waits for the camera to settle, then clicks
    public static void ClickTile(int x, int y)
    {
        // When GetTile gives null there is no click at all.
        Tile tile = Environment.Instance.board.GetTile(x, y);
        if (tile == null)
        {
            return;
        }

        // For at most 300 frames (10 s), the mouse is re-aimed each frame, and the wait ends once
        // the tile's screen point moved under half a pixel during that frame. If it never settles,
        // the click still happens.
        for (int frame = 0; frame < 300; ++frame)
        {
            Vector3 aim = Camera.main.WorldToScreenPoint(tile.transform.position);
            Input.mousePosition = aim;
            Host.Step(FrameTime);
            if ((Camera.main.WorldToScreenPoint(tile.transform.position) - aim).magnitude < 0.5f)
            {
                break;
            }
        }
        // Uses the last aim, not a fresh projection.
        Click(Input.mousePosition);
    }

    /// <summary>
    /// The button is held for exactly one step, so GetMouseButtonDown is true in that frame only;
    /// the second step shows the release.
    /// </summary>
    public static void Click(Vector3 position)
    {
        Input.mousePosition = position;
        Input.SetMouseButton(0, true);
        Host.Step(FrameTime);
        Input.SetMouseButton(0, false);
        Host.Step(FrameTime);
    }

    /// <summary>
    /// Moves the mouse a tenth of the offset each frame with the right button held, so `drag 50 0`
    /// moves 5 a frame for ten frames.
    /// </summary>
    private static void Drag(float dx, float dy)
    {
        Input.SetMouseButton(1, true);
        for (int frame = 0; frame < 10; ++frame)
        {
            Input.mousePosition += new Vector3(dx / 10f, dy / 10f, 0f);
            Host.Step(FrameTime);
        }
        Input.SetMouseButton(1, false);
        Host.Step(FrameTime);
    }

    public static void Run(float seconds)
    {
        for (float time = 0f; time < seconds; time += FrameTime)
        {
            Host.Step(FrameTime);
        }
    }

    // Runs on until the game draws something to answer, or a minute of game time has passed, then shows the scene
    private static void RunUntilAnswer()
    {
        // OnGUI refills GUI.Drawn each step, so a non-empty list means the latest frame drew
        // something. This gives at most about 1800 steps.
        for (float time = 0f; time < 60f; time += FrameTime)
        {
            Host.Step(FrameTime);
            if (GUI.Drawn.Count > 0)
            {
                break;
            }
        }
        Print();
    }

    private static void Print()
    {
        Board board = _level.Board;
        // Prints the last digit of each column index (column 12 shows 2); the four spaces line up
        // with the padded row labels below.
        Console.WriteLine("    " + string.Concat(Enumerable.Range(0, Level.Size).Select(x => x % 10)));
        // Rows are printed from the highest y down, so higher y is printed higher.
        for (int y = Level.Size - 1; y >= 0; --y)
        {
            char[] row = new char[Level.Size];
            for (int x = 0; x < Level.Size; ++x)
            {
                row[x] = Symbol(board.GetTile(x, y));
            }
            Console.WriteLine(y.ToString().PadLeft(3) + " " + new string(row));
        }
        Console.WriteLine("    players A, B...; zombies a, b...; W weapon, F food, # locked");

        foreach (CharacterPiece piece in _level.Players.Concat<CharacterPiece>(_level.Zombies))
        {
            Tile tile = piece.GetCurrentTile();
            // Negative health prints as 0, and a piece with no tile prints as dead.
            Console.WriteLine("  " + piece.name + " " + Math.Max(piece.Health, 0) + "/" + piece.MaxHealth
                              + (tile != null ? " at " + tile.Coordinate.x + "," + tile.Coordinate.y : " dead"));
        }
        Console.WriteLine("  the camera follows " + _level.Manager.FollowCamera.Target.name);
        foreach (var drawn in GUI.Drawn)
        {
            Console.WriteLine("  GUI \"" + drawn.Value + "\" at " + drawn.Key);
        }
    }

    private static char Symbol(Tile tile)
    {
        if (tile == null)
        {
            return ' ';
        }
        int player = _level.Players.IndexOf(tile.Occupier as PlayerPiece);
        int zombie = _level.Zombies.IndexOf(tile.Occupier as EnemyPiece);
        if (player >= 0)
        {
            // A player's letter comes from its list index, so the third player is 'C'.
            return (char)('A' + player);
        }
        if (zombie >= 0)
        {
            return (char)('a' + zombie);
        }
        if (tile.Item != null)
        {
            // Any item that is not a Weapon prints as F.
            return tile.Item is Weapon ? 'W' : 'F';
        }
        // A piece hides an item, and an item hides the lock mark.
        return tile.Locked ? '#' : '.';
    }
}
