using System.Collections.Generic;

// A repeating timer on game time. Every timer made is ticked by GameTimer.UpdateTimers from the game loop.
public class GameTimer
{
  public delegate void OnElapsed();
  public event OnElapsed OnElapsedEvent;

  public float Interval;

  public bool Enabled;

  public GameTimer()
  {
    _listTimers.Add ( this );
  }

  public void Start()
  {
    _elapsedTime = 0f;
    Enabled = true;
  }

  public void Stop()
  {
    Enabled = false;
  }

  public static void UpdateTimers(float deltaTime)
  {
    foreach ( GameTimer timer in _listTimers.ToArray () )
    {
      if ( !timer.Enabled )
      {
        continue;
      }

      timer._elapsedTime += deltaTime;
      if ( timer._elapsedTime >= timer.Interval )
      {
        timer._elapsedTime -= timer.Interval;
        if ( timer.OnElapsedEvent != null )
        {
          timer.OnElapsedEvent ();
        }
      }
    }
  }

  /// <summary>
  /// Stops and forgets every timer, for a level that starts afresh.
  /// </summary>
  public static void StopAll()
  {
    foreach ( GameTimer timer in _listTimers )
    {
      timer.Stop ();
    }
    _listTimers.Clear ();
  }

  private float _elapsedTime;
  private static List<GameTimer> _listTimers = new List<GameTimer>();
}
