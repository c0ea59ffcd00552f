/*
 * Draws a report component into a PNG file in the export's temporary folder and exposes that name
 * as the part's FileName, which stays null until SaveImage runs. Names take the export-wide
 * picture counter, so repeated calls for one component write distinct files.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using FastReport.Utils;
 
namespace FastReport.Export.OoXML
{
  class XPS_Picture : OoXMLBase
  {
    #region Private Fields

    private ReportComponentBase FComponent;
    private string FPictureName;

    #endregion Private Fields

    #region Public Constructors

    public XPS_Picture(ReportComponentBase c)
    {
      FComponent = c;
    }

    #endregion Public Constructors

    #region Public Properties

    public override string ContentType
    {
      get { return App.Export.Excel.StringLookup.GetString(146507); }
    }

    public override string RelationshipType
    {
      get { return null; }
    }

    public override string FileName
    {
      get { return FPictureName; }
    }

    #endregion Public Properties

    #region Internal Methods

    internal string SaveImage(XPSExport export, ReportComponentBase c, bool whiteBackground)
    {
      export.PicturesCount++;
      // The counter is raised first, so the first picture of an export ends in "_1.png".
      FPictureName = "Picture_" + c.Name + "_" + export.PicturesCount + ".png";

      using (Bitmap bmp = new Bitmap((int)Math.Round(c.Width), (int)Math.Round(c.Height)))
      {
        using (Graphics g = System.Drawing.Graphics.FromImage(bmp))
        {
          using (GraphicCache cache = new GraphicCache())
          {
            // Shifting by the absolute position puts the component's top-left at the bitmap
            // origin: a 50x20 component at (100, 40) fills the 50x20 bitmap from (0, 0).
            g.TranslateTransform(-c.AbsLeft, -c.AbsTop);
            if (whiteBackground)
              g.Clear(System.Drawing.Color.White);
            c.Draw(new FRPaintEventArgs(g, 1, 1, cache));
            bmp.Save(export.TempFolder + FPictureName, ImageFormat.Png);
          }
        }
      }

      return FPictureName;
    }

    #endregion Internal Methods
  }
}
