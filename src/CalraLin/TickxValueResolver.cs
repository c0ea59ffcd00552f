/*
 * Supplies column, parameter and compiled-expression values while a ticket is printed. The
 * constructor records the declared type of each column and parameter, indexes expressions by id,
 * and binds the compiled expressions through TickxScriptHost, passing this instance's own column
 * and parameter lookups as callbacks. The caller sets RowIndex and RowNumber before evaluating
 * values for a row, and every lookup reads those fields at call time. Raw provider values are
 * converted to the declared types under the invariant culture.
 */
namespace CalraLin;

/// <summary>
/// Liefert die Spalten-, Parameter- und Ausdruckswerte eines Tickets beim Druck.
/// </summary>
internal sealed class TickxValueResolver
{
    private readonly CalraLin.TickxDocument Document;
    private readonly CalraLin.ITickxDataProvider DataProvider;
    /// <summary>
    /// Column names are matched case-insensitively, while parameter names below are case-sensitive.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<string, System.Type> ColumnTypes =
        new System.Collections.Generic.Dictionary<string, System.Type>(System.StringComparer.OrdinalIgnoreCase);
    private readonly System.Collections.Generic.Dictionary<string, System.Type> ParameterTypes =
        new System.Collections.Generic.Dictionary<string, System.Type>(System.StringComparer.Ordinal);
    private readonly System.Collections.Generic.Dictionary<int, CalraLin.TickxExpressionInfo> Expressions =
        new System.Collections.Generic.Dictionary<int, CalraLin.TickxExpressionInfo>();
    private readonly System.Func<int, object?>? CompiledExpressions;
    /// <summary>
    /// Fixed at construction, so every "Date" value within one print run is identical.
    /// </summary>
    private readonly System.DateTime PrintDate = System.DateTime.Now;
    /// <summary>
    /// Stays -1 until the caller selects a row; it is passed unchanged to the data provider.
    /// </summary>
    public int RowIndex = -1;
    public int RowNumber;

    public TickxValueResolver(CalraLin.TickxDocument document, CalraLin.ITickxDataProvider dataProvider)
    {
        Document = document;
        DataProvider = dataProvider;
        foreach (CalraLin.TickxDataInfo column in document.DataColumns)
            ColumnTypes[column.Name] = ResolveType(column.TypeName);
        foreach (CalraLin.TickxDataInfo parameter in document.Parameters)
            ParameterTypes[parameter.Name] = ResolveType(parameter.TypeName);
        foreach (CalraLin.TickxExpressionInfo expression in document.Expressions)
            Expressions[expression.Id] = expression;
        CompiledExpressions = CalraLin.TickxScriptHost.Bind(
            document,
            GetColumnValue,
            GetParameterValue,
            dataProvider.CallFunction);
    }

    public object? Evaluate(CalraLin.TickxValueRef valueRef)
    {
        switch (valueRef.Kind)
        {
            case CalraLin.TickxValueKind.Column: return GetColumnValue(valueRef.Name);
            case CalraLin.TickxValueKind.Parameter: return GetParameterValue(valueRef.Name);
            // Any kind other than Column or Parameter is treated as a compiled expression
            // identified by ExpressionId.
            default:
                if (CompiledExpressions == null)
                    throw new System.InvalidOperationException(Localization.Texts.Pick(
                        "Das Ticket enthält keine kompilierten Ausdrücke.",
                        "The ticket contains no compiled expressions.",
                        "Het ticket bevat geen gecompileerde expressies.",
                        "Le ticket ne contient aucune expression compilée."));
                try
                {
                    return CompiledExpressions(valueRef.ExpressionId);
                }
                catch (System.Exception e)
                {
                    // The id may be unknown, in which case the object name and source are printed
                    // empty but the original exception is still kept as the inner exception.
                    Expressions.TryGetValue(valueRef.ExpressionId, out CalraLin.TickxExpressionInfo? expr);
                    throw new System.InvalidOperationException(
                        Localization.Texts.Pick("Fehler im Ausdruck", "Error in expression", "Fout in expressie", "Erreur dans l'expression")
                        + " " + expr?.ObjectName + " : " + expr?.Source + " : " + e.Message, e);
                }
        }
    }

    public object? GetColumnValue(string name)
    {
        object? value = DataProvider.GetColumnValue(name, Document.DataSource, RowIndex);
        ColumnTypes.TryGetValue(name, out System.Type? type);
        // A null or DBNull value from a declared column becomes that type's default, for example
        // "" for string or 0 for int; an undeclared column stays null.
        return value == null || value is System.DBNull ? (type == null ? null : DefaultValue(type)) : ConvertValue(value, type);
    }

    public object? GetParameterValue(string name)
    {
        // Built-in names are answered before the provider is asked and cannot be overridden by it.
        // Page values assume a single page and a single copy.
        switch (name)
        {
            case "PageNofM": return "1/1";
            case "Date": return PrintDate;
            case "AbsRow#": case "Row#": return RowNumber;
            case "Page": case "Page#": case "PageN": case "TotalPages": case "TotalPages#": case "HierarchyLevel": case "CopyNo#": return 1;
            case "CopyName#": case "HierarchyRow#": return "";
        }
        object? value = DataProvider.GetParameterValue(name);
        // Unlike columns, missing parameter values stay null instead of getting a typed default.
        if (value == null || value is System.DBNull) return null;
        ParameterTypes.TryGetValue(name, out System.Type? type);
        return ConvertValue(value, type);
    }

    /// <summary>
    /// An empty type name gives null, and a name that cannot be resolved gives object; ConvertValue
    /// passes values through unchanged in both cases.
    /// </summary>
    private static System.Type? ResolveType(string? typeName)
        => string.IsNullOrEmpty(typeName) ? null : System.Type.GetType(typeName, false) ?? typeof(object);

    private static object ConvertValue(object value, System.Type? type)
    {
        // Example: "12" for a column declared as int? unwraps to int and is converted to 12. A
        // string that cannot be parsed makes Convert.ChangeType throw.
        if (type == null || type == typeof(object) || type.IsInstanceOfType(value)) return value;
        System.Type target = System.Nullable.GetUnderlyingType(type) ?? type;
        if (target.IsInstanceOfType(value)) return value;
        // Values that are not IConvertible, or targets outside primitives, decimal, string and
        // DateTime, are returned in their original type.
        return value is System.IConvertible && (target.IsPrimitive || target == typeof(decimal) || target == typeof(string) || target == typeof(System.DateTime))
            ? System.Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture) : value;
    }

    private static object? DefaultValue(System.Type type)
    {
        if (type == typeof(string)) return "";
        if (type == typeof(char)) return ' ';
        if (type == typeof(System.DateTime)) return System.DateTime.MinValue;
        if (type == typeof(System.TimeSpan)) return System.TimeSpan.Zero;
        if (type == typeof(bool)) return false;
        // Other value types give their default; for example, int gives 0, decimal gives 0m and
        // Guid gives Guid.Empty. Classes and nullable types give null.
        return type.IsClass || System.Nullable.GetUnderlyingType(type) != null ? null : System.Activator.CreateInstance(type);
    }
}
