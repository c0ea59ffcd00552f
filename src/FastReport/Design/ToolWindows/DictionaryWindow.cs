using System;
using System.Windows.Forms;
using FastReport.Data;
using FastReport.Utils;

namespace FastReport.Design.ToolWindows.DictionaryWindow
{
  /// <summary>
  /// The data window: the report's data sources with their columns, the parameters and the totals. An item
  /// dragged from it carries a <see cref="DraggedItem"/>; dropped on a band it becomes a text object showing the value.
  /// </summary>
  internal class DictionaryWindow : ToolWindowBase
  {
    private TreeView tree;

    /// <summary>What is dragged from the data window: the data object and its text for an expression.</summary>
    public class DraggedItem
    {
      public object Obj;
      public string Text;

      public DraggedItem(object obj, string text)
      {
        Obj = obj;
        Text = text;
      }
    }

    private void Fill()
    {
      tree.BeginUpdate();
      tree.Nodes.Clear();
      Report report = Designer.ActiveReport;
      if (report != null)
      {
        TreeNode sources = tree.Nodes.Add(Res.Get("Designer,ToolWindow,Dictionary,DataSources"));
        foreach (Base obj in report.Dictionary.AllObjects)
        {
          DataSourceBase source = obj as DataSourceBase;
          if (source == null || !source.Enabled)
            continue;
          TreeNode node = sources.Nodes.Add(source.Alias);
          node.Tag = new DraggedItem(source, source.Alias);
          foreach (Column column in source.Columns)
          {
            TreeNode child = node.Nodes.Add(column.Alias);
            child.Tag = new DraggedItem(column, source.Alias + "." + column.Alias);
          }
        }
        TreeNode parameters = tree.Nodes.Add(Res.Get("Designer,ToolWindow,Dictionary,Parameters"));
        foreach (Base obj in report.Dictionary.Parameters)
          parameters.Nodes.Add(obj.Name).Tag = new DraggedItem(obj, obj.Name);
        TreeNode totals = tree.Nodes.Add(Res.Get("Designer,ToolWindow,Dictionary,Totals"));
        foreach (Base obj in report.Dictionary.Totals)
          totals.Nodes.Add(obj.Name).Tag = new DraggedItem(obj, obj.Name);
        sources.Expand();
      }
      tree.EndUpdate();
    }

    private void tree_ItemDrag(object sender, ItemDragEventArgs e)
    {
      TreeNode node = e.Item as TreeNode;
      if (node != null && node.Tag is DraggedItem)
        tree.DoDragDrop(node.Tag, DragDropEffects.Move);
    }

    public override void UpdateContent()
    {
      if (Visible)
        Fill();
    }

    public override void Localize()
    {
      Text = Res.Get("Designer,ToolWindow,Dictionary");
    }

    public DictionaryWindow(Designer designer) : base(designer)
    {
      Name = "DictionaryWindow";
      Image = Res.GetImage(72);
      tree = new TreeView();
      tree.Dock = DockStyle.Fill;
      tree.ItemDrag += tree_ItemDrag;
      Controls.Add(tree);
      VisibleChanged += (s, e) => UpdateContent();
      Localize();
    }
  }
}
