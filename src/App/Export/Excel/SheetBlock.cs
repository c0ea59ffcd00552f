/*
 * Holds one worksheet of a BIFF8 workbook and reads or writes it as records. The list items are
 * the sheet's row blocks, and the fields hold its page setup, window, dimension, column, merge and
 * drawing data. Each Write method emits a two-byte record id and a two-byte size before the
 * fields, while the Read methods read the fields directly, so the stream must already be past that
 * header. WriteBoundSheet must run first on the stream, because it remembers where the sheet
 * offset sits. WriteBlock later returns there to fill in where the sheet's records really start,
 * then writes them in a fixed order.
 */
using System;
using System.Collections;
using BIFF8;

namespace App.Export.Excel
{
/// <summary>
/// Every list item must be a DbCellRecord, because WriteBlock's foreach casts each item to that
/// type.
/// </summary>
internal class SheetBlock : ArrayList
{
   private uint sheetStreamPosition;
   private byte sheetVisibility;
   private byte sheetType;
   private string sheetName;

   internal uint FirstRow;
   internal uint LastRow;
   private uint defaultColumnWidthPosition;
   /// <summary>
   /// These offsets are read by ReadIndex and written back by WriteIndex, one per 32-row block.
   /// </summary>
   private uint[] dbCellPositions;

   private uint dimensionFirstRow;
   private uint dimensionLastRow;
   private ushort dimensionFirstColumn;
   private ushort dimensionLastColumn;

   private ushort windowOptions;
   private ushort windowTopRow;
   private ushort windowLeftColumn;
   private ushort gridLineColorIndex;
   private ushort pageBreakPreviewZoom;
   private ushort normalZoom;

   private ushort paperSize;
   private ushort printScale;
   private ushort startPageNumber;
   private ushort fitToWidth;
   private ushort fitToHeight;
   private ushort setupOptions;
   private ushort horizontalResolution;
   private ushort verticalResolution;
   private double headerMargin;
   private double footerMargin;
   private ushort copies;

   internal ushort HorizontalCenter;
   internal ushort VerticalCenter;
   internal double LeftMargin;
   internal double RightMargin;
   internal double TopMargin;
   internal double BottomMargin;

   /// <summary>
   /// This is the stream offset just after the BoundSheet header, where the sheet's start offset is
   /// stored; WriteBlock overwrites it.
   /// </summary>
   internal long RecordStartPosition;

   internal ArrayList ColumnInfos = new ArrayList();
   internal ArrayList MergeRanges = new ArrayList();
   internal ArrayList Drawings = new ArrayList();

   /// <summary>
   /// This constructor leaves sheetName null, so ReadBoundSheet must run before WriteBoundSheet,
   /// which reads sheetName.Length.
   /// </summary>
   internal SheetBlock()
   {
   }

   internal SheetBlock(string name)
   {
      sheetName = name;

      // These are defaults for a new sheet. paperSize, sheetVisibility, sheetType and the public
      // margins stay zero.
      sheetStreamPosition = 935;
      printScale = 100;
      startPageNumber = 0;
      fitToWidth = 1;
      fitToHeight = 1;
      setupOptions = 1154;
      horizontalResolution = 300;
      verticalResolution = 300;
      headerMargin = 0;
      footerMargin = 0;
      copies = 1;
      windowOptions = 1718;
      windowTopRow = 0;
      windowLeftColumn = 0;
      gridLineColorIndex = 64;
      pageBreakPreviewZoom = 0;
      normalZoom = 0;
   }

   internal void ReadBoundSheet(StreamHelper stream)
   {
      sheetStreamPosition = stream.ReadUint();
      sheetVisibility = (byte)stream.ReadByte();
      sheetType = (byte)stream.ReadByte();
      sheetName = stream.ReadUnicodeString(true);
   }

   internal void WriteBoundSheet(StreamHelper stream)
   {
      stream.WriteUshort(0x85);
      // The size is 6 bytes of fixed fields plus 2 bytes per UTF-16 character and 2 more bytes, so
      // a four-character name gives 8 + 8 = 16.
      ushort recordSize = (ushort)(8 + sheetName.Length * 2);
      stream.WriteUshort(recordSize);
      // The position is taken before the offset is written, so it points at that uint for
      // WriteBlock to patch.
      RecordStartPosition = stream.Position;
      stream.WriteUint(sheetStreamPosition);
      stream.WriteByte(sheetVisibility);
      stream.WriteByte(sheetType);
      stream.WriteUnicodeString(sheetName, true);
   }

   internal void ReadIndex(StreamHelper stream)
   {
      // Four bytes are passed over before the row bounds; WriteIndex skips the same four.
      stream.Skip(4);
      FirstRow = stream.ReadUint();
      LastRow = stream.ReadUint();
      defaultColumnWidthPosition = stream.ReadUint();

      // When LastRow is not above FirstRow, no block offsets are read and dbCellPositions keeps
      // its previous value.
      if (LastRow > FirstRow)
      {
         // This rounds the row span up to whole 32-row blocks: FirstRow 0 and LastRow 32 give 31 /
         // 32 + 1 = 1, and LastRow 33 gives 2.
         uint blockCount = (LastRow - FirstRow - 1) / 32 + 1;
         dbCellPositions = new uint[blockCount];
         for (int c = 0; c < blockCount; c++)
            dbCellPositions[c] = stream.ReadUint();
      }
   }

   internal void WriteIndex(StreamHelper stream)
   {
      stream.WriteUshort(0x20B);

      if (LastRow > FirstRow)
      {
         uint blockCount = (LastRow - FirstRow - 1) / 32 + 1;
         // The 16 covers the four skipped bytes and the three uints, with 4 bytes added for each
         // block offset.
         uint recordSize = 16 + blockCount * 4;
         // Positions read with the index are kept; any missing ones are written as zero.
         Array.Resize(ref dbCellPositions, (int)blockCount);
         stream.WriteUshort((ushort)recordSize);
         stream.Skip(4);
         stream.WriteUint(FirstRow);
         stream.WriteUint(LastRow);
         stream.WriteUint(defaultColumnWidthPosition);
         for (int c = 0; c < blockCount; c++)
            stream.WriteUint(dbCellPositions[c]);
      }
      else
      {
         // Without blocks the record is just those 16 bytes.
         stream.WriteUshort(0x10);
         stream.Skip(4);
         stream.WriteUint(FirstRow);
         stream.WriteUint(LastRow);
         stream.WriteUint(defaultColumnWidthPosition);
      }
   }

   internal void ReadPageSetup(StreamHelper stream)
   {
      paperSize = stream.ReadUshort();
      printScale = stream.ReadUshort();
      startPageNumber = stream.ReadUshort();
      fitToWidth = stream.ReadUshort();
      fitToHeight = stream.ReadUshort();
      setupOptions = stream.ReadUshort();
      horizontalResolution = stream.ReadUshort();
      verticalResolution = stream.ReadUshort();
      headerMargin = stream.ReadDouble();
      footerMargin = stream.ReadDouble();
      copies = stream.ReadUshort();
   }

   internal void WritePageSetup(StreamHelper stream)
   {
      stream.WriteUshort(0xA1);
      // 34 bytes is eight ushorts (16), two doubles (16) and the copies ushort (2).
      stream.WriteUshort(34);
      stream.WriteUshort(paperSize);
      stream.WriteUshort(printScale);
      stream.WriteUshort(startPageNumber);
      stream.WriteUshort(fitToWidth);
      stream.WriteUshort(fitToHeight);
      stream.WriteUshort(setupOptions);
      stream.WriteUshort(horizontalResolution);
      stream.WriteUshort(verticalResolution);
      stream.WriteDouble(headerMargin);
      stream.WriteDouble(footerMargin);
      stream.WriteUshort(copies);
   }

   internal void ReadDimensions(StreamHelper stream)
   {
      dimensionFirstRow = stream.ReadUint();
      dimensionLastRow = stream.ReadUint();
      dimensionFirstColumn = stream.ReadUshort();
      dimensionLastColumn = stream.ReadUshort();
      // The two trailing bytes are skipped to reach the 14-byte record length that WriteDimensions
      // declares.
      stream.Skip(2);
   }

   internal void WriteDimensions(StreamHelper stream)
   {
      stream.WriteUshort(0x200);
      stream.WriteUshort(14);
      stream.WriteUint(dimensionFirstRow);
      stream.WriteUint(dimensionLastRow);
      stream.WriteUshort(dimensionFirstColumn);
      stream.WriteUshort(dimensionLastColumn);
      stream.Skip(2);
   }

   internal void ReadWindow(StreamHelper stream)
   {
      windowOptions = stream.ReadUshort();
      windowTopRow = stream.ReadUshort();
      windowLeftColumn = stream.ReadUshort();
      gridLineColorIndex = stream.ReadUshort();
      stream.Skip(2);
      pageBreakPreviewZoom = stream.ReadUshort();
      normalZoom = stream.ReadUshort();
      stream.Skip(4);
   }

   internal void WriteWindow(StreamHelper stream)
   {
      stream.WriteUshort(0x23E);
      // 18 bytes is four ushorts, 2 skipped, two zoom ushorts and 4 more skipped, matching
      // ReadWindow.
      stream.WriteUshort(18);
      stream.WriteUshort(windowOptions);
      stream.WriteUshort(windowTopRow);
      stream.WriteUshort(windowLeftColumn);
      stream.WriteUshort(gridLineColorIndex);
      stream.Skip(2);
      stream.WriteUshort(pageBreakPreviewZoom);
      stream.WriteUshort(normalZoom);
      stream.Skip(4);
   }

   internal void ReadMergeRanges(StreamHelper stream)
   {
      // Ranges are appended to MergeRanges without clearing it, so reading twice keeps both sets.
      ushort rangeCount = stream.ReadUshort();
      for (int c = 0; c < rangeCount; c++)
      {
         CellRangeRecord range = new CellRangeRecord();
         range.Read(stream);
         MergeRanges.Add(range);
      }
   }

   internal void WriteMergeRanges(StreamHelper stream)
   {
      // No record is written when there are no merged ranges.
      if (MergeRanges.Count > 0)
      {
         // The size counts the two-byte count plus 8 bytes per range, so 3 ranges give 2 * (1 +
         // 12) = 26.
         ushort recordSize = (ushort)(2 * (1 + MergeRanges.Count * 4));

         stream.WriteUshort(0xE5);
         stream.WriteUshort(recordSize);
         stream.WriteUshort((ushort)MergeRanges.Count);
         for (int c = 0; c < MergeRanges.Count; c++)
         {
            // Every item must be a CellRangeRecord; any other item makes the cast null and Write
            // throws.
            CellRangeRecord range = MergeRanges[c] as CellRangeRecord;
            range.Write(stream);
         }
      }
   }

   internal void WriteBlock(BiffWriter writer)
   {
      // The current position is where this sheet begins. It is written into the BoundSheet offset
      // slot, which requires WriteBoundSheet to have run on this stream, and then writing
      // continues from the same place.
      long blockStart = writer.Position;
      writer.Position = RecordStartPosition;
      // The cast to uint keeps only the low 32 bits of the position.
      writer.WriteUint((uint)blockStart);
      writer.Position = blockStart;

      // The records follow in this order: BOF, page setup, column infos, dimensions, row blocks,
      // drawings, window, merges and EOF.
      writer.WriteBof(16);
      WritePageSetup(writer);
      foreach (ColumnInfoRecord columnInfo in ColumnInfos)
         columnInfo.Write(writer);
      WriteDimensions(writer);
      if (Count > 0)
      {
         foreach (DbCellRecord dbCell in this)
            dbCell.Write(writer);
      }
      WriteDrawings(writer);
      WriteWindow(writer);
      WriteMergeRanges(writer);
      writer.WriteEof();
   }

   private void WriteDrawings(StreamHelper stream)
   {
      // Only the first drawing is written with isFirst true; the later ones add to the group that
      // it starts.
      bool isFirst = true;

      uint totalSize = 0;
      ShapeDrawingWriter firstDrawing = null;

      // Drawings must hold only ShapeDrawingWriter items.
      foreach (ShapeDrawingWriter drawing in Drawings)
      {
         // Each call returns the size of the records it wrote, and these sizes are summed for the
         // group header.
         totalSize +=
            drawing.WriteDrawingRecords(stream, isFirst);

         if (isFirst)
         {
            firstDrawing = drawing;
            isFirst = false;
         }

         drawing.WriteObjRecord(stream);
      }

      // With no drawings nothing is written or patched.
      if (firstDrawing != null)
      {
         long savedPosition = stream.Position;

         // The first drawing's two length fields are filled in after the loop, once the total is
         // known. For example, sizes 100 and 80 give 180 for the group length and 204 for the
         // drawing length.
         stream.Position = firstDrawing.GroupLengthOffset;
         stream.WriteUint(totalSize);
         stream.Position = firstDrawing.DrawingLengthOffset;
         stream.WriteUint(totalSize + 24);
         
         // The saved position is restored so that the window and merge records follow the
         // drawings.
         stream.Position = savedPosition;
      }
   }

   internal DbCellRecord AddCellRecord(RowRecord row)
   {
      DbCellRecord block = null ;

      // If the last item is not a DbCellRecord, the as cast gives null and a new block is started.
      if (Count > 0)
         block = this[Count - 1] as DbCellRecord;

      // Rows fill blocks of at most 32, the same block size ReadIndex counts, so the 33rd row
      // opens a second block.
      if (block == null || block.Count >= 32)
      {
         block = new DbCellRecord();
         Add(block);
      }

      block.Add(row);
      return block;
   }
}

}
