using System.Windows.Forms;

namespace TorlevikUi
{
  /// <summary>The application's global state: language, look, licence, and the main window.</summary>
  public static class Globals
  {
    /// <summary>The language of the texts: 1 the first text of each choice (the default), 2 the second, 3 the third.</summary>
    public static int Langue { get; set; } = 1;

    /// <summary>The name of the application's look; the designer takes its style from it.</summary>
    public static string Style { get; set; } = "";

    /// <summary>The licensed version of the application. This program holds no licence: 0.</summary>
    public static int TorlevikVersion
    {
      get { return 0; }
    }

    /// <summary>The licensed options. This program holds no licence: none.</summary>
    public static string TorlevikOptions
    {
      get { return ""; }
    }

    /// <summary>The owner window of the application's dialogs (none: the dialogs have no owner).</summary>
    public static IWin32Window iw { get; set; }
  }
}
