/*
 * Describes and draws the frame of a report object. A Border holds four BorderLine objects, one
 * per side, and its Lines flags choose which sides Draw paints. The Color, Style and Width
 * shortcuts read the left line but write all four. Clone copies each line object, so a copied
 * border can be changed without affecting its source; Base.Assign calls a parameterless Clone on
 * nested property values to copy them. Draw scales the rectangle to device units and paints the
 * shadow before the lines.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using FastReport.Utils;

namespace FastReport
{
  /// <summary>One line of a border.</summary>
  [NestedProperties]
  public class BorderLine
  {
    public Color Color { get; set; } = Color.Black;
    public LineStyle Style { get; set; }
    public float Width { get; set; } = 1;

    public BorderLine Clone()
    {
      BorderLine result = new BorderLine();
      result.Color = Color;
      result.Style = Style;
      result.Width = Width;
      return result;
    }

    /// <summary>
    /// Any style without a case here is drawn as a solid line.
    /// </summary>
    internal static DashStyle GetDashStyle(LineStyle style)
    {
      switch (style)
      {
        case LineStyle.Dash: return DashStyle.Dash;
        case LineStyle.Dot: return DashStyle.Dot;
        case LineStyle.DashDot: return DashStyle.DashDot;
        case LineStyle.DashDotDot: return DashStyle.DashDotDot;
        default: return DashStyle.Solid;
      }
    }
  }

  /// <summary>The border of a report object: four lines, each shown or not.</summary>
  [NestedProperties]
  public class Border
  {
    public BorderLines Lines { get; set; }
    public BorderLine LeftLine { get; set; } = new BorderLine();
    public BorderLine TopLine { get; set; } = new BorderLine();
    public BorderLine RightLine { get; set; } = new BorderLine();
    public BorderLine BottomLine { get; set; } = new BorderLine();
    public bool Shadow { get; set; }
    public Color ShadowColor { get; set; } = Color.Black;

    /// <summary>The colour of all lines (read from the left line).</summary>
    [System.ComponentModel.Browsable(false)]
    public Color Color
    {
      // If the sides were set one at a time, this reports only the left line's colour.
      get { return LeftLine.Color; }
      set { LeftLine.Color = TopLine.Color = RightLine.Color = BottomLine.Color = value; }
    }

    /// <summary>The style of all lines (read from the left line).</summary>
    [System.ComponentModel.Browsable(false)]
    public LineStyle Style
    {
      get { return LeftLine.Style; }
      set { LeftLine.Style = TopLine.Style = RightLine.Style = BottomLine.Style = value; }
    }

    /// <summary>The width of all lines (read from the left line).</summary>
    [System.ComponentModel.Browsable(false)]
    public float Width
    {
      get { return LeftLine.Width; }
      set { LeftLine.Width = TopLine.Width = RightLine.Width = BottomLine.Width = value; }
    }

    public Border Clone()
    {
      Border result = new Border();
      result.Lines = Lines;
      result.LeftLine = LeftLine.Clone();
      result.TopLine = TopLine.Clone();
      result.RightLine = RightLine.Clone();
      result.BottomLine = BottomLine.Clone();
      result.Shadow = Shadow;
      result.ShadowColor = ShadowColor;
      return result;
    }

    /// <summary>Draws the shown lines around rect.</summary>
    public void Draw(FRPaintEventArgs e, RectangleF rect)
    {
      Graphics g = e.Graphics;
      float l = rect.Left * e.ScaleX, t = rect.Top * e.ScaleY;
      float r = rect.Right * e.ScaleX, b = rect.Bottom * e.ScaleY;
      if (Shadow)
      {
        // The shadow is two strips 4 units thick, offset down and to the right by that amount. For
        // a rect from (10,20) to (110,70) at scale 2: l=20, t=40, r=220, b=140 and w=8. That gives
        // one strip at (28,140), 200 wide and 8 high, and another at (220,48), 8 wide and 100
        // high.
        float w = 4 * e.ScaleX;
        Brush brush = e.Cache.GetBrush(ShadowColor);
        g.FillRectangle(brush, l + w, b, r - l, w);
        g.FillRectangle(brush, r, t + w, w, b - t);
      }
      // Left and right pen widths scale by ScaleX, and top and bottom by ScaleY, because each
      // width runs across that axis. The lines are drawn after the shadow so they lie on top of
      // it.
      if ((Lines & BorderLines.Left) != 0)
        g.DrawLine(e.Cache.GetPen(LeftLine.Color, LeftLine.Width * e.ScaleX, BorderLine.GetDashStyle(LeftLine.Style)), l, t, l, b);
      if ((Lines & BorderLines.Top) != 0)
        g.DrawLine(e.Cache.GetPen(TopLine.Color, TopLine.Width * e.ScaleY, BorderLine.GetDashStyle(TopLine.Style)), l, t, r, t);
      if ((Lines & BorderLines.Right) != 0)
        g.DrawLine(e.Cache.GetPen(RightLine.Color, RightLine.Width * e.ScaleX, BorderLine.GetDashStyle(RightLine.Style)), r, t, r, b);
      if ((Lines & BorderLines.Bottom) != 0)
        g.DrawLine(e.Cache.GetPen(BottomLine.Color, BottomLine.Width * e.ScaleY, BorderLine.GetDashStyle(BottomLine.Style)), l, b, r, b);
    }
  }
}
