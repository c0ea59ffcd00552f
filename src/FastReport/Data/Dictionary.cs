/*
 * Holds the report's data in four collections owned by the dictionary, and files each added child
 * into one of them by its type. FindDataSource walks AllObjects, matching alias or name.
 * RegisterData reuses a found table source or creates one in the registered list, then attaches
 * the application's table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using FastReport.Utils;

namespace FastReport.Data
{
  /// <summary>The report's data: connections, registered data sources, parameters and totals.</summary>
  public partial class Dictionary : Base
  {
    private FRCollectionBase connections;
    private FRCollectionBase dataSources;
    private FRCollectionBase parameters;
    private FRCollectionBase totals;

    [Browsable(false)]
    public FRCollectionBase Connections
    {
      get { return connections; }
    }

    /// <summary>Data sources registered by the application (not those of connections).</summary>
    [Browsable(false)]
    public FRCollectionBase DataSources
    {
      get { return dataSources; }
    }

    [Browsable(false)]
    public FRCollectionBase Parameters
    {
      get { return parameters; }
    }

    [Browsable(false)]
    public FRCollectionBase Totals
    {
      get { return totals; }
    }

    public Dictionary()
    {
      connections = new FRCollectionBase(this);
      dataSources = new FRCollectionBase(this);
      parameters = new FRCollectionBase(this);
      totals = new FRCollectionBase(this);
    }

    /// <summary>Finds a data source (of a connection or registered) by alias or name.</summary>
    public DataSourceBase FindDataSource(string alias)
    {
      foreach (Base c in AllObjects)
      {
        DataSourceBase ds = c as DataSourceBase;
        // Matching the name as well lets a source whose alias was changed still be found by its
        // name; the first match found is returned.
        if (ds != null && (ds.Alias == alias || ds.Name == alias))
          return ds;
      }
      return null;
    }

    public Parameter FindParameter(string name)
    {
      return parameters.FindByName(name) as Parameter;
    }

    public Total FindTotal(string name)
    {
      return totals.FindByName(name) as Total;
    }

    /// <summary>Registers a table of the application as a data source of that name.</summary>
    public TableDataSource RegisterData(DataTable table, string name)
    {
      // A match that is not a TableDataSource gives null here, so a new source with the same name
      // is created.
      TableDataSource ds = FindDataSource(name) as TableDataSource;
      if (ds == null)
      {
        ds = new TableDataSource();
        ds.Name = name;
        ds.TableName = name;
        dataSources.Add(ds);
      }
      ds.Table = table;
      // Existing columns are kept, so registering a table with a different layout under the same
      // name does not rebuild them.
      if (ds.Columns.Count == 0)
        ds.CreateColumns();
      return ds;
    }

    public override void GetChildObjects(ObjectCollection list)
    {
      // Children are listed connections first, then registered sources, parameters and totals.
      foreach (Base c in connections) list.Add(c);
      foreach (Base c in dataSources) list.Add(c);
      foreach (Base c in parameters) list.Add(c);
      foreach (Base c in totals) list.Add(c);
    }

    public override bool CanContain(Base child)
    {
      return child is DataConnectionBase || child is DataSourceBase || child is Parameter || child is Total;
    }

    public override void AddChild(Base child)
    {
      // The tests run in this order, so a child goes into the first collection whose type it
      // matches; a child of no listed type is not added.
      if (child is DataConnectionBase) connections.Add(child);
      else if (child is DataSourceBase) dataSources.Add(child);
      else if (child is Parameter) parameters.Add(child);
      else if (child is Total) totals.Add(child);
    }

    public override void RemoveChild(Base child)
    {
      connections.Remove(child);
      dataSources.Remove(child);
      parameters.Remove(child);
      totals.Remove(child);
    }
  }
}
