/*
 * Keeps a compound document's directory entries as a list and moves them between the list and the
 * directory sectors of the given header. Loading follows the directory's sector chain, saving
 * writes one sector, and the Add methods build entries for a data stream and for the root, whose
 * content is written to sectors at once.
 */
namespace BIFF8 {
	using System.Collections;
	using System.IO;
	using App.Export.Excel;
	public class DirectoryStream : ArrayList {
		private CompoundDocumentHeader header;
		public DirectoryStream(CompoundDocumentHeader header) {
			this.header = header;
		}
		internal DirectoryEntry this[int index] {
			get {
				return base[index] as DirectoryEntry;
			}
		}
		internal void ResetEntries() {
			for (int i = 0; i < Count; i++) {
				base[i] = 0;
			}
			Clear();
		}
		internal void LoadEntries(int startbucket, StreamHelper sh) {
			// Each entry takes 128 bytes, so a 512-byte sector holds four; sectors are followed
			// until the -2 end marker, and the visit count stops chains that loop.
			int visited = 0;
			do {
				if (++visited > this.header.SectorCount) {
					throw new InvalidDataException("Sector chain is longer than the sector table.");
				}
				this.header.SeekToSector(startbucket);
				for (int i = 0; i < this.header.SectorSize / 128; i++) {
					DirectoryEntry d = new DirectoryEntry();
					d.Read(sh);
					Add(d);
				}
				startbucket = this.header.NextSector(startbucket);
			} while (startbucket != -2);
		}
		/// <summary>
		/// Writes only the sector at startbucket: its SectorSize/128 slots get the first entries in
		/// order and blank entries past Count, so entries beyond that number aren't saved.
		/// </summary>
		internal void SaveEntries(int startbucket, StreamHelper sh) {
			int loc = 0;
			this.header.SeekToSector(startbucket);
			for (int i = 0; i < this.header.SectorSize / 128; i++) {
				DirectoryEntry d;
				if (loc < Count) {
					d = this[loc];
				}
				else {
					d = new DirectoryEntry();
				}
				d.Write(sh);
				loc++;
			}
		}

		/// <summary>
		/// Fills in the entry the stream already carries, taking its size from the stream's current
		/// length, and rewinds the stream.
		/// </summary>
		internal DirectoryEntry AddStreamEntry(string name, SectorChainStream stream, int leftSibling, int rightSibling) {
			DirectoryEntry dir = stream.Entry;
			dir.Name = name;
			dir.EntryType = DirectoryEntry.DirEntryType.UseStream;
			dir.StreamSize = (uint) stream.Length;
			dir.LeftSiblingId = leftSibling;
			dir.RightSiblingId = rightSibling;
			dir.NodeColor = 1;
			stream.Position = 0;
			stream.Entry = dir;
			this.Add(dir);
			return dir;
		}
		internal DirectoryEntry AddRootStorage(string name) {
			CompoundStream content = this.header.ContentStream;
			DirectoryEntry d = new DirectoryEntry();
			d.Name = name;
			d.EntryType = DirectoryEntry.DirEntryType.RootStorage;
			// The size is taken before WriteContentStream places the header's content in newly
			// allocated sectors; its returned first sector becomes StartSector.
			d.StreamSize = (uint) content.Length;
			d.StartSector = (uint) this.header.WriteContentStream();
			d.ChildId = 3;
			d.NodeColor = 1;
			this.Add(d);
			return d;
		}
	}
}
