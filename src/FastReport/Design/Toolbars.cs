using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FastReport.DevComponents.DotNetBar;
using FastReport.Utils;

namespace FastReport.Design
{
  /// <summary>
  /// The base class of the designer's toolbars.
  /// </summary>
  [ToolboxItem(false)]
  public class ToolbarBase : Bar, IDesignerPlugin
  {
    private Designer designer;

    /// <summary>The help button at the end of the toolbar; shown when there is a help file.</summary>
    public ButtonItem HelpButton;

    /// <summary>Gets the designer.</summary>
    public Designer Designer
    {
      get { return designer; }
    }

    /// <inheritdoc/>
    public string PluginName
    {
      get { return Name; }
    }

    /// <summary>Creates a button with the given name, image and click handler.</summary>
    public ButtonItem CreateButton(string name, Image image, EventHandler click)
    {
      ButtonItem item = new ButtonItem();
      item.Name = name;
      item.Image = image;
      if (click != null)
        item.Click += click;
      return item;
    }

    /// <summary>Sets the tooltip of an item.</summary>
    public void SetToolTip(BaseItem item, string text)
    {
      item.Tooltip = text;
    }

    /// <summary>Sets the tooltip of a button.</summary>
    public void InitButton(ButtonItem button, string text)
    {
      button.Tooltip = text;
    }

    /// <summary>Sets the text (shown next to the image) and the tooltip of a button.</summary>
    public void SetItemText(ButtonItem button, string text)
    {
      button.Text = text;
      button.Tooltip = text;
    }

    /// <inheritdoc/>
    public virtual void SaveState()
    {
    }

    /// <inheritdoc/>
    public virtual void RestoreState()
    {
    }

    /// <inheritdoc/>
    public virtual void SelectionChanged()
    {
    }

    /// <inheritdoc/>
    public virtual void UpdateContent()
    {
      HelpButton.Visible = designer.cmdHelpContents.Enabled;
    }

    /// <inheritdoc/>
    public virtual void Lock()
    {
    }

    /// <inheritdoc/>
    public virtual void Unlock()
    {
      UpdateContent();
    }

    /// <inheritdoc/>
    public virtual void Localize()
    {
      HelpButton.Tooltip = Res.Get("Designer,Menu,Help,Contents");
    }

    /// <inheritdoc/>
    public virtual DesignerOptionsPage GetOptionsPage()
    {
      return null;
    }

    /// <inheritdoc/>
    public virtual void UpdateUIStyle()
    {
      Style = UIStyleUtils.GetDotNetBarStyle(designer.UIStyle);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ToolbarBase"/> class.
    /// </summary>
    public ToolbarBase(Designer designer)
    {
      this.designer = designer;
      Font = DrawUtils.DefaultFont;
      HelpButton = CreateButton("Help", Res.GetImage(90), designer.cmdHelpContents.Invoke);
      HelpButton.BeginGroup = true;
      HelpButton.Visible = false;
    }
  }
}

namespace FastReport.Design.StandardDesigner
{
  /// <summary>
  /// The border toolbar: border lines, color, width and style, and the fill color of the selected report components.
  /// </summary>
  internal class BorderToolbar : ToolbarBase
  {
    public ButtonItem TopLineButton;
    public ButtonItem BottomLineButton;
    public ButtonItem LeftLineButton;
    public ButtonItem RightLineButton;
    public ButtonItem AllLinesButton;
    public ButtonItem NoLinesButton;
    public ButtonItem FillColorButton;
    public ButtonItem LineColorButton;
    public ButtonItem LineWidthButton;
    public ButtonItem LineStyleButton;

    private void UpdateControls()
    {
      bool enabled = Designer.SelectedReportComponents.Enabled;
      foreach (ButtonItem item in new ButtonItem[] { TopLineButton, BottomLineButton, LeftLineButton, RightLineButton,
        AllLinesButton, NoLinesButton, FillColorButton, LineColorButton, LineWidthButton, LineStyleButton })
        item.Enabled = enabled;
      ReportComponentBase first = Designer.SelectedReportComponents.First;
      BorderLines lines = first != null ? first.Border.Lines : BorderLines.None;
      TopLineButton.Checked = enabled && (lines & BorderLines.Top) != 0;
      BottomLineButton.Checked = enabled && (lines & BorderLines.Bottom) != 0;
      LeftLineButton.Checked = enabled && (lines & BorderLines.Left) != 0;
      RightLineButton.Checked = enabled && (lines & BorderLines.Right) != 0;
    }

    private void ToggleLine(ButtonItem button, BorderLines line)
    {
      button.Checked = !button.Checked;
      Designer.SelectedReportComponents.ToggleBorderLine(line, button.Checked);
    }

    private Color AskColor(Color color)
    {
      using (ColorDialog dialog = new ColorDialog())
      {
        dialog.Color = color;
        return dialog.ShowDialog() == DialogResult.OK ? dialog.Color : Color.Empty;
      }
    }

    private void FillColor_Click(object sender, EventArgs e)
    {
      ReportComponentBase first = Designer.SelectedReportComponents.First;
      Color color = AskColor(first.Fill is SolidFill ? (first.Fill as SolidFill).Color : Color.Transparent);
      if (color != Color.Empty)
        Designer.SelectedReportComponents.SetColor(color);
    }

    private void LineColor_Click(object sender, EventArgs e)
    {
      Color color = AskColor(Designer.SelectedReportComponents.First.Border.Color);
      if (color != Color.Empty)
        Designer.SelectedReportComponents.SetBorderColor(color);
    }

    private void LineWidth_Click(object sender, EventArgs e)
    {
      Designer.SelectedReportComponents.SetBorderWidth((float)(sender as ButtonItem).Tag);
    }

    private void LineStyle_Click(object sender, EventArgs e)
    {
      Designer.SelectedReportComponents.SetBorderStyle((LineStyle)(sender as ButtonItem).Tag);
    }

    // one sub-item a value, the value kept in its Tag
    private void AddSubItems(ButtonItem button, System.Collections.IEnumerable values, EventHandler click)
    {
      foreach (object value in values)
      {
        ButtonItem item = CreateButton("", null, click);
        item.Text = value.ToString();
        item.Tag = value;
        button.SubItems.Add(item);
      }
    }

    public override void SelectionChanged()
    {
      base.SelectionChanged();
      UpdateControls();
    }

    public override void UpdateContent()
    {
      base.UpdateContent();
      UpdateControls();
    }

    public override void Localize()
    {
      base.Localize();
      MyRes res = new MyRes("Designer,Toolbar,Border");
      Text = res.Get("");
      SetToolTip(TopLineButton, res.Get("Top"));
      SetToolTip(BottomLineButton, res.Get("Bottom"));
      SetToolTip(LeftLineButton, res.Get("Left"));
      SetToolTip(RightLineButton, res.Get("Right"));
      SetToolTip(AllLinesButton, res.Get("All"));
      SetToolTip(NoLinesButton, res.Get("None"));
      SetToolTip(FillColorButton, res.Get("FillColor"));
      SetToolTip(LineColorButton, res.Get("LineColor"));
      SetToolTip(LineWidthButton, res.Get("Width"));
      SetToolTip(LineStyleButton, res.Get("Style"));
    }

    public BorderToolbar(Designer designer) : base(designer)
    {
      Name = "BorderToolbar";
      TopLineButton = CreateButton("Top", Res.GetImage(32), (s, e) => ToggleLine(TopLineButton, BorderLines.Top));
      BottomLineButton = CreateButton("Bottom", Res.GetImage(33), (s, e) => ToggleLine(BottomLineButton, BorderLines.Bottom));
      LeftLineButton = CreateButton("Left", Res.GetImage(34), (s, e) => ToggleLine(LeftLineButton, BorderLines.Left));
      RightLineButton = CreateButton("Right", Res.GetImage(35), (s, e) => ToggleLine(RightLineButton, BorderLines.Right));
      AllLinesButton = CreateButton("All", Res.GetImage(36), (s, e) => Designer.SelectedReportComponents.SetBorderLines(BorderLines.All));
      NoLinesButton = CreateButton("None", Res.GetImage(37), (s, e) => Designer.SelectedReportComponents.SetBorderLines(BorderLines.None));
      FillColorButton = CreateButton("FillColor", Res.GetImage(38), FillColor_Click);
      FillColorButton.BeginGroup = true;
      LineColorButton = CreateButton("LineColor", Res.GetImage(39), LineColor_Click);
      LineWidthButton = CreateButton("LineWidth", Res.GetImage(71), null);
      AddSubItems(LineWidthButton, new float[] { 0.25f, 0.5f, 1, 1.5f, 2, 3, 4, 5 }, LineWidth_Click);
      LineStyleButton = CreateButton("LineStyle", Res.GetImage(85), null);
      AddSubItems(LineStyleButton, new LineStyle[] { LineStyle.Solid, LineStyle.Dash, LineStyle.Dot, LineStyle.DashDot, LineStyle.DashDotDot, LineStyle.Double }, LineStyle_Click);
      Items.AddRange(new BaseItem[] { TopLineButton, BottomLineButton, LeftLineButton, RightLineButton, AllLinesButton, NoLinesButton,
        FillColorButton, LineColorButton, LineWidthButton, LineStyleButton, HelpButton });
      Localize();
    }
  }

  /// <summary>
  /// The status bar: the mouse location, the size and the name of the selected object.
  /// </summary>
  internal class DesignerStatusBar : StatusStrip, IDesignerPlugin
  {
    private Designer designer;
    private ToolStripStatusLabel locationLabel;
    private ToolStripStatusLabel sizeLabel;
    private ToolStripStatusLabel textLabel;

    public string PluginName
    {
      get { return Name; }
    }

    public void UpdateLocationAndSize(string location, string size)
    {
      locationLabel.Text = location;
      sizeLabel.Text = size;
    }

    public void UpdateText(string text)
    {
      textLabel.Text = text;
    }

    public void SaveState()
    {
    }

    public void RestoreState()
    {
    }

    public void SelectionChanged()
    {
      UpdateContent();
    }

    public void UpdateContent()
    {
      Base obj = designer.SelectedObjects.First;
      textLabel.Text = obj != null ? obj.Name : "";
    }

    public void Lock()
    {
    }

    public void Unlock()
    {
    }

    public void Localize()
    {
    }

    public DesignerOptionsPage GetOptionsPage()
    {
      return null;
    }

    public void UpdateUIStyle()
    {
    }

    public DesignerStatusBar(Designer designer)
    {
      this.designer = designer;
      Name = "StatusBar";
      Font = DrawUtils.DefaultFont;
      locationLabel = new ToolStripStatusLabel();
      locationLabel.AutoSize = false;
      locationLabel.Width = 140;
      locationLabel.TextAlign = ContentAlignment.MiddleLeft;
      sizeLabel = new ToolStripStatusLabel();
      sizeLabel.AutoSize = false;
      sizeLabel.Width = 140;
      sizeLabel.TextAlign = ContentAlignment.MiddleLeft;
      textLabel = new ToolStripStatusLabel();
      textLabel.Spring = true;
      textLabel.TextAlign = ContentAlignment.MiddleLeft;
      Items.AddRange(new ToolStripItem[] { locationLabel, sizeLabel, textLabel });
      Dock = DockStyle.Bottom;
      designer.Controls.Add(this);
    }
  }

  /// <summary>
  /// The drop-down of the undo button: the actions that can be undone, the latest first; a click undoes up to it.
  /// </summary>
  internal class UndoDropDown
  {
    protected Designer designer;
    protected ButtonItem button;

    protected virtual string[] GetNames()
    {
      return designer.ActiveReportTab == null ? new string[0] : designer.ActiveReportTab.UndoRedo.UndoNames;
    }

    protected virtual void Execute(int count)
    {
      designer.cmdUndo.Undo(count);
    }

    private void button_PopupOpen(object sender, PopupOpenEventArgs e)
    {
      button.SubItems.Clear();
      string[] names = GetNames();
      for (int i = 0; i < names.Length; i++)
      {
        ButtonItem item = new ButtonItem();
        item.Text = Res.StringExists("Designer,UndoRedo," + names[i]) ? Res.Get("Designer,UndoRedo," + names[i]) : names[i];
        item.Tag = i + 1;
        item.Click += (s, a) => Execute((int)(s as ButtonItem).Tag);
        button.SubItems.Add(item);
      }
    }

    public UndoDropDown(Designer designer, ButtonItem button)
    {
      this.designer = designer;
      this.button = button;
      // an item to open the list with; the list is built each time it opens
      button.SubItems.Add(new ButtonItem());
      button.PopupOpen += button_PopupOpen;
    }
  }

  /// <summary>
  /// The drop-down of the redo button.
  /// </summary>
  internal class RedoDropDown : UndoDropDown
  {
    protected override string[] GetNames()
    {
      return designer.ActiveReportTab == null ? new string[0] : designer.ActiveReportTab.UndoRedo.RedoNames;
    }

    protected override void Execute(int count)
    {
      designer.cmdRedo.Redo(count);
    }

    public RedoDropDown(Designer designer, ButtonItem button) : base(designer, button)
    {
    }
  }
}

namespace FastReport.Design.ToolWindows
{
  /// <summary>
  /// The base class of the tool windows: panels docked at the right of the designer.
  /// </summary>
  [ToolboxItem(false)]
  public class ToolWindowBase : Panel, IDesignerPlugin
  {
    private Designer designer;
    private bool canHide;
    private Button closeButton;

    /// <summary>Gets the designer.</summary>
    public Designer Designer
    {
      get { return designer; }
    }

    /// <summary>Gets or sets a value indicating that the user can hide the window.</summary>
    public bool CanHide
    {
      get { return canHide; }
      set { canHide = value; closeButton.Visible = value; }
    }

    /// <summary>Gets or sets the image.</summary>
    public Image Image { get; set; }

    /// <summary>Gets or sets the shortcut that shows the window.</summary>
    public eShortcut Shortcut { get; set; }

    /// <inheritdoc/>
    public string PluginName
    {
      get { return Name; }
    }

    /// <summary>Shows the window.</summary>
    public new void Show()
    {
      if (Parent == null)
      {
        Dock = DockStyle.Right;
        Width = 200;
        designer.Controls.Add(this);
        // docked after the menu, toolbars and status bar, next to the document tabs
        designer.Controls.SetChildIndex(this, 1);
      }
      Visible = true;
    }

    /// <summary>Hides the window if it may be hidden.</summary>
    public new void Hide()
    {
      if (canHide)
        Visible = false;
    }

    /// <inheritdoc/>
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      TextRenderer.DrawText(e.Graphics, Text, Font, new Point(2, 4), ForeColor);
    }

    /// <inheritdoc/>
    public virtual void SaveState()
    {
      Config.Root.FindItem("Designer").FindItem(Name).SetProp("Visible", Visible ? "True" : "False");
    }

    /// <summary>Shows the window unless it was hidden when the layout was saved.</summary>
    public virtual void RestoreState()
    {
      if (Config.Root.FindItem("Designer").FindItem(Name).GetProp("Visible") == "False")
        Hide();
      else
        Show();
    }

    /// <inheritdoc/>
    public virtual void SelectionChanged()
    {
    }

    /// <inheritdoc/>
    public virtual void UpdateContent()
    {
    }

    /// <inheritdoc/>
    public virtual void Lock()
    {
    }

    /// <inheritdoc/>
    public virtual void Unlock()
    {
    }

    /// <inheritdoc/>
    public virtual void Localize()
    {
    }

    /// <inheritdoc/>
    public virtual DesignerOptionsPage GetOptionsPage()
    {
      return null;
    }

    /// <inheritdoc/>
    public virtual void UpdateUIStyle()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ToolWindowBase"/> class.
    /// </summary>
    public ToolWindowBase(Designer designer)
    {
      this.designer = designer;
      canHide = true;
      Shortcut = eShortcut.None;
      // the caption strip at the top shows the title and the button that hides the window
      Padding = new Padding(0, 22, 0, 0);
      closeButton = new Button { Text = "x", Bounds = new Rectangle(Width - 22, 1, 20, 20), Anchor = AnchorStyles.Top | AnchorStyles.Right };
      closeButton.Click += (s, e) => Hide();
      Controls.Add(closeButton);
    }
  }
}
