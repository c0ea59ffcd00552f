// A receipt: a TICKX template and a DataSet of three sale lines, printed to the stand-in printer
// (stubs/PrinterListener on the loopback address, ephemeral port); the bytes it received are shown
// with TickxPrinter.ToText.
using System.Data;
using CalraLin;
using Stubs;
using TorlevikUi.Reporting;

// Each part becomes a literal when it is a string and is otherwise cast to TickxValueRef, so
// passing any other type throws InvalidCastException.
static TickxText Text(int col, int width, TickxAlign align, params object[] parts)
{
    var t = new TickxText { Col = col, Width = width, Align = align };
    foreach (var p in parts)
        t.Parts.Add(p is string s ? new TickxTextPart { Literal = s } : new TickxTextPart { Value = (TickxValueRef)p });
    return t;
}
// A name is the DataSet table name and its column joined by a dot: LIGNES_V.Name means table
// LIGNES_V, column Name, as built below.
static TickxValueRef Column(string name) => new() { Kind = TickxValueKind.Column, Name = name };
static TickxLine Line(params TickxItem[] items) { var line = new TickxLine(); line.Items.AddRange(items); return line; }

var doc = new TickxDocument { Name = "Receipt", Columns = 32 };
var title = Text(0, 32, TickxAlign.Center, "CORNER CAFE");
title.Bold = true;
doc.Title.Lines.Add(Line(title));
// The columns of a data line are name at 0 for 20, quantity at 20 for 3 and price at 24 for 8, so
// 24 + 8 = 32 fills the document's Columns, with column 23 left free.
var name = Text(0, 20, TickxAlign.Left, Column("LIGNES_V.Name"));
// Of the three rows, only "Cappuccino with oat milk", at 24 characters, is wider than these 20
// columns.
name.WordWrap = true; name.MaxLines = 2;
var price = Text(24, 8, TickxAlign.Right, Column("LIGNES_V.Price"));
price.Formats.Add(new TickxFormat { Kind = TickxFormatKind.Number, UseLocale = false });
doc.Data.Lines.Add(Line(name, Text(20, 3, TickxAlign.Right, Column("LIGNES_V.Qty")), price));
doc.Footer.Lines.Add(Line(new TickxBarcode { Kind = TickxBarcodeKind.Qr, Literal = "R-0042", Align = TickxAlign.Center }));

var data = new DataSet();
var lines = data.Tables.Add("LIGNES_V");
lines.Columns.Add("Name", typeof(string)); lines.Columns.Add("Qty", typeof(int)); lines.Columns.Add("Price", typeof(decimal));
lines.Rows.Add("Espresso", 2, 4.80m);
lines.Rows.Add("Cappuccino with oat milk", 1, 3.90m);
lines.Rows.Add("Croissant", 3, 7.50m);

var commands = new TickxPrinterCommands
{
    Init = TickxPrinterCommands.Parse("chr(27) + '@'"), LineFeed = TickxPrinterCommands.Parse("chr(10)"),
    BoldOn = TickxPrinterCommands.Parse("chr(27) + 'E' + chr(1)"), BoldOff = TickxPrinterCommands.Parse("chr(27) + 'E' + chr(0)"),
    Cut = TickxPrinterCommands.Parse("chr(29) + 'V' + chr(0)")
};

using var printer = new PrinterListener();
// The 5000 ms timeout matches the five-second wait for the job below.
var settings = new TickxPrinterSettings { Host = printer.Host, Port = printer.Port, TimeoutMilliseconds = 5000 };
await TickxPrinter.PrintAsync(doc, new TickxDataSetProvider(data), settings, commands);
byte[] received = await printer.NextJobAsync(TimeSpan.FromSeconds(5));
Console.WriteLine($"Printer at {settings.Host}:{settings.Port} received {received.Length} bytes:");
// The bytes are decoded with the CodePage of the same settings object that printed them.
Console.WriteLine(TickxPrinter.ToText(received, settings.CodePage));
