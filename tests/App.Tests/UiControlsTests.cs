using System;
using System.Drawing;
using System.Windows.Forms;
using FastReport.DevComponents.DotNetBar;
using FastReport.Editor;
using FastReport.Editor.Syntax;
using Xunit;

namespace App.Tests
{
    // The stand-ins of stubs/UiControls: a bar item reached by click and by its shortcut, and the code editor's text.
    public class UiControlsTests
    {
        private class KeyForm : Form
        {
            // the path a key press takes through the form before the focused control sees it
            public bool Press(Keys keys)
            {
                Message msg = Message.Create(Handle, 0x100, (IntPtr)(int)(keys & Keys.KeyCode), IntPtr.Zero);
                return ProcessCmdKey(ref msg, keys);
            }
        }

        [Fact]
        public void MenuItemClickAndShortcutReachTheHandlerOnlyWhileEnabled()
        {
            using (KeyForm form = new KeyForm())
            {
                Bar menu = new Bar { MenuBar = true };
                ButtonItem file = new ButtonItem { Text = "File" };
                ButtonItem open = new ButtonItem { Text = "Open" };
                int clicks = 0;
                open.Click += (s, e) => { Assert.Same(open, s); clicks++; };
                open.Shortcuts.Add(eShortcut.CtrlO);
                file.SubItems.Add(open);
                menu.Items.Add(file);
                form.Controls.Add(menu);
                form.Show();

                ToolStripMenuItem shownFile = (ToolStripMenuItem)((ToolStrip)menu).Items[0];
                shownFile.DropDownItems[0].PerformClick();
                Assert.True(form.Press(Keys.Control | Keys.O));
                Assert.Equal(2, clicks);

                open.Enabled = false;
                form.Press(Keys.Control | Keys.O);
                Assert.Equal(2, clicks);
            }
        }

        [Fact]
        public void EditorShowsTheSourceTextAndCutPasteEditsItAsModified()
        {
            TextSource source = new TextSource { Text = "a = 1;\r\nb = 2;" };
            using (Form form = new Form())
            using (SyntaxEdit edit = new SyntaxEdit())
            {
                form.Controls.Add(edit);
                form.Show();
                edit.Source = source;
                Assert.Equal("a = 1;\r\nb = 2;", edit.Text);
                Assert.False(edit.Modified);

                edit.Position = new Point(0, 1);
                edit.Selection.InsertString("c = 3;\r\n");
                Assert.True(edit.Modified);
                Assert.Equal("a = 1;\r\nc = 3;\r\nb = 2;", source.Text);

                edit.Select(0, 8);
                edit.Selection.Cut();
                edit.Position = new Point(6, 1);
                edit.Selection.Paste();
                Assert.Equal("c = 3;\r\nb = 2;a = 1;\r\n", source.Text);
            }
        }
    }
}
