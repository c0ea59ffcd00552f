/*
 * Builds and parses the cell and row records of a BIFF8 worksheet stream through
 * BIFF8.StreamHelper. RkRecord and SharedStringRecord write their own id and length, and remember
 * where they started and how many bytes they took. RowRecord holds its cells as an ArrayList, and
 * DbCellRecord holds rows. DbCellRecord.Write emits the rows, then their cells, then an offset
 * index built from those positions and sizes. Its Read needs the rows added first and then assigns
 * the cells in cellRecords to rows by position.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace App.Export.Excel
{
	/// <summary>
	/// One cell whose value is packed into 32 bits: the low two bits are flags and the rest is an
	/// integer. The value constructors all set bit 1 (integer), and the decimal one also sets bit
	/// 0.
	/// </summary>
	class RkRecord : BiffRecord
	{
		ushort row;
		ushort column;
		ushort xfIndex;
		/// <summary>
		/// Kept packed: Write emits it unchanged and Read does not unpack it.
		/// </summary>
		uint rkValue;

		internal RkRecord() { }

		/// <summary>
		/// Number cell: the fraction is cut off and the value shifted left two bits with the integer
		/// flag (bit 1) set, e.g. 5.7f becomes 5, stored as (5 << 2) | 2 = 22.
		/// </summary>
		internal RkRecord(ushort rowIndex, ushort columnIndex,
            ushort formatIndex, float value)
		{
			row = rowIndex;
			column = columnIndex;
			xfIndex = formatIndex;
			rkValue = (uint)value;
			rkValue <<= 2;	// number
			rkValue |= 2;	// integer
		}

		internal RkRecord(ushort rowIndex, ushort columnIndex,
            ushort formatIndex, DateTime date)
		{
			row = rowIndex;
			column = columnIndex;
			xfIndex = formatIndex;
			// Days count from 1899-12-30, so 1900-01-01 is 2 days and packs to (2 << 2) | 2 = 10.
			// The time of day is dropped because only span.Days is used.
			DateTime baseDate = new DateTime(1899, 12, 30);
			long ticks = date.Ticks - baseDate.Ticks;
			TimeSpan span = new TimeSpan(ticks);
			rkValue = (uint)((span.Days << 2) | 0x02);
		}

		internal RkRecord(ushort rowIndex, ushort columnIndex,
            ushort formatIndex, decimal amount)
		{
			row = rowIndex;
			column = columnIndex;
			xfIndex = formatIndex;
			// Scaled to hundredths and truncated, so 12.34m becomes 1234 and is stored as (1234 <<
			// 2) | 3 = 4939. Bit 0 marks the stored number as 100 times the value.
			long cents = (long)(amount * 100);
			rkValue = (uint)cents;
			rkValue <<= 2;
			rkValue |= 3;	// currency as integer
		}

		internal override void Read(BIFF8.StreamHelper stream)
		{
			// Only the 10-byte body is read here, so the id and length must already have been
			// consumed.
			position = stream.Position;
			row = stream.ReadUshort();
			column = stream.ReadUshort();
			xfIndex = stream.ReadUshort();
			rkValue = stream.ReadUint();
		}

		internal override void Write(BIFF8.StreamHelper stream)
		{
			// Taken before the header, so recordSize comes to 14 (4 header bytes plus 10 body
			// bytes). DbCellRecord sums these sizes into its cell offsets.
			position = stream.Position;
			stream.WriteUshort(638);
			stream.WriteUshort(10);
			stream.WriteUshort(row);
			stream.WriteUshort(column);
			stream.WriteUshort(xfIndex);
			stream.WriteUint(rkValue);
			recordSize = (ushort)(stream.Position - position);
		}
	}

	/// <summary>
	/// Reads and writes only four bounds, 8 bytes, with no record header, and sets neither position
	/// nor recordSize.
	/// </summary>
	class CellRangeRecord : BiffRecord
	{
		ushort firstRow;
		ushort lastRow;
		ushort firstColumn;
		ushort lastColumn;

		internal CellRangeRecord() { }

		internal CellRangeRecord(ushort fromRow, ushort toRow,
            ushort fromColumn, ushort toColumn)
		{
			firstRow = fromRow;
			lastRow = toRow;
			firstColumn = fromColumn;
			lastColumn = toColumn;
		}

		internal override void Read(BIFF8.StreamHelper stream)
		{
			firstRow = stream.ReadUshort();
			lastRow = stream.ReadUshort();
			firstColumn = stream.ReadUshort();
			lastColumn = stream.ReadUshort();
		}

		internal override void Write(BIFF8.StreamHelper stream)
		{
			stream.WriteUshort(firstRow);
			stream.WriteUshort(lastRow);
			stream.WriteUshort(firstColumn);
			stream.WriteUshort(lastColumn);
		}
	}

	/// <summary>
	/// Cell that points at a string by its index in a shared string table. The body layout matches
	/// RkRecord's, with a 32-bit index in place of the packed value.
	/// </summary>
	class SharedStringRecord : BiffRecord
	{
		ushort row;
		ushort column;
		ushort xfIndex;
		uint stringIndex;

		internal SharedStringRecord() { }

		internal SharedStringRecord(ushort rowIndex, ushort columnIndex,
            ushort formatIndex, uint sstIndex)
		{
			row = rowIndex;
			column = columnIndex;
			xfIndex = formatIndex;
			stringIndex = sstIndex;
		}

		internal override void Read(BIFF8.StreamHelper stream)
		{
			position = stream.Position;
			row = stream.ReadUshort();
			column = stream.ReadUshort();
			xfIndex = stream.ReadUshort();
			stringIndex = stream.ReadUint();
		}

		internal override void Write(BIFF8.StreamHelper stream)
		{
			position = stream.Position;
			stream.WriteUshort(253);
			stream.WriteUshort(10);
			stream.WriteUshort(row);
			stream.WriteUshort(column);
			stream.WriteUshort(xfIndex);
			stream.WriteUint(stringIndex);
			recordSize = (ushort)(stream.Position - position);
		}
	}

	/// <summary>
	/// Not a BiffRecord, so nothing tracks its position or size. It writes id 125 and a 12-byte
	/// body whose last 2 bytes are skipped rather than written.
	/// </summary>
	class ColumnInfoRecord
	{
		ushort firstColumn;
		ushort lastColumn;
		ushort width;
		ushort xfIndex;
		ushort options;

		internal ColumnInfoRecord() { }

		internal ColumnInfoRecord(ushort column, ushort columnWidth,
            ushort formatIndex)
		{
			firstColumn = column;
			lastColumn = column;
			width = columnWidth;
			xfIndex = formatIndex;
			options = 0;
		}

		internal void Read(BIFF8.StreamHelper stream)
		{
			firstColumn = stream.ReadUshort();
			lastColumn = stream.ReadUshort();
			width = stream.ReadUshort();
			xfIndex = stream.ReadUshort();
			options = stream.ReadUshort();
			stream.Skip(2);
		}

		internal void Write(BIFF8.StreamHelper stream)
		{
			stream.WriteUshort(125);
			stream.WriteUshort(12);
			stream.WriteUshort(firstColumn);
			stream.WriteUshort(lastColumn);
			stream.WriteUshort(width);
			stream.WriteUshort(xfIndex);
			stream.WriteUshort(options);
			stream.Skip(2);
		}
	}

	class DbCellRecord : ArrayList
	{
		ushort[] cellOffsets;
		int firstRowOffset;
		/// <summary>
		/// A flat list of cells that only Read uses, to distribute them into the rows held by this
		/// list.
		/// </summary>
		internal ArrayList cellRecords = new ArrayList();

		public DbCellRecord() { }

		internal void Read(BIFF8.StreamHelper stream)
		{
			int start = (int)stream.Position;
			firstRowOffset = stream.ReadInt();
			// Rows must already be in the list, because Count fixes how many offsets are read and
			// the loop casts each entry to RowRecord.
			cellOffsets = stream.ReadUshorts(Count);
			// Steps back firstRowOffset and forward 20 bytes, the size of one row record including
			// its header. From there, the offsets added below move from one row's cells to the
			// next.
			start -= firstRowOffset;
			start += 4 + 16;	// rrd head
			int index = 0;
			for (index = 0; index < cellOffsets.Length; )
			{
				// This offset moves start to the current row's cells. The following offset, the
				// byte length of those cells, marks the end of the window. The last row's window
				// stays open, so every later cell goes to it. A cell that falls in no window is
				// added to no row.
				start += cellOffsets[index];
				RowRecord row = this[index++] as RowRecord;
				int end;
				if (index < cellOffsets.Length)
				{
					end = start + cellOffsets[index];
				}
				else
				{
					end = int.MaxValue;
				}
				foreach (BiffRecord record in cellRecords)
				{
					if (record.position >= start && record.position < end)
					{
						row.Add(record);
					}
				}
			}
		}

		internal void Write(BIFF8.StreamHelper stream)
		{
			// Every row is written before any cell, so each dataStartPosition is set and the row
			// records sit together. The cells then follow row by row in the layout the offsets
			// below describe.
			foreach (RowRecord row in this)
			{
				row.Write(stream);
			}
			foreach (RowRecord rowCells in this)
			{
				foreach (BiffRecord cell in rowCells)
				{
					cell.Write(stream);
				}
			}
			stream.WriteUshort(215);	// Record id
			// A 4-byte row offset plus a 2-byte offset per row; 3 rows give 10.
			ushort length = (ushort)(4 + 2 * this.Count);	// Length
			stream.WriteUshort(length);
			RowRecord firstRow;
			// Needs at least one row, and that row must already be written so dataStartPosition is
			// set. The offset runs back from the start of this record, 4 bytes before the position,
			// to the start of the first row record, 20 bytes before its dataStartPosition.
			firstRow = this[0] as RowRecord;
			uint rowOffset = (uint)(stream.Position + 16 - firstRow.dataStartPosition);
			stream.WriteUint(rowOffset);
			// The first cell offset counts from the start of the second row record, past the other
			// rows' 20 bytes each.
			ushort cellOffset = (ushort)((this.Count - 1) * 20);
			// With 3 rows the first offset is 40. If the first row has two 14-byte RK cells, the
			// next offset written is 28.
			foreach (RowRecord row in this)
			{
				// Every row writes an offset; the next offset is the size of all this row's cell
				// records, none for a row without cells.
				stream.WriteUshort(cellOffset);
				cellOffset = 0;
				foreach (BiffRecord cell in row)
					cellOffset += cell.recordSize;
			}
		}
	}

	/// <summary>
	/// Its list holds the row's cells. The record is id 520 with a 16-byte body: four ushorts, 4
	/// skipped bytes, then the flags.
	/// </summary>
	class RowRecord : ArrayList
	{
		ushort rowIndex;
		ushort firstColumn;
		ushort lastColumn;
		ushort height;
		uint flags;
		internal int dataStartPosition;

		internal RowRecord() { }

		internal RowRecord(ushort rowIndex, ushort firstColumn,
            ushort lastColumn, ushort height, uint flags)
		{
			this.rowIndex = rowIndex;
			this.firstColumn = firstColumn;
			this.lastColumn = lastColumn;
			this.height = height;
			this.flags = flags;
		}

		internal void Read(BIFF8.StreamHelper stream)
		{
			rowIndex = stream.ReadUshort();
			firstColumn = stream.ReadUshort();
			lastColumn = stream.ReadUshort();
			height = stream.ReadUshort();
			stream.Skip(4);
			flags = stream.ReadUint();
			dataStartPosition = (int)stream.Position;
		}

		internal void Write(BIFF8.StreamHelper stream)
		{
			stream.WriteUshort(520);
			stream.WriteUshort(16);
			stream.WriteUshort(rowIndex);
			stream.WriteUshort(firstColumn);
			stream.WriteUshort(lastColumn);
			stream.WriteUshort(height);
			stream.Skip(4);
			stream.WriteUint(flags);	// strmRowRef
			// This is the stream position just past this row's body, which DbCellRecord.Write uses
			// to reach back to the first row.
			dataStartPosition = (int)stream.Position;
		}
	}
}
