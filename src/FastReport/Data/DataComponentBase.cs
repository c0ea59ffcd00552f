using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using FastReport.Utils;

namespace FastReport.Data
{
  /// <summary>A data element of the report dictionary: a name, an alias shown to the user, enabled or not.</summary>
  public abstract partial class DataComponentBase : Base
  {
    private string alias = "";

    /// <summary>The name shown to the user and used in expressions; the name when empty.</summary>
    public string Alias
    {
      get { return alias == "" ? Name : alias; }
      set { alias = value == Name ? "" : (value ?? ""); }
    }

    public bool Enabled { get; set; } = true;
  }

  /// <summary>A column of a data source.</summary>
  public partial class Column : DataComponentBase
  {
    /// <summary>The type of the column's values.</summary>
    [Browsable(false)]
    public Type DataType { get; set; } = typeof(string);

    /// <summary>The type name, as stored in the report file.</summary>
    public string DataTypeName
    {
      get { return DataType == null ? "" : DataType.FullName; }
      set { DataType = string.IsNullOrEmpty(value) ? typeof(string) : (Type.GetType(value) ?? typeof(string)); }
    }

    /// <summary>The value of the column in the current row of its data source.</summary>
    [Browsable(false)]
    public object Value
    {
      get
      {
        DataSourceBase ds = Parent as DataSourceBase;
        return ds == null ? null : ds.GetValue(this);
      }
    }
  }

  /// <summary>The columns of a data source.</summary>
  public class ColumnCollection : FRCollectionBase
  {
    public Column this[int index]
    {
      get { return List[index] as Column; }
      set { List[index] = value; }
    }

    public ColumnCollection(Base owner) : base(owner)
    {
    }

    public new Column FindByName(string name)
    {
      return base.FindByName(name) as Column;
    }

    public Column FindByAlias(string alias)
    {
      foreach (Column c in this)
        if (c.Alias == alias)
          return c;
      return null;
    }
  }

  /// <summary>A report parameter: a named value (or an expression) that text objects show as [Name].</summary>
  public partial class Parameter : Base
  {
    [Browsable(false)]
    public Type DataType { get; set; } = typeof(string);

    public string DataTypeName
    {
      get { return DataType == null ? "" : DataType.FullName; }
      set { DataType = string.IsNullOrEmpty(value) ? typeof(string) : (Type.GetType(value) ?? typeof(string)); }
    }

    /// <summary>The value; not stored in the report file.</summary>
    [Browsable(false)]
    public object Value { get; set; }

    public Parameter()
    {
    }

    public Parameter(string name)
    {
      Name = name;
    }
  }

  /// <summary>A value the engine provides (date, page number...), listed with the parameters.</summary>
  public partial class SystemVariable : Parameter
  {
  }

  /// <summary>Kind of a total.</summary>
  public enum TotalType { Sum, Min, Max, Avg, Count }

  /// <summary>A total of an expression over the rows of a data band (kept in the dictionary; not calculated by the plain engine).</summary>
  public partial class Total : Base
  {
    public TotalType TotalType { get; set; }
    public string Expression { get; set; } = "";
    [Browsable(false)]
    public object Value { get; set; }
  }
}
