using System.Drawing;
using FastReport.DevComponents.DotNetBar;

namespace FastReport.Utils
{
  /// <summary>The look of the designer's windows.</summary>
  public enum UIStyle
  {
    Office2007Blue,
    Office2007Silver,
    Office2007Black,
    VistaGlass
  }

  /// <summary>What each <see cref="UIStyle"/> means for the controls: bar style, colour scheme and colours.</summary>
  public static class UIStyleUtils
  {
    public static eDotNetBarStyle GetDotNetBarStyle(UIStyle style)
    {
      return eDotNetBarStyle.Office2007;
    }

    public static eOffice2007ColorScheme GetOffice2007ColorScheme(UIStyle style)
    {
      switch (style)
      {
        case UIStyle.Office2007Black:
          return eOffice2007ColorScheme.Black;
        case UIStyle.Office2007Silver:
          return eOffice2007ColorScheme.Silver;
        case UIStyle.VistaGlass:
          return eOffice2007ColorScheme.VistaGlass;
        default:
          return eOffice2007ColorScheme.Blue;
      }
    }

    /// <summary>Whether the style draws its panels in the Office 2007 (ribbon) way, with shadows.</summary>
    public static bool ControlStyleIsRibbon(UIStyle style)
    {
      return GetDotNetBarStyle(style) == eDotNetBarStyle.Office2007;
    }

    /// <summary>The background colour of the style's panels and rulers.</summary>
    public static Color GetControlColor(UIStyle style)
    {
      switch (style)
      {
        case UIStyle.Office2007Black:
          return Color.FromArgb(83, 83, 83);
        case UIStyle.Office2007Silver:
          return Color.FromArgb(208, 212, 221);
        case UIStyle.VistaGlass:
          return Color.FromArgb(235, 239, 245);
        default:
          return Color.FromArgb(191, 219, 255);
      }
    }

    /// <summary>The colour of the workspace around the report page.</summary>
    public static Color GetAppWorkspaceColor(UIStyle style)
    {
      switch (style)
      {
        case UIStyle.Office2007Black:
          return Color.FromArgb(47, 47, 47);
        case UIStyle.Office2007Silver:
          return Color.FromArgb(155, 160, 171);
        case UIStyle.VistaGlass:
          return Color.FromArgb(171, 182, 198);
        default:
          return Color.FromArgb(101, 147, 207);
      }
    }
  }
}
