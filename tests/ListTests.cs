/*
 * Checks the main window's list: start-up from the configured default file, opening and refusing
 * files, headers limited by the maximum column count, sorting, the Options, About and Exit menus,
 * and where controls sit. Tests that need a default file write MyContact.xml in the test directory
 * and delete it in finally, so that other tests start without one. File dialogs are answered by a
 * Dialogs handler that types a path into the dialog and clicks its Open button through App.Choose.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MyContact.Tests
{
    /// <summary>
    /// Start, open, sort, options, about and exit, and the main window's layout.
    /// </summary>
    public class ListTests : UiTest
    {
        /// <summary>
        /// The header texts of the main list, in display order.
        /// </summary>
        static string[] Headers(MainForm form)
        {
            return App.Field<ListView>(form, "listView1").Columns.Cast<ColumnHeader>().Select(c => c.Text).ToArray();
        }

        /// <summary>
        /// The text of one cell column across all rows, in list order.
        /// </summary>
        static string[] Column(MainForm form, int column)
        {
            return App.Field<ListView>(form, "listView1").Items.Cast<ListViewItem>().Select(i => i.SubItems[column].Text).ToArray();
        }

        [Fact]
        public void StartOpensTheDefaultFileOrSaysItIsMissing()
        {
            string file = App.MakeFile();
            // defaultdb set to 1 makes a plain new MainForm open this file from its constructor,
            // without App.Open.
            File.WriteAllText(App.ConfigFile, "<Settings><defaultdbfile>" + file + "</defaultdbfile><defaultdb>1</defaultdb></Settings>");
            try
            {
                using (MainForm form = new MainForm())
                    Assert.Equal(new[] { "Alice Brown", "Bob Smith", "Carol White" }, Column(form, 0));

                // With the configured file gone, the constructor reports the missing path and
                // leaves the list empty.
                File.Delete(file);
                using (MainForm form = new MainForm())
                {
                    Assert.True(dialogs.Saw("Product data file does not exists. " + file));
                    Assert.Empty(App.Field<ListView>(form, "listView1").Items);
                }
            }
            finally
            {
                // Removing the config keeps the next MainForm from opening a default file.
                File.Delete(App.ConfigFile);
            }
        }

        [Fact]
        public void OpenListsTheSettingsColumnsWithTheirDecimals()
        {
            using (MainForm form = App.Open(App.MakeFile()))
            {
                // The sample settings give these eight headers in their column order.
                Assert.Equal(new[] { "Name", "Phone", "ID", "Mobile", "E-mail", "Web", "Category", "Credit" }, Headers(form));
                // The Credit column shows two decimals, 12.5 as 12.50, and an empty cell for the
                // second row; Trim makes the check independent of any padding.
                Assert.Equal(new[] { "12.50", "", "7.00" }, Column(form, 7).Select(s => s.Trim()));
            }

            // A number that is not one stops the loading, and the rows read before it are shown.
            using (MainForm form = App.Open(App.MakeFile(App.Shows("ID", "Name", "Number01")
                + "INSERT INTO contacts (ID, Name, Number01) VALUES ('A1', 'Ann', '5'), ('B1', 'Ben', 'five');")))
            {
                // "five" fails to parse, and the row read before it has already been added.
                Assert.True(dialogs.Saw("Input string was not in a correct format"));
                // DoEvents lets the list lay out, so a non-empty Bounds shows that the first row
                // is really displayed.
                Application.DoEvents();
                Assert.False(App.Field<ListView>(form, "listView1").Items[0].Bounds.IsEmpty);
            }
        }

        [Fact]
        public void OpenShowsNoMoreThanTheMaximumColumns()
        {
            // Type 105 with value 2 limits the list to two columns, so Email1, the third, is
            // dropped. A NULL phone still gives a row.
            string file = App.MakeFile(App.Shows("Name", "Phone1", "Email1") + "INSERT INTO settings (settype, setValue, setFlag) VALUES ('105', '2', '');"
                + "INSERT INTO contacts (ID, Name, Phone1) VALUES ('A1', 'Ann', NULL);");
            using (MainForm form = App.Open(file))
            {
                Assert.Equal(new[] { "Name", "Phone1" }, Headers(form));
                Assert.Equal(new[] { "Ann" }, Column(form, 0));
            }
        }

        [Fact]
        public void OpenRefusesANewerOrInvalidFileAndKeepsTheList()
        {
            string sample = App.MakeFile();
            // This file's version, 1.08, is newer than the 1.07 that the other files carry.
            string newer = App.MakeFile("INSERT INTO sysversion VALUES ('100', '1.08');");
            string invalid = Path.GetTempFileName();
            File.WriteAllText(invalid, "not a contact file");
            using (MainForm form = App.Open(sample))
            {
                foreach (string file in new[] { newer, invalid })
                {
                    // On replaces the previous handler for the dialog type, so each Open picks the
                    // file for its own pass.
                    dialogs.On(App.FileDialogForm, dialog => App.Choose(App.Field<OpenFileDialog>(form, "openFileDialog1"), file));
                    App.Click(form, "mitMenuOpen_Click");
                }
                Assert.True(dialogs.Saw("Data file is newer version. Data file version: 1.08"));
                Assert.True(dialogs.Saw("Invalid database file."));
                // Both refusals keep the three rows of the sample file.
                Assert.Equal(3, App.Field<ListView>(form, "listView1").Items.Count);

                // Bob's notes still come from the previous file.
                Assert.Equal(sample, form.dbPath);
                App.Field<ListView>(form, "listView1").Items[1].Selected = true;
                Assert.Equal("Prefers SMS.", App.Field<TextBox>(form, "textLongDesc").Text);
            }
        }

        [Fact]
        public void HeaderClickSortsAndASecondClickReverses()
        {
            using (MainForm form = App.Open(App.MakeFile()))
            {
                // Column 2 is ID. The first click gives descending order. String.Compare is
                // culture-sensitive, so c002 falls between C001 and C003 rather than after both
                // upper-case IDs.
                App.Click(form, "listView1_ColumnClick", new ColumnClickEventArgs(2));
                Assert.Equal(new[] { "C003", "c002", "C001" }, Column(form, 2));
                App.Click(form, "listView1_ColumnClick", new ColumnClickEventArgs(2));
                Assert.Equal(new[] { "C001", "c002", "C003" }, Column(form, 2));
            }
        }

        [Fact]
        public void OptionsOkSavesTheMaximumOrderAndDefaultFile()
        {
            string file = App.MakeFile();
            File.WriteAllText(App.ConfigFile, "<Settings><defaultdbfile>" + file + "</defaultdbfile><defaultdb>0</defaultdb></Settings>");
            try
            {
                dialogs.On<FrmOptions>(options =>
                {
                    // The checked box and the value 3 are what the asserts read back from the
                    // config and the settings table.
                    App.Field<CheckBox>(options, "chkBoxDefaultFile").Checked = true;
                    App.Field<TextBox>(options, "textBoxMaxCol").Text = "3";
                    App.Field<TabControl>(options, "tabControl1").SelectedIndex = 1;
                    // Clears the first row's selection so that Up moves only the fourth row,
                    // Phone2, from order 4 to order 3.
                    options.lvFieldOrder.Items[0].Selected = false;
                    options.lvFieldOrder.Items[3].Selected = true;
                    App.Click(options, "BtnUpClick");
                    options.Menu.MenuItems[0].PerformClick();
                });
                using (MainForm form = App.Open(file))
                {
                    App.Click(form, "mitMenuOptions_Click");
                    // The maximum of 3 takes effect on the open list once OK is pressed.
                    Assert.Equal(3, Headers(form).Length);
                }
                Assert.Equal("3", App.Query(file, "SELECT setValue FROM settings WHERE settype = '105'"));
                Assert.Equal("3", App.Query(file, "SELECT ColOrder FROM settings WHERE setValue = 'Phone2'"));

                // The checked default-file option was saved, so a new MainForm opens the file by
                // itself and shows three columns.
                using (MainForm restarted = new MainForm())
                    Assert.Equal(new[] { "Name", "Phone", "ID" }, Headers(restarted));
            }
            finally
            {
                File.Delete(App.ConfigFile);
            }
        }

        [Fact]
        public void AboutShowsTheNameAndVersion()
        {
            string shown = "";
            // Collects the text of every control on the form, then presses OK so that the modal
            // click returns.
            dialogs.On<FrmAbout>(about =>
            {
                foreach (Control control in about.Controls)
                    shown += control.Text + "\n";
                about.Menu.MenuItems[0].PerformClick();
            });
            using (MainForm form = App.Open(App.MakeFile()))
                App.Click(form, "mitMenuAbout_Click");
            Assert.Contains("My Contact", shown);
            Assert.Contains("1.07", shown);
        }

        [Fact]
        public void ExitSavesTheColumnWidths()
        {
            string file = App.MakeFile();
            // No using here, because Exit itself disposes the form.
            MainForm form = App.Open(file);
            App.Field<ListView>(form, "listView1").Columns[0].Width = 77;
            App.Click(form, "mitMenuExit_Click");
            Assert.True(form.IsDisposed);
            // Exit wrote the changed width of the Name column back to its settings row.
            Assert.Equal("77", App.Query(file, "SELECT ColWidth FROM settings WHERE setValue = 'Name'"));
        }

        /// <summary>
        /// Adds each container's location up to the form, turning a control's bounds into the
        /// form's client coordinates.
        /// </summary>
        static Rectangle InForm(Control control)
        {
            Rectangle bounds = control.Bounds;
            for (Control parent = control.Parent; !(parent is Form); parent = parent.Parent)
                bounds.Offset(parent.Location);
            return bounds;
        }

        [Fact]
        public void ButtonsLieInsideTheWindowAndTheirPage()
        {
            using (MainForm form = App.Open(App.MakeFile()))
            {
                // DoEvents lets layout finish before any bounds are read.
                Application.DoEvents();
                foreach (string name in new[] { "btnContactCall", "btnContactWeb", "btnContactEmail", "btnContactSMS", "btnDetailUp", "btnDetailDown" })
                {
                    Button button = App.Field<Button>(form, name);
                    Assert.True(form.ClientRectangle.Contains(InForm(button)), name + " at " + InForm(button) + " outside " + form.ClientRectangle);
                    // Each button must also fit inside its own page's client area, and not only
                    // inside the window.
                    Assert.True(button.Parent.ClientRectangle.Contains(button.Bounds), name + " outside its page");
                }
            }
        }

        [Fact]
        public void FindPageIsVisibleWhenSelectedInAFileWithPictures()
        {
            using (MainForm form = App.Open(App.MakeFile()))
            {
                TabControl tabs = App.Field<TabControl>(form, "tabControl1");
                // Index 3 is the Find page. A file with pictures has a Picture page at index 2,
                // which has to hide while Find shows.
                tabs.SelectedIndex = 3;
                Application.DoEvents();
                Assert.True(App.Field<TabPage>(form, "tabFind").Visible);
                Assert.False(App.Field<TabPage>(form, "tabPagePicture").Visible);
                // Selecting index 2 makes the Picture page visible again.
                tabs.SelectedIndex = 2;
                Assert.True(App.Field<TabPage>(form, "tabPagePicture").Visible);
            }
        }
    }
}
