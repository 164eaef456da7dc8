/*
 * Lets a player's piece choose one action each turn from the mouse. BeginTurn flood-fills the
 * tiles reachable within Speed, leaving out occupied ones, and shows them with a range highlight
 * and a path highlight. UIManager's OnGUI then calls ProcessInput on every GUI pass. ProcessInput
 * draws the option buttons, previews the path to the tile under the mouse, and on a click builds a
 * MoveAction or an AttackAction. Once an action is chosen, the highlights are removed and EndTurn
 * passes the action to Turn's listeners. A move that ends on an item picks that item up.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(PlayerPiece))]
public class PlayerTurn : Turn, IInputHandler
{
  public PlayerPiece Player;

  private bool _isActive;
  private List<TileNode> _moveNodes;
  private RangeHighlightSet _rangeHighlight;
  private PathHighlightSet _pathHighlight;

  public void Awake()
  {
    Player = GetComponent<PlayerPiece>();
  }

  public override void BeginTurn()
  {
    _isActive = true;
    // This is worked out once per turn, and every ProcessInput call reuses it to find the node
    // under the mouse.
    _moveNodes = Environment.Instance.board.GetFloodFill ( Player.GetCurrentTile (), Player.Speed, Board.ExcludeOccupied );

    _rangeHighlight = new RangeHighlightSet ( HighlightPriority.PlayerOptions, _moveNodes, Player.Speed, Player.HighlightColor,
                                              Player.HighlightColor, 0.2f, 0.5f, 1f, AlphaInterpolater.InterpLinear );
    _pathHighlight = new PathHighlightSet ( HighlightPriority.PlayerPath, null, Player.HighlightColor, 0.6f, 1f, 2f );
    UIManager.Instance.highlightMan.Add ( _rangeHighlight );
    UIManager.Instance.highlightMan.Add ( _pathHighlight );
  }

  #region IInputHandler Methods

  public bool ProcessInput(MouseState mouseState, Vector3 deltaMouse)
  {
    // Returning false leaves the input for later handlers while it isn't this player's turn.
    if ( !_isActive )
    {
      return false;
    }

    foreach ( UserOption option in System.Enum.GetValues ( typeof ( UserOption ) ) )
    {
      // The buttons are stacked 40 pixels apart from y 10, so Move is at 10 and Attack at 50.
      // GUI.Button only works inside OnGUI, which is where UIManager calls this method.
      if ( GUI.Button ( new Rect ( 10f, 10f + 40f * (int)option, 120f, 30f ), option.ToString () ) )
      {
        Player.CurrentOption = option;
        return true;
      }
    }

    Tile tile = null;
    RaycastHit hit;
    if ( Physics.Raycast ( Camera.main.ScreenPointToRay ( Input.mousePosition ), out hit ) )
    {
      tile = hit.collider.GetComponent<Tile> ();
    }

    // The node is null when nothing is hit or when the tile is out of reach, and that clears the
    // path preview.
    TileNode node = _moveNodes.Find ( n => n.CurrentTile == tile );
    _pathHighlight.SetNode ( Player.CurrentOption == UserOption.Move ? node : null );

    // Only a fresh press chooses an action. Hovering and held buttons just update the preview.
    if ( mouseState != MouseState.TriggeredDown || tile == null )
    {
      return false;
    }

    IAction action = ( Player.CurrentOption == UserOption.Move ) ? ChooseMove ( node ) : ChooseAttack ( tile );
    if ( action == null )
    {
      return false;
    }

    _isActive = false;
    UIManager.Instance.highlightMan.Remove ( _rangeHighlight );
    UIManager.Instance.highlightMan.Remove ( _pathHighlight );
    EndTurn ( action );
    return true;
  }

  public InputPriority GetPriority()
  {
    return InputPriority.Normal;
  }

  #endregion

  #region Action Methods

  private IAction ChooseMove(TileNode node)
  {
    // A node with no PreviousTile is the piece's own tile, so clicking it is not a move.
    if ( node == null || node.PreviousTile == null )
    {
      return null;
    }

    List<Tile> path = node.FlattenPath ();
    // Starting at index 1 means the first entry of the flattened path is never walked to.
    MoveAction action = new MoveAction ( ActionPriority.Player, Player, path, 1, MoveAction.TileSpeed );
    action.OnTileMoveEvent += ( piece, index ) =>
    {
      // The last index is reached only if the whole path was walked. MoveAction stops early before
      // an occupied tile, and then nothing is picked up.
      if ( index == path.Count - 1 )
      {
        PickUp ( Player.GetCurrentTile ().Item );
      }
    };
    return action;
  }

  private IAction ChooseAttack(Tile tile)
  {
    Weapon weapon = Player.CurrentWeapon;
    EnemyPiece enemy = tile.Occupier as EnemyPiece;
    // Only the weapon's first attack is ever used. A click on a tile without an enemy gives no
    // action.
    if ( weapon == null || enemy == null || !weapon.CanUseAttack ( weapon.Attacks[0].ID ) )
    {
      return null;
    }

    WeaponAttack attack = weapon.Attacks[0];
    Vector3 direction = tile.transform.position - Player.GetCurrentTile ().transform.position;
    // Reach is measured between tile centres as a straight line, height included.
    if ( direction.magnitude > attack.StrikeRange )
    {
      return null;
    }

    List<IDefender> defenders = new List<IDefender> ();
    // Every EnemyPiece found within SplashRange of the clicked tile becomes a defender of each
    // volley.
    Environment.Instance.board.ForEachInArea<EnemyPiece> ( tile, attack.SplashRange, defenders.Add );

    AttackData[] volleys = new AttackData[attack.Volleys];
    for ( int i = 0; i < volleys.Length; ++i )
    {
      volleys[i] = new AttackData ( attack.ID, attack.Damage, attack.Accuracy, Player, defenders.ToArray (), direction, attack.HitEffect );
    }
    return new AttackAction ( volleys );
  }

  private void PickUp(IItem item)
  {
    Weapon weapon = item as Weapon;
    FoodItem food = item as FoodItem;
    if ( weapon != null )
    {
      Player.EquipWeapon ( weapon );
      weapon.SetCurrentTile ( null );
    }
    else if ( food != null )
    {
      // The sum is capped at MaxHealth before it is truncated to an int. For example, health 7
      // with food 5 and MaxHealth 10 gives min(12, 10) = 10.
      Player.Health = (int)Mathf.Min ( Player.Health + food.Value, Player.MaxHealth );
      // Clearing the tile takes the food off the board before its object is destroyed.
      food.SetCurrentTile ( null );
      Destroy ( food.gameObject );
    }
  }

  #endregion
}

// Attacks made from where the attacker stands: they join the battle before anyone moves.
public class AttackAction : IAction
{
  public AttackAction(params AttackData[] attacks)
  {
    _attacks = attacks;
  }

  public ActionPriority GetPriority()
  {
    return ActionPriority.Immediate;
  }

  public bool Process()
  {
    foreach ( AttackData data in _attacks )
    {
      BattleManager.Instance.AddAttack ( data );
    }
    return true;
  }

  private AttackData[] _attacks;
}
