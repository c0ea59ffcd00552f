/*
 * Reads and writes a drawing group container whose child records carry shape counters, a picture
 * store, a property table and four stored values. The list itself holds BlipStoreEntry objects:
 * ReadRecords fills it through ReadBlipStore and fills the properties list, first joining the
 * container into one buffer when it spans several stream records. WriteRecords builds the whole
 * container in a temporary StreamHelper, back-patching each length after its children are written,
 * then copies it to the output in chunks of at most 0x2020 bytes.
 */
namespace App.Export.Excel
{
    using System;
    using System.Collections;
    using BIFF8;
    using FastReport.Export;

    /// <summary>
    /// Every element is cast to BlipStoreEntry when written, so only entries may be added.
    /// </summary>
    internal class DrawingGroup : ArrayList
    {
        /// <summary>
        /// Filled from the 0xf006 child by ReadRecords; WriteRecords overwrites them with fixed
        /// values.
        /// </summary>
        private uint maxShapeId;
        private uint clusterCount;
        private uint savedShapeCount;
        private uint savedDrawingCount;
        /// <summary>
        /// Filled from the 0xf11e child and written back as they are; they stay zero if nothing was
        /// read.
        /// </summary>
        private uint splitMenuColor1;
        private uint splitMenuColor2;
        private uint splitMenuColor3;
        private uint splitMenuColor4;
        /// <summary>
        /// EscherRecord properties of the 0xf00b child, kept in table order.
        /// </summary>
        private ArrayList properties = new ArrayList();

        /// <summary>
        /// length is the store body size; each pass takes an 8-byte header (the loop's length -= 8)
        /// plus the body counted in its case. Type 0xf007 starts a new entry with a 36-byte body,
        /// while 0xf01d or 0xf01e hands its body to the latest entry; any other type, or a body
        /// longer than what is left, throws.
        /// </summary>
        private void ReadBlipStore(StreamHelper stream, uint length)
        {
            BlipStoreEntry entry = new BlipStoreEntry();
            for (; length > 0L; length -= 8)
            {
                if (length < 8)
                {
                    throw new Exception(StringLookup.GetString(0x1036e));
                }
                ushort instance = stream.ReadUshort();
                ushort recordType = stream.ReadUshort();
                uint recordLength = stream.ReadUint();
                switch (recordType)
                {
                    case 0xf007:
                        // The 8-byte header and the 36-byte fixed body must both still be unread.
                        if (length < 8 + 0x24)
                        {
                            throw new Exception(StringLookup.GetString(0x1036e));
                        }
                        entry = new BlipStoreEntry();
                        entry.Read(stream, instance);
                        base.Add(entry);
                        length -= 0x24;
                        continue;

                    case 0xf01d:
                    case 0xf01e:
                        // A picture body needs at least the 16 skipped bytes plus the tag byte and
                        // must fit in what remains after this header.
                        if ((recordLength < 0x11) || (recordLength > (length - 8)))
                        {
                            throw new Exception(StringLookup.GetString(0x1036e));
                        }
                        entry.ReadPicture(stream, instance, recordType, ((int) recordLength) - 0x11);
                        length -= recordLength;
                        continue;
                }
                throw new Exception(StringLookup.GetString(0x1036e));
            }
        }

        /// <summary>
        /// recordLength is the size of the enclosing stream record; the return is how many bytes of
        /// the original stream were consumed, continuation records included, so the caller can move
        /// past them.
        /// </summary>
        internal int ReadRecords(StreamHelper stream, int recordLength)
        {
            long position = stream.Position;
            stream.ReadUshort();
            stream.ReadUshort();
            uint remaining = stream.ReadUint();
            // Drop the container's own 8-byte header; this stream record may not hold more than
            // the container body, and the body must fit in an int for the joining below.
            recordLength -= 8;
            if ((recordLength < 0) || (recordLength > remaining) || (remaining > int.MaxValue))
            {
                throw new Exception(StringLookup.GetString(0x10395));
            }
            // The body is longer than this stream record, so its pieces are copied into one
            // buffer; a 20000-byte body carried as 8216, 8224 and 3560 bytes is read in three
            // pieces, each after the first preceded by a 2-byte type (60 or 0xeb) and a 2-byte
            // length.
            if (recordLength < remaining)
            {
                StreamHelper joined = new StreamHelper();
                int left = (int) remaining;
                do
                {
                    byte[] buffer = stream.ReadBytes(recordLength);
                    joined.WriteBytes(buffer);
                    left -= recordLength;
                    if (left == 0)
                    {
                        break;
                    }
                    ushort continueCode = stream.ReadUshort();
                    if ((continueCode != 60) && (continueCode != 0xeb))
                    {
                        throw new Exception(StringLookup.GetString(0x10395));
                    }
                    recordLength = stream.ReadUshort();
                }
                while (left > 0);
                // Measured from the container header, so it counts every piece and continuation
                // header read; parsing then switches to the joined buffer.
                recordLength = (int) (stream.Position - position);
                stream = joined;
                stream.Position = 0L;
            }
            else
            {
                // Restore the header bytes so the return is the full record size.
                recordLength += 8;
            }
            while (remaining > 0L)
            {
                if (remaining < 8)
                {
                    throw new Exception(StringLookup.GetString(0x10395));
                }
                stream.ReadUshort();
                ushort recordType = stream.ReadUshort();
                uint length = stream.ReadUint();
                // Without this check a bad length would make remaining, a uint, wrap below zero.
                if (length > (remaining - 8))
                {
                    throw new Exception(StringLookup.GetString(0x10395));
                }
                switch (recordType)
                {
                    case 0xf001:
                        this.ReadBlipStore(stream, length);
                        break;

                    case 0xf006:
                        this.maxShapeId = stream.ReadUint();
                        this.clusterCount = stream.ReadUint();
                        this.savedShapeCount = stream.ReadUint();
                        this.savedDrawingCount = stream.ReadUint();
                        // The 16 counter bytes are read before validation; each cluster after the
                        // first needs 8 more bytes, so clusterCount 2 needs length of at least 24.
                        // length < 0x10 is tested first so length - 0x10 cannot wrap.
                        if ((length < 0x10) || ((this.clusterCount > 0) && ((this.clusterCount - 1) > ((length - 0x10) / 8))))
                        {
                            throw new Exception(StringLookup.GetString(0x10395));
                        }
                        // Cluster pairs are read only to advance the stream; their values are not
                        // kept.
                        for (int j = 1; j < this.clusterCount; j++)
                        {
                            uint groupId = stream.ReadUint();
                            uint shapeCount = stream.ReadUint();
                        }
                        break;

                    case 0xf00b:
                    {
                        // The size ReadProperty reports is taken off left; a zero or oversized
                        // size throws so the loop can neither spin nor overrun. Complex data
                        // follows all fixed parts, hence the second pass in the same order.
                        uint left = length;
                        while (left > 0L)
                        {
                            EscherRecord record = new EscherRecord();
                            uint recordSize = record.ReadProperty(stream);
                            if ((recordSize == 0) || (recordSize > left))
                            {
                                throw new Exception(StringLookup.GetString(0x10395));
                            }
                            this.properties.Add(record);
                            left -= recordSize;
                        }
                        foreach (EscherRecord property in this.properties)
                        {
                            property.ReadComplexData(stream);
                        }
                        break;
                    }
                    case 0xf11e:
                        this.splitMenuColor1 = stream.ReadUint();
                        this.splitMenuColor2 = stream.ReadUint();
                        this.splitMenuColor3 = stream.ReadUint();
                        this.splitMenuColor4 = stream.ReadUint();
                        break;

                    default:
                        // Unknown children are skipped by their declared length, already checked
                        // against the container.
                        stream.Skip((int) length);
                        break;
                }
                // Each child costs its 8-byte header plus its body.
                remaining -= 8 + length;
            }
            return recordLength;
        }

        /// <summary>
        /// Counters and three properties get fixed values here, with savedDrawingCount set to the
        /// number of picture entries. Each length field is written as zero and back-patched once
        /// its children are in place.
        /// </summary>
        internal void WriteRecords(StreamHelper stream)
        {
            StreamHelper groupData = new StreamHelper();
            this.maxShapeId = 0x402;
            this.clusterCount = 2;
            this.savedShapeCount = 2;
            this.savedDrawingCount = (uint) base.Count;
            this.properties.Add(new EscherRecord(0xbf, 0x80008));
            this.properties.Add(new EscherRecord(0x181, 0x8000041));
            this.properties.Add(new EscherRecord(0x1c0, 0x8000040));
            groupData.WriteUshort(0xf);
            groupData.WriteUshort(0xf000);
            long position = groupData.Position;
            groupData.WriteUint(0);
            groupData.WriteUshort(0);
            groupData.WriteUshort(0xf006);
            // 16 counter bytes plus 8 per cluster after the first: 24 for the two clusters set
            // here, matching the one pair the loop writes.
            uint dggLength = 0x10 + ((this.clusterCount - 1) * 8);
            groupData.WriteUint(dggLength);
            groupData.WriteUint(this.maxShapeId);
            groupData.WriteUint(this.clusterCount);
            groupData.WriteUint(this.savedShapeCount);
            groupData.WriteUint(this.savedDrawingCount);
            for (int i = 1; i < this.clusterCount; i++)
            {
                uint groupId = 1;
                uint shapeCount = 2;
                groupData.WriteUint(groupId);
                groupData.WriteUint(shapeCount);
            }
            // Low four bits are 0xf and the entry count sits above them; three entries give 0x3f.
            groupData.WriteUshort((ushort) (0xf | (base.Count << 4)));
            groupData.WriteUshort(0xf001);
            long storePosition = groupData.Position;
            groupData.WriteUint(0);
            foreach (BlipStoreEntry entry in this)
            {
                entry.WriteEntry(groupData);
            }
            long storeEnd = groupData.Position;
            groupData.Position = storePosition;
            // Body size excludes the 4-byte length field, since storePosition points at that
            // field.
            storePosition = (storeEnd - storePosition) - 4;
            groupData.WriteUint((uint) storePosition);
            groupData.Position = storeEnd;
            groupData.WriteUshort(0x33);
            groupData.WriteUshort(0xf00b);
            long tablePosition = groupData.Position;
            groupData.WriteUint(0);
            foreach (EscherRecord property in this.properties)
            {
                property.WriteProperty(groupData);
            }
            // Every fixed property part precedes every complex part, matching the two passes in
            // ReadRecords.
            foreach (EscherRecord property in this.properties)
            {
                property.WriteComplexData(groupData);
            }
            long tableEnd = groupData.Position;
            groupData.Position = tablePosition;
            tablePosition = (tableEnd - tablePosition) - 4;
            groupData.WriteUint((ushort) tablePosition);
            groupData.Position = tableEnd;
            groupData.WriteUshort(0x40);
            groupData.WriteUshort(0xf11e);
            groupData.WriteUint(0x10);
            groupData.WriteUint(this.splitMenuColor1);
            groupData.WriteUint(this.splitMenuColor2);
            groupData.WriteUint(this.splitMenuColor3);
            groupData.WriteUint(this.splitMenuColor4);
            long end = groupData.Position;
            groupData.Position = position;
            // The outer length covers every child written after its own length field.
            position = (end - position) - 4;
            groupData.WriteUint((uint) position);
            // Rewind so the finished buffer can be read back chunk by chunk.
            groupData.Position = 0L;
            int chunkIndex = 0;
            int left = (int) groupData.Length;
            while (left > 0)
            {
                // The first two chunks use type 0xeb and later ones 60; a 20000-byte buffer goes
                // out as 8224, 8224 and 3552 bytes with types 0xeb, 0xeb and 60.
                ushort recordType = (chunkIndex >= 2) ? ((ushort) 60) : ((ushort) 0xeb);
                stream.WriteUshort(recordType);
                ushort chunkLength = (left <= 0x2020) ? ((ushort) left) : ((ushort) 0x2020);
                stream.WriteUshort(chunkLength);
                byte[] buffer = groupData.ReadBytes(chunkLength);
                stream.WriteBytes(buffer);
                left -= chunkLength;
                chunkIndex++;
            }
            groupData.Dispose();
            groupData = null;
        }
    }
}
