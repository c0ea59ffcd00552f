/*
 * Writes the PDF export to a stream in three stages that the base class drives: Start resets all
 * per-export lists, turns on encryption when a password is set, picks the output stream and writes
 * the header. ExportPage then writes each page, and Finish calls WriteTrailer before releasing the
 * fonts. WriteTrailer writes every object whose content is only known after the last page, then
 * writes the offset table and the closing lines. When writeToMemory is set, the document is built
 * in a MemoryStream and copied to Stream only at the very end.
 */
namespace FastReport.Export.Pdf
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.IO;
	using System.Drawing.Imaging;
	using Preview;
	using TypeConverters;
	using FastReport.Utils;
	using System.Drawing.Drawing2D;
	using FastReport.Export.TTF;
    using Encoding = System.Text.Encoding;

    public partial class PDFExport : ExportBase
	{
        #region Private Methods
        
        /// <summary>
        /// Runs once from Finish, after every page, so PageObjectNumbers and embeddedFonts are
        /// complete. It writes the fonts, then object 1, then the outline, annotations, info object
        /// and catalog. It then writes the table built from ObjectOffsets and the closing lines.
        /// Each object after object 1 takes its number from AddObjectOffset at the moment its first
        /// line is written.
        /// </summary>
        void WriteTrailer()
        {
            // The fonts are written here, before anything else in the trailer, and Finish disposes
            // them only after this method returns.
            foreach (var fontInfo in embeddedFonts)
                WriteFont(fontInfo);

            // Object 1 is written here, after every other object, but its number is fixed. Its
            // offset goes into slot 0, which must already exist in ObjectOffsets, and its body
            // lists every entry of PageObjectNumbers followed by their count.
            currentObjectNumber = 1;
            ObjectOffsets[0] = OutputStream.Position;
            WriteLn(OutputStream, FormatObjectId(currentObjectNumber));
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(63464));
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(152887));
            Write(OutputStream, ResourceStrings.StringLookup.GetString(152912));
            // Each page number is written followed by a separator, so three pages give three
            // references and then the count 3.
            foreach (long item in PageObjectNumbers)
                Write(OutputStream, FormatReference(item) + ResourceStrings.StringLookup.GetString(4661));
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(5930));
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(152927) + PageObjectNumbers.Count);
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(63459));
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(152419));
            if (useOutline)
            {
                FastReport.Preview.Outline outlines = Report.PreparedPages.Outline;
                // The root takes its number before BuildOutline walks
                // Report.PreparedPages.Outline, so the root's number comes before those of its
                // children. The catalog later refers to outlineRootId under the same useOutline
                // test.
                outlineRootId = AddObjectOffset();
                outlineRoot = new PDFOutlineNode();
                outlineRoot.ObjectNumber = outlineRootId;
                BuildOutline(outlineRoot, outlines.Items);
                WriteOutline(outlineRoot);
            }
            // Annotations are written after the outline and before the info object, so their
            // object numbers come before infoObjectNumber.
            WriteAnnotations();

            infoObjectNumber = AddObjectOffset();
            WriteLn(OutputStream, FormatObjectId(infoObjectNumber));
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(63464));
            // Encrypted strings are keyed by the number of the object that holds them, so every
            // value in this object passes infoObjectNumber.
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(152942) + PrepareString(docTitle, EncryptionKey, EncryptContent, infoObjectNumber));
			WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(152957) + PrepareString(docAuthor, EncryptionKey, EncryptContent, infoObjectNumber));
			WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(152974) + PrepareString(docSubject, EncryptionKey, EncryptContent, infoObjectNumber));
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(152993) + PrepareString(docKeywords, EncryptionKey, EncryptContent, infoObjectNumber));
			WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153014) + PrepareString(docCreator, EncryptionKey, EncryptContent, infoObjectNumber));
			WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153033) + PrepareString(docProducer, EncryptionKey, EncryptContent, infoObjectNumber));

			// One timestamp, taken from DateTime.Now and formatted with a looked-up format, is
			// used for both date entries, so the two always match.
			string creationDate = ResourceStrings.StringLookup.GetString(153054);
			creationDate += DateTime.Now.ToString(ResourceStrings.StringLookup.GetString(153059));
			
			// When encrypting, the dates go through PrepareString with the info object's number
			// like the other values. Otherwise they are written as plain text between a prefix and
			// a suffix.
			if (EncryptContent)
			{
				WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153088) + PrepareString(creationDate, EncryptionKey, EncryptContent, infoObjectNumber));
                WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153117) + PrepareString(creationDate, EncryptionKey, EncryptContent, infoObjectNumber));
			}
			else
			{
				WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153136) + creationDate + ResourceStrings.StringLookup.GetString(4847));
                WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153167) + creationDate + ResourceStrings.StringLookup.GetString(4847));
			}

            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(63459));
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(152419));

            catalogObjectNumber = AddObjectOffset();
            WriteLn(OutputStream, FormatObjectId(catalogObjectNumber));
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(63464));
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153188));
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153217) + FormatReference(currentObjectNumber));
            Write(OutputStream, ResourceStrings.StringLookup.GetString(153232));
            if (useOutline)
            {
                WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153253));
                WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153278) + FormatReference(outlineRootId));
            }
            else
            {
                WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153299));
            }

            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153316));

            // This entry is written only if writeTitleFlag is set and docTitle is neither null nor
            // empty.
            if (writeTitleFlag)
            {
                if (!string.IsNullOrEmpty(docTitle))
                {
                    WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153359));
                }
            }

            if (hideToolbarFlag)
            {
                WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153402));
            }

            if (hideMenubarFlag)
            {
                WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153437));
            }

            if (hideWindowUIFlag)
            {
                WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153472));
            }            

            if (fitWindowFlag)
            {
                WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153509));
            }

            if (centerWindowFlag)
            {
                WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153540));
            }

            // The flag test is inverted, so this entry is written when print scaling is turned
            // off.
            if (!printScalingFlag)
            {
                WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153577));
            }
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(63459));
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(63459));
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(152419));
            // The stream position just before the table is kept so it can be written as the last
            // number in the file.
            xrefOffset = OutputStream.Position;

            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153616));
            // The count written is one more than the number of recorded offsets, so 10 offsets
            // give 11. The same value is written again below.
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153625) + (ObjectOffsets.Count + 1));
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153630));
            // Offsets are written in list order, so slot n holds the offset of object n + 1.
            foreach (long loc in ObjectOffsets)
            {
                WriteLn(OutputStream, FormatOffset(loc) + ResourceStrings.StringLookup.GetString(153667));
            }
			WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153684));
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(63464));

            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153699) + (ObjectOffsets.Count + 1));
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153712) + FormatReference(catalogObjectNumber));
			WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153725) + FormatReference(infoObjectNumber));
            // DocumentId is written twice on one line, with lookup strings between and around the
            // two copies.
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153738) + DocumentId + ResourceStrings.StringLookup.GetString(153751) + DocumentId + ResourceStrings.StringLookup.GetString(153756));
            // The encryption dictionary is added only when Start turned on EncryptContent.
            if (EncryptContent)
            {
                WriteLn(OutputStream, BuildEncryptionDictionary());
            }

            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(63459));
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153761));
            WriteLn(OutputStream, xrefOffset.ToString());
            WriteLn(OutputStream, ResourceStrings.StringLookup.GetString(153780));
        }

        #endregion Private Methods

        #region Public Methods
        
        protected override string GetFileFilter()
		{
			// Builds the file filter through MyRes from a looked-up category and key.
			return new FastReport.Utils.MyRes(ResourceStrings.StringLookup.GetString(39185)).Get(ResourceStrings.StringLookup.GetString(153791));
		}

		public override bool ShowDialog()
		{
			// The form is disposed when the using block ends. The method returns true only when
			// the dialog closes with OK.
			using (FastReport.Forms.PDFExportForm form = new FastReport.Forms.PDFExportForm())
			{
				form.Init(this);
				return form.ShowDialog() == System.Windows.Forms.DialogResult.OK;
			}
		}
        #endregion Public Methods

        #region Protected Methods

        protected override void Start()
		{
            // All lists are created anew for each export, so an instance that is used again starts
            // with no offsets, pages, fonts, images or annotations.
            ObjectOffsets = new List<long>();
            PageObjectNumbers = new List<long>();
            PageBreakPositions = new List<float>();
            embeddedFonts = new List<ExportTTFFont>();
			Images = new List<PDFImageObject>();

			AnnotationRefs = new StringBuilder();
			Annotations = new List<PDFExportAnnotation>();

            DocumentId = ExportUtils.ToHex(ExportUtils.GetId());

            // Either a non-empty owner password or a non-empty user password turns on encryption.
            // The keys are computed before WriteHeader and before any page is written.
            if (!string.IsNullOrEmpty(OwnerPassword) || !string.IsNullOrEmpty(UserPassword))
            {
            	EncryptContent = true;
            	hasPasswords = true;
                ComputeEncryptionKeys();
            }

            // The choice of stream here must match the one in Finish, where OutputStream is cast
            // to MemoryStream under the same flag.
            if (writeToMemory)
            {
                OutputStream = new MemoryStream();
            }
            else
            {
                OutputStream = Stream;
            }
            // This only ever switches the outline off: with no outline items, WriteTrailer writes
            // no outline and the catalog gets no reference to one.
            if (Report.PreparedPages.Outline.Items.Count == 0)
				useOutline = false;                

            WriteHeader();
        }

        protected override void ExportPage(int pageNo)
		{            
            // The page is disposed as soon as it has been written.
            using (ReportPage page = GetPage(pageNo))
                WritePage(page);
		}

		protected override void Finish()
		{
            WriteTrailer();
            // The fonts are disposed only after WriteTrailer has written them.
            foreach (ExportTTFFont fontInfo in embeddedFonts)
                fontInfo.Dispose();

            // The whole document built in memory is copied to Stream in one call, after the
            // trailer is complete.
            if (writeToMemory)
            {
                ((MemoryStream)OutputStream).WriteTo(Stream);
            }
        }

        public override void Serialize(FRWriter writer)
		{
			// The base settings are written first. Each option is then written under its own
			// looked-up key, using the public properties rather than the doc fields.
			base.Serialize(writer);
			writer.WriteBool(ResourceStrings.StringLookup.GetString(153806), Compressed);
			writer.WriteBool(ResourceStrings.StringLookup.GetString(153827), Background);
			writer.WriteBool(ResourceStrings.StringLookup.GetString(153848), EmbeddingFonts);
			writer.WriteBool(ResourceStrings.StringLookup.GetString(153877), PrintOptimized);
			writer.WriteStr(ResourceStrings.StringLookup.GetString(52889), Title);
			writer.WriteStr(ResourceStrings.StringLookup.GetString(54364), Author);
			writer.WriteStr(ResourceStrings.StringLookup.GetString(70900), Subject);
			writer.WriteStr(ResourceStrings.StringLookup.GetString(153906), Keywords);
			writer.WriteStr(ResourceStrings.StringLookup.GetString(153923), Creator);
			writer.WriteStr(ResourceStrings.StringLookup.GetString(153938), Producer);
			writer.WriteBool(ResourceStrings.StringLookup.GetString(153955), AllowPrint);
			writer.WriteBool(ResourceStrings.StringLookup.GetString(153976), AllowModify);
			writer.WriteBool(ResourceStrings.StringLookup.GetString(153999), AllowCopy);
			writer.WriteBool(ResourceStrings.StringLookup.GetString(154018), AllowAnnotate);
			writer.WriteBool(ResourceStrings.StringLookup.GetString(154045), HideToolbar);
			writer.WriteBool(ResourceStrings.StringLookup.GetString(154068), HideMenubar);
			writer.WriteBool(ResourceStrings.StringLookup.GetString(154091), HideWindowUI);
			writer.WriteBool(ResourceStrings.StringLookup.GetString(154116), FitWindow);
			writer.WriteBool(ResourceStrings.StringLookup.GetString(154135), CenterWindow);
			writer.WriteBool(ResourceStrings.StringLookup.GetString(154160), PrintScaling);
			writer.WriteBool(ResourceStrings.StringLookup.GetString(154185), Outline);
        }

        #endregion Protected Methods

        private string GetContentText()
        {
            // Wraps the text gathered so far in AnnotationRefs between two lookup strings. The
            // result is empty between them if no reference has been appended since Start.
            return ResourceStrings.StringLookup.GetString(154200) + AnnotationRefs.ToString() + ResourceStrings.StringLookup.GetString(5930);
        }
    }
}
