using System;
using System.Drawing;
using System.Windows.Forms;
using FastReport.Design;
using FastReport.DevComponents.DotNetBar;
using FastReport.Utils;

namespace FastReport
{
  /// <summary>
  /// An object that has an editor invoked by a double click or the Edit command.
  /// </summary>
  public interface IHasEditor
  {
    /// <summary>Invokes the editor; returns true if the object was changed.</summary>
    bool InvokeEditor();
  }

  // design-time members of the report objects

  public partial class Report
  {
    /// <summary>Gets or sets the designer that edits this report, or null.</summary>
    public Design.Designer Designer { get; set; }
  }

  public abstract partial class Base
  {
    /// <summary>Gets the context menu of the object in the designer: the designer's edit commands.</summary>
    public virtual ContextMenuBar GetContextMenu()
    {
      Designer designer = Report == null ? null : Report.Designer;
      if (designer == null)
        return null;
      ContextMenuBar menu = new ContextMenuBar();
      ButtonItem root = new ButtonItem();
      menu.Items.Add(root);
      MyRes res = new MyRes("Designer,Menu");
      ButtonItem edit = new ButtonItem();
      edit.Text = Res.Get("ComponentMenu,Component,Edit");
      edit.Enabled = designer.cmdEdit.Enabled;
      edit.Click += designer.cmdEdit.Invoke;
      ButtonItem delete = new ButtonItem();
      delete.Text = res.Get("Delete");
      delete.Enabled = designer.cmdDelete.Enabled;
      delete.Click += designer.cmdDelete.Invoke;
      root.SubItems.AddRange(new BaseItem[] { edit, delete });
      return menu;
    }

    /// <summary>Called on a double click in the designer: invokes the object's editor.</summary>
    public virtual void HandleDoubleClick()
    {
      if (this is IHasEditor && (this as IHasEditor).InvokeEditor() && Report != null && Report.Designer != null)
        Report.Designer.SetModified(this, "Change");
    }
  }

  public abstract partial class BandBase
  {
    /// <summary>The height of the zone between bands where the advanced ruler shows a band's guides.</summary>
    public const float MiddleGuideZoneSize = 20;

    /// <summary>Gets the size a new band of this kind gets.</summary>
    public virtual SizeF GetPreferredSize()
    {
      return new SizeF(Width, Units.Centimeters);
    }

    /// <summary>Gets the alias shown after the band name (the data source of a data band), or "".</summary>
    public virtual string GetAlias()
    {
      return "";
    }

    /// <summary>Fills the band's caption box in the band structure.</summary>
    public void DrawBandTabCaption(Graphics g, RectangleF rect, bool selected)
    {
      using (Brush brush = new SolidBrush(selected ? Color.FromArgb(200, 220, 245) : Color.FromArgb(232, 232, 232)))
        g.FillRectangle(brush, rect);
    }

    /// <summary>Draws the zone above the band where the advanced ruler shows its guides.</summary>
    public void DrawGuideZone(Graphics g, RectangleF rect, bool selected)
    {
      g.FillRectangle(selected ? SystemBrushes.ControlLight : SystemBrushes.Control, rect);
    }

    /// <summary>The band's position follows its height: the designer places it again.</summary>
    public void UpdateBandInPositionCollections()
    {
      if (Report != null && Report.Designer != null)
        Report.Designer.UpdatePlugins(null);
    }
  }

  public partial class DataBand
  {
    /// <inheritdoc/>
    public override string GetAlias()
    {
      return DataSource == null ? "" : DataSource.Alias;
    }
  }

  public partial class ChildBand
  {
    /// <summary>Gets or sets a value indicating that the child band fills the space left on the page.</summary>
    public bool FillUnusedSpace { get; set; }
  }

  public partial class TextObject : IHasEditor
  {
    /// <summary>Edits the text in a dialog.</summary>
    public bool InvokeEditor()
    {
      using (Form form = new Form())
      using (TextBox box = new TextBox())
      using (Button ok = new Button())
      using (Button cancel = new Button())
      {
        form.Text = Name;
        form.ClientSize = new Size(400, 240);
        form.StartPosition = FormStartPosition.CenterParent;
        box.Multiline = true;
        box.AcceptsReturn = true;
        box.ScrollBars = ScrollBars.Vertical;
        box.Text = Text;
        box.SetBounds(8, 8, 384, 190);
        ok.Text = Res.Get("Buttons,OK");
        ok.DialogResult = DialogResult.OK;
        ok.SetBounds(236, 206, 75, 26);
        cancel.Text = Res.Get("Buttons,Cancel");
        cancel.DialogResult = DialogResult.Cancel;
        cancel.SetBounds(317, 206, 75, 26);
        form.Controls.AddRange(new Control[] { box, ok, cancel });
        form.AcceptButton = null;
        form.CancelButton = cancel;
        if (form.ShowDialog() == DialogResult.OK && box.Text != Text)
        {
          Text = box.Text;
          return true;
        }
        return false;
      }
    }
  }
}
