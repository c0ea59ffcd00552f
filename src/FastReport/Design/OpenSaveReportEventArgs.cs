#region Usings


#endregion Usings

namespace FastReport.Design
{
  /// <summary>
  /// Represents event arguments for the report saving event.
  /// </summary>
  public class OpenSaveReportEventArgs
  {
    private Report report;
    private string fileName = "";
    private object data;
    private bool isSave;

    /// <summary>
    /// All values are read-only after construction. The empty default for fileName is overwritten
    /// here, so a null argument gives a null FileName.
    /// </summary>
    internal OpenSaveReportEventArgs(Report report, string fileName, object data, bool isSave)
    {
      this.report = report;
      this.fileName = fileName;
      this.data = data;
      this.isSave = isSave;
    }

    /// <summary>
    /// Gets a reference to the report loaded.
    /// </summary>
    public Report Report
    {
      get { return report; }
    }

    /// <summary>
    /// Gets a filename of the report.
    /// </summary>
    public string FileName
    {
      get { return fileName; }
    }

    /// <summary>
    /// Gets an optional data that was passed from the report opening/saving dialog.
    /// </summary>
    public object Data
    {
      get { return data; }
    }

    /// <summary>
    /// Internal and get-only: handlers cannot see it, and nothing changes it after construction.
    /// </summary>
    internal bool IsSave
    {
      get { return isSave; }
    }
  }
}
