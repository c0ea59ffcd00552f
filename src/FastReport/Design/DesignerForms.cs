/*
 * Dialogs of the report designer, built in code on a shared base that sizes the client area and
 * puts OK/Cancel at the bottom right. Most dialogs keep edits in their controls or in a copy, and
 * write them back to the report, page, config or edited object in OnFormClosed, only when
 * DialogResult is OK. The Find/Replace dialog walks the report's text objects with a remembered
 * position and selects each match in the designer. The options dialog gathers option pages from
 * the plugins and the active page designer, moves their tab pages into one tab control, and on
 * close calls Done and Dispose on each page. DataWizardForm is not a form: it wraps the connection
 * dialog and adds the chosen connection to the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FastReport.Data;
using FastReport.Design;
using FastReport.Utils;

namespace FastReport.Forms
{
  /// <summary>
  /// A plain dialog of the designer: a client area for the caller's controls and OK/Cancel buttons at the bottom right.
  /// </summary>
  internal class DesignerDialog : BaseDialogForm
  {
    protected DesignerDialog(int width, int height)
    {
      // ClientSize is set first because the button positions are computed from the same width and
      // height. For 320 x 140: OK at (154, 106), Cancel at (237, 106), each 75 wide, leaving an
      // 8-pixel gap between them and at the right edge (237 + 75 = 312).
      ClientSize = new Size(width, height);
      btnOk.SetBounds(width - 166, height - 34, 75, 26);
      btnCancel.SetBounds(width - 83, height - 34, 75, 26);
      base.Localize();
    }

    /// <summary>Makes a button of the client area.</summary>
    protected static Button NewButton(string text, int x, int y, int width, EventHandler click)
    {
      Button button = new Button();
      button.Text = text;
      // Height 26 matches the OK/Cancel buttons. The click handler is attached here, so callers
      // need not keep a reference to the button.
      button.SetBounds(x, y, width, 26);
      button.Click += click;
      return button;
    }

    /// <summary>Makes a check box of the client area.</summary>
    internal static CheckBox NewCheckBox(string text, int x, int y, int width)
    {
      CheckBox checkBox = new CheckBox();
      checkBox.Text = text;
      // Check boxes are a fixed 20 pixels high; the caller gives only position and width.
      checkBox.SetBounds(x, y, width, 20);
      return checkBox;
    }
  }

  /// <summary>
  /// The About dialog.
  /// </summary>
  internal class AboutForm : DesignerDialog
  {
    public AboutForm() : base(320, 140)
    {
      Text = Res.Get("Forms,About");
      Label label = new Label();
      // The version shown is the assembly version of the assembly that holds Report.
      label.Text = Res.Get("Forms,About,Version") + " " + typeof(Report).Assembly.GetName().Version;
      label.SetBounds(12, 16, 296, 60);
      Controls.Add(label);
      // With Cancel hidden, OK takes Cancel's position so the single button sits in the
      // bottom-right corner.
      btnCancel.Visible = false;
      btnOk.Left = btnCancel.Left;
    }
  }

  /// <summary>
  /// The Find/Replace dialog: searches the texts of the report's text objects; the found object is selected.
  /// </summary>
  internal class SearchReplaceForm : DesignerDialog
  {
    private Designer designer;
    private TextBox tbFind;
    private TextBox tbReplace;
    private CheckBox cbMatchCase;
    private Button btnFindNext;
    private Button btnReplace;
    private Button btnReplaceAll;
    /// <summary>
    /// Index in the text object list of the last match. Starting at -1 makes the first search begin
    /// at index 0, because (-1 + 1) % n = 0. The list is rebuilt on each search, so after objects
    /// are added or removed this index refers to the new order.
    /// </summary>
    private int lastIndex = -1;
    /// <summary>
    /// Set by the caller before showing; OnShown reads it to choose the Find or Replace layout.
    /// </summary>
    internal bool replaceMode;

    private List<TextObject> GetTextObjects()
    {
      // A fresh list is built on each call from the active report's objects, so it reflects the
      // report as it is now.
      List<TextObject> list = new List<TextObject>();
      foreach (Base obj in designer.ActiveReport.AllObjects)
        if (obj is TextObject)
          list.Add(obj as TextObject);
      return list;
    }

    private StringComparison Comparison
    {
      // Match case selects Ordinal; otherwise OrdinalIgnoreCase. This applies to finding and to
      // replacing.
      get { return cbMatchCase.Checked ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase; }
    }

    private bool Matches(TextObject obj)
    {
      // An empty search text matches nothing. As a result, ReplaceIn is only reached with a
      // non-empty search string, because both callers check Matches first.
      return tbFind.Text != "" && obj.Text.IndexOf(tbFind.Text, Comparison) != -1;
    }

    /// <summary>Selects the next text object holding the text; returns it, or null.</summary>
    internal TextObject FindNext()
    {
      List<TextObject> list = GetTextObjects();
      // i runs from 1 to Count, starting just after the last match and wrapping around, so each
      // object is tested once and the last match is tested last. With 5 objects and lastIndex 3,
      // the order is 4, 0, 1, 2, 3. With an empty list the loop does not run, so no modulo by zero
      // occurs.
      for (int i = 1; i <= list.Count; i++)
      {
        int index = (lastIndex + i) % list.Count;
        if (Matches(list[index]))
        {
          lastIndex = index;
          // The object's page is activated before it is selected, so the selection shows on the
          // page that holds it. SelectionChanged(null) then notifies the rest of the designer.
          designer.ActiveReportTab.ActivePage = list[index].Page;
          designer.SelectedObjects.Clear();
          designer.SelectedObjects.Add(list[index]);
          designer.SelectionChanged(null);
          return list[index];
        }
      }
      FRMessageBox.Information(String.Format(Res.Get("Forms,SearchReplace,NotFound"), tbFind.Text));
      return null;
    }

    private string ReplaceIn(string text)
    {
      // Each next search starts after the inserted replacement, so replacement text that contains
      // the search text is not matched again. Find "a", replace "aa", text "ab": the match at 0
      // gives "aab", the next search from 2 finds nothing, and the result is "aab".
      int index = text.IndexOf(tbFind.Text, Comparison);
      while (index != -1)
      {
        text = text.Substring(0, index) + tbReplace.Text + text.Substring(index + tbFind.Text.Length);
        index = text.IndexOf(tbFind.Text, index + tbReplace.Text.Length, Comparison);
      }
      return text;
    }

    private void btnReplace_Click(object sender, EventArgs e)
    {
      // Replace acts only when exactly one TextObject is selected and it matches, which is
      // normally the object FindNext just selected. Either way, it then moves on to the next
      // match.
      TextObject obj = designer.SelectedObjects.Count == 1 ? designer.SelectedObjects[0] as TextObject : null;
      if (obj != null && Matches(obj))
      {
        obj.Text = ReplaceIn(obj.Text);
        designer.SetModified(null, "Change");
      }
      FindNext();
    }

    private void btnReplaceAll_Click(object sender, EventArgs e)
    {
      int count = 0;
      foreach (TextObject obj in GetTextObjects())
      {
        // Objects restricted with DontModify are skipped. count counts changed objects, not
        // occurrences.
        if (Matches(obj) && !obj.HasRestriction(Restrictions.DontModify))
        {
          obj.Text = ReplaceIn(obj.Text);
          count++;
        }
      }
      // The report is marked modified only if something changed. The count message is shown even
      // when it is zero.
      if (count > 0)
        designer.SetModified(null, "Change");
      FRMessageBox.Information(String.Format(Res.Get("Forms,SearchReplace,ReplacedCount"), count));
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      // The title and the replace controls are set at show time from replaceMode, so one instance
      // can open as either Find or Replace.
      Text = Res.Get(replaceMode ? "Forms,SearchReplace,Replace" : "Forms,SearchReplace");
      tbReplace.Enabled = replaceMode;
      btnReplace.Visible = replaceMode;
      btnReplaceAll.Visible = replaceMode;
      tbFind.Focus();
    }

    public SearchReplaceForm(Designer designer) : base(380, 150)
    {
      this.designer = designer;
      MyRes res = new MyRes("Forms,SearchReplace");
      Label lblFind = new Label();
      lblFind.Text = res.Get("Find");
      lblFind.SetBounds(12, 14, 80, 20);
      tbFind = new TextBox();
      tbFind.SetBounds(96, 12, 160, 20);
      Label lblReplace = new Label();
      lblReplace.Text = res.Get("Replace");
      lblReplace.SetBounds(12, 42, 80, 20);
      tbReplace = new TextBox();
      tbReplace.SetBounds(96, 40, 160, 20);
      cbMatchCase = NewCheckBox(res.Get("MatchCase"), 96, 68, 160);
      // FindNext's returned object is discarded here; the selection it makes is the visible
      // result.
      btnFindNext = NewButton(res.Get("FindNext"), 268, 10, 104, (s, e) => FindNext());
      btnReplace = NewButton(res.Get("Replace"), 268, 38, 104, btnReplace_Click);
      btnReplaceAll = NewButton(res.Get("ReplaceAll"), 268, 66, 104, btnReplaceAll_Click);
      Controls.AddRange(new Control[] { lblFind, tbFind, lblReplace, tbReplace, cbMatchCase, btnFindNext, btnReplace, btnReplaceAll });
      btnOk.Visible = false;
      // OK is hidden, and Cancel serves as the only closing button.
      btnCancel.Text = Res.Get("Buttons,Close");
      // the form is shown modeless: Close and Esc close it
      btnCancel.Click += (s, e) => Close();
      // Enter triggers Find Next.
      AcceptButton = btnFindNext;
    }
  }

  /// <summary>
  /// The designer options: one tab per options page of the plugins and of the active page designer.
  /// </summary>
  internal class DesignerOptionsForm : DesignerDialog
  {
    /// <summary>
    /// Pages collected from plugins and the page designer. This form owns them and disposes them
    /// when it closes.
    /// </summary>
    private List<DesignerOptionsPage> pages = new List<DesignerOptionsPage>();

    private void AddPage(DesignerOptionsPage page)
    {
      // A null page means the plugin has no options page, so it is skipped.
      if (page == null)
        return;
      pages.Add(page);
      // Init is called as each page is added, so its controls hold the current settings before the
      // form is shown.
      page.Init();
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      foreach (DesignerOptionsPage page in pages)
      {
        // Each page receives the DialogResult and decides for itself whether to apply its
        // settings. It is disposed afterwards.
        page.Done(DialogResult);
        page.Dispose();
      }
      base.OnFormClosed(e);
    }

    public DesignerOptionsForm(Designer designer) : base(440, 360)
    {
      Text = Res.Get("Forms,DesignerOptions");
      foreach (IDesignerPlugin plugin in designer.Plugins)
        AddPage(plugin.GetOptionsPage());
      if (designer.ActiveReportTab != null && designer.ActiveReportTab.ActivePageDesigner != null)
        AddPage(designer.ActiveReportTab.ActivePageDesigner.GetOptionsPage());
      System.Windows.Forms.TabControl tabs = new System.Windows.Forms.TabControl();
      tabs.SetBounds(8, 8, 424, 310);
      foreach (DesignerOptionsPage page in pages)
      {
        // Tab pages are moved out of each page's own tc1 into this form's tab control. Index 0 is
        // taken each time because removing a page shifts the rest down. Order is plugins first,
        // then the page designer.
        while (page.tc1.TabPages.Count > 0)
        {
          TabPage tab = page.tc1.TabPages[0];
          page.tc1.TabPages.RemoveAt(0);
          tabs.TabPages.Add(tab);
        }
      }
      Controls.Add(tabs);
    }
  }

  /// <summary>
  /// Chooses the language of the designer among the ones it has.
  /// </summary>
  internal class SelectLanguageForm : DesignerDialog
  {
    private ListBox list;

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      // The choice is written to the config's Language item only on OK with a selected item. The
      // list holds only "English", preselected.
      if (DialogResult == DialogResult.OK && list.SelectedItem != null)
        Config.Root.FindItem("Language").SetProp("Name", list.SelectedItem as string);
      base.OnFormClosed(e);
    }

    public SelectLanguageForm() : base(240, 220)
    {
      Text = Res.Get("Forms,SelectLanguage");
      list = new ListBox();
      list.SetBounds(8, 8, 224, 166);
      list.Items.Add("English");
      list.SelectedIndex = 0;
      Controls.Add(list);
    }
  }

  /// <summary>
  /// Configures the bands of a page: page-level bands on or off, data bands added or removed.
  /// </summary>
  internal class ConfigureBandsForm : DesignerDialog
  {
    private Designer designer;
    private ReportPage page;
    private CheckedListBox cbBands;
    private ListBox lbData;
    private bool dataChanged;
    /// <summary>
    /// The order of these keys must match the band array in the Page setter and the indices 0–6
    /// used in OnFormClosed.
    /// </summary>
    private static readonly string[] keys = { "ReportTitle", "ReportSummary", "PageHeaderFooter,PageHeader", "PageHeaderFooter,PageFooter",
      "ColumnHeaderFooter,ColumnHeader", "ColumnHeaderFooter,ColumnFooter", "Other,Overlay" };

    public ReportPage Page
    {
      get { return page; }
      set
      {
        page = value;
        // Same order as keys. An item is checked when that band exists on the page.
        BandBase[] bands = { page.ReportTitle, page.ReportSummary, page.PageHeader, page.PageFooter, page.ColumnHeader, page.ColumnFooter, page.Overlay };
        for (int i = 0; i < bands.Length; i++)
          cbBands.SetItemChecked(i, bands[i] != null);
        UpdateDataList();
      }
    }

    private void UpdateDataList()
    {
      // Items are added in page.Bands order, so a list index equals an index into page.Bands.
      // btnDeleteData_Click relies on this.
      lbData.Items.Clear();
      foreach (BandBase band in page.Bands)
        lbData.Items.Add(band.Name);
    }

    private T Toggle<T>(T band, bool on) where T : BandBase, new()
    {
      // Checked and missing: a new band is parented to the page, given a unique name and its
      // preferred height. Checked and present: the band is kept. Unchecked: null is returned and
      // assigned back to the page property.
      if (on && band == null)
      {
        band = new T();
        band.Parent = page;
        band.CreateUniqueName();
        band.Height = band.GetPreferredSize().Height;
        return band;
      }
      return on ? band : null;
    }

    private void btnAddData_Click(object sender, EventArgs e)
    {
      // Data bands are added to the page at once, not on OK. dataChanged records this so the close
      // handler marks the report modified even if the dialog is cancelled.
      DataBand band = new DataBand();
      page.Bands.Add(band);
      band.CreateUniqueName();
      band.Height = band.GetPreferredSize().Height;
      dataChanged = true;
      UpdateDataList();
    }

    private void btnDeleteData_Click(object sender, EventArgs e)
    {
      if (lbData.SelectedIndex != -1)
      {
        BandBase band = page.Bands[lbData.SelectedIndex];
        // Inherited bands are not deleted. The list is refreshed in either case.
        if (!band.IsAncestor)
        {
          band.Delete();
          dataChanged = true;
        }
        UpdateDataList();
      }
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      if (DialogResult == DialogResult.OK)
      {
        page.ReportTitle = Toggle(page.ReportTitle, cbBands.GetItemChecked(0));
        page.ReportSummary = Toggle(page.ReportSummary, cbBands.GetItemChecked(1));
        page.PageHeader = Toggle(page.PageHeader, cbBands.GetItemChecked(2));
        page.PageFooter = Toggle(page.PageFooter, cbBands.GetItemChecked(3));
        page.ColumnHeader = Toggle(page.ColumnHeader, cbBands.GetItemChecked(4));
        page.ColumnFooter = Toggle(page.ColumnFooter, cbBands.GetItemChecked(5));
        page.Overlay = Toggle(page.Overlay, cbBands.GetItemChecked(6));
      }
      // Data band changes are already applied, so they mark the report modified even without OK.
      // The optional bands change only on OK.
      if (DialogResult == DialogResult.OK || dataChanged)
        designer.SetModified(null, "Change");
      base.OnFormClosed(e);
    }

    public ConfigureBandsForm(Designer designer) : base(360, 300)
    {
      this.designer = designer;
      Text = Res.Get("Forms,ConfigureBands");
      cbBands = new CheckedListBox();
      cbBands.CheckOnClick = true;
      cbBands.SetBounds(8, 8, 170, 240);
      foreach (string key in keys)
        cbBands.Items.Add(Res.Get("Bands," + key));
      lbData = new ListBox();
      lbData.SetBounds(186, 8, 166, 180);
      Button btnAdd = NewButton(Res.Get("Bands,Data"), 186, 194, 80, btnAddData_Click);
      Button btnDelete = NewButton(Res.Get("Buttons,Delete"), 272, 194, 80, btnDeleteData_Click);
      Controls.AddRange(new Control[] { cbBands, lbData, btnAdd, btnDelete });
    }
  }

  /// <summary>
  /// The group expert: adds a group header (with its footer) around the first data band of the page, or removes groups.
  /// </summary>
  internal class GroupExpertForm : DesignerDialog
  {
    private Designer designer;
    private ReportPage page;
    private ListBox lbGroups;
    private TextBox tbCondition;

    private void UpdateList()
    {
      lbGroups.Items.Clear();
      // Lists the group headers of page.Bands in order by condition. The i-th list item is the
      // i-th group header, which btnRemove_Click relies on.
      foreach (BandBase band in page.Bands)
        if (band is GroupHeaderBand)
          lbGroups.Items.Add((band as GroupHeaderBand).Condition);
    }

    private void btnAdd_Click(object sender, EventArgs e)
    {
      // An empty condition adds nothing.
      if (tbCondition.Text == "")
        return;
      DataBand data = null;
      // The loop keeps overwriting data, so the last DataBand in page.Bands is used.
      foreach (BandBase band in page.Bands)
        if (band is DataBand)
          data = band as DataBand;
      GroupHeaderBand group = new GroupHeaderBand();
      group.Condition = tbCondition.Text;
      // The data band is removed from the page and placed under the new group. With no data band,
      // the group is added without data.
      if (data != null)
      {
        page.Bands.Remove(data);
        group.Data = data;
      }
      page.Bands.Add(group);
      group.CreateUniqueName();
      group.Height = group.GetPreferredSize().Height;
      // Each added group also gets a footer, named and sized like the header.
      group.GroupFooter = new GroupFooterBand();
      group.GroupFooter.CreateUniqueName();
      group.GroupFooter.Height = group.GroupFooter.GetPreferredSize().Height;
      tbCondition.Text = "";
      UpdateList();
    }

    private void btnRemove_Click(object sender, EventArgs e)
    {
      if (lbGroups.SelectedIndex == -1)
        return;
      // i counts only group headers: the && short-circuit skips i++ for other bands. With bands
      // [Data, Group a, Group b] and selection 1, Group a compares 0 and Group b compares 1, so
      // Group b is the match.
      int i = 0;
      foreach (BandBase band in page.Bands)
      {
        if (band is GroupHeaderBand && i++ == lbGroups.SelectedIndex)
        {
          GroupHeaderBand group = band as GroupHeaderBand;
          DataBand data = group.Data;
          // The group's data band is detached and put back on the page before the group is
          // deleted, so the data band survives. The break is needed because page.Bands has just
          // been changed inside the foreach.
          if (data != null)
          {
            group.Data = null;
            page.Bands.Add(data);
          }
          group.Delete();
          break;
        }
      }
      UpdateList();
    }

    public GroupExpertForm(Designer designer) : base(360, 260)
    {
      this.designer = designer;
      page = designer.ActiveReportTab.ActivePage as ReportPage;
      Text = Res.Get("Forms,GroupExpert");
      lbGroups = new ListBox();
      lbGroups.SetBounds(8, 8, 250, 150);
      tbCondition = new TextBox();
      tbCondition.SetBounds(8, 166, 250, 20);
      Button btnAdd = NewButton(Res.Get("Buttons,Add"), 266, 164, 86, btnAdd_Click);
      Button btnRemove = NewButton(Res.Get("Buttons,Delete"), 266, 8, 86, btnRemove_Click);
      Controls.AddRange(new Control[] { lbGroups, tbCondition, btnAdd, btnRemove });
      UpdateList();
    }
  }

  /// <summary>
  /// Adds data to a report: a connection chosen and set up in the connection dialog, with all its tables.
  /// </summary>
  internal class DataWizardForm : IDisposable
  {
    private Report report;

    public DataConnectionBase Connection { get; set; }
    public bool ConnectionFixed { get; set; }
    public int PageIndex { get; set; }

    /// <summary>
    /// A preset Connection and the fixed flag are passed to the connection dialog. Cancel is
    /// returned if it is not confirmed or has no connection. A connection without a parent is new,
    /// so it is added to the dictionary and named. Tables are then created for it, whether it is
    /// new or existing.
    /// </summary>
    public DialogResult ShowDialog()
    {
      using (ConnectionForm form = new ConnectionForm())
      {
        if (Connection != null)
          form.Connection = Connection;
        if (ConnectionFixed)
          form.ConnectionFixed = true;
        if (form.ShowDialog() != DialogResult.OK || form.Connection == null)
          return DialogResult.Cancel;
        DataConnectionBase connection = form.Connection;
        if (connection.Parent == null)
        {
          report.Dictionary.Connections.Add(connection);
          connection.CreateUniqueName();
        }
        connection.CreateAllTables();
        return DialogResult.OK;
      }
    }

    public void Dispose()
    {
    }

    public DataWizardForm(Report report)
    {
      this.report = report;
    }
  }

  /// <summary>
  /// Chooses the data sources the report uses.
  /// </summary>
  internal class ReportDataForm : DesignerDialog
  {
    private Report report;
    private CheckedListBox list;
    /// <summary>
    /// Parallel to the list items: index i in both refers to the same data source. OnFormClosed
    /// relies on this.
    /// </summary>
    private List<DataSourceBase> sources = new List<DataSourceBase>();

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      if (DialogResult == DialogResult.OK)
      {
        for (int i = 0; i < sources.Count; i++)
          sources[i].Enabled = list.GetItemChecked(i);
      }
      base.OnFormClosed(e);
    }

    public ReportDataForm(Report report) : base(300, 300)
    {
      this.report = report;
      Text = Res.Get("Forms,ReportData");
      list = new CheckedListBox();
      list.CheckOnClick = true;
      list.SetBounds(8, 8, 284, 246);
      foreach (Base obj in report.Dictionary.AllObjects)
      {
        if (obj is DataSourceBase)
        {
          sources.Add(obj as DataSourceBase);
          // Each item starts checked when its source is enabled. On OK, the check states are
          // copied back to Enabled.
          list.Items.Add((obj as DataSourceBase).Alias, (obj as DataSourceBase).Enabled);
        }
      }
      Controls.Add(list);
    }
  }

  /// <summary>
  /// The report settings: the report's information (name, author, description, version).
  /// </summary>
  internal class ReportOptionsForm : DesignerDialog
  {
    private Report report;
    private ReportInfo info;

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      if (DialogResult == DialogResult.OK)
        report.ReportInfo = info;
      base.OnFormClosed(e);
    }

    public ReportOptionsForm(Report report) : base(360, 300)
    {
      this.report = report;
      // The grid edits a clone, so Cancel leaves the report's info untouched. OK assigns the
      // edited copy to the report.
      info = report.ReportInfo.Clone();
      Text = Res.Get("Forms,ReportOptions");
      PropertyGrid grid = new PropertyGrid();
      grid.SetBounds(8, 8, 344, 246);
      grid.ToolbarVisible = false;
      grid.HelpVisible = false;
      grid.SelectedObject = info;
      Controls.Add(grid);
    }
  }
}

namespace FastReport.Design.PageDesigners.Page
{
  /// <summary>
  /// The options of the report page designer: units, grid snapping, guides.
  /// </summary>
  internal class ReportPageOptions : DesignerOptionsPage
  {
    private ReportPageDesigner designer;
    private ComboBox cbUnits;
    private CheckBox cbSnap;
    private CheckBox cbGrid;
    private CheckBox cbGuides;
    /// <summary>
    /// Same order as the items of cbUnits, so the selected index maps straight to a unit.
    /// </summary>
    private static readonly PageUnits[] units = { PageUnits.Millimeters, PageUnits.Centimeters, PageUnits.Inches, PageUnits.HundrethsOfInch };

    public override void Init()
    {
      // IndexOf returns -1 when the current unit is not in the array. The combo is then left
      // without a selection, and Done keeps the unit unchanged.
      cbUnits.SelectedIndex = Array.IndexOf(units, ReportWorkspace.ReportSettings.PageUnits);
      cbSnap.Checked = ReportWorkspace.SnapToGrid;
      cbGrid.Checked = ReportWorkspace.Grid.Visible;
      cbGuides.Checked = ReportWorkspace.ShowGuides;
    }

    public override void Done(DialogResult result)
    {
      // Settings are applied only on OK. UpdateContent then refreshes the page designer with the
      // new settings.
      if (result != DialogResult.OK)
        return;
      if (cbUnits.SelectedIndex != -1)
        ReportWorkspace.ReportSettings.PageUnits = units[cbUnits.SelectedIndex];
      ReportWorkspace.SnapToGrid = cbSnap.Checked;
      ReportWorkspace.Grid.Visible = cbGrid.Checked;
      ReportWorkspace.ShowGuides = cbGuides.Checked;
      designer.UpdateContent();
    }

    public ReportPageOptions(ReportPageDesigner designer)
    {
      this.designer = designer;
      // The tab is built inside tc1. DesignerOptionsForm moves it into its own tab control.
      TabPage page = new TabPage(Res.Get("Designer,Options,ReportPage"));
      MyRes res = new MyRes("ComponentMenu,Page,Rulers,Units");
      cbUnits = new ComboBox();
      cbUnits.DropDownStyle = ComboBoxStyle.DropDownList;
      cbUnits.Items.AddRange(new object[] { res.Get("Millimeters"), res.Get("Centimeters"), res.Get("Inches"), res.Get("HundrethsOfInch") });
      cbUnits.SetBounds(12, 12, 160, 20);
      cbSnap = FastReport.Forms.DesignerDialog.NewCheckBox(Res.Get("Designer,Options,ReportPage,SnapToGrid"), 12, 44, 300);
      cbGrid = FastReport.Forms.DesignerDialog.NewCheckBox(Res.Get("Designer,Options,ReportPage,ShowGrid"), 12, 68, 300);
      cbGuides = FastReport.Forms.DesignerDialog.NewCheckBox(Res.Get("Designer,Options,ReportPage,ShowGuides"), 12, 92, 300);
      page.Controls.AddRange(new Control[] { cbUnits, cbSnap, cbGrid, cbGuides });
      tc1.TabPages.Add(page);
    }
  }
}

namespace FastReport.Forms
{
  /// <summary>
  /// Edits a border: its lines, color, width and line style, and its shadow.
  /// </summary>
  internal class BorderEditorForm : DesignerDialog
  {
    /// <summary>
    /// The setter stores the caller's Border reference, and OnFormClosed writes into that same
    /// object. The caller's border is therefore changed in place on OK.
    /// </summary>
    private Border border = new Border();
    private CheckBox[] cbLines;
    /// <summary>
    /// The order matches the cbLines indices. The check boxes are laid out in two columns: index 3
    /// goes to (132, 36).
    /// </summary>
    private static readonly BorderLines[] lines = { BorderLines.Left, BorderLines.Top, BorderLines.Right, BorderLines.Bottom };
    private Button btnColor;
    private NumericUpDown udWidth;
    private ComboBox cbStyle;
    private CheckBox cbShadow;

    /// <summary>Gets or sets the border edited.</summary>
    public Border Border
    {
      get { return border; }
      set
      {
        border = value;
        for (int i = 0; i < lines.Length; i++)
          cbLines[i].Checked = (border.Lines & lines[i]) != 0;
        btnColor.BackColor = border.Color;
        // The width is clamped into the up-down's 0.25–20 range, because NumericUpDown throws when
        // Value falls outside Minimum/Maximum. A width of 0 shows as 0.25.
        udWidth.Value = (decimal)Math.Max(0.25f, Math.Min(20f, border.Width));
        // The combo holds the LineStyle values themselves, so the border's style selects the
        // matching item.
        cbStyle.SelectedItem = border.Style;
        cbShadow.Checked = border.Shadow;
      }
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      if (DialogResult == DialogResult.OK)
      {
        // The line flags are rebuilt from the check boxes: Left and Top checked gives Left | Top.
        BorderLines result = BorderLines.None;
        for (int i = 0; i < lines.Length; i++)
          if (cbLines[i].Checked)
            result |= lines[i];
        border.Lines = result;
        border.Color = btnColor.BackColor;
        border.Width = (float)udWidth.Value;
        if (cbStyle.SelectedItem != null)
          border.Style = (LineStyle)cbStyle.SelectedItem;
        border.Shadow = cbShadow.Checked;
      }
      base.OnFormClosed(e);
    }

    public BorderEditorForm() : base(300, 220)
    {
      MyRes res = new MyRes("Forms,BorderEditor");
      Text = res.Get("");
      cbLines = new CheckBox[lines.Length];
      for (int i = 0; i < lines.Length; i++)
      {
        cbLines[i] = new CheckBox();
        cbLines[i].Text = lines[i].ToString();
        cbLines[i].SetBounds(12 + (i % 2) * 120, 12 + (i / 2) * 24, 110, 20);
        Controls.Add(cbLines[i]);
      }
      btnColor = new Button();
      btnColor.Text = res.Get("Color");
      btnColor.SetBounds(12, 66, 110, 24);
      // The color dialog opens with the current color. The button's background holds the chosen
      // color, which is read back on OK.
      btnColor.Click += (s, e) =>
      {
        using (ColorDialog dialog = new ColorDialog())
        {
          dialog.Color = btnColor.BackColor;
          if (dialog.ShowDialog() == DialogResult.OK)
            btnColor.BackColor = dialog.Color;
        }
      };
      udWidth = new NumericUpDown();
      udWidth.DecimalPlaces = 2;
      udWidth.Increment = 0.25m;
      udWidth.Minimum = 0.25m;
      udWidth.Maximum = 20;
      udWidth.SetBounds(132, 68, 80, 20);
      cbStyle = new ComboBox();
      cbStyle.DropDownStyle = ComboBoxStyle.DropDownList;
      foreach (LineStyle style in Enum.GetValues(typeof(LineStyle)))
        cbStyle.Items.Add(style);
      cbStyle.SetBounds(12, 100, 200, 20);
      cbShadow = NewCheckBox(res.Get("Shadow"), 12, 130, 200);
      Controls.AddRange(new Control[] { btnColor, udWidth, cbStyle, cbShadow });
    }
  }

  /// <summary>
  /// Edits a fill: a solid color (or none).
  /// </summary>
  internal class FillEditorForm : DesignerDialog
  {
    private FillBase fill = new SolidFill();
    private Panel sample;
    private CheckBox cbNone;

    /// <summary>Gets or sets the fill edited.</summary>
    public FillBase Fill
    {
      get { return fill; }
      set
      {
        fill = value;
        // A fill that is not solid is shown as transparent. Alpha 0 checks None, and the sample
        // then shows white.
        Color color = fill is SolidFill ? (fill as SolidFill).Color : Color.Transparent;
        cbNone.Checked = color.A == 0;
        sample.BackColor = color.A == 0 ? Color.White : color;
      }
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      // On OK, a new SolidFill replaces fill instead of changing the old one, so the caller reads
      // the result from Fill. On Cancel, fill stays what was set.
      if (DialogResult == DialogResult.OK)
        fill = new SolidFill(cbNone.Checked ? Color.Transparent : sample.BackColor);
      base.OnFormClosed(e);
    }

    public FillEditorForm() : base(260, 140)
    {
      Text = Res.Get("Forms,FillEditor");
      sample = new Panel();
      sample.BorderStyle = BorderStyle.FixedSingle;
      sample.SetBounds(12, 12, 60, 40);
      Button btnColor = NewButton(Res.Get("Forms,FillEditor,Color"), 84, 18, 100, (s, e) =>
      {
        using (ColorDialog dialog = new ColorDialog())
        {
          dialog.Color = sample.BackColor;
          if (dialog.ShowDialog() == DialogResult.OK)
          {
            sample.BackColor = dialog.Color;
            // Picking a color clears the None check so that the color is used.
            cbNone.Checked = false;
          }
        }
      });
      cbNone = NewCheckBox(Res.Get("Forms,FillEditor,NoFill"), 12, 62, 200);
      Controls.AddRange(new Control[] { sample, btnColor, cbNone });
    }
  }
}
