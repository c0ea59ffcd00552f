/*
 * Fills paint a report object's background into a rectangle given in report units, which is first
 * scaled by the paint arguments' ScaleX and ScaleY. FillBase.Draw skips transparent fills and
 * empty areas, asks the subclass's CreateBrush for a brush shaped to the scaled rectangle, paints
 * with it and then disposes it. SolidFill bypasses this and paints with a brush taken from the
 * shared cache in the paint arguments. GlassFill paints its colour through the base path and then
 * lays a translucent white band over the upper half. Clone gives each fill a separate copy with
 * the same settings.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using FastReport.Utils;

namespace FastReport
{
  /// <summary>The fill of a report object's background.</summary>
  [NestedProperties]
  public abstract class FillBase
  {
    /// <summary>Whether the fill paints nothing.</summary>
    public virtual bool IsTransparent
    {
      // Fills are opaque by default; among these classes only SolidFill reports transparency.
      get { return false; }
    }

    public abstract FillBase Clone();

    /// <summary>Makes a brush that paints rect (in drawing units).</summary>
    public abstract Brush CreateBrush(RectangleF rect);

    /// <summary>Fills rect, scaled by the paint arguments.</summary>
    public virtual void Draw(FRPaintEventArgs e, RectangleF rect)
    {
      if (IsTransparent)
        return;
      // Example: rect (10, 20, 100, 50) with ScaleX = ScaleY = 2 becomes (20, 40, 200, 100), and
      // the brush below is built for this scaled rectangle.
      rect = new RectangleF(rect.Left * e.ScaleX, rect.Top * e.ScaleY, rect.Width * e.ScaleX, rect.Height * e.ScaleY);
      // A zero or negative size after scaling draws nothing, so no brush is built for an empty
      // area.
      if (rect.Width <= 0 || rect.Height <= 0)
        return;
      // A brush is created on each call and disposed as soon as the rectangle is filled.
      using (Brush brush = CreateBrush(rect))
        e.Graphics.FillRectangle(brush, rect);
    }
  }

  /// <summary>A fill of one colour.</summary>
  public class SolidFill : FillBase
  {
    public Color Color { get; set; }

    public override bool IsTransparent
    {
      // Only a fully clear colour (alpha 0) counts as transparent; a partly translucent colour is
      // still drawn.
      get { return Color.A == 0; }
    }

    /// <summary>
    /// A new SolidFill is transparent, so it draws nothing until a colour is set.
    /// </summary>
    public SolidFill() : this(Color.Transparent)
    {
    }

    public SolidFill(Color color)
    {
      Color = color;
    }

    public override FillBase Clone()
    {
      return new SolidFill(Color);
    }

    public override Brush CreateBrush(RectangleF rect)
    {
      return new SolidBrush(Color);
    }

    public override void Draw(FRPaintEventArgs e, RectangleF rect)
    {
      if (IsTransparent)
        return;
      // The brush comes from e.Cache and is not disposed here. Unlike the base Draw, this path has
      // no size check.
      e.Graphics.FillRectangle(e.Cache.GetBrush(Color), rect.Left * e.ScaleX, rect.Top * e.ScaleY, rect.Width * e.ScaleX, rect.Height * e.ScaleY);
    }
  }

  /// <summary>A hatch of two colours.</summary>
  public class HatchFill : FillBase
  {
    public Color ForeColor { get; set; } = Color.Black;
    public Color BackColor { get; set; } = Color.White;
    public HatchStyle Style { get; set; } = HatchStyle.BackwardDiagonal;

    public override FillBase Clone()
    {
      return new HatchFill { ForeColor = ForeColor, BackColor = BackColor, Style = Style };
    }

    public override Brush CreateBrush(RectangleF rect)
    {
      // The hatch pattern does not depend on rect.
      return new HatchBrush(Style, ForeColor, BackColor);
    }
  }

  /// <summary>A gradient from the centre colour to the edge colour.</summary>
  public class PathGradientFill : FillBase
  {
    public Color CenterColor { get; set; } = Color.White;
    public Color EdgeColor { get; set; } = Color.Black;

    public override FillBase Clone()
    {
      return new PathGradientFill { CenterColor = CenterColor, EdgeColor = EdgeColor };
    }

    public override Brush CreateBrush(RectangleF rect)
    {
      // The gradient is shaped to rect, so the centre colour sits at the middle of the scaled
      // rectangle and fades to EdgeColor at its sides.
      GraphicsPath path = new GraphicsPath();
      path.AddRectangle(rect);
      PathGradientBrush brush = new PathGradientBrush(path);
      brush.CenterColor = CenterColor;
      // One surround colour is used for every point of the edge.
      brush.SurroundColors = new Color[] { EdgeColor };
      return brush;
    }
  }

  /// <summary>A colour with a lighter upper part ("glass").</summary>
  public class GlassFill : FillBase
  {
    public Color Color { get; set; } = Color.White;
    /// <summary>How much lighter the upper half is, 0..1.</summary>
    public float Blend { get; set; } = 0.2f;

    public override FillBase Clone()
    {
      return new GlassFill { Color = Color, Blend = Blend };
    }

    public override Brush CreateBrush(RectangleF rect)
    {
      return new SolidBrush(Color);
    }

    public override void Draw(FRPaintEventArgs e, RectangleF rect)
    {
      base.Draw(e, rect);
      // Example: rect height 50 with ScaleY 2 gives an upper band of height 50, which is half of
      // the scaled 100.
      RectangleF upper = new RectangleF(rect.Left * e.ScaleX, rect.Top * e.ScaleY, rect.Width * e.ScaleX, rect.Height * e.ScaleY / 2);
      if (upper.Width <= 0 || upper.Height <= 0)
        return;
      // Blend is clamped to 0..1 and then becomes the alpha of the white overlay. For example, 0.2
      // gives alpha 51 and 1.5 gives 255.
      using (Brush b = new SolidBrush(Color.FromArgb((int)(255 * Math.Max(0, Math.Min(1, Blend))), Color.White)))
        e.Graphics.FillRectangle(b, upper);
    }
  }
}
