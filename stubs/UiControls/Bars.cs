// Stand-in for the outside UI controls library (namespace FastReport.DevComponents.DotNetBar), written from the project's
// callers: bars, items and menus over WinForms' ToolStrip, ToolStripMenuItem and ToolStripDropDown.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace FastReport.DevComponents.DotNetBar
{
  public enum eDotNetBarStyle { OfficeXP, Office2003, VS2005, Office2007, StyleManagerControlled }
  public enum eBarType { Toolbar, MenuBar, StatusBar }

  /// <summary>A key combination; the values are those of <see cref="Keys"/>.</summary>
  public enum eShortcut
  {
    None = 0,
    F1 = Keys.F1,
    CtrlA = Keys.Control | Keys.A,
    CtrlF = Keys.Control | Keys.F,
    CtrlH = Keys.Control | Keys.H,
    CtrlO = Keys.Control | Keys.O,
    CtrlP = Keys.Control | Keys.P,
    CtrlS = Keys.Control | Keys.S,
    CtrlY = Keys.Control | Keys.Y,
    CtrlZ = Keys.Control | Keys.Z,
    CtrlShiftS = Keys.Control | Keys.Shift | Keys.S,
  }

  public class PopupOpenEventArgs : EventArgs
  {
  }

  /// <summary>An item of a bar or menu; it shows itself through a WinForms tool strip item.</summary>
  public class BaseItem : Component
  {
    internal readonly ToolStripItem StripItem;
    internal SubItemsCollection Collection;
    private ToolStripSeparator separator;
    private bool beginGroup;

    public event EventHandler Click;

    protected BaseItem(ToolStripItem stripItem)
    {
      StripItem = stripItem;
      stripItem.Click += (s, e) => OnClick(e);
    }

    protected virtual void OnClick(EventArgs e)
    {
      Click?.Invoke(this, e);
    }

    public string Name
    {
      get { return StripItem.Name; }
      set { StripItem.Name = value; }
    }

    public string Text
    {
      get { return StripItem.Text; }
      set { StripItem.Text = value; }
    }

    public object Tag { get; set; }

    public string Tooltip
    {
      get { return StripItem.ToolTipText; }
      set { StripItem.ToolTipText = value; }
    }

    public bool Enabled
    {
      get { return StripItem.Enabled; }
      set { StripItem.Enabled = value; }
    }

    public bool Visible
    {
      get { return StripItem.Available; }
      set
      {
        StripItem.Available = value;
        if (separator != null)
          separator.Available = value;
      }
    }

    /// <summary>Draws a separator before this item.</summary>
    public bool BeginGroup
    {
      get { return beginGroup; }
      set
      {
        beginGroup = value;
        Collection?.Rebuild();
      }
    }

    /// <summary>The item's place on its bar or menu.</summary>
    public Rectangle Bounds
    {
      get { return StripItem.Bounds; }
    }

    internal ToolStripSeparator Separator
    {
      get { return separator ?? (separator = new ToolStripSeparator { Available = StripItem.Available }); }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        StripItem.Dispose();
        separator?.Dispose();
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>The items of a bar, menu or item; shown (with a separator before each BeginGroup item) in a tool strip's items.</summary>
  public class SubItemsCollection : IEnumerable<BaseItem>
  {
    private readonly List<BaseItem> list = new List<BaseItem>();
    private readonly ToolStripItemCollection shown;
    private readonly Bar bar;

    internal SubItemsCollection(ToolStripItemCollection shown, Bar bar)
    {
      this.shown = shown;
      this.bar = bar;
    }

    public int Count
    {
      get { return list.Count; }
    }

    public BaseItem this[int index]
    {
      get { return list[index]; }
    }

    public void Add(BaseItem item)
    {
      Insert(list.Count, item);
    }

    public void AddRange(BaseItem[] items)
    {
      foreach (BaseItem item in items)
        Take(list.Count, item);
      Rebuild();
    }

    public void Insert(int index, BaseItem item)
    {
      Take(index, item);
      Rebuild();
    }

    public int IndexOf(BaseItem item)
    {
      return list.IndexOf(item);
    }

    public bool Contains(BaseItem item)
    {
      return list.Contains(item);
    }

    public void Remove(BaseItem item)
    {
      if (list.Remove(item))
      {
        item.Collection = null;
        Rebuild();
      }
    }

    public void RemoveAt(int index)
    {
      Remove(list[index]);
    }

    public void Clear()
    {
      foreach (BaseItem item in list)
        item.Collection = null;
      list.Clear();
      Rebuild();
    }

    public IEnumerator<BaseItem> GetEnumerator()
    {
      return list.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    private void Take(int index, BaseItem item)
    {
      if (item.Collection != null && item.Collection != this)
        item.Collection.Remove(item);
      else
        list.Remove(item);
      item.Collection = this;
      list.Insert(Math.Min(index, list.Count), item);
    }

    internal void Rebuild()
    {
      if (shown != null)
        ShowIn(shown);
    }

    /// <summary>Puts the items (taking them from where they are shown) into the given tool strip items.</summary>
    internal void ShowIn(ToolStripItemCollection shown)
    {
      shown.Clear();
      foreach (BaseItem item in list)
      {
        if (item.BeginGroup && shown.Count > 0)
          shown.Add(item.Separator);
        // a toolbar button shows its image alone, a menu item its image and text
        if (bar != null && !bar.MenuBar && item.StripItem.Image != null && item.StripItem is ToolStripMenuItem)
          item.StripItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
        shown.Add(item.StripItem);
      }
    }
  }

  /// <summary>An item that opens its sub-items as a drop-down menu.</summary>
  public class PopupItem : BaseItem
  {
    private ContextMenuStrip popup;

    public event DotNetBarManager.PopupOpenEventHandler PopupOpen;

    public PopupItem() : base(new PopupStripItem())
    {
      SubItems = new SubItemsCollection(MenuItem.DropDownItems, null);
      MenuItem.DropDown.Opening += DropDown_Opening;
    }

    internal ToolStripMenuItem MenuItem
    {
      get { return (ToolStripMenuItem)StripItem; }
    }

    public SubItemsCollection SubItems { get; }

    private void DropDown_Opening(object sender, CancelEventArgs e)
    {
      OnPopupOpen(new PopupOpenEventArgs());
      // a menu left without items is not shown
      e.Cancel = MenuItem.DropDownItems.Count == 0;
    }

    protected virtual void OnPopupOpen(PopupOpenEventArgs e)
    {
      PopupOpen?.Invoke(this, e);
    }

    /// <summary>Shows the sub-items as a popup menu at the given screen point; they go back to this item's menu on closing.</summary>
    public void PopupMenu(Point screenPosition)
    {
      OnPopupOpen(new PopupOpenEventArgs());
      if (popup == null)
      {
        popup = new ContextMenuStrip();
        popup.Closed += (s, e) => SubItems.Rebuild();
      }
      SubItems.ShowIn(popup.Items);
      if (popup.Items.Count > 0)
        popup.Show(screenPosition);
    }
  }

  /// <summary>The menu item of a <see cref="PopupItem"/>. On a toolbar an item with sub-items is a split button: its body
  /// clicks, its arrow opens the sub-items.</summary>
  internal class PopupStripItem : ToolStripMenuItem
  {
    private const int ArrowWidth = 12;
    private bool onArrow;

    private bool Split
    {
      get
      {
        Bar bar = Owner as Bar;
        return bar != null && !bar.MenuBar && HasDropDownItems && !IsOnDropDown;
      }
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      onArrow = Split && e.X >= Width - ArrowWidth;
      if (!Split || onArrow)
        base.OnMouseDown(e);
    }

    protected override void OnClick(EventArgs e)
    {
      bool arrow = onArrow;
      onArrow = false;
      if (!arrow)
        base.OnClick(e);
    }

    public override Size GetPreferredSize(Size constrainingSize)
    {
      Size size = base.GetPreferredSize(constrainingSize);
      if (Split)
        size.Width += ArrowWidth;
      return size;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (Split)
      {
        int x = Width - ArrowWidth / 2 - 2, y = Height / 2;
        e.Graphics.FillPolygon(Enabled ? Brushes.Black : Brushes.Gray, new[] { new Point(x - 3, y - 1), new Point(x + 3, y - 1), new Point(x, y + 2) });
      }
    }
  }

  /// <summary>A button or menu item: text, image, check mark, shortcut keys and sub-items.</summary>
  public class ButtonItem : PopupItem
  {
    public ButtonItem()
    {
      Shortcuts = new ShortcutsCollection(this);
    }

    public Image Image
    {
      get { return StripItem.Image; }
      set { StripItem.Image = value; }
    }

    public bool Checked
    {
      get { return MenuItem.Checked; }
      set { MenuItem.Checked = value; }
    }

    /// <summary>A click flips Checked before the Click handlers run.</summary>
    public bool AutoCheckOnClick
    {
      get { return MenuItem.CheckOnClick; }
      set { MenuItem.CheckOnClick = value; }
    }

    /// <summary>The keys that click this item.</summary>
    public ShortcutsCollection Shortcuts { get; }

    /// <summary>The shortcut text shown instead of that of <see cref="Shortcuts"/>.</summary>
    public string AlternateShortCutText
    {
      get { return MenuItem.ShortcutKeyDisplayString; }
      set { MenuItem.ShortcutKeyDisplayString = value; }
    }
  }

  /// <summary>The shortcuts of a <see cref="ButtonItem"/>; the first one is handled (and shown) by its menu item.</summary>
  public class ShortcutsCollection : Collection<eShortcut>
  {
    private readonly ButtonItem owner;

    internal ShortcutsCollection(ButtonItem owner)
    {
      this.owner = owner;
    }

    protected override void InsertItem(int index, eShortcut item)
    {
      base.InsertItem(index, item);
      owner.MenuItem.ShortcutKeys = (Keys)this[0];
    }
  }

  /// <summary>A toolbar or menu bar: a tool strip whose items are <see cref="BaseItem"/>s.</summary>
  [ToolboxItem(false)]
  public class Bar : ToolStrip
  {
    private bool menuBar;
    private int dockLine;

    public Bar() : this(true)
    {
    }

    internal Bar(bool shown)
    {
      Items = new SubItemsCollection(shown ? base.Items : null, this);
      Renderer = new BarRenderer();
      ShowItemToolTips = true;
    }

    public new SubItemsCollection Items { get; }

    /// <summary>A menu bar shows its items' text and has no grip.</summary>
    public bool MenuBar
    {
      get { return menuBar; }
      set
      {
        menuBar = value;
        GripStyle = value ? ToolStripGripStyle.Hidden : ToolStripGripStyle.Visible;
      }
    }

    public eBarType BarType { get; set; }

    public eDotNetBarStyle Style { get; set; }

    /// <summary>The row of its dock site that the bar sits in.</summary>
    public int DockLine
    {
      get { return dockLine; }
      set
      {
        dockLine = value;
        Parent?.PerformLayout();
      }
    }

    private class BarRenderer : ToolStripProfessionalRenderer
    {
      // a checked button on the bar itself is drawn pressed (a menu's drop-down draws its own check mark)
      protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
      {
        base.OnRenderMenuItemBackground(e);
        ToolStripMenuItem item = e.Item as ToolStripMenuItem;
        if (item != null && item.Checked && !item.IsOnDropDown)
        {
          Rectangle r = new Rectangle(0, 0, item.Width - 1, item.Height - 1);
          using (Brush brush = new SolidBrush(Color.FromArgb(60, SystemColors.Highlight)))
            e.Graphics.FillRectangle(brush, r);
          e.Graphics.DrawRectangle(SystemPens.Highlight, r);
        }
      }
    }
  }

  /// <summary>A bar that is never shown itself: its items open as popup menus.</summary>
  [ToolboxItem(false)]
  public class ContextMenuBar : Bar
  {
    public ContextMenuBar() : base(false)
    {
      Visible = false;
    }

    /// <summary>A right click on the control opens the sub-items of the given item at the mouse.</summary>
    public void SetContextMenuEx(Control control, BaseItem item)
    {
      control.MouseUp += (s, e) =>
      {
        if (e.Button == MouseButtons.Right && item is PopupItem)
          (item as PopupItem).PopupMenu(control.PointToScreen(e.Location));
      };
    }
  }

  /// <summary>A combo box on a bar.</summary>
  public class ComboBoxItem : BaseItem
  {
    public ComboBoxItem() : base(new ToolStripControlHost(new global::DevComponents.DotNetBar.ComboBoxEx()))
    {
    }

    public global::DevComponents.DotNetBar.ComboBoxEx ComboBoxEx
    {
      get { return (global::DevComponents.DotNetBar.ComboBoxEx)((ToolStripControlHost)StripItem).Control; }
    }

    public int ComboWidth
    {
      get { return StripItem.Width; }
      set { StripItem.Width = value; }
    }

    public int DropDownHeight
    {
      get { return ComboBoxEx.DropDownHeight; }
      set { ComboBoxEx.DropDownHeight = value; }
    }
  }

  /// <summary>Holds the dock sites of a window's bars.</summary>
  public class DotNetBarManager : Component
  {
    public delegate void PopupOpenEventHandler(object sender, PopupOpenEventArgs e);

    /// <summary>The strip at the top of the window that holds the toolbars, one row per DockLine.</summary>
    public DockSite ToolbarTopDockSite { get; } = new DockSite { Dock = DockStyle.Top };

    public eDotNetBarStyle Style { get; set; }
  }

  /// <summary>Lays out its bars left to right in rows, ordered by their DockLine, and takes the height of the rows.</summary>
  [ToolboxItem(false)]
  public class DockSite : Panel
  {
    protected override void OnControlAdded(ControlEventArgs e)
    {
      e.Control.Dock = DockStyle.None;
      base.OnControlAdded(e);
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);
      PerformLayout();
    }

    protected override void OnLayout(LayoutEventArgs levent)
    {
      base.OnLayout(levent);
      // a hidden site can't tell which of its bars are hidden
      if (!Visible)
        return;
      List<Control> bars = Controls.Cast<Control>().Where(c => c.Visible).OrderBy(LineOf).ToList();
      int y = 0;
      for (int i = 0; i < bars.Count;)
      {
        int line = LineOf(bars[i]), x = 0, height = 0;
        for (; i < bars.Count && LineOf(bars[i]) == line; i++)
        {
          Size size = bars[i].GetPreferredSize(Size.Empty);
          bars[i].SetBounds(x, y, size.Width, size.Height);
          x += size.Width;
          height = Math.Max(height, size.Height);
        }
        y += height;
      }
      if (Height != y)
        Height = y;
    }

    private static int LineOf(Control c)
    {
      return c is Bar ? (c as Bar).DockLine : 0;
    }
  }
}
