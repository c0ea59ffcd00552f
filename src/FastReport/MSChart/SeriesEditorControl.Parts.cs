/*
 * Holds the controls of a series editor and the code that fills them from one series. Setting
 * Series runs LoadSeries, which binds the data-column boxes to the report and to the owning
 * chart's data source. It then copies the series' point expressions and processing settings, and
 * the chart series' look, into the controls. suppressEvents is true for the whole load.
 * UpdateSample and RefreshChart raise Changed so a listener can react.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using FastReport.Controls;

namespace FastReport.MSChart
{
  /// <summary>
  /// The series editor: its controls (created by InitializeComponent) show the settings of <see cref="Series"/>
  /// and its chart series; a change is written back at once and raises <see cref="Changed"/>.
  /// </summary>
  internal partial class SeriesEditorControl
  {
    private System.ComponentModel.IContainer components;
    private PageControl pageControl;
    private PageControlPage pgGeneral;
    private TextBoxButton filterBox;
    private Panel typesPanel;
    private DataColumnComboBox colorColumnBox;
    private Label colorColumnLabel;
    private Label xAxisTypeLabel;
    private Label xValueTypeLabel;
    private Label yAxisTypeLabel;
    private Label yValueTypeLabel;
    private LabelLine typesLine;
    private ComboBox xAxisTypeBox;
    private ComboBox xValueTypeBox;
    private ComboBox yAxisTypeBox;
    private ComboBox yValueTypeBox;
    private LabelLine dataLine;
    private TextBox nameTextBox;
    private Label nameLabel;
    private Panel valuesPanel;
    private DataColumnComboBox yValue4Box;
    private Label yValue4Label;
    private DataColumnComboBox yValue3Box;
    private Label yValue3Label;
    private DataColumnComboBox yValue2Box;
    private Label yValue2Label;
    private DataColumnComboBox yValue1Box;
    private Label yValue1Label;
    private DataColumnComboBox xValueBox;
    private Label xValueLabel;
    private Label filterLabel;
    private PageControlPage pgPoints;
    private DataGridView pointsGrid;
    private DataGridViewTextBoxColumn xValueColumn;
    private DataGridViewTextBoxColumn yValue1Column;
    private DataGridViewTextBoxColumn yValue2Column;
    private DataGridViewTextBoxColumn yValue3Column;
    private DataGridViewTextBoxColumn yValue4Column;
    private PageControlPage pgDataProcessing;
    private Panel piePanel;
    private ComboBox pieExplodeBox;
    private TextBoxButton pieExplodeValueBox;
    private Label pieExplodeLabel;
    private Label pieExplodeValueLabel;
    private LabelLine pieLine;
    private Panel collectPanel;
    private ColorComboBox collectedItemColorBox;
    private Label collectedItemColorLabel;
    private NumericUpDown collectValueUpDown;
    private Label collectValueLabel;
    private Label collectedItemTextLabel;
    private TextBox collectedItemTextBox;
    private NumericUpDown groupIntervalUpDown;
    private Label groupIntervalLabel;
    private LabelLine collectLine;
    private LabelLine groupLine;
    private Label sortOrderLabel;
    private Label sortByLabel;
    private ComboBox sortOrderBox;
    private ComboBox sortByBox;
    private ComboBox collectBox;
    private Label collectLabel;
    private ComboBox groupByBox;
    private Label groupByLabel;
    private ComboBox groupFunctionBox;
    private Label groupFunctionLabel;
    private PageControlPage pgAppearance;
    private PageControlPage pgColors;
    private ComboBox backHatchStyleBox;
    private LabelLine paletteLine;
    private LabelLine shadowLine;
    private LabelLine borderLine;
    private NumericUpDown shadowOffsetUpDown;
    private NumericUpDown borderWidthUpDown;
    private ColorComboBox shadowColorBox;
    private ColorComboBox borderColorBox;
    private ColorComboBox colorBox;
    private ColorComboBox backSecondaryColorBox;
    private ComboBox borderDashStyleBox;
    private Label borderDashStyleLabel;
    private ComboBox backGradientStyleBox;
    private Label shadowOffsetLabel;
    private Label shadowColorLabel;
    private Label borderWidthLabel;
    private Label borderColorLabel;
    private Label colorLabel;
    private Label backHatchStyleLabel;
    private Label backSecondaryColorLabel;
    private Label backGradientStyleLabel;
    private ComboBox paletteBox;
    private Label paletteLabel;
    private PageControlPage pgLabels;
    private LabelLine labelFontLine;
    private LabelLine labelBorderLine;
    private NumericUpDown labelBorderWidthUpDown;
    private ColorComboBox labelBorderColorBox;
    private ComboBox labelBorderDashStyleBox;
    private Label labelBorderDashStyleLabel;
    private Label labelBorderWidthLabel;
    private Label labelBorderColorLabel;
    private ColorComboBox labelBackColorBox;
    private Label labelBackColorLabel;
    private ColorComboBox labelForeColorBox;
    private Label labelForeColorLabel;
    private TextBoxButton fontButton;
    private Label fontLabel;
    private TextBox labelFormatTextBox;
    private Label labelFormatLabel;
    private TextBox labelTextBox;
    private Label labelTextLabel;
    private ComboBox labelPresetBox;
    private Label labelPresetLabel;
    private PageControlPage pgMarkers;
    private LabelLine markerLine;
    private NumericUpDown markerBorderWidthUpDown;
    private ColorComboBox markerBorderColorBox;
    private Label markerBorderWidthLabel;
    private Label markerBorderColorLabel;
    private ColorComboBox markerColorBox;
    private Label markerColorLabel;
    private NumericUpDown markerStepUpDown;
    private Label markerStepLabel;
    private NumericUpDown markerSizeUpDown;
    private Label markerSizeLabel;
    private ComboBox markerStyleBox;
    private Label markerStyleLabel;
    /// <summary>
    /// The edited series, null until Series is set. EditedSeries, PlotSeries and ReportSource all
    /// read through this field, so none of them can be used before a series is assigned.
    /// </summary>
    private MSChartSeries series;
    /// <summary>
    /// True only while LoadSeries copies values into the controls and cleared as its last step. An
    /// exception part way through the load would leave it true.
    /// </summary>
    private bool suppressEvents;

    /// <summary>Occurs when the series was changed by the editor.</summary>
    public event EventHandler Changed;

    /// <summary>The edited series; setting it loads the controls.</summary>
    public MSChartSeries Series
    {
      get { return series; }
      // The value must not be null, because LoadSeries reads ReportSource and EditedSeries
      // straight away and would throw on a null series.
      set
      {
        series = value;
        LoadSeries();
      }
    }

    private MSChartSeries EditedSeries
    {
      get { return series; }
    }

    /// <summary>
    /// The chart library's series that holds the look (colours, borders, labels, markers, value and
    /// axis types). The type name is fully qualified because this class has its own property named
    /// Series of type MSChartSeries.
    /// </summary>
    private System.Windows.Forms.DataVisualization.Charting.Series PlotSeries
    {
      get { return series.SeriesSettings; }
    }

    /// <summary>
    /// Null when the series has no report. LoadSeries then leaves the column boxes unbound.
    /// </summary>
    private Report ReportSource
    {
      get { return series.Report; }
    }

    /// <summary>
    /// Raises Changed with empty arguments. If nothing is subscribed, nothing happens.
    /// </summary>
    private void UpdateSample()
    {
      if (Changed != null)
        Changed(this, EventArgs.Empty);
    }

    /// <summary>
    /// Only forwards to UpdateSample, so a chart refresh and a sample update have the same effect
    /// here.
    /// </summary>
    private void RefreshChart()
    {
      UpdateSample();
    }

    /// <summary>
    /// An index beyond the item list clears the selection instead of throwing. For example, index 5
    /// on a box with 3 items sets SelectedIndex to -1.
    /// </summary>
    private static void SelectIndex(ComboBox box, int index)
    {
      box.SelectedIndex = index < box.Items.Count ? index : -1;
    }

    /// <summary>
    /// Clamps into the box's Minimum..Maximum range before assigning, because NumericUpDown.Value
    /// rejects values outside it. For example, 250 with Maximum 100 becomes 100, and -3 with
    /// Minimum 0 becomes 0.
    /// </summary>
    private static void SetValue(NumericUpDown box, decimal value)
    {
      box.Value = Math.Max(box.Minimum, Math.Min(box.Maximum, value));
    }

    private void LoadSeries()
    {
      suppressEvents = true;
      // Binds all six column boxes to the report and, when the series sits in a chart with a data
      // source, to that source. ReportSource does not change inside the loop, so the break on null
      // leaves every box unbound, not just some of them.
      foreach (DataColumnComboBox box in new DataColumnComboBox[] { xValueBox, yValue1Box, yValue2Box, yValue3Box, yValue4Box, colorColumnBox })
      {
        if (ReportSource == null)
          break;
        box.Report = ReportSource;
        if (series.Chart != null && series.Chart.DataSource != null)
          box.DataSource = series.Chart.DataSource;
      }
      // The expression strings from the report-level series go into the text parts of the boxes,
      // whether or not the boxes were bound above.
      colorColumnBox.Text = EditedSeries.Color;
      nameTextBox.Text = PlotSeries.Name;
      xValueBox.Text = EditedSeries.XValue;
      yValue1Box.Text = EditedSeries.YValue1;
      yValue2Box.Text = EditedSeries.YValue2;
      yValue3Box.Text = EditedSeries.YValue3;
      yValue4Box.Text = EditedSeries.YValue4;
      filterBox.Text = EditedSeries.Filter;
      SelectIndex(xValueTypeBox, (int)PlotSeries.XValueType);
      // Y value types after String are moved down by one index, while String and the types before
      // it keep their enum number. For example, with String at position k, the type at k+2 selects
      // index k+1.
      SelectIndex(yValueTypeBox, (int)PlotSeries.YValueType - (PlotSeries.YValueType > ChartValueType.String ? 1 : 0));
      SelectIndex(xAxisTypeBox, (int)PlotSeries.XAxisType);
      SelectIndex(yAxisTypeBox, (int)PlotSeries.YAxisType);
      SelectIndex(sortByBox, (int)EditedSeries.SortBy);
      SelectIndex(sortOrderBox, (int)EditedSeries.SortOrder);
      SelectIndex(groupByBox, (int)EditedSeries.GroupBy);
      // The float is cast to decimal before clamping. That cast throws an OverflowException for
      // NaN or for a value beyond decimal's range, so clamping cannot catch those cases.
      SetValue(groupIntervalUpDown, (decimal)EditedSeries.GroupInterval);
      SelectIndex(groupFunctionBox, (int)EditedSeries.GroupFunction);
      SelectIndex(collectBox, (int)EditedSeries.Collect);
      SetValue(collectValueUpDown, (decimal)EditedSeries.CollectValue);
      collectedItemTextBox.Text = EditedSeries.CollectedItemText;
      collectedItemColorBox.Color = EditedSeries.CollectedItemColor;
      SelectIndex(pieExplodeBox, (int)EditedSeries.PieExplode);
      pieExplodeValueBox.Text = EditedSeries.PieExplodeValue;
      // From here on every value comes from PlotSeries, the chart library's own series, rather
      // than from the report-level settings.
      SelectIndex(paletteBox, (int)PlotSeries.Palette);
      colorBox.Color = PlotSeries.Color;
      backSecondaryColorBox.Color = PlotSeries.BackSecondaryColor;
      SelectIndex(backGradientStyleBox, (int)PlotSeries.BackGradientStyle);
      SelectIndex(backHatchStyleBox, (int)PlotSeries.BackHatchStyle);
      borderColorBox.Color = PlotSeries.BorderColor;
      SelectIndex(borderDashStyleBox, (int)PlotSeries.BorderDashStyle);
      // Integer widths, offsets and sizes convert to decimal implicitly and are clamped the same
      // way as the float settings.
      SetValue(borderWidthUpDown, PlotSeries.BorderWidth);
      shadowColorBox.Color = PlotSeries.ShadowColor;
      SetValue(shadowOffsetUpDown, PlotSeries.ShadowOffset);
      labelTextBox.Text = PlotSeries.Label;
      labelFormatTextBox.Text = PlotSeries.LabelFormat;
      labelForeColorBox.Color = PlotSeries.LabelForeColor;
      labelBackColorBox.Color = PlotSeries.LabelBackColor;
      labelBorderColorBox.Color = PlotSeries.LabelBorderColor;
      SelectIndex(labelBorderDashStyleBox, (int)PlotSeries.LabelBorderDashStyle);
      SetValue(labelBorderWidthUpDown, PlotSeries.LabelBorderWidth);
      SelectIndex(markerStyleBox, (int)PlotSeries.MarkerStyle);
      SetValue(markerSizeUpDown, PlotSeries.MarkerSize);
      SetValue(markerStepUpDown, PlotSeries.MarkerStep);
      markerColorBox.Color = PlotSeries.MarkerColor;
      markerBorderColorBox.Color = PlotSeries.MarkerBorderColor;
      SetValue(markerBorderWidthUpDown, PlotSeries.MarkerBorderWidth);
      // Cleared only after every control holds the series' current value.
      suppressEvents = false;
    }

    /// <summary>
    /// InitializeComponent must run first, since PopulateEditorControls works on the controls it
    /// creates. No series is loaded here, so the owner has to set Series before the controls show
    /// any values.
    /// </summary>
    public SeriesEditorControl()
    {
      InitializeComponent();
      PopulateEditorControls();
    }
  }
}
