using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using FastReport.Design.ToolWindows;
using FastReport.Utils;
using FastReport.DevComponents.DotNetBar;

namespace FastReport.Design.StandardDesigner
{
  /// <summary>
  /// Represents a Fast Report designer MDI control.
  /// </summary>
  /// <remarks>
  /// You should normally place this control on your form's surface, or create it once
  /// and call its Show() method when needed.
  /// </remarks>
  [ToolboxItem(true)]
  [ToolboxBitmap(typeof(Report), "Resources.DesignerControl.bmp")]   
  public class DesignerControl : Design.Designer
  {
    #region Fields
    private DesignerMenu fdesignerMenu;
    private DesignerStatusBar fdesignerStatusBar;
    private StandardToolbar fstandardToolbar;
    private TextToolbar ftextToolbar;
    private BorderToolbar fborderToolbar;
    private LayoutToolbar flayoutToolbar;
    private StyleToolbar fstyleToolbar;
    private ContextMenuBar contextMenu;
    private ButtonItem windows;
    private bool FShowMainMenu;
    private bool FShowStatusBar;
    private System.ComponentModel.IContainer components;
    #endregion // Fields
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DesignerControl"/> class.
    /// </summary>
    public DesignerControl()
    {
      InitializeComponent();
      // The ShowMainMenu and ShowStatusBar setters dereference the menu and status bar that
      // InitPlugins creates, so both objects must already exist when the constructor reaches this
      // point.
      ShowMainMenu = true;
      ShowStatusBar = true;
    }

    #region Properties
    /// <summary>
    /// Gets the main menu.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(
      DesignerSerializationVisibility.Hidden)]
    public DesignerMenu MainMenu
    {
      get { return fdesignerMenu; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to show the main menu.
    /// </summary>
    [DefaultValue(true)]
    [SRCategory("Toolbars")]
    public bool ShowMainMenu
    {
      get { return FShowMainMenu; }
      // Setting this before InitPlugins has created fdesignerMenu throws a NullReferenceException.
      set
      {
        FShowMainMenu = value;
        fdesignerMenu.Visible = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to show the status bar.
    /// <val>True</val> if status bar is visible.
    /// </summary>
    [DefaultValue(true)]
    [SRCategory("Toolbars")]
    public bool ShowStatusBar
    {
      get { return FShowStatusBar; }
      set
      {
        FShowStatusBar = value;
        fdesignerStatusBar.Visible = value;
      }
    }
    #endregion // Properties

    #region Private Methods
    /// <summary>
    /// Only plugins already in Plugins get an entry, so InitPlugins must call this after AddRange.
    /// Plugins that are not toolbars are skipped.
    /// </summary>
    private void CreateContextMenu()
    {
      contextMenu = new ContextMenuBar();
      // create the "Windows" menu
      windows = new ButtonItem();
      contextMenu.Items.Add(windows);
      foreach (IDesignerPlugin plugin in Plugins)
      {
        if (plugin is ToolbarBase)
        {
          ButtonItem item = new ButtonItem();
          item.Text = (plugin as ToolbarBase).Text;
          // WindowItem_Click reads the toolbar back from the Tag.
          item.Tag = plugin;
          item.Click += new EventHandler(WindowItem_Click);
          windows.SubItems.Add(item);
        }
      }
      // Add event handler "popup" for sub-windows menu item
      windows.PopupOpen += new DotNetBarManager.PopupOpenEventHandler(windows_Popup);
      // Right-clicking the top dock site opens the Windows submenu with one entry per toolbar.
      contextMenu.SetContextMenuEx(Toolbar.ToolbarTopDockSite, windows);
    }

    /// <summary>
    /// Check marks are rebuilt on every open because toolbars can be hidden by other means between
    /// openings. The menu style is copied from the toolbar so both look alike.
    /// </summary>
    private void windows_Popup(object sender, PopupOpenEventArgs e)
    {
      contextMenu.Style = Toolbar.Style;      
      foreach (BaseItem item in windows.SubItems)
      {
        (item as ButtonItem).Checked = (item.Tag as FastReport.Design.ToolbarBase).Visible;
      }
    }

    private void WindowItem_Click(object sender, EventArgs e)
    {      
      
      ToolbarBase toolbar = (sender as ButtonItem).Tag as ToolbarBase;
      toolbar.Visible = !toolbar.Visible;
    }
    #endregion // Private Methods

    #region Protected Methods
    /// <inheritdoc/>
    protected override void InitPlugins()
    {
      base.InitPlugins();
      fdesignerMenu = new DesignerMenu(this);
      fdesignerStatusBar = new DesignerStatusBar(this);
      fstandardToolbar = new StandardToolbar(this);
      ftextToolbar = new TextToolbar(this);
      fborderToolbar = new BorderToolbar(this);
      flayoutToolbar = new LayoutToolbar(this);
      fstyleToolbar = new StyleToolbar(this);

      Toolbar.ToolbarTopDockSite.Controls.Add(fstandardToolbar);
      ftextToolbar.DockLine = 1;
      Toolbar.ToolbarTopDockSite.Controls.Add(ftextToolbar);
      fborderToolbar.DockLine = 1;
      Toolbar.ToolbarTopDockSite.Controls.Add(fborderToolbar);
      flayoutToolbar.DockLine = 2;
      flayoutToolbar.Hide();
      Toolbar.ToolbarTopDockSite.Controls.Add(flayoutToolbar);
      fstyleToolbar.DockLine = 2;
      fstyleToolbar.Hide();
      Toolbar.ToolbarTopDockSite.Controls.Add(fstyleToolbar);

      // Must run before CreateContextMenu, or the toolbars get no menu entries.
      Plugins.AddRange(new IDesignerPlugin[]
        {
          fdesignerMenu,
          fdesignerStatusBar,
          fstandardToolbar,
          ftextToolbar,
          fborderToolbar,
          flayoutToolbar, 
          fstyleToolbar
        });

      CreateContextMenu();
    }

    /// <inheritdoc/>
    public override void ShowStatus(string location, string size, string text)
    {
      fdesignerStatusBar.UpdateLocationAndSize(location, size);
      fdesignerStatusBar.UpdateText(text);
    }
    
    /// <inheritdoc/>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }
    #endregion // Protected Methods
  }  

  /// <summary>
  /// Represents a Fast Report designer form.
  /// </summary>
  public class DesignerForm : Form
  {
    #region Fields
    private DesignerControl FDesigner;
    private System.ComponentModel.IContainer components;

    #endregion // Fields
    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.ClientSize = new System.Drawing.Size(552, 368);
      this.Name = Res.Get("Designer,Report,Preview");
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.Text = Res.Get("Designer,Report,Preview");
      this.Load += new System.EventHandler(this.FormLoad);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DesignerForm_FormClosing);
      this.ResumeLayout(false);
    }
    #region Properties
    /// <summary>
    /// Gets the designer control.
    /// </summary>
    public DesignerControl Designer
    {
      get { return FDesigner; }
    }
    #endregion // Properties

    #region Private Methods
    private void FormLoad(object sender, System.EventArgs e)
    {
      // restore form state
      bool maximized = Config.RestoreFormState(this, true);
      // workaround: when form is loaded into maximized state it has negative size & location
      if (!maximized)
      {
		// Small negative offsets down to -10 count as a normal window. A Left of -20 is treated as
		// maximized.
		if ((this.Left < -10 || this.Top < -10))
		  maximized = true;
      }
      // restore toolbars size and position
      Designer.RestoreConfig();
      // Maximizing is applied only after the toolbar layout has been restored.
      if (maximized)
        this.WindowState = FormWindowState.Maximized;
      Config.DesignerSettings.OnInitFileMenu(Designer, EventArgs.Empty);
    }

    private void DesignerForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      // If any report refuses to close, closing is cancelled and neither the form nor the toolbar
      // state is saved.
      if (!Designer.CloseAll())
      {
        e.Cancel = true;
        return;
      }
      // save form state
      Config.SaveFormState(this);
      // save toolbars size and position
      Designer.SaveConfig();
    }
    #endregion // Private Methods

    #region Protected Methods
    /// <inheritdoc/>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }
    #endregion // Protected Methods

    #region Public Methods
    /// <summary>
    /// Initializes a new instance of the <see cref="DesignerForm"/> class.
    /// </summary>
    public DesignerForm()
    {
      InitializeComponent();
      // The designer control is created after InitializeComponent and fills the whole client area.
      // Its UI style comes from the shared config.
      FDesigner = new DesignerControl();
      FDesigner.Dock = DockStyle.Fill;
      FDesigner.UIStyle = Config.UIStyle;
      Controls.Add(FDesigner);
      Font = DrawUtils.DefaultReportFont;      
      Icon = Config.DesignerSettings.Icon;
    }
    #endregion // Public Methods
  }
}
