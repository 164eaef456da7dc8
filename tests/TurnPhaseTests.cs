/*
 * Plays full rounds in order: the player's choice, the immediate battle, the moves, then the final
 * battle, until Alice dies and a click on the GAME OVER screen reloads level 0. A second test
 * checks that starting a level stops a timer left running from before.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TurnPhaseTests
{
    [Fact]
    public void ARoundPlaysChoicesBattlesAndMovesUntilThePlayersAreDead()
    {
        Level level = Scene.Flat();
        PlayerPiece alice = level.AddPlayer("Alice", 2, 2);
        Weapon weapon = level.AddWeapon(0, 0);
        // Full accuracy for both the weapon and the bite keeps the hits from depending on the
        // random seed.
        weapon.Attacks[0].Accuracy = 100f;
        level.Items.Remove(weapon);
        alice.EquipWeapon(weapon);
        EnemyPiece shot = level.AddZombie(5, 2);
        EnemyPiece biter = level.AddZombie(2, 4);
        biter.GetComponent<ZombieTurn>().WeaponAttack.Accuracy = 100f;
        biter.Target = alice;
        List<int> loaded = new List<int>();
        Host.LoadLevel = loaded.Add;
        Scene.Begin(level);

        Scene.ClickButton(UserOption.Attack);
        Program.ClickTile(5, 2);

        // Immediate battle: the shot kills before anyone moves, and wakes the other zombie
        Program.Run(8f);
        Assert.False(shot.IsAlive());
        Assert.Null(Scene.Tile(5, 2).Occupier);
        Assert.Equal(4, weapon.Ammo);
        // Alice is untouched after the first battle; the biter only bites in the final battle,
        // after the moves.
        Assert.Equal(10, alice.Health);

        // Moves, then the final battle: the biter follows and bites; then the next round asks Alice again
        Program.Run(14f);
        Assert.Same(Scene.Tile(2, 3), biter.GetCurrentTile());
        // The bite took 10 down to 8, and the Move button shows that the next round is waiting on
        // Alice.
        Assert.Equal(8, alice.Health);
        Assert.Contains(GUI.Drawn, d => d.Value == "Move");

        // One health point makes the next bite fatal.
        alice.Health = 1;
        Scene.ClickButton(UserOption.Move);
        Program.ClickTile(1, 2);
        Program.Run(15f);
        Assert.False(alice.IsAlive());
        Assert.Contains(GUI.Drawn, d => d.Value == "GAME OVER");

        Program.Click(new Vector3(640f, 360f, 0f));
        // Host.LoadLevel is recorded, not run, so the click reloading level 0 shows up as a single
        // 0.
        Assert.Equal(new[] { 0 }, loaded);
    }

    [Fact]
    public void ALevelStartedAfreshLeavesNoOldTimerRunning()
    {
        int elapsed = 0;
        // Started before the level begins: at a 0.1 interval, the one-second run would otherwise
        // fire it about ten times.
        GameTimer timer = new GameTimer { Interval = 0.1f };
        timer.OnElapsedEvent += () => ++elapsed;
        timer.Start();

        Scene.Begin(Scene.Flat());
        Program.Run(1f);
        Assert.Equal(0, elapsed);
    }
}
