using UnityEngine;
using System.Collections.Generic;

public class HighlightManager : MonoBehaviour
{
  public void Clear()
  {
    foreach ( HighlightSet set in _listHighlightSets )
    {
      set.Clear ();
    }
    _listHighlightSets.Clear ();
    _lastID = 0;
  }

  public void Add(HighlightSet set)
  {
    set.ID = _lastID++;
    _listHighlightSets.Add ( set );
    _listHighlightSets.Sort ( _comparer );
  }

  public void Remove(HighlightSet set)
  {
    _listHighlightSets.Remove ( set );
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
