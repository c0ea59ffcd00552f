#region Usings


#endregion

namespace FastReport.Design
{
  /// <summary>
  /// The Delete Page command.
  /// </summary>
  public class DeletePageCommand : DesignerCommand
  {
    internal DeletePageCommand(Designer Designer)
      : base(Designer)
    {
    }

    /// <summary>
    /// Gets the value indicating whether command is enabled.
    /// </summary>
    /// <value><b>true</b> if command is enabled, <b>false</b> otherwise.</value>
    protected override bool GetEnabled()
    {
      // A page can be deleted only when at least two pages exist, the page is not inherited, and
      // it is not a report page that hosts a subreport.
      return !Restrictions.DontDeletePage &&
             Report != null && ActiveReportTab.ActivePage != null && Report.Pages.Count > 1 && !ActiveReportTab.ActivePage.IsAncestor &&
             (!((ActiveReportTab.ActivePage is ReportPage) && ((ActiveReportTab.ActivePage as ReportPage).Subreport != null)));
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    public override void Invoke()
    {
      // Enabled is re-evaluated here, so a direct call still honours the rules in GetEnabled.
      if (Enabled)
        ActiveReportTab.DeletePage();
    }
  }
}
