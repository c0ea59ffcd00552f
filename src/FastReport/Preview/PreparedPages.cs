using System;
using System.Collections.Generic;

namespace FastReport.Preview
{
  /// <summary>The outline (table of contents) of a prepared report.</summary>
  public class Outline
  {
    /// <summary>An entry: a text pointing at a place in the prepared pages.</summary>
    public class OutlineItem
    {
      public string Text { get; set; }
      public int PageNo { get; set; }
      /// <summary>The place on the page, in pixels from the top of the printable area.</summary>
      public float Offset { get; set; }
      public List<OutlineItem> Items { get; private set; } = new List<OutlineItem>();
    }

    public List<OutlineItem> Items { get; private set; } = new List<OutlineItem>();

    public OutlineItem Add(string text, int pageNo, float offset)
    {
      OutlineItem item = new OutlineItem { Text = text, PageNo = pageNo, Offset = offset };
      Items.Add(item);
      return item;
    }

    public void Clear()
    {
      Items.Clear();
    }
  }

  /// <summary>The named places (bookmarks) of a prepared report.</summary>
  public class Bookmarks
  {
    public class BookmarkItem
    {
      public string Name;
      public int PageNo;
      public float OffsetY;
    }

    private List<BookmarkItem> items = new List<BookmarkItem>();

    public int Count
    {
      get { return items.Count; }
    }

    /// <summary>Adds a bookmark; the first place of a name is kept.</summary>
    public void Add(string name, int pageNo, float offsetY)
    {
      if (Find(name) == null)
        items.Add(new BookmarkItem { Name = name, PageNo = pageNo, OffsetY = offsetY });
    }

    /// <summary>The bookmark of that name, or null.</summary>
    public BookmarkItem Find(string name)
    {
      foreach (BookmarkItem item in items)
        if (item.Name == name)
          return item;
      return null;
    }

    public void Clear()
    {
      items.Clear();
    }
  }

  /// <summary>
  /// The pages made by preparing a report, each a page holding the printed bands in place, with
  /// the outline and bookmarks. <see cref="GetPage"/> gives a copy that the caller disposes.
  /// </summary>
  public class PreparedPages
  {
    private Report report;
    private List<ReportPage> pages = new List<ReportPage>();

    public Outline Outline { get; private set; } = new Outline();
    public Bookmarks Bookmarks { get; private set; } = new Bookmarks();

    public int Count
    {
      get { return pages.Count; }
    }

    public PreparedPages(Report report)
    {
      this.report = report;
    }

    /// <summary>Adds a page; the prepared pages keep it.</summary>
    public void AddPage(ReportPage page)
    {
      page.parent = report;
      pages.Add(page);
    }

    /// <summary>A copy of a prepared page (0-based index).</summary>
    public ReportPage GetPage(int index)
    {
      ReportPage source = pages[index];
      ReportPage page = new ReportPage();
      page.Assign(source);
      page.Name = source.Name;
      page.parent = report;
      foreach (BandBase band in source.Bands)
      {
        BandBase copy = (BandBase)Activator.CreateInstance(band.GetType());
        copy.AssignAll(band);
        copy.Name = band.Name;
        page.Bands.Add(copy);
      }
      return page;
    }

    public void Clear()
    {
      foreach (ReportPage page in pages)
        page.Dispose();
      pages.Clear();
      Outline.Clear();
      Bookmarks.Clear();
    }
  }
}
