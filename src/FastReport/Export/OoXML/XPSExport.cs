using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;
using FastReport.Utils;

namespace FastReport.Export.OoXML
{
    /// <summary>
    /// The XPS exporting plugin.
    /// </summary>
    /// <example>
    /// This example shows how to use this plugin to export a prepared report to XPS format:
    /// <code>
    /// Report report1;
    /// XPSExport xpsExport;
    /// 
    /// report1 = new Report();
    /// report1.Load("reportStoreResults.frx");
    /// report1.Prepare();
    /// xpsExport = new XPSExport(); // to export using the GUI, use the constructor with a parameter
    /// report1.Export(xpsExport,"XpsReport.xps");
    /// </code>
    /// </example>
    public class XPSExport : OOExportBase, System.IDisposable
    {
        private OoXMLCoreDocumentProperties _properties;
        private XPS_FixedDocument _fixedDocument;
        private XPS_FontList _fontList;
        
        /// <summary>
        /// Gets a value that indicates how many pictures have been exported.
        /// </summary>
        /// <remarks>
        /// This counter is incremented each time a picture is exported. You can use it to
        /// generate unique picture names in the <b>CustomPictureName</b> event handler.
        /// </remarks>
        /// <example>
        /// This example shows how to generate unique picture names in the <b>CustomPictureName</b>
        /// event handler:
        /// <code>
        /// private void Export_CustomPictureName(object sender, CustomPictureNameEventArgs e)
        /// {
        ///   e.PictureName = "pict" + e.Export.PicturesCount;
        /// }
        /// </code>
        /// </example>
        public int PicturesCount;

        /// <summary>
        /// If true, exported document will be more readable.
        /// </summary>
        public bool HumanReadable;
        
        /// <summary>
        /// Creates an instance of <b>XPSExport</b> class.
        /// </summary>
        public XPSExport()
        {
            // A random folder name under the temp folder keeps concurrent exports from sharing or
            // overwriting each other's parts.
            FTempFolder = Config.GetTempFolder() + Path.GetRandomFileName() + "/";
            PicturesCount = 0;
            HumanReadable = false;
            _properties = new OoXMLCoreDocumentProperties();
            _fixedDocument = new XPS_FixedDocument();
            _fontList = new XPS_FontList();
        }

        internal XPS_FontList FontList
        {
            get
            {
                return _fontList;
            }
        }
        
        /// <summary>
        /// Declares the content types for every kind of part the package may hold, whether or not
        /// this export produces it.
        /// </summary>
        private void CreateContentTypes()
        {
            using ( FileStream stream = new FileStream ( FTempFolder + "[Content_Types].xml", FileMode.Create ) )
            {
                using ( StreamWriter writer = new StreamWriter ( stream ) )
                {
                    writer.WriteLine ( ResourceText.FILE_XML_HEADER );
                    writer.WriteLine ( ResourceText.FILE_CONTENTTYPES_START );
                    writer.WriteLine ( ResourceText.FILE_CONTENTTYPES_TYPES_FONT );
                    writer.WriteLine ( ResourceText.FILE_CONTENTTYPES_TYPES_FONTTHUMBNAIL );
                    writer.WriteLine ( ResourceText.FILE_CONTENTTYPES_TYPES_XML_FPAGE );
                    writer.WriteLine ( ResourceText.FILE_CONTENTTYPES_TYPES_XML_FIXEDDOCUM );
                    writer.WriteLine ( ResourceText.FILE_CONTENTTYPES_TYPES_XML_PRINTTICKET );
                    writer.WriteLine ( ResourceText.FILE_CONTENTTYPES_TYPES_XML_XMLTHUMBNAIL );
                    writer.WriteLine ( ResourceText.FILE_CONTENTTYPES_TYPES_XML_RELATIONSHIP );
                    writer.WriteLine ( ResourceText.FILE_CONTENTTYPES_TYPES_DEFAULT_JPEG );
                    writer.WriteLine ( ResourceText.FILE_CONTENTTYPES_TYPES_DEFAULT_PNG );
                    writer.WriteLine ( ResourceText.FILE_CONTENTTYPES_TYPES_XML_FIXEDDOCSEQ );
                    writer.WriteLine ( ResourceText.FILE_CONTENTTYPES_TYPES_XML_COREPROPERTIES );
                    writer.WriteLine ( ResourceText.FILE_CONTENTTYPES_END );
                }
            }
        }
        
        /// <summary>
        /// Writes the package-level relationships file. It points at the core properties part by
        /// its own content type and part name, plus a fixed reference to the document sequence.
        /// </summary>
        private void CreateRelation ()
        {
            using ( FileStream stream = new FileStream ( FTempFolder + ResourceText.DIR_XPS_RELATIONS + ".rels", FileMode.Create ) )
            {
                using ( StreamWriter writer = new StreamWriter ( stream ) )
                {
                    writer.WriteLine ( ResourceText.FILE_XML_HEADER );
                    writer.WriteLine ( ResourceText.FILE_XPS_RELATIONS_START );
                    writer.WriteLine ( ResourceText.FILE_XPS_RELATIONS_RELATIONSHIP_FDOCUM_PROPERTY + Quote ( _properties.ContentType ) + ResourceText.FILE_XPS_RELATIONS_RELATIONSHIP_FDOCUM_PROPERTY2 + Quote ( _properties.PartName ) + ResourceText.FILE_XPS_RELATIONS_RELATIONSHIP_FDOCUM_PROPERTY3 );
                    writer.WriteLine ( ResourceText.FILE_XPS_RELATIONS_RELATIONSHIP_FDOCUM_XPS );
                    writer.WriteLine ( ResourceText.FILE_XPS_RELATIONS_END );
                }
            }
        }

        /// <summary>
        /// Writes the fixed document sequence, which holds a single fixed document entry.
        /// </summary>
        private void CreateFixedDocumentSequence ()
        {
            using ( FileStream stream = new FileStream ( TempFolder + ResourceText.FILE_XPS_FIXEDDOCSEQ, FileMode.Create ) )
            {
                using ( StreamWriter writer = new StreamWriter ( stream ) )
                {
                    writer.WriteLine ( ResourceText.FILE_XML_HEADER );
                    writer.WriteLine ( ResourceText.FILE_XPS_FIXEDDOCSEQ_START );
                    writer.WriteLine ( ResourceText.FILE_XPS_FIXEDDOCSEQ_DOCUMENT );
                    writer.WriteLine ( ResourceText.FILE_XPS_FIXEDDOCSEQ_END );
                }
            }
        }
        
        /// <summary>
        /// All parts must be on disk before AddDir runs, because the archive is built from whatever
        /// the temp folder holds at that moment.
        /// </summary>
        private void SaveToStreamXps ( Stream stream )
        {
            CreateContentTypes();
            CreateRelation();
            CreateFixedDocumentSequence();
            _properties.Save ( this );
            _fixedDocument.Save ( this );
            // Fonts are embedded after the pages have been saved, so the font list includes every
            // font the pages registered.
            _fontList.EmbedFonts ( this );
            ZipArchive flatFileZip = new ZipArchive();
            flatFileZip.AddDir ( FTempFolder );
            flatFileZip.SaveToStream ( stream );
            // The temp folder is removed only after the archive has been written to the stream.
            Directory.Delete ( FTempFolder, true );
        }
        
        /// <summary>
        /// Shows the export dialog.
        /// </summary>
        /// <returns>true if export successfully ended.</returns>
        public override bool ShowDialog()
        {
            using ( Forms.XpsExportForm form = new Forms.XpsExportForm() )
            {
                form.Init ( this );
                return ( form.ShowDialog() == DialogResult.OK );
            }
        }
        
        /// <summary>
        /// Private method. DO NOT USE it directly.
        /// </summary>
        protected override void Start()
        {
            // FileStream with FileMode.Create does not create missing directories. Every folder a
            // part is later written into must exist before the first page is exported.
            Directory.CreateDirectory ( FTempFolder );
            Directory.CreateDirectory ( FTempFolder + ResourceText.DIR_XPS_DOCPROGRESS );
            Directory.CreateDirectory ( FTempFolder + ResourceText.DIR_XPS_RELATIONS_FIXEDDOCSEQ );
            Directory.CreateDirectory ( FTempFolder + ResourceText.DIR_XPS_FIXEDDOCUMENTSEQUENCE );
            Directory.CreateDirectory ( FTempFolder + ( ResourceText.DIR_XPS_FIXEDDOCUMENTSEQUENCE + ResourceText.DIR_XPS_RESOURCES ) );
            Directory.CreateDirectory ( FTempFolder + ResourceText.DIR_XPS_FONTS );
            Directory.CreateDirectory ( FTempFolder + ResourceText.DIR_XPS_PAGES );
            // Each run lists only its own pages, also when this export runs again.
            _fixedDocument = new XPS_FixedDocument();
        }

        /// <summary>
        /// Private method. DO NOT USE it directly.
        /// </summary>
        /// <param name="pageNo"></param>
        protected override void ExportPage(int pageNo)
        {
            // pageNo is zero-based, while page content numbering starts at 1. For example, pageNo
            // 0 becomes page 1.
            XPS_PageContent pageContent = new XPS_PageContent(pageNo + 1);
            // The page is registered before it is saved. The fixed document therefore lists pages
            // in the order ExportPage is called.
            _fixedDocument.AddPage(pageContent);
            pageContent.Save(this, GetPage(pageNo));
        }

        /// <summary>
        /// Private method. DO NOT USE it directly.
        /// </summary>
        protected override void Finish()
        {
            // Packing happens once, after every page has been exported.
            SaveToStreamXps(Stream);
        }
        
        /// <summary>
        /// Private method. DO NOT USE it directly.
        /// </summary>
        protected override string GetFileFilter()
        {
            return new MyRes("FileFilters").Get("Xps");
        }
        
        #region IDisposable Support
        /// <summary>
        /// Disposes resources used by the XPSExport.
        /// </summary>
        public new void Dispose()
        {
            // The base part is released first, and then the font list and the font data it holds.
            base.Dispose ();
            _fontList.Dispose();
        }

        #endregion
    }
}
