using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BrireRen.Database;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrireRen.Tests
{
    /// <summary>
    /// A new database made from the shipped schema on the Firebird server at localhost:3050.
    /// </summary>
    public static class TestDatabase
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "brireren-tests");

        public static string NewPath()
        {
            Directory.CreateDirectory(Folder);
            return Path.Combine(Folder, Guid.NewGuid().ToString("N") + ".fdb");
        }

        public static FbDatabase Create()
        {
            string path = NewPath();
            string schema = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "Schema.sql");
            FbDatabase.CreateNewDatabase(path, schema, FbDatabase.DefaultUsername, FbDatabase.DefaultPassword, FbDatabase.DefaultHost, FbDatabase.DefaultPort);
            FbDatabase database = new FbDatabase(FbDatabase.DefaultUsername, FbDatabase.DefaultPassword, path, FbDatabase.DefaultHost, FbDatabase.DefaultPort);
            database.Open();
            return database;
        }
    }

    public static class Culture
    {
        /// <summary>
        /// Runs action with the thread's culture set to name, then puts the culture back.
        /// </summary>
        public static void Run(string name, Action action)
        {
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(name);
            try
            {
                action();
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }

    /// <summary>
    /// Drives controls the way the window system does: their protected On... handlers, and
    /// modal dialogs answered from a timer that runs inside the dialog's message loop.
    /// </summary>
    public static class UI
    {
        public static void Raise(Control control, string handler, EventArgs e)
        {
            MethodInfo method = null;
            for (Type type = control.GetType(); method == null; type = type.BaseType)
                method = type.GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { e.GetType() }, null)
                    ?? type.GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            method.Invoke(control, new object[] { e });
        }

        public static void Click(Control control, MouseButtons button, int x, int y)
        {
            MouseEventArgs e = new MouseEventArgs(button, 1, x, y, 0);
            Raise(control, "OnMouseDown", e);
            Raise(control, "OnMouseUp", e);
        }

        /// <summary>
        /// Runs answer on the first visible form whose type name is typeName once it opens.
        /// </summary>
        public static void OnDialog(string typeName, Action<Form> answer)
        {
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.GetType().Name == typeName && form.Visible)
                    {
                        timer.Stop();
                        timer.Dispose();
                        answer(form);
                        return;
                    }
                }
            };
            timer.Start();
        }

        /// <summary>
        /// A right click that closes the context menu once it is up, so the test goes on.
        /// </summary>
        public static void RightClick(Control control, ContextMenu menu, int x, int y)
        {
            EventHandler close = null;
            close = delegate
            {
                menu.Popup -= close;
                control.BeginInvoke((MethodInvoker)delegate
                {
                    object tracker = typeof(Menu).GetField("tracker", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);
                    tracker.GetType().GetMethod("Deactivate", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(tracker, null);
                });
            };
            menu.Popup += close;
            Raise(control, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, x, y, 0));
        }

        public static T Shown<T>(T control) where T : Control
        {
            Form form = new Form();
            form.ClientSize = new System.Drawing.Size(600, 400);
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            return control;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }
    }
}
