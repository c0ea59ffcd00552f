#region Usings


#endregion Usings

namespace FastReport.Design
{
  /// <summary>
  /// Represents event arguments for the report loaded event.
  /// </summary>
  public class ReportLoadedEventArgs
  {
    private Report report;

    /// <summary>
    /// Only designer code can create this. Handlers get the report through the read-only Report
    /// property.
    /// </summary>
    internal ReportLoadedEventArgs(Report report)
    {
      this.report = report;
    }

    /// <summary>
    /// Gets a reference to the report loaded.
    /// </summary>
    public Report Report
    {
      get { return report; }
    }
  }
}
