/*
 * Shows one editing row per color range, stacked top to bottom, and forwards an edit made in any
 * row as this control's single RangeChanged event. Assigning Ranges throws away the old rows and
 * builds new ones.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace FastReport.Map
{
    internal class ColorRangeEditorControl : Panel
    {
        #region Private Fields

        private ColorRanges ranges;
        private EventHandler changed;

        #endregion // Private Fields

        #region Public Properties

        public ColorRangeEditorControl()
        {
            this.Size = new Size(284, 240);            
        }

        public event EventHandler RangeChanged
        {
            add { changed += value; }
            remove { changed -= value; }
        }

        public ColorRanges Ranges
        {
            get { return ranges; }
            // The value must not be null, because Draw enumerates its Ranges list straight away.
            set { ranges = value; Draw(); }
        }
               

        #endregion // Public Properties

        #region Private Methods

        private void OnRangeChanged()
        {
            if (changed != null)
                changed(this, EventArgs.Empty);
        }

        void ColorRange_RangeChanged(object sender, EventArgs e)
        {
            OnRangeChanged();
        }

        /// <summary>
        /// Walks from the end because disposing a child can take it out of Controls, which would
        /// shift the indexes of the children after it.
        /// </summary>
        void DeleteAllControls()
        {
            int index = this.Controls.Count - 1;
            while (index >= 0)
            {
                this.Controls[index].Dispose();
                index -= 1;
            }
            this.Controls.Clear();
        }

        /// <summary>
        /// Each ColorRangePanel is 24 pixels tall, so three ranges get their rows at tops 0, 24 and
        /// 48.
        /// </summary>
        private void Draw()
        {
            DeleteAllControls();

            int offset = 0;
            foreach (ColorRange range in Ranges.Ranges)
            {
                ColorRangePanel panel = new ColorRangePanel(range);
                panel.RangeChanged += new EventHandler(ColorRange_RangeChanged);
                this.Controls.Add(panel);

                panel.Top = offset;
                offset += panel.Height;
            }
        }
        #endregion // Private Methods
    }
}
