namespace FastReport.Design
{
  /// <summary>
  /// The Replace command.
  /// </summary>
  public class ReplaceCommand : FindCommand
  {
    internal ReplaceCommand(Designer Designer)
      : base(Designer)
    {
      // Same search form as Find, opened in replace mode.
      isReplaceMode = true;
    }
  }
}
