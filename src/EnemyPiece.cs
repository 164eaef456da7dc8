/*
 * An enemy piece whose Target setter keeps the nearer of the current and proposed targets and
 * raises NewTargetEvent when it replaces the target.
 */
using UnityEngine;

public class EnemyPiece : CharacterPiece
{
  public delegate void NewTarget(CharacterPiece target);

  private CharacterPiece _target;

  #region Properties

  public CharacterPiece Target
  {
    get { return _target; }
    set 
    {
      // With both targets set, squared distances are compared to avoid a square root, and a tied
      // or farther candidate keeps the current target and raises no event.
      if ( _target != null && value != null )
      {
        if ( ( transform.position - _target.transform.position ).sqrMagnitude > ( transform.position - value.transform.position ).sqrMagnitude )
        {
          _target = value;

          if ( NewTargetEvent != null )
          {
            NewTargetEvent(_target);
          }
        }
      }
      else
      {
        _target = value;

        if ( NewTargetEvent != null )
        {
          NewTargetEvent ( _target );
        }
      }
    }
  }

  #endregion

  public event NewTarget NewTargetEvent;
}
