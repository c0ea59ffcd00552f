using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FastReport.DevComponents.DotNetBar;
using FastReport.Utils;

namespace FastReport.Design
{
  /// <summary>
  /// The report designer: commands, plugins (menu, toolbars, status bar), the tab of the report being
  /// designed, the selection, the clipboard and undo/redo. Hosts put it on a form.
  /// </summary>
  [ToolboxItem(false)]
  public class Designer : UserControl, ISupportInitialize
  {
    #region Fields
    private PluginCollection plugins;
    private DesignerRestrictions restrictions;
    private FastReport.DevComponents.DotNetBar.TabControl tabs;
    private DotNetBarManager toolbar;
    private SelectedObjectCollection selectedObjects;
    private SelectedComponents selectedComponents;
    private SelectedReportComponents selectedReportComponents;
    private SelectedTextObjects selectedTextObjects;
    private ClipboardTools clipboardTools;
    private UIStyle uiStyle;
    private bool askSave;
    private string layoutState;
    private bool useFormatPainter;
    private ReportComponentBase formatPainterSource;
    private int lockCount;
    internal List<string> recentList;
    internal List<DocumentWindow> docTabs;

    public NewCommand cmdNew;
    public OpenCommand cmdOpen;
    public CloseCommand cmdClose;
    public CloseAllCommand cmdCloseAll;
    public SaveCommand cmdSave;
    public SaveAsCommand cmdSaveAs;
    public SaveAllCommand cmdSaveAll;
    public PageSetupCommand cmdPageSetup;
    public PrinterSetupCommand cmdPrinterSetup;
    public PreviewCommand cmdPreview;
    public SelectLanguageCommand cmdSelectLanguage;
    public UndoCommand cmdUndo;
    public RedoCommand cmdRedo;
    public CutCommand cmdCut;
    public CopyCommand cmdCopy;
    public PasteCommand cmdPaste;
    public DeleteCommand cmdDelete;
    public DeletePageCommand cmdDeletePage;
    public SelectAllCommand cmdSelectAll;
    public GroupCommand cmdGroup;
    public UngroupCommand cmdUngroup;
    public EditCommand cmdEdit;
    public FindCommand cmdFind;
    public ReplaceCommand cmdReplace;
    public BringToFrontCommand cmdBringToFront;
    public SendToBackCommand cmdSendToBack;
    public InsertCommand cmdInsert;
    public InsertBandCommand cmdInsertBand;
    public RecentFilesCommand cmdRecentFiles;
    public NewPageCommand cmdNewPage;
    public NewDialogCommand cmdNewDialog;
    public ReportSettingsCommand cmdReportSettings;
    public ReportStylesCommand cmdReportStyles;
    public FormatPainterCommand cmdFormatPainter;
    public ChooseDataCommand cmdChooseData;
    public AddDataCommand cmdAddData;
    public ViewStartPageCommand cmdViewStartPage;
    public OptionsCommand cmdOptions;
    public HelpContentsCommand cmdHelpContents;
    public AboutCommand cmdAbout;
    #endregion

    #region Properties
    /// <summary>Gets the plugins: main menu, toolbars, status bar, tool windows.</summary>
    [Browsable(false)]
    public PluginCollection Plugins
    {
      get { return plugins; }
    }

    /// <summary>Gets the designer restrictions.</summary>
    [Browsable(false)]
    public DesignerRestrictions Restrictions
    {
      get { return restrictions; }
    }

    /// <summary>Gets the toolbar manager; toolbars are docked in its top dock site.</summary>
    [Browsable(false)]
    public DotNetBarManager Toolbar
    {
      get { return toolbar; }
    }

    /// <summary>Gets or sets the report edited by this designer.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Report Report
    {
      get { return ActiveReport; }
      set
      {
        // a single-document designer edits one report: its tab is replaced
        while (docTabs.Count > 0)
          CloseDocument(docTabs[0]);
        if (value != null)
          AddReportTab(value);
      }
    }

    /// <summary>Gets the report of the active tab.</summary>
    [Browsable(false)]
    public Report ActiveReport
    {
      get { return ActiveReportTab == null ? null : ActiveReportTab.Report; }
    }

    /// <summary>Gets the active report tab.</summary>
    [Browsable(false)]
    internal ReportTab ActiveReportTab
    {
      get { return ActiveDocument; }
    }

    /// <summary>Gets the active document window holding a report.</summary>
    [Browsable(false)]
    internal ReportTab ActiveDocument
    {
      get
      {
        if (tabs.SelectedTab is ReportTab)
          return tabs.SelectedTab as ReportTab;
        foreach (DocumentWindow doc in docTabs)
          if (doc is ReportTab)
            return doc as ReportTab;
        return null;
      }
    }

    /// <summary>Gets the document windows.</summary>
    [Browsable(false)]
    internal List<DocumentWindow> DocumentWindows
    {
      get { return docTabs; }
    }

    /// <summary>Gets a value indicating that the designer edits several reports at once.</summary>
    [Browsable(false)]
    public bool MdiMode
    {
      get { return false; }
    }

    /// <summary>Gets the recent files, oldest first.</summary>
    [Browsable(false)]
    public List<string> RecentFiles
    {
      get { return recentList; }
    }

    /// <summary>Gets the selected objects.</summary>
    [Browsable(false)]
    public SelectedObjectCollection SelectedObjects
    {
      get { return selectedObjects; }
    }

    /// <summary>Gets the selected components.</summary>
    [Browsable(false)]
    public SelectedComponents SelectedComponents
    {
      get { return selectedComponents; }
    }

    /// <summary>Gets the selected report components.</summary>
    [Browsable(false)]
    public SelectedReportComponents SelectedReportComponents
    {
      get { return selectedReportComponents; }
    }

    /// <summary>Gets the selected text objects.</summary>
    [Browsable(false)]
    public SelectedTextObjects SelectedTextObjects
    {
      get { return selectedTextObjects; }
    }

    /// <summary>Gets the clipboard tools.</summary>
    [Browsable(false)]
    public ClipboardTools ClipboardTools
    {
      get { return clipboardTools; }
    }

    /// <summary>Gets the designer of the active page, which takes clipboard actions when no report page is active.</summary>
    [Browsable(false)]
    public PageDesignerBase ActivePageDesigner
    {
      get { return ActiveReportTab == null ? null : ActiveReportTab.ActivePageDesigner; }
    }

    /// <summary>Gets all objects of the active page.</summary>
    [Browsable(false)]
    public ObjectCollection Objects
    {
      get
      {
        if (ActiveReportTab != null && ActiveReportTab.ActivePage != null)
          return ActiveReportTab.ActivePage.AllObjects;
        return new ObjectCollection();
      }
    }

    /// <summary>Gets a value indicating that the active report was changed since it was loaded or saved.</summary>
    [Browsable(false)]
    public bool Modified
    {
      get { return ActiveReportTab != null && ActiveReportTab.Modified; }
    }

    /// <summary>Gets or sets a value indicating whether to ask to save changes when a report is closed.</summary>
    [DefaultValue(true)]
    public bool AskSave
    {
      get { return askSave; }
      set { askSave = value; }
    }

    /// <summary>Gets or sets the visual style.</summary>
    public UIStyle UIStyle
    {
      get { return uiStyle; }
      set
      {
        uiStyle = value;
        toolbar.Style = UIStyleUtils.GetDotNetBarStyle(value);
        plugins.UpdateUIStyle();
        foreach (DocumentWindow doc in docTabs)
          if (doc is ReportTab)
            (doc as ReportTab).UpdateUIStyle();
      }
    }

    /// <summary>Gets or sets the layout of the toolbars: the names of the visible toolbars, separated by ';'.</summary>
    [Browsable(false)]
    public string LayoutState
    {
      get { return layoutState; }
      set { layoutState = value; }
    }

    /// <summary>Gets or sets a value indicating that the format painter is on.</summary>
    [Browsable(false)]
    public bool UseFormatPainter
    {
      get { return useFormatPainter; }
      set
      {
        useFormatPainter = value;
        formatPainterSource = value ? selectedReportComponents.First : null;
        UpdatePlugins(null);
      }
    }

    /// <summary>Gets a value indicating that the format painter is on.</summary>
    [Browsable(false)]
    public bool IsFormatPainterActive
    {
      get { return useFormatPainter; }
    }

    /// <summary>Gets a value indicating that the designer is locked (no updates are drawn).</summary>
    [Browsable(false)]
    public bool IsLocked
    {
      get { return lockCount > 0; }
    }
    #endregion

    #region Private Methods
    private void InitCommands()
    {
      cmdNew = new NewCommand(this);
      cmdOpen = new OpenCommand(this);
      cmdClose = new CloseCommand(this);
      cmdCloseAll = new CloseAllCommand(this);
      cmdSave = new SaveCommand(this);
      cmdSaveAs = new SaveAsCommand(this);
      cmdSaveAll = new SaveAllCommand(this);
      cmdPageSetup = new PageSetupCommand(this);
      cmdPrinterSetup = new PrinterSetupCommand(this);
      cmdPreview = new PreviewCommand(this);
      cmdSelectLanguage = new SelectLanguageCommand(this);
      cmdUndo = new UndoCommand(this);
      cmdRedo = new RedoCommand(this);
      cmdCut = new CutCommand(this);
      cmdCopy = new CopyCommand(this);
      cmdPaste = new PasteCommand(this);
      cmdDelete = new DeleteCommand(this);
      cmdDeletePage = new DeletePageCommand(this);
      cmdSelectAll = new SelectAllCommand(this);
      cmdGroup = new GroupCommand(this);
      cmdUngroup = new UngroupCommand(this);
      cmdEdit = new EditCommand(this);
      cmdFind = new FindCommand(this);
      cmdReplace = new ReplaceCommand(this);
      cmdBringToFront = new BringToFrontCommand(this);
      cmdSendToBack = new SendToBackCommand(this);
      cmdInsert = new InsertCommand(this);
      cmdInsertBand = new InsertBandCommand(this);
      cmdRecentFiles = new RecentFilesCommand(this);
      cmdNewPage = new NewPageCommand(this);
      cmdNewDialog = new NewDialogCommand(this);
      cmdReportSettings = new ReportSettingsCommand(this);
      cmdReportStyles = new ReportStylesCommand(this);
      cmdFormatPainter = new FormatPainterCommand(this);
      cmdChooseData = new ChooseDataCommand(this);
      cmdAddData = new AddDataCommand(this);
      cmdViewStartPage = new ViewStartPageCommand(this);
      cmdOptions = new OptionsCommand(this);
      cmdHelpContents = new HelpContentsCommand(this);
      cmdAbout = new AboutCommand(this);
    }

    private void tabs_SelectedTabChanged(object sender, EventArgs e)
    {
      selectedObjects.Clear();
      if (ActiveReportTab != null && ActiveReportTab.ActivePage != null)
        selectedObjects.Add(ActiveReportTab.ActivePage);
      SelectionChanged(null);
    }

    private void Designer_KeyDown(object sender, KeyEventArgs e)
    {
      // shortcuts that hold while the main menu is hidden
      if (e.Control && !e.Shift && !e.Alt)
      {
        DesignerCommand cmd = null;
        switch (e.KeyCode)
        {
          case Keys.N: cmd = cmdNew; break;
          case Keys.O: cmd = cmdOpen; break;
          case Keys.S: cmd = cmdSave; break;
          case Keys.P: cmd = cmdPreview; break;
          case Keys.Z: cmd = cmdUndo; break;
          case Keys.Y: cmd = cmdRedo; break;
          case Keys.A: cmd = cmdSelectAll; break;
          case Keys.F: cmd = cmdFind; break;
          case Keys.H: cmd = cmdReplace; break;
        }
        if (cmd != null && cmd.Enabled)
        {
          cmd.Invoke();
          e.Handled = true;
        }
      }
      else if (e.Control && e.Shift && e.KeyCode == Keys.S)
      {
        if (cmdSaveAs.Enabled)
          cmdSaveAs.Invoke();
        e.Handled = true;
      }
    }

    private static Control FindFocused(Control parent)
    {
      if (parent.Focused)
        return parent;
      foreach (Control child in parent.Controls)
      {
        Control result = FindFocused(child);
        if (result != null)
          return result;
      }
      return null;
    }

    internal ReportTab AddReportTab(Report report)
    {
      ReportTab tab = new ReportTab(this, report);
      docTabs.Add(tab);
      tab.AddToTabStrip(tabs);
      tab.ActivateTab();
      tab.InitReport();
      return tab;
    }

    internal void CloseDocument(DocumentWindow doc)
    {
      docTabs.Remove(doc);
      if (doc is ReportTab)
      {
        // the page designers' settings go to the config before the tab goes (DesignerForm closes all tabs before SaveConfig)
        (doc as ReportTab).SaveState();
        (doc as ReportTab).Release();
      }
      doc.CloseTab();
      selectedObjects.Clear();
    }
    #endregion

    #region Protected Methods
    /// <summary>Creates the plugins. Called by the constructor.</summary>
    protected virtual void InitPlugins()
    {
      plugins.Add(new ExportPlugins.RDL.RDLExportPlugin(this));
      plugins.Add(new ToolWindows.DictionaryWindow.DictionaryWindow(this));
    }

    /// <inheritdoc/>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      // Ctrl+Shift+S and the other shortcuts of the menu work also when it is hidden, wherever the focus is;
      // Ctrl+Z, Ctrl+Y and Ctrl+A stay with a focused text box or combo box
      Keys key = keyData & Keys.KeyCode;
      bool editKey = key == Keys.Z || key == Keys.Y || key == Keys.A;
      if (!(editKey && (FindFocused(this) is TextBoxBase || FindFocused(this) is ComboBox)) && (keyData & Keys.Control) != 0)
      {
        KeyEventArgs e = new KeyEventArgs(keyData);
        Designer_KeyDown(this, e);
        if (e.Handled)
          return true;
      }
      return base.ProcessCmdKey(ref msg, keyData);
    }
    #endregion

    #region Public Methods
    /// <summary>Shows location, size and text in the status bar.</summary>
    public virtual void ShowStatus(string location, string size, string text)
    {
    }

    /// <summary>Marks the active report modified, records an undo step and updates the plugins.</summary>
    public void SetModified(object sender, string action)
    {
      if (ActiveReportTab != null)
        ActiveReportTab.SetModified(sender, action);
      UpdatePlugins(sender);
    }

    /// <summary>Notifies the plugins that the selection has changed.</summary>
    public void SelectionChanged(object sender)
    {
      if (IsLocked)
        return;
      if (ActiveReportTab != null && ActiveReportTab.ActivePageDesigner != null && sender != ActiveReportTab.ActivePageDesigner)
        ActiveReportTab.ActivePageDesigner.SelectionChanged();
      plugins.SelectionChanged(sender);
    }

    /// <summary>Updates the content of the plugins and of the active page.</summary>
    public void UpdatePlugins(object sender)
    {
      if (IsLocked)
        return;
      if (ActiveReportTab != null && ActiveReportTab.ActivePageDesigner != null && sender != ActiveReportTab.ActivePageDesigner)
        ActiveReportTab.ActivePageDesigner.UpdateContent();
      plugins.UpdateContent(sender);
    }

    /// <summary>Locks the designer: plugins are not updated until <see cref="Unlock"/>.</summary>
    public void Lock()
    {
      lockCount++;
      plugins.Lock();
    }

    /// <summary>Unlocks the designer and updates the plugins.</summary>
    public void Unlock()
    {
      if (lockCount > 0)
        lockCount--;
      if (lockCount == 0)
      {
        plugins.Unlock();
        UpdatePlugins(null);
      }
    }

    /// <summary>Inserts a new object of the given kind into the first band of the active page, and selects it.</summary>
    public void InsertObject(ObjectInfo info, InsertFrom source)
    {
      if (ActiveReportTab == null || ActiveReportTab.ActivePageDesigner == null || info == null || info.Object == null)
        return;
      ActiveReportTab.ActivePageDesigner.InsertObject(info, source);
    }

    /// <summary>Applies the format painter's source format to an object and turns the painter off.</summary>
    internal void ApplyFormatPainter(ReportComponentBase target)
    {
      if (formatPainterSource != null && target != formatPainterSource)
      {
        target.Border = formatPainterSource.Border.Clone();
        target.Fill = formatPainterSource.Fill.Clone();
        target.Style = formatPainterSource.Style;
        if (target is TextObject && formatPainterSource is TextObject)
        {
          TextObject src = formatPainterSource as TextObject;
          TextObject dst = target as TextObject;
          dst.Font = src.Font;
          dst.TextFill = src.TextFill.Clone();
          dst.HorzAlign = src.HorzAlign;
          dst.VertAlign = src.VertAlign;
          dst.Angle = src.Angle;
        }
        SetModified(null, "Change");
      }
      UseFormatPainter = false;
    }

    /// <summary>Closes the host form.</summary>
    public void Exit(object sender, EventArgs e)
    {
      Form form = FindForm();
      if (form != null)
        form.Close();
    }

    /// <summary>Closes all reports; returns false if the user cancelled.</summary>
    public bool CloseAll()
    {
      while (docTabs.Count > 0)
      {
        ReportTab tab = docTabs[0] as ReportTab;
        if (tab != null && !tab.CanClose())
          return false;
        CloseDocument(docTabs[0]);
      }
      return true;
    }

    /// <summary>Shows the start page.</summary>
    public void ShowStartPage()
    {
      StartPageTab tab = new StartPageTab(this);
      docTabs.Add(tab);
      tab.AddToTabStrip(tabs);
      tab.ActivateTab();
    }

    /// <summary>Applies <see cref="LayoutState"/> to the toolbars and refreshes the plugins.</summary>
    public void RefreshLayout()
    {
      if (!String.IsNullOrEmpty(layoutState))
      {
        List<string> visible = new List<string>(layoutState.Split(';'));
        foreach (IDesignerPlugin plugin in plugins)
        {
          if (plugin is ToolbarBase)
            (plugin as ToolbarBase).Visible = visible.Contains(plugin.PluginName);
        }
      }
      toolbar.ToolbarTopDockSite.PerformLayout();
      UpdatePlugins(null);
    }

    /// <summary>Restores the designer settings (recent files, toolbars, page designers) from the config.</summary>
    public void RestoreConfig()
    {
      XmlItem xi = Config.Root.FindItem("Designer").FindItem("RecentFiles");
      recentList.Clear();
      for (int i = 0; i < xi.Count; i++)
        cmdRecentFiles.AddRecentFile(xi[i].GetProp("File"));
      string layout = Config.Root.FindItem("Designer").GetProp("LayoutState");
      if (layout != "")
      {
        layoutState = layout;
        RefreshLayout();
      }
      plugins.RestoreState();
      foreach (DocumentWindow doc in docTabs)
        if (doc is ReportTab)
          (doc as ReportTab).RestoreState();
    }

    /// <summary>Saves the designer settings to the config.</summary>
    public void SaveConfig()
    {
      XmlItem xi = Config.Root.FindItem("Designer").FindItem("RecentFiles");
      xi.Clear();
      foreach (string file in recentList)
        xi.Add().SetProp("File", file);
      List<string> visible = new List<string>();
      foreach (IDesignerPlugin plugin in plugins)
      {
        if (plugin is ToolbarBase && (plugin as ToolbarBase).Visible)
          visible.Add(plugin.PluginName);
      }
      layoutState = String.Join(";", visible.ToArray());
      Config.Root.FindItem("Designer").SetProp("LayoutState", layoutState);
      plugins.SaveState();
      foreach (DocumentWindow doc in docTabs)
        if (doc is ReportTab)
          (doc as ReportTab).SaveState();
      Config.Save();
    }

    /// <inheritdoc/>
    public void BeginInit()
    {
    }

    /// <inheritdoc/>
    public void EndInit()
    {
    }
    #endregion

    static Designer()
    {
      App.Export.Excel.Bootstrap.Initialize();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Designer"/> class.
    /// </summary>
    public Designer()
    {
      recentList = new List<string>();
      docTabs = new List<DocumentWindow>();
      plugins = new PluginCollection(this);
      restrictions = new DesignerRestrictions();
      selectedObjects = new SelectedObjectCollection();
      selectedComponents = new SelectedComponents(this);
      selectedReportComponents = new SelectedReportComponents(this);
      selectedTextObjects = new SelectedTextObjects(this);
      clipboardTools = new ClipboardTools(this);
      askSave = true;
      layoutState = "";
      Font = DrawUtils.DefaultFont;
      InitCommands();

      // the document tabs fill what the menu, toolbars and status bar leave
      tabs = new FastReport.DevComponents.DotNetBar.TabControl();
      tabs.Dock = DockStyle.Fill;
      tabs.SelectedTabChanged += tabs_SelectedTabChanged;
      Controls.Add(tabs);

      toolbar = new DotNetBarManager();
      Control dockSite = toolbar.ToolbarTopDockSite;
      dockSite.Dock = DockStyle.Top;
      Controls.Add(dockSite);

      InitPlugins();
    }
  }
}
