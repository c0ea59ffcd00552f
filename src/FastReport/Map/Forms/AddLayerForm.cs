/*
 * A dialog that adds a layer to a map, either by loading a spatial file or by creating an empty
 * layer fed by application data. FormClosing keeps the dialog open when file mode is chosen with
 * no path. FormClosed then applies the choice to the map, so Map must be set before the dialog
 * closes with OK. The path box and the new-layer check box are enabled only in file mode.
 */
using System;
using System.Windows.Forms;
using FastReport.Forms;
using FastReport.Utils;

namespace FastReport.Map.Forms
{
    internal class AddLayerForm : BaseDialogForm
    {
        #region Private Fields

        MapObject map;

        #endregion // Private Fields

        #region Designer stuff

        private System.ComponentModel.IContainer components;
        private RadioButton rbFromFile;
        private CheckBox cbAddToNewLayer;
        private RadioButton rbProviderData;
        private Label lbShapeFile;
        private FastReport.Controls.TextBoxButton tbShapeFile;

        public AddLayerForm()
        {
            InitializeComponent();            
            Localize();
        }

        #endregion // Designer stuff

        #region Properties

        public MapObject Map
        {
            get { return map; }
            set { map = value; }
        }

        #endregion // Properties

        #region Private Methods

        /// <summary>
        /// Both radio buttons use this handler. Because they form one group, reading
        /// rbFromFile.Checked gives the right state whichever one changed.
        /// </summary>
        private void rbFromFile_CheckedChanged(object sender, EventArgs e)
        {
            tbShapeFile.Enabled = rbFromFile.Checked;
            cbAddToNewLayer.Enabled = rbFromFile.Checked;
        }

        private void tbShapeFile_ButtonClick(object sender, EventArgs e)
        {
            using (System.Windows.Forms.OpenFileDialog open = new System.Windows.Forms.OpenFileDialog())
            {
                open.Filter = Res.Get("ComponentMenu,Line,SpatialData,File");
                // The starting folder comes from a static setting shared by all maps and is used
                // only when it has been set.
                if (!String.IsNullOrEmpty(MapObject.ShapefileFolder))
                    open.InitialDirectory = MapObject.ShapefileFolder;
                if (open.ShowDialog() == DialogResult.OK)
                {
                    tbShapeFile.Text = open.FileName;
                }
            }
        }

        private void AddLayerForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.DialogResult == DialogResult.OK)
            {
                // Setting Cancel stops the close, so FormClosed never sees an OK result with an
                // empty path.
                if (rbFromFile.Checked &&
                   String.IsNullOrEmpty(tbShapeFile.Text))
                {
                    FRMessageBox.Warning(Res.Get("ComponentMenu,Line,SpatialData,Warning"));
                    e.Cancel = true;
                }
            }
        }

        private void AddLayerForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.DialogResult == DialogResult.OK)
            {
                if (rbFromFile.Checked)
                {
                    // When the new-layer box is cleared, the path is stored as Shapefile on the
                    // last layer, which the code treats as the one Load has just produced.
                    map.Load(tbShapeFile.Text);
                    if (!cbAddToNewLayer.Checked)
                        map.Layers[map.Layers.Count - 1].Shapefile = tbShapeFile.Text;
                }
                else if (rbProviderData.Checked)
                {
                    // This layer has no file. It is marked as fed by application data after it has
                    // been added to the map.
                    MapLayer layer = new MapLayer();
                    Map.Layers.Add(layer);
                    layer.SpatialSource = SpatialSource.ApplicationData;                    
                }
            }
        }

        #endregion // Private Methods        

        #region Public Methods

        public override void Localize()
        {
            base.Localize();
            // These keys replace the placeholder texts set in InitializeComponent. Localize runs
            // after it in the constructor, so the localized texts are the ones shown.
            MyRes res = new MyRes("Map,AddLayerForm");
            this.Text = res.Get("");
            this.lbShapeFile.Text = res.Get("ShapeFile");
            this.rbFromFile.Text = res.Get("FromFile");
            this.cbAddToNewLayer.Text = res.Get("AddToNewLayer");
            this.rbProviderData.Text = res.Get("ProviderData");
            this.tbShapeFile.Image = Res.GetImage(1);
        }

        #endregion // Public Methods

        #region Overridden Methods

        /// <summary>
        /// The components container is disposed only on an explicit dispose, not during
        /// finalization.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion // Overridden Methods     

        private void InitializeComponent()
        {
            this.rbFromFile = new System.Windows.Forms.RadioButton();
            this.cbAddToNewLayer = new System.Windows.Forms.CheckBox();
            this.rbProviderData = new System.Windows.Forms.RadioButton();
            this.lbShapeFile = new System.Windows.Forms.Label();
            this.tbShapeFile = new FastReport.Controls.TextBoxButton();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(317, 184);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(397, 184);
            // 
            // rbFromFile
            // 
            this.rbFromFile.AutoSize = true;
            this.rbFromFile.Checked = true;
            this.rbFromFile.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.rbFromFile.Location = new System.Drawing.Point(28, 52);
            this.rbFromFile.Name = "rbFromFile";
            this.rbFromFile.Size = new System.Drawing.Size(105, 17);
            this.rbFromFile.TabIndex = 1;
            this.rbFromFile.TabStop = true;
            this.rbFromFile.Text = "FromSpatialFile";
            this.rbFromFile.UseVisualStyleBackColor = true;
            this.rbFromFile.CheckedChanged += new System.EventHandler(this.rbFromFile_CheckedChanged);
            // 
            // cbAddToNewLayer
            // 
            this.cbAddToNewLayer.AutoSize = true;
            this.cbAddToNewLayer.Checked = true;
            this.cbAddToNewLayer.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAddToNewLayer.Location = new System.Drawing.Point(48, 108);
            this.cbAddToNewLayer.Name = "cbAddToNewLayer";
            this.cbAddToNewLayer.Size = new System.Drawing.Size(186, 17);
            this.cbAddToNewLayer.TabIndex = 2;
            this.cbAddToNewLayer.Text = "AddToNewLayer";
            this.cbAddToNewLayer.UseVisualStyleBackColor = true;
            // 
            // rbProviderData
            // 
            this.rbProviderData.AutoSize = true;
            this.rbProviderData.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.rbProviderData.Location = new System.Drawing.Point(28, 144);
            this.rbProviderData.Name = "rbProviderData";
            this.rbProviderData.Size = new System.Drawing.Size(322, 17);
            this.rbProviderData.TabIndex = 1;
            this.rbProviderData.Text = "Создать слой данных для привязки к объектам карты";
            this.rbProviderData.UseVisualStyleBackColor = true;
            this.rbProviderData.CheckedChanged += new System.EventHandler(this.rbFromFile_CheckedChanged);
            // 
            // lbShapeFile
            // 
            this.lbShapeFile.AutoSize = true;
            this.lbShapeFile.Location = new System.Drawing.Point(12, 20);
            this.lbShapeFile.Name = "lbShapeFile";
            this.lbShapeFile.Size = new System.Drawing.Size(94, 13);
            this.lbShapeFile.TabIndex = 4;
            this.lbShapeFile.Text = "ShapefileLower";
            // 
            // tbShapeFile
            // 
            this.tbShapeFile.Image = null;
            this.tbShapeFile.Location = new System.Drawing.Point(48, 76);
            this.tbShapeFile.Name = "tbShapeFile";
            this.tbShapeFile.Size = new System.Drawing.Size(424, 21);
            this.tbShapeFile.TabIndex = 6;
            this.tbShapeFile.ButtonClick += new System.EventHandler(this.tbShapeFile_ButtonClick);
            // 
            // AddLayerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(483, 220);
            this.Controls.Add(this.rbFromFile);
            this.Controls.Add(this.lbShapeFile);
            this.Controls.Add(this.cbAddToNewLayer);
            this.Controls.Add(this.tbShapeFile);
            this.Controls.Add(this.rbProviderData);
            this.Name = "AddLayerForm";
            this.Text = "AddLayer";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AddLayerForm_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AddLayerForm_FormClosing);
            this.Controls.SetChildIndex(this.rbProviderData, 0);
            this.Controls.SetChildIndex(this.tbShapeFile, 0);
            this.Controls.SetChildIndex(this.cbAddToNewLayer, 0);
            this.Controls.SetChildIndex(this.lbShapeFile, 0);
            this.Controls.SetChildIndex(this.rbFromFile, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.btnOk, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
