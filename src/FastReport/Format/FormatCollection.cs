/*
 * Holds a text object's formats in order. Assign and Clone copy by cloning each format, so the two
 * collections do not share format objects.
 */
using System;
using System.Collections;

namespace FastReport.Format
{
  /// <summary>The formats of a text object, one per expression.</summary>
  public class FormatCollection : CollectionBase
  {
    public FormatBase this[int index]
    {
      get { return List[index] as FormatBase; }
      set { List[index] = value; }
    }

    /// <summary>The first format, or a general format when there is none.</summary>
    public FormatBase Primary
    {
      // With no formats, each read returns a new GeneralFormat that is not stored, so changes made
      // to it are lost.
      get { return Count > 0 ? this[0] : new GeneralFormat(); }
    }

    public int Add(FormatBase value)
    {
      return List.Add(value);
    }

    public void Insert(int index, FormatBase value)
    {
      List.Insert(index, value);
    }

    public void Remove(FormatBase value)
    {
      // Removing a format that is not in the list does nothing.
      if (List.Contains(value))
        List.Remove(value);
    }

    public int IndexOf(FormatBase value)
    {
      return List.IndexOf(value);
    }

    public void Assign(FormatCollection source)
    {
      // The old contents are cleared before the clones are added.
      Clear();
      foreach (FormatBase f in source)
        Add(f.Clone());
    }

    public FormatCollection Clone()
    {
      FormatCollection result = new FormatCollection();
      result.Assign(this);
      return result;
    }
  }
}
