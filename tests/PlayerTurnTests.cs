/*
 * Plays the player's turn on a flat level by clicking tiles and buttons and running frames. One
 * test walks onto a weapon and then onto food. The other attacks, first with no valid choice, then
 * for real.
 */
using UnityEngine;
using Xunit;

public class PlayerTurnTests
{
    [Fact]
    public void APlayerMovesAndPicksUpWhatHisMoveEndsOn()
    {
        Level level = Scene.Flat();
        PlayerPiece alice = level.AddPlayer("Alice", 2, 2);
        Weapon weapon = level.AddWeapon(2, 4);
        FoodItem food = level.AddFood(3, 5, 20f);
        Scene.Begin(level);
        // Health is lowered after Begin so the food's effect shows: 3 plus 20 is expected to end
        // at 10.
        alice.Health = 3;

        Program.ClickTile(2, 4);
        Program.Run(3f);
        Assert.Same(alice, Scene.Tile(2, 4).Occupier);
        Assert.Same(weapon, alice.CurrentWeapon);
        Assert.Null(Scene.Tile(2, 4).Item);
        Assert.Null(weapon.GetCurrentTile());
        Assert.Equal(alice.transform.position, level.Manager.PlayersMidPoint.position);

        Program.ClickTile(3, 5);
        Program.Run(3f);
        Assert.Equal(10, alice.Health);
        Assert.Null(Scene.Tile(3, 5).Item);
        // A destroyed Unity object converts to false, so this checks the food was consumed and not
        // just taken off the tile.
        Assert.False(food);
    }

    [Fact]
    public void AnAttackSpendsAmmoAndAlertsTheZombiesAroundTheShooter()
    {
        Level level = Scene.Flat();
        PlayerPiece alice = level.AddPlayer("Alice", 2, 2);
        Weapon weapon = level.AddWeapon(0, 0);
        // Taking the weapon out of the level's items keeps it off the board, so it starts in
        // Alice's hands.
        level.Items.Remove(weapon);
        alice.EquipWeapon(weapon);
        EnemyPiece near = level.AddZombie(6, 2);
        EnemyPiece far = level.AddZombie(10, 10);
        Scene.Begin(level);

        // Out of reach, or without ammo, an attack is no choice: the turn goes on
        Scene.ClickButton(UserOption.Attack);
        Program.ClickTile(10, 10);
        weapon.Ammo = 0;
        Program.ClickTile(6, 2);
        Program.Run(3f);
        // The Attack button still drawn shows that the turn is still waiting for a choice.
        Assert.Contains(GUI.Drawn, d => d.Value == "Attack");

        weapon.Ammo = 6;
        Program.ClickTile(6, 2);
        Program.Run(8f);
        // Six rounds down to four: the shot spent two.
        Assert.Equal(4, weapon.Ammo);
        Assert.Same(alice, near.Target);
        // The zombie at 6,2 near the shooter gets Alice as target, while the one at 10,10 stays
        // without one.
        Assert.Null(far.Target);
    }
}
