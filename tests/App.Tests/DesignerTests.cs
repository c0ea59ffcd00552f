/*
 * Drives the report designer control through its commands, menus, key presses and mouse messages,
 * then checks the report, the undo stack, saved files and config that result. Most tests build a
 * report with ReportTab.CreateNewReport, add objects through small helpers, and only then give it
 * to the designer, so those objects are part of the unmodified starting state. Input is sent as
 * raw window messages straight to a control's WindowTarget, so it takes the same path as real
 * input. Workspace settings and Config.Folder are static and shared by every designer in the
 * process, so tests that change them put them back in finally blocks. Private controls are reached
 * through EditorFormsTests.Field, imported statically.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Export.Excel;
using FastReport;
using FastReport.Design;
using FastReport.Design.PageDesigners.Code;
using FastReport.Design.PageDesigners.Page;
using FastReport.Design.StandardDesigner;
using FastReport.Design.ToolWindows;
using FastReport.Forms;
using FastReport.Utils;
using Xunit;
using static App.Tests.EditorFormsTests;

namespace App.Tests
{
    // The designer's commands on a report opened in the designer control.
    public class DesignerTests
    {
        /// <summary>
        /// Creates a 50 by 20 text object at the given left edge of the band. Parent is set first,
        /// so the object is already inside the band's report when CreateUniqueName runs.
        /// </summary>
        private static TextObject AddText(BandBase band, float left)
        {
            TextObject obj = new TextObject();
            obj.Parent = band;
            obj.CreateUniqueName();
            obj.Left = left;
            obj.Width = 50;
            obj.Height = 20;
            return obj;
        }

        /// <summary>
        /// Replaces the whole selection, then calls SelectionChanged. The tests read command
        /// Enabled states right after this call and depend on that notification.
        /// </summary>
        private static void Select(Designer designer, params Base[] objects)
        {
            designer.SelectedObjects.Clear();
            designer.SelectedObjects.AddRange(objects);
            designer.SelectionChanged(null);
        }

        /// <summary>
        /// Assumes the first page is a ReportPage whose first band is a DataBand, which is the
        /// layout the tests get from CreateNewReport; if either cast fails, the result is null.
        /// </summary>
        private static DataBand DataBandOf(Report report)
        {
            return (report.Pages[0] as ReportPage).Bands[0] as DataBand;
        }

        /// <summary>
        /// Exists only to reach the protected ProcessCmdKey, so a key can be tested as a designer
        /// command without a real keyboard.
        /// </summary>
        private class KeyDesigner : DesignerControl
        {
            // the path a key press takes through the designer from the focused control inside it
            public bool Press(Keys keys)
            {
                // Builds a WM_KEYDOWN (0x100) message whose wParam holds only the key code, with
                // the modifier bits masked off, while the full value with modifiers goes in the
                // second argument. The result is true when the designer handled the key as a
                // command and false when it passed it on.
                Message msg = Message.Create(Handle, 0x100, (IntPtr)(int)(keys & Keys.KeyCode), IntPtr.Zero);
                return ProcessCmdKey(ref msg, keys);
            }
        }

        /// <summary>
        /// Takes the newest entry of Application.OpenForms, which here is the prompt or dialog that
        /// the command under test has just opened.
        /// </summary>
        private static Form LastOpenForm()
        {
            return Application.OpenForms[Application.OpenForms.Count - 1];
        }

        /// <summary>
        /// Follows one edit through the modified flag, the undo and redo commands, and saving to
        /// disk.
        /// </summary>
        [Fact]
        public void MovedObjectIsSavedAndUndoRedoFollowTheChange()
        {
            using (DesignerControl designer = new DesignerControl())
            {
                Report report = ReportTab.CreateNewReport();
                TextObject text = AddText(DataBandOf(report), 10);
                designer.Report = report;
                Assert.False(designer.Modified);
                Assert.False(designer.cmdUndo.Enabled);

                text.Left = 100;
                // Changing Left alone is not what the asserts rely on. SetModified marks the
                // report as changed and enables undo, while redo stays disabled until something
                // has been undone.
                designer.SetModified(null, "Move");
                Assert.True(designer.Modified);
                Assert.True(designer.cmdUndo.Enabled);
                Assert.False(designer.cmdRedo.Enabled);

                // A fixed temp path is used, and the check reloads it into a fresh Report, so it
                // tests the file on disk rather than the object in memory.
                string file = Path.Combine(Path.GetTempPath(), "designer-test.frx");
                report.FileName = file;
                designer.cmdSave.Invoke();
                Assert.False(designer.Modified);
                Report loaded = new Report();
                loaded.Load(file);
                Assert.Equal(100f, (loaded.FindObject(text.Name) as TextObject).Left);

                // After undo and redo the object is looked up again by name. That way the asserts
                // hold even if text is no longer the instance inside the report.
                designer.cmdUndo.Invoke();
                Assert.Equal(10f, (report.FindObject(text.Name) as TextObject).Left);
                Assert.True(designer.cmdRedo.Enabled);
                designer.cmdRedo.Invoke();
                Assert.Equal(100f, (report.FindObject(text.Name) as TextObject).Left);
            }
        }

        /// <summary>
        /// a holds group index 1 and b holds 3, so the smallest unused positive index is 2, and c
        /// and d must both get it.
        /// </summary>
        [Fact]
        public void GroupTakesTheSmallestFreeIndexAndNeedsTwoObjects()
        {
            using (DesignerControl designer = new DesignerControl())
            {
                Report report = ReportTab.CreateNewReport();
                DataBand band = DataBandOf(report);
                TextObject a = AddText(band, 0), b = AddText(band, 60), c = AddText(band, 120), d = AddText(band, 180);
                a.GroupIndex = 1;
                b.GroupIndex = 3;
                designer.Report = report;

                // A single object cannot be grouped, so cmdGroup stays disabled until two objects
                // are selected.
                Select(designer, c);
                Assert.False(designer.cmdGroup.Enabled);
                Select(designer, c, d);
                Assert.True(designer.cmdGroup.Enabled);
                designer.cmdGroup.Invoke();
                Assert.Equal(2, c.GroupIndex);
                Assert.Equal(2, d.GroupIndex);
                Assert.True(designer.Modified);

                // Ungroup resets only the selected group's members to 0 and leaves b's unrelated
                // group 3 alone.
                designer.cmdUngroup.Invoke();
                Assert.Equal(0, c.GroupIndex);
                Assert.Equal(3, b.GroupIndex);
                // each is a step of its own to undo
                designer.cmdUndo.Invoke();
                // The first undo reverts the ungroup, bringing back index 2. The second undo
                // reverts the group, bringing back index 0.
                Assert.Equal(2, (report.FindObject(c.Name) as TextObject).GroupIndex);
                designer.cmdUndo.Invoke();
                Assert.Equal(0, (report.FindObject(c.Name) as TextObject).GroupIndex);
            }
        }

        /// <summary>
        /// Gaps start at 180 (a to b) and 220 (b to c). The leftmost object stays put and each
        /// later object moves one more snap step than the one before it, so each gap grows by
        /// exactly one step.
        /// </summary>
        [Fact]
        public void IncreaseHorizontalSpacingWidensEveryGapByAGridStep()
        {
            using (DesignerControl designer = new DesignerControl())
            {
                Report report = ReportTab.CreateNewReport();
                DataBand band = DataBandOf(report);
                TextObject a = AddText(band, 20), b = AddText(band, 200), c = AddText(band, 420);
                designer.Report = report;
                Select(designer, a, b, c);

                designer.SelectedComponents.IncreaseHorizontalSpacing();
                // SnapSize is read from the static grid settings after the call, so the expected
                // values follow whatever grid the process is using.
                float step = ReportWorkspace.Grid.SnapSize;
                Assert.Equal(20f, a.Left);
                Assert.Equal(200 + step, b.Left, 3);
                // For example, with a snap size of 8, b moves to 208 and c to 436. The last
                // argument compares to 3 decimal places.
                Assert.Equal(420 + 2 * step, c.Left, 3);
            }
        }

        /// <summary>
        /// An object restricted with DontDelete is never removed. Delete is disabled when such an
        /// object is the whole selection, but enabled when the selection also holds something
        /// deletable.
        /// </summary>
        [Fact]
        public void DeleteSkipsRestrictedObjectsAndIsDisabledForOneOfThem()
        {
            using (DesignerControl designer = new DesignerControl())
            {
                Report report = ReportTab.CreateNewReport();
                DataBand band = DataBandOf(report);
                TextObject kept = AddText(band, 0), deleted = AddText(band, 60);
                kept.Restrictions = Restrictions.DontDelete;
                designer.Report = report;

                Select(designer, kept);
                Assert.False(designer.cmdDelete.Enabled);
                Select(designer, kept, deleted);
                Assert.True(designer.cmdDelete.Enabled);
                designer.cmdDelete.Invoke();
                // The restricted object is still on its band after the delete, while the other
                // object can no longer be found in the report.
                Assert.Same(band, kept.Parent);
                Assert.Null(report.FindObject(deleted.Name));

            }
        }

        /// <summary>
        /// The list keeps at most eight names, with the newest last. Adding nine names drops r1,
        /// giving r2 to r9. Re-adding r5 moves it to the end instead of adding a second copy. The
        /// empty name leaves the list unchanged, since r2 survives.
        /// </summary>
        [Fact]
        public void RecentFilesKeepEightWithoutDuplicatesNewestLast()
        {
            using (DesignerControl designer = new DesignerControl())
            {
                for (int i = 1; i <= 9; i++)
                    designer.cmdRecentFiles.AddRecentFile("r" + i + ".frx");
                designer.cmdRecentFiles.AddRecentFile("r5.frx");
                designer.cmdRecentFiles.AddRecentFile("");
                Assert.Equal(new[] { "r2.frx", "r3.frx", "r4.frx", "r6.frx", "r7.frx", "r8.frx", "r9.frx", "r5.frx" }, designer.RecentFiles);
                // without a report the list is not offered
                Assert.False(designer.cmdRecentFiles.Enabled);
                designer.Report = ReportTab.CreateNewReport();
                Assert.True(designer.cmdRecentFiles.Enabled);
            }
        }

        /// <summary>
        /// Two separate files are prepared, so the test can tell which one the closing prompt
        /// writes to.
        /// </summary>
        [Fact]
        public void SaveOnCloseWritesTheOpenReportToItsOwnFile()
        {
            string a = Path.Combine(Path.GetTempPath(), "close-a.frx"), b = Path.Combine(Path.GetTempPath(), "close-b.frx");
            ReportTab.CreateNewReport().Save(a);
            ReportTab.CreateNewReport().Save(b);
            string before = File.ReadAllText(a);
            Report report = new Report();
            report.Load(a);
            using (ReportDesignerForm form = new ReportDesignerForm(report, new EnvironmentSettings(), "", a))
            {
                form.Show();
                // The edit below goes through report. The asserts expect that edit to end up in b,
                // which was loaded last, and a to stay exactly as it was.
                form.designer.cmdOpen.LoadFile(b);
                AddText(DataBandOf(report), 10);
                form.designer.SetModified(null, "Insert");
                // the first button of the save prompt: save
                Timer answer = new Timer { Interval = 100 };
                // The timer fires on the UI thread while the modal save prompt runs its own
                // message loop. It stops itself first so it clicks only once, then presses the
                // prompt's first button.
                answer.Tick += (s, e) => { answer.Stop(); LastOpenForm().Controls.OfType<Button>().First().PerformClick(); };
                answer.Start();
                // Close raises the save prompt and does not return until the timer has answered
                // it.
                form.Close();
            }
            Assert.Equal(before, File.ReadAllText(a));
            Assert.Contains("TextObject", File.ReadAllText(b));
        }

        /// <summary>
        /// The match must be on the second page, so the test also checks that Find switches the
        /// designer to that page.
        /// </summary>
        [Fact]
        public void FindShowsThePageOfTheFoundObjectAndCloseClosesTheWindow()
        {
            using (Form host = new Form())
            using (DesignerControl designer = new DesignerControl())
            {
                host.Controls.Add(designer);
                host.Show();
                Report report = ReportTab.CreateNewReport();
                ReportPage page2 = new ReportPage();
                report.Pages.Add(page2);
                // A page added by hand has no bands until the default ones are set, and AddText
                // needs its first DataBand.
                ReportTab.SetDefaultBands(page2);
                TextObject zebra = AddText(page2.Bands[0] as DataBand, 10);
                zebra.Text = "Zebra";
                designer.Report = report;

                designer.cmdFind.Invoke();
                Form find = LastOpenForm();
                // The search text is a lowercase fragment of Zebra, so the search must match part
                // of the text regardless of case. The first TextBox on the find form is used as
                // the search field.
                find.Controls.OfType<TextBox>().First().Text = "zeb";
                (find.AcceptButton as Button).PerformClick();
                Assert.Same(page2, designer.ActiveReportTab.ActivePage);
                Assert.Same(zebra, designer.SelectedObjects[0]);
                (find.CancelButton as Button).PerformClick();
                // The find window stays open after a search. Only its cancel button closes and
                // disposes it.
                Assert.True(find.IsDisposed);
            }
        }

        [Fact]
        public void CtrlSInTheCodeEditorSavesTheScriptWhileCtrlZStaysWithTheEditor()
        {
            using (Form host = new Form())
            using (KeyDesigner designer = new KeyDesigner())
            {
                host.Controls.Add(designer);
                host.Show();
                Report report = ReportTab.CreateNewReport();
                // A random file name keeps this test's save apart from other runs and other tests.
                report.FileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".frx");
                designer.Report = report;
                // Clearing the active page switches the report tab to its code page, which is then
                // cast to CodePageDesigner.
                designer.ActiveReportTab.ActivePage = null;
                CodePageDesigner code = designer.ActiveReportTab.ActivePageDesigner as CodePageDesigner;
                code.Editor.Focus();
                code.Editor.Selection.InsertString("// checked\r\n");

                // Ctrl+Z returns false, so it is left to the focused code editor. Ctrl+S returns
                // true, so it runs the designer's save, and the file then contains the script
                // line.
                Assert.False(designer.Press(Keys.Control | Keys.Z));
                Assert.True(designer.Press(Keys.Control | Keys.S));
                Assert.Contains("// checked", File.ReadAllText(report.FileName));
            }
        }

        /// <summary>
        /// A data header is inserted only as the header of a selected data band. With nothing
        /// selected, no DataHeaderBand appears anywhere in the report.
        /// </summary>
        [Fact]
        public void DataHeaderGoesToTheSelectedDataBandAndNowhereElse()
        {
            using (DesignerControl designer = new DesignerControl())
            {
                Report report = ReportTab.CreateNewReport();
                designer.Report = report;
                ObjectInfo header = new ObjectInfo { Object = typeof(DataHeaderBand) };
                designer.InsertObject(header, InsertFrom.NewObject);
                Assert.DoesNotContain(report.AllObjects.Cast<Base>(), o => o is DataHeaderBand);

                Select(designer, DataBandOf(report));
                designer.InsertObject(header, InsertFrom.NewObject);
                Assert.NotNull(DataBandOf(report).Header);
            }
        }

        [Fact]
        public void TheFileMenuReadsFile()
        {
            // Checks the caption on a freshly created control that has no report loaded.
            using (DesignerControl designer = new DesignerControl())
                Assert.Equal("File", designer.MainMenu.miFile.Text);
        }

        // the designer on a shown form, as a program shows it, on a new report; its data window
        private static ToolWindowBase OnForm(Form form, out DesignerControl designer)
        {
            // The report is assigned before the form is shown, matching the order the helper's
            // callers expect.
            designer = new DesignerControl { Dock = DockStyle.Fill };
            form.Controls.Add(designer);
            designer.Report = ReportTab.CreateNewReport();
            form.Show();
            // The data window is found by its plugin name. The as-cast gives null if the plugin is
            // missing or of another type.
            return designer.Plugins.Find("DictionaryWindow") as ToolWindowBase;
        }

        [Fact]
        public void DataWindowIsShownAtFirstAndStaysHiddenByItsButton()
        {
            string saved = Config.Folder;
            // A new, empty random config folder makes the first RestoreConfig find no saved state
            // and keeps the real settings untouched. The old folder is put back in finally.
            Config.Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                DesignerControl designer;
                using (Form form = new Form())
                {
                    ToolWindowBase window = OnForm(form, out designer);
                    designer.RestoreConfig();
                    Assert.True(window.Visible);
                    // The data window holds exactly one button, and clicking it hides the window.
                    // SaveConfig then writes that hidden state for the second designer to read.
                    window.Controls.OfType<Button>().Single().PerformClick();
                    Assert.False(window.Visible);
                    designer.SaveConfig();
                }
                using (Form form = new Form())
                {
                    ToolWindowBase window = OnForm(form, out designer);
                    designer.RestoreConfig();
                    Assert.False(window.Visible);
                }
            }
            finally
            {
                Config.Folder = saved;
            }
        }

        [Fact]
        public void PageUnitsAreReadBackAtTheNextStart()
        {
            string saved = Config.Folder;
            Config.Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                using (DesignerControl designer = new DesignerControl())
                {
                    designer.Report = ReportTab.CreateNewReport();
                    ReportWorkspace.ReportSettings.PageUnits = PageUnits.Inches;
                    // as the designer form closes: the reports first, then the settings
                    designer.CloseAll();
                    designer.SaveConfig();
                }
                // Page units are static. Setting them back to centimeters before the second
                // designer makes sure that inches can only come from the saved config.
                ReportWorkspace.ReportSettings.PageUnits = PageUnits.Centimeters;
                using (DesignerControl designer = new DesignerControl())
                {
                    designer.Report = ReportTab.CreateNewReport();
                    designer.RestoreConfig();
                    Assert.Equal(PageUnits.Inches, ReportWorkspace.ReportSettings.PageUnits);
                }
            }
            finally
            {
                // Restores the static units for the tests that run later.
                ReportWorkspace.ReportSettings.PageUnits = PageUnits.Centimeters;
                Config.Folder = saved;
            }
        }

        [Fact]
        public void ScriptEditRefreshesTheDataWindow()
        {
            using (Form form = new Form())
            {
                ToolWindowBase window = OnForm(form, out DesignerControl designer);
                window.Show();
                DataTable table = new DataTable();
                table.Columns.Add("Name");
                designer.Report.RegisterData(table, "Orders");
                // Tab 0 is the code page, as the cast on the next line assumes. Appending to the
                // script text should refresh the data window.
                Field<TabControl>(designer.ActiveReportTab, "pageTabs").SelectedIndex = 0;
                (designer.ActiveReportTab.ActivePageDesigner as CodePageDesigner).Editor.Text += "//";
                // The table was registered after the data window was filled, so Orders can only
                // show up as the first child of the first tree node after that refresh.
                Assert.Equal("Orders", Field<TreeView>(window, "tree").Nodes[0].Nodes[0].Text);
            }
        }

        [Fact]
        public void AddDataAddsTheXmlConnectionMadeInTheForm()
        {
            string file = Path.Combine(Path.GetTempPath(), "designer-test.xml");
            // One Person element with a Name child, so the connection should yield a Person table.
            File.WriteAllText(file, "<People><Person><Name>Ann</Name></Person></People>");
            using (Form form = new Form())
            {
                ToolWindowBase window = OnForm(form, out DesignerControl designer);
                window.Show();
                EventHandler fill = null;
                // cmdAddData shows its dialog modally, so the answer is given from
                // Application.Idle while the dialog's loop runs. The handler does nothing until
                // the ConnectionForm exists, then unhooks itself so it acts only once.
                fill = (s, e) =>
                {
                    ConnectionForm dialog = Application.OpenForms.OfType<ConnectionForm>().FirstOrDefault();
                    if (dialog == null)
                        return;
                    Application.Idle -= fill;
                    // The file box sits on the connection editor inside the dialog, so two private
                    // fields are followed to reach it.
                    Field<TextBox>(Field<Control>(dialog, "FEditor"), "tbFile").Text = file;
                    Field<Button>(dialog, "btnOk").PerformClick();
                };
                Application.Idle += fill;
                designer.cmdAddData.Invoke();
                // After OK, the Person table must be both a data source of the report and the
                // first data node in the data window.
                Assert.NotNull(designer.Report.GetDataSource("Person"));
                Assert.Equal("Person", Field<TreeView>(window, "tree").Nodes[0].Nodes[0].Text);
            }
        }

        [Fact]
        public void FirstReportRegistersTheObjects()
        {
            // A new AppDomain starts without the object registrations made by earlier tests. Its
            // ApplicationBase is the test folder so the assemblies can be found there.
            AppDomain domain = AppDomain.CreateDomain("fresh", null,
                new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(DesignerTests).Assembly.Location) });
            try
            {
                // The lambda runs inside the other domain. Its result comes back through SetData
                // and GetData as a bool rather than as a shared object.
                domain.DoCallBack(() =>
                {
                    new Report();
                    AppDomain.CurrentDomain.SetData("text", RegisteredObjects.FindObject(new TextObject()) != null);
                });
                Assert.True((bool)domain.GetData("text"));
            }
            finally
            {
                // Unloads the domain even when the callback throws.
                AppDomain.Unload(domain);
            }
        }

        // a left click on the shown page's workspace at a place in page units, as the mouse gives it
        private static void Click(DesignerControl designer, float x, float y)
        {
            ReportWorkspace workspace = (designer.ActiveReportTab.ActivePageDesigner as ReportPageDesigner).Workspace;
            // Page units are scaled by the workspace zoom factor into pixels. For example, at a
            // factor of 2, x = 10 becomes pixel 20.
            int px = (int)(x * ReportWorkspace.ZoomFactor), py = (int)(y * ReportWorkspace.ZoomFactor);
            // WM_LBUTTONDOWN (0x201) with wParam 1 (left button held), and lParam packing y into
            // the high 16 bits and x into the low 16. Only the press is sent.
            Message down = Message.Create(workspace.Handle, 0x201, (IntPtr)1, (IntPtr)((py << 16) | px));
            workspace.WindowTarget.OnMessage(ref down);
        }

        /// <summary>
        /// InsertObject arms the insertion of a new T, and the click places it. The new object is
        /// taken as the last T in AllObjects.
        /// </summary>
        private static T InsertFromTheMenu<T>(DesignerControl designer, float x, float y) where T : Base
        {
            designer.InsertObject(new ObjectInfo { Object = typeof(T) }, InsertFrom.NewObject);
            Click(designer, x, y);
            return designer.Report.AllObjects.OfType<T>().Last();
        }

        [Fact]
        public void SubreportFromTheMenuGetsAPageOfItsOwnThatPrintsInPlace()
        {
            using (Form form = new Form())
            {
                OnForm(form, out DesignerControl designer);
                Report report = designer.Report;
                DataBand data = DataBandOf(report);
                // Clicking 2 units below the data band's top puts the subreport inside that band.
                SubreportObject subreport = InsertFromTheMenu<SubreportObject>(designer, 10, data.Top + 2);

                Assert.Same(data, subreport.Parent);
                Assert.Same(subreport, subreport.ReportPage.Subreport);
                // The subreport gets its own page, linked back to it, and that page adds a third
                // tab next to the code and first page tabs.
                Assert.Equal(3, Field<TabControl>(designer.ActiveReportTab, "pageTabs").TabPages.Count);
                new TextObject { Name = "Inner", Text = "inside", Width = 50, Height = 20 }.Parent = subreport.ReportPage.Bands[0];
                Report loaded = new Report();
                // Saving to a string and loading it again checks that the link between the
                // subreport and its page survives a save.
                loaded.LoadFromString(report.SaveToString());
                Assert.Same(loaded.FindObject("Inner").Page, (loaded.FindObject(subreport.Name) as SubreportObject).ReportPage);
                loaded.Prepare();
                // The subreport prints in place, so the report still fills a single page. Its band
                // comes right after the host data band, and the subreport object itself is not
                // printed.
                Assert.Equal(1, loaded.PreparedPages.Count);
                using (ReportPage page = loaded.PreparedPages.GetPage(0))
                {
                    int host = page.Bands.Cast<BandBase>().ToList().FindIndex(b => b.Name == data.Name);
                    Assert.Equal("inside", ((TextObject)page.Bands[host + 1].Objects[0]).Text);
                    Assert.Empty(page.Bands[host].Objects.OfType<SubreportObject>());
                }
            }
        }

        [Fact]
        public void DeletingASubreportTakesItsPageAlongAndUndoBringsBothBack()
        {
            using (Form form = new Form())
            {
                OnForm(form, out DesignerControl designer);
                Report report = designer.Report;
                SubreportObject subreport = InsertFromTheMenu<SubreportObject>(designer, 10, DataBandOf(report).Top + 2);
                TabControl tabs = Field<TabControl>(designer.ActiveReportTab, "pageTabs");
                designer.SelectedObjects.Clear();
                designer.SelectedObjects.Add(subreport);
                Control workspace = (designer.ActiveReportTab.ActivePageDesigner as ReportPageDesigner).Workspace;
                // The Delete key goes to the workspace as WM_KEYDOWN (0x100), the way the keyboard
                // would send it.
                Message delete = Message.Create(workspace.Handle, 0x100, (IntPtr)Keys.Delete, IntPtr.Zero);
                workspace.WindowTarget.OnMessage(ref delete);

                // Deleting the subreport also removes its page and tab. Undo restores the object,
                // its page, their link and the tab together.
                Assert.Equal(1, report.Pages.Count);
                Assert.Equal(2, tabs.TabPages.Count);
                designer.cmdUndo.Invoke();
                SubreportObject restored = report.AllObjects.OfType<SubreportObject>().Single();
                Assert.Same(restored, restored.ReportPage.Subreport);
                Assert.Equal(3, tabs.TabPages.Count);
            }
        }

        [Fact]
        public void TableAndMatrixFromTheMenuHaveCellsAndTheMatrixCellsItsMenu()
        {
            using (Form form = new Form())
            {
                OnForm(form, out DesignerControl designer);
                DataBand data = DataBandOf(designer.Report);
                // Inserts a table first, then a matrix at x 400, so the second click does not land
                // on the table.
                FastReport.Table.TableObject table = InsertFromTheMenu<FastReport.Table.TableObject>(designer, 10, data.Top + 2);
                Assert.True(table.ColumnCount > 1 && table.RowCount > 1 && table.Width > 0 && table.Height > 0);
                // Every cell must have its own name, so the count of distinct names equals columns
                // times rows.
                Assert.Equal(table.ColumnCount * table.RowCount, table.AllObjects.OfType<FastReport.Table.TableCell>().Select(c => c.Name).Distinct().Count());

                FastReport.Matrix.MatrixObject matrix = InsertFromTheMenu<FastReport.Matrix.MatrixObject>(designer, 400, data.Top + 2);
                Select(designer, matrix[1, 1]);
                Assert.IsAssignableFrom<FastReport.Matrix.MatrixCellMenuBase>(matrix[1, 1].GetContextMenu().Items[0]);
                // Adds a data cell and rebuilds the template. The same cell's menu then carries
                // the miFCustom item with the text Custom.
                matrix.Data.Cells.Add(new FastReport.Matrix.MatrixCellDescriptor());
                matrix.BuildTemplate();
                Select(designer, matrix[1, 1]);
                Assert.Equal("Custom", Field<FastReport.DevComponents.DotNetBar.ButtonItem>(matrix[1, 1].GetContextMenu().Items[0], "miFCustom").Text);
            }
        }

        [Fact]
        public void GroupHeaderFromTheMenuTakesTheSelectedDataBandAndPrintsEachGroup()
        {
            DataTable items = new DataTable("Items");
            items.Columns.Add("Kind", typeof(string));
            // Two distinct kinds among three rows, so a group header on Kind must print twice.
            foreach (string kind in new[] { "A", "A", "B" })
                items.Rows.Add(kind);
            using (DesignerControl designer = new DesignerControl())
            {
                Report report = ReportTab.CreateNewReport();
                report.RegisterData(items, "Items");
                DataBand data = DataBandOf(report);
                data.DataSource = report.GetDataSource("Items");
                designer.Report = report;
                Select(designer, data);
                designer.InsertObject(new ObjectInfo { Object = typeof(GroupHeaderBand) }, InsertFrom.NewObject);

                GroupHeaderBand group = (report.Pages[0] as ReportPage).Bands.OfType<GroupHeaderBand>().Single();
                // A group header inserted while a data band is selected takes that band as its
                // Data.
                Assert.Same(data, group.Data);
                group.Condition = "[Items.Kind]";
                report.Prepare();
                using (ReportPage page = report.PreparedPages.GetPage(0))
                    Assert.Equal(2, page.Bands.OfType<GroupHeaderBand>().Count());
            }
        }

        [Fact]
        public void GuideClickedOnTheRulerAtHalfZoomIsAddedWhereverOnThePage()
        {
            using (Form form = new Form { Size = new Size(1000, 800) })
            {
                OnForm(form, out DesignerControl designer);
                ReportPageDesigner page = designer.ActiveReportTab.ActivePageDesigner as ReportPageDesigner;
                // Zoom is a static setting. It is set back to 1 in finally, and UpdateContent
                // redraws the page at half zoom first.
                ReportWorkspace.ReportSettings.Zoom = 0.5f;
                try
                {
                    page.UpdateContent();
                    HorzRuler ruler = page.Rulers.HorizontalRuler;
                    // three quarters across the page, in the ruler's strip
                    int x = (int)(ruler.Origin + page.Workspace.Width * 0.75f);
                    foreach (int msg in new[] { 0x201, 0x202 })
                    {
                        // A press (0x201, left button held) followed by a release (0x202, no
                        // buttons), both at the same point.
                        Message click = Message.Create(ruler.Handle, msg, (IntPtr)(msg == 0x201 ? 1 : 0), (IntPtr)((10 << 16) | x));
                        ruler.WindowTarget.OnMessage(ref click);
                    }
                    // Guides may be null when no guide exists, and that counts as zero.
                    Assert.Equal(1, page.Workspace.ReportPage.Guides?.Count ?? 0);
                }
                finally
                {
                    ReportWorkspace.ReportSettings.Zoom = 1;
                }
            }
        }

        [Fact]
        public void ViewSwitchesShowTheMarginsAndTheRulersAndTheVerticalOneIsKept()
        {
            string saved = Config.Folder;
            Config.Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                using (Form form = new Form())
                {
                    OnForm(form, out DesignerControl designer);
                    ReportPageDesigner page = designer.ActiveReportTab.ActivePageDesigner as ReportPageDesigner;
                    // Draws the workspace and counts the pure red pixels in its leftmost column.
                    // The test expects some while margins are shown and none after the switches.
                    Func<int> edge = () =>
                    {
                        using (Bitmap bmp = new Bitmap(page.Workspace.Width, page.Workspace.Height))
                        {
                            page.Workspace.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
                            return Enumerable.Range(0, bmp.Height).Count(y => bmp.GetPixel(0, y).ToArgb() == Color.Red.ToArgb());
                        }
                    };
                    Assert.True(edge() > 0);
                    // the View menu is opened, then each switch clicked
                    ToolStripMenuItem view = Field<ToolStripMenuItem>(designer.MainMenu.miView, "StripItem");
                    // Opening the View menu updates its items. The restore and clear ruler items
                    // are expected to be enabled only while the rulers are shown.
                    Func<bool> rulerItems = () =>
                    {
                        view.ShowDropDown();
                        view.HideDropDown();
                        return Field<FastReport.DevComponents.DotNetBar.ButtonItem>(page, "FMenuRestoreRulers").Enabled &&
                            Field<FastReport.DevComponents.DotNetBar.ButtonItem>(page, "FMenuClearRulersItem").Enabled;
                    };
                    Assert.True(rulerItems());
                    // The menu is reopened before each click so that each switch is clicked
                    // through its ToolStrip item, as a user would click it.
                    foreach (string item in new[] { "FMenuShowMarginsItem", "FMenuHorzRulerItem", "FMenuVertRulerItem" })
                    {
                        view.ShowDropDown();
                        Field<ToolStripItem>(Field<FastReport.DevComponents.DotNetBar.ButtonItem>(page, item), "StripItem").PerformClick();
                    }
                    Assert.Equal(0, edge());
                    Assert.False(page.Rulers.HorizontalRuler.Visible || page.Rulers.VerticalRuler.Visible);
                    Assert.False(rulerItems());
                    designer.CloseAll();
                    designer.SaveConfig();
                }
                // The vertical ruler is forced on statically, so the hidden state after
                // RestoreConfig can only come from the saved config.
                ReportWorkspace.ShowVertRuler = true;
                using (Form form = new Form())
                {
                    OnForm(form, out DesignerControl designer);
                    designer.RestoreConfig();
                    Assert.False((designer.ActiveReportTab.ActivePageDesigner as ReportPageDesigner).Rulers.VerticalRuler.Visible);
                }
            }
            finally
            {
                // Turns all three static switches back on for later tests.
                ReportWorkspace.ShowMargins = ReportWorkspace.ShowHorzRuler = ReportWorkspace.ShowVertRuler = true;
                Config.Folder = saved;
            }
        }

        [Fact]
        public void SaveAsRdlWritesTheTextsAsXmlText()
        {
            using (DesignerControl designer = new DesignerControl())
            {
                Report report = ReportTab.CreateNewReport();
                // The text holds XML special characters. InnerText decodes them, so an exact match
                // shows they were written as escaped text.
                AddText(DataBandOf(report), 10).Text = "Q&A <1>";
                string file = Path.Combine(Path.GetTempPath(), "designer-test.rdl");
                // Removes any earlier output, so the file loaded below is from this run.
                File.Delete(file);
                // the Yes (default button) of the export's warning
                EventHandler yes = (s, e) => (Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible)?.AcceptButton as Button)?.PerformClick();
                Application.Idle += yes;
                try
                {
                    (designer.Plugins.Find("RDLExportPlugin") as FastReport.Design.ExportPlugins.ExportPlugin).SaveReport(report, file);
                }
                finally
                {
                    // Unhooks the handler, so later modal forms in the process are not answered.
                    Application.Idle -= yes;
                }
                System.Xml.XmlDocument rdl = new System.Xml.XmlDocument();
                rdl.Load(file);
                Assert.Contains(rdl.GetElementsByTagName("Value").Cast<System.Xml.XmlNode>(), v => v.InnerText == "Q&A <1>");
            }
        }
    }
}
