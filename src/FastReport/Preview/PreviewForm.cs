/*
 * Shows a report's prepared pages on a scrolling, double-buffered panel, with toolbar buttons and
 * keys to move between pages and to change the zoom. Page copies taken from the report's prepared
 * pages are cached by index and disposed with the form. UpdateLayout rebuilds the page arrangement
 * from each page's size and the zoom, then sets the scroll area and repaints. Painting, clicks,
 * scrolling and navigation all read page bounds from that arrangement, so it must be rebuilt
 * whenever the zoom or the panel width changes. The current page is set by navigation, scrolling
 * and clicks, and is shown in the toolbar label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FastReport.Utils;

namespace FastReport.Preview
{
  /// <summary>A window showing the prepared pages of a report, laid out in rows by <see cref="PreviewPages"/>.</summary>
  internal class PreviewForm : Form
  {
    private Report report;
    private PreviewPages layout = new PreviewPages();
    /// <summary>
    /// Copies of prepared pages, keyed by 0-based index; the form owns them and disposes them in
    /// Dispose.
    /// </summary>
    private Dictionary<int, ReportPage> pages = new Dictionary<int, ReportPage>();
    private PreviewSurface surface;
    private float zoom = 1;
    private int currentPage;
    private ToolStripLabel lblPage = new ToolStripLabel();
    /// <summary>
    /// Margin in pixels around the arranged pages; it is taken twice off the available width and
    /// once off a page's top when scrolling to it.
    /// </summary>
    private static readonly Point Offset = new Point(10, 10);

    private class PreviewSurface : Panel
    {
      public PreviewSurface()
      {
        SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
        AutoScroll = true;
        BackColor = SystemColors.AppWorkspace;
        // Selectable, so that the wheel and the keys reach it.
        SetStyle(ControlStyles.Selectable, true);
        TabStop = true;
      }
    }

    public PreviewForm(Report report)
    {
      this.report = report;
      Text = report.ReportInfo.Name != "" ? report.ReportInfo.Name : "Preview";
      Size = new Size(900, 700);
      StartPosition = FormStartPosition.CenterScreen;
      surface = new PreviewSurface();
      surface.Dock = DockStyle.Fill;
      surface.Paint += Surface_Paint;
      // The rows depend on the panel width, so a resize rebuilds the layout.
      surface.Resize += (s, e) => UpdateLayout();
      surface.Scroll += (s, e) => FollowScroll();
      surface.MouseWheel += (s, e) => FollowScroll();
      surface.MouseDown += Surface_MouseDown;
      ToolStrip tools = new ToolStrip();
      tools.Items.Add(Res.Get("Preview,First"), null, (s, e) => GoToPage(0));
      // GoToPage clamps the index, so Prior on the first page stays on page 0.
      tools.Items.Add(Res.Get("Preview,Prior"), null, (s, e) => GoToPage(currentPage - 1));
      tools.Items.Add(Res.Get("Preview,Next"), null, (s, e) => GoToPage(currentPage + 1));
      tools.Items.Add(Res.Get("Preview,Last"), null, (s, e) => GoToPage(layout.Count - 1));
      tools.Items.Add(lblPage);
      // Lets the form's OnKeyDown see keys before the focused panel does.
      KeyPreview = true;
      Controls.Add(surface);
      Controls.Add(tools);
      UpdateLayout();
    }

    /// <summary>
    /// The first request for an index copies the prepared page; later requests reuse that copy.
    /// </summary>
    private ReportPage GetPage(int index)
    {
      ReportPage page;
      if (!pages.TryGetValue(index, out page))
      {
        page = report.PreparedPages.GetPage(index);
        pages[index] = page;
      }
      return page;
    }

    private void UpdateLayout()
    {
      layout.Clear();
      for (int i = 0; i < report.PreparedPages.Count; i++)
      {
        ReportPage page = GetPage(i);
        layout.AddPage(new SizeF(page.Width, page.Height), zoom);
      }
      // Math.Max keeps the width at least 1 when the panel is narrower than both margins, e.g. a
      // width of 0 gives 0 - 20 = -20, so 1 is used.
      layout.ArrangePages(Math.Max(1, surface.ClientSize.Width - Offset.X * 2), Offset);
      // Scroll bars then cover the whole arrangement plus its margin.
      surface.AutoScrollMinSize = layout.GetPreviewSize(Offset);
      surface.Invalidate();
      UpdatePageInfo();
    }

    private void UpdatePageInfo()
    {
      lblPage.Text = String.Format(Res.Get("Preview,PageOfN"), currentPage + 1, report.PreparedPages.Count);
    }

    /// <summary>Scrolls the page's row to the top of the view and makes the page current.</summary>
    private void GoToPage(int index)
    {
      if (layout.Count == 0)
        return;
      // Clamps into range: with 4 pages, 7 becomes 3 and -1 becomes 0.
      index = Math.Max(0, Math.Min(index, layout.Count - 1));
      // The AutoScrollPosition getter returns negative offsets and the setter takes positive ones,
      // so X is negated to keep the horizontal position. The row is placed Offset.Y below the top
      // edge.
      surface.AutoScrollPosition = new Point(-surface.AutoScrollPosition.X, layout.GetPageBounds(index).Top - Offset.Y);
      currentPage = index;
      UpdatePageInfo();
    }

    /// <summary>The current page follows the scroll: the first page of the row at the top of the view,
    /// unless the current page stands in that row.</summary>
    private void FollowScroll()
    {
      if (layout.Count == 0)
        return;
      // Negating the scroll position gives the positive distance scrolled down.
      int index = layout.GetRowStartIndexNear(-surface.AutoScrollPosition.Y);
      // A page chosen by a click or by navigation is kept while its row is still at the top.
      if (!layout.AreInSameRow(index, currentPage))
        currentPage = index;
      UpdatePageInfo();
    }

    private void Surface_MouseDown(object sender, MouseEventArgs e)
    {
      surface.Focus();
      if (layout.Count == 0)
        return;
      Point scroll = surface.AutoScrollPosition;
      // Subtracting the negative scroll offset turns client coordinates into layout coordinates:
      // with a scroll of (0, -500), a click at y = 40 maps to y = 540.
      currentPage = layout.GetPageIndexAt(e.X - scroll.X, e.Y - scroll.Y);
      UpdatePageInfo();
    }

    private void Surface_Paint(object sender, PaintEventArgs e)
    {
      Graphics g = e.Graphics;
      Point scroll = surface.AutoScrollPosition;
      for (int i = 0; i < layout.Count; i++)
      {
        Rectangle bounds = layout.GetPageBounds(i);
        // Layout bounds are moved by the negative scroll offset into client coordinates before the
        // clip test.
        bounds.Offset(scroll);
        if (!bounds.IntersectsWith(e.ClipRectangle))
          continue;
        // The saved state undoes both the translation here and the margin translation inside
        // DrawPage, so the border is drawn in client coordinates.
        GraphicsState state = g.Save();
        g.TranslateTransform(bounds.Left, bounds.Top);
        DrawPage(g, GetPage(i));
        g.Restore(state);
        g.DrawRectangle(Pens.Black, bounds);
      }
    }

    /// <summary>Draws a prepared page: fill, then each band and its objects, inside the margins.</summary>
    private void DrawPage(Graphics g, ReportPage page)
    {
      using (GraphicCache cache = new GraphicCache())
      {
        FRPaintEventArgs args = new FRPaintEventArgs(g, zoom, zoom, cache);
        page.Draw(args);
        // Margins are in millimetres. At zoom 1, a 10 mm margin becomes about 37.8 pixels, and the
        // bands are drawn from that point.
        g.TranslateTransform(page.LeftMargin * ReportPage.PixelsPerMm * zoom, page.TopMargin * ReportPage.PixelsPerMm * zoom);
        foreach (BandBase band in page.Bands)
        {
          band.Draw(args);
          foreach (Base obj in band.Objects)
            if (obj is ComponentBase)
              (obj as ComponentBase).Draw(args);
        }
      }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      // Runs the base handler first so that KeyDown subscribers see the key. Navigation keys
      // return without a relayout.
      base.OnKeyDown(e);
      switch (e.KeyCode)
      {
        case Keys.Home: GoToPage(0); return;
        case Keys.End: GoToPage(layout.Count - 1); return;
        case Keys.PageUp: GoToPage(currentPage - 1); return;
        case Keys.PageDown: GoToPage(currentPage + 1); return;
      }
      // Each step multiplies or divides the zoom by 1.25: 1, then 1.25, then 1.5625.
      if (e.KeyCode == Keys.Add || e.KeyCode == Keys.Oemplus)
        zoom *= 1.25f;
      else if (e.KeyCode == Keys.Subtract || e.KeyCode == Keys.OemMinus)
        zoom /= 1.25f;
      else if (e.KeyCode == Keys.Escape)
        Close();
      else
        return;
      // Page sizes in the layout scale with the zoom, so the arrangement is rebuilt.
      UpdateLayout();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        foreach (ReportPage page in pages.Values)
          page.Dispose();
        pages.Clear();
      }
      base.Dispose(disposing);
    }
  }
}
