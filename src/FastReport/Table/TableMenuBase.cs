using System;
using System.Drawing;
using FastReport.Design;
using FastReport.DevComponents.DotNetBar;

namespace FastReport.Table
{
  /// <summary>
  /// Base of the context menus of table and matrix cells: a menu item whose sub-items are the commands;
  /// a command changes the object and then calls <see cref="ApplyChanges"/>.
  /// </summary>
  internal class TableMenuBase : ButtonItem
  {
    protected Designer designer;

    /// <summary>Creates a command item.</summary>
    protected ButtonItem CreateButton(Image image, string text, EventHandler click)
    {
      ButtonItem item = new ButtonItem();
      item.Image = image;
      item.Text = text;
      if (click != null)
        item.Click += click;
      return item;
    }

    /// <summary>Tells the designer the object was changed.</summary>
    protected virtual void ApplyChanges()
    {
      designer.SetModified(null, "Change");
    }

    /// <summary>Gets a context menu bar that shows this menu.</summary>
    public ContextMenuBar CreateContextMenu()
    {
      ContextMenuBar menu = new ContextMenuBar();
      menu.Items.Add(this);
      return menu;
    }

    public TableMenuBase(Designer designer)
    {
      this.designer = designer;
    }
  }
}
