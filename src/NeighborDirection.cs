// The eight neighbours of a tile, in turning order (clockwise), so Board.Rotate steps round them.
public enum NeighborDirection
{
    North,
    NorthEast,
    East,
    SouthEast,
    South,
    SouthWest,
    West,
    NorthWest
}
