using System;
using System.ComponentModel;
using System.Drawing;
using FastReport.Utils;

namespace FastReport
{
  /// <summary>A hyperlink attached to a report object.</summary>
  [NestedProperties]
  public class Hyperlink
  {
    public HyperlinkKind Kind { get; set; }
    /// <summary>The URL, page number or bookmark name.</summary>
    public string Value { get; set; } = "";

    public Hyperlink Clone()
    {
      return new Hyperlink { Kind = Kind, Value = Value };
    }
  }

  /// <summary>A visible report object: border, fill, style, hyperlink and bookmark.</summary>
  public abstract partial class ReportComponentBase : ComponentBase
  {
    private Border border = new Border();
    private FillBase fill = new SolidFill();

    public Border Border
    {
      get { return border; }
      set { border = value ?? new Border(); }
    }

    public FillBase Fill
    {
      get { return fill; }
      set { fill = value ?? new SolidFill(); }
    }

    /// <summary>The background colour when the fill is solid; setting it makes the fill solid.</summary>
    [Browsable(false)]
    public Color FillColor
    {
      get { return fill is SolidFill ? (fill as SolidFill).Color : Color.Transparent; }
      set { Fill = new SolidFill(value); }
    }

    /// <summary>The name of the report style applied to the object.</summary>
    public string Style { get; set; } = "";

    public Hyperlink Hyperlink { get; set; } = new Hyperlink();

    /// <summary>An expression naming a bookmark set where the object is printed.</summary>
    public string Bookmark { get; set; } = "";

    /// <summary>On which pages the object prints; the engine leaves a page header or footer off the first page when FirstPage is not set.</summary>
    public PrintOn PrintOn { get; set; } = PrintOn.FirstPage | PrintOn.LastPage | PrintOn.OddPages | PrintOn.EvenPages | PrintOn.RepeatedBand | PrintOn.SinglePage;

    public bool CanGrow { get; set; }
    public bool CanShrink { get; set; }

    [Browsable(false)]
    public bool HasFill
    {
      get { return !fill.IsTransparent; }
    }

    [Browsable(false)]
    public bool HasBorder
    {
      get { return border.Lines != BorderLines.None || border.Shadow; }
    }

    /// <summary>Takes the parts of a style it is set to apply.</summary>
    public virtual void ApplyStyle(Style style)
    {
      if (style.ApplyBorder)
        Border = style.Border.Clone();
      if (style.ApplyFill)
        Fill = style.Fill.Clone();
    }

    /// <summary>Applies the report style named in <see cref="Style"/>, if the report has it.</summary>
    public void ApplyStyle()
    {
      Report report = Report;
      if (report == null || Style == "")
        return;
      Style style = report.Styles.Find(Style);
      if (style != null)
        ApplyStyle(style);
    }

    /// <summary>Fills the value-dependent parts from the current data (at prepare time).</summary>
    public virtual void GetData()
    {
    }

    public void DrawBackground(FRPaintEventArgs e)
    {
      fill.Draw(e, AbsBounds);
    }

    public virtual void DrawBorder(FRPaintEventArgs e)
    {
      border.Draw(e, AbsBounds);
    }

    public override void Draw(FRPaintEventArgs e)
    {
      DrawBackground(e);
      DrawBorder(e);
    }
  }
}
