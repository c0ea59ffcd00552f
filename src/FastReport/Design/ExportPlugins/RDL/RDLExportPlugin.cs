/*
 * Writes the first page of a report to a file as RDL XML by streaming hand-built element text.
 * SaveReport asks the user to confirm, opens the writer, and calls ExportReportSettings, which
 * writes the report-level elements in a fixed order: description, author, page size, page header,
 * body, page footer, width and margins. Each band step stores its band in _repBand and calls
 * ExportReportObjects, which picks an export method by the object's runtime type. Each of those
 * methods stores the object in _repObj before calling the shared position, style and border
 * helpers, because those helpers read _repObj rather than taking a parameter. Table and matrix
 * cells reuse the same style helper by swapping a cell into _repObj for one call and then
 * restoring the container, so the helpers that come after still see the table or matrix.
 */
using System;
using System.Windows.Forms;
using FastReport.Utils;
using System.IO;

namespace FastReport.Design.ExportPlugins.RDL
{
    internal class RDLExportPlugin : ExportPlugin
    {
        /// <summary>
        /// Assigned only inside SaveReport's using block. Every Export method writes through it, so
        /// they can only run during that block.
        /// </summary>
        private StreamWriter _writer;
        /// <summary>
        /// The one page being exported. SaveReport takes Pages[0], and the page settings, bands and
        /// margins are all read from it.
        /// </summary>
        private ReportPage _page;
        /// <summary>
        /// The band whose AllObjects ExportReportObjects walks. The header, body and footer steps
        /// each set it just before calling ExportReportObjects.
        /// </summary>
        private Base _repBand;
        /// <summary>
        /// The component that the border, style, position and visibility helpers read. It must be
        /// set before those helpers run, or their first Border access throws
        /// NullReferenceException.
        /// </summary>
        private ReportComponentBase _repObj;

        public RDLExportPlugin()
        {
        }

        /// <summary>
        /// Passes the designer to the base plugin. The parameterless constructor above leaves the
        /// base in its default state.
        /// </summary>
        public RDLExportPlugin(Designer designer)
            : base(designer)
        {
        }

        #region common methods

        /// <summary>
        /// Escapes the XML special characters (&amp; &lt; &gt; and quotes), then replaces a line
        /// break and five symbols with RDL char markup holding each symbol's code
        /// point. For example, "A\r\nB©" becomes "A&lt;char value='10'/&gt;B&lt;char
        /// value='169'/&gt;". Only Environment.NewLine is matched, so on Windows a lone "\n" passes
        /// through unchanged. A null string throws NullReferenceException from Replace.
        /// </summary>
        private string CheckForSpecialCases(string originalString)
        {
            // Escaping has to run first. If it ran after the replacements, it would also escape
            // the angle brackets and quotes of the inserted char markup, and that markup would
            // turn into literal text.
            originalString = System.Security.SecurityElement.Escape(originalString);
            originalString = originalString.Replace(Environment.NewLine, "<char value='10'/>");
            originalString = originalString.Replace("©", "<char value='169'/>");
            originalString = originalString.Replace("®", "<char value='174'/>");
            originalString = originalString.Replace("°", "<char value='176'/>");
            originalString = originalString.Replace("µ", "<char value='181'/>");
            originalString = originalString.Replace("·", "<char value='183'/>");
            return originalString;
        }

        /// <summary>
        /// Writes the per-side border styles, or nothing at all when no line is set. When every
        /// line is set, it writes Default plus all four sides. Otherwise it leaves Default out and
        /// writes only the sides that appear in the name text of the Lines value.
        /// </summary>
        private void ExportBorderAttributes(string tabs)
        {
            if (_repObj.Border.Lines != BorderLines.None)
            {
                bool commonBorder = true;
                bool border_L = true;
                bool border_R = true;
                bool border_T = true;
                bool border_B = true;

                // Only the full set keeps all five flags true. Any partial set, even three sides,
                // falls into the text-matching branch below.
                if (_repObj.Border.Lines != BorderLines.All)
                {
                    commonBorder = false;
                    // The side flags come from substring tests on the enum's text. For example, if
                    // Lines holds Left and Top, the text lists both names, so only Left and Top
                    // elements are written and Right and Bottom are left out.
                    string border = _repObj.Border.Lines.ToString();
                    border_L = border.Contains(BorderLines.Left.ToString());
                    border_R = border.Contains(BorderLines.Right.ToString());
                    border_T = border.Contains(BorderLines.Top.ToString());
                    border_B = border.Contains(BorderLines.Bottom.ToString());
                }

                _writer.WriteLine(tabs + "<Border>");

                // Default is written only in the All case. A partial border therefore carries its
                // style only in the per-side elements.
                if (commonBorder) _writer.WriteLine(tabs + "\t<Default>" + UnitsConverter.ConvertDashStyle(_repObj.Border.Style) + "</Default>");
                if (border_L) _writer.WriteLine(tabs + "\t<Left>" + UnitsConverter.ConvertDashStyle(_repObj.Border.LeftLine.Style) + "</Left>");
                if (border_R) _writer.WriteLine(tabs + "\t<Right>" + UnitsConverter.ConvertDashStyle(_repObj.Border.RightLine.Style) + "</Right>");
                if (border_T) _writer.WriteLine(tabs + "\t<Top>" + UnitsConverter.ConvertDashStyle(_repObj.Border.TopLine.Style) + "</Top>");
                if (border_B) _writer.WriteLine(tabs + "\t<Bottom>" + UnitsConverter.ConvertDashStyle(_repObj.Border.BottomLine.Style) + "</Bottom>");

                _writer.WriteLine(tabs + "</Border>");
            }
        }

        /// <summary>
        /// Unlike ExportBorderAttributes, this always writes all five colour entries, even when
        /// Lines is None. It takes the overall colour from Border.Color and each side from its own
        /// line.
        /// </summary>
        private void ExportBorderColor(string tabs)
        {
            _writer.WriteLine(tabs + "<BorderColor>");

            _writer.WriteLine(tabs + "\t<Default>" + UnitsConverter.ExportColor(_repObj.Border.Color) + "</Default>");
            _writer.WriteLine(tabs + "\t<Left>" + UnitsConverter.ExportColor(_repObj.Border.LeftLine.Color) + "</Left>");
            _writer.WriteLine(tabs + "\t<Right>" + UnitsConverter.ExportColor(_repObj.Border.RightLine.Color) + "</Right>");
            _writer.WriteLine(tabs + "\t<Top>" + UnitsConverter.ExportColor(_repObj.Border.TopLine.Color) + "</Top>");
            _writer.WriteLine(tabs + "\t<Bottom>" + UnitsConverter.ExportColor(_repObj.Border.BottomLine.Color) + "</Bottom>");

            _writer.WriteLine(tabs + "</BorderColor>");
        }
        /// <summary>
        /// Writes widths the same way as the colours: always five entries, converted with
        /// ExportPageUnits, which is also used for object positions and sizes.
        /// </summary>
        private void ExportBorderWidth(string tabs)
        {
            _writer.WriteLine(tabs + "<BorderWidth>");

            _writer.WriteLine(tabs + "\t<Default>" + UnitsConverter.ExportPageUnits(_repObj.Border.Width) + "</Default>");
            _writer.WriteLine(tabs + "\t<Left>" + UnitsConverter.ExportPageUnits(_repObj.Border.LeftLine.Width) + "</Left>");
            _writer.WriteLine(tabs + "\t<Right>" + UnitsConverter.ExportPageUnits(_repObj.Border.RightLine.Width) + "</Right>");
            _writer.WriteLine(tabs + "\t<Top>" + UnitsConverter.ExportPageUnits(_repObj.Border.TopLine.Width) + "</Top>");
            _writer.WriteLine(tabs + "\t<Bottom>" + UnitsConverter.ExportPageUnits(_repObj.Border.BottomLine.Width) + "</Bottom>");

            _writer.WriteLine(tabs + "</BorderWidth>");
        }

        /// <summary>
        /// Wraps the border helpers and the type-specific style entries in one Style element for
        /// whatever _repObj currently holds. Table and matrix cells go through the TextObject
        /// branch, because the cell callers put them in _repObj and ExportReportObjects treats
        /// TableCell as a kind of TextObject. Objects that match none of the branches get only the
        /// border blocks.
        /// </summary>
        private void ExportGeneralDefaultStyles(string tabs)
        {
            _writer.WriteLine(tabs + "<Style>");
            // The three border helpers receive the same tabs as the Style tag, while the entries
            // below get one more tab. This changes only indentation, not nesting, since all of
            // them are written between the Style open and close tags.
            ExportBorderAttributes(tabs);
            ExportBorderColor(tabs);
            ExportBorderWidth(tabs);

            // The branches are tested in order and only the first match writes. Each type
            // contributes just the properties shown in its branch, and any other type adds nothing
            // between the border blocks and the closing tag.
            if (_repObj is TextObject)
            {
                TextObject reportObjectText = _repObj as TextObject;
                _writer.WriteLine(tabs + "\t<FontStyle>" + UnitsConverter.ExportTextType(reportObjectText.Font.Style) + "</FontStyle>");
                _writer.WriteLine(tabs + "\t<FontFamily>" + UnitsConverter.ExportFont(reportObjectText.Font.FontFamily) + "</FontFamily>");
                _writer.WriteLine(tabs + "\t<FontSize>" + UnitsConverter.ExportFontSize(reportObjectText.Font.Size) + "</FontSize>");
                _writer.WriteLine(tabs + "\t<TextAlign>" + UnitsConverter.ExportTextAlignment(reportObjectText.HorzAlign) + "</TextAlign>");
                _writer.WriteLine(tabs + "\t<VerticalAlign>" + UnitsConverter.ExportVertAlignment(reportObjectText.VertAlign) + "</VerticalAlign>");
                _writer.WriteLine(tabs + "\t<Rotation>" + UnitsConverter.ExportAngle(reportObjectText.Angle) + "</Rotation>");
                _writer.WriteLine(tabs + "\t<Color>" + UnitsConverter.ExportColor(reportObjectText.TextColor) + "</Color>");
                _writer.WriteLine(tabs + "\t<PaddingBottom>" + UnitsConverter.ExportPadding(reportObjectText.Padding.Bottom) + "</PaddingBottom>");
                _writer.WriteLine(tabs + "\t<PaddingLeft>" + UnitsConverter.ExportPadding(reportObjectText.Padding.Left) + "</PaddingLeft>");
                _writer.WriteLine(tabs + "\t<PaddingRight>" + UnitsConverter.ExportPadding(reportObjectText.Padding.Right) + "</PaddingRight>");
                _writer.WriteLine(tabs + "\t<PaddingTop>" + UnitsConverter.ExportPadding(reportObjectText.Padding.Top) + "</PaddingTop>");
                _writer.WriteLine(tabs + "\t<BackgroundColor>" + UnitsConverter.ExportColor(reportObjectText.FillColor) + "</BackgroundColor>");
            }
            else if (_repObj is ShapeObject)
            {
                _writer.WriteLine(tabs + "\t<BackgroundColor>" + UnitsConverter.ExportColor((_repObj as ShapeObject).FillColor) + "</BackgroundColor>");
            }
            else if (_repObj is FastReport.MSChart.MSChartObject)
            {
                FastReport.MSChart.MSChartObject chart = _repObj as FastReport.MSChart.MSChartObject;

                _writer.WriteLine(tabs + "\t<BackgroundColor>" + UnitsConverter.ExportColor(chart.Chart.BackColor) + "</BackgroundColor>");
                _writer.WriteLine(tabs + "\t<BackgroundGradientType>" + UnitsConverter.ExportGradientStyle(chart.Chart.BackGradientStyle) + "</BackgroundGradientType>");
                _writer.WriteLine(tabs + "\t<BackgroundGradientEndColor>" + UnitsConverter.ExportColor(chart.Chart.BackSecondaryColor) + "</BackgroundGradientEndColor>");
                _writer.WriteLine(tabs + "\t<PaddingBottom>" + UnitsConverter.ExportPadding(chart.Chart.Padding.Bottom) + "</PaddingBottom>");
                _writer.WriteLine(tabs + "\t<PaddingLeft>" + UnitsConverter.ExportPadding(chart.Chart.Padding.Left) + "</PaddingLeft>");
                _writer.WriteLine(tabs + "\t<PaddingRight>" + UnitsConverter.ExportPadding(chart.Chart.Padding.Right) + "</PaddingRight>");
                _writer.WriteLine(tabs + "\t<PaddingTop>" + UnitsConverter.ExportPadding(chart.Chart.Padding.Top) + "</PaddingTop>");
            }
            else if (_repObj is FastReport.Table.TableObject)
            {
                _writer.WriteLine(tabs + "\t<BackgroundColor>" + UnitsConverter.ExportColor((_repObj as FastReport.Table.TableObject).FillColor) + "</BackgroundColor>");
            }
            else if (_repObj is PictureObject)
            {
                PictureObject picture = _repObj as PictureObject;
                _writer.WriteLine(tabs + "\t<PaddingBottom>" + UnitsConverter.ExportPadding(picture.Padding.Bottom) + "</PaddingBottom>");
                _writer.WriteLine(tabs + "\t<PaddingLeft>" + UnitsConverter.ExportPadding(picture.Padding.Left) + "</PaddingLeft>");
                _writer.WriteLine(tabs + "\t<PaddingRight>" + UnitsConverter.ExportPadding(picture.Padding.Right) + "</PaddingRight>");
                _writer.WriteLine(tabs + "\t<PaddingTop>" + UnitsConverter.ExportPadding(picture.Padding.Top) + "</PaddingTop>");
            }

            _writer.WriteLine(tabs + "</Style>");
        }

        /// <summary>
        /// Builds a Style element for a chart title from the title object itself rather than from
        /// _repObj. The title has a single border, so each border element carries only Default. The
        /// same Alignment value feeds both the TextAlign converter and the VerticalAlign converter.
        /// </summary>
        private void ExportMSChartTextStyle(System.Windows.Forms.DataVisualization.Charting.Title title, string tabs)
        {
            _writer.WriteLine(tabs + "<Style>");
            _writer.WriteLine(tabs + "<BorderColor>");
            _writer.WriteLine(tabs + "\t<Default>" + UnitsConverter.ExportColor(title.BorderColor) + "</Default>");
            _writer.WriteLine(tabs + "</BorderColor>");
            _writer.WriteLine(tabs + "<Border>");
            _writer.WriteLine(tabs + "\t<Default>" + UnitsConverter.ExportChartLineStyle(title.BorderDashStyle) + "</Default>");
            _writer.WriteLine(tabs + "</Border>");
            _writer.WriteLine(tabs + "<BorderWidth>");
            _writer.WriteLine(tabs + "\t<Default>" + UnitsConverter.ExportPageUnits(title.BorderWidth) + "</Default>");
            _writer.WriteLine(tabs + "</BorderWidth>");
            _writer.WriteLine(tabs + "\t<BackgroundColor>" + UnitsConverter.ExportColor(title.BackColor) + "</BackgroundColor>");
            _writer.WriteLine(tabs + "\t<BackgroundGradientType>" + UnitsConverter.ExportGradientStyle(title.BackGradientStyle) + "</BackgroundGradientType>");
            _writer.WriteLine(tabs + "\t<BackgroundGradientEndColor>" + UnitsConverter.ExportColor(title.BackSecondaryColor) + "</BackgroundGradientEndColor>");
            _writer.WriteLine(tabs + "\t<FontStyle>" + UnitsConverter.ExportTextType(title.Font.Style) + "</FontStyle>");
            _writer.WriteLine(tabs + "\t<FontFamily>" + UnitsConverter.ExportFont(title.Font.FontFamily) + "</FontFamily>");
            _writer.WriteLine(tabs + "\t<FontSize>" + UnitsConverter.ExportFontSize(title.Font.Size) + "</FontSize>");
            _writer.WriteLine(tabs + "\t<TextAlign>" + UnitsConverter.ExportTextAlignment(title.Alignment) + "</TextAlign>");
            _writer.WriteLine(tabs + "\t<VerticalAlign>" + UnitsConverter.ExportVertAlignment(title.Alignment) + "</VerticalAlign>");
            _writer.WriteLine(tabs + "\t<Color>" + UnitsConverter.ExportColor(title.ForeColor) + "</Color>");
            _writer.WriteLine(tabs + "</Style>");
        }

        /// <summary>
        /// A visible item produces no element at all. Only a hidden item gets a Visibility block
        /// with Hidden set to true. Tables, rows, columns, matrix groups and ordinary items all
        /// share this helper.
        /// </summary>
        private void ExportColumnVisibility(bool visible, string tabs)
        {
            if (visible == false)
            {
                _writer.WriteLine(tabs + "<Visibility>");
                _writer.WriteLine(tabs + "\t<Hidden>true</Hidden>");
                _writer.WriteLine(tabs + "</Visibility>");
            }
        }

        /// <summary>
        /// Writes the page size from the paper dimensions using ExportFixedUnits, the same
        /// converter that ExportMargins uses. Object positions use ExportPageUnits instead.
        /// </summary>
        private void ExportPageSettings()
        {
            _writer.WriteLine("\t<Width>" + UnitsConverter.ExportFixedUnits(_page.PaperWidth) + "</Width>");
            _writer.WriteLine("\t<Height>" + UnitsConverter.ExportFixedUnits(_page.PaperHeight) + "</Height>");
        }
        #endregion

        #region MSChart methods

        /// <summary>
        /// Writes only the first legend of the chart in _repObj. The caller must set _repObj to an
        /// MSChartObject first, and a chart with no legends makes legends[0] throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void ExportChartSettings()
        {
            FastReport.MSChart.MSChartObject chart = _repObj as FastReport.MSChart.MSChartObject;
            System.Collections.ObjectModel.Collection<System.Windows.Forms.DataVisualization.Charting.Legend> legends = chart.Chart.Legends;
            System.Windows.Forms.DataVisualization.Charting.Legend legend = legends[0];

            // Legend part definition
            _writer.WriteLine("\t\t\t\t<Legend>");
            _writer.WriteLine("\t\t\t\t\t<Enabled>" + UnitsConverter.ExportBool(legend.Enabled) + "</Enabled>");
            // Docking and Alignment are passed together because the single Position value has to
            // encode both where the legend is docked and how it is aligned there.
            _writer.WriteLine("\t\t\t\t\t<Position>" + UnitsConverter.ExportLegendPosition(legend.Docking, legend.Alignment) + "</Position>");
            _writer.WriteLine("\t\t\t\t\t<Layout>" + UnitsConverter.ExportLegendLayout(legend.LegendStyle) + "</Layout>");
            _writer.WriteLine("\t\t\t\t\t<InsideChartArea>" + UnitsConverter.ExportBool(legend.IsDockedInsideChartArea) + "</InsideChartArea>");
            _writer.WriteLine("\t\t\t\t</Legend>");
        }

        /// <summary>
        /// Writes only the inner content of a grid-line element. The caller writes the enclosing
        /// MajorGridLines or MinorGridLines tags, and this method calls it once for each.
        /// </summary>
        private void ExportAxisGrid(System.Windows.Forms.DataVisualization.Charting.Grid grid)
        {
            _writer.WriteLine("\t\t\t\t\t\t<Visible>" + UnitsConverter.ExportBool(grid.Enabled) + "</Visible>");
            _writer.WriteLine("\t\t\t\t\t\t<Style>");
            _writer.WriteLine("\t\t\t\t\t\t\t<BorderStyle>" + UnitsConverter.ExportChartLineStyle(grid.LineDashStyle) + "</BorderStyle>");
            _writer.WriteLine("\t\t\t\t\t\t\t<BorderColor>" + UnitsConverter.ExportColor(grid.LineColor) + "</BorderColor>");
            _writer.WriteLine("\t\t\t\t\t\t\t<BorderWidth>" + UnitsConverter.ExportPageUnits(grid.LineWidth) + "</BorderWidth>");
            _writer.WriteLine("\t\t\t\t\t\t</Style>");
        }

        /// <summary>
        /// Writes one axis block. The caller wraps it in XAxis or YAxis, which is the only thing
        /// that tells the two axes apart in the output.
        /// </summary>
        private void ExportChartAxis(System.Windows.Forms.DataVisualization.Charting.Axis axis)
        {
            _writer.WriteLine("\t\t\t\t<Axis>");
            _writer.WriteLine("\t\t\t\t\t<Visible>" + UnitsConverter.ExportBoolNotSmall(axis.Enabled) + "</Visible>");
            _writer.WriteLine("\t\t\t\t\t<Style>");

            // The axis title goes through SecurityElement.Escape only. Unlike the chart title and
            // text values, line breaks and the five symbols in CheckForSpecialCases pass through
            // unchanged.
            _writer.WriteLine("\t\t\t\t\t\t<Title>" + System.Security.SecurityElement.Escape(axis.Title) + "</Title>");
            _writer.WriteLine("\t\t\t\t\t\t<Style>");
            _writer.WriteLine("\t\t\t\t\t\t\t<FontStyle>" + UnitsConverter.ExportTextType(axis.TitleFont.Style) + "</FontStyle>");
            _writer.WriteLine("\t\t\t\t\t\t\t<FontFamily>" + UnitsConverter.ExportFont(axis.TitleFont.FontFamily) + "</FontFamily>");
            _writer.WriteLine("\t\t\t\t\t\t\t<FontSize>" + UnitsConverter.ExportFontSize(axis.TitleFont.Size) + "</FontSize>");
            _writer.WriteLine("\t\t\t\t\t\t\t<TextAlign>" + UnitsConverter.ExportTitleAlignment(axis.TitleAlignment) + "</TextAlign>");
            _writer.WriteLine("\t\t\t\t\t\t\t<Color>" + UnitsConverter.ExportColor(axis.TitleForeColor) + "</Color>");
            _writer.WriteLine("\t\t\t\t\t\t</Style>");
            _writer.WriteLine("\t\t\t\t\t</Style>");
            _writer.WriteLine("\t\t\t\t\t<Margin>" + UnitsConverter.ExportBool(axis.IsMarginVisible) + "</Margin>");
            _writer.WriteLine("\t\t\t\t\t\t<MajorTickMarks>" + UnitsConverter.ExportTickMarkStyle(axis.MajorTickMark.TickMarkStyle) + "</MajorTickMarks>");
            _writer.WriteLine("\t\t\t\t\t\t<MinorTickMarks>" + UnitsConverter.ExportTickMarkStyle(axis.MinorTickMark.TickMarkStyle) + "</MinorTickMarks>");
            _writer.WriteLine("\t\t\t\t\t<MajorGridLines>");
            ExportAxisGrid(axis.MajorGrid);
            _writer.WriteLine("\t\t\t\t\t</MajorGridLines>");
            _writer.WriteLine("\t\t\t\t\t<MinorGridLines>");
            ExportAxisGrid(axis.MinorGrid);
            _writer.WriteLine("\t\t\t\t\t</MinorGridLines>");
            _writer.WriteLine("\t\t\t\t\t<Reverse>" + UnitsConverter.ExportBool(axis.IsReversed) + "</Reverse>");
            _writer.WriteLine("\t\t\t\t\t<Interlaced>" + UnitsConverter.ExportBool(axis.IsInterlaced) + "</Interlaced>");
            _writer.WriteLine("\t\t\t\t</Axis>");
        }

        /// <summary>
        /// Both axis methods read ChartAreas[0], so the chart must have at least one chart area.
        /// Any further areas are ignored.
        /// </summary>
        private void ExportChartAxisX()
        {
            _writer.WriteLine("\t\t\t\t<XAxis>");
            ExportChartAxis((_repObj as FastReport.MSChart.MSChartObject).Chart.ChartAreas[0].AxisX);
            _writer.WriteLine("\t\t\t\t</XAxis>");
        }

        private void ExportChartAxisY()
        {
            _writer.WriteLine("\t\t\t\t<YAxis>");
            ExportChartAxis((_repObj as FastReport.MSChart.MSChartObject).Chart.ChartAreas[0].AxisY);
            _writer.WriteLine("\t\t\t\t</YAxis>");
        }

        /// <summary>
        /// Exports only the first chart title, so a chart without titles makes Titles[0] throw. The
        /// caption goes through CheckForSpecialCases, so a two-line title comes out with char
        /// markup for the break.
        /// </summary>
        private void ExportChartTitle()
        {
            System.Windows.Forms.DataVisualization.Charting.Title title = (_repObj as FastReport.MSChart.MSChartObject).Chart.Titles[0];
            _writer.WriteLine("\t\t\t\t<Title>");
            _writer.WriteLine("\t\t\t\t\t<Caption>" + CheckForSpecialCases(title.Text) + "</Caption>");
            ExportMSChartTextStyle(title, "\t\t\t\t\t");
            _writer.WriteLine("\t\t\t\t</Title>");
        }

        /// <summary>
        /// Each element takes one Area3DStyle property of the first chart area. Integer properties
        /// are written directly with ToString, and the others go through UnitsConverter.
        /// </summary>
        private void ExportChart3DContainer()
        {
            FastReport.MSChart.MSChartObject chart = _repObj as FastReport.MSChart.MSChartObject;
            _writer.WriteLine("\t\t\t\t<ThreeDProperties>");
            _writer.WriteLine("\t\t\t\t\t<Enabled>" + UnitsConverter.ExportBool(chart.Chart.ChartAreas[0].Area3DStyle.Enable3D) + "</Enabled>");
            _writer.WriteLine("\t\t\t\t\t<Rotation>" + chart.Chart.ChartAreas[0].Area3DStyle.Rotation.ToString() + "</Rotation>");
            _writer.WriteLine("\t\t\t\t\t<Inclination>" + chart.Chart.ChartAreas[0].Area3DStyle.Inclination.ToString() + "</Inclination>");
            _writer.WriteLine("\t\t\t\t\t<Perspective>" + chart.Chart.ChartAreas[0].Area3DStyle.Perspective.ToString() + "</Perspective>");
            _writer.WriteLine("\t\t\t\t\t<Shading>" + chart.Chart.ChartAreas[0].Area3DStyle.PointDepth.ToString() + "</Shading>");
            _writer.WriteLine("\t\t\t\t\t<Projection>" + UnitsConverter.ExportChartProjectionMode(chart.Chart.ChartAreas[0].Area3DStyle.LightStyle) + "</Projection>");
            _writer.WriteLine("\t\t\t\t\t<GapDepth>" + chart.Chart.ChartAreas[0].Area3DStyle.PointGapDepth.ToString() + "</GapDepth>");
            _writer.WriteLine("\t\t\t\t\t<WallThickness>" + chart.Chart.ChartAreas[0].Area3DStyle.WallWidth.ToString() + "</WallThickness>");
            _writer.WriteLine("\t\t\t\t\t<Clustered>" + UnitsConverter.ExportBool(chart.Chart.ChartAreas[0].Area3DStyle.IsClustered) + "</Clustered>");
            _writer.WriteLine("\t\t\t\t</ThreeDProperties>");
        }
        #endregion

        #region Table methods
        /// <summary>
        /// Writes one TableColumn per column, in the table's own column order. _repObj must already
        /// hold the TableObject, which ExportTableObject sets.
        /// </summary>
        private void ExportTableColumns()
        {
            _writer.WriteLine("\t\t\t<TableColumns>");
            foreach (FastReport.Table.TableColumn column in (_repObj as FastReport.Table.TableObject).Columns)
            {
                ExportTableColumn(column);
            }
            _writer.WriteLine("\t\t\t</TableColumns>");
        }

        /// <summary>
        /// Writes the column width and, only when the column is hidden, a Visibility block.
        /// </summary>
        private void ExportTableColumn(FastReport.Table.TableColumn column)
        {
            _writer.WriteLine("\t\t\t\t<TableColumn>");
            _writer.WriteLine("\t\t\t\t\t<Width>" + UnitsConverter.ExportPageUnits(column.Width) + "</Width>");
            ExportColumnVisibility(column.Visible, "\t\t\t\t\t");
            _writer.WriteLine("\t\t\t\t</TableColumn>");
        }

        /// <summary>
        /// Writes one cell as a textbox inside a TableCell. Its style, grow and shrink flags and
        /// escaped text come from the cell, and its ColSpan is written after the ReportItems.
        /// </summary>
        private void ExportTableCell(FastReport.Table.TableCell cell)
        {
            _writer.WriteLine("\t\t\t\t<TableCell>");
            _writer.WriteLine("\t\t\t\t\t<ReportItems>");
            _writer.WriteLine("\t\t\t\t\t\t<Textbox Name=\"" + cell.Name + "\">");

            // The swap is needed because ExportGeneralDefaultStyles reads only _repObj. Restoring
            // it matters: ExportTableRow goes on to cast _repObj to TableObject for the next
            // column, and if the cell were left in place that cast would give null and the loop
            // would throw.
            ReportComponentBase old = _repObj;
            _repObj = cell;
            ExportGeneralDefaultStyles("\t\t\t\t\t\t\t");
            _repObj = old;

            _writer.WriteLine("\t\t\t\t\t\t\t<CanGrow>" + UnitsConverter.ExportBool(cell.CanGrow) + "</CanGrow>");
            _writer.WriteLine("\t\t\t\t\t\t\t<CanShrink>" + UnitsConverter.ExportBool(cell.CanShrink) + "</CanShrink>");
            _writer.WriteLine("\t\t\t\t\t\t\t<Value>" + CheckForSpecialCases(cell.Text) + "</Value>");
            _writer.WriteLine("\t\t\t\t\t\t</Textbox>");
            _writer.WriteLine("\t\t\t\t\t</ReportItems>");
            _writer.WriteLine("\t\t\t\t\t\t<ColSpan>" + cell.ColSpan.ToString() + "</ColSpan>");
            _writer.WriteLine("\t\t\t\t</TableCell>");
        }

        /// <summary>
        /// Writes one row by walking every column index from 0 to ColumnCount minus 1 at the given
        /// row. It then writes the row's height and visibility, so rowIndex must match the row
        /// object passed in.
        /// </summary>
        private void ExportTableRow(FastReport.Table.TableRow row, int rowIndex)
        {
            _writer.WriteLine("\t\t\t\t<TableRow>");
            _writer.WriteLine("\t\t\t\t\t<TableCells>");

            for (int columnIndex = 0; columnIndex < (_repObj as FastReport.Table.TableObject).ColumnCount; columnIndex++)
            {
                // Each position's cell is resolved through CellReal before export, so the textbox
                // written for that column comes from the cell CellReal returns.
                ExportTableCell((_repObj as FastReport.Table.TableObject).GetCellAt(columnIndex, rowIndex).CellReal);
            }

            _writer.WriteLine("\t\t\t\t\t</TableCells>");
            _writer.WriteLine("\t\t\t\t\t<Height>" + UnitsConverter.ExportPageUnits(row.Height) + "</Height>");
            ExportColumnVisibility(row.Visible, "\t\t\t\t\t");
            _writer.WriteLine("\t\t\t\t</TableRow>");
        }

        /// <summary>
        /// The header always uses row 0, so a table with no rows makes Rows[0] throw.
        /// RepeatOnNewPage is always written as false.
        /// </summary>
        private void ExportTableHeader()
        {
            _writer.WriteLine("\t\t\t<Header>");
            _writer.WriteLine("\t\t\t\t<RepeatOnNewPage>false</RepeatOnNewPage>");
            _writer.WriteLine("\t\t\t\t<TableRows>");

            // Row 0 becomes the header whatever its content is. No row is ever marked as a header
            // by the table itself.
            ExportTableRow((_repObj as FastReport.Table.TableObject).Rows[0], 0);

            _writer.WriteLine("\t\t\t\t</TableRows>");
            _writer.WriteLine("\t\t\t</Header>");
        }

        /// <summary>
        /// Only row 1 becomes the details row. For example, with 5 rows the header is row 0, the
        /// details row is row 1 and the footer is row 4, while rows 2 and 3 are not written. With a
        /// single row there is no Details element.
        /// </summary>
        private void ExportTableBody()
        {
            FastReport.Table.TableObject table = _repObj as FastReport.Table.TableObject;
            if (table.Rows.Count > 1)
            {
                _writer.WriteLine("\t\t\t<Details>");
                _writer.WriteLine("\t\t\t\t<TableRows>");

                ExportTableRow(table.Rows[1], 1);

                _writer.WriteLine("\t\t\t\t</TableRows>");
                // The details group also gets row 1's visibility, so a hidden row 1 writes Hidden
                // both inside the row and on the Details element.
                ExportColumnVisibility(table.Rows[1].Visible, "\t\t\t");
                _writer.WriteLine("\t\t\t</Details>");
            }
        }

        /// <summary>
        /// A footer exists only when there are at least three rows, and it is always the last row.
        /// With exactly two rows, row 1 appears only as details, so no row is written twice.
        /// </summary>
        private void ExportTableFooter()
        {
            FastReport.Table.TableObject table = _repObj as FastReport.Table.TableObject;
            if (table.Rows.Count > 2)
            {
                _writer.WriteLine("\t\t\t<Footer>");
                _writer.WriteLine("\t\t\t\t<TableRows>");

                ExportTableRow(table.Rows[table.Rows.Count - 1], table.Rows.Count - 1);

                _writer.WriteLine("\t\t\t\t</TableRows>");
                _writer.WriteLine("\t\t\t</Footer>");
            }
        }
        #endregion

        #region Matrix methods
        /// <summary>
        /// Treats the matrix as a fixed grid. Row 0 gives the group height, cell (1, 0) becomes the
        /// column-group textbox and cell (ColumnCount minus 1, 0) becomes its subtotal. For
        /// example, in a 3-by-3 matrix these are cells (1, 0) and (2, 0). With only two columns
        /// both positions resolve to (1, 0), and that cell is written twice.
        /// </summary>
        private void ExportMatrixColumnHeaders()
        {
            FastReport.Matrix.MatrixObject matrix = _repObj as FastReport.Matrix.MatrixObject;

            // Saves the matrix so that each cell swap below can be undone. The later calls in
            // ExportMatrixObject cast _repObj back to MatrixObject.
            ReportComponentBase old = _repObj;
            FastReport.Table.TableCell cell;

            _writer.WriteLine("\t<ColumnGroupings>");
            _writer.WriteLine("\t\t<ColumnGrouping>");
            _writer.WriteLine("\t\t\t<Height>" + UnitsConverter.ExportPageUnits(matrix.Rows[0].Height) + "</Height>");
            _writer.WriteLine("\t\t\t<DynamicColumns>");
            _writer.WriteLine("\t\t\t\t<Grouping Name=\"ColumnGroup\">");
            _writer.WriteLine("\t\t\t\t\t<GroupExpressions>");
            // The group expression is left empty, so no grouping formula from the matrix is
            // carried over.
            _writer.WriteLine("\t\t\t\t\t\t<GroupExpression />");
            _writer.WriteLine("\t\t\t\t\t</GroupExpressions>");
            _writer.WriteLine("\t\t\t\t</Grouping>");
            _writer.WriteLine("\t\t\t\t<ReportItems>");

            cell = matrix.GetCellAt(1, 0).CellReal;
            _writer.WriteLine("\t\t\t\t\t<Textbox Name=\"" + cell.Name + "\">");

            _repObj = cell;
            ExportGeneralDefaultStyles("\t\t\t\t\t\t");
            _repObj = old;

            _writer.WriteLine("\t\t\t\t\t\t<CanGrow>" + UnitsConverter.ExportBool(cell.CanGrow) + "</CanGrow>");
            _writer.WriteLine("\t\t\t\t\t\t<CanShrink>" + UnitsConverter.ExportBool(cell.CanShrink) + "</CanShrink>");
            // Matrix cell text goes through SecurityElement.Escape only, so line breaks and the
            // five symbols in CheckForSpecialCases are not turned into char markup here.
            _writer.WriteLine("\t\t\t\t\t\t<Value>" + System.Security.SecurityElement.Escape(cell.Text) + "</Value>");
            _writer.WriteLine("\t\t\t\t\t</Textbox>");
            _writer.WriteLine("\t\t\t\t</ReportItems>");
            _writer.WriteLine("\t\t\t\t<Subtotal>");
            _writer.WriteLine("\t\t\t\t\t<ReportItems>");

            cell = matrix.GetCellAt(matrix.ColumnCount - 1, 0).CellReal;
            _writer.WriteLine("\t\t\t\t\t\t<Textbox Name=\"" + cell.Name + "\">");

            _repObj = cell;
            ExportGeneralDefaultStyles("\t\t\t\t\t\t\t");
            _repObj = old;

            _writer.WriteLine("\t\t\t\t\t\t\t<CanGrow>" + UnitsConverter.ExportBool(cell.CanGrow) + "</CanGrow>");
            _writer.WriteLine("\t\t\t\t\t\t\t<CanShrink>" + UnitsConverter.ExportBool(cell.CanShrink) + "</CanShrink>");
            _writer.WriteLine("\t\t\t\t\t\t\t<Value>" + System.Security.SecurityElement.Escape(cell.Text) + "</Value>");
            _writer.WriteLine("\t\t\t\t\t\t</Textbox>");
            _writer.WriteLine("\t\t\t\t\t</ReportItems>");
            _writer.WriteLine("\t\t\t\t</Subtotal>");
            // The visibility written for the column group comes from the subtotal cell, because
            // cell holds that cell at this point.
            ExportColumnVisibility(cell.Visible, "\t\t\t\t\t");
            _writer.WriteLine("\t\t\t</DynamicColumns>");
            _writer.WriteLine("\t\t</ColumnGrouping>");
            _writer.WriteLine("\t</ColumnGroupings>");
        }

        /// <summary>
        /// Mirrors the column headers along the other axis. The width comes from column 0, cell (0,
        /// 1) becomes the row-group textbox and cell (0, RowCount minus 1) becomes its subtotal.
        /// For example, in a 4-row matrix the subtotal is read from (0, 3).
        /// </summary>
        private void ExportMatrixRowHeaders()
        {
            FastReport.Matrix.MatrixObject matrix = _repObj as FastReport.Matrix.MatrixObject;

            ReportComponentBase old = _repObj;
            FastReport.Table.TableCell cell;

            _writer.WriteLine("\t<RowGroupings>");
            _writer.WriteLine("\t\t<RowGrouping>");
            _writer.WriteLine("\t\t\t\t\t<Width>" + UnitsConverter.ExportPageUnits(matrix.Columns[0].Width) + "</Width>");
            _writer.WriteLine("\t\t\t<DynamicRows>");
            _writer.WriteLine("\t\t\t\t<Grouping Name=\"RowGroup\">");
            _writer.WriteLine("\t\t\t\t\t<GroupExpressions>");
            _writer.WriteLine("\t\t\t\t\t\t<GroupExpression />");
            _writer.WriteLine("\t\t\t\t\t</GroupExpressions>");
            _writer.WriteLine("\t\t\t\t</Grouping>");
            _writer.WriteLine("\t\t\t\t<ReportItems>");

            cell = matrix.GetCellAt(0, 1).CellReal;
            _writer.WriteLine("\t\t\t\t\t<Textbox Name=\"" + cell.Name + "\">");

            _repObj = cell;
            ExportGeneralDefaultStyles("\t\t\t\t\t\t");
            _repObj = old;

            _writer.WriteLine("\t\t\t\t\t\t<CanGrow>" + UnitsConverter.ExportBool(cell.CanGrow) + "</CanGrow>");
            _writer.WriteLine("\t\t\t\t\t\t<CanShrink>" + UnitsConverter.ExportBool(cell.CanShrink) + "</CanShrink>");
            _writer.WriteLine("\t\t\t\t\t\t<Value>" + System.Security.SecurityElement.Escape(cell.Text) + "</Value>");
            _writer.WriteLine("\t\t\t\t\t</Textbox>");
            _writer.WriteLine("\t\t\t\t</ReportItems>");
            _writer.WriteLine("\t\t\t\t<Subtotal>");
            _writer.WriteLine("\t\t\t\t\t<ReportItems>");

            cell = matrix.GetCellAt(0, matrix.RowCount - 1).CellReal;
            _writer.WriteLine("\t\t\t\t\t\t<Textbox Name=\"" + cell.Name + "\">");

            _repObj = cell;
            ExportGeneralDefaultStyles("\t\t\t\t\t\t\t");
            _repObj = old;

            _writer.WriteLine("\t\t\t\t\t\t\t<CanGrow>" + UnitsConverter.ExportBool(cell.CanGrow) + "</CanGrow>");
            _writer.WriteLine("\t\t\t\t\t\t\t<CanShrink>" + UnitsConverter.ExportBool(cell.CanShrink) + "</CanShrink>");
            _writer.WriteLine("\t\t\t\t\t\t\t<Value>" + System.Security.SecurityElement.Escape(cell.Text) + "</Value>");
            _writer.WriteLine("\t\t\t\t\t\t</Textbox>");
            _writer.WriteLine("\t\t\t\t\t</ReportItems>");
            _writer.WriteLine("\t\t\t\t</Subtotal>");
            // As with the column group, this visibility comes from the subtotal cell last assigned
            // to cell.
            ExportColumnVisibility(cell.Visible, "\t\t\t\t\t");
            _writer.WriteLine("\t\t\t</DynamicRows>");
            _writer.WriteLine("\t\t</RowGrouping>");
            _writer.WriteLine("\t</RowGroupings>");
        }

        /// <summary>
        /// Writes exactly one MatrixColumn. Its width is read from column 0, the same value that
        /// ExportMatrixRowHeaders writes for the row grouping.
        /// </summary>
        private void ExportMatrixColumns()
        {
            FastReport.Matrix.MatrixObject matrix = _repObj as FastReport.Matrix.MatrixObject;

            _writer.WriteLine("\t<MatrixColumns>");
            _writer.WriteLine("\t\t<MatrixColumn>");
            _writer.WriteLine("\t\t\t\t\t<Width>" + UnitsConverter.ExportPageUnits(matrix.Columns[0].Width) + "</Width>");
            _writer.WriteLine("\t\t</MatrixColumn>");
            _writer.WriteLine("\t</MatrixColumns>");
        }

        /// <summary>
        /// Writes exactly one data cell, the one at (1, 1), with the height of row 1. Any other
        /// body cells of the matrix are not exported.
        /// </summary>
        private void ExportMatrixRows()
        {
            FastReport.Matrix.MatrixObject matrix = _repObj as FastReport.Matrix.MatrixObject;

            _writer.WriteLine("\t<MatrixRows>");
            _writer.WriteLine("\t\t<MatrixRow>");
            _writer.WriteLine("\t\t\t<Height>" + UnitsConverter.ExportPageUnits(matrix.Rows[1].Height) + "</Height>");
            _writer.WriteLine("\t\t\t<MatrixCells>");

            FastReport.Table.TableCell cell = matrix.GetCellAt(1, 1).CellReal;
            _writer.WriteLine("\t\t\t\t<MatrixCell>");
            _writer.WriteLine("\t\t\t\t\t<ReportItems>");
            _writer.WriteLine("\t\t\t\t\t\t<Textbox Name=\"" + cell.Name + "\">");

            // The same save-and-restore as in the header methods. Here it keeps _repObj pointing
            // at the matrix once ExportMatrixObject returns to its caller.
            ReportComponentBase old = _repObj;
            _repObj = cell;
            ExportGeneralDefaultStyles("\t\t\t\t\t\t\t");
            _repObj = old;

            _writer.WriteLine("\t\t\t\t\t\t\t<CanGrow>" + UnitsConverter.ExportBool(cell.CanGrow) + "</CanGrow>");
            _writer.WriteLine("\t\t\t\t\t\t\t<CanShrink>" + UnitsConverter.ExportBool(cell.CanShrink) + "</CanShrink>");
            _writer.WriteLine("\t\t\t\t\t\t\t<Value>" + System.Security.SecurityElement.Escape(cell.Text) + "</Value>");
            _writer.WriteLine("\t\t\t\t\t\t</Textbox>");
            _writer.WriteLine("\t\t\t\t\t</ReportItems>");
            _writer.WriteLine("\t\t\t\t</MatrixCell>");
            _writer.WriteLine("\t\t\t</MatrixCells>");
            _writer.WriteLine("\t\t</MatrixRow>");
            _writer.WriteLine("\t</MatrixRows>");
        }
        #endregion

        #region common
        /// <summary>
        /// Every report item export uses this. It writes the position, the style
        /// and, when hidden, the visibility, all for the current _repObj.
        /// </summary>
        private void ExportPositionAndStyle()
        {
            _writer.WriteLine("\t\t\t<Top>" + UnitsConverter.ExportPageUnits(_repObj.Top) + "</Top>");
            _writer.WriteLine("\t\t\t<Left>" + UnitsConverter.ExportPageUnits(_repObj.Left) + "</Left>");
            _writer.WriteLine("\t\t\t<Height>" + UnitsConverter.ExportPageUnits(_repObj.Height) + "</Height>");
            _writer.WriteLine("\t\t\t<Width>" + UnitsConverter.ExportPageUnits(_repObj.Width) + "</Width>");
            // Style and visibility get a single tab so they nest under item elements, which are
            // written with no indent.
            ExportGeneralDefaultStyles("\t");
            ExportColumnVisibility(_repObj.Visible, "\t");
        }

        private void ExportLineObject(LineObject line)
        {
            _writer.WriteLine("<Line Name=\"" + line.Name + "\">");

            // ExportPositionAndStyle reads _repObj, so it has to be assigned first.
            _repObj = line;
            ExportPositionAndStyle();

            _writer.WriteLine("</Line>");
        }

        /// <summary>
        /// Shapes are written as RDL Rectangle items. The shape's fill colour reaches the output
        /// through the ShapeObject branch of the style helper.
        /// </summary>
        private void ExportShapeObject(ShapeObject shape)
        {
            _writer.WriteLine("<Rectangle Name=\"" + shape.Name + "\">");

            _repObj = shape;
            ExportPositionAndStyle();

            _writer.WriteLine("</Rectangle>");
        }

        /// <summary>
        /// Writes a textbox with position, style, grow and shrink flags and its text. The text goes
        /// through CheckForSpecialCases, so a null Text throws there. It also serves the fallback
        /// in ExportReportObjects, which passes in a newly built TextObject.
        /// </summary>
        private void ExportTextObject(TextObject textObj)
        {
            _writer.WriteLine("<Textbox Name=\"" + textObj.Name + "\">");

            _repObj = textObj;
            ExportPositionAndStyle();
            _writer.WriteLine("\t<CanGrow>" + UnitsConverter.ExportBool(textObj.CanGrow) + "</CanGrow>");
            _writer.WriteLine("\t<CanShrink>" + UnitsConverter.ExportBool(textObj.CanShrink) + "</CanShrink>");
            _writer.WriteLine("\t<Value>" + CheckForSpecialCases(textObj.Text) + "</Value>");
            _writer.WriteLine("</Textbox>");
        }

        /// <summary>
        /// The image is always exported as an External source whose value is ImageLocation. No
        /// image data is written, so the output refers to the image only by that location.
        /// </summary>
        private void ExportPictureObject(PictureObject picture)
        {
            _writer.WriteLine("<Image Name=\"" + picture.Name + "\">");

            _repObj = picture;
            ExportPositionAndStyle();

            _writer.WriteLine("\t<Source>External</Source>");
            _writer.WriteLine("\t<Value>" + System.Security.SecurityElement.Escape(picture.ImageLocation) + "</Value>");
            _writer.WriteLine("\t<Sizing>" + UnitsConverter.ExportSizing(picture.SizeMode) + "</Sizing>");
            _writer.WriteLine("</Image>");
        }

        /// <summary>
        /// The ReportName element is filled with the subreport component's own name, the same text
        /// as its Name attribute.
        /// </summary>
        private void ExportSubReportObject(SubreportObject subreport)
        {
            _writer.WriteLine("<Subreport Name=\"" + subreport.Name + "\">");

            _repObj = subreport;
            ExportPositionAndStyle();

            _writer.WriteLine("\t<ReportName>" + subreport.Name + "</ReportName>");
            _writer.WriteLine("</Subreport>");
        }

        /// <summary>
        /// Writes a chart item whose child elements follow a fixed order. The first series must
        /// exist to provide ChartType, and the helpers after it also need a legend, a chart area
        /// and a title at index 0. Otherwise an index exception is thrown partway through, leaving
        /// a partly written file.
        /// </summary>
        private void ExportChartObject(FastReport.MSChart.MSChartObject chart)
        {
            _writer.WriteLine("<Chart Name=\"" + chart.Name + "\">");

            _repObj = chart;
            ExportPositionAndStyle();

            _writer.WriteLine("\t<ChartType>" + UnitsConverter.ExportChartType(chart.Series[0].SeriesSettings.ChartType) + "</ChartType>");
            ExportChartSettings();
            ExportChartAxisX();
            ExportChartAxisY();
            ExportChartTitle();
            _writer.WriteLine("\t<Palette>" + UnitsConverter.ExportColorPalette(chart.Chart.Palette) + "</Palette>");
            ExportChart3DContainer();
            // The category grouping is always written with an empty group expression, whatever
            // data the chart series are bound to.
            _writer.WriteLine("\t<CategoryGroupings>");
            _writer.WriteLine("\t\t<CategoryGrouping>");
            _writer.WriteLine("\t\t\t<DynamicCategories>");
            _writer.WriteLine("\t\t\t\t<Grouping Name=\"CategoryGroup\">");
            _writer.WriteLine("\t\t\t\t\t<GroupExpressions>");
            _writer.WriteLine("\t\t\t\t\t\t<GroupExpression />");
            _writer.WriteLine("\t\t\t\t\t</GroupExpressions>");
            _writer.WriteLine("\t\t\t\t</Grouping>");
            _writer.WriteLine("\t\t\t</DynamicCategories>");
            _writer.WriteLine("\t\t</CategoryGrouping>");
            _writer.WriteLine("\t</CategoryGroupings>");
            _writer.WriteLine("</Chart>");
        }

        /// <summary>
        /// After the shared position and style, writes columns, header, details and footer in that
        /// order. All four read the table from _repObj, which is set just above.
        /// </summary>
        private void ExportTableObject(FastReport.Table.TableObject table)
        {
            _writer.WriteLine("<Table Name=\"" + table.Name + "\">");

            _repObj = table;
            ExportPositionAndStyle();

            ExportTableColumns();
            ExportTableHeader();
            ExportTableBody();
            ExportTableFooter();

            _writer.WriteLine("</Table>");
        }

        /// <summary>
        /// Writes column groupings, row groupings, matrix columns and matrix rows in that order.
        /// Each of them casts _repObj back to MatrixObject, which is why the cell swaps inside them
        /// restore it.
        /// </summary>
        private void ExportMatrixObject(FastReport.Matrix.MatrixObject matrix)
        {
            _writer.WriteLine("<Matrix Name=\"" + matrix.Name + "\">");

            _repObj = matrix;
            ExportPositionAndStyle();

            ExportMatrixColumnHeaders();
            ExportMatrixRowHeaders();
            ExportMatrixColumns();
            ExportMatrixRows();

            _writer.WriteLine("</Matrix>");
        }
        #endregion

        /// <summary>
        /// Exports every object of _repBand by runtime type. A band with no objects gets no
        /// ReportItems element at all. The checks run in order and the first match wins, so
        /// LineObject is tested before ShapeObject.
        /// </summary>
        private void ExportReportObjects()
        {
            if (_repBand.AllObjects.Count != 0)
            {
                _writer.WriteLine("\t\t\t<ReportItems>");
                foreach (object obj in _repBand.AllObjects)
                {
                    if (obj is LineObject)
                    {
                        ExportLineObject(obj as LineObject);
                    }
                    else if (obj is ShapeObject)
                    {
                        ExportShapeObject(obj as ShapeObject);
                    }
                    else if (obj is TextObject)
                    {
                        // TableCell counts as a TextObject, so cells found in the band's object
                        // list would otherwise be written a second time as loose textboxes. They
                        // are written only inside their table, through ExportTableCell.
                        if (!(obj is FastReport.Table.TableCell))
                        {
                            ExportTextObject(obj as TextObject);
                        }
                    }
                    else if (obj is PictureObject)
                    {
                        ExportPictureObject(obj as PictureObject);
                    }
                    else if (obj is SubreportObject)
                    {
                        ExportSubReportObject(obj as SubreportObject);
                    }
                    else if (obj is FastReport.MSChart.MSChartObject)
                    {
                        ExportChartObject(obj as FastReport.MSChart.MSChartObject);
                    }
                    else if (obj is FastReport.Table.TableObject)
                    {
                        ExportTableObject(obj as FastReport.Table.TableObject);
                    }
                    else if (obj is FastReport.Matrix.MatrixObject)
                    {
                        ExportMatrixObject(obj as FastReport.Matrix.MatrixObject);
                    }
                    else
                    {
                        // A new TextObject is used, so the fallback's style comes from that
                        // object's defaults and not from the original component.
                        TextObject textObject = new TextObject();
                        ReportComponentBase comp = obj as ReportComponentBase;

                        textObject.Name = comp.Name;
                        textObject.Text = comp.Name;
                        textObject.Top = comp.Top;
                        textObject.Left = comp.Left;
                        textObject.Width = comp.Width;
                        textObject.Height = comp.Height;
                        textObject.Visible = comp.Visible;

                        ExportTextObject(textObject);
                    }
                }
                _writer.WriteLine("\t\t\t</ReportItems>");
            }
        }

        /// <summary>
        /// Fills the RDL page header from the report title band when there is one, and otherwise
        /// from the page header band. The two are never combined. The band's items are written
        /// before Height and the print flags.
        /// </summary>
        private void ExportHeaderFooter()
        {
            _writer.WriteLine("\t\t<PageHeader>");
            // These defaults are kept when neither band exists. An empty printOn contains neither
            // name, so both flags come out false, next to a height of 0.0in.
            string height = "0.0in";
            string printOn = "";
            if (_page.ReportTitle != null)
            {
                ReportTitleBand titleBand = _page.ReportTitle;
                height = UnitsConverter.ExportPageUnits(titleBand.Height);
                printOn = titleBand.PrintOn.ToString();
                _repBand = titleBand;
                ExportReportObjects();
            }
            else if (_page.PageHeader != null)
            {
                PageHeaderBand pageHeader = _page.PageHeader;
                height = UnitsConverter.ExportPageUnits(pageHeader.Height);
                printOn = pageHeader.PrintOn.ToString();
                _repBand = pageHeader;
                ExportReportObjects();
            }
            // The flags come from substring tests on the PrintOn value's name text. For example,
            // if it names both FirstPage and LastPage, both elements are true. If it names
            // neither, both are false.
            bool printOnFirstPage = printOn.Contains(PrintOn.FirstPage.ToString());
            string printOnFirstPageRDL = printOnFirstPage.ToString().ToLower();
            string printOnLastPageRDL = printOn.Contains(PrintOn.LastPage.ToString()).ToString().ToLower();
            _writer.WriteLine("\t\t\t<Height>" + height + "</Height>");
            _writer.WriteLine("\t\t\t<PrintOnFirstPage>" + printOnFirstPageRDL + "</PrintOnFirstPage>");
            _writer.WriteLine("\t\t\t<PrintOnLastPage>" + printOnLastPageRDL + "</PrintOnLastPage>");
            _writer.WriteLine("\t\t</PageHeader>");
        }

        /// <summary>
        /// Only the first band of the page is exported, and only when it is a DataBand. Any other
        /// first band, or an empty band list, gives a body of height 0.0in with no items.
        /// </summary>
        private void ExportBodyBand()
        {
            _writer.WriteLine("\t\t<Body>");
            if (_page.Bands.Count != 0 && _page.Bands[0] is DataBand)
            {
                _writer.WriteLine("\t\t\t<Height>" + UnitsConverter.ExportPageUnits(_page.Bands[0].Height) + "</Height>");
                _repBand = _page.Bands[0];
                ExportReportObjects();
            }
            else
            {
                _writer.WriteLine("\t\t\t<Height>0.0in</Height>");
            }
            _writer.WriteLine("\t\t</Body>");
        }

        /// <summary>
        /// Unlike the header, the footer writes Height and the print flags before its items.
        /// Without a page footer band it writes fixed zero values and no ReportItems.
        /// </summary>
        private void ExportFooter()
        {
            _writer.WriteLine("\t\t<PageFooter>");
            PageFooterBand footer = _page.PageFooter;
            if (footer != null)
            {
                _writer.WriteLine("\t\t\t<Height>" + UnitsConverter.ExportPageUnits(footer.Height) + "</Height>");
                string printOn = footer.PrintOn.ToString();
                bool printOnFirstPage = printOn.Contains(PrintOn.FirstPage.ToString());
                bool printOnLastPage = printOn.Contains(PrintOn.LastPage.ToString());
                _writer.WriteLine("\t\t\t<PrintOnFirstPage>" + printOnFirstPage.ToString().ToLower() + "</PrintOnFirstPage>");
                _writer.WriteLine("\t\t\t<PrintOnLastPage>" + printOnLastPage.ToString().ToLower() + "</PrintOnLastPage>");

                _repBand = footer;
                ExportReportObjects();
            }
            else
            {
                _writer.WriteLine("\t\t\t<Height>0.0in</Height>");
                _writer.WriteLine("\t\t\t<PrintOnFirstPage>false</PrintOnFirstPage>");
                _writer.WriteLine("\t\t\t<PrintOnLastPage>false</PrintOnLastPage>");
            }
            _writer.WriteLine("\t\t</PageFooter>");
        }

        private void ExportMargins()
        {
            // Margins use ExportFixedUnits, the same converter as the paper size, in the order
            // bottom, left, right, top.
            _writer.WriteLine("\t\t<BottomMargin>" + UnitsConverter.ExportFixedUnits(_page.BottomMargin) + "</BottomMargin>");
            _writer.WriteLine("\t\t<LeftMargin>" + UnitsConverter.ExportFixedUnits(_page.LeftMargin) + "</LeftMargin>");
            _writer.WriteLine("\t\t<RightMargin>" + UnitsConverter.ExportFixedUnits(_page.RightMargin) + "</RightMargin>");
            _writer.WriteLine("\t\t<TopMargin>" + UnitsConverter.ExportFixedUnits(_page.TopMargin) + "</TopMargin>");
        }

        /// <summary>
        /// Writes the children of the Report element in a fixed sequence, and the helpers depend on
        /// it: _page must be set first. The description goes through CheckForSpecialCases, while
        /// the author is only escaped.
        /// </summary>
        private void ExportReportSettings()
        {
            _writer.WriteLine("\t\t<Description>" + CheckForSpecialCases(this.Report.ReportInfo.Description) + "</Description>");
            _writer.WriteLine("\t\t<Author>" + System.Security.SecurityElement.Escape(this.Report.ReportInfo.Author) + "</Author>");

            ExportPageSettings();

            ExportHeaderFooter();

            ExportBodyBand();

            ExportFooter();

            // This Width is read from PaperWidth, the same source that ExportPageSettings uses for
            // its Width.
            _writer.WriteLine("\t\t<Width>" + UnitsConverter.ExportFixedUnits(_page.PaperWidth) + "</Width>");

            ExportMargins();
        }

        /// <summary>
        /// Returns the file-dialog filter text from the FileFilters resource entry named Rdl.
        /// </summary>
        protected override string GetFilter()
        {
            return new MyRes("FileFilters").Get("Rdl");
        }

        /// <summary>
        /// Exports only when the user answers Yes to the warning box. Answering No leaves the file
        /// untouched. If the first page is not a ReportPage, nothing is written and no message is
        /// shown.
        /// </summary>
        public override void SaveReport(Report report, string filename)
        {
            DialogResult dialogResult = MessageBox.Show(new MyRes("Export,Rdl").Get("exportWarning"), new MyRes("Export,Rdl").Get("defaultDialogCaption"), MessageBoxButtons.YesNo);
            if (dialogResult == DialogResult.Yes)
            {
                // The Report property must be set before anything else, because
                // ExportReportSettings reads ReportInfo through it.
                Report = report;
                _page = Report.Pages[0] as ReportPage;
                if (_page != null)
                {
                    // FileMode.Create replaces an existing file. Disposing the writer at the end
                    // of the using block flushes and closes the stream. StreamWriter writes UTF-8
                    // by default, which matches the encoding named in the declaration written
                    // next.
                    using (_writer = new StreamWriter(new FileStream(filename, FileMode.Create)))
                    {
                        _writer.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                        _writer.WriteLine("<Report xmlns=\"http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition\" xmlns:rd=\"http://schemas.microsoft.com/SQLServer/reporting/reportdesigner\">");

                        // Everything between the root open and close tags comes from this one
                        // call, so an exception inside it leaves the file without its closing
                        // Report tag.
                        ExportReportSettings();

                        _writer.WriteLine("</Report>");
                    }
                }
            }
        }
    }
}
