/*
 * Builds a small prepared report, exports it with the XLSX, PPTX and XPS exporters into memory,
 * and reopens the bytes as a zip package so single parts can be read as text and searched. Sales
 * supplies the report. Export runs an exporter and reopens its output. Part reads one entry and
 * fails the test if that entry is missing. One test reuses a single exporter object on one report
 * to compare two runs. Another undoes the XOR on the embedded XPS font. The last drives
 * ExportMatrix directly to check how overlapping objects are placed on its grid.
 */
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Text;
using FastReport;
using FastReport.Export;
using FastReport.Export.OoXML;
using Xunit;

namespace App.Tests
{
    // XLSX, PPTX and XPS exports of a prepared report (E3, E4, E5). The exports write their
    // parts under a temp folder with backslash paths: run with MONO_IOMAP=all (tests/run-all.sh).
    public class OoXmlExportTests
    {
        /// <summary>
        /// The fixture has a title text, a 40x30 shape with a red outline on all sides, and a data
        /// band bound to the two-row Sales table with a name text and an amount text. The report is
        /// prepared before it is returned, and the assert stops the test early if Prepare fails.
        /// </summary>
        private static Report Sales()
        {
            DataTable table = new DataTable("Sales");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Amount", typeof(int));
            table.Rows.Add("Alice", 42);
            table.Rows.Add("Bob", 7);
            Report report = new Report();
            report.RegisterData(table, "Sales");
            ReportPage page = new ReportPage { Name = "Page1" };
            report.Pages.Add(page);
            page.ReportTitle = new ReportTitleBand { Name = "Title", Height = 40 };
            new TextObject { Name = "TitleText", Text = "Sales report", Width = 300, Height = 20 }.Parent = page.ReportTitle;
            ShapeObject box = new ShapeObject { Name = "Box", Left = 400, Width = 40, Height = 30 };
            box.Border.Lines = BorderLines.All;
            box.Border.Color = System.Drawing.Color.Red;
            box.Parent = page.ReportTitle;
            DataBand data = new DataBand { Name = "Data", Height = 20, DataSource = report.GetDataSource("Sales") };
            data.Parent = page;
            new TextObject { Name = "Who", Text = "[Sales.Name]", Width = 150, Height = 20 }.Parent = data;
            new TextObject { Name = "HowMuch", Text = "[Sales.Amount]", Left = 160, Width = 100, Height = 20 }.Parent = data;
            Assert.True(report.Prepare());
            return report;
        }

        /// <summary>
        /// ToArray copies the whole buffer whatever the stream position is, so the zip reads from a
        /// fresh stream starting at 0 and no rewind is needed. When no report is passed, each call
        /// builds and prepares a new Sales report.
        /// </summary>
        private static ZipArchive Export(ExportBase export, Report report = null)
        {
            MemoryStream stream = new MemoryStream();
            (report ?? Sales()).Export(export, stream);
            return new ZipArchive(new MemoryStream(stream.ToArray()));
        }

        private static string Part(ZipArchive zip, string name)
        {
            // Asserting the entry first makes a missing part fail as an assertion rather than as a
            // null reference on Open.
            ZipArchiveEntry entry = zip.GetEntry(name);
            Assert.NotNull(entry);
            using (StreamReader reader = new StreamReader(entry.Open()))
                return reader.ReadToEnd();
        }

        [Fact]
        public void XlsxHoldsTextsAsSharedStringsAndNumbersAsNumberCells()
        {
            using (ZipArchive zip = Export(new Excel2007Export()))
            {
                string strings = Part(zip, "xl/sharedStrings.xml");
                Assert.Contains(">Sales report<", strings);
                Assert.Contains(">Alice<", strings);
                // The number 42 must not be stored as a shared string. It is expected inline as a
                // numeric cell with t="n" in the sheet.
                Assert.DoesNotContain(">42<", strings);
                string sheet = Part(zip, "xl/worksheets/sheet1.xml");
                Assert.Contains("t=\"n\"><v>42</v>", sheet);
                // A mergeCell element means at least one object covers more than one cell of the
                // exported grid.
                Assert.Contains("<mergeCell ref=", sheet);
                Assert.Contains("/xl/workbook.xml", Part(zip, "[Content_Types].xml"));
                Assert.DoesNotContain("RelationshipTarget", Part(zip, "xl/_rels/workbook.xml.rels"));
                // the box's picture: its drawing part under the name the content types give, its relationships in _rels
                Assert.Contains("/xl/drawings/drawing1.xml\"", Part(zip, "[Content_Types].xml"));
                Assert.Contains("rIdimage1.png", Part(zip, "xl/drawings/drawing1.xml"));
                // its outline colour: six hex digits
                Assert.Contains("<a:srgbClr val=\"ff0000\" />", Part(zip, "xl/drawings/drawing1.xml"));
                // The drawing's relationship points at the image by a path relative to the
                // xl/drawings folder.
                Assert.Contains("../media/image1.png", Part(zip, "xl/drawings/_rels/drawing1.xml.rels"));
            }
        }

        [Fact]
        public void PptxHoldsOneSlidePerPageWithTheTexts()
        {
            using (ZipArchive zip = Export(new PowerPoint2007Export()))
            {
                string slide = Part(zip, "ppt/slides/slide1.xml");
                // Both the title and a data row appear on slide1, because the whole report fits on
                // one prepared page.
                Assert.Contains("<a:t>Sales report</a:t>", slide);
                Assert.Contains("<a:t>Bob</a:t>", slide);
                Assert.Contains("r:id=\"rId6\"", Part(zip, "ppt/presentation.xml"));
                Assert.Contains("Target=\"slides/slide1.xml\"", Part(zip, "ppt/_rels/presentation.xml.rels"));
                Assert.Contains("/ppt/slides/slide1.xml", Part(zip, "[Content_Types].xml"));
            }
        }

        [Fact]
        public void ExportingAgainWithTheSameObjectWritesTheReportOnlyOnce()
        {
            Report report = Sales();
            foreach (ExportBase export in new ExportBase[] { new Excel2007Export(), new PowerPoint2007Export(), new XPSExport() })
            {
                // The parts compared depend on the exporter. The last branch covers the PowerPoint
                // exporter.
                string[] parts = export is Excel2007Export ? new[] { "xl/workbook.xml", "xl/worksheets/sheet1.xml", "xl/sharedStrings.xml", "xl/styles.xml" } :
                    export is XPSExport ? new[] { "Documents/1/FixedDoc.fdoc" } : new[] { "ppt/presentation.xml", "[Content_Types].xml" };
                using (ZipArchive first = Export(export, report))
                using (ZipArchive second = Export(export, report))
                    foreach (string part in parts)
                        Assert.Equal(Part(first, part), Part(second, part));
            }
        }

        [Fact]
        public void XpsHoldsGlyphsInAnEmbeddedObfuscatedFont()
        {
            using (ZipArchive zip = Export(new XPSExport()))
            {
                string page = Part(zip, "Documents/1/Pages/1.fpage");
                Assert.Contains("UnicodeString=\"Sales report\"", page);
                Assert.Contains("UnicodeString=\"42\"", page);
                Assert.Contains("Pages/1.fpage", Part(zip, "Documents/1/FixedDoc.fdoc"));
                // The loop keeps the last entry that ends in .odttf. The assert only requires that
                // at least one exists.
                ZipArchiveEntry font = null;
                foreach (ZipArchiveEntry e in zip.Entries)
                    if (e.FullName.EndsWith(".odttf"))
                        font = e;
                Assert.NotNull(font);
                // The first 32 bytes are XORed with the GUID in the name (reversed); undoing it gives the font's tag.
                byte[] data = new byte[4];
                using (Stream s = font.Open())
                    s.Read(data, 0, 4);
                // The entry name without its extension is a GUID. Removing the dashes leaves 32
                // hex digits, which are the GUID's 16 bytes.
                string guid = Path.GetFileNameWithoutExtension(font.Name).Replace("-", "");
                // Font byte i is XORed with GUID byte 15 - i, taken from the hex string's end. For
                // example, i = 0 uses characters 30 and 31, and i = 3 uses characters 24 and 25.
                for (int i = 0; i < 4; i++)
                    data[i] ^= Convert.ToByte(guid.Substring((15 - i) * 2, 2), 16);
                string tag = Encoding.ASCII.GetString(data);
                // The three accepted values are the sfnt version tags for CFF OpenType, Apple
                // TrueType and standard TrueType (0x00010000).
                Assert.True(tag == "OTTO" || tag == "true" || tag == "\0\u0001\0\0", tag);
            }
        }

        [Fact]
        public void XpsFontRefusesDataShorterThan32Bytes()
        {
            // 31 bytes is one short of the 32 that get XORed. Assert.Throws<Exception> passes only
            // if the exact type Exception is thrown, not a subclass of it.
            using (XPS_Font font = new XPS_Font(new System.Drawing.Font("Arial", 10)))
                Assert.Throws<Exception>(() => font.XorWithGuid(new byte[31]));
        }

        [Fact]
        public void MatrixLeavesOutAnObjectOverlappingAnEarlierOne()
        {
            ReportPage page = new ReportPage();
            DataBand band = new DataBand { Height = 40 };
            band.Parent = page;
            new TextObject { Text = "first", Width = 100, Height = 20 }.Parent = band;
            // The second text starts at 50,10, inside the first text's 100x20 area. The grid then
            // has edges at x = 0, 50, 100 and y = 0, 10, 20, so the first text covers 2 columns by
            // 2 rows.
            new TextObject { Text = "second", Left = 50, Top = 10, Width = 100, Height = 20 }.Parent = band;
            ExportMatrix matrix = new ExportMatrix();
            matrix.AddPage(page);
            matrix.Build();
            int first = matrix.GetCellIndex(0, 0);
            Assert.Equal("first", matrix.GetObject(first).Text);
            int x, y, dx, dy;
            matrix.GetObjectPosition(first, out x, out y, out dx, out dy);
            Assert.Equal(new[] { 0, 0, 2, 2 }, new[] { x, y, dx, dy });
            // The second object would get index 1. No cell may hold that index, because the
            // overlapping object is left out of the grid.
            for (int col = 0; col < matrix.Width; col++)
                for (int row = 0; row < matrix.Height; row++)
                    Assert.NotEqual(1, matrix.GetCellIndex(col, row));
        }
    }
}
