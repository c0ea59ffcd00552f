using System;
using FastReport.Data;
using FastReport.Editor.Syntax;

namespace FastReport.Code
{
  /// <summary>
  /// Helps the code page: the lexer of the script language, and the C# text that reads a data
  /// column, parameter or total of the report, inserted where the user drops a data item.
  /// </summary>
  public class CodeHelperBase
  {
    private Report report;
    private SyntaxParser parser = new SyntaxParser();

    /// <summary>The lexer of the script language.</summary>
    public SyntaxParser Parser
    {
      get { return parser; }
    }

    public CodeHelperBase(Report report)
    {
      this.report = report;
    }

    /// <summary>Registers the foldable regions of the script with the lexer; the plain editor folds nothing.</summary>
    public void RegisterFolding()
    {
    }

    private static string TypeName(Type type)
    {
      return type == null ? "object" : type.FullName;
    }

    /// <summary>Script text reading a data column, e.g. ((System.String)Report.GetColumnValue("Items.Name")).</summary>
    public string GetTextObjectValue(string text, Type type)
    {
      return "((" + TypeName(type) + ")Report.GetColumnValue(\"" + text + "\"))";
    }

    public string GetParameterValue(Parameter parameter)
    {
      return "((" + TypeName(parameter.DataType) + ")Report.GetParameterValue(\"" + parameter.Name + "\"))";
    }

    public string GetSystemVariableValue(Parameter variable)
    {
      return GetParameterValue(variable);
    }

    public string GetTotalValue(string name)
    {
      return "Report.GetTotalValue(\"" + name + "\")";
    }
  }
}

namespace FastReport
{
  public partial class Report
  {
    private Code.CodeHelperBase codeHelper;

    [System.ComponentModel.Browsable(false)]
    public Code.CodeHelperBase CodeHelper
    {
      get
      {
        if (codeHelper == null)
          codeHelper = new Code.CodeHelperBase(this);
        return codeHelper;
      }
    }
  }
}
