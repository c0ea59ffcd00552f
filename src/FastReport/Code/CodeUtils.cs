using System;

namespace FastReport.Code
{
  /// <summary>What <see cref="CodeUtils.FindText"/> looks at: a text, the bracket marks and a position in the text.</summary>
  internal class FindTextArgs
  {
    public string Text { get; set; }
    public string OpenBracket { get; set; }
    public string CloseBracket { get; set; }
    public int StartIndex { get; set; }
  }

  internal static class CodeUtils
  {
    /// <summary>
    /// Tells whether the position StartIndex lies inside a bracketed expression of Text: an open bracket
    /// before it with no close bracket between, and a close bracket at or after it.
    /// </summary>
    public static bool FindText(FindTextArgs args)
    {
      string text = args.Text ?? "";
      int index = Math.Max(0, Math.Min(args.StartIndex, text.Length));
      int open = text.LastIndexOf(args.OpenBracket, Math.Max(0, index - 1), StringComparison.Ordinal);
      if (index == 0 || open == -1 || open + args.OpenBracket.Length > index)
        return false;
      int closeBefore = text.IndexOf(args.CloseBracket, open + args.OpenBracket.Length, StringComparison.Ordinal);
      return closeBefore >= index;
    }
  }
}
