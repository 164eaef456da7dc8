/*
 * Sets a player next to a zombie, queues five attacks with BattleManager and runs 20 seconds of
 * frames. It then checks that the battle finished once, that four attacks were raised, Alice's
 * final health, the freed tile and the single miss effect.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    [Fact]
    public void AttacksHitOrMissAndTheDeadLeaveTheirTile()
    {
        Level level = Scene.Flat();
        PlayerPiece alice = level.AddPlayer("Alice", 2, 2);
        EnemyPiece zombie = level.AddZombie(2, 3);
        Scene.Begin(level);

        BattleManager battle = BattleManager.Instance;
        List<AttackData> attacks = new List<AttackData>();
        int finished = 0;
        battle.OnAttackEvent += attacks.Add;
        battle.OnFinishEvent += () => ++finished;

        IDefender[] defenders = { alice };
        battle.AddAttack(new AttackData("Shove", 0, 100f, alice, new IDefender[] { zombie }, Vector3.forward, null));  // no weapon in hand
        battle.AddAttack(new AttackData("Bite", 4, 100f, zombie, defenders, Vector3.back, null));
        battle.AddAttack(new AttackData("Bite", 4, 0f, zombie, defenders, Vector3.back, null));
        battle.AddAttack(new AttackData("Bite", 9, 100f, zombie, defenders, Vector3.back, null));
        // This attack is queued after the bites that kill Alice, so it is the one left out of the
        // count of four.
        battle.AddAttack(new AttackData("Bite", 9, 100f, alice, new IDefender[] { zombie }, Vector3.forward, null));
        battle.BeginBattle();
        // Program.Run steps about 600 frames, leaving the battle's timed steps room to end.
        Program.Run(20f);

        Assert.Equal(1, finished);
        Assert.Equal(4, attacks.Count);  // the dead make no attack
        Assert.Equal(-3, alice.Health);
        Assert.False(alice.IsAlive());
        Assert.Null(Scene.Tile(2, 2).Occupier);
        // Transforms report their GameObject's name, so the miss effect's clone is found by name.
        Assert.Single(Object.FindObjectsOfType(typeof(Transform)), t => t.name == "MissEffect (Clone)");
    }
}
