/*
 * Shows the designer options dialog modally and refreshes the designer's plugins only when the
 * user confirms with OK.
 */
using System.Windows.Forms;
using FastReport.Forms;
using FastReport.Utils;

namespace FastReport.Design
{
  /// <summary>
  /// The Options command.
  /// </summary>
  public class OptionsCommand : DesignerCommand
  {
    internal OptionsCommand(Designer Designer)
      : base(Designer)
    {
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    public override void Invoke()
    {
      // The using block disposes the form once the modal dialog returns.
      using (DesignerOptionsForm form = new DesignerOptionsForm(Designer))
      {
        if (form.ShowDialog() == DialogResult.OK)
          Designer.UpdatePlugins(null);
      }
    }
  }
}
