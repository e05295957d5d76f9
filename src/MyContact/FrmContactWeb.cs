/*
 * Shows a two-row list of web addresses and lets the user pick one. The caller sets mForm and
 * webAddress before showing the form, because the Load handler reads row labels from entries 50
 * and 51 of mForm.fieldName, row values from webAddress and the shading color from
 * mForm.rowShaded. The SelectedIndexChanged handler tracks the chosen row in fieldOrderIdx. Go
 * copies that row's address into retAddress and closes with DialogResult.OK, and Cancel closes
 * with DialogResult.Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MyContact
{
	public class FrmContactWeb : System.Windows.Forms.Form
	{
    public System.Windows.Forms.ListView lvFieldOrder;
    MainMenu mnuBar;
    MenuItem mitGo;
    MenuItem mitCancel;
    /// <summary>
    /// Row that Go reads from; starts on row 0 and follows the list selection.
    /// </summary>
    private int fieldOrderIdx = 0;
    public MainForm mForm= null;
    /// <summary>
    /// Slot 0 fills the first row and slot 1 the second; Load reads both slots.
    /// </summary>
    public string[] webAddress= new string[2];
    /// <summary>
    /// Load sets this to row 0's address, so it still holds that value after Cancel; callers tell
    /// the outcomes apart by DialogResult.
    /// </summary>
    public string retAddress ="";
    private System.Windows.Forms.ColumnHeader lvFieldOrderHeader1 = new System.Windows.Forms.ColumnHeader();
    private System.Windows.Forms.ColumnHeader lvFieldOrderHeader2 = new System.Windows.Forms.ColumnHeader();

    private System.ComponentModel.IContainer components = null;

    public FrmContactWeb()
    {
      InitializeComponent();
      mnuBar = new MainMenu();
      mitGo = new MenuItem();
      mitCancel = new MenuItem();
      mnuBar.MenuItems.Add(mitGo);
      mnuBar.MenuItems.Add(mitCancel);
      mitGo.Text = "Go";
      mitGo.Click += new EventHandler(mitGo_Click);
      this.Menu = mnuBar;
      mitCancel.Text = "Cancel";
      mitCancel.Click += new EventHandler(mitCancel_Click);

      lvFieldOrderHeader1.Text = "Web type";
      lvFieldOrderHeader2.Text = "Address";

      lvFieldOrder = new System.Windows.Forms.ListView();
      lvFieldOrder.Location = new System.Drawing.Point(0, 5);
      lvFieldOrder.Name = "lvFieldOrder";
      lvFieldOrder.Size = new System.Drawing.Size(235, 150);
      lvFieldOrder.TabIndex = 0;
      lvFieldOrder.View = System.Windows.Forms.View.Details;
      lvFieldOrder.FullRowSelect = true;
      this.Controls.Add(lvFieldOrder);
      lvFieldOrder.Columns.Add(lvFieldOrderHeader1);
      lvFieldOrder.Columns.Add(lvFieldOrderHeader2);
      lvFieldOrder.SelectedIndexChanged += new System.EventHandler(this.lvFieldOrderSelectedIndexChanged);

      lvFieldOrder.Width = this.Width;
    }

    private void mitCancel_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }
    private void mitGo_Click(object sender, EventArgs e)
    {
      retAddress = lvFieldOrder.Items[fieldOrderIdx].SubItems[1].Text;
      DialogResult = DialogResult.OK;
      Close();
    }

    private void FrmContactWeb_Load(object sender, EventArgs e)
    {
      string[] sText = new string[2];
      ListViewItem itmX;
      int listHeight = 23;

      for (int fldX = 0; fldX < 2; fldX++)
      {
        //======field name
        switch (fldX)
        {
          case 0:
            sText[0] = mForm.fieldName[50];
            break;
          case 1:
            sText[0] = mForm.fieldName[51];
            break;
          default:
            sText[0] = "Web";
            break;
        }
        // Grows by fldX*23+23 on each pass, from 23 to 46 after row 0 and to 92 after row 1, and
        // that total becomes the list height.
        listHeight = listHeight + (fldX * 23)+23;
        //======field value
     
        sText[1] = webAddress[fldX];
        itmX = new ListViewItem(sText);

        lvFieldOrder.Items.Add(itmX);
        // A width of -1 sizes each column to its widest item, so it is redone after each added
        // row.
        lvFieldOrder.Columns[0].Width = -1;
        lvFieldOrder.Columns[1].Width = -1;
        if (fldX % 2 == 1) itmX.BackColor = mForm.rowShaded;
      }//for fldX
      lvFieldOrder.Items[0].Selected = true;
      fieldOrderIdx = 0;
      retAddress = lvFieldOrder.Items[fieldOrderIdx].SubItems[1].Text;
      lvFieldOrder.Height  = listHeight;
     }

    private void lvFieldOrderSelectedIndexChanged(object sender, System.EventArgs e)
    {
      System.Windows.Forms.ListView.SelectedIndexCollection itemCollection;
      itemCollection = lvFieldOrder.SelectedIndices;

      // If several rows are selected the last index wins; with none selected the previous index is
      // kept.
      foreach (int intX in itemCollection)
      {
        fieldOrderIdx = intX;
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Wires the Load handler, which fills the list the first time the form is shown.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // FrmContactWeb
      // 
      this.ClientSize = new System.Drawing.Size(251, 266);
      this.Name = "FrmContactWeb";
      this.Text = "Web Address";
      this.Load += new System.EventHandler(this.FrmContactWeb_Load);
      this.ResumeLayout(false);

    }
    #endregion

  }//class
}//namespace
