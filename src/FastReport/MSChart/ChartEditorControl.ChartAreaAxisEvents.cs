/*
 * Handles the chart editor's control events for data binding, chart templates, file loading and
 * saving, and the chart's background, chart area and axis settings. Most handlers copy one
 * control's value into ChartObject, Chart, ActiveChartArea or SelectedAxis and then call
 * OnChanged. Most of them return first while the shared isUpdating flag is true, so values
 * assigned to controls during that time are not written back. Selecting an area or an axis only
 * reloads the controls, through LoadAreaSettings or LoadAxisSettings. Templates and opened files
 * both go through LoadChart, which deserializes into a temporary Chart, moves it into Chart and
 * then refreshes the controls.
 */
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
            if (isUpdating)
                return;

            // The selected combo item is a data source name, resolved through the report. The
            // result goes to ChartObject and to both auto-series expression controls, so all three
            // refer to the same source.
            FastReport.Data.DataSourceBase dataSource = Report.GetDataSource(this.dataSource.Items[this.dataSource.SelectedIndex] as string);
            ChartObject.DataSource = dataSource;
            exprAutoSeriesColumn.DataSource = dataSource;
            exprAutoSeriesColor.DataSource = dataSource;
            
            // Called only after all three assignments, so whatever OnChanged does already sees the
            // new source everywhere.
            OnChanged();
            
        }

        private void OnEditFilterExpressionClick(object sender, EventArgs e)
        {
            // Only the text box is changed here. ChartObject.Filter is set by OnFilterChanged,
            // which copies tbFilter.Text into it.
            tbFilter.Text = FastReport.Utils.Editors.EditExpression(Report, tbFilter.Text);
        }


        private void OnFilterChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;

            // The filter is stored as the raw text from the box.
            ChartObject.Filter = tbFilter.Text;
            OnChanged();
        }

        private void OnAutoSeriesColumnChanged(object sender, EventArgs e)
        {
            // Copies the expression text as typed, with no isUpdating check, unlike the data
            // source and filter handlers.
            ChartObject.AutoSeriesColumn = exprAutoSeriesColumn.Text;
            OnChanged();
        }

        private void OnAutoSeriesColorChanged(object sender, EventArgs e)
        {
            ChartObject.AutoSeriesColor = exprAutoSeriesColor.Text;
            OnChanged();
        }

        private void OnAutoSeriesSortOrderChanged(object sender, EventArgs e)
        {
            // The combo index is cast straight to the enum, so the combo's items must be in the
            // enum's declaration order. For example, index 1 becomes the member whose value is 1.
            ChartObject.AutoSeriesSortOrder =
        (SortOrder)comboBoxSortOrder.SelectedIndex;
            OnChanged();
        }

        private void OnAlignXValuesChanged(object sender, EventArgs e)
        {
            // Stores the checkbox state unchanged on ChartObject.
            ChartObject.AlignXValues = chkAlignXValues.Checked;
            OnChanged();
        }

        private void LoadChart(Stream stream)
        {
            // Deserializes into a throwaway Chart rather than into Chart itself. The using block
            // disposes it once Helper.MoveChart has transferred its contents.
            using (Chart chart = new Chart())
            {
                // SerializationContents.All makes Load read every kind of content the file holds,
                // matching what OnSaveClick writes.
                chart.Serializer.Content = SerializationContents.All;
                chart.Serializer.Load(stream);
                Helper.MoveChart(Chart, chart);
            }

            // Must run after the move so the controls show the new chart's values rather than the
            // old ones.
            LoadChartSettings();
            OnChanged();
        }

        private void OnTemplateSelected(object sender, EventArgs e)
        {
            // Index 0 is never treated as a template, so picking it does nothing. The check also
            // stops template loading while the combo is being filled with isUpdating set.
            if (isUpdating || cbChartTemplates.SelectedIndex == 0)
                return;
            string resName = cbChartTemplates.SelectedItem as string;
            // The combo item text forms part of an embedded resource name. For example, a
            // hypothetical item "Bar" gives "FastReport.MSChart.Templates.Bar.xml".
            using (Stream stream = Utils.ResourceLoader.GetStream("FastReport.MSChart.Templates." + resName + ".xml"))
            {
                LoadChart(stream);
            }
        }

        private void OnTemplateItemDraw(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            string text = cbChartTemplates.Items[e.Index].ToString();
            // The item text is only a key. What is drawn is the localized string looked up under
            // "Chart,CommonChartTemplates," plus that key, while SelectedItem still returns the
            // raw key used by OnTemplateSelected.
            text = FastReport.Utils.Res.Get("Chart,CommonChartTemplates," + text);
            // The background is drawn first, so the selection highlight sits under the text, which
            // is drawn at the item's top-left corner in the state's fore colour.
            TextRenderer.DrawText(e.Graphics, text, e.Font, e.Bounds.Location, e.ForeColor);
        }

        private void OnOpenClick(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = FastReport.Utils.Res.Get("DialogsFilter,Xml");
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // Opened read-only. The stream is closed by the using block once LoadChart
                    // returns, because LoadChart has finished reading by then.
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
                    // Sets the full content before saving, so the file holds everything LoadChart
                    // reads back when it is opened later.
                    Chart.Serializer.Content = SerializationContents.All;
                    Chart.Serializer.Save(dlg.FileName);
                }
            }
        }

    //Background Options

        private void OnBackColorChanged(object sender, EventArgs e)
        {   
            if (isUpdating)
                return;
            // Applies to the whole chart's background, not to a chart area; the chart area section
            // handles its own background.
            Chart.BackColor = cdBackColor.Color;
            OnChanged();
        }

        private void OnBackSecondaryColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            Chart.BackSecondaryColor = cdBackSecondaryColor.Color;
            OnChanged();
        }
        
        private void OnBackGradientStyleChanged(object sender, EventArgs e)
        {
          
            if (isUpdating)
                    return;
            // As with the other style combos, the index is cast directly to the enum, so the item
            // order must match the enum's values.
            Chart.BackGradientStyle = (System.Windows.Forms.DataVisualization.Charting.GradientStyle)cbBackGradientStyle.SelectedIndex;
            OnChanged();
        }

        private void OnBackHatchStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            Chart.BackHatchStyle = (System.Windows.Forms.DataVisualization.Charting.ChartHatchStyle)cbBackHatchStyle.SelectedIndex;
            OnChanged();
        }

        private void OnBorderSkinStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // Writes to Chart.BorderSkin, a sub-object, rather than to a property of the chart
            // itself.
            Chart.BorderSkin.SkinStyle = (System.Windows.Forms.DataVisualization.Charting.BorderSkinStyle)cbBorderSkinStyle.SelectedIndex;
            OnChanged();
        }

        private void OnBorderlineColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            Chart.BorderlineColor = cdBorderColor.Color;
            OnChanged();
        }

        private void OnBorderlineDashStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            Chart.BorderlineDashStyle = (System.Windows.Forms.DataVisualization.Charting.ChartDashStyle)cbBorderStyle.SelectedIndex;
            OnChanged();
        }

        private void OnBorderlineWidthChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // The decimal spinner value is truncated to an int, so 2.9 becomes 2.
            Chart.BorderlineWidth = (int)nudBorderWidth.Value;
            OnChanged();
        }

        private void OnPaletteChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // Palette combo items must follow the ChartColorPalette enum order, as the index is
            // cast directly.
            Chart.Palette = (System.Windows.Forms.DataVisualization.Charting.ChartColorPalette)cbPalette.SelectedIndex;
            OnChanged();
        }

//Chart Area Options

        private void OnChartAreaSelected(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // Only refreshes the area controls for the newly active area. Nothing is edited, so
            // OnChanged is not called.
            LoadAreaSettings();
        }

        private void OnAreaBackColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // Every area handler writes to ActiveChartArea, so the values go to whichever area the
            // area combo last selected.
            ActiveChartArea.BackColor = cdAreaBackColor.Color;
            OnChanged();
        }

        private void OnAreaBackSecondaryColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ActiveChartArea.BackSecondaryColor = cdAreaBackSecondaryColor.Color;
            OnChanged();
        }

        private void OnAreaBackGradientStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ActiveChartArea.BackGradientStyle = (System.Windows.Forms.DataVisualization.Charting.GradientStyle)cbAreaBackGradientStyle.SelectedIndex;
            OnChanged();
        }

        private void OnAreaBackHatchStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ActiveChartArea.BackHatchStyle = (System.Windows.Forms.DataVisualization.Charting.ChartHatchStyle)cbAreaBackHatchStyle.SelectedIndex;
            OnChanged();
        }

        private void OnAreaBorderColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ActiveChartArea.BorderColor = cdAreaBorderColor.Color;
            OnChanged();
        }

        private void OnAreaBorderDashStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ActiveChartArea.BorderDashStyle = (System.Windows.Forms.DataVisualization.Charting.ChartDashStyle)cbAreaBorderStyle.SelectedIndex;
            OnChanged();
        }

        private void OnAreaBorderWidthChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // Truncates the spinner's decimal value to an int pixel width.
            ActiveChartArea.BorderWidth = (int)nudAreaBorderWidth.Value;
            OnChanged();
        }

        private void OnAreaShadowColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ActiveChartArea.ShadowColor = cdAreaShadowColor.Color;
            OnChanged();
        }

        private void OnAreaShadowOffsetChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // Like the border width, the shadow offset is truncated to an int.
            ActiveChartArea.ShadowOffset = (int)nudAreaShadowOffset.Value;
            OnChanged();
        }

        private void OnArea3DEnabledChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // The inclination, rotation, perspective, wall width and point depth handlers edit the
            // same Area3DStyle object.
            ActiveChartArea.Area3DStyle.Enable3D = chkArea3D.Checked;
            OnChanged();
        }

        private void OnInclinationChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // Setting isUpdating before changing the partner spinner makes the handler return at
            // once when that spinner's change event reaches it again, which prevents a loop.
            isUpdating = true;
            // Two spinners show the same inclination, and the one the user did not edit is updated
            // to match. If nudAreaInclination2 is set to 30, nudAreaInclination1 becomes 30.
            if (sender == nudAreaInclination1)
                nudAreaInclination2.Value = nudAreaInclination1.Value;
            else
                nudAreaInclination1.Value = (int)nudAreaInclination2.Value;
            // Read the value back from nudAreaInclination1 after the sync so the same integer reaches the
            // chart whichever control was edited.
            ActiveChartArea.Area3DStyle.Inclination = (int)nudAreaInclination1.Value;
            // Cleared before OnChanged, so other handlers work again for the next user edit.
            isUpdating = false;

            OnChanged();
        }

        private void OnRotationChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            isUpdating = true;
            // Works like the inclination pair: the edited rotation spinner is copied into its twin
            // while isUpdating is true. When copying from the second spinner, the value is cast to
            // int first.
            if (sender == nudAreaRotation1)
                nudAreaRotation2.Value = nudAreaRotation1.Value;
            else
                nudAreaRotation1.Value = (int)nudAreaRotation2.Value;
            // Always read from nudAreaRotation1, which holds the synced value whichever spinner
            // was edited.
            ActiveChartArea.Area3DStyle.Rotation = (int)nudAreaRotation1.Value;
            isUpdating = false;

            OnChanged();
        }

        private void OnPerspectiveChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            isUpdating = true;
            // Same pairing as inclination and rotation, here for perspective. The flag keeps the
            // twin's change event from re-entering this handler.
            if (sender == nudAreaPerspective1)
                nudAreaPerspective2.Value = nudAreaPerspective1.Value;
            else
                nudAreaPerspective1.Value = (int)nudAreaPerspective2.Value;
            // Read from the first spinner after the sync, so both edit paths send the same integer
            // to the chart.
            ActiveChartArea.Area3DStyle.Perspective = (int)nudAreaPerspective1.Value;
            isUpdating = false;

            OnChanged();
        }

        private void OnWallWidthChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // Takes a single spinner, unlike the paired 3D angle values.
            ActiveChartArea.Area3DStyle.WallWidth = (int)nudAreaWallWidth.Value;
            OnChanged();
        }

        private void OnPointDepthChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ActiveChartArea.Area3DStyle.PointDepth = (int)nudAreaPointDepth.Value;
            OnChanged();
        }

        private void OnLightStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // The light style combo's index is cast directly to LightStyle, so the item order must
            // match the enum.
            ActiveChartArea.Area3DStyle.LightStyle = (System.Windows.Forms.DataVisualization.Charting.LightStyle)cbAreaLightStyle.SelectedIndex;
            OnChanged();
        }

        private void OnIsClusteredChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            ActiveChartArea.Area3DStyle.IsClustered = chkAreaCluster.Checked;
            OnChanged();
        }

        private void OnAxisSelected(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // Only reloads the axis controls for the chosen axis, without marking the chart as
            // changed.
            LoadAxisSettings();
        }

        //Axes

        private void OnCopyFromAxisXClick(object sender, EventArgs e)
        {
            // Fixed to AxisX regardless of any combo selection. The controls are reloaded
            // afterwards, as in OnCopyFromPrimaryAxisClick.
            Helper.ApplyAxisFields(SelectedAxis, ActiveChartArea.AxisX);

            LoadAxisSettings();
            // Reported as a change because the selected axis's fields were overwritten.
            OnChanged();
        }

        private void OnCopyFromPrimaryAxisClick(object sender, EventArgs e)
        {
            // Combo index 2 copies from AxisX; any other index copies from AxisY.
            Axis axis = axisCombo.SelectedIndex == 2 ? ActiveChartArea.AxisX : ActiveChartArea.AxisY;
            // Has no isUpdating check. It runs only from a click, and the reload after it sets the
            // controls to the copied values.
            Helper.ApplyAxisFields(SelectedAxis, axis);

            LoadAxisSettings();
            OnChanged();
        }

        private void OnAxisEnabledChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // A checked box maps to AxisEnabled.Auto rather than True, which leaves the axis's
            // visibility to the chart. An unchecked box forces AxisEnabled.False.
            SelectedAxis.Enabled = chkAxisVisible.Checked ? AxisEnabled.Auto : AxisEnabled.False;
            OnChanged();
        }

        private void OnAxisMarginVisibleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedAxis.IsMarginVisible = chkAxisMargin.Checked;
            OnChanged();
        }

        private void OnAxisLogarithmicChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedAxis.IsLogarithmic = chkAxisLog.Checked;
            OnChanged();
        }

        private void OnAxisReversedChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedAxis.IsReversed = chkAxisReversed.Checked;
            OnChanged();
        }

        private void OnAxisIntervalChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // The decimal spinner value is converted to double. The axis follows whichever axis
            // SelectedAxis returns at the moment of the edit.
            SelectedAxis.Interval = (double)nudAxisInterval.Value;
            OnChanged();
        }

        private void OnAxisIntervalTypeChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // The interval type index is cast directly to DateTimeIntervalType, so the combo must
            // list the enum members in their declared order.
            SelectedAxis.IntervalType = (System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType)cbAxisIntervalType.SelectedIndex;
            OnChanged();
        }

        private void OnAxisInterlacedChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedAxis.IsInterlaced = chkAxisInterlaced.Checked;
            OnChanged();
        }

        private void OnAxisLineColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedAxis.LineColor = cdAxisColor.Color;
            OnChanged();
        }

        private void OnAxisLineDashStyleChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            SelectedAxis.LineDashStyle = (System.Windows.Forms.DataVisualization.Charting.ChartDashStyle)cbAxisStyle.SelectedIndex;
            OnChanged();
        }

        private void OnAxisLineWidthChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // The line width is truncated to an int, like the other width spinners.
            SelectedAxis.LineWidth = (int)nudAxisWidth.Value;
            OnChanged();
        }

        private void OnAxisInterlacedColorChanged(object sender, EventArgs e)
        {
            if (isUpdating)
                return;
            // Sets the colour of the alternating bands that chkAxisInterlaced turns on through
            // OnAxisInterlacedChanged.
            SelectedAxis.InterlacedColor = cdAxisInterlacedColor.Color;
            OnChanged();
        }
    }
}
