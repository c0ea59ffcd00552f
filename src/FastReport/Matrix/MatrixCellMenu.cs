/*
 * Builds the designer's context menu for a matrix cell or header. The base menu offers format,
 * style, hyperlink and remove commands that act on the selected table cell. The derived menu adds
 * aggregate-function and percent submenus for data cells. Each command edits either the selected
 * cell or the descriptor the menu was created with, then calls ApplyChanges, which rebuilds the
 * matrix template and marks the matrix as modified in the designer. Which items are enabled or
 * checked is decided once, when the menu is constructed.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FastReport.Forms;
using FastReport.Design;
using FastReport.Table;
using FastReport.Utils;
using FastReport.DevComponents.DotNetBar;

#endregion

namespace FastReport.Matrix
{
  /// <summary>
  /// Menu shared by matrix cells and headers; it keeps the matrix, the kind of element that was
  /// clicked and that element's descriptor so the click handlers can act on them later.
  /// </summary>
  internal class MatrixCellMenuBase : TableMenuBase
  {
    #region Private Fields

    private MatrixObject matrix;
    private MatrixElement element;
    private MatrixDescriptor descriptor;
    /// <summary>
    /// These items are public so subclasses can place extra items relative to them, as
    /// MatrixCellMenu does with DeleteItem.
    /// </summary>
    public ButtonItem FormatItem;
    public ButtonItem StyleItem;
    public ButtonItem HyperlinkItem;
    public ButtonItem DeleteItem;
    #endregion // Private Fields

    #region Public Methods



    public MatrixCellMenuBase(MatrixObject matrix, MatrixElement element, MatrixDescriptor descriptor)
      : base(matrix.Report.Designer)
    {
      this.matrix = matrix;
      this.element = element;
      this.descriptor = descriptor;

      FormatItem = CreateButton(null, Res.Get("Chart,Menu,Format"), miFormat_Click);
      StyleItem = CreateButton(Res.GetImage(168), Res.Get("Chart,Menu,Style"), miStyle_Click);
      HyperlinkItem = CreateButton(Res.GetImage(167), Res.Get("Chart,Menu,Hyperlink"), miHyperlink_Click);
      DeleteItem = CreateButton(Res.GetImage(51), Res.Get("Chart,Menu,Remove"), miRemove_Click);
      // BeginGroup puts a separator between Delete and the editing commands above it.
      DeleteItem.BeginGroup = true;

      SubItems.AddRange(new BaseItem[] { FormatItem, StyleItem, HyperlinkItem, DeleteItem });

      // Format acts on Cell, which reads only the first selected object, so it is enabled only for
      // a single selection; removal also needs a descriptor to remove and is disabled when the
      // matrix is an ancestor (IsAncestor).
      FormatItem.Enabled = designer.SelectedObjects.Count == 1;
      DeleteItem.Enabled = designer.SelectedObjects.Count == 1 && descriptor != null && !matrix.IsAncestor;
    }
    #endregion // Public Methods

    #region Internal Properties
    public MatrixObject Matrix
    {
      get { return matrix; }
    }

    public MatrixElement Element
    {
      get { return element; }
    }

    public MatrixDescriptor Descriptor
    {
      get { return descriptor; }
    }

    /// <summary>
    /// Yields null when the first selected object is not a TableCell.
    /// </summary>
    public TableCell Cell
    {
      get { return designer.SelectedObjects[0] as TableCell; }
    }
    #endregion // Internal Properties



    #region Private Methods

    private void miFormat_Click(object sender, EventArgs e)
    {
      Matrix.ShowFormatEditor(Cell);
    }

    private void miStyle_Click(object sender, EventArgs e)
    {
      // The dialog edits the selected cell, but on OK the chosen formats are applied to the
      // designer's selected text objects as a group before the template is rebuilt.
      using (FormatEditorForm form = new FormatEditorForm())
      {
        form.TextObject = Cell;
        if (form.ShowDialog() == DialogResult.OK)
        {
          SelectedTextBaseObjects selection = new SelectedTextBaseObjects(designer);
          selection.BeginMultiUpdate();
          selection.SetFormat(form.Formats);
          ApplyChanges();
        }
      }
    }

    private void miHyperlink_Click(object sender, EventArgs e)
    {
      using (HyperlinkEditorForm form = new HyperlinkEditorForm())
      {
        form.SelectedCell = Cell;
        // Opening a bookmark is offered only for data cells, not for row or column headers.
        if (Element == MatrixElement.Cell)
          form.CanOpenBookmark = true;

        if (form.ShowDialog() == DialogResult.OK)
        {
          SelectedReportComponents selection = new SelectedReportComponents(designer);
          selection.BeginMultiUpdate();
          selection.SetHyperlink(form.HyperlinkValue, form.HyperlinkKind, false);
          ApplyChanges();
        }
      }
    }

    private void miRemove_Click(object sender, EventArgs e)
    {
      // For a header whose total cell was clicked, only the total is switched off and the header
      // stays. The element test comes first, so the cast to MatrixHeaderDescriptor is reached only
      // for column and row headers. Example: clicking a row header's total cell sets Totals to
      // false, while clicking the row header cell itself removes that descriptor from
      // Matrix.Data.Rows.
      if ((Element == MatrixElement.Column || Element == MatrixElement.Row) &&
        (Descriptor as MatrixHeaderDescriptor).TemplateTotalCell == Cell)
      {
        (Descriptor as MatrixHeaderDescriptor).Totals = false;
      }
      else
      {
        // An element value with no matching case removes nothing, but ApplyChanges still runs.
        switch (Element)
        {
          case MatrixElement.Column:
            Matrix.Data.Columns.Remove(Descriptor as MatrixHeaderDescriptor);
            break;
          case MatrixElement.Row:
            Matrix.Data.Rows.Remove(Descriptor as MatrixHeaderDescriptor);
            break;
          case MatrixElement.Cell:
            Matrix.Data.Cells.Remove(Descriptor as MatrixCellDescriptor);
            break;
        }
      }
      ApplyChanges();
    }
    #endregion // Private Methods

    #region Protected Methods
    /// <summary>
    /// The template is rebuilt from the changed descriptors before the designer is told the matrix
    /// changed, so the cells the designer then sees already match the new settings.
    /// </summary>
    protected override void ApplyChanges()
    {
      Matrix.BuildTemplate();
      designer.SetModified(Matrix, "Change");
    }
    #endregion
  }

  /// <summary>
  /// Menu for matrix data cells; the constructor and handlers cast Descriptor to
  /// MatrixCellDescriptor, so it must be one.
  /// </summary>
  internal class MatrixCellMenu : MatrixCellMenuBase
  {
    #region Private Fields

    private ButtonItem miFunction;
    private ButtonItem miFNone;
    private ButtonItem miFSum;
    private ButtonItem miFMin;
    private ButtonItem miFMax;
    private ButtonItem miFAvg;
    private ButtonItem miFCount;
    private ButtonItem miFCustom;

    private ButtonItem miPercent;
    private ButtonItem miPNone;
    private ButtonItem miPColumn;
    private ButtonItem miPRow;
    private ButtonItem miPGrand;

    #endregion // Private Fields

    #region Public Methods

    public MatrixCellMenu(MatrixObject matrix, MatrixElement element, MatrixDescriptor descriptor)
      : base(matrix, element, descriptor)
    {
      MyRes res = new MyRes("ComponentMenu,Chart");

      miFunction = CreateButton(Res.GetImage(132), Res.Get("Chart,Menu,CellFunc"), null);
      miFNone = CreateButton(null, Res.Get("Chart,Menu,Func,None"), miFunction_Click);
      // Each function item carries its enum value in Tag, so the single handler miFunction_Click
      // serves all of them.
      miFNone.AutoCheckOnClick = true;
      miFNone.Tag = MatrixAggregateFunction.None;
      miFSum = CreateButton(null, res.Get("Func,Sum"), miFunction_Click);
      miFSum.AutoCheckOnClick = true;
      miFSum.Tag = MatrixAggregateFunction.Sum;
      miFMin = CreateButton(null, res.Get("Func,Min"), miFunction_Click);
      miFMin.AutoCheckOnClick = true;
      miFMin.Tag = MatrixAggregateFunction.Min;
      miFMax = CreateButton(null, res.Get("Func,Max"), miFunction_Click);
      miFMax.AutoCheckOnClick = true;
      miFMax.Tag = MatrixAggregateFunction.Max;
      miFAvg = CreateButton(null, res.Get("Func,Avg"), miFunction_Click);
      miFAvg.AutoCheckOnClick = true;
      miFAvg.Tag = MatrixAggregateFunction.Avg;
      miFCount = CreateButton(null, res.Get("Func,Count"), miFunction_Click);
      miFCount.AutoCheckOnClick = true;
      miFCount.Tag = MatrixAggregateFunction.Count;
      miFCustom = CreateButton(null, res.Get("Func,Custom"), miFunction_Click);
      miFCustom.AutoCheckOnClick = true;
      miFCustom.Tag = MatrixAggregateFunction.Custom;

      miFunction.SubItems.AddRange(new BaseItem[] { 
        miFNone,
        miFSum,
        miFMin,
        miFMax,
        miFAvg,
        miFCount,
        miFCustom
      });

      res = new MyRes("ComponentMenu,Chart");
      miPercent = CreateButton(null, res.Get("Percent"), null);
      miPNone = CreateButton(null, Res.Get("Chart,Menu,Func,None"), miPercent_Click);
      miPNone.AutoCheckOnClick = true;
      miPNone.Tag = MatrixPercent.None;
      miPColumn = CreateButton(null, res.Get("Column"), miPercent_Click);
      miPColumn.AutoCheckOnClick = true;
      miPColumn.Tag = MatrixPercent.ColumnTotal;
      miPRow = CreateButton(null, res.Get("Row"), miPercent_Click);
      miPRow.AutoCheckOnClick = true;
      miPRow.Tag = MatrixPercent.RowTotal;
      miPGrand = CreateButton(null, res.Get("GTotal"), miPercent_Click);
      miPGrand.AutoCheckOnClick = true;
      miPGrand.Tag = MatrixPercent.GrandTotal;

      miPercent.SubItems.AddRange(new BaseItem[] { 
            miPNone,
            miPColumn,
            miPRow,
            miPGrand
  
      });

      // The two submenus go just before Delete, which gives the order Format, Style, Hyperlink,
      // Function, Percent, Delete and keeps Delete's separator above it.
      int index = SubItems.IndexOf(DeleteItem);

      SubItems.Insert(index, miFunction);
      SubItems.Insert(index + 1, miPercent);

      // The item whose Tag equals the descriptor's current function is pre-checked; for example, a
      // descriptor using Sum checks miFSum. If no item matches, none is checked.
      MatrixAggregateFunction func = (Descriptor as MatrixCellDescriptor).Function;
      foreach (BaseItem item in miFunction.SubItems)
        if ((MatrixAggregateFunction)(item.Tag) == func)
        {
          (item as ButtonItem).Checked = true;
          break;
        }

      // The percent submenu is pre-checked the same way; for example, GrandTotal checks miPGrand.
      MatrixPercent percent = (Descriptor as MatrixCellDescriptor).Percent;
      foreach (BaseItem item in miPercent.SubItems)
        if ((MatrixPercent)(item.Tag) == percent)
        {
          (item as ButtonItem).Checked = true;
          break;
        }
    }

    #endregion // Public Methods

    #region Private Methods

    /// <summary>
    /// The clicked item's Tag is written directly into the descriptor, then the template is rebuilt
    /// so the cell shows the new aggregate.
    /// </summary>
    private void miFunction_Click(object sender, EventArgs e)
    {
      MatrixAggregateFunction func = (MatrixAggregateFunction)(sender as ButtonItem).Tag;
      (Descriptor as MatrixCellDescriptor).Function = func;
      ApplyChanges();
    }

    /// <summary>
    /// Works like miFunction_Click, but sets the descriptor's percent mode from the clicked item's
    /// Tag.
    /// </summary>
    private void miPercent_Click(object sender, EventArgs e)
    {
      MatrixPercent percent = (MatrixPercent)(sender as ButtonItem).Tag;
      (Descriptor as MatrixCellDescriptor).Percent = percent;
      ApplyChanges();
    }

    #endregion // Private Methods
  }
}
