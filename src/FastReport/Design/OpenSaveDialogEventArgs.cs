#region Usings


#endregion Usings

namespace FastReport.Design
{
  /// <summary>
  /// Represents event arguments for the dialogs opening/report saving events.
  /// </summary>
  public class OpenSaveDialogEventArgs
  {
    private string fileName;
    private bool cancel;
    private object data;
    private Designer designer;
    private bool isSave;

    /// <summary>
    /// FileName starts as an empty string, not null. Cancel starts false and Data null until a
    /// handler sets them.
    /// </summary>
    internal OpenSaveDialogEventArgs(Designer Designer)
    {
      designer = Designer;
      fileName = "";
    }

    /// <summary>
    /// Gets or sets the filename.
    /// </summary>
    public string FileName
    {
      get { return fileName; }
      set { fileName = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating that the report opening/saving must be cancelled.
    /// </summary>
    public bool Cancel
    {
      get { return cancel; }
      set { cancel = value; }
    }

    /// <summary>
    /// Gets or sets a data to pass from the open/save handler to the report.
    /// </summary>
    /// <remarks>
    /// This property can be used to pass a stream to the report object.<br/><br/>
    /// Example:
    /// <code>
    /// private void designer_SaveReport(object sender, OpenSaveReportEventArgs e)
    /// {
    ///   e.Data = new MemoryStream();
    /// }
    /// 
    /// private void designer_OpenReport(object sender, OpenSaveReportEventArgs e)
    /// {
    ///   if (!e.Report.IsAncestor)
    ///     e.Report.Load(e.Data as Stream);  
    /// }
    /// </code>
    /// </remarks>
    public object Data
    {
      get { return data; }
      set { data = value; }
    }

    /// <summary>
    /// Gets the <see cref="FastReport.Design.Designer"/> object.
    /// </summary>
    /// <remarks>
    /// You can access the main form (casting this object to the <b>Form</b>) or the
    /// report being designed (via the <b>ActiveReport</b> property).
    /// </remarks>
    public Designer Designer
    {
      get { return designer; }
    }

    /// <summary>
    /// Internal, so handlers can neither read nor change whether this is a save or an open.
    /// </summary>
    internal bool IsSave
    {
      get { return isSave; }
      set { isSave = value; }
    }
  }
}
