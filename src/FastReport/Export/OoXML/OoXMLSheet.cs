/*
 * Writes one worksheet part of an xlsx package from an ExportMatrix. The constructor stores the
 * matrix, sheet name and number. SheetIndex can renumber the sheet later, which changes the part
 * name and both file paths that WriteSheet uses. WriteSheet builds the whole sheet XML in memory:
 * column widths, rows of cells made by CreateCell, merged ranges, hyperlinks, margins, page setup
 * and optional page breaks. It then writes the sheet file, plus a relationships file when
 * hyperlinks or pictures exist. Shared strings, URLs and pictures are collected on the
 * Excel2007Export passed in, and each cell's Counter records how many rows of its merged area have
 * already been written.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using App.Export.Excel;

namespace FastReport.Export.OoXML
{
    /// <summary>
    /// Sheet 
    /// </summary>
    internal class OoXMLSheet : OoXMLBase
    {
        /// <summary>
        /// Built in the constructor so that GetStr always prints a '.' decimal point and no digit
        /// grouping, whatever the current culture is.
        /// </summary>
        private NumberFormatInfo numberFormat;

        // FMatrix ExportMatrix
        private ExportMatrix FMatrix;

        // FName sheetName
        private string FName;

        // FNumber sheetNumber
        private int FNumber;

        // const  millimeters in inch 
        private const float mmOFinch = 25.4f;


        // NumbeformatInfo numberFormat 
        private string GetStr(double value)
        {
            // Rounds to two places before formatting, so 1234.567 becomes "1234.57" and never
            // "1,234.57".
            return Convert.ToString(System.Math.Round(value, 2), this.numberFormat);
        }

        public OoXMLSheet(ExportMatrix matrix, string name, int number)
        {

            // A fresh NumberFormatInfo starts from invariant settings; only the two separators
            // below are changed.
            this.numberFormat = new NumberFormatInfo();
            this.numberFormat.NumberGroupSeparator = String.Empty;

         
            numberFormat.NumberDecimalSeparator = ".";
            

            this.FMatrix = matrix;
            this.FName = name;
            // The number drives SheetIndexText, SheetPartName and the sheet file names, so it must
            // be final before WriteSheet runs.
            this.FNumber = number;
        }

        //Gets ExportMatrix
        internal ExportMatrix Matrix
        {
            get
            {
                return this.FMatrix;
            }
        }

        // Gets sheetName 
        internal string SheetName
        {
            get
            {
                return FName;
            }
        }

        // Gets sheetNumber 
        internal string SheetIndexText
        {
            get
            {
                return FNumber.ToString();
            }
        }

        // Sets sheetNumber 
        internal int SheetIndex
        {
            set
            {
                // Renumbering changes every name derived from FNumber, including the temp file
                // paths that WriteSheet creates.
                FNumber = value;
            }
        }


        public override string ContentType
        {
            get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet"; }
        }

        public override string RelationType
        {
            get { return "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml"; }
        }

        // Header string for each "sheet%d.xml" file 
        public override string SheetStart
        {
            get
            {
                return "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\">\n";
            }
        }

        // Footer string for each "sheet%d.xml" file 
        public override string SheetEnd
        {
            get
            {
                return "</worksheet>\n";
            }
        }

        // Part name of each "sheet%d.xml" file 
        public override string SheetPartName
        {
            get
            {
                // The part name is a fixed prefix followed by the sheet number and ".xml".
                return StringLookup.GetString(108272) + FNumber.ToString() + ".xml";
            }
        }


        /// <summary>
        /// Returns one complete &lt;c&gt; element for a cell's first position. A number cell stores
        /// its value inline, and any other cell stores an index into the workbook's shared string
        /// table. rowNumber is zero-based and is made one-based for the cell reference.
        /// </summary>
        private string CreateCell(Excel2007Export xlsx, ExportIEMObject cell, int columnIndex, int rowNumber, int offset)
        {
            string result;

            decimal num;
            // Parsing uses the cell's own culture, so text such as "1 234,5" can be read as a
            // number under a culture that writes numbers that way.
            bool isNum = ExportUtils.TryParseCellText(cell.Text, cell.Format.CultureInfo, out num);

            // The style index is StyleIndex + offset + 1. The filler cells of a merged area use the
            // same formula, so they get the same style.
            if (isNum)
            {
                // number cells 
                result = "<c r=" + xlsx.GetQuotedCellAddress(columnIndex, rowNumber + 1) + " s=" + Quote(cell.StyleIndex + offset + 1) + " t=\"n\"><v>" + Convert.ToString(num, CultureInfo.InvariantCulture.NumberFormat) + "</v>";
            }

            else
            {
                // Characters that XML does not allow are removed before the text goes into the
                // shared string table.
                string text = ExportUtils.RemoveInvalidXmlChars(cell.Text, cell.Value);
                // The returned id is the position of the text in the shared table, and it is
                // written as the cell's value with t="s".
                int sharedStringId = xlsx.SharedStrings.Add(text, cell.Value);

                // A hyperlink is registered only for text cells, and only when it is neither null
                // nor empty; it is keyed by column and zero-based row.
                if (cell.Hyperlink != null)
                {
                    if (cell.Hyperlink != "")
                        xlsx.SharedUrls.Add(columnIndex, rowNumber, cell.Hyperlink);
                }

                // text cells 
                result = "<c r=" + xlsx.GetQuotedCellAddress(columnIndex, rowNumber + 1) + " s=" + Quote(cell.StyleIndex + offset + 1) + " t=\"s\"><v>" + sharedStringId + "</v>";
            }
            result += "</c>";

            return result;
        }

        // Creates Cell reference 
        internal string CellAddress(int columnIndex, int rowNumber)
        {
            // Builds a column letter plus a row number, with the row used exactly as given.
            // Indexes 0 to 25 give one letter, for example 3 gives "D". From 26 on, two letters
            // are used: 27 minus 26 is 1, giving 'A'+0 and 'A'+1, so CellAddress(27, 5) returns
            // "AB5".
            string columnRef;
          
                if (columnIndex < 26)
                {
                    char letter = (char)('A' + columnIndex);

                    columnRef = letter.ToString();
                }
                else
                {
                    columnIndex -= 26;
                    char first = (char)('A' + (columnIndex / 26));
                    char second = (char)('A' + (columnIndex % 26));
                    columnRef = first.ToString() + second.ToString();

                }

            return columnRef + rowNumber;

        }

        /// <summary>
        /// Turns a merged cell into a quoted range for a mergeCell attribute. With xTop=1, yTop=2,
        /// columnSpan=3 and rowSpan=2 the result is "B3:D4", with its quotes. The start row is
        /// yTop+1 and the end row is yTop+rowSpan, because rows are one-based.
        /// </summary>
        internal string MergedRangeReference(int index)
        {
            int xTop, yTop, columnSpan, rowSpan;

            FMatrix.MergedCellIndexToCoords(index, out xTop, out yTop, out columnSpan, out rowSpan);

            string result = "\"" + CellAddress(xTop, yTop + 1) + ":" + CellAddress(xTop + columnSpan - 1, yTop + rowSpan) + "\"";

            return result;
        }


        // Save xml file 
        internal void WriteSheet(Excel2007Export xlsx, int offset, bool pageBreaks)
        {
            // Needs the worksheets folder, and the _rels folder under it, to exist under
            // xlsx.TempFolder. offset is added to every style index, and pageBreaks turns on the
            // row-break block.
            int columnIndex, rowIndex, current;
            int mergedCellsCount = 0;

            using (FileStream fs = new FileStream(xlsx.TempFolder + @"\xl\worksheets\sheet" + SheetIndexText + ".xml", FileMode.Create))
            {
                using (StreamWriter streamWriter = new StreamWriter(fs))
                {

                    // Header codes for "sheet%d.xml". 
                    StringBuilder sb = new StringBuilder();
                    // Collects mergeCell entries while the rows are walked, because the mergeCells
                    // block must come after sheetData. It is reused later for page-break entries.
                    StringBuilder mergedCells = new StringBuilder();
                    sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
                    sb.Append("<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\">\n");


                    sb.Append(xlsx.GetMatrixCellAddress(FMatrix));
                    sb.Append(StringLookup.GetString(108723));
                    sb.Append(StringLookup.GetString(108748));
                    sb.Append(StringLookup.GetString(108845));
                    sb.Append(StringLookup.GetString(108872));

                    sb.Append("<cols>");
                    // Matrix positions are boundaries, so column j gets the gap between boundaries
                    // j-1 and j. That gives ColumnCount-1 col entries, numbered from 1.
                    for (int j = 1; j < FMatrix.ColumnCount; j++)
                    {
                        sb.Append("<col min=\"" + j + "\" max=\"" + j + "\" width=\"" +
                            ExportUtils.GetStr((FMatrix.GetColumnPos(j) - FMatrix.GetColumnPos(j - 1)) / xlsx.ColumnWidthFactor) + "\" customWidth=\"1\"/>");
                    }


                    sb.Append("</cols>\n");
                    sb.Append("<sheetData>\n");
                    // Each row's height is the gap between two row boundaries, divided by the
                    // export's row factor, and it is marked as a custom height.
                    for (rowIndex = 0; rowIndex < FMatrix.RowCount - 1; rowIndex++)
                    {
                        float rowHeight = (FMatrix.GetRowPos(rowIndex + 1) - FMatrix.GetRowPos(rowIndex)) / xlsx.RowHeightFactor;
                        sb.Append("<row r=\"" + (rowIndex + 1) + "\" ht=\"" + ExportUtils.GetStr(rowHeight) + "\" customHeight=\"1\">");
                        for (columnIndex = 0; columnIndex < FMatrix.ColumnCount; columnIndex++)
                        {
                            int cell = FMatrix.CellIndex(columnIndex, rowIndex);

                            // -1 means no object covers this position, and no <c> element is
                            // written for it.
                            if (cell != -1)
                            {
                                int x, y, mergedX, mergedY;
                                ExportIEMObject cellData = FMatrix.GetCellData(cell);

                                FMatrix.MergedCellIndexToCoords(cell, out x, out y, out mergedX, out mergedY);

                                // A merged object is met once for every row it spans. Counter
                                // counts the rows already handled, so the object stops producing
                                // output once Counter reaches its row span.
                                if ((cellData.Counter < mergedY))
                                {

                                    if ((cellData.IsText))
                                    {

                                        // Only the top row of a merged text area carries the
                                        // value. Lower rows get empty cells that keep the same
                                        // style, so borders and fills continue across the area.
                                        if (mergedY == 1 || cellData.Counter == 0)
                                        {
                                            sb.Append(CreateCell(xlsx, cellData, columnIndex, rowIndex, offset));
                                        }

                                        else
                                        {
                                            sb.Append("<c r=" + xlsx.GetQuotedCellAddress(columnIndex, rowIndex + 1) + " s=" + Quote(cellData.StyleIndex + offset + 1) + "/>");

                                        }
                                        // The filler cells to the right are written here and
                                        // columnIndex is moved past them. The outer loop therefore
                                        // does not visit these positions again in this row.
                                        for (current = 1; current < mergedX; current++)
                                        {
                                            columnIndex++;
                                            sb.Append("<c r=" + xlsx.GetQuotedCellAddress(columnIndex, rowIndex + 1) + " s=" + Quote(cellData.StyleIndex + offset + 1) + "/>");
                                        }

                                    }

                                    else if (cellData.Width > 0)
                                    {
                                        // A non-text object with width, such as a picture, is
                                        // added to the drawing only on its first row, at its
                                        // top-left position and spans.
                                        if (cellData.Counter == 0)
                                        {
                                            xlsx.Drawing.AddCell(cellData, x, y, mergedX, mergedY);
                                        }
                                    }

                                    cellData.Counter = cellData.Counter + 1;

                                    // After the last row of the area has been handled, a mergeCell
                                    // entry is recorded, but only when the area is larger than one
                                    // cell.
                                    if (cellData.Counter == mergedY)
                                    {
                                        if ((mergedX > 1 || mergedY > 1))
                                        {
                                            mergedCellsCount++;
                                            mergedCells.Append("<mergeCell ref=" + MergedRangeReference(cell) + "/>\n");
                                        }
                                    }

                                }

                            }
                        }
                        sb.Append("</row>\n");
                    }

                    sb.Append("</sheetData>\n");

                    if (mergedCellsCount != 0)
                    {
                        sb.Append("<mergeCells count=\"" + (mergedCellsCount) + "\">");
                        sb.Append(mergedCells);
                        sb.Append("</mergeCells>\n");
                    }
                    // Hyperlinks collected by CreateCell are written after mergeCells, using the
                    // export's shared URL list.
                    if (xlsx.SharedUrls.Count != 0)
                    {
                        sb.Append(xlsx.SharedUrls.Hyperlinks(xlsx));
                    }
                    // Matrix margins are in millimetres and are divided by 25.4 for inches, so 10
                    // mm becomes about 0.394. The invariant culture keeps '.' as the decimal
                    // point.
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture,
                        "<pageMargins left=\"{0}\" right=\"{1}\" top=\"{2}\" bottom=\"{3}\" header=\"0.0\" footer=\"0.0\"/>",
                        FMatrix.PageLMargin(0) / mmOFinch, FMatrix.PageRMargin(0) / mmOFinch, FMatrix.PageTMargin(0) / mmOFinch, FMatrix.PageBMargin(0) / mmOFinch));
                    // Paper size and orientation come from the first page only. The landscape flag
                    // chooses between two fixed fragments.
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture,
                        StringLookup.GetString(109498) + Quote(FMatrix.RawPaperSize(0)) +
                        StringLookup.GetString(109543) + Quote(FMatrix.Landscape(0) ? StringLookup.GetString(109587) : StringLookup.GetString(109570)) +
                        StringLookup.GetString(109606) + Quote(300L) +
                        StringLookup.GetString(109637) + Quote(300L) + "/>"));

                    if (pageBreaks)
                    {
                        // The merged-cell buffer has already been copied into sb, so it is
                        // replaced and used to collect the break entries.
                        mergedCells = null;
                        mergedCells = new StringBuilder();

                        int counter = 0;


                        // Moves through every row boundary. When a row reaches the end of the
                        // current page, a break is recorded at that row index and the next page's
                        // end is checked from there on.
                        for (int j = 0; j <= FMatrix.RowCount - 1; j++)
                        {
                            if (FMatrix.GetRowPos(j) >= FMatrix.GetPageEnd(counter))
                            {

                                mergedCells.AppendLine(string.Format(StringLookup.GetString(109664), j));
                                counter++;
                            }
                        }
                        // The break count is known only after the loop, which is why the header is
                        // appended here, before the buffered entries.
                        sb.AppendFormat(StringLookup.GetString(109737), counter, counter);
                        sb.Append(mergedCells);
                        sb.AppendLine(StringLookup.GetString(109830));

                    }

                    if (xlsx.Drawing.PicturesCount != 0)
                    {
                        sb.Append(StringLookup.GetString(109855));
                    }

                    // Save sheet-#.rels file if necessary 
                    if (xlsx.SharedUrls.Count != 0 || xlsx.Drawing.PicturesCount != 0)
                    {
                        // The relationships file shares the sheet's number and is created only
                        // when this sheet needs hyperlinks or a drawing.
                        using (FileStream fsRels = new FileStream(xlsx.TempFolder + @"\xl\worksheets\_rels\sheet" + SheetIndexText + ".xml.rels", FileMode.Create))
                        {
                            using (StreamWriter rels_sw = new StreamWriter(fsRels))
                            {

                                rels_sw.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
                                rels_sw.WriteLine("<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">");
                                if (xlsx.Drawing.PicturesCount != 0)
                                {
                                    rels_sw.WriteLine(StringLookup.GetString(109955) + SheetIndexText + StringLookup.GetString(110225));
                                }
                                if (xlsx.SharedUrls.Count != 0)
                                {
                                    rels_sw.WriteLine(xlsx.SharedUrls.Relationships());
                                }
                                rels_sw.WriteLine("</Relationships>");
                            }
                        }
                    }

                    // Footer codes for "sheet%d.xml" 
                    sb.Append("</worksheet>\n");
                    // The whole sheet is written in one call, only after every part of it has been
                    // built in memory.
                    streamWriter.WriteLine(sb);

                }
            }

        }
    }
}
