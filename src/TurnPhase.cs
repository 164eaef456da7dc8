/*
 * Runs a round of turns one at a time, then resolves their queued actions in timed stages. Each
 * finished turn passes its actions to an ActionProcessor and starts the next turn. After the last
 * turn the processor runs, and an immediate battle pauses it. A 0.7 second delay then resumes
 * movement if mid actions remain, and a further delay leads to a final battle whose end completes
 * the phase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TurnPhase : Phase 
{
  public const float StageTransferTime = 0.7f;

  /// <summary>
  /// Subscriptions made here last for the object's lifetime, unlike the per-round turn handlers
  /// that OnEndPhase removes; both timers start disabled and run only when a stage starts them.
  /// </summary>
  public TurnPhase (FollowCamera camera, Transform playersMidPoint) : base ("Turn")
  {
    OnCompleteEvent += new OnComplete (OnEndPhase);
    BattleManager.Instance.OnAttackEvent += HandleOnAttackEvent;

    _actionProc.OnImmediateCompleteEvent += HandleImmediateBattle;
    _actionProc.OnCompleteEvent += OnMovementEnd;

    _followCamera = camera;
    _playersMidPoint = playersMidPoint;

    _stageMovementDelayTimer.Interval = StageTransferTime;
    _stageMovementDelayTimer.Enabled = false;

    _stageFinalBattleDelayTimer.Interval = StageTransferTime;
    _stageFinalBattleDelayTimer.Enabled = false;

    _stageMovementDelayTimer.OnElapsedEvent += StartMovementStage;
    _stageFinalBattleDelayTimer.OnElapsedEvent += StartFinalBattle;

  }

  public override void Start (GameManager manager)
  {
    // Enemies are added first, so every enemy turn runs before any player turn in the round.
    foreach ( EnemyPiece enemy in manager.Enemies )
    {
      Turn enemyturn = enemy.GetComponent<Turn> ();
      if ( enemy.IsAlive () && enemyturn != null )
      {
        _listTurns.Add ( enemyturn );
        enemyturn.OnCompleteEvent += OnEndTurn;
      }
    }

    int playerCount = 0;
    foreach ( PlayerPiece player in manager.Players )
    {
      Turn playerTurn = player.GetComponent<PlayerTurn> ();
      if ( player.IsAlive () && playerTurn != null )
      {
        _listTurns.Add ( playerTurn );
        playerTurn.OnCompleteEvent += OnEndTurn;
        ++playerCount;
      }
    }

    // With no living player, the phase ends at once and GetNextPhase returns EndGame instead of
    // repeating this phase.
    if ( playerCount == 0 )
    {
      _areAllDead = true;
      End ();
      return;
    }

    _currentTurnIndex = 0;
    // The list cannot be empty here, because at least one player turn was added.
    Turn nextTurn = _listTurns[_currentTurnIndex];
    nextTurn.BeginTurn ();

    PlayerTurn pturn = ( nextTurn as PlayerTurn );
    if ( pturn != null )
    {
      _followCamera.Target = pturn.Player.gameObject;
    }
  }

  public override string GetNextPhase ()
  {
    if ( _areAllDead )
    {
      return "EndGame";
    }
    return Name;
  }

  #region Turn / End of Turn Methods

  public void OnEndTurn(Turn turn, params IAction[] actions)
  {
    if ( actions != null )
    {
      foreach ( IAction action in actions )
      {
        _actionProc.AddAction ( action );
      }
    }

    // When the index reaches the count, every queued turn has finished and the collected actions
    // start processing; otherwise the next turn begins, and the camera follows it if it belongs to
    // a player.
    ++_currentTurnIndex;
    if ( _currentTurnIndex == _listTurns.Count )
    {
      UIManager.Instance.highlightMan.Clear();
      _actionProc.Begin ();
    }
    else
    {
      Turn nextTurn = _listTurns[_currentTurnIndex];
      nextTurn.BeginTurn ();

      PlayerTurn pturn = (nextTurn as PlayerTurn);
      if ( pturn != null )
      {
        _followCamera.Target = pturn.Player.gameObject;
      }
    }
  }

  private void OnEndPhase(Phase phase)
  {
    // Unhooks the per-round handlers and clears the list, so the next Start builds a fresh round
    // without duplicate subscriptions.
    foreach ( Turn turn in _listTurns )
    {
      turn.OnCompleteEvent -= OnEndTurn;
    }
    _listTurns.Clear ();

    _actionProc.End ( true );

    _currentTurnIndex = 0;
    UIManager.Instance.highlightMan.Clear();

    BattleManager.Instance.OnFinishEvent -= End;
  }

  #endregion

  #region Staged Phase Start Methods

  private void HandleImmediateBattle()
  {
    // The processor stays paused through the battle and is re-enabled only by StartMovementStage.
    _actionProc.Enabled = false;

    BattleManager.Instance.OnFinishEvent += ImmediateBattleOver;
    BattleManager.Instance.BeginBattle ();
  }

  private void ImmediateBattleOver ()
  {
    _followCamera.Target = _playersMidPoint.gameObject;

    UIManager.Instance.highlightMan.Clear();
    BattleManager.Instance.OnFinishEvent -= ImmediateBattleOver;

    // Remaining mid actions go through a movement stage before the final battle; with none left,
    // the final battle follows directly after the delay.
    if ( _actionProc.MidActionCount > 0 )
    {
      _stageMovementDelayTimer.Start ();
    }
    else
    {
      _stageFinalBattleDelayTimer.Start ();
    }
  }

  private void StartMovementStage ()
  {
    // Stopping the timer makes each delay fire only once per stage.
    _stageMovementDelayTimer.Stop ();
    _actionProc.Enabled = true;
  }

  private void OnMovementEnd()
  {
    _stageFinalBattleDelayTimer.Start ();
  }

  private void StartFinalBattle()
  {
    _stageFinalBattleDelayTimer.Stop ();

    UIManager.Instance.highlightMan.Clear();

    BattleManager.Instance.OnFinishEvent += FinalBattleOver;
    BattleManager.Instance.BeginBattle ();
  }

  private void FinalBattleOver()
  {
    BattleManager.Instance.OnFinishEvent -= FinalBattleOver;
    End ();
  }

  #endregion

  #region BattleCamera Methods

  /// <summary>
  /// Points the camera at the attacking player, or otherwise at the first defender that is a
  /// player; a fight with no player involved leaves the camera unchanged.
  /// </summary>
  private void HandleOnAttackEvent(AttackData data)
  {
    PlayerPiece player = data.Attacker as PlayerPiece;
    if ( player != null )
    {
      _followCamera.Target = player.gameObject;
    }
    else
    {
      foreach ( IDefender defender in data.Defenders )
      {
        player = defender as PlayerPiece;
        if ( player != null )
        {
          _followCamera.Target = player.gameObject;
          break;
        }
      }
    }
  }

  #endregion

  private int _currentTurnIndex;
  private bool _areAllDead;
  private FollowCamera _followCamera;
  private Transform _playersMidPoint;
  private List<Turn> _listTurns = new List<Turn>();
  private ActionProcessor _actionProc = new ActionProcessor();
  private GameTimer _stageMovementDelayTimer = new GameTimer();
  private GameTimer _stageFinalBattleDelayTimer = new GameTimer();
}
