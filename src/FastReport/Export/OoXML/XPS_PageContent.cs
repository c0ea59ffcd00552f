/*
 * Writes one fixed page of an XPS package. Save sets the page margins as drawing offsets, walks
 * every object of the page and lets the private writers append Path and Glyphs elements to a
 * shared buffer, while the fonts and images they use are collected once each as resources. It then
 * writes the .fpage file and a relationships file that lists those resources as required.
 * ResourceText holds the package's folder names and fixed XML pieces. The writers read offsetX and
 * offsetY, so they only place things correctly when called from Save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using FastReport.Utils;

namespace FastReport.Export.OoXML
{
  /// <summary>Part names and fixed texts of the XPS package (part names relative to the package root).</summary>
  internal static class ResourceText
  {
    /// <summary>
    /// Unlike the OoXML header this one has no standalone attribute and no trailing newline.
    /// </summary>
    public const string FILE_XML_HEADER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
    public const string XML_CLOSE_1 = "\"";

    /// <summary>
    /// Folders end with '/' so a file name can be appended directly, as DIR_XPS_PAGES + "3.fpage".
    /// </summary>
    public const string DIR_XPS_DOCPROGRESS = "docProps/";
    public const string DIR_XPS_RELATIONS = "_rels/";
    public const string DIR_XPS_FIXEDDOCUMENTSEQUENCE = "Documents/1/";
    public const string DIR_XPS_RESOURCES = "Resources/";
    public const string DIR_XPS_FONTS = "Documents/1/Resources/Fonts/";
    public const string DIR_XPS_PAGES = "Documents/1/Pages/";
    public const string DIR_XPS_RELATIONS_FIXEDDOCSEQ = "_rels/";
    public const string DIR_XPS_PAGES_RELATIONS = "Documents/1/Pages/_rels/";

    /// <summary>
    /// Default entries map a file extension to a content type; Override entries name a single part.
    /// </summary>
    public const string FILE_CONTENTTYPES_START = "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">";
    public const string FILE_CONTENTTYPES_TYPES_FONT = "<Default Extension=\"odttf\" ContentType=\"application/vnd.ms-package.obfuscated-opentype\"/>";
    public const string FILE_CONTENTTYPES_TYPES_FONTTHUMBNAIL = "<Default Extension=\"ttf\" ContentType=\"application/vnd.ms-opentype\"/>";
    public const string FILE_CONTENTTYPES_TYPES_XML_FPAGE = "<Default Extension=\"fpage\" ContentType=\"application/vnd.ms-package.xps-fixedpage+xml\"/>";
    public const string FILE_CONTENTTYPES_TYPES_XML_FIXEDDOCUM = "<Default Extension=\"fdoc\" ContentType=\"application/vnd.ms-package.xps-fixeddocument+xml\"/>";
    public const string FILE_CONTENTTYPES_TYPES_XML_PRINTTICKET = "<Default Extension=\"xml\" ContentType=\"application/vnd.ms-printing.printticket+xml\"/>";
    public const string FILE_CONTENTTYPES_TYPES_XML_XMLTHUMBNAIL = "<Default Extension=\"jpg\" ContentType=\"image/jpeg\"/>";
    public const string FILE_CONTENTTYPES_TYPES_XML_RELATIONSHIP = "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>";
    public const string FILE_CONTENTTYPES_TYPES_DEFAULT_JPEG = "<Default Extension=\"jpeg\" ContentType=\"image/jpeg\"/>";
    public const string FILE_CONTENTTYPES_TYPES_DEFAULT_PNG = "<Default Extension=\"png\" ContentType=\"image/png\"/>";
    public const string FILE_CONTENTTYPES_TYPES_XML_FIXEDDOCSEQ = "<Default Extension=\"fdseq\" ContentType=\"application/vnd.ms-package.xps-fixeddocumentsequence+xml\"/>";
    public const string FILE_CONTENTTYPES_TYPES_XML_COREPROPERTIES = "<Override PartName=\"/docProps/core.xml\" ContentType=\"application/vnd.openxmlformats-package.core-properties+xml\"/>";
    public const string FILE_CONTENTTYPES_END = "</Types>";

    public const string FILE_XPS_RELATIONS_START = "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">";
    /// <summary>
    /// The R1 relationship is built in three pieces, with the quoted type written after the first
    /// and the quoted target after the second.
    /// </summary>
    public const string FILE_XPS_RELATIONS_RELATIONSHIP_FDOCUM_PROPERTY = "<Relationship Id=\"R1\" Type=";
    public const string FILE_XPS_RELATIONS_RELATIONSHIP_FDOCUM_PROPERTY2 = " Target=";
    public const string FILE_XPS_RELATIONS_RELATIONSHIP_FDOCUM_PROPERTY3 = "/>";
    public const string FILE_XPS_RELATIONS_RELATIONSHIP_FDOCUM_XPS = "<Relationship Id=\"R0\" Type=\"http://schemas.microsoft.com/xps/2005/06/fixedrepresentation\" Target=\"/FixedDocSeq.fdseq\"/>";
    public const string FILE_XPS_RELATIONS_END = "</Relationships>";

    public const string FILE_XPS_FIXEDDOCSEQ = "FixedDocSeq.fdseq";
    public const string FILE_XPS_FIXEDDOCSEQ_START = "<FixedDocumentSequence xmlns=\"http://schemas.microsoft.com/xps/2005/06\">";
    /// <summary>
    /// The same fixed document part as FILE_XPS_FIXEDDOCUMENT, given with a leading '/'.
    /// </summary>
    public const string FILE_XPS_FIXEDDOCSEQ_DOCUMENT = "<DocumentReference Source=\"/Documents/1/FixedDoc.fdoc\"/>";
    public const string FILE_XPS_FIXEDDOCSEQ_END = "</FixedDocumentSequence>";

    public const string FILE_XPS_FIXEDDOCUMENT = "Documents/1/FixedDoc.fdoc";
    public const string FILE_XPS_FIXEDDOCUMENT_START = FILE_XML_HEADER;
    public const string FILE_XPS_FIXEDDOCUMENT_BODY_OPEN = "<FixedDocument xmlns=\"http://schemas.microsoft.com/xps/2005/06\">";
    /// <summary>
    /// Followed by the quoted page part name and then the closing piece.
    /// </summary>
    public const string FILE_XPS_FIXEDDOCUMENT_BODY_PAGECONTENT_OPEN = "<PageContent Source=";
    public const string FILE_XPS_FIXEDDOCUMENT_BODY_PAGECONTENT_CLOSE = "/>";
    public const string FILE_XPS_FIXEDDOCUMENT_BODY_CLOSE = "</FixedDocument>";

    public const string FILE_XPS_FONT = "application/vnd.ms-package.obfuscated-opentype";
    /// <summary>
    /// The start of a Glyphs Indices attribute, which the caller closes.
    /// </summary>
    public const string FONT_GLYPHS = " Indices=\"";
  }

  /// <summary>
  /// One fixed page of the XPS document: backgrounds and borders as paths, texts as glyph runs
  /// in embedded fonts, other objects as pictures. Units are 1/96 inch, as the report's.
  /// </summary>
  internal class XPS_PageContent : OoXMLBase
  {
    /// <summary>
    /// The page number names the .fpage part, its file and its relationships file.
    /// </summary>
    private int pageNo;
    /// <summary>
    /// The page body; each writer appends elements and Save wraps them in FixedPage.
    /// </summary>
    private StringBuilder sb = new StringBuilder();
    /// <summary>
    /// Part paths with a leading '/', each once and in first-use order; Save numbers them R0, R1,
    /// ….
    /// </summary>
    private List<string> resources = new List<string>();
    /// <summary>
    /// The left and top margins in pixels, set by Save and added to every coordinate written.
    /// </summary>
    private float offsetX, offsetY;

    public XPS_PageContent(int pageNo)
    {
      this.pageNo = pageNo;
    }

    /// <summary>The page's name relative to the fixed document.</summary>
    public override string PartName
    {
      // Relative to the fixed document folder, e.g. page 3 is "Pages/3.fpage"; Save writes the
      // file under Documents/1/Pages/.
      get { return "Pages/" + pageNo + ".fpage"; }
    }

    private static string F(float value)
    {
      // Up to three decimals with a '.' point, e.g. 12.5 gives "12.5" and 4 gives "4".
      return value.ToString("0.###", CultureInfo.InvariantCulture);
    }

    private static string Argb(Color c)
    {
      // XPS colours put alpha first (#AARRGGBB), so opaque red is "#FFFF0000" and a transparent
      // colour keeps its alpha.
      return "#" + c.A.ToString("X2") + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
    }

    /// <summary>
    /// A closed rectangle in XPS path syntax, moved by the margins. Example: x 10, y 20, w 30, h 5
    /// with zero offsets gives "M 10,20 L 40,20 40,25 10,25 Z".
    /// </summary>
    private string Rect(float x, float y, float w, float h)
    {
      x += offsetX;
      y += offsetY;
      return "M " + F(x) + "," + F(y) + " L " + F(x + w) + "," + F(y) + " " + F(x + w) + "," + F(y + h) + " " + F(x) + "," + F(y + h) + " Z";
    }

    private void AddResource(string partName)
    {
      if (!resources.Contains(partName))
        resources.Add(partName);
    }

    private void WriteFill(FillBase fill, float x, float y, float w, float h)
    {
      SolidFill solid = fill as SolidFill;
      // Only a solid fill with some opacity is drawn; any other fill kind and a fully transparent
      // colour write nothing.
      if (solid != null && solid.Color.A != 0)
        sb.Append("<Path Data=\"" + Rect(x, y, w, h) + "\" Fill=\"" + Argb(solid.Color) + "\"/>\n");
    }

    private void WriteLine(BorderLine line, float x1, float y1, float x2, float y2)
    {
      // A straight stroke between the two points, shifted by the margins, in the line's colour and
      // width.
      sb.Append("<Path Data=\"M " + F(x1 + offsetX) + "," + F(y1 + offsetY) + " L " + F(x2 + offsetX) + "," + F(y2 + offsetY) +
        "\" Stroke=\"" + Argb(line.Color) + "\" StrokeThickness=\"" + F(line.Width) + "\"/>\n");
    }

    private void WriteBorder(Border border, float x, float y, float w, float h)
    {
      // Each side is drawn only when its flag is set, with that side's own line settings.
      if ((border.Lines & BorderLines.Left) != 0) WriteLine(border.LeftLine, x, y, x, y + h);
      if ((border.Lines & BorderLines.Top) != 0) WriteLine(border.TopLine, x, y, x + w, y);
      if ((border.Lines & BorderLines.Right) != 0) WriteLine(border.RightLine, x + w, y, x + w, y + h);
      if ((border.Lines & BorderLines.Bottom) != 0) WriteLine(border.BottomLine, x, y + h, x + w, y + h);
    }

    private void WriteText(XPSExport export, TextObject obj, Graphics g)
    {
      float x = obj.AbsLeft, y = obj.AbsTop;
      // The fill goes first so the text and border paint over it.
      WriteFill(obj.Fill, x, y, obj.Width, obj.Height);
      if (!string.IsNullOrEmpty(obj.Text))
      {
        bool saveFont;
        // The font's part joins the page's resources so the reader has it before drawing the
        // glyphs.
        XPS_Font font = export.FontList.GetOrAddFont(export, obj.Font, out saveFont);
        AddResource("/" + font.PartName);
        // Windows line breaks become '\n' before the font prepares the text and it is split into
        // lines.
        string[] lines = font.PrepareText(obj.Text.Replace("\r\n", "\n"), true).Split('\n');
        // Points to pixels: a 12 pt font gets an em size of 16.
        float emSize = obj.Font.SizeInPoints * 96f / 72f;
        // A positive LineHeight replaces the font's own line height at 96 dpi.
        float lineHeight = obj.LineHeight > 0 ? obj.LineHeight : obj.Font.GetHeight(96f);
        // Distance from the top of a line to its baseline: the em size times the family's cell
        // ascent over its em height; with em size 16 and a ratio of 0.9 it is 14.4.
        float ascent = emSize * obj.Font.FontFamily.GetCellAscent(obj.Font.Style) / obj.Font.FontFamily.GetEmHeight(obj.Font.Style);
        float left = x + obj.Padding.Left, right = x + obj.Width - obj.Padding.Right;
        float top = y + obj.Padding.Top;
        float textHeight = lineHeight * lines.Length;
        // Space left after padding and text; it can be negative, and then centred or bottom text
        // starts above the top padding. Example: height 50, vertical padding 4 and two lines of 18
        // leave 10, so Center moves the text down 5 and Bottom 10.
        float free = obj.Height - obj.Padding.Vertical - textHeight;
        if (obj.VertAlign == VertAlign.Center) top += free / 2;
        else if (obj.VertAlign == VertAlign.Bottom) top += free;
        // A pixel-unit font of the same em size, so measured widths are in the same units as
        // FontRenderingEmSize.
        using (Font measureFont = new Font(obj.Font.FontFamily, emSize, obj.Font.Style, GraphicsUnit.Pixel))
        {
          for (int i = 0; i < lines.Length; i++)
          {
            string line = lines[i];
            // An empty line draws nothing but still takes its slot, since the baseline uses the
            // line index.
            if (line.Length == 0)
              continue;
            // GenericTypographic leaves out the extra padding the default format adds around
            // measured text.
            float width = g.MeasureString(line, measureFont, PointF.Empty, StringFormat.GenericTypographic).Width;
            float originX = left;
            // Center puts the line midway between the paddings and Right ends it at the right
            // padding; Left and Justify start at the left padding.
            if (obj.HorzAlign == HorzAlign.Center) originX = (left + right - width) / 2;
            else if (obj.HorzAlign == HorzAlign.Right) originX = right - width;
            string text = Escape(line);
            // An XPS attribute value beginning with '{' would be read as a markup extension, so
            // "{}" is put in front to keep the text literal.
            if (text.StartsWith("{"))
              text = "{}" + text;
            // OriginY is the baseline: the line's top plus the ascent.
            sb.Append("<Glyphs OriginX=\"" + F(originX + offsetX) + "\" OriginY=\"" + F(top + i * lineHeight + ascent + offsetY) +
              "\" FontRenderingEmSize=\"" + F(emSize) + "\" FontUri=\"/" + font.PartName + "\" UnicodeString=\"" + text +
              "\" Fill=\"" + Argb(obj.TextColor) + "\"/>\n");
          }
        }
      }
      // The border comes last so it lies over the text.
      WriteBorder(obj.Border, x, y, obj.Width, obj.Height);
    }

    private void WritePicture(XPSExport export, ReportComponentBase obj)
    {
      XPS_Picture picture = new XPS_Picture(obj);
      string name = picture.SaveImage(export, obj, !(obj is PictureObject));
      AddResource("/" + name);
      // The rounded size is the image's source area in pixels (Viewbox), e.g. a width of 100.4
      // gives 100, while the Viewport keeps the object's exact box on the page.
      float w = (float)Math.Round(obj.Width), h = (float)Math.Round(obj.Height);
      sb.Append("<Path Data=\"" + Rect(obj.AbsLeft, obj.AbsTop, obj.Width, obj.Height) + "\"><Path.Fill><ImageBrush ImageSource=\"/" + name +
        "\" Viewbox=\"0,0," + F(w) + "," + F(h) + "\" ViewboxUnits=\"Absolute\" Viewport=\"" + F(obj.AbsLeft + offsetX) + "," +
        F(obj.AbsTop + offsetY) + "," + F(obj.Width) + "," + F(obj.Height) + "\" ViewportUnits=\"Absolute\"/></Path.Fill></Path>\n");
    }

    /// <summary>Writes the page part and its relationships; disposes the page.</summary>
    internal void Save(XPSExport export, ReportPage page)
    {
      // The page is disposed when this block ends, so the caller must not use it afterwards; the
      // 1×1 bitmap only provides a Graphics for measuring text.
      using (page)
      using (Bitmap bmp = new Bitmap(1, 1))
      using (Graphics g = Graphics.FromImage(bmp))
      {
        // Paper size in millimetres times PixelsPerMm gives the FixedPage size in 1/96 inch.
        float width = page.PaperWidth * ReportPage.PixelsPerMm, height = page.PaperHeight * ReportPage.PixelsPerMm;
        offsetX = page.LeftMargin * ReportPage.PixelsPerMm;
        offsetY = page.TopMargin * ReportPage.PixelsPerMm;
        foreach (Base c in page.AllObjects)
        {
          ReportComponentBase obj = c as ReportComponentBase;
          // Objects that are not report components, and table cells, are skipped.
          if (obj == null || obj is FastReport.Table.TableCell)
            continue;
          // A band gives only its fill and border; the objects on it come as their own items of
          // AllObjects.
          if (obj is BandBase)
          {
            WriteFill(obj.Fill, obj.AbsLeft, obj.AbsTop, obj.Width, obj.Height);
            WriteBorder(obj.Border, obj.AbsLeft, obj.AbsTop, obj.Width, obj.Height);
          }
          else if (obj is TextObject)
            WriteText(export, (TextObject)obj, g);
          else if (obj is LineObject)
            WriteLine(obj.Border.LeftLine, obj.AbsLeft, obj.AbsTop, obj.AbsLeft + obj.Width, obj.AbsTop + obj.Height);
          else if (obj.Width >= 1 && obj.Height >= 1)
            WritePicture(export, obj);
        }
        // xml:lang "und" marks the page's language as undetermined.
        WriteFile(export, ResourceText.DIR_XPS_PAGES + pageNo + ".fpage",
          "<FixedPage Width=\"" + F(width) + "\" Height=\"" + F(height) + "\" xmlns=\"http://schemas.microsoft.com/xps/2005/06\" xml:lang=\"und\">\n" +
          sb + "</FixedPage>");
      }
      // Written after the page file, with the resources in first-use order, e.g. R0 the first font
      // and R1 the first picture.
      StringBuilder rels = new StringBuilder(ResourceText.FILE_XML_HEADER + ResourceText.FILE_XPS_RELATIONS_START);
      for (int i = 0; i < resources.Count; i++)
        rels.Append("<Relationship Id=\"R" + i + "\" Type=\"http://schemas.microsoft.com/xps/2005/06/required-resource\" Target=\"" + resources[i] + "\"/>");
      rels.Append(ResourceText.FILE_XPS_RELATIONS_END);
      WriteFile(export, ResourceText.DIR_XPS_PAGES_RELATIONS + pageNo + ".fpage.rels", rels.ToString());
    }
  }
}
