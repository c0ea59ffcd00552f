/*
 * Builds a dialog of editors for a fixed list of PDFExport properties, found by reflection, and
 * writes the edited values back when the dialog closes with OK. Init must be called with the
 * export before the form is shown. It reads each named property and adds a check box for a bool or
 * a label and text box for anything else, recording each property with its editor. On closing with
 * OK, Done sets every recorded property from its editor, while Cancel leaves the export as it was.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using FastReport.Export.Pdf;

namespace FastReport.Forms
{
  /// <summary>
  /// The options of the PDF export: one check box per switch and one box per text (document
  /// information, passwords); OK writes them to the export.
  /// </summary>
  public class PDFExportForm : Form
  {
    /// <summary>
    /// Each name must be a public PDFExport property of type bool or string; any other type fails
    /// the string cast in Init.
    /// </summary>
    private static readonly string[] optionNames = {
      "Compressed", "EmbeddingFonts", "Background", "PrintOptimized", "Outline",
      "Title", "Author", "Subject", "Keywords", "Creator", "Producer",
      "UserPassword", "OwnerPassword", "AllowPrint", "AllowModify", "AllowCopy", "AllowAnnotate",
      "HideToolbar", "HideMenubar", "HideWindowUI", "FitWindow", "CenterWindow", "PrintScaling" };

    private PDFExport export;
    /// <summary>
    /// Filled by Init with Add, so calling Init twice on one form throws on the first repeated
    /// property.
    /// </summary>
    private Dictionary<PropertyInfo, Control> editors = new Dictionary<PropertyInfo, Control>();
    private TableLayoutPanel table;

    public PDFExportForm()
    {
      Text = "PDF";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      StartPosition = FormStartPosition.CenterScreen;
      AutoSize = true;
      AutoSizeMode = AutoSizeMode.GrowAndShrink;
      table = new TableLayoutPanel();
      table.ColumnCount = 2;
      table.AutoSize = true;
      table.Dock = DockStyle.Fill;
      table.Padding = new Padding(8);
      Controls.Add(table);
      Button ok = new Button();
      ok.Text = "OK";
      ok.DialogResult = DialogResult.OK;
      Button cancel = new Button();
      cancel.Text = "Cancel";
      cancel.DialogResult = DialogResult.Cancel;
      FlowLayoutPanel buttons = new FlowLayoutPanel();
      buttons.FlowDirection = FlowDirection.RightToLeft;
      buttons.Dock = DockStyle.Bottom;
      buttons.AutoSize = true;
      buttons.Controls.Add(cancel);
      buttons.Controls.Add(ok);
      Controls.Add(buttons);
      AcceptButton = ok;
      CancelButton = cancel;
      // Committing on closing rather than on the OK click also covers Enter, which AcceptButton
      // turns into an OK close.
      FormClosing += (s, e) =>
      {
        if (DialogResult == DialogResult.OK)
          Done();
      };
    }

    /// <summary>Shows the options of the export.</summary>
    public void Init(PDFExport export)
    {
      this.export = export;
      foreach (string name in optionNames)
      {
        PropertyInfo property = typeof(PDFExport).GetProperty(name);
        Control editor;
        if (property.PropertyType == typeof(bool))
        {
          CheckBox box = new CheckBox();
          box.Text = name;
          box.AutoSize = true;
          box.Checked = (bool)property.GetValue(export, null);
          table.Controls.Add(box);
          // Spanning both columns keeps every label in column 0 and its text box in column 1.
          table.SetColumnSpan(box, 2);
          editor = box;
        }
        else
        {
          Label label = new Label();
          label.Text = name;
          label.AutoSize = true;
          label.Anchor = AnchorStyles.Left;
          TextBox box = new TextBox();
          box.Width = 220;
          box.Text = (string)property.GetValue(export, null);
          // Masks UserPassword and OwnerPassword.
          if (name.EndsWith("Password"))
            box.UseSystemPasswordChar = true;
          table.Controls.Add(label);
          table.Controls.Add(box);
          editor = box;
        }
        editor.Name = name;
        editors.Add(property, editor);
      }
    }

    private void Done()
    {
      foreach (KeyValuePair<PropertyInfo, Control> pair in editors)
      {
        // Each editor's type matches what Init read, so bool properties get Checked and the rest
        // get Text.
        if (pair.Value is CheckBox)
          pair.Key.SetValue(export, (pair.Value as CheckBox).Checked, null);
        else
          pair.Key.SetValue(export, pair.Value.Text, null);
      }
    }
  }
}
