using System.Collections.Generic;
using UnityEngine;

// Walks a piece along a path, tile by tile, facing the way it goes.
public class MoveAction : IAction
{
  // Tiles crossed in a second by a piece that walks at the usual pace
  public const float TileSpeed = 2.5f;

  public delegate void OnTileMove(CharacterPiece piece, int tileIndex);
  public event OnTileMove OnTileMoveEvent;

  /// <param name="tileSpeed">How many tiles are crossed in a second.</param>
  public MoveAction(ActionPriority priority, CharacterPiece piece, List<Tile> path, int startIndex, float tileSpeed)
  {
    _priority = priority;
    _piece = piece;
    _path = path;
    _tileIndex = startIndex;
    _tileSpeed = tileSpeed;
  }

  public MoveAction(ActionPriority priority, CharacterPiece piece, Tile neighbor, float tileSpeed)
    : this ( priority, piece, new List<Tile> { neighbor }, 0, tileSpeed )
  {
  }

  public ActionPriority GetPriority()
  {
    return _priority;
  }

  public virtual bool Process()
  {
    if ( !_piece.IsAlive () || _tileIndex >= _path.Count )
    {
      return true;
    }

    Tile from = _piece.GetCurrentTile ();
    Tile next = _path[_tileIndex];

    if ( _progress == 0f )
    {
      // Stop before a tile that someone else has taken
      if ( next.Occupier != null && next.Occupier != (IPiece)_piece )
      {
        return true;
      }

      Vector3 direction = next.transform.position - from.transform.position;
      direction.y = 0f;
      _piece.transform.rotation = Quaternion.LookRotation ( direction );
    }

    _progress += Time.deltaTime * _tileSpeed;
    if ( _progress < 1f )
    {
      _piece.transform.position = Vector3.Lerp ( from.transform.position, next.transform.position, _progress );
      return false;
    }

    _progress = 0f;
    _piece.SetCurrentTile ( next );
    _piece.transform.position = next.transform.position;

    if ( OnTileMoveEvent != null )
    {
      OnTileMoveEvent ( _piece, _tileIndex );
    }

    return ++_tileIndex >= _path.Count;
  }

  protected CharacterPiece _piece;
  protected List<Tile> _path;
  private ActionPriority _priority;
  private int _tileIndex;
  private float _tileSpeed;
  private float _progress;
}
