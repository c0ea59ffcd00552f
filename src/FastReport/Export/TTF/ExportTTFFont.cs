using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;

namespace FastReport.Export.TTF
{
  /// <summary>
  /// The line metrics of a font, as fractions of its em (multiply by the font size): the
  /// underline and strikeout positions are measured up from the baseline (negative below it).
  /// </summary>
  public class OutlineTextMetric
  {
    public float otmsUnderscorePosition;
    public float otmsUnderscoreSize;
    public float otmsStrikeoutPosition;
    public float otmsStrikeoutSize;
  }

  /// <summary>
  /// A font used by an export. Under Mono there is no GDI GetFontData: the font file is the one
  /// fontconfig gives for the family and style (fc-match), and the metrics are read from its tables.
  /// </summary>
  public class ExportTTFFont : IDisposable
  {
    private Font sourceFont;
    private string fileName;
    private OutlineTextMetric outlineMetrics;

    /// <summary>The resource name of the font in a PDF page (e.g. "/F0"), set by the PDF export.</summary>
    public string PdfName = "";

    /// <summary>True once the PDF export gave the font its object number.</summary>
    public bool FontStreamSaved;

    /// <summary>The PDF object number of the font.</summary>
    public long FontObjectNumber;

    public ExportTTFFont(Font font)
    {
      sourceFont = (Font)font.Clone();
    }

    /// <summary>The font this one stands for.</summary>
    public Font SourceFont
    {
      get { return sourceFont; }
    }

    // The font file fontconfig matches to the family and style.
    private string FileName
    {
      get
      {
        if (fileName == null)
          fileName = FindFontFile(sourceFont);
        return fileName;
      }
    }

    /// <summary>Underline and strikeout metrics, from the font file's 'head', 'post' and 'OS/2' tables.</summary>
    public OutlineTextMetric OutlineMetrics
    {
      get
      {
        if (outlineMetrics == null)
          outlineMetrics = ReadMetrics(GetFontData());
        return outlineMetrics;
      }
    }

    /// <summary>The whole font file.</summary>
    public byte[] GetFontData()
    {
      return File.ReadAllBytes(FileName);
    }

    /// <summary>
    /// Replaces the characters the system would draw with another font. Mono does not substitute
    /// fonts per character, so the text is returned as it is.
    /// </summary>
    public string SubstitutionReplace(string text, bool replace)
    {
      return text;
    }

    private static string FindFontFile(Font font)
    {
      string style = "Regular";
      if (font.Bold && font.Italic)
        style = "Bold Italic";
      else if (font.Bold)
        style = "Bold";
      else if (font.Italic)
        style = "Italic";
      ProcessStartInfo info = new ProcessStartInfo("fc-match", "-f \"%{file}\" \"" + font.Name + ":style=" + style + "\"");
      info.UseShellExecute = false;
      info.RedirectStandardOutput = true;
      using (Process process = Process.Start(info))
      {
        string file = process.StandardOutput.ReadToEnd().Trim();
        process.WaitForExit();
        if (file == "" || !File.Exists(file))
          throw new FileNotFoundException("No font file for " + font.Name);
        return file;
      }
    }

    private static OutlineTextMetric ReadMetrics(byte[] data)
    {
      int head = FindTable(data, "head");
      int post = FindTable(data, "post");
      int os2 = FindTable(data, "OS/2");
      float unitsPerEm = head < 0 ? 1000 : ReadUInt16(data, head + 18);
      OutlineTextMetric m = new OutlineTextMetric();
      if (post >= 0)
      {
        m.otmsUnderscorePosition = ReadInt16(data, post + 8) / unitsPerEm;
        m.otmsUnderscoreSize = ReadInt16(data, post + 10) / unitsPerEm;
      }
      if (os2 >= 0)
      {
        m.otmsStrikeoutSize = ReadInt16(data, os2 + 26) / unitsPerEm;
        m.otmsStrikeoutPosition = ReadInt16(data, os2 + 28) / unitsPerEm;
      }
      return m;
    }

    /// <summary>The offset of a table in an sfnt (TrueType/OpenType) file, -1 if it has none.</summary>
    private static int FindTable(byte[] data, string tag)
    {
      int count = ReadUInt16(data, 4);
      for (int i = 0; i < count; i++)
      {
        int entry = 12 + i * 16;
        if (System.Text.Encoding.ASCII.GetString(data, entry, 4) == tag)
          return (int)((uint)data[entry + 8] << 24 | (uint)data[entry + 9] << 16 | (uint)data[entry + 10] << 8 | data[entry + 11]);
      }
      return -1;
    }

    private static int ReadUInt16(byte[] data, int offset)
    {
      return data[offset] << 8 | data[offset + 1];
    }

    private static int ReadInt16(byte[] data, int offset)
    {
      return (short)ReadUInt16(data, offset);
    }

    public void Dispose()
    {
      sourceFont.Dispose();
    }
  }
}
