using System.Windows.Forms;
using System.IO;
using FastReport.Utils;

namespace FastReport.Design
{
  /// <summary>
  /// The Help Contents command.
  /// </summary>
  public class HelpContentsCommand : DesignerCommand
  {
    internal HelpContentsCommand(Designer Designer)
      : base(Designer)
    {
    }

    /// <summary>
    /// Looks for Manual.chm in a Help folder beside the application folder, then in its English
    /// subfolder. Returns an empty string if neither exists or the check throws.
    /// </summary>
    private string GetHelpFile()
    {
      string file = "";
      try
      {
        file = Config.ApplicationFolder + @"\..\Help\Manual.chm";
        if (File.Exists(file))
          return file;

        file = Config.ApplicationFolder + @"\..\Help\English\Manual.chm";
        if (File.Exists(file))
          return file;
      }
      catch
      {
      }

      return "";
    }

    /// <summary>
    /// Gets the value indicating whether command is enabled.
    /// </summary>
    /// <value><b>true</b> if command is enabled, <b>false</b> otherwise.</value>
    protected override bool GetEnabled()
    {
      // The file system is checked on every enable query, so the command stays disabled while no
      // help file is present.
      return !string.IsNullOrEmpty(GetHelpFile());
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    public override void Invoke()
    {
      Help.ShowHelp(Designer, GetHelpFile());
    }
  }
}
