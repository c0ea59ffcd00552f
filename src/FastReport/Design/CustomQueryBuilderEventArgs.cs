#region Usings


#endregion Usings

namespace FastReport.Design
{
  /// <summary>
  /// Represents event arguments for the <b>DesignerCustomQueryBuilder</b> event.
  /// </summary>
  public class CustomQueryBuilderEventArgs
  {
    FastReport.Data.DataConnectionBase connection;
    string sql;

    /// <summary>
    /// SQL is the only writable value; a handler can replace it, while Connection stays fixed.
    /// </summary>
    internal CustomQueryBuilderEventArgs(FastReport.Data.DataConnectionBase connection, string sql)
    {
      this.connection = connection;
      this.sql = sql;
    }

    /// <summary>
    /// Gets the connection.
    /// </summary>
    public FastReport.Data.DataConnectionBase Connection
    {
      get { return connection; }
    }

    /// <summary>
    /// Gets or sets the SQL string.
    /// </summary>
    public string SQL
    {
      get { return sql; }
      set { sql = value; }
    }
  }
}
