/*
 * Adds an image format choice to the common export options. Init copies the export's ImageFormat
 * into the combo, and Done writes the selected value back after the base class has applied its own
 * options. The export passed in must be a PowerPoint2007Export for both casts to work.
 */
using System.Drawing;
using System.Windows.Forms;
using FastReport.Export;
using FastReport.Export.OoXML;
using FastReport.Utils;

namespace FastReport.Forms
{
  /// <summary>Options of the PowerPoint 2007 export: the format of the pictures.</summary>
  public class PowerPoint2007ExportForm : BaseExportForm
  {
    private ComboBox cbImageFormat = new ComboBox();

    public PowerPoint2007ExportForm()
    {
      gbPageRange.Location = new Point(8, 4);
      cbImageFormat.DropDownStyle = ComboBoxStyle.DropDownList;
      // Only PNG and JPEG are offered.
      cbImageFormat.Items.AddRange(new object[] { PptImageFormat.Png, PptImageFormat.Jpeg });
      cbImageFormat.Location = new Point(16, 64);
      panPages.Controls.Add(cbImageFormat);
      pcPages.Location = new Point(0, 0);
      pcPages.Size = new Size(276, 100);
      cbOpenAfter.Location = new Point(8, 106);
      btnOk.Location = new Point(112, 130);
      btnCancel.Location = new Point(192, 130);
      ClientSize = new Size(276, 163);
    }

    public override void Init(ExportBase export)
    {
      base.Init(export);
      // Selecting the export's current value works because the items are the enum values
      // themselves.
      cbImageFormat.SelectedItem = ((PowerPoint2007Export)export).ImageFormat;
    }

    protected override void Done()
    {
      base.Done();
      ((PowerPoint2007Export)Export).ImageFormat = (PptImageFormat)cbImageFormat.SelectedItem;
    }

    public override void Localize()
    {
      base.Localize();
      Text = new MyRes("Export,Pptx").Get("");
    }
  }
}
