using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace MyContact.Tests
{
    /// <summary>
    /// Makes contact files and reaches the program's parts the way its menus and buttons do.
    /// </summary>
    static class App
    {
        public static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string ConfigFile = Path.Combine(Dir, "MyContact.xml");

        /// <summary>
        /// A contact file made from schema.sql and then sample.sql, or the given SQL instead.
        /// </summary>
        public static string MakeFile(string sql = null)
        {
            string path = Path.Combine(Path.GetTempPath(), "mycontact-" + Guid.NewGuid().ToString("N") + ".cdb");
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + path))
            {
                conn.Open();
                SQLiteCommand cmd = conn.CreateCommand();
                cmd.CommandText = File.ReadAllText(Path.Combine(Dir, "schema.sql"))
                    + (sql ?? File.ReadAllText(Path.Combine(Dir, "sample.sql")));
                cmd.ExecuteNonQuery();
            }
            return path;
        }

        /// <summary>
        /// Version 1.07 and settings that show the given fields in that order; a field written
        /// "Name=3" takes order 3 instead.
        /// </summary>
        public static string Shows(params string[] fields)
        {
            string sql = "INSERT INTO sysversion VALUES ('100', '1.07');";
            for (int i = 0; i < fields.Length; i++)
            {
                string[] field = fields[i].Split('=');
                string order = field.Length > 1 ? field[1] : (i + 1).ToString();
                sql += "INSERT INTO settings VALUES ('101', '" + field[0] + "', '1', '" + field[0] + "', " + order + ", 60);";
            }
            return sql;
        }

        /// <summary>
        /// A new main window, shown, with the file opened as Menu > Open does it.
        /// </summary>
        public static MainForm Open(string path)
        {
            MainForm form = new MainForm();
            form.Show();
            form.dbPath = path;
            form.conn.ConnectionString = "Data Source=" + path;
            form.conn.Open();
            form.FillContactList(form.conn);
            return form;
        }

        public static string Query(string path, string sql)
        {
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + path))
            {
                conn.Open();
                SQLiteCommand cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                return cmd.ExecuteScalar().ToString();
            }
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>
        /// Runs an event handler of target, as a click on its control does.
        /// </summary>
        public static void Click(object target, string handler, EventArgs e = null)
        {
            target.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(target, new object[] { target, e ?? EventArgs.Empty });
        }

        /// <summary>
        /// The window a file dialog shows.
        /// </summary>
        public static readonly Type FileDialogForm = typeof(CommonDialog).GetNestedType("DialogForm", BindingFlags.NonPublic);

        /// <summary>
        /// Types the file's name into the shown file dialog and clicks its Open button.
        /// </summary>
        public static void Choose(FileDialog dialog, string path)
        {
            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).Text = path;
            ((Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).PerformClick();
        }

        /// <summary>
        /// The shown contact's field names and values on the Details tab.
        /// </summary>
        public static string Details(MainForm form)
        {
            string text = "";
            foreach (ListViewItem item in Field<ListView>(form, "lvFieldDetail").Items)
                text += item.Text + "=" + item.SubItems[1].Text + ";";
            return text;
        }
    }

    /// <summary>
    /// Answers the dialogs and message boxes the program opens: a timer on the test's thread, which
    /// a modal dialog keeps pumping, hands each newly shown form to the handler for its type, and
    /// closes message boxes (from any thread), keeping their text.
    /// </summary>
    public sealed class Dialogs : IDisposable
    {
        static readonly Type MessageBoxForm = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic);
        public readonly List<string> Messages = new List<string>();
        readonly Dictionary<Type, Action<Form>> handlers = new Dictionary<Type, Action<Form>>();
        readonly List<Form> handled = new List<Form>();
        readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        Exception error;

        public Dialogs()
        {
            timer.Interval = 50;
            timer.Tick += Tick;
            timer.Start();
        }

        public Dialogs On<T>(Action<T> handler) where T : Form
        {
            return On(typeof(T), form => handler((T)form));
        }

        public Dialogs On(Type type, Action<Form> handler)
        {
            handlers[type] = handler;
            return this;
        }

        void Tick(object sender, EventArgs e)
        {
            List<Form> open = new List<Form>();
            foreach (Form form in Application.OpenForms)
                open.Add(form);
            handled.RemoveAll(form => !open.Contains(form));
            foreach (Form form in open)
            {
                if (!form.Visible) continue;
                if (form.GetType() == MessageBoxForm)
                {
                    // Asked again on each tick, since a close that comes while the box is still
                    // being shown is lost.
                    if (!handled.Contains(form))
                        Messages.Add((string)MessageBoxForm.GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                    handled.Add(form);
                    form.BeginInvoke((MethodInvoker)form.Close);
                }
                else if (!handled.Contains(form) && handlers.ContainsKey(form.GetType()))
                {
                    handled.Add(form);
                    Action<Form> handler = handlers[form.GetType()];
                    // Run from the form's queue, outside this tick, so that the message boxes the
                    // handler's clicks open are closed by the next ticks.
                    form.BeginInvoke((MethodInvoker)(() => Run(handler, form)));
                }
            }
        }

        /// <summary>
        /// A handler that fails closes its form and fails the test when the dialogs are disposed.
        /// </summary>
        void Run(Action<Form> handler, Form form)
        {
            try
            {
                handler(form);
            }
            catch (Exception e)
            {
                error = error ?? e;
                form.Close();
            }
        }

        public bool Saw(string message)
        {
            return Messages.Exists(m => m.Contains(message));
        }

        /// <summary>
        /// Pumps this thread's messages until the condition holds, for 10 seconds at most.
        /// </summary>
        public static bool Wait(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        public void Dispose()
        {
            Wait(() => !Array.Exists(new ArrayList(Application.OpenForms).ToArray(), form => form.GetType() == MessageBoxForm));
            timer.Dispose();
            if (error != null)
                throw new Exception("A dialog's handler failed.", error);
        }
    }

    /// <summary>
    /// A test during which the program's dialogs and message boxes are answered.
    /// </summary>
    public abstract class UiTest : IDisposable
    {
        protected readonly Dialogs dialogs = new Dialogs();

        public void Dispose()
        {
            dialogs.Dispose();
        }
    }

    /// <summary>
    /// Collects what the process and the programs it starts write to standard output, where the
    /// stand-ins for the phone, the SMS device and xdg-open write. The xdg-open stand-in is found
    /// first on PATH.
    /// </summary>
    sealed class Stdout : IDisposable
    {
        [DllImport("libc")] static extern int dup(int fd);
        [DllImport("libc")] static extern int dup2(int fd, int fd2);
        [DllImport("libc")] static extern int open(string path, int flags, int mode);
        [DllImport("libc")] static extern int close(int fd);

        readonly string path = Path.GetTempFileName();
        readonly int saved;

        public Stdout()
        {
            string searchPath = Environment.GetEnvironmentVariable("PATH");
            if (!searchPath.StartsWith(App.Dir))
                Environment.SetEnvironmentVariable("PATH", App.Dir + ":" + searchPath);
            Console.Out.Flush();
            saved = dup(1);
            int fd = open(path, 1 | 64 | 512, 420); // O_WRONLY | O_CREAT | O_TRUNC, rw-r--r--
            dup2(fd, 1);
            close(fd);
        }

        public string Text
        {
            get
            {
                Console.Out.Flush();
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    return new StreamReader(stream).ReadToEnd();
            }
        }

        public bool Shows(string text)
        {
            return Dialogs.Wait(() => Text.Contains(text));
        }

        /// <summary>
        /// Puts standard output back and writes there what was collected, the test runner's own
        /// lines among it.
        /// </summary>
        public void Dispose()
        {
            string text = Text;
            dup2(saved, 1);
            close(saved);
            File.Delete(path);
            Console.Write(text);
        }
    }
}
