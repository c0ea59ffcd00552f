/*
 * Plain data classes describing a layout. Sections hold lines, and lines hold items placed by
 * column, width and alignment. The shown item types are text, barcode and image. A text is
 * assembled from parts that carry a literal or a value reference, together with formats and
 * styling flags.
 */
using System.Collections.Generic;
namespace CalraLin {
public sealed class TickxTextPart {
    public string Literal; public TickxValueRef Value;
    public TickxTextPart() { }
}

public abstract class TickxItem {
    public string Name; public int Col; public int Width; public TickxAlign Align;
    protected TickxItem() { }
}

public sealed class TickxText : TickxItem {
    public readonly System.Collections.Generic.List<TickxTextPart> Parts = new System.Collections.Generic.List<TickxTextPart>();
    public readonly System.Collections.Generic.List<TickxFormat> Formats = new System.Collections.Generic.List<TickxFormat>();
    public bool Bold; public bool Underline; public bool Red; public bool DoubleWidth;
    public bool DoubleHeight; public bool WordWrap; public bool CanShrink;
    /// <summary>
    /// MaxLines starts at 1 and MinLines at 0.
    /// </summary>
    public int MaxLines = 1; public int MinLines; public bool HideZeros;
    public string HideValue; public string NullValue; public char FillChar;
    public TickxText() { }
}

public sealed class TickxLine {
    /// <summary>
    /// Count of empty lines to emit ahead of this line's items.
    /// </summary>
    public int BlankLinesBefore;
    public readonly System.Collections.Generic.List<TickxItem> Items = new System.Collections.Generic.List<TickxItem>();
    public TickxLine() { }
}

public sealed class TickxSection {
    public readonly System.Collections.Generic.List<TickxLine> Lines = new System.Collections.Generic.List<TickxLine>();
    public TickxSection() { }
}

public sealed class TickxBarcode : TickxItem {
    public TickxBarcodeKind Kind; public string Literal; public TickxValueRef Value;
    /// <summary>
    /// Defaults are visible text, a height of 80 dots, a module width of 2 and a QR module size of
    /// 6.
    /// </summary>
    public bool ShowText = true; public int HeightDots = 80; public int ModuleWidth = 2;
    /// <summary>
    /// 'L' is the lowest of the standard QR error-correction levels.
    /// </summary>
    public int QrModuleSize = 6; public char QrErrorCorrection = 'L';
    public TickxBarcode() { }
}

public sealed class TickxImage : TickxItem {
    /// <summary>
    /// The image can come from raw bytes in Data or through a value reference. Any size left unset
    /// stays at 0.
    /// </summary>
    public int WidthDots; public int HeightDots; public byte[] Data; public TickxValueRef Value;
    public int MaxWidthDots; public int MaxHeightDots;
    public TickxImage() { }
}

public sealed class TickxDataInfo { public string Name; public string TypeName; public TickxDataInfo() { } }
public sealed class TickxExpressionInfo { public int Id; public string Source; public string ObjectName; public TickxExpressionInfo() { } }
}
