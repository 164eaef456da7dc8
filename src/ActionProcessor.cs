using System.Collections.Generic;
using System.Linq;

// Plays the chosen actions out in TurnPhase's stages: the immediate ones on Begin, then (once Enabled)
// the moves one after another over frames, then the final ones.
public class ActionProcessor
{
  public delegate void OnStageComplete();
  public event OnStageComplete OnImmediateCompleteEvent;
  public event OnStageComplete OnCompleteEvent;

  public bool Enabled;

  public int MidActionCount
  {
    get { return _listMidActions.Count; }
  }

  public ActionProcessor()
  {
    _frameTimer.Interval = 0f;
    _frameTimer.OnElapsedEvent += ProcessMidActions;
  }

  public void AddAction(IAction action)
  {
    switch ( action.GetPriority () )
    {
      case ActionPriority.Immediate: _listImmediateActions.Add ( action ); break;
      case ActionPriority.Final: _listFinalActions.Add ( action ); break;
      default: _listMidActions.Add ( action ); break;
    }
  }

  public void Begin()
  {
    ProcessAll ( _listImmediateActions );

    // Players move before enemies, so an enemy follows where its target went
    _listMidActions = _listMidActions.OrderBy ( action => action.GetPriority () ).ToList ();
    _frameTimer.Start ();

    if ( OnImmediateCompleteEvent != null )
    {
      OnImmediateCompleteEvent ();
    }
  }

  /// <summary>
  /// Stops processing. Unless the actions left are dropped, the final ones run and OnCompleteEvent is raised.
  /// </summary>
  public void End(bool dropActions)
  {
    _frameTimer.Stop ();
    _listImmediateActions.Clear ();
    _listMidActions.Clear ();

    if ( dropActions )
    {
      _listFinalActions.Clear ();
      return;
    }

    ProcessAll ( _listFinalActions );

    if ( OnCompleteEvent != null )
    {
      OnCompleteEvent ();
    }
  }

  private void ProcessMidActions()
  {
    if ( !Enabled )
    {
      return;
    }

    if ( _listMidActions.Count == 0 )
    {
      End ( false );
    }
    else if ( _listMidActions[0].Process () )
    {
      _listMidActions.RemoveAt ( 0 );
    }
  }

  private static void ProcessAll(List<IAction> actions)
  {
    foreach ( IAction action in actions )
    {
      action.Process ();
    }
    actions.Clear ();
  }

  private GameTimer _frameTimer = new GameTimer();
  private List<IAction> _listImmediateActions = new List<IAction>();
  private List<IAction> _listMidActions = new List<IAction>();
  private List<IAction> _listFinalActions = new List<IAction>();
}
