/*
 * Fills a chart series editor's drop-down lists, tab pages and captions, then copies user edits
 * back into the series objects. PopulateEditorControls fills each list from StringLookup strings,
 * resource sections or chart enum names, and sets captions through two resource lookups that it
 * keeps side by side. The event handlers write each changed text or selection straight onto
 * PlotSeries or EditedSeries and then call RefreshChart, so the preview redraws after every
 * change. The value-type handler reads its selection as a number, so the position of each entry in
 * xValueTypeBox decides which ChartValueType gets stored.
 */
using App.Export.Excel;

namespace FastReport.MSChart
{
    internal partial class SeriesEditorControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Runs in two passes: first the selectable items of every list, then the captions of tab
        /// pages and labels. Each list is cleared before its items are added, so calling the method
        /// again replaces entries instead of appending duplicates.
        /// </summary>
        void PopulateEditorControls()
        {
            // res is repointed to a new resource section for each block below. sharedRes stays on
            // "ChartComponent" for captions shared across pages, so each caption's lookup depends
            // on which of the two objects it uses.
            FastReport.Utils.MyRes res = null;
            FastReport.Utils.MyRes sharedRes = new FastReport.Utils.MyRes("ChartComponent");

            // Images come from the global Res by index, and filterBox and pieExplodeValueBox are
            // given the same index, 52.
            filterBox.Image = FastReport.Utils.Res.GetImage(52);
            fontButton.Image = FastReport.Utils.Res.GetImage(59);
            pieExplodeValueBox.Image = FastReport.Utils.Res.GetImage(52);

            xValueTypeBox.Items.Clear();
            // Order matters here because OnXValueTypeChanged casts SelectedIndex directly to
            // ChartValueType: the item at index i stores the enum value i, so picking the third
            // entry (index 2) stores value 2, and inserting or moving an entry shifts the mapping
            // of every entry after it.
            xValueTypeBox.Items.AddRange(new string[] { StringLookup.Get(236555), StringLookup.Get(22897), StringLookup.Get(22884), StringLookup.Get(22836), StringLookup.Get(22860), StringLookup.Get(22847)
                                        , StringLookup.Get(22871), StringLookup.Get(22770), StringLookup.Get(25771), StringLookup.Get(25788), StringLookup.Get(178912), StringLookup.Get(236564) });
            yValueTypeBox.Items.Clear();
            // This list has the same entries as the X list except StringLookup.Get(22770), so from
            // that position on the same index names different entries in the two boxes.
            yValueTypeBox.Items.AddRange(new string[] { StringLookup.Get(236555), StringLookup.Get(22897), StringLookup.Get(22884), StringLookup.Get(22836), StringLookup.Get(22860), StringLookup.Get(22847)
                                        , StringLookup.Get(22871), StringLookup.Get(25771), StringLookup.Get(25788), StringLookup.Get(178912), StringLookup.Get(236564) });

            // Both axis-type boxes get the same two captions from one section, so a given index
            // means the same choice in either box.
            res = new FastReport.Utils.MyRes(StringLookup.Get(236593));
            xAxisTypeBox.Items.Clear();
            xAxisTypeBox.Items.AddRange(new string[] { res.Get(StringLookup.Get(236678)), res.Get(StringLookup.Get(236701)) });
            yAxisTypeBox.Items.Clear();
            yAxisTypeBox.Items.AddRange(new string[] { res.Get(StringLookup.Get(236678)), res.Get(StringLookup.Get(236701)) });

            res = new FastReport.Utils.MyRes(StringLookup.Get(236728));
            sortByBox.Items.Clear();
            // The first sort option is read from the global Res rather than from the section
            // opened just above; the other two come from that section.
            sortByBox.Items.AddRange(new string[] { FastReport.Utils.Res.Get(StringLookup.Get(217148))
                                                  , res.Get(StringLookup.Get(236833)), res.Get(StringLookup.Get(236848)) });

            res = new FastReport.Utils.MyRes(StringLookup.Get(182190));
            sortOrderBox.Items.Clear();
            sortOrderBox.Items.AddRange(new string[] { res.Get(StringLookup.Get(174294)), res.Get(StringLookup.Get(174313)) });

            res = new FastReport.Utils.MyRes(StringLookup.Get(236863));
            groupByBox.Items.Clear();
            groupByBox.Items.AddRange(new string[] { res.Get(StringLookup.Get(51614)), res.Get(StringLookup.Get(236472)), res.Get(StringLookup.Get(67508))
                                        , res.Get(StringLookup.Get(236984)), res.Get(StringLookup.Get(236995)), res.Get(StringLookup.Get(237008))
                                        , res.Get(StringLookup.Get(237019)), res.Get(StringLookup.Get(237028)), res.Get(StringLookup.Get(237039))
                                        , res.Get(StringLookup.Get(237054)), res.Get(StringLookup.Get(237069)) });

            res = new FastReport.Utils.MyRes(StringLookup.Get(202142));
            groupFunctionBox.Items.Clear();
            // Unlike the other lists this one is filled from an object array, but its elements are
            // still the strings returned by res.Get.
            groupFunctionBox.Items.AddRange(new object[] { res.Get(StringLookup.Get(202312)), res.Get(StringLookup.Get(202319)), res.Get(StringLookup.Get(202326))
                                        , res.Get(StringLookup.Get(202333)), res.Get(StringLookup.Get(4187)) });

            res = new FastReport.Utils.MyRes(StringLookup.Get(237094));
            collectBox.Items.Clear();
            collectBox.Items.AddRange(new string[] { res.Get(StringLookup.Get(51614)), res.Get(StringLookup.Get(237224)), res.Get(StringLookup.Get(237233))
                                        , res.Get(StringLookup.Get(237248)), res.Get(StringLookup.Get(237265)), res.Get(StringLookup.Get(237296))
                                        , res.Get(StringLookup.Get(237319)) });

            res = new FastReport.Utils.MyRes(StringLookup.Get(237356));
            pieExplodeBox.Items.Clear();
            pieExplodeBox.Items.AddRange(new string[] { res.Get(StringLookup.Get(51614)), res.Get(StringLookup.Get(237477))
                                        , res.Get(StringLookup.Get(237492)), res.Get(StringLookup.Get(237505)) });

            paletteBox.Items.Clear();
            // Enum.GetNames gives the enum's raw identifiers, not localized text, in the order of
            // their underlying values, so an entry's text matches the enum member name exactly.
            paletteBox.Items.AddRange(System.Enum.GetNames(typeof(System.Windows.Forms.DataVisualization.Charting.ChartColorPalette)));

            backGradientStyleBox.Items.Clear();
            backGradientStyleBox.Items.AddRange(System.Enum.GetNames(typeof(System.Windows.Forms.DataVisualization.Charting.GradientStyle)));

            backHatchStyleBox.Items.Clear();
            backHatchStyleBox.Items.AddRange(System.Enum.GetNames(typeof(System.Windows.Forms.DataVisualization.Charting.ChartHatchStyle)));

            borderDashStyleBox.Items.Clear();
            borderDashStyleBox.Items.AddRange(System.Enum.GetNames(typeof(System.Windows.Forms.DataVisualization.Charting.ChartDashStyle)));

            labelPresetBox.Items.Clear();
            labelPresetBox.Items.AddRange(new string[] { StringLookup.Get(178936), StringLookup.Get(5825), StringLookup.Get(5846)
                                        , StringLookup.Get(178921), StringLookup.Get(237522), StringLookup.Get(237531) });

            labelBorderDashStyleBox.Items.Clear();
            // Filled from the same enum as borderDashStyleBox, so the label border and the series
            // border offer identical lists in the same order.
            labelBorderDashStyleBox.Items.AddRange(System.Enum.GetNames(typeof(System.Windows.Forms.DataVisualization.Charting.ChartDashStyle)));


            markerStyleBox.Items.Clear();
            markerStyleBox.Items.AddRange(System.Enum.GetNames(typeof(System.Windows.Forms.DataVisualization.Charting.MarkerStyle)));

            // Reopens the same section key used for the axis-type captions, this time to caption
            // the general page and its data labels.
            res = new FastReport.Utils.MyRes(StringLookup.Get(236593));
            pgGeneral.Text = res.Get("");
            nameLabel.Text = res.Get(StringLookup.Get(2129));
            filterLabel.Text = res.Get(StringLookup.Get(236472));
            colorColumnLabel.Text = res.Get(StringLookup.Get(52605));
            xValueLabel.Text = res.Get(StringLookup.Get(30502));
            yValue1Label.Text = res.Get(StringLookup.Get(237552));
            yValue2Label.Text = res.Get(StringLookup.Get(237573));
            yValue3Label.Text = res.Get(StringLookup.Get(237594));
            yValue4Label.Text = res.Get(StringLookup.Get(237613));

            res = new FastReport.Utils.MyRes(StringLookup.Get(237632));
            pgAppearance.Text = res.Get("");

            // Same section key as the sort-by list above, so the data-processing captions and
            // those list items come from one section.
            res = new FastReport.Utils.MyRes(StringLookup.Get(236728));
            pgDataProcessing.Text = res.Get("");
            sortByLabel.Text = res.Get(StringLookup.Get(174268));
            sortOrderLabel.Text = res.Get(StringLookup.Get(209189));
            groupByLabel.Text = res.Get(StringLookup.Get(236239));
            groupIntervalLabel.Text = res.Get(StringLookup.Get(236254));
            groupFunctionLabel.Text = res.Get(StringLookup.Get(236281));
            collectLabel.Text = res.Get(StringLookup.Get(237721));
            collectValueLabel.Text = res.Get(StringLookup.Get(31045));
            collectedItemTextLabel.Text = res.Get(StringLookup.Get(237744));
            collectedItemColorLabel.Text = res.Get(StringLookup.Get(237771));
            pieExplodeLabel.Text = res.Get(StringLookup.Get(237800));
            pieExplodeValueLabel.Text = res.Get(StringLookup.Get(31045));
            // The group line's caption is taken from the global Res instead of the section res
            // currently points to.
            groupLine.Text = FastReport.Utils.Res.Get(StringLookup.Get(233678));

            res = new FastReport.Utils.MyRes(StringLookup.Get(237815));
            pgColors.Text = res.Get("");
            paletteLabel.Text = res.Get(StringLookup.Get(53850));
            // colorColumnLabel above reads key 52605 from the general section, while this label
            // reads the same key from sharedRes, so the two captions can differ even though the
            // key is the same.
            colorLabel.Text = sharedRes.Get(StringLookup.Get(52605));
            backSecondaryColorLabel.Text = sharedRes.Get(StringLookup.Get(219180));
            backGradientStyleLabel.Text = sharedRes.Get(StringLookup.Get(219209));
            backHatchStyleLabel.Text = sharedRes.Get(StringLookup.Get(219226));
            borderColorLabel.Text = sharedRes.Get(StringLookup.Get(52281));
            borderDashStyleLabel.Text = sharedRes.Get(StringLookup.Get(52304));
            borderWidthLabel.Text = sharedRes.Get(StringLookup.Get(52327));
            shadowColorLabel.Text = sharedRes.Get(StringLookup.Get(219361));
            shadowOffsetLabel.Text = sharedRes.Get(StringLookup.Get(219384));

            res = new FastReport.Utils.MyRes(StringLookup.Get(237912));
            pgLabels.Text = res.Get("");
            labelPresetLabel.Text = res.Get(StringLookup.Get(238001));
            labelTextLabel.Text = res.Get(StringLookup.Get(238020));
            // From here on the label page mixes sources: the first two captions come from its own
            // section, and the format, font, color and border captions come from sharedRes.
            labelFormatLabel.Text = sharedRes.Get(StringLookup.Get(31217));
            fontLabel.Text = sharedRes.Get(StringLookup.Get(14988));
            labelForeColorLabel.Text = sharedRes.Get(StringLookup.Get(62361));
            labelBackColorLabel.Text = sharedRes.Get(StringLookup.Get(62342));
            labelBorderColorLabel.Text = sharedRes.Get(StringLookup.Get(52281));
            labelBorderDashStyleLabel.Text = sharedRes.Get(StringLookup.Get(52304));
            labelBorderWidthLabel.Text = sharedRes.Get(StringLookup.Get(52327));

            res = new FastReport.Utils.MyRes(StringLookup.Get(238035));
            pgMarkers.Text = res.Get("");
            markerStyleLabel.Text = res.Get(StringLookup.Get(2457));
            markerSizeLabel.Text = res.Get(StringLookup.Get(31538));
            markerStepLabel.Text = res.Get(StringLookup.Get(238126));
            // The marker color caption uses the marker section with key 52605, while the marker
            // border captions below fall back to sharedRes.
            markerColorLabel.Text = res.Get(StringLookup.Get(52605));
            markerBorderColorLabel.Text = sharedRes.Get(StringLookup.Get(52281));
            markerBorderWidthLabel.Text = sharedRes.Get(StringLookup.Get(52327));
        }

        /// <summary>
        /// The name goes to PlotSeries, while the data bindings in the handlers below go to
        /// EditedSeries, so these handlers update two different objects.
        /// </summary>
        void OnNameTextChanged(object sender, System.EventArgs e)
        {
            PlotSeries.Name = nameTextBox.Text;
            RefreshChart();
        }

        void OnXValueTextChanged(object sender, System.EventArgs e)
        {
            // The text is stored as typed, with no parsing or checking here; RefreshChart runs on
            // every change, so the preview follows each keystroke.
            EditedSeries.XValue = xValueBox.Text;
            RefreshChart();
        }

        void OnYValue1TextChanged(object sender, System.EventArgs e)
        {
            EditedSeries.YValue1 = yValue1Box.Text;
            RefreshChart();
        }

        void OnYValue2TextChanged(object sender, System.EventArgs e)
        {
            EditedSeries.YValue2 = yValue2Box.Text;
            RefreshChart();
        }

        void OnYValue3TextChanged(object sender, System.EventArgs e)
        {
            EditedSeries.YValue3 = yValue3Box.Text;
            RefreshChart();
        }

        void OnYValue4TextChanged(object sender, System.EventArgs e)
        {
            EditedSeries.YValue4 = yValue4Box.Text;
            RefreshChart();
        }

        void OnColorTextChanged(object sender, System.EventArgs e)
        {
            // This stores the text of colorColumnBox, not a color value, in EditedSeries.Color.
            EditedSeries.Color = colorColumnBox.Text;
            RefreshChart();
        }

        void OnFilterTextChanged(object sender, System.EventArgs e)
        {
            EditedSeries.Filter = filterBox.Text;
            RefreshChart();
        }

        void OnFilterEditClick(object sender, System.EventArgs e)
        {
            // The handler only sets filterBox.Text. In WinForms that raises the box's TextChanged
            // event when the text actually differs, so the result reaches EditedSeries through
            // whatever handler is attached to that event.
            filterBox.Text = FastReport.Utils.Editors.EditExpression(ReportSource, filterBox.Text);
        }

        void OnXValueTypeChanged(object sender, System.EventArgs e)
        {
            // While suppressEvents is true, selection changes neither write to PlotSeries nor
            // refresh the chart, so the box's selection can be set from the series without writing
            // it straight back.
            if (suppressEvents)
                return;
            // The list index becomes the enum value with no lookup in between, so this relies on
            // the item order set in PopulateEditorControls; XValueType is stored on PlotSeries,
            // not on EditedSeries.
            PlotSeries.XValueType = (System.Windows.Forms.DataVisualization.Charting.ChartValueType)xValueTypeBox.SelectedIndex;
            RefreshChart();
        }
    }
}
