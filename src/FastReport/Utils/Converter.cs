using System;
using System.ComponentModel;

namespace FastReport.Utils
{
  /// <summary>Turns values into the texts shown in the screens and back, through type converters.</summary>
  public static class Converter
  {
    /// <summary>The value's text by its type's converter, culture-independent (a font gives "Arial, 10pt").</summary>
    public static string ToString(object value)
    {
      if (value == null)
        return "";
      return TypeDescriptor.GetConverter(value).ConvertToInvariantString(value);
    }

    /// <summary>The value's text by the given converter type (e.g. a size in the user's page units).</summary>
    public static string ToString(object value, Type converterType)
    {
      TypeConverter converter = (TypeConverter)Activator.CreateInstance(converterType);
      return converter.ConvertToString(value);
    }

    /// <summary>The value of a text by the given converter type.</summary>
    public static object FromString(string value, Type converterType)
    {
      TypeConverter converter = (TypeConverter)Activator.CreateInstance(converterType);
      return converter.ConvertFromString(value);
    }

    /// <summary>Rounds a value to the given number of decimals.</summary>
    public static float DecreasePrecision(float value, int precision)
    {
      return (float)Math.Round(value, precision);
    }
  }
}
