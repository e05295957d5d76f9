/*
 * Shows the program's name from the designer-built labels and a version label filled from the
 * number the caller passes in. The constructor adds a one-item menu whose OK item sets the dialog
 * result and closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MyContact
{
	/// <summary>
	/// Shows the program's name and version; OK in its menu closes it.
	/// </summary>
	public class FrmAbout : System.Windows.Forms.Form
	{
    MainMenu mnuBar;
    MenuItem mitOK;
    private System.Windows.Forms.Label labelName;
    private System.Windows.Forms.Label labelVersion;

    public FrmAbout(decimal progVersion)
    {
      // This must run before the version text is set, because it is what creates labelVersion.
      InitializeComponent();
      mnuBar = new MainMenu();
      mitOK = new MenuItem();
      mnuBar.MenuItems.Add(mitOK);
      mitOK.Text = "OK";
      mitOK.Click += new EventHandler(mitOK_Click);
      this.Menu = mnuBar;

      labelVersion.Text = "Version " + progVersion.ToString();
    }

    private void mitOK_Click(object sender, EventArgs e)
    {
      // Setting DialogResult before Close lets a caller that used ShowDialog read OK as the
      // result.
      DialogResult = DialogResult.OK;
      Close();
    }

    #region Windows Form Designer generated code
    private void InitializeComponent()
    {
      this.labelName = new System.Windows.Forms.Label();
      this.labelVersion = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // labelName
      // 
      this.labelName.Location = new System.Drawing.Point(10, 20);
      this.labelName.Name = "labelName";
      this.labelName.Size = new System.Drawing.Size(200, 23);
      this.labelName.Text = "My Contact";
      // 
      // labelVersion
      // 
      this.labelVersion.Location = new System.Drawing.Point(10, 50);
      this.labelVersion.Name = "labelVersion";
      this.labelVersion.Size = new System.Drawing.Size(200, 23);
      // 
      // FrmAbout
      // 
      this.ClientSize = new System.Drawing.Size(251, 266);
      this.Controls.Add(this.labelName);
      this.Controls.Add(this.labelVersion);
      this.Name = "FrmAbout";
      this.Text = "About";
      this.ResumeLayout(false);

    }
    #endregion

  }//class
}//namespace
