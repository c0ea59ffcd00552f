using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using FastReport.Data;
using FastReport.Utils;

namespace FastReport.Map
{
  /// <summary>Where a layer's shapes come from.</summary>
  public enum SpatialSource { ShpFile, ApplicationData }

  /// <summary>A range of values drawn in one colour.</summary>
  public class ColorRange
  {
    public double StartValue { get; set; }
    public double EndValue { get; set; }
    public Color Color { get; set; } = Color.Transparent;

    public ColorRange Clone()
    {
      return new ColorRange { StartValue = StartValue, EndValue = EndValue, Color = Color };
    }
  }

  /// <summary>The colour ranges of a layer: a shape's value picks the colour of the range it falls in.</summary>
  public class ColorRanges
  {
    public List<ColorRange> Ranges { get; private set; } = new List<ColorRange>();

    /// <summary>The colour of the first range holding the value, or Transparent.</summary>
    public Color GetColor(double value)
    {
      foreach (ColorRange r in Ranges)
        if (value >= r.StartValue && value <= r.EndValue)
          return r.Color;
      return Color.Transparent;
    }

    /// <summary>The ranges as text: "start;end;argb" items separated by '|'.</summary>
    public override string ToString()
    {
      List<string> parts = new List<string>();
      foreach (ColorRange r in Ranges)
        parts.Add(PropertyIO.ToText(r.StartValue) + ";" + PropertyIO.ToText(r.EndValue) + ";" + r.Color.ToArgb().ToString());
      return String.Join("|", parts.ToArray());
    }

    public static ColorRanges Parse(string text)
    {
      ColorRanges result = new ColorRanges();
      foreach (string item in text.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
      {
        string[] p = item.Split(';');
        result.Ranges.Add(new ColorRange
        {
          StartValue = (double)PropertyIO.FromText(p[0], typeof(double)),
          EndValue = (double)PropertyIO.FromText(p[1], typeof(double)),
          Color = Color.FromArgb(int.Parse(p[2]))
        });
      }
      return result;
    }
  }

  /// <summary>A shape of a layer: one or more polygons or lines in map coordinates.</summary>
  public class MapShape
  {
    public List<PointF[]> Parts { get; private set; } = new List<PointF[]>();
    /// <summary>Closed polygon (true) or polyline.</summary>
    public bool Closed { get; set; } = true;
    /// <summary>The value whose colour range colours the shape.</summary>
    public double Value { get; set; }
  }

  /// <summary>A layer of a map: shapes loaded from an ESRI shapefile (or given by the application).</summary>
  public partial class MapLayer : Base
  {
    private ColorRanges colorRanges = new ColorRanges();

    /// <summary>The shapefile the layer's shapes are read from.</summary>
    public string Shapefile { get; set; } = "";

    public SpatialSource SpatialSource { get; set; }

    public Color DefaultColor { get; set; } = Color.White;

    public Color BorderColor { get; set; } = Color.DarkGray;

    /// <summary>The colour ranges, stored as text.</summary>
    public string ColorRangesText
    {
      get { return colorRanges.ToString(); }
      set { colorRanges = ColorRanges.Parse(value ?? ""); }
    }

    [Browsable(false)]
    public ColorRanges ColorRanges
    {
      get { return colorRanges; }
    }

    [Browsable(false)]
    public List<MapShape> Shapes { get; private set; } = new List<MapShape>();

    /// <summary>The bounds of the shapes in map coordinates.</summary>
    [Browsable(false)]
    public RectangleF Box
    {
      get
      {
        float l = float.MaxValue, t = float.MaxValue, r = float.MinValue, b = float.MinValue;
        foreach (MapShape s in Shapes)
          foreach (PointF[] part in s.Parts)
            foreach (PointF p in part)
            {
              l = Math.Min(l, p.X); r = Math.Max(r, p.X);
              t = Math.Min(t, p.Y); b = Math.Max(b, p.Y);
            }
        return l > r ? RectangleF.Empty : RectangleF.FromLTRB(l, t, r, b);
      }
    }

    /// <summary>Reads the shapes of an ESRI shapefile (.shp): points, polylines and polygons.</summary>
    public void LoadShapefile(string fileName)
    {
      Shapes.Clear();
      using (BinaryReader reader = new BinaryReader(File.OpenRead(fileName)))
      {
        if (ReadBigInt(reader) != 9994)
          throw new InvalidDataException("Not a shapefile: " + fileName);
        reader.BaseStream.Position = 100;
        while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
        {
          ReadBigInt(reader);
          long length = ReadBigInt(reader) * 2L;
          long next = reader.BaseStream.Position + length;
          int type = reader.ReadInt32();
          if (type == 3 || type == 5)
          {
            reader.BaseStream.Position += 32;
            int numParts = reader.ReadInt32();
            int numPoints = reader.ReadInt32();
            int[] starts = new int[numParts];
            for (int i = 0; i < numParts; i++)
              starts[i] = reader.ReadInt32();
            PointF[] points = new PointF[numPoints];
            for (int i = 0; i < numPoints; i++)
              points[i] = new PointF((float)reader.ReadDouble(), (float)reader.ReadDouble());
            MapShape shape = new MapShape { Closed = type == 5 };
            for (int i = 0; i < numParts; i++)
            {
              int end = i + 1 < numParts ? starts[i + 1] : numPoints;
              PointF[] part = new PointF[end - starts[i]];
              Array.Copy(points, starts[i], part, 0, part.Length);
              shape.Parts.Add(part);
            }
            Shapes.Add(shape);
          }
          else if (type == 1)
          {
            MapShape shape = new MapShape { Closed = false };
            shape.Parts.Add(new PointF[] { new PointF((float)reader.ReadDouble(), (float)reader.ReadDouble()) });
            Shapes.Add(shape);
          }
          reader.BaseStream.Position = next;
        }
      }
      Shapefile = fileName;
      SpatialSource = SpatialSource.ShpFile;
    }

    private static int ReadBigInt(BinaryReader reader)
    {
      byte[] b = reader.ReadBytes(4);
      return (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
    }

    internal override void OnAfterRead()
    {
      if (SpatialSource == SpatialSource.ShpFile && Shapefile != "" && File.Exists(Shapefile))
        LoadShapefile(Shapefile);
    }

    public override void Assign(Base source)
    {
      base.Assign(source);
      MapLayer src = source as MapLayer;
      if (src != null)
      {
        Shapes.Clear();
        Shapes.AddRange(src.Shapes);
      }
    }

    /// <summary>Draws the shapes, mapping the box onto rect (north up).</summary>
    public void Draw(FRPaintEventArgs e, RectangleF rect, RectangleF box)
    {
      if (box.Width <= 0 && box.Height <= 0)
        return;
      float k = Math.Min(box.Width > 0 ? rect.Width / box.Width : float.MaxValue, box.Height > 0 ? rect.Height / box.Height : float.MaxValue);
      Pen pen = e.Cache.GetPen(BorderColor, 1, DashStyle.Solid);
      foreach (MapShape shape in Shapes)
        foreach (PointF[] part in shape.Parts)
        {
          PointF[] pts = new PointF[part.Length];
          for (int i = 0; i < part.Length; i++)
            pts[i] = new PointF(rect.Left + (part[i].X - box.Left) * k, rect.Top + (box.Bottom - part[i].Y) * k);
          if (shape.Closed && pts.Length > 2)
          {
            Color color = colorRanges.Ranges.Count > 0 ? colorRanges.GetColor(shape.Value) : DefaultColor;
            e.Graphics.FillPolygon(e.Cache.GetBrush(color), pts);
            e.Graphics.DrawPolygon(pen, pts);
          }
          else if (pts.Length > 1)
            e.Graphics.DrawLines(pen, pts);
          else if (pts.Length == 1)
            e.Graphics.FillEllipse(e.Cache.GetBrush(BorderColor), pts[0].X - 2, pts[0].Y - 2, 4, 4);
        }
    }
  }

  /// <summary>The layers of a map.</summary>
  public class LayerCollection : FRCollectionBase
  {
    public MapLayer this[int index]
    {
      get { return List[index] as MapLayer; }
    }

    public LayerCollection(Base owner) : base(owner)
    {
    }
  }

  /// <summary>A map made of layers of shapes.</summary>
  public partial class MapObject : ReportComponentBase
  {
    private LayerCollection layers;

    /// <summary>The folder the add-layer dialog opens shapefiles from.</summary>
    public static string ShapefileFolder { get; set; } = "";

    [Browsable(false)]
    public LayerCollection Layers
    {
      get { return layers; }
    }

    public MapObject()
    {
      layers = new LayerCollection(this);
    }

    /// <summary>Adds a layer with the shapes of a shapefile.</summary>
    public void Load(string fileName)
    {
      MapLayer layer = new MapLayer();
      layer.LoadShapefile(fileName);
      layers.Add(layer);
    }

    internal override FRCollectionBase ChildList
    {
      get { return layers; }
    }

    public override bool CanContain(Base child)
    {
      return child is MapLayer;
    }

    public override void Draw(FRPaintEventArgs e)
    {
      DrawBackground(e);
      RectangleF box = RectangleF.Empty;
      foreach (MapLayer layer in layers)
      {
        RectangleF b = layer.Box;
        if (!b.IsEmpty)
          box = box.IsEmpty ? b : RectangleF.Union(box, b);
      }
      RectangleF rect = new RectangleF(AbsLeft * e.ScaleX, AbsTop * e.ScaleY, Width * e.ScaleX, Height * e.ScaleY);
      GraphicsState state = e.Graphics.Save();
      e.Graphics.SetClip(rect, CombineMode.Intersect);
      foreach (MapLayer layer in layers)
        layer.Draw(e, rect, box);
      e.Graphics.Restore(state);
      DrawBorder(e);
    }
  }
}
