/*
 * A modal dialog edits a ReportPage's paper size, orientation and margins. Setting Page fills the
 * controls from the page and from the printer named in the report's print settings. Picking a
 * paper fills in width and height, and typing a width or height selects Custom. Switching
 * orientation swaps width and height and rotates the margins. Writes made by code run with
 * fLockChanges set so the handlers ignore them, and the text boxes are parsed back into the page
 * only when the form closes with OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using FastReport.Utils;
using FastReport.TypeConverters;

namespace FastReport.Forms
{
  internal class PreviewPageSetupForm : BaseDialogForm
  {
    #region Fields

    /// <summary>
    /// Its PaperSizes fill the paper list. It starts as a new PrinterSettings and InitControls
    /// switches it to the report's printer when that name is valid.
    /// </summary>
    private PrinterSettings printerSettings;
    private ReportPage pageToPrint;
    /// <summary>
    /// True while code writes to controls, so TextBox_TextChanged does not reset the paper to
    /// Custom and the orientation handler does not swap a second time.
    /// </summary>
    private bool fLockChanges;
    private IContainer components;
    private GroupBox groupBoxPaper;
    private TextBox textHeight;
    private TextBox textWidth;
    private Label lblWidth;
    private Label lblHeight;
    private ComboBox cbPaperSize;
    private GroupBox groupBoxOrientation;
    private Panel panelPreview;
    private RadioButton rbLandscape;
    private RadioButton rbPortrait;
    private GroupBox groupBoxMargins;
    private TextBox textBottom;
    private Label lblRight;
    private TextBox textRight;
    private Label lblBottom;
    private TextBox textTop;
    private Label lblLeft;
    private TextBox textLeft;
    private Label lblTop;
    private CheckBox cbApplyForAll;

    #endregion

    public PreviewPageSetupForm()
    {
      InitializeComponent();
      Localize();
      printerSettings = new PrinterSettings();
    }

    #region Public Properties

    /// <summary>
    /// The setter fills the controls at once, so set it before showing the form. It reads
    /// Page.Report.PrintSettings, so the page needs a report.
    /// </summary>
    public ReportPage Page
    {
      get { return pageToPrint; }
      set 
      { 
        pageToPrint = value;
        InitControls();
      }
    }

    public bool OptionChecked
    {
      get { return cbApplyForAll.Checked; }
    }

    /// <summary>
    /// Disabling also unchecks the box, so OptionChecked is false whenever the option is disabled.
    /// </summary>
    public bool OptionEnabled
    {
      get { return cbApplyForAll.Enabled; }
      set
      {
          cbApplyForAll.Enabled = value;
          if (!value) cbApplyForAll.Checked = false;
      }
    }

    #endregion

    #region Private Methods

    private bool InRange(float val1, float val2)
    {
      return (Math.Abs(val1 - val2) < 2);
    }

    /// <summary>
    /// PaperSize gives hundredths of an inch, which are converted to millimetres and matched either
    /// way round. For example, A4 at 827x1169 gives 210.06x296.93, which matches a 210x297 page or
    /// a 297x210 page within the tolerance of under 2.
    /// </summary>
    private bool Equals(PaperSize p, float w, float h)
    {
        float paperWidth = p.Width / 100f * 25.4f;
        float paperHeight = p.Height / 100f * 25.4f;
        return (InRange(paperWidth, w) && InRange(paperHeight, h)) ||
          (InRange(paperWidth, h) && InRange(paperHeight, w));
    }

    private void Swap(ref float val1, ref float val2)
    {
        float val = val1;
        val1 = val2;
        val2 = val;
    }

    private void InitControls()
    {
      fLockChanges = true;

      MyRes res = new MyRes("PageSetup");
      // An invalid printer name reverts to the previous printer, so the paper list still comes
      // from a valid printer when one exists.
      string prevPrinterName = printerSettings.PrinterName;
      printerSettings.PrinterName = Page.Report.PrintSettings.Printer;
      if (!printerSettings.IsValid)
        printerSettings.PrinterName = prevPrinterName;

      // Custom must be index 0, because TextBox_TextChanged selects index 0 to mean Custom.
      cbPaperSize.Items.Add(res.Get("Custom"));
      // With no printer installed there is no paper list (PaperSizes throws): only Custom is offered.
      if (printerSettings.IsValid)
      foreach (PaperSize paperSize in printerSettings.PaperSizes)
      {
        cbPaperSize.Items.Add(paperSize.PaperName);
        // Only the first matching paper is selected, and the rest are only listed.
        if (cbPaperSize.SelectedIndex == -1)
        {
            if (Equals(paperSize, Page.PaperWidth, Page.PaperHeight))
            {
                cbPaperSize.SelectedIndex = cbPaperSize.Items.Count - 1;
            }
        }
      }

      // When no listed paper matches the page size, Custom is selected.
      if (cbPaperSize.SelectedIndex == -1)
        cbPaperSize.SelectedIndex = 0;

      
      textWidth.Text = Converter.ToString(Page.PaperWidth, typeof(PaperConverter));
      textHeight.Text = Converter.ToString(Page.PaperHeight, typeof(PaperConverter));

      // These are set under the lock so rbOrientation_CheckedChanged does not swap the values
      // being loaded.
      rbPortrait.Checked = !Page.Landscape;
      rbLandscape.Checked = Page.Landscape;

      textLeft.Text = Converter.ToString(Page.LeftMargin, typeof(PaperConverter));
      textRight.Text = Converter.ToString(Page.RightMargin, typeof(PaperConverter));
      textTop.Text = Converter.ToString(Page.TopMargin, typeof(PaperConverter));
      textBottom.Text = Converter.ToString(Page.BottomMargin, typeof(PaperConverter));
      fLockChanges = false;
    }

    /// <summary>
    /// Landscape is set from the radio button, and the typed sizes are stored as they are, because
    /// the fields already show the current orientation.
    /// </summary>
    private void TransferSettings()
    {
      Page.Landscape = rbLandscape.Checked;
      Page.PaperWidth = (float)Converter.FromString(textWidth.Text, typeof(PaperConverter));
      Page.PaperHeight = (float)Converter.FromString(textHeight.Text, typeof(PaperConverter));
      Page.LeftMargin = (float)Converter.FromString(textLeft.Text, typeof(PaperConverter));
      Page.RightMargin = (float)Converter.FromString(textRight.Text, typeof(PaperConverter));
      Page.TopMargin = (float)Converter.FromString(textTop.Text, typeof(PaperConverter));
      Page.BottomMargin = (float)Converter.FromString(textBottom.Text, typeof(PaperConverter));
    }

    #endregion

    #region Event Handlers

    private void cbPaperSize_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (fLockChanges || !printerSettings.IsValid)
        return;

      foreach (PaperSize paperSize in printerSettings.PaperSizes)
      {
        if (paperSize.PaperName == cbPaperSize.SelectedItem as string)
        {
          float paperWidth = paperSize.Width / 100f * 25.4f;
          float paperHeight = paperSize.Height / 100f * 25.4f;

          // A4 is forced to exact millimetres, because converting from hundredths of an inch gives
          // 210.06x296.93.
          if (paperSize.Kind == PaperKind.A4)
          {
            paperWidth = 210;
            paperHeight = 297;
          }

          // The listed width and height are swapped when landscape is checked, so the fields
          // follow the chosen orientation.
          if (rbLandscape.Checked)
            Swap(ref paperWidth, ref paperHeight);
          
          fLockChanges = true;
          textWidth.Text = Converter.ToString(paperWidth, typeof(PaperConverter));
          textHeight.Text = Converter.ToString(paperHeight, typeof(PaperConverter));
          fLockChanges = false;
          break;
        }
      }
    }

    private void TextBox_TextChanged(object sender, EventArgs e)
    {
      if (fLockChanges)
        return;
      // Only the width and height boxes are wired here. A hand edit selects Custom, and the
      // resulting SelectedIndexChanged finds no paper named Custom, so the typed values stay.
      cbPaperSize.SelectedIndex = 0;
    }

    private void rbOrientation_CheckedChanged(object sender, EventArgs e)
    {
      // CheckedChanged fires for the button being unchecked and for the one being checked, so
      // acting only on the checked one swaps exactly once.
      if (fLockChanges || !(sender as RadioButton).Checked)
        return;
      string left = textLeft.Text;
      string right = textRight.Text;
      string top = textTop.Text;
      string bottom = textBottom.Text;
      string w = textWidth.Text;
      string h = textHeight.Text;
      fLockChanges = true;
      textWidth.Text = h;
      textHeight.Text = w;
      // The margins rotate with the page. For example, portrait L10 R20 T30 B40 becomes landscape
      // L30 R40 T20 B10, and switching back to portrait restores L10 R20 T30 B40.
      if (rbLandscape.Checked)
      {
        textLeft.Text = top;
        textRight.Text = bottom;
        textTop.Text = right;
        textBottom.Text = left;
      }
      else
      {
        textLeft.Text = bottom;
        textRight.Text = top;
        textTop.Text = left;
        textBottom.Text = right;
      }

      fLockChanges = false;
      // Repaints the icon so it matches the new orientation.
      panelPreview.Refresh();
    }

    private void panelPreview_Paint(object sender, PaintEventArgs e)
    {
      // The bitmap is centred in the panel and disposed after each paint.
      using (Bitmap bmp = FastReport.Utils.ResourceLoader.GetBitmap( rbPortrait.Checked ? "PreviewPortrait.png" : "PreviewLandscape.png"))
        e.Graphics.DrawImage(bmp, (panelPreview.Width - bmp.Width) / 2, (panelPreview.Height - bmp.Height) / 2);
    }

    private void PreviewPageSetupForm_FormClosed(object sender, FormClosedEventArgs e)
    {
      // Cancel leaves the page untouched, because only this call writes the controls back.
      if (DialogResult == DialogResult.OK)
        TransferSettings();
    }

    #endregion

    public override void Localize()
    {
      base.Localize();
      MyRes res = new MyRes("PageSetup");
      Text = res.Get("");
      groupBoxPaper.Text = res.Get("Paper");
      lblHeight.Text = res.Get("Height");
      lblWidth.Text = res.Get("Width");
      groupBoxOrientation.Text = res.Get("Orientation");
      rbPortrait.Text = res.Get("Portrait");
      rbLandscape.Text = res.Get("Landscape");
      groupBoxMargins.Text = res.Get("Margins");
      lblTop.Text = res.Get("Top");
      lblBottom.Text = res.Get("Bottom");
      lblLeft.Text = res.Get("Left");
      lblRight.Text = res.Get("Right");
      
      // This text comes from the Preview resources through Res, not from the PageSetup section.
      cbApplyForAll.Text = Res.Get("Preview,ApplyForAllPages");
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// The margin boxes have no TextChanged handler, so editing them never changes the paper
    /// selection. cbApplyForAll starts checked.
    /// </summary>
    private void InitializeComponent()
    {
      this.groupBoxPaper = new GroupBox();
      this.textHeight = new TextBox();
      this.textWidth = new TextBox();
      this.lblWidth = new Label();
      this.lblHeight = new Label();
      this.cbPaperSize = new ComboBox();
      this.groupBoxOrientation = new GroupBox();
      this.panelPreview = new Panel();
      this.rbLandscape = new RadioButton();
      this.rbPortrait = new RadioButton();
      this.groupBoxMargins = new GroupBox();
      this.textBottom = new TextBox();
      this.lblRight = new Label();
      this.textRight = new TextBox();
      this.lblBottom = new Label();
      this.textTop = new TextBox();
      this.lblLeft = new Label();
      this.textLeft = new TextBox();
      this.lblTop = new Label();
      this.cbApplyForAll = new CheckBox();
      this.groupBoxPaper.SuspendLayout();
      this.groupBoxOrientation.SuspendLayout();
      this.groupBoxMargins.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnOk
      // 
      this.btnOk.Location = new Point(156, 300);
      // 
      // btnCancel
      // 
      this.btnCancel.Location = new Point(236, 300);
      // 
      // groupBoxPaper
      // 
      this.groupBoxPaper.Controls.Add(this.textHeight);
      this.groupBoxPaper.Controls.Add(this.textWidth);
      this.groupBoxPaper.Controls.Add(this.lblWidth);
      this.groupBoxPaper.Controls.Add(this.lblHeight);
      this.groupBoxPaper.Controls.Add(this.cbPaperSize);
      this.groupBoxPaper.Location = new Point(8, 4);
      this.groupBoxPaper.Name = "groupBoxPaper";
      this.groupBoxPaper.Size = new Size(304, 104);
      this.groupBoxPaper.TabIndex = 7;
      this.groupBoxPaper.TabStop = false;
      this.groupBoxPaper.Text = "Paper";
      // 
      // textHeight
      // 
      this.textHeight.Location = new Point(80, 72);
      this.textHeight.Name = "textHeight";
      this.textHeight.Size = new Size(60, 20);
      this.textHeight.TabIndex = 4;
      this.textHeight.TextChanged += new EventHandler(this.TextBox_TextChanged);
      // 
      // textWidth
      // 
      this.textWidth.Location = new Point(80, 48);
      this.textWidth.Name = "textWidth";
      this.textWidth.Size = new Size(60, 20);
      this.textWidth.TabIndex = 3;
      this.textWidth.TextChanged += new EventHandler(this.TextBox_TextChanged);
      // 
      // lblWidth
      // 
      this.lblWidth.AutoSize = true;
      this.lblWidth.Location = new Point(8, 52);
      this.lblWidth.Name = "lblWidth";
      this.lblWidth.Size = new Size(38, 13);
      this.lblWidth.TabIndex = 2;
      this.lblWidth.Text = "Width";
      // 
      // lblHeight
      // 
      this.lblHeight.AutoSize = true;
      this.lblHeight.Location = new Point(8, 76);
      this.lblHeight.Name = "lblHeight";
      this.lblHeight.Size = new Size(35, 13);
      this.lblHeight.TabIndex = 1;
      this.lblHeight.Text = "Height";
      // 
      // cbPaperSize
      // 
      this.cbPaperSize.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cbPaperSize.FormattingEnabled = true;
      this.cbPaperSize.Location = new Point(12, 20);
      this.cbPaperSize.Name = "cbPaperSize";
      this.cbPaperSize.Size = new Size(280, 21);
      this.cbPaperSize.TabIndex = 0;
      this.cbPaperSize.SelectedIndexChanged += new EventHandler(this.cbPaperSize_SelectedIndexChanged);
      // 
      // groupBoxOrientation
      // 
      this.groupBoxOrientation.Controls.Add(this.panelPreview);
      this.groupBoxOrientation.Controls.Add(this.rbLandscape);
      this.groupBoxOrientation.Controls.Add(this.rbPortrait);
      this.groupBoxOrientation.Location = new Point(8, 112);
      this.groupBoxOrientation.Name = "groupBoxOrientation";
      this.groupBoxOrientation.Size = new Size(304, 72);
      this.groupBoxOrientation.TabIndex = 8;
      this.groupBoxOrientation.TabStop = false;
      this.groupBoxOrientation.Text = "Orientation";
      // 
      // panelPreview
      // 
      this.panelPreview.Location = new Point(232, 16);
      this.panelPreview.Name = "panelPreview";
      this.panelPreview.Size = new Size(48, 48);
      this.panelPreview.TabIndex = 1;
      this.panelPreview.Paint += new PaintEventHandler(this.panelPreview_Paint);
      // 
      // rbLandscape
      // 
      this.rbLandscape.AutoSize = true;
      this.rbLandscape.Location = new Point(12, 44);
      this.rbLandscape.Name = "rbLandscape";
      this.rbLandscape.Size = new Size(76, 17);
      this.rbLandscape.TabIndex = 0;
      this.rbLandscape.TabStop = true;
      this.rbLandscape.Text = "Landscape";
      this.rbLandscape.UseVisualStyleBackColor = true;
      this.rbLandscape.CheckedChanged += new EventHandler(this.rbOrientation_CheckedChanged);
      // 
      // rbPortrait
      // 
      this.rbPortrait.AutoSize = true;
      this.rbPortrait.Location = new Point(12, 20);
      this.rbPortrait.Name = "rbPortrait";
      this.rbPortrait.Size = new Size(61, 17);
      this.rbPortrait.TabIndex = 0;
      this.rbPortrait.TabStop = true;
      this.rbPortrait.Text = "Portrait";
      this.rbPortrait.UseVisualStyleBackColor = true;
      this.rbPortrait.CheckedChanged += new EventHandler(this.rbOrientation_CheckedChanged);
      // 
      // groupBoxMargins
      // 
      this.groupBoxMargins.Controls.Add(this.textBottom);
      this.groupBoxMargins.Controls.Add(this.lblRight);
      this.groupBoxMargins.Controls.Add(this.textRight);
      this.groupBoxMargins.Controls.Add(this.lblBottom);
      this.groupBoxMargins.Controls.Add(this.textTop);
      this.groupBoxMargins.Controls.Add(this.lblLeft);
      this.groupBoxMargins.Controls.Add(this.textLeft);
      this.groupBoxMargins.Controls.Add(this.lblTop);
      this.groupBoxMargins.Location = new Point(8, 188);
      this.groupBoxMargins.Name = "groupBoxMargins";
      this.groupBoxMargins.Size = new Size(304, 76);
      this.groupBoxMargins.TabIndex = 9;
      this.groupBoxMargins.TabStop = false;
      this.groupBoxMargins.Text = "Margins";
      // 
      // textBottom
      // 
      this.textBottom.Location = new Point(232, 44);
      this.textBottom.Name = "textBottom";
      this.textBottom.Size = new Size(60, 20);
      this.textBottom.TabIndex = 7;
      // 
      // lblRight
      // 
      this.lblRight.AutoSize = true;
      this.lblRight.Location = new Point(160, 24);
      this.lblRight.Name = "lblRight";
      this.lblRight.Size = new Size(41, 13);
      this.lblRight.TabIndex = 6;
      this.lblRight.Text = "Right";
      // 
      // textRight
      // 
      this.textRight.Location = new Point(232, 20);
      this.textRight.Name = "textRight";
      this.textRight.Size = new Size(60, 20);
      this.textRight.TabIndex = 5;
      // 
      // lblBottom
      // 
      this.lblBottom.AutoSize = true;
      this.lblBottom.Location = new Point(160, 48);
      this.lblBottom.Name = "lblBottom";
      this.lblBottom.Size = new Size(32, 13);
      this.lblBottom.TabIndex = 4;
      this.lblBottom.Text = "Bottom";
      // 
      // textTop
      // 
      this.textTop.Location = new Point(80, 44);
      this.textTop.Name = "textTop";
      this.textTop.Size = new Size(60, 20);
      this.textTop.TabIndex = 3;
      // 
      // lblLeft
      // 
      this.lblLeft.AutoSize = true;
      this.lblLeft.Location = new Point(8, 24);
      this.lblLeft.Name = "lblLeft";
      this.lblLeft.Size = new Size(25, 13);
      this.lblLeft.TabIndex = 2;
      this.lblLeft.Text = "Left";
      // 
      // textLeft
      // 
      this.textLeft.Location = new Point(80, 20);
      this.textLeft.Name = "textLeft";
      this.textLeft.Size = new Size(60, 20);
      this.textLeft.TabIndex = 1;
      // 
      // lblTop
      // 
      this.lblTop.AutoSize = true;
      this.lblTop.Location = new Point(8, 48);
      this.lblTop.Name = "lblTop";
      this.lblTop.Size = new Size(26, 13);
      this.lblTop.TabIndex = 0;
      this.lblTop.Text = "Top";
      // 
      // cbApplyForAll
      // 
      this.cbApplyForAll.AutoSize = true;
      this.cbApplyForAll.CheckAlign = ContentAlignment.TopLeft;
      this.cbApplyForAll.Checked = true;
      this.cbApplyForAll.CheckState = CheckState.Checked;
      this.cbApplyForAll.Location = new Point(8, 272);
      this.cbApplyForAll.Name = "cbApplyForAll";
      this.cbApplyForAll.Size = new Size(200, 17);
      this.cbApplyForAll.TabIndex = 10;
      this.cbApplyForAll.Text = "Apply for all pages";
      this.cbApplyForAll.TextAlign = ContentAlignment.TopLeft;
      this.cbApplyForAll.UseVisualStyleBackColor = true;
      // 
      // PreviewPageSetupForm
      // 
      this.AutoScaleDimensions = new SizeF(96F, 96F);
      this.ClientSize = new Size(320, 332);
      this.Controls.Add(this.cbApplyForAll);
      this.Controls.Add(this.groupBoxMargins);
      this.Controls.Add(this.groupBoxPaper);
      this.Controls.Add(this.groupBoxOrientation);
      this.Name = "PreviewPageSetupForm";
      this.Text = "Page Setup";
      this.FormClosed += new FormClosedEventHandler(this.PreviewPageSetupForm_FormClosed);
      this.Controls.SetChildIndex(this.btnOk, 0);
      this.Controls.SetChildIndex(this.btnCancel, 0);
      this.Controls.SetChildIndex(this.groupBoxOrientation, 0);
      this.Controls.SetChildIndex(this.groupBoxPaper, 0);
      this.Controls.SetChildIndex(this.groupBoxMargins, 0);
      this.Controls.SetChildIndex(this.cbApplyForAll, 0);
      this.groupBoxPaper.ResumeLayout(false);
      this.groupBoxPaper.PerformLayout();
      this.groupBoxOrientation.ResumeLayout(false);
      this.groupBoxOrientation.PerformLayout();
      this.groupBoxMargins.ResumeLayout(false);
      this.groupBoxMargins.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
