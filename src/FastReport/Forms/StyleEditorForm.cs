/*
 * Edits a copy of a report's style collection and hands that copy back to the report only when the
 * dialog closes with OK. The list view mirrors the collection in the same order, each item holding
 * its Style in Tag, and every list operation changes both, so a list index also indexes the
 * collection. Selection changes pass through a short timer before the edit controls and preview
 * refresh. Editors read values from the first selected style and write them to every selected
 * style.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FastReport.Forms;
using FastReport.Utils;

namespace FastReport.Forms
{
    /// <summary>
    /// The form that allows you to configure styles.
    /// </summary>
    internal class StyleEditorForm : BaseDialogForm
    {
        private System.Windows.Forms.GroupBox gbEdit;
        /// <summary>
        /// Target report; its Styles are replaced and reapplied in FormClosed when the result is
        /// OK.
        /// </summary>
        private Report report;
        /// <summary>
        /// Working collection obtained from Clone in the Styles setter; all list operations,
        /// loading and saving act on it rather than on report.Styles directly.
        /// </summary>
        private StyleCollection styles;
        /// <summary>
        /// Scratch text object reused by pnSample_Paint to preview the selected style; disposed in
        /// FormClosed.
        /// </summary>
        private TextObject textObject;
        private Panel pnSample;
        private Button butStyleBorder;
        private Button butStyleFill;
        private Button butStyleFont;
        private Button butStyleTextFill;
        private GroupBox gbItems;
        private ListView lvItems;
        private Button btnMoveDown;
        private Button btnMoveUp;
        private Button btnDelete;
        private Button btnNew;
        private Button btnLoad;
        private Button btnSave;
        /// <summary>
        /// Delays refreshing the edit group and preview after a selection change; see
        /// updateTimer_Tick.
        /// </summary>
        private Timer updateTimer;
        private bool ignoreCheckBox; // this flag is set when we initialize check boxes, so the chStyleOpt*_CheckedChanged handlers can understand why they were fired
        private System.ComponentModel.IContainer components;
        private Button btnEdit;
        private CheckBox chStyleOptBorder;
        private CheckBox chStyleOptFill;
        private CheckBox chStyleOptFont;
        private CheckBox chStyleOptTextFill;

        /// <summary>
        /// Initializes a new instance of the <see cref="StyleEditorForm"/> class with a specified report.
        /// </summary>
        /// <param name="report">Report to edit.</param>
        public StyleEditorForm(Report report)
        {
            // textObject must exist before Localize, which sets its sample text.
            this.report = report;
            textObject = new TextObject();
            updateTimer = new Timer();
            updateTimer.Interval = 50;
            updateTimer.Tick += new EventHandler(updateTimer_Tick);
            // Designer controls must exist before the image list, the captions and the Styles
            // setter, which fills lvItems.
            InitializeComponent();
            lvItems.SmallImageList = Res.GetImages();
            Localize();

            // Goes through the setter, so the form works on a clone and the list is built from it.
            Styles = report.Styles;
            this.Font = DrawUtils.DefaultReportFont;
        }

        /// <summary>
        /// First selected style, or null with no selection; with several selected, editors take
        /// their starting values from this one.
        /// </summary>
        private Style SelectedStyle
        {
            get
            {
                if (lvItems.SelectedItems.Count == 0)
                    return null;
                return lvItems.SelectedItems[0].Tag as Style;
            }
        }

        private StyleCollection Styles
        {
            get { return styles; }
            set
            {
                // Clone before filling the list, so Cancel leaves report.Styles as it was.
                styles = value.Clone();
                UpdateStyles();
            }
        }

        /// <inheritdoc/>
        public override void Localize()
        {
            base.Localize();
            // Captions come from the StyleEditor resource section, with Res.Get for keys outside
            // it; images are fetched by index.
            MyRes res = new MyRes("ComponentsEditor,StyleEditor");
            this.Text = res.Get("");
            gbItems.Text = res.Get("StyleItems");
            btnNew.Text = res.Get("StyleNew");
            btnDelete.Text = res.Get("Delete");
            btnEdit.Text = res.Get("Rename");
            btnMoveUp.Image = Res.GetImage(208);
            btnMoveDown.Image = Res.GetImage(209);
            btnLoad.Text = res.Get("StyleLoad");
            btnSave.Text = res.Get("StyleSave");
            gbEdit.Text = res.Get("StyleEdit");
            butStyleBorder.Image = Res.GetImage(36);
            butStyleBorder.Text = res.Get("EditBorder");
            butStyleFill.Image = Res.GetImage(38);
            butStyleFill.Text = res.Get("EditFill");
            butStyleFont.Image = Res.GetImage(59);
            butStyleFont.Text = res.Get("EditFont");
            butStyleTextFill.Image = Res.GetImage(23);
            butStyleTextFill.Text = res.Get("StyleSolidFill");
            this.textObject.Text = res.Get("Sample");
        }

        #region Private Methods
        /// <summary>
        /// Draws the sample with the selected style; with nothing selected the panel shows only its
        /// background.
        /// </summary>
        private void pnSample_Paint(object sender, PaintEventArgs e)
        {
            if (SelectedStyle == null)
                return;
            textObject.ApplyStyle(SelectedStyle);
            // Inset by 2 pixels on each side; for the designer's 144x68 panel the text occupies
            // 2,2 to 142,66.
            textObject.Bounds = new RectangleF(2, 2, pnSample.Width - 4, pnSample.Height - 4);
            textObject.HorzAlign = HorzAlign.Center;
            textObject.VertAlign = VertAlign.Center;
            // A fresh cache per paint is released right after drawing.
            using (GraphicCache cache = new GraphicCache())
            {
                FRPaintEventArgs args = new FRPaintEventArgs(e.Graphics, 1, 1, cache);
                textObject.Draw(args);
            }
        }

        private void RedrawStyle()
        {
            // Refresh invalidates and repaints at once, so pnSample_Paint runs before this
            // returns.
            pnSample.Refresh();
        }

        /// <summary>
        /// Syncs buttons and check boxes with the selection; with no selection everything editable
        /// is disabled and the check boxes keep their last values.
        /// </summary>
        private void UpdateEditControls()
        {
            Boolean hasSelection = (SelectedStyle != null);
            btnDelete.Enabled = hasSelection;
            btnEdit.Enabled = hasSelection;
            btnMoveUp.Enabled = hasSelection;
            btnMoveDown.Enabled = hasSelection;
            gbEdit.Enabled = hasSelection;

            if (hasSelection)
            {
                // Setting Checked raises CheckedChanged; the flag makes those handlers return so
                // loading values does not write them back into the styles.
                ignoreCheckBox = true;
                chStyleOptBorder.Checked = SelectedStyle.ApplyBorder;
                chStyleOptFill.Checked = SelectedStyle.ApplyFill;
                chStyleOptTextFill.Checked = SelectedStyle.ApplyTextFill;
                chStyleOptFont.Checked = SelectedStyle.ApplyFont;
                // Each edit button is usable only while its matching apply option is on.
                butStyleBorder.Enabled = SelectedStyle.ApplyBorder;
                butStyleFill.Enabled = SelectedStyle.ApplyFill;
                butStyleTextFill.Enabled = SelectedStyle.ApplyTextFill;
                butStyleFont.Enabled = SelectedStyle.ApplyFont;
                ignoreCheckBox = false;
            }
        }

        /// <summary>
        /// Copies all four check box states, not only the changed one, to every selected style;
        /// with a multi-selection each style ends up with the same four options.
        /// </summary>
        private void CopyApplyOptions()
        {
            foreach (ListViewItem item in lvItems.SelectedItems)
            {
                Style style = item.Tag as Style;
                style.ApplyBorder = chStyleOptBorder.Checked;
                style.ApplyFill = chStyleOptFill.Checked;
                style.ApplyTextFill = chStyleOptTextFill.Checked;
                style.ApplyFont = chStyleOptFont.Checked;
            }
            RedrawStyle();
        }

        /// <summary>
        /// Rebuilds the list from the collection in order, keeping list index and collection index
        /// aligned.
        /// </summary>
        private void UpdateStyles()
        {
            lvItems.Items.Clear();
            foreach (Style style in styles)
            {
                ListViewItem item = lvItems.Items.Add(style.Name, 87);
                item.Tag = style;
            }
            // Selecting the first item also starts the update timer, but the direct call below
            // refreshes the controls immediately.
            if (lvItems.Items.Count > 0)
                lvItems.Items[0].Selected = true;

            UpdateEditControls();
            lvItems.Focus();
        }
        #endregion

        #region Event handlers
        // a timer reduces flickering when the selection changes quickly
        private void updateTimer_Tick(object sender, EventArgs e)
        {
            // Runs once after a selection change and then stops itself, so a burst of changes
            // within 50 ms redraws once instead of per step.
            UpdateEditControls();
            RedrawStyle();
            updateTimer.Stop();
        }

        private void lvItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateTimer.Start();
        }

        /// <summary>
        /// Validates a rename before the list accepts it; setting CancelEdit restores the old
        /// label.
        /// </summary>
        private void lvItems_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            if (e.Label == null) // the user cancelled editing
                return;
            if (e.Label == "") // name can't be empty
            {
                e.CancelEdit = true;
                return;
            }

            // The edited style itself is skipped, so keeping the same name is accepted.
            Style style = lvItems.Items[e.Item].Tag as Style;
            // check if name is already used
            bool nameUsed = false;
            foreach (Style st in styles)
            {
                if (st != style)
                {
                    // String.Compare here is case-sensitive, so "Style1" and "style1" count as
                    // different names.
                    if (String.Compare(st.Name, e.Label) == 0)
                    {
                        nameUsed = true;
                        break;
                    }
                }
            }
            if (!nameUsed)
                style.Name = e.Label;
            else
            {
                FRMessageBox.Information(Res.Get("StyleErrName"));
                e.CancelEdit = true;
            }
        }

        /// <summary>
        /// Builds the first free name from the localized prefix plus a counter: if prefix1 and
        /// prefix2 exist, the loop stops at 3.
        /// </summary>
        private void btnNew_Click(object sender, EventArgs e)
        {
            Style style = new Style();
            int i = 1;
            string newName = Res.Get("StyleNew");
            while (styles.IndexOf(newName + i.ToString()) != -1)
                i++;
            style.Name = newName + i.ToString();
            // Appended to both the collection and the list so their order stays matched; the new
            // item opens for renaming at once, which goes through lvItems_AfterLabelEdit.
            styles.Add(style);

            ListViewItem item = lvItems.Items.Add(style.Name, 87);
            item.Tag = style;
            item.BeginEdit();
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            // Renaming works on exactly one item; with several selected the button does nothing.
            if (lvItems.SelectedItems.Count == 1)
                lvItems.SelectedItems[0].BeginEdit();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // Always takes the first selected item, because removing it shrinks SelectedItems;
            // repeats until none are left, removing each style from collection and list together.
            while (lvItems.SelectedItems.Count > 0)
            {
                Style style = lvItems.SelectedItems[0].Tag as Style;
                styles.Remove(style);
                lvItems.Items.Remove(lvItems.SelectedItems[0]);
            }
        }

        /// <summary>
        /// Moves one selected style up by one in both list and collection; the list index is used
        /// on the collection because their orders match.
        /// </summary>
        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            if (lvItems.SelectedItems.Count != 1)
                return;
            // Example: index 2 moves to 1 in both; at index 0 nothing changes.
            int index = lvItems.SelectedIndices[0];
            if (index > 0)
            {
                ListViewItem item = lvItems.SelectedItems[0];
                lvItems.Items.Remove(item);
                lvItems.Items.Insert(index - 1, item);

                Style style = styles[index];
                styles.Remove(style);
                styles.Insert(index - 1, style);
            }
        }

        /// <summary>
        /// Mirror of btnMoveUp_Click; the last item cannot move down.
        /// </summary>
        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            if (lvItems.SelectedItems.Count != 1)
                return;
            int index = lvItems.SelectedIndices[0];
            if (index < lvItems.Items.Count - 1)
            {
                ListViewItem item = lvItems.SelectedItems[0];
                lvItems.Items.Remove(item);
                lvItems.Items.Insert(index + 1, item);

                Style style = styles[index];
                styles.Remove(style);
                styles.Insert(index + 1, style);
            }
        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = Res.Get("StyleFilter");
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // Loading replaces the working collection's contents, so the list must be
                    // rebuilt to stay aligned.
                    styles.Load(dialog.FileName);
                    UpdateStyles();
                }
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            try
            {
                dialog.Filter = Res.Get("StyleFilter");
                // Appended when the user types a file name without an extension.
                dialog.DefaultExt = "frs";
                if (dialog.ShowDialog() == DialogResult.OK)
                    styles.Save(dialog.FileName);
            }
            finally
            {
                dialog.Dispose();
            }
        }

        /// <summary>
        /// Each option handler ignores programmatic changes and an empty selection, toggles its
        /// edit button, then copies all options to the selection.
        /// </summary>
        private void chStyleOptBorder_CheckedChanged(object sender, EventArgs e)
        {
            if (ignoreCheckBox || SelectedStyle == null)
                return;
            butStyleBorder.Enabled = chStyleOptBorder.Checked;
            CopyApplyOptions();
        }

        private void chStyleOptFill_CheckedChanged(object sender, EventArgs e)
        {
            if (ignoreCheckBox || SelectedStyle == null)
                return;
            butStyleFill.Enabled = chStyleOptFill.Checked;
            CopyApplyOptions();
        }

        private void chStyleOptFont_CheckedChanged(object sender, EventArgs e)
        {
            if (ignoreCheckBox || SelectedStyle == null)
                return;
            butStyleFont.Enabled = chStyleOptFont.Checked;
            CopyApplyOptions();
        }

        private void chStyleOptTextFill_CheckedChanged(object sender, EventArgs e)
        {
            if (ignoreCheckBox || SelectedStyle == null)
                return;
            butStyleTextFill.Enabled = chStyleOptTextFill.Checked;
            CopyApplyOptions();
        }

        /// <summary>
        /// Edits a clone of the first selected style's border, so Cancel changes nothing; on OK
        /// each selected style gets its own clone.
        /// </summary>
        private void butStyleBorder_Click(object sender, EventArgs e)
        {
            if (SelectedStyle == null)
                return;
            using (BorderEditorForm form = new BorderEditorForm())
            {
                form.Border = SelectedStyle.Border.Clone();
                if (form.ShowDialog() == DialogResult.OK)
                {
                    foreach (ListViewItem item in lvItems.SelectedItems)
                    {
                        (item.Tag as Style).Border = form.Border.Clone();
                    }
                    RedrawStyle();
                }
            }
        }

        /// <summary>
        /// Same pattern as the border editor, for the background fill.
        /// </summary>
        private void butStyleFill_Click(object sender, EventArgs e)
        {
            if (SelectedStyle == null)
                return;
            using (FillEditorForm form = new FillEditorForm())
            {
                form.Fill = SelectedStyle.Fill.Clone();
                if (form.ShowDialog() == DialogResult.OK)
                {
                    foreach (ListViewItem item in lvItems.SelectedItems)
                    {
                        (item.Tag as Style).Fill = form.Fill.Clone();
                    }
                    RedrawStyle();
                }
            }
        }

        /// <summary>
        /// On OK every selected style receives the Font returned by the dialog.
        /// </summary>
        private void butStyleFont_Click(object sender, EventArgs e)
        {
            if (SelectedStyle == null)
                return;
            using (FontDialog dialog = new FontDialog())
            {
                dialog.Font = SelectedStyle.Font;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    foreach (ListViewItem item in lvItems.SelectedItems)
                    {
                        (item.Tag as Style).Font = dialog.Font;
                    }
                    RedrawStyle();
                }
            }
        }

        /// <summary>
        /// Uses the fill editor on TextFill, cloning in and out as for the background fill.
        /// </summary>
        private void butStyleTextFill_Click(object sender, EventArgs e)
        {
            if (SelectedStyle == null)
                return;
            using (FillEditorForm form = new FillEditorForm())
            {
                form.Fill = SelectedStyle.TextFill.Clone();
                if (form.ShowDialog() == DialogResult.OK)
                {
                    foreach (ListViewItem item in lvItems.SelectedItems)
                    {
                        (item.Tag as Style).TextFill = form.Fill.Clone();
                    }
                    RedrawStyle();
                }
            }
        }

        /// <summary>
        /// The working collection reaches the report only on OK, then ApplyStyles runs; the preview
        /// object and timer are disposed whatever the result.
        /// </summary>
        private void StyleEditorForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                report.Styles = styles;
                report.ApplyStyles();
            }
            textObject.Dispose();
            updateTimer.Dispose();
        }
        #endregion // Event handlers

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases designer-owned components before the base form disposes its controls.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbEdit = new System.Windows.Forms.GroupBox();
			this.pnSample = new System.Windows.Forms.Panel();
			this.butStyleTextFill = new System.Windows.Forms.Button();
			this.butStyleFont = new System.Windows.Forms.Button();
			this.butStyleFill = new System.Windows.Forms.Button();
			this.butStyleBorder = new System.Windows.Forms.Button();
			this.gbItems = new System.Windows.Forms.GroupBox();
			this.btnMoveDown = new System.Windows.Forms.Button();
			this.btnMoveUp = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnLoad = new System.Windows.Forms.Button();
			this.btnEdit = new System.Windows.Forms.Button();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnNew = new System.Windows.Forms.Button();
			this.lvItems = new System.Windows.Forms.ListView();
			this.chStyleOptBorder = new System.Windows.Forms.CheckBox();
			this.chStyleOptFill = new System.Windows.Forms.CheckBox();
			this.chStyleOptFont = new System.Windows.Forms.CheckBox();
			this.chStyleOptTextFill = new System.Windows.Forms.CheckBox();
			this.gbEdit.SuspendLayout();
			this.gbItems.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(312, 264);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(392, 264);
			// 
			// gbEdit
			// 
			this.gbEdit.Controls.Add(this.chStyleOptTextFill);
			this.gbEdit.Controls.Add(this.chStyleOptFont);
			this.gbEdit.Controls.Add(this.chStyleOptFill);
			this.gbEdit.Controls.Add(this.chStyleOptBorder);
			this.gbEdit.Controls.Add(this.pnSample);
			this.gbEdit.Controls.Add(this.butStyleTextFill);
			this.gbEdit.Controls.Add(this.butStyleFont);
			this.gbEdit.Controls.Add(this.butStyleFill);
			this.gbEdit.Controls.Add(this.butStyleBorder);
			this.gbEdit.Location = new System.Drawing.Point(300, 4);
			this.gbEdit.Name = "gbEdit";
			this.gbEdit.Size = new System.Drawing.Size(168, 250);
			this.gbEdit.TabIndex = 3;
			this.gbEdit.TabStop = false;
			this.gbEdit.Text = "Style edit";
			// 
			// pnSample
			// 
			this.pnSample.BackColor = System.Drawing.SystemColors.Control;
			this.pnSample.Location = new System.Drawing.Point(12, 168);
			this.pnSample.Name = "pnSample";
			this.pnSample.Size = new System.Drawing.Size(144, 68);
			this.pnSample.TabIndex = 0;
			this.pnSample.Paint += new System.Windows.Forms.PaintEventHandler(this.pnSample_Paint);
			// 
			// butStyleTextFill
			// 
			this.butStyleTextFill.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.butStyleTextFill.Location = new System.Drawing.Point(36, 104);
			this.butStyleTextFill.Name = "butStyleTextFill";
			this.butStyleTextFill.Size = new System.Drawing.Size(120, 23);
			this.butStyleTextFill.TabIndex = 3;
			this.butStyleTextFill.Text = "Edit Text Fill";
			this.butStyleTextFill.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.butStyleTextFill.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.butStyleTextFill.UseVisualStyleBackColor = true;
			this.butStyleTextFill.Click += new System.EventHandler(this.butStyleTextFill_Click);
			// 
			// butStyleFont
			// 
			this.butStyleFont.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.butStyleFont.Location = new System.Drawing.Point(36, 76);
			this.butStyleFont.Name = "butStyleFont";
			this.butStyleFont.Size = new System.Drawing.Size(120, 23);
			this.butStyleFont.TabIndex = 2;
			this.butStyleFont.Text = "Edit Font";
			this.butStyleFont.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.butStyleFont.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.butStyleFont.UseVisualStyleBackColor = true;
			this.butStyleFont.Click += new System.EventHandler(this.butStyleFont_Click);
			// 
			// butStyleFill
			// 
			this.butStyleFill.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.butStyleFill.Location = new System.Drawing.Point(36, 48);
			this.butStyleFill.Name = "butStyleFill";
			this.butStyleFill.Size = new System.Drawing.Size(120, 23);
			this.butStyleFill.TabIndex = 1;
			this.butStyleFill.Text = "Edit Fill";
			this.butStyleFill.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.butStyleFill.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.butStyleFill.UseVisualStyleBackColor = true;
			this.butStyleFill.Click += new System.EventHandler(this.butStyleFill_Click);
			// 
			// butStyleBorder
			// 
			this.butStyleBorder.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.butStyleBorder.Location = new System.Drawing.Point(36, 20);
			this.butStyleBorder.Name = "butStyleBorder";
			this.butStyleBorder.Size = new System.Drawing.Size(120, 23);
			this.butStyleBorder.TabIndex = 0;
			this.butStyleBorder.Text = "Edit Border";
			this.butStyleBorder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.butStyleBorder.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.butStyleBorder.UseVisualStyleBackColor = true;
			this.butStyleBorder.Click += new System.EventHandler(this.butStyleBorder_Click);
			// 
			// gbItems
			// 
			this.gbItems.Controls.Add(this.btnMoveDown);
			this.gbItems.Controls.Add(this.btnMoveUp);
			this.gbItems.Controls.Add(this.btnSave);
			this.gbItems.Controls.Add(this.btnLoad);
			this.gbItems.Controls.Add(this.btnEdit);
			this.gbItems.Controls.Add(this.btnDelete);
			this.gbItems.Controls.Add(this.btnNew);
			this.gbItems.Controls.Add(this.lvItems);
			this.gbItems.Location = new System.Drawing.Point(8, 4);
			this.gbItems.Name = "gbItems";
			this.gbItems.Size = new System.Drawing.Size(284, 250);
			this.gbItems.TabIndex = 5;
			this.gbItems.TabStop = false;
			this.gbItems.Text = "Style items";
			// 
			// btnMoveDown
			// 
			this.btnMoveDown.Location = new System.Drawing.Point(180, 144);
			this.btnMoveDown.Name = "btnMoveDown";
			this.btnMoveDown.Size = new System.Drawing.Size(23, 23);
			this.btnMoveDown.TabIndex = 14;
			this.btnMoveDown.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnMoveDown.UseVisualStyleBackColor = true;
			this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
			// 
			// btnMoveUp
			// 
			this.btnMoveUp.Location = new System.Drawing.Point(180, 116);
			this.btnMoveUp.Name = "btnMoveUp";
			this.btnMoveUp.Size = new System.Drawing.Size(23, 23);
			this.btnMoveUp.TabIndex = 13;
			this.btnMoveUp.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnMoveUp.UseVisualStyleBackColor = true;
			this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
			// 
			// btnSave
			// 
			this.btnSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnSave.Location = new System.Drawing.Point(180, 213);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(92, 23);
			this.btnSave.TabIndex = 12;
			this.btnSave.Text = "Save";
			this.btnSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// btnLoad
			// 
			this.btnLoad.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnLoad.Location = new System.Drawing.Point(180, 184);
			this.btnLoad.Name = "btnLoad";
			this.btnLoad.Size = new System.Drawing.Size(92, 23);
			this.btnLoad.TabIndex = 11;
			this.btnLoad.Text = "Load";
			this.btnLoad.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnLoad.UseVisualStyleBackColor = true;
			this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
			// 
			// btnEdit
			// 
			this.btnEdit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnEdit.Location = new System.Drawing.Point(180, 76);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new System.Drawing.Size(92, 23);
			this.btnEdit.TabIndex = 10;
			this.btnEdit.Text = "Rename";
			this.btnEdit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnEdit.UseVisualStyleBackColor = true;
			this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnDelete.Location = new System.Drawing.Point(180, 48);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(92, 23);
			this.btnDelete.TabIndex = 9;
			this.btnDelete.Text = "Delete";
			this.btnDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnDelete.UseVisualStyleBackColor = true;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnNew
			// 
			this.btnNew.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnNew.Location = new System.Drawing.Point(180, 20);
			this.btnNew.Name = "btnNew";
			this.btnNew.Size = new System.Drawing.Size(92, 23);
			this.btnNew.TabIndex = 8;
			this.btnNew.Text = "New";
			this.btnNew.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnNew.UseVisualStyleBackColor = true;
			this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
			// 
			// lvItems
			// 
			this.lvItems.HideSelection = false;
			this.lvItems.LabelEdit = true;
			this.lvItems.Location = new System.Drawing.Point(12, 20);
			this.lvItems.Name = "lvItems";
			this.lvItems.Size = new System.Drawing.Size(157, 216);
			this.lvItems.TabIndex = 0;
			this.lvItems.UseCompatibleStateImageBehavior = false;
			this.lvItems.View = System.Windows.Forms.View.List;
			this.lvItems.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lvItems_AfterLabelEdit);
			this.lvItems.SelectedIndexChanged += new System.EventHandler(this.lvItems_SelectedIndexChanged);
			// 
			// chStyleOptBorder
			// 
			this.chStyleOptBorder.AutoSize = true;
			this.chStyleOptBorder.Location = new System.Drawing.Point(12, 24);
			this.chStyleOptBorder.Name = "chStyleOptBorder";
			this.chStyleOptBorder.Size = new System.Drawing.Size(15, 14);
			this.chStyleOptBorder.TabIndex = 4;
			this.chStyleOptBorder.UseVisualStyleBackColor = true;
			this.chStyleOptBorder.CheckedChanged += new System.EventHandler(this.chStyleOptBorder_CheckedChanged);
			// 
			// chStyleOptFill
			// 
			this.chStyleOptFill.AutoSize = true;
			this.chStyleOptFill.Location = new System.Drawing.Point(12, 52);
			this.chStyleOptFill.Name = "chStyleOptFill";
			this.chStyleOptFill.Size = new System.Drawing.Size(15, 14);
			this.chStyleOptFill.TabIndex = 4;
			this.chStyleOptFill.UseVisualStyleBackColor = true;
			this.chStyleOptFill.CheckedChanged += new System.EventHandler(this.chStyleOptFill_CheckedChanged);
			// 
			// chStyleOptFont
			// 
			this.chStyleOptFont.AutoSize = true;
			this.chStyleOptFont.Location = new System.Drawing.Point(12, 80);
			this.chStyleOptFont.Name = "chStyleOptFont";
			this.chStyleOptFont.Size = new System.Drawing.Size(15, 14);
			this.chStyleOptFont.TabIndex = 4;
			this.chStyleOptFont.UseVisualStyleBackColor = true;
			this.chStyleOptFont.CheckedChanged += new System.EventHandler(this.chStyleOptFont_CheckedChanged);
			// 
			// chStyleOptTextFill
			// 
			this.chStyleOptTextFill.AutoSize = true;
			this.chStyleOptTextFill.Location = new System.Drawing.Point(12, 108);
			this.chStyleOptTextFill.Name = "chStyleOptTextFill";
			this.chStyleOptTextFill.Size = new System.Drawing.Size(15, 14);
			this.chStyleOptTextFill.TabIndex = 4;
			this.chStyleOptTextFill.UseVisualStyleBackColor = true;
			this.chStyleOptTextFill.CheckedChanged += new System.EventHandler(this.chStyleOptTextFill_CheckedChanged);
			// 
			// StyleEditorForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(476, 295);
			this.Controls.Add(this.gbItems);
			this.Controls.Add(this.gbEdit);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.Name = "StyleEditorForm";
			this.Text = "StyleEditorForm";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.StyleEditorForm_FormClosed);
			this.Controls.SetChildIndex(this.btnOk, 0);
			this.Controls.SetChildIndex(this.gbEdit, 0);
			this.Controls.SetChildIndex(this.btnCancel, 0);
			this.Controls.SetChildIndex(this.gbItems, 0);
			this.gbEdit.ResumeLayout(false);
			this.gbEdit.PerformLayout();
			this.gbItems.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
