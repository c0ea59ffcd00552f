using System;
using System.Collections.Generic;
using FastReport.Data;
using FastReport.Preview;

namespace FastReport.Engine
{
  /// <summary>
  /// The plain report engine: for each page it places the bands in order down the page, prints a
  /// data band once per row of its data source, fills the bracketed expressions of texts, and
  /// starts a new page when a band does not fit. A subreport's page is printed where the
  /// subreport object is, not as pages of its own.
  /// </summary>
  internal class ReportEngine
  {
    private Report report;
    private ReportPage template;
    private ReportPage page;
    private float curY;

    public ReportEngine(Report report)
    {
      this.report = report;
    }

    private PreparedPages PreparedPages
    {
      get { return report.PreparedPages; }
    }

    /// <summary>The height free for bands on a page, in pixels: the printable height less the page footer.</summary>
    private float FreeSpace
    {
      get
      {
        float height = (template.PaperHeight - template.TopMargin - template.BottomMargin) * ReportPage.PixelsPerMm;
        if (template.PageFooter != null && template.PageFooter.Visible)
          height -= template.PageFooter.Height;
        return height;
      }
    }

    public void Run()
    {
      foreach (PageBase p in report.Pages)
      {
        ReportPage rp = p as ReportPage;
        if (rp != null && rp.Subreport == null && rp.Visible)
          RunPage(rp);
      }
    }

    private void RunPage(ReportPage rp)
    {
      template = rp;
      StartPage(true);
      foreach (BandBase band in rp.Bands)
        RunBand(band);
      ShowBand(rp.ColumnFooter);
      ShowBand(rp.ReportSummary);
      EndPage();
    }

    private bool firstPage;

    /// <summary>Whether a page band prints on this page (one without FirstPage skips the first page).</summary>
    private bool PrintsHere(BandBase band)
    {
      return band != null && band.Visible && (!firstPage || (band.PrintOn & PrintOn.FirstPage) != 0);
    }

    private void StartPage(bool first)
    {
      firstPage = first;
      page = new ReportPage();
      page.Assign(template);
      page.Name = template.Name;
      page.parent = report;
      curY = 0;
      if (first && template.TitleBeforeHeader)
        ShowBand(template.ReportTitle);
      if (PrintsHere(template.PageHeader))
        ShowBand(template.PageHeader);
      if (first && !template.TitleBeforeHeader)
        ShowBand(template.ReportTitle);
      ShowBand(template.ColumnHeader);
    }

    private void EndPage()
    {
      if (PrintsHere(template.PageFooter))
      {
        curY = FreeSpace;
        AddBand(template.PageFooter);
      }
      if (template.Overlay != null && template.Overlay.Visible)
      {
        curY = 0;
        AddBand(template.Overlay);
      }
      PreparedPages.AddPage(page);
      page = null;
    }

    private void RunBand(BandBase band)
    {
      if (band is DataBand)
        RunDataBand(band as DataBand);
      else if (band is GroupHeaderBand)
        RunGroup(band as GroupHeaderBand);
      else
        ShowBand(band);
    }

    private static int InitRows(DataBand band)
    {
      if (band.DataSource == null)
        return band.RowCount;
      band.DataSource.Init();
      return band.DataSource.RowCount;
    }

    private void RunDataBand(DataBand band)
    {
      if (!band.Visible)
        return;
      int rows = InitRows(band);
      if (rows == 0)
        return;
      ShowBand(band.Header);
      for (int i = 0; i < rows; i++)
      {
        if (band.DataSource != null)
          band.DataSource.CurrentRowNo = i;
        ShowBand(band);
        foreach (BandBase nested in band.Bands)
          RunBand(nested);
      }
      ShowBand(band.Footer);
    }

    /// <summary>
    /// Prints a group header (with its nested groups) over the rows of the innermost data band:
    /// when the condition of a level changes, the footers of that level and the ones inside it
    /// close the previous group and their headers open the next one.
    /// </summary>
    private void RunGroup(GroupHeaderBand group)
    {
      List<GroupHeaderBand> levels = new List<GroupHeaderBand>();
      for (GroupHeaderBand g = group; g != null; g = g.NestedGroup)
        levels.Add(g);
      DataBand data = group.InnerDataBand;
      if (data == null || !group.Visible)
        return;
      int rows = InitRows(data);
      if (rows == 0)
        return;
      ShowBand(group.Header);
      object[] lastValues = new object[levels.Count];
      for (int i = 0; i < rows; i++)
      {
        object[] values = new object[levels.Count];
        SetRow(data, i);
        for (int k = 0; k < levels.Count; k++)
          values[k] = levels[k].Condition == "" ? null : report.CalcValue(levels[k].Condition.Trim().TrimStart('[').TrimEnd(']'));
        int changed = 0;
        if (i > 0)
        {
          changed = levels.Count;
          for (int k = 0; k < levels.Count; k++)
            if (!Equals(values[k], lastValues[k]))
            {
              changed = k;
              break;
            }
          if (changed < levels.Count)
          {
            SetRow(data, i - 1);
            ShowBand(data.Footer);
            for (int k = levels.Count - 1; k >= changed; k--)
              ShowBand(levels[k].GroupFooter);
            SetRow(data, i);
          }
        }
        for (int k = changed; k < levels.Count; k++)
          ShowBand(levels[k]);
        if (changed < levels.Count)
          ShowBand(data.Header);
        lastValues = values;
        ShowBand(data);
        foreach (BandBase nested in data.Bands)
          RunBand(nested);
      }
      SetRow(data, rows - 1);
      ShowBand(data.Footer);
      for (int k = levels.Count - 1; k >= 0; k--)
        ShowBand(levels[k].GroupFooter);
      ShowBand(group.Footer);
    }

    private static void SetRow(DataBand data, int row)
    {
      if (data.DataSource != null)
        data.DataSource.CurrentRowNo = row;
    }

    /// <summary>Prints a band (then its child band), on a new page if it does not fit.</summary>
    private void ShowBand(BandBase band)
    {
      if (band == null || !band.Visible)
        return;
      if (curY + band.Height > FreeSpace && curY > 0)
      {
        EndPage();
        StartPage(false);
      }
      AddBand(band);
      // a subreport prints the data bands of its page right after the band holding it
      foreach (Base obj in band.Objects)
      {
        SubreportObject subreport = obj as SubreportObject;
        if (subreport != null && subreport.Visible && subreport.ReportPage != null)
          foreach (BandBase subBand in subreport.ReportPage.Bands)
            RunBand(subBand);
      }
      ShowBand(band.Child);
    }

    /// <summary>Puts a copy of the band at curY on the page, its texts filled from the current data.</summary>
    private void AddBand(BandBase band)
    {
      BandBase copy = (BandBase)Activator.CreateInstance(band.GetType());
      copy.Assign(band);
      copy.Name = band.Name;
      page.Bands.Add(copy);
      foreach (Base obj in band.Objects)
      {
        // a subreport prints its page's bands (see ShowBand), not itself
        if (!(obj is ReportComponentBase) || obj is SubreportObject || !(obj as ReportComponentBase).Visible)
          continue;
        Base objCopy = (Base)Activator.CreateInstance(obj.GetType());
        objCopy.AssignAll(obj);
        objCopy.Name = obj.Name;
        copy.Objects.Add(objCopy);
        (objCopy as ReportComponentBase).GetData();
        string bookmark = (objCopy as ReportComponentBase).Bookmark;
        if (bookmark != "")
          PreparedPages.Bookmarks.Add(report.Calc(bookmark), PreparedPages.Count, curY + (objCopy as ComponentBase).Top);
      }
      copy.Left = 0;
      copy.Top = curY;
      if (band.OutlineExpression != "")
        PreparedPages.Outline.Add(report.Calc(band.OutlineExpression), PreparedPages.Count, curY);
      curY += band.Height;
    }
  }
}
