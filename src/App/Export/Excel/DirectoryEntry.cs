using BIFF8;

namespace App.Export.Excel
{
    /// <summary>
    /// One 128-byte compound file directory record: a 64-byte name, a 2-byte name length, type and
    /// colour bytes, three 4-byte ids, 16+4+8+8 uninterpreted bytes, the start sector, the size and
    /// 4 trailing bytes.
    /// </summary>
    internal class DirectoryEntry
    {
        internal enum DirEntryType
        {
            /// <summary>
            /// Unknown or unallocated
            /// </summary>
            Empty = 0,
            /// <summary>
            /// Directory entry, this is a storage object
            /// Acts like directory or a filesystem folder
            /// </summary>
            UserStorage = 1,
            /// <summary>
            /// User stream, this is a stream object
            /// Actual user data, can be thought of as files
            /// </summary>
            UseStream = 2,
            /// <summary>
            /// Used only during editing. reserved 
            /// to represent a locked sector on disk
            /// </summary>
            LockBytes = 3,
            /// <summary>
            /// Property array, representation
            /// </summary>
            Property = 4,
            /// <summary>
            /// This is the master, root element, Directory
            /// This is the parent, associated directory object
            /// for directory tree
            /// </summary>
            RootStorage = 5
        }

        public string Name;  //UTF-16
        internal DirEntryType EntryType; //type of DirEntry

        internal byte NodeColor;
        
        internal int ChildId;   //This is a Child directory or file - used for directory storage
        internal int LeftSiblingId;    //left sibling DID
        internal int RightSiblingId;   //right sibling DID
        public uint StartSector; //Sector ID number for this file 
        public uint StreamSize;

        private byte[] Unknown1 = new byte[16];
        private uint Unknown2;
        private byte[] Unknown3 = new byte[8];
        private byte[] Unknown4 = new byte[8];

        public DirectoryEntry()
        {
            NodeColor = 0;
            // -1 means no child or sibling is linked.
            ChildId = -1;
            LeftSiblingId = -1;
            RightSiblingId = -1;
            Unknown1 = new byte[16];
            Unknown2 = 0;

            Unknown3 = new byte[8];
            Unknown4 = new byte[8];

            StartSector = 0;
            StreamSize = 0;
            EntryType = DirEntryType.Empty; 
            Name = "";
        }

        public DirectoryEntry(string name, DirEntryType entryType) : this()
        {
            EntryType = entryType;
            Name = name;
        }

        public void Read(StreamHelper stream)
        {
            Name = "";
            //Contains UTF-16 characters
            for(int i=0; i<32; i++)
            {
                // All 32 UTF-16 units are read. Zero units are dropped rather than ending the
                // name, so Name never holds a null character.
                char c;
                c = (char)stream.ReadUshort();
                if (c != 0)
                    Name += c;
            }

            ushort nameLength;
            nameLength = stream.ReadUshort();

            EntryType = (DirEntryType)stream.ReadByte();
            NodeColor = (byte)stream.ReadByte();

            // Ids are stored in the order left, right, child, not in declaration order; Write
            // keeps the same order.
            LeftSiblingId = stream.ReadInt();
            RightSiblingId = stream.ReadInt();
            ChildId = stream.ReadInt();
            // These bytes are not interpreted; they are written back unchanged by Write.
            Unknown1 = stream.ReadBytes(Unknown1.Length);
            Unknown2 = stream.ReadUint();
            Unknown3 = stream.ReadBytes(Unknown3.Length);

            Unknown4 = stream.ReadBytes(Unknown4.Length);
            StartSector = stream.ReadUint();
            StreamSize = stream.ReadUint();

            // The last 4 bytes complete the 128-byte record.
            stream.SkipBytes(4);
        }

        internal void Write(BIFF8.StreamHelper stream)
        {
            int name_length = Name.Length;

            // Names longer than 32 characters lose their tail.
            if (name_length > 32)
            {
                name_length = 32;
            }

            //Writing the character array as UTF-16 (32*2 = 64bytes exactly)
            //Most of the time Name.Length is less than 32, then it must pad with 0
            //Or if more than 32 - it must be truncated because of the name buffer
            int i;
            for (i = 0; i < name_length; i++)
            {
                char c = Name[i];
                stream.WriteUshort(c);
            }

            //Pad with 0 if i is less than 32
            for (int j = i; j < 32; j++)
            {
                stream.WriteUshort(0);
            }

            // The byte length includes the two-byte terminator: "Workbook" has 8 characters, so 2
            // + 8*2 = 18.
            stream.WriteUshort((ushort)(2 + (name_length * 2)));
            stream.WriteByte((byte)EntryType);
            stream.WriteByte(NodeColor);

            stream.WriteInt(LeftSiblingId);
            stream.WriteInt(RightSiblingId);
            stream.WriteInt(ChildId);
            stream.WriteBytes(Unknown1);
            
            stream.WriteUint(Unknown2);

            stream.WriteBytes(Unknown3);
            stream.WriteBytes(Unknown4);
            
            stream.WriteUint(StartSector);
            stream.WriteUint(StreamSize);

            // The final 4 bytes complete the 128-byte record.
            stream.SkipBytes(4);
        }
    }
}
