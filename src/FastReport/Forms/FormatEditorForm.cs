/*
 * Lets the user choose and tune a display format for each expression of a text object, with a live
 * sample. Setting TextObject builds, for every expression, eight candidate format instances in
 * page order and records which one is selected. Choosing an expression sets CurrentIndex, which
 * switches the page and loads that set into the controls. Each control event writes back into the
 * current set and redraws the sample. Switching pages records the chosen format, and Formats
 * assembles the result; callers set TextObject after construction and read Formats afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FastReport.Utils;
using FastReport.Format;
using FastReport.Controls;
using System.Globalization;

namespace FastReport.Forms
{
    internal class FormatEditorForm : BaseDialogForm
  {
    private TextObjectBase textObject;
    /// <summary>
    /// Index into formatSets and formatIndices of the expression now being edited; every Current*
    /// getter and event handler reads through it.
    /// </summary>
    private int currentIndex;
    /// <summary>
    /// One array per expression holding General, Number, Currency, Date, Time, Percent, Boolean and
    /// Custom at positions 0 to 7, the same order as the pages added to pcFormats and the fixed
    /// indices used by the Current* getters.
    /// </summary>
    private List<FormatBase[]> formatSets;
    /// <summary>
    /// Per expression, the index of the chosen page, which is also the position of the chosen
    /// instance in that expression's array in formatSets.
    /// </summary>
    private List<int> formatIndices;
    private System.ComponentModel.IContainer components;
    private PageControl pcFormats;
    private PageControlPage pnGeneral;
    private PageControlPage pnNumber;
    private PageControlPage pnCurrency;
    private PageControlPage pnDate;
    private PageControlPage pnTime;
    private PageControlPage pnPercent;
    private PageControlPage pnBoolean;
    private PageControlPage pnCustom;
    private GroupBox gbSample;
    private Label lblSample;
    private Label lblNumberDecimalSeparator;
    private Label lblNumberDecimalDigits;
    private CheckBox cbNumberUseLocale;
    private Label lblNumberNegativePattern;
    private Label lblNumberGroupSeparator;
    private ComboBox cbxNumberNegativePattern;
    private ComboBox cbxNumberGroupSeparator;
    private ComboBox cbxNumberDecimalSeparator;
    private NumericUpDown udNumberDecimalDigits;
    private ComboBox cbxCurrencyNegativePattern;
    private ComboBox cbxCurrencyPositivePattern;
    private ComboBox cbxCurrencyGroupSeparator;
    private ComboBox cbxCurrencyDecimalSeparator;
    private NumericUpDown udCurrencyDecimalDigits;
    private Label lblCurrencyNegativePattern;
    private Label lblCurrencyPositivePattern;
    private Label lblCurrencyGroupSeparator;
    private Label lblCurrencyDecimalSeparator;
    private Label lblCurrencyDecimalDigits;
    private CheckBox cbCurrencyUseLocale;
    private ListBox lbxDate;
    private ListBox lbxTime;
    private ComboBox cbxCurrencySymbol;
    private Label lblCurrencySymbol;
    private ComboBox cbxPercentNegativePattern;
    private ComboBox cbxPercentGroupSeparator;
    private ComboBox cbxPercentDecimalSeparator;
    private NumericUpDown udPercentDecimalDigits;
    private Label lblPercentNegativePattern;
    private Label lblPercentGroupSeparator;
    private Label lblPercentDecimalSeparator;
    private Label lblPercentDecimalDigits;
    private CheckBox cbPercentUseLocale;
    private ComboBox cbxPercentSymbol;
    private Label lblPercentSymbol;
    private ComboBox cbxTrueText;
    private ComboBox cbxFalseText;
    private Label lblTrueText;
    private Label lblFalseText;
    private ListBox lbxCustom;
    private TextBox tbCustom;
    private ComboBox cbxPercentPositivePattern;
    private Label lblPercentPositivePattern;
    private Label lblExpression;
    private ComboBox cbxExpression;

    /// <summary>
    /// Localize must follow InitializeComponent because it fills item lists of controls created
    /// there.
    /// </summary>
    public FormatEditorForm()
    {
      InitializeComponent();
      Localize();
    }

    public TextObjectBase TextObject
    {
      get { return textObject; }
      set
      {
        textObject = value;
        // An object with no expressions still gets one blank entry, so at least one format set
        // exists and selecting index 0 below is valid.
        string[] exprs = textObject.GetExpressions();
        if (exprs == null || exprs.Length == 0)
          exprs = new string[] { "" };
        cbxExpression.Items.AddRange(exprs);
        // With a single expression the selector is hidden; the page control, buttons and sample
        // box move up 32 pixels and the form shrinks by the same amount, closing the gap.
        if (exprs.Length < 2)
        {
          lblExpression.Visible = false;
          cbxExpression.Visible = false;
          pcFormats.Top -= 32;
          btnOk.Top -= 32;
          btnCancel.Top -= 32;
          gbSample.Top -= 32;
          Height -= 32;
        }

        formatSets = new List<FormatBase[]>();
        formatIndices = new List<int>();
        
        for (int i = 0; i < exprs.Length; i++)
        {
          // Expressions beyond the object's format count start as General, so the result always
          // holds one format per expression.
          FormatBase format = null;

          // check that the i-th value exists
          if (i < textObject.Formats.Count)
            format = textObject.Formats[i];
          else
            format = new GeneralFormat();

          // Each expression gets its own fresh instances, so edits made on one expression's pages
          // stay separate from another's.
          FormatBase[] formats = new FormatBase[] { new GeneralFormat(), new NumberFormat(),
            new CurrencyFormat(), new DateFormat(), new TimeFormat(), new PercentFormat(),
            new BooleanFormat(), new CustomFormat() };

          formatSets.Add(formats);

          int selected = 0;
          // Matching is by exact runtime type. For example, with two expressions and formats
          // [Currency], set 0 holds a clone at 2 with selected 2, and set 1 keeps defaults with
          // selected 0. A type matching none of the eight leaves selected at 0.
          for (int j = 0; j < formats.Length; j++)
          {
            if (formats[j].GetType() == format.GetType())
            {
              formats[j] = format.Clone();
              selected = j;
              break;
            }
          }
          formatIndices.Add(selected);
        }

        // Going from no selection to 0 raises SelectedIndexChanged, whose handler sets
        // CurrentIndex and loads set 0 into the page and controls.
        cbxExpression.SelectedIndex = 0;
      }
    }

    /// <summary>
    /// Builds a new collection on each read, one entry per expression in expression order, taking
    /// only the instance on that expression's chosen page; edits on other pages are dropped.
    /// </summary>
    public FormatCollection Formats
    {
      get
      {
        FormatCollection result = new FormatCollection();
        
        for (int i = 0; i < formatSets.Count; i++)
        {
          FormatBase format = formatSets[i][formatIndices[i]];
          result.Add(format);
        }
        return result;
      }
    }

    private int CurrentIndex
    {
      get { return currentIndex; }
      set
      {
        // The page is switched before UpdateControls, so the visible page matches the set whose
        // values are being loaded.
        currentIndex = value;
        pcFormats.ActivePageIndex = formatIndices[currentIndex];
        UpdateControls();
      }
    }

    /// <summary>
    /// The instance behind the selected page for the current expression; only this one drives the
    /// sample.
    /// </summary>
    private FormatBase CurrentFormat
    {
      get
      {
        int index = formatIndices[currentIndex];
        return formatSets[currentIndex][index];
      }
    }

    /// <summary>
    /// These getters return their fixed slot regardless of the selected page, so settings on every
    /// page are kept while the user moves between pages.
    /// </summary>
    private NumberFormat CurrentNumber
    {
      get { return formatSets[currentIndex][1] as NumberFormat; }
    }

    private CurrencyFormat CurrentCurrency
    {
      get { return formatSets[currentIndex][2] as CurrencyFormat; }
    }

    private DateFormat CurrentDate
    {
      get { return formatSets[currentIndex][3] as DateFormat; }
    }

    private TimeFormat CurrentTime
    {
      get { return formatSets[currentIndex][4] as TimeFormat; }
    }

    private PercentFormat CurrentPercent
    {
      get { return formatSets[currentIndex][5] as PercentFormat; }
    }

    private BooleanFormat CurrentBoolean
    {
      get { return formatSets[currentIndex][6] as BooleanFormat; }
    }

    private CustomFormat CurrentCustom
    {
      get { return formatSets[currentIndex][7] as CustomFormat; }
    }

    /// <summary>
    /// Only the selected page's format is previewed, so editing a page that is not selected changes
    /// nothing here until it becomes selected.
    /// </summary>
    private void UpdateSample()
    {
      lblSample.Text = CurrentFormat.GetSampleValue();
    }
    
    /// <summary>
    /// Assigning control values raises their change events, which write the same values back and
    /// refresh the sample. Checking a UseLocale box runs its handler, which fills the fields from
    /// the current culture. With UseLocale on, the stored field values are not shown here.
    /// </summary>
    private void UpdateControls()
    {
      cbNumberUseLocale.Checked = CurrentNumber.UseLocale;
      if (!CurrentNumber.UseLocale)
      {
        // The up-down's range is left at its default, 0 to 100; a DecimalDigits value outside it
        // makes the assignment throw.
        udNumberDecimalDigits.Value = CurrentNumber.DecimalDigits;
        cbxNumberDecimalSeparator.Text = CurrentNumber.DecimalSeparator;
        cbxNumberGroupSeparator.Text = CurrentNumber.GroupSeparator;
        // SelectedIndex must be within the list's item count, 0 to 4 here, or the assignment
        // throws.
        cbxNumberNegativePattern.SelectedIndex = CurrentNumber.NegativePattern;
      }

      cbCurrencyUseLocale.Checked = CurrentCurrency.UseLocale;
      if (!CurrentCurrency.UseLocale)
      {
        udCurrencyDecimalDigits.Value = CurrentCurrency.DecimalDigits;
        cbxCurrencyDecimalSeparator.Text = CurrentCurrency.DecimalSeparator;
        cbxCurrencyGroupSeparator.Text = CurrentCurrency.GroupSeparator;
        cbxCurrencyPositivePattern.SelectedIndex = CurrentCurrency.PositivePattern;
        cbxCurrencyNegativePattern.SelectedIndex = CurrentCurrency.NegativePattern;
        cbxCurrencySymbol.Text = CurrentCurrency.CurrencySymbol;
      }

      lbxDate.SelectedItem = CurrentDate.Format;
      lbxTime.SelectedItem = CurrentTime.Format;
      
      cbPercentUseLocale.Checked = CurrentPercent.UseLocale;
      if (!CurrentPercent.UseLocale)
      {
        udPercentDecimalDigits.Value = CurrentPercent.DecimalDigits;
        cbxPercentDecimalSeparator.Text = CurrentPercent.DecimalSeparator;
        cbxPercentGroupSeparator.Text = CurrentPercent.GroupSeparator;
        cbxPercentPositivePattern.SelectedIndex = CurrentPercent.PositivePattern;
        cbxPercentNegativePattern.SelectedIndex = CurrentPercent.NegativePattern;
        cbxPercentSymbol.Text = CurrentPercent.PercentSymbol;
      }

      cbxFalseText.Text = CurrentBoolean.FalseText;
      cbxTrueText.Text = CurrentBoolean.TrueText;

      tbCustom.Text = CurrentCustom.Format;
    }

    /// <summary>
    /// Checking copies the current culture's number settings into the controls. Their own handlers
    /// then store them in CurrentNumber; for example, a culture with two decimal digits sets
    /// DecimalDigits to 2. The fields are then greyed out while the box stays checked.
    /// </summary>
    private void cbNumberUseLocale_CheckedChanged(object sender, EventArgs e)
    {
      CurrentNumber.UseLocale = cbNumberUseLocale.Checked;
      
      if (cbNumberUseLocale.Checked)
      {
        NumberFormatInfo nfi = CultureInfo.CurrentCulture.NumberFormat;
        udNumberDecimalDigits.Value = nfi.NumberDecimalDigits;
        cbxNumberDecimalSeparator.Text = nfi.NumberDecimalSeparator;
        cbxNumberGroupSeparator.Text = nfi.NumberGroupSeparator;
        cbxNumberNegativePattern.SelectedIndex = nfi.NumberNegativePattern;
      }

      Control[] controls = new Control[] { lblNumberDecimalDigits, udNumberDecimalDigits,
        lblNumberDecimalSeparator, cbxNumberDecimalSeparator,
        lblNumberGroupSeparator, cbxNumberGroupSeparator,
        lblNumberNegativePattern, cbxNumberNegativePattern };
      foreach (Control c in controls)
        c.Enabled = !cbNumberUseLocale.Checked;

      UpdateSample();
    }

    private void udNumberDecimalDigits_ValueChanged(object sender, EventArgs e)
    {
      // NumericUpDown holds a decimal, so the cast keeps only the whole part.
      CurrentNumber.DecimalDigits = (int)udNumberDecimalDigits.Value;
      UpdateSample();
    }

    private void cbxNumberDecimalSeparator_TextChanged(object sender, EventArgs e)
    {
      CurrentNumber.DecimalSeparator = cbxNumberDecimalSeparator.Text;
      UpdateSample();
    }

    private void cbxNumberGroupSeparator_TextChanged(object sender, EventArgs e)
    {
      // The localized "none" entry stands for no grouping and is stored as an empty string; any
      // other text, typed or picked, is stored as it is.
      if (cbxNumberGroupSeparator.Text == Res.Get("Misc,Utils,NoneSeparator"))
        CurrentNumber.GroupSeparator = "";
      else
        CurrentNumber.GroupSeparator = cbxNumberGroupSeparator.Text;
      UpdateSample();
    }

    private void cbxNumberNegativePattern_SelectedValueChanged(object sender, EventArgs e)
    {
      // List positions follow the NumberFormatInfo pattern numbering, so the index itself is the
      // stored pattern.
      CurrentNumber.NegativePattern = cbxNumberNegativePattern.SelectedIndex;
      UpdateSample();
    }

    /// <summary>
    /// Same flow as the number page, using the culture's currency values and also enabling or
    /// disabling the symbol field.
    /// </summary>
    private void cbCurrencyUseLocale_CheckedChanged(object sender, EventArgs e)
    {
      CurrentCurrency.UseLocale = cbCurrencyUseLocale.Checked;
      if (cbCurrencyUseLocale.Checked)
      {
        NumberFormatInfo nfi = CultureInfo.CurrentCulture.NumberFormat;
        udCurrencyDecimalDigits.Value = nfi.CurrencyDecimalDigits;
        cbxCurrencyDecimalSeparator.Text = nfi.CurrencyDecimalSeparator;
        cbxCurrencyGroupSeparator.Text = nfi.CurrencyGroupSeparator;
        cbxCurrencyPositivePattern.SelectedIndex = nfi.CurrencyPositivePattern;
        cbxCurrencyNegativePattern.SelectedIndex = nfi.CurrencyNegativePattern;
        cbxCurrencySymbol.Text = nfi.CurrencySymbol;
      }

      Control[] controls = new Control[] { lblCurrencyDecimalDigits, udCurrencyDecimalDigits,
        lblCurrencyDecimalSeparator, cbxCurrencyDecimalSeparator,
        lblCurrencyGroupSeparator, cbxCurrencyGroupSeparator,
        lblCurrencyPositivePattern, cbxCurrencyPositivePattern,
        lblCurrencyNegativePattern, cbxCurrencyNegativePattern,
        lblCurrencySymbol, cbxCurrencySymbol };
      foreach (Control c in controls)
        c.Enabled = !cbCurrencyUseLocale.Checked;

      UpdateSample();
    }

    private void udCurrencyDecimalDigits_ValueChanged(object sender, EventArgs e)
    {
      CurrentCurrency.DecimalDigits = (int)udCurrencyDecimalDigits.Value;
      UpdateSample();
    }

    private void cbxCurrencyDecimalSeparator_TextChanged(object sender, EventArgs e)
    {
      CurrentCurrency.DecimalSeparator = cbxCurrencyDecimalSeparator.Text;
      UpdateSample();
    }

    private void cbxCurrencyGroupSeparator_TextChanged(object sender, EventArgs e)
    {
      if (cbxCurrencyGroupSeparator.Text == Res.Get("Misc,Utils,NoneSeparator"))
        CurrentCurrency.GroupSeparator = "";
      else
        CurrentCurrency.GroupSeparator = cbxCurrencyGroupSeparator.Text;
      UpdateSample();
    }

    private void cbxCurrencyPositivePattern_SelectedValueChanged(object sender, EventArgs e)
    {
      CurrentCurrency.PositivePattern = cbxCurrencyPositivePattern.SelectedIndex;
      UpdateSample();
    }

    private void cbxCurrencyNegativePattern_SelectedValueChanged(object sender, EventArgs e)
    {
      CurrentCurrency.NegativePattern = cbxCurrencyNegativePattern.SelectedIndex;
      UpdateSample();
    }

    private void cbxCurrencySymbol_TextChanged(object sender, EventArgs e)
    {
      // Uses the same "none" entry as the separators, mapping it to an empty currency symbol.
      if (cbxCurrencySymbol.Text == Res.Get("Misc,Utils,NoneSeparator"))
        CurrentCurrency.CurrencySymbol = "";
      else
        CurrentCurrency.CurrencySymbol = cbxCurrencySymbol.Text;
      UpdateSample();
    }

    private void lbxDate_SelectedIndexChanged(object sender, EventArgs e)
    {
      // When the selection is cleared, SelectedItem is null and null is stored.
      CurrentDate.Format = (string)lbxDate.SelectedItem;
      UpdateSample();
    }

    private void lbxTime_SelectedIndexChanged(object sender, EventArgs e)
    {
      CurrentTime.Format = (string)lbxTime.SelectedItem;
      UpdateSample();
    }

    /// <summary>
    /// Same flow as the number page, using the culture's percent values, patterns and symbol.
    /// </summary>
    private void cbPercentUseLocale_CheckedChanged(object sender, EventArgs e)
    {
      CurrentPercent.UseLocale = cbPercentUseLocale.Checked;
      if (cbPercentUseLocale.Checked)
      {
        NumberFormatInfo nfi = CultureInfo.CurrentCulture.NumberFormat;
        udPercentDecimalDigits.Value = nfi.PercentDecimalDigits;
        cbxPercentDecimalSeparator.Text = nfi.PercentDecimalSeparator;
        cbxPercentGroupSeparator.Text = nfi.PercentGroupSeparator;
        cbxPercentPositivePattern.SelectedIndex = nfi.PercentPositivePattern;
        cbxPercentNegativePattern.SelectedIndex = nfi.PercentNegativePattern;
        cbxPercentSymbol.Text = nfi.PercentSymbol;
      }

      Control[] controls = new Control[] { lblPercentDecimalDigits, udPercentDecimalDigits,
        lblPercentDecimalSeparator, cbxPercentDecimalSeparator,
        lblPercentGroupSeparator, cbxPercentGroupSeparator,
        lblPercentPositivePattern, cbxPercentPositivePattern,
        lblPercentNegativePattern, cbxPercentNegativePattern,
        lblPercentSymbol, cbxPercentSymbol };
      foreach (Control c in controls)
        c.Enabled = !cbPercentUseLocale.Checked;

      UpdateSample();
    }

    private void udPercentDecimalDigits_ValueChanged(object sender, EventArgs e)
    {
      CurrentPercent.DecimalDigits = (int)udPercentDecimalDigits.Value;
      UpdateSample();
    }

    private void cbxPercentDecimalSeparator_TextChanged(object sender, EventArgs e)
    {
      CurrentPercent.DecimalSeparator = cbxPercentDecimalSeparator.Text;
      UpdateSample();
    }

    private void cbxPercentGroupSeparator_TextChanged(object sender, EventArgs e)
    {
      if (cbxPercentGroupSeparator.Text == Res.Get("Misc,Utils,NoneSeparator"))
        CurrentPercent.GroupSeparator = "";
      else
        CurrentPercent.GroupSeparator = cbxPercentGroupSeparator.Text;
      UpdateSample();
    }

    private void cbxPercentPositivePattern_SelectedValueChanged(object sender, EventArgs e)
    {
      CurrentPercent.PositivePattern = cbxPercentPositivePattern.SelectedIndex;
      UpdateSample();
    }

    private void cbxPercentNegativePattern_SelectedValueChanged(object sender, EventArgs e)
    {
      CurrentPercent.NegativePattern = cbxPercentNegativePattern.SelectedIndex;
      UpdateSample();
    }

    private void cbxPercentSymbol_TextChanged(object sender, EventArgs e)
    {
      // Text is stored exactly as typed or picked.
      CurrentPercent.PercentSymbol = cbxPercentSymbol.Text;
      UpdateSample();
    }

    private void cbxFalseText_TextChanged(object sender, EventArgs e)
    {
      CurrentBoolean.FalseText = cbxFalseText.Text;
      UpdateSample();
    }

    private void cbxTrueText_TextChanged(object sender, EventArgs e)
    {
      CurrentBoolean.TrueText = cbxTrueText.Text;
      UpdateSample();
    }

    /// <summary>
    /// Items have the form "label;format", and everything after the first ';' goes into the text
    /// box, whose handler stores it. For example, "Money;0.00" gives "0.00", while an item without
    /// ';' gives IndexOf -1 + 1 = 0 and so the whole string.
    /// </summary>
    private void lbxCustom_SelectedIndexChanged(object sender, EventArgs e)
    {
      // A cleared selection leaves the custom text untouched.
      if (lbxCustom.SelectedIndex == -1)
        return;
      string item = (string)lbxCustom.SelectedItem;
      tbCustom.Text = item.Substring(item.IndexOf(';') + 1);
    }

    private void tbCustom_TextChanged(object sender, EventArgs e)
    {
      CurrentCustom.Format = tbCustom.Text;
      UpdateSample();
    }

    private void cbxExpression_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Loads the chosen expression's page and values, then focuses the page control.
      CurrentIndex = cbxExpression.SelectedIndex;
      pcFormats.Focus();
    }

    private void pcFormats_PageSelected(object sender, EventArgs e)
    {
      // After setup, this is the only place that changes formatIndices, so switching pages is what
      // picks the format returned by Formats.
      formatIndices[currentIndex] = pcFormats.ActivePageIndex;
      UpdateSample();
    }

    /// <summary>
    /// Used by both the date and time lists. Each row shows the pattern applied to one fixed
    /// date-time on the left and the raw pattern right-aligned. Formatting uses the current
    /// culture, so the left text varies with locale.
    /// </summary>
    private void lbxDateTime_DrawItem(object sender, DrawItemEventArgs e)
    {
      e.DrawBackground();
      if (e.Index >= 0)
      {
        string value = (string)(sender as ListBox).Items[e.Index];
        // The item text is placed inside a composite-format placeholder, so the whole string acts
        // as the format specifier.
        string sample = String.Format("{0:" + value + "}", new DateTime(2007, 11, 30, 13, 30, 0));
        TextRenderer.DrawText(e.Graphics, sample, e.Font, e.Bounds.Location, e.ForeColor);
        TextRenderer.DrawText(e.Graphics, value, e.Font, e.Bounds,
          e.ForeColor, TextFormatFlags.Right);
      }
    }

    private void lbxCustom_DrawItem(object sender, DrawItemEventArgs e)
    {
      e.DrawBackground();
      if (e.Index >= 0)
      {
        string value = (string)lbxCustom.Items[e.Index];
        // Only the label before the first ';' is drawn; the format part appears in the text box
        // when the item is selected.
        string text = value.Split(';')[0];
        TextRenderer.DrawText(e.Graphics, text, e.Font, e.Bounds.Location, e.ForeColor);
      }
    }

    /// <summary>
    /// Runs once the form is shown. Each list's height is the page height minus the sample box, a
    /// 32-pixel margin and the list's top; with designer sizes that is 290 - 48 - 32 - 16 = 194 for
    /// the date list.
    /// </summary>
    private void FormatEditorForm_Shown(object sender, EventArgs e)
    {
      // UI fix: adjust listboxes to page height
      lbxDate.Height = pnDate.Height - gbSample.Height - 32 - lbxDate.Top;
      lbxTime.Height = pnDate.Height - gbSample.Height - 32 - lbxTime.Top;
      lbxCustom.Height = pnDate.Height - gbSample.Height - 32 - lbxCustom.Top;

      // These lists are owner-drawn with fixed item height, so the row height must be set
      // explicitly to fit the drawn text.
      lbxDate.ItemHeight = DrawUtils.DefaultItemHeight;
      lbxTime.ItemHeight = DrawUtils.DefaultItemHeight;
      lbxCustom.ItemHeight = DrawUtils.DefaultItemHeight;
    }

    /// <summary>
    /// Sets captions and fills every option list, and it runs once from the constructor. Loading
    /// the same items again would duplicate them.
    /// </summary>
    public override void Localize()
    {
      base.Localize();
      MyRes res = new MyRes("FormatEditor");
      Text = res.Get("");
      gbSample.Text = Res.Get("Misc,Preview");
      lblExpression.Text = res.Get("Expression");
      pnGeneral.Text = res.Get("General");
      pnNumber.Text = res.Get("Number");
      pnCurrency.Text = res.Get("Currency");
      pnDate.Text = res.Get("Date");
      pnTime.Text = res.Get("Time");
      pnPercent.Text = res.Get("Percent");
      pnBoolean.Text = res.Get("Boolean");
      pnCustom.Text = res.Get("Custom");
      cbNumberUseLocale.Text = res.Get("UseLocaleSettings");
      cbCurrencyUseLocale.Text = res.Get("UseLocaleSettings");
      cbPercentUseLocale.Text = res.Get("UseLocaleSettings");
      lblNumberDecimalDigits.Text = res.Get("DecimalDigits");
      lblNumberDecimalSeparator.Text = res.Get("DecimalSeparator");
      lblNumberGroupSeparator.Text = res.Get("GroupSeparator");
      lblNumberNegativePattern.Text = res.Get("NegativePattern");
      lblCurrencyDecimalDigits.Text = res.Get("DecimalDigits");
      lblCurrencyDecimalSeparator.Text = res.Get("DecimalSeparator");
      lblCurrencyGroupSeparator.Text = res.Get("GroupSeparator");
      lblCurrencyPositivePattern.Text = res.Get("PositivePattern");
      lblCurrencyNegativePattern.Text = res.Get("NegativePattern");
      lblCurrencySymbol.Text = res.Get("CurrencySymbol");
      lblPercentDecimalDigits.Text = res.Get("DecimalDigits");
      lblPercentDecimalSeparator.Text = res.Get("DecimalSeparator");
      lblPercentGroupSeparator.Text = res.Get("GroupSeparator");
      lblPercentPositivePattern.Text = res.Get("PositivePattern");
      lblPercentNegativePattern.Text = res.Get("NegativePattern");
      lblPercentSymbol.Text = res.Get("PercentSymbol");
      lblFalseText.Text = res.Get("FalseText");
      lblTrueText.Text = res.Get("TrueText");

      // Numbered resource keys are read from 1 upward. Reading stops at the first missing key or
      // after 19 entries.
      for (int i = 1; i < 20; i++)
      {
        if (!Res.StringExists("DateTimeFormat" + i.ToString()))
          break;
        lbxDate.Items.Add(
          Res.Get("DateTimeFormat" + i.ToString()));
      }

      for (int i = 1; i < 20; i++)
      {
        if (!Res.StringExists("TimeFormat" + i.ToString()))
          break;
        lbxTime.Items.Add(
          Res.Get("TimeFormat" + i.ToString()));
      }

      // Only the BooleanFormat key is checked for existence; the paired BooleanSecondFormat entry
      // at the same number is assumed to exist. This keeps the false and true lists the same
      // length.
      for (int i = 1; i < 20; i++)
      {
        if (!Res.StringExists("BooleanFormat" + i.ToString()))
          break;
        cbxFalseText.Items.Add(
          Res.Get("BooleanFormat" + i.ToString()));
        cbxTrueText.Items.Add(
          Res.Get("BooleanSecondFormat" + i.ToString()));
      }

      for (int i = 1; i < 20; i++)
      {
        if (!Res.StringExists("CustomExamples,Value" + i.ToString()))
          break;
        lbxCustom.Items.Add(
          Res.Get("CustomExamples,Value" + i.ToString()));
      }

      // set decimal, group, currency symbols
      string[] decimalSep = new string[] { ".", ",", " " };
      cbxCurrencyDecimalSeparator.Items.AddRange(decimalSep);
      cbxNumberDecimalSeparator.Items.AddRange(decimalSep);
      cbxPercentDecimalSeparator.Items.AddRange(decimalSep);

      // The third entry is the localized "none" text that the group-separator handlers turn into
      // an empty separator.
      string[] groupSep = new string[] { ",", "'", Res.Get("Misc,Utils,NoneSeparator") };
      cbxCurrencyGroupSeparator.Items.AddRange(groupSep);
      cbxNumberGroupSeparator.Items.AddRange(groupSep);
      cbxPercentGroupSeparator.Items.AddRange(groupSep);

      // The order of each pattern list matches the NumberFormatInfo numbering, which lets handlers
      // store SelectedIndex directly and lets locale values select an entry by index.
      cbxCurrencyPositivePattern.Items.AddRange(new string[] { "$n", "n$", "$ n", "n $" });
      cbxCurrencyNegativePattern.Items.AddRange(new string[] {
        "($n)", "-$n", "$-n", "$n-", "(n$)",
        "-n$", "n-$", "n$-", "-n $", "-$ n",
        "n $-", "$ n-", "$ -n", "n- $", "($ n)", "(n $)" });

      cbxNumberNegativePattern.Items.AddRange(new string[] {
        "(n)", "-n", "- n", "n-", "n -" });

      cbxPercentPositivePattern.Items.AddRange(new string[] { "n %", "n%", "%n", "% n" });
      cbxPercentNegativePattern.Items.AddRange(new string[] { "-n %", "-n%", "-%n",
        "%-n", "%n-", "n-%", "n%-", "-% n", "n %-", "% n-", "% -n", "n- %" });

      // The first entry is the current culture's own currency symbol, followed by fixed choices
      // and the "none" entry.
      cbxCurrencySymbol.Items.Add(CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol);
      cbxCurrencySymbol.Items.Add("$");
      cbxCurrencySymbol.Items.Add(Res.Get("Misc,Utils,NoneSeparator"));
      cbxCurrencySymbol.Items.Add("Unknown");

      cbxPercentSymbol.Items.AddRange(new string[] { " %", "%" });
    }

    #region IDisposable Support

    /// <summary>
    /// Releases the component container when it is set, then lets the base form dispose the
    /// controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    /// <summary>
    /// Builds and wires every control. The order in which pages are added to pcFormats fixes page
    /// indices 0 to 7, which must match the array order in the TextObject setter and the Current*
    /// getters. Layout is suspended while controls are added and resumed at the end, and the
    /// up-downs are wrapped in BeginInit/EndInit.
    /// </summary>
    private void InitializeComponent()
    {
      pcFormats = new PageControl();
      pnGeneral = new PageControlPage();
      pnNumber = new PageControlPage();
      cbxNumberNegativePattern = new ComboBox();
      cbxNumberGroupSeparator = new ComboBox();
      cbNumberUseLocale = new CheckBox();
      cbxNumberDecimalSeparator = new ComboBox();
      lblNumberDecimalDigits = new Label();
      udNumberDecimalDigits = new NumericUpDown();
      lblNumberDecimalSeparator = new Label();
      lblNumberNegativePattern = new Label();
      lblNumberGroupSeparator = new Label();
      pnCurrency = new PageControlPage();
      cbxCurrencySymbol = new ComboBox();
      cbxCurrencyNegativePattern = new ComboBox();
      cbCurrencyUseLocale = new CheckBox();
      cbxCurrencyPositivePattern = new ComboBox();
      lblCurrencyDecimalDigits = new Label();
      cbxCurrencyGroupSeparator = new ComboBox();
      lblCurrencyDecimalSeparator = new Label();
      cbxCurrencyDecimalSeparator = new ComboBox();
      lblCurrencyGroupSeparator = new Label();
      udCurrencyDecimalDigits = new NumericUpDown();
      lblCurrencyPositivePattern = new Label();
      lblCurrencySymbol = new Label();
      lblCurrencyNegativePattern = new Label();
      pnDate = new PageControlPage();
      lbxDate = new ListBox();
      pnTime = new PageControlPage();
      lbxTime = new ListBox();
      pnPercent = new PageControlPage();
      cbxPercentPositivePattern = new ComboBox();
      lblPercentPositivePattern = new Label();
      cbPercentUseLocale = new CheckBox();
      cbxPercentSymbol = new ComboBox();
      lblPercentDecimalDigits = new Label();
      cbxPercentNegativePattern = new ComboBox();
      lblPercentDecimalSeparator = new Label();
      cbxPercentGroupSeparator = new ComboBox();
      lblPercentGroupSeparator = new Label();
      cbxPercentDecimalSeparator = new ComboBox();
      lblPercentNegativePattern = new Label();
      udPercentDecimalDigits = new NumericUpDown();
      lblPercentSymbol = new Label();
      pnBoolean = new PageControlPage();
      cbxTrueText = new ComboBox();
      cbxFalseText = new ComboBox();
      lblFalseText = new Label();
      lblTrueText = new Label();
      pnCustom = new PageControlPage();
      lbxCustom = new ListBox();
      tbCustom = new TextBox();
      gbSample = new GroupBox();
      lblSample = new Label();
      lblExpression = new Label();
      cbxExpression = new ComboBox();
      pcFormats.SuspendLayout();
      pnNumber.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)udNumberDecimalDigits).BeginInit();
      pnCurrency.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)udCurrencyDecimalDigits).BeginInit();
      pnDate.SuspendLayout();
      pnTime.SuspendLayout();
      pnPercent.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)udPercentDecimalDigits).BeginInit();
      pnBoolean.SuspendLayout();
      pnCustom.SuspendLayout();
      gbSample.SuspendLayout();
      SuspendLayout();
      // 
      // btnOk
      // 
      btnOk.Location = new Point(232, 348);
      // 
      // btnCancel
      // 
      btnCancel.Location = new Point(312, 348);
      // 
      // pcFormats
      // 
      pcFormats.Controls.Add(pnGeneral);
      pcFormats.Controls.Add(pnNumber);
      pcFormats.Controls.Add(pnCurrency);
      pcFormats.Controls.Add(pnDate);
      pcFormats.Controls.Add(pnTime);
      pcFormats.Controls.Add(pnPercent);
      pcFormats.Controls.Add(pnBoolean);
      pcFormats.Controls.Add(pnCustom);
      pcFormats.Location = new Point(12, 44);
      pcFormats.Name = "pcFormats";
      pcFormats.SelectorWidth = 128;
      pcFormats.Size = new Size(376, 292);
      pcFormats.TabIndex = 1;
      pcFormats.Text = "";
      pcFormats.PageSelected += new EventHandler(pcFormats_PageSelected);
      // 
      // pnGeneral
      // 
      pnGeneral.BackColor = SystemColors.Window;
      pnGeneral.Dock = DockStyle.Fill;
      pnGeneral.Location = new Point(128, 1);
      pnGeneral.Name = "pnGeneral";
      pnGeneral.Size = new Size(247, 290);
      pnGeneral.TabIndex = 0;
      pnGeneral.Text = "General";
      // 
      // pnNumber
      // 
      pnNumber.BackColor = SystemColors.Window;
      pnNumber.Controls.Add(cbxNumberNegativePattern);
      pnNumber.Controls.Add(cbxNumberGroupSeparator);
      pnNumber.Controls.Add(cbNumberUseLocale);
      pnNumber.Controls.Add(cbxNumberDecimalSeparator);
      pnNumber.Controls.Add(lblNumberDecimalDigits);
      pnNumber.Controls.Add(udNumberDecimalDigits);
      pnNumber.Controls.Add(lblNumberDecimalSeparator);
      pnNumber.Controls.Add(lblNumberNegativePattern);
      pnNumber.Controls.Add(lblNumberGroupSeparator);
      pnNumber.Dock = DockStyle.Fill;
      pnNumber.Location = new Point(128, 1);
      pnNumber.Name = "pnNumber";
      pnNumber.Size = new Size(247, 290);
      pnNumber.TabIndex = 1;
      pnNumber.Text = "Number";
      // 
      // cbxNumberNegativePattern
      // 
      cbxNumberNegativePattern.DropDownStyle = ComboBoxStyle.DropDownList;
      cbxNumberNegativePattern.FormattingEnabled = true;
      cbxNumberNegativePattern.Location = new Point(176, 112);
      cbxNumberNegativePattern.Name = "cbxNumberNegativePattern";
      cbxNumberNegativePattern.Size = new Size(56, 21);
      cbxNumberNegativePattern.TabIndex = 10;
      cbxNumberNegativePattern.SelectedValueChanged += new EventHandler(cbxNumberNegativePattern_SelectedValueChanged);
      // 
      // cbxNumberGroupSeparator
      // 
      cbxNumberGroupSeparator.FormattingEnabled = true;
      cbxNumberGroupSeparator.Location = new Point(176, 88);
      cbxNumberGroupSeparator.Name = "cbxNumberGroupSeparator";
      cbxNumberGroupSeparator.Size = new Size(56, 21);
      cbxNumberGroupSeparator.TabIndex = 9;
      cbxNumberGroupSeparator.TextChanged += new EventHandler(cbxNumberGroupSeparator_TextChanged);
      // 
      // cbNumberUseLocale
      // 
      cbNumberUseLocale.AutoSize = true;
      cbNumberUseLocale.Location = new Point(16, 16);
      cbNumberUseLocale.Name = "cbNumberUseLocale";
      cbNumberUseLocale.Size = new Size(115, 17);
      cbNumberUseLocale.TabIndex = 0;
      cbNumberUseLocale.Text = "Use locale settings";
      cbNumberUseLocale.UseVisualStyleBackColor = true;
      cbNumberUseLocale.CheckedChanged += new EventHandler(cbNumberUseLocale_CheckedChanged);
      // 
      // cbxNumberDecimalSeparator
      // 
      cbxNumberDecimalSeparator.FormattingEnabled = true;
      cbxNumberDecimalSeparator.Location = new Point(176, 64);
      cbxNumberDecimalSeparator.Name = "cbxNumberDecimalSeparator";
      cbxNumberDecimalSeparator.Size = new Size(56, 21);
      cbxNumberDecimalSeparator.TabIndex = 7;
      cbxNumberDecimalSeparator.TextChanged += new EventHandler(cbxNumberDecimalSeparator_TextChanged);
      // 
      // lblNumberDecimalDigits
      // 
      lblNumberDecimalDigits.AutoSize = true;
      lblNumberDecimalDigits.Location = new Point(16, 44);
      lblNumberDecimalDigits.Name = "lblNumberDecimalDigits";
      lblNumberDecimalDigits.Size = new Size(75, 13);
      lblNumberDecimalDigits.TabIndex = 1;
      lblNumberDecimalDigits.Text = "Decimal digits:";
      // 
      // udNumberDecimalDigits
      // 
      udNumberDecimalDigits.Location = new Point(176, 40);
      udNumberDecimalDigits.Name = "udNumberDecimalDigits";
      udNumberDecimalDigits.Size = new Size(56, 20);
      udNumberDecimalDigits.TabIndex = 6;
      udNumberDecimalDigits.ValueChanged += new EventHandler(udNumberDecimalDigits_ValueChanged);
      // 
      // lblNumberDecimalSeparator
      // 
      lblNumberDecimalSeparator.AutoSize = true;
      lblNumberDecimalSeparator.Location = new Point(16, 68);
      lblNumberDecimalSeparator.Name = "lblNumberDecimalSeparator";
      lblNumberDecimalSeparator.Size = new Size(97, 13);
      lblNumberDecimalSeparator.TabIndex = 2;
      lblNumberDecimalSeparator.Text = "Decimal separator:";
      // 
      // lblNumberNegativePattern
      // 
      lblNumberNegativePattern.AutoSize = true;
      lblNumberNegativePattern.Location = new Point(16, 116);
      lblNumberNegativePattern.Name = "lblNumberNegativePattern";
      lblNumberNegativePattern.Size = new Size(93, 13);
      lblNumberNegativePattern.TabIndex = 5;
      lblNumberNegativePattern.Text = "Negative pattern:";
      // 
      // lblNumberGroupSeparator
      // 
      lblNumberGroupSeparator.AutoSize = true;
      lblNumberGroupSeparator.Location = new Point(16, 92);
      lblNumberGroupSeparator.Name = "lblNumberGroupSeparator";
      lblNumberGroupSeparator.Size = new Size(90, 13);
      lblNumberGroupSeparator.TabIndex = 4;
      lblNumberGroupSeparator.Text = "Group separator:";
      // 
      // pnCurrency
      // 
      pnCurrency.BackColor = SystemColors.Window;
      pnCurrency.Controls.Add(cbxCurrencySymbol);
      pnCurrency.Controls.Add(cbxCurrencyNegativePattern);
      pnCurrency.Controls.Add(cbCurrencyUseLocale);
      pnCurrency.Controls.Add(cbxCurrencyPositivePattern);
      pnCurrency.Controls.Add(lblCurrencyDecimalDigits);
      pnCurrency.Controls.Add(cbxCurrencyGroupSeparator);
      pnCurrency.Controls.Add(lblCurrencyDecimalSeparator);
      pnCurrency.Controls.Add(cbxCurrencyDecimalSeparator);
      pnCurrency.Controls.Add(lblCurrencyGroupSeparator);
      pnCurrency.Controls.Add(udCurrencyDecimalDigits);
      pnCurrency.Controls.Add(lblCurrencyPositivePattern);
      pnCurrency.Controls.Add(lblCurrencySymbol);
      pnCurrency.Controls.Add(lblCurrencyNegativePattern);
      pnCurrency.Dock = DockStyle.Fill;
      pnCurrency.Location = new Point(128, 1);
      pnCurrency.Name = "pnCurrency";
      pnCurrency.Size = new Size(247, 290);
      pnCurrency.TabIndex = 2;
      pnCurrency.Text = "Currency";
      // 
      // cbxCurrencySymbol
      // 
      cbxCurrencySymbol.FormattingEnabled = true;
      cbxCurrencySymbol.Location = new Point(176, 160);
      cbxCurrencySymbol.Name = "cbxCurrencySymbol";
      cbxCurrencySymbol.Size = new Size(56, 21);
      cbxCurrencySymbol.TabIndex = 10;
      cbxCurrencySymbol.TextChanged += new EventHandler(cbxCurrencySymbol_TextChanged);
      // 
      // cbxCurrencyNegativePattern
      // 
      cbxCurrencyNegativePattern.DropDownStyle = ComboBoxStyle.DropDownList;
      cbxCurrencyNegativePattern.FormattingEnabled = true;
      cbxCurrencyNegativePattern.Location = new Point(176, 136);
      cbxCurrencyNegativePattern.Name = "cbxCurrencyNegativePattern";
      cbxCurrencyNegativePattern.Size = new Size(56, 21);
      cbxCurrencyNegativePattern.TabIndex = 10;
      cbxCurrencyNegativePattern.SelectedValueChanged += new EventHandler(cbxCurrencyNegativePattern_SelectedValueChanged);
      // 
      // cbCurrencyUseLocale
      // 
      cbCurrencyUseLocale.AutoSize = true;
      cbCurrencyUseLocale.Location = new Point(16, 16);
      cbCurrencyUseLocale.Name = "cbCurrencyUseLocale";
      cbCurrencyUseLocale.Size = new Size(115, 17);
      cbCurrencyUseLocale.TabIndex = 0;
      cbCurrencyUseLocale.Text = "Use locale settings";
      cbCurrencyUseLocale.UseVisualStyleBackColor = true;
      cbCurrencyUseLocale.CheckedChanged += new EventHandler(cbCurrencyUseLocale_CheckedChanged);
      // 
      // cbxCurrencyPositivePattern
      // 
      cbxCurrencyPositivePattern.DropDownStyle = ComboBoxStyle.DropDownList;
      cbxCurrencyPositivePattern.FormattingEnabled = true;
      cbxCurrencyPositivePattern.Location = new Point(176, 112);
      cbxCurrencyPositivePattern.Name = "cbxCurrencyPositivePattern";
      cbxCurrencyPositivePattern.Size = new Size(56, 21);
      cbxCurrencyPositivePattern.TabIndex = 10;
      cbxCurrencyPositivePattern.SelectedValueChanged += new EventHandler(cbxCurrencyPositivePattern_SelectedValueChanged);
      // 
      // lblCurrencyDecimalDigits
      // 
      lblCurrencyDecimalDigits.AutoSize = true;
      lblCurrencyDecimalDigits.Location = new Point(16, 44);
      lblCurrencyDecimalDigits.Name = "lblCurrencyDecimalDigits";
      lblCurrencyDecimalDigits.Size = new Size(75, 13);
      lblCurrencyDecimalDigits.TabIndex = 1;
      lblCurrencyDecimalDigits.Text = "Decimal digits:";
      // 
      // cbxCurrencyGroupSeparator
      // 
      cbxCurrencyGroupSeparator.FormattingEnabled = true;
      cbxCurrencyGroupSeparator.Location = new Point(176, 88);
      cbxCurrencyGroupSeparator.Name = "cbxCurrencyGroupSeparator";
      cbxCurrencyGroupSeparator.Size = new Size(56, 21);
      cbxCurrencyGroupSeparator.TabIndex = 9;
      cbxCurrencyGroupSeparator.TextChanged += new EventHandler(cbxCurrencyGroupSeparator_TextChanged);
      // 
      // lblCurrencyDecimalSeparator
      // 
      lblCurrencyDecimalSeparator.AutoSize = true;
      lblCurrencyDecimalSeparator.Location = new Point(16, 68);
      lblCurrencyDecimalSeparator.Name = "lblCurrencyDecimalSeparator";
      lblCurrencyDecimalSeparator.Size = new Size(97, 13);
      lblCurrencyDecimalSeparator.TabIndex = 2;
      lblCurrencyDecimalSeparator.Text = "Decimal separator:";
      // 
      // cbxCurrencyDecimalSeparator
      // 
      cbxCurrencyDecimalSeparator.FormattingEnabled = true;
      cbxCurrencyDecimalSeparator.Location = new Point(176, 64);
      cbxCurrencyDecimalSeparator.Name = "cbxCurrencyDecimalSeparator";
      cbxCurrencyDecimalSeparator.Size = new Size(56, 21);
      cbxCurrencyDecimalSeparator.TabIndex = 7;
      cbxCurrencyDecimalSeparator.TextChanged += new EventHandler(cbxCurrencyDecimalSeparator_TextChanged);
      // 
      // lblCurrencyGroupSeparator
      // 
      lblCurrencyGroupSeparator.AutoSize = true;
      lblCurrencyGroupSeparator.Location = new Point(16, 92);
      lblCurrencyGroupSeparator.Name = "lblCurrencyGroupSeparator";
      lblCurrencyGroupSeparator.Size = new Size(90, 13);
      lblCurrencyGroupSeparator.TabIndex = 4;
      lblCurrencyGroupSeparator.Text = "Group separator:";
      // 
      // udCurrencyDecimalDigits
      // 
      udCurrencyDecimalDigits.Location = new Point(176, 40);
      udCurrencyDecimalDigits.Name = "udCurrencyDecimalDigits";
      udCurrencyDecimalDigits.Size = new Size(56, 20);
      udCurrencyDecimalDigits.TabIndex = 6;
      udCurrencyDecimalDigits.ValueChanged += new EventHandler(udCurrencyDecimalDigits_ValueChanged);
      // 
      // lblCurrencyPositivePattern
      // 
      lblCurrencyPositivePattern.AutoSize = true;
      lblCurrencyPositivePattern.Location = new Point(16, 116);
      lblCurrencyPositivePattern.Name = "lblCurrencyPositivePattern";
      lblCurrencyPositivePattern.Size = new Size(87, 13);
      lblCurrencyPositivePattern.TabIndex = 5;
      lblCurrencyPositivePattern.Text = "Positive pattern:";
      // 
      // lblCurrencySymbol
      // 
      lblCurrencySymbol.AutoSize = true;
      lblCurrencySymbol.Location = new Point(16, 164);
      lblCurrencySymbol.Name = "lblCurrencySymbol";
      lblCurrencySymbol.Size = new Size(91, 13);
      lblCurrencySymbol.TabIndex = 5;
      lblCurrencySymbol.Text = "Currency symbol:";
      // 
      // lblCurrencyNegativePattern
      // 
      lblCurrencyNegativePattern.AutoSize = true;
      lblCurrencyNegativePattern.Location = new Point(16, 140);
      lblCurrencyNegativePattern.Name = "lblCurrencyNegativePattern";
      lblCurrencyNegativePattern.Size = new Size(93, 13);
      lblCurrencyNegativePattern.TabIndex = 5;
      lblCurrencyNegativePattern.Text = "Negative pattern:";
      // 
      // pnDate
      // 
      pnDate.BackColor = SystemColors.Window;
      pnDate.Controls.Add(lbxDate);
      pnDate.Dock = DockStyle.Fill;
      pnDate.Location = new Point(128, 1);
      pnDate.Name = "pnDate";
      pnDate.Size = new Size(247, 290);
      pnDate.TabIndex = 3;
      pnDate.Text = "Date";
      // 
      // lbxDate
      // 
      lbxDate.DrawMode = DrawMode.OwnerDrawFixed;
      lbxDate.FormattingEnabled = true;
      lbxDate.IntegralHeight = false;
      lbxDate.Location = new Point(16, 16);
      lbxDate.Name = "lbxDate";
      lbxDate.Size = new Size(216, 192);
      lbxDate.TabIndex = 0;
      lbxDate.DrawItem += new DrawItemEventHandler(lbxDateTime_DrawItem);
      lbxDate.SelectedIndexChanged += new EventHandler(lbxDate_SelectedIndexChanged);
      // 
      // pnTime
      // 
      pnTime.BackColor = SystemColors.Window;
      pnTime.Controls.Add(lbxTime);
      pnTime.Dock = DockStyle.Fill;
      pnTime.Location = new Point(128, 1);
      pnTime.Name = "pnTime";
      pnTime.Size = new Size(247, 290);
      pnTime.TabIndex = 4;
      pnTime.Text = "Time";
      // 
      // lbxTime
      // 
      lbxTime.DrawMode = DrawMode.OwnerDrawFixed;
      lbxTime.FormattingEnabled = true;
      lbxTime.IntegralHeight = false;
      lbxTime.Location = new Point(16, 16);
      lbxTime.Name = "lbxTime";
      lbxTime.Size = new Size(216, 192);
      lbxTime.TabIndex = 0;
      lbxTime.DrawItem += new DrawItemEventHandler(lbxDateTime_DrawItem);
      lbxTime.SelectedIndexChanged += new EventHandler(lbxTime_SelectedIndexChanged);
      // 
      // pnPercent
      // 
      pnPercent.BackColor = SystemColors.Window;
      pnPercent.Controls.Add(cbxPercentPositivePattern);
      pnPercent.Controls.Add(lblPercentPositivePattern);
      pnPercent.Controls.Add(cbPercentUseLocale);
      pnPercent.Controls.Add(cbxPercentSymbol);
      pnPercent.Controls.Add(lblPercentDecimalDigits);
      pnPercent.Controls.Add(cbxPercentNegativePattern);
      pnPercent.Controls.Add(lblPercentDecimalSeparator);
      pnPercent.Controls.Add(cbxPercentGroupSeparator);
      pnPercent.Controls.Add(lblPercentGroupSeparator);
      pnPercent.Controls.Add(cbxPercentDecimalSeparator);
      pnPercent.Controls.Add(lblPercentNegativePattern);
      pnPercent.Controls.Add(udPercentDecimalDigits);
      pnPercent.Controls.Add(lblPercentSymbol);
      pnPercent.Dock = DockStyle.Fill;
      pnPercent.Location = new Point(128, 1);
      pnPercent.Name = "pnPercent";
      pnPercent.Size = new Size(247, 290);
      pnPercent.TabIndex = 5;
      pnPercent.Text = "Percent";
      // 
      // cbxPercentPositivePattern
      // 
      cbxPercentPositivePattern.DropDownStyle = ComboBoxStyle.DropDownList;
      cbxPercentPositivePattern.FormattingEnabled = true;
      cbxPercentPositivePattern.Location = new Point(176, 112);
      cbxPercentPositivePattern.Name = "cbxPercentPositivePattern";
      cbxPercentPositivePattern.Size = new Size(56, 21);
      cbxPercentPositivePattern.TabIndex = 12;
      cbxPercentPositivePattern.SelectedValueChanged += new EventHandler(cbxPercentPositivePattern_SelectedValueChanged);
      // 
      // lblPercentPositivePattern
      // 
      lblPercentPositivePattern.AutoSize = true;
      lblPercentPositivePattern.Location = new Point(16, 116);
      lblPercentPositivePattern.Name = "lblPercentPositivePattern";
      lblPercentPositivePattern.Size = new Size(87, 13);
      lblPercentPositivePattern.TabIndex = 11;
      lblPercentPositivePattern.Text = "Positive pattern:";
      // 
      // cbPercentUseLocale
      // 
      cbPercentUseLocale.AutoSize = true;
      cbPercentUseLocale.Location = new Point(16, 16);
      cbPercentUseLocale.Name = "cbPercentUseLocale";
      cbPercentUseLocale.Size = new Size(115, 17);
      cbPercentUseLocale.TabIndex = 0;
      cbPercentUseLocale.Text = "Use locale settings";
      cbPercentUseLocale.UseVisualStyleBackColor = true;
      cbPercentUseLocale.CheckedChanged += new EventHandler(cbPercentUseLocale_CheckedChanged);
      // 
      // cbxPercentSymbol
      // 
      cbxPercentSymbol.FormattingEnabled = true;
      cbxPercentSymbol.Location = new Point(176, 160);
      cbxPercentSymbol.Name = "cbxPercentSymbol";
      cbxPercentSymbol.Size = new Size(56, 21);
      cbxPercentSymbol.TabIndex = 10;
      cbxPercentSymbol.TextChanged += new EventHandler(cbxPercentSymbol_TextChanged);
      // 
      // lblPercentDecimalDigits
      // 
      lblPercentDecimalDigits.AutoSize = true;
      lblPercentDecimalDigits.Location = new Point(16, 44);
      lblPercentDecimalDigits.Name = "lblPercentDecimalDigits";
      lblPercentDecimalDigits.Size = new Size(75, 13);
      lblPercentDecimalDigits.TabIndex = 1;
      lblPercentDecimalDigits.Text = "Decimal digits:";
      // 
      // cbxPercentNegativePattern
      // 
      cbxPercentNegativePattern.DropDownStyle = ComboBoxStyle.DropDownList;
      cbxPercentNegativePattern.FormattingEnabled = true;
      cbxPercentNegativePattern.Location = new Point(176, 136);
      cbxPercentNegativePattern.Name = "cbxPercentNegativePattern";
      cbxPercentNegativePattern.Size = new Size(56, 21);
      cbxPercentNegativePattern.TabIndex = 10;
      cbxPercentNegativePattern.SelectedValueChanged += new EventHandler(cbxPercentNegativePattern_SelectedValueChanged);
      // 
      // lblPercentDecimalSeparator
      // 
      lblPercentDecimalSeparator.AutoSize = true;
      lblPercentDecimalSeparator.Location = new Point(16, 68);
      lblPercentDecimalSeparator.Name = "lblPercentDecimalSeparator";
      lblPercentDecimalSeparator.Size = new Size(97, 13);
      lblPercentDecimalSeparator.TabIndex = 2;
      lblPercentDecimalSeparator.Text = "Decimal separator:";
      // 
      // cbxPercentGroupSeparator
      // 
      cbxPercentGroupSeparator.FormattingEnabled = true;
      cbxPercentGroupSeparator.Location = new Point(176, 88);
      cbxPercentGroupSeparator.Name = "cbxPercentGroupSeparator";
      cbxPercentGroupSeparator.Size = new Size(56, 21);
      cbxPercentGroupSeparator.TabIndex = 9;
      cbxPercentGroupSeparator.TextChanged += new EventHandler(cbxPercentGroupSeparator_TextChanged);
      // 
      // lblPercentGroupSeparator
      // 
      lblPercentGroupSeparator.AutoSize = true;
      lblPercentGroupSeparator.Location = new Point(16, 92);
      lblPercentGroupSeparator.Name = "lblPercentGroupSeparator";
      lblPercentGroupSeparator.Size = new Size(90, 13);
      lblPercentGroupSeparator.TabIndex = 4;
      lblPercentGroupSeparator.Text = "Group separator:";
      // 
      // cbxPercentDecimalSeparator
      // 
      cbxPercentDecimalSeparator.FormattingEnabled = true;
      cbxPercentDecimalSeparator.Location = new Point(176, 64);
      cbxPercentDecimalSeparator.Name = "cbxPercentDecimalSeparator";
      cbxPercentDecimalSeparator.Size = new Size(56, 21);
      cbxPercentDecimalSeparator.TabIndex = 7;
      cbxPercentDecimalSeparator.TextChanged += new EventHandler(cbxPercentDecimalSeparator_TextChanged);
      // 
      // lblPercentNegativePattern
      // 
      lblPercentNegativePattern.AutoSize = true;
      lblPercentNegativePattern.Location = new Point(16, 140);
      lblPercentNegativePattern.Name = "lblPercentNegativePattern";
      lblPercentNegativePattern.Size = new Size(93, 13);
      lblPercentNegativePattern.TabIndex = 5;
      lblPercentNegativePattern.Text = "Negative pattern:";
      // 
      // udPercentDecimalDigits
      // 
      udPercentDecimalDigits.Location = new Point(176, 40);
      udPercentDecimalDigits.Name = "udPercentDecimalDigits";
      udPercentDecimalDigits.Size = new Size(56, 20);
      udPercentDecimalDigits.TabIndex = 6;
      udPercentDecimalDigits.ValueChanged += new EventHandler(udPercentDecimalDigits_ValueChanged);
      // 
      // lblPercentSymbol
      // 
      lblPercentSymbol.AutoSize = true;
      lblPercentSymbol.Location = new Point(16, 164);
      lblPercentSymbol.Name = "lblPercentSymbol";
      lblPercentSymbol.Size = new Size(84, 13);
      lblPercentSymbol.TabIndex = 5;
      lblPercentSymbol.Text = "Percent symbol:";
      // 
      // pnBoolean
      // 
      pnBoolean.BackColor = SystemColors.Window;
      pnBoolean.Controls.Add(cbxTrueText);
      pnBoolean.Controls.Add(cbxFalseText);
      pnBoolean.Controls.Add(lblFalseText);
      pnBoolean.Controls.Add(lblTrueText);
      pnBoolean.Dock = DockStyle.Fill;
      pnBoolean.Location = new Point(128, 1);
      pnBoolean.Name = "pnBoolean";
      pnBoolean.Size = new Size(247, 290);
      pnBoolean.TabIndex = 6;
      pnBoolean.Text = "Boolean";
      // 
      // cbxTrueText
      // 
      cbxTrueText.FormattingEnabled = true;
      cbxTrueText.Location = new Point(152, 40);
      cbxTrueText.Name = "cbxTrueText";
      cbxTrueText.Size = new Size(80, 21);
      cbxTrueText.TabIndex = 3;
      cbxTrueText.TextChanged += new EventHandler(cbxTrueText_TextChanged);
      // 
      // cbxFalseText
      // 
      cbxFalseText.FormattingEnabled = true;
      cbxFalseText.Location = new Point(152, 16);
      cbxFalseText.Name = "cbxFalseText";
      cbxFalseText.Size = new Size(80, 21);
      cbxFalseText.TabIndex = 2;
      cbxFalseText.TextChanged += new EventHandler(cbxFalseText_TextChanged);
      // 
      // lblFalseText
      // 
      lblFalseText.AutoSize = true;
      lblFalseText.Location = new Point(16, 20);
      lblFalseText.Name = "lblFalseText";
      lblFalseText.Size = new Size(88, 13);
      lblFalseText.TabIndex = 0;
      lblFalseText.Text = "False text:";
      // 
      // lblTrueText
      // 
      lblTrueText.AutoSize = true;
      lblTrueText.Location = new Point(16, 44);
      lblTrueText.Name = "lblTrueText";
      lblTrueText.Size = new Size(85, 13);
      lblTrueText.TabIndex = 1;
      lblTrueText.Text = "True text:";
      // 
      // pnCustom
      // 
      pnCustom.BackColor = SystemColors.Window;
      pnCustom.Controls.Add(lbxCustom);
      pnCustom.Controls.Add(tbCustom);
      pnCustom.Dock = DockStyle.Fill;
      pnCustom.Location = new Point(128, 1);
      pnCustom.Name = "pnCustom";
      pnCustom.Size = new Size(247, 290);
      pnCustom.TabIndex = 7;
      pnCustom.Text = "Custom";
      // 
      // lbxCustom
      // 
      lbxCustom.DrawMode = DrawMode.OwnerDrawFixed;
      lbxCustom.FormattingEnabled = true;
      lbxCustom.IntegralHeight = false;
      lbxCustom.Location = new Point(16, 44);
      lbxCustom.Name = "lbxCustom";
      lbxCustom.Size = new Size(216, 164);
      lbxCustom.TabIndex = 1;
      lbxCustom.DrawItem += new DrawItemEventHandler(lbxCustom_DrawItem);
      lbxCustom.SelectedIndexChanged += new EventHandler(lbxCustom_SelectedIndexChanged);
      // 
      // tbCustom
      // 
      tbCustom.Location = new Point(16, 16);
      tbCustom.Name = "tbCustom";
      tbCustom.Size = new Size(216, 20);
      tbCustom.TabIndex = 0;
      tbCustom.TextChanged += new EventHandler(tbCustom_TextChanged);
      // 
      // gbSample
      // 
      gbSample.BackColor = SystemColors.Window;
      gbSample.Controls.Add(lblSample);
      gbSample.Location = new Point(156, 270);
      gbSample.Name = "gbSample";
      gbSample.Size = new Size(216, 48);
      gbSample.TabIndex = 3;
      gbSample.TabStop = false;
      gbSample.Text = "Sample";
      // 
      // lblSample
      // 
      lblSample.AutoSize = true;
      lblSample.Location = new Point(12, 20);
      lblSample.Name = "lblSample";
      lblSample.Size = new Size(41, 13);
      lblSample.TabIndex = 0;
      lblSample.Text = "Sample";
      // 
      // lblExpression
      // 
      lblExpression.AutoSize = true;
      lblExpression.Location = new Point(12, 16);
      lblExpression.Name = "lblExpression";
      lblExpression.Size = new Size(63, 13);
      lblExpression.TabIndex = 4;
      lblExpression.Text = "Expression:";
      // 
      // cbxExpression
      // 
      cbxExpression.DropDownStyle = ComboBoxStyle.DropDownList;
      cbxExpression.FormattingEnabled = true;
      cbxExpression.Location = new Point(140, 12);
      cbxExpression.Name = "cbxExpression";
      cbxExpression.Size = new Size(248, 21);
      cbxExpression.TabIndex = 5;
      cbxExpression.SelectedIndexChanged += new EventHandler(cbxExpression_SelectedIndexChanged);
      // 
      // FormatEditorForm
      // 
      AutoScaleDimensions = new SizeF(96f, 96f);
      ClientSize = new Size(398, 383);
      Controls.Add(cbxExpression);
      Controls.Add(lblExpression);
      Controls.Add(gbSample);
      Controls.Add(pcFormats);
      Name = "FormatEditorForm";
      Text = "Format";
      Shown += new EventHandler(FormatEditorForm_Shown);
      Controls.SetChildIndex(btnCancel, 0);
      Controls.SetChildIndex(btnOk, 0);
      Controls.SetChildIndex(pcFormats, 0);
      Controls.SetChildIndex(gbSample, 0);
      Controls.SetChildIndex(lblExpression, 0);
      Controls.SetChildIndex(cbxExpression, 0);
      pcFormats.ResumeLayout(false);
      pnNumber.ResumeLayout(false);
      pnNumber.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)udNumberDecimalDigits).EndInit();
      pnCurrency.ResumeLayout(false);
      pnCurrency.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)udCurrencyDecimalDigits).EndInit();
      pnDate.ResumeLayout(false);
      pnTime.ResumeLayout(false);
      pnPercent.ResumeLayout(false);
      pnPercent.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)udPercentDecimalDigits).EndInit();
      pnBoolean.ResumeLayout(false);
      pnBoolean.PerformLayout();
      pnCustom.ResumeLayout(false);
      pnCustom.PerformLayout();
      gbSample.ResumeLayout(false);
      gbSample.PerformLayout();
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
