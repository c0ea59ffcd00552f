/*
 * Defines a named style (border, fill, text fill, font, plus one Apply flag for each of these) and
 * the report's collection of styles. The collection finds styles by name and copies them. It saves
 * styles by copying them into a StyleSheetFile root, written with FRWriter, and loads them with
 * FRReader into the same kind of root. Load checks the root element's name before reading and
 * replaces the current styles only after the read has finished.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using FastReport.Utils;

namespace FastReport
{
  /// <summary>A named set of border, fill, text fill and font that report objects may take.</summary>
  public partial class Style : Base
  {
    private Border border = new Border();
    private FillBase fill = new SolidFill();
    private FillBase textFill = new SolidFill(Color.Black);
    private Font font = new Font("Arial", 10);

    public Border Border
    {
      get { return border; }
      // A null value is replaced by a fresh default, so Border, Fill, TextFill and Font never
      // return null.
      set { border = value ?? new Border(); }
    }

    public FillBase Fill
    {
      get { return fill; }
      set { fill = value ?? new SolidFill(); }
    }

    public FillBase TextFill
    {
      get { return textFill; }
      set { textFill = value ?? new SolidFill(Color.Black); }
    }

    public Font Font
    {
      get { return font; }
      set { font = value ?? new Font("Arial", 10); }
    }

    /// <summary>
    /// An object taking the style checks these flags part by part; TextObject.ApplyStyle, for
    /// example, takes the font only when ApplyFont is set.
    /// </summary>
    public bool ApplyBorder { get; set; } = true;
    public bool ApplyFill { get; set; } = true;
    public bool ApplyTextFill { get; set; } = true;
    public bool ApplyFont { get; set; } = true;

    public Style Clone()
    {
      Style result = new Style();
      // The name is set on the copy directly, and Assign takes the rest from this style.
      result.Name = Name;
      result.Assign(this);
      return result;
    }
  }

  /// <summary>The styles of a report.</summary>
  public class StyleCollection : FRCollectionBase
  {
    public Style this[int index]
    {
      get { return List[index] as Style; }
      set { List[index] = value; }
    }

    public StyleCollection() : base()
    {
    }

    public StyleCollection(Base owner) : base(owner)
    {
    }

    /// <summary>The index of the style of that name, or -1.</summary>
    public int IndexOf(string name)
    {
      // This is a linear, case-sensitive search, so with duplicate names the first match wins.
      for (int i = 0; i < Count; i++)
        if (this[i].Name == name)
          return i;
      return -1;
    }

    public Style Find(string name)
    {
      int i = IndexOf(name);
      return i == -1 ? null : this[i];
    }

    public StyleCollection Clone()
    {
      StyleCollection result = new StyleCollection();
      // Each style is cloned, so the new collection, which has no owner, holds its own Style
      // objects.
      foreach (Style s in this)
        result.Add(s.Clone());
      return result;
    }

    /// <summary>Replaces the styles by those of the other collection.</summary>
    public void Assign(StyleCollection source)
    {
      // Clearing first means the result holds only copies of the source's styles, in the source's
      // order.
      Clear();
      foreach (Style s in source)
        Add(s.Clone());
    }

    /// <summary>Saves the styles to a style file.</summary>
    public void Save(Stream stream)
    {
      // The styles are copied into a StyleSheetFile, whose ClassName is the root name that Load
      // requires.
      StyleSheetFile sheet = new StyleSheetFile();
      foreach (Style s in this)
        sheet.Styles.Add(s.Clone());
      using (FRWriter writer = new FRWriter())
      {
        writer.Write(sheet);
        writer.Save(stream);
      }
    }

    public void Save(string fileName)
    {
      // FileMode.Create makes a new file or truncates an existing one.
      using (FileStream stream = new FileStream(fileName, FileMode.Create))
        Save(stream);
    }

    /// <summary>Replaces the styles by those of a style file.</summary>
    public void Load(Stream stream)
    {
      StyleSheetFile sheet = new StyleSheetFile();
      using (FRReader reader = new FRReader(null))
      {
        reader.Load(stream);
        // A stream whose root isn't a style sheet is rejected before anything is read into the
        // sheet.
        if (reader.Root.Name != sheet.ClassName)
          throw new InvalidDataException("Not a style file");
        reader.Read(sheet);
      }
      // Clearing happens only after a successful read, so a load that throws leaves the existing
      // styles untouched.
      Clear();
      foreach (Style s in sheet.Styles)
        Add(s.Clone());
    }

    public void Load(string fileName)
    {
      using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
        Load(stream);
    }
  }

  /// <summary>The root element of a style file.</summary>
  internal class StyleSheetFile : Base
  {
    public StyleCollection Styles { get; private set; }

    public StyleSheetFile()
    {
      // The sheet owns this collection, and ChildList points at it, so styles read as children of
      // the sheet land here.
      Styles = new StyleCollection(this);
    }

    internal override FRCollectionBase ChildList
    {
      get { return Styles; }
    }

    public override bool CanContain(Base child)
    {
      return child is Style;
    }
  }
}
