using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace FastReport.Utils
{
  /// <summary>
  /// Reads report objects from the XML written by <see cref="FRWriter"/>.
  /// </summary>
  public class FRReader : IDisposable
  {
    private XmlDocument doc;
    private XmlElement curItem;
    private Report report;
    private List<Fixup> fixups = new List<Fixup>();

    /// <summary>A reference read by name, set once all objects are read.</summary>
    private class Fixup
    {
      public string Name;
      public object Target;
      public PropertyInfo Property;
    }

    /// <summary>The report being read, used to resolve references by name.</summary>
    public Report Report { get { return report; } }

    /// <summary>The root element of the document.</summary>
    public XmlElement Root { get { return doc.DocumentElement; } }

    public FRReader(Report report)
    {
      this.report = report;
      doc = new XmlDocument();
    }

    /// <summary>Loads the document from a stream.</summary>
    public void Load(Stream stream)
    {
      doc.Load(stream);
      curItem = doc.DocumentElement;
    }

    public bool HasProperty(string name)
    {
      return curItem.HasAttribute(name);
    }

    public string ReadStr(string name)
    {
      return curItem.GetAttribute(name);
    }

    public int ReadInt(string name)
    {
      return (int)PropertyIO.FromText(ReadStr(name), typeof(int));
    }

    /// <summary>Reads obj from the current element, then its children from the child elements.</summary>
    public void Read(Base obj)
    {
      obj.Deserialize(this);
      XmlElement saveItem = curItem;
      try
      {
        foreach (XmlNode node in saveItem.ChildNodes)
        {
          XmlElement item = node as XmlElement;
          if (item == null)
            continue;
          Type type = PropertyIO.FindType(item.Name);
          if (type == null || !typeof(Base).IsAssignableFrom(type))
            throw new InvalidDataException("Unknown object type: " + item.Name);
          Base child = (Base)Activator.CreateInstance(type);
          curItem = item;
          Read(child);
          child.SetParent(obj);
        }
      }
      finally
      {
        curItem = saveItem;
      }
      obj.OnAfterRead();
    }

    /// <summary>Sets the properties of obj from the attributes of the current element.</summary>
    public void ReadProperties(object obj)
    {
      foreach (XmlAttribute attr in curItem.Attributes)
        SetProperty(obj, attr.Name, attr.Value);
    }

    private void SetProperty(object obj, string path, string value)
    {
      string[] parts = path.Split('.');
      object target = obj;
      for (int i = 0; i < parts.Length - 1 && target != null; i++)
      {
        PropertyInfo p = target.GetType().GetProperty(parts[i]);
        target = p == null ? null : p.GetValue(target, null);
      }
      if (target == null)
        return;
      // only stored properties are set; other attributes are read by the objects' own Deserialize
      PropertyInfo prop = PropertyIO.GetProperties(target.GetType()).Find(p => p.Name == parts[parts.Length - 1]);
      if (prop == null)
        return;
      if (PropertyIO.IsNested(prop.PropertyType))
      {
        Type type = PropertyIO.FindType(value);
        if (type == null)
          throw new InvalidDataException("Unknown type: " + value);
        prop.SetValue(target, Activator.CreateInstance(type), null);
      }
      else if (typeof(Base).IsAssignableFrom(prop.PropertyType))
      {
        if (value != "")
        {
          fixups.Add(new Fixup { Name = value, Target = target, Property = prop });
        }
      }
      else
        prop.SetValue(target, PropertyIO.FromText(value, prop.PropertyType), null);
    }

    /// <summary>Sets the references read by name to the first object of that name and of the property's type.</summary>
    public void ResolveFixups()
    {
      List<Base> all = new List<Base>();
      foreach (Base c in report.AllObjects)
        all.Add(c);
      foreach (Base c in report.Dictionary.AllObjects)
        all.Add(c);
      foreach (Fixup f in fixups)
      {
        Base obj = all.Find(c => c.Name == f.Name && f.Property.PropertyType.IsInstanceOfType(c));
        if (obj != null)
          f.Property.SetValue(f.Target, obj, null);
      }
      fixups.Clear();
    }

    public void Dispose()
    {
    }
  }
}
