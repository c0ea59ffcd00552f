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
  /// The selected components (objects on the page; not bands, not the page) and the layout toolbar's operations on them.
  /// </summary>
  public class SelectedComponents
  {
    private Designer designer;

    private List<ComponentBase> List
    {
      get
      {
        List<ComponentBase> list = new List<ComponentBase>();
        foreach (Base obj in designer.SelectedObjects)
        {
          if (obj is ComponentBase && !(obj is PageBase) && !(obj is BandBase))
            list.Add(obj as ComponentBase);
        }
        return list;
      }
    }

    /// <summary>Gets the number of selected components.</summary>
    public int Count
    {
      get { return List.Count; }
    }

    /// <summary>Gets the first selected component, or null.</summary>
    public ComponentBase First
    {
      get
      {
        List<ComponentBase> list = List;
        return list.Count > 0 ? list[0] : null;
      }
    }

    private float Snap
    {
      get { return ReportWorkspace.Grid.SnapSize; }
    }

    private void Done(string action)
    {
      designer.SetModified(null, action);
    }

    private List<ComponentBase> SortedByLeft()
    {
      List<ComponentBase> list = List;
      list.Sort((a, b) => a.AbsLeft.CompareTo(b.AbsLeft));
      return list;
    }

    private List<ComponentBase> SortedByTop()
    {
      List<ComponentBase> list = List;
      list.Sort((a, b) => a.AbsTop.CompareTo(b.AbsTop));
      return list;
    }

    /// <summary>Aligns the left edges to the grid.</summary>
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
      ComponentBase first = First;
      foreach (ComponentBase c in List)
        c.Left += first.AbsLeft - c.AbsLeft;
      Done("Align");
    }

    /// <summary>Aligns the horizontal centers to the first selected one's.</summary>
    public void AlignCenter()
    {
      ComponentBase first = First;
      foreach (ComponentBase c in List)
        c.Left += (first.AbsLeft + first.Width / 2) - (c.AbsLeft + c.Width / 2);
      Done("Align");
    }

    /// <summary>Aligns the right edges to the first selected one's.</summary>
    public void AlignRight()
    {
      ComponentBase first = First;
      foreach (ComponentBase c in List)
        c.Left += (first.AbsLeft + first.Width) - (c.AbsLeft + c.Width);
      Done("Align");
    }

    /// <summary>Aligns the top edges to the first selected one's.</summary>
    public void AlignTop()
    {
      ComponentBase first = First;
      foreach (ComponentBase c in List)
        c.Top += first.AbsTop - c.AbsTop;
      Done("Align");
    }

    /// <summary>Aligns the vertical centers to the first selected one's.</summary>
    public void AlignMiddle()
    {
      ComponentBase first = First;
      foreach (ComponentBase c in List)
        c.Top += (first.AbsTop + first.Height / 2) - (c.AbsTop + c.Height / 2);
      Done("Align");
    }

    /// <summary>Aligns the bottom edges to the first selected one's.</summary>
    public void AlignBottom()
    {
      ComponentBase first = First;
      foreach (ComponentBase c in List)
        c.Top += (first.AbsTop + first.Height) - (c.AbsTop + c.Height);
      Done("Align");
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
    private void SetHorizontalSpacing(float? gap, float delta)
    {
      List<ComponentBase> list = SortedByLeft();
      for (int i = 1; i < list.Count; i++)
      {
        ComponentBase prev = list[i - 1];
        ComponentBase c = list[i];
        float current = c.AbsLeft - (prev.AbsLeft + prev.Width);
        float wanted = gap.HasValue ? gap.Value : current + delta;
        c.Left += prev.AbsLeft + prev.Width + wanted - c.AbsLeft;
      }
    }

    private void SetVerticalSpacing(float? gap, float delta)
    {
      List<ComponentBase> list = SortedByTop();
      for (int i = 1; i < list.Count; i++)
      {
        ComponentBase prev = list[i - 1];
        ComponentBase c = list[i];
        float current = c.AbsTop - (prev.AbsTop + prev.Height);
        float wanted = gap.HasValue ? gap.Value : current + delta;
        c.Top += prev.AbsTop + prev.Height + wanted - c.AbsTop;
      }
    }

    /// <summary>Makes the horizontal gaps equal, keeping the leftmost and rightmost components.</summary>
    public void SpaceHorizontally()
    {
      List<ComponentBase> list = SortedByLeft();
      float total = 0;
      foreach (ComponentBase c in list)
        total += c.Width;
      ComponentBase last = list[list.Count - 1];
      float gap = (last.AbsLeft + last.Width - list[0].AbsLeft - total) / (list.Count - 1);
      SetHorizontalSpacing(gap, 0);
      Done("Align");
    }

    /// <summary>Increases the horizontal gaps by a grid step.</summary>
    public void IncreaseHorizontalSpacing()
    {
      SetHorizontalSpacing(null, Snap);
      Done("Align");
    }

    /// <summary>Decreases the horizontal gaps by a grid step.</summary>
    public void DecreaseHorizontalSpacing()
    {
      SetHorizontalSpacing(null, -Snap);
      Done("Align");
    }

    /// <summary>Removes the horizontal gaps.</summary>
    public void RemoveHorizontalSpacing()
    {
      SetHorizontalSpacing(0, 0);
      Done("Align");
    }

    /// <summary>Makes the vertical gaps equal, keeping the topmost and bottommost components.</summary>
    public void SpaceVertically()
    {
      List<ComponentBase> list = SortedByTop();
      float total = 0;
      foreach (ComponentBase c in list)
        total += c.Height;
      ComponentBase last = list[list.Count - 1];
      float gap = (last.AbsTop + last.Height - list[0].AbsTop - total) / (list.Count - 1);
      SetVerticalSpacing(gap, 0);
      Done("Align");
    }

    /// <summary>Increases the vertical gaps by a grid step.</summary>
    public void IncreaseVerticalSpacing()
    {
      SetVerticalSpacing(null, Snap);
      Done("Align");
    }

    /// <summary>Decreases the vertical gaps by a grid step.</summary>
    public void DecreaseVerticalSpacing()
    {
      SetVerticalSpacing(null, -Snap);
      Done("Align");
    }

    /// <summary>Removes the vertical gaps.</summary>
    public void RemoveVerticalSpacing()
    {
      SetVerticalSpacing(0, 0);
      Done("Align");
    }

    /// <summary>Initializes a new instance of the <see cref="SelectedComponents"/> class.</summary>
    public SelectedComponents(Designer designer)
    {
      this.designer = designer;
    }
  }

  /// <summary>
  /// The selected report components (bands included); the style toolbar and the border toolbar act on them.
  /// </summary>
  public class SelectedReportComponents
  {
    private Designer designer;
    private bool multiUpdate;

    /// <summary>Gets the selected report components.</summary>
    protected List<ReportComponentBase> List
    {
      get
      {
        List<ReportComponentBase> list = new List<ReportComponentBase>();
        foreach (Base obj in designer.SelectedObjects)
        {
          if (obj is ReportComponentBase && !obj.HasRestriction(Restrictions.DontModify))
            list.Add(obj as ReportComponentBase);
        }
        return list;
      }
    }

    /// <summary>Gets the designer.</summary>
    protected Designer Designer
    {
      get { return designer; }
    }

    /// <summary>Gets the number of selected report components.</summary>
    public int Count
    {
      get { return List.Count; }
    }

    /// <summary>Gets a value indicating that there is something to act on.</summary>
    public bool Enabled
    {
      get { return Count > 0; }
    }

    /// <summary>Gets the first one, or null.</summary>
    public ReportComponentBase First
    {
      get
      {
        List<ReportComponentBase> list = List;
        return list.Count > 0 ? list[0] : null;
      }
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
        designer.SetModified(null, action);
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
    public SelectedReportComponents(Designer designer)
    {
      this.designer = designer;
    }
  }

  /// <summary>
  /// The selected text objects; the text toolbar acts on them.
  /// </summary>
  public class SelectedTextObjects
  {
    private Designer designer;

    private List<TextObject> List
    {
      get
      {
        List<TextObject> list = new List<TextObject>();
        foreach (Base obj in designer.SelectedObjects)
        {
          if (obj is TextObject && !obj.HasRestriction(Restrictions.DontModify))
            list.Add(obj as TextObject);
        }
        return list;
      }
    }

    /// <summary>Gets the first one, or null.</summary>
    public TextObject First
    {
      get
      {
        List<TextObject> list = List;
        return list.Count > 0 ? list[0] : null;
      }
    }

    /// <summary>Gets the number of selected text objects.</summary>
    public int Count
    {
      get { return List.Count; }
    }

    /// <summary>Gets a value indicating that there is something to act on.</summary>
    public bool Enabled
    {
      get { return Count > 0; }
    }

    private void Done()
    {
      designer.SetModified(null, "Change");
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
    public SelectedTextObjects(Designer designer)
    {
      this.designer = designer;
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
