/*
 * Draws a side panel that shows the page's bands as nested framed boxes, with a button above them
 * that opens the band configuration dialog. On every paint the node tree is cleared and rebuilt
 * from the page, in this order: title and page header, column header, then data and group bands
 * (recursively, with their headers, child bands and footers), then the footers and overlay. The
 * tree is then flattened depth-first and drawn. Vertical positions come from each band's Top
 * scaled by the workspace zoom, shifted down by the 24-pixel button and by ScrollOffset. Mouse
 * down hit-tests that same geometry, using the tree from the latest paint, to select a band.
 * Right-click then shows the band's context menu and double-click edits it. Painting and mouse
 * handling stop while the designer is locked.
 */
#region Using directives

using System;
using System.Collections.Generic;
using FastReport;
using System.Windows.Forms;
using System.Drawing;
using FastReport.Utils;
using FastReport.Design;
using FastReport.Forms;
using FastReport.DevComponents.DotNetBar;

#endregion

namespace FastReport.Design.PageDesigners.Page
{
  internal class BandStructure: Control
  {
    #region Private fields

    /// <summary>
    /// Invisible root whose children are the top-level nodes; it holds no bands itself and is
    /// rebuilt on each paint.
    /// </summary>
    private BandStructureNode rootNode;
    private ReportPageDesigner designer;
    /// <summary>
    /// Pixel shift added to every Y coordinate in both drawing and hit-testing.
    /// </summary>
    private int scrollOffset;	  
    public Button ConfigureButton;

    #endregion
	  
    #region Properties

    public ReportPage Page
    {
      get { return designer.Page as ReportPage; }
    }

    public Designer ActiveDesigner
    {
      get { return designer.ActiveDesigner; }
    }
	  
    public int ScrollOffset
    {
      get { return scrollOffset; }
      set { scrollOffset = value; }
    }
	  
    #endregion

    #region Constructors

    /// <summary>
    /// Double buffering and ResizeRedraw make every resize repaint, and each repaint rebuilds the
    /// tree.
    /// </summary>
    public BandStructure(ReportPageDesigner pageDesigner)
    {
      designer = pageDesigner;
      rootNode = new BandStructureNode();
      ConfigureButton = new Button();
      // This height is the 24 that drawing and hit-testing add to every Y coordinate.
      ConfigureButton.Height = 24;
      ConfigureButton.Dock = DockStyle.Top;
      ConfigureButton.FlatStyle = FlatStyle.Flat;
      ConfigureButton.FlatAppearance.BorderColor = SystemColors.ButtonFace;
      ConfigureButton.FlatAppearance.BorderSize = 0;
      ConfigureButton.Font = DrawUtils.DefaultReportFont;
      ConfigureButton.TextAlign = ContentAlignment.MiddleLeft;
      ConfigureButton.Cursor = Cursors.Hand;
      ConfigureButton.Click += new EventHandler(ConfigureButton_Click);
      Controls.Add(ConfigureButton);
      UpdateButtonText();
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.DoubleBuffer, true);
      SetStyle(ControlStyles.ResizeRedraw, true);
    }

    #endregion
	  	  
	  #region Event Handlers

    /// <summary>
    /// Opens the dialog modally for the current page; the finally block disposes the form even if
    /// showing it throws.
    /// </summary>
    private void ConfigureButton_Click(object sender, EventArgs e)
    {
      ConfigureBandsForm form = new ConfigureBandsForm(ActiveDesigner);
      try
      {
        form.Page = Page;
        form.ShowDialog();
      }
      finally
      {
        if (form != null) form.Dispose();
      }
    }
	  
	  #endregion
	  	  
	  #region Private Methods

  	/// <summary>
  	/// Puts one band in its own child node; a null band creates no node, so bands the page does not
  	/// have leave no empty box.
  	/// </summary>
  	private void AddBandToStructure(BandBase band, BandStructureNode node)
    {
      if (band == null)
        return;

      BandStructureNode childNode = node.CreateChild();
      childNode.AddBand(band);
    }

    /// <summary>
    /// One node holds the header, the data band and the footer, in that order; nested data and
    /// group bands become child nodes of it, and their heights are added to this node too.
    /// </summary>
    private void ProcessDataBand(DataBand band, BandStructureNode node)
    {
      if (band == null)
        return;

      BandStructureNode childNode = node.CreateChild();
      childNode.AddBand(band.Header);
      childNode.AddBand(band);

      foreach (BandBase childBand in band.Bands)
      {
        ProcessChildBand(childBand, childNode);
      }

      childNode.AddBand(band.Footer);
    }

    /// <summary>
    /// A group node holds its header and the group band; the nested group goes one level deeper,
    /// then the data band, and the group footer and footer are added last.
    /// </summary>
    private void ProcessGroupBand(GroupHeaderBand band, BandStructureNode node)
    {
      if (band == null)
        return;

      BandStructureNode childNode = node.CreateChild();
      childNode.AddBand(band.Header);
      childNode.AddBand(band);

      ProcessGroupBand(band.NestedGroup, childNode);
      ProcessDataBand(band.Data, childNode);

      childNode.AddBand(band.GroupFooter);
      childNode.AddBand(band.Footer);
    }

    /// <summary>
    /// Only data and group header bands produce nodes; other band types in the collection are
    /// skipped.
    /// </summary>
    private void ProcessChildBand(BandBase band, BandStructureNode node)
    {
      if (band is DataBand)
        ProcessDataBand(band as DataBand, node);
      if (band is GroupHeaderBand)
        ProcessGroupBand(band as GroupHeaderBand, node);
    }

    /// <summary>
    /// TitleBeforeHeader only decides whether the report title or the page header comes first.
    /// </summary>
    private void FillStructure()
    {
      if (Page == null)
        return;

      // build bands tree
      if (Page.TitleBeforeHeader)
      {
        AddBandToStructure(Page.ReportTitle, rootNode);
        AddBandToStructure(Page.PageHeader, rootNode);
      }
      else
      {
        AddBandToStructure(Page.PageHeader, rootNode);
        AddBandToStructure(Page.ReportTitle, rootNode);
      }

      AddBandToStructure(Page.ColumnHeader, rootNode);

      foreach (BandBase band in Page.Bands)
      {
        ProcessChildBand(band, rootNode);
      }

      AddBandToStructure(Page.ColumnFooter, rootNode);
      AddBandToStructure(Page.ReportSummary, rootNode);
      AddBandToStructure(Page.PageFooter, rootNode);
      AddBandToStructure(Page.Overlay, rootNode);
    }

    /// <summary>
    /// Pre-order walk, so a parent always comes before its nested nodes and is drawn underneath
    /// them.
    /// </summary>
    private void FlatTree(List<BandStructureNode> list, BandStructureNode node)
    {
      if (node != rootNode)
        list.Add(node);

      foreach (BandStructureNode child in node.Children)
      {
        FlatTree(list, child);
      }
    }
	  
    private void DrawStructure(Graphics g)
    {
      List<BandStructureNode> list = new List<BandStructureNode>();
      FlatTree(list, rootNode);

      // draw bands tree
      foreach (BandStructureNode node in list)
      {
        // 24 is the height of the docked configure button.
        int offsetY = 24 + ScrollOffset;
        RectangleF nodeRect = new RectangleF(node.Left, node.Top + offsetY, Width - node.Left - 1, node.Height);
        BandBase captionBand = null;
        // The caption tab uses the first data or group band in the node, or the last band if there
        // is none. For example, header+data+footer gives the data band.
        foreach (BandBase band in node.Bands)
        {
          captionBand = band;
          if (band is GroupHeaderBand) break;
          if (band is DataBand) break;
        }
        captionBand.DrawBandTabCaption(g, nodeRect, false);
        g.DrawRectangle(SystemPens.ControlDark, node.Left, node.Top + offsetY,
          Width - node.Left - 1, node.Height);
        // For each band this draws a separator at its zoomed top, its localized type name (plus
        // alias) inset by 4 pixels, and an ancestor marker at the right edge.
        float zoom = ReportWorkspace.ZoomFactor;
        using (StringFormat format = new StringFormat())
        {
          foreach (BandBase band in node.Bands)
          {
            g.DrawLine(SystemPens.ControlDark,
              node.Left + 8, band.Top * zoom + offsetY,
              Width, band.Top * zoom + offsetY);
            // draw band name
            RectangleF textRect = new RectangleF(node.Left + 4, band.Top * zoom + offsetY + 4f,
            Width - (node.Left + 4) - 4f, band.Height * zoom - 4);
            ObjectInfo info = RegisteredObjects.FindObjectInfo(band);
            String text = Res.Get(info.Text);
            if (band.GetAlias() != "")
                text += " (" + band.GetAlias() + ")";
            float height = DrawUtils.MeasureString(g, text, DrawUtils.DefaultReportFont, textRect, format).Height;
            // When the measured text is taller than its box, vertical centering is dropped so the
            // wrapped text starts at the top.
            TextFormatFlags flags = height > textRect.Height ? TextFormatFlags.WordBreak : TextFormatFlags.WordBreak | TextFormatFlags.VerticalCenter;
            // Use GDI here
            TextRenderer.DrawText(g, text, DrawUtils.DefaultReportFont, new Rectangle((int)textRect.Left, (int)textRect.Top, (int)textRect.Width, (int)textRect.Height),
              SystemColors.WindowText, flags);
            if (band.IsAncestor)
              g.DrawImage(Res.GetImage(99), Width - 10, (int)(band.Top * zoom + offsetY + 3));
          }
        }
      }
    }
	  
	  /// <summary>
	  /// Inclusive on all four edges, unlike Rectangle.Contains, which leaves out the right and
	  /// bottom edges.
	  /// </summary>
	  private bool IsPointInRect(Point p, Rectangle rect)
	  {
        return (p.X >= rect.Left && p.X <= rect.Right && p.Y >= rect.Top && p.Y <= rect.Bottom);
    }
	  
    #endregion
	  	  	  
	  #region Protected Methods
	  	  	  	  	  
    protected override void OnPaint(PaintEventArgs e)
    {
      if (designer.Locked) return;
      // Reset must run before FillStructure, or every band would be added again on top of the
      // previous paint's tree.
      rootNode.Reset();      
      FillStructure();
      DrawStructure(e.Graphics);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (designer.Locked) return;
      
      List<BandStructureNode> list = new List<BandStructureNode>();
      FlatTree(list, rootNode);
      float zoom = ReportWorkspace.ZoomFactor;
      int offsetY = 24 + ScrollOffset;
      foreach (BandStructureNode node in list)
      {
        foreach (BandBase band in node.Bands)
        {
          // The hit area runs from the node's left edge to the control's right edge, spanning the
          // band's zoomed top and height. A hit replaces the selection with that band and notifies
          // the designer.
          if (IsPointInRect(e.Location, new Rectangle((int)node.Left, (int)(band.Top * zoom) + offsetY, Width - (int)node.Left, (int)(band.Height * zoom))))
          {
            ActiveDesigner.SelectedObjects.Clear();
            ActiveDesigner.SelectedObjects.Add(band);
            ActiveDesigner.SelectionChanged(null);
            break;
          }
        }
      }
    }
	  	  	  	  	  
   protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (designer.Locked) return;
      
      // Depends on the preceding mouse down having selected the band under the cursor; the first
      // popup item of that band's menu is shown at the cursor.
      if (e.Button == MouseButtons.Right)
      {
        if (ActiveDesigner.SelectedObjects.Count > 0)
        {
          if (ActiveDesigner.SelectedObjects[0] is BandBase)
          {
            ContextMenuBar menu = ActiveDesigner.SelectedObjects[0].GetContextMenu();
            if (menu != null)
            {
              PopupItem item = menu.Items[0] as PopupItem;
              item.PopupMenu(PointToScreen(e.Location));
            }
          }
        }
      }
    }
	  	  	  	  	  
    protected override void OnDoubleClick(EventArgs e)
    {
      base.OnDoubleClick(e);
      // Editing happens only for exactly one selected band that lacks the DontEdit restriction.
      if (ActiveDesigner.SelectedObjects.Count == 1)
      {
        if (ActiveDesigner.SelectedObjects[0] is BandBase)
        {
          BandBase band = ActiveDesigner.SelectedObjects[0] as BandBase;
          if (!band.HasRestriction(Restrictions.DontEdit))
            band.HandleDoubleClick();
        }
      }
    }
	  	  	  
    #endregion

    #region Public Methods	  
    public void UpdateButtonText()
    {
      // Re-reads the localized button caption from resources.
      ConfigureButton.Text = Res.Get("Forms,Designer,Panels,Structure,Title");
    }
    #endregion

    // internal helper class
    private class BandStructureNode
    {
      #region Public Fields
      /// <summary>
      /// Indent in pixels: the root starts at -9, and each CreateChild adds 8, giving -1, 7, 15 and
      /// so on by depth.
      /// </summary>
      public float Left;
      /// <summary>
      /// Zoomed top of the first band added to this node.
      /// </summary>
      public float Top;
      /// <summary>
      /// Sum over its own bands of zoomed height plus 4, plus the same amounts from all descendants
      /// through AddHeight.
      /// </summary>
      public float Height;
      public List<BandBase> Bands;
      public List<BandStructureNode> Children;
      public BandStructureNode Parent;
      #endregion Public Fields

      #region Constructors
      public BandStructureNode()
      {
        this.Bands = new List<BandBase>();
        this.Children = new List<BandStructureNode>();
        this.Left = -9;
      }
      #endregion Constructors

      #region Public Methods

      /// <summary>
      /// Passes the height up to every ancestor so each box encloses its nested nodes. At zoom 1, a
      /// band 20 high adds 24 to its node and to each ancestor.
      /// </summary>
      public void AddHeight(float height)
      {
        this.Height += height;
        if (Parent != null)
          Parent.AddHeight(height);
      }

      public BandStructureNode CreateChild()
      {
        BandStructureNode node = new BandStructureNode();
        Children.Add(node);
        node.Parent = this;

        // A child of a node at -1 gets 7, which matches the Left+8 rule.
        if (Left == -1)
          node.Left = 7;
        else
          node.Left = Left + 8;

        return node;
      }

      /// <summary>
      /// When a band's child band has FillUnusedSpace, the child is placed before the band;
      /// otherwise after it. The recursion follows whole chains of child bands.
      /// </summary>
      public void AddBand(BandBase band)
      {
        if (band == null)
          return;

        if (band.Child != null && band.Child.FillUnusedSpace)
        {
          AddBand(band.Child);
          AddBandToStructure(band);
        }
        else
        {
          AddBandToStructure(band);
          AddBand(band.Child);
        }
      }

      private void AddBandToStructure(BandBase band)
      {
        if (band == null)
          return;

        Bands.Add(band);
        float zoom = ReportWorkspace.ZoomFactor;
        // Only the first band sets Top, so the box starts at its first listed band.
        if (Bands.Count == 1)
        {
          Top = band.Top * zoom;
        }
        AddHeight(band.Height * zoom + 4);
      }

      /// <summary>
      /// Clears this node's bands and, recursively, all descendants before dropping them.
      /// </summary>
      public void Reset()
      {
        Bands.Clear();
        while (Children.Count > 0)
        {
          Children[0].Reset();
          Children.RemoveAt(0);
        }
      }
      #endregion Public Methods
    }
  }
}
