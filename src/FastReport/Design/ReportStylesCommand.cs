#region Usings

using FastReport.Forms;

#endregion Usings

namespace FastReport.Design
{
  /// <summary>
  /// The Report Styles command.
  /// </summary>
  public class ReportStylesCommand : DesignerCommand
  {
    internal ReportStylesCommand(Designer Designer)
      : base(Designer)
    {
    }

    /// <summary>
    /// Gets the value indicating whether command is enabled.
    /// </summary>
    /// <value><b>true</b> if command is enabled, <b>false</b> otherwise.</value>
    protected override bool GetEnabled()
    {
      return !Restrictions.DontChangeReportOptions && Report != null;
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    public override void Invoke()
    {
      // Guards direct calls, since Invoke does not check Enabled itself.
      if (Report == null)
        return;

      using (StyleEditorForm form = new StyleEditorForm(Report))
      {
        // Only a confirmed dialog records an undo step.
        if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
          SetModified("Undo,Change");
      }
    }
  }
}
