/*
 * Pairs a component type with a name, and wraps a tab item around its own fill-docked panel so a
 * document can be shown as a tab. The tab builds its panel first, is then added to a tab strip,
 * and is later selected or removed through that strip.
 */
using FastReport.DevComponents.DotNetBar;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime;
using System.Windows.Forms;

namespace FastReport.Design
{
	internal class ConnectionEntry
	{
		public Type ComponentType;
		public string ComponentName;

		public ConnectionEntry(Type type, string name)
		{
			ComponentType = type;
			ComponentName = name;
		}
	}

	// represents a modern-like document window
	internal class DocumentWindow : TabItem
	{
		#region Properties

		public Control Panel
		{
			get { return AttachedControl; }
		}

		#endregion // Properties


		#region Public Methods

		public DocumentWindow()
		{
			var panel = new TabControlPanel();
			panel.Dock = DockStyle.Fill;
			panel.TabItem = this;
			AttachedControl = panel;
		}
		/// <summary>
		/// Adds the tab and its panel to the strip, then overrides the strip's default panel
		/// padding.
		/// </summary>
		public void AddToTabStrip(FastReport.DevComponents.DotNetBar.TabControl tabControl)
		{
			TabControlPanel panel = AttachedControl as TabControlPanel;

			tabControl.Tabs.Add(this);
			tabControl.Controls.Add(panel);
			tabControl.ApplyDefaultPanelStyle(panel);
			panel.Padding = new Padding(0, 0, 0, 0);
			// The simulated theme gets a bottom border, and the one-pixel bottom padding keeps
			// panel content from covering that border line.
			if (tabControl.Style == eTabStripStyle.SimulatedTheme)
			{
				panel.Style.BorderSide = eBorderSide.Bottom;
				panel.Padding = new Padding(0, 0, 0, 1);
				panel.Style.BorderColor.Color = SystemColors.ControlDark;
			}
		}

		/// <summary>
		/// Goes through Parent, so the tab must already be on a strip.
		/// </summary>
		public void ActivateTab()
		{
			Parent.SelectedTab = this;
		}

		public void CloseTab()
		{
			Parent.Tabs.Remove(this);
			// The tab is disposed after removal and cannot be added again.
			Dispose();
		}

		#endregion // Public Methods
	}

}
