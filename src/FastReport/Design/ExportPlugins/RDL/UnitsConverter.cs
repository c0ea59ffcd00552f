/*
 * Turns report and chart property values into the strings that RDL files hold. Every method is
 * static and independent, with no shared state, so they can be called in any order. Each method
 * takes one value and returns its text. Numeric output goes through Num, so every number has at
 * most two decimals and a dot separator. Most enumerations fold several source members into one
 * RDL name, and any member a switch does not list falls to its default case.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using FastReport.Utils;

namespace FastReport.Design.ExportPlugins.RDL
{
  /// <summary>
  /// Writes report values the way RDL (report definition language) files hold them: sizes in cm and pt,
  /// colors as #rrggbb, enumerations by their RDL names.
  /// </summary>
  internal static class UnitsConverter
  {
    /// <summary>
    /// Rounds to two decimals and formats with the invariant culture, so the separator is a dot in
    /// any locale and trailing zeros are dropped: 1.23456 gives "1.23", 2 gives "2". Math.Round's
    /// default midpoint rule rounds halves to even.
    /// </summary>
    private static string Num(float value)
    {
      return Math.Round(value, 2).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>A size in report pixels, in centimeters: "1.5cm".</summary>
    public static string ExportPageUnits(float value)
    {
      // Units.Centimeters is the number of report pixels per centimeter, so dividing by it gives
      // centimeters: a value of 2.5 × Units.Centimeters gives "2.5cm".
      return Num(value / Units.Centimeters) + "cm";
    }

    /// <summary>A paper size or margin in millimeters: "210mm".</summary>
    public static string ExportFixedUnits(float value)
    {
      // The value is taken as millimeters already, so there is no conversion, only rounding.
      return Num(value) + "mm";
    }

    /// <summary>A padding in pixels, in points: "1.5pt".</summary>
    public static string ExportPadding(int value)
    {
      // 0.75 is 72 points per inch over 96 pixels per inch. For example, 4 px gives "3pt" and 3 px
      // gives "2.25pt".
      return Num(value * 0.75f) + "pt";
    }

    /// <summary>
    /// The size is written as points unchanged, so the caller must pass a size already in points.
    /// </summary>
    public static string ExportFontSize(float size)
    {
      return Num(size) + "pt";
    }

    /// <summary>
    /// Only the family name is written; size and style go through their own methods.
    /// </summary>
    public static string ExportFont(FontFamily family)
    {
      return family.Name;
    }

    /// <summary>
    /// Only the italic bit is read, so Bold|Italic gives "Italic", and bold or underline alone give
    /// "Normal".
    /// </summary>
    public static string ExportTextType(FontStyle style)
    {
      return (style & FontStyle.Italic) != 0 ? "Italic" : "Normal";
    }

    /// <summary>
    /// A fully transparent color becomes the keyword. Any other alpha is dropped, so a
    /// half-transparent color turns opaque: (128, 255, 0, 16) gives "#ff0010", in lowercase hex.
    /// </summary>
    public static string ExportColor(Color color)
    {
      if (color.A == 0)
        return "Transparent";
      return "#" + color.R.ToString("x2") + color.G.ToString("x2") + color.B.ToString("x2");
    }

    public static string ExportBool(bool value)
    {
      return value ? "true" : "false";
    }

    /// <summary>
    /// Same value as ExportBool, but capitalized.
    /// </summary>
    public static string ExportBoolNotSmall(bool value)
    {
      return value ? "True" : "False";
    }

    /// <summary>
    /// Every value except False, including Auto, is written as "True".
    /// </summary>
    public static string ExportBoolNotSmall(AxisEnabled value)
    {
      return ExportBoolNotSmall(value != AxisEnabled.False);
    }

    /// <summary>
    /// Only exactly 90 or 270 counts as a quarter turn; 45 or 180 stays "Horizontal", and both
    /// directions give the same "Rotate270".
    /// </summary>
    public static string ExportAngle(int angle)
    {
      // RDL turns text by writing mode: vertical text for a quarter turn
      return angle == 90 || angle == 270 ? "Rotate270" : "Horizontal";
    }

    /// <summary>
    /// The three dash patterns collapse into "Dashed"; Solid and any unlisted style give "Solid".
    /// </summary>
    public static string ConvertDashStyle(LineStyle style)
    {
      switch (style)
      {
        case LineStyle.Dash:
        case LineStyle.DashDot:
        case LineStyle.DashDotDot:
          return "Dashed";
        case LineStyle.Dot:
          return "Dotted";
        case LineStyle.Double:
          return "Double";
        default:
          return "Solid";
      }
    }

    /// <summary>
    /// Justify maps to "General"; Left and any unlisted value give "Left".
    /// </summary>
    public static string ExportTextAlignment(HorzAlign align)
    {
      switch (align)
      {
        case HorzAlign.Center:
          return "Center";
        case HorzAlign.Right:
          return "Right";
        case HorzAlign.Justify:
          return "General";
        default:
          return "Left";
      }
    }

    public static string ExportVertAlignment(VertAlign align)
    {
      switch (align)
      {
        case VertAlign.Center:
          return "Middle";
        case VertAlign.Bottom:
          return "Bottom";
        default:
          return "Top";
      }
    }

    /// <summary>
    /// Reads only the column of the nine-position ContentAlignment; ExportVertAlignment reads the
    /// row of the same value, so MiddleRight gives "Right" here and "Middle" there.
    /// </summary>
    public static string ExportTextAlignment(ContentAlignment align)
    {
      switch (align)
      {
        case ContentAlignment.TopCenter:
        case ContentAlignment.MiddleCenter:
        case ContentAlignment.BottomCenter:
          return "Center";
        case ContentAlignment.TopRight:
        case ContentAlignment.MiddleRight:
        case ContentAlignment.BottomRight:
          return "Right";
        default:
          return "Left";
      }
    }

    public static string ExportVertAlignment(ContentAlignment align)
    {
      switch (align)
      {
        case ContentAlignment.MiddleLeft:
        case ContentAlignment.MiddleCenter:
        case ContentAlignment.MiddleRight:
          return "Middle";
        case ContentAlignment.BottomLeft:
        case ContentAlignment.BottomCenter:
        case ContentAlignment.BottomRight:
          return "Bottom";
        default:
          return "Top";
      }
    }

    /// <summary>
    /// Normal, CenterImage and any other mode fall to "Clip", which keeps the image unscaled.
    /// </summary>
    public static string ExportSizing(PictureBoxSizeMode mode)
    {
      switch (mode)
      {
        case PictureBoxSizeMode.AutoSize:
          return "AutoSize";
        case PictureBoxSizeMode.StretchImage:
          return "Fit";
        case PictureBoxSizeMode.Zoom:
          return "FitProportional";
        default:
          return "Clip";
      }
    }

    /// <summary>
    /// Unlike ConvertDashStyle, NotSet here means no line, and there is no "Double" case.
    /// </summary>
    public static string ExportChartLineStyle(ChartDashStyle style)
    {
      switch (style)
      {
        case ChartDashStyle.NotSet:
          return "None";
        case ChartDashStyle.Dash:
        case ChartDashStyle.DashDot:
        case ChartDashStyle.DashDotDot:
          return "Dashed";
        case ChartDashStyle.Dot:
          return "Dotted";
        default:
          return "Solid";
      }
    }

    /// <summary>
    /// Only Realistic lighting gives "Perspective"; None and Simplistic give "Orthographic".
    /// </summary>
    public static string ExportChartProjectionMode(LightStyle style)
    {
      return style == LightStyle.Realistic ? "Perspective" : "Orthographic";
    }

    /// <summary>
    /// Stacking and 100% variants lose that detail and keep only the base family. Column,
    /// StackedColumn and any type not listed give "Column".
    /// </summary>
    public static string ExportChartType(SeriesChartType type)
    {
      switch (type)
      {
        case SeriesChartType.Bar:
        case SeriesChartType.StackedBar:
        case SeriesChartType.StackedBar100:
          return "Bar";
        case SeriesChartType.Line:
        case SeriesChartType.Spline:
        case SeriesChartType.StepLine:
          return "Line";
        case SeriesChartType.Pie:
        case SeriesChartType.Doughnut:
          return "Shape";
        case SeriesChartType.Area:
        case SeriesChartType.SplineArea:
        case SeriesChartType.StackedArea:
        case SeriesChartType.StackedArea100:
          return "Area";
        case SeriesChartType.Point:
        case SeriesChartType.Bubble:
          return "Scatter";
        case SeriesChartType.Radar:
        case SeriesChartType.Polar:
          return "Polar";
        case SeriesChartType.Range:
        case SeriesChartType.SplineRange:
          return "Range";
        default:
          return "Column";
      }
    }

    public static string ExportColorPalette(ChartColorPalette palette)
    {
      switch (palette)
      {
        case ChartColorPalette.EarthTones:
          return "EarthTones";
        case ChartColorPalette.Excel:
          return "Excel";
        // The RDL name differs from the enum member in casing.
        case ChartColorPalette.Grayscale:
          return "GrayScale";
        case ChartColorPalette.Light:
          return "Light";
        case ChartColorPalette.Pastel:
          return "Pastel";
        case ChartColorPalette.SemiTransparent:
          return "SemiTransparent";
        case ChartColorPalette.Berry:
          return "Berry";
        case ChartColorPalette.Chocolate:
          return "Chocolate";
        case ChartColorPalette.Fire:
          return "Fire";
        case ChartColorPalette.SeaGreen:
          return "SeaGreen";
        case ChartColorPalette.BrightPastel:
          return "BrightPastel";
        default:
          return "Default";
      }
    }

    public static string ExportGradientStyle(GradientStyle style)
    {
      switch (style)
      {
        case GradientStyle.LeftRight:
          return "LeftRight";
        case GradientStyle.TopBottom:
          return "TopBottom";
        case GradientStyle.Center:
          return "Center";
        case GradientStyle.DiagonalLeft:
          return "DiagonalLeft";
        case GradientStyle.DiagonalRight:
          return "DiagonalRight";
        case GradientStyle.HorizontalCenter:
          return "HorizontalCenter";
        case GradientStyle.VerticalCenter:
          return "VerticalCenter";
        default:
          return "None";
      }
    }

    /// <summary>
    /// Column is not listed because it is the default; Tall and Wide also become "Column".
    /// </summary>
    public static string ExportLegendLayout(LegendStyle style)
    {
      switch (style)
      {
        case LegendStyle.Row:
          return "Row";
        case LegendStyle.Table:
          return "Table";
        default:
          return "Column";
      }
    }

    /// <summary>
    /// Joins the docking side with the position along that side. Top and Bottom read the alignment
    /// left to right, while Left and Right read it top to bottom. For example, Right with Near
    /// gives "RightTop", Top with Far gives "TopRight", and Center gives "TopCenter".
    /// </summary>
    public static string ExportLegendPosition(Docking docking, StringAlignment alignment)
    {
      string side = docking.ToString();
      string place;
      if (docking == Docking.Top || docking == Docking.Bottom)
        place = alignment == StringAlignment.Near ? "Left" : alignment == StringAlignment.Far ? "Right" : "Center";
      else
        place = alignment == StringAlignment.Near ? "Top" : alignment == StringAlignment.Far ? "Bottom" : "Center";
      return side + place;
    }

    /// <summary>
    /// None and any unlisted style give "None".
    /// </summary>
    public static string ExportTickMarkStyle(TickMarkStyle style)
    {
      switch (style)
      {
        case TickMarkStyle.InsideArea:
          return "Inside";
        case TickMarkStyle.OutsideArea:
          return "Outside";
        case TickMarkStyle.AcrossAxis:
          return "Cross";
        default:
          return "None";
      }
    }

    /// <summary>
    /// Near and Far become Left and Right; Center gives "Center".
    /// </summary>
    public static string ExportTitleAlignment(StringAlignment alignment)
    {
      switch (alignment)
      {
        case StringAlignment.Near:
          return "Left";
        case StringAlignment.Far:
          return "Right";
        default:
          return "Center";
      }
    }
  }
}
