#region Usings

using System;

#endregion Usings

namespace FastReport.Design
{
  /// <summary>
  /// Represents event arguments for the object inserted event.
  /// </summary>
  public class ObjectInsertedEventArgs
  {
    private Base obj;
    private InsertFrom from;

    /// <summary>
    /// Both values are fixed at construction; handlers read InsertSource to learn where the insert
    /// came from.
    /// </summary>
    internal ObjectInsertedEventArgs(Base obj, InsertFrom from)
    {
      this.obj = obj;
      this.from = from;
    }

    /// <summary>
    /// Gets the object inserted.
    /// </summary>
    /// <remarks>
    /// In <b>ControlDesigned</b> event handler, you can cast this property to the
    /// <b>ReportComponentBase</b> type to access the control itself.
    /// </remarks>
    public Base Object
    {
      get { return obj; }
    }

    /// <summary>
    /// Gets the source that committed an insert action.
    /// </summary>
    public InsertFrom InsertSource
    {
      get { return from; }
    }
  }
}
