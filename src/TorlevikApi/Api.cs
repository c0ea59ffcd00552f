using System;
using System.IO;
using App.Export.Excel;
using TorlevikUi;

namespace TorlevikApi
{
  /// <summary>The application's file helpers and numbered texts.</summary>
  public static partial class Api
  {
    private static string lastError = "";

    /// <summary>When set, messages are not shown in dialogs but kept as the last error (no user at the screen).</summary>
    public static bool IsWeb { get; set; }

    /// <summary>The last error kept while <see cref="IsWeb"/> was set.</summary>
    public static string LastError
    {
      get { return lastError; }
    }

    public static void SetLastError(string message)
    {
      lastError = message;
    }

    /// <summary>
    /// The application's numbered text in the given language: the visible placeholder of the number
    /// (the texts are not decoded).
    /// </summary>
    public static string Iif_langue(int langue, int number)
    {
      return StringLookup.Get(number);
    }

    public static string FileToStr(string fileName)
    {
      return File.ReadAllText(fileName);
    }

    public static void StrToFile(string text, string fileName)
    {
      File.WriteAllText(fileName, text);
    }

    /// <summary>The file name of a path, without its folder.</summary>
    public static string JustFName(string path)
    {
      return Path.GetFileName(path);
    }

    public static bool FileExists(string fileName)
    {
      return File.Exists(fileName);
    }

    /// <summary>A new name in the temporary folder with the given extension (the file is not made).</summary>
    public static string TmpFilename(string extension)
    {
      return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + "." + extension.TrimStart('.'));
    }

    /// <summary>Copies a file over any file of the target name; on failure says why and returns false.</summary>
    public static bool FileCopy(string source, string target)
    {
      try
      {
        File.Copy(source, target, true);
        return true;
      }
      catch (Exception e)
      {
        Dialogs.Stop(e.Message);
        return false;
      }
    }

    public static void FileDelete(string fileName)
    {
      if (File.Exists(fileName))
        File.Delete(fileName);
    }

    public static void FileMove(string source, string target)
    {
      File.Move(source, target);
    }

    /// <summary>
    /// Whether a path names a file kept in the application's database (read through a copy). This program keeps
    /// no files in a database, so every path is an ordinary file.
    /// </summary>
    public static bool IsPathForSqlFileView(string path)
    {
      return false;
    }
  }
}
