using System;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using FastReport.Data;
using FastReport.Utils;

namespace FastReport.MSChart
{
  internal partial class SeriesEditorControl 
  {
    private void OnYValueTypeChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      // The y list has no String entry, so from its place on each entry stands one value higher.
      int index = yValueTypeBox.SelectedIndex;
      PlotSeries.YValueType = (ChartValueType)(index < (int)ChartValueType.String ? index : index + 1);
      UpdateSample();
    }

    private void OnXAxisTypeChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.XAxisType = (AxisType)xAxisTypeBox.SelectedIndex;
      UpdateSample();
    }

    private void OnYAxisTypeChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.YAxisType = (AxisType)yAxisTypeBox.SelectedIndex;
      UpdateSample();
    }

    private void OnPointsGridCellChanged(object sender, DataGridViewCellEventArgs e)
    {
      RefreshPoints();
    }

    private void OnPointsGridRowAdded(object sender, DataGridViewRowEventArgs e)
    {
      RefreshPoints();
    }

    private void OnPointsGridRowRemoved(object sender, DataGridViewRowEventArgs e)
    {
      RefreshPoints();
    }

    private void RefreshPoints()
    {
      if (suppressEvents)
        return;
      if (pointsGrid.IsCurrentCellInEditMode)
        pointsGrid.EndEdit();

      int valuesPerPoint = EditedSeries.YValuesPerPoint;
      PlotSeries.Points.Clear();
      for (int row = 0; row < pointsGrid.Rows.Count - 1; row++)
      {
        object[] yValues = new object[valuesPerPoint];
        object xValue = pointsGrid[0, row].Value;
        if (PlotSeries.XValueType != ChartValueType.String)
        {
          try
          {
            xValue = double.Parse((string)xValue);
          }
          catch
          {
            xValue = 0;
          }
        }
        for (int i = 0; i < valuesPerPoint; i++)
        {
          object cellValue = pointsGrid[i + 1, row].Value;
          try
          {
            yValues[i] = double.Parse(cellValue.ToString());
          }
          catch
          {
            yValues[i] = 0;
          }
        }
        PlotSeries.Points.AddXY(xValue, yValues);
      }
      UpdateSample();
    }

    private void OnSortByChanged(object sender, EventArgs e)
    {
      EditedSeries.SortBy = (SortBy)sortByBox.SelectedIndex;
      sortOrderBox.Enabled = EditedSeries.SortBy != SortBy.None;
      sortOrderLabel.Enabled = sortOrderBox.Enabled;
      UpdateSample();
    }

    private void OnSortOrderChanged(object sender, EventArgs e)
    {
      EditedSeries.SortOrder = (ChartSortOrder)sortOrderBox.SelectedIndex;
      UpdateSample();
    }

    private void OnGroupByChanged(object sender, EventArgs e)
    {
      EditedSeries.GroupBy = (GroupBy)groupByBox.SelectedIndex;
      groupIntervalUpDown.Enabled = EditedSeries.GroupBy != GroupBy.None && EditedSeries.GroupBy != GroupBy.XValue;
      groupIntervalLabel.Enabled = groupIntervalUpDown.Enabled;
      groupFunctionBox.Enabled = EditedSeries.GroupBy != GroupBy.None;
      groupFunctionLabel.Enabled = groupFunctionBox.Enabled;
      UpdateSample();
    }

    private void OnGroupIntervalChanged(object sender, EventArgs e)
    {
      EditedSeries.GroupInterval = (float)groupIntervalUpDown.Value;
      UpdateSample();
    }

    private void OnGroupFunctionChanged(object sender, EventArgs e)
    {
      EditedSeries.GroupFunction = (TotalType)groupFunctionBox.SelectedIndex;
      UpdateSample();
    }

    private void OnCollectChanged(object sender, EventArgs e)
    {
      collectPanel.Enabled = collectBox.SelectedIndex != 0;
      if (!suppressEvents)
      {
        EditedSeries.Collect = (Collect)collectBox.SelectedIndex;
        UpdateSample();
      }
    }

    private void OnCollectValueChanged(object sender, EventArgs e)
    {
      EditedSeries.CollectValue = (int)collectValueUpDown.Value;
      UpdateSample();
    }

    private void OnCollectedItemTextChanged(object sender, EventArgs e)
    {
      EditedSeries.CollectedItemText = collectedItemTextBox.Text;
      UpdateSample();
    }

    private void OnCollectedItemColorChanged(object sender, EventArgs e)
    {
      EditedSeries.CollectedItemColor = collectedItemColorBox.Color;
      UpdateSample();
    }

    private void OnPieExplodeChanged(object sender, EventArgs e)
    {
      bool explodeByValue = pieExplodeBox.SelectedIndex == 3;
      pieExplodeValueLabel.Enabled = explodeByValue;
      pieExplodeValueBox.Enabled = explodeByValue;
      if (!explodeByValue)
        pieExplodeValueBox.Text = "";
      if (!suppressEvents)
      {
        EditedSeries.PieExplode = (PieExplode)pieExplodeBox.SelectedIndex;
        if (!explodeByValue)
          EditedSeries.PieExplodeValue = "";
        UpdateSample();
      }
    }

    private void OnPieExplodeValueChanged(object sender, EventArgs e)
    {
      EditedSeries.PieExplodeValue = pieExplodeValueBox.Text;
      UpdateSample();
    }

    private void EditPieExplodeValue(object sender, EventArgs e)
    {
      pieExplodeValueBox.Text = Editors.EditExpression(ReportSource, pieExplodeValueBox.Text);
    }

    private void OnPaletteChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.Palette = (ChartColorPalette)paletteBox.SelectedIndex;
      UpdateSample();
    }

    private void OnColorChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.Color = colorBox.Color;
      UpdateSample();
    }

    private void OnBackSecondaryColorChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.BackSecondaryColor = backSecondaryColorBox.Color;
      UpdateSample();
    }

    private void OnBackGradientStyleChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.BackGradientStyle = (GradientStyle)backGradientStyleBox.SelectedIndex;
      UpdateSample();
    }

    private void OnBackHatchStyleChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.BackHatchStyle = (ChartHatchStyle)backHatchStyleBox.SelectedIndex;
      UpdateSample();
    }

    private void OnBorderColorChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.BorderColor = borderColorBox.Color;
      UpdateSample();
    }

    private void OnBorderDashStyleChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.BorderDashStyle = (ChartDashStyle)borderDashStyleBox.SelectedIndex;
      UpdateSample();
    }

    private void OnBorderWidthChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.BorderWidth = (int)borderWidthUpDown.Value;
      UpdateSample();
    }

    private void OnShadowColorChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.ShadowColor = shadowColorBox.Color;
      UpdateSample();
    }

    private void OnShadowOffsetChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.ShadowOffset = (int)shadowOffsetUpDown.Value;
      UpdateSample();
    }

    private void OnLabelPresetChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      string label = "";
      switch (labelPresetBox.SelectedIndex)
      {
        case 1:
          label = App.Export.Excel.StringLookup.GetString(238135);
          break;
        case 2:
          label = App.Export.Excel.StringLookup.GetString(238146);
          break;
        case 3:
          label = App.Export.Excel.StringLookup.GetString(238157);
          break;
        case 4:
          label = App.Export.Excel.StringLookup.GetString(238174);
          break;
        case 5:
          label = App.Export.Excel.StringLookup.GetString(238199);
          break;
      }
      labelTextBox.Text = label;
      PlotSeries.Label = label;
      UpdateSample();
    }

    private void OnLabelTextChanged(object sender, EventArgs e)
    {
      PlotSeries.Label = labelTextBox.Text;
      UpdateSample();
    }

    private void OnLabelFormatChanged(object sender, EventArgs e)
    {
      PlotSeries.LabelFormat = labelFormatTextBox.Text;
      UpdateSample();
    }

    private void OnFontButtonClick(object sender, EventArgs e)
    {
      using (FontDialog dialog = new FontDialog())
      {
        dialog.Font = PlotSeries.Font;
        if (dialog.ShowDialog() == DialogResult.OK)
        {
          PlotSeries.Font = dialog.Font;
          fontButton.Text = Converter.ToString(dialog.Font);
          UpdateSample();
        }
      }
    }

    private void OnLabelForeColorChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.LabelForeColor = labelForeColorBox.Color;
      UpdateSample();
    }

    private void OnLabelBackColorChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.LabelBackColor = labelBackColorBox.Color;
      UpdateSample();
    }

    private void OnLabelBorderColorChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.LabelBorderColor = labelBorderColorBox.Color;
      UpdateSample();
    }

    private void OnLabelBorderDashStyleChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.LabelBorderDashStyle = (ChartDashStyle)labelBorderDashStyleBox.SelectedIndex;
      UpdateSample();
    }

    private void OnLabelBorderWidthChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.LabelBorderWidth = (int)labelBorderWidthUpDown.Value;
      UpdateSample();
    }

    private void OnMarkerStyleChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.MarkerStyle = (MarkerStyle)markerStyleBox.SelectedIndex;
      UpdateSample();
    }

    private void OnMarkerSizeChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.MarkerSize = (int)markerSizeUpDown.Value;
      UpdateSample();
    }

    private void OnMarkerStepChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.MarkerStep = (int)markerStepUpDown.Value;
      UpdateSample();
    }

    private void OnMarkerColorChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.MarkerColor = markerColorBox.Color;
      UpdateSample();
    }

    private void OnMarkerBorderColorChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.MarkerBorderColor = markerBorderColorBox.Color;
      UpdateSample();
    }

    private void OnMarkerBorderWidthChanged(object sender, EventArgs e)
    {
      if (suppressEvents)
        return;
      PlotSeries.MarkerBorderWidth = (int)markerBorderWidthUpDown.Value;
      UpdateSample();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
