/*
 * Builds a designer toolbar with a style picker and a button that opens the report style editor.
 * Selection changes and content refreshes both go through one routine. That routine enables the
 * picker only when report components are selected and shows the first component's style. Picking a
 * style writes it back to the selected components. The constructor must create the items before it
 * calls Localize, because Localize ends by refreshing the picker through UpdateContent.
 */
using System;
using System.Collections.Generic;
using FastReport.Utils;
using FastReport.Controls;
using FastReport.DevComponents.DotNetBar;
using System.Windows.Forms;

namespace FastReport.Design.StandardDesigner
{
  internal class StyleToolbar : ToolbarBase
  {
    #region Fields

    public StyleComboBoxItem StyleCombo;
    public ButtonItem ReportStylesButton;

    #endregion // Fields

    #region Constructors

    public StyleToolbar(Designer designer) : base(designer)
    {
      this.Name = "StyleToolbar";
      
      StyleCombo = new StyleComboBoxItem();
      StyleCombo.Name = "StyleCombo";
      StyleCombo.StyleChanged += new EventHandler(StyleCombo_StyleChanged);
      // Clicking this button runs the designer's report styles command directly.
      ReportStylesButton = CreateButton(Res.Get("ToolbarStyle"), Res.GetImage(87), Designer.cmdReportStyles.Invoke);
      Items.AddRange(new BaseItem[] { StyleCombo, ReportStylesButton, HelpButton });
      Localize();
    }

    #endregion // Constructors

    #region Private Methods

    private void UpdateStyleComboState()
    {
      bool enabled = Designer.SelectedReportComponents.Enabled;
      StyleCombo.Enabled = enabled;
      // The picker is handed the active report even when it is disabled. The selected style is
      // refreshed only when there is a selection; otherwise the previously shown style stays.
      StyleCombo.Report = Designer.ActiveReport;
      if (enabled)
      {
        StyleCombo.SelectedStyle = Designer.SelectedReportComponents.First.Style;
      }
    }

    #endregion // Private Methods

    #region Event Handlers

    private void StyleCombo_StyleChanged(object sender, EventArgs e)
    {
      (Designer.ActiveReportTab.ActivePageDesigner as PageDesigners.Page.ReportPageDesigner).Workspace.Focus();
      Designer.SelectedReportComponents.SetStyle(StyleCombo.SelectedStyle);
    }

    #endregion // Event Handlers

    #region Public Methods

    public override void SelectionChanged()
    {
      base.SelectionChanged();
      UpdateStyleComboState();
    }

    public override void UpdateContent()
    {
      base.UpdateContent();
      UpdateStyleComboState();
    }

    public override void Localize()
    {
      base.Localize();
      MyRes res = new MyRes("Designer,Toolbar,Style");
      Text = res.Get("");
      SetToolTip(ReportStylesButton, res.Get("StyleEditor"));
      UpdateContent();
    }

    #endregion // Public Methods
  }
}
