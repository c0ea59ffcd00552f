using System.Collections.Generic;
using System.Xml;

namespace FastReport.Utils
{
  /// <summary>
  /// One node of the settings tree: a name, named string properties and child items.
  /// </summary>
  public class XmlItem
  {
    private readonly List<XmlItem> items = new List<XmlItem>();
    private readonly List<KeyValuePair<string, string>> props = new List<KeyValuePair<string, string>>();

    public string Name { get; set; } = "";

    public int Count
    {
      get { return items.Count; }
    }

    public XmlItem this[int index]
    {
      get { return items[index]; }
    }

    /// <summary>Adds a new unnamed child item.</summary>
    public XmlItem Add()
    {
      XmlItem item = new XmlItem();
      items.Add(item);
      return item;
    }

    public void Clear()
    {
      items.Clear();
    }

    /// <summary>Finds the child item of that name; one is added when there is none.</summary>
    public XmlItem FindItem(string name)
    {
      foreach (XmlItem item in items)
        if (item.Name == name)
          return item;
      XmlItem result = Add();
      result.Name = name;
      return result;
    }

    /// <summary>Gets a property; "" when it was never set.</summary>
    public string GetProp(string name)
    {
      foreach (KeyValuePair<string, string> prop in props)
        if (prop.Key == name)
          return prop.Value;
      return "";
    }

    public void SetProp(string name, string value)
    {
      for (int i = 0; i < props.Count; i++)
      {
        if (props[i].Key == name)
        {
          props[i] = new KeyValuePair<string, string>(name, value);
          return;
        }
      }
      props.Add(new KeyValuePair<string, string>(name, value));
    }

    // Names are kept in attributes (Item Name="..."; Prop Name="..." Value="..."), so any text can be a name.
    internal void Write(XmlWriter writer)
    {
      writer.WriteStartElement("Item");
      writer.WriteAttributeString("Name", Name);
      foreach (KeyValuePair<string, string> prop in props)
      {
        writer.WriteStartElement("Prop");
        writer.WriteAttributeString("Name", prop.Key);
        writer.WriteAttributeString("Value", prop.Value);
        writer.WriteEndElement();
      }
      foreach (XmlItem item in items)
        item.Write(writer);
      writer.WriteEndElement();
    }

    internal static XmlItem Read(XmlElement element)
    {
      XmlItem result = new XmlItem();
      result.Name = element.GetAttribute("Name");
      foreach (XmlNode node in element.ChildNodes)
      {
        XmlElement child = node as XmlElement;
        if (child == null)
          continue;
        if (child.Name == "Prop")
          result.SetProp(child.GetAttribute("Name"), child.GetAttribute("Value"));
        else if (child.Name == "Item")
          result.items.Add(Read(child));
      }
      return result;
    }
  }
}
