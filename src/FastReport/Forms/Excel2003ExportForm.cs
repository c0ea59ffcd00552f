using System.Drawing;
using System.Windows.Forms;
using FastReport.Export;
using FastReport.Utils;

namespace FastReport.Forms
{
  /// <summary>
  /// The options dialog of the Excel 97-2003 export. The export has no options of its own: the
  /// dialog names the export and lets the user go on or cancel.
  /// </summary>
  public class Excel2003ExportForm : BaseDialogForm
  {
    private Label lblInfo;

    public Excel2003ExportForm()
    {
      lblInfo = new Label();
      lblInfo.AutoSize = true;
      lblInfo.Location = new Point(12, 16);
      Controls.Add(lblInfo);
      btnOk.Location = new Point(116, 48);
      btnCancel.Location = new Point(197, 48);
      ClientSize = new Size(284, 83);
    }

    /// <summary>Sets the dialog up for the export.</summary>
    public void Init(ExportBase export)
    {
      Localize();
    }

    public override void Localize()
    {
      base.Localize();
      Text = Res.Get("Export,Excel2003Name");
      lblInfo.Text = Text;
    }
  }
}
