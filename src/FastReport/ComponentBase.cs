using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FastReport
{
  /// <summary>A report object with a place and a size (in pixels at 96 dpi).</summary>
  public abstract partial class ComponentBase : Base
  {
    private float left, top, width, height;
    private bool visible = true;

    public float Left
    {
      get { return left; }
      set { left = value; }
    }

    public float Top
    {
      get { return top; }
      set { top = value; }
    }

    public virtual float Width
    {
      get { return width; }
      set { width = value; }
    }

    public virtual float Height
    {
      get { return height; }
      set { height = value; }
    }

    public bool Visible
    {
      get { return visible; }
      set { visible = value; }
    }

    /// <summary>The group the object belongs to in the designer (0 for none).</summary>
    public int GroupIndex { get; set; }

    [Browsable(false)]
    public float Right
    {
      get { return Left + Width; }
    }

    [Browsable(false)]
    public float Bottom
    {
      get { return Top + Height; }
    }

    [Browsable(false)]
    public RectangleF Bounds
    {
      get { return new RectangleF(Left, Top, Width, Height); }
      set
      {
        Left = value.Left;
        Top = value.Top;
        Width = value.Width;
        Height = value.Height;
      }
    }

    /// <summary>The left edge on the page: the sum of the parents' left edges.</summary>
    [Browsable(false)]
    public virtual float AbsLeft
    {
      get { return (Parent is ComponentBase ? (Parent as ComponentBase).AbsLeft : 0) + Left; }
    }

    /// <summary>The top edge on the page: the sum of the parents' top edges.</summary>
    [Browsable(false)]
    public virtual float AbsTop
    {
      get { return (Parent is ComponentBase ? (Parent as ComponentBase).AbsTop : 0) + Top; }
    }

    [Browsable(false)]
    public RectangleF AbsBounds
    {
      get { return new RectangleF(AbsLeft, AbsTop, Width, Height); }
    }

    protected ComponentBase()
    {
      Flags = Flags.CanMove | Flags.CanResize | Flags.CanDelete | Flags.CanEdit | Flags.CanChangeOrder |
        Flags.CanChangeParent | Flags.CanCopy | Flags.CanGroup;
    }

    /// <summary>Draws the object.</summary>
    public virtual void Draw(FRPaintEventArgs e)
    {
    }
  }
}
