namespace BIFF8 {
	using System;
	using System.IO;
	using System.Text;

	/// <summary>
	/// An in-memory stream with little-endian reads and writes of the values the compound file
	/// and the workbook records are made of.
	/// </summary>
	public class StreamHelper : MemoryStream {
		public StreamHelper() : base() {
		}

		/// <summary>
		/// Reads count bytes. Past the end of the stream the rest of the array stays zero, as the
		/// unused tail of a sector.
		/// </summary>
		public byte[] ReadBytes(int count) {
			byte[] b = new byte[count];
			int read = 0;
			while (read < count) {
				int n = Read(b, read, count - read);
				if (n <= 0) {
					break;
				}
				read += n;
			}
			return b;
		}

		private byte[] ReadValue(int count) {
			if (Position + count > Length) {
				throw new EndOfStreamException();
			}
			return ReadBytes(count);
		}

		public ushort ReadUshort() {
			byte[] b = ReadValue(2);
			return (ushort) (b[0] | (b[1] << 8));
		}

		public uint ReadUint() {
			byte[] b = ReadValue(4);
			return BitConverter.ToUInt32(b, 0);
		}

		public int ReadInt() {
			return (int) ReadUint();
		}

		public double ReadDouble() {
			return BitConverter.ToDouble(ReadValue(8), 0);
		}

		public int[] ReadInts(int count) {
			int[] a = new int[count];
			for (int i = 0; i < count; i++) {
				a[i] = ReadInt();
			}
			return a;
		}

		public ushort[] ReadUshorts(int count) {
			ushort[] a = new ushort[count];
			for (int i = 0; i < count; i++) {
				a[i] = ReadUshort();
			}
			return a;
		}

		public void WriteBytes(byte[] b) {
			Write(b, 0, b.Length);
		}

		public void WriteUshort(ushort v) {
			WriteByte((byte) v);
			WriteByte((byte) (v >> 8));
		}

		public void WriteUint(uint v) {
			WriteBytes(BitConverter.GetBytes(v));
		}

		public void WriteInt(int v) {
			WriteBytes(BitConverter.GetBytes(v));
		}

		public void WriteDouble(double v) {
			WriteBytes(BitConverter.GetBytes(v));
		}

		public void WriteInts(int[] a) {
			foreach (int v in a) {
				WriteInt(v);
			}
		}

		/// <summary>
		/// Moves the position on by count bytes, both when reading and when writing; past the end
		/// the stream grows with zero bytes.
		/// </summary>
		public void Skip(int count) {
			if (Position + count > Length) {
				SetLength(Position + count);
			}
			Position += count;
		}

		public void SkipBytes(int count) {
			Skip(count);
		}

		/// <summary>
		/// Reads a BIFF8 unicode string: a character count (one byte when shortCount, else two), an
		/// option byte (bit 0: two-byte characters) and the characters.
		/// </summary>
		public string ReadUnicodeString(bool shortCount) {
			int count = shortCount ? ReadByte() : ReadUshort();
			int options = ReadByte();
			if ((options & 1) != 0) {
				return Encoding.Unicode.GetString(ReadBytes(count * 2));
			}
			byte[] b = ReadBytes(count);
			char[] c = new char[count];
			for (int i = 0; i < count; i++) {
				c[i] = (char) b[i];
			}
			return new string(c);
		}

		/// <summary>
		/// Writes a string as ReadUnicodeString reads it, always with two-byte characters.
		/// </summary>
		internal void WriteUnicodeString(string text, bool shortCount) {
			if (shortCount) {
				WriteByte((byte) text.Length);
			}
			else {
				WriteUshort((ushort) text.Length);
			}
			WriteByte(1);
			WriteBytes(Encoding.Unicode.GetBytes(text));
		}

		/// <summary>The number of bytes WriteUnicodeString writes for text.</summary>
		internal int UnicodeStringSize(string text, bool shortCount) {
			return (shortCount ? 2 : 3) + text.Length * 2;
		}
	}
}
