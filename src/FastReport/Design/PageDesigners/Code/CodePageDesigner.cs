/*
 * Hosts the report script in a syntax editor that is built lazily. The editor is created on the
 * first read of Editor or EditorSource, or on any call that goes through them. Until then,
 * ScriptText only caches text in codeText, and InitializeCodeEditor loads that text into the
 * editor once it is set up. Items dragged from the dictionary window are turned into script
 * expressions by the active report's CodeHelper. Text changes refresh the dictionary and errors
 * plugins, and CheckModified turns the editor's Modified flag into a designer change.
 * CodePageSettings keeps the editor options in static fields, read from the config on first use
 * and written back by SaveState.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;
using FastReport.Utils;
using FastReport.Data;
using FastReport.Forms;
using FastReport.Controls;
using FastReport.Dialog;
using FastReport.Preview;
using FastReport.Code;
using FastReport.Design.ToolWindows.DictionaryWindow;
using FastReport.Editor;
using FastReport.Editor.Common;
using FastReport.Editor.Syntax;

namespace FastReport.Design.PageDesigners.Code
{
  class CodePageDesigner : PageDesignerBase
  {
    private SyntaxEdit codeEditor;
    private TextSource codeEditorSource;
    private bool codeEditorInitialized;
    /// <summary>
    /// Holds the script while no editor exists; once the editor is created, its source text is
    /// authoritative and this field may go stale.
    /// </summary>
    private string codeText;

    public CodePageDesigner(Designer designer) : base(designer)
    {
      Name = "Code";
    }

    public SyntaxEdit Editor
    {
      get
      {
        // Reading Editor creates the control on demand, so members such as ApplySettings,
        // AssignLexer or the clipboard methods force initialization.
        if (!codeEditorInitialized)
          InitializeCodeEditor();
        return codeEditor;
      }
    }

    public TextSource EditorSource
    {
      get
      {
        if (!codeEditorInitialized)
          InitializeCodeEditor();
        return codeEditorSource;
      }
    }

    public string ScriptText 
    { 
      get 
      { 
        // Before initialization this is the cached text; afterwards it is the live editor text,
        // including unsaved user edits.
        if (!codeEditorInitialized)
          return codeText;
        return Editor.Source.Text; 
      }
      set 
      { 
        // Always cached so that a later InitializeCodeEditor loads the most recent value.
        codeText = value; 
        if (codeEditorInitialized)
          UpdateCodeText();
      } 
    }
    
    private void InitializeCodeEditor()
    {
      // Must be set before anything below reads Editor: ApplySettings and UpdateCodeText go
      // through Editor, and with the flag still false they would call InitializeCodeEditor again
      // without end.
      codeEditorInitialized = true;
      this.codeEditorSource = new TextSource();
      this.codeEditor = new SyntaxEdit();
      this.codeEditor.Dock = System.Windows.Forms.DockStyle.Fill;
      this.codeEditor.BorderStyle = EditBorderStyle.None;
      this.codeEditor.Source = codeEditorSource;
      this.codeEditor.AllowDrop = true;
      this.codeEditor.DragOver += new System.Windows.Forms.DragEventHandler(this.codeEditor_DragOver);
      this.codeEditor.DragDrop += new System.Windows.Forms.DragEventHandler(this.codeEditor_DragDrop);
      this.Controls.Add(codeEditor);

      // NavigateOptions, UseSpaces and AllowOutlining set here are overwritten by ApplySettings
      // from CodePageSettings a few lines later.
      this.codeEditor.IndentOptions = IndentOptions.AutoIndent | IndentOptions.SmartIndent;
      this.codeEditor.NavigateOptions = NavigateOptions.BeyondEol;
      this.codeEditor.Braces.BracesOptions = BracesOptions.Highlight | BracesOptions.HighlightBounds;
      this.codeEditor.Braces.BackColor = Color.LightGray;
      this.codeEditor.Braces.Style = FontStyle.Regular;
      this.codeEditor.Scroll.ScrollBars = RichTextBoxScrollBars.Both;
      this.codeEditor.Scroll.Options = ScrollingOptions.SmoothScroll | ScrollingOptions.AllowSplitHorz |
        ScrollingOptions.AllowSplitVert;
      this.codeEditor.Outlining.AllowOutlining = true;
      this.codeEditor.DisplayLines.UseSpaces = true;
      this.codeEditor.SplitHorz += new EventHandler(codeEditor_SplitHorz);
      this.codeEditor.SplitVert += new EventHandler(codeEditor_SplitVert);
      this.codeEditor.TextChanged += new EventHandler(codeEditor_TextChanged);
      this.codeEditor.ImeMode = System.Windows.Forms.ImeMode.On;

      ApplySettings();
      UpdateControlsColor();
      LocalizeEditor();
      // Loads the cached script last, after settings, colors and menu captions are in place.
      UpdateCodeText();
    }

    private void UpdateCodeText()
    {
      Editor.Source.Text = codeText;
    }

    public override void UpdateUIStyle()
    {
      base.UpdateUIStyle();
      // UpdateControlsColor uses the codeEditor field directly, so it runs only once that field
      // exists.
      if (codeEditorInitialized)
        UpdateControlsColor();
    }

    private void UpdateControlsColor()
    {
      codeEditor.Gutter.BrushColor = UIStyleUtils.GetControlColor(Designer.UIStyle);
      // Gives the gutter pen the same color as its brush so the gutter border does not show as a
      // separate line.
      codeEditor.Gutter.PenColor = codeEditor.Gutter.BrushColor;
    }

    private void codeEditor_SplitHorz(object sender, EventArgs e)
    {
      // sorry, small hack: override the box border inside split boxes
      Editor.HorzSplitEdit.BorderStyle = Editor.BorderStyle;
    }

    private void codeEditor_SplitVert(object sender, EventArgs e)
    {
      // sorry, small hack: override the box border inside split boxes
      Editor.VertSplitEdit.BorderStyle = Editor.BorderStyle;
    }

    private void codeEditor_DragOver(object sender, DragEventArgs e)
    {
      DictionaryWindow.DraggedItem item = (DictionaryWindow.DraggedItem)e.Data.GetData(
        typeof(DictionaryWindow.DraggedItem));
      
      if (item != null)
      {
        // The drag event gives screen coordinates; they are converted to client coordinates for
        // the hit test. When the point lies on text, the caret moves there so that the drop
        // inserts at the mouse position.
        Point p = Editor.PointToClient(new Point(e.X, e.Y));
        HitTestInfo hit = new HitTestInfo();
        Editor.GetHitTest(p, ref hit);
        if (hit.Pos != -1 && hit.Line != -1)
          Editor.Position = new Point(hit.Pos, hit.Line);
        // The effect is set only for dictionary items, so other dragged data is not accepted.
        e.Effect = e.AllowedEffect;
      }
    }

    private void codeEditor_DragDrop(object sender, DragEventArgs e)
    {
      DictionaryWindow.DraggedItem item = (DictionaryWindow.DraggedItem)e.Data.GetData(
        typeof(DictionaryWindow.DraggedItem));
      if (item == null)
        return;

      CodeHelperBase helper = Designer.ActiveReport.Report.CodeHelper;

      string text = "";

      // SystemVariable is tested before Parameter because it is passed on as a Parameter as well;
      // in the reverse order, system variables would be handled by GetParameterValue. Anything
      // unmatched becomes a quoted literal, so an item text Foo is inserted as "Foo".
      if (item.Obj is Column)
        text = helper.GetTextObjectValue(item.Text, (item.Obj as Column).DataType);
      else if (item.Obj is SystemVariable)
        text = helper.GetSystemVariableValue(item.Obj as Parameter);
      else if (item.Obj is Parameter)
        text = helper.GetParameterValue(item.Obj as Parameter);
      else if (item.Obj is Total)
        text = helper.GetTotalValue(item.Text);
      else if (item.Obj is MethodInfo)
        text = item.Text;
      else
        text = "\"" + item.Text + "\"";

      Editor.Selection.InsertString(text);
      Editor.Focus();
    }

    private void codeEditor_TextChanged(object sender, EventArgs e)
    {
      // Runs on every change so that both plugins reflect the current script; if a plugin is not
      // found, it is skipped.
      IDesignerPlugin plugin = Designer.Plugins.Find("DictionaryWindow");
      if (plugin != null)
        plugin.UpdateContent();
      plugin = Designer.Plugins.Find("ErrorsPlugin");
      if (plugin != null)
        plugin.UpdateContent();
    }

    private void UpdateModificationState()
    {
      // Clearing the flag before reporting means each batch of edits is reported to the designer
      // once per CheckModified call.
      if (Editor.Modified)
      {
        Editor.Modified = false;
        Designer.SetModified(this, "CodeTextChange");
      }
    }
    
    private void LocalizeEditor()
    {  
      // StringConsts captions are static, so they change the context menu of every editor, not
      // only this one.
      MyRes res = new MyRes("Designer,Menu");
      StringConsts.MenuUndoCaption = res.Get("Undo");
      StringConsts.MenuRedoCaption = res.Get("Redo");
      StringConsts.MenuCutCaption = res.Get("Cut");
      StringConsts.MenuCopyCaption = res.Get("Copy");
      StringConsts.MenuPasteCaption = res.Get("Paste");
      StringConsts.MenuDeleteCaption = res.Get("Delete");
      StringConsts.MenuSelectAllCaption = res.Get("SelectAll");
    }
    
    public void AssignLexer()
    {
      // The lexer comes from the active report's code helper. The text is reformatted with it,
      // folding is registered, and the control is repainted.
      SyntaxParser lexer = Designer.ActiveReport.Report.CodeHelper.Parser;
      Editor.Lexer = lexer;
      EditorSource.Lexer = lexer;
      EditorSource.FormatText();
      Designer.ActiveReport.Report.CodeHelper.RegisterFolding();
      Editor.Refresh();
    }
    
    public void ApplySettings()
    {
      Editor.NavigateOptions = CodePageSettings.NavigateEnabled ? 
        NavigateOptions.BeyondEol : NavigateOptions.None;
      Editor.DisplayLines.UseSpaces = CodePageSettings.UseSpaces;
      Editor.Outlining.AllowOutlining = CodePageSettings.AllowOutlining;
      // Uses a single tab stop, so every tab is TabSize wide.
      Editor.DisplayLines.TabStops = new int[]{CodePageSettings.TabSize};
      // Uses the codeEditor field directly; it is already set because the earlier lines go through
      // Editor.
      codeEditor.Gutter.Options = CodePageSettings.ShowGutter ? GutterOptions.PaintLineNumbers : GutterOptions.None;
    }
    
    public void CopySelection()
    {
      Editor.Selection.Copy();
    }

    public void CutSelection()
    {
      Editor.Selection.Cut();
    }

    public void PasteSelection()
    {
      Editor.Selection.Paste();
    }
    
    public bool CanUndo()
    {
      return EditorSource.CanUndo();
    }
    
    public bool CanRedo()
    {
      return EditorSource.CanRedo();
    }

    public override void SetActive(bool active)
    {
    }

    public override void Reload()
    {
      base.Reload();
      // Reloading reapplies the settings and the report's lexer, which also creates the editor if
      // it does not exist yet.
      ApplySettings();
      AssignLexer();
    }

    public override void CheckModified()
    {
      base.CheckModified();
      // A page whose editor was never created has no edits to report.
      if (codeEditorInitialized)
        UpdateModificationState();
    }

    public override void SaveState()
    {
      // Only the static editor options are persisted; the script text is not written here.
      CodePageSettings.SaveSettings();
    }

    public override void RestoreState()
    {
    }

    public override DesignerOptionsPage GetOptionsPage()
    {
      return new CodePageOptions(this);
    }
    
    public override void Localize()
    {
      base.Localize();
      if (codeEditorInitialized)
        LocalizeEditor();
    }
  }
  
  /// <summary>
  /// Editor options shared by every code page through static fields; CodePageOptions and
  /// ApplySettings read them.
  /// </summary>
  class CodePageSettings
  {
    private static bool navigateEnabled = false;
    private static bool useSpaces = false;
    private static bool allowOutlining = false;
    private static int tabSize = 4;
    private static bool showGutter = false;
    
    static CodePageSettings()
    {
      // Runs once, on first use of the class. For the boolean options, any stored value other than
      // "0" switches the option on.
      XmlItem root = Config.Root.FindItem("Designer").FindItem("Code");
      NavigateEnabled = root.GetProp("CtrlClickGoto") != "0";
      UseSpaces = root.GetProp("IndentTabs") != "0";
      AllowOutlining = root.GetProp("AllowCollapse") != "0";
      string value = root.GetProp("TabSize");
      // An empty or missing tab size falls back to 4; a non-numeric value makes int.Parse throw.
      if (string.IsNullOrEmpty(value))
        value = "4";
      TabSize = int.Parse(value);
      ShowGutter = root.GetProp("ShowLineNumbers") != "0";
    }
    
    public static bool NavigateEnabled
    {
      get { return navigateEnabled; }
      set { navigateEnabled = value; }
    }
    
    public static bool UseSpaces
    {
      get { return useSpaces; }
      set { useSpaces = value; }
    }
    
    public static bool AllowOutlining
    {
      get { return allowOutlining; }
      set { allowOutlining = value; }
    }
    
    public static int TabSize
    {
      get { return tabSize; }
      set { tabSize = value; }
    }
    
    public static bool ShowGutter
    {
      get { return showGutter; }
      set { showGutter = value; }
    }
    
    /// <summary>
    /// Writes booleans as "1" or "0", the form the static constructor reads back.
    /// </summary>
    public static void SaveSettings()
    {
      XmlItem root = Config.Root.FindItem("Designer").FindItem("Code");
      root.SetProp("CtrlClickGoto", NavigateEnabled ? "1" : "0");
      root.SetProp("IndentTabs", UseSpaces ? "1" : "0");
      root.SetProp("AllowCollapse", AllowOutlining ? "1" : "0");
      root.SetProp("TabSize", TabSize.ToString());
      root.SetProp("ShowLineNumbers", ShowGutter ? "1" : "0");
    }
  }
}
