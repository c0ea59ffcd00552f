namespace FastReport.Design
{
  /// <summary>
  /// The Select All command.
  /// </summary>
  public class SelectAllCommand : DesignerCommand
  {
    internal SelectAllCommand(Designer Designer)
      : base(Designer)
    {
    }

    /// <summary>
    /// Gets the value indicating whether command is enabled.
    /// </summary>
    /// <value><b>true</b> if command is enabled, <b>false</b> otherwise.</value>
    protected override bool GetEnabled()
    {
      return ActiveReportTab != null && ActiveReportTab.ActivePage != null;
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    public override void Invoke()
    {
      if (ActiveReportTab != null)
      {
        // Selection is handed to the active page's designer; GetEnabled already requires that page
        // to exist.
        ActiveReportTab.ActivePageDesigner.SelectAll();
      }
    }
  }
}
