/*
 * Keeps one XPS_Font per font name and bold/italic combination, so each font is embedded only
 * once. GetOrAddFont fills the table while the export runs. EmbedFonts writes every stored font,
 * and Dispose releases them.
 */
using System;
using System.Drawing;
using System.Collections;

namespace FastReport.Export.OoXML
{

  class XPS_FontList : IDisposable
  {
    #region Fields

    private Hashtable FList;

    #endregion Fields

    #region Construct/Destruct

    internal XPS_FontList()
    {
      FList = new Hashtable();
    }

    #endregion Construct/Destruct

    #region Privates

    internal XPS_Font GetOrAddFont(XPSExport export, Font f, out bool saveFont)
    {
      int hashcode;
      XPS_Font result;

      // Underline and strikeout are masked out, so Arial Bold Underline shares an entry with Arial
      // Bold.
      FontStyle s = f.Style & (FontStyle.Bold | FontStyle.Italic);
      hashcode = f.Name.GetHashCode() + s.GetHashCode();

      if (!FList.ContainsKey(hashcode))
      {
        result = new XPS_Font(f);
        FList.Add(hashcode, result);
        saveFont = true; // Font must be saved
      }
      else
      {

          result = FList[hashcode] as XPS_Font;
          // An existing entry keeps its object but takes the latest Font instance; saveFont false
          // tells the caller the font is already registered.
          result.Font = f;
          saveFont = false;
      }

      return result;
    }

    internal void EmbedFonts(XPSExport export)
    {
      XPS_Font f;

      foreach (object k in FList.Values)
      {
        f = (XPS_Font) k;
        f.SaveFontFile(export);
      }
    }

    public void Dispose()
    {
      XPS_Font font;

      foreach (object k in FList.Values)
      {
        font = (XPS_Font)k;
        font.Dispose();
      }
    }

    #endregion Privates
  }
}
