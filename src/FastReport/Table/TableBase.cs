using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using FastReport.Utils;

namespace FastReport.Table
{
  /// <summary>A column of a table.</summary>
  public partial class TableColumn : ComponentBase
  {
    public bool AutoSize { get; set; }

    public TableColumn()
    {
      Width = 64;
    }
  }

  /// <summary>A row of a table, holding one cell per column.</summary>
  public partial class TableRow : ComponentBase
  {
    private ObjectCollection cells;

    /// <summary>The cells of the row, one per column.</summary>
    [Browsable(false)]
    public ObjectCollection Cells
    {
      get { return cells; }
    }

    public bool AutoSize { get; set; }

    public TableRow()
    {
      cells = new ObjectCollection(this);
      Height = 18.9f;
    }

    public TableCell this[int col]
    {
      get { return cells[col] as TableCell; }
    }

    internal override FRCollectionBase ChildList
    {
      get { return cells; }
    }

    public override bool CanContain(Base child)
    {
      return child is TableCell;
    }
  }

  /// <summary>A cell of a table: a text object that may span several columns and rows.</summary>
  public partial class TableCell : TextObject
  {
    public int ColSpan { get; set; } = 1;
    public int RowSpan { get; set; } = 1;

    /// <summary>The table the cell lies in.</summary>
    [Browsable(false)]
    public TableBase Table
    {
      get { return Parent == null ? null : Parent.Parent as TableBase; }
    }

    // the table and the cell's column and row in it; false when the cell lies in no table
    private bool Locate(out TableBase table, out int col, out int row)
    {
      table = Table;
      col = row = -1;
      if (table == null)
        return false;
      table.GetAddress(this, out col, out row);
      return true;
    }

    /// <summary>The cell whose span covers this one's place (this cell itself when none does).</summary>
    [Browsable(false)]
    public TableCell CellReal
    {
      get
      {
        TableBase table;
        int col, row;
        if (!Locate(out table, out col, out row))
          return this;
        return table.GetSpanningCell(col, row) ?? this;
      }
    }

    public override float AbsLeft
    {
      get
      {
        TableBase table;
        int col, row;
        if (!Locate(out table, out col, out row))
          return base.AbsLeft;
        return table.SumWidths(table.AbsLeft, 0, col);
      }
    }

    public override float AbsTop
    {
      get
      {
        TableBase table;
        int col, row;
        if (!Locate(out table, out col, out row))
          return base.AbsTop;
        return table.SumHeights(table.AbsTop, 0, row);
      }
    }

    /// <summary>The width of the columns the cell spans.</summary>
    [Browsable(false)]
    public override float Width
    {
      get
      {
        TableBase table;
        int col, row;
        if (!Locate(out table, out col, out row))
          return base.Width;
        return table.SumWidths(0, col, col + ColSpan);
      }
      set { base.Width = value; }
    }

    /// <summary>The height of the rows the cell spans.</summary>
    [Browsable(false)]
    public override float Height
    {
      get
      {
        TableBase table;
        int col, row;
        if (!Locate(out table, out col, out row))
          return base.Height;
        return table.SumHeights(0, row, row + RowSpan);
      }
      set { base.Height = value; }
    }

    /// <summary>A cell covered by another cell's span is not drawn.</summary>
    public override void Draw(FRPaintEventArgs e)
    {
      TableBase table = Table;
      if (table == null || !table.IsMergedChild(this))
        base.Draw(e);
    }

    public TableCell()
    {
      Border.Lines = BorderLines.All;
      Flags = Flags.CanEdit | Flags.CanCopy;
    }
  }

  public class TableColumnCollection : FRCollectionBase
  {
    public TableColumn this[int index]
    {
      get { return List[index] as TableColumn; }
    }

    public TableColumnCollection(Base owner) : base(owner)
    {
    }
  }

  public class TableRowCollection : FRCollectionBase
  {
    public TableRow this[int index]
    {
      get { return List[index] as TableRow; }
    }

    public TableRowCollection(Base owner) : base(owner)
    {
    }
  }

  /// <summary>A grid of cells in columns and rows.</summary>
  public abstract partial class TableBase : ReportComponentBase
  {
    private TableColumnCollection columns;
    private TableRowCollection rows;

    [Browsable(false)]
    public TableColumnCollection Columns
    {
      get { return columns; }
    }

    [Browsable(false)]
    public TableRowCollection Rows
    {
      get { return rows; }
    }

    /// <summary>The number of columns; setting it adds or removes columns (and their cells).</summary>
    [Browsable(false)]
    public int ColumnCount
    {
      get { return columns.Count; }
      set
      {
        while (columns.Count < value)
        {
          columns.Add(new TableColumn());
          foreach (TableRow row in rows)
            row.Cells.Add(new TableCell());
        }
        while (columns.Count > value)
        {
          columns.RemoveAt(columns.Count - 1);
          foreach (TableRow row in rows)
            row.Cells.RemoveAt(row.Cells.Count - 1);
        }
      }
    }

    /// <summary>The number of rows; setting it adds or removes rows (with a cell per column).</summary>
    [Browsable(false)]
    public int RowCount
    {
      get { return rows.Count; }
      set
      {
        while (rows.Count < value)
        {
          TableRow row = new TableRow();
          for (int i = 0; i < columns.Count; i++)
            row.Cells.Add(new TableCell());
          rows.Add(row);
        }
        while (rows.Count > value)
          rows.RemoveAt(rows.Count - 1);
      }
    }

    /// <summary>The cell at a column and row.</summary>
    public TableCell this[int col, int row]
    {
      get { return rows[row][col]; }
    }

    [Browsable(false)]
    public override float Width
    {
      get { return SumWidths(0, 0, columns.Count); }
      set { }
    }

    [Browsable(false)]
    public override float Height
    {
      get { return SumHeights(0, 0, rows.Count); }
      set { }
    }

    /// <summary>start plus the widths of the columns from (inclusive) to (exclusive).</summary>
    internal float SumWidths(float start, int from, int to)
    {
      for (int i = from; i < to && i < columns.Count; i++)
        start += columns[i].Width;
      return start;
    }

    /// <summary>start plus the heights of the rows from (inclusive) to (exclusive).</summary>
    internal float SumHeights(float start, int from, int to)
    {
      for (int i = from; i < to && i < rows.Count; i++)
        start += rows[i].Height;
      return start;
    }

    protected TableBase()
    {
      columns = new TableColumnCollection(this);
      rows = new TableRowCollection(this);
    }

    /// <summary>The cell at a place (the same as this[col, row]).</summary>
    public TableCell GetCellAt(int col, int row)
    {
      return this[col, row];
    }

    internal void GetAddress(TableCell cell, out int col, out int row)
    {
      for (row = 0; row < rows.Count; row++)
      {
        col = rows[row].Cells.IndexOf(cell);
        if (col != -1)
          return;
      }
      col = -1;
      row = -1;
    }

    /// <summary>The cell whose column/row span covers the place, or null when it is a plain cell.</summary>
    internal TableCell GetSpanningCell(int col, int row)
    {
      for (int y = 0; y <= row && y < rows.Count; y++)
        for (int x = 0; x <= col && x < columns.Count; x++)
        {
          if (x == col && y == row)
            continue;
          TableCell c = this[x, y];
          if (x + c.ColSpan > col && y + c.RowSpan > row)
            return c;
        }
      return null;
    }

    /// <summary>Whether the cell is covered by the span of another cell.</summary>
    public bool IsMergedChild(TableCell cell)
    {
      int col, row;
      GetAddress(cell, out col, out row);
      return col >= 0 && GetSpanningCell(col, row) != null;
    }

    /// <summary>Whether the cell lies inside the span of another cell (the same as IsMergedChild).</summary>
    public bool IsInsideSpan(TableCell cell)
    {
      return IsMergedChild(cell);
    }

    public override void GetChildObjects(ObjectCollection list)
    {
      foreach (Base c in columns)
        list.Add(c);
      foreach (Base r in rows)
        list.Add(r);
    }

    public override bool CanContain(Base child)
    {
      return child is TableColumn || child is TableRow;
    }

    public override void AddChild(Base child)
    {
      if (child is TableColumn)
        columns.Add(child);
      else if (child is TableRow)
        rows.Add(child);
    }

    public override void RemoveChild(Base child)
    {
      columns.Remove(child);
      rows.Remove(child);
    }

    /// <summary>Fills each cell's text from the current data.</summary>
    public override void GetData()
    {
      base.GetData();
      foreach (TableRow row in rows)
        foreach (TableCell cell in row.Cells)
          cell.GetData();
    }

    public override void Draw(FRPaintEventArgs e)
    {
      DrawBackground(e);
      foreach (TableRow row in rows)
        foreach (TableCell cell in row.Cells)
          cell.Draw(e);
      DrawBorder(e);
    }
  }

  /// <summary>A table placed on a band.</summary>
  public partial class TableObject : TableBase
  {
  }
}
