using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using FastReport.Data.ConnectionEditors;
using FastReport.Utils;

namespace FastReport.Data
{
  /// <summary>
  /// A connection to outside data: from its connection string it fills a DataSet, whose tables
  /// become the connection's table data sources.
  /// </summary>
  public abstract partial class DataConnectionBase : DataComponentBase
  {
    private DataSet dataSet;
    private FRCollectionBase tables;

    public string ConnectionString { get; set; } = "";

    /// <summary>Ask the user for login details before connecting.</summary>
    public bool LoginPrompt { get; set; }

    /// <summary>The table data sources of the connection.</summary>
    [Browsable(false)]
    public FRCollectionBase Tables
    {
      get { return tables; }
    }

    /// <summary>The data read through the connection (read at first use).</summary>
    [Browsable(false)]
    public DataSet DataSet
    {
      get
      {
        if (dataSet == null)
        {
          dataSet = new DataSet();
          FillDataSet(dataSet);
        }
        return dataSet;
      }
    }

    protected DataConnectionBase()
    {
      tables = new FRCollectionBase(this);
    }

    /// <summary>Reads all the connection's data into the data set.</summary>
    protected abstract void FillDataSet(DataSet dataSet);

    /// <summary>The editor of the connection string shown by the connection form.</summary>
    public abstract ConnectionEditorBase GetEditor();

    /// <summary>Tries the connection; throws when it can't be made.</summary>
    public virtual void TestConnection()
    {
      using (DataSet ds = new DataSet())
        FillDataSet(ds);
    }

    /// <summary>The names of the tables the connection offers.</summary>
    public string[] GetTableNames()
    {
      List<string> result = new List<string>();
      foreach (DataTable t in DataSet.Tables)
        result.Add(t.TableName);
      return result.ToArray();
    }

    /// <summary>Adds a table data source for each table not yet added.</summary>
    public void CreateAllTables()
    {
      foreach (string name in GetTableNames())
      {
        bool found = false;
        foreach (TableDataSource t in tables)
          if (t.TableName == name)
            found = true;
        if (found)
          continue;
        TableDataSource source = new TableDataSource();
        source.TableName = name;
        source.Name = name;
        source.Table = DataSet.Tables[name];
        source.CreateColumns();
        tables.Add(source);
      }
    }

    /// <summary>Gives the data source its table.</summary>
    public virtual void FillTable(TableDataSource source)
    {
      source.Table = DataSet.Tables[source.TableName];
    }

    /// <summary>Drops the data read, so that it is read again at next use.</summary>
    public void Close()
    {
      if (dataSet != null)
        dataSet.Dispose();
      dataSet = null;
    }

    internal override FRCollectionBase ChildList
    {
      get { return tables; }
    }

    public override bool CanContain(Base child)
    {
      return child is TableDataSource;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        Close();
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// A connection to an XML file (as written by DataSet.WriteXml, with or without schema).
  /// Connection string: "XmlFile=path".
  /// </summary>
  public partial class XmlDataConnection : DataConnectionBase
  {
    /// <summary>The file named in the connection string.</summary>
    [Browsable(false)]
    public string XmlFile
    {
      get
      {
        System.Data.Common.DbConnectionStringBuilder builder = new System.Data.Common.DbConnectionStringBuilder();
        builder.ConnectionString = ConnectionString;
        object value;
        return builder.TryGetValue("XmlFile", out value) ? (string)value : "";
      }
      set
      {
        System.Data.Common.DbConnectionStringBuilder builder = new System.Data.Common.DbConnectionStringBuilder();
        builder["XmlFile"] = value;
        ConnectionString = builder.ConnectionString;
      }
    }

    protected override void FillDataSet(DataSet dataSet)
    {
      string file = XmlFile;
      if (file == "")
        throw new InvalidOperationException("The connection names no XML file");
      dataSet.ReadXml(file);
    }

    public override ConnectionEditorBase GetEditor()
    {
      return new XmlConnectionEditor();
    }
  }
}
