using System;
using System.Collections.Generic;
using System.Drawing;

namespace FastReport.Utils
{
  /// <summary>
  /// One node of the registry tree: a group (Items) or a registered type (Object), with its text (a resource key or
  /// plain text) and image.
  /// </summary>
  public class ObjectInfo
  {
    public string Name { get; set; } = "";
    public string Text { get; set; } = "";
    public Type Object { get; set; }
    public Image Image { get; set; }
    public List<ObjectInfo> Items { get; } = new List<ObjectInfo>();

    /// <summary>The child of that name, or null.</summary>
    internal ObjectInfo FindItem(string name)
    {
      foreach (ObjectInfo item in Items)
        if (item.Name == name)
          return item;
      return null;
    }

    /// <summary>Adds all nodes below this one, depth-first, to the list.</summary>
    public void EnumItems(List<ObjectInfo> list)
    {
      foreach (ObjectInfo item in Items)
      {
        list.Add(item);
        item.EnumItems(list);
      }
    }
  }

  /// <summary>
  /// The registry through which the program finds its report objects, bands, exports and data connections: a tree
  /// whose groups are named by comma paths ("ReportPage", "ReportPage,Shapes"). The program registers what it holds when
  /// a report or the designer is first used (App.Export.Excel.Bootstrap.Initialize).
  /// </summary>
  public static class RegisteredObjects
  {
    public static readonly ObjectInfo Objects = new ObjectInfo();

    /// <summary>Gets the node of a comma path, adding the missing groups on the way.</summary>
    private static ObjectInfo GetPath(string path)
    {
      ObjectInfo node = Objects;
      if (String.IsNullOrEmpty(path))
        return node;
      foreach (string name in path.Split(','))
      {
        ObjectInfo child = node.FindItem(name);
        if (child == null)
        {
          child = new ObjectInfo();
          child.Name = name;
          child.Text = name;
          node.Items.Add(child);
        }
        node = child;
      }
      return node;
    }

    /// <summary>
    /// Registers a type in the group of the given path ("" for the top). Its text defaults to the resource key
    /// "Objects," + the type's name. A type registered again in the same group is not added twice: its entry is updated.
    /// </summary>
    public static ObjectInfo Add(Type obj, string category, int imageIndex, string text = null)
    {
      ObjectInfo group = GetPath(category);
      ObjectInfo info = group.FindItem(obj.Name);
      if (info == null || info.Object != obj)
      {
        info = new ObjectInfo();
        info.Name = obj.Name;
        group.Items.Add(info);
      }
      info.Object = obj;
      info.Text = text ?? "Objects," + obj.Name;
      info.Image = imageIndex >= 0 ? Res.GetImage(imageIndex) : null;
      return info;
    }

    /// <summary>Registers a group (e.g. a sub-menu of the Insert menu) with its text and image.</summary>
    public static ObjectInfo AddCategory(string path, int imageIndex, string text)
    {
      ObjectInfo info = GetPath(path);
      info.Text = text;
      info.Image = imageIndex >= 0 ? Res.GetImage(imageIndex) : null;
      return info;
    }

    /// <summary>The first node (depth-first) registered for the exact type of the object, or null.</summary>
    public static ObjectInfo FindObject(object obj)
    {
      List<ObjectInfo> list = new List<ObjectInfo>();
      Objects.EnumItems(list);
      foreach (ObjectInfo info in list)
        if (info.Object == obj.GetType())
          return info;
      return null;
    }

    public static ObjectInfo FindObjectInfo(object obj)
    {
      return FindObject(obj);
    }

    /// <summary>The display text of an object's registered type; its type name when it is not registered.</summary>
    public static string GetItemText(object obj)
    {
      ObjectInfo info = FindObject(obj);
      return info == null ? obj.GetType().Name : Res.TryGet(info.Text);
    }
  }
}
