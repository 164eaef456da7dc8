/*
 * Base turn for a piece. Unless it is overridden, BeginTurn ends at once with no actions, and
 * EndTurn passes the chosen actions to OnCompleteEvent's listeners.
 */
using UnityEngine;

public class Turn : MonoBehaviour
{
  public delegate void OnComplete(Turn turn, params IAction[] actions);
  public event OnComplete OnCompleteEvent;

  public virtual void BeginTurn()
  {
    EndTurn ();
  }

  public void EndTurn(params IAction[] actions)
  {
    if ( OnCompleteEvent != null )
    {
      OnCompleteEvent ( this, actions );
    }
  }
}
