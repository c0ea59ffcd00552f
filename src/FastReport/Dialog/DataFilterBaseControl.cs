using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using FastReport.Data;
using FastReport.Utils;

namespace FastReport.Dialog
{
  /// <summary>
  /// Base of the controls that let the user pick values of a data column (<see cref="DataColumn"/>,
  /// "Source.Column"): the values are read from the report's data source, the picked ones are the filter value.
  /// </summary>
  public abstract class DataFilterBaseControl : ReportComponentBase
  {
    private Control control;

    /// <summary>Occurs when the user changes the picked values.</summary>
    public event EventHandler FilterChanged;

    /// <summary>The WinForms control that shows this object.</summary>
    [Browsable(false)]
    public Control Control
    {
      get { return control; }
      protected set
      {
        control = value;
        control.Bounds = new System.Drawing.Rectangle((int)Left, (int)Top, (int)Width, (int)Height);
      }
    }

    /// <summary>The data column whose values are listed, as "Source.Column".</summary>
    [Category("Data")]
    public string DataColumn { get; set; } = "";

    /// <summary>Fill the list from the data column when the control is shown.</summary>
    [DefaultValue(true)]
    public bool AutoFill { get; set; } = true;

    /// <summary>Filter the data source by the picked values.</summary>
    [DefaultValue(true)]
    public bool AutoFilter { get; set; } = true;

    /// <summary>The picked values.</summary>
    [Browsable(false)]
    public object Value
    {
      get { return GetValue(); }
    }

    public override float Width
    {
      get { return base.Width; }
      set
      {
        base.Width = value;
        if (control != null)
          control.Width = (int)value;
      }
    }

    public override float Height
    {
      get { return base.Height; }
      set
      {
        base.Height = value;
        if (control != null)
          control.Height = (int)value;
      }
    }

    /// <summary>Lists the values of the data column named by <see cref="DataColumn"/>.</summary>
    /// <exception cref="InvalidOperationException">The data source or column is not in the report.</exception>
    public void FillData()
    {
      int dot = DataColumn.LastIndexOf('.');
      DataSourceBase ds = dot < 0 || Report == null ? null : Report.Dictionary.FindDataSource(DataColumn.Substring(0, dot));
      Column column = ds == null ? null : (ds.Columns.FindByAlias(DataColumn.Substring(dot + 1)) ?? ds.Columns.FindByName(DataColumn.Substring(dot + 1)));
      if (column == null)
        throw new InvalidOperationException("Data column not found: " + DataColumn);
      FillData(ds, column);
    }

    /// <summary>Fills the control with the values of a column.</summary>
    protected abstract void FillData(DataSourceBase dataSource, Column column);

    /// <summary>Gets the picked values.</summary>
    protected abstract object GetValue();

    /// <summary>The distinct values of a column, as text, in row order.</summary>
    protected string[] GetListOfData(DataSourceBase dataSource, Column column)
    {
      List<string> list = new List<string>();
      dataSource.Init();
      for (dataSource.First(); dataSource.HasMoreRows; dataSource.Next())
      {
        object value = dataSource.GetValue(column);
        string text = value == null || value is DBNull ? "" : value.ToString();
        if (!list.Contains(text))
          list.Add(text);
      }
      return list.ToArray();
    }

    protected void OnFilterChanged()
    {
      if (FilterChanged != null)
        FilterChanged(this, EventArgs.Empty);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && control != null)
        control.Dispose();
      base.Dispose(disposing);
    }
  }
}
