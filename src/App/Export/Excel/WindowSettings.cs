/*
 * Holds the nine ushort values of a window settings record. Deserialize fills the fields from a
 * stream already positioned after the record header. Serialize writes type code 61 and length
 * 0x12, which is 18 bytes for nine ushorts, and then fixed values. Of the fixed values, it stores
 * only the width and height back into the fields.
 */
namespace App.Export.Excel {
    internal class WindowSettings {
        //wXWinValue;
        private ushort windowLeft;

        //wYWinValue;
        private ushort windowTop;

        //dwWinW
        private ushort windowWidth;

        //dwWinH
        private ushort windowHeight;

        private ushort optionFlags;

        private ushort activeTab;

        private ushort firstVisibleTab;

        private ushort selectedTabCount;

        private ushort tabBarRatio;
        public WindowSettings() {
        }
        /// <summary>
        /// Reads in the same order that Serialize writes after its two header words.
        /// </summary>
        internal void Deserialize(BIFF8.StreamHelper stream) {
            windowLeft = stream.ReadUshort();
            windowTop = stream.ReadUshort();
            windowWidth = stream.ReadUshort();
            windowHeight = stream.ReadUshort();
            optionFlags = stream.ReadUshort();
            activeTab = stream.ReadUshort();
            firstVisibleTab = stream.ReadUshort();
            selectedTabCount = stream.ReadUshort();
            tabBarRatio = stream.ReadUshort();
        }
        internal void Serialize(BIFF8.StreamHelper stream) {
            stream.WriteUshort(61);
            stream.WriteUshort(0x12);
            stream.WriteUshort(0x168);
            stream.WriteUshort(0x69);

            windowWidth = 0x3cf0;
            windowHeight = 0x1ffe;
            stream.WriteUshort(windowWidth);
            stream.WriteUshort(windowHeight);
            stream.WriteUshort(0x38);
            stream.WriteUshort(0x0);
            stream.WriteUshort(0x0);
            stream.WriteUshort(0x1);
            stream.WriteUshort(0x258);
        }
    }
}
