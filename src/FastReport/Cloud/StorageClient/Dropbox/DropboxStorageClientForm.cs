/*
 * Shows a two-page dialog that picks an export format and proxy settings, authorizes the user with
 * Dropbox through a browser form, and uploads the report. The constructor builds the storage
 * client with an empty storage config, and InitData fills the format list and restores the key,
 * secret, authorization flag, token and proxy fields from one configuration node. btnOkClick
 * applies the proxy, runs browser authorization when the flag is false, fetches a token if either
 * part is missing, saves the report and sets DialogResult to OK. The FormClosing handler then
 * validates the port and writes the client state and proxy fields back to the same node.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using App.Export.Excel;
using FastReport.Controls;
using FastReport.Forms;
using FastReport.Utils;
using FastReport.Export;

namespace FastReport.Cloud.StorageClient.Dropbox
{
	public class DropboxStorageClientForm : BaseDialogForm
	{
		private DropboxStorageClient DropboxStorageClient;

		/// <summary>
		/// Export instances parallel to cbFormat.Items: index 0 holds null for the first entry, and
		/// each later index holds a new instance of the export type listed at the same position.
		/// </summary>
		private List<ExportBase> exports;
		private Report Report;

		private System.ComponentModel.IContainer components;
		private PageControl pageControl1;
		private PageControlPage pgSavingOptions;
		private PageControlPage pgProxySettings;
		private ComboBox cbFormat;
		private Label lbFileFormat;
		private Button btnParameters;
		private Label lbColon;
		private Label lbPassword;
		private Label lbUserName;
		private Label lbIP;
		private TextBox tbProxyUserName;
		private TextBox tbPort;
		private TextBox tbProxyIP;
		private TextBox tbProxyPassword;

		public DropboxStorageClientForm(AppInfo appInfo, Report report)
		{
			var storageConfig = new DropboxStorageConfig("");
			DropboxStorageClient = new DropboxStorageClient(appInfo, storageConfig);
			Report = report;
			
			// Controls must exist before Localize sets their text and InitData fills them.
			InitializeComponent();
			Localize();
			
			InitData();
		}

	    private void InitData()
	    {
            exports = new List<ExportBase>();
            var list = new List<ObjectInfo>();
            RegisteredObjects.Objects.EnumItems(list);
            // This first entry pairs with a null export, so index 0 means no export object, and
            // cbFormatChanged keeps btnParameters disabled for it.
            cbFormat.Items.Add(Res.Get(StringLookup.Get(16681)));
            exports.Add(null);

            foreach (ObjectInfo info in list)
            {
                // Entries without a type are skipped in both lists, so the indexes stay aligned.
                if (info.Object == null)
                {
                    continue;
                }
                if (info.Object.IsSubclassOf(typeof(ExportBase)))
                {
                    cbFormat.Items.Add(Res.TryGet(info.Text));
                    // Both lists grow in the same branch, so positions match: with two export
                    // types, cbFormat has three items and exports holds null plus two instances.
                    exports.Add(Activator.CreateInstance(info.Object) as ExportBase);
                }
            }
            // Selecting index 0 raises SelectedIndexChanged, which leaves btnParameters disabled.
            cbFormat.SelectedIndex = 0;

            XmlItem root = Config.Root.FindItem(StringLookup.Get(17829)).FindItem(StringLookup.Get(17854));
            string appKey = root.GetProp(StringLookup.Get(17471));
            string appSecret = root.GetProp(StringLookup.Get(17500));
            
            // Stored values replace the ones from appInfo only when both are non-empty; otherwise
            // the constructor's values stay.
            if (!string.IsNullOrEmpty(appKey) && !string.IsNullOrEmpty(appSecret))
            {
                DropboxStorageClient.AppInfo.Key = appKey;
                DropboxStorageClient.AppInfo.Secret = appSecret;
            }
            
            string isUserAuthorized = root.GetProp(StringLookup.Get(17885));
            if (string.IsNullOrEmpty(isUserAuthorized))
            {
                DropboxStorageClient.IsUserAuthorized = false;
            }
            else
            {
                // Convert.ToBoolean accepts "True" or "False" in any case, which matches the
                // bool.ToString text that CheckAndSaveData writes; any other text throws
                // FormatException.
                DropboxStorageClient.IsUserAuthorized = Convert.ToBoolean(isUserAuthorized);
            }
            
            string tokenKey = root.GetProp(StringLookup.Get(17918));
            string tokenSecret = root.GetProp(StringLookup.Get(17947));
            // A token is restored only when both parts are non-empty; otherwise btnOkClick
            // requests a new one.
            if (!string.IsNullOrEmpty(tokenKey))
            {
                if (!string.IsNullOrEmpty(tokenSecret))
                {
                    DropboxStorageClient.AccessToken = new OAuth.Token(tokenKey, tokenSecret);
                }
            }
            
            tbProxyIP.Text = root.GetProp(StringLookup.Get(16866));
            tbPort.Text = root.GetProp(StringLookup.Get(17982));
            tbProxyUserName.Text = root.GetProp(StringLookup.Get(16879));
            tbProxyPassword.Text = root.GetProp(StringLookup.Get(16896));
	    }
        
		/// <summary>
		/// Returns true for empty text and for text Convert.ToInt32 parses, and false when it
		/// throws: "8080" gives true, "80a" gives false, "" gives true.
		/// </summary>
		private bool CheckPort(string port)
		{
			if (!string.IsNullOrEmpty(port))
			{
				try
				{
					System.Convert.ToInt32(port);
				}
				catch
				{
					return false;
				}
			}
			return true;
		}

		private bool CheckAndSaveData()
		{
			if (!string.IsNullOrEmpty(tbPort.Text))
			{
				if (!CheckPort(tbPort.Text))
				{
					FRMessageBox.Warning(Res.Get(StringLookup.Get(17991)));
					tbPort.Focus();
					return false;
				}
			}

			// Writes every property InitData reads, under the same keys, so the next opening of
			// the dialog restores them.
			XmlItem root = Config.Root.FindItem(StringLookup.Get(17829)).FindItem(StringLookup.Get(17854));
			root.SetProp(StringLookup.Get(17471), DropboxStorageClient.AppInfo.Key);
			root.SetProp(StringLookup.Get(17500), DropboxStorageClient.AppInfo.Secret);
            root.SetProp(StringLookup.Get(17885), DropboxStorageClient.IsUserAuthorized.ToString());
			root.SetProp(StringLookup.Get(17918), DropboxStorageClient.AccessToken.TokenKey);
			root.SetProp(StringLookup.Get(17947), DropboxStorageClient.AccessToken.TokenSecret);
			root.SetProp(StringLookup.Get(16866), tbProxyIP.Text);
			root.SetProp(StringLookup.Get(17982), tbPort.Text);
			root.SetProp(StringLookup.Get(16879), tbProxyUserName.Text);
			root.SetProp(StringLookup.Get(16896), tbProxyPassword.Text);
			
			return true;
		}

		public override void Localize()
		{
			base.Localize();
			MyRes res = new MyRes(StringLookup.Get(17401));
			Text = res.Get("");
			pgSavingOptions.Text = res.Get(StringLookup.Get(16812));
			pgProxySettings.Text = res.Get(StringLookup.Get(16821));
			
			lbFileFormat.Text = res.Get(StringLookup.Get(16832));
			btnParameters.Text = res.Get(StringLookup.Get(16849));

			lbIP.Text = res.Get(StringLookup.Get(16866));
			lbUserName.Text = res.Get(StringLookup.Get(16879));
			lbPassword.Text = res.Get(StringLookup.Get(16896));
		}
        
        /// <summary>
        /// Index 0 is the entry with a null export, so parameters are only available for a real
        /// export.
        /// </summary>
        private void cbFormatChanged(object sender, EventArgs e)
        {
            btnParameters.Enabled = cbFormat.SelectedIndex != 0;
        }
        
        private void btnParametersClick(object sender, EventArgs e)
        {
            // Because exports is index-aligned with cbFormat, this is the instance shown in the
            // combo; options set in its dialog stay in that instance and reach SaveReport.
            ExportBase export = exports[cbFormat.SelectedIndex];
            export.SetReport(Report);
            export.ShowDialog();
        }
        
        /// <summary>
        /// Only an OK close validates and saves, and
        /// cancelling the event keeps the dialog open.
        /// </summary>
        private void BaseDialogFormFormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                if (!CheckAndSaveData())
                {
                    e.Cancel = true;
                }
            }
        }
        
	    private void btnOkClick(object sender, EventArgs e)
	    {
            this.Cursor = Cursors.WaitCursor;
	        // Authorization runs only while the flag is false, so a client restored as authorized
	        // goes straight to the token and upload steps.
	        if (!DropboxStorageClient.IsUserAuthorized)
	        {
				int port;
				// The proxy is set only when an address is entered, and here empty port text also
				// passes CheckPort, leaving port 0; port text "3128" gives 3128.
				if (!string.IsNullOrEmpty(tbProxyIP.Text))
				{
				    port = 0;
				    if (!CheckPort(tbPort.Text))
				    {
				        FRMessageBox.Warning(Res.Get(StringLookup.Get(17991)));
				        tbPort.Focus();
				        this.Cursor = Cursors.Default;
				        return;
				    }
				    else if (!string.IsNullOrEmpty(tbPort.Text))
				    {
				        port = System.Convert.ToInt32(tbPort.Text);
				    }
                    DropboxStorageClient.ProxySettings = new CloudProxySettings(ProxyType.Http, tbProxyIP.Text, port, tbProxyUserName.Text, tbProxyPassword.Text);
				}

                var authorizationUrl = DropboxStorageClient.GetAuthorizationUrl();
                var authorizeDialog = new WebBrowserForm(authorizationUrl);
                // Only an OK result from the browser form counts as the user's consent.
                DialogResult result = authorizeDialog.ShowDialog();
                // Without the user's consent nothing is authorized or saved, and the dialog stays open.
                if (result != DialogResult.OK)
                {
                    this.Cursor = Cursors.Default;
                    return;
                }
                DropboxStorageClient.IsUserAuthorized = true;
            }

            // A token is requested when it is missing or has an empty part, as after a fresh
            // authorization.
            if (DropboxStorageClient.AccessToken == null || string.IsNullOrEmpty(DropboxStorageClient.AccessToken.TokenKey) || string.IsNullOrEmpty(DropboxStorageClient.AccessToken.TokenSecret))
            {
                DropboxStorageClient.GetAccessToken();
            }
	        // Receives the export at the selected index, which is null for the first entry.
	        DropboxStorageClient.SaveReport(Report, exports[cbFormat.SelectedIndex]);
	        // Setting OK closes the dialog: the FormClosing handler writes keys, tokens and proxy
	        // settings to the configuration, or keeps the dialog open on a wrong port.
	        DialogResult = DialogResult.OK;
	    }

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// btnOk and btnCancel come from BaseDialogForm and are only positioned here; the
		/// FormClosing subscription is what makes BaseDialogFormFormClosing validate and save on an
		/// OK close.
		/// </summary>
		private void InitializeComponent()
		{
			this.pageControl1 = new FastReport.Controls.PageControl();
			this.pgSavingOptions = new FastReport.Controls.PageControlPage();
			this.btnParameters = new System.Windows.Forms.Button();
			this.cbFormat = new System.Windows.Forms.ComboBox();
			this.lbFileFormat = new System.Windows.Forms.Label();
			this.pgProxySettings = new FastReport.Controls.PageControlPage();
			this.tbProxyPassword = new System.Windows.Forms.TextBox();
			this.tbProxyUserName = new System.Windows.Forms.TextBox();
			this.tbPort = new System.Windows.Forms.TextBox();
			this.tbProxyIP = new System.Windows.Forms.TextBox();
			this.lbColon = new System.Windows.Forms.Label();
			this.lbPassword = new System.Windows.Forms.Label();
			this.lbUserName = new System.Windows.Forms.Label();
			this.lbIP = new System.Windows.Forms.Label();
			this.pageControl1.SuspendLayout();
			this.pgSavingOptions.SuspendLayout();
			this.pgProxySettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(368, 138);
			// btnOkClick does the work and closes the form (under Mono a DialogResult here closes it before btnOkClick runs).
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
			this.btnOk.Click += new System.EventHandler(this.btnOkClick);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(449, 138);
			// 
			// pageControl1
			// 
			this.pageControl1.Controls.Add(this.pgSavingOptions);
			this.pageControl1.Controls.Add(this.pgProxySettings);
			this.pageControl1.HighlightPageIndex = -1;
			this.pageControl1.Location = new System.Drawing.Point(12, 12);
			this.pageControl1.Name = StringLookup.Get(16913);
			this.pageControl1.SelectorWidth = 100;
			this.pageControl1.Size = new System.Drawing.Size(512, 120);
			this.pageControl1.TabIndex = 19;
			this.pageControl1.Text = StringLookup.Get(16913);
			// 
			// pgSavingOptions
			// 
			this.pgSavingOptions.BackColor = System.Drawing.SystemColors.Window;
			this.pgSavingOptions.Controls.Add(this.btnParameters);
			this.pgSavingOptions.Controls.Add(this.cbFormat);
			this.pgSavingOptions.Controls.Add(this.lbFileFormat);
			this.pgSavingOptions.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pgSavingOptions.Location = new System.Drawing.Point(100, 1);
			this.pgSavingOptions.Name = StringLookup.Get(16938);
			this.pgSavingOptions.Size = new System.Drawing.Size(411, 118);
			this.pgSavingOptions.TabIndex = 0;
			this.pgSavingOptions.Text = StringLookup.Get(16812);
			// 
			// btnParameters
			// 
			this.btnParameters.Enabled = false;
			this.btnParameters.Location = new System.Drawing.Point(313, 40);
			this.btnParameters.Name = StringLookup.Get(16951);
			this.btnParameters.Size = new System.Drawing.Size(85, 23);
			this.btnParameters.TabIndex = 2;
			this.btnParameters.Text = StringLookup.Get(16980);
			this.btnParameters.UseVisualStyleBackColor = true;
			this.btnParameters.Click += new System.EventHandler(this.btnParametersClick);
			// 
			// cbFormat
			// 
			this.cbFormat.FormattingEnabled = true;
			this.cbFormat.Location = new System.Drawing.Point(178, 13);
			this.cbFormat.Name = StringLookup.Get(17003);
			this.cbFormat.Size = new System.Drawing.Size(220, 21);
			this.cbFormat.TabIndex = 1;
			this.cbFormat.SelectedIndexChanged += new System.EventHandler(this.cbFormatChanged);
			// 
			// lbFileFormat
			// 
			this.lbFileFormat.AutoSize = true;
			this.lbFileFormat.Location = new System.Drawing.Point(22, 16);
			this.lbFileFormat.Name = StringLookup.Get(17024);
			this.lbFileFormat.Size = new System.Drawing.Size(54, 13);
			this.lbFileFormat.TabIndex = 0;
			this.lbFileFormat.Text = StringLookup.Get(17051);
			// 
			// pgProxySettings
			// 
			this.pgProxySettings.BackColor = System.Drawing.SystemColors.Window;
			this.pgProxySettings.Controls.Add(this.tbProxyPassword);
			this.pgProxySettings.Controls.Add(this.tbProxyUserName);
			this.pgProxySettings.Controls.Add(this.tbPort);
			this.pgProxySettings.Controls.Add(this.tbProxyIP);
			this.pgProxySettings.Controls.Add(this.lbColon);
			this.pgProxySettings.Controls.Add(this.lbPassword);
			this.pgProxySettings.Controls.Add(this.lbUserName);
			this.pgProxySettings.Controls.Add(this.lbIP);
			this.pgProxySettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pgProxySettings.Location = new System.Drawing.Point(100, 1);
			this.pgProxySettings.Name = StringLookup.Get(17072);
			this.pgProxySettings.Size = new System.Drawing.Size(411, 118);
			this.pgProxySettings.TabIndex = 1;
			this.pgProxySettings.Text = StringLookup.Get(16821);
			// 
			// tbProxyPassword
			// 
			this.tbProxyPassword.Location = new System.Drawing.Point(126, 83);
			this.tbProxyPassword.Name = StringLookup.Get(17087);
			this.tbProxyPassword.Size = new System.Drawing.Size(200, 20);
			this.tbProxyPassword.TabIndex = 7;
			this.tbProxyPassword.UseSystemPasswordChar = true;
			// 
			// tbProxyUserName
			// 
			this.tbProxyUserName.Location = new System.Drawing.Point(126, 57);
			this.tbProxyUserName.Name = StringLookup.Get(17108);
			this.tbProxyUserName.Size = new System.Drawing.Size(200, 20);
			this.tbProxyUserName.TabIndex = 6;
			// 
			// tbPort
			// 
			this.tbPort.Location = new System.Drawing.Point(349, 13);
			this.tbPort.Name = StringLookup.Get(17129);
			this.tbPort.Size = new System.Drawing.Size(50, 20);
			this.tbPort.TabIndex = 5;
			// 
			// tbProxyIP
			// 
			this.tbProxyIP.Location = new System.Drawing.Point(126, 13);
			this.tbProxyIP.Name = StringLookup.Get(17142);
			this.tbProxyIP.Size = new System.Drawing.Size(200, 20);
			this.tbProxyIP.TabIndex = 4;
			// 
			// lbColon
			// 
			this.lbColon.AutoSize = true;
			this.lbColon.Location = new System.Drawing.Point(332, 16);
			this.lbColon.Name = StringLookup.Get(17159);
			this.lbColon.Size = new System.Drawing.Size(11, 13);
			this.lbColon.TabIndex = 3;
			this.lbColon.Text = StringLookup.Get(3592);
			// 
			// lbPassword
			// 
			this.lbPassword.AutoSize = true;
			this.lbPassword.Location = new System.Drawing.Point(22, 86);
			this.lbPassword.Name = StringLookup.Get(17180);
			this.lbPassword.Size = new System.Drawing.Size(57, 13);
			this.lbPassword.TabIndex = 2;
			this.lbPassword.Text = StringLookup.Get(17207);
			// 
			// lbUserName
			// 
			this.lbUserName.AutoSize = true;
			this.lbUserName.Location = new System.Drawing.Point(22, 60);
			this.lbUserName.Name = StringLookup.Get(17226);
			this.lbUserName.Size = new System.Drawing.Size(59, 13);
			this.lbUserName.TabIndex = 1;
			this.lbUserName.Text = StringLookup.Get(17253);
			// 
			// lbIP
			// 
			this.lbIP.AutoSize = true;
			this.lbIP.Location = new System.Drawing.Point(22, 16);
			this.lbIP.Name = StringLookup.Get(17272);
			this.lbIP.Size = new System.Drawing.Size(43, 13);
			this.lbIP.TabIndex = 0;
			this.lbIP.Text = StringLookup.Get(17295);
			// 
			// DropboxStorageClientForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(536, 173);
			this.Controls.Add(this.pageControl1);
			this.Name = StringLookup.Get(18038);
			this.Text = StringLookup.Get(17355);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BaseDialogFormFormClosing);
			this.Controls.SetChildIndex(this.btnCancel, 0);
			this.Controls.SetChildIndex(this.btnOk, 0);
			this.Controls.SetChildIndex(this.pageControl1, 0);
			this.pageControl1.ResumeLayout(false);
			this.pgSavingOptions.ResumeLayout(false);
			this.pgSavingOptions.PerformLayout();
			this.pgProxySettings.ResumeLayout(false);
			this.pgProxySettings.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
