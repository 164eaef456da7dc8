/// <summary>
/// Kinds of ammunition an attack uses; a zombie's bite uses None.
/// </summary>
public enum AmmoType
{
    None,
    Bullet
}
