#region Usings


#endregion Usings

namespace FastReport.Design
{
  /// <summary>
  /// The Copy command.
  /// </summary>
  public class CopyCommand : CutCommand
  {
    internal CopyCommand(Designer Designer)
      : base(Designer)
    {
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    public override void Invoke()
    {
      if (ActiveReportTab != null)
      {
        // With a tab open but no active report page, copying goes to ActivePageDesigner and returns
        // before the Enabled check.
        if (ActiveReportTab.ActivePage == null)
        {
          Designer.ActivePageDesigner.Copy();
          return;
        }
      }
      if (Enabled)
        Designer.ClipboardTools.Copy();
    }
  }
}
