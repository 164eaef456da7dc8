/// <summary>
/// Base for named phases that GameManager starts. End raises OnCompleteEvent, and by default the
/// phase that follows is the same one again.
/// </summary>
public abstract class Phase
{
  public delegate void OnComplete(Phase phase);
  public event OnComplete OnCompleteEvent;

  public readonly string Name;

  protected Phase(string name)
  {
    Name = name;
  }

  public abstract void Start(GameManager manager);

  public virtual string GetNextPhase()
  {
    return Name;
  }

  public void End()
  {
    if ( OnCompleteEvent != null )
    {
      OnCompleteEvent ( this );
    }
  }
}
