using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using FastReport.Format;
using FastReport.Utils;

namespace FastReport.Export
{
  /// <summary>The culture a cell's text was formatted with.</summary>
  public class ExportIEMFormat
  {
    public CultureInfo CultureInfo { get; set; } = CultureInfo.CurrentCulture;
  }

  /// <summary>The look of a cell: font, colours, alignment, border. Equal looks share one style.</summary>
  public class ExportIEMStyle
  {
    public Font Font { get; set; } = new Font("Arial", 10);
    public Color TextColor { get; set; } = Color.Black;
    public Color FillColor { get; set; } = Color.Transparent;
    public HorzAlign HAlign { get; set; }
    public VertAlign VAlign { get; set; }
    public Border Border { get; set; } = new Border();
    public int Angle { get; set; }
    public bool WordWrap { get; set; } = true;

    internal string Key()
    {
      return string.Join("|", Font.Name, Font.Size, (int)Font.Style, TextColor.ToArgb(), FillColor.ToArgb(),
        HAlign, VAlign, Angle, WordWrap, (int)Border.Lines,
        Line(Border.LeftLine), Line(Border.TopLine), Line(Border.RightLine), Line(Border.BottomLine));
    }

    private static string Line(BorderLine line)
    {
      return line.Color.ToArgb() + "/" + line.Width + "/" + line.Style;
    }
  }

  /// <summary>One object of a page laid on the matrix: a text cell or a picture.</summary>
  public class ExportIEMObject
  {
    internal float Left, Top, Right, Bottom;
    internal int X, Y, DX, DY;

    public string Text { get; set; } = "";
    public object Value { get; set; }
    public ExportIEMFormat Format { get; set; } = new ExportIEMFormat();
    public string Hyperlink { get; set; }
    public bool HtmlTags { get; set; }
    /// <summary>True for a text cell; false for a picture.</summary>
    public bool IsText { get; set; }
    public bool IsNumeric { get; set; }
    public bool IsDateTime { get; set; }
    /// <summary>Width in pixels (0 for a picture that has no size).</summary>
    public float Width { get; set; }
    public float Height { get; set; }
    /// <summary>PNG of a picture object.</summary>
    public MemoryStream PictureStream { get; set; }
    public string Hash { get; set; } = "";
    public ExportIEMStyle Style { get; set; }
    public int StyleIndex { get; set; }
    /// <summary>Visits by a writer walking the cells; starts at 0.</summary>
    public int Counter { get; set; }
  }

  /// <summary>
  /// Lays the objects of prepared pages on a grid: every object edge becomes a column or row
  /// position (pixels at 96 dpi), each object covers a rectangle of cells. Pages are stacked
  /// one under another.
  /// </summary>
  public class ExportMatrix
  {
    private class PageInfo
    {
      public float Top, Height, LeftMargin, TopMargin, RightMargin, BottomMargin, PaperWidth, PaperHeight;
      public bool Landscape;
    }

    private List<ExportIEMObject> objects = new List<ExportIEMObject>();
    private List<ExportIEMStyle> styles = new List<ExportIEMStyle>();
    private Dictionary<string, int> styleKeys = new Dictionary<string, int>();
    private List<PageInfo> pages = new List<PageInfo>();
    private List<float> xPos = new List<float>();
    private List<float> yPos = new List<float>();
    private int[,] cells = new int[0, 0];
    private float totalHeight;

    /// <summary>Column positions are snapped to multiples of this step in pixels (0: no snapping), so
    /// edges closer than the step share a column.</summary>
    public float cWidthMultiplier = 0;
    // settings of the callers that the grid does not depend on
    public bool CustomExcel2007or2010ThisIsAHackOfHack { get; set; }
    public bool SpaceColumnsEqually { get; set; }
    public bool FillArea { get; set; }
    public bool MatrixWysiwyg { get; set; }
    public bool UseNonPagedEMF { get; set; }
    public bool TextureInImages { get; set; }
    public float ColumnWidthDefault { get; set; }
    public bool ExportPageMargins { get; set; }
    public bool ExportNavigation { get; set; }
    public bool ExportPageBreaks { get; set; }
    public bool ExportObjectFormatting { get; set; }
    public bool ExportObjectEditing { get; set; }
    public int OutlineSize { get; set; }
    public float MagicRatio { get; set; } = 1;
    /// <summary>Only objects printed on data bands go into the matrix.</summary>
    public bool DataOnlyExportFlag { get; set; }
    /// <summary>Non-text objects become pictures; false leaves them out.</summary>
    public bool Pictures { get; set; } = true;
    public Report Report { get; set; }

    /// <summary>Number of objects taken from the pages so far.</summary>
    public int ObjectCount { get { return objects.Count; } }
    public int StylesCount { get { return styles.Count; } }
    /// <summary>Number of column positions (columns + 1).</summary>
    public int Width { get { return xPos.Count; } }
    /// <summary>Number of row positions (rows + 1).</summary>
    public int Height { get { return yPos.Count; } }
    public int ColumnCount { get { return Width; } }
    public int RowCount { get { return Height; } }

    /// <summary>Takes the objects of a page; the page may be disposed afterwards.</summary>
    public void AddPage(ReportPage page)
    {
      PageInfo info = new PageInfo();
      info.Top = totalHeight;
      info.Height = (page.PaperHeight - page.TopMargin - page.BottomMargin) * ReportPage.PixelsPerMm;
      info.LeftMargin = page.LeftMargin;
      info.TopMargin = page.TopMargin;
      info.RightMargin = page.RightMargin;
      info.BottomMargin = page.BottomMargin;
      info.PaperWidth = page.PaperWidth;
      info.PaperHeight = page.PaperHeight;
      info.Landscape = page.Landscape;
      pages.Add(info);

      foreach (Base c in page.AllObjects)
      {
        ReportComponentBase obj = c as ReportComponentBase;
        if (obj == null || obj is BandBase || obj.Width <= 0 || obj.Height <= 0)
          continue;
        if (DataOnlyExportFlag && !(obj.Parent is DataBand))
          continue;
        // a table is exported through its cells
        if (obj is FastReport.Table.TableBase)
          continue;
        if (obj is TextObject)
          AddText((TextObject)obj, totalHeight);
        else if (Pictures && !(obj is FastReport.Table.TableCell))
          AddPicture(obj, totalHeight);
      }
      totalHeight += Math.Max(info.Height, 0);
      foreach (ExportIEMObject o in objects)
        totalHeight = Math.Max(totalHeight, o.Bottom);
    }

    private ExportIEMObject NewObject(ReportComponentBase obj, float top)
    {
      ExportIEMObject o = new ExportIEMObject();
      o.Left = obj.AbsLeft;
      o.Top = obj.AbsTop + top;
      o.Right = o.Left + obj.Width;
      o.Bottom = o.Top + obj.Height;
      o.Width = obj.Width;
      o.Height = obj.Height;
      o.Hash = obj.Name + "_" + objects.Count;
      if (obj.Hyperlink != null && obj.Hyperlink.Kind == HyperlinkKind.URL)
        o.Hyperlink = obj.Hyperlink.Value;
      objects.Add(o);
      return o;
    }

    private void AddText(TextObject obj, float top)
    {
      ExportIEMObject o = NewObject(obj, top);
      o.IsText = true;
      o.Text = obj.Text ?? "";
      o.HtmlTags = obj.HtmlTags;
      decimal number;
      DateTime date;
      if (ExportUtils.TryParseCellText(o.Text, o.Format.CultureInfo, out number))
      {
        o.IsNumeric = true;
        o.Value = number;
      }
      else if ((obj.Format is DateFormat || obj.Format is TimeFormat) &&
        DateTime.TryParse(o.Text, o.Format.CultureInfo, DateTimeStyles.None, out date))
      {
        o.IsDateTime = true;
        o.Value = date;
      }
      else
        o.Value = o.Text;

      ExportIEMStyle style = new ExportIEMStyle();
      style.Font = obj.Font;
      style.TextColor = obj.TextColor;
      style.FillColor = obj.FillColor;
      style.HAlign = obj.HorzAlign;
      style.VAlign = obj.VertAlign;
      style.Border = obj.Border.Clone();
      style.Angle = obj.Angle;
      SetStyle(o, style);
    }

    private void AddPicture(ReportComponentBase obj, float top)
    {
      ExportIEMObject o = NewObject(obj, top);
      using (Bitmap bmp = new Bitmap(Math.Max(1, (int)Math.Round(obj.Width)), Math.Max(1, (int)Math.Round(obj.Height))))
      using (Graphics g = Graphics.FromImage(bmp))
      using (GraphicCache cache = new GraphicCache())
      {
        g.Clear(Color.White);
        g.TranslateTransform(-obj.AbsLeft, -obj.AbsTop);
        obj.Draw(new FRPaintEventArgs(g, 1, 1, cache));
        o.PictureStream = new MemoryStream();
        bmp.Save(o.PictureStream, ImageFormat.Png);
        o.PictureStream.Position = 0;
      }
      ExportIEMStyle style = new ExportIEMStyle();
      style.Border = obj.Border.Clone();
      style.FillColor = obj.FillColor;
      SetStyle(o, style);
    }

    private void SetStyle(ExportIEMObject o, ExportIEMStyle style)
    {
      string key = style.Key();
      int index;
      if (!styleKeys.TryGetValue(key, out index))
      {
        index = styles.Count;
        styles.Add(style);
        styleKeys.Add(key, index);
      }
      o.StyleIndex = index;
      o.Style = styles[index];
    }

    private float SnapX(float value)
    {
      if (cWidthMultiplier > 0)
        value = (float)Math.Round(value / cWidthMultiplier) * cWidthMultiplier;
      return (float)Math.Round(value, 1);
    }

    private static void AddPos(List<float> list, float value)
    {
      value = (float)Math.Round(value, 1);
      int i = list.BinarySearch(value);
      if (i < 0)
        list.Insert(~i, value);
    }

    /// <summary>Builds the grid from the objects of all pages added.</summary>
    public void Build()
    {
      xPos.Clear();
      yPos.Clear();
      AddPos(xPos, 0);
      AddPos(yPos, 0);
      foreach (ExportIEMObject o in objects)
      {
        AddPos(xPos, SnapX(o.Left));
        AddPos(xPos, SnapX(o.Right));
        AddPos(yPos, o.Top);
        AddPos(yPos, o.Bottom);
      }
      cells = new int[xPos.Count, yPos.Count];
      for (int x = 0; x < xPos.Count; x++)
        for (int y = 0; y < yPos.Count; y++)
          cells[x, y] = -1;
      for (int i = 0; i < objects.Count; i++)
      {
        ExportIEMObject o = objects[i];
        o.Counter = 0;
        o.X = xPos.BinarySearch(SnapX(o.Left));
        o.Y = yPos.BinarySearch((float)Math.Round(o.Top, 1));
        o.DX = xPos.BinarySearch(SnapX(o.Right)) - o.X;
        o.DY = yPos.BinarySearch((float)Math.Round(o.Bottom, 1)) - o.Y;
        // an object overlapping one placed before it is left out
        bool free = o.DX > 0 && o.DY > 0;
        for (int x = o.X; free && x < o.X + o.DX; x++)
          for (int y = o.Y; free && y < o.Y + o.DY; y++)
            free = cells[x, y] == -1;
        if (!free)
          continue;
        for (int x = o.X; x < o.X + o.DX; x++)
          for (int y = o.Y; y < o.Y + o.DY; y++)
            cells[x, y] = i;
      }
    }

    public float GetColumnPos(int index) { return xPos[index]; }
    public float GetRowPos(int index) { return yPos[index]; }
    public float GetColumnPosition(int index) { return xPos[index]; }
    public float GetRowPosition(int index) { return yPos[index]; }

    /// <summary>The object covering a cell, or -1.</summary>
    public int CellIndex(int column, int row)
    {
      if (column < 0 || row < 0 || column >= cells.GetLength(0) || row >= cells.GetLength(1))
        return -1;
      return cells[column, row];
    }

    public int GetCellIndex(int column, int row) { return CellIndex(column, row); }

    /// <summary>Top-left cell of an object and the number of columns/rows it covers.</summary>
    public void MergedCellIndexToCoords(int index, out int x, out int y, out int dx, out int dy)
    {
      ExportIEMObject o = objects[index];
      x = o.X;
      y = o.Y;
      dx = o.DX;
      dy = o.DY;
    }

    public void GetObjectPosition(int index, out int x, out int y, out int dx, out int dy)
    {
      MergedCellIndexToCoords(index, out x, out y, out dx, out dy);
    }

    public ExportIEMObject GetCellData(int index) { return objects[index]; }
    public ExportIEMObject GetObject(int index) { return objects[index]; }
    public ExportIEMStyle GetStyle(int index) { return styles[index]; }

    public float PageLMargin(int page) { return pages[page].LeftMargin; }
    public float PageTMargin(int page) { return pages[page].TopMargin; }
    public float PageRMargin(int page) { return pages[page].RightMargin; }
    public float PageBMargin(int page) { return pages[page].BottomMargin; }
    public bool Landscape(int page) { return pages[page].Landscape; }

    /// <summary>The Windows paper size code of a page (9 = A4, 1 = Letter, 8 = A3, 11 = A5, 0 = custom).</summary>
    public int RawPaperSize(int page)
    {
      PageInfo p = pages[page];
      float w = Math.Min(p.PaperWidth, p.PaperHeight), h = Math.Max(p.PaperWidth, p.PaperHeight);
      if (Near(w, 210) && Near(h, 297)) return 9;
      if (Near(w, 215.9f) && Near(h, 279.4f)) return 1;
      if (Near(w, 297) && Near(h, 420)) return 8;
      if (Near(w, 148) && Near(h, 210)) return 11;
      return 0;
    }

    private static bool Near(float a, float b) { return Math.Abs(a - b) < 1; }

    /// <summary>The position where page <paramref name="index"/> ends and the next begins
    /// (float.MaxValue after the last page but one): rows at or below it start a new page.</summary>
    public float GetPageEnd(int index)
    {
      if (index < pages.Count - 1)
        return pages[index + 1].Top;
      return float.MaxValue;
    }
  }
}
