using System.Windows.Forms;
using FastReport.Forms;

namespace FastReport.Design
{
  /// <summary>
  /// The Find command.
  /// </summary>
  public class FindCommand : DesignerCommand
  {
    internal bool isReplaceMode;

    internal FindCommand(Designer Designer)
      : base(Designer)
    {
      isReplaceMode = false;
    }

    /// <summary>
    /// The form is shown modeless, so it is disposed here on close instead of in a using block.
    /// </summary>
    void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
      (sender as Form).Dispose();
    }

    /// <summary>
    /// Gets the value indicating whether command is enabled.
    /// </summary>
    /// <value><b>true</b> if command is enabled, <b>false</b> otherwise.</value>
    protected override bool GetEnabled()
    {
      return ActiveReportTab != null;
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    public override void Invoke()
    {
      SearchReplaceForm form = new SearchReplaceForm(Designer);
      // ReplaceCommand sets isReplaceMode in its constructor; each Invoke opens a new form in that
      // mode.
      form.replaceMode = isReplaceMode;
      form.FormClosed += new FormClosedEventHandler(Form_FormClosed);
      form.Show();
    }
  }
}
