/*
 * Lays a grid of Tile objects over a terrain inside the bounds of WorldLimits and answers grid
 * queries for movement, targeting and blasts. LayTiles (through Collect) sizes the _tiles array
 * from the bounds and UnitSize, then casts a ray down for each cell to spawn, texture and lock a
 * tile. Every lookup reads _tiles, so Collect or LayTiles must run before GetTile and the
 * searches, and Clear empties the grid again. GetNeighbor reports locked cells as null, and
 * GetFloodFill builds on that to produce TileNode chains with move costs. GetPath and FindClosest
 * pick nodes from that fill, and TileNode turns a chosen node back into a list of tiles.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Links one visited tile back to the tile it was reached from. Depth is the accumulated move cost
/// from the fill's start, 1 per straight step and about 1.414 per diagonal, so following
/// PreviousTile ends at the start node, whose PreviousTile is null.
/// </summary>
public class TileNode
{
    public Tile CurrentTile;
    public TileNode PreviousTile;
    public float Depth;
    
    public TileNode(Tile current, TileNode prev, float depth)
    {
        CurrentTile = current;
        PreviousTile = prev;
        Depth = depth;
    }

    /// <summary>
    /// Walks PreviousTile up to the start node, then reverses, so the list runs from the start tile
    /// to this one; a start node yields a single-tile list.
    /// </summary>
    public List<Tile> FlattenPath()
    {
        List<Tile> flatList = new List<Tile>();
        for (TileNode link = this; link != null; link = link.PreviousTile)
        {
            flatList.Add(link.CurrentTile);
        }
        flatList.Reverse();
        return flatList;
    }

    /// <summary>
    /// Same walk as FlattenPath but keeps the nodes, so callers can read each step's Depth.
    /// </summary>
    public List<TileNode> FlattenNodePath()
    {
        List<TileNode> flatList = new List<TileNode>();
        for (TileNode link = this; link != null; link = link.PreviousTile)
        {
            flatList.Add(link);
        }
        flatList.Reverse();
        return flatList;
    }

    /// <summary>
    /// Returns the path prefix whose last node is the deepest one with Depth strictly below
    /// distance. With depths 0, 1, 2, 3: distance 2.5 stops the scan at index 3, steps back to
    /// index 2 and returns three tiles; distance 2 returns two tiles, since depth 2 is not below 2;
    /// any distance above 3 returns the whole path.
    /// </summary>
    public List<Tile> GetPathOfDistance(float distance)
    {
        List<TileNode> flatList = FlattenNodePath();

        int index = 0;
        while (index < flatList.Count && flatList[index].Depth < distance)
        {
            ++index;
        }
        --index;
        
        
        // Reached when distance is 0 or less, because the start node's depth 0 already fails the
        // test and index ends at -1.
        if (index < 0)
        { 
            return null;
        }

        return flatList[index].FlattenPath();
    }
}

/// <summary>
/// Tile filter for GetFloodFill that lets the fill enter empty tiles plus the one tile held by the
/// given piece, so a path can end on that piece.
/// </summary>
public struct TileFilterIncludePiece
{
    private IPiece _piece;

    public TileFilterIncludePiece(IPiece pieceInclude)
    {
        _piece = pieceInclude;
    }

    public bool IncludePiece(Tile tile)
    {
        return tile.Occupier == _piece || tile.Occupier == null;
    }
}

/// <summary>
/// Scene component that owns the tile grid; the delegates are the shapes of the tile filters and
/// the per-tile and per-piece callbacks used below.
/// </summary>
public class Board : MonoBehaviour
{
    public delegate bool IsValidTile(Tile tile);
    public delegate void ProcessTile(Tile tile);
    public delegate void ProcessPiece(CharacterPiece piece);

    /// <summary>
    /// Its x and z sizes divided by UnitSize give the column and row counts, and its min corner is
    /// grid cell (0, 0).
    /// </summary>
    public Collider WorldLimits;

    /// <summary>
    /// World length of one cell edge, used both for sizing the grid and for converting world
    /// positions to cells.
    /// </summary>
    public float UnitSize = 1.0f;
    /// <summary>
    /// Height the downward rays start from, so terrain above it is not hit.
    /// </summary>
    public float MaxHeight = 500.0f;
    /// <summary>
    /// Minimum upward part of the terrain normal for an unlocked tile; since normal.y is the cosine
    /// of the slope angle, 0.5 locks slopes steeper than 60 degrees.
    /// </summary>
    public float SlopeLimit = 0.5f;
    /// <summary>
    /// Distance along the terrain normal that each tile is lifted off the surface.
    /// </summary>
    public float NormalOffestScale = 0.2f;

    public GameObject tilePrefab;
    public Transform TileParent;

    // Terrain info
    public LayerMask TerrainMask;
    /// <summary>
    /// Any hit on these layers by the same downward ray locks the tile.
    /// </summary>
    public LayerMask BlockerMask;
    public Terrain BaseTerrain;
    public TerrainData BaseTerrainData;
    public TileTexturePool texturePool;

    /// <summary>
    /// Indexed [row y, column x], matching Coordinate.y and Coordinate.x; null until Collect runs
    /// and again after Clear.
    /// </summary>
    private Tile[,] _tiles;
    private int _width;
    private int _length;
    
    /// <summary>
    /// Sizes the grid by truncation, so a bounds 10.7 wide with UnitSize 1 gives 10 columns; the
    /// array itself is left for Collect.
    /// </summary>
    public void Awake()
    {
        BaseTerrainData = BaseTerrain.terrainData;

        _width = (int)(WorldLimits.bounds.size.x / UnitSize);
        _length = (int)(WorldLimits.bounds.size.z / UnitSize);
    }

    /// <summary>
    /// Destroys every tile object under TileParent, then drops the array so the grid holds nothing
    /// until Collect or LayTiles rebuilds it.
    /// </summary>
    public void Clear()
    {
        Tile[] tiles = TileParent.GetComponentsInChildren<Tile>();
        foreach (Tile tile in tiles)
        {
            Destroy(tile.gameObject);
        }

        if (_tiles == null)
        {
            return;
        }

        foreach (Tile tile in _tiles)
        {
            Destroy(tile);
        }

        _tiles = null;
    }

    /// <summary>
    /// Rebuilds the array at the current bounds and re-registers the Tile children already under
    /// TileParent, so tiles laid earlier are found again without laying new ones.
    /// </summary>
    public void Collect()
    {
        BaseTerrainData = BaseTerrain.terrainData;
 
        _width = (int)(WorldLimits.bounds.size.x / UnitSize);
        _length = (int)(WorldLimits.bounds.size.z / UnitSize);
    
        // Rows first, [length, width], to match the [y, x] indexing.
        _tiles = new Tile[_length, _width];

        Tile[] tiles = TileParent.GetComponentsInChildren<Tile>();
        foreach (Tile tile in tiles)
        {
            RegisterTile(tile);
        }
    }

    // Lays one tile on the terrain in each cell of WorldLimits that has none; run it before play
    [ContextMenu("Lay Tiles")]
    public void LayTiles()
    {
        // Collect first, so cells that already have a tile keep it and only empty cells are
        // filled.
        Collect();

        Bounds limits = WorldLimits.bounds;
        for (int y = 0; y < _length; ++y)
        {
            for (int x = 0; x < _width; ++x)
            {
                if (GetTile(x, y) != null)
                {
                    continue;
                }

                // Aims at the cell centre: with limits.min.x at -5 and UnitSize 1, column 2 casts
                // at x = -2.5.
                Ray down = new Ray(new Vector3(limits.min.x + (x + 0.5f) * UnitSize, MaxHeight, limits.min.z + (y + 0.5f) * UnitSize), Vector3.down);
                RaycastHit hit;
                // Cells with no terrain below get no tile and stay null, so GetTile returns null
                // there.
                if (!Physics.Raycast(down, out hit, Mathf.Infinity, TerrainMask))
                {
                    continue;
                }

                GameObject tileObject = (GameObject)Instantiate(tilePrefab, hit.point + hit.normal * NormalOffestScale, Quaternion.identity);
                tileObject.transform.parent = TileParent;

                Tile tile = tileObject.GetComponent<Tile>();
                // The tile's material comes from the strongest terrain layer at the hit point.
                tile.Init(new Vector2(x, y), texturePool.GetMaterial(GetTerrainTexture(hit.point)));

                // Too steep to walk, or something stands in the way
                tile.Locked = hit.normal.y < SlopeLimit || Physics.Raycast(down, out hit, Mathf.Infinity, BlockerMask);

                // Stored by its grid coordinate rather than its position, so GetTile(x, y) finds
                // it.
                RegisterTile(tile);
            }
        }
    }
    
    /// <summary>
    /// Stores the tile at its own Coordinate, replacing whatever held that cell; coordinates
    /// outside the array throw IndexOutOfRangeException.
    /// </summary>
    public void RegisterTile(Tile tile)
    {
        _tiles[(int)tile.Coordinate.y, (int)tile.Coordinate.x] = tile;
    }

    /// <summary>
    /// Off-grid coordinates return null instead of throwing; requires _tiles to be allocated.
    /// </summary>
    public Tile GetTile(int x, int y)
    {
        if (x >= 0 &&
            y >= 0 &&
            x < _tiles.GetLength(1) &&
            y < _tiles.GetLength(0))
        {
            return _tiles[y, x];
        }

        return null;
    }

    /// <summary>
    /// The casts truncate toward zero, so -0.5 becomes 0 and maps to the first row or column rather
    /// than off the grid.
    /// </summary>
    public Tile GetTile(float x, float y)
    {
        return GetTile((int)x, (int)y);
    }

    /// <summary>
    /// Uses only x and z, ignoring height. With min.x at -5 and UnitSize 1, x = 2.3 gives column 7.
    /// </summary>
    public Tile GetTile(Vector3 position)
    {
        int x = (int)(((position.x - WorldLimits.bounds.min.x)) / UnitSize);
        int y = (int)(((position.z - WorldLimits.bounds.min.z)) / UnitSize);
        return GetTile(x, y);
    }

    /// <summary>
    /// North and South move along y, East and West along x.
    /// </summary>
    public Tile GetNeighbor(Tile start, NeighborDirection direction)
    {
        Vector2 coord = start.Coordinate;
        
        Tile tileNeighbor = null;

        switch (direction)
        {
            case NeighborDirection.SouthWest:
                tileNeighbor = GetTile((int)coord.x - 1, (int)coord.y - 1);
                break;
            case NeighborDirection.NorthWest:
                tileNeighbor = GetTile((int)coord.x - 1, (int)coord.y + 1);
                break;
            case NeighborDirection.NorthEast:
                tileNeighbor = GetTile((int)coord.x + 1, (int)coord.y + 1);
                break;
            case NeighborDirection.SouthEast:
                tileNeighbor = GetTile((int)coord.x + 1, (int)coord.y - 1);
                break;
            case NeighborDirection.South:
                tileNeighbor = GetTile((int)coord.x, (int)coord.y - 1);
                break;
            case NeighborDirection.North:
                tileNeighbor = GetTile((int)coord.x, (int)coord.y + 1);
                break;
            case NeighborDirection.West:
                tileNeighbor = GetTile((int)coord.x - 1, (int)coord.y);
                break;
            case NeighborDirection.East:
                tileNeighbor = GetTile((int)coord.x + 1, (int)coord.y);
                break;
        }

        // Locked tiles are reported the same as missing ones, which is how the searches below stay
        // off them.
        return (tileNeighbor != null && !tileNeighbor.Locked) ? tileNeighbor : null;
    }

    /// <summary>
    /// Scans the square of cells around start that covers range in grid units, then calls process
    /// on each tile whose world-space distance to start, height included, is within range; start
    /// itself passes at distance 0.
    /// </summary>
    public void ForEachTile(Tile start, float range, ProcessTile process)
    {
        int iStartYIndex = Mathf.FloorToInt(-range + start.Coordinate.y);
        int iEndYIndex = Mathf.CeilToInt(range + start.Coordinate.y);

        int iStartXIndex = Mathf.FloorToInt(-range + start.Coordinate.x);
        int iEndXIndex = Mathf.CeilToInt(range + start.Coordinate.x);

        // Compared against squared distances, which avoids a square root per tile.
        float rangeSqr = range * range;

        for (int y = iStartYIndex; y <= iEndYIndex; ++y)
        {
            for (int x = iStartXIndex; x <= iEndXIndex; ++x)
            {
                Tile tile = GetTile(x, y);
                if (tile != null)
                {
                    float distance = (tile.transform.position - start.transform.position).sqrMagnitude;
                    if (distance <= rangeSqr)
                    {
                        process(tile);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Like ForEachTile, but calls process on occupants that are of type T, and measures to the
    /// piece's own position rather than its tile's.
    /// </summary>
    public void ForEachInArea<T>(Tile start, float range, ProcessPiece process) where T : CharacterPiece
    {
        int iStartYIndex = Mathf.FloorToInt(-range + start.Coordinate.y);
        int iEndYIndex = Mathf.CeilToInt(range + start.Coordinate.y);

        int iStartXIndex = Mathf.FloorToInt(-range + start.Coordinate.x);
        int iEndXIndex = Mathf.CeilToInt(range + start.Coordinate.x);

        float rangeSqr = range * range;  

	    for (int y = iStartYIndex; y <= iEndYIndex; ++y)
	    {
	        for (int x = iStartXIndex; x <= iEndXIndex; ++x)
	        {
	            Tile tile = GetTile(x, y);
	            if (tile != null)
	            {
	                T piece = tile.Occupier as T;
	                if (piece != null)
	                {
                        float distance = (piece.transform.position - start.transform.position).sqrMagnitude;
                        if (distance <= rangeSqr)
                        {
                            process(piece);
                        }
	                }
	            }
	        }
	    }
    }

    /// <summary>
    /// Returns the T occupant, other than pieceSearcher, with the lowest path cost within range, or
    /// null; on equal cost the first one met in fill order is kept.
    /// </summary>
    public T FindClosest<T>(Tile start, float range, IPiece pieceSearcher) where T : CharacterPiece
    {
        T result = null;
        
        bool bFound = false;
        int iStartYIndex = Mathf.FloorToInt(-range + start.Coordinate.y);
        int iEndYIndex = Mathf.CeilToInt(range + start.Coordinate.y);

        int iStartXIndex = Mathf.FloorToInt(-range + start.Coordinate.x);
        int iEndXIndex = Mathf.CeilToInt(range + start.Coordinate.x);

        // Quick pre-check over the square around start: if no tile there holds a T, the flood fill
        // is skipped.
        for (int y = iStartYIndex; y <= iEndYIndex; ++y)
        {
            for (int x = iStartXIndex; x <= iEndXIndex; ++x)
            {
                Tile tile = GetTile(x, y);

                if (tile != null && (tile.Occupier as T) != null)
                {
                    bFound = true;
                    break;
                }
            }
        }

        if (!bFound)
        {
            return null;
        }

        float closestDepth = float.MaxValue;
        // IncludeAll lets the fill pass through occupied tiles, so pieces behind others still
        // count; the ranking uses path cost, not straight-line distance.
        List<TileNode> tileNodes = GetFloodFill(start, range, IncludeAll);

        foreach(TileNode node in tileNodes)
        {
            if (node.CurrentTile.Occupier != null && node.CurrentTile.Occupier != pieceSearcher)
            {
                T enemy = node.CurrentTile.Occupier as T;

                if (enemy != null && pieceSearcher != enemy)
                {
                    if (result == null || closestDepth > node.Depth)
                    {
                        closestDepth = node.Depth;
                        result = enemy;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Fills from start through empty tiles and the target's tile and returns the node on the
    /// target, or null if it is out of range or walled off; FlattenPath on the result gives the
    /// tiles. floodTiles, when given, receives every node of the fill, and FourWayEnd is passed on
    /// as FourWayStart.
    /// </summary>
    public TileNode GetPath(Tile start, float range, IPiece target, List<TileNode> floodTiles = null, bool FourWayEnd = false)
    {
        List<TileNode> path = Environment.Instance.board.GetFloodFill(start, range, new TileFilterIncludePiece(target).IncludePiece, FourWayEnd);
        if (floodTiles != null)
        {
            floodTiles.AddRange(path);
        }

        foreach (TileNode node in path)
        {
            if (node.CurrentTile.Occupier == target)
            {
                return node;
            }
        }

        return null;
    }

    /// <summary>
    /// Same for a target tile, but the fill enters only empty tiles, so an occupied target is never
    /// found; when target is start the depth-0 start node comes back.
    /// </summary>
    public TileNode GetPath(Tile start, float range, Tile target, List<TileNode> floodTiles = null, bool FourWayEnd = false)
    {
        List<TileNode> path = Environment.Instance.board.GetFloodFill(start, range, ExcludeOccupied, FourWayEnd);
        if (floodTiles != null)
        {
            floodTiles.AddRange(path);
        }

        foreach (TileNode node in path)
        {
            if (node.CurrentTile == target)
            {
                return node;
            }
        }

        return null;
    }

    // Decent for small areas; not too expensive to duplicate calculations
    // but this is help to pathfind a player from attacking spot to attacking spot since we don't care about calculating values in between
    public List<TileNode> GetFloodFill(Tile tile, float range, IsValidTile validCheck, bool FourWayStart = false)
    {
        // Breadth-first expansion from tile: every node reached within range is kept in tileNodes,
        // start first, each with its predecessor and cost. The start tile itself is never passed
        // to validCheck.
        List<TileNode> tileNodes = new List<TileNode>();
        Queue<TileNode> tileQueue = new Queue<TileNode>();

        TileNode startNode = new TileNode(tile, null, 0.0f);
        tileNodes.Add(startNode);
        tileQueue.Enqueue(startNode);

        // 1 / sin(45°) is √2, about 1.414, the cost of a diagonal step against 1 for a straight
        // one.
        float diagonalDistance = 1.0f / Mathf.Sin(0.78539816339744830961566084581988f); // 45 degrees

        // Counts expanded nodes; it is 0 only while the start node is being expanded, which is
        // what FourWayStart keys on.
        int iIterations = 0;

        while (tileQueue.Count > 0)
        {
            TileNode current = tileQueue.Dequeue();

            // Can I touch these neighbors?
            for (int iNeighbor = 0; iNeighbor < 8; ++iNeighbor)
            {
                Tile neighbor = null;
                bool isDiagonal = false;
                // Straight neighbours, cases 0 to 3, are tried before diagonals, so from the same
                // node a straight step is queued first.
                switch (iNeighbor)
                {
                    case 7:
                        // With FourWayStart, the first step out of the start tile may only be
                        // straight; continue moves on to the next neighbour index.
                        if (FourWayStart && iIterations == 0) { continue;}
                        isDiagonal = true;
                        neighbor = GetNeighbor(current.CurrentTile, NeighborDirection.SouthWest); break;
                    case 6:
                        if (FourWayStart && iIterations == 0) { continue;}
                        isDiagonal = true;
                        neighbor = GetNeighbor(current.CurrentTile, NeighborDirection.NorthWest); break;
                    case 5: 
                        if (FourWayStart && iIterations == 0) { continue;}
                        isDiagonal = true;
                        neighbor = GetNeighbor(current.CurrentTile, NeighborDirection.NorthEast); break;
                    case 4:  
                        if (FourWayStart && iIterations == 0) { continue;}
                        isDiagonal = true;
                        neighbor = GetNeighbor(current.CurrentTile, NeighborDirection.SouthEast); break;
                    case 3:  neighbor = GetNeighbor(current.CurrentTile, NeighborDirection.South); break;
                    case 2:  neighbor = GetNeighbor(current.CurrentTile, NeighborDirection.North); break;
                    case 1:  neighbor = GetNeighbor(current.CurrentTile, NeighborDirection.West); break;
                    case 0:  neighbor = GetNeighbor(current.CurrentTile, NeighborDirection.East); break;
                }

                // No neighbor
                if (neighbor == null)
                {
                    continue;
                }

                if (!validCheck(neighbor))
                {
                    continue;
                }

                if (isDiagonal)
                {
                    // A diagonal step needs both cells it squeezes between to exist and be
                    // unlocked; their occupants are not checked. From (3,3) to (4,4) these are
                    // (4,3) and (3,4).
                    Tile tileWest = GetTile((int)neighbor.Coordinate.x, (int)current.CurrentTile.Coordinate.y);
                    Tile tileSouth = GetTile((int)current.CurrentTile.Coordinate.x, (int)neighbor.Coordinate.y);

                    // Corner cutting
                    if (tileWest == null || tileWest.Locked || tileSouth == null || tileSouth.Locked)
                    {
                        continue;
                    }
                }

                TileNode neighborNode = null;
                // Linear search over all nodes found so far, so a fill of n nodes costs on the
                // order of n squared comparisons.
                foreach (TileNode node in tileNodes)
                {
                    if (node.CurrentTile == neighbor)
                    {
                        neighborNode = node;
                        break;
                    }
                }

                // go through all visited nodes, update depths,
                // Is the neighbor already visited?
                if (neighborNode != null)
                {
                    // A found node is re-parented to current when current is shallower than its
                    // present parent, and its depth is recomputed from current; it is not queued
                    // again, so nodes already reached through it keep their depths. The start node
                    // has no parent and is never changed.
                    if (neighborNode.PreviousTile != null && neighborNode.PreviousTile.Depth > current.Depth)
                    {
                        neighborNode.PreviousTile = current;
                        neighborNode.Depth = isDiagonal ? current.Depth + diagonalDistance : current.Depth + 1.0f;
                    }
                    continue;                   
                }
                else
                {
                    // New nodes beyond range are dropped: with range 2, two straight steps reach 2
                    // and are kept, while a straight plus a diagonal, about 2.414, is not.
                    float distance = isDiagonal ? current.Depth + diagonalDistance : current.Depth + 1.0f;
                    if (distance > range)
                    {
                        continue;
                    }

                    TileNode neighborNewNode = new TileNode(neighbor, current, distance);
                    tileNodes.Add(neighborNewNode);
                    tileQueue.Enqueue(neighborNewNode);
                }
            }

            ++iIterations;
        }

        return tileNodes;
    }

    // Expensive on large scale (but a blast usually isn't large)
    // Wanted to get everything I can touch and do something about it
    public HashSet<Tile> GetBlastFill(Tile tileStart, float range, IsValidTile validCheck)
    {
        // Spreads outward from tileStart over tiles that are unlocked and pass validCheck, stopped
        // by walls like a blast: a tile counts only if the cell one step back toward the start
        // along each axis where it differs, or the diagonal cell back, is already reachable. The
        // returned set includes tileStart, which is not checked.
        HashSet<Tile> reachableTiles = new HashSet<Tile>();
        Queue<Tile> tileQueue = new Queue<Tile>();

        reachableTiles.Add(tileStart);

        // Seeds all eight neighbours; GetNeighbor gives null for missing or locked ones, and those
        // entries are skipped when dequeued.
        tileQueue.Enqueue(GetNeighbor(tileStart, NeighborDirection.West));
        tileQueue.Enqueue(GetNeighbor(tileStart, NeighborDirection.East));
        tileQueue.Enqueue(GetNeighbor(tileStart, NeighborDirection.North));        
        tileQueue.Enqueue(GetNeighbor(tileStart, NeighborDirection.South));
        
        tileQueue.Enqueue(GetNeighbor(tileStart, NeighborDirection.NorthEast));
        tileQueue.Enqueue(GetNeighbor(tileStart, NeighborDirection.NorthWest));
        tileQueue.Enqueue(GetNeighbor(tileStart, NeighborDirection.SouthEast));
        tileQueue.Enqueue(GetNeighbor(tileStart, NeighborDirection.SouthWest));

        float rangeSqr = range * range;

        while (tileQueue.Count > 0)
        {
            Tile current = tileQueue.Dequeue();

            if (current == null || current.Locked || !validCheck(current))
            {
                continue;
            }
            
            // Offset from the start in cells; its signs tell which way leads back toward the
            // start.
            Vector2 coordDiff = current.Coordinate - tileStart.Coordinate;
            float absX = Mathf.Abs(coordDiff.x);
            float absY = Mathf.Abs(coordDiff.y);

            // Corner tiles are added first, difference from where we came
            if (absY > 0)
            {
                // Example: start (5,5), current (7,6): this step checks (7,5) and falls back to
                // (6,5); the x step below checks (6,6) and falls back to (6,5).
                int iYDir = (coordDiff.y > 0) ? -1 : 1;

                // First try a purely Y difference
                Tile neighbor = GetTile((int)current.Coordinate.x, (int)current.Coordinate.y + iYDir);

                if (neighbor == null || neighbor.Locked || !(reachableTiles.Contains(neighbor)))
                {
                    // we have an X difference, try the direct corner
                    int iXDir = (coordDiff.x > 0) ? -1 : 1;
                    neighbor = GetTile((int)current.Coordinate.x + iXDir, (int)current.Coordinate.y + iYDir);

                    if (neighbor == null || neighbor.Locked || !(reachableTiles.Contains(neighbor)))
                    {
                        continue;
                    }           
                }
            }
            
            if (absX > 0)
            {
                int iXDir = (coordDiff.x > 0) ? -1 : 1;
                Tile neighbor = GetTile((int)current.Coordinate.x + iXDir, (int)current.Coordinate.y);
                
                // No neighbor
                if (neighbor == null || neighbor.Locked || !(reachableTiles.Contains(neighbor)))
                {
                    // Check the diagonal neighbor
                    int iYDir = (coordDiff.y > 0) ? -1 : 1;
                    neighbor = GetTile((int)current.Coordinate.x + iXDir, (int)current.Coordinate.y + iYDir);
                    if (neighbor == null || neighbor.Locked || !(reachableTiles.Contains(neighbor)))
                    {
                        continue;
                    }                    
                }
            }
            
            // Circular cut-off in grid units: with range 2, a tile at offset (2,1) has squared
            // length 5, above 4, and is left out.
            if (coordDiff.sqrMagnitude > rangeSqr)
            {
                continue;
            }

            // SUCCESS, we can reach this tile
            if (reachableTiles.Add(current))
            {
                // Add adjacent tiles
                if (current.Coordinate.y != tileStart.Coordinate.y)
                {
                    // HashSet.Add is false for a tile already accepted, so each tile expands once
                    // even if queued many times. Expansion only goes away from the start, one cell
                    // further along y and along x; missing cells queue null and are skipped.
                    tileQueue.Enqueue(GetTile((int)current.Coordinate.x, coordDiff.y > 0 ? (int)current.Coordinate.y + 1 : (int)current.Coordinate.y - 1));
                }

                if (current.Coordinate.x != tileStart.Coordinate.x)
                {
                    tileQueue.Enqueue(GetTile(coordDiff.x > 0 ? (int)current.Coordinate.x + 1 : (int)current.Coordinate.x - 1, (int)current.Coordinate.y));
                }
            }
        }

        return reachableTiles;
    }

    /// <summary>
    /// Filter that admits only empty tiles.
    /// </summary>
    public static bool ExcludeOccupied(Tile tile)
    {
        return tile.Occupier == null;
    }

    /// <summary>
    /// Filter that admits every tile; locked tiles are still kept out by GetNeighbor.
    /// </summary>
    public static bool IncludeAll(Tile tile)
    {
        return true;
    }

    /// <summary>
    /// Picks one of eight directions from the x and z of a vector. It counts as diagonal when |x|
    /// and |z| differ by under 0.1, an absolute margin, so longer vectors need a closer match:
    /// (0.7, 0, 0.72) gives NorthEast, (0.2, 0, 0.9) gives North. A component of exactly 0 counts
    /// as positive, so a zero vector gives NorthEast.
    /// </summary>
    public static NeighborDirection GetFacing(Vector3 forward)
    {
        float fInputX = Mathf.Abs(forward.x);
        float fInputZ = Mathf.Abs(forward.z);

        // Diagonal
        if (Mathf.Abs(fInputX - fInputZ) < 0.1f)
        {
            if (forward.x < 0.0f)
            {
                if (forward.z < 0.0f)
                {
                    return NeighborDirection.SouthWest;
                }
                else
                {
                    return NeighborDirection.NorthWest;
                }             
            }
            else
            {
                if (forward.z < 0.0f)
                {
                    return NeighborDirection.SouthEast;
                }
                else
                {
                    return NeighborDirection.NorthEast;
                }             
            }

        }
        // X,Y Axes
        else if (fInputX < fInputZ)
        {
            if (forward.z < 0.0f)
            {
                return NeighborDirection.South;
            }
            else
            {
                return NeighborDirection.North;
            }             
        }
        // Y, X Axes
        else
        {
            if (forward.x < 0.0f)
            {
                return NeighborDirection.West;
            }
            else
            {
                return NeighborDirection.East;
            }             
        }
    }
    
    /// <summary>
    /// Adds iStep to the direction's numeric value and wraps it into 0 to 7, so 6 plus 3 gives 1
    /// and 0 minus 1 gives 7.
    /// </summary>
    public static NeighborDirection Rotate(NeighborDirection startDirection, int iStep)
    {
        int iStart = (int)startDirection + iStep;

        while (iStart >= 8)
        {
            iStart -= 8;
        }

        while (iStart < 0)
        {
            iStart += 8;
        }

        return (NeighborDirection)iStart;
    }

    /// <summary>
    /// Maps a world position to a cell of the terrain's alphamap, reads that single cell and
    /// returns the texture of the layer with the highest weight; on a tie the lower layer index
    /// wins, and all-zero weights give null.
    /// </summary>
    public Texture GetTerrainTexture(Vector3 position)
    {
        float fStrength = 0.0f;
        int iStrength = -1;

        // Example: terrain at x 0, 100 wide, with a 512-wide alphamap; x = 25 gives index 128.
        int indexX = (int)(((position.x - BaseTerrain.transform.position.x) / BaseTerrainData.size.x) * BaseTerrainData.alphamapWidth);
        int indexZ = (int)(((position.z - BaseTerrain.transform.position.z) / BaseTerrainData.size.z) * BaseTerrainData.alphamapHeight);

        float[,,] alphamaps = BaseTerrainData.GetAlphamaps(indexX, indexZ, 1, 1);

        for (int i = 0, iCnt = alphamaps.GetLength(2); i < iCnt; ++i )
        {
            if (alphamaps[0, 0, i] > fStrength)
            {
                iStrength = i;
                fStrength = alphamaps[0, 0, i];
            }
        }

        if (iStrength != -1)
        {
            return BaseTerrainData.splatPrototypes[iStrength].texture;
        }

        return null;
    }
}
