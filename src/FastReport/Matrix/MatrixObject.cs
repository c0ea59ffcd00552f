using System;
using System.Collections.Generic;
using System.ComponentModel;
using FastReport.Data;
using FastReport.Table;
using FastReport.Utils;

namespace FastReport.Matrix
{
  /// <summary>The part of a matrix a cell belongs to.</summary>
  public enum MatrixElement { None, Column, Row, Cell }

  /// <summary>How the values of a data cell are aggregated.</summary>
  public enum MatrixAggregateFunction { None, Sum, Min, Max, Avg, Count, Custom }

  /// <summary>Which total a data cell's value is shown as a percent of.</summary>
  public enum MatrixPercent { None, ColumnTotal, RowTotal, GrandTotal }

  /// <summary>An element of a matrix: an expression and the template cell showing it.</summary>
  public abstract partial class MatrixDescriptor : Base
  {
    /// <summary>The expression, e.g. "[Orders.Year]".</summary>
    public string Expression { get; set; } = "";

    /// <summary>The cell of the template showing this element.</summary>
    [Browsable(false)]
    public TableCell TemplateCell { get; set; }
  }

  /// <summary>A column or row header of a matrix.</summary>
  public partial class MatrixHeaderDescriptor : MatrixDescriptor
  {
    /// <summary>Whether the header has a total.</summary>
    public bool Totals { get; set; } = true;

    /// <summary>The template cell showing the total.</summary>
    [Browsable(false)]
    public TableCell TemplateTotalCell { get; set; }

    /// <summary>True for a row header, false for a column header.</summary>
    public bool IsRow { get; set; }
  }

  /// <summary>A data cell of a matrix.</summary>
  public partial class MatrixCellDescriptor : MatrixDescriptor
  {
    public MatrixAggregateFunction Function { get; set; } = MatrixAggregateFunction.Sum;
    public MatrixPercent Percent { get; set; }
  }

  /// <summary>A list of matrix descriptors.</summary>
  public class MatrixDescriptorCollection : FRCollectionBase
  {
    public MatrixDescriptor this[int index]
    {
      get { return List[index] as MatrixDescriptor; }
    }

    public MatrixDescriptorCollection(Base owner) : base(owner)
    {
    }
  }

  /// <summary>The column headers, row headers and data cells of a matrix.</summary>
  public class MatrixData
  {
    public MatrixDescriptorCollection Columns { get; private set; }
    public MatrixDescriptorCollection Rows { get; private set; }
    public MatrixDescriptorCollection Cells { get; private set; }

    internal MatrixData(Base owner)
    {
      Columns = new MatrixDescriptorCollection(owner);
      Rows = new MatrixDescriptorCollection(owner);
      Cells = new MatrixDescriptorCollection(owner);
    }
  }

  /// <summary>
  /// A cross table: column headers along the top, row headers down the left, data cells between.
  /// Its table is the template built from the descriptors; the plain engine prints the template.
  /// </summary>
  public partial class MatrixObject : TableBase
  {
    private MatrixData data;

    [Browsable(false)]
    public MatrixData Data
    {
      get { return data; }
    }

    /// <summary>The data source the matrix reads.</summary>
    public DataSourceBase DataSource { get; set; }

    public MatrixObject()
    {
      data = new MatrixData(this);
    }

    private int HeaderColumns
    {
      get { return Math.Max(1, data.Rows.Count); }
    }

    private int HeaderRows
    {
      get { return Math.Max(1, data.Columns.Count); }
    }

    private static bool AnyTotals(MatrixDescriptorCollection headers)
    {
      foreach (MatrixHeaderDescriptor d in headers)
        if (d.Totals)
          return true;
      return false;
    }

    /// <summary>
    /// Lays out the template from the descriptors: row headers in the left columns, column headers
    /// in the top rows, the data cells after them, and a total column/row when a header has one.
    /// </summary>
    public void BuildTemplate()
    {
      int cells = Math.Max(1, data.Cells.Count);
      ColumnCount = HeaderColumns + cells + (AnyTotals(data.Columns) ? 1 : 0);
      RowCount = HeaderRows + 1 + (AnyTotals(data.Rows) ? 1 : 0);
      for (int y = 0; y < RowCount; y++)
        for (int x = 0; x < ColumnCount; x++)
          this[x, y].Text = "";
      LinkTemplate(true);
    }

    /// <summary>Points the descriptors at their template cells (and sets the cells' texts when asked).</summary>
    private void LinkTemplate(bool setTexts)
    {
      if (ColumnCount < HeaderColumns + 1 || RowCount < HeaderRows + 1)
        return;
      for (int i = 0; i < data.Columns.Count; i++)
      {
        MatrixHeaderDescriptor d = data.Columns[i] as MatrixHeaderDescriptor;
        d.TemplateCell = this[HeaderColumns, i];
        d.TemplateTotalCell = d.Totals ? this[ColumnCount - 1, i] : null;
        if (setTexts)
        {
          d.TemplateCell.Text = d.Expression;
          if (d.TemplateTotalCell != null)
            d.TemplateTotalCell.Text = "Total";
        }
      }
      for (int i = 0; i < data.Rows.Count; i++)
      {
        MatrixHeaderDescriptor d = data.Rows[i] as MatrixHeaderDescriptor;
        d.TemplateCell = this[i, HeaderRows];
        d.TemplateTotalCell = d.Totals ? this[i, RowCount - 1] : null;
        if (setTexts)
        {
          d.TemplateCell.Text = d.Expression;
          if (d.TemplateTotalCell != null)
            d.TemplateTotalCell.Text = "Total";
        }
      }
      for (int i = 0; i < data.Cells.Count && HeaderColumns + i < ColumnCount; i++)
      {
        MatrixDescriptor d = data.Cells[i];
        d.TemplateCell = this[HeaderColumns + i, HeaderRows];
        if (setTexts)
          d.TemplateCell.Text = d.Expression;
      }
    }

    internal override void OnAfterRead()
    {
      LinkTemplate(false);
    }

    /// <summary>The template is printed as it is.</summary>
    public override void GetData()
    {
    }

    public override void GetChildObjects(ObjectCollection list)
    {
      base.GetChildObjects(list);
      foreach (MatrixHeaderDescriptor d in data.Columns) { d.IsRow = false; list.Add(d); }
      foreach (MatrixHeaderDescriptor d in data.Rows) { d.IsRow = true; list.Add(d); }
      foreach (Base d in data.Cells) list.Add(d);
    }

    public override bool CanContain(Base child)
    {
      return base.CanContain(child) || child is MatrixDescriptor;
    }

    public override void AddChild(Base child)
    {
      MatrixHeaderDescriptor header = child as MatrixHeaderDescriptor;
      if (header != null)
      {
        if (header.IsRow)
          data.Rows.Add(header);
        else
          data.Columns.Add(header);
      }
      else if (child is MatrixCellDescriptor)
        data.Cells.Add(child);
      else
        base.AddChild(child);
    }

    public override void RemoveChild(Base child)
    {
      data.Columns.Remove(child);
      data.Rows.Remove(child);
      data.Cells.Remove(child);
      base.RemoveChild(child);
    }
  }
}
