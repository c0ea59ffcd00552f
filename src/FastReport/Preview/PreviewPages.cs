/*
 * Lays out preview pages in centered rows and answers hit-tests against that layout. Pages are
 * added in order with zoomed sizes, and ArrangePages wraps them into rows no wider than maxWidth,
 * assigning each page its Left and Top. The lookups binary-search by Top, so they rely on
 * ArrangePages having run after the last AddPage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace FastReport.Preview
{
  internal class PreviewPages: CollectionBase
  {
    class PageItem
    {
      public int Height;
      public int Width;
      public int Left;
      public int Top;
    }

    int paperWidth;
		
    private PageItem this[int index]
    {
      get { return List[index] as PageItem; }
    }
    
    private int Add(PageItem item)
    {
      return List.Add(item);
    }
    
    public void AddPage(SizeF size, float zoom)
    {
      PageItem item = new PageItem();
      // Sizes are rounded after zooming; for example, a width of 210 at zoom 1.5 becomes 315.
      item.Width = (int)Math.Round(size.Width * zoom);
      item.Height = (int)Math.Round(size.Height * zoom);
      Add(item);
    }
    
    public void ArrangePages(int maxWidth, Point offset)
    {
      paperWidth = 0;
      int top = offset.Y;
      
      int i = 0;
      while (i < Count)
      {
        int start = i;
        int width = 0;
        int height = 0;
        int left;
        PageItem item;

        // calculate page row count. Make sure that at least one page is on the row
        while (i < Count)
        {
          item = this[i];
          // A page that overflows starts a new row only if the current row is non-empty, so a page
          // wider than maxWidth still gets a row of its own.
          if (width > 0 && width + item.Width > maxWidth)
            break;
          item.Left = width;
          item.Top = top;
          // A 15-pixel gap follows every page, including the last one in the row; centering and
          // the final paperWidth take that trailing gap back out.
          width += item.Width + 15;
          if (item.Height > height)
            height = item.Height;
          i++;
        }

        // store the max width
        if (width > paperWidth)
          paperWidth = width;

        // center the row
        left = (maxWidth - width + 15) / 2;
        // Example: maxWidth 1000 and one 600-wide page give width 615 and left (1000-615+15)/2 =
        // 200. Rows wider than the space are pinned to offset.X.
        if (left < offset.X)
          left = offset.X;
        for (int j = start; j < i; j++)
        {
          this[j].Left += left;
        }
        
        top += height + 15;
      }      
      
      // Drops the trailing gap and adds the left offset.
      paperWidth -= 15 - offset.X;
    }

    /// <summary>
    /// Finds the last page whose Top is at or above y, extended by a fifth of that page's height
    /// when near is set. This yields the last page of the row containing y, or 0 when y lies above
    /// every page.
    /// </summary>
    private int GetPage(int y, bool near)
    {
      int l = 0;
      int r = Count - 1;
      while (l <= r)
      {
        int page = (l + r) / 2;
        int offset = near ? this[page].Height / 5 : 0;
        if (this[page].Top <= y + offset)
          l = page + 1;
        else
          r = page - 1;
      }
      if (r < 0)
        r = 0;
      return r;
    }
    
    private int GetRowFirstPage(int page)
    {
      int top = this[page].Top;
      // Walks back while the previous page shares this Top.
      for (; page > 0; page--)
      {
        if (this[page - 1].Top != top)
          break;
      }
      return page;
    }

    public int GetRowStartIndexNear(int y)
    {
      int page = GetPage(y, true);
      return GetRowFirstPage(page);
    }

    public int GetRowStartIndex(int y)
    {
      int page = GetPage(y, false);
      return GetRowFirstPage(page);
    }

    public int FindIndexAtY(int y)
    {
      return GetPage(y, false);
    }
    
    public int GetPageIndexAt(int x, int y)
    {
      int rowLast = GetPage(y, false);
      int rowFirst = GetRowFirstPage(rowLast);
      for (int i = rowFirst; i <= rowLast; i++)
      {
        PageItem item = this[i];
        Rectangle rect = new Rectangle(item.Left, item.Top, item.Width, item.Height);
        if (rect.Contains(x, y))
          return i;
      }
      
      // A point in a gap between pages falls back to the row's first page.
      return rowFirst;
    }

    public Rectangle GetPageBounds(int page)
    {
      PageItem item = this[page];
      return new Rectangle(item.Left, item.Top, item.Width, item.Height);
    }
    
    public Size GetPreviewSize(Point offset)
    {
      if (Count == 0)
        return Size.Empty;
      
      int height = 0;
      int i = Count - 1;
      // Only the last row is scanned, since its Top is the largest.
      while (i >= 0 && AreInSameRow(i, Count - 1))
      {
        int h = this[i].Top + this[i].Height;
        if (h > height)
          height = h;
        i--;
      }
      
      return new Size(paperWidth + offset.X, height + offset.Y);
    }
    
    public bool AreInSameRow(int page1, int page2)
    {
      // Out-of-range indices never count as the same row.
      if (page1 < 0 || page2 < 0 || page1 >= Count || page2 >= Count)
        return false;
      return this[page1].Top == this[page2].Top;
    }
  }
}
