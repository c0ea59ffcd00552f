using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using FastReport.Utils;

namespace FastReport
{
  /// <summary>
  /// The base of every report object: a name, a parent, child objects, flags and restrictions,
  /// and its storage in a report file.
  /// </summary>
  public abstract partial class Base : Component
  {
    private string name = "";
    internal Base parent;
    private Flags flags;
    private Restrictions restrictions;

    /// <summary>The object's name, unique in its report.</summary>
    public string Name
    {
      get { return name; }
      set { name = value ?? ""; }
    }

    /// <summary>Restrictions set by the report author.</summary>
    public Restrictions Restrictions
    {
      get { return restrictions; }
      set { restrictions = value; }
    }

    /// <summary>What the designer may do with this object.</summary>
    [Browsable(false)]
    public Flags Flags
    {
      get { return flags; }
      set { flags = value; }
    }

    /// <summary>The object this one lies in.</summary>
    [Browsable(false)]
    public Base Parent
    {
      get { return parent; }
      set { SetParent(value); }
    }

    /// <summary>The report this object belongs to.</summary>
    [Browsable(false)]
    public Report Report
    {
      get
      {
        Base b = this;
        while (b != null && !(b is Report))
          b = b.parent;
        return b as Report;
      }
    }

    /// <summary>The page this object lies on.</summary>
    [Browsable(false)]
    public PageBase Page
    {
      get
      {
        Base b = this;
        while (b != null && !(b is PageBase))
          b = b.parent;
        return b as PageBase;
      }
    }

    /// <summary>Whether the object comes from an ancestor report; inherited reports are not used here.</summary>
    [Browsable(false)]
    public bool IsAncestor
    {
      get { return false; }
    }

    /// <summary>The class name, used as the element name in a report file.</summary>
    [Browsable(false)]
    public string ClassName
    {
      get { return GetType().Name; }
    }

    /// <summary>The name stem of new objects of this class: "Text" for TextObject, "Data" for DataBand.</summary>
    [Browsable(false)]
    public virtual string BaseName
    {
      get
      {
        string s = ClassName;
        foreach (string suffix in new string[] { "Object", "Band", "Base" })
          if (s.EndsWith(suffix) && s.Length > suffix.Length)
            return s.Substring(0, s.Length - suffix.Length);
        return s;
      }
    }

    /// <summary>The object's place among its parent's children.</summary>
    [Browsable(false)]
    public int ZOrder
    {
      get { return parent == null ? 0 : parent.GetChildOrder(this); }
      set { if (parent != null) parent.SetChildOrder(this, value); }
    }

    /// <summary>The direct children.</summary>
    [Browsable(false)]
    public ObjectCollection ChildObjects
    {
      get
      {
        ObjectCollection list = new ObjectCollection();
        GetChildObjects(list);
        return list;
      }
    }

    /// <summary>All objects lying in this one, at any depth.</summary>
    [Browsable(false)]
    public ObjectCollection AllObjects
    {
      get
      {
        ObjectCollection list = new ObjectCollection();
        EnumObjects(this, list);
        return list;
      }
    }

    private static void EnumObjects(Base c, ObjectCollection list)
    {
      foreach (Base child in c.ChildObjects)
      {
        list.Add(child);
        EnumObjects(child, list);
      }
    }

    public bool HasFlag(Flags flag)
    {
      return (flags & flag) != 0;
    }

    public bool HasRestriction(Restrictions restriction)
    {
      return (restrictions & restriction) != 0;
    }

    /// <summary>The list of the children, for an object that keeps them all in one list (else null).</summary>
    internal virtual FRCollectionBase ChildList
    {
      get { return null; }
    }

    /// <summary>Adds the direct children to list.</summary>
    public virtual void GetChildObjects(ObjectCollection list)
    {
      if (ChildList != null)
        foreach (Base c in ChildList)
          list.Add(c);
    }

    public virtual bool CanContain(Base child)
    {
      return false;
    }

    public virtual void AddChild(Base child)
    {
      if (ChildList != null)
        ChildList.Add(child);
    }

    public virtual void RemoveChild(Base child)
    {
      if (ChildList != null)
        ChildList.Remove(child);
    }

    public virtual int GetChildOrder(Base child)
    {
      return ChildObjects.IndexOf(child);
    }

    public virtual void SetChildOrder(Base child, int order)
    {
    }

    /// <summary>Makes this object the parent of child, taking it out of its former parent.</summary>
    internal void Adopt(Base child)
    {
      if (child.parent != null && child.parent != this)
        child.parent.RemoveChild(child);
      child.parent = this;
    }

    /// <summary>Sets a child kept in a property of this object (a band of a page, the child band of a band...).</summary>
    protected void SetChild<T>(ref T field, T value) where T : Base
    {
      if (field == value)
        return;
      if (field != null && field.parent == this)
        field.parent = null;
      if (value != null)
        Adopt(value);
      field = value;
    }

    /// <summary>The children written to a report file.</summary>
    internal virtual IEnumerable<Base> GetSerializedChildren()
    {
      List<Base> result = new List<Base>();
      foreach (Base c in ChildObjects)
        result.Add(c);
      return result;
    }

    /// <summary>Moves the object into another parent (null takes it out).</summary>
    public void SetParent(Base value)
    {
      if (value == parent)
        return;
      if (value != null && !value.CanContain(this))
        throw new InvalidOperationException(value.ClassName + " cannot contain " + ClassName);
      if (parent != null)
        parent.RemoveChild(this);
      parent = null;
      if (value != null)
      {
        value.AddChild(this);
        parent = value;
      }
    }

    /// <summary>Called by the reader once the object and its children are read.</summary>
    internal virtual void OnAfterRead()
    {
    }

    /// <summary>Writes the object's properties; children are written by the writer.</summary>
    public virtual void Serialize(FRWriter writer)
    {
      writer.WriteProperties(this, writer.DiffObject, "");
    }

    /// <summary>Reads the object's properties; children are read by the reader.</summary>
    public virtual void Deserialize(FRReader reader)
    {
      reader.ReadProperties(this);
    }

    /// <summary>Copies the stored properties of source (its name aside) to this object.</summary>
    public virtual void Assign(Base source)
    {
      foreach (PropertyInfo p in PropertyIO.GetProperties(GetType()))
      {
        if (p.Name == "Name" || !p.DeclaringType.IsInstanceOfType(source))
          continue;
        object value = p.GetValue(source, null);
        if (value != null && PropertyIO.IsNested(p.PropertyType))
        {
          MethodInfo clone = value.GetType().GetMethod("Clone", Type.EmptyTypes);
          value = clone != null ? clone.Invoke(value, null) : value;
        }
        else if (value is FloatCollection)
          value = FloatCollection.Parse(value.ToString());
        p.SetValue(this, value, null);
      }
    }

    /// <summary>Copies source's properties and a copy of its children.</summary>
    public void AssignAll(Base source)
    {
      Clear();
      Assign(source);
      foreach (Base child in source.ChildObjects)
      {
        Base copy = (Base)Activator.CreateInstance(child.GetType());
        copy.AssignAll(child);
        copy.Name = child.Name;
        copy.SetParent(this);
      }
    }

    /// <summary>Gives the object a name not used in its report: BaseName plus the first free number.</summary>
    public void CreateUniqueName()
    {
      Report report = Report;
      if (report == null)
        return;
      HashSet<string> names = new HashSet<string>();
      foreach (Base c in report.AllObjects)
        if (c != this)
          names.Add(c.Name);
      foreach (Base c in report.Dictionary.AllObjects)
        if (c != this)
          names.Add(c.Name);
      int i = 1;
      while (names.Contains(BaseName + i.ToString()))
        i++;
      Name = BaseName + i.ToString();
    }

    /// <summary>Finds an object by name among this one's objects.</summary>
    public virtual Base FindObject(string name)
    {
      foreach (Base c in AllObjects)
        if (c.Name == name)
          return c;
      return null;
    }

    /// <summary>Removes and disposes the children.</summary>
    public virtual void Clear()
    {
      foreach (Base c in ChildObjects)
      {
        c.SetParent(null);
        c.Dispose();
      }
    }

    /// <summary>Deletes the object from its parent.</summary>
    public virtual void Delete()
    {
      SetParent(null);
      Dispose();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        foreach (Base c in ChildObjects)
          c.Dispose();
      }
      base.Dispose(disposing);
    }

    public override string ToString()
    {
      return Name == "" ? ClassName : Name;
    }
  }
}
