using System;
using System.Collections.Generic;
using FastReport.DevComponents.DotNetBar;
using FastReport.Utils;
using FastReport.Controls;

namespace FastReport.Design.StandardDesigner
{
  /// <summary>
  /// Toolbar of layout commands for the report designer. Every button acts on
  /// Designer.SelectedComponents, and UpdateButtons decides which buttons can be pressed for the
  /// current selection.
  /// </summary>
  internal class LayoutToolbar : ToolbarBase
  {
    #region Public Fields

    /// <summary>
    /// Get the ButtonItem for the control alignmnet to grid
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonAlignToGrid;

    /// <summary>
    /// Get the ButtonItem for the control alignment to left
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonAlignLeft;

    /// <summary>
    /// Get the ButtonItem for the control alignment to center
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonAlignCenter;

    /// <summary>
    /// Get the ButtonItem for the control alignment to right
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonAlignRight;

    /// <summary>
    /// Get the ButtonItem for the control alignment to top
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonAlignTop;

    /// <summary>
    /// Get the ButtonItem for the control alignment to middle
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonAlignMiddle;

    /// <summary>
    /// Get the ButtonItem for the control alignment to bottom
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonAlignBottom;

    /// <summary>
    /// Get the ButtonItem for the control size to equal width
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonSameWidth;

    /// <summary>
    /// Get the ButtonItem for the control size to equal height
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonSameHeight;

    /// <summary>
    /// Get the ButtonItem for the control size to equal both the width and height
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonSameSize;

    /// <summary>
    /// Get the ButtonItem for the control size to grid
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonSizeToGrid;

    /// <summary>
    /// Get the ButtonItem for the horizontal spacing
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonSpaceHorizontally;

    /// <summary>
    /// Get the ButtonItem for the horizontal spacing increase
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonIncreaseHorizontalSpacing;

    /// <summary>
    /// Get the ButtonItem for the horizontal spacing decrease
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonDecreaseHorizontalSpacing;

    /// <summary>
    /// Get the ButtonItem for the horizontal spacing remove
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonRemoveHorizontalSpacing;

    /// <summary>
    /// Get the ButtonItem for the vertical spacing
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonSpaceVertically;

    /// <summary>
    /// Get the ButtonItem for the vertical spacing increase
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonIncreaseVerticalSpacing;

    /// <summary>
    /// Get the ButtonItem for the vertical spacing decrease
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonDecreaseVerticalSpacing;

    /// <summary>
    /// Get the ButtonItem for the vertical spacing remove
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonRemoveVerticalSpacing;

    /// <summary>
    /// Get the ButtonItem for the center horizontal
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonCenterHorizontally;

    /// <summary>
    /// Get the ButtonItem for the center vertical
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonCenterVertically;

    /// <summary>
    /// Get the ButtonItem to bring to the front the control
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonBringToFront;

    /// <summary>
    /// Get the ButtonItem to bring the control to back
    /// <seealso cref="ButtonItem"/>
    /// </summary>
    public ButtonItem ButtonSendToBack;

    #endregion Public Fields

    #region Private Methods

    /// <summary>
    /// Creates every button, wires its click handler and adds it to the toolbar. It must run before
    /// Localize, which reads these fields.
    /// </summary>
    private void CreateButtons()
    {
      // The string is the button's resource key. Localize reads the same key, minus the
      // "Designer,Toolbar," prefix, for this button, so change both places together.
      ButtonAlignToGrid = CreateButton("Designer,Toolbar,LayoutAlignmentToolbar,AlignToGrid", Res.GetImage(98), btnAlignToGrid_Click);
      ButtonSizeToGrid = CreateButton("Designer,Toolbar,LayoutAlignmentToolbar,ResizeToGrid", Res.GetImage(57), btnSizeToGrid_Click);

      ButtonAlignLeft = CreateButton("Designer,Toolbar,LayoutAlignmentToolbar,AlignLeft", Res.GetImage(41), btnAlignLeft_Click);
      // BeginGroup starts a new visual group at this button. Each group below opens with one such
      // button.
      ButtonAlignLeft.BeginGroup = true;
      ButtonAlignCenter = CreateButton("Designer,Toolbar,LayoutAlignmentToolbar,AlignCenter", Res.GetImage(42), btnAlignCenter_Click);
      ButtonAlignRight = CreateButton("Designer,Toolbar,LayoutAlignmentToolbar,AlignRight", Res.GetImage(45), btnAlignRight_Click);
      ButtonAlignTop = CreateButton("Designer,Toolbar,LayoutAlignmentToolbar,AlignTop", Res.GetImage(46), btnAlignTop_Click);
      ButtonAlignTop.BeginGroup = true;
      ButtonAlignMiddle = CreateButton("Designer,Toolbar,LayoutAlignmentToolbar,AlignMiddle", Res.GetImage(47), btnAlignMiddle_Click);
      ButtonAlignBottom = CreateButton("Designer,Toolbar,LayoutAlignmentToolbar,AlignBottom", Res.GetImage(50), btnAlignBottom_Click);
      ButtonSameWidth = CreateButton("Designer,Toolbar,LayoutAlignmentToolbar,SameWidth", Res.GetImage(83), btnSameWidth_Click);
      ButtonSameWidth.BeginGroup = true;
      ButtonSameHeight = CreateButton("Designer,Toolbar,LayoutAlignmentToolbar,SameHeight", Res.GetImage(84), btnSameHeight_Click);
      ButtonSameSize = CreateButton("Designer,Toolbar,LayoutAlignmentToolbar,SameSize", Res.GetImage(91), btnSameSize_Click);

      // UpdateButtons enables this button only from three selected objects.
      ButtonSpaceHorizontally = CreateButton("Designer,Toolbar,LayoutAlignmentToolbar,SpaceHorizontally", Res.GetImage(44), btnHorizontalSpacingMake_Click);
      ButtonSpaceHorizontally.BeginGroup = true;
      ButtonIncreaseHorizontalSpacing = CreateButton("Designer,Toolbar,LayoutAlignmentToolbar,IncreaseHorizontalSpacing", Res.GetImage(92), btnHorizontalSpacingIncrease_Click);
      ButtonDecreaseHorizontalSpacing = CreateButton("Designer,Toolbar,LayoutAlignmentToolbar,DecreaseHorizontalSpacing", Res.GetImage(93), btnHorizontalSpacingDecrease_Click);
      ButtonRemoveHorizontalSpacing = CreateButton("Designer,Toolbar,LayoutAlignmentToolbar,RemoveHorizontalSpacing", Res.GetImage(94), btnHorizontalSpacingRemove_Click);
      ButtonSpaceVertically = CreateButton("Designer,Toolbar,LayoutAlignmentToolbar,SpaceVertically", Res.GetImage(49), btnVerticalSpacingMake_Click);
      ButtonSpaceVertically.BeginGroup = true;
      ButtonIncreaseVerticalSpacing = CreateButton("Designer,Toolbar,LayoutAlignmentToolbar,IncreaseVerticalSpacing", Res.GetImage(95), btnVerticalSpacingIncrease_Click);
      ButtonDecreaseVerticalSpacing = CreateButton("Designer,Toolbar,LayoutAlignmentToolbar,DecreaseVerticalSpacing", Res.GetImage(96), btnVerticalSpacingDecrease_Click);
      ButtonRemoveVerticalSpacing = CreateButton("Designer,Toolbar,LayoutAlignmentToolbar,RemoveVerticalSpacing", Res.GetImage(97), btnVerticalSpacingRemove_Click);
      ButtonCenterHorizontally = CreateButton("Designer,Toolbar,LayoutAlignmentToolbar,CenterHorizontally", Res.GetImage(43), btnCenterHorizontal_Click);
      ButtonCenterHorizontally.BeginGroup = true;
      ButtonCenterVertically = CreateButton("Designer,Toolbar,LayoutAlignmentToolbar,CenterVertically", Res.GetImage(48), btnCenterVertical_Click);

      // These two call the designer's Arrange commands directly, so they behave like the matching
      // menu items and take their creation keys from the menu branch.
      ButtonBringToFront = CreateButton("Designer,Menu,Arrange,BringToFront", Res.GetImage(14), Designer.cmdBringToFront.Invoke);
      ButtonBringToFront.BeginGroup = true;
      ButtonSendToBack = CreateButton("Designer,Menu,Arrange,SendToBack", Res.GetImage(15), Designer.cmdSendToBack.Invoke);

      // The order of this array is the order of the buttons on the toolbar. A separator appears
      // only before items whose BeginGroup was set above.
      Items.AddRange(new BaseItem[] { ButtonAlignToGrid, ButtonSizeToGrid, ButtonAlignLeft, ButtonAlignCenter, ButtonAlignRight,
        ButtonAlignTop, ButtonAlignMiddle, ButtonAlignBottom, ButtonSameWidth, ButtonSameHeight, ButtonSameSize,
        ButtonSpaceHorizontally, ButtonIncreaseHorizontalSpacing, ButtonDecreaseHorizontalSpacing, ButtonRemoveHorizontalSpacing,
        ButtonSpaceVertically, ButtonIncreaseVerticalSpacing, ButtonDecreaseVerticalSpacing, ButtonRemoveVerticalSpacing,
        ButtonCenterHorizontally, ButtonCenterVertically,
        ButtonBringToFront, ButtonSendToBack
      });
    }

    /// <summary>
    /// Recomputes Enabled for every button from the current selection. It runs on every selection
    /// change and content update, so it has to stay cheap.
    /// </summary>
    private void UpdateButtons()
    {
      bool componentSelected = Designer.SelectedComponents.Count > 0;
      bool threeOrMoreComponents = Designer.SelectedComponents.Count >= 3;
      bool twoOrMoreComponents = Designer.SelectedComponents.Count > 1;

      // Only the first selected component's flags are checked, so the rest of the selection does
      // not affect these three values. The Count guard keeps First from being read on an empty
      // selection.
      bool canChangeOrderComponents = Designer.SelectedComponents.Count > 0 && Designer.SelectedComponents.First.HasFlag(Flags.CanChangeOrder);
      bool canMoveComponents = Designer.SelectedComponents.Count > 0 && Designer.SelectedComponents.First.HasFlag(Flags.CanMove);
      bool canResizeComponents = Designer.SelectedComponents.Count > 0 && Designer.SelectedComponents.First.HasFlag(Flags.CanResize);
      
      // Grid alignment, grid sizing and the two centering buttons need one selected object.
      // Aligning or sizing objects to each other needs at least two.
      ButtonAlignToGrid.Enabled = componentSelected && canMoveComponents;
      ButtonAlignLeft.Enabled = twoOrMoreComponents && canMoveComponents;
      ButtonAlignCenter.Enabled = twoOrMoreComponents && canMoveComponents;
      ButtonAlignRight.Enabled = twoOrMoreComponents && canMoveComponents;
      ButtonAlignTop.Enabled = twoOrMoreComponents && canMoveComponents;
      ButtonAlignMiddle.Enabled = twoOrMoreComponents && canMoveComponents;
      ButtonAlignBottom.Enabled = twoOrMoreComponents && canMoveComponents;
      
      ButtonSameWidth.Enabled = twoOrMoreComponents && canResizeComponents;
      ButtonSameHeight.Enabled = twoOrMoreComponents && canResizeComponents;
      ButtonSameSize.Enabled = twoOrMoreComponents && canResizeComponents;
      ButtonSizeToGrid.Enabled = componentSelected && canResizeComponents;
      
      // Making the spacing even is enabled only from three objects, since two objects have a
      // single gap. Increasing, decreasing and removing spacing need only two.
      ButtonSpaceHorizontally.Enabled = threeOrMoreComponents && canMoveComponents;
      ButtonIncreaseHorizontalSpacing.Enabled = twoOrMoreComponents && canMoveComponents;
      ButtonDecreaseHorizontalSpacing.Enabled = twoOrMoreComponents && canMoveComponents;
      ButtonRemoveHorizontalSpacing.Enabled = twoOrMoreComponents && canMoveComponents;
      ButtonSpaceVertically.Enabled = threeOrMoreComponents && canMoveComponents;
      ButtonIncreaseVerticalSpacing.Enabled = twoOrMoreComponents && canMoveComponents;
      ButtonDecreaseVerticalSpacing.Enabled = twoOrMoreComponents && canMoveComponents;
      ButtonRemoveVerticalSpacing.Enabled = twoOrMoreComponents && canMoveComponents;
      ButtonCenterHorizontally.Enabled = componentSelected && canMoveComponents;
      ButtonCenterVertically.Enabled = componentSelected && canMoveComponents;

      // componentSelected is already implied by canChangeOrderComponents, which carries its own
      // Count check.
      ButtonBringToFront.Enabled = componentSelected && canChangeOrderComponents;
      ButtonSendToBack.Enabled = componentSelected && canChangeOrderComponents;
    }

    /// <summary>
    /// Each handler forwards the click to the matching method of the whole selection. The selection
    /// size and flags it receives are limited only by the Enabled rules in UpdateButtons.
    /// </summary>
    private void btnAlignToGrid_Click(object sender, EventArgs e)
    {
      Designer.SelectedComponents.AlignToGrid();
    }
    private void btnAlignLeft_Click(object sender, EventArgs e)
    {
      Designer.SelectedComponents.AlignLeft();
    }
    private void btnAlignCenter_Click(object sender, EventArgs e)
    {
      Designer.SelectedComponents.AlignCenter();
    }
    private void btnAlignRight_Click(object sender, EventArgs e)
    {
      Designer.SelectedComponents.AlignRight();
    }
    private void btnAlignTop_Click(object sender, EventArgs e)
    {
      Designer.SelectedComponents.AlignTop();
    }
    private void btnAlignMiddle_Click(object sender, EventArgs e)
    {
      Designer.SelectedComponents.AlignMiddle();
    }
    private void btnAlignBottom_Click(object sender, EventArgs e)
    {
      Designer.SelectedComponents.AlignBottom();
    }
    private void btnSameWidth_Click(object sender, EventArgs e)
    {
      Designer.SelectedComponents.SameWidth();
    }
    private void btnSameHeight_Click(object sender, EventArgs e)
    {
      Designer.SelectedComponents.SameHeight();
    }
    private void btnSameSize_Click(object sender, EventArgs e)
    {
      Designer.SelectedComponents.SameSize();
    }
    private void btnCenterHorizontal_Click(object sender, EventArgs e)
    {
      Designer.SelectedComponents.CenterHorizontally();
    }
    private void btnCenterVertical_Click(object sender, EventArgs e)
    {
      Designer.SelectedComponents.CenterVertically();
    }
    private void btnSizeToGrid_Click(object sender, EventArgs e)
    {
      Designer.SelectedComponents.SizeToGrid();
    }
    private void btnHorizontalSpacingMake_Click(object sender, EventArgs e)
    {
      Designer.SelectedComponents.SpaceHorizontally();
    }

    private void btnHorizontalSpacingIncrease_Click(object sender, EventArgs e)
    {
      Designer.SelectedComponents.IncreaseHorizontalSpacing();
    }

    private void btnHorizontalSpacingDecrease_Click(object sender, EventArgs e)
    {
      Designer.SelectedComponents.DecreaseHorizontalSpacing();
    }
    private void btnHorizontalSpacingRemove_Click(object sender, EventArgs e)
    {
      Designer.SelectedComponents.RemoveHorizontalSpacing();
    }

    private void btnVerticalSpacingMake_Click(object sender, EventArgs e)
    {
      Designer.SelectedComponents.SpaceVertically();
    }

    private void btnVerticalSpacingIncrease_Click(object sender, EventArgs e)
    {
      Designer.SelectedComponents.IncreaseVerticalSpacing();
    }

    private void btnVerticalSpacingDecrease_Click(object sender, EventArgs e)
    {
      Designer.SelectedComponents.DecreaseVerticalSpacing();
    }
    private void btnVerticalSpacingRemove_Click(object sender, EventArgs e)
    {
      Designer.SelectedComponents.RemoveVerticalSpacing();
    }
    #endregion Private Methods

    #region Public Methods

    /// <summary>
    /// Called when selection of components has changed
    /// </summary>
    /// <seealso cref="ToolbarBase.SelectionChanged"/>
    public override void SelectionChanged()
    {
      // Base handling runs first; then Enabled is recomputed for the new selection.
      base.SelectionChanged();
      UpdateButtons();
    }

    /// <summary>
    /// Called to update the text and the image of the appropriate toolbar button
    /// also called when other event occurs which are needed to update toolbar
    /// </summary>
    /// <seealso cref="ToolbarBase.UpdateContent"/>
    public override void UpdateContent()
    {
      base.UpdateContent();
      // Same order as SelectionChanged: base update first, then button states.
      UpdateButtons();
    }

    /// <summary>
    /// Update the toolbar captions according to localization
    /// </summary>
    /// <seealso cref="ToolbarBase.Localize"/>
    public override void Localize()
    {
      base.Localize();

      // Keys below are relative to "Designer,Toolbar". Each layout key must match the one passed
      // to CreateButton for the same button.
      MyRes res = new MyRes("Designer,Toolbar");
      Text = res.Get("");
      InitButton(ButtonAlignToGrid, res.Get("LayoutAlignmentToolbar,AlignToGrid"));
      InitButton(ButtonAlignLeft, res.Get("LayoutAlignmentToolbar,AlignLeft"));
      InitButton(ButtonAlignCenter, res.Get("LayoutAlignmentToolbar,AlignCenter"));
      InitButton(ButtonAlignRight, res.Get("LayoutAlignmentToolbar,AlignRight"));
      InitButton(ButtonAlignTop, res.Get("LayoutAlignmentToolbar,AlignTop"));
      InitButton(ButtonAlignMiddle, res.Get("LayoutAlignmentToolbar,AlignMiddle"));
      InitButton(ButtonAlignBottom, res.Get("LayoutAlignmentToolbar,AlignBottom"));
      InitButton(ButtonSameWidth, res.Get("LayoutAlignmentToolbar,SameWidth"));
      InitButton(ButtonSameHeight, res.Get("LayoutAlignmentToolbar,SameHeight"));
      InitButton(ButtonSameSize, res.Get("LayoutAlignmentToolbar,SameSize"));
      InitButton(ButtonSizeToGrid, res.Get("LayoutAlignmentToolbar,ResizeToGrid"));
      InitButton(ButtonSpaceHorizontally, res.Get("LayoutAlignmentToolbar,SpaceHorizontally"));
      InitButton(ButtonIncreaseHorizontalSpacing, res.Get("LayoutAlignmentToolbar,IncreaseHorizontalSpacing"));
      InitButton(ButtonDecreaseHorizontalSpacing, res.Get("LayoutAlignmentToolbar,DecreaseHorizontalSpacing"));
      InitButton(ButtonRemoveHorizontalSpacing, res.Get("LayoutAlignmentToolbar,RemoveHorizontalSpacing"));
      InitButton(ButtonSpaceVertically, res.Get("LayoutAlignmentToolbar,SpaceVertically"));
      InitButton(ButtonIncreaseVerticalSpacing, res.Get("LayoutAlignmentToolbar,IncreaseVerticalSpacing"));
      InitButton(ButtonDecreaseVerticalSpacing, res.Get("LayoutAlignmentToolbar,DecreaseVerticalSpacing"));
      InitButton(ButtonRemoveVerticalSpacing, res.Get("LayoutAlignmentToolbar,RemoveVerticalSpacing"));
      InitButton(ButtonCenterHorizontally, res.Get("LayoutAlignmentToolbar,CenterHorizontally"));
      InitButton(ButtonCenterVertically, res.Get("LayoutAlignmentToolbar,CenterVertically"));
      InitButton(ButtonBringToFront, res.Get("BringToFront"));
      InitButton(ButtonSendToBack, res.Get("SendToBack"));
    }
    #endregion Public Methods

    /// <inheritdoc/>
    public LayoutToolbar(Designer designer) : base(designer) 
    {
      Name = "LayoutToolbar";
      // Buttons must exist before Localize runs, because Localize passes each field to InitButton.
      // Swapping these two calls would pass null buttons.
      CreateButtons();
      Localize();
    }
  }
}
