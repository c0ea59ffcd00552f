using System.Windows.Forms;
using Microsoft.Win32;

namespace TorlevikUi
{
  /// <summary>Various helpers of the application's screens.</summary>
  public static class _Divers
  {
    private const string UserKey = @"Software\Torlevik";

    /// <summary>Picks the text of the language (see <see cref="Globals.Langue"/>): 2 the second, 3 the third, else the first.</summary>
    public static string Iif_langue(int langue, string text1, string text2, string text3)
    {
      switch (langue)
      {
        case 2:
          return text2;
        case 3:
          return text3;
        default:
          return text1;
      }
    }

    /// <summary>Reads a value kept for the current user; "" when there is none.</summary>
    public static string ReadCurrentUserKey(string name)
    {
      using (RegistryKey key = Registry.CurrentUser.OpenSubKey(UserKey))
      {
        return key == null ? "" : (string)key.GetValue(name, "");
      }
    }

    public static void WriteCurrentUserKey(string name, string value)
    {
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(UserKey))
      {
        key.SetValue(name, value);
      }
    }

    /// <summary>Puts the focus on a control whose value is wrong, with its text selected.</summary>
    public static void FocusError(Control control)
    {
      control.Focus();
      TextBoxBase textBox = control as TextBoxBase;
      if (textBox != null)
        textBox.SelectAll();
    }
  }
}
