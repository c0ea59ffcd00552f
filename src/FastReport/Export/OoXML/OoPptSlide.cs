/*
 * Writes one PowerPoint slide as PresentationML XML by walking every object on a report page and
 * turning each into a shape, a picture or a group of shapes. ExportPage opens the slide file,
 * writes the shape tree header, sends each object to a type-specific writer, then closes the tree
 * and writes the slide's relation file. Text, bands, tables, lines and geometric shapes become
 * native shapes, while pictures, charts, rich text, check boxes and other components are drawn to
 * image files and linked as pictures. Shape ids, image numbers and slide counters live on the
 * shared export, so slides and shapes must be written in sequence on one export.
 */
using System;
using System.Drawing;
using System.IO;
using FastReport.Utils;
using System.Collections.Generic;

namespace FastReport.Export.OoXML
{
    internal class OoPptSlide : OoSlideBase
    {
        /// <summary>
        /// One-based number of this slide, taken from the export's counter and used to build the
        /// slide's file name.
        /// </summary>
        int slideNumber;
        int slideId;
        /// <summary>
        /// Factor that turns report units into the slide's integer coordinates; for example, a
        /// width of 100 gives 100 * 9523.81 = 952381 after the cast truncates.
        /// </summary>
        const float convertTextSize = 9523.81f;
        const int maxWatermarkW = 0;

        /// <summary>
        /// Caches one saved image per check box name and checked state on this slide, so repeated
        /// check boxes reuse a single image file and relation.
        /// </summary>
        public Dictionary<string, PptShape> checkBoxShapes = new Dictionary<string, PptShape>();

        /// <summary>
        /// Scales a position by convertTextSize and truncates it to an unsigned integer.
        /// </summary>
        private ulong coordinateToEMU(float coord)
        {
            return (ulong)(coord * convertTextSize);
        }
        /// <summary>
        /// Uses the same factor as coordinateToEMU, so sizes and positions share one scale.
        /// </summary>
        private ulong sizeToEMU(float size)
        {
            return (ulong)(size * convertTextSize);
        }

        /// <summary>
        /// Both counters are pre-incremented on the shared export, so each new slide takes the next
        /// free number. ShapeId lives on the export, so setting it to 1 restarts shape numbering for every
        /// slide.
        /// </summary>
        internal OoPptSlide(PowerPoint2007Export export) : base(export)
        {
            slideNumber = ++export.SlideNumberCounter;
            slideId = ++export.SlideIdCounter;

            ShapeId = 1;
        }


#region Properties

        public override string SlidesFolder
        {
            get { return "slide1.xml"; }
        }

        public override string RelationsFolder
        {
            get { return "slides_rels"; }
        }

        public override string SlideFileName
        {
            // With slideNumber 3 this gives "slide3.xml", so each slide gets its own part name.
            get { return "slide" + slideNumber + ".xml"; }
        }

        /// <summary>
        /// Stored on the export rather than on the slide, so every writer in this class advances one shared
        /// counter.
        /// </summary>
        private int ShapeId
        {
            get { return export.currentShapeId; }
            set { export.currentShapeId = value; }
        }
        
        public int SlideId
        {
            get { return slideId; }
        }

        /// <summary>
        /// Reads and writes the export's image counter, which SaveToPng also advances, so image
        /// numbers stay unique across all slides.
        /// </summary>
        public int ImageCount
        {
            get { return export.ImageCounter; }
            set { export.ImageCounter = value; }
        }
#endregion

        /// <summary>
        /// Puts the shared counters back to fixed starting values: slide 1, slide id 256.
        /// </summary>
        internal void InitializeCounters()
        {
            export.SlideNumberCounter = 1;
            slideNumber = 1;
            // Both the field and the shared counter are set, so the next slide's constructor
            // pre-increments to 257.
            slideId = export.SlideIdCounter = 256;
            export.maxShapeId = 0x80000000;
        }

        /// <summary>
        /// Draws a band only when it has a visible fill or border; a band with neither writes
        /// nothing and leaves ShapeId unchanged.
        /// </summary>
        private void WriteBandBase(StreamWriter writer, BandBase bandBase)
        {
            if (bandBase.HasFill || bandBase.HasBorder)
            {
                // A temporary TextObject with empty text carries the band's bounds, fill and
                // border, so the text writer produces a plain filled or bordered rectangle.
                using (var text = new TextObject())
                {
                    text.Left = bandBase.AbsLeft;
                    text.Top = bandBase.AbsTop;
                    text.Width = bandBase.Width;
                    text.Height = bandBase.Height;
                    text.Fill = bandBase.Fill;
                    text.Border = bandBase.Border;
                    text.Text = "";

                    WriteTextObject(writer, 0, text);
                }
            }
        }

        /// <summary>
        /// Maps the shape kind to a preset geometry name and writes a single empty paragraph whose
        /// run carries the fill color.
        /// </summary>
        private void WriteShapeObject(StreamWriter writer, ShapeObject shapeObj)
        {
            string shapeTypeStr;
            // The shape's id is one above the current ShapeId, and its name pairs the object's
            // string form with that counter.
            PptShape pptShape = new PptShape(ShapeId + 1, 0, shapeObj.ToString() + "_" + ShapeId, shapeObj, export);
            switch (shapeObj.Shape)
            {
                case ShapeKind.Diamond:
                    shapeTypeStr = "diamond";
                    break;
                case ShapeKind.Ellipse:
                    shapeTypeStr = "ellipse";
                    break;
                case ShapeKind.Rectangle:
                    shapeTypeStr = "rect";
                    break;
                case ShapeKind.RoundRectangle:
                    shapeTypeStr = "roundRect";
                    break;
                case ShapeKind.Triangle:
                    shapeTypeStr = "triangle";
                    break;
                default:
                    // Any shape kind outside the five handled cases stops the export with an
                    // exception.
                    throw new Exception("Unknown ShapeObject.Shape");
            }

            using (var font = new Font("Arial", 8))
            {
                pptShape.BeginParagraph();
                pptShape.AddRunProperties(font, shapeObj.FillColor, null);
                pptShape.EndParagraph();
            }
            
            // WriteShape receives ShapeId before it is advanced. The +8 afterwards reserves the ids
            // this shape consumes.
            WriteShape(writer, pptShape, shapeTypeStr, ShapeId);
            
            ShapeId += 8;
        }

        /// <summary>
        /// Lays out the object's text with AdvancedTextRenderer and adds one run-property entry per
        /// word, or per run when rich text is needed, inside a paragraph for each laid-out
        /// paragraph.
        /// </summary>
        private void WriteTextObject(StreamWriter writer, int shapeIndex, TextObject textObj)
        {
            PptShape pptShape;
            
            // Hatch and path-gradient fills have no native equivalent here, so the background is
            // rendered to an image with the text cleared, linked as a relation, and the text is
            // then restored for the run layout below.
            if (textObj.Fill is HatchFill || textObj.Fill is PathGradientFill)
            {
                string text = textObj.Text;
                textObj.Text = "";
                pptShape = SaveToPng(textObj, shapeIndex, "rect", false);
                AddPartRelation(shapeIndex, pptShape);
                textObj.Text = text;
            }
            else
            {
                pptShape = new PptShape(ShapeId + 1, 0, "TextObject_" + ShapeId, textObj, export);
            }

            // Font sizes are rescaled to 96 dpi; on a 120 dpi screen a 10 pt font becomes 8 pt for
            // layout.
            float scale = 96 / DrawUtils.ScreenDpi;
            using (var g = Graphics.FromHwnd(IntPtr.Zero))
            using (var font = new Font(textObj.Font.Name, textObj.Font.Size * scale, textObj.Font.Style))
            using (var cache = new GraphicCache())
            {
                // The layout rectangle is the object's absolute bounds shrunk by its padding on
                // each side.
                RectangleF textRect = new RectangleF(textObj.AbsLeft + textObj.Padding.Left, textObj.AbsTop + textObj.Padding.Top,
                    textObj.Width - textObj.Padding.Horizontal, textObj.Height - textObj.Padding.Vertical);

                var format = textObj.GetStringFormat(cache, 0);
                var brush = cache.GetBrush(textObj.TextColor);
                AdvancedTextRenderer atr = new AdvancedTextRenderer(
                    textObj.Text,
                    g,
                    font,
                    brush,
                    textRect,
                    format,
                    textObj.HorzAlign,
                    textObj.VertAlign,
                    textObj.LineHeight,
                    textObj.Angle,
                    textObj.FontWidthRatio,
                    textObj.ForceJustify,
                    textObj.Wysiwyg,
                    textObj.HtmlTags,
                    true);
                
                // Empty text still gets one BeginParagraph/EndParagraph pair, so the shape always has a body.
                if (atr.Paragraphs.Count == 0)
                {
                    pptShape.BeginParagraph();
                    pptShape.AddRunProperties(font, textObj.TextColor, null);
                    pptShape.EndParagraph();
                }
                else
                    foreach (var paragraph in atr.Paragraphs)
                    {
                        pptShape.BeginParagraph();
                        foreach (var line in paragraph.Lines)
                        {
                            foreach (var word in line.Words)
                            {
                                // With rich text each run brings its own font, color and
                                // underline; otherwise every word uses the object's font and text
                                // color.
                                if (atr.RichTextRequired)
                                {
                                    foreach (var run in word.Runs)
                                    {
                                        // The converted font is disposed after each run, because
                                        // AddRunProperties receives a fresh one every time.
                                        using (Font runFont = run.ConvertFontToPrinterResolution())
                                            pptShape.AddRunProperties(runFont, run.Brush.Color, run.Underline);
                                    }
                                }
                                else
                                    pptShape.AddRunProperties(font, textObj.TextColor, word.Underline);
                            }
                        }
                        pptShape.EndParagraph();
                    }
            }

            // WriteShape uses the current ShapeId, and the counter then moves on by 6.
            WriteShape(writer, pptShape, "rect", ShapeId);
            ShapeId = ShapeId + 6;
        }

        /// <summary>
        /// Writes a line as an sp element; the geometry name passed to WriteSpPr depends only on
        /// whether the line is diagonal.
        /// </summary>
        private void WriteLineObject(StreamWriter writer, LineObject lineObject)
        {
            PptShape pptShape = new PptShape(ShapeId + 1, 0, "LineObject_" + ShapeId, lineObject, export);
            writer.WriteLine("<p:sp>");
            pptShape.WriteNvSpPr(writer);

            if (lineObject.Diagonal)
            {
                pptShape.WriteSpPr(writer, "leftRight");
            }
            else
            {
                pptShape.WriteSpPr(writer, "rightDown");
            }
            writer.WriteLine("<p:spPr>");
            writer.WriteLine("<a:xfrm>");
            writer.WriteLine("<a:off x=\"0\" y=\"0\"/>");
            // The extent is the line's width and height scaled by convertTextSize, for example 100
            // by 0 gives cx="952381" cy="0".
            writer.WriteLine("<a:ext cx=\"" + (ulong)(pptShape.Width * convertTextSize) + "\" " + "cy=\"" + (ulong)(pptShape.Height * convertTextSize) + "\"/>");
            writer.WriteLine("</a:xfrm>");
            writer.WriteLine("<a:prstGeom prst=\"rect\">");
            writer.WriteLine("</a:prstGeom>");
            writer.WriteLine("</p:spPr>");
            writer.WriteLine("</p:sp>");
            ShapeId = ShapeId + 1;
        }

        /// <summary>
        /// Renders at scale 1, the resolution used for text backgrounds and check boxes.
        /// </summary>
        private PptShape SaveToPng(ReportComponentBase obj, int shapeIndex, string fileName, bool useBackColor)
        {
            return SaveToPng(obj, shapeIndex, fileName, useBackColor, 1);
        }

        /// <summary>
        /// ImageCounter is bumped first so every image file gets a unique name. With fileName
        /// "rect" and counter 5 in PNG mode, the file is media/imagerect5.png, and the shape refers
        /// to "rect5.png".
        /// </summary>
        private PptShape SaveToPng(ReportComponentBase obj, int shapeIndex, string fileName, bool useBackColor, float imageResolutionRatio)
        {
            export.ImageCounter = export.ImageCounter + 1;
            string extension = ".png";
            System.Drawing.Imaging.ImageFormat format = System.Drawing.Imaging.ImageFormat.Png;
            if (export.ImageFormat == PptImageFormat.Jpeg)
            {
                extension = ".jpeg";
                format = System.Drawing.Imaging.ImageFormat.Jpeg;
            }

            string filePath = export.TempFolder + "/media/image" + fileName + export.ImageCounter + extension;

            // The bitmap is the object's size times the ratio, rounded; at ratio 3 an object of
            // 100 by 50 becomes a 300 by 150 image.
            using (Image img = new Bitmap((int)Math.Round((obj.Width * imageResolutionRatio)), (int)Math.Round((obj.Height * imageResolutionRatio))))
            using (Graphics g = Graphics.FromImage(img))
            using (var cache = new GraphicCache())
            {
                // Shifting by the scaled absolute position makes the object draw at the bitmap's
                // origin instead of at its page position.
                g.TranslateTransform(-obj.AbsLeft * imageResolutionRatio, -obj.AbsTop * imageResolutionRatio);
                if (useBackColor)
                    g.Clear(Color.White);
                obj.Draw(new FRPaintEventArgs(g, imageResolutionRatio, imageResolutionRatio, cache));
                img.Save(filePath, format);
            }

            // The shape's name repeats the saved file's suffix without the "media/image" prefix,
            // which is how the picture is referenced later.
            return new PptShape(ShapeId + 1, shapeIndex, fileName + export.ImageCounter + extension, obj, export);
        }

        /// <summary>
        /// Returns the possibly advanced shape index through newShapeIndex, because the index moves
        /// only when a new image and relation are created.
        /// </summary>
        private void WriteCheckBoxObject(StreamWriter writer, int shapeIndex, CheckBoxObject checkBoxObj, out int newShapeIndex)
        {
            PptShape pptShape;
            // The key joins the name with the checked state, for example "CheckBox1True", so the
            // checked and unchecked looks of one box are cached separately.
            string objName = checkBoxObj.Name + checkBoxObj.Checked;
            if (!checkBoxShapes.ContainsKey(objName))
            {
                ++shapeIndex;
                pptShape = SaveToPng(checkBoxObj, shapeIndex, "rect", false);
                AddPartRelation(shapeIndex, pptShape);
                checkBoxShapes.Add(objName, pptShape);
            }
            else
            {
                pptShape = checkBoxShapes[objName];
                // A cached shape keeps its image and relation but takes this check box's data
                // through SetData before it is written.
                pptShape.SetData(checkBoxObj);
            }
            
            writer.WriteLine("<p:pic>");
            // The picture's id comes from ShapeId here, unlike WriteImageToSlide, which uses the
            // image counter.
            pptShape.WriteNvPicPr(writer, ShapeId);
            pptShape.WriteBlipFill(writer);
            pptShape.WriteSpPr(writer, "rect");
            writer.WriteLine("</p:pic>");

            newShapeIndex = shapeIndex;
            ShapeId = ShapeId + 1;
        }

        /// <summary>
        /// Renders the object at three times its size and writes it as a picture element whose
        /// relation uses the given shape index.
        /// </summary>
        private void WriteImageToSlide(StreamWriter writer, int shapeIndex, ReportComponentBase obj, string fileName)
        {
            // Picture objects keep their own background; charts, rich text and other components
            // get a white one.
            PptShape pptShape = SaveToPng(obj, shapeIndex, fileName, !(obj is PictureObject), 3);
            
            writer.WriteLine("<p:pic>");
            // ImageCounter was just incremented inside SaveToPng, so this id matches the saved
            // file's number.
            pptShape.WriteNvPicPr(writer, export.ImageCounter);
            pptShape.WriteBlipFill(writer);
            pptShape.WriteSpPr(writer, "rect");
            writer.WriteLine("</p:pic>");
            AddPartRelation(shapeIndex, pptShape);
            ShapeId = ShapeId + 1;
        }

        /// <summary>
        /// Writes a table as three layers: a background rectangle, each visible cell as its own
        /// text shape, and a final rectangle carrying the table border.
        /// </summary>
        private void WriteTableBaseObject(StreamWriter writer, FastReport.Table.TableBase tb)
        {
            using (TextObject text = new TextObject())
            {
                text.Left = tb.AbsLeft;
                text.Top = tb.AbsTop;
                float totalWidth = 0;
                for (int i = 0; i < tb.ColumnCount; i++)
                {
                    totalWidth += tb[i, 0].Width;
                }
                // The background width is the smaller of the row-0 cell widths summed and the
                // table's own width, for example columns 50 and 80 in a table 120 wide give 120.
                text.Width = (totalWidth < tb.Width) ? totalWidth : tb.Width;
                text.Height = tb.Height;
                text.Fill = tb.Fill;
                text.Text = "";
                WriteTextObject(writer, 0, text);

                float x = 0f;
                // x and y accumulate column widths and row heights; with columns 50 and 80 the
                // second column's cells start at x = 50.
                for (int k = 0; k < tb.Columns.Count; k++)
                {
                    float y = 0f;
                    for (int j = 0; j < tb.RowCount; j++)
                    {
                        // Cells covered by a merged neighbour are skipped, but their row height
                        // still advances y so the rows below stay aligned.
                        if (!tb.IsMergedChild(tb[k, j]))
                        {
                            FastReport.Table.TableCell cell = tb[k, j];
                            cell.Left = x;
                            cell.Top = y;
                            WriteTextObject(writer, 0, cell);
                        }
                        y += tb.Rows[j].Height;
                    }
                    x += tb.Columns[k].Width;
                }


                // The closing rectangle swaps in a new solid fill and the table border, so the
                // border is drawn over the cells.
                text.Fill = new SolidFill();
                text.Border = tb.Border;
                WriteTextObject(writer, 0, text);
            }
        }

        /// <summary>
        /// Builds the slide file for one page and then its relations; layout relations take the
        /// first shape indices, and each image-based object takes the next one.
        /// </summary>
        internal void ExportPage(PowerPoint2007Export pptExport, ReportPage page)
        {
            int shapeIndex = 0;
            foreach (OoPptSlideLayout pptSlideLayout in pptExport.SlideLayouts)
            {
                // With two layouts the relations use indices 1 and 2, so the first image on the
                // slide gets index 3.
                AddPartRelation(++shapeIndex, pptSlideLayout);
            }
            using (FileStream slideFile = new FileStream(pptExport.TempFolder + "/" + FileName, FileMode.Create))
            using (StreamWriter writer = new StreamWriter(slideFile))
            {
                writer.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
                writer.WriteLine("<p:sld xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:p=\"http://schemas.openxmlformats.org/presentationml/2006/main\">");
                writer.WriteLine("<p:cSld>");
                writer.WriteLine("<p:spTree>");
                writer.WriteLine(" <p:nvGrpSpPr>");
                writer.WriteLine(" <p:cNvPr id=\"1\" name=\"\"/>");
                writer.WriteLine(" <p:cNvGrpSpPr/>");
                writer.WriteLine(" <p:nvPr/>");
                writer.WriteLine(" </p:nvGrpSpPr>");
                writer.WriteLine(" <p:grpSpPr>");
                writer.WriteLine(" <a:xfrm>");
                writer.WriteLine(" <a:off x=\"0\" y=\"0\"/>");
                // The group's offset, extent and child extent are fixed values written the same
                // way for every slide.
                writer.WriteLine(" <a:ext cx=\"4000500\" cy=\"4400550\"/>");
                writer.WriteLine(" <a:chOff x=\"0\" y=\"0\"/>");
                writer.WriteLine(" <a:chExt cx=\"4000500\" cy=\"4400550\"/>");
                writer.WriteLine(" </a:xfrm>");
                writer.WriteLine(" </p:grpSpPr>");

                // The watermark is written before the page objects when it belongs behind them,
                // since later elements in the shape tree draw on top.
                if (page.Watermark.Enabled)
                {
                    if (!page.Watermark.ShowTextOnTop)
                    {
                        WriteWatermark(writer, page);
                    }
                }

                // The page is disposed once all its objects have been written, before the top
                // watermark and closing tags that follow.
                using (page)
                {
                    foreach (Base c in page.AllObjects)
                    {
                        ReportComponentBase reportComp = c as ReportComponentBase;
                        // A cellular text object is replaced by the table it produces, so it goes
                        // through the table writer.
                        if (reportComp is CellularTextObject)
                            reportComp = ((CellularTextObject)reportComp).GetTable();
                        
                        // Table cells met on their own are skipped because WriteTableBaseObject
                        // already writes them with their table.
                        if (reportComp is FastReport.Table.TableCell)
                        {
                            continue;
                        }
                        else if (reportComp is FastReport.Table.TableBase)
                        {
                            WriteTableBaseObject(writer, reportComp as FastReport.Table.TableBase);
                        }
                        else if (reportComp is TextObject)
                        {
                            WriteTextObject(writer, ++shapeIndex, reportComp as TextObject);
                        }
                        else if (reportComp is BandBase)
                        {
                            WriteBandBase(writer, reportComp as BandBase);
                        }
                        else if (reportComp is LineObject)
                        {
                            WriteLineObject(writer, reportComp as LineObject);
                        }
                        else if (reportComp is ShapeObject)
                        {
                            WriteShapeObject(writer, reportComp as ShapeObject);
                        }
                        else if (reportComp is PictureObject)
                        {
                            WriteImageToSlide(writer, ++shapeIndex, reportComp as PictureObject, "rect");
                        }
                        else if (reportComp is FastReport.MSChart.MSChartObject)
                        {
                            WriteImageToSlide(writer, ++shapeIndex, reportComp, "rect");
                        }
                        else if (reportComp is RichObject)
                        {
                            WriteImageToSlide(writer, ++shapeIndex, reportComp, "rect");
                        }
                        else if (reportComp is CheckBoxObject)
                        {
                            // The current index is passed without pre-increment; the writer itself
                            // advances it only when it saves a new check box image.
                            WriteCheckBoxObject(writer, shapeIndex, reportComp as CheckBoxObject, out shapeIndex);
                        }
                        else if (reportComp != null)
                        {
                            WriteImageToSlide(writer, ++shapeIndex, reportComp, "rect");
                        }
                    }
                }
                // A watermark marked to show on top is written after every page object, so it
                // draws over them.
                if (page.Watermark.Enabled)
                {
                    if (page.Watermark.ShowTextOnTop)
                    {
                        WriteWatermark(writer, page);
                    }
                }
                writer.WriteLine("</p:spTree>");
                writer.WriteLine("</p:cSld>");
                WriteColorMapOverride(writer);
                writer.WriteLine("</p:sld>");
            }

                // The relation file is written only after the slide file is closed, so it includes
                // every relation added while writing shapes.
                WriteSlideRelFile(pptExport);
        }

        /// <summary>
        /// Positions the watermark text over the page at margins and paper size times three, sets
        /// its rotation, and writes it as a normal text shape; a page without watermark text writes
        /// nothing.
        /// </summary>
        private void WriteWatermark(StreamWriter writer, ReportPage page)
        {
            TextObject text = page.Watermark.TextObject;

            if (text == null)
                return;

            RectangleF watermarkTextRect = new RectangleF(page.LeftMargin * 3f, page.TopMargin * 3f,
            page.PaperWidth * 3f, page.PaperHeight * 3f);

            text.Bounds = watermarkTextRect;

            int angle = 0;
            switch (page.Watermark.TextRotation)
            {
                case WatermarkTextRotation.Horizontal:
                    angle = 0;
                    break;
                case WatermarkTextRotation.Vertical:
                    angle = 270;
                    break;
                case WatermarkTextRotation.ForwardDiagonal:
                    // 57.29577951308232 converts radians to degrees; a 210 by 297 page gives
                    // atan(297/210) about 54.7, truncated to 54, so the angle is 306.
                    angle = 360 - (int)(Math.Atan(watermarkTextRect.Height / watermarkTextRect.Width) * 57.29577951308232);
                    break;
                case WatermarkTextRotation.BackwardDiagonal:
                    // The backward diagonal uses the same slope angle without subtracting from
                    // 360, for example 54 for a 210 by 297 page.
                    angle = (int)(Math.Atan(watermarkTextRect.Height / watermarkTextRect.Width) * 57.29577951308232);
                    break;
                default:
                    break;
            }
            // The angle is written onto the watermark's own TextObject, so it changes that object
            // rather than a copy.
            text.Angle = angle;

            WriteTextObject(writer, 0, text);
        }
    }
    
}
