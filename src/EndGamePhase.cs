/// <summary>
/// The last phase: starting it only turns on the end-game menu.
/// </summary>
public class EndGamePhase : Phase
{
  public EndGamePhase () : base ("EndGame")
  {
  }

  public override void Start (GameManager manager)
  {
    manager.EndGameMenu.Enabled = true;
  }
}
