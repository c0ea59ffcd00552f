/*
 * Options, shared state and content writers of the PDF export. Report positions in pixels become
 * PDF points through GetLeft and GetTop, which flip y so it grows up from the page bottom; the
 * writers return or write content-stream operators for bands, lines, shapes, texts and pictured
 * objects. Images and outline entries become numbered PDF objects: AddObjectOffset gives the
 * number, and the object's byte offset is stored in ObjectOffsets at index number − 1 once it is
 * written. Fonts are gathered once per document and per page and written as PDF standard Type 1
 * fonts chosen by family name. Text is wrapped, aligned and turned here using GDI+ measurements.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using FastReport.Export.TTF;
using FastReport.Preview;
using FastReport.Utils;

namespace FastReport.Export.Pdf
{
  /// <summary>
  /// The PDF export's options, state and writers that the other parts call: the file header, the
  /// fonts (the PDF standard fonts, matched by family), text, borders, shapes, pictures and the outline.
  /// </summary>
  public partial class PDFExport : ExportBase
  {
    /// <summary>How an object that is not text, a line or a shape is written: as a picture of its drawing.</summary>
    private enum ObjectMode
    {
      Picture
    }

    /// <summary>
    /// 72 / 25.4, about 2.835 points per millimetre.
    /// </summary>
    private const float MillimeterToPointScale = 72f / 25.4f;
    // Report units are screen pixels (96 per inch); PDF units are points (72 per inch).
    private const float PixelScale = 72f / 96f;
    // A font size in points times TextScale gives pixels.
    private const float TextScale = 96f / 72f;
    private const float ScaleFactor = 1f;
    // The control points of a quarter ellipse sit 0.5523 of the half axis from the corner.
    private const float CurveControlFactorLong = 1.5522848f;
    /// <summary>
    /// With the long factor these are 1 plus and 1 minus that 0.5523, measured in half axes from an
    /// edge of the box.
    /// </summary>
    private const float CurveControlFactorShort = 0.4477152f;
    /// <summary>
    /// Both kinds of object fall back to a picture, the enum's only mode.
    /// </summary>
    private const ObjectMode DefaultObjectMode = ObjectMode.Picture;
    private const ObjectMode RichObjectMode = ObjectMode.Picture;

    // The padding string of the PDF standard security handler.
    private static readonly byte[] PadBytes = new byte[] {
      0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
      0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A };

    /// <summary>
    /// Every object is written to this stream; its Position gives the byte offsets kept in
    /// ObjectOffsets.
    /// </summary>
    private Stream OutputStream;
    private bool writeToMemory;
    /// <summary>
    /// Index is object number − 1: object 5's offset sits at ObjectOffsets[4].
    /// </summary>
    private List<long> ObjectOffsets;
    /// <summary>
    /// Indexed by page number; outline destinations take a page's object reference from here.
    /// </summary>
    private List<long> PageObjectNumbers;
    /// <summary>
    /// Per page, the PDF y from which an outline item's offset in points is subtracted to give its
    /// destination.
    /// </summary>
    private List<float> PageBreakPositions;
    /// <summary>
    /// Every distinct font of the document, in the order first met; its position gives the /F name.
    /// </summary>
    private List<ExportTTFFont> embeddedFonts;
    /// <summary>
    /// The fonts of the current page; AddFont returns indices into this list.
    /// </summary>
    private List<ExportTTFFont> PageFonts;
    private List<string> FillAlphaStates;
    private List<string> StrokeAlphaStates;
    /// <summary>
    /// Indices into Images of the pictures used on the current page, each once.
    /// </summary>
    private List<int> ImageIndices;
    private List<PDFImageObject> Images;
    private StringBuilder AnnotationRefs;
    private List<PDFExportAnnotation> Annotations;
    /// <summary>
    /// The PDF y of the top of the printable area, from which GetTop subtracts.
    /// </summary>
    private float PageVisibleHeight;
    /// <summary>
    /// The left edge of the printable area in points, added by GetLeft.
    /// </summary>
    private float PageLeftOffset;
    private string DocumentId;
    private long currentObjectNumber;
    private long infoObjectNumber;
    private long catalogObjectNumber;
    private long outlineRootId;
    private PDFOutlineNode outlineRoot;
    private long xrefOffset;

    private bool EncryptContent;
    private bool hasPasswords;
    private byte[] EncryptionKey;
    private byte[] OwnerHash;
    private byte[] UserHash;
    private int Permissions;

    private bool CompressPages = true;
    private bool ExportPageFill = true;
    private bool embeddingFonts = true;
    private bool printOptimized;
    private string docTitle = "";
    private string docAuthor = "";
    private string docSubject = "";
    private string docKeywords = "";
    private string docCreator = "";
    private string docProducer = "";
    private bool AllowPrinting = true;
    private bool AllowModifying = true;
    private bool AllowCopying = true;
    private bool AllowAnnotations = true;
    private bool writeTitleFlag = true;
    private bool hideToolbarFlag;
    private bool hideMenubarFlag;
    private bool hideWindowUIFlag;
    private bool fitWindowFlag;
    private bool centerWindowFlag;
    private bool printScalingFlag = true;
    private bool useOutline = true;

    #region Options

    /// <summary>Compresses the page contents (Flate).</summary>
    public bool Compressed { get { return CompressPages; } set { CompressPages = value; } }
    /// <summary>Writes the page fill as the background of each page.</summary>
    public bool Background { get { return ExportPageFill; } set { ExportPageFill = value; } }
    /// <summary>Kept with the options; the texts use the PDF standard fonts, which readers always have.</summary>
    public bool EmbeddingFonts { get { return embeddingFonts; } set { embeddingFonts = value; } }
    public bool PrintOptimized { get { return printOptimized; } set { printOptimized = value; } }
    public string Title { get { return docTitle; } set { docTitle = value; } }
    public string Author { get { return docAuthor; } set { docAuthor = value; } }
    public string Subject { get { return docSubject; } set { docSubject = value; } }
    public string Keywords { get { return docKeywords; } set { docKeywords = value; } }
    public string Creator { get { return docCreator; } set { docCreator = value; } }
    public string Producer { get { return docProducer; } set { docProducer = value; } }
    /// <summary>The password that opens the document with all rights (the user password when empty).</summary>
    public string OwnerPassword { get; set; } = "";
    /// <summary>The password that opens the document; either password encrypts it (RC4, 128 bit).</summary>
    public string UserPassword { get; set; } = "";
    public bool AllowPrint { get { return AllowPrinting; } set { AllowPrinting = value; } }
    public bool AllowModify { get { return AllowModifying; } set { AllowModifying = value; } }
    public bool AllowCopy { get { return AllowCopying; } set { AllowCopying = value; } }
    public bool AllowAnnotate { get { return AllowAnnotations; } set { AllowAnnotations = value; } }
    public bool HideToolbar { get { return hideToolbarFlag; } set { hideToolbarFlag = value; } }
    public bool HideMenubar { get { return hideMenubarFlag; } set { hideMenubarFlag = value; } }
    public bool HideWindowUI { get { return hideWindowUIFlag; } set { hideWindowUIFlag = value; } }
    public bool FitWindow { get { return fitWindowFlag; } set { fitWindowFlag = value; } }
    public bool CenterWindow { get { return centerWindowFlag; } set { centerWindowFlag = value; } }
    public bool PrintScaling { get { return printScalingFlag; } set { printScalingFlag = value; } }
    /// <summary>Writes the report's outline as bookmarks.</summary>
    public bool Outline { get { return useOutline; } set { useOutline = value; } }

    #endregion

    #region Writing

    private void Write(Stream stream, string value)
    {
      byte[] bytes = ExportUtils.GetBytes(value);
      stream.Write(bytes, 0, bytes.Length);
    }

    private void WriteLn(Stream stream, string value)
    {
      Write(stream, value);
      // Lines end with a single LF byte.
      stream.WriteByte(10);
    }

    private void WriteHeader()
    {
      WriteLn(OutputStream, "%PDF-1.4");
      // A comment line of four bytes above 127, as PDF files use to mark themselves as binary.
      WriteLn(OutputStream, "%\u00e2\u00e3\u00cf\u00d3");
      // Object 1 (the page tree) is written last; its number is kept from the start.
      AddObjectOffset();
    }

    private string FloatToString(double value)
    {
      return FloatToString(value, 2);
    }

    private string FloatToString(double value, int digits)
    {
      // Rounded to two decimals by default and printed with a '.' point: 12.3456 gives "12.35" and
      // 3.0 gives "3".
      return Math.Round(value, digits).ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    private string F(float value)
    {
      return FloatToString(value);
    }

    private string GetNumber(float value)
    {
      return FloatToString(value);
    }

    /// <summary>A PDF literal string of the text, encrypted for the object when encrypt is set.</summary>
    private string PrepareString(string text, byte[] key, bool encrypt, long objectNumber)
    {
      string s = text ?? "";
      // If any character is above 255, the whole text is rewritten as UTF-16 big-endian behind the
      // FE FF mark, one byte per char, e.g. U+0416 becomes FE FF 04 16; otherwise characters stay
      // one byte each.
      foreach (char c in s)
      {
        if (c > 255)
        {
          StringBuilder sb = new StringBuilder("\u00fe\u00ff");
          foreach (char u in s)
            sb.Append((char)(u >> 8)).Append((char)(u & 0xFF));
          s = sb.ToString();
          break;
        }
      }
      // Encryption comes after the conversion and before escaping, so the escapes stay readable in
      // the literal.
      if (encrypt)
        s = EncryptString(s, key, objectNumber);
      return "(" + EscapeString(s) + ")";
    }

    private string EscapeString(string text)
    {
      StringBuilder sb = new StringBuilder(text.Length + 8);
      foreach (char c in text)
      {
        // Parentheses and backslash would end or break a PDF literal string, so they get a
        // backslash; CR and LF become \r and \n, and all else passes as is.
        if (c == '(' || c == ')' || c == '\\')
          sb.Append('\\').Append(c);
        else if (c == '\r')
          sb.Append("\\r");
        else if (c == '\n')
          sb.Append("\\n");
        else
          sb.Append(c);
      }
      return sb.ToString();
    }

    private string Color2RGB(Color color)
    {
      return GetFillAlphaOperator(color) + ToRgbOperator(color) + " rg\n";
    }

    private string GetLineStyle(LineStyle style, float width)
    {
      // The pattern scales with the pen, at least 1 pixel, in points: width 2 gives w 1.5 and Dash
      // becomes "[9 3] 0 d"; any other style resets to an unbroken line.
      float w = Math.Max(width, 1) * PixelScale;
      switch (style)
      {
        case LineStyle.Dash: return "[" + F(w * 6) + " " + F(w * 2) + "] 0 d";
        case LineStyle.Dot: return "[" + F(w) + " " + F(w * 2) + "] 0 d";
        case LineStyle.DashDot: return "[" + F(w * 6) + " " + F(w * 2) + " " + F(w) + " " + F(w * 2) + "] 0 d";
        case LineStyle.DashDotDot: return "[" + F(w * 6) + " " + F(w * 2) + " " + F(w) + " " + F(w * 2) + " " + F(w) + " " + F(w * 2) + "] 0 d";
        default: return "[] 0 d";
      }
    }

    private float GetLeft(float left)
    {
      // x in points: 100 pixels with an offset of 20 gives 20 + 75 = 95.
      return PageLeftOffset + left * PixelScale;
    }

    private float GetTop(float top)
    {
      // PDF y grows upward, so a top of 100 pixels under a visible height of 800 gives 800 − 75 =
      // 725.
      return PageVisibleHeight - top * PixelScale;
    }

    /// <summary>The ascent of the font in pixels: from the top of a text line down to its baseline.</summary>
    private float GetFontHeight(Font font)
    {
      FontFamily family = font.FontFamily;
      // Size times 4/3, then the ascent's share of the em: a size of 12 with an ascent of 0.9 em
      // gives 14.4 pixels.
      return font.Size * TextScale * family.GetCellAscent(font.Style) / family.GetEmHeight(font.Style);
    }

    /// <summary>Two strokes from the tip (x2, y2) back toward (x1, y1), the cap's size times the pen width.</summary>
    private string BuildArrowHead(CapSettings cap, float penWidth, float x1, float y1, float x2, float y2)
    {
      float dx = x2 - x1, dy = y2 - y1;
      float length = (float)Math.Sqrt(dx * dx + dy * dy);
      // A zero-length line has no direction, so no head is drawn.
      if (length == 0)
        return "";
      dx /= length;
      dy /= length;
      // Pen widths below 1 count as 1 so thin lines still get a visible head.
      float w = Math.Max(penWidth, 1);
      // (bx, by) is the base of the head, cap.Height pen widths back along the line, and (px, py)
      // is half the cap's width across it. Example: tip (10, 0) from (0, 0), Height 6, Width 4,
      // pen 1 gives strokes from the tip to (4, 2) and to (4, −2).
      float bx = x2 - dx * cap.Height * w, by = y2 - dy * cap.Height * w;
      float px = -dy * cap.Width * w / 2, py = dx * cap.Width * w / 2;
      return F(x2) + " " + F(y2) + " m\n" + F(bx + px) + " " + F(by + py) + " l\n" +
        F(x2) + " " + F(y2) + " m\n" + F(bx - px) + " " + F(by - py) + " l\nS\n";
    }

    /// <summary>The border lines of a box given in report units (pixels) from the page's printable area.</summary>
    private string GetBorderText(Border border, float left, float top, float width, float height)
    {
      StringBuilder sb = new StringBuilder();
      // (x1, y1) is the top-left and (x2, y2) the bottom-right corner in points; y2 is below y1
      // since y grows upward.
      float x1 = GetLeft(left), y1 = GetTop(top), x2 = GetLeft(left + width), y2 = GetTop(top + height);
      if ((border.Lines & BorderLines.Left) != 0)
        sb.Append(BorderLine(border.LeftLine, x1, y1, x1, y2));
      if ((border.Lines & BorderLines.Right) != 0)
        sb.Append(BorderLine(border.RightLine, x2, y1, x2, y2));
      if ((border.Lines & BorderLines.Top) != 0)
        sb.Append(BorderLine(border.TopLine, x1, y1, x2, y1));
      if ((border.Lines & BorderLines.Bottom) != 0)
        sb.Append(BorderLine(border.BottomLine, x1, y2, x2, y2));
      return sb.ToString();
    }

    private string BorderLine(BorderLine line, float x1, float y1, float x2, float y2)
    {
      // The width comes in pixels and is passed on in points, with no end caps.
      return BuildLineWithCaps(x1, y1, x2, y2, line.Color, line.Width * PixelScale, line.Style, null, null);
    }

    #endregion

    #region Objects

    private void WriteObject(Stream stream, BandBase band)
    {
      float left = GetLeft(band.AbsLeft), top = GetTop(band.AbsTop);
      // The band's fill first, then its border over it.
      Write(stream, BuildFillCommands(left, top, band.Width * PixelScale, band.Height * PixelScale, band.Fill));
      Write(stream, GetBorderText(band.Border, band.AbsLeft, band.AbsTop, band.Width, band.Height));
    }

    private void WriteObject(Stream stream, LineObject line)
    {
      // Both ends go through the same conversion, so a line with negative width or height keeps
      // its direction; its start and end caps come with it.
      Write(stream, BuildLineWithCaps(GetLeft(line.AbsLeft), GetTop(line.AbsTop),
        GetLeft(line.AbsLeft + line.Width), GetTop(line.AbsTop + line.Height),
        line.Border.Color, line.Border.Width * PixelScale, line.Border.Style, line.StartCap, line.EndCap));
    }

    private void WriteObject(Stream stream, ShapeObject shape)
    {
      float x = GetLeft(shape.AbsLeft), y = GetTop(shape.AbsTop);
      float w = shape.Width * PixelScale, h = shape.Height * PixelScale;
      // Only a solid fill gives ellipses, triangles and diamonds a colour; other fill kinds leave
      // them unfilled, while the rectangle case passes the fill itself to BuildFillCommands.
      Color fill = shape.Fill is SolidFill ? shape.FillColor : Color.Transparent;
      Color outline = shape.Border.Color;
      float penWidth = shape.Border.Width;
      switch (shape.Shape)
      {
        case ShapeKind.Ellipse:
          Write(stream, BuildEllipse(x, y, w, h, fill, outline, penWidth, shape.Border.Style));
          break;
        case ShapeKind.Triangle:
          Write(stream, BuildTriangle(x, y, w, h, fill, outline, penWidth, shape.Border.Style));
          break;
        case ShapeKind.Diamond:
          Write(stream, BuildDiamond(x, y, w, h, fill, outline, penWidth, shape.Border.Style));
          break;
        default:
          Write(stream, BuildFillCommands(x, y, w, h, shape.Fill));
          // PDF rectangles start at the lower-left corner, hence y − h.
          Write(stream, GetColorOperators(outline) + F(penWidth * PixelScale) + " w\n" + GetLineStyle(shape.Border.Style, penWidth) + "\n" +
            F(x) + " " + F(y - h) + " " + F(w) + " " + F(h) + " re\nS\n");
          break;
      }
    }

    /// <summary>The fill, the text lines (wrapped to the width, aligned, turned by Angle) and the border of a text.</summary>
    private void WriteObject(Stream stream, TextObject obj, bool drawBorder)
    {
      float left = GetLeft(obj.AbsLeft), top = GetTop(obj.AbsTop);
      float width = obj.Width * PixelScale, height = obj.Height * PixelScale;
      StringBuilder sb = new StringBuilder(256);
      sb.Append(BuildFillCommands(left, top, width, height, obj.Fill));

      string text = obj.Text;
      // With no text or no size only the fill and border are written.
      if (!string.IsNullOrEmpty(text) && obj.Width > 0 && obj.Height > 0)
      {
        Font font = obj.Font;
        int fontIndex = AddFont(font);
        ExportTTFFont ttf = PageFonts[fontIndex];
        text = ttf.SubstitutionReplace(text, true);

        // A turn of 90 or 270 degrees swaps the box's sides; 0 or 180 keeps them.
        bool turned = (obj.Angle / 90) % 2 != 0;
        // The box the text is laid out in, in pixels: turned a quarter, its width and height swap.
        float boxWidth = turned ? obj.Height : obj.Width;
        float boxHeight = turned ? obj.Width : obj.Height;
        // The width left for text inside the left and right padding, in pixels.
        float textWidth = boxWidth - obj.Padding.Horizontal;
        List<string> lines = WrapText(text, font, textWidth);
        float lineHeight = obj.LineHeight > 0 ? obj.LineHeight : font.GetHeight(96);
        float textHeight = lines.Count * lineHeight;
        float y0 = obj.Padding.Top;
        // Example: box height 50, vertical padding 4 and two lines of 18 leave 10, so Center
        // starts at the top padding + 5 and Bottom at the top padding + 10.
        if (obj.VertAlign == VertAlign.Center)
          y0 += (boxHeight - obj.Padding.Vertical - textHeight) / 2;
        else if (obj.VertAlign == VertAlign.Bottom)
          y0 += boxHeight - obj.Padding.Vertical - textHeight;

        // Clip to the object, then move the origin to the top-left corner of the (turned) box.
        double a = -obj.Angle * Math.PI / 180;
        // The angle is negated because PDF y points up, so a positive Angle turns the text
        // clockwise on the page.
        float cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);
        // re W n sets the clip to the object's unturned rectangle without painting it.
        sb.Append("q\n").Append(F(left)).Append(" ").Append(F(top - height)).Append(" ").Append(F(width)).Append(" ").Append(F(height)).Append(" re W n\n");
        // Moves the origin to the object's centre so the turn below pivots there.
        sb.Append("1 0 0 1 ").Append(F(left + width / 2)).Append(" ").Append(F(top - height / 2)).Append(" cm\n");
        sb.Append(FloatToString(cos, 4)).Append(" ").Append(FloatToString(sin, 4)).Append(" ").Append(FloatToString(-sin, 4)).Append(" ")
          .Append(FloatToString(cos, 4)).Append(" 0 0 cm\n");
        // From the centre back to the top-left corner of the turned box; with y up that is minus
        // half its width and plus half its height, in points.
        sb.Append("1 0 0 1 ").Append(F(-boxWidth * PixelScale / 2)).Append(" ").Append(F(boxHeight * PixelScale / 2)).Append(" cm\n");

        Color color = obj.TextColor;
        float ascent = GetFontHeight(font);
        for (int i = 0; i < lines.Count; i++)
        {
          // Widths are measured in pixels, like textWidth.
          float lineWidth = MeasureWidth(lines[i], font);
          float x = obj.Padding.Left;
          if (obj.HorzAlign == HorzAlign.Center)
            x += (textWidth - lineWidth) / 2;
          else if (obj.HorzAlign == HorzAlign.Right)
            x += textWidth - lineWidth;
          float y = y0 + i * lineHeight;
          sb.Append(Color2RGB(color));
          // Each line is its own text object, set in the page font's name at the font's size.
          sb.Append("BT\n").Append(ttf.PdfName).Append(" ").Append(F(font.Size)).Append(" Tf\n");
          // The baseline sits the ascent below the line's top; y is negated because it runs down
          // from the box's top corner.
          sb.Append(F(x * PixelScale)).Append(" ").Append(F(-(y + ascent) * PixelScale)).Append(" Td\n");
          // Characters that WinAnsi cannot hold become '?' before escaping.
          sb.Append("(").Append(EscapeString(ToWinAnsi(lines[i]))).Append(") Tj\nET\n");
          if (font.Underline)
            sb.Append(GetUnderlineCommand(fontIndex, font, x, y, lineWidth, 0, color, true));
          if (font.Strikeout)
            sb.Append(GetStrikeoutCommand(fontIndex, font, x, y, lineWidth, 0, color, true));
        }
        sb.Append("Q\n");
      }

      if (drawBorder)
        sb.Append(GetBorderText(obj.Border, obj.AbsLeft, obj.AbsTop, obj.Width, obj.Height));
      Write(stream, sb.ToString());
      // The link area is the object's unturned box, lower-left then upper-right corner.
      AddHyperlinkAnnotation(obj, F(left) + " " + F(top - height) + " " + F(left + width) + " " + F(top));
    }

    /// <summary>An object drawn by itself into a bitmap (96 dpi), written as an image.</summary>
    private void WriteObject(Stream stream, ReportComponentBase obj, bool drawBorder, ObjectMode mode)
    {
      // Rounded up to whole pixels, e.g. 10.2 gives 11; an empty size writes nothing.
      int w = (int)Math.Ceiling(obj.Width), h = (int)Math.Ceiling(obj.Height);
      if (w <= 0 || h <= 0)
        return;
      using (Bitmap bitmap = new Bitmap(w, h, PixelFormat.Format24bppRgb))
      {
        using (Graphics g = Graphics.FromImage(bitmap))
        {
          // The 24-bit bitmap has no alpha, so areas the object leaves uncovered come out white.
          g.Clear(Color.White);
          // Shifts drawing so the object's corner lands at the bitmap's origin, at one pixel per
          // report unit.
          g.TranslateTransform(-obj.AbsLeft, -obj.AbsTop);
          obj.Draw(new FRPaintEventArgs(g, 1, 1, Report.GraphicCache));
        }
        int index = AddImage(bitmap);
        float left = GetLeft(obj.AbsLeft), top = GetTop(obj.AbsTop);
        StringBuilder sb = new StringBuilder();
        // Image space is a unit square, so the matrix scales it to the picture's size in points
        // and puts its lower-left corner at (left, top − height).
        sb.Append("q\n").Append(F(w * PixelScale)).Append(" 0 0 ").Append(F(h * PixelScale)).Append(" ")
          .Append(F(left)).Append(" ").Append(F(top - h * PixelScale)).Append(" cm\n");
        sb.Append(ResourceStrings.StringLookup.GetString(152731)).Append(index).Append(" Do\nQ\n");
        if (drawBorder)
          sb.Append(GetBorderText(obj.Border, obj.AbsLeft, obj.AbsTop, obj.Width, obj.Height));
        Write(stream, sb.ToString());
        // The link area uses the rounded-up size, matching the picture.
        AddHyperlinkAnnotation(obj, F(left) + " " + F(top - h * PixelScale) + " " + F(left + w * PixelScale) + " " + F(top));
      }
    }

    /// <summary>Writes the bitmap as an image object (once per distinct image) and gives its index in Images.</summary>
    private int AddImage(Bitmap bitmap)
    {
      int w = bitmap.Width, h = bitmap.Height;
      MemoryStream raw = new MemoryStream(w * h * 3);
      BitmapData data = bitmap.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
      try
      {
        // A row buffer of Stride bytes, since rows can be padded past width × 3, e.g. 5 pixels
        // take 15 bytes in a 16-byte stride.
        byte[] row = new byte[data.Stride];
        for (int y = 0; y < h; y++)
        {
          // Each row is copied from Scan0 plus y × Stride, computed in 64 bits.
          System.Runtime.InteropServices.Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), row, 0, data.Stride);
          for (int x = 0; x < w; x++)
          {
            // BGR in memory, RGB in the PDF.
            raw.WriteByte(row[x * 3 + 2]);
            raw.WriteByte(row[x * 3 + 1]);
            raw.WriteByte(row[x * 3]);
          }
        }
      }
      finally
      {
        bitmap.UnlockBits(data);
      }

      PDFImageObject image = new PDFImageObject(raw, w, h);
      // An equal image already written is reused and nothing new goes to the stream.
      int index = Images.FindIndex(i => i.IsSameImage(image));
      if (index < 0)
      {
        // A new image gets the next object number and is written at once; the dictionary's Length
        // is that of the compressed data.
        long number = AddObjectOffset();
        image.ObjectNumber = number;
        using (MemoryStream compressed = new MemoryStream())
        {
          ExportUtils.CompressStream(raw, compressed);
          WriteLn(OutputStream, FormatObjectId(number));
          WriteLn(OutputStream, "<< /Type /XObject /Subtype /Image /Width " + w + " /Height " + h +
            " /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /FlateDecode /Length " + compressed.Length + " >>");
          WriteLn(OutputStream, "stream");
          if (EncryptContent)
            EncryptStream(compressed, OutputStream, EncryptionKey, number);
          else
            compressed.WriteTo(OutputStream);
          WriteLn(OutputStream, "");
          WriteLn(OutputStream, "endstream");
          WriteLn(OutputStream, "endobj");
        }
        Images.Add(image);
        index = Images.Count - 1;
      }
      // The page's list of used images keeps each index once.
      if (!ImageIndices.Contains(index))
        ImageIndices.Add(index);
      return index;
    }

    #endregion

    #region Text and fonts

    /// <summary>The index of the font in this page's list, adding it to the page and to the document.</summary>
    private int AddFont(Font font)
    {
      // Fonts are shared across pages through IsSameFont; a new one is named after its document
      // position, so the first is "/F0" and the second "/F1".
      ExportTTFFont ttf = embeddedFonts.Find(f => IsSameFont(f.SourceFont, font));
      if (ttf == null)
      {
        ttf = new ExportTTFFont(font);
        ttf.PdfName = "/F" + embeddedFonts.Count;
        embeddedFonts.Add(ttf);
      }
      // The same font twice on a page returns its first index.
      int index = PageFonts.IndexOf(ttf);
      if (index < 0)
      {
        PageFonts.Add(ttf);
        index = PageFonts.Count - 1;
      }
      return index;
    }

    /// <summary>The font object: the PDF standard font of the family's kind (serif, fixed, sans) and style.</summary>
    private void WriteFont(ExportTTFFont font)
    {
      // The font's object number was reserved before, so its offset slot already exists and is
      // filled here.
      ObjectOffsets[(int)font.FontObjectNumber - 1] = OutputStream.Position;
      Font f = font.SourceFont;
      string name = f.Name.ToLowerInvariant();
      string baseFont;
      // Names are checked in order: courier, mono or consol give Courier; times, georgia, roman,
      // or serif without sans give Times; everything else gives Helvetica, so a name holding both
      // serif and sans is Helvetica.
      if (name.Contains("courier") || name.Contains("mono") || name.Contains("consol"))
        baseFont = f.Bold ? (f.Italic ? "Courier-BoldOblique" : "Courier-Bold") : (f.Italic ? "Courier-Oblique" : "Courier");
      else if (name.Contains("times") || name.Contains("serif") && !name.Contains("sans") || name.Contains("georgia") || name.Contains("roman"))
        baseFont = f.Bold ? (f.Italic ? "Times-BoldItalic" : "Times-Bold") : (f.Italic ? "Times-Italic" : "Times-Roman");
      else
        baseFont = f.Bold ? (f.Italic ? "Helvetica-BoldOblique" : "Helvetica-Bold") : (f.Italic ? "Helvetica-Oblique" : "Helvetica");
      WriteLn(OutputStream, FormatObjectId(font.FontObjectNumber));
      // The standard fonts take single-byte WinAnsi text, which ToWinAnsi prepares.
      WriteLn(OutputStream, "<< /Type /Font /Subtype /Type1 /BaseFont /" + baseFont + " /Encoding /WinAnsiEncoding >>");
      WriteLn(OutputStream, "endobj");
    }

    private static string ToWinAnsi(string text)
    {
      StringBuilder sb = new StringBuilder(text.Length);
      // Characters above 255 and control characters below 32, tab included, become '?'.
      foreach (char c in text)
        sb.Append(c > 255 || c < 32 ? '?' : c);
      return sb.ToString();
    }

    /// <summary>
    /// Created on first use and then shared by every measurement.
    /// </summary>
    private static Graphics measureGraphics;

    private static float MeasureWidth(string text, Font font)
    {
      if (measureGraphics == null)
        measureGraphics = Graphics.FromImage(new Bitmap(1, 1));
      measureGraphics.PageUnit = GraphicsUnit.Pixel;
      // An unlimited layout width keeps the measurement on one line; the typographic format leaves
      // out GDI+ padding.
      return measureGraphics.MeasureString(text, font, int.MaxValue, StringFormat.GenericTypographic).Width;
    }

    /// <summary>The text split at line breaks and wrapped at spaces to the width (pixels).</summary>
    private static List<string> WrapText(string text, Font font, float width)
    {
      List<string> lines = new List<string>();
      // Each line break starts a new paragraph, so an empty paragraph still gives one empty line.
      foreach (string paragraph in text.Replace("\r\n", "\n").Split('\n'))
      {
        string line = "";
        foreach (string word in paragraph.Split(' '))
        {
          string candidate = line == "" ? word : line + " " + word;
          // A word moves to a new line only when the line already has words and would grow past
          // the width, so a single word wider than the width stays whole on its own line. Example
          // with width 100: if "aa bb" measures 80 and "aa bb cc" 120, the lines are "aa bb" and
          // "cc".
          if (line != "" && MeasureWidth(candidate, font) > width)
          {
            lines.Add(line);
            line = word;
          }
          else
            line = candidate;
        }
        lines.Add(line);
      }
      return lines;
    }

    #endregion

    #region Outline

    /// <summary>Makes the nodes of the outline items under the parent (object numbers reserved); returns the parent's reference.</summary>
    private string BuildOutline(PDFOutlineNode parent, List<Outline.OutlineItem> items)
    {
      PDFOutlineNode prev = null;
      foreach (Outline.OutlineItem item in items)
      {
        PDFOutlineNode node = new PDFOutlineNode();
        node.Title = item.Text;
        node.PageNumber = item.PageNo;
        node.Top = item.Offset;
        node.Parent = parent;
        node.Level = parent.Level + 1;
        // Numbers are reserved depth first, each node before its children, so the objects follow
        // outline order.
        node.ObjectNumber = AddObjectOffset();
        node.PrevSibling = prev;
        // Siblings are linked both ways, and the parent keeps its first and last child and a
        // count.
        if (prev != null)
          prev.NextSibling = node;
        else
          parent.FirstChild = node;
        parent.LastChild = node;
        parent.ChildCount++;
        prev = node;
        BuildOutline(node, item.Items);
      }
      // Returns the parent's reference for the caller to point at.
      return FormatReference(parent.ObjectNumber);
    }

    private void WriteOutline(PDFOutlineNode node)
    {
      // The node's reserved number gets its byte offset now, when the object is written.
      ObjectOffsets[(int)node.ObjectNumber - 1] = OutputStream.Position;
      StringBuilder sb = new StringBuilder();
      sb.AppendLine(FormatObjectId(node.ObjectNumber)).Append("<<");
      // Only the root has no parent; it is the /Outlines dictionary and has no title or
      // destination.
      if (node.Parent == null)
        sb.Append(" /Type /Outlines");
      else
      {
        // The title is encrypted with the node's own object number when the content is encrypted.
        sb.Append(" /Title ").Append(PrepareString(node.Title, EncryptionKey, EncryptContent, node.ObjectNumber));
        sb.Append(" /Parent ").Append(FormatReference(node.Parent.ObjectNumber));
        if (node.PrevSibling != null)
          sb.Append(" /Prev ").Append(FormatReference(node.PrevSibling.ObjectNumber));
        if (node.NextSibling != null)
          sb.Append(" /Next ").Append(FormatReference(node.NextSibling.ObjectNumber));
        // A destination is written only for a page that exists; its y is the page's break position
        // minus the item's offset in points, e.g. 800 − 100 × 0.75 = 725.
        if (node.PageNumber >= 0 && node.PageNumber < PageObjectNumbers.Count)
          sb.Append(" /Dest [").Append(FormatReference(PageObjectNumbers[node.PageNumber])).Append(" /XYZ 0 ")
            .Append(F(PageBreakPositions[node.PageNumber] - node.Top * PixelScale)).Append(" 0]");
      }
      if (node.FirstChild != null)
      {
        sb.Append(" /First ").Append(FormatReference(node.FirstChild.ObjectNumber));
        sb.Append(" /Last ").Append(FormatReference(node.LastChild.ObjectNumber));
        // The count of direct children only.
        sb.Append(" /Count ").Append(node.ChildCount);
      }
      sb.AppendLine(" >>").AppendLine("endobj");
      Write(OutputStream, sb.ToString());
      // Children are written after their parent and before its next sibling, the same order in
      // which their numbers were reserved.
      for (PDFOutlineNode child = node.FirstChild; child != null; child = child.NextSibling)
        WriteOutline(child);
    }

    #endregion
  }
}
