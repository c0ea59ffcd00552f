#region Usings


#endregion Usings

namespace FastReport.Design
{
  /// <summary>
  /// The Insert command.
  /// </summary>
  public class InsertCommand : DesignerCommand
  {
    internal InsertCommand(Designer Designer)
      : base(Designer)
    {
    }

    /// <summary>
    /// Gets the value indicating whether command is enabled.
    /// </summary>
    /// <value><b>true</b> if command is enabled, <b>false</b> otherwise.</value>
    protected override bool GetEnabled()
    {
      // DontInsertObject disables inserting entirely, and an active page is required as the
      // target.
      return !Restrictions.DontInsertObject && ActiveReportTab != null && ActiveReportTab.ActivePage != null;
    }
  }

  /// <summary>
  /// The command to insert band.
  /// </summary>
  public class InsertBandCommand : DesignerCommand
  {
    internal InsertBandCommand(Designer Designer)
      : base(Designer)
    {
    }

    /// <summary>
    /// Gets the value indicating whether command is enabled.
    /// </summary>
    /// <value><b>true</b> if command is enabled, <b>false</b> otherwise.</value>
    protected override bool GetEnabled()
    {
      // Bands obey both restrictions, so DontInsertObject blocks band insertion even when
      // DontInsertBand is off.
      return !Restrictions.DontInsertObject && !Restrictions.DontInsertBand &&
        ActiveReportTab != null && ActiveReportTab.ActivePage != null;
    }
  }
}
