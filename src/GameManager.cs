/*
 * Runs the game around named phases. Awake stops the timers left from an earlier level. Start
 * collects the board, puts every player, enemy and item on the tile under it, registers the Turn
 * and EndGame phases and starts Turn. When a phase ends, the phase named by its GetNextPhase
 * starts. Update ticks every GameTimer and keeps PlayersMidPoint at the average position of the
 * living players.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameManager : MonoBehaviour
{
  public PlayerPiece[] Players;

  public EnemyPiece[] Enemies;

  // Weapons and pick-ups lying on the board (each an IItem)
  public MonoBehaviour[] Items;

  public FollowCamera FollowCamera;

  public Transform PlayersMidPoint;

  public EndGameMenu EndGameMenu;

  #region MonoBehaviour Methods

  private void Awake()
  {
    GameTimer.StopAll ();
  }

  private void Start()
  {
    Board board = Environment.Instance.board;
    board.Collect ();

    foreach ( MonoBehaviour piece in Players.Concat<MonoBehaviour> ( Enemies ).Concat ( Items ) )
    {
      ( (IPiece)piece ).SetCurrentTile ( board.GetTile ( piece.transform.position ) );
    }

    AddPhase ( new TurnPhase ( FollowCamera, PlayersMidPoint ) );
    AddPhase ( new EndGamePhase () );
    StartPhase ( "Turn" );
  }

  private void Update()
  {
    GameTimer.UpdateTimers ( Time.deltaTime );

    Vector3 sum = Vector3.zero;
    int count = 0;
    foreach ( PlayerPiece player in Players )
    {
      if ( player.IsAlive () )
      {
        sum += player.transform.position;
        ++count;
      }
    }

    // When every player is dead the midpoint stays where it was, and the division by zero is never
    // reached.
    if ( count > 0 )
    {
      PlayersMidPoint.position = sum / count;
    }
  }

  #endregion

  #region Phase Methods

  private void AddPhase(Phase phase)
  {
    phase.OnCompleteEvent += OnPhaseComplete;
    // Phases are keyed by name, so a second phase with the same name replaces the first.
    _phases[phase.Name] = phase;
  }

  private void StartPhase(string name)
  {
    _phases[name].Start ( this );
  }

  private void OnPhaseComplete(Phase phase)
  {
    StartPhase ( phase.GetNextPhase () );
  }

  #endregion

  private Dictionary<string, Phase> _phases = new Dictionary<string, Phase>();
}
