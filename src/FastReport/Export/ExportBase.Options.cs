namespace FastReport.Export
{
  public abstract partial class ExportBase
  {
    /// <summary>The "open the file after export" choice of the export dialog.</summary>
    public bool OpenAfterExport { get; set; }
  }
}
