/*
 * Exports a prepared report to an Excel 2007 workbook package. Start creates an empty folder tree
 * in a temporary folder and fresh tables. ExportPage turns each report page into an export matrix,
 * and pages that share a name go into one sheet. Finish packs everything: it writes the package
 * relationship and content-type parts, builds and writes each sheet with its drawing, then writes
 * the styles, properties, shared strings and workbook parts. It then zips the temporary folder
 * into the output stream and deletes the folder. Sheet and drawing code reach the shared string,
 * URL and drawing objects through internal properties while sheets are written.
 */
namespace FastReport.Export.OoXML
{
    using System.Security.Cryptography;
    using FastReport.Utils;
    using System;
    using System.Collections;
    using System.IO;
    using System.Windows.Forms;
    
    public class Excel2007Export : OOExportBase
    {
        #region Constants
        /// <summary>
        /// Returned unchanged by ColumnWidthFactor.
        /// </summary>
        private const float cImgWidthMultiplierVal = 6.3f;

        /// <summary>
        /// Returned unchanged by RowHeightFactor.
        /// </summary>
        private const float cImgHeightMultiplierVal = 1.376f;
        #endregion Constants

        #region Private Fields

        private MyRes res;
        /// <summary>
        /// Chooses the width multiplier of each new matrix in ExportPage: 0.5 when set, 10
        /// otherwise.
        /// </summary>
        private bool wysiwyg;
        /// <summary>
        /// Passed to each sheet's WriteSheet in PackDocument; the constructor sets it to true.
        /// </summary>
        private bool pageBreaks;
        /// <summary>
        /// Copied to each new matrix as DataOnlyExportFlag.
        /// </summary>
        private bool dataOnly; 

        /// <summary>
        /// Replaced with a new table at every Start and written out as the shared strings part in
        /// PackDocument.
        /// </summary>
        private OoXMLSharedStringTable sharedstrings;
        private OoXMLSharedURLTable sharedURLS;
        // OoXMLDrawing declared as internal for supporting graphics
        internal OoXMLDrawing drawing;
        /// <summary>
        /// Unlike the tables above, this object is not recreated in Start, so the same instance is
        /// kept across runs.
        /// </summary>
        private OoXMLCoreDocumentProperties coreDocumentProperties;
        private OoXMLApplicationProperties applicationProperties;
        private OoXMLDocumentStyles documentStyles;
        /// <summary>
        /// Holds sheets in the order ExportPage adds them; its PackedSheets drive every sheet loop
        /// during packing.
        /// </summary>
        private OoXMLWorkbook WorkBook;


        /// <summary>
        /// Maps a report page Name to its OoXMLSheet, so pages with the same name land in one
        /// sheet; its count also numbers new sheets.
        /// </summary>
        Hashtable mapSheets=new Hashtable();

        #endregion Private Fields

        #region Internal Properties

        // Internal properties that has added for supporting graphics
        internal OoXMLDrawing Drawing
        {
            get
            {
                return drawing;
            }
        }

        internal OoXMLSharedStringTable SharedStrings
        {
            get
            {
                return sharedstrings;
            }
        }

        internal OoXMLSharedURLTable SharedUrls
        {
            get
            {
                return sharedURLS;
            }
        }

        internal float RowHeightFactor
        {
            get { return cImgHeightMultiplierVal; }
        }

        internal float ColumnWidthFactor
        {
            get { return cImgWidthMultiplierVal; }
        }

        #endregion Internal Properties

        #region Public Properties

        public bool Wysiwyg
        {
            get { return wysiwyg; }
            set { wysiwyg = value; }
        }

        public bool PageBreaks
        {
            get { return pageBreaks; }
            set { pageBreaks = value; }
        }

        public bool DataOnly
        {
            get { return dataOnly; }
            set { dataOnly = value; }
        }


        #endregion Public Properties

        #region Private Methods
        /// <summary>
        /// Writes [Content_Types].xml at the root of the temporary folder, with default types for
        /// rels, jpg, png and gif and one override per part. Styles, sheet, drawing and
        /// shared-strings part names get an "xl/" prefix, while workbook and property part names
        /// are used as they stand. Every sheet also gets a drawing override named after its
        /// SheetIndexText, whether or not it holds images.
        /// </summary>
        private void PopulateContentTypes()
        {
            using (FileStream fs = new FileStream(this.FTempFolder + @"\[Content_Types].xml", FileMode.Create))
            {
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    sw.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
                    sw.Write("<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">");
                    sw.Write(
                        "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\" />");
                    sw.Write("<Override PartName=" + QuoteText("xl/" + documentStyles.PartName) +
                        " ContentType=" + Quote(documentStyles.RelationType) + "/>");
                    sw.Write("<Default Extension=\"jpg\" ContentType=\"image/jpeg\" />");
                    sw.Write(
                        "<Default Extension=\"png\" ContentType=\"image/png\" />");
                    sw.Write(
                        "<Default Extension=\"gif\" ContentType=\"image/gif\" />");
                    sw.Write("<Override PartName=" + QuoteText(WorkBook.PartName) +
                        " ContentType=" + Quote(WorkBook.RelationType) + "/>");
                    sw.Write("<Override PartName=" + QuoteText(applicationProperties.PartName) +
                        " ContentType=" + Quote(applicationProperties.RelationType) + "/>");
                    // Writes the separate file xl\_rels\workbook.xml.rels while this stream is
                    // still open; it only needs the xl\_rels directory made in Start.
                    PopulateWorkbookRelationships();

                    foreach (OoXMLSheet sheet in WorkBook.PackedSheets)
                    {
                        sw.Write("<Override PartName=" + QuoteText("xl/" + sheet.SheetPartName) +
                            " ContentType=" + Quote(sheet.RelationType) + "/>");
                        sw.Write("<Override PartName=" +
                            QuoteText("xl/drawings/drawing" + sheet.SheetIndexText + ".xml") +
                            " ContentType=" + Quote(this.drawing.RelationType) + "/>");
                    }
                    sw.Write("<Override PartName=" + QuoteText("xl/" + sharedstrings.PartName) +
                        " ContentType=" + Quote(sharedstrings.RelationType) + "/>");
                    sw.Write("<Override PartName=" + QuoteText(coreDocumentProperties.PartName) +
                        " ContentType=" + Quote(coreDocumentProperties.RelationType) + "/>");
                    sw.Write("</Types>");
                }
            }
        }

        /// <summary>
        /// Writes the package-level _rels\.rels, linking rId1 to application properties, rId2 to
        /// core properties and rId3 to the workbook; each Type attribute comes from the part's
        /// ContentType property.
        /// </summary>
        private void PopulateRelationships()
        {
            using (FileStream fs = new FileStream(this.FTempFolder + @"\_rels\.rels", FileMode.Create))
            {
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    sw.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
                    sw.WriteLine("<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">");
                    sw.WriteLine("<Relationship Id=\"rId1\" Type=" + Quote(applicationProperties.ContentType) +
                        " Target=" + Quote(applicationProperties.PartName) + "/>");
                    sw.WriteLine("<Relationship Id=\"rId2\" Type=" + Quote(coreDocumentProperties.ContentType) +
                        " Target=" + Quote(coreDocumentProperties.PartName) + "/>");
                    sw.WriteLine("<Relationship Id=\"rId3\" Type=" + Quote(WorkBook.ContentType) +
                        " Target=" + Quote(WorkBook.PartName) + "/>");
                    sw.WriteLine("</Relationships>");
                }
            }
        }

        /// <summary>
        /// Links rId1 to the styles part, each packed sheet under its own ReferenceID, and shared
        /// strings under rIdSharedStrings. These targets sit next to the xl folder's parts, so no
        /// "xl/" prefix is added here.
        /// </summary>
        private void PopulateWorkbookRelationships()
        {
            using (FileStream fs = new FileStream(this.FTempFolder + @"\xl\_rels\workbook.xml.rels", FileMode.Create))
            {
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    sw.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
                    sw.WriteLine("<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">");
                    sw.WriteLine("<Relationship Id=\"rId1\" Type=" + Quote(documentStyles.ContentType) +
                        " Target=" + Quote(documentStyles.PartName) + "/>");
                    foreach (OoXMLSheet docWorkSheet in WorkBook.PackedSheets)
                    {
                        sw.WriteLine("<Relationship Id=" + Quote(docWorkSheet.ReferenceID) +
                            " Type=" + Quote(docWorkSheet.ContentType) +
                            " Target=" + Quote(docWorkSheet.SheetPartName) + "/>");
                    }
                    sw.WriteLine("<Relationship Id=\"rIdSharedStrings\" Type=" + Quote(sharedstrings.ContentType) +
                        " Target=" + Quote(sharedstrings.PartName) + "/>");
                    sw.WriteLine("</Relationships>");
                }
            }
        }

        /// <summary>
        /// Relies on the directories made in Start. The zip is taken only after every part is on
        /// disk, and the folder is deleted at the end, so packing again needs a new Start to
        /// recreate the tree.
        /// </summary>
        private void PackDocument()
        {
            PopulateRelationships();
            PopulateContentTypes();

            int styleOffset = 0;
            foreach (OoXMLSheet sheet in WorkBook.PackedSheets)
            {
                // Build runs here, after ExportPage has added every page with this sheet's name.
                sheet.Matrix.Build();

                // One shared Drawing object serves all sheets: it is reset before each sheet and
                // its parts are saved after WriteSheet under that sheet's SheetIndexText.
                Drawing.Reset();

                // Each sheet is written with the offset computed from the previous sheet. The
                // first sheet gets 0, the second gets what GetStyleCountFromSheet returned for the
                // first, and a sheet with no objects makes the next offset 0.
                int nextStyleOffset = 0;
                if (sheet.Matrix.ObjectCount > 0)
                {
                    nextStyleOffset = documentStyles.GetStyleCountFromSheet(sheet);
                }

                sheet.WriteSheet(this, styleOffset, pageBreaks);
                styleOffset = nextStyleOffset;
                Drawing.SaveDrawingParts(sheet.SheetIndexText);
            }

            //write content
            documentStyles.Write(this);

            applicationProperties.Write(this);
            sharedstrings.Write(this);
            coreDocumentProperties.Write(this);

            WorkBook.Write(this);

            // Adds the whole temporary folder, including every part written above, and saves the
            // archive to the export's Stream.
            FastReport.Utils.ZipArchive zip = new FastReport.Utils.ZipArchive();
            zip.AddDir(FTempFolder);
            zip.SaveToStream(Stream);

            // Recursive delete removes the whole temporary tree; a later run relies on Start to
            // recreate it.
            System.IO.Directory.Delete(FTempFolder, true);
        }
        #endregion Private Methods

        #region Internal Methods
        /// <summary>
        /// Turns a zero-based column and a row into an A1-style address; the row is appended as
        /// given, without shifting. Columns 0 to 25 map to A to Z. From 26 on, the remainder is
        /// split into two letters by dividing by 26. Example: column 27 leaves 1, giving 'A'+0 and
        /// 'A'+1, so (27, 5) yields "AB5"; column 52 gives "BA", and column 701 gives "ZZ".
        /// </summary>
        internal string GetCellAddress(int column, int row)
        {
            string columnName;
            if (column < 26)
            {
                char letter = (char)('A' + column);
                columnName = letter.ToString();
            }
            else
            {
                column -= 26;
                char first = (char)('A' + column / 26);
                char second = (char)('A' + column % 26);
                columnName = first.ToString() + second.ToString();
            }
            return columnName + row;
        }

        /// <summary>
        /// Wraps the address in double quotes for use as an XML attribute value.
        /// </summary>
        internal string GetQuotedCellAddress(int column, int row)
        {
            return "\"" + GetCellAddress(column, row) + "\"";
        }

        /// <summary>
        /// Builds the range from A1 to the matrix's used area, using the same letter rule as
        /// GetCellAddress with column Width - 2 and row Height. Example: Width 5 and Height 10 give
        /// column 3, "D", so the result is "A1:D10".
        /// </summary>
        internal string GetMatrixCellAddress(ExportMatrix matrix)
        {
            string columnName;
            int column = matrix.Width - 2;
            if (column < 26)
            {
                char letter = (char)('A' + column);
                columnName = letter.ToString();
            }
            else
            {
                column -= 26;
                char first = (char)('A' + column / 26);
                char second = (char)('A' + column % 26);
                columnName = first.ToString() + second.ToString();
            }
            return "A1:" + columnName + matrix.Height;
        }
        #endregion Internal Methods

        #region Public Methods
        /// <summary>
        /// Creates export object
        /// </summary>
        public Excel2007Export()
        {
            // Each instance gets its own randomly named temporary folder path; the folder itself
            // is created only in Start.
            FTempFolder = Config.GetTempFolder() + System.IO.Path.GetRandomFileName();

            res = new MyRes("Export,EXCEL2007,Misc");

            this.sharedstrings = new OoXMLSharedStringTable();
            this.sharedURLS = new OoXMLSharedURLTable();
            this.drawing = new OoXMLDrawing(this);
            this.coreDocumentProperties = new OoXMLCoreDocumentProperties();
            this.applicationProperties = new OoXMLApplicationProperties();
            this.documentStyles = new OoXMLDocumentStyles();
            this.WorkBook = new OoXMLWorkbook();

            // Page breaks are on by default, while Wysiwyg and DataOnly start false.
            this.pageBreaks = true;
        }

        /// <summary>
        /// Shows the export dialog box.
        /// </summary>
        /// <returns>True if success.</returns>
        public override bool ShowDialog()
        {            
            FastReport.Forms.Excel2007ExportForm form = new FastReport.Forms.Excel2007ExportForm();
            // The form is disposed in finally, whether Init or ShowDialog returns or throws.
            try
            {
                form.Init(this);
                return form.ShowDialog() == DialogResult.OK;
            }
            finally
            {
                form.Dispose();
            }
        }

        protected override void Start()
        {
            // Creates the folder tree the part writers expect, using the same backslash-separated
            // paths as the writers in this class.
            Directory.CreateDirectory(FTempFolder);
            Directory.CreateDirectory(this.FTempFolder + @"\xl");
            Directory.CreateDirectory(this.FTempFolder + @"\xl\printerSettings");
            Directory.CreateDirectory(this.FTempFolder + @"\_rels");
            Directory.CreateDirectory(this.FTempFolder + @"\xl\_rels");
            Directory.CreateDirectory(this.FTempFolder + @"\docProps");
            Directory.CreateDirectory(this.FTempFolder + @"\xl\worksheets");
            Directory.CreateDirectory(this.FTempFolder + @"\xl\worksheets\_rels");
            Directory.CreateDirectory(this.FTempFolder + @"\xl\drawings");

            Directory.CreateDirectory(this.FTempFolder + @"\xl\media");

            // Each run starts from an empty workbook, so running this export again writes only the
            // pages of that run.
            mapSheets.Clear();
            this.sharedstrings = new OoXMLSharedStringTable();
            this.sharedURLS = new OoXMLSharedURLTable();
            this.documentStyles = new OoXMLDocumentStyles();
            this.WorkBook = new OoXMLWorkbook();
        }

        /// <summary>
        /// Groups report pages into sheets by page Name.
        /// </summary>
        protected override void ExportPage(int pageNo)
        {
            ReportPage reportPage = GetPage(pageNo);
            try
            {
                // A page whose name already has a sheet is only added to that sheet's matrix; the
                // matrix options below are set once, by the first page of a name.
                if (mapSheets.ContainsKey(reportPage.Name))
                {
                    OoXMLSheet oosheet=mapSheets[reportPage.Name] as OoXMLSheet;
                    if (oosheet != null)
                        oosheet.Matrix.AddPage(reportPage);
                    return;
                }

                ExportMatrix matrix = new ExportMatrix();
                // Wysiwyg picks the width multiplier: 0.5 when set, 10 otherwise.
                if (wysiwyg)
                {
                    matrix.cWidthMultiplier = 0.5f;
                }
                else
                {
                    matrix.cWidthMultiplier = 10;
                }
                matrix.CustomExcel2007or2010ThisIsAHackOfHack = true;
                matrix.SpaceColumnsEqually = false;
                matrix.FillArea = true;
                matrix.Report = Report;
                matrix.MatrixWysiwyg = true;
                matrix.UseNonPagedEMF = false;
                matrix.TextureInImages = false;
                matrix.DataOnlyExportFlag = this.DataOnly;
                matrix.ColumnWidthDefault = 562.784f; 

                matrix.AddPage(reportPage);
                // A sheet is created and registered only when ObjectCount is above zero.
                // Otherwise nothing is stored, and a later page with the same name starts over
                // with a fresh matrix.
                if (matrix.ObjectCount > 0)
                {
                    // Sheets are numbered from the count of registered names, so the first
                    // registered sheet is 1 and the second is 2.
                    OoXMLSheet oosheet = new OoXMLSheet(matrix, reportPage.Name, mapSheets.Count + 1);
                    mapSheets[reportPage.Name] = oosheet;

                    WorkBook.AddSheet(oosheet);
                }
            }
            finally
            {
                // The page from GetPage is disposed once its objects are in the matrix, including
                // on the early return above.
                if (reportPage != null)
                    reportPage.Dispose();
            }
        }

        /// <summary>
        /// Every page has been exported by now, so packing can build each sheet's matrix.
        /// </summary>
        protected override void Finish()
        {
            PackDocument();
        }
        #endregion Public Methods

        /// <summary>
        /// Returns the filter for save file dialog.
        /// </summary>
        /// <returns>The filter.</returns>
        protected override string GetFileFilter()
        {
            // A local MyRes for the FileFilters section, separate from the res field.
            MyRes res = new MyRes("FileFilters");
            return res.Get("Excel2007");
        }

        /// <summary>
        /// Saves all properties to the writer.
        /// </summary>
        /// <param name="writer">Used writer.</param>
        public override void Serialize(FRWriter writer)
        {
            // The three options are stored under the names "Wysiwyg", "Page breaks" and
            // "DataOnly"; note the space in the second name.
            base.Serialize(writer);
            writer.WriteBool("Wysiwyg", Wysiwyg);
            writer.WriteBool("Page breaks", PageBreaks);
            writer.WriteBool("DataOnly", DataOnly);
        }
    }
}
