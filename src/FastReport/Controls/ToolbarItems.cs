using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using FastReport.DevComponents.DotNetBar;
using FastReport.Utils;

namespace FastReport.Controls
{
  /// <summary>
  /// A toolbar combo box listing the styles of a report.
  /// </summary>
  internal class StyleComboBoxItem : ComboBoxItem
  {
    private Report report;
    private bool updating;

    public event EventHandler StyleChanged;

    /// <summary>Gets or sets the report whose styles are listed.</summary>
    public Report Report
    {
      get { return report; }
      set
      {
        report = value;
        updating = true;
        try
        {
          string selected = SelectedStyle;
          ComboBoxEx.Items.Clear();
          ComboBoxEx.Items.Add("");
          if (report != null)
          {
            foreach (Style style in report.Styles)
              ComboBoxEx.Items.Add(style.Name);
          }
          SelectedStyle = selected;
        }
        finally
        {
          updating = false;
        }
      }
    }

    /// <summary>Gets or sets the selected style name ("" for none).</summary>
    public string SelectedStyle
    {
      get { return ComboBoxEx.SelectedItem as string ?? ""; }
      set
      {
        bool wasUpdating = updating;
        updating = true;
        ComboBoxEx.SelectedIndex = ComboBoxEx.Items.IndexOf(value ?? "");
        updating = wasUpdating;
      }
    }

    public StyleComboBoxItem()
    {
      ComboBoxEx.DropDownStyle = ComboBoxStyle.DropDownList;
      ComboWidth = 110;
      ComboBoxEx.SelectedIndexChanged += (s, e) =>
      {
        if (!updating && StyleChanged != null)
          StyleChanged(this, EventArgs.Empty);
      };
    }
  }

  /// <summary>
  /// A toolbar combo box listing the installed font names.
  /// </summary>
  internal class FontComboBoxItem : ComboBoxItem
  {
    private bool updating;

    public event EventHandler FontNameChanged;

    /// <summary>Gets or sets the shown font name.</summary>
    public string SelectedFontName
    {
      get { return ComboBoxEx.Text; }
      set
      {
        updating = true;
        ComboBoxEx.Text = value;
        updating = false;
      }
    }

    /// <summary>Gets or sets the font name (saved in the settings).</summary>
    public string FontName
    {
      get { return SelectedFontName; }
      set { SelectedFontName = value; }
    }

    public FontComboBoxItem()
    {
      using (InstalledFontCollection fonts = new InstalledFontCollection())
      {
        foreach (FontFamily family in fonts.Families)
          ComboBoxEx.Items.Add(family.Name);
      }
      ComboBoxEx.SelectionChangeCommitted += (s, e) =>
      {
        ComboBoxEx.Text = ComboBoxEx.SelectedItem as string;
        if (FontNameChanged != null)
          FontNameChanged(this, EventArgs.Empty);
      };
      ComboBoxEx.KeyDown += (s, e) =>
      {
        if (e.KeyCode == Keys.Enter && !updating && FontNameChanged != null)
          FontNameChanged(this, EventArgs.Empty);
      };
    }
  }

  /// <summary>
  /// A toolbar combo box of font sizes.
  /// </summary>
  internal class FontSizeComboBoxItem : ComboBoxItem
  {
    public event EventHandler FontSizeChanged;

    /// <summary>Gets or sets the font size.</summary>
    public float FontSize
    {
      get
      {
        float result;
        return float.TryParse(ComboBoxEx.Text, out result) && result > 0 ? result : 10;
      }
      set { ComboBoxEx.Text = value.ToString(); }
    }

    public FontSizeComboBoxItem()
    {
      foreach (int size in new int[] { 5, 6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 })
        ComboBoxEx.Items.Add(size.ToString());
      ComboBoxEx.SelectionChangeCommitted += (s, e) =>
      {
        ComboBoxEx.Text = ComboBoxEx.SelectedItem as string;
        if (FontSizeChanged != null)
          FontSizeChanged(this, EventArgs.Empty);
      };
      ComboBoxEx.KeyDown += (s, e) =>
      {
        if (e.KeyCode == Keys.Enter && FontSizeChanged != null)
          FontSizeChanged(this, EventArgs.Empty);
      };
    }
  }

  /// <summary>
  /// A toolbar button that applies a color; its drop-down picks another color.
  /// </summary>
  internal class ColorButtonItem : ButtonItem
  {
    private Color color;
    private int imageIndex;

    /// <summary>Gets or sets the color the button applies.</summary>
    public Color Color
    {
      get { return color; }
      set
      {
        color = value;
        UpdateImage();
      }
    }

    /// <summary>Gets the color applied by the last click.</summary>
    public Color PressedColor
    {
      get { return color; }
    }

    private void UpdateImage()
    {
      Bitmap image = new Bitmap(16, 16);
      using (Graphics g = Graphics.FromImage(image))
      {
        g.DrawImage(Res.GetImage(imageIndex), 0, 0);
        using (Brush brush = new SolidBrush(color))
          g.FillRectangle(brush, 0, 12, 16, 4);
      }
      Image = image;
    }

    /// <summary>Applies the designer's visual style.</summary>
    public void SetStyle(UIStyle style)
    {
    }

    public ColorButtonItem(int imageIndex, Color color)
    {
      this.imageIndex = imageIndex;
      Color = color;
      ButtonItem other = new ButtonItem();
      other.Text = "...";
      other.Click += (s, e) =>
      {
        using (ColorDialog dialog = new ColorDialog())
        {
          dialog.Color = this.color;
          if (dialog.ShowDialog() == DialogResult.OK)
          {
            Color = dialog.Color;
            OnClick(EventArgs.Empty);
          }
        }
      };
      SubItems.Add(other);
    }
  }

  /// <summary>
  /// A popup to pick a rotation angle.
  /// </summary>
  internal class AnglePopup
  {
    private Form owner;
    private int angle;

    public event EventHandler AngleChanged;

    /// <summary>Gets or sets the angle, in degrees.</summary>
    public int Angle
    {
      get { return angle; }
      set { angle = value; }
    }

    /// <summary>Shows the popup below the given point of the control.</summary>
    public void Show(Control control, int x, int y)
    {
      ContextMenuStrip menu = new ContextMenuStrip();
      foreach (int value in new int[] { 0, 45, 90, 135, 180, 225, 270, 315 })
      {
        ToolStripMenuItem item = new ToolStripMenuItem(value.ToString() + "°");
        item.Checked = value == angle;
        item.Click += (s, e) =>
        {
          angle = value;
          if (AngleChanged != null)
            AngleChanged(this, EventArgs.Empty);
        };
        menu.Items.Add(item);
      }
      menu.Show(control, new Point(x, y));
    }

    public AnglePopup(Form owner)
    {
      this.owner = owner;
    }
  }
}
