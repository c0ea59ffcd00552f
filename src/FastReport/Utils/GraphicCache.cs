/*
 * Hands out pens, brushes and fonts, creating each on first request and reusing it for equal
 * arguments, so drawing code can ask for them freely. Every returned object stays owned by the
 * cache until Dispose frees them all and empties the maps. Requests after that create new objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FastReport.Utils
{
  /// <summary>Keeps the pens, brushes and fonts used while drawing, and disposes them at the end.</summary>
  public class GraphicCache : IDisposable
  {
    private Dictionary<string, Pen> pens = new Dictionary<string, Pen>();
    private Dictionary<Color, SolidBrush> brushes = new Dictionary<Color, SolidBrush>();
    private Dictionary<string, Font> fonts = new Dictionary<string, Font>();

    public Pen GetPen(Color color, float width, DashStyle style)
    {
      // The pen key joins ARGB, width and dash style, so opaque red at width 1, solid, gives
      // "-65536|1|Solid"; changing any part makes a separate pen.
      string key = color.ToArgb() + "|" + width + "|" + style;
      Pen pen;
      if (!pens.TryGetValue(key, out pen))
      {
        pen = new Pen(color, width);
        pen.DashStyle = style;
        pens[key] = pen;
      }
      return pen;
    }

    public Brush GetBrush(Color color)
    {
      SolidBrush brush;
      if (!brushes.TryGetValue(color, out brush))
      {
        brush = new SolidBrush(color);
        brushes[color] = brush;
      }
      return brush;
    }

    public Font GetFont(string name, float size, FontStyle style)
    {
      // Fonts use the same key scheme, for example "Arial|10|Bold".
      string key = name + "|" + size + "|" + style;
      Font font;
      if (!fonts.TryGetValue(key, out font))
      {
        font = new Font(name, size, style);
        fonts[key] = font;
      }
      return font;
    }

    public void Dispose()
    {
      foreach (Pen p in pens.Values) p.Dispose();
      foreach (Brush b in brushes.Values) b.Dispose();
      foreach (Font f in fonts.Values) f.Dispose();
      pens.Clear();
      brushes.Clear();
      fonts.Clear();
    }
  }
}
