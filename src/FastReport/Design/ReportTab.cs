using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using FastReport.Design.ExportPlugins;
using FastReport.Design.PageDesigners.Code;
using FastReport.Design.PageDesigners.Page;
using FastReport.Utils;

namespace FastReport.Design
{
  /// <summary>
  /// The document window of one report: a tab per report page (along the bottom), the designer of the
  /// active page, the report's undo/redo history and its modified state.
  /// </summary>
  internal class ReportTab : DocumentWindow
  {
    #region Fields
    private Designer designer;
    private Report report;
    private System.Windows.Forms.TabControl pageTabs;
    private List<PageDesignerBase> pageDesigners;
    private PageDesignerBase activePageDesigner;
    private UndoRedo undoRedo;
    private bool modified;
    private bool updatingTabs;
    private CodePageDesigner codeDesigner;
    private bool codeLoaded;
    #endregion

    #region Properties
    /// <summary>Gets the designer.</summary>
    public Designer Designer
    {
      get { return designer; }
    }

    /// <summary>Gets the report.</summary>
    public Report Report
    {
      get { return report; }
    }

    /// <summary>Gets the active page, or null; setting it shows the page's tab.</summary>
    public PageBase ActivePage
    {
      get { return activePageDesigner == null ? null : activePageDesigner.Page; }
      set { pageTabs.SelectedIndex = report.Pages.IndexOf(value) + 1; }
    }

    /// <summary>Gets the designer of the active page.</summary>
    public PageDesignerBase ActivePageDesigner
    {
      get { return activePageDesigner; }
    }

    /// <summary>Gets the undo/redo history.</summary>
    public UndoRedo UndoRedo
    {
      get { return undoRedo; }
    }

    /// <summary>Gets or sets a value indicating that the report was changed since it was loaded or saved.</summary>
    public bool Modified
    {
      get { return modified; }
      set
      {
        modified = value;
        UpdateCaption();
      }
    }
    #endregion

    #region Private Methods
    private void UpdateCaption()
    {
      string name = String.IsNullOrEmpty(report.FileName) ? Res.Get("Designer,Report,Untitled") : Path.GetFileName(report.FileName);
      Text = name + (modified ? "*" : "");
    }

    private void pageTabs_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!updatingTabs)
        ActivatePage(pageTabs.SelectedIndex);
    }

    // index is the tab index: the code tab first, then the report pages
    private void ActivatePage(int index)
    {
      if (activePageDesigner != null)
      {
        activePageDesigner.CheckModified();
        activePageDesigner.Deactivate();
      }
      activePageDesigner = index >= 0 && index < pageDesigners.Count ? pageDesigners[index] : null;
      designer.SelectedObjects.Clear();
      if (activePageDesigner != null)
      {
        if (activePageDesigner == codeDesigner && !codeLoaded)
        {
          codeLoaded = true;
          codeDesigner.Reload();
        }
        activePageDesigner.Activate();
        if (activePageDesigner.Page != null)
          designer.SelectedObjects.Add(activePageDesigner.Page);
      }
      designer.SelectionChanged(null);
    }

    private PageDesignerBase CreatePageDesigner(PageBase page)
    {
      PageDesignerBase result;
      if (page is ReportPage)
        result = new ReportPageDesigner(designer);
      else
        result = new PageDesignerBase(designer);
      result.Page = page;
      result.Dock = DockStyle.Fill;
      result.UpdateUIStyle();
      return result;
    }

    private void RestoreReport(string state)
    {
      string fileName = report.FileName;
      report.LoadFromString(state);
      report.FileName = fileName;
      InitTabs(pageTabs.SelectedIndex);
      Modified = true;
      designer.UpdatePlugins(null);
    }
    #endregion

    #region Public Methods
    /// <summary>Creates a report with one page holding a report title, page header, data band and page footer.</summary>
    public static Report CreateNewReport()
    {
      Report report = new Report();
      ReportPage page = new ReportPage();
      report.Pages.Add(page);
      page.CreateUniqueName();
      SetDefaultBands(page);
      return report;
    }

    /// <summary>Adds the bands of a new page.</summary>
    public static void SetDefaultBands(ReportPage page)
    {
      page.ReportTitle = new ReportTitleBand();
      page.PageHeader = new PageHeaderBand();
      DataBand data = new DataBand();
      page.Bands.Add(data);
      page.PageFooter = new PageFooterBand();
      foreach (BandBase band in new BandBase[] { page.ReportTitle, page.PageHeader, data, page.PageFooter })
      {
        band.CreateUniqueName();
        band.Height = band.GetPreferredSize().Height;
      }
    }

    /// <summary>Builds the page tabs and page designers; activates the report page of the given index.</summary>
    public void InitPages(int activeIndex)
    {
      InitTabs(Math.Max(0, activeIndex) + 1);
    }

    // builds the tabs (the code first, then the pages) and activates the tab of the given index
    private void InitTabs(int activeIndex)
    {
      updatingTabs = true;
      try
      {
        if (activePageDesigner != null)
          activePageDesigner.Deactivate();
        activePageDesigner = null;
        foreach (PageDesignerBase pd in pageDesigners)
          pd.Dispose();
        pageDesigners.Clear();
        pageTabs.TabPages.Clear();
        codeDesigner = new CodePageDesigner(designer);
        codeDesigner.Dock = DockStyle.Fill;
        codeDesigner.Text = Res.Get("Designer,Workspace,Code");
        codeDesigner.ScriptText = report.ScriptText;
        codeLoaded = false;
        pageDesigners.Add(codeDesigner);
        TabPage codeTab = new TabPage(codeDesigner.Text);
        codeTab.Controls.Add(codeDesigner);
        pageTabs.TabPages.Add(codeTab);
        foreach (PageBase page in report.Pages)
        {
          PageDesignerBase pd = CreatePageDesigner(page);
          pageDesigners.Add(pd);
          TabPage tabPage = new TabPage(pd.Text);
          tabPage.Controls.Add(pd);
          pageTabs.TabPages.Add(tabPage);
        }
        if (activeIndex >= pageDesigners.Count)
          activeIndex = pageDesigners.Count - 1;
        if (activeIndex < 0)
          activeIndex = 0;
        if (pageTabs.TabPages.Count > 0)
          pageTabs.SelectedIndex = activeIndex;
      }
      finally
      {
        updatingTabs = false;
      }
      ActivatePage(activeIndex);
      UpdatePageCaptions();
    }

    /// <summary>Copies the page designers' captions to the page tabs.</summary>
    public void UpdatePageCaptions()
    {
      for (int i = 0; i < pageDesigners.Count && i < pageTabs.TabPages.Count; i++)
        pageTabs.TabPages[i].Text = pageDesigners[i].Text;
    }

    /// <summary>Starts designing the report: pages, undo history, caption.</summary>
    public void InitReport()
    {
      report.Designer = designer;
      InitPages(0);
      undoRedo.Clear(report.SaveToString());
      Modified = false;
      designer.UpdatePlugins(null);
    }

    /// <summary>Marks the report modified and records the undo step.</summary>
    public void SetModified(object sender, string action)
    {
      if (sender is CodePageDesigner)
        report.ScriptText = (sender as CodePageDesigner).ScriptText;
      undoRedo.AddUndo(action, report.SaveToString());
      Modified = true;
      UpdatePageCaptions();
    }

    /// <summary>Undoes the given number of actions.</summary>
    public void Undo(int actionsCount)
    {
      RestoreReport(undoRedo.Undo(actionsCount));
    }

    /// <summary>Redoes the given number of actions.</summary>
    public void Redo(int actionsCount)
    {
      RestoreReport(undoRedo.Redo(actionsCount));
    }

    /// <summary>Deletes the active page.</summary>
    public void DeletePage()
    {
      int index = report.Pages.IndexOf(ActivePage);
      ActivePage.Delete();
      InitPages(index);
      designer.SetModified(null, "DeletePage");
    }

    /// <summary>Asks to save a changed report. Returns false when the user cancels.</summary>
    public bool CanClose()
    {
      if (activePageDesigner != null)
        activePageDesigner.CheckModified();
      if (!designer.AskSave || !modified)
        return true;
      DialogResult result = FRMessageBox.Confirm(Res.Get("Messages,SaveChanges"), MessageBoxButtons.YesNoCancel);
      if (result == DialogResult.Cancel)
        return false;
      if (result == DialogResult.Yes)
        return Save(false);
      return true;
    }

    /// <summary>Replaces the report with a new one.</summary>
    public void LoadNew()
    {
      Report fresh = CreateNewReport();
      report.LoadFromString(fresh.SaveToString());
      report.FileName = "";
      InitReport();
    }

    /// <summary>Loads a report file into this tab.</summary>
    public bool LoadFile(string fileName)
    {
      try
      {
        report.Load(fileName);
      }
      catch (Exception ex)
      {
        FRMessageBox.Error(ex.Message);
        return false;
      }
      InitReport();
      return true;
    }

    /// <summary>Saves the report to its file, or to a file asked for when there is none or <paramref name="saveAs"/> is set.</summary>
    public bool Save(bool saveAs)
    {
      if (activePageDesigner != null)
        activePageDesigner.CheckModified();
      string fileName = report.FileName;
      if (saveAs || String.IsNullOrEmpty(fileName))
      {
        List<ExportPlugin> exports = new List<ExportPlugin>();
        foreach (IDesignerPlugin plugin in designer.Plugins)
          if (plugin is ExportPlugin)
            exports.Add(plugin as ExportPlugin);
        using (SaveFileDialog dialog = new SaveFileDialog())
        {
          string filter = Res.Get("FileFilters,Report");
          foreach (ExportPlugin export in exports)
            filter += "|" + export.Filter;
          dialog.Filter = filter;
          dialog.DefaultExt = "frx";
          dialog.FileName = String.IsNullOrEmpty(fileName) ? "Untitled.frx" : Path.GetFileName(fileName);
          if (!String.IsNullOrEmpty(fileName))
            dialog.InitialDirectory = Path.GetDirectoryName(Path.GetFullPath(fileName));
          if (dialog.ShowDialog() != DialogResult.OK)
            return false;
          fileName = dialog.FileName;
          if (dialog.FilterIndex > 1 && dialog.FilterIndex - 2 < exports.Count)
          {
            // another file type: written by its plugin, the report stays as it was
            exports[dialog.FilterIndex - 2].SaveReport(report, fileName);
            return true;
          }
        }
      }
      try
      {
        report.Save(fileName);
      }
      catch (Exception ex)
      {
        FRMessageBox.Error(ex.Message);
        return false;
      }
      report.FileName = fileName;
      Modified = false;
      designer.cmdRecentFiles.AddRecentFile(fileName);
      designer.UpdatePlugins(null);
      return true;
    }

    /// <summary>Localizes the page designers.</summary>
    public void UpdateLocale()
    {
      foreach (PageDesignerBase pd in pageDesigners)
        pd.Localize();
      UpdateCaption();
    }

    /// <summary>Applies the designer's style to the page designers.</summary>
    public void UpdateUIStyle()
    {
      foreach (PageDesignerBase pd in pageDesigners)
        pd.UpdateUIStyle();
    }

    /// <summary>Saves the page designers' state to the config.</summary>
    public void SaveState()
    {
      if (activePageDesigner != null)
        activePageDesigner.SaveState();
    }

    /// <summary>Restores the page designers' state from the config.</summary>
    public void RestoreState()
    {
      foreach (PageDesignerBase pd in pageDesigners)
        pd.RestoreState();
    }

    internal void Release()
    {
      if (activePageDesigner != null)
        activePageDesigner.Deactivate();
      activePageDesigner = null;
      if (report.Designer == designer)
        report.Designer = null;
    }
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="ReportTab"/> class.
    /// </summary>
    public ReportTab(Designer designer, Report report)
    {
      this.designer = designer;
      this.report = report;
      pageDesigners = new List<PageDesignerBase>();
      undoRedo = new UndoRedo();
      pageTabs = new System.Windows.Forms.TabControl();
      pageTabs.Dock = DockStyle.Fill;
      pageTabs.Alignment = TabAlignment.Bottom;
      pageTabs.SelectedIndexChanged += pageTabs_SelectedIndexChanged;
      Panel.Controls.Add(pageTabs);
      UpdateCaption();
    }
  }

  /// <summary>
  /// The undo/redo history of a report: the report's state after each action.
  /// </summary>
  public class UndoRedo
  {
    private List<string> actions;
    private List<string> states;
    private int current;

    /// <summary>Gets the number of actions that can be undone.</summary>
    public int UndoCount
    {
      get { return current; }
    }

    /// <summary>Gets the number of actions that can be redone.</summary>
    public int RedoCount
    {
      get { return states.Count - 1 - current; }
    }

    /// <summary>Gets the names of the actions that can be undone, the latest first.</summary>
    public string[] UndoNames
    {
      get
      {
        List<string> result = new List<string>();
        for (int i = current; i > 0; i--)
          result.Add(actions[i]);
        return result.ToArray();
      }
    }

    /// <summary>Gets the names of the actions that can be redone, the next first.</summary>
    public string[] RedoNames
    {
      get
      {
        List<string> result = new List<string>();
        for (int i = current + 1; i < states.Count; i++)
          result.Add(actions[i]);
        return result.ToArray();
      }
    }

    /// <summary>Starts the history from the given state.</summary>
    public void Clear(string state)
    {
      actions.Clear();
      states.Clear();
      actions.Add("");
      states.Add(state);
      current = 0;
    }

    /// <summary>Records an action and the state after it; the actions that could be redone are dropped.</summary>
    public void AddUndo(string action, string state)
    {
      while (states.Count > current + 1)
      {
        states.RemoveAt(states.Count - 1);
        actions.RemoveAt(actions.Count - 1);
      }
      actions.Add(action == null ? "" : action);
      states.Add(state);
      current = states.Count - 1;
    }

    /// <summary>Goes back the given number of actions; returns the state to restore.</summary>
    public string Undo(int count)
    {
      current = Math.Max(0, current - count);
      return states[current];
    }

    /// <summary>Goes forward the given number of actions; returns the state to restore.</summary>
    public string Redo(int count)
    {
      current = Math.Min(states.Count - 1, current + count);
      return states[current];
    }

    /// <summary>Initializes a new instance of the <see cref="UndoRedo"/> class.</summary>
    public UndoRedo()
    {
      actions = new List<string>();
      states = new List<string>();
      Clear("");
    }
  }

  /// <summary>
  /// The start page (several-report mode): a tab with the recent files.
  /// </summary>
  internal class StartPageTab : DocumentWindow
  {
    public StartPageTab(Designer designer)
    {
      Text = Res.Get("Designer,StartPage");
      ListBox list = new ListBox();
      list.Dock = DockStyle.Fill;
      foreach (string file in designer.RecentFiles)
        list.Items.Insert(0, file);
      list.DoubleClick += (s, e) =>
      {
        if (list.SelectedItem != null)
          designer.cmdOpen.LoadFile(list.SelectedItem as string);
      };
      Panel.Controls.Add(list);
    }
  }
}
