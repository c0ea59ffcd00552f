/*
 * Collects the pages of an XPS export and writes the fixed document part that lists them.
 * XPSExport creates a fresh instance in Start, calls AddPage once per exported page in page order,
 * and calls Save while building the package, so the part is written to the export's temp folder
 * under PartName.
 */
using System.Collections;
using System.IO;
using FastReport.Utils;

namespace FastReport.Export.OoXML
{
    class XPS_FixedDocument : OoXMLBase
    {
        /// <summary>
        /// Holds XPS_PageContent objects in the order AddPage received them, and Save writes one
        /// entry per item in that same order.
        /// </summary>
        private ArrayList FPages;
        
        internal XPS_FixedDocument()
        {
            FPages = new ArrayList();
        }

        public override string ContentType
        {
            get
            {
                return null;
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
                return ResourceText.FILE_XPS_FIXEDDOCUMENT;
            }
        }
        
        internal void AddPage ( XPS_PageContent pageContent )
        {
            FPages.Add ( pageContent );
        }
        
        /// <summary>
        /// Writes to export.TempFolder + PartName and replaces any earlier file there; each page
        /// entry holds that page's PartName in quotes.
        /// </summary>
        internal void Save ( XPSExport export )
        {
            using ( FileStream stream = new FileStream ( export.TempFolder + PartName, FileMode.Create ) )
            {
                using ( StreamWriter writer = new StreamWriter ( stream ) )
                {
                    writer.WriteLine ( ResourceText.FILE_XPS_FIXEDDOCUMENT_START );
                    writer.WriteLine ( ResourceText.FILE_XPS_FIXEDDOCUMENT_BODY_OPEN );
                    foreach ( XPS_PageContent page in FPages )
                    {
                        writer.WriteLine ( ResourceText.FILE_XPS_FIXEDDOCUMENT_BODY_PAGECONTENT_OPEN + Quote ( page.PartName ) + ResourceText.FILE_XPS_FIXEDDOCUMENT_BODY_PAGECONTENT_CLOSE );
                    }
                    writer.WriteLine ( ResourceText.FILE_XPS_FIXEDDOCUMENT_BODY_CLOSE );
                }
            }
        }
    }
}
