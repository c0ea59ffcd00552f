using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FastReport.Design.PageDesigners.Page;
using FastReport.Forms;
using FastReport.Format;
using FastReport.Utils;

namespace FastReport.Design
{
  /// <summary>
  /// The objects selected in the designer.
  /// </summary>
  public class SelectedObjectCollection : List<Base>
  {
    /// <summary>Gets a value indicating that the page is selected.</summary>
    public bool IsPageSelected
    {
      get { return Count == 1 && this[0] is PageBase; }
    }

    /// <summary>Gets a value indicating that the report is selected.</summary>
    public bool IsReportSelected
    {
      get { return Count == 1 && this[0] is Report; }
    }

    /// <summary>Gets the selected object, or null.</summary>
    public Base First
    {
      get { return Count > 0 ? this[0] : null; }
    }
  }

  /// <summary>
  /// The selected objects of type T that a toolbar acts on.
  /// </summary>
  public abstract class SelectedObjectsBase<T> where T : Base
  {
    private Designer designer;

    /// <summary>Gets the designer.</summary>
    protected Designer Designer
    {
      get { return designer; }
    }

    /// <summary>Gets a value indicating that the selected object is one to act on.</summary>
    protected abstract bool Accepts(Base obj);

    /// <summary>Gets the selected objects to act on.</summary>
    protected List<T> List
    {
      get
      {
        List<T> list = new List<T>();
        foreach (Base obj in designer.SelectedObjects)
        {
          if (obj is T && Accepts(obj))
            list.Add(obj as T);
        }
        return list;
      }
    }

    /// <summary>Gets the number of selected objects to act on.</summary>
    public int Count
    {
      get { return List.Count; }
    }

    /// <summary>Gets the first one, or null.</summary>
    public T First
    {
      get
      {
        List<T> list = List;
        return list.Count > 0 ? list[0] : null;
      }
    }

    protected SelectedObjectsBase(Designer designer)
    {
      this.designer = designer;
    }
  }

  /// <summary>
  /// The selected components (objects on the page; not bands, not the page) and the layout toolbar's operations on them.
  /// </summary>
  public class SelectedComponents : SelectedObjectsBase<ComponentBase>
  {
    protected override bool Accepts(Base obj)
    {
      return !(obj is PageBase) && !(obj is BandBase);
    }

    private float Snap
    {
      get { return ReportWorkspace.Grid.SnapSize; }
    }

    private void Done(string action)
    {
      Designer.SetModified(null, action);
    }

    // the position and the size of a component along one axis, and a move along it
    private static float Pos(ComponentBase c, bool vertical)
    {
      return vertical ? c.AbsTop : c.AbsLeft;
    }

    private static float Size(ComponentBase c, bool vertical)
    {
      return vertical ? c.Height : c.Width;
    }

    private static void Move(ComponentBase c, bool vertical, float delta)
    {
      if (vertical)
        c.Top += delta;
      else
        c.Left += delta;
    }

    private List<ComponentBase> Sorted(bool vertical)
    {
      List<ComponentBase> list = List;
      list.Sort((a, b) => Pos(a, vertical).CompareTo(Pos(b, vertical)));
      return list;
    }

    // moves each component so that its edge (or center) lines up with the first selected one's
    private void Align(bool vertical, Func<ComponentBase, float> edge)
    {
      ComponentBase first = First;
      foreach (ComponentBase c in List)
        Move(c, vertical, edge(first) - edge(c));
      Done("Align");
    }

    /// <summary>Aligns the left and top edges to the grid.</summary>
    public void AlignToGrid()
    {
      foreach (ComponentBase c in List)
      {
        c.Left = (float)Math.Round(c.Left / Snap) * Snap;
        c.Top = (float)Math.Round(c.Top / Snap) * Snap;
      }
      Done("Align");
    }

    /// <summary>Rounds the sizes to the grid.</summary>
    public void SizeToGrid()
    {
      foreach (ComponentBase c in List)
      {
        c.Width = (float)Math.Round(c.Width / Snap) * Snap;
        c.Height = (float)Math.Round(c.Height / Snap) * Snap;
      }
      Done("Size");
    }

    /// <summary>Aligns the left edges to the first selected one's.</summary>
    public void AlignLeft()
    {
      Align(false, c => c.AbsLeft);
    }

    /// <summary>Aligns the horizontal centers to the first selected one's.</summary>
    public void AlignCenter()
    {
      Align(false, c => c.AbsLeft + c.Width / 2);
    }

    /// <summary>Aligns the right edges to the first selected one's.</summary>
    public void AlignRight()
    {
      Align(false, c => c.AbsLeft + c.Width);
    }

    /// <summary>Aligns the top edges to the first selected one's.</summary>
    public void AlignTop()
    {
      Align(true, c => c.AbsTop);
    }

    /// <summary>Aligns the vertical centers to the first selected one's.</summary>
    public void AlignMiddle()
    {
      Align(true, c => c.AbsTop + c.Height / 2);
    }

    /// <summary>Aligns the bottom edges to the first selected one's.</summary>
    public void AlignBottom()
    {
      Align(true, c => c.AbsTop + c.Height);
    }

    /// <summary>Gives every selected component the first one's width.</summary>
    public void SameWidth()
    {
      ComponentBase first = First;
      foreach (ComponentBase c in List)
        c.Width = first.Width;
      Done("Size");
    }

    /// <summary>Gives every selected component the first one's height.</summary>
    public void SameHeight()
    {
      ComponentBase first = First;
      foreach (ComponentBase c in List)
        c.Height = first.Height;
      Done("Size");
    }

    /// <summary>Gives every selected component the first one's size.</summary>
    public void SameSize()
    {
      ComponentBase first = First;
      foreach (ComponentBase c in List)
      {
        c.Width = first.Width;
        c.Height = first.Height;
      }
      Done("Size");
    }

    /// <summary>Centers the selection horizontally in its parent.</summary>
    public void CenterHorizontally()
    {
      foreach (ComponentBase c in List)
      {
        ComponentBase parent = c.Parent as ComponentBase;
        if (parent != null)
          c.Left = (parent.Width - c.Width) / 2;
      }
      Done("Align");
    }

    /// <summary>Centers the selection vertically in its parent.</summary>
    public void CenterVertically()
    {
      foreach (ComponentBase c in List)
      {
        ComponentBase parent = c.Parent as ComponentBase;
        if (parent != null)
          c.Top = (parent.Height - c.Height) / 2;
      }
      Done("Align");
    }

    // sets the gaps between neighbours (ordered by position) to the given value, or adds delta to them
    private void SetSpacing(bool vertical, float? gap, float delta)
    {
      List<ComponentBase> list = Sorted(vertical);
      for (int i = 1; i < list.Count; i++)
      {
        ComponentBase prev = list[i - 1];
        ComponentBase c = list[i];
        float end = Pos(prev, vertical) + Size(prev, vertical);
        float current = Pos(c, vertical) - end;
        // prev has already moved by (i - 1) * delta, which narrowed this gap by as much
        float wanted = gap.HasValue ? gap.Value : current + delta * i;
        Move(c, vertical, end + wanted - Pos(c, vertical));
      }
      Done("Align");
    }

    // makes the gaps equal, keeping the first and the last components
    private void Space(bool vertical)
    {
      List<ComponentBase> list = Sorted(vertical);
      float total = 0;
      foreach (ComponentBase c in list)
        total += Size(c, vertical);
      ComponentBase last = list[list.Count - 1];
      float gap = (Pos(last, vertical) + Size(last, vertical) - Pos(list[0], vertical) - total) / (list.Count - 1);
      SetSpacing(vertical, gap, 0);
    }

    /// <summary>Makes the horizontal gaps equal, keeping the leftmost and rightmost components.</summary>
    public void SpaceHorizontally()
    {
      Space(false);
    }

    /// <summary>Increases the horizontal gaps by a grid step.</summary>
    public void IncreaseHorizontalSpacing()
    {
      SetSpacing(false, null, Snap);
    }

    /// <summary>Decreases the horizontal gaps by a grid step.</summary>
    public void DecreaseHorizontalSpacing()
    {
      SetSpacing(false, null, -Snap);
    }

    /// <summary>Removes the horizontal gaps.</summary>
    public void RemoveHorizontalSpacing()
    {
      SetSpacing(false, 0, 0);
    }

    /// <summary>Makes the vertical gaps equal, keeping the topmost and bottommost components.</summary>
    public void SpaceVertically()
    {
      Space(true);
    }

    /// <summary>Increases the vertical gaps by a grid step.</summary>
    public void IncreaseVerticalSpacing()
    {
      SetSpacing(true, null, Snap);
    }

    /// <summary>Decreases the vertical gaps by a grid step.</summary>
    public void DecreaseVerticalSpacing()
    {
      SetSpacing(true, null, -Snap);
    }

    /// <summary>Removes the vertical gaps.</summary>
    public void RemoveVerticalSpacing()
    {
      SetSpacing(true, 0, 0);
    }

    /// <summary>Initializes a new instance of the <see cref="SelectedComponents"/> class.</summary>
    public SelectedComponents(Designer designer) : base(designer)
    {
    }
  }

  /// <summary>
  /// The selected report components (bands included); the style toolbar and the border toolbar act on them.
  /// </summary>
  public class SelectedReportComponents : SelectedObjectsBase<ReportComponentBase>
  {
    private bool multiUpdate;

    protected override bool Accepts(Base obj)
    {
      return !obj.HasRestriction(Restrictions.DontModify);
    }

    /// <summary>Gets a value indicating that there is something to act on.</summary>
    public bool Enabled
    {
      get { return Count > 0; }
    }

    /// <summary>Changes are recorded as one action by the caller.</summary>
    public void BeginMultiUpdate()
    {
      multiUpdate = true;
    }

    /// <summary>Records the change unless the caller records it.</summary>
    protected void Done(string action)
    {
      if (!multiUpdate)
        Designer.SetModified(null, action);
    }

    /// <summary>Sets the style.</summary>
    public void SetStyle(string style)
    {
      foreach (ReportComponentBase c in List)
      {
        c.Style = style;
        c.ApplyStyle();
      }
      Done("Change");
    }

    /// <summary>Sets the border lines.</summary>
    public void SetBorderLines(BorderLines lines)
    {
      foreach (ReportComponentBase c in List)
        c.Border.Lines = lines;
      Done("Change");
    }

    /// <summary>Toggles a border line.</summary>
    public void ToggleBorderLine(BorderLines line, bool toggle)
    {
      foreach (ReportComponentBase c in List)
      {
        if (toggle)
          c.Border.Lines |= line;
        else
          c.Border.Lines &= ~line;
      }
      Done("Change");
    }

    /// <summary>Sets the border color.</summary>
    public void SetBorderColor(Color color)
    {
      foreach (ReportComponentBase c in List)
        c.Border.Color = color;
      Done("Change");
    }

    /// <summary>Sets the border width.</summary>
    public void SetBorderWidth(float width)
    {
      foreach (ReportComponentBase c in List)
        c.Border.Width = width;
      Done("Change");
    }

    /// <summary>Sets the border line style.</summary>
    public void SetBorderStyle(LineStyle style)
    {
      foreach (ReportComponentBase c in List)
        c.Border.Style = style;
      Done("Change");
    }

    /// <summary>Sets a solid fill of the given color.</summary>
    public void SetColor(Color color)
    {
      foreach (ReportComponentBase c in List)
        c.Fill = new SolidFill(color);
      Done("Change");
    }

    /// <summary>Sets the hyperlink.</summary>
    public void SetHyperlink(string value, HyperlinkKind kind, bool modify)
    {
      foreach (ReportComponentBase c in List)
      {
        c.Hyperlink.Kind = kind;
        c.Hyperlink.Value = value;
      }
      Done("Change");
    }

    /// <summary>Initializes a new instance of the <see cref="SelectedReportComponents"/> class.</summary>
    public SelectedReportComponents(Designer designer) : base(designer)
    {
    }
  }

  /// <summary>
  /// The selected text objects; the text toolbar acts on them.
  /// </summary>
  public class SelectedTextObjects : SelectedObjectsBase<TextObject>
  {
    protected override bool Accepts(Base obj)
    {
      return !obj.HasRestriction(Restrictions.DontModify);
    }

    /// <summary>Gets a value indicating that there is something to act on.</summary>
    public bool Enabled
    {
      get { return Count > 0; }
    }

    private void Done()
    {
      Designer.SetModified(null, "Change");
    }

    /// <summary>Sets the font name.</summary>
    public void SetFontName(string name)
    {
      foreach (TextObject t in List)
        t.Font = new Font(name, t.Font.Size, t.Font.Style);
      Done();
    }

    /// <summary>Sets the font size.</summary>
    public void SetFontSize(float size)
    {
      foreach (TextObject t in List)
        t.Font = new Font(t.Font.FontFamily, size, t.Font.Style);
      Done();
    }

    /// <summary>Sets or clears a font style.</summary>
    public void ToggleFontStyle(FontStyle style, bool toggle)
    {
      foreach (TextObject t in List)
        t.Font = new Font(t.Font, toggle ? t.Font.Style | style : t.Font.Style & ~style);
      Done();
    }

    /// <summary>Sets the horizontal alignment.</summary>
    public void SetHAlign(HorzAlign align)
    {
      foreach (TextObject t in List)
        t.HorzAlign = align;
      Done();
    }

    /// <summary>Sets the vertical alignment.</summary>
    public void SetVAlign(VertAlign align)
    {
      foreach (TextObject t in List)
        t.VertAlign = align;
      Done();
    }

    /// <summary>Sets the text color.</summary>
    public void SetTextColor(Color color)
    {
      foreach (TextObject t in List)
        t.TextFill = new SolidFill(color);
      Done();
    }

    /// <summary>Sets the rotation angle.</summary>
    public void SetAngle(int angle)
    {
      foreach (TextObject t in List)
        t.Angle = angle;
      Done();
    }

    /// <summary>Asks for a highlight color and fills the selected text objects with it.</summary>
    public DialogResult InvokeHighlightEditor()
    {
      using (ColorDialog dialog = new ColorDialog())
      {
        DialogResult result = dialog.ShowDialog();
        if (result == DialogResult.OK)
        {
          foreach (TextObject t in List)
            t.Fill = new SolidFill(dialog.Color);
          Done();
        }
        return result;
      }
    }

    /// <summary>Initializes a new instance of the <see cref="SelectedTextObjects"/> class.</summary>
    public SelectedTextObjects(Designer designer) : base(designer)
    {
    }
  }

  /// <summary>
  /// The selected text objects of any kind (text, table cells): display formats.
  /// </summary>
  public class SelectedTextBaseObjects : SelectedReportComponents
  {
    /// <summary>Sets the display formats.</summary>
    public void SetFormat(FormatCollection formats)
    {
      foreach (ReportComponentBase c in List)
      {
        if (c is TextObjectBase)
        {
          (c as TextObjectBase).Formats.Clear();
          foreach (FormatBase format in formats)
            (c as TextObjectBase).Formats.Add(format.Clone());
        }
      }
      Done("Change");
    }

    /// <summary>Initializes a new instance of the <see cref="SelectedTextBaseObjects"/> class.</summary>
    public SelectedTextBaseObjects(Designer designer) : base(designer)
    {
    }
  }

  /// <summary>
  /// Copy, cut and paste of report objects. The copies are kept as objects of their own, so a paste inserts new copies.
  /// </summary>
  public class ClipboardTools
  {
    private static List<Base> clipboard = new List<Base>();
    private Designer designer;

    private static Base CloneObject(Base source)
    {
      Base result = (Base)Activator.CreateInstance(source.GetType());
      result.AssignAll(source);
      return result;
    }

    /// <summary>Gets a value indicating that there is something to paste.</summary>
    public bool CanPaste
    {
      get { return clipboard.Count > 0; }
    }

    /// <summary>Copies the selected components.</summary>
    public void Copy()
    {
      clipboard.Clear();
      foreach (Base obj in designer.SelectedObjects)
      {
        if (obj is ComponentBase && !(obj is PageBase) && !(obj is BandBase) && obj.HasFlag(Flags.CanCopy))
          clipboard.Add(CloneObject(obj));
      }
    }

    /// <summary>Copies the selected components and deletes them.</summary>
    public void Cut()
    {
      Copy();
      designer.cmdDelete.Invoke();
      designer.SelectedObjects.Clear();
      if (designer.ActiveReportTab != null && designer.ActiveReportTab.ActivePage != null)
        designer.SelectedObjects.Add(designer.ActiveReportTab.ActivePage);
      designer.SelectionChanged(null);
    }

    /// <summary>Pastes copies of the copied components to the active page.</summary>
    public void Paste()
    {
      if (!CanPaste || designer.ActiveReportTab == null || designer.ActiveReportTab.ActivePageDesigner == null)
        return;
      ObjectCollection list = new ObjectCollection();
      foreach (Base obj in clipboard)
        list.Add(CloneObject(obj));
      designer.ActiveReportTab.ActivePageDesigner.Paste(list, InsertFrom.Clipboard);
    }

    /// <summary>Initializes a new instance of the <see cref="ClipboardTools"/> class.</summary>
    public ClipboardTools(Designer designer)
    {
      this.designer = designer;
    }
  }
}
