using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using FastReport.Data;
using FastReport.Utils;

namespace FastReport
{
  /// <summary>
  /// A horizontal strip of a page holding report objects; a child band, if any, prints right after it.
  /// </summary>
  public abstract partial class BandBase : ReportComponentBase
  {
    private ObjectCollection objects;
    private ChildBand child;

    /// <summary>The objects on the band.</summary>
    [Browsable(false)]
    public ObjectCollection Objects
    {
      get { return objects; }
    }

    /// <summary>The band printed right after this one.</summary>
    [Browsable(false)]
    public ChildBand Child
    {
      get { return child; }
      set { SetChild(ref child, value); }
    }

    /// <summary>Horizontal guides of the band, in pixels from its top.</summary>
    public FloatCollection Guides { get; set; }

    /// <summary>An expression whose value becomes an outline entry where the band is printed.</summary>
    public string OutlineExpression { get; set; } = "";

    /// <summary>A band spans the page's printable width.</summary>
    [Browsable(false)]
    public override float Width
    {
      get
      {
        ReportPage page = Page as ReportPage;
        if (page != null)
          return (page.PaperWidth - page.LeftMargin - page.RightMargin) * ReportPage.PixelsPerMm;
        return base.Width;
      }
      set { base.Width = value; }
    }

    protected BandBase()
    {
      objects = new ObjectCollection(this);
      Flags = Flags.CanDelete | Flags.CanCopy | Flags.CanResize | Flags.CanEdit;
      Height = Units.Centimeters;
    }

    public override void GetChildObjects(ObjectCollection list)
    {
      foreach (Base c in objects)
        list.Add(c);
      if (child != null)
        list.Add(child);
    }

    public override bool CanContain(Base child)
    {
      return (child is ReportComponentBase && !(child is BandBase)) || child is ChildBand;
    }

    public override void AddChild(Base child)
    {
      if (child is ChildBand)
        Child = child as ChildBand;
      else
        objects.Add(child);
    }

    public override void RemoveChild(Base child)
    {
      if (child == this.child)
        Child = null;
      else
        objects.Remove(child);
    }

    public override int GetChildOrder(Base child)
    {
      return objects.IndexOf(child);
    }

    public override void SetChildOrder(Base child, int order)
    {
      objects.SetOrder(child, order);
    }

    public override float AbsLeft
    {
      get { return Left; }
    }

    public override float AbsTop
    {
      get { return Top; }
    }
  }

  /// <summary>The band after a band.</summary>
  public partial class ChildBand : BandBase
  {
  }

  public partial class ReportTitleBand : BandBase
  {
  }

  public partial class ReportSummaryBand : BandBase
  {
  }

  public partial class PageHeaderBand : BandBase
  {
  }

  public partial class PageFooterBand : BandBase
  {
  }

  public partial class ColumnHeaderBand : BandBase
  {
  }

  public partial class ColumnFooterBand : BandBase
  {
  }

  public partial class OverlayBand : BandBase
  {
  }

  /// <summary>Printed before the rows of a data band.</summary>
  public partial class DataHeaderBand : BandBase
  {
  }

  /// <summary>Printed after the rows of a data band.</summary>
  public partial class DataFooterBand : BandBase
  {
  }

  /// <summary>Printed after each group of a group header.</summary>
  public partial class GroupFooterBand : BandBase
  {
  }

  /// <summary>A band with a header and a footer band.</summary>
  public abstract partial class HeaderFooterBandBase : BandBase
  {
    private DataHeaderBand header;
    private DataFooterBand footer;

    [Browsable(false)]
    public DataHeaderBand Header
    {
      get { return header; }
      set { SetChild(ref header, value); }
    }

    [Browsable(false)]
    public DataFooterBand Footer
    {
      get { return footer; }
      set { SetChild(ref footer, value); }
    }

    public override void GetChildObjects(ObjectCollection list)
    {
      list.Add(header);
      base.GetChildObjects(list);
      list.Add(footer);
    }

    public override bool CanContain(Base child)
    {
      return base.CanContain(child) || child is DataHeaderBand || child is DataFooterBand;
    }

    public override void AddChild(Base child)
    {
      if (child is DataHeaderBand)
        Header = child as DataHeaderBand;
      else if (child is DataFooterBand)
        Footer = child as DataFooterBand;
      else
        base.AddChild(child);
    }

    public override void RemoveChild(Base child)
    {
      if (child == header)
        Header = null;
      else if (child == footer)
        Footer = null;
      else
        base.RemoveChild(child);
    }
  }

  /// <summary>
  /// A band printed once per row of its data source (or RowCount times when it has none), with
  /// its nested data bands printed after each row.
  /// </summary>
  public partial class DataBand : HeaderFooterBandBase
  {
    private BandCollection bands;

    /// <summary>The data source whose rows the band prints.</summary>
    public DataSourceBase DataSource { get; set; }

    /// <summary>How many times the band prints when it has no data source.</summary>
    public int RowCount { get; set; } = 1;

    /// <summary>Bands printed after each row.</summary>
    [Browsable(false)]
    public BandCollection Bands
    {
      get { return bands; }
    }

    public DataBand()
    {
      bands = new BandCollection(this);
    }

    public override void GetChildObjects(ObjectCollection list)
    {
      base.GetChildObjects(list);
      foreach (BandBase b in bands)
        list.Add(b);
    }

    public override bool CanContain(Base child)
    {
      return base.CanContain(child) || child is DataBand || child is GroupHeaderBand;
    }

    public override void AddChild(Base child)
    {
      if (child is DataBand || child is GroupHeaderBand)
        bands.Add(child as BandBase);
      else
        base.AddChild(child);
    }

    public override void RemoveChild(Base child)
    {
      if (bands.Contains(child as BandBase))
        bands.Remove(child as BandBase);
      else
        base.RemoveChild(child);
    }
  }

  /// <summary>
  /// A band printed when the value of its condition changes between data rows; it holds the data
  /// band (or a nested group) and a group footer.
  /// </summary>
  public partial class GroupHeaderBand : HeaderFooterBandBase
  {
    private GroupHeaderBand nestedGroup;
    private DataBand data;
    private GroupFooterBand groupFooter;

    /// <summary>The expression grouping the rows, e.g. "[Orders.CustomerID]".</summary>
    public string Condition { get; set; } = "";

    [Browsable(false)]
    public GroupHeaderBand NestedGroup
    {
      get { return nestedGroup; }
      set { SetChild(ref nestedGroup, value); }
    }

    [Browsable(false)]
    public DataBand Data
    {
      get { return data; }
      set { SetChild(ref data, value); }
    }

    [Browsable(false)]
    public GroupFooterBand GroupFooter
    {
      get { return groupFooter; }
      set { SetChild(ref groupFooter, value); }
    }

    /// <summary>The data band at the end of the nested groups.</summary>
    [Browsable(false)]
    public DataBand InnerDataBand
    {
      get { return nestedGroup != null ? nestedGroup.InnerDataBand : data; }
    }

    public override void GetChildObjects(ObjectCollection list)
    {
      base.GetChildObjects(list);
      list.Add(nestedGroup);
      list.Add(data);
      list.Add(groupFooter);
    }

    public override bool CanContain(Base child)
    {
      return base.CanContain(child) || child is DataBand || child is GroupHeaderBand || child is GroupFooterBand;
    }

    public override void AddChild(Base child)
    {
      if (child is GroupHeaderBand) NestedGroup = child as GroupHeaderBand;
      else if (child is DataBand) Data = child as DataBand;
      else if (child is GroupFooterBand) GroupFooter = child as GroupFooterBand;
      else base.AddChild(child);
    }

    public override void RemoveChild(Base child)
    {
      if (child == nestedGroup) NestedGroup = null;
      else if (child == data) Data = null;
      else if (child == groupFooter) GroupFooter = null;
      else base.RemoveChild(child);
    }
  }
}
