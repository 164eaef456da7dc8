/*
 * A Final-priority action that runs after the moves. It strikes only if both pieces are alive and
 * the straight-line distance between their current positions is within StrikeRange. A strike
 * queues one AttackData with BattleManager. Process reports done after a single call, whether or
 * not it struck.
 */
using UnityEngine;

// After the moves: strikes the target if it is alive and within the attack's reach.
public class FollowMeleeAttackAction : IAction
{
  public FollowMeleeAttackAction(CharacterPiece attacker, CharacterPiece target, WeaponAttack attack)
  {
    _attacker = attacker;
    _target = target;
    _attack = attack;
  }

  public ActionPriority GetPriority()
  {
    return ActionPriority.Final;
  }

  public bool Process()
  {
    Vector3 direction = _target.Position - _attacker.Position;
    if ( _attacker.IsAlive () && _target.IsAlive () && direction.magnitude <= _attack.StrikeRange )
    {
      BattleManager.Instance.AddAttack ( new AttackData ( _attack.ID, _attack.Damage, _attack.Accuracy, _attacker,
                                                          new IDefender[] { _target }, direction, _attack.HitEffect ) );
    }
    return true;
  }

  private CharacterPiece _attacker;
  private CharacterPiece _target;
  private WeaponAttack _attack;
}
