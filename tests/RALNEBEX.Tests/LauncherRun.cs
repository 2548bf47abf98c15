using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using NorleTro;

namespace RALNEBEX.Tests
{
    /// <summary>
    /// One start of the launcher: its Main, run in this process as GartaFen.exe runs it, in a working
    /// folder of its own with the shipped Config.json, against the remote store's stand-ins and a client
    /// stand-in installed for the run. A person's answers to its questions come from Answer.
    /// </summary>
    internal class LauncherRun
    {
        public static readonly string Root = FindRoot();
        public readonly string Work = Path.Combine(Path.GetTempPath(), "gartafen-run-" + Guid.NewGuid().ToString("N"));
        public readonly string Client;
        public readonly JObject Config;
        public readonly List<string> Messages = new List<string>();
        public readonly List<string> Windows = new List<string>();
        public Func<string, DialogResult> Answer = text => DialogResult.No;
        public string LogWhenMainReturned;

        static LauncherRun()
        {
            Shell("stubs/start-servers.sh");
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", "http://127.0.0.1:4568");
            Environment.SetEnvironmentVariable("AWS_RETRY_MODE", "standard");
            Environment.SetEnvironmentVariable("AWS_MAX_ATTEMPTS", "1");
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Root, "stubs", "regedit") + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        public LauncherRun(string type = "DIET")
        {
            Directory.CreateDirectory(Work);
            Config = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.json")));
            Config["LauncherType"] = type;
            Client = "/tmp/gartafen-tests/" + type;
            Shell("stubs/install-client.sh", Client, type, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GartaFen.exe"));
        }

        public string Log => File.ReadAllText(Path.Combine(Work, "LauncherLogs", "Log" + DateTime.Now.ToString("ddMMyyyy") + ".txt"));

        /// <summary>Runs the launcher until its window and questions are closed, and returns its log.</summary>
        public string Run(bool writeConfig = true)
        {
            if (writeConfig)
                File.WriteAllText(Path.Combine(Work, "Config.json"), Config.ToString());
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ODINLOGO.ico"), Path.Combine(Work, "ODINLOGO.ico"));
            // A new process starts with these unset; Main sets the rest again.
            SetStatic("MemberjsonData", null);
            SetStatic("exeStarted", false);
            SetStatic("remote_launcherversion", "");
            SetStatic("Local_launcherversion", "");
            Environment.CurrentDirectory = Work;

            bool done = false;
            var person = new Thread(() =>
            {
                var answered = new HashSet<Form>();
                while (!Volatile.Read(ref done))
                {
                    foreach (Form form in Ui.OpenForms())
                    {
                        if (Tray(form) || !answered.Add(form))
                            continue;
                        string text = Ui.MessageText(form);
                        if (text == null)
                            Windows.Add(form.Text);
                        else
                        {
                            Messages.Add(text);
                            DialogResult answer = Answer(text);
                            form.BeginInvoke(new Action(() => form.DialogResult = answer));
                        }
                    }
                    Thread.Sleep(50);
                }
            });
            person.Start();
            // A thread of its own, as a process's main thread, which ends when Main returns.
            var main = new Thread(() => typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] }));
            main.SetApartmentState(ApartmentState.STA);
            main.Start();
            main.Join();
            LogWhenMainReturned = Log;
            var clock = Stopwatch.StartNew();
            // The tray icon's windows stay open, as in the launcher's process.
            while (Ui.OpenForms().Any(f => !Tray(f)) && clock.Elapsed < TimeSpan.FromSeconds(60))
                Thread.Sleep(100);
            Volatile.Write(ref done, true);
            person.Join();
            // Its thread is gone: under Mono, the tray icon's finalizer would wait for it at exit.
            if (Program.notify != null)
                GC.SuppressFinalize(Program.notify);
            return Log;
        }

        /// <summary>Runs the launcher with an environment variable set for this run only.</summary>
        public string RunWith(string variable, string value)
        {
            string old = Environment.GetEnvironmentVariable(variable);
            Environment.SetEnvironmentVariable(variable, value);
            try
            {
                return Run();
            }
            finally
            {
                Environment.SetEnvironmentVariable(variable, old);
            }
        }

        /// <summary>What the client stand-ins recorded, once the client itself has started.</summary>
        public string Started()
        {
            string started = Path.Combine(Client, "started.log");
            var clock = Stopwatch.StartNew();
            while (clock.Elapsed < TimeSpan.FromSeconds(20) && !(File.Exists(started) && File.ReadAllText(started).Contains(".exe started")))
                Thread.Sleep(100);
            return File.Exists(started) ? File.ReadAllText(started) : "";
        }

        private static bool Tray(Form form) => form.GetType().DeclaringType == typeof(NotifyIcon);

        private static void SetStatic(string name, object value)
        {
            typeof(Program).GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }

        private static void Shell(string script, params string[] args)
        {
            var info = new ProcessStartInfo("bash") { UseShellExecute = false, WorkingDirectory = Root };
            info.Arguments = "\"" + script + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\""));
            using (Process process = Process.Start(info))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException(script + " failed with " + process.ExitCode);
            }
        }

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }
    }
}
