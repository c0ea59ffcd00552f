/*
 * Builds a byte stream of printer commands for a receipt printer in memory; ToArray hands the
 * result to the caller. The constructor writes the start-up commands from the given
 * TickxPrinterCommands table, and each later call appends text lines, barcodes, QR codes, raster
 * images, cuts or drawer pulses in the order it is made. Text goes through the chosen code page
 * after typographic characters are mapped to ASCII. Barcode, QrCode and Image each set
 * justification and left margin, then reset both afterwards so later text lines print from the
 * left edge again.
 */
namespace CalraLin;

public sealed class EscPosBuilder
{
    public const byte StyleBold = 0x01;
    public const byte StyleUnderline = 0x02;
    public const byte StyleDoubleWidth = 0x04;
    public const byte StyleDoubleHeight = 0x08;
    public const byte StyleRed = 0x10;

    /// <summary>
    /// Holds every byte written so far; nothing is sent anywhere, and ToArray returns a copy, so it
    /// can be read at any point.
    /// </summary>
    private readonly System.IO.MemoryStream OutputBuffer;
    private readonly System.Text.Encoding CodePageEncoding;
    private readonly TickxPrinterCommands Commands;

    static EscPosBuilder()
    {
        // .NET Core kennt die Codeseiten (CP437, CP858, Windows-1252) erst nach Registrierung.
        System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
    }

    /// <summary>
    /// Calling any static member runs the static constructor first, which registers the code pages.
    /// </summary>
    public static void RegisterEncodings() { }

    public EscPosBuilder(int codePage, bool fontB, TickxPrinterCommands commands)
    {
        Commands = commands ?? throw new System.ArgumentNullException(nameof(commands));
        OutputBuffer = new System.IO.MemoryStream();
        // Nicht darstellbare Zeichen werden im jeweiligen Block gesondert ersetzt;
        // der Fallback verhindert Laufzeitausnahmen bei unerwarteten Zeichen.
        CodePageEncoding = System.Text.Encoding.GetEncoding(
            codePage,
            System.Text.EncoderFallback.ReplacementFallback,
            System.Text.DecoderFallback.ReplacementFallback);

        // Init, Init2, code table and font are written in this order before any content, so
        // everything that follows prints with the chosen code table and font.
        Write(commands.Init);
        Write(commands.Init2);
        Write(commands.CodeTable);
        Write(fontB ? commands.FontB : commands.FontA);
    }

    public byte[] ToArray() => OutputBuffer.ToArray();

    /// <summary>
    /// A null entry in the command table is skipped, so a printer without a given feature can leave
    /// that command null.
    /// </summary>
    private void Write(params byte[]? bytes)
    {
        if (bytes != null)
            OutputBuffer.Write(bytes, 0, bytes.Length);
    }

    /// <summary>
    /// Codepagezeichen (inkl. German. Umlaute) schreiben. Typografische Sonderzeichen
    /// wie v.a. Tausendertrennzeichen (Unicode) wird zeichenweise typografisch
    /// sinnvoll durch ein ASCII-Zeichen ersetzt, wenn es die Codepage nicht abdeckt
    /// (z. B. CP437) - sonst ersetzt sie der Encoder-Fallback durch '?'.
    /// </summary>
    private void WriteText(string text)
    {
        // Mapping runs before encoding so that typographic characters become ASCII look-alikes
        // instead of the '?' the replacement fallback would produce.
        byte[] bytes = CodePageEncoding.GetBytes(MapMissingChars(text));
        OutputBuffer.Write(bytes, 0, bytes.Length);
    }

    private static string MapMissingChars(string text)
    {
        // The builder is only created at the first character that needs replacing; text without
        // such characters is returned as the same string instance.
        System.Text.StringBuilder? sb = null;
        for (int i = 0; i < text.Length; i++)
        {
            string? rep;
            switch (text[i])
            {
                case '\u00A0': // geschütztes Leerzeichen
                case '\u2007': // figure space
                case '\u2009': // thin space
                case '\u202F': // narrow no-break
                    rep = " ";
                    break;
                case '‘':
                case '’':
                case '‚': rep = "'"; break;
                case '“':
                case '”':
                case '„': rep = "\""; break;
                case '–':
                case '—':
                case '−': rep = "-"; break;   // typografischer Strich/Minus -> Bindestrich
                // The ellipsis becomes a single '.', so the text keeps its length and column
                // alignment is preserved.
                case '…': rep = "."; break;
                default: rep = null; break;
            }
            // For "a–b", the dash at i = 1 creates the builder holding "a", then "-" and "b" are
            // appended, giving "a-b".
            if (rep != null && sb == null) sb = new System.Text.StringBuilder(text, 0, i, text.Length + 8);
            if (sb != null)
            {
                if (rep != null) sb.Append(rep);
                else sb.Append(text[i]);
            }
        }
        return sb == null ? text : sb.ToString();
    }

    public void NewLine(int count = 1)
    {
        for (int i = 0; i < count; i++)
            Write(Commands.LineFeed);
    }

    /// <summary>
    /// Only attributes that differ between the two styles produce commands. For example, going from
    /// Bold|DoubleWidth to DoubleHeight writes SizeDoubleHeight and BoldOff, and nothing for
    /// underline or red.
    /// </summary>
    private void SelectStyle(byte oldStyle, byte newStyle)
    {
        // Width and height are handled as one pair because a single size command sets both; any
        // change to either bit writes the command for the new combination.
        if ((oldStyle & (StyleDoubleWidth | StyleDoubleHeight)) != (newStyle & (StyleDoubleWidth | StyleDoubleHeight)))
        {
            switch (newStyle & (StyleDoubleWidth | StyleDoubleHeight))
            {
                case StyleDoubleWidth:
                    Write(Commands.SizeDoubleWidth);
                    break;
                case StyleDoubleHeight:
                    Write(Commands.SizeDoubleHeight);
                    break;
                case StyleDoubleWidth | StyleDoubleHeight:
                    Write(Commands.SizeDouble);
                    break;
                default:
                    Write(Commands.SizeNormal);
                    break;
            }
        }
        if ((oldStyle & StyleBold) != (newStyle & StyleBold))
            Write((newStyle & StyleBold) != 0 ? Commands.BoldOn : Commands.BoldOff);
        if ((oldStyle & StyleUnderline) != (newStyle & StyleUnderline))
            Write((newStyle & StyleUnderline) != 0 ? Commands.UnderlineOn : Commands.UnderlineOff);
        if ((oldStyle & StyleRed) != (newStyle & StyleRed))
            Write((newStyle & StyleRed) != 0 ? Commands.RedOn : Commands.RedOff);
    }

    /// <summary>
    /// One printed column of a line; a double-width character spans two cells, and the second one
    /// is marked as a continuation.
    /// </summary>
    public struct Cell
    {
        public char Char;
        public byte Style;
        public bool Continuation;   // zweite Spalte eines Doppel-Zeichens -> nicht ausgeben
    }

    public void WriteCells(Cell[] cells)
    {
        // Trailing blanks and '\0' cells are dropped unless they are underlined, because an
        // underlined space still prints a visible line. For example, "AB  " in plain style stops
        // at index 1, while an all-blank line leaves last at -1 and prints only the line feed.
        int last = cells.Length - 1;
        while (last >= 0 && !cells[last].Continuation && (cells[last].Char == ' ' || cells[last].Char == '\0') && (cells[last].Style & StyleUnderline) == 0)
            last--;

        byte current = 0;
        var sb = new System.Text.StringBuilder();
        for (int i = 0; i <= last; i++)
        {
            Cell cell = cells[i];
            if (cell.Continuation) continue;
            // Buffered text is flushed before each style change, so every run of characters is
            // encoded under the style that was active for it.
            if (cell.Style != current)
            {
                if (sb.Length > 0) { WriteText(sb.ToString()); sb.Clear(); }
                SelectStyle(current, cell.Style);
                current = cell.Style;
            }
            sb.Append(cell.Char == '\0' ? ' ' : cell.Char);
        }
        if (sb.Length > 0) WriteText(sb.ToString());
        // The style is returned to 0 at the end of every line, so each WriteCells call can start
        // from current = 0 without tracking what the printer state is.
        SelectStyle(current, 0);
        Write(Commands.LineFeed);
    }

    private void SelectJustification(TickxAlign align, int leftDots)
    {
        // The third byte is 1 for Center, 2 for Right and 0 for Left or any other value.
        Write(new[] { (byte)0x1B, (byte)0x61, align == TickxAlign.Center ? (byte)1 : align == TickxAlign.Right ? (byte)2 : (byte)0 });
        // The margin only applies to Left alignment; negative values become 0. The value is
        // written low byte first, so 300 dots gives the bytes 44 and 1.
        int n = align == TickxAlign.Left ? System.Math.Max(0, leftDots) : 0;
        Write(new byte[] { 0x1D, 0x4C, (byte)(n & 0xFF), (byte)(n >> 8) });
    }

    private void ResetLayout()
    {
        // This sets the margin to 0 and justification to left, the state that text lines in this
        // class assume.
        Write(new byte[] { 0x1D, 0x4C, 0, 0 });
        Write(new byte[] { 0x1B, 0x61, 0 });
    }

    public void Barcode(TickxBarcodeKind kind, string data, int heightDots, int moduleWidth, bool showText, TickxAlign align, int leftDots)
    {
        // QR content goes through QrCode instead. Empty data writes nothing at all, not even the
        // justification commands.
        if (kind == TickxBarcodeKind.Qr) throw new System.ArgumentException("kind");
        if (string.IsNullOrEmpty(data)) return;

        byte m = kind switch
        {
            TickxBarcodeKind.UpcA => 0x41,
            TickxBarcodeKind.Ean13 => 0x43,
            TickxBarcodeKind.Ean8 => 0x44,
            TickxBarcodeKind.Code39 => 0x45,
            TickxBarcodeKind.Itf => 0x46,
            TickxBarcodeKind.Codabar => 0x47,
            TickxBarcodeKind.Code93 => 0x48,
            _ => 0x49
        };
        // Data gets a "{B" prefix, and each literal '{' is doubled so it stays distinct from that
        // prefix. For example, "A{1" becomes "{BA{{1".
        if (m == 0x49) data = "{B" + data.Replace("{", "{{");   // Code Set B

        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(data);
        // The length is sent as a single byte, so the check applies to the final bytes, including
        // the prefix and doubled braces. Non-ASCII characters become '?' when encoded.
        if (bytes.Length > 255) throw new System.ArgumentException(Localization.Texts.Pick("Barcode zu lang.", "Barcode too long.", "Barcode te lang.", "Code-barres trop long."));

        SelectJustification(align, leftDots);
        // Height is clamped to 1–255 dots and module width to 2–6, so out-of-range values are
        // never passed on as a wrapped byte.
        Write(new byte[] { 0x1D, 0x68, (byte)System.Math.Clamp(heightDots, 1, 255) });
        Write(new byte[] { 0x1D, 0x77, (byte)System.Math.Clamp(moduleWidth, 2, 6) });
        Write(new byte[] { 0x1D, 0x48, (byte)(showText ? 2 : 0) });
        Write(new byte[] { 0x1D, 0x66, 0 });
        Write(new byte[] { 0x1D, 0x6B, m, (byte)bytes.Length });
        Write(bytes);
        ResetLayout();
    }

    public void QrCode(string data, int moduleSize, char errorCorrection, TickxAlign align, int leftDots)
    {
        if (string.IsNullOrEmpty(data)) return;

        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(data);
        // The store command's length field counts the three bytes 49, 80, 48 plus the data,
        // matching how the other commands here count the bytes after their two length bytes.
        int storeLength = bytes.Length + 3;
        // Only uppercase 'M', 'Q' and 'H' are recognised; 'L', lowercase letters and anything else
        // give '0'.
        byte ec = errorCorrection switch { 'M' => (byte)'1', 'Q' => (byte)'2', 'H' => (byte)'3', _ => (byte)'0' };

        SelectJustification(align, leftDots);
        Write(new byte[] { 0x1D, 0x28, 0x6B, 4, 0, 49, 65, 50, 0 });
        Write(new byte[] { 0x1D, 0x28, 0x6B, 3, 0, 49, 67, (byte)System.Math.Clamp(moduleSize, 1, 16) });
        Write(new byte[] { 0x1D, 0x28, 0x6B, 3, 0, 49, 69, ec });
        Write(new byte[] { 0x1D, 0x28, 0x6B, (byte)(storeLength & 0xFF), (byte)(storeLength >> 8), 49, 80, 48 });
        Write(bytes);
        Write(new byte[] { 0x1D, 0x28, 0x6B, 3, 0, 49, 81, 48 });
        ResetLayout();
    }

    /// <summary>Bilder/Logos ueber GS v 0 in Zeilenbloecken zu max. 128 Druckzeilen.</summary>
    public void Image(byte[] data, int widthDots, int heightDots, TickxAlign align, int leftDots)
    {
        if (data == null || widthDots <= 0 || heightDots <= 0) return;

        // Each row is packed at eight dots per byte, rounded up; a width of 300 dots gives 38
        // bytes per row.
        int xBytes = (widthDots + 7) / 8;
        SelectJustification(align, leftDots);
        // The image is sent in blocks of at most 128 rows, so a height of 300 becomes blocks of
        // 128, 128 and 44 rows.
        for (int y = 0; y < heightDots; y += 128)
        {
            int rows = System.Math.Min(128, heightDots - y);
            Write(new byte[] { 0x1D, 0x76, 0x30, 0, (byte)(xBytes & 0xFF), (byte)(xBytes >> 8), (byte)(rows & 0xFF), (byte)(rows >> 8) });
            // Data must hold at least xBytes × heightDots bytes laid out row by row; a shorter
            // array makes MemoryStream.Write throw partway through, with earlier blocks already
            // written.
            OutputBuffer.Write(data, y * xBytes, rows * xBytes);
        }
        ResetLayout();
    }

    public void Cut() => Write(Commands.Cut);

    public void OpenCashDrawer() => Write(Commands.CashDrawer);

    public void End() => Write(Commands.End);
}
