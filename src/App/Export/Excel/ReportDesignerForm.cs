/*
 * Shows a FastReport designer control inside a form and lets the user edit the report passed in.
 * The constructor picks the designer's visual style from the application's global style and copies
 * it into the environment settings. It also stops two named tool windows, when found, from being
 * hidden. Load attaches the report and restores the saved designer configuration. Closing may save
 * a modified report after a three-button prompt, and stores the designer configuration only when
 * the close goes ahead.
 */
namespace App.Export.Excel
{
    using FastReport.Design.StandardDesigner;
    using FastReport.Utils;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal class ReportDesignerForm : TorlevikUi._BaseClasses.BaseForm
    {
        private FastReport.Report report;
        private string title;
        /// <summary>
        /// Used only on closing: an empty string skips the save prompt entirely.
        /// </summary>
        private string fileName;
        private IContainer components;
        internal DesignerControl designer;

        public ReportDesignerForm(FastReport.Report report, FastReport.EnvironmentSettings environmentSettings, string title, string fileName) : base(StringLookup.Get(0x3dff8))
        {
            this.fileName = "";
            this.report = report;
            this.title = title;
            this.fileName = fileName;
            Bootstrap.Initialize();
            this.InitializeComponent();
            // Styles are compared in order and the first match wins; when none matches, the
            // designer keeps the Office2007Black style set in InitializeComponent.
            if (TorlevikUi.Globals.Style == StringLookup.Get(0x355ce))
            {
                this.designer.UIStyle = UIStyle.Office2007Blue;
            }
            else if (TorlevikUi.Globals.Style == StringLookup.Get(0x190a9))
            {
                this.designer.UIStyle = UIStyle.Office2007Black;
            }
            else if (TorlevikUi.Globals.Style == StringLookup.Get(0x3e01d))
            {
                this.designer.UIStyle = UIStyle.Office2007Silver;
            }
            else if (TorlevikUi.Globals.Style == StringLookup.Get(0x3e02a))
            {
                this.designer.UIStyle = UIStyle.VistaGlass;
            }
            else if (TorlevikUi.Globals.Style == StringLookup.Get(0x3e03f))
            {
                this.designer.UIStyle = UIStyle.Office2007Black;
            }
            else if (TorlevikUi.Globals.Style == StringLookup.Get(0x3e04a))
            {
                // Only this style also draws a line below the form caption.
                this.DrawLineBelowCaption = true;
                this.designer.UIStyle = UIStyle.Office2007Silver;
            }
            // Runs after the choice above, so the environment settings get whichever style the
            // designer ended up with.
            environmentSettings.UIStyle = this.designer.UIStyle;
            // A name that is not found, or that is not a tool window, gives null from the lookup
            // and cast and is skipped.
            foreach (string toolWindowName in new string[] { StringLookup.Get(0xd69e), StringLookup.Get(0xf2e9) })
            {
                FastReport.Design.ToolWindows.ToolWindowBase toolWindow = this.designer.Plugins.Find(toolWindowName) as FastReport.Design.ToolWindows.ToolWindowBase;
                if (toolWindow != null)
                {
                    toolWindow.CanHide = false;
                }
            }
            TorlevikUi.Wait.WaitStatic.WaitClear();
        }

        private void ReportDesignerForm_Load(object sender, EventArgs e)
        {
            // The report stored by the constructor is attached here, before the layout refresh and
            // the restore of the saved configuration; the title then replaces the caption set in
            // InitializeComponent.
            this.designer.Report = this.report;
            this.designer.RefreshLayout();
            this.designer.RestoreConfig();
            this.Text = this.title;
        }

        private void ReportDesignerForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs before Modified is read below, so changes still held by the active page are
            // taken into account.
            if ((this.designer.ActiveReportTab != null) && (this.designer.ActiveReportTab.ActivePageDesigner != null))
            {
                this.designer.ActiveReportTab.ActivePageDesigner.CheckModified();
            }
            if (this.designer.AskSave && (this.fileName != ""))
            {
                if (this.designer.Modified)
                {
                    // Answer 1 saves, 3 cancels the close, and any other answer closes without
                    // saving.
                    int answer = TorlevikUi.Dialogs.Answer3Buttons(TorlevikApi.Api.Iif_langue(TorlevikUi.Globals.Langue, 9), TorlevikApi.Api.Iif_langue(TorlevikUi.Globals.Langue, 2), TorlevikApi.Api.Iif_langue(TorlevikUi.Globals.Langue, 3), TorlevikApi.Api.Iif_langue(TorlevikUi.Globals.Langue, 1));
                    // The open report goes to its own file (Open, New and Save As change it). A file
                    // name with this prefix is written as the report's serialized text through
                    // StrToFile. Any other goes through the designer's Save, which asks for a file when
                    // the report has none; the form stays open when nothing was saved.
                    string file = this.report.FileName;
                    if ((answer == 1) && file.StartsWith(StringLookup.Get(0x1475)))
                    {
                        TorlevikApi.Api.StrToFile(this.report.SaveToString(), file);
                    }
                    else if ((answer == 1) && !file.StartsWith(StringLookup.Get(0x1475)))
                    {
                        e.Cancel = !this.designer.ActiveReportTab.Save(false);
                    }
                    else if (answer == 3)
                    {
                        e.Cancel = true;
                    }
                }
            }
            // A cancelled close updates the active page's content; only a close that goes ahead
            // saves the configuration that Load restores.
            if (e.Cancel)
            {
                if ((this.designer.ActiveReportTab != null) && (this.designer.ActiveReportTab.ActivePageDesigner != null))
                {
                    this.designer.ActiveReportTab.ActivePageDesigner.UpdateContent();
                }
            }
            else
            {
                this.designer.SaveConfig();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The designer fills the client area with its main menu hidden, and AskSave is on so the
        /// closing handler can prompt. Its layout state and the form icon come from the form's
        /// resources. The designer size and the client size are both 979 by 595 (0x3d3 by 0x253).
        /// The Load and FormClosing handlers are attached here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ReportDesignerForm));
            this.designer = new DesignerControl();
            this.designer.BeginInit();
            base.SuspendLayout();
            this.designer.AskSave = true;
            this.designer.Dock = DockStyle.Fill;
            this.designer.LayoutState = resources.GetString(StringLookup.Get(0x3df7e));
            this.designer.Location = new Point(0, 0);
            this.designer.Name = StringLookup.Get(0x3dfb7);
            this.designer.ShowMainMenu = false;
            this.designer.Size = new Size(0x3d3, 0x253);
            this.designer.TabIndex = 0;
            this.designer.UIStyle = UIStyle.Office2007Black;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x3d3, 0x253);
            base.Controls.Add(this.designer);
            base.ForceLicenceTooltipIfModal = true;
            base.Icon = (Icon) resources.GetObject(StringLookup.Get(0x3dfd8));
            base.Name = StringLookup.Get(0xdaeb);
            this.Text = StringLookup.Get(0x3dfed);
            base.Load += new EventHandler(this.ReportDesignerForm_Load);
            base.FormClosing += new FormClosingEventHandler(this.ReportDesignerForm_FormClosing);
            this.designer.EndInit();
            base.ResumeLayout(false);
        }
    }
}
