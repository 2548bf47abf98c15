using System;
using System.IO;

namespace RALNEBEXReports
{
    public static class ActivityLog
    {
        /// <summary>Appends the line, with the time, to ActivityLog.txt beside the program.</summary>
        public static void WriteLine(string line)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ActivityLog.txt");
            File.AppendAllText(path, DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss") + " " + line + Environment.NewLine);
        }
    }
}
