/*
 * Models the parts of an Office Open XML or XPS package: each part knows its name and type
 * strings, keeps numbered relations to other parts, and writes its XML as a UTF-8 file under the
 * export's temp folder through WriteFile. The concrete parts (document properties, workbook,
 * styles, shared strings, hyperlinks) each build their XML as one string in Write. A part with
 * relations then writes its .rels file with WriteRelations, which makes every target path relative
 * to the part's own folder. State stays inside the parts: the workbook's sheet list, the styles
 * gathered from sheets in call order, the shared-string index and the list of cell links.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;

namespace FastReport.Export.OoXML
{
  /// <summary>
  /// A part of an Office Open XML / XPS package. ContentType is the relationship type URI that
  /// points at the part; RelationType (RelationshipType) is its MIME content type.
  /// </summary>
  internal abstract class OoXMLBase
  {
    /// <summary>
    /// Sorted by relationship number, so RelationsXml writes rId1, rId2, … in ascending order
    /// whatever the order of the AddRelation calls.
    /// </summary>
    private SortedDictionary<int, OoXMLBase> relations = new SortedDictionary<int, OoXMLBase>();

    /// <summary>
    /// The base part has no types, name or mode; each of these members returns null until a
    /// subclass overrides it.
    /// </summary>
    public virtual string ContentType { get { return null; } }
    public virtual string RelationType { get { return null; } }
    /// <summary>
    /// Falls back to RelationType, so a subclass that overrides only RelationType gets the same
    /// value here.
    /// </summary>
    public virtual string RelationshipType { get { return RelationType; } }
    public virtual string PartName { get { return null; } }
    /// <summary>
    /// Defaults to PartName; RelationsXml and WriteRelations use FileName, so a part written under
    /// a different path overrides this instead.
    /// </summary>
    public virtual string FileName { get { return PartName; } }
    public virtual string TargetMode { get { return null; } }
    public virtual string SheetStart { get { return null; } }
    public virtual string SheetEnd { get { return null; } }
    public virtual string SheetPartName { get { return null; } }

    /// <summary>The relationship id the owner part uses for this part.</summary>
    internal string ReferenceID { get; set; }

    /// <summary>The parts this part refers to, by relationship number.</summary>
    internal SortedDictionary<int, OoXMLBase> Relations { get { return relations; } }

    /// <summary>Adds a relationship "rId{id}"; false when the id is taken.</summary>
    internal bool AddRelation(int id, OoXMLBase part)
    {
      // A taken number is refused and the part already stored under it is kept, so the caller must
      // choose another id.
      if (relations.ContainsKey(id))
        return false;
      relations.Add(id, part);
      return true;
    }

    /// <summary>
    /// No escaping happens here; callers pass text that is already escaped, as in
    /// Quote(Escape(name)).
    /// </summary>
    internal string Quote(string text)
    {
      return "\"" + text + "\"";
    }

    internal string Quote(long value)
    {
      // The invariant culture keeps the digits and minus sign the same whatever the thread's
      // culture; 3 gives "3" wrapped in double quotes.
      return "\"" + value.ToString(CultureInfo.InvariantCulture) + "\"";
    }

    internal static string Escape(string text)
    {
      // A null text becomes empty; SecurityElement.Escape then replaces <, >, &, " and ' with XML
      // entities so the text can sit inside elements and quoted attributes.
      return SecurityElement.Escape(text ?? "");
    }

    /// <summary>The DrawingML dash of a line style.</summary>
    internal static string GetLineDash(LineStyle style)
    {
      // Dash, Dot, DashDot and DashDotDot map to the DrawingML presets dash, sysDot, dashDot and
      // lgDashDotDot; every other style, Double included, becomes solid.
      string dash = style == LineStyle.Dash ? "dash" : style == LineStyle.Dot ? "sysDot" : style == LineStyle.DashDot ? "dashDot" :
        style == LineStyle.DashDotDot ? "lgDashDotDot" : "solid";
      // The element uses the a: prefix, so the XML it is put into must declare the DrawingML
      // namespace for that prefix.
      return "<a:prstDash val=\"" + dash + "\"/>";
    }

    internal static string Str(float value)
    {
      // At most two decimals, no trailing zeros and a '.' point in every culture: 10.0 gives "10"
      // and 10.5 gives "10.5".
      return value.ToString("0.##", CultureInfo.InvariantCulture);
    }

    /// <summary>Writes a part file (UTF-8, no BOM) under the export's temp folder.</summary>
    internal static void WriteFile(OOExportBase export, string partName, string text)
    {
      // The leading '/' of part names is trimmed because Path.Combine returns a rooted second path
      // unchanged, which would drop the temp folder.
      string path = Path.Combine(export.TempFolder, partName.TrimStart('/'));
      // Makes any missing folders of the part, such as xl or xl/_rels, before the write.
      Directory.CreateDirectory(Path.GetDirectoryName(path));
      // UTF8Encoding(false) leaves out the byte-order mark; the XML header already names UTF-8.
      File.WriteAllText(path, text, new UTF8Encoding(false));
    }

    /// <summary>The relationships file of a part, from its relations: rId{n} -> the target's
    /// file name relative to this part's folder.</summary>
    internal string RelationsXml()
    {
      StringBuilder sb = new StringBuilder();
      sb.Append(OoXMLStrings.XmlHeader);
      sb.Append(OoXMLStrings.c_strRelationsRelationsTagHdr);
      // The part's own folder with '/' separators, e.g. "xl" for "xl/workbook.xml" and "" for a
      // part at the package root; Path.GetDirectoryName may give '\' separators, hence the
      // Replace.
      string folder = Path.GetDirectoryName(FileName.TrimStart('/')).Replace('\\', '/');
      foreach (KeyValuePair<int, OoXMLBase> r in relations)
      {
        // The Type attribute takes the target's ContentType, which in these classes holds the
        // relationship type URI.
        sb.Append("<Relationship Id=\"rId" + r.Key + "\" Type=\"" + r.Value.ContentType + "\" Target=\"" +
          RelativeTarget(folder, r.Value.FileName.TrimStart('/')) + "\"/>");
      }
      sb.Append("</Relationships>");
      return sb.ToString();
    }

    private static string RelativeTarget(string folder, string target)
    {
      // A part at the package root can point at every target by its full package path.
      if (folder == "")
        return target;
      string[] from = folder.Split('/');
      string[] to = target.Split('/');
      int common = 0;
      // Counts the folders both paths share; the target's last segment is its file name and is
      // never compared. Example: folder "xl/worksheets" and target "xl/media/image1.png" share one
      // folder, so one "../" follows and then "media/image1.png", giving "../media/image1.png".
      while (common < from.Length && common < to.Length - 1 && from[common] == to[common])
        common++;
      StringBuilder sb = new StringBuilder();
      // One "../" for each folder of the source that is not shared, e.g. from "xl" to
      // "docProps/core.xml" gives "../docProps/core.xml".
      for (int i = common; i < from.Length; i++)
        sb.Append("../");
      for (int i = common; i < to.Length; i++)
        sb.Append(to[i]).Append(i < to.Length - 1 ? "/" : "");
      return sb.ToString();
    }

    /// <summary>Writes this part's relationships to {folder}/_rels/{name}.rels.</summary>
    internal void WriteRelations(OOExportBase export)
    {
      string name = FileName.TrimStart('/');
      string folder = Path.GetDirectoryName(name).Replace('\\', '/');
      // The .rels file sits in a _rels folder beside the part and adds ".rels" to its file name:
      // "xl/workbook.xml" gives "xl/_rels/workbook.xml.rels" and a root part "a.xml" gives
      // "_rels/a.xml.rels".
      WriteFile(export, (folder == "" ? "" : folder + "/") + "_rels/" + Path.GetFileName(name) + ".rels", RelationsXml());
    }
  }

  /// <summary>Folder names and fixed texts of the packages.</summary>
  internal static class OoXMLStrings
  {
    /// <summary>
    /// Ends with a newline, so the root element starts on the second line of every part.
    /// </summary>
    public const string XmlHeader = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n";
    public const string c_strRelationsRelationsTagHdr = "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">";
    /// <summary>
    /// These paths start at the package root with '/', unlike the PartName values of the parts
    /// above, which have none.
    /// </summary>
    public const string c_strPresDir = "/ppt";
    public const string strPresRelsDir = "/ppt/_rels";
    public const string strPresSlidesDir = "/ppt/slides";
    public const string strMediaDir = "/media";
    public const string strSlideLayoutsDir = "/ppt/slideLayouts";
    public const string strSlideLayoutsRelsDir = "/ppt/slideLayouts/_rels";
    public const string strSlideMastersDir = "/ppt/slideMasters";
    public const string strSlideMastersRelsDir = "/ppt/slideMasters/_rels";
    public const string strThemesDir = "/ppt/theme";
    public const string strDocThumbNailsDir = "/docProps";
  }

  /// <summary>docProps/core.xml.</summary>
  internal class OoXMLCoreDocumentProperties : OoXMLBase
  {
    public override string ContentType { get { return "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties"; } }
    public override string RelationType { get { return "application/vnd.openxmlformats-package.core-properties+xml"; } }
    /// <summary>
    /// Like the other part names here it has no leading slash; WriteFile places it under the temp
    /// folder as given.
    /// </summary>
    public override string PartName { get { return "docProps/core.xml"; } }

    internal void Write(OOExportBase export)
    {
      Report report = export.Report;
      // One UTC time serves both created and modified, in the W3CDTF form with a literal T and Z;
      // the invariant culture keeps Gregorian digits and ':' separators.
      string now = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
      // The title is the report's file name without folder and extension, escaped; it is empty
      // when there is no report or no file name.
      WriteFile(export, PartName, OoXMLStrings.XmlHeader +
        "<cp:coreProperties xmlns:cp=\"http://schemas.openxmlformats.org/package/2006/metadata/core-properties\" " +
        "xmlns:dc=\"http://purl.org/dc/elements/1.1/\" xmlns:dcterms=\"http://purl.org/dc/terms/\" " +
        "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">" +
        "<dc:title>" + Escape(report == null ? "" : Path.GetFileNameWithoutExtension(report.FileName ?? "")) + "</dc:title>" +
        "<dc:creator>FastReport</dc:creator>" +
        "<dcterms:created xsi:type=\"dcterms:W3CDTF\">" + now + "</dcterms:created>" +
        "<dcterms:modified xsi:type=\"dcterms:W3CDTF\">" + now + "</dcterms:modified>" +
        "</cp:coreProperties>");
    }

    /// <summary>
    /// Save only calls Write.
    /// </summary>
    internal void Save(OOExportBase export) { Write(export); }
  }

  /// <summary>docProps/app.xml of a workbook.</summary>
  internal class OoXMLApplicationProperties : OoXMLBase
  {
    public override string ContentType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties"; } }
    public override string RelationType { get { return "application/vnd.openxmlformats-officedocument.extended-properties+xml"; } }
    public override string PartName { get { return "docProps/app.xml"; } }

    internal void Write(Excel2007Export export)
    {
      WriteFile(export, PartName, OoXMLStrings.XmlHeader +
        "<Properties xmlns=\"http://schemas.openxmlformats.org/officeDocument/2006/extended-properties\">" +
        "<Application>FastReport</Application></Properties>");
    }
  }

  /// <summary>xl/workbook.xml: the list of sheets.</summary>
  internal class OoXMLWorkbook : OoXMLBase
  {
    /// <summary>
    /// The list order is the sheet order of the workbook and fixes both the sheetId and the
    /// ReferenceID numbers.
    /// </summary>
    private List<OoXMLSheet> sheets = new List<OoXMLSheet>();

    public override string ContentType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument"; } }
    public override string RelationType { get { return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml"; } }
    public override string PartName { get { return "xl/workbook.xml"; } }

    internal List<OoXMLSheet> PackedSheets { get { return sheets; } }

    internal void AddSheet(OoXMLSheet sheet)
    {
      sheets.Add(sheet);
      // The id comes from the list size after the add, so the first sheet gets "rIdSheet1" and the
      // second "rIdSheet2"; it stays unique as long as sheets are only added here.
      sheet.ReferenceID = "rIdSheet" + sheets.Count;
    }

    internal void Write(Excel2007Export export)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append(OoXMLStrings.XmlHeader);
      sb.Append("<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" " +
        "xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets>");
      // sheetId counts from 1 in list order, the same numbering as ReferenceID.
      int id = 1;
      foreach (OoXMLSheet sheet in sheets)
      {
        sb.Append("<sheet name=" + Quote(Escape(sheet.SheetName)) + " sheetId=" + Quote(id++) + " r:id=" + Quote(sheet.ReferenceID) + "/>");
      }
      sb.Append("</sheets></workbook>");
      WriteFile(export, PartName, sb.ToString());
    }
  }

  /// <summary>xl/styles.xml: one cell format per matrix style of every sheet, after the default format 0.</summary>
  internal class OoXMLDocumentStyles : OoXMLBase
  {
    /// <summary>
    /// Style i of this list becomes font i + 1, border i + 1 and cell format i + 1, since entry 0
    /// of each is the default.
    /// </summary>
    private List<ExportIEMStyle> styles = new List<ExportIEMStyle>();

    public override string ContentType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles"; } }
    public override string RelationType { get { return "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml"; } }
    /// <summary>
    /// Only the file name; Write prefixes "xl/" when it writes the file.
    /// </summary>
    public override string PartName { get { return "styles.xml"; } }

    /// <summary>Adds the styles of a sheet's matrix; returns the number of styles so far (the next sheet's offset).</summary>
    internal int GetStyleCountFromSheet(OoXMLSheet sheet)
    {
      // Appends every matrix style, repeated ones too, and returns the running total. Example: a
      // first sheet with 5 styles returns 5 and a second with 3 returns 8, so the second sheet's
      // style j is cell format 5 + j + 1.
      for (int i = 0; i < sheet.Matrix.StylesCount; i++)
        styles.Add(sheet.Matrix.GetStyle(i));
      return styles.Count;
    }

    private static string Rgb(Color c)
    {
      // The alpha byte is always written as FF, so the colour itself is opaque; red gives
      // "FFFF0000".
      return "FF" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
    }

    private static string BorderSide(string name, bool on, BorderLine line)
    {
      // A side that is off still gets an empty element, so every border keeps all four sides in
      // order.
      if (!on)
        return "<" + name + "/>";
      // A width above 1.5 is medium, else thin; Dash, Dot and Double then replace that by dashed,
      // dotted or double, so a 2-wide dotted line is dotted and a 2-wide DashDot line stays
      // medium.
      string style = line.Width > 1.5f ? "medium" : "thin";
      if (line.Style == LineStyle.Dash) style = "dashed";
      else if (line.Style == LineStyle.Dot) style = "dotted";
      else if (line.Style == LineStyle.Double) style = "double";
      return "<" + name + " style=\"" + style + "\"><color rgb=\"" + Rgb(line.Color) + "\"/></" + name + ">";
    }

    internal void Write(Excel2007Export export)
    {
      // Entry 0 of each list is the default that format 0 points at: Arial 10, no fill, no border
      // lines.
      StringBuilder fonts = new StringBuilder("<font><sz val=\"10\"/><name val=\"Arial\"/></font>");
      // The first two fills, none and gray125, are the pair spreadsheet readers reserve; solid
      // fills therefore start at index 2.
      StringBuilder fills = new StringBuilder("<fill><patternFill patternType=\"none\"/></fill><fill><patternFill patternType=\"gray125\"/></fill>");
      StringBuilder borders = new StringBuilder("<border><left/><right/><top/><bottom/><diagonal/></border>");
      StringBuilder xfs = new StringBuilder("<xf numFmtId=\"0\" fontId=\"0\" fillId=\"0\" borderId=\"0\" xfId=\"0\"/>");
      // The next free fill index; only styles with a visible fill use one.
      int fillCount = 2;
      for (int i = 0; i < styles.Count; i++)
      {
        ExportIEMStyle s = styles[i];
        // Bold, italic, underline and strikeout each add their own flag element; the size is
        // written in points.
        fonts.Append("<font>" + ((s.Font.Style & FontStyle.Bold) != 0 ? "<b/>" : "") + ((s.Font.Style & FontStyle.Italic) != 0 ? "<i/>" : "") +
          ((s.Font.Style & FontStyle.Underline) != 0 ? "<u/>" : "") + ((s.Font.Style & FontStyle.Strikeout) != 0 ? "<strike/>" : "") +
          "<sz val=\"" + Str(s.Font.SizeInPoints) + "\"/><color rgb=\"" + Rgb(s.TextColor) + "\"/><name val=" + Quote(Escape(s.Font.Name)) + "/></font>");
        int fillId = 0;
        // A fully transparent fill (alpha 0) gets no fill entry and uses fill 0. Example: styles
        // red, transparent, blue give fill ids 2, 0, 3 and a final fillCount of 4.
        if (s.FillColor.A != 0)
        {
          fills.Append("<fill><patternFill patternType=\"solid\"><fgColor rgb=\"" + Rgb(s.FillColor) + "\"/><bgColor indexed=\"64\"/></patternFill></fill>");
          fillId = fillCount++;
        }
        BorderLines lines = s.Border.Lines;
        borders.Append("<border>" + BorderSide("left", (lines & BorderLines.Left) != 0, s.Border.LeftLine) +
          BorderSide("right", (lines & BorderLines.Right) != 0, s.Border.RightLine) +
          BorderSide("top", (lines & BorderLines.Top) != 0, s.Border.TopLine) +
          BorderSide("bottom", (lines & BorderLines.Bottom) != 0, s.Border.BottomLine) + "<diagonal/></border>");
        // Center, Right and Justify map by name and anything else is left; vertically Center and
        // Bottom map by name and anything else is top.
        string h = s.HAlign == HorzAlign.Center ? "center" : s.HAlign == HorzAlign.Right ? "right" : s.HAlign == HorzAlign.Justify ? "justify" : "left";
        string v = s.VAlign == VertAlign.Center ? "center" : s.VAlign == VertAlign.Bottom ? "bottom" : "top";
        // fontId and borderId are i + 1 because each style added exactly one font and one border
        // after the defaults, while fillId may be the shared 0.
        xfs.Append("<xf numFmtId=\"0\" fontId=\"" + (i + 1) + "\" fillId=\"" + fillId + "\" borderId=\"" + (i + 1) +
          "\" xfId=\"0\" applyFont=\"1\" applyFill=\"1\" applyBorder=\"1\" applyAlignment=\"1\"><alignment horizontal=\"" + h +
          "\" vertical=\"" + v + "\"" + (s.WordWrap ? " wrapText=\"1\"" : "") + "/></xf>");
      }
      // The counts match what was appended: styles + 1 fonts, borders and cell formats, and
      // fillCount fills.
      WriteFile(export, "xl/" + PartName, OoXMLStrings.XmlHeader +
        "<styleSheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\">" +
        "<fonts count=\"" + (styles.Count + 1) + "\">" + fonts + "</fonts>" +
        "<fills count=\"" + fillCount + "\">" + fills + "</fills>" +
        "<borders count=\"" + (styles.Count + 1) + "\">" + borders + "</borders>" +
        "<cellStyleXfs count=\"1\"><xf numFmtId=\"0\" fontId=\"0\" fillId=\"0\" borderId=\"0\"/></cellStyleXfs>" +
        "<cellXfs count=\"" + (styles.Count + 1) + "\">" + xfs + "</cellXfs>" +
        "<cellStyles count=\"1\"><cellStyle name=\"Normal\" xfId=\"0\" builtinId=\"0\"/></cellStyles>" +
        "</styleSheet>");
    }
  }

  /// <summary>xl/sharedStrings.xml: each distinct text once.</summary>
  internal class OoXMLSharedStringTable : OoXMLBase
  {
    /// <summary>
    /// The list keeps table order and the dictionary finds a text's position; both grow together,
    /// so index[strings[i]] is i.
    /// </summary>
    private List<string> strings = new List<string>();
    private Dictionary<string, int> index = new Dictionary<string, int>();

    public override string ContentType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings"; } }
    public override string RelationType { get { return "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml"; } }
    public override string PartName { get { return "sharedStrings.xml"; } }

    /// <summary>The index of the text in the table (added when new); value is the cell's value.</summary>
    internal int Add(string text, object value)
    {
      int i;
      // A repeated text returns its first index, so "A", "B", "A" give 0, 1, 0.
      if (!index.TryGetValue(text, out i))
      {
        i = strings.Count;
        strings.Add(text);
        index.Add(text, i);
      }
      return i;
    }

    internal void Write(Excel2007Export export)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append(OoXMLStrings.XmlHeader);
      sb.Append("<sst xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" count=\"" + strings.Count +
        "\" uniqueCount=\"" + strings.Count + "\">");
      // xml:space="preserve" keeps leading and trailing spaces of each text; the text itself is
      // escaped.
      foreach (string s in strings)
        sb.Append("<si><t xml:space=\"preserve\">" + Escape(s) + "</t></si>");
      sb.Append("</sst>");
      WriteFile(export, "xl/" + PartName, sb.ToString());
    }
  }

  /// <summary>The hyperlinks of the cells: the sheet's hyperlinks element and its external relationships.</summary>
  internal class OoXMLSharedURLTable : OoXMLBase
  {
    /// <summary>
    /// Parallel lists: refs[i] is the cell of urls[i], kept in the order links are added.
    /// </summary>
    private List<string> refs = new List<string>();
    private List<string> urls = new List<string>();

    internal int Count { get { return urls.Count; } }

    /// <summary>A link of the cell at a zero-based column and row.</summary>
    internal void Add(int column, int row, string url)
    {
      // Stored as "column:row", e.g. "2:4", and split again in Hyperlinks.
      refs.Add(column + ":" + row);
      urls.Add(url);
    }

    internal string Hyperlinks(Excel2007Export export)
    {
      StringBuilder sb = new StringBuilder("<hyperlinks>");
      for (int i = 0; i < urls.Count; i++)
      {
        string[] p = refs[i].Split(':');
        // The row is passed with one added and the column as stored; the id rIdUrl{i+1} matches
        // the one Relationships gives the same link, e.g. the third link is rIdUrl3 in both.
        sb.Append("<hyperlink ref=" + export.GetQuotedCellAddress(int.Parse(p[0]), int.Parse(p[1]) + 1) + " r:id=\"rIdUrl" + (i + 1) + "\"/>");
      }
      sb.Append("</hyperlinks>\n");
      return sb.ToString();
    }

    internal string Relationships()
    {
      StringBuilder sb = new StringBuilder();
      // Each link is an external relationship whose target is the escaped URL, numbered from 1 in
      // add order.
      for (int i = 0; i < urls.Count; i++)
        sb.Append("<Relationship Id=\"rIdUrl" + (i + 1) + "\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink\" Target=" +
          Quote(Escape(urls[i])) + " TargetMode=\"External\"/>");
      return sb.ToString();
    }
  }
}
