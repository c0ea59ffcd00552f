using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using BIFF8;
using FastReport;
using FastReport.Cloud;
using FastReport.Cloud.StorageClient.Dropbox;
using FastReport.Export;
using FastReport.Utils;
using Stubs;
using Xunit;

// The tests show forms and switch the settings folder, which other tests' forms and settings would see: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Tests
{
    // E6: XLS (BIFF8) export and reading it back; E7: saving a report to Dropbox (the stand-in in stubs/Dropbox).
    public class XlsDropboxTests
    {
        private static object Field(object obj, string name)
        {
            return obj.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj);
        }

        private static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static Report SalesReport()
        {
            Report report = new Report();
            ReportPage page = new ReportPage { Name = "Sales" };
            report.Pages.Add(page);
            page.ReportTitle = new ReportTitleBand { Name = "Title", Height = 40 };
            new TextObject { Name = "Caption", Text = "Sales report", Width = 200, Height = 20 }.Parent = page.ReportTitle;
            new TextObject { Name = "Amount", Text = "42", Left = 200, Width = 100, Height = 20 }.Parent = page.ReportTitle;
            return report;
        }

        [Fact]
        public void Xls_ExportedReport_ReadsBackItsCells()
        {
            Report report = SalesReport();
            report.Prepare();
            string file = Path.Combine(TempFolder(), "sales.xls");
            new Excel2003Document().Export(report, file);

            Excel2003Document document = new Excel2003Document();
            document.Read(file);
            object workbook = Field(document, "m_Wb");
            ArrayList strings = (ArrayList)Field(Field(workbook, "sharedStrings"), "strings");
            ArrayList sheets = (ArrayList)Field(workbook, "sheets");
            Assert.Contains("Sales report", strings.Cast<string>());
            Assert.Single(sheets);
            Assert.Equal("Sales", Field(sheets[0], "sheetName"));
        }

        [Fact]
        public void Xls_ReadingAFileThatIsNoCompoundDocument_IsRefused()
        {
            string file = Path.Combine(TempFolder(), "not.xls");
            File.WriteAllBytes(file, new byte[1024]);
            Assert.Throws<InvalidDataException>(() => new Excel2003Document().Read(file));
        }

        [Fact]
        public void Dropbox_FormFirstUseThroughAProxyWithoutPortAuthorizesUploadsAndStoresTheToken()
        {
            string saved = Config.Folder;
            int consents = 0;
            // the user's consent at the authorization page the form shows, then that page's OK
            EventHandler consent = (s, e) =>
            {
                WebBrowserForm page = Application.OpenForms.OfType<WebBrowserForm>().FirstOrDefault(f => f.Visible);
                if (page == null)
                    return;
                consents++;
                new WebClient().DownloadString(page.Url);
                ((Button)page.AcceptButton).PerformClick();
            };
            using (DropboxStub stub = new DropboxStub(TempFolder(), "appkey", "appsecret"))
            {
                try
                {
                    Config.Folder = TempFolder();
                    Config.Root.FindItem("Dropbox").SetProp("ServiceUrl", stub.Url);
                    Application.Idle += consent;
                    Report report = SalesReport();
                    report.FileName = "Sales.frx";
                    PressOk(report, typeof(Excel2003Document), "127.0.0.1");
                    PressOk(report, null);
                    Assert.Equal(1, consents);
                    new Excel2003Document().Read(Path.Combine(stub.Folder, "Sales.xls"));
                    Report stored = new Report();
                    stored.Load(Path.Combine(stub.Folder, "Sales.frx"));
                    Assert.NotNull(stored.FindObject("Caption"));
                }
                finally
                {
                    Application.Idle -= consent;
                    Config.Folder = saved;
                }
            }
        }

        [Fact]
        public void Dropbox_WrongProxyPortOrRefusedConsent_KeepsTheFormOpenAndSavesNothing()
        {
            string saved = Config.Folder;
            // the OK of the port warning; the user's consent at the authorization page or its Cancel
            bool consent = false;
            EventHandler answer = (s, e) =>
            {
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                WebBrowserForm page = top as WebBrowserForm;
                if (page != null && consent)
                    new WebClient().DownloadString(page.Url);
                if (top != null)
                    ((Button)(page != null && !consent ? page.CancelButton : top.AcceptButton)).PerformClick();
            };
            using (DropboxStub stub = new DropboxStub(TempFolder(), "appkey", "appsecret"))
            {
                try
                {
                    Config.Folder = TempFolder();
                    Config.Root.FindItem("Dropbox").SetProp("ServiceUrl", stub.Url);
                    Application.Idle += answer;
                    DropboxStorageClientForm form = new DropboxStorageClientForm(new AppInfo("appkey", "appsecret"), SalesReport());
                    form.Show();
                    // a wrong port stops before the authorization page; a right one, where the consent is refused
                    foreach (string port in new[] { "80a", "" })
                    {
                        consent = port != "";
                        ((TextBox)Field(form, "tbProxyIP")).Text = "127.0.0.1";
                        ((TextBox)Field(form, "tbPort")).Text = port;
                        ((Button)form.AcceptButton).PerformClick();
                        Assert.NotEqual(DialogResult.OK, form.DialogResult);
                        Assert.False(((DropboxStorageClient)Field(form, "DropboxStorageClient")).IsUserAuthorized);
                        Assert.Empty(Directory.GetFiles(stub.Folder));
                    }
                    form.Dispose();
                }
                finally
                {
                    Application.Idle -= answer;
                    Config.Folder = saved;
                }
            }
        }

        // Shows the form with the format of that export (null: the report file) chosen and presses its OK.
        private static void PressOk(Report report, Type format, string proxy = "")
        {
            using (DropboxStorageClientForm form = new DropboxStorageClientForm(new AppInfo("appkey", "appsecret"), report))
            {
                ((TextBox)Field(form, "tbProxyIP")).Text = proxy;
                List<ExportBase> exports = (List<ExportBase>)Field(form, "exports");
                ((ComboBox)Field(form, "cbFormat")).SelectedIndex = exports.FindIndex(e => e?.GetType() == format);
                form.Shown += (s, e) => ((Button)form.AcceptButton).PerformClick();
                Assert.Equal(DialogResult.OK, form.ShowDialog());
            }
        }
    }
}
