/*
 * Keeps contacts in memory as arrays of 200 string fields and provides the small dialogs that act
 * on them: choosing a broadcast audience, texting one message to every matching contact, and
 * picking one of a contact's e-mail addresses or phone numbers. Each dialog has a public mForm
 * reference to MainForm, which its Load handler reads contacts, field names, categories and the
 * row shading colour from, so it must be set before the form loads. A broadcast takes two steps.
 * FrmBroadcastSMSGet records all-or-category in contactSelect and contactCategorySelect, and
 * FrmBroadcastSMS filters with fields of the same names, where 1 means match field 153. The e-mail
 * and phone pickers take values in a public array and return the chosen one in a public string.
 */
using System;
using System.Collections;
using System.Data.SQLite;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using MobileUtility;
using Microsoft.WindowsMobile.Telephony;

namespace MyContact {
    /// <summary>
    /// Holds one contact as a fixed array of CONTLISTMAXFIELD string fields addressed by index. The
    /// code here reads index 0 as the identifier Contacts matches on, 1 as the name, 27 as the
    /// number a broadcast texts, and 153 as the category.
    /// </summary>
    public class Contact : Form {
        public const int CONTLISTMAXFIELD = 200;
        /// <summary>
        /// Entries start as null. The searches and list fills call Trim on the fields they read, so
        /// a null in field 0, 1, 27 or, when filtering by category, 153 throws at that point.
        /// </summary>
        public string[] fieldVal = new string[CONTLISTMAXFIELD];
    }

    /// <summary>
    /// In-memory list of Contact objects in insertion order. Lookups scan it from the front and
    /// stop at the first match, so among duplicate identifiers the earliest added contact wins.
    /// </summary>
    public class Contacts {
        public ArrayList contacts = new ArrayList();

        public void AddContact(Contact pCont) {
            contacts.Add(pCont);
        }

        /// <summary>
        /// Shows one modal message box per contact, in list order, with fields 0, 1 and 2 on
        /// separate lines. Each box must be dismissed before the next one appears.
        /// </summary>
        public void ShowContact() {
            foreach (Contact c in contacts) {
                MessageBox.Show(c.fieldVal[0] + "\n" + c.fieldVal[1] + "\n" + c.fieldVal[2]);
            }
        }

        /// <summary>
        /// Compares field 0 with pId after trimming and upper-casing both, so " abc " finds a
        /// contact whose identifier is "ABC". Returns null for an empty list or no match; pId
        /// itself must not be null.
        /// </summary>
        public Contact FindContact(string pId) {
            int found = 0;
            Contact retContact = null;
            foreach (Contact c in contacts) {
                if (c.fieldVal[0].Trim().ToUpper() == pId.Trim().ToUpper()) {
                    found = 1;
                    retContact = c;
                    break;
                }
            }
            if (found == 1)
                return retContact;
            else
                return null;
        }

        /// <summary>
        /// Uses the same identifier match as FindContact and returns field pIdx of the first hit,
        /// so pIdx must be below CONTLISTMAXFIELD. With no match it returns the empty string rather
        /// than null, so a missing contact and an empty field look the same to the caller.
        /// </summary>
        public string FindContactField(int pIdx, string pVal) {
            string strRetVal = "";
            foreach (Contact c in contacts) {
                if (c.fieldVal[0].Trim().ToUpper() == pVal.Trim().ToUpper()) {
                    strRetVal = c.fieldVal[pIdx].ToString();
                    if (strRetVal == null)
                        strRetVal = "";
                    break;
                }
            }
            return strRetVal;
        }
    }

    /// <summary>
    /// Dialog that lists the contacts selected by contactSelect and contactCategorySelect and texts
    /// the message typed in txtMessage to each of them. The caller sets mForm and the filter fields
    /// before showing it.
    /// </summary>
    public class FrmBroadcastSMS : Form {
        private int fieldOrderIdx = 0;
        /// <summary>
        /// 1 keeps only contacts whose trimmed field 153 equals the trimmed contactCategorySelect;
        /// 0 and any other value keep every contact, in both the list and the send loop.
        /// </summary>
        public int contactSelect = 0;
        public string contactCategorySelect = "";
        /// <summary>
        /// 0 leaves the list empty and makes Send do nothing; any other value enables both.
        /// </summary>
        public int loadContact = 1;
        public MainForm mForm = null;
        public ListView lvFieldOrder;
        private ColumnHeader lvFieldOrderHeader1 = new System.Windows.Forms.ColumnHeader();
        private ColumnHeader lvFieldOrderHeader2 = new System.Windows.Forms.ColumnHeader();
        private ColumnHeader lvFieldOrderHeader3 = new System.Windows.Forms.ColumnHeader();
        private MainMenu mnuBar;
        private MenuItem mitSend;
        private MenuItem mitCancel;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox txtMessage;

        public FrmBroadcastSMS() {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();

            mnuBar = new MainMenu();
            mitSend = new MenuItem();
            mitCancel = new MenuItem();

            mnuBar.MenuItems.Add(mitSend);
            mnuBar.MenuItems.Add(mitCancel);

            mitSend.Text = "Send";
            mitSend.Click += new EventHandler(mitSend_Click);
            this.Menu = mnuBar;

            mitCancel.Text = "Cancel";
            mitCancel.Click += new EventHandler(mitCancel_Click);

            this.Load += new EventHandler(FrmBroadcastSMS_Load);
            this.Closed += new EventHandler(FrmBroadcastSMS_Closed);

            lvFieldOrderHeader1.Text = "Name";
            lvFieldOrderHeader2.Text = "Phone";
            lvFieldOrderHeader3.Text = "ID";
            
            lvFieldOrder = new ListView();
            this.lvFieldOrder.Location = new System.Drawing.Point(0, 120);
            this.lvFieldOrder.Name = "lvFieldOrder";
            this.lvFieldOrder.Size = new System.Drawing.Size(235, 150);
            this.lvFieldOrder.TabIndex = 0;
            this.lvFieldOrder.View = System.Windows.Forms.View.Details;
            this.lvFieldOrder.FullRowSelect = true;
            this.Controls.Add(this.lvFieldOrder);
            lvFieldOrder.Columns.Add(this.lvFieldOrderHeader1);
            lvFieldOrder.Columns.Add(this.lvFieldOrderHeader2);
            lvFieldOrder.Columns.Add(this.lvFieldOrderHeader3);
            lvFieldOrder.SelectedIndexChanged +=
                new System.EventHandler(this.lvFieldOrderSelectedIndexChanged);

            this.lvFieldOrder.Width = this.Width;

            // This layout runs after InitializeComponent so that txtMessage already exists, and it
            // replaces the list position set above. With txtMessage at y 0 and 91 high, the list
            // moves to y 92 and gets the form height minus 91.
            txtMessage.Width = this.Width-1;
            lvFieldOrder.Location = new System.Drawing.Point(0,
                txtMessage.Height + txtMessage.Location.Y + 1);
            lvFieldOrder.Height = this.Height - txtMessage.Location.Y
                - txtMessage.Height;
        }

        private void mitCancel_Click(object sender, EventArgs e) {
            // DialogResult is set before Close so that the value is in place when the form shuts.
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void mitSend_Click(object sender, EventArgs e) {
            this.BroadcastSMS();
        }

        private void FrmBroadcastSMS_Closed(object sender, EventArgs e) {
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Rebuilds the list from mForm.myContacts on every load. Each row holds the name (field
        /// 1), number (field 27) and identifier (field 0). An exception while filling stops the
        /// fill at that contact and shows its message, and the rows added so far stay.
        /// </summary>
        private void FrmBroadcastSMS_Load(object sender, EventArgs e) {
            string[] sText = new string[3];
            ListViewItem lvItem;
            int i = 0;

            // The form is shown again on each round, so the earlier round's rows are dropped first.
            lvFieldOrder.Items.Clear();
            if ( loadContact == 0 ) return;

            try {
                // Fill the contact list box
                foreach (Contact  c in mForm.myContacts.contacts) {
                    // The category test is case-sensitive after trimming, so " Work" matches "Work
                    // " but not "work".
                    switch (contactSelect) {
                    case 1:
                        if ( c.fieldVal[153].Trim() != contactCategorySelect.Trim() )
                            continue;
                        break;
                    }
                    sText[0] = c.fieldVal[1].Trim();
                    sText[1] = c.fieldVal[27].Trim();
                    sText[2] = c.fieldVal[0].Trim();

                    lvItem = new ListViewItem(sText);
                    lvFieldOrder.Items.Add(lvItem);
                    
                    // i counts only rows actually added, so skipped contacts do not break the
                    // pattern: rows 1, 3 and 5 are shaded.
                    if (i % 2 == 1)
                        lvItem.BackColor = mForm.rowShaded;
                    i++;
                }
            }
            catch (Exception ex) {
                MessageBox.Show("\n" + ex.Message);
            }

            // Only the name and phone columns are sized, each to half the list width; for example,
            // a 240-wide list gives 120 each.
            int w = lvFieldOrder.Width;
            lvFieldOrder.Columns[0].Width = w/2;
            lvFieldOrder.Columns[1].Width = w/2;
            if (lvFieldOrder.Items.Count > 0)
                lvFieldOrder.Items[0].Selected = true;
        }

        /// <summary>
        /// Sends the message to field 27 of every contact that passes the same filter as the list,
        /// in list order, whatever row is selected. Contacts with a blank number are skipped. A
        /// failed send shows the contact's name, number and error, and the loop goes on to the next
        /// contact.
        /// </summary>
        private void BroadcastSMS() {
            string sms;

            // The title is saved because each send overwrites it with the number in progress, and
            // it is put back after the loop.
            string strTitle = this.Text;

            if ( loadContact == 0 ) return;

             foreach (Contact  c in mForm.myContacts.contacts) {
                // The filter matches the one in the Load handler, but this loop reads mForm's
                // contact list again rather than the rows on screen.
                if (contactSelect == 1
                    && c.fieldVal[153].Trim() != contactCategorySelect.Trim())
                    continue;
                sms = c.fieldVal[27].Trim();
                if (sms.Trim() == "")
                    continue;

                this.Text = "Send " + sms;
                try {
                    MobileUtility.Util.SendSMS(sms.Trim(),
                        this.txtMessage.Text);
                    // DialogResult becomes OK once any send leaves MobileUtility.Util.sendResult
                    // true, and nothing here sets it back, so one success among many sends is
                    // enough.
                    if (MobileUtility.Util.sendResult) this.DialogResult = DialogResult.OK;
                }
                catch (Exception ex) {
                    MessageBox.Show("SMS send error,"
                        + c.fieldVal[1].Trim() + "/"
                        + sms.Trim() + "; "
                        + ex.Message);
                }
            }
            this.Text = strTitle;
        }

        private void lvFieldOrderSelectedIndexChanged(object sender, EventArgs e) {
            ListView.SelectedIndexCollection lvic = lvFieldOrder.SelectedIndices;
            // fieldOrderIdx ends as the last index in the selection; with nothing selected it
            // keeps its earlier value.
            foreach(int index in lvic) {
                fieldOrderIdx = index;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.txtMessage = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtMessage
            // 
            this.txtMessage.Location = new System.Drawing.Point(0, 0);
            this.txtMessage.Multiline = true;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.Size = new System.Drawing.Size(219, 91);
            this.txtMessage.TabIndex = 0;
            // 
            // FrmBroadcastSMS
            // 
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Controls.Add(this.txtMessage);
            this.Name = "FrmBroadcastSMS";
            this.Text = "Broadcast SMS";
            this.ResumeLayout(false);

        }
        #endregion
    }

    /// <summary>
    /// First step of a broadcast: the user chooses all contacts or one category. Next leaves the
    /// choice in the public fields contactSelect and contactCategorySelect and closes with OK.
    /// </summary>
    public class FrmBroadcastSMSGet : System.Windows.Forms.Form {
        private MainMenu mnuBar;
        private MenuItem mitNext;
        private MenuItem mitCancel;
        public MainForm mForm = null;
        private System.Windows.Forms.ComboBox comboBoxCategory;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton rdoBtnAll;
        private System.Windows.Forms.RadioButton rdoBtnCategory;
        public int contactSelect = 0;
        public string contactCategorySelect = "";

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public FrmBroadcastSMSGet() {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();

            mnuBar = new MainMenu();
            mitNext = new MenuItem();
            mitCancel = new MenuItem();

            mnuBar.MenuItems.Add(mitNext);
            mnuBar.MenuItems.Add(mitCancel);

            mitNext.Text = "Next";
            mitNext.Click += new EventHandler(mitNext_Click);
            this.Menu = mnuBar;

            mitCancel.Text = "Cancel";
            mitCancel.Click += new EventHandler(mitCancel_Click);

            this.Load += new EventHandler(FrmBroadcastSMSGet_Load);
        }

        private void mitCancel_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Category is checked in the designer, so Next with no change gives contactSelect 1. The
        /// combo text is stored either way, and a contactSelect of 0 makes FrmBroadcastSMS
        /// disregard it.
        /// </summary>
        private void mitNext_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.OK;
            if ( rdoBtnAll.Checked )
                this.contactSelect = 0;
            else if ( rdoBtnCategory.Checked )
                this.contactSelect = 1;
            this.contactCategorySelect = this.comboBoxCategory.Text;

            Close();
        }

        /// <summary>
        /// Calls mForm.FillMiscVariable, then sorts mForm.contCategory in place, so the shared
        /// array stays sorted for every other user of it. Blank entries are skipped and the rest
        /// are trimmed; for example, {"", "Work", "Family"} sorts to {"", "Family", "Work"}, which
        /// fills Family and Work and preselects Family. Every entry must be non-null, because each
        /// one is trimmed, and duplicates appear twice.
        /// </summary>
        private void FrmBroadcastSMSGet_Load(object sender, EventArgs e) {
            string strSelect = "";

            mForm.FillMiscVariable();
            System.Array.Sort(mForm.contCategory);

            comboBoxCategory.Items.Clear();
            for ( int i = 0; i < mForm.contCategory.Length; i++ ) {
                if ( mForm.contCategory[i].Trim() != "" ) {
                    comboBoxCategory.Items.Add(mForm.contCategory[i].Trim());
                    if ( strSelect == "" )
                        strSelect = mForm.contCategory[i].Trim();
                }
            }
            // With no non-blank category, strSelect stays empty; choosing Category then records an
            // empty string, which matches contacts whose trimmed field 153 is empty.
            comboBoxCategory.Text = strSelect;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.rdoBtnCategory = new System.Windows.Forms.RadioButton();
            this.rdoBtnAll = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.comboBoxCategory = new System.Windows.Forms.ComboBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // rdoBtnCategory
            // 
            this.rdoBtnCategory.Checked = true;
            this.rdoBtnCategory.Location = new System.Drawing.Point(5, 24);
            this.rdoBtnCategory.Name = "rdoBtnCategory";
            this.rdoBtnCategory.Size = new System.Drawing.Size(70, 24);
            this.rdoBtnCategory.TabIndex = 1;
            this.rdoBtnCategory.TabStop = true;
            this.rdoBtnCategory.Text = "Category";
            // 
            // rdoBtnAll
            // 
            this.rdoBtnAll.Location = new System.Drawing.Point(5, 1);
            this.rdoBtnAll.Name = "rdoBtnAll";
            this.rdoBtnAll.Size = new System.Drawing.Size(59, 24);
            this.rdoBtnAll.TabIndex = 0;
            this.rdoBtnAll.TabStop = true;
            this.rdoBtnAll.Text = "All";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.rdoBtnAll);
            this.panel1.Controls.Add(this.rdoBtnCategory);
            this.panel1.Location = new System.Drawing.Point(7, 7);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(75, 90);
            // 
            // comboBoxCategory
            // 
            this.comboBoxCategory.Location = new System.Drawing.Point(88, 33);
            this.comboBoxCategory.Name = "comboBoxCategory";
            this.comboBoxCategory.Size = new System.Drawing.Size(121, 21);
            this.comboBoxCategory.TabIndex = 3;
            // 
            // FrmBroadcastSMSGet
            // 
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Controls.Add(this.comboBoxCategory);
            this.Controls.Add(this.panel1);
            this.Name = "FrmBroadcastSMSGet";
            this.Text = "Broadcast SMS";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }

    /// <summary>
    /// Picker for one of up to five e-mail addresses the caller puts in emailAddress. Slot i is
    /// labelled mForm.fieldName[45 + i] and is shown only when mForm.GetPosition(45 + i) is zero or
    /// more. Go returns the address in the selected row through retAddress.
    /// </summary>
    public class FrmContactEmail : System.Windows.Forms.Form {
        public ListView lvFieldOrder;
        ColumnHeader lvFieldOrderHeader1 = new System.Windows.Forms.ColumnHeader();
        ColumnHeader lvFieldOrderHeader2 = new System.Windows.Forms.ColumnHeader();
        MainMenu mnuBar;
        MenuItem mitGo;
        MenuItem mitCancel;
        int fieldOrderIdx = 0;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public MainForm mForm = null;
        /// <summary>
        /// Slot i pairs with field 45 + i. The Load switch adds rows only for slots 0 to 4, so a
        /// longer array would add no rows.
        /// </summary>
        public string[] emailAddress = new string[5];
        /// <summary>
        /// Load presets this to the first row's address, so it still holds that value after Cancel;
        /// only DialogResult shows whether the user made a choice.
        /// </summary>
        public string retAddress = "";

        public FrmContactEmail() {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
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
            lvFieldOrderHeader1.Text = "Email";
            lvFieldOrderHeader2.Text = "Address";
            
            lvFieldOrder = new ListView();
            this.lvFieldOrder.Location = new System.Drawing.Point(0, 5);
            this.lvFieldOrder.Name = "lvFieldOrder";
            // The 150 height is replaced in Load by one worked out from the number of rows shown.
            this.lvFieldOrder.Size = new System.Drawing.Size(235, 150);
            this.lvFieldOrder.TabIndex = 0;
            this.lvFieldOrder.View = System.Windows.Forms.View.Details;
            this.lvFieldOrder.FullRowSelect = true;
            this.Controls.Add(this.lvFieldOrder);
            lvFieldOrder.Columns.Add(this.lvFieldOrderHeader1);
            lvFieldOrder.Columns.Add(this.lvFieldOrderHeader2);
            lvFieldOrder.SelectedIndexChanged +=
                new System.EventHandler(this.lvFieldOrderSelectedIndexChanged);

            this.lvFieldOrder.Width = this.Width;
        }

        private void mitCancel_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Reads the second column of the row at fieldOrderIdx, the last selection reported. With
        /// an empty list, retAddress keeps its earlier value.
        /// </summary>
        private void mitGo_Click(object sender, EventArgs e) {
            if (lvFieldOrder.Items.Count > 0)
                retAddress = lvFieldOrder.Items[fieldOrderIdx].SubItems[1].Text;
            DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Builds one row per shown slot, holding the field label and the caller's address. It then
        /// sizes the columns, selects the first row, and sets the list height from the row count.
        /// </summary>
        private void FrmContactEmail_Load(object sender, EventArgs e) {
            string[] sText = new string[2];
            ListViewItem lvItem;
            int h = 23;
            int k = 0;

            for ( int i = 0; i < emailAddress.Length; i++ ) {
                k = 0;
                switch (i) {
                case 0:
                    if ( mForm.GetPosition(45) >= 0 ) {
                        sText[0] = mForm.fieldName[45];
                        k = 1;
                    }
                    break;
                case 1:
                    if ( mForm.GetPosition(46) >= 0 ) {
                        sText[0] = mForm.fieldName[46];
                        k = 1;
                    }
                    break;
                case 2:
                    if ( mForm.GetPosition(47) >= 0 ) {
                        sText[0] = mForm.fieldName[47];
                        k = 1;
                    }
                    break;
                case 3:
                    if ( mForm.GetPosition(48) >= 0 ) {
                        sText[0] = mForm.fieldName[48];
                        k = 1;
                    }
                    break;
                case 4:
                    if ( mForm.GetPosition(49) >= 0 ) {
                        sText[0] = mForm.fieldName[49];
                        k = 1;
                    }
                    break;
                default:
                    sText[0] = "Email";
                    break;
                }
                if ( k == 0 )
                    continue;
                // The height grows by 23 for each shown slot. For example, slots 3 and 4 give
                // 23 + 23 + 23 = 69.
                h = h + 23;
                sText[1] = emailAddress[i];
                lvItem = new ListViewItem(sText);
                lvFieldOrder.Items.Add(lvItem);
                // Shading follows the row number, so hidden slots do not leave two neighbouring
                // rows with the same colour.
                if (lvItem.Index % 2 == 1)
                    lvItem.BackColor = mForm.rowShaded;
            }

            // A width of -1 makes the list view fit each column to its widest entry.
            lvFieldOrder.Columns[0].Width = -1;
            lvFieldOrder.Columns[1].Width = -1;
            // With no e-mail field at a list position the list is empty, and nothing is selected.
            if (lvFieldOrder.Items.Count > 0)
                lvFieldOrder.Items[0].Selected = true;
            // Reset so that Go reads the first row unless the user selects another one.
            fieldOrderIdx = 0;
            lvFieldOrder.Height = h;
            if (lvFieldOrder.Items.Count > 0)
                retAddress = lvFieldOrder.Items[fieldOrderIdx].SubItems[1].Text;
        }

        private void lvFieldOrderSelectedIndexChanged(object sender, EventArgs e) {
            ListView.SelectedIndexCollection lvic = lvFieldOrder.SelectedIndices;
            foreach(int index in lvic) {
                fieldOrderIdx = index;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.ClientSize = new System.Drawing.Size(251, 266);
            this.Text = "Contact Email";
            this.Name = "FrmContactEmail";
            this.Load += new System.EventHandler(this.FrmContactEmail_Load);
        }
        #endregion
    }

    /// <summary>
    /// Same picker for up to MAXPHONE numbers in phone. Slot i uses field 27 + 2 * i, so the eight
    /// slots map to fields 27, 29 and so on up to 41, and slot 0's field 27 is the one
    /// FrmBroadcastSMS texts. Call only closes the dialog, leaving the selected number in retPhone.
    /// </summary>
    public class FrmContactPhone : System.Windows.Forms.Form {
        public const int MAXPHONE = 8;
        public ListView lvFieldOrder;
        ColumnHeader lvFieldOrderHeader1 = new System.Windows.Forms.ColumnHeader();
        ColumnHeader lvFieldOrderHeader2 = new System.Windows.Forms.ColumnHeader();
        MainMenu mnuBar;
        MenuItem mitCall;
        MenuItem mitCancel;
        int fieldOrderIdx = 0;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public MainForm mForm = null;
        /// <summary>
        /// Filled by the caller in slot order before the form loads; an entry whose field has no
        /// position is never shown.
        /// </summary>
        public string[] phone = new string[MAXPHONE];
        /// <summary>
        /// As with retAddress, Load presets this to the first row's number, so it is still set
        /// after Cancel.
        /// </summary>
        public string retPhone = "";

        public FrmContactPhone() {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();

            mnuBar = new MainMenu();
            mitCall = new MenuItem();
            mitCancel = new MenuItem();

            mnuBar.MenuItems.Add(mitCall);
            mnuBar.MenuItems.Add(mitCancel);

            mitCall.Text = "Call";
            mitCall.Click += new EventHandler(mitCall_Click);
            this.Menu = mnuBar;

            mitCancel.Text = "Cancel";
            mitCancel.Click += new EventHandler(mitCancel_Click);
            
            lvFieldOrderHeader1.Text = "Telephone";
            lvFieldOrderHeader2.Text = "Number";
            
            lvFieldOrder = new ListView();
            this.lvFieldOrder.Location = new System.Drawing.Point(0, 5);
            this.lvFieldOrder.Name = "lvFieldOrder";
            // Load replaces this height with one worked out from the number of rows.
            this.lvFieldOrder.Size = new System.Drawing.Size(235, 150);
            this.lvFieldOrder.TabIndex = 0;
            this.lvFieldOrder.View = System.Windows.Forms.View.Details;
            this.lvFieldOrder.FullRowSelect = true;
            this.Controls.Add(this.lvFieldOrder);
            lvFieldOrder.Columns.Add(this.lvFieldOrderHeader1);
            lvFieldOrder.Columns.Add(this.lvFieldOrderHeader2);
            lvFieldOrder.SelectedIndexChanged +=
                new System.EventHandler(this.lvFieldOrderSelectedIndexChanged);

            this.lvFieldOrder.Width = this.Width;
        }

        private void mitCancel_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Takes the number from the second column of the row at fieldOrderIdx; with no rows,
        /// retPhone keeps its value and the dialog still closes with OK.
        /// </summary>
        private void mitCall_Click(object sender, EventArgs e) {
            if (lvFieldOrder.Items.Count > 0)
                retPhone = lvFieldOrder.Items[fieldOrderIdx].SubItems[1].Text;
            DialogResult = DialogResult.OK;
            this.Close();
        }

        private void FrmContactPhone_Load(object sender, EventArgs e) {
            string[] sText = new string[2];
            ListViewItem lvItem;
            int h = 23;
            int j = 0;

            for ( int i = 0; i < phone.Length; i++ ) {
                // The label is cleared for each slot, so a hidden slot does not carry over the
                // previous slot's label.
                sText[0] = "";
                j = 0;
                switch (i) {
                case 0:
                    if ( mForm.GetPosition(27) >= 0 ) {
                        sText[0] = mForm.fieldName[27];
                        j = 1;
                    }
                    break;
                case 1:
                    if ( mForm.GetPosition(29) >= 0 ) {
                        sText[0] = mForm.fieldName[29];
                        j = 1;
                    }
                    break;
                case 2:
                    if ( mForm.GetPosition(31) >= 0 ) {
                        sText[0] = mForm.fieldName[31];
                        j = 1;
                    }
                    break;
                case 3:
                    if ( mForm.GetPosition(33) >= 0 ) {
                        sText[0] = mForm.fieldName[33];
                        j = 1;
                    }
                    break;
                case 4:
                    if ( mForm.GetPosition(35) >= 0 ) {
                        sText[0] = mForm.fieldName[35];
                        j = 1;
                    }
                    break;
                case 5:
                    if ( mForm.GetPosition(37) >= 0 ) {
                        sText[0] = mForm.fieldName[37];
                        j = 1;
                    }
                    break;
                case 6:
                    if ( mForm.GetPosition(39) >= 0 ) {
                        sText[0] = mForm.fieldName[39];
                        j = 1;
                    }
                    break;
                case 7:
                    if ( mForm.GetPosition(41) >= 0 ) {
                        sText[0] = mForm.fieldName[41];
                        j = 1;
                    }
                    break;
                default:
                    sText[0] = "";
                    break;
                }
                if ( j == 0 )
                    continue;
                // Same height rule as the e-mail list. For example, slots 0 and 2 give 23 + 23 +
                // 23 = 69.
                h = h + 23;
                sText[1] = phone[i];
                lvItem = new ListViewItem(sText);
                lvFieldOrder.Items.Add(lvItem);
                // Shading uses the row's index in the list, so with slots 0, 2 and 3 shown, only
                // slot 2's row is shaded.
                if (lvItem.Index % 2 == 1)
                    lvItem.BackColor = mForm.rowShaded;
            }

            // -2 makes the list view size the label column using its header text, and -1 fits the
            // number column to its widest number.
            lvFieldOrder.Columns[0].Width = -2;
            lvFieldOrder.Columns[1].Width = -1;
            // With no phone field at a list position the list is empty, and nothing is selected.
            if (lvFieldOrder.Items.Count > 0)
                lvFieldOrder.Items[0].Selected = true;
            // Reset so that Call reads the first row unless the user selects another one.
            fieldOrderIdx = 0;
            lvFieldOrder.Height = h;
            if (lvFieldOrder.Items.Count > 0)
                retPhone = lvFieldOrder.Items[fieldOrderIdx].SubItems[1].Text;
        }

        private void lvFieldOrderSelectedIndexChanged(object sender, EventArgs e) {
            ListView.SelectedIndexCollection lvic = lvFieldOrder.SelectedIndices;
            // fieldOrderIdx ends as the last index in the selection; with nothing selected it
            // keeps its earlier value.
            foreach(int index in lvic) {
                fieldOrderIdx = index;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.Text = "frmContactPhone";
            this.Name = "frmContactPhone";
            this.Load += new System.EventHandler(this.FrmContactPhone_Load);
        }
        #endregion
    }
}
