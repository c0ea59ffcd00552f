/*
 * Serializes a tree of report objects into an in-memory XmlDocument and saves it as indented UTF-8
 * XML without a byte order mark. Write creates an element and points the shared current element
 * and DiffObject at it. The object's Serialize then calls back into the Write methods and
 * WriteProperties, and Write recurses into the children and restores both afterwards. PropertyIO
 * decides which properties are stored, converts values to and from invariant text, and maps class
 * names back to types; both of its caches share one lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

namespace FastReport.Utils
{
  /// <summary>
  /// Writes report objects to XML: one element per object, named by its class, its properties as
  /// attributes and its children as child elements.
  /// </summary>
  public class FRWriter : IDisposable
  {
    private XmlDocument doc;
    /// <summary>
    /// This is the element that attribute writes go to; it is null before the first Write, which
    /// makes the first object the document root.
    /// </summary>
    private XmlElement curItem;

    /// <summary>An object of the written one's type with default values; only differing values are written.</summary>
    public object DiffObject { get; set; }

    public FRWriter()
    {
      doc = new XmlDocument();
    }

    /// <summary>Writes an object (and its children) as a new element.</summary>
    public void Write(Base obj)
    {
      XmlElement item = doc.CreateElement(obj.ClassName);
      if (curItem == null)
        doc.AppendChild(item);
      else
        curItem.AppendChild(item);
      XmlElement saveItem = curItem;
      object saveDiff = DiffObject;
      curItem = item;
      // Each object is compared with a fresh default instance of its own type, so a child never
      // inherits its parent's defaults.
      DiffObject = CreateDiff(obj);
      try
      {
        obj.Serialize(this);
        foreach (Base child in obj.GetSerializedChildren())
          Write(child);
      }
      finally
      {
        // The default instance is disposed when it can be, and the finally restores the parent's
        // element and diff object even after an exception.
        if (DiffObject is IDisposable d)
          d.Dispose();
        curItem = saveItem;
        DiffObject = saveDiff;
      }
    }

    private static object CreateDiff(Base obj)
    {
      try
      {
        // A type without a public parameterless constructor gets no default instance; a null diff
        // makes WriteProperties write every simple value.
        return Activator.CreateInstance(obj.GetType());
      }
      catch (MissingMethodException)
      {
        return null;
      }
    }

    public void WriteStr(string name, string value)
    {
      curItem.SetAttribute(name, value ?? "");
    }

    public void WriteBool(string name, bool value)
    {
      WriteStr(name, value ? "true" : "false");
    }

    public void WriteInt(string name, int value)
    {
      WriteStr(name, value.ToString(CultureInfo.InvariantCulture));
    }

    public void WriteValue(string name, object value)
    {
      WriteStr(name, PropertyIO.ToText(value));
    }

    /// <summary>Writes the public properties of obj whose values differ from those of diff.</summary>
    public void WriteProperties(object obj, object diff, string prefix)
    {
      foreach (PropertyInfo prop in PropertyIO.GetProperties(obj.GetType()))
      {
        object value = prop.GetValue(obj, null);
        // A property is read from diff only if its declaring type fits diff; otherwise the default
        // counts as null.
        object diffValue = diff == null || !prop.DeclaringType.IsInstanceOfType(diff) ? null : prop.GetValue(diff, null);
        string name = prefix + prop.Name;
        if (PropertyIO.IsNested(prop.PropertyType))
        {
          if (value == null)
            continue;
          // When the default has no helper object, or one of another class, the helper's class
          // name is written as the property's own attribute, and its values are compared with a
          // fresh instance of that class.
          if (diffValue == null || diffValue.GetType() != value.GetType())
          {
            WriteStr(name, value.GetType().Name);
            diffValue = Activator.CreateInstance(value.GetType());
          }
          // Nested values get dotted names such as Border.Color, written after the class
          // attribute, so that FRReader, going through attributes in order, creates the helper
          // before filling it.
          WriteProperties(value, diffValue, name + ".");
        }
        else if (typeof(Base).IsAssignableFrom(prop.PropertyType))
        {
          // References to report objects are stored by Name only, and only when the name differs
          // from the default's; FRReader resolves them later.
          string refName = value == null ? "" : (value as Base).Name;
          string diffName = diffValue == null ? "" : (diffValue as Base).Name;
          if (refName != diffName)
            WriteStr(name, refName);
        }
        else
        {
          string text = PropertyIO.ToText(value);
          // Simple values are compared by their stored text; with no default instance, every one
          // is written, even an empty one.
          if (diff == null || text != PropertyIO.ToText(diffValue))
            WriteStr(name, text);
        }
      }
    }

    /// <summary>Saves the written document to a stream.</summary>
    public void Save(Stream stream)
    {
      XmlWriterSettings settings = new XmlWriterSettings();
      settings.Indent = true;
      settings.Encoding = new UTF8Encoding(false);
      using (XmlWriter w = XmlWriter.Create(stream, settings))
        doc.Save(w);
    }

    public void Dispose()
    {
    }
  }

  /// <summary>Conversion of property values to and from their text in a report file.</summary>
  internal static class PropertyIO
  {
    private static Dictionary<Type, List<PropertyInfo>> props = new Dictionary<Type, List<PropertyInfo>>();
    private static Dictionary<string, Type> types;

    /// <summary>Public read/write properties that go into a report file.</summary>
    public static List<PropertyInfo> GetProperties(Type type)
    {
      lock (props)
      {
        List<PropertyInfo> result;
        if (props.TryGetValue(type, out result))
          return result;
        result = new List<PropertyInfo>();
        foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
          // Only public, non-indexed properties with a public getter and setter qualify;
          // Browsable(false) ones, Parent and Site are left out.
          if (!p.CanRead || !p.CanWrite || p.GetIndexParameters().Length > 0 ||
            p.GetSetMethod() == null || p.GetGetMethod() == null)
            continue;
          BrowsableAttribute b = Attribute.GetCustomAttribute(p, typeof(BrowsableAttribute)) as BrowsableAttribute;
          if (b != null && !b.Browsable)
            continue;
          if (p.Name == "Parent" || p.Name == "Site")
            continue;
          if (IsSimple(p.PropertyType) || IsNested(p.PropertyType) || typeof(Base).IsAssignableFrom(p.PropertyType))
            result.Add(p);
        }
        // Name is moved first so that it is the first attribute written, and therefore the first
        // one set on reading.
        int nameIndex = result.FindIndex(p => p.Name == "Name");
        if (nameIndex > 0)
        {
          PropertyInfo name = result[nameIndex];
          result.RemoveAt(nameIndex);
          result.Insert(0, name);
        }
        props[type] = result;
        return result;
      }
    }

    public static bool IsSimple(Type t)
    {
      return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(Color) ||
        t == typeof(Font) || t == typeof(System.Windows.Forms.Padding) || t == typeof(DateTime) ||
        t == typeof(SizeF) || t == typeof(PointF) || t == typeof(RectangleF) || t == typeof(FloatCollection);
    }

    /// <summary>Helper objects kept inside a report object (border, fill, format...).</summary>
    public static bool IsNested(Type t)
    {
      return t.IsClass && t != typeof(string) && !typeof(Base).IsAssignableFrom(t) &&
        t.Namespace != null && t.Namespace.StartsWith("FastReport") &&
        Attribute.IsDefined(t, typeof(NestedPropertiesAttribute), true);
    }

    public static string ToText(object value)
    {
      if (value == null)
        return "";
      if (value is string)
        return (string)value;
      if (value is Color)
      {
        Color c = (Color)value;
        // Named colors keep their name, such as "Red"; others become the decimal ARGB integer,
        // which FromText tries before a name.
        return c.IsNamedColor ? c.Name : c.ToArgb().ToString(CultureInfo.InvariantCulture);
      }
      if (value is bool)
        return (bool)value ? "true" : "false";
      if (value is DateTime)
        return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
      // Numbers and dates use the invariant culture, so 1.5 is never written as 1,5; enums fall
      // through to their converter.
      if (value is IFormattable && !(value is Enum))
        return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
      TypeConverter conv = TypeDescriptor.GetConverter(value.GetType());
      string text = conv.ConvertToInvariantString(value);
      // A font keeps the name the report gave it, not the family this machine put in its place.
      Font font = value as Font;
      // The converter text begins with font.Name, so cutting Name.Length characters and prepending
      // OriginalFontName keeps the size and style tail, such as ", 10pt".
      if (font != null && !String.IsNullOrEmpty(font.OriginalFontName))
        text = font.OriginalFontName + text.Substring(font.Name.Length);
      return text;
    }

    public static object FromText(string text, Type type)
    {
      if (type == typeof(string))
        return text;
      if (type == typeof(Color))
      {
        int argb;
        if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out argb))
          return Color.FromArgb(argb);
        return Color.FromName(text);
      }
      // Only "true" and "True" give true; any other text, empty included, gives false.
      if (type == typeof(bool))
        return text == "true" || text == "True";
      if (type.IsEnum)
        return Enum.Parse(type, text);
      if (type == typeof(DateTime))
        return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
      // Numbers are parsed with the invariant culture; other types go through their TypeConverter,
      // which is how Font and FloatCollection are read.
      if (type.IsPrimitive || type == typeof(decimal))
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
      TypeConverter conv = TypeDescriptor.GetConverter(type);
      return conv.ConvertFromInvariantString(text);
    }

    /// <summary>Finds a report class (object, fill, format...) by its class name.</summary>
    public static Type FindType(string name)
    {
      lock (props)
      {
        // The name-to-type map is built on the first call from Base's assembly, holding top-level,
        // non-abstract FastReport report objects and nested-property helpers.
        if (types == null)
        {
          types = new Dictionary<string, Type>();
          foreach (Type t in typeof(Base).Assembly.GetTypes())
          {
            if (t.IsAbstract || t.Namespace == null || !t.Namespace.StartsWith("FastReport") || t.IsNested)
              continue;
            if (typeof(Base).IsAssignableFrom(t) || Attribute.IsDefined(t, typeof(NestedPropertiesAttribute), true))
              types[t.Name] = t;
          }
        }
        Type result;
        // An unknown name gives null, which FRReader turns into an InvalidDataException.
        types.TryGetValue(name, out result);
        return result;
      }
    }
  }

  /// <summary>Marks a helper class whose properties are stored inside its owner's element.</summary>
  [AttributeUsage(AttributeTargets.Class, Inherited = true)]
  public class NestedPropertiesAttribute : Attribute
  {
  }
}
