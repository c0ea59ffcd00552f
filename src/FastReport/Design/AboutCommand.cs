using System.Windows.Forms;
using FastReport.Forms;
using FastReport.Utils;

namespace FastReport.Design
{
  /// <summary>
  /// The About command.
  /// </summary>
  public class AboutCommand : DesignerCommand
  {
    internal AboutCommand(Designer Designer)
      : base(Designer)
    {
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    public override void Invoke()
    {
      // Modal dialog; the using block disposes it once it closes.
      using (AboutForm form = new AboutForm())
      {
        form.ShowDialog();
      }
    }
  }
}
