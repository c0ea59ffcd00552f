/*
 * Exercises the XLS export and reader and the Dropbox save form through their real classes. The
 * XLS tests export a prepared report or build records, sector chains and drawing records by hand,
 * read them back with the same classes and inspect private state through Field. The Dropbox tests
 * point the Dropbox settings item at a DropboxStub and switch Config.Folder to an empty temp
 * folder. An Application.Idle handler answers their dialogs, and finally blocks unhook it and
 * restore the folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using App.Export.Excel;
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
        /// <summary>
        /// Reads a private instance field by reflection; private fields of base classes are not
        /// found, and a wrong name makes GetValue fail on a null field.
        /// </summary>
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

        /// <summary>
        /// Builds an unprepared one-page report, with the page named Sales, whose title band holds
        /// a text cell and a number cell to its right in one row.
        /// </summary>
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
        public void Xls_ExportedRowsReadBackWithTheirOwnCellsAndNumbers()
        {
            Report report = SalesReport();
            BandBase title = ((ReportPage)report.Pages[0]).ReportTitle;
            // The new objects sit at Top 20, right below the first row's 20-high objects and in
            // the same columns, so the export yields two rows of the same shape.
            new TextObject { Name = "Region", Text = "North", Top = 20, Width = 200, Height = 20 }.Parent = title;
            new TextObject { Name = "Units", Text = "7", Left = 200, Top = 20, Width = 100, Height = 20 }.Parent = title;
            report.Prepare();
            string file = Path.Combine(TempFolder(), "sales.xls");
            new Excel2003Document().Export(report, file);

            Excel2003Document document = new Excel2003Document();
            document.Read(file);
            SheetBlock sheet = (SheetBlock)((ArrayList)Field(Field(document, "m_Wb"), "sheets"))[0];
            // The sheet enumerates DbCellRecord row blocks and each block its RowRecords, so
            // SelectMany gathers the rows of every block.
            List<RowRecord> rows = sheet.Cast<DbCellRecord>().SelectMany(block => block.Cast<RowRecord>()).ToList();
            Assert.Equal(2, rows.Count);
            foreach (RowRecord row in rows)
            {
                // Each row must hold a shared-string text cell, an RK number cell and a blank cell
                // in that order, and every cell must carry its own row's index.
                Assert.Equal(new[] { typeof(SharedStringRecord), typeof(RkRecord), typeof(BlankCellRecord) }, row.Cast<object>().Select(cell => cell.GetType()));
                Assert.All(row.Cast<object>(), cell => Assert.Equal(Field(row, "rowIndex"), Field(cell, "row")));
            }
            // currency numbers in whole cents, both flag bits set
            Assert.Equal((4200u << 2) | 3, Field(rows[0][1], "rkValue"));
            // Units 7 is 700 cents; shifted left two bits it is 2800, and with both flag bits set
            // it is 2803.
            Assert.Equal((700u << 2) | 3, Field(rows[1][1], "rkValue"));
        }

        [Fact]
        public void Xls_RowWithoutCellsInABlock_KeepsTheRowsAfterItReadable()
        {
            // The one BiffWriter both writes the records into a new Workbook stream and parses
            // them back.
            BiffWriter workbook = new BiffWriter(new CompoundDocumentHeader(), new DirectoryEntry("Workbook", DirectoryEntry.DirEntryType.UseStream));
            SheetBlock sheet = new SheetBlock("Data");
            // Rows 0, 1 and 2 get 2, 0 and 1 blank cells, so the empty middle row must neither
            // shift nor swallow the row after it.
            int[] cells = { 2, 0, 1 };
            for (ushort r = 0; r < cells.Length; r++)
            {
                RowRecord row = new RowRecord(r, 0, 2, 300, 320u);
                for (ushort c = 0; c < cells[r]; c++)
                    row.Add(new BlankCellRecord(r, c, 0));
                sheet.AddCellRecord(row);
            }
            sheet.WriteBoundSheet(workbook);
            sheet.WriteBlock(workbook);
            // The written length goes into the entry and the position returns to 0, so the parse
            // starts at the first record and covers what was written.
            workbook.Entry.StreamSize = (uint)workbook.Length;
            workbook.Position = 0;

            workbook.ParseWorkbookStream(workbook.Entry);
            SheetBlock read = (SheetBlock)((ArrayList)Field(workbook, "sheets"))[0];
            Assert.Equal(cells, ((DbCellRecord)read[0]).Cast<RowRecord>().Select(row => row.Count));
        }

        [Fact]
        public void Xls_IndexAndNumberCell_WriteTheValuesTheyHold()
        {
            // an INDEX record body for rows 0 to 40 (two row blocks) with the blocks' positions
            StreamHelper index = new StreamHelper();
            // Four bytes are skipped before the five values, and the check drops the first four
            // bytes of WriteIndex's output, so the rest must equal this whole body.
            index.Skip(4);
            foreach (uint value in new uint[] { 0, 40, 0, 1000, 2000 })
                index.WriteUint(value);
            index.Position = 0;
            SheetBlock sheet = new SheetBlock();
            sheet.ReadIndex(index);
            StreamHelper written = new StreamHelper();
            sheet.WriteIndex(written);
            Assert.Equal(index.ToArray(), written.ToArray().Skip(4));

            // a number cell keeps the integer flag (bit 1): 5 is (5 << 2) | 2
            StreamHelper cell = new StreamHelper();
            new RkRecord(0, 0, 0, 5f).Write(cell);
            // 22 is 20 with bit 1 set and bit 0 clear, so 5 is stored as a plain integer and not
            // as a value divided by 100; the field is read at byte offset 10.
            Assert.Equal(22u, BitConverter.ToUInt32(cell.ToArray(), 10));
        }

        [Fact]
        public void Xls_RegularStreamStartingAtSectorZero_LoadsWhole()
        {
            // 4096 bytes (the regular-size minimum) in the chain 0, 3, 4 ... 9, each sector filled with its number
            CompoundDocumentHeader header = new CompoundDocumentHeader();
            // Each byte holds its sector's ordinal (bytes 0 to 511 are 0, 512 to 1023 are 1, up to
            // 7), so a sector read twice, skipped or out of order breaks the comparison.
            byte[] data = Enumerable.Range(0, 4096).Select(i => (byte)(i / 512)).ToArray();
            for (int i = 0, sector = 0; i < 8; i++)
            {
                // Sector 0 starts the chain without being allocated; each later sector is
                // allocated as the successor of the one before it, then filled with its 512-byte
                // slice.
                if (i > 0)
                    sector = header.AllocateSector(sector);
                header.SeekToSector(sector);
                header.Write(data, i * 512, 512);
            }
            DirectoryEntry entry = new DirectoryEntry("Workbook", DirectoryEntry.DirEntryType.UseStream) { StartSector = 0, StreamSize = 4096 };
            Assert.Equal(data, new SectorChainStream(header, entry).ToArray());
        }

        [Fact]
        public void Xls_DrawingReaderReadsASecondPictureAfterTheFirst()
        {
            // two pictures' drawing records, each a shape container with its property table (with string data)
            ShapeDrawingWriter picture = new ShapeDrawingWriter();
            picture.Configure(new ExportIEMObject(), 0, 1, 1, 2, 2);
            StreamHelper stream = new StreamHelper();
            // The same configured picture is written twice, so the second read must start exactly
            // where the first picture's records end.
            picture.WriteDrawingRecords(stream, false);
            picture.WriteDrawingRecords(stream, false);
            stream.Position = 0;
            ShapeDrawingWriter reader = new ShapeDrawingWriter();
            for (int i = 0; i < 2; i++)
            {
                // Each round reads a record type that must match, then the record length that
                // ReadDrawingRecord is given to consume the rest of the record.
                Assert.Equal(0xEC, stream.ReadUshort());
                reader.ReadDrawingRecord(stream, stream.ReadUshort());
            }
            Assert.Equal(stream.Length, stream.Position);
        }

        [Fact]
        public void Xls_ReadingAFileThatIsNoCompoundDocument_IsRefusedAndLeavesTheFileFree()
        {
            string file = Path.Combine(TempFolder(), "not.xls");
            // A file of 1024 zero bytes lacks the compound document signature, so Read must throw
            // InvalidDataException.
            File.WriteAllBytes(file, new byte[1024]);
            Assert.Throws<InvalidDataException>(() => new Excel2003Document().Read(file));
            // This File.Open overload shares nothing, so it throws if Read kept a handle on the
            // file after failing.
            File.Open(file, FileMode.Open, FileAccess.ReadWrite).Dispose();
        }

        [Fact]
        public void Xls_FileOpenInAnotherProgram_IsRead()
        {
            Report report = SalesReport();
            report.Prepare();
            string file = Path.Combine(TempFolder(), "sales.xls");
            new Excel2003Document().Export(report, file);
            // Another handle keeps the file open with read and write sharing, so Read must open it
            // with a share mode that allows this or it throws IOException.
            using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                new Excel2003Document().Read(file);
        }

        [Fact]
        public void Xls_SavedWithAShortSectorTableOfTwoSectors_ReadsBackItsStreams()
        {
            Report report = SalesReport();
            report.Prepare();
            string folder = TempFolder();
            Excel2003Document document = new Excel2003Document();
            document.Export(report, Path.Combine(folder, "sales.xls"));
            // two streams of 4000 bytes take 126 short sectors, the workbook a few more: past the 128 one sector lists
            document.CreateStreams();
            byte[] data = Enumerable.Range(0, 4000).Select(i => (byte)i).ToArray();
            ((Stream)Field(document, "m_Summary")).Write(data, 0, data.Length);
            ((Stream)Field(document, "m_DocSummary")).Write(data, 0, data.Length);
            document.SaveFile(Path.Combine(folder, "large.xls"));

            Excel2003Document read = new Excel2003Document();
            read.Read(Path.Combine(folder, "large.xls"));
            // Both streams must read back unchanged, which needs the reader to follow the short
            // sector table into its second sector.
            Assert.Equal(data, ((MemoryStream)Field(read, "m_Summary")).ToArray());
            Assert.Equal(data, ((MemoryStream)Field(read, "m_DocSummary")).ToArray());
        }

        [Fact]
        public void Dropbox_FormFirstUseThroughAProxyWithoutPortAuthorizesUploadsAndStoresTheToken()
        {
            // Config.Folder is global, so the original is kept here and put back in finally for
            // the tests that follow.
            string saved = Config.Folder;
            int consents = 0;
            // the user's consent at the authorization page the form shows, then that page's OK
            EventHandler consent = (s, e) =>
            {
                // Runs on each idle tick and does nothing until a WebBrowserForm is visible, so
                // ticks before the authorization page appears are harmless.
                WebBrowserForm page = Application.OpenForms.OfType<WebBrowserForm>().FirstOrDefault(f => f.Visible);
                if (page == null)
                    return;
                consents++;
                // Requesting the page's URL gives the consent at the service before OK closes the
                // page.
                new WebClient().DownloadString(page.Url);
                ((Button)page.AcceptButton).PerformClick();
            };
            using (DropboxStub stub = new DropboxStub(TempFolder(), "appkey", "appsecret"))
            {
                try
                {
                    // An empty settings folder holds no stored token, so the first save must ask
                    // for authorization.
                    Config.Folder = TempFolder();
                    Config.Root.FindItem("Dropbox").SetProp("ServiceUrl", stub.Url);
                    Application.Idle += consent;
                    Report report = SalesReport();
                    report.FileName = "Sales.frx";
                    // First save: the XLS export through a proxy given as a bare address with no
                    // port, the save that shows the authorization page.
                    PressOk(report, typeof(Excel2003Document), "127.0.0.1");
                    // Second save: the report file itself, which uses the token stored by the
                    // first save, so no page shows and consents stays at 1.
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
            // On each idle tick the port warning gets OK, and the authorization page gets the
            // consent request and OK when consent is true, or Cancel otherwise.
            EventHandler answer = (s, e) =>
            {
                // Application.OpenForms lists forms in opening order, so the last visible modal
                // one is the dialog now waiting.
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
                        // For the bad port 80a consent is true, so if the page opened anyway the
                        // save would go through and fail the checks; for the empty port the page
                        // gets Cancel.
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
            // ShowDialog blocks until the form closes; the Shown handler presses OK once it
            // appears, and any Idle handler the caller hooked answers dialogs opened meanwhile.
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
