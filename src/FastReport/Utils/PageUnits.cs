namespace FastReport.Utils
{
  /// <summary>The units of length the designer shows sizes in (see <see cref="Units"/> for their size in pixels).</summary>
  public enum PageUnits
  {
    Millimeters,
    Centimeters,
    Inches,
    HundrethsOfInch
  }
}
