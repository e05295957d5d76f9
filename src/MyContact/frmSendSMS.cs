/*
 * Shows the phone numbers of one contact in a list, puts the chosen number into an editable box
 * with separators removed, and sends the typed message through MobileUtility.Util.SendSMS. The
 * caller must set mForm and fill phone before the form loads, because the Load handler reads field
 * names and positions from mForm. The constructor runs InitializeComponent first and then builds
 * the menu and the list in code, placing the list below the message box. The Load handler adds one
 * row per present field and selects a row, which raises SelectedIndexChanged and fills
 * txtPhoneNumber.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MyContact
{
	/// <summary>
	/// Form for sending an SMS to one of a contact's phone numbers.
	/// </summary>
	public class frmSendSMS : System.Windows.Forms.Form
	{
		/// <summary>
		/// Sizes the phone array and bounds the Load loop, whose cases 0 to 7 check field indexes
		/// 27 to 41 in steps of 2.
		/// </summary>
		public const int MAXPHONE = 8;
		private System.Windows.Forms.MainMenu mnuBar;
		private System.Windows.Forms.MenuItem mitSend;
		private System.Windows.Forms.MenuItem mitCancel;
		private System.Windows.Forms.Label labelSMSTo;
		private System.Windows.Forms.Label labelTextUsed;
		private System.Windows.Forms.TextBox txtMessage;
		private System.Windows.Forms.TextBox txtPhoneNumber;
		public System.Windows.Forms.ListView lvFieldOrder;
		/// <summary>
		/// Row index of the current selection, written by both the Load handler and the selection
		/// handler.
		/// </summary>
		private int fieldOrderIdx = 0;
		public MainForm mForm = null;
		/// <summary>
		/// Slot i is shown only when the field checked for case i is present in mForm.
		/// </summary>
		public string[] phone = new string [MAXPHONE];
		/// <summary>
		/// Holds the selected row's unstripped text after Load; Send replaces it with the number
		/// box text.
		/// </summary>
		public string retPhone = "";
		private System.Windows.Forms.ColumnHeader lvFieldOrderHeader1 = new System.Windows.Forms.ColumnHeader();
		private System.Windows.Forms.ColumnHeader lvFieldOrderHeader2 = new System.Windows.Forms.ColumnHeader();
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public frmSendSMS()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			mnuBar = new System.Windows.Forms.MainMenu();
			mitSend= new System.Windows.Forms.MenuItem();
			mitCancel= new System.Windows.Forms.MenuItem();
			mnuBar.MenuItems.Add(mitSend);
			mnuBar.MenuItems.Add(mitCancel);
			mitSend.Text ="Send";
			mitSend.Click +=new System.EventHandler(mitSend_Click);
			Menu = mnuBar;
			mitCancel.Text ="Cancel";
			mitCancel.Click +=new System.EventHandler(mitCancel_Click);
			Load += new System.EventHandler(frmSendSMS_Load);
			lvFieldOrderHeader1.Text="Phone";
			lvFieldOrderHeader2.Text="Number";
			lvFieldOrder = new System.Windows.Forms.ListView();
			lvFieldOrder.Location = new System.Drawing.Point(0, 120);
			lvFieldOrder.Name = "lvFieldOrder";
			lvFieldOrder.Size = new System.Drawing.Size(235, 50);
			lvFieldOrder.TabIndex = 0;
			lvFieldOrder.View = System.Windows.Forms.View.Details;
			lvFieldOrder.FullRowSelect = true;
			this.Controls.Add(lvFieldOrder);

			lvFieldOrder.Columns.Add(lvFieldOrderHeader1);
			lvFieldOrder.Columns.Add(lvFieldOrderHeader2);
			lvFieldOrder.SelectedIndexChanged += new System.EventHandler(this.lvFieldOrderSelectedIndexChanged);
			lvFieldOrder.Width = this.Width - 10;

			// txtMessage exists only after InitializeComponent, so these sizing lines depend on
			// that call coming first.
			txtMessage.Width = this.Width - 1;  // Mod width of txtMessage
			// Matches the counter label, which shows length against 160.
			txtMessage.MaxLength = 160;
			// With txtMessage at Y 22 and height 100, the list starts at Y 123 and gets a height
			// of the form height minus 122.
			lvFieldOrder.Location = new System.Drawing.Point(0, txtMessage.Height + txtMessage.Location.Y + 1);   
			lvFieldOrder.Height = this.Height - txtMessage.Location.Y - txtMessage.Height;  // Make the list extend to bottom of form

		}

		private void mitCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void mitSend_Click(object sender, System.EventArgs e)
		{
			retPhone = txtPhoneNumber.Text;
			
			// Returns without closing, so the user can correct the number.
			if (retPhone.Trim() == "")
			{
				MessageBox.Show ("Blank phone number.");
				return;
			}

			try
			{
				MobileUtility.Util.SendSMS(txtPhoneNumber.Text,txtMessage.Text);
				// On a false result or an exception DialogResult is not set to OK here, but Close
				// still runs afterwards.
				if (MobileUtility.Util.sendResult == true)
				{
					DialogResult = DialogResult.OK;
				}
			} 
			catch (Exception ex)  
			{
				MessageBox.Show("Error:  " + ex.Message);
			}
			Close();
		}



		private void frmSendSMS_Load(object sender, System.EventArgs e)
		{
			string[] item = new string[2];
			int foundIt = -1;
			int foundFirst = 0;

			// A row is added only when GetPosition for the field of that case is zero or more; for
			// example, i 3 checks field 33.
			for (int i=0; i<phone.Length; i++)
			{
				item[0]="";
				foundFirst = 0;
				switch(i) 
				{
					case 0:
						if (mForm.GetPosition(27) >= 0)
						{
							item[0] = mForm.fieldName[27];
							foundFirst = 1;
                           
						}
						break;
                
					case 1:
						if (mForm.GetPosition(29) >= 0)
						{
							item[0] = mForm.fieldName[29];
							foundFirst = 1;
							// Items.Count before the Add equals the index the new row will get; if
							// one earlier row exists, foundIt becomes 1.
							foundIt = lvFieldOrder.Items.Count;
						}
						break;
                
					case 2:
						if (mForm.GetPosition(31) >= 0)
						{
							item[0] = mForm.fieldName[31];
							foundFirst = 1;
						}
						break;
                
					case 3:
						if (mForm.GetPosition(33) >= 0)
						{
							item[0] = mForm.fieldName[33];
							foundFirst = 1;
						}
						break;
                
					case 4:
						if (mForm.GetPosition(35) >= 0)
						{
							item[0] = mForm.fieldName[35];
							foundFirst = 1;
						}
						break;
                
					case 5:
						if (mForm.GetPosition(37) >= 0)
						{
							item[0] = mForm.fieldName[37];
							foundFirst =1;
						}
						break;
                
					case 6:
						if (mForm.GetPosition(39) >= 0)
						{
							item[0] = mForm.fieldName[39];
							foundFirst = 1;
						}
						break;

					case 7:
						if (mForm.GetPosition(41) >= 0)
						{
							item[0] = mForm.fieldName[41];
							foundFirst = 1;
						}
						break;

					default:
						item[0]="";
						break;        
                
				}
                
				if (foundFirst == 0)
					continue;

				item[1] = phone[i];
				ListViewItem LVItem = new ListViewItem(item);
				lvFieldOrder.Items.Add(LVItem);
				// Odd rows 1, 3, 5 get the shaded colour from mForm, giving alternating bands.
				if (LVItem.Index % 2 == 1) LVItem.BackColor = mForm.rowShaded;
                
			}

			// In ListView, width -2 fits the column to its header and -1 fits it to its longest
			// entry.
			lvFieldOrder.Columns[0].Width = -2;
			lvFieldOrder.Columns[1].Width = -1;
            
			// Selecting a row raises SelectedIndexChanged, which copies the stripped number into
			// txtPhoneNumber. Prefer the row of field 29 (foundIt) when it is present and holds
			// text; otherwise take the first row with text. If no row has text, fieldOrderIdx
			// stays 0, and with no row at all the number box stays empty.
			if (foundIt >= 0 && (lvFieldOrder.Items[foundIt].SubItems[1].Text.Trim() != ""))
			{
				lvFieldOrder.Items[foundIt].Selected = true;
				fieldOrderIdx = foundIt;
			}
			else
			{
				for (int i=0; i < lvFieldOrder.Items.Count; i++)
				{
					if (lvFieldOrder.Items[i].SubItems[1].Text.Trim() == "")
						continue;
					lvFieldOrder.Items[i].Selected = true;
					fieldOrderIdx = i;
					break;
				}
			}
            
			// When no row has text, fieldOrderIdx is still 0, so this takes row 0's text.
			if (lvFieldOrder.Items.Count > 0)
				retPhone = lvFieldOrder.Items[fieldOrderIdx].SubItems[1].Text;

		}

		private void lvFieldOrderSelectedIndexChanged(object sender, System.EventArgs e)
		{
			// With more than one selected index the loop leaves the last one in fieldOrderIdx and
			// in the box.
			System.Windows.Forms.ListView.SelectedIndexCollection indices = lvFieldOrder.SelectedIndices;
			foreach (int index in indices)
			{
				this.fieldOrderIdx = index;
				txtPhoneNumber.Text = lvFieldOrder.Items[fieldOrderIdx].SubItems[1].Text;

				// Removes brackets, slashes, commas, dots, dashes, underscores and spaces, so
				// "(12) 34-56" becomes "123456".
				txtPhoneNumber.Text = txtPhoneNumber.Text.Replace("(","");
				txtPhoneNumber.Text = txtPhoneNumber.Text.Replace(")","");
				txtPhoneNumber.Text = txtPhoneNumber.Text.Replace("/","");
				txtPhoneNumber.Text = txtPhoneNumber.Text.Replace(",","");
				txtPhoneNumber.Text = txtPhoneNumber.Text.Replace(".","");
				txtPhoneNumber.Text = txtPhoneNumber.Text.Replace("[","");
				txtPhoneNumber.Text = txtPhoneNumber.Text.Replace("]","");
				txtPhoneNumber.Text = txtPhoneNumber.Text.Replace("-","");
				txtPhoneNumber.Text = txtPhoneNumber.Text.Replace("_","");
				txtPhoneNumber.Text = txtPhoneNumber.Text.Replace(" ","");		

			}
		}

		private void TxtMessageTextChanged(object sender, EventArgs e)
		{
			// Shows characters used, e.g. 42 typed characters give "42/160".
			labelTextUsed.Text = txtMessage.TextLength.ToString() + "/160";
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Builds the label, number box, message box and counter; the list and menu are added later
		/// by the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelSMSTo = new System.Windows.Forms.Label();
			this.txtPhoneNumber = new System.Windows.Forms.TextBox();
			this.txtMessage = new System.Windows.Forms.TextBox();
			this.labelTextUsed = new System.Windows.Forms.Label();
			this.SuspendLayout();
            // 
            // labelSMSTo
            // 
			this.labelSMSTo.Location = new System.Drawing.Point(1, 3);
			this.labelSMSTo.Name = "labelSMSTo";
			this.labelSMSTo.Size = new System.Drawing.Size(56, 23);
			this.labelSMSTo.Text = "SMS to:"; 
            // 
            // txtPhoneNumber
            // 
			this.txtPhoneNumber.Location = new System.Drawing.Point(49, 1);
			this.txtPhoneNumber.Name = "txtPhoneNumber";
			this.txtPhoneNumber.Size = new System.Drawing.Size(119, 20);
			this.txtPhoneNumber.TabIndex = 0; 
            // 
            // txtMessage
            // 
			this.txtMessage.Location = new System.Drawing.Point(1, 22);
			this.txtMessage.Multiline = true;
			this.txtMessage.Name = "txtMessage";
			this.txtMessage.Size = new System.Drawing.Size(218, 100);
			this.txtMessage.TabIndex = 0;
			this.txtMessage.TextChanged += new System.EventHandler(this.TxtMessageTextChanged);
            // 
            // labelTextUsed
            // 
			this.labelTextUsed.Location = new System.Drawing.Point(177, 3);
			this.labelTextUsed.Name = "labelTextUsed";
			this.labelTextUsed.Size = new System.Drawing.Size(43, 20);
			this.labelTextUsed.Text = "0/160";
            // 
            // frmSendSMS
            // 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(231, 266);
			this.Controls.Add(this.labelTextUsed);
			this.Controls.Add(this.txtMessage);
			this.Controls.Add(this.txtPhoneNumber);
			this.Controls.Add(this.labelSMSTo);
			this.Name = "frmSendSMS";
			this.Text = "Send SMS";
			this.ResumeLayout(false);

		}
		#endregion

	}
}
