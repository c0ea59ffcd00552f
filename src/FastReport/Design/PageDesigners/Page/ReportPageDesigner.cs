/*
 * Provides the designer surface for a report page: a ruler panel fills the control and supplies
 * the workspace that selection, cut, paste and delete are handed to. When the designer is a
 * standard DesignerControl, Activate puts page-specific items into the main menu's View and Report
 * menus, and Deactivate takes them out again and disposes them. Each time one of those menus
 * opens, its handler re-reads the workspace settings and the page's bands to set check marks and
 * enabled states. Clicking an item then changes the static workspace settings or adds or drops a
 * page band. SaveState and RestoreState write those settings to, and read them from, the config
 * entry under "Designer" and this designer's Name.
 */
using System.Windows.Forms;
using FastReport.Design;
using FastReport.Design.StandardDesigner;
using FastReport.Forms;
using FastReport.Utils;
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using FastReport.DevComponents.DotNetBar;

namespace FastReport.Design.PageDesigners.Page
{
    /// <summary>
    /// Designer for ReportPage objects; several handlers cast Page to ReportPage and rely on that
    /// cast succeeding.
    /// </summary>
    internal class ReportPageDesigner : PageDesignerBase
    {
        /// <summary>
        /// Created in the constructor and docked to fill the control; the Workspace and Rulers
        /// properties both read through it.
        /// </summary>
        private RulerPanel FRulerPanel;
        /// <summary>
        /// The ButtonItem fields stay null until AddMenuItems runs, which happens only for a
        /// DesignerControl host. RemoveMenuItems sets the top-level ones back to null, but not the
        /// four unit sub-items.
        /// </summary>
        private ButtonItem FMenuShowMarginsItem;
        private ButtonItem FMenuHorzRulerItem;
        private ButtonItem FMenuRestoreRulers;
        private ButtonItem FMenuClearRulersItem;
        private ButtonItem FMenuVertRulerItem;
        private ButtonItem FMenuUnitsItem;
        private ButtonItem FContextMenuMillimetersItem;
        private ButtonItem FContextMenuCentimetersItem;
        private ButtonItem FContextMenuInchesItem;
        private ButtonItem FContextMenuHundrethsOfInchItem;
        private ButtonItem FContextMenuReportTitle;
        private ButtonItem FContextMenuReportSummary;
        private ButtonItem FContextMenuPageHeader;
        private ButtonItem FContextMenuPageFooter;
        private ButtonItem FContextMenuColumnHeader;
        private ButtonItem FContextMenuColumnFooter;
        private ButtonItem FContextMenuOverlay;
        private ButtonItem FMenuConfigureBands;
        private ButtonItem FMenuGroupExpert;
        private ButtonItem FMenuReportStyles;

        /// <summary>
        /// Gets the workspace.
        /// </summary>
        public ReportWorkspace Workspace
        {
            // Delegates to the ruler panel, so it is available as soon as the constructor has run.
            get { return FRulerPanel.Workspace; }
        }

        /// <summary>
        /// Gets the ruler panel with rulers.
        /// </summary>
        public RulerPanel Rulers
        {
            get { return FRulerPanel; }
        }

        // updates the designer caption
        private void UpdateText()
        {
            // An unnamed page gets a caption from its class name and its one-based z-order, so a
            // page with ZOrder 0 ends in "1".
            if (Page.Name == "")
                Text = Page.ClassName + (Page.ZOrder + 1).ToString();
            else
                Text = Page.Name;
        }

        /// <summary>
        /// Builds the page's menu items and inserts them into the host's main menu; Activate calls
        /// it right after RemoveMenuItems.
        /// </summary>
        private void AddMenuItems()
        {
            // Only a DesignerControl exposes MainMenu; for any other host no items are created,
            // and the fields stay null.
            if (!(Designer is DesignerControl))
                return;

            FastReport.Design.StandardDesigner.DesignerMenu mainMenu = (Designer as DesignerControl).MainMenu;

            // Items with AutoCheckOnClick flip Checked on click, and their click handlers read
            // Checked as the state the user has just chosen.
            FMenuShowMarginsItem = mainMenu.CreateMenuItem(new EventHandler(MenuShowMarginsItemClick));
            FMenuShowMarginsItem.AutoCheckOnClick = true;
            FMenuShowMarginsItem.BeginGroup = true;
            FMenuHorzRulerItem = mainMenu.CreateMenuItem(new EventHandler(MenuHorzRulerItemClick));
            FMenuHorzRulerItem.AutoCheckOnClick = true;
            FMenuVertRulerItem = mainMenu.CreateMenuItem(new EventHandler(MenuVertRulerItemClick));
            FMenuVertRulerItem.AutoCheckOnClick = true;
            FMenuRestoreRulers = mainMenu.CreateMenuItem(new EventHandler(MenuRestoreRulersClick));
            FMenuClearRulersItem = mainMenu.CreateMenuItem(new EventHandler(MenuClearRulersClick));
            // The units item has no click handler of its own; it only holds the four unit
            // sub-items attached below.
            FMenuUnitsItem = mainMenu.CreateMenuItem();
            FMenuUnitsItem.BeginGroup = true;
            // All four unit items share ContextMenuUnitsClick, which tells them apart by comparing
            // the sender.
            FContextMenuMillimetersItem = mainMenu.CreateMenuItem(new EventHandler(ContextMenuUnitsClick));
            FContextMenuMillimetersItem.AutoCheckOnClick = true;
            FContextMenuCentimetersItem = mainMenu.CreateMenuItem(new EventHandler(ContextMenuUnitsClick));
            FContextMenuCentimetersItem.AutoCheckOnClick = true;
            FContextMenuInchesItem = mainMenu.CreateMenuItem(new EventHandler(ContextMenuUnitsClick));
            FContextMenuInchesItem.AutoCheckOnClick = true;
            FContextMenuHundrethsOfInchItem = mainMenu.CreateMenuItem(new EventHandler(ContextMenuUnitsClick));
            FContextMenuHundrethsOfInchItem.AutoCheckOnClick = true;
            FMenuUnitsItem.SubItems.AddRange(new BaseItem[] { FContextMenuMillimetersItem, FContextMenuCentimetersItem, FContextMenuInchesItem, FContextMenuHundrethsOfInchItem });
            FMenuConfigureBands = mainMenu.CreateMenuItem(new EventHandler(MenuConfigureBandsClick));
            FMenuConfigureBands.BeginGroup = true;
            FMenuGroupExpert = mainMenu.CreateMenuItem(Res.GetImage(86), new EventHandler(MenuGroupExpertClick));
            // The Report Styles item calls the designer's cmdReportStyles command directly rather
            // than a handler in this class.
            FMenuReportStyles = mainMenu.CreateMenuItem(Res.GetImage(87), new EventHandler(Designer.cmdReportStyles.Invoke));
            FContextMenuReportTitle = mainMenu.CreateMenuItem(Res.GetImage(154), new EventHandler(ContextMenuReportTitleClick));
            FContextMenuReportTitle.AutoCheckOnClick = true;
            FContextMenuReportSummary = mainMenu.CreateMenuItem(Res.GetImage(155), new EventHandler(ContextMenuReportSummaryClick));
            FContextMenuReportSummary.AutoCheckOnClick = true;
            FContextMenuPageHeader = mainMenu.CreateMenuItem(Res.GetImage(156), new EventHandler(ContextMenuPageHeaderClick));
            FContextMenuPageHeader.AutoCheckOnClick = true;
            FContextMenuPageFooter = mainMenu.CreateMenuItem(Res.GetImage(157), new EventHandler(ContextMenuPageFooterClick));
            FContextMenuPageFooter.AutoCheckOnClick = true;
            FContextMenuColumnHeader = mainMenu.CreateMenuItem(Res.GetImage(158), new EventHandler(ContextMenuColumnHeaderClick));
            FContextMenuColumnHeader.AutoCheckOnClick = true;
            FContextMenuColumnFooter = mainMenu.CreateMenuItem(Res.GetImage(159), new EventHandler(ContextMenuColumnFooterClick));
            FContextMenuColumnFooter.AutoCheckOnClick = true;
            FContextMenuOverlay = mainMenu.CreateMenuItem(Res.GetImage(166), new EventHandler(ContextMenuOverlayClick));
            FContextMenuOverlay.AutoCheckOnClick = true;

            // menu
            int index = mainMenu.miView.SubItems.IndexOf(mainMenu.miViewOptions);
            // The View items go just before the Options item, and each step raises the index by
            // one so the six keep their order and Options ends up below them.
            mainMenu.miView.SubItems.Insert(index, FMenuShowMarginsItem);
            mainMenu.miView.SubItems.Insert(index + 1, FMenuHorzRulerItem);
            mainMenu.miView.SubItems.Insert(index + 2, FMenuVertRulerItem);
            mainMenu.miView.SubItems.Insert(index + 3, FMenuRestoreRulers);
            mainMenu.miView.SubItems.Insert(index + 4, FMenuClearRulersItem);
            mainMenu.miView.SubItems.Insert(index + 5, FMenuUnitsItem);

            // The Report menu items go at the very top, positions 0 through 9, in the order
            // listed.
            index = 0;
            mainMenu.miReport.SubItems.Insert(index, FContextMenuReportTitle);
            mainMenu.miReport.SubItems.Insert(index + 1, FContextMenuReportSummary);
            mainMenu.miReport.SubItems.Insert(index + 2, FContextMenuPageHeader);
            mainMenu.miReport.SubItems.Insert(index + 3, FContextMenuPageFooter);
            mainMenu.miReport.SubItems.Insert(index + 4, FContextMenuColumnHeader);
            mainMenu.miReport.SubItems.Insert(index + 5, FContextMenuColumnFooter);
            mainMenu.miReport.SubItems.Insert(index + 6, FContextMenuOverlay);
            mainMenu.miReport.SubItems.Insert(index + 7, FMenuConfigureBands);
            mainMenu.miReport.SubItems.Insert(index + 8, FMenuGroupExpert);
            mainMenu.miReport.SubItems.Insert(index + 9, FMenuReportStyles);

            // The popup handlers refresh check and enabled states every time a menu opens, because
            // the settings and bands can change from elsewhere between openings.
            mainMenu.miView.PopupOpen +=new DotNetBarManager.PopupOpenEventHandler(MenuViewPopupOpen);
            mainMenu.miReport.PopupOpen +=new DotNetBarManager.PopupOpenEventHandler(ContextMenuPopupOpen);

        }

        /// <summary>
        /// Reverses AddMenuItems. It is also called before every Add and on Deactivate, so it must
        /// cope with items that were never created.
        /// </summary>
        private void RemoveMenuItems()
        {
            // Matches the guard in AddMenuItems; with another host there is nothing to remove.
            if (!(Designer is DesignerControl))
                return;
            
            FastReport.Design.StandardDesigner.DesignerMenu mainMenu = (Designer as DesignerControl).MainMenu;

            // A new delegate for the same target and method compares equal to the one subscribed
            // earlier, so this unsubscribes it.
            mainMenu.miView.PopupOpen -= new DotNetBarManager.PopupOpenEventHandler(MenuViewPopupOpen);
            mainMenu.miReport.PopupOpen -= new DotNetBarManager.PopupOpenEventHandler(ContextMenuPopupOpen);

            // A null first item means AddMenuItems has not run since the last removal, so the
            // removal and dispose steps are skipped.
            if (FMenuShowMarginsItem != null)
            {
                mainMenu.miView.SubItems.Remove(FMenuShowMarginsItem);
                mainMenu.miView.SubItems.Remove(FMenuHorzRulerItem);
                mainMenu.miView.SubItems.Remove(FMenuVertRulerItem);
                mainMenu.miView.SubItems.Remove(FMenuRestoreRulers);
                mainMenu.miView.SubItems.Remove(FMenuClearRulersItem);
                mainMenu.miView.SubItems.Remove(FMenuUnitsItem);
                FMenuShowMarginsItem.Dispose();
                FMenuHorzRulerItem.Dispose();
                FMenuVertRulerItem.Dispose();
                FMenuRestoreRulers.Dispose();
                FMenuClearRulersItem.Dispose();
                FMenuUnitsItem.Dispose();

                // The Report items are removed individually by reference, so the order here need
                // not match the insertion order.
                mainMenu.miReport.SubItems.Remove(FMenuConfigureBands);
                mainMenu.miReport.SubItems.Remove(FMenuReportStyles);
                mainMenu.miReport.SubItems.Remove(FMenuGroupExpert);
                mainMenu.miReport.SubItems.Remove(FContextMenuReportTitle);
                mainMenu.miReport.SubItems.Remove(FContextMenuPageHeader);
                mainMenu.miReport.SubItems.Remove(FContextMenuColumnHeader);
                mainMenu.miReport.SubItems.Remove(FContextMenuColumnFooter);
                mainMenu.miReport.SubItems.Remove(FContextMenuReportSummary);
                mainMenu.miReport.SubItems.Remove(FContextMenuPageFooter);
                mainMenu.miReport.SubItems.Remove(FContextMenuOverlay);
                FMenuConfigureBands.Dispose();
                FMenuReportStyles.Dispose();
                FMenuGroupExpert.Dispose();
                FContextMenuReportTitle.Dispose();
                FContextMenuPageHeader.Dispose();
                FContextMenuColumnHeader.Dispose();
                FContextMenuColumnFooter.Dispose();
                FContextMenuReportSummary.Dispose();
                FContextMenuPageFooter.Dispose();
                FContextMenuOverlay.Dispose();
            }
            // Clearing the fields makes LocalizeMenuItems and the null check above treat the items
            // as gone on the next pass.
            FMenuShowMarginsItem = null;
            FMenuHorzRulerItem = null;
            FMenuVertRulerItem = null;
            FMenuRestoreRulers = null;
            FMenuClearRulersItem = null;
            FMenuUnitsItem = null;
            FMenuConfigureBands = null;
            FMenuReportStyles = null;
            FMenuGroupExpert = null;
            FContextMenuReportTitle = null;
            FContextMenuPageHeader = null;
            FContextMenuColumnHeader = null;
            FContextMenuColumnFooter = null;
            FContextMenuReportSummary = null;
            FContextMenuPageFooter = null;
            FContextMenuOverlay = null;
        }

        /// <summary>
        /// Gives the created items their display text; it does nothing while the items are absent,
        /// for example with a host that is not a DesignerControl.
        /// </summary>
        private void LocalizeMenuItems()
        {
            if (FMenuShowMarginsItem != null)
            {
                // The resource reader is created again with a different base section for each
                // group of items: general menu, units, report page, and bands.
                MyRes res = new MyRes("ComponentMenu");
                FMenuShowMarginsItem.Text = res.Get("View,ShowMargins");
                FMenuHorzRulerItem.Text = res.Get("Page,Rulers,Horizontal");
                FMenuVertRulerItem.Text = res.Get("CreateVertRuler");
                FMenuRestoreRulers.Text = res.Get("Page,Rulers,Reset");
                FMenuClearRulersItem.Text = res.Get("Page,Rulers,Clear");
                FMenuUnitsItem.Text = res.Get("Units");
                // The unit sub-items read their names from a section nested under the rulers
                // entry.
                res = new MyRes("ComponentMenu,Page,Rulers,Units");
                FContextMenuMillimetersItem.Text = res.Get("Millimeters");
                FContextMenuCentimetersItem.Text = res.Get("Centimeters");
                FContextMenuInchesItem.Text = res.Get("Inches");
                FContextMenuHundrethsOfInchItem.Text = res.Get("HundrethsOfInch");
                res = new MyRes("ComponentMenu,ReportPage");
                FMenuConfigureBands.Text = res.Get("Report,Configure");
                FMenuGroupExpert.Text = res.Get("Report,GroupExpert");
                FMenuReportStyles.Text = res.Get("Report,Styles");
                // Band toggle items take the same captions as the bands themselves.
                res = new MyRes("Bands");
                FContextMenuReportTitle.Text = res.Get("ReportTitle");
                FContextMenuReportSummary.Text = res.Get("ReportSummary");
                FContextMenuPageHeader.Text = res.Get("PageHeaderFooter,PageHeader");
                FContextMenuPageFooter.Text = res.Get("PageHeaderFooter,PageFooter");
                FContextMenuColumnHeader.Text = res.Get("ColumnHeaderFooter,ColumnHeader");
                FContextMenuColumnFooter.Text = res.Get("ColumnHeaderFooter,ColumnFooter");
                FContextMenuOverlay.Text = res.Get("Other,Overlay");
            }
        }

        // add new bang
        private void BandAdded(BandBase band)
        {
            // Called once the new band is already assigned to the page: it gives the band a unique
            // name, then sets its height to its preferred height.
            band.CreateUniqueName();
            band.Height = band.GetPreferredSize().Height;
        }

        private void MakeModified()
        {
            // Every band toggle reports a "Change" to the designer so the report counts as
            // modified and the change is recorded.
            Designer.SetModified(null, "Change");
        }


        /// <summary>
        /// Runs when the Report menu opens, so the items show the current page's state rather than
        /// the state at creation.
        /// </summary>
        private void ContextMenuPopupOpen(object sender, PopupOpenEventArgs e)
        {
            // When band insertion is not allowed, the band-related items are disabled, mirroring
            // the bands panel's configure button set in UpdateContent.
            bool enabled = Designer.cmdInsertBand.Enabled;
            FMenuConfigureBands.Enabled = enabled;
            FMenuGroupExpert.Enabled = enabled;
            ReportPage page = Page as ReportPage;
            // On a subreport page the seven band toggles are disabled. Configure Bands and Group
            // Expert follow only the insert-band command.
            bool subReport = page.Subreport != null;
            FContextMenuReportTitle.Enabled = enabled && !subReport;
            FContextMenuReportSummary.Enabled = enabled && !subReport;
            FContextMenuPageHeader.Enabled = enabled && !subReport;
            FContextMenuPageFooter.Enabled = enabled && !subReport;
            FContextMenuColumnHeader.Enabled = enabled && !subReport;
            FContextMenuColumnFooter.Enabled = enabled && !subReport;
            FContextMenuOverlay.Enabled = enabled && !subReport;
            // Each check mark mirrors whether the page has that band, so unchecking an item while
            // the band exists drives the click handler to remove it.
            FContextMenuReportTitle.Checked = page.ReportTitle != null;
            FContextMenuReportSummary.Checked = page.ReportSummary != null;
            FContextMenuPageHeader.Checked = page.PageHeader != null;
            FContextMenuPageFooter.Checked = page.PageFooter != null;
            FContextMenuColumnHeader.Checked = page.ColumnHeader != null;
            FContextMenuColumnFooter.Checked = page.ColumnFooter != null;
            FContextMenuOverlay.Checked = page.Overlay != null;
        }

        /// <summary>
        /// Runs when the View menu opens and reads the static ReportWorkspace settings, which are
        /// shared by every report page designer.
        /// </summary>
        private void MenuViewPopupOpen(object sender, PopupOpenEventArgs e)
        {
            FMenuShowMarginsItem.Checked = ReportWorkspace.ShowMargins;
            FMenuHorzRulerItem.Checked = ReportWorkspace.ShowHorzRuler;
            bool showVert = ReportWorkspace.ShowVertRuler;
            FMenuVertRulerItem.Checked = showVert;
            // Restore and Clear rulers are only enabled while the vertical ruler is shown.
            FMenuRestoreRulers.Enabled = showVert;
            FMenuClearRulersItem.Enabled = showVert;
            // Exactly one unit item ends up checked, the one matching the current PageUnits; the
            // comparisons are independent, so the order does not matter.
            FContextMenuMillimetersItem.Checked = ReportWorkspace.ReportSettings.PageUnits == PageUnits.Millimeters;
            FContextMenuCentimetersItem.Checked = ReportWorkspace.ReportSettings.PageUnits == PageUnits.Centimeters;
            FContextMenuInchesItem.Checked = ReportWorkspace.ReportSettings.PageUnits == PageUnits.Inches;
            FContextMenuHundrethsOfInchItem.Checked = ReportWorkspace.ReportSettings.PageUnits == PageUnits.HundrethsOfInch;
        }

        private void MenuShowMarginsItemClick(object sender, EventArgs e)
        {
            // The margins setting lives on the workspace type, so the workspace is repainted to
            // show or hide the margins at once.
            ReportWorkspace.ShowMargins = FMenuShowMarginsItem.Checked;
            Workspace.Refresh();
        }

        private void MenuHorzRulerItemClick(object sender, EventArgs e)
        {
            // The ruler panel is refreshed so it lays out again with the ruler shown or hidden.
            ReportWorkspace.ShowHorzRuler = FMenuHorzRulerItem.Checked;
            Rulers.Refresh();
        }

        private void MenuVertRulerItemClick(object sender, EventArgs e)
        {
            // Same pattern for the vertical ruler. Its state also decides whether Restore and
            // Clear are enabled the next time the View menu opens.
            ReportWorkspace.ShowVertRuler = FMenuVertRulerItem.Checked;
            Rulers.Refresh();
        }

        private void MenuRestoreRulersClick(object sender, EventArgs e)
        {
            // Restoring the rulers only resets the workspace splitter position.
            Workspace.ResetSplitterPosition();
        }

        private void MenuClearRulersClick(object sender, EventArgs e)
        {
            // Handed to the workspace; reachable only while the vertical ruler is shown, per
            // MenuViewPopupOpen.
            Workspace.ClearRulers();
        }

        private void MenuConfigureBandsClick(object sender, EventArgs e)
        {
            // The form is disposed in the finally block even if ShowDialog throws; its dialog
            // result is not checked here.
            ConfigureBandsForm configureBands = new ConfigureBandsForm(Designer);
            try
            {
                configureBands.Page = Page as ReportPage;
                configureBands.ShowDialog();
            }
            finally
            {
                configureBands.Dispose();
            }
        }

        private void MenuGroupExpertClick(object sender, EventArgs e)
        {
            // The report is marked modified only when the group expert closes with OK; a cancel
            // leaves the modified state alone.
            using (GroupExpertForm groupExpert = new GroupExpertForm(Designer))
            {
                if (groupExpert.ShowDialog() == DialogResult.OK)
                    Designer.SetModified(null, "Change");
            }
        }

        private void ContextMenuUnitsClick(object sender, EventArgs e)
        {
            // Any sender that is not one of the first three items falls through to hundredths of
            // an inch.
            if (sender == FContextMenuMillimetersItem)
                ReportWorkspace.ReportSettings.PageUnits = PageUnits.Millimeters;
            else if (sender == FContextMenuCentimetersItem)
                ReportWorkspace.ReportSettings.PageUnits = PageUnits.Centimeters;
            else if (sender == FContextMenuInchesItem)
                ReportWorkspace.ReportSettings.PageUnits = PageUnits.Inches;
            else
                ReportWorkspace.ReportSettings.PageUnits = PageUnits.HundrethsOfInch;
            // UpdateContent redraws the rulers so they show the new units straight away.
            UpdateContent();
        }

        private void ContextMenuReportTitleClick(object sender, EventArgs e)
        {
            // The band handlers below share one pattern. By the time they run, AutoCheckOnClick
            // has already flipped Checked. Checked means a new band is created, named and sized;
            // unchecked sets the page's band property to null. The report is marked modified
            // either way.
            ReportPage page = Page as ReportPage;
            // add?
            if ((sender as ButtonItem).Checked)
            {
                // A fresh band replaces whatever title band the property held, and BandAdded then
                // names and sizes it.
                page.ReportTitle = new ReportTitleBand();
                BandAdded(page.ReportTitle);
            }
            else
                page.ReportTitle = null;

            MakeModified();
        }
        
        private void ContextMenuReportSummaryClick(object sender, EventArgs e)
        {
            ReportPage page = Page as ReportPage;
            // add?
            if ((sender as ButtonItem).Checked)
            {
                // Same pattern for the summary band.
                page.ReportSummary = new ReportSummaryBand();
                BandAdded(page.ReportSummary);
            }
            else
                page.ReportSummary = null;

            MakeModified();
        }

        private void ContextMenuPageHeaderClick(object sender, EventArgs e)
        {
            ReportPage page = Page as ReportPage;
            // add?
            if ((sender as ButtonItem).Checked)
            {
                // Same pattern for the page header band.
                page.PageHeader = new PageHeaderBand();
                BandAdded(page.PageHeader);
            }
            else
                page.PageHeader = null;

            MakeModified();
        }

        private void ContextMenuPageFooterClick(object sender, EventArgs e)
        {
            ReportPage page = Page as ReportPage;
            // add?
            if ((sender as ButtonItem).Checked)
            {
                // Same pattern for the page footer band.
                page.PageFooter = new PageFooterBand();
                BandAdded(page.PageFooter);
            }
            else
                page.PageFooter = null;

            MakeModified();
        }

        private void ContextMenuColumnHeaderClick(object sender, EventArgs e)
        {
            ReportPage page = Page as ReportPage;
            // add?
            if ((sender as ButtonItem).Checked)
            {
                // Same pattern for the column header band.
                page.ColumnHeader = new ColumnHeaderBand();
                BandAdded(page.ColumnHeader);
            }
            else
                page.ColumnHeader = null;

            MakeModified();
        }

        private void ContextMenuColumnFooterClick(object sender, EventArgs e)
        {
            ReportPage page = Page as ReportPage;
            // add?
            if ((sender as ButtonItem).Checked)
            {
                // Same pattern for the column footer band.
                page.ColumnFooter = new ColumnFooterBand();
                BandAdded(page.ColumnFooter);
            }
            else
                page.ColumnFooter = null;

            MakeModified();
        }

        private void ContextMenuOverlayClick(object sender, EventArgs e)
        {
            ReportPage page = Page as ReportPage;
            // add?
            if ((sender as ButtonItem).Checked)
            {
                // Same pattern for the overlay band.
                page.Overlay = new OverlayBand();
                BandAdded(page.Overlay);
            }
            else
                page.Overlay = null;

            MakeModified();
        }


        /// <inheritdoc/>
        public override Base GetSelection()
        {
            // Selection and the edit commands below are all handed to the workspace, which owns
            // the objects being edited.
            return Workspace.GetSelection();
        }

        /// <inheritdoc/>
        public override void Activate()
        {
            // Removing before adding keeps repeated activation without a deactivation in between
            // from inserting the items twice.
            base.Activate();
            RemoveMenuItems();
            AddMenuItems();
            // The items are created without text, so they are localized right after being added.
            LocalizeMenuItems();
        }

        /// <inheritdoc/>
        public override void Deactivate()
        {
            base.Deactivate();
            // Taking the items out on deactivation keeps them from showing while a different page
            // designer is active.
            RemoveMenuItems();
        }

        /// <inheritdoc/>
        public override void Paste(ObjectCollection collectionToPaste, InsertFrom insertFrom)
        {
            Workspace.Paste(collectionToPaste, insertFrom);
        }

        /// <inheritdoc/>
        public override void Cut()
        {
            Workspace.Cut();
        }

        /// <inheritdoc/>
        public override void Delete()
        {
            Workspace.Delete();
        }

        /// <inheritdoc/>
        public override void SaveState()
        {
            // Settings go under the child of "Designer" named after this designer; the constructor
            // sets that Name to "ReportPage".
            XmlItem item = Config.Root.FindItem("Designer").FindItem(Name);
            string value = "";
            // A PageUnits value not listed here leaves Units empty, and RestoreState then keeps
            // the current units.
            switch (ReportWorkspace.ReportSettings.PageUnits)
            {
                case PageUnits.Millimeters:
                    value = "Millimeters";
                    break;
                case PageUnits.Centimeters:
                    value = "Centimeters";
                    break;
                case PageUnits.Inches:
                    value = "Inches";
                    break;
                case PageUnits.HundrethsOfInch:
                    value = "HundrethsOfInch";
                    break;
            }
            item.SetProp("Units", value);
            // Numbers use the invariant culture, so a zoom of 1.5 is stored as "1.5" under any
            // locale and parses back the same way in RestoreState.
            item.SetProp("Zoom", ReportWorkspace.ReportSettings.Zoom.ToString(CultureInfo.InvariantCulture.NumberFormat));
            item.SetProp("RulerZoom", ReportWorkspace.ReportSettings.RulerZoom.ToString(CultureInfo.InvariantCulture.NumberFormat));
            item.SetProp("GridSize", ReportWorkspace.ReportSettings.GridSize.ToString(CultureInfo.InvariantCulture.NumberFormat));
            item.SetProp("ReportSize", ReportWorkspace.ReportSettings.ReportSize.ToString(CultureInfo.InvariantCulture.NumberFormat));
            item.SetProp("ShowMarginsGuides", ReportWorkspace.ShowMargins ? "True" : "False");
            item.SetProp("ShowColumnsMargins", ReportWorkspace.ShowColumnsMargins ? "True" : "False");
            item.SetProp("ShowPageMargins", ReportWorkspace.ReportSettings.ShowPageMargins ? "True" : "False");
            // Color.ToString gives "Color [Red]" for a named color, which RestoreState strips back
            // to "Red".
            item.SetProp("RulersColor", ReportWorkspace.RulersColor.ToString());
            item.SetProp("Splitter", Rulers.SplitterDistance.ToString());
            // bool.ToString gives "True" or "False", the same text the other flags are written
            // with and that RestoreState compares against.
            item.SetProp("ShowGuides", ReportWorkspace.ShowGuides.ToString());
            item.SetProp("CreateVertRuler", ReportWorkspace.ShowVertRuler ? "True" : "False");
            item.SetProp("FullWidthRuler", ReportWorkspace.FullWidthRuler ? "True" : "False");
            item.SetProp("FullHeightRuler", ReportWorkspace.FullHeightRuler ? "True" : "False");
        }

        /// <inheritdoc/>
        public override void RestoreState()
        {
            // Reads back the values written by SaveState; the splitter position is restored even
            // when no other settings were saved.
            XmlItem item = Config.Root.FindItem("Designer").FindItem(Name);
            string split = item.GetProp("Splitter");
            if (split != "")
                Rulers.SplitterDistance = int.Parse(split);
            // An empty Zoom means the settings were never saved, so the method returns early
            // without calling UpdateContent.
            if (item.GetProp("Zoom") == "")
                return;
            ReportWorkspaceSettings settings = ReportWorkspace.ReportSettings;
            NumberFormatInfo format = CultureInfo.InvariantCulture.NumberFormat;
            if (item.GetProp("Units") != "")
                settings.PageUnits = (PageUnits)Enum.Parse(typeof(PageUnits), item.GetProp("Units"));
            // The remaining numbers are parsed without a check, on the assumption that SaveState
            // wrote them together with Zoom.
            settings.Zoom = float.Parse(item.GetProp("Zoom"), format);
            settings.RulerZoom = float.Parse(item.GetProp("RulerZoom"), format);
            settings.GridSize = float.Parse(item.GetProp("GridSize"), format);
            settings.ReportSize = float.Parse(item.GetProp("ReportSize"), format);
            // A flag is true only for the exact text "True"; anything else, including an empty
            // value, turns it off.
            settings.ShowPageMargins = item.GetProp("ShowPageMargins") == "True";
            ReportWorkspace.ShowMargins = item.GetProp("ShowMarginsGuides") == "True";
            ReportWorkspace.ShowColumnsMargins = item.GetProp("ShowColumnsMargins") == "True";
            ReportWorkspace.ShowGuides = item.GetProp("ShowGuides") == "True";
            ReportWorkspace.ShowVertRuler = item.GetProp("CreateVertRuler") == "True";
            ReportWorkspace.FullWidthRuler = item.GetProp("FullWidthRuler") == "True";
            ReportWorkspace.FullHeightRuler = item.GetProp("FullHeightRuler") == "True";
            // written as "Color [Name]"
            Color rulers = Color.FromName(item.GetProp("RulersColor").Replace("Color [", "").TrimEnd(']'));
            if (rulers.IsKnownColor)
                ReportWorkspace.RulersColor = rulers;
            // Redraws the caption and rulers with the restored settings.
            UpdateContent();
        }

        /// <inheritdoc/>
        public override void SelectionChanged()
        {
            // Each selection change triggers a full content update, which includes redrawing the
            // rulers.
            base.SelectionChanged();
            UpdateContent();
        }

        /// <inheritdoc/>
        public override void UpdateContent()
        {
            // While disableUpdate is set, the base update, caption, band button and rulers are all
            // left untouched.
            if (disableUpdate) 
                return;

            base.UpdateContent();
            UpdateText();
            // The bands panel's configure button follows the same insert-band command as the
            // Report menu items.
            Rulers.Bands.ConfigureButton.Enabled = Designer.cmdInsertBand.Enabled;
            // The bands panel is hidden while the full-width ruler is on.
            Rulers.SetBandsVisible(!ReportWorkspace.FullWidthRuler);
            Rulers.Refresh();
        }

        /// <inheritdoc/>
        public override void Localize()
        {
            // After the base text, the band button captions and menu items are localized, then
            // UpdateContent refreshes the caption and rulers.
            base.Localize();
            Rulers.Bands.UpdateButtonText();
            LocalizeMenuItems();
            UpdateContent();
        }

        /// <inheritdoc/>
        public override DesignerOptionsPage GetOptionsPage()
        {
            // Returns a new options page bound to this designer on every call.
            return new ReportPageOptions(this);
        }

        /// <inheritdoc/>
        public override void UpdateUIStyle()
        {
            // Only the ruler panel gets restyled here.
            FRulerPanel.ApplyStyle();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportPageDesigner"/> class.
        /// </summary>
        /// <param name="designer">A report designer.</param>
        public ReportPageDesigner(Designer designer)
          : base(designer)
        {
            // Name doubles as the key for this designer's saved settings in SaveState and
            // RestoreState.
            Name = "ReportPage";
            // Creating the ruler panel here makes Workspace and Rulers usable from this point on.
            FRulerPanel = new RulerPanel(this);
            FRulerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Controls.Add(FRulerPanel);
        }
    }
}
