/*
 * Keeps a list of highlight sets that each colour a group of tiles every frame, and offers several
 * kinds of set. HighlightManager.Add stamps each set with a rising ID and re-sorts the list by
 * priority, then by ID, so LateUpdate updates sets in that order. Clear and Remove call each set's
 * own Clear so it can deselect its tiles. The subclasses differ only in which tiles they touch and
 * how the colour changes over time: static, fading, single tile, a path traced back from a node,
 * an expanding ring, or a range split by depth.
 */
using UnityEngine;
using System.Collections.Generic;

public class HighlightSetComparer : IComparer<HighlightSet>
{
  public int Compare ( HighlightSet x, HighlightSet y )
  {
    // Orders by ascending priority; for equal priority, the set added earlier comes first.
    return ( ( x.Priority == y.Priority ) ? x.ID - y.ID : x.Priority - y.Priority );
  }
}

public class HighlightSet
{
  public readonly HighlightPriority Priority;

  /// <summary>
  /// Assigned by HighlightManager.Add and used only to break priority ties.
  /// </summary>
  public int ID;

  public HighlightSet(HighlightPriority priority)
  {
    Priority = priority;
  }

  /// <summary>
  /// Update highlighted tiles. Called at the end of every frame.
  /// </summary>
  public virtual void Update()
  {
  }

  /// <summary>
  /// Deselect all tiles
  /// </summary>
  public virtual void Clear()
  {
  }
}

/// <summary>
/// Highlights the set with a static color.
/// </summary>
public class BasicHighlightSet : HighlightSet
{
  private Color _color;
  private ICollection<Tile> _collectionTiles;

  public BasicHighlightSet(HighlightPriority priority, ICollection<Tile> collectionTiles, Color color)
    : base(priority)
  {
    _collectionTiles = collectionTiles;
    _color = color;
  }

  public override void Update()
  {
    foreach ( Tile t in _collectionTiles )
    {
      t.Highlight ( _color );
    }
  }

  public override void Clear()
  {
    foreach ( Tile t in _collectionTiles )
    {
      t.Deselect ();
    }
  }
}

/// <summary>
/// Highlights the set with a color that will continually
/// fade over time.
/// </summary>
public class FadeHighlightSet : HighlightSet
{
  private ICollection<Tile> _collectionTiles;
  private Color _color;
  private float _decayScale;
  private float _defaultAlpha;

  public FadeHighlightSet ( HighlightPriority priority, ICollection<Tile> collectionTiles, Color color, float decayScale = 2f)
    : base(priority)
  {
    _collectionTiles = collectionTiles;
    _defaultAlpha = color.a;
    _color = color;
    _decayScale = decayScale;
  }

  public override void Update()
  {
    if ( _color.a > 0.0f )
    {
      // Alpha drops by decayScale times the starting alpha each second. For example, a starting
      // alpha of 0.5 with decayScale 2 falls 1.0 per second and reaches zero in 0.5 s. After that,
      // the tiles are no longer repainted.
      _color.a -= _decayScale*Time.deltaTime * _defaultAlpha;
      foreach ( Tile t in _collectionTiles )
      {
        t.Highlight ( _color );
      }
    }
  }

  public override void Clear()
  {
    foreach ( Tile t in _collectionTiles )
    {
      t.Deselect ();
    }
  }
}

public class OneTileHighlightSet : HighlightSet
{
  private Color _color;
  private Tile _tile;

  public OneTileHighlightSet(HighlightPriority priority, Tile tile, Color color)
    : base(priority)
  {
    _tile = tile;
    _color = color;
  }

  public override void Update()
  {
    _tile.Highlight ( _color );
  }

  public override void Clear()
  {
    _tile.Deselect ();
  }
}

/// <summary>
/// Highlights the path leading to the end node with a pulsing color.
/// </summary>
public class PathHighlightSet : HighlightSet
{
  private Color _color;
  private TileNode _EndNode;
  private AlphaInterpolater _alphaInterp;

  public PathHighlightSet ( HighlightPriority priority, TileNode endNode, Color color, float alphaMin, float alphaMax, float speedScale)
    : base(priority)
  {
    _color = color;
    _EndNode = endNode;

    _alphaInterp = new AlphaInterpolater ( alphaMin, alphaMax, speedScale, AlphaInterpolater.InterpLinear );
  }

  public override void Update()
  {
    if ( _EndNode == null )
    {
      return;
    }

    _alphaInterp.Update ();
    _color.a = _alphaInterp.Alpha;

    // Walks PreviousTile links back from the end node; the loop stops at the node with no
    // predecessor, so the line after it paints that first node.
    TileNode node = _EndNode;
    while ( node.PreviousTile != null )
    {
      node.CurrentTile.Highlight ( _color );
      node = node.PreviousTile;
    }
    node.CurrentTile.Highlight ( _color );
  }

  public override void Clear()
  {
    if ( _EndNode == null )
    {
      return;
    }

    TileNode node = _EndNode;
    while ( node.PreviousTile != null )
    {
      node.CurrentTile.Deselect ();
      node = node.PreviousTile;
    }
    node.CurrentTile.Deselect ();

    // With no end node, Update and Clear return early until SetNode supplies a new one.
    _EndNode = null;
  }

  public void SetNode(TileNode node)
  {
    // The same node keeps its path as is; a different one first has every tile of the old path
    // deselected.
    if ( node == _EndNode )
    {
      return;
    }

    if ( _EndNode != null )
    {
      TileNode old = _EndNode;
      while ( old.PreviousTile != null )
      {
        old.CurrentTile.Deselect ();
        old = old.PreviousTile;
      }
      old.CurrentTile.Deselect ();
    }
    _EndNode = node;
  }
}

/// <summary>
/// Highlights the set with a ring that spreads out from the center.
/// </summary>
public class RadialWaveHighlightSet : HighlightSet
{
  private ICollection<Tile> _collectionTiles;
  private Color _color;
  private float _timeScale;
  private float _distance;
  private float _rippleRange;

  private Vector3 _center;

  public RadialWaveHighlightSet ( HighlightPriority priority, Vector3 center,
                                  ICollection<Tile> collectionTiles, Color color,
                                  float RippleRange = 8f, float timeScale = 50f)
    : base(priority)
  {
    _center = center;
    _collectionTiles = collectionTiles;
    _color = color;
    _rippleRange = RippleRange;
    _timeScale = timeScale;
  }

  public override void Update()
  {
    // The ring's outer radius grows by timeScale units per second. For example, after 0.5 s at 50
    // it is 25, so tiles 17 to 25 units from the centre are lit, nearer tiles are deselected, and
    // farther ones are left alone.
    _distance += _timeScale*Time.deltaTime;
    float inner = _distance - _rippleRange;
    float outer = _distance;

    foreach ( Tile t in _collectionTiles )
    {
      float mag = (t.transform.position - _center).magnitude;

      if ( mag >= inner && mag <= outer )
      {
        t.Highlight ( _color );
      }
      else if ( mag <= inner )
      {
        t.Deselect ();
      }
    }
  }

  public override void Clear()
  {
    foreach ( Tile t in _collectionTiles )
    {
      t.Deselect ();
    }
  }
}

public class RangeHighlightSet : HighlightSet
{
  private ICollection<TileNode> _collectionNodes;
  private Color _colorNear;
  private Color _colorFar;
  private float _fRangeLimit;
  private AlphaInterpolater _alphaInterp;
  private bool _alphaFill;

  public RangeHighlightSet(HighlightPriority priority, ICollection<TileNode> collectionNodes, float rangeLimit, Color nearColor, Color farColor, float alphaMin, float alphaMax, float speedScale, AlphaInterpolater.InterpFunction interpFunction, bool alphaFill = true)
    : base(priority)
  {
    _collectionNodes = collectionNodes;
    _fRangeLimit = rangeLimit;
    _colorNear = nearColor;
    _colorFar = farColor;
    _alphaFill = alphaFill;

    _alphaInterp = new AlphaInterpolater ( alphaMin, alphaMax, speedScale, interpFunction );
  }

  public override void Update()
  {
    _alphaInterp.Update ();
    _colorFar.a = _alphaInterp.Alpha;
    _colorNear.a = _alphaInterp.Alpha;

    // With alphaFill false, a frame where alpha is exactly 0 skips painting entirely instead of
    // painting a transparent colour.
    if ( _alphaInterp.Alpha != 0 || _alphaFill )
    {
      foreach ( TileNode node in _collectionNodes )
      {
        // Nodes at or beyond the range limit take the far colour; with a limit of 0, every node of
        // non-negative depth does.
        if ( node.Depth >= _fRangeLimit )
        {
          node.CurrentTile.Highlight ( _colorFar );
        }
        else
        {
          node.CurrentTile.Highlight ( _colorNear );
        }
      }
    }
  }

  public override void Clear()
  {
    foreach ( TileNode node in _collectionNodes )
    {
      node.CurrentTile.Deselect ();
    }
  }
}

public class HighlightManager : MonoBehaviour
{
  public void Clear()
  {
    foreach ( HighlightSet set in _listHighlightSets )
    {
      set.Clear ();
    }
    // Every set deselects its tiles before the list is emptied, and IDs restart from 0.
    _listHighlightSets.Clear ();
    _lastID = 0;
  }

  public void Add(HighlightSet set)
  {
    set.ID = _lastID++;
    _listHighlightSets.Add ( set );
    // Re-sorting after each Add keeps LateUpdate iterating in priority and ID order.
    _listHighlightSets.Sort ( _comparer );
  }

  public void Remove(HighlightSet set)
  {
    _listHighlightSets.Remove ( set );
    // Clear runs after removal, so the set's tiles are deselected and it is no longer updated.
    set.Clear ();
  }

  #region MonoBehaviour Methods

  private void LateUpdate()
  {
    foreach ( HighlightSet set in _listHighlightSets )
    {
      set.Update ();
    }
  }

  #endregion

  private int _lastID;
  private List<HighlightSet> _listHighlightSets = new List<HighlightSet> ();
  private HighlightSetComparer _comparer = new HighlightSetComparer ();
}
