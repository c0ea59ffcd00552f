using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms.DataVisualization.Charting;
using FastReport.Data;
using FastReport.Utils;

namespace FastReport.MSChart
{
  /// <summary>How series points are sorted.</summary>
  public enum SortBy { None, XValue, YValue }

  /// <summary>Sort direction of points or of automatic series.</summary>
  public enum ChartSortOrder { Ascending, Descending }

  /// <summary>How series points are grouped.</summary>
  public enum GroupBy { None, XValue, Number, Years, Months, Days, Hours, Minutes, Seconds }

  /// <summary>Which small points are collected into one.</summary>
  public enum Collect { None, TopN, BottomN, LessThan, LessThanPercent }

  /// <summary>Which pie slice is pulled out.</summary>
  public enum PieExplode { None, Biggest, SpecificValue }

  /// <summary>
  /// A series of a chart object: the expressions its points are made of, with sorting, grouping
  /// and collecting settings; the look is kept in <see cref="SeriesSettings"/> (a chart series).
  /// </summary>
  public partial class MSChartSeries : Base
  {
    private Series seriesSettings;

    /// <summary>The chart series drawn for this series.</summary>
    [Browsable(false)]
    public Series SeriesSettings
    {
      get { return seriesSettings; }
    }

    public string XValue { get; set; } = "";
    public string YValue1 { get; set; } = "";
    public string YValue2 { get; set; } = "";
    public string YValue3 { get; set; } = "";
    public string YValue4 { get; set; } = "";
    /// <summary>An expression giving each point's colour.</summary>
    public string Color { get; set; } = "";
    public string Filter { get; set; } = "";
    public SortBy SortBy { get; set; }
    public ChartSortOrder SortOrder { get; set; }
    public GroupBy GroupBy { get; set; }
    public float GroupInterval { get; set; } = 1;
    public TotalType GroupFunction { get; set; }
    public Collect Collect { get; set; }
    public float CollectValue { get; set; }
    public string CollectedItemText { get; set; } = "Other";
    public Color CollectedItemColor { get; set; } = System.Drawing.Color.Gainsboro;
    public PieExplode PieExplode { get; set; }
    public string PieExplodeValue { get; set; } = "";

    /// <summary>The number of Y values per point of the chart type.</summary>
    [Browsable(false)]
    public int YValuesPerPoint
    {
      get { return seriesSettings.YValuesPerPoint; }
    }

    public MSChartSeries()
    {
      seriesSettings = new Series();
    }

    /// <summary>The chart object the series belongs to.</summary>
    [Browsable(false)]
    public MSChartObject Chart
    {
      get { return Parent as MSChartObject; }
    }
  }

  /// <summary>The series of a chart object.</summary>
  public class SeriesCollection : FRCollectionBase
  {
    public MSChartSeries this[int index]
    {
      get { return List[index] as MSChartSeries; }
    }

    public SeriesCollection(Base owner) : base(owner)
    {
    }
  }

  /// <summary>
  /// A chart (a System.Windows.Forms.DataVisualization chart) whose series are filled from a data
  /// source; the chart's own settings are stored as its serializer's XML.
  /// </summary>
  public partial class MSChartObject : ReportComponentBase
  {
    private Chart chart;
    private SeriesCollection series;

    [Browsable(false)]
    public Chart Chart
    {
      get { return chart; }
    }

    [Browsable(false)]
    public SeriesCollection Series
    {
      get { return series; }
    }

    public DataSourceBase DataSource { get; set; }
    public string Filter { get; set; } = "";
    public bool AlignXValues { get; set; }
    /// <summary>An expression whose values each make a series, from the first series as template.</summary>
    public string AutoSeriesColumn { get; set; } = "";
    public string AutoSeriesColor { get; set; } = "";
    public System.Windows.Forms.SortOrder AutoSeriesSortOrder { get; set; }

    public MSChartObject()
    {
      chart = new Chart();
      series = new SeriesCollection(this);
    }

    internal override FRCollectionBase ChildList
    {
      get { return series; }
    }

    public override bool CanContain(Base child)
    {
      return child is MSChartSeries;
    }

    public override void AddChild(Base child)
    {
      MSChartSeries s = child as MSChartSeries;
      series.Add(s);
      chart.Series.Add(s.SeriesSettings);
    }

    public override void RemoveChild(Base child)
    {
      MSChartSeries s = child as MSChartSeries;
      series.Remove(s);
      chart.Series.Remove(s.SeriesSettings);
    }

    public override void Serialize(FRWriter writer)
    {
      base.Serialize(writer);
      using (MemoryStream stream = new MemoryStream())
      {
        chart.Serializer.Content = SerializationContents.All;
        chart.Serializer.Save(stream);
        writer.WriteStr("ChartData", Convert.ToBase64String(stream.ToArray()));
      }
    }

    public override void Deserialize(FRReader reader)
    {
      base.Deserialize(reader);
      if (reader.HasProperty("ChartData"))
      {
        using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(reader.ReadStr("ChartData"))))
        {
          chart.Serializer.Content = SerializationContents.All;
          chart.Serializer.Load(stream);
        }
        // the series come back as child elements
        chart.Series.Clear();
      }
    }

    public override void Assign(Base source)
    {
      base.Assign(source);
      MSChartObject src = source as MSChartObject;
      if (src != null)
      {
        using (MemoryStream stream = new MemoryStream())
        {
          src.chart.Serializer.Save(stream);
          stream.Position = 0;
          chart.Serializer.Load(stream);
        }
        chart.Series.Clear();
      }
    }

    /// <summary>Fills each series' points from the rows of the data source.</summary>
    public override void GetData()
    {
      base.GetData();
      if (DataSource == null || Report == null)
        return;
      DataSource.Init();
      foreach (MSChartSeries s in series)
        s.SeriesSettings.Points.Clear();
      for (int i = 0; i < DataSource.RowCount; i++)
      {
        DataSource.CurrentRowNo = i;
        foreach (MSChartSeries s in series)
        {
          if (s.XValue == "" || s.YValue1 == "")
            continue;
          object x = Report.CalcValue(s.XValue.Trim().TrimStart('[').TrimEnd(']'));
          object y = Report.CalcValue(s.YValue1.Trim().TrimStart('[').TrimEnd(']'));
          s.SeriesSettings.Points.AddXY(x, y);
        }
      }
    }

    /// <summary>Draws the chart into the object's bounds.</summary>
    public override void Draw(FRPaintEventArgs e)
    {
      DrawBackground(e);
      Rectangle r = new Rectangle((int)(AbsLeft * e.ScaleX), (int)(AbsTop * e.ScaleY), (int)(Width * e.ScaleX), (int)(Height * e.ScaleY));
      if (r.Width > 0 && r.Height > 0)
      {
        chart.Size = r.Size;
        chart.Printing.PrintPaint(e.Graphics, r);
      }
      DrawBorder(e);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        chart.Dispose();
      base.Dispose(disposing);
    }
  }
}
