using UnityEngine;

public enum MouseState
{
    NoInput,
    TriggeredDown,
    Held,
    TriggeredUp
}

// Handlers are offered the input in this order.
public enum InputPriority
{
    ContextOptions,
    Normal,
    Lowest
}

public interface IInputHandler
{
    // Returns true when the input is used up and no later handler should see it.
    bool ProcessInput(MouseState mouseState, Vector3 deltaMouse);

    InputPriority GetPriority();
}
