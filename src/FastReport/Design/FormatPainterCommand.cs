#region Usings


#endregion Usings

namespace FastReport.Design
{
  /// <summary>
  /// The "Format painter" command.
  /// </summary>
  public class FormatPainterCommand : DesignerCommand
  {
    internal FormatPainterCommand(Designer Designer)
      : base(Designer)
    {
    }

    /// <summary>
    /// Gets the value indicating whether command is enabled.
    /// </summary>
    /// <value><b>true</b> if command is enabled, <b>false</b> otherwise.</value>
    protected override bool GetEnabled()
    {
      return ActiveReportTab != null && ActiveReportTab.ActivePage != null && SelectedReportComponents.Count > 0;
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    public override void Invoke()
    {
      // Each call toggles the mode, so a second call turns format painting off; GetEnabled
      // requires at least one selected component.
      Designer.UseFormatPainter = !Designer.UseFormatPainter;
    }
  }
}
