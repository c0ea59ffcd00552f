/*
 * Copies the settings of the selected strip line or custom label into the editor's controls, and
 * refills the chart-area and axis combo boxes. Both load methods set isUpdating for the whole copy
 * and clear it at the end, so the controls' change handlers can tell these programmatic writes
 * apart from user edits. OnChanged raises the changed event for any subscriber.
 */
using System;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Forms;
using FastReport.Controls;
using FastReport.Utils;

namespace FastReport.MSChart
{
    internal partial class ChartEditorControl : UserControl
    {
        #region Private Methods

        /// <summary>
        /// With no strip line selected, only the tabs are disabled, so the controls keep showing
        /// the values of the last strip line that was loaded.
        /// </summary>
        private void LoadStripLine()
        {
            // Temporarily disable the changed event handlers.
            isUpdating = true;

            if (SelectedStripLine == null)
            {
                stripLineTabs.Enabled = false;
            }
            else
            {
                stripLineTabs.Enabled = true;

                // Fill the values
                intervalOffsetUpDown.Value = (decimal)SelectedStripLine.IntervalOffset;
                stripWidthUpDown.Value = (decimal)SelectedStripLine.StripWidth;
                intervalUpDown.Value = (decimal)SelectedStripLine.Interval;

                // Each enum is cast straight to a list position, so the combo items must follow
                // the enum's integer order; for example, an enum value of 2 selects the third
                // item.
                intervalOffsetTypeCombo.SelectedIndex = (int)SelectedStripLine.IntervalOffsetType;
                stripWidthTypeCombo.SelectedIndex = (int)SelectedStripLine.StripWidthType;
                intervalTypeCombo.SelectedIndex = (int)SelectedStripLine.IntervalType;

                stripBackColorBox.Color = SelectedStripLine.BackColor;
                stripBackSecondaryColorBox.Color = SelectedStripLine.BackSecondaryColor;
                backGradientStyleCombo.SelectedIndex = (int)SelectedStripLine.BackGradientStyle;
                backHatchStyleCombo.SelectedIndex = (int)SelectedStripLine.BackHatchStyle;

                borderColorBox.Color = SelectedStripLine.BorderColor;
                borderDashStyleCombo.SelectedIndex = (int)SelectedStripLine.BorderDashStyle;
                borderWidthUpDown.Value = SelectedStripLine.BorderWidth;

                stripTextBox.Text = SelectedStripLine.Text;
                fontTextBox.Text = Converter.ToString(SelectedStripLine.Font);
                foreColorBox.Color = SelectedStripLine.ForeColor;
                textAlignmentCombo.SelectedIndex = (int)SelectedStripLine.TextAlignment;
                textLineAlignmentCombo.SelectedIndex = (int)SelectedStripLine.TextLineAlignment;
                textOrientationCombo.SelectedIndex = (int)SelectedStripLine.TextOrientation;
            }

            // Restore the event handlers.
            isUpdating = false;
        }

        /// <summary>
        /// Follows the same pattern as LoadStripLine: set isUpdating, disable the panel when
        /// nothing is selected, otherwise copy each property into its control.
        /// </summary>
        private void LoadCustomLabel()
        {
            // Temporarily disable the changed event handlers.
            isUpdating = true;

            if (SelectedCustomLabel == null)
            {
                customLabelPanel.Enabled = false;
            }
            else
            {
                customLabelPanel.Enabled = true;

                // Fill the values
                labelTextBox.Text = SelectedCustomLabel.Text;
                fromPositionUpDown.Value = (decimal)SelectedCustomLabel.FromPosition;
                toPositionUpDown.Value = (decimal)SelectedCustomLabel.ToPosition;
                rowIndexUpDown.Value = SelectedCustomLabel.RowIndex;

                labelForeColorBox.Color = SelectedCustomLabel.ForeColor;
                labelMarkColorBox.Color = SelectedCustomLabel.MarkColor;
                labelMarkCombo.SelectedIndex = (int)SelectedCustomLabel.LabelMark;
            }

            // Restore the event handlers.
            isUpdating = false;
        }

        /// <summary>
        /// The combo is rebuilt from area names in collection order, and the first area is then
        /// selected, which requires at least one chart area to exist.
        /// </summary>
        public void FillChartAreas()
        {
            // chart areas
            chartAreaCombo.Items.Clear();
            foreach (ChartArea item in Chart.ChartAreas)
            {
                chartAreaCombo.Items.Add(item.Name);
            }
            chartAreaCombo.SelectedIndex = 0;
        }

        /// <summary>
        /// Reads the axes of ActiveChartArea and disables the axes page when there are none;
        /// selecting index 0 only when items exist avoids the out-of-range error an empty list
        /// would raise.
        /// </summary>
        private void FillAxes()
        {
            // axes
            axisCombo.Items.Clear();
            foreach (Axis axis in ActiveChartArea.Axes)
            {
                axisCombo.Items.Add(axis.Name);
            }
            axesPage.Enabled = axisCombo.Items.Count > 0;
            if (axisCombo.Items.Count > 0)
                axisCombo.SelectedIndex = 0;
        }

        /// <summary>
        /// The null check makes raising the event a no-op when nothing has subscribed.
        /// </summary>
        private void OnChanged()
        {
            if (changed != null)
                changed(this, EventArgs.Empty);
        }

        #endregion // Private Methods
    }
}
