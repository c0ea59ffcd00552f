/*
 * Holds a whole compound document in memory as one stream and keeps its header fields, sector
 * table and short-sector table in step with it. A document is either loaded by the FileStream
 * constructor and then Read, which parses the 512-byte header and rebuilds both tables from the
 * sectors it names, or started fresh by the default constructor, whose Reset lays out a new header
 * and claims the directory and short-table sectors. Sectors are then claimed through the Allocate
 * methods and stream data is copied in or out along sector chains. Write serializes the header and
 * tables back, and WriteTo then copies out the bytes.
 */
namespace BIFF8 {
	using System;
	using System.IO;
	using System.Collections;
	using App.Export.Excel;

	public class CompoundDocumentHeader : StreamHelper {
		private byte[] signature = new byte[8];
		private byte[] classId = new byte[16];
		private ushort minorVersion;
		private ushort majorVersion;
		private ushort byteOrder;
		private ushort sectorShift;
		private ushort miniSectorShift;
		private uint fatSectorCount;
		public int Dir;
		public uint MinStreamSize;
		private int miniFatStart;
		private uint miniFatSectorCount;
		private int difatStart;
		private uint difatSectorCount;
		/// <summary>
		/// Header slots naming the sectors that hold the sector table; 0x6d ints (436 bytes) after
		/// 76 bytes of fields fill the header to exactly 512 bytes.
		/// </summary>
		private int[] difat = new int[0x6d];
		/// <summary>
		/// Sector table of boxed ints, one per sector: the next sector of a chain, -1 free, -2 end
		/// of chain, -3 a sector holding the table itself; it grows SectorSize/4 entries at a time.
		/// </summary>
		private ArrayList fat = new ArrayList();
		private ArrayList miniFat = new ArrayList();
		private uint miniSectorsUsed;
		private uint sectorsUsed;
		internal CompoundStream ContentStream;
		/// <summary>
		/// Copies the entire file into this stream and rewinds; Read must follow to parse it, and
		/// ContentStream stays unset until LoadStreamContent.
		/// </summary>
		public CompoundDocumentHeader(FileStream f) {
			byte[] b = new byte[f.Length];
			f.Read(b, 0, (int) f.Length);
			Write(b, 0, (int) f.Length);
			Position = 0;
		}
		/// <summary>
		/// ContentStream must exist before Reset, which truncates it.
		/// </summary>
		public CompoundDocumentHeader() {
			ContentStream = new CompoundStream();
			Reset();
			Position = 0;
		}
		public int SectorSize {
			get {
				return 1 << sectorShift;
			}
		}
		public int ShortSectorSize {
			get {
				return 1 << miniSectorShift;
			}
		}
		/// <summary>
		/// Sector 0 begins right after the 512-byte header; with 512-byte sectors, sector 2 starts
		/// at 512 + 2 * 512 = 1536.
		/// </summary>
		public int SectorOffset(int c) {
			return 512 + c * this.SectorSize;
		}
		/// <summary>
		/// Counted from the start of the short-sector data, not the file: with 64-byte short
		/// sectors, short sector 3 starts at 192.
		/// </summary>
		public int ShortSectorOffset(int c) {
			return c * this.ShortSectorSize;
		}
		public int NextSector(int c) {
			if (c < 0 || c >= fat.Count) {
				throw new InvalidDataException("Sector index is outside the sector table.");
			}
			return (int) fat[c];
		}

		internal int SectorCount {
			get {
				return fat.Count;
			}
		}
		public int NextShortSector(int c) {
			return (int) miniFat[c];
		}
		public void Read() {
			signature = ReadBytes(signature.Length);
			classId = ReadBytes(classId.Length);
			minorVersion = ReadUshort();
			majorVersion = ReadUshort();
			byteOrder = ReadUshort();
			sectorShift = ReadUshort();
			miniSectorShift = ReadUshort();
			// Shifts outside 7..30 would give sectors under 128 bytes or overflow 1 << shift, so
			// they are rejected before any sector offset is used.
			if (sectorShift < 7 || sectorShift > 30 || SectorSize > Length) {
				throw new InvalidDataException("Sector size in the file header is not valid.");
			}
			SkipBytes(10);
			fatSectorCount = ReadUint();
			Dir = ReadInt();
			SkipBytes(4);
			MinStreamSize = ReadUint();
			miniFatStart = ReadInt();
			miniFatSectorCount = ReadUint();
			difatStart = ReadInt();
			difatSectorCount = ReadUint();
			difat = ReadInts(difat.Length);
			// Each of the first fatSectorCount header slots names one table sector, appended in
			// order, so table entry n describes sector n.
			for (int i = 0; i < fatSectorCount; i++) {
				if (i >= difat.Length) {
					throw new Exception(StringLookup.Get(69358));
				}
				Position = this.SectorOffset(difat[i]);
				fat.AddRange(new ArrayList(ReadInts(SectorSize / 4)));
			}
			if (miniFatSectorCount > (uint) fat.Count) {
				throw new InvalidDataException("Short sector table is longer than the sector table.");
			}
			// The short table is read by following its chain through the sector table for
			// miniFatSectorCount sectors, checking each index before seeking.
			int c = miniFatStart;
			for (int count = 0; count < miniFatSectorCount; count++) {
				if (c < 0 || c >= fat.Count) {
					throw new InvalidDataException("Sector index is outside the sector table.");
				}
				Position = this.SectorOffset(c);
				miniFat.AddRange(new ArrayList(ReadInts(SectorSize / 4)));
				c = NextSector(c);
			}
		}
		public void Write() {
			Position = 0;
			WriteBytes(signature);
			WriteBytes(classId);
			WriteUshort(minorVersion);
			WriteUshort(majorVersion);
			WriteUshort(byteOrder);
			WriteUshort(sectorShift);
			WriteUshort(miniSectorShift);
			SkipBytes(10);
			WriteUint(fatSectorCount);
			WriteInt(Dir);
			SkipBytes(4);
			WriteUint(MinStreamSize);
			WriteInt(miniFatStart);
			WriteUint(miniFatSectorCount);
			WriteInt(difatStart);
			WriteUint(difatSectorCount);
			WriteInts(difat);
			// Entry i * SectorSize / 4 + j is the j-th int of the i-th table sector, written back
			// to the sector its header slot names.
			for (int i = 0; i < fatSectorCount; i++) {
				if (i >= difat.Length) {
					throw new Exception(StringLookup.Get(69358));
				}
				Position = this.SectorOffset(difat[i]);
				for (int j = 0; j < SectorSize / 4; j++) {
					WriteInt((int) fat[i * SectorSize / 4 + j]);
				}
			}
			int n = SectorSize / 4;
			int c = miniFatStart;
			// The chain is advanced only while sectors remain; with miniFatSectorCount 0, as after
			// Reset, no short-table sector is written.
			for (int count = 0; count < miniFatSectorCount; ) {
				Position = this.SectorOffset(c);
				for (int j = 0; j < n; j++) {
					WriteInt((int) miniFat[count * n + j]);
				}
				count++;
				if (count != miniFatSectorCount) {
					c = NextSector(c);
				}
			}
		}
		public void Reset() {
			signature = new byte[] { 0xd0, 0xcf, 0x11, 0xe0, 0xa1, 0xb1, 0x1a, 0xe1 };
			minorVersion = 0x3e;
			majorVersion = 3;
			byteOrder = 0xfffe;
			sectorShift = 9;
			miniSectorShift = 6;
			this.fatSectorCount = 0;
			this.MinStreamSize = 4096;
			this.difatStart = -2;
			this.difatSectorCount = 0;
			fat.Clear();
			this.miniFatSectorCount = 0;
			miniFat.Clear();
			for (int i = 0; i < difat.Length; i++) {
				difat[i] = -1;
			}
			this.sectorsUsed = 0;
			this.miniSectorsUsed = 0;
			this.ContentStream.SetLength(0);
			// On the emptied table the first allocation adds a block: sector 0 goes to the
			// directory, sector 1 is marked -3 as the table's own sector, and the short table gets
			// sector 2, while miniFatSectorCount stays 0 until AddShortDataBlock.
			Dir = AllocateSector();
			miniFatStart = AllocateSector();
		}
		internal void WriteTo(Stream output) {
			Position = 0;
			byte[] b = new byte[this.Length];
			Read(b, 0, (int) this.Length);
			output.Write(b, 0, b.Length);
		}
		internal void SeekToSector(int sector) {
			base.Position = this.SectorOffset(sector);
		}
		/// <summary>
		/// Copies the chain from entry.StartSector into a new ContentStream, stopping at StreamSize
		/// bytes even mid-sector and at the first negative link; the visit count ends looping
		/// chains after fat.Count sectors, and the caller's position is restored.
		/// </summary>
		internal void LoadStreamContent(DirectoryEntry entry) {
			int c = (int) Position;
			ContentStream = new CompoundStream();
			int sector = (int) entry.StartSector;
			int bytecount = 0;
			int visited = 0;
			while (sector >= 0) {
				if (++visited > fat.Count) {
					throw new InvalidDataException("Sector chain is longer than the sector table.");
				}
				this.SeekToSector(sector);
				for (int x = 0; x < this.SectorSize && bytecount < entry.StreamSize; x++) {
					this.ContentStream.WriteByte((byte) this.ReadByte());
					bytecount++;
				}
				sector = this.NextSector(sector);
			}
			this.Position = c;
		}
		/// <summary>
		/// Returns the first sector of the new chain. For 1000 bytes with 512-byte sectors, one
		/// sector gets 512 bytes, then a second, linked by AllocateSector(thissector), gets 488
		/// bytes plus 24 bytes of 0xff padding. An empty stream still claims one sector, left
		/// unwritten.
		/// </summary>
		internal int WriteContentStream() {
			int pos = (int) Position;
			int sector = AllocateSector();
			int bytecount = (int) ContentStream.Length;
			ContentStream.Position = 0;
			int thissector = sector;
			while (bytecount > 0) {
				this.SeekToSector(thissector);
				for (int x = 0; x < SectorSize; x++) {
					byte b = 0xff;
					if (ContentStream.Position < ContentStream.Length) {
						b = (byte) ContentStream.ReadByte();
					}
					this.WriteByte(b);
				}
				bytecount -= this.SectorSize;
				if (bytecount <= 0) {
					break;
				}
				thissector = AllocateSector(thissector);
			}
			Position = pos;
			return sector;
		}
		/// <summary>
		/// With no free entry, a new block is added: its first free entry becomes the result and
		/// the next one the sector holding that block, marked -3 and recorded in the next header
		/// slot. The result is marked -2 as a one-sector chain.
		/// </summary>
		internal int AllocateSector() {
			int i = fat.IndexOf(-1);
			if (i == -1) {
				AddDataBlock();
				i = fat.IndexOf(-1);
				if (i == -1) {
					throw new Exception(StringLookup.Get(69407));
				}
				fat[i] = -2;
				int k = fat.IndexOf(-1);
				fat[k] = -3;
				difat[fatSectorCount] = k;
				fatSectorCount++;
			}
			sectorsUsed++;
			fat[i] = -2;
			return i;
		}
		/// <summary>
		/// Linking the new sector after c means c no longer ends its chain.
		/// </summary>
		internal int AllocateSector(int c) {
			int current = AllocateSector();
			fat[c] = current;
			return current;
		}
		/// <summary>
		/// Same scheme in the short table, except that sectors for new short-table blocks come from
		/// AddShortDataBlock.
		/// </summary>
		internal int AllocateMiniSector() {
			int i = miniFat.IndexOf(-1);
			if (i == -1) {
				AddShortDataBlock();
				i = miniFat.IndexOf(-1);
				if (i == -1) {
					throw new Exception(StringLookup.Get(69460));
				}
			}
			miniSectorsUsed++;
			miniFat[i] = -2;
			return i;
		}
		internal int AllocateMiniSector(int c) {
			int current = AllocateMiniSector();
			miniFat[c] = current;
			return current;
		}
		private void AddDataBlock() {
			// Only the header slots list table sectors, so the table can't grow past 0x6d sectors.
			if (fatSectorCount >= difat.Length) {
				throw new Exception(StringLookup.Get(69513));
			}
			int count = SectorSize / 4;
			ArrayList a = new ArrayList();
			for (int i = 0; i < count; i++) {
				a.Add(-1);
			}
			fat.AddRange(a);
			sectorsUsed++;
		}
		private void AddShortDataBlock() {
			int count = SectorSize / 4;
			ArrayList a = new ArrayList();
			for (int i = 0; i < count; i++) {
				a.Add(-1);
			}
			miniFat.AddRange(a);
			miniFatSectorCount++;
			// A table past its first sector (allocated in Reset) gets the next sector of its chain now,
			// so that Write saves the sector table with the chain in it.
			if (miniFatSectorCount > 1) {
				int c = miniFatStart;
				while ((int) fat[c] >= 0) {
					c = (int) fat[c];
				}
				AllocateSector(c);
			}
		}
	}
}
