using System;
using System.Collections.Generic;
using System.IO;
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
            // The file dialog is first sent to the file's folder, as its start folder may be gone.
            string typed = dialogPath == null ? null : Path.GetDirectoryName(dialogPath);
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var forms = Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray();
                var box = forms.FirstOrDefault(f => f.GetType().Name.Contains("MessageBox"));
                var dialog = forms.FirstOrDefault(f => All(f).Any(c => c is Label && c.Text == "File name:"));
                if (box != null)
                {
                    // A box raised by the file dialog itself is closed without being recorded.
                    var text = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (dialog == null) messages.Add(box.Text + ": " + text?.GetValue(box));
                    box.Close();
                }
                else if (dialog != null && typed != null)
                {
                    All(dialog).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = typed;
                    // Posted, so that a box the click opens runs its loop outside this tick.
                    dialog.BeginInvoke((Action)All(dialog).OfType<Button>().First(b => b.Text == "Open").PerformClick);
                    typed = dialogPath;
                }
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
