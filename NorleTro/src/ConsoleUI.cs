using System;
using System.Threading;
using System.Windows.Forms;

namespace NorleTro
{
    /// <summary>
    /// The launcher's progress window. It runs on its own foreground UI thread until Dispose
    /// closes the window.
    /// </summary>
    public class ConsoleUI
    {
        private readonly ManualResetEvent shown = new ManualResetEvent(false);
        private Form form;
        private TextBox messages;
        private WindowContext context;

        public ConsoleUI()
        {
            // Main waits while the launcher awaits its downloads. What follows each await of the
            // creating thread runs on the window's thread, so a Dispose closes the window only after
            // the work before and after it is done; no other window may take that place.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            Thread thread = new Thread(Run);
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            shown.WaitOne();
            SynchronizationContext.SetSynchronizationContext(context);
        }

        private void Run()
        {
            form = new Form { Text = "GartaFen", Width = 640, Height = 360, StartPosition = FormStartPosition.CenterScreen };
            messages = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
            form.Controls.Add(messages);
            form.Shown += (sender, e) => shown.Set();
            context = new WindowContext(form);
            SynchronizationContext.SetSynchronizationContext(context);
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

        /// <summary>Runs posted work on the window's thread, or in the thread pool once it is closed.</summary>
        private class WindowContext : SynchronizationContext
        {
            private readonly Form window;

            public WindowContext(Form window)
            {
                this.window = window;
            }

            public override void Post(SendOrPostCallback callback, object state)
            {
                try
                {
                    window.BeginInvoke(callback, state);
                }
                catch (InvalidOperationException)
                {
                    ThreadPool.QueueUserWorkItem(_ => callback(state));
                }
            }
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
