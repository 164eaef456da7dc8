/*
 * Checks the zombie turn on a flat level with Alice clicked about each round to keep rounds going.
 * Each test covers one case: wandering without a target, following and biting a target, and giving
 * up a target it cannot reach.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ZombieTurnTests
{
    [Fact]
    public void AZombieWithoutTargetWandersOneTileAtATimeFacingItsWay()
    {
        Level level = Scene.Flat();
        level.AddPlayer("Alice", 1, 1);
        EnemyPiece zombie = level.AddZombie(8, 8);
        Scene.Begin(level);

        int moves = 0;
        for (int round = 0; round < 6; ++round)
        {
            Tile before = zombie.GetCurrentTile();
            // Alice steps between 1,2 and 1,1, so every round has a move to complete.
            Program.ClickTile(1, round % 2 == 0 ? 2 : 1);
            Program.Run(5f);
            Tile after = zombie.GetCurrentTile();
            if (after != before)
            {
                ++moves;
                // A step is to the neighbour the zombie now faces, so it turns before it moves.
                Assert.Same(after, level.Board.GetNeighbor(before, Board.GetFacing(zombie.transform.forward)));
            }
        }
        // With the seed fixed at 3 in Scene.Flat, the zombie is expected to move in some of the
        // six rounds but not all of them.
        Assert.InRange(moves, 1, 5);
    }

    [Fact]
    public void AZombieFollowsItsTargetAndBitesWithinReach()
    {
        Level level = Scene.Flat();
        PlayerPiece alice = level.AddPlayer("Alice", 2, 2);
        EnemyPiece zombie = level.AddZombie(4, 2);
        // Speed 4 and full accuracy let it reach Alice's old tile and bite within this round.
        zombie.Speed = 4f;
        zombie.GetComponent<ZombieTurn>().WeaponAttack.Accuracy = 100f;
        zombie.Target = alice;
        Scene.Begin(level);

        // Alice steps away first; the zombie goes where she went
        Program.ClickTile(1, 2);
        Program.Run(12f);

        Assert.Same(alice, zombie.Target);
        Assert.Equal(8, alice.Health);
        // The zombie took 2,2, which Alice left, kept her as its target and bit once: 10 down to
        // 8.
        Assert.Same(zombie, Scene.Tile(2, 2).Occupier);
    }

    [Fact]
    public void AZombieGivesUpATargetItCannotReach()
    {
        Level level = Scene.Flat();
        PlayerPiece alice = level.AddPlayer("Alice", 2, 6);
        EnemyPiece zombie = level.AddZombie(5, 6);
        // The eight rocks fill every neighbour of 5,6, so the zombie has no path to Alice at all.
        foreach (Vector2 wall in new[] { new Vector2(4, 5), new Vector2(4, 6), new Vector2(4, 7), new Vector2(5, 5), new Vector2(5, 7), new Vector2(6, 5), new Vector2(6, 6), new Vector2(6, 7) })
        {
            level.AddRock((int)wall.x, (int)wall.y);
        }
        zombie.Target = alice;
        Scene.Begin(level);

        Program.ClickTile(2, 5);
        Program.Run(5f);

        // It drops the target and stays on its tile.
        Assert.Null(zombie.Target);
        Assert.Same(Scene.Tile(5, 6), zombie.GetCurrentTile());
    }
}
