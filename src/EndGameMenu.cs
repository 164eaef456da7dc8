/*
 * While Enabled, draws a GAME OVER label centred at 640, 360 whenever input is processed, reloads
 * scene 0 on a mouse press, and returns true to claim the input; when disabled it returns false
 * and draws nothing.
 */
using UnityEngine;

public class EndGameMenu : MonoBehaviour, IInputHandler 
{
  public GUIStyle TitleStyle;

  [HideInInspector]
  public bool Enabled;

  #region IInputHandler Methods

  public bool ProcessInput(MouseState mouseState, Vector3 deltaMouse)
  {
    if ( !Enabled )
    {
      return false;
    }

    float w = 600;
    float h = 400;

    GUI.Label ( new Rect ( 640f - w / 2, 360f - h / 2, w, h), "GAME OVER", TitleStyle );

    if ( mouseState == MouseState.TriggeredDown )
    {
      Application.LoadLevel ( 0 );
    }

    return true;
  }

  public InputPriority GetPriority()
  {
    return InputPriority.ContextOptions;
  }

  #endregion
}
