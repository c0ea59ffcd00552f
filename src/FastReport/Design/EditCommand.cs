#region Usings


#endregion Usings

namespace FastReport.Design
{
  /// <summary>
  /// The Edit command.
  /// </summary>
  public class EditCommand : DesignerCommand
  {
    internal EditCommand(Designer Designer)
      : base(Designer)
    {
    }

    /// <summary>
    /// Gets the value indicating whether command is enabled.
    /// </summary>
    /// <value><b>true</b> if command is enabled, <b>false</b> otherwise.</value>
    protected override bool GetEnabled()
    {
      // Only a single object implementing IHasEditor qualifies; Invoke relies on this and casts
      // Selection[0] directly.
      if (Selection.Count == 1)
        return Selection[0] is IHasEditor;
      return false;
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    public override void Invoke()
    {
      if (!Selection[0].HasRestriction(FastReport.Restrictions.DontEdit))
      {
        // The report is marked modified only when the editor reports a change.
        if ((Selection[0] as IHasEditor).InvokeEditor())
          SetModified("Change");
      }
    }
  }
}
