using System;
using System.Collections.Generic;
using FastReport.Utils;

namespace FastReport.Design
{
  /// <summary>
  /// The base class of designer commands. Menu items and toolbar buttons bind <see cref="Invoke(object, EventArgs)"/>.
  /// </summary>
  public class DesignerCommand
  {
    private Designer designer;

    /// <summary>Gets the designer.</summary>
    public Designer Designer
    {
      get { return designer; }
    }

    /// <summary>Gets a value indicating whether the command is enabled.</summary>
    public bool Enabled
    {
      get { return GetEnabled(); }
    }

    /// <summary>Gets the active report.</summary>
    protected Report Report
    {
      get { return designer.ActiveReport; }
    }

    /// <summary>Gets the active report tab.</summary>
    internal ReportTab ActiveReportTab
    {
      get { return designer.ActiveReportTab; }
    }

    /// <summary>Gets the selected objects.</summary>
    protected SelectedObjectCollection Selection
    {
      get { return designer.SelectedObjects; }
    }

    /// <summary>Gets the selected report components.</summary>
    protected SelectedReportComponents SelectedReportComponents
    {
      get { return designer.SelectedReportComponents; }
    }

    /// <summary>Gets the designer restrictions.</summary>
    protected DesignerRestrictions Restrictions
    {
      get { return designer.Restrictions; }
    }

    /// <summary>Marks the report modified with the given undo action name.</summary>
    protected void SetModified(string action)
    {
      designer.SetModified(null, action);
    }

    /// <summary>Gets the value indicating whether command is enabled.</summary>
    protected virtual bool GetEnabled()
    {
      return true;
    }

    /// <summary>Executes the command.</summary>
    public virtual void Invoke()
    {
    }

    /// <summary>Executes the command when it is enabled; menu items and buttons bind this.</summary>
    public void Invoke(object sender, EventArgs e)
    {
      if (Enabled)
        Invoke();
    }

    internal DesignerCommand(Designer designer)
    {
      this.designer = designer;
    }
  }

  /// <summary>
  /// What the designer lets the user do.
  /// </summary>
  public class DesignerRestrictions
  {
    /// <summary>Disables loading reports.</summary>
    public bool DontLoadReport;
    /// <summary>Disables saving reports.</summary>
    public bool DontSaveReport;
    /// <summary>Disables creating reports.</summary>
    public bool DontCreateReport;
    /// <summary>Disables the preview.</summary>
    public bool DontPreviewReport;
    /// <summary>Hides the recent files.</summary>
    public bool DontShowRecentFiles;
    /// <summary>Disables changing the page options.</summary>
    public bool DontChangePageOptions;
    /// <summary>Disables changing the report options.</summary>
    public bool DontChangeReportOptions;
    /// <summary>Disables creating pages.</summary>
    public bool DontCreatePage;
    /// <summary>Disables deleting pages.</summary>
    public bool DontDeletePage;
    /// <summary>Disables inserting objects.</summary>
    public bool DontInsertObject;
    /// <summary>Disables inserting bands.</summary>
    public bool DontInsertBand;
    /// <summary>Disables creating data.</summary>
    public bool DontCreateData;
    /// <summary>Disables editing data.</summary>
    public bool DontEditData;
  }

  /// <summary>
  /// The plugins of a designer.
  /// </summary>
  public class PluginCollection : List<IDesignerPlugin>
  {
    private Designer designer;

    /// <summary>Finds a plugin by its name; returns null if none.</summary>
    public IDesignerPlugin Find(string pluginName)
    {
      foreach (IDesignerPlugin plugin in this)
      {
        if (plugin.PluginName == pluginName)
          return plugin;
      }
      return null;
    }

    /// <summary>Localizes every plugin.</summary>
    public void UpdateLocale()
    {
      foreach (IDesignerPlugin plugin in this)
        plugin.Localize();
    }

    internal void SelectionChanged(object sender)
    {
      foreach (IDesignerPlugin plugin in ToArray())
        if (plugin != sender)
          plugin.SelectionChanged();
    }

    internal void UpdateContent(object sender)
    {
      foreach (IDesignerPlugin plugin in ToArray())
        if (plugin != sender)
          plugin.UpdateContent();
    }

    internal void Lock()
    {
      foreach (IDesignerPlugin plugin in this)
        plugin.Lock();
    }

    internal void Unlock()
    {
      foreach (IDesignerPlugin plugin in this)
        plugin.Unlock();
    }

    internal void SaveState()
    {
      foreach (IDesignerPlugin plugin in this)
        plugin.SaveState();
    }

    internal void RestoreState()
    {
      foreach (IDesignerPlugin plugin in this)
        plugin.RestoreState();
    }

    internal void UpdateUIStyle()
    {
      foreach (IDesignerPlugin plugin in this)
        plugin.UpdateUIStyle();
    }

    internal PluginCollection(Designer designer)
    {
      this.designer = designer;
    }
  }

  /// <summary>
  /// A designer plugin: the main menu, a toolbar, the status bar, a tool window.
  /// </summary>
  public interface IDesignerPlugin
  {
    /// <summary>Gets the plugin name.</summary>
    string PluginName { get; }
    /// <summary>Saves the plugin state to the config.</summary>
    void SaveState();
    /// <summary>Restores the plugin state from the config.</summary>
    void RestoreState();
    /// <summary>The selection has changed.</summary>
    void SelectionChanged();
    /// <summary>The report has changed.</summary>
    void UpdateContent();
    /// <summary>The designer is locked.</summary>
    void Lock();
    /// <summary>The designer is unlocked.</summary>
    void Unlock();
    /// <summary>Localizes the plugin.</summary>
    void Localize();
    /// <summary>Gets the page of the options dialog of this plugin, or null.</summary>
    DesignerOptionsPage GetOptionsPage();
    /// <summary>Applies the designer's visual style.</summary>
    void UpdateUIStyle();
  }
}

namespace FastReport.Design
{
  /// <summary>
  /// Where an inserted object comes from.
  /// </summary>
  public enum InsertFrom
  {
    /// <summary>A new object (insert menu, toolbox).</summary>
    NewObject,
    /// <summary>The clipboard.</summary>
    Clipboard,
    /// <summary>The data dictionary.</summary>
    Dictionary
  }
}
