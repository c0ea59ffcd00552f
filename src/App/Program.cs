using System;
using System.IO;
using System.Windows.Forms;
using App.Export.Excel;

namespace App
{
  /// <summary>
  /// The program's start: opens the report designer on the report file named on the command line.
  /// </summary>
  internal static class Program
  {
    [STAThread]
    private static void Main(string[] args)
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      string fileName = args.Length > 0 ? Path.GetFullPath(args[0]) : "";
      FastReport.Report report;
      if (fileName != "")
      {
        report = new FastReport.Report();
        report.Load(fileName);
      }
      else
        report = FastReport.Design.ReportTab.CreateNewReport();
      string title = fileName != "" ? Path.GetFileName(fileName) : "";
      using (ReportDesignerForm form = new ReportDesignerForm(report, new FastReport.EnvironmentSettings(), title, fileName))
        Application.Run(form);
    }
  }
}
