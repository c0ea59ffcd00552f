namespace FastReport.MSChart
{
    partial class ChartEditorControl
    {
        /// <summary>
        /// Every handler here returns while isUpdating is set. Filling the controls from the chart
        /// then neither writes back nor raises Changed.
        /// </summary>
        private void OnLegendBackColorChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            ChartLegend.BackColor = backColorBox.Color;
            OnChanged();
        }

        void OnLegendBackSecondaryColorChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            ChartLegend.BackSecondaryColor = backSecondaryColorBox.Color;
            OnChanged();
        }

        void OnLegendBackGradientStyleChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            // The index is cast straight to the enum. The items must list the enum values in order
            // from 0, and -1 (no selection) is cast unchanged.
            ChartLegend.BackGradientStyle = (System.Windows.Forms.DataVisualization.Charting.GradientStyle)backGradientStyleBox.SelectedIndex;
            OnChanged();
        }

        void OnLegendBackHatchStyleChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            ChartLegend.BackHatchStyle = (System.Windows.Forms.DataVisualization.Charting.ChartHatchStyle)backHatchStyleBox.SelectedIndex;
            OnChanged();
        }

        private void OnLegendBorderColorChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            ChartLegend.BorderColor = legendBorderColorBox.Color;
            OnChanged();
        }

        private void OnLegendBorderDashStyleChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            ChartLegend.BorderDashStyle = (System.Windows.Forms.DataVisualization.Charting.ChartDashStyle)borderDashStyleBox.SelectedIndex;
            OnChanged();
        }

        private void OnLegendBorderWidthChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            // The decimal value is truncated to int; the range set for this box is whole numbers
            // 0..100.
            ChartLegend.BorderWidth = (int)borderWidthInput.Value;
            OnChanged();
        }

        private void OnLegendShadowColorChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            ChartLegend.ShadowColor = shadowColorBox.Color;
            OnChanged();
        }

        private void OnLegendShadowOffsetChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            ChartLegend.ShadowOffset = (int)shadowOffsetInput.Value;
            OnChanged();
        }

        /// <summary>
        /// Runs only on a button click, so it has no isUpdating guard. Cancel in the dialog changes
        /// nothing and raises nothing.
        /// </summary>
        private void OnLegendFontClick(object sender, System.EventArgs e)
        {
            using (System.Windows.Forms.FontDialog d = new System.Windows.Forms.FontDialog())
            {
                d.Font = ChartLegend.Font;
                if (d.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    ChartLegend.Font = d.Font;
                    // The button shows the chosen font as text, kept in step with the legend font.
                    fontButton.Text = FastReport.Utils.Converter.ToString(d.Font);
                    OnChanged();
                }
            }
        }

        private void OnLegendForeColorChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            ChartLegend.ForeColor = legendForeColorBox.Color;
            OnChanged();
        }

        private void OnTitleVisibleChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            ChartTitle.Visible = titleVisibleCheck.Checked;
            OnChanged();
        }

        private void OnTitleTextChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            // Runs on every keystroke, so each character is written to the title and raises
            // Changed.
            ChartTitle.Text = titleTextBox.Text;
            OnChanged();
        }

        private void OnTitleOrientationChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            ChartTitle.TextOrientation = (System.Windows.Forms.DataVisualization.Charting.TextOrientation)titleOrientationBox.SelectedIndex;
            OnChanged();
        }

        private void OnTitleTextStyleChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            ChartTitle.TextStyle = (System.Windows.Forms.DataVisualization.Charting.TextStyle)titleTextStyleBox.SelectedIndex;
            OnChanged();
        }

        private void OnTitleDockingChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;

            // The sender must be a position button. Its Tag is the index 0..11: Docking is index /
            // 3 and alignment is index % 3. Tag 7 gives Docking value 2 and TopCenter.
            int position = int.Parse((sender as System.Windows.Forms.Button).Tag.ToString());
            ChartTitle.Docking = (System.Windows.Forms.DataVisualization.Charting.Docking)(position / 3);
            // Only the Top row of ContentAlignment is used; the remainder picks left, centre or
            // right.
            switch (position % 3)
            {
                case 0:
                    ChartTitle.Alignment = System.Drawing.ContentAlignment.TopLeft;
                    break;
                case 1:
                    ChartTitle.Alignment = System.Drawing.ContentAlignment.TopCenter;
                    break;
                case 2:
                    ChartTitle.Alignment = System.Drawing.ContentAlignment.TopRight;
                    break;
            }

            // Runs after Docking and Alignment are set, so it sees the new position.
            UpdateTitleButtons();
            OnChanged();
        }

        private void OnTitleDockInsideChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            ChartTitle.IsDockedInsideChartArea = dockInsideCheck.Checked;
            // Docking inside names the area "chart"; turning it off clears the name.
            ChartTitle.DockedToChartArea = ChartTitle.IsDockedInsideChartArea ? "chart" : "";
            OnChanged();
        }

        private void OnTitleBackColorChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            ChartTitle.BackColor = titleBackColorBox.Color;
            OnChanged();
        }

        void OnTitleBackSecondaryColorChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            ChartTitle.BackSecondaryColor = titleBackSecondaryColorBox.Color;
            OnChanged();
        }

        void OnTitleBackGradientStyleChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            // Same index-to-enum rule as the legend combo boxes: items in enum order from 0.
            ChartTitle.BackGradientStyle = (System.Windows.Forms.DataVisualization.Charting.GradientStyle)titleBackGradientStyleBox.SelectedIndex;
            OnChanged();
        }

        void OnTitleBackHatchStyleChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            ChartTitle.BackHatchStyle = (System.Windows.Forms.DataVisualization.Charting.ChartHatchStyle)titleBackHatchStyleBox.SelectedIndex;
            OnChanged();
        }

        private void OnTitleBorderColorChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            ChartTitle.BorderColor = titleBorderColorBox.Color;
            OnChanged();
        }

        private void OnTitleBorderDashStyleChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            ChartTitle.BorderDashStyle = (System.Windows.Forms.DataVisualization.Charting.ChartDashStyle)titleBorderDashStyleBox.SelectedIndex;
            OnChanged();
        }

        private void OnTitleBorderWidthChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            ChartTitle.BorderWidth = (int)titleBorderWidthInput.Value;
            OnChanged();
        }

        private void OnTitleShadowColorChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            ChartTitle.ShadowColor = titleShadowColorBox.Color;
            OnChanged();
        }

        private void OnTitleShadowOffsetChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            ChartTitle.ShadowOffset = (int)titleShadowOffsetInput.Value;
            OnChanged();
        }

        private void OnTitleForeColorChanged(object sender, System.EventArgs e)
        {
            if (isUpdating)
                return;
            ChartTitle.ForeColor = titleForeColorBox.Color;
            OnChanged();
        }

        private void OnTitleFontClick(object sender, System.EventArgs e)
        {
            using (System.Windows.Forms.FontDialog d = new System.Windows.Forms.FontDialog())
            {
                d.Font = ChartTitle.Font;
                if (d.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    ChartTitle.Font = d.Font;
                    titleFontButton.Text = FastReport.Utils.Converter.ToString(d.Font);
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Disposes components, if created, before the base control.
        /// </summary>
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
