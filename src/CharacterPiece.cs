/*
 * A board character that sits on one tile at a time, tracks its health, and drives animations and
 * tile highlights when it attacks or is damaged. SetCurrentTile keeps the tile's Occupier link and
 * the piece's own tile reference in step. Position is derived from the current tile, raised by
 * Height. When Health falls to zero or below, the piece leaves its tile so that tile is freed.
 */
using UnityEngine;

public class CharacterPiece : MonoBehaviour, IAttacker, IDefender, IPiece
{
  public float Speed = 3f;

  public int Health = 1;

  public float Height = 1f;

  public Color HighlightColor;

  public Animation Animation;

  #region Property Methods

  public Vector3 Position
  {
    get 
    {
      if ( _currentTile == null )
      {
        return Vector3.zero;
      }
      Vector3 v = _currentTile.transform.position;
      // The point is raised by Height above the tile, so a tile at y = 0 with Height 1 gives y =
      // 1.
      v.y += Height;
      return v;
    }
  }

  public float MaxHealth
  {
    get { return _maxHealth; }
  }

  #endregion

  private void Awake()
  {
    // Records the starting Health before any damage, so MaxHealth keeps reporting it after hits.
    _maxHealth = Health;
  }

  #region Tile Methods

  public Tile GetCurrentTile()
  {
    return _currentTile;
  }

  public void SetCurrentTile(Tile tile)
  {
    // The old tile is released first, so a piece is never recorded as the occupier of two tiles.
    if ( _currentTile != null )
    {
      _currentTile.Occupier = null;
    }
    if ( tile != null )
    {
      if ( tile.Occupier != null )
      {
        Debug.LogError ( "Attempting to place an object on a tile that's already occupied" );
        transform.localScale *= 10f;
        // The old tile was already released above, so its Occupier is restored and the piece stays
        // where it was.
        if ( _currentTile != null )
        {
          _currentTile.Occupier = this;
        }
        return;
      }
      tile.Occupier = this;
    }


    _currentTile = tile;
  }

  #endregion

  #region IAttacker Methods

  public virtual void AttackStart(AttackData data)
  {
    if ( !IsAlive () )
    {
      return;
    }

    transform.rotation = Quaternion.LookRotation( data.AttackDirection);

    Animation.Play( data.ID );

    // All current highlights are removed before this piece's own tile is highlighted.
    UIManager.Instance.highlightMan.Clear ();
    UIManager.Instance.highlightMan.Add ( new OneTileHighlightSet ( HighlightPriority.EnemyOptions, GetCurrentTile (), HighlightColor ) );
  }

  #endregion

  #region IDefender Methods

  public virtual void AttackHit(AttackData data)
  {
  }

  #endregion

  #region IPiece Methods

  public bool IsAlive()
  {
    return Health > 0;
  }

  public void TakeDamage(AttackData attack)
  {
    if ( Health > 0 )
    {
      UIManager.Instance.highlightMan.Add ( new OneTileHighlightSet ( HighlightPriority.EnemyOptions, GetCurrentTile (), HighlightColor ) );
      // For example, Health 1 and Damage 1 leave Health at 0, which takes the death branch below.
      Health -= attack.Damage;

      Animation.PlayQueued ( "Hurt", QueueMode.CompleteOthers );

      if ( Health <= 0 )
      {
        // Passing null frees the tile, and Position then returns Vector3.zero.
        SetCurrentTile ( null );
        // PlayNow starts the death clip at once instead of waiting behind the queued Hurt clip.
        Animation.PlayQueued ( "Death", QueueMode.PlayNow );
      }
    }
  }

  #endregion

  private Tile _currentTile;

  protected int _maxHealth;
}
