// Stand-in for the outside UI controls library (namespace DevComponents.DotNetBar), written from the project's callers:
// the plain controls over WinForms' Button, CheckBox, TextBox, Label, ComboBox and Form. One implementation serves both
// namespaces (FastReport.DevComponents.DotNetBar names Office2007Form and ComboBoxEx from here, see Names.cs).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
  public enum eDotNetBarStyle { OfficeXP, Office2003, VS2005, Office2007, StyleManagerControlled }
  public enum eCornerType { Inherit, Square, Rounded, Diagonal }
  public enum eButtonColor { Orange, OrangeWithBackground, Office2007WithBackground, BlueWithBackground }
  /// <summary>A key combination; the values are those of <see cref="Keys"/>.</summary>
  public enum eShortcut { None = 0 }

  /// <summary>A colour setting of an <see cref="ElementStyle"/>.</summary>
  public class ElementColor
  {
    public Color Color { get; set; } = Color.Empty;
  }

  /// <summary>The look of a control's background or border.</summary>
  public class ElementStyle
  {
    public string Class { get; set; } = "";
    public eCornerType CornerType { get; set; }
    public FastReport.DevComponents.DotNetBar.eBorderSide BorderSide { get; set; }
    public ElementColor BorderColor { get; } = new ElementColor();
  }

  public class ButtonX : Button
  {
    public eButtonColor ColorTable { get; set; }
  }

  public class CheckBoxX : CheckBox
  {
    public ElementStyle BackgroundStyle { get; } = new ElementStyle();
    public eDotNetBarStyle Style { get; set; }
  }

  public class LabelX : Label
  {
    public ElementStyle BackgroundStyle { get; } = new ElementStyle();

    /// <summary>Horizontal alignment of the text.</summary>
    public StringAlignment TextAlignment
    {
      get { return TextAlign == ContentAlignment.MiddleRight ? StringAlignment.Far : TextAlign == ContentAlignment.MiddleCenter ? StringAlignment.Center : StringAlignment.Near; }
      set { TextAlign = value == StringAlignment.Far ? ContentAlignment.MiddleRight : value == StringAlignment.Center ? ContentAlignment.MiddleCenter : ContentAlignment.MiddleLeft; }
    }
  }

  public class ComboBoxEx : ComboBox
  {
    public eDotNetBarStyle Style { get; set; }

    /// <summary>The background shown while the combo is disabled.</summary>
    public Color DisabledBackColor { get; set; } = Color.Empty;

    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);
      if (!DisabledBackColor.IsEmpty)
        BackColor = Enabled ? SystemColors.Window : DisabledBackColor;
    }
  }

  /// <summary>The settings of the button shown inside a <see cref="TextBoxX"/>.</summary>
  public class InputButtonSettings
  {
    internal readonly Button Button = new Button { Text = "...", Dock = DockStyle.Right, Width = 22, Visible = false, Cursor = Cursors.Default };
    public eShortcut Shortcut { get; set; }
    public bool Visible
    {
      get { return Button.Visible; }
      set { Button.Visible = value; }
    }
  }

  /// <summary>A text box with an optional "..." button at its right (ButtonCustom), pressed by click or its shortcut.</summary>
  public class TextBoxX : TextBox
  {
    public ElementStyle Border { get; } = new ElementStyle();
    public InputButtonSettings ButtonCustom { get; } = new InputButtonSettings();
    public event EventHandler ButtonCustomClick;

    public TextBoxX()
    {
      ButtonCustom.Button.Click += (s, e) => OnButtonCustomClick(EventArgs.Empty);
      Controls.Add(ButtonCustom.Button);
    }

    protected virtual void OnButtonCustomClick(EventArgs e)
    {
      ButtonCustomClick?.Invoke(this, e);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      if (ButtonCustom.Visible && ButtonCustom.Shortcut != eShortcut.None && keyData == (Keys)ButtonCustom.Shortcut)
      {
        OnButtonCustomClick(EventArgs.Empty);
        return true;
      }
      return base.ProcessCmdKey(ref msg, keyData);
    }
  }

  public class Office2007Form : Form
  {
    /// <summary>Whether the title bar is drawn with glass; a plain form has none.</summary>
    public bool EnableGlass { get; set; }
  }
}
