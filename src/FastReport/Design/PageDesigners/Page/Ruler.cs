/*
 * Draws a horizontal ruler above a report page in the designer and lets the user add, drag and
 * remove vertical guides on it. RulerBase holds the page designer, a pixel Origin offset and a
 * shared snapping rule, and HorzRuler paints zoom-scaled tick marks, labels and one marker per
 * entry in the page's guide list. Mouse handling runs as hover, press, drag, release: a move with
 * no button picks the guide under the cursor, a press begins modifying it, a left drag moves it in
 * snapped steps, and a release either removes the dragged guide or adds a new one at the click.
 * Guide positions are stored unzoomed, so pixel coordinates are divided by ZoomFactor before they
 * are compared or stored.
 */
namespace FastReport.Design.PageDesigners.Page
{
    /// <summary>
    /// Base control for rulers, painted double-buffered with all painting done in the paint message
    /// so repaints during guide drags do not flicker.
    /// </summary>
    internal class RulerBase : System.Windows.Forms.Control
    {
        private ReportPageDesigner fDesigner;
        /// <summary>
        /// Pixel offset added to every drawn x coordinate and subtracted from mouse x before
        /// converting to page units.
        /// </summary>
        private float fOrigin;
        public RulerBase(ReportPageDesigner designer)
        {
            fDesigner = designer;
            SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
        }
        public float Origin
        {
            get
            {
                return fOrigin;
            }
            set
            {
                fOrigin = value;
            }
        }
        public ReportWorkspace Workspace
        {
            get
            {
                return fDesigner.Workspace;
            }
        }
        public ReportPageDesigner PageDesigner
        {
            get
            {
                return fDesigner;
            }
        }
        public Designer ParentDesigner
        {
            get
            {
                return fDesigner.ParentDesigner;
            }
        }
        /// <summary>
        /// Snapping is on while Shift is held, and Alt held on its own inverts that. When snapping
        /// is off, it returns true with the deltas unchanged. When snapping is on, it returns false
        /// and leaves both deltas untouched until either one reaches a full step, then truncates
        /// both toward zero to whole steps. Example with snap 5: (7.3, 2) becomes (5, 0) and
        /// returns true, while (3, -4) returns false. Callers keep their last point on false, so
        /// small moves add up until they pass a step.
        /// </summary>
        protected bool SnapToGrid(ref float deltaX, ref float deltaY)
        {
            bool shiftDown = ReportWorkspace.ShiftPressed;
            if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Alt)
                shiftDown = !shiftDown;
            bool updated = true;
            float snap = ReportWorkspace.Grid.SnapSize;
            if (shiftDown)
            {
                updated = (deltaX >= snap || deltaX <= -snap || deltaY >= snap || deltaY <= -snap);
                if (updated)
                {
                    deltaX = ((int)(deltaX / snap) * snap);
                    deltaY = ((int)(deltaY / snap) * snap);
                }
            }
            return updated;
        }
    }
    internal class HorzRuler : RulerBase
    {
        /// <summary>
        /// Unzoomed mouse position at the press or after the last applied drag step; only
        /// differences from it are used.
        /// </summary>
        private System.Drawing.PointF fLastPoint;
        private bool fMouseDown;
        /// <summary>
        /// Set once a drag has actually moved the selected guide, which makes the release a move
        /// rather than a click that adds a guide.
        /// </summary>
        private bool fGuideMove;
        /// <summary>
        /// Index into the page's guide list of the hovered or dragged guide, or -1 when none.
        /// </summary>
        private int fSelectedGuide;
        public HorzRuler(ReportPageDesigner designer) : base(designer)
        {
            fSelectedGuide = -1;
        }
        private void DrawRuler(System.Drawing.Graphics graphics, float startPos, float length)
        {
            System.Drawing.Font font = new System.Drawing.Font(App.Export.Excel.StringLookup.Get(16610), 576f / FastReport.Utils.DrawUtils.ScreenDpi);
            System.Drawing.Brush brush = System.Drawing.SystemBrushes.WindowText;
            System.Drawing.Pen pen = System.Drawing.SystemPens.WindowText;
            int bigItemModulo = 5;
            int hugeItemModulo = 10;
            float itemSize;
            // One tick is a millimetre in zoomed pixels for millimetre and centimetre units, and a
            // tenth of an inch for every other unit.
            if (ReportWorkspace.Grid.GridUnits != FastReport.Utils.PageUnits.Millimeters &&
                ReportWorkspace.Grid.GridUnits != FastReport.Utils.PageUnits.Centimeters)
            {
                itemSize = FastReport.Utils.Units.TenthsOfInch * ReportWorkspace.ZoomFactor;
            }
            else
            {
                itemSize = FastReport.Utils.Units.Millimeters * ReportWorkspace.ZoomFactor;
            }
            string text;
            // The label for the total count of ten-tick groups is measured as a sample width that
            // decides how sparsely labels are placed.
            int size = (int)System.Math.Round(length / itemSize) / 10;
            text = size.ToString();
            float textWidth = graphics.MeasureString(text, font).Width;
            int index = 0;
            for (float i = startPos; i < startPos + length; i += itemSize, index++)
            {
                int lineType = 0;
                // get the type of line
                if (index == 0)
                {
                    lineType = 0;
                }
                else
                if ((index % hugeItemModulo) == 0)
                {
                    lineType = 6;
                }
                else
                if ((index % bigItemModulo) == 0)
                {
                    lineType = 4;
                }
                else
                {
                    lineType = 2;
                }
                // Ticks are thinned when zoomed out: short ticks are hidden when ten ticks span
                // under 41 px, and medium ticks when they span under 21 px.
                if ((lineType == 2) && (itemSize * hugeItemModulo) < 41)
                {
                    lineType = 0;
                }
                if ((lineType == 4) && (itemSize * hugeItemModulo) < 21)
                {
                    lineType = 0;
                }
                //draw the label
                int labelDivisionModulo = 0;
                // Labels go on every 10th, 20th or 40th tick depending on how the label width
                // compares with the long-tick spacing. Example: 4 px ticks give 40 px spacing, and
                // a 30 px label exceeds 0.7 × 40 = 28, so every 20th tick is labelled. Long ticks
                // without a label fall through and are drawn as lines.
                if (lineType == 6)
                {
                    if (textWidth > ((itemSize * hugeItemModulo) * 1.5f))
                    {
                        labelDivisionModulo = hugeItemModulo * 4;
                    }
                    else if (textWidth > ((itemSize * hugeItemModulo) * 0.7f))
                    {
                        labelDivisionModulo = hugeItemModulo * 2;
                    }
                    else
                    {
                        labelDivisionModulo = hugeItemModulo;
                    }
                }
                if (labelDivisionModulo != 0 && (index % labelDivisionModulo) == 0)
                {
                    // The index counts millimetres or tenths of an inch, so the integer division
                    // by 10 yields centimetres or inches, and times 10 yields hundredths of an
                    // inch.
                    if (ReportWorkspace.Grid.GridUnits == FastReport.Utils.PageUnits.Millimeters)
                    {
                        text = index.ToString();
                    }
                    else if (ReportWorkspace.Grid.GridUnits == FastReport.Utils.PageUnits.HundrethsOfInch)
                    {
                        text = (index * 10).ToString();
                    }
                    else
                    {
                        text = (index / 10).ToString();
                    }
                    System.Drawing.SizeF sz = graphics.MeasureString(text, font);
                    graphics.DrawString(text, font, brush, new System.Drawing.PointF(Origin + i - sz.Width / 2 + 1, 7));
                }
                else if (lineType != 0)
                {
                    // Centres the tick in a 13 px band starting at y = 6; a long tick (6) runs
                    // from y 9 to 14.
                    graphics.DrawLine(pen, Origin + i, 6 + (13 - lineType) / 2, Origin + i, 6 + (13 - lineType) / 2 + lineType - 1);
                }
            }
            // The font is created on each call, so it is disposed here once the loop finishes.
            font.Dispose();
        }
        private void DrawGuides(System.Drawing.Graphics graphics)
        {
            FastReport.Utils.FloatCollection guides = Workspace.ReportPage.Guides;
            if (guides == null)
                return;
            for (int i = 0; i < guides.Count; i++)
            {
                // The selected guide is drawn with a different image; each marker is placed 4 px
                // left of the guide's zoomed position.
                System.Drawing.Bitmap bmp = FastReport.Utils.Res.GetImage(i == fSelectedGuide ? 174 : 74);
                graphics.DrawImage(bmp, (int)System.Math.Round(Origin + guides[i] * ReportWorkspace.ZoomFactor - 4), 16);
            }
        }
        private void UpdateGuide(float deltaX)
        {
            // The workspace guide helper is told of the shift before the stored value changes. It
            // relies on BeginModificationGuide having been called in OnMouseDown.
            Workspace.Guides.ModifyGuide(fSelectedGuide, deltaX);
            float guide = Workspace.ReportPage.Guides[fSelectedGuide];
            guide += deltaX;
            // The new position is stored reduced to two digits of precision, and then the
            // workspace and the ruler are both repainted.
            Workspace.ReportPage.Guides[fSelectedGuide] = FastReport.Utils.Converter.DecreasePrecision(guide, 2);
            Workspace.Refresh();
            Refresh();
        }
        private void RemoveGuide(bool outside)
        {
            float guide = Workspace.ReportPage.Guides[fSelectedGuide];
            // A dragged guide is dropped when the release was away from the ruler or the guide
            // ended left of the page or beyond its width; otherwise it stays. The selection is
            // cleared either way.
            if (outside || (guide < 0) || (guide > Workspace.Width / ReportWorkspace.ZoomFactor))
            {
                Workspace.ReportPage.Guides.RemoveAt(fSelectedGuide);
            }
            fSelectedGuide = -1;
            Refresh();
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            if (Workspace.NotInDesign)
                return;
            System.Drawing.Graphics graphics = e.Graphics;
            // Clipping leaves out a Height-by-Height square at the left edge, and the white
            // background is inset 5 px top and bottom.
            graphics.SetClip(new System.Drawing.RectangleF(Height, 0, Width - Height, Height));
            // bg color
            graphics.FillRectangle(System.Drawing.SystemBrushes.Window,
                new System.Drawing.RectangleF(Origin, 5, Workspace.Width, Height - 10));
            // ruler
            DrawRuler(graphics, 0, Workspace.Width);
            DrawGuides(graphics);
        }
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (Workspace.NotInDesign)
                return;
            float zoom = ReportWorkspace.ZoomFactor;
            // Stored without subtracting Origin because only drag differences are taken from it.
            fLastPoint = new System.Drawing.PointF(e.X / zoom, e.Y / zoom);
            fMouseDown = true;
            fGuideMove = false;
            // Objects on the guide are collected only if a guide was already hovered when the
            // button went down.
            if (fSelectedGuide != -1)
            {
                // The objects on the guide are collected only if a guide was already hovered when
                // the button went down.
                Workspace.Guides.BeginModificationGuide(fSelectedGuide);
            }
        }
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (Workspace.NotInDesign)
                return;
            float zoom = ReportWorkspace.ZoomFactor;
            if (e.Button == System.Windows.Forms.MouseButtons.None)
            {
                FastReport.Utils.FloatCollection guides = Workspace.ReportPage.Guides;
                if (guides == null)
                    return;
                // Hover hit-test: the first guide within 5 unzoomed units of the cursor is
                // selected, and the ruler repaints on every move to update the highlight.
                float x = (e.X - Origin) / zoom;
                fSelectedGuide = -1;
                for (int i = 0; i < guides.Count; i++)
                {
                    if (x > guides[i] - 5)
                    {
                        if (x < guides[i] + 5)
                        {
                            fSelectedGuide = i;
                            break;
                        }
                    }
                }
                Refresh();
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (fSelectedGuide == -1)
                    return;
                float deltaX = e.X / zoom - fLastPoint.X;
                float deltaY = e.Y / zoom - fLastPoint.Y;
                if (!SnapToGrid(ref deltaX, ref deltaY))
                    return;
                fGuideMove = true;
                UpdateGuide(deltaX);
                // Only the applied, snapped delta is added, so the leftover movement carries into
                // the next move.
                fLastPoint.X += deltaX;
                fLastPoint.Y += deltaY;
            }
        }
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Releases without a matching press on this ruler are ignored.
            if (Workspace.NotInDesign || !fMouseDown)
                return;
            fMouseDown = false;
            if (fGuideMove)
            {
                // The release counts as outside when it is more than 5 px above or below the
                // ruler.
                RemoveGuide(e.Y < -5 || e.Y > Height + 5);
                Workspace.Designer.SetModified(null, App.Export.Excel.StringLookup.Get(55882));
            }
            else
            {
                // A release without a drag adds a guide when it lands within the page width and
                // the 5 to 20 px tick band. Shift snaps the position down to a whole grid step,
                // and the guide list is created on first use.
                float guide = (e.X - Origin) / ReportWorkspace.ZoomFactor;
                if (guide < Workspace.Width / ReportWorkspace.ZoomFactor && e.Y > 5)
                {
                    if (e.Y < 20)
                    {
                        if (ReportWorkspace.ShiftPressed)
                        {
                            guide = ((int)(guide / ReportWorkspace.Grid.SnapSize)) * ReportWorkspace.Grid.SnapSize;
                        }
                        if (Workspace.ReportPage.Guides == null)
                            Workspace.ReportPage.Guides = new FastReport.Utils.FloatCollection();
                        Workspace.ReportPage.Guides.Add(guide);
                        Workspace.Designer.SetModified(null, App.Export.Excel.StringLookup.Get(55901));
                    }
                }
            }
        }
        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            if (Workspace.NotInDesign)
                return;
            // The hover highlight is cleared only when no button is held, so a drag that leaves
            // the control keeps its guide.
            if (!fMouseDown)
            {
                if (fSelectedGuide != -1)
                {
                    fSelectedGuide = -1;
                    Refresh();
                }
            }
        }
    }
}
