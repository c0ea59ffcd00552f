using System;
using System.Collections;

namespace FastReport
{
  /// <summary>
  /// A list of report objects. When it has an owner, adding an object makes the owner its parent.
  /// </summary>
  public class FRCollectionBase : CollectionBase
  {
    private Base owner;

    public Base Owner
    {
      get { return owner; }
    }

    public FRCollectionBase() : this(null)
    {
    }

    public FRCollectionBase(Base owner)
    {
      this.owner = owner;
    }

    protected override void OnInsert(int index, object value)
    {
      if (owner != null)
      {
        Base c = (Base)value;
        if (c.parent != null && c.parent != owner)
          c.parent.RemoveChild(c);
        c.parent = owner;
      }
    }

    protected override void OnRemoveComplete(int index, object value)
    {
      if (owner != null && ((Base)value).parent == owner)
        ((Base)value).parent = null;
    }

    protected override void OnClear()
    {
      if (owner != null)
        foreach (Base c in InnerList)
          c.parent = null;
    }

    public int Add(Base value)
    {
      if (value == null)
        return -1;
      return List.Add(value);
    }

    public void Insert(int index, Base value)
    {
      if (value != null)
        List.Insert(index, value);
    }

    public void Remove(Base value)
    {
      if (Contains(value))
        List.Remove(value);
    }

    public int IndexOf(Base value)
    {
      return List.IndexOf(value);
    }

    public bool Contains(Base value)
    {
      return List.Contains(value);
    }
  }

  /// <summary>A list of report objects.</summary>
  public class ObjectCollection : FRCollectionBase
  {
    public Base this[int index]
    {
      get { return List[index] as Base; }
      set { List[index] = value; }
    }

    public ObjectCollection() : base()
    {
    }

    public ObjectCollection(Base owner) : base(owner)
    {
    }
  }
}
