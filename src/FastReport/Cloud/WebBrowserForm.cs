using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using FastReport.Forms;
using FastReport.Utils;

namespace FastReport.Cloud
{
    /// <summary>
    /// Shows the page where the user lets the application at the cloud storage: the address, a link
    /// that opens it in the system's browser, and OK to go on once access is given.
    /// </summary>
    public class WebBrowserForm : BaseDialogForm
    {
        private TextBox tbUrl;
        private LinkLabel lnkOpen;

        public string Url { get; private set; }

        public WebBrowserForm(string url)
        {
            Url = url;
            tbUrl = new TextBox();
            tbUrl.ReadOnly = true;
            tbUrl.Text = url;
            tbUrl.Location = new Point(12, 12);
            tbUrl.Size = new Size(460, 20);
            lnkOpen = new LinkLabel();
            lnkOpen.AutoSize = true;
            lnkOpen.Location = new Point(12, 42);
            lnkOpen.Text = url;
            lnkOpen.LinkClicked += lnkOpen_LinkClicked;
            btnOk.Location = new Point(316, 72);
            btnCancel.Location = new Point(397, 72);
            Controls.Add(tbUrl);
            Controls.Add(lnkOpen);
            ClientSize = new Size(484, 107);
            Localize();
            Text = url;
        }

        private void lnkOpen_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(Url);
        }
    }
}
