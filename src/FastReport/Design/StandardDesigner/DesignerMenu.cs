/*
 * Builds and maintains the designer's top menu bar, whose static items are created in the
 * constructor and mostly bound straight to the Invoke handlers of the designer's commands. The
 * designer calls it back through the plugin methods, and SelectionChanged, UpdateContent and
 * Unlock all lead to UpdateMenu, which copies each command's Enabled state onto its menu item. The
 * dynamic parts of the menu are rebuilt each time their popup opens: recent files, tool windows,
 * toolbars, open documents and insertable objects. The File, View and Window handlers find where
 * their dynamic range sits by looking for fixed marker items, so those markers must stay in the
 * submenus.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FastReport.DevComponents.DotNetBar;
using System.IO;
using System.Collections.Generic;
using FastReport.Utils;
using FastReport.DevComponents.Editors;
using FastReport.Design.ToolWindows;
using FastReport.Forms;
using FastReport.Dialog;
using FastReport.Data;

namespace FastReport.Design.StandardDesigner
{
  /// <summary>
  /// Menu bar plugin, kept out of the Visual Studio toolbox by ToolboxItem(false); it docks itself
  /// at the top of the designer form it is given.
  /// </summary>
  [ToolboxItem(false)]
  public class DesignerMenu : Bar, IDesignerPlugin
  {
    #region Fields

    /// <summary>
    /// Set once in the constructor; it supplies every command, the plugin list, the document
    /// windows, recent files and the MDI flag used below.
    /// </summary>
    private Designer designer;
    /// <summary>
    /// The miFileSelectLanguage and miFileExit items declared below also mark the start and end of
    /// the recent-files range rebuilt in DesignerMenu_MenuFileOpen.
    /// </summary>
    public ButtonItem miFile;
    public ButtonItem miFileNew;
    public ButtonItem miFileOpen;
    public ButtonItem miFileClose;
    public ButtonItem miFileSave;
    public ButtonItem miFileSaveAs;
    public ButtonItem miFileSaveAll;
    public ButtonItem miFilePageSetup;
    public ButtonItem miFilePrinterSetup;
    public ButtonItem miFilePreview;
    public ButtonItem miFileSelectLanguage;
    public ButtonItem miFileExit;
    public ButtonItem miEdit;
    public ButtonItem miEditUndo;
    public ButtonItem miEditRedo;
    public ButtonItem miEditCut;
    public ButtonItem miEditCopy;
    public ButtonItem miEditPaste;
    public ButtonItem miEditDelete;
    public ButtonItem miEditDeletePage;
    public ButtonItem miEditSelectAll;
    public ButtonItem miEditGroup;
    public ButtonItem miEditUngroup;
    public ButtonItem miEditFind;
    public ButtonItem miEditReplace;
    public ButtonItem miView;
    public ButtonItem miViewToolbars;
    /// <summary>
    /// miViewStartPage marks where the tool-window entries end in the View menu; everything above
    /// it is removed and rebuilt when that menu opens.
    /// </summary>
    public ButtonItem miViewStartPage;
    public ButtonItem miViewOptions;
    public ButtonItem miInsert;
    public ButtonItem miReport;
    public ButtonItem miReportOptions;
    public ButtonItem miData;
    public ButtonItem miDataChoose;
    public ButtonItem miDataAdd;
    public ButtonItem miDataShowData;
    public ButtonItem miWindow;
    /// <summary>
    /// miWindowCloseAll marks the end of the document-window list in the Window menu; everything
    /// above it is rebuilt when that menu opens.
    /// </summary>
    public ButtonItem miWindowCloseAll;
    public ButtonItem miHelp;
    public ButtonItem miHelpContents;
    public ButtonItem miHelpAbout;

    #endregion

    #region Properties

    internal Designer DesignerHost
    {
      get { return designer; }
    }

    public string PluginName
    {
      // The constructor sets Name to "DesignerMenu", so that is the plugin name.
      get { return Name; }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Mirrors the command states onto the static items; Close, Save All, Start Page and the whole
    /// Window menu are shown only in MDI mode. Paste is not updated here but each time the Edit
    /// menu opens. Insert follows cmdInsert through Visible rather than Enabled, so the whole menu
    /// disappears when inserting is not possible.
    /// </summary>
    private void UpdateMenu()
    {
      miFileNew.Enabled = designer.cmdNew.Enabled;
      miFileOpen.Enabled = designer.cmdOpen.Enabled;
      miFileClose.Enabled = designer.cmdClose.Enabled;
      miFileClose.Visible = designer.MdiMode;
      miFileSave.Enabled = designer.cmdSave.Enabled;
      miFileSaveAs.Enabled = designer.cmdSaveAs.Enabled;
      miFileSaveAll.Visible = designer.MdiMode;
      miFileSaveAll.Enabled = designer.cmdSaveAll.Enabled;
      miFilePageSetup.Enabled = designer.cmdPageSetup.Enabled;
      miFilePrinterSetup.Enabled = designer.cmdPrinterSetup.Enabled;
      miFilePreview.Enabled = designer.cmdPreview.Enabled;

      miEditUndo.Enabled = designer.cmdUndo.Enabled;
      miEditRedo.Enabled = designer.cmdRedo.Enabled;
      miEditCut.Enabled = designer.cmdCut.Enabled;
      miEditCopy.Enabled = designer.cmdCopy.Enabled;
      miEditDeletePage.Enabled = designer.cmdDeletePage.Enabled;
      miEditDelete.Enabled = designer.cmdDelete.Enabled;
      miEditSelectAll.Enabled = designer.cmdSelectAll.Enabled;
      miEditGroup.Enabled = designer.cmdGroup.Enabled;
      miEditUngroup.Enabled = designer.cmdUngroup.Enabled;
      miEditFind.Enabled = designer.cmdFind.Enabled;
      miEditReplace.Enabled = designer.cmdReplace.Enabled;

      miInsert.Visible = designer.cmdInsert.Enabled;
      miDataChoose.Enabled = designer.cmdChooseData.Enabled;
      miDataAdd.Enabled = designer.cmdAddData.Enabled;
      miReportOptions.Enabled = designer.cmdReportSettings.Enabled;
      miViewStartPage.Visible = designer.MdiMode;
      miWindow.Visible = designer.MdiMode;
      miHelpContents.Enabled = designer.cmdHelpContents.Enabled;
      // Redraws the bar so the new enabled and visible states show at once.
      Refresh();
    }

    /// <summary>
    /// Walks the registered object tree recursively. A node that has children becomes a submenu
    /// with no click handler. A leaf gets its image and ChildClick, and its ObjectInfo is kept in
    /// Tag so that ChildClick can tell which object to insert. Texts go through Res.TryGet.
    /// </summary>
    void AddObjectChildren(ObjectInfo info, SubItemsCollection list)
    {
      foreach (ObjectInfo child in info.Items)
      {
        ButtonItem item = new ButtonItem();
        item.Text = Res.TryGet(child.Text);
        item.Tag = child;
        list.Add(item);
        if (child.Items.Count > 0)
          AddObjectChildren(child, item.SubItems);
        else
        {
          item.Image = child.Image;
          item.Click += new EventHandler(ChildClick);
        }
      }
    }

    /// <summary>
    /// Leaves the Insert submenu empty when there is no active document, no active page, or no
    /// registered entry for that page.
    /// </summary>
    void AddInsertItems()
    {
      if (designer.ActiveDocument != null)
      {
        if (designer.ActiveDocument.ActivePage != null)
        {
          ObjectInfo root = RegisteredObjects.FindObject(designer.ActiveDocument.ActivePage);
          if (root != null)
            AddObjectChildren(root, miInsert.SubItems);
        }
      }
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// First removes and disposes every item between Select Language and Exit, which are the
    /// recent-file entries from the previous opening. This loop needs Exit to come after Select
    /// Language. Each file is inserted at the same index, so each one pushes the earlier ones down
    /// and the list appears in reverse order: RecentFiles [a, b, c] shows as c, b, a.
    /// </summary>
    private void DesignerMenu_MenuFileOpen(object sender, PopupOpenEventArgs e)
    {
      int i = miFile.SubItems.IndexOf(miFileSelectLanguage) + 1;
      while (miFile.SubItems[i] != miFileExit)
      {
        miFile.SubItems[i].Dispose();
        miFile.SubItems.RemoveAt(i);
      }

      if (designer.cmdRecentFiles.Enabled)
      {
        if (designer.RecentFiles.Count > 0)
        {
          foreach (string fileName in designer.RecentFiles)
          {
            ButtonItem item = new ButtonItem();
            item.Text = fileName;
            item.Click += new EventHandler(miFileRecentFileClick);
            miFile.SubItems.Insert(i, item);
          }

          // The index of Select Language is unchanged, so this again points at the topmost recent
          // entry, which gets a separator above it. Exit already has its own separator below the
          // list.
          i = miFile.SubItems.IndexOf(miFileSelectLanguage) + 1;
          (miFile.SubItems[i] as ButtonItem).BeginGroup = true;
        }
      }
    }

    /// <summary>
    /// Paste is the one Edit item whose state is read when the menu opens rather than in
    /// UpdateMenu.
    /// </summary>
    private void miEdit_PopupOpen(object Sender, PopupOpenEventArgs e)
    {
      miEditPaste.Enabled = designer.cmdPaste.Enabled;
    }

    /// <summary>
    /// Clearing also removes the placeholder item the constructor put in the Insert submenu, so the
    /// submenu always reflects the page that is active at the moment it opens.
    /// </summary>
    private void miInsert_PopupOpen(object Sender, PopupOpenEventArgs e)
    {
      miInsert.SubItems.Clear();
      AddInsertItems();
    }

    private void miDataShowData_Click(object sender, EventArgs e)
    {
      // The Data window is looked up by its plugin name, "DictionaryWindow", in the designer's
      // plugin list.
      ToolWindowBase window = designer.Plugins.Find("DictionaryWindow") as ToolWindowBase;
      window.Show();
    }

    /// <summary>
    /// Removes and disposes the entries above Start Page, then inserts each tool window at index 0,
    /// so they appear in reverse plugin order. A shortcut is attached only when the window defines
    /// one other than None. Each entry's Tag holds its window for ToolWindowMenuItemClick.
    /// </summary>
    private void miView_PopupOpen(object Sender, PopupOpenEventArgs e)
    {
      while (miView.SubItems[0] != miViewStartPage)
      {
        miView.SubItems[0].Dispose();
        miView.SubItems.RemoveAt(0);
      }

      foreach (IDesignerPlugin plugin in designer.Plugins)
      {
        if (plugin is ToolWindowBase)
        {
          ButtonItem item = new ButtonItem();
          item.Text = (plugin as ToolWindowBase).Text;
          item.Image = (plugin as ToolWindowBase).Image;
          
          eShortcut shortcut = (plugin as ToolWindowBase).Shortcut;
          if (shortcut != eShortcut.None)
            item.Shortcuts.Add(shortcut);
          item.Tag = plugin;
          item.Click += new EventHandler(ToolWindowMenuItemClick);
          miView.SubItems.Insert(0, item);
        }
      }

      // update the toolbar list
      miViewToolbars.SubItems.Clear();
      foreach (IDesignerPlugin plugin in designer.Plugins)
      {
        if (plugin is ToolbarBase)
        {
          ButtonItem item = new ButtonItem();
          item.Text = (plugin as ToolbarBase).Text;
          item.Tag = plugin;
          // The check mark starts from the toolbar's current visibility; AutoCheckOnClick flips
          // the mark while ToolbarMenuItemClick flips Visible, so the two stay in step.
          item.Checked = (plugin as ToolbarBase).Visible;
          item.AutoCheckOnClick = true;
          item.Click += new EventHandler(ToolbarMenuItemClick);
          miViewToolbars.SubItems.Add(item);
        }
      }
    }

    /// <summary>
    /// Removes and disposes the entries above Close All, then adds one numbered entry per document
    /// window, inserted at a running index so the order matches DesignerWindows. The active
    /// document's entry is checked.
    /// </summary>
    private void miWindow_PopupOpen(object Sender, PopupOpenEventArgs e)
    {
      while (miWindow.SubItems[0] != miWindowCloseAll)
      {
        miWindow.SubItems[0].Dispose();
        miWindow.SubItems.RemoveAt(0);
      }

      int index = 0;
      // add document windows
      foreach (DocumentWindow doc in designer.DocumentWindows)
      {
        ButtonItem item = new ButtonItem();
        // Numbering starts at 1: the third window in the list shows as "3. " followed by its
        // caption.
        item.Text = (index + 1).ToString() + @". " + doc.Text;
        item.Tag = doc;
        item.Checked = doc == designer.ActiveDocument;
        item.Click += new EventHandler(DocumentWindowMenuItemClick);
        miWindow.SubItems.Insert(index, item);
        index++;
      }
    }

    private void ToolWindowMenuItemClick(object sender, EventArgs e)
    {
      ToolWindowBase window = (sender as ButtonItem).Tag as ToolWindowBase;
      window.Show();
    }

    /// <summary>
    /// Toggles visibility directly instead of reading the item's check state; the menu is rebuilt
    /// from Visible the next time View opens.
    /// </summary>
    private void ToolbarMenuItemClick(object sender, EventArgs e)
    {
      ToolbarBase toolbar = (sender as ButtonItem).Tag as ToolbarBase;
      toolbar.Visible = !toolbar.Visible;
    }

    private void miFileRecentFileClick(object sender, EventArgs e)
    {
      // The item's Text is the full file name from RecentFiles, so the displayed text is also the
      // path passed to LoadFile; plugins are updated with null before loading.
      designer.UpdatePlugins(null);
      designer.cmdOpen.LoadFile((sender as ButtonItem).Text);
    }

    private void DocumentWindowMenuItemClick(object sender, EventArgs e)
    {
      DocumentWindow doc = (sender as ButtonItem).Tag as DocumentWindow;
      doc.ActivateTab();
    }

    private void ChildClick(object sender, EventArgs e)
    {
      // Tag holds the ObjectInfo of a leaf placed there by AddObjectChildren; the object is
      // inserted as a new one.
      ObjectInfo info = (sender as ButtonItem).Tag as ObjectInfo;
      designer.InsertObject(info, InsertFrom.NewObject);
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// No menu state is saved; RestoreState and Lock are likewise empty.
    /// </summary>
    public void SaveState()
    {
    }

    public void RestoreState()
    {
    }

    public void SelectionChanged()
    {
      UpdateMenu();
    }

    public void UpdateContent()
    {
      UpdateMenu();
    }

    public void Lock()
    {
    }

    /// <summary>
    /// Refreshes the item states through UpdateContent and UpdateMenu.
    /// </summary>
    public void Unlock()
    {
      UpdateContent();
    }

    /// <summary>
    /// All texts come from the "Designer,Menu" resource section. Only the static items are covered
    /// here; recent files, tool-window names and inserted object names get their text when their
    /// popups are built.
    /// </summary>
    public void Localize()
    {
      MyRes res = new MyRes("Designer,Menu");
      miFile.Text = res.Get("File");
      miFileNew.Text = res.Get("New");
      miFileOpen.Text = res.Get("Open");
      miFileClose.Text = res.Get("Close");
      miFileSave.Text = res.Get("Save");
      miFileSaveAs.Text = res.Get("SaveAs");
      miFileSaveAll.Text = res.Get("SaveAll");
      miFilePageSetup.Text = res.Get("PageSetup");
      miFilePrinterSetup.Text = res.Get("PrinterSetup");
      miFilePreview.Text = res.Get("Preview");
      miFileSelectLanguage.Text = res.Get("FileSelectLanguage");
      miFileExit.Text = res.Get("Exit");

      miEdit.Text = res.Get("Edit");
      miEditUndo.Text = res.Get("Undo");
      miEditRedo.Text = res.Get("Redo");
      miEditCut.Text = res.Get("Cut");
      miEditCopy.Text = res.Get("Copy");
      miEditPaste.Text = res.Get("Paste");
      miEditDelete.Text = res.Get("Delete");
      miEditDeletePage.Text = res.Get("DeletePage");
      miEditSelectAll.Text = res.Get("SelectAll");
      miEditGroup.Text = res.Get("Group");
      miEditUngroup.Text = res.Get("Ungroup");
      miEditFind.Text = res.Get("Find");
      miEditReplace.Text = res.Get("Replace");

      miInsert.Text = res.Get("Insert");

      miReport.Text = res.Get("Report");
      miReportOptions.Text = res.Get("ReportSettings");

      miData.Text = res.Get("Data");
      miDataChoose.Text = res.Get("ChooseData");
      miDataAdd.Text = res.Get("AddData");
      miDataShowData.Text = res.Get("ShowData");

      miView.Text = res.Get("View");
      miViewToolbars.Text = res.Get("ViewToolbars");
      miViewStartPage.Text = res.Get("ViewStartPage");
      miViewOptions.Text = res.Get("ViewOptions");

      miWindow.Text = res.Get("Window");
      miWindowCloseAll.Text = res.Get("WindowCloseAll");

      miHelp.Text = res.Get("Help");
      miHelpContents.Text = res.Get("HelpContents");
      miHelpAbout.Text = res.Get("HelpAbout");
    }

    public virtual DesignerOptionsPage GetOptionsPage()
    {
      // The menu adds no page to the designer options dialog.
      return null;
    }

    public void UpdateUIStyle()
    {
      // Maps the designer's UI style onto the matching DotNetBar bar style.
      Style = UIStyleUtils.GetDotNetBarStyle(designer.UIStyle);
    }
    
    public ButtonItem CreateMenuItem()
    {
     return CreateMenuItem(null);
    }

    public ButtonItem CreateMenuItem(EventHandler click)
    {
     return CreateMenuItem(null, "", click);
    }

    public ButtonItem CreateMenuItem(Image image, EventHandler click)
    {
     return CreateMenuItem(image, "", click);
    }

    public ButtonItem CreateMenuItem(string text, EventHandler click)
    {
     return CreateMenuItem(null, text, click);
    }

    /// <summary>
    /// The overload all others forward to, with a null image and an empty text by default. A click
    /// handler is attached only when one is given, so top-level menus and Toolbars have none.
    /// </summary>
    public ButtonItem CreateMenuItem(Image image, string text, EventHandler click)
    {
      ButtonItem item = new ButtonItem();
      item.Image = image;
      item.Text = text;
      if (click != null)
        item.Click += click;
      
      return item;
    }

    #endregion Public Methods

    /// <summary>
    /// Items must be created before they are added to the submenus, and Localize runs only after
    /// all of them exist. Last, the bar adds itself to the designer's Controls, so a caller only
    /// has to construct it.
    /// </summary>
    public DesignerMenu(Designer designer)
    {
      this.designer = designer;
      Name = "DesignerMenu";
      Font = DrawUtils.DefaultFont;
      MenuBar = true;
      BarType = eBarType.MenuBar;
      Dock = DockStyle.Top;

      // File
      miFile = CreateMenuItem();
      miFileNew = CreateMenuItem(new EventHandler(designer.cmdNew.Invoke));
      miFileOpen = CreateMenuItem(Res.GetImage(1), new EventHandler(designer.cmdOpen.Invoke));
      miFileClose = CreateMenuItem(new EventHandler(designer.cmdClose.Invoke));
      miFileSave = CreateMenuItem(Res.GetImage(2), new EventHandler(designer.cmdSave.Invoke));
      // BeginGroup draws a separator above the item; the same is done for the other group starts
      // below.
      miFileSave.BeginGroup = true;
      miFileSaveAs = CreateMenuItem(new EventHandler(designer.cmdSaveAs.Invoke));
      miFileSaveAll = CreateMenuItem(Res.GetImage(178), new EventHandler(designer.cmdSaveAll.Invoke));
      miFilePageSetup = CreateMenuItem(new EventHandler(designer.cmdPageSetup.Invoke));
      miFilePageSetup.BeginGroup = true;
      miFilePrinterSetup = CreateMenuItem(new EventHandler(designer.cmdPrinterSetup.Invoke));
      miFilePreview = CreateMenuItem(Res.GetImage(3), new EventHandler(designer.cmdPreview.Invoke));
      miFileSelectLanguage = CreateMenuItem(new EventHandler(designer.cmdSelectLanguage.Invoke));
      miFileSelectLanguage.BeginGroup = true;
      // Exit is bound to the designer's Exit method rather than to a command object.
      miFileExit = CreateMenuItem(new EventHandler(designer.Exit));
      miFileExit.BeginGroup = true;

      // Edit
      miEdit = CreateMenuItem();
      miEditUndo = CreateMenuItem(Res.GetImage(8), new EventHandler(designer.cmdUndo.Invoke));
      miEditRedo = CreateMenuItem(Res.GetImage(9), new EventHandler(designer.cmdRedo.Invoke));
      miEditCut = CreateMenuItem(Res.GetImage(5), new EventHandler(designer.cmdCut.Invoke));
      miEditCut.BeginGroup = true;
      miEditCopy = CreateMenuItem(Res.GetImage(6), new EventHandler(designer.cmdCopy.Invoke));
      miEditPaste = CreateMenuItem(Res.GetImage(7), new EventHandler(designer.cmdPaste.Invoke));
      miEditDelete = CreateMenuItem(Res.GetImage(51), new EventHandler(designer.cmdDelete.Invoke));
      miEditDeletePage = CreateMenuItem(Res.GetImage(12), new EventHandler(designer.cmdDeletePage.Invoke));
      miEditSelectAll = CreateMenuItem(new EventHandler(designer.cmdSelectAll.Invoke));
      miEditGroup = CreateMenuItem(Res.GetImage(17), new EventHandler(designer.cmdGroup.Invoke));
      miEditGroup.BeginGroup = true;
      miEditUngroup = CreateMenuItem(Res.GetImage(16), new EventHandler(designer.cmdUngroup.Invoke));
      miEditFind = CreateMenuItem(Res.GetImage(181), new EventHandler(designer.cmdFind.Invoke));
      miEditFind.BeginGroup = true;
      miEditReplace = CreateMenuItem(new EventHandler(designer.cmdReplace.Invoke));

      // View
      miView = CreateMenuItem();
      miViewStartPage = CreateMenuItem(Res.GetImage(179), new EventHandler(designer.cmdViewStartPage.Invoke));
      miViewToolbars = CreateMenuItem();
      miViewToolbars.BeginGroup = true;
      miViewOptions = CreateMenuItem(new EventHandler(designer.cmdOptions.Invoke));
      miViewOptions.BeginGroup = true;

      // Insert
      miInsert = CreateMenuItem();

      // Report
      miReport = CreateMenuItem();
      miReportOptions = CreateMenuItem(new EventHandler(designer.cmdReportSettings.Invoke));
      miReportOptions.BeginGroup = true;

      // Data
      miData = CreateMenuItem();
      miDataChoose = CreateMenuItem(new EventHandler(designer.cmdChooseData.Invoke));
      miDataAdd = CreateMenuItem(Res.GetImage(137), new EventHandler(designer.cmdAddData.Invoke));
      miDataShowData = CreateMenuItem(Res.GetImage(72), new EventHandler(miDataShowData_Click));

      // Window
      miWindow = CreateMenuItem();
      miWindowCloseAll = CreateMenuItem(Res.GetImage(202), new EventHandler(designer.cmdCloseAll.Invoke));
      miWindowCloseAll.BeginGroup = true;

      // Help
      miHelp = CreateMenuItem();
      miHelpContents = CreateMenuItem(Res.GetImage(90), new EventHandler(designer.cmdHelpContents.Invoke));
      miHelpAbout = CreateMenuItem(new EventHandler(designer.cmdAbout.Invoke));
      miHelpAbout.BeginGroup = true;

      // The order here is the left-to-right order of the top-level menus.
      Items.AddRange(new BaseItem[] {
        miFile, miEdit, miView, miInsert, miReport, miData, miWindow, miHelp });
      // Select Language must directly precede Exit here, because the recent-files range is found
      // between these two items.
      miFile.SubItems.AddRange(new BaseItem[] {
        miFileNew, miFileOpen, miFileClose,
        miFileSave, miFileSaveAs, miFileSaveAll,
        miFilePageSetup, miFilePrinterSetup, miFilePreview,
        miFileSelectLanguage, miFileExit });
      miEdit.SubItems.AddRange(new BaseItem[] {
        miEditUndo, miEditRedo,
        miEditCut, miEditCopy, miEditPaste, miEditDelete, miEditDeletePage, miEditSelectAll,
        miEditGroup, miEditUngroup,
        miEditFind, miEditReplace });
      miView.SubItems.AddRange(new BaseItem[] {
        miViewStartPage, miViewToolbars, miViewOptions });
      // A placeholder so that the Insert menu has an item before it is first opened;
      // miInsert_PopupOpen replaces it.
      miInsert.SubItems.Add(new ButtonItem());
      miReport.SubItems.Add(miReportOptions);
      miData.SubItems.AddRange(new BaseItem[] {
        miDataChoose, miDataAdd, miDataShowData });
      miWindow.SubItems.Add(miWindowCloseAll);
      miHelp.SubItems.AddRange(new BaseItem[] {
        miHelpContents, miHelpAbout });

      // shortcuts
      miFileOpen.Shortcuts.Add(eShortcut.CtrlO);
      miFileSave.Shortcuts.Add(eShortcut.CtrlS);
      miFileSaveAll.Shortcuts.Add(eShortcut.CtrlShiftS);
      miFilePreview.Shortcuts.Add(eShortcut.CtrlP);
      miEditUndo.Shortcuts.Add(eShortcut.CtrlZ);
      miEditRedo.Shortcuts.Add(eShortcut.CtrlY);
      // Cut, Copy and Paste only display their key text; unlike the items around them, no
      // eShortcut is registered for them.
      miEditCut.AlternateShortCutText = "Ctrl+X";
      miEditCopy.AlternateShortCutText = "Ctrl+C";
      miEditPaste.AlternateShortCutText = "Ctrl+V";
      miEditSelectAll.Shortcuts.Add(eShortcut.CtrlA);
      miEditFind.Shortcuts.Add(eShortcut.CtrlF);
      miEditReplace.Shortcuts.Add(eShortcut.CtrlH);
      miHelpContents.Shortcuts.Add(eShortcut.F1);

      // Edit only refreshes Paste; File, Insert, View and Window rebuild their dynamic entries
      // each time they open.
      miFile.PopupOpen += new DotNetBarManager.PopupOpenEventHandler(DesignerMenu_MenuFileOpen);
      miEdit.PopupOpen += new DotNetBarManager.PopupOpenEventHandler(miEdit_PopupOpen);
      miInsert.PopupOpen += new DotNetBarManager.PopupOpenEventHandler(miInsert_PopupOpen);
      miView.PopupOpen += new DotNetBarManager.PopupOpenEventHandler(miView_PopupOpen);
      miWindow.PopupOpen += new DotNetBarManager.PopupOpenEventHandler(miWindow_PopupOpen);

      Localize();
      designer.Controls.Add(this);
    }
  }
}
