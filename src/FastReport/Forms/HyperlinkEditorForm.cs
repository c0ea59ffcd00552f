/*
 * Edits a hyperlink by working on copies of its kind and value. SelectedCell loads the copies from
 * the cell, OnLoad shows them, and OnFormClosing writes the edited values back into the copies
 * only when the dialog ends with OK. The caller reads HyperlinkKind and HyperlinkValue afterwards;
 * the cell itself is not changed here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FastReport.Utils;

namespace FastReport.Forms
{
  /// <summary>Edits the hyperlink of a report object: its kind and value. Bookmark links are offered when CanOpenBookmark is set.</summary>
  internal class HyperlinkEditorForm : BaseDialogForm
  {
    private ComboBox cbxKind;
    private TextBox tbValue;
    private ReportComponentBase selectedCell;
    private HyperlinkKind kind;
    private string value = "";

    /// <summary>The object whose hyperlink is edited; its current link is shown.</summary>
    public ReportComponentBase SelectedCell
    {
      get { return selectedCell; }
      set
      {
        selectedCell = value;
        // SelectedCell must be set before the form loads, because OnLoad shows these copies; a
        // null cell throws here.
        kind = value.Hyperlink.Kind;
        this.value = value.Hyperlink.Value;
      }
    }

    public bool CanOpenBookmark { get; set; }

    public HyperlinkKind HyperlinkKind
    {
      get { return kind; }
    }

    public string HyperlinkValue
    {
      get { return value; }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      foreach (HyperlinkKind k in Enum.GetValues(typeof(HyperlinkKind)))
      {
        // Bookmark appears only when CanOpenBookmark is set, or when it is already the link's
        // kind, so the current kind can always be selected.
        if (k != HyperlinkKind.Bookmark || CanOpenBookmark || k == kind)
          cbxKind.Items.Add(k);
      }
      // The selection is set after the list is filled, otherwise the kind would not yet be an
      // item.
      cbxKind.SelectedItem = kind;
      tbValue.Text = value;
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      base.OnFormClosing(e);
      // On Cancel, the values read from SelectedCell stay unchanged.
      if (DialogResult == DialogResult.OK)
      {
        if (cbxKind.SelectedItem != null)
          kind = (HyperlinkKind)cbxKind.SelectedItem;
        value = tbValue.Text;
      }
    }

    public HyperlinkEditorForm()
    {
      cbxKind = new ComboBox();
      cbxKind.DropDownStyle = ComboBoxStyle.DropDownList;
      cbxKind.Bounds = new Rectangle(12, 12, 296, 21);
      tbValue = new TextBox();
      tbValue.Bounds = new Rectangle(12, 44, 296, 21);
      Controls.Add(cbxKind);
      Controls.Add(tbValue);
      btnOk.Location = new Point(152, 80);
      btnCancel.Location = new Point(233, 80);
      ClientSize = new Size(320, 115);
      Localize();
      Text = Res.Get("Forms,HyperlinkEditor");
    }
  }
}
