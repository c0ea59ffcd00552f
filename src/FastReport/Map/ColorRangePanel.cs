/*
 * Edits one ColorRange in place. Two text boxes hold its start and end values, and a color combo
 * holds its color. When a box loses focus or a color is picked, the new value is written straight
 * into the shared range object and RangeChanged is raised so the owning editor can react. Each box
 * is then refilled with the value as it was parsed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FastReport.Utils;
using System.Globalization;

namespace FastReport.Map
{
    internal class ColorRangePanel : Panel
    {
        #region Private Fields

        TextBox tbStartValue;
        TextBox tbEndValue;
        FastReport.Controls.ColorComboBox cbColor;
        ColorRange range;
        EventHandler changed;

        /// <summary>
        /// Uses a fixed layout: start box at x 0, end box at 64, and color combo at 128 with width
        /// 155. Together these fill the 284 by 24 size that the editor stacks.
        /// </summary>
        public ColorRangePanel(ColorRange range)
        {
            this.range = range;

            tbStartValue = new System.Windows.Forms.TextBox();
            tbStartValue.Parent = this;
            tbStartValue.Bounds = new Rectangle(0, 0, 60, 20);
            tbStartValue.Text = GetStringValue(range.StartValue);
            tbStartValue.Leave += new EventHandler(tbStartValue_Leave);

            tbEndValue = new System.Windows.Forms.TextBox();
            tbEndValue.Parent = this;
            tbEndValue.Bounds = new Rectangle(64, 0, 60, 20);
            tbEndValue.Text = GetStringValue(range.EndValue);
            tbEndValue.Leave += new EventHandler(tbEndValue_Leave);

            cbColor = new FastReport.Controls.ColorComboBox();
            cbColor.ShowColorName = true;
            cbColor.Parent = this;
            cbColor.Bounds = new Rectangle(128, 0, 155, 21);
            cbColor.Color = range.Color;
            cbColor.ColorSelected += new EventHandler(cbColor_ColorSelected);

            this.Size = new Size(284, 24);
        }

        #endregion // Private Fields

        #region Public Events

        public event EventHandler RangeChanged
        {
            add { changed += value; }
            remove { changed -= value; }
        }

        #endregion // Public Events

        #region Private Methods

        private void OnRangeChanged()
        {
            if (changed != null)
                changed(this, EventArgs.Empty);
        }

        /// <summary>
        /// NaN means no value and is shown as the localized none text. Other numbers use invariant
        /// formatting, so 2.5 shows as "2.5" in any locale.
        /// </summary>
        private string GetStringValue(double value)
        {
            if (double.IsNaN(value))
                return Res.Get("ComponentMenu,Line,SpatialData,DataColumn,None");
            else
                return value.ToString(CultureInfo.InvariantCulture.NumberFormat);
        }

        /// <summary>
        /// Commas are turned into dots before parsing, so "1,5" reads as 1.5 and "1,000" reads as
        /// 1.0. Any text that fails to parse, including the none text, becomes NaN.
        /// </summary>
        private double GetDoubleValue(string s)
        {
            try
            {
                return double.Parse(s.Replace(',','.'), CultureInfo.InvariantCulture.NumberFormat);
            }
            catch
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// Writing the parsed value back lets the user see how the input was read; for example,
        /// "abc" becomes the none text. The event fires on every leave, even when the value did not
        /// change.
        /// </summary>
        private void tbStartValue_Leave(object sender, EventArgs e)
        {
            range.StartValue = GetDoubleValue(tbStartValue.Text);
            tbStartValue.Text = GetStringValue(range.StartValue);
            OnRangeChanged();
        }

        private void tbEndValue_Leave(object sender, EventArgs e)
        {
            range.EndValue = GetDoubleValue(tbEndValue.Text);
            tbEndValue.Text = GetStringValue(range.EndValue);
            OnRangeChanged();
        }

        /// <summary>
        /// Unlike the text boxes, the color is applied as soon as it is selected, not when focus
        /// leaves.
        /// </summary>
        private void cbColor_ColorSelected(object sender, EventArgs e)
        {
            range.Color = cbColor.Color;
            OnRangeChanged();
        }

        #endregion // Private Methods
    }    
}
