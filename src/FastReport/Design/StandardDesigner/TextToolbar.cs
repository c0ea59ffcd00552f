/*
 * Builds the designer's text formatting toolbar: font name and size pickers, bold, italic and
 * underline toggles, horizontal and vertical alignment buttons, text colour, highlight and
 * rotation. Each control forwards its change to the designer's selected text objects.
 * SelectionChanged and UpdateContent both run one refresh routine, which enables the controls only
 * when text objects are selected and mirrors the first object's font, alignment and solid text
 * colour. The last font name is saved in the designer configuration under this toolbar's name.
 * UpdateUIStyle recolours the colour button and the disabled combo backgrounds to the current UI
 * style.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using FastReport.Controls;
using FastReport.Utils;
using FastReport.DevComponents.DotNetBar;

namespace FastReport.Design.StandardDesigner
{
    internal class TextToolbar : ToolbarBase
    {
        #region Fields

        public FontComboBoxItem FontNameCombo;
        public FontSizeComboBoxItem FontSizeCombo;
        public ButtonItem BoldButton;
        public ButtonItem ItalicButton;
        public ButtonItem UnderlineButton;
        public ButtonItem AlignLeftButton;
        public ButtonItem AlignCenterButton;
        public ButtonItem AlignRightButton;
        public ButtonItem AlignJustifyButton;
        public ButtonItem AlignTopButton;
        public ButtonItem AlignMiddleButton;
        public ButtonItem AlignBottomButton;
        public ColorButtonItem TextColorButton;
        public ButtonItem HighlightButton;
        public ButtonItem AngleButton;

        #endregion // Fields

        #region Constructors

        public TextToolbar(Designer designer): base(designer)
        {
            this.Name = "TextToolbar";

            // Both combos report edits through their change events, and each handler reads the new
            // value back from its combo.
            FontNameCombo = new FontComboBoxItem();
            FontNameCombo.Name = "FontCombo";
            FontNameCombo.ComboWidth = 120;
            FontNameCombo.FontNameChanged += new EventHandler(FontCombo_FontNameChanged);
            FontSizeCombo = new FontSizeComboBoxItem();
            FontSizeCombo.Name = "FontSizeCombo";
            FontSizeCombo.ComboWidth = 50;
            FontSizeCombo.DropDownHeight = 300;
            FontSizeCombo.FontSizeChanged += new EventHandler(FontSizeCombo_FontSizeChanged);
            // The bold, italic and underline handlers flip their button's Checked state themselves
            // before applying it, so each button acts as a toggle.
            BoldButton = CreateButton(Res.Get("ToolbarTextBold"), Res.GetImage(20), new EventHandler(BoldButton_CheckedChanged));
            ItalicButton = CreateButton(Res.Get("ToolbarTextItalic"), Res.GetImage(21), new EventHandler(ItalicButton_CheckedChanged));
            UnderlineButton = CreateButton(Res.Get("ToolbarTextUnderline"), Res.GetImage(22), new EventHandler(UnderlineButton_CheckedChanged));
            AlignLeftButton = CreateButton(Res.Get("ToolbarTextLeft"), Res.GetImage(25), new EventHandler(AlignLeftButton_CheckedChanged));
            // BeginGroup marks the first item of the horizontal alignment block, and later of the
            // vertical alignment and colour blocks, so each starts its own group.
            AlignLeftButton.BeginGroup = true;
            AlignCenterButton = CreateButton(Res.Get("ToolbarTextCenter"), Res.GetImage(26), new EventHandler(AlignCenterButton_CheckedChanged));
            AlignRightButton = CreateButton(Res.Get("ToolbarTextRight"), Res.GetImage(27), new EventHandler(AlignRightButton_CheckedChanged));
            AlignJustifyButton = CreateButton(Res.Get("ToolbarTextJustify"), Res.GetImage(28), new EventHandler(AlignJustifyButton_CheckedChanged));
            AlignTopButton = CreateButton(Res.Get("ToolbarTextTop"), Res.GetImage(29), new EventHandler(AlignTopButton_CheckedChanged));
            AlignTopButton.BeginGroup = true;
            AlignMiddleButton = CreateButton(Res.Get("ToolbarTextMiddle"), Res.GetImage(30), new EventHandler(AlignMiddleButton_CheckedChanged));
            AlignBottomButton = CreateButton(Res.Get("ToolbarTextBottom"), Res.GetImage(31), new EventHandler(AlignBottomButton_CheckedChanged));
            // The colour button starts at black. Its Click applies the button's PressedColor
            // rather than opening a picker in this class.
            TextColorButton = new ColorButtonItem(23, Color.Black);
            TextColorButton.BeginGroup = true;
            TextColorButton.Name = "FontColor";
            TextColorButton.Click += new EventHandler(FontColor_Click);
            HighlightButton = CreateButton(Res.Get("ToolbarTextHighlight"), Res.GetImage(24), new EventHandler(Highlight_Click));
            AngleButton = CreateButton(Res.Get("ToolbarTextRotate"), Res.GetImage(64), new EventHandler(RotateButton_CheckedChanged));
            // HelpButton comes from the base class and is appended last, so it closes the toolbar.
            Items.AddRange(new BaseItem[] {FontNameCombo, FontSizeCombo, BoldButton, ItalicButton, UnderlineButton,
        AlignLeftButton, AlignCenterButton, AlignRightButton, AlignJustifyButton, AlignTopButton, AlignMiddleButton,
        AlignBottomButton, TextColorButton, HighlightButton, AngleButton,
        HelpButton});
            // Called only after every item exists, because it assigns a tooltip to each of them.
            Localize();
        }

        #endregion // Constructors

        #region Private Methods

        private void UpdateTextCommandsState()
        {
            // All fifteen controls share this single enabled flag.
            bool enabled = Designer.SelectedTextObjects.Enabled;
            FontNameCombo.Enabled = enabled;
            FontSizeCombo.Enabled = enabled;
            BoldButton.Enabled = enabled;
            ItalicButton.Enabled = enabled;
            UnderlineButton.Enabled = enabled;
            AlignLeftButton.Enabled = enabled;
            AlignCenterButton.Enabled = enabled;
            AlignRightButton.Enabled = enabled;
            AlignJustifyButton.Enabled = enabled;
            AlignTopButton.Enabled = enabled;
            AlignMiddleButton.Enabled = enabled;
            AlignBottomButton.Enabled = enabled;
            TextColorButton.Enabled = enabled;
            HighlightButton.Enabled = enabled;
            AngleButton.Enabled = enabled;
            if (enabled)
            {
              // Only the first selected text object is read, so with a mixed selection the toolbar
              // shows that object's values. Example: a first object in bold with HorzAlign.Center
              // checks BoldButton and AlignCenterButton and unchecks the other three horizontal
              // buttons.
              TextObject textObj = Designer.SelectedTextObjects.First;
              FontNameCombo.SelectedFontName = textObj.Font.Name;
              FontSizeCombo.FontSize = textObj.Font.Size;
              BoldButton.Checked = textObj.Font.Bold;
              ItalicButton.Checked = textObj.Font.Italic;
              UnderlineButton.Checked = textObj.Font.Underline;
              AlignLeftButton.Checked = textObj.HorzAlign == HorzAlign.Left;
              AlignCenterButton.Checked = textObj.HorzAlign == HorzAlign.Center;
              AlignRightButton.Checked = textObj.HorzAlign == HorzAlign.Right;
              AlignJustifyButton.Checked = textObj.HorzAlign == HorzAlign.Justify;
              AlignTopButton.Checked = textObj.VertAlign == VertAlign.Top;
              AlignMiddleButton.Checked = textObj.VertAlign == VertAlign.Center;
              AlignBottomButton.Checked = textObj.VertAlign == VertAlign.Bottom;
              // The colour button is updated only for a SolidFill; with any other fill type it
              // keeps the colour it showed before.
              if (textObj.TextFill is SolidFill)
              {
                TextColorButton.Color = (textObj.TextFill as SolidFill).Color;
              }
            }
            else
            {
              // With nothing selected, only the toggle and alignment check marks are cleared; the
              // font name, size and colour keep their last shown values.
              BoldButton.Checked = false;
              ItalicButton.Checked = false;
              UnderlineButton.Checked = false;
              AlignLeftButton.Checked = false;
              AlignCenterButton.Checked = false;
              AlignRightButton.Checked = false;
              AlignJustifyButton.Checked = false;
              AlignTopButton.Checked = false;
              AlignMiddleButton.Checked = false;
              AlignBottomButton.Checked = false;
            }
        }

        #endregion // Private Methods

        #region Event Handlers

        private void FontCombo_FontNameChanged(object sender, EventArgs e)
        {
            (Designer.ActiveReportTab.ActivePageDesigner as PageDesigners.Page.ReportPageDesigner).Workspace.Focus();
            // Focus first moves to the report page workspace, which requires the active page
            // designer to be a ReportPageDesigner. The new name is then applied to the selected
            // text objects.
            Designer.SelectedTextObjects.SetFontName(FontNameCombo.SelectedFontName);
        }

        private void FontSizeCombo_FontSizeChanged(object sender, EventArgs e)
        {
            (Designer.ActiveReportTab.ActivePageDesigner as PageDesigners.Page.ReportPageDesigner).Workspace.Focus();
            // Follows the same focus-then-apply order as the font name handler, passing the size
            // the combo now holds.
            Designer.SelectedTextObjects.SetFontSize(FontSizeCombo.FontSize);
        }

        private void BoldButton_CheckedChanged(object sender, EventArgs e)
        {
            // Example: with Bold unchecked, a click sets Checked to true and ToggleFontStyle
            // receives true; a second click passes false.
            BoldButton.Checked = !BoldButton.Checked;
            Designer.SelectedTextObjects.ToggleFontStyle(System.Drawing.FontStyle.Bold, BoldButton.Checked);
        }

        private void ItalicButton_CheckedChanged(object sender, EventArgs e)
        {
            ItalicButton.Checked = !ItalicButton.Checked;
            Designer.SelectedTextObjects.ToggleFontStyle(System.Drawing.FontStyle.Italic, ItalicButton.Checked);
        }

        private void UnderlineButton_CheckedChanged(object sender, EventArgs e)
        {
            UnderlineButton.Checked = !UnderlineButton.Checked;
            Designer.SelectedTextObjects.ToggleFontStyle(System.Drawing.FontStyle.Underline, UnderlineButton.Checked);
        }

        private void AlignLeftButton_CheckedChanged(object sender, EventArgs e)
        {
            // The alignment handlers leave Checked alone; the check marks change only when
            // UpdateTextCommandsState runs again.
            Designer.SelectedTextObjects.SetHAlign(HorzAlign.Left);
        }

        private void AlignCenterButton_CheckedChanged(object sender, EventArgs e)
        {
            Designer.SelectedTextObjects.SetHAlign(HorzAlign.Center);
        }

        private void AlignRightButton_CheckedChanged(object sender, EventArgs e)
        {
            Designer.SelectedTextObjects.SetHAlign(HorzAlign.Right);
        }

        private void AlignJustifyButton_CheckedChanged(object sender, EventArgs e)
        {
            Designer.SelectedTextObjects.SetHAlign(HorzAlign.Justify);
        }

        private void AlignTopButton_CheckedChanged(object sender, EventArgs e)
        {
            Designer.SelectedTextObjects.SetVAlign(VertAlign.Top);
        }

        private void AlignMiddleButton_CheckedChanged(object sender, EventArgs e)
        {
            Designer.SelectedTextObjects.SetVAlign(VertAlign.Center);
        }

        private void AlignBottomButton_CheckedChanged(object sender, EventArgs e)
        {
            Designer.SelectedTextObjects.SetVAlign(VertAlign.Bottom);
        }

        private void FontColor_Click(object sender, EventArgs e)
        {
            // Applies the button's PressedColor to the selected text objects.
            Designer.SelectedTextObjects.SetTextColor(TextColorButton.PressedColor);
        }

        private void Highlight_Click(object sender, EventArgs e)
        {
            Designer.SelectedTextObjects.InvokeHighlightEditor();
        }

        private void RotateButton_CheckedChanged(object sender, EventArgs e)
        {
            // A new popup is created on each click and seeded with the first selected object's
            // angle. This relies on a selection existing, since the button is enabled only when
            // SelectedTextObjects.Enabled is true.
            AnglePopup popup = new AnglePopup(Designer.FindForm());
            popup.Angle = Designer.SelectedTextObjects.First.Angle;
            popup.AngleChanged += new EventHandler(Angle_Changed);
            // The popup is shown just below the button's left edge, with the position given
            // against this toolbar.
            popup.Show(this, AngleButton.Bounds.Left, AngleButton.Bounds.Bottom);
        }

        private void Angle_Changed(object sender, EventArgs e)
        {
            // Each AngleChanged event from the popup applies the popup's current angle to the
            // selected text objects, so every change made in the popup is written through as it
            // happens.
            Designer.SelectedTextObjects.SetAngle((sender as AnglePopup).Angle);
        }

        #endregion // Event Handlers

        #region Public Methods

        public override void SelectionChanged()
        {
            base.SelectionChanged();
            // Selection changes refresh every control through the shared state routine after the
            // base handling.
            UpdateTextCommandsState();
        }

        public override void UpdateContent()
        {
            base.UpdateContent();
            // Content updates use the same refresh as selection changes, so both paths show
            // identical state.
            UpdateTextCommandsState();
        }

        public override void SaveState()
        {
            // Settings are kept in the child of the Designer config node named after this toolbar,
            // and only the font name is stored.
            XmlItem xi = Config.Root.FindItem("Designer").FindItem(Name);
            xi.SetProp("FontName", FontNameCombo.FontName);
        }

        public override void RestoreState()
        {
            XmlItem xi = Config.Root.FindItem("Designer").FindItem(Name);
            // Reads back the font name that SaveState wrote to the same config node.
            FontNameCombo.FontName = xi.GetProp("FontName");
        }

        public override void Localize()
        {
            base.Localize();
            MyRes res = new MyRes("Designer,Toolbar,Text");
            Text = res.Get("");
            SetToolTip(FontNameCombo, res.Get("Font"));
            SetToolTip(FontSizeCombo, res.Get("Size"));
            SetToolTip(BoldButton, res.Get("Bold"));
            SetToolTip(ItalicButton, res.Get("Italic"));
            SetToolTip(UnderlineButton, res.Get("Underline"));
            SetToolTip(AlignLeftButton, res.Get("AlignLeft"));
            SetToolTip(AlignCenterButton, res.Get("AlignCenter"));
            SetToolTip(AlignRightButton, res.Get("AlignRight"));
            SetToolTip(AlignJustifyButton, res.Get("AlignJustify"));
            SetToolTip(AlignTopButton, res.Get("AlignTop"));
            SetToolTip(AlignMiddleButton, res.Get("AlignMiddle"));
            SetToolTip(AlignBottomButton, res.Get("AlignBottom"));
            SetToolTip(TextColorButton, res.Get("Color"));
            SetToolTip(HighlightButton, res.Get("Highlight"));
            SetToolTip(AngleButton, res.Get("Rotation"));
        }
        public override void UpdateUIStyle()
        {
            base.UpdateUIStyle();
            // The colour button takes the current UI style, and both combos use that style's
            // control colour as their disabled background.
            TextColorButton.SetStyle(Designer.UIStyle);
            Color bkColor = UIStyleUtils.GetControlColor(Designer.UIStyle);
            FontNameCombo.ComboBoxEx.DisabledBackColor = bkColor;
            FontSizeCombo.ComboBoxEx.DisabledBackColor = bkColor;
        }

        #endregion // Public Methods
    }
}
