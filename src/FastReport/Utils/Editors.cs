/*
 * Builds and shows a modal expression editor entirely in code: a multiline text box on the left,
 * the report's data tree on the right, and OK and Cancel buttons at the bottom. Fixed bounds and
 * anchors make resizing stretch the text box and tree. The caller gets back either the edited text
 * or its own input unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FastReport.Controls;

namespace FastReport.Utils
{
  /// <summary>The editors that property controls open.</summary>
  internal static class Editors
  {
    /// <summary>
    /// Shows the expression editor: the text and the report's data tree (a double click inserts "[item]").
    /// Returns the edited expression, or the given one if the editor is cancelled.
    /// </summary>
    public static string EditExpression(Report report, string expression)
    {
      using (Form form = new Form())
      using (TextBox textBox = new TextBox())
      using (DataTreeView tree = new DataTreeView())
      using (Button ok = new Button())
      using (Button cancel = new Button())
      {
        form.Text = Res.Get("Forms,ExpressionEditor");
        form.ClientSize = new Size(560, 320);
        form.StartPosition = FormStartPosition.CenterScreen;
        form.MinimizeBox = false;
        form.ShowInTaskbar = false;

        textBox.Multiline = true;
        textBox.ScrollBars = ScrollBars.Both;
        textBox.Bounds = new Rectangle(8, 8, 360, 270);
        textBox.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
        textBox.Text = expression;

        tree.Bounds = new Rectangle(376, 8, 176, 270);
        tree.Anchor = AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
        // With no report the tree stays empty, and the editor works as a plain text box.
        if (report != null)
          tree.CreateNodes(report.Dictionary);
        tree.NodeMouseDoubleClick += (s, e) =>
        {
          // An empty SelectedItem means the clicked node cannot be inserted; otherwise the
          // bracketed name replaces the text box's selection, or goes in at the caret when nothing
          // is selected.
          if (tree.SelectedItem != "")
            textBox.SelectedText = "[" + tree.SelectedItem + "]";
        };

        ok.Text = Res.Get("Buttons,OK");
        ok.DialogResult = DialogResult.OK;
        ok.Bounds = new Rectangle(396, 288, 75, 23);
        ok.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
        cancel.Text = Res.Get("Buttons,Cancel");
        cancel.DialogResult = DialogResult.Cancel;
        cancel.Bounds = new Rectangle(477, 288, 75, 23);
        cancel.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
        // Enter and Escape close the dialog through these buttons, whose DialogResult values
        // decide what ShowDialog returns.
        form.AcceptButton = ok;
        form.CancelButton = cancel;
        form.Controls.AddRange(new Control[] { textBox, tree, ok, cancel });

        // The text is read before the using blocks dispose of the form and its controls.
        return form.ShowDialog() == DialogResult.OK ? textBox.Text : expression;
      }
    }
  }
}
