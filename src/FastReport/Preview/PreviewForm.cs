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
    private Dictionary<int, ReportPage> pages = new Dictionary<int, ReportPage>();
    private PreviewSurface surface;
    private float zoom = 1;
    private static readonly Point Offset = new Point(10, 10);

    private class PreviewSurface : Panel
    {
      public PreviewSurface()
      {
        SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
        AutoScroll = true;
        BackColor = SystemColors.AppWorkspace;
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
      surface.Resize += (s, e) => UpdateLayout();
      Controls.Add(surface);
      UpdateLayout();
    }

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
      layout.ArrangePages(Math.Max(1, surface.ClientSize.Width - Offset.X * 2), Offset);
      surface.AutoScrollMinSize = layout.GetPreviewSize(Offset);
      surface.Invalidate();
    }

    private void Surface_Paint(object sender, PaintEventArgs e)
    {
      Graphics g = e.Graphics;
      Point scroll = surface.AutoScrollPosition;
      for (int i = 0; i < layout.Count; i++)
      {
        Rectangle bounds = layout.GetPageBounds(i);
        bounds.Offset(scroll);
        if (!bounds.IntersectsWith(e.ClipRectangle))
          continue;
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
      base.OnKeyDown(e);
      if (e.KeyCode == Keys.Add || e.KeyCode == Keys.Oemplus)
        zoom *= 1.25f;
      else if (e.KeyCode == Keys.Subtract || e.KeyCode == Keys.OemMinus)
        zoom /= 1.25f;
      else if (e.KeyCode == Keys.Escape)
        Close();
      else
        return;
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
