/*
 * Shows a modal language picker; after OK, the designer's plugins and then any active report tab
 * update their locale.
 */
using System.Windows.Forms;
using FastReport.Forms;
using FastReport.Utils;

namespace FastReport.Design
{
  /// <summary>
  /// The Select Language command.
  /// </summary>
  public class SelectLanguageCommand : DesignerCommand
  {
    internal SelectLanguageCommand(Designer Designer)
      : base(Designer)
    {
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    public override void Invoke()
    {
      using (SelectLanguageForm form = new SelectLanguageForm())
      {
        if (form.ShowDialog() == DialogResult.OK)
        {
          Designer.Plugins.UpdateLocale();
          // The tab is skipped when no report tab is open.
          if (ActiveReportTab != null)
            ActiveReportTab.UpdateLocale();
        }
      }
    }
  }
}
