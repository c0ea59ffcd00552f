/*
 * Shows text with bracketed expressions. CalcText finds each expression through
 * TextExpressions.Replace, calculates it with the report's CalcValue and formats it with the
 * format at the same position, and GetData then overwrites Text with the result. Serialize writes
 * each format after the first as a FormatN type name plus prefixed properties, and Deserialize
 * clears the formats and rebuilds them from those keys. TextObject adds font, text fill and
 * alignment, and draws the text clipped to the padded box, rotated about its centre when Angle is
 * set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FastReport.Format;
using FastReport.Utils;

namespace FastReport
{
  /// <summary>A report object showing text with bracketed expressions, e.g. "Total: [Sum]".</summary>
  public abstract partial class TextObjectBase : ReportComponentBase
  {
    private string text = "";
    private FormatCollection formats = new FormatCollection();

    public string Text
    {
      get { return text; }
      // Null becomes an empty string, so Text is never null.
      set { text = value ?? ""; }
    }

    public Padding Padding { get; set; } = new Padding(2, 0, 2, 0);

    /// <summary>The opening and closing brackets of expressions, comma separated.</summary>
    public string Brackets { get; set; } = "[,]";

    /// <summary>The format of the first expression.</summary>
    public FormatBase Format
    {
      get { return formats.Primary; }
      set
      {
        // An empty list gets this as its first entry; otherwise the first entry is replaced. Null
        // becomes a GeneralFormat.
        if (formats.Count == 0)
          formats.Add(value ?? new GeneralFormat());
        else
          formats[0] = value ?? new GeneralFormat();
      }
    }

    /// <summary>One format per expression of the text.</summary>
    [Browsable(false)]
    public FormatCollection Formats
    {
      get { return formats; }
      set { formats = value ?? new FormatCollection(); }
    }

    /// <summary>The expressions in the text, in order.</summary>
    public string[] GetExpressions()
    {
      string open, close;
      GetBrackets(out open, out close);
      return TextExpressions.Find(Text, open, close).ToArray();
    }

    internal void GetBrackets(out string open, out string close)
    {
      // The default "[,]" splits into "[" and "]". A value with no comma, such as "#", uses the
      // same string to open and to close.
      string[] parts = Brackets.Split(',');
      open = parts[0];
      close = parts.Length > 1 ? parts[1] : parts[0];
    }

    /// <summary>The text with its expressions calculated and formatted from the report's current data.</summary>
    public string CalcText()
    {
      Report report = Report;
      // With no report there is no data to calculate from, so the text comes back unchanged.
      if (report == null)
        return Text;
      string open, close;
      GetBrackets(out open, out close);
      // The lambda captures index, so it counts expressions in the order Replace meets them.
      int index = 0;
      return TextExpressions.Replace(Text, open, close, expr =>
      {
        object value = report.CalcValue(expr);
        // The n-th expression uses formats[n], anything past the end reuses the last format, and
        // an empty list falls back to GeneralFormat. For example, with formats [A, B], "[x] [y]
        // [z]" formats x with A and both y and z with B.
        FormatBase format = index < formats.Count ? formats[index] : formats.Count > 0 ? formats[formats.Count - 1] : new GeneralFormat();
        index++;
        return format.FormatValue(value);
      });
    }

    public override void GetData()
    {
      base.GetData();
      // After this the original bracketed expressions are gone from Text, replaced by their
      // values.
      Text = CalcText();
    }

    public override void Serialize(FRWriter writer)
    {
      base.Serialize(writer);
      // The loop starts at 1, so the first format isn't written here. The second format, for
      // example, goes under "Format1" with its type name, and its properties go under keys
      // prefixed "Format1.".
      for (int i = 1; i < formats.Count; i++)
      {
        writer.WriteStr("Format" + i.ToString(), formats[i].GetType().Name);
        writer.WriteProperties(formats[i], Activator.CreateInstance(formats[i].GetType()), "Format" + i.ToString() + ".");
      }
    }

    public override void Deserialize(FRReader reader)
    {
      // Clearing first keeps a reload from appending to formats left from earlier.
      formats.Clear();
      base.Deserialize(reader);
      // Numbered keys are read until the first missing one, and each format is appended after
      // anything base.Deserialize added.
      for (int i = 1; reader.HasProperty("Format" + i.ToString()); i++)
      {
        Type type = PropertyIO.FindType(reader.ReadStr("Format" + i.ToString()));
        FormatBase format = (FormatBase)Activator.CreateInstance(type);
        foreach (System.Reflection.PropertyInfo p in PropertyIO.GetProperties(type))
        {
          string name = "Format" + i.ToString() + "." + p.Name;
          // Only properties present in the stream are set; the others keep the values the new
          // instance was created with.
          if (reader.HasProperty(name))
            p.SetValue(format, PropertyIO.FromText(reader.ReadStr(name), p.PropertyType), null);
        }
        formats.Add(format);
      }
    }

    public override void Assign(Base source)
    {
      base.Assign(source);
      // A clone is taken, so the two objects don't share one format collection.
      if (source is TextObjectBase)
        Formats = (source as TextObjectBase).Formats.Clone();
    }
  }

  /// <summary>Finds and replaces the bracketed expressions of a text.</summary>
  internal static class TextExpressions
  {
    public static List<string> Find(string text, string open, string close)
    {
      List<string> result = new List<string>();
      // Replace is run only to visit each expression: the lambda records the expression and its
      // empty output is thrown away.
      Replace(text, open, close, expr => { result.Add(expr); return ""; });
      return result;
    }

    /// <summary>Replaces each bracketed expression by calc(expression); nested brackets stay inside the expression.</summary>
    public static string Replace(string text, string open, string close, Func<string, string> calc)
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      int i = 0;
      while (i < text.Length)
      {
        // The search is ordinal, and each search starts after the previous expression's closing
        // bracket.
        int start = text.IndexOf(open, i, StringComparison.Ordinal);
        if (start < 0)
          break;
        int depth = 1;
        int j = start + open.Length;
        while (j < text.Length && depth > 0)
        {
          // The closing bracket is tested before the opening one, so when both are the same string
          // every later occurrence closes the expression.
          if (string.CompareOrdinal(text, j, close, 0, close.Length) == 0)
          {
            // Nested brackets raise and lower depth, so "a[x[1]]b" gives the expression "x[1]"
            // (start 1, closing bracket at 6) and the result "a" + calc("x[1]") + "b".
            depth--;
            if (depth == 0)
              break;
            j += close.Length;
          }
          else if (string.CompareOrdinal(text, j, open, 0, open.Length) == 0)
          {
            depth++;
            j += open.Length;
          }
          else
            j++;
        }
        // When an opening bracket is never closed, the scan stops and the rest of the text from i
        // onward is copied unchanged.
        if (depth > 0)
          break;
        sb.Append(text, i, start - i);
        sb.Append(calc(text.Substring(start + open.Length, j - start - open.Length)));
        // Scanning resumes just past the matching closing bracket.
        i = j + close.Length;
      }
      sb.Append(text, i, text.Length - i);
      return sb.ToString();
    }
  }

  /// <summary>A text object: the text with its font, colour, alignment and angle.</summary>
  public partial class TextObject : TextObjectBase
  {
    private Font font = new Font("Arial", 10);
    private FillBase textFill = new SolidFill(Color.Black);

    public Font Font
    {
      get { return font; }
      set { font = value ?? new Font("Arial", 10); }
    }

    public FillBase TextFill
    {
      get { return textFill; }
      set { textFill = value ?? new SolidFill(Color.Black); }
    }

    /// <summary>The text colour when the text fill is solid; setting it makes the text fill solid.</summary>
    [Browsable(false)]
    public Color TextColor
    {
      // A fill that isn't solid reports black here.
      get { return textFill is SolidFill ? (textFill as SolidFill).Color : Color.Black; }
      // Setting a colour replaces any fill, such as a gradient, with a new solid fill.
      set { TextFill = new SolidFill(value); }
    }

    public HorzAlign HorzAlign { get; set; }
    public VertAlign VertAlign { get; set; }
    /// <summary>The rotation of the text in degrees.</summary>
    public int Angle { get; set; }
    /// <summary>The line height; 0 takes the font's own.</summary>
    public float LineHeight { get; set; }
    public float FontWidthRatio { get; set; } = 1;
    public bool ForceJustify { get; set; }
    public bool Wysiwyg { get; set; }
    public bool HtmlTags { get; set; }

    /// <summary>The string format of the alignment, word wrap and direction.</summary>
    public StringFormat GetStringFormat(GraphicCache cache, StringFormatFlags flags)
    {
      StringFormat format = new StringFormat(flags);
      switch (HorzAlign)
      {
        case HorzAlign.Center: format.Alignment = StringAlignment.Center; break;
        case HorzAlign.Right: format.Alignment = StringAlignment.Far; break;
        // Any other horizontal value falls back to Near.
        default: format.Alignment = StringAlignment.Near; break;
      }
      switch (VertAlign)
      {
        case VertAlign.Center: format.LineAlignment = StringAlignment.Center; break;
        case VertAlign.Bottom: format.LineAlignment = StringAlignment.Far; break;
        default: format.LineAlignment = StringAlignment.Near; break;
      }
      return format;
    }

    public override void ApplyStyle(Style style)
    {
      base.ApplyStyle(style);
      // Only the parts whose Apply flag is set are taken. The text fill is cloned, but the font
      // object is shared with the style.
      if (style.ApplyFont)
        Font = style.Font;
      if (style.ApplyTextFill)
        TextFill = style.TextFill.Clone();
    }

    /// <summary>Draws the fill, the text (turned by Angle) and the border.</summary>
    public override void Draw(FRPaintEventArgs e)
    {
      DrawBackground(e);
      Graphics g = e.Graphics;
      // The box inside the padding is scaled to device units. For example, AbsLeft 10,
      // Padding.Left 2 and ScaleX 2 give x = 24, and Width 100 with a horizontal padding of 4
      // gives a width of 192.
      RectangleF rect = new RectangleF(
        (AbsLeft + Padding.Left) * e.ScaleX, (AbsTop + Padding.Top) * e.ScaleY,
        (Width - Padding.Horizontal) * e.ScaleX, (Height - Padding.Vertical) * e.ScaleY);
      // Empty text, or padding that leaves no room, skips only the text; the background and border
      // are still drawn.
      if (Text != "" && rect.Width > 0 && rect.Height > 0)
      {
        Font f = e.Cache.GetFont(Font.Name, Font.Size * e.ScaleY, Font.Style);
        using (StringFormat format = GetStringFormat(e.Cache, 0))
        using (Brush brush = TextFill.CreateBrush(rect))
        {
          // Saving the state lets Restore undo both the clip and the rotation before the border is
          // drawn.
          System.Drawing.Drawing2D.GraphicsState state = g.Save();
          g.SetClip(rect, System.Drawing.Drawing2D.CombineMode.Intersect);
          if (Angle != 0)
          {
            // The origin moves to the box centre so that the rotation turns the text about that
            // centre.
            g.TranslateTransform(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
            g.RotateTransform(Angle);
            // Integer division makes only turns such as 90 or 270 swap the sides. A 100×20 box at
            // 90° becomes 20×100 centred on the origin, while 45° keeps 100×20.
            bool turned = (Angle / 90) % 2 != 0;
            float w = turned ? rect.Height : rect.Width;
            float h = turned ? rect.Width : rect.Height;
            rect = new RectangleF(-w / 2, -h / 2, w, h);
          }
          g.DrawString(Text, f, brush, rect, format);
          g.Restore(state);
        }
      }
      DrawBorder(e);
    }
  }
}
