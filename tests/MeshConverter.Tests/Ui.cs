using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MeshConverter.Tests
{
    /// <summary>
    /// Shows the program's Form1 and clicks its buttons as a user would. A timer answers the
    /// modal windows a click opens: message boxes are recorded as "caption: text" and closed,
    /// and the file dialog is given a path and opened.
    /// </summary>
    sealed class Ui : IDisposable
    {
        public readonly Form1 Form = new Form1();

        public Ui()
        {
            Form.Show();
        }

        public T Get<T>(string name) where T : Control
        {
            return (T)Form.Controls.Find(name, true).Single();
        }

        public List<string> Click(string button, string dialogPath = null)
        {
            var messages = new List<string>();
            var target = Get<Button>(button);
            Get<TabControl>("tabControl1").SelectedTab = (TabPage)target.Parent;
            var timer = new Timer { Interval = 50 };
            bool busy = false;
            timer.Tick += (s, e) =>
            {
                if (busy) return;
                busy = true;
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (f.GetType().Name.Contains("MessageBox"))
                    {
                        var text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                        messages.Add(f.Text + ": " + text?.GetValue(f));
                        f.Close();
                    }
                    else if (dialogPath != null && All(f).Any(c => c is Label && c.Text == "File name:"))
                    {
                        All(f).First(c => c.GetType() == typeof(ComboBox) && c.Text == "").Text = dialogPath;
                        dialogPath = null;
                        All(f).OfType<Button>().First(b => b.Text == "Open").PerformClick();
                    }
                }
                busy = false;
            };
            timer.Start();
            try
            {
                target.PerformClick();
            }
            finally
            {
                timer.Dispose();
            }
            return messages;
        }

        static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        public void Dispose()
        {
            Form.Dispose();
        }
    }
}
