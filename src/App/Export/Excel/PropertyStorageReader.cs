/*
 * Parses a property-set stream from a compound document directory entry, whose bytes the
 * SectorChainStream base has already gathered into memory. ReadPropertySets reads the stream
 * header, then takes each section's offset from the header list. For each section it reads the
 * property id/offset pairs, then jumps to each property to read its type and value. Each count and
 * offset is checked against the stream length before use, and an InvalidDataException is thrown
 * when it cannot fit. Only types 2, 3 and 11 store a Value; other listed types have their bytes
 * read, and an unlisted type is written to the console.
 */
using System;
using BIFF8;

namespace App.Export.Excel {
    internal class PropertyStorageReader : SectorChainStream {
        private DirectoryEntry directoryEntry;

        public PropertyStorageReader(BIFF8.CompoundDocumentHeader owner, DirectoryEntry entry) : base(owner, entry) {
            directoryEntry = entry;
        }

        /// <summary>
        /// Reads the property sets of the stream.
        /// </summary>
        internal void ReadPropertySets() {
            var byteOrder = ReadUshort();
            var version = ReadUshort();
            var length = ReadUint();

            var classId = ReadBytes(16);

            var sectionCount = ReadUint();
            //number of property sets in the section header stream.
            if (sectionCount > (Length - Position) / 20) {
                // Each section header entry takes 20 bytes, a 16-byte format id plus a 4-byte
                // offset, so with 100 bytes left at most 5 sections can fit.
                throw new System.IO.InvalidDataException("Invalid property set section count.");
            }

            // Reading a section moves Position elsewhere, so the start of the next header entry is
            // saved here and restored at the top of each pass.
            int headerPosition = (int)Position;

            for (int sectionIndex = 0; sectionIndex < sectionCount; sectionIndex++) {
                Position = headerPosition;
                var formatId = ReadBytes(16);
                var sectionOffset = ReadUint();
                headerPosition = (int)Position;

                // The offset must leave room for the 8 bytes of size and count read next.
                if (sectionOffset > Length - 8) {
                    throw new System.IO.InvalidDataException("Invalid property set section offset.");
                }
                Position = (int)sectionOffset;
                int sectionStart = (int)Position;
                uint sectionSize = ReadUint();
                uint propertyCount = ReadUint();
                // Each property entry is an 8-byte id/offset pair, so the count is capped by the
                // remaining bytes divided by 8.
                if (propertyCount > (Length - Position) / 8) {
                    throw new System.IO.InvalidDataException("Invalid property count.");
                }

                PropertyEntry[] properties = new PropertyEntry[propertyCount];

                for (int index = 0; index < propertyCount; index++) {
                    properties[index] = new PropertyEntry();
                    properties[index].Id = ReadUint();
                    properties[index].Offset = ReadUint();
                }
                for (int index = 0; index < propertyCount; index++) {
                    // Property offsets are relative to the section start: a section at 48 with
                    // offset 24 gives position 72. The sum is computed as a long before the bound
                    // check.
                    long propertyPosition = (long)sectionStart + properties[index].Offset;
                    if (propertyPosition > Length - 4) {
                        throw new System.IO.InvalidDataException("Invalid property offset.");
                    }
                    Position = (int)propertyPosition;
                    properties[index].Type = ReadUint();

                    switch (properties[index].Type) {
                        case 2:
                            properties[index].Value = ReadUint();
                            break;
                        case 3:
                            properties[index].Value = ReadUint();
                            break;
                        case 11:
                            properties[index].Value = ReadUint();
                            break;
                        case 30:
                            //null-terminated character string
                            var charCount = ReadUint();
                            // Each character is one byte here, so the count cannot exceed the
                            // bytes left in the stream.
                            if (charCount > Length - Position) {
                                throw new System.IO.InvalidDataException("Invalid property string length.");
                            }
                            var text = "";
                            for (int charIndex = 0; charIndex < charCount; charIndex++) {
                                text += (char)ReadByte();
                            }
                            break;

                        case 64:
                            //64-bit file time value
                            uint timeLow = ReadUint();
                            uint timeHigh = ReadUint();
                            break;

                        case 4126:
                            byte[] stringVector = ReadBytes(37);
                            break;

                        case 4108:
                            byte[] valueVector = ReadBytes(31);
                            break;
                        default:
                            // Position is not advanced for an unlisted type, and the next property
                            // sets Position from its own offset anyway.
                            System.Console.WriteLine("Unexpected property ID = " + properties[index].Type.ToString());
                            break;
                    }
                }

            }
        }
    }
}
