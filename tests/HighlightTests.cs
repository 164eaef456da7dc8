/*
 * Drives HighlightManager through the shared scene and reads back what each tile shows. One test
 * covers priority and removal. The other covers how each kind of set paints over time: the range
 * set by depth, the path set by its node, the fade set by alpha and the radial wave by the ring's
 * spread. Results are read after Host.Step or Program.Run, because sets are painted on a frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HighlightTests
{
    /// <summary>
    /// A disabled body counts as Color.clear, so "nothing shown" compares as one value whatever
    /// colour its material still holds.
    /// </summary>
    private static Color Shown(Tile tile)
    {
        return tile.HighlightBody.enabled ? tile.HighlightBody.material.color : Color.clear;
    }

    [Fact]
    public void SetsPaintInPriorityOrderAndClearDeselects()
    {
        Scene.Begin(Scene.Flat());
        HighlightManager highlights = UIManager.Instance.highlightMan;
        Tile tile = Scene.Tile(1, 1);

        highlights.Add(new BasicHighlightSet(HighlightPriority.Detection, new[] { tile }, Color.white));
        HighlightSet enemy = new OneTileHighlightSet(HighlightPriority.EnemyOptions, tile, Color.red);
        highlights.Add(enemy);
        // The Detection set was added first, yet it is expected to beat the later EnemyOptions
        // set, so priority and not insertion order decides what is shown.
        Host.Step(Program.FrameTime);
        Assert.Equal(Color.white, Shown(tile));

        // Clear and Remove hide the tile at once, without a frame step; adding needs a step before
        // it shows.
        highlights.Clear();
        Assert.Equal(Color.clear, Shown(tile));
        highlights.Add(enemy);
        Host.Step(Program.FrameTime);
        Assert.Equal(Color.red, Shown(tile));
        highlights.Remove(enemy);
        Assert.Equal(Color.clear, Shown(tile));
    }

    [Fact]
    public void EachSetShowsItsTilesItsOwnWay()
    {
        Scene.Begin(Scene.Flat());
        HighlightManager highlights = UIManager.Instance.highlightMan;
        Board board = Environment.Instance.board;

        // Range: near and far colours by depth
        highlights.Add(new RangeHighlightSet(HighlightPriority.PlayerOptions, board.GetFloodFill(Scene.Tile(1, 1), 2f, Board.IncludeAll), 1.5f,
                                             Color.green, Color.blue, 1f, 1f, 1f, AlphaInterpolater.InterpLinear));
        // Path: only the path to the node it is given
        PathHighlightSet path = new PathHighlightSet(HighlightPriority.PlayerPath, board.GetPath(Scene.Tile(6, 1), 5f, Scene.Tile(8, 1)), Color.red, 1f, 1f, 1f);
        highlights.Add(path);
        // Fade: fades out
        highlights.Add(new FadeHighlightSet(HighlightPriority.Detection, new[] { Scene.Tile(10, 10) }, Color.white, 2f));
        // Radial wave: a ring spreading from the centre
        highlights.Add(new RadialWaveHighlightSet(HighlightPriority.Detection, Scene.Tile(5, 8).transform.position,
                                                  new[] { Scene.Tile(5, 8), Scene.Tile(5, 11) }, Color.white, 2f, 7f));
        Host.Step(Program.FrameTime);

        // The flood fill from 1,1 reaches depth 2; with a near depth of 1.5, 2,1 at one step gets
        // the near colour and 3,1 at two steps gets the far colour.
        Assert.Equal(Color.green, Shown(Scene.Tile(2, 1)));
        Assert.Equal(Color.blue, Shown(Scene.Tile(3, 1)));
        Assert.Equal(Color.red, Shown(Scene.Tile(7, 1)));
        Assert.True(Shown(Scene.Tile(10, 10)).a < 1f);
        // The wave starts at its centre 5,8, so only that tile is lit on the first frame and 5,11,
        // three tiles out, is still dark.
        Assert.Equal(Color.white, Shown(Scene.Tile(5, 8)));
        Assert.Equal(Color.clear, Shown(Scene.Tile(5, 11)));

        // SetNode swaps the path in place: after half a second 7,1 from the old path is dark and
        // 6,2 on the new path to 6,3 is red.
        path.SetNode(board.GetPath(Scene.Tile(6, 1), 5f, Scene.Tile(6, 3)));
        Program.Run(0.5f);
        Assert.Equal(Color.clear, Shown(Scene.Tile(7, 1)));
        Assert.Equal(Color.red, Shown(Scene.Tile(6, 2)));
        Assert.True(Shown(Scene.Tile(10, 10)).a <= 0f);
        // By now the ring has left the centre and reached 5,11.
        Assert.Equal(Color.clear, Shown(Scene.Tile(5, 8)));
        Assert.Equal(Color.white, Shown(Scene.Tile(5, 11)));
    }
}
