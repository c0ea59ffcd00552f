namespace App.Export.Excel
{
    /// <summary>
    /// The program's numbered strings. The texts are not decoded here: each number gives a visible
    /// placeholder made from the number alone.
    /// </summary>
    internal class StringLookup
    {
        public static string Get(int id) => "#" + id;

        public static string GetString(int id) => Get(id);
    }
}

namespace ResourceStrings
{
    /// <summary>The same numbered-string lookup, under the name the exports use.</summary>
    internal class StringLookup : App.Export.Excel.StringLookup
    {
    }
}
