/*
 * Number formats build a .NET standard format string from Specifier plus a digit count, for
 * example "N2", "C2" or "P2". They format with a NumberFormatInfo cloned from the current culture.
 * When UseLocale is false, that copy is overwritten with this object's digits, separators and
 * patterns. Subclasses change only Specifier, SetPatterns, GetLocaleDigits and Assign. Clone
 * creates the runtime type and then calls the virtual Assign, so subclass settings are copied as
 * well.
 */
using System;
using System.Globalization;

namespace FastReport.Format
{
  /// <summary>A number with digits, separators and a negative pattern (that of NumberFormatInfo).</summary>
  public class NumberFormat : FormatBase
  {
    /// <summary>Take the separators and patterns from the current culture instead of these properties.</summary>
    public bool UseLocale { get; set; } = true;
    public int DecimalDigits { get; set; } = 2;
    public string DecimalSeparator { get; set; } = ".";
    public string GroupSeparator { get; set; } = ",";
    public int NegativePattern { get; set; } = 1;

    public override FormatBase Clone()
    {
      // Creating GetType() makes a CurrencyFormat clone as a CurrencyFormat. This needs a
      // parameterless constructor, and Assign then overwrites the constructor's defaults.
      NumberFormat result = (NumberFormat)Activator.CreateInstance(GetType());
      result.Assign(this);
      return result;
    }

    protected virtual void Assign(NumberFormat source)
    {
      UseLocale = source.UseLocale;
      DecimalDigits = source.DecimalDigits;
      DecimalSeparator = source.DecimalSeparator;
      GroupSeparator = source.GroupSeparator;
      NegativePattern = source.NegativePattern;
    }

    protected NumberFormatInfo GetInfo()
    {
      // Cloning gives a writable copy, so the culture's own settings stay unchanged.
      NumberFormatInfo info = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
      if (!UseLocale)
      {
        info.NumberDecimalDigits = info.CurrencyDecimalDigits = info.PercentDecimalDigits = DecimalDigits;
        info.NumberDecimalSeparator = info.CurrencyDecimalSeparator = info.PercentDecimalSeparator = DecimalSeparator;
        info.NumberGroupSeparator = info.CurrencyGroupSeparator = info.PercentGroupSeparator = GroupSeparator;
        // NumberFormatInfo pattern setters throw ArgumentOutOfRangeException for values outside
        // their ranges. NumberNegativePattern, for example, accepts only 0..4.
        SetPatterns(info);
      }
      return info;
    }

    protected virtual void SetPatterns(NumberFormatInfo info)
    {
      info.NumberNegativePattern = NegativePattern;
    }

    protected virtual string Specifier
    {
      get { return "N"; }
    }

    public override string FormatValue(object value)
    {
      if (IsEmpty(value))
        return "";
      // Strings are returned as they are, without being parsed.
      if (value is string)
        return (string)value;
      NumberFormatInfo info = GetInfo();
      int digits = UseLocale ? GetLocaleDigits(info) : DecimalDigits;
      // Example: with UseLocale false, DecimalDigits 2 and NegativePattern 1 ("-n"), the value
      // -12345 formats with "{0:N2}" as "-12,345.00".
      return String.Format(info, "{0:" + Specifier + digits.ToString() + "}", value);
    }

    protected virtual int GetLocaleDigits(NumberFormatInfo info)
    {
      return info.NumberDecimalDigits;
    }

    public override string GetSampleValue()
    {
      // A negative sample shows the negative pattern in the editor.
      return FormatValue(-12345f);
    }
  }

  /// <summary>A money amount.</summary>
  public class CurrencyFormat : NumberFormat
  {
    public string CurrencySymbol { get; set; } = "$";
    public int PositivePattern { get; set; }

    public CurrencyFormat()
    {
      // Currency negative pattern 0 is "($n)". With the defaults and UseLocale false, -12345 gives
      // "($12,345.00)".
      NegativePattern = 0;
    }

    protected override void Assign(NumberFormat source)
    {
      base.Assign(source);
      // The cast expects a CurrencyFormat, which Clone supplies because it creates the same
      // runtime type.
      CurrencyFormat c = (CurrencyFormat)source;
      CurrencySymbol = c.CurrencySymbol;
      PositivePattern = c.PositivePattern;
    }

    protected override void SetPatterns(NumberFormatInfo info)
    {
      info.CurrencySymbol = CurrencySymbol;
      // CurrencyPositivePattern accepts 0..3 and CurrencyNegativePattern accepts 0..15.
      info.CurrencyPositivePattern = PositivePattern;
      info.CurrencyNegativePattern = NegativePattern;
    }

    protected override string Specifier
    {
      get { return "C"; }
    }

    protected override int GetLocaleDigits(NumberFormatInfo info)
    {
      return info.CurrencyDecimalDigits;
    }
  }

  /// <summary>A share shown as a percent (0.5 gives 50%).</summary>
  public class PercentFormat : NumberFormat
  {
    public string PercentSymbol { get; set; } = "%";
    /// <summary>
    /// Percent positive pattern 1 is "n%". The inherited NegativePattern 1 gives "-n%".
    /// </summary>
    public int PositivePattern { get; set; } = 1;

    protected override void Assign(NumberFormat source)
    {
      base.Assign(source);
      PercentFormat p = (PercentFormat)source;
      PercentSymbol = p.PercentSymbol;
      PositivePattern = p.PositivePattern;
    }

    protected override void SetPatterns(NumberFormatInfo info)
    {
      info.PercentSymbol = PercentSymbol;
      info.PercentPositivePattern = PositivePattern;
      info.PercentNegativePattern = NegativePattern;
    }

    protected override string Specifier
    {
      get { return "P"; }
    }

    protected override int GetLocaleDigits(NumberFormatInfo info)
    {
      return info.PercentDecimalDigits;
    }

    public override string GetSampleValue()
    {
      // The "P" specifier multiplies by 100, so 1.23 with two digits shows as "123.00%".
      return FormatValue(1.23f);
    }
  }
}
