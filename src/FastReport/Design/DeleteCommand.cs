#region Usings

using System;
using FastReport.Utils;

#endregion Usings

namespace FastReport.Design
{
  /// <summary>
  /// The Delete command.
  /// </summary>
  public class DeleteCommand : DesignerCommand
  {
    internal DeleteCommand(Designer Designer)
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
        // Only a single-object selection is checked here. With several objects the command stays
        // enabled, and Invoke skips those that cannot be deleted.
        if (Selection.Count == 1)
        {
          if (Selection[0].HasFlag(Flags.CanDelete))
          {
            if (Selection[0].HasRestriction(FastReport.Restrictions.DontDelete))
            {
              result = false;
            }
          }
          else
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
      // A selected page or report is left untouched and nothing is marked modified.
      if (Selection.IsPageSelected || Selection.IsReportSelected)
        return;

      int pageCount = Report.Pages.Count;
      foreach (Base obj in Selection)
      {
        if (obj.HasFlag(Flags.CanDelete))
        {
          if (!obj.HasRestriction(FastReport.Restrictions.DontDelete))
          {
            // An inherited object ends the loop with a warning. Objects deleted before it stay
            // deleted, and SetModified is not reached.
            if (obj.IsAncestor)
            {
              FRMessageBox.Warning(string.Format(Res.Get("Messages,NoDeleteInherited"), obj.Name));
              return;
            }
            else
              obj.Delete();
          }
        }
      }
      // a deleted subreport takes its page along: rebuild the page tabs
      if (Report.Pages.Count != pageCount)
        ActiveReportTab.InitPages(Report.Pages.IndexOf(ActiveReportTab.ActivePage));
      SetModified("Delete");
    }
  }
}
