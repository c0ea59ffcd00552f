using System;
using System.Globalization;
using FastReport.Utils;

namespace FastReport.Format
{
  /// <summary>The display format of a value in a text object.</summary>
  [NestedProperties]
  public abstract class FormatBase
  {
    public abstract FormatBase Clone();

    /// <summary>Formats a value to text; null or DBNull give "".</summary>
    public abstract string FormatValue(object value);

    /// <summary>A sample of the format, shown in the format editor.</summary>
    public abstract string GetSampleValue();


    internal static bool IsEmpty(object value)
    {
      return value == null || value is DBNull;
    }
  }

  /// <summary>Values shown as they are.</summary>
  public class GeneralFormat : FormatBase
  {
    public override FormatBase Clone()
    {
      return new GeneralFormat();
    }

    public override string FormatValue(object value)
    {
      return IsEmpty(value) ? "" : value.ToString();
    }

    public override string GetSampleValue()
    {
      return "";
    }
  }

  /// <summary>Text with a .NET format string, e.g. "{0:0.00}" pattern "0.00".</summary>
  public class CustomFormat : FormatBase
  {
    public string Format { get; set; } = "G";

    public override FormatBase Clone()
    {
      return new CustomFormat { Format = Format };
    }

    public override string FormatValue(object value)
    {
      if (IsEmpty(value))
        return "";
      return String.Format("{0:" + Format + "}", value);
    }

    public override string GetSampleValue()
    {
      return "";
    }
  }

  /// <summary>A date, with a .NET date format string.</summary>
  public class DateFormat : CustomFormat
  {
    public DateFormat()
    {
      Format = "d";
    }

    public override FormatBase Clone()
    {
      return new DateFormat { Format = Format };
    }

    public override string GetSampleValue()
    {
      return FormatValue(new DateTime(2007, 11, 30, 13, 30, 0));
    }
  }

  /// <summary>A time, with a .NET date format string.</summary>
  public class TimeFormat : CustomFormat
  {
    public TimeFormat()
    {
      Format = "t";
    }

    public override FormatBase Clone()
    {
      return new TimeFormat { Format = Format };
    }

    public override string GetSampleValue()
    {
      return FormatValue(new DateTime(2007, 11, 30, 13, 30, 0));
    }
  }

  /// <summary>Booleans shown as two texts.</summary>
  public class BooleanFormat : FormatBase
  {
    public string FalseText { get; set; } = "False";
    public string TrueText { get; set; } = "True";

    public override FormatBase Clone()
    {
      return new BooleanFormat { FalseText = FalseText, TrueText = TrueText };
    }

    public override string FormatValue(object value)
    {
      if (IsEmpty(value))
        return "";
      if (value is bool)
        return (bool)value ? TrueText : FalseText;
      return value.ToString();
    }

    public override string GetSampleValue()
    {
      return FormatValue(false);
    }
  }
}
