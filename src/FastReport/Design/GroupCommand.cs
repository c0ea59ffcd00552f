#region Usings

using System;
using System.Collections.Generic;

#endregion Usings

namespace FastReport.Design
{
  /// <summary>
  /// The Group command.
  /// </summary>
  public class GroupCommand : DesignerCommand
  {
    internal GroupCommand(Designer Designer)
      : base(Designer)
    {
    }

    /// <summary>
    /// Gets the value indicating whether command is enabled.
    /// </summary>
    /// <value><b>true</b> if command is enabled, <b>false</b> otherwise.</value>
    protected override bool GetEnabled()
    {
      // Grouping needs at least two selected objects.
      return Selection.Count > 1;
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    public override void Invoke()
    {
      // Collects every group index in use among the designer's components, including 0, which
      // Ungroup uses for ungrouped ones.
      Dictionary<int, int> usedGroups = new Dictionary<int, int>();
      foreach (Base obj in Designer.Objects)
      {
        if (obj is ComponentBase)
        {
          int groupIndex = (obj as ComponentBase).GroupIndex;
          if (!usedGroups.ContainsKey(groupIndex))
            usedGroups.Add(groupIndex, 0);
        }
      }

      // select new group index
      int newIndex = 1;
      // Picks the smallest positive index not in use: with 0, 1 and 3 taken, the new group gets 2.
      while (true)
      {
        if (!usedGroups.ContainsKey(newIndex))
          break;
        newIndex++;
      }

      foreach (Base obj in Selection)
      {
        ComponentBase c = obj as ComponentBase;
        // Objects without CanGroup keep their previous group index.
        if (c != null && c.HasFlag(Flags.CanGroup))
          c.GroupIndex = newIndex;
      }
      SetModified("Group");
    }
  }
}
