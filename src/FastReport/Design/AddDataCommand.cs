using System.Windows.Forms;
using FastReport.Forms;
using FastReport.Data;

namespace FastReport.Design
{
  /// <summary>
  /// The Add Data command.
  /// </summary>
  public class AddDataCommand : DesignerCommand
  {
    internal AddDataCommand(Designer Designer)
      : base(Designer)
    {
    }

    /// <summary>
    /// Gets the value indicating whether command is enabled.
    /// </summary>
    /// <value><b>true</b> if command is enabled, <b>false</b> otherwise.</value>
    protected override bool GetEnabled()
    {
      return !Restrictions.DontCreateData && Report != null;
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    public override void Invoke()
    {
      using (DataWizardForm form = new DataWizardForm(Report))
      {
        // When exactly one connection is selected, the wizard opens on it, fixed, and starts at
        // page index 1 instead of the first page.
        if (Designer.SelectedObjects.Count == 1 &&
          Designer.SelectedObjects[0] is DataConnectionBase)
        {
          form.Connection = Designer.SelectedObjects[0] as DataConnectionBase;
          form.ConnectionFixed = true;
          form.PageIndex = 1;
        }

        // An undo step is recorded only when the wizard is confirmed; the using block disposes the
        // form either way.
        if (form.ShowDialog() == DialogResult.OK)
          SetModified("Undo,AddingData");
      }
    }
  }

  /// <summary>
  /// The Choose Data command.
  /// </summary>
  public class ChooseDataCommand : DesignerCommand
  {
    internal ChooseDataCommand(Designer Designer)
      : base(Designer)
    {
    }

    /// <summary>
    /// Gets the value indicating whether command is enabled.
    /// </summary>
    /// <value><b>true</b> if command is enabled, <b>false</b> otherwise.</value>
    protected override bool GetEnabled()
    {
      return !Restrictions.DontEditData && Report != null;
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    public override void Invoke()
    {
      using (ReportDataForm form = new ReportDataForm(Report))
      {
        // Only OK marks the report modified; cancelling leaves the undo history unchanged.
        if (form.ShowDialog() == DialogResult.OK)
          SetModified("Undo,ChangeData");
      }
    }
  }
}
