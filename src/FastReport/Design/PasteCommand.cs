#region Usings

using FastReport.Forms;

#endregion Usings

namespace FastReport.Design
{
  /// <summary>
  /// The Paste command.
  /// </summary>
  public class PasteCommand : DesignerCommand
  {
    internal PasteCommand(Designer Designer)
      : base(Designer)
    {
    }

    /// <summary>
    /// Gets the value indicating whether command is enabled.
    /// </summary>
    /// <value><b>true</b> if command is enabled, <b>false</b> otherwise.</value>
    protected override bool GetEnabled()
    {
      // A tab with no active page always enables paste, because that case is handled by
      // ActivePageDesigner rather than ClipboardTools.
      if (ActiveReportTab != null && ActiveReportTab.ActivePage == null)
        return true;

      return ActiveReportTab != null &&
        ActiveReportTab.ActivePage != null &&
        Designer.ClipboardTools.CanPaste;
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    public override void Invoke()
    {
      if (ActiveReportTab != null)
      {
        // This matches GetEnabled: with no active page, ActivePageDesigner pastes and ClipboardTools
        // is never reached.
        if (ActiveReportTab.ActivePage == null)
        {
          Designer.ActivePageDesigner.Paste();
          return;
        }
      }
      Designer.ClipboardTools.Paste();
    }
  }
}
