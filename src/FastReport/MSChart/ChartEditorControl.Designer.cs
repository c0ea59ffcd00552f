using FastReport.Utils;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace FastReport.MSChart
{
    internal partial class ChartEditorControl
    {
        private void OnLabelEnabledChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedAxis.LabelStyle.Enabled = labelEnabledCheckBox.Checked;
            OnChanged();
        }

        private void OnLabelFormatChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedAxis.LabelStyle.Format = labelFormatTextBox.Text;
            OnChanged();
        }

        private void OnLabelFontClick(object sender, EventArgs e)
        {
            using (FontDialog dialog = new FontDialog())
            {
                dialog.Font = SelectedAxis.LabelStyle.Font;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    SelectedAxis.LabelStyle.Font = dialog.Font;
                    labelFontTextBox.Text = Converter.ToString(dialog.Font);
                    OnChanged();
                }
            }
        }

        private void OnLabelForeColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedAxis.LabelStyle.ForeColor = labelStyleForeColorBox.Color;
            OnChanged();
        }

        private void OnLabelAngleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedAxis.LabelStyle.Angle = (int)labelAngleUpDown.Value;
            OnChanged();
        }

        private void OnAxisTitleTextChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedAxis.Title = tbAxisTitle.Text;
            OnChanged();
        }

        private void OnAxisTitleFontClick(object sender, EventArgs e)
        {
            using (FontDialog dialog = new FontDialog())
            {
                dialog.Font = SelectedAxis.TitleFont;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    SelectedAxis.TitleFont = dialog.Font;
                    axisTitleFontTextBox.Text = Converter.ToString(dialog.Font);
                    OnChanged();
                }
            }
        }

        private void OnAxisTitleForeColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedAxis.TitleForeColor = cdAxisTitleForeColor.Color;
            OnChanged();
        }

        private void OnCustomLabelSelected(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            LoadCustomLabel();
        }

        private void OnAddCustomLabelClick(object sender, EventArgs e)
        {
            System.Windows.Forms.DataVisualization.Charting.CustomLabel label = new System.Windows.Forms.DataVisualization.Charting.CustomLabel();
            SelectedAxis.CustomLabels.Add(label);
            customLabelsListBox.Items.Add(Res.Get("ChartEditor,Properties,CustomLabels,Item"));
            customLabelsListBox.SelectedIndex = customLabelsListBox.Items.Count - 1;
            OnChanged();
        }

        private void OnRemoveCustomLabelClick(object sender, EventArgs e)
        {
            int index = customLabelsListBox.SelectedIndex;
            customLabelsListBox.Items.RemoveAt(index);
            SelectedAxis.CustomLabels.RemoveAt(index);
            if (index >= customLabelsListBox.Items.Count)
                index--;
            if (index >= 0)
                customLabelsListBox.SelectedIndex = index;
            OnChanged();
        }

        private void OnCustomLabelTextChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedCustomLabel.Text = labelTextBox.Text;
            OnChanged();
        }

        private void OnCustomLabelFromPositionChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedCustomLabel.FromPosition = (double)fromPositionUpDown.Value;
            OnChanged();
        }

        private void OnCustomLabelToPositionChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedCustomLabel.ToPosition = (double)toPositionUpDown.Value;
            OnChanged();
        }

        private void OnCustomLabelRowIndexChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedCustomLabel.RowIndex = (int)rowIndexUpDown.Value;
            OnChanged();
        }

        private void OnCustomLabelForeColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedCustomLabel.ForeColor = labelForeColorBox.Color;
            OnChanged();
        }

        private void OnCustomLabelMarkColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedCustomLabel.MarkColor = labelMarkColorBox.Color;
            OnChanged();
        }

        private void OnCustomLabelMarkStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedCustomLabel.LabelMark = (LabelMarkStyle)labelMarkCombo.SelectedIndex;
            OnChanged();
        }

        private void OnGridSelected(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            LoadGridSettings();
        }

        private void OnGridEnabledChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedGrid.Enabled = chkGridEnabled.Checked;
            OnChanged();
        }

        private void OnGridLineColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedGrid.LineColor = gridLineColorBox.Color;
            OnChanged();
        }

        private void OnGridLineDashStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedGrid.LineDashStyle = (ChartDashStyle)gridLineDashStyleCombo.SelectedIndex;
            OnChanged();
        }

        private void OnGridLineWidthChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedGrid.LineWidth = (int)gridLineWidthUpDown.Value;
            OnChanged();
        }

        private void OnTickMarkSelected(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            LoadTickMarkSettings();
        }

        private void OnTickMarksEnabledChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedTickMark.Enabled = tickMarksEnabledCheckBox.Checked;
            OnChanged();
        }

        private void OnTickMarkStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedTickMark.TickMarkStyle = (TickMarkStyle)tickMarkStyleCombo.SelectedIndex;
            OnChanged();
        }

        private void OnTickMarkSizeChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedTickMark.Size = (float)tickMarkSizeUpDown.Value;
            OnChanged();
        }

        private void OnTickMarkLineColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedTickMark.LineColor = tickMarkLineColorBox.Color;
            OnChanged();
        }

        private void OnTickMarkLineDashStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedTickMark.LineDashStyle = (ChartDashStyle)tickMarkLineDashStyleCombo.SelectedIndex;
            OnChanged();
        }

        private void OnTickMarkLineWidthChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedTickMark.LineWidth = (int)tickMarkLineWidthUpDown.Value;
            OnChanged();
        }

        private void OnStripLineSelected(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            LoadStripLine();
        }

        private void OnAddStripLineClick(object sender, EventArgs e)
        {
            System.Windows.Forms.DataVisualization.Charting.StripLine stripLine = new System.Windows.Forms.DataVisualization.Charting.StripLine();
            SelectedAxis.StripLines.Add(stripLine);
            stripLinesListBox.Items.Add(Res.Get("ChartEditor,Properties,StripLines,Item"));
            stripLinesListBox.SelectedIndex = stripLinesListBox.Items.Count - 1;
            OnChanged();
        }

        private void OnRemoveStripLineClick(object sender, EventArgs e)
        {
            int index = stripLinesListBox.SelectedIndex;
            stripLinesListBox.Items.RemoveAt(index);
            SelectedAxis.StripLines.RemoveAt(index);
            if (index >= stripLinesListBox.Items.Count)
                index--;
            if (index >= 0)
                stripLinesListBox.SelectedIndex = index;
            OnChanged();
        }

        private void OnStripLineIntervalOffsetChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedStripLine.IntervalOffset = (double)intervalOffsetUpDown.Value;
            OnChanged();
        }

        private void OnStripLineWidthChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedStripLine.StripWidth = (double)stripWidthUpDown.Value;
            OnChanged();
        }

        private void OnStripLineIntervalChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedStripLine.Interval = (double)intervalUpDown.Value;
            OnChanged();
        }

        private void OnStripLineIntervalOffsetTypeChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedStripLine.IntervalOffsetType = (DateTimeIntervalType)intervalOffsetTypeCombo.SelectedIndex;
            OnChanged();
        }

        private void OnStripLineWidthTypeChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedStripLine.StripWidthType = (DateTimeIntervalType)stripWidthTypeCombo.SelectedIndex;
            OnChanged();
        }

        private void OnStripLineIntervalTypeChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedStripLine.IntervalType = (DateTimeIntervalType)intervalTypeCombo.SelectedIndex;
            OnChanged();
        }

        private void OnStripLineBackColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedStripLine.BackColor = stripBackColorBox.Color;
            OnChanged();
        }

        private void OnStripLineBackSecondaryColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedStripLine.BackSecondaryColor = stripBackSecondaryColorBox.Color;
            OnChanged();
        }

        private void OnStripLineBackGradientStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedStripLine.BackGradientStyle = (GradientStyle)backGradientStyleCombo.SelectedIndex;
            OnChanged();
        }

        private void OnStripLineBackHatchStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedStripLine.BackHatchStyle = (ChartHatchStyle)backHatchStyleCombo.SelectedIndex;
            OnChanged();
        }

        private void OnStripLineBorderColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedStripLine.BorderColor = borderColorBox.Color;
            OnChanged();
        }

        private void OnStripLineBorderDashStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedStripLine.BorderDashStyle = (ChartDashStyle)borderDashStyleCombo.SelectedIndex;
            OnChanged();
        }

        private void OnStripLineBorderWidthChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedStripLine.BorderWidth = (int)borderWidthUpDown.Value;
            OnChanged();
        }

        private void OnStripLineTextChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedStripLine.Text = stripTextBox.Text;
            OnChanged();
        }

        private void OnStripLineFontClick(object sender, EventArgs e)
        {
            using (FontDialog dialog = new FontDialog())
            {
                dialog.Font = SelectedStripLine.Font;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    SelectedStripLine.Font = dialog.Font;
                    fontTextBox.Text = Converter.ToString(dialog.Font);
                    OnChanged();
                }
            }
        }

        private void OnStripLineForeColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedStripLine.ForeColor = foreColorBox.Color;
            OnChanged();
        }

        private void OnStripLineTextAlignmentChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedStripLine.TextAlignment = (StringAlignment)textAlignmentCombo.SelectedIndex;
            OnChanged();
        }

        private void OnStripLineTextLineAlignmentChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedStripLine.TextLineAlignment = (StringAlignment)textLineAlignmentCombo.SelectedIndex;
            OnChanged();
        }

        private void OnStripLineTextOrientationChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedStripLine.TextOrientation = (TextOrientation)textOrientationCombo.SelectedIndex;
            OnChanged();
        }

        private void OnLegendEnabledChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ChartLegend.Enabled = legendEnabledCheckBox.Checked;
            OnChanged();
        }

        private void OnLegendStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ChartLegend.LegendStyle = (LegendStyle)legendStyleCombo.SelectedIndex;
            OnChanged();
        }

        private void OnLegendDockingClick(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            int position = int.Parse((sender as Button).Tag.ToString());
            ChartLegend.Docking = (Docking)(position / 3);
            ChartLegend.Alignment = (StringAlignment)(position % 3);
            UpdateLegendButtons();
            OnChanged();
        }

        private void OnLegendDockedInsideChartAreaChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ChartLegend.IsDockedInsideChartArea = dockedInsideCheckBox.Checked;
            ChartLegend.DockedToChartArea = ChartLegend.IsDockedInsideChartArea ? "Default" : "";
            OnChanged();
        }
    }
}
