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
        owner.Adopt((Base)value);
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

    /// <summary>The first object of the given name, or null.</summary>
    public Base FindByName(string name)
    {
      foreach (Base c in this)
        if (c.Name == name)
          return c;
      return null;
    }

    /// <summary>Moves value to index, kept within the list; nothing when value is not in it.</summary>
    public void SetOrder(Base value, int index)
    {
      if (!Contains(value))
        return;
      if (index > Count - 1)
        index = Count - 1;
      if (index < 0)
        index = 0;
      Remove(value);
      Insert(index, value);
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
