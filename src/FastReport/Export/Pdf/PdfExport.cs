/*
 * Writes one prepared report page to the PDF output as a content stream object followed by a page
 * object. WritePage draws into an in-memory buffer in fixed layers: the optional page fill,
 * watermark parts placed underneath, the page border, the page's components, and then watermark
 * parts placed on top. Each table is broken into a background box, a pass of cell fills, a pass of
 * cell borders and finally the table border. The buffer is then optionally compressed and
 * encrypted and written as a stream. The page dictionary is built afterwards from the fonts, alpha
 * states, images and annotations gathered while drawing.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using FastReport.Utils;
using FastReport.Table;
using FastReport.Export.TTF;

#endregion

namespace FastReport.Export.Pdf
{
    /// <summary>
    /// Exports the prepared report to PDF format.
    /// </summary>
    public partial class PDFExport : ExportBase
    {
        #region Private Methods

        /// <summary>
        /// The content stream object is written first, then object numbers are given to new fonts,
        /// and then the page object is written, so the page dictionary can refer to both the
        /// content and the font numbers.
        /// </summary>
        private void WritePage(ReportPage page)
        {
            // These per-page collections start empty on every page. The resources part of the page
            // dictionary is built only from what they hold once the page's objects have been
            // written.
            PageFonts = new List<ExportTTFFont>();
            FillAlphaStates = new List<string>();
            StrokeAlphaStates = new List<string>();

            ImageIndices = new List<int>();

            // calculate visible page height and left offset in points
            PageVisibleHeight = (page.PaperHeight - page.TopMargin) * MillimeterToPointScale;
            PageLeftOffset = page.LeftMargin * MillimeterToPointScale;
            // One entry is added per page: the paper height minus the top margin, in points.
            PageBreakPositions.Add(PageVisibleHeight);

            // Declared outside the using block because the page dictionary, written after the
            // buffer is disposed, has to refer to this object number.
            long contentObjectNumber = 0;
            using (MemoryStream streamPage = new MemoryStream(65536))
            {
                // draw page fill as exported page background
                if (ExportPageFill)
                {
                    // A temporary text object carries the page fill. It is moved left and up by
                    // the margins so that it covers the whole sheet, margins included, and not
                    // just the printable area.
                    TextObject textObject = new TextObject();
                    try
                    {
                        textObject.Fill = page.Fill;

                        // PageLeftOffset is already in points. The top margin is converted from
                        // millimetres to points here. Both are then divided by PixelScale, the
                        // same scaling used for every synthetic object in this file.
                        textObject.Left = -PageLeftOffset / PixelScale;
                        textObject.Top = -page.TopMargin * MillimeterToPointScale / PixelScale;
                        textObject.Width = page.PaperWidth * MillimeterToPointScale / PixelScale;
                        textObject.Height = page.PaperHeight * MillimeterToPointScale / PixelScale;
                        WriteObject(streamPage, textObject, false);
                    }
                    finally
                    {
                        if (textObject != null) textObject.Dispose();
                    }
                }

                // draw watermark
                if (page.Watermark.Enabled)
                {
                    // Watermark image and text are checked separately because each has its own
                    // on-top flag. Only the parts not marked on-top are drawn here, under the
                    // content.
                    if (!page.Watermark.ShowImageOnTop)
                    {
                        ExportWatermarkImage(streamPage, page);
                    }
                }

                if (page.Watermark.Enabled)
                {
                    if (!page.Watermark.ShowTextOnTop)
                    {
                        ExportWatermarkText(streamPage, page);
                    }
                }

                // Draw Border specified for Page.
                if (page.Border.Lines != BorderLines.None)
                {
                    // The border frame starts at the printable-area origin (0,0). Its size is the
                    // paper minus both margins on each axis, so it outlines the area inside the
                    // margins.
                    using (TextObject textObject = new TextObject())
                    {
                        textObject.Border = page.Border;

                        textObject.Left = 0;
                        textObject.Top = 0;
                        textObject.Width = (page.PaperWidth - page.LeftMargin - page.RightMargin) * MillimeterToPointScale / PixelScale;
                        textObject.Height = (page.PaperHeight - page.TopMargin - page.BottomMargin) * MillimeterToPointScale / PixelScale;
                        WriteObject(streamPage, textObject, true);
                    }
                }

                // export all page objects
                string tableBorder;
                // Lone TableCell objects are skipped. Cells are positioned and drawn by
                // ExportTableCells through their owning table.
                foreach (Base c in page.AllObjects)
                {
                    if (c is ReportComponentBase)
                    {
                        ReportComponentBase obj = (c as ReportComponentBase);
                        // The cellular text object is replaced by whatever GetTable returns. That
                        // result then goes through the branches below, so it is normally exported
                        // along the table path.
                        if (obj is CellularTextObject)
                            obj = (obj as CellularTextObject).GetTable();
                        if (!(obj is TableCell))
                        {
                            if (obj is TableBase)
                            {
                                TableBase table = (obj as TableBase);
                                // A table with no rows or no columns produces no output at all,
                                // not even its border.
                                if (table.ColumnCount > 0 && table.RowCount > 0)
                                {
                                    // The background box gets the table's border and fill. Its
                                    // width is the sum of the cell widths in the first row, capped
                                    // at table.Width. For example, columns of 40 and 70 with a
                                    // table width of 100 give 100. Its height is the sum of the
                                    // row heights.
                                    using (TextObject tableTextObject = new TextObject())
                                    {
                                        tableTextObject.Border = table.Border;
                                        tableTextObject.Fill = table.Fill;
                                        tableTextObject.FillColor = table.FillColor;
                                        tableTextObject.Left = table.AbsLeft;
                                        tableTextObject.Top = table.AbsTop;
                                        float width = 0;
                                        float height = 0;
                                        for (int i = 0; i < table.ColumnCount; i++)
                                        {
                                            width += table[i, 0].Width;
                                        }
                                        for (int i = 0; i < table.RowCount; i++)
                                        {
                                            height += table.Rows[i].Height;
                                        }
                                        tableTextObject.Width = width < table.Width ? width : table.Width;
                                        tableTextObject.Height = height;
                                        WriteObject(streamPage, tableTextObject, false);

                                        // The table border text is saved now and written only
                                        // after both cell passes, so it lands on top of the cell
                                        // fills and the cell borders.
                                        tableBorder = GetBorderText(tableTextObject.Border, tableTextObject.AbsLeft, tableTextObject.AbsTop, tableTextObject.Width, tableTextObject.Height);
                                    }
                                    // Two passes: first all cell fills with their borders hidden,
                                    // then all cell borders. This stops a later cell's fill from
                                    // covering the border of the cell next to it.
                                    ExportTableCells(streamPage, table, true);
                                    ExportTableCells(streamPage, table, false);

                                    Write(streamPage, tableBorder);
                                }
                            }
                            else if (obj is TextObject)
                            {
                                WriteObject(streamPage, obj as TextObject, true);
                            }
                            else if (obj is BandBase)
                            {
                                WriteObject(streamPage, obj as BandBase);
                            }
                            else if (obj is LineObject)
                            {
                                WriteObject(streamPage, obj as LineObject);
                            }
                            else if (obj is ShapeObject)
                            {
                                WriteObject(streamPage, obj as ShapeObject);
                            }
                            else if (obj is RichObject)
                            {
                                WriteObject(streamPage, obj, true, RichObjectMode);
                            }
                            else
                            {
                                WriteObject(streamPage, obj, true, DefaultObjectMode);
                            }
                        }
                    }
                }

                // The watermark parts flagged to show on top are drawn last, over all page
                // content.
                if (page.Watermark.Enabled)
                {
                    if (page.Watermark.ShowImageOnTop)
                    {
                        ExportWatermarkImage(streamPage, page);
                    }
                }
                if (page.Watermark.Enabled)
                {
                    if (page.Watermark.ShowTextOnTop)
                    {
                        ExportWatermarkText(streamPage, page);
                    }
                }

                // start new Pdf Object
                contentObjectNumber = AddObjectOffset();
                // The object number comes from AddObjectOffset before the header is written. It is
                // the number used in the object header, passed to encryption, and referenced later
                // by the page dictionary.
                WriteLn(OutputStream, FormatObjectId(contentObjectNumber));
                if (CompressPages)
                {
                    using (MemoryStream compressedPage = new MemoryStream())
                    {
                        ExportUtils.CompressStream(streamPage, compressedPage);
                        StringBuilder compressedPageData = new StringBuilder(80);
                        // With compression, /Length is the size of the compressed bytes actually
                        // written, and /DecodedLength is the size of the uncompressed buffer.
                        compressedPageData.Append("<< /Filter /FlateDecode /Length ").Append(compressedPage.Length.ToString());
                        compressedPageData.Append("/DecodedLength ").Append(streamPage.Length.ToString()).AppendLine(" >>");
                        compressedPageData.AppendLine("stream");

                        Write(OutputStream, compressedPageData.ToString());
                        // When encryption is on, the stream bytes are passed through EncryptStream
                        // together with the key and this object's number, instead of being copied
                        // directly.
                        if (EncryptContent)
                            EncryptStream(compressedPage, OutputStream, EncryptionKey, contentObjectNumber);
                        else
                            compressedPage.WriteTo(OutputStream);
                    }
                }
                else
                {
                    StringBuilder pageData = new StringBuilder(80);
                    pageData.Append("<< /Length ").Append(streamPage.Length.ToString()).AppendLine(" >>");
                    pageData.AppendLine("stream");
                    Write(OutputStream, pageData.ToString());
                    if (EncryptContent)
                        EncryptStream(streamPage, OutputStream, EncryptionKey, contentObjectNumber);
                    else
                        streamPage.WriteTo(OutputStream);
                }
                // Writes a line break after the stream data and before the endstream keyword.
                WriteLn(OutputStream, string.Empty);
                WriteLn(OutputStream, "endstream");
                WriteLn(OutputStream, "endobj");
            }

            // assign offsets to fonts that are not saved yet
            if (PageFonts.Count > 0)
            {
                // A font gets an object number only once during the whole export. Setting
                // FontStreamSaved stops later pages that use the same font from giving it a second
                // number.
                foreach (ExportTTFFont font in PageFonts)
                {
                    if (!font.FontStreamSaved)
                    {
                        font.FontObjectNumber = AddObjectOffset();
                        font.FontStreamSaved = true;
                    }
                }
            }

            // Write page object
            long pageObjectNumber = AddObjectOffset();
            // The page object's number is kept in PageObjectNumbers.
            PageObjectNumbers.Add(pageObjectNumber);
            WriteLn(OutputStream, FormatObjectId(pageObjectNumber));
            StringBuilder pageDictionary = new StringBuilder(512);
            // The dictionary text is built from lookup strings combined with computed values. The
            // MediaBox-style size pair is the full paper width and height, converted from
            // millimetres to points.
            pageDictionary.AppendLine(ResourceStrings.StringLookup.GetString(63464)).AppendLine(ResourceStrings.StringLookup.GetString(152432));
            pageDictionary.Append(ResourceStrings.StringLookup.GetString(152455))
                .Append(FloatToString(page.PaperWidth * MillimeterToPointScale))
                .Append(" ");
            pageDictionary.Append(FloatToString(page.PaperHeight * MillimeterToPointScale)).AppendLine(ResourceStrings.StringLookup.GetString(152486));
            pageDictionary.AppendLine(ResourceStrings.StringLookup.GetString(152491)).AppendLine(ResourceStrings.StringLookup.GetString(152518));

            if (PageFonts.Count > 0)
            {
                pageDictionary.Append(ResourceStrings.StringLookup.GetString(152547));
                using (List<ExportTTFFont>.Enumerator enumerator = PageFonts.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ExportTTFFont font = enumerator.Current;
                        pageDictionary.Append(font.PdfName).Append(" ")
                            .Append(FormatReference(font.FontObjectNumber)).Append(" ");
                    }
                }
                pageDictionary.AppendLine(" >>");
            }
            pageDictionary.AppendLine(ResourceStrings.StringLookup.GetString(152566));
            // Each collected fill alpha value and each stroke alpha value becomes its own entry,
            // numbered by its index in its list.
            for (int i = 0; i < FillAlphaStates.Count; i++)
            {
                pageDictionary.Append(ResourceStrings.StringLookup.GetString(152593)).Append(i.ToString())
                    .Append(ResourceStrings.StringLookup.GetString(152600)).Append(FillAlphaStates[i]).AppendLine(" >>");
            }
            for (int i = 0; i < StrokeAlphaStates.Count; i++)
            {
                pageDictionary.Append(ResourceStrings.StringLookup.GetString(152593)).Append(i.ToString())
                    .Append(ResourceStrings.StringLookup.GetString(152653)).Append(StrokeAlphaStates[i]).AppendLine(" >>");
            }
            pageDictionary.AppendLine(">>");

            pageDictionary.Append(ResourceStrings.StringLookup.GetString(152706));
            // Each image entry is named from its index in Images, and its ObjectNumber value is
            // written as the reference.
            using (List<int>.Enumerator enumerator = ImageIndices.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    int imageIndex = enumerator.Current;
                    // The entry name comes from the image's index in Images. The reference is that
                    // image's ObjectNumber, so the image object must already have its number when
                    // this runs.
                    pageDictionary.Append(ResourceStrings.StringLookup.GetString(152731)).Append(imageIndex.ToString()).Append(" ")
                        .Append(FormatReference(Images[imageIndex].ObjectNumber)).Append(" ");
                }
            }
            pageDictionary.AppendLine(" >>");
            pageDictionary.AppendLine(ResourceStrings.StringLookup.GetString(152738));
            pageDictionary.AppendLine(">>");

            pageDictionary.Append(ResourceStrings.StringLookup.GetString(152799)).AppendLine(FormatReference(contentObjectNumber));
            // Annotation text collected while drawing this page is added to the dictionary. The
            // buffer is then cleared so that the annotations do not carry over to the next page.
            if (AnnotationRefs.Length > 0)
            {
                pageDictionary.AppendLine(GetContentText());
                AnnotationRefs.Length = 0;
            }
            pageDictionary.AppendLine(">>");
            pageDictionary.AppendLine("endobj");
            Write(OutputStream, pageDictionary.ToString());
        }

        /// <summary>
        /// Nothing is drawn when the watermark text is null or empty. Otherwise a full-sheet,
        /// centred text object is used, with the same geometry as the page fill.
        /// </summary>
        private void ExportWatermarkText(System.IO.Stream stream, ReportPage page)
        {
            if (!string.IsNullOrEmpty(page.Watermark.Text))
            {
                using (TextObject textObject = new TextObject())
                {
                    textObject.HorzAlign = HorzAlign.Center;
                    textObject.VertAlign = VertAlign.Center;
                    textObject.Left = -PageLeftOffset / PixelScale;
                    textObject.Top = -page.TopMargin * MillimeterToPointScale / PixelScale;
                    textObject.Width = page.PaperWidth * MillimeterToPointScale / PixelScale;
                    textObject.Height = page.PaperHeight * MillimeterToPointScale / PixelScale;
                    textObject.Text = page.Watermark.Text;
                    textObject.TextFill = page.Watermark.TextFill;
                    if (page.Watermark.TextRotation == WatermarkTextRotation.Vertical)
                    {
                        textObject.Angle = 270;
                    }
                    else if (page.Watermark.TextRotation == WatermarkTextRotation.ForwardDiagonal)
                    {
                        // Math.Atan gives radians, and the factor converts them to degrees. The
                        // angle is the slope of the sheet's diagonal. For 210×297 mm paper,
                        // atan(297/210) is about 54.7°, which the int cast cuts to 54.
                        // ForwardDiagonal then gives 360−54 = 306, and BackwardDiagonal gives 54.
                        // The scale factors cancel in the ratio.
                        textObject.Angle = 360 - (int)(Math.Atan(textObject.Height / textObject.Width) * 57.29577951308232);
                    }
                    else if (page.Watermark.TextRotation == WatermarkTextRotation.BackwardDiagonal)
                    {
                        textObject.Angle = (int)(Math.Atan(textObject.Height / textObject.Width) * 57.29577951308232);
                    }
                    textObject.Font = page.Watermark.Font;
                    // TextColor is copied only from a solid text fill. Other fill types are
                    // carried by TextFill alone.
                    if (page.Watermark.TextFill is SolidFill)
                    {
                        textObject.TextColor = (page.Watermark.TextFill as SolidFill).Color;
                    }
                    // The transparent background keeps the watermark box from hiding whatever was
                    // drawn beneath it.
                    textObject.Fill = new SolidFill(Color.Transparent);
                    textObject.FillColor = Color.Transparent;
                    WriteObject(stream, textObject, false);
                }
            }
        }

        private void ExportWatermarkImage(Stream stream, ReportPage page)
        {
            if (page.Watermark.Image != null)
            {
                using (PictureObject picture = new PictureObject())
                {
                    picture.Left = -PageLeftOffset / PixelScale;
                    picture.Top = -page.TopMargin * MillimeterToPointScale / PixelScale;
                    picture.Width = page.PaperWidth * MillimeterToPointScale / PixelScale;
                    picture.Height = page.PaperHeight * MillimeterToPointScale / PixelScale;

                    picture.SizeMode = PictureBoxSizeMode.Normal;
                    // The watermark is drawn into a bitmap of the box size, with both sides cut to
                    // whole numbers. The bitmap is cleared to transparent first so that areas the
                    // image does not cover stay see-through.
                    picture.Image = new Bitmap((int)picture.Width, (int)picture.Height);
                    using (Graphics g = Graphics.FromImage(picture.Image))
                    {
                        g.Clear(Color.Transparent);
                        page.Watermark.DrawImage(
                            new FRPaintEventArgs(g, 1, 1, this.Report.GraphicCache),
                            new RectangleF(0, 0, picture.Width, picture.Height), this.Report,
                            true);
                    }
                    // The watermark's transparency setting is copied onto the picture object. The
                    // fill is made transparent so that the picture object adds no background of
                    // its own.
                    picture.Transparency = page.Watermark.ImageTransparency;

                    picture.Fill = new SolidFill(Color.Transparent);
                    picture.FillColor = Color.Transparent;
                    WriteObject(stream, picture, false, DefaultObjectMode);
                }
            }
        }

        /// <summary>
        /// Places each cell by running offsets: left restarts at zero for every row, and top grows
        /// by each row's height. Cells are positioned relative to the table, not the page.
        /// </summary>
        private void ExportTableCells(Stream stream, TableBase table, bool drawCells)
        {
            float top = 0.0f;
            for (int row = 0; row < table.RowCount; ++row)
            {
                float left = 0.0f;
                for (int column = 0; column < table.ColumnCount; ++column)
                {
                    // Cells covered by a span are skipped, but left still advances by that
                    // column's width. With columns of 50 and 30, for example, the cell in the
                    // third column starts at 80 even if the second cell is spanned.
                    if (!table.IsInsideSpan(table[column, row]))
                    {
                        TableCell cell = table[column, row];
                        cell.Left = left;
                        cell.Top = top;
                        if (drawCells)
                        {
                            // The border is cloned and its lines are switched off for the fill
                            // pass, then restored, so the second pass can still draw it.
                            Border border = cell.Border.Clone();
                            cell.Border.Lines = BorderLines.None;
                            WriteObject(stream, cell, false);
                            cell.Border = border;
                        }
                        else
                            Write(stream, GetBorderText(cell.Border, cell.AbsLeft, cell.AbsTop, cell.Width, cell.Height));
                    }
                    left += table.Columns[column].Width;
                }
                top += table.Rows[row].Height;
            }
        }

        #endregion
    }
}
