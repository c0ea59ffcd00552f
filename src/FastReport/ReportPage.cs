/*
 * Defines a report's page types. A page holds its paper size and margins in millimetres, one fixed
 * slot for each special band (title, page and column header and footer, summary, overlay), and an
 * ordered collection for the data and group bands. Width and Height turn the paper size into
 * pixels at 96 dpi. AddChild sends each band into its slot or into the collection by type,
 * RemoveChild clears the slot holding the band, and GetChildObjects lists everything in print
 * order. Child ordering applies only to the collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using FastReport.Utils;

namespace FastReport
{
  /// <summary>A page of a report.</summary>
  public abstract partial class PageBase : ComponentBase
  {
    protected PageBase()
    {
      Flags = Flags.CanDelete | Flags.CanChangeOrder | Flags.CanCopy;
    }
  }

  /// <summary>The bands of a page, or the nested bands of a data band.</summary>
  public class BandCollection : FRCollectionBase
  {
    /// <summary>
    /// A stored item that is not a band reads as null through the as cast.
    /// </summary>
    public BandBase this[int index]
    {
      get { return List[index] as BandBase; }
      set { List[index] = value; }
    }

    public BandCollection() : base()
    {
    }

    public BandCollection(Base owner) : base(owner)
    {
    }
  }

  /// <summary>
  /// A page of bands: title, page header, column header, the data and group bands, column
  /// footer, summary, page footer and overlay. Sizes are in millimetres.
  /// </summary>
  public partial class ReportPage : PageBase
  {
    /// <summary>Pixels (at 96 dpi) per millimetre.</summary>
    internal const float PixelsPerMm = 96f / 25.4f;

    /// <summary>
    /// The defaults are 210 × 297 mm, an upright sheet.
    /// </summary>
    private float paperWidth = 210, paperHeight = 297;
    private bool landscape;
    private ReportTitleBand reportTitle;
    private PageHeaderBand pageHeader;
    private ColumnHeaderBand columnHeader;
    /// <summary>
    /// Created in the constructor with this page as owner.
    /// </summary>
    private BandCollection bands;
    private ColumnFooterBand columnFooter;
    private ReportSummaryBand reportSummary;
    private PageFooterBand pageFooter;
    private OverlayBand overlay;
    /// <summary>
    /// The Border and Fill setters replace null with a new default, so neither field is null.
    /// </summary>
    private Border border = new Border();
    private FillBase fill = new SolidFill(Color.White);

    /// <summary>Turning the page swaps the paper width and height and the margins.</summary>
    public bool Landscape
    {
      get { return landscape; }
      set
      {
        // Returning on an equal value stops a repeated assignment from swapping the sizes back.
        if (landscape == value)
          return;
        landscape = value;
        // Swaps the paper sides, e.g. 210 × 297 becomes 297 × 210.
        float w = paperWidth;
        paperWidth = paperHeight;
        paperHeight = w;
        // Copies are taken first because each assignment overwrites a source. The margins rotate:
        // left 10, top 20, right 30, bottom 40 become left 20, top 30, right 40, bottom 10.
        float l = LeftMargin, t = TopMargin, r = RightMargin, b = BottomMargin;
        LeftMargin = t;
        TopMargin = r;
        RightMargin = b;
        BottomMargin = l;
      }
    }

    /// <summary>
    /// Setting the size directly leaves Landscape unchanged.
    /// </summary>
    public float PaperWidth
    {
      get { return paperWidth; }
      set { paperWidth = value; }
    }

    public float PaperHeight
    {
      get { return paperHeight; }
      set { paperHeight = value; }
    }

    /// <summary>
    /// Each margin defaults to 10 mm.
    /// </summary>
    public float LeftMargin { get; set; } = 10;
    public float TopMargin { get; set; } = 10;
    public float RightMargin { get; set; } = 10;
    public float BottomMargin { get; set; } = 10;

    /// <summary>Print the report title before the page header.</summary>
    public bool TitleBeforeHeader { get; set; } = true;

    public Border Border
    {
      get { return border; }
      set { border = value ?? new Border(); }
    }

    public FillBase Fill
    {
      get { return fill; }
      set { fill = value ?? new SolidFill(Color.White); }
    }

    public Watermark Watermark { get; set; } = new Watermark();

    /// <summary>Vertical guides of the page, in pixels.</summary>
    public FloatCollection Guides { get; set; } = new FloatCollection();

    /// <summary>The subreport object this page is printed inside, if any.</summary>
    public SubreportObject Subreport { get; set; }

    [Browsable(false)]
    public ReportTitleBand ReportTitle
    {
      get { return reportTitle; }
      // Each slot holds a single band and is set through SetChild with its field.
      set { SetChild(ref reportTitle, value); }
    }

    [Browsable(false)]
    public PageHeaderBand PageHeader
    {
      get { return pageHeader; }
      set { SetChild(ref pageHeader, value); }
    }

    [Browsable(false)]
    public ColumnHeaderBand ColumnHeader
    {
      get { return columnHeader; }
      set { SetChild(ref columnHeader, value); }
    }

    /// <summary>The data and group bands, in print order.</summary>
    [Browsable(false)]
    public BandCollection Bands
    {
      get { return bands; }
    }

    [Browsable(false)]
    public ColumnFooterBand ColumnFooter
    {
      get { return columnFooter; }
      set { SetChild(ref columnFooter, value); }
    }

    [Browsable(false)]
    public ReportSummaryBand ReportSummary
    {
      get { return reportSummary; }
      set { SetChild(ref reportSummary, value); }
    }

    [Browsable(false)]
    public PageFooterBand PageFooter
    {
      get { return pageFooter; }
      set { SetChild(ref pageFooter, value); }
    }

    [Browsable(false)]
    public OverlayBand Overlay
    {
      get { return overlay; }
      set { SetChild(ref overlay, value); }
    }

    /// <summary>The paper width in pixels.</summary>
    [Browsable(false)]
    public override float Width
    {
      // Millimetres × 96 / 25.4: 210 mm gives about 793.7 pixels.
      get { return paperWidth * PixelsPerMm; }
      // Assignments are ignored; the size changes only through PaperWidth and PaperHeight.
      set { }
    }

    /// <summary>The paper height in pixels.</summary>
    [Browsable(false)]
    public override float Height
    {
      get { return paperHeight * PixelsPerMm; }
      set { }
    }

    public ReportPage()
    {
      bands = new BandCollection(this);
    }

    public override void GetChildObjects(ObjectCollection list)
    {
      // TitleBeforeHeader decides whether the report title or the page header comes first. The
      // rest always follow in a fixed order, with the collection bands between the column header
      // and the column footer.
      if (TitleBeforeHeader)
      {
        list.Add(reportTitle);
        list.Add(pageHeader);
      }
      else
      {
        list.Add(pageHeader);
        list.Add(reportTitle);
      }
      list.Add(columnHeader);
      foreach (BandBase band in bands)
        list.Add(band);
      list.Add(columnFooter);
      list.Add(reportSummary);
      list.Add(pageFooter);
      list.Add(overlay);
    }

    public override bool CanContain(Base child)
    {
      // Child, data header, data footer and group footer bands cannot sit directly on a page.
      return child is BandBase && !(child is ChildBand) && !(child is DataHeaderBand) &&
        !(child is DataFooterBand) && !(child is GroupFooterBand);
    }

    public override void AddChild(Base child)
    {
      // The slot types are tested before the general BandBase, so only bands of no slot type go
      // into the collection.
      if (child is ReportTitleBand) ReportTitle = child as ReportTitleBand;
      else if (child is PageHeaderBand) PageHeader = child as PageHeaderBand;
      else if (child is ColumnHeaderBand) ColumnHeader = child as ColumnHeaderBand;
      else if (child is ColumnFooterBand) ColumnFooter = child as ColumnFooterBand;
      else if (child is ReportSummaryBand) ReportSummary = child as ReportSummaryBand;
      else if (child is PageFooterBand) PageFooter = child as PageFooterBand;
      else if (child is OverlayBand) Overlay = child as OverlayBand;
      else if (child is BandBase) bands.Add(child as BandBase);
    }

    public override void RemoveChild(Base child)
    {
      // Slots are matched by reference; a band in no slot is removed from the collection.
      if (child == reportTitle) ReportTitle = null;
      else if (child == pageHeader) PageHeader = null;
      else if (child == columnHeader) ColumnHeader = null;
      else if (child == columnFooter) ColumnFooter = null;
      else if (child == reportSummary) ReportSummary = null;
      else if (child == pageFooter) PageFooter = null;
      else if (child == overlay) Overlay = null;
      else if (child is BandBase) bands.Remove(child as BandBase);
    }

    public override int GetChildOrder(Base child)
    {
      // Order is the band's index in the collection; slot bands are not part of it.
      return bands.IndexOf(child as BandBase);
    }

    public override void SetChildOrder(Base child, int order)
    {
      bands.SetOrder(child as BandBase, order);
    }

    public override void Draw(FRPaintEventArgs e)
    {
      // Fills the whole sheet from the origin; the caller translates to the page position and then
      // to the margins.
      Fill.Draw(e, new RectangleF(0, 0, Width, Height));
    }

    protected override void Dispose(bool disposing)
    {
      // The null check is needed because Watermark can be set to null.
      if (disposing && Watermark != null)
        Watermark.Dispose();
      base.Dispose(disposing);
    }
  }
}
