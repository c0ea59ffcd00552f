/*
 * Exports report pages as a PowerPoint 2007 (OOXML) package built in a temporary folder and then
 * zipped into the output stream. The constructor creates the fixed parts (presentation, master,
 * layouts, theme, view, table-style and presentation properties) and links them by relationship
 * ids. Start creates the folder tree and drops slides left from an earlier run; ExportPage turns
 * each report page into a slide and records that page's size and margins in EMU. Finish writes
 * every part, zips the folder and deletes it, so the slides list must be complete before it runs.
 * Slide and layout objects read the shared counters, sizes and margins through the internal
 * properties.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Imaging;
using System.Collections;
using FastReport.Utils;

namespace FastReport.Export.OoXML
{
  public class PowerPoint2007Export : OOExportBase
  {
    /// <summary>
    /// Root presentation part; ids 1 to 5 go to the fixed parts in the constructor, and slide
    /// relations are added in ExportPage.
    /// </summary>
    private OoPptPresentation FPresentation;
    private OoXMLCoreDocumentProperties FCoreDocProperty;
    private OoPptApplicationProperties FAppProperty;
    private OoPptViewProps FViewProps;
    private OoPptTableStyles FTableStyles;
    private OoPptPresProperties FPresProperties;
    private OoXMLThemes FThemes;

    /// <summary>
    /// Size and margins of the page being exported, in EMU, recomputed by each ExportPage call and
    /// read by slide code through PaperWidthEmu, PaperHeightEmu, LeftMarginEmu and TopMarginEmu.
    /// </summary>
    private long slideSizeX;
    private long slideSizeY;
    private long bandTopMarginsEMU;
    private long bandLeftMarginsEMU;

    private OoPptSlideMaster slideMaster;
    private ArrayList layouts;

    private ArrayList slides;

    /// <summary>
    /// Counters are kept here and exposed so slide objects can read and advance them across all
    /// slides of one export.
    /// </summary>
    internal int ImageCounter
    {
      get { return FImageCounter; }
      set { FImageCounter = value; }
    }

    internal OoPptSlideMaster MasterSlide
    {
      get { return slideMaster; }
    }

    internal ArrayList SlideLayouts
    {
      get { return layouts; }
    }

    internal ArrayList Slides
    {
      get { return slides; }
    }

    /// <summary>
    /// Calls GetPage with currentPageNo on every access, so it reflects whatever page ExportPage
    /// set last.
    /// </summary>
    internal ReportPage CurrentPage
    {
      get { return GetPage(currentPageNo); }
    }

    internal long PaperWidthEmu
    {
      get { return slideSizeX; }
    }

    internal long PaperHeightEmu
    {
      get { return slideSizeY; }
    }

    internal long LeftMarginEmu
    {
      get { return bandLeftMarginsEMU; }
    }

    internal long TopMarginEmu
    {
      get { return bandTopMarginsEMU; }
    }

    private PptImageFormat FImageFormat;

    internal int SlideNumberCounter
    {
      get { return FSlideNumberCounter; }
      set { FSlideNumberCounter = value; }
    }

    internal int SlideIdCounter
    {
      get { return FSlideIdCounter; }
      set { FSlideIdCounter = value; }
    }

    private int currentPageNo;
    private int FImageCounter;
    private int FSlideIdCounter;
    private int FSlideNumberCounter;

    /// <summary>
    /// Shape id state shared with slide code; maxShapeId starts at 0x80000000 in the constructor.
    /// </summary>
    internal int currentShapeId;
    internal uint maxShapeId;

    /// <summary>
    /// With a single "Blank" descriptor, the constructor creates exactly one layout, numbered 1.
    /// </summary>
    private PptLayoutDescriptor[] LayOutDescrSet = new PptLayoutDescriptor[]
    {
      new PptLayoutDescriptor("Blank", "blank", new PptShape[0])
    };

    /// <summary>
    ///  The image format, used when save the shapes as pictures.
    /// </summary>
    public PptImageFormat ImageFormat
    {
      get { return FImageFormat; }
      set { FImageFormat = value; }
    }

    public PowerPoint2007Export()
      : base()
    {
      // A random name gives each export instance its own folder; it is created in Start and
      // removed at the end of WriteContent.
      FTempFolder = Config.GetTempFolder() + System.IO.Path.GetRandomFileName();
      maxShapeId = 0x80000000;

      FPresentation = new OoPptPresentation();
      FCoreDocProperty = new OoXMLCoreDocumentProperties();
      FAppProperty = new OoPptApplicationProperties();
      slideMaster = new OoPptSlideMaster(this);
      FViewProps = new OoPptViewProps();
      FTableStyles = new OoPptTableStyles();
      FPresProperties = new OoPptPresProperties();
      FThemes = new OoXMLThemes();

      // Fixed relation ids of the presentation part: master 1, presentation properties 2, view
      // properties 3, theme 4, table styles 5.
      FPresentation.AddRelation(1, slideMaster);
      FPresentation.AddRelation(2, FPresProperties);
      FPresentation.AddRelation(3, FViewProps);
      FPresentation.AddRelation(4, FThemes);
      FPresentation.AddRelation(5, FTableStyles);


      layouts = new ArrayList();
      slides = new ArrayList();
      int i;
      for (i = 0; i < LayOutDescrSet.Length; i++)
      {
        // Layout i gets number 1 + i, points back to the master with id 1 and is registered in the
        // master under the same 1 + i.
        OoPptSlideLayout curLayOut = new OoPptSlideLayout(this, 1 + i, LayOutDescrSet[i]);
        curLayOut.AddRelation(1, slideMaster);
        slideMaster.AddRelation(1 + i, curLayOut);
        layouts.Add(curLayOut);
      }
      // Id 15000 keeps the master's theme relation clear of the layout ids 1 + i.
      slideMaster.AddRelation(15000, FThemes);
    }

     

    
    /// <summary>
    /// Writes the package-level relationships: rId1 application properties, rId2 core properties,
    /// rId3 the presentation.
    /// </summary>
    private void WritePkgRels()
    {
      // prepare _rels/.rels
      using (FileStream fs
     = new FileStream(FTempFolder + ZipArchive.RelsFileName, FileMode.Create))
        using (StreamWriter sw = new System.IO.StreamWriter(fs))
        {
          sw.WriteLine(ZipArchive.OoxXmlHeader);
          sw.WriteLine(OoXMLStrings.c_strRelationsRelationsTagHdr);
          sw.WriteLine("  <Relationship Id=\"rId1\" Type=" +
              Quote(FAppProperty.ContentType) +
              "  Target=" + Quote(FAppProperty.FileName) +
              "/>");
          sw.WriteLine("  <Relationship Id=\"rId2\" Type=" +
              Quote(FCoreDocProperty.ContentType) +
              "  Target=" + Quote(FCoreDocProperty.FileName) +
              "/>");
          sw.WriteLine("  <Relationship Id=\"rId3\" Type=" +
              Quote(FPresentation.ContentType) +
              "  Target=" + Quote(FPresentation.FileName) +
              "/>");
          sw.WriteLine("</Relationships>");
        }
    }

    /// <summary>
    /// Declares every part's content type: one Override per layout and per slide, Default entries
    /// by extension for rels, xml, jpeg and png, then Overrides for the fixed parts. Slides
    /// exported after this runs would be missing from the list.
    /// </summary>
    private void WriteContentTypes()
    {
      using (FileStream fs
   = new FileStream(FTempFolder + ZipArchive.ContentTypesFileName, FileMode.Create))
        using (StreamWriter sw = new System.IO.StreamWriter(fs))
        {
          sw.WriteLine(ZipArchive.OoxXmlHeader);
          sw.Write("<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">");
          int i = 0;
          OoPptSlideLayout curLayOut;
          while (i < layouts.Count)
          {
            curLayOut = layouts[i] as OoPptSlideLayout;

            sw.Write("<Override PartName=" + QuoteText(curLayOut.FileName) +
                " ContentType=" +
                Quote(curLayOut.RelationshipType) + "/>");

            ++i;
          }


          int j = 0;
          OoPptSlide curSlide;
          while (j < slides.Count)
          {
            curSlide = slides[j] as OoPptSlide;

            sw.Write("<Override PartName=" + QuoteText(curSlide.FileName) +
                " ContentType=" +
                Quote(curSlide.RelationshipType) + "/>");
            ++j;
          }

          sw.Write("<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>");
          sw.Write("<Default Extension=\"xml\" ContentType=\"application/xml\"/>");
          sw.Write("<Default Extension=\"jpeg\" ContentType=\"image/jpeg\"/>");
          sw.Write("<Default Extension=\"png\" ContentType=\"image/png\"/>");

          sw.Write("<Override PartName=" + QuoteText(FPresentation.FileName) +
               " ContentType=" + Quote(FPresentation.RelationshipType) + "/>");
          sw.Write("<Override PartName=" + QuoteText(FCoreDocProperty.FileName) +
               " ContentType=" + Quote(FCoreDocProperty.RelationshipType) + "/>");
          sw.Write("<Override PartName=" + QuoteText(FAppProperty.FileName) +
               " ContentType=" + Quote(FAppProperty.RelationshipType) + "/>");
          sw.Write("<Override PartName=" + QuoteText(MasterSlide.FileName) +
               " ContentType=" + Quote(MasterSlide.RelationshipType) + "/>");

          sw.Write("<Override PartName=" + QuoteText(FTableStyles.FileName) +
               " ContentType=" + Quote(FTableStyles.RelationshipType) + "/>");
          sw.Write("<Override PartName=" + QuoteText(FViewProps.FileName) +
               " ContentType=" + Quote(FViewProps.RelationshipType) + "/>");
          sw.Write("<Override PartName=" + QuoteText(FPresProperties.FileName) +
               " ContentType=" + Quote(FPresProperties.RelationshipType) + "/>");
          sw.Write("<Override PartName=" + QuoteText(FThemes.FileName) +
               " ContentType=" + Quote(FThemes.RelationshipType) + "/>");

          sw.Write("</Types>");
        }
    }

    /// <summary>
    /// Writes every part into the temporary folder, then zips the whole folder into the stream and
    /// deletes the folder.
    /// </summary>
    private void WriteContent(Stream stream)
    {
      WriteContentTypes();

      FPresProperties.WritePresProperties(this);
      FTableStyles.WriteTableStyles(this);
      FViewProps.WriteViewProps(this);
      FThemes.Write(this, OOExportBase.FontMapTableAll, OOExportBase.FontSchemeName);
      WritePkgRels();

      // all other individual files
      FAppProperty.WriteAppProperties(this);
      FCoreDocProperty.Write(this);
      FPresentation.WritePresentation(this);
      MasterSlide.Write(this);

      OoPptSlideLayout curLayOut;
      foreach (object curLO in layouts)
      {
        curLayOut = curLO as OoPptSlideLayout;
        curLayOut.WritePart(this);
      }


      ZipArchive ZipArch = new ZipArchive();
      // AddDir takes everything under the temporary folder, so any file written there above ends
      // up in the package.
      ZipArch.AddDir(FTempFolder);
      ZipArch.SaveToStream(stream);

      Directory.Delete(FTempFolder, true);
    }

    /// <summary>
    /// Returns true only when the dialog closes with OK; Init binds the form to this export object.
    /// </summary>
    public override bool ShowDialog()
    {
      using (FastReport.Forms.PowerPoint2007ExportForm dialog =
        new FastReport.Forms.PowerPoint2007ExportForm())
      {
        dialog.Init(this);
        return (dialog.ShowDialog() == DialogResult.OK);
      }
    }

    /// <summary>
    /// The folder tree must exist before Finish writes parts into it.
    /// </summary>
    protected override void Start()
    {
      Directory.CreateDirectory(FTempFolder);
      Directory.CreateDirectory(FTempFolder + "/_rels");

      Directory.CreateDirectory(FTempFolder + OoXMLStrings.strSlideLayoutsDir);
      Directory.CreateDirectory(FTempFolder + OoXMLStrings.strDocThumbNailsDir);

      Directory.CreateDirectory(FTempFolder + OoXMLStrings.c_strPresDir);
      Directory.CreateDirectory(FTempFolder + OoXMLStrings.strPresRelsDir);
      Directory.CreateDirectory(FTempFolder + OoXMLStrings.strPresSlidesDir);
      Directory.CreateDirectory(FTempFolder + OoXMLStrings.strMediaDir);
      Directory.CreateDirectory(FTempFolder + OoXMLStrings.strSlideLayoutsRelsDir);
      Directory.CreateDirectory(FTempFolder + OoXMLStrings.strSlideMastersDir);
      Directory.CreateDirectory(FTempFolder + OoXMLStrings.strSlideMastersRelsDir);
      Directory.CreateDirectory(FTempFolder + OoXMLStrings.strThemesDir);

      // Each run starts without the slides of an earlier run of this export.
      slides.Clear();
      SlideIdCounter = 0;
      // Keys are copied into a new list first so removing entries does not alter the collection
      // being enumerated; only slide relations are removed, and the fixed parts keep their ids.
      foreach (int id in new ArrayList(FPresentation.Relations.Keys))
        if (FPresentation.Relations[id] is OoPptSlide)
          FPresentation.Relations.Remove(id);
    }

    /// <summary>
    /// Sets the current page, recomputes sizes in EMU, then creates and registers a slide before
    /// filling it.
    /// </summary>
    protected override void ExportPage(int pageNo)
    {
      currentPageNo = pageNo;
      // 36000 EMU per millimetre: a width of 210 gives 210 * 36000 = 7,560,000 EMU.
      slideSizeX = (long)(CurrentPage.PaperWidth * 36000);
      slideSizeY = (long)(CurrentPage.PaperHeight * 36000);

      bandLeftMarginsEMU = (long)(CurrentPage.LeftMargin * 36000);
      bandTopMarginsEMU = (long)(CurrentPage.TopMargin * 36000);

      OoPptSlide curSlide = new OoPptSlide(this);

      // InitializeCounters is called only while FSlideIdCounter is below 255.
      if (FSlideIdCounter < 255)
      {
        curSlide.InitializeCounters();
      }

      slides.Add(curSlide);
      // The new slide's relation id is FPresentation.Slides.Count + 1, read before AddRelation.
      int pgCnt = FPresentation.Slides.Count;
      FPresentation.AddRelation(pgCnt + 1, curSlide);
      // The slide is already in slides and in the presentation relations when its content is
      // exported.
      curSlide.ExportPage(this, GetPage(pageNo));
    }

    /// <summary>
    /// Runs after all pages have been exported, so content types and relationships can list every
    /// slide.
    /// </summary>
    protected override void Finish()
    {
      WriteContent(this.Stream);
    }

    protected override string GetFileFilter()
    {
      return new MyRes("FileFilters").Get("PowerPoint2007");
    }

    /// <summary>
    /// Adds ImageFormat to the settings the base class serializes.
    /// </summary>
    public override void Serialize(FRWriter writer)
    {
      base.Serialize(writer);
      writer.WriteValue("ImageFormat", ImageFormat);
    }

  }
}
