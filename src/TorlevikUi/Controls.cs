using System;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace TorlevikUi
{
  /// <summary>The application's text box.</summary>
  public class BindableTextBox : TextBoxX
  {
  }

  /// <summary>A text box for a file: its button (or shortcut) opens a file dialog that fills the box.</summary>
  public class BindableTextBoxFile : TextBoxX
  {
    /// <summary>What the box keeps of the chosen file.</summary>
    public enum StorageEnum
    {
      /// <summary>The full path.</summary>
      FilePath
    }

    /// <summary>The title of the file dialog.</summary>
    public string DialogPrompt { get; set; } = "";

    /// <summary>The extensions the file dialog lists (without the dot).</summary>
    public string[] Extensions { get; set; } = new string[0];

    public string InitialDirectory { get; set; } = "";

    public StorageEnum Storage { get; set; }

    protected override void OnButtonCustomClick(EventArgs e)
    {
      base.OnButtonCustomClick(e);
      using (OpenFileDialog dialog = new OpenFileDialog())
      {
        dialog.Title = DialogPrompt;
        dialog.InitialDirectory = InitialDirectory;
        if (Extensions.Length > 0)
        {
          string patterns = "*." + String.Join(";*.", Extensions);
          dialog.Filter = patterns + "|" + patterns;
        }
        if (dialog.ShowDialog(this) == DialogResult.OK)
          Text = dialog.FileName;
      }
    }
  }

  /// <summary>The application's combo box; Source names the list it is filled from.</summary>
  public class BindableComboBox : ComboBoxEx
  {
    public string Source { get; set; } = "";
  }

  /// <summary>A label with a text per language: Text (the first), TextE (the second), TextN (the third); Text0 is kept with them.</summary>
  public class TorlevikLabelX : LabelX
  {
    public string Text0 { get; set; } = "";
    public string TextE { get; set; } = "";
    public string TextN { get; set; } = "";

    /// <summary>When shown, the label takes the text of the language of the application (when it has one).</summary>
    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);
      string text = _Divers.Iif_langue(Globals.Langue, Text, TextE, TextN);
      if (!String.IsNullOrEmpty(text))
        Text = text;
    }
  }

  /// <summary>The application's check box.</summary>
  public class CheckBoxXReadOnly : CheckBoxX
  {
  }
}
