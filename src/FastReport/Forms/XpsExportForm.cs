/*
 * Provides the XPS export dialog. Init and Done only forward to BaseExportForm, Localize sets the
 * title from the Export,Xps resource, and InitializeComponent lays out inherited controls.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FastReport;
using FastReport.Utils;

namespace FastReport.Forms
{
    class XpsExportForm : BaseExportForm
    {
        private IContainer components = null;

        public XpsExportForm()
        {
            InitializeComponent();
        }

        public override void Init(Export.ExportBase export)
        {
            base.Init(export);
        }

        protected override void Done()
        {
            base.Done();
        }

        /// <summary>
        /// Translates the dialog's verbal strings.
        /// </summary>
        public override void Localize()
        {
            base.Localize();
            MyRes res = new MyRes("Export,Xps");
            Text = res.Get("");
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Components are released only when disposing is true, meaning from an explicit
            // Dispose and not from finalization.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// The controls set here are not declared in this class, so they come from BaseExportForm;
        /// layout is suspended before sizes change and resumed after.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbPageRange.SuspendLayout();
            this.pcPages.SuspendLayout();
            this.panPages.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbPageRange
            // 
            this.gbPageRange.Location = new System.Drawing.Point(8, 4);
            // 
            // pcPages
            // 
            this.pcPages.Location = new System.Drawing.Point(0, 0);
            this.pcPages.Size = new System.Drawing.Size(276, 136);
            // 
            // panPages
            // 
            this.panPages.Size = new System.Drawing.Size(276, 136);
            // 
            // cbOpenAfter
            // 
            this.cbOpenAfter.Location = new System.Drawing.Point(8, 144);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(112, 168);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(192, 168);
            this.btnCancel.TabIndex = 1;
            // 
            // XpsExportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(276, 201);
            this.Name = "XpsExportForm";
            this.Text = "XPSExportForm";
            this.gbPageRange.ResumeLayout(false);
            this.gbPageRange.PerformLayout();
            this.pcPages.ResumeLayout(false);
            this.panPages.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
