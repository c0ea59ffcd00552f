/*
 * Holds one picture entry of a drawing group's picture store and moves it between a StreamHelper
 * and memory. Read takes the fixed entry fields and ReadPicture the picture record that follows
 * them, while LoadFromImage fills the same fields from an exported picture. WriteEntry writes the
 * fields, calls WriteRecord for the picture, then goes back to patch the entry's length.
 */
namespace App.Export.Excel
{
    using BIFF8;
    using FastReport.Export;

    internal class BlipStoreEntry
    {
        private byte winBlipType;
        private byte macBlipType;
        private byte[] uid;
        private ushort tag;
        private uint size;
        private uint refCount;
        private uint delayOffset;
        private byte usage;
        private byte nameLength;
        private ushort blipRecordType;
        private ushort blipInstance;
        private byte[] pictureData;
        private byte blipTag;
        private ushort instance;

        /// <summary>
        /// Consumes 36 bytes (1+1+16+2+4+4+4+1+1 plus 2 skipped), which is the 0x24 that
        /// DrawingGroup subtracts per entry; the picture arrives later through ReadPicture.
        /// </summary>
        internal void Read(StreamHelper stream, ushort instance)
        {
            this.winBlipType = (byte) stream.ReadByte();
            this.macBlipType = (byte) stream.ReadByte();
            this.uid = stream.ReadBytes(0x10);
            this.tag = stream.ReadUshort();
            this.size = stream.ReadUint();
            this.refCount = stream.ReadUint();
            this.delayOffset = stream.ReadUint();
            this.usage = (byte) stream.ReadByte();
            this.nameLength = (byte) stream.ReadByte();
            stream.Skip(2);
            this.instance = instance;
        }

        /// <summary>
        /// The 16 leading bytes are dropped, so the uid from Read is the one written back;
        /// dataLength excludes them and the tag byte, hence the caller's recordLength minus 0x11.
        /// </summary>
        internal void ReadPicture(StreamHelper stream, ushort instance, ushort recordType, int dataLength)
        {
            stream.ReadBytes(0x10);
            this.blipTag = (byte) stream.ReadByte();
            this.pictureData = stream.ReadBytes(dataLength);
            this.blipRecordType = recordType;
            this.blipInstance = instance;
        }

        internal uint WriteRecord(StreamHelper stream)
        {
            // Body is uid, tag byte and picture: a 16-byte uid and a 1000-byte picture give 1017,
            // and the return adds the 8-byte header for 1025.
            uint recordLength = (uint) ((this.uid.Length + 1) + this.pictureData.Length);
            stream.WriteUshort(this.blipInstance);
            stream.WriteUshort(this.blipRecordType);
            stream.WriteUint(recordLength);
            stream.WriteBytes(this.uid);
            stream.WriteByte(this.blipTag);
            stream.WriteBytes(this.pictureData);
            return (recordLength + 8);
        }

        internal void WriteEntry(StreamHelper stream)
        {
            stream.WriteUshort(this.instance);
            stream.WriteUshort(0xf007);
            // Kept so the length field can be patched once the picture record's size is known.
            long position = stream.Position;
            stream.WriteUint(0);
            stream.WriteByte(this.winBlipType);
            stream.WriteByte(this.macBlipType);
            stream.WriteBytes(this.uid);
            stream.WriteUshort(this.tag);
            stream.WriteUint(this.size);
            stream.WriteUint(this.refCount);
            stream.WriteUint(this.delayOffset);
            stream.WriteByte(this.usage);
            stream.WriteByte(this.nameLength);
            stream.Skip(2);
            uint entryLength = this.WriteRecord(stream);
            long end = stream.Position;
            // 36 covers the fixed fields through the two skipped bytes; with the 1025 above the
            // patched length is 1061.
            entryLength += 36;
            stream.Position = position;
            stream.WriteUint(entryLength);
            stream.Position = end;
        }

        internal void LoadFromImage(ExportIEMObject picture, int index)
        {
            this.winBlipType = 6;
            this.macBlipType = 6;
            this.uid = new byte[] { 0xd3, 50, 0xba, 0x6d, 0x79, 0xc0, 0xa5, 60, 0x54, 0x12, 0x18, 0xec, 0x66, 0xfb, 0xcf, 0x70 };
            // Index stored low byte first, so 300 yields 0x2C, 0x01.
            this.uid[0] = (byte) index;
            this.uid[1] = (byte) (index >> 8);
            this.tag = 0xff;
            // 25 is the 8-byte header plus uid and tag byte, so size equals what WriteRecord
            // returns for this picture.
            this.size = (uint) (25L + picture.PictureStream.Length);
            this.refCount = 1;
            this.delayOffset = 0;
            this.usage = 0;
            this.nameLength = 0;
            this.pictureData = new byte[picture.PictureStream.Length];
            picture.PictureStream.Read(this.pictureData, 0, (int) picture.PictureStream.Length);
            this.blipRecordType = 0xf01e;
            this.blipInstance = 0x6e00;
            this.blipTag = 0xff;
            this.instance = 0x62;
        }
    }
}
