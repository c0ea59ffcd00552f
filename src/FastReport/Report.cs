using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using FastReport.Data;
using FastReport.Engine;
using FastReport.Export;
using FastReport.Preview;
using FastReport.Utils;

namespace FastReport
{
  /// <summary>Descriptive data of a report.</summary>
  [NestedProperties]
  public class ReportInfo
  {
    public string Name { get; set; } = "";
    public string Author { get; set; } = "";
    public string Description { get; set; } = "";

    public ReportInfo Clone()
    {
      return (ReportInfo)MemberwiseClone();
    }
  }

  /// <summary>Print settings kept with a report.</summary>
  [NestedProperties]
  public class PrintSettings
  {
    /// <summary>The printer name; empty for the default printer.</summary>
    public string Printer { get; set; } = "";

    public PrintSettings Clone()
    {
      return (PrintSettings)MemberwiseClone();
    }
  }

  /// <summary>The pages of a report.</summary>
  public class PageCollection : FRCollectionBase
  {
    public PageBase this[int index]
    {
      get { return List[index] as PageBase; }
      set { List[index] = value; }
    }

    public PageCollection(Base owner) : base(owner)
    {
    }
  }

  /// <summary>
  /// A report: pages, data dictionary and styles; saved to and loaded from an XML report file,
  /// and prepared into pages that the preview and the exports read.
  /// </summary>
  public partial class Report : Base
  {
    private PageCollection pages;
    private Dictionary dictionary;
    private StyleCollection styles;
    private PreparedPages preparedPages;
    private GraphicCache graphicCache;
    private Dictionary<string, DataTable> registeredTables = new Dictionary<string, DataTable>();

    [Browsable(false)]
    public PageCollection Pages
    {
      get { return pages; }
    }

    [Browsable(false)]
    public Dictionary Dictionary
    {
      get { return dictionary; }
      set
      {
        if (dictionary != null && dictionary != value)
          dictionary.parent = null;
        dictionary = value ?? new Dictionary();
        dictionary.parent = this;
      }
    }

    [Browsable(false)]
    public StyleCollection Styles
    {
      get { return styles; }
      set { styles.Assign(value); }
    }

    public ReportInfo ReportInfo { get; set; } = new ReportInfo();

    public PrintSettings PrintSettings { get; set; } = new PrintSettings();

    /// <summary>The script of the report (kept, not run by the plain engine).</summary>
    public string ScriptText { get; set; } = "";

    /// <summary>The file the report was loaded from or saved to.</summary>
    [Browsable(false)]
    public string FileName { get; set; } = "";

    /// <summary>The pages made by the last <see cref="Prepare"/>.</summary>
    [Browsable(false)]
    public PreparedPages PreparedPages
    {
      get { return preparedPages; }
    }

    [Browsable(false)]
    public GraphicCache GraphicCache
    {
      get { return graphicCache; }
    }

    // the report objects, bands, exports and connections are registered when a report or the designer is first used
    static Report()
    {
      App.Export.Excel.Bootstrap.Initialize();
    }

    public Report()
    {
      pages = new PageCollection(this);
      styles = new StyleCollection(this);
      Dictionary = new Dictionary();
      preparedPages = new PreparedPages(this);
      graphicCache = new GraphicCache();
    }

    #region Children
    public override void GetChildObjects(ObjectCollection list)
    {
      foreach (PageBase page in pages)
        list.Add(page);
    }

    internal override IEnumerable<Base> GetSerializedChildren()
    {
      List<Base> result = new List<Base>();
      result.Add(dictionary);
      foreach (Style s in styles)
        result.Add(s);
      foreach (PageBase page in pages)
        result.Add(page);
      return result;
    }

    public override bool CanContain(Base child)
    {
      return child is PageBase || child is Dictionary || child is Style;
    }

    public override void AddChild(Base child)
    {
      if (child is PageBase)
        pages.Add(child);
      else if (child is Dictionary)
        Dictionary = child as Dictionary;
      else if (child is Style)
        styles.Add(child);
    }

    public override void RemoveChild(Base child)
    {
      if (child is PageBase)
        pages.Remove(child);
      else if (child is Style)
        styles.Remove(child);
    }

    public override int GetChildOrder(Base child)
    {
      return pages.IndexOf(child);
    }

    public override void SetChildOrder(Base child, int order)
    {
      pages.SetOrder(child, order);
    }

    /// <summary>Finds an object of the report or of its dictionary by name.</summary>
    public override Base FindObject(string name)
    {
      return base.FindObject(name) ?? dictionary.FindObject(name);
    }

    /// <summary>Removes all pages, data and styles.</summary>
    public override void Clear()
    {
      base.Clear();
      styles.Clear();
      dictionary.Dispose();
      Dictionary = new Dictionary();
      ScriptText = "";
      ReportInfo = new ReportInfo();
      PrintSettings = new PrintSettings();
      preparedPages.Clear();
    }
    #endregion

    #region Save and load
    /// <summary>Saves the report as XML to a stream.</summary>
    public void Save(Stream stream)
    {
      using (FRWriter writer = new FRWriter())
      {
        writer.Write(this);
        writer.Save(stream);
      }
    }

    /// <summary>Saves the report to a file and remembers the file name.</summary>
    public void Save(string fileName)
    {
      using (FileStream stream = new FileStream(fileName, FileMode.Create))
        Save(stream);
      FileName = fileName;
    }

    public string SaveToString()
    {
      using (MemoryStream stream = new MemoryStream())
      {
        Save(stream);
        return Encoding.UTF8.GetString(stream.ToArray());
      }
    }

    /// <summary>Replaces the report's contents by those of a report file; throws InvalidDataException when it is not one.</summary>
    public void Load(Stream stream)
    {
      using (FRReader reader = new FRReader(this))
      {
        try
        {
          reader.Load(stream);
        }
        catch (System.Xml.XmlException e)
        {
          throw new InvalidDataException("Not a report file: " + e.Message, e);
        }
        if (reader.Root.Name != ClassName)
          throw new InvalidDataException("Not a report file: the root element is " + reader.Root.Name);
        Clear();
        reader.Read(this);
        reader.ResolveFixups();
      }
    }

    public void Load(string fileName)
    {
      using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
        Load(stream);
      FileName = fileName;
    }

    public void LoadFromString(string text)
    {
      using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(text)))
        Load(stream);
    }
    #endregion

    #region Data
    /// <summary>Registers an application table: data sources of that name read their rows from it.</summary>
    public void RegisterData(DataTable table, string name)
    {
      registeredTables[name] = table;
      dictionary.RegisterData(table, name);
    }

    /// <summary>Registers every table of a data set by its table name.</summary>
    public void RegisterData(DataSet data)
    {
      foreach (DataTable table in data.Tables)
        RegisterData(table, table.TableName);
    }

    internal DataTable GetRegisteredTable(string name)
    {
      DataTable table;
      registeredTables.TryGetValue(name, out table);
      return table;
    }

    /// <summary>Finds a data source by alias; null when there is none.</summary>
    public DataSourceBase GetDataSource(string alias)
    {
      return dictionary.FindDataSource(alias);
    }

    /// <summary>Sets the value of a parameter, adding the parameter if it is missing.</summary>
    public void SetParameterValue(string name, object value)
    {
      Parameter p = dictionary.FindParameter(name);
      if (p == null)
      {
        p = new Parameter(name);
        dictionary.Parameters.Add(p);
      }
      p.Value = value;
      if (value != null)
        p.DataType = value.GetType();
    }

    public object GetParameterValue(string name)
    {
      Parameter p = dictionary.FindParameter(name);
      return p == null ? null : p.Value;
    }

    /// <summary>
    /// The value of an expression: a data column "Source.Column" (current row) or a parameter
    /// name. Throws ArgumentException for anything else.
    /// </summary>
    public object CalcValue(string expression)
    {
      string expr = expression.Trim();
      Parameter p = dictionary.FindParameter(expr);
      if (p != null)
        return p.Value;
      int dot = expr.LastIndexOf('.');
      while (dot > 0)
      {
        DataSourceBase ds = GetDataSource(expr.Substring(0, dot));
        if (ds != null)
          return ds[expr.Substring(dot + 1)];
        dot = expr.LastIndexOf('.', dot - 1);
      }
      throw new ArgumentException("Unknown expression: " + expression);
    }

    /// <summary>The value of a data column ("Source.Column") in the current row.</summary>
    public object GetColumnValue(string complexName)
    {
      return CalcValue(complexName);
    }

    /// <summary>The value of a total of the dictionary; null when there is none.</summary>
    public object GetTotalValue(string name)
    {
      Total total = dictionary.FindTotal(name);
      return total == null ? null : total.Value;
    }

    /// <summary>The value of an expression as text ("" for null).</summary>
    public string Calc(string expression)
    {
      object value = CalcValue(expression.Trim().TrimStart('[').TrimEnd(']'));
      return value == null ? "" : value.ToString();
    }
    #endregion

    /// <summary>Applies each object's named style to it.</summary>
    public void ApplyStyles()
    {
      foreach (Base c in AllObjects)
        if (c is ReportComponentBase)
          (c as ReportComponentBase).ApplyStyle();
    }

    /// <summary>Builds the prepared pages from the report; true when any page was made.</summary>
    public bool Prepare()
    {
      preparedPages.Clear();
      new ReportEngine(this).Run();
      return preparedPages.Count > 0;
    }

    /// <summary>Prepares the report if needed and hands the prepared pages to an export that writes a file.</summary>
    public void Export(ExportBase export, string fileName)
    {
      if (preparedPages.Count == 0)
        Prepare();
      export.Export(this, fileName);
    }

    /// <summary>Prepares the report if needed and hands the prepared pages to an export that writes a stream.</summary>
    public void Export(ExportBase export, Stream stream)
    {
      if (preparedPages.Count == 0)
        Prepare();
      export.Export(this, stream);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        preparedPages.Clear();
        graphicCache.Dispose();
        dictionary.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
