using System;
using System.IO;
using FastReport.Utils;

namespace FastReport.Export
{
  /// <summary>
  /// The base of exports: it walks the prepared pages of a report (Start, ExportPage for each
  /// page, Finish) writing to a stream or a file.
  /// </summary>
  public abstract partial class ExportBase : Base
  {
    private Report report;

    /// <summary>The report being exported.</summary>
    public Report Report
    {
      get { return report; }
    }

    /// <summary>The stream being written.</summary>
    protected Stream Stream { get; private set; }

    /// <summary>The file being written ("" when writing to a caller's stream).</summary>
    protected string FileName { get; private set; } = "";

    /// <summary>Sets the report whose prepared pages are exported.</summary>
    public void SetReport(Report report)
    {
      this.report = report;
    }

    /// <summary>Shows the export's options dialog; true to go on.</summary>
    public virtual bool ShowDialog()
    {
      return true;
    }

    /// <summary>The filter of the save dialog, e.g. "PDF file (*.pdf)|*.pdf".</summary>
    protected virtual string GetFileFilter()
    {
      return "";
    }

    protected virtual void Start()
    {
    }

    protected virtual void ExportPage(int pageNo)
    {
    }

    protected virtual void Finish()
    {
    }

    /// <summary>A copy of a prepared page; the caller disposes it.</summary>
    protected ReportPage GetPage(int pageNo)
    {
      return report.PreparedPages.GetPage(pageNo);
    }

    /// <summary>Exports the prepared pages of a report to a stream.</summary>
    public void Export(Report report, Stream stream)
    {
      if (report == null)
        throw new ArgumentNullException("report");
      SetReport(report);
      Stream = stream;
      try
      {
        Start();
        for (int i = 0; i < report.PreparedPages.Count; i++)
          ExportPage(i);
        Finish();
      }
      finally
      {
        Stream = null;
      }
    }

    /// <summary>Exports the prepared pages of a report to a file.</summary>
    public void Export(Report report, string fileName)
    {
      FileName = fileName;
      try
      {
        using (FileStream stream = new FileStream(fileName, FileMode.Create))
          Export(report, stream);
      }
      finally
      {
        FileName = "";
      }
    }
  }
}
