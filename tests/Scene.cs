using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The scene is one for the whole process, as in Unity: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds a flat level with the example's builder and starts it: the game's own classes, joined as GameManager joins them.
static class Scene
{
    public static Level Flat()
    {
        Host.Clear();
        // Fixed so zombie moves and hit rolls repeat between runs.
        Random.seed = 3;
        return new Level(new float[Level.Size + 1, Level.Size + 1]);
    }

    public static void Begin(Level level)
    {
        level.Start();
        // One frame so the components' start-up runs before the test acts.
        Host.Step(Program.FrameTime);
    }

    public static Tile Tile(int x, int y)
    {
        return Environment.Instance.board.GetTile(x, y);
    }

    public static string Coords(IEnumerable<Tile> tiles)
    {
        return string.Join(" ", tiles.Select(t => t.Coordinate.x + "," + t.Coordinate.y).OrderBy(c => c));
    }

    public static void ClickButton(UserOption option)
    {
        Rect button = GUI.Drawn.First(d => d.Value == option.ToString()).Key;
        // GUI rects count Y from the top and the mouse from the bottom; the point is one pixel
        // inside the button's corner.
        Program.Click(new Vector3(button.x + 1f, Camera.ScreenHeight - button.y - 1f, 0f));
    }
}
