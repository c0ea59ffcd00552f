/*
 * Writes a ticket document to printer output in a fixed order: Title and Header (swapped by
 * TitleBeforeHeader), Data once per accepted row, then Summary and Footer, all through one
 * TickxValueResolver whose row index and row number drive every evaluation. In each line, text
 * items are evaluated, wrapped and aligned into character rows and merged into cell rows by
 * column; barcodes and images follow, placed by dot offset.
 */
using System.Collections.Generic;
using System.Text;

namespace CalraLin;

/// <summary>Renders a TickxDocument into an EscPosBuilder.</summary>
public static class TickxRenderer {

    public static void Render(TickxDocument doc, ITickxDataProvider data, EscPosBuilder output) {
        TickxValueResolver ctx = new TickxValueResolver(doc, data);
        if(doc.TitleBeforeHeader) {
            RenderSection(doc, doc.Title, ctx, output);
        }
        RenderSection(doc, doc.Header, ctx, output);
        if(!doc.TitleBeforeHeader) {
            RenderSection(doc, doc.Title, ctx, output);
        }
        // The row count is fetched once; rows are addressed by index 0 to rows-1.
        int rows = data.GetRowCount(doc.DataSource);
        for(int row = 0; row < rows; row++) {
            ctx.RowIndex = row;
            // RowNumber is advanced before the filter runs, so the filter sees the number this row
            // would get; a rejected row takes it back, so RowNumber counts only rendered rows.
            ctx.RowNumber++;
            if(doc.DataFilter != null && !AsBool(ctx.Evaluate(doc.DataFilter))) {
                ctx.RowNumber--;
            } else {
                RenderSection(doc, doc.Data, ctx, output);
            }
        }
        // RowIndex is set to -1, so Summary and Footer are not evaluated against the last data
        // row.
        ctx.RowIndex = -1;
        RenderSection(doc, doc.Summary, ctx, output);
        RenderSection(doc, doc.Footer, ctx, output);
    }

    /// <summary>
    /// Null and DBNull count as false; other values go through Convert.ToBoolean, so 0 is false, 2
    /// is true and the string "true" is true.
    /// </summary>
    private static bool AsBool(object value) {
        if(value == null || value is System.DBNull) {
            return false;
        }
        return value is bool b ? b : System.Convert.ToBoolean(value);
    }

    private static void RenderSection(TickxDocument doc, TickxSection section, TickxValueResolver ctx, EscPosBuilder output) {
        foreach(TickxLine line in section.Lines) {
            List<(TickxText text, List<string> lines)> wrapped = new List<(TickxText, List<string>)>();
            List<TickxItem> others = new List<TickxItem>();
            foreach(TickxItem item in line.Items) {
                TickxText? text = item as TickxText;
                if(text != null) {
                    wrapped.Add((text, WrapText(text, ctx)));
                } else {
                    others.Add(item);
                }
            }
            // A line is hidden only if it has at least one text, no other items, and every text
            // can shrink and wrapped to whitespace only.
            bool hidden = others.Count == 0 && wrapped.Count > 0 && wrapped.TrueForAll(
                                    w => w.text.CanShrink && w.lines.TrueForAll(string.IsNullOrWhiteSpace));
            // Blank lines before the line are written even when the line itself is then hidden.
            output.NewLine(line.BlankLinesBefore);
            if(hidden) {
                continue;
            }
            // Eine Zeile, in der ein Text umbricht, ist mehrzeilig; jede Ebene
            // der umbrochenen Texte wird als eigene Zellenzeile geschrieben.
            if(wrapped.Count > 0) {
                int depth = 1;
                foreach((TickxText text, List<string> lines) in wrapped) {
                    depth = System.Math.Max(depth, lines.Count);
                }
                for(int level = 0; level < depth; level++) {
                    output.WriteCells(BuildTextLevel(doc.Columns, wrapped, level));
                }
            }
            others.Sort((a, b) => a.Col.CompareTo(b.Col));
            foreach(TickxItem item in others) {
                RenderItem(doc, item, ctx, output);
            }
        }
    }

    /// <summary>Umbricht einen Text an der Breite seines Textfelds.</summary>
    private static List<string> WrapText(TickxText text, TickxValueResolver ctx) {
        // Capacity is counted in characters: a double-width text of Width 9 holds 4, and it never
        // drops below 1.
        int capacity = System.Math.Max(1, text.DoubleWidth ? text.Width / 2 : text.Width);
        List<string> lines = new List<string>();
        // A fill character yields one full line and skips evaluation, MinLines, MaxLines and
        // alignment.
        if(text.FillChar != '\0') {
            lines.Add(new string(text.FillChar, capacity));
            return lines;
        }
        StringBuilder raw = new StringBuilder();
        // exprIndex counts only value parts, so the first evaluated part passes 0 to the formatter
        // whatever literals precede it.
        int exprIndex = 0;
        foreach(TickxTextPart part in text.Parts) {
            if(part.Value == null) {
                raw.Append(part.Literal);
            } else {
                raw.Append(TickxFormatter.FormatValue(ctx.Evaluate(part.Value), text, exprIndex++));
            }
        }
        // CRLF and lone CR become LF first, so each source line break starts a new paragraph; an
        // empty result still gives one empty line.
        string[] paragraphs = raw.ToString().Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
        foreach(string paragraph in paragraphs) {
            if(text.WordWrap) {
                WrapParagraph(paragraph, capacity, lines);
            } else {
                lines.Add(paragraph.Length > capacity ? paragraph.Substring(0, capacity) : paragraph);
            }
        }
        // MaxLines of 0 or less means no limit; MinLines pads with empty lines, which the
        // alignment below turns into spaces unless the text is left-aligned.
        if(text.MaxLines > 0 && lines.Count > text.MaxLines) {
            lines.RemoveRange(text.MaxLines, lines.Count - text.MaxLines);
        }
        while(lines.Count < text.MinLines) {
            lines.Add("");
        }
        // Die einzelnen Zeilen werden im Textfeld ausgerichtet.
        for(int i = 0; i < lines.Count; i++) {
            lines[i] = Align(lines[i], capacity, text.Align);
        }
        return lines;
    }

    /// <summary>Teilt einen Absatz in Zeilen von höchstens capacity Zeichen.</summary>
    private static void WrapParagraph(string paragraph, int capacity, List<string> lines) {
        // Example with capacity 5: "ab cdefghijk" gives "ab", "cdefg" and "hijk"; the long word
        // flushes the pending line and is cut into capacity-sized pieces.
        if(paragraph.Length <= capacity) {
            lines.Add(paragraph);
            return;
        }
        StringBuilder line = new StringBuilder();
        foreach(string word in paragraph.Split(' ')) {
            string token = word;
            if(line.Length > 0 && line.Length + 1 + token.Length > capacity) {
                lines.Add(line.ToString());
                line.Clear();
            }
            // Ein Wort, das allein nicht in die Zeile passt, wird umgebrochen.
            while(token.Length > capacity) {
                if(line.Length > 0) {
                    lines.Add(line.ToString());
                    line.Clear();
                }
                lines.Add(token.Substring(0, capacity));
                token = token.Substring(capacity);
            }
            if(line.Length > 0) {
                line.Append(' ');
            }
            line.Append(token);
        }
        if(line.Length > 0) {
            lines.Add(line.ToString());
        }
    }

    /// <summary>
    /// Left text is not padded; Right pads to capacity; Center puts half the slack, rounded down,
    /// on the left only, so "abc" in 10 gets 3 leading spaces.
    /// </summary>
    private static string Align(string s, int capacity, TickxAlign align) {
        if(s.Length >= capacity || align == TickxAlign.Left) {
            return s;
        }
        if(align == TickxAlign.Right) {
            return s.PadLeft(capacity);
        }
        return new string(' ', (capacity - s.Length) / 2) + s;
    }

    /// <summary>Setzt eine Ebene der gebrochenen Texte der Zeile in eine Zellenzeile.</summary>
    private static EscPosBuilder.Cell[] BuildTextLevel(int columns, List<(TickxText text, List<string> lines)> texts, int level) {
        // Cell is a struct, so the array holds default cells that only need their character set to
        // a space.
        EscPosBuilder.Cell[] cells = new EscPosBuilder.Cell[columns];
        for(int i = 0; i < columns; i++) {
            cells[i].Char = ' ';
        }
        foreach((TickxText text, List<string> lines) in texts) {
            if(level >= lines.Count) {
                continue;
            }
            byte style = 0;
            if(text.Bold) style |= EscPosBuilder.StyleBold;
            if(text.Underline) style |= EscPosBuilder.StyleUnderline;
            if(text.DoubleWidth) style |= EscPosBuilder.StyleDoubleWidth;
            if(text.DoubleHeight) style |= EscPosBuilder.StyleDoubleHeight;
            if(text.Red) style |= EscPosBuilder.StyleRed;
            string line = lines[level];
            int charWidth = text.DoubleWidth ? 2 : 1;
            for(int i = 0; i < line.Length; i++) {
                int col = text.Col + i * charWidth;
                // Example: with 32 columns, a plain text at Col 30 prints only two characters,
                // since the third would start at 32.
                if(col + charWidth > columns || col + charWidth > text.Col + text.Width) {
                    // Zeilen- oder Textfeldbreite erreicht.
                    break;
                }
                // Texts are placed in list order, so a later text overwrites an earlier one where
                // fields overlap; a double-width character also fills the next cell as a
                // continuation with the same style.
                cells[col] = new EscPosBuilder.Cell { Char = line[i], Style = style };
                if(charWidth == 2) {
                    cells[col + 1] = new EscPosBuilder.Cell { Char = ' ', Style = style, Continuation = true };
                }
            }
        }
        return cells;
    }

    /// <summary>Bilddaten kommen als byte[] oder als Base64-Text.</summary>
    private static byte[]? ToImageBytes(object value) {
        // Byte arrays pass through; a non-empty string is decoded as Base64, and invalid Base64,
        // an empty string or any other value gives null.
        if(value is byte[] bytes) {
            return bytes;
        }
        if(value is string s && s.Length > 0) {
            try {
                return System.Convert.FromBase64String(s);
            } catch(System.FormatException) {
                return null;
            }
        }
        return null;
    }

    private static void RenderItem(TickxDocument doc, TickxItem item, TickxValueResolver ctx, EscPosBuilder output) {
        // The character column is converted to a dot offset for barcodes and images.
        int dotCol = item.Col * doc.DotsPerChar;
        if(item is TickxBarcode barcode) {
            string? value = barcode.Literal;
            // When Value is set, its evaluated text replaces Literal even if it is null; an empty
            // result prints no barcode.
            if(barcode.Value != null) {
                value = ctx.Evaluate(barcode.Value)?.ToString();
            }
            if(string.IsNullOrEmpty(value)) {
                return;
            }
            if(barcode.Kind == TickxBarcodeKind.Qr) {
                output.QrCode(value, barcode.QrModuleSize, barcode.QrErrorCorrection, barcode.Align, dotCol);
            } else {
                output.Barcode(barcode.Kind, value, barcode.HeightDots, barcode.ModuleWidth, barcode.ShowText, barcode.Align, dotCol);
            }
        } else if(item is TickxImage image) {
            TickxImage img = image;
            // Without Value the item's own Data and size are printed; with Value the evaluated
            // bytes go with MaxWidthDots and MaxHeightDots to TickxImageProcessor, and empty bytes
            // skip the image. Alignment always comes from the item.
            if(image.Value != null) {
                byte[]? bytes = ToImageBytes(ctx.Evaluate(image.Value));
                if(bytes == null || bytes.Length == 0) {
                    return;
                }
                img = TickxImageProcessor.FromImageBytes(bytes, image.MaxWidthDots, image.MaxHeightDots);
            }
            output.Image(img.Data, img.WidthDots, img.HeightDots, image.Align, dotCol);
        }
    }
}
