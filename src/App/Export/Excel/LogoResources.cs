using System.Drawing;

namespace App.Export.Excel
{
  /// <summary>The application's own images: blank placeholders of the right size.</summary>
  internal static class LogoResources
  {
    private static Bitmap options;

    /// <summary>The 16x16 image of the designer's Options button.</summary>
    internal static Bitmap options16
    {
      get
      {
        if (options == null)
          options = new Bitmap(16, 16);
        return options;
      }
    }
  }
}
