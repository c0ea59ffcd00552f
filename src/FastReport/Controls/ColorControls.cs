using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FastReport.Controls
{
  /// <summary>A drop-down list of colors (Transparent and the web colors); a color not in the list is added when set.</summary>
  [ToolboxItem(false)]
  public class ColorComboBox : ComboBox
  {
    private bool showColorName;

    /// <summary>Occurs when the user picks a color.</summary>
    public event EventHandler ColorSelected;

    /// <summary>Draws the color's name after its swatch.</summary>
    public bool ShowColorName
    {
      get { return showColorName; }
      set { showColorName = value; Invalidate(); }
    }

    /// <summary>The selected color (Transparent if none).</summary>
    public Color Color
    {
      get { return SelectedItem is Color ? (Color)SelectedItem : Color.Transparent; }
      set
      {
        int index = -1;
        for (int i = 0; i < Items.Count; i++)
        {
          if (((Color)Items[i]).ToArgb() == value.ToArgb())
          {
            index = i;
            break;
          }
        }
        if (index == -1)
          index = Items.Add(value);
        SelectedIndex = index;
      }
    }

    protected override void OnSelectionChangeCommitted(EventArgs e)
    {
      base.OnSelectionChangeCommitted(e);
      if (ColorSelected != null)
        ColorSelected(this, EventArgs.Empty);
    }

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
      e.DrawBackground();
      if (e.Index >= 0)
      {
        Color color = (Color)Items[e.Index];
        Rectangle swatch = new Rectangle(e.Bounds.Left + 2, e.Bounds.Top + 2, showColorName ? 22 : e.Bounds.Width - 5, e.Bounds.Height - 5);
        using (Brush brush = new SolidBrush(color))
          e.Graphics.FillRectangle(brush, swatch);
        e.Graphics.DrawRectangle(Pens.Gray, swatch);
        if (showColorName)
          TextRenderer.DrawText(e.Graphics, color.IsNamedColor ? color.Name : "#" + color.ToArgb().ToString("X8"), e.Font,
            new Point(swatch.Right + 4, e.Bounds.Top + 1), e.ForeColor);
      }
      e.DrawFocusRectangle();
    }

    public ColorComboBox()
    {
      DrawMode = DrawMode.OwnerDrawFixed;
      DropDownStyle = ComboBoxStyle.DropDownList;
      Items.Add(Color.Transparent);
      foreach (KnownColor known in Enum.GetValues(typeof(KnownColor)))
      {
        Color c = Color.FromKnownColor(known);
        if (!c.IsSystemColor && c.A == 255)
          Items.Add(c);
      }
    }
  }

  /// <summary>
  /// A tool strip split button that applies a color: the button applies DefaultColor, the drop-down picks
  /// a new DefaultColor and applies it. SelectedColor is the color shown for the current selection.
  /// </summary>
  [ToolboxItem(false)]
  public class ToolStripColorButton : ToolStripSplitButton
  {
    private static readonly Color[] colors = new Color[] {
      Color.Black, Color.Gray, Color.Silver, Color.White, Color.Maroon, Color.Red, Color.Olive, Color.Yellow,
      Color.Green, Color.Lime, Color.Teal, Color.Aqua, Color.Navy, Color.Blue, Color.Purple, Color.Fuchsia };
    private Color defaultColor = Color.Black;
    private Color selectedColor = Color.Black;

    /// <summary>The color the button applies.</summary>
    public Color DefaultColor
    {
      get { return defaultColor; }
      set { defaultColor = value; Invalidate(); }
    }

    /// <summary>The color of the current selection.</summary>
    public Color SelectedColor
    {
      get { return selectedColor; }
      set { selectedColor = value; }
    }

    private void Item_Click(object sender, EventArgs e)
    {
      object tag = (sender as ToolStripItem).Tag;
      if (tag is Color)
        DefaultColor = (Color)tag;
      else
      {
        using (ColorDialog dialog = new ColorDialog())
        {
          dialog.Color = defaultColor;
          if (dialog.ShowDialog() != DialogResult.OK)
            return;
          DefaultColor = dialog.Color;
        }
      }
      PerformButtonClick();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      // a bar of the color to apply under the image
      Rectangle bar = new Rectangle(3, Height - 6, ButtonBounds.Width - 6, 3);
      using (Brush brush = new SolidBrush(defaultColor))
        e.Graphics.FillRectangle(brush, bar);
    }

    public ToolStripColorButton()
    {
      foreach (Color c in colors)
      {
        Bitmap swatch = new Bitmap(16, 16);
        using (Graphics g = Graphics.FromImage(swatch))
        {
          using (Brush brush = new SolidBrush(c))
            g.FillRectangle(brush, 0, 0, 16, 16);
          g.DrawRectangle(Pens.Gray, 0, 0, 15, 15);
        }
        ToolStripMenuItem item = new ToolStripMenuItem(c.Name, swatch, Item_Click);
        item.Tag = c;
        DropDownItems.Add(item);
      }
      DropDownItems.Add(new ToolStripSeparator());
      DropDownItems.Add(new ToolStripMenuItem("...", null, Item_Click));
    }
  }
}
