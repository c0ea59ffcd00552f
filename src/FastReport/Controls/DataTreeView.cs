using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using FastReport.Data;
using FastReport.Utils;

namespace FastReport.Controls
{
  /// <summary>
  /// A tree of the report dictionary: data sources with their columns, parameters, system variables and totals.
  /// A node's Tag is the item it shows (null for the "none" node and for group nodes' own text).
  /// SelectedItem is the text an expression uses for the selected node ("Source.Column", a parameter or total name).
  /// </summary>
  [ToolboxItem(false)]
  public class DataTreeView : TreeView
  {
    private Dictionary dictionary;
    private DataSourceBase dataSource;
    private TreeNode noneNode;
    private bool selecting;

    public bool ShowNone { get; set; }
    public bool ShowDataSources { get; set; } = true;
    public bool ShowColumns { get; set; } = true;
    public bool ShowEnabledOnly { get; set; }
    public bool ShowParameters { get; set; } = true;
    public bool ShowVariables { get; set; } = true;
    public bool ShowTotals { get; set; } = true;
    /// <summary>The model has no relations, dialogs or function list: these only keep the callers' settings.</summary>
    public bool ShowRelations { get; set; }
    public bool ShowDialogs { get; set; }
    public bool ShowFunctions { get; set; }

    /// <summary>When set, only this data source is listed.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DataSourceBase DataSource
    {
      get { return dataSource; }
      set
      {
        dataSource = value;
        if (dictionary != null)
          CreateNodes(dictionary);
      }
    }

    /// <summary>The full paths of the expanded nodes.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public List<string> ExpandedNodes
    {
      get
      {
        List<string> result = new List<string>();
        GetExpandedNodes(Nodes, result);
        return result;
      }
      set
      {
        if (value == null)
          return;
        SetExpandedNodes(Nodes, value);
      }
    }

    /// <summary>The expression text of the selected node, or "" for none. Setting it shows that item
    /// selected without raising AfterSelect (which reports the user's picks).</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string SelectedItem
    {
      get { return SelectedNode == null ? "" : GetItemText(SelectedNode); }
      set
      {
        TreeNode node = FindNode(Nodes, value ?? "");
        if (node != null)
        {
          selecting = true;
          SelectedNode = node;
          selecting = false;
        }
      }
    }

    protected override void OnAfterSelect(TreeViewEventArgs e)
    {
      if (!selecting)
        base.OnAfterSelect(e);
    }

    protected override void CreateHandle()
    {
      // Mono selects the node set before the window existed again here: not a pick either
      selecting = true;
      try
      {
        base.CreateHandle();
      }
      finally
      {
        selecting = false;
      }
    }

    private static void GetExpandedNodes(TreeNodeCollection nodes, List<string> result)
    {
      foreach (TreeNode node in nodes)
      {
        if (node.IsExpanded)
          result.Add(node.FullPath);
        GetExpandedNodes(node.Nodes, result);
      }
    }

    private static void SetExpandedNodes(TreeNodeCollection nodes, List<string> paths)
    {
      foreach (TreeNode node in nodes)
      {
        if (paths.Contains(node.FullPath))
          node.Expand();
        SetExpandedNodes(node.Nodes, paths);
      }
    }

    private static string GetItemText(TreeNode node)
    {
      object tag = node.Tag;
      if (tag is Column)
      {
        DataSourceBase ds = (tag as Column).Parent as DataSourceBase;
        return (ds == null ? "" : ds.Alias + ".") + (tag as Column).Alias;
      }
      if (tag is Parameter)
        return (tag as Parameter).Name;
      if (tag is Total)
        return (tag as Total).Name;
      return "";
    }

    private TreeNode FindNode(TreeNodeCollection nodes, string text)
    {
      foreach (TreeNode node in nodes)
      {
        if (node == noneNode && text == "")
          return node;
        if (node.Tag != null && GetItemText(node) == text && text != "")
          return node;
        TreeNode found = FindNode(node.Nodes, text);
        if (found != null)
          return found;
      }
      return null;
    }

    private TreeNode AddGroup(string text)
    {
      return Nodes.Add(text);
    }

    /// <summary>Fills the tree from a report dictionary.</summary>
    public void CreateNodes(Dictionary dictionary)
    {
      this.dictionary = dictionary;
      List<string> expanded = ExpandedNodes;
      BeginUpdate();
      Nodes.Clear();
      noneNode = ShowNone ? Nodes.Add(Res.Get("Misc,None")) : null;

      if (dictionary != null)
      {
        if (ShowDataSources)
        {
          TreeNode root = dataSource == null ? AddGroup(Res.Get("Designer,ToolWindow,Dictionary,DataSources")) : null;
          if (root != null)
            root.Expand();
          foreach (Base c in dictionary.AllObjects)
          {
            DataSourceBase ds = c as DataSourceBase;
            if (ds == null || (dataSource != null && ds != dataSource) || (ShowEnabledOnly && !ds.Enabled))
              continue;
            TreeNode dsNode = new TreeNode(ds.Alias);
            dsNode.Tag = ds;
            if (ShowColumns)
            {
              foreach (Column column in ds.Columns)
              {
                if (ShowEnabledOnly && !column.Enabled)
                  continue;
                TreeNode columnNode = dsNode.Nodes.Add(column.Alias);
                columnNode.Tag = column;
              }
            }
            if (root != null)
              root.Nodes.Add(dsNode);
            else
            {
              Nodes.Add(dsNode);
              dsNode.Expand();
            }
          }
        }

        if (ShowParameters || ShowVariables)
        {
          TreeNode parameters = null;
          TreeNode variables = null;
          foreach (Parameter p in dictionary.Parameters)
          {
            bool system = p is SystemVariable;
            if (system ? !ShowVariables : !ShowParameters)
              continue;
            TreeNode group;
            if (system)
              group = variables ?? (variables = AddGroup(Res.Get("Designer,ToolWindow,Dictionary,SystemVariables")));
            else
              group = parameters ?? (parameters = AddGroup(Res.Get("Designer,ToolWindow,Dictionary,Parameters")));
            TreeNode node = group.Nodes.Add(p.Name);
            node.Tag = p;
          }
        }

        if (ShowTotals && dictionary.Totals.Count > 0)
        {
          TreeNode totals = AddGroup(Res.Get("Designer,ToolWindow,Dictionary,Totals"));
          foreach (Total t in dictionary.Totals)
          {
            TreeNode node = totals.Nodes.Add(t.Name);
            node.Tag = t;
          }
        }
      }
      ExpandedNodes = expanded;
      EndUpdate();
    }

    public DataTreeView()
    {
      HideSelection = false;
    }
  }

  /// <summary>Shows a short description of the item selected in a data tree (a function or a system variable).</summary>
  [ToolboxItem(false)]
  public class DescriptionControl : Panel
  {
    private Label label;

    /// <summary>Shows the description of an item of the report.</summary>
    public void Assign(Report report, object item)
    {
      string text = "";
      if (item is MethodInfo)
      {
        MethodInfo m = item as MethodInfo;
        List<string> args = new List<string>();
        foreach (ParameterInfo p in m.GetParameters())
          args.Add(p.ParameterType.Name + " " + p.Name);
        text = m.ReturnType.Name + " " + m.Name + "(" + String.Join(", ", args.ToArray()) + ")";
      }
      else if (item is Parameter)
      {
        Parameter p = item as Parameter;
        text = p.Name + " (" + (p.DataType == null ? "" : p.DataType.Name) + ")";
      }
      label.Text = text;
    }

    public DescriptionControl()
    {
      label = new Label();
      label.AutoSize = true;
      label.MaximumSize = new Size(400, 0);
      label.Location = new Point(4, 4);
      Controls.Add(label);
    }
  }
}
