using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace FastReport.Utils
{
  /// <summary>
  /// The program's texts and images. The texts come from the English resource file embedded in the
  /// program (Resources/en.xml: one Item per key, Key="Category,Id" Text="..."); the images are
  /// blank 16x16 placeholders made at run time.
  /// </summary>
  public static class Res
  {
    /// <summary>What Get gives for a key the resource file doesn't hold: the marker and the key.</summary>
    public const string NotLocalized = "NOT LOCALIZED: ";
    private const int ImageSize = 16;
    private const int ImageCount = 256;
    private static Dictionary<string, string> FStrings;
    private static readonly Dictionary<int, Bitmap> FImages = new Dictionary<int, Bitmap>();

    private static Dictionary<string, string> Strings
    {
      get
      {
        if (FStrings == null)
        {
          Dictionary<string, string> strings = new Dictionary<string, string>();
          using (Stream stream = typeof(Res).Assembly.GetManifestResourceStream("FastReport.Utils.Resources.en.xml"))
          {
            XmlDocument doc = new XmlDocument();
            doc.Load(stream);
            foreach (XmlElement item in doc.DocumentElement.GetElementsByTagName("Item"))
              strings[item.GetAttribute("Key")] = item.GetAttribute("Text");
          }
          FStrings = strings;
        }
        return FStrings;
      }
    }

    /// <summary>Gets the text of a key ("Category,Id"); a missing key gives "NOT LOCALIZED: key".</summary>
    public static string Get(string id)
    {
      string text;
      return Strings.TryGetValue(id, out text) ? text : NotLocalized + id;
    }

    /// <summary>Gets the text of a key, or the given string itself when it is not a key (plain text passes through).</summary>
    public static string TryGet(string id)
    {
      string text;
      return id != null && Strings.TryGetValue(id, out text) ? text : id;
    }

    public static bool StringExists(string id)
    {
      return Strings.ContainsKey(id);
    }

    /// <summary>Gets the image of the given index: a blank 16x16 placeholder (the same bitmap for each call).</summary>
    public static Bitmap GetImage(int index)
    {
      Bitmap image;
      if (!FImages.TryGetValue(index, out image))
      {
        image = new Bitmap(ImageSize, ImageSize);
        FImages[index] = image;
      }
      return image;
    }

    /// <summary>Gets all images as an image list, so that an ImageIndex means the same image as GetImage.</summary>
    public static ImageList GetImages()
    {
      ImageList images = new ImageList();
      images.ImageSize = new Size(ImageSize, ImageSize);
      images.ColorDepth = ColorDepth.Depth32Bit;
      for (int i = 0; i < ImageCount; i++)
        images.Images.Add(GetImage(i));
      return images;
    }
  }

  /// <summary>A category of the resource texts: Get(id) reads "category,id"; Get("") the category's own text.</summary>
  public class MyRes
  {
    private string category;

    public MyRes(string category)
    {
      this.category = category;
    }

    public string Get(string id)
    {
      return Res.Get(id == "" ? category : category + "," + id);
    }
  }
}
