using System;
using System.Collections.Generic;
using System.Drawing;

namespace FastReport.Utils
{
  /// <summary>
  /// Splits a text object's text into paragraphs (at line breaks), lines and words, each word
  /// into runs of one font and brush. With htmlTags, &lt;b&gt;, &lt;i&gt;, &lt;u&gt; (and their closing
  /// tags) switch the style of the following runs and other tags are dropped.
  /// </summary>
  public class AdvancedTextRenderer
  {
    public class Run
    {
      private Font font;

      public string Text { get; internal set; }
      public SolidBrush Brush { get; internal set; }
      public FontStyle Style { get; internal set; }
      public bool Underline { get { return (Style & FontStyle.Underline) != 0; } }

      internal Run(string text, Font font, SolidBrush brush, FontStyle style)
      {
        Text = text;
        this.font = font;
        Brush = brush;
        Style = style;
      }

      /// <summary>A new font of the run (the caller disposes it), in points as the report's font.</summary>
      public Font ConvertFontToPrinterResolution()
      {
        return new Font(font.FontFamily, font.Size, Style, font.Unit);
      }
    }

    public class Word
    {
      public List<Run> Runs { get; } = new List<Run>();
      public string Text { get; internal set; } = "";
      public bool Underline { get; internal set; }
    }

    public class Line
    {
      public List<Word> Words { get; } = new List<Word>();
    }

    public class Paragraph
    {
      public List<Line> Lines { get; } = new List<Line>();
    }

    public List<Paragraph> Paragraphs { get; } = new List<Paragraph>();

    /// <summary>True when the text has HTML tags, so runs may differ from the object's font.</summary>
    public bool RichTextRequired { get; private set; }

    public AdvancedTextRenderer(string text, Graphics g, Font font, Brush brush, RectangleF rect, StringFormat format,
      HorzAlign horzAlign, VertAlign vertAlign, float lineHeight, int angle, float widthRatio, bool forceJustify,
      bool wysiwyg, bool htmlTags, bool pdfMode)
    {
      RichTextRequired = htmlTags;
      SolidBrush solid = brush as SolidBrush ?? new SolidBrush(Color.Black);
      if (string.IsNullOrEmpty(text))
        return;
      FontStyle style = font.Style;
      foreach (string paragraphText in text.Replace("\r\n", "\n").Split('\n'))
      {
        Paragraph paragraph = new Paragraph();
        Line line = new Line();
        paragraph.Lines.Add(line);
        Paragraphs.Add(paragraph);
        Word word = null;
        int i = 0;
        while (i < paragraphText.Length)
        {
          char c = paragraphText[i];
          if (htmlTags && c == '<' && paragraphText.IndexOf('>', i) > i)
          {
            int end = paragraphText.IndexOf('>', i);
            string tag = paragraphText.Substring(i + 1, end - i - 1).Trim().ToLowerInvariant();
            bool close = tag.StartsWith("/");
            FontStyle s = tag.TrimStart('/') == "b" ? FontStyle.Bold : tag.TrimStart('/') == "i" ? FontStyle.Italic :
              tag.TrimStart('/') == "u" ? FontStyle.Underline : FontStyle.Regular;
            style = close ? style & ~s : style | s;
            i = end + 1;
            continue;
          }
          if (c == ' ')
          {
            word = null;
            i++;
            continue;
          }
          if (word == null)
          {
            word = new Word();
            word.Underline = (style & FontStyle.Underline) != 0;
            line.Words.Add(word);
          }
          word.Text += c;
          Run last = word.Runs.Count > 0 ? word.Runs[word.Runs.Count - 1] : null;
          if (last != null && last.Style == style)
            last.Text += c;
          else
            word.Runs.Add(new Run(c.ToString(), font, solid, style));
          i++;
        }
      }
    }
  }
}
