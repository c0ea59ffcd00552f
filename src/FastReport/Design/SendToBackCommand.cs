#region Usings

using FastReport.Forms;
using FastReport.Utils;

#endregion Usings

namespace FastReport.Design
{
  /// <summary>
  /// The Send to back command.
  /// </summary>
  public class SendToBackCommand : BringToFrontCommand
  {
    internal SendToBackCommand(Designer Designer)
      : base(Designer)
    {
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    public override void Invoke()
    {
      // Inherits BringToFrontCommand's enable rules; only the ZOrder value differs, 0 instead of
      // 1000.
      foreach (Base obj in Selection)
        obj.ZOrder = 0;
      SetModified("Undo,ZOrder");
    }
  }
}
