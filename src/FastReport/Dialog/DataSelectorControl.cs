/*
 * A two-list picker for dialog filters: values from a data column fill the left list, four buttons
 * move the selected or all items between the lists, and the right list's contents become the
 * filter value as a string array. Every child control sits on one panel, which is assigned as the
 * component's Control. Each move raises OnFilterChanged and then refreshes which buttons are
 * enabled. Layout is recalculated from the panel size whenever the panel resizes or Width or
 * Height is set.
 */
using FastReport.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FastReport.Design;
using FastReport.Data;
using System.ComponentModel.Design;
using FastReport;
using System.Drawing.Design;

namespace FastReport.Dialog
{
    /// <summary>
    /// Represents the <b>DataFilter</b> filter.
    /// </summary>
    public class DataSelectorControl : DataFilterBaseControl
    {
        /// <summary>
        /// Hosts both lists and all four buttons; SetControlBounds lays them out from its size and
        /// Draw paints its children.
        /// </summary>
        Panel panel;
        ListBox leftListBox;
        ListBox rightListBox;
        Button buttonLeftSelected;
        Button buttonLeftAll;
        Button buttonRightSelected;
        Button buttonRightAll;

        /// <summary>
        /// Indicates whether items should be sorted
        /// </summary>
        [DefaultValue(false)]
        [Category("Behavior")]
        public bool Sorted
        {
            get
            {
                // Only the left list is read, so the getter relies on the setter keeping both
                // lists in step.
                return leftListBox.Sorted;
            }
            set
            {
                leftListBox.Sorted = rightListBox.Sorted = value;
            }
        }


        /// <summary>
        /// Creates a new <b>DataFilter</b> object.
        /// </summary>
        public DataSelectorControl()
        {
            // components
            panel = new Panel();
            panel.Resize += OnSelectorControlPanelResize;

            leftListBox = new ListBox();
            leftListBox.Parent = panel;
            // Turning off IntegralHeight lets the list take exactly the panel height instead of
            // snapping to whole rows.
            leftListBox.IntegralHeight = false;
            // MultiExtended allows Shift and Ctrl multi-selection, which the move handlers drain
            // item by item through SelectedItems.
            leftListBox.SelectionMode = SelectionMode.MultiExtended;
            leftListBox.SelectedIndexChanged += OnLeftListBoxSelectedIndexChanged;

            rightListBox = new ListBox();
            rightListBox.Parent = panel;
            rightListBox.IntegralHeight = false;
            rightListBox.SelectionMode = SelectionMode.MultiExtended;
            rightListBox.SelectedIndexChanged += OnRightListBoxSelectedIndexChanged;

            buttonLeftSelected = new Button();
            buttonLeftSelected.Parent = panel;
            buttonLeftSelected.Text = ">";
            buttonLeftSelected.Click += OnButtonLeftSelectedClick;

            buttonLeftAll = new Button();
            buttonLeftAll.Parent = panel;
            buttonLeftAll.Text = ">>";
            buttonLeftAll.Click += OnButtonLeftAllClick;

            buttonRightSelected = new Button();
            buttonRightSelected.Parent = panel;
            buttonRightSelected.Text = "<";
            buttonRightSelected.Click += OnButtonRightSelectedClick;

            buttonRightAll = new Button();
            buttonRightAll.Parent = panel;
            buttonRightAll.Text = "<<";
            buttonRightAll.Click += OnButtonRightAllClick;

            // Control
            Control = panel;
            // Both lists are still empty here, so all four buttons start disabled.
            UpdateControlsState();
            SetControlBounds();
        }

        public override float Width
        {
            get => base.Width;
            set
            {
                base.Width = value;
                // Re-runs the layout after the base setter so the children follow the new size.
                SetControlBounds();
            }
        }

        public override float Height
        {
            get => base.Height;
            set
            {
                base.Height = value;
                SetControlBounds();
            }
        }

        /// <summary>
        /// Hidden from the property grid only; the value still passes straight through to the base.
        /// </summary>
        [Browsable(false)]
        public new bool AutoFill
        {
            get => base.AutoFill;
            set => base.AutoFill = value;
        }

        [Browsable(false)]
        public new bool AutoFilter
        {
            get => base.AutoFilter;
            set => base.AutoFilter = value;
        }


        private void SetControlBounds()
        {
            // Example: a 300x100 panel gives lists 122 wide, the right one at x 178, and buttons
            // 32x24 at x 134 with tops at 0, 25, 72 and 97. That leaves 12 px on each side of the
            // buttons, and a gap between the second and third buttons.
            leftListBox.Size = new Size((panel.Width / 2) - 28, panel.Height);

            rightListBox.Size = leftListBox.Size;
            rightListBox.Left = panel.Width - rightListBox.Width;

            buttonLeftSelected.Size = new Size(32, 24);
            buttonLeftSelected.Location = new Point(rightListBox.Left - 44, 0);

            buttonLeftAll.Size = buttonLeftSelected.Size;
            buttonLeftAll.Location = new Point(buttonLeftSelected.Left, buttonLeftSelected.Height + 1);

            buttonRightSelected.Size = buttonLeftSelected.Size;
            buttonRightSelected.Location = new Point(buttonLeftSelected.Left, buttonLeftSelected.Height * 3);

            buttonRightAll.Size = buttonLeftSelected.Size;
            buttonRightAll.Location = new Point(buttonLeftSelected.Left, buttonRightSelected.Bottom + 1);
        }

        private void UpdateControlsState()
        {
            // Moving selected items needs a selection, and moving all needs at least one item in
            // the source list.
            buttonLeftSelected.Enabled = leftListBox.SelectedItems.Count > 0;
            buttonLeftAll.Enabled = leftListBox.Items.Count > 0;

            buttonRightSelected.Enabled = rightListBox.SelectedItems.Count > 0;
            buttonRightAll.Enabled = rightListBox.Items.Count > 0;
        }

        private void OnSelectorControlPanelResize(object sender, EventArgs e)
        {
            SetControlBounds();
        }

        private void OnButtonLeftSelectedClick(object sender, EventArgs e)
        {
            // Each pass removes the first remaining selected item. firstIndex ends at the spot
            // where the last removed item was, which is where the item that followed it now sits.
            // Example: in A,B,C,D,E with B and D selected, the list becomes A,C,E and index 2
            // selects E.
            int firstIndex = 0;
            while (leftListBox.SelectedItems.Count > 0)
            {
                object item = leftListBox.SelectedItems[0];
                firstIndex = leftListBox.Items.IndexOf(item);
                leftListBox.Items.Remove(item);
                rightListBox.Items.Add(item);
            }

            // If the last item was moved, firstIndex equals Count, so it steps back onto the new
            // last item.
            if (firstIndex >= leftListBox.Items.Count)
            {
                firstIndex = leftListBox.Items.Count - 1;
            }
            if (firstIndex < 0)
            {
                firstIndex = 0;
            }
            // When the list has been emptied, firstIndex is 0 and Count is 0, so nothing is
            // selected.
            if (firstIndex < leftListBox.Items.Count)
            {
                leftListBox.SelectedIndex = firstIndex;
            }
            // Listeners are told about the new right-list contents before the buttons are
            // refreshed.
            OnFilterChanged();
            UpdateControlsState();
        }

        private void OnButtonLeftAllClick(object sender, EventArgs e)
        {
            // Items are taken from the front, so they are appended to the right list in their
            // left-list order, unless Sorted reorders them.
            while (leftListBox.Items.Count > 0)
            {
                object item = leftListBox.Items[0];
                leftListBox.Items.Remove(item);
                rightListBox.Items.Add(item);
            }
            OnFilterChanged();
            UpdateControlsState();
        }

        private void OnButtonRightSelectedClick(object sender, EventArgs e)
        {
            // Mirror of the left-to-right move: drains the right list's selection into the left
            // list and reselects next to the removed block.
            int firstIndex = 0;
            while (rightListBox.SelectedItems.Count > 0)
            {
                object item = rightListBox.SelectedItems[0];
                firstIndex = rightListBox.Items.IndexOf(item);
                rightListBox.Items.Remove(item);
                leftListBox.Items.Add(item);
            }

            if (firstIndex >= rightListBox.Items.Count)
            {
                firstIndex = rightListBox.Items.Count - 1;
            }
            if (firstIndex < 0)
            {
                firstIndex = 0;
            }
            if (firstIndex < rightListBox.Items.Count)
            {
                rightListBox.SelectedIndex = firstIndex;
            }
            OnFilterChanged();
            UpdateControlsState();
        }

        private void OnButtonRightAllClick(object sender, EventArgs e)
        {
            // Mirror of moving everything right, preserving order when appending to the left list.
            while (rightListBox.Items.Count > 0)
            {
                object item = rightListBox.Items[0];
                rightListBox.Items.Remove(item);
                leftListBox.Items.Add(item);
            }
            OnFilterChanged();
            UpdateControlsState();
        }

        private void OnRightListBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControlsState();
        }

        private void OnLeftListBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControlsState();
        }



        protected override void FillData(DataSourceBase dataSource, Column column)
        {
            // Only the left list is refilled; items already moved to the right list stay there.
            leftListBox.Items.Clear();
            leftListBox.Items.AddRange(GetListOfData(dataSource, column));
            // Preselecting the first item enables the ">" button right away.
            if (leftListBox.Items.Count > 0)
                leftListBox.SelectedIndex = 0;
            UpdateControlsState();
        }

        protected override object GetValue()
        {
            List<string> list = new List<string>();
            // The typed foreach casts each item to string, so the right list must hold only
            // strings. An empty right list yields an empty array.
            foreach (string item in rightListBox.Items)
                list.Add(item);
            return list.ToArray();
        }

        public override void Draw(FRPaintEventArgs e)
        {
            base.Draw(e);

            // A zero-sized control is skipped, so no bitmap is made for it.
            if (Control.Width > 0 && Control.Height > 0)
            {
                // Each child is painted as a bitmap at its offset within the panel, relative to
                // the component's absolute position.
                foreach (Control control in panel.Controls)
                {
                    using (var image = DrawUtils.DrawToBitmap(control, true))
                        e.Graphics.DrawImage(image, (int)AbsLeft + control.Left, (int)AbsTop + control.Top);
                }
            }
        }

        public override void Serialize(FRWriter writer)
        {
            // The reference object from the writer supplies default values, so Sorted is written
            // only when it differs from the reference.
            DataSelectorControl c = writer.DiffObject as DataSelectorControl;
            base.Serialize(writer);

            if (Sorted != c.Sorted)
                writer.WriteBool("Sorted", Sorted);
        }
    }
}
