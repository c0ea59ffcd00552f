/*
 * Implements a Windows Forms composite control for entering a data column reference. It is made of
 * a borderless text box, an arrow button that opens a tree drop-down built from the report's data
 * dictionary, and an expression button that opens the expression editor. Picking a column in the
 * tree writes its name into the text box wrapped in square brackets, and opening the drop-down
 * strips the brackets so the tree can preselect that column. After a pick or an expression edit, a
 * one-shot timer brings the form forward and returns the caret to the end of the text.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using FastReport.Utils;

namespace FastReport.Controls
{
  /// <summary>
  /// A control that allows to pick up data column. It consists of textbox, drop-down button and "..." button.
  /// </summary>
  [ToolboxItem(false)]
  public class DataColumnComboBox : UserControl
  {
    #region Private Fields

    private TextBox textBox;
    private Button expressionButton;
    private Button arrowButton;
    /// <summary>
    /// Height of the text box while it still has its border; SetBoundsCore uses it to fix the
    /// control's own height.
    /// </summary>
    private int editorHeight;
    private Report FReport;
    private DataColumnDropDown dropDown;
    private Timer timer;
    /// <summary>
    /// Environment.TickCount taken when the drop-down last closed; ArrowButton_Click compares
    /// against it.
    /// </summary>
    private int closedTickCount;
    #endregion Private Fields

    #region Public Events

    /// <summary>
    /// Occurs when the Text property has been changed.
    /// </summary>
    public event EventHandler TextChanged;

    #endregion Public Events

    #region Public Properties

    /// <summary>
    /// Gets or sets text associated with this control.
    /// </summary>
    public override string Text
    {
      get { return textBox.Text; }
      set { textBox.Text = value; }
    }

    #endregion Public Properties

    #region Internals

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public FastReport.Data.DataSourceBase DataSource
    {
      get { return dropDown.DataSource; }
      set 
      {
        // Reassigning Report rebuilds the tree nodes through SetReport before the data source is
        // applied to the tree.
        Report = Report;
        dropDown.DataSource = value; 
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Report Report
    {
      get { return FReport; }
      set 
      { 
        FReport = value; 
        // SetReport reads report.Dictionary, so the tree is rebuilt on every assignment.
        dropDown.SetReport(value); 
      }
    }

    #endregion Internals

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="DataColumnComboBox"/> class.
    /// </summary>
    public DataColumnComboBox()
    {
      textBox = new TextBox();
      // The height is read before removing the border, because the borderless box is shorter.
      // SetBoundsCore uses this value.
      editorHeight = textBox.Height;
      textBox.BorderStyle = BorderStyle.None;
      textBox.TextChanged += new EventHandler(TextBox_TextChanged);
      Controls.Add(textBox);

      arrowButton = new Button();
      arrowButton.FlatStyle = FlatStyle.Flat;
      arrowButton.FlatAppearance.BorderSize = 0;
      arrowButton.Image = Res.GetImage(182);
      arrowButton.Click += new EventHandler(ArrowButton_Click);
      Controls.Add(arrowButton);

      expressionButton = new Button();
      expressionButton.FlatStyle = FlatStyle.Flat;
      expressionButton.FlatAppearance.BorderSize = 0;
      expressionButton.Image = Res.GetImage(52);
      expressionButton.Click += new EventHandler(ExpressionButton_Click);
      Controls.Add(expressionButton);

      dropDown = new DataColumnDropDown();
      dropDown.ItemSelected += new EventHandler(dropDown_SelectionMade);
      dropDown.Closed += new ToolStripDropDownClosedEventHandler(dropDown_Closed);

      timer = new Timer();
      timer.Interval = 50;
      timer.Tick += new EventHandler(timer_Tick);

      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
      OnResize(EventArgs.Empty);
    }

    #endregion Constructor

    #region Private Methods

    private void TextBox_TextChanged(object sender, EventArgs e)
    {
      if (TextChanged != null)
        TextChanged(this, EventArgs.Empty);
    }

    private void dropDown_SelectionMade(object sender, EventArgs e)
    {
      // For example, a selected column "Orders.Date" becomes "[Orders.Date]", while a null or
      // empty selection clears the text. The timer restores focus once the drop-down has gone.
      textBox.Text = String.IsNullOrEmpty(dropDown.SelectedColumn) ?
        "" : "[" + dropDown.SelectedColumn + "]";
      timer.Start();
    }

    private void dropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e)
    {
      // we need to remember the moment when popup was closed
      closedTickCount = Environment.TickCount;
    }

    private void ArrowButton_Click(object sender, EventArgs e)
    {
      // we need to compare two moments:
      // - a moment of pressing the button (TickCount)
      // - a moment of closing the popup (closedTickCount)
      // if they are close to each other, we don't need to show the popup. We need to close it.
      if (Math.Abs(Environment.TickCount - closedTickCount) < 100)
        return;

      // Every bracket is removed, so "[Orders.Date]" becomes "Orders.Date", the form the tree uses
      // to preselect an item.
      String text = Text.Replace("[", "");
      text = text.Replace("]", "");
      dropDown.SelectedColumn = text;
      // The tree takes the control's width (SetTreeSize subtracts 2) and a fixed height of 250.
      dropDown.SetTreeSize(Width, 250);
      // The popup opens directly under the control's bottom edge.
      dropDown.Show(this, new Point(0, Height));
    }

    private void ExpressionButton_Click(object sender, EventArgs e)
    {
      // The editor gets the report and the current text, and its return value replaces the text.
      Text = Utils.Editors.EditExpression(Report, Text);
      timer.Start();
    }

    /// <summary>
    /// Runs once 50 ms after Start, because it stops the timer at the end.
    /// </summary>
    private void timer_Tick(object sender, EventArgs e)
    {
      FindForm().BringToFront();
      textBox.Focus();
      textBox.Select(Text.Length, 0);
      timer.Stop();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      Graphics g = e.Graphics;
      g.FillRectangle(Enabled ? SystemBrushes.Window : SystemBrushes.Control, DisplayRectangle);
      if (Enabled)
        ControlPaint.DrawVisualStyleBorder(g, new Rectangle(0, 0, Width - 1, Height - 1));
      else
        g.DrawRectangle(SystemPens.InactiveBorder, new Rectangle(0, 0, Width - 1, Height - 1));
    }

    /// <summary>
    /// Example with Width 200 and Height 21: the text box sits at (3,3) with width 155, the arrow
    /// at (164,2) with size 15x17, and the expression button at (180,1) with size 19x19. The null
    /// checks let this run while the constructor is still creating the children.
    /// </summary>
    private void LayoutButtons()
    {
      if (textBox != null)
      {
        textBox.Location = new Point(3, 3);
        textBox.Width = Width - Height * 2 - 3;
      }
      if (arrowButton != null)
      {
        arrowButton.Location = new Point(Width - Height * 2 + 6, 2);
        arrowButton.Size = new Size(Height - 6, Height - 4);
      }
      if (expressionButton != null)
      {
        expressionButton.Location = new Point(Width - Height + 1, 1);
        expressionButton.Size = new Size(Height - 2, Height - 2);
      }
    }

    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {
      // seal other heights
      height = editorHeight + 1;

      base.SetBoundsCore(x, y, width, height, specified);
      LayoutButtons();
    }

    protected override void OnLayout(LayoutEventArgs e)
    {
      base.OnLayout(e);
      LayoutButtons();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (timer != null)
          timer.Dispose();
        timer = null;
      }
      base.Dispose(disposing);
    }

    #endregion Private Methods
  }

  /// <summary>
  /// Popup that hosts a DataTreeView through a ToolStripControlHost and exposes the tree's selected
  /// item as a column name string.
  /// </summary>
  internal class DataColumnDropDown : ToolStripDropDown
  {
    #region Private Fields

    private ToolStripControlHost host;
    private DataTreeView tree;

    #endregion Private Fields

    #region Public Events

    public event EventHandler ItemSelected;

    #endregion Public Events

    #region Public Properties

    public DataTreeView TreeView
    {
      get { return tree; }
    }

    public FastReport.Data.DataSourceBase DataSource
    {
      get { return tree.DataSource; }
      set { tree.DataSource = value; }
    }

    public String SelectedColumn
    {
      get { return tree.SelectedItem; }
      set { tree.SelectedItem = value; }
    }

    #endregion Public Properties

    #region Constructor

    public DataColumnDropDown() 
      : base()
    {
      tree = new DataTreeView();
      tree.Size = new Size(200, 250);
      tree.BorderStyle = BorderStyle.None;
      // Keeps the preselected column highlighted even though focus is not on the tree.
      tree.HideSelection = false;
      tree.ShowEnabledOnly = true;
      tree.ShowNone = true;
      tree.ShowRelations = true;
      tree.ShowVariables = false;
      tree.ShowParameters = false;
      tree.Font = DrawUtils.ScreenUIFont;
      tree.AfterSelect += new TreeViewEventHandler(tree_AfterSelect);

      host = new ToolStripControlHost(tree);
      Items.Add(host);
    }

    #endregion Constructor

    #region Private Methods

    private void tree_AfterSelect(object sender, TreeViewEventArgs e)
    {
      // Only nodes without a Tag, or a non-empty selected item, count as a pick; any other node
      // leaves the popup open.
      if (e.Node.Tag == null || SelectedColumn != "")
      {
        if (ItemSelected != null)
        {
          // Closing first raises Closed, so the owner records the close time before it handles the
          // selection.
          Close();
          ItemSelected(this, EventArgs.Empty);
        }
      }
    }

    #endregion Private Methods

    #region Internal Methods

    public void SetReport(Report report)
    {
      tree.CreateNodes(report.Dictionary);
    }

    public void SetTreeSize(int width, int height)
    {
      // The tree is made 2 pixels narrower than requested, e.g. a width of 200 gives 198.
      tree.Size = new Size(width - 2, height);
    }

    #endregion Internal Methods
  }
}
