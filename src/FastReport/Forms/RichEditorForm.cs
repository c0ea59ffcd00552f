/*
 * A modal editor for a rich-text report object. The constructor loads the object's text into an
 * RTF box. The toolbar applies font, size, style, alignment, color, offset and bullet changes to
 * the current selection, and a data tree beside the box inserts bracketed expressions by drag-drop
 * or double-click. Each selection change runs Reformat, which copies the selection's formatting
 * onto the toolbar while the fReformat flag makes the formatting handlers do nothing. When the
 * form closes, Done writes the RTF back only for an OK result and saves the tree's expanded nodes
 * and the layout to the configuration for the next opening.
 */
using FastReport.Controls;
using FastReport.Utils;
using App.Export.Excel;
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FastReport.Forms
{
  internal class RichEditorForm : Form
  {
    /// <summary>
    /// The edited object: its Text is read once at construction and overwritten with the editor's
    /// RTF only when the dialog closes with OK; its Report also supplies the dictionary for the
    /// data tree.
    /// </summary>
    private RichObject FRichObject;
    /// <summary>
    /// Re-entrancy guard, true only while Reformat is pushing selection state onto the toolbar, so
    /// handlers fired by that update do not write the same formatting back into the text.
    /// </summary>
    private bool fReformat = false;
    /// <summary>
    /// Static, so it is shared by every instance in the process: the next editor opened restores
    /// the expanded tree nodes of the last one closed.
    /// </summary>
    private static List<string> savedExpandedNodes;

    private System.ComponentModel.IContainer components = null;
    private ToolStrip toolStrip;
    private FRRichTextBox fRichTextBox;
    private ToolStripButton tsbOpen;
    private ToolStripButton tsbSave;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripButton tsbUndo;
    private ToolStripButton tsbRedo;
    private ToolStripFontComboBox fTsFontComboBox;
    private ToolStripFontSizeComboBox fSelectFontSize;
    private ToolStripButton tsbBold;
    private ToolStripButton tsbItalic;
    private ToolStripButton tsbUnderline;
    private ToolStripSeparator toolStripSeparator3;
    private ToolStripButton tsbFillLeft;
    private ToolStripButton tsbFillCenter;
    private ToolStripButton tsbFillRight;
    private ToolStripButton tsbFillJustify;
    private ToolStripSeparator toolStripSeparator4;
    private ToolStripButton tsbSubscript;
    private ToolStripButton tsbSuperscript;
    private ToolStripButton tsbBullet;
    private ToolStripColorButton tsbTextColor;
    private SplitContainer splitContainer;
    private DataTreeView dataTree;
    private ToolStripButton tsbOk;
    private ToolStripButton tsbCancel;
    private ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.Splitter splitter;
    private DescriptionControl descriptionControl;
    private ToolStripComboBox tsTextZoom;

    #region Private Methods

    /// <summary>
    /// Splits Brackets on a comma into open and close parts, so with "[,]" the item Customers.Name
    /// becomes "[Customers.Name]". When the caret is already inside a bracketed expression, it uses
    /// a pair of looked-up strings instead of the bracket characters.
    /// </summary>
    private string InsertInBrackets(string s)
    {
      string[] chars = FRichObject.Brackets.Split(',');
      if (IsCursorInBrackets(fRichTextBox.SelectionStart))
        return StringLookup.Get(5888) + s + StringLookup.Get(5930);
      else
        return chars[0] + s + chars[1];
    }

    /// <summary>
    /// Passes the whole text, both bracket parts and the caret index to CodeUtils.FindText and
    /// returns its answer unchanged.
    /// </summary>
    private bool IsCursorInBrackets(int index)
    {
      string[] chars = FRichObject.Brackets.Split(',');
      Code.FindTextArgs args = new Code.FindTextArgs
      {
        Text = fRichTextBox.Text,
        OpenBracket = chars[0],
        CloseBracket = chars[1],
        StartIndex = index
      };
      return Code.CodeUtils.FindText(args);
    }

    private void Reformat()
    {
      // Selection changes can arrive while an update is already in progress; returning here stops
      // the nested pass.
      if (fReformat)
        return;

      fReformat = true;

      // SelectionFont can be null, for example when the selection mixes fonts; the else branch
      // then shows a fixed fallback face and size instead, and the style buttons keep their
      // previous state.
      Font f = fRichTextBox.SelectionFont;
      if (f != null)
      {
        fTsFontComboBox.SelectedName = f.Name;
        fSelectFontSize.SelectedSize = f.Size;
        tsbBold.Checked = f.Bold;
        tsbItalic.Checked = f.Italic;
        tsbUnderline.Checked = f.Underline;
      }
      else
      {
        fTsFontComboBox.SelectedName = "Tahoma";
        fSelectFontSize.SelectedSize = 8.5f;
      }

      // Only one of the four alignment buttons can be checked, because each compares against the
      // same single Alignment value.
      TextAlign align = fRichTextBox.Alignment;
      tsbFillLeft.Checked = (align == TextAlign.Left);
      tsbFillCenter.Checked = (align == TextAlign.Center);
      tsbFillRight.Checked = (align == TextAlign.Right);
      tsbFillJustify.Checked = (align == TextAlign.Justify);
      tsbTextColor.SelectedColor = fRichTextBox.SelectionColor;

      // These offsets are the same -4 and 4 written by the subscript and superscript handlers, so
      // at most one of the two buttons shows as checked.
      tsbSubscript.Checked = fRichTextBox.SelectionCharOffset == -4;
      tsbSuperscript.Checked = fRichTextBox.SelectionCharOffset == 4;
      tsbBullet.Checked = fRichTextBox.SelectionBullet;

      // Reset even if nothing changed, otherwise every later toolbar handler would stay disabled.
      fReformat = false;
    }

    #endregion // Private Methods

    #region Event Handlers

    void BtnOk_Click(object sender, EventArgs e)
    {
      // Setting DialogResult closes the modal form, which leads to FormClosed and Done.
      DialogResult = DialogResult.OK;
    }

    void BtnCancel_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
    }

    private void TbOpen_Click(object sender, EventArgs e)
    {
      using (OpenFileDialog dlg = new OpenFileDialog())
      {
        dlg.Filter = Res.Get("ComponentsMisc,FRRichText,Filter");
        if (dlg.ShowDialog() == DialogResult.OK)
          fRichTextBox.LoadFile(dlg.FileName);
      }
    }

    private void TbSave_Click(object sender, EventArgs e)
    {
      using (SaveFileDialog dlg = new SaveFileDialog())
      {
        dlg.Filter = Res.Get("ComponentsMisc,FRRichText,Filter");
        dlg.DefaultExt = "rtf";
        if (dlg.ShowDialog() == DialogResult.OK)
          fRichTextBox.SaveFile(dlg.FileName);
      }
    }

    private void TbUndo_Click(object sender, EventArgs e)
    {
      fRichTextBox.Undo();
    }

    private void TbRedo_Click(object sender, EventArgs e)
    {
      fRichTextBox.Redo();
    }

    private void TsTextZoom_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Zoom items end in a one-character percent suffix: "150%" is cut to "150" and parsed,
      // giving a ZoomFactor of 1.5.
      string text = (string)tsTextZoom.SelectedItem;
      text = text.Substring(0, text.Length - 1);
      fRichTextBox.ZoomFactor = int.Parse(text) / 100f;
      fRichTextBox.Focus();
    }

    private void TsFont_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!fReformat)
      {
        fRichTextBox.SetSelectionFont(fTsFontComboBox.SelectedName);
        // Reformat runs after the change so that the size and style buttons show what the new font
        // actually produced.
        Reformat();
        fRichTextBox.Focus();
      }
    }

    private void FontSize_FontSizeChanged(object sender, EventArgs e)
    {
      if (!fReformat)
      {
        fRichTextBox.SetSelectionSize((int)fSelectFontSize.SelectedSize);
        fRichTextBox.Focus();
      }
    }

    private void TbBold_Click(object sender, EventArgs e)
    {
      if (!fReformat)
      {
        // The button has CheckOnClick, so Checked already holds the toggled value when this
        // handler runs.
        fRichTextBox.SetSelectionBold(tsbBold.Checked);
      }
    }

    private void TbItalic_Click(object sender, EventArgs e)
    {
      if (!fReformat)
        fRichTextBox.SetSelectionItalic(tsbItalic.Checked);
    }

    private void TbUnderline_Click(object sender, EventArgs e)
    {
      if (!fReformat)
        fRichTextBox.SetSelectionUnderline(tsbUnderline.Checked);
    }

    private void TbLeft_Click(object sender, EventArgs e)
    {
      if (!fReformat)
      {
        fRichTextBox.Alignment = TextAlign.Left;
        // The alignment buttons are not CheckOnClick; this Reformat is what checks the clicked
        // button and clears the other three.
        Reformat();
      }
    }

    private void TbCenter_Click(object sender, EventArgs e)
    {
      if (!fReformat)
      {
        fRichTextBox.Alignment = TextAlign.Center;
        Reformat();
      }
    }

    private void TbRight_Click(object sender, EventArgs e)
    {
      if (!fReformat)
      {
        fRichTextBox.Alignment = TextAlign.Right;
        Reformat();
      }
    }

    private void TbJustify_Click(object sender, EventArgs e)
    {
      if (!fReformat)
      {
        fRichTextBox.Alignment = TextAlign.Justify;
        Reformat();
      }
    }

    private void TbFontColor_DropDownItemClicked(object sender, EventArgs e)
    {
      if (!fReformat)
      {
        // Applies the button's DefaultColor, which LocalInitContent sets to black.
        fRichTextBox.SelectionColor = tsbTextColor.DefaultColor;
      }
    }

    private void TbSubscript_Click(object sender, EventArgs e)
    {
      if (!fReformat)
      {
        // A checked button sets an offset of -4 and an unchecked one 0. The Reformat that follows
        // clears the superscript button, since the offset can no longer be 4.
        fRichTextBox.SelectionCharOffset = tsbSubscript.Checked ? -4 : 0;
        Reformat();
      }
    }

    private void TbSuperscript_Click(object sender, EventArgs e)
    {
      if (!fReformat)
      {
        fRichTextBox.SelectionCharOffset = tsbSuperscript.Checked ? 4 : 0;
        Reformat();
      }
    }

    private void TbBullet_Click(object sender, EventArgs e)
    {
      if (!fReformat)
      {
        fRichTextBox.SelectionBullet = tsbBullet.Checked;
      }
    }

    private void RichTextBox_SelectionChanged(object sender, EventArgs e)
    {
      Reformat();
    }

    private void splitContainer_SplitterMoved(object sender, SplitterEventArgs e)
    {
      fRichTextBox.Focus();
    }

    private void dataTree_AfterSelect(object sender, TreeViewEventArgs e)
    {
      // The description panel and its splitter appear only for nodes whose Tag is a function
      // (MethodInfo) or a system variable.
      bool visible = dataTree.SelectedNode != null &&
        (dataTree.SelectedNode.Tag is System.Reflection.MethodInfo ||
        (dataTree.SelectedNode.Tag is Data.SystemVariable));

      splitter.Visible = visible;
      descriptionControl.Visible = visible;

      if (visible)
        descriptionControl.Assign(FRichObject.Report, dataTree.SelectedNode.Tag);
    }

    private void dataTree_ItemDrag(object sender, ItemDragEventArgs e)
    {
      // Selecting the dragged node first makes dataTree.SelectedItem refer to it;
      // DataTree_DragDrop later reads that same property.
      dataTree.SelectedNode = e.Item as TreeNode;
      // A node with an empty SelectedItem starts a drag with no allowed effect, so nothing can be
      // dropped.
      if (dataTree.SelectedItem != "")
      {
        dataTree.DoDragDrop(e.Item, DragDropEffects.Move);
      }
      else
        dataTree.DoDragDrop(e.Item, DragDropEffects.None);
    }

    private void DataTree_DragEnter(object sender, DragEventArgs e)
    {
      e.Effect = e.AllowedEffect;
    }

    private void DataTree_DragDrop(object sender, DragEventArgs e)
    {
      // Replaces whatever is selected in the text box, or inserts at the caret if nothing is
      // selected.
      fRichTextBox.SelectedText = InsertInBrackets(dataTree.SelectedItem);
      fRichTextBox.Focus();
    }

    private void dataTree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
    {
      if (dataTree.SelectedItem != "")
      {
        fRichTextBox.SelectedText = InsertInBrackets(dataTree.SelectedItem);
        fRichTextBox.Focus();
      }
    }

    private void RichEditorForm_Shown(object sender, EventArgs e)
    {
      Reformat();
    }

    private void RichEditorForm_FormClosing(object sender, FormClosingEventArgs e)
    {
    }

    private void RichEditorForm_FormClosed(object sender, FormClosedEventArgs e)
    {
      // FormClosed runs after DialogResult is final, so Done can decide whether to keep the edits.
      Done();
    }

    #endregion // Event Handlers

    private void LocalInit()
    {
      Text = Res.Get("ComponentsMisc,FRRichText,Text");
      // Undo and Redo take their tooltips from a different resource section than the rich-text
      // items below.
      MyRes res = new MyRes("ComponentsMisc");
      tsbUndo.ToolTipText = res.Get("FCTBGroup,Undo");
      tsbRedo.ToolTipText = res.Get("FCTBGroup,Redo");
      tsTextZoom.ToolTipText = Res.Get("ComponentsMisc,FRRichText,Zoom");

      res = new MyRes("ComponentsMisc,FRRichText");
      fTsFontComboBox.ToolTipText = res.Get("Font");
      fSelectFontSize.ToolTipText = res.Get("FbSelectFontSize");
      tsbBold.ToolTipText = res.Get("Bold");
      tsbItalic.ToolTipText = res.Get("Italic");
      tsbUnderline.ToolTipText = res.Get("Underline");
      tsbFillLeft.ToolTipText = res.Get("FillLeft");
      tsbFillCenter.ToolTipText = res.Get("FillCenter");
      tsbFillRight.ToolTipText = res.Get("FillRight");
      tsbFillJustify.ToolTipText = res.Get("FillJustify");
      tsbTextColor.ToolTipText = res.Get("TextColor");

      res = new MyRes("ComponentsMisc,FRRichText");
      tsbOk.ToolTipText = Res.Get("Buttons,OK");
      tsbCancel.ToolTipText = Res.Get("Buttons,Cancel");

      tsbOpen.ToolTipText = res.Get("Open");
      tsbSave.ToolTipText = res.Get("Save");
      tsbSubscript.ToolTipText = res.Get("FbSubscript");
      tsbSuperscript.ToolTipText = res.Get("FbSuperscript");
      tsbBullet.ToolTipText = res.Get("FbBullet");

      tsbOk.Image = Res.GetImage(210);
      tsbCancel.Image = Res.GetImage(212);
      tsbOpen.Image = Res.GetImage(1);
      tsbSave.Image = Res.GetImage(2);
      tsbUndo.Image = Res.GetImage(8);
      tsbRedo.Image = Res.GetImage(9);
      tsbBold.Image = Res.GetImage(20);
      tsbItalic.Image = Res.GetImage(21);
      tsbUnderline.Image = Res.GetImage(22);
      tsbFillLeft.Image = Res.GetImage(25);
      tsbFillCenter.Image = Res.GetImage(26);
      tsbFillRight.Image = Res.GetImage(27);
      tsbFillJustify.Image = Res.GetImage(28);
      tsbSubscript.Image = Res.GetImage(171);
      tsbSuperscript.Image = Res.GetImage(172);
      tsbBullet.Image = Res.GetImage(170);

      tsbTextColor.ImageIndex = 23;
    }

    private void LocalInitContent()
    { 
      // Both font combo boxes are given the toolbar's font so their text matches the rest of the
      // strip.
      toolStrip.Font = DrawUtils.DefaultReportFont;
      fTsFontComboBox.Font = toolStrip.Font;
      fSelectFontSize.Font = toolStrip.Font;

      tsbTextColor.DefaultColor = Color.Black;

      toolStrip.Renderer = Config.DesignerSettings.ToolStripRenderer;

      // The data tree must be built from the report dictionary before the saved expansion state is
      // applied to its nodes.
      dataTree.CreateNodes(FRichObject.Report.Dictionary);

      if (savedExpandedNodes != null)
        dataTree.ExpandedNodes = savedExpandedNodes;

      // Text that starts with the RTF header is loaded as RTF; anything else, including null, goes
      // in as plain text.
      if (FRichObject.Text != null && FRichObject.Text.StartsWith(@"{\rtf"))
        fRichTextBox.Rtf = FRichObject.Text;
      else
        fRichTextBox.Text = FRichObject.Text;

      // For an empty document, selecting all and setting the designer's default font makes the
      // first typed text use that font.
      if (fRichTextBox.TextLength == 0)
      {
        fRichTextBox.SelectAll();
        fRichTextBox.SelectionFont = Config.DesignerSettings.DefaultFont;
      }
      // Loading the content counts as a modification, so the flag is cleared to show only the
      // user's own edits.
      fRichTextBox.Modified = false;

      // Drops onto the text box are routed to the same handlers that insert bracketed data-tree
      // items.
      fRichTextBox.AllowDrop = true;
      fRichTextBox.DragEnter += new DragEventHandler(DataTree_DragEnter);
      fRichTextBox.DragDrop += new DragEventHandler(DataTree_DragDrop);

      Config.RestoreFormState(this);

      XmlItem xi = Config.Root.FindItem("Designer").FindItem("RichEditorForm");
      string value = xi.GetProp("SplitterDistance");
      // An empty property means nothing has been saved yet, and the layout keeps the sizes set in
      // InitializeComponent.
      if (value != "")
        splitContainer.SplitterDistance = int.Parse(value);

      value = xi.GetProp("FormatZOrder");
      if (value != "")
        descriptionControl.Height = int.Parse(value);

      value = xi.GetProp("Scale");
      if (value == "")
        value = "100%";
      // Selecting the zoom item fires TsTextZoom_SelectedIndexChanged, which applies the saved
      // scale to the text box at once.
      tsTextZoom.SelectedIndex = tsTextZoom.Items.IndexOf(value);
    }

    private void Done()
    {
      // Cancel or closing the window leaves the report object's text untouched; only an OK result
      // copies the editor's RTF back.
      if (DialogResult == DialogResult.OK)
        FRichObject.Text = fRichTextBox.Rtf;
      // These writes are the counterpart of the reads in LocalInitContent and use the same
      // property names, so a renamed key must change in both places.
      savedExpandedNodes = dataTree.ExpandedNodes;

      // Save the form state
      Config.SaveFormState(this);
      XmlItem xi = Config.Root.FindItem("Designer").FindItem("RichEditorForm");
      xi.SetProp("SplitterDistance", splitContainer.SplitterDistance.ToString());
      xi.SetProp("FormatZOrder", descriptionControl.Height.ToString());
      xi.SetProp("Scale", tsTextZoom.SelectedItem.ToString());
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Creates and wires the controls. The style, subscript, superscript and bullet buttons use
    /// CheckOnClick, so their Click handlers read the already-toggled state. The description panel
    /// and its splitter start hidden until dataTree_AfterSelect shows them.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RichEditorForm));
      this.toolStrip = new ToolStrip();
      this.tsbOk = new ToolStripButton();
      this.tsbCancel = new ToolStripButton();
      this.toolStripSeparator1 = new ToolStripSeparator();
      this.tsbOpen = new ToolStripButton();
      this.tsbSave = new ToolStripButton();
      this.tsbUndo = new ToolStripButton();
      this.tsbRedo = new ToolStripButton();
      this.tsTextZoom = new ToolStripComboBox();
      this.toolStripSeparator2 = new ToolStripSeparator();
      this.fTsFontComboBox = new ToolStripFontComboBox();
      this.fSelectFontSize = new ToolStripFontSizeComboBox();
      this.tsbBold = new ToolStripButton();
      this.tsbItalic = new ToolStripButton();
      this.tsbUnderline = new ToolStripButton();
      this.toolStripSeparator3 = new ToolStripSeparator();
      this.tsbFillLeft = new ToolStripButton();
      this.tsbFillCenter = new ToolStripButton();
      this.tsbFillRight = new ToolStripButton();
      this.tsbFillJustify = new ToolStripButton();
      this.toolStripSeparator4 = new ToolStripSeparator();
      this.tsbTextColor = new ToolStripColorButton();
      this.tsbSubscript = new ToolStripButton();
      this.tsbSuperscript = new ToolStripButton();
      this.tsbBullet = new ToolStripButton();
      this.splitContainer = new SplitContainer();
      this.fRichTextBox = new FRRichTextBox();
      this.dataTree = new DataTreeView();
      this.splitter = new System.Windows.Forms.Splitter();
      this.descriptionControl = new DescriptionControl();
      this.toolStrip.SuspendLayout();
      this.splitContainer.Panel1.SuspendLayout();
      this.splitContainer.Panel2.SuspendLayout();
      this.splitContainer.SuspendLayout();
      this.SuspendLayout();
      // 
      // toolStrip
      // 
      this.toolStrip.Items.AddRange(new ToolStripItem[] {
        this.tsbOk,
        this.tsbCancel,
        this.toolStripSeparator1,
        this.tsbOpen,
        this.tsbSave,
        this.tsbUndo,
        this.tsbRedo,
        this.tsTextZoom,
        this.toolStripSeparator2,
        this.fTsFontComboBox,
        this.fSelectFontSize,
        this.tsbBold,
        this.tsbItalic,
        this.tsbUnderline,
        this.toolStripSeparator3,
        this.tsbFillLeft,
        this.tsbFillCenter,
        this.tsbFillRight,
        this.tsbFillJustify,
        this.toolStripSeparator4,
        this.tsbTextColor,
        this.tsbSubscript,
        this.tsbSuperscript,
        this.tsbBullet});
      this.toolStrip.Location = new Point(0, 0);
      this.toolStrip.Name = StringLookup.Get(189187);
      this.toolStrip.Size = new Size(764, 25);
      this.toolStrip.TabIndex = 0;
      this.toolStrip.Text = StringLookup.Get(189194);
      // 
      // tsbOk
      // 
      this.tsbOk.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.tsbOk.Image = (Image)resources.GetObject(StringLookup.Get(198259));
      this.tsbOk.ImageTransparentColor = Color.Magenta;
      this.tsbOk.Name = StringLookup.Get(16562);
      this.tsbOk.Size = new Size(23, 22);
      this.tsbOk.Click += new EventHandler(this.BtnOk_Click);
      // 
      // tsbCancel
      // 
      this.tsbCancel.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.tsbCancel.Image = (Image)resources.GetObject(StringLookup.Get(198282));
      this.tsbCancel.ImageTransparentColor = Color.Magenta;
      this.tsbCancel.Name = StringLookup.Get(16578);
      this.tsbCancel.Size = new Size(23, 22);
      this.tsbCancel.Click += new EventHandler(this.BtnCancel_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = StringLookup.Get(161681);
      this.toolStripSeparator1.Size = new Size(6, 25);
      // 
      // tsbOpen
      // 
      this.tsbOpen.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.tsbOpen.Image = (Image)resources.GetObject(StringLookup.Get(198313));
      this.tsbOpen.ImageTransparentColor = Color.Magenta;
      this.tsbOpen.Name = StringLookup.Get(198340);
      this.tsbOpen.Size = new Size(23, 22);
      this.tsbOpen.Click += new EventHandler(this.TbOpen_Click);
      // 
      // tsbSave
      // 
      this.tsbSave.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.tsbSave.Image = (Image)resources.GetObject(StringLookup.Get(198355));
      this.tsbSave.ImageTransparentColor = Color.Magenta;
      this.tsbSave.Name = StringLookup.Get(161666);
      this.tsbSave.Size = new Size(23, 22);
      this.tsbSave.Click += new EventHandler(this.TbSave_Click);
      // 
      // tsbUndo
      // 
      this.tsbUndo.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.tsbUndo.Image = (Image)resources.GetObject(StringLookup.Get(198382));
      this.tsbUndo.ImageTransparentColor = Color.Magenta;
      this.tsbUndo.Name = StringLookup.Get(198409);
      this.tsbUndo.Size = new Size(23, 22);
      this.tsbUndo.Click += new EventHandler(this.TbUndo_Click);
      // 
      // tsbRedo
      // 
      this.tsbRedo.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.tsbRedo.Image = (Image)resources.GetObject(StringLookup.Get(198424));
      this.tsbRedo.ImageTransparentColor = Color.Magenta;
      this.tsbRedo.Name = StringLookup.Get(198451);
      this.tsbRedo.Size = new Size(23, 22);
      this.tsbRedo.Click += new EventHandler(this.TbRedo_Click);
      // 
      // tsTextZoom
      // 
      this.tsTextZoom.AutoSize = false;
      this.tsTextZoom.DropDownStyle = ComboBoxStyle.DropDownList;
      this.tsTextZoom.Items.AddRange(new object[] {
        StringLookup.Get(198466),
        StringLookup.Get(198473),
        StringLookup.Get(198480),
        "100%",
        StringLookup.Get(198487),
        StringLookup.Get(198496)});
      this.tsTextZoom.Name = StringLookup.Get(198505);
      this.tsTextZoom.Size = new Size(60, 21);
      this.tsTextZoom.SelectedIndexChanged += new EventHandler(this.TsTextZoom_SelectedIndexChanged);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = StringLookup.Get(171739);
      this.toolStripSeparator2.Size = new Size(6, 25);
      // 
      // fTsFontComboBox
      // 
      this.fTsFontComboBox.AutoSize = false;
      this.fTsFontComboBox.DropDownHeight = 302;
      this.fTsFontComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
      this.fTsFontComboBox.DropDownWidth = 270;
      this.fTsFontComboBox.IntegralHeight = false;
      this.fTsFontComboBox.Name = StringLookup.Get(198520);
      this.fTsFontComboBox.Size = new Size(131, 25);
      this.fTsFontComboBox.FontSelected += new EventHandler(this.TsFont_SelectedIndexChanged);
      // 
      // fSelectFontSize
      // 
      this.fSelectFontSize.AutoSize = false;
      this.fSelectFontSize.Name = StringLookup.Get(198543);
      this.fSelectFontSize.Size = new Size(40, 25);
      this.fSelectFontSize.Text = StringLookup.Get(4421);
      this.fSelectFontSize.SizeSelected += new EventHandler(this.FontSize_FontSizeChanged);
      // 
      // tsbBold
      // 
      this.tsbBold.CheckOnClick = true;
      this.tsbBold.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.tsbBold.Image = (Image)resources.GetObject(StringLookup.Get(198566));
      this.tsbBold.ImageTransparentColor = Color.Magenta;
      this.tsbBold.Name = StringLookup.Get(198593);
      this.tsbBold.Size = new Size(23, 22);
      this.tsbBold.Click += new EventHandler(this.TbBold_Click);
      // 
      // tsbItalic
      // 
      this.tsbItalic.CheckOnClick = true;
      this.tsbItalic.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.tsbItalic.Image = (Image)resources.GetObject(StringLookup.Get(198608));
      this.tsbItalic.ImageTransparentColor = Color.Magenta;
      this.tsbItalic.Name = StringLookup.Get(198639);
      this.tsbItalic.Size = new Size(23, 22);
      this.tsbItalic.Click += new EventHandler(this.TbItalic_Click);
      // 
      // tsbUnderline
      // 
      this.tsbUnderline.CheckOnClick = true;
      this.tsbUnderline.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.tsbUnderline.Image = (Image)resources.GetObject(StringLookup.Get(198658));
      this.tsbUnderline.ImageTransparentColor = Color.Magenta;
      this.tsbUnderline.Name = StringLookup.Get(198695);
      this.tsbUnderline.Size = new Size(23, 22);
      this.tsbUnderline.Click += new EventHandler(this.TbUnderline_Click);
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = StringLookup.Get(198720);
      this.toolStripSeparator3.Size = new Size(6, 25);
      // 
      // tsbFillLeft
      // 
      this.tsbFillLeft.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.tsbFillLeft.Image = (Image)resources.GetObject(StringLookup.Get(198729));
      this.tsbFillLeft.ImageTransparentColor = Color.Magenta;
      this.tsbFillLeft.Name = StringLookup.Get(198766);
      this.tsbFillLeft.Size = new Size(23, 22);
      this.tsbFillLeft.Click += new EventHandler(this.TbLeft_Click);
      // 
      // tsbFillCenter
      // 
      this.tsbFillCenter.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.tsbFillCenter.Image = (Image)resources.GetObject(StringLookup.Get(198791));
      this.tsbFillCenter.ImageTransparentColor = Color.Magenta;
      this.tsbFillCenter.Name = StringLookup.Get(198832);
      this.tsbFillCenter.Size = new Size(23, 22);
      this.tsbFillCenter.Click += new EventHandler(this.TbCenter_Click);
      // 
      // tsbFillRight
      // 
      this.tsbFillRight.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.tsbFillRight.Image = (Image)resources.GetObject(StringLookup.Get(198861));
      this.tsbFillRight.ImageTransparentColor = Color.Magenta;
      this.tsbFillRight.Name = StringLookup.Get(198900);
      this.tsbFillRight.Size = new Size(23, 22);
      this.tsbFillRight.Click += new EventHandler(this.TbRight_Click);
      // 
      // tsbFillJustify
      // 
      this.tsbFillJustify.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.tsbFillJustify.Image = (Image)resources.GetObject(StringLookup.Get(198927));
      this.tsbFillJustify.ImageTransparentColor = Color.Magenta;
      this.tsbFillJustify.Name = StringLookup.Get(198970);
      this.tsbFillJustify.Size = new Size(23, 22);
      this.tsbFillJustify.Click += new EventHandler(this.TbJustify_Click);
      // 
      // toolStripSeparator4
      // 
      this.toolStripSeparator4.Name = StringLookup.Get(199001);
      this.toolStripSeparator4.Size = new Size(6, 25);
      // 
      // tsbTextColor
      // 
      this.tsbTextColor.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.tsbTextColor.Image = (Image)resources.GetObject(StringLookup.Get(199010));
      this.tsbTextColor.ImageTransparentColor = Color.Magenta;
      this.tsbTextColor.Name = StringLookup.Get(199039);
      this.tsbTextColor.Size = new Size(32, 22);
      this.tsbTextColor.Text = StringLookup.Get(199056);
      this.tsbTextColor.ButtonClick += new EventHandler(this.TbFontColor_DropDownItemClicked);
      // 
      // tsbSubscript
      // 
      this.tsbSubscript.CheckOnClick = true;
      this.tsbSubscript.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.tsbSubscript.Image = (Image)resources.GetObject(StringLookup.Get(199099));
      this.tsbSubscript.ImageTransparentColor = Color.Magenta;
      this.tsbSubscript.Name = StringLookup.Get(199136);
      this.tsbSubscript.Size = new Size(23, 22);
      this.tsbSubscript.Click += new EventHandler(this.TbSubscript_Click);
      // 
      // tsbSuperscript
      // 
      this.tsbSuperscript.CheckOnClick = true;
      this.tsbSuperscript.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.tsbSuperscript.Image = (Image)resources.GetObject(StringLookup.Get(199161));
      this.tsbSuperscript.ImageTransparentColor = Color.Magenta;
      this.tsbSuperscript.Name = StringLookup.Get(199202);
      this.tsbSuperscript.Size = new Size(23, 22);
      this.tsbSuperscript.Click += new EventHandler(this.TbSuperscript_Click);
      // 
      // tsbBullet
      // 
      this.tsbBullet.CheckOnClick = true;
      this.tsbBullet.DisplayStyle = ToolStripItemDisplayStyle.Image;
      this.tsbBullet.Image = (Image)resources.GetObject(StringLookup.Get(199231));
      this.tsbBullet.ImageTransparentColor = Color.Magenta;
      this.tsbBullet.Name = StringLookup.Get(199264);
      this.tsbBullet.Size = new Size(23, 22);
      this.tsbBullet.Click += new EventHandler(this.TbBullet_Click);
      // 
      // splitContainer
      // 
      this.splitContainer.Dock = DockStyle.Fill;
      this.splitContainer.FixedPanel = FixedPanel.Panel2;
      this.splitContainer.Location = new Point(0, 25);
      this.splitContainer.Name = StringLookup.Get(177013);
      this.splitContainer.Panel1.Controls.Add(this.fRichTextBox);
      this.splitContainer.Panel2.Controls.Add(this.dataTree);
      this.splitContainer.Panel2.Controls.Add(this.splitter);
      this.splitContainer.Panel2.Controls.Add(this.descriptionControl);
      this.splitContainer.Size = new Size(764, 284);
      this.splitContainer.SplitterDistance = 591;
      this.splitContainer.TabIndex = 2;
      this.splitContainer.SplitterMoved += new SplitterEventHandler(this.splitContainer_SplitterMoved);
      // 
      // fRichTextBox
      // 
      this.fRichTextBox.AcceptsTab = true;
      this.fRichTextBox.BorderStyle = BorderStyle.None;
      this.fRichTextBox.BulletIndent = 4;
      this.fRichTextBox.DetectUrls = false;
      this.fRichTextBox.Dock = DockStyle.Fill;
      this.fRichTextBox.HideSelection = false;
      this.fRichTextBox.Location = new Point(0, 0);
      this.fRichTextBox.Name = StringLookup.Get(199285);
      this.fRichTextBox.Size = new Size(591, 284);
      this.fRichTextBox.TabIndex = 1;
      this.fRichTextBox.Text = "";
      this.fRichTextBox.SelectionChanged += new EventHandler(this.RichTextBox_SelectionChanged);
      // 
      // dataTree
      // 
      this.dataTree.AllowDrop = true;
      this.dataTree.BorderStyle = BorderStyle.None;
      this.dataTree.Dock = DockStyle.Fill;
      this.dataTree.ExpandedNodes = (List<string>)resources.GetObject(StringLookup.Get(177057));
      this.dataTree.ImageIndex = 0;
      this.dataTree.Location = new Point(0, 0);
      this.dataTree.Name = StringLookup.Get(177098);
      this.dataTree.SelectedImageIndex = 0;
      this.dataTree.ShowColumns = true;
      this.dataTree.ShowDataSources = true;
      this.dataTree.ShowDialogs = true;
      this.dataTree.ShowEnabledOnly = true;
      this.dataTree.ShowFunctions = true;
      this.dataTree.ShowNone = false;
      this.dataTree.ShowParameters = true;
      this.dataTree.ShowRelations = true;
      this.dataTree.ShowTotals = true;
      this.dataTree.ShowVariables = true;
      this.dataTree.Size = new Size(169, 205);
      this.dataTree.TabIndex = 1;
      this.dataTree.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.dataTree_NodeMouseDoubleClick);
      this.dataTree.AfterSelect += new TreeViewEventHandler(this.dataTree_AfterSelect);
      this.dataTree.ItemDrag += new ItemDragEventHandler(this.dataTree_ItemDrag);
      // 
      // splitter
      // 
      this.splitter.Dock = DockStyle.Bottom;
      this.splitter.Location = new Point(0, 205);
      this.splitter.Name = StringLookup.Get(177111);
      this.splitter.Size = new Size(169, 3);
      this.splitter.TabIndex = 3;
      this.splitter.TabStop = false;
      this.splitter.Visible = false;
      // 
      // descriptionControl
      // 
      this.descriptionControl.AutoScroll = true;
      this.descriptionControl.BackColor = SystemColors.Window;
      this.descriptionControl.Dock = DockStyle.Bottom;
      this.descriptionControl.Location = new Point(0, 208);
      this.descriptionControl.Name = StringLookup.Get(177150);
      this.descriptionControl.Size = new Size(169, 76);
      this.descriptionControl.TabIndex = 2;
      this.descriptionControl.Visible = false;
      // 
      // RichEditorForm
      // 
      this.AutoScaleDimensions = new SizeF(96F, 96F);
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.BackColor = SystemColors.Control;
      this.ClientSize = new Size(764, 309);
      this.Controls.Add(this.splitContainer);
      this.Controls.Add(this.toolStrip);
      this.Font = new Font(StringLookup.Get(16610), 8F);
      this.MinimizeBox = false;
      this.Name = "RichEditorForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.Manual;
      this.Text = StringLookup.Get(199300);
      this.Shown += new EventHandler(this.RichEditorForm_Shown);
      this.FormClosed += new FormClosedEventHandler(this.RichEditorForm_FormClosed);
      this.FormClosing += new FormClosingEventHandler(this.RichEditorForm_FormClosing);
      this.toolStrip.ResumeLayout(false);
      this.toolStrip.PerformLayout();
      this.splitContainer.Panel1.ResumeLayout(false);
      this.splitContainer.Panel2.ResumeLayout(false);
      this.splitContainer.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// InitializeComponent must run before both init methods, which configure its controls.
    /// LocalInitContent also needs FRichObject set first.
    /// </summary>
    public RichEditorForm(RichObject richObject)
    {
      FRichObject = richObject;
      InitializeComponent();
      LocalInit();
      LocalInitContent();
    }
  }
}
