/*
 * Builds an in-memory report from an Items table and checks that it saves and loads back equal,
 * how Prepare lays out rows and pages, the order in which ExportBase calls a subclass, and the
 * errors raised for bad input. MakeReport is the shared fixture. Its title uses a parameter, a
 * style, a bottom border and an ellipse shape, and its data band prints a formatted price and sets
 * an outline entry per row. Items(n) gives n rows with price i × 1.5, so row 2 prints 3.000.
 */
using System;
using System.Data;
using System.IO;
using FastReport;
using FastReport.Data;
using FastReport.Export;
using FastReport.Format;
using Xunit;

namespace App.Tests
{
    public class ReportModelTests
    {
        private static DataTable Items(int rows)
        {
            DataTable table = new DataTable("Items");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Price", typeof(decimal));
            for (int i = 1; i <= rows; i++)
                table.Rows.Add("Item" + i, i * 1.5m);
            return table;
        }

        private static Report MakeReport(DataTable items)
        {
            Report report = new Report();
            report.RegisterData(items, "Items");
            ReportPage page = new ReportPage { Name = "Page1" };
            report.Pages.Add(page);
            page.ReportTitle = new ReportTitleBand { Name = "Title", Height = 40 };
            // [Shop] is filled from the parameter set at the end of MakeReport, which gives the
            // title "Price list Corner".
            TextObject title = new TextObject { Name = "TitleText", Text = "Price list [Shop]", Width = 300, Height = 20, Style = "Heading" };
            title.Border.Lines = BorderLines.Bottom;
            title.Parent = page.ReportTitle;
            new ShapeObject { Name = "Box", Shape = ShapeKind.Ellipse, Left = 310, Width = 30, Height = 30 }.Parent = page.ReportTitle;
            DataBand data = new DataBand { Name = "Data", Height = 20, DataSource = report.GetDataSource("Items") };
            data.OutlineExpression = "[Items.Name]";
            data.Parent = page;
            TextObject row = new TextObject { Name = "RowText", Text = "[Items.Name]: [Items.Price]", Width = 300, Height = 20 };
            // A fixed format that ignores the locale, with three decimals and no grouping, turns
            // 1.5 into "1.500" on every machine.
            row.Format = new NumberFormat { UseLocale = false, DecimalDigits = 3, DecimalSeparator = ".", GroupSeparator = "" };
            row.Parent = data;
            report.Styles.Add(new Style { Name = "Heading", Font = new System.Drawing.Font("Arial", 14) });
            report.SetParameterValue("Shop", "Corner");
            return report;
        }

        [Fact]
        public void SavedReportLoadsBackEqual()
        {
            Report report = MakeReport(Items(2));
            string file = Path.GetTempFileName();
            try
            {
                report.Save(file);
                Report loaded = new Report();
                loaded.Load(file);

                // Comparing SaveToString output of the original and the loaded report checks
                // everything that is serialized. The asserts that follow check that references are
                // rebuilt to the loaded objects.
                Assert.Equal(report.SaveToString(), loaded.SaveToString());
                ReportPage page = (ReportPage)loaded.Pages[0];
                TextObject row = (TextObject)loaded.FindObject("RowText");
                // In the design page the title is held by ReportTitle, not in Bands, so Bands[0]
                // is the data band.
                Assert.Same(page.Bands[0], row.Parent);
                Assert.Equal(3, ((NumberFormat)row.Format).DecimalDigits);
                Assert.Same(loaded.GetDataSource("Items"), ((DataBand)page.Bands[0]).DataSource);
                Assert.Equal(BorderLines.Bottom, ((TextObject)loaded.FindObject("TitleText")).Border.Lines);
                Assert.Equal(ShapeKind.Ellipse, ((ShapeObject)loaded.FindObject("Box")).Shape);
                Assert.Equal(14, loaded.Styles.Find("Heading").Font.Size);
                Assert.Equal("Arial", loaded.Styles.Find("Heading").Font.OriginalFontName);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void PrepareRepeatsTheDataBandOncePerRow()
        {
            Report report = MakeReport(Items(3));

            Assert.True(report.Prepare());

            Assert.Equal(1, report.PreparedPages.Count);
            using (ReportPage page = report.PreparedPages.GetPage(0))
            {
                Assert.Equal("Price list Corner", ((TextObject)page.Bands[0].Objects[0]).Text);
                string[] rows = new string[3];
                for (int i = 0; i < 3; i++)
                {
                    BandBase band = page.Bands[i + 1];
                    Assert.IsType<DataBand>(band);
                    // The 40 px title fills 0–40, so the three 20 px rows start at 40, 60 and 80.
                    Assert.Equal(40 + i * 20, band.Top);
                    rows[i] = ((TextObject)band.Objects[0]).Text;
                }
                Assert.Equal(new[] { "Item1: 1.500", "Item2: 3.000", "Item3: 4.500" }, rows);
            }
            // OutlineExpression adds one outline item per row, in row order.
            Assert.Equal(3, report.PreparedPages.Outline.Items.Count);
            Assert.Equal("Item3", report.PreparedPages.Outline.Items[2].Text);
        }

        [Fact]
        public void BandsThatDoNotFitGoOnANewPage()
        {
            // A4 less 10 mm margins leaves 1046.9 px: the 40 px title and 50 rows of 20 px fill one page.
            Report report = MakeReport(Items(60));
            report.Prepare();

            // 40 + 50 × 20 = 1040 px fits, and a 51st row would need 1060, so the last 10 rows
            // move to page 2.
            Assert.Equal(2, report.PreparedPages.Count);
            using (ReportPage second = report.PreparedPages.GetPage(1))
            {
                Assert.Equal(10, second.Bands.Count);
                // Page 2 has no title band, so its first band is row 51 at top 0. Its price is 51
                // × 1.5 = 76.5, printed as "76.500".
                Assert.Equal("Item51: 76.500", ((TextObject)second.Bands[0].Objects[0]).Text);
                Assert.Equal(0, second.Bands[0].Top);
            }
        }

        /// <summary>
        /// Calls records the order of the overrides: "S" for Start, each page's band count, and "F"
        /// for Finish. Finish also writes one byte so the test can see that the output stream was
        /// passed through.
        /// </summary>
        private class PageCountingExport : ExportBase
        {
            public string Calls = "";
            protected override void Start() { Calls += "S"; }
            protected override void ExportPage(int pageNo) { using (ReportPage page = GetPage(pageNo)) Calls += page.Bands.Count; }
            protected override void Finish() { Calls += "F"; Stream.WriteByte(1); }
        }

        [Fact]
        public void ExportWalksThePreparedPages()
        {
            Report report = MakeReport(Items(2));
            PageCountingExport export = new PageCountingExport();
            using (MemoryStream stream = new MemoryStream())
            {
                report.Export(export, stream);
                Assert.Equal(1, stream.Length);
            }
            // One prepared page with the title and 2 rows gives 3 bands, so the expected call
            // record is "S3F".
            Assert.Equal("S3F", export.Calls);
        }

        [Fact]
        public void LoadRefusesAFileThatIsNotAReport()
        {
            Report report = new Report();
            // A wrong root element, text that is not XML, and an unknown object element all
            // surface as InvalidDataException.
            Assert.Throws<InvalidDataException>(() => report.LoadFromString("<Styles/>"));
            Assert.Throws<InvalidDataException>(() => report.LoadFromString("not xml"));
            Assert.Throws<InvalidDataException>(() => report.LoadFromString("<Report><NoSuchObject/></Report>"));
        }

        [Fact]
        public void PrepareFailsOnAnUnknownExpressionOrMissingData()
        {
            Report report = MakeReport(Items(1));
            ((TextObject)report.FindObject("RowText")).Text = "[Items.Missing]";
            Assert.Throws<ArgumentException>(() => report.Prepare());

            Report unregistered = new Report();
            // The loaded copy carries the Items data source definition, but no table was
            // registered for it, so Prepare throws InvalidOperationException.
            unregistered.LoadFromString(MakeReport(Items(1)).SaveToString());
            Assert.Throws<InvalidOperationException>(() => unregistered.Prepare());
        }

        [Fact]
        public void XmlConnectionFeedsADataBandFromItsFile()
        {
            string file = Path.GetTempFileName();
            try
            {
                DataSet data = new DataSet("Shop");
                data.Tables.Add(Items(2));
                // WriteSchema stores the column types in the file alongside the rows, next to the
                // data itself.
                data.WriteXml(file, XmlWriteMode.WriteSchema);
                Report report = MakeReport(Items(0));
                // The report starts from an empty registered table. Clearing its data sources
                // leaves Items to be recreated from the XML connection, whose table is named after
                // the DataTable.
                report.Dictionary.DataSources.Clear();
                XmlDataConnection connection = new XmlDataConnection { Name = "ShopData" };
                connection.XmlFile = file;
                report.Dictionary.Connections.Add(connection);
                connection.CreateAllTables();
                ((DataBand)report.FindObject("Data")).DataSource = report.GetDataSource("Items");

                Report loaded = new Report();
                loaded.LoadFromString(report.SaveToString());
                loaded.SetParameterValue("Shop", "Corner");
                loaded.Prepare();
                using (ReportPage page = loaded.PreparedPages.GetPage(0))
                    Assert.Equal("Item2: 3.000", ((TextObject)page.Bands[2].Objects[0]).Text);

                // A connection with no XmlFile set fails TestConnection with
                // InvalidOperationException.
                Assert.Throws<InvalidOperationException>(() => new XmlDataConnection().TestConnection());
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
