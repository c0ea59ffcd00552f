/*
 * A typed list of floats over CollectionBase whose text form is invariant numbers joined by
 * commas, for example 10,20.5. Its converter lets FRWriter and FRReader store the whole list as
 * one attribute.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace FastReport.Utils
{
  /// <summary>A list of float values (guide positions), stored as comma separated text.</summary>
  [TypeConverter(typeof(FloatCollectionConverter))]
  public class FloatCollection : CollectionBase
  {
    public float this[int index]
    {
      get { return (float)List[index]; }
      set { List[index] = value; }
    }

    public int Add(float value)
    {
      return List.Add(value);
    }

    public void Insert(int index, float value)
    {
      List.Insert(index, value);
    }

    public void Remove(float value)
    {
      List.Remove(value);
    }

    public int IndexOf(float value)
    {
      return List.IndexOf(value);
    }

    public bool Contains(float value)
    {
      return List.Contains(value);
    }

    public override string ToString()
    {
      string[] parts = new string[Count];
      for (int i = 0; i < Count; i++)
        parts[i] = this[i].ToString(CultureInfo.InvariantCulture);
      return String.Join(",", parts);
    }

    public static FloatCollection Parse(string text)
    {
      FloatCollection result = new FloatCollection();
      // Empty entries are dropped, so "" gives an empty list and "1,,2" gives two values; any
      // other non-number text makes float.Parse throw.
      foreach (string s in text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        result.Add(float.Parse(s, CultureInfo.InvariantCulture));
      return result;
    }
  }

  internal class FloatCollectionConverter : TypeConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(string);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      return FloatCollection.Parse((string)value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      // The destination type and culture are ignored and ToString supplies the text; null gives an
      // empty string.
      return value == null ? "" : value.ToString();
    }
  }
}
