using FastReport;
using FastReport.Data;
using FastReport.Map;
using FastReport.Matrix;
using FastReport.MSChart;
using FastReport.Table;
using FastReport.Utils;

namespace App.Export.Excel
{
  internal static partial class Bootstrap
  {
    /// <summary>
    /// Registers the report objects the designer's registration (Bootstrap.DesignerObjects) leaves
    /// out, under the report page (whose node is registered first, so that both files share it),
    /// and the data connections the connection form lists.
    /// </summary>
    static partial void RegisterReportObjects()
    {
      RegisteredObjects.Add(typeof(ReportPage), "", 135, "Objects,ReportPage");
      RegisteredObjects.Add(typeof(SubreportObject), "ReportPage", 104, "Objects,Subreport");
      RegisteredObjects.Add(typeof(TableObject), "ReportPage", 127, "Objects,Table");
      RegisteredObjects.Add(typeof(MatrixObject), "ReportPage", 142, "Objects,Matrix");
      RegisteredObjects.Add(typeof(MSChartObject), "ReportPage", 125, "Objects,MSChart");
      RegisteredObjects.Add(typeof(MapObject), "ReportPage", 153, "Objects,Map");

      RegisteredObjects.Add(typeof(XmlDataConnection), "Connections", 53, "Connections,XmlDataConnection");
    }
  }
}
