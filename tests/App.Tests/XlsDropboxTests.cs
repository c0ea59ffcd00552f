using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using App.Export.Excel;
using BIFF8;
using FastReport;
using FastReport.Cloud.OAuth;
using FastReport.Cloud.StorageClient.Dropbox;
using FastReport.Utils;
using Stubs;
using Xunit;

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

        private static DropboxStorageClient Client(DropboxStub stub)
        {
            return new DropboxStorageClient(new AppInfo("appkey", "appsecret"), new DropboxStorageConfig(stub.Url));
        }

        [Fact]
        public void Dropbox_FormSavesTheReportIntoTheStorage()
        {
            string saved = Config.Folder;
            using (DropboxStub stub = new DropboxStub(TempFolder(), "appkey", "appsecret"))
            {
                try
                {
                    Config.Folder = TempFolder();
                    Config.Root.FindItem("Dropbox").SetProp("ServiceUrl", stub.Url);
                    // the user's consent at the authorization page, then the access token the form finds in the settings
                    DropboxStorageClient client = Client(stub);
                    new WebClient().DownloadString(client.GetAuthorizationUrl());
                    Token token = client.GetAccessToken();
                    XmlItem root = Config.Root.FindItem(StringLookup.Get(17829)).FindItem(StringLookup.Get(17854));
                    root.SetProp(StringLookup.Get(17885), "True");
                    root.SetProp(StringLookup.Get(17918), token.TokenKey);
                    root.SetProp(StringLookup.Get(17947), token.TokenSecret);

                    Report report = SalesReport();
                    report.FileName = "Sales.frx";
                    using (DropboxStorageClientForm form = new DropboxStorageClientForm(new AppInfo("appkey", "appsecret"), report))
                        typeof(DropboxStorageClientForm).GetMethod("btnOkClick", BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(form, new object[] { null, EventArgs.Empty });

                    Report stored = new Report();
                    stored.Load(Path.Combine(stub.Folder, "Sales.frx"));
                    Assert.NotNull(stored.FindObject("Caption"));
                }
                finally
                {
                    Config.Folder = saved;
                }
            }
        }

        [Fact]
        public void Dropbox_UploadWithAnUnknownToken_IsRefusedAndStoresNothing()
        {
            using (DropboxStub stub = new DropboxStub(TempFolder(), "appkey", "appsecret"))
            {
                DropboxStorageClient client = Client(stub);
                client.AccessToken = new Token("made-up", "made-up");
                WebException e = Assert.Throws<WebException>(() => client.SaveReport(SalesReport(), null));
                Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)e.Response).StatusCode);
                Assert.Empty(Directory.GetFiles(stub.Folder));
            }
        }

        [Fact]
        public void Dropbox_AccessTokenWithoutTheUsersConsent_IsRefused()
        {
            using (DropboxStub stub = new DropboxStub(TempFolder(), "appkey", "appsecret"))
            {
                DropboxStorageClient client = Client(stub);
                client.GetAuthorizationUrl();
                Assert.Throws<WebException>(() => client.GetAccessToken());
            }
        }
    }
}
