/*
 * Loads a ticket's compiled script from the document's bytes, checks them against the document's
 * SHA-256 when one is given, and returns the script's calculation method as a Func<int, object>.
 * The type is cached by hash, so each distinct assembly loads once per process, while every Bind
 * call creates its own instance and injects the host's three lookup delegates before handing out
 * the delegate.
 */
using System.Collections.Concurrent;
using System.Reflection;
using System.Security.Cryptography;
using Localization;

namespace CalraLin;

/// <summary>
/// Lädt die Script-Assembly eines Tickets, prüft ihren SHA-256 und bindet die
/// Berechnungsmethode an die Datenzugriffe des Hosts.
/// </summary>
public static class TickxScriptHost {

    /// <summary>
    /// These names are resolved by reflection; GetField and GetMethod with a name alone find public
    /// members only, so the generated type must declare them public.
    /// </summary>
    public const string ScriptTypeName = "CalraLin.Generated.TickxScript";
    public const string ColumnValueField = "ColumnValue";
    public const string ParameterValueField = "ParameterValue";
    public const string FunctionField = "Function";
    public const string CalcMethod = "Calc";

    /// <summary>
    /// Keys are the hex hashes from ComputeSha256; on concurrent first calls GetOrAdd may run the
    /// loader more than once, but one Type is kept.
    /// </summary>
    private static readonly ConcurrentDictionary<string, System.Type> TypeCache = new ConcurrentDictionary<string, System.Type>(System.StringComparer.OrdinalIgnoreCase);

    /// <summary>SHA-256 einer Bytefolge als Hex-Text.</summary>
    public static string ComputeSha256(byte[] bytes) {
        return System.Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(bytes));
    }

    public static System.Func<int, object>? Bind(TickxDocument doc,
                                                 System.Func<string, object?> columnValue,
                                                 System.Func<string, object?> parameterValue,
                                                 System.Func<string, object?[], object?> function) {
        if(doc.ScriptAssembly == null || doc.ScriptAssembly.Length == 0) {
            return null;
        }
        string hash = ComputeSha256(doc.ScriptAssembly);
        // An empty or missing expected hash skips the check; otherwise case is ignored, since
        // ToHexString produces upper-case hex.
        if(!string.IsNullOrEmpty(doc.ScriptSha256) && !string.Equals(hash, doc.ScriptSha256, System.StringComparison.OrdinalIgnoreCase)) {
            throw new System.InvalidOperationException(Texts.Pick("Die Assembly des Tickets ist beschädigt.", "The ticket assembly is corrupted.", "De assembly van het ticket is beschadigd.", "L'assembly du ticket est corrompue."));
        }
        System.Type type = TypeCache.GetOrAdd(hash, key => {
            Assembly assembly = Assembly.Load(doc.ScriptAssembly!);
            return assembly.GetType(ScriptTypeName, throwOnError: true)!;
        });
        object instance = System.Activator.CreateInstance(type)!;
        type.GetField(ColumnValueField).SetValue(instance, columnValue);
        type.GetField(ParameterValueField).SetValue(instance, parameterValue);
        type.GetField(FunctionField).SetValue(instance, function);
        return (System.Func<int, object>)System.Delegate.CreateDelegate(typeof(System.Func<int, object>), instance, type.GetMethod(CalcMethod));
    }
}
