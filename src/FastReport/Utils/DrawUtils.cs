using System;
using System.Drawing;
using System.Windows.Forms;

namespace FastReport.Utils
{
  /// <summary>Fonts, sizes and drawing helpers shared by the designer's screens.</summary>
  public static class DrawUtils
  {
    private static Font FDefaultFont;
    private static Font FDefaultReportFont;
    private static int FScreenDpi;

    /// <summary>The font of the application's windows.</summary>
    public static Font AppFont
    {
      get { return DefaultFont; }
    }

    /// <summary>The font of the designer's controls (the system's message box font).</summary>
    public static Font DefaultFont
    {
      get
      {
        if (FDefaultFont == null)
          FDefaultFont = SystemFonts.MessageBoxFont;
        return FDefaultFont;
      }
    }

    /// <summary>The font of the designer's controls in code and text boxes.</summary>
    public static Font ScreenUIFont
    {
      get { return DefaultFont; }
    }

    /// <summary>The font of report texts drawn in the designer (Tahoma 8).</summary>
    public static Font DefaultReportFont
    {
      get
      {
        if (FDefaultReportFont == null)
          FDefaultReportFont = new Font("Tahoma", 8f);
        return FDefaultReportFont;
      }
    }

    /// <summary>The height of a list item that shows a 16x16 image.</summary>
    public static int DefaultItemHeight
    {
      get { return Math.Max(DefaultFont.Height, 16) + 2; }
    }

    /// <summary>The screen's resolution in dots per inch.</summary>
    public static int ScreenDpi
    {
      get
      {
        if (FScreenDpi == 0)
        {
          using (Bitmap bmp = new Bitmap(1, 1))
          using (Graphics g = Graphics.FromImage(bmp))
          {
            FScreenDpi = (int)g.DpiX;
          }
        }
        return FScreenDpi;
      }
    }

    public static SizeF MeasureString(Graphics g, string text, Font font, RectangleF layoutRect, StringFormat format)
    {
      return g.MeasureString(text, font, layoutRect.Size, format);
    }

    /// <summary>Draws a control, and its child controls when asked, to a new bitmap of the control's size.</summary>
    public static Bitmap DrawToBitmap(Control control, bool children)
    {
      Bitmap bitmap = new Bitmap(Math.Max(control.Width, 1), Math.Max(control.Height, 1));
      control.DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
      if (children)
      {
        using (Graphics g = Graphics.FromImage(bitmap))
        {
          foreach (Control child in control.Controls)
          {
            if (!child.Visible)
              continue;
            using (Bitmap image = DrawToBitmap(child, true))
              g.DrawImage(image, child.Left, child.Top);
          }
        }
      }
      return bitmap;
    }
  }
}
