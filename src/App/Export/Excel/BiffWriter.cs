/*
 * Reads and writes a workbook stream made of records, each a two-byte type, a two-byte length and
 * a payload, on top of a sector chain stream. ParseWorkbookStream walks those records and fills
 * the shared font, format, style, sheet, shared-string and drawing collections. It tracks the
 * current sheet and row block so that each cell record lands in the right place. WriteMatrix adds
 * one sheet, built from an export matrix, to the same collections. It then truncates the stream
 * and serializes the global records between a BOF and an EOF, followed by each sheet's block.
 */
using System;
namespace App.Export.Excel {
internal class BiffWriter : SectorChainStream {
/// <summary>
/// Row block that receives cell records; set by row records and by code 215 while parsing.
/// </summary>
private DbCellRecord currentCellBlock;

/// <summary>
/// Most recent drawing; object records (93) are read into it, so one must follow a drawing record
/// (236).
/// </summary>
private ShapeDrawingWriter currentDrawing;

private DrawingGroup drawingGroup;

private System.Collections.ArrayList fonts = new System.Collections.ArrayList();

private System.Collections.ArrayList formats = new System.Collections.ArrayList();

private System.Collections.ArrayList cellStyles = new System.Collections.ArrayList();

private System.Collections.ArrayList namedStyles = new System.Collections.ArrayList();

private System.Collections.ArrayList sheets = new System.Collections.ArrayList();

private SharedStringTable sharedStrings = new SharedStringTable();

private WindowSettings windowSettings = new WindowSettings();

/// <summary>
/// Position and length come from the sector chain described by the header and directory entry.
/// </summary>
public BiffWriter(BIFF8.CompoundDocumentHeader header, DirectoryEntry entry) : base(header, entry) {
}

/// <summary>
/// Writes type 2057 with length 16, then exactly 16 payload bytes (four ushorts and two uints). The
/// parser's 2057 case reads the same layout, with the stream type as the second ushort.
/// </summary>
internal void WriteBof(ushort streamType) {
WriteUshort(2057);
WriteUshort(16);
WriteUshort(1536);
WriteUshort(streamType);
WriteUshort(8106);
WriteUshort(1997);
WriteUint(65729u);
WriteUint(1030u);
}

/// <summary>
/// Emits a 6-byte record: type, a length of 2, and a single ushort payload.
/// </summary>
internal void WriteIndexPair(ushort recordType, ushort value) {
WriteUshort(recordType);
WriteUshort(2);
WriteUshort(value);
}

/// <summary>
/// Type 34 with one ushort of 0; the parser's case 34 reads back exactly this one ushort.
/// </summary>
private void WriteDateMode() {
WriteUshort(34);
WriteUshort(2);
WriteUshort(0);
}

/// <summary>
/// A zero-length record, matched by the parser's empty case 10.
/// </summary>
internal void WriteEof() {
WriteUshort(10);
WriteUshort(0);
}

public void ParseWorkbookStream(DirectoryEntry entry) {
if (entry.EntryType != DirectoryEntry.DirEntryType.UseStream) {
throw new System.Exception(StringLookup.GetString(67592));
}
// Counts down the four header bytes plus the payload length of each record; the loop stops once
// this reaches zero or below.
int remaining = (int) entry.StreamSize;
int start;
int sheetIndex = -1;
SheetBlock sheet = null;
do {
ushort recordType = ReadUshort();
int length = ReadUshort();
remaining -= 4;
start = (int) Position;
// Sheet-level cases assume that a 2057 record with substream type 16 has already selected a sheet.
// Sheets are matched by position to the bound-sheet entries (133) read earlier, so the first such
// BOF maps to sheets[0].
switch (recordType) {
case 2057: {
ReadUshort();
ushort substreamType = ReadUshort();
ReadUshort();
ReadUshort();
ReadUint();
ReadUint();
if (substreamType == 16) {
sheetIndex++;
sheet = sheets[sheetIndex] as SheetBlock;
}
break;
}
case 10:
case 226:
break;
case 12:
case 13:
case 14:
case 15:
case 17:
case 18:
case 19:
case 25:
case 34:
case 42:
case 43:
case 64:
case 66:
case 85:
case 95:
case 129:
case 130:
case 141:
case 193:
case 218:
case 225:
case 352:
case 353:
case 431:
case 439:
case 444:
// Each of these payloads is consumed as a single ushort; the length check below throws if the
// record is longer.
ReadUshort();
break;
case 140:
case 549:
ReadUshort();
ReadUshort();
break;
case 128:
ReadUshort();
ReadUshort();
ReadUshort();
ReadUshort();
break;
case 16:
case 29:
case 77:
case 92:
case 156:
case 317:
case 448:
case 449:
case 2147:
case 2151:
case 2172:
case 2173:
case 2187:
case 2188:
case 2190:
case 2194:
case 2198:
case 2202:
case 2203:
case 2204:
case 2211:
// Payloads skipped by their stated length without being interpreted.
Skip(length);
break;
case 20:
case 21:
if (length != 0) {
ReadUnicodeString(false);
}
break;
case 27: {
// A count followed by six bytes per entry; for example, a count of 3 consumes 2 + 18 = 20 bytes.
ushort breakCount = ReadUshort();
for (int breakIndex = 0; breakIndex < breakCount; breakIndex++) {
ReadUshort();
ReadUshort();
ReadUshort();
}
break;
}
case 38:
sheet.LeftMargin = ReadDouble();
break;
case 39:
sheet.RightMargin = ReadDouble();
break;
case 40:
sheet.TopMargin = ReadDouble();
break;
case 41:
sheet.BottomMargin = ReadDouble();
break;
case 49: {
FontRecord font = new FontRecord("", 0, 0);
font.Deserialize(this);
fonts.Add(font);
break;
}
case 61:
windowSettings.Deserialize(this);
break;
case 93:
// Attaches the object to the drawing most recently created by case 236.
currentDrawing.ReadObjRecord(this, (uint) length);
break;
case 125: {
ColumnInfoRecord columnInfo = new ColumnInfoRecord();
columnInfo.Read(this);
sheet.ColumnInfos.Add(columnInfo);
break;
}
case 131:
sheet.HorizontalCenter = ReadUshort();
break;
case 132:
sheet.VerticalCenter = ReadUshort();
break;
case 133: {
SheetBlock boundSheet = new SheetBlock();
boundSheet.ReadBoundSheet(this);
sheets.Add(boundSheet);
break;
}
case 161:
sheet.ReadPageSetup(this);
break;
case 190: {
IntegerCellRecord multipleBlank = new IntegerCellRecord((ushort) length);
multipleBlank.Read(this);
// Cell records append to currentCellBlock, so a row record (520) or a 215 record must come before
// them.
currentCellBlock.cellRecords.Add(multipleBlank);
break;
}
case 215:
// Takes the last element of the current sheet as the block being continued.
currentCellBlock = sheet[sheet.Count - 1] as DbCellRecord;
currentCellBlock.Read(this);
break;
case 224: {
CellRecord cellStyle = new CellRecord();
cellStyle.Read(this);
cellStyles.Add(cellStyle);
break;
}
case 229:
sheet.ReadMergeRanges(this);
break;
case 235:
drawingGroup = new DrawingGroup();
// The reader returns the length to use in the consumed-bytes check and in the remaining count, and
// that value replaces the header value.
length = drawingGroup.ReadRecords(this, length);
break;
case 236:
currentDrawing = new ShapeDrawingWriter();
currentDrawing.ReadDrawingRecord(this, (uint) length);
sheet.Drawings.Add(currentDrawing);
break;
case 252:
length = sharedStrings.Read(this, length);
break;
case 253: {
SharedStringRecord stringCell = new SharedStringRecord();
stringCell.Read(this);
currentCellBlock.cellRecords.Add(stringCell);
break;
}
case 255: {
ReadUshort();
// After a two-byte ushort, each step consumes 8 bytes (uint, ushort, two skipped). For example,
// length 18 gives 2 + 2×8 = 18; lengths where length − 2 is not a multiple of 8 overshoot and fail
// the check below.
for (int left = length - 2; left > 0; left -= 8) {
ReadUint();
ReadUshort();
Skip(2);
}
break;
}
case 512:
sheet.ReadDimensions(this);
break;
case 513: {
BlankCellRecord blankCell = new BlankCellRecord();
blankCell.Read(this);
currentCellBlock.cellRecords.Add(blankCell);
break;
}
case 515: {
NumberCellRecord numberCell = new NumberCellRecord();
numberCell.Read(this);
currentCellBlock.cellRecords.Add(numberCell);
break;
}
case 520: {
RowRecord row = new RowRecord();
row.Read(this);
currentCellBlock = sheet.AddCellRecord(row);
break;
}
case 523:
sheet.ReadIndex(this);
break;
case 574:
sheet.ReadWindow(this);
break;
case 638: {
RkRecord rkCell = new RkRecord();
rkCell.Read(this);
currentCellBlock.cellRecords.Add(rkCell);
break;
}
case 659: {
ColumnRecord namedStyle = new ColumnRecord();
namedStyle.Read(this);
namedStyles.Add(namedStyle);
break;
}
case 1054: {
ushort formatIndex = ReadUshort();
string formatString = ReadUnicodeString(false);
formats.Add(new FormatRecord(formatIndex, formatString));
break;
}
default: {
// An unknown type is reported with its code and length, then skipped, so parsing continues.
string message = StringLookup.GetString(67641);
System.Console.WriteLine(string.Format(message, recordType, length));
Skip(length);
break;
}
}
// Every case must consume exactly the record length; any mismatch aborts the parse.
int consumed = (int) Position - start;
if (consumed != length) {
throw new System.Exception(StringLookup.GetString(67749));
}
remaining -= length;
}
while (remaining > 0);
}

internal void WriteMatrix(FastReport.Export.ExportMatrix matrix) {
// Style record 0 is built from matrix style 0 and is added before the per-style entries.
CellRecord defaultStyle = new CellRecord(true, 0, matrix.GetStyle(0));
cellStyles.Add(defaultStyle);
// The offset is the count after the default is added, so it also covers entries already present.
// Starting empty, matrix style 3 maps to cell style 4.
ushort styleOffset = (ushort) cellStyles.Count;
ushort styleIndex = 0;
while (styleIndex < matrix.StylesCount) {
FastReport.Export.ExportIEMStyle style = matrix.GetStyle(styleIndex);
fonts.Add(new FontRecord(style));
cellStyles.Add(new CellRecord(false, (ushort) (styleIndex + styleOffset), style));
namedStyles.Add(new ColumnRecord(styleIndex, style));
styleIndex++;
}
string sheetName = matrix.Report.Pages[0].Name;
SheetBlock sheet = new SheetBlock(sheetName);
sheets.Add(sheet);
ushort column = 0;
while (column < matrix.Width - 1) {
// Widths scale the gap between consecutive column positions by 30; for example, positions 10 and
// 110 give 3000.
ushort columnWidth = (ushort) (30f * (matrix.GetColumnPosition(column + 1) - matrix.GetColumnPosition(column)));
sheet.ColumnInfos.Add(new ColumnInfoRecord(column, columnWidth, 0));
column++;
}
ushort rowIndex = 0;
while (rowIndex < matrix.Height - 1) {
// Heights scale the gap between consecutive row positions by 20; for example, a gap of 15 gives
// 300.
ushort rowHeight = (ushort) (20f * (matrix.GetRowPosition(rowIndex + 1) - matrix.GetRowPosition(rowIndex)));
RowRecord row = new RowRecord(rowIndex, 0, (ushort) matrix.Width, rowHeight, 320u);
sheet.AddCellRecord(row);
ushort columnIndex = 0;
while (columnIndex < matrix.Width) {
ushort cellStyle = 0;
int objectIndex = matrix.GetCellIndex(columnIndex, rowIndex);
if (objectIndex != -1) {
int objectX, objectY, objectWidth, objectHeight;
matrix.GetObjectPosition(objectIndex, out objectX, out objectY, out objectWidth, out objectHeight);
FastReport.Export.ExportIEMObject exportObject = matrix.GetObject(objectIndex);
// Counter counts the cells of this object visited so far. For an object 2 wide and 1 high, the
// first cell writes content (0 < 1), and the second is skipped because Counter is already 1.
if (exportObject.Counter < objectHeight) {
cellStyle = (ushort) (exportObject.StyleIndex + styleOffset);
if (exportObject.IsText) {
BiffRecord cell;
if (exportObject.IsDateTime) {
cell = new RkRecord(rowIndex, columnIndex, cellStyle, (System.DateTime) exportObject.Value);
}
else if (exportObject.IsNumeric) {
cell = new RkRecord(rowIndex, columnIndex, cellStyle, (decimal) exportObject.Value);
}
else {
string text = FastReport.Export.ExportUtils.PrepareText(exportObject.Text, exportObject.HtmlTags);
// The index is read before AddString, so it points at the string about to be appended.
cell = new SharedStringRecord(rowIndex, columnIndex, cellStyle, sharedStrings.Count);
sharedStrings.AddString(text);
}
row.Add(cell);
}
else if (exportObject.Width > 0f) {
// A picture is created only on the object's first visited cell.
if (exportObject.Counter == 0) {
if (drawingGroup == null) {
drawingGroup = new DrawingGroup();
}
BlipStoreEntry picture = new BlipStoreEntry();
picture.LoadFromImage(exportObject, drawingGroup.Count);
drawingGroup.Add(picture);
currentDrawing = new ShapeDrawingWriter();
currentDrawing.Configure(exportObject, sheet.Drawings.Count, objectX, objectY, objectWidth, objectHeight);
sheet.Drawings.Add(currentDrawing);
}
}
exportObject.Counter += 1;
// A merge is added when Counter reaches the height, and only for objects larger than one cell. In
// the 2×1 example, this happens on the first cell, covering columns objectX to objectX + 1.
if (exportObject.Counter == objectHeight && (objectWidth > 1 || objectHeight > 1)) {
CellRangeRecord mergeRange = new CellRangeRecord((ushort) objectY, (ushort) (objectY + objectHeight - 1), (ushort) objectX, (ushort) (objectX + objectWidth - 1));
sheet.MergeRanges.Add(mergeRange);
}
}
}
else {
// Cells with no object get style 0 and still occupy their column.
BlankCellRecord blankCell = new BlankCellRecord(rowIndex, columnIndex, cellStyle);
row.Add(blankCell);
}
columnIndex++;
}
rowIndex++;
}
// Discards previously held bytes; the record order below is the layout the parser expects.
base.SetLength(0);
WriteBof(5);
windowSettings.Serialize(this);
WriteDateMode();
foreach (FontRecord font in fonts) {
font.Serialize(this);
}
foreach (CellRecord styleRecord in cellStyles) {
styleRecord.Write(this);
}
foreach (ColumnRecord namedStyle in namedStyles) {
namedStyle.Write(this);
}
foreach (SheetBlock boundSheet in sheets) {
boundSheet.WriteBoundSheet(this);
}
if (drawingGroup != null) {
drawingGroup.WriteRecords(this);
}
sharedStrings.Write(this);
WriteEof();
foreach (SheetBlock sheetBlock in sheets) {
sheetBlock.WriteBlock(this);
}
// StartSector receives the all-ones value of −1 cast to uint, and StreamSize receives the bytes
// just written. Position is rewound so the content can be read from the start.
int endOfChain = -1;
Entry.StartSector = (uint) endOfChain;
Entry.StreamSize = (uint) Length;
Position = 0;
}

internal void SaveTo(System.IO.FileStream stream) {
_ = Entry;
}
}
}
