/// <summary>
/// A piece stands on one board tile, and an item also gives its name and description.
/// </summary>
public interface IPiece
{
    void SetCurrentTile(Tile tile);

    Tile GetCurrentTile();
}

public interface IItem : IPiece
{
    ItemInfo GetInfo();
}

[System.Serializable]
public class ItemInfo
{
    public string Name;
    public string Description;
}
