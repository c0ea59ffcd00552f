using System;

namespace FastReport.Design
{
  /// <summary>
  /// The Recent Files command.
  /// </summary>
  public class RecentFilesCommand : DesignerCommand
  {
    internal RecentFilesCommand(Designer Designer)
      : base(Designer)
    {
    }

    /// <summary>
    /// Gets the value indicating whether command is enabled.
    /// </summary>
    /// <value><b>true</b> if command is enabled, <b>false</b> otherwise.</value>
    protected override bool GetEnabled()
    {
      return !Restrictions.DontShowRecentFiles && (Designer.MdiMode || ActiveReportTab != null);
    }

    /// <summary>
    /// Keeps recentList oldest first, without duplicates and with at most 8 entries. Re-adding a
    /// file moves it to the end; null or empty names are ignored.
    /// </summary>
    internal void AddRecentFile(string fn)
    {
      if (!string.IsNullOrEmpty(fn))
      {
        // remove the file if it is already in the list
        if (Designer.recentList.IndexOf(fn) != -1)
          Designer.recentList.RemoveAt(Designer.recentList.IndexOf(fn));
        Designer.recentList.Add(fn);

        // if the list is too large, remove first item
        while (Designer.recentList.Count > 8)
          Designer.recentList.RemoveAt(0);
      }
    }
  }
}
