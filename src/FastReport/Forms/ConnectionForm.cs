/*
 * A dialog for choosing a data connection type and editing its connection string. The constructor
 * fills the type combobox from the registered objects, and each selection change creates a
 * connection of that type, unless the connection is fixed, and swaps in that connection's editor
 * control. Closing with OK copies the login-prompt flag and the editor's string onto Connection,
 * testing the string first when no login prompt is set. Closing with the remember box checked
 * stores the chosen type's name in the config.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using FastReport;
using FastReport.Utils;
using FastReport.Data;

namespace FastReport.Forms
{
    internal class ConnectionForm : BaseDialogForm
    {
        /// <summary>
        /// Replaced and disposed on each combobox change while FNewMode is false.
        /// </summary>
        private DataConnectionBase FConnection;
        private FastReport.Data.ConnectionEditors.ConnectionEditorBase FEditor;
        /// <summary>
        /// When true, selection changes keep the current Connection instead of creating one.
        /// </summary>
        private bool FNewMode;
        private IContainer components;
        private GroupBox gbType;
        private ComboBox cbConnections;
        private CheckBox chbReadOnlyReg;
        private Button buttonTest;
        private CheckBox chbLoginPrompt;

        public ConnectionForm()
        {
            InitializeComponent();
            Localize();

            LoadConnections();
        }

        public DataConnectionBase Connection
        {
            get { return FConnection; }
            set { FConnection = value; }
        }

        public bool ConnectionFixed
        {
            get { return FNewMode; }
            set
            {
                // Set before the items change, because selecting index 0 below raises
                // SelectedIndexChanged, and with FNewMode already true that handler builds the
                // editor for the existing Connection rather than disposing it. Connection must
                // therefore be assigned before this setter runs.
                FNewMode = value;
                // adding a new connection
                if (value)
                {
                    cbConnections.Items.Clear();
                    cbConnections.Items.Add(RegisteredObjects.GetItemText(Connection));
                    cbConnections.SelectedIndex = 0;
                    cbConnections.Enabled = false;
                    chbReadOnlyReg.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Runs from the constructor, so setting SelectedIndex here already fires
        /// SelectedIndexChanged and creates a connection of the selected type.
        /// </summary>
        private void LoadConnections()
        {
            List<ObjectInfo> items = new List<ObjectInfo>();
            RegisteredObjects.Objects.EnumItems(items);
            // The remembered type is stored under a config node named after this form.
            string lastSelectedItem = Config.Root.
                FindItem(Const.BaseConfigKey).
                FindItem(Name).
                GetProp("LastSelectedItem");

            foreach (ObjectInfo item in items)
            {
                if (item.Object != null && item.Object.IsSubclassOf(typeof(DataConnectionBase)))
                {
                    cbConnections.Items.Add(item);
                    if (item.Object.Name == lastSelectedItem)
                    {
                        cbConnections.SelectedIndex = cbConnections.Items.Count - 1;
                        // Must follow the SelectedIndex assignment, since the selection handler
                        // resets this checkbox to false.
                        chbReadOnlyReg.Checked = true;
                    }
                }
            }

            // force load first item of connections
            if (cbConnections.SelectedIndex == -1)
            {
                cbConnections.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Works on a temporary swap: the editor's string is tested on Connection, then the
        /// previous string is restored, so a test never changes Connection. Errors are always
        /// shown; the success message only when showMessage is true.
        /// </summary>
        private bool TestConnection(bool showMessage)
        {
            string savedString = Connection.ConnectionString;
            Connection.ConnectionString = FEditor.ConnectionString;

            bool result = true;
            string message = "";
            try
            {
                Connection.TestConnection();
            }
            catch (Exception e)
            {
                result = false;
                message = e.Message;
            }

            Connection.ConnectionString = savedString;

            if (result)
            {
                if (showMessage) FRMessageBox.Information(Res.Get("Designer,DataSources,TestConnection,Message"));
            }
            else
            {
                if (!result) FRMessageBox.Error(message);
            }

            return result;
        }


        private void cbConnections_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                // In fixed mode the only item is the connection's text, not an ObjectInfo.
                ObjectInfo info = cbConnections.Items[e.Index] as ObjectInfo;
                string text = info != null ? Res.TryGet(info.Text) : cbConnections.Items[e.Index].ToString();
                TextRenderer.DrawText(e.Graphics, text, e.Font, e.Bounds.Location,
                    e.ForeColor);
            }
        }

        private void ConnectionForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // In fixed mode this box is disabled and was cleared by the selection handler, so the
            // cast below only runs when the selected item is an ObjectInfo.
            if (chbReadOnlyReg.Checked)
            {
                Config.Root.
                    FindItem(Const.BaseConfigKey).
                    FindItem(Name).
                    SetProp("LastSelectedItem", (cbConnections.SelectedItem as ObjectInfo).Object.Name);
            }
        }

        private void ConnectionForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                // assign the ConnectionString and check if it is alright
                if (Connection != null && FEditor != null)
                {
                    // With a login prompt the string is committed untested. A failed test cancels
                    // the close, so the dialog stays open with the user's input intact.
                    Connection.LoginPrompt = chbLoginPrompt.Checked;

                    // skip test if Connection.LoginPrompt == true
                    if (Connection.LoginPrompt || TestConnection(false))
                        Connection.ConnectionString = FEditor.ConnectionString;
                    else
                        e.Cancel = true;
                }
            }
        }

        private void cbConnections_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Cleared on every change, so the remembered-type box only stays checked if set after
            // the selection, as LoadConnections does.
            chbReadOnlyReg.Checked = false;

            SuspendLayout();

            // delete old editor if any
            if (FEditor != null) FEditor.Dispose();

            if (!FNewMode)
            {
                // create new connection if combobox is changed
                if (Connection != null) Connection.Dispose();
                Connection = null;
                Type connectionType = (cbConnections.SelectedItem as ObjectInfo).Object;
                Connection = Activator.CreateInstance(connectionType) as DataConnectionBase;
            }

            // The editor sits directly under gbType and the form height is recomputed around it.
            FEditor = Connection.GetEditor();
            // create new editor
            if (FEditor != null)
            {
                FEditor.Parent = this;
                FEditor.Location = new Point(0, gbType.Bottom);
                FEditor.Font = DrawUtils.DefaultReportFont;
                PerformAutoScale();
                FEditor.UpdateLayout();
                // Height is the editor bottom plus the login checkbox, the OK button and
                // gbType.Top * 5 of padding. With no editor this is 80 + 17 + btnOk.Height +
                // 20.
                ClientSize = new Size(ClientSize.Width, FEditor.Bottom + chbLoginPrompt.Height + btnOk.Height + gbType.Top * 5);
            }
            else
            {
                ClientSize = new Size(ClientSize.Width, gbType.Bottom + chbLoginPrompt.Height + btnOk.Height + gbType.Top * 5);
            }
            ResumeLayout();
            Refresh();

            // assign connection string to editor
            if (Connection != null && FEditor != null)
            {
                // Loads the existing string and login flag into the new editor so editing starts
                // from the connection's current values.
                FEditor.ConnectionString = Connection.ConnectionString;
                chbLoginPrompt.Checked = Connection.LoginPrompt;
            }

            // The Test button stays disabled until a connection exists.
            buttonTest.Enabled = (Connection != null);
        }

        private void buttonTest_Click(object sender, EventArgs e)
        {
            TestConnection(true);
        }

        public override void Localize()
        {
            base.Localize();
            // The form title uses the section's own entry, read with an empty key.
            MyRes res = new MyRes("Designer,DataSources,ConnectionEditor");
            Text = res.Get("");
            gbType.Text = res.Get("Type");
            chbReadOnlyReg.Text = res.Get("ReadOnlyReg");
            chbLoginPrompt.Text = res.Get("LoginPrompt");
            buttonTest.Text = res.Get("Test");
        }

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

        /// <summary>
        /// btnOk and btnCancel come from the base form. gbType at y=4 with height 76 gives the
        /// bottom of 80 that the height formula in the selection handler builds on.
        /// </summary>
        private void InitializeComponent()
        {
            gbType = new GroupBox();
            chbReadOnlyReg = new CheckBox();
            cbConnections = new ComboBox();
            buttonTest = new Button();
            chbLoginPrompt = new CheckBox();
            gbType.SuspendLayout();
            SuspendLayout();
            // 
            // btnOk
            // 
            btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOk.Location = new Point(172, 119);
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.Location = new Point(252, 119);
            // 
            // gbType
            // 
            gbType.Controls.Add(chbReadOnlyReg);
            gbType.Controls.Add(cbConnections);
            gbType.Location = new Point(8, 4);
            gbType.Name = "gbType";
            gbType.Size = new Size(320, 76);
            gbType.TabIndex = 1;
            gbType.TabStop = false;
            // 
            // chbReadOnlyReg
            // 
            chbReadOnlyReg.AutoSize = true;
            chbReadOnlyReg.Location = new Point(12, 48);
            chbReadOnlyReg.Name = "chbReadOnlyReg";
            chbReadOnlyReg.Size = new Size(155, 17);
            chbReadOnlyReg.TabIndex = 1;
            chbReadOnlyReg.UseVisualStyleBackColor = true;
            // 
            // cbConnections
            // 
            cbConnections.DrawMode = DrawMode.OwnerDrawFixed;
            cbConnections.DropDownStyle = ComboBoxStyle.DropDownList;
            cbConnections.FormattingEnabled = true;
            cbConnections.Location = new Point(12, 20);
            cbConnections.Name = "cbConnections";
            cbConnections.Size = new Size(296, 21);
            cbConnections.TabIndex = 0;
            cbConnections.DrawItem += new DrawItemEventHandler(cbConnections_DrawItem);
            cbConnections.SelectedIndexChanged += new EventHandler(cbConnections_SelectedIndexChanged);
            // 
            // buttonTest
            // 
            buttonTest.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonTest.AutoSize = true;
            buttonTest.Enabled = false;
            buttonTest.Location = new Point(8, 118);
            buttonTest.Name = "buttonTest";
            buttonTest.Size = new Size(93, 23);
            buttonTest.TabIndex = 2;
            buttonTest.UseVisualStyleBackColor = true;
            buttonTest.Click += new EventHandler(buttonTest_Click);
            // 
            // chbLoginPrompt
            // 
            chbLoginPrompt.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            chbLoginPrompt.AutoSize = true;
            chbLoginPrompt.Location = new Point(8, 92);
            chbLoginPrompt.Name = "chbLoginPrompt";
            chbLoginPrompt.Size = new Size(88, 17);
            chbLoginPrompt.TabIndex = 3;
            chbLoginPrompt.UseVisualStyleBackColor = true;
            // 
            // ConnectionForm
            // 
            AutoScaleDimensions = new SizeF(96f, 96f);
            ClientSize = new Size(337, 151);
            Controls.Add(chbLoginPrompt);
            Controls.Add(buttonTest);
            Controls.Add(gbType);
            Name = "ConnectionForm";
            FormClosed += new FormClosedEventHandler(ConnectionForm_FormClosed);
            FormClosing += new FormClosingEventHandler(ConnectionForm_FormClosing);
            Controls.SetChildIndex(btnCancel, 0);
            Controls.SetChildIndex(btnOk, 0);
            Controls.SetChildIndex(gbType, 0);
            Controls.SetChildIndex(buttonTest, 0);
            Controls.SetChildIndex(chbLoginPrompt, 0);
            gbType.ResumeLayout(false);
            gbType.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
