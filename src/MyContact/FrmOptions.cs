/*
 * Options dialog with a General tab for the auto-open contact file and a Column tab for the main
 * list's column count and field order. The caller sets defaultFile, defaultFileOpt, userMaxListCol
 * and mForm before showing it, and Load copies these into the controls. Up and Down swap
 * neighbouring rows of lvFieldOrder together with the matching entries of mForm.fieldOrderSel. On
 * close the Closed handler reads the controls back, clamps the column count and writes the field
 * order and column count to the settings table through mForm.conn.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SQLite;

namespace MyContact
{
	public class FrmOptions : System.Windows.Forms.Form
	{
    private OpenFileDialog openFileDialog1;
    MainMenu mnuBar;
    MenuItem mitOK;
    MenuItem mitCancel;
    /// <summary>
    /// Only a path picked with the browse button updates this, because the text box is not read
    /// back on close.
    /// </summary>
    public string defaultFile = "";
    /// <summary>
    /// 1 when auto-open is checked and 0 otherwise; the check box sets it on close.
    /// </summary>
    public int defaultFileOpt = 0;
    /// <summary>
    /// Kept between 2 and MainForm.COLLISTMAX once the form has closed.
    /// </summary>
    public int userMaxListCol = 10;
    public MainForm mForm=null;
    /// <summary>
    /// Set to 1 after any successful Up or Down move; the form never clears it.
    /// </summary>
    public int positionChange = 0;
    /// <summary>
    /// Set to 1 on close when the clamped column count differs from mForm.maxListCol.
    /// </summary>
    public int maxListColChange = 0;
    public System.Windows.Forms.ListView lvFieldOrder;
    private int fieldOrderIdx = 0;
    private System.Windows.Forms.ColumnHeader lvFieldOrderHeader1 = new System.Windows.Forms.ColumnHeader();
    private System.Windows.Forms.ColumnHeader lvFieldOrderHeader2 = new System.Windows.Forms.ColumnHeader();
    private System.Windows.Forms.TextBox textBoxMaxCol;
    private System.Windows.Forms.Label labelMaxCol;
    private System.Windows.Forms.TabPage tabPage2;
    private System.Windows.Forms.TabPage tabPage1;
    private System.Windows.Forms.TabControl tabControl1;
    private System.Windows.Forms.Button btnDown;
    private System.Windows.Forms.Button btnUp;
    private System.Windows.Forms.TextBox textBoxProdFile;
    private System.Windows.Forms.Button btnLookupProdFile;
    private System.Windows.Forms.CheckBox chkBoxDefaultFile;
    private System.Windows.Forms.Label labelDefaultFile;

    private System.ComponentModel.IContainer components = null;

    public FrmOptions()
    {
      InitializeComponent();
      mnuBar = new MainMenu();
      mitOK = new MenuItem();
      mitCancel = new MenuItem();
      mnuBar.MenuItems.Add(mitOK);
      mnuBar.MenuItems.Add(mitCancel);
      mitOK.Text = "OK";
      mitOK.Click += new EventHandler(mitOK_Click);
      this.Menu = mnuBar;
      mitCancel.Text = "Cancel";
      mitCancel.Click += new EventHandler(mitCancel_Click);
      openFileDialog1 = new OpenFileDialog();
      openFileDialog1.FileName = "openFileDialog1";

     
      lvFieldOrderHeader1.Text = "Field";
      lvFieldOrderHeader2.Text = "Order";

      lvFieldOrder = new System.Windows.Forms.ListView();
      lvFieldOrder.Location = new System.Drawing.Point( 0, 34);
      lvFieldOrder.Name = "lvFieldOrder";
      lvFieldOrder.Size = new System.Drawing.Size(235, 150);
      lvFieldOrder.TabIndex = 0;
      lvFieldOrder.View = System.Windows.Forms.View.Details;
      lvFieldOrder.FullRowSelect = true;
      // The list is built here rather than in InitializeComponent, and this class adds no rows to
      // it itself.
      tabPage2.Controls.Add(lvFieldOrder);
      lvFieldOrder.Columns.Add(lvFieldOrderHeader1);
      lvFieldOrder.Columns.Add(lvFieldOrderHeader2);
      lvFieldOrder.SelectedIndexChanged += new System.EventHandler(this.lvFieldOrderSelectedIndexChanged);
      this.Closed += new EventHandler(FrmOptions_Closed);
      btnUp.Click += new System.EventHandler(this.BtnUpClick);
      btnDown.Click += new System.EventHandler(this.BtnDownClick);

      // Fills the screen width, then fits the tab control to the client area, and the list and
      // buttons to the area inside the tab control's border.
      this.StartPosition = FormStartPosition.Manual;
      this.Location = Screen.PrimaryScreen.WorkingArea.Location;
      this.Width = Screen.PrimaryScreen.WorkingArea.Width;
      tabControl1.Height =  this.ClientSize.Height;
      tabControl1.Width =  this.ClientSize.Width ;
      lvFieldOrder.Width = tabControl1.DisplayRectangle.Width- btnUp.Width-6;
      // Leaves 53 pixels under the list; for example, a display area 241 high with the list top at
      // 34 gives a list 241-34-23-30 = 154 high.
      lvFieldOrder.Height  = tabControl1.DisplayRectangle.Height- lvFieldOrder.Top-23 -30;

      // Both buttons sit 3 pixels right of the list, with Up 20 below its top and Down 3 below Up.
      btnUp.Location = new System.Drawing.Point(lvFieldOrder.Width + 3, lvFieldOrder.Top+20);
      btnDown.Location = new System.Drawing.Point(lvFieldOrder.Width + 3, btnUp.Top+btnUp.Height+3);
    }

    private void mitCancel_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }
    private void mitOK_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.OK;
      Close();
    }

    /// <summary>
    /// Closed fires however the form closes, so the values below are read back and saved after
    /// Cancel as well as after OK.
    /// </summary>
    private void FrmOptions_Closed(object sender, EventArgs e)
    {
      if (chkBoxDefaultFile.Checked) defaultFileOpt = 1;
      else defaultFileOpt = 0;

      try
      {
        // Text that is not a number, or is too large for an int, throws and is ignored, which
        // keeps the value loaded at open; "abc" keeps 10, while "1" parses and is then raised to
        // 2.
        userMaxListCol = Convert.ToInt32(textBoxMaxCol.Text);
      }
      catch (FormatException) { }
      catch (OverflowException) { }
      if (userMaxListCol < 2) userMaxListCol = 2;
      if (userMaxListCol > MainForm.COLLISTMAX) userMaxListCol = MainForm.COLLISTMAX;
      if (userMaxListCol != mForm.maxListCol) maxListColChange = 1;

      SaveOrderOptions();
    }

    private void FrmOptions_Load(object sender, EventArgs e)
    {

      if (defaultFileOpt == 1) chkBoxDefaultFile.Checked = true;
      textBoxProdFile.Text = defaultFile;
      textBoxMaxCol.Text = userMaxListCol.ToString();

    } 

    private void lvFieldOrderSelectedIndexChanged(object sender, System.EventArgs e)
    {
      System.Windows.Forms.ListView.SelectedIndexCollection itemCollection;
      itemCollection = lvFieldOrder.SelectedIndices;

      foreach (int intX in itemCollection)
      {
        fieldOrderIdx = intX;
      }
    }
    private void BtnDownClick(object sender, EventArgs e)
    {

      string strItem;
      int fnIdx;

      // The first test always holds because fieldOrderIdx is never negative, so the row only has
      // to be above the last one; with 5 rows, index 4 fails because 5 < 5 is false.
      if (fieldOrderIdx + 1 > 0 && fieldOrderIdx + 1 < lvFieldOrder.Items.Count)
      {
        strItem = lvFieldOrder.Items[fieldOrderIdx].SubItems[0].Text;

        // Only the field names in column 0 swap; the order numbers in column 1 stay with their row
        // positions.
        lvFieldOrder.Items[fieldOrderIdx].SubItems[0].Text = lvFieldOrder.Items[fieldOrderIdx + 1].SubItems[0].Text;
        lvFieldOrder.Items[fieldOrderIdx + 1].SubItems[0].Text = strItem;

        fnIdx = mForm.fieldOrderSel[fieldOrderIdx, 0];

        mForm.fieldOrderSel[fieldOrderIdx, 0] = mForm.fieldOrderSel[fieldOrderIdx + 1, 0];
        mForm.fieldOrderSel[fieldOrderIdx + 1, 0] = fnIdx;

        // Each row's order number is read back into its slot, so column 1 must hold integer text.
        mForm.fieldOrderSel[fieldOrderIdx, 1] = Convert.ToInt32(lvFieldOrder.Items[fieldOrderIdx].SubItems[1].Text.Trim());
        mForm.fieldOrderSel[fieldOrderIdx + 1, 1] = Convert.ToInt32(lvFieldOrder.Items[fieldOrderIdx+1].SubItems[1].Text.Trim());

        // Moving the selection raises SelectedIndexChanged, which points fieldOrderIdx at the
        // moved field, so repeated clicks keep moving it.
        lvFieldOrder.Items[fieldOrderIdx].Selected = false;
        lvFieldOrder.Items[fieldOrderIdx + 1].Selected = true;

        positionChange = 1;
      }
      else
      {
        // An empty list shows no message.
        if (lvFieldOrder.Items.Count > 0) MessageBox.Show("End of record, cannot move down.");

      }
    }
    private void BtnUpClick(object sender, EventArgs e)
    {

      string strItem;
      int fnIdx;

      // Needs a row above the current one and an index still inside the list; index 0 fails the
      // second test.
      if (lvFieldOrder.Items.Count >= fieldOrderIdx + 1 && fieldOrderIdx - 1 >= 0)
      {
        // Swap
        strItem = lvFieldOrder.Items[fieldOrderIdx].SubItems[0].Text;

        lvFieldOrder.Items[fieldOrderIdx].SubItems[0].Text = lvFieldOrder.Items[fieldOrderIdx - 1].SubItems[0].Text;
        lvFieldOrder.Items[fieldOrderIdx - 1].SubItems[0].Text = strItem;

        fnIdx = mForm.fieldOrderSel[fieldOrderIdx, 0];

        mForm.fieldOrderSel[fieldOrderIdx, 0] = mForm.fieldOrderSel[fieldOrderIdx - 1, 0];
        mForm.fieldOrderSel[fieldOrderIdx - 1, 0] = fnIdx;

        mForm.fieldOrderSel[fieldOrderIdx, 1] = Convert.ToInt32(lvFieldOrder.Items[fieldOrderIdx].SubItems[1].Text.Trim());
        mForm.fieldOrderSel[fieldOrderIdx -1, 1] = Convert.ToInt32(lvFieldOrder.Items[fieldOrderIdx - 1].SubItems[1].Text.Trim());

        lvFieldOrder.Items[fieldOrderIdx].Selected = false;
        lvFieldOrder.Items[fieldOrderIdx - 1].Selected = true;

        positionChange = 1;
      }
      else
      {
        if (lvFieldOrder.Items.Count > 0) MessageBox.Show("First record, cannot move up.");
      }
    }
    private void BtnLookupProdFileClick(object sender, EventArgs e)
    {
      openFileDialog1.Filter = "Contact data files|*.cdb|All files|*.*";

      DialogResult result = openFileDialog1.ShowDialog();
      if (result != DialogResult.Cancel)
      {
        textBoxProdFile.Text = openFileDialog1.FileName;
        defaultFile = textBoxProdFile.Text;
      }
    }
    private void SaveOrderOptions()
    {
      string setValue;
      SQLiteCommand cmd;
      int fldIdx = 0;
      // Nothing is saved without a database path or while mForm.ListColumnAdded is 0.
      if (mForm.dbPath.Trim() == "" || mForm.ListColumnAdded==0) return;

      cmd = mForm.conn.CreateCommand();
      // Matches the type 101 row whose stored value equals the field name case-insensitively,
      // because both sides are upper-cased.
      cmd.CommandText = "update settings  set colOrder= @colOrder where settype=\"101\" and upper(setvalue)= @setValue  ";

      for (fldIdx = 0; fldIdx < mForm.fieldOrder.Length; fldIdx++)
      {
        // A row is skipped when its field index lies outside mForm.fieldOrder, its order is -1 or
        // its field name is blank; a failed update is ignored and the loop goes on.
        if (mForm.fieldOrderSel[fldIdx, 0] >= mForm.fieldOrder.Length) continue;
        if (mForm.fieldOrderSel[fldIdx, 1] == -1) continue;
        setValue = mForm.fieldName[mForm.fieldOrderSel[fldIdx, 0]];
        if (setValue.Trim() == "") continue;

          // The same command runs each pass, so the previous pass's parameters are cleared first.
          cmd.Parameters.Clear();
          cmd.Parameters.AddWithValue("@setValue", setValue.ToUpper());
          cmd.Parameters.AddWithValue("@colOrder", mForm.fieldOrderSel[fldIdx, 1].ToString());
          try
          {
            cmd.ExecuteNonQuery();
          }
          catch (Exception)
          {
          }

      }//for fldIdx

      cmd.CommandText = " Select settype, setValue,setFlag  from settings  where(settype='105')";
      // Checks whether a type 105 row exists, which decides between update and insert; the reader
      // is closed before the command is reused.
      SQLiteDataReader rdr = cmd.ExecuteReader();
      if (rdr.HasRows)
      {
        rdr.Close();
        cmd.CommandText = "update settings  set setValue= @setValue where settype='105'";
        // The column count is stored as text.
        setValue = userMaxListCol.ToString();
        cmd.Parameters.Clear();
        cmd.Parameters.AddWithValue("@setValue", setValue);
        try
        {
          cmd.ExecuteNonQuery();
        }
        catch (Exception e)
        {
          System.Windows.Forms.MessageBox.Show("Update list max column error. " + setValue + e.Message);
        }
      }
      else
      {
        rdr.Close();
        cmd.CommandText = "INSERT INTO settings(settype, setValue,setFlag) VALUES (@setType, @setValue, @setFlag)";

        setValue = userMaxListCol.ToString();
        cmd.Parameters.Clear();
        cmd.Parameters.AddWithValue("@setType", "105");
        cmd.Parameters.AddWithValue("@setValue", setValue);
        cmd.Parameters.AddWithValue("@setFlag", "");

        try
        {
          cmd.ExecuteNonQuery();
        }
        catch (Exception e)
        {
          System.Windows.Forms.MessageBox.Show("Update list max column error. " + setValue + e.Message);
        }
       

      }

      cmd.Dispose();

    }

    #region Windows Form Designer generated code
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

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.labelDefaultFile = new System.Windows.Forms.Label();
      this.textBoxProdFile = new System.Windows.Forms.TextBox();
      this.chkBoxDefaultFile = new System.Windows.Forms.CheckBox();
      this.btnLookupProdFile = new System.Windows.Forms.Button();
      this.btnUp = new System.Windows.Forms.Button();
      this.btnDown = new System.Windows.Forms.Button();
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.tabPage1 = new System.Windows.Forms.TabPage();
      this.tabPage2 = new System.Windows.Forms.TabPage();
      this.labelMaxCol = new System.Windows.Forms.Label();
      this.textBoxMaxCol = new System.Windows.Forms.TextBox();
      this.tabControl1.SuspendLayout();
      this.tabPage1.SuspendLayout();
      this.tabPage2.SuspendLayout();
      this.SuspendLayout();
      // 
      // labelDefaultFile
      // 
      this.labelDefaultFile.Location = new System.Drawing.Point(1, 32);
      this.labelDefaultFile.Name = "labelDefaultFile";
      this.labelDefaultFile.Size = new System.Drawing.Size(70, 23);
      this.labelDefaultFile.Text = "Default file:";
      // 
      // textBoxProdFile
      // 
      this.textBoxProdFile.Location = new System.Drawing.Point(64, 29);
      this.textBoxProdFile.Multiline = true;
      this.textBoxProdFile.Name = "textBoxProdFile";
      this.textBoxProdFile.Size = new System.Drawing.Size(171, 40);
      this.textBoxProdFile.TabIndex = 3;
      // 
      // chkBoxDefaultFile
      // 
      this.chkBoxDefaultFile.Location = new System.Drawing.Point(3, 5);
      this.chkBoxDefaultFile.Name = "chkBoxDefaultFile";
      this.chkBoxDefaultFile.Size = new System.Drawing.Size(155, 24);
      this.chkBoxDefaultFile.TabIndex = 1;
      this.chkBoxDefaultFile.Text = "Auto open contact file";
      // 
      // btnLookupProdFile
      // 
      this.btnLookupProdFile.Location = new System.Drawing.Point(37, 47);
      this.btnLookupProdFile.Name = "btnLookupProdFile";
      this.btnLookupProdFile.Size = new System.Drawing.Size(22, 22);
      this.btnLookupProdFile.TabIndex = 4;
      this.btnLookupProdFile.Text = "...";
      this.btnLookupProdFile.Click += new System.EventHandler(this.BtnLookupProdFileClick);
      // 
      // btnUp
      // 
      this.btnUp.Location = new System.Drawing.Point(188, 73);
      this.btnUp.Name = "btnUp";
      this.btnUp.Size = new System.Drawing.Size(47, 23);
      this.btnUp.TabIndex = 6;
      this.btnUp.Text = "Up";
      // 
      // btnDown
      // 
      this.btnDown.Location = new System.Drawing.Point(188, 106);
      this.btnDown.Name = "btnDown";
      this.btnDown.Size = new System.Drawing.Size(47, 23);
      this.btnDown.TabIndex = 8;
      this.btnDown.Text = "Down";
      // 
      // tabControl1
      // 
      this.tabControl1.Controls.Add(this.tabPage1);
      this.tabControl1.Controls.Add(this.tabPage2);
      this.tabControl1.Location = new System.Drawing.Point(0, 0);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new System.Drawing.Size(250, 267);
      this.tabControl1.TabIndex = 10;
      // 
      // tabPage1
      // 
      this.tabPage1.Controls.Add(this.btnLookupProdFile);
      this.tabPage1.Controls.Add(this.textBoxProdFile);
      this.tabPage1.Controls.Add(this.labelDefaultFile);
      this.tabPage1.Controls.Add(this.chkBoxDefaultFile);
      this.tabPage1.Location = new System.Drawing.Point(4, 22);
      this.tabPage1.Name = "tabPage1";
      this.tabPage1.Size = new System.Drawing.Size(242, 241);
      this.tabPage1.TabIndex = 0;
      this.tabPage1.Text = "General";
      // 
      // tabPage2
      // 
      this.tabPage2.Controls.Add(this.textBoxMaxCol);
      this.tabPage2.Controls.Add(this.labelMaxCol);
      this.tabPage2.Controls.Add(this.btnUp);
      this.tabPage2.Controls.Add(this.btnDown);
      this.tabPage2.Location = new System.Drawing.Point(4, 22);
      this.tabPage2.Name = "tabPage2";
      this.tabPage2.Size = new System.Drawing.Size(242, 241);
      this.tabPage2.TabIndex = 1;
      this.tabPage2.Text = "Column";
      // 
      // labelMaxCol
      // 
      this.labelMaxCol.Location = new System.Drawing.Point(1, 3);
      this.labelMaxCol.Name = "labelMaxCol";
      this.labelMaxCol.Size = new System.Drawing.Size(147, 23);
      this.labelMaxCol.Text = "Max column in main list:";
      // 
      // textBoxMaxCol
      // 
      this.textBoxMaxCol.Location = new System.Drawing.Point(140, 3);
      this.textBoxMaxCol.Name = "textBoxMaxCol";
      this.textBoxMaxCol.Size = new System.Drawing.Size(47, 16);
      this.textBoxMaxCol.TabIndex = 9;
      // 
      // FrmOptions
      // 
      this.ClientSize = new System.Drawing.Size(251, 266);
      this.Controls.Add(this.tabControl1);
      this.Name = "FrmOptions";
      this.Text = "Options";
      this.Load += new System.EventHandler(this.FrmOptions_Load);
      this.tabControl1.ResumeLayout(false);
      this.tabPage1.ResumeLayout(false);
      this.tabPage2.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion
   
  }
}
