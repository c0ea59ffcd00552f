/*
 * Reads and writes the Escher drawing records that place one picture shape on an Excel BIFF8
 * sheet, along with the OBJ record that describes that object. Configure fills the shape id, cell
 * anchor, object fields and eleven shape properties from an export item. WriteDrawingRecords then
 * emits an MSODRAWING record holding either the full drawing container or a single shape
 * container, and WriteObjRecord emits the matching OBJ record. The Read methods walk the same
 * nested container layout from a stream and load the same fields. Every Escher record starts with
 * an 8-byte header: a version/instance word, a type word and a 32-bit body length.
 */
using System;
using System.Collections;

namespace App.Export.Excel
{
    /// <summary>
    /// Holds the state of one shape, shared between the Read, Configure and Write methods; the
    /// writers emit whatever the last read or Configure left in these fields.
    /// </summary>
    internal class ShapeDrawingWriter
    {
        /// <summary>
        /// The first two values are BIFF record ids; the ones from 0xF002 to 0xF011 are Escher
        /// record types, which appear inside MSODRAWING bodies.
        /// </summary>
        const ushort ObjRecord = 0x005D;
        const ushort MsoDrawingRecord = 0x00EC;
        const ushort ContainerHeader = 0x000F;
        const ushort DgContainer = 0xF002;
        const ushort SpgrContainer = 0xF003;
        const ushort SpContainer = 0xF004;
        const ushort DgRecord = 0xF008;
        const ushort SpgrRecord = 0xF009;
        const ushort SpRecord = 0xF00A;
        const ushort OptRecord = 0xF00B;
        const ushort ClientAnchorRecord = 0xF010;
        const ushort ClientDataRecord = 0xF011;
        /// <summary>
        /// Subrecord types found inside an OBJ record body.
        /// </summary>
        const ushort FtCf = 0x0007;
        const ushort FtPioGrbit = 0x0008;
        const ushort FtCmo = 0x0015;

        uint shapeId;
        uint shapeFlags;
        ushort anchorFlags;
        ushort firstColumn;
        ushort firstColumnOffset;
        ushort firstRow;
        ushort firstRowOffset;
        ushort lastColumn;
        ushort lastColumnOffset;
        ushort lastRow;
        ushort lastRowOffset;

        ushort objectType;
        ushort objectId;
        ushort objectOptions;
        ushort clipboardFormat;
        ushort pictureOptions;

        /// <summary>
        /// EscherRecord items in the order they are written; the OPT record writes all headers
        /// first, then all data, in this order.
        /// </summary>
        ArrayList properties = new ArrayList();
        /// <summary>
        /// Stream positions of length fields that are written as zero; they stay available so the
        /// sizes can be filled in after more data is written.
        /// </summary>
        internal long GroupLengthOffset;
        internal long DrawingLengthOffset;
        /// <summary>
        /// Base for shape ids; Configure numbers the picture shapes above it.
        /// </summary>
        uint groupShapeId = 1024;
        uint shapeCount;
        uint lastShapeId;

        internal ShapeDrawingWriter()
        {
        }

        /// <summary>
        /// Reads the children of a group container, each of which must be a shape container. The
        /// lengths of the children plus their 8-byte headers must add up exactly to length, or the
        /// uint subtraction wraps instead of reaching zero.
        /// </summary>
        void ReadShapeContainers(BIFF8.StreamHelper stream, uint length)
        {
            while (length > 0)
            {
                ushort version = stream.ReadUshort();
                ushort recordType = stream.ReadUshort();
                uint recordLength = stream.ReadUint();
                if (recordType != SpContainer)
                    throw new Exception("Expected Name base for BIFF Record 0x" + SpContainer.ToString("x"));
                ReadShapeContainer(stream, recordLength);

                length -= (recordLength + 8);
            }
        }

        /// <summary>
        /// Reads the body of a drawing container, keeping the drawing record's counters and handing
        /// the group container to ReadShapeContainers.
        /// </summary>
        void ReadDrawingContents(BIFF8.StreamHelper stream, uint length)
        {
            while (length > 0)
            {
                ushort version = stream.ReadUshort();
                ushort recordType = stream.ReadUshort();
                uint recordLength = stream.ReadUint();
                switch (recordType)
                {
                    case SpgrContainer:
                        // Treats all bytes left in the container after this header as the group,
                        // so after the subtraction below length is zero and the loop ends.
                        recordLength = length - 8;
                        ReadShapeContainers(stream, recordLength);
                        break;
                    case DgRecord:
                        // The drawing record body is 8 bytes: the shape count followed by the last
                        // shape id.
                        shapeCount = stream.ReadUint();
                        lastShapeId = stream.ReadUint();
                        break;
                    default:
                        stream.Skip((int)recordLength);
                        break;
                }
                length -= (recordLength + 8);
            }
        }

        /// <summary>
        /// Reads the records of one shape container into the fields used by WriteShapeContainer.
        /// Any record type that is not handled here throws, so a shape carrying other records
        /// cannot be loaded.
        /// </summary>
        void ReadShapeContainer(BIFF8.StreamHelper stream, uint length)
        {
            while (length > 0)
            {
                ushort version = stream.ReadUshort();
                ushort recordType = stream.ReadUshort();
                uint recordLength = stream.ReadUint();

                switch (recordType)
                {
                    case SpgrRecord:
                        // The group bounds are read only to move past them; WriteGroupContainer
                        // writes them back as zeros.
                        uint x = stream.ReadUint(); // x pos
                        uint y = stream.ReadUint(); // y pos
                        uint width = stream.ReadUint(); // width
                        uint height = stream.ReadUint(); // height
                        break;
                    case SpRecord:
                        shapeId = stream.ReadUint();
                        shapeFlags = stream.ReadUint();
                        break;

                    case OptRecord:
                        // The headers alone, 6 bytes for each of the properties counted in the upper 12
                        // bits of the version word; complex data after them is part of recordLength.
                        uint remaining = (uint)(version >> 4) * 6;
                        // Replaces the properties of a shape read before, as its other fields are.
                        properties.Clear();
                        while (remaining > 0)
                        {
                            EscherRecord property = new EscherRecord();
                            uint size = property.ReadHeader(stream);
                            properties.Add(property);
                            remaining -= size;

                        }

                        foreach (EscherRecord property in properties)
                            property.ReadData(stream);

                        break;

                    case ClientAnchorRecord:
                        // Nine ushorts, so 18 bytes, which matches the length WriteShapeContainer
                        // declares for this record.
                        anchorFlags = stream.ReadUshort();
                        firstColumn = stream.ReadUshort();
                        firstColumnOffset = stream.ReadUshort();
                        firstRow = stream.ReadUshort();
                        firstRowOffset = stream.ReadUshort();
                        lastColumn = stream.ReadUshort();
                        lastColumnOffset = stream.ReadUshort();
                        lastRow = stream.ReadUshort();
                        lastRowOffset = stream.ReadUshort();
                        break;
                    case ClientDataRecord:
                        stream.Skip((int)recordLength);
                        break;
                    default:
                        throw new Exception("Unknown BIFF8 record " + recordType.ToString("x"));
                }
                length -= (recordLength + 8);
            }

        }

        /// <summary>
        /// Entry point for the body of one MSODRAWING BIFF record. length is the size of the BIFF
        /// record; the 8-byte Escher header read here is taken off it, so the body of the container
        /// is measured from the BIFF length and not from recordLength.
        /// </summary>
        internal void ReadDrawingRecord(BIFF8.StreamHelper stream, uint length)
        {
            ushort version = stream.ReadUshort();
            ushort recordType = stream.ReadUshort();
            uint recordLength = stream.ReadUint();
            length -= 8;

            switch (recordType)
            {
                // This branch and the next mirror WriteDrawingRecords: with a header it writes a
                // drawing container, and without one it writes a bare shape container.
                case DgContainer:
                    ReadDrawingContents(stream, length);
                    break;
                case SpContainer:
                    ReadShapeContainer(stream, length);
                    break;
                default:
                    throw new Exception("Unexpected BIFF Chart Record");
            }
        }

        /// <summary>
        /// Walks the subrecords of an OBJ record body. A body written by WriteObjRecord is 38
        /// bytes: 22 for FtCmo, 6 for FtCf, 6 for FtPioGrbit and 4 for the end marker, so remaining
        /// reaches exactly 0.
        /// </summary>
        internal void ReadObjRecord(BIFF8.StreamHelper stream, uint length)
        {
            UInt16 remaining = (UInt16)length;

            while (remaining > 0)
            {
                ushort subrecordType = stream.ReadUshort();
                ushort subrecordLength = stream.ReadUshort();
                switch (subrecordType)
                {
                    case FtCf:
                        clipboardFormat = stream.ReadUshort();
                        break;
                    case FtPioGrbit:
                        pictureOptions = stream.ReadUshort();
                        break;

                    // Subrecord type 0 with length 0 is the end marker that WriteObjRecord writes
                    // last.
                    case 0:
                        if (subrecordLength != 0)
                            throw new Exception("Expected 0 length for extended text properties.");
                        break;
                    case FtCmo:
                        objectType = stream.ReadUshort();
                        objectId = stream.ReadUshort();
                        objectOptions = stream.ReadUshort();
                        // The FtCmo body is 18 bytes: three ushorts followed by these 12 bytes.
                        stream.Skip(12); // skip unused bytes
                        break;
                    default:
                        throw new Exception("Unknown extended text property");
                }
                // Each subrecord takes a 4-byte header plus its body. remaining is 16 bits wide, so
                // length must fit in a ushort.
                remaining -= (ushort)(subrecordLength + 4);
            }
        }

        /// <summary>
        /// Writes a complete OBJ record with a fixed body length of 38, made of four subrecords
        /// that each carry a 4-byte header. FtCmo adds 18 bytes of body and FtCf and FtPioGrbit add
        /// 2 each, so 22 + 6 + 6 + 4 = 38.
        /// </summary>
        internal void WriteObjRecord(BIFF8.StreamHelper stream)
        {
            stream.WriteUshort(ObjRecord);
            stream.WriteUshort(38);
            stream.WriteUshort(FtCmo);
            stream.WriteUshort(18);
            stream.WriteUshort(objectType);
            stream.WriteUshort(objectId);
            stream.WriteUshort(objectOptions);
            stream.Skip(12); // skip unused bytes
            stream.WriteUshort(FtCf);
            stream.WriteUshort(2);
            stream.WriteUshort(clipboardFormat);
            stream.WriteUshort(FtPioGrbit);
            stream.WriteUshort(2);
            stream.WriteUshort(pictureOptions);
            stream.WriteUshort(0); // end of subrecords
            stream.WriteUshort(0);
        }

        /// <summary>
        /// Writes the OPT record. The version word is fixed, so the number of properties it
        /// declares only matches when the properties list holds the eleven items that Configure
        /// adds.
        /// </summary>
        void WriteProperties(BIFF8.StreamHelper stream)
        {
            stream.WriteUshort(0x00B3); // version 3, 11 properties
            stream.WriteUshort(OptRecord);

            // reserve the record length
            long length = stream.Position;
            stream.WriteUint(0);

            // write the property headers, then their data
            foreach (EscherRecord property in properties)
            {
                property.WriteHeader(stream);
            }
            foreach (EscherRecord property in properties)
            {
                property.WriteData(stream);
            }

            // Goes back to fill in the reserved length. The body size is the distance from that
            // field to the end, minus the 4 bytes of the field itself.
            long end = stream.Position;
            stream.Position = length;
            length = end - length - 4;
            stream.WriteUint((ushort)length);
            stream.Position = end;
        }

        /// <summary>
        /// Writes one shape container holding the shape record, the properties, the client anchor
        /// and an empty client data record. It returns the full size of the container including its
        /// 8-byte header: the body length that was patched in, plus 8.
        /// </summary>
        uint WriteShapeContainer(BIFF8.StreamHelper stream)
        {
            // open required records
            stream.WriteUshort(ContainerHeader);
            stream.WriteUshort(SpContainer);
            // reserve the record length
            long length = stream.Position;
            stream.WriteUint(0);
            stream.WriteUshort(0x04B2); // version 2, picture frame shape
            stream.WriteUshort(SpRecord);
            stream.WriteUint(8);

            stream.WriteUint(shapeId);
            stream.WriteUint(shapeFlags);

            WriteProperties(stream);

            // write the cell anchor
            stream.WriteUshort(0);
            stream.WriteUshort(ClientAnchorRecord);
            stream.WriteUint(18);

            stream.WriteUshort(anchorFlags);
            stream.WriteUshort(firstColumn);
            stream.WriteUshort(firstColumnOffset);
            stream.WriteUshort(firstRow);
            stream.WriteUshort(firstRowOffset);
            stream.WriteUshort(lastColumn);
            stream.WriteUshort(lastColumnOffset);
            stream.WriteUshort(lastRow);
            stream.WriteUshort(lastRowOffset);
            // This zero is the version word of the client data record header that follows.
            stream.WriteUshort(0);

            stream.WriteUshort(ClientDataRecord);
            stream.WriteUint(0);

            long end = stream.Position;
            stream.Position = length;
            length = end - length - 4;
            stream.WriteUint((ushort)length);
            stream.Position = end;

            return (uint)(length + 8);
        }

        /// <summary>
        /// Writes the group container: a nested shape container of 40 bytes, holding the group
        /// bounds (8 + 16) and the group shape record (8 + 8), followed by the picture shape. The
        /// group container's own length is left zero at GroupLengthOffset. The return value is 48
        /// (the 40-byte body plus its 8-byte header) plus the size of the picture shape, which is
        /// the group container's body length.
        /// </summary>
        uint WriteGroupContainer(BIFF8.StreamHelper stream)
        {
            // open required records
            stream.WriteUshort(ContainerHeader);
            stream.WriteUshort(SpgrContainer);
            // reserve the record length
            GroupLengthOffset = stream.Position;
            stream.WriteUint(0);
            stream.WriteUshort(ContainerHeader);
            stream.WriteUshort(SpContainer);
            stream.WriteUint(40);

            // group shape bounds
            stream.WriteUshort(1);
            stream.WriteUshort(SpgrRecord);
            stream.WriteUint(16);
            stream.WriteUint(0);
            stream.WriteUint(0);
            stream.WriteUint(0);
            stream.WriteUint(0);

            // group shape
            stream.WriteUshort(2);
            stream.WriteUshort(SpRecord);
            stream.WriteUint(8);
            stream.WriteUint(groupShapeId);
            // Shape flags for the group shape; the next shape's flags come from shapeFlags
            // instead.
            stream.WriteUint(5); // group and patriarch flags

            uint length = WriteShapeContainer(stream);

            return length + 48;
        }

        /// <summary>
        /// Writes one MSODRAWING BIFF record and patches its 16-bit length. With writeHeader it
        /// opens the drawing container, whose length is left zero at DrawingLengthOffset, followed
        /// by the drawing record and the group. Without it, only the picture shape container is
        /// written. The return value counts only the group or shape container bytes, not the
        /// drawing container header or the drawing record.
        /// </summary>
        internal uint WriteDrawingRecords(BIFF8.StreamHelper stream, bool writeHeader)
        {
            uint length = 0;

            // drawing record
            stream.WriteUshort(MsoDrawingRecord);

            // reserve two bytes (record length)
            long start = stream.Position;
            // The BIFF record length is two bytes wide, unlike the four-byte Escher lengths.
            stream.WriteUshort(0);

            if (writeHeader)
            {
                // open required records
                stream.WriteUshort(ContainerHeader);
                stream.WriteUshort(DgContainer);
                // reserve the record length
                DrawingLengthOffset = stream.Position;
                stream.WriteUint(0);
                stream.WriteUshort(16);
                stream.WriteUshort(DgRecord);
                stream.WriteUint(8);

                // number of shapes
                stream.WriteUint(shapeCount + 1);
                // last shape id
                stream.WriteUint(lastShapeId);

                length += WriteGroupContainer(stream);
            }
            else
            {
                length += WriteShapeContainer(stream);
            }
            long end = stream.Position;

            // set the record length
            stream.Position = start;

            // The body length is measured from just after the 2-byte length field to the end.
            start = end - start - 2;
            stream.WriteUshort((ushort)start);
            stream.Position = end;
            return length;
        }

        /// <summary>
        /// Sets up every field for the picture shape with the given index. For example, index 0
        /// gives shapeCount 1, lastShapeId and shapeId 1025 (1 + 1024) and objectId 1. The anchor
        /// spans from (column, row) to (column + width, row + height) with zero offsets. Properties
        /// are appended to the list, so the OPT record's fixed count assumes the list was empty
        /// before the call.
        /// </summary>
        internal void Configure(FastReport.Export.ExportIEMObject exportObject, int index, int column, int row, int width, int height)
        {
            shapeCount = (uint)index + 1;
            lastShapeId = shapeCount + groupShapeId;
            anchorFlags = 2;
            firstColumn = (ushort)column;
            firstColumnOffset = 0;
            firstRow = (ushort)row;
            firstRowOffset = 0;
            lastColumn = (ushort)(column + width);
            lastColumnOffset = 0;
            lastRow = (ushort)(row + height);
            lastRowOffset = 0;
            shapeId = lastShapeId;
            shapeFlags = 0x0A00;

            objectType = 8;
            objectId = (ushort)shapeCount;
            objectOptions = 0x6011;
            clipboardFormat = 0xFFFF;
            pictureOptions = 1;
            properties.Add(new EscherRecord(0x007F, 0x01FB0080u));
            properties.Add(new EscherRecord(0x00BF, 0x00040004u));
            // This property carries shapeCount, which ties it to this shape's index.
            properties.Add(new EscherRecord(0x4104, shapeCount));
            properties.Add(new EscherRecord(0x0105, "++++++ Strings +++++++"));
            properties.Add(new EscherRecord(0x013F, 0x00060000u));
            properties.Add(new EscherRecord(0x01BF, 0x00110000u));
            properties.Add(new EscherRecord(0x01FF, 0x00180010u));
            properties.Add(new EscherRecord(0x033F, 0x00180010u));
            properties.Add(new EscherRecord(0x0380, StringLookup.Get(66374)));
            properties.Add(new EscherRecord(0x0381, StringLookup.Get(66387)));
            properties.Add(new EscherRecord(0x03BF, 0x00020000u));
        }
    }
}
