using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace FastReport.Controls
{
  /// <summary>A text box with a button on its right side.</summary>
  [ToolboxItem(false)]
  public class TextBoxButton : UserControl
  {
    private TextBox textBox;
    private Button button;

    /// <summary>Occurs when the button is clicked.</summary>
    public event EventHandler ButtonClick;

    [Browsable(true)]
    public override string Text
    {
      get { return textBox.Text; }
      set { textBox.Text = value; }
    }

    /// <summary>The image of the button.</summary>
    public Image Image
    {
      get { return button.Image; }
      set
      {
        button.Image = value;
        button.Text = value == null ? "..." : "";
      }
    }

    private void LayoutControls()
    {
      int h = ClientSize.Height;
      button.Bounds = new Rectangle(ClientSize.Width - h, 0, h, h);
      textBox.Bounds = new Rectangle(0, 0, Math.Max(0, ClientSize.Width - h - 1), h);
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      LayoutControls();
    }

    public TextBoxButton()
    {
      textBox = new TextBox();
      textBox.TextChanged += (s, e) => OnTextChanged(e);
      Controls.Add(textBox);
      button = new Button();
      button.Text = "...";
      button.FlatStyle = FlatStyle.System;
      button.Click += (s, e) => { if (ButtonClick != null) ButtonClick(this, EventArgs.Empty); };
      Controls.Add(button);
      Size = new Size(120, 21);
      LayoutControls();
    }
  }

  /// <summary>Paragraph alignment of a rich text selection.</summary>
  public enum TextAlign
  {
    Left,
    Center,
    Right,
    Justify
  }

  /// <summary>A rich text box with selection helpers used by the rich text editor.</summary>
  [ToolboxItem(false)]
  public class FRRichTextBox : RichTextBox
  {
    private bool justify;

    /// <summary>
    /// The alignment of the selected paragraphs. WinForms' RichTextBox has no justified alignment:
    /// Justify is kept for the selection it was set on and shown left-aligned.
    /// </summary>
    public TextAlign Alignment
    {
      get
      {
        switch (SelectionAlignment)
        {
          case HorizontalAlignment.Center:
            return TextAlign.Center;
          case HorizontalAlignment.Right:
            return TextAlign.Right;
          default:
            return justify ? TextAlign.Justify : TextAlign.Left;
        }
      }
      set
      {
        justify = value == TextAlign.Justify;
        SelectionAlignment = value == TextAlign.Center ? HorizontalAlignment.Center :
          value == TextAlign.Right ? HorizontalAlignment.Right : HorizontalAlignment.Left;
      }
    }

    protected override void OnSelectionChanged(EventArgs e)
    {
      justify = false;
      base.OnSelectionChanged(e);
    }

    private Font CurrentFont
    {
      get { return SelectionFont ?? Font; }
    }

    private void SetFontStyle(FontStyle style, bool value)
    {
      Font f = CurrentFont;
      SelectionFont = new Font(f, value ? f.Style | style : f.Style & ~style);
    }

    /// <summary>Sets the font family of the selection, keeping its size and style.</summary>
    public void SetSelectionFont(string name)
    {
      Font f = CurrentFont;
      SelectionFont = new Font(name, f.Size, f.Style);
    }

    /// <summary>Sets the font size of the selection, keeping its family and style.</summary>
    public void SetSelectionSize(int size)
    {
      if (size <= 0)
        return;
      Font f = CurrentFont;
      SelectionFont = new Font(f.FontFamily, size, f.Style);
    }

    public void SetSelectionBold(bool value)
    {
      SetFontStyle(FontStyle.Bold, value);
    }

    public void SetSelectionItalic(bool value)
    {
      SetFontStyle(FontStyle.Italic, value);
    }

    public void SetSelectionUnderline(bool value)
    {
      SetFontStyle(FontStyle.Underline, value);
    }

    /// <summary>Loads an .rtf file, or any other file as plain text.</summary>
    public new void LoadFile(string path)
    {
      if (path.EndsWith(".rtf", StringComparison.OrdinalIgnoreCase))
        base.LoadFile(path, RichTextBoxStreamType.RichText);
      else
        Text = File.ReadAllText(path);
    }

    /// <summary>Saves the text as RTF.</summary>
    public new void SaveFile(string path)
    {
      File.WriteAllText(path, Rtf);
    }
  }

  /// <summary>A tool strip combo box listing the installed font families.</summary>
  [ToolboxItem(false)]
  public class ToolStripFontComboBox : ToolStripComboBox
  {
    private bool updating;

    /// <summary>Occurs when the user picks a font.</summary>
    public event EventHandler FontSelected;

    /// <summary>The name of the selected font.</summary>
    public string SelectedName
    {
      get { return SelectedItem as string ?? Text; }
      set
      {
        updating = true;
        int index = Items.IndexOf(value);
        if (index == -1 && value != null)
          index = Items.Add(value);
        SelectedIndex = index;
        updating = false;
      }
    }

    protected override void OnSelectedIndexChanged(EventArgs e)
    {
      base.OnSelectedIndexChanged(e);
      if (!updating && FontSelected != null)
        FontSelected(this, EventArgs.Empty);
    }

    public ToolStripFontComboBox()
    {
      using (InstalledFontCollection fonts = new InstalledFontCollection())
      {
        foreach (FontFamily family in fonts.Families)
          Items.Add(family.Name);
      }
    }
  }

  /// <summary>A tool strip combo box of font sizes; a size can also be typed (Enter or leaving applies it).</summary>
  [ToolboxItem(false)]
  public class ToolStripFontSizeComboBox : ToolStripComboBox
  {
    private bool updating;

    /// <summary>Occurs when the user picks or types a size.</summary>
    public event EventHandler SizeSelected;

    /// <summary>The size shown, or 0 if the text is not a size.</summary>
    public float SelectedSize
    {
      get
      {
        float size;
        return float.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out size) ? size : 0;
      }
      set
      {
        updating = true;
        Text = value.ToString(CultureInfo.CurrentCulture);
        updating = false;
      }
    }

    private void OnSizeSelected()
    {
      if (!updating && SelectedSize > 0 && SizeSelected != null)
        SizeSelected(this, EventArgs.Empty);
    }

    protected override void OnSelectedIndexChanged(EventArgs e)
    {
      base.OnSelectedIndexChanged(e);
      OnSizeSelected();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      if (e.KeyCode == Keys.Enter)
        OnSizeSelected();
    }

    public ToolStripFontSizeComboBox()
    {
      foreach (int size in new int[] { 5, 6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 })
        Items.Add(size.ToString());
    }
  }
}

namespace FastReport.Controls
{
  /// <summary>A caption followed by a horizontal line, separating groups of controls.</summary>
  [ToolboxItem(false)]
  public class LabelLine : Control
  {
    protected override void OnTextChanged(EventArgs e)
    {
      base.OnTextChanged(e);
      Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      Size textSize = TextRenderer.MeasureText(e.Graphics, Text, Font);
      TextRenderer.DrawText(e.Graphics, Text, Font, new Point(0, 0), ForeColor);
      int left = Text == "" ? 0 : textSize.Width + 2;
      int y = Math.Min(Height - 2, textSize.Height / 2);
      e.Graphics.DrawLine(SystemPens.ControlDark, left, y, Width, y);
      e.Graphics.DrawLine(SystemPens.ControlLightLight, left, y + 1, Width, y + 1);
    }

    public LabelLine()
    {
      SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
    }
  }
}
