using System;

namespace FastReport.Export.OoXML
{
    /// <summary>
    /// OpenOffice export base. 
    /// </summary>
    /// <remarks>
    /// Create the file format which can opend by open office
    /// </remarks>
    public class OOExportBase : ExportBase
    {

        // consts .xml file headers and so on. 
        protected const string xml_header = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>";

        // File.Temp 
        protected String FTempFolder;

        // The major and minor latin fonts of a presentation's theme, and the font scheme's name.
        internal static readonly string[] FontMapTableAll = { "Arial", "Arial" };
        internal static readonly string FontSchemeName = "Office";

        // constructor
        public OOExportBase()
            : base()
        {
        }

        /// <summary>
        /// The root folder under which every part file is written.
        /// </summary>
        internal string TempFolder
        {
            get
            {
                return FTempFolder;
            }
        }

        /// <summary>
        /// Wraps the text in double quotes without escaping it, so the text must not contain a
        /// quote.
        /// </summary>
        internal string Quote(string text)
        {
            return @"""" + text + @"""";
        }

        /// <summary>
        /// Quotes a part name as an absolute package path, so abc becomes "/abc".
        /// </summary>
        internal string QuoteText(string text)
        {
            return @"""/" + text + @"""";
        }
    }
}
