/*
 * Fills the chart editor's list controls with fixed item sets and sets the images and captions of
 * its tabs, group boxes, labels, checkboxes and buttons. Lists backed by an enum get its raw
 * member names from Enum.GetNames. The other lists and all captions get text by key, through one
 * of two MyRes lookups or, for the three hints, the static Res. res is built once and kept for
 * captions shared across pages, while sectionRes is rebuilt before each block, so where each
 * assignment falls decides which category a caption reads from. Every list is cleared before it is
 * filled, so running PopulateControls again replaces entries rather than adding to them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using FastReport.Utils;
using FastReport.Data;
using FastReport.DevComponents.DotNetBar;
using App.Export.Excel;

namespace FastReport.MSChart
{
    internal partial class ChartEditorControl : UserControl
    {
        /// <summary>
        /// Sets every image, list and caption in one pass with no branches or loops, so every
        /// control touched here ends with exactly the values written below. The only order that
        /// matters is where each sectionRes assignment falls relative to the lines that read it.
        /// tabTitle, tabXAxis, fontTextBox, fontButton and titleFontButton all receive the image at
        /// the same Res.GetImage index, while dataPage gets a different one.
        /// </summary>
        private void PopulateControls()
        {
            // Rebound to a new MyRes before each block of captions. Every sectionRes.Get reads from the
            // nearest assignment above it, so moving a line across an assignment changes which
            // category its text comes from.
            MyRes sectionRes = null;
            // res is never rebound, so every res.Get below looks its key up under this single
            // category. Several blocks pass res the same run of keys: the strip-line labels, the
            // legend and chart title back and border labels, and the captions from chkYAutoScale
            // to btYFont. Those controls therefore share text, and changing what res returns for
            // one of those keys changes all of them together. A key read through res in one place
            // and through sectionRes in another can give different text.
            MyRes res = new MyRes(StringLookup.Get(218525));
            // 
            // dataPage
            // 
            dataPage.Image = Res.GetImage(52);

            //
            // tabTitle
            //
            tabTitle.Image = Res.GetImage(59);

            //
            // tabXAxis
            //
            tabXAxis.Image = Res.GetImage(59);

            //
            // fontTextBox
            //
            fontTextBox.Image = Res.GetImage(59);

            //
            // fontButton
            //
            fontButton.Image = Res.GetImage(59);

            //
            // titleFontButton
            //
            titleFontButton.Image = Res.GetImage(59);

            //
            // comboBoxSortOrder
            //
            sectionRes = new MyRes(StringLookup.Get(182190));
            // Clearing first keeps a repeated call from appending a second copy of the entries.
            // The three captions are added in key order, so their indexes 0, 1 and 2 follow the
            // order of the keys below, and reordering the keys reorders the choices.
            comboBoxSortOrder.Items.Clear();
            // All three entries are read under the category created just above. No later
            // reassignment of sectionRes affects them, because the strings are fetched and stored
            // in the list at this point.
            comboBoxSortOrder.Items.AddRange(new object[] {
                                                  sectionRes.Get(StringLookup.Get(182252)),
                                                  sectionRes.Get(StringLookup.Get(174294)),
                                                  sectionRes.Get(StringLookup.Get(174313))});
            //
            // cbBackGradientStyle
            //
            cbBackGradientStyle.Items.Clear();
            // Items are plain GradientStyle member names, not text from res or sectionRes, so this
            // list is not looked up under any category. The same enum fills
            // cbAreaBackGradientStyle, backGradientStyleCombo, backGradientStyleBox and
            // titleBackGradientStyleBox, five lists in all with identical entries.
            cbBackGradientStyle.Items.AddRange(Enum.GetNames(typeof(GradientStyle)));
            //
            // cbBackHatchStyle
            //
            cbBackHatchStyle.Items.Clear();
            // Enum.GetNames returns names ordered by the constants' values, so index i holds the
            // i-th ChartHatchStyle name in that order. Because each item is exactly a member name,
            // a chosen item's text can be turned back into the enum value with Enum.Parse.
            cbBackHatchStyle.Items.AddRange(Enum.GetNames(typeof(ChartHatchStyle)));
            //
            // cbBorderSkinStyle
            //
            cbBorderSkinStyle.Items.Clear();
            // BorderSkinStyle fills only this list.
            cbBorderSkinStyle.Items.AddRange(Enum.GetNames(typeof(BorderSkinStyle)));
            //
            // cbBorderStyle
            //
            cbBorderStyle.Items.Clear();
            // ChartDashStyle fills eight lists: this one, cbAreaBorderStyle, cbAxisStyle,
            // gridLineDashStyleCombo, tickMarkLineDashStyleCombo, borderDashStyleCombo,
            // borderDashStyleBox and titleBorderDashStyleBox. Their entries and indexes match one
            // for one.
            cbBorderStyle.Items.AddRange(Enum.GetNames(typeof(ChartDashStyle)));
            //
            // cbPalette
            //
            cbPalette.Items.Clear();
            // ChartColorPalette fills only this list.
            cbPalette.Items.AddRange(Enum.GetNames(typeof(ChartColorPalette)));
            //
            // lbAreas
            //
            lbAreas.Items.Clear();
            // Eight fixed strings are taken straight from StringLookup.Get with no MyRes lookup,
            // so unlike the captioned combo boxes these entries depend on neither res nor any
            // sectionRes category. Their order sets indexes 0 through 7.
            lbAreas.Items.AddRange(new object[] {StringLookup.Get(178936), 
                                                 StringLookup.Get(218574), 
                                                 StringLookup.Get(218583), 
                                                 StringLookup.Get(218592), 
                                                 StringLookup.Get(218603), 
                                                 StringLookup.Get(218612), 
                                                 StringLookup.Get(218621), 
                                                 StringLookup.Get(51872)});
            //
            // cbAreaBackGradientStyle
            //
            cbAreaBackGradientStyle.Items.Clear();
            // Gets the same entries, in the same order, as cbBackGradientStyle, since both are
            // filled from GradientStyle.
            cbAreaBackGradientStyle.Items.AddRange(Enum.GetNames(typeof(GradientStyle)));
            //
            // cbAreaBackHatchStyle
            //
            cbAreaBackHatchStyle.Items.Clear();
            // Matches cbBackHatchStyle item for item, since both come from ChartHatchStyle.
            cbAreaBackHatchStyle.Items.AddRange(Enum.GetNames(typeof(ChartHatchStyle)));
            //
            // cbAreaBorderStyle
            //
            cbAreaBorderStyle.Items.Clear();
            // Shares its ChartDashStyle entries with cbBorderStyle and the six other dash-style
            // lists.
            cbAreaBorderStyle.Items.AddRange(Enum.GetNames(typeof(ChartDashStyle)));
            //
            // cbAreaLightStyle
            //
            cbAreaLightStyle.Items.Clear();
            // LightStyle fills only this list.
            cbAreaLightStyle.Items.AddRange(Enum.GetNames(typeof(LightStyle)));
            //
            // cbAxisIntervalType
            //
            cbAxisIntervalType.Items.Clear();
            // DateTimeIntervalType is a different enum from the IntervalType used by
            // intervalTypeCombo and its two companions, so this list's names and count differ from
            // theirs.
            cbAxisIntervalType.Items.AddRange(Enum.GetNames(typeof(DateTimeIntervalType)));
            //
            // cbAxisStyle
            //
            cbAxisStyle.Items.Clear();
            // cbAxisStyle is filled with ChartDashStyle names, the same set as cbBorderStyle.
            cbAxisStyle.Items.AddRange(Enum.GetNames(typeof(ChartDashStyle)));
            //
            // labelMarkCombo
            //
            labelMarkCombo.Items.Clear();
            // LabelMarkStyle fills only this list.
            labelMarkCombo.Items.AddRange(Enum.GetNames(typeof(LabelMarkStyle)));
            //
            // comboBoxGrid
            //
            sectionRes = new MyRes(StringLookup.Get(218632));

            // sectionRes here is the category created just above. comboBoxTickMark below reuses it with the
            // same two keys, so both lists show the same entries. A new assignment to sectionRes between
            // the two would change only the second list.
            comboBoxGrid.Items.Clear();
            // Two entries at indexes 0 and 1, in the order of the two keys.
            comboBoxGrid.Items.AddRange(new object[] {
                                                      sectionRes.Get(StringLookup.Get(218715)),
                                                      sectionRes.Get(StringLookup.Get(218726))});
            //
            // comboBoxTickMark
            //
            comboBoxTickMark.Items.Clear();
            // Because the entries and their order match comboBoxGrid's, index 0 or 1 names the
            // same choice in both lists.
            comboBoxTickMark.Items.AddRange(new object[] {
                                                                         sectionRes.Get(StringLookup.Get(218715)),
                                                                         sectionRes.Get(StringLookup.Get(218726))});
            //
            // gridLineDashStyleCombo
            //
            gridLineDashStyleCombo.Items.Clear();
            // Grid line dash styles use the shared ChartDashStyle set.
            gridLineDashStyleCombo.Items.AddRange(Enum.GetNames(typeof(ChartDashStyle)));
            //
            // tickMarkStyleCombo
            //
            tickMarkStyleCombo.Items.Clear();
            // TickMarkStyle fills only this list.
            tickMarkStyleCombo.Items.AddRange(Enum.GetNames(typeof(TickMarkStyle)));
            //
            // tickMarkLineDashStyleCombo
            //
            tickMarkLineDashStyleCombo.Items.Clear();
            // Tick mark line dash styles, again the shared ChartDashStyle set.
            tickMarkLineDashStyleCombo.Items.AddRange(Enum.GetNames(typeof(ChartDashStyle)));
            //
            // intervalOffsetTypeCombo
            //
            intervalOffsetTypeCombo.Items.Clear();
            // IntervalType fills this list, stripWidthTypeCombo and intervalTypeCombo, three lists
            // with identical entries.
            intervalOffsetTypeCombo.Items.AddRange(Enum.GetNames(typeof(IntervalType)));
            //
            // stripWidthTypeCombo
            //
            stripWidthTypeCombo.Items.Clear();
            // Same IntervalType names as intervalOffsetTypeCombo, so indexes line up between the
            // two lists.
            stripWidthTypeCombo.Items.AddRange(Enum.GetNames(typeof(IntervalType)));
            //
            // intervalTypeCombo
            //
            intervalTypeCombo.Items.Clear();
            // Third list filled from IntervalType.
            intervalTypeCombo.Items.AddRange(Enum.GetNames(typeof(IntervalType)));
            //
            // backGradientStyleCombo
            //
            backGradientStyleCombo.Items.Clear();
            // Starts a run of background and border lists (gradient, hatch, dash) that
            // backGradientStyleBox, backHatchStyleBox and borderDashStyleBox later repeat with the
            // same enums.
            backGradientStyleCombo.Items.AddRange(Enum.GetNames(typeof(GradientStyle)));
            //
            // backHatchStyleCombo
            //
            backHatchStyleCombo.Items.Clear();
            // Same ChartHatchStyle names as cbBackHatchStyle and cbAreaBackHatchStyle.
            backHatchStyleCombo.Items.AddRange(Enum.GetNames(typeof(ChartHatchStyle)));
            //
            // borderDashStyleCombo
            //
            borderDashStyleCombo.Items.Clear();
            // Another ChartDashStyle list.
            borderDashStyleCombo.Items.AddRange(Enum.GetNames(typeof(ChartDashStyle)));
            //
            // textOrientationCombo
            //
            textOrientationCombo.Items.Clear();
            // TextOrientation also fills titleOrientationBox, so these two lists match.
            textOrientationCombo.Items.AddRange(Enum.GetNames(typeof(TextOrientation)));
            //
            // textAlignmentCombo
            //
            textAlignmentCombo.Items.Clear();
            // StringAlignment from System.Drawing has three members, Near, Center and Far, so this
            // list gets three items.
            textAlignmentCombo.Items.AddRange(Enum.GetNames(typeof(StringAlignment)));
            //
            // textLineAlignmentCombo
            //
            textLineAlignmentCombo.Items.Clear();
            // Filled from the same enum as textAlignmentCombo, so both alignment lists hold the
            // same three names in the same order.
            textLineAlignmentCombo.Items.AddRange(Enum.GetNames(typeof(StringAlignment)));

            // New category for the legendStyleCombo entries. The enum-filled lists that follow do
            // not read sectionRes, so only its three items depend on this assignment.
            sectionRes = new MyRes(StringLookup.Get(218737));
            //
            // legendStyleCombo
            //
            legendStyleCombo.Items.Clear();
            // Three entries whose indexes 0, 1 and 2 follow the order of the keys below, all read
            // under the category assigned just above.
            legendStyleCombo.Items.AddRange(new object[] {
                                                                        sectionRes.Get(StringLookup.Get(218824)),
                                                                        sectionRes.Get(StringLookup.Get(218847)),
                                                                        sectionRes.Get(StringLookup.Get(218864))});
            //
            // backGradientStyleBox
            //
            backGradientStyleBox.Items.Clear();
            // Repeats backGradientStyleCombo's GradientStyle entries for this Box control.
            backGradientStyleBox.Items.AddRange(Enum.GetNames(typeof(GradientStyle)));
            //
            // backHatchStyleBox
            //
            backHatchStyleBox.Items.Clear();
            // Repeats the ChartHatchStyle entries of backHatchStyleCombo.
            backHatchStyleBox.Items.AddRange(Enum.GetNames(typeof(ChartHatchStyle)));
            //
            // borderDashStyleBox
            //
            borderDashStyleBox.Items.Clear();
            // Repeats the ChartDashStyle entries of borderDashStyleCombo.
            borderDashStyleBox.Items.AddRange(Enum.GetNames(typeof(ChartDashStyle)));
            //
            // titleOrientationBox
            //
            titleOrientationBox.Items.Clear();
            // Same TextOrientation names as textOrientationCombo.
            titleOrientationBox.Items.AddRange(Enum.GetNames(typeof(TextOrientation)));
            //
            // titleTextStyleBox
            //
            titleTextStyleBox.Items.Clear();
            // TextStyle fills only this list.
            titleTextStyleBox.Items.AddRange(Enum.GetNames(typeof(TextStyle)));
            //
            // titleBackGradientStyleBox
            //
            titleBackGradientStyleBox.Items.Clear();
            // Title background gradient list, again the five-way shared GradientStyle set.
            titleBackGradientStyleBox.Items.AddRange(Enum.GetNames(typeof(GradientStyle)));
            //
            // titleBackHatchStyleBox
            //
            titleBackHatchStyleBox.Items.Clear();
            // Title background hatch list, the shared ChartHatchStyle set.
            titleBackHatchStyleBox.Items.AddRange(Enum.GetNames(typeof(ChartHatchStyle)));
            //
            // titleBorderDashStyleBox
            //
            titleBorderDashStyleBox.Items.Clear();
            // Last enum-filled list. Every list after this point is captioned text, not enum
            // names.
            titleBorderDashStyleBox.Items.AddRange(Enum.GetNames(typeof(ChartDashStyle)));

            // All eight captions in the title block, from gbHorAlignment to btTitleTextColor, read
            // under this category. None of them uses res.
            sectionRes = new MyRes(StringLookup.Get(218885));
            //
            // gbHorAlignment
            //
            gbHorAlignment.Text = sectionRes.Get("");
            //
            // gbVertAlignment
            //
            gbVertAlignment.Text = sectionRes.Get(StringLookup.Get(30432));
            //
            // chkTitleAutoScale
            //
            chkTitleAutoScale.Text = sectionRes.Get(StringLookup.Get(30502));
            //
            // btTitleBackColor
            //
            btTitleBackColor.Text = sectionRes.Get(StringLookup.Get(218968));
            //
            // btTitleBackSecondaryColor
            //
            btTitleBackSecondaryColor.Text = sectionRes.Get(StringLookup.Get(10732));
            //
            // btTitleBorderColor
            //
            btTitleBorderColor.Text = sectionRes.Get(StringLookup.Get(218989));
            //
            // lTitleText
            //
            lTitleText.Text = sectionRes.Get(StringLookup.Get(219012));
            //
            // btTitleTextColor
            //
            btTitleTextColor.Text = sectionRes.Get(StringLookup.Get(219033));

            // In this block, gbXHorAlignment, gbXVertAlignment, chkXAutoScale, btXBackColor,
            // btXBackSecondaryColor and gbXBorder read from sectionRes. The remaining captions read from
            // res. Which category applies depends on the variable used on each line, not on the
            // block it sits in.
            sectionRes = new MyRes(StringLookup.Get(219058));
            //
            // gbXHorAlignment
            //
            gbXHorAlignment.Text = sectionRes.Get("");
            //
            // gbXVertAlignment
            //
            gbXVertAlignment.Text = sectionRes.Get(StringLookup.Get(70633));
            //
            // chkXAutoScale
            //
            chkXAutoScale.Text = sectionRes.Get(StringLookup.Get(56007));
            //
            // btXBackColor
            //
            btXBackColor.Text = sectionRes.Get(StringLookup.Get(59875));
            //
            // btXBackSecondaryColor
            //
            btXBackSecondaryColor.Text = sectionRes.Get(StringLookup.Get(219153));
            //
            // btXBorderColor
            //
            btXBorderColor.Text = res.Get(StringLookup.Get(62342));
            //
            // lXText
            //
            lXText.Text = res.Get(StringLookup.Get(219180));
            //
            // btXTextColor
            //
            btXTextColor.Text = res.Get(StringLookup.Get(219209));
            //
            // btXFont
            //
            btXFont.Text = res.Get(StringLookup.Get(219226));
            //
            // gbXBorder
            //
            gbXBorder.Text = sectionRes.Get(StringLookup.Get(219247));
            //
            // lXBorderColor
            //
            lXBorderColor.Text = res.Get(StringLookup.Get(52281));
            //
            // lXBorderDashStyle
            //
            lXBorderDashStyle.Text = res.Get(StringLookup.Get(52304));
            //
            // lXBorderWidth
            //
            lXBorderWidth.Text = res.Get(StringLookup.Get(52327));

            // Only the two group boxes here read from sectionRes. Every other caption in this block
            // comes from res.
            sectionRes = new MyRes(StringLookup.Get(219268));
            //
            // gbYHorAlignment
            //
            gbYHorAlignment.Text = sectionRes.Get("");
            //
            // gbYVertAlignment
            //
            gbYVertAlignment.Text = sectionRes.Get(StringLookup.Get(51746));
            //
            // chkYAutoScale
            //
            chkYAutoScale.Text = res.Get(StringLookup.Get(62342));
            //
            // btYBackColor
            //
            btYBackColor.Text = res.Get(StringLookup.Get(219180));
            //
            // btYBackSecondaryColor
            //
            btYBackSecondaryColor.Text = res.Get(StringLookup.Get(219209));
            //
            // btYBorderColor
            //
            btYBorderColor.Text = res.Get(StringLookup.Get(219226));
            //
            // lYText
            //
            lYText.Text = res.Get(StringLookup.Get(52281));
            //
            // btYTextColor
            //
            btYTextColor.Text = res.Get(StringLookup.Get(52304));
            //
            // btYFont
            //
            btYFont.Text = res.Get(StringLookup.Get(52327));
            //
            // lYShadowColor
            //
            lYShadowColor.Text = res.Get(StringLookup.Get(219361));
            //
            // lYShadowOffset
            //
            lYShadowOffset.Text = res.Get(StringLookup.Get(219384));

            // Every caption in the X2 block reads from sectionRes.
            sectionRes = new MyRes(StringLookup.Get(219409));
            //
            // gbX2HorAlignment
            //
            gbX2HorAlignment.Text = sectionRes.Get("");
            //
            // gbX2VertAlignment
            //
            gbX2VertAlignment.Text = sectionRes.Get(StringLookup.Get(219496));
            //
            // chkX2AutoScale
            //
            chkX2AutoScale.Text = sectionRes.Get(StringLookup.Get(219509));
            //
            // btX2BackColor
            //
            btX2BackColor.Text = sectionRes.Get(StringLookup.Get(219528));
            //
            // btX2BackSecondaryColor
            //
            btX2BackSecondaryColor.Text = sectionRes.Get(StringLookup.Get(53114));
            //
            // btX2BorderColor
            //
            btX2BorderColor.Text = sectionRes.Get(StringLookup.Get(219547));
            //
            // lX2Text
            //
            lX2Text.Text = sectionRes.Get(StringLookup.Get(219566));
            //
            // btX2TextColor
            //
            btX2TextColor.Text = sectionRes.Get(StringLookup.Get(219585));
            //
            // btX2Font
            //
            btX2Font.Text = sectionRes.Get(StringLookup.Get(219606));

            // Same category string as the one used for comboBoxGrid. A fresh MyRes is built
            // from it rather than reusing that earlier instance.
            sectionRes = new MyRes(StringLookup.Get(218632));
            //
            // axesPage
            //
            axesPage.Text = sectionRes.Get("");
            //
            // lAxesType
            //
            lAxesType.Text = sectionRes.Get(StringLookup.Get(53065));
            //
            // lAxesPrimary
            //
            lAxesPrimary.Text = sectionRes.Get(StringLookup.Get(219637));
            //
            // lAxesSecondary
            //
            lAxesSecondary.Text = sectionRes.Get(StringLookup.Get(219656));

            // gbAxis, gbAxisTitle, gbGrid, gbTickMarks and gbScaleBreak each pass the same key to
            // sectionRes.Get for their enabled checkbox. sectionRes is rebound for each block, so that
            // checkbox's text can differ from block to block. The line color, dash style and width
            // captions, however, read through res.
            sectionRes = new MyRes(StringLookup.Get(219687));
            //
            // gbAxis
            //
            gbAxis.Text = sectionRes.Get("");
            //
            // chkAxisVisible
            //
            chkAxisVisible.Text = sectionRes.Get(StringLookup.Get(31067));
            //
            // lAxisTitle
            //
            lAxisTitle.Text = sectionRes.Get(StringLookup.Get(219786));
            //
            // lAxisMinimum
            //
            lAxisMinimum.Text = sectionRes.Get(StringLookup.Get(219813));
            //
            // lAxisMaximum
            //
            lAxisMaximum.Text = sectionRes.Get(StringLookup.Get(219836));
            //
            // lAxisInterval
            //
            lAxisInterval.Text = sectionRes.Get(StringLookup.Get(219853));
            //
            // lAxisLineColor
            //
            lAxisLineColor.Text = res.Get(StringLookup.Get(56517));
            //
            // lAxisLineDashStyle
            //
            lAxisLineDashStyle.Text = res.Get(StringLookup.Get(219870));
            //
            // lAxisLineWidth
            //
            lAxisLineWidth.Text = res.Get(StringLookup.Get(219889));
            //
            // chkAxisLog
            //
            chkAxisLog.Text = sectionRes.Get(StringLookup.Get(53044));
            //
            // chkAxisReversed
            //
            chkAxisReversed.Text = sectionRes.Get(StringLookup.Get(219908));

            // The enabled checkbox and the alignment label read under this category. The text,
            // font and fore color labels go through res. The font and fore color keys are the ones
            // the axis labels, label style, strip text, legend and chart title blocks also pass to
            // res, so those captions share text.
            sectionRes = new MyRes(StringLookup.Get(219939));
            //
            // gbAxisTitle
            //
            gbAxisTitle.Text = sectionRes.Get("");
            //
            // chkAxisTitleEnabled
            //
            chkAxisTitleEnabled.Text = sectionRes.Get(StringLookup.Get(31067));
            //
            // lAxisTitleText
            //
            lAxisTitleText.Text = res.Get(StringLookup.Get(31217));
            //
            // lAxisTitleFont
            //
            lAxisTitleFont.Text = res.Get(StringLookup.Get(14988));
            //
            // lAxisTitleForeColor
            //
            lAxisTitleForeColor.Text = res.Get(StringLookup.Get(62361));
            //
            // lAxisTitleAlignment
            //
            lAxisTitleAlignment.Text = sectionRes.Get(StringLookup.Get(10704));

            // Only the group box caption reads under this category. The text, font and fore color
            // labels pass res the same three keys as gbStripText, so the two groups show identical
            // label text.
            sectionRes = new MyRes(StringLookup.Get(220036));
            //
            // gbAxisLabels
            //
            gbAxisLabels.Text = sectionRes.Get("");
            //
            // lAxisLabelsText
            //
            lAxisLabelsText.Text = res.Get(StringLookup.Get(10774));
            //
            // lAxisLabelsFont
            //
            lAxisLabelsFont.Text = res.Get(StringLookup.Get(14988));
            //
            // lAxisLabelsForeColor
            //
            lAxisLabelsForeColor.Text = res.Get(StringLookup.Get(62361));

            // lLabelStyleFormat passes the same key to sectionRes that lScaleViewPosition does
            // later, but under a different category, so the two labels can differ. The text and
            // fore color labels instead read through res with keys shared by other groups.
            sectionRes = new MyRes(StringLookup.Get(220131));
            //
            // gbLabelStyle
            //
            gbLabelStyle.Text = sectionRes.Get("");
            //
            // lLabelStyleText
            //
            lLabelStyleText.Text = res.Get(StringLookup.Get(10774));
            //
            // lLabelStyleFormat
            //
            lLabelStyleFormat.Text = sectionRes.Get(StringLookup.Get(178043));
            //
            // lLabelStyleAngle
            //
            lLabelStyleAngle.Text = sectionRes.Get(StringLookup.Get(177958));
            //
            // chkLabelStyleStaggered
            //
            chkLabelStyleStaggered.Text = sectionRes.Get(StringLookup.Get(52193));
            //
            // lLabelStyleForeColor
            //
            lLabelStyleForeColor.Text = res.Get(StringLookup.Get(62361));
            //
            // lLabelStyleInterval
            //
            lLabelStyleInterval.Text = sectionRes.Get(StringLookup.Get(220240));
            //
            // lLabelStyleIntervalOffset
            //
            lLabelStyleIntervalOffset.Text = sectionRes.Get(StringLookup.Get(220259));

            // The interval label and the enabled checkbox read under this category. The line
            // color, dash style and width labels pass res the same three keys as the axis and tick
            // marks groups, so all three groups label their line settings identically.
            sectionRes = new MyRes(StringLookup.Get(220278));
            //
            // gbGrid
            //
            gbGrid.Text = sectionRes.Get("");
            //
            // lGridInterval
            //
            lGridInterval.Text = sectionRes.Get(StringLookup.Get(220371));
            //
            // chkGridEnabled
            //
            chkGridEnabled.Text = sectionRes.Get(StringLookup.Get(31067));
            //
            // lGridLineColor
            //
            lGridLineColor.Text = res.Get(StringLookup.Get(56517));
            //
            // lGridLineDashStyle
            //
            lGridLineDashStyle.Text = res.Get(StringLookup.Get(219870));
            //
            // lGridLineWidth
            //
            lGridLineWidth.Text = res.Get(StringLookup.Get(219889));

            // Five captions here read under this category: the group box, style, enabled checkbox,
            // size and interval. The three line captions reuse res keys shared with the axis and
            // grid groups.
            sectionRes = new MyRes(StringLookup.Get(220388));
            //
            // gbTickMarks
            //
            gbTickMarks.Text = sectionRes.Get("");
            //
            // lTickMarksStyle
            //
            lTickMarksStyle.Text = sectionRes.Get(StringLookup.Get(220483));
            //
            // tickMarksEnabledCheckBox
            //
            tickMarksEnabledCheckBox.Text = sectionRes.Get(StringLookup.Get(31067));
            //
            // lTickMarksSize
            //
            lTickMarksSize.Text = sectionRes.Get(StringLookup.Get(220494));
            //
            // lTickMarksInterval
            //
            lTickMarksInterval.Text = sectionRes.Get(StringLookup.Get(220513));
            //
            // lTickMarksLineColor
            //
            lTickMarksLineColor.Text = res.Get(StringLookup.Get(56517));
            //
            // lTickMarksLineDashStyle
            //
            lTickMarksLineDashStyle.Text = res.Get(StringLookup.Get(219870));
            //
            // lTickMarksLineWidth
            //
            lTickMarksLineWidth.Text = res.Get(StringLookup.Get(219889));
            //
            // lTickMarksHint
            //
            lTickMarksHint.Text = Res.Get(StringLookup.Get(220530));

            // lTickMarksHint, just above, reads through the static Res rather than through a
            // MyRes. The legend and chart title hints do the same, so hints draw on neither res
            // nor sectionRes.
            sectionRes = new MyRes(StringLookup.Get(220627));
            //
            // gbScaleView
            //
            gbScaleView.Text = sectionRes.Get("");
            //
            // lScaleViewPosition
            //
            lScaleViewPosition.Text = sectionRes.Get(StringLookup.Get(178043));
            //
            // lScaleViewSize
            //
            lScaleViewSize.Text = sectionRes.Get(StringLookup.Get(2205));
            //
            // lScaleViewSizeType
            //
            lScaleViewSizeType.Text = sectionRes.Get(StringLookup.Get(219853));

            // Every label in the strip-line group except the group box caption reads through res.
            // Its seven keys, in order, match the back and border labels of the legend and chart
            // title pages, so those groups share these captions.
            sectionRes = new MyRes(StringLookup.Get(220742));
            //
            // gbStripLines
            //
            gbStripLines.Text = sectionRes.Get("");
            //
            // lStripBackColor
            //
            lStripBackColor.Text = res.Get(StringLookup.Get(62342));
            //
            // lStripBackGradientStyle
            //
            lStripBackGradientStyle.Text = res.Get(StringLookup.Get(219180));
            //
            // lStripBackHatchStyle
            //
            lStripBackHatchStyle.Text = res.Get(StringLookup.Get(219209));
            //
            // lStripBackSecondaryColor
            //
            lStripBackSecondaryColor.Text = res.Get(StringLookup.Get(219226));
            //
            // lStripBorderColor
            //
            lStripBorderColor.Text = res.Get(StringLookup.Get(52281));
            //
            // lStripBorderDashStyle
            //
            lStripBorderDashStyle.Text = res.Get(StringLookup.Get(52304));
            //
            // lStripBorderWidth
            //
            lStripBorderWidth.Text = res.Get(StringLookup.Get(52327));

            // lStripWidth passes sectionRes the same key that lChartTitleWidth uses later under
            // another category, so the two width labels share a key but not a category. The text,
            // font and fore color labels go through res with the keys used by gbAxisLabels.
            sectionRes = new MyRes(StringLookup.Get(220861));
            //
            // gbStripText
            //
            gbStripText.Text = sectionRes.Get("");
            //
            // lStripText
            //
            lStripText.Text = res.Get(StringLookup.Get(10774));
            //
            // lStripFont
            //
            lStripFont.Text = res.Get(StringLookup.Get(14988));
            //
            // lStripForeColor
            //
            lStripForeColor.Text = res.Get(StringLookup.Get(62361));
            //
            // lStripInterval
            //
            lStripInterval.Text = sectionRes.Get(StringLookup.Get(220968));
            //
            // lStripIntervalOffset
            //
            lStripIntervalOffset.Text = sectionRes.Get(StringLookup.Get(52555));
            //
            // lStripWidth
            //
            lStripWidth.Text = sectionRes.Get(StringLookup.Get(220999));

            // Same category string as the legendStyleCombo block. The keys here are looked up
            // under it.
            sectionRes = new MyRes(StringLookup.Get(218737));
            //
            // gbScaleBreak
            //
            gbScaleBreak.Text = sectionRes.Get("");
            //
            // chkScaleBreakEnabled
            //
            chkScaleBreakEnabled.Text = sectionRes.Get(StringLookup.Get(31067));

            // On the legend page only the page text and lLegendTitle read from sectionRes. The docking,
            // dock-inside, color, border, shadow and font captions share their keys with the chart
            // title page through res.
            sectionRes = new MyRes(StringLookup.Get(221030));
            //
            // legendPage
            //
            legendPage.Text = sectionRes.Get("");
            //
            // lLegendTitle
            //
            lLegendTitle.Text = sectionRes.Get(StringLookup.Get(221133));
            //
            // lLegendDocking
            //
            lLegendDocking.Text = res.Get(StringLookup.Get(2229));
            //
            // dockedInsideCheckBox
            //
            dockedInsideCheckBox.Text = res.Get(StringLookup.Get(221156));
            //
            // lLegendHint
            //
            lLegendHint.Text = Res.Get(StringLookup.Get(221187));
            //
            // lLegendBackColor
            //
            lLegendBackColor.Text = res.Get(StringLookup.Get(62342));
            //
            // lLegendBackGradientStyle
            //
            lLegendBackGradientStyle.Text = res.Get(StringLookup.Get(219180));
            //
            // lLegendBackHatchStyle
            //
            lLegendBackHatchStyle.Text = res.Get(StringLookup.Get(219209));
            //
            // lLegendBackSecondaryColor
            //
            lLegendBackSecondaryColor.Text = res.Get(StringLookup.Get(219226));
            //
            // lLegendBorderColor
            //
            lLegendBorderColor.Text = res.Get(StringLookup.Get(52281));
            //
            // lLegendBorderDashStyle
            //
            lLegendBorderDashStyle.Text = res.Get(StringLookup.Get(52304));
            //
            // lLegendBorderWidth
            //
            lLegendBorderWidth.Text = res.Get(StringLookup.Get(52327));
            //
            // lLegendShadowColor
            //
            lLegendShadowColor.Text = res.Get(StringLookup.Get(219361));
            //
            // lLegendShadowOffset
            //
            lLegendShadowOffset.Text = res.Get(StringLookup.Get(219384));
            //
            // lLegendFont
            //
            lLegendFont.Text = res.Get(StringLookup.Get(14988));
            //
            // lLegendForeColor
            //
            lLegendForeColor.Text = res.Get(StringLookup.Get(62361));

            // Only two captions read from this category, and the next block rebinds sectionRes
            // right away, so nothing further down reads it.
            sectionRes = new MyRes(StringLookup.Get(221296));
            //
            // gbTitleVisibility
            //
            gbTitleVisibility.Text = sectionRes.Get("");
            //
            // titleVisibleCheck
            //
            titleVisibleCheck.Text = sectionRes.Get(StringLookup.Get(2251));

            // Only the page text, width and alignment read under this category. Docking and
            // dock-inside reuse the legend page's res keys, and the remaining back, border,
            // shadow, font and fore color labels follow the legend page's res keys one for one, so
            // both pages label these settings the same way.
            sectionRes = new MyRes(StringLookup.Get(221381));
            //
            // chartTitlePage
            //
            chartTitlePage.Text = sectionRes.Get("");
            //
            // lChartTitleText
            //
            lChartTitleText.Text = res.Get(StringLookup.Get(10774));
            //
            // lChartTitleWidth
            //
            lChartTitleWidth.Text = sectionRes.Get(StringLookup.Get(220999));
            //
            // lChartTitleAlignment
            //
            lChartTitleAlignment.Text = sectionRes.Get(StringLookup.Get(221482));
            //
            // lChartTitleDocking
            //
            lChartTitleDocking.Text = res.Get(StringLookup.Get(2229));
            //
            // dockInsideCheck
            //
            dockInsideCheck.Text = res.Get(StringLookup.Get(221156));
            //
            // lChartTitleHint
            //
            lChartTitleHint.Text = Res.Get(StringLookup.Get(221501));
            //
            // lChartTitleBackColor
            //
            lChartTitleBackColor.Text = res.Get(StringLookup.Get(62342));
            //
            // lChartTitleBackGradientStyle
            //
            lChartTitleBackGradientStyle.Text = res.Get(StringLookup.Get(219180));
            //
            // lChartTitleBackHatchStyle
            //
            lChartTitleBackHatchStyle.Text = res.Get(StringLookup.Get(219209));
            //
            // lChartTitleBackSecondaryColor
            //
            lChartTitleBackSecondaryColor.Text = res.Get(StringLookup.Get(219226));
            //
            // lChartTitleBorderColor
            //
            lChartTitleBorderColor.Text = res.Get(StringLookup.Get(52281));
            //
            // lChartTitleBorderDashStyle
            //
            lChartTitleBorderDashStyle.Text = res.Get(StringLookup.Get(52304));
            //
            // lChartTitleBorderWidth
            //
            lChartTitleBorderWidth.Text = res.Get(StringLookup.Get(52327));
            //
            // lChartTitleShadowColor
            //
            lChartTitleShadowColor.Text = res.Get(StringLookup.Get(219361));
            //
            // lChartTitleShadowOffset
            //
            lChartTitleShadowOffset.Text = res.Get(StringLookup.Get(219384));
            //
            // lChartTitleFont
            //
            lChartTitleFont.Text = res.Get(StringLookup.Get(14988));
            //
            // lChartTitleForeColor
            //
            lChartTitleForeColor.Text = res.Get(StringLookup.Get(62361));
        }
    }
}
