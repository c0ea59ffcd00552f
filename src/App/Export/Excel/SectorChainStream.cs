namespace App.Export.Excel
{
    /// <summary>
    /// Holds one compound-document stream in memory. The constructor gathers it from its sector
    /// chain, and Commit writes it back to newly allocated sectors.
    /// </summary>
    internal class SectorChainStream : BIFF8.StreamHelper
    {
        internal DirectoryEntry Entry;
        internal BIFF8.CompoundDocumentHeader Header;

        public SectorChainStream(BIFF8.CompoundDocumentHeader owner, DirectoryEntry entry)
        {
            Entry = entry;
            Header = owner;
            //load directory entry into stream
            var sector = (int)entry.StartSector;
            var length = (int)entry.StreamSize;

            //This stream comes from the short sector stream.
            if (length < owner.MinStreamSize)
            {
                // Streams below MinStreamSize live in short sectors. Each pass copies at most one
                // short sector, so 100 bytes with a short-sector size of 64 copies 64 and then 36.
                while (length > 0)
                {
                    //Copy the bytes until length reaches zero
                    var len = (length < MiniSectorSize ? length : MiniSectorSize);
                    owner.ContentStream.Position = owner.ShortSectorOffset(sector);
                    var data = owner.ContentStream.ReadBytes(len);
                    Write(data, 0, len);
                    sector = owner.NextShortSector(sector);
                    length -= len;
                }
            }
            else
            {
                // Follows the regular chain from any sector, zero included, until NextSector returns
                // a negative value (end of chain). The length only limits how much of the last
                // sector is kept.
                while (sector >= 0)
                {
                    owner.SeekToSector(sector);

                    if (length >= owner.SectorSize)
                    {
                        //Only get the bytes in this sector.
                        var sectorData = owner.ReadBytes(owner.SectorSize);
                        Write(sectorData, 0, owner.SectorSize);
                        length -= owner.SectorSize;
                    }
                    else
                    {
                        var data = owner.ReadBytes(length);
                        Write(data, 0, length);
                        length -= owner.SectorSize;
                    }
                    sector = owner.NextSector(sector);
                }
            }
            // Rewinds so callers read the loaded data from its first byte.
            base.Position = 0;
        }

        private int MiniSectorSize
        {
            get { return Header.ShortSectorSize; }
        }

        /// <summary>
        /// Writes the stream to the underlying compound document file.
        /// </summary>
        internal void Commit()
        {
            // Reading starts from zero, so the position left by earlier reads or writes has no
            // effect.
            Position = 0;
            //By default stream resides in normal sector space.
            var length = (int)Length;

            if (length < Header.MinStreamSize)
            {
                // Every commit points Entry.StartSector at a freshly allocated chain. An empty
                // stream still gets one short sector as its start.
                Entry.StartSector = (uint)Header.AllocateMiniSector();
                var sectorNumber = (int)Entry.StartSector;
                while (length > 0)
                {
                    var len = (length < MiniSectorSize ? length : MiniSectorSize);
                    var data = ReadBytes(Header.ShortSectorSize);
                    Header.ContentStream.Position = Header.ShortSectorOffset(sectorNumber);
                    Header.ContentStream.Write(data, 0, len);
                    length -= len;
                    // Breaking before allocating keeps the chain from ending in an unused sector.
                    if (length <= 0) break;
                    sectorNumber = Header.AllocateMiniSector(sectorNumber);
                }
            }
            else
            {
                //Need to allocate new sectors. 
                Entry.StartSector = (uint)Header.AllocateSector();
                var sectorNumber = (int)Entry.StartSector;

                while (length > 0)
                {
                    Header.SeekToSector(sectorNumber);
                    var data = ReadBytes(Header.SectorSize);
                    Header.Write(data, 0, Header.SectorSize);
                    length -= Header.SectorSize;
                    // Same early exit as the short-sector branch, so no trailing sector is
                    // allocated.
                    if (length <= 0) break;
                    sectorNumber = Header.AllocateSector(sectorNumber);
                }
            }
        }
    }
}
