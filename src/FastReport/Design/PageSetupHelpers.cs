using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;

namespace FastReport.TypeConverters
{
  /// <summary>
  /// Converts a paper size or margin (in millimeters) to text in millimeters ("210 mm") and back; the text may
  /// give another unit: "21 cm", "8.27 in".
  /// </summary>
  public class PaperConverter : TypeConverter
  {
    /// <inheritdoc/>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    /// <inheritdoc/>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      string text = (value as string ?? "").Trim().ToLowerInvariant();
      float factor = 1;
      if (text.EndsWith("mm"))
        text = text.Substring(0, text.Length - 2);
      else if (text.EndsWith("cm"))
      {
        factor = 10;
        text = text.Substring(0, text.Length - 2);
      }
      else if (text.EndsWith("in"))
      {
        factor = 25.4f;
        text = text.Substring(0, text.Length - 2);
      }
      text = text.Trim().Replace(',', '.');
      return float.Parse(text, CultureInfo.InvariantCulture) * factor;
    }

    /// <inheritdoc/>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string) && value is float)
        return ((float)Math.Round((float)value, 1)).ToString(CultureInfo.InvariantCulture) + " mm";
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}

namespace FastReport.Utils
{
  /// <summary>
  /// Gives the program's art by name. The art is missing: a bitmap is a blank placeholder, a stream is empty.
  /// </summary>
  public static class ResourceLoader
  {
    /// <summary>Gets a blank placeholder bitmap.</summary>
    public static Bitmap GetBitmap(string name)
    {
      return new Bitmap(64, 64);
    }

    /// <summary>Gets the embedded resource of the given name, or null when there is none.</summary>
    public static Stream GetStream(string name)
    {
      return typeof(ResourceLoader).Assembly.GetManifestResourceStream(name);
    }
  }
}
