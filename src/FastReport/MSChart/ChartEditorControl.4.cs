using System;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;
using System.IO;

namespace FastReport.MSChart
{
    partial class ChartEditorControl : UserControl
    {
        private void OnDataSourceChanged(object sender, EventArgs e)
        {
            // Skip while the panel is loading values into its controls, so loading does not write
            // back or mark the report changed.
            if (isUpdating)
                return;

            // The combo item text is the data source name used for the lookup.
            FastReport.Data.DataSourceBase dataSource = Report.GetDataSource(cbData.Items[cbData.SelectedIndex] as string);
            // The same source goes to the chart object and both auto-series pickers so their
            // column lists follow the chosen source.
            ChartObject.DataSource = dataSource;
            columnSeries.DataSource = dataSource;
            colorSeries.DataSource = dataSource;
            
            OnChanged();
            
        }

        private void OnEditFilterExpressionClick(object sender, EventArgs e)
        {
            tbFilter.Text = FastReport.Utils.Editors.EditExpression(Report, tbFilter.Text);
        }


        private void OnFilterChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;

            ChartObject.Filter = tbFilter.Text;
            OnChanged();
        }

        private void OnAutoSeriesColumnChanged(object sender, EventArgs e)
        {
            ChartObject.AutoSeriesColumn = columnSeries.Text;
            OnChanged();
        }

        private void OnAutoSeriesColorChanged(object sender, EventArgs e)
        {
            ChartObject.AutoSeriesColor = colorSeries.Text;
            OnChanged();
        }

        private void OnAutoSeriesSortOrderChanged(object sender, EventArgs e)
        {
            // The combo item order must match the SortOrder declaration order, since the index is
            // cast directly, so index 0 becomes the member with value 0.
            ChartObject.AutoSeriesSortOrder =
        (SortOrder)cbSeriesSortOrder.SelectedIndex;
            OnChanged();
        }

        private void OnAlignXValuesChanged(object sender, EventArgs e)
        {
            ChartObject.AlignXValues = cbPointsAlign.Checked;
            OnChanged();
        }

        private void LoadChart(Stream stream)
        {
            // Deserialize into a throwaway chart first, then move its contents into the edited
            // chart. The using block disposes the temporary chart once the move is done.
            using (Chart chart = new Chart())
            {
                // All content must be read so that a file written by OnSaveClick comes back
                // complete.
                chart.Serializer.Content = SerializationContents.All;
                chart.Serializer.Load(stream);
                Helper.MoveChart(Chart, chart);
            }

            // Reload the controls from the new chart before raising OnChanged so the panel matches
            // what was loaded.
            LoadChartSettings();
            OnChanged();
        }

        private void OnTemplateSelected(object sender, EventArgs e)
        {
            // Index 0 is never loaded as a template. The guard also blocks loads while the panel
            // is being filled.
            if (isUpdating || cbChartTemplates.SelectedIndex == 0)
                return;
            string resName = cbChartTemplates.SelectedItem as string;
            // The item text is the resource key, so "X" opens
            // "FastReport.MSChart.Templates.X.xml". Items must match embedded resource names
            // exactly.
            using (Stream stream = Utils.ResourceLoader.GetStream("FastReport.MSChart.Templates." + resName + ".xml"))
            {
                LoadChart(stream);
            }
        }

        private void OnTemplateItemDraw(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            string text = cbChartTemplates.Items[e.Index].ToString();
            // The item holds the resource key, but the user sees the localized name looked up
            // under "Chart,CommonChartTemplates,".
            text = FastReport.Utils.Res.Get("Chart,CommonChartTemplates," + text);
            TextRenderer.DrawText(e.Graphics, text, e.Font, e.Bounds.Location, e.ForeColor);
        }

        private void OnOpenClick(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = FastReport.Utils.Res.Get("DialogsFilter,Xml");
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    using (FileStream stream = new FileStream(dlg.FileName, FileMode.Open, FileAccess.Read))
                    {
                        LoadChart(stream);
                    }
                }
            }
        }

        private void OnSaveClick(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = FastReport.Utils.Res.Get("DialogsFilter,Xml");
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    Chart chart = Chart;
                    // Save every content part so LoadChart, which reads SerializationContents.All,
                    // can restore the full chart.
                    chart.Serializer.Content = SerializationContents.All;
                    chart.Serializer.Save(dlg.FileName);
                }
            }
        }

    //Background Options

        private void OnBackColorChanged(object sender, EventArgs e)
        {   
            if (isUpdating)
                return;
            Chart.BackColor = ccBack.Color;
            OnChanged();
        }

        private void OnBackSecondaryColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            Chart.BackSecondaryColor = ccBackSecondary.Color;
            OnChanged();
        }
        
        private void OnBackGradientStyleChanged(object sender, EventArgs e)
        {
          
            if (isUpdating)
                    return;
            // The combo entries must be in GradientStyle declaration order, because the selected
            // index is cast straight to the enum. The same rule holds for every SelectedIndex cast
            // below.
            Chart.BackGradientStyle = (System.Windows.Forms.DataVisualization.Charting.GradientStyle)cbBackGradient.SelectedIndex;
            OnChanged();
        }

        private void OnBackHatchStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            Chart.BackHatchStyle = (System.Windows.Forms.DataVisualization.Charting.ChartHatchStyle)cbBackHatch.SelectedIndex;
            OnChanged();
        }

        private void OnBorderSkinStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            Chart.BorderSkin.SkinStyle = (System.Windows.Forms.DataVisualization.Charting.BorderSkinStyle)cbBackFrame.SelectedIndex;
            OnChanged();
        }

        private void OnBorderlineColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            Chart.BorderlineColor = ccBackBorder.Color;
            OnChanged();
        }

        private void OnBorderlineDashStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            Chart.BorderlineDashStyle = (System.Windows.Forms.DataVisualization.Charting.ChartDashStyle)cbBackBorderLineType.SelectedIndex;
            OnChanged();
        }

        private void OnBorderlineWidthChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // The decimal from the numeric control is truncated toward zero, so 2.7 becomes 2.
            Chart.BorderlineWidth = (int)nBackBorderWidth.Value;
            OnChanged();
        }

        private void OnPaletteChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            Chart.Palette = (System.Windows.Forms.DataVisualization.Charting.ChartColorPalette)cbBackPalette.SelectedIndex;
            OnChanged();
        }

//Chart Area Options

        private void OnRefreshRequested(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // This only re-reads the area into the controls. Nothing in the chart changes, so
            // OnChanged is not raised.
            LoadAreaSettings();
        }

        private void OnAreaBackColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ActiveChartArea.BackColor = ccAreaBack.Color;
            OnChanged();
        }

        private void OnAreaBackSecondaryColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ActiveChartArea.BackSecondaryColor = ccAreaSecondary.Color;
            OnChanged();
        }

        private void OnAreaBackGradientStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ActiveChartArea.BackGradientStyle = (System.Windows.Forms.DataVisualization.Charting.GradientStyle)cbAreaBackGradient.SelectedIndex;
            OnChanged();
        }

        private void OnAreaBackHatchStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ActiveChartArea.BackHatchStyle = (System.Windows.Forms.DataVisualization.Charting.ChartHatchStyle)cbAreaBackHatch.SelectedIndex;
            OnChanged();
        }

        private void OnAreaBorderColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ActiveChartArea.BorderColor = ccAreaBorder.Color;
            OnChanged();
        }

        private void OnAreaBorderDashStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ActiveChartArea.BorderDashStyle = (System.Windows.Forms.DataVisualization.Charting.ChartDashStyle)cbAreaBorderLineType.SelectedIndex;
            OnChanged();
        }

        private void OnAreaBorderWidthChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ActiveChartArea.BorderWidth = (int)nAreaBorderWidth.Value;
            OnChanged();
        }

        private void OnAreaShadowColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ActiveChartArea.ShadowColor = ccAreaShadow.Color;
            OnChanged();
        }

        private void OnAreaShadowOffsetChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // The decimal is truncated to an int, so 3.9 gives an offset of 3.
            ActiveChartArea.ShadowOffset = (int)nAreaShadowThickness.Value;
            OnChanged();
        }

        private void OnArea3DEnabledChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ActiveChartArea.Area3DStyle.Enable3D = cb3D.Checked;
            OnChanged();
        }

        private void OnInclinationChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // Raise the flag before syncing so that setting the paired control does not re-enter
            // this handler and write the value twice. The flag is cleared again before OnChanged,
            // so change notification still runs.
            isUpdating = true;
            if (sender == n3DAngle)
                n3DAngle_.Value = (decimal)n3DAngle.Value;
            else
                n3DAngle.Value = (int)n3DAngle_.Value;
            // Read the value back from n3DAngle after the sync so the same integer reaches the
            // chart whichever control was edited.
            ActiveChartArea.Area3DStyle.Inclination = (int)n3DAngle.Value;
            isUpdating = false;

            OnChanged();
        }

        private void OnRotationChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // Same pairing as inclination: the flag stops the mirrored control's event from
            // looping back into this handler.
            isUpdating = true;
            if (sender == n3DRotation)
                n3DRotation_.Value = (decimal)n3DRotation.Value;
            else
                n3DRotation.Value = (int)n3DRotation_.Value;
            ActiveChartArea.Area3DStyle.Rotation = (int)n3DRotation.Value;
            isUpdating = false;

            OnChanged();
        }

        private void OnPerspectiveChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // Same pairing as inclination: the flag stops the mirrored control's event from
            // looping back into this handler.
            isUpdating = true;
            if (sender == n3DPerspective)
                n3DPerspective_.Value = (decimal)n3DPerspective.Value;
            else
                n3DPerspective.Value = (int)n3DPerspective_.Value;
            ActiveChartArea.Area3DStyle.Perspective = (int)n3DPerspective.Value;
            isUpdating = false;

            OnChanged();
        }

        private void OnWallWidthChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ActiveChartArea.Area3DStyle.WallWidth = (int)n3DWallWidth.Value;
            OnChanged();
        }

        private void OnPointDepthChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ActiveChartArea.Area3DStyle.PointDepth = (int)n3dPointDepth.Value;
            OnChanged();
        }

        private void OnLightStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ActiveChartArea.Area3DStyle.LightStyle = (System.Windows.Forms.DataVisualization.Charting.LightStyle)cb3dLightStyle.SelectedIndex;
            OnChanged();
        }

        private void OnIsClusteredChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ActiveChartArea.Area3DStyle.IsClustered = cb3dClustered.Checked;
            OnChanged();
        }

        private void OnAxisRefreshRequested(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // This only re-reads the axis into the controls, so OnChanged is not raised.
            LoadAxisSettings();
        }

        //Axes

        private void OnAxisXSelected(object sender, EventArgs e)
        {
            // Fixed to AxisX regardless of any combo selection. The controls are reloaded
            // afterwards, as in OnAxisSelectionChanged.
            Helper.ApplyAxisFields(SelectedAxis, ActiveChartArea.AxisX);

            LoadAxisSettings();
            OnChanged();
        }

        private void OnAxisSelectionChanged(object sender, EventArgs e)
        {
            // Only combo index 2 maps to AxisX. Every other index maps to AxisY.
            Axis axis = axisCombo.SelectedIndex == 2 ? ActiveChartArea.AxisX : ActiveChartArea.AxisY;
            // After the fields are applied, the axis controls are reloaded so they show the values
            // of SelectedAxis.
            Helper.ApplyAxisFields(SelectedAxis, axis);

            LoadAxisSettings();
            OnChanged();
        }

        private void OnAxisEnabledChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // Checked maps to Auto rather than True, so the chart still decides whether the axis
            // is drawn. Unchecked forces False.
            SelectedAxis.Enabled = cbAxesEnabled.Checked ? AxisEnabled.Auto : AxisEnabled.False;
            OnChanged();
        }

        private void OnAxisMarginVisibleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedAxis.IsMarginVisible = cbAxesLinesMargin.Checked;
            OnChanged();
        }

        private void OnAxisLogarithmicChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedAxis.IsLogarithmic = cbAxesLinesLog.Checked;
            OnChanged();
        }

        private void OnAxisReversedChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedAxis.IsReversed = cbAxesLinesReversed.Checked;
            OnChanged();
        }

        private void OnAxisIntervalChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // The decimal converts to double without rounding to a whole number, so fractional
            // intervals such as 0.5 are kept.
            SelectedAxis.Interval = (double)nAxesLinesInterval.Value;
            OnChanged();
        }

        private void OnAxisIntervalTypeChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedAxis.IntervalType = (System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType)cbAxesLinesType.SelectedIndex;
            OnChanged();
        }

        private void OnAxisInterlacedChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedAxis.IsInterlaced = cbAxeslinesInterlaced.Checked;
            OnChanged();
        }

        private void OnAxisLineColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedAxis.LineColor = ccAxesLinesColor.Color;
            OnChanged();
        }

        private void OnAxisLineDashStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedAxis.LineDashStyle = (System.Windows.Forms.DataVisualization.Charting.ChartDashStyle)cbAxesLinesBorderStyle.SelectedIndex;
            OnChanged();
        }

        private void OnAxisLineWidthChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedAxis.LineWidth = (int)cbAxesLinesWidth.Value;
            OnChanged();
        }

        private void OnAxisInterlacedColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedAxis.InterlacedColor = ccAxesBar1.Color;
            OnChanged();
        }
    }
}
