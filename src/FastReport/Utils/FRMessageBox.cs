/*
 * Thin wrappers over MessageBox.Show that caption every box with the application's product name
 * and give each kind of message a fixed icon.
 */
using System.Windows.Forms;

namespace FastReport.Utils
{
  /// <summary>The designer's message boxes, with the program's title.</summary>
  public static class FRMessageBox
  {
    private static string Title
    {
      get { return Application.ProductName; }
    }

    public static void Error(string msg)
    {
      MessageBox.Show(msg, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    public static void Information(string msg)
    {
      MessageBox.Show(msg, Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    public static void Warning(string msg)
    {
      MessageBox.Show(msg, Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    /// <summary>
    /// The caller picks the buttons and gets back the one pressed, for example DialogResult.Yes for
    /// YesNo.
    /// </summary>
    public static DialogResult Confirm(string msg, MessageBoxButtons buttons)
    {
      return MessageBox.Show(msg, Title, buttons, MessageBoxIcon.Question);
    }
  }
}
