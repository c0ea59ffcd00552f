using System.Windows.Forms;
using FastReport.Design;
using FastReport.DevComponents.DotNetBar;
using FastReport.Forms;
using FastReport.Utils;

namespace FastReport
{
  // editor members of the report objects that open their editor dialogs

  public partial class RichObject : IHasEditor
  {
    /// <summary>Edits the rich text in the RTF editor; true if it was changed (OK).</summary>
    public bool InvokeEditor()
    {
      using (RichEditorForm form = new RichEditorForm(this))
        return form.ShowDialog() == DialogResult.OK;
    }
  }

  public abstract partial class TextObjectBase
  {
    /// <summary>The designer's context menu of a text object, with the display format editor.</summary>
    public override ContextMenuBar GetContextMenu()
    {
      ContextMenuBar menu = base.GetContextMenu();
      if (menu == null)
        return null;
      Designer designer = Report.Designer;
      ButtonItem format = new ButtonItem();
      format.Text = Res.Get("Chart,Menu,Format");
      format.Enabled = !HasRestriction(Restrictions.DontModify);
      format.Click += (sender, e) =>
      {
        using (FormatEditorForm form = new FormatEditorForm())
        {
          form.TextObject = this;
          if (form.ShowDialog() == DialogResult.OK)
            new SelectedTextBaseObjects(designer).SetFormat(form.Formats);
        }
      };
      (menu.Items[0] as ButtonItem).SubItems.Add(format);
      return menu;
    }
  }
}

namespace FastReport.Table
{
  public partial class TableCell
  {
    /// <summary>The context menu of a cell of a matrix: the matrix cell menu of the element the cell shows.</summary>
    public override ContextMenuBar GetContextMenu()
    {
      Matrix.MatrixObject matrix = Table as Matrix.MatrixObject;
      if (matrix == null || Report == null || Report.Designer == null)
        return base.GetContextMenu();
      foreach (Matrix.MatrixDescriptor d in matrix.Data.Cells)
        if (d.TemplateCell == this)
          return new Matrix.MatrixCellMenu(matrix, Matrix.MatrixElement.Cell, d).CreateContextMenu();
      foreach (Matrix.MatrixHeaderDescriptor d in matrix.Data.Columns)
        if (d.TemplateCell == this || d.TemplateTotalCell == this)
          return new Matrix.MatrixCellMenuBase(matrix, Matrix.MatrixElement.Column, d).CreateContextMenu();
      foreach (Matrix.MatrixHeaderDescriptor d in matrix.Data.Rows)
        if (d.TemplateCell == this || d.TemplateTotalCell == this)
          return new Matrix.MatrixCellMenuBase(matrix, Matrix.MatrixElement.Row, d).CreateContextMenu();
      return new Matrix.MatrixCellMenuBase(matrix, Matrix.MatrixElement.None, null).CreateContextMenu();
    }
  }
}

namespace FastReport.Map
{
  public partial class MapObject
  {
    /// <summary>The designer's context menu of a map, with the command that adds a layer.</summary>
    public override ContextMenuBar GetContextMenu()
    {
      ContextMenuBar menu = base.GetContextMenu();
      if (menu == null)
        return null;
      Designer designer = Report.Designer;
      ButtonItem addLayer = new ButtonItem();
      addLayer.Text = Res.Get("Map,AddLayerForm");
      addLayer.Enabled = !HasRestriction(Restrictions.DontModify);
      addLayer.Click += (sender, e) =>
      {
        using (Forms.AddLayerForm form = new Forms.AddLayerForm())
        {
          form.Map = this;
          if (form.ShowDialog() == DialogResult.OK)
            designer.SetModified(this, "Change");
        }
      };
      (menu.Items[0] as ButtonItem).SubItems.Add(addLayer);
      return menu;
    }
  }
}
