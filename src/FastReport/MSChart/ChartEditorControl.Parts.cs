/*
 * Builds the chart editor as one control: InitializeComponent creates every control field by
 * reflection, lays them out on tab pages with the Flow and Table helpers, and attaches a handler
 * to each editor control. PopulateControls then fills them from the chart. Helper moves a whole
 * chart's settings through the chart serializer, or copies an axis field by field.
 * MSChartObject.InvokeEditor hosts the editor in a plain form and reports whether its Changed
 * event fired while the form was open.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using FastReport.Controls;
using FastReport.Design;
using FastReport.Utils;

namespace FastReport.MSChart
{
  /// <summary>
  /// The chart editor: its controls (created by InitializeComponent) show the settings of <see cref="ChartObject"/>
  /// and its chart; a change is written back at once and raises <see cref="Changed"/>.
  /// </summary>
  internal partial class ChartEditorControl
  {
    private System.ComponentModel.IContainer components;
    private EventHandler changed;
    private MSChartObject chartObject;
    private bool isUpdating;
    private PageControl tabControl;
    /// <summary>
    /// These pages and every other field of a Control type are created in InitializeComponent, not
    /// here.
    /// </summary>
    private PageControlPage dataPage, tabTitle, tabXAxis, axesPage, legendPage, chartTitlePage;
    private Panel panelMenuBar, customLabelPanel, stripLineTabs;
    private DataColumnComboBox exprAutoSeriesColumn, exprAutoSeriesColor;
    private TextBoxButton tbFilter, labelFontTextBox, axisTitleFontTextBox, fontTextBox, fontButton, titleFontButton;
    private TextBox labelFormatTextBox, tbAxisTitle, labelTextBox, stripTextBox, titleTextBox;
    private ListBox customLabelsListBox, stripLinesListBox, lbAreas;
    private ComboBox dataSource, comboBoxSortOrder, cbChartTemplates, cbBackGradientStyle, cbBackHatchStyle, cbBorderSkinStyle,
      cbBorderStyle, cbPalette, chartAreaCombo, cbAreaBackGradientStyle, cbAreaBackHatchStyle, cbAreaBorderStyle, cbAreaLightStyle,
      axisCombo, cbAxisIntervalType, cbAxisStyle, comboBoxGrid, comboBoxTickMark, gridLineDashStyleCombo, tickMarkStyleCombo,
      tickMarkLineDashStyleCombo, labelMarkCombo, intervalOffsetTypeCombo, stripWidthTypeCombo, intervalTypeCombo,
      backGradientStyleCombo, backHatchStyleCombo, borderDashStyleCombo, textAlignmentCombo, textLineAlignmentCombo,
      textOrientationCombo, legendStyleCombo, backGradientStyleBox, backHatchStyleBox, borderDashStyleBox, titleOrientationBox,
      titleTextStyleBox, titleBackGradientStyleBox, titleBackHatchStyleBox, titleBorderDashStyleBox;
    private ColorComboBox cdBackColor, cdBackSecondaryColor, cdBorderColor, cdAreaBackColor, cdAreaBackSecondaryColor,
      cdAreaBorderColor, cdAreaShadowColor, cdAxisColor, cdAxisInterlacedColor, labelStyleForeColorBox, cdAxisTitleForeColor,
      labelForeColorBox, labelMarkColorBox, gridLineColorBox, tickMarkLineColorBox, stripBackColorBox, stripBackSecondaryColorBox,
      borderColorBox, foreColorBox, backColorBox, backSecondaryColorBox, legendBorderColorBox, shadowColorBox, legendForeColorBox,
      titleBackColorBox, titleBackSecondaryColorBox, titleBorderColorBox, titleShadowColorBox, titleForeColorBox;
    private NumericUpDown nudBorderWidth, nudAreaBorderWidth, nudAreaShadowOffset, nudAreaInclination1, nudAreaInclination2,
      nudAreaRotation1, nudAreaRotation2, nudAreaPerspective1, nudAreaPerspective2, nudAreaWallWidth, nudAreaPointDepth,
      nudAxisInterval, nudAxisWidth, labelAngleUpDown, fromPositionUpDown, toPositionUpDown, rowIndexUpDown, gridLineWidthUpDown,
      tickMarkSizeUpDown, tickMarkLineWidthUpDown, intervalOffsetUpDown, stripWidthUpDown, intervalUpDown, borderWidthUpDown,
      borderWidthInput, shadowOffsetInput, titleBorderWidthInput, titleShadowOffsetInput;
    private CheckBox chkAlignXValues, chkArea3D, chkAreaCluster, chkAxisVisible, chkAxisMargin, chkAxisLog, chkAxisReversed,
      chkAxisInterlaced, labelEnabledCheckBox, chkGridEnabled, tickMarksEnabledCheckBox, legendEnabledCheckBox,
      dockedInsideCheckBox, titleVisibleCheck, dockInsideCheck, chkAxisTitleEnabled, chkLabelStyleStaggered, chkScaleBreakEnabled,
      chkTitleAutoScale, chkXAutoScale, chkYAutoScale, chkX2AutoScale;
    private Button btnLegendTopLeft, btnLegendTopCenter, btnLegendTopRight, btnLegendMiddleLeft, btnLegendMiddleCenter,
      btnLegendMiddleRight, btnLegendBottomLeft, btnLegendBottomCenter, btnLegendBottomRight, btnLegendFLeft, btnLegendFTop,
      btnLegendFRight, btnTitleTopLeft, btnTitleTopCenter, btnTitleTopRight, btnTitleMiddleLeft, btnTitleMiddleCenter,
      btnTitleMiddleRight, btnTitleBottomLeft, btnTitleBottomCenter, btnTitleBottomRight, btnTitleFLeft, btnTitleFTop, btnTitleFRight,
      btTitleBackColor, btTitleBackSecondaryColor, btTitleBorderColor, btTitleTextColor, btXBackColor, btXBackSecondaryColor,
      btXBorderColor, btXTextColor, btXFont, btYBackColor, btYBackSecondaryColor, btYBorderColor, btYTextColor, btYFont,
      btX2BackColor, btX2BackSecondaryColor, btX2BorderColor, btX2TextColor, btX2Font;
    private GroupBox gbLegend, gbTitle, gbAxis, gbAxisLabels, gbAxisTitle, gbGrid, gbHorAlignment, gbLabelStyle, gbScaleBreak,
      gbScaleView, gbStripLines, gbStripText, gbTickMarks, gbTitleVisibility, gbVertAlignment, gbX2HorAlignment, gbX2VertAlignment,
      gbXBorder, gbXHorAlignment, gbXVertAlignment, gbYHorAlignment, gbYVertAlignment;
    private Label labelTips, lAxesPrimary, lAxesSecondary, lAxesType, lAxisInterval, lAxisLabelsFont, lAxisLabelsForeColor,
      lAxisLabelsText, lAxisLineColor, lAxisLineDashStyle, lAxisLineWidth, lAxisMaximum, lAxisMinimum, lAxisTitle,
      lAxisTitleAlignment, lAxisTitleFont, lAxisTitleForeColor, lAxisTitleText, lChartTitleAlignment, lChartTitleBackColor,
      lChartTitleBackGradientStyle, lChartTitleBackHatchStyle, lChartTitleBackSecondaryColor, lChartTitleBorderColor,
      lChartTitleBorderDashStyle, lChartTitleBorderWidth, lChartTitleDocking, lChartTitleFont, lChartTitleForeColor,
      lChartTitleHint, lChartTitleShadowColor, lChartTitleShadowOffset, lChartTitleText, lChartTitleWidth, lGridInterval,
      lGridLineColor, lGridLineDashStyle, lGridLineWidth, lLabelStyleAngle, lLabelStyleForeColor, lLabelStyleFormat,
      lLabelStyleInterval, lLabelStyleIntervalOffset, lLabelStyleText, lLegendBackColor, lLegendBackGradientStyle,
      lLegendBackHatchStyle, lLegendBackSecondaryColor, lLegendBorderColor, lLegendBorderDashStyle, lLegendBorderWidth,
      lLegendDocking, lLegendFont, lLegendForeColor, lLegendHint, lLegendShadowColor, lLegendShadowOffset, lLegendTitle,
      lScaleViewPosition, lScaleViewSize, lScaleViewSizeType, lStripBackColor, lStripBackGradientStyle, lStripBackHatchStyle,
      lStripBackSecondaryColor, lStripBorderColor, lStripBorderDashStyle, lStripBorderWidth, lStripFont, lStripForeColor,
      lStripInterval, lStripIntervalOffset, lStripText, lStripWidth, lTickMarksHint, lTickMarksInterval, lTickMarksLineColor,
      lTickMarksLineDashStyle, lTickMarksLineWidth, lTickMarksSize, lTickMarksStyle, lTitleText, lX2Text, lXBorderColor,
      lXBorderDashStyle, lXBorderWidth, lXText, lYShadowColor, lYShadowOffset, lYText;

    public ChartEditorControl()
    {
      // InitializeComponent must run first, because every control field is null until it creates
      // it.
      InitializeComponent();
      PopulateControls();
    }

    /// <summary>
    /// Reflection creates each instance field declared here whose type derives from Control, using
    /// that type's parameterless constructor. Other fields, such as components, changed,
    /// chartObject and isUpdating, are left alone. Position buttons get Tag i, whose text is
    /// Docking i / 3 with alignment i % 3. For example, i = 7 gives Bottom (2) and Center (1),
    /// which matches the BottomCenter buttons. Controls are placed in the order given to Flow and
    /// Table.
    /// </summary>
    private void InitializeComponent()
    {
      foreach (System.Reflection.FieldInfo field in typeof(ChartEditorControl).GetFields(
        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
      {
        if (typeof(Control).IsAssignableFrom(field.FieldType))
          field.SetValue(this, Activator.CreateInstance(field.FieldType));
      }
      foreach (ComboBox box in new ComboBox[] { dataSource, comboBoxSortOrder, cbChartTemplates, cbBackGradientStyle,
        cbBackHatchStyle, cbBorderSkinStyle, cbBorderStyle, cbPalette, chartAreaCombo, cbAreaBackGradientStyle,
        cbAreaBackHatchStyle, cbAreaBorderStyle, cbAreaLightStyle, axisCombo, cbAxisIntervalType, cbAxisStyle, comboBoxGrid,
        comboBoxTickMark, gridLineDashStyleCombo, tickMarkStyleCombo, tickMarkLineDashStyleCombo, labelMarkCombo,
        intervalOffsetTypeCombo, stripWidthTypeCombo, intervalTypeCombo, backGradientStyleCombo, backHatchStyleCombo,
        borderDashStyleCombo, textAlignmentCombo, textLineAlignmentCombo, textOrientationCombo, legendStyleCombo,
        backGradientStyleBox, backHatchStyleBox, borderDashStyleBox, titleOrientationBox, titleTextStyleBox,
        titleBackGradientStyleBox, titleBackHatchStyleBox, titleBorderDashStyleBox })
      {
        box.DropDownStyle = ComboBoxStyle.DropDownList;
        box.Width = 160;
      }
      cbChartTemplates.DrawMode = DrawMode.OwnerDrawFixed;
      // whole numbers: widths, offsets, 3D angles and depths, the label angle, the row index
      SetRange(0, 100, 0, nudBorderWidth, nudAreaBorderWidth, nudAxisWidth, gridLineWidthUpDown, tickMarkLineWidthUpDown,
        borderWidthUpDown, borderWidthInput, titleBorderWidthInput, nudAreaPerspective1, nudAreaPerspective2, nudAreaWallWidth,
        rowIndexUpDown, nudAreaShadowOffset, shadowOffsetInput, titleShadowOffsetInput);
      SetRange(-90, 90, 0, nudAreaInclination1, nudAreaInclination2, labelAngleUpDown);
      SetRange(-180, 180, 0, nudAreaRotation1, nudAreaRotation2);
      SetRange(0, 1000, 0, nudAreaPointDepth);
      // positions, intervals and sizes in axis units
      SetRange(-1000000, 1000000, 2, nudAxisInterval, fromPositionUpDown, toPositionUpDown, intervalOffsetUpDown,
        stripWidthUpDown, intervalUpDown, tickMarkSizeUpDown);

      Button[] legendButtons = new Button[] { btnLegendTopLeft, btnLegendTopCenter, btnLegendTopRight, btnLegendMiddleLeft,
        btnLegendMiddleCenter, btnLegendMiddleRight, btnLegendBottomLeft, btnLegendBottomCenter, btnLegendBottomRight,
        btnLegendFLeft, btnLegendFTop, btnLegendFRight };
      Button[] titleButtons = new Button[] { btnTitleTopLeft, btnTitleTopCenter, btnTitleTopRight, btnTitleMiddleLeft,
        btnTitleMiddleCenter, btnTitleMiddleRight, btnTitleBottomLeft, btnTitleBottomCenter, btnTitleBottomRight,
        btnTitleFLeft, btnTitleFTop, btnTitleFRight };
      // a position button's Tag is Docking * 3 + alignment (Near, Center, Far)
      for (int i = 0; i < 12; i++)
      {
        foreach (Button b in new Button[] { legendButtons[i], titleButtons[i] })
        {
          b.Tag = i.ToString();
          b.Text = (Docking)(i / 3) + " " + (StringAlignment)(i % 3);
          b.AutoSize = true;
        }
        legendButtons[i].Click += OnLegendDockingClick;
        titleButtons[i].Click += OnTitleDockingChanged;
      }

      // data
      Button openButton = new Button();
      openButton.Text = Res.Get("Designer,Menu,Open");
      openButton.Click += OnOpenClick;
      Button saveButton = new Button();
      saveButton.Text = Res.Get("Designer,Menu,Save");
      saveButton.Click += OnSaveClick;
      Flow(dataPage, dataSource, tbFilter, exprAutoSeriesColumn, exprAutoSeriesColor, comboBoxSortOrder, chkAlignXValues,
        cbChartTemplates, openButton, saveButton);
      dataSource.SelectedIndexChanged += OnDataSourceChanged;
      tbFilter.ButtonClick += OnEditFilterExpressionClick;
      tbFilter.TextChanged += OnFilterChanged;
      exprAutoSeriesColumn.Leave += OnAutoSeriesColumnChanged;
      exprAutoSeriesColor.Leave += OnAutoSeriesColorChanged;
      comboBoxSortOrder.SelectedIndexChanged += OnAutoSeriesSortOrderChanged;
      chkAlignXValues.CheckedChanged += OnAlignXValuesChanged;
      cbChartTemplates.SelectedIndexChanged += OnTemplateSelected;
      cbChartTemplates.DrawItem += OnTemplateItemDraw;

      // appearance of the chart
      PageControlPage appearancePage = new PageControlPage();
      Flow(appearancePage, cdBackColor, cdBackSecondaryColor, cbBackGradientStyle, cbBackHatchStyle, cbBorderSkinStyle,
        cdBorderColor, cbBorderStyle, nudBorderWidth, cbPalette);
      cdBackColor.ColorSelected += OnBackColorChanged;
      cdBackSecondaryColor.ColorSelected += OnBackSecondaryColorChanged;
      cbBackGradientStyle.SelectedIndexChanged += OnBackGradientStyleChanged;
      cbBackHatchStyle.SelectedIndexChanged += OnBackHatchStyleChanged;
      cbBorderSkinStyle.SelectedIndexChanged += OnBorderSkinStyleChanged;
      cdBorderColor.ColorSelected += OnBorderlineColorChanged;
      cbBorderStyle.SelectedIndexChanged += OnBorderlineDashStyleChanged;
      nudBorderWidth.ValueChanged += OnBorderlineWidthChanged;
      cbPalette.SelectedIndexChanged += OnPaletteChanged;

      // chart areas
      PageControlPage areaPage = new PageControlPage();
      Flow(areaPage, chartAreaCombo, lbAreas, cdAreaBackColor, cdAreaBackSecondaryColor, cbAreaBackGradientStyle,
        cbAreaBackHatchStyle, cdAreaBorderColor, cbAreaBorderStyle, nudAreaBorderWidth, cdAreaShadowColor, nudAreaShadowOffset,
        chkArea3D, nudAreaInclination1, nudAreaInclination2, nudAreaRotation1, nudAreaRotation2, nudAreaPerspective1,
        nudAreaPerspective2, nudAreaWallWidth, nudAreaPointDepth, cbAreaLightStyle, chkAreaCluster);
      chartAreaCombo.SelectedIndexChanged += OnChartAreaSelected;
      cdAreaBackColor.ColorSelected += OnAreaBackColorChanged;
      cdAreaBackSecondaryColor.ColorSelected += OnAreaBackSecondaryColorChanged;
      cbAreaBackGradientStyle.SelectedIndexChanged += OnAreaBackGradientStyleChanged;
      cbAreaBackHatchStyle.SelectedIndexChanged += OnAreaBackHatchStyleChanged;
      cdAreaBorderColor.ColorSelected += OnAreaBorderColorChanged;
      cbAreaBorderStyle.SelectedIndexChanged += OnAreaBorderDashStyleChanged;
      nudAreaBorderWidth.ValueChanged += OnAreaBorderWidthChanged;
      cdAreaShadowColor.ColorSelected += OnAreaShadowColorChanged;
      nudAreaShadowOffset.ValueChanged += OnAreaShadowOffsetChanged;
      chkArea3D.CheckedChanged += OnArea3DEnabledChanged;
      nudAreaInclination1.ValueChanged += OnInclinationChanged;
      nudAreaInclination2.ValueChanged += OnInclinationChanged;
      nudAreaRotation1.ValueChanged += OnRotationChanged;
      nudAreaRotation2.ValueChanged += OnRotationChanged;
      nudAreaPerspective1.ValueChanged += OnPerspectiveChanged;
      nudAreaPerspective2.ValueChanged += OnPerspectiveChanged;
      nudAreaWallWidth.ValueChanged += OnWallWidthChanged;
      nudAreaPointDepth.ValueChanged += OnPointDepthChanged;
      cbAreaLightStyle.SelectedIndexChanged += OnLightStyleChanged;
      chkAreaCluster.CheckedChanged += OnIsClusteredChanged;

      // axes: the selected axis, its line, labels, title, grid, tick marks, custom labels and strip lines
      Button fromXButton = new Button();
      fromXButton.Text = "AxisX";
      fromXButton.Click += OnCopyFromAxisXClick;
      Button fromPrimaryButton = new Button();
      fromPrimaryButton.Text = "AxisX, AxisY";
      fromPrimaryButton.AutoSize = true;
      fromPrimaryButton.Click += OnCopyFromPrimaryAxisClick;
      panelMenuBar = Flow(null, lAxesPrimary, fromPrimaryButton, lAxesSecondary, fromXButton);
      Table(gbAxis, chkAxisVisible, null, lAxisTitle, null, lAxisMinimum, null, lAxisMaximum, null, lAxisInterval, nudAxisInterval,
        null, cbAxisIntervalType, lAxisLineColor, cdAxisColor, lAxisLineDashStyle, cbAxisStyle, lAxisLineWidth, nudAxisWidth,
        chkAxisMargin, chkAxisLog, chkAxisReversed, chkAxisInterlaced, null, cdAxisInterlacedColor);
      Table(gbLabelStyle, labelEnabledCheckBox, chkLabelStyleStaggered, lLabelStyleText, null, lLabelStyleFormat,
        labelFormatTextBox, lLabelStyleAngle, labelAngleUpDown, lLabelStyleForeColor, labelStyleForeColorBox,
        lLabelStyleInterval, null, lLabelStyleIntervalOffset, null);
      Table(gbAxisLabels, lAxisLabelsText, null, lAxisLabelsFont, labelFontTextBox, lAxisLabelsForeColor, null);
      Table(gbAxisTitle, chkAxisTitleEnabled, null, lAxisTitleText, tbAxisTitle, lAxisTitleFont, axisTitleFontTextBox,
        lAxisTitleForeColor, cdAxisTitleForeColor, lAxisTitleAlignment, null);
      Table(gbGrid, comboBoxGrid, chkGridEnabled, lGridInterval, null, lGridLineColor, gridLineColorBox, lGridLineDashStyle,
        gridLineDashStyleCombo, lGridLineWidth, gridLineWidthUpDown);
      Table(gbTickMarks, comboBoxTickMark, tickMarksEnabledCheckBox, lTickMarksStyle, tickMarkStyleCombo, lTickMarksSize,
        tickMarkSizeUpDown, lTickMarksInterval, null, lTickMarksLineColor, tickMarkLineColorBox, lTickMarksLineDashStyle,
        tickMarkLineDashStyleCombo, lTickMarksLineWidth, tickMarkLineWidthUpDown, lTickMarksHint, null);
      Table(gbScaleView, lScaleViewPosition, null, lScaleViewSize, null, lScaleViewSizeType, null);
      Table(gbScaleBreak, chkScaleBreakEnabled, null);
      Button addLabelButton = new Button();
      addLabelButton.Text = Res.Get("Buttons,Add");
      addLabelButton.Click += OnAddCustomLabelClick;
      Button removeLabelButton = new Button();
      removeLabelButton.Text = Res.Get("Buttons,Delete");
      removeLabelButton.Click += OnRemoveCustomLabelClick;
      Table(customLabelPanel, labelTextBox, null, fromPositionUpDown, toPositionUpDown, rowIndexUpDown, labelMarkCombo,
        labelForeColorBox, labelMarkColorBox);
      Button addStripButton = new Button();
      addStripButton.Text = Res.Get("Buttons,Add");
      addStripButton.Click += OnAddStripLineClick;
      Button removeStripButton = new Button();
      removeStripButton.Text = Res.Get("Buttons,Delete");
      removeStripButton.Click += OnRemoveStripLineClick;
      Table(gbStripLines, lStripIntervalOffset, intervalOffsetUpDown, null, intervalOffsetTypeCombo, lStripWidth,
        stripWidthUpDown, null, stripWidthTypeCombo, lStripInterval, intervalUpDown, null, intervalTypeCombo, lStripBackColor,
        stripBackColorBox, lStripBackSecondaryColor, stripBackSecondaryColorBox, lStripBackGradientStyle, backGradientStyleCombo,
        lStripBackHatchStyle, backHatchStyleCombo, lStripBorderColor, borderColorBox, lStripBorderDashStyle,
        borderDashStyleCombo, lStripBorderWidth, borderWidthUpDown);
      Table(gbStripText, lStripText, stripTextBox, lStripFont, fontTextBox, lStripForeColor, foreColorBox, null,
        textAlignmentCombo, null, textLineAlignmentCombo, null, textOrientationCombo);
      Table(stripLineTabs, gbStripLines, gbStripText);
      Flow(axesPage, Table(null, lAxesType, axisCombo), labelTips, panelMenuBar, gbAxis, gbLabelStyle, gbAxisLabels, gbAxisTitle,
        gbGrid, gbTickMarks, gbScaleView, gbScaleBreak, Table(null, customLabelsListBox, Flow(null, addLabelButton,
        removeLabelButton)), customLabelPanel, Table(null, stripLinesListBox, Flow(null, addStripButton, removeStripButton)),
        stripLineTabs);
      axisCombo.SelectedIndexChanged += OnAxisSelected;
      chkAxisVisible.CheckedChanged += OnAxisEnabledChanged;
      chkAxisMargin.CheckedChanged += OnAxisMarginVisibleChanged;
      chkAxisLog.CheckedChanged += OnAxisLogarithmicChanged;
      chkAxisReversed.CheckedChanged += OnAxisReversedChanged;
      nudAxisInterval.ValueChanged += OnAxisIntervalChanged;
      cbAxisIntervalType.SelectedIndexChanged += OnAxisIntervalTypeChanged;
      chkAxisInterlaced.CheckedChanged += OnAxisInterlacedChanged;
      cdAxisColor.ColorSelected += OnAxisLineColorChanged;
      cbAxisStyle.SelectedIndexChanged += OnAxisLineDashStyleChanged;
      nudAxisWidth.ValueChanged += OnAxisLineWidthChanged;
      cdAxisInterlacedColor.ColorSelected += OnAxisInterlacedColorChanged;
      labelEnabledCheckBox.CheckedChanged += OnLabelEnabledChanged;
      labelFormatTextBox.TextChanged += OnLabelFormatChanged;
      labelFontTextBox.ButtonClick += OnLabelFontClick;
      labelStyleForeColorBox.ColorSelected += OnLabelForeColorChanged;
      labelAngleUpDown.ValueChanged += OnLabelAngleChanged;
      tbAxisTitle.TextChanged += OnAxisTitleTextChanged;
      axisTitleFontTextBox.ButtonClick += OnAxisTitleFontClick;
      cdAxisTitleForeColor.ColorSelected += OnAxisTitleForeColorChanged;
      customLabelsListBox.SelectedIndexChanged += OnCustomLabelSelected;
      labelTextBox.TextChanged += OnCustomLabelTextChanged;
      fromPositionUpDown.ValueChanged += OnCustomLabelFromPositionChanged;
      toPositionUpDown.ValueChanged += OnCustomLabelToPositionChanged;
      rowIndexUpDown.ValueChanged += OnCustomLabelRowIndexChanged;
      labelForeColorBox.ColorSelected += OnCustomLabelForeColorChanged;
      labelMarkColorBox.ColorSelected += OnCustomLabelMarkColorChanged;
      labelMarkCombo.SelectedIndexChanged += OnCustomLabelMarkStyleChanged;
      comboBoxGrid.SelectedIndexChanged += OnGridSelected;
      chkGridEnabled.CheckedChanged += OnGridEnabledChanged;
      gridLineColorBox.ColorSelected += OnGridLineColorChanged;
      gridLineDashStyleCombo.SelectedIndexChanged += OnGridLineDashStyleChanged;
      gridLineWidthUpDown.ValueChanged += OnGridLineWidthChanged;
      comboBoxTickMark.SelectedIndexChanged += OnTickMarkSelected;
      tickMarksEnabledCheckBox.CheckedChanged += OnTickMarksEnabledChanged;
      tickMarkStyleCombo.SelectedIndexChanged += OnTickMarkStyleChanged;
      tickMarkSizeUpDown.ValueChanged += OnTickMarkSizeChanged;
      tickMarkLineColorBox.ColorSelected += OnTickMarkLineColorChanged;
      tickMarkLineDashStyleCombo.SelectedIndexChanged += OnTickMarkLineDashStyleChanged;
      tickMarkLineWidthUpDown.ValueChanged += OnTickMarkLineWidthChanged;
      stripLinesListBox.SelectedIndexChanged += OnStripLineSelected;
      intervalOffsetUpDown.ValueChanged += OnStripLineIntervalOffsetChanged;
      stripWidthUpDown.ValueChanged += OnStripLineWidthChanged;
      intervalUpDown.ValueChanged += OnStripLineIntervalChanged;
      intervalOffsetTypeCombo.SelectedIndexChanged += OnStripLineIntervalOffsetTypeChanged;
      stripWidthTypeCombo.SelectedIndexChanged += OnStripLineWidthTypeChanged;
      intervalTypeCombo.SelectedIndexChanged += OnStripLineIntervalTypeChanged;
      stripBackColorBox.ColorSelected += OnStripLineBackColorChanged;
      stripBackSecondaryColorBox.ColorSelected += OnStripLineBackSecondaryColorChanged;
      backGradientStyleCombo.SelectedIndexChanged += OnStripLineBackGradientStyleChanged;
      backHatchStyleCombo.SelectedIndexChanged += OnStripLineBackHatchStyleChanged;
      borderColorBox.ColorSelected += OnStripLineBorderColorChanged;
      borderDashStyleCombo.SelectedIndexChanged += OnStripLineBorderDashStyleChanged;
      borderWidthUpDown.ValueChanged += OnStripLineBorderWidthChanged;
      stripTextBox.TextChanged += OnStripLineTextChanged;
      fontTextBox.ButtonClick += OnStripLineFontClick;
      foreColorBox.ColorSelected += OnStripLineForeColorChanged;
      textAlignmentCombo.SelectedIndexChanged += OnStripLineTextAlignmentChanged;
      textLineAlignmentCombo.SelectedIndexChanged += OnStripLineTextLineAlignmentChanged;
      textOrientationCombo.SelectedIndexChanged += OnStripLineTextOrientationChanged;

      // legend
      Table(gbLegend, legendEnabledCheckBox, null, lLegendTitle, legendStyleCombo, lLegendDocking, Flow(null, legendButtons),
        dockedInsideCheckBox, lLegendHint, lLegendBackColor, backColorBox, lLegendBackSecondaryColor, backSecondaryColorBox,
        lLegendBackGradientStyle, backGradientStyleBox, lLegendBackHatchStyle, backHatchStyleBox, lLegendBorderColor,
        legendBorderColorBox, lLegendBorderDashStyle, borderDashStyleBox, lLegendBorderWidth, borderWidthInput, lLegendShadowColor,
        shadowColorBox, lLegendShadowOffset, shadowOffsetInput, lLegendFont, fontButton, lLegendForeColor, legendForeColorBox);
      Flow(legendPage, gbLegend);
      legendEnabledCheckBox.CheckedChanged += OnLegendEnabledChanged;
      legendStyleCombo.SelectedIndexChanged += OnLegendStyleChanged;
      dockedInsideCheckBox.CheckedChanged += OnLegendDockedInsideChartAreaChanged;
      backColorBox.ColorSelected += OnLegendBackColorChanged;
      backSecondaryColorBox.ColorSelected += OnLegendBackSecondaryColorChanged;
      backGradientStyleBox.SelectedIndexChanged += OnLegendBackGradientStyleChanged;
      backHatchStyleBox.SelectedIndexChanged += OnLegendBackHatchStyleChanged;
      legendBorderColorBox.ColorSelected += OnLegendBorderColorChanged;
      borderDashStyleBox.SelectedIndexChanged += OnLegendBorderDashStyleChanged;
      borderWidthInput.ValueChanged += OnLegendBorderWidthChanged;
      shadowColorBox.ColorSelected += OnLegendShadowColorChanged;
      shadowOffsetInput.ValueChanged += OnLegendShadowOffsetChanged;
      fontButton.ButtonClick += OnLegendFontClick;
      legendForeColorBox.ColorSelected += OnLegendForeColorChanged;

      // chart title
      Table(gbTitleVisibility, titleVisibleCheck, null);
      Table(gbTitle, gbTitleVisibility, null, lChartTitleText, titleTextBox, lChartTitleWidth, null, lChartTitleAlignment,
        titleOrientationBox, null, titleTextStyleBox, lChartTitleDocking, Flow(null, titleButtons), dockInsideCheck,
        lChartTitleHint, lChartTitleBackColor, titleBackColorBox, lChartTitleBackSecondaryColor, titleBackSecondaryColorBox,
        lChartTitleBackGradientStyle, titleBackGradientStyleBox, lChartTitleBackHatchStyle, titleBackHatchStyleBox,
        lChartTitleBorderColor, titleBorderColorBox, lChartTitleBorderDashStyle, titleBorderDashStyleBox, lChartTitleBorderWidth,
        titleBorderWidthInput, lChartTitleShadowColor, titleShadowColorBox, lChartTitleShadowOffset, titleShadowOffsetInput,
        lChartTitleFont, titleFontButton, lChartTitleForeColor, titleForeColorBox);
      Flow(chartTitlePage, gbTitle);
      titleVisibleCheck.CheckedChanged += OnTitleVisibleChanged;
      titleTextBox.TextChanged += OnTitleTextChanged;
      titleOrientationBox.SelectedIndexChanged += OnTitleOrientationChanged;
      titleTextStyleBox.SelectedIndexChanged += OnTitleTextStyleChanged;
      dockInsideCheck.CheckedChanged += OnTitleDockInsideChanged;
      titleBackColorBox.ColorSelected += OnTitleBackColorChanged;
      titleBackSecondaryColorBox.ColorSelected += OnTitleBackSecondaryColorChanged;
      titleBackGradientStyleBox.SelectedIndexChanged += OnTitleBackGradientStyleChanged;
      titleBackHatchStyleBox.SelectedIndexChanged += OnTitleBackHatchStyleChanged;
      titleBorderColorBox.ColorSelected += OnTitleBorderColorChanged;
      titleBorderDashStyleBox.SelectedIndexChanged += OnTitleBorderDashStyleChanged;
      titleBorderWidthInput.ValueChanged += OnTitleBorderWidthChanged;
      titleShadowColorBox.ColorSelected += OnTitleShadowColorChanged;
      titleShadowOffsetInput.ValueChanged += OnTitleShadowOffsetChanged;
      titleFontButton.ButtonClick += OnTitleFontClick;
      titleForeColorBox.ColorSelected += OnTitleForeColorChanged;

      // the title and axis caption blocks of PopulateControls
      Flow(tabTitle, gbHorAlignment, gbVertAlignment, chkTitleAutoScale, btTitleBackColor, btTitleBackSecondaryColor,
        btTitleBorderColor, lTitleText, btTitleTextColor);
      Table(gbXBorder, lXBorderColor, null, lXBorderDashStyle, null, lXBorderWidth, null);
      Flow(tabXAxis, gbXHorAlignment, gbXVertAlignment, chkXAutoScale, btXBackColor, btXBackSecondaryColor, btXBorderColor,
        lXText, btXTextColor, btXFont, gbXBorder, gbYHorAlignment, gbYVertAlignment, chkYAutoScale, btYBackColor,
        btYBackSecondaryColor, btYBorderColor, lYText, btYTextColor, btYFont, lYShadowColor, lYShadowOffset, gbX2HorAlignment,
        gbX2VertAlignment, chkX2AutoScale, btX2BackColor, btX2BackSecondaryColor, btX2BorderColor, lX2Text, btX2TextColor,
        btX2Font);

      tabControl.Dock = DockStyle.Fill;
      tabControl.Controls.AddRange(new Control[] { dataPage, appearancePage, areaPage, axesPage, legendPage, chartTitlePage,
        tabTitle, tabXAxis });
      foreach (Control page in tabControl.Controls)
        page.Dock = DockStyle.Fill;
      Controls.Add(tabControl);
      Size = new Size(600, 480);
    }

    /// <summary>
    /// Minimum is set before Maximum, and the control keeps Value inside the new range. With two
    /// decimal places, a value such as 0.5 shows as 0.50.
    /// </summary>
    private static void SetRange(decimal min, decimal max, int decimalPlaces, params NumericUpDown[] boxes)
    {
      foreach (NumericUpDown box in boxes)
      {
        box.Minimum = min;
        box.Maximum = max;
        box.DecimalPlaces = decimalPlaces;
      }
    }

    // Puts the controls one under another on the parent (a new panel if parent is null).
    private static FlowLayoutPanel Flow(Control parent, params Control[] controls)
    {
      FlowLayoutPanel panel = new FlowLayoutPanel();
      // Without a parent, the panel sizes itself to its content so that it can be nested as a cell
      // inside another Flow or Table.
      if (parent == null)
        panel.AutoSize = true;
      else
      {
        panel.FlowDirection = FlowDirection.TopDown;
        panel.WrapContents = false;
        panel.AutoScroll = true;
        panel.Dock = DockStyle.Fill;
        parent.Controls.Add(panel);
      }
      // Adding a control that already has a parent moves it into this panel.
      panel.Controls.AddRange(controls);
      return panel;
    }

    // Puts the controls in rows of two cells (caption, editor; null leaves a cell empty) on the parent.
    private static Control Table(Control parent, params Control[] cells)
    {
      TableLayoutPanel table = new TableLayoutPanel();
      table.ColumnCount = 2;
      table.AutoSize = true;
      foreach (Control c in cells)
      {
        // Cells fill rows two at a time, and null becomes an empty label that keeps the pairing.
        // For example, (chkAxisVisible, null, lAxisTitle, null) gives two rows, each with a blank
        // second cell.
        Control cell = c == null ? new Label() : c;
        if (cell is Label || cell is CheckBox)
          cell.AutoSize = true;
        table.Controls.Add(cell);
      }
      // Without a parent, the table itself is returned so it can be nested as a cell.
      if (parent == null)
        return table;
      table.Location = new Point(6, 18);
      parent.Controls.Add(table);
      // A group box or panel grows to fit the table, which sits at (6, 18) below the caption. The
      // parent is returned, not the table.
      if (parent is GroupBox || parent is Panel)
      {
        parent.AutoSize = true;
        parent.Padding = new Padding(0, 0, 6, 6);
      }
      return parent;
    }
  }

  internal static class Helper
  {
    /// <summary>Moves the settings of the source chart into the target chart; the target keeps its own series.</summary>
    public static void MoveChart(Chart target, Chart source)
    {
      // The target's series are set aside because loading the serialized source brings the
      // source's series with it. Afterwards the target's original series are restored in their
      // original order.
      Series[] series = new Series[target.Series.Count];
      target.Series.CopyTo(series, 0);
      using (MemoryStream stream = new MemoryStream())
      {
        source.Serializer.Content = SerializationContents.All;
        source.Serializer.Save(stream);
        // The stream is rewound so that Load reads what Save has just written.
        stream.Position = 0;
        target.Serializer.Content = SerializationContents.All;
        target.Serializer.Load(stream);
      }
      target.Series.Clear();
      foreach (Series s in series)
        target.Series.Add(s);
    }

    /// <summary>Gives the target axis the settings of the source axis that the chart editor edits.</summary>
    public static void ApplyAxisFields(Axis target, Axis source)
    {
      target.Enabled = source.Enabled;
      target.IsMarginVisible = source.IsMarginVisible;
      target.IsLogarithmic = source.IsLogarithmic;
      target.IsReversed = source.IsReversed;
      target.Interval = source.Interval;
      target.IntervalType = source.IntervalType;
      target.LineColor = source.LineColor;
      target.LineDashStyle = source.LineDashStyle;
      target.LineWidth = source.LineWidth;
      target.IsInterlaced = source.IsInterlaced;
      target.InterlacedColor = source.InterlacedColor;
      target.LabelStyle.Enabled = source.LabelStyle.Enabled;
      target.LabelStyle.Format = source.LabelStyle.Format;
      target.LabelStyle.Font = source.LabelStyle.Font;
      target.LabelStyle.ForeColor = source.LabelStyle.ForeColor;
      target.LabelStyle.Angle = source.LabelStyle.Angle;
      target.Title = source.Title;
      target.TitleFont = source.TitleFont;
      target.TitleForeColor = source.TitleForeColor;
      ApplyGridFields(target.MajorGrid, source.MajorGrid);
      ApplyGridFields(target.MinorGrid, source.MinorGrid);
      // Tick marks are Grid objects in this chart library, so they share the grid line settings.
      // Their style and size are copied separately below.
      ApplyGridFields(target.MajorTickMark, source.MajorTickMark);
      ApplyGridFields(target.MinorTickMark, source.MinorTickMark);
      target.MajorTickMark.TickMarkStyle = source.MajorTickMark.TickMarkStyle;
      target.MajorTickMark.Size = source.MajorTickMark.Size;
      target.MinorTickMark.TickMarkStyle = source.MinorTickMark.TickMarkStyle;
      target.MinorTickMark.Size = source.MinorTickMark.Size;
    }

    private static void ApplyGridFields(Grid target, Grid source)
    {
      target.Enabled = source.Enabled;
      target.LineColor = source.LineColor;
      target.LineDashStyle = source.LineDashStyle;
      target.LineWidth = source.LineWidth;
    }
  }

  public partial class MSChartObject : IHasEditor
  {
    /// <summary>Edits the chart in the chart editor; true if the editor changed it.</summary>
    public bool InvokeEditor()
    {
      bool modified = false;
      // Disposing the form also disposes the editor and the button it hosts.
      using (Form form = new Form())
      {
        ChartEditorControl editor = new ChartEditorControl();
        editor.Dock = DockStyle.Fill;
        editor.ChartObject = this;
        // Chart areas are filled into the editor only when the chart has at least one area.
        if (Chart.ChartAreas.Count > 0)
          editor.FillChartAreas();
        // The lambda captures modified, so any Changed event while the dialog is open makes the
        // method return true.
        editor.Changed += (sender, e) => modified = true;
        Button closeButton = new Button();
        closeButton.Text = Res.Get("Buttons,Close");
        closeButton.DialogResult = DialogResult.OK;
        closeButton.Dock = DockStyle.Bottom;
        form.Text = Res.Get("Objects,MSChart");
        form.ClientSize = new Size(640, 560);
        form.Controls.Add(editor);
        // The button is added after the Fill-docked editor, so it is docked first and the editor
        // fills the space above it.
        form.Controls.Add(closeButton);
        form.AcceptButton = closeButton;
        form.ShowDialog();
      }
      // The dialog's result is not used, so closing the window by any means after a change still
      // returns true.
      return modified;
    }
  }
}
