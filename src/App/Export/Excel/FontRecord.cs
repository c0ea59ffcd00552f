/*
 * Holds one font definition for the Excel export and moves it to and from a BIFF8.StreamHelper. It
 * is filled either from a name and sizes or from the Font of an ExportIEMStyle. Serialize writes
 * type code 49 and a length before the fields. Deserialize reads the same fields in the same order
 * but reads no type or length, so the caller must consume those first.
 */
using System.Drawing;
using FastReport.Export;

namespace App.Export.Excel {
    /// <summary>
    /// 字体格式定义
    /// </summary>
    internal class FontRecord {
        //字体大小
        internal ushort Height;
        //字体属性
        internal ushort Attributes;
        //字体颜色
        internal ushort ColorIndex;
        internal ushort PointSize;
        internal ushort Family;
        //1下划线 0 正常
        internal byte Underline;
        //斜体文字定义
        internal byte Italic;
        internal byte Strikeout;
        //字体名称
        internal string FontName;

        /// <summary>
        /// Only the name, Height and PointSize are set; every other field keeps its default of
        /// zero.
        /// </summary>
        public FontRecord(string fontName, ushort fontSize, ushort pointSize) {
            FontName = fontName;
            Height = fontSize;
            PointSize = pointSize;
        }

        public FontRecord(ExportIEMStyle style) {
            Font font = style.Font;
            FontName = font.Name;
            // Both sizes are multiplied by ten and truncated to ushort, so a 10.5-point font gives
            // PointSize 105.
            Height = (ushort)(10 * font.Height);
            PointSize = (ushort)(10 * font.SizeInPoints);

            Underline = (byte)(font.Underline ? 1 : 0);
        }

        /// <summary>
        /// Reads in the actual font definition.
        /// </summary>
        internal void Deserialize(BIFF8.StreamHelper stream) {
            // The read order mirrors Serialize field for field, including the
            // Skip(1) call before the name.
            Height = stream.ReadUshort();
            Attributes = stream.ReadUshort();
            ColorIndex = stream.ReadUshort();
            PointSize = stream.ReadUshort();
            Family = stream.ReadUshort();
            Underline = (byte)stream.ReadByte();
            Italic = (byte)stream.ReadByte();
            Strikeout = (byte)stream.ReadByte();
            stream.Skip(1);
            FontName = stream.ReadUnicodeString(true);
        }

        /// <summary>
        /// Writes the font record to the stream.
        /// </summary>
        internal void Serialize(BIFF8.StreamHelper stream) {
            stream.WriteUshort(49);
            // Counts 16 bytes for the fixed fields plus two bytes per character of FontName; a
            // five-character name gives 26.
            ushort recordLength = (ushort)(16 + FontName.Length * 2);
            stream.WriteUshort(recordLength);
            stream.WriteUshort(Height);
            stream.WriteUshort(Attributes);
            stream.WriteUshort(ColorIndex);
            stream.WriteUshort(PointSize);
            stream.WriteUshort(Family);
            stream.WriteByte(Underline);
            stream.WriteByte(Italic);
            stream.WriteByte(Strikeout);
            stream.Skip(1);
            stream.WriteUnicodeString(FontName, true);
        }
    }
}
