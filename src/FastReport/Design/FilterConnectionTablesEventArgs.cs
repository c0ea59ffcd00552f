#region Usings


#endregion Usings

namespace FastReport.Design
{
  /// <summary>
  /// Represents event arguments for the <b>DesignerFilterConnectionTables</b> event.
  /// </summary>
  public class FilterConnectionTablesEventArgs
  {
    FastReport.Data.DataConnectionBase connection;
    string tableName;
    bool skip;

    /// <summary>
    /// Skip starts false, so every table is kept unless a handler sets Skip for it.
    /// </summary>
    internal FilterConnectionTablesEventArgs(FastReport.Data.DataConnectionBase connection, string tableName)
    {
      this.connection = connection;
      this.tableName = tableName;
    }

    /// <summary>
    /// Gets the connection.
    /// </summary>
    public FastReport.Data.DataConnectionBase Connection
    {
      get { return connection; }
    }

    /// <summary>
    /// Gets the table name.
    /// </summary>
    public string TableName
    {
      get { return tableName; }
    }

    /// <summary>
    /// Gets or sets the value indicating that this table must be skipped.
    /// </summary>
    public bool Skip
    {
      get { return skip; }
      set { skip = value; }
    }
  }
}
