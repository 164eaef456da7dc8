/// <summary>
/// What a player's click does: move, or attack with a weapon.
/// </summary>
public enum UserOption
{
    Move,
    Attack
}
