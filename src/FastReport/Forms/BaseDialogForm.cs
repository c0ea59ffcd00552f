using System.Drawing;
using System.Windows.Forms;
using FastReport.Utils;

namespace FastReport.Forms
{
  /// <summary>
  /// The base of the designer's dialogs: a fixed dialog with OK and Cancel buttons (placed by each dialog) whose texts
  /// come from the resources when the dialog is localized.
  /// </summary>
  public class BaseDialogForm : Form
  {
    protected Button btnOk;
    protected Button btnCancel;

    public BaseDialogForm()
    {
      btnOk = new Button();
      btnOk.Name = "btnOk";
      btnOk.Size = new Size(75, 23);
      btnOk.DialogResult = DialogResult.OK;
      btnCancel = new Button();
      btnCancel.Name = "btnCancel";
      btnCancel.Size = new Size(75, 23);
      btnCancel.DialogResult = DialogResult.Cancel;
      Controls.Add(btnOk);
      Controls.Add(btnCancel);
      AcceptButton = btnOk;
      CancelButton = btnCancel;
      Font = DrawUtils.DefaultFont;
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      MaximizeBox = false;
      MinimizeBox = false;
      ShowInTaskbar = false;
    }

    /// <summary>Sets the texts of the dialog from the resources.</summary>
    public virtual void Localize()
    {
      btnOk.Text = Res.Get("Buttons,OK");
      btnCancel.Text = Res.Get("Buttons,Cancel");
    }
  }
}
