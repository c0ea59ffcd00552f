using System.Windows.Forms;

namespace TorlevikUi.Wait
{
  /// <summary>The application's wait indicator.</summary>
  public static class WaitStatic
  {
    /// <summary>Ends the wait: the wait cursor goes.</summary>
    public static void WaitClear()
    {
      Application.UseWaitCursor = false;
      Cursor.Current = Cursors.Default;
    }
  }
}
