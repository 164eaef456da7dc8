/*
 * Moves a piece towards another piece, planning the route only on the first Process call while the
 * piece is alive, so it sees the board as the earlier moves left it. Board.GetPath searches within
 * followRange of the target, and GetPathOfDistance cuts the route to speed tiles. When no route is
 * found, it raises FailedToFollowEvent and reports done. Otherwise MoveAction walks the route from
 * index 1.
 */
using System.Collections.Generic;

// Walks a piece up to `speed` tiles towards its target, along a path planned when its turn to move comes.
public class FollowAction : MoveAction
{
  public delegate void FailedToFollow(CharacterPiece piece, CharacterPiece target);
  public event FailedToFollow FailedToFollowEvent;

  /// <summary>
  /// The base starts with a null path and index 1. Process fills in the path before handing over to
  /// the base.
  /// </summary>
  public FollowAction(ActionPriority priority, CharacterPiece piece, CharacterPiece target, float speed, float followRange)
    : base ( priority, piece, null, 1, TileSpeed )
  {
    _target = target;
    _speed = speed;
    _followRange = followRange;
  }

  public override bool Process()
  {
    if ( _path == null && _piece.IsAlive () )
    {
      TileNode endNode = Environment.Instance.board.GetPath ( _piece.GetCurrentTile (), _followRange, _target );
      _path = ( endNode != null ) ? endNode.GetPathOfDistance ( _speed ) : null;

      if ( _path == null )
      {
        if ( FailedToFollowEvent != null )
        {
          FailedToFollowEvent ( _piece, _target );
        }
        return true;
      }
    }

    return base.Process ();
  }

  private CharacterPiece _target;
  private float _speed;
  private float _followRange;
}
