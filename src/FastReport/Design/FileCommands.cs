using System;
using System.IO;
using System.Windows.Forms;
using FastReport.Design.ExportPlugins;
using FastReport.Forms;
using FastReport.Utils;

namespace FastReport.Design
{
  /// <summary>
  /// The New command: replaces the report with a new one (after the save prompt).
  /// </summary>
  public class NewCommand : DesignerCommand
  {
    internal NewCommand(Designer designer) : base(designer)
    {
    }

    /// <inheritdoc/>
    protected override bool GetEnabled()
    {
      return !Restrictions.DontCreateReport;
    }

    /// <inheritdoc/>
    public override void Invoke()
    {
      if (ActiveReportTab != null)
      {
        if (!ActiveReportTab.CanClose())
          return;
        ActiveReportTab.LoadNew();
      }
      else
        Designer.Report = ReportTab.CreateNewReport();
    }
  }

  /// <summary>
  /// The Open command: loads a report file chosen in the open dialog.
  /// </summary>
  public class OpenCommand : DesignerCommand
  {
    internal OpenCommand(Designer designer) : base(designer)
    {
    }

    /// <inheritdoc/>
    protected override bool GetEnabled()
    {
      return !Restrictions.DontLoadReport;
    }

    /// <summary>Loads the file into the designer, after the save prompt. Returns false if not loaded.</summary>
    public bool LoadFile(string fileName)
    {
      if (!GetEnabled())
        return false;
      if (ActiveReportTab != null && !ActiveReportTab.CanClose())
        return false;
      if (String.IsNullOrEmpty(fileName))
      {
        using (OpenFileDialog dialog = new OpenFileDialog())
        {
          dialog.Filter = Res.Get("FileFilters,Report");
          if (Report != null && !String.IsNullOrEmpty(Report.FileName))
            dialog.InitialDirectory = Path.GetDirectoryName(Path.GetFullPath(Report.FileName));
          if (dialog.ShowDialog() != DialogResult.OK)
            return false;
          fileName = dialog.FileName;
        }
      }
      if (!File.Exists(fileName))
      {
        FRMessageBox.Error(String.Format(Res.Get("Messages,FileNotFound"), fileName));
        return false;
      }
      if (ActiveReportTab == null)
        Designer.Report = ReportTab.CreateNewReport();
      bool result = ActiveReportTab.LoadFile(fileName);
      if (result)
        Designer.cmdRecentFiles.AddRecentFile(fileName);
      return result;
    }

    /// <inheritdoc/>
    public override void Invoke()
    {
      LoadFile("");
    }
  }

  /// <summary>
  /// The Close command (several-report mode only).
  /// </summary>
  public class CloseCommand : DesignerCommand
  {
    internal CloseCommand(Designer designer) : base(designer)
    {
    }

    /// <inheritdoc/>
    protected override bool GetEnabled()
    {
      return Designer.MdiMode && ActiveReportTab != null;
    }

    /// <inheritdoc/>
    public override void Invoke()
    {
      if (ActiveReportTab.CanClose())
        Designer.CloseDocument(ActiveReportTab);
    }
  }

  /// <summary>
  /// The Close All command.
  /// </summary>
  public class CloseAllCommand : DesignerCommand
  {
    internal CloseAllCommand(Designer designer) : base(designer)
    {
    }

    /// <inheritdoc/>
    protected override bool GetEnabled()
    {
      return Designer.MdiMode;
    }

    /// <inheritdoc/>
    public override void Invoke()
    {
      Designer.CloseAll();
    }
  }

  /// <summary>
  /// The Save command: saves to the report's file, or asks for one.
  /// </summary>
  public class SaveCommand : DesignerCommand
  {
    internal SaveCommand(Designer designer) : base(designer)
    {
    }

    /// <inheritdoc/>
    protected override bool GetEnabled()
    {
      return !Restrictions.DontSaveReport && ActiveReportTab != null;
    }

    /// <inheritdoc/>
    public override void Invoke()
    {
      ActiveReportTab.Save(false);
    }
  }

  /// <summary>
  /// The Save As command: asks for a file; a file type of an export plugin (RDL) is written by that plugin.
  /// </summary>
  public class SaveAsCommand : DesignerCommand
  {
    internal SaveAsCommand(Designer designer) : base(designer)
    {
    }

    /// <inheritdoc/>
    protected override bool GetEnabled()
    {
      return !Restrictions.DontSaveReport && ActiveReportTab != null;
    }

    /// <inheritdoc/>
    public override void Invoke()
    {
      ActiveReportTab.Save(true);
    }
  }

  /// <summary>
  /// The Save All command.
  /// </summary>
  public class SaveAllCommand : DesignerCommand
  {
    internal SaveAllCommand(Designer designer) : base(designer)
    {
    }

    /// <inheritdoc/>
    protected override bool GetEnabled()
    {
      return Designer.MdiMode && !Restrictions.DontSaveReport && ActiveReportTab != null;
    }

    /// <inheritdoc/>
    public override void Invoke()
    {
      foreach (DocumentWindow doc in Designer.DocumentWindows.ToArray())
      {
        if (doc is ReportTab && (doc as ReportTab).Modified)
          (doc as ReportTab).Save(false);
      }
    }
  }

  /// <summary>
  /// The Page Setup command.
  /// </summary>
  public class PageSetupCommand : DesignerCommand
  {
    internal PageSetupCommand(Designer designer) : base(designer)
    {
    }

    /// <inheritdoc/>
    protected override bool GetEnabled()
    {
      return !Restrictions.DontChangePageOptions && ActiveReportTab != null && ActiveReportTab.ActivePage is ReportPage;
    }

    /// <inheritdoc/>
    public override void Invoke()
    {
      using (PreviewPageSetupForm form = new PreviewPageSetupForm())
      {
        form.Page = ActiveReportTab.ActivePage as ReportPage;
        if (form.ShowDialog() == DialogResult.OK)
          SetModified("Undo,PageSetup");
      }
    }
  }

  /// <summary>
  /// The Printer Setup command. There is no printer setup without a printer.
  /// </summary>
  public class PrinterSetupCommand : DesignerCommand
  {
    internal PrinterSetupCommand(Designer designer) : base(designer)
    {
    }

    /// <inheritdoc/>
    protected override bool GetEnabled()
    {
      return ActiveReportTab != null && System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count > 0;
    }

    /// <inheritdoc/>
    public override void Invoke()
    {
      using (PrintDialog dialog = new PrintDialog())
      {
        dialog.ShowDialog();
      }
    }
  }

  /// <summary>
  /// The Preview command: prepares the report and shows it.
  /// </summary>
  public class PreviewCommand : DesignerCommand
  {
    internal PreviewCommand(Designer designer) : base(designer)
    {
    }

    /// <inheritdoc/>
    protected override bool GetEnabled()
    {
      return !Restrictions.DontPreviewReport && ActiveReportTab != null;
    }

    /// <inheritdoc/>
    public override void Invoke()
    {
      Report report = Report;
      try
      {
        if (report.Prepare())
        {
          using (FastReport.Preview.PreviewForm form = new FastReport.Preview.PreviewForm(report))
            form.ShowDialog(Designer.FindForm());
        }
      }
      catch (Exception ex)
      {
        FRMessageBox.Error(ex.Message);
      }
    }
  }

  /// <summary>
  /// The Undo command.
  /// </summary>
  public class UndoCommand : DesignerCommand
  {
    internal UndoCommand(Designer designer) : base(designer)
    {
    }

    /// <inheritdoc/>
    protected override bool GetEnabled()
    {
      return ActiveReportTab != null && ActiveReportTab.UndoRedo.UndoCount > 0;
    }

    /// <summary>Undoes the given number of actions.</summary>
    public void Undo(int actionsCount)
    {
      if (Enabled)
        ActiveReportTab.Undo(actionsCount);
    }

    /// <inheritdoc/>
    public override void Invoke()
    {
      Undo(1);
    }
  }

  /// <summary>
  /// The Redo command.
  /// </summary>
  public class RedoCommand : DesignerCommand
  {
    internal RedoCommand(Designer designer) : base(designer)
    {
    }

    /// <inheritdoc/>
    protected override bool GetEnabled()
    {
      return ActiveReportTab != null && ActiveReportTab.UndoRedo.RedoCount > 0;
    }

    /// <summary>Redoes the given number of actions.</summary>
    public void Redo(int actionsCount)
    {
      if (Enabled)
        ActiveReportTab.Redo(actionsCount);
    }

    /// <inheritdoc/>
    public override void Invoke()
    {
      Redo(1);
    }
  }

  /// <summary>
  /// The Cut command; <see cref="CopyCommand"/> derives from it.
  /// </summary>
  public class CutCommand : DesignerCommand
  {
    internal CutCommand(Designer designer) : base(designer)
    {
    }

    /// <inheritdoc/>
    protected override bool GetEnabled()
    {
      if (ActiveReportTab == null)
        return false;
      if (ActiveReportTab.ActivePage == null)
        return true;
      return Designer.SelectedComponents.Count > 0 && !Selection.IsPageSelected && !Selection.IsReportSelected;
    }

    /// <inheritdoc/>
    public override void Invoke()
    {
      if (ActiveReportTab != null && ActiveReportTab.ActivePage == null)
      {
        Designer.ActivePageDesigner.Cut();
        return;
      }
      if (Enabled)
        Designer.ClipboardTools.Cut();
    }
  }

  /// <summary>
  /// The New Page command: adds a report page with the bands of a new report.
  /// </summary>
  public class NewPageCommand : DesignerCommand
  {
    internal NewPageCommand(Designer designer) : base(designer)
    {
    }

    /// <inheritdoc/>
    protected override bool GetEnabled()
    {
      return !Restrictions.DontCreatePage && ActiveReportTab != null;
    }

    /// <inheritdoc/>
    public override void Invoke()
    {
      ReportPage page = new ReportPage();
      Report.Pages.Add(page);
      page.CreateUniqueName();
      ReportTab.SetDefaultBands(page);
      ActiveReportTab.InitPages(Report.Pages.Count - 1);
      SetModified("AddPage");
    }
  }

  /// <summary>
  /// The New Dialog command. The program holds no dialog page class, so it stays disabled unless one is registered.
  /// </summary>
  public class NewDialogCommand : DesignerCommand
  {
    internal NewDialogCommand(Designer designer) : base(designer)
    {
    }

    private Type DialogPageType
    {
      get { return Type.GetType("FastReport.Dialog.DialogPage"); }
    }

    /// <inheritdoc/>
    protected override bool GetEnabled()
    {
      return !Restrictions.DontCreatePage && ActiveReportTab != null && DialogPageType != null;
    }

    /// <inheritdoc/>
    public override void Invoke()
    {
      Base page = Activator.CreateInstance(DialogPageType) as Base;
      Report.Pages.Add(page as PageBase);
      page.CreateUniqueName();
      ActiveReportTab.InitPages(Report.Pages.Count - 1);
      SetModified("AddPage");
    }
  }

  /// <summary>
  /// The Report Settings command.
  /// </summary>
  public class ReportSettingsCommand : DesignerCommand
  {
    internal ReportSettingsCommand(Designer designer) : base(designer)
    {
    }

    /// <inheritdoc/>
    protected override bool GetEnabled()
    {
      return !Restrictions.DontChangeReportOptions && ActiveReportTab != null;
    }

    /// <inheritdoc/>
    public override void Invoke()
    {
      using (ReportOptionsForm form = new ReportOptionsForm(Report))
      {
        if (form.ShowDialog() == DialogResult.OK)
          SetModified("Undo,ReportSettings");
      }
    }
  }
}
