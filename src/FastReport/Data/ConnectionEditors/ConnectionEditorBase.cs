/*
 * Provides the controls that edit a connection string: a base control that keeps the string in a
 * field, and an XML editor that keeps none and holds only the text of a file box. ConnectionString
 * goes through the virtual GetConnectionString and SetConnectionString. So the XML editor builds
 * and parses the string through XmlDataConnection's XmlFile property, and the browse button only
 * fills the text box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FastReport.Data.ConnectionEditors
{
  /// <summary>A control editing a connection string, shown in the connection form.</summary>
  public class ConnectionEditorBase : UserControl
  {
    private string connectionString = "";

    public virtual string ConnectionString
    {
      get { return GetConnectionString(); }
      set { SetConnectionString(value); }
    }

    protected virtual string GetConnectionString()
    {
      return connectionString;
    }

    protected virtual void SetConnectionString(string value)
    {
      // A null value is stored as an empty string, so the base getter never returns null.
      connectionString = value ?? "";
    }

    /// <summary>Lays the controls out after the editor is placed and scaled.</summary>
    public virtual void UpdateLayout()
    {
    }
  }

  /// <summary>The editor of an XML connection: the file name and a browse button.</summary>
  public class XmlConnectionEditor : ConnectionEditorBase
  {
    private Label lblFile;
    private TextBox tbFile;
    private Button btnBrowse;

    public XmlConnectionEditor()
    {
      lblFile = new Label();
      lblFile.Text = "XML file:";
      lblFile.Location = new Point(12, 12);
      lblFile.AutoSize = true;
      tbFile = new TextBox();
      tbFile.Location = new Point(12, 32);
      tbFile.Width = 260;
      btnBrowse = new Button();
      btnBrowse.Text = "...";
      btnBrowse.Location = new Point(276, 31);
      btnBrowse.Width = 28;
      btnBrowse.Click += BtnBrowse_Click;
      Controls.AddRange(new Control[] { lblFile, tbFile, btnBrowse });
      Size = new Size(320, 64);
    }

    private void BtnBrowse_Click(object sender, EventArgs e)
    {
      using (OpenFileDialog dialog = new OpenFileDialog())
      {
        dialog.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
        if (dialog.ShowDialog() == DialogResult.OK)
          tbFile.Text = dialog.FileName;
      }
    }

    protected override string GetConnectionString()
    {
      // A throwaway connection is used only to format the file name as its connection string.
      XmlDataConnection c = new XmlDataConnection();
      c.XmlFile = tbFile.Text;
      return c.ConnectionString;
    }

    protected override void SetConnectionString(string value)
    {
      XmlDataConnection c = new XmlDataConnection();
      // Parsing goes through a throwaway connection too, so a string with no XmlFile key leaves
      // the file box empty.
      c.ConnectionString = value;
      tbFile.Text = c.XmlFile;
    }
  }
}
