/*
 * Tests the Tickx receipt pipeline: saving and loading templates, building printer bytes from a
 * template and data, the text view of those bytes, network sending, command parsing, script
 * expressions and image rasterizing. Shared fixtures give a command profile, a template with all
 * five sections and a DataSet provider with line rows, a logo PNG and parameters. Most tests build
 * a ticket and compare ToText's rendering, with commands shown as labels, against an exact
 * expected text.
 */
using System.Data;
using System.Net;
using System.Net.Sockets;
using CalraLin;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Stubs;
using TorlevikUi.Reporting;
using Xunit;

namespace CalraLin.Tests;

public class TickxTests
{
    // ---- shared fixtures: a printer profile, a template and the till's data ----
    static TickxPrinterCommands Commands() => new()
    {
        Init = TickxPrinterCommands.Parse("chr(27) + '@'"), LineFeed = TickxPrinterCommands.Parse("chr(10)"),
        BoldOn = TickxPrinterCommands.Parse("chr(27)+'E'+chr(1)"), BoldOff = TickxPrinterCommands.Parse("chr(27)+'E'+chr(0)"),
        SizeNormal = TickxPrinterCommands.Parse("chr(29)+'!'+chr(0)"), SizeDoubleWidth = TickxPrinterCommands.Parse("chr(29)+'!'+chr(16)"),
        Cut = TickxPrinterCommands.Parse("chr(29)+'V'+chr(0)")
    };

    static TickxValueRef Col(string name) => new() { Kind = TickxValueKind.Column, Name = name };
    static TickxValueRef Par(string name) => new() { Kind = TickxValueKind.Parameter, Name = name };

    /// <summary>
    /// Builds a text item at column col spanning width characters, with string parts as literals
    /// and value references as bound parts, kept in order; any other part type fails the cast.
    /// </summary>
    static TickxText Text(int col, int width, TickxAlign align, params object[] parts)
    {
        var t = new TickxText { Col = col, Width = width, Align = align };
        foreach (var p in parts)
            t.Parts.Add(p is TickxValueRef v ? new TickxTextPart { Value = v } : new TickxTextPart { Literal = (string)p });
        return t;
    }

    static TickxLine Line(params TickxItem[] items) { var l = new TickxLine(); l.Items.AddRange(items); return l; }

    static TickxDocument Template()
    {
        // Rows whose LIGNES_V.Show is false are left out of the data section, which drops the
        // Discount line row in T2.
        var doc = new TickxDocument { Name = "Receipt", Columns = 32, DataFilter = Col("LIGNES_V.Show") };
        var title = Text(0, 32, TickxAlign.Center, "CAFE");
        // Double width halves the 32 columns to 16 characters, so the 4-letter CAFE is centered
        // with (16 - 4) / 2 = 6 spaces, as the T2 output shows.
        title.Bold = title.DoubleWidth = true;
        doc.Title.Lines.Add(Line(title));
        doc.Header.Lines.Add(Line(Text(0, 32, TickxAlign.Left, "Cashier: ", Par("Cashier"))));
        var name = Text(0, 16, TickxAlign.Left, Col("LIGNES_V.Name"));
        // Names wrap at words within 16 characters and two lines, so the third row becomes
        // Cappuccino with (15 characters) and oat milk.
        name.WordWrap = true; name.MaxLines = 2;
        var price = Text(20, 12, TickxAlign.Right, Col("LIGNES_V.Price"));
        // Fixed separators keep the output apart from the machine's culture: 1234.5 prints as
        // 1.234,50 € and is right-aligned with two spaces in the 12 columns from 20.
        price.Formats.Add(new TickxFormat { Kind = TickxFormatKind.Currency, UseLocale = false, DecimalSeparator = ",", GroupSeparator = ".", PositivePattern = 3 });
        doc.Data.Lines.Add(Line(name, Text(16, 3, TickxAlign.Right, Col("LIGNES_V.Qty")), price));
        // The blank line before the summary line gives the empty line above the total in T2.
        doc.Summary.Lines.Add(new TickxLine { BlankLinesBefore = 1 });
        doc.Summary.Lines[0].Items.Add(Text(0, 32, TickxAlign.Right, "Total ", Par("Total")));
        // The three footer items at columns 0, 1 and 2 appear in T2's output with left offsets 0,
        // 12 and 24.
        doc.Footer.Lines.Add(Line(new TickxBarcode { Kind = TickxBarcodeKind.Ean13, Literal = "4006381333931" },
            new TickxBarcode { Kind = TickxBarcodeKind.Qr, Col = 1, Value = Par("Receipt") },
            new TickxImage { Col = 2, Value = Col("SHOP.Logo"), MaxWidthDots = 8, MaxHeightDots = 8 }));
        return doc;
    }

    static byte[] Png()
    {   // 16 x 8: left half black, right half transparent
        using var img = new Image<Rgba32>(16, 8);
        // Only the left 8 columns are painted; the rest keep the default fully transparent pixel.
        for (int y = 0; y < 8; y++) for (int x = 0; x < 8; x++) img[x, y] = new Rgba32(0, 0, 0, 255);
        var ms = new MemoryStream();
        img.SaveAsPng(ms);
        return ms.ToArray();
    }

    static TickxDataSetProvider Data()
    {
        var ds = new DataSet();
        var lines = ds.Tables.Add("LIGNES_V");
        lines.Columns.Add("Name", typeof(string)); lines.Columns.Add("Qty", typeof(int));
        lines.Columns.Add("Price", typeof(decimal)); lines.Columns.Add("Show", typeof(bool));
        lines.Rows.Add("Espresso", 2, 4.8m, true);
        lines.Rows.Add("Discount line", 1, 0m, false);
        lines.Rows.Add("Cappuccino with oat milk", 1, 1234.5m, true);
        ds.Tables.Add("SHOP").Columns.Add("Logo", typeof(byte[]));
        ds.Tables["SHOP"]!.Rows.Add(Png());
        var data = new TickxDataSetProvider(ds);
        data.Parameters["Cashier"] = "Anna"; data.Parameters["Total"] = "1.244,10 €"; data.Parameters["Receipt"] = "R-0042";
        return data;
    }

    /// <summary>
    /// Cut = true adds the cut command, seen as {CUT} at the end of the T2 and T6 outputs.
    /// </summary>
    static readonly TickxPrinterSettings Settings = new() { Cut = true };

    // ---- T1 ----
    [Fact]
    public void T1_Save_and_load_round_trip()
    {
        // The template never sets Version, yet the loaded one is 2, and saving it again must give
        // identical XML, so nothing is lost or reordered.
        string xml = Template().Save();
        var loaded = TickxDocument.Load(xml);
        Assert.Equal(2, loaded.Version);
        Assert.Equal("LIGNES_V.Show", loaded.DataFilter!.Name);
        Assert.Equal(xml, loaded.Save());
    }

    [Fact]
    public void T1_Load_refuses_newer_version_and_non_tickx_file()
    {
        Assert.Throws<FormatException>(() => TickxDocument.Load("<Tickx Version=\"3\" />"));
        Assert.Throws<FormatException>(() => TickxDocument.Load("<Report />"));
    }

    // ---- T2 + T3 ----
    [Fact]
    public void T2_BuildTicket_renders_sections_filter_formats_wrap_styles_codes_and_image()
    {
        string text = TickxPrinter.ToText(TickxPrinter.BuildTicket(Template(), Data(), Settings, Commands()));
        Assert.Equal(string.Join("\r\n",
            "{INIT}{GS ! 16}{ESC E 1}      CAFE{GS ! 0}{ESC E 0}",
            "Cashier: Anna",
            "Espresso          2       4,80 €",
            "Cappuccino with   1   1.234,50 €",
            "oat milk",
            "",
            "                Total 1.244,10 €",
            "{ESC a 0}{GS L 0 0}{GS h 80}{GS w 2}{GS H 2}{GS f 0}{BARCODE 4006381333931}{GS L 0 0}{ESC a 0}"
            + "{ESC a 0}{GS L 12 0}{QR R-0042}{GS L 0 0}{ESC a 0}{ESC a 0}{GS L 24 0}{IMAGE 8x4}{GS L 0 0}{ESC a 0}{CUT}"), text);
    }

    [Fact]
    public void T2_BuildTicket_gives_an_empty_value_column_its_type_default()
    {
        var doc = new TickxDocument { Columns = 40 };
        doc.DataColumns.Add(new TickxDataInfo { Name = "LIGNES_V.Id", TypeName = "System.Guid" });
        doc.Data.Lines.Add(Line(Text(0, 40, TickxAlign.Left, Col("LIGNES_V.Id"))));
        var ds = new DataSet();
        ds.Tables.Add("LIGNES_V").Columns.Add("Id", typeof(Guid));
        ds.Tables["LIGNES_V"]!.Rows.Add(DBNull.Value);
        string text = TickxPrinter.ToText(TickxPrinter.BuildTicket(doc, new TickxDataSetProvider(ds), Settings, Commands()));
        // A DBNull in the Guid column declared in DataColumns must print Guid.Empty's text rather
        // than nothing.
        Assert.Contains(Guid.Empty.ToString(), text);
    }

    [Fact]
    public void T3_ToText_shows_commands_as_labels_and_text_in_the_code_page()
    {
        // Byte 129 must come out as ü and the line feed as CRLF, so ToText decodes text bytes
        // through its code page rather than as ASCII.
        byte[] bytes = TickxPrinterCommands.Parse("chr(27)+'@'+'Gr'+chr(129)+'n'+chr(10)+chr(29)+'V'+chr(0)");
        Assert.Equal("{INIT}Grün\r\n{CUT}", TickxPrinter.ToText(bytes));
    }

    // ---- T4 ----
    [Fact]
    public async Task T4_PrintAsync_sends_the_ticket_to_the_printer()
    {
        using var printer = new PrinterListener();
        var settings = new TickxPrinterSettings { Host = printer.Host, Port = printer.Port, TimeoutMilliseconds = 5000 };
        await TickxPrinter.PrintAsync(Template(), Data(), settings, Commands());
        // The bytes the listener receives as its next job must equal a ticket built separately
        // from the same inputs.
        Assert.Equal(TickxPrinter.BuildTicket(Template(), Data(), settings, Commands()), await printer.NextJobAsync(TimeSpan.FromSeconds(5)));
    }

    [Fact]
    public async Task T4_SendAsync_times_out_when_the_printer_takes_nothing()
    {
        var stalled = new TcpListener(IPAddress.Loopback, 0);   // listens, never accepts nor reads
        stalled.Start();
        try
        {
            int port = ((IPEndPoint)stalled.LocalEndpoint).Port;
            // Nobody reads the 64 MiB payload (64 << 20 bytes), so once the socket buffers fill
            // the send stalls and the timeout of 300 must end it with TimeoutException.
            await Assert.ThrowsAsync<TimeoutException>(() => TickxPrinter.SendAsync(IPAddress.Loopback.ToString(), port, new byte[64 << 20], 300));
        }
        finally { stalled.Stop(); }
    }

    // ---- T5 ----
    [Fact]
    public void T5_Parse_joins_quoted_text_and_chr_terms()
        => Assert.Equal(new byte[] { 65, 27, 66, 67 }, TickxPrinterCommands.Parse("'A' + chr(27) + \"BC\""));

    [Fact]
    public void T5_Parse_rejects_bad_sequences()
    {
        // Refused in turn: a chr value above 255 that fits no byte, a quote that is never closed,
        // and two terms without a + between them.
        Assert.Throws<FormatException>(() => TickxPrinterCommands.Parse("chr(256)"));
        Assert.Throws<FormatException>(() => TickxPrinterCommands.Parse("'open"));
        Assert.Throws<FormatException>(() => TickxPrinterCommands.Parse("'A' chr(1)"));
    }

    // ---- T6 ----
    static TickxDocument ScriptTemplate(string? sha256)
    {
        var doc = new TickxDocument { Columns = 32 };
        doc.Expressions.Add(new TickxExpressionInfo { Id = 1, ObjectName = "LineTotal", Source = "[LIGNES_V.Qty] * [LIGNES_V.Price]" });
        var total = Text(24, 8, TickxAlign.Right, new TickxValueRef { Kind = TickxValueKind.Expression, ExpressionId = 1 });
        // Number format without locale prints 2 × 4.8 as 9.60 and 1 × 1234.5 as 1,234.50, which
        // exactly fills the 8 columns after the 24-character name.
        total.Formats.Add(new TickxFormat { Kind = TickxFormatKind.Number, UseLocale = false });
        doc.Data.Lines.Add(Line(Text(0, 24, TickxAlign.Left, Col("LIGNES_V.Name")), total));
        // The compiled script: this test assembly, which holds CalraLin.Generated.TickxScript.
        doc.ScriptAssembly = File.ReadAllBytes(typeof(TickxTests).Assembly.Location);
        // A null argument stores the real SHA-256 of the bytes, and a given string replaces it for
        // the mismatch test.
        doc.ScriptSha256 = sha256 ?? TickxScriptHost.ComputeSha256(doc.ScriptAssembly);
        return doc;
    }

    [Fact]
    public void T6_Compiled_expressions_compute_from_the_row()
    {
        string text = TickxPrinter.ToText(TickxPrinter.BuildTicket(ScriptTemplate(null), Data(), Settings, Commands()));
        Assert.Equal(string.Join("\r\n", "{INIT}Espresso                    9.60",
            "Discount line               0.00", "Cappuccino with oat milk1,234.50", "{CUT}"), text);
    }

    [Fact]
    public void T6_Bind_refuses_an_assembly_whose_hash_does_not_match()
    {
        var doc = ScriptTemplate(new string('0', 64));
        Assert.Throws<InvalidOperationException>(() => TickxScriptHost.Bind(doc, _ => null, _ => null, (_, _) => null));
    }

    // ---- T7 ----
    [Fact]
    public void T7_FromImageBytes_scales_and_thresholds_to_raster()
    {
        // The 16 × 8 image scales to fit 8 × 8 dots, keeping its aspect, to 8 × 4; each row is one
        // byte, with the black left half as the high four bits (0xF0) and the transparent half as
        // zeros.
        TickxImage img = TickxImageProcessor.FromImageBytes(Png(), 8, 8);
        Assert.Equal((8, 4), (img.WidthDots, img.HeightDots));
        Assert.Equal(new byte[] { 0xF0, 0xF0, 0xF0, 0xF0 }, img.Data);
    }

    [Fact]
    public void T7_FromImageBytes_refuses_bytes_that_are_no_image()
        => Assert.Throws<InvalidOperationException>(() => TickxImageProcessor.FromImageBytes(new byte[] { 1, 2, 3 }, 8, 8));
}
