/*
 * Chooses an enemy's actions each turn in three tiers. It chases and melee-attacks a target within
 * FollowRange, otherwise walks toward the tile where that target was last seen, otherwise drops
 * the target and may step one tile. _targetSite persists between turns as that last-seen tile.
 * Every branch hands its actions to EndTurn; Awake hooks OnTurnEnd so any FollowAction passed on
 * also gets the per-tile highlight handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZombieTurn :  Turn
{
  public EnemyPiece ZombiePiece;

  public WeaponAttack WeaponAttack;

  public float FollowRange = 6f;

  private Tile _targetSite;

	public void Awake()
  {
    ZombiePiece = GetComponent<EnemyPiece>();
    // OnTurnEnd attaches the tile-move handler to any FollowAction among the actions raised with
    // this event.
    OnCompleteEvent += OnTurnEnd;
  }

  public override void BeginTurn()
  {
    if ( !ZombiePiece.IsAlive () )
    {
      EndTurn ();
      return;
    }
    IAction[] actions;

    if (ZombiePiece.Target != null && IsInRange(ZombiePiece.Target.Position))
    {
      // Remembered so that later turns can still head here if the target moves out of range.
      _targetSite = ZombiePiece.Target.GetCurrentTile ();

      FollowAction followAction = new FollowAction ( ActionPriority.Enemy, ZombiePiece, ZombiePiece.Target, ZombiePiece.Speed, FollowRange );
      followAction.FailedToFollowEvent += GiveUpOnTarget;

      FollowMeleeAttackAction battleAction = new FollowMeleeAttackAction (ZombiePiece, ZombiePiece.Target, WeaponAttack);
      // The reachable area is limited by Speed, and the filter lets the target's own tile be
      // included.
      List<TileNode> movementNodes = Environment.Instance.board.GetFloodFill ( ZombiePiece.GetCurrentTile (), ZombiePiece.Speed,
                                                                               new Board.IsValidTile ( new TileFilterIncludePiece(ZombiePiece.Target).IncludePiece),
                                                                               false );
      if ( movementNodes.Count > 0 )
      {
        // A range limit of 0 with the same near and far colour gives one colour. Binary alpha
        // between 0 and 0.3, with alphaFill off, makes the area blink.
        UIManager.Instance.highlightMan.Add ( new RangeHighlightSet ( HighlightPriority.EnemyOptions, movementNodes, 0,
                                                                      ZombiePiece.HighlightColor, ZombiePiece.HighlightColor, 0, 0.3f, 1.50f,
                                                                      AlphaInterpolater.InterpBinary, false ) );
      }

      actions = new IAction[] { followAction, battleAction };

      EndTurn ( actions );
      return;
    }
    else if ( _targetSite != null && ZombiePiece.GetCurrentTile () != _targetSite &&
              IsInRange ( _targetSite.transform.position ) )
    {
      // The search is bounded by FollowRange, and the path is then cut to what Speed allows this
      // turn.
      TileNode endNode = Environment.Instance.board.GetPath ( ZombiePiece.GetCurrentTile (), FollowRange, _targetSite, null );
      if ( endNode != null )
      {
        List<Tile> tiles = endNode.GetPathOfDistance ( ZombiePiece.Speed );
        if ( tiles != null )
        {
          MoveAction action = new MoveAction ( ActionPriority.Enemy, ZombiePiece, tiles, 1, MoveAction.TileSpeed );
          action.OnTileMoveEvent += OnTileMove;

          actions = new IAction[] { action };

          EndTurn ( actions );
          return;
        }
      }
    }
    else
    {
      ZombiePiece.Target = null;

      // Integer Random.Range excludes the maximum, so i is -1 to 3. 0 steps forward, -1 and 1
      // turn, and 2 and 3 stay still.
      int i = Random.Range ( -1, 4 );
      if ( i < 2 )
      {
        NeighborDirection facing = Board.GetFacing ( transform.forward );
        Tile t = null;
        if ( i == 0 )
        {
          t = Environment.Instance.board.GetNeighbor ( ZombiePiece.GetCurrentTile (), facing );
        }
        else
        {
          NeighborDirection move = facing;
          do
          {
            // Turns by i each pass until a neighbour exists or the direction comes back round to
            // the original facing.
            move = Board.Rotate ( move, i );

            t = Environment.Instance.board.GetNeighbor ( ZombiePiece.GetCurrentTile (), move );
          } while ( t == null && facing != move );
        }

        if ( t != null )
        {
          MoveAction action = new MoveAction ( ActionPriority.Enemy, ZombiePiece, t, MoveAction.TileSpeed );
          action.OnTileMoveEvent += OnTileMove;

          actions = new IAction[] { action };

          EndTurn ( actions );
          return;
        }
      }
    }

    // Reached when no branch produced actions, for example when no path or neighbour was found.
    EndTurn ();
  }

  #region Follow Methods

  private bool IsInRange ( Vector3 Position )
  {
    // Compares squared lengths; with FollowRange 6, anything under 36 counts as in range.
    return ( Position - ZombiePiece.Position ).sqrMagnitude < FollowRange * FollowRange;
  }

  private void GiveUpOnTarget(CharacterPiece piece, CharacterPiece target)
  {
    // Only clears the target if it has not changed since the follow began.
    if ( ZombiePiece.Target == target )
    {
      ZombiePiece.Target = null;
    }
  }

  #endregion

  private void OnTurnEnd(Turn turn, params IAction[] actions)
  {
    foreach ( IAction action in actions )
    {
      FollowAction follact = ( action as FollowAction );
      if ( follact != null )
      {
        follact.OnTileMoveEvent += OnTileMove;
      }
    }
  }

  private void OnTileMove(CharacterPiece piece = null, int tileIndex = 0)
  {
    // Highlights whatever tile the zombie occupies when the step is reported; the arguments are
    // not used.
    UIManager.Instance.highlightMan.Add ( new OneTileHighlightSet ( HighlightPriority.EnemyOptions, ZombiePiece.GetCurrentTile (), ZombiePiece.HighlightColor ) );
  }
}
