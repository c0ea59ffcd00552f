/*
 * Holds a page watermark's settings: a text with its font, fill and rotation, an image with its
 * transparency, and on-top flags for each. Text drawing goes through one private text object that
 * the TextObject getter creates and refreshes. DrawImage paints the image directly. Clone and
 * Dispose look after that private text object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using FastReport.Utils;

namespace FastReport
{
  /// <summary>How the watermark text is turned.</summary>
  public enum WatermarkTextRotation { Horizontal, Vertical, ForwardDiagonal, BackwardDiagonal }

  /// <summary>A text and/or an image printed across a page.</summary>
  [NestedProperties]
  public class Watermark : IDisposable
  {
    private TextObject textObject;

    public bool Enabled { get; set; }
    public string Text { get; set; } = "";
    public Font Font { get; set; } = new Font("Arial", 60);
    public FillBase TextFill { get; set; } = new SolidFill(Color.FromArgb(40, Color.Gray));
    public WatermarkTextRotation TextRotation { get; set; } = WatermarkTextRotation.ForwardDiagonal;
    public bool ShowTextOnTop { get; set; } = true;
    public bool ShowImageOnTop { get; set; }
    /// <summary>0 (opaque) .. 1 (invisible).</summary>
    public float ImageTransparency { get; set; }

    [Browsable(false)]
    public Image Image { get; set; }

    /// <summary>A text object showing the watermark text, or null when there is no text.</summary>
    [Browsable(false)]
    public TextObject TextObject
    {
      get
      {
        if (string.IsNullOrEmpty(Text))
          return null;
        // Created once and refreshed on every read, so later changes to Text, Font or TextFill
        // appear on the next read.
        if (textObject == null)
          textObject = new TextObject();
        textObject.Text = Text;
        textObject.Font = Font;
        textObject.TextFill = TextFill;
        textObject.HorzAlign = HorzAlign.Center;
        textObject.VertAlign = VertAlign.Center;
        return textObject;
      }
    }

    /// <summary>Draws the image stretched over rect, faded by ImageTransparency.</summary>
    public void DrawImage(FRPaintEventArgs e, RectangleF rect, Report report, bool isPrinting)
    {
      if (Image == null)
        return;
      // Scales rect by the paint scale, so a 100x50 rect at ScaleX = ScaleY = 2 becomes 200x100
      // before rounding.
      RectangleF r = new RectangleF(rect.Left * e.ScaleX, rect.Top * e.ScaleY, rect.Width * e.ScaleX, rect.Height * e.ScaleY);
      using (ImageAttributes attr = new ImageAttributes())
      {
        ColorMatrix matrix = new ColorMatrix();
        // Matrix33 scales alpha: ImageTransparency 0.25 keeps 0.75 of each pixel's alpha, and 1
        // hides the image.
        matrix.Matrix33 = 1 - ImageTransparency;
        attr.SetColorMatrix(matrix);
        e.Graphics.DrawImage(Image, Rectangle.Round(r), 0, 0, Image.Width, Image.Height, GraphicsUnit.Pixel, attr);
      }
    }

    public Watermark Clone()
    {
      Watermark result = (Watermark)MemberwiseClone();
      // MemberwiseClone shares references, so the clone drops the text object to build its own and
      // takes a clone of the fill; Font and Image stay shared.
      result.textObject = null;
      result.TextFill = TextFill.Clone();
      return result;
    }

    public void Dispose()
    {
      // Only the text object is disposed; Font and Image are not.
      if (textObject != null)
        textObject.Dispose();
      textObject = null;
    }
  }
}
