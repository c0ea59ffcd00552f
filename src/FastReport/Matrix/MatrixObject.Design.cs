using System;
using System.Windows.Forms;
using FastReport.Forms;
using FastReport.Table;

namespace FastReport.Matrix
{
  public partial class MatrixObject
  {
    /// <summary>Edits the formats of a template cell; true when the user confirmed the change.</summary>
    public bool ShowFormatEditor(TableCell cell)
    {
      using (FormatEditorForm form = new FormatEditorForm())
      {
        form.TextObject = cell;
        if (form.ShowDialog() != DialogResult.OK)
          return false;
        cell.Formats = form.Formats;
        if (Report != null && Report.Designer != null)
          Report.Designer.SetModified(this, "Change");
        return true;
      }
    }
  }
}
