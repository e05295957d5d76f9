/*
 * Runs a contact viewer that reads a SQLite contact file into a list, a detail page, a picture
 * page and a find page, and passes phone numbers, email and web addresses to dialling, SMS and
 * opener actions. Loading runs through FillContactList: it checks the version row, reads decimal
 * places and the column limit, rebuilds the field tables and selected fields in GetSettings, sorts
 * them in SetSortOrder, then adds every row to listView1 and to myContacts. The tables fieldName,
 * colDisplayName, fieldOrder, fieldType and fieldWidth are indexed by field number, the position
 * in the fixed list built by InitSettingVer. Other handlers find a contact by the ID in list
 * column colContactID and read its values through myContacts. Default-file settings are kept in an
 * XML file in the program's folder, and column widths are written back to the data file on exit.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using System.Reflection;
using System.Runtime.InteropServices;

using System.Data.SQLite;
using Microsoft.WindowsMobile.Telephony;
using Microsoft.Win32;


using System.Collections;
using PLT.XMLConfig;


namespace MyContact
{
	/// <summary>
	/// Description of MainForm.
	/// </summary>
	
	
	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set to 1 to show a contact's picture beside the notes on the Details page;
		/// InitSettingVer sets it to 1 on every load, and SetPicBoxDetail lays out the page from
		/// it.
		/// </summary>
		private int showPicInDetailTab = 0;
        /// <summary>
        /// 1 only when the settings select the Picture field (number 77); 0 hides the picture tab
        /// and leaves both picture boxes empty.
        /// </summary>
        private int showPicture = 0;
      
        /// <summary>
        /// Size of every per-field table; the fixed field list fills numbers 0 to 158 and the rest
        /// stay blank.
        /// </summary>
        public const int CONTLISTMAXFIELD = 200;
        /// <summary>
        /// Upper bound on list columns; AddListViewColumn builds this many header pairs, and a
        /// max-column setting outside 2 to 30 falls back to it.
        /// </summary>
        public const int COLLISTMAX = 30;
      
        /// <summary>
        /// Number of columns shown in listView1 and lvFindResult, capped by maxListCol in
        /// GetSettings.
        /// </summary>
        public int maxCol = 2;
        /// <summary>
        /// Number of selected fields before that cap, so the call, email, web, SMS and find actions
        /// also see selected fields past the shown columns. Example: 25 selected fields with a
        /// limit of 20 give totColSelected 25 and maxCol 20.
        /// </summary>
        public int totColSelected = 0;
        /// <summary>
        /// Column limit from settings type 105; GetSettings caps maxCol with it and CheckContactID
        /// compares the ID's order against it.
        /// </summary>
        public int maxListCol = 20;
        public const int MAXPHONE = 8;

        /// <summary>
        /// Field type codes, one per field in fieldType; in this form only FIELDNUMBER changes how
        /// a value is shown.
        /// </summary>
        public const int FIELDSTRING = 1;
        public const int FIELDNUMBER = 2;
        public const int FIELDDATE = 4;
        public const int FIELDFLAG = 8;
        public const int FIELDTIME = 16;
        public const int FIELDIMAGE = 32;

        public string[] fieldName = new string[CONTLISTMAXFIELD]; // original field name
        public string[] colDisplayName = new string[CONTLISTMAXFIELD]; // display name
        public int[] fieldOrder = new int[CONTLISTMAXFIELD]; // data order, to be display
        /// <summary>
        /// After SetSortOrder, each row holds a field number in column 0 and its list order in
        /// column 1, sorted by order, so row i is the field for list column i. An order of -1 marks
        /// a field that is not shown, and those rows sit at the end.
        /// </summary>
        public int[,] fieldOrderSel = new int[CONTLISTMAXFIELD, 2];  // sequence, order
        public int[] fieldWidth = new int[CONTLISTMAXFIELD]; // width customised by user, default in Width[]
        public int[] fieldType = new int[CONTLISTMAXFIELD];
        /// <summary>
        /// Decimal places for Number01 to Number10, read from settings type 104 and indexed through
        /// GetUserNumPosition.
        /// </summary>
        public int[] decPlace = new int[10];

        /// <summary>
        /// Index of the listView1 cell that holds the contact ID; find, lookup and detail loading
        /// read the ID from this column.
        /// </summary>
        public int colContactID = 0;
        
        /// <summary>
        /// 0 until AddListViewColumn first runs; after that, it clears and re-adds the existing
        /// headers instead of building new ones.
        /// </summary>
        public int ListColumnAdded = 0;

        /// <summary>
        /// Distinct category codes gathered by FillMiscVariable, with blanks after the last one.
        /// </summary>
        public string[] contCategory = new string[CONTLISTMAXFIELD];
       
        

       
        /// <summary>
        /// Row of fieldOrderSel that Find searches, matching the combo box index.
        /// </summary>
        private int findSelectedIndex = 0;
        /// <summary>
        /// Row in lvFindResult used by the lookup button; 0 when nothing has been picked.
        /// </summary>
        private int findResultSelectedIdx = 0;
        /// <summary>
        /// Row of listView1 whose details are shown; the step buttons move it by one.
        /// </summary>
        private int contListDetailIdx = 0;
        /// <summary>
        /// ID of the contact last shown on the Details page; the call, email, web and SMS actions
        /// look up values with it.
        /// </summary>
        private string contListID = "";

        private string  softwareTitle = "My Contact";

        /// <summary>
        /// progVersion is the newest data file version the program accepts; CheckVersion replaces
        /// dataFileVersion with the file's version, which then picks the query columns in
        /// FillContactList.
        /// </summary>
        decimal progVersion = 1.07M;
        decimal dataFileVersion = 1.07M;


        
        /// <summary>
        /// Path of the open data file; mitMenuOpen_Click restores the previous path when a new file
        /// is refused or fails.
        /// </summary>
        public string dbPath = "";
        private string appName = "MyContact";

        /// <summary>
        /// One connection shared by loading, detail queries and saving widths; it is closed and
        /// reopened for each file.
        /// </summary>
        public SQLiteConnection conn = new SQLiteConnection();  

        private Xmlconfig xcfg = null;
        private string defaultFile = "";
        /// <summary>
        /// 1 opens defaultFile at start-up; it is read from the XML settings.
        /// </summary>
        private int defaultFileOpt = 0;
        private string configFileName;

        /// <summary>
        /// In-memory copy of every loaded contact; InitSettingVer clears it before each load.
        /// </summary>
        public Contacts myContacts = new Contacts();
        /// <summary>
        /// Background colour for odd rows in every list.
        /// </summary>
        public Color rowShaded = Color.FromArgb(235, 235, 235);

        /// <summary>
        /// Headers created once by AddListViewColumn and reused on each reload; SetColumn sets
        /// their text.
        /// </summary>
        ColHeader[] lv1columnHeader = new ColHeader[CONTLISTMAXFIELD];
        ColHeader[] lvFindResultColumnHeader = new ColHeader[CONTLISTMAXFIELD];
        
        // column headers for lvFieldDetail
        ColumnHeader lvFieldDetailHeader1 = new ColumnHeader();
        ColumnHeader lvFieldDetailHeader2 = new ColumnHeader();

        private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Builds the designer layout first, then SetWindow adds and sizes the run-time controls,
		/// then InitStruct reads the XML settings. The data file is opened only after both, because
		/// auto-open needs dbPath and defaultFileOpt from the settings and the list controls from
		/// SetWindow.
		/// </summary>
		public MainForm()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
            SetWindow();
            InitStruct();     
            if (defaultFileOpt == 1 && dbPath != "")
            {
                if (!File.Exists(dbPath))
                    MessageBox.Show("Product data file does not exists. " + dbPath);
                else
                {
                    // Shows the form before the load, so the loading titles set by FillContactList
                    // appear on a visible window.
                    Show();

                    conn.ConnectionString = "Data Source=" + dbPath;

                    try
                    {
                        conn.Open();
                        FillContactList(conn);
                        this.Text = softwareTitle;
                    }
                    catch (Exception exc)
                    {
                        this.Text = softwareTitle;
                        MessageBox.Show("Unable to auto open product file. " + exc.Message);
                    }
                }
            }
		}


        //===========================================================================
        public void SetWindow()
        {
            // Wires events and creates the controls the designer layout lacks: four contact action
            // buttons under the list, the detail list and its step buttons, the find result list,
            // the menu, two picture boxes and the file dialog. The sizing at the end replaces the
            // first Location values given here.
            tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1SelectedIndexChanged);
            comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1SelectedIndexChanged);

            // Set to select the whole row when clicked
            listView1.FullRowSelect = true;

            // Add the event for column clicked
            listView1.ColumnClick += new ColumnClickEventHandler(this.listView1_ColumnClick);

            btnContactWeb = new System.Windows.Forms.Button();
            btnContactWeb.Location = new System.Drawing.Point(100, 246);
            btnContactWeb.Name = "btnContactWeb";
            btnContactWeb.Size = new System.Drawing.Size(45, 22);
            btnContactWeb.TabIndex = 0;
            btnContactWeb.Text = "www";
            btnContactWeb.Click += new System.EventHandler(this.BtnContactWebClick);
            tabPage1.Controls.Add(btnContactWeb);


            btnContactCall = new System.Windows.Forms.Button();
            btnContactCall.Location = new System.Drawing.Point(1, 246);
            btnContactCall.Name = "btnContactCall";
            btnContactCall.Size = new System.Drawing.Size(40, 22);
            btnContactCall.TabIndex = 0;
            btnContactCall.Text = "call";
            btnContactCall.Click += new System.EventHandler(this.BtnContactCallClick);
            tabPage1.Controls.Add(btnContactCall);


            btnContactEmail = new System.Windows.Forms.Button();
            btnContactEmail.Location = new System.Drawing.Point(1, 246);
            btnContactEmail.Name = "btnContactEmail";
            btnContactEmail.Size = new System.Drawing.Size(45, 22);
            btnContactEmail.TabIndex = 0;
            btnContactEmail.Text = "email";
            btnContactEmail.Click += new System.EventHandler(this.BtnContactEmailClick);
            tabPage1.Controls.Add(btnContactEmail);

            btnContactSMS = new System.Windows.Forms.Button();
            btnContactSMS.Location = new System.Drawing.Point(1, 246);
            btnContactSMS.Name = "btnContactSMS";
            btnContactSMS.Size = new System.Drawing.Size(32, 22);
            btnContactSMS.TabIndex = 0;
            btnContactSMS.Text = "sms";
            btnContactSMS.Click += new System.EventHandler(this.BtnContactSMSClick);
            tabPage1.Controls.Add(btnContactSMS);


            // Adding the header item text will automatically shift the column to the right
            lvFieldDetailHeader1.Text = "Field";
            lvFieldDetailHeader2.Text = "Value";

            // Create the ListView with all its properties
            lvFieldDetail = new ListView();
            lvFieldDetail.Location = new System.Drawing.Point(0, 0);
            lvFieldDetail.Name = "lvFieldDetail";
            lvFieldDetail.Size = new System.Drawing.Size(235, 160);
            lvFieldDetail.TabIndex = 0;
            lvFieldDetail.View = View.Details;
            lvFieldDetail.FullRowSelect = true;
            tabPage2.Controls.Add(lvFieldDetail);
            lvFieldDetail.Columns.Add(lvFieldDetailHeader1);
            lvFieldDetail.Columns.Add(lvFieldDetailHeader2);


            btnDetailUp = new System.Windows.Forms.Button();
            btnDetailUp.Location = new System.Drawing.Point(220, 16);
            btnDetailUp.Name = "btnDetailUp";
            btnDetailUp.Size = new System.Drawing.Size(16, 16);
            btnDetailUp.TabIndex = 0;
            btnDetailUp.Text = ">";
            btnDetailUp.Click += new System.EventHandler(this.BtnDetailUpClick);
            tabPage2.Controls.Add(btnDetailUp);

            btnDetailDown = new System.Windows.Forms.Button();
            btnDetailDown.Location = new System.Drawing.Point(220, 0);
            btnDetailDown.Name = "btnDetailDown";
            btnDetailDown.Size = new System.Drawing.Size(16, 16);
            btnDetailDown.TabIndex = 0;
            btnDetailDown.Text = "<";
            btnDetailDown.Click += new System.EventHandler(this.BtnDetailDownClick);
            tabPage2.Controls.Add(btnDetailDown);

            // find
            lvFindResult = new ListView();
            lvFindResult.Location = new System.Drawing.Point(0, 50);
            lvFindResult.Name = "lvFindResult";
            lvFindResult.Size = new System.Drawing.Size(235, 120);
            lvFindResult.TabIndex = 0;
            lvFindResult.View = View.Details;
            lvFindResult.FullRowSelect = true;
            lvFindResult.SelectedIndexChanged += new System.EventHandler(this.lvFindResultSelectedIndexChanged);
            tabFind.Controls.Add(lvFindResult);

            //-----------------
            this.mnuBar = new System.Windows.Forms.MainMenu();
            this.mitMenu = new System.Windows.Forms.MenuItem();
            this.mitMenuOpen = new System.Windows.Forms.MenuItem();
            this.mitMenuBroadcastSMS = new System.Windows.Forms.MenuItem();
            this.mitMenuOptions = new System.Windows.Forms.MenuItem();
            this.mitMenuAbout = new System.Windows.Forms.MenuItem();
            this.mitMenuExit = new System.Windows.Forms.MenuItem();
            
                    
            this.mnuBar.MenuItems.Add(this.mitMenu);
            this.mitMenu.MenuItems.Add(this.mitMenuOpen);
            this.mitMenu.MenuItems.Add(mitMenuBroadcastSMS);
            this.mitMenu.MenuItems.Add(mitMenuOptions);
            this.mitMenu.MenuItems.Add(mitMenuAbout);   
            this.mitMenu.MenuItems.Add(mitMenuExit);
            
            this.mitMenu.Text = "Menu";
            this.mitMenu.Popup += new System.EventHandler(this.mitMenu_Popup);

            
            // mneBar
            this.Menu = this.mnuBar;

            // mitMenuExit
            this.mitMenuExit.Text = "Exit";
            this.mitMenuExit.Click += new System.EventHandler(this.mitMenuExit_Click);

            // mitMenuOpen
            this.mitMenuOpen.Text = "Open";
            this.mitMenuOpen.Click += new System.EventHandler(this.mitMenuOpen_Click);

            // mitMenuBroadcastSMS
            this.mitMenuBroadcastSMS.Text = "Broadcast SMS";
            this.mitMenuBroadcastSMS.Click += new System.EventHandler(this.mitMenuBroadcastSMS_Click);

            // mitMenuOptions
            this.mitMenuOptions.Text = "Options";
            this.mitMenuOptions.Click += new System.EventHandler(this.mitMenuOptions_Click);

            // mitMenuAbout
            this.mitMenuAbout.Text = "About";
            this.mitMenuAbout.Click += new System.EventHandler(this.mitMenuAbout_Click);

            // picture tab page
            // picturebox1
            pictureBox1 = new System.Windows.Forms.PictureBox();
            pictureBox1.Location = new System.Drawing.Point(0, 0);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(236, 200);
            pictureBox1.SizeMode = PictureBoxSizeMode.Normal;
            pictureBox1.Visible = true;
            tabPagePicture.Controls.Add(pictureBox1);

            //
            //  detail tab picture
            //
            picBoxDetail = new System.Windows.Forms.PictureBox();
            picBoxDetail.Location = new System.Drawing.Point(100, 162);
            picBoxDetail.Name = "picBoxDetail";
            picBoxDetail.Size = new System.Drawing.Size(46, 80);
            picBoxDetail.SizeMode = PictureBoxSizeMode.StretchImage;
            picBoxDetail.Visible = false;
            tabPage2.Controls.Add(picBoxDetail);



            openFileDialog1 = new OpenFileDialog();
            openFileDialog1.FileName = "openFileDialog1";

            progressBar1 = new System.Windows.Forms.ProgressBar();
            progressBar1.Location = new System.Drawing.Point(48, 275);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new System.Drawing.Size(159, 23);

            // Resizes every control to the device working area after the designer layout. The tab
            // control fills the client area and the controls on its pages are sized from the area
            // inside its border, of which the 23 pixels are taken off for the tab strip.
            this.StartPosition = FormStartPosition.Manual;
            this.Location = Screen.PrimaryScreen.WorkingArea.Location;
            this.Height = Screen.PrimaryScreen.WorkingArea.Height;
            this.Width = Screen.PrimaryScreen.WorkingArea.Width;
            tabControl1.Height = this.ClientSize.Height;
            tabControl1.Width = this.ClientSize.Width;
            int pageHeight = tabControl1.DisplayRectangle.Height;
            int pageWidth = tabControl1.DisplayRectangle.Width;

            // Leaves room for the tab strip and the row of action buttons. Example: a page height
            // of 240 gives 240 - 23 - 22 = 195, and the buttons sit at y 195.
            listView1.Height = pageHeight - 23 - btnContactWeb.Height;
            listView1.Width = pageWidth;

            
            
            // The buttons run left to right from x 1 in the row under the list.
            btnContactCall.Location = new System.Drawing.Point(1, listView1.Height);
            btnContactWeb.Location = new System.Drawing.Point(44, listView1.Height);
            btnContactEmail.Location = new System.Drawing.Point(92, listView1.Height);
            btnContactSMS.Location = new System.Drawing.Point(139, listView1.Height);
            pictureBox1.Height = pageHeight - 23;
            pictureBox1.Width = pageWidth;

            // 16 pixels are kept at the right for the two step buttons stacked at the top.
            lvFieldDetail.Width = pageWidth - 16;
            btnDetailDown.Location = new System.Drawing.Point(lvFieldDetail.Width, 0);
            btnDetailUp.Location = new System.Drawing.Point(lvFieldDetail.Width, 16);

            textLongDesc.Width = pageWidth ;

            lvFindResult.Width = pageWidth;
            // Uses the designer's Find button position and height, so the result list fills the
            // page below it. Example: with the button at y 28 and 21 high, a page height of 240
            // gives 240 - 51 - 23 = 166.
            lvFindResult.Height = pageHeight - (btnFind.Location.Y + btnFind.Height + 2) -23;

            // On short screens the detail list is fixed at 110 pixels and the notes box fills the
            // space below it; taller pages keep the designer heights.
            if (pageHeight <= 240)
            {
                lvFieldDetail.Height =110;
                textLongDesc.Height = pageHeight - 23 - lvFieldDetail.Height;
                textLongDesc.Location = new System.Drawing.Point(0, 111);
            }
        }

        //===========================================================================
        void BtnContactWebClick(object sender, EventArgs e)
        {
            // Checks whether BusinessWeb (field 50) or PersonalWeb (field 51) is among the
            // selected fields, then reads the current contact's values for them. One non-blank
            // address opens directly, two non-blank addresses go to the chooser form, and a blank
            // pair shows a message.
            int hasBusinessWeb = 0;
            int hasPersonalWeb = 0;
            int businessWebCol = -1;
            int personalWebCol = -1;
            string businessWeb = "";
            string personalWeb = "";

            for (int i = 0; i < totColSelected; i++)
            {
                if (fieldOrderSel[i, 0] == 50)
                {
                    hasBusinessWeb = 1;
                    businessWebCol = i;
                }
                if (fieldOrderSel[i, 0] == 51)
                {
                    hasPersonalWeb = 1;
                    personalWebCol = i;
                }
            }

            if (hasBusinessWeb + hasPersonalWeb == 0)
            {
                MessageBox.Show("No web address column in list");
            }
            else
            {
                if (businessWebCol >= 0)
                    businessWeb = myContacts.FindContactField(50, contListID);
                if (personalWebCol >= 0)
                    personalWeb = myContacts.FindContactField(51, contListID);

                if (businessWeb.Trim() == "" && personalWeb.Trim() == "")
                    MessageBox.Show("Web address is blank.");
                else if (businessWeb.Trim() != "" && personalWeb.Trim() == "")
                    GotoWebAddress(businessWeb);
                else if (businessWeb.Trim() == "" && personalWeb.Trim() != "")
                    GotoWebAddress(personalWeb);
                else
                    GetWebAddress(businessWeb, personalWeb);
            }
        }

        //===========================================================================
        void BtnContactCallClick(object sender, EventArgs e)
        {
            // Collects the current contact's numbers for every selected phone field into eight
            // slots and records the list row of each field in phoneCol, which stays -1 for fields
            // not selected.
            int phoneCount = 0;
            int slot = 0;
            int[] phoneCol = new int[MAXPHONE];
            string[] phoneNo = new string[MAXPHONE];

            for (int i = 0; i < phoneNo.Length; i++)
                phoneCol[i] = -1;

            for (int i = 0; i < totColSelected; i++)
            {
                int fieldNo = fieldOrderSel[i, 0];
                // These are Phone1 to Phone8 (fields 27 to 41, odd numbers). The Ext fields
                // between them are never dialled. Each goes to its own slot, 0 for Phone1.
                if (fieldNo == 27 || fieldNo == 29 || fieldNo == 31 || fieldNo == 33 ||
                    fieldNo == 35 || fieldNo == 37 || fieldNo == 39 || fieldNo == 41)
                {
                    // Example: Phone3 is field 31, giving slot (31 - 27) / 2 = 2.
                    slot = (fieldNo - 27) / 2;
                    phoneCol[slot] = i;
                    phoneNo[slot] = myContacts.FindContactField(fieldNo, contListID);
                    phoneCount++;
                    if (phoneCount > phoneNo.Length) break;
                }
            }

            // With one phone field, slot still holds that field's slot from the loop, so its
            // number is dialled at once; two or more go to the picker form.
            if (phoneCount == 0)
                MessageBox.Show("No telephone column in list");
            else if (phoneCount == 1)
                CallPhoneNumber(phoneNo[slot].Trim());
            else
                GetPhoneNumber(phoneNo, phoneCol);
        }

        //===========================================================================
        void BtnContactEmailClick(object sender, EventArgs e)
        {
            // Same pattern as the call button, over Email1 to Email5: one email field opens its
            // address, and two or more go to the picker.
            int emailCount = 0;
            int slot = 0;
            int[] emailCol = new int[5];
            string[] emailAddr = new string[5];

            for (int i = 0; i < emailAddr.Length; i++)
                emailCol[i] = -1;

            for (int i = 0; i < totColSelected; i++)
            {
                // Fields 45 to 49 are Email1 to Email5, each in its own slot, 0 for Email1.
                if (fieldOrderSel[i, 0] >= 45 && fieldOrderSel[i, 0] <= 49)
                {
                    // Example: Email3 is field 47, giving slot 2.
                    slot = fieldOrderSel[i, 0] - 45;
                    emailCol[slot] = i;
                    emailAddr[slot] = myContacts.FindContactField(fieldOrderSel[i, 0], contListID);
                    emailCount++;
                    if (emailCount > emailAddr.Length) break;
                }
            }

            if (emailCount == 0)
                MessageBox.Show("No email address column in list");
            else if (emailCount == 1)
                GotoEmailAddress(emailAddr[slot]);
            else
                GetEmailAddress(emailAddr, emailCol);
        }

        //===========================================================================
        void BtnContactSMSClick(object sender, EventArgs e)
        {
            // Gathers phone numbers as the call button does, then passes every filled slot to the
            // SMS form; the length of the form's own array bounds the copy.
            int phoneCount = 0;
            int slot = 0;
            int[] phoneCol = new int[MAXPHONE];
            string[] phoneNo = new string[MAXPHONE];

            for (int i = 0; i < phoneNo.Length; i++)
                phoneCol[i] = -1;

            for (int i = 0; i < totColSelected; i++)
            {
                int fieldNo = fieldOrderSel[i, 0];
                if (fieldNo == 27 || fieldNo == 29 || fieldNo == 31 || fieldNo == 33 ||
                    fieldNo == 35 || fieldNo == 37 || fieldNo == 39 || fieldNo == 41)
                {
                    slot = (fieldNo - 27) / 2;
                    phoneCol[slot] = i;
                    phoneNo[slot] = myContacts.FindContactField(fieldNo, contListID);
                    phoneCount++;
                    if (phoneCount > phoneNo.Length) break;
                }
            }

            if (phoneCount == 0)
            {
                MessageBox.Show("No phone column in list");
            }
            else
            {
                using (frmSendSMS frmSMS = new frmSendSMS())
                {
                    frmSMS.mForm = this;
                    for (int i = 0; i < phoneNo.Length; i++)
                    {
                        if (phoneCol[i] == -1) continue;
                        if (i < frmSMS.phone.Length)
                            frmSMS.phone[i] = phoneNo[i];
                    }

                    DialogResult result = frmSMS.ShowDialog();
                }
            }
        }

        //===========================================================================
        void CallPhoneNumber(string pPhone)
        {
            // Dials through the Windows Mobile telephony Phone class after stripping formatting
            // characters; a blank number stops with a message before any call.
            Phone phone = new Phone();
            string number = pPhone.Trim();
            if (number == "")
            {
                MessageBox.Show("Telephone number is blank.");
                return;
            }

            // Removes brackets, slashes, commas, dots, dashes, underscores and spaces; digits,
            // plus signs and letters stay. Example: "(03) 1234-5678" becomes "0312345678".
            number = number.Replace("(", "");
            number = number.Replace(")", "");
            number = number.Replace("/", "");
            number = number.Replace(",", "");
            number = number.Replace(".", "");
            number = number.Replace("[", "");
            number = number.Replace("]", "");
            number = number.Replace("-", "");
            number = number.Replace("_", "");
            number = number.Replace(" ", "");

            try
            {
                // Any failure from Talk is shown together with the cleaned number.
                phone.Talk(number.Trim());
            }
            catch (Exception exc)
            {
                MessageBox.Show("Invalid telephone #.\n" + exc.Message + "\nNumber to call: " + number);
            }
        }

        //===========================================================================
        void GetEmailAddress(string[] pEmail, int[] pCol)
        {
            // Fills the chooser only with the addresses of filled slots; any result other than
            // Cancel opens the address the form returns.
            using (FrmContactEmail frmEmail = new FrmContactEmail())
            {
                frmEmail.mForm = this;
                for (int i = 0; i < pEmail.Length; i++)
                {
                    if (pCol[i] == -1) continue;
                    if (i < frmEmail.emailAddress.Length)
                        frmEmail.emailAddress[i] = pEmail[i];
                }

                DialogResult result = frmEmail.ShowDialog();
                if (result != DialogResult.Cancel)
                    GotoEmailAddress(frmEmail.retAddress);
            }
        }

        //===========================================================================
        void GotoEmailAddress(string pEmail)
        {
            // A blank address stops with a message; the prefix test ignores case and surrounding
            // spaces.
            string address = pEmail;

            if (pEmail.Trim() == "")
            {
                MessageBox.Show("Email address is blank.");
            }
            else
            {
                try
                {
                    // Adds the mailto: scheme so the desktop's opener starts the mail client for a
                    // bare address.
                    if (!address.Trim().ToLower().StartsWith("mailto:"))
                        address = "mailto:" + address;
                    // Starts xdg-open with the address as its argument; a start failure is shown
                    // with the address used.
                    System.Diagnostics.Process.Start("xdg-open", address);
                }
                catch (Exception exc)
                {
                    MessageBox.Show("Invalid email address.\n" + exc.Message + "\nEmail address to send: " + address);
                }
            }
        }

        //===========================================================================
        void GetPhoneNumber(string[] pPhone, int[] pCol)
        {
            // Same hand-off as GetEmailAddress; the chosen number is dialled through
            // CallPhoneNumber, which also handles a blank choice.
            using (FrmContactPhone frmPhone = new FrmContactPhone())
            {
                frmPhone.mForm = this;
                for (int i = 0; i < pPhone.Length; i++)
                {
                    if (pCol[i] == -1) continue;
                    if (i < frmPhone.phone.Length)
                        frmPhone.phone[i] = pPhone[i];
                }

                DialogResult result = frmPhone.ShowDialog();
                if (result != DialogResult.Cancel)
                    CallPhoneNumber(frmPhone.retPhone);
            }
        }

        //===========================================================================
        void GetWebAddress(string pWeb, string pPersonalWeb)
        {
            // Slot 0 holds the business address and slot 1 the personal one; a blank choice shows
            // a message instead of opening anything.
            using (FrmContactWeb frmWeb = new FrmContactWeb())
            {
                frmWeb.mForm = this;
                frmWeb.webAddress[0] = pWeb;
                frmWeb.webAddress[1] = pPersonalWeb;

                DialogResult result = frmWeb.ShowDialog();
                if (result != DialogResult.Cancel)
                {
                    if (frmWeb.retAddress.Trim() == "")
                        MessageBox.Show("Web address is blank.");
                    else
                        GotoWebAddress(frmWeb.retAddress);
                }
            }
        }

        //===========================================================================
        void GotoWebAddress(string pWeb)
        {
            string address = pWeb;

            try
            {
                string lowerAddress = address.Trim().ToLower();
                if (!lowerAddress.StartsWith("http://") && !lowerAddress.StartsWith("https://"))
                    address = "http://" + address;
                System.Diagnostics.Process.Start("xdg-open", address);
            }
            catch (Exception exc)
            {
                MessageBox.Show("Invalid web address.\n" + exc.Message + "\nWeb address to run: " + address);
            }
        }

        //===========================================================================
        void InitStruct()
        {
            // Builds the XML settings path from the program's folder and the app name, then reads
            // the default file path and the auto-open option. An exception at any step shows a
            // message and keeps what was read before it; defaultFileOpt stays 0 unless the option
            // itself was read.
            string appPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
            configFileName = appPath.Trim() + "\\" + appName.Trim() + ".xml";

            try
            {
                xcfg = new Xmlconfig(configFileName, true);
                dbPath = xcfg.Settings["Settings/defaultdbfile"].Value;
                defaultFile = dbPath;

                string defaultDb = xcfg.Settings["Settings/defaultdb"].Value;
                // A missing or empty option means no auto-open; any other text must be a whole
                // number, or the conversion throws into the catch.
                if (defaultDb == null || defaultDb == "")
                    defaultFileOpt = 0;
                else
                    defaultFileOpt = Convert.ToInt32(defaultDb);
            }
            catch (Exception exc)
            {
                MessageBox.Show("Unable to load settings. Default seeting will be used. " + exc.Message);
            }
        }

        //===========================================================================
        void InitSettingVer()
        {
            // Resets the field tables to the fixed field list and clears the in-memory contacts,
            // so every load starts from the same structure. maxCol goes to 0 so that GetSettings
            // can count the selected fields from scratch.
            showPicture = 0;
            showPicInDetailTab = 1;

            myContacts.contacts.Clear();
            myContacts.contacts.TrimToSize();

            maxCol = 0;

            for (int i = 0; i < fieldName.Length; i++)
                fieldName[i] = "";

            // table columns in data order
            string[] contactFieldNames = {
                "ID", "Name", "CompanyName", "Prefix", "JobTitle", "Informal", "Department", "ManagerName",
                "AssistantName", "AssignTo", "Type", "Category", "Source", "SalesArea", "LastName", "FirstName",
                "OfficeLocation", "Suffix",
                "BusinessAddress1", "BusinessAddress2", "BusinessAddress3", "BusinessAddress4", "BusinessAddress5",
                "BusinessCity", "BusinessState", "BusinessPostCode", "BusinessCountry",
                "Phone1", "Phone1Ext", "Phone2", "Phone2Ext", "Phone3", "Phone3Ext", "Phone4", "Phone4Ext",
                "Phone5", "Phone5Ext", "Phone6", "Phone6Ext", "Phone7", "Phone7Ext", "Phone8", "Phone8Ext",
                "Fax1", "Fax2",
                "Email1", "Email2", "Email3", "Email4", "Email5",
                "BusinessWeb", "PersonalWeb", "Gender", "MaritalStatus", "Birthday", "Anniversary", "SpouseName",
                "HomeAddress1", "HomeAddress2", "HomeAddress3", "HomeCity", "HomePostCode", "HomeState", "HomeCountry",
                "Children1", "Children2", "Children3", "Children4", "Children5", "Children6",
                "DateAdded", "DateUpdated", "TimeAdded", "TimeUpdated", "AddedBy", "UpdatedBy", "Notes", "Picture",
                "User01", "User02", "User03", "User04", "User05", "User06", "User07", "User08", "User09", "User10",
                "User11", "User12", "User13", "User14", "User15", "User16", "User17", "User18", "User19", "User20",
                "User21", "User22", "User23", "User24", "User25", "User26", "User27", "User28", "User29", "User30",
                "User31", "User32", "User33", "User34", "User35", "User36", "User37", "User38", "User39", "User40",
                "Number01", "Number02", "Number03", "Number04", "Number05",
                "Number06", "Number07", "Number08", "Number09", "Number10",
                "Date01", "Date02", "Date03", "Date04", "Date05",
                "Flag01", "Flag02", "Flag03", "Flag04", "Flag05", "Flag06", "Flag07", "Flag08", "Flag09", "Flag10",
                "Flag11", "Flag12", "Flag13", "Flag14", "Flag15", "Flag16", "Flag17", "Flag18", "Flag19", "Flag20",
                "CategoryCode", "SourceCode", "TypeCode", "Oid", "Tran_no", "Com_oid"
            };

            // A name's position in this list is its field number, used by every table and as the
            // column index of the load query, so the entries must stay in the query's column
            // order.
            for (int i = 0; i < contactFieldNames.Length; i++)
                fieldName[i] = contactFieldNames[i];

            // Display names start as the field names; GetSettings replaces the names of selected
            // fields.
            for (int i = 0; i < fieldName.Length; i++)
                colDisplayName[i] = fieldName[i];

            // field types, text unless set below
            for (int i = 0; i < contactFieldNames.Length; i++)
                fieldType[i] = FIELDSTRING;

            // Birthday and Anniversary (54, 55) and DateUpdated (71) are dates, TimeAdded and
            // TimeUpdated (72, 73) are times, and Picture (77) is an image.
            fieldType[54] = FIELDDATE;
            fieldType[55] = FIELDDATE;
            fieldType[71] = FIELDDATE;
            fieldType[72] = FIELDTIME;
            fieldType[73] = FIELDTIME;
            fieldType[77] = FIELDIMAGE;

            // Number01 to Number10, Date01 to Date05 and Flag01 to Flag20, by their field numbers;
            // Tran_no (157) is also a number.
            for (int i = 118; i <= 127; i++)
                fieldType[i] = FIELDNUMBER;

            for (int i = 128; i <= 132; i++)
                fieldType[i] = FIELDDATE;

            for (int i = 133; i <= 152; i++)
                fieldType[i] = FIELDFLAG;

            fieldType[157] = FIELDNUMBER;
        }

        //===========================================================================
        void BtnDetailDownClick(object sender, EventArgs e)
        {
            // Steps to the previous contact in list order and moves the list selection with it. At
            // the first row it only shows a message, and on an empty list it does nothing.
            if (contListDetailIdx > 0)
            {
                contListDetailIdx--;
                SetFieldValue(contListDetailIdx, 1);
                listView1.Items[contListDetailIdx + 1].Selected = false;
                listView1.Items[contListDetailIdx].Selected = true;
            }
            else
            {
                if (listView1.Items.Count > 0)
                    MessageBox.Show("You are at first record.");
            }
        }

        //===========================================================================
        void BtnDetailUpClick(object sender, EventArgs e)
        {
            // Steps to the next row; the test keeps the new index inside the list. Example: with 5
            // rows, index 3 moves to 4, and index 4 shows the end message.
            if (listView1.Items.Count > contListDetailIdx + 1)
            {
                contListDetailIdx++;
                SetFieldValue(contListDetailIdx, 1);
                listView1.Items[contListDetailIdx - 1].Selected = false;
                listView1.Items[contListDetailIdx].Selected = true;
            }
            else
            {
                if (listView1.Items.Count > 0)
                    MessageBox.Show("End of record reached.");
            }
        }

        //===========================================================================
        public void SetFindComboBox()
        {
            // Lists the display names of all selected fields, not just the shown columns, in list
            // order, so a combo index is also a row of fieldOrderSel; the first entry is chosen
            // each time.
            comboBox1.Items.Clear();

            for (int i = 0; i < totColSelected; i++)
                comboBox1.Items.Add(colDisplayName[fieldOrderSel[i, 0]]);

            if (comboBox1.Items.Count > 0)
            {
                comboBox1.Text = comboBox1.Items[0].ToString();
                findSelectedIndex = 0;
            }
        }

        //===========================================================================
        void comboBox1SelectedIndexChanged(object sender, EventArgs e)
        {
            findSelectedIndex = comboBox1.SelectedIndex;
        }

        //===========================================================================
        void BtnFindClick(object sender, EventArgs e)
        {
            // Compares the search text, ignoring case, with the chosen field of each list row's
            // contact, and copies the first maxCol cells of each matching row into lvFindResult.
            // Example: searching "ab" matches "Abc" and "XaBy". The window title shows progress
            // every 10 rows and is restored at the end.
            int foundCount = 0;
            string[] sText = new string[CONTLISTMAXFIELD];

            if (textBoxFind.Text.Trim() == "")
            {
                MessageBox.Show("No search value, enter search value in find field");
            }
            else
            {
                if (lvFindResult.Items != null)
                    lvFindResult.Items.Clear();
                // The earlier search's selection goes with its rows.
                findResultSelectedIdx = 0;

                for (int i = 0; i < listView1.Items.Count; i++)
                {
                    // The ID from the list cell keys the lookup in myContacts, so values come from
                    // the full record even for fields without a list column.
                    string contactID = listView1.Items[i].SubItems[colContactID].Text;

                    if (i % 10 == 0)
                        this.Text = "Search..." + i.ToString();

                    string fieldValue = myContacts.FindContactField(fieldOrderSel[findSelectedIndex, 0], contactID);
                    fieldValue = fieldValue.ToUpper();

                    if (fieldValue.IndexOf(textBoxFind.Text.Trim().ToUpper()) >= 0)
                    {
                        foundCount++;

                        for (int j = 0; j < maxCol; j++)
                            sText[j] = listView1.Items[i].SubItems[j].Text;

                        ListViewItem lvitem = new ListViewItem(sText);
                        // Shading follows the match count, so result rows alternate regardless of
                        // their rows in listView1.
                        if (foundCount % 2 == 1) lvitem.BackColor = rowShaded;
                        lvFindResult.Items.Add(lvitem);
                    }
                }

                this.Text = softwareTitle;
            }
        }

        //===========================================================================
        void BtnLookupDetailClick(object sender, EventArgs e)
        {
            // Finds the listView1 row with the selected result's ID, loads its details and
            // switches to the Details tab (index 1). Result rows copy the list's columns, so
            // colContactID points at the ID in both lists. The loop does not stop at a match, so
            // with duplicate IDs the last row is shown.
            if (lvFindResult.Items.Count <= 0)
            {
                MessageBox.Show("No highlighted find result record");
            }
            else
            {
                int found = 0;

                for (int i = 0; i < listView1.Items.Count; i++)
                {
                    string contactID = listView1.Items[i].SubItems[colContactID].Text;
                    // Both IDs are upper-cased, so mixed-case IDs match.
                    contactID = contactID.ToUpper();

                    if (contactID.Trim() == lvFindResult.Items[findResultSelectedIdx].SubItems[colContactID].Text.Trim().ToUpper())
                    {
                        contListDetailIdx = i;
                        SetFieldValue(i, 0);
                        found = 1;
                    }
                }

                if (found == 1)
                    tabControl1.SelectedIndex = 1;
            }
        }

        //===========================================================================
        void lvFindResultSelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps the last selected index; when the selection is cleared, the earlier index
            // stays.
            ListView.SelectedIndexCollection indexes = lvFindResult.SelectedIndices;
            foreach (int i in indexes)
            {
                findResultSelectedIdx = i;
            }
        }

        //=====================================
      
        private void SetPicBoxDetail() 
        {
            // Splits the notes area when the detail picture is on: the notes box loses 70 pixels
            // of width, and the picture box takes that strip at its right, with the same top and
            // height. Example: a page 236 wide gives a notes box 166 wide and a picture 70 wide at
            // x 166. When off, the notes box takes the full width. The notes box height must
            // already be set, as SetWindow does.
            int pageWidth = tabControl1.DisplayRectangle.Width;

            if (showPicInDetailTab == 1)
            {               
                {
                    textLongDesc.Width = pageWidth;
 
                    
                    // width
                    textLongDesc.Width = textLongDesc.Width - 70;

                    picBoxDetail.Visible = true;
                    // height
                    picBoxDetail.Height = textLongDesc.Height;
                    // Width
                    picBoxDetail.Width = pageWidth - textLongDesc.Width;
                    // Location
                    picBoxDetail.Location = new System.Drawing.Point(textLongDesc.Width, textLongDesc.Location.Y);
                }
                

            }
            else
            {
                picBoxDetail.Visible = false;  
                textLongDesc.Width = pageWidth;              
            }

               
        }
        //======================================================
        private void SetColumn()
        {
            
            // Names and sizes the shown columns from the sorted field rows. It relies on
            // AddListViewColumn having already added the same header objects to listView1 in this
            // order, which FillContactList does first.
            for (int i = 0; i < maxCol; i++)
            {
                if (fieldOrderSel[i, 0] >= fieldOrder.Length)
                {
                    continue;
                }


                if (fieldOrderSel[i, 1] == -1)
                {
                    continue;
                }

                lv1columnHeader[i].Text = colDisplayName[fieldOrderSel[i, 0]];
                lvFindResultColumnHeader[i].Text = colDisplayName[fieldOrderSel[i, 0]];

                // last column use -1

                if (i == maxCol - 1)
                    listView1.Columns[i].Width = -1;
                else
                {
                    // Other columns use the saved width, or 50 pixels when none is saved; the last
                    // column above gets -1, which sizes it to its items.
                    if (fieldWidth[fieldOrderSel[i, 0]] == 0)
                        listView1.Columns[i].Width = 50;
                    else
                        listView1.Columns[i].Width = fieldWidth[fieldOrderSel[i, 0]];
                }
            }  

            // picture tab; shown only when it is the selected page, since a shown page stays visible
            // over the page selected after it
            if (showPicture == 0)
                tabPagePicture.Hide();
            else if (tabControl1.SelectedTab == tabPagePicture)
                tabPagePicture.Show();
        }
        //===========================================================================
        private void AddListViewColumn()
        {
            // On the first call, builds COLLISTMAX header pairs, 110 pixels wide unless the saved
            // width is over 20. Later calls reuse those objects, so SetColumn sets their widths
            // instead. The columns are then cleared and the first maxCol headers are added to both
            // lists, which stays within the 30 built because maxCol is capped by maxListCol.
            if (ListColumnAdded == 0)
            {
                for (int i = 0; i < COLLISTMAX; i++)
                {
                    if (fieldWidth[fieldOrderSel[i, 0]] > 20)
                    {
                        lv1columnHeader[i] = new ColHeader("", fieldWidth[fieldOrderSel[i, 0]], HorizontalAlignment.Left, true);
                        lvFindResultColumnHeader[i] = new ColHeader("", fieldWidth[fieldOrderSel[i, 0]], HorizontalAlignment.Left, true);
                    }
                    else
                    {
                        lv1columnHeader[i] = new ColHeader("", 110, HorizontalAlignment.Left, true);
                        lvFindResultColumnHeader[i] = new ColHeader("", 110, HorizontalAlignment.Left, true);
                    }
                } 
            }
            //
            if (ListColumnAdded > 0)
            {
                listView1.Columns.Clear();
                lvFindResult.Columns.Clear();
            }
            ListColumnAdded = 1;
            
            for (int i = 0; i < maxCol; i++)
            {
                // add column
                listView1.Columns.Add(lv1columnHeader[i]);

                lvFindResult.Columns.Add(lvFindResultColumnHeader[i]);
            }

            
        }

        // ===============================================================
        void tabControl1SelectedIndexChanged(object sender, EventArgs e)
        {
            // Tab index 2 is the Picture page and 3 is the Find page; each visit to Find rebuilds
            // the combo box and resets the search field to the first entry.
            if (tabControl1.SelectedIndex == 2)
            {
                if (showPicture == 0)
                {
                    MessageBox.Show("Picture feature not available for this contact list");
                }
            }

            if (tabControl1.SelectedIndex == 3)
            {
                SetFindComboBox();
            }
        }
  
   
         // ======================================================
        void ListView1SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each selected row reloads the details and becomes the step index, so with several
            // rows selected the last one stays.
            ListView.SelectedIndexCollection indexes = listView1.SelectedIndices;
            foreach (int i in indexes)
            {
                SetFieldValue(i, 0);
                contListDetailIdx = i;
            }
        }

        //===============================================================         
        // Show the data of the accessed contact information
        private void SetFieldValue( int pIndex, int pRefreshCol)
        {
            // Fills the Details list with every selected field of list row pIndex, in list order,
            // then queries the notes and picture for that contact's ID. Rows come from the
            // in-memory contact, so fields past the shown columns appear too. Skipped fields are
            // left out, and Notes appears in the notes box instead. Showing the ID field also sets
            // contListID for the action buttons.
            string[] sText = new string[2];

            lvFieldDetail.BeginUpdate();
            lvFieldDetail.SuspendLayout();

            if (lvFieldDetail.Items != null)
                lvFieldDetail.Items.Clear();

                // get the same contact from memory            
            Contact contactField = myContacts.FindContact(listView1.Items[pIndex].SubItems[colContactID].Text.ToUpper());
            // set to detail tab
            for (int i = 0; i < fieldName.Length; i++)
            {
                if (fieldOrderSel[i, 1] == -1) continue;

                if (SkipField(fieldOrderSel[i, 0]) == 1) continue;

                if (fieldOrderSel[i, 0] >= fieldName.Length) continue;

                if (fieldName[fieldOrderSel[i, 0]].Trim() == "" || fieldName[fieldOrderSel[i, 0]] == null) continue;
                
                {
                    sText[0] = colDisplayName[fieldOrderSel[i, 0]];
   
                    if (contactField != null)
                    {
                        if (fieldOrderSel[i, 0] < contactField.fieldVal.Length)
                            sText[1] = contactField.fieldVal[fieldOrderSel[i, 0]];
                    }
                    
                    ListViewItem lvitem = new ListViewItem(sText);
                    if (i % 2 == 1) lvitem.BackColor = rowShaded;
                    lvFieldDetail.Items.Add(lvitem);  
                  
                    if (fieldOrderSel[i, 0] == 0)
                        contListID = sText[1];

                }
            }
            // pRefreshCol 1 resizes both columns to their content; loading and the step buttons
            // pass it, row clicks do not.
            if (pRefreshCol == 1)
            {
                lvFieldDetail.Columns[0].Width = -1;
                lvFieldDetail.Columns[1].Width = -1;
            }

            
            try
            {
                SQLiteCommand cmd ;
                SQLiteDataReader reader;
                

                cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT pictureblob, notes FROM contacts where id=@id";
                // The query gets the cell text as it stands, while the in-memory lookup above
                // upper-cases it.
                cmd.Parameters.AddWithValue("@id", listView1.Items[pIndex].SubItems[colContactID].Text);

                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    textLongDesc.Text = reader["notes"].ToString();
                    
                    // A NULL column comes back as DBNull, whose ToString is empty, so the second
                    // test covers it as well as an empty value.
                    if (reader["pictureblob"] == null ||
                        reader["pictureblob"].ToString().Trim() == "")
                    {
                        pictureBox1.Image = null;
                        picBoxDetail.Image = null;
                        break;
                    }
                    else
                    {
                        if (showPicture == 0)
                        {
                            pictureBox1.Image = null;
                            picBoxDetail.Image = null;
                            break;
                        }
                        else
                        {
                            // Converts the blob to a Bitmap only when the picture page is on;
                            // blobs of 10 bytes or fewer clear both boxes.
                            byte[] imgbuff = (byte[])reader["pictureblob"];
                            MemoryStream imgStream = new MemoryStream(imgbuff);


                            if (imgStream.Length > 10) // special case, there is a 10 byte signature
                            {
                                Bitmap imgBitmap = new Bitmap(imgStream);

                                pictureBox1.Image = imgBitmap;
                                if (showPicInDetailTab == 1)
                                {
                                    // The detail box gets a clone, so the two picture boxes do not
                                    // share one Bitmap object.
                                    Bitmap detailBitmap = (Bitmap)imgBitmap.Clone();
                                    picBoxDetail.Image = detailBitmap;
                                }
                            }
                            else
                            {
                                pictureBox1.Image = null;
                                picBoxDetail.Image = null;
                            }
                        }
                    }
                }

            }
            catch (Exception exc)
            {
                // A failed query or an unreadable image clears both pictures and shows the error;
                // the detail rows already added stay.
                pictureBox1.Image = null;
                picBoxDetail.Image = null;
                MessageBox.Show(exc.Message);
            }

            // After the try, so an exception from the query or the picture does not leave
            // lvFieldDetail in update mode.
            lvFieldDetail.EndUpdate();
            lvFieldDetail.ResumeLayout();



            
        }  
       
        
        //=======================================================
        
        // Function to handle the menu
        void mitMenu_Popup(object sender, EventArgs e)
        {
       
        }


        //================================================

        void mitMenuExit_Click(object sender, EventArgs e)
        {
            // Column widths are written to the data file before the form closes.
            SaveColumnSetting();
            this.Close();
        }

        //=============== Menu - Open file
        void mitMenuOpen_Click(object sender, EventArgs e)
        {
            // Keeps the previous path so the earlier file can be reopened when the new one is
            // refused or fails to open.
            string oriDbPath = dbPath;

            openFileDialog1.Filter = "Contact data files|*.cdb|All files|*.*";


            DialogResult result = openFileDialog1.ShowDialog();
            if (result != DialogResult.Cancel)
            {

                this.Text = softwareTitle + "-Loading data...";
                Application.DoEvents();

                dbPath = openFileDialog1.FileName;

                // The shared connection is closed before it is pointed at the chosen file.
                if (conn.State == ConnectionState.Open) conn.Close();
               
                conn.ConnectionString = "Data Source=" + dbPath;

                try
                {
                    conn.Open();
                    // A refused file leaves the previous list, so the previous file is opened again.
                    if (FillContactList(conn) == 1 && oriDbPath.Trim() != "")
                    {
                        conn.Close();
                        dbPath = oriDbPath;
                        conn.ConnectionString = "Data Source=" + dbPath;
                        conn.Open();
                    }
                    this.Text = softwareTitle;
                }
                catch (Exception exc)
                {
                    // When no file was open before, dbPath and the connection keep the chosen
                    // path.
                    if (oriDbPath.Trim() != "")
                    {
                        dbPath = oriDbPath;
                        conn.ConnectionString = "Data Source=" + dbPath;
                        conn.Open();
                    }
                    this.Text = softwareTitle;
                    MessageBox.Show(exc.Message);
                }
            }
        }

        // ===================================================

        void mitMenuBroadcastSMS_Click(object sender, EventArgs e)
        {
            // Loops between the recipient form and the message form. Cancel on the recipient form
            // ends the loop; OK or Cancel on the message form goes back to choosing recipients;
            // any other result from the message form ends the loop. Both forms are reused across
            // passes and disposed at the end.
            bool loop = true;

            FrmBroadcastSMSGet frmGet = new FrmBroadcastSMSGet();
            FrmBroadcastSMS frmBro = new FrmBroadcastSMS();
            
            frmGet.mForm = this;


            while (loop)
            {
                
                DialogResult result = frmGet.ShowDialog();
                if (result == DialogResult.Cancel) break;

                // get message...
                frmBro.mForm = this;
                frmBro.contactSelect = frmGet.contactSelect;
                frmBro.contactCategorySelect = frmGet.contactCategorySelect;

                result = frmBro.ShowDialog();
                // contactSelect on the message form is set back to 1 after each pass; the next
                // pass replaces it from the recipient form.
                frmBro.contactSelect = 1;

                if (result != DialogResult.Cancel && result != DialogResult.OK)
                    break;
            }

            frmBro.Dispose();
            frmGet.Dispose();
        }
       
       
        //============== Menu - Show Option Window
        void mitMenuOptions_Click(object sender, EventArgs e)
        {
            // Copies the current defaults and the selected fields with their list orders into the
            // options form. On OK, the default file and option go to the XML file, and a changed
            // order or column limit reloads the open file, which rereads the column settings from
            // it.
            string[] sText = new string[2];

            ListViewItem lvitem;

            using (FrmOptions frmOptions = new FrmOptions())
            {
                // Set the value to "FrmOption" control
                // ListView 1
                frmOptions.defaultFile = defaultFile;
                frmOptions.defaultFileOpt = defaultFileOpt;
                frmOptions.userMaxListCol = maxListCol;
                frmOptions.mForm = this;


                
                if (listView1.Items.Count > 0)
                {
                    for (int i = 0; i < totColSelected; i++)
                    {
                        if (fieldOrderSel[i, 0] < 0)
                        {
                            continue;
                        }
                        sText[0] = colDisplayName[fieldOrderSel[i,0] ];

                        // An order of 0 or less is shown as 999, and the change stays in
                        // fieldOrderSel.
                        if (fieldOrderSel[i,1 ] <= 0 )
                            fieldOrderSel[i, 1] = 999;
                        sText[1] = fieldOrderSel[i, 1].ToString();

                        lvitem = new ListViewItem(sText);
                        if (i % 2 == 1) lvitem.BackColor = rowShaded;
                        frmOptions.lvFieldOrder.Items.Add(lvitem);

                        frmOptions.lvFieldOrder.Columns[0].Width = -1;

                        frmOptions.lvFieldOrder.Columns[1].Width = 80;
                    }


                    // Selects the first row; the list is filled only when contacts are loaded.
                    frmOptions.lvFieldOrder.Items[0].Selected = true;
                }

                // Show the form and get the result
                DialogResult result = frmOptions.ShowDialog();


                if (result != DialogResult.Cancel)
                {
                    // getting the value and save...

                    defaultFile = frmOptions.defaultFile;
                    defaultFileOpt = frmOptions.defaultFileOpt;
                    maxListCol = frmOptions.userMaxListCol;


                    // Writes through the shared Xmlconfig and saves it to the same path InitStruct
                    // read.
                    xcfg.Settings["Settings/defaultdbfile"].Value = defaultFile;
                    xcfg.Settings["Settings/defaultdb"].intValue = defaultFileOpt;                  


                    // only save...
                    xcfg.Save(configFileName);


                    // Set the value from "FrmOption" to "MainForm"
                    // ListView 1

                    if (frmOptions.positionChange > 0 || frmOptions.maxListColChange > 0)
                    {                       

                        // reload contact list again

                        this.Text = softwareTitle + "-Loading data...";
                        Application.DoEvents();

                        conn.Close();

                        conn.ConnectionString = "Data Source=" + dbPath;

                        try
                        {
                            conn.Open();
                            FillContactList(conn);
                            this.Text = softwareTitle;
                        }
                        catch (Exception exc)
                        {
                            this.Text = softwareTitle;
                            MessageBox.Show(exc.Message);
                        }
                        
                    }
                }
            }
        }
       
        
        //========================================================

        // Used to display the general information about the software.
        void mitMenuAbout_Click(object sender, EventArgs e)
        {
            // The About form receives progVersion.
            using (FrmAbout frmAbout = new FrmAbout(progVersion))
            {
                DialogResult result = frmAbout.ShowDialog();
            }
        }
      
        //=============================================================
        // Function to sort the sub items while clicking the column header
        void listView1_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // The cast works because AddListViewColumn adds ColHeader objects; each header keeps
            // its own direction, which flips on every click.
            ColHeader colHeader = (ColHeader)listView1.Columns[e.Column];

            // Toggle clicking count on column header
            colHeader.ascending = !colHeader.ascending;

            // Get count of items in list
            int itemCount = listView1.Items.Count;

            // Convert to an array of SortWrapper objects
            listView1.BeginUpdate();

            // Add the sort wrappers to an array
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            // Rows are wrapped with the clicked column index, sorted with SortWrapper's comparer
            // in the chosen direction, and added back in order. Detail stepping uses row
            // positions, so after a sort the step buttons follow the new order.
            for (int i = 0; i < itemCount; i++)
                list.Add(new SortWrapper(
                   listView1.Items[i],
                   e.Column));

            // Sort the SortWrapper objects using IComparable
            list.Sort(
              0,
              list.Count,
              new SortWrapper.SortComparer(
                colHeader.ascending));

            // Clear the ListView so we can add the sorted results
            listView1.Items.Clear();

            // Copy sorted item back to listView1 control
            for (int i = 0; i < itemCount; i++)
                listView1.Items.Add(((SortWrapper)list[i]).sortItem);

            // Repaint the control
            listView1.EndUpdate();

        }

      
 
        //==========
        // Returns 1 when the file is refused, by the version check or the settings, and the list
        // is left as it was.
        public int FillContactList(SQLiteConnection pConn)
        {
            // Loads the whole contact table. The steps run in a fixed order: CheckVersion sets
            // dataFileVersion, GetSettingsDecimalPlace reads decimal places and the column limit,
            // GetSettings rebuilds the field tables and selected fields, and SetSortOrder turns
            // the orders into fieldOrderSel, which every later step reads. A load error after the
            // query starts keeps the rows already added and still returns 0.
            string[] sText = new string[CONTLISTMAXFIELD];

            string s;
            int rowNo = 0;
            decimal dVal = 0;

            int ColPosition = 0;
            int chgPosition = 0;

            int decPlaceIdx = 0;
            
            

            Application.DoEvents();

            this.Text = "Check version";
            if (CheckVersion(pConn) == 1) return 1;

            this.Text = "Get option...";
            GetSettingsDecimalPlace(pConn);
            if (GetSettings(pConn) == 1) return 1;

            SetSortOrder();
            
            
            // Both lists are emptied here; the in-memory contacts were already cleared through
            // GetSettings.
            this.Text = "Clear list...";
            if (listView1.Items != null)
                listView1.Items.Clear();

            if (lvFindResult.Items != null)
                lvFindResult.Items.Clear();

            this.Text = "Set column...";
            AddListViewColumn();

            SetPicBoxDetail();



            this.Text = "Load data...";
            Application.DoEvents();


            listView1.BeginUpdate();
            listView1.SuspendLayout();

            try 
            {
                SQLiteCommand cmd;
                SQLiteDataReader reader;


                cmd = pConn.CreateCommand();
                // Columns are listed in field-number order, so reader column i is field i.
                cmd.CommandText = "SELECT  ID, Name, CompanyName, Prefix, JobTitle,Informal, Department, ManagerName , AssistantName ,AssignTo,Type, Category, Source, SalesArea , LastName ,FirstName, OfficeLocation , Suffix ,BusinessAddress1 , BusinessAddress2,BusinessAddress3 , BusinessAddress4 , BusinessAddress5 , BusinessCity, BusinessState , BusinessPostCode, BusinessCountry , Phone1, Phone1Ext ,Phone2, Phone2Ext, Phone3, Phone3Ext, Phone4,Phone4Ext, Phone5, Phone5Ext, Phone6, Phone6Ext, Phone7, Phone7Ext, Phone8, Phone8Ext, Fax1,Fax2, Email1, Email2, Email3, Email4,Email5, BusinessWeb, PersonalWeb, Gender , MaritalStatus,Birthday , Anniversary, SpouseName , HomeAddress1, HomeAddress2, HomeAddress3, HomeCity , HomePostCode, HomeState , HomeCountry, Children1, Children2, Children3 , Children4, Children5,Children6, DateAdded , DateUpdated, TimeAdded,TimeUpdated, AddedBy,UpdatedBy, Notes, PictureBlob,User01, User02, User03, User04, User05, User06,User07, User08, User09, User10, User11, User12,User13, User14, User15, User16, User17, User18,User19, User20, User21, User22, User23, User24,User25, User26, User27, User28, User29, User30,User31, User32, User33, User34, User35, User36,User37, User38, User39, User40, Number01, Number02,Number03, Number04, Number05, Number06, Number07, Number08,Number09, Number10, Date01, Date02, Date03, Date04,Date05, Flag01, Flag02, Flag03, Flag04, Flag05,Flag06, Flag07, Flag08, Flag09, Flag10, Flag11,Flag12, Flag13, Flag14, Flag15, Flag16, Flag17,Flag18, Flag19, Flag20,CategoryCode,  SourceCode";
                
                // Older files lack the last columns, so SourceCode is read in their place to keep
                // the same column count and indexes. Example: a 1.06 file reads TypeCode but reads
                // SourceCode three times for Oid, Tran_no and Com_oid.
                if (dataFileVersion > 1.05M)
                    cmd.CommandText = cmd.CommandText.Trim() + ", TypeCode";
                else
                    cmd.CommandText = cmd.CommandText.Trim() + ", SourceCode";

                if (dataFileVersion > 1.06M)
                    cmd.CommandText = cmd.CommandText.Trim() + ", Oid, Tran_no, Com_oid";
                else
                    cmd.CommandText = cmd.CommandText.Trim() + ", SourceCode, SourceCode,SourceCode";
                

                cmd.CommandText = cmd.CommandText.Trim() + " FROM contacts order by name";


                reader = cmd.ExecuteReader();


                // Each row goes into a new Contact by field number and into a text row laid out by
                // list position; the text row is added to listView1 and the Contact to myContacts.
                while (reader.Read())
                {
                    rowNo++;
                    ColPosition = 0;

                    for (int j = 0; j < sText.Length; j++)
                    {
                        sText[j] = "";
                    }

                   
                    // get the field value from the table
                    Contact contactField = new Contact();

                    // work for this version data
                    for (int i = 0; i < fieldName.Length; i++)
                    {
                        // fieldName is blank after the last named field, so this reads fields 0 to
                        // 158; skipped fields are not read here.
                        if (fieldName[i].Trim() == "") break;

                        if (SkipField(i) == 1)
                            continue;
                        if (i >= contactField.fieldVal.Length) continue;

                        // A NULL leaves the slot as it was, and a slot that is still null becomes
                        // an empty string.
                        if (!reader.IsDBNull(i)) contactField.fieldVal[i] = reader.GetString(i);
                        if (contactField.fieldVal[i] == null) contactField.fieldVal[i] = "";
                        
                    }

                    // move data to sorted field

                    for (int i = 0; i < maxCol; i++)
                    {
                        
                        // Notes (76) is a skipped field, so when it is selected it is read here by
                        // column name into the Contact; the skip below still keeps it out of the
                        // list row.
                        if (fieldOrderSel[i,0] == 76)
                            contactField.fieldVal[76] = reader[fieldName[76]].ToString();

                        if (SkipField(fieldOrderSel[i, 0]) == 1) continue;

                        // Orders of -1 sit at the end of fieldOrderSel, so the first one ends the
                        // selected fields.
                        if (fieldOrderSel[i, 1] == -1) break;
                        
                        if (fieldName[fieldOrderSel[i, 0]].Trim() == "" || fieldName[fieldOrderSel[i, 0]] == null)
                        
                            continue;
                        
                        
                        s = contactField.fieldVal[fieldOrderSel[i, 0]];

                        // GetPosition turns the field's order into a zero-based list column.
                        // Example: ID with order 1 goes to column 0.
                        chgPosition = GetPosition(fieldOrderSel[i, 0]);
                        

                        if (rowNo == 1)
                        {
                            if (fieldOrderSel[i, 0] == 0)
                                colContactID = chgPosition;
                        }
                        
                        // unassigned field, not to be display
                        if (chgPosition < 0 || chgPosition >= CONTLISTMAXFIELD)
                        {
                            // A field without a usable order takes the next slot from ColPosition,
                            // which counts from 0 on each row.
                            chgPosition = ColPosition;
                            ColPosition++;

                            if (fieldOrderSel[i, 0] == 0)
                                colContactID = chgPosition;

                        }

                        // Number fields are formatted with the configured decimal places

                        if (fieldType[fieldOrderSel[i, 0]] == FIELDNUMBER)
                        {
                            if (s.Trim() != "")
                            {
                                // get decimal place
                                decPlaceIdx = GetUserNumPosition(fieldOrderSel[i, 0]);

                                // A value that is not a number throws here and ends the load
                                // through the catch below.
                                dVal = Convert.ToDecimal(s.Trim());
                                // Number03 with decPlace[2] = 2 formats "5" as "5.00".
                                s = String.Format("{0:f" + this.decPlace[decPlaceIdx] + "}", dVal);
                                // Right-aligns the text in 12 characters, so "5.00" gets eight
                                // leading spaces.
                                s = String.Format("{0, 12}", s);
                            }

                        }

                        // get position
                        sText[chgPosition] = s;
                       
                    }


                    if (rowNo % 20 == 0)
                        this.Text = "Load..." + rowNo.ToString();


                    

                    // add into the ListView control
                    ListViewItem lvitem = new ListViewItem(sText);


                    if (rowNo % 2 == 1)
                    {
                        lvitem.BackColor = rowShaded;
                    }

                    listView1.Items.Add(lvitem);

                    // Contacts join myContacts in the same name order as their list rows.
                    myContacts.AddContact(contactField);
                    
                    
                    
                }




                listView1.EndUpdate();
                listView1.ResumeLayout();
                // Headers are named and sized after the rows are in, since the last column's width
                // fits its items.
                SetColumn();


                // always select the first record and display the first contact's detail
                if (rowNo > 0)
                {
                    SetFieldValue(0, 1);
                    contListDetailIdx = 0;
                    listView1.Items[contListDetailIdx].Selected = true;
                    listView1.Focus();
                }



                                
            }
            catch (Exception exc)
            {
                // The rows read before the error are shown.
                listView1.EndUpdate();
                listView1.ResumeLayout();
                this.Text = softwareTitle;
                MessageBox.Show(exc.Message);
            }

            // At this point the list reflects the new file, even after a load error.
            return 0;
        }  
        
        //=============================================================
        public void FillMiscVariable()
        {
            // Collects the distinct non-blank CategoryCode values (field 153) of the loaded
            // contacts into contCategory in first-seen order, up to its 200 slots. Matching trims
            // both sides, but the text is stored as read. Example: codes "A", " B" and "A " give
            // "A", " B" and blanks after them.
            int i = 0;
            int j = 0;
            int k = 0;
            while (k < contCategory.Length)
            {
                contCategory[k] = "";
                k++;
            }


            foreach (Contact tmpContact in myContacts.contacts)
            {
                if (tmpContact.fieldVal[153].Trim() != "")
                {
                    j = 0;
                    for(k = 0; k < contCategory.Length; k++)
                    {
                        if (contCategory[k].Trim() == tmpContact.fieldVal[153].Trim())
                        {
                            j = 1;
                            break;
                        }
                    }

                    if (j == 0)
                    {
                        if (i < contCategory.Length)
                        {
                            contCategory[i] = tmpContact.fieldVal[153];
                            i++;
                        }

                    }
                }

            }


        }
      
 
        //=================
        public int CheckVersion(SQLiteConnection pConn)
        {
            // Refuses a file whose version is above progVersion, so any file above 1.07 is
            // refused, and a 1.05 file passes and gets the older column choices in
            // FillContactList. Any query error also refuses the file.
            decimal fileVersion = 0.0M;

            try
            {
                SQLiteCommand cmd;
                SQLiteDataReader reader;


                cmd = pConn.CreateCommand();
                // Reads the first version row with apps type 100. A file without one keeps version
                // 0, passes the check and is read as a file of the oldest layout.
                cmd.CommandText = " Select * from sysversion where appstype='100'";
               
                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    fileVersion = Convert.ToDecimal(reader["versionno"].ToString());
                    break;
                }
                // dataFileVersion is set before the newer-version test.
                dataFileVersion = fileVersion;

            }
            catch (Exception exc)
            {
                MessageBox.Show("Invalid database file.  " + exc.Message);
                return 1;
            }

            if (fileVersion > progVersion)
            {
                MessageBox.Show("Data file is newer version. Data file version: " + fileVersion.ToString()+ "\r\n Software version: " + progVersion.ToString() + "\r\n Upgrade software to newer version");
                return 1;
            }


            return 0;
           
        }
             

        //====================================
        public int GetSettings(SQLiteConnection pConn)
        {
            
            
            // Rebuilds the field tables, then reads the type 101 rows. Each row with flag "1"
            // whose value names a field, in any case, selects that field with its display name,
            // order and width. Skipped fields can still set display names and turn on the picture,
            // but they do not count toward maxCol.
            InitSettingVer();


            string settingValue, settingFlag;
            string ColDisplayName, colOrder, colWidth;
            int i;

            int defaultOrder = 701;
            
            // 999 marks a field as not selected; SetSortOrder turns it into -1.
            for (i = 0; i < fieldOrder.Length; i++)
            {
                fieldOrder[i] = 999;
            }

            try
            {
                SQLiteCommand cmd;
                SQLiteDataReader reader;


                cmd = pConn.CreateCommand();
                cmd.CommandText = " Select setValue, setFlag, ColDisplayName, ColOrder, ColWidth  from settings where settype='101'";

                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    settingValue = reader.GetString(0);
                    settingFlag = reader.GetString(1);

                    ColDisplayName = reader.GetString(2);
                    // A NULL ColOrder or ColWidth is not read, so it counts as 0.
                    colOrder = reader.IsDBNull(3) ? null : reader.GetInt32(3).ToString();
                    if (colOrder == null) colOrder = "0";
                    colWidth = reader.IsDBNull(4) ? null : reader.GetInt32(4).ToString();
                    if (colWidth == null) colWidth = "0";

                    // get from the current structure...
                    if (settingFlag == "1")
                    {
                        for (i = 0; i < fieldName.Length; i++)
                        {
                            if (fieldName[i].Trim() == "" || fieldName[i] == null) break;
                            // Example: a row ("phone1", "1", "Mobile", 3, 80) sets
                            // colDisplayName[27] to "Mobile", order 3 and width 80.
                            if (settingValue.ToUpper().Trim() == fieldName[i].ToUpper().Trim())
                            {

                                colDisplayName[i] = ColDisplayName;

                                // show picture
                                if (i == 77)
                                {
                                    // Selecting Picture turns on the picture page and the detail
                                    // picture.
                                    showPicInDetailTab = 1;
                                    showPicture = 1;
                                }


                                //shift position
                                if (SkipField(i) == 1) continue;

                                    maxCol++;

                                totColSelected = maxCol;


                                fieldOrder[i] = Convert.ToInt32(colOrder);
                                // Negative orders become 0, and widths of 0 or less become -1.
                                if (fieldOrder[i] < 0) fieldOrder[i] = 0;
                                
                                fieldWidth[i] = Convert.ToInt32(colWidth);
                                if (fieldWidth[i] <= 0) fieldWidth[i] = -1;
                                break;
                            }
                        }
                    }

                }


                // no setting found..
                if (maxCol == 0)
                {
                    // add two column first
                    fieldOrder[0] = defaultOrder++;
                    // With no selected field, ID and Name get orders 701 and 702; SetSortOrder
                    // moves orders above 200 after the ordinary ones, so ID becomes column 0 and
                    // Name column 1.
                    fieldOrder[1] = defaultOrder;

                    maxCol = 2;

                    // width
                    fieldWidth[0] = -1;
                    fieldWidth[1] = -1;


                }

                // The ID's order is adjusted before the cap so that it stays inside the shown
                // columns; totColSelected then keeps the full count and maxCol the shown count.
                CheckContactID();
                totColSelected = maxCol;

                if (maxCol > maxListCol)
                    maxCol = maxListCol;

            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
                return 1;
            }
            
            return 0;
        }


        //====================================
        public int GetSettingsDecimalPlace(SQLiteConnection pConn)
        {
            // Reads settings types 104 and 105: 104 is a comma list of decimal places for Number01
            // to Number10, and 105 is the maximum number of list columns. Example: "2,0,3" sets
            // the first three decimal places to 2, 0 and 3 and leaves the rest at 0. Entries past
            // ten are ignored, and a non-numeric entry throws into the catch.
            string settype, settingValue, settingFlag;
            string[] decPlaceArr = new string[10];

            char[] delimiterChars = { ',' };

            for (int i = 0; i < decPlace.Length; i++)
            {
                decPlace[i] = 0;
            }

            for (int i = 0; i < decPlaceArr.Length; i++)
            {
                decPlaceArr[i] = "0";
            }

            try
            {
                SQLiteCommand cmd;
                SQLiteDataReader reader;

                cmd = pConn.CreateCommand();
                cmd.CommandText = " Select settype, setValue,setFlag  from settings  where (settype='104') or (settype='105')";

                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    settype = reader.GetString(0);
                    settingValue = reader.GetString(1);
                    settingFlag = reader.GetString(2);

                    if (settype == "104")
                    {
                        decPlaceArr = settingValue.Split(delimiterChars);
                        for (int i = 0; i < decPlace.Length; i++)
                        {
                            if (i >= decPlaceArr.Length) continue;
                            decPlace[i] = Convert.ToInt32(decPlaceArr[i]);
                        }
                    }

                    if (settype == "105")  //max col
                    {
                        if (settingValue == null || settingValue == "") maxListCol = COLLISTMAX;
                        else
                            maxListCol = Convert.ToInt32(settingValue);

                        // Limits below 2 or above 30 fall back to 30, as does an empty value.
                        if (maxListCol < 2 | maxListCol > COLLISTMAX) maxListCol = COLLISTMAX;
                    }
                }

            }
            catch (Exception exc)
            {
                MessageBox.Show("Error in getting option values.\n" + exc.Message);
                return 1;
            }

            return 0;
        }

        //=============================== utility

        //---------------------
        public void SetSortOrder()
        {
            // Rebuilds fieldOrderSel as (field number, order) pairs sorted by order. The repeated
            // adjacent-swap passes swap only on a strictly smaller order, so fields with equal
            // orders keep ascending field numbers. topPosition is the highest order up to 700.
            int topPosition = 0;
            int t = 0;
            int p = 0;
            for (int i = 0; i < CONTLISTMAXFIELD; i++)
            {
                fieldOrderSel[i,0] = i;
                fieldOrderSel[i, 1] = fieldOrder[i];

                if (fieldOrderSel[i, 1] > 700) continue;
                if (fieldOrderSel[i, 1] > topPosition)
                    topPosition = fieldOrderSel[i, 1];
                
            }
            for (int i = 0; i < CONTLISTMAXFIELD; i++)
            {
                for (int j = 1; j < CONTLISTMAXFIELD; j++)
                {
                    if (fieldOrderSel[j, 1] < fieldOrderSel[j - 1, 1])
                    {
                        t = fieldOrderSel[j - 1, 0];
                        fieldOrderSel[j - 1, 0] = fieldOrderSel[j, 0];
                        fieldOrderSel[j, 0] = t;

                        p = fieldOrderSel[j - 1, 1];
                        fieldOrderSel[j - 1, 1] = fieldOrderSel[j, 1];
                        fieldOrderSel[j, 1] = p;
                    }
                }
            }

           // additional field not in list, put to at end
            topPosition++;
            // Unselected fields get -1; orders above 200 are renumbered from one past the highest
            // ordinary order, capped at 200. Example: orders 1, 2 and 701 become 1, 2 and 3.
            for (int i = 0; i < CONTLISTMAXFIELD; i++)
            {
                if (fieldOrderSel[i, 1] == 999)
                {
                    fieldOrderSel[i, 1] = -1; // no show
                }
                else
                {
                    if (fieldOrderSel[i, 1] > CONTLISTMAXFIELD)
                    {
                        if (topPosition > CONTLISTMAXFIELD) topPosition = CONTLISTMAXFIELD;
                        fieldOrderSel[i, 1] = topPosition;
                        topPosition++;
                    }
                }

            }

        }


        //
        public void CheckContactID()
        {
            // Example: with a limit of 20 and the ID at order 25, the field at order 20 takes 25
            // and the ID takes 20; when no field has order 20, the ID keeps 25.
            int changed = 0;
            int swapNo = 0;

            // When the ID's order is beyond the maximum list columns, the ID swaps orders with the
            // field in the last shown column, so that lookups by ID still find it in the list.
            if (fieldOrder[0] > maxListCol)
            {
                if (fieldOrder[0] != 999)
                {
                    {
                        swapNo = fieldOrder[0];
                        for (int i = 0; i < CONTLISTMAXFIELD; i++)
                        {
                            if (fieldOrder[i] == maxListCol)
                            {
                                fieldOrder[i] = swapNo;
                                changed = 1;
                                break;
                            }
                        }

                        if (changed == 1)
                            fieldOrder[0] = maxListCol;

                    }
                }
            }
        }

        //========
        public int GetPosition(int pFieldNo)
        {
            // Returns the stored order minus one, the zero-based list column; a field not in
            // fieldOrderSel gives -1, and an unshown field, with order -1, gives -2.
            int position = -1;
            for (int i = 0; i < CONTLISTMAXFIELD; i++)
            {
                if (fieldOrderSel[i, 0] == pFieldNo)
                {
                    position = fieldOrderSel[i, 1];
                    position = position - 1;
                    break;
                }
            }

            return position;
        }

        /// <summary>
        /// Maps Number01 to Number10 (fields 118 to 127) to decPlace indexes 0 to 9; any other
        /// field gets 0. Example: Number03, field 120, uses decPlace[2].
        /// </summary>
        public int GetUserNumPosition(int pFieldNo) {
            int  pos=0;
            switch (pFieldNo)
            {
                case  118: pos = 0; break;
                case 119: pos = 1; break;
                case 120: pos = 2; break;
                case 121: pos = 3; break;
                case 122: pos = 4; break;
                case 123: pos = 5; break;
                case 124: pos = 6; break;
                case 125: pos = 7; break;
                case 126: pos = 8; break;
                case 127: pos = 9; break;
            }

            return pos;
        }

        /// <summary>
        /// Marks Notes (76), Picture (77), Oid, Tran_no and Com_oid (156 to 158) as fields kept out
        /// of list columns, detail rows and the column count; SetFieldValue shows the notes and
        /// picture from their own query.
        /// </summary>
        public int SkipField(int pFieldNo)
        {
            switch (pFieldNo)
            {
                case 76:
                case 77:
                case 156:
                case 157:
                case 158:
                    return 1;
            }

            return 0;
        }

        //=============================================================
        public void SaveColumnSetting()
        {
            // Writes each shown column's current width back to its type 101 settings row, matched
            // on the upper-cased field name; nothing is saved when the list is empty. List column
            // i belongs to fieldOrderSel row i, the pairing AddListViewColumn set up.
            string colName;
            SQLiteCommand cmd;

            if (listView1.Items.Count <= 0) return;

            this.Text = "Saving setting...";
            cmd = conn.CreateCommand();

            for (int i = 0; i < maxCol; i++)
            {
                if (fieldOrderSel[i, 0] >= fieldOrder.Length) continue;

                if (fieldOrderSel[i, 1] == -1) continue;

                this.Text = "Save col width " + i.ToString() + "...";

                colName = fieldName[fieldOrderSel[i, 0]];
                if (colName.Trim() == "") continue;

                cmd.CommandText = "update settings set colwidth = @colwidth where settype='101' and upper(setvalue) = @setvalue";
                // The same command object is reused, so its parameters are cleared before each
                // column.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@colwidth", listView1.Columns[i].Width);
                cmd.Parameters.AddWithValue("@setvalue", colName.Trim().ToUpper());

                try
                {
                    cmd.ExecuteNonQuery();
                }
                catch (Exception)
                {
                    // column width not saved, go on with the next column
                }
            }
        }

        //--------------
        protected override void Dispose(bool disposing)
        {
            // Releases the designer component container before the base form's cleanup.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        //--------------
        private System.Windows.Forms.MainMenu mnuBar;
        /// <summary>
        /// SetWindow creates the menu items, buttons, extra lists and picture boxes;
        /// InitializeComponent creates the tab pages, the main list and the Find controls.
        /// </summary>
        private System.Windows.Forms.MenuItem mitMenu;
        private System.Windows.Forms.MenuItem mitMenuOpen;
        private System.Windows.Forms.MenuItem mitMenuBroadcastSMS;
        private System.Windows.Forms.MenuItem mitMenuOptions;
        private System.Windows.Forms.MenuItem mitMenuAbout;
        private System.Windows.Forms.MenuItem mitMenuExit;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox picBoxDetail;
        private System.Windows.Forms.ListView lvFieldDetail;
        private System.Windows.Forms.ListView lvFindResult;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Button btnDetailUp;
        private System.Windows.Forms.Button btnDetailDown;
        private System.Windows.Forms.Button btnContactWeb;
        private System.Windows.Forms.Button btnContactCall;
        private System.Windows.Forms.Button btnContactEmail;
        private System.Windows.Forms.Button btnContactSMS;
        private System.Windows.Forms.Button btnLookupDetail;
        private System.Windows.Forms.Label labelColumn;
        private System.Windows.Forms.Label labelFind;
        private System.Windows.Forms.TextBox textBoxFind;
        private System.Windows.Forms.Button btnFind;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.TabPage tabFind;
        private System.Windows.Forms.TabPage tabPagePicture;
        private System.Windows.Forms.TextBox textLongDesc;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabControl tabControl1;

        /// <summary>
        /// Designer layout for the four tab pages and the Find controls; SetWindow later resizes
        /// most of it to the screen.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.listView1 = new System.Windows.Forms.ListView();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.textLongDesc = new System.Windows.Forms.TextBox();
            this.tabPagePicture = new System.Windows.Forms.TabPage();
            this.tabFind = new System.Windows.Forms.TabPage();
            this.btnFind = new System.Windows.Forms.Button();
            this.textBoxFind = new System.Windows.Forms.TextBox();
            this.labelFind = new System.Windows.Forms.Label();
            this.labelColumn = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.btnLookupDetail = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabFind.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPagePicture);
            this.tabControl1.Controls.Add(this.tabFind);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(235, 283);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.listView1);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(227, 257);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Contacts";
            // 
            // listView1
            // 
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(235, 190);
            this.listView1.TabIndex = 0;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.ListView1SelectedIndexChanged);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.textLongDesc);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(227, 257);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Details";
            // 
            // textLongDesc
            // 
            this.textLongDesc.Location = new System.Drawing.Point(0, 162);
            this.textLongDesc.Multiline = true;
            this.textLongDesc.Name = "textLongDesc";
            this.textLongDesc.ReadOnly = true;
            this.textLongDesc.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textLongDesc.Size = new System.Drawing.Size(214, 83);
            this.textLongDesc.TabIndex = 0;
            // 
            // tabPagePicture
            // 
            this.tabPagePicture.Location = new System.Drawing.Point(4, 22);
            this.tabPagePicture.Name = "tabPagePicture";
            this.tabPagePicture.Size = new System.Drawing.Size(227, 257);
            this.tabPagePicture.TabIndex = 2;
            this.tabPagePicture.Text = "Picture";
            // 
            // tabFind
            // 
            this.tabFind.Controls.Add(this.btnLookupDetail);
            this.tabFind.Controls.Add(this.btnFind);
            this.tabFind.Controls.Add(this.textBoxFind);
            this.tabFind.Controls.Add(this.labelFind);
            this.tabFind.Controls.Add(this.labelColumn);
            this.tabFind.Controls.Add(this.comboBox1);
            this.tabFind.Location = new System.Drawing.Point(4, 22);
            this.tabFind.Name = "tabFind";
            this.tabFind.Size = new System.Drawing.Size(227, 257);
            this.tabFind.TabIndex = 3;
            this.tabFind.Text = "Find";
            // 
            // btnFind
            // 
            this.btnFind.Location = new System.Drawing.Point(168, 28);
            this.btnFind.Name = "btnFind";
            this.btnFind.Size = new System.Drawing.Size(40, 21);
            this.btnFind.TabIndex = 0;
            this.btnFind.Text = "Find";
            this.btnFind.Click += new System.EventHandler(this.BtnFindClick);
            // 
            // textBoxFind
            // 
            this.textBoxFind.Location = new System.Drawing.Point(54, 28);
            this.textBoxFind.Name = "textBoxFind";
            this.textBoxFind.Size = new System.Drawing.Size(110, 20);
            this.textBoxFind.TabIndex = 1;
            // 
            // labelFind
            // 
            this.labelFind.Location = new System.Drawing.Point(4, 28);
            this.labelFind.Name = "labelFind";
            this.labelFind.Size = new System.Drawing.Size(37, 18);
            this.labelFind.Text = "Find:";
            // 
            // labelColumn
            // 
            this.labelColumn.Location = new System.Drawing.Point(3, 4);
            this.labelColumn.Name = "labelColumn";
            this.labelColumn.Size = new System.Drawing.Size(50, 18);
            this.labelColumn.Text = "Column:";
            // 
            // comboBox1
            // 
            this.comboBox1.Location = new System.Drawing.Point(54, 3);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(139, 21);
            this.comboBox1.TabIndex = 2;
            // 
            // btnLookupDetail
            // 
            this.btnLookupDetail.Location = new System.Drawing.Point(211, 28);
            this.btnLookupDetail.Name = "btnLookupDetail";
            this.btnLookupDetail.Size = new System.Drawing.Size(21, 21);
            this.btnLookupDetail.TabIndex = 4;
            this.btnLookupDetail.Text = "...";
            this.btnLookupDetail.Click += new System.EventHandler(this.BtnLookupDetailClick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(238, 295);
            this.Controls.Add(this.tabControl1);
            this.Name = "MainForm";
            this.Text = "My Contact";
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabFind.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        //--------------
        
        public static void Main(string[] args)
		{
			// Starts the message loop with the main form; loading happens in the form's
			// constructor and its handlers.
			Application.Run(new MainForm());
		}
	}
}
