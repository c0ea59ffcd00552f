using System;
using FastReport.Utils;

namespace FastReport.Design.ExportPlugins
{
  /// <summary>
  /// The base class of the plugins that save a report in another file type (offered by the Save As dialog).
  /// </summary>
  public class ExportPlugin : IDesignerPlugin
  {
    private Designer designer;
    private Report report;

    /// <summary>Gets the designer.</summary>
    public Designer Designer
    {
      get { return designer; }
    }

    /// <summary>Gets or sets the report being saved.</summary>
    public Report Report
    {
      get { return report; }
      set { report = value; }
    }

    /// <summary>Gets the filter of the save dialog for this file type.</summary>
    public string Filter
    {
      get { return GetFilter(); }
    }

    /// <inheritdoc/>
    public string PluginName
    {
      get { return GetType().Name; }
    }

    /// <summary>Gets the filter of the save dialog for this file type.</summary>
    protected virtual string GetFilter()
    {
      return "";
    }

    /// <summary>Saves the report to the file.</summary>
    public virtual void SaveReport(Report report, string filename)
    {
    }

    /// <inheritdoc/>
    public void SaveState()
    {
    }

    /// <inheritdoc/>
    public void RestoreState()
    {
    }

    /// <inheritdoc/>
    public void SelectionChanged()
    {
    }

    /// <inheritdoc/>
    public void UpdateContent()
    {
    }

    /// <inheritdoc/>
    public void Lock()
    {
    }

    /// <inheritdoc/>
    public void Unlock()
    {
    }

    /// <inheritdoc/>
    public void Localize()
    {
    }

    /// <inheritdoc/>
    public DesignerOptionsPage GetOptionsPage()
    {
      return null;
    }

    /// <inheritdoc/>
    public void UpdateUIStyle()
    {
    }

    /// <summary>Initializes a new instance of the <see cref="ExportPlugin"/> class.</summary>
    public ExportPlugin()
    {
    }

    /// <summary>Initializes a new instance of the <see cref="ExportPlugin"/> class.</summary>
    public ExportPlugin(Designer designer)
    {
      this.designer = designer;
    }
  }
}
