using System;
using System.Drawing;
using FastReport.Utils;

namespace FastReport
{
  /// <summary>What a report object needs to draw itself: the surface, the scale and a cache of pens and brushes.</summary>
  public class FRPaintEventArgs
  {
    public Graphics Graphics { get; private set; }
    public float ScaleX { get; private set; }
    public float ScaleY { get; private set; }
    public GraphicCache Cache { get; private set; }

    public FRPaintEventArgs(Graphics g, float scaleX, float scaleY, GraphicCache cache)
    {
      Graphics = g;
      ScaleX = scaleX;
      ScaleY = scaleY;
      Cache = cache;
    }
  }
}
