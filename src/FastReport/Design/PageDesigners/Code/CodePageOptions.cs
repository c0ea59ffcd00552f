/*
 * Shows the code editor settings from CodePageSettings as four check boxes and a tab-size spinner
 * on a single tab page, and writes them back. The constructor builds the controls. Init copies the
 * static settings into them and must run before the dialog is shown. Done stores them back only
 * when the dialog closed with OK, then asks the code page designer to apply them.
 */
using System.Windows.Forms;
using FastReport.Utils;

namespace FastReport.Design.PageDesigners.Code
{
  /// <summary>
  /// The options of the code page: the editor settings kept in <see cref="CodePageSettings"/>.
  /// </summary>
  internal class CodePageOptions : DesignerOptionsPage
  {
    private CodePageDesigner designer;
    private CheckBox cbNavigate;
    private CheckBox cbUseSpaces;
    private CheckBox cbOutlining;
    private CheckBox cbGutter;
    private NumericUpDown udTabSize;

    private CheckBox AddCheckBox(TabPage page, string text, int top)
    {
      CheckBox box = new CheckBox();
      box.Text = text;
      // The caller's top values 12, 36, 60 and 84 stack the boxes 24 pixels apart, each 20 pixels
      // high.
      box.SetBounds(12, top, 300, 20);
      page.Controls.Add(box);
      return box;
    }

    public override void Init()
    {
      cbNavigate.Checked = CodePageSettings.NavigateEnabled;
      cbUseSpaces.Checked = CodePageSettings.UseSpaces;
      cbOutlining.Checked = CodePageSettings.AllowOutlining;
      cbGutter.Checked = CodePageSettings.ShowGutter;
      // The spinner only accepts 1..16, set in the constructor, so a stored tab size outside that
      // range makes the Value setter throw ArgumentOutOfRangeException.
      udTabSize.Value = CodePageSettings.TabSize;
    }

    public override void Done(DialogResult result)
    {
      // Cancel or any other result leaves every setting as it was and skips ApplySettings.
      if (result != DialogResult.OK)
        return;
      CodePageSettings.NavigateEnabled = cbNavigate.Checked;
      CodePageSettings.UseSpaces = cbUseSpaces.Checked;
      CodePageSettings.AllowOutlining = cbOutlining.Checked;
      CodePageSettings.ShowGutter = cbGutter.Checked;
      CodePageSettings.TabSize = (int)udTabSize.Value;
      designer.ApplySettings();
    }

    public CodePageOptions(CodePageDesigner designer)
    {
      this.designer = designer;
      MyRes res = new MyRes("Forms,CodePageOptions");
      TabPage page = new TabPage(res.Get(""));
      cbNavigate = AddCheckBox(page, res.Get("EnableNavigation"), 12);
      cbUseSpaces = AddCheckBox(page, res.Get("UseSpaces"), 36);
      cbOutlining = AddCheckBox(page, res.Get("AllowOutlining"), 60);
      cbGutter = AddCheckBox(page, res.Get("ShowGutter"), 84);
      Label label = new Label();
      label.Text = res.Get("TabSize");
      label.SetBounds(12, 112, 120, 20);
      udTabSize = new NumericUpDown();
      // These bounds also limit what Done can store as TabSize.
      udTabSize.Minimum = 1;
      udTabSize.Maximum = 16;
      udTabSize.SetBounds(140, 110, 60, 20);
      page.Controls.AddRange(new Control[] { label, udTabSize });
      tc1.TabPages.Add(page);
    }
  }
}
