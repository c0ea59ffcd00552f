using System.ComponentModel;
using FastReport.Utils;

namespace FastReport
{
  /// <summary>The program-wide settings the application sets from its own: the style of the designer's windows.</summary>
  public class EnvironmentSettings : Component
  {
    /// <summary>The style of the designer's windows, kept in the settings (<see cref="Config.UIStyle"/>).</summary>
    public UIStyle UIStyle
    {
      get { return Config.UIStyle; }
      set { Config.UIStyle = value; }
    }
  }
}
