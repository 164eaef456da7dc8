/*
 * Checks Board on level 0 and on flat scenes: tiles laid over the terrain and gathered again by a
 * second Board, flood fill and paths around locked tiles, blast fill, and turning a facing into a
 * neighbour.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests
{
    [Fact]
    public void LaysTilesOverTheTerrainAndCollectsThemBack()
    {
        Host.Clear();
        Level level = Level.Build0();
        Board board = level.Board;
        Material[] materials = board.texturePool.Materials;

        Tile flat = board.GetTile(1, 2);
        Assert.Equal(new Vector2(1, 2), flat.Coordinate);
        // Tile 1,2 sits at its cell's centre, 1.5 and 2.5, and 0.2 up.
        Assert.Equal(new Vector3(1.5f, 0.2f, 2.5f), flat.transform.position);
        Assert.Same(materials[0], flat.RendererBody.sharedMaterial);
        Assert.Same(materials[1], board.GetTile(8, 2).RendererBody.sharedMaterial);
        Assert.False(flat.Locked);
        Assert.True(board.GetTile(7, 7).Locked);   // the rock
        Assert.True(board.GetTile(9, 10).Locked);  // the hill's side
        Assert.Equal(Level.Size * Level.Size, board.TileParent.GetComponentsInChildren<Tile>().Length);

        // The second board gets only limits, tile parent and terrain, so Collect must rebuild its
        // lookup from the existing tile objects.
        Board fresh = new GameObject("Fresh").AddComponent<Board>();
        fresh.WorldLimits = board.WorldLimits;
        fresh.TileParent = board.TileParent;
        fresh.BaseTerrain = board.BaseTerrain;
        fresh.Collect();
        Assert.All(board.TileParent.GetComponentsInChildren<Tile>(), t => Assert.Same(t, fresh.GetTile(t.Coordinate.x, t.Coordinate.y)));

        fresh.Clear();
        // A second Clear with nothing left must not throw.
        fresh.Clear();
        // A destroyed GameObject converts to false.
        Assert.False(flat.gameObject);
    }

    [Fact]
    public void FloodFillAndPathsGoRoundALockedTileWithoutCuttingItsCorners()
    {
        Level level = Scene.Flat();
        level.AddRock(3, 2);
        EnemyPiece zombie = level.AddZombie(2, 6);
        Scene.Begin(level);
        Board board = level.Board;

        // The rock at 3,2 keeps out itself and the diagonals 3,1 and 3,3, whose steps would cut
        // its corner.
        Assert.Equal("1,1 1,2 1,3 2,1 2,2 2,3", Scene.Coords(board.GetFloodFill(Scene.Tile(2, 2), 1.5f, Board.IncludeAll).Select(n => n.CurrentTile)));

        TileNode end = board.GetPath(Scene.Tile(2, 2), 6f, Scene.Tile(4, 2));
        // Both diagonals past the rock cut its corner, so the path takes four straight steps: 2,3,
        // 3,3, 4,3, 4,2. A range of 3 is therefore too short.
        Assert.Equal("2,2 2,3 3,3 4,3 4,2", string.Join(" ", end.FlattenPath().Select(t => t.Coordinate.x + "," + t.Coordinate.y)));
        // Counting the start, three tiles are within 2.5: 2,2, 2,3 and 3,3, two steps in. A fourth
        // tile would need 3.
        Assert.Equal(3, end.GetPathOfDistance(2.5f).Count);
        Assert.Null(board.GetPath(Scene.Tile(2, 2), 3f, Scene.Tile(4, 2)));
        // The zombie is four straight steps up, just inside the range of 4.
        Assert.Same(zombie, board.FindClosest<EnemyPiece>(Scene.Tile(2, 2), 4f, null));
    }

    [Fact]
    public void BlastFillStopsAtLockedTilesAndRange()
    {
        Level level = Scene.Flat();
        level.AddRock(3, 2);
        level.AddRock(3, 3);
        level.AddRock(3, 1);
        Scene.Begin(level);

        // The rocks along column 3 hide 4,2, although it is two away, while 2,4 is reached. 2,5
        // lies beyond the range of 2.
        string blast = Scene.Coords(level.Board.GetBlastFill(Scene.Tile(2, 2), 2f, Board.IncludeAll));
        Assert.Contains("1,2", blast);
        Assert.Contains("2,4", blast);
        Assert.DoesNotContain("3,2", blast);
        Assert.DoesNotContain("4,2", blast);
        Assert.DoesNotContain("2,5", blast);
    }

    [Fact]
    public void FacingNamesTheNeighborThatLiesThatWay()
    {
        Level level = Scene.Flat();
        Scene.Begin(level);

        // These are four diagonals plus +z and +x; each neighbour lies at the forward vector's x
        // and z offset from 5,5.
        foreach (Vector3 forward in new[] { new Vector3(-1, 0, -1), new Vector3(1, 0, -1), new Vector3(-1, 0, 1), new Vector3(1, 0, 1), Vector3.forward, Vector3.right })
        {
            Tile neighbor = level.Board.GetNeighbor(Scene.Tile(5, 5), Board.GetFacing(forward));
            Assert.Equal(new Vector2(5 + forward.x, 5 + forward.z), neighbor.Coordinate);
        }
        // Rotate wraps round the ends of the enum both ways.
        Assert.Equal(NeighborDirection.NorthWest, Board.Rotate(NeighborDirection.North, -1));
        Assert.Equal(NeighborDirection.North, Board.Rotate(NeighborDirection.NorthWest, 1));
    }
}
