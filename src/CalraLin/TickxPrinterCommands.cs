/*
 * Holds the byte sequences a printer is driven with and parses the expressions that define them.
 * Parse turns a '+'-joined list of quoted literals and chr(n) terms into bytes, and throws
 * FormatException with a localized message naming the whole expression on any malformed part.
 */
using System;

namespace CalraLin;

public sealed class TickxPrinterCommands
{
    /// <summary>
    /// For example "chr(27) + '@'" gives 27, 64; null or blank input gives an empty array, and a
    /// trailing '+' ends the loop without error.
    /// </summary>
    public static byte[] Parse(string expression)
    {
        System.Collections.Generic.List<byte> bytes = new System.Collections.Generic.List<byte>();
        string text = expression ?? "";
        int index = 0;
        while (index < text.Length)
        {
            while (index < text.Length && char.IsWhiteSpace(text[index])) index++;
            if (index >= text.Length) break;
            if (text[index] == '\'' || text[index] == '"')
            {
                // There is no escape: a literal ends at the next identical quote, so a single
                // quote can appear inside double quotes.
                int end = text.IndexOf(text[index], index + 1);
                if (end < 0) throw new FormatException(InvalidSequenceMessage(expression));
                for (int i = index + 1; i < end; i++)
                {
                    // Characters above 255 are rejected, and the rest are stored as their code,
                    // that is Latin-1.
                    if (text[i] > 255) throw new FormatException(InvalidSequenceMessage(expression));
                    bytes.Add((byte)text[i]);
                }
                index = end + 1;
            }
            else if (string.Compare(text, index, "chr(", 0, 4, System.StringComparison.OrdinalIgnoreCase) == 0)
            {
                int end = text.IndexOf(')', index);
                // The text between "chr(" and the next ')' is trimmed and must parse as an integer
                // from 0 to 255.
                if (end < 0 || !int.TryParse(text.Substring(index + 4, end - index - 4).Trim(), out int value) || value < 0 || value > 255) throw new FormatException(InvalidSequenceMessage(expression));
                bytes.Add((byte)value);
                index = end + 1;
            }
            else throw new FormatException(InvalidSequenceMessage(expression));
            while (index < text.Length && char.IsWhiteSpace(text[index])) index++;
            if (index < text.Length)
            {
                if (text[index] != '+') throw new FormatException(InvalidSequenceMessage(expression));
                index++;
            }
        }
        return bytes.ToArray();
    }

    private static string InvalidSequenceMessage(string expression)
    {
        return Localization.Texts.Pick("Ungültige Steuersequenz: ", "Invalid control sequence: ", "Ongeldige stuursequentie: ", "Séquence de commande invalide : ") + expression;
    }

    /// <summary>
    /// Every sequence defaults to an empty array rather than null.
    /// </summary>
    public byte[] Init = Array.Empty<byte>();
    public byte[] Init2 = Array.Empty<byte>();
    public byte[] CodeTable = Array.Empty<byte>();
    public byte[] FontA = Array.Empty<byte>();
    public byte[] FontB = Array.Empty<byte>();
    public byte[] BoldOn = Array.Empty<byte>();
    public byte[] BoldOff = Array.Empty<byte>();
    public byte[] UnderlineOn = Array.Empty<byte>();
    public byte[] UnderlineOff = Array.Empty<byte>();
    public byte[] RedOn = Array.Empty<byte>();
    public byte[] RedOff = Array.Empty<byte>();
    public byte[] SizeNormal = Array.Empty<byte>();
    public byte[] SizeDoubleWidth = Array.Empty<byte>();
    public byte[] SizeDoubleHeight = Array.Empty<byte>();
    public byte[] SizeDouble = Array.Empty<byte>();
    public byte[] LineFeed = Array.Empty<byte>();
    public byte[] Cut = Array.Empty<byte>();
    public byte[] CashDrawer = Array.Empty<byte>();
    public byte[] End = Array.Empty<byte>();
}
