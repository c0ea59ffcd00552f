/*
 * Draws a report page's bands stacked vertically, each under a caption strip, and lets the user
 * select, move, resize and insert objects with the mouse and keyboard. GetBands fixes the display
 * order, and UpdateContentSizes writes each band's Top from that order and sizes the control. Hit
 * tests, drawing and editing then read those positions in page units, converting mouse points
 * through ZoomFactor. The selection lives in the designer's SelectedObjects, and edits end with
 * Designer.SetModified and a refresh. Static settings for zoom, units, snapping and visibility are
 * shared by all workspaces, and WorkspaceGuides moves the objects whose edges lie on a guide while
 * the guide is dragged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FastReport.Data;
using FastReport.DevComponents.DotNetBar;
using FastReport.Utils;

namespace FastReport.Design.PageDesigners.Page
{
  /// <summary>
  /// Units, zoom and grid of the report workspace, shared by every workspace.
  /// </summary>
  internal class ReportWorkspaceSettings
  {
    /// <summary>
    /// Chooses the units of the status bar coordinates and the grid step.
    /// </summary>
    public PageUnits PageUnits = PageUnits.Centimeters;
    /// <summary>
    /// Scaled by screen DPI / 96 in ZoomFactor; Ctrl+wheel keeps it within 0.25..4.
    /// </summary>
    public float Zoom = 1f;
    public float RulerZoom = 1f;
    public float GridSize = 0.25f;
    public float ReportSize = 1f;
    public bool ShowPageMargins = true;
  }

  /// <summary>
  /// The grid of the report workspace: its units follow the page units, one step is 2.5 mm or 0.1 inch.
  /// </summary>
  internal class ReportWorkspaceGrid
  {
    /// <summary>
    /// Read by DrawBand; hiding the grid does not turn off snapping.
    /// </summary>
    public bool Visible = true;

    public PageUnits GridUnits
    {
      // Reads the static shared settings, so every grid follows the one page unit choice.
      get { return ReportWorkspace.ReportSettings.PageUnits; }
    }

    public float SnapSize
    {
      get
      {
        // Metric units snap to 2.5 mm and every other unit to 0.1 inch, both converted to page
        // units through Units.
        if (GridUnits == PageUnits.Millimeters || GridUnits == PageUnits.Centimeters)
          return FastReport.Utils.Units.Millimeters * 2.5f;
        return FastReport.Utils.Units.Inches * 0.1f;
      }
    }
  }

  /// <summary>
  /// The guides of a page: moving a guide moves the objects whose edge lies on it.
  /// </summary>
  internal class WorkspaceGuides
  {
    private ReportWorkspace workspace;
    /// <summary>
    /// Parallel lists: entry i of attachedByBottom tells whether object i has its start edge
    /// (false) or its end edge (true) on the guide.
    /// </summary>
    private List<ComponentBase> attached = new List<ComponentBase>();
    private List<bool> attachedByBottom = new List<bool>();

    // keeps c when its start edge (or its end edge: by bottom) lies on the guide
    private void Attach(ComponentBase c, float start, float size, float guide)
    {
      // Tolerance is 0.01 page units. When both edges qualify, as for a zero-size object, the
      // start edge wins.
      if (Math.Abs(start - guide) < 0.01f)
      {
        attached.Add(c);
        attachedByBottom.Add(false);
      }
      else if (Math.Abs(start + size - guide) < 0.01f)
      {
        attached.Add(c);
        attachedByBottom.Add(true);
      }
    }

    // page guides (vertical lines)
    public void BeginModificationGuide(int guideIndex)
    {
      // Drops the previous drag's list, so this must be called before each series of ModifyGuide
      // calls.
      attached.Clear();
      attachedByBottom.Clear();
      float guide = workspace.ReportPage.Guides[guideIndex];
      // Page guides are measured from the page's left, so objects are compared by AbsLeft. Bands
      // are skipped because their width follows the page.
      foreach (Base obj in workspace.ReportPage.AllObjects)
      {
        if (obj is ComponentBase && !(obj is BandBase))
        {
          ComponentBase c = obj as ComponentBase;
          Attach(c, c.AbsLeft, c.Width, guide);
        }
      }
    }

    public void ModifyGuide(int guideIndex, float deltaX)
    {
      // Which objects change and how was fixed by BeginModificationGuide; deltaX is the guide's
      // movement since the last call.
      for (int i = 0; i < attached.Count; i++)
      {
        // An object attached by its right edge grows wider and keeps its left; the others shift.
        if (attachedByBottom[i])
          attached[i].Width += deltaX;
        else
          attached[i].Left += deltaX;
      }
    }

    // band guides (horizontal lines)
    public void BeginModificationGuide(BandBase band, int guideIndex)
    {
      attached.Clear();
      attachedByBottom.Clear();
      // Band guides are relative to the band's top, so only the band's direct children are
      // checked, by Top rather than AbsTop.
      float guide = band.Guides[guideIndex];
      foreach (Base obj in band.Objects)
      {
        ComponentBase c = obj as ComponentBase;
        if (c != null)
          Attach(c, c.Top, c.Height, guide);
      }
    }

    public void ModifyGuide(BandBase band, int guideIndex, float deltaY)
    {
      for (int i = 0; i < attached.Count; i++)
      {
        // An object attached by its bottom grows taller and keeps its top; the others shift down
        // or up.
        if (attachedByBottom[i])
          attached[i].Height += deltaY;
        else
          attached[i].Top += deltaY;
      }
    }

    public WorkspaceGuides(ReportWorkspace workspace)
    {
      this.workspace = workspace;
    }
  }

  /// <summary>
  /// The surface of a report page: draws the page, its bands and objects; selects, moves and resizes them with
  /// the mouse and the keyboard; grid and zoom.
  /// </summary>
  internal class ReportWorkspace : Control
  {
    #region Static settings
    /// <summary>
    /// Static, so every open workspace shares these display switches and settings.
    /// </summary>
    public static bool ShowMargins = true;
    public static bool ShowHorzRuler = true;
    public static bool ShowVertRuler = true;
    public static bool ShowColumnsMargins;
    public static bool ShowGuides = true;
    public static bool FullWidthRuler;
    public static bool FullHeightRuler;
    public static bool UseAdvancedRuler;
    /// <summary>
    /// Read inverted while Shift is held during a mouse drag; keyboard nudges always step by the
    /// grid size.
    /// </summary>
    public static bool SnapToGrid = true;
    public static Color RulersColor = SystemColors.Control;
    public static ReportWorkspaceSettings ReportSettings = new ReportWorkspaceSettings();
    public static ReportWorkspaceGrid Grid = new ReportWorkspaceGrid();

    /// <summary>The height of the caption strip above each band, in page units.</summary>
    public const float BandGap = 20;

    public static float ZoomFactor
    {
      // Screen pixels per page unit. Example: zoom 1.5 on a 144 DPI screen gives 1.5 × 144 / 96 =
      // 2.25.
      get { return ReportSettings.Zoom * DrawUtils.ScreenDpi / 96f; }
    }

    public static bool ShiftPressed
    {
      // Reads the keyboard state at the moment of the call, not from an event.
      get { return (Control.ModifierKeys & Keys.Shift) == Keys.Shift; }
    }
    #endregion

    #region Fields
    /// <summary>
    /// Set on each left press in OnMouseDown, read in OnMouseMove, and reset to None in OnMouseDown
    /// and OnMouseUp.
    /// </summary>
    private enum Mode { None, Move, Resize, ResizeBand, Select }
    private ReportPageDesigner pageDesigner;
    private WorkspaceGuides guides;
    private Mode mode;
    /// <summary>
    /// The point up to which the drag has been applied. It advances only by the snapped delta, so a
    /// leftover part of a grid step carries over to the next move.
    /// </summary>
    private PointF lastPoint;
    /// <summary>
    /// The fixed corner of the rubber-band rectangle.
    /// </summary>
    private PointF startPoint;
    /// <summary>
    /// Set once a drag changes something, so a click without motion reports no modification.
    /// </summary>
    private bool moved;
    /// <summary>
    /// Index 0..7 into the Handles array, or -1.
    /// </summary>
    private int resizeHandle;
    private BandBase resizedBand;
    private RectangleF selectionRect;
    private ContextMenuStrip contextMenu;
    /// <summary>
    /// Set during UpdateContentSizes. Refresh skips the layout and OnPaint draws nothing while the
    /// bands are being repositioned.
    /// </summary>
    private bool contentUpdateInProcess;
    private GraphicCache cache = new GraphicCache();
    /// <summary>
    /// Non-null between BeginInsert and the next left click or Escape; while set, a left click
    /// places this object instead of selecting.
    /// </summary>
    private ComponentBase insertedObject;
    #endregion

    #region Properties
    public Designer Designer
    {
      get { return pageDesigner.Designer; }
    }

    public ReportPage ReportPage
    {
      get { return pageDesigner.Page as ReportPage; }
    }

    public WorkspaceGuides Guides
    {
      get { return guides; }
    }

    public bool NotInDesign
    {
      // True when the page is not a report page or the designer is locked; every input handler
      // returns early then.
      get { return ReportPage == null || pageDesigner.Locked; }
    }

    public bool ContentUpdateInProcess
    {
      get { return contentUpdateInProcess || NotInDesign; }
    }

    private SelectedObjectCollection Selection
    {
      get { return Designer.SelectedObjects; }
    }
    #endregion

    #region Layout
    /// <summary>Gets the bands of the page in the order they are shown.</summary>
    public List<BandBase> GetBands()
    {
      // Returns an empty list when the designed page is not a report page.
      List<BandBase> list = new List<BandBase>();
      ReportPage page = ReportPage;
      if (page == null)
        return list;
      // The order of the report title and page header follows TitleBeforeHeader. Each band is
      // followed by its chain of child bands.
      if (page.TitleBeforeHeader)
      {
        AddBand(list, page.ReportTitle);
        AddBand(list, page.PageHeader);
      }
      else
      {
        AddBand(list, page.PageHeader);
        AddBand(list, page.ReportTitle);
      }
      AddBand(list, page.ColumnHeader);
      // Top-level data and group bands are expanded recursively with their headers, nested bands
      // and footers.
      foreach (BandBase band in page.Bands)
        AddDataBand(list, band);
      AddBand(list, page.ColumnFooter);
      AddBand(list, page.ReportSummary);
      AddBand(list, page.PageFooter);
      AddBand(list, page.Overlay);
      return list;
    }

    private void AddBand(List<BandBase> list, BandBase band)
    {
      if (band == null)
        return;
      list.Add(band);
      // Recurses down the Child chain until it reaches null, so each child follows its parent
      // directly.
      AddBand(list, band.Child);
    }

    private void AddDataBand(List<BandBase> list, BandBase band)
    {
      // Order for a data band: header, the band, its nested bands in turn, then footer. Example: a
      // data band holding one nested data band gives Header, Data, NestedHeader, Nested,
      // NestedFooter, Footer, with child bands after each.
      if (band is DataBand)
      {
        DataBand data = band as DataBand;
        AddBand(list, data.Header);
        AddBand(list, data);
        foreach (BandBase child in data.Bands)
          AddDataBand(list, child);
        AddBand(list, data.Footer);
      }
      else if (band is GroupHeaderBand)
      {
        // Order for a group: header, group header, nested group or data band, group footer,
        // footer. A nested group comes before the group's own data band.
        GroupHeaderBand group = band as GroupHeaderBand;
        AddBand(list, group.Header);
        AddBand(list, group);
        if (group.NestedGroup != null)
          AddDataBand(list, group.NestedGroup);
        if (group.Data != null)
          AddDataBand(list, group.Data);
        AddBand(list, group.GroupFooter);
        AddBand(list, group.Footer);
      }
      else
        AddBand(list, band);
    }

    /// <summary>Gets the width of the page's printable area, in page units.</summary>
    public float PageWidth
    {
      get
      {
        ReportPage page = ReportPage;
        if (page == null)
          return 0;
        // Paper size and margins are in millimeters. Example: 210 − 10 − 10 = 190 mm, times
        // Units.Millimeters, gives the width in page units.
        return (page.PaperWidth - page.LeftMargin - page.RightMargin) * Units.Millimeters;
      }
    }

    /// <summary>Places the bands one under the other and sizes the workspace.</summary>
    public void UpdateContentSizes()
    {
      if (ReportPage == null)
        return;
      // The band setters below and the size change can lead to Refresh or OnPaint. The flag makes
      // them skip work until the layout is finished, and finally clears it even on an exception.
      contentUpdateInProcess = true;
      try
      {
        // Each band sits below a BandGap-tall caption strip. Example: bands 40 and 60 high get Top
        // 20 and 80, and y ends at 160.
        float y = BandGap;
        float width = PageWidth;
        foreach (BandBase band in GetBands())
        {
          band.Left = 0;
          band.Top = y;
          band.Width = width;
          y += band.Height + BandGap;
        }
        // The control's pixel size is the laid-out page size times the zoom, plus one pixel.
        Size = new Size((int)Math.Round(width * ZoomFactor) + 1, (int)Math.Round(y * ZoomFactor) + 1);
      }
      finally
      {
        contentUpdateInProcess = false;
      }
    }

    public void ResetSplitterPosition()
    {
      pageDesigner.Rulers.SplitterDistance = 120;
    }

    public void ClearRulers()
    {
      ReportPage page = ReportPage;
      // Band guides are collected from the displayed bands only, then a single DeleteGuides
      // modification is reported.
      if (page.Guides != null)
        page.Guides.Clear();
      foreach (BandBase band in GetBands())
        if (band.Guides != null)
          band.Guides.Clear();
      Designer.SetModified(null, "DeleteGuides");
    }
    #endregion

    #region Hit tests
    private RectangleF AbsBounds(ComponentBase c)
    {
      // In page units, unzoomed; mouse points must go through ToPage before being compared with
      // it.
      return new RectangleF(c.AbsLeft, c.AbsTop, c.Width, c.Height);
    }

    private ComponentBase ObjectAt(PointF p)
    {
      // Objects take priority over bands. Bands are scanned from last to first and their objects
      // from last to first, so the first hit is the one drawn last, on top.
      List<BandBase> bands = GetBands();
      // objects first, the topmost (last drawn) wins
      for (int i = bands.Count - 1; i >= 0; i--)
      {
        ObjectCollection objects = bands[i].AllObjects;
        for (int j = objects.Count - 1; j >= 0; j--)
        {
          ComponentBase c = objects[j] as ComponentBase;
          if (c != null && !(c is BandBase) && AbsBounds(c).Contains(p))
            return c;
        }
      }
      foreach (BandBase band in bands)
      {
        // A band matches on its caption strip or body. The upper bound is inclusive, so at the
        // exact boundary the earlier band wins here, while BandAt gives the next band.
        if (p.Y >= band.Top - BandGap && p.Y <= band.Top + band.Height)
          return band;
      }
      return null;
    }

    private BandBase BandAt(float y)
    {
      // The caption strip counts as part of the band below it. Null means the point is below the
      // last band.
      foreach (BandBase band in GetBands())
      {
        if (y >= band.Top - BandGap && y < band.Top + band.Height)
          return band;
      }
      return null;
    }

    private PointF[] Handles(RectangleF r)
    {
      // Eight handles clockwise from top-left: 0 top-left, 1 top-middle, 2 top-right, 3
      // right-middle, 4 bottom-right, 5 bottom-middle, 6 bottom-left, 7 left-middle.
      // ResizeSelection and the cursor choice rely on this numbering.
      return new PointF[] {
        new PointF(r.Left, r.Top), new PointF(r.Left + r.Width / 2, r.Top), new PointF(r.Right, r.Top),
        new PointF(r.Right, r.Top + r.Height / 2), new PointF(r.Right, r.Bottom), new PointF(r.Left + r.Width / 2, r.Bottom),
        new PointF(r.Left, r.Bottom), new PointF(r.Left, r.Top + r.Height / 2) };
    }

    // returns the index of the resize handle under the point of a single selected object, or -1
    private int HandleAt(PointF p)
    {
      // Handles are only active for a single selected object that allows resizing.
      if (Selection.Count != 1)
        return -1;
      ComponentBase c = Selection[0] as ComponentBase;
      if (c == null || c is BandBase || !c.HasFlag(Flags.CanResize) || c.HasRestriction(Restrictions.DontResize))
        return -1;
      // Four screen pixels expressed in page units, so the grab area keeps its on-screen size; at
      // zoom 2 it is 2 units.
      float d = 4 / ZoomFactor;
      PointF[] handles = Handles(AbsBounds(c));
      // On a tiny object the handles overlap, and the lowest index wins.
      for (int i = 0; i < handles.Length; i++)
      {
        if (Math.Abs(handles[i].X - p.X) <= d && Math.Abs(handles[i].Y - p.Y) <= d)
          return i;
      }
      return -1;
    }

    private BandBase BandEdgeAt(PointF p)
    {
      // Only a band's bottom edge can be dragged, within three screen pixels; the first band in
      // display order within reach wins.
      float d = 3 / ZoomFactor;
      foreach (BandBase band in GetBands())
      {
        if (Math.Abs(band.Top + band.Height - p.Y) <= d && band.HasFlag(Flags.CanResize))
          return band;
      }
      return null;
    }
    #endregion

    #region Selection
    private void SelectOnly(Base obj)
    {
      // Clears first, so the object and its group mates become the whole selection.
      Selection.Clear();
      Selection.Add(obj);
      AddGroup(obj);
    }

    // objects of a group are selected together
    private void AddGroup(Base obj)
    {
      ComponentBase c = obj as ComponentBase;
      // GroupIndex 0 means the object is not grouped.
      if (c == null || c is BandBase || c.GroupIndex == 0)
        return;
      foreach (Base other in ReportPage.AllObjects)
      {
        // Adds every other page object that shares the group index, skipping objects already
        // selected so nothing is added twice.
        if (other is ComponentBase && other != obj && (other as ComponentBase).GroupIndex == c.GroupIndex && !Selection.Contains(other))
          Selection.Add(other);
      }
    }

    private void NotifySelection()
    {
      Designer.SelectionChanged(null);
      // Refresh also lays the bands out again before painting.
      Refresh();
    }

    public Base GetSelection()
    {
      // Falls back to the page when nothing is selected.
      return Selection.Count > 0 ? Selection[0] : ReportPage;
    }

    #endregion

    #region Editing
    private float Snap(float value)
    {
      // Rounds to the nearest grid step. Example: with step 10, 23 gives round(2.3) × 10 = 20 and
      // 26 gives 30.
      if (!SnapToGrid)
        return value;
      float snap = Grid.SnapSize;
      return (float)Math.Round(value / snap) * snap;
    }

    private float ToUnits(float value)
    {
      // Converts page units to the chosen display unit; hundredths of an inch is the fallback for
      // any other value.
      switch (ReportSettings.PageUnits)
      {
        case PageUnits.Millimeters: return value / Units.Millimeters;
        case PageUnits.Centimeters: return value / Units.Centimeters;
        case PageUnits.Inches: return value / Units.Inches;
        default: return value / Units.HundrethsOfInch;
      }
    }

    private void ShowStatus(PointF p)
    {
      // Coordinates are shown with two decimals. Size and name are added only for a single
      // selected component.
      string location = String.Format("{0:0.00}; {1:0.00}", ToUnits(p.X), ToUnits(p.Y));
      string size = "";
      string text = "";
      if (Selection.Count == 1 && Selection[0] is ComponentBase)
      {
        ComponentBase c = Selection[0] as ComponentBase;
        size = String.Format("{0:0.00}; {1:0.00}", ToUnits(c.Width), ToUnits(c.Height));
        text = c.Name;
      }
      Designer.ShowStatus(location, size, text);
    }

    private bool CanMove(Base obj)
    {
      // Bands never move with the selection; their position comes from UpdateContentSizes.
      return obj is ComponentBase && !(obj is BandBase) && obj.HasFlag(Flags.CanMove) && !obj.HasRestriction(Restrictions.DontMove);
    }

    private void MoveSelection(float dx, float dy)
    {
      // Objects that can't move are skipped silently, so a mixed selection moves only its movable
      // part.
      foreach (Base obj in Selection)
      {
        if (CanMove(obj))
        {
          ComponentBase c = obj as ComponentBase;
          c.Left += dx;
          c.Top += dy;
        }
      }
    }

    private void ResizeSelection(float dx, float dy)
    {
      // Callers ensure that exactly one non-band component is selected (HandleAt or the Shift
      // check in OnKeyDown).
      ComponentBase c = Selection[0] as ComponentBase;
      RectangleF r = new RectangleF(c.Left, c.Top, c.Width, c.Height);
      // Each handle moves only the edges it touches. Example: handle 4 on a 10×10 object at (0,0)
      // with dx = 5 and dy = −2 gives 15×8 at (0,0).
      switch (resizeHandle)
      {
        case 0: r = RectangleF.FromLTRB(r.Left + dx, r.Top + dy, r.Right, r.Bottom); break;
        case 1: r = RectangleF.FromLTRB(r.Left, r.Top + dy, r.Right, r.Bottom); break;
        case 2: r = RectangleF.FromLTRB(r.Left, r.Top + dy, r.Right + dx, r.Bottom); break;
        case 3: r = RectangleF.FromLTRB(r.Left, r.Top, r.Right + dx, r.Bottom); break;
        case 4: r = RectangleF.FromLTRB(r.Left, r.Top, r.Right + dx, r.Bottom + dy); break;
        case 5: r = RectangleF.FromLTRB(r.Left, r.Top, r.Right, r.Bottom + dy); break;
        case 6: r = RectangleF.FromLTRB(r.Left + dx, r.Top, r.Right, r.Bottom + dy); break;
        case 7: r = RectangleF.FromLTRB(r.Left + dx, r.Top, r.Right, r.Bottom); break;
      }
      // A change that would flip the rectangle is dropped whole, so the object keeps its last
      // size; zero width or height is allowed.
      if (r.Width < 0 || r.Height < 0)
        return;
      c.Left = r.Left;
      c.Top = r.Top;
      c.Width = r.Width;
      c.Height = r.Height;
    }

    // an object moved over another band goes to that band
    private void UpdateParents()
    {
      foreach (Base obj in Selection)
      {
        ComponentBase c = obj as ComponentBase;
        // Objects inside non-band containers, and fixed objects, keep their parent.
        if (!CanMove(obj) || !(c.Parent is BandBase))
          continue;
        // The band is found from the object's absolute top, so an object dropped on a caption
        // strip goes to the band below it.
        BandBase band = BandAt(c.AbsTop);
        if (band != null && band != c.Parent && c.HasFlag(Flags.CanChangeParent))
        {
          // Absolute coordinates are read before reparenting, because AbsLeft and AbsTop depend on
          // the parent. Left and Top are then recomputed so the object stays where it was dropped.
          float absLeft = c.AbsLeft;
          float absTop = c.AbsTop;
          c.Parent = band;
          c.Left = absLeft - band.AbsLeft;
          c.Top = absTop - band.AbsTop;
        }
      }
    }

    public void Paste(ObjectCollection list, InsertFrom source)
    {
      BandBase band = null;
      // Target band: the selected band, else the parent band of the first selected object, else
      // the first data band shown, else the first band. Nothing is pasted on a page without bands.
      if (Selection.Count > 0 && Selection[0] is BandBase)
        band = Selection[0] as BandBase;
      else if (Selection.Count > 0 && Selection[0] is ComponentBase && (Selection[0] as ComponentBase).Parent is BandBase)
        band = (Selection[0] as ComponentBase).Parent as BandBase;
      if (band == null)
      {
        List<BandBase> bands = GetBands();
        if (bands.Count == 0)
          return;
        band = bands[0];
        foreach (BandBase b in bands)
        {
          if (b is DataBand)
          {
            band = b;
            break;
          }
        }
      }
      // The pasted objects become the new selection.
      Selection.Clear();
      foreach (Base obj in list)
      {
        // The objects keep their Left and Top, now relative to the target band.
        obj.Parent = band;
        obj.CreateUniqueName();
        // Nested objects are renamed too, so a pasted container does not clash with existing
        // names.
        foreach (Base child in obj.AllObjects)
          child.CreateUniqueName();
        Selection.Add(obj);
      }
      Designer.SetModified(null, source == InsertFrom.NewObject ? "Insert" : "Paste");
      // Lays the bands out again before the refresh, in case the paste changed their content.
      UpdateContentSizes();
      NotifySelection();
    }

    /// <summary>Starts inserting: the next click on a band puts the object there.</summary>
    public void BeginInsert(ComponentBase obj)
    {
      insertedObject = obj;
      // Focus lets Escape in OnKeyDown cancel the pending insert.
      Cursor = Cursors.Cross;
      Focus();
    }

    private void EndInsert(PointF p)
    {
      ComponentBase obj = insertedObject;
      insertedObject = null;
      Cursor = Cursors.Default;
      // A click outside every band ends the insert without adding anything.
      BandBase band = BandAt(p.Y);
      if (band == null)
        return;
      // The same default size of 3 × 0.5 cm that the page designer gives when inserting directly.
      if (obj.Width == 0)
        obj.Width = Units.Centimeters * 3;
      if (obj.Height == 0)
        obj.Height = Units.Centimeters * 0.5f;
      obj.Left = Snap(p.X);
      // Top is relative to the band. A click on the caption strip would give a negative value, so
      // it is clamped to 0.
      obj.Top = Math.Max(0, Snap(p.Y - band.Top));
      // a new matrix gets its template, a new table a few cells, a new subreport a page of its own
      if (obj is Matrix.MatrixObject)
        (obj as Matrix.MatrixObject).BuildTemplate();
      else if (obj is Table.TableBase)
      {
        (obj as Table.TableBase).ColumnCount = 3;
        (obj as Table.TableBase).RowCount = 3;
      }
      SubreportObject subreport = obj as SubreportObject;
      if (subreport != null)
      {
        // The subreport's page is added to the active report with one data band of its preferred
        // height.
        subreport.ReportPage = new ReportPage();
        Designer.ActiveReport.Pages.Add(subreport.ReportPage);
        subreport.ReportPage.CreateUniqueName();
        DataBand data = new DataBand();
        subreport.ReportPage.Bands.Add(data);
        data.CreateUniqueName();
        data.Height = data.GetPreferredSize().Height;
      }
      // Selecting the band makes Paste put the object on it.
      Selection.Clear();
      Selection.Add(band);
      ObjectCollection list = new ObjectCollection();
      list.Add(obj);
      Paste(list, InsertFrom.NewObject);
      // Rebuilds the page tabs with this page's index, because the subreport added a page.
      if (subreport != null)
        Designer.ActiveReportTab.InitPages(Designer.ActiveReport.Pages.IndexOf(ReportPage));
    }

    public void Cut()
    {
      Designer.ClipboardTools.Cut();
    }

    public void Delete()
    {
      // The page is then selected, so the selection no longer holds the deleted objects.
      Designer.cmdDelete.Invoke();
      Selection.Clear();
      Selection.Add(ReportPage);
      NotifySelection();
    }
    #endregion

    #region Drawing
    private void DrawObject(Graphics g, ReportComponentBase c)
    {
      float z = ZoomFactor;
      RectangleF r = AbsBounds(c);
      // Screen rectangle for the dotted frame; the object draws itself through the paint args,
      // scaled by z and sharing the workspace's graphic cache.
      RectangleF zr = new RectangleF(r.Left * z, r.Top * z, r.Width * z, r.Height * z);
      c.Draw(new FRPaintEventArgs(g, z, z, cache));
      // an object with no border lines shows a light frame
      if (c.Border.Lines == BorderLines.None && !(c is LineObject))
      {
        using (Pen pen = new Pen(Color.Silver))
        {
          pen.DashStyle = DashStyle.Dot;
          g.DrawRectangle(pen, zr.Left, zr.Top, zr.Width, zr.Height);
        }
      }
    }

    private void DrawBand(Graphics g, BandBase band)
    {
      float z = ZoomFactor;
      // The caption strip spans the printable width just above the band's Top.
      RectangleF caption = new RectangleF(0, (band.Top - BandGap) * z, PageWidth * z, BandGap * z);
      bool selected = Selection.Contains(band);
      using (Brush b = new SolidBrush(selected ? Color.FromArgb(255, 200, 220, 245) : Color.FromArgb(255, 232, 232, 232)))
        g.FillRectangle(b, caption);
      g.DrawRectangle(SystemPens.ControlDark, caption.Left, caption.Top, caption.Width - 1, caption.Height);
      ObjectInfo info = RegisteredObjects.FindObjectInfo(band);
      // Caption text is the localized object kind, a colon, then the band name; the kind is left
      // out when the band type is not registered.
      string text = (info != null ? Res.TryGet(info.Text) + ": " : "") + band.Name;
      // The font size scales with the zoom, so the caption keeps its proportion to the strip.
      using (Font font = new Font(DrawUtils.DefaultReportFont.FontFamily, 8f * z))
        g.DrawString(text, font, SystemBrushes.WindowText, caption.Left + 4, caption.Top + 3 * z);

      RectangleF area = new RectangleF(0, band.Top * z, PageWidth * z, band.Height * z);
      // Only a solid fill with nonzero alpha is painted; other fills leave the white background.
      if (band.Fill is SolidFill && (band.Fill as SolidFill).Color.A > 0)
      {
        using (Brush b = new SolidBrush((band.Fill as SolidFill).Color))
          g.FillRectangle(b, area);
      }
      // grid
      if (Grid.Visible)
      {
        float step = Grid.SnapSize * z;
        // Dots are skipped when a step is under 4 screen pixels, so low zoom does not flood the
        // band with dots.
        if (step >= 4)
        {
          // One-pixel dots at each grid step across the band, starting at its top.
          for (float x = 0; x < area.Width; x += step)
            for (float y = area.Top; y < area.Bottom; y += step)
              g.FillRectangle(Brushes.Gainsboro, x, y, 1, 1);
        }
      }
      using (Pen pen = new Pen(Color.Gray))
      {
        pen.DashStyle = DashStyle.Dash;
        g.DrawLine(pen, area.Left, area.Bottom, area.Right, area.Bottom);
      }
      if (ShowGuides && band.Guides != null)
      {
        using (Pen pen = new Pen(Color.CornflowerBlue))
          foreach (float guide in band.Guides)
            g.DrawLine(pen, 0, (band.Top + guide) * z, area.Right, (band.Top + guide) * z);
      }
      foreach (Base obj in band.AllObjects)
      {
        // Bands found among the objects are skipped, since each band is drawn by its own DrawBand
        // call.
        if (obj is ReportComponentBase && !(obj is BandBase))
          DrawObject(g, obj as ReportComponentBase);
      }
    }

    private void DrawSelection(Graphics g)
    {
      float z = ZoomFactor;
      foreach (Base obj in Selection)
      {
        ComponentBase c = obj as ComponentBase;
        if (c == null || c is BandBase)
          continue;
        RectangleF r = AbsBounds(c);
        foreach (PointF p in Handles(r))
        {
          // Handles are 5 screen pixels wide around each point, whatever the zoom.
          RectangleF h = new RectangleF(p.X * z - 2, p.Y * z - 2, 5, 5);
          // White handles mark a single selection, which can be resized; black ones a
          // multi-selection.
          g.FillRectangle(Selection.Count == 1 ? Brushes.White : Brushes.Black, h);
          g.DrawRectangle(Pens.Black, h.X, h.Y, h.Width, h.Height);
        }
      }
      if (mode == Mode.Select)
      {
        RectangleF r = selectionRect;
        using (Pen pen = new Pen(Color.Black))
        {
          pen.DashStyle = DashStyle.Dot;
          g.DrawRectangle(pen, r.Left * z, r.Top * z, r.Width * z, r.Height * z);
        }
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      Graphics g = e.Graphics;
      // Cleared even when nothing else is drawn, so a locked or non-report page shows blank.
      g.Clear(Color.White);
      if (NotInDesign || contentUpdateInProcess)
        return;
      foreach (BandBase band in GetBands())
        DrawBand(g, band);
      ReportPage page = ReportPage;
      if (ShowGuides && page.Guides != null)
      {
        using (Pen pen = new Pen(Color.CornflowerBlue))
          foreach (float guide in page.Guides)
            g.DrawLine(pen, guide * ZoomFactor, 0, guide * ZoomFactor, Height);
      }
      DrawSelection(g);
      g.DrawRectangle(SystemPens.ControlDarkDark, 0, 0, Width - 1, Height - 1);
      // the workspace is the area inside the page margins: its edges are drawn as the margin lines
      if (ShowMargins)
      {
        using (Pen pen = new Pen(Color.Red))
        {
          pen.DashStyle = DashStyle.Dash;
          g.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
        }
      }
    }
    #endregion

    #region Mouse and keyboard
    private PointF ToPage(Point p)
    {
      // Screen pixels to page units, the inverse of ZoomFactor.
      return new PointF(p.X / ZoomFactor, p.Y / ZoomFactor);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      Focus();
      if (NotInDesign)
        return;
      PointF p = ToPage(e.Location);
      lastPoint = p;
      startPoint = p;
      moved = false;
      mode = Mode.None;
      // Other buttons only select the object under the cursor when it isn't already selected, so a
      // multi-selection survives for the context menu on release.
      if (e.Button != MouseButtons.Left)
      {
        ComponentBase hit = ObjectAt(p);
        if (hit != null && !Selection.Contains(hit))
        {
          SelectOnly(hit);
          NotifySelection();
        }
        return;
      }

      // A pending insert consumes the click.
      if (insertedObject != null)
      {
        EndInsert(p);
        return;
      }

      // The format painter is applied to a clicked object; a click elsewhere turns it off.
      if (Designer.UseFormatPainter)
      {
        ReportComponentBase target = ObjectAt(p) as ReportComponentBase;
        if (target != null && !(target is BandBase))
          Designer.ApplyFormatPainter(target);
        else
          Designer.UseFormatPainter = false;
        Refresh();
        return;
      }

      // Handles are checked first, then band edges, then objects, so a handle lying over a band
      // edge resizes the object.
      resizeHandle = HandleAt(p);
      if (resizeHandle != -1)
      {
        mode = Mode.Resize;
        return;
      }
      resizedBand = BandEdgeAt(p);
      if (resizedBand != null)
      {
        mode = Mode.ResizeBand;
        return;
      }

      ComponentBase obj = ObjectAt(p);
      // Either Shift or Control toggles objects in and out of the selection.
      bool toggle = (ModifierKeys & (Keys.Shift | Keys.Control)) != 0;
      if (obj != null && !(obj is BandBase))
      {
        if (toggle)
        {
          if (Selection.Contains(obj))
            Selection.Remove(obj);
          else
          {
            // Adding to a selection that holds the page or a band starts afresh, so objects are
            // never mixed with them.
            if (Selection.IsPageSelected || (Selection.Count > 0 && Selection[0] is BandBase))
              Selection.Clear();
            Selection.Add(obj);
            AddGroup(obj);
          }
        }
        else if (!Selection.Contains(obj))
          SelectOnly(obj);
        // Move mode starts even when the toggle just removed the object; the later move skips
        // nothing and acts on what is selected.
        mode = Mode.Move;
      }
      else if (obj is BandBase && p.Y < obj.AbsTop)
      {
        // the band's caption selects the band
        SelectOnly(obj);
      }
      else
      {
        // Empty space or a band body: a plain click selects the band or page and starts a rubber
        // band, while a toggle keeps the selection.
        if (!toggle)
        {
          Selection.Clear();
          Selection.Add(obj != null ? obj : ReportPage);
        }
        mode = Mode.Select;
        selectionRect = new RectangleF(p, SizeF.Empty);
      }
      NotifySelection();
      ShowStatus(p);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      if (NotInDesign)
        return;
      PointF p = ToPage(e.Location);
      // Hovering only picks the cursor by handle, band edge, insert or format painter state.
      if (e.Button == MouseButtons.None)
      {
        int handle = HandleAt(p);
        if (handle == 0 || handle == 4)
          Cursor = Cursors.SizeNWSE;
        else if (handle == 2 || handle == 6)
          Cursor = Cursors.SizeNESW;
        else if (handle == 1 || handle == 5 || BandEdgeAt(p) != null)
          Cursor = Cursors.SizeNS;
        else if (handle == 3 || handle == 7)
          Cursor = Cursors.SizeWE;
        else
          Cursor = insertedObject != null ? Cursors.Cross : Designer.UseFormatPainter ? Cursors.Hand : Cursors.Default;
        ShowStatus(p);
        return;
      }
      if (e.Button != MouseButtons.Left)
        return;
      float dx = p.X - lastPoint.X;
      float dy = p.Y - lastPoint.Y;
      switch (mode)
      {
        case Mode.Move:
        case Mode.Resize:
        case Mode.ResizeBand:
          // Shift inverts the setting: with SnapToGrid on, Shift moves freely; with it off, Shift
          // snaps.
          bool snap = SnapToGrid != ShiftPressed;
          if (snap)
          {
            float step = Grid.SnapSize;
            // Deltas are cut to whole grid steps toward zero. Example: step 10 and a 23-unit move
            // apply 20, and the 3 left over remain because lastPoint advances by 20 only.
            dx = (int)(dx / step) * step;
            dy = (int)(dy / step) * step;
          }
          // Nothing happens until the movement reaches a whole step.
          if (dx == 0 && dy == 0)
            return;
          if (mode == Mode.Move)
            MoveSelection(dx, dy);
          else if (mode == Mode.Resize)
            ResizeSelection(dx, dy);
          else if (resizedBand.Height + dy >= 0)
          {
            // The band height never goes below zero. The layout and rulers follow at once, because
            // the bands below shift.
            resizedBand.Height += dy;
            UpdateContentSizes();
            pageDesigner.Rulers.Refresh();
          }
          // Advances by the applied delta, not to the mouse position, as explained above.
          lastPoint = new PointF(lastPoint.X + dx, lastPoint.Y + dy);
          moved = true;
          break;
        case Mode.Select:
          // Normalized so dragging up or left still gives a positive width and height.
          selectionRect = RectangleF.FromLTRB(Math.Min(startPoint.X, p.X), Math.Min(startPoint.Y, p.Y),
            Math.Max(startPoint.X, p.X), Math.Max(startPoint.Y, p.Y));
          break;
      }
      Refresh();
      ShowStatus(p);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (NotInDesign)
        return;
      if (e.Button == MouseButtons.Right)
      {
        // the selected object's own menu, as the band structure shows it; the workspace's own menu for the page
        ContextMenuBar menu = Selection.Count == 0 || Selection.IsPageSelected ? null : Selection[0].GetContextMenu();
        // The object's own menu is shown from its first item, the root popup built by
        // GetContextMenu.
        if (menu != null)
          (menu.Items[0] as PopupItem).PopupMenu(PointToScreen(e.Location));
        else
        {
          // Enabled states are read from the commands each time before the menu is shown.
          UpdateContextMenu();
          contextMenu.Show(this, e.Location);
        }
        return;
      }
      // The mode is saved and then cleared, so a release always ends the drag whatever follows.
      Mode m = mode;
      mode = Mode.None;
      // One modification per drag, named by its kind; drags that changed nothing report none.
      if (m == Mode.Move && moved)
      {
        UpdateParents();
        Designer.SetModified(null, "Move");
      }
      else if (m == Mode.Resize && moved)
        Designer.SetModified(null, "Size");
      else if (m == Mode.ResizeBand && moved)
        Designer.SetModified(null, "ChangeHeight");
      else if (m == Mode.Select && selectionRect.Width > 0 && selectionRect.Height > 0)
      {
        Selection.Clear();
        // Selects every non-band object that intersects the rectangle, not only those fully
        // inside; a click with no drag skips this.
        foreach (BandBase band in GetBands())
        {
          foreach (Base obj in band.AllObjects)
          {
            if (obj is ComponentBase && !(obj is BandBase) && AbsBounds(obj as ComponentBase).IntersectsWith(selectionRect))
              Selection.Add(obj);
          }
        }
        if (Selection.Count == 0)
          Selection.Add(ReportPage);
        NotifySelection();
      }
      Refresh();
    }

    // Ctrl+wheel zooms the page
    protected override void OnMouseWheel(MouseEventArgs e)
    {
      if ((ModifierKeys & Keys.Control) != 0)
      {
        // Each notch changes the zoom by ±0.25 whatever the size of Delta, clamped to 0.25..4.
        // Example: 4 + 0.25 stays 4.
        float zoom = ReportSettings.Zoom + (e.Delta > 0 ? 0.25f : -0.25f);
        ReportSettings.Zoom = Math.Max(0.25f, Math.Min(4f, zoom));
        // The page designer updates its content so the workspace and rulers take the new zoom.
        pageDesigner.UpdateContent();
        return;
      }
      base.OnMouseWheel(e);
    }

    protected override void OnDoubleClick(EventArgs e)
    {
      base.OnDoubleClick(e);
      if (NotInDesign)
        return;
      if (Designer.cmdEdit.Enabled)
        Designer.cmdEdit.Invoke();
      Refresh();
    }

    protected override bool IsInputKey(Keys keyData)
    {
      // Arrow keys are treated as input, so they reach OnKeyDown instead of moving focus to
      // another control.
      switch (keyData & Keys.KeyCode)
      {
        case Keys.Left:
        case Keys.Right:
        case Keys.Up:
        case Keys.Down:
          return true;
      }
      return base.IsInputKey(keyData);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      if (NotInDesign)
        return;
      if (e.KeyCode == Keys.Delete)
      {
        if (Designer.cmdDelete.Enabled)
          Delete();
        return;
      }
      if (e.KeyCode == Keys.Escape)
      {
        // Escape cancels a pending insert and the format painter, then selects the page.
        insertedObject = null;
        Cursor = Cursors.Default;
        Designer.UseFormatPainter = false;
        Selection.Clear();
        Selection.Add(ReportPage);
        NotifySelection();
        return;
      }
      if (e.Control && e.KeyCode == Keys.C)
      {
        Designer.cmdCopy.Invoke(this, EventArgs.Empty);
        return;
      }
      if (e.Control && e.KeyCode == Keys.X)
      {
        Designer.cmdCut.Invoke(this, EventArgs.Empty);
        return;
      }
      if (e.Control && e.KeyCode == Keys.V)
      {
        Designer.cmdPaste.Invoke(this, EventArgs.Empty);
        return;
      }
      // An arrow key moves by one grid step, or by 1 page unit with Control, whatever SnapToGrid
      // says.
      float step = e.Control ? 1 : Grid.SnapSize;
      float dx = 0, dy = 0;
      switch (e.KeyCode)
      {
        case Keys.Left: dx = -step; break;
        case Keys.Right: dx = step; break;
        case Keys.Up: dy = -step; break;
        case Keys.Down: dy = step; break;
        default: return;
      }
      if (Designer.SelectedComponents.Count == 0)
        return;
      if (e.Shift)
      {
        // Shift+arrow resizes only a single non-band component.
        if (Selection.Count != 1 || !(Selection[0] is ComponentBase) || Selection[0] is BandBase)
          return;
        // Forcing handle 4 makes only the right and bottom edges move.
        resizeHandle = 4;
        ResizeSelection(dx, dy);
        Designer.SetModified(null, "Size");
      }
      else
      {
        MoveSelection(dx, dy);
        Designer.SetModified(null, "Move");
      }
      Refresh();
      // Marks the arrow key as used by the workspace.
      e.Handled = true;
    }

    private ToolStripMenuItem MenuItem(string text, DesignerCommand command)
    {
      ToolStripMenuItem item = new ToolStripMenuItem(text);
      // The tag lets UpdateContextMenu copy the command's Enabled state before each show.
      item.Tag = command;
      item.Click += (s, e) => command.Invoke(s, e);
      return item;
    }

    private void UpdateContextMenu()
    {
      foreach (ToolStripItem item in contextMenu.Items)
      {
        if (item.Tag is DesignerCommand)
          item.Enabled = (item.Tag as DesignerCommand).Enabled;
      }
    }

    private void CreateContextMenu()
    {
      MyRes res = new MyRes("Designer,Menu");
      contextMenu = new ContextMenuStrip();
      contextMenu.Items.AddRange(new ToolStripItem[] {
        MenuItem(res.Get("Cut"), Designer.cmdCut),
        MenuItem(res.Get("Copy"), Designer.cmdCopy),
        MenuItem(res.Get("Paste"), Designer.cmdPaste),
        MenuItem(res.Get("Delete"), Designer.cmdDelete),
        new ToolStripSeparator(),
        MenuItem(res.Get("Group"), Designer.cmdGroup),
        MenuItem(res.Get("Ungroup"), Designer.cmdUngroup),
        new ToolStripSeparator(),
        MenuItem(Res.Get("Designer,Menu,Arrange,BringToFront"), Designer.cmdBringToFront),
        MenuItem(Res.Get("Designer,Menu,Arrange,SendToBack"), Designer.cmdSendToBack),
        new ToolStripSeparator(),
        MenuItem(res.Get("SelectAll"), Designer.cmdSelectAll) });
    }
    #endregion

    protected override void OnDragOver(DragEventArgs drgevent)
    {
      base.OnDragOver(drgevent);
      ToolWindows.DictionaryWindow.DictionaryWindow.DraggedItem item =
        drgevent.Data.GetData(typeof(ToolWindows.DictionaryWindow.DictionaryWindow.DraggedItem)) as ToolWindows.DictionaryWindow.DictionaryWindow.DraggedItem;
      Point p = PointToClient(new Point(drgevent.X, drgevent.Y));
      // The drop is allowed only over a band and for items other than a whole data source; client
      // pixels are converted to page units first.
      drgevent.Effect = item != null && !(item.Obj is DataSourceBase) && BandAt(p.Y / ZoomFactor) != null ? DragDropEffects.Move : DragDropEffects.None;
    }

    // a data column, parameter or total dropped on a band becomes a text object showing its value
    protected override void OnDragDrop(DragEventArgs drgevent)
    {
      base.OnDragDrop(drgevent);
      ToolWindows.DictionaryWindow.DictionaryWindow.DraggedItem item =
        drgevent.Data.GetData(typeof(ToolWindows.DictionaryWindow.DictionaryWindow.DraggedItem)) as ToolWindows.DictionaryWindow.DictionaryWindow.DraggedItem;
      Point p = PointToClient(new Point(drgevent.X, drgevent.Y));
      BandBase band = BandAt(p.Y / ZoomFactor);
      // The same checks as OnDragOver, repeated at drop time.
      if (item == null || band == null || item.Obj is DataSourceBase)
        return;
      // a data band with no data source yet prints the rows of the dropped column's source
      if (band is DataBand && (band as DataBand).DataSource == null && item.Obj is Column)
        (band as DataBand).DataSource = (item.Obj as Column).Parent as DataSourceBase;
      TextObject text = new TextObject();
      // The dropped item's text in square brackets, as the text object's content.
      text.Text = "[" + item.Text + "]";
      text.Left = Snap(p.X / ZoomFactor);
      // Position is relative to the band and snapped; a drop on the caption strip is clamped to
      // the band's top.
      text.Top = Math.Max(0, Snap(p.Y / ZoomFactor - band.Top));
      text.Width = Units.Centimeters * 3;
      text.Height = Units.Centimeters * 0.5f;
      Selection.Clear();
      // Selecting the band makes Paste put the text on it.
      Selection.Add(band);
      ObjectCollection list = new ObjectCollection();
      list.Add(text);
      Paste(list, InsertFrom.Dictionary);
    }

    public override void Refresh()
    {
      // Lays the bands out before repainting unless a layout is already running, so painting
      // always uses current band positions.
      if (!contentUpdateInProcess && ReportPage != null)
        UpdateContentSizes();
      base.Refresh();
    }

    public ReportWorkspace(ReportPageDesigner pageDesigner)
    {
      this.pageDesigner = pageDesigner;
      guides = new WorkspaceGuides(this);
      // Double-buffered user painting, and selectable so the workspace can take keyboard focus.
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint |
        ControlStyles.Selectable, true);
      BackColor = Color.White;
      TabStop = true;
      AllowDrop = true;
      // The menu is built once; UpdateContextMenu refreshes its items' enabled states on each
      // show.
      CreateContextMenu();
    }
  }
}
