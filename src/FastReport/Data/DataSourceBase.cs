using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using FastReport.Utils;

namespace FastReport.Data
{
  /// <summary>
  /// A source of data rows with columns; it walks its rows one by one (First, Next, HasMoreRows).
  /// </summary>
  public abstract partial class DataSourceBase : DataComponentBase
  {
    private ColumnCollection columns;
    private int currentRowNo;

    [Browsable(false)]
    public ColumnCollection Columns
    {
      get { return columns; }
    }

    /// <summary>The number of rows (after Init).</summary>
    [Browsable(false)]
    public abstract int RowCount { get; }

    /// <summary>The index of the current row.</summary>
    [Browsable(false)]
    public int CurrentRowNo
    {
      get { return currentRowNo; }
      set { currentRowNo = value; }
    }

    [Browsable(false)]
    public bool HasMoreRows
    {
      get { return currentRowNo < RowCount; }
    }

    protected DataSourceBase()
    {
      columns = new ColumnCollection(this);
    }

    /// <summary>Loads the rows (and the columns if there are none yet).</summary>
    public abstract void Init();

    /// <summary>The value of a column in the current row.</summary>
    public abstract object GetValue(Column column);

    public void First()
    {
      currentRowNo = 0;
    }

    public void Next()
    {
      currentRowNo++;
    }

    /// <summary>The value of the named column (by alias or name) in the current row.</summary>
    public object this[string column]
    {
      get
      {
        Column c = columns.FindByAlias(column) ?? columns.FindByName(column);
        if (c == null)
          throw new ArgumentException("Column not found: " + Alias + "." + column);
        return GetValue(c);
      }
    }

    internal override FRCollectionBase ChildList
    {
      get { return columns; }
    }

    public override bool CanContain(Base child)
    {
      return child is Column;
    }
  }

  /// <summary>A data source over a DataTable: one registered by the application or one filled by its connection.</summary>
  public partial class TableDataSource : DataSourceBase
  {
    private DataTable table;

    /// <summary>The name of the table in its connection's data.</summary>
    public string TableName { get; set; } = "";

    [Browsable(false)]
    public DataTable Table
    {
      get { return table; }
      set { table = value; }
    }

    [Browsable(false)]
    public DataConnectionBase Connection
    {
      get { return Parent as DataConnectionBase; }
    }

    public override int RowCount
    {
      get { return table == null ? 0 : table.Rows.Count; }
    }

    public override void Init()
    {
      if (table == null && Connection != null)
        Connection.FillTable(this);
      if (table == null)
      {
        Report report = Report;
        if (report != null)
          table = report.GetRegisteredTable(TableName != "" ? TableName : Name);
      }
      if (table == null)
        throw new InvalidOperationException("No data for the data source " + Alias);
      if (Columns.Count == 0)
        CreateColumns();
      First();
    }

    /// <summary>Adds a column for each column of the table.</summary>
    public void CreateColumns()
    {
      foreach (DataColumn dc in table.Columns)
      {
        Column c = new Column();
        c.Name = dc.ColumnName;
        c.DataType = dc.DataType;
        Columns.Add(c);
      }
    }

    public override object GetValue(Column column)
    {
      if (table == null || CurrentRowNo >= table.Rows.Count)
        return null;
      return table.Rows[CurrentRowNo][column.Name];
    }
  }
}
