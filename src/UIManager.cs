/*
 * Hands each GUI pass's mouse input to the input handlers. OnGUI compares the left button with the
 * previous pass: a new press gives TriggeredDown, a button still down gives Held, a release gives
 * TriggeredUp, and anything else gives NoInput. It also passes the mouse movement since the
 * previous pass. Handlers are found among all MonoBehaviours and asked in priority order,
 * ContextOptions first.
 */
using System.Linq;
using UnityEngine;

public class UIManager : MonoBehaviour
{
    // public members
    public static UIManager Instance;

    public HighlightManager highlightMan;

    // private members
    private bool _wasMouseDown;
    private Vector3 _lastMousePosition;

    // Internal logic
    void Awake()
    {
        if (Instance != null)
        {
            Debug.LogError("Trying to load multiple UIManagers");
        }

        // A second instance logs an error but still replaces Instance.
        Instance = this;

        highlightMan = GetComponent<HighlightManager>();
    }

    void OnGUI()
    {
        bool isMouseDown = Input.GetMouseButton(0);
        MouseState mouseState = isMouseDown ? (_wasMouseDown ? MouseState.Held : MouseState.TriggeredDown)
                                            : (_wasMouseDown ? MouseState.TriggeredUp : MouseState.NoInput);
        // On the first pass the last position is zero, so the delta is the whole mouse position.
        Vector3 deltaMouse = Input.mousePosition - _lastMousePosition;

        _wasMouseDown = isMouseDown;
        _lastMousePosition = Input.mousePosition;

        // The first handler that uses the input keeps it from the rest
        foreach (IInputHandler handler in FindObjectsOfType(typeof(MonoBehaviour)).OfType<IInputHandler>().OrderBy(h => h.GetPriority()))
        {
            if (handler.ProcessInput(mouseState, deltaMouse))
            {
                break;
            }
        }
    }
}
