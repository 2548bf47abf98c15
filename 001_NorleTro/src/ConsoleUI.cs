using System;
using System.Threading;
using System.Windows.Forms;

namespace NorleTro
{
    /// <summary>
    /// The launcher's progress window. It runs on its own foreground UI thread, which keeps the
    /// launcher alive while its downloads are awaited, until Dispose closes the window.
    /// </summary>
    public class ConsoleUI
    {
        private readonly ManualResetEvent shown = new ManualResetEvent(false);
        private Form form;
        private TextBox messages;

        public ConsoleUI()
        {
            // Main returns while the launcher awaits its downloads, so the awaits must go on in the
            // thread pool: no window may make its thread's context theirs.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            Thread thread = new Thread(Run);
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            shown.WaitOne();
        }

        private void Run()
        {
            form = new Form { Text = "GartaFen", Width = 640, Height = 360, StartPosition = FormStartPosition.CenterScreen };
            messages = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
            form.Controls.Add(messages);
            form.Shown += (sender, e) => shown.Set();
            Application.Run(form);
        }

        /// <summary>Adds a line to the window from any thread; does nothing once it is closed.</summary>
        public void LogMessage(string message)
        {
            Post(() => messages.AppendText(message + Environment.NewLine));
        }

        /// <summary>Closes the window; calling it again does nothing.</summary>
        public void Dispose()
        {
            Post(() => form.Close());
        }

        private void Post(Action action)
        {
            try
            {
                form.BeginInvoke(action);
            }
            catch (InvalidOperationException)
            {
                // The window is closed.
            }
        }
    }
}
