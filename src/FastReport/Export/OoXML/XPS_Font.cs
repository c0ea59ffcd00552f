/*
 * Represents one font used by the XPS export: it records which characters are drawn with it,
 * writes its font data into the package, and formats lists of character codes. Each instance gets
 * a new random GUID, which supplies both the file name under the fonts folder and the key that
 * SaveFontFile XORs into the first 32 bytes of the data. Every string drawn with the font should
 * pass through PrepareText so its characters are tracked.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Drawing.Text;
using System.Text;
using FastReport.Export.TTF;
using FastReport.Utils;

namespace FastReport.Export.OoXML
{
    internal class XPS_Font : OoXMLBase, IDisposable
    {
        /// <summary>
        /// Maps each character code, as a ushort, to the order in which it was first seen (see
        /// MarkSymbolAsUsed).
        /// </summary>
        private Hashtable FUsedSymbols;
        private FontFamily FFontFamily;
        private ExportTTFFont FTTFFont;
        internal float size;
        internal FontStyle style;
        /// <summary>
        /// Set only by the Font setter, so it stays 0 for an instance built by the constructor
        /// alone.
        /// </summary>
        internal float height;

        public Guid FontGuid;
        public string FontKey;
        
        public XPS_Font(Font font)
        {
            this.FFontFamily = font.FontFamily;
            this.size = font.Size;
            this.style = font.Style;
            FontGuid = Guid.NewGuid();
            FTTFFont = new ExportTTFFont(font);
            FUsedSymbols = new Hashtable();
            // Regroups the 32 hex digits of the N format into 8-4-4-4-12 blocks joined by '-', the
            // same layout as the GUID's hyphenated form; position carries over from one loop to
            // the next.
            string s=FontGuid.ToString("N");
            FontKey="";
            int position;
            for(position=0;position<8;position++)
                FontKey=FontKey+s[position];
            FontKey=FontKey+'-' ;
            for(int i=0;i<4;i++)
                FontKey=FontKey+s[position++];
            FontKey=FontKey+'-';
            for(int i=0;i<4;i++)
                FontKey=FontKey+s[position++];
            FontKey=FontKey+'-';
            for(int i=0;i<4;i++)
                FontKey=FontKey+s[position++];
            FontKey=FontKey+'-';
            for(int i=0;i<12;i++)
                FontKey=FontKey+s[position++];
        }

        public override string ContentType
        {
            get
            {
                return ResourceText.FILE_XPS_FONT;
            }
        }

        public override string TargetMode
        {
            get
            {
                return null;
            }
        }
        
        public override string PartName
        {
            get
            {
                return ResourceText.DIR_XPS_FONTS + FontKey + ".odttf";
            }
        }
        
        internal Font Font
        {
            set
            {
                FFontFamily = value.FontFamily;
                size = value.Size;
                style = value.Style;
                height = value.Height;
            }
        }

        internal void XorWithGuid(byte[] b)
        {
            // At least 32 bytes are needed because both 16-byte blocks below are changed in place.
            if (b.Length < 32)
            {
                throw new System.Exception("Invalid font length");
            }
            byte[] guidBytes = new byte[16];
            string s = FontGuid.ToString("N");
            for (int i = 0; i < guidBytes.Length; i++)
            {
                guidBytes[i] = Convert.ToByte(s.Substring(i * 2, 2), 16);
            }
            // Key bytes are applied in reverse: b[0] and b[16] are XORed with guidBytes[15], and
            // b[15] and b[31] with guidBytes[0]. Calling this twice restores the original data.
            for (int j = 0; j < 2; j++)
            {
                for (int i = 0; i < 16; i++)
                {
                    b[i + (j * 16)] ^= guidBytes[15 - i];
                }
            }
        }

        public byte[] SaveFontFile(XPSExport export)
        {
            float gdiFontDisplay = 96f / DrawUtils.ScreenDpi;
                
            byte[] fontBytes=null;
            using (Font scaledFont = new Font(FFontFamily, size * gdiFontDisplay, style))
            {
                // The bytes are changed in place, and the changed bytes are both written to the
                // file and returned.
                fontBytes = FTTFFont.GetFontData();
                XorWithGuid(fontBytes);
                using ( FileStream s = new FileStream ( export.TempFolder + PartName, FileMode.Create ) )
                {
                    s.Write(fontBytes,0,fontBytes.Length);
                }
            }
            return fontBytes;
        }
        
        internal string PrepareText(string newText, bool replaceSubstitutions)
        {
            // lets replace substitution chars (if any)
            newText = FTTFFont.SubstitutionReplace(newText, replaceSubstitutions);
            foreach ( char w in newText )
            {
                MarkSymbolAsUsed ( w );
            }
            return newText;
        }
        
        private void MarkSymbolAsUsed ( char w )
        {
            // A code already present keeps its first index; for example, "aba" gives 'a'→0 and
            // 'b'→1.
            ushort newCode = ( ushort )w;
            if ( !FUsedSymbols.ContainsKey ( newCode ) )
                FUsedSymbols.Add ( newCode, FUsedSymbols.Count );
        }

        internal string BuildCodeList(string s)
        {
            int i;
            StringBuilder str = new StringBuilder ( s.Length * 4 );
            str.Append ( ResourceText.FONT_GLYPHS );
            for ( i = 0; i < s.Length; i++ )
            {
                str.Append ( ( ( int )( s[i] ) ).ToString() ).Append ( ';' );
            }
            // Drops the ';' after the last code, so "AB" yields 65;66 between FONT_GLYPHS and
            // XML_CLOSE_1.
            str.Remove ( str.Length - 1, 1 );
            str.Append ( ResourceText.XML_CLOSE_1 );
            return str.ToString();
        }
        
        #region IDisposable Support

        public void Dispose()
        {
            FTTFFont.Dispose();
        }
        #endregion

    }
}
