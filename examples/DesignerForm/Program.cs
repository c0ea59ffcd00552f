// The library's own designer form (FastReport.Design.StandardDesigner.DesignerForm), main menu shown, on the report
// file named on the command line; with no file, on a new report. The designer registers its objects on first use.
using System;
using System.IO;
using System.Windows.Forms;
using FastReport;
using FastReport.Design.StandardDesigner;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        Application.EnableVisualStyles();
        using (DesignerForm form = new DesignerForm())
        {
            if (args.Length > 0)
            {
                Report report = new Report();
                report.Load(Path.GetFullPath(args[0]));
                form.Designer.Report = report;
            }
            else
                form.Designer.cmdNew.Invoke();
            Application.Run(form);
        }
    }
}
