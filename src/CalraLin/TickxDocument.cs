/*
 * Converts a receipt-style layout between this in-memory model and XML text. Save writes a "Tickx"
 * root with document attributes and lists of columns, parameters, functions and expressions, then
 * the sections Title, Header, Data, Summary and Footer, then an optional Script element. Load
 * reads the same shape back and fills a default wherever an attribute is missing. Each writer has
 * a matching reader (SaveSection/LoadSection, SaveItem/LoadItem, SaveFormat/LoadFormat,
 * SaveValue/LoadValue), and the Attr, Int and Bool helpers do every attribute read. Save also
 * overwrites the Version field.
 */
using System.Globalization;
using System.Xml.Linq;

namespace CalraLin;

/// <summary>TICKX-sjablooninformatie.</summary>
public sealed class TickxDocument
{
    /// <summary>
    /// Highest version Load accepts. A file whose Version attribute is larger makes Load throw.
    /// </summary>
    public const int CurrentVersion = 2;
    /// <summary>
    /// Save recomputes this field and Load overwrites it, so a value assigned by hand is not
    /// written as it stands.
    /// </summary>
    public int Version = CurrentVersion;
    public string? Name;
    /// <summary>
    /// Load uses the same defaults of 48 and 576 when the attribute is absent. With FontA's 12 dots
    /// per character, 48 columns take 576 dots.
    /// </summary>
    public int Columns = 48;
    public int DotsPerLine = 576;
    /// <summary>
    /// This default applies only to new objects. Load assigns the attribute value directly, so a
    /// file without DataSource loads as null, and Save writes null back as "".
    /// </summary>
    public string? DataSource = "LIGNES_V";
    /// <summary>
    /// Written only as the Filter child of the Data element, and only the Data section's filter is
    /// read back.
    /// </summary>
    public TickxValueRef? DataFilter;
    public TickxSection Title = new();
    /// <summary>Titelband vóór de bovenkop of onderaan deze.</summary>
    public bool TitleBeforeHeader = true;
    public TickxSection Header = new();
    public TickxSection Data = new();
    public TickxSection Summary = new();
    public TickxSection Footer = new();
    /// <summary>
    /// These collections are readonly, so Load fills them by appending.
    /// </summary>
    public readonly List<TickxDataInfo> DataColumns = new();
    public readonly List<TickxDataInfo> Parameters = new();
    public readonly List<string> Functions = new();
    public readonly List<TickxExpressionInfo> Expressions = new();
    /// <summary>
    /// Stored as the base64 text of the Script element, with ScriptSha256 as its attribute. Load
    /// restores both only when that text is non-empty.
    /// </summary>
    public byte[]? ScriptAssembly;
    public string? ScriptSha256;
    /// <summary>false = FontA, 12 dots per teken. true = FontB, 9 dots per teken.</summary>
    public bool FontB;

    /// <summary>
    /// For example, FontB false gives 12 dots per character.
    /// </summary>
    public int DotsPerChar => FontB ? 9 : 12;

    public string Save()
    {
        // Writes version 2 only when the document uses a title, a summary, a title placed after
        // the header or FontB. Otherwise it writes 1.
        Version = Title.Lines.Count > 0 || Summary.Lines.Count > 0 || !TitleBeforeHeader || FontB
            ? CurrentVersion : 1;
        var root = new XElement("Tickx",
            new XAttribute("Version", Version), new XAttribute("Name", Name ?? ""),
            new XAttribute("Columns", Columns), new XAttribute("DotsPerLine", DotsPerLine),
            new XAttribute("DataSource", DataSource ?? ""));
        // Written only when true, because Bool reads a missing attribute as false.
        if (FontB) root.Add(new XAttribute("FontB", true));
        root.Add(new XElement("DataColumns", DataColumns.ConvertAll(c =>
            new XElement("Column", new XAttribute("Name", c.Name), new XAttribute("Type", c.TypeName ?? "")))));
        root.Add(new XElement("Parameters", Parameters.ConvertAll(p =>
            new XElement("Parameter", new XAttribute("Name", p.Name), new XAttribute("Type", p.TypeName ?? "")))));
        root.Add(new XElement("Functions", Functions.ConvertAll(f => new XElement("Function", new XAttribute("Name", f)))));
        root.Add(new XElement("Expressions", Expressions.ConvertAll(x =>
            new XElement("Expression", new XAttribute("Id", x.Id), new XAttribute("Object", x.ObjectName ?? ""),
                new XAttribute("Source", x.Source ?? "")))));
        // An empty title is not written. BeforeHeader is written only as false and only inside
        // Title, and Load treats its absence as true.
        if (Title.Lines.Count > 0)
        {
            var title = SaveSection("Title", Title, null);
            if (!TitleBeforeHeader) title.Add(new XAttribute("BeforeHeader", false));
            root.Add(title);
        }
        // Header, Data and Footer are always written, even when they have no lines.
        root.Add(SaveSection("Header", Header, null));
        root.Add(SaveSection("Data", Data, DataFilter));
        if (Summary.Lines.Count > 0) root.Add(SaveSection("Summary", Summary, null));
        root.Add(SaveSection("Footer", Footer, null));
        if (ScriptAssembly is not null)
            root.Add(new XElement("Script",
                new XAttribute("Sha256", ScriptSha256 ?? ""),
                Convert.ToBase64String(ScriptAssembly)));
        return new XDocument(new XDeclaration("1.0", "utf-8", null), root).ToString();
    }

    /// <summary>
    /// Puts the optional Filter first, then one Line element per line. Blank is written only above
    /// 0, which matches Load's default of 0.
    /// </summary>
    private static XElement SaveSection(string name, TickxSection s, TickxValueRef? filter)
    {
        var el = new XElement(name);
        if (filter is not null) el.Add(SaveValue("Filter", filter));
        foreach (var l in s.Lines)
        {
            var le = new XElement("Line");
            if (l.BlankLinesBefore > 0) le.Add(new XAttribute("Blank", l.BlankLinesBefore));
            foreach (var i in l.Items) le.Add(SaveItem(i));
            el.Add(le);
        }
        return el;
    }

    /// <summary>
    /// Builds the element for the item's concrete type, then moves the shared attributes Name, Col,
    /// Width and Align in front of the type-specific ones.
    /// </summary>
    private static XElement SaveItem(TickxItem item)
    {
        XElement e;
        switch (item)
        {
            case TickxText t:
                e = new XElement("Text");
                SaveFlag(e, "Bold", t.Bold); SaveFlag(e, "Underline", t.Underline);
                SaveFlag(e, "Red", t.Red); SaveFlag(e, "DoubleWidth", t.DoubleWidth);
                SaveFlag(e, "DoubleHeight", t.DoubleHeight); SaveFlag(e, "WordWrap", t.WordWrap);
                SaveFlag(e, "CanShrink", t.CanShrink);
                e.Add(new XAttribute("MaxLines", t.MaxLines));
                // MinLines is written only above 0, the value load reads for a missing MinLines.
                if (t.MinLines > 0) e.Add(new XAttribute("MinLines", t.MinLines));
                SaveFlag(e, "HideZeros", t.HideZeros);
                if (!string.IsNullOrEmpty(t.HideValue)) e.Add(new XAttribute("HideValue", t.HideValue));
                if (!string.IsNullOrEmpty(t.NullValue)) e.Add(new XAttribute("NullValue", t.NullValue));
                // Stored as a one-character string, and Load takes its first character. A zero
                // character means no fill and is not written.
                if (t.FillChar != 0) e.Add(new XAttribute("FillChar", t.FillChar.ToString()));
                foreach (var f in t.Formats) e.Add(SaveFormat(f));
                // Parts keep their order. Each part becomes either a Value reference or a Literal,
                // and a null literal is written as empty text.
                foreach (var p in t.Parts)
                    if (p.Value is not null) e.Add(SaveValue("Value", p.Value));
                    else e.Add(new XElement("Literal", new XAttribute("Text", p.Literal ?? "")));
                break;
            case TickxBarcode b:
                e = new XElement("Barcode", new XAttribute("Kind", b.Kind), new XAttribute("ShowText", b.ShowText),
                    new XAttribute("HeightDots", b.HeightDots), new XAttribute("ModuleWidth", b.ModuleWidth),
                    new XAttribute("QrModuleSize", b.QrModuleSize), new XAttribute("QrErrorCorrection", b.QrErrorCorrection.ToString()));
                if (b.Value is not null) e.Add(SaveValue("Value", b.Value));
                else e.Add(new XElement("Literal", new XAttribute("Text", b.Literal ?? "")));
                break;
            case TickxImage img:
                // Images take two forms. An inline image has fixed WidthDots and HeightDots and
                // base64 pixel data as its content. A bound image has a Value reference and
                // maximum sizes.
                e = img.Value is null
                    ? new XElement("Image", new XAttribute("WidthDots", img.WidthDots), new XAttribute("HeightDots", img.HeightDots), Convert.ToBase64String(img.Data ?? []))
                    : new XElement("Image", new XAttribute("MaxWidthDots", img.MaxWidthDots),
                        new XAttribute("MaxHeightDots", img.MaxHeightDots), SaveValue("Value", img.Value));
                break;
            // Any item type other than the three handled here throws, so a new item type needs its
            // own case here and in LoadItem.
            default: throw new NotSupportedException(item.GetType().Name);
        }
        var attrs = new List<object?>
        {
            new XAttribute("Name", item.Name ?? ""), new XAttribute("Col", item.Col),
            new XAttribute("Width", item.Width), new XAttribute("Align", item.Align)
        };
        attrs.AddRange(e.Attributes());
        // ReplaceAttributes rebuilds the attribute list in this order. Align is written as the
        // enum name, which Load parses with Enum.Parse.
        e.ReplaceAttributes(attrs);
        return e;
    }

    /// <summary>
    /// The numeric kinds always write UseLocale and add the explicit number settings only when it
    /// is false. Custom writes its format string and Boolean writes its two texts. Any other kind
    /// writes Kind alone.
    /// </summary>
    private static XElement SaveFormat(TickxFormat f)
    {
        var e = new XElement("Format", new XAttribute("Kind", f.Kind));
        switch (f.Kind)
        {
            case TickxFormatKind.Number:
            case TickxFormatKind.Currency:
            case TickxFormatKind.Percent:
                e.Add(new XAttribute("UseLocale", f.UseLocale));
                if (!f.UseLocale)
                    e.Add(new XAttribute("DecimalDigits", f.DecimalDigits), new XAttribute("DecimalSeparator", f.DecimalSeparator ?? ""),
                        new XAttribute("GroupSeparator", f.GroupSeparator ?? ""), new XAttribute("CurrencySymbol", f.CurrencySymbol ?? ""),
                        new XAttribute("PercentSymbol", f.PercentSymbol ?? ""),
                        new XAttribute("PositivePattern", f.PositivePattern), new XAttribute("NegativePattern", f.NegativePattern));
                break;
            case TickxFormatKind.Custom: e.Add(new XAttribute("Format", f.Format ?? "")); break;
            case TickxFormatKind.Boolean: e.Add(new XAttribute("TrueText", f.TrueText ?? ""), new XAttribute("FalseText", f.FalseText ?? "")); break;
        }
        return e;
    }

    /// <summary>
    /// An Expression reference is written with its Id and any other kind with its Name. LoadValue
    /// reads both, with -1 for a missing Id.
    /// </summary>
    private static XElement SaveValue(string name, TickxValueRef v)
    {
        var e = new XElement(name, new XAttribute("Kind", v.Kind));
        if (v.Kind == TickxValueKind.Expression) e.Add(new XAttribute("Id", v.ExpressionId));
        else e.Add(new XAttribute("Name", v.Name ?? ""));
        return e;
    }

    private static void SaveFlag(XElement e, string n, bool b)
    { if (b) e.Add(new XAttribute(n, true)); }

    /// <summary>
    /// Throws FormatException when the root is not named Tickx or its Version is above
    /// CurrentVersion. A missing Version counts as 1, and malformed XML fails inside
    /// XDocument.Parse.
    /// </summary>
    public static TickxDocument Load(string xml)
    {
        var root = XDocument.Parse(xml).Root
                   ?? throw new FormatException(Localization.Texts.Pick("Keine TICKX-Datei.", "Not a TICKX file.", "Geen TICKX-bestand.", "Ce n'est pas un fichier TICKX."));
        if (root.Name.LocalName != "Tickx")
            throw new FormatException(Localization.Texts.Pick("Keine TICKX-Datei.", "Not a TICKX file.", "Geen TICKX-bestand.", "Ce n'est pas un fichier TICKX."));
        var doc = new TickxDocument
        {
            Version = Int(root, "Version", 1)
        };
        // Version is checked before any other field is read, so a newer file is rejected without
        // being partly loaded.
        if (doc.Version > CurrentVersion)
            throw new FormatException(
                Localization.Texts.Pick("TICKX-Version nicht unterstützt: ", "Unsupported TICKX version: ",
                    "Niet-ondersteunde TICKX-versie: ", "Version TICKX non supportée : ") + doc.Version);
        doc.Name = Attr(root, "Name"); doc.Columns = Int(root, "Columns", 48); doc.DotsPerLine = Int(root, "DotsPerLine", 576);
        doc.DataSource = Attr(root, "DataSource");
        doc.FontB = Bool(root, "FontB");
        // Sections yields nothing when the container element is missing, so older or minimal files
        // load with empty lists.
        foreach (var c in Sections(root, "DataColumns", "Column"))
            doc.DataColumns.Add(new TickxDataInfo { Name = Attr(c, "Name"), TypeName = Attr(c, "Type") });
        foreach (var p in Sections(root, "Parameters", "Parameter"))
            doc.Parameters.Add(new TickxDataInfo { Name = Attr(p, "Name"), TypeName = Attr(p, "Type") });
        // A Function element without a Name adds null to the list.
        foreach (var f in Sections(root, "Functions", "Function")) doc.Functions.Add(Attr(f, "Name")!);
        foreach (var x in Sections(root, "Expressions", "Expression"))
            doc.Expressions.Add(new TickxExpressionInfo { Id = Int(x, "Id", -1), ObjectName = Attr(x, "Object"), Source = Attr(x, "Source") });
        var title = root.Element("Title");
        doc.Title = LoadSection(title, out _);
        // True unless a Title element exists and carries BeforeHeader, whose value then decides.
        doc.TitleBeforeHeader = title?.Attribute("BeforeHeader") is null || Bool(title, "BeforeHeader");
        doc.Header = LoadSection(root.Element("Header"), out _);
        // The filter of the Data section is the only one kept. The other sections discard theirs.
        doc.Data = LoadSection(root.Element("Data"), out doc.DataFilter);
        doc.Summary = LoadSection(root.Element("Summary"), out _);
        doc.Footer = LoadSection(root.Element("Footer"), out _);
        var script = root.Element("Script");
        // An empty Script element leaves both script fields null.
        if (script is not null && !string.IsNullOrEmpty(script.Value))
        {
            doc.ScriptAssembly = Convert.FromBase64String(script.Value);
            doc.ScriptSha256 = Attr(script, "Sha256");
        }
        return doc;
    }

    private static IEnumerable<XElement> Sections(XElement root, string container, string child)
    {
        var c = root.Element(container);
        return c?.Elements(child) ?? Array.Empty<XElement>();
    }

    /// <summary>
    /// A missing section element gives an empty section and a null filter. Every child element of a
    /// Line is loaded as an item, so an unknown element name makes LoadItem throw FormatException.
    /// </summary>
    private static TickxSection LoadSection(XElement? root, out TickxValueRef? filter)
    {
        filter = null;
        var s = new TickxSection();
        if (root is null) return s;
        var f = root.Element("Filter");
        if (f is not null) filter = LoadValue(f);
        foreach (var line in root.Elements("Line"))
        {
            var l = new TickxLine { BlankLinesBefore = Int(line, "Blank", 0) };
            foreach (var i in line.Elements()) l.Items.Add(LoadItem(i));
            s.Lines.Add(l);
        }
        return s;
    }

    private static TickxItem LoadItem(XElement e)
    {
        TickxItem item;
        switch (e.Name.LocalName)
        {
            case "Text":
                var t = new TickxText
                {
                    Bold = Bool(e, "Bold"), Underline = Bool(e, "Underline"), Red = Bool(e, "Red"),
                    DoubleWidth = Bool(e, "DoubleWidth"), DoubleHeight = Bool(e, "DoubleHeight"),
                    WordWrap = Bool(e, "WordWrap"), CanShrink = Bool(e, "CanShrink"),
                    MaxLines = Int(e, "MaxLines", 1), MinLines = Int(e, "MinLines", 0), HideZeros = Bool(e, "HideZeros"),
                    HideValue = Attr(e, "HideValue"), NullValue = Attr(e, "NullValue")
                };
                var fillChar = Attr(e, "FillChar");
                if (!string.IsNullOrEmpty(fillChar)) t.FillChar = fillChar[0];
                // Formats and parts are collected in document order. Other child elements are
                // ignored.
                foreach (var n in e.Elements())
                    if (n.Name.LocalName == "Format") t.Formats.Add(LoadFormat(n));
                    else if (n.Name.LocalName == "Value") t.Parts.Add(new TickxTextPart { Value = LoadValue(n) });
                    else if (n.Name.LocalName == "Literal") t.Parts.Add(new TickxTextPart { Literal = Attr(n, "Text") });
                item = t; break;
            case "Barcode":
                var b = new TickxBarcode
                {
                    Kind = Enum.Parse<TickxBarcodeKind>(Attr(e, "Kind")!), ShowText = Bool(e, "ShowText"),
                    HeightDots = Int(e, "HeightDots", 80), ModuleWidth = Int(e, "ModuleWidth", 2), QrModuleSize = Int(e, "QrModuleSize", 6),
                    QrErrorCorrection = Attr(e, "QrErrorCorrection") is { Length: > 0 } qrEc ? qrEc[0] : 'L'
                };
                var bv = e.Element("Value");
                if (bv is not null) b.Value = LoadValue(bv);
                else b.Literal = Attr(e.Element("Literal"), "Text");
                item = b; break;
            case "Image":
                var v = e.Element("Value");
                item = v is null
                    ? new TickxImage { WidthDots = Int(e, "WidthDots", 0), HeightDots = Int(e, "HeightDots", 0), Data = Convert.FromBase64String(e.Value ?? "") }
                    : new TickxImage { Value = LoadValue(v), MaxWidthDots = Int(e, "MaxWidthDots", 576), MaxHeightDots = Int(e, "MaxHeightDots", 576) };
                break;
            default: throw new FormatException(e.Name.LocalName);
        }
        item.Name = Attr(e, "Name");
        item.Col = Int(e, "Col", 0); item.Width = Int(e, "Width", 1);
        // A missing Align reads as Left.
        item.Align = Enum.Parse<TickxAlign>(Attr(e, "Align") ?? "Left");
        return item;
    }

    private static TickxFormat LoadFormat(XElement e) => new()
    {
        Kind = Enum.Parse<TickxFormatKind>(Attr(e, "Kind")!),
        UseLocale = e.Attribute("UseLocale") is null || Bool(e, "UseLocale"),
        DecimalDigits = Int(e, "DecimalDigits", 2),
        DecimalSeparator = Attr(e, "DecimalSeparator") ?? ".", GroupSeparator = Attr(e, "GroupSeparator") ?? ",",
        CurrencySymbol = Attr(e, "CurrencySymbol") ?? "€", PercentSymbol = Attr(e, "PercentSymbol") ?? "%",
        PositivePattern = Int(e, "PositivePattern", 0), NegativePattern = Int(e, "NegativePattern", 0), Format = Attr(e, "Format"),
        TrueText = Attr(e, "TrueText") ?? "True", FalseText = Attr(e, "FalseText") ?? "False"
    };

    private static TickxValueRef LoadValue(XElement e) => new()
    { Kind = Enum.Parse<TickxValueKind>(Attr(e, "Kind")!), Name = Attr(e, "Name"), ExpressionId = Int(e, "Id", -1) };

    private static string? Attr(XElement? e, string n) => e?.Attribute(n)?.Value;
    /// <summary>
    /// A missing or empty attribute gives the default. Any other text is parsed with the invariant
    /// culture and throws on a non-integer; for example Col="3" gives 3.
    /// </summary>
    private static int Int(XElement? e, string n, int d)
    { var v = Attr(e, n); return string.IsNullOrEmpty(v) ? d : int.Parse(v, CultureInfo.InvariantCulture); }
    /// <summary>
    /// A missing or empty attribute is false. Otherwise bool.Parse reads "true" or "false" in any
    /// letter case and throws on other text.
    /// </summary>
    private static bool Bool(XElement? e, string n)
    { var v = Attr(e, n); return !string.IsNullOrEmpty(v) && bool.Parse(v); }
}
