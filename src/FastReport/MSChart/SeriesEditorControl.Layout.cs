/*
 * Builds the series editor's seven pages of controls and wires their change or leave events to
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using FastReport.Utils;
using FastReport.Controls;
using System.Windows.Forms.DataVisualization.Charting;
using App.Export.Excel;

namespace FastReport.MSChart
{
    internal partial class SeriesEditorControl : UserControl
    {
        /// <summary>
        /// Layout stays suspended while controls are set up, then resumes once every page is filled
        /// in.
        /// </summary>
        private void InitializeComponent()
        {
            pageControl = new PageControl();
            pgGeneral = new PageControlPage();
            filterBox = new TextBoxButton();
            typesPanel = new Panel();
            colorColumnBox = new DataColumnComboBox();
            colorColumnLabel = new Label();
            xAxisTypeLabel = new Label();
            xValueTypeLabel = new Label();
            yAxisTypeLabel = new Label();
            yValueTypeLabel = new Label();
            typesLine = new LabelLine();
            xAxisTypeBox = new ComboBox();
            xValueTypeBox = new ComboBox();
            yAxisTypeBox = new ComboBox();
            yValueTypeBox = new ComboBox();
            dataLine = new LabelLine();
            nameTextBox = new TextBox();
            nameLabel = new Label();
            valuesPanel = new Panel();
            yValue4Box = new DataColumnComboBox();
            yValue4Label = new Label();
            yValue3Box = new DataColumnComboBox();
            yValue3Label = new Label();
            yValue2Box = new DataColumnComboBox();
            yValue2Label = new Label();
            yValue1Box = new DataColumnComboBox();
            yValue1Label = new Label();
            xValueBox = new DataColumnComboBox();
            xValueLabel = new Label();
            filterLabel = new Label();
            pgPoints = new PageControlPage();
            pointsGrid = new DataGridView();
            xValueColumn = new DataGridViewTextBoxColumn();
            yValue1Column = new DataGridViewTextBoxColumn();
            yValue2Column = new DataGridViewTextBoxColumn();
            yValue3Column = new DataGridViewTextBoxColumn();
            yValue4Column = new DataGridViewTextBoxColumn();
            pgDataProcessing = new PageControlPage();
            piePanel = new Panel();
            pieExplodeBox = new ComboBox();
            pieExplodeValueBox = new TextBoxButton();
            pieExplodeLabel = new Label();
            pieExplodeValueLabel = new Label();
            pieLine = new LabelLine();
            collectPanel = new Panel();
            collectedItemColorBox = new ColorComboBox();
            collectedItemColorLabel = new Label();
            collectValueUpDown = new NumericUpDown();
            collectValueLabel = new Label();
            collectedItemTextLabel = new Label();
            collectedItemTextBox = new TextBox();
            groupIntervalUpDown = new NumericUpDown();
            groupIntervalLabel = new Label();
            collectLine = new LabelLine();
            groupLine = new LabelLine();
            sortOrderLabel = new Label();
            sortByLabel = new Label();
            sortOrderBox = new ComboBox();
            sortByBox = new ComboBox();
            collectBox = new ComboBox();
            collectLabel = new Label();
            groupByBox = new ComboBox();
            groupByLabel = new Label();
            groupFunctionBox = new ComboBox();
            groupFunctionLabel = new Label();
            pgAppearance = new PageControlPage();
            pgColors = new PageControlPage();
            backHatchStyleBox = new ComboBox();
            paletteLine = new LabelLine();
            shadowLine = new LabelLine();
            borderLine = new LabelLine();
            shadowOffsetUpDown = new NumericUpDown();
            borderWidthUpDown = new NumericUpDown();
            shadowColorBox = new ColorComboBox();
            borderColorBox = new ColorComboBox();
            colorBox = new ColorComboBox();
            backSecondaryColorBox = new ColorComboBox();
            borderDashStyleBox = new ComboBox();
            borderDashStyleLabel = new Label();
            backGradientStyleBox = new ComboBox();
            shadowOffsetLabel = new Label();
            shadowColorLabel = new Label();
            borderWidthLabel = new Label();
            borderColorLabel = new Label();
            colorLabel = new Label();
            backHatchStyleLabel = new Label();
            backSecondaryColorLabel = new Label();
            backGradientStyleLabel = new Label();
            paletteBox = new ComboBox();
            paletteLabel = new Label();
            pgLabels = new PageControlPage();
            labelFontLine = new LabelLine();
            labelBorderLine = new LabelLine();
            labelBorderWidthUpDown = new NumericUpDown();
            labelBorderColorBox = new ColorComboBox();
            labelBorderDashStyleBox = new ComboBox();
            labelBorderDashStyleLabel = new Label();
            labelBorderWidthLabel = new Label();
            labelBorderColorLabel = new Label();
            labelBackColorBox = new ColorComboBox();
            labelBackColorLabel = new Label();
            labelForeColorBox = new ColorComboBox();
            labelForeColorLabel = new Label();
            fontButton = new TextBoxButton();
            fontLabel = new Label();
            labelFormatTextBox = new TextBox();
            labelFormatLabel = new Label();
            labelTextBox = new TextBox();
            labelTextLabel = new Label();
            labelPresetBox = new ComboBox();
            labelPresetLabel = new Label();
            pgMarkers = new PageControlPage();
            markerLine = new LabelLine();
            markerBorderWidthUpDown = new NumericUpDown();
            markerBorderColorBox = new ColorComboBox();
            markerBorderWidthLabel = new Label();
            markerBorderColorLabel = new Label();
            markerColorBox = new ColorComboBox();
            markerColorLabel = new Label();
            markerStepUpDown = new NumericUpDown();
            markerStepLabel = new Label();
            markerSizeUpDown = new NumericUpDown();
            markerSizeLabel = new Label();
            markerStyleBox = new ComboBox();
            markerStyleLabel = new Label();
            pageControl.SuspendLayout();
            pgGeneral.SuspendLayout();
            typesPanel.SuspendLayout();
            valuesPanel.SuspendLayout();
            pgPoints.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pointsGrid)).BeginInit();
            pgDataProcessing.SuspendLayout();
            piePanel.SuspendLayout();
            collectPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(collectValueUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(groupIntervalUpDown)).BeginInit();
            pgColors.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(shadowOffsetUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(borderWidthUpDown)).BeginInit();
            pgLabels.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(labelBorderWidthUpDown)).BeginInit();
            pgMarkers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(markerBorderWidthUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(markerStepUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(markerSizeUpDown)).BeginInit();
            SuspendLayout();
            // 
            // pageControl
            // 
            pageControl.Controls.Add(pgGeneral);
            pageControl.Controls.Add(pgPoints);
            pageControl.Controls.Add(pgDataProcessing);
            pageControl.Controls.Add(pgAppearance);
            pageControl.Controls.Add(pgColors);
            pageControl.Controls.Add(pgLabels);
            pageControl.Controls.Add(pgMarkers);
            pageControl.Location = new Point(0, 0);
            pageControl.Name = StringLookup.Get(238230);
            pageControl.SelectorWidth = 120;
            pageControl.Size = new Size(436, 504);
            pageControl.TabIndex = 3;
            pageControl.Text = StringLookup.Get(238230);
            // 
            // pgGeneral
            // 
            pgGeneral.BackColor = SystemColors.Window;
            pgGeneral.Controls.Add(filterBox);
            pgGeneral.Controls.Add(typesPanel);
            pgGeneral.Controls.Add(dataLine);
            pgGeneral.Controls.Add(nameTextBox);
            pgGeneral.Controls.Add(nameLabel);
            pgGeneral.Controls.Add(valuesPanel);
            pgGeneral.Controls.Add(filterLabel);
            pgGeneral.Dock = DockStyle.Fill;
            pgGeneral.Location = new Point(120, 1);
            pgGeneral.Name = StringLookup.Get(211695);
            pgGeneral.Size = new Size(315, 502);
            pgGeneral.TabIndex = 0;
            pgGeneral.Text = StringLookup.Get(34772);
            // 
            // filterBox
            // 
            filterBox.Image = null;
            filterBox.Location = new Point(128, 44);
            filterBox.Name = StringLookup.Get(174751);
            filterBox.Size = new Size(172, 21);
            filterBox.TabIndex = 26;
            filterBox.ButtonClick += new EventHandler(OnFilterEditClick);
            filterBox.Leave += new EventHandler(OnFilterTextChanged);
            // 
            // typesPanel
            // 
            typesPanel.Controls.Add(colorColumnBox);
            typesPanel.Controls.Add(colorColumnLabel);
            typesPanel.Controls.Add(xAxisTypeLabel);
            typesPanel.Controls.Add(xValueTypeLabel);
            typesPanel.Controls.Add(yAxisTypeLabel);
            typesPanel.Controls.Add(yValueTypeLabel);
            typesPanel.Controls.Add(typesLine);
            typesPanel.Controls.Add(xAxisTypeBox);
            typesPanel.Controls.Add(xValueTypeBox);
            typesPanel.Controls.Add(yAxisTypeBox);
            typesPanel.Controls.Add(yValueTypeBox);
            typesPanel.Location = new Point(16, 224);
            typesPanel.Name = StringLookup.Get(238255);
            typesPanel.Size = new Size(284, 204);
            typesPanel.TabIndex = 29;
            // 
            // colorColumnBox
            // 
            colorColumnBox.Location = new Point(112, 0);
            colorColumnBox.Name = StringLookup.Get(238278);
            colorColumnBox.Size = new Size(172, 21);
            colorColumnBox.TabIndex = 1;
            colorColumnBox.Leave += new EventHandler(OnColorTextChanged);
            // 
            // colorColumnLabel
            // 
            colorColumnLabel.AutoSize = true;
            colorColumnLabel.Location = new Point(0, 4);
            colorColumnLabel.Name = StringLookup.Get(213174);
            colorColumnLabel.Size = new Size(34, 13);
            colorColumnLabel.TabIndex = 0;
            colorColumnLabel.Text = StringLookup.Get(213191);
            // 
            // xAxisTypeLabel
            // 
            xAxisTypeLabel.AutoSize = true;
            xAxisTypeLabel.Location = new Point(0, 100);
            xAxisTypeLabel.Name = StringLookup.Get(238295);
            xAxisTypeLabel.Size = new Size(38, 13);
            xAxisTypeLabel.TabIndex = 19;
            xAxisTypeLabel.Text = StringLookup.Get(238320);
            // 
            // xValueTypeLabel
            // 
            xValueTypeLabel.AutoSize = true;
            xValueTypeLabel.Location = new Point(0, 44);
            xValueTypeLabel.Name = StringLookup.Get(238335);
            xValueTypeLabel.Size = new Size(69, 13);
            xValueTypeLabel.TabIndex = 19;
            xValueTypeLabel.Text = StringLookup.Get(238362);
            // 
            // yAxisTypeLabel
            // 
            yAxisTypeLabel.AutoSize = true;
            yAxisTypeLabel.Location = new Point(0, 128);
            yAxisTypeLabel.Name = StringLookup.Get(238389);
            yAxisTypeLabel.Size = new Size(38, 13);
            yAxisTypeLabel.TabIndex = 18;
            yAxisTypeLabel.Text = StringLookup.Get(238414);
            // 
            // yValueTypeLabel
            // 
            yValueTypeLabel.AutoSize = true;
            yValueTypeLabel.Location = new Point(0, 72);
            yValueTypeLabel.Name = StringLookup.Get(238429);
            yValueTypeLabel.Size = new Size(69, 13);
            yValueTypeLabel.TabIndex = 18;
            yValueTypeLabel.Text = StringLookup.Get(238456);
            // 
            // typesLine
            // 
            typesLine.Location = new Point(0, 24);
            typesLine.Name = StringLookup.Get(224776);
            typesLine.Size = new Size(284, 12);
            typesLine.TabIndex = 28;
            // 
            // xAxisTypeBox
            // 
            xAxisTypeBox.DropDownStyle = ComboBoxStyle.DropDownList;
            xAxisTypeBox.FormattingEnabled = true;
            xAxisTypeBox.Location = new Point(112, 96);
            xAxisTypeBox.Name = StringLookup.Get(238483);
            xAxisTypeBox.Size = new Size(172, 21);
            xAxisTypeBox.TabIndex = 23;
            xAxisTypeBox.SelectedIndexChanged += new EventHandler(OnXAxisTypeChanged);
            // 
            // xValueTypeBox
            // 
            xValueTypeBox.DropDownStyle = ComboBoxStyle.DropDownList;
            xValueTypeBox.FormattingEnabled = true;
            xValueTypeBox.Location = new Point(112, 40);
            xValueTypeBox.Name = StringLookup.Get(238508);
            xValueTypeBox.Size = new Size(172, 21);
            xValueTypeBox.TabIndex = 23;
            xValueTypeBox.SelectedIndexChanged += new EventHandler(OnXValueTypeChanged);
            // 
            // yAxisTypeBox
            // 
            yAxisTypeBox.DropDownStyle = ComboBoxStyle.DropDownList;
            yAxisTypeBox.FormattingEnabled = true;
            yAxisTypeBox.Location = new Point(112, 124);
            yAxisTypeBox.Name = StringLookup.Get(238535);
            yAxisTypeBox.Size = new Size(172, 21);
            yAxisTypeBox.TabIndex = 24;
            yAxisTypeBox.SelectedIndexChanged += new EventHandler(OnYAxisTypeChanged);
            // 
            // yValueTypeBox
            // 
            yValueTypeBox.DropDownStyle = ComboBoxStyle.DropDownList;
            yValueTypeBox.FormattingEnabled = true;
            yValueTypeBox.Location = new Point(112, 68);
            yValueTypeBox.Name = StringLookup.Get(238560);
            yValueTypeBox.Size = new Size(172, 21);
            yValueTypeBox.TabIndex = 24;
            yValueTypeBox.SelectedIndexChanged += new EventHandler(OnYValueTypeChanged);
            // 
            // dataLine
            // 
            dataLine.Location = new Point(16, 68);
            dataLine.Name = StringLookup.Get(224822);
            dataLine.Size = new Size(284, 12);
            dataLine.TabIndex = 27;
            // 
            // nameTextBox
            // 
            nameTextBox.Location = new Point(128, 16);
            nameTextBox.Name = StringLookup.Get(71384);
            nameTextBox.Size = new Size(172, 20);
            nameTextBox.TabIndex = 22;
            nameTextBox.Leave += new EventHandler(OnNameTextChanged);
            // 
            // nameLabel
            // 
            nameLabel.AutoSize = true;
            nameLabel.Location = new Point(16, 20);
            nameLabel.Name = StringLookup.Get(71568);
            nameLabel.Size = new Size(38, 13);
            nameLabel.TabIndex = 21;
            nameLabel.Text = StringLookup.Get(71583);
            // 
            // valuesPanel
            // 
            valuesPanel.Controls.Add(yValue4Box);
            valuesPanel.Controls.Add(yValue4Label);
            valuesPanel.Controls.Add(yValue3Box);
            valuesPanel.Controls.Add(yValue3Label);
            valuesPanel.Controls.Add(yValue2Box);
            valuesPanel.Controls.Add(yValue2Label);
            valuesPanel.Controls.Add(yValue1Box);
            valuesPanel.Controls.Add(yValue1Label);
            valuesPanel.Controls.Add(xValueBox);
            valuesPanel.Controls.Add(xValueLabel);
            valuesPanel.Location = new Point(16, 84);
            valuesPanel.Name = StringLookup.Get(238587);
            valuesPanel.Size = new Size(284, 140);
            valuesPanel.TabIndex = 20;
            // 
            // yValue4Box
            // 
            yValue4Box.Location = new Point(112, 112);
            yValue4Box.Name = StringLookup.Get(238600);
            yValue4Box.Size = new Size(172, 21);
            yValue4Box.TabIndex = 1;
            yValue4Box.Leave += new EventHandler(OnYValue4TextChanged);
            // 
            // yValue4Label
            // 
            yValue4Label.AutoSize = true;
            yValue4Label.Location = new Point(0, 116);
            yValue4Label.Name = StringLookup.Get(238621);
            yValue4Label.Size = new Size(43, 13);
            yValue4Label.TabIndex = 0;
            yValue4Label.Text = StringLookup.Get(238642);
            // 
            // yValue3Box
            // 
            yValue3Box.Location = new Point(112, 84);
            yValue3Box.Name = StringLookup.Get(238657);
            yValue3Box.Size = new Size(172, 21);
            yValue3Box.TabIndex = 1;
            yValue3Box.Leave += new EventHandler(OnYValue3TextChanged);
            // 
            // yValue3Label
            // 
            yValue3Label.AutoSize = true;
            yValue3Label.Location = new Point(0, 88);
            yValue3Label.Name = StringLookup.Get(238678);
            yValue3Label.Size = new Size(43, 13);
            yValue3Label.TabIndex = 0;
            yValue3Label.Text = StringLookup.Get(238642);
            // 
            // yValue2Box
            // 
            yValue2Box.Location = new Point(112, 56);
            yValue2Box.Name = StringLookup.Get(238699);
            yValue2Box.Size = new Size(172, 21);
            yValue2Box.TabIndex = 1;
            yValue2Box.Leave += new EventHandler(OnYValue2TextChanged);
            // 
            // yValue2Label
            // 
            yValue2Label.AutoSize = true;
            yValue2Label.Location = new Point(0, 60);
            yValue2Label.Name = StringLookup.Get(238720);
            yValue2Label.Size = new Size(43, 13);
            yValue2Label.TabIndex = 0;
            yValue2Label.Text = StringLookup.Get(238642);
            // 
            // yValue1Box
            // 
            yValue1Box.Location = new Point(112, 28);
            yValue1Box.Name = StringLookup.Get(238741);
            yValue1Box.Size = new Size(172, 21);
            yValue1Box.TabIndex = 1;
            yValue1Box.Leave += new EventHandler(OnYValue1TextChanged);
            // 
            // yValue1Label
            // 
            yValue1Label.AutoSize = true;
            yValue1Label.Location = new Point(0, 32);
            yValue1Label.Name = StringLookup.Get(238762);
            yValue1Label.Size = new Size(43, 13);
            yValue1Label.TabIndex = 0;
            yValue1Label.Text = StringLookup.Get(238642);
            // 
            // xValueBox
            // 
            xValueBox.Location = new Point(112, 0);
            xValueBox.Name = StringLookup.Get(238783);
            xValueBox.Size = new Size(172, 21);
            xValueBox.TabIndex = 1;
            xValueBox.Leave += new EventHandler(OnXValueTextChanged);
            // 
            // xValueLabel
            // 
            xValueLabel.AutoSize = true;
            xValueLabel.Location = new Point(0, 4);
            xValueLabel.Name = StringLookup.Get(238802);
            xValueLabel.Size = new Size(46, 13);
            xValueLabel.TabIndex = 0;
            xValueLabel.Text = StringLookup.Get(238821);
            // 
            // filterLabel
            // 
            filterLabel.AutoSize = true;
            filterLabel.Location = new Point(16, 48);
            filterLabel.Name = StringLookup.Get(174695);
            filterLabel.Size = new Size(32, 13);
            filterLabel.TabIndex = 25;
            filterLabel.Text = StringLookup.Get(212385);
            // 
            // pgPoints
            // 
            pgPoints.BackColor = SystemColors.Window;
            pgPoints.Controls.Add(pointsGrid);
            pgPoints.Dock = DockStyle.Fill;
            pgPoints.Location = new Point(120, 1);
            pgPoints.Name = StringLookup.Get(238838);
            pgPoints.Size = new Size(315, 502);
            pgPoints.TabIndex = 7;
            pgPoints.Text = StringLookup.Get(214618);
            // 
            // pointsGrid
            // 
            pointsGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            pointsGrid.Columns.AddRange(new DataGridViewColumn[] {
                xValueColumn,
                yValue1Column,
                yValue2Column,
                yValue3Column,
                yValue4Column});
            pointsGrid.Location = new Point(16, 16);
            pointsGrid.Name = StringLookup.Get(238855);
            pointsGrid.RowHeadersWidth = 20;
            pointsGrid.Size = new Size(284, 468);
            pointsGrid.TabIndex = 0;
            pointsGrid.UserAddedRow += new DataGridViewRowEventHandler(OnPointsGridRowAdded);
            pointsGrid.UserDeletedRow += new DataGridViewRowEventHandler(OnPointsGridRowRemoved);
            pointsGrid.CellEndEdit += new DataGridViewCellEventHandler(OnPointsGridCellChanged);
            // 
            // xValueColumn
            // 
            xValueColumn.HeaderText = StringLookup.Get(238872);
            xValueColumn.Name = StringLookup.Get(238887);
            // 
            // yValue1Column
            // 
            yValue1Column.HeaderText = StringLookup.Get(238896);
            yValue1Column.Name = StringLookup.Get(238915);
            // 
            // yValue2Column
            // 
            yValue2Column.HeaderText = StringLookup.Get(238926);
            yValue2Column.Name = StringLookup.Get(238945);
            // 
            // yValue3Column
            // 
            yValue3Column.HeaderText = StringLookup.Get(238956);
            yValue3Column.Name = StringLookup.Get(238975);
            // 
            // yValue4Column
            // 
            yValue4Column.HeaderText = StringLookup.Get(238986);
            yValue4Column.Name = StringLookup.Get(239005);
            // 
            // pgDataProcessing
            // 
            pgDataProcessing.BackColor = SystemColors.Window;
            pgDataProcessing.Controls.Add(piePanel);
            pgDataProcessing.Controls.Add(collectPanel);
            pgDataProcessing.Controls.Add(groupIntervalUpDown);
            pgDataProcessing.Controls.Add(groupIntervalLabel);
            pgDataProcessing.Controls.Add(collectLine);
            pgDataProcessing.Controls.Add(groupLine);
            pgDataProcessing.Controls.Add(sortOrderLabel);
            pgDataProcessing.Controls.Add(sortByLabel);
            pgDataProcessing.Controls.Add(sortOrderBox);
            pgDataProcessing.Controls.Add(sortByBox);
            pgDataProcessing.Controls.Add(collectBox);
            pgDataProcessing.Controls.Add(collectLabel);
            pgDataProcessing.Controls.Add(groupByBox);
            pgDataProcessing.Controls.Add(groupByLabel);
            pgDataProcessing.Controls.Add(groupFunctionBox);
            pgDataProcessing.Controls.Add(groupFunctionLabel);
            pgDataProcessing.Dock = DockStyle.Fill;
            pgDataProcessing.Location = new Point(120, 1);
            pgDataProcessing.Name = StringLookup.Get(239016);
            pgDataProcessing.Size = new Size(315, 502);
            pgDataProcessing.TabIndex = 1;
            pgDataProcessing.Text = StringLookup.Get(239049);
            // 
            // piePanel
            // 
            piePanel.Controls.Add(pieExplodeBox);
            piePanel.Controls.Add(pieExplodeValueBox);
            piePanel.Controls.Add(pieExplodeLabel);
            piePanel.Controls.Add(pieExplodeValueLabel);
            piePanel.Controls.Add(pieLine);
            piePanel.Location = new Point(16, 292);
            piePanel.Name = StringLookup.Get(239080);
            piePanel.Size = new Size(284, 72);
            piePanel.TabIndex = 32;
            // 
            // pieExplodeBox
            // 
            pieExplodeBox.DropDownStyle = ComboBoxStyle.DropDownList;
            pieExplodeBox.FormattingEnabled = true;
            pieExplodeBox.Location = new Point(112, 16);
            pieExplodeBox.Name = StringLookup.Get(239099);
            pieExplodeBox.Size = new Size(172, 21);
            pieExplodeBox.TabIndex = 21;
            pieExplodeBox.SelectedIndexChanged += new EventHandler(OnPieExplodeChanged);
            // 
            // pieExplodeValueBox
            // 
            pieExplodeValueBox.Image = null;
            pieExplodeValueBox.Location = new Point(112, 44);
            pieExplodeValueBox.Name = StringLookup.Get(239120);
            pieExplodeValueBox.Size = new Size(172, 21);
            pieExplodeValueBox.TabIndex = 31;
            pieExplodeValueBox.ButtonClick += new EventHandler(EditPieExplodeValue);
            pieExplodeValueBox.Leave += new EventHandler(OnPieExplodeValueChanged);
            // 
            // pieExplodeLabel
            // 
            pieExplodeLabel.AutoSize = true;
            pieExplodeLabel.Location = new Point(0, 20);
            pieExplodeLabel.Name = StringLookup.Get(239151);
            pieExplodeLabel.Size = new Size(48, 13);
            pieExplodeLabel.TabIndex = 18;
            pieExplodeLabel.Text = StringLookup.Get(239172);
            // 
            // pieExplodeValueLabel
            // 
            pieExplodeValueLabel.AutoSize = true;
            pieExplodeValueLabel.Location = new Point(0, 48);
            pieExplodeValueLabel.Name = StringLookup.Get(239189);
            pieExplodeValueLabel.Size = new Size(37, 13);
            pieExplodeValueLabel.TabIndex = 26;
            pieExplodeValueLabel.Text = StringLookup.Get(211861);
            // 
            // pieLine
            // 
            pieLine.Location = new Point(0, 0);
            pieLine.Name = StringLookup.Get(212866);
            pieLine.Size = new Size(284, 12);
            pieLine.TabIndex = 28;
            // 
            // collectPanel
            // 
            collectPanel.Controls.Add(collectedItemColorBox);
            collectPanel.Controls.Add(collectedItemColorLabel);
            collectPanel.Controls.Add(collectValueUpDown);
            collectPanel.Controls.Add(collectValueLabel);
            collectPanel.Controls.Add(collectedItemTextLabel);
            collectPanel.Controls.Add(collectedItemTextBox);
            collectPanel.Location = new Point(16, 208);
            collectPanel.Name = StringLookup.Get(239222);
            collectPanel.Size = new Size(284, 80);
            collectPanel.TabIndex = 30;
            // 
            // collectedItemColorBox
            // 
            collectedItemColorBox.Color = Color.Transparent;
            collectedItemColorBox.Location = new Point(112, 56);
            collectedItemColorBox.Name = StringLookup.Get(239249);
            collectedItemColorBox.ShowColorName = true;
            collectedItemColorBox.Size = new Size(172, 21);
            collectedItemColorBox.TabIndex = 29;
            collectedItemColorBox.ColorSelected += new EventHandler(OnCollectedItemColorChanged);
            // 
            // collectedItemColorLabel
            // 
            collectedItemColorLabel.AutoSize = true;
            collectedItemColorLabel.Location = new Point(0, 60);
            collectedItemColorLabel.Name = StringLookup.Get(239292);
            collectedItemColorLabel.Size = new Size(80, 13);
            collectedItemColorLabel.TabIndex = 28;
            collectedItemColorLabel.Text = StringLookup.Get(239335);
            // 
            // collectValueUpDown
            // 
            collectValueUpDown.Location = new Point(112, 0);
            collectValueUpDown.Name = StringLookup.Get(239368);
            collectValueUpDown.Size = new Size(60, 20);
            collectValueUpDown.TabIndex = 25;
            collectValueUpDown.Leave += new EventHandler(OnCollectValueChanged);
            // 
            // collectValueLabel
            // 
            collectValueLabel.AutoSize = true;
            collectValueLabel.Location = new Point(0, 4);
            collectValueLabel.Name = StringLookup.Get(239397);
            collectValueLabel.Size = new Size(37, 13);
            collectValueLabel.TabIndex = 24;
            collectValueLabel.Text = StringLookup.Get(211861);
            // 
            // collectedItemTextLabel
            // 
            collectedItemTextLabel.AutoSize = true;
            collectedItemTextLabel.Location = new Point(0, 32);
            collectedItemTextLabel.Name = StringLookup.Get(239428);
            collectedItemTextLabel.Size = new Size(74, 13);
            collectedItemTextLabel.TabIndex = 26;
            collectedItemTextLabel.Text = StringLookup.Get(239469);
            // 
            // collectedItemTextBox
            // 
            collectedItemTextBox.Location = new Point(112, 28);
            collectedItemTextBox.Name = StringLookup.Get(239500);
            collectedItemTextBox.Size = new Size(172, 20);
            collectedItemTextBox.TabIndex = 27;
            collectedItemTextBox.Leave += new EventHandler(OnCollectedItemTextChanged);
            // 
            // groupIntervalUpDown
            // 
            groupIntervalUpDown.DecimalPlaces = 2;
            groupIntervalUpDown.Location = new Point(128, 112);
            groupIntervalUpDown.Maximum = new decimal(new int[] {
                100000000,
                0,
                0,
                0});
            groupIntervalUpDown.Name = StringLookup.Get(239539);
            groupIntervalUpDown.Size = new Size(60, 20);
            groupIntervalUpDown.TabIndex = 25;
            groupIntervalUpDown.Leave += new EventHandler(OnGroupIntervalChanged);
            // 
            // groupIntervalLabel
            // 
            groupIntervalLabel.AutoSize = true;
            groupIntervalLabel.Location = new Point(16, 116);
            groupIntervalLabel.Name = StringLookup.Get(239570);
            groupIntervalLabel.Size = new Size(76, 13);
            groupIntervalLabel.TabIndex = 24;
            groupIntervalLabel.Text = StringLookup.Get(239603);
            // 
            // collectLine
            // 
            collectLine.Location = new Point(16, 164);
            collectLine.Name = StringLookup.Get(224799);
            collectLine.Size = new Size(284, 12);
            collectLine.TabIndex = 28;
            // 
            // groupLine
            // 
            groupLine.Location = new Point(16, 68);
            groupLine.Name = StringLookup.Get(227154);
            groupLine.Size = new Size(284, 12);
            groupLine.TabIndex = 29;
            // 
            // sortOrderLabel
            // 
            sortOrderLabel.AutoSize = true;
            sortOrderLabel.Location = new Point(16, 48);
            sortOrderLabel.Name = StringLookup.Get(239634);
            sortOrderLabel.Size = new Size(56, 13);
            sortOrderLabel.TabIndex = 23;
            sortOrderLabel.Text = StringLookup.Get(239659);
            // 
            // sortByLabel
            // 
            sortByLabel.AutoSize = true;
            sortByLabel.Location = new Point(16, 20);
            sortByLabel.Name = StringLookup.Get(239682);
            sortByLabel.Size = new Size(43, 13);
            sortByLabel.TabIndex = 22;
            sortByLabel.Text = StringLookup.Get(239701);
            // 
            // sortOrderBox
            // 
            sortOrderBox.DropDownStyle = ComboBoxStyle.DropDownList;
            sortOrderBox.FormattingEnabled = true;
            sortOrderBox.Location = new Point(128, 44);
            sortOrderBox.Name = StringLookup.Get(239718);
            sortOrderBox.Size = new Size(172, 21);
            sortOrderBox.TabIndex = 19;
            sortOrderBox.SelectedIndexChanged += new EventHandler(OnSortOrderChanged);
            // 
            // sortByBox
            // 
            sortByBox.DropDownStyle = ComboBoxStyle.DropDownList;
            sortByBox.FormattingEnabled = true;
            sortByBox.Location = new Point(128, 16);
            sortByBox.Name = StringLookup.Get(239743);
            sortByBox.Size = new Size(172, 21);
            sortByBox.TabIndex = 20;
            sortByBox.SelectedIndexChanged += new EventHandler(OnSortByChanged);
            // 
            // collectBox
            // 
            collectBox.DropDownStyle = ComboBoxStyle.DropDownList;
            collectBox.FormattingEnabled = true;
            collectBox.Location = new Point(128, 180);
            collectBox.Name = StringLookup.Get(239762);
            collectBox.Size = new Size(172, 21);
            collectBox.TabIndex = 21;
            collectBox.SelectedIndexChanged += new EventHandler(OnCollectChanged);
            // 
            // collectLabel
            // 
            collectLabel.AutoSize = true;
            collectLabel.Location = new Point(16, 184);
            collectLabel.Name = StringLookup.Get(239791);
            collectLabel.Size = new Size(66, 13);
            collectLabel.TabIndex = 18;
            collectLabel.Text = StringLookup.Get(239820);
            // 
            // groupByBox
            // 
            groupByBox.DropDownStyle = ComboBoxStyle.DropDownList;
            groupByBox.FormattingEnabled = true;
            groupByBox.Location = new Point(128, 84);
            groupByBox.Name = StringLookup.Get(239847);
            groupByBox.Size = new Size(172, 21);
            groupByBox.TabIndex = 21;
            groupByBox.SelectedIndexChanged += new EventHandler(OnGroupByChanged);
            // 
            // groupByLabel
            // 
            groupByLabel.AutoSize = true;
            groupByLabel.Location = new Point(16, 88);
            groupByLabel.Name = StringLookup.Get(239868);
            groupByLabel.Size = new Size(53, 13);
            groupByLabel.TabIndex = 18;
            groupByLabel.Text = StringLookup.Get(239889);
            // 
            // groupFunctionBox
            // 
            groupFunctionBox.DropDownStyle = ComboBoxStyle.DropDownList;
            groupFunctionBox.FormattingEnabled = true;
            groupFunctionBox.Location = new Point(128, 140);
            groupFunctionBox.Name = StringLookup.Get(239908);
            groupFunctionBox.Size = new Size(172, 21);
            groupFunctionBox.TabIndex = 21;
            groupFunctionBox.SelectedIndexChanged += new EventHandler(OnGroupFunctionChanged);
            // 
            // groupFunctionLabel
            // 
            groupFunctionLabel.AutoSize = true;
            groupFunctionLabel.Location = new Point(16, 144);
            groupFunctionLabel.Name = StringLookup.Get(239941);
            groupFunctionLabel.Size = new Size(80, 13);
            groupFunctionLabel.TabIndex = 18;
            groupFunctionLabel.Text = StringLookup.Get(239974);
            // 
            // pgAppearance
            // 
            pgAppearance.BackColor = SystemColors.Window;
            pgAppearance.Dock = DockStyle.Fill;
            pgAppearance.Location = new Point(120, 1);
            pgAppearance.Name = StringLookup.Get(212456);
            pgAppearance.Size = new Size(315, 502);
            pgAppearance.TabIndex = 8;
            pgAppearance.Text = StringLookup.Get(62889);
            // 
            // pgColors
            // 
            pgColors.BackColor = SystemColors.Window;
            pgColors.Controls.Add(backHatchStyleBox);
            pgColors.Controls.Add(paletteLine);
            pgColors.Controls.Add(shadowLine);
            pgColors.Controls.Add(borderLine);
            pgColors.Controls.Add(shadowOffsetUpDown);
            pgColors.Controls.Add(borderWidthUpDown);
            pgColors.Controls.Add(shadowColorBox);
            pgColors.Controls.Add(borderColorBox);
            pgColors.Controls.Add(colorBox);
            pgColors.Controls.Add(backSecondaryColorBox);
            pgColors.Controls.Add(borderDashStyleBox);
            pgColors.Controls.Add(borderDashStyleLabel);
            pgColors.Controls.Add(backGradientStyleBox);
            pgColors.Controls.Add(shadowOffsetLabel);
            pgColors.Controls.Add(shadowColorLabel);
            pgColors.Controls.Add(borderWidthLabel);
            pgColors.Controls.Add(borderColorLabel);
            pgColors.Controls.Add(colorLabel);
            pgColors.Controls.Add(backHatchStyleLabel);
            pgColors.Controls.Add(backSecondaryColorLabel);
            pgColors.Controls.Add(backGradientStyleLabel);
            pgColors.Controls.Add(paletteBox);
            pgColors.Controls.Add(paletteLabel);
            pgColors.Dock = DockStyle.Fill;
            pgColors.Location = new Point(120, 1);
            pgColors.Name = StringLookup.Get(240005);
            pgColors.Size = new Size(315, 502);
            pgColors.TabIndex = 2;
            pgColors.Text = StringLookup.Get(240030);
            // 
            // backHatchStyleBox
            // 
            backHatchStyleBox.DropDownStyle = ComboBoxStyle.DropDownList;
            backHatchStyleBox.FormattingEnabled = true;
            backHatchStyleBox.Location = new Point(128, 140);
            backHatchStyleBox.Name = StringLookup.Get(222240);
            backHatchStyleBox.Size = new Size(172, 21);
            backHatchStyleBox.TabIndex = 25;
            backHatchStyleBox.SelectedIndexChanged += new EventHandler(OnBackHatchStyleChanged);
            // 
            // paletteLine
            // 
            paletteLine.Location = new Point(16, 40);
            paletteLine.Name = StringLookup.Get(32031);
            paletteLine.Size = new Size(284, 12);
            paletteLine.TabIndex = 23;
            // 
            // shadowLine
            // 
            shadowLine.Location = new Point(16, 260);
            shadowLine.Name = StringLookup.Get(222911);
            shadowLine.Size = new Size(284, 12);
            shadowLine.TabIndex = 23;
            // 
            // borderLine
            // 
            borderLine.Location = new Point(16, 164);
            borderLine.Name = StringLookup.Get(222267);
            borderLine.Size = new Size(284, 12);
            borderLine.TabIndex = 24;
            // 
            // shadowOffsetUpDown
            // 
            shadowOffsetUpDown.Location = new Point(128, 304);
            shadowOffsetUpDown.Name = StringLookup.Get(240059);
            shadowOffsetUpDown.Size = new Size(60, 20);
            shadowOffsetUpDown.TabIndex = 22;
            shadowOffsetUpDown.ValueChanged += new EventHandler(OnShadowOffsetChanged);
            // 
            // borderWidthUpDown
            // 
            borderWidthUpDown.Location = new Point(128, 236);
            borderWidthUpDown.Name = StringLookup.Get(212481);
            borderWidthUpDown.Size = new Size(60, 20);
            borderWidthUpDown.TabIndex = 21;
            borderWidthUpDown.ValueChanged += new EventHandler(OnBorderWidthChanged);
            // 
            // shadowColorBox
            // 
            shadowColorBox.Color = Color.Transparent;
            shadowColorBox.Location = new Point(128, 276);
            shadowColorBox.Name = StringLookup.Get(170659);
            shadowColorBox.ShowColorName = true;
            shadowColorBox.Size = new Size(172, 21);
            shadowColorBox.TabIndex = 18;
            shadowColorBox.ColorSelected += new EventHandler(OnShadowColorChanged);
            // 
            // borderColorBox
            // 
            borderColorBox.Color = Color.Transparent;
            borderColorBox.Location = new Point(128, 180);
            borderColorBox.Name = StringLookup.Get(212837);
            borderColorBox.ShowColorName = true;
            borderColorBox.Size = new Size(172, 21);
            borderColorBox.TabIndex = 19;
            borderColorBox.ColorSelected += new EventHandler(OnBorderColorChanged);
            // 
            // colorBox
            // 
            colorBox.Color = Color.Transparent;
            colorBox.Location = new Point(128, 56);
            colorBox.Name = StringLookup.Get(222290);
            colorBox.ShowColorName = true;
            colorBox.Size = new Size(172, 21);
            colorBox.TabIndex = 20;
            colorBox.ColorSelected += new EventHandler(OnColorChanged);
            // 
            // backSecondaryColorBox
            // 
            backSecondaryColorBox.Color = Color.Transparent;
            backSecondaryColorBox.Location = new Point(128, 84);
            backSecondaryColorBox.Name = StringLookup.Get(222315);
            backSecondaryColorBox.ShowColorName = true;
            backSecondaryColorBox.Size = new Size(172, 21);
            backSecondaryColorBox.TabIndex = 20;
            backSecondaryColorBox.ColorSelected += new EventHandler(OnBackSecondaryColorChanged);
            // 
            // borderDashStyleBox
            // 
            borderDashStyleBox.DropDownStyle = ComboBoxStyle.DropDownList;
            borderDashStyleBox.FormattingEnabled = true;
            borderDashStyleBox.Location = new Point(128, 208);
            borderDashStyleBox.Name = StringLookup.Get(212529);
            borderDashStyleBox.Size = new Size(172, 21);
            borderDashStyleBox.TabIndex = 16;
            borderDashStyleBox.SelectedIndexChanged += new EventHandler(OnBorderDashStyleChanged);
            // 
            // borderDashStyleLabel
            // 
            borderDashStyleLabel.AutoSize = true;
            borderDashStyleLabel.Location = new Point(16, 212);
            borderDashStyleLabel.Name = StringLookup.Get(212652);
            borderDashStyleLabel.Size = new Size(65, 13);
            borderDashStyleLabel.TabIndex = 13;
            borderDashStyleLabel.Text = StringLookup.Get(212681);
            // 
            // backGradientStyleBox
            // 
            backGradientStyleBox.DropDownStyle = ComboBoxStyle.DropDownList;
            backGradientStyleBox.FormattingEnabled = true;
            backGradientStyleBox.Location = new Point(128, 112);
            backGradientStyleBox.Name = StringLookup.Get(222429);
            backGradientStyleBox.Size = new Size(172, 21);
            backGradientStyleBox.TabIndex = 17;
            backGradientStyleBox.SelectedIndexChanged += new EventHandler(OnBackGradientStyleChanged);
            // 
            // shadowOffsetLabel
            // 
            shadowOffsetLabel.AutoSize = true;
            shadowOffsetLabel.Location = new Point(16, 308);
            shadowOffsetLabel.Name = StringLookup.Get(240088);
            shadowOffsetLabel.Size = new Size(78, 13);
            shadowOffsetLabel.TabIndex = 8;
            shadowOffsetLabel.Text = StringLookup.Get(223300);
            // 
            // shadowColorLabel
            // 
            shadowColorLabel.AutoSize = true;
            shadowColorLabel.Location = new Point(16, 280);
            shadowColorLabel.Name = StringLookup.Get(170688);
            shadowColorLabel.Size = new Size(75, 13);
            shadowColorLabel.TabIndex = 5;
            shadowColorLabel.Text = StringLookup.Get(223366);
            // 
            // borderWidthLabel
            // 
            borderWidthLabel.AutoSize = true;
            borderWidthLabel.Location = new Point(16, 240);
            borderWidthLabel.Name = StringLookup.Get(212596);
            borderWidthLabel.Size = new Size(69, 13);
            borderWidthLabel.TabIndex = 6;
            borderWidthLabel.Text = StringLookup.Get(212625);
            // 
            // borderColorLabel
            // 
            borderColorLabel.AutoSize = true;
            borderColorLabel.Location = new Point(16, 184);
            borderColorLabel.Name = StringLookup.Get(212756);
            borderColorLabel.Size = new Size(67, 13);
            borderColorLabel.TabIndex = 11;
            borderColorLabel.Text = StringLookup.Get(212785);
            // 
            // colorLabel
            // 
            colorLabel.AutoSize = true;
            colorLabel.Location = new Point(16, 60);
            colorLabel.Name = StringLookup.Get(222452);
            colorLabel.Size = new Size(61, 13);
            colorLabel.TabIndex = 9;
            colorLabel.Text = StringLookup.Get(222477);
            // 
            // backHatchStyleLabel
            // 
            backHatchStyleLabel.AutoSize = true;
            backHatchStyleLabel.Location = new Point(16, 144);
            backHatchStyleLabel.Name = StringLookup.Get(222500);
            backHatchStyleLabel.Size = new Size(63, 13);
            backHatchStyleLabel.TabIndex = 12;
            backHatchStyleLabel.Text = StringLookup.Get(222527);
            // 
            // backSecondaryColorLabel
            // 
            backSecondaryColorLabel.AutoSize = true;
            backSecondaryColorLabel.Location = new Point(16, 88);
            backSecondaryColorLabel.Name = StringLookup.Get(222552);
            backSecondaryColorLabel.Size = new Size(87, 13);
            backSecondaryColorLabel.TabIndex = 9;
            backSecondaryColorLabel.Text = StringLookup.Get(222587);
            // 
            // backGradientStyleLabel
            // 
            backGradientStyleLabel.AutoSize = true;
            backGradientStyleLabel.Location = new Point(16, 116);
            backGradientStyleLabel.Name = StringLookup.Get(222620);
            backGradientStyleLabel.Size = new Size(50, 13);
            backGradientStyleLabel.TabIndex = 10;
            backGradientStyleLabel.Text = StringLookup.Get(222643);
            // 
            // paletteBox
            // 
            paletteBox.DropDownStyle = ComboBoxStyle.DropDownList;
            paletteBox.FormattingEnabled = true;
            paletteBox.Location = new Point(128, 16);
            paletteBox.Name = StringLookup.Get(212508);
            paletteBox.Size = new Size(172, 21);
            paletteBox.TabIndex = 14;
            paletteBox.SelectedIndexChanged += new EventHandler(OnPaletteChanged);
            // 
            // paletteLabel
            // 
            paletteLabel.AutoSize = true;
            paletteLabel.Location = new Point(16, 20);
            paletteLabel.Name = StringLookup.Get(212558);
            paletteLabel.Size = new Size(43, 13);
            paletteLabel.TabIndex = 7;
            paletteLabel.Text = StringLookup.Get(212579);
            // 
            // pgLabels
            // 
            pgLabels.BackColor = SystemColors.Window;
            pgLabels.Controls.Add(labelFontLine);
            pgLabels.Controls.Add(labelBorderLine);
            pgLabels.Controls.Add(labelBorderWidthUpDown);
            pgLabels.Controls.Add(labelBorderColorBox);
            pgLabels.Controls.Add(labelBorderDashStyleBox);
            pgLabels.Controls.Add(labelBorderDashStyleLabel);
            pgLabels.Controls.Add(labelBorderWidthLabel);
            pgLabels.Controls.Add(labelBorderColorLabel);
            pgLabels.Controls.Add(labelBackColorBox);
            pgLabels.Controls.Add(labelBackColorLabel);
            pgLabels.Controls.Add(labelForeColorBox);
            pgLabels.Controls.Add(labelForeColorLabel);
            pgLabels.Controls.Add(fontButton);
            pgLabels.Controls.Add(fontLabel);
            pgLabels.Controls.Add(labelFormatTextBox);
            pgLabels.Controls.Add(labelFormatLabel);
            pgLabels.Controls.Add(labelTextBox);
            pgLabels.Controls.Add(labelTextLabel);
            pgLabels.Controls.Add(labelPresetBox);
            pgLabels.Controls.Add(labelPresetLabel);
            pgLabels.Dock = DockStyle.Fill;
            pgLabels.Location = new Point(120, 1);
            pgLabels.Name = StringLookup.Get(213729);
            pgLabels.Size = new Size(315, 502);
            pgLabels.TabIndex = 3;
            pgLabels.Text = StringLookup.Get(213746);
            // 
            // labelFontLine
            // 
            labelFontLine.Location = new Point(16, 96);
            labelFontLine.Name = StringLookup.Get(227741);
            labelFontLine.Size = new Size(284, 12);
            labelFontLine.TabIndex = 36;
            // 
            // labelBorderLine
            // 
            labelBorderLine.Location = new Point(16, 192);
            labelBorderLine.Name = StringLookup.Get(227718);
            labelBorderLine.Size = new Size(284, 12);
            labelBorderLine.TabIndex = 37;
            // 
            // labelBorderWidthUpDown
            // 
            labelBorderWidthUpDown.Location = new Point(128, 264);
            labelBorderWidthUpDown.Name = StringLookup.Get(240119);
            labelBorderWidthUpDown.Size = new Size(60, 20);
            labelBorderWidthUpDown.TabIndex = 35;
            labelBorderWidthUpDown.ValueChanged += new EventHandler(OnLabelBorderWidthChanged);
            // 
            // labelBorderColorBox
            // 
            labelBorderColorBox.Color = Color.Transparent;
            labelBorderColorBox.Location = new Point(128, 208);
            labelBorderColorBox.Name = StringLookup.Get(240156);
            labelBorderColorBox.ShowColorName = true;
            labelBorderColorBox.Size = new Size(172, 21);
            labelBorderColorBox.TabIndex = 34;
            labelBorderColorBox.ColorSelected += new EventHandler(OnLabelBorderColorChanged);
            // 
            // labelBorderDashStyleBox
            // 
            labelBorderDashStyleBox.DropDownStyle = ComboBoxStyle.DropDownList;
            labelBorderDashStyleBox.FormattingEnabled = true;
            labelBorderDashStyleBox.Location = new Point(128, 236);
            labelBorderDashStyleBox.Name = StringLookup.Get(240195);
            labelBorderDashStyleBox.Size = new Size(172, 21);
            labelBorderDashStyleBox.TabIndex = 33;
            labelBorderDashStyleBox.SelectedIndexChanged += new EventHandler(OnLabelBorderDashStyleChanged);
            // 
            // labelBorderDashStyleLabel
            // 
            labelBorderDashStyleLabel.AutoSize = true;
            labelBorderDashStyleLabel.Location = new Point(16, 240);
            labelBorderDashStyleLabel.Name = StringLookup.Get(240234);
            labelBorderDashStyleLabel.Size = new Size(65, 13);
            labelBorderDashStyleLabel.TabIndex = 30;
            labelBorderDashStyleLabel.Text = StringLookup.Get(212681);
            // 
            // labelBorderWidthLabel
            // 
            labelBorderWidthLabel.AutoSize = true;
            labelBorderWidthLabel.Location = new Point(16, 268);
            labelBorderWidthLabel.Name = StringLookup.Get(240273);
            labelBorderWidthLabel.Size = new Size(69, 13);
            labelBorderWidthLabel.TabIndex = 31;
            labelBorderWidthLabel.Text = StringLookup.Get(212625);
            // 
            // labelBorderColorLabel
            // 
            labelBorderColorLabel.AutoSize = true;
            labelBorderColorLabel.Location = new Point(16, 212);
            labelBorderColorLabel.Name = StringLookup.Get(240312);
            labelBorderColorLabel.Size = new Size(67, 13);
            labelBorderColorLabel.TabIndex = 32;
            labelBorderColorLabel.Text = StringLookup.Get(212785);
            // 
            // labelBackColorBox
            // 
            labelBackColorBox.Color = Color.Transparent;
            labelBackColorBox.Location = new Point(128, 168);
            labelBackColorBox.Name = StringLookup.Get(240351);
            labelBackColorBox.ShowColorName = true;
            labelBackColorBox.Size = new Size(172, 21);
            labelBackColorBox.TabIndex = 28;
            labelBackColorBox.ColorSelected += new EventHandler(OnLabelBackColorChanged);
            // 
            // labelBackColorLabel
            // 
            labelBackColorLabel.AutoSize = true;
            labelBackColorLabel.Location = new Point(16, 172);
            labelBackColorLabel.Name = StringLookup.Get(240386);
            labelBackColorLabel.Size = new Size(61, 13);
            labelBackColorLabel.TabIndex = 27;
            labelBackColorLabel.Text = StringLookup.Get(222477);
            // 
            // labelForeColorBox
            // 
            labelForeColorBox.Color = Color.Transparent;
            labelForeColorBox.Location = new Point(128, 140);
            labelForeColorBox.Name = StringLookup.Get(240421);
            labelForeColorBox.ShowColorName = true;
            labelForeColorBox.Size = new Size(172, 21);
            labelForeColorBox.TabIndex = 29;
            labelForeColorBox.ColorSelected += new EventHandler(OnLabelForeColorChanged);
            // 
            // labelForeColorLabel
            // 
            labelForeColorLabel.AutoSize = true;
            labelForeColorLabel.Location = new Point(16, 144);
            labelForeColorLabel.Name = StringLookup.Get(240456);
            labelForeColorLabel.Size = new Size(57, 13);
            labelForeColorLabel.TabIndex = 26;
            labelForeColorLabel.Text = StringLookup.Get(225484);
            // 
            // fontButton
            // 
            fontButton.Image = null;
            fontButton.Location = new Point(128, 112);
            fontButton.Name = StringLookup.Get(240491);
            fontButton.Size = new Size(172, 21);
            fontButton.TabIndex = 25;
            fontButton.ButtonClick += new EventHandler(OnFontButtonClick);
            // 
            // fontLabel
            // 
            fontLabel.AutoSize = true;
            fontLabel.Location = new Point(16, 116);
            fontLabel.Name = StringLookup.Get(240514);
            fontLabel.Size = new Size(31, 13);
            fontLabel.TabIndex = 24;
            fontLabel.Text = StringLookup.Get(213866);
            // 
            // labelFormatTextBox
            // 
            labelFormatTextBox.Location = new Point(128, 72);
            labelFormatTextBox.Name = StringLookup.Get(214049);
            labelFormatTextBox.Size = new Size(172, 20);
            labelFormatTextBox.TabIndex = 21;
            labelFormatTextBox.Leave += new EventHandler(OnLabelFormatChanged);
            // 
            // labelFormatLabel
            // 
            labelFormatLabel.AutoSize = true;
            labelFormatLabel.Location = new Point(16, 76);
            labelFormatLabel.Name = StringLookup.Get(214227);
            labelFormatLabel.Size = new Size(42, 13);
            labelFormatLabel.TabIndex = 18;
            labelFormatLabel.Text = StringLookup.Get(86082);
            // 
            // labelTextBox
            // 
            labelTextBox.Location = new Point(128, 44);
            labelTextBox.Name = StringLookup.Get(240539);
            labelTextBox.Size = new Size(172, 20);
            labelTextBox.TabIndex = 22;
            labelTextBox.Leave += new EventHandler(OnLabelTextChanged);
            // 
            // labelTextLabel
            // 
            labelTextLabel.AutoSize = true;
            labelTextLabel.Location = new Point(16, 48);
            labelTextLabel.Name = StringLookup.Get(240568);
            labelTextLabel.Size = new Size(44, 13);
            labelTextLabel.TabIndex = 20;
            labelTextLabel.Text = StringLookup.Get(240599);
            // 
            // labelPresetBox
            // 
            labelPresetBox.DropDownStyle = ComboBoxStyle.DropDownList;
            labelPresetBox.FormattingEnabled = true;
            labelPresetBox.Location = new Point(128, 16);
            labelPresetBox.Name = StringLookup.Get(240616);
            labelPresetBox.Size = new Size(172, 21);
            labelPresetBox.TabIndex = 17;
            labelPresetBox.SelectedIndexChanged += new EventHandler(OnLabelPresetChanged);
            // 
            // labelPresetLabel
            // 
            labelPresetLabel.AutoSize = true;
            labelPresetLabel.Location = new Point(16, 20);
            labelPresetLabel.Name = StringLookup.Get(240641);
            labelPresetLabel.Size = new Size(61, 13);
            labelPresetLabel.TabIndex = 16;
            labelPresetLabel.Text = StringLookup.Get(240666);
            // 
            // pgMarkers
            // 
            pgMarkers.BackColor = SystemColors.Window;
            pgMarkers.Controls.Add(markerLine);
            pgMarkers.Controls.Add(markerBorderWidthUpDown);
            pgMarkers.Controls.Add(markerBorderColorBox);
            pgMarkers.Controls.Add(markerBorderWidthLabel);
            pgMarkers.Controls.Add(markerBorderColorLabel);
            pgMarkers.Controls.Add(markerColorBox);
            pgMarkers.Controls.Add(markerColorLabel);
            pgMarkers.Controls.Add(markerStepUpDown);
            pgMarkers.Controls.Add(markerStepLabel);
            pgMarkers.Controls.Add(markerSizeUpDown);
            pgMarkers.Controls.Add(markerSizeLabel);
            pgMarkers.Controls.Add(markerStyleBox);
            pgMarkers.Controls.Add(markerStyleLabel);
            pgMarkers.Dock = DockStyle.Fill;
            pgMarkers.Location = new Point(120, 1);
            pgMarkers.Name = StringLookup.Get(240689);
            pgMarkers.Size = new Size(315, 502);
            pgMarkers.TabIndex = 4;
            pgMarkers.Text = StringLookup.Get(197751);
            // 
            // markerLine
            // 
            markerLine.Location = new Point(16, 96);
            markerLine.Name = StringLookup.Get(230938);
            markerLine.Size = new Size(284, 12);
            markerLine.TabIndex = 35;
            // 
            // markerBorderWidthUpDown
            // 
            markerBorderWidthUpDown.Location = new Point(128, 168);
            markerBorderWidthUpDown.Name = StringLookup.Get(240708);
            markerBorderWidthUpDown.Size = new Size(60, 20);
            markerBorderWidthUpDown.TabIndex = 34;
            markerBorderWidthUpDown.ValueChanged += new EventHandler(OnMarkerBorderWidthChanged);
            // 
            // markerBorderColorBox
            // 
            markerBorderColorBox.Color = Color.Transparent;
            markerBorderColorBox.Location = new Point(128, 140);
            markerBorderColorBox.Name = StringLookup.Get(240747);
            markerBorderColorBox.ShowColorName = true;
            markerBorderColorBox.Size = new Size(172, 21);
            markerBorderColorBox.TabIndex = 33;
            markerBorderColorBox.ColorSelected += new EventHandler(OnMarkerBorderColorChanged);
            // 
            // markerBorderWidthLabel
            // 
            markerBorderWidthLabel.AutoSize = true;
            markerBorderWidthLabel.Location = new Point(16, 172);
            markerBorderWidthLabel.Name = StringLookup.Get(240788);
            markerBorderWidthLabel.Size = new Size(69, 13);
            markerBorderWidthLabel.TabIndex = 31;
            markerBorderWidthLabel.Text = StringLookup.Get(212625);
            // 
            // markerBorderColorLabel
            // 
            markerBorderColorLabel.AutoSize = true;
            markerBorderColorLabel.Location = new Point(16, 144);
            markerBorderColorLabel.Name = StringLookup.Get(240829);
            markerBorderColorLabel.Size = new Size(67, 13);
            markerBorderColorLabel.TabIndex = 32;
            markerBorderColorLabel.Text = StringLookup.Get(212785);
            // 
            // markerColorBox
            // 
            markerColorBox.Color = Color.Transparent;
            markerColorBox.Location = new Point(128, 112);
            markerColorBox.Name = StringLookup.Get(240870);
            markerColorBox.ShowColorName = true;
            markerColorBox.Size = new Size(172, 21);
            markerColorBox.TabIndex = 30;
            markerColorBox.ColorSelected += new EventHandler(OnMarkerColorChanged);
            // 
            // markerColorLabel
            // 
            markerColorLabel.AutoSize = true;
            markerColorLabel.Location = new Point(16, 116);
            markerColorLabel.Name = StringLookup.Get(240899);
            markerColorLabel.Size = new Size(34, 13);
            markerColorLabel.TabIndex = 29;
            markerColorLabel.Text = StringLookup.Get(213191);
            // 
            // markerStepUpDown
            // 
            markerStepUpDown.Location = new Point(128, 72);
            markerStepUpDown.Name = StringLookup.Get(240928);
            markerStepUpDown.Size = new Size(60, 20);
            markerStepUpDown.TabIndex = 27;
            markerStepUpDown.ValueChanged += new EventHandler(OnMarkerStepChanged);
            // 
            // markerStepLabel
            // 
            markerStepLabel.AutoSize = true;
            markerStepLabel.Location = new Point(16, 76);
            markerStepLabel.Name = StringLookup.Get(240953);
            markerStepLabel.Size = new Size(32, 13);
            markerStepLabel.TabIndex = 25;
            markerStepLabel.Text = StringLookup.Get(240980);
            // 
            // markerSizeUpDown
            // 
            markerSizeUpDown.Location = new Point(128, 44);
            markerSizeUpDown.Name = StringLookup.Get(240991);
            markerSizeUpDown.Size = new Size(60, 20);
            markerSizeUpDown.TabIndex = 28;
            markerSizeUpDown.ValueChanged += new EventHandler(OnMarkerSizeChanged);
            // 
            // markerSizeLabel
            // 
            markerSizeLabel.AutoSize = true;
            markerSizeLabel.Location = new Point(16, 48);
            markerSizeLabel.Name = StringLookup.Get(241016);
            markerSizeLabel.Size = new Size(30, 13);
            markerSizeLabel.TabIndex = 26;
            markerSizeLabel.Text = StringLookup.Get(187362);
            // 
            // markerStyleBox
            // 
            markerStyleBox.DropDownStyle = ComboBoxStyle.DropDownList;
            markerStyleBox.FormattingEnabled = true;
            markerStyleBox.Location = new Point(128, 16);
            markerStyleBox.Name = StringLookup.Get(241043);
            markerStyleBox.Size = new Size(172, 21);
            markerStyleBox.TabIndex = 24;
            markerStyleBox.SelectedIndexChanged += new EventHandler(OnMarkerStyleChanged);
            // 
            // markerStyleLabel
            // 
            markerStyleLabel.AutoSize = true;
            markerStyleLabel.Location = new Point(16, 20);
            markerStyleLabel.Name = StringLookup.Get(241072);
            markerStyleLabel.Size = new Size(33, 13);
            markerStyleLabel.TabIndex = 23;
            markerStyleLabel.Text = StringLookup.Get(241101);
            // 
            // SeriesEditorControl
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(pageControl);
            Name = StringLookup.Get(241114);
            Size = new Size(436, 504);
            pageControl.ResumeLayout(false);
            pgGeneral.ResumeLayout(false);
            pgGeneral.PerformLayout();
            typesPanel.ResumeLayout(false);
            typesPanel.PerformLayout();
            valuesPanel.ResumeLayout(false);
            valuesPanel.PerformLayout();
            pgPoints.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(pointsGrid)).EndInit();
            pgDataProcessing.ResumeLayout(false);
            pgDataProcessing.PerformLayout();
            piePanel.ResumeLayout(false);
            piePanel.PerformLayout();
            collectPanel.ResumeLayout(false);
            collectPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(collectValueUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(groupIntervalUpDown)).EndInit();
            pgColors.ResumeLayout(false);
            pgColors.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(shadowOffsetUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(borderWidthUpDown)).EndInit();
            pgLabels.ResumeLayout(false);
            pgLabels.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(labelBorderWidthUpDown)).EndInit();
            pgMarkers.ResumeLayout(false);
            pgMarkers.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(markerBorderWidthUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(markerStepUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(markerSizeUpDown)).EndInit();
            ResumeLayout(false);
        }
    }
}
