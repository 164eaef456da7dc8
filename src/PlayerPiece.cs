/*
 * A player character that carries a weapon. Starting an attack also passes the attack ID to the
 * weapon. Being hit sends a detection ring over every tile within the first weapon attack's strike
 * range and makes each enemy found there target this player. EquipWeapon moves the weapon to the
 * attach point and parents it there, so it follows that point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerPiece : CharacterPiece
{
  public string Name = "Player";

  public Color DetectColor;

  public Transform WeaponAttachPoint;

  [HideInInspector]
  public UserOption CurrentOption = UserOption.Move;

  #region Properties

  public Weapon CurrentWeapon
  {
    get { return _currentWeapon; }
  }

  #endregion

  #region IAttacker Methods

  public override void AttackStart(AttackData data)
  {
    base.AttackStart ( data );
    if ( _currentWeapon != null )
    {
      _currentWeapon.ProcessAttack ( data.ID );
    }
  }

  #endregion

  #region IDefender Methods

  public override void AttackHit(AttackData data)
  {
    // Without a weapon there is no strike range to measure, so being hit raises no detection.
    if ( _currentWeapon == null )
    {
      return;
    }
    // The radius comes from Attacks[0] only, whatever attack is in use.
    HashSet<Tile> set = Environment.Instance.board.GetBlastFill ( GetCurrentTile (), _currentWeapon.Attacks[0].StrikeRange,
                                                                   Board.IncludeAll );
    UIManager.Instance.highlightMan.Add ( new RadialWaveHighlightSet ( HighlightPriority.Detection, transform.position, set, DetectColor ) );

    foreach ( Tile t in set )
    {
      EnemyPiece enemy = t.Occupier as EnemyPiece;
      if ( enemy != null )
      {
        enemy.Target = this;
      }
    }
  }

  #endregion

  public void EquipWeapon(Weapon newWeapon)
  {
    // Stored even when null, which unequips; AttackHit then does nothing and AttackStart skips the
    // weapon step.
    _currentWeapon = newWeapon;
    if ( newWeapon != null )
    {
      _currentWeapon.gameObject.transform.position = WeaponAttachPoint.transform.position;
      _currentWeapon.gameObject.transform.rotation = transform.rotation;
      // The position and rotation are set before parenting, so the weapon lines up with the attach
      // point.
      _currentWeapon.gameObject.transform.parent = WeaponAttachPoint;
    }
  }

  private Weapon _currentWeapon;
}
