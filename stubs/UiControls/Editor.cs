// Stand-in for the outside code editor (namespaces FastReport.Editor, FastReport.Editor.Common, FastReport.Editor.Syntax),
// written from the project's callers: a plain-text code editor over WinForms' RichTextBox (no colours, no folding, no split
// views); it edits, selects, copies, cuts, pastes, undoes, indents and reports the text as modified.
using System;
using System.Drawing;
using System.Windows.Forms;
using FastReport.Editor.Common;
using FastReport.Editor.Syntax;

namespace FastReport.Editor.Common
{
  public enum EditBorderStyle { None, Fixed3D, FixedSingle }

  [Flags]
  public enum IndentOptions { None = 0, AutoIndent = 1, SmartIndent = 2 }

  [Flags]
  public enum NavigateOptions { None = 0, BeyondEol = 1 }

  [Flags]
  public enum BracesOptions { None = 0, Highlight = 1, HighlightBounds = 2 }

  [Flags]
  public enum ScrollingOptions { None = 0, SmoothScroll = 1, AllowSplitHorz = 2, AllowSplitVert = 4 }

  [Flags]
  public enum GutterOptions { None = 0, PaintLineNumbers = 1 }

  /// <summary>The captions of the editor's context menu.</summary>
  public static class StringConsts
  {
    public static string MenuUndoCaption { get; set; } = "Undo";
    public static string MenuRedoCaption { get; set; } = "Redo";
    public static string MenuCutCaption { get; set; } = "Cut";
    public static string MenuCopyCaption { get; set; } = "Copy";
    public static string MenuPasteCaption { get; set; } = "Paste";
    public static string MenuDeleteCaption { get; set; } = "Delete";
    public static string MenuSelectAllCaption { get; set; } = "Select All";
  }
}

namespace FastReport.Editor.Syntax
{
  /// <summary>The language of a text; this editor formats every language as plain text.</summary>
  public class SyntaxParser
  {
  }

  /// <summary>The text an editor shows; it keeps the text itself while no editor shows it.</summary>
  public class TextSource
  {
    private string text = "";
    internal SyntaxEdit Edit;

    public string Text
    {
      get { return Edit != null ? Edit.Text : text; }
      set
      {
        text = value ?? "";
        Edit?.Load(text);
      }
    }

    public SyntaxParser Lexer { get; set; }

    /// <summary>Gives the whole text the editor's plain colour.</summary>
    public void FormatText()
    {
      Edit?.FormatPlain();
    }

    public bool CanUndo()
    {
      return Edit != null && Edit.CanUndo;
    }

    public bool CanRedo()
    {
      return Edit != null && Edit.CanRedo;
    }
  }
}

namespace FastReport.Editor
{
  /// <summary>Where a point of the editor falls in the text: line and position in the line, or -1 outside the text.</summary>
  public class HitTestInfo
  {
    public int Line { get; set; } = -1;
    public int Pos { get; set; } = -1;
  }

  public class BracesSettings
  {
    public BracesOptions BracesOptions { get; set; }
    public Color BackColor { get; set; }
    public FontStyle Style { get; set; }
  }

  public class ScrollSettings
  {
    private readonly RichTextBox owner;

    internal ScrollSettings(RichTextBox owner)
    {
      this.owner = owner;
    }

    public RichTextBoxScrollBars ScrollBars
    {
      get { return owner.ScrollBars; }
      set { owner.ScrollBars = value; }
    }

    public ScrollingOptions Options { get; set; }
  }

  public class OutliningSettings
  {
    public bool AllowOutlining { get; set; }
  }

  /// <summary>Tab settings: with UseSpaces the Tab key inserts spaces up to the next tab stop.</summary>
  public class DisplayLinesSettings
  {
    public bool UseSpaces { get; set; }
    public int[] TabStops { get; set; } = { 4 };
  }

  public class GutterSettings
  {
    public Color BrushColor { get; set; }
    public Color PenColor { get; set; }
    public GutterOptions Options { get; set; }
  }

  /// <summary>The selection of a <see cref="SyntaxEdit"/>.</summary>
  public class SelectionSettings
  {
    private readonly SyntaxEdit owner;

    internal SelectionSettings(SyntaxEdit owner)
    {
      this.owner = owner;
    }

    /// <summary>Replaces the selection with the text, leaving the caret after it.</summary>
    public void InsertString(string text)
    {
      owner.SelectedText = text;
    }

    // the clipboard holds plain text, with the text's own line breaks
    public void Copy()
    {
      if (owner.SelectionLength > 0)
        Clipboard.SetText(owner.SelectedText);
    }

    public void Cut()
    {
      Copy();
      owner.SelectedText = "";
    }

    public void Paste()
    {
      if (Clipboard.ContainsText())
        owner.SelectedText = Clipboard.GetText();
    }
  }

  /// <summary>The code editor control.</summary>
  public class SyntaxEdit : RichTextBox
  {
    private TextSource source;

    public SyntaxEdit()
    {
      AcceptsTab = true;
      WordWrap = false;
      DetectUrls = false;
      Font = new Font(FontFamily.GenericMonospace, 10);
      Scroll = new ScrollSettings(this);
      Selection = new SelectionSettings(this);
      ContextMenuStrip = new ContextMenuStrip();
      ContextMenuStrip.Opening += (s, e) => FillContextMenu();
    }

    /// <summary>Split views are not offered, so these events are never raised and the split editors are null.</summary>
    public event EventHandler SplitHorz;
    public event EventHandler SplitVert;
    public SyntaxEdit HorzSplitEdit
    {
      get { return null; }
    }
    public SyntaxEdit VertSplitEdit
    {
      get { return null; }
    }

    public new EditBorderStyle BorderStyle
    {
      get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? EditBorderStyle.None : base.BorderStyle == System.Windows.Forms.BorderStyle.FixedSingle ? EditBorderStyle.FixedSingle : EditBorderStyle.Fixed3D; }
      set { base.BorderStyle = value == EditBorderStyle.None ? System.Windows.Forms.BorderStyle.None : value == EditBorderStyle.FixedSingle ? System.Windows.Forms.BorderStyle.FixedSingle : System.Windows.Forms.BorderStyle.Fixed3D; }
    }

    /// <summary>The text shown; setting it loads the source's text as unmodified.</summary>
    public TextSource Source
    {
      get { return source; }
      set
      {
        if (source != null)
          source.Edit = null;
        string text = value?.Text ?? "";
        source = value;
        if (source != null)
          source.Edit = this;
        Load(text);
      }
    }

    public SyntaxParser Lexer { get; set; }
    public IndentOptions IndentOptions { get; set; }
    public NavigateOptions NavigateOptions { get; set; }
    public BracesSettings Braces { get; } = new BracesSettings();
    public ScrollSettings Scroll { get; }
    public OutliningSettings Outlining { get; } = new OutliningSettings();
    public DisplayLinesSettings DisplayLines { get; } = new DisplayLinesSettings();
    public GutterSettings Gutter { get; } = new GutterSettings();
    public SelectionSettings Selection { get; }

    /// <summary>The caret: X is the position in the line, Y the line.</summary>
    public Point Position
    {
      get
      {
        int line = GetLineFromCharIndex(SelectionStart);
        return new Point(SelectionStart - GetFirstCharIndexFromLine(line), line);
      }
      set
      {
        int start = GetFirstCharIndexFromLine(value.Y);
        if (start < 0)
          start = TextLength;
        SelectionStart = Math.Min(start + value.X, LineEnd(start));
        SelectionLength = 0;
      }
    }

    public void GetHitTest(Point point, ref HitTestInfo hit)
    {
      hit.Line = -1;
      hit.Pos = -1;
      if (!ClientRectangle.Contains(point))
        return;
      int index = GetCharIndexFromPosition(point);
      hit.Line = GetLineFromCharIndex(index);
      hit.Pos = index - GetFirstCharIndexFromLine(hit.Line);
    }

    internal void Load(string text)
    {
      Text = text;
      Modified = false;
      ClearUndo();
    }

    internal void FormatPlain()
    {
      int start = SelectionStart, length = SelectionLength;
      SelectAll();
      SelectionColor = ForeColor;
      SelectionBackColor = BackColor;
      Select(start, length);
    }

    private int LineEnd(int start)
    {
      int end = Text.IndexOfAny(new[] { '\r', '\n' }, Math.Min(start, TextLength));
      return end < 0 ? TextLength : end;
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      if (keyData == Keys.Tab && DisplayLines.UseSpaces)
      {
        int tab = DisplayLines.TabStops != null && DisplayLines.TabStops.Length > 0 && DisplayLines.TabStops[0] > 0 ? DisplayLines.TabStops[0] : 4;
        SelectedText = new string(' ', tab - Position.X % tab);
        return true;
      }
      if (keyData == Keys.Enter && (IndentOptions & IndentOptions.AutoIndent) != 0)
      {
        // the new line starts with the white space that the current line starts with
        int start = GetFirstCharIndexFromLine(GetLineFromCharIndex(SelectionStart));
        int end = start;
        while (end < SelectionStart && (Text[end] == ' ' || Text[end] == '\t'))
          end++;
        SelectedText = (Text.Contains("\r\n") ? "\r\n" : "\n") + Text.Substring(start, end - start);
        return true;
      }
      return base.ProcessCmdKey(ref msg, keyData);
    }

    private void FillContextMenu()
    {
      ToolStripItemCollection items = ContextMenuStrip.Items;
      items.Clear();
      items.Add(StringConsts.MenuUndoCaption, null, (s, e) => Undo()).Enabled = CanUndo;
      items.Add(StringConsts.MenuRedoCaption, null, (s, e) => Redo()).Enabled = CanRedo;
      items.Add(new ToolStripSeparator());
      items.Add(StringConsts.MenuCutCaption, null, (s, e) => Selection.Cut()).Enabled = SelectionLength > 0;
      items.Add(StringConsts.MenuCopyCaption, null, (s, e) => Selection.Copy()).Enabled = SelectionLength > 0;
      items.Add(StringConsts.MenuPasteCaption, null, (s, e) => Selection.Paste());
      items.Add(StringConsts.MenuDeleteCaption, null, (s, e) => SelectedText = "").Enabled = SelectionLength > 0;
      items.Add(new ToolStripSeparator());
      items.Add(StringConsts.MenuSelectAllCaption, null, (s, e) => SelectAll());
    }
  }
}
