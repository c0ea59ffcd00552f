using System;
using System.Drawing;
using FastReport.Table;

namespace FastReport
{
  /// <summary>Text printed one character per cell, as on a printed form.</summary>
  public partial class CellularTextObject : TextObject
  {
    /// <summary>The cell width; 0 makes square cells as high as the object.</summary>
    public float CellWidth { get; set; }
    /// <summary>The cell height; 0 makes square cells as wide as the cell width.</summary>
    public float CellHeight { get; set; }

    public CellularTextObject()
    {
      Border.Lines = BorderLines.All;
    }

    /// <summary>
    /// A table laying the text out one character per cell, row after row, over the object's
    /// bounds; the exports print this table in place of the object.
    /// </summary>
    public TableBase GetTable()
    {
      float cellHeight = CellHeight > 0 ? CellHeight : (CellWidth > 0 ? CellWidth : Height);
      float cellWidth = CellWidth > 0 ? CellWidth : cellHeight;
      int cols = Math.Max(1, (int)(Width / cellWidth));
      int rows = Math.Max(1, (int)(Height / cellHeight));
      TableObject table = new TableObject();
      table.Left = AbsLeft;
      table.Top = AbsTop;
      table.ColumnCount = cols;
      table.RowCount = rows;
      for (int i = 0; i < cols; i++)
        table.Columns[i].Width = cellWidth;
      for (int i = 0; i < rows; i++)
        table.Rows[i].Height = cellHeight;
      string text = Text.Replace("\r", "").Replace("\n", "");
      for (int y = 0; y < rows; y++)
        for (int x = 0; x < cols; x++)
        {
          TableCell cell = table[x, y];
          int index = y * cols + x;
          cell.Text = index < text.Length ? text[index].ToString() : "";
          cell.Font = Font;
          cell.TextFill = TextFill.Clone();
          cell.Border = Border.Clone();
          cell.Fill = Fill.Clone();
          cell.HorzAlign = HorzAlign.Center;
          cell.VertAlign = VertAlign.Center;
        }
      return table;
    }

    public override void Draw(FRPaintEventArgs e)
    {
      using (TableBase table = GetTable())
        table.Draw(e);
    }
  }
}
