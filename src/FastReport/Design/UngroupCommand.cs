#region Usings


#endregion Usings

namespace FastReport.Design
{
  /// <summary>
  /// The Ungroup command.
  /// </summary>
  public class UngroupCommand : GroupCommand
  {
    internal UngroupCommand(Designer Designer)
      : base(Designer)
    {
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    public override void Invoke()
    {
      foreach (Base obj in Selection)
      {
        // Index 0 means ungrouped. GetEnabled is inherited, so ungrouping also needs two or more
        // selected objects.
        if (obj is ComponentBase)
          (obj as ComponentBase).GroupIndex = 0;
      }
      SetModified("Ungroup");
    }
  }
}
