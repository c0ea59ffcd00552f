using System.IO;
using System.IO.Compression;

namespace FastReport.Utils
{
  /// <summary>Packs a folder tree into a zip (the container of OOXML and XPS packages).</summary>
  public class ZipArchive
  {
    /// <summary>The package relationships file, relative to the package root.</summary>
    public const string RelsFileName = "/_rels/.rels";
    /// <summary>The content types file, relative to the package root.</summary>
    public const string ContentTypesFileName = "/[Content_Types].xml";
    public const string OoxXmlHeader = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>";

    private string root;

    /// <summary>Takes every file under the folder (entry names are relative, with '/').</summary>
    public void AddDir(string folder)
    {
      root = Path.GetFullPath(folder);
    }

    /// <summary>Writes the zip; "[Content_Types].xml" comes first.</summary>
    public void SaveToStream(Stream stream)
    {
      using (System.IO.Compression.ZipArchive zip = new System.IO.Compression.ZipArchive(stream, ZipArchiveMode.Create, true))
      {
        string[] files = Directory.GetFiles(root, "*", SearchOption.AllDirectories);
        foreach (string file in files)
          if (Path.GetFileName(file) == "[Content_Types].xml")
            Add(zip, file);
        foreach (string file in files)
          if (Path.GetFileName(file) != "[Content_Types].xml")
            Add(zip, file);
      }
    }

    private void Add(System.IO.Compression.ZipArchive zip, string file)
    {
      string name = file.Substring(root.Length).TrimStart('/', '\\').Replace('\\', '/');
      ZipArchiveEntry entry = zip.CreateEntry(name, CompressionLevel.Optimal);
      using (Stream s = entry.Open())
      using (FileStream f = File.OpenRead(file))
        f.CopyTo(s);
    }
  }
}
