/*
 * Builds the PresentationML parts of a PowerPoint package from report objects. PptShape turns an
 * object's place and size from pixels into EMU and keeps the run properties recorded for each of
 * its text paragraphs. OoSlideBase.WriteShape reads those paragraphs and writes one shape element
 * per object. Each part class writes its own XML with WriteFile and then its relations file with
 * WriteRelations. The presentation and slide master build their id lists from Relations, so every
 * relation must be added before their Write methods are called. Margins, paper size, slide count
 * and maxShapeId come from the shared PowerPoint2007Export.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

namespace FastReport.Export.OoXML
{
  /// <summary>The format of the pictures a presentation holds.</summary>
  public enum PptImageFormat
  {
    Png,
    Jpeg
  }

  /// <summary>A slide layout: its name, type and placeholder shapes.</summary>
  internal class PptLayoutDescriptor
  {
    public string Name;
    public string Type;
    public PptShape[] Shapes;

    public PptLayoutDescriptor(string name, string type, PptShape[] shapes)
    {
      Name = name;
      Type = type;
      Shapes = shapes;
    }
  }

  /// <summary>
  /// One shape of a slide: a report object's place (EMU), the text runs recorded for it
  /// (BeginParagraph / AddRunProperties / EndParagraph: one paragraph each) and, for a picture, its media part.
  /// </summary>
  internal class PptShape : OoXMLBase
  {
    /// <summary>
    /// 914400 EMU per inch divided by 96 pixels per inch gives 9525 EMU per pixel.
    /// </summary>
    private const float EmuPerPixel = 9525f;
    private PowerPoint2007Export export;
    /// <summary>
    /// One inner list per paragraph, each holding rPr strings in the order they were recorded.
    /// WriteShape pairs paragraph i with text line i.
    /// </summary>
    private List<List<string>> paragraphs = new List<List<string>>();
    /// <summary>
    /// The paragraph being recorded. It is null before BeginParagraph and again after EndParagraph.
    /// </summary>
    private List<string> current;

    public int Id;
    /// <summary>
    /// Besides its use in IsPicture, WriteBlipFill and WriteShape put this value in the picture
    /// reference as rId{Index}, so it has to match the relation number the slide gave the media
    /// part.
    /// </summary>
    public int Index;
    public string Name;
    public ReportComponentBase Object;

    public PptShape(int id, int index, string name, ReportComponentBase obj, PowerPoint2007Export export)
    {
      Id = id;
      Index = index;
      Name = name;
      Object = obj;
      this.export = export;
    }

    public override string ContentType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image"; } }
    public override string FileName { get { return "media/image" + Name; } }

    public float Width { get { return Object.Width; } }
    public float Height { get { return Object.Height; } }
    /// <summary>
    /// The page margin plus the object's absolute left, cast to long, which truncates. For example,
    /// AbsLeft 100 gives LeftMarginEmu + 952500.
    /// </summary>
    internal long X { get { return export.LeftMarginEmu + (long)(Object.AbsLeft * EmuPerPixel); } }
    internal long Y { get { return export.TopMarginEmu + (long)(Object.AbsTop * EmuPerPixel); } }
    internal long CX { get { return (long)(Object.Width * EmuPerPixel); } }
    internal long CY { get { return (long)(Object.Height * EmuPerPixel); } }
    /// <summary>
    /// Only shapes with a positive Index and a name ending in ".png" or ".jpeg" count as pictures.
    /// For those, WriteShape writes a blip fill instead of a colour fill.
    /// </summary>
    internal bool IsPicture { get { return Index > 0 && (Name.EndsWith(".png") || Name.EndsWith(".jpeg")); } }
    internal List<List<string>> Paragraphs { get { return paragraphs; } }

    /// <summary>The shape now stands for another object (a reused picture).</summary>
    public void SetData(ReportComponentBase obj)
    {
      Object = obj;
    }

    public void BeginParagraph()
    {
      // Starts a fresh run list. Calling this twice without EndParagraph drops the first list.
      current = new List<string>();
    }

    /// <summary>Records the run properties of the next run of the paragraph.</summary>
    public void AddRunProperties(Font font, Color color, bool? underline)
    {
      // An explicit underline value wins. When it is null, the underline comes from the font
      // style.
      bool u = underline.HasValue ? underline.Value : (font.Style & FontStyle.Underline) != 0;
      // DrawingML sizes are in hundredths of a point, so 10.5 pt gives sz="1050". Bold and italic
      // attributes are written only when the font style has them. The colour's alpha is not part
      // of the string. This method must follow BeginParagraph, since current is null otherwise.
      current.Add("<a:rPr lang=\"en-US\" sz=\"" + (int)Math.Round(font.SizeInPoints * 100) + "\"" +
        ((font.Style & FontStyle.Bold) != 0 ? " b=\"1\"" : "") + ((font.Style & FontStyle.Italic) != 0 ? " i=\"1\"" : "") +
        (u ? " u=\"sng\"" : "") + "><a:solidFill><a:srgbClr val=\"" + Rgb(color) + "\"/></a:solidFill><a:latin typeface=" +
        Quote(Escape(font.Name)) + "/></a:rPr>");
    }

    public void EndParagraph()
    {
      // The list is added even when it holds no runs, so paragraph indexes stay in step with text
      // lines.
      paragraphs.Add(current);
      current = null;
    }

    internal static string Rgb(Color c)
    {
      // Six hex digits, red then green then blue, with alpha dropped. For example,
      // Color.FromArgb(255, 16, 32, 255) gives "1020FF".
      return c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
    }

    internal string Xfrm(int angle)
    {
      // Rotation is in 60000ths of a degree, so angle 90 gives rot="5400000". The rot attribute is
      // left out at 0.
      return "<a:xfrm" + (angle != 0 ? " rot=\"" + (angle * 60000L) + "\"" : "") + "><a:off x=\"" + X + "\" y=\"" + Y + "\"/><a:ext cx=\"" + CX + "\" cy=\"" + CY + "\"/></a:xfrm>";
    }

    public void WriteNvSpPr(StreamWriter sw)
    {
      sw.WriteLine("<p:nvSpPr><p:cNvPr id=\"" + Id + "\" name=" + Quote(Escape(Name)) + "/><p:cNvSpPr/><p:nvPr/></p:nvSpPr>");
    }

    public void WriteSpPr(StreamWriter sw, string geometry)
    {
      sw.WriteLine("<p:spPr>" + Xfrm(0) + "<a:prstGeom prst=" + Quote(geometry) + "><a:avLst/></a:prstGeom></p:spPr>");
    }

    public void WriteNvPicPr(StreamWriter sw, int id)
    {
      sw.WriteLine("<p:nvPicPr><p:cNvPr id=\"" + id + "\" name=" + Quote(Escape(Name)) + "/><p:cNvPicPr><a:picLocks noChangeAspect=\"1\"/></p:cNvPicPr><p:nvPr/></p:nvPicPr>");
    }

    public void WriteBlipFill(StreamWriter sw)
    {
      sw.WriteLine("<p:blipFill><a:blip r:embed=\"rId" + Index + "\"/><a:stretch><a:fillRect/></a:stretch></p:blipFill>");
    }
  }

  /// <summary>The base of slides: the export, the slide's relations and the shape writer.</summary>
  internal abstract class OoSlideBase : OoXMLBase
  {
    protected PowerPoint2007Export export;

    protected OoSlideBase(PowerPoint2007Export export)
    {
      this.export = export;
    }

    public abstract string SlidesFolder { get; }
    public abstract string RelationsFolder { get; }
    public abstract string SlideFileName { get; }

    public override string ContentType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/slide"; } }
    public override string RelationType { get { return "application/vnd.openxmlformats-officedocument.presentationml.slide+xml"; } }
    public override string FileName { get { return "ppt/slides/" + SlideFileName; } }

    /// <summary>The slide refers to a part (a layout or a picture) as rId{id}.</summary>
    protected void AddPartRelation(int id, OoXMLBase part)
    {
      // The id becomes the relation number that XML in this slide refers to as rId{id}.
      AddRelation(id, part);
    }

    /// <summary>Writes a shape: place, geometry, fill, outline and the text of its object.</summary>
    protected void WriteShape(StreamWriter sw, PptShape shape, string geometry, int id)
    {
      ReportComponentBase obj = shape.Object;
      TextObject text = obj as TextObject;
      StringBuilder sb = new StringBuilder();
      // The shape id written is id + 1, not shape.Id.
      sb.Append("<p:sp><p:nvSpPr><p:cNvPr id=\"" + (id + 1) + "\" name=" + Quote(Escape(shape.Name)) + "/><p:cNvSpPr/><p:nvPr/></p:nvSpPr>");
      // Only text objects pass their angle to Xfrm. Every other object is written unrotated.
      sb.Append("<p:spPr>" + shape.Xfrm(text != null ? text.Angle : 0) + "<a:prstGeom prst=" + Quote(geometry) + "><a:avLst/></a:prstGeom>");
      SolidFill fill = obj.Fill as SolidFill;
      // Fill priority: a picture's blip first, then a shape object's FillColor when it is not
      // fully transparent, then a SolidFill colour with nonzero alpha. Otherwise there is no fill.
      if (shape.IsPicture)
        sb.Append("<a:blipFill><a:blip r:embed=\"rId" + shape.Index + "\"/><a:stretch><a:fillRect/></a:stretch></a:blipFill>");
      else if (obj is ShapeObject && obj.FillColor.A != 0)
        sb.Append("<a:solidFill><a:srgbClr val=\"" + PptShape.Rgb(obj.FillColor) + "\"/></a:solidFill>");
      else if (fill != null && fill.Color.A != 0)
        sb.Append("<a:solidFill><a:srgbClr val=\"" + PptShape.Rgb(fill.Color) + "\"/></a:solidFill>");
      else
        sb.Append("<a:noFill/>");
      // Shape objects always get an outline, even with no border lines. The width goes from points
      // to EMU at 12700 per point, so 1.5 gives w="19050".
      if (obj.Border.Lines != BorderLines.None || obj is ShapeObject)
        sb.Append("<a:ln w=\"" + (long)(obj.Border.Width * 12700) + "\"><a:solidFill><a:srgbClr val=\"" + PptShape.Rgb(obj.Border.Color) +
          "\"/></a:solidFill>" + GetLineDash(obj.Border.Style) + "</a:ln>");
      else
        sb.Append("<a:ln><a:noFill/></a:ln>");
      sb.Append("</p:spPr>");

      // "\r\n" becomes "\n" before the split, so "A\r\n\r\nB" yields the three lines "A", "", "B".
      // Null or empty text yields no lines.
      string[] lines = text == null || string.IsNullOrEmpty(text.Text) ? new string[0] :
        ExportUtils.PrepareText(text.Text, text.HtmlTags).Split('\n');
      // Vertical alignment maps to the text anchor: Center to "ctr", Bottom to "b", and anything
      // else (including non-text objects) to top.
      string anchor = text == null ? "t" : text.VertAlign == VertAlign.Center ? "ctr" : text.VertAlign == VertAlign.Bottom ? "b" : "t";
      // Justify maps to "just". Left and any other value fall back to "l".
      string algn = text == null ? "l" : text.HorzAlign == HorzAlign.Center ? "ctr" : text.HorzAlign == HorzAlign.Right ? "r" :
        text.HorzAlign == HorzAlign.Justify ? "just" : "l";
      // Padding goes from pixels to EMU at 9525 each, and it is 0 on every side for objects that
      // are not text.
      sb.Append("<p:txBody><a:bodyPr wrap=\"square\" lIns=\"" + (text == null ? 0 : (long)(text.Padding.Left * 9525)) + "\" tIns=\"" +
        (text == null ? 0 : (long)(text.Padding.Top * 9525)) + "\" rIns=\"" + (text == null ? 0 : (long)(text.Padding.Right * 9525)) +
        "\" bIns=\"" + (text == null ? 0 : (long)(text.Padding.Bottom * 9525)) + "\" anchor=\"" + anchor + "\"/><a:lstStyle/>");
      // With no lines, one empty paragraph still carries the alignment, so the text body always
      // holds at least one paragraph.
      if (lines.Length == 0)
        sb.Append("<a:p><a:pPr algn=\"" + algn + "\"/></a:p>");
      for (int i = 0; i < lines.Length; i++)
      {
        // Line i uses only the first recorded run properties of paragraph i. Lines beyond the
        // recorded paragraphs get a bare rPr with just the language.
        List<string> runs = i < shape.Paragraphs.Count ? shape.Paragraphs[i] : null;
        string rPr = runs != null && runs.Count > 0 ? runs[0] : "<a:rPr lang=\"en-US\"/>";
        sb.Append("<a:p><a:pPr algn=\"" + algn + "\"/>");
        // An empty line keeps its paragraph but gets no run, so blank lines survive as empty
        // paragraphs.
        if (lines[i].Length > 0)
          sb.Append("<a:r>" + rPr + "<a:t>" + Escape(ExportUtils.RemoveInvalidXmlChars(lines[i], null)) + "</a:t></a:r>");
        sb.Append("</a:p>");
      }
      sb.Append("</p:txBody></p:sp>");
      sw.WriteLine(sb.ToString());
    }

    /// <summary>The slide's colour mapping (a slide has no sound).</summary>
    protected void WriteColorMapOverride(StreamWriter sw)
    {
      sw.WriteLine("<p:clrMapOvr><a:masterClrMapping/></p:clrMapOvr>");
    }

    protected void WriteSlideRelFile(PowerPoint2007Export export)
    {
      WriteRelations(export);
    }
  }

  internal abstract class OoPptPart : OoXMLBase
  {
    /// <summary>
    /// Starts with a space so it can be appended straight after an element name.
    /// </summary>
    internal const string Namespaces = " xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:p=\"http://schemas.openxmlformats.org/presentationml/2006/main\"";
    /// <summary>
    /// A shape tree holding only its root group, with id 1. The master and layouts use it as their
    /// empty content.
    /// </summary>
    internal const string EmptyTree = "<p:spTree><p:nvGrpSpPr><p:cNvPr id=\"1\" name=\"\"/><p:cNvGrpSpPr/><p:nvPr/></p:nvGrpSpPr><p:grpSpPr/></p:spTree>";
  }

  /// <summary>ppt/presentation.xml: master, slides, slide size.</summary>
  internal class OoPptPresentation : OoPptPart
  {
    public override string ContentType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument"; } }
    public override string RelationType { get { return "application/vnd.openxmlformats-officedocument.presentationml.presentation.main+xml"; } }
    public override string PartName { get { return "ppt/presentation.xml"; } }

    /// <summary>The parts the presentation refers to (master, properties, theme, styles, then the slides).</summary>
    internal ICollection Slides { get { return Relations; } }

    internal void WritePresentation(PowerPoint2007Export export)
    {
      StringBuilder sb = new StringBuilder(OoXMLStrings.XmlHeader);
      sb.Append("<p:presentation" + Namespaces + " saveSubsetFonts=\"1\">");
      StringBuilder slides = new StringBuilder();
      // Slide ids count up from 256, one per slide, in the order the relations are enumerated.
      int slideId = 256;
      foreach (KeyValuePair<int, OoXMLBase> r in Relations)
      {
        // A master relation writes its own master id list. Relations that are neither master nor
        // slide add nothing here.
        if (r.Value is OoPptSlideMaster)
          sb.Append("<p:sldMasterIdLst><p:sldMasterId id=\"2147483648\" r:id=\"rId" + r.Key + "\"/></p:sldMasterIdLst>");
        else if (r.Value is OoPptSlide)
          slides.Append("<p:sldId id=\"" + (slideId++) + "\" r:id=\"rId" + r.Key + "\"/>");
      }
      // The slide id list is left out entirely when there are no slides.
      if (slides.Length > 0)
        sb.Append("<p:sldIdLst>" + slides + "</p:sldIdLst>");
      // The slide size is the export's paper size in EMU.
      sb.Append("<p:sldSz cx=\"" + export.PaperWidthEmu + "\" cy=\"" + export.PaperHeightEmu + "\"/><p:notesSz cx=\"6858000\" cy=\"9144000\"/></p:presentation>");
      WriteFile(export, PartName, sb.ToString());
      WriteRelations(export);
    }
  }

  internal class OoPptApplicationProperties : OoPptPart
  {
    public override string ContentType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties"; } }
    public override string RelationType { get { return "application/vnd.openxmlformats-officedocument.extended-properties+xml"; } }
    public override string PartName { get { return "docProps/app.xml"; } }

    internal void WriteAppProperties(PowerPoint2007Export export)
    {
      // The slide count is read from export.Slides when this part is written, so it should run
      // after all slides are added.
      WriteFile(export, PartName, OoXMLStrings.XmlHeader +
        "<Properties xmlns=\"http://schemas.openxmlformats.org/officeDocument/2006/extended-properties\"><Application>FastReport</Application><Slides>" +
        export.Slides.Count + "</Slides></Properties>");
    }
  }

  internal class OoPptViewProps : OoPptPart
  {
    public override string ContentType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/viewProps"; } }
    public override string RelationType { get { return "application/vnd.openxmlformats-officedocument.presentationml.viewProps+xml"; } }
    public override string PartName { get { return "ppt/viewProps.xml"; } }

    internal void WriteViewProps(PowerPoint2007Export export)
    {
      WriteFile(export, PartName, OoXMLStrings.XmlHeader + "<p:viewPr" + Namespaces + "/>");
    }
  }

  internal class OoPptTableStyles : OoPptPart
  {
    public override string ContentType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/tableStyles"; } }
    public override string RelationType { get { return "application/vnd.openxmlformats-officedocument.presentationml.tableStyles+xml"; } }
    public override string PartName { get { return "ppt/tableStyles.xml"; } }

    internal void WriteTableStyles(PowerPoint2007Export export)
    {
      WriteFile(export, PartName, OoXMLStrings.XmlHeader +
        "<a:tblStyleLst xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" def=\"{5C22544A-7EE6-4342-B048-85BDC9FD1C3A}\"/>");
    }
  }

  internal class OoPptPresProperties : OoPptPart
  {
    public override string ContentType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/presProps"; } }
    public override string RelationType { get { return "application/vnd.openxmlformats-officedocument.presentationml.presProps+xml"; } }
    public override string PartName { get { return "ppt/presProps.xml"; } }

    internal void WritePresProperties(PowerPoint2007Export export)
    {
      WriteFile(export, PartName, OoXMLStrings.XmlHeader + "<p:presentationPr" + Namespaces + "/>");
    }
  }

  /// <summary>ppt/theme/theme1.xml: colours, the fonts (major, minor) and the format scheme.</summary>
  internal class OoXMLThemes : OoPptPart
  {
    public override string ContentType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme"; } }
    public override string RelationType { get { return "application/vnd.openxmlformats-officedocument.theme+xml"; } }
    public override string PartName { get { return "ppt/theme/theme1.xml"; } }

    /// <param name="fonts">The major and minor latin fonts.</param>
    /// <param name="fontSchemeName">The name of the font scheme.</param>
    internal void Write(PowerPoint2007Export export, string[] fonts, string fontSchemeName)
    {
      // Name and hex value alternate in this array, and the loop below steps by two to emit each
      // pair as one scheme colour.
      string[] colors = { "dk1", "000000", "lt1", "FFFFFF", "dk2", "1F497D", "lt2", "EEECE1", "accent1", "4F81BD", "accent2", "C0504D",
        "accent3", "9BBB59", "accent4", "8064A2", "accent5", "4BACC6", "accent6", "F79646", "hlink", "0000FF", "folHlink", "800080" };
      StringBuilder sb = new StringBuilder(OoXMLStrings.XmlHeader);
      sb.Append("<a:theme xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" name=\"Office Theme\"><a:themeElements><a:clrScheme name=\"Office\">");
      for (int i = 0; i < colors.Length; i += 2)
        sb.Append("<a:" + colors[i] + "><a:srgbClr val=\"" + colors[i + 1] + "\"/></a:" + colors[i] + ">");
      sb.Append("</a:clrScheme><a:fontScheme name=" + Quote(Escape(fontSchemeName)) + ">");
      // fonts[0] is the major font and fonts[1] the minor one, so the array needs at least two
      // entries.
      sb.Append("<a:majorFont><a:latin typeface=" + Quote(Escape(fonts[0])) + "/><a:ea typeface=\"\"/><a:cs typeface=\"\"/></a:majorFont>");
      sb.Append("<a:minorFont><a:latin typeface=" + Quote(Escape(fonts[1])) + "/><a:ea typeface=\"\"/><a:cs typeface=\"\"/></a:minorFont></a:fontScheme>");
      string fill = "<a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill>";
      string line = "<a:ln w=\"9525\"><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill></a:ln>";
      string effect = "<a:effectStyle><a:effectLst/></a:effectStyle>";
      // Each style list repeats the same entry three times.
      sb.Append("<a:fmtScheme name=\"Office\"><a:fillStyleLst>" + fill + fill + fill + "</a:fillStyleLst><a:lnStyleLst>" + line + line + line +
        "</a:lnStyleLst><a:effectStyleLst>" + effect + effect + effect + "</a:effectStyleLst><a:bgFillStyleLst>" + fill + fill + fill +
        "</a:bgFillStyleLst></a:fmtScheme></a:themeElements></a:theme>");
      WriteFile(export, PartName, sb.ToString());
    }
  }

  /// <summary>ppt/slideMasters/slideMaster1.xml: empty master listing the layouts.</summary>
  internal class OoPptSlideMaster : OoPptPart
  {
    private PowerPoint2007Export export;

    public OoPptSlideMaster(PowerPoint2007Export export)
    {
      this.export = export;
    }

    public override string ContentType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/slideMaster"; } }
    public override string RelationType { get { return "application/vnd.openxmlformats-officedocument.presentationml.slideMaster+xml"; } }
    public override string PartName { get { return "ppt/slideMasters/slideMaster1.xml"; } }

    internal void Write(PowerPoint2007Export export)
    {
      StringBuilder sb = new StringBuilder(OoXMLStrings.XmlHeader);
      sb.Append("<p:sldMaster" + Namespaces + "><p:cSld>" + EmptyTree + "</p:cSld>");
      sb.Append("<p:clrMap bg1=\"lt1\" tx1=\"dk1\" bg2=\"lt2\" tx2=\"dk2\" accent1=\"accent1\" accent2=\"accent2\" accent3=\"accent3\" accent4=\"accent4\" accent5=\"accent5\" accent6=\"accent6\" hlink=\"hlink\" folHlink=\"folHlink\"/>");
      sb.Append("<p:sldLayoutIdLst>");
      // Layout ids continue after export.maxShapeId. With maxShapeId 10 and two layouts, they get
      // 11 and 12.
      uint id = export.maxShapeId;
      foreach (KeyValuePair<int, OoXMLBase> r in Relations)
        if (r.Value is OoPptSlideLayout)
          sb.Append("<p:sldLayoutId id=\"" + (++id) + "\" r:id=\"rId" + r.Key + "\"/>");
      sb.Append("</p:sldLayoutIdLst></p:sldMaster>");
      WriteFile(export, PartName, sb.ToString());
      WriteRelations(export);
    }
  }

  /// <summary>ppt/slideLayouts/slideLayout{n}.xml.</summary>
  internal class OoPptSlideLayout : OoPptPart
  {
    private int number;
    private PptLayoutDescriptor descriptor;

    public OoPptSlideLayout(PowerPoint2007Export export, int number, PptLayoutDescriptor descriptor)
    {
      this.number = number;
      this.descriptor = descriptor;
    }

    public override string ContentType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/slideLayout"; } }
    public override string RelationType { get { return "application/vnd.openxmlformats-officedocument.presentationml.slideLayout+xml"; } }
    /// <summary>
    /// For example, number 2 gives ppt/slideLayouts/slideLayout2.xml, so layout numbers must differ
    /// between layouts.
    /// </summary>
    public override string PartName { get { return "ppt/slideLayouts/slideLayout" + number + ".xml"; } }

    internal void WritePart(PowerPoint2007Export export)
    {
      // The layout type is quoted but not escaped, while the name is escaped before quoting.
      WriteFile(export, PartName, OoXMLStrings.XmlHeader + "<p:sldLayout" + Namespaces + " type=" + Quote(descriptor.Type) +
        " preserve=\"1\"><p:cSld name=" + Quote(Escape(descriptor.Name)) + ">" + EmptyTree +
        "</p:cSld><p:clrMapOvr><a:masterClrMapping/></p:clrMapOvr></p:sldLayout>");
      WriteRelations(export);
    }
  }
}
