/*
 * Turns the options of an export into a dialog and writes them back. The base form builds a page
 * control with a panel holding the page range group, which has only an "All" button, plus the
 * "open after export" box. Init stores the export, copies its OpenAfterExport flag and calls
 * Localize. When the dialog closes with OK, Done copies the choices back. The Excel 2007 form adds
 * three check boxes to that panel and reads and writes them in overrides that call the base first.
 */
using System.Drawing;
using System.Windows.Forms;
using FastReport.Controls;
using FastReport.Export;
using FastReport.Export.OoXML;
using FastReport.Utils;

namespace FastReport.Forms
{
  /// <summary>
  /// The base of the export dialogs: a page with the page range group and the "open after
  /// export" box, OK and Cancel. Init takes the export; Done (on OK) writes the choices back.
  /// </summary>
  public class BaseExportForm : BaseDialogForm
  {
    protected GroupBox gbPageRange;
    protected PageControl pcPages;
    protected Panel panPages;
    protected CheckBox cbOpenAfter;
    private RadioButton rbAll;
    /// <summary>
    /// Stays null until Init runs, and Done dereferences it, so Init must be called before the
    /// dialog can close with OK.
    /// </summary>
    private ExportBase export;

    /// <summary>The export being set up.</summary>
    public ExportBase Export
    {
      get { return export; }
    }

    public BaseExportForm()
    {
      pcPages = new PageControl();
      panPages = new Panel();
      gbPageRange = new GroupBox();
      rbAll = new RadioButton();
      cbOpenAfter = new CheckBox();

      rbAll.Location = new Point(12, 20);
      rbAll.AutoSize = true;
      rbAll.Checked = true;
      gbPageRange.Size = new Size(260, 52);
      gbPageRange.Controls.Add(rbAll);
      panPages.Dock = DockStyle.Fill;
      panPages.Controls.Add(gbPageRange);
      pcPages.SelectorWidth = 0;
      pcPages.Controls.Add(panPages);
      cbOpenAfter.AutoSize = true;
      Controls.Add(pcPages);
      Controls.Add(cbOpenAfter);
      // Only a close whose DialogResult is OK, as set by btnOk, applies the choices; any other
      // close leaves the export unchanged.
      FormClosing += (s, e) =>
      {
        if (DialogResult == DialogResult.OK)
          Done();
      };
    }

    /// <summary>Takes the export whose options the dialog shows.</summary>
    public virtual void Init(ExportBase export)
    {
      this.export = export;
      cbOpenAfter.Checked = export.OpenAfterExport;
      // Localize is virtual, so this one call also sets the texts of a derived dialog's own
      // controls.
      Localize();
    }

    /// <summary>Writes the dialog's choices to the export (called when OK closes the dialog).</summary>
    protected virtual void Done()
    {
      export.OpenAfterExport = cbOpenAfter.Checked;
    }

    public override void Localize()
    {
      base.Localize();
      MyRes res = new MyRes("Export,Misc");
      gbPageRange.Text = res.Get("PageRange");
      rbAll.Text = res.Get("All");
      cbOpenAfter.Text = res.Get("OpenAfterExport");
    }
  }

  /// <summary>Options of the Excel 2007 export: WYSIWYG, page breaks, data only.</summary>
  public class Excel2007ExportForm : BaseExportForm
  {
    private CheckBox cbWysiwyg = new CheckBox();
    private CheckBox cbPageBreaks = new CheckBox();
    private CheckBox cbDataOnly = new CheckBox();

    public Excel2007ExportForm()
    {
      gbPageRange.Location = new Point(8, 4);
      cbWysiwyg.Location = new Point(16, 64);
      cbPageBreaks.Location = new Point(16, 88);
      cbDataOnly.Location = new Point(16, 112);
      foreach (CheckBox cb in new CheckBox[] { cbWysiwyg, cbPageBreaks, cbDataOnly })
      {
        cb.AutoSize = true;
        panPages.Controls.Add(cb);
      }
      pcPages.Location = new Point(0, 0);
      pcPages.Size = new Size(276, 140);
      cbOpenAfter.Location = new Point(8, 146);
      btnOk.Location = new Point(112, 170);
      btnCancel.Location = new Point(192, 170);
      // The page control ends at y 140 and the box sits at 146; the buttons at 170 are 23 high and
      // end at 193, leaving a 10-pixel bottom margin in the 203-high client area.
      ClientSize = new Size(276, 203);
    }

    public override void Init(ExportBase export)
    {
      base.Init(export);
      // The cast throws InvalidCastException if this form is given any export other than
      // Excel2007Export.
      Excel2007Export xlsx = (Excel2007Export)export;
      cbWysiwyg.Checked = xlsx.Wysiwyg;
      cbPageBreaks.Checked = xlsx.PageBreaks;
      cbDataOnly.Checked = xlsx.DataOnly;
    }

    protected override void Done()
    {
      base.Done();
      Excel2007Export xlsx = (Excel2007Export)Export;
      xlsx.Wysiwyg = cbWysiwyg.Checked;
      xlsx.PageBreaks = cbPageBreaks.Checked;
      xlsx.DataOnly = cbDataOnly.Checked;
    }

    public override void Localize()
    {
      base.Localize();
      MyRes res = new MyRes("Export,Excel2007");
      Text = res.Get("");
      cbWysiwyg.Text = res.Get("Wysiwyg");
      cbPageBreaks.Text = res.Get("PageBreaks");
      cbDataOnly.Text = res.Get("DataOnly");
    }
  }
}
