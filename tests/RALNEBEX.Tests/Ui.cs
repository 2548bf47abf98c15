using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RALNEBEX.Tests
{
    /// <summary>Plays the person at the screen: answers Mono's save dialog and message boxes.</summary>
    internal static class Ui
    {
        /// <summary>The text of an open message box, or null for any other form.</summary>
        public static string MessageText(Form form)
        {
            if (form.GetType().Name != "MessageBoxForm")
                return null;
            return (string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        public static Form[] OpenForms()
        {
            while (true)
            {
                try
                {
                    return Application.OpenForms.Cast<Form>().ToArray();
                }
                catch (InvalidOperationException)
                {
                    // A window opened or closed while the list was read.
                }
            }
        }

        /// <summary>
        /// Shows the form and clicks its Export button; the save dialog gets the file name and the
        /// file type (1 tab, 2 comma, 3 pipe). Returns the texts of the message boxes, each closed.
        /// </summary>
        public static List<string> Export(Form form, string file, int fileType)
        {
            var messages = new List<string>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form open in OpenForms())
                {
                    if (open.GetType().Name == "DialogForm")
                        Save(open, file, fileType);
                    else if (MessageText(open) != null)
                    {
                        messages.Add(MessageText(open));
                        open.DialogResult = DialogResult.OK;
                    }
                }
            };
            form.Show();
            timer.Start();
            ((Button)form.Controls["btnExport"]).PerformClick();
            timer.Dispose();
            return messages;
        }

        private static void Save(Form dialog, string file, int fileType)
        {
            List<Control> controls = All(dialog).ToList();
            ComboBox[] boxes = controls.OfType<ComboBox>().Where(c => c.GetType() == typeof(ComboBox)).ToArray();
            boxes.Single(c => c.Items.Count == 3).SelectedIndex = fileType - 1;
            boxes.Single(c => c.Items.Count != 3).Text = file;
            controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
        }

        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandchild in All(child))
                    yield return grandchild;
            }
        }
    }
}
