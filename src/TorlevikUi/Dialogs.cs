using System.Drawing;
using System.Windows.Forms;
using TorlevikApi;

namespace TorlevikUi
{
  /// <summary>The application's message dialogs.</summary>
  public static class Dialogs
  {
    /// <summary>Shows an error; with no user at the screen (<see cref="Api.IsWeb"/>) it is kept as the last error.</summary>
    public static void Stop(string message)
    {
      if (Api.IsWeb)
        Api.SetLastError(message);
      else
        MessageBox.Show(Globals.iw, message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
    }

    /// <summary>Asks with two buttons; returns the number of the button pressed (closing the dialog answers the last).</summary>
    public static int Answer2Buttons(string message, string button1, string button2)
    {
      return Answer(message, button1, button2);
    }

    /// <summary>Asks with three buttons; returns the number of the button pressed (closing the dialog answers the last).</summary>
    public static int Answer3Buttons(string message, string button1, string button2, string button3)
    {
      return Answer(message, button1, button2, button3);
    }

    private static int Answer(string message, params string[] buttons)
    {
      using (Form form = new Form())
      {
        form.Text = Application.ProductName;
        form.FormBorderStyle = FormBorderStyle.FixedDialog;
        form.StartPosition = FormStartPosition.CenterParent;
        form.MinimizeBox = false;
        form.MaximizeBox = false;
        form.ShowInTaskbar = false;
        form.ClientSize = new Size(System.Math.Max(360, 16 + buttons.Length * 96), 100);
        Label label = new Label();
        label.Text = message;
        label.SetBounds(12, 12, form.ClientSize.Width - 24, 44);
        form.Controls.Add(label);
        int answer = buttons.Length;
        for (int i = 0; i < buttons.Length; i++)
        {
          Button button = new Button();
          button.Text = buttons[i];
          button.SetBounds(12 + i * 96, 64, 88, 24);
          int number = i + 1;
          button.Click += (s, e) => { answer = number; form.Close(); };
          form.Controls.Add(button);
          if (i == 0)
            form.AcceptButton = button;
          if (i == buttons.Length - 1)
            form.CancelButton = button;
        }
        form.ShowDialog(Globals.iw);
        return answer;
      }
    }
  }
}
