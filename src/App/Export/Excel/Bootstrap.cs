namespace App.Export.Excel
{
  /// <summary>
  /// Start-up of the report designer: registers, once, the report objects, bands, exports and data connections the
  /// program holds in FastReport.Utils.RegisteredObjects. Each part of the program registers its own types by
  /// implementing one of the partial methods below in its own file.
  /// </summary>
  internal static partial class Bootstrap
  {
    private static bool initialized;

    /// <summary>The report object model: pages, bands, report objects, data connections.</summary>
    static partial void RegisterReportObjects();

    /// <summary>The designer and the exports.</summary>
    static partial void RegisterDesignerObjects();

    public static void Initialize()
    {
      if (initialized)
        return;
      initialized = true;
      RegisterReportObjects();
      RegisterDesignerObjects();
    }
  }
}
