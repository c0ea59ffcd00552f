using System;
using System.Drawing;
using System.Windows.Forms;

namespace FastReport.Utils
{
  /// <summary>
  /// Settings of the designer windows that the application may change: their icon, the default font of new text,
  /// the tool strip renderer, and the events raised when a designer window has loaded.
  /// </summary>
  public class DesignerSettings
  {
    private Icon FIcon;

    /// <summary>The icon of the designer windows (a blank placeholder unless the application sets one).</summary>
    public Icon Icon
    {
      get
      {
        if (FIcon == null)
          FIcon = Icon.FromHandle(new Bitmap(16, 16).GetHicon());
        return FIcon;
      }
      set { FIcon = value; }
    }

    /// <summary>The font of new text.</summary>
    public Font DefaultFont { get; set; } = new Font("Arial", 10f);

    public ToolStripRenderer ToolStripRenderer { get; set; } = new ToolStripProfessionalRenderer();

    /// <summary>Occurs when a designer window has loaded its state.</summary>
    public event EventHandler AfterLoad;

    /// <summary>Occurs when a designer window has loaded, for the application to set up the file menu.</summary>
    public event EventHandler InitFileMenu;

    public void OnAfterLoad(object sender, EventArgs e)
    {
      if (AfterLoad != null)
        AfterLoad(sender, e);
    }

    public void OnInitFileMenu(object sender, EventArgs e)
    {
      if (InitFileMenu != null)
        InitFileMenu(sender, e);
    }
  }
}
