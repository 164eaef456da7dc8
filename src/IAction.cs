// Immediate actions run before the first battle, Player and Enemy ones are the moves (in that order),
// Final ones run after the moves, before the last battle.
public enum ActionPriority
{
    Immediate,
    Player,
    Enemy,
    Final
}

public interface IAction
{
    ActionPriority GetPriority();

    // Called once a frame while the action runs; returns true when it is done.
    bool Process();
}
