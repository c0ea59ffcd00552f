using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace FastReport.Export
{
  /// <summary>Helpers of the exports (the PDF export adds its own members in another part).</summary>
  public static partial class ExportUtils
  {
    private static readonly NumberFormatInfo invariantNumbers = CultureInfo.InvariantCulture.NumberFormat;

    /// <summary>A number rounded to two decimals with "." and no group separator.</summary>
    public static string GetStr(float value)
    {
      return Math.Round(value, 2).ToString(invariantNumbers);
    }

    /// <summary>True when the whole text is a number written in the given culture (group separators allowed).</summary>
    public static bool TryParseCellText(string text, CultureInfo culture, out decimal value)
    {
      value = 0;
      if (string.IsNullOrWhiteSpace(text))
        return false;
      return decimal.TryParse(text.Trim(), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint |
        NumberStyles.AllowThousands, culture, out value);
    }

    /// <summary>The text without the characters XML 1.0 does not allow (value is the cell's value; the text is what is kept).</summary>
    public static string RemoveInvalidXmlChars(string text, object value)
    {
      if (text == null)
        return "";
      StringBuilder sb = new StringBuilder(text.Length);
      foreach (char c in text)
      {
        if (c == '\t' || c == '\n' || c == '\r' || (c >= 0x20 && c <= 0xD7FF) || (c >= 0xE000 && c <= 0xFFFD) || char.IsSurrogate(c))
          sb.Append(c);
      }
      return sb.ToString();
    }

    /// <summary>The text with "\r\n" made "\n" and, when htmlTags is set, the HTML tags removed and entities decoded.</summary>
    public static string PrepareText(string text, bool htmlTags)
    {
      if (text == null)
        return "";
      text = text.Replace("\r\n", "\n");
      if (htmlTags)
      {
        text = Regex.Replace(text, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
        text = Regex.Replace(text, "<[^>]*>", "");
        text = System.Net.WebUtility.HtmlDecode(text);
      }
      return text;
    }
  }
}
