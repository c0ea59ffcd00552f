using System;
using System.Collections;
using System.Text;
using System.Drawing;
using BIFF8;
using FastReport;
using FastReport.Export;

namespace App.Export.Excel
{
	/// <summary>
	/// A cell record of a worksheet: it keeps where it was read or written (DbCellRecord sorts
	/// read cells into rows by it) and the size it took when written, header included.
	/// </summary>
	abstract class BiffRecord
	{
		internal long position;
		internal ushort recordSize;

		internal abstract void Read(StreamHelper stream);

		internal abstract void Write(StreamHelper stream);
	}

	/// <summary>BLANK (0x201): a cell with a format and no value.</summary>
	class BlankCellRecord : BiffRecord
	{
		ushort row;
		ushort column;
		ushort xfIndex;

		internal BlankCellRecord() { }

		internal BlankCellRecord(ushort rowIndex, ushort columnIndex, ushort formatIndex)
		{
			row = rowIndex;
			column = columnIndex;
			xfIndex = formatIndex;
		}

		internal override void Read(StreamHelper stream)
		{
			position = stream.Position;
			row = stream.ReadUshort();
			column = stream.ReadUshort();
			xfIndex = stream.ReadUshort();
		}

		internal override void Write(StreamHelper stream)
		{
			position = stream.Position;
			stream.WriteUshort(513);
			stream.WriteUshort(6);
			stream.WriteUshort(row);
			stream.WriteUshort(column);
			stream.WriteUshort(xfIndex);
			recordSize = (ushort)(stream.Position - position);
		}
	}

	/// <summary>NUMBER (0x203): a cell holding an 8-byte floating point value.</summary>
	class NumberCellRecord : BiffRecord
	{
		ushort row;
		ushort column;
		ushort xfIndex;
		internal double Value;

		internal override void Read(StreamHelper stream)
		{
			position = stream.Position;
			row = stream.ReadUshort();
			column = stream.ReadUshort();
			xfIndex = stream.ReadUshort();
			Value = stream.ReadDouble();
		}

		internal override void Write(StreamHelper stream)
		{
			position = stream.Position;
			stream.WriteUshort(515);
			stream.WriteUshort(14);
			stream.WriteUshort(row);
			stream.WriteUshort(column);
			stream.WriteUshort(xfIndex);
			stream.WriteDouble(Value);
			recordSize = (ushort)(stream.Position - position);
		}
	}

	/// <summary>
	/// MULBLANK (0xBE): a run of blank cells in one row, one format index per cell, closed by the
	/// last column. The record length gives the run's size.
	/// </summary>
	class IntegerCellRecord : BiffRecord
	{
		ushort length;
		ushort row;
		ushort firstColumn;
		ushort[] xfIndexes;
		ushort lastColumn;

		internal IntegerCellRecord(ushort recordLength)
		{
			length = recordLength;
		}

		internal override void Read(StreamHelper stream)
		{
			position = stream.Position;
			row = stream.ReadUshort();
			firstColumn = stream.ReadUshort();
			xfIndexes = stream.ReadUshorts((length - 6) / 2);
			lastColumn = stream.ReadUshort();
		}

		internal override void Write(StreamHelper stream)
		{
			position = stream.Position;
			stream.WriteUshort(190);
			stream.WriteUshort((ushort)(6 + xfIndexes.Length * 2));
			stream.WriteUshort(row);
			stream.WriteUshort(firstColumn);
			foreach (ushort xf in xfIndexes)
				stream.WriteUshort(xf);
			stream.WriteUshort(lastColumn);
			recordSize = (ushort)(stream.Position - position);
		}
	}

	/// <summary>
	/// The shared string table (SST, 0xFC): every text cell refers to a string by its index here.
	/// Records hold at most 8224 bytes; the rest goes into CONTINUE (0x3C) records, where a string
	/// cut in its characters goes on after a new option byte.
	/// </summary>
	class SharedStringTable
	{
		const int MaxRecordData = 8224;
		ArrayList strings = new ArrayList();
		uint totalCount;

		internal uint Count
		{
			get { return (uint)strings.Count; }
		}

		internal void AddString(string text)
		{
			strings.Add(text);
			totalCount++;
		}

		internal void Write(StreamHelper stream)
		{
			long recordStart = stream.Position;
			stream.WriteUshort(252);
			stream.WriteUshort(0);
			stream.WriteUint(totalCount);
			stream.WriteUint(Count);
			int free = MaxRecordData - 8;
			foreach (string text in strings)
			{
				// the count and option byte plus one character stay together
				if (free < 5)
				{
					recordStart = StartContinue(stream, recordStart);
					free = MaxRecordData;
				}
				stream.WriteUshort((ushort)text.Length);
				stream.WriteByte(1);
				free -= 3;
				int next = 0;
				while (next < text.Length)
				{
					if (free < 2)
					{
						recordStart = StartContinue(stream, recordStart);
						stream.WriteByte(1);
						free = MaxRecordData - 1;
					}
					int count = Math.Min(free / 2, text.Length - next);
					stream.WriteBytes(Encoding.Unicode.GetBytes(text.Substring(next, count)));
					next += count;
					free -= count * 2;
				}
			}
			EndRecord(stream, recordStart);
		}

		static void EndRecord(StreamHelper stream, long recordStart)
		{
			long end = stream.Position;
			stream.Position = recordStart + 2;
			stream.WriteUshort((ushort)(end - recordStart - 4));
			stream.Position = end;
		}

		static long StartContinue(StreamHelper stream, long recordStart)
		{
			EndRecord(stream, recordStart);
			long start = stream.Position;
			stream.WriteUshort(60);
			stream.WriteUshort(0);
			return start;
		}

		/// <summary>
		/// Reads the table from the record body at the stream position and the CONTINUE records
		/// after it. Returns the bytes taken from the stream, continuation headers included.
		/// </summary>
		internal int Read(StreamHelper stream, int length)
		{
			long start = stream.Position;
			ContinuedReader reader = new ContinuedReader(stream, start + length);
			totalCount = reader.ReadUint();
			uint unique = reader.ReadUint();
			strings.Clear();
			for (uint i = 0; i < unique; i++)
			{
				int count = reader.ReadUshort();
				int options = reader.ReadByte();
				int runs = (options & 8) != 0 ? reader.ReadUshort() : 0;
				int extSize = (options & 4) != 0 ? (int)reader.ReadUint() : 0;
				StringBuilder sb = new StringBuilder(count);
				while (sb.Length < count)
				{
					if (reader.AtRecordEnd)
					{
						// characters going on in a CONTINUE record get a new option byte
						reader.NextRecord();
						options = reader.ReadByte();
					}
					if ((options & 1) != 0)
						sb.Append((char)reader.ReadUshort());
					else
						sb.Append((char)reader.ReadByte());
				}
				reader.Skip(runs * 4 + extSize);
				strings.Add(sb.ToString());
			}
			return (int)(stream.Position - start);
		}

		/// <summary>Reads across the boundary of a record into the CONTINUE records that follow.</summary>
		class ContinuedReader
		{
			StreamHelper stream;
			long recordEnd;

			internal ContinuedReader(StreamHelper stream, long recordEnd)
			{
				this.stream = stream;
				this.recordEnd = recordEnd;
			}

			internal bool AtRecordEnd
			{
				get { return stream.Position >= recordEnd; }
			}

			internal void NextRecord()
			{
				stream.Position = recordEnd;
				ushort type = stream.ReadUshort();
				ushort length = stream.ReadUshort();
				if (type != 60)
					throw new Exception(StringLookup.GetString(67749));
				recordEnd = stream.Position + length;
			}

			internal int ReadByte()
			{
				if (AtRecordEnd)
					NextRecord();
				return stream.ReadByte();
			}

			internal ushort ReadUshort()
			{
				return (ushort)(ReadByte() | (ReadByte() << 8));
			}

			internal uint ReadUint()
			{
				return (uint)(ReadUshort() | (ReadUshort() << 16));
			}

			internal void Skip(int count)
			{
				for (int i = 0; i < count; i++)
					ReadByte();
			}
		}
	}

	/// <summary>
	/// One property of an Office drawing property table: a 6-byte entry (id, value) and, for a
	/// complex property (id bit 0x8000), data written after all the entries, whose length is the
	/// value.
	/// </summary>
	class EscherRecord
	{
		ushort id;
		uint value;
		byte[] complexData;

		internal EscherRecord() { }

		internal EscherRecord(ushort propertyId, uint propertyValue)
		{
			id = propertyId;
			value = propertyValue;
		}

		/// <summary>A complex property holding a zero-ended UTF-16 string.</summary>
		internal EscherRecord(ushort propertyId, string text)
		{
			id = (ushort)(propertyId | 0x8000);
			complexData = Encoding.Unicode.GetBytes(text + "\0");
			value = (uint)complexData.Length;
		}

		internal uint ReadProperty(StreamHelper stream)
		{
			id = stream.ReadUshort();
			value = stream.ReadUint();
			return 6;
		}

		internal void ReadComplexData(StreamHelper stream)
		{
			if ((id & 0x8000) != 0)
				complexData = stream.ReadBytes((int)value);
		}

		internal void WriteProperty(StreamHelper stream)
		{
			stream.WriteUshort(id);
			stream.WriteUint(value);
		}

		internal void WriteComplexData(StreamHelper stream)
		{
			if (complexData != null)
				stream.WriteBytes(complexData);
		}

		internal uint ReadHeader(StreamHelper stream)
		{
			return ReadProperty(stream);
		}

		internal void ReadData(StreamHelper stream)
		{
			ReadComplexData(stream);
		}

		internal void WriteHeader(StreamHelper stream)
		{
			WriteProperty(stream);
		}

		internal void WriteData(StreamHelper stream)
		{
			WriteComplexData(stream);
		}
	}

	/// <summary>
	/// XF (0xE0): the cell format record. XF 0 is the style XF cells inherit from; XF n (n &gt; 0)
	/// is the cell format of matrix style n - 1, whose font is font record n - 1 (font index 4
	/// does not exist in BIFF8, so the indexes after 3 move up by one).
	/// </summary>
	class CellRecord
	{
		ushort fontIndex;
		ushort formatIndex;
		ushort flags;
		byte alignment;
		byte rotation;
		byte indent;
		byte usedAttributes;
		uint borders;
		uint bordersAndFill;
		ushort fillColors;

		internal CellRecord() { }

		internal CellRecord(bool isStyle, ushort xfIndex, ExportIEMStyle style)
		{
			if (isStyle)
			{
				fontIndex = 0;
				// locked, style XF, no parent
				flags = 0xFFF5;
			}
			else
			{
				int fontRecord = xfIndex - 1;
				fontIndex = (ushort)(fontRecord < 4 ? fontRecord : fontRecord + 1);
				// locked, parent XF 0
				flags = 0x0001;
				usedAttributes = 0xFC;
			}
			alignment = (byte)(GetHorzAlign(style.HAlign) | (style.WordWrap ? 8 : 0) | ((int)style.VAlign << 4));
			rotation = GetRotation(style.Angle);
			Border border = style.Border;
			uint left = GetLineStyle(border, BorderLines.Left, border.LeftLine);
			uint right = GetLineStyle(border, BorderLines.Right, border.RightLine);
			uint top = GetLineStyle(border, BorderLines.Top, border.TopLine);
			uint bottom = GetLineStyle(border, BorderLines.Bottom, border.BottomLine);
			borders = left | (right << 4) | (top << 8) | (bottom << 12)
				| (GetColorIndex(border.LeftLine.Color) << 16) | (GetColorIndex(border.RightLine.Color) << 23);
			bordersAndFill = GetColorIndex(border.TopLine.Color) | (GetColorIndex(border.BottomLine.Color) << 7);
			if (style.FillColor.A == 0)
			{
				fillColors = 64 | (65 << 7);
			}
			else
			{
				// solid pattern in the fill colour
				bordersAndFill |= 1u << 26;
				fillColors = (ushort)(GetColorIndex(style.FillColor) | (65 << 7));
			}
		}

		static int GetHorzAlign(HorzAlign align)
		{
			switch (align)
			{
				case HorzAlign.Center: return 2;
				case HorzAlign.Right: return 3;
				case HorzAlign.Justify: return 5;
				default: return 1;
			}
		}

		/// <summary>
		/// The angle is clockwise in degrees; XF keeps 1..90 for counter-clockwise and 91..180
		/// for 1..90 degrees clockwise. Other angles are written unrotated.
		/// </summary>
		static byte GetRotation(int angle)
		{
			angle = ((angle % 360) + 360) % 360;
			if (angle > 0 && angle <= 90)
				return (byte)(90 + angle);
			if (angle >= 270)
				return (byte)(360 - angle);
			return 0;
		}

		static uint GetLineStyle(Border border, BorderLines side, BorderLine line)
		{
			if ((border.Lines & side) == 0)
				return 0;
			switch (line.Style)
			{
				case LineStyle.Dash: return 3;
				case LineStyle.Dot: return 4;
				case LineStyle.DashDot: return 9;
				case LineStyle.DashDotDot: return 11;
				case LineStyle.Double: return 6;
				default: return line.Width < 1.5f ? 1u : line.Width < 2.5f ? 2u : 5u;
			}
		}

		/// <summary>The BIFF8 default palette (colour indexes 8 to 63).</summary>
		static readonly int[] palette = {
			0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
			0x800000, 0x008000, 0x000080, 0x808000, 0x800080, 0x008080, 0xC0C0C0, 0x808080,
			0x9999FF, 0x993366, 0xFFFFCC, 0xCCFFFF, 0x660066, 0xFF8080, 0x0066CC, 0xCCCCFF,
			0x000080, 0xFF00FF, 0xFFFF00, 0x00FFFF, 0x800080, 0x800000, 0x008080, 0x0000FF,
			0x00CCFF, 0xCCFFFF, 0xCCFFCC, 0xFFFF99, 0x99CCFF, 0xFF99CC, 0xCC99FF, 0xFFCC99,
			0x3366FF, 0x33CCCC, 0x99CC00, 0xFFCC00, 0xFF9900, 0xFF6600, 0x666699, 0x969696,
			0x003366, 0x339966, 0x003300, 0x333300, 0x993300, 0x993366, 0x333399, 0x333333 };

		/// <summary>The index of the nearest colour of the default palette.</summary>
		internal static uint GetColorIndex(Color color)
		{
			int best = 0;
			int bestDistance = int.MaxValue;
			for (int i = 0; i < palette.Length; i++)
			{
				int r = ((palette[i] >> 16) & 0xFF) - color.R;
				int g = ((palette[i] >> 8) & 0xFF) - color.G;
				int b = (palette[i] & 0xFF) - color.B;
				int distance = r * r + g * g + b * b;
				if (distance < bestDistance)
				{
					best = i;
					bestDistance = distance;
				}
			}
			return (uint)(best + 8);
		}

		internal void Read(StreamHelper stream)
		{
			fontIndex = stream.ReadUshort();
			formatIndex = stream.ReadUshort();
			flags = stream.ReadUshort();
			alignment = (byte)stream.ReadByte();
			rotation = (byte)stream.ReadByte();
			indent = (byte)stream.ReadByte();
			usedAttributes = (byte)stream.ReadByte();
			borders = stream.ReadUint();
			bordersAndFill = stream.ReadUint();
			fillColors = stream.ReadUshort();
		}

		internal void Write(StreamHelper stream)
		{
			stream.WriteUshort(224);
			stream.WriteUshort(20);
			stream.WriteUshort(fontIndex);
			stream.WriteUshort(formatIndex);
			stream.WriteUshort(flags);
			stream.WriteByte(alignment);
			stream.WriteByte(rotation);
			stream.WriteByte(indent);
			stream.WriteByte(usedAttributes);
			stream.WriteUint(borders);
			stream.WriteUint(bordersAndFill);
			stream.WriteUshort(fillColors);
		}
	}

	/// <summary>
	/// STYLE (0x293): a named cell style on the style XF 0. Matrix style 0 gives the built-in
	/// Normal style, the others user styles named after their number.
	/// </summary>
	class ColumnRecord
	{
		ushort xfIndex;
		byte builtInStyle;
		byte outlineLevel;
		string name;

		internal ColumnRecord() { }

		internal ColumnRecord(ushort styleIndex, ExportIEMStyle style)
		{
			if (styleIndex == 0)
			{
				xfIndex = 0x8000;
				builtInStyle = 0;
				outlineLevel = 0xFF;
			}
			else
			{
				xfIndex = 0;
				name = "Style" + styleIndex;
			}
		}

		internal void Read(StreamHelper stream)
		{
			xfIndex = stream.ReadUshort();
			if ((xfIndex & 0x8000) != 0)
			{
				builtInStyle = (byte)stream.ReadByte();
				outlineLevel = (byte)stream.ReadByte();
			}
			else
			{
				name = stream.ReadUnicodeString(false);
			}
		}

		internal void Write(StreamHelper stream)
		{
			stream.WriteUshort(659);
			if ((xfIndex & 0x8000) != 0)
			{
				stream.WriteUshort(4);
				stream.WriteUshort(xfIndex);
				stream.WriteByte(builtInStyle);
				stream.WriteByte(outlineLevel);
			}
			else
			{
				stream.WriteUshort((ushort)(2 + stream.UnicodeStringSize(name, false)));
				stream.WriteUshort(xfIndex);
				stream.WriteUnicodeString(name, false);
			}
		}
	}
}
