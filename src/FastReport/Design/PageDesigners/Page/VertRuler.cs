/*
 * Draws the vertical ruler beside each band and lets the user edit band guides and band heights
 * with the mouse. OnPaint walks every band of the page, painting a strip, ticks and labels through
 * DrawVerticalRuler, the guide markers through DrawBandGuides, and in advanced mode the zone above
 * each band. Hovering with no button sets guideOwner and either selectedBandEdge or guideIndex; a
 * left drag then changes that band's height or moves that guide in snapped steps, and mouse-up
 * records the change, or, when nothing was dragged and the click lay in the tick column, adds a
 * guide. Pixels become page units by subtracting Origin and dividing by ZoomFactor.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using FastReport.Utils;

namespace FastReport.Design.PageDesigners.Page
{
  class VertRuler : RulerBase
  {
    #region Private Fields
    
    /// <summary>
    /// Last mouse position in unzoomed units; it only advances by accepted deltas, so rejected
    /// motion carries over to the next move.
    /// </summary>
    private PointF lastPoint;
    private bool mouseDown;
    /// <summary>
    /// Set once a drag has changed a guide or height; mouse-up uses it to tell a drag from a plain
    /// click.
    /// </summary>
    private bool bandMoved;
    private int guideIndex = -1;
    /// <summary>
    /// Band found under the pointer on the last hover; the following drag and mouse-up act on it.
    /// </summary>
    private BandBase guideOwner;
    private bool selectedBandEdge;
    
    #endregion

    #region Private Methods
    
    /// <summary>
    /// Draws ticks for one band from scrollOffset (the band top in zoomed pixels) over height
    /// pixels, one step per millimeter or tenth of an inch.
    /// </summary>
    private void DrawVerticalRuler(Graphics g, float scrollOffset, float height)
    {
      Font font = new Font("ComponentIcons.Chars", 576f / DrawUtils.ScreenDpi);
      Brush foreBrush = SystemBrushes.WindowText;
      Pen forePen = SystemPens.WindowText;
      
      int bigItemModulo = 5;
      int hugeItemModulo = bigItemModulo * 2;

      float factor = ReportWorkspace.Grid.GridUnits == PageUnits.Millimeters ||
        ReportWorkspace.Grid.GridUnits == PageUnits.Centimeters ? Units.Millimeters * ReportWorkspace.ZoomFactor : Units.TenthsOfInch * ReportWorkspace.ZoomFactor;
            
      // Only measures a typical label to size the spacing rules below; because labels are drawn
      // rotated, the measured Width is the label's vertical extent. With factor 4 and height 1000,
      // 250 units give 25 and the text "25".
      int spanCount = (int)Math.Round(height / factor) / 10; 
      string s = spanCount.ToString();
      float labelHeight = g.MeasureString(s, font).Width;

      int lineValue = 0;
      for (float yl = scrollOffset; yl < scrollOffset + height; yl += factor)
      {
        int lineType = 0;

        // lineType is the tick length: none at the band top, 6 every 10 units, 4 every 5, 2
        // otherwise, so unit 20 gives 6, 15 gives 4 and 7 gives 2.
        if (lineValue == 0)
          lineType = 0;
        else if (lineValue % hugeItemModulo == 0)
          lineType = 6;
        else if (lineValue % bigItemModulo == 0)
          lineType = 4;
        else
          lineType = 2;

        // Crowded ticks are dropped: minor ticks when ten units span under 41 px, five-unit ticks
        // when under 21 px.
        if (lineType == 2)
        {
          if (factor * hugeItemModulo < 41)
            lineType = 0;
        }
        if (lineType == 4)
        {
          if (factor * hugeItemModulo < 21)
            lineType = 0;
        }

        int labelDivisionModulo = 0;
        // Ten-unit ticks may become labels, thinned to every 10, 20 or 40 units by label size;
        // e.g. factor 4 spaces them 40 px, a 30 px label exceeds 28 but not 60, so labels fall
        // every 20 units and unit 10 keeps a plain tick.
        if (lineType == 6)
        {
          if (labelHeight > factor * hugeItemModulo * 1.5f)
            labelDivisionModulo = hugeItemModulo * 4;
          else if (labelHeight > factor * hugeItemModulo * 0.7f)
            labelDivisionModulo = hugeItemModulo * 2;
          else
            labelDivisionModulo = hugeItemModulo;
        }

        if (labelDivisionModulo != 0 && lineValue % labelDivisionModulo == 0)
        {
          // Metric steps are millimeters, so centimeters show the count divided by 10; inch steps
          // are tenths, so hundredths multiply by 10 and inches divide by 10.
          if (ReportWorkspace.Grid.GridUnits == PageUnits.Millimeters)
            s = lineValue.ToString();
          else if (ReportWorkspace.Grid.GridUnits == PageUnits.HundrethsOfInch)
            s = (lineValue * 10).ToString();
          else
            s = (lineValue / 10).ToString();
          
          SizeF size = g.MeasureString(s, font);
          PointF point = new PointF(Width - size.Height - 7, Origin + yl + size.Width / 2);
          System.Drawing.Drawing2D.GraphicsState state = g.Save();
          // Rotating -90 degrees about the label's center makes the text read upward, which is why
          // width and height swap roles here.
          g.TranslateTransform(point.X + size.Height / 2, point.Y + size.Width / 2);
          g.RotateTransform(-90);
          point.X = size.Width / 2;
          point.Y = -size.Height / 2;
          g.DrawString(s, font, foreBrush, point);
          g.Restore(state);
        }
        else if (lineType != 0)
          g.DrawLine(forePen, 6 + (13 - lineType) / 2, Origin + yl, 6 + (13 - lineType) / 2 + lineType - 1, Origin + yl);

        lineValue++;
      }
      font.Dispose();
    }

    private void DrawBandGuides(Graphics g, BandBase band)
    {
      FloatCollection guides = band.Guides;
      if (guides == null)
        return;

      for (int i = 0; i < guides.Count; i++)
      {
        // The guide under the pointer gets a different image; the marker is drawn at x 16 and 4 px
        // higher to center it on the guide.
        Bitmap image = Res.GetImage(guideOwner == band && i == guideIndex ? 173 : 73);
        g.DrawImage(image, 16, (int)Math.Round(Origin + (band.Top + guides[i]) * ReportWorkspace.ZoomFactor - 4));
      }
    }

    private BandCollection GetAllBands()
    {
      BandCollection result = new BandCollection();
      foreach (Base obj in PageDesigner.Page.AllObjects)
      {
        if (obj is BandBase)
          result.Add(obj as BandBase);
      }
      return result;
    }

    /// <summary>
    /// Each band's hit range runs from its Top to below its Bottom by the guide zone in advanced
    /// mode or 4 units otherwise, so the gap under a band belongs to it; the first band in
    /// collection order wins.
    /// </summary>
    private BandBase FindBandAtY(float y)
    {
      BandCollection bands = GetAllBands();

      foreach (BandBase band in bands)
      {
        if (y >= band.Top && y <= band.Bottom + (ReportWorkspace.UseAdvancedRuler ? BandBase.MiddleGuideZoneSize : 4))
          return band;
      }
      return null;
    }

    private void MoveGuide(float deltaY)
    {
      // Workspace.Guides gets the delta before the stored guide value changes; the new value is
      // rounded to two decimals.
      Workspace.Guides.ModifyGuide(guideOwner, guideIndex, deltaY);
      float value = guideOwner.Guides[guideIndex];
      value += deltaY;
      guideOwner.Guides[guideIndex] = Converter.DecreasePrecision(value, 2);
      
      Workspace.Refresh();
      Refresh();
    }
    
    private void ChangeHeight(float deltaY)
    {
      guideOwner.Height += deltaY;
      guideOwner.UpdateBandInPositionCollections();

      // Height changes live during the drag, so the workspace resizes on each step.
      Workspace.UpdateContentSizes();
    }
        
    private void DeleteGuide(bool outside)
    {
      float value = guideOwner.Guides[guideIndex];
      
      // At the end of a guide drag the guide is removed when released more than 5 px beyond either
      // side of the ruler or left above the band top or below its bottom; guideIndex is cleared
      // either way.
      if (outside || value < 0 || value > guideOwner.Height)
        guideOwner.Guides.RemoveAt(guideIndex);

      guideIndex = -1;
      Refresh();
    }
    
    #endregion

    #region Protected Methods
    
    protected override void OnPaint(PaintEventArgs e)
    {
      if (Workspace.ContentUpdateInProcess)
        return;

      Graphics g = e.Graphics;

      float factor = ReportWorkspace.ZoomFactor;
      BandCollection bands = GetAllBands();

      foreach (BandBase band in bands)
      {
        // The strip is inset 5 px from each side and one pixel taller than the band to cover its
        // last line.
        g.FillRectangle(SystemBrushes.Window,
          new RectangleF(5, Origin + band.Top * factor, Width - 10, band.Height * factor + 1));

        DrawVerticalRuler(g, band.Top * factor, band.Height * factor);

        DrawBandGuides(g, band);

        if (ReportWorkspace.UseAdvancedRuler)
        {
          RectangleF rTopAreaRect = new RectangleF(5, Origin + (band.Top - BandBase.MiddleGuideZoneSize + 1) * factor,
                  Width - 10, (BandBase.MiddleGuideZoneSize - 1) * factor);

          // For a band whose top equals the zone size, the zone is stretched to start at the
          // ruler's top so no gap shows above it.
          if (band.Top == BandBase.MiddleGuideZoneSize)
          {
            rTopAreaRect.Y = 0;
            rTopAreaRect.Height = rTopAreaRect.Height + factor;
          }

          // background
          band.DrawGuideZone(g, rTopAreaRect, true);

          // dots
          if (band.Top > BandBase.MiddleGuideZoneSize)
          {
            float yl = rTopAreaRect.Top + rTopAreaRect.Height / 2 - 2;
            int j;
            for (j = 0; j < 6; j += 2)
              g.DrawLine(SystemPens.ControlDarkDark, 9, yl + j, Width - 10, yl + j);
          }
        }
      }
    }
        
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (Workspace.ContentUpdateInProcess)
        return;

      float factor = ReportWorkspace.ZoomFactor;
      // Origin is left out because only differences of this point are used.
      lastPoint = new PointF(e.X / factor, e.Y / factor);
      mouseDown = true;
      bandMoved = false;

      // The guide hovered before the press starts a modification in Workspace.Guides, which
      // MoveGuide later updates.
      if (guideOwner != null && guideIndex != -1)
        Workspace.Guides.BeginModificationGuide(guideOwner, guideIndex);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      if (Workspace.ContentUpdateInProcess)
        return;

      float factor = ReportWorkspace.ZoomFactor;

      if (e.Button == MouseButtons.None)
      {
        float y = (e.Y - Origin) / factor;
        
        Cursor = Cursors.Default;
        selectedBandEdge = false;
        guideIndex = -1;

        guideOwner = FindBandAtY(y);
        if (guideOwner != null)
        {
          // The edge zone runs from one unit above the bottom through the gap below it and takes
          // precedence over guides.
          if (y > guideOwner.Bottom - 1 && y < guideOwner.Bottom + (ReportWorkspace.UseAdvancedRuler ? BandBase.MiddleGuideZoneSize : 4))
          {
            selectedBandEdge = true;
            Cursor = Cursors.HSplit;
          } 
          else if (guideOwner.Guides != null)
          {
            for (int i = 0; i < guideOwner.Guides.Count; i++)
            {
              // A guide within 5 units of the pointer is picked; the first match wins.
              if (y > guideOwner.Top + guideOwner.Guides[i] - 5 && y < guideOwner.Top + guideOwner.Guides[i] + 5)
              {
                guideIndex = i;
                break;
              }
            }
          }
        }

        Refresh();
      }
      else if (e.Button == MouseButtons.Left)
      {
        float deltaX = e.X / factor - lastPoint.X;
        float deltaY = e.Y / factor - lastPoint.Y;

        // When SnapToGrid returns false nothing moves and lastPoint stays, so small motions add up
        // until a later call accepts them.
        if (!SnapToGrid(ref deltaX, ref deltaY))
          return;

        if (guideOwner != null)
        {
          if (selectedBandEdge)
          {
            bandMoved = true;
            ChangeHeight(deltaY);
          }
          else if (guideIndex != -1)
          {
            bandMoved = true;
            MoveGuide(deltaY);
          }
        }
        lastPoint.X += deltaX;
        lastPoint.Y += deltaY;
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (Workspace.ContentUpdateInProcess)
        return;

      float factor = ReportWorkspace.ZoomFactor;
      mouseDown = false;
      
      if (bandMoved)
      {
        if (selectedBandEdge)
          guideOwner.UpdateBandInPositionCollections();
        else
          DeleteGuide(e.X < -5 || e.X > Width + 5);

        Workspace.Designer.SetModified(null, selectedBandEdge ? "ChangeHeight" : "ChangeGuide");
      }
      else if (e.X > 5 && e.X < 20)
      {
        float y = (e.Y - Origin) / factor;
        BandBase b = FindBandAtY(y);
        if (b != null)
        {
          y -= b.Top;

          if (ReportWorkspace.SnapToGrid)
            y = ((int)(y / ReportWorkspace.Grid.SnapSize)) * ReportWorkspace.Grid.SnapSize;

          if (b.Guides == null)
            b.Guides = new FloatCollection();

          b.Guides.Add(y);
          Workspace.Designer.SetModified(null, "AddGuide");
        }
      }
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      base.OnMouseLeave(e);
      if (Workspace.ContentUpdateInProcess)
        return;

      // The hover highlight is only cleared when no button is held, so a drag that leaves the
      // ruler keeps its guide selected.
      if (!mouseDown && guideIndex != -1)
      {
        guideIndex = -1;
        Refresh();
      }
    }
    #endregion

    #region Public Methods

    public VertRuler(ReportPageDesigner designer)
      : base(designer)
    {
      guideIndex = -1;
    }
    #endregion
  }
}
