/*
 * Drives the main window through reflection to check the Details, Picture and Find tabs and the
 * call, web, e-mail and SMS actions. Each test builds a contact file with App.MakeFile, either
 * from the sample data or from App.Shows settings plus its own rows, and opens it with App.Open.
 * Before clicking, a test registers handlers with the inherited dialogs object for the forms that
 * the action will open. A modal form holds up the click until it is answered, so these handlers
 * must be in place first. The asserts then check the message texts that were collected and the
 * lines that Stdout captured from the dialler, the SMS sender and the address opener.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MyContact.Tests
{
    /// <summary>
    /// Details, photo, find, and the call, web, e-mail and SMS jobs on one contact or on all.
    /// </summary>
    public class ContactTests : UiTest
    {
        /// <summary>
        /// Marks one row of the main list as selected; the test that uses it depends on the
        /// following click acting on that row.
        /// </summary>
        static void Select(MainForm form, int row)
        {
            App.Field<ListView>(form, "listView1").Items[row].Selected = true;
        }

        /// <summary>
        /// Joins each row's text and its second cell as "text=cell" with semicolons, for example
        /// "Phone1=0411 000 111;Phone3=02 9000 3333" for the phone chooser.
        /// </summary>
        static string Rows(ListView list)
        {
            return string.Join(";", list.Items.Cast<ListViewItem>().Select(i => i.Text + "=" + i.SubItems[1].Text));
        }

        [Fact]
        public void DetailsShowTheContactAndStepToTheNextAndPrevious()
        {
            using (MainForm form = App.Open(App.MakeFile()))
            {
                // Index 1 is the Details tab, whose field list the asserts read through
                // App.Details.
                App.Field<TabControl>(form, "tabControl1").SelectedIndex = 1;
                // The pairs come in the same order as the list's headers, so Name, Phone and ID
                // appear next to each other.
                Assert.Contains("Name=Alice Brown;Phone=(02) 555-1234;ID=C001;", App.Details(form));
                Assert.Equal("Met at the library.", App.Field<TextBox>(form, "textLongDesc").Text);
                PictureBox photo = App.Field<PictureBox>(form, "picBoxDetail");
                Assert.True(photo.Visible && photo.Image != null);

                // Up moves forward to the next row. The second sample contact has no photo, so the
                // picture box's image becomes null, and Down then returns to the first contact.
                App.Click(form, "BtnDetailUpClick");
                Assert.Contains("Name=Bob Smith;", App.Details(form));
                Assert.Null(photo.Image);
                App.Click(form, "BtnDetailDownClick");
                Assert.Contains("Name=Alice Brown;", App.Details(form));
            }
        }

        [Fact]
        public void PictureTabShowsThePhotoOrSaysThereIsNone()
        {
            // The first sample contact's photo, 48 pixels high, is already in the Picture tab's
            // box once the file is open.
            using (MainForm form = App.Open(App.MakeFile()))
                Assert.Equal(48, App.Field<PictureBox>(form, "pictureBox1").Image.Height);

            // These settings have no Picture field, so selecting tab 2 brings up a message instead
            // of a photo.
            using (MainForm form = App.Open(App.MakeFile(App.Shows("ID", "Name") + "INSERT INTO contacts (ID, Name) VALUES ('A1', 'Ann');")))
            {
                App.Field<TabControl>(form, "tabControl1").SelectedIndex = 2;
                Assert.True(dialogs.Saw("Picture feature not available"));
            }

            // A photo that is no image is refused with a message, and the details still show.
            using (MainForm form = App.Open(App.MakeFile(App.Shows("ID", "Name", "Picture")
                + "INSERT INTO contacts (ID, Name, PictureBlob) VALUES ('A1', 'Ann', X'000102030405060708090a0b');")))
            {
                // The bytes are not an image, so GDI+ raises an error whose text appears in a
                // message box. DoEvents then lets the list lay out, which means a non-empty Bounds
                // shows that the first details row was really added.
                Assert.True(dialogs.Saw("GDI+"));
                Application.DoEvents();
                Assert.False(App.Field<ListView>(form, "lvFieldDetail").Items[0].Bounds.IsEmpty);
            }
        }

        [Fact]
        public void FindListsMatchesAndShowsTheChosenOne()
        {
            using (MainForm form = App.Open(App.MakeFile()))
            {
                // Index 3 is the Find tab. Searching with an empty box only gives a message.
                App.Field<TabControl>(form, "tabControl1").SelectedIndex = 3;
                App.Click(form, "BtnFindClick");
                Assert.True(dialogs.Saw("No search value"));

                // "it" occurs in two of the three sample names, and the results keep the main
                // list's order.
                App.Field<TextBox>(form, "textBoxFind").Text = "it";
                App.Click(form, "BtnFindClick");
                Assert.Equal(new[] { "Bob Smith", "Carol White" }, App.Field<ListView>(form, "lvFindResult").Items.Cast<ListViewItem>().Select(i => i.Text));

                // Bob's ID, c002, has a lower-case letter.
                App.Click(form, "BtnLookupDetailClick");
                // Lookup switches to the Details tab (index 1) and shows the found contact.
                Assert.Equal(1, App.Field<TabControl>(form, "tabControl1").SelectedIndex);
                Assert.Contains("Name=Bob Smith;", App.Details(form));

                // A new search with fewer rows than the one chosen before.
                App.Field<ListView>(form, "lvFindResult").Items[1].Selected = true;
                // Row 1 stays chosen from the earlier search, but "alice" leaves only one result,
                // so lookup still has to show that contact rather than use the stale index.
                App.Field<TextBox>(form, "textBoxFind").Text = "alice";
                App.Click(form, "BtnFindClick");
                App.Click(form, "BtnLookupDetailClick");
                Assert.Contains("Name=Alice Brown;", App.Details(form));
            }
        }

        [Fact]
        public void CallDialsTheStrippedNumberOfTheOneOrChosenPhone()
        {
            // The settings list Phone3 before Phone1, yet the chooser's rows below come with
            // Phone1 first.
            string both = App.MakeFile(App.Shows("ID", "Name", "Phone3", "Phone1")
                + "INSERT INTO contacts (ID, Name, Phone1, Phone3) VALUES ('A1', 'Ann', '0411 000 111', '02 9000 3333');");
            string rows = "";
            // Records the chooser's rows and presses its first menu item without picking a row;
            // the number dialled is then Phone1's.
            dialogs.On<FrmContactPhone>(chooser =>
            {
                rows = Rows(chooser.lvFieldOrder);
                chooser.Menu.MenuItems[0].PerformClick();
            });
            // Stdout captures the "dialling" lines that Talk writes, and Shows waits up to 10
            // seconds for them.
            using (Stdout stdout = new Stdout())
            {
                using (MainForm form = App.Open(both))
                    App.Click(form, "BtnContactCallClick");
                Assert.Equal("Phone1=0411 000 111;Phone3=02 9000 3333", rows);
                // Spaces are removed before dialling, so "0411 000 111" becomes 0411000111.
                Assert.True(stdout.Shows("dialling 0411000111"));

                // With one phone column, brackets, spaces and the dash are all dropped: "(02)
                // 9000-3333" is dialled as 0290003333.
                using (MainForm form = App.Open(App.MakeFile(App.Shows("ID", "Name", "Phone3")
                    + "INSERT INTO contacts (ID, Name, Phone3) VALUES ('A1', 'Ann', '(02) 9000-3333');")))
                    App.Click(form, "BtnContactCallClick");
                Assert.True(stdout.Shows("dialling 0290003333"));
            }
        }

        [Fact]
        public void CallSaysWhenThereIsNoPhoneColumnOrNumber()
        {
            {
                // The first file has no phone field in its settings. The second has a Phone1 field
                // whose value is NULL. Each click leaves its own message, and both are checked
                // afterwards.
                using (MainForm form = App.Open(App.MakeFile(App.Shows("ID", "Name") + "INSERT INTO contacts (ID, Name) VALUES ('A1', 'Ann');")))
                    App.Click(form, "BtnContactCallClick");
                using (MainForm form = App.Open(App.MakeFile(App.Shows("ID", "Name", "Phone1") + "INSERT INTO contacts (ID, Name) VALUES ('A1', 'Ann');")))
                    App.Click(form, "BtnContactCallClick");
                Assert.True(dialogs.Saw("No telephone column in list"));
                Assert.True(dialogs.Saw("Telephone number is blank."));
            }
        }

        [Fact]
        public void WebAndEmailOpenTheAddressWithItsScheme()
        {
            using (Stdout stdout = new Stdout())
            using (MainForm form = App.Open(App.MakeFile()))
            {
                // The address opener is found first on PATH, which Stdout's constructor arranges,
                // so its "opening" line shows the address with the scheme the program added.
                App.Click(form, "BtnContactWebClick");
                Assert.True(stdout.Shows("opening http://www.example.com"));
                App.Click(form, "BtnContactEmailClick");
                Assert.True(stdout.Shows("opening mailto:alice@example.com"));
            }
        }

        [Fact]
        public void WebChooserOpensTheChosenAddress()
        {
            string file = App.MakeFile(App.Shows("ID", "Name", "BusinessWeb", "PersonalWeb")
                + "INSERT INTO contacts (ID, Name, BusinessWeb, PersonalWeb) VALUES ('A1', 'Ann', 'work.example.com', 'https://home.example.com');");
            dialogs.On<FrmContactWeb>(chooser =>
            {
                chooser.lvFieldOrder.Items[1].Selected = true;
                chooser.Menu.MenuItems[0].PerformClick();
            });
            using (Stdout stdout = new Stdout())
            using (MainForm form = App.Open(file))
            {
                App.Click(form, "BtnContactWebClick");
                Assert.True(stdout.Shows("opening https://home.example.com"));
            }
        }

        [Fact]
        public void SmsSendsTheTextToTheNumberInItsBox()
        {
            string number = null;
            // Reads the number that the form filled in, types a message and presses the first
            // item, Send.
            dialogs.On<frmSendSMS>(sms =>
            {
                number = App.Field<TextBox>(sms, "txtPhoneNumber").Text;
                App.Field<TextBox>(sms, "txtMessage").Text = "Hi Bob";
                sms.Menu.MenuItems[0].PerformClick();
            });
            using (Stdout stdout = new Stdout())
            using (MainForm form = App.Open(App.MakeFile()))
            {
                // Row 1 is the sample contact whose number is +61400111222.
                Select(form, 1);
                App.Click(form, "BtnContactSMSClick");
                Assert.Equal("+61400111222", number);
                Assert.True(stdout.Shows("SMS stand-in: to +61400111222: Hi Bob"));
                // The success message can arrive after the click has returned, so Wait keeps
                // pumping messages until the message box has been seen and closed.
                Assert.True(Dialogs.Wait(() => dialogs.Saw("SMS message was sent successfully!")));
            }
        }

        [Fact]
        public void SmsOpensWithTheOnlyPhoneAndRefusesABlankNumber()
        {
            string number = null;
            // Keeps the prefilled number, sets the box to a single space, presses Send (which must
            // be refused as blank) and then presses the second item.
            dialogs.On<frmSendSMS>(sms =>
            {
                TextBox box = App.Field<TextBox>(sms, "txtPhoneNumber");
                number = box.Text;
                box.Text = " ";
                sms.Menu.MenuItems[0].PerformClick();
                sms.Menu.MenuItems[1].PerformClick();
            });
            using (MainForm form = App.Open(App.MakeFile(App.Shows("ID", "Name", "Phone2")
                + "INSERT INTO contacts (ID, Name, Phone2) VALUES ('A1', 'Ann', '0400 123 456');")))
            {
                App.Click(form, "BtnContactSMSClick");
                // Phone2 is the only phone column, so its value fills the box with its spaces
                // removed.
                Assert.Equal("0400123456", number);
                Assert.True(dialogs.Saw("Blank phone number."));
            }

            // A phone column with order 0 has no list position, and the form opens with no number.
            using (MainForm form = App.Open(App.MakeFile(App.Shows("ID", "Name", "Phone2=0")
                + "INSERT INTO contacts (ID, Name, Phone2) VALUES ('A1', 'Ann', '0400 123 456');")))
            {
                App.Click(form, "BtnContactSMSClick");
                // number is overwritten by this run's handler, so the empty string comes from this
                // form and not from the previous one.
                Assert.Equal("", number);
            }
        }

        [Fact]
        public void EachBroadcastRoundListsAndSendsToItsOwnContacts()
        {
            // shown counts how many times the category form has opened. Round 1 picks a category,
            // round 2 picks all, and the third showing is answered with the second item, which
            // ends the loop.
            int shown = 0;
            string categories = null, rows = null;
            dialogs
                .On<FrmBroadcastSMSGet>(get =>
                {
                    if (++shown == 2)
                        categories = string.Join(",", App.Field<ComboBox>(get, "comboBoxCategory").Items.Cast<string>());
                    App.Field<RadioButton>(get, shown == 1 ? "rdoBtnCategory" : "rdoBtnAll").Checked = true;
                    get.Menu.MenuItems[shown < 3 ? 0 : 1].PerformClick();
                })
                .On<FrmBroadcastSMS>(broadcast =>
                {
                    rows = Rows(App.Field<ListView>(broadcast, "lvFieldOrder"));
                    // Tagging the text with the round number lets the asserts tell which round
                    // sent each line.
                    App.Field<TextBox>(broadcast, "txtMessage").Text = "Party " + shown;
                    broadcast.Menu.MenuItems[0].PerformClick();
                    broadcast.Menu.MenuItems[1].PerformClick();
                });
            using (Stdout stdout = new Stdout())
            using (MainForm form = App.Open(App.MakeFile()))
            {
                // Broadcast is reached by clicking its menu item, found by its text among the main
                // menu's items.
                MenuItem broadcastItem = App.Field<MenuItem>(form, "mitMenu").MenuItems.Cast<MenuItem>().Single(i => i.Text == "Broadcast SMS");
                broadcastItem.PerformClick();
                // Round 1, by category, reached the contact with (03) 9000 3333; round 2 reached
                // the contact with (02) 555-1234.
                Assert.True(stdout.Shows("to (03) 9000 3333: Party 1"));
                Assert.True(stdout.Shows("to (02) 555-1234: Party 2"));
                // Four sends over the two rounds, each with its own success message, which Wait
                // lets the message boxes deliver.
                Assert.Equal(4, stdout.Text.Split('\n').Count(line => line.Contains("Party")));
                Assert.True(Dialogs.Wait(() => dialogs.Messages.Count(m => m == "SMS message was sent successfully!") == 4));
                Assert.Equal(3, shown);
                // categories was read on the second showing of the category form.
                Assert.Equal("FRIEND,WORK", categories);
                // rows is overwritten each round, so it holds round 2's list of every contact,
                // including one with a blank phone.
                Assert.Equal("Alice Brown=(02) 555-1234;Bob Smith=;Carol White=(03) 9000 3333", rows);
            }
        }

        [Fact]
        public void IdBeyondTheMaximumColumnsStillShowsTheDetails()
        {
            // ID comes third while the maximum set by type 105 is 2, so ID is left out of the
            // list, yet the details must still be found.
            string file = App.MakeFile(App.Shows("Name", "Phone1", "ID")
                + "INSERT INTO settings (settype, setValue, setFlag) VALUES ('105', '2', '');"
                + "INSERT INTO contacts (ID, Name, Phone1) VALUES ('A1', 'Ann', '555');");
            using (MainForm form = App.Open(file))
                Assert.Contains("Name=Ann;", App.Details(form));
        }
    }
}
