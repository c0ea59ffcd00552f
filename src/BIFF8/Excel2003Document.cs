/*
 * Turns a FastReport report into a BIFF8 compound document (.xls), and can also load such a file.
 * During export, Start sets up an ExportMatrix, ExportPage adds each page to it, and Finish builds
 * the matrix, creates new Workbook and property streams through CreateStreams, then calls Save and
 * writes the header's bytes to the export Stream. Read loads a file's header and directory
 * entries, prints each non-empty entry, and hands each one to a loader chosen by its name. Save
 * needs m_Data, m_AllDirEntries, m_Wb, m_Summary and m_DocSummary already set by Read or
 * CreateStreams.
 */
using System;
using System.IO;
using FastReport;
using FastReport.Export;
using FastReport.Preview;
using FastReport.Forms;
using FastReport.Utils;
using App.Export.Excel;

namespace BIFF8
{
    public class Excel2003Document : ExportBase
    {
        /// <summary>
        /// Filled by Start and ExportPage and consumed by Save through WriteMatrix, so it stays
        /// null until Start has run.
        /// </summary>
        ExportMatrix m_Matrix;
        CompoundDocumentHeader m_Data;
        DirectoryStream m_AllDirEntries;
        BiffWriter m_Wb;
        PropertyStorageReader m_Summary;
        PropertyStorageReader m_DocSummary;

        public Excel2003Document()
        {
        }

        #region Public Methods
        public void Read(string FileName)
        {
            // The header keeps the whole file in memory, so the file is only read and is closed at once.
            using (FileStream fsSource = File.Open(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                m_Data = new CompoundDocumentHeader(fsSource);
            }
            // Parsing works on the copy held by the header, which is why the file stream can
            // already be closed here.
            m_Data.Read();

            //Read all directory entries
            m_AllDirEntries = new DirectoryStream(m_Data);

            // Entries are read from the directory location that the header found during Read.
            m_AllDirEntries.LoadEntries(m_Data.Dir, m_Data);

            Console.WriteLine($"{"Name",20}{"Size",5}{"Sector_FAT",15}{"Sect_SSAT",15}{"Child_DID",15}" +
                $"{"Left_DID",15}{"Right_DID",15}");
            foreach(DirectoryEntry entry in m_AllDirEntries)
            {
                if (entry.EntryType != DirectoryEntry.DirEntryType.Empty)
                {
                    Console.WriteLine($"{entry.Name,20}{entry.EntryType,5}{entry.StreamSize,15}{entry.StartSector,15}" +
                        $"{entry.ChildId,15}{entry.LeftSiblingId,15}{entry.RightSiblingId,15}");

                    // Every non-empty entry name must match one of the branches below, or reading
                    // stops with an exception.
                    if (entry.Name == StringLookup.Get(69165))
                    {
                        m_Data.LoadStreamContent(entry);
                    }
                    else if (entry.Name == "Workbook")
                    {
                        m_Wb = new BiffWriter(m_Data, entry);
                        m_Wb.ParseWorkbookStream(entry);
                    }
                    else if(entry.Name == "SummaryInformation")
                    {
                        m_Summary = new PropertyStorageReader(m_Data, entry);
                    }
                    else if (entry.Name == "DocumentSummaryInformation")
                    {
                        m_DocSummary = new PropertyStorageReader(m_Data, entry);
                    }
                    else if (entry.Name == StringLookup.Get(69297))
                    {
                        // Entries with this name are passed over and nothing is loaded for them.
                        continue;
                    }
                    else
                    {
                        // Any other name throws, even after earlier entries have already been
                        // parsed into the fields.
                        throw new Exception("Fatal error: Workbook directory entry is not found in the document.");
                    }
                }
            }
        }

        /// <summary>
        /// The header and directory are cleared first and rebuilt from the streams, so their
        /// contents before the call are not kept.
        /// </summary>
        void Save()
        {
            //Reset header and header data
            m_Data.Reset();

            //Reset directory entries
            m_AllDirEntries.ResetEntries();

            // The built matrix is written into the workbook before Commit, so the commit includes
            // the exported cells.
            m_Wb.WriteMatrix(m_Matrix);

            m_Wb.Commit();
            m_Summary.Commit();
            m_DocSummary.Commit();

            // The directory is refilled only after all three streams are committed, in a fixed
            // order: root storage, then Workbook, SummaryInformation and
            // DocumentSummaryInformation.
            m_AllDirEntries.AddRootStorage(StringLookup.Get(69165));
            m_AllDirEntries.AddStreamEntry("Workbook", m_Wb, -1, -1);
            m_AllDirEntries.AddStreamEntry("SummaryInformation", m_Summary, 1, -1);
            m_AllDirEntries.AddStreamEntry("DocumentSummaryInformation", m_DocSummary, 2, -1);

            m_AllDirEntries.SaveEntries(m_Data.Dir, m_Data);

            // The directory is saved into the header before the header itself is written.
            m_Data.Write();
        }

        internal void SaveFile(string FileName)
        {
            Save();

            // FileMode.Create replaces any file already at this path.
            using (FileStream fsTarget = File.Open(FileName, FileMode.Create, FileAccess.ReadWrite))
            {
                m_Data.WriteTo(fsTarget);
            }
        }
        #endregion

        #region Helper Functions
        internal void CreateStreams()
        {
            // Replaces any header loaded by Read with an empty one, so each export starts from
            // scratch.
            m_Data = new CompoundDocumentHeader();

            //Init dir entries
            m_AllDirEntries = new DirectoryStream(m_Data);

            //Init default stream entries - workbook and document properties
            m_Wb = new BiffWriter(m_Data, new DirectoryEntry("Workbook", DirectoryEntry.DirEntryType.UseStream));
            m_Summary = new PropertyStorageReader(m_Data, new DirectoryEntry("SummaryInformation", DirectoryEntry.DirEntryType.UseStream));
            m_DocSummary = new PropertyStorageReader(m_Data, new DirectoryEntry("DocumentSummaryInformation", DirectoryEntry.DirEntryType.UseStream));
        }
        #endregion
        
        #region FastReport Helper Functions
        public override bool ShowDialog()
        {
            using (Excel2003ExportForm form = new Excel2003ExportForm())
            {
                form.Init(this);
                return form.ShowDialog() == System.Windows.Forms.DialogResult.OK;
            }
        }

        protected override void Start()
        {
            // create an exporter
            m_Matrix = new ExportMatrix();

            //Export all settings
            m_Matrix.ExportPageMargins = true;
            m_Matrix.ExportNavigation = false;
            m_Matrix.ExportPageBreaks = true;
            m_Matrix.ExportObjectFormatting = true;
            m_Matrix.Report = this.Report;
            m_Matrix.Pictures = false;
            m_Matrix.ExportObjectEditing = false;

            m_Matrix.OutlineSize = 409;

            m_Matrix.MagicRatio = 0.5f;
        }

        protected override void ExportPage(int pageNo)
        {
            // Each page is fetched, added and disposed before the next page number is handled.
            using (ReportPage page = GetPage(pageNo))
            {
                m_Matrix.AddPage(page);
            }
        }

        protected override void Finish()
        {
            // Build has to finish before Save, because Save writes this matrix into the workbook.
            m_Matrix.Build();

            CreateStreams();

            Save();

            //Save document            
            m_Data.WriteTo(Stream);
        }

        protected override string GetFileFilter()
        {
            MyRes res = new MyRes("Export");
            // The filter takes the form "description|pattern", as file dialogs expect.
            return res.Get("Excel2003Name") + " (*.xls)|*.xls";
        }
        #endregion

        public override void Serialize(FRWriter writer)
        {
            // Only the base settings are written; this exporter stores no settings of its own.
            base.Serialize(writer);
        }
    }
}
