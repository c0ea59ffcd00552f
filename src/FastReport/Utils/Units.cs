namespace FastReport.Utils
{
  /// <summary>The size of one unit of length in screen pixels (96 per inch).</summary>
  public static class Units
  {
    public const float Millimeters = 3.78f;
    public const float Centimeters = 37.8f;
    public const float Inches = 96f;
    public const float TenthsOfInch = 9.6f;
    public const float HundrethsOfInch = 0.96f;
  }
}
