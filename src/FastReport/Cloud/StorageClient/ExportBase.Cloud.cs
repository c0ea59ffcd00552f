namespace FastReport.Export
{
  public abstract partial class ExportBase
  {
    /// <summary>The file extension of the export's file filter (e.g. ".xls"); "" when it names none.</summary>
    internal string GetFileExtension()
    {
      string filter = GetFileFilter();
      int i = filter.LastIndexOf("*.");
      return i >= 0 ? filter.Substring(i + 1) : "";
    }
  }
}
