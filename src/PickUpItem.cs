/*
 * An item placed on a board tile through the tile's Item slot, which is separate from the Occupier
 * slot used by CharacterPiece. Placement follows the same rules as CharacterPiece: the old tile is
 * released first, and an occupied target keeps the item where it was. On success, it also moves
 * the object onto the tile's position.
 */
using UnityEngine;

public class PickUpItem : MonoBehaviour, IItem
{
  public string ID;

  public ItemInfo Info;

  #region IItem Methods

  public ItemInfo GetInfo()
  {
    return Info;
  }

  #endregion

  #region IPiece Methods

  public void SetCurrentTile(Tile tile)
  {
    if ( _currentTile != null )
    {
      _currentTile.Item = null;
    }
    if ( tile != null )
    {
      if ( tile.Item != null )
      {
        Debug.LogError ( "Attempting to place an object on a tile that's already occupied" );
        transform.localScale *= 10f;
        if ( _currentTile != null )
        {
          // The old tile was cleared above, so the link is restored and the item stays put.
          _currentTile.Item = this;
        }
        return;
      }
      tile.Item = this;

      transform.position = tile.transform.position;
    }
    _currentTile = tile;
  }

  public Tile GetCurrentTile()
  {
    return _currentTile;
  }

  #endregion

  private Tile _currentTile;
}
