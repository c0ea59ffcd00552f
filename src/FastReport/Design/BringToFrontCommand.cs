#region Usings

using System;
using FastReport.Forms;
using FastReport.Utils;

#endregion Usings

namespace FastReport.Design
{
  /// <summary>
  /// The Bring to front command.
  /// </summary>
  public class BringToFrontCommand : DesignerCommand
  {
    internal BringToFrontCommand(Designer Designer)
      : base(Designer)
    {
    }

    /// <summary>
    /// Gets the value indicating whether command is enabled.
    /// </summary>
    /// <value><b>true</b> if command is enabled, <b>false</b> otherwise.</value>
    protected override bool GetEnabled()
    {
      bool result = Selection.Count > 0;
      if (result)
      {
        // Only a single selected object is checked for CanChangeOrder; a multiple selection stays
        // enabled.
        if (Selection.Count == 1)
        {
          if (!Selection[0].HasFlag(Flags.CanChangeOrder))
          {
            result = false;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    public override void Invoke()
    {
      // Every selected object gets ZOrder 1000 whatever its flags; SendToBackCommand does the same
      // with 0.
      foreach (Base obj in Selection)
        obj.ZOrder = 1000;
      SetModified("Undo,ZOrder");
    }
  }
}
