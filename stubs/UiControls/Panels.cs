// Stand-in for the outside UI controls library (namespaces FastReport.DevComponents.DotNetBar and .Editors), written from
// the project's callers: tab control, panels, shadow painter, and the names shared with DevComponents.DotNetBar.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace FastReport.DevComponents.DotNetBar
{
  [Flags]
  public enum eBorderSide { None = 0, Left = 1, Right = 2, Top = 4, Bottom = 8, All = 15 }
  public enum eTabStripStyle { Flat, Office2003, VS2005, SimulatedTheme, Office2007Document }
  public enum eOffice2007ColorScheme { Blue, Black, Silver, VistaGlass }

  public class Office2007Form : global::DevComponents.DotNetBar.Office2007Form
  {
  }

  /// <summary>A scrolling panel.</summary>
  public class PanelX : Panel
  {
    public eDotNetBarStyle ColorSchemeStyle { get; set; }
    public eOffice2007ColorScheme Office2007ColorTable { get; set; }
    public bool FastScrolling { get; set; }
  }

  public class ShadowPaintInfo
  {
    public Graphics Graphics { get; set; }
    public Rectangle Rectangle { get; set; }
    public int Size { get; set; }
  }

  public static class ShadowPainter
  {
    /// <summary>Draws a shadow, fading out over Size pixels, along the right and bottom of the rectangle.</summary>
    public static void Paint2(ShadowPaintInfo info)
    {
      Rectangle r = info.Rectangle;
      for (int i = 0; i < info.Size; i++)
      {
        using (Pen pen = new Pen(Color.FromArgb(64 * (info.Size - i) / info.Size, Color.Black)))
        {
          info.Graphics.DrawLine(pen, r.Right + i, r.Top + i + 1, r.Right + i, r.Bottom + i);
          info.Graphics.DrawLine(pen, r.Left + i + 1, r.Bottom + i, r.Right + i - 1, r.Bottom + i);
        }
      }
    }
  }

  /// <summary>The page of a tab: it draws its border on the sides its Style names.</summary>
  [ToolboxItem(false)]
  public class TabControlPanel : Panel
  {
    public TabItem TabItem { get; set; }
    public ElementStyle Style { get; } = new ElementStyle();

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      using (Pen pen = new Pen(Style.BorderColor.Color.IsEmpty ? SystemColors.ControlDark : Style.BorderColor.Color))
      {
        int right = Width - 1, bottom = Height - 1;
        if ((Style.BorderSide & eBorderSide.Left) != 0) e.Graphics.DrawLine(pen, 0, 0, 0, bottom);
        if ((Style.BorderSide & eBorderSide.Top) != 0) e.Graphics.DrawLine(pen, 0, 0, right, 0);
        if ((Style.BorderSide & eBorderSide.Right) != 0) e.Graphics.DrawLine(pen, right, 0, right, bottom);
        if ((Style.BorderSide & eBorderSide.Bottom) != 0) e.Graphics.DrawLine(pen, 0, bottom, right, bottom);
      }
    }
  }

  /// <summary>A tab: a button on its tab control's strip that shows the attached control.</summary>
  public class TabItem : Component
  {
    internal readonly ToolStripButton Button = new ToolStripButton();

    public TabItem()
    {
      Button.Click += (s, e) => Parent.SelectedTab = this;
    }

    public string Text
    {
      get { return Button.Text; }
      set { Button.Text = value; }
    }

    public Control AttachedControl { get; set; }

    public TabControl Parent { get; internal set; }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        Button.Dispose();
      base.Dispose(disposing);
    }
  }

  /// <summary>The tabs of a <see cref="TabControl"/>; the first one added is selected, a removed one takes its page along.</summary>
  public class TabsCollection : Collection<TabItem>
  {
    private readonly TabControl owner;

    internal TabsCollection(TabControl owner)
    {
      this.owner = owner;
    }

    protected override void InsertItem(int index, TabItem item)
    {
      base.InsertItem(index, item);
      item.Parent = owner;
      owner.Strip.Items.Insert(index, item.Button);
      if (owner.SelectedTab == null)
        owner.SelectedTab = item;
    }

    protected override void RemoveItem(int index)
    {
      TabItem item = this[index];
      base.RemoveItem(index);
      owner.Strip.Items.Remove(item.Button);
      if (item.AttachedControl != null)
        owner.Controls.Remove(item.AttachedControl);
      item.Parent = null;
      if (owner.SelectedTab == item)
        owner.SelectedTab = Count > 0 ? this[Math.Min(index, Count - 1)] : null;
    }
  }

  /// <summary>Tabs on a strip at the top; the selected tab's panel fills the rest, the others are hidden.</summary>
  [ToolboxItem(false)]
  public class TabControl : Control
  {
    internal readonly ToolStrip Strip = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
    private TabItem selectedTab;

    public TabControl()
    {
      Tabs = new TabsCollection(this);
      Controls.Add(Strip);
    }

    public TabsCollection Tabs { get; }

    public eTabStripStyle Style { get; set; }

    /// <summary>Raised when another tab is selected.</summary>
    public event EventHandler SelectedTabChanged;

    public TabItem SelectedTab
    {
      get { return selectedTab; }
      set
      {
        bool changed = selectedTab != value;
        selectedTab = value;
        foreach (TabItem tab in Tabs)
        {
          tab.Button.Checked = tab == value;
          if (tab.AttachedControl != null)
            tab.AttachedControl.Visible = tab == value;
        }
        // the shown panel goes on top of the z-order, so it is docked after the strip
        value?.AttachedControl?.BringToFront();
        if (changed)
          SelectedTabChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    /// <summary>Gives a tab's panel the plain look: a border all round.</summary>
    public void ApplyDefaultPanelStyle(TabControlPanel panel)
    {
      panel.Style.BorderSide = eBorderSide.All;
      panel.Style.BorderColor.Color = SystemColors.ControlDark;
    }

    protected override void OnControlAdded(ControlEventArgs e)
    {
      base.OnControlAdded(e);
      if (e.Control != Strip)
      {
        e.Control.Visible = selectedTab != null && selectedTab.AttachedControl == e.Control;
        if (e.Control.Visible)
          e.Control.BringToFront();
      }
    }
  }
}

namespace FastReport.DevComponents.Editors
{
  /// <summary>An entry of a combo box: text and an object of the caller's.</summary>
  public class ComboItem
  {
    public string Text { get; set; }
    public object Tag { get; set; }

    public override string ToString()
    {
      return Text;
    }
  }
}
