/*
 * Opens each report dialog or object editor, changes its private controls through reflection, and
 * checks what ends up in the report objects. Some editors write through at once. Others write only
 * when they are closed with DialogResult OK, and those tests call Show, set the result, and assert
 * after Close. Private event handlers are sometimes invoked directly by reflection, standing in
 * for focus changes or button clicks that a test cannot cause. OrdersReport gives the data-bound
 * tests a small report with a repeated value.
 */
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FastReport;
using FastReport.Controls;
using FastReport.Data;
using FastReport.Dialog;
using FastReport.Format;
using FastReport.Forms;
using FastReport.Map;
using FastReport.Map.Forms;
using FastReport.Preview;
using FastReport.MSChart;
using System.Windows.Forms.DataVisualization.Charting;
using Xunit;

namespace App.Tests
{
    // The report dialogs and object editors: what they write back into the report.
    public class EditorFormsTests
    {
        /// <summary>
        /// Finds only non-public instance fields declared on the object's runtime type, not private
        /// fields of its base classes. A wrong name ends in a NullReferenceException, and a wrong T
        /// in an InvalidCastException.
        /// </summary>
        internal static T Field<T>(object obj, string name)
        {
            return (T)obj.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj);
        }

        /// <summary>
        /// Three rows with A twice, so the tests can check how duplicates are handled. The band is
        /// named Data so that FindObject can reach it.
        /// </summary>
        private static Report OrdersReport()
        {
            DataTable table = new DataTable("Orders");
            table.Columns.Add("Name", typeof(string));
            table.Rows.Add("A");
            table.Rows.Add("B");
            table.Rows.Add("A");
            Report report = new Report();
            report.RegisterData(table, "Orders");
            ReportPage page = new ReportPage { Name = "Page1" };
            report.Pages.Add(page);
            new DataBand { Name = "Data", Height = 20 }.Parent = page;
            return report;
        }

        [Fact]
        public void FormatEditorGivesTheChosenPageFormatPerExpressionAndLeavesTheObjectAlone()
        {
            // Two bracketed expressions, so the form works out one format for each. The object
            // starts with a single NumberFormat.
            TextObject text = new TextObject { Text = "[a] [b]" };
            text.Formats.Add(new NumberFormat());
            using (FormatEditorForm form = new FormatEditorForm())
            {
                form.TextObject = text;
                // With tab 2 active, the first expression gets a CurrencyFormat and the second a
                // GeneralFormat. text.Formats still holds the NumberFormat, so reading Formats
                // does not change the object.
                Field<PageControl>(form, "pcFormats").ActivePageIndex = 2;

                FormatCollection formats = form.Formats;
                Assert.IsType<CurrencyFormat>(formats[0]);
                Assert.IsType<GeneralFormat>(formats[1]);
                Assert.IsType<NumberFormat>(text.Formats[0]);
            }
        }

        [Fact]
        public void FormatEditorNoneCurrencySymbolIsAnEmptySymbol()
        {
            TextObject text = new TextObject { Text = "[a]" };
            text.Formats.Add(new CurrencyFormat());
            using (FormatEditorForm form = new FormatEditorForm())
            {
                form.TextObject = text;
                // The locale is switched off so the symbol list takes effect. The test expects
                // entry 2 of that list to give an empty symbol.
                Field<CheckBox>(form, "cbCurrencyUseLocale").Checked = false;
                Field<ComboBox>(form, "cbxCurrencySymbol").SelectedIndex = 2;
                Assert.Equal("", ((CurrencyFormat)form.Formats[0]).CurrencySymbol);
            }
        }

        [Fact]
        public void StyleEditedInTheEditorLandsInTheReportStylesOnOk()
        {
            Report report = new Report();
            report.Styles.Add(new Style { Name = "Heading", ApplyFont = true });
            using (StyleEditorForm form = new StyleEditorForm(report))
            {
                form.Show();
                // the edit controls follow the selected style after the form's update timer
                System.Threading.Thread.Sleep(100);
                Application.DoEvents();
                Field<CheckBox>(form, "chStyleOptFont").Checked = false;
                // The unchecked box has not yet reached the report's style. Only closing with OK
                // writes it back, keeping the name.
                Assert.True(report.Styles[0].ApplyFont);
                form.DialogResult = DialogResult.OK;
                form.Close();
            }
            Assert.Equal("Heading", report.Styles[0].Name);
            Assert.False(report.Styles[0].ApplyFont);
        }

        [Fact]
        public void ConnectionFormListsTheRegisteredConnectionTypes()
        {
            // Registers the connection types before the form fills its list. XmlDataConnection
            // must be among them and is also the form's selected connection.
            global::App.Export.Excel.Bootstrap.Initialize();
            using (ConnectionForm form = new ConnectionForm())
            {
                ComboBox types = Field<ComboBox>(form, "cbConnections");
                Assert.Contains(types.Items.Cast<FastReport.Utils.ObjectInfo>(), i => i.Object == typeof(XmlDataConnection));
                Assert.IsType<XmlDataConnection>(form.Connection);
            }
        }

        [Fact]
        public void ConnectionFormFixedOnAGivenConnectionPaintsItsType()
        {
            global::App.Export.Excel.Bootstrap.Initialize();
            XmlDataConnection connection = new XmlDataConnection();
            using (ConnectionForm form = new ConnectionForm())
            {
                form.Connection = connection;
                form.ConnectionFixed = true;
                ComboBox types = Field<ComboBox>(form, "cbConnections");
                using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(types.Width, types.Height))
                    types.DrawToBitmap(bmp, new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height));
                Assert.Same(connection, form.Connection);
            }
        }

        [Fact]
        public void ColumnPickedInTheDropDownBecomesTheBracketedText()
        {
            using (DataColumnComboBox box = new DataColumnComboBox())
            {
                box.Report = OrdersReport();
                DataTreeView tree = Field<DataColumnDropDown>(box, "dropDown").TreeView;
                // the tree reports a selection once it has a window, as when the drop-down is open
                System.IntPtr handle = tree.Handle;
                // Selecting the node at this path, which the test expects to be the Name column of
                // Orders, sets the box text to that column in brackets.
                tree.SelectedNode = tree.Nodes[1].Nodes[0].Nodes[0];
                Assert.Equal("[Orders.Name]", box.Text);
            }
        }

        [Fact]
        public void DataSelectorListsEachValueOnceAndAllMovedValuesAreTheFilter()
        {
            Report report = OrdersReport();
            DataSelectorControl selector = new DataSelectorControl { DataColumn = "Orders.Name" };
            // The selector is attached to the report's data band, so it can reach the Orders data.
            selector.Parent = report.FindObject("Data");
            int changes = 0;
            selector.FilterChanged += (s, e) => changes++;
            selector.FillData();
            // Calls the private handler behind the move-all button. The values come out as A and B
            // once each, even though A appears in two rows.
            typeof(DataSelectorControl).GetMethod("OnButtonLeftAllClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(selector, new object[] { null, null });
            Assert.Equal(new[] { "A", "B" }, (string[])selector.Value);
            // Moving all the values raises FilterChanged only once, not once for each value.
            Assert.Equal(1, changes);
        }

        [Fact]
        public void PageSetupTurnedToLandscapeSwapsThePaperOnOk()
        {
            ReportPage page = (ReportPage)OrdersReport().Pages[0];
            // A4 in portrait. Switching to landscape on OK swaps width and height to 297 by 210,
            // compared to one decimal place.
            page.PaperWidth = 210;
            page.PaperHeight = 297;
            using (PreviewPageSetupForm form = new PreviewPageSetupForm())
            {
                form.Page = page;
                form.Show();
                Field<RadioButton>(form, "rbLandscape").Checked = true;
                form.DialogResult = DialogResult.OK;
                form.Close();
            }
            Assert.True(page.Landscape);
            Assert.Equal(297f, page.PaperWidth, 1);
            Assert.Equal(210f, page.PaperHeight, 1);
        }

        [Fact]
        public void RichTextEditedIsWrittenBackAsRtfOnOk()
        {
            RichObject rich = new RichObject { Text = "old" };
            rich.Parent = OrdersReport().FindObject("Data");
            using (RichEditorForm form = new RichEditorForm(rich))
            {
                form.Show();
                // Plain text is set in the box. On OK it is written back to the object as RTF that
                // contains that text.
                Field<FRRichTextBox>(form, "fRichTextBox").Text = "new text";
                form.DialogResult = DialogResult.OK;
                form.Close();
            }
            Assert.StartsWith(@"{\rtf", rich.Text);
            Assert.Contains("new text", rich.Text);
        }

        [Fact]
        public void SeriesSortOrderIsOfferedOnlyWhenTheSeriesIsSortedAndPicksApplyAtOnce()
        {
            MSChartSeries series = new MSChartSeries();
            series.SeriesSettings.YValueType = ChartValueType.Date;
            using (SeriesEditorControl editor = new SeriesEditorControl())
            {
                // The sort order box stays disabled until a sort key is chosen. Every pick is
                // written to the series at once, with no OK.
                editor.Series = series;
                ComboBox sortBy = Field<ComboBox>(editor, "sortByBox");
                Assert.False(Field<ComboBox>(editor, "sortOrderBox").Enabled);
                // The cast assumes the sort list is in the same order as the SortBy enum.
                sortBy.SelectedIndex = (int)SortBy.YValue;
                Assert.Equal(SortBy.YValue, series.SortBy);
                Assert.True(Field<ComboBox>(editor, "sortOrderBox").Enabled);
                Field<ComboBox>(editor, "sortOrderBox").SelectedIndex = 1;
                Assert.Equal(ChartSortOrder.Descending, series.SortOrder);
                Field<ComboBox>(editor, "groupFunctionBox").SelectedIndex = 2;
                Assert.Equal(TotalType.Max, series.GroupFunction);

                // the y list has no String entry: the entry after its place is DateTime
                ComboBox yType = Field<ComboBox>(editor, "yValueTypeBox");
                // Date sits at index 8 of the list, and index 7 is DateTime.
                Assert.Equal(8, yType.SelectedIndex);
                yType.SelectedIndex = 7;
                Assert.Equal(ChartValueType.DateTime, series.SeriesSettings.YValueType);
            }
        }

        [Fact]
        public void ColorRangeValueTypedWithACommaIsStoredOnLeaving()
        {
            ColorRange range = new ColorRange { StartValue = 1 };
            using (ColorRangePanel panel = new ColorRangePanel(range))
            {
                int changes = 0;
                panel.RangeChanged += (s, e) => changes++;
                TextBox start = Field<TextBox>(panel, "tbStartValue");
                // A comma decimal separator is accepted. Leaving the box stores 2.5, rewrites the
                // text with a dot, and raises RangeChanged once.
                start.Text = "2,5";
                // The Leave handler is invoked directly, because the test moves no focus.
                typeof(ColorRangePanel).GetMethod("tbStartValue_Leave", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(panel, new object[] { start, System.EventArgs.Empty });
                Assert.Equal(2.5, range.StartValue);
                Assert.Equal("2.5", start.Text);
                Assert.Equal(1, changes);
            }
        }

        [Fact]
        public void AddLayerFormAddsAnApplicationDataLayerOnOk()
        {
            MapObject map = new MapObject();
            using (AddLayerForm form = new AddLayerForm())
            {
                form.Map = map;
                form.Show();
                // Picking the application data provider and closing with OK adds exactly one
                // layer, whose spatial source is ApplicationData.
                Field<RadioButton>(form, "rbProviderData").Checked = true;
                form.DialogResult = DialogResult.OK;
                form.Close();
            }
            Assert.Equal(1, map.Layers.Count);
            Assert.Equal(SpatialSource.ApplicationData, map.Layers[0].SpatialSource);
        }

        [Fact]
        public void PreviewPagesWrapIntoRowsThatFitTheWidth()
        {
            PreviewPages pages = new PreviewPages();
            for (int i = 0; i < 3; i++)
                pages.AddPage(new System.Drawing.SizeF(100, 100), 1);
            // Three 100-wide pages in a 250-wide area, offset by 10,10. The asserts expect the
            // first two to share a row and the third to wrap.
            pages.ArrangePages(250, new System.Drawing.Point(10, 10));
            Assert.True(pages.AreInSameRow(0, 1));
            Assert.False(pages.AreInSameRow(1, 2));
            System.Drawing.Rectangle third = pages.GetPageBounds(2);
            // A point 5 pixels inside the third page's bounds maps back to page index 2.
            Assert.Equal(2, pages.GetPageIndexAt(third.Left + 5, third.Top + 5));
        }

        [Fact]
        public void PreviewStepsThroughThePagesAndShowsTheCurrentOne()
        {
            Report report = new Report();
            for (int i = 0; i < 3; i++)
                report.Pages.Add(new ReportPage { Name = "Page" + i });
            // Three empty pages still prepare into three preview pages, as the label shows.
            Assert.True(report.Prepare());
            using (PreviewForm form = new PreviewForm(report))
            {
                form.Show();
                ToolStrip tools = form.Controls.OfType<ToolStrip>().Single();
                ScrollableControl surface = form.Controls.OfType<Panel>().Single();
                ToolStripItem label = tools.Items[4];
                Assert.Equal("Page 1 of 3", label.Text);
                // Item 2 moves forward to page 2, which scrolls the surface down, so
                // AutoScrollPosition.Y goes negative. Item 3 moves on to page 3, and item 1 goes
                // back to page 2 at the same scroll position as before.
                tools.Items[2].PerformClick();
                Assert.Equal("Page 2 of 3", label.Text);
                int second = surface.AutoScrollPosition.Y;
                Assert.True(second < 0);
                tools.Items[3].PerformClick();
                Assert.Equal("Page 3 of 3", label.Text);
                Assert.True(surface.AutoScrollPosition.Y < second);
                tools.Items[1].PerformClick();
                Assert.Equal("Page 2 of 3", label.Text);
                Assert.Equal(second, surface.AutoScrollPosition.Y);
            }
        }
    }
}
