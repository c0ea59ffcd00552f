/*
 * Builds the standard designer window and its main toolbar. The form hosts a DesignerControl that
 * fills it, restores saved window state and designer config on load, and on close saves both only
 * if every open report could be closed. The toolbar creates one button per designer command and
 * routes clicks to those commands. It re-reads each command's Enabled state whenever the selection
 * or content changes, and polls the paste command on a timer. It fills the Open button's popup
 * with recent files and delays preview through a short one-shot timer.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing;
using System.Drawing.Imaging;
using FastReport.Utils;
using FastReport.Design.ToolWindows;
using FastReport.DevComponents.DotNetBar;
using FastReport.Design.PageDesigners.Page;
using FastReport.Design.PageDesigners.Code;
using FastReport.Preview;
using FastReport.Forms;
using App.Export.Excel;

namespace FastReport.Design.StandardDesigner
{
  /// <summary>
  /// Represents a standard report designer form.
  /// </summary>
  /// <include file='Doc.xml' path='Doc/StandardDesigner/Office2007DesignerForm/*'/>
  public class Office2007DesignerForm : Office2007Form
  {
    /// <summary>
    /// Created in the constructor, docked to fill the form, and exposed read-only through Designer.
    /// </summary>
    private DesignerControl FDesigner;

    #region Private Internal (FR) Code
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Initializes a new instance of the <see cref="Office2007DesignerForm"/> class.
    /// </summary>
    /// <include file='Doc.xml' path='Doc/StandardDesigner/Office2007DesignerForm/Constructors/*'/>
    public Office2007DesignerForm()
    {
      // Runs first so the components container and the Load/FormClosing handlers exist; the later
      // Name assignment then replaces the "MainDesignerForm" name set inside InitializeComponent.
      InitializeComponent();
      FDesigner = new DesignerControl();
      FDesigner.Dock = DockStyle.Fill;
      FDesigner.UIStyle = Config.UIStyle;
      Controls.Add(FDesigner);
      this.Font = DrawUtils.AppFont;
      this.Icon = Config.DesignerSettings.Icon; 
      this.EnableGlass = false;
      this.Name = "StandardDesignerForm";
    }

    /// <summary>
    /// Gets the DesignerControl on this form.
    /// </summary>
    public DesignerControl Designer
    { 
      get {return FDesigner;}
    }
    void FormLoad(object sender, EventArgs e)
    {
      // The returned flag decides maximizing; a restored position with Left or Top below -10 also
      // forces it, so Left = -8 keeps the normal state while Left = -11 maximizes.
      bool maximize = Config.RestoreFormState(this, true);
      if (!maximize)
      {
        if (Left < -10 || Top < -10) 
          maximize = true;
      }
      // Designer config is restored before the window is maximized and before the OnAfterLoad
      // callback, so handlers of that callback see the restored settings.
      this.Designer.RestoreConfig();
      if (maximize)
        WindowState = FormWindowState.Maximized;
      Config.DesignerSettings.OnAfterLoad(Designer, EventArgs.Empty);
    }
#endregion

    void FormClosingEvent(object sender, FormClosingEventArgs e)
    {
      // CloseAll returning false means some report stayed open; the close is cancelled and nothing
      // is saved, so the stored form state and config stay unchanged.
      if (!this.Designer.CloseAll())
      {
        e.Cancel = true;
        return;
      }

      // Form state is written before the designer config, and only after all reports were closed.
      Config.SaveFormState(this);
      this.Designer.SaveConfig();
    }

    #region Private Internal (FR) Code

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // The components container is released only on explicit disposal; the base class handles the
      // rest in both cases.
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// Manual start position lets the bounds restored in FormLoad take effect instead of a
    /// system-chosen location; scaling is based on 96 DPI.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.ClientSize = new System.Drawing.Size(552, 368);
      this.Name = "MainDesignerForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.Text = "StandardDesignerForm";
      this.Load += new System.EventHandler(this.FormLoad);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormClosingEvent);
      this.ResumeLayout(false);
    }
    #endregion
  }

  internal partial class StandardToolbar : ToolbarBase
  {
    /// <summary>
    /// Public so other designer code can reach individual buttons; each is created and wired to its
    /// command in the constructor.
    /// </summary>
    public ButtonItem newButton, openButton, saveButton, saveAllButton, previewButton, newPageButton, newDialogButton, deletePageButton, pageSetupButton,
      cutButton, copyButton, pasteButton, formatPainterButton, undoButton, redoButton, groupButton, ungroupButton;
    /// <summary>
    /// Attach undo and redo history lists to the undo and redo buttons.
    /// </summary>
    private UndoDropDown FUndoDropDown;
    private RedoDropDown FRedoDropDown;
    /// <summary>
    /// Ticks every 500 ms for the toolbar's whole lifetime to refresh the paste button.
    /// </summary>
    private Timer pasteTimer;
    /// <summary>
    /// One-shot 20 ms timer that defers preview until after the click handler has returned.
    /// </summary>
    private Timer fastPreviewTimer;

    public StandardToolbar(Designer designer)
      : base(designer)
    {
      this.Name = "StandardToolbar";

      newButton = CreateButton("Toolbars,Standard,New", Res.GetImage(4), Designer.cmdNew.Invoke);
      openButton = CreateButton("Toolbars,Standard,Open", Res.GetImage(1), Designer.cmdOpen.Invoke);
      // The placeholder sub-item gives the button a popup, so PopupOpen fires; the handler
      // rebuilds the list each time.
      openButton.PopupOpen += new DotNetBarManager.PopupOpenEventHandler(openButton_PopupOpen);
      openButton.SubItems.Add(new ButtonItem());
      saveButton = CreateButton("Toolbars,Standard,Save", Res.GetImage(2), Designer.cmdSave.Invoke);
      saveAllButton = CreateButton("Toolbars,Standard,SaveAll", Res.GetImage(178), Designer.cmdSaveAll.Invoke);
      // Preview goes through PreviewClick and the timer instead of invoking the preview command
      // directly.
      previewButton = CreateButton("Toolbars,Standard,Preview", Res.GetImage(3), PreviewClick);
      newPageButton = CreateButton("Toolbars,Standard,NewPage", Res.GetImage(10), Designer.cmdNewPage.Invoke);
      newPageButton.BeginGroup = true;
      newDialogButton = CreateButton("Toolbars,Standard,NewDialog", Res.GetImage(11), Designer.cmdNewDialog.Invoke);
      deletePageButton = CreateButton("Toolbars,Standard,DeletePage", Res.GetImage(12), Designer.cmdDeletePage.Invoke);
      pageSetupButton = CreateButton("Toolbars,Standard,PageSetup", Res.GetImage(13), Designer.cmdPageSetup.Invoke);
      cutButton = CreateButton("Toolbars,Standard,Cut", Res.GetImage(5), Designer.cmdCut.Invoke);
      cutButton.BeginGroup = true;
      copyButton = CreateButton("Toolbars,Standard,Copy", Res.GetImage(6), Designer.cmdCopy.Invoke);
      pasteButton = CreateButton("Toolbars,Standard,Paste", Res.GetImage(7), Designer.cmdPaste.Invoke);
      formatPainterButton = CreateButton("Toolbars,Standard,FormatPainter", Res.GetImage(18), Designer.cmdFormatPainter.Invoke);
      // Clicking toggles the checked look, and UpdateButtons later resets it from
      // IsFormatPainterActive.
      formatPainterButton.AutoCheckOnClick = true;
      undoButton = CreateButton("Toolbars,Standard,Undo", Res.GetImage(8), Designer.cmdUndo.Invoke);
      undoButton.BeginGroup = true;
      redoButton = CreateButton("Toolbars,Standard,Redo", Res.GetImage(9), Designer.cmdRedo.Invoke);
      groupButton = CreateButton("Toolbars,Standard,Group", Res.GetImage(17), Designer.cmdGroup.Invoke);
      groupButton.BeginGroup = true;
      ungroupButton = CreateButton("Toolbars,Standard,Ungroup", Res.GetImage(16), Designer.cmdUngroup.Invoke);
      
      FUndoDropDown = new UndoDropDown(Designer, undoButton);
      FRedoDropDown = new RedoDropDown(Designer, redoButton);
      
      // options  
      var btnOptions = CreateButton("Toolbars,Standard,Options", LogoResources.options16, Designer.cmdOptions.Invoke);
      btnOptions.BeginGroup = true;
      // The tooltip is picked by a helper from the current language setting, and the same string
      // becomes the button text.
      btnOptions.Tooltip = TorlevikUi._Divers.Iif_langue(TorlevikUi.Globals.Langue, "Options (descripton custom Torlevik)",
          "custom fr", "Options (descripton custom Torlevik)");
      btnOptions.Text = btnOptions.Tooltip;
      // end options

      this.Items.AddRange(new BaseItem[] {
        newButton, openButton, saveButton, saveAllButton, previewButton, newPageButton, newDialogButton, deletePageButton, pageSetupButton,
        cutButton, copyButton, pasteButton, formatPainterButton, undoButton, redoButton, groupButton, ungroupButton, btnOptions});

      // Called after the items exist, so SetItemText applies localized text to every standard
      // button.
      Localize();

      pasteTimer = new Timer();
      pasteTimer.Interval = 500;
      pasteTimer.Tick += CheckPaste;
      // Only the paste timer starts here; the preview timer waits for a click.
      pasteTimer.Start();

      fastPreviewTimer = new Timer();
      fastPreviewTimer.Interval = 20;
      fastPreviewTimer.Tick += FastPreview;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Both timers are stopped from firing by disposing them here, before the base disposal.
        pasteTimer.Dispose();
        fastPreviewTimer.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Mirrors each command's Enabled flag onto its button. Paste is left to CheckPaste's polling,
    /// and the options button is never updated.
    /// </summary>
    private void UpdateButtons()
    {
      newButton.Enabled = Designer.cmdNew.Enabled;
      openButton.Enabled = Designer.cmdOpen.Enabled;
      saveButton.Enabled = Designer.cmdSave.Enabled;
      saveAllButton.Enabled = Designer.cmdSaveAll.Enabled;
      previewButton.Enabled = Designer.cmdPreview.Enabled;
      newPageButton.Enabled = Designer.cmdNewPage.Enabled;
      newDialogButton.Enabled = Designer.cmdNewDialog.Enabled;
      deletePageButton.Enabled = Designer.cmdDeletePage.Enabled;
      pageSetupButton.Enabled = Designer.cmdPageSetup.Enabled;
      cutButton.Enabled = Designer.cmdCut.Enabled;
      copyButton.Enabled = Designer.cmdCopy.Enabled;
      formatPainterButton.Enabled = Designer.cmdFormatPainter.Enabled;
      formatPainterButton.Checked = Designer.IsFormatPainterActive;
      undoButton.Enabled = Designer.cmdUndo.Enabled;
      redoButton.Enabled = Designer.cmdRedo.Enabled;
      groupButton.Enabled = Designer.cmdGroup.Enabled;
      ungroupButton.Enabled = Designer.cmdUngroup.Enabled;
    }

    private void openButton_PopupOpen(object sender, PopupOpenEventArgs e)
    {
      // Rebuilt on every open. Inserting at index 0 reverses the order, so recent files A, B, C
      // appear as C, B, A.
      openButton.SubItems.Clear();
      if (Designer.cmdRecentFiles.Enabled)
      {
        foreach (string s in Designer.RecentFiles)
        {
          ButtonItem item = new ButtonItem();
          item.Text = s;
          item.Click += btnFile_Click;
          openButton.SubItems.Insert(0, item);
        }
      }
      // Keeps one empty item when the command is disabled or there are no recent files, so the
      // button still has a popup.
      if (openButton.SubItems.Count == 0)
        openButton.SubItems.Add(new ButtonItem()); // dummy empty item
    }

    void btnFile_Click(object sender, EventArgs e)
    {
      // The item's Text holds the file path set when the popup was built.
      Designer.cmdOpen.LoadFile((sender as ButtonItem).Text);
    }

    void CheckPaste(object sender, EventArgs e)
    {
      pasteButton.Enabled = Designer.cmdPaste.Enabled;
    }

    void FastPreview(object sender, EventArgs e)
    {
      // Stopping first makes each start of the timer produce exactly one preview.
      fastPreviewTimer.Stop();
      Designer.cmdPreview.Invoke(sender, e);
    }

    private void PreviewClick(object sender, EventArgs e)
    {
      // Preview runs on the next tick, about 20 ms later.
      fastPreviewTimer.Start();
    }

    /// <summary>
    /// Updates content on this toolbar if the selection is changed.
    /// </summary>
    public override void SelectionChanged()
    {
      // The base update runs first, then the button states are refreshed from the commands.
      base.SelectionChanged();
      UpdateButtons();
    }

    /// <summary>
    /// Updates content on this toolbar.
    /// </summary>
    public override void UpdateContent()
    {
      // Same order as SelectionChanged: the base content update, then the button states.
      base.UpdateContent();
      UpdateButtons();
    }

    /// <summary>
    /// Localizes this toolbar.
    /// </summary>
    public override void Localize()
    {
      base.Localize();
      // Keys are resolved under the "Toolbars,Standard" prefix; the empty key gives the toolbar's
      // own caption.
      MyRes res = new MyRes("Toolbars,Standard");
      this.Text = res.Get("");
      SetItemText(newButton, res.Get("New"));
      SetItemText(openButton, res.Get("Open"));
      SetItemText(saveButton, res.Get("Save"));
      SetItemText(saveAllButton, res.Get("SaveAll"));
      SetItemText(previewButton, res.Get("Preview"));
      SetItemText(newPageButton, res.Get("NewPage"));
      SetItemText(newDialogButton, res.Get("NewDialog"));
      SetItemText(deletePageButton, res.Get("DeletePage"));
      SetItemText(pageSetupButton, res.Get("PageSetup"));
      SetItemText(cutButton, res.Get("Cut"));
      SetItemText(copyButton, res.Get("Copy"));
      SetItemText(pasteButton, res.Get("Paste"));
      SetItemText(formatPainterButton, res.Get("FormatPainter"));
      SetItemText(undoButton, res.Get("Undo"));
      SetItemText(redoButton, res.Get("Redo"));
      SetItemText(groupButton, res.Get("Group"));
      SetItemText(ungroupButton, res.Get("Ungroup"));
    }
  }
}
