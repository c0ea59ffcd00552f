namespace CalraLin;

/// <summary>Alle Daten, die ein TickxDocument zur Laufzeit vom Host erwartet.</summary>
public interface ITickxDataProvider {
    /// <summary>Anzahl der Datenzeilen einer Datenquelle.</summary>
    int GetRowCount(string dataSource);
    /// <summary>Wert einer Spaltenformel für eine Datenzeile.</summary>
    object? GetColumnValue(string complexName, string dataSource, int row);
    /// <summary>Wert eines Parameters.</summary>
    object? GetParameterValue(string name);
    /// <summary>Aufruf einer Druckfunktion.</summary>
    object? CallFunction(string name, object?[] args);
}
