/*
 * Copies the settings of an MSChartObject and its Chart into the controls of an editor page.
 * Assigning ChartObject runs LoadChartSettings, which fills the data source list, the data tab,
 * the chart appearance, and the legend and title groups. LoadAreaSettings reads the chart area
 * picked in chartAreaCombo and then calls FillAxes. LoadAxisSettings reads the axis picked in
 * axisCombo and then loads its grid, tick mark, strip line and custom label panels. Each loader
 * sets the shared isUpdating flag while it writes controls and clears it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using FastReport.Data;
using FastReport.Forms;
using FastReport.Utils;

namespace FastReport.MSChart
{
	internal partial class ChartEditorControl : UserControl
	{
		/// <summary>
		/// Subscriptions are stored in the private changed delegate field.
		/// </summary>
		public event EventHandler Changed
		{
			add { changed += value; }
			remove { changed -= value; }
		}

		public MSChartObject ChartObject
		{
			get { return chartObject; }
			// Reloads the general settings as soon as a chart is assigned. LoadChartSettings walks
			// Report.Dictionary, so the object must already belong to a report.
			set { chartObject = value; LoadChartSettings(); }
		}

		public int ActivePageIndex
		{
			get { return tabControl.ActivePageIndex; }
			set { tabControl.ActivePageIndex = value; }
		}

		private Chart Chart
		{
			get { return chartObject.Chart; }
		}

		private Report Report
		{
			get { return chartObject.Report; }
		}

		private ChartArea ActiveChartArea
		{
			// Finds the area by the text of the selected combo item, so an item must be selected
			// before this is read.
			get { return Chart.ChartAreas.FindByName(chartAreaCombo.SelectedItem.ToString()); }
		}

		private Axis SelectedAxis
		{
			get 
			{ 
				// The combo index is used directly as the index into Axes, so the combo items must
				// be in the same order as the area's axes. Returns null while the combo is empty.
				if (axisCombo.Items.Count > 0)
					return ActiveChartArea.Axes[axisCombo.SelectedIndex];
				else
					return null;
			}
		}

		private Grid SelectedGrid
		{
			get 
			{ 
				// Index 0 selects the major grid; any other index selects the minor grid.
				if (comboBoxGrid.SelectedIndex == 0)
					return SelectedAxis.MajorGrid;
				else
					return SelectedAxis.MinorGrid;
			}
		}

		private TickMark SelectedTickMark
		{
			get 
			{ 
				if (comboBoxTickMark.SelectedIndex == 0)
					return SelectedAxis.MajorTickMark;
				else
					return SelectedAxis.MinorTickMark;
			}
		}

		private StripLine SelectedStripLine
		{
			get 
			{
				// Returns null when nothing is selected (-1). Otherwise the list position is also
				// the position in StripLines, so the list and the collection must stay in the same
				// order.
				if (stripLinesListBox.SelectedIndex != -1)
					return SelectedAxis.StripLines[stripLinesListBox.SelectedIndex];
				else
					return null;
			}
		}

		private CustomLabel SelectedCustomLabel
		{
			get 
			{
				if (customLabelsListBox.SelectedIndex != -1)
					return SelectedAxis.CustomLabels[customLabelsListBox.SelectedIndex];
				else
					return null;
			}
		}

		private Legend ChartLegend
		{
			get 
			{ 
				// Only the first legend is edited; with no legends the legend group is disabled.
				if (Chart.Legends.Count > 0)
					return Chart.Legends[0];
				else
					return null;
			}
		}

		private Title ChartTitle
		{
			get 
			{ 
				if (Chart.Titles.Count > 0)
					return Chart.Titles[0];
				else
					return null;
			}
		}

		private void LoadChartSettings()
		{
			// Stays true until every control below has been written.
			isUpdating = true;
			dataSource.Items.Clear();
			// Index 0 is the empty-source entry and stays selected unless an enabled source
			// matches the chart's DataSource.
			dataSource.Items.Add(Res.Get("ComponentMenu,Data,DataSource,Empty"));
			dataSource.SelectedIndex = 0;
			foreach (Base c in Report.Dictionary.AllObjects)
			{
				// Disabled sources are not listed, so a chart bound to a disabled source shows the
				// empty entry.
				if (c is DataSourceBase && (c as DataSourceBase).Enabled)
				{
          var ds = c as DataSourceBase;
          dataSource.Items.Add(ds.Alias);
					if (ChartObject.DataSource == ds)
						dataSource.SelectedIndex = dataSource.Items.Count - 1;
				}
			}

			// data tab
			tbFilter.Text = ChartObject.Filter;
      exprAutoSeriesColumn.Report = Report;
      exprAutoSeriesColumn.Text =  ChartObject.AutoSeriesColumn;
      exprAutoSeriesColor.Report = Report;
      exprAutoSeriesColor.Text = ChartObject.AutoSeriesColor;
			// Enum values are used as combo indexes, so each combo's items must follow the numeric
			// order of the enum. For example, a value of 1 selects the second item.
			comboBoxSortOrder.SelectedIndex = (int)ChartObject.AutoSeriesSortOrder;
			chkAlignXValues.Checked = ChartObject.AlignXValues;

			// appearance tab
			cdBackColor.Color = Chart.BackColor;
			cdBackSecondaryColor.Color = Chart.BackSecondaryColor;
			cbBackGradientStyle.SelectedIndex = (int)Chart.BackGradientStyle;
			cbBackHatchStyle.SelectedIndex = (int)Chart.BackHatchStyle;
			cbBorderSkinStyle.SelectedIndex = (int)Chart.BorderSkin.SkinStyle;
			cdBorderColor.Color = Chart.BorderlineColor;
			cbBorderStyle.SelectedIndex = (int)Chart.BorderlineDashStyle;
			nudBorderWidth.Value = Chart.BorderlineWidth;
			cbPalette.SelectedIndex = (int)Chart.Palette;
			// With no legend, the controls in the group keep their previous values and are only
			// disabled.
			if (ChartLegend == null)
				gbLegend.Enabled = false;
			else
			{
				gbLegend.Enabled = true;
				legendEnabledCheckBox.Checked = ChartLegend.Enabled;
				legendStyleCombo.SelectedIndex = (int)ChartLegend.LegendStyle;
				UpdateLegendButtons();
				// Checked only when the legend is docked inside and is not tied to a named chart
				// area.
				dockedInsideCheckBox.Checked = ChartLegend.IsDockedInsideChartArea && 
					ChartLegend.DockedToChartArea == "NotSet";
				backColorBox.Color = ChartLegend.BackColor;
				backSecondaryColorBox.Color = ChartLegend.BackSecondaryColor;
				backGradientStyleBox.SelectedIndex = (int)ChartLegend.BackGradientStyle;
				backHatchStyleBox.SelectedIndex = (int)ChartLegend.BackHatchStyle;
				legendBorderColorBox.Color = ChartLegend.BorderColor;
				borderDashStyleBox.SelectedIndex = (int)ChartLegend.BorderDashStyle;
				borderWidthInput.Value = ChartLegend.BorderWidth;
				shadowColorBox.Color = ChartLegend.ShadowColor;
				shadowOffsetInput.Value = ChartLegend.ShadowOffset;
				fontButton.Text = Converter.ToString(ChartLegend.Font);
				legendForeColorBox.Color = ChartLegend.ForeColor;
			}

			if (ChartTitle == null)
				gbTitle.Enabled = false;
			else
			{
				gbTitle.Enabled = true;
				titleVisibleCheck.Checked = ChartTitle.Visible;
				titleTextBox.Text = ChartTitle.Text;
				titleOrientationBox.SelectedIndex = (int)ChartTitle.TextOrientation;
				titleTextStyleBox.SelectedIndex = (int)ChartTitle.TextStyle;
				UpdateTitleButtons();
				dockInsideCheck.Checked = ChartTitle.IsDockedInsideChartArea && 
					ChartTitle.DockedToChartArea == "NotSet";
				titleBackColorBox.Color = ChartTitle.BackColor;
				titleBackSecondaryColorBox.Color = ChartTitle.BackSecondaryColor;
				titleBackGradientStyleBox.SelectedIndex = (int)ChartTitle.BackGradientStyle;
				titleBackHatchStyleBox.SelectedIndex = (int)ChartTitle.BackHatchStyle;
				titleBorderColorBox.Color = ChartTitle.BorderColor;
				titleBorderDashStyleBox.SelectedIndex = (int)ChartTitle.BorderDashStyle;
				titleBorderWidthInput.Value = ChartTitle.BorderWidth;
				titleShadowColorBox.Color = ChartTitle.ShadowColor;
				titleShadowOffsetInput.Value = ChartTitle.ShadowOffset;
				titleFontButton.Text = Converter.ToString(ChartTitle.Font);
				titleForeColorBox.Color = ChartTitle.ForeColor;
			}


			isUpdating = false;
		}

		private void UpdateLegendButtons()
		{
			Button[] buttons = new Button[] { 
                btnLegendTopLeft, btnLegendTopCenter, btnLegendTopRight,
                btnLegendMiddleLeft, btnLegendMiddleCenter, btnLegendMiddleRight,
                btnLegendBottomLeft, btnLegendBottomCenter, btnLegendBottomRight,
                btnLegendFLeft, btnLegendFTop, btnLegendFRight 
            };
			// Encodes docking and alignment as one number, three per docking value. For example,
			// docking 2 with alignment 1 gives 2*3+1 = 7, which highlights the button whose Tag is
			// 7.
			int val = (int)ChartLegend.Docking * 3 + (int)ChartLegend.Alignment;
			foreach (Button b in buttons)
			{
				// Every Tag must parse as an integer, or Int32.Parse throws. Buttons that do not
				// match are reset to ButtonFace, so only the matching button stays orange.
				b.BackColor = Int32.Parse(b.Tag.ToString()) != val ? SystemColors.ButtonFace : Color.Orange;
			}
		}

		private void UpdateTitleButtons()
		{
			Button[] buttons = new Button[] { 
                btnTitleTopLeft, btnTitleTopCenter, btnTitleTopRight,
                btnTitleMiddleLeft, btnTitleMiddleCenter, btnTitleMiddleRight,
                btnTitleBottomLeft, btnTitleBottomCenter, btnTitleBottomRight,
                btnTitleFLeft, btnTitleFTop, btnTitleFRight 
            };
			int pos = 0;
			// Keeps only the horizontal part of the title alignment: left is 0, center is 1, right
			// is 2. For example, BottomRight and TopRight both give 2. An alignment outside these
			// nine cases leaves 0.
			switch (ChartTitle.Alignment)
			{
				case System.Drawing.ContentAlignment.TopLeft:
				case System.Drawing.ContentAlignment.MiddleLeft:
				case System.Drawing.ContentAlignment.BottomLeft:
					pos = 0;
					break;
				case System.Drawing.ContentAlignment.TopCenter:
				case System.Drawing.ContentAlignment.MiddleCenter:
				case System.Drawing.ContentAlignment.BottomCenter:
					pos = 1;
					break;
				case System.Drawing.ContentAlignment.TopRight:
				case System.Drawing.ContentAlignment.MiddleRight:
				case System.Drawing.ContentAlignment.BottomRight:
					pos = 2;
					break;
			}
			// Uses the same layout as the legend buttons. For example, docking 1 with TopCenter
			// gives 1*3+1 = 4.
			int val = (int)ChartTitle.Docking * 3 + pos;
			foreach (Button b in buttons)
			{
				b.BackColor = Int32.Parse(b.Tag.ToString()) != val ? SystemColors.ButtonFace : Color.Orange;
			}
		}

		private void LoadAreaSettings()
		{
			isUpdating = true;
			cdAreaBackColor.Color = ActiveChartArea.BackColor;
			cdAreaBackSecondaryColor.Color = ActiveChartArea.BackSecondaryColor;
			cbAreaBackGradientStyle.SelectedIndex = (int)ActiveChartArea.BackGradientStyle;
			cbAreaBackHatchStyle.SelectedIndex = (int)ActiveChartArea.BackHatchStyle;
			cdAreaBorderColor.Color = ActiveChartArea.BorderColor;
			cbAreaBorderStyle.SelectedIndex = (int)ActiveChartArea.BorderDashStyle;
			nudAreaBorderWidth.Value = ActiveChartArea.BorderWidth;
			cdAreaShadowColor.Color = ActiveChartArea.ShadowColor;
			nudAreaShadowOffset.Value = ActiveChartArea.ShadowOffset;
			chkArea3D.Checked = ActiveChartArea.Area3DStyle.Enable3D;
			nudAreaInclination1.Value = ActiveChartArea.Area3DStyle.Inclination;
			// Inclination, rotation and perspective each appear in two numeric controls, and both
			// are loaded with the same value.
			nudAreaInclination2.Value = ActiveChartArea.Area3DStyle.Inclination;
			nudAreaRotation1.Value = ActiveChartArea.Area3DStyle.Rotation;
			nudAreaRotation2.Value = ActiveChartArea.Area3DStyle.Rotation;
			nudAreaPerspective1.Value = ActiveChartArea.Area3DStyle.Perspective;
			nudAreaPerspective2.Value = ActiveChartArea.Area3DStyle.Perspective;
			nudAreaWallWidth.Value = ActiveChartArea.Area3DStyle.WallWidth;
			nudAreaPointDepth.Value = ActiveChartArea.Area3DStyle.PointDepth;
			cbAreaLightStyle.SelectedIndex = (int)ActiveChartArea.Area3DStyle.LightStyle;
			chkAreaCluster.Checked = ActiveChartArea.Area3DStyle.IsClustered;
      // The flag is cleared before FillAxes, which repopulates the axis list for the area that was
      // just loaded.
      isUpdating = false;
			FillAxes();
		}

		private void LoadAxisSettings()
		{
			isUpdating = true;
			// Auto and True both count as visible; only AxisEnabled.False clears the box.
			chkAxisVisible.Checked = SelectedAxis.Enabled != AxisEnabled.False;
			chkAxisMargin.Checked = SelectedAxis.IsMarginVisible;
			chkAxisLog.Checked = SelectedAxis.IsLogarithmic;
			chkAxisReversed.Checked = SelectedAxis.IsReversed;
			// The double interval is converted to decimal. The value must fall inside the
			// control's Minimum and Maximum, or the assignment throws.
			nudAxisInterval.Value = (decimal)SelectedAxis.Interval;
			cbAxisIntervalType.SelectedIndex = (int)SelectedAxis.IntervalType;
			cdAxisColor.Color = SelectedAxis.LineColor;
			cbAxisStyle.SelectedIndex = (int)SelectedAxis.LineDashStyle;
			nudAxisWidth.Value = SelectedAxis.LineWidth;
			chkAxisInterlaced.Checked = SelectedAxis.IsInterlaced;
			cdAxisInterlacedColor.Color = SelectedAxis.InterlacedColor;
			labelEnabledCheckBox.Checked = SelectedAxis.LabelStyle.Enabled;
			labelFormatTextBox.Text = SelectedAxis.LabelStyle.Format;
			labelFontTextBox.Text = Converter.ToString(SelectedAxis.LabelStyle.Font);
			labelStyleForeColorBox.Color = SelectedAxis.LabelStyle.ForeColor;
			labelAngleUpDown.Value = SelectedAxis.LabelStyle.Angle;
			tbAxisTitle.Text = SelectedAxis.Title;
			axisTitleFontTextBox.Text = Converter.ToString(SelectedAxis.TitleFont);
			cdAxisTitleForeColor.Color = SelectedAxis.TitleForeColor;
			// The grid and tick mark selectors are reset to their first entry, the major element,
			// so those panels below load major settings.
			comboBoxGrid.SelectedIndex = 0;
			comboBoxTickMark.SelectedIndex = 0;
			customLabelsListBox.Items.Clear();
			foreach (CustomLabel cl in SelectedAxis.CustomLabels)
			{
				// Every item shows the same localized text, so only its position links it to a
				// custom label.
				customLabelsListBox.Items.Add(Res.Get("Chart,Area,Axis,CustomLabels,Item"));
			}
			// Selects the first label when there is one, so SelectedCustomLabel is not null when
			// the label panel loads.
			if (customLabelsListBox.Items.Count > 0)
				customLabelsListBox.SelectedIndex = 0;
			stripLinesListBox.Items.Clear();
			foreach (StripLine sl in SelectedAxis.StripLines)
			{
				stripLinesListBox.Items.Add(Res.Get("Chart,Area,Axis,StripLines,Item"));
			}
			if (stripLinesListBox.Items.Count > 0)
				stripLinesListBox.SelectedIndex = 0;
			// The sub-loaders called below set and clear isUpdating themselves, so the flag is
			// released first.
			isUpdating = false;
			// The tips label is shown only for axis index 1; the menu bar is shown for indexes
			// above 1.
			labelTips.Visible = axisCombo.SelectedIndex == 1;
			panelMenuBar.Visible = axisCombo.SelectedIndex > 1;
			LoadGridSettings();
			LoadTickMarkSettings();
			LoadStripLine();
			LoadCustomLabel();
		}

		private void LoadGridSettings()
		{
			isUpdating = true;
			// Reads whichever grid comboBoxGrid selects, which is the major grid right after
			// LoadAxisSettings.
			chkGridEnabled.Checked = SelectedGrid.Enabled;
			gridLineColorBox.Color = SelectedGrid.LineColor;
			gridLineDashStyleCombo.SelectedIndex = (int)SelectedGrid.LineDashStyle;
			gridLineWidthUpDown.Value = SelectedGrid.LineWidth;
			isUpdating = false;
		}

		private void LoadTickMarkSettings()
		{
			isUpdating = true;
			tickMarksEnabledCheckBox.Checked = SelectedTickMark.Enabled;
			tickMarkStyleCombo.SelectedIndex = (int)SelectedTickMark.TickMarkStyle;
			// The float Size is converted to decimal, and it must fit the control's range.
			tickMarkSizeUpDown.Value = (decimal)SelectedTickMark.Size;
			tickMarkLineColorBox.Color = SelectedTickMark.LineColor;
			tickMarkLineDashStyleCombo.SelectedIndex = (int)SelectedTickMark.LineDashStyle;
			tickMarkLineWidthUpDown.Value = SelectedTickMark.LineWidth;
			isUpdating = false;
		}
	}
}
