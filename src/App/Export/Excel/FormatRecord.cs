namespace App.Export.Excel {
    internal class FormatRecord {
        private ushort formatIndex;
        private string formatString;
        internal FormatRecord(ushort formatIndex, string formatString) {
            this.formatIndex = formatIndex;
            this.formatString = formatString;
        }

        /// <summary>
        /// Writes the format record to the stream.
        /// </summary>
        internal void Serialize(BIFF8.StreamHelper stream) {
            stream.WriteUshort(1054);
            // The length is 2 bytes for formatIndex plus the size
            // UnicodeStringSize reports for the string. It uses the same false
            // flag as the write below, so the two agree.
            ushort recordLength = (ushort)(2 + stream.UnicodeStringSize(formatString, false));
            stream.WriteUshort(recordLength);
            stream.WriteUshort(formatIndex);
            stream.WriteUnicodeString(formatString, false);
        }
    }
}
