using System;

namespace FastReport
{
  /// <summary>Horizontal alignment of text.</summary>
  public enum HorzAlign { Left, Center, Right, Justify }

  /// <summary>Vertical alignment of text.</summary>
  public enum VertAlign { Top, Center, Bottom }

  /// <summary>Style of a border or a line.</summary>
  public enum LineStyle { Solid, Dash, Dot, DashDot, DashDotDot, Double, Custom }

  /// <summary>Which lines of a border are shown.</summary>
  [Flags]
  public enum BorderLines { None = 0, Left = 1, Right = 2, Top = 4, Bottom = 8, All = 15 }

  /// <summary>What the designer may do with an object.</summary>
  [Flags]
  public enum Flags
  {
    None = 0, CanMove = 1, CanResize = 2, CanDelete = 4, CanEdit = 8, CanChangeOrder = 16,
    CanChangeParent = 32, CanCopy = 64, CanDraw = 128, CanGroup = 256, CanWriteChildren = 512,
    CanWriteBounds = 1024, HasSmartTag = 2048, HasGlobalName = 4096, CanShowChildrenInReportTree = 8192,
    InterceptsPreviewMouseEvents = 16384
  }

  /// <summary>What the user may not do with an object.</summary>
  [Flags]
  public enum Restrictions
  {
    None = 0, DontMove = 1, DontResize = 2, DontModify = 4, DontEdit = 8, DontDelete = 16, HideAllProperties = 32
  }

  /// <summary>Kind of a shape object.</summary>
  public enum ShapeKind { Rectangle, RoundRectangle, Ellipse, Triangle, Diamond }

  /// <summary>Kind of a hyperlink.</summary>
  public enum HyperlinkKind { URL, PageNumber, Bookmark, DetailReport, DetailPage, Custom }

  /// <summary>On which pages an object (a page header or footer...) is printed.</summary>
  [Flags]
  public enum PrintOn
  {
    None = 0, FirstPage = 1, LastPage = 2, OddPages = 4, EvenPages = 8, RepeatedBand = 16, SinglePage = 32
  }

  /// <summary>Style of a line cap.</summary>
  public enum CapStyle { None, Circle, Square, Diamond, Arrow }
}
