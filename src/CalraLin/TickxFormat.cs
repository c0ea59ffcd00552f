/*
 * Carries the settings for formatting one value. By default it uses the locale, two decimal
 * digits, a point and comma as separators, the euro and percent symbols, and the texts "True" and
 * "False".
 */
namespace CalraLin {
public sealed class TickxFormat {
    public TickxFormatKind Kind; public bool UseLocale;
    public int DecimalDigits; public string DecimalSeparator; public string GroupSeparator;
    public string CurrencySymbol; public string PercentSymbol; public int PositivePattern;
    public int NegativePattern; public string Format; public string TrueText;
    public string FalseText;
    public TickxFormat() { UseLocale = true; DecimalDigits = 2;
        DecimalSeparator = "."; GroupSeparator = ","; CurrencySymbol = "€";
        PercentSymbol = "%"; TrueText = "True"; FalseText = "False"; }
}
}
