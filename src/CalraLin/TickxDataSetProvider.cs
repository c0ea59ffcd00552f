/*
 * Serves report data from an ADO.NET DataSet: row counts per table, column values addressed by
 * dotted paths, named parameters and callable functions. Column lookup picks a starting row in the
 * path's first table and then walks parent relations through FindParent for each middle path part.
 * Parameters and Functions are mutable dictionaries exposed for callers to fill before lookups
 * run. All lookup methods are virtual.
 */
using System;
using System.Collections.Generic;
using System.Data;
namespace CalraLin {
public class TickxDataSetProvider : ITickxDataProvider {
    private readonly DataSet _dataSet;
    private readonly Dictionary<string, object> _parameters;
    private readonly Dictionary<string, Func<object[], object>> _functions;
    public DataSet DataSet { get { return _dataSet; } }
    public Dictionary<string, object> Parameters { get { return _parameters; } }
    public Dictionary<string, Func<object[], object>> Functions { get { return _functions; } }
    
    // Grundkonstruktor mit bereits geladenem DataSet.
    public TickxDataSetProvider(DataSet dataSet) {
        // Parameter names match regardless of case.
        _parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        // Function keys match case-sensitively, including any "/arity" suffix used by
        // CallFunction.
        _functions = new Dictionary<string, Func<object[], object>>(StringComparer.Ordinal);
        _dataSet = dataSet ?? throw new ArgumentNullException(nameof(dataSet));
    }
    
    // Liefert die Anzahl Zeilen einer Detail-Tabelle.
    public virtual int GetRowCount(string dataSource) {
        DataTable table = DataSet.Tables[dataSource];
        // A missing table counts as zero rows instead of failing.
        return table == null ? 0 : table.Rows.Count;
    }
    
    // Liefert einen Spaltenwert. Ist die Tabelle des Pfads die aktuelle Quelle,
    // wird die aktuelle Zeile verwendet, sonst die erste Zeile; weitere
    // Pfadteile folgen den Parent-Relationen des DataSets.
    public virtual object GetColumnValue(string complexName, string dataSource, int row) {
        // For "Orders.Customer.Name" the parts are Orders (table), Customer (relation step) and
        // Name (column).
        string[] parts = complexName.Split('.');
        DataTable table = DataSet.Tables[parts[0]];
        // A single-part name has no column, so it fails like an unknown table.
        if (table == null || parts.Length < 2) throw new System.Collections.Generic.KeyNotFoundException(((Localization.Texts.Pick("Unbekannte Spalte: ", "Unknown column: ", "Onbekende kolom: ", "Colonne inconnue : ")) + complexName));
        // With dataSource "orders" and row 3, the path "Orders.X" reads row 3 because the
        // comparison ignores case; any other table, or a negative row, reads row 0.
        int target = string.Equals(parts[0], dataSource, StringComparison.OrdinalIgnoreCase) && row >= 0 ? row : 0;
        // An empty table or an out-of-range row yields null rather than an error.
        if (!(target < table.Rows.Count)) return null;
        DataRow current = table.Rows[target];
        // The walk stops early when a row has no related parent row, which then yields null below.
        for (int i = 1; i < parts.Length - 1 && current != null; i++) current = FindParent(current, parts[i]);
        if (current == null) return null;
        string column = parts[parts.Length - 1];
        // The column is checked on the table reached after the relation walk, not on the starting
        // table.
        if (!current.Table.Columns.Contains(column)) throw new System.Collections.Generic.KeyNotFoundException(((Localization.Texts.Pick("Unbekannte Spalte: ", "Unknown column: ", "Onbekende kolom: ", "Colonne inconnue : ")) + complexName));
        return current[column];
    }
    
    /// <summary>
    /// Matches either the parent table name or the relation name, ignoring case. The first match in
    /// ParentRelations order wins, and no match throws.
    /// </summary>
    private static DataRow FindParent(DataRow row, string name) {
        foreach (DataRelation relation in row.Table.ParentRelations) {
            if (string.Equals(relation.ParentTable.TableName, name, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(relation.RelationName, name, StringComparison.OrdinalIgnoreCase)) return row.GetParentRow(relation);
        }
        throw new KeyNotFoundException((Localization.Texts.Pick("Keine Relation zu ", "No relation to ", "Geen relatie naar ", "Aucune relation vers ")) + name + " (" + row.Table.TableName + ")");
    }
    
    public virtual object GetParameterValue(string name) {
        object value;
        // A missing parameter and one stored as null both yield null.
        return Parameters.TryGetValue(name, out value) ? value : null;
    }
    
    public virtual object CallFunction(string name, object[] args) {
        Func<object[], object> function;
        // The arity-specific key is tried first, so "Round/2" beats "Round" for two arguments. The
        // plain name serves any argument count.
        if (Functions.TryGetValue(name + "/" + args.Length, out function) ||
            Functions.TryGetValue(name, out function)) return function(args);
        throw new MissingMethodException((Localization.Texts.Pick("Funktion von der Kasse nicht bereitgestellt: ", "Function not provided by the POS: ", "Functie niet geleverd door de kassa: ", "Fonction non fournie par la caisse : ")) + name + "/" + args.Length);
    }
}
}
