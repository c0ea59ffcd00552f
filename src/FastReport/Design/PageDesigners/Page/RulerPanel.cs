/*
 * Builds the page designer's split view: the left pane holds the band tree, and the right pane
 * stacks a horizontal ruler, a vertical ruler and a scrolling container that hosts the report
 * workspace. When the container scrolls, it moves the workspace, whose LocationChanged event runs
 * UpdateRulerPos, so the ruler origins and the tree's scroll offset follow the workspace's Left
 * and Top. Refresh reapplies the static ruler visibility switches before redrawing every part, and
 * ApplyStyle takes its colors from the designer root's UI style.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using FastReport.Utils;

namespace FastReport.Design.PageDesigners.Page
{
  class RulerPanel : SplitContainer
  {
    private HorzRuler hRuler;
    private VertRuler vRuler;
    private Button advancedButton;
    private ControlContainer container;
    private BandStructure tree;
    private ReportPageDesigner designer;
    private ReportWorkspace workspace;
    private ReportPage page;

    public HorzRuler HorizontalRuler
    {
      get { return hRuler; }
    }

    public VertRuler VerticalRuler
    {
      get { return vRuler; }
    }

    public BandStructure Bands
    {
      get { return tree; }
    }

    public ReportWorkspace Workspace
    {
      get { return workspace; }
    }

    Designer Root
    {
      get { return designer.Root; }
    }

    private void UpdateRulerPos()
    {
      // hRuler also runs above the vertical ruler's column, so its origin is offset by that width when it is shown.
      // workspace.Left is negative while scrolled.
      hRuler.Origin = workspace.Left + (ReportWorkspace.ShowVertRuler ? 24 : 0);    // 24 is Width of vRuler
      hRuler.Refresh();
      
      vRuler.Origin = workspace.Top;
      vRuler.Refresh();

      // the tree's boxes start below a 24 px button, as the workspace does below hRuler when it is shown
      tree.ScrollOffset = workspace.Top - (ReportWorkspace.ShowHorzRuler ? 0 : 24);
      tree.Refresh();
    }

    private void Workspace_LocationChanged(object sender, EventArgs e)
    {
      UpdateRulerPos();
    }

    private void AdvancedButton_Click(object sender, EventArgs e)
    {
      // UseAdvancedRuler is a static switch on ReportWorkspace, so the designer's UpdateContent is
      // needed to redraw the rulers and workspace in the new mode.
      ReportWorkspace.UseAdvancedRuler = !ReportWorkspace.UseAdvancedRuler;
      designer.UpdateContent();
    }

    private void RulerPanel_SplitterMoved(object sender, SplitterEventArgs e)
    {
      // free focus to workspace
      workspace.Focus();
    }

    public override void Refresh()
    {
      // the rulers follow the view switches
      hRuler.Visible = ReportWorkspace.ShowHorzRuler;
      vRuler.Visible = ReportWorkspace.ShowVertRuler;
      UpdateRulerPos();
      base.Refresh();
      workspace.Refresh();
      hRuler.Refresh();
      vRuler.Refresh();
      tree.Refresh();
    }

    public void SetBandsVisible(bool show)
    {
      tree.Visible = show;
      // Collapsing Panel1 also hides the splitter, so the workspace side takes the whole width
      // instead of leaving an empty tree pane.
      Panel1Collapsed = !show;
    }

    public RulerPanel(ReportPageDesigner designer)
    {
      this.designer = designer;
      page = designer.Page as ReportPage;

      workspace = new ReportWorkspace(designer);
      // This subscription keeps the rulers in step with scrolling, because ControlContainer moves
      // the workspace on each scroll and so raises LocationChanged.
      workspace.LocationChanged += new EventHandler(Workspace_LocationChanged);

      // ruler
      hRuler = new HorzRuler(designer);
      hRuler.Height = 24;
      hRuler.Dock = DockStyle.Top;

      vRuler = new VertRuler(designer);
      vRuler.Dock = DockStyle.Left;
      vRuler.Width = 24;

      advancedButton = new Button();
      // A 16x16 button at 4,4 sits centered in the 24x24 corner where the two rulers meet.
      advancedButton.Location = new Point(4, 4);
      advancedButton.Size = new Size(16, 16);
      advancedButton.FlatStyle = FlatStyle.Flat;
      advancedButton.FlatAppearance.BorderColor = SystemColors.ButtonFace;
      advancedButton.FlatAppearance.BorderSize = 0;
      advancedButton.Cursor = Cursors.Hand;
      advancedButton.Image = Res.GetImage(81);
      advancedButton.Click += new EventHandler(AdvancedButton_Click);
      hRuler.Controls.Add(advancedButton);

      // content and tree
      tree = new BandStructure(designer);
      tree.Dock = DockStyle.Fill;

      container = new ControlContainer(workspace);
      container.Dock = DockStyle.Fill;

      Panel1.Controls.Add(tree);
      // WinForms docks the last control in the collection first, so hRuler takes the full top
      // strip, vRuler the left strip below it, and container fills what remains.
      Panel2.Controls.AddRange(new System.Windows.Forms.Control[] { container, vRuler, hRuler });

      this.Panel1MinSize = 20;
      // With Panel1 fixed, resizing the panel leaves the tree at its 120 px width, and
      // Panel1MinSize stops the splitter being dragged narrower than 20 px.
      this.FixedPanel = FixedPanel.Panel1;
      this.SplitterDistance = 120;

      this.SplitterMoved += new SplitterEventHandler(RulerPanel_SplitterMoved);

      // Aligns the rulers and tree with the workspace's starting position before any scroll event
      // has happened.
      UpdateRulerPos();
    }

    public void ApplyStyle()
    {
      container.ColorSchemeStyle = UIStyleUtils.GetDotNetBarStyle(this.Root.UIStyle);
      container.Office2007ColorTable = UIStyleUtils.GetOffice2007ColorScheme(this.Root.UIStyle);

      Color controlColor = UIStyleUtils.GetControlColor(this.Root.UIStyle);

      tree.BackColor = controlColor;
      hRuler.BackColor = controlColor;
      vRuler.BackColor = controlColor;
      workspace.BackColor = UIStyleUtils.GetAppWorkspaceColor(this.Root.UIStyle);
      this.BackColor = controlColor;
    }

    /// <summary>
    /// Scrollable panel that hosts exactly one control and scrolls it by moving its Location rather
    /// than through child layout.
    /// </summary>
    private class ControlContainer : FastReport.DevComponents.DotNetBar.PanelX
    {
      #region Private Fields

      private Control control;

      #endregion // Private Fields

      #region Private Methods

      private void UpdateControlPosition()
      {
        // AutoScrollPosition is negative when scrolled, so scrolling 100 px down places the
        // control at Y -100, above the visible top.
        control.Location = new Point(AutoScrollPosition.X, AutoScrollPosition.Y);
      }

      private void control_Resize(object sender, EventArgs e)
      {
        // Adds a 10 px margin and makes room for each scrollbar the other dimension forces; e.g.
        // an 800x1000 control in a 700x600 panel gives 810 > 700, so the height grows by the
        // horizontal bar, and the larger height exceeds 600, so the width grows by the vertical
        // bar.
        Size controlSize = new Size(control.Width + 10, control.Height + 10);
        if (controlSize.Width > Width)
          controlSize.Height += SystemInformation.HorizontalScrollBarHeight;

        if (controlSize.Height > Height)
          controlSize.Width += SystemInformation.VerticalScrollBarWidth;

        AutoScrollMinSize = controlSize;
        // Reapplies the scroll position after the scroll range has changed, then the control is
        // realigned to it below.
        AutoScrollPosition = AutoScrollPosition;

        UpdateControlPosition();
        Refresh();
      }
      #endregion // Private Methods

      #region Protected Methods

      protected override void OnScroll(ScrollEventArgs se)
      {
        base.OnScroll(se);
        UpdateControlPosition();
      }

      protected override void OnMouseDown(MouseEventArgs e)
      {
        base.OnMouseDown(e);
        // a click beside the page gives the keyboard to the page, as a click on it does
        control.Focus();
      }

      protected override void OnPaint(PaintEventArgs e)
      {
        base.OnPaint(e);
        // The drop shadow is drawn only for ribbon styles, read from Config.UIStyle rather than
        // the designer root's style.
        if (UIStyleUtils.ControlStyleIsRibbon(FastReport.Utils.Config.UIStyle))
        {
          // Get Shadow Info
          FastReport.DevComponents.DotNetBar.ShadowPaintInfo shadowInfo = new FastReport.DevComponents.DotNetBar.ShadowPaintInfo();
          shadowInfo.Graphics = e.Graphics;
          // The shadow follows the control's current bounds, which already include the scroll
          // offset.
          shadowInfo.Rectangle = control.Bounds;
          shadowInfo.Size = 6;

          // Paint window shadow
          FastReport.DevComponents.DotNetBar.ShadowPainter.Paint2(shadowInfo);
        }
      }
      #endregion // Protected Methods

      #region Public Methods

      public ControlContainer(Control control)
      {
        this.control = control;

        this.AutoScroll = true;
        this.FastScrolling = false;

        this.Controls.Add(control);
        // Each resize of the hosted control recomputes the scroll range and repositions it.
        control.Resize += new EventHandler(control_Resize);
      }
      #endregion // Public Methods
    }
  }
}
