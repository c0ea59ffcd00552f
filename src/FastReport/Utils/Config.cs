using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace FastReport.Utils
{
  /// <summary>
  /// The program's settings: a tree of <see cref="XmlItem"/>s kept in FastReport.config in the user's folder
  /// (the application data folder, FastReport sub-folder), read on first use and written by <see cref="Save"/>.
  /// </summary>
  public static class Config
  {
    private const string FileName = "FastReport.config";
    private static XmlItem FRoot;
    private static string FFolder;
    private static readonly DesignerSettings FDesignerSettings = new DesignerSettings();

    /// <summary>The folder of the settings file. Setting it drops the tree read so far, so the next use reads the file there.</summary>
    public static string Folder
    {
      get
      {
        if (FFolder == null)
          FFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "FastReport");
        return FFolder;
      }
      set
      {
        FFolder = value;
        FRoot = null;
      }
    }

    /// <summary>The root of the settings tree.</summary>
    public static XmlItem Root
    {
      get
      {
        if (FRoot == null)
          Load();
        return FRoot;
      }
    }

    public static DesignerSettings DesignerSettings
    {
      get { return FDesignerSettings; }
    }

    /// <summary>The style of the designer's windows, kept in the settings (Office 2007 black when not set).</summary>
    public static UIStyle UIStyle
    {
      get
      {
        string value = Root.FindItem("Designer").GetProp("UIStyle");
        return value == "" ? UIStyle.Office2007Black : (UIStyle)Enum.Parse(typeof(UIStyle), value);
      }
      set { Root.FindItem("Designer").SetProp("UIStyle", value.ToString()); }
    }

    /// <summary>The folder of the program, without a closing separator.</summary>
    public static string ApplicationFolder
    {
      get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
    }

    /// <summary>The folder for temporary files, with a closing separator.</summary>
    public static string GetTempFolder()
    {
      return Path.GetTempPath();
    }

    /// <summary>Reads the settings file; with no file the tree is empty.</summary>
    private static void Load()
    {
      string file = Path.Combine(Folder, FileName);
      if (File.Exists(file))
      {
        XmlDocument doc = new XmlDocument();
        doc.Load(file);
        FRoot = XmlItem.Read(doc.DocumentElement);
      }
      else
      {
        FRoot = new XmlItem();
        FRoot.Name = "Config";
      }
    }

    /// <summary>Writes the settings tree to the settings file.</summary>
    public static void Save()
    {
      Directory.CreateDirectory(Folder);
      XmlWriterSettings settings = new XmlWriterSettings();
      settings.Indent = true;
      settings.Encoding = new UTF8Encoding(false);
      using (XmlWriter writer = XmlWriter.Create(Path.Combine(Folder, FileName), settings))
      {
        Root.Write(writer);
      }
    }

    /// <summary>
    /// Puts a form back where it was when its state was saved (section Forms, by the form's name).
    /// Returns whether it was maximized; the form is maximized here unless <paramref name="keepWindowState"/> is set,
    /// so that the caller can maximize it later. With no saved state the form is left as it is.
    /// </summary>
    public static bool RestoreFormState(Form form, bool keepWindowState)
    {
      XmlItem item = Root.FindItem("Forms").FindItem(form.Name);
      string left = item.GetProp("Left");
      if (left == "")
        return false;
      form.StartPosition = FormStartPosition.Manual;
      form.Bounds = new Rectangle(int.Parse(left), int.Parse(item.GetProp("Top")),
        int.Parse(item.GetProp("Width")), int.Parse(item.GetProp("Height")));
      bool maximized = item.GetProp("Maximized") == "1";
      if (maximized && !keepWindowState)
        form.WindowState = FormWindowState.Maximized;
      return maximized;
    }

    public static bool RestoreFormState(Form form)
    {
      return RestoreFormState(form, false);
    }

    /// <summary>Keeps the form's bounds (those it has when not maximized) and whether it is maximized.</summary>
    public static void SaveFormState(Form form)
    {
      XmlItem item = Root.FindItem("Forms").FindItem(form.Name);
      Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
      item.SetProp("Left", bounds.Left.ToString());
      item.SetProp("Top", bounds.Top.ToString());
      item.SetProp("Width", bounds.Width.ToString());
      item.SetProp("Height", bounds.Height.ToString());
      item.SetProp("Maximized", form.WindowState == FormWindowState.Maximized ? "1" : "0");
    }
  }

  /// <summary>Fixed names of the program.</summary>
  public static class Const
  {
    /// <summary>The settings section of the program's own forms.</summary>
    public const string BaseConfigKey = "FastReport";
  }
}
