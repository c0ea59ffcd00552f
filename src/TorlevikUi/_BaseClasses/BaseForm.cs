using System.Drawing;
using System.Windows.Forms;

namespace TorlevikUi._BaseClasses
{
  /// <summary>The base of the application's windows.</summary>
  public class BaseForm : DevComponents.DotNetBar.Office2007Form
  {
    public BaseForm()
    {
    }

    public BaseForm(string name)
    {
      Name = name;
    }

    /// <summary>Draws a line between the caption and the window's content.</summary>
    public bool DrawLineBelowCaption { get; set; }

    /// <summary>
    /// Shows the licence notice as a tooltip when the window is modal. This program holds no licence notice, so
    /// there is nothing to show.
    /// </summary>
    public bool ForceLicenceTooltipIfModal { get; set; }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (DrawLineBelowCaption)
        e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, ClientSize.Width, 0);
    }
  }
}
