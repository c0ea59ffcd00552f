using System.Windows.Forms;
using FastReport.Forms;
using FastReport.Utils;

namespace FastReport.Design
{
  /// <summary>
  /// The Start Page command.
  /// </summary>
  public class ViewStartPageCommand : DesignerCommand
  {
    internal ViewStartPageCommand(Designer Designer)
      : base(Designer)
    {
    }

    /// <summary>
    /// Gets the value indicating whether command is enabled.
    /// </summary>
    /// <value><b>true</b> if command is enabled, <b>false</b> otherwise.</value>
    protected override bool GetEnabled()
    {
      // Available only when MdiMode is on.
      return Designer.MdiMode;
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    public override void Invoke()
    {
      // An existing start page tab is activated rather than opened a second time.
      foreach (DocumentWindow tab in Designer.docTabs)
      {
        if (tab is StartPageTab)
        {
          tab.ActivateTab();
          return;
        }
      }

      Designer.ShowStartPage();
    }
  }
}
