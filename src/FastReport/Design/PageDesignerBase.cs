using System;
using System.ComponentModel;
using System.Windows.Forms;
using FastReport.Utils;

namespace FastReport.Design
{
  /// <summary>
  /// The base class of the designers of a page kind (report page, code page...). The report tab holds one per page.
  /// </summary>
  [ToolboxItem(false)]
  public class PageDesignerBase : UserControl
  {
    private Designer designer;
    private PageBase page;
    private bool locked;
    /// <summary>Set while the designer must not redraw its content.</summary>
    protected bool disableUpdate;

    /// <summary>Gets the report designer.</summary>
    public Designer Designer
    {
      get { return designer; }
    }

    /// <summary>Gets the report designer.</summary>
    public Designer Root
    {
      get { return designer; }
    }

    /// <summary>Gets the report designer.</summary>
    public Designer ActiveDesigner
    {
      get { return designer; }
    }

    /// <summary>Gets the report designer.</summary>
    public Designer ParentDesigner
    {
      get { return designer; }
    }

    /// <summary>Gets or sets the designed page.</summary>
    public PageBase Page
    {
      get { return page; }
      set
      {
        page = value;
        UpdateContent();
      }
    }

    /// <summary>Gets a value indicating that the designer is locked.</summary>
    public bool Locked
    {
      get { return locked || designer.IsLocked; }
    }

    /// <summary>Gets the selected object, or the page when nothing is selected.</summary>
    public virtual Base GetSelection()
    {
      return page;
    }

    /// <summary>Called when the page becomes the active one.</summary>
    public virtual void Activate()
    {
      UpdateContent();
    }

    /// <summary>Called when another page becomes the active one.</summary>
    public virtual void Deactivate()
    {
    }

    /// <summary>Sets the active state.</summary>
    public virtual void SetActive(bool active)
    {
    }

    /// <summary>Reloads the page from the report.</summary>
    public virtual void Reload()
    {
      UpdateContent();
    }

    /// <summary>Commits pending edits to the report.</summary>
    public virtual void CheckModified()
    {
    }

    /// <summary>Pastes objects to the page.</summary>
    public virtual void Paste(ObjectCollection list, InsertFrom source)
    {
    }

    /// <summary>Inserts a new object of the given kind.</summary>
    public virtual void InsertObject(ObjectInfo info, InsertFrom source)
    {
      Base obj = Activator.CreateInstance(info.Object) as Base;
      if (obj is BandBase)
      {
        // a band the page can't hold goes to the selected band or the first of its parents that can hold it
        Base parent = page;
        Base selected = designer.SelectedObjects.Count > 0 ? designer.SelectedObjects[0] : null;
        if (!page.CanContain(obj))
          parent = selected;
        while (parent != null && !parent.CanContain(obj))
          parent = parent.Parent;
        if (parent == null)
          return;
        // a group header takes the selected data band, as the group expert does
        if (obj is GroupHeaderBand && selected is DataBand)
        {
          parent = selected.Parent;
          selected.Parent = obj;
        }
        obj.Parent = parent;
        obj.CreateUniqueName();
        (obj as BandBase).Height = (obj as BandBase).GetPreferredSize().Height;
        designer.SetModified(null, "Insert");
        return;
      }
      ComponentBase c = obj as ComponentBase;
      if (this is PageDesigners.Page.ReportPageDesigner && source == InsertFrom.NewObject)
      {
        // the object goes where the user clicks next
        (this as PageDesigners.Page.ReportPageDesigner).Workspace.BeginInsert(c);
        return;
      }
      if (c != null)
      {
        if (c.Width == 0)
          c.Width = Units.Centimeters * 3;
        if (c.Height == 0)
          c.Height = Units.Centimeters * 0.5f;
      }
      ObjectCollection list = new ObjectCollection();
      list.Add(obj);
      Paste(list, source);
    }

    /// <summary>Copies the selection.</summary>
    public virtual void Copy()
    {
    }

    /// <summary>Pastes.</summary>
    public virtual void Paste()
    {
    }

    /// <summary>Cuts the selection.</summary>
    public virtual void Cut()
    {
    }

    /// <summary>Deletes the selection.</summary>
    public virtual void Delete()
    {
    }

    /// <summary>Selects all objects lying on the page's bands (or the page when there are none).</summary>
    public virtual void SelectAll()
    {
      designer.SelectedObjects.Clear();
      if (page != null)
      {
        foreach (Base obj in page.AllObjects)
        {
          if (obj is ComponentBase && !(obj is BandBase) && obj.Parent is BandBase)
            designer.SelectedObjects.Add(obj);
        }
        if (designer.SelectedObjects.Count == 0)
          designer.SelectedObjects.Add(page);
      }
      designer.SelectionChanged(null);
    }

    /// <summary>Saves the state to the config.</summary>
    public virtual void SaveState()
    {
    }

    /// <summary>Restores the state from the config.</summary>
    public virtual void RestoreState()
    {
    }

    /// <summary>The selection has changed.</summary>
    public virtual void SelectionChanged()
    {
    }

    /// <summary>The report has changed.</summary>
    public virtual void UpdateContent()
    {
      if (page != null && String.IsNullOrEmpty(Text))
        Text = page.Name;
    }

    /// <summary>Localizes the designer.</summary>
    public virtual void Localize()
    {
    }

    /// <summary>Gets the options page of this designer, or null.</summary>
    public virtual DesignerOptionsPage GetOptionsPage()
    {
      return null;
    }

    /// <summary>Applies the designer's visual style.</summary>
    public virtual void UpdateUIStyle()
    {
    }

    /// <summary>Locks the designer.</summary>
    public void Lock()
    {
      locked = true;
    }

    /// <summary>Unlocks the designer and updates it.</summary>
    public void Unlock()
    {
      locked = false;
      UpdateContent();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PageDesignerBase"/> class.
    /// </summary>
    public PageDesignerBase(Designer designer)
    {
      this.designer = designer;
    }
  }

  /// <summary>
  /// A page of the options dialog: its tab pages (in <see cref="tc1"/>) are shown in the dialog.
  /// </summary>
  public class DesignerOptionsPage : Form
  {
    /// <summary>The tab pages of this options page.</summary>
    public System.Windows.Forms.TabControl tc1;

    /// <summary>Reads the current settings into the controls.</summary>
    public virtual void Init()
    {
    }

    /// <summary>Applies the controls' settings when the dialog closes with OK.</summary>
    public virtual void Done(DialogResult result)
    {
    }

    /// <summary>Initializes a new instance of the <see cref="DesignerOptionsPage"/> class.</summary>
    public DesignerOptionsPage()
    {
      tc1 = new System.Windows.Forms.TabControl();
      tc1.Dock = DockStyle.Fill;
      Controls.Add(tc1);
    }
  }
}
